/*
 * Creates, stores and reads back cash-register closings ("cortes de caja"). Generar first checks
 * for open sales. It then totals the non-cancelled sales, the cancelled sales, the credit balance,
 * the cash, and the deposits and withdrawals of the open shift. It inserts the closing, ends the
 * shift, links each sale and payment to the new closing, and stores payment-form totals grouped by
 * form, exchange rate and seller. ObtenerConFormasPago and Imprimir read a stored closing by id
 * and rebuild the cash view, merging base-currency cash into the foreign-currency list and folding
 * foreign cash back into the Efectivo line. None of the methods rethrows: exceptions are caught
 * and, apart from the null-argument check in ObtenerConFormasPago, logged through LNBitacoras.
 */
#region Referencias

using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static IxdeRex.Entidades.ETipoBitacoraOperacion;
using static IxdeRex.Entidades.ETipoCorteCaja;

#endregion Referencias

#pragma warning disable 1591

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase: Lógica de Negocios Corte de Caja.
    /// Tablas SQL que involucra: CorteCaja
    /// </summary>
    public static class LNCorteCaja
    {
        /// <summary>
        /// Método que obtienen el corte de caja consultado por su IdCorteCaja.
        /// </summary>
        /// <param name="Token">Información del usuario que solicita la información.</param>
        /// <param name="Sesion">Información de la sesión.</param>
        /// <param name="IdCorteCaja">Identificador del corte de caja a obtener.</param>
        /// <returns>Corte de caja con el IdCorteCaja consultado.</returns>
        public static ECorteCaja ObtenerConFormasPago(EToken Token, ESesion Sesion, Int32 IdCorteCaja)
        {
            // Callers get this empty instance back when an argument is null, when no closing row
            // is found, or when an exception occurs before the row is read.
            ECorteCaja CorteCaja = new ECorteCaja();

            try
            {
                if (Token == null || Sesion == null)
                {
                    // The ArgumentNullException thrown here is swallowed by the first catch below,
                    // so the caller only sees the empty result and nothing is logged.
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                }

                // The query is scoped by the license and user in the token, and only the first
                // returned row is used to build the entity.
                DataTable dtCorteCaja = CortesCaja.ObtenerCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);
                if (dtCorteCaja != null && dtCorteCaja.Rows.Count > 0)
                {
                    DataRow rowCorteCaja = dtCorteCaja.Rows[0];
                    CorteCaja = new ECorteCaja(rowCorteCaja);
                    // The company is loaded because its currency key and description decide which
                    // foreign-currency entry is treated as base currency in the loop below.
                    EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, CorteCaja.IdEmpresa);

                    // Each payment-form line becomes net of change. For example, Importe 500 with
                    // Cambio 50 becomes 450.
                    CorteCaja.FormasPago = LNFormaPago.ObtenerFormasPagoCorteCaja(Token, Sesion, IdCorteCaja);
                    CorteCaja.FormasPago.ForEach(f => f.Importe -= f.Cambio);

                    // For the foreign-currency cash list, the change is divided by the line's rate
                    // before it is subtracted. For example, Importe 30, Cambio 100 and
                    // ValorTipoCambio 20 give 30 − 100/20 = 25.
                    CorteCaja.VentasEfectivoVendedor = LNFormaPago.ObtenerMonedaExtranjeraCorteCaja(Token, Sesion, IdCorteCaja);
                    CorteCaja.VentasEfectivoVendedor.ForEach(f => f.Importe -= f.Cambio / f.ValorTipoCambio);

                    foreach (EFormaPagoCorteCaja monedaE in CorteCaja.FormasPago)
                    {
                        // Only lines named EFECTIVO in any casing are merged. ToUpperInvariant
                        // keeps the comparison independent of the current culture.
                        if (monedaE.FormaPago.ToUpperInvariant() == "EFECTIVO")
                        {
                            // The base-currency entry is the foreign-list entry whose SAT key
                            // equals the company currency key. If there is none, one is created in
                            // the else branch.
                            EFormaPagoCorteCaja monedaBaseCorte = CorteCaja.VentasEfectivoVendedor.FirstOrDefault(m => m.ClaveSATFormaPago == Empresa.Moneda.Clave);

                            if (monedaBaseCorte != null)
                            {
                                // Relabelling the entry with "(Moneda Base)" is what makes the
                                // second loop skip it. Its Importe then gains the base cash
                                // converted by that line's rate, for example 450 × 1 = 450.
                                monedaBaseCorte.FormaPago = " (Moneda Base)";

                                monedaBaseCorte.Importe += monedaE.Importe * monedaE.ValorTipoCambio;
                                monedaBaseCorte.Cambio += monedaE.Cambio;
                            }
                            else
                            {
                                // The new entry carries rate 1 and the "(Moneda Base)" suffix, so
                                // the second loop also leaves it out.
                                CorteCaja.VentasEfectivoVendedor.Add(new EFormaPagoCorteCaja {
                                    ClaveSATFormaPago = Empresa.Moneda.Clave,
                                    FormaPago = Empresa.Moneda.Descripcion + " (Moneda Base)",
                                    Importe = monedaE.Importe * monedaE.ValorTipoCambio,
                                    Cambio = monedaE.Cambio,
                                    ValorTipoCambio = 1
                                });
                            }
                        }                        
                    }

                    // This second pass folds each foreign-currency entry into the single Efectivo
                    // line, converted to base currency. Entries labelled Moneda Base are skipped
                    // because they were built from that same Efectivo line, and adding them back
                    // would count the base cash twice.
                    foreach (EFormaPagoCorteCaja monedaE in CorteCaja.VentasEfectivoVendedor)
                    {
                        if (!monedaE.FormaPago.Contains("(Moneda Base)"))
                        {
                            //Insertar Efectivo en Formas de Pago.
                            EFormaPagoCorteCaja efectivo = CorteCaja.FormasPago.FirstOrDefault(fp => fp.FormaPago.ToUpperInvariant() == "EFECTIVO");

                            if (efectivo != null)
                            {
                                // For example, 25 units at rate 20 add 500, so an Efectivo line of
                                // 450 becomes 950. Cambio is added as it stands, without
                                // conversion.
                                efectivo.Importe += (monedaE.Importe * monedaE.ValorTipoCambio);
                                efectivo.Cambio += monedaE.Cambio;
                            }
                            else
                            {
                                // When the closing has no Efectivo line, one is created with SAT
                                // key "01" and rate 1, holding the converted amount.
                                CorteCaja.FormasPago.Add(new EFormaPagoCorteCaja
                                {
                                    ClaveSATFormaPago = "01",
                                    FormaPago = "Efectivo",
                                    Importe = (monedaE.Importe * monedaE.ValorTipoCambio),
                                    Cambio = monedaE.Cambio,
                                    ValorTipoCambio = 1
                                });
                            }
                        }
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Other exceptions are logged under the method name. CorteCaja is returned in
                // whatever state it had reached when the exception was thrown.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCorteCaja.ObtenerConFormasPago");
            }

            return CorteCaja;
        }

        /// <summary>
        /// Método que genera el corte de caja.
        /// </summary>
        /// <param name="Token">Información del usuario que solicita la información.</param>
        /// <param name="Sesion">Información de la sesión.</param>
        /// <param name="IdAlmacen">Identificador del almacén donde se generó la venta.</param>
        /// <param name="IdCaja">Identificador de la caja donde se generó la venta.</param>
        /// <param name="EfectivoEntregado">Efectivo entregado al cortar caja.</param>
        /// <param name="AsumirAlmacenCaja">Asumir almacén de la caja.</param>
        /// <returns>Resultado de la operación.</returns>
        public static EResultado Generar(EToken Token, ESesion Sesion, int IdAlmacen, int IdCaja, double EfectivoEntregado, bool AsumirAlmacenCaja)
        {
            // Exito is set to true only after the closing row has been inserted. Each refusal path
            // writes its reason to Info.Mensaje instead.
            EResultado Resultado = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                {
                    // A null Token or Sesion throws into the outer catch, which logs it and
                    // returns Resultado with no message.
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                }

                // These accumulators feed the header row. hayVentas and hayCanceladas later decide
                // whether the detail loops run after the insertion.
                decimal ImporteTotalDocumentos = 0;
                decimal ImporteTotalCancelado = 0;
                decimal importeSaldoPendienteCredito = 0;
                decimal importeTotalPagosDocumentosCredito = 0;
                int CantidadDocumentos = 0;
                int CantidadDocumentosCancelados = 0;
                bool hayVentas = false;
                bool hayCanceladas = false;

                // When the company setting GenerarCorteCajaSiHayVentasAbiertas is true, the
                // open-sales check below is skipped entirely.
                bool generarCorteCajaConVentasPendientes = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "GenerarCorteCajaSiHayVentasAbiertas");

                bool hayVentasPendientes = false;
                StringBuilder sbPedidosAbiertos = new StringBuilder();

                if (!generarCorteCajaConVentasPendientes)
                {
                    // Each open sale of this caja, as of now, becomes an <li> line of Serie-Folio.
                    // The resulting message is returned at the else branch instead of generating
                    // the closing.
                    DataTable dtPedidosAbiertos = Pedidos.ObtenerPedidosAbiertosPorIdCaja(Token.IdLicencia, Token.IdUsuario, IdCaja, DateTime.Now);

                    if (dtPedidosAbiertos != null && dtPedidosAbiertos.Rows.Count > 0)
                    {
                        sbPedidosAbiertos.AppendLine("No se puede generar el corte ya que estas ventas están abiertas:");
                        sbPedidosAbiertos.AppendLine("");

                        foreach (DataRow r in dtPedidosAbiertos.Rows)
                        {
                            sbPedidosAbiertos.AppendLine("<li>" + r["Serie"] + "-" + r["Folio"] + "</li>");
                        }

                        hayVentasPendientes = true;
                    }
                }

                // The closing proceeds when the setting allows open sales, or when none were
                // found.
                if (generarCorteCajaConVentasPendientes || !hayVentasPendientes)
                {
                    if (AsumirAlmacenCaja)
                    {
                        DataTable dtCaja = Cajas.ObtenerCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);
                        // With AsumirAlmacenCaja, the warehouse comes from the caja record. If the
                        // caja row is not found, the IdAlmacen argument is kept.
                        IdAlmacen = dtCaja.Rows.Count > 0 ? Convert.ToInt32(dtCaja.Rows[0]["IdAlmacen"]) : IdAlmacen;
                    }

                    // A null table from this query leads to the "error al obtener las ventas"
                    // message. An empty table still allows a closing from skims or payments.
                    DataTable dtPedidos = Pedidos.ObtenerPedidosConPagosParaCorteCaja(Token.IdLicencia, Token.IdUsuario, System.DateTime.Now, IdCaja, true);
                    if (dtPedidos != null)
                    {
                        if (dtPedidos.Rows.Count > 0)
                        {
                            // hayVentas is set before cancelled rows are filtered out. A set made
                            // only of cancelled sales therefore still counts as having sales, with
                            // zero totals.
                            hayVentas = true;

                            // RowFilter plus ToTable builds a new table without CANCELADO rows.
                            // Because dtPedidos is replaced, the cash query and the detail loop
                            // later see only these rows.
                            dtPedidos.DefaultView.RowFilter = "EstatusPedido<>'CANCELADO'";
                            dtPedidos = dtPedidos.DefaultView.ToTable();

                            // Each ImporteTotal is converted to base currency by its
                            // ValorTipoCambio. For example, 100 at rate 20 plus 300 at rate 1
                            // gives 2300.
                            object Monto = dtPedidos.AsEnumerable().Sum(r => Convert.ToDecimal(r["ImporteTotal"]) * Convert.ToDecimal(r["ValorTipoCambio"]));
                            ImporteTotalDocumentos = Convert.ToDecimal(Monto == DBNull.Value ? 0 : Monto);
                            CantidadDocumentos = dtPedidos.Rows.Count;

                            // Credit sales are summed separately so the pending credit balance can
                            // be stored in the header.
                            DataRow[] dRows = dtPedidos.Select("ModalidadPago='CREDITO'");
                            if (dRows != null && dRows.Any())
                            {
                                DataTable dtPedidosCredito = dRows.CopyToDataTable();

                                importeSaldoPendienteCredito = Convert.ToDecimal(dtPedidosCredito.AsEnumerable().Sum(r => Convert.ToDecimal(r["ImporteTotal"]) * Convert.ToDecimal(r["ValorTipoCambio"])));

                                foreach (DataRow drPedidosCredito in dtPedidosCredito.Rows)
                                {
                                    int idPedido;

                                    // If IdPedido does not parse, idPedido stays 0 and that value
                                    // is used for the payment lookup.
                                    Int32.TryParse(drPedidosCredito["IdPedido"].ToString(), out idPedido);

                                    DataTable dtPagosPedidoCredito = Pagos.ObtenerPagosPorReferencia(Token.IdLicencia, Token.IdUsuario, idPedido);

                                    if (dtPagosPedidoCredito != null && dtPagosPedidoCredito.Rows.Count > 0)
                                    {
                                        // Payments referencing each credit sale are converted with
                                        // their own TipoCambio and accumulated across all credit
                                        // sales.
                                        importeTotalPagosDocumentosCredito += Convert.ToDecimal(dtPagosPedidoCredito.AsEnumerable().Sum(r => Convert.ToDecimal(r["Importe"]) * Convert.ToDecimal(r["TipoCambio"])));
                                    }
                                }
                            }

                            // The pending balance is credit sales minus payments received. For
                            // example, credit sales of 1000 with payments of 400 leave 600. With
                            // no credit sales, both terms are 0.
                            importeSaldoPendienteCredito = (importeSaldoPendienteCredito - importeTotalPagosDocumentosCredito);
                        }
                        else
                        {
                            ImporteTotalDocumentos = 0;
                            CantidadDocumentos = 0;
                        }

                        // Cancelled sales come from a separate query. Their converted total and
                        // count fill the header's cancelled fields, and hayCanceladas enables the
                        // detail loop after insertion.
                        DataTable dtCanceladas = Pedidos.ObtenerPedidosCanceladosParaCorteCaja(Token.IdLicencia, Token.IdUsuario, System.DateTime.Now, IdCaja);
                        if (dtCanceladas != null)
                        {
                            if (dtCanceladas.Rows.Count > 0)
                            {
                                ImporteTotalCancelado = Convert.ToDecimal(dtCanceladas.AsEnumerable().Sum(r => Convert.ToDecimal(r["ImporteTotal"]) * Convert.ToDecimal(r["ValorTipoCambio"])));
                                CantidadDocumentosCancelados = dtCanceladas.Rows.Count;
                                hayCanceladas = true;
                            }
                        }

                        double efectivoCorte = 0;

                        int idTurno = 0;

                        // Only the first open shift of the caja is used. Without one, idTurno
                        // stays 0 and dtSkims stays null.
                        DataTable dtTurno = Turnos.ObtenerTurnosAbiertosPorIdCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);
                        DataTable dtSkims = null;
                        if (dtTurno.Rows.Count > 0)
                        {
                            idTurno = Convert.ToInt32(dtTurno.Rows[0]["IdTurno"]);

                            dtSkims = Skims.ObtenerSkimsPorIdTurno(Token.IdLicencia, Token.IdUsuario, idTurno);
                        }

                        // These are the payments pending a closing for this caja. Having any of
                        // them is enough to allow a closing with no sales or skims.
                        DataTable dtPagos = LNPagos.ObtenerPagosParaCorteCaja(Token, Sesion, IdCaja);
                        bool hayPagos = (dtPagos.Rows.Count > 0);

                        // At least one of sales, skims or payments is required. Otherwise the "No
                        // se tienen Ventas, Depósitos o Pagos" message is returned.
                        if (hayVentas ||
                            dtSkims != null && dtSkims.Rows.Count > 0 ||
                            hayPagos)
                        {
                            // Any exception from here through the insertion and linking is logged.
                            // It is then reported as "No se tiene abierta la Caja." with Exito
                            // left unset.
                            try
                            {
                                double efectivo = 0;
                                double retiros = 0;
                                double depositos = 0;

                                // Cash is taken from the payment forms of the non-cancelled sales.
                                // A row counts when FormaPago is exactly "Efectivo" or its
                                // ClaveSAT has more than two characters. Each adds (Importe −
                                // Cambio) × TipoCambio; for example, 30 and 5 at rate 20 give 500.
                                List<int> idPedidos = dtPedidos.AsEnumerable().Select(dr => Convert.ToInt32(dr["IdPedido"])).ToList();
                                DataTable dt = Pedidos.ObtenerFormasPagoConTipoCambioPorPedido(Token.IdLicencia, Token.IdUsuario, idPedidos);
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    efectivo += dt.AsEnumerable()
                                        .Where(r => r["FormaPago"].ToString() == "Efectivo" || r["ClaveSAT"].ToString().Count() > 2)
                                        .Sum(r => Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["TipoCambio"]) - Convert.ToDouble(r["Cambio"]) * Convert.ToDouble(r["TipoCambio"]));
                                }

                                // IdTipoSkim 2 rows are deposits and IdTipoSkim 1 rows are
                                // withdrawals, both converted by ValorTipoCambio. Any other type
                                // adds 0 to both.
                                depositos = dtSkims.AsEnumerable().Sum(r => Convert.ToInt32(r["IdTipoSkim"]) == 2 ? Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["ValorTipoCambio"]) : 0);
                                retiros = dtSkims.AsEnumerable().Sum(r => Convert.ToInt32(r["IdTipoSkim"]) == 1 ? Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["ValorTipoCambio"]) : 0);

                                double TotalEntregar = (depositos + efectivo - retiros);

                                // For example, deposits 200, cash 950 and withdrawals 300 give 850
                                // to deliver. With EfectivoEntregado 800, efectivoCorte is 50; it
                                // turns negative when more was handed in than expected.
                                efectivoCorte = TotalEntregar - EfectivoEntregado;

                                // The header is inserted with current time and the requesting user
                                // as the closer. Doubles are narrowed to float. An id of 0 or less
                                // means nothing is linked and Exito stays unset.
                                int IdCorteCaja = CortesCaja.AgregarCorteCajaRetornaId(Token.IdLicencia, Token.IdUsuario,
                                    IdAlmacen,
                                    IdCaja,
                                    ImporteTotalDocumentos,
                                    CantidadDocumentos,
                                    ImporteTotalCancelado,
                                    CantidadDocumentosCancelados,
                                    System.DateTime.Now,
                                    Token.IdUsuario,
                                    importeSaldoPendienteCredito,
                                    (float)EfectivoEntregado,
                                    (float)efectivoCorte);

                                // This table collects the payment-form rows of each sale and each
                                // standalone payment. They are regrouped before being saved
                                // against the closing.
                                DataTable dtFormasPagoCorteCaja = new DataTable();

                                if (IdCorteCaja > 0)
                                {
                                    // The shift found earlier is ended with this closing id.
                                    // idTurno is 0 when no open shift existed.
                                    Turnos.TerminarTurno(Token.IdLicencia, Token.IdUsuario, idTurno, IdCorteCaja);

                                    // The new closing id is returned as text in Info.Mensaje.
                                    Resultado.Info.Mensaje = IdCorteCaja.ToString();
                                    Resultado.Exito = true;

                                    if (hayVentas)
                                    {
                                        foreach (DataRow dr in dtPedidos.Rows)
                                        {
                                            int IdPedido;
                                            Int32.TryParse(dr["IdPedido"].ToString(), out IdPedido);

                                            // Each sale is re-read so its detail row stores its
                                            // current IdEstatusPedido, or 0 when the sale or
                                            // status cannot be loaded. The sale is flagged as cut
                                            // only when the detail insert returns true.
                                            EPedido pedido = LNPedido.ObtenerPedido(Token, Sesion, IdPedido);

                                            if (DetalleCorteCaja.AgregarDetalleCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja, IdPedido, pedido?.EstatusPedido?.IdEstatusPedido ?? 0))
                                            {
                                                Pedidos.ActualizarCorteCajaPedido(Token.IdLicencia, Token.IdUsuario, IdPedido, true);
                                            }

                                            // Payment-form rows are added only for sales whose
                                            // re-read status is not CANCELADO. A null pedido
                                            // passes this test. The first Merge gives the empty
                                            // table its schema.
                                            if (pedido?.EstatusPedido?.EstatusPedido != "CANCELADO")
                                            {
                                                DataTable _dt = Pedidos.ObtenerFormasPagoConTipoCambioPorPedido(Token.IdLicencia, Token.IdUsuario, new List<int>() { IdPedido });
                                                if (_dt != null && _dt.Rows.Count > 0)
                                                {
                                                    dtFormasPagoCorteCaja.Merge(_dt);
                                                }
                                            }

                                            //Obtener Pagos por Referencia y la Venta (Credito o Apartado)
                                            DataTable dtPagosPedido = Pagos.ObtenerPagosPorReferencia(Token.IdLicencia, Token.IdUsuario, IdPedido);
                                            // Every payment referencing the sale receives the
                                            // closing id and is then unlinked from the caja, in
                                            // that order.
                                            foreach (DataRow r in dtPagosPedido.Rows)
                                            {
                                                LNPagos.ActualizarCorteCajaEnPagos(Token, Sesion, Convert.ToInt32(r["IdPago"]), IdCorteCaja);
                                                LNPagos.DesvincularCajaEnPagos(Token, Sesion, Convert.ToInt32(r["IdPago"]));
                                            }
                                        }
                                    }

                                    if (hayCanceladas)
                                    {
                                        // Cancelled sales get detail rows and the cut flag too,
                                        // but contribute no payment-form rows.
                                        foreach (DataRow dr in dtCanceladas.Rows)
                                        {
                                            int IdPedido;
                                            Int32.TryParse(dr["IdPedido"].ToString(), out IdPedido);

                                            EPedido pedido = LNPedido.ObtenerPedido(Token, Sesion, IdPedido);

                                            if (DetalleCorteCaja.AgregarDetalleCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja, IdPedido, pedido?.EstatusPedido?.IdEstatusPedido ?? 0))
                                            {
                                                Pedidos.ActualizarCorteCajaPedido(Token.IdLicencia, Token.IdUsuario, IdPedido, true);
                                            }
                                        }
                                    }

                                    if (hayPagos)
                                    {
                                        // Payments are read again after the sale loop has run
                                        // ActualizarCorteCajaEnPagos and DesvincularCajaEnPagos on
                                        // sale-linked payments, so these rows reflect the state
                                        // after those calls.
                                        dtPagos = LNPagos.ObtenerPagosParaCorteCaja(Token, Sesion, IdCaja);

                                        if(dtFormasPagoCorteCaja.Columns.Count == 0)
                                        {
                                            // A table with no columns means no sale rows were
                                            // merged. Querying with the list {0} supplies a table
                                            // with that query's columns, so NewRow below can set
                                            // IdPedido, IdPago and the other fields.
                                            dtFormasPagoCorteCaja = Pedidos.ObtenerFormasPagoConTipoCambioPorPedido(Token.IdLicencia, Token.IdUsuario, new List<int>() { 0 });
                                        }
                                        
                                        // Each pending payment receives the closing id and a row
                                        // with IdPedido 0. FormaPago is left empty because only
                                        // IdFormaPago is kept by the grouping below.
                                        foreach (DataRow drPagos in dtPagos.Rows)
                                        {
                                            LNPagos.ActualizarCorteCajaEnPagos(Token, Sesion, Convert.ToInt32(drPagos["IdPago"]), IdCorteCaja);

                                            DataRow drNewPagos = dtFormasPagoCorteCaja.NewRow();
                                            drNewPagos["IdPedido"] = 0;
                                            drNewPagos["IdPago"] = Convert.ToInt32(drPagos["IdPago"]);
                                            drNewPagos["IdFormaPago"] = Convert.ToInt32(drPagos["IdFormaPago"]);
                                            drNewPagos["FormaPago"] = "";
                                            drNewPagos["Importe"] = Convert.ToDecimal(drPagos["Importe"]);
                                            drNewPagos["Cambio"] = Convert.ToDecimal(drPagos["Cambio"]);
                                            drNewPagos["TipoCambio"] = Convert.ToDecimal(drPagos["TipoCambio"]);
                                            drNewPagos["IdVendedor"] = Convert.ToInt32(drPagos["IdVendedor"]);

                                            dtFormasPagoCorteCaja.Rows.Add(drNewPagos);
                                        }
                                    }

                                    if (dtFormasPagoCorteCaja != null && dtFormasPagoCorteCaja.Rows.Count > 0)
                                    {
                                        // Rows are grouped by IdFormaPago, TipoCambio and
                                        // IdVendedor, with Importe and Cambio summed. For example,
                                        // cash payments of 100 and 50 from one seller at rate 1
                                        // become one row of 150. Columns not assigned on the new
                                        // rows keep their defaults.
                                        dtFormasPagoCorteCaja = dtFormasPagoCorteCaja.AsEnumerable()
                                        .GroupBy(b => new
                                        {
                                            IdFormaPago = b["IdFormaPago"],
                                            TipoCambio = b["TipoCambio"],
                                            IdVendedor = b["IdVendedor"],
                                        })
                                        .Select(row =>
                                        {
                                            DataRow drNewPagos = dtFormasPagoCorteCaja.NewRow();
                                            drNewPagos["IdFormaPago"] = row.Key.IdFormaPago;
                                            drNewPagos["TipoCambio"] = row.Key.TipoCambio;
                                            drNewPagos["IdVendedor"] = row.Key.IdVendedor;

                                            drNewPagos["Importe"] = row.Sum(a => (decimal)a["Importe"]);
                                            drNewPagos["Cambio"] = row.Sum(a => (decimal)a["Cambio"]);

                                            return drNewPagos;
                                        }).CopyToDataTable();

                                        foreach (DataRow dr in dtFormasPagoCorteCaja.Rows)
                                        {
                                            int idFormaPago;
                                            decimal importe;
                                            decimal tipoCambio;
                                            decimal cambio;
                                            int idVendedor;

                                            // TryParse leaves 0 for any value that does not parse,
                                            // including DBNull text.
                                            Int32.TryParse(dr["IdFormaPago"].ToString(), out idFormaPago);
                                            decimal.TryParse(dr["Importe"].ToString(), out importe);
                                            decimal.TryParse(dr["TipoCambio"].ToString(), out tipoCambio);
                                            decimal.TryParse(dr["Cambio"].ToString(), out cambio);
                                            Int32.TryParse(dr["IdVendedor"].ToString(), out idVendedor);

                                            // Importe is stored as summed. Cambio is stored
                                            // multiplied by the rate, with a rate of 0 treated as
                                            // 1: Cambio 5 at rate 20 stores 100, and at rate 0 it
                                            // stores 5.
                                            FormasPagoCorteCaja.AgregarFormaPagoCorteCaja(Token.IdLicencia, Token.IdUsuario, idFormaPago, IdCorteCaja, importe,
                                               (cambio * (tipoCambio == decimal.Zero ? 1 : tipoCambio)), tipoCambio, idVendedor);
                                        }
                                    }
                                }

                                dtFormasPagoCorteCaja.Dispose();
                            }
                            catch (Exception ex)
                            {
                                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCorteCaja.Generar");

                                Resultado.Info.Mensaje = "No se tiene abierta la Caja.";
                            }
                        }
                        else
                        {
                            Resultado.Info.Mensaje = "No se tienen Ventas, Depósitos o Pagos para generar el corte.";
                        }

                        // dtPagos is disposed on both branches of the sales/skims/payments check.
                        dtPagos.Dispose();
                    }
                    else
                    {
                        Resultado.Info.Mensaje = "Ocurrió un error al obtener las ventas.";
                    }
                }
                else
                {
                    Resultado.Info.Mensaje = sbPedidosAbiertos.ToString();
                }

            }
            catch (Exception ex)
            {
                // Exceptions outside the inner try, including the null-argument check, are logged,
                // and Resultado is returned with whatever it held.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCorteCaja.Generar");
            }

            return Resultado;
        }

        /// <summary>
        /// Método que imprime el corte de caja.
        /// </summary>
        /// <param name="Token">Token de autenticación del usuario.</param>
        /// <param name="Sesion">Parámetros de la sesión del usuario.</param>
        /// <param name="TipoCorte">Tipo de corte de caja.</param>
        /// <param name="IdCorteCaja">Identificador del corte de caja.</param>
        /// <param name="IncluirDetalles">Indica si el corte contiene detalles.</param>
        /// <param name="IncluirDetallesPagos">Indica si el corte contiene detalles de pagos.</param>
        /// <param name="reImpresion">Indica si la impresión es una reimpresión</param>
        /// <returns>Corte de caja con el IdCorteCaja proporcionado.</returns>
        public static (bool resultado, ECorteCaja corteCaja) Imprimir(EToken Token, ESesion Sesion,
            ETipoCorteCaja TipoCorte = ETipoCorteCaja.Venta, int IdCorteCaja = default,
            bool IncluirDetalles = false, bool IncluirDetallesPagos = false, bool reImpresion = false)
        {
            // resultado becomes false only when an exception is caught or in the header's else
            // branch. Every other path, including empty returns, keeps it true.
            bool resultado = true;
            ECorteCaja CorteCaja = new ECorteCaja();

            try
            {
                if (Token == null || Sesion == null)
                {
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                }

                // Rows[0] on an empty result throws, and the catch turns that into resultado
                // false.
                var dtEncabezadoCorte = CortesCaja.ObtenerCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);
                DataRow rowEncabezado = dtEncabezadoCorte.Rows[0];

                if (rowEncabezado != null)
                {
                    // Any TipoCorte other than Venta is handled as a returns closing in the else
                    // branch.
                    if (TipoCorte == ETipoCorteCaja.Venta)
                    {
                        DataTable dtEfectivoCorte = null;
                        DataTable dtEfectivoVCorte = null;

                        // These are the payment-form rows stored for this closing by Generar, one
                        // per form, rate and seller.
                        DataTable dtFormasPago = FormasPagoCorteCaja.ObtenerFormasPagoCorteCajaPorIdCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);
                        var Ventas = DetalleCorteCaja.ObtenerDetallesCorteCajaConDetallePedidoConTipoCambio(Token.IdLicencia, Token.IdUsuario, IdCorteCaja).Select("IdEstatusPedido IN (2, 4)");
                        var Cancelados = DetalleCorteCaja.ObtenerDetallesCorteCajaConDetallePedidoConTipoCambio(Token.IdLicencia, Token.IdUsuario, IdCorteCaja).Select("IdEstatusPedido = 3");
                        EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Convert.ToInt32(rowEncabezado["IdEmpresa"]));
                        EUsuario UsuarioActual = LNUsuario.ObtenerUsuarioPorId(Token, Sesion, Token.IdUsuario);
                        // A NumeroDecimales of 0 falls back to 2 decimals. This value sets the
                        // rounding of skims and terminal payments further down.
                        string cantidadDecimales = (Empresa?.NumeroDecimales == 0 ? "2" : Empresa?.NumeroDecimales.ToString());
                        string monedaPredeterminada = String.IsNullOrWhiteSpace(Empresa?.Moneda.Clave) ? "MXN" : Empresa?.Moneda.Clave.ToString();

                        CorteCaja.IdCorteCaja = IdCorteCaja;
                        CorteCaja.IdEmpresa = Convert.ToInt32(rowEncabezado["IdEmpresa"]);
                        CorteCaja.IncluirDetalles = IncluirDetalles;
                        CorteCaja.IncluirDetallePagos = IncluirDetallesPagos;
                        CorteCaja.TipoCorteCaja = ETipoCorteCaja.Venta;
                        CorteCaja.Reimpresion = reImpresion;
                        CorteCaja.FechaCorte = Convert.ToDateTime(rowEncabezado["FechaCorte"]);
                        CorteCaja.UsuarioRealizaCorte.Usuario = rowEncabezado["UsuarioRealizaCorte"].ToString();
                        CorteCaja.Caja.Nombre = rowEncabezado["NombreCaja"].ToString();
                        CorteCaja.Almacen.Almacen = rowEncabezado["Almacen"].ToString();
                        CorteCaja.ImporteTotalDocumentos = Convert.ToDecimal(rowEncabezado["ImporteTotalVentas"]);
                        CorteCaja.CantidadDocumentos = Convert.ToInt32(rowEncabezado["CantidadVentas"]);
                        CorteCaja.ImporteTotalCancelado = Convert.ToDecimal(rowEncabezado["ImporteTotalCancelado"]);
                        CorteCaja.CantidadDocumentosCancelados = Convert.ToInt32(rowEncabezado["CantidadVentasCanceladas"]);
                        CorteCaja.ImporteSaldoPendienteCredito = Convert.ToDecimal(rowEncabezado["ImporteSaldoPendienteCredito"]);
                        double otrosEfectivo = 0;

                        // Rows are regrouped by FormaPago, SAT key, rate and user, with Importe
                        // and Cambio summed. This merges repeated rows of the same seller for the
                        // same form and rate.
                        if (dtFormasPago.Rows.Count > 0)
                        {
                            dtFormasPago = dtFormasPago.AsEnumerable()
                                .GroupBy(b => new
                                {
                                    FormaPago = b["FormaPago"],
                                    ClaveSATFormaPago = b["ClaveSATFormaPago"],
                                    ValorTipoCambio = b["ValorTipoCambio"],
                                    NombreUsuario = b["NombreUsuario"]
                                })
                                .Select(row =>
                                {
                                    DataRow drNewFormaPago = dtFormasPago.NewRow();
                                    drNewFormaPago["FormaPago"] = row.Key.FormaPago;
                                    drNewFormaPago["ClaveSATFormaPago"] = row.Key.ClaveSATFormaPago;
                                    drNewFormaPago["ValorTipoCambio"] = row.Key.ValorTipoCambio;
                                    drNewFormaPago["NombreUsuario"] = row.Key.NombreUsuario;                                    

                                    drNewFormaPago["Importe"] = row.Sum(a => (decimal)a["Importe"]);
                                    drNewFormaPago["Cambio"] = row.Sum(a => (decimal)a["Cambio"]);

                                    return drNewFormaPago;
                                }).CopyToDataTable();
                        }

                        // Rows are split by key length. Keys of up to two characters go to
                        // FormasPago, and longer keys go to the foreign-currency list
                        // VentasEfectivoVendedor.
                        var dtEfectivo = dtFormasPago.AsEnumerable().Where(r => r["ClaveSATFormaPago"].ToString().Count() <= 2);
                        if (dtEfectivo.Any())
                        {
                            // otrosEfectivo is computed from the raw rows before they are netted.
                            // Only FormaPago exactly "Efectivo" counts, as Importe − Cambio; for
                            // example, 500 − 50 = 450.
                            otrosEfectivo = dtEfectivo.Where(r => r["FormaPago"].ToString() == "Efectivo").Sum(r => Convert.ToDouble(r["Importe"]) - Convert.ToDouble(r["Cambio"]));
                            dtEfectivoCorte = dtEfectivo.CopyToDataTable();

                            CorteCaja.FormasPago = dtEfectivoCorte.AsEnumerable().Select(dr => new EFormaPagoCorteCaja(dr)).ToList();
                            // The FormasPago entities are netted of change here, after
                            // otrosEfectivo was read, so the netting does not affect that sum.
                            CorteCaja.FormasPago.ForEach(f => f.Importe -= f.Cambio);
                        }

                        var dtEfectivoV = dtFormasPago.AsEnumerable().Where(r => r["ClaveSATFormaPago"].ToString().Count() > 2);
                        if (dtEfectivoV.Any())
                        {
                            // Foreign rows add Importe × rate − Cambio, with the change not
                            // converted. For example, 30 × 20 − 100 = 500 brings otrosEfectivo to
                            // 950.
                            otrosEfectivo += dtEfectivoV.Sum(r => Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["ValorTipoCambio"]) - Convert.ToDouble(r["Cambio"]));
                            dtEfectivoVCorte = dtEfectivoV.CopyToDataTable();

                            CorteCaja.VentasEfectivoVendedor = dtEfectivoVCorte.AsEnumerable().Select(dr => new EFormaPagoCorteCaja(dr)).ToList();
                            // As in ObtenerConFormasPago, change is divided by the rate: 30 −
                            // 100/20 = 25.
                            CorteCaja.VentasEfectivoVendedor.ForEach(f => f.Importe -= f.Cambio / f.ValorTipoCambio);
                        }

                        //Efectivo en Formasde Pago en Moneda Base
                        foreach (EFormaPagoCorteCaja fp in CorteCaja.FormasPago)
                        {                                
                            if (fp.FormaPago.ToUpperInvariant() == "EFECTIVO")
                            {
                                // The merge works as in ObtenerConFormasPago, but also matches on
                                // NombreUsuario. Each seller's base cash therefore lands in that
                                // seller's base-currency entry.
                                EFormaPagoCorteCaja monedaBaseCorte = CorteCaja.VentasEfectivoVendedor.FirstOrDefault(m => m.ClaveSATFormaPago == Empresa.Moneda.Clave && m.NombreUsuario == fp.NombreUsuario);

                                if (monedaBaseCorte != null)
                                {
                                    monedaBaseCorte.FormaPago = " (Moneda Base)";

                                    monedaBaseCorte.Importe += fp.Importe * fp.ValorTipoCambio; 
                                    monedaBaseCorte.Cambio += fp.Cambio; 
                                }
                                else
                                {
                                    CorteCaja.VentasEfectivoVendedor.Add(new EFormaPagoCorteCaja
                                    {
                                        ClaveSATFormaPago = Empresa.Moneda.Clave,
                                        FormaPago = Empresa.Moneda.Descripcion + " (Moneda Base)",
                                        Importe = fp.Importe * fp.ValorTipoCambio, 
                                        Cambio = fp.Cambio,
                                        ValorTipoCambio = 1,
                                        NombreUsuario = fp.NombreUsuario
                                    });
                                }                                    
                            }
                        }

                        //Agrupar venta en Efectivo de diferentes monedas
                        CorteCaja.VentasEfectivo = CorteCaja.VentasEfectivoVendedor.GroupBy(g => new {
                            ClaveSATFormaPago = g.ClaveSATFormaPago,
                            FormaPago = g.FormaPago,
                            ValorTipoCambio = g.ValorTipoCambio
                        })
                            .Select(fp => new EFormaPagoCorteCaja
                            {
                                FormaPago = fp.Key.FormaPago,
                                ClaveSATFormaPago = fp.Key.ClaveSATFormaPago,
                                ValorTipoCambio = fp.Key.ValorTipoCambio,
                                Importe = fp.Sum(s => s.Importe),
                                Cambio = fp.Sum(s => s.Cambio)
                            }).ToList();

                        //Efectivo en Formas de Pago en Moneda Extranjera
                        foreach (EFormaPagoCorteCaja monedaE in CorteCaja.VentasEfectivoVendedor)
                        {
                            if (!monedaE.FormaPago.Contains("(Moneda Base)"))
                            {
                                //Insertar Efectivo en Formas de Pago.
                                EFormaPagoCorteCaja efectivo = CorteCaja.FormasPago.FirstOrDefault(fp => fp.FormaPago.ToUpperInvariant() == "EFECTIVO" && fp.NombreUsuario == monedaE.NombreUsuario);

                                if (efectivo != null)
                                {
                                    efectivo.Importe += (monedaE.Importe * monedaE.ValorTipoCambio);
                                    efectivo.Cambio += monedaE.Cambio;
                                }
                                else
                                {
                                    CorteCaja.FormasPago.Add(new EFormaPagoCorteCaja
                                    {
                                        ClaveSATFormaPago = "01",
                                        FormaPago = "Efectivo",
                                        Importe = (monedaE.Importe * monedaE.ValorTipoCambio),
                                        Cambio = monedaE.Cambio,
                                        ValorTipoCambio = 1,
                                        NombreUsuario = monedaE.NombreUsuario
                                    });
                                }
                            }
                        }

                        // Payments credited to this closing are reported net of the change
                        // recorded on them.
                        CorteCaja.importeTotalPagosDocumentosCredito = LNPagos.ObtenerTotalPagosPorCorteCaja(Token, Sesion, IdCorteCaja) - LNPagos.ObtenerTotalCambioPorCorteCaja(Token, Sesion, IdCorteCaja);

                        var dtTurno = Turnos.ObtenerTurnosPorIdCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);
                        // This is the shift that was ended with this closing. Without it,
                        // effectivo totals, skims, terminal payments, Cambio and the log entry are
                        // all skipped.
                        int idTurno = dtTurno.Rows.Count > 0 ? Convert.ToInt32(dtTurno.Rows[0]["IdTurno"]) : 0;
                        if (idTurno > 0)
                        {
                            var dtSkims = Skims.ObtenerSkimsPorIdTurno(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(idTurno));

                            CorteCaja.EfectivoEntregado = Convert.ToDecimal(rowEncabezado["EfectivoEntregado"]);
                            CorteCaja.Retiros = dtSkims.AsEnumerable()
                                .Where(s => Convert.ToInt32(s["IdTipoSkim"]) == 1)
                                .Sum(t => Convert.ToDecimal(t["Importe"]) * Convert.ToDecimal(t["ValorTipoCambio"]));
                            CorteCaja.Depositos = dtSkims.AsEnumerable()
                                .Where(s => Convert.ToInt32(s["IdTipoSkim"]) == 2)
                                .Sum(t => Convert.ToDecimal(t["Importe"]) * Convert.ToDecimal(t["ValorTipoCambio"]));
                            // For example, deposits 200, otrosEfectivo 950 and withdrawals 300
                            // give 850 to deliver. With 800 delivered, Faltante is 50. With 900
                            // delivered, −50 is clamped to 0.
                            CorteCaja.TotalEntregar = CorteCaja.Depositos + (decimal)otrosEfectivo - CorteCaja.Retiros;
                            CorteCaja.Faltante = CorteCaja.TotalEntregar - CorteCaja.EfectivoEntregado;
                            CorteCaja.Faltante = CorteCaja.Faltante > 0 ? CorteCaja.Faltante : 0;

                            if (dtSkims.Rows.Count > 0)
                            {
                                // Skims are grouped by currency, rate, type, concept and user. The
                                // rate and the summed Importe are rounded with Decimal.Round's
                                // default banker's rounding, so 12.345 becomes 12.34 at 2
                                // decimals.
                                var skimsAgrupados = dtSkims.AsEnumerable()
                               .GroupBy(b => new
                               {
                                   ClaveMoneda = b["ClaveMoneda"],
                                   ValorTipoCambio = b["ValorTipoCambio"],
                                   IdTipoSkim = b["IdTipoSkim"],
                                   TipoSkim = b["TipoSkim"],
                                   ConceptoSkim = b["ConceptoSkim"],
                                   NombreUsuario = b["NombreUsuario"]
                               })
                               .Select(row => { 
                                DataRow drNewSkim = dtSkims.NewRow();
                                   drNewSkim["ClaveMoneda"] = row.Key.ClaveMoneda;
                                   drNewSkim["IdTipoSkim"] = row.Key.IdTipoSkim;
                                   drNewSkim["TipoSkim"] = row.Key.TipoSkim;
                                   drNewSkim["ValorTipoCambio"] = (decimal)Decimal.Round((decimal)row.Key.ValorTipoCambio, Convert.ToInt32(cantidadDecimales));
                                   drNewSkim["NombreUsuario"] = row.Key.NombreUsuario;
                                   drNewSkim["ConceptoSkim"] = row.Key.ConceptoSkim;

                                   drNewSkim["Importe"] = (decimal)Decimal.Round((decimal)row.Sum(a => (decimal)a["Importe"]), Convert.ToInt32(cantidadDecimales));

                                   return drNewSkim;
                               }).Where(r => Convert.ToDecimal(r["Importe"]) > decimal.Zero);

                                if (skimsAgrupados.Any())
                                {
                                    var dtSkimsAgrupados = skimsAgrupados.CopyToDataTable();
                                    CorteCaja.Skims = dtSkimsAgrupados.AsEnumerable().Select(dr => new ESkim(dr)).ToList();
                                }
                            }

                            // Terminal payments are grouped by terminal, bank, rate and currency.
                            // Rate and summed Importe are rounded to the same number of decimals
                            // as the skims.
                            List<EPagoTerminalBancaria> pagosTerminales = LNPagosTerminalesBancarias.ObtenerParaCorteCaja(Token, Sesion, IdCorteCaja);
                            if (pagosTerminales.Any())
                            {
                                pagosTerminales = pagosTerminales.AsEnumerable().GroupBy(p => new
                                {
                                    Terminal = p.Terminal,
                                    Banco = p.Banco,
                                    ValorTipoCambio = p.ValorTipoCambio,
                                    ClaveMoneda = p.ClaveMoneda
                                })
                                .Select(p => new EPagoTerminalBancaria
                                {
                                    Terminal = p.Key.Terminal,
                                    Banco = p.Key.Banco,
                                    ValorTipoCambio = Decimal.Round(p.Key.ValorTipoCambio, Convert.ToInt32(cantidadDecimales)),
                                    ClaveMoneda = p.Key.ClaveMoneda,
                                    Importe = Decimal.Round(p.Sum(s => s.Importe), Convert.ToInt32(cantidadDecimales))
                                })
                                .ToList();

                                CorteCaja.PagosTerminales = pagosTerminales;
                            }

                            // A DBNull Cambio in the header is read as 0.
                            CorteCaja.Cambio = Convert.ToDecimal(rowEncabezado["Cambio"] == DBNull.Value ? 0 : rowEncabezado["Cambio"]);

                            //Agregar Bitácora
                            LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, Operación, "CortesCaja.aspx.cs.ImprimirCorte",
                                string.Format("El usuario: {0} {1} el corte de la caja: {2}. Fecha y hora del corte: {3}.",
                                UsuarioActual.Usuario, reImpresion ? "reimprimió" : "generó", CorteCaja.Caja.Nombre, CorteCaja.FechaCorte));                            
                        }
                    }
                    else
                    {
                        // In the returns branch, only IdCorteCaja is filled unless applied or
                        // cancelled returns exist.
                        CorteCaja.IdCorteCaja = IdCorteCaja;

                        DataTable dtDevoluciones = DetalleCorteCajaDevolucion.ObtenerConDetalleDevolucion(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);
                        if (dtDevoluciones != null && dtDevoluciones.Rows.Count > 0)
                        {
                            // Status 2 rows are applied returns and status 3 rows are cancelled
                            // ones; other statuses are ignored. Empty tables stand in when there
                            // are none, so the loops below simply do nothing.
                            DataRow[] drCompletadas = dtDevoluciones.Select("IdEstatusDevolucion = 2");
                            DataTable dtAplicadas = new DataTable();
                            DataTable dtCanceladas = new DataTable();

                            if (drCompletadas != null && drCompletadas.Any())
                            {
                                dtAplicadas = drCompletadas.CopyToDataTable();
                            }

                            DataRow[] drCanceladas = dtDevoluciones.Select("IdEstatusDevolucion = 3");
                            if (drCanceladas != null && drCanceladas.Any())
                            {
                                dtCanceladas = drCanceladas.CopyToDataTable();
                            }

                            if (dtAplicadas.Rows.Count > 0 || dtCanceladas.Rows.Count > 0)
                            {
                                decimal importeAplicadas = 0;
                                decimal importeCanceladas = 0;
                                int cantidadAplicadas = 0;
                                int cantidadCanceladas = 0;

                                foreach (DataRow dr in dtAplicadas.Rows)
                                {
                                    // DBNull counts as zero. For example, two applied returns of
                                    // 150 and 50 with quantities 1 and 3 give an amount of 200 and
                                    // a quantity of 4.
                                    importeAplicadas += dr["Importe"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(dr["Importe"]);
                                    cantidadAplicadas += dr["Cantidad"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Cantidad"]);
                                }

                                foreach (DataRow dr in dtCanceladas.Rows)
                                {
                                    importeCanceladas += dr["Importe"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(dr["Importe"]);
                                    cantidadCanceladas += dr["Cantidad"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Cantidad"]);
                                }

                                CorteCaja.FechaCorte = Convert.ToDateTime(rowEncabezado["FechaCorte"]);
                                // The closer's name here comes from the token, not from the stored
                                // header.
                                CorteCaja.UsuarioRealizaCorte.Usuario = Token.NombreUsuario;
                                CorteCaja.Caja.Nombre = rowEncabezado["NombreCaja"].ToString();
                                CorteCaja.Almacen.Almacen = rowEncabezado["Almacen"].ToString();
                                CorteCaja.ImporteTotalDocumentos = importeAplicadas;
                                CorteCaja.CantidadDocumentos = cantidadAplicadas;
                                CorteCaja.ImporteTotalCancelado = importeCanceladas;
                                CorteCaja.TipoCorteCaja = ETipoCorteCaja.Devolucion;
                                // Return closings are always marked as a reprint, whatever
                                // reImpresion was passed.
                                CorteCaja.Reimpresion = true;

                                resultado = true;
                            }

                            dtAplicadas.Dispose();
                            dtCanceladas.Dispose();
                        }
                    }
                }
                else
                {
                    resultado = false;
                }

            }
            catch (Exception ex)
            {
                // Any exception, including the empty-header case, returns false together with the
                // partly filled CorteCaja.
                resultado = false;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCorteCaja.Imprimir");
            }

            return (resultado, CorteCaja);
        }
    }
}

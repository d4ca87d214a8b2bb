/*
 * Imports point-of-sale sales from spreadsheet tables into orders, in three passes over the
 * document rows. The first pass resolves each document's warehouse and customer, creates an order
 * header for sales and stores the new order id in an added IdDramelin column. When a document
 * fails, its movements and their taxes and characteristics are reported as errors right away. The
 * second pass adds the movements of every document that got an order as order details, with their
 * taxes and, in the generator layout, characteristic text, and the third pass registers the
 * payments of those same documents. Five Progreso reporters, one per table, are counted through
 * MarcarRegistroComoExito and MarcarRegistroComoError, given a Terminado step when their part
 * ends, and handed with the shared TokenCancelacion to Sincronizacion.Asignar.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    /// <summary>
    /// Exposes the import through IDocumentoExtra; the only state it keeps is the cancellation
    /// source handed to every progress update.
    /// </summary>
    public class Documentos : IDocumentoExtra
    {
        /// <summary>
        /// Created in the constructor and passed to each Sincronizacion.Asignar call. The public
        /// setter lets a caller supply or cancel the source, and Importar stops silently on
        /// OperationCanceledException.
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        public Documentos()
        {
            TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// Table arguments may be null to mean that part was not supplied, but the token, the
        /// session, all five reporters and both association dictionaries are required.
        /// TipoDocumento decides whether orders are created at all. generadorLayout and
        /// DramelinLayout choose how child rows are matched to their parents, and in movement and
        /// tax matching generadorLayout is checked first when both are true.
        /// </summary>
        public void Importar(EToken Token, ESesion Sesion, DataTable dtDocumentos, DataTable dtMovimientos, DataTable dtMovimientosImpuestos, DataTable dtMovimientosCaracteristicas, DataTable dtPagos, Progreso ReportarProgresoDocumentos, Progreso ReportarProgresoMovimientos, Progreso ReportarProgresoMovimientosImp, Progreso ReportarProgresoMovimientosCar, Progreso ReportarProgresoPagos, ETipoDocumentoPOS TipoDocumento, Dictionary<string, int> dcAsociacionVendedores, Dictionary<string, int> dcAsociacionCajas, bool generadorLayout, bool DramelinLayout)
        {
            try
            {
                // These checks run inside the try, so the ArgumentNullException they throw lands
                // in the general catch below, where it is logged and not passed on to the caller.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? "token" : "Sesión"));

                // The reported parameter name is the first null reporter in the listed order. A
                // null payments reporter is named only when the other four are set.
                if (ReportarProgresoDocumentos == null || ReportarProgresoMovimientos == null || ReportarProgresoMovimientosImp == null || ReportarProgresoMovimientosCar == null || ReportarProgresoPagos == null)
                    throw new ArgumentNullException((ReportarProgresoDocumentos == null ? "ReportarProgresoDocumentos" : (ReportarProgresoMovimientos == null ? "ReportarProgresoMovimientos" : (ReportarProgresoMovimientosImp == null ? "ReportarProgresoMovimientosImp" : (ReportarProgresoMovimientosCar == null ? "ReportarProgresoMovimientosCar" : "ReportarProgresoPagos")))));

                // The vendor and cash register associations map trimmed spreadsheet names to ids.
                // Empty dictionaries are accepted and leave every lookup at 0.
                if (dcAsociacionVendedores == null || dcAsociacionCajas == null)
                    throw new ArgumentNullException((dcAsociacionVendedores == null ? "Asociación Vendedores" : "Asociación Cajas"));

                // Without a documents table nothing is imported, and every reporter is closed in
                // the else branch at the end.
                if (dtDocumentos != null)
                {
                    // Logs the start of the import for the session's company. The matching end
                    // entry is written only when a payments table was supplied.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se inició la importación de documentos en la empresa: " + Sesion.IdEmpresa);
                    // Each supplied table gets a starting step and its TotalRegistros, which later
                    // feed the "Avance: n/total" steps built by the marking helpers.
                    ReportarProgresoDocumentos.Add(new PasoProgreso("Importando " + dtDocumentos.Rows.Count + " Documentos.", EEstatusProgreso.Progreso));
                    ReportarProgresoDocumentos.TotalRegistros = dtDocumentos.Rows.Count;
                    // Taxes and characteristics belong to movements, so without movements those
                    // two reporters are closed here as well. If their own tables are also null,
                    // they receive a second closing step just below.
                    if (dtMovimientos == null)
                    {
                        ReportarProgresoMovimientos.Add(new PasoProgreso("No ha agregado ningún movimiento.", EEstatusProgreso.Terminado));
                        ReportarProgresoMovimientosImp.Add(new PasoProgreso("No ha agregado ningún movimiento.", EEstatusProgreso.Terminado));
                        ReportarProgresoMovimientosCar.Add(new PasoProgreso("No ha agregado ningún movimiento.", EEstatusProgreso.Terminado));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientos, TokenCancelacion);
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosImp, TokenCancelacion);
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosCar, TokenCancelacion);
                    }
                    else
                    {
                        ReportarProgresoMovimientos.Add(new PasoProgreso("Importando " + dtMovimientos.Rows.Count + " Movimientos.", EEstatusProgreso.Progreso));
                        ReportarProgresoMovimientos.TotalRegistros = dtMovimientos.Rows.Count;
                    }
                    if (dtMovimientosImpuestos == null)
                    {
                        ReportarProgresoMovimientosImp.Add(new PasoProgreso("No ha agregado ningún movimiento impuesto.", EEstatusProgreso.Terminado));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosImp, TokenCancelacion);
                    }
                    else
                    {
                        ReportarProgresoMovimientosImp.Add(new PasoProgreso("Importando " + dtMovimientosImpuestos.Rows.Count + " Movimientos Impuestos.", EEstatusProgreso.Progreso));
                        ReportarProgresoMovimientosImp.TotalRegistros = dtMovimientosImpuestos.Rows.Count;
                    }
                    if (dtMovimientosCaracteristicas == null)
                    {
                        ReportarProgresoMovimientosCar.Add(new PasoProgreso("No ha agregado ningún movimiento característica.", EEstatusProgreso.Terminado));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosCar, TokenCancelacion);
                    }
                    else
                    {
                        ReportarProgresoMovimientosCar.Add(new PasoProgreso("Importando " + dtMovimientosCaracteristicas.Rows.Count + " Movimientos Características.", EEstatusProgreso.Progreso));
                        ReportarProgresoMovimientosCar.TotalRegistros = dtMovimientosCaracteristicas.Rows.Count;
                    }


                    // Without payments the reporter gets no starting step here and is closed only
                    // after the movement pass.
                    if (dtPagos != null)
                    {
                        ReportarProgresoPagos.Add(new PasoProgreso("Importando " + dtPagos.Rows.Count + " Pagos.", EEstatusProgreso.Progreso));
                        ReportarProgresoPagos.TotalRegistros = dtPagos.Rows.Count;
                    }
                    //Aqui empezamos a agregar lo datos

                    List<EAlmacen> ListAlmacenes = LNAlmacen.ObtenerAlmacenes(Token, Sesion, Sesion.IdEmpresa);
                    // Warehouses and customers of the company are fetched once and then searched
                    // in memory for every document in all three passes.
                    List<EClienteAgil> ListClientes = LNCliente.ObtenerPorEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    // IdDramelin records the order id created for each document row. A default of
                    // 0 means "no order", and the later passes only take rows with a value greater
                    // than 0. This mutates the caller's table, and DataColumnCollection.Add throws
                    // if a column with this name already exists, so the same table cannot be
                    // imported twice.
                    DataColumn dtColumns = new DataColumn("IdDramelin", typeof(System.Int32)) { DefaultValue = 0 };
                    dtDocumentos.Columns.Add(dtColumns);

                    // First pass: creates one order header per valid sale and stores its id in
                    // IdDramelin, or reports failures that cascade to the document's child rows.
                    foreach (DataRow drDocumento in dtDocumentos.Rows)
                    {
                        // Matches on the trimmed warehouse name and takes the first hit, or null
                        // when no warehouse has that name. The customer below is matched the same
                        // way on its trimmed number.
                        EAlmacen eAlmacen = (from r in ListAlmacenes.AsEnumerable()
                                             where r.Almacen.Trim() == drDocumento["Almacén"].ToString().Trim()
                                             select r).FirstOrDefault();
                        EClienteAgil eCliente = (from r in ListClientes.AsEnumerable()
                                                 where r.NumeroCliente.Trim() == drDocumento["Código_Cliente"].ToString().Trim()
                                                 select r).FirstOrDefault();
                        // Starts true for each document and is set to false when the document
                        // fails, which triggers the cascade of error marks further down.
                        bool errorDocumento = true;

                        // Movements are grouped per document according to the layout. The
                        // generator layout joins on IdDocumento_CONTPAQi as integers, the Dramelin
                        // layout on IdDocumento as text, and the default on Serie plus Folio as
                        // text.
                        DataTable dtMovimientosAux = new DataTable();
                        if (dtMovimientos != null)
                        {
                            List<DataRow> movs = new List<DataRow>();
                            if (generadorLayout)
                                movs = dtMovimientos.AsEnumerable().Where(r => Convert.ToInt32(r["IdDocumento_CONTPAQi"]) == Convert.ToInt32(drDocumento["IdDocumento_CONTPAQi"])).ToList();
                            else if (DramelinLayout)
                                movs = dtMovimientos.AsEnumerable().Where(r => r["IdDocumento"].ToString() == drDocumento["IdDocumento"].ToString()).ToList();
                            else
                                movs = dtMovimientos.AsEnumerable().Where(r => r["Serie"].ToString() == drDocumento["Serie"].ToString() && r["Folio"].ToString() == drDocumento["Folio"].ToString()).ToList();

                            // CopyToDataTable throws InvalidOperationException on an empty
                            // sequence, hence the Any check. With no matches, dtMovimientosAux
                            // stays an empty table and the cascade loop below runs zero times.
                            if (movs.Any())
                                dtMovimientosAux = movs.CopyToDataTable();
                        }
                        // Both the warehouse and the customer must resolve to a positive id.
                        // Otherwise the document is reported as an error and gets no order.
                        if (eAlmacen != null && eAlmacen.IdAlmacen > 0 && eCliente != null && eCliente.IdCliente > 0)
                        {
                            // Only sales create an order. For any other type the document is
                            // neither marked nor given an order id, so IdDramelin stays 0 and the
                            // later passes skip it and its children.
                            if (TipoDocumento == ETipoDocumentoPOS.Venta)
                            {
                                int IdVendedor = 0;
                                // TryGetValue sets the out value to 0 when the trimmed name is not
                                // in the dictionary, so an unknown vendor or register becomes id 0
                                // rather than an error.
                                dcAsociacionVendedores.TryGetValue(drDocumento["Vendedor"].ToString().Trim(), out IdVendedor);
                                int IdCaja = 0;
                                dcAsociacionCajas.TryGetValue(drDocumento["Caja"].ToString().Trim(), out IdCaja);
                                string Serie = drDocumento["Serie"].ToString().Trim();
                                // Convert.ToInt32 throws on a Folio that is empty or not numeric.
                                // That exception leaves the loop and ends the whole import through
                                // the general catch.
                                int Folio = Convert.ToInt32(drDocumento["Folio"]);
                                // The generator layout keeps the spreadsheet's serie and folio and
                                // also puts them in front of the reference. For example, serie A
                                // and folio 15 give "PVCQi:A15 " before the reference text.
                                string observación = generadorLayout ? "PVCQi:" + Serie + Folio + " " : "";
                                // Other layouts replace serie and folio with the next ones from
                                // the resolved cash register. The flag is false for "CONTADO" in
                                // any letter case after trimming and true for every other payment
                                // mode, and the folio is requested for the serie just obtained.
                                if (!generadorLayout)
                                {
                                    Serie = LNCaja.ObtenerSerieCaja(Token, Sesion, IdCaja, (drDocumento["Modalidad_Pago"].ToString().Trim().ToUpperInvariant() == "CONTADO" ? false : true));
                                    Folio = LNCaja.ObtenerFolioCaja(Token, Sesion, IdCaja, Serie, (drDocumento["Modalidad_Pago"].ToString().Trim().ToUpperInvariant() == "CONTADO" ? false : true));
                                }
                                //En este caso solo manejamos POS (Venta)
                                EPedidoAgregar ePedido = new EPedidoAgregar
                                {
                                    IdAlmacen = eAlmacen.IdAlmacen,
                                    IdCliente = eCliente.IdCliente,
                                    IdEstatusPedido = 1,
                                    Referencia = observación + drDocumento["Referencia"].ToString().Trim(),
                                    IdVendedor = IdVendedor,
                                    ClaveMonedaExtranjera = drDocumento["Moneda"].ToString().Trim(),
                                    ValorTipoCambio = Convert.ToDecimal(drDocumento["Valor_Tipo_Cambio"]),
                                    IdCaja = IdCaja,
                                    CorteCaja = true,
                                    Serie = Serie,
                                    Folio = Folio
                                };

                                //Agregamos el encabezado del pedido
                                DataTable dtPedido = LNPedido.AgregarPedidoRetDT(Token, Sesion, ePedido);

                                // A returned row means the header was added; its first column
                                // holds the new order id.
                                if (dtPedido.Rows.Count > 0)
                                {
                                    // The document is counted as a success before the follow-up
                                    // updates run. An exception in those updates therefore
                                    // surfaces through the general catch after this mark.
                                    MarcarRegistroComoExito(Token, Sesion, TokenCancelacion, ReportarProgresoDocumentos, "Documentos");

                                    int IdPedido = Convert.ToInt32(dtPedido.Rows[0][0]);
                                    // Storing the id here is what lets the detail and payment
                                    // passes find this document.
                                    drDocumento["IdDramelin"] = IdPedido;
                                    // Observaciones, Estatus and payment mode are applied after
                                    // the header exists, as separate updates on the new order id.
                                    LNPedido.ActualizarObservaciones(Token, Sesion, IdPedido, drDocumento["Observaciones"].ToString().Trim());
                                    LNPedido.ActualizarEstatusPedido(Token, Sesion, IdPedido, drDocumento["Estatus"].ToString().Trim());
                                    // This comparison is exact after trimming: "CONTADO" gives
                                    // "2", and any other value gives "1".
                                    LNPedido.ActualizarModalidadPago(Token, Sesion, IdPedido, drDocumento["Modalidad_Pago"].ToString().Trim() == "CONTADO" ? "2" : "1");

                                }
                                else
                                {
                                    // The serie and folio in the message are the spreadsheet's
                                    // values, not the register's values used for the header.
                                    MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoDocumentos, "Documentos", string.Format("Ocurrió un error al agregar el documento {0} {1}", drDocumento["Serie"], drDocumento["Folio"]));
                                    errorDocumento = false;
                                }
                            }

                        }
                        else
                        {
                            //Mandamos a errores
                            string msjError = "";
                            //congelamos cualquier dato que se haya terminado de importar correctamente
                            errorDocumento = false;


                            // When the customer resolves, the warehouse must be the missing one.
                            // Otherwise the message names the customer, even if the warehouse is
                            // missing too.
                            if (eCliente != null && eCliente.IdCliente > 0)
                                msjError = "Error al importar el documento: " + drDocumento["Serie"].ToString().Trim() + " " + drDocumento["Folio"].ToString().Trim() + ", El Almacén: " + drDocumento["Almacén"].ToString().Trim() + " no existe";
                            else
                                msjError = "Error al importar el documento: " + drDocumento["Serie"].ToString().Trim() + " " + drDocumento["Folio"].ToString().Trim() + ", El Cliente: " + drDocumento["Código_Cliente"].ToString().Trim() + " no existe";

                            MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoDocumentos, "Documentos", msjError);
                        }
                        //Mandamos la marca de error por los registros que acabamos de congelar
                        if (!errorDocumento)
                        {
                            // Every movement of a failed document is still counted in the movement
                            // progress as an error, and its characteristics and taxes are reported
                            // the same way.
                            foreach (DataRow drMovimiento in dtMovimientosAux.Rows)
                            {
                                MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientos, "Movimientos", string.Format(" No es posible agregar el movimiento {0}: No se fue posible agregar la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                if (dtMovimientosCaracteristicas != null && dtMovimientosCaracteristicas.Rows.Count > 0)
                                {
                                    // Characteristics are matched on IdMovimiento_CONTPAQi as
                                    // integers in every layout. A movement gets at most one
                                    // characteristic error, however many rows match.
                                    var rowMovCar = dtMovimientosCaracteristicas.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                    if (rowMovCar.Any())
                                        MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientosCar, "Movimientos Características", string.Format("No es posible agregar el movimiento característica: No se fue posible agregar el movimiento característica {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                }
                                if (dtMovimientosImpuestos != null && dtMovimientosImpuestos.Rows.Count > 0)
                                {
                                    List<DataRow> rows = new List<DataRow>();
                                    // Tax rows follow the layout: IdMovimiento_CONTPAQi as
                                    // integers for the generator layout, Número_Movimiento as text
                                    // for DramelinLayout, and otherwise Serie, Folio and
                                    // Número_Movimiento as text taken from the movement row.
                                    if (generadorLayout)
                                        rows = dtMovimientosImpuestos.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"])).ToList();
                                    else if (DramelinLayout)
                                        rows = dtMovimientosImpuestos.AsEnumerable().Where(r => r["Número_Movimiento"].ToString() == drMovimiento["Número_Movimiento"].ToString()).ToList();
                                    else
                                        rows = dtMovimientosImpuestos.AsEnumerable().Where(r => r["Serie"].ToString() == drMovimiento["Serie"].ToString() && r["Folio"].ToString() == drMovimiento["Folio"].ToString() && r["Número_Movimiento"].ToString() == drMovimiento["Número_Movimiento"].ToString()).ToList();

                                    if (rows.Any())
                                    {
                                        // Each matching tax row gets its own error mark.
                                        DataTable dtMovsImp = rows.CopyToDataTable();
                                        foreach (DataRow dr in dtMovsImp.Rows)
                                        {
                                            MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientosImp, "Movimientos Impuestos", string.Format("No es posible agregar el movimiento impuesto: No se fue posible agregar el movimiento {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                        }
                                    }

                                }
                            }
                        }
                        // dtMovimientosAux is either the empty table created above or a copy made
                        // by CopyToDataTable, and it is not used after this point.
                        dtMovimientosAux.Dispose();

                    }//foreach DataRow drDocumento

                    // The documents reporter is closed before any detail is added, so its success
                    // count covers order headers only.
                    ReportarProgresoDocumentos.BitacoraExito += "Exito| Se agregaron: " + ReportarProgresoDocumentos.RegistrosExito + " Documento(s) ||";
                    ReportarProgresoDocumentos.Add(new PasoProgreso("Documentos Procesados " + ReportarProgresoDocumentos.TotalRegistros, EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoDocumentos, TokenCancelacion);
                    // Only documents whose order was created carry a positive IdDramelin. This
                    // list drives both the detail pass and the payment pass.
                    List<DataRow> documentos = dtDocumentos.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdDramelin"]) > 0).ToList();
                    foreach (DataRow drDocumento in documentos)
                    {
                        int IdPedido = Convert.ToInt32(drDocumento["IdDramelin"]);
                        DataTable dtMovimientosAux = new DataTable();
                        // Looked up again by trimmed name. It resolves, because a document
                        // received an order id only after its warehouse resolved in the first
                        // pass.
                        EAlmacen eAlmacen = (from r in ListAlmacenes.AsEnumerable()
                                             where r.Almacen.Trim() == drDocumento["Almacén"].ToString().Trim()
                                             select r).FirstOrDefault();
                        //Agregamos los detalles
                        if (dtMovimientos != null)
                        {
                            List<DataRow> movs = new List<DataRow>();
                            // Groups the document's movements with the same layout rules as the
                            // first pass.
                            if (generadorLayout)
                                movs = dtMovimientos.AsEnumerable().Where(r => Convert.ToInt32(r["IdDocumento_CONTPAQi"]) == Convert.ToInt32(drDocumento["IdDocumento_CONTPAQi"])).ToList();
                            else if (DramelinLayout)
                                movs = dtMovimientos.AsEnumerable().Where(r => r["IdDocumento"].ToString() == drDocumento["IdDocumento"].ToString()).ToList();
                            else
                                movs = dtMovimientos.AsEnumerable().Where(r => r["Serie"].ToString() == drDocumento["Serie"].ToString() && r["Folio"].ToString() == drDocumento["Folio"].ToString()).ToList();

                            if (movs.Any())
                                dtMovimientosAux = movs.CopyToDataTable();
                        }

                        // Second pass: each movement of the document becomes an order detail when
                        // its product exists.
                        foreach (DataRow drMovimiento in dtMovimientosAux.Rows)
                        {
                            bool tieneCaracteristica = false;
                            //Verificamos que el producto exista
                            DataTable dtProductos = LNProductos.ObtenerProductoPorNumeroProducto(Token, Sesion, drMovimiento["Código_Producto"].ToString().Trim(), Sesion.IdEmpresa);
                            decimal Factor = 1;
                            decimal CantidadBase = 0;

                            if (generadorLayout)
                            {
                                // The generator layout takes the factor from the row itself:
                                // Cantidad 24 with Cantidad_Base 2 gives Factor 12 and
                                // CantidadBase 2. A Cantidad_Base of 0 is divided as 1, so
                                // Cantidad 5 gives Factor 5 and CantidadBase 0.
                                Factor = Convert.ToDecimal(drMovimiento["Cantidad"]) / (Convert.ToDecimal(drMovimiento["Cantidad_Base"]) != 0 ? Convert.ToDecimal(drMovimiento["Cantidad_Base"]) : 1);
                                CantidadBase = Convert.ToDecimal(drMovimiento["Cantidad_Base"]);
                            }
                            else
                            {
                                // Other layouts ask for the factor between Clave_Unidad and
                                // Clave_Unidad_Base and derive the base quantity: Cantidad 24 with
                                // a factor of 12 gives CantidadBase 2. A factor of 0 makes the
                                // division throw DivideByZeroException, which ends the import in
                                // the general catch.
                                Factor = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, drMovimiento["Clave_Unidad"].ToString().Trim(), drMovimiento["Clave_Unidad_Base"].ToString().Trim(), Sesion.IdEmpresa);
                                CantidadBase = Convert.ToDecimal(drMovimiento["Cantidad"]) / Factor;
                            }

                            if (dtProductos.Rows.Count > 0)
                            {
                                string Observaciones = "";
                                if (generadorLayout)
                                {
                                    // Characteristic text is built only in the generator layout,
                                    // from the three descriptions of the first matching row.
                                    if (dtMovimientosCaracteristicas != null && dtMovimientosCaracteristicas.Rows.Count > 0)
                                    {
                                        var rowMovCar = dtMovimientosCaracteristicas.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                        if (rowMovCar.Any())
                                        {
                                            DataTable dtCaracteristica = rowMovCar.CopyToDataTable();
                                            string obs = "";
                                            // Null or blank descriptions become empty strings;
                                            // others are trimmed.
                                            string DesCaract1 = string.IsNullOrWhiteSpace(dtCaracteristica.Rows[0]["Descripción_Característica_1"].ToString()) ? "" : dtCaracteristica.Rows[0]["Descripción_Característica_1"].ToString().Trim();
                                            string DesCaract2 = string.IsNullOrWhiteSpace(dtCaracteristica.Rows[0]["Descripción_Característica_2"].ToString()) ? "" : dtCaracteristica.Rows[0]["Descripción_Característica_2"].ToString().Trim();
                                            string DesCaract3 = string.IsNullOrWhiteSpace(dtCaracteristica.Rows[0]["Descripción_Característica_3"].ToString()) ? "" : dtCaracteristica.Rows[0]["Descripción_Característica_3"].ToString().Trim();
                                            // A "/" is added before a part only once the text
                                            // built so far is non-blank. "Rojo", "M" and "Algodón"
                                            // give "Rojo/M/Algodón", while an empty first part
                                            // adds no leading slash, so "", "M" and "Algodón" give
                                            // "M/Algodón".
                                            obs = DesCaract1;
                                            obs += string.IsNullOrWhiteSpace(obs) ? DesCaract2 : "/" + DesCaract2;
                                            obs += string.IsNullOrWhiteSpace(obs) ? DesCaract3 : "/" + DesCaract3;
                                            Observaciones = obs;
                                            // Marks the movement so that a characteristic success
                                            // is counted once the detail is added.
                                            tieneCaracteristica = true;
                                        }
                                    }
                                }

                                //Agregamos el detalle
                                EDetallePedidoAgregar eDetallePedido = new EDetallePedidoAgregar
                                {
                                    IdPedido = IdPedido,
                                    IdAlmacen = eAlmacen.IdAlmacen,
                                    IdProducto = Convert.ToInt32(dtProductos.Rows[0]["IdProducto"]),
                                    Cantidad = Convert.ToDecimal(drMovimiento["Cantidad"]),
                                    PrecioUnitario = Convert.ToDecimal(drMovimiento["Precio_Unitario"]),
                                    PorcDescuento = Convert.ToDecimal(drMovimiento["Porcentaje_Descuento"]),
                                    IEPS = 0,
                                    Observaciones = (Observaciones + " " + drMovimiento["Observaciones"]).Trim(),
                                    IdPaquete = 0,
                                    FactorConversion = Factor,
                                    ClaveUnidad = drMovimiento["Clave_Unidad"].ToString().Trim(),
                                    ClaveUnidadBase = drMovimiento["Clave_Unidad_Base"].ToString().Trim(),
                                    CantidadBase = CantidadBase,
                                    ValorTipoCambioPrecioProducto = 1,
                                    PromocionesAplicadas = ""
                                };

                                // The detail takes its values from the movement. Characteristic
                                // text and the row's own Observaciones are joined by a space and
                                // trimmed, the exchange rate on the product price is 1, and IEPS,
                                // package and promotions are set to 0 or empty. Only the Exito
                                // flag of the result is kept.
                                bool detExito = LNDetallePedido.AgregarDetallePedido(Token, Sesion, eDetallePedido, false).Exito;

                                if (detExito)
                                {
                                    MarcarRegistroComoExito(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientos, "Movimientos");
                                    // Runs only after a successful add. It receives the base
                                    // quantity, units and factor computed above, together with the
                                    // product's category, the warehouse and the order.
                                    DetallePedido.ActualizarDetallePedidoPVContpaq(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtProductos.Rows[0]["IdTipoCategoriaProducto"])
                                                                        , Convert.ToInt32(dtProductos.Rows[0]["IdProducto"]), eAlmacen.IdAlmacen, CantidadBase
                                                                        , IdPedido, drMovimiento["Clave_Unidad"].ToString().Trim(), drMovimiento["Clave_Unidad_Base"].ToString().Trim(), Factor);

                                    // Characteristic success is counted per movement, so in the
                                    // generator layout one movement counts once however many
                                    // characteristic rows it has.
                                    if (tieneCaracteristica)
                                        MarcarRegistroComoExito(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientosCar, "Movimientos Características");

                                    //--AGREGAMOS IMPUESTOS-- CUANDO EL MOVIMIENTO SE AGREGA CORRECTAMENTE
                                    if (dtMovimientosImpuestos != null && dtMovimientosImpuestos.Rows.Count > 0)
                                    {
                                        // Tax rows are matched to the movement with the same
                                        // layout rules as in the failure cascade of the first
                                        // pass.
                                        List<DataRow> rows = new List<DataRow>();
                                        if (generadorLayout)
                                            rows = dtMovimientosImpuestos.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"])).ToList();
                                        else if (DramelinLayout)
                                            rows = dtMovimientosImpuestos.AsEnumerable().Where(r => r["Número_Movimiento"].ToString() == drMovimiento["Número_Movimiento"].ToString()).ToList();
                                        else
                                            rows = dtMovimientosImpuestos.AsEnumerable().Where(r => r["Serie"].ToString() == drMovimiento["Serie"].ToString() && r["Folio"].ToString() == drMovimiento["Folio"].ToString() && r["Número_Movimiento"].ToString() == drMovimiento["Número_Movimiento"].ToString()).ToList();

                                        if (rows.Any())
                                        {
                                            DataTable dtMovsImp = rows.CopyToDataTable();
                                            // Each tax row becomes a tax of the new detail, linked
                                            // through eDetallePedido.IdDetallePedido as read after
                                            // the add call. With TipoFactor "Tasa" the rate is
                                            // divided by 100, so TasaOCuota 16 is sent as 0.16;
                                            // any other factor type is sent unchanged.
                                            foreach (DataRow dr in dtMovsImp.Rows)
                                            {
                                                //Agregamos detalle impuesto
                                                bool detImpExito = DetallePedidoImpuestos.AgregarDetallePedidoImpuestoConfigImpu(
                                                    Token.IdLicencia, Token.IdUsuario,
                                                    eDetallePedido.IdDetallePedido,
                                                    dr["Tipo"].ToString().Trim(),
                                                    Convert.ToDecimal(dr["Base"]),
                                                    dr["Impuesto"].ToString().Trim(),
                                                    dr["TipoFactor"].ToString().Trim(),
                                                    (dr["TipoFactor"].ToString().Trim() == "Tasa" ? (Convert.ToDecimal(dr["TasaOCuota"]) / 100) : Convert.ToDecimal(dr["TasaOCuota"])),
                                                    Convert.ToDecimal(dr["Importe"]),
                                                    dr["Desglosar"].ToString().Trim(),
                                                    dr["AplicarEn"].ToString().Trim(),
                                                    Convert.ToInt32(dr["Orden"]),
                                                    dr["Identificador"].ToString().Trim(),
                                                    eDetallePedido.IdPedido
                                                    );

                                                // Each tax row is counted on its own, so one failing
                                                // tax does not stop the others of the same movement.
                                                if (detImpExito)
                                                    MarcarRegistroComoExito(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientosImp, "Movimientos Impuestos");
                                                else {
                                                    //falla el imp
                                                    MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientosImp, "Movimientos Impuestos", string.Format("Ocurrió un error al agregar el movimiento impuesto del movimiento {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                                }


                                            }
                                        }

                                    }
                                }
                                else {
                                    //Falla
                                    MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientos, "Movimientos", string.Format("Ocurrió un error agregar el movimiento {0}", drMovimiento["Número_Movimiento"]));
                                    // When the detail add fails, the movement's characteristics
                                    // and taxes are reported as errors in the same way as for a
                                    // failed document.
                                    if (dtMovimientosCaracteristicas != null && dtMovimientosCaracteristicas.Rows.Count > 0)
                                    {
                                        var rowMovCar = dtMovimientosCaracteristicas.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                        if (rowMovCar.Any())
                                            MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientosCar, "Movimientos Características", string.Format("No es posible agregar el movimiento característica: No se fue posible agregar el movimiento característica {0} de la venta {1} {2} ", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                    }
                                    if (dtMovimientosImpuestos != null && dtMovimientosImpuestos.Rows.Count > 0)
                                    {
                                        List<DataRow> rows = new List<DataRow>();
                                        if (generadorLayout)
                                            rows = dtMovimientosImpuestos.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"])).ToList();
                                        else if (DramelinLayout)
                                            rows = dtMovimientosImpuestos.AsEnumerable().Where(r => r["Número_Movimiento"].ToString() == drMovimiento["Número_Movimiento"].ToString()).ToList();
                                        else
                                            rows = dtMovimientosImpuestos.AsEnumerable().Where(r => r["Serie"].ToString() == drMovimiento["Serie"].ToString() && r["Folio"].ToString() == drMovimiento["Folio"].ToString() && r["Número_Movimiento"].ToString() == drMovimiento["Número_Movimiento"].ToString()).ToList();

                                        if (rows.Any())
                                        {
                                            DataTable dtMovsImp = rows.CopyToDataTable();
                                            foreach (DataRow dr in dtMovsImp.Rows)
                                            {
                                                MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoMovimientosImp, "Movimientos Impuestos", string.Format("No es posible agregar el movimiento impuesto: No se fue posible agregar el movimiento {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                            }
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // A movement with an unknown product is only written to the error
                                // log. Neither it nor its taxes and characteristics are marked in
                                // any progress reporter.
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, string.Format("No se importo el movimiento {0} del documento: {1} {2} porque el producto {3} no existe.", drMovimiento["Número_Movimiento"], drDocumento["Serie"]
                                    , drDocumento["Folio"], drMovimiento["Código_Producto"]), "", "Sincronizaciones.Documentos.Migrador.ImportarDesdeExcel");
                            }
                        }//Detalles
                    }

                    //Mostramos los reportes

                    ReportarProgresoMovimientos.BitacoraExito += "Exito| Se agregaron: " + ReportarProgresoMovimientos.RegistrosExito + " Movimiento(s) ||";
                    // The movement, tax and characteristic reporters are closed together after
                    // every document's details have been processed.
                    ReportarProgresoMovimientosImp.BitacoraExito += "Exito| Se agregaron: " + ReportarProgresoMovimientosImp.RegistrosExito + " Movimientos Impuestos ||";
                    ReportarProgresoMovimientosCar.BitacoraExito += "Exito| Se agregaron: " + ReportarProgresoMovimientosCar.RegistrosExito + " Movimientos Características ||";
                    ReportarProgresoMovimientos.Add(new PasoProgreso("Movimientos Procesados " + ReportarProgresoMovimientos.TotalRegistros, EEstatusProgreso.Terminado));
                    ReportarProgresoMovimientosImp.Add(new PasoProgreso("Movimientos Impuestos Procesados " + ReportarProgresoMovimientosImp.TotalRegistros, EEstatusProgreso.Terminado));
                    ReportarProgresoMovimientosCar.Add(new PasoProgreso("Movimientos Características Procesados " + ReportarProgresoMovimientosCar.TotalRegistros, EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientos, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosImp, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosCar, TokenCancelacion);

                    // Third pass: payments are processed over the same list of documents that got
                    // an order.
                    if (dtPagos != null)
                    {
                        foreach (DataRow drDocumento in documentos)
                        {
                            // Set to true for each payment row and to false by any failed step. It
                            // decides between the success and error marks at the end.
                            bool marcarExito;
                            decimal importeDocto = 0;
                            //Obtenemos el pedido
                            int IdPedido = Convert.ToInt32(drDocumento["IdDramelin"]);
                            // The order is read back to get its register, total and payment mode.
                            DataTable dtEPedido = LNPedido.ObtenerDTPedido(Token, Sesion, IdPedido);

                            EAlmacen eAlmacen = (from r in ListAlmacenes.AsEnumerable()
                                                 where r.Almacen.Trim() == drDocumento["Almacén"].ToString().Trim()
                                                 select r).FirstOrDefault();
                            EClienteAgil eCliente = (from r in ListClientes.AsEnumerable()
                                                     where r.NumeroCliente.Trim() == drDocumento["Código_Cliente"].ToString().Trim()
                                                     select r).FirstOrDefault();
                            int idCaja = Convert.ToInt32(dtEPedido.Rows[0]["IdCaja"]);

                            // Defaults to "2" in case the order has no row. Otherwise it is "2"
                            // when ModalidadPago is "CONTADO" in any letter case and "1" for
                            // anything else, and importeDocto comes from ImporteTotal.
                            string formaPago = "2";

                            if (dtEPedido.Rows.Count > 0)
                            {
                                importeDocto = Convert.ToDecimal(dtEPedido.Rows[0]["ImporteTotal"]);
                                formaPago = (dtEPedido.Rows[0]["ModalidadPago"].ToString().ToUpperInvariant() == "CONTADO" ? "2" : "1");
                            }
                            List<DataRow> pagosDocto = new List<DataRow>();
                            // The Dramelin layout joins payments on IdDocumento as integers. All
                            // other layouts, the generator one included, join on Serie_Docto and
                            // Folio_Docto against the document's Serie and Folio as text.
                            if (DramelinLayout)
                                pagosDocto = dtPagos.AsEnumerable().Where(r => Convert.ToInt32(r["IdDocumento"]) == Convert.ToInt32(drDocumento["IdDocumento"])).ToList();
                            else
                                pagosDocto = dtPagos.AsEnumerable().Where(r => r["Serie_Docto"].ToString() == drDocumento["Serie"].ToString() && r["Folio_Docto"].ToString() == drDocumento["Folio"].ToString()).ToList();

                            // A document without matching payments gets no payment mark.
                            if (pagosDocto.Any())
                            {
                                DataTable DTPagos = pagosDocto.CopyToDataTable();
                                foreach (DataRow drPago in DTPagos.Rows)
                                {
                                    // Each payment has its own try, so one failure is logged and
                                    // counted without stopping the remaining payments or
                                    // documents.
                                    try
                                    {
                                        marcarExito = true;
                                        // The order is marked as paid with the row's amount,
                                        // exchange rate and currency before the payment is
                                        // registered. If that call does not report Exito, no
                                        // payment is registered and the row counts as an error.
                                        if (LNPedido.MarcarPedidoComoPagado(Token, Sesion, IdPedido, formaPago, eAlmacen.IdAlmacen, eCliente.IdCliente, Convert.ToDecimal(drPago["Importe"]), Convert.ToDecimal(drPago["Tipo_Cambio"]), drPago["Clave_Moneda"].ToString()).Exito)
                                        {
                                            //Agregamos el pago
                                            int IdFormaPago = 1;
                                            // Payment forms are fetched for every payment row, and
                                            // Forma_Pago is compared case-insensitively through
                                            // ToUpperInvariant. An unknown form falls back to "POR
                                            // DEFINIR"; if that entry is missing too,
                                            // FirstOrDefault returns null and reading IdFormaPago
                                            // throws, which the catch below counts as a failed
                                            // payment.
                                            var formasPago = LNFormaPago.ObtenerFormasPago(Token, Sesion);

                                            var formaPagoXClave = (from f in formasPago.AsEnumerable()
                                                                   where f.FormaPago.ToUpperInvariant() == drPago["Forma_Pago"].ToString().ToUpperInvariant()
                                                                   select f).FirstOrDefault();

                                            if (formaPagoXClave != null && formaPagoXClave.IdFormaPago > 0)
                                                IdFormaPago = formaPagoXClave.IdFormaPago;
                                            else
                                                IdFormaPago = (from f in formasPago.AsEnumerable()
                                                               where f.FormaPago.ToUpperInvariant() == "POR DEFINIR"
                                                               select f).FirstOrDefault().IdFormaPago;

                                            // importeDocto, the order total read above, is passed
                                            // along with each payment's own amount, change and
                                            // date. Convert.ToDateTime throws on a Fecha_Pago that
                                            // cannot be parsed, which likewise counts as a failed
                                            // payment.
                                            bool felementoPago = LNPedido.RegistrarPagoPedido(
                                                Token, Sesion,
                                                IdPedido,
                                                IdFormaPago,
                                                Convert.ToDecimal(drPago["Importe"]),
                                                drPago["Referencia_Pago"].ToString().Trim(),
                                                formaPago, eAlmacen.IdAlmacen, eCliente.IdCliente,
                                                importeDocto,
                                                Convert.ToDateTime(drPago["Fecha_Pago"]),
                                                Convert.ToDecimal(drPago["Cambio"]),
                                                Convert.ToDecimal(drPago["Tipo_Cambio"]),
                                                drPago["Clave_Moneda"].ToString(),
                                                idCaja, 0).Exito;

                                            // The register link is updated only after the payment
                                            // is registered.
                                            if (felementoPago)
                                                LNPedido.ActualizarCajaPago(Token, Sesion, idCaja, IdPedido);
                                            else
                                                marcarExito = false;
                                        }
                                        else
                                        {
                                            marcarExito = false;
                                        }
                                    }
                                    catch (OperationCanceledException)
                                    {
                                        // Cancellation is rethrown so that it reaches the outer
                                        // handler and is not counted as a payment error.
                                        throw;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Logged under "Documentos.Importar", after which the loop
                                        // continues with the next payment.
                                        LNBitacoras.RegistrarError(Token, Sesion, ex, "Documentos.Importar");
                                        marcarExito = false;
                                    }
                                    if (marcarExito)
                                    {
                                        MarcarRegistroComoExito(Token, Sesion, TokenCancelacion, ReportarProgresoPagos, "Pagos");
                                    }
                                    else
                                        MarcarRegistroComoError(Token, Sesion, TokenCancelacion, ReportarProgresoPagos, "Pagos", string.Format("Ocurrió un error al agregar el pago de la venta {0} {1}", drDocumento["Serie"], drDocumento["Folio"]));
                                }
                            }
                        }
                        // TotalRegistros counts every row in dtPagos, including rows whose
                        // document got no order. Those rows are never marked, so they are not part
                        // of the processed count.
                        ReportarProgresoPagos.BitacoraExito += "Exito| Se agregaron: " + ReportarProgresoPagos.RegistrosExito + " Pagos ||";
                        ReportarProgresoPagos.Add(new PasoProgreso("Pagos Procesados " + ReportarProgresoPagos.TotalRegistros, EEstatusProgreso.Terminado));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgresoPagos, TokenCancelacion);
                        //TERMINA IMPORTACION DE DATOS
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se finalizó la importación de documentos en la empresa: " + Sesion.IdEmpresa);
                    }
                    else
                    {
                        ReportarProgresoPagos.Add(new PasoProgreso("No ha agregado ningún pago.", EEstatusProgreso.Terminado));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgresoPagos, TokenCancelacion);
                    }
                }
                else
                {
                    // Without documents no child table is read, even when supplied, and every
                    // reporter is closed with the same message.
                    ReportarProgresoDocumentos.Add(new PasoProgreso("No ha agregado ningún documento.", EEstatusProgreso.Terminado));
                    ReportarProgresoMovimientos.Add(new PasoProgreso("No ha agregado ningún documento.", EEstatusProgreso.Terminado));
                    ReportarProgresoMovimientosImp.Add(new PasoProgreso("No ha agregado ningún documento.", EEstatusProgreso.Terminado));
                    ReportarProgresoMovimientosCar.Add(new PasoProgreso("No ha agregado ningún documento.", EEstatusProgreso.Terminado));
                    ReportarProgresoPagos.Add(new PasoProgreso("No ha agregado ningún documento.", EEstatusProgreso.Terminado));

                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoDocumentos, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientos, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosImp, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosCar, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoPagos, TokenCancelacion);
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // Cancellation, caught just above, ends the import silently. Any other exception
                // closes all five reporters, but only when none is null, because the exception may
                // be the ArgumentNullException thrown for a missing reporter. The error is logged
                // in every case.
                if (ReportarProgresoDocumentos != null && ReportarProgresoMovimientos != null && ReportarProgresoMovimientosImp != null && ReportarProgresoMovimientosCar != null && ReportarProgresoPagos != null)
                {
                    ReportarProgresoDocumentos.Add(new PasoProgreso("Ocurrió un error al importar los datos.", EEstatusProgreso.Terminado));
                    ReportarProgresoMovimientos.Add(new PasoProgreso("Ocurrió un error al importar los datos.", EEstatusProgreso.Terminado));
                    ReportarProgresoMovimientosImp.Add(new PasoProgreso("Ocurrió un error al importar los datos.", EEstatusProgreso.Terminado));
                    ReportarProgresoMovimientosCar.Add(new PasoProgreso("Ocurrió un error al importar los datos.", EEstatusProgreso.Terminado));
                    ReportarProgresoPagos.Add(new PasoProgreso("Ocurrió un error al importar los datos.", EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoDocumentos, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientos, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosImp, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoMovimientosCar, TokenCancelacion);
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgresoPagos, TokenCancelacion);
                }
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.Importar.cs");
            }
        }

        /// <summary>
        /// Counts one failed record. It raises the error and processed counts, appends the message
        /// to BitacoraError between "Error| " and " ||", and posts a step such as "Avance: 3/10
        /// Documentos." for the third record out of 10 before handing the reporter to
        /// Sincronizacion.Asignar.
        /// </summary>
        private static void MarcarRegistroComoError(EToken Token, ESesion Sesion, CancellationTokenSource TokenCancelacion, Progreso ReportarProgreso, string NombreEntidad, string MensajeError)
        {
            ReportarProgreso.RegistrosError++;
            ReportarProgreso.BitacoraError += "Error| " + MensajeError + " ||";
            ReportarProgreso.RegistrosProcesados++;
            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " " + NombreEntidad + ".", EEstatusProgreso.Error));
            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
        }

        /// <summary>
        /// Does the same bookkeeping as MarcarRegistroComoError but without a message: it raises
        /// the success and processed counts, then posts the same "Avance: n/total" step and hands
        /// the reporter to Sincronizacion.Asignar.
        /// </summary>
        private static void MarcarRegistroComoExito(EToken Token, ESesion Sesion, CancellationTokenSource TokenCancelacion, Progreso ReportarProgreso, string NombreEntidad)
        {
            ReportarProgreso.RegistrosExito++;
            ReportarProgreso.RegistrosProcesados++;
            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " " + NombreEntidad + ".", EEstatusProgreso.Error));
            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
        }
    }
}

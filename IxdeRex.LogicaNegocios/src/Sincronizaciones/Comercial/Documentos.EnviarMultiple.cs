/*
 * Sends commercial documents and their line movements to CONTPAQi through the IdeaTransferContPAQi
 * connector, reporting progress as it goes. EnviarMultiple walks a list of documents and hands
 * each one to EnviarPago or Enviar, depending on the requested document type.
 * EnviarDetalleMultiple walks a list of movements and loads each one's header to find the
 * warehouse, the target CONTPAQi document id and the discounts, then passes them to EnviarDetalle.
 * EnviarDetalle fills in taxes, discounts and a tracking text on the movement, adds the line
 * through the connector and writes the returned id back locally. Both batch methods share one
 * Progreso object, update its counters and logs, and pass it to Sincronizacion.Asignar with the
 * class's TokenCancelacion after each item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using Newtonsoft.Json.Linq;
using System.Transactions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public partial class Documentos : IDocumento
    {

        #region Enviar
        /// <summary>
        /// Exporta la lista de Documentos
        /// </summary>
        /// <param name="Token">Token de autentificación.</param>
        /// <param name="Sesion">Sesión del usuario en linea.</param>
        /// <param name="lstDocumentos">Lista de documentos a exportar.</param>
        /// <param name="ReportarProgreso">Variable para reportar el progreso del proceso.</param>
        public void EnviarMultiple(EToken Token, ESesion Sesion, List<IDocumentoComercial> lstDocumentos, Progreso ReportarProgreso, ETipoDocumentoPOS tipoDocumento, Int32 AccessTokenIDids = 0)
        {
            // Each document is sent on its own, so a failure is counted, added to the progress log
            // and the loop moves on to the next document. AccessTokenIDids reaches only Enviar.
            // Payments go through EnviarPago without it, and every other type is sent with
            // EAfectadoInventario.Ninguno.
            try
            {
                // The check sits inside the try, so the ArgumentNullException never reaches the
                // caller. It is caught below and logged, and a final step is added if the progress
                // object exists. The name reported is the first null one, checked in the order
                // token, session, progress.
                if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : Sesion == null ? "Sesión" : "ReportarProgreso");
                // A null list is handled like an empty one: one finished step is reported and
                // nothing is sent.
                if (lstDocumentos != null && lstDocumentos.Count > 0)
                {
                    // TotalRegistros is set once from the list size and is the denominator of
                    // every "Avance: n/total" message.
                    ReportarProgreso.TotalRegistros = lstDocumentos.Count;
                    // Counts only the documents sent successfully in this call, while
                    // RegistrosExito is incremented on the shared progress object.
                    Int32 NumeroDocumentosEnviados = 0;
                    foreach (IDocumentoComercial documento in lstDocumentos)
                    {
                        EResultado resultado = new EResultado();
                        if (tipoDocumento == ETipoDocumentoPOS.Pago)
                        {
                            resultado = EnviarPago(Token, Sesion, documento);
                        }
                        else
                        {
                            resultado = Enviar(Token, Sesion, documento, AccessTokenIDids, EAfectadoInventario.Ninguno);
                        }
                        // A successful document produces two progress steps. The first still shows
                        // the processed count before it is incremented below, and the second shows
                        // it after. E.g., the first of 3 documents gives "Avance: 0/3" and then
                        // "Avance: 1/3".
                        if (resultado.Exito)
                        {
                            NumeroDocumentosEnviados++;
                            ReportarProgreso.RegistrosExito++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Documentos.", Entidades.EEstatusProgreso.Progreso));
                        }
                        else
                        {
                            ReportarProgreso.RegistrosError++;
                            // Each failure appends one "Error| ... ||" segment holding the series,
                            // the folio and the result message. Earlier log text is kept.
                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + (string.Format("Error| Error al exportar el documento: {0} {1}:", documento.Serie, documento.Folio)) + resultado.Info.Mensaje.ToString() + " puede revisar la Bitácora de Errores para más información ||";
                        }
                        // Grows by one per document, whatever the outcome.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Documentos.", Entidades.EEstatusProgreso.Progreso));
                        // Pushes the updated progress after every document, so the counters can be
                        // seen moving during the loop. An OperationCanceledException raised
                        // anywhere in the try ends the method quietly, with no final step and no
                        // log entry.
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }
                    // One summary segment is added per call. E.g., when two of three documents
                    // succeed it reads "Exito| Se enviaron: 2 Documento(s) ||".
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se enviaron: " + NumeroDocumentosEnviados.ToString() + " Documento(s) ||";
                    // The finished step reports the total number of documents, not the number that
                    // succeeded.
                    ReportarProgreso.Add(new PasoProgreso("Documentos Procesadas " + ReportarProgreso.TotalRegistros.ToString(), Entidades.EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("No se encontraron documentos para exportar", Entidades.EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // This handler also catches the argument check above, where the progress object
                // can be null; the guard keeps the handler from failing there. The exception is
                // logged in either case.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al enviar los documentos, puede revisar la Bitácora de Errores para más información.", Entidades.EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.EnviarMultiple.cs");
            }
        }

        #region Detalle de Documentos
        /// <summary>
        /// Adds one movement line to an existing CONTPAQi document and records the link back
        /// locally. It returns a result that starts as success with an empty message and turns to
        /// failure at any failed step; exceptions end in a failed result. The movement object is
        /// changed in place (warehouse code, captured price, taxes, discount and tracking text), so
        /// the caller sees those values afterwards. When the caller passes no connector licence,
        /// the connection is validated inside each call.
        /// </summary>
        public static EResultado EnviarDetalle(EToken Token, ESesion Sesion, EEmpresa EmpresaPed, EAlmacen Almacen, int idDocumentoCONTPAQ, EMovimientoComercial MovimientoComercial, double porcDescuento, double porcDescuentoCliente, bool PreciosCapturadosConIVAIncluidoEnCONTPAQi, bool validaDuplicado, ETipoDocumentoPOS TipoDocumentoPOS, IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa = null)
        {
            EResultado resultado = new EResultado();
            resultado.Info.Mensaje = "";
            resultado.Exito = true;
            Int32 idDetalleDocumentoCONTPAQ = 0;
            Int32 Secuencia = 0;
            try
            {
                // A null movement is handled by the catch below like any other error: the result
                // is a failure and the sending flag is not touched.
                if (MovimientoComercial == null) throw new ArgumentNullException("MovimientoComercial");

                // ----- Asigna la conexion a cada empresa.
                EResultadoConector LicenciaTransferEmpresa = new EResultadoConector();
                // The validation fills LicenciaIdeaTransferEmpresa through its out parameter. A
                // licence passed in by the caller is taken as a valid connection without any
                // check.
                if (LicenciaIdeaTransferEmpresa == null) LicenciaTransferEmpresa = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaPed, out LicenciaIdeaTransferEmpresa);
                else LicenciaTransferEmpresa.Exito = true;

                // With no target document id or no valid connection nothing is sent and the result
                // reports a failure.
                if (idDocumentoCONTPAQ > 0 && LicenciaTransferEmpresa.Exito)
                {
                    // A movement already flagged as being sent is skipped and reported as failed;
                    // its flag is left to the other sender.
                    if (!MovimientoComercial.Enviando)
                    {
                        // Secuencia is local and starts at zero, so it is 1 on every call. It is
                        // sent to the connector as the line sequence and is the number shown in
                        // error messages.
                        Secuencia++;
                        // The movement is flagged as being sent before any external call. Every
                        // path out of this block, including the catch, clears the flag again.
                        MarcarMovimientoEnviando(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, TipoDocumentoPOS, true);

                        // With no warehouse the code becomes null.
                        MovimientoComercial.CodigoAlamacen = Almacen?.CodigoAlmacenAdminPAQ;
                        // The company setting decides whether the captured price includes tax or
                        // not. The plain Precio is still sent as well.
                        MovimientoComercial.PrecioCapturado = PreciosCapturadosConIVAIncluidoEnCONTPAQi ? MovimientoComercial.PrecioConImpuestos : MovimientoComercial.Precio;

                        // Global transfers and full inventories load no taxes, so their tax fields
                        // keep whatever values the movement already held.
                        if (TipoDocumentoPOS != ETipoDocumentoPOS.TransferenciaGlobal &&
                            TipoDocumentoPOS != ETipoDocumentoPOS.InventarioTotal
                            )
                        {
                            DataTable impuestos = new DataTable();
                            // Each document type reads its own tax table for the movement.
                            // Payments leave the table empty, so the loop below does nothing.
                            // Every other type, orders included, uses the order tax table.
                            switch (TipoDocumentoPOS)
                            {
                                case ETipoDocumentoPOS.Cotizacion:
                                    impuestos = DetalleCotizacionImpuestos.ObtenerDetalleCotizacionImpuestosExportar(Token.IdLicencia, Token.IdUsuario, MovimientoComercial.IdMovimientoDramelin);
                                    break;
                                case ETipoDocumentoPOS.Devolucion:
                                    impuestos = DetalleDevolucionImpuestos.ObtenerDetalleDevolucionImpuestosExportar(Token.IdLicencia, Token.IdUsuario, MovimientoComercial.IdMovimientoDramelin);
                                    break;
                                case ETipoDocumentoPOS.Pago:

                                    break;
                                default:
                                    impuestos = DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosExportar(Token.IdLicencia, Token.IdUsuario, MovimientoComercial.IdMovimientoDramelin);
                                    break;
                            }
                            
                            foreach (DataRow item in impuestos.Rows)
                            {
                                double importe = Math.Round(Convert.ToDouble(item["Importe"]), 6);
                                bool esCuota = item["TipoFactor"].ToString() == "Cuota";                                
                                // The percentage depends on the factor type: a rate is multiplied
                                // by 100, and a fixed fee ("Cuota") by the fiscal quantity. E.g.,
                                // TasaOCuota 0.16 with a non-Cuota factor gives 16, and TasaOCuota
                                // 0.5 with "Cuota" and CantidadFiscal 3 gives 1.5. The percentage
                                // and the amount are both rounded to six decimals.
                                double porcentaje = Math.Round(Convert.ToDouble(item["TasaOCuota"]) * (esCuota ? Convert.ToDouble(item["CantidadFiscal"]) : 100.0), 6);
                                // Rows map to fixed slots by their identifier. Any other
                                // identifier is ignored, and when an identifier repeats, the last
                                // row's values stay.
                                switch (item["Identificador"].ToString())
                                {
                                    case "Impuesto1":
                                        MovimientoComercial.Impuesto1 = importe;
                                        MovimientoComercial.PorcentajeImpuesto1 = porcentaje;
                                        break;
                                    case "Impuesto2":
                                        MovimientoComercial.Impuesto2 = importe;
                                        MovimientoComercial.PorcentajeImpuesto2 = porcentaje;
                                        break;
                                    case "Impuesto3":
                                        MovimientoComercial.Impuesto3 = importe;
                                        MovimientoComercial.PorcentajeImpuesto3 = porcentaje;
                                        break;

                                    case "Retencion1":
                                        MovimientoComercial.Retencion1 = importe;
                                        MovimientoComercial.PorcentajeRetencion1 = porcentaje;
                                        break;
                                    case "Retencion2":
                                        MovimientoComercial.Retencion2 = importe;
                                        MovimientoComercial.PorcentajeRetencion2 = porcentaje;
                                        break;
                                }





                            }
                        }

                        // The header discount and the client discount are added onto the line's
                        // own first discount. E.g., a line at 2 with header 5 and client 3 ends
                        // with PorcentajeDescuento1 = 10.
                        MovimientoComercial.PorcentajeDescuento1 += porcDescuento + porcDescuentoCliente;

                        // The listed types set TextoExtra3 to a fixed type prefix followed by the
                        // local document id, the local movement id and the user id, separated by
                        // colons; this replaces any earlier text. Retiro, Entrada and unlisted
                        // types keep the text the movement already had.
                        switch (TipoDocumentoPOS)
                        {
                            case ETipoDocumentoPOS.Pedido:
                                MovimientoComercial.TextoExtra3 = "IP:VG:EDV:" + MovimientoComercial.IdDocumentoDramelin.ToString() + ":" + MovimientoComercial.IdMovimientoDramelin.ToString() + ":" + Token.IdUsuario.ToString();
                                break;
                            case ETipoDocumentoPOS.CompraDevolucion:
                                MovimientoComercial.TextoExtra3 = "IP:PED:EDP:" + MovimientoComercial.IdDocumentoDramelin.ToString() + ":" + MovimientoComercial.IdMovimientoDramelin.ToString() + ":" + Token.IdUsuario.ToString();
                                break;
                            case ETipoDocumentoPOS.Cotizacion:
                                MovimientoComercial.TextoExtra3 = "IP:CCotC:bEA:" + MovimientoComercial.IdDocumentoDramelin.ToString() + ":" + MovimientoComercial.IdMovimientoDramelin.ToString() + ":" + Token.IdUsuario.ToString();
                                break;
                            case ETipoDocumentoPOS.TransferenciaGlobal:
                                MovimientoComercial.TextoExtra3 = "IP:Tran:EDC:" + MovimientoComercial.IdDocumentoDramelin.ToString() + ":" + MovimientoComercial.IdMovimientoDramelin.ToString() + ":" + Token.IdUsuario.ToString();
                                break;
                            case ETipoDocumentoPOS.InventarioTotal:
                                MovimientoComercial.TextoExtra3 = "IP:InvT:EDI:" + MovimientoComercial.IdDocumentoDramelin.ToString() + ":" + MovimientoComercial.IdMovimientoDramelin.ToString() + ":" + Token.IdUsuario.ToString();
                                break;
                            case ETipoDocumentoPOS.Devolucion:
                                MovimientoComercial.TextoExtra3 = "IP:CDA:bMCDA:" + MovimientoComercial.IdDocumentoDramelin.ToString() + ":" + MovimientoComercial.IdMovimientoDramelin.ToString() + ":" + Token.IdUsuario.ToString();
                                break;
                            case ETipoDocumentoPOS.Pago:
                                MovimientoComercial.TextoExtra3 = "IP:PAG:EDP:" + MovimientoComercial.IdDocumentoDramelin.ToString() + ":" + MovimientoComercial.IdMovimientoDramelin.ToString() + ":" + Token.IdUsuario.ToString();
                                break;
                            case ETipoDocumentoPOS.Retiro:
                                break;
                            case ETipoDocumentoPOS.Entrada:
                                break;
                            default:
                                break;
                        }
                        // A cipher of the movement's key values (document and movement ids,
                        // warehouse, product, quantities and amounts) is appended after the "|--|"
                        // separator. The characters / | & . ' # are stripped from the cipher, so
                        // it can never contain the separator. Utilerias.Truncate is given a limit
                        // of 50 for the whole text.
                        MovimientoComercial.TextoExtra3 = Utilerias.Truncate((MovimientoComercial.TextoExtra3 + "|--|" + LNSeguridad.Cifrar(Token, Sesion, MovimientoComercial.IdDocumentoDramelin.ToString() + MovimientoComercial.CodigoAlamacen + MovimientoComercial.CodigoProducto + MovimientoComercial.IdMovimiento.ToString() + MovimientoComercial.IdMovimientoDramelin.ToString() + MovimientoComercial.Neto.ToString() + MovimientoComercial.Precio.ToString() + MovimientoComercial.Total.ToString()).Replace("/", "").Replace("|", "").Replace("&", "").Replace(".", "").Replace("'", "").Replace("#", "")), 50);

                        // A movement with a unit id goes through the unit-aware call, which takes
                        // the same fields plus unit quantities and unit ids; otherwise the plain
                        // call is used. Both calls receive validaDuplicado, and their return value
                        // is checked below as the new CONTPAQi line id.
                        if (MovimientoComercial.IdUnidad != 0)
                        {
                            idDetalleDocumentoCONTPAQ = IdeaTransferContPAQi.Documentos.AgregarDetalleDocumentoUM(
                            LicenciaIdeaTransferEmpresa,
                            MovimientoComercial.IdMovimientoDramelin,
                            idDocumentoCONTPAQ,
                            Secuencia,
                            MovimientoComercial.CodigoProducto,
                            MovimientoComercial.CodigoAlamacen,
                            MovimientoComercial.Unidades,
                            MovimientoComercial.UnidadesCapturadas,
                            MovimientoComercial.Precio,
                            MovimientoComercial.PrecioCapturado,
                            MovimientoComercial.CostoCapturado,
                            MovimientoComercial.Neto,
                            MovimientoComercial.Impuesto1,
                            MovimientoComercial.PorcentajeImpuesto1,
                            MovimientoComercial.Impuesto2,
                            MovimientoComercial.PorcentajeImpuesto2,
                            MovimientoComercial.Impuesto3,
                            MovimientoComercial.PorcentajeImpuesto3,
                            MovimientoComercial.Retencion1,
                            MovimientoComercial.PorcentajeRetencion1,
                            MovimientoComercial.Retencion2,
                            MovimientoComercial.PorcentajeRetencion2,
                            MovimientoComercial.Descuento1,
                            MovimientoComercial.PorcentajeDescuento1,
                            MovimientoComercial.Descuento2,
                            MovimientoComercial.PorcentajeDescuento2,
                            MovimientoComercial.Descuento3,
                            MovimientoComercial.PorcentajeDescuento3,
                            MovimientoComercial.Descuento4,
                            MovimientoComercial.PorcentajeDescuento4,
                            MovimientoComercial.Descuento5,
                            MovimientoComercial.PorcentajeDescuento5,
                            MovimientoComercial.Total,
                            MovimientoComercial.PorcentajeComision,
                            MovimientoComercial.Referencia,
                            MovimientoComercial.ObservacionMov,
                            MovimientoComercial.AfectadoSaldos,
                            MovimientoComercial.AfectadoInventario,
                            MovimientoComercial.Fecha,
                            MovimientoComercial.UnidadesPendientes,
                            MovimientoComercial.UnidadesOrigen,
                            MovimientoComercial.TipoTraspaso,
                            MovimientoComercial.IdValorClasificacion,
                            MovimientoComercial.TextoExtra1,
                            MovimientoComercial.TextoExtra2,
                            MovimientoComercial.TextoExtra3,
                            MovimientoComercial.FechaExtra,
                            MovimientoComercial.ImporteExtra1,
                            MovimientoComercial.ImporteExtra2,
                            MovimientoComercial.ImporteExtra3,
                            MovimientoComercial.ImporteExtra4,
                            MovimientoComercial.GtoMovto,
                            MovimientoComercial.ScMovto,
                            MovimientoComercial.ComVenta,
                            MovimientoComercial.IdDocumentoDe,
                            MovimientoComercial.MovtoOculto,
                            MovimientoComercial.IdMovtoOwner,
                            MovimientoComercial.IdMovtoOrigen,
                            validaDuplicado,
                            MovimientoComercial.UnidadesNC,
                            MovimientoComercial.IdUnidad,
                            MovimientoComercial.IdUnidadNC,
                            MovimientoComercial.UnidadesBase);
                        }
                        else
                        {
                            idDetalleDocumentoCONTPAQ = IdeaTransferContPAQi.Documentos.AgregarDetalleDocumentoValidaDuplicado(
                       LicenciaIdeaTransferEmpresa,
                       MovimientoComercial.IdMovimientoDramelin,
                       idDocumentoCONTPAQ,
                       Secuencia,
                       MovimientoComercial.CodigoProducto,
                       MovimientoComercial.CodigoAlamacen,
                       MovimientoComercial.Unidades,
                       MovimientoComercial.UnidadesCapturadas,
                       MovimientoComercial.Precio,
                       MovimientoComercial.PrecioCapturado,
                       MovimientoComercial.CostoCapturado,
                       MovimientoComercial.Neto,
                       MovimientoComercial.Impuesto1,
                       MovimientoComercial.PorcentajeImpuesto1,
                       MovimientoComercial.Impuesto2,
                       MovimientoComercial.PorcentajeImpuesto2,
                       MovimientoComercial.Impuesto3,
                       MovimientoComercial.PorcentajeImpuesto3,
                       MovimientoComercial.Retencion1,
                       MovimientoComercial.PorcentajeRetencion1,
                       MovimientoComercial.Retencion2,
                       MovimientoComercial.PorcentajeRetencion2,
                       MovimientoComercial.Descuento1,
                       MovimientoComercial.PorcentajeDescuento1,
                       MovimientoComercial.Descuento2,
                       MovimientoComercial.PorcentajeDescuento2,
                       MovimientoComercial.Descuento3,
                       MovimientoComercial.PorcentajeDescuento3,
                       MovimientoComercial.Descuento4,
                       MovimientoComercial.PorcentajeDescuento4,
                       MovimientoComercial.Descuento5,
                       MovimientoComercial.PorcentajeDescuento5,
                       MovimientoComercial.Total,
                       MovimientoComercial.PorcentajeComision,
                       MovimientoComercial.Referencia,
                       MovimientoComercial.ObservacionMov,
                       MovimientoComercial.AfectadoSaldos,
                       MovimientoComercial.AfectadoInventario,
                       MovimientoComercial.Fecha,
                       MovimientoComercial.UnidadesPendientes,
                       MovimientoComercial.UnidadesOrigen,
                       MovimientoComercial.TipoTraspaso,
                       MovimientoComercial.IdValorClasificacion,
                       MovimientoComercial.TextoExtra1,
                       MovimientoComercial.TextoExtra2,
                       MovimientoComercial.TextoExtra3,
                       MovimientoComercial.FechaExtra,
                       MovimientoComercial.ImporteExtra1,
                       MovimientoComercial.ImporteExtra2,
                       MovimientoComercial.ImporteExtra3,
                       MovimientoComercial.ImporteExtra4,
                       MovimientoComercial.GtoMovto,
                       MovimientoComercial.ScMovto,
                       MovimientoComercial.ComVenta,
                       MovimientoComercial.IdDocumentoDe,
                       MovimientoComercial.MovtoOculto,
                       MovimientoComercial.IdMovtoOwner,
                       MovimientoComercial.IdMovtoOrigen,
                       validaDuplicado
                       );
                        }
                        // A positive value is the created line id. Zero or a negative value is
                        // treated as a connector response code and logged with the sequence.
                        if (idDetalleDocumentoCONTPAQ > 0)
                        {
                            // A failed local update is only logged: the result still reports
                            // success, and the extra record in the else branch is not written.
                            if (!ActualizarIdDetalleDocumentoCONTPAQ(Token, Sesion, MovimientoComercial, idDetalleDocumentoCONTPAQ, TipoDocumentoPOS)) LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No se logró actualizar el IdDetalleDocumentoCONTPAQ en el Detalle del Documento!"), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
                            else
                            {

                                // The extra record ties the local document and line to the
                                // CONTPAQi line id and the company. It stores the text after the
                                // first "|--|" in TextoExtra3, meaning the cipher as cut by the
                                // truncation, as the external identifier.
                                EDetalleDocumentoExtra DetalleDocumentoExtra = new EDetalleDocumentoExtra()
                                {
                                    IdDocumento = MovimientoComercial.IdDocumentoDramelin,
                                    IdDetalleDocumento = MovimientoComercial.IdMovimientoDramelin,
                                    IdDetalleDocumentoComercialPremium = idDetalleDocumentoCONTPAQ,
                                    IdEmpresa = EmpresaPed.IdEmpresa,
                                    IdentificadorExterno1 = MovimientoComercial.TextoExtra3.Split(new string[] { "|--|" }, StringSplitOptions.None)[1],
                                    IdTipoDocumento = (int)TipoDocumentoPOS

                                };

                                LNDocumentos.ActualizarDetalleDocumentoExtra(Token, Sesion, DetalleDocumentoExtra);
                            }
                            // This check reads the movement's own type, not the TipoDocumentoPOS
                            // argument. For an order line with a CONTPAQi origin, the new line is
                            // first linked to that origin and then the origin's pending quantity
                            // is updated. Each of the two connector calls must return 1, or the
                            // result becomes a failure.
                            if (MovimientoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Pedido)
                            {
                                Int32 IDMovimientoOrigen = LNDetallePedido.ObtenerIdDetalleOrigenCONTPAQ(Token, Sesion, MovimientoComercial.IdMovimientoDramelin);
                                // Zero or less means the order line has no origin in CONTPAQi, so
                                // no link is made and the result is unchanged.
                                if (IDMovimientoOrigen > 0)
                                {
                                    int intRespAPi = IdeaTransferContPAQi.Documentos.ActualizaMovimientoOrigen(LicenciaIdeaTransferEmpresa, LicenciaIdeaTransferEmpresa.BaseDatos, idDetalleDocumentoCONTPAQ, IDMovimientoOrigen);
                                    if (intRespAPi == 1)
                                    {
                                        int intRespAPI = IdeaTransferContPAQi.Documentos.ActualizaPendientePedido(LicenciaIdeaTransferEmpresa,
                                            LicenciaIdeaTransferEmpresa.BaseDatos, IDMovimientoOrigen);

                                        if (intRespAPI != 1)
                                        {
                                            resultado.Exito = false;
                                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al actualizar el movimiento origen del movimiento " + Secuencia.ToString() + "Respuesta conector = " + intRespAPI.ToString()), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
                                            // The caller gets a generic message naming only the
                                            // sequence, while the log holds the connector's
                                            // response code.
                                            resultado.Info.Mensaje = "Ocurrió un error al enviar el movimiento " + Secuencia.ToString();
                                        }
                                    }
                                    else
                                    {
                                        resultado.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al actualizar el movimiento origen del movimiento " + Secuencia.ToString() + "Respuesta conector = " + intRespAPi.ToString()), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
                                        resultado.Info.Mensaje = "Ocurrió un error al enviar el movimiento " + Secuencia.ToString();
                                    }
                                }
                            }
                        }
                        else
                        {
                            resultado.Exito = false;
                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al enviar el movimiento " + Secuencia.ToString() + "Respuesta conector = " + idDetalleDocumentoCONTPAQ.ToString()), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
                            resultado.Info.Mensaje = "Ocurrió un error al enviar el movimiento " + Secuencia.ToString();
                        }
                        // Clears the sending flag once this process has finished with the movement.
                        MarcarMovimientoEnviando(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, TipoDocumentoPOS, false);
                    }
                    else
                    {
                        resultado.Exito = false;
                        resultado.Info.Mensaje = "El movimiento ya se está enviando en otro proceso.";
                    }
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "No se pudo enviar el movimiento: el documento no tiene identificador en CONTPAQi o no hay conexión.";
                }
            }
            catch (Exception errorAlAgregarMovimiento)
            {
                // Errors are logged and swallowed; the returned result reports failure.
                resultado.Exito = false;
                // The flag is cleared only when the movement exists and has a positive id. This
                // runs whichever step failed, including steps before the flag was set, such as the
                // connection check.
                if (MovimientoComercial != null && MovimientoComercial.IdMovimientoDramelin > 0) MarcarMovimientoEnviando(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, TipoDocumentoPOS, false);
                // The full exception text, stack trace included, is wrapped in a new
                // ApplicationException for the log.
                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(errorAlAgregarMovimiento.ToString()), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
            }
            return resultado;
        }




        /// <summary>
        /// Exporta la lista de Detalle de documentos
        /// </summary>
        /// <param name="Token">Token de autentificación.</param>
        /// <param name="Sesion">Sesión del usuario en linea.</param>
        /// <param name="lstMovimientos">Lista de movimientos a exportar.</param>
        /// <param name="ReportarProgreso">Variable para reportar el progreso del proceso.</param>
        public void EnviarDetalleMultiple(EToken Token, ESesion Sesion, List<EMovimientoComercial> lstMovimientos, Progreso ReportarProgreso)
        {
            // Each movement line is sent on its own through EnviarDetalle, so a failed line is
            // counted and logged and the loop continues. As in EnviarMultiple, a null argument is
            // caught and logged here instead of propagating, and cancellation ends the method
            // without a final step.
            try
            {
                if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : Sesion == null ? "Sesión" : "ReportarProgreso");
                // A null list counts as empty.
                if (lstMovimientos != null && lstMovimientos.Count > 0)
                {
                    ReportarProgreso.TotalRegistros = lstMovimientos.Count;
                    // The warehouse, document id and discounts are reset for each line, so a
                    // line whose header is not found or whose type is not handled does not reuse
                    // the previous line's values.
                    EAlmacen oAlmacen = new EAlmacen();
                    // The company and the price setting are read once, for the session's company,
                    // and reused for every line. No connector licence is kept, so each
                    // EnviarDetalle call validates the connection again.
                    EEmpresa EmpresaPed = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    int cantidadMovs = 0;
                    int idDocumentoCONTPAQ = 0;
                    double porcDescuento = 0;
                    double porcDescuentoCliente = 0;
                    // The initial value is always replaced per line before it is used.
                    bool validaDuplicado = true;
                    bool PreciosCapturadosConIVAIncluidoEnCONTPAQi = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "PreciosCapturadosConIVAIncluidoEnCONTPAQi");

                    foreach (EMovimientoComercial Movimiento in lstMovimientos)
                    {
                        oAlmacen = new EAlmacen();
                        idDocumentoCONTPAQ = 0;
                        porcDescuento = 0;
                        porcDescuentoCliente = 0;
                        // The header lookup depends on the movement's type. Unlisted types, and
                        // headers that are not found, leave an empty warehouse and document id 0,
                        // which makes EnviarDetalle report a failure without sending.
                        switch (Movimiento.TipoDocumentoDramelin)
                        {
                            case ETipoDocumentoPOS.Pedido:
                                EPedido pedido = LNPedido.ObtenerPedido(Token, Sesion, Movimiento.IdDocumentoDramelin);
                                if (pedido != null)
                                {
                                    oAlmacen = pedido.Almacen;
                                    idDocumentoCONTPAQ = pedido.IdDocumentoCONTPAQ;
                                    // Only order headers supply discounts; every other type sends
                                    // zero for both.
                                    porcDescuento = (double)pedido.PorcDescuento;
                                    porcDescuentoCliente = (double)pedido.PorcDescuentoCliente;
                                }
                                break;
                            case ETipoDocumentoPOS.TransferenciaGlobal:
                                ETransferenciaGlobal transferenciaGlobal = LNTransferenciaGlobal.ObtenerTransferenciaGlobal(Token, Sesion, Movimiento.IdDocumentoDramelin);
                                if (transferenciaGlobal != null)
                                {
                                    // For transfers the direction chooses both values. An entry
                                    // line uses the destination warehouse and the entry document;
                                    // an exit line uses the origin warehouse and the exit
                                    // document.
                                    oAlmacen = LNAlmacen.ObtenerAlmacen(Token, Sesion, Movimiento.EsEntrada ? transferenciaGlobal.AlmacenDestino.IdAlmacen : transferenciaGlobal.AlmacenOrigen.IdAlmacen);
                                    idDocumentoCONTPAQ = Movimiento.EsEntrada ? transferenciaGlobal.IdDocumentoCONTPAQEntrada : transferenciaGlobal.IdDocumentoCONTPAQSalida;
                                }
                                break;
                            case ETipoDocumentoPOS.InventarioTotal:
                                EInventarioTotal inventarioTotal = LNInventariosTotales.Obtener(Token, Sesion, Movimiento.IdDocumentoDramelin);
                                if (inventarioTotal != null)
                                {
                                    oAlmacen = LNAlmacen.ObtenerAlmacen(Token, Sesion, inventarioTotal.IdAlmacen);
                                    // A full inventory has one warehouse for both directions, and
                                    // only the target document changes with EsEntrada.
                                    idDocumentoCONTPAQ = Movimiento.EsEntrada ? inventarioTotal.IdDocumentoCONTPAQEntrada : inventarioTotal.IdDocumentoCONTPAQSalida;
                                }
                                break;
                            default:
                                break;
                        }

                        // Recomputed for every line, so a promotion on one line does not turn off
                        // duplicate checking for the next.
                        validaDuplicado = !ValidarDetalleConPromocion(Token, Sesion, Movimiento.IdMovimientoDramelin, Movimiento.TipoDocumentoDramelin);//Se envía como false si tiene promocion, ya que se hace la validacion antes

                        // The movement's own type is passed as the document type, so the tax
                        // table, the tracking prefix and the order-origin step all follow it.
                        EResultado resultado = EnviarDetalle(Token, Sesion, EmpresaPed, oAlmacen, idDocumentoCONTPAQ, Movimiento, porcDescuento, porcDescuentoCliente, PreciosCapturadosConIVAIncluidoEnCONTPAQi, validaDuplicado, Movimiento.TipoDocumentoDramelin);
                        if (resultado.Exito)
                        {
                            cantidadMovs++;
                            ReportarProgreso.RegistrosExito++;
                            // As in EnviarMultiple, a success adds a step with the count before
                            // the increment and another after it.
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Detalles.", Entidades.EEstatusProgreso.Progreso));
                        }
                        else
                        {
                            ReportarProgreso.RegistrosError++;
                            // A failure with a blank message is logged with a generic text, so no
                            // error segment is ever empty.
                            ReportarProgreso.BitacoraError += string.Format("Error| {0} ||", string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()) ? "Ocurrió un error al enviar el detalle" : resultado.Info.Mensaje);
                        }
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Detalles.", Entidades.EEstatusProgreso.Progreso));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }
                    // One summary segment per call, with the number of lines sent, e.g. "Exito| Se
                    // enviaron: 4 Detalle(s) ||".
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se enviaron: " + cantidadMovs.ToString() + " Detalle(s) ||";
                    ReportarProgreso.Add(new PasoProgreso("Detalles Procesadas " + ReportarProgreso.TotalRegistros.ToString(), Entidades.EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("No se encontraron movimientos para exportar", Entidades.EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // The same guard as in EnviarMultiple: the argument check can end up here while
                // the progress object is null.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al enviar los documentos, puede revisar la Bitácora de Errores para más información.", Entidades.EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.EnviarDetalleMultiple.cs");
            }
        }

        #endregion
        #endregion
    }
}

/*
 * Sends commercial documents and their detail lines to CONTPAQi through the IdeaTransferContPAQi
 * connector, and records progress and errors in a shared Progreso object. EnviarMultiple sends
 * whole documents, choosing the payment path or the general path for each one.
 * EnviarDetalleMultiple looks up, for each line, the header data it needs (warehouse, CONTPAQi
 * document id and discounts) and passes it to EnviarDetalle. EnviarDetalle flags the line as being
 * sent, fills in its taxes, discount and identifying text, inserts it through the connector,
 * stores the returned id locally and then clears the flag. The batch methods catch every exception
 * and log it, so callers get no exceptions, only progress steps and counters.
 */
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using IxdeRex.Entidades.Sincronizaciones;
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static partial class Documentos
    {
        /// <summary>
        /// Contiene todas las funciones para sincronizar documentos de comercial.
        /// </summary>
        public static partial class Comercial
        {
            #region ENVIAR

            /// <summary>
            /// Sends each document in the list and counts successes and errors on ReportarProgreso;
            /// it returns nothing. RutaEmpresas and AccessTokenIDids are only passed to Enviar,
            /// never to EnviarPago.
            /// </summary>
            public static void EnviarMultiple(EToken Token, ESesion Sesion, List<IDocumentoComercial> lstDocumentos, Progreso ReportarProgreso, ETipoDocumentoPOS tipoDocumento, string RutaEmpresas = "", int AccessTokenIDids = 0)
            {
                try
                {
                    // The argument check is inside the try, so a missing argument becomes a logged
                    // error rather than a thrown exception. The reported name is the first null
                    // one in order: with Token set and Sesion null the name is "Sesión".
                    if (Token == null || Sesion == null || ReportarProgreso == null)
                        throw new ArgumentNullException(Token == null ? "token" : (Sesion == null ? "Sesión" : "ReportarProgreso"));
                    // A null list and an empty list are treated the same way: only an
                    // informational step is added and no counters change.
                    if (lstDocumentos != null && lstDocumentos.Count > 0)
                    {
                        // TotalRegistros is set to the list size before the loop, so the "Avance:
                        // x/y" messages always show the full count as the denominator.
                        ReportarProgreso.TotalRegistros = lstDocumentos.Count;
                        int Exito = 0;
                        foreach (var doc in lstDocumentos)
                        {
                            // Whatever the type, res is replaced by the result of one of the two
                            // send calls below.
                            EResultado res = new EResultado();

                            // The tipoDocumento argument picks the path for every document in the
                            // batch; the per-document type is not consulted.
                            if (tipoDocumento == ETipoDocumentoPOS.Pago)
                                res = EnviarPago(Token, Sesion, doc);
                            else
                                res = Enviar(Token, Sesion, doc, RutaEmpresas, AccessTokenIDids);
                            // Exito is a local count of successes for the closing summary, kept
                            // next to the shared RegistrosExito counter.
                            if (res.Exito)
                            {
                                Exito++;
                                ReportarProgreso.RegistrosExito++;
                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Documentos.", EEstatusProgreso.Progreso));
                            }
                            else
                            {
                                ReportarProgreso.RegistrosError++;
                                // Each failure adds one segment to BitacoraError, ending in "||",
                                // with the document's series and folio and the message from the
                                // result. For example, series A, folio 15 and message "X" give
                                // "Error| Error al exportar el documento: A 15:X puede revisar la
                                // Bitácora de Errores para más información ||".
                                ReportarProgreso.BitacoraError += string.Format("Error| Error al exportar el documento: {0} {1}:", doc.Serie, doc.Folio) + res.Info.Mensaje + " puede revisar la Bitácora de Errores para más información ||";
                            }
                            // RegistrosProcesados goes up once per document, success or failure,
                            // so it reaches TotalRegistros when the loop ends without an
                            // exception.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Documentos.", EEstatusProgreso.Progreso));
                        }
                        // The summary is appended to BitacoraExito only after the loop finishes.
                        // If an exception stops the loop early, no summary is written and the
                        // counters reflect only the documents handled so far.
                        ReportarProgreso.BitacoraExito += "Exito| Se enviaron: " + Exito + " Documento(s) ||";
                        ReportarProgreso.Add(new PasoProgreso("Documentos Procesadas " + ReportarProgreso.TotalRegistros));
                    }
                    else
                    {
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron documentos para exportar"));
                    }
                }
                catch (Exception ex)
                {
                    // ReportarProgreso may be the null argument that caused the exception, so it
                    // is checked before a step is added.
                    if (ReportarProgreso != null)
                        ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al enviar los documentos, puede revisar la Bitácora de Errores para más información."));
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.EnviarMultiple.cs");
                }
            }

            /// <summary>
            /// Sends one detail line to an existing CONTPAQi document and returns an EResultado.
            /// Exito starts true and is only set false by a failure branch, and Info.Mensaje holds
            /// the last failure message. The MovimientoComercial object is changed in place
            /// (warehouse, captured price, taxes, discount, TextoExtra3), so the caller sees the
            /// values that were sent.
            /// </summary>
            public static EResultado EnviarDetalle(EToken Token, ESesion Sesion, EEmpresa EmpresaPed, EAlmacen Almacen, int idDocumentoCONTPAQ, EMovimientoComercial MovimientoComercial, double porcDescuento, double porcDescuentoCliente, bool PreciosCapturadosConIVAIncluidoEnCONTPAQi, bool validaDuplicado, ETipoDocumentoPOS TipoDocumentoPOS, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa = null)
            {
                EResultado Resultado = new EResultado();
                Resultado.Info.Mensaje = "";
                Resultado.Exito = true;
                // Movimiento is the line number passed to the connector and used in messages. It
                // becomes 1 only when the line is actually sent, so a failure before that reports
                // movement 0.
                int Movimiento = 0;
                int idMovimientoCONTPAQ = 0;
                // RespConector starts empty and is only filled by the validation call or by
                // forcing Exito when a license was passed in.
                EResultadoConector RespConector = new EResultadoConector();
                try
                {
                    if (MovimientoComercial == null)
                        throw new ArgumentNullException("MovimientoComercial");

                    // If no license is passed in, the connection is validated and the license
                    // comes from that call. If one is passed, validation is skipped and the
                    // connection is treated as working.
                    if (LicenciaIdeaTransferEmpresa == null)
                        RespConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaPed, out LicenciaIdeaTransferEmpresa);
                    else
                        RespConector.Exito = true;

                    // Without a document identifier or a working connection, the method sends
                    // nothing and reports a failure.
                    if (idDocumentoCONTPAQ > 0 && RespConector.Exito)
                    {
                        // A line already flagged as being sent is skipped and reported as failed;
                        // its flag is left to the other sender.
                        if (!MovimientoComercial.Enviando)
                        {
                            Movimiento++;
                            // The line is flagged as being sent before any work is done. The flag
                            // is cleared after the send below and again in the catch block, so an
                            // exception partway through does not leave it set.
                            MarcarMovimientoEnviando(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, TipoDocumentoPOS, true);
                            // If Almacen is null, the warehouse code becomes null.
                            MovimientoComercial.CodigoAlamacen = Almacen?.CodigoAlmacenAdminPAQ;                            

                            // When the company setting says CONTPAQi prices are captured with VAT
                            // included, the captured price is the price with taxes; otherwise it
                            // is the net price.
                            MovimientoComercial.PrecioCapturado = !PreciosCapturadosConIVAIncluidoEnCONTPAQi ? MovimientoComercial.Precio : MovimientoComercial.PrecioConImpuestos;

                            // Global transfers and full inventories skip the tax lookup, so their
                            // Impuesto and Retencion fields go to the connector with whatever
                            // values the line already had.
                            if (TipoDocumentoPOS != ETipoDocumentoPOS.TransferenciaGlobal && TipoDocumentoPOS != ETipoDocumentoPOS.InventarioTotal)
                            {
                                DataTable dtDetalleTraslados = new DataTable();
                                // The tax rows come from the table for the line's document type.
                                // Quotes and returns have their own tables, Pago keeps the empty
                                // DataTable so the loop below does nothing, and every other type
                                // reads the order tax table.
                                switch (TipoDocumentoPOS)
                                {
                                    case ETipoDocumentoPOS.Cotizacion:
                                        dtDetalleTraslados = DetalleCotizacionImpuestos.ObtenerDetalleCotizacionImpuestosExportar(Token.IdLicencia, Token.IdUsuario, MovimientoComercial.IdMovimientoDramelin);
                                        break;
                                    case ETipoDocumentoPOS.Devolucion:
                                        dtDetalleTraslados = DetalleDevolucionImpuestos.ObtenerDetalleDevolucionImpuestosExportar(Token.IdLicencia, Token.IdUsuario, MovimientoComercial.IdMovimientoDramelin);
                                        break;
                                    case ETipoDocumentoPOS.Pago:
                                        break;
                                    default:
                                        dtDetalleTraslados = DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosExportar(Token.IdLicencia, Token.IdUsuario, MovimientoComercial.IdMovimientoDramelin);
                                        break;
                                }
                                

                                foreach (DataRow dr in dtDetalleTraslados.Rows)
                                {
                                    // Amounts are rounded to six decimal places before they are
                                    // sent.
                                    double importe = Math.Round(Convert.ToDouble(dr["Importe"]), 6);
                                    bool esCuota = dr["TipoFactor"].ToString() == "Cuota";
                                    // A "Cuota" factor is a fixed amount per unit, so the rate is
                                    // multiplied by the fiscal quantity. Any other factor text is
                                    // treated as a rate and turned into a percentage. For example,
                                    // TasaOCuota 0.16 as a rate gives 16, and TasaOCuota 2.5 as a
                                    // Cuota with CantidadFiscal 3 gives 7.5.
                                    double porcentaje = Math.Round(Convert.ToDouble(dr["TasaOCuota"]) * (esCuota ? Convert.ToDouble(dr["CantidadFiscal"]) : 100.0), 6);
                                    // Only these five identifiers map to fields; other rows are
                                    // ignored. If two rows share an identifier, the later row
                                    // overwrites the earlier one.
                                    switch (dr["Identificador"].ToString())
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
                                        default:
                                            break;
                                    }
                                }
                            }

                            // The document discount and the customer discount are added to the
                            // line's own first discount percentage. For example, 5 on the line
                            // plus 10 and 2 gives 17.
                            MovimientoComercial.PorcentajeDescuento1 += porcDescuento + porcDescuentoCliente;

                            //Generamos texto extra3 para identficar el movimiento exportado
                            switch (TipoDocumentoPOS)
                            {
                                case ETipoDocumentoPOS.Pedido:
                                    MovimientoComercial.TextoExtra3 = "IP:VG:EDV:" + MovimientoComercial.IdDocumentoDramelin.ToString() + ":" + MovimientoComercial.IdMovimientoDramelin.ToString() + ":" + Token.IdUsuario.ToString();
                                    break;
                                case ETipoDocumentoPOS.FacturaGlobal:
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
                                default:
                                    break;
                            }
                            // The identifier is the type prefix, a "|--|" separator, then the
                            // encrypted fingerprint of the line with '/', '|', '&', '.', ''' and
                            // '#' stripped, all cut to 50 characters. Stripping '|' keeps the
                            // separator unique, so the split below finds the fingerprint at index
                            // 1. If truncation cuts into the separator itself, that index
                            // will not exist and the exception is caught below.
                            MovimientoComercial.TextoExtra3 = Utilerias.Truncate(MovimientoComercial.TextoExtra3 + "|--|" + LNSeguridad.Cifrar(Token, Sesion, MovimientoComercial.IdDocumentoDramelin.ToString() + MovimientoComercial.CodigoAlamacen + MovimientoComercial.CodigoProducto + MovimientoComercial.IdMovimiento.ToString() + MovimientoComercial.IdMovimientoDramelin.ToString() + MovimientoComercial.Neto.ToString() + MovimientoComercial.Precio.ToString() + MovimientoComercial.Total.ToString()).Replace("/", "").Replace("|", "").Replace("&", "").Replace(".", "").Replace("'", "").Replace("#", ""), 50);

                            //logica a insertar un movimiento con unidad de medida
                            if (MovimientoComercial.IdUnidad != 0)
                            {
                                idMovimientoCONTPAQ = IdeaTransferContPAQi.Documentos.AgregarDetalleDocumentoUM(LicenciaIdeaTransferEmpresa, MovimientoComercial.IdMovimientoDramelin, idDocumentoCONTPAQ, Movimiento, MovimientoComercial.CodigoProducto, MovimientoComercial.CodigoAlamacen, MovimientoComercial.Unidades, MovimientoComercial.UnidadesCapturadas, MovimientoComercial.Precio, MovimientoComercial.PrecioCapturado, MovimientoComercial.CostoCapturado, MovimientoComercial.Neto, MovimientoComercial.Impuesto1, MovimientoComercial.PorcentajeImpuesto1, MovimientoComercial.Impuesto2, MovimientoComercial.PorcentajeImpuesto2, MovimientoComercial.Impuesto3, MovimientoComercial.PorcentajeImpuesto3, MovimientoComercial.Retencion1, MovimientoComercial.PorcentajeRetencion1, MovimientoComercial.Retencion2, MovimientoComercial.PorcentajeRetencion2, MovimientoComercial.Descuento1, MovimientoComercial.PorcentajeDescuento1, MovimientoComercial.Descuento2, MovimientoComercial.PorcentajeDescuento2, MovimientoComercial.Descuento3, MovimientoComercial.PorcentajeDescuento3, MovimientoComercial.Descuento4, MovimientoComercial.PorcentajeDescuento4, MovimientoComercial.Descuento5, MovimientoComercial.PorcentajeDescuento5, MovimientoComercial.Total, MovimientoComercial.PorcentajeComision, MovimientoComercial.Referencia, MovimientoComercial.ObservacionMov, MovimientoComercial.AfectadoSaldos, MovimientoComercial.AfectadoInventario, MovimientoComercial.Fecha, MovimientoComercial.UnidadesPendientes, MovimientoComercial.UnidadesOrigen, MovimientoComercial.TipoTraspaso, MovimientoComercial.IdValorClasificacion, MovimientoComercial.TextoExtra1, MovimientoComercial.TextoExtra2, MovimientoComercial.TextoExtra3, MovimientoComercial.FechaExtra, MovimientoComercial.ImporteExtra1, MovimientoComercial.ImporteExtra2, MovimientoComercial.ImporteExtra3, MovimientoComercial.ImporteExtra4, MovimientoComercial.GtoMovto, MovimientoComercial.ScMovto, MovimientoComercial.ComVenta, MovimientoComercial.IdDocumentoDe, MovimientoComercial.MovtoOculto, MovimientoComercial.IdMovtoOwner, MovimientoComercial.IdMovtoOrigen, validaDuplicado, MovimientoComercial.UnidadesNC, MovimientoComercial.IdUnidad, MovimientoComercial.IdUnidadNC, MovimientoComercial.UnidadesBase);
                            }
                            else
                            {
                                idMovimientoCONTPAQ = IdeaTransferContPAQi.Documentos.AgregarDetalleDocumentoValidaDuplicado(LicenciaIdeaTransferEmpresa, MovimientoComercial.IdMovimientoDramelin, idDocumentoCONTPAQ, Movimiento, MovimientoComercial.CodigoProducto, MovimientoComercial.CodigoAlamacen, MovimientoComercial.Unidades, MovimientoComercial.UnidadesCapturadas, MovimientoComercial.Precio, MovimientoComercial.PrecioCapturado, MovimientoComercial.CostoCapturado, MovimientoComercial.Neto, MovimientoComercial.Impuesto1, MovimientoComercial.PorcentajeImpuesto1, MovimientoComercial.Impuesto2, MovimientoComercial.PorcentajeImpuesto2, MovimientoComercial.Impuesto3, MovimientoComercial.PorcentajeImpuesto3, MovimientoComercial.Retencion1, MovimientoComercial.PorcentajeRetencion1, MovimientoComercial.Retencion2, MovimientoComercial.PorcentajeRetencion2, MovimientoComercial.Descuento1, MovimientoComercial.PorcentajeDescuento1, MovimientoComercial.Descuento2, MovimientoComercial.PorcentajeDescuento2, MovimientoComercial.Descuento3, MovimientoComercial.PorcentajeDescuento3, MovimientoComercial.Descuento4, MovimientoComercial.PorcentajeDescuento4, MovimientoComercial.Descuento5, MovimientoComercial.PorcentajeDescuento5, MovimientoComercial.Total, MovimientoComercial.PorcentajeComision, MovimientoComercial.Referencia, MovimientoComercial.ObservacionMov, MovimientoComercial.AfectadoSaldos, MovimientoComercial.AfectadoInventario, MovimientoComercial.Fecha, MovimientoComercial.UnidadesPendientes, MovimientoComercial.UnidadesOrigen, MovimientoComercial.TipoTraspaso, MovimientoComercial.IdValorClasificacion, MovimientoComercial.TextoExtra1, MovimientoComercial.TextoExtra2, MovimientoComercial.TextoExtra3, MovimientoComercial.FechaExtra, MovimientoComercial.ImporteExtra1, MovimientoComercial.ImporteExtra2, MovimientoComercial.ImporteExtra3, MovimientoComercial.ImporteExtra4, MovimientoComercial.GtoMovto, MovimientoComercial.ScMovto, MovimientoComercial.ComVenta, MovimientoComercial.IdDocumentoDe, MovimientoComercial.MovtoOculto, MovimientoComercial.IdMovtoOwner, MovimientoComercial.IdMovtoOrigen, validaDuplicado);
                            }

                            // A positive return value is the id of the new movement in CONTPAQi.
                            // Zero or a negative value is treated as a connector error, and that
                            // number is written to the error log.
                            if (idMovimientoCONTPAQ > 0)
                            {
                                // If saving the CONTPAQi id on the local line fails, the error is
                                // logged but the result stays successful. In that case the extra
                                // record with the fingerprint is not written.
                                if (!ActualizarIdDetalleDocumentoCONTPAQ(Token, Sesion, MovimientoComercial, idMovimientoCONTPAQ, TipoDocumentoPOS))
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No se logró actualizar el IdDetalleDocumentoCONTPAQ en el Detalle del Documento!"), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
                                else
                                {
                                    //Extra de Documento
                                    EDetalleDocumentoExtra de = new EDetalleDocumentoExtra()
                                    {
                                        IdDocumento = MovimientoComercial.IdDocumentoDramelin,
                                        IdDetalleDocumento = MovimientoComercial.IdMovimientoDramelin,
                                        IdDetalleDocumentoComercialPremium = idMovimientoCONTPAQ,
                                        IdEmpresa = EmpresaPed.IdEmpresa,
                                        IdentificadorExterno1 = MovimientoComercial.TextoExtra3.Split(new string[] { "|--|" }, StringSplitOptions.None)[1],
                                        IdTipoDocumento = (int)TipoDocumentoPOS
                                    };
                                    // The extra record ties the local document and line to the
                                    // CONTPAQi movement id, the company and the document type, and
                                    // keeps the fingerprint as IdentificadorExterno1.
                                    LNDocumentos.ActualizarDetalleDocumentoExtra(Token, Sesion, de);
                                }

                                //Actualizar Pendientes de Pedido
                                if (MovimientoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Pedido)
                                {
                                    // When the lookup returns a positive id, the new movement is
                                    // linked to that origin movement, and only if that succeeds
                                    // are the origin's pending units updated. Both connector calls
                                    // signal success with exactly 1.
                                    int idDetalleOrigenConExportacionPendientes = LNDetallePedido.ObtenerIdDetalleOrigenCONTPAQ(Token, Sesion, MovimientoComercial.IdMovimientoDramelin);
                                    if (idDetalleOrigenConExportacionPendientes > 0)
                                    {
                                        int Ok2 = IdeaTransferContPAQi.Documentos.ActualizaMovimientoOrigen(LicenciaIdeaTransferEmpresa, LicenciaIdeaTransferEmpresa.BaseDatos, idMovimientoCONTPAQ, idDetalleOrigenConExportacionPendientes);

                                        if (Ok2 == 1)
                                        {
                                            int OK3 = IdeaTransferContPAQi.Documentos.ActualizaPendientePedido(LicenciaIdeaTransferEmpresa, LicenciaIdeaTransferEmpresa.BaseDatos, idDetalleOrigenConExportacionPendientes);
                                            if (OK3 != 1)
                                            {
                                                Resultado.Exito = false;
                                                // A failure here marks the whole line as failed even
                                                // though the movement was already inserted in
                                                // CONTPAQi.
                                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al actualizar el movimiento origen del movimiento " + Movimiento.ToString() + "Respuesta conector = " + OK3.ToString()), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
                                                Resultado.Info.Mensaje = "Ocurrió un error al enviar el movimiento " + Movimiento.ToString();
                                            }
                                        }
                                        else
                                        {
                                            Resultado.Exito = false;
                                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al actualizar el movimiento origen del movimiento " + Movimiento.ToString() + "Respuesta conector = " + Ok2.ToString()), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
                                            Resultado.Info.Mensaje = "Ocurrió un error al enviar el movimiento " + Movimiento.ToString();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Resultado.Exito = false;
                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al enviar el movimiento " + Movimiento.ToString() + "Respuesta conector = " + idMovimientoCONTPAQ.ToString()), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
                                Resultado.Info.Mensaje = "Ocurrió un error al enviar el movimiento " + Movimiento.ToString();
                            }

                            // The flag is cleared whether or not the send succeeded, so a failed
                            // line can be retried later.
                            MarcarMovimientoEnviando(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, TipoDocumentoPOS, false);
                        }
                        else
                        {
                            Resultado.Exito = false;
                            Resultado.Info.Mensaje = "El movimiento ya se está enviando en otro proceso.";
                        }
                    }
                    else
                    {
                        Resultado.Exito = false;
                        Resultado.Info.Mensaje = "No se pudo enviar el movimiento: el documento no tiene identificador en CONTPAQi o no hay conexión.";
                    }
                }
                catch (Exception ex)
                {
                    // The flag is cleared only for a line with a positive local id.
                    if (MovimientoComercial != null && MovimientoComercial.IdMovimientoDramelin > 0)
                        MarcarMovimientoEnviando(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, TipoDocumentoPOS, false);
                    // Exceptions are logged and turned into a failed result, so the caller
                    // counts this line as an error.
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al enviar el movimiento " + Movimiento.ToString();
                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(ex.ToString()), "Sincronizaciones.Documentos.EnviarDetalleAComercial");
                }
                return Resultado;
            }

            /// <summary>
            /// Sends a list of detail lines, each possibly belonging to a different local document,
            /// and reports progress per line. The license parameter is not passed on, so
            /// EnviarDetalle validates the connection again for every line.
            /// </summary>
            public static void EnviarDetalleMultiple(EToken Token, ESesion Sesion, List<EMovimientoComercial> lstMovimientos, Progreso ReportarProgreso, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa = null)
            {
                try
                {
                    if (Token == null || Sesion == null || ReportarProgreso == null)
                        throw new ArgumentNullException(Token == null ? "token" : (Sesion == null ? "Sesión" : "ReportarProgreso"));
                    if (lstMovimientos != null && lstMovimientos.Count > 0)
                    {
                        ReportarProgreso.TotalRegistros = lstMovimientos.Count;
                        // These values are reset for every line. A line whose document is not
                        // found, or whose type is not handled, is sent without a document
                        // identifier and is reported as an error.
                        EAlmacen alm = new EAlmacen();
                        // The company and the captured-with-VAT setting are read once for the
                        // whole batch, from the session's company.
                        EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                        int Exito = 0;
                        int idDocumentoCONTPAQ = 0;
                        double porcDescuento = 0;
                        double porcDescuentoCliente = 0;
                        bool validaDuplicado = true;
                        // The setting is unboxed straight to bool. A null or non-boolean value
                        // throws here, before any line is sent, and ends up as the generic error
                        // step in the catch block.
                        bool precioCapturadoConIVA = (bool)LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "PreciosCapturadosConIVAIncluidoEnCONTPAQi");

                        foreach (EMovimientoComercial mov in lstMovimientos)
                        {
                            alm = new EAlmacen();
                            idDocumentoCONTPAQ = 0;
                            porcDescuento = 0;
                            porcDescuentoCliente = 0;
                            // Only orders and global transfers resolve a warehouse, document id
                            // and discounts. Any other type keeps the reset values.
                            switch (mov.TipoDocumentoDramelin)
                            {
                                case ETipoDocumentoPOS.Pedido:
                                    EPedido ped = LNPedido.ObtenerPedido(Token, Sesion, mov.IdDocumentoDramelin);
                                    // If the order is not found, the line is sent with document id
                                    // 0 and EnviarDetalle reports it as failed.
                                    if (ped != null)
                                    {
                                        alm = ped.Almacen;
                                        idDocumentoCONTPAQ = ped.IdDocumentoCONTPAQ;
                                        // The order discounts are cast to double before they are
                                        // added to the line's discount in EnviarDetalle.
                                        porcDescuento = (double)ped.PorcDescuento;
                                        porcDescuentoCliente = (double)ped.PorcDescuentoCliente;
                                    }
                                    break;
                                case ETipoDocumentoPOS.TransferenciaGlobal:
                                    ETransferenciaGlobal traspaso = LNTransferenciaGlobal.ObtenerTransferenciaGlobal(Token, Sesion, mov.IdDocumentoDramelin);
                                    if (traspaso != null)
                                    {
                                        // An incoming line uses the destination warehouse and the
                                        // entry document, and an outgoing line uses the origin
                                        // warehouse and the exit document. The warehouse is
                                        // reloaded by its id rather than taken from the transfer
                                        // object.
                                        alm = LNAlmacen.ObtenerAlmacen(Token, Sesion, mov.EsEntrada ? traspaso.AlmacenDestino.IdAlmacen : traspaso.AlmacenOrigen.IdAlmacen);
                                        idDocumentoCONTPAQ = mov.EsEntrada ? traspaso.IdDocumentoCONTPAQEntrada : traspaso.IdDocumentoCONTPAQSalida;
                                    }
                                    break;
                            }

                            // Lines for which ValidarDetalleConPromocion returns true are sent
                            // with duplicate validation turned off. All other lines keep it on.
                            validaDuplicado = !ValidarDetalleConPromocion(Token, Sesion, mov.IdMovimientoDramelin, mov.TipoDocumentoDramelin);


                            var res = EnviarDetalle(Token, Sesion, Empresa, alm, idDocumentoCONTPAQ, mov, porcDescuento, porcDescuentoCliente, precioCapturadoConIVA, validaDuplicado, mov.TipoDocumentoDramelin);

                            if (res.Exito)
                            {
                                Exito++;
                                ReportarProgreso.RegistrosExito++;
                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Detalles.", EEstatusProgreso.Progreso));
                            }
                            else
                            {
                                ReportarProgreso.RegistrosError++;
                                // If the result carries no message, or only whitespace, a generic
                                // one is used, so every error adds a non-empty "Error| ... ||"
                                // segment.
                                ReportarProgreso.BitacoraError += string.Format("Error| {0} ||", String.IsNullOrWhiteSpace(res.Info.Mensaje?.ToString()) ? "Ocurrió un error al enviar el detalle" : res.Info.Mensaje);
                            }
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Detalles.", EEstatusProgreso.Progreso));
                        }

                        // As in EnviarMultiple, the success summary is written only if the loop
                        // finishes without an exception.
                        ReportarProgreso.BitacoraExito += "Exito| Se enviaron: " + Exito + " Detalle(s) ||";
                        ReportarProgreso.Add(new PasoProgreso("Detalles Procesadas " + ReportarProgreso.TotalRegistros));
                    }
                    else
                    {
                        // A null or empty list only adds this step; TotalRegistros and the
                        // counters are left unchanged.
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron movimientos para exportar"));
                    }
                }
                catch (Exception ex)
                {
                    if (ReportarProgreso != null)
                        ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al enviar los documentos, puede revisar la Bitácora de Errores para más información."));
                    // This catch is reached by exceptions thrown outside EnviarDetalle, because
                    // EnviarDetalle catches its own and returns a failed result instead.
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.EnviarDetalleMultiple.cs");
                }
            }
            #endregion
        }
    }
}

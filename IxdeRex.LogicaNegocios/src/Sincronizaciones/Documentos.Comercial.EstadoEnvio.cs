/*
 * Adds static methods to the nested partial class Documentos.Comercial that keep local POS records
 * in step with CONTPAQi Comercial. EliminarAbonoPago removes the link between a payment and its
 * order inside Comercial through the IdeaTransferContPAQi connector. To do so it first reads the
 * concept code, series and folio of both documents from the Comercial admDocumentos table. The
 * remaining methods branch on ETipoDocumentoPOS and pass the work to the matching data or logic
 * class: they flag a document or line as being sent, store the CONTPAQi ids once it is sent, and
 * test whether a line is a promotion, combo or kit. Every method catches Exception and logs it
 * through LNBitacoras.RegistrarError, so callers get a result or a bool back instead of an
 * exception.
 */
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IdeaTransferContPAQi;
using System;
using System.Data;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static partial class Documentos
    {
        public static partial class Comercial
        {
            #region EliminarAbonoPago
            /// <summary>
            /// Reads the payment from the local Pagos table and confirms the transfer connector
            /// works. It then looks up the payment's document in Comercial using the payment's
            /// IdDocumentoCONTPAQ, and the order's document using the Pedido that IdReferencia
            /// points to. Finally it asks the connector to delete the association between them.
            /// Every failure path sets Exito to false and fills Info.Mensaje, except a plain
            /// connector failure and an unexpected exception, which are only logged.
            /// </summary>
            public static EResultado EliminarAbonoPago(EToken Token, ESesion Sesion, int IdPago)
            {
                // Starts as success with an empty message. Only the failure branches below change
                // these fields, so reaching the end with no error leaves Exito true.
                EResultado Resultado = new EResultado();
                Resultado.Info.Mensaje = "";
                Resultado.Exito = true;
                try
                {
                    // The ArgumentNullException is thrown here on purpose and caught by its own
                    // handler below, which reports a lost user session instead of logging an
                    // error.
                    if (Token == null || Sesion == null)
                        throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                    // Only the first row is used. An empty table goes to the final else branch,
                    // which reports that no payment exists with this id.
                    DataTable dtPago = Pagos.ObtenerPago(Token.IdLicencia, Token.IdUsuario, IdPago);
                    if (dtPago.Rows.Count > 0)
                    {
                        DataRow Fila = dtPago.Rows[0];
                        // Writes an operation entry to the bitácora, with the payment's series and
                        // folio, before anything is sent to Comercial.
                        EBitacoraOperacion bop = LNBitacoras.AgregarBitacoraOperacionRetEntidad(Token, Sesion, ETipoBitacoraOperacion.Operación, "Sincronizaciones.EliminarAbonoPago", "Pago: " + Fila["Serie"].ToString() + " " + Fila["Folio"].ToString());
                        bool ProcesoContinuar = true;
                        EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Convert.ToInt32(Fila["IdEmpresa"]));
                        // Besides validating the connection, this fills Licencia through the out
                        // parameter. Every later Query call and the BorrarAsociacion call depend
                        // on that value, so this call must come before them.
                        EResultadoConector ResultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer Licencia, 0, 18);
                        // A minimum-version message takes precedence and is returned to the caller
                        // as the message. A plain connection failure is only logged and leaves
                        // Info.Mensaje empty, though Exito still becomes false.
                        if (!ResultadoConector.Exito || !string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                        {
                            ProcesoContinuar = false;
                            if (!string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                            {
                                Resultado.Info.Mensaje = ResultadoConector.MensajeVersionMinima;
                                Resultado.Exito = false;
                            }
                            else
                            {
                                LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo eliminar el abono del pago " + Fila["Serie"].ToString() + " " + Fila["Folio"].ToString() + " por problemas con el conector: " + ResultadoConector.MensajePruebaConexión), "Sincronizaciones.Documentos.EnviarAComercial");
                                Resultado.Exito = false;
                            }
                        }
                        if (ProcesoContinuar)
                        {
                            string ConceptoDocumento = "";
                            string SerieDocumento = "";
                            int FolioDocumento = 0;
                            // Reads the payment's own Comercial document. The LEFT JOIN keeps the
                            // row even without a matching concept, in which case CCODIGOCONCEPTO
                            // is DBNull and ToString yields an empty string.
                            DataTable dt = Query.ObtenerDTDesdeQuery(Licencia, @"SELECT adc.CSERIEDOCUMENTO, adc.CFOLIO, adcc.CCODIGOCONCEPTO, adc.CIDDOCUMENTODE 
                                                                                                                                                        FROM admDocumentos adc
                                                                                                                                                        LEFT JOIN admConceptos adcc ON adc.CIDCONCEPTODOCUMENTO = adcc.CIDCONCEPTODOCUMENTO
                                                                                                                                                        WHERE CIDDOCUMENTO = @CIDDOCUMENTO ",
                                                                                                                                            new Query.Parametro("@CIDDOCUMENTO", SqlDbType.Int, Convert.ToInt32(Fila["IdDocumentoCONTPAQ"])));
                            // Query reports a failed query through a table named "Error". In that
                            // case, or when no row comes back, FolioDocumento stays 0.
                            if (dt != null && dt.TableName != "Error" && dt.Rows.Count > 0)
                            {
                                ConceptoDocumento = dt.Rows[0]["CCODIGOCONCEPTO"].ToString();
                                SerieDocumento = dt.Rows[0]["CSERIEDOCUMENTO"].ToString();
                                // Convert.ToInt32 throws on DBNull. A null CFOLIO would therefore
                                // land in the generic catch, not in the not-found branch.
                                FolioDocumento = Convert.ToInt32(dt.Rows[0]["CFOLIO"]);
                            }
                            // A folio of 0 is treated as "payment document not found in
                            // Comercial", which is the else branch further down.
                            if (FolioDocumento > 0)
                            {
                                // IdReferencia holds the id of the order this payment was applied
                                // to. The order's IdDocumentoCONTPAQ is the key for the second
                                // Comercial lookup.
                                EPedido Pedido = LNPedido.ObtenerPedido(Token, Sesion, Convert.ToInt32(Fila["IdReferencia"]));
                                string ConceptoDocumentoDestino = "";
                                string SerieDocumentoDestino = "";
                                int FolioDocumentoDestino = 0;

                                // Same query as for the payment, now for the order's document.
                                // These values become the destination arguments of
                                // BorrarAsociacion.
                                DataTable dt1 = Query.ObtenerDTDesdeQuery(Licencia, @"SELECT adc.CSERIEDOCUMENTO, adc.CFOLIO, adcc.CCODIGOCONCEPTO, adc.CIDDOCUMENTODE 
                                                                                                                                                        FROM admDocumentos adc
                                                                                                                                                        LEFT JOIN admConceptos adcc ON adc.CIDCONCEPTODOCUMENTO = adcc.CIDCONCEPTODOCUMENTO
                                                                                                                                                        WHERE CIDDOCUMENTO = @CIDDOCUMENTO ",
                                                                                                                                                        new Query.Parametro("@CIDDOCUMENTO", SqlDbType.Int, Pedido.IdDocumentoCONTPAQ));
                                if (dt1 != null && dt1.TableName != "Error" && dt1.Rows.Count > 0)
                                {
                                    ConceptoDocumentoDestino = dt1.Rows[0]["CCODIGOCONCEPTO"].ToString();
                                    SerieDocumentoDestino = dt1.Rows[0]["CSERIEDOCUMENTO"].ToString();
                                    FolioDocumentoDestino = Convert.ToInt32(dt1.Rows[0]["CFOLIO"]);
                                }
                                if (FolioDocumentoDestino > 0)
                                {
                                    // The order (destination) goes first and the payment second,
                                    // each given as concept code, series and folio in the
                                    // Comercial database named by Licencia.BaseDatos. A return of
                                    // 0 means the association was removed.
                                    int retorno = IdeaTransferContPAQi.Documentos.BorrarAsociacion(Licencia, Licencia.BaseDatos, ConceptoDocumentoDestino, SerieDocumentoDestino, FolioDocumentoDestino, ConceptoDocumento, SerieDocumento, FolioDocumento, 60000);

                                    // A non-zero connector code is included in the logged error
                                    // but left out of the message shown to the user.
                                    if (retorno != 0)
                                    {
                                        Resultado.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al eliminar el abono del pago " + Fila["Serie"].ToString() + " " + Fila["Folio"].ToString() + " respuesta conector = " + retorno), "Sincronizaciones.Documentos.EnviarAComercial");
                                        Resultado.Info.Mensaje = "Ocurrió un error al eliminar el abono del pago " + Fila["Serie"].ToString() + " " + Fila["Folio"].ToString();
                                    }
                                }
                                else
                                {
                                    // The order's document has no valid folio in Comercial, so
                                    // there is nothing to detach the payment from. The message
                                    // names the order's series and folio.
                                    Resultado.Exito = false;
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No se encontró el documento: " + Pedido.Serie + " " + Pedido.Folio.ToString() + " asociado al pago en Comercial."), "Sincronizaciones.Documentos.EliminarAbonoPago");
                                    Resultado.Info.Mensaje = "No se encontró el documento: " + Pedido.Serie + " " + Pedido.Folio.ToString() + " asociado al pago en Comercial.";
                                }
                            }
                            else
                            {
                                // Reached when the payment's own Comercial document was not found
                                // or had folio 0.
                                Resultado.Exito = false;
                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No se encontró el pago: " + Fila["Serie"].ToString() + " " + Fila["Folio"].ToString() + "en Comercial."), "Sincronizaciones.Documentos.EliminarAbonoPago");
                                Resultado.Info.Mensaje = "No se encontró el pago: " + Fila["Serie"].ToString() + " " + Fila["Folio"].ToString() + " en Comercial.";
                            }
                        }
                    }
                    else
                    {
                        Resultado.Exito = false;
                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No se encontró el pago con id: " + IdPago.ToString() + "."), "Sincronizaciones.Documentos.EliminarAbonoPago");
                        Resultado.Info.Mensaje = "No se encontró el pago con id: " + IdPago.ToString() + ".";
                    }
                }
                catch (ArgumentNullException)
                {
                    // Only this case sets a user-facing message without writing to the error log.
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
                }
                catch (Exception ex)
                {
                    Resultado.Exito = false;
                    // Logs the full exception text, including its stack trace. Info.Mensaje keeps
                    // whatever value it held, normally the empty initial one.
                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(ex.ToString()), "Sincronizaciones.Documentos.EliminarAbonoPago");
                }
                return Resultado;
            }
            #endregion

            #region Marcar DocumentoEnviando
            /// <summary>
            /// Sets or clears the "being sent" mark on a local document, depending on Enviando. The
            /// mark is stored in the table that matches TipoDocumentoDramelin. The result is the
            /// data layer's bool, or false when an exception was logged.
            /// </summary>
            public static bool MarcarDocumentoEnviando(EToken Token, ESesion Sesion, int IdDocumentoDramelin, ETipoDocumentoPOS TipoDocumentoDramelin, bool Enviando)
            {
                bool Exito = true;
                try
                {
                    if (Token == null)
                        throw new ArgumentNullException("Token");
                    // For example, Devolucion goes to Devoluciones and InventarioTotal goes to
                    // LNInventariosTotales, which is the only branch here that takes Token and
                    // Sesion directly.
                    switch (TipoDocumentoDramelin)
                    {
                        case ETipoDocumentoPOS.Cotizacion:
                            Exito = Cotizaciones.MarcarCotizacionEnviando(Token.IdLicencia, Token.IdUsuario, IdDocumentoDramelin, Enviando);
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            Exito = TransferenciasGlobales.MarcarTransferenciaGlobalEnviando(Token.IdLicencia, Token.IdUsuario, IdDocumentoDramelin, Enviando);
                            break;
                        case ETipoDocumentoPOS.Devolucion:
                            Exito = Devoluciones.MarcarDevolucionEnviando(Token.IdLicencia, Token.IdUsuario, IdDocumentoDramelin, Enviando);
                            break;
                        case ETipoDocumentoPOS.Pago:
                            Exito = Pagos.MarcarPagoEnviando(Token.IdLicencia, Token.IdUsuario, IdDocumentoDramelin, Enviando);
                            break;
                        case ETipoDocumentoPOS.InventarioTotal:
                            Exito = LNInventariosTotales.MarcarEnviando(Token, Sesion, IdDocumentoDramelin, Enviando);
                            break;
                        // Every type not listed above, including Pedido and Venta, is treated as
                        // an order and marked through Pedidos.
                        default:
                            Exito = Pedidos.MarcarPedidoEnviando(Token.IdLicencia, Token.IdUsuario, IdDocumentoDramelin, Enviando);
                            break;

                    }
                }
                catch (Exception ex)
                {
                    Exito = false;
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.MarcarDocumentoEnviando");
                }
                return Exito;
            }
            #endregion

            #region Marcar MovimientoEnviando
            /// <summary>
            /// Line-level counterpart of MarcarDocumentoEnviando. It sets or clears the "being
            /// sent" mark on a single movement in the detail table for the given document type.
            /// </summary>
            public static bool MarcarMovimientoEnviando(EToken Token, ESesion Sesion, int IdMovimientoDramelin, ETipoDocumentoPOS TipoDocumentoDramelin, bool Enviando)
            {
                bool Exito = true;
                try
                {
                    if (Token == null)
                        throw new ArgumentNullException("Token");
                    switch (TipoDocumentoDramelin)
                    {
                        case ETipoDocumentoPOS.Cotizacion:
                            Exito = DetalleCotizacion.MarcarDetalleCotizacionEnviando(Token.IdLicencia, Token.IdUsuario, IdMovimientoDramelin, Enviando);
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            Exito = DetalleTransferenciasGlobales.MarcarDetalleTransferenciaGlobalEnviando(Token.IdLicencia, Token.IdUsuario, IdMovimientoDramelin, Enviando);
                            break;
                        case ETipoDocumentoPOS.InventarioTotal:
                            Exito = LNDetallesInventariosTotales.MarcarEnviando(Token, Sesion, IdMovimientoDramelin, Enviando);
                            break;
                        case ETipoDocumentoPOS.Devolucion:
                            Exito = DetalleDevolucion.MarcarDetalleDevolucionEnviando(Token.IdLicencia, Token.IdUsuario, IdMovimientoDramelin, Enviando);
                            break;
                        // Payments have no movement table here, so a Pago returns true without
                        // touching anything.
                        case ETipoDocumentoPOS.Pago:
                            break;
                        // As at document level, every type not listed is handled as an order line
                        // through DetallePedido.
                        default:
                            Exito = DetallePedido.MarcarDetallePedidoEnviando(Token.IdLicencia, Token.IdUsuario, IdMovimientoDramelin, Enviando);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Exito = false;
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.MarcarMovimientoEnviando");
                }
                return Exito;
            }
            #endregion

            #region Marcar como enviado COMTPAQi
            /// <summary>
            /// Records, after a document is created in Comercial, that it was sent and which
            /// CONTPAQi document id it received. For every type except Pago it then also writes an
            /// EDocumentoExtra record that links the local document to that id and to an external
            /// identifier.
            /// </summary>
            public static bool MarcarComoEnviadoCONTPAQ(EToken Token, ESesion Sesion, EDocumentoComercial DocumentoComercial, int IdDocumentoCONTPAQ)
            {
                bool Exito = true;
                try
                {
                    if (Token == null)
                        throw new ArgumentNullException("Token");
                    switch (DocumentoComercial.TipoDocumentoDramelin)
                    {
                        case ETipoDocumentoPOS.Cotizacion:
                            Exito = Cotizaciones.MarcarComoEnviadaCONTPAQi(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin, IdDocumentoCONTPAQ);
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            // A global transfer has separate entry and exit documents in
                            // Comercial, and EsEntrada picks which side is being recorded. The
                            // CONTPAQi id is stored only after the sent flag for that side
                            // succeeded.
                            if (DocumentoComercial.EsEntrada)
                            {
                                Exito = TransferenciasGlobales.MarcarTransferenciaGlobalEnviadaACONTPAQEntrada(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);
                                if (Exito)
                                    Exito = TransferenciasGlobales.ActualizarCONTPAQEntrada(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin, IdDocumentoCONTPAQ);
                            }
                            else
                            {
                                Exito = TransferenciasGlobales.MarcarTransferenciaGlobalEnviadaACONTPAQ(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);
                                if (Exito)
                                    Exito = TransferenciasGlobales.ActualizarCONTPAQSalida(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin, IdDocumentoCONTPAQ);
                            }
                            break;
                        case ETipoDocumentoPOS.InventarioTotal:
                            // Inventory counts also keep separate entry and exit CONTPAQi ids.
                            // Here one update call both records the id and stands for the sent
                            // state.
                            if (DocumentoComercial.EsEntrada)
                                Exito = LNInventariosTotales.ActualizarCONTPAQEntrada(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, IdDocumentoCONTPAQ);
                            else
                                Exito = LNInventariosTotales.ActualizarCONTPAQSalida(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, IdDocumentoCONTPAQ);
                            break;
                        case ETipoDocumentoPOS.Devolucion:
                            Exito = Devoluciones.MarcarDevolucionComoEnviadaCONTPAQ(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin, IdDocumentoCONTPAQ);
                            break;
                        case ETipoDocumentoPOS.Pago:
                            Exito = Pagos.MarcarPagoComoEnviadoCONTPAQ(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin, IdDocumentoCONTPAQ);
                            break;
                        default:
                            // The last argument tells the order update whether the document is an
                            // order (Pedido).
                            Exito = LNPedido.MarcarComoEnviadoCONTPAQ(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, IdDocumentoCONTPAQ, DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Pedido).Exito;
                            break;
                    }
                    // Payments do not get an extra-document record.
                    if (DocumentoComercial.TipoDocumentoDramelin != ETipoDocumentoPOS.Pago)
                    {
                        // IdentificadorExterno1 is the second piece of TextoExtra3 split on "|--|"
                        // with empty pieces dropped. For "A|--|B" the pieces are "A" and "B",
                        // which gives "B". For "|--|B" only "B" remains, so index 1 throws and the
                        // exception is logged after the per-type marking above has already run.
                        EDocumentoExtra eDocumentoExtra = new EDocumentoExtra()
                        {
                            IdDocumento = DocumentoComercial.IdDocumentoDramelin,
                            IdDocumentoComercialPremium = IdDocumentoCONTPAQ,
                            IdEmpresa = DocumentoComercial.Almacen.Empresa.IdEmpresa,
                            IdentificadorExterno1 = (DocumentoComercial.TextoExtra3.Split(new string[] { "|--|" }, StringSplitOptions.RemoveEmptyEntries))[1],
                            IdTipoDocumento = (int)DocumentoComercial.TipoDocumentoDramelin
                        };
                        // Stores the link between the local document, its type, its company and
                        // the Comercial document id.
                        LNDocumentos.ActualizarDocumentoExtra(Token, Sesion, eDocumentoExtra);
                    }
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.MarcarComoEnviadoCONTPAQ");
                }
                return Exito;
            }
            #endregion

            #region Validar Detalle con promocion
            /// <summary>
            /// Returns true when the line can be treated as a plain line, and false when it is a
            /// promotion, combo or kit. Each branch inverts the type's own "has promotion" check.
            /// Types with no case here, such as Pago, CompraPagare and CompraDLL, keep the initial
            /// true.
            /// </summary>
            public static bool ValidarDetalleConPromocion(EToken Token, ESesion Sesion, int IdMovimientoDramelin, ETipoDocumentoPOS TipoDocumentoDramelin)
            {
                bool Exito = true;
                try
                {
                    if (Token == null)
                        throw new ArgumentNullException("Token");
                    switch (TipoDocumentoDramelin)
                    {
                        case ETipoDocumentoPOS.Pedido:
                        case ETipoDocumentoPOS.Venta:
                            // Pedido and Venta share the order detail table. The detail entity is
                            // loaded first because this validator takes the entity, not its id.
                            EDetallePedido det = LNDetallePedido.ObtenerDetallePedidoPorIdDetalle(Token, Sesion, IdMovimientoDramelin);
                            Exito = !LNDetallePedido.ValidarDetalleConPromocion(Token, Sesion, det);
                            break;
                        case ETipoDocumentoPOS.Cotizacion:
                            Exito = !LNDetalleCotizacion.ValidarDetalleConPromocion(Token, Sesion, IdMovimientoDramelin);
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            Exito = !LNDetalleTransferenciaGlobal.ValidarDetalleConPromocion(Token, Sesion, IdMovimientoDramelin);
                            break;
                        case ETipoDocumentoPOS.Devolucion:
                            Exito = !LNDetalleDevolucion.ValidarDetalleConPromocion(Token, Sesion, IdMovimientoDramelin);
                            break;
                        case ETipoDocumentoPOS.InventarioTotal:
                            EDetalleInventarioTotal detll = LNDetallesInventariosTotales.ObtenerPorIdDetalle(Token, Sesion, IdMovimientoDramelin);
                            // Inventory lines are checked through ControlExistencia flags. For
                            // example, a line whose flags include ComboPadre makes the whole
                            // expression false, and a line with none of Combo, ComboPadre, KIT or
                            // KITPadre returns true.
                            Exito = !detll.ControlExistencia.HasFlag(EControlExistencia.Combo) && !detll.ControlExistencia.HasFlag(EControlExistencia.ComboPadre) && !detll.ControlExistencia.HasFlag(EControlExistencia.KIT) && !detll.ControlExistencia.HasFlag(EControlExistencia.KITPadre);
                            break;
                        case ETipoDocumentoPOS.CompraPagare:
                            break;
                        case ETipoDocumentoPOS.CompraDLL:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ValidarDetalleConPromocion");
                }
                return Exito;
            }
            #endregion

            #region Actualizar IdDeatalle CONTPAQi
            /// <summary>
            /// Stores on the local line the CONTPAQi movement id that Comercial assigned to it. The
            /// document type comes in as a parameter, while the line id and entry/exit side come
            /// from MovimientoComercial. Types without a detail update, such as Pago and the two
            /// purchase types, return true unchanged.
            /// </summary>
            public static bool ActualizarIdDetalleDocumentoCONTPAQ(EToken Token, ESesion Sesion, EMovimientoComercial MovimientoComercial, int IdDetalleDocumentoCONTPAQ, ETipoDocumentoPOS TipoDocumentoDramelin)
            {
                bool Exito = true;
                try
                {
                    if (Token == null)
                        throw new ArgumentNullException("Token");
                    switch (TipoDocumentoDramelin)
                    {
                        case ETipoDocumentoPOS.Pedido:
                        case ETipoDocumentoPOS.Venta:
                            Exito = LNDetallePedido.ActualizarIdDetalleDocumentoCONTPAQ(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        case ETipoDocumentoPOS.Cotizacion:
                            Exito = LNDetalleCotizacion.ActualizarIdDetalleDocumentoCONTPAQ(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            // Transfer lines keep separate entry and exit movement ids, mirroring
                            // the document-level split in MarcarComoEnviadoCONTPAQ.
                            if (MovimientoComercial.EsEntrada)
                                Exito = LNDetalleTransferenciaGlobal.ActualizarIdDetalleDocumentoCONTPAQEntrada(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            else
                                Exito = LNDetalleTransferenciaGlobal.ActualizarIdDetalleDocumentoCONTPAQSalida(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        case ETipoDocumentoPOS.InventarioTotal:
                            // Inventory count lines follow the same entry/exit split, using
                            // LNDetallesInventariosTotales.
                            if (MovimientoComercial.EsEntrada)
                                Exito = LNDetallesInventariosTotales.ActualizarCONTPAQEntrada(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            else
                                Exito = LNDetallesInventariosTotales.ActualizarCONTPAQSalida(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        case ETipoDocumentoPOS.Devolucion:
                            Exito = LNDetalleDevolucion.ActualizarIdDetalleDocumentoCONTPAQ(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        case ETipoDocumentoPOS.Pago:
                            break;
                        case ETipoDocumentoPOS.CompraPagare:
                            break;
                        case ETipoDocumentoPOS.CompraDLL:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ActualizarIdDetalleDocumentoCONTPAQ");
                }
                return Exito;
            }
            #endregion
        }
    }
}

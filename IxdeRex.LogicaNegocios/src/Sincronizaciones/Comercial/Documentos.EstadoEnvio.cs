/*
 * Links local payments, documents and lines to their copies in the external system reached through
 * the IdeaTransferContPAQi connector. One method removes a payment's application to its order
 * there. It looks up both remote documents and asks the connector to delete their association. The
 * other methods route by document type to per-type helpers. Those helpers set or clear a sending
 * flag, store the remote id a header or line received, and check whether a line may be processed.
 * Every method rejects a null token inside its own try, catches exceptions, logs them through
 * LNBitacoras and returns a result instead of throwing.
 */
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IdeaTransferContPAQi;
using System;
using System.Data;
using static IdeaTransferContPAQi.Query;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public partial class Documentos : IDocumento
    {
        /// <summary>
        /// Undoes the application of a local payment to its order in the external system. It reads
        /// the payment row, validates the connector, and finds the payment's remote document and
        /// then the order's remote document by internal id. It then asks the connector to delete
        /// the association between them, using concept code, series and folio. Every failure path
        /// sets Exito to false and most also set a user message.
        /// </summary>
        public static EResultado EliminarAbonoPago(EToken Token, ESesion Sesion, int IdPago)
        {
            // The result starts as a success with an empty message, and each failure branch
            // overwrites it.
            EResultado resultado = new EResultado();
            resultado.Info.Mensaje = "";
            resultado.Exito = true;

            try
            {
                // Both must be present, and the exception is turned into the lost-session message
                // below. Any other ArgumentNullException raised inside this try takes the same
                // path and is not logged.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                // An empty table means there is no payment with this id for the token's licence
                // and user, and that case goes to the last else.
                DataTable dtPag = Pagos.ObtenerPago(Token.IdLicencia, Token.IdUsuario, IdPago);

                if (dtPag.Rows.Count > 0)
                {
                    DataRow pag = dtPag.Rows[0];

                    // The operation entry is written before the connector is checked, so it is
                    // recorded even when the removal later fails.
                    EBitacoraOperacion bitacoraOperacion = LNBitacoras.AgregarBitacoraOperacionRetEntidad(Token, Sesion, ETipoBitacoraOperacion.Operación, "Sincronizaciones.EliminarAbonoPago", "Pago: " + pag["Serie"].ToString() + " " + pag["Folio"].ToString());

                    bool proceder = true;

                    EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Convert.ToInt32(pag["IdEmpresa"]));

                    // Fills licenciaIdeaTransfer, which every later query and the connector call
                    // need, so nothing below runs unless proceder stays true.
                    EResultadoConector resultadoConexion = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer licenciaIdeaTransfer);

                    // A minimum-version message stops the operation even when the connection
                    // itself succeeded, and that message goes to the user. A plain connection
                    // failure is only logged with the connection-test message, leaving
                    // Info.Mensaje empty.
                    if (!resultadoConexion.Exito || !string.IsNullOrEmpty(resultadoConexion.MensajeVersionMinima))
                    {
                        proceder = false;
                        if (!string.IsNullOrEmpty(resultadoConexion.MensajeVersionMinima))
                        {
                            resultado.Info.Mensaje = resultadoConexion.MensajeVersionMinima;
                            resultado.Exito = false;
                        }
                        else
                        {
                            LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo eliminar el abono del pago "+ pag["Serie"].ToString() + " " + pag["Folio"].ToString() + " por problemas con el conector: " + resultadoConexion.MensajePruebaConexión), "Sincronizaciones.Documentos.EnviarAComercial");
                            resultado.Exito = false;
                        }
                    }
                    if(proceder)
                    {
                        // Folio 0 doubles as the not-found marker: it stays 0 when the query
                        // fails, returns no row, or returns a row whose folio is 0.
                        string claveConceptoPagoCOMERCIAL = "";
                        string serieDocumentoPagoCOMERCIAL = "";
                        int folioDocumentoPagoCOMERCIAL = 0;

                        // Finds the payment's own remote document by the internal id stored on the
                        // local payment, joining concepts to get its concept code.
                        DataTable dtDocCONTPAQPago = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(licenciaIdeaTransfer, @"SELECT adc.CSERIEDOCUMENTO, adc.CFOLIO, adcc.CCODIGOCONCEPTO, adc.CIDDOCUMENTODE 
                                                                                                                        FROM admDocumentos adc
                                                                                                                        LEFT JOIN admConceptos adcc ON adc.CIDCONCEPTODOCUMENTO = adcc.CIDCONCEPTODOCUMENTO
                                                                                                                        WHERE CIDDOCUMENTO = @CIDDOCUMENTO ",
                                                                                                                        new Parametro("@CIDDOCUMENTO", SqlDbType.Int, Convert.ToInt32(pag["IdDocumentoCONTPAQ"])));
                        
                        // The connector reports a failed query as a table named Error, so that
                        // name is checked before any row is read.
                        if (dtDocCONTPAQPago != null && dtDocCONTPAQPago.TableName != "Error" && dtDocCONTPAQPago.Rows.Count > 0)
                        {
                            claveConceptoPagoCOMERCIAL = dtDocCONTPAQPago.Rows[0]["CCODIGOCONCEPTO"].ToString();
                            serieDocumentoPagoCOMERCIAL = dtDocCONTPAQPago.Rows[0]["CSERIEDOCUMENTO"].ToString();
                            folioDocumentoPagoCOMERCIAL = Convert.ToInt32(dtDocCONTPAQPago.Rows[0]["CFOLIO"]);
                        }

                        if(folioDocumentoPagoCOMERCIAL > 0)
                        {
                            // IdReferencia on the payment is used as the order id, and the order's
                            // IdDocumentoCONTPAQ then locates the document the payment was applied
                            // to.
                            EPedido Pedido = LNPedido.ObtenerPedido(Token, Sesion, Convert.ToInt32(pag["IdReferencia"]));

                            // ID, CONCEPTO SERIE Y FOLIO DE COMERCIAL ASOCIADOS AL DOCUMENTO AFECTADO DEL PAGO

                            string claveConceptoDocCOMERCIAL = "";
                            string serieDocumentoCOMERCIAL = "";
                            int folioDocumentoCOMERCIAL = 0;

                            // Same query as for the payment, now keyed by the order's remote
                            // document id.
                            DataTable dtDocCONTPAQ = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(licenciaIdeaTransfer, @"SELECT adc.CSERIEDOCUMENTO, adc.CFOLIO, adcc.CCODIGOCONCEPTO, adc.CIDDOCUMENTODE 
                                                                                                                        FROM admDocumentos adc
                                                                                                                        LEFT JOIN admConceptos adcc ON adc.CIDCONCEPTODOCUMENTO = adcc.CIDCONCEPTODOCUMENTO
                                                                                                                        WHERE CIDDOCUMENTO = @CIDDOCUMENTO ",
                                                                                                                        new Parametro("@CIDDOCUMENTO", SqlDbType.Int, Pedido.IdDocumentoCONTPAQ));
                            if (dtDocCONTPAQ != null && dtDocCONTPAQ.TableName != "Error" && dtDocCONTPAQ.Rows.Count > 0)
                            {
                                claveConceptoDocCOMERCIAL = dtDocCONTPAQ.Rows[0]["CCODIGOCONCEPTO"].ToString();
                                serieDocumentoCOMERCIAL = dtDocCONTPAQ.Rows[0]["CSERIEDOCUMENTO"].ToString();
                                folioDocumentoCOMERCIAL = Convert.ToInt32(dtDocCONTPAQ.Rows[0]["CFOLIO"]);
                            }

                            // FIN ID, CONCEPTO SERIE Y FOLIO DE COMERCIAL ASOCIADOS AL DOCUMENTO AFECTADO DEL PAGO

                            if(folioDocumentoCOMERCIAL > 0)
                            {
                                // Each document is identified by concept code, series and folio,
                                // the order's document first and the payment's second. A return of
                                // 0 counts as success. Any other value is logged with its number
                                // and reported to the user without the number.
                                int r = IdeaTransferContPAQi.Documentos.BorrarAsociacion(licenciaIdeaTransfer, licenciaIdeaTransfer.BaseDatos,
                                        claveConceptoDocCOMERCIAL, serieDocumentoCOMERCIAL, folioDocumentoCOMERCIAL,
                                        claveConceptoPagoCOMERCIAL, serieDocumentoPagoCOMERCIAL, folioDocumentoPagoCOMERCIAL);

                                if (r != 0)
                                {
                                    resultado.Exito = false;
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al eliminar el abono del pago "+pag["Serie"].ToString()+" "+pag["Folio"].ToString()+" respuesta conector = " + r.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                                    resultado.Info.Mensaje = "Ocurrió un error al eliminar el abono del pago " + pag["Serie"].ToString() + " " + pag["Folio"].ToString();
                                }
                                    
                            }
                            else
                            {
                                // The payment exists remotely but the order's document was not
                                // found or has folio 0, so nothing is removed.
                                resultado.Exito = false;
                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No se encontró el documento: "+Pedido.Serie+" "+Pedido.Folio+" asociado al pago en Comercial."), "Sincronizaciones.Documentos.EliminarAbonoPago");
                                resultado.Info.Mensaje = "No se encontró el documento: " + Pedido.Serie + " " + Pedido.Folio + " asociado al pago en Comercial.";
                            }
                        }
                        else
                        {
                            // The payment's remote document was not found or has folio 0, so the
                            // order is never loaded.
                            resultado.Exito = false;
                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No se encontró el pago: " + pag["Serie"].ToString() + " " + pag["Folio"].ToString() + "en Comercial."), "Sincronizaciones.Documentos.EliminarAbonoPago");
                            resultado.Info.Mensaje = "No se encontró el pago: " + pag["Serie"].ToString() + " " + pag["Folio"].ToString() + " en Comercial.";
                        }
                    }
                }
                else
                {
                    // No local payment matched IdPago, so no operation entry is written and the
                    // connector is never contacted.
                    resultado.Exito = false;
                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No se encontró el pago con id: "+IdPago.ToString()+"."), "Sincronizaciones.Documentos.EliminarAbonoPago");
                    resultado.Info.Mensaje = "No se encontró el pago con id: " + IdPago.ToString() + ".";
                }
            }
            catch (ArgumentNullException)
            {
                resultado.Exito = false;
                resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged with the full exception text, and no user message
                // is set.
                resultado.Exito = false;
                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(ex.ToString()), "Sincronizaciones.Documentos.EliminarAbonoPago");
            }

            return resultado;
        }
        /// <summary>
        /// Sets or clears the "sending" flag on a document header. Any type that is not listed
        /// falls through to orders, which covers orders and sales. A null token or any other
        /// exception is caught and logged, and the method returns false. A failed helper returns
        /// its own false.
        /// </summary>
        public static bool MarcarDocumentoEnviando(EToken Token, ESesion Sesion, int IdDocumentoDramelin, ETipoDocumentoPOS TipoDocumentoDramelin, bool Enviando)
        {
            bool Exito = true;
            try
            {
                if (Token == null)
                    throw new ArgumentNullException("Token");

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
                        // Inventory counts use a helper that takes the token and session instead
                        // of licence and user ids.
                        Exito = LNInventariosTotales.MarcarEnviando(Token, Sesion, IdDocumentoDramelin, Enviando);
                        break;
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
        /// <summary>
        /// Per-line counterpart of MarcarDocumentoEnviando that sets or clears the sending flag on
        /// one line. The Pago case writes nothing and returns true. Any type without its own case,
        /// such as Pedido or Venta, goes to the order-line helper. Exceptions, including the one
        /// for a null token, are logged and give false.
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
                    case ETipoDocumentoPOS.Pago:
                        break;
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
        /// <summary>
        /// Records that a document reached the external system and stores the id it received there.
        /// Transfers and inventory counts keep separate ids for their entry and exit documents,
        /// chosen by EsEntrada. Payments stop after their own helper, and all other types then
        /// write an extra-document record.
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
                        if(DocumentoComercial.EsEntrada)
                        {
                            // For transfers the sent mark is set first, and the remote id is
                            // stored only if that mark succeeded. A false from the mark skips the
                            // second call and is what the method returns.
                            Exito = TransferenciasGlobales.MarcarTransferenciaGlobalEnviadaACONTPAQEntrada(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);

                            if(Exito)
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
                        // Inventory counts have no separate sent mark here, so storing the entry
                        // or exit id is the only write.
                        if(DocumentoComercial.EsEntrada)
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
                        // Orders and sales share one routine. The last argument tells it
                        // whether the document is an order (Pedido).
                        Exito = LNPedido.MarcarComoEnviadoCONTPAQ(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, IdDocumentoCONTPAQ, (DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Pedido)).Exito;
                        break;
                }

                // Payments skip the extra-document record. Every other type, including the default
                // branch, writes one keyed by IdDocumentoDramelin, the external id, the company of
                // the warehouse and the numeric document type.
                if (DocumentoComercial.TipoDocumentoDramelin != ETipoDocumentoPOS.Pago)
                {
                    // IdentificadorExterno1 is the second non-empty segment of TextoExtra3 split
                    // on the |--| delimiter, so for A|--|B it is B. With fewer than two non-empty
                    // segments, for example |--|B which leaves only B, indexing [1] throws and the
                    // catch below logs it.
                    EDocumentoExtra DocumentoExtra = new EDocumentoExtra
                    {
                        IdDocumento = DocumentoComercial.IdDocumentoDramelin,
                        IdDocumentoComercialPremium = IdDocumentoCONTPAQ,
                        IdEmpresa = DocumentoComercial.Almacen.Empresa.IdEmpresa,
                        IdentificadorExterno1 = DocumentoComercial.TextoExtra3.Split(new string[] { "|--|" }, StringSplitOptions.RemoveEmptyEntries)[1],
                        IdTipoDocumento = (int)DocumentoComercial.TipoDocumentoDramelin
                    };

                    LNDocumentos.ActualizarDocumentoExtra(Token, Sesion, DocumentoExtra);
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.MarcarComoEnviadoCONTPAQ");
            }
            return Exito;
        }
        /// <summary>
        /// Decides whether a line may be processed, returning true when the per-type check does not
        /// flag it. Each helper's result is negated, so a helper returning true makes this method
        /// return false. Pago, NotaCredito and any type without a case leave the initial true.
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
                    // Pedido and Venta share the order-line path.
                    case ETipoDocumentoPOS.Pedido:
                    case ETipoDocumentoPOS.Venta:
                        {
                            EDetallePedido Detalle = LNDetallePedido.ObtenerDetallePedidoPorIdDetalle(Token, Sesion, IdMovimientoDramelin);
                            // Orders and sales load the line first and then pass the entity.
                            // The other types pass only the id to their helper.
                            Exito = !LNDetallePedido.ValidarDetalleConPromocion(Token, Sesion, Detalle);
                            break;
                        }
                    case ETipoDocumentoPOS.Cotizacion:
                        {
                            Exito = !LNDetalleCotizacion.ValidarDetalleConPromocion(Token, Sesion, IdMovimientoDramelin);
                            break;
                        }
                    case ETipoDocumentoPOS.TransferenciaGlobal:
                        {
                            Exito = !LNDetalleTransferenciaGlobal.ValidarDetalleConPromocion(Token, Sesion, IdMovimientoDramelin);
                            break;
                        }
                    case ETipoDocumentoPOS.Devolucion:
                        {
                            Exito = !LNDetalleDevolucion.ValidarDetalleConPromocion(Token, Sesion, IdMovimientoDramelin);
                            break;
                        }
                    case ETipoDocumentoPOS.InventarioTotal:
                        {
                            EDetalleInventarioTotal Detalle = LNDetallesInventariosTotales.ObtenerPorIdDetalle(Token, Sesion, IdMovimientoDramelin);
                            // Inventory lines are judged by stock control instead of a helper. Any
                            // of the Lotes, Series, Pedimentos or NumeroMAT flags gives false. For
                            // example, a value of Lotes|Series gives false, and a value with none
                            // of the four gives true.
                            Exito = !(Detalle.ControlExistencia.HasFlag(EControlExistencia.Lotes)
                                    || Detalle.ControlExistencia.HasFlag(EControlExistencia.Series)
                                    || Detalle.ControlExistencia.HasFlag(EControlExistencia.Pedimentos)
                                    || Detalle.ControlExistencia.HasFlag(EControlExistencia.NumeroMAT));
                            break;
                        }
                    case ETipoDocumentoPOS.Pago:
                        {
                            break;
                        }
                    case ETipoDocumentoPOS.NotaCredito:
                        {
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ValidarDetalleConPromocion");
            }

            return Exito;
        }
        /// <summary>
        /// Stores the id the external system gave one line, routed by the type argument rather than
        /// by anything on MovimientoComercial. Transfer and inventory lines keep separate entry and
        /// exit ids selected by EsEntrada. Pago, NotaCredito and types without a case write nothing
        /// and return true.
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
                        {
                            // Orders and sales share the order-line helper, keyed by the line's
                            // local id.
                            Exito = LNDetallePedido.ActualizarIdDetalleDocumentoCONTPAQ(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        }
                    case ETipoDocumentoPOS.Cotizacion:
                        {
                            Exito = LNDetalleCotizacion.ActualizarIdDetalleDocumentoCONTPAQ(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        }
                    case ETipoDocumentoPOS.TransferenciaGlobal:
                        {
                            if(MovimientoComercial.EsEntrada)
                                Exito = LNDetalleTransferenciaGlobal.ActualizarIdDetalleDocumentoCONTPAQEntrada(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            else
                                Exito = LNDetalleTransferenciaGlobal.ActualizarIdDetalleDocumentoCONTPAQSalida(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        }
                    case ETipoDocumentoPOS.InventarioTotal:
                        {
                            // Inventory lines use the detail helper's entry or exit update,
                            // mirroring the header update in MarcarComoEnviadoCONTPAQ.
                            if (MovimientoComercial.EsEntrada)
                                Exito = LNDetallesInventariosTotales.ActualizarCONTPAQEntrada(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            else
                                Exito = LNDetallesInventariosTotales.ActualizarCONTPAQSalida(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        }
                    case ETipoDocumentoPOS.Devolucion:
                        {
                            Exito = LNDetalleDevolucion.ActualizarIdDetalleDocumentoCONTPAQ(Token, Sesion, MovimientoComercial.IdMovimientoDramelin, IdDetalleDocumentoCONTPAQ);
                            break;
                        }
                    case ETipoDocumentoPOS.Pago:
                        {
                            break;
                        }
                    case ETipoDocumentoPOS.NotaCredito:
                        {
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ActualizarIdDetalleDocumentoCONTPAQ");
            }

            return Exito;
        }
    }
}

/*
 * Resends documents that were already pushed to the remote accounting system through the
 * IdeaTransferContPAQi connector, and sends payments to it. Reenviar checks the connector, then,
 * for sales, orders, payments and global transfers, deletes the remote copy, clears the local sent
 * mark, reloads the local record and sends it again. ReenviarMultiple runs Reenviar over a list
 * using one shared company lookup and reports counts and messages through a Progreso object.
 * EnviarPago creates a payment document remotely, records the new remote id locally, then applies
 * the payment against the remaining balance of the related order's remote document. Each method
 * wraps its work in a try/catch that logs to the error log instead of letting the exception
 * escape, and each step runs only after the step before it succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using IdeaTransferContPAQi;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static partial class Documentos
    {

        public static partial class Comercial {
            /// <summary>
            /// Returns the result of the last step reached. The starting value is a failure with an
            /// empty message, and each successful step replaces it with the result of the next
            /// call. For example, for a sale that was already sent, the value becomes Eliminar's
            /// result, then Enviar's result once the local mark is cleared. Compra, or any type
            /// without a case, leaves the starting failure in place with no message. EmpresaDoc is
            /// not null-checked here and goes straight to the connection check.
            /// </summary>
            public static EResultado Reenviar(EToken Token, ESesion Sesion, EEmpresa EmpresaDoc, EDocumentoComercial Documento)
            {
                // Failure is the default, so any branch that returns early or only logs an error
                // reports Exito false without setting it.
                EResultado Resultado = new EResultado();
                Resultado.Exito = false;
                Resultado.Info.Mensaje = "";
                try
                {
                    // These checks throw instead of returning so that the ArgumentNullException
                    // handler below turns them into the "session lost" message. The conditional
                    // names the first null argument, checked in the order Token, Sesion,
                    // Documento.
                    if (Token == null || Sesion == null || Documento == null)
                    {
                        throw new ArgumentNullException(Token == null ? "Token" : Sesion == null ? "Sesion" : "Documento");
                    }
                    // The license returned through the out parameter is the connection that every
                    // Eliminar call below uses.
                    EResultadoConector resPruebaConexion = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaDoc, out LicenciaIdeaTransfer licConexion, 0, 11);
                    // The work continues only when the connector answered and no minimum-version
                    // message came back. A non-empty version message takes precedence in the
                    // else-if even when Exito is true.
                    if (resPruebaConexion.Exito && string.IsNullOrEmpty(resPruebaConexion.MensajeVersionMinima))
                    {
                        switch (Documento.TipoDocumentoDramelin)
                        {
                            // Sales and orders share one path. The flag passed when the local mark
                            // is cleared is true only for Pedido.
                            case ETipoDocumentoPOS.Venta:
                            case ETipoDocumentoPOS.Pedido:
                                if (Documento.EnviadoACONTPAQ)
                                {
                                    // The remote delete uses Documento.IdDocumento, while the
                                    // local unmark and reload below use IdDocumentoDramelin.
                                    Resultado = Eliminar(Token, Sesion, Documento.IdDocumento, licConexion);
                                    if (Resultado.Exito)
                                    {
                                        // The local sent mark is cleared only after the remote
                                        // delete succeeded, so a failed delete leaves the local
                                        // record still marked as sent.
                                        if (LNPedido.DesmarcarPedidoComoEnviadoComercial(Token, Sesion, Documento.IdDocumentoDramelin, Documento.TipoDocumentoDramelin == ETipoDocumentoPOS.Pedido))
                                        {
                                            EPedido pedidoAEnviar = LNPedido.ObtenerPedido(Token, Sesion, Documento.IdDocumentoDramelin);
                                            // Enviar's result becomes the method's result, so a
                                            // resend that fails after a successful delete and
                                            // unmark is reported as a failure.
                                            Resultado = Enviar(Token, Sesion, pedidoAEnviar, "", 0, EAfectadoInventario.EfectoContrario);
                                        }
                                        else
                                        {
                                            // Resultado still holds Eliminar's successful result
                                            // at this point, so Exito has to be forced to false
                                            // before logging.
                                            Resultado.Exito = false;
                                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al desmarcar el documento {0} {1} como enviado a Comercial.",
                                                Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                        }
                                    }
                                    else
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al eliminar el documento {0} {1} en Comercial.",
                                                Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                }
                                else
                                {
                                    // Exito is already false from the starting value. Only the
                                    // user message and the log entry are added.
                                    Resultado.Info.Mensaje = "No fue posible reenviar el documento debido a que no se ha enviado previamente a Comercial, para mas información revisar la bitácora de errores.";
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("No fue posible reenviar el documento {0} {1} debido a que no se ha enviado previamente a Comercial.",
                                        Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                }
                                break;
                            // A payment is undone in three steps. First its application against
                            // the order is removed, then the payment document itself is deleted,
                            // and only after both does the local mark get cleared.
                            case ETipoDocumentoPOS.Pago:
                                if (Documento.EnviadoACONTPAQ)
                                {
                                    // EliminarAbonoPago receives the local id
                                    // (IdDocumentoDramelin). The document delete that follows
                                    // receives the remote-side IdDocumento.
                                    Resultado = EliminarAbonoPago(Token, Sesion, Documento.IdDocumentoDramelin);
                                    if (Resultado.Exito)
                                    {
                                        Resultado = Eliminar(Token, Sesion, Documento.IdDocumento, licConexion);
                                        if (Resultado.Exito)
                                        {
                                            if (LNPagos.DesmarcarPagoComoEnviadoComercial(Token, Sesion, Documento.IdDocumentoDramelin))
                                            {
                                                // The payment is reloaded through the loader meant
                                                // for sending, and that object goes to EnviarPago.
                                                // EnviarPago creates the document again and also
                                                // reapplies it against the order's balance.
                                                EPago pagoAEnviar = LNPagos.ObtenerPagoParaEnvioComercial(Token, Sesion, Documento.IdDocumentoDramelin);
                                                Resultado = EnviarPago(Token, Sesion, pagoAEnviar);
                                            }
                                            else
                                            {
                                                // Both deletes succeeded, so Resultado would
                                                // otherwise still show success even though the
                                                // unmark failed.
                                                Resultado.Exito = false;
                                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al desmarcar el documento {0} {1} como enviado a Comercial.",
                                                    Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                            }
                                        }
                                        else
                                        {
                                            Resultado.Exito = false;
                                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al eliminar el documento {0} {1} en Comercial.",
                                                Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                        }
                                    }
                                    else
                                    {
                                        // Resultado holds the failed result from removing the
                                        // application. The payment document is left untouched
                                        // because the delete is never reached.
                                        Resultado.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al eliminar el abono del pago {0} {1} en Comercial.",
                                            Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                    }
                                }
                                else
                                {
                                    Resultado.Info.Mensaje = "No fue posible reenviar el documento debido a que no se ha enviado previamente a Comercial, para mas información revisar la bitácora de errores.";
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("No fue posible reenviar el documento {0} {1} debido a que no se ha enviado previamente a Comercial.",
                                        Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                }
                                break;
                            case ETipoDocumentoPOS.TransferenciaGlobal:
                                // Either transfer direction qualifies, so in practice this test
                                // passes whenever EnviadoACONTPAQ is true.
                                if ((Documento.EnviadoACONTPAQ && !Documento.EsEntrada) || (Documento.EnviadoACONTPAQ && Documento.EsEntrada))
                                {
                                    Resultado = Eliminar(Token, Sesion, Documento.IdDocumento, licConexion);
                                    if (Resultado.Exito)
                                    {
                                        // EsEntrada is passed so that the local mark cleared
                                        // matches the direction of the transfer that was deleted
                                        // remotely.
                                        if (LNTransferenciaGlobal.DesmarcarTransferenciaComoEnviadaComercial(Token, Sesion, Documento.IdDocumentoDramelin, Documento.EsEntrada))
                                        {
                                            ETransferenciaGlobal transferenciaAEnviar = LNTransferenciaGlobal.ObtenerTransferenciaGlobal(Token, Sesion, Documento.IdDocumentoDramelin);
                                            // The freshly loaded transfer takes its direction from
                                            // the incoming document, so the resend goes in the
                                            // same direction as the copy that was deleted.
                                            transferenciaAEnviar.EsEntrada = Documento.EsEntrada;
                                            Resultado = Enviar(Token, Sesion, transferenciaAEnviar, "", 0, EAfectadoInventario.EfectoContrario);
                                        }
                                        else
                                        {
                                            Resultado.Exito = false;
                                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al desmarcar el documento {0} {1} como enviado a Comercial.",
                                                Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                        }

                                    }
                                    else
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al eliminar el documento  {0} {1} en Comercial.",
                                                Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                }
                                else
                                {
                                    Resultado.Info.Mensaje = "No fue posible reenviar el documento debido a que no se ha enviado previamente a Comercial, para mas información revisar la bitácora de errores.";
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("No fue posible reenviar el documento  {0} {1} debido a que no se ha enviado previamente a Comercial.",
                                        Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                }
                                break;
                            // Purchases are not resent. The result stays at the starting failure
                            // with an empty message.
                            case ETipoDocumentoPOS.Compra:
                                break;
                        }
                    }
                    else if (!string.IsNullOrEmpty(resPruebaConexion.MensajeVersionMinima))
                    {
                        // The version message goes back to the caller as it is, and nothing is
                        // written to the error log.
                        Resultado.Info.Mensaje = resPruebaConexion.MensajeVersionMinima;
                        Resultado.Exito = false;
                    }
                    else
                    {
                        // For other connector failures, the connector's test message is logged,
                        // and Info.Mensaje stays empty for the caller.
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo reenviar el documento a comercial por problemas con el conector: " +
                            resPruebaConexion.MensajePruebaConexión), "Sincronizaciones.Documentos.Reenviar");
                        Resultado.Exito = false;
                    }
                }
                catch (ArgumentNullException)
                {
                    // Any ArgumentNullException raised inside the try lands here, not only the one
                    // from the null checks above. Only the message is set.
                    Resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
                }
                catch (Exception ex)
                {
                    // Any other exception is logged, and the method returns Resultado with
                    // whatever value it held when the exception was thrown.
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.Cancelar");
                }

                return Resultado;
            }

            /// <summary>
            /// Resends each document in list order and returns nothing. The outcome is reported
            /// only through ReportarProgreso, which gets its counters, message strings and progress
            /// steps updated. A null or empty list produces a single finished step, and the
            /// counters are not touched.
            /// </summary>
            public static void ReenviarMultiple(EToken Token, ESesion Sesion, List<EDocumentoComercial> lstDocumentos,
                Progreso ReportarProgreso)
            {
                try
                {
                    // ReportarProgreso is required because every branch writes to it. The thrown
                    // exception goes to the general catch, not to a dedicated handler.
                    if (Token == null || Sesion == null || ReportarProgreso == null)
                    {
                        throw new ArgumentNullException(Token == null ? "token" : Sesion == null ? "Sesión" : "ReportarProgreso");
                    }

                    if (lstDocumentos != null && lstDocumentos.Count > 0)
                    {
                        // The total is set before the loop so that every "Avance" message can show
                        // a processed/total pair.
                        ReportarProgreso.TotalRegistros = lstDocumentos.Count;
                        int totDoc = 0;
                        // The company is looked up once, from the session's IdEmpresa, and shared
                        // by all documents. The documents' own companies are not consulted.
                        EEmpresa empresaDoc = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                        foreach (EDocumentoComercial dp in lstDocumentos)
                        {
                            // Reenviar reports failures through its result, so a document that
                            // fails is counted and the loop moves on to the next one.
                            EResultado real = Reenviar(Token, Sesion, empresaDoc, dp);
                            if (real.Exito)
                            {
                                totDoc++;
                                ReportarProgreso.RegistrosExito++;
                                // This step is added before RegistrosProcesados is incremented, so
                                // it shows the previous count. With three documents and a first
                                // success, the steps read "Avance: 0/3", then "Avance: 1/3" from
                                // the step that follows the if/else.
                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Documentos.", EEstatusProgreso.Progreso));
                            }
                            else
                            {
                                ReportarProgreso.RegistrosError++;
                                // Errors build up in one string. Each entry starts with "Error|",
                                // carries Reenviar's message and ends with "||", which is the
                                // separator used between entries.
                                ReportarProgreso.BitacoraError += string.Format("Error| Error al reenviar el documento: {0} {1}:", dp.SerieDocumento, dp.FolioDocumento) + real.Info.Mensaje + " puede revisar la Bitácora de Errores para más información ||";
                            }
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Documentos.", EEstatusProgreso.Progreso));
                        }
                        // totDoc counts only the successes from this call, while RegistrosExito
                        // keeps whatever value the Progreso object already had.
                        ReportarProgreso.BitacoraExito += "Exito| Se reenviaron: " + totDoc + " Documento(s) ||";
                        ReportarProgreso.Add(new PasoProgreso("Documentos procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                    }
                    else
                    {
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron documentos para reenviar", EEstatusProgreso.Terminado));
                    }
                }
                catch (Exception ex)
                {
                    // The null check is needed because the exception that led here may be the one
                    // raised for a missing ReportarProgreso.
                    if (ReportarProgreso != null)
                        ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al reenviar los documentos, puede revisar la Bitácora de Errores para más información.", EEstatusProgreso.Terminado));
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ReenviarMultiple.cs");

                }
            }

            /// <summary>
            /// Starts from success, unlike Reenviar. A payment that is already sent, or already
            /// marked as being sent, therefore returns Exito true with an empty message and does
            /// nothing. Otherwise, it validates the connector, sets the sending mark, creates the
            /// payment remotely, records the new remote id, then applies the amount against the
            /// related order's remote balance. The sending mark is cleared in a finally block.
            /// </summary>
            public static EResultado EnviarPago(EToken Token, ESesion Sesion, IDocumentoComercial Documento)
            {
                EResultado Resultado = new EResultado();
                Resultado.Info.Mensaje = "";
                Resultado.Exito = true;
                try
                {
                    // Both null checks throw so that the ArgumentNullException handler returns the
                    // "session lost" message with Exito false.
                    if (Token == null || Sesion == null)
                    {
                        throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                    }

                    if (Documento == null)
                    {
                        throw new ArgumentNullException("Documento");
                    }

                    // The payment is wrapped with EfectoContrario, and every field read below
                    // comes from this wrapper.
                    EDocumentoComercial docComercial = new EDocumentoComercial(Documento, EAfectadoInventario.EfectoContrario);

                    // An operation log entry is opened here. Its end time is set only when
                    // execution reaches the update after the send block without throwing.
                    EBitacoraOperacion eBitacoraOperacion = LNBitacoras.AgregarBitacoraOperacionRetEntidad(Token, Sesion, ETipoBitacoraOperacion.Operación, "Sincronizaciones.EnviarPago", "Pago: " + docComercial.SerieDocumento + docComercial.FolioDocumento);
                    // The company comes from the document's warehouse, not from the session.
                    EEmpresa empDoc = LNEmpresa.ObtenerEmpresa(Token, Sesion, docComercial.Almacen.Empresa.IdEmpresa);
                    // The Enviando check, together with the mark set inside this block, keeps a
                    // payment that is already being sent from starting a second send.
                    if (!docComercial.EnviadoACONTPAQ && !docComercial.Enviando)
                    {
                        bool EnviarADocumento = true;

                        // The license returned here is the connection used for every query and
                        // connector call below.
                        EResultadoConector resPruebaConexion = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empDoc, out LicenciaIdeaTransfer licConexion, 0, 18);
                        if (!resPruebaConexion.Exito || !string.IsNullOrEmpty(resPruebaConexion.MensajeVersionMinima))
                        {
                            EnviarADocumento = false;
                            if (!string.IsNullOrEmpty(resPruebaConexion.MensajeVersionMinima))
                            {
                                Resultado.Info.Mensaje = resPruebaConexion.MensajeVersionMinima;
                                Resultado.Exito = false;
                            }
                            else
                            {
                                LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo enviar a comercial el pago " + docComercial.SerieDocumento + " " + docComercial.FolioDocumento + " por problemas con el conector: " +
                                    resPruebaConexion.MensajePruebaConexión), "Sincronizaciones.Documentos.EnviarAComercial");
                                Resultado.Exito = false;
                            }

                        }
                        if (EnviarADocumento)
                        {
                            // The sending mark is set just before the connector work, and the
                            // finally block below clears it on every exit from the try, including
                            // exceptions.
                            MarcarDocumentoEnviando(Token, Sesion, docComercial.IdDocumentoDramelin, docComercial.TipoDocumentoDramelin, true);
                            try
                            {
                            string strCodConceptoDoctoCaja = "";
                            string strSerieDocumento = "";
                            string strFolio = "";
                            ECliente cliente = LNCliente.ObtenerCliente(Token, Sesion, docComercial.IdClienteProveedor);
                            EAlmacen almacen = LNAlmacen.ObtenerAlmacen(Token, Sesion, docComercial.Almacen.IdAlmacen);
                            strSerieDocumento = docComercial.SerieDocumento;
                            strFolio = docComercial.FolioDocumento.ToString();
                            // The cash register's concept code is what the connector calls
                            // receive. Its numeric id is used only to find the created document
                            // afterwards.
                            strCodConceptoDoctoCaja = docComercial.Caja.CodigoConceptoDoctoPagoCONTPAQ;
                            int idConceptoDet = docComercial.Caja.IdConceptoDoctoPagoCONTPAQ;

                            // With no concept code on the register, nothing is sent. For payments
                            // and sales, the message names the register; for any other type it
                            // names the configuration.
                            if (strCodConceptoDoctoCaja == "")
                            {
                                Resultado.Info.Mensaje = "No se encontró un registro de concepto de documento en CONTPAQi Comercial que este asociado a la " + ((docComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Venta || docComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Venta || docComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Pago) ? "Caja" : "Configuración") + " del documento.";
                                Resultado.Exito = false;
                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(Resultado.Info.Mensaje.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                            }
                            else
                            {
                                // The first row's IdReferencia identifies the order this payment
                                // belongs to. An empty table makes Rows[0] throw, and the outer
                                // catch then returns a failure, with the finally still clearing
                                // the sending mark.
                                DataTable dtPago = Pagos.ObtenerPago(Token.IdLicencia, Token.IdUsuario, docComercial.IdDocumentoDramelin);
                                EPedido pedidoAsociado = LNPedido.ObtenerPedido(Token, Sesion, Convert.ToInt32(dtPago.Rows[0]["IdReferencia"]));

                                // The balance of the order's remote document serves two purposes
                                // below: it refuses orders that are already fully paid, and it
                                // caps the amount applied.
                                decimal saldo = ObtenerSaldoDocumento(Token, Sesion, licConexion, pedidoAsociado.IdDocumentoCONTPAQ);
                                // The order must already exist remotely, which means its remote id
                                // must be greater than zero.
                                if (pedidoAsociado.IdDocumentoCONTPAQ > 0)
                                {
                                    if (saldo > 0)
                                    {
                                        string strCirPedido = ""; string strSerPedido = "";int intCcodDPedido = 0; int intIdDocPDet = 0;
                                        // The order's remote series, folio, concept code and
                                        // CIDDOCUMENTODE are read through a parameterized query.
                                        // The LEFT JOIN keeps the row even when no concept
                                        // matches.
                                        DataTable dtPedido = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(licConexion, @"SELECT adc.CSERIEDOCUMENTO, adc.CFOLIO, adcc.CCODIGOCONCEPTO, adc.CIDDOCUMENTODE 
                                                                                                                                                        FROM admDocumentos adc
                                                                                                                                                        LEFT JOIN admConceptos adcc ON adc.CIDCONCEPTODOCUMENTO = adcc.CIDCONCEPTODOCUMENTO
                                                                                                                                                        WHERE CIDDOCUMENTO = @CIDDOCUMENTO ",
                                                                                                                                            new IdeaTransferContPAQi.Query.Parametro("@CIDDOCUMENTO", SqlDbType.Int, pedidoAsociado.IdDocumentoCONTPAQ));
                                        // The connector signals a failed query with a table named
                                        // "Error". When no row is read, the four variables keep ""
                                        // and 0, so the CIDDOCUMENTODE test below sends the
                                        // payment to the rejection branch.
                                        if (dtPedido != null && dtPedido.TableName != "Error" && dtPedido.Rows.Count > 0)
                                        {
                                            strCirPedido = dtPedido.Rows[0]["CCODIGOCONCEPTO"].ToString();
                                            strSerPedido = dtPedido.Rows[0]["CSERIEDOCUMENTO"].ToString();
                                            intCcodDPedido = Convert.ToInt32(dtPedido.Rows[0]["CFOLIO"]);
                                            intIdDocPDet = Convert.ToInt32(dtPedido.Rows[0]["CIDDOCUMENTODE"]);
                                        }

                                        // The payment is created only when the order's
                                        // CIDDOCUMENTODE equals 4. Any other value, including the
                                        // default 0, is rejected with the message about the
                                        // concept.
                                        if (intIdDocPDet == 4)
                                        {
                                            string CodigoClienteProveedor = cliente.IdClienteCONTPAQi.ToString();//Código o numero del cliente
                                            docComercial.Destinatario = docComercial.RazonSocial;

                                            string strCPSucursal = "";
                                            if (almacen != null && almacen.IdAlmacen > 0)
                                                strCPSucursal = almacen.CP;
                                            else
                                                strCPSucursal = "00000";

                                            int idUsoCFDPedido = 0;
                                            int idFormaPagoPedido = 0;

                                            // A sale with partial payment terms gets "PPD", and
                                            // any other sale gets "PUE".
                                            docComercial.MetodoPago = (pedidoAsociado.ModalidadPago == ModalidadPago.CREDITO ? "PPD" : "PUE");

                                            // The encrypted string is built from ids, amounts,
                                            // series, folio and type, then stripped of / | & . '
                                            // and #, then appended after "|--|". The Replace calls
                                            // apply only to the encrypted part, so the "|--|"
                                            // separator keeps its pipes. The whole value is then
                                            // passed to Utilerias.Truncate with 50, so a long
                                            // existing TextoExtra3 leaves less room for the
                                            // encrypted part.
                                            docComercial.TextoExtra3 = Utilerias.Truncate(docComercial.TextoExtra3 + "|--|" + LNSeguridad.Cifrar(Token, Sesion, docComercial.IdDocumento.ToString()
                                                + docComercial.IdDocumentoDramelin.ToString()
                                                + docComercial.IdConceptoDocumento.ToString()
                                                + docComercial.Neto.ToString()
                                                + docComercial.Total.ToString()
                                                + docComercial.SerieDocumento
                                                + docComercial.FolioDocumento.ToString()
                                                + docComercial.TipoDocumentoDramelin.ToString()
                                                )
                                            .Replace("/", "")
                                            .Replace("|", "")
                                            .Replace("&", "")
                                            .Replace(".", "")
                                            .Replace("'", "")
                                            .Replace("#", ""), 50);

                                            // The code treats a return value of 0 as success. The
                                            // folio is cast to int for this call.
                                            int resCOMM = IdeaTransferContPAQi.Documentos.AgregaPago(licConexion, (int)docComercial.FolioDocumento,
                                                                                docComercial.IdMoneda,
                                                                                docComercial.TipoCambio,
                                                                                docComercial.Total,
                                                                                strCodConceptoDoctoCaja,
                                                                                docComercial.SerieDocumento,
                                                                                docComercial.Fecha,
                                                                                cliente.NumeroCliente,
                                                                                docComercial.Referencia,
                                                                                docComercial.MetodoPago,
                                                                                docComercial.TextoExtra1,
                                                                                docComercial.TextoExtra2,
                                                                                docComercial.TextoExtra3,
                                                                                docComercial.Observaciones,
                                                                                idUsoCFDPedido,
                                                                                idFormaPagoPedido,
                                                                                60000);
                                            if (resCOMM == 0)
                                            {
                                                int idDocumento = 0;
                                                // The created document's remote id is found by
                                                // series, folio and the register's concept id. If no
                                                // row is found, idDocumento stays 0 and is still
                                                // used to mark the payment as sent.
                                                DataTable dtDocCOMM = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(licConexion, @"SELECT CIDDOCUMENTO FROM admDocumentos 
                                                                                                                             WHERE CSERIEDOCUMENTO = @CSERIEDOCUMENTO AND CFOLIO = @CFOLIO AND CIDCONCEPTODOCUMENTO = @CIDCONCEPTODOCUMENTO ",
                                                                                                              new IdeaTransferContPAQi.Query.Parametro("@CSERIEDOCUMENTO", SqlDbType.NVarChar, docComercial.SerieDocumento),
                                                                                                              new IdeaTransferContPAQi.Query.Parametro("@CFOLIO", SqlDbType.Int, docComercial.FolioDocumento),
                                                                                                               new IdeaTransferContPAQi.Query.Parametro("@CIDCONCEPTODOCUMENTO", SqlDbType.Int, idConceptoDet));
                                                if (dtDocCOMM != null && dtDocCOMM.TableName != "Error" && dtDocCOMM.Rows.Count > 0)
                                                {
                                                    idDocumento = Convert.ToInt32(dtDocCOMM.Rows[0]["CIDDOCUMENTO"]);
                                                }

                                                // The payment is marked as sent before the balance
                                                // is applied. If marking fails, the amount is not
                                                // applied, and the method returns Exito true with an
                                                // explanatory message.
                                                if (MarcarComoEnviadoCONTPAQ(Token, Sesion, docComercial, idDocumento))
                                                {
                                                    // A zero exchange rate counts as 1. The amount is
                                                    // capped so that, once converted, it never exceeds
                                                    // the balance. For example, a Total of 500 at a rate
                                                    // of 20 against a balance of 8000: 500 × 20 = 10000
                                                    // > 8000, so Total becomes 8000 / 20 = 400.
                                                    double tipoC = (docComercial.TipoCambio == 0 ? 1 : docComercial.TipoCambio);
                                                    if (docComercial.Total * tipoC > (double)saldo)
                                                        docComercial.Total = (double)saldo / tipoC;
                                                    // The capped Total is applied from the payment
                                                    // (register concept, series, folio) to the order
                                                    // (its concept code, series, folio). A nonzero
                                                    // return is treated as failure.
                                                    int resSaldo = IdeaTransferContPAQi.Documentos.SaldaDocumento(licConexion,
                                                        licConexion.BaseDatos,
                                                                             strCirPedido,
                                                                             strSerPedido,
                                                                             intCcodDPedido,
                                                        strCodConceptoDoctoCaja,
                                                                             strSerieDocumento,
                                                                             (int)docComercial.FolioDocumento,
                                                                             docComercial.Total,
                                                                             docComercial.IdMoneda,
                                                                             docComercial.Fecha,
                                                                             60000);

                                                    // At this point the payment document exists remotely
                                                    // and is already marked as sent. Only its
                                                    // application against the order failed.
                                                    if (resSaldo != 0)
                                                    {
                                                        Resultado.Exito = false;
                                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al agregar el abono del pago " + strSerieDocumento + strFolio + " respuesta conector = " + resSaldo.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                                                        Resultado.Info.Mensaje = "Ocurrió un error al agregar el abono del pago " + strSerieDocumento + strFolio;
                                                    }
                                                }
                                                else
                                                {
                                                    // Exito stays true here because the payment was
                                                    // created. Only the message reports that the local
                                                    // mark failed.
                                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("El documento se envió a Comercial correctamente, pero no se logró marcar como enviado."), "Sincronizaciones.Documentos.EnviarAComercial");
                                                    Resultado.Info.Mensaje = "El documento se envió a Comercial correctamente, pero no se logró marcar como enviado.";
                                                }
                                            }
                                            else
                                            {
                                                // The connector's numeric return code is logged so
                                                // that the failure can be traced, and the user sees
                                                // a shorter message.
                                                Resultado.Exito = false;
                                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al enviar el documento " + strSerieDocumento + strFolio + " respuesta conector = " + resCOMM.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                                                Resultado.Info.Mensaje = "Ocurrió un error al enviar el documento " + strSerieDocumento + strFolio;
                                            }
                                        }
                                        else
                                        {
                                            // The order's remote document exists, but its
                                            // CIDDOCUMENTODE is not 4, so no payment is created.
                                            Resultado.Exito = false;
                                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No es posible enviar el pago " + strSerieDocumento + strFolio + " porque la venta asociada " + pedidoAsociado.Serie + pedidoAsociado.Folio + " no se envió con concepto de factura a Comercial."), "Sincronizaciones.Documentos.EnviarAComercial");
                                            Resultado.Info.Mensaje = "No es posible enviar el pago " + strSerieDocumento + strFolio;
                                        }
                                    }

                                    else {
                                        // A balance of zero or below means there is nothing left
                                        // to pay on the order, so the payment is refused.
                                        Resultado.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No es posible enviar el pago " + strSerieDocumento + strFolio + " porque la venta asociada " + pedidoAsociado.Serie + pedidoAsociado.Folio + " ya esta saldada en Comercial."), "Sincronizaciones.Documentos.EnviarAComercial");
                                        Resultado.Info.Mensaje = "No es posible enviar el pago " + strSerieDocumento + strFolio;
                                    }
                                }
                                else
                                {
                                    // The related order has no remote id, so there is no document
                                    // the payment could be applied to.
                                    Resultado.Exito = false;
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No es posible enviar el pago " + strSerieDocumento + strFolio + " porque la venta asociada " + pedidoAsociado.Serie + pedidoAsociado.Folio + " no se ha enviado Comercial."), "Sincronizaciones.Documentos.EnviarAComercial");
                                    Resultado.Info.Mensaje = "No es posible enviar el pago " + strSerieDocumento + strFolio;
                                }


                            }
                            }
                            finally
                            {
                                // The flag is cleared when the block ends, whether it completed or threw.
                                MarcarDocumentoEnviando(Token, Sesion, docComercial.IdDocumentoDramelin, docComercial.TipoDocumentoDramelin, false);
                            }
                        }
                    }

                    // Closes the operation log entry opened earlier by recording its end time.
                    LNBitacoras.ActualizarFechaHoraFinBitacora(Token, Sesion, eBitacoraOperacion);
                }
                catch (ArgumentNullException)
                {
                    // Covers both the null checks and any ArgumentNullException raised by the
                    // calls inside the try.
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
                }
                catch (Exception ex)
                {
                    Resultado.Exito = false;
                    // The exception's full text, including its stack trace, is wrapped in the
                    // message of a new ApplicationException before it is logged.
                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(ex.ToString()), "Sincronizaciones.Documentos.EnviarPago");
                }
                return Resultado;
            }
        }
    }
}

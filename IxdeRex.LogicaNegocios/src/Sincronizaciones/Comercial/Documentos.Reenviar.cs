/*
 * Resends documents already recorded in CONTPAQi Comercial and sends payment documents to it.
 * Reenviar validates the Transfer connector, deletes the Comercial copy, clears the local "sent"
 * mark and sends the reloaded document again; the order of those steps matters because each step
 * only runs when the one before it succeeded. ReenviarMultiple runs Reenviar over a list and
 * pushes progress through Sincronizacion.Asignar after every document. EnviarPago is used by the
 * payment branch of Reenviar: it creates the payment in Comercial and then applies it against the
 * linked sale's outstanding balance. Every method reports through an EResultado or the progress
 * object instead of throwing.
 */
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using IdeaTransferContPAQi;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public partial class Documentos : IDocumento
    {
        /// <summary>
        /// Resends one document and never throws: every exception is caught and logged, and the
        /// outcome is carried by the returned EResultado. The branch is picked by
        /// TipoDocumentoDramelin. Remote deletion uses Documento.IdDocumento, while the local
        /// unmarking and reloading use IdDocumentoDramelin. A type with no case in the switch falls
        /// through with the initial failed result and an empty message.
        /// </summary>
        public static EResultado Reenviar(EToken Token, ESesion Sesion, EEmpresa EmpresaDoc, EDocumentoComercial Documento)
        {
            // The result starts failed with an empty message, so any path that never reassigns
            // Res, such as an unhandled document type, reports failure.
            EResultado Res = new EResultado();
            Res.Exito = false;
            Res.Info.Mensaje = "";
            try
            {
                // EmpresaDoc is not checked here; it is only passed to the connector validation.
                // The thrown exception is caught below and turned into the lost-session message.
                if (!(Token != null && Sesion != null) || Documento == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Sesion == null ? "Sesion" : "Documento");
                EResultadoConector RConector;
                LicenciaIdeaTransfer Lic;
                // Lic is filled here and then passed to every Eliminar call in the switch, so this
                // validation has to run before any deletion.
                RConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaDoc, out Lic, 0, 1);
                // Work proceeds only when the connection succeeded and no minimum-version message
                // came back. When a version message is present, it is returned in the else-if
                // below whatever Exito says; otherwise the connection failure is only logged.
                if (RConector.Exito && string.IsNullOrEmpty(RConector.MensajeVersionMinima))
                {
                    switch (Documento.TipoDocumentoDramelin)
                    {
                        // Sales and orders share one path; the last argument of the unmark call is
                        // true only for Pedido.
                        case ETipoDocumentoPOS.Venta:
                        case ETipoDocumentoPOS.Pedido:
                            // Only documents already marked as sent can be resent; others get the
                            // user message and a log entry.
                            if(Documento.EnviadoACONTPAQ)
                            {
                                // Res now holds Eliminar's result, so when the deletion fails, its
                                // message and failed state are what the caller receives.
                                Res = Eliminar(Token, Sesion, Documento.IdDocumento, Lic);
                                if (Res.Exito)
                                {
                                    // The local mark is cleared only after the Comercial copy is
                                    // gone, so a failed deletion leaves the document still marked
                                    // as sent.
                                    if (LNPedido.DesmarcarPedidoComoEnviadoComercial(Token, Sesion, Documento.IdDocumentoDramelin, Documento.TipoDocumentoDramelin == ETipoDocumentoPOS.Pedido))
                                    {
                                        // Resetting the stamping log is best effort: any exception
                                        // is swallowed so the resend still goes ahead.
                                        try
                                        {
                                            EBitacoraTimbrado BitTimbrado = LNBitacoraTimbrado.Obtener(Token, Sesion, Documento.IdDocumentoDramelin, Documento.TipoDocumentoDramelin);
                                            // Only an entry that exists and has a positive id is
                                            // reset to "UUID not assigned"; a null entity or id 0
                                            // skips the call.
                                            if ((BitTimbrado?.IdBitacoraTimbrado ?? 0) > 0)
                                                LNBitacoraTimbrado.MarcarComoUUIDAsignado(Token, Sesion, BitTimbrado.IdBitacoraTimbrado, false);
                                        }
                                        catch
                                        {
                                        }
                                        // The order is read again after its mark is cleared, so
                                        // Enviar gets the current state rather than the caller's
                                        // snapshot.
                                        EPedido Ped = LNPedido.ObtenerPedido(Token, Sesion, Documento.IdDocumentoDramelin);
                                        // Resends always use EAfectadoInventario.Ninguno with 0 as the
                                        // fourth argument, for orders, transfers and counts alike.
                                        Res = Enviar(Token, Sesion, Ped, 0, EAfectadoInventario.Ninguno);
                                    }
                                    else
                                    {
                                        // Res still carries Eliminar's success at this point, so
                                        // Exito has to be forced back to false.
                                        Res.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al desmarcar el documento {0} {1} como enviado a Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                    }
                                }
                                else
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al eliminar el documento {0} {1} en Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                            }
                            else
                            {
                                // The short text goes back to the user, while the log entry names
                                // the series and folio.
                                Res.Info.Mensaje = "No fue posible reenviar el documento debido a que no se ha enviado previamente a Comercial, para mas información revisar la bitácora de errores.";
                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("No fue posible reenviar el documento {0} {1} debido a que no se ha enviado previamente a Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                            }
                                break;
                        // A payment is undone in a set order: first the applied credit is removed
                        // from the linked sale, then the payment document itself, then the local
                        // mark. Each failure stops the chain with Exito false and a log entry.
                        case ETipoDocumentoPOS.Pago:
                            if (Documento.EnviadoACONTPAQ)
                            {
                                Res = EliminarAbonoPago(Token, Sesion, Documento.IdDocumentoDramelin);
                                if(Res.Exito)
                                { 
                                    Res = Eliminar(Token, Sesion, Documento.IdDocumento, Lic);
                                    if (Res.Exito)
                                    {
                                        if (LNPagos.DesmarcarPagoComoEnviadoComercial(Token, Sesion, Documento.IdDocumentoDramelin))
                                        {
                                            // The reload comes after the unmark because EnviarPago
                                            // only sends when the document it builds is marked
                                            // neither as sent nor as sending; otherwise it returns
                                            // success without sending.
                                            EPago Abono = LNPagos.ObtenerPagoParaEnvioComercial(Token, Sesion, Documento.IdDocumentoDramelin);
                                            Res = EnviarPago(Token, Sesion, Abono);
                                        }
                                        else
                                        {
                                            Res.Exito = false;
                                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al desmarcar el documento {0} {1} como enviado a Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                        }
                                    }
                                    else
                                    {
                                        Res.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al eliminar el documento {0} {1} en Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                    }
                                }
                                else
                                {
                                    Res.Exito = false;
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al eliminar el abono del pago {0} {1} en Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                }
                            }
                            else
                            {
                                Res.Info.Mensaje = "No fue posible reenviar el documento debido a que no se ha enviado previamente a Comercial, para mas información revisar la bitácora de errores.";
                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("No fue posible reenviar el documento {0} {1} debido a que no se ha enviado previamente a Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                            }
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            // Either side of the test holds exactly when EnviadoACONTPAQ is true,
                            // whatever EsEntrada is. EsEntrada only decides which side of the
                            // transfer is unmarked and resent.
                            if ((Documento.EnviadoACONTPAQ && !Documento.EsEntrada) || (Documento.EnviadoACONTPAQ && Documento.EsEntrada))
                            {
                                Res = Eliminar(Token, Sesion, Documento.IdDocumento, Lic);
                                if (Res.Exito)
                                {
                                    if (LNTransferenciaGlobal.DesmarcarTransferenciaComoEnviadaComercial(Token, Sesion, Documento.IdDocumentoDramelin, Documento.EsEntrada))
                                    {
                                        ETransferenciaGlobal TransGlob = LNTransferenciaGlobal.ObtenerTransferenciaGlobal(Token, Sesion, Documento.IdDocumentoDramelin);
                                        // EsEntrada is copied onto the reloaded transfer so Enviar
                                        // resends the same side that was deleted and unmarked.
                                        TransGlob.EsEntrada = Documento.EsEntrada;
                                        Res = Enviar(Token, Sesion, TransGlob, 0, EAfectadoInventario.Ninguno);
                                    }
                                    else
                                    {
                                        Res.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al desmarcar el documento {0} {1} como enviado a Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                                    }
                                }
                                else
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al eliminar el documento  {0} {1} en Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                            }
                            else
                            {
                                Res.Info.Mensaje = "No fue posible reenviar el documento debido a que no se ha enviado previamente a Comercial, para mas información revisar la bitácora de errores.";
                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("No fue posible reenviar el documento  {0} {1} debido a que no se ha enviado previamente a Comercial.", Documento.SerieDocumento, Documento.FolioDocumento)), "Sincronizaciones.Documentos.Reenviar");
                            }
                            break;
                        case ETipoDocumentoPOS.InventarioTotal:
                            // This follows the same pattern as global transfers, except that the
                            // log messages identify the count by series and IdDocumentoDramelin
                            // rather than by folio.
                            if ((Documento.EnviadoACONTPAQ && !Documento.EsEntrada) || (Documento.EnviadoACONTPAQ && Documento.EsEntrada))
                            {
                                Res = Eliminar(Token, Sesion, Documento.IdDocumento, Lic);
                                if (Res.Exito)
                                {
                                    if (LNInventariosTotales.DesmarcarComoEnviadoComercial(Token, Sesion, Documento.IdDocumentoDramelin, Documento.EsEntrada))
                                    {
                                        EInventarioTotal InvTot = LNInventariosTotales.Obtener(Token, Sesion, Documento.IdDocumentoDramelin);
                                        // The reloaded count takes the caller's EsEntrada so that
                                        // the resend matches the side that was deleted.
                                        InvTot.EsEntrada = Documento.EsEntrada;
                                        Res = Enviar(Token, Sesion, InvTot, 0, EAfectadoInventario.Ninguno);
                                    }
                                    else
                                    {
                                        Res.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al desmarcar el documento {0} {1} como enviado a Comercial.", Documento.SerieDocumento, Documento.IdDocumentoDramelin)), "Sincronizaciones.Documentos.Reenviar");
                                    }
                                }
                                else
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("Ocurrió un error al eliminar el documento  {0} {1} en Comercial.", Documento.SerieDocumento, Documento.IdDocumentoDramelin)), "Sincronizaciones.Documentos.Reenviar");
                            }
                            else
                            {
                                Res.Info.Mensaje = "No fue posible reenviar el documento debido a que no se ha enviado previamente a Comercial, para mas información revisar la bitácora de errores.";
                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(string.Format("No fue posible reenviar el documento  {0} {1} debido a que no se ha enviado previamente a Comercial.", Documento.SerieDocumento, Documento.IdDocumentoDramelin)), "Sincronizaciones.Documentos.Reenviar");
                            }
                            break;
                    }
                }
                else if(!string.IsNullOrEmpty(RConector.MensajeVersionMinima))
                {
                    Res.Info.Mensaje = RConector.MensajeVersionMinima;
                    Res.Exito = false;
                }
                else
                {
                    // A failed connection with no version message is only logged; Res.Info.Mensaje
                    // stays empty, so callers see a failure without text.
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo reenviar el documento a comercial por problemas con el conector: " + RConector.MensajePruebaConexión), "Sincronizaciones.Documentos.Reenviar");
                    Res.Exito = false;
                }
            }
            catch (ArgumentNullException)
            {
                // Any ArgumentNullException, whether from the check above or raised inside the
                // called methods, is reported as a lost session; Exito is not changed here.
                Res.Info.Mensaje = "Se perdió la sesión del usuario.";
            }
            catch (Exception Ex)
            {
                // Other exceptions are logged, and Res is returned in whatever state the failing
                // step left it.
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "Sincronizaciones.Documentos.Cancelar");
            }
            return Res;
        }
        /// <summary>
        /// Processes the list one document at a time, so a failure in one document does not stop
        /// the others, because Reenviar catches its own exceptions. Counters, log text and steps
        /// accumulate on ReportarProgreso, which is published through Sincronizacion.Asignar with
        /// TokenCancelacion after each document and again at the end.
        /// </summary>
        public void ReenviarMultiple(EToken Token, ESesion Sesion, List<EDocumentoComercial> lstDocumentos, Progreso ReportarProgreso)
        {
            try
            {
                // ReportarProgreso is required because every path writes to it, while a null or
                // empty list is valid and yields the "nothing to resend" step.
                if (!(Token != null && Sesion != null) || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : Sesion == null ? "Sesión" : "ReportarProgreso");
                if (lstDocumentos != null && lstDocumentos.Count > 0)
                {
                    ReportarProgreso.TotalRegistros = lstDocumentos.Count;
                    int DocumentosExito = 0;
                    // The company is fetched once from Sesion.IdEmpresa and reused for every
                    // document, so all of them are resent against the session's company.
                    EEmpresa EmpresaDoc = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    foreach (EDocumentoComercial Documento in lstDocumentos)
                    {
                        EResultado res = Reenviar(Token, Sesion, EmpresaDoc, Documento);
                        if (res.Exito)
                        {
                            DocumentosExito++;
                            // On success an extra step is added before RegistrosProcesados is
                            // incremented, so it shows the previous count. For the first of 3
                            // documents, the steps read "Avance: 0/3" and then "Avance: 1/3".
                            ReportarProgreso.RegistrosExito++;
                            ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados.ToString()}/{ReportarProgreso.TotalRegistros.ToString()} Documentos.", EEstatusProgreso.Progreso));
                        }
                        else
                        {
                            ReportarProgreso.RegistrosError++;
                            // Each failure appends a segment in the "Error| ... ||" format, with
                            // the message Reenviar returned, which can be empty when the failure
                            // was only logged.
                            ReportarProgreso.BitacoraError += $"Error| Error al reenviar el documento: {Documento.SerieDocumento} {Documento.FolioDocumento}:" + res.Info.Mensaje + " puede revisar la Bitácora de Errores para más información ||";
                        }
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados.ToString()}/{ReportarProgreso.TotalRegistros.ToString()} Documentos.", EEstatusProgreso.Progreso));
                        // Publishing after every document keeps the reported progress current
                        // while the list is still being processed.
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }
                    // The summary counts only the successes of this run. For 5 documents with 2
                    // failures it appends "Exito| Se reenviaron: 3 Documento(s) ||".
                    ReportarProgreso.BitacoraExito += "Exito| Se reenviaron: " + DocumentosExito.ToString() + " Documento(s) ||";
                    ReportarProgreso.Add(new PasoProgreso("Documentos procesados " + ReportarProgreso.TotalRegistros.ToString(), EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                else
                {
                    // A null list ends here as well, because the check above treats null like an
                    // empty list.
                    ReportarProgreso.Add(new PasoProgreso("No se encontraron documentos para reenviar", EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
            }
            catch(OperationCanceledException)
            {

            }
            catch (Exception Ex)
            {
                // The null check is needed because the ArgumentNullException thrown for a missing
                // ReportarProgreso lands in this catch.
                if(ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al reenviar los documentos, puede revisar la Bitácora de Errores para más información.", EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "Sincronizaciones.Documentos.ReenviarMultiple.cs");
            }
        }
        /// <summary>
        /// Sends one payment to Comercial and applies it against the sale it references. The result
        /// starts as success, so a payment already marked as sent or as sending returns Exito true
        /// without any work being done. The steps run in this order: connector validation, the
        /// "sending" mark, concept lookup, linked-sale checks, creation of the payment, lookup of
        /// its Comercial id, marking it as sent, and applying the capped amount.
        /// </summary>
        public static EResultado EnviarPago(EToken Token, ESesion Sesion, IDocumentoComercial Documento)
        {
            EResultado Res = new EResultado();
            Res.Info.Mensaje = "";
            Res.Exito = true;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                if (Documento == null)
                    throw new ArgumentNullException("Documento");
                // The payment is wrapped as an EDocumentoComercial with no inventory effect; every
                // later step reads from Doc.
                EDocumentoComercial Doc = new EDocumentoComercial(Documento, EAfectadoInventario.Ninguno);
                // The operation log entry is labelled with the series and folio joined without a
                // separator, and it is closed at the end of the try block.
                EBitacoraOperacion BitOp = LNBitacoras.AgregarBitacoraOperacionRetEntidad(Token, Sesion, ETipoBitacoraOperacion.Operación, "Sincronizaciones.EnviarPago", "Pago: " + Doc.SerieDocumento + Doc.FolioDocumento);
                // The company comes from the payment's warehouse, not from the session as in
                // ReenviarMultiple.
                EEmpresa EmpresaDoc = LNEmpresa.ObtenerEmpresa(Token, Sesion, Doc.Almacen.Empresa.IdEmpresa);
                if (!Doc.EnviadoACONTPAQ && !Doc.Enviando)
                {
                    bool SeguirEnviado = true;
                    EResultadoConector RConector;
                    LicenciaIdeaTransfer Lic;
                    RConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaDoc, out Lic, 0, 1);
                    // Same connector gate as Reenviar: a version message is returned to the user,
                    // while any other connection failure is only logged. Either way SeguirEnviado
                    // stops the send.
                    if (!RConector.Exito || !string.IsNullOrEmpty(RConector.MensajeVersionMinima))
                    {
                        SeguirEnviado = false;
                        if (!string.IsNullOrEmpty(RConector.MensajeVersionMinima))
                        {
                            Res.Info.Mensaje = RConector.MensajeVersionMinima;
                            Res.Exito = false;
                        }
                        else
                        {
                            LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo enviar a comercial el pago " + Doc.SerieDocumento + " " + Doc.FolioDocumento + " por problemas con el conector: " + RConector.MensajePruebaConexión), "Sincronizaciones.Documentos.EnviarAComercial");
                            Res.Exito = false;
                        }
                    }
                    if (SeguirEnviado)
                    {
                        // The "sending" mark is set before any Comercial call, so another
                        // EnviarPago that reads it will skip this payment at the guard above.
                        MarcarDocumentoEnviando(Token, Sesion, Doc.IdDocumentoDramelin, Doc.TipoDocumentoDramelin, true);
                        try
                        {
                        string SerieConcepto = "";
                        string serie = "";
                        string folio = "";
                        ECliente Cli = LNCliente.ObtenerCliente(Token, Sesion, Doc.IdClienteProveedor);
                        EAlmacen Alm = LNAlmacen.ObtenerAlmacen(Token, Sesion, Doc.Almacen.IdAlmacen);

                        serie = Doc.SerieDocumento;
                        folio = Doc.FolioDocumento.ToString();
                        // The concept code and its id both come from the document's Caja: the code
                        // is passed to AgregaPago and SaldaDocumento, and the id is used to find
                        // the created document.
                        SerieConcepto = Doc.Caja.CodigoConceptoDoctoPagoCONTPAQ;
                        int IdConceptoPago = Doc.Caja.IdConceptoDoctoPagoCONTPAQ;
                        if (string.IsNullOrWhiteSpace(SerieConcepto))
                        {
                            // For a payment the message names "Caja"; "Configuración" is used only
                            // for types outside the tested set.
                            Res.Info.Mensaje = "No se encontró un registro de concepto de documento en CONTPAQi Comercial que este asociado a la " + (((Doc.TipoDocumentoDramelin == ETipoDocumentoPOS.Venta || Doc.TipoDocumentoDramelin == ETipoDocumentoPOS.Venta || Doc.TipoDocumentoDramelin == ETipoDocumentoPOS.Pago)) ? "Caja" : "Configuración") + " del documento.";
                            Res.Exito = false;
                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(Res.Info.Mensaje.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                        }
                        else
                        {
                            // Row 0's IdReferencia gives the linked sale. If the query returns no
                            // rows, the indexer throws and the outer catch logs it as a general
                            // error.
                            DataTable DTPago = Pagos.ObtenerPago(Token.IdLicencia, Token.IdUsuario, Doc.IdDocumentoDramelin);
                            EPedido Ped = LNPedido.ObtenerPedido(Token, Sesion, Convert.ToInt32(DTPago.Rows[0]["IdReferencia"]));
                            // The balance is read before the id check, so it is queried even when
                            // the sale has no Comercial id; it is only used inside the branch.
                            decimal SaldoComercial = ObtenerSaldoDocumento(Token, Sesion, Lic, Ped.IdDocumentoCONTPAQ);
                            // Rejections are checked in this order: sale never sent (id not
                            // positive), then balance already zero or below.
                            if (Ped.IdDocumentoCONTPAQ > 0)
                            {
                                if(SaldoComercial > 0)
                                {
                                    string SerieDocAsoc = "", SerieCxC = "";
                                    int FolioDocAsoc = 0, TipoDocAsoc = 0;
                                    // Reads the sale's series, folio, concept code and
                                    // CIDDOCUMENTODE from Comercial, so the payment can later be
                                    // applied to that exact document.
                                    DataTable DTEnvioDocumento = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(Lic, @"SELECT adc.CSERIEDOCUMENTO, adc.CFOLIO, adcc.CCODIGOCONCEPTO, adc.CIDDOCUMENTODE 
                                                                                                                                                        FROM admDocumentos adc
                                                                                                                                                        LEFT JOIN admConceptos adcc ON adc.CIDCONCEPTODOCUMENTO = adcc.CIDCONCEPTODOCUMENTO
                                                                                                                                                        WHERE CIDDOCUMENTO = @CIDDOCUMENTO ", new Query.Parametro("@CIDDOCUMENTO", SqlDbType.Int, Ped.IdDocumentoCONTPAQ));

                                    // A null table, a table named "Error" or an empty result
                                    // leaves the defaults in place, and TipoDocAsoc 0 then takes
                                    // the rejection branch below.
                                    if (DTEnvioDocumento != null && DTEnvioDocumento.TableName != "Error" && DTEnvioDocumento.Rows.Count > 0)
                                    {
                                        SerieCxC = DTEnvioDocumento.Rows[0]["CCODIGOCONCEPTO"].ToString();
                                        SerieDocAsoc = DTEnvioDocumento.Rows[0]["CSERIEDOCUMENTO"].ToString();
                                        FolioDocAsoc = Convert.ToInt32(DTEnvioDocumento.Rows[0]["CFOLIO"]);
                                        TipoDocAsoc = Convert.ToInt32(DTEnvioDocumento.Rows[0]["CIDDOCUMENTODE"]);
                                    }

                                    // Only an associated document whose CIDDOCUMENTODE equals 4
                                    // proceeds; any other value, including 0 from a failed lookup,
                                    // is rejected.
                                    if (TipoDocAsoc == 4)
                                    {
                                        Doc.Destinatario = Doc.RazonSocial;
                                        int CIDSUCURSALDOCUMENTO = 0;
                                        int CIDSUCURSALCLIENTE = 0;
                                        // A PPD sale gives the payment the method text "PPD";
                                        // every other payment mode gives "PUE".
                                        Doc.MetodoPago = (Ped.ModalidadPago == ModalidadPago.CREDITO) ? "PPD" : "PUE";
                                        // A "|--|" separator and an encrypted fingerprint of the
                                        // payment's ids, amounts, series, folio and type are
                                        // appended. The characters / | & . ' # are stripped from
                                        // the cipher text, and the combined text, existing value
                                        // first, is cut by Utilerias.Truncate with a limit of 50.
                                        Doc.TextoExtra3 = Utilerias.Truncate(Doc.TextoExtra3 + "|--|" + LNSeguridad.Cifrar(Token, Sesion, Doc.IdDocumento.ToString() + Doc.IdDocumentoDramelin.ToString() + Doc.IdConceptoDocumento.ToString() + Doc.Neto.ToString() + Doc.Total.ToString() + Doc.SerieDocumento + Doc.FolioDocumento.ToString() + Doc.TipoDocumentoDramelin.ToString()).Replace("/", "").Replace("|", "").Replace("&", "").Replace(".", "").Replace("'", "").Replace("#", ""), 50);
                                        // Both branch ids are sent as 0. The code treats a return
                                        // value of 0 as success and any other value as a connector
                                        // error code, which is logged.
                                        int resenvio = IdeaTransferContPAQi.Documentos.AgregaPago(Lic, (int)Doc.FolioDocumento, Doc.IdMoneda, Doc.TipoCambio, Doc.Total, SerieConcepto, Doc.SerieDocumento, Doc.Fecha, Cli.NumeroCliente, Doc.Referencia, Doc.MetodoPago, Doc.TextoExtra1, Doc.TextoExtra2, Doc.TextoExtra3, Doc.Observaciones, CIDSUCURSALCLIENTE, CIDSUCURSALDOCUMENTO, 60000);
                                        if (resenvio == 0)
                                        {
                                            int CIDDOCUMENTO = 0;
                                            // The created payment is found by series, folio and
                                            // the Caja concept id. When no row matches,
                                            // CIDDOCUMENTO stays 0 and is still passed to the
                                            // marking call.
                                            DataTable DTDocumento = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(Lic, @"SELECT CIDDOCUMENTO FROM admDocumentos 
                                                                                                                             WHERE CSERIEDOCUMENTO = @CSERIEDOCUMENTO AND CFOLIO = @CFOLIO AND CIDCONCEPTODOCUMENTO = @CIDCONCEPTODOCUMENTO "
                                                                                                                                                            , new Query.Parametro("@CSERIEDOCUMENTO", SqlDbType.NVarChar, Doc.SerieDocumento),
                                                                                                                                                             new Query.Parametro("@CFOLIO", SqlDbType.Int, Doc.FolioDocumento),
                                                                                                                                                             new Query.Parametro("@CIDCONCEPTODOCUMENTO", SqlDbType.Int, IdConceptoPago));

                                            if (DTDocumento != null && DTDocumento.TableName != "Error" && DTDocumento.Rows.Count > 0)
                                            {
                                                CIDDOCUMENTO = Convert.ToInt32(DTDocumento.Rows[0]["CIDDOCUMENTO"]);
                                            }
                                            if (MarcarComoEnviadoCONTPAQ(Token, Sesion, Doc, CIDDOCUMENTO))
                                            {
                                                // The amount is capped only after the payment was
                                                // created with the full total; only SaldaDocumento
                                                // gets the capped amount. With TipoCambio 0 the rate
                                                // counts as 1, so a Total of 120 against a balance
                                                // of 100 becomes 100; at rate 20, a Total of 6 (120
                                                // in balance terms) becomes 5.
                                                double TipoCambio = Doc.TipoCambio == 0 ? 1 : Doc.TipoCambio;
                                                if (Doc.Total * TipoCambio > (double)SaldoComercial)
                                                    Doc.Total = (double)SaldoComercial / TipoCambio;

                                                // Applies the payment to the sale identified by its
                                                // concept code, series and folio from the lookup
                                                // above; any nonzero response is logged with its
                                                // code.
                                                int respuesta = IdeaTransferContPAQi.Documentos.SaldaDocumento(Lic, Lic.BaseDatos, SerieCxC, SerieDocAsoc, FolioDocAsoc, SerieConcepto, Doc.SerieDocumento, (int)Doc.FolioDocumento, Doc.Total, Doc.IdMoneda, Doc.Fecha, 60000);
                                                if (respuesta != 0)
                                                {
                                                    Res.Exito = false;
                                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al agregar el abono del pago " + serie + folio + " respuesta conector = " + respuesta.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                                                    Res.Info.Mensaje = "Ocurrió un error al agregar el abono del pago " + serie + folio;
                                                }
                                            }
                                            else
                                            {
                                                // Exito is left true here and the balance is not
                                                // applied, so the caller sees success together with
                                                // this message.
                                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("El documento se envió a Comercial correctamente, pero no se logró marcar como enviado."), "Sincronizaciones.Documentos.EnviarAComercial");
                                                Res.Info.Mensaje = "El documento se envió a Comercial correctamente, pero no se logró marcar como enviado.";
                                            }
                                        }
                                        else
                                        {
                                            // When creation fails, nothing is marked, and the
                                            // finally block still clears the "sending" mark.
                                            Res.Exito = false;
                                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al enviar el documento " + serie + folio + " respuesta conector = " + resenvio.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                                            Res.Info.Mensaje = "Ocurrió un error al enviar el documento " + serie + folio;
                                        }
                                    }
                                    else
                                    {
                                        // The log entry says why; the user message only names the
                                        // payment.
                                        Res.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No es posible enviar el pago " + serie + folio + " porque la venta asociada " + Ped.Serie + Ped.Folio.ToString() + " no se envió con concepto de factura a Comercial."), "Sincronizaciones.Documentos.EnviarAComercial");
                                        Res.Info.Mensaje = "No es posible enviar el pago " + serie + folio;
                                    }
                                }
                                else
                                {
                                    // A sale whose Comercial balance is zero or negative is
                                    // treated as already settled, so no payment is created.
                                    Res.Exito = false;
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No es posible enviar el pago " + serie + folio + " porque la venta asociada " + Ped.Serie + Ped.Folio.ToString() + " ya esta saldada en Comercial."), "Sincronizaciones.Documentos.EnviarAComercial");
                                    Res.Info.Mensaje = "No es posible enviar el pago " + serie + folio;
                                }
                            }
                            else
                            {
                                // A sale without a positive Comercial id has not been sent, so the
                                // payment cannot reference it.
                                Res.Exito = false;
                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No es posible enviar el pago " + serie + folio + " porque la venta asociada " + Ped.Serie + Ped.Folio.ToString() + " no se ha enviado Comercial."), "Sincronizaciones.Documentos.EnviarAComercial");
                                Res.Info.Mensaje = "No es posible enviar el pago " + serie + folio;
                            }
                        }
                        }
                        finally
                        {
                            // The flag is cleared when the block ends, whether it completed or threw.
                            MarcarDocumentoEnviando(Token, Sesion, Doc.IdDocumentoDramelin, Doc.TipoDocumentoDramelin, false);
                        }
                    }
                }
                // If an exception jumps to the catch blocks, the log end time is not reached.
                LNBitacoras.ActualizarFechaHoraFinBitacora(Token, Sesion, BitOp);
            }
            catch (ArgumentNullException)
            {
                // A missing argument is reported as a lost session; the operation log entry is
                // left open because the closing call is skipped.
                Res.Exito = false;
                Res.Info.Mensaje = "Se perdió la sesión del usuario.";
            }
            catch (Exception Ex)
            {
                Res.Exito = false;
                // The full exception text, stack included, is wrapped in an ApplicationException
                // for the log, and the user message stays empty.
                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(Ex.ToString()), "Sincronizaciones.Documentos.EnviarPago");
            }
            return Res;
        }
    }
}

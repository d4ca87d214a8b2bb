/*
 * Business logic for point-of-sale documents of several kinds: sales, global invoices, credit
 * notes, fee receipts, payment receipts and quotes. It reads them, marks them cancelled, decides
 * whether they may be stamped, builds their CFDI layout text, records that text in the stamping
 * log and later reprocesses the log entry. GenerarCadenaCFDi and ReprocesarDocumento both load the
 * document row and a per-company configuration, then pass them to the private
 * GenerarCadenaFacturacion, which fills a CFD builder and returns the layout text through an out
 * parameter. The cancellation requests first call ObtenerDocumento, which reads series and folio
 * back out of the logged text, then sign the request, post it to the stamping web service and
 * store both the request XML and the acknowledgement XML. Most public methods turn a null token or
 * session into a default return value and log other exceptions instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using IxdeRex.LayOutCFD;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using System.Xml;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Has no fields; every method works from its arguments and the data-access classes it calls,
    /// so no call depends on an earlier one having run.
    /// </summary>
    public static class LNDocumentos
    {
        #region Metodos
        /// <summary>
        /// Reads one document for a combo through Documentos.Obtener, keyed by the token's licence
        /// and user, and maps only the first returned row. When nothing is found, or the token or
        /// session is null, the caller gets a freshly constructed EDocumentoCombo rather than null,
        /// so callers must test its contents, not its reference.
        /// </summary>
        public static EDocumentoCombo Obtener(EToken Token, ESesion Sesion, Int32 IdDocumento, ETipoDocumentoPOS TipoDocumento)
        {
            EDocumentoCombo obj = new EDocumentoCombo();
            try
            {
                // The exception is thrown only to reach the empty catch below, so a null token or
                // session returns the default object without anything being logged.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                
                // The type is passed as its enum member name (for example "Venta"), not as its
                // number; ObtenerDocumento passes the numeric value to its own lookup.
                DataTable dt = Documentos.Obtener(Token.IdLicencia, Token.IdUsuario, IdDocumento, TipoDocumento.ToString());
                if (dt != null && dt.Rows.Count > 0)
                    obj = new EDocumentoCombo(dt.Rows[0]);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDevolucion.ObtenerPedidosEnDevolucion"); }

            return obj;
        }

        /// <summary>
        /// Lists the company's documents of one type between the two timestamps, one
        /// EDocumentoCombo per row. The list is empty, never null, when there are no rows, when the
        /// token or session is null, or when the query throws; only the last case is logged.
        /// </summary>
        public static List<EDocumentoCombo> ObtenerParaCombo(EToken Token, ESesion Sesion, int IdEmpresa, ETipoDocumentoPOS TipoDocumento, DateTime FechaHoraInicio, DateTime FechaHoraFin)
        {
            List<EDocumentoCombo> objs = new List<EDocumentoCombo>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt = Documentos.ObtenerParaCombo(Token.IdLicencia, Token.IdUsuario, IdEmpresa, TipoDocumento.ToString(), FechaHoraInicio, FechaHoraFin);
                if (dt != null && dt.Rows.Count > 0)
                    objs = dt.AsEnumerable().Select(dr => new EDocumentoCombo(dr)).ToList();
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDevolucion.ObtenerPedidosEnDevolucion"); }

            return objs;
        }

        /// <summary>
        /// Rebuilds an EDocumento from its stamping-log entry. Series and folio are not read from
        /// columns here but parsed from the saved layout text, and the full overload below then
        /// loads the document itself. A missing log row, a folio that does not parse, or a null
        /// token or session all yield an empty EDocumento.
        /// </summary>
        public static EDocumento ObtenerDocumento(EToken Token, ESesion Sesion, int idDocumento, ETipoDocumentoPOS TipoDocumento)
        {
            EDocumento obj = new EDocumento();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The log is keyed by the numeric value of the enum, the same value
                // GenerarCadenaCFDi stores with AgregarBitacoraTimbrado.
                DataTable dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPorIdDocumento(Token.IdLicencia, idDocumento, (int)TipoDocumento);

                if (dtBitacoraTimbrado != null && dtBitacoraTimbrado.Rows.Count > 0)
                {
                    DataRow drBitacoraTimbrado = dtBitacoraTimbrado.Rows[0];
                    // Finds the text line holding "0100|" and splits it on pipes. Field 1 is what
                    // ReprocesarDocumento compares with the configured version, field 2 is the
                    // series and field 3 is the folio. For a line "0100|4.0|A|125|..." the series
                    // is "A" and the folio is 125.
                    string[] eCFD = Utilerias.getLineBySubstring(drBitacoraTimbrado["Txt"].ToString(), "0100|").Split('|');
                    string letterSerie = eCFD[2];
                    int numberfolio;

                    // A folio that is not an integer, such as "" or "12A", leaves obj as the empty
                    // EDocumento created above, and no error is logged.
                    if (Int32.TryParse(eCFD[3], out numberfolio))
                        obj = ObtenerDocumento(Token, Sesion, letterSerie, numberfolio, idDocumento, TipoDocumento, Convert.ToBoolean(drBitacoraTimbrado["EsDocumentoTimbrado"]));
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDevolucion.ObtenerPedidosEnDevolucion"); }

            return obj;
        }

        /// <summary>
        /// Loads the document through the module that owns its type and copies into one EDocumento
        /// the fields the cancellation and mailing code need: client, warehouse, cancellation
        /// reason key and substitution UUID. Series, folio and the stampable flag come in as
        /// arguments and are not checked against the loaded document. This overload has no try
        /// block, so exceptions from the loaders reach the caller.
        /// </summary>
        public static EDocumento ObtenerDocumento(EToken Token, ESesion Sesion, string serie, int folio, int idDocumento, ETipoDocumentoPOS TipoDocumento,  bool EsTimbrable)
        {
            ICFDI doc = null;
            EDocumento objOut = new EDocumento
            {
                IdDocumento = idDocumento,
                Serie = serie,
                Folio = folio,
                TipoDocumento = TipoDocumento,
                Timbrable = EsTimbrable
            };

            // Only the six listed types load anything. IdAlmacen is filled for sales, credit
            // notes, fee receipts and quotes; global invoices and payment receipts leave it at its
            // default.
            switch (TipoDocumento)
            {
                case ETipoDocumentoPOS.Venta:
                    EPedido objPedido= LNPedido.ObtenerPedido(Token, Sesion, idDocumento);
                    doc = objPedido;
                    objOut.IdAlmacen = objPedido.Almacen.IdAlmacen;
                    break;
                case ETipoDocumentoPOS.FacturaGlobal:
                    EFactura objFactura = LNFacturas.Obtener(Token, Sesion, idDocumento);
                    doc = objFactura;
                    break;
                case ETipoDocumentoPOS.NotaCredito:
                    ENotaCredito objNotaCredito = LNNotasCredito.ObtenerNotaCredito(Token, Sesion, idDocumento);
                    doc = objNotaCredito;
                    // A credit note has no warehouse of its own here. It is taken from the order
                    // the note refers to through its IdDocumento, so that order must exist.
                    EPedido objPedidoNota = LNPedido.ObtenerPedido(Token, Sesion, objNotaCredito.IdDocumento);
                    objOut.IdAlmacen = objPedidoNota.Almacen.IdAlmacen;
                    break;
                case ETipoDocumentoPOS.ReciboHonorario:
                    EPedidoReciboHonorarios objRecibosHonorarios = LNRecibosHonorarios.ObtenerPedidoRecibosHonorarios(Token, Sesion, idDocumento);
                    doc = objRecibosHonorarios;
                    objOut.IdAlmacen = objRecibosHonorarios.Pedido.Almacen.IdAlmacen;
                    break;
                case ETipoDocumentoPOS.REP:
                    ERecepcionPago objRecepcionPago = LNRecepcionPagos.ObtenerRecepcionPago(Token, Sesion, idDocumento);
                    doc = objRecepcionPago;
                    break;
                case ETipoDocumentoPOS.Cotizacion:
                    ECotizacion objCotizacion = LNCotizaciones.ObtenerCotizacion(Token, Sesion, idDocumento);
                    doc = objCotizacion;
                    objOut.IdAlmacen = objCotizacion.Almacen.IdAlmacen;
                    break;
            }

            objOut.Cliente = doc?.Cliente;
            // A non-blank PDF mailing address stored on the document replaces the client's contact
            // address. A blank or whitespace value keeps the client's own address.
            objOut.Cliente.CorreoContacto = String.IsNullOrWhiteSpace(doc.CorreoEnvioPDF) ? objOut.Cliente.CorreoContacto : doc.CorreoEnvioPDF;
            objOut.ClaveMotivoCancelacion = doc.ClaveMotivoCancelacion;
            // UUIDSustitucion becomes FolioSustitucion, which both cancellation methods pass to
            // the signed request together with ClaveMotivoCancelacion.
            objOut.FolioSustitucion = doc.UUIDSustitucion;

            return objOut;
        }

        /// <summary>
        /// Saves documento.Cliente.CorreoContacto as the PDF mailing address in the table that
        /// holds the document's type; sales and fee receipts share the orders table. Exito starts
        /// true, so a global invoice, any other unlisted type, or a null token or document returns
        /// true without writing anything. Only ArgumentNullException is caught; exceptions from the
        /// data layer reach the caller.
        /// </summary>
        public static Boolean ActualizarCorreoEnvioPDF(EToken Token, EDocumento documento)
        {
            Boolean Exito = true;

            try
            {
                if (Token == null || documento == null) throw new ArgumentNullException(Token == null ? "Token" : "documento");

                switch (documento.TipoDocumento)
                {
                    case ETipoDocumentoPOS.Venta:
                    case ETipoDocumentoPOS.ReciboHonorario:
                        Exito = Pedidos.ActualizarCorreoEnvioPDF(Token.IdLicencia, Token.IdUsuario, documento.IdDocumento, documento.Cliente.CorreoContacto);
                        break;
                    case ETipoDocumentoPOS.Cotizacion:
                        Exito = Cotizaciones.ActualizarCorreoEnvioPDF(Token.IdLicencia, Token.IdUsuario, documento.IdDocumento, documento.Cliente.CorreoContacto); 
                        break;
                    case ETipoDocumentoPOS.NotaCredito:
                        Exito = NotasCredito.ActualizarCorreoEnvioPDF(Token.IdLicencia, Token.IdUsuario, documento.IdDocumento, documento.Cliente.CorreoContacto);
                        break;
                    case ETipoDocumentoPOS.REP:
                        Exito = RecepcionesPagos.ActualizarCorreoEnvioPDF(Token.IdLicencia, Token.IdUsuario, documento.IdDocumento, documento.Cliente.CorreoContacto);
                        break;
                }
            }
            catch (ArgumentNullException)
            {
                
            }

            return Exito;
        }

        /// <summary>
        /// Marks a document cancelled in its own table and reports whether the data layer accepted
        /// the change. As in ActualizarCorreoEnvioPDF, unlisted types and null arguments return
        /// true, and only ArgumentNullException is caught.
        /// </summary>
        public static bool CancelarDocumento(EToken Token, EDocumento documento)
        {
            bool Exito = true;
            try
            {
                if (Token == null || documento == null) throw new ArgumentNullException(Token == null ? "Token" : "documento");

                switch (documento.TipoDocumento)
                {
                    // The status words differ by table: orders and payment receipts use
                    // "CANCELADO", quotes and credit notes use "CANCELADA". EsTimbrable tests
                    // orders and payment receipts for "CANCELADO" and credit notes for "ACTIVA",
                    // so these literals and that method must stay in step.
                    case ETipoDocumentoPOS.Venta:
                    case ETipoDocumentoPOS.ReciboHonorario:
                        Exito = Pedidos.ActualizarEstatusPedido(Token.IdLicencia, Token.IdUsuario, documento.IdDocumento, "CANCELADO");
                        break;
                    case ETipoDocumentoPOS.Cotizacion:
                        Exito = Cotizaciones.ActualizarEstatusCotizacion(Token.IdLicencia, Token.IdUsuario, documento.IdDocumento, "CANCELADA");
                        break;
                    case ETipoDocumentoPOS.NotaCredito:
                        Exito = NotasCredito.ActualizarEstatusNotaCredito(Token.IdLicencia, Token.IdUsuario, documento.IdDocumento, "CANCELADA");
                        break;
                    case ETipoDocumentoPOS.REP:
                        // The payment-receipt update returns a table instead of a flag; success
                        // means it returned at least one row.
                        Exito = RecepcionesPagos.ActualizarEstatusRecepcionPago(Token.IdLicencia, Token.IdUsuario, documento.IdDocumento, "CANCELADO").Rows.Count > 0;
                        break;
                    case ETipoDocumentoPOS.FacturaGlobal:
                        // A global invoice is not given a status here. Its sales are released
                        // through LNFacturas with a new, empty ESesion and the flag false, and
                        // that result's Exito is returned.
                        Exito = LNFacturas.LiberarVentasFacturaGlobal(Token,new ESesion(),  documento.IdDocumento,false).Exito;
                        break;
                }
                
            }
            catch (ArgumentNullException)
            {

            }
            return Exito;
        }

        /// <summary>
        /// Decides from the document's stored status whether a CFDI may be generated for it. The
        /// result stays Desconocido when the token is null, the document is not found or the lookup
        /// throws (the throw is logged), so callers that only test for Timbrable treat all three as
        /// a refusal. Configuracion is never stampable; types without a case here, quotes included,
        /// always are.
        /// </summary>
        public static EDocumentoTimbrable EsTimbrable(EToken token, ESesion Sesion, ETipoDocumentoPOS Tipo, int IdDocumento)
        {
            EDocumentoTimbrable Timbrable = EDocumentoTimbrable.Desconocido;
            try
            {
                if (token == null) throw new ArgumentNullException(nameof(token));

                switch (Tipo)
                {
                    case ETipoDocumentoPOS.Configuracion:
                        Timbrable = EDocumentoTimbrable.NoTimbrable;
                        break;
                    case ETipoDocumentoPOS.Venta:
                        DataTable dtPedido = Pedidos.ObtenerPedido(token.IdLicencia, token.IdUsuario, IdDocumento);
                        if (dtPedido != null & dtPedido.Rows.Count > 0)
                        {
                            // Orders stay stampable under any status other than "CANCELADO":
                            // "PAGADO" gives Timbrable and "CANCELADO" gives NoTimbrable. Fee
                            // receipts follow the same rule through their own lookup.
                            Timbrable = dtPedido?.Rows[0]["EstatusPedido"]?.ToString() != "CANCELADO" ? EDocumentoTimbrable.Timbrable : EDocumentoTimbrable.NoTimbrable;
                        }
                        break;
                    case ETipoDocumentoPOS.NotaCredito:
                        DataTable dtNotaCredito = NotasCredito.ObtenerNotaCredito(token.IdLicencia, token.IdUsuario, IdDocumento);
                        if (dtNotaCredito != null & dtNotaCredito.Rows.Count > 0)
                        {
                            // Credit notes use the opposite test: only the exact status "ACTIVA"
                            // is stampable, so "CANCELADA" or any other value gives NoTimbrable.
                            Timbrable = dtNotaCredito?.Rows[0]["EstatusNotaCredito"]?.ToString() == "ACTIVA" ? EDocumentoTimbrable.Timbrable : EDocumentoTimbrable.NoTimbrable;
                        }
                        break;
                    case ETipoDocumentoPOS.ReciboHonorario:
                        DataTable dtReciboHonorarios = Pedidos.ObtenerPedidoRecibosHonorarios(token.IdLicencia, token.IdUsuario, IdDocumento);
                        if (dtReciboHonorarios != null & dtReciboHonorarios.Rows.Count > 0)
                        {
                            Timbrable = dtReciboHonorarios?.Rows[0]["EstatusPedido"]?.ToString() != "CANCELADO" ? EDocumentoTimbrable.Timbrable : EDocumentoTimbrable.NoTimbrable;
                        }
                        break;
                    case ETipoDocumentoPOS.REP:
                        DataTable dtRecepcionPago = RecepcionesPagos.ObtenerRecepcionPago(token.IdLicencia, token.IdUsuario, IdDocumento);
                        if (dtRecepcionPago != null & dtRecepcionPago.Rows.Count > 0)
                        {
                            Timbrable = dtRecepcionPago?.Rows[0]["EstatusPago"]?.ToString() != "CANCELADO" ? EDocumentoTimbrable.Timbrable : EDocumentoTimbrable.NoTimbrable;
                        }
                        break;
                    case ETipoDocumentoPOS.FacturaGlobal:
                        // Takes the first invoice row, if there is one; with no row the result
                        // stays Desconocido.
                        DataRow drFactura = Facturas.ObtenerFactura(token.IdLicencia, token.IdUsuario, IdDocumento).AsEnumerable().FirstOrDefault();
                        if (drFactura != null)
                        {
                            // An invoice is stampable while its Baja flag is false; Baja true
                            // marks it NoTimbrable.
                            Timbrable = !Convert.ToBoolean(drFactura?["Baja"] ?? true) ? EDocumentoTimbrable.Timbrable : EDocumentoTimbrable.NoTimbrable;
                        }
                        break;
                    default:
                        Timbrable = EDocumentoTimbrable.Timbrable;
                        break;
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            { LNBitacoras.RegistrarError(token, Sesion, ex, "LNDocumentos.EsTimbrable"); }
            return Timbrable;
        }

   


        /// <summary>
        /// Builds the CFDI layout text for a document and adds it to the stamping log as a new
        /// entry. The type fixes both the layout number (the same numbers ObtenerTipoDocumentoIdea
        /// returns) and the source table. The document must then pass EsTimbrable, have rows and
        /// have a company configuration before GenerarCadenaFacturacion runs. AccessTokenIDids is
        /// only stored in the log as text. Every failure is reported through ret.Exito and
        /// ret.Info.Mensaje and nothing is rethrown.
        /// </summary>
        public static EResultado GenerarCadenaCFDi(EToken Token, ESesion Sesion, Int32 idDocumento, int AccessTokenIDids, ETipoDocumentoPOS tipoDocumento)
        {
            EResultado ret = new EResultado();
            DataTable dt2 = new DataTable();
            DataTable configCFDI;
            DataTable dtDocumentoGenerado = new DataTable();
            Int32 idTipoDoc = 0;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                switch (tipoDocumento)
                {
                    // A sale (Venta) is looked up as an invoice here, and idDocumento is replaced by
                    // that invoice's IdPedido. From this point the id refers to the order, not the
                    // invoice. The invoice switch replaces it with IdFactura, which leaves it
                    // unchanged.
                    case ETipoDocumentoPOS.Venta:
                        dtDocumentoGenerado = Facturas.ObtenerFactura(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 1;
                        idDocumento = dtDocumentoGenerado.Rows.Count > 0 ? Convert.ToInt32(dtDocumentoGenerado.Rows[0]["IdPedido"]) : 0;
                        break;
                    case ETipoDocumentoPOS.FacturaGlobal:
                        dtDocumentoGenerado = Facturas.ObtenerFactura(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 11;
                        idDocumento = dtDocumentoGenerado.Rows.Count > 0 ? Convert.ToInt32(dtDocumentoGenerado.Rows[0]["IdFactura"]) : 0;
                        break;
                    // The remaining types also read the id back from their own key column. A
                    // missing row sets idDocumento to 0, so EsTimbrable answers Desconocido and
                    // the status message is returned. For a quote, which skips that test, the
                    // missing row ends in "No fue posible obtener la información del documento".
                    case ETipoDocumentoPOS.NotaCredito:
                        dtDocumentoGenerado = NotasCredito.ObtenerNotaCredito(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 2;
                        idDocumento = dtDocumentoGenerado.Rows.Count > 0 ? Convert.ToInt32(dtDocumentoGenerado.Rows[0]["IdNotaCredito"]) : 0;
                        break;
                    case ETipoDocumentoPOS.ReciboHonorario:
                        dtDocumentoGenerado = Pedidos.ObtenerPedidoRecibosHonorarios(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 4;
                        idDocumento = dtDocumentoGenerado.Rows.Count > 0 ? Convert.ToInt32(dtDocumentoGenerado.Rows[0]["IdPedido"]) : 0;
                        break;
                    case ETipoDocumentoPOS.Cotizacion:
                        dtDocumentoGenerado = Cotizaciones.ObtenerCotizacion(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 6;
                        idDocumento = dtDocumentoGenerado.Rows.Count > 0 ? Convert.ToInt32(dtDocumentoGenerado.Rows[0]["IdCotizacion"]) : 0;
                        break;
                    case ETipoDocumentoPOS.REP:
                        dtDocumentoGenerado = RecepcionesPagos.ObtenerRecepcionPago(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 7;
                        idDocumento = dtDocumentoGenerado.Rows.Count > 0 ? Convert.ToInt32(dtDocumentoGenerado.Rows[0]["IdRecepcionPago"]) : 0;
                        break;
                }

                // EsTimbrable receives the id chosen above, so for a sale it checks the order,
                // which matches its Venta case. Quotes and Configuracion pass whatever it answers.
                // Configuracion has no case in the switch, so its table stays empty and it ends
                // with the "No fue posible obtener la información" message.
                if ((LNDocumentos.EsTimbrable(Token, Sesion, tipoDocumento, idDocumento) == EDocumentoTimbrable.Timbrable || tipoDocumento == ETipoDocumentoPOS.Cotizacion)  || tipoDocumento == ETipoDocumentoPOS.Configuracion)
                {

                    if (dtDocumentoGenerado.Rows.Count > 0)
                    {
                        Int32 idEmpresa = Convert.ToInt32(dtDocumentoGenerado.Rows[0]["IdEmpresa"]);
                        EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                        // The configuration is keyed by both the POS enum value and the layout
                        // type. For example, a global invoice uses enum FacturaGlobal with layout
                        // type 11.
                        configCFDI = ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(Token.IdLicencia, Token.IdUsuario, idEmpresa, Convert.ToInt32(tipoDocumento), idTipoDoc);

                        if (configCFDI.Rows.Count > 0)
                        {
                            // This session carries the document's company. It is used for the
                            // company-setting lookup and the order status update below, in place
                            // of the caller's session.
                            ESesion sesionRepDocGenCFD = new ESesion() { IdEmpresa = empresa.IdEmpresa, IdUsuario = Token.IdUsuario, SessionId = "" };
                            EResultado retTxt;
                            string txt;
                            retTxt = GenerarCadenaFacturacion(Token, Sesion, idEmpresa, idTipoDoc, tipoDocumento, configCFDI, dtDocumentoGenerado, out txt);
                            if (retTxt.Exito && !string.IsNullOrEmpty(txt))
                            {
                                // Series and folio are read back from the generated text's "0100|"
                                // line (fields 2 and 3), the same way ObtenerDocumento later reads
                                // them from the log. Here they are held in noAprobacion and fecha.
                                string[] eCFD = Utilerias.getLineBySubstring(txt, "0100|").Split('|');
                                string noAprobacion = eCFD[2];
                                string fecha = eCFD[3];
                                // Example: licence 5, company 3, series "A", folio "125" and id 40
                                // give "5_3", then "PED" only for a quote whose row has a true
                                // EsPedido, then the type abbreviation, then "A125_40".
                                string nombreXML = Token.IdLicencia + "_" + empresa.IdEmpresa + ((tipoDocumento == ETipoDocumentoPOS.Cotizacion && Utilerias.ValidaColumna(dtDocumentoGenerado.Rows[0], "EsPedido") && Convert.ToBoolean(dtDocumentoGenerado.Rows[0]["EsPedido"])) ? "PED" : "")
                                + Utilerias.Abreviatura(tipoDocumento) + noAprobacion + fecha + "_" + idDocumento.ToString();

                                // Only quotes are stored with EsDocumentoTimbrado false. Automatic
                                // mailing is requested when the company setting
                                // EnvioAutomaticoDeDocumentosPorCorreo is on, except for global
                                // invoices, which never request it from here. The format path is
                                // recorded as the literal "En BD".
                                ret.Exito = BitacoraTimbrado.AgregarBitacoraTimbrado(idLicencia: Token.IdLicencia, idUsuario: Token.IdUsuario, IdEmpresa: empresa.IdEmpresa, IdDocumento: idDocumento, IdTipoDocumento: (int)tipoDocumento, TXT: txt, NombreXML: nombreXML, RutaFormatoRTM: "En BD", EsDocumentoTimbrado: (tipoDocumento.ToString().ToUpperInvariant() != "COTIZACION"), Token: AccessTokenIDids.ToString(), EnvioCorreoSolicitado: LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, sesionRepDocGenCFD, idEmpresa, "EnvioAutomaticoDeDocumentosPorCorreo") && tipoDocumento != ETipoDocumentoPOS.FacturaGlobal, Serie: noAprobacion, Folio: fecha);

                                // Once the text has been generated, a false result from the log
                                // insert is the only way this branch can still end as a failure.
                                ret.Info.Mensaje = ret.Exito ? "El documento se genero con éxito" : "Ocurrió un error al generar el documento";
                            }
                            else
                            {
                                // When the layout cannot be built for a sale, its invoice is
                                // dropped and the order goes back to PAGADO so it can be invoiced
                                // again. That lookup assumes an invoice row exists for the order.
                                switch (tipoDocumento)
                                {
                                    case ETipoDocumentoPOS.Venta:
                                        DataTable dtBitacoraTimbrado = Facturas.ObtenerFacturaPorIdDocumento(Token.IdLicencia, Token.IdUsuario, idDocumento);
                                        Int32 IdFactura = Convert.ToInt32(dtBitacoraTimbrado.Rows[0]["IdFactura"]);
                                        Facturas.BajaFactura(Token.IdLicencia, Token.IdUsuario, IdFactura);
                                        LNPedido.ActualizarEstatusPedido(Token, sesionRepDocGenCFD, idDocumento, "PAGADO");
                                        break;
                                    // The other types have no cleanup step; they only get the
                                    // failure message below.
                                    case ETipoDocumentoPOS.FacturaGlobal:
                                        break;
                                    case ETipoDocumentoPOS.NotaCredito:
                                        break;
                                    case ETipoDocumentoPOS.ReciboHonorario:
                                        break;
                                    case ETipoDocumentoPOS.Cotizacion:
                                        break;
                                    case ETipoDocumentoPOS.REP:
                                        break;
                                    default:
                                        break;
                                }
                                // The builder's own message is appended, for example the CFDI 4.0
                                // missing-field lines. When the builder produced an empty text
                                // with Exito true, the appended part is empty.
                                ret.Info.Mensaje = "Ocurrió un error al generar la cadena del documento: " + retTxt.Info.Mensaje;
                                ret.Exito = false;
                            }
                        }
                        else
                        {
                            ret.Info.Mensaje = "No se encontró una configuración de concepto para " + tipoDocumento.ToString().ToUpperInvariant() + " para la empresa " + empresa.Nombre;
                            ret.Exito = false;
                        }
                    }
                    else
                    {
                        ret.Info.Mensaje = "No fue posible obtener la información del documento";
                        ret.Exito = false;
                    }

                }
                else
                {
                    ret.Info.Mensaje = "El estatus actual de documento no permite generar CDFi.";
                    ret.Exito = false;
                }
            }
            catch (Exception ex)
            {
                // There is no separate ArgumentNullException catch here, so a null token or
                // session also ends in this handler, is logged and gets this generic message.
                ret.Info.Mensaje = "Ocurrió un error al generar el documento, para más información revisar la Bitácora de Errores";
                ret.Exito = false;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDocumentos.GenerarCadenaCFDi.cs");
            }
            dt2.Dispose();
            // This disposal runs on every path, because the method has no return inside the try
            // block.
            dtDocumentoGenerado.Dispose();
            return ret;
        }

        /// <summary>
        /// Regenerates an existing stamping-log entry instead of adding a new one. With prev, the
        /// entry comes from the extra-document log and only its PDF flag is reset. With
        /// soloReprocesarFormato, the PDF flag is reset and the file name and XML fields are
        /// rewritten, which requires the PDF to have been generated already. Otherwise the layout
        /// text is rebuilt from the current document, provided the entry has not been stamped yet.
        /// The stored layout version must match the configured one, except for quotes and
        /// Configuracion.
        /// </summary>
        public static EResultado ReprocesarDocumento(EToken Token, ESesion Sesion, Int32 idDocumento, ETipoDocumentoPOS tipoDocumento, Boolean soloReprocesarFormato, Boolean prev)
        {
            EResultado ret = new EResultado();
            DataTable dt2 = new DataTable();
            DataTable dtDocumento = new DataTable();
            Int32 tipoDoc;
            Int32 idTipoDoc = 0;
            Int32 idEmpresa = 0;

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Venta and FacturaGlobal share layout type 1. An invoice with global detail rows
                // switches to 11. Otherwise idDocumento becomes the invoice's IdDocumento, so the
                // log is then searched by that id.
                switch (tipoDocumento)
                {
                    case ETipoDocumentoPOS.Venta:
                    case ETipoDocumentoPOS.FacturaGlobal:
                        idTipoDoc = 1;
                        // With prev, a sale is read from orders and the extra-document log is
                        // used. In every other case the invoice is read.
                        if (prev && tipoDocumento == ETipoDocumentoPOS.Venta)
                            dtDocumento = Pedidos.ObtenerPedido(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        else
                        {
                            dtDocumento = Facturas.ObtenerFactura(Token.IdLicencia, Token.IdUsuario, idDocumento);
                            if (dtDocumento.Rows.Count > 0)
                            {
                                DataTable dt3 = DetalleFacturaGlobal.ObtenerDetalleFacturaGlobalPorIdFactura(Token.IdLicencia, Token.IdUsuario, idDocumento);
                                if (dt3.Rows.Count > 0)
                                    idTipoDoc = 11; //CFDi Global
                                else
                                    idDocumento = Convert.ToInt32(dtDocumento.Rows[0]["IdDocumento"]);
                            }
                        }
                        break;
                    // Credit notes, fee receipts, quotes and payment receipts keep the id passed
                    // in and read their own table; the layout number set here is part of the
                    // configuration key.
                    case ETipoDocumentoPOS.NotaCredito:
                        dtDocumento = NotasCredito.ObtenerNotaCredito(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 2;
                        break;
                    case ETipoDocumentoPOS.ReciboHonorario:
                        dtDocumento = Pedidos.ObtenerPedidoRecibosHonorarios(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 4;
                        break;
                    case ETipoDocumentoPOS.Cotizacion:
                        dtDocumento = Cotizaciones.ObtenerCotizacion(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 6;
                        break;
                    case ETipoDocumentoPOS.REP:
                        dtDocumento = RecepcionesPagos.ObtenerRecepcionPago(Token.IdLicencia, Token.IdUsuario, idDocumento);
                        idTipoDoc = 7;
                        break;
                }

                // With no document row, idEmpresa stays 0 and the configuration and company
                // lookups below run with company 0.
                if (dtDocumento.Rows.Count > 0) idEmpresa = Convert.ToInt32(dtDocumento.Rows[0]["IdEmpresa"]);
                // tipoDoc is the enum's numeric value, the key GenerarCadenaCFDi used when it
                // created the log entry.
                tipoDoc = Convert.ToInt32(tipoDocumento);

                DataTable dtBitacoraTimbrado;
                if (prev)
                    dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoDoctoExtraPorIdDocumento(Token.IdLicencia, idDocumento, tipoDoc);
                else
                    dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPorIdDocumento(Token.IdLicencia, idDocumento, tipoDoc);

                if (dtBitacoraTimbrado.Rows.Count > 0)
                {
                    Int32 IdbitacoraTimbrado = Convert.ToInt32(dtBitacoraTimbrado.Rows[0]["IdBitacoraTimbrado"]);
                    // Example: PDFGenerado false with soloReprocesarFormato true stops with "aún
                    // no esta generado". PDFGenerado false with a full reprocess continues.
                    if (Convert.ToBoolean(dtBitacoraTimbrado.Rows[0]["PDFGenerado"]) || !soloReprocesarFormato)
                    {
                        DataTable configCFDI = ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(Token.IdLicencia, Token.IdUsuario, idEmpresa, tipoDoc, idTipoDoc);
                        EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                        if (configCFDI.Rows.Count > 0)
                        {
                            if (prev)
                            {
                                // For prev nothing is rebuilt. The entry's PDF flag is set to
                                // false with the status text "Éxito", and the result of that
                                // update becomes the answer.
                                if (BitacoraTimbrado.MarcarComoPDFGeneradoBitacoraTimbrado(Token.IdUsuario, IdbitacoraTimbrado, false, "Éxito"))
                                {
                                    ret.Info.Mensaje = "El prev del documento se reprocesó con éxito";
                                    ret.Exito = true;
                                }
                                else
                                {
                                    ret.Info.Mensaje = "No fue posible reprocesar el prev del documento";
                                    ret.Exito = false;
                                }
                            }
                            else
                            {
                                // Uses the same "0100|" parsing as ObtenerDocumento: field 1 is
                                // the version the entry was generated with, and fields 2 and 3 are
                                // the series and folio used in the file name.
                                string[] eCFD = Utilerias.getLineBySubstring(dtBitacoraTimbrado.Rows[0]["Txt"].ToString(), "0100|").Split('|');
                                string versionBitacoraTimbrado = eCFD[1];
                                string noAprobacion = eCFD[2];
                                string fecha = eCFD[3];
                                string version = configCFDI.Rows[0]["Version"].ToString();
                                // Example: an entry generated with "3.3" while the configuration
                                // now says "4.0" is refused, with both versions in the message; a
                                // quote is let through whatever the versions are. Trim makes "
                                // 4.0" and "4.0" count as equal.
                                if ((versionBitacoraTimbrado.Trim() == version.Trim() || tipoDocumento == ETipoDocumentoPOS.Cotizacion) || tipoDocumento == ETipoDocumentoPOS.Configuracion)
                                {
                                    if (soloReprocesarFormato)
                                    {
                                        // The format-only path first resets the PDF flag; the
                                        // renaming and XML rewrites run only if that reset
                                        // succeeded.
                                        if (BitacoraTimbrado.MarcarComoPDFGeneradoBitacoraTimbrado(Token.IdUsuario, IdbitacoraTimbrado, false, "Éxito"))
                                        {
                                            // Uses the same naming formula as GenerarCadenaCFDi,
                                            // but idDocumento may have been replaced by the
                                            // invoice's IdDocumento in the switch above, so the
                                            // name ends with that id.
                                            string nombreXML = Token.IdLicencia + "_" + empresa.IdEmpresa + ((tipoDocumento == ETipoDocumentoPOS.Cotizacion && Utilerias.ValidaColumna(dtDocumento.Rows[0], "EsPedido") && Convert.ToBoolean(dtDocumento.Rows[0]["EsPedido"])) ? "PED" : "")
                                            + Utilerias.Abreviatura(tipoDocumento) + noAprobacion + fecha + "_" + idDocumento.ToString();

                                            bool reporc = BitacoraTimbrado.ActualizarNombreXMLBitacoraTimbrado(Token.IdUsuario, IdbitacoraTimbrado, nombreXML);
                                            // The stored TextoXml is written back unchanged. For a
                                            // stamped entry the stamped XML and its flag are
                                            // rewritten too, and that second result overwrites the
                                            // first, so only the last write decides the warning.
                                            bool updateBitacoraTimbrado = BitacoraTimbrado.ActualizarTextoXmlBitacoraTimbrado(Token.IdUsuario, IdbitacoraTimbrado, dtBitacoraTimbrado.Rows[0]["TextoXml"].ToString());

                                            if (Convert.ToBoolean(dtBitacoraTimbrado.Rows[0]["EsDocumentoTimbrado"]))
                                                updateBitacoraTimbrado = BitacoraTimbrado.MarcarComoXmlTimbradoBitacoraTimbrado(Token.IdUsuario, IdbitacoraTimbrado, Convert.ToBoolean(dtBitacoraTimbrado.Rows[0]["XmlTimbrado"]), dtBitacoraTimbrado.Rows[0]["TextoXmlTimbrado"].ToString());

                                            ret.Info.Mensaje = "El formato del documento se reprocesó con éxito";

                                            // Example: a failed rename with successful XML writes
                                            // gives "El formato del documento se reprocesó con
                                            // éxito, pero no fue posible:", then a new line and "-
                                            // Reprocesar el nombre del documento.". Exito stays
                                            // true in every combination.
                                            if (!reporc || !updateBitacoraTimbrado)
                                                ret.Info.Mensaje += ", pero no fue posible:";
                                            if (!reporc)
                                                ret.Info.Mensaje += Utilerias.SeparadorNuevaLinea + "- Reprocesar el nombre del documento.";
                                            if (!updateBitacoraTimbrado)
                                                ret.Info.Mensaje += Utilerias.SeparadorNuevaLinea + "- Corregir el XML.";

                                            ret.Exito = true;
                                        }
                                        else
                                        {
                                            ret.Info.Mensaje = "No fue posible reprocesar el formato del documento";
                                            ret.Exito = false;
                                        }
                                    }
                                    else
                                    {
                                        // An entry whose Timbrado flag is true is never rebuilt,
                                        // because its text has already been stamped.
                                        if (!Convert.ToBoolean(dtBitacoraTimbrado.Rows[0]["Timbrado"]))
                                        {
                                            if (dtDocumento.Rows.Count > 0)
                                            {
                                                EResultado retTxt;
                                                string txt;
                                                retTxt = GenerarCadenaFacturacion(Token, Sesion, idEmpresa, idTipoDoc, tipoDocumento, configCFDI, dtDocumento, out txt);
                                                if (retTxt.Exito && !string.IsNullOrEmpty(txt))
                                                {
                                                    // The new text replaces the text of the existing
                                                    // entry (IdbitacoraTimbrado) rather than adding a
                                                    // second entry, as GenerarCadenaCFDi would.
                                                    if (BitacoraTimbrado.ReprocesarDocumentoBitacoraTimbrado(Token.IdUsuario, IdbitacoraTimbrado, txt))
                                                    {
                                                        ret.Info.Mensaje = "El documento se reprocesó con éxito";
                                                        ret.Exito = true;
                                                    }
                                                    else
                                                    {
                                                        ret.Info.Mensaje = "No fue posible reprocesar el documento";
                                                        ret.Exito = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // The builder's message is passed on as it is; it is
                                                    // empty when the text came back empty with Exito
                                                    // true.
                                                    ret.Info.Mensaje = retTxt.Info.Mensaje;
                                                    ret.Exito = false;
                                                }
                                            }
                                            else
                                            {
                                                ret.Info.Mensaje = "No fue posible obtener los datos del documento";
                                                ret.Exito = false;
                                            }
                                        }
                                        else
                                        {
                                            ret.Info.Mensaje = "No es posible reprocesar el documento porque ya se timbró";
                                            ret.Exito = false;
                                        }
                                    }
                                }
                                else
                                {
                                    ret.Info.Mensaje = "Los documentos solo se pueden reprocesar en la misma versión de CFDi con la que se generaron, versión actual = " + versionBitacoraTimbrado.ToString() + " | versión solicitada " + version.ToString();
                                    ret.Exito = false;
                                }
                            }
                        }
                        else
                        {
                            ret.Info.Mensaje = "No se encontró una configuración de concepto para " + tipoDocumento.ToString() + " para la empresa " + empresa.Nombre;
                            ret.Exito = false;
                        }
                    }
                    else
                    {
                        ret.Info.Mensaje = "No fue posible reprocesar el formato del documento porque aún no esta generado";
                        ret.Exito = false;
                    }
                }
                else
                {
                    ret.Info.Mensaje = "No fue posible reprocesar el " + ((prev) ? "prev" : "documento") + " porque no se ha generado previamente";
                    ret.Exito = false;
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                ret.Info.Mensaje = "Ocurrió un error al reprocesar el formato del documento";
                ret.Exito = false;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFacturas.ReprocesarFormatoDocumento");
            }
            dt2.Dispose();
            dtDocumento.Dispose();
            return ret;
        }

        /// <summary>
        /// Turns one document row and its company configuration into the layout text the CFD
        /// builder produces, returned through txt. It first refuses expired 3.3 configurations and
        /// CFDI configurations with no certificate or key. It then collects payment, currency and
        /// cancellation-reason values by type, loads the detail rows and the receptor, and applies
        /// the version 4.0 receptor rules. Finally it fills the builder with document data, issuer,
        /// receptor and addenda, in that order, and asks it for the type's layout. Row 0 of
        /// configCFDI and of dtDocumento is read without a check; both callers test for rows before
        /// calling.
        /// </summary>
        private static EResultado GenerarCadenaFacturacion(EToken token, ESesion Sesion, int idEmpresa, int idTipoDocumentoIdea, ETipoDocumentoPOS tipoDocumento, DataTable configCFDI, DataTable dtDocumento, out string txt)
        {
            EResultado ret = new EResultado();
            ret.Exito = true;
            ret.Info.Mensaje = "";
            txt ="";
            String formaPago;
            String metodoPago;
            String claveFormaPago;
            String claveMetodoPago;
            String claveUsoCFDI;
            String ClaveMonedaExtranjera = "";
            String ClaveMotivoCancelacion = "";
            String UUIDSustitucion = "";
            Int32 IdPedido = 0;
            Int32 numeroGenerado;
            Int32 IdAlmacen = 0;
            decimal ValorTipoCambio = 0;
            DataTable dtDetalle = new DataTable();
            DataTable dtImpRetenidos = new DataTable();
            DataTable dtImpTrasladados = new DataTable();
            ECliente objCliente = new ECliente();

            // After Utilerias.FechaHoraFinProrrogaReformaFiscal, a configuration with Version
            // "3.3" is refused unless its IdTipoCFD is "4". The returned message carries that date
            // and time and a link to the concepts page.
            if (DateTime.Now > Utilerias.FechaHoraFinProrrogaReformaFiscal
                && configCFDI.Rows[0]["Version"].ToString() == "3.3" && configCFDI.Rows[0]["IdTipoCFD"].ToString() != "4")
            {
                ret.Exito = false;
                ret.Info.Mensaje = "El periodo para generar CFDi´s versión 3.3 terminó el " + Utilerias.FechaHoraFinProrrogaReformaFiscal.ToString("dd 'de' MMMM 'del' yyyy") + " a las " + Utilerias.FechaHoraFinProrrogaReformaFiscal.ToString("HH: mm:ss") + ", es necesario reconfigurar sus conceptos, puede hacerlo desde <a href=\"CatConceptos.aspx\" target=\"_blank\">aquí.</a> O consulte con el administrador del sistema.";
                return ret;
            }

            // A CFDI configuration needs a certificate, either as a URL or as a stored binary id.
            // The as Int32? cast gives null for DBNull, so the refusal happens only when both are
            // missing. Non-CFDI configurations skip this check and the key check below.
            if (string.IsNullOrWhiteSpace(configCFDI.Rows[0]["URLCer"].ToString()) && configCFDI.Rows[0]["IdBinarioConcepto2"] as Int32? == null && configCFDI.Rows[0]["TipoCFD"].ToString() == "CFDI")
            {
                ret.Exito = false;
                ret.Info.Mensaje = "El concepto del tipo documento " + configCFDI.Rows[0]["DescripcionAlterna"].ToString() + " no tiene configurado un Certificado válido,  puede configurarlo desde <a href=\"CatConceptos.aspx\" target=\"_blank\">aquí.</a> O consulte con el administrador del sistema.";
                return ret;
            }

            // Applies the same rule to the key: URLKey or IdBinarioConcepto3 must be present.
            if (string.IsNullOrWhiteSpace(configCFDI.Rows[0]["URLKey"].ToString()) && configCFDI.Rows[0]["IdBinarioConcepto3"] as Int32? == null && configCFDI.Rows[0]["TipoCFD"].ToString() == "CFDI")
            {
                ret.Exito = false;
                ret.Info.Mensaje = "El concepto del tipo documento " + configCFDI.Rows[0]["DescripcionAlterna"].ToString() + " no tiene configurado una llave publica válida,  puede configurarla desde <a href=\"CatConceptos.aspx\" target=\"_blank\">aquí.</a> O consulte con el administrador del sistema.";
                return ret;
            }

            formaPago = "";
            metodoPago = "";
            claveFormaPago = "";
            claveMetodoPago = "";
            claveUsoCFDI = "";
            // Folio must be an integer column on every type's row; it is passed to the builder as
            // the generated number.
            numeroGenerado = Convert.ToInt32(dtDocumento.Rows[0]["Folio"]);
            // Sale and global invoice rows expose FechaHora; every other type uses
            // FechaHoraAlta.
            DateTime fecha = (tipoDocumento == ETipoDocumentoPOS.Venta || tipoDocumento == ETipoDocumentoPOS.FacturaGlobal) ? Convert.ToDateTime(dtDocumento.Rows[0]["FechaHora"]) : Convert.ToDateTime(dtDocumento.Rows[0]["FechaHoraAlta"]);
            switch (tipoDocumento)
            {
                // For a quote, IdPedido holds the quote id, and its Observaciones text is carried
                // as the cancellation-reason value that later goes to the addenda.
                case ETipoDocumentoPOS.Cotizacion:
                    IdPedido = Convert.ToInt32(dtDocumento.Rows[0]["IdCotizacion"]);
                    ClaveMonedaExtranjera = dtDocumento.Rows[0]["ClaveMonedaExtranjera"].ToString();
                    ValorTipoCambio = Convert.ToDecimal(dtDocumento.Rows[0]["ValorTipoCambio"]);
                    IdAlmacen = Convert.ToInt32(dtDocumento.Rows[0]["IdAlmacen"]);
                    ClaveMotivoCancelacion = dtDocumento.Rows[0]["Observaciones"].ToString();
                    dtDetalle = DetalleCotizacion.ObtenerDetalleCotizacion(token.IdLicencia, token.IdUsuario, IdPedido);
                    dtImpRetenidos = Cotizaciones.ObtenerImpRetenidosPorCotizacion(token.IdLicencia, token.IdUsuario, IdPedido, IdAlmacen);
                    dtImpTrasladados = Cotizaciones.ObtenerImpTrasladadosPorCotizacion(token.IdLicencia, token.IdUsuario, IdPedido, IdAlmacen);
                    break;
                // Payment receipts use fixed values: use key "P01", currency "XXX" and exchange
                // rate zero. They have no payment method fields and no tax tables.
                case ETipoDocumentoPOS.REP:
                    IdPedido = Convert.ToInt32(dtDocumento.Rows[0]["IdRecepcionPago"]);
                    claveUsoCFDI = "P01";
                    ClaveMonedaExtranjera = "XXX";
                    ValorTipoCambio = decimal.Zero;
                    ClaveMotivoCancelacion = dtDocumento.Rows[0]["Observaciones"].ToString();
                    dtDetalle = DetalleRecepcionPago.ObtenerDetallesRecepcionPago(token.IdLicencia, token.IdUsuario, IdPedido);
                    break;
                default:
                    if (dtDocumento.Rows.Count > 0)
                    {
                        formaPago = dtDocumento.Rows[0]["DescripcionFormaPago"].ToString();
                        metodoPago = dtDocumento.Rows[0]["DescripcionMetodoPago"].ToString();
                        claveFormaPago = dtDocumento.Rows[0]["ClaveFormaPago"].ToString();
                        claveMetodoPago = dtDocumento.Rows[0]["ClaveMetodoPago"].ToString();
                        claveUsoCFDI = dtDocumento.Rows[0]["ClaveUsoCFDI"].ToString();
                        // A global invoice takes currency and rate from the order of its first
                        // detail row. Example: if that order's currency is blank and the company's
                        // currency key is empty too, "MXN" is used. IdPedido and IdAlmacen stay 0
                        // for a global invoice.
                        if (tipoDocumento == ETipoDocumentoPOS.FacturaGlobal)
                        {
                            ClaveMotivoCancelacion = dtDocumento.Rows[0]["Observaciones"].ToString();
                            dtDetalle = DetalleFacturaGlobal.ObtenerDetalleFacturaGlobalPorIdFactura(token.IdLicencia, token.IdUsuario, Convert.ToInt32(dtDocumento.Rows[0]["IdFactura"]));
                            if (dtDetalle.Rows.Count > 0)
                            {
                                EPedido objPedido = LNPedido.ObtenerPedido(token, Sesion, Convert.ToInt32(dtDetalle.Rows[0]["IdDocumento"]));
                                if (objPedido != null)
                                {
                                    ClaveMonedaExtranjera = objPedido.ClaveMonedaExtranjera;
                                    ValorTipoCambio = objPedido.ValorTipoCambio;
                                }
                            }
                            if (String.IsNullOrWhiteSpace(ClaveMonedaExtranjera))
                            {
                                EEmpresa objEmpresa = LNEmpresa.ObtenerEmpresa(token, Sesion, Convert.ToInt32(dtDocumento.Rows[0]["IdEmpresa"]));
                                ClaveMonedaExtranjera = String.IsNullOrEmpty(objEmpresa.Moneda.Clave) ? "MXN" : objEmpresa.Moneda.Clave;
                            }
                        }
                        else
                        {
                            // Sales, credit notes and fee receipts take IdPedido from the row and
                            // read currency, rate and warehouse from that order; a missing
                            // warehouse gives 0. For a fee receipt the order's Observaciones is
                            // used instead of the row's.
                            IdPedido = Convert.ToInt32(dtDocumento.Rows[0]["IdPedido"]);
                            EPedido objPedido = LNPedido.ObtenerPedido(token, Sesion, IdPedido);
                            ClaveMonedaExtranjera = objPedido.ClaveMonedaExtranjera;
                            ValorTipoCambio = objPedido.ValorTipoCambio;
                            IdAlmacen = objPedido.Almacen is null? 0: objPedido.Almacen.IdAlmacen;
                            ClaveMotivoCancelacion = (tipoDocumento == ETipoDocumentoPOS.ReciboHonorario) ? objPedido.Observaciones : dtDocumento.Rows[0]["Observaciones"].ToString();

                            // The UUID of the order's invoice, if there is one, is what the
                            // credit-note layout receives as the related CFDI.
                            UUIDSustitucion = objPedido.Factura?.UUID;
                            dtDetalle = DetallePedido.ObtenerDetallePedido(token.IdLicencia, token.IdUsuario, IdPedido);
                        }
                        // For a global invoice these order tax queries run with IdPedido and
                        // IdAlmacen still at 0.
                        dtImpRetenidos = Pedidos.ObtenerImpRetenidosPorPedido(token.IdLicencia, token.IdUsuario, IdPedido, IdAlmacen);
                        dtImpTrasladados = Pedidos.ObtenerImpTrasladadosPorPedido(token.IdLicencia, token.IdUsuario, IdPedido, IdAlmacen);
                    }
                    break;
            }

            // No detail rows, or a null client, is not reported through ret. Exito stays true and
            // txt stays "". Callers must therefore test txt as well as Exito; GenerarCadenaCFDi
            // and ReprocesarDocumento both do.
            if (dtDetalle.Rows.Count > 0)
            {
                // A global invoice never loads a client. The receptor is the fixed RFC
                // XAXX010101000 with "PUBLICO EN GENERAL", and the billing-data override below is
                // skipped for it.
                if (tipoDocumento == ETipoDocumentoPOS.FacturaGlobal)
                {
                    objCliente.RFC = "XAXX010101000";
                    objCliente.RazonSocial = "PUBLICO EN GENERAL";
                }
                else
                    objCliente = LNCliente.ObtenerCliente(token, Sesion, Convert.ToInt32(dtDocumento.Rows[0]["IdCliente"]));
                
                if(objCliente != null)
                {
                    CFD cFD = new CFD();
                    // The place of issue depends on the configured source, the company and the
                    // warehouse. It is used to convert the document time through LNSAT and, under
                    // 4.0, as the postal code for the RFCs XAXX010101000 and XEXX010101000.
                    String LugarExpedicion = cFD.ObtenerLugarExpedicion(token.IdLicencia, token.IdUsuario, configCFDI.Rows[0]["FuenteLugarExpedicion"].ToString(), idEmpresa, IdAlmacen);

                    fecha = LNSAT.ObtenerFechaHoraPorCP(token, new ESesion(), fecha, LugarExpedicion);
                    // The use key from the switch is set first. A ClaveUsoCFDI column on the row,
                    // and the 4.0 and 3.3 rules further down, can still replace it.
                    objCliente.ClaveUsoCFDI = claveUsoCFDI;

                    // When the row carries its own billing data (column RFCFactura), that data
                    // overrides the client record. RazonSocial and CorreoContacto fall back to "",
                    // while the address fields fall back to the client's values.
                    Boolean ExisteRFC = (dtDocumento.Columns.Contains("RFCFactura") && tipoDocumento != ETipoDocumentoPOS.FacturaGlobal);
                    if (ExisteRFC)
                    {
                        string RFC = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "RFCFactura") ? dtDocumento.Rows[0]["RFCFactura"].ToString() : "");
                        objCliente.RazonSocial = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "RazonSocialFactura") ? dtDocumento.Rows[0]["RazonSocialFactura"].ToString() : "");
                        objCliente.CorreoContacto = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "CorreoContacto") ? dtDocumento.Rows[0]["CorreoContacto"].ToString() : "");

                        // Example: if the client's RFC differs from RFCFactura, the row's RFC is
                        // used and Telefono1 becomes "". If they match, Telefono1 comes from the
                        // row when that column is valid, and otherwise stays the client's.
                        if (objCliente.RFC != RFC)
                        {
                            objCliente.Telefono1 = "";
                            objCliente.RFC = RFC;
                        }
                        else
                            objCliente.Telefono1 = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "Telefono1") ? dtDocumento.Rows[0]["Telefono1"].ToString() : objCliente.Telefono1);

                        objCliente.CP = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "CP") ? dtDocumento.Rows[0]["CP"].ToString() : objCliente.CP);
                        objCliente.Calle = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "Calle") ? dtDocumento.Rows[0]["Calle"].ToString() : objCliente.Calle);
                        objCliente.NoInt = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "NoInt") ? dtDocumento.Rows[0]["NoInt"].ToString() : objCliente.NoInt);
                        objCliente.NoExt = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "NoExt") ? dtDocumento.Rows[0]["NoExt"].ToString() : objCliente.NoExt);
                        objCliente.Colonia = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "Colonia") ? dtDocumento.Rows[0]["Colonia"].ToString() : objCliente.Colonia);
                        objCliente.ReferenciaDomicilio = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "ReferenciaDomicilio") ? dtDocumento.Rows[0]["ReferenciaDomicilio"].ToString() : objCliente.ReferenciaDomicilio);
                        objCliente.Municipio = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "Municipio") ? dtDocumento.Rows[0]["Municipio"].ToString() : objCliente.Municipio);
                        // The city id comes from the row when that column is valid, and otherwise
                        // from the client's city. City, state and country names are then reloaded
                        // from Ciudades by that id; if no city row is found, they are blanked
                        // wherever those objects exist.
                        int idCiudad = (Utilerias.ValidaColumna(dtDocumento.Rows[0], "IdCiudad") ? Convert.ToInt32(dtDocumento.Rows[0]["IdCiudad"]) : objCliente.Ciudad.IdCiudad);
                        DataTable dtCiudad = Ciudades.ObtenerCiudad(token.IdLicencia, token.IdUsuario, idCiudad);
                        if (dtCiudad.Rows.Count > 0)
                        {
                            objCliente.Ciudad.Nombre = (dtCiudad.Rows[0]["Nombre"].ToString());
                            objCliente.Ciudad.Estado.Nombre = (dtCiudad.Rows[0]["NombreEstado"].ToString());
                            objCliente.Ciudad.Estado.Pais.Nombre = (dtCiudad.Rows[0]["NombrePais"].ToString());
                        }
                        else
                        {
                            if(objCliente.Ciudad != null)
                            objCliente.Ciudad.Nombre = ("");
                            if(objCliente.Ciudad?.Estado != null)
                                objCliente.Ciudad.Estado.Nombre = ("");
                            if(objCliente.Ciudad?.Estado?.Pais != null)
                                objCliente.Ciudad.Estado.Pais.Nombre = ("");
                        }
                    }

                    // Regime and use keys on the document row win over the client's, for every
                    // type whose row has these columns.
                    if (dtDocumento.Columns.Contains("ClaveRegimenFiscal"))
                        objCliente.ClaveRegimenFiscal = dtDocumento.Rows[0]["ClaveRegimenFiscal"].ToString();
                    if (dtDocumento.Columns.Contains("ClaveUsoCFDI"))
                        objCliente.ClaveUsoCFDI = dtDocumento.Rows[0]["ClaveUsoCFDI"].ToString();

                    // Under 4.0, except when IdTipoCFD is "4", a business name "PUBLICO EN
                    // GENERAL" forces RFC XAXX010101000, and both listed RFCs get regime "616" and
                    // the place of issue as postal code. Regime and postal code are then required,
                    // and each missing one adds a line. Example: with both blank there are two
                    // lines, Exito is false and txt stays "".
                    if (configCFDI.Rows[0]["Version"].ToString() == "4.0" && configCFDI.Rows[0]["IdTipoCFD"].ToString() != "4")
                    {
                        if (objCliente.RazonSocial == "PUBLICO EN GENERAL") objCliente.RFC = "XAXX010101000";
                        if (objCliente.RFC == "XAXX010101000" || objCliente.RFC == "XEXX010101000")
                        {
                            objCliente.ClaveRegimenFiscal = "616";
                            objCliente.CP = LugarExpedicion;
                        }

                        if (String.IsNullOrWhiteSpace(objCliente.ClaveRegimenFiscal))
                            ret.Info.Mensaje += "Para CFDi versión 4.0 el campo Regimen Fiscal del cliente es obligatorio.\n";
                        if (String.IsNullOrWhiteSpace(objCliente.CP))
                            ret.Info.Mensaje += "Para CFDi versión 4.0 el campo Código Postal del cliente es obligatorio.\n";

                        if (!String.IsNullOrWhiteSpace(ret.Info.Mensaje.ToString()))
                        {
                            ret.Exito = false;
                            return ret;
                        }
                    }

                    // A 4.0 payment receipt always gets "CP01", and under 3.3 the RFC
                    // XEXX010101000 gets "P01". These rules run after the row columns, so they
                    // override them.
                    if (configCFDI.Rows[0]["Version"].ToString() == "4.0" && tipoDocumento == ETipoDocumentoPOS.REP)
                        objCliente.ClaveUsoCFDI = "CP01";
                    if (configCFDI.Rows[0]["Version"].ToString() == "3.3" && objCliente.RFC == "XEXX010101000")
                        objCliente.ClaveUsoCFDI = "P01";


                    // The builder keeps the layout number passed in; only a quote whose row has
                    // EsPedido true switches it to 7 below.
                    cFD.tipoDocumentoIdea = idTipoDocumentoIdea;
                    if (Convert.ToBoolean(configCFDI.Rows[0]["UsaComplementoSPC"]))
                        cFD.contieneComplementoSPC = true;
                    // Quotes, global invoices and sales are set up with the row's Serie column.
                    // Only global invoices pass their IdFactura; the others pass 0. All other
                    // types use the overload without a series.
                    if (tipoDocumento == ETipoDocumentoPOS.Cotizacion || tipoDocumento == ETipoDocumentoPOS.FacturaGlobal || tipoDocumento == ETipoDocumentoPOS.Venta)
                    {
                        cFD.EstablecerDatosCFDConSerie(token.IdLicencia, token.IdUsuario, idEmpresa, (Int32)tipoDocumento, IdPedido, numeroGenerado, fecha, metodoPago, formaPago, "", "", claveFormaPago, claveMetodoPago, objCliente.ClaveUsoCFDI, ClaveMonedaExtranjera, ValorTipoCambio, dtDocumento.Rows[0]["Serie"].ToString(), (tipoDocumento == ETipoDocumentoPOS.FacturaGlobal ? Convert.ToInt32(dtDocumento.Rows[0]["IdFactura"]) : 0));
                        if(tipoDocumento == ETipoDocumentoPOS.Cotizacion) cFD.tipoDocumentoIdea = (Convert.ToBoolean(dtDocumento.Rows[0]["EsPedido"]) ? 7 : idTipoDocumentoIdea);
                    }
                    else
                    {
                        cFD.EstablecerDatosCFD(token.IdLicencia, token.IdUsuario, idEmpresa, (Int32)tipoDocumento, IdPedido, numeroGenerado, fecha, metodoPago, formaPago, "", "", claveFormaPago, claveMetodoPago, objCliente.ClaveUsoCFDI, ClaveMonedaExtranjera, ValorTipoCambio);

                    };

                    // Issuer data is resolved from the same place-of-issue source, company and
                    // warehouse used for LugarExpedicion above.
                    cFD.EstablecerDatosEmisor(token.IdLicencia, token.IdUsuario, configCFDI.Rows[0]["FuenteLugarExpedicion"].ToString(), idEmpresa, IdAlmacen);
                    // City, state and country names are read through null-conditional access, so a
                    // client without a city object sends nulls here.
                    cFD.EstablecerDatosReceptor(token.IdLicencia, token.IdUsuario,
                        objCliente.RFC, objCliente.RazonSocial, objCliente.CorreoContacto, objCliente.Calle, objCliente.NoInt, objCliente.NoExt, objCliente.Colonia, 
                        objCliente.Ciudad?.Nombre, objCliente.ReferenciaDomicilio, objCliente.Municipio, objCliente.Ciudad?.Estado?.Nombre, objCliente.Ciudad?.Estado?.Pais?.Nombre, objCliente.CP, objCliente.ClaveRegimenFiscal);

                    // The addenda receives the cancellation-reason value gathered per type (for
                    // several types the Observaciones text) and the phone decided above.
                    cFD.EstablecerDatosAdenda(token.IdLicencia, token.IdUsuario, ClaveMotivoCancelacion, objCliente.Telefono1);
                    switch (tipoDocumento)
                    {
                        case ETipoDocumentoPOS.FacturaGlobal:
                            txt = cFD.GenerarArchivoLayoutCFDGlobalRetString(token.IdLicencia, token.IdUsuario, dtDetalle, Convert.ToInt32(dtDocumento.Rows[0]["IdFactura"]));
                            break;
                        case ETipoDocumentoPOS.NotaCredito:
                            // Credit notes are flagged as related CFDI and given the UUID of the
                            // order's invoice together with the order id.
                            cFD.esCFDIRelacionadoCFD = true;
                            txt = cFD.GenerarArchivoLayoutCFDNotaCreditoRetString(token.IdLicencia, token.IdUsuario, dtDetalle, UUIDSustitucion, IdPedido);
                            break;
                        case ETipoDocumentoPOS.ReciboHonorario:
                            // Fee receipts pass the row's ISR retention amount; quotes pass zero.
                            txt = cFD.GenerarCadenaLayoutCFD(token.IdLicencia, token.IdUsuario, dtDetalle, idEmpresa, ETipoDocumentoPOS.ReciboHonorario, IdPedido, Convert.ToDecimal(dtDocumento.Rows[0]["ImpuestosRetenidosISR_RTP"]));
                            break;
                        case ETipoDocumentoPOS.Cotizacion:
                            txt = cFD.GenerarCadenaLayoutCFD(token.IdLicencia, token.IdUsuario, dtDetalle, idEmpresa, ETipoDocumentoPOS.Cotizacion, IdPedido, decimal.Zero);
                            break;
                        case ETipoDocumentoPOS.REP:
                            // Payment fields are read from the row as strings and parsed with
                            // DateTime.Parse and Decimal.Parse, so they follow the current
                            // culture's formats.
                            txt = cFD.GenerarArchivoLayoutCFDREPRetString(token.IdLicencia, token.IdUsuario, DateTime.Parse(dtDocumento.Rows[0]["FechaPago"].ToString()), dtDocumento.Rows[0]["ClaveFormaPago"].ToString(), dtDocumento.Rows[0]["ClaveMoneda"].ToString(), Decimal.Parse(dtDocumento.Rows[0]["ValorTipoCambio"].ToString()), Decimal.Parse(dtDocumento.Rows[0]["MontoPago"].ToString()), dtDocumento.Rows[0]["NumeroOperacion"].ToString(), dtDocumento.Rows[0]["RFCEmisorCtaOrd"].ToString(), dtDocumento.Rows[0]["NombreBancoOrdExt"].ToString(), dtDocumento.Rows[0]["CuentaOrd"].ToString(), dtDocumento.Rows[0]["RFCEmisorCtaBen"].ToString(), dtDocumento.Rows[0]["CuentaBen"].ToString(), dtDocumento.Rows[0]["TipoCadenaPago"].ToString(), dtDocumento.Rows[0]["CertificadoPago"].ToString(), dtDocumento.Rows[0]["CadenaOriginalPago"].ToString(), dtDocumento.Rows[0]["SelloPago"].ToString(), dtDetalle,"", idEmpresa.ToString());
                            break;
                        default:
                            // The default branch covers the sale (Venta). It builds the layout with the
                            // IdFactura column, not IdPedido, so a sale's dtDocumento must be
                            // an invoice row.
                            txt = cFD.GenerarCadenaLayoutCFD(token.IdLicencia, token.IdUsuario, dtDetalle, idEmpresa, ETipoDocumentoPOS.Venta, Convert.ToInt32(dtDocumento.Rows[0]["IdFactura"]), decimal.Zero);
                            break;
                    }
                }
                else
                {
                    //No hay registro de ese cliente en la tabla de la empresa.
                    LNBitacoras.RegistrarError(token, Sesion, new ApplicationException("No se pudieron cargar los datos del cliente al generar la cadena facturación"), "LNDocumentos.cs.generarCadenaFacturacion");
                }
            }
            else
            {
                LNBitacoras.RegistrarError(token, Sesion, new ApplicationException("No se pudieron cargar los datos de los detalles del documento al generar la cadena facturación"), "LNDocumentos.cs.generarCadenaFacturacion");
            }
            // The early returns above leave before these disposals run.
            dtDetalle.Dispose();
            dtImpRetenidos.Dispose();
            dtImpTrasladados.Dispose();
            return ret;
        }
#endregion 

        /// <summary>
        /// Asks the stamping web service for a CFDI's status. It sends a GET to the base URL plus
        /// "querystatus", with UUID, both RFCs and total as parameters and with licence,
        /// subscription key and identity token as headers. It returns null for null arguments. On a
        /// failure it returns a new EEstatusDocumentoSAT whose Estado carries a message, instead of
        /// throwing.
        /// </summary>
        public static EEstatusDocumentoSAT ObtenerEstatusAnteElSAT(EToken Token, ESesion Sesion, EDocumentoConsultarEstatusSAT DocumentoAConsultar, Guid? IdentityIDCONTPAQi)
        {
            EEstatusDocumentoSAT ret = null;
            WsBase wsApi = new WsBase();
            try
            {
                if (Token == null || Sesion == null || DocumentoAConsultar == null) throw new ArgumentNullException(Token == null ? "Token" : Sesion == null ? "Sesion" : "DocumentoAConsultar");
                
                // The licence header is the token's NickName with every "@" removed. A null
                // identity token gives an empty header value, because a null Guid? converts to an
                // empty string.
                ret = wsApi.Get<EEstatusDocumentoSAT>(Utilerias.UrlWebServiceISV + "querystatus",  new WsParametro[] {
                    new WsParametro("UUID", DocumentoAConsultar.UUID, EwsTipoParametro.Parametro),
                    new WsParametro("IssuerRFC", DocumentoAConsultar.RFCEmisor, EwsTipoParametro.Parametro),
                    new WsParametro("ReceiverRFC", DocumentoAConsultar.RFCReceptor, EwsTipoParametro.Parametro),
                    new WsParametro("Total", DocumentoAConsultar.ImporteTotalDocumento, EwsTipoParametro.Parametro),
                    new WsParametro("licenseId", Token.NickName.Replace("@", ""), EwsTipoParametro.Header),
                    new WsParametro("Ocp-Apim-Subscription-Key", Utilerias.APIKeyTimbrado, EwsTipoParametro.Header),
                    new WsParametro("token", IdentityIDCONTPAQi.ToString(), EwsTipoParametro.Header)
                });
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                ret = new EEstatusDocumentoSAT();
                // Service errors of these two kinds are recorded against the log entry, with user
                // 1 and entry 0 as fallbacks when the token or document is missing. A user error's
                // message becomes Estado. An internal error mentioning "Comprobante" keeps only
                // the text before the first "-": "Comprobante no encontrado - detalle" gives
                // "Comprobante no encontrado". An internal message without "-" leaves Estado
                // unset.
                if (ex is ErroresInternos || ex is ErroresUsuario)
                {
                    ErroresServicios.ActualizarErrores(Token?.IdUsuario ?? 1, DocumentoAConsultar?.IdBitacoraTimbrado ?? 0, ex);
                    ErroresUsuario eu = ex as ErroresUsuario;
                    if (eu != null) ret.Estado = eu.Mensaje;
                    ErroresInternos ei = ex as ErroresInternos;
                    if (ei != null && ei.Mensaje.Contains("Comprobante"))
                    {
                        string[] MensajeSPlit = ei.Mensaje.Split('-');
                        if (MensajeSPlit.Length > 1) ret.Estado = MensajeSPlit[0].Trim();
                    }
                }
                else
                {
                    // Any other exception goes to the general error log and gets a fixed message.
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDocumentos.ObtenerEstatusAnteElSAT.cs");
                    ret.Estado = "Ocurrió un error al obtener el estatus del documento ante el SAT, para másinformación revisar la Bitácora de Errores";
                }
            }
            return ret;
        }

        /// <summary>
        /// Requests cancellation of a stamped CFDI, in a fixed order. It opens an operation log
        /// entry, rebuilds the document from its stamping-log text to get the reason key and
        /// substitution UUID, signs the request and stores the request XML. It then posts to
        /// "cancelrequest", stores the acknowledgement XML and closes the operation entry. The
        /// request is stored before posting, so it remains even when the post fails. ret stays null
        /// unless the post returned an acknowledgement.
        /// </summary>
        public static EAcuseCancelacionSAT SolicitarCancelacionCFDiAnteElSAT(EToken Token, ESesion Sesion, Guid? IdentityIDCONTPAQi, EBitacoraTimbrado BitacoraTimbrado)
        {
            EAcuseCancelacionSAT ret = null;
            try
            {
                if (Token == null || Sesion == null || BitacoraTimbrado == null) throw new ArgumentNullException(Token == null ? "Token" : BitacoraTimbrado == null ? "BitacoraTimbrado" : "Sesión");
                // The company shown in the log text is the part of RutaFormatoRTM between
                // "Facturacion\" and "\Formatos", followed by the issuer RFC.
                EBitacoraOperacion objBit = LNBitacoras.AgregarBitacoraOperacionRetEntidad(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDocumentos.SolicitarCancelacionCFDiAnteElSAT", "Se solicito la cancelación del documento " + BitacoraTimbrado.Serie + BitacoraTimbrado.Folio + " de la empresa " + Utilerias.getBetween(BitacoraTimbrado.RutaFormatoRTM, "Facturacion\\", "\\Formatos") + " " + BitacoraTimbrado.RFCEmisor);
                // Calls the log-based ObtenerDocumento, which returns an empty EDocumento when the
                // log text cannot be read; the reason key and substitution UUID are then taken
                // from that empty document.
                EDocumento objDoc = ObtenerDocumento(Token, Sesion, BitacoraTimbrado.IdDocumento, BitacoraTimbrado.TipoDocumento);

                System.Xml.XmlDocument docCancel = LNXML.FirmarXmlSolicitudCancelacion(Token, Sesion, BitacoraTimbrado, objDoc.ClaveMotivoCancelacion, objDoc.FolioSustitucion);
                LNBitacoraTimbrado.ActualizarTextoXmlSolicitudCancelacion(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, docCancel.OuterXml);

                WsBase wsApi = new WsBase();
                ret = wsApi.Post<EAcuseCancelacionSAT>(Utilerias.UrlWebServiceISV + "cancelrequest" , docCancel.OuterXml, new WsParametro[] {
                    new WsParametro("licenseId", Token.NickName.Replace("@", ""), EwsTipoParametro.Header),
                    new WsParametro("Ocp-Apim-Subscription-Key", Utilerias.APIKeyTimbrado, EwsTipoParametro.Header),
                    new WsParametro("token", IdentityIDCONTPAQi.ToString(), EwsTipoParametro.Header)
                });

                // A missing acknowledgement is turned into an ErroresUsuario so that it is
                // recorded through ErroresServicios below, like a service error. The
                // acknowledgement XML and the end time are then not written.
                if (ret == null) throw new ErroresUsuario
                {
                    TipoError = TiposErrores.UsuarioOPContraseñaIncorrecta,
                    Mensaje = "Ocurrió un error al obtener el acuse de cancelación del documento."
                };


                LNBitacoraTimbrado.ActualizarTextoXmlAcuseCancelacion(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, ret.TextoXML);
                LNBitacoras.ActualizarFechaHoraFinBitacora(Token, Sesion, objBit);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                // As in the status query, the two service error kinds go to ErroresServicios with
                // fallbacks of user 1 and entry 0; all other exceptions go to the general error
                // log.
                if (ex is ErroresInternos || ex is ErroresUsuario)
                    ErroresServicios.ActualizarErrores(Token?.IdUsuario ?? 1, BitacoraTimbrado?.IdBitacoraTimbrado ?? 0, ex);
                else
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDocumentos.ObtenerEstatusAnteElSAT.cs");
            }
            return ret;
        }

        /// <summary>
        /// This is the variant that posts the signed request with headers from ConfiguracionV3. The
        /// request XML is sent with a JSON content type. A successful answer carrying the acuse XML
        /// is returned; any other answer is recorded as an error and gives null.
        /// </summary>
        public static EAcuseCancelacionSAT SolicitarCancelacionCFDiAnteElSATV3(EToken Token, ESesion Sesion, Guid? IdentityIDCONTPAQi, EBitacoraTimbrado BitacoraTimbrado, TimbradoV3.ConfigurationV3 ConfiguracionV3)
        {
            EAcuseCancelacionSAT ret = null;
            try
            {
                if (Token == null || Sesion == null || BitacoraTimbrado == null) throw new ArgumentNullException(Token == null ? "Token" : BitacoraTimbrado == null ? "BitacoraTimbrado" : "Sesión");
                EBitacoraOperacion objBit = LNBitacoras.AgregarBitacoraOperacionRetEntidad(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDocumentos.SolicitarCancelacionCFDiAnteElSAT", "Se solicito la cancelación del documento " + BitacoraTimbrado.Serie + BitacoraTimbrado.Folio + " de la empresa " + Utilerias.getBetween(BitacoraTimbrado.RutaFormatoRTM, "Facturacion\\", "\\Formatos") + " " + BitacoraTimbrado.RFCEmisor);
                EDocumento objDoc = ObtenerDocumento(Token, Sesion, BitacoraTimbrado.IdDocumento, BitacoraTimbrado.TipoDocumento);

                System.Xml.XmlDocument docCancel = LNXML.FirmarXmlSolicitudCancelacion(Token, Sesion, BitacoraTimbrado, objDoc.ClaveMotivoCancelacion, objDoc.FolioSustitucion);
                LNBitacoraTimbrado.ActualizarTextoXmlSolicitudCancelacion(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, docCancel.OuterXml);

                // A new HttpClient is created for each call, with the product, application,
                // licence and subscription headers from ConfiguracionV3 as default headers, and it
                // is disposed once the response has been read.
                HttpClient client = new HttpClient();
                string url = Utilerias.UrlWebServiceISV + "cancel";

                client.DefaultRequestHeaders.Add("x-product", ConfiguracionV3.XProduct);
                client.DefaultRequestHeaders.Add("x-product-type", ConfiguracionV3.XProductType);
                client.DefaultRequestHeaders.Add("x-product-version", ConfiguracionV3.XProductVersion);
                client.DefaultRequestHeaders.Add("x-application-id", ConfiguracionV3.XApplicationId);
                client.DefaultRequestHeaders.Add("X-License-Code", ConfiguracionV3.XLicenceCode);
                client.DefaultRequestHeaders.Add("X-Service-Id", ConfiguracionV3.XServiceId);
                client.DefaultRequestHeaders.Add("licenseId", ConfiguracionV3.LicenceId);
                client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", ConfiguracionV3.SubscriptionKey);

                // The variable named json holds the signed XML text unchanged; it is sent as UTF-8
                // bytes.
                string json = docCancel.OuterXml;

                HttpResponseMessage response;
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);

                using (ByteArrayContent content = new ByteArrayContent(bytes))
                {
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                    // .Result blocks the calling thread until the response arrives.
                    response = client.PostAsync(url, content).Result;
                }
                // The acknowledgement is read as in the other variant: the acuse XML sent as a
                // JSON string fills the entity and its TextoXML.
                if (response.IsSuccessStatusCode && WsHelpers.ValidarRespuestaXML(response.Content.ReadAsStringAsync().Result, out string acuseXML))
                {
                    ret = Utilerias.FromXml<EAcuseCancelacionSAT>(acuseXML);
                    ret.TextoXML = acuseXML;
                }
                client.Dispose();
                // A non-success status, or a body that fails ValidarRespuestaXML, leaves ret null
                // and ends up as this user error.
                if (ret == null) throw new ErroresUsuario
                {
                    TipoError = TiposErrores.UsuarioOPContraseñaIncorrecta,
                    Mensaje = "Ocurrió un error al obtener el acuse de cancelación del documento."
                };


                LNBitacoraTimbrado.ActualizarTextoXmlAcuseCancelacion(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, ret.TextoXML);
                LNBitacoras.ActualizarFechaHoraFinBitacora(Token, Sesion, objBit);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                if (ex is ErroresInternos || ex is ErroresUsuario)
                    ErroresServicios.ActualizarErrores(Token?.IdUsuario ?? 1, BitacoraTimbrado?.IdBitacoraTimbrado ?? 0, ex);
                else
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDocumentos.ObtenerEstatusAnteElSAT.cs");
            }
            return ret;
        }

        /// <summary>
        /// Extension method on ETipoDocumentoPOS that gives each listed type its layout number,
        /// from 1 to 11; unlisted types, Configuracion among them, give 0. GenerarCadenaCFDi writes
        /// the same numbers for its six types directly. ReprocesarDocumento does too, except that a
        /// sale or global invoice starts at 1 and switches to 11 only when global detail rows
        /// exist.
        /// </summary>
        public static Int32 ObtenerTipoDocumentoIdea(this ETipoDocumentoPOS TipoDocumento)
        {
            Int32 idtipoDocumentoIdea = 0;
            switch (TipoDocumento)
            {
                case ETipoDocumentoPOS.Venta:
                    idtipoDocumentoIdea = 1;
                    break;
                case ETipoDocumentoPOS.NotaCredito:
                    idtipoDocumentoIdea = 2;
                    break;
                case ETipoDocumentoPOS.Recibo:
                    idtipoDocumentoIdea = 3;
                    break;
                case ETipoDocumentoPOS.ReciboHonorario:
                    idtipoDocumentoIdea = 4;
                    break;
                case ETipoDocumentoPOS.Factura:
                    idtipoDocumentoIdea = 5;
                    break;
                case ETipoDocumentoPOS.Cotizacion:
                    idtipoDocumentoIdea = 6;
                    break;
                case ETipoDocumentoPOS.REP:
                    idtipoDocumentoIdea = 7;
                    break;
                case ETipoDocumentoPOS.ReporteDeVentaDiaria:
                    idtipoDocumentoIdea = 8;
                    break;
                case ETipoDocumentoPOS.ReporteDeVentaMensual:
                    idtipoDocumentoIdea = 9;
                    break;
                case ETipoDocumentoPOS.CorteDeCaja:
                    idtipoDocumentoIdea = 10;
                    break;
                case ETipoDocumentoPOS.FacturaGlobal:
                    idtipoDocumentoIdea = 11;
                    break;
            }
            return idtipoDocumentoIdea;
        }

        #region Documentos Extra

        /// <summary>
        /// Reads a company's extra-document records, passing NumeroRegistros to the data layer, and
        /// maps one EDocumentoExtra per row. The list is empty when there are no rows, when the
        /// token or session is null, or after a logged error.
        /// </summary>
        public static List<EDocumentoExtra> ObtenerDocumentosExtra(EToken Token, ESesion Sesion, int IdEmpresa, int NumeroRegistros)
        {
            List<EDocumentoExtra> DocumentosExtra = new List<EDocumentoExtra>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt = Documentos.ObtenerDocumentoExtra(Token.IdLicencia, Token.IdUsuario, IdEmpresa, NumeroRegistros);
                if (dt != null && dt.Rows.Count > 0)
                    DocumentosExtra = dt.AsEnumerable().Select(dr => new EDocumentoExtra(dr)).ToList();
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDocumentos.ObtenerDocumentosExtra"); }
            return DocumentosExtra;
        }

        /// <summary>
        /// Does the same for detail lines, mapping one EDetalleDocumentoExtra per row.
        /// </summary>
        public static List<EDetalleDocumentoExtra> ObtenerDetalleDocumentosExtra(EToken Token, ESesion Sesion, int IdEmpresa, int NumeroRegistros)
        {
            List<EDetalleDocumentoExtra> DetallesDocumentosExtra = new List<EDetalleDocumentoExtra>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt = Documentos.ObtenerDetalleDocumentoExtra(Token.IdLicencia, Token.IdUsuario, IdEmpresa, NumeroRegistros);
                if (dt != null && dt.Rows.Count > 0)
                    DetallesDocumentosExtra = dt.AsEnumerable().Select(dr => new EDetalleDocumentoExtra(dr)).ToList();
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDocumentos.ObtenerDetalleDocumentosExtra"); }
            return DetallesDocumentosExtra;
        }
        /// <summary>
        /// Validates the ids, sends the entity and its five external identifiers to
        /// Documentos.ActualizarDocumentoExtra, and writes the returned IdDocumentoExtra back into
        /// the entity passed in. Unlike the reading methods, this one reports a null argument: the
        /// catch puts the exception's message into the result with Error state.
        /// </summary>
        public static EResultado ActualizarDocumentoExtra(EToken Token, ESesion Sesion, EDocumentoExtra DocumentoExtra)
        {
            EResultado resultado = new EResultado();
            resultado.Info.Mensaje = "";
            try
            {
                if (Token == null || Sesion == null || DocumentoExtra == null) throw new ArgumentNullException(Token == null ? "Token" : DocumentoExtra == null ? "DocumentoExtra" : "Sesión");

                // Each invalid id adds its own line. Example: IdEmpresa 0 and IdDocumento 0 give
                // two lines and Exito false, and the database is not called.
                if (DocumentoExtra.IdEmpresa < 1)
                    resultado.Info.Mensaje += "La Empresa no es válida.\n";
                if (DocumentoExtra.IdTipoDocumento < 1)
                    resultado.Info.Mensaje += "El Tipo Documento no es válido.\n";
                if (DocumentoExtra.IdDocumento < 1)
                    resultado.Info.Mensaje += "El Documento no es válido.\n";

                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {
                    resultado.Exito = false;
                    return resultado;
                }

                DataTable dt = Documentos.ActualizarDocumentoExtra(Token.IdLicencia, Token.IdUsuario, DocumentoExtra.IdEmpresa, DocumentoExtra.IdTipoDocumento, DocumentoExtra.IdDocumento, DocumentoExtra.IdDocumentoComercialPremium,
                    DocumentoExtra.IdentificadorExterno1, DocumentoExtra.IdentificadorExterno2, DocumentoExtra.IdentificadorExterno3, DocumentoExtra.IdentificadorExterno4, DocumentoExtra.IdentificadorExterno5);

                // When no row comes back, the update counts as a failure and gets a generic
                // message.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DocumentoExtra.IdDocumentoExtra = Convert.ToInt32(dt.Rows[0]["IdDocumentoExtra"]);
                    resultado.Exito = true;
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al actualizar el Documento Extra. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ex)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                // Invalid-operation errors reach the user with their own message and are not
                // logged; any other exception is logged and replaced by a generic message.
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDocumentos.ActualizarDocumentoExtra");
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al actualizar el Documento Extra. Consulte la bitácora de errores para más detalles.";
            }
            return resultado;
        }
        /// <summary>
        /// Follows the same flow as ActualizarDocumentoExtra, with a fourth check on
        /// IdDetalleDocumento; the new detail id is written back as IdDetalleDocumentoExtra.
        /// </summary>
        public static EResultado ActualizarDetalleDocumentoExtra(EToken Token, ESesion Sesion, EDetalleDocumentoExtra DetalleDocumentoExtra)
        {
            EResultado resultado = new EResultado();
            resultado.Info.Mensaje = "";
            try
            {
                if (Token == null || Sesion == null || DetalleDocumentoExtra == null) throw new ArgumentNullException(Token == null ? "Token" : DetalleDocumentoExtra == null ? "DetalleDocumentoExtra" : "Sesión");

                // Example: with all four ids at 0 there are four lines, Exito is false and the
                // database is not called.
                if (DetalleDocumentoExtra.IdEmpresa < 1)
                    resultado.Info.Mensaje += "La Empresa no es válida.\n";
                if (DetalleDocumentoExtra.IdTipoDocumento < 1)
                    resultado.Info.Mensaje += "El Tipo Documento no es válido.\n";
                if (DetalleDocumentoExtra.IdDocumento < 1)
                    resultado.Info.Mensaje += "El Documento no es válido.\n";
                if (DetalleDocumentoExtra.IdDetalleDocumento < 1)
                    resultado.Info.Mensaje += "El Detalle Documento no es válido.\n";

                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {
                    resultado.Exito = false;
                    return resultado;
                }

                DataTable dt = Documentos.ActualizarDetalleDocumentoExtra(Token.IdLicencia, Token.IdUsuario, DetalleDocumentoExtra.IdEmpresa, DetalleDocumentoExtra.IdTipoDocumento, DetalleDocumentoExtra.IdDocumento, DetalleDocumentoExtra.IdDetalleDocumento,
                    DetalleDocumentoExtra.IdDetalleDocumentoComercialPremium, DetalleDocumentoExtra.IdentificadorExterno1, DetalleDocumentoExtra.IdentificadorExterno2, DetalleDocumentoExtra.IdentificadorExterno3, DetalleDocumentoExtra.IdentificadorExterno4, DetalleDocumentoExtra.IdentificadorExterno5);

                if (dt != null && dt.Rows.Count > 0)
                {
                    DetalleDocumentoExtra.IdDetalleDocumentoExtra = Convert.ToInt32(dt.Rows[0]["IdDetalleDocumentoExtra"]);
                    resultado.Exito = true;
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al actualizar el Detalle Documento Extra. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ex)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDocumentos.ActualizarDetalleDocumentoExtra");
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al actualizar el Detalle Documento Extra. Consulte la bitácora de errores para más detalles.";
            }
            return resultado;
        }

        #endregion


    }
}

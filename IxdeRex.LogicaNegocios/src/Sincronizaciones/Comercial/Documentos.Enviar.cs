/*
 * Sends one point-of-sale document (a sale, order, quote, global transfer, full inventory, return
 * or payment) to a Comercial company database through the IdeaTransferContPAQi connector, and
 * reports the outcome as an EResultado. Enviar wraps the incoming document, opens an operation log
 * entry and checks the connector, once in general and again for documents with feature and layer
 * movements, documents with units of measure, and orders. It then picks a concept code, series and
 * folio for the document type and writes the header. A positive header id leads on to marking the
 * document as sent, sending its movements, features and layers, the UUID, pending payments and, if
 * needed, a cancellation. An in-progress flag set with MarcarDocumentoEnviando brackets the send,
 * and Resultado collects failures along the way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

// Proyecto de tipo DLL

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public partial class Documentos : IDocumento
    {
        /// <summary>
        /// Envía un documento a la base de datos especificada del COMERCIAL CONTPAQi.
        /// </summary>
        /// <returns>Los datos generales del proceso de envío.</returns>
        public static EResultado Enviar(Entidades.EToken Token, Entidades.ESesion Sesion, Entidades.Sincronizaciones.Interfaces.IDocumentoComercial Documento, int AccessTokenIDids = 0, Entidades.Sincronizaciones.EAfectadoInventario afectadoInventario = Entidades.Sincronizaciones.EAfectadoInventario.Pendiente)
        {
            // The nested initializer sets Mensaje on the Info object that EResultado already
            // holds, so Info must be non-null after construction. Later steps only set Exito to
            // false or replace or append message text. A document that is skipped, or sent without
            // trouble, therefore returns Exito true with an empty message.
            EResultado Resultado = new EResultado {Info = {Mensaje = ""}, Exito = true };
            // Declared outside the try so the finally block can read its ids when it clears the
            // in-progress flag. It stays null if an argument check throws, but marcadoEnviando is
            // still false then, so finally never reads it.
            Entidades.Sincronizaciones.EDocumentoComercial DocumentoComercial = null;
            // Records whether this call set the in-progress flag. It is set right after
            // MarcarDocumentoEnviando(true) and reset after the normal clear, so the finally block
            // clears the flag only when the normal path did not.
            bool marcadoEnviando = false;

            try
            {
                // A missing Token or Sesion throws ArgumentNullException, which the first catch
                // turns into the lost-session message without writing a log entry. The same
                // applies to a null Documento on the next check.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                if (Documento == null)
                    throw new ArgumentNullException("Documento");
                // Every later step reads and writes this wrapper, built from the incoming document
                // and the inventory state. Fields such as TextoExtra3, MetodoPago, UsoCFDI,
                // RazonSocial and FechaVencimiento are changed on it before the header is written.
                DocumentoComercial = new Entidades.Sincronizaciones.EDocumentoComercial(Documento,afectadoInventario);


                // The returned log entity is kept so that ActualizarFechaHoraFinBitacora can close
                // it. That happens only when the try block reaches its end, so an exception leaves
                // the entry without an end time.
                EBitacoraOperacion infoBitacoraOperacion = LNBitacoras.AgregarBitacoraOperacionRetEntidad(Token, Sesion,
                    ETipoBitacoraOperacion.Operación, "Sincronizaciones.EnviarAComercial", "Documento: " + DocumentoComercial.SerieDocumento + DocumentoComercial.FolioDocumento);
               
                // The company comes from the document's warehouse, not from the session. Its id
                // drives the connector checks and the company settings below, while the quote,
                // transfer and inventory configurations are looked up with Sesion.IdEmpresa.
                EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, DocumentoComercial.Almacen.Empresa.IdEmpresa);
                // A document that is already sent or currently being sent is skipped. The result
                // then stays a success with an empty message, and only the log end time runs.
                if (!DocumentoComercial.EnviadoACONTPAQ &&!DocumentoComercial.Enviando)
                {
                    // Besides the result, this yields licenciaTransfer, the connector handle that
                    // every later IdeaTransferContPAQi call and helper uses. Work goes on only
                    // when the result is Exito and has no minimum-version message; otherwise the
                    // branch near the end of the method reports the failure.
                    EResultadoConector resultados =
                                LNConfiguracion.ValidarConexionTransfer(Token,Sesion, empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer licenciaTransfer);
                    if (resultados.Exito && string.IsNullOrEmpty(resultados.MensajeVersionMinima))
                    {
                        // puedeSeguir stays true unless the document has feature and layer
                        // movements and the repeated connector check fails. A failed check sets
                        // Exito to false. A minimum-version message becomes the returned message,
                        // while other failures are only logged with the connection-test text.
                        bool puedeSeguir = true;
                        if (LNCapasCaracteristicasCONTPAQ.EsDocumentoConMovtosCapasyCaracteristicas(Token, DocumentoComercial.IdDocumentoDramelin, DocumentoComercial.TipoDocumentoDramelin)) {
                            EResultadoConector resultadosv3 = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer e3);
                            if (!resultadosv3.Exito || !string.IsNullOrEmpty(resultadosv3.MensajeVersionMinima))
                            {
                                puedeSeguir = false;
                                if (!string.IsNullOrEmpty(resultadosv3.MensajeVersionMinima)) {
                                    Resultado.Info.Mensaje = resultadosv3.MensajeVersionMinima;
                                    Resultado.Exito = false;
                                } else {
                                    LNBitacoras.RegistrarError(Token, Sesion,
                                        new Exception("No se pudo enviar a comercial la venta " + DocumentoComercial.SerieDocumento + " " + DocumentoComercial.FolioDocumento + " por problemas con el conector: " + resultadosv3.MensajePruebaConexión),
                                        "Sincronizaciones.Documentos.EnviarAComercial");
                                    Resultado.Exito = false;
                                }
                            }
                        }
                        // Same pattern for documents with units of measure. Because these blocks
                        // run one after another, a later version message overwrites an earlier
                        // one. If both the feature check and this check return one, the caller
                        // sees this one.
                        bool puedeConUnidades = true;
                        if (LNUnidadesMedida.EsDocumentoConUnidadesMedida(Token, Sesion, DocumentoComercial.TipoDocumentoDramelin, empresa.IdEmpresa,DocumentoComercial.IdDocumentoDramelin))
                        {
                            EResultadoConector resultadosUM = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer eUM);
                            if (!resultadosUM.Exito || !string.IsNullOrEmpty(resultadosUM.MensajeVersionMinima))
                            {
                                puedeConUnidades = false;
                                if (!string.IsNullOrEmpty(resultadosUM.MensajeVersionMinima))
                                {
                                    Resultado.Info.Mensaje = resultadosUM.MensajeVersionMinima;
                                    Resultado.Exito = false;
                                }
                                else
                                {
                                    LNBitacoras.RegistrarError(Token, Sesion,
                                        new Exception("No se pudo enviar a comercial la venta " + DocumentoComercial.SerieDocumento + " " + DocumentoComercial.FolioDocumento + " por problemas con el conector: " + resultadosUM.MensajePruebaConexión),
                                        "Sincronizaciones.Documentos.EnviarAComercial");
                                    Resultado.Exito = false;
                                }
                            }
                        }
                        // Orders get one more connector check. Its failure message names an order
                        // rather than a sale, and otherwise follows the same rules as the two
                        // checks above.
                        bool puedeSeguirdoctosrelacionados = true;
                        if (DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Pedido)
                        {
                            EResultadoConector resultadosv4 = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer e4);
                            if (!resultadosv4.Exito || !string.IsNullOrEmpty(resultadosv4.MensajeVersionMinima))
                            {
                                puedeSeguirdoctosrelacionados = false;
                                if (!string.IsNullOrEmpty(resultadosv4.MensajeVersionMinima))
                                {
                                    Resultado.Info.Mensaje = resultadosv4.MensajeVersionMinima;
                                    Resultado.Exito = false;
                                }
                                else
                                {
                                    LNBitacoras.RegistrarError(Token, Sesion,
                                        new Exception("No se pudo enviar a comercial el pedido " + DocumentoComercial.SerieDocumento + " " + DocumentoComercial.FolioDocumento + " por problemas con el conector: " + resultadosv4.MensajePruebaConexión),
                                        "Sincronizaciones.Documentos.EnviarAComercial");
                                    Resultado.Exito = false;
                                }
                            }

                        }
                        // All three checks must pass. If any failed, nothing is sent, the
                        // in-progress flag is never set, and Exito is already false with either a
                        // version message or only a log entry.
                        if (puedeSeguir&&puedeConUnidades&&puedeSeguirdoctosrelacionados) {
                            // The in-progress flag is set here, and it is cleared when the method
                            // finishes, with or without an exception.
                            MarcarDocumentoEnviando(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, DocumentoComercial.TipoDocumentoDramelin, true);
                            marcadoEnviando = true;
                            // The first switch decides whether the document has a usable concept
                            // source. For quotes, transfers and inventories it also keeps the
                            // configuration row in drEntidad, which the second switch reads for
                            // concept codes, series and folios.
                            bool tieneConceptoAsignado = false;
                            DataRow drEntidad = null;
                            switch (DocumentoComercial.TipoDocumentoDramelin) {
                                // A sale needs a box with IdCaja > 0 and TipoCaja 1. For example,
                                // IdCaja 0 gives "No tiene una caja asignada!", and IdCaja 5 with
                                // TipoCaja 2 gives "La caja asignada no es de ventas!". On success
                                // TextoExtra3 becomes a tag, the document id, ":0:" and the user
                                // id; with document 120 and user 7 that is "IP:VG:EDV:120:0:7".
                                case ETipoDocumentoPOS.Venta:
                                    tieneConceptoAsignado = (DocumentoComercial.Caja.IdCaja > 0 && DocumentoComercial.Caja.TipoCaja == 1);
                                    if (!tieneConceptoAsignado)
                                        Resultado.Info.Mensaje = DocumentoComercial.Caja.IdCaja == 0 ?
                                            "No tiene una caja asignada!" : "La caja asignada no es de ventas!";
                                    else
                                        DocumentoComercial.TextoExtra3 = "IP:VG:EDV:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                    break;
                                // Orders follow the same box rule as sales (TipoCaja 1) and differ
                                // only in the tag written into TextoExtra3.
                                case ETipoDocumentoPOS.Pedido:
                                    tieneConceptoAsignado = (DocumentoComercial.Caja.IdCaja > 0 && DocumentoComercial.Caja.TipoCaja == 1);
                                    if (!tieneConceptoAsignado)
                                        Resultado.Info.Mensaje = DocumentoComercial.Caja.IdCaja == 0 ?
                                            "No tiene una caja asignada!" : "La caja asignada no es de ventas!";
                                    else
                                        DocumentoComercial.TextoExtra3 = "IP:PED:EDP:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                    break;
                                // The quote configuration is read for the vendor user tied to the
                                // quote. The first row whose Pedido column matches EsPedido is
                                // used. A DBNull in Pedido makes Convert.ToBoolean throw
                                // InvalidCastException, which ends in the general catch.
                                case ETipoDocumentoPOS.Cotizacion:
                                    DataTable dtConfiguracionCotizacion =
                                        ConfiguracionesCotizaciones.ObtenerConfiguracionCotizacionPorUsuarioVendedor(
                                            Token.IdLicencia, DocumentoComercial.IdUsuarioDramelin, Sesion.IdEmpresa);
                                    drEntidad = dtConfiguracionCotizacion.AsEnumerable().FirstOrDefault(dr => Convert.ToBoolean(dr["Pedido"]) == DocumentoComercial.EsPedido);
                                    tieneConceptoAsignado = drEntidad != null;

                                    // No matching row means no concept. The message is set here
                                    // and logged by the else branch after the switch, which also
                                    // sets Exito to false.
                                    if (drEntidad == null)
                                    {
                                        tieneConceptoAsignado = false;
                                        Resultado.Info.Mensaje = "No se encontró una configuración de cotización para el vendedor asociado a la cotización";
                                    }
                                    else
                                        DocumentoComercial.TextoExtra3 = "IP:CCotC:bEA:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                    break;
                                // The global transfer configuration is looked up for the warehouse
                                // user tied to the transfer. Only the first row is used, and any
                                // further rows are ignored.
                                case ETipoDocumentoPOS.TransferenciaGlobal:
                                    DataTable dtConfiguracionTransferenciaGlobal =
                                       ConfiguracionesTransferenciasGlobales.ObtenerConfiguracionTransferenciaGlobalPorUsuarioAlmacenista(
                                           Token.IdLicencia, DocumentoComercial.IdUsuarioDramelin, Sesion.IdEmpresa);
                                    tieneConceptoAsignado = dtConfiguracionTransferenciaGlobal.Rows.Count > 0;

                                    if (dtConfiguracionTransferenciaGlobal.Rows.Count == 0)
                                    {
                                        tieneConceptoAsignado = false;
                                        Resultado.Info.Mensaje = "No se encontró una configuración de transferencia global para el almacenista asociado a la transferencia";
                                    }
                                    else
                                    {
                                        drEntidad = dtConfiguracionTransferenciaGlobal.Rows[0];
                                        DocumentoComercial.TextoExtra3 = "IP:Tran:EDC:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                    }
                                    break;
                                // Full inventories take the first configuration row for the
                                // document's user. That row later provides the entry or exit
                                // series, the folio counter id and the entry or exit concept.
                                case ETipoDocumentoPOS.InventarioTotal:
                                    DataTable dtConfiguracionInventario =
                                        Inventarios.ConfiguracionesInventarios.ObtenerConfiguracionInventariosPorIdUsuario(
                                            Token.IdLicencia, DocumentoComercial.IdUsuarioDramelin, Sesion.IdEmpresa,DocumentoComercial.IdUsuarioDramelin);
                                    tieneConceptoAsignado = dtConfiguracionInventario.Rows.Count > 0;

                                    if (dtConfiguracionInventario.Rows.Count == 0)
                                    {
                                        tieneConceptoAsignado = false;
                                        Resultado.Info.Mensaje = "No se encontró una configuración de inventarios para el usuario asociado al inventario";
                                    }
                                    else
                                    {
                                        drEntidad = dtConfiguracionInventario.Rows[0];
                                        DocumentoComercial.TextoExtra3 = "IP:InvT:EIT:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                    }
                                    
                                    break;
                                // Returns need a box of TipoCaja 2, and the wrong-type message
                                // names returns instead of sales. For example, IdCaja 3 with
                                // TipoCaja 1 gives "La caja asignada no es de devoluciones!".
                                case ETipoDocumentoPOS.Devolucion:
                                    tieneConceptoAsignado = (DocumentoComercial.Caja.IdCaja > 0 && DocumentoComercial.Caja.TipoCaja == 2);
                                    if (!tieneConceptoAsignado)
                                        Resultado.Info.Mensaje = DocumentoComercial.Caja.IdCaja == 0 ?
                                           "No tiene una caja asignada!" : "La caja asignada no es de devoluciones!";
                                    else
                                        DocumentoComercial.TextoExtra3 = "IP:CDA:bMDA:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                    break; 
                                // Payments use the sales box rule (TipoCaja 1) and their own
                                // TextoExtra3 tag.
                                case ETipoDocumentoPOS.Pago:
                                    tieneConceptoAsignado = (DocumentoComercial.Caja.IdCaja > 0 && DocumentoComercial.Caja.TipoCaja == 1);
                                    if (!tieneConceptoAsignado)
                                        Resultado.Info.Mensaje = DocumentoComercial.Caja.IdCaja == 0 ?
                                            "No tiene una caja asignada!" : "La caja asignada no es de ventas!";
                                    else
                                        DocumentoComercial.TextoExtra3 = "IP:PAG:EPA:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                    break;
                                // Production types, and any type without a case, leave
                                // tieneConceptoAsignado false and the message unchanged. The else
                                // branch after the switch then logs the current message, possibly
                                // empty, and sets Exito to false.
                                case ETipoDocumentoPOS.Produccion:
                                    break;
                                case ETipoDocumentoPOS.ProduccionDesensamble:
                                    break;
                            }
                            // From here on, the document has a usable concept source, and the
                            // in-progress flag is set.
                            if (tieneConceptoAsignado)
                            {
                                ELicencia infoLicencia = LNLicencias.ObtenerLicencia(Token, Sesion);
                                // This company setting, read under the key
                                // "PreciosCapturadosConIVAIncluidoEnCONTPAQi", is passed unchanged
                                // to every EnviarDetalle call below.
                                bool slectrmodprecioncontpaq = LNConfiguracionesEmpresas
                                    .ObtenerValorConfiguracion(Token, Sesion, empresa.IdEmpresa,
                                        "PreciosCapturadosConIVAIncluidoEnCONTPAQi");
                                // The client is looked up by IdClienteProveedor. Its
                                // IdClienteCONTPAQi becomes the client code in the header, and for
                                // sales its payment and CFDI fields supply the defaults below.
                                ECliente infoCliente = LNCliente.ObtenerCliente(Token, Sesion, DocumentoComercial.IdClienteProveedor);
                                // The warehouse's postal code goes into the header. The code falls
                                // back to "00000" when this lookup gives null or an id of 0.
                                EAlmacen infoAlmacen =
                                    LNAlmacen.ObtenerAlmacen(Token, Sesion, DocumentoComercial.Almacen.IdAlmacen);
                                // These four values feed the header. tipoPago is filled only in
                                // the sale case, so every other document type sends an empty
                                // payment-form value.
                                string codigoConceptoDocumento = "", serieDocumento = "", folioDocumento = "", tipoPago = "";
                                switch (DocumentoComercial.TipoDocumentoDramelin) {
                                    case ETipoDocumentoPOS.Venta:


                                        // When this setting is on and AccessTokenIDids is above 0,
                                        // a sale without an invoice gets one created and stamped
                                        // before the header is written.
                                        bool conconsecutivocfd2 = LNConfiguracionesEmpresas
                                        .ObtenerValorConfiguracion(Token, Sesion, empresa.IdEmpresa,
                                            "GenerarCFDiAlEnviarAComercial");

                                        // An invoice that already exists for the document takes
                                        // priority. Its row overrides the client defaults set just
                                        // below.
                                        DataTable dtFactura = Facturas.ObtenerFacturaPorIdDocumento(Token.IdLicencia,
                                            Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);

                                        int idFacturaGenerada = 0;

                                        string correoCliente= infoCliente.CorreoContacto;
                                        // Blank client fields fall back to fixed codes with
                                        // matching descriptions. For example, a blank
                                        // ClaveMetodoPago gives "PUE" with "Pago en una sola
                                        // exhibición", and a blank ClaveFormaPago gives "99" with
                                        // "Por definir".
                                        DocumentoComercial.MetodoPago = string.IsNullOrWhiteSpace(infoCliente.ClaveMetodoPago) ? "PUE" : infoCliente.ClaveMetodoPago;

                                        string descripcionMetodoPago= string.IsNullOrWhiteSpace(infoCliente.DescripcionMetodoPago) ? "Pago en una sola exhibición" : infoCliente.DescripcionMetodoPago;
                                        tipoPago =
                                            string.IsNullOrWhiteSpace(infoCliente.ClaveFormaPago) ? "99" : infoCliente.ClaveFormaPago;

                                        string descripcionTipoPago= string.IsNullOrWhiteSpace(infoCliente.DescripcionFormaPago) ? "Por definir" : infoCliente.DescripcionFormaPago;
                                        DocumentoComercial.UsoCFDI = string.IsNullOrWhiteSpace(infoCliente.ClaveUsoCFDI) ? "G01" : infoCliente.ClaveUsoCFDI;
                                        string descripcionUsoCFDI= string.IsNullOrWhiteSpace(infoCliente.DescripcionUsoCFDI) ? "Adquisición de mercancias." : infoCliente.DescripcionUsoCFDI;
                                        DocumentoComercial.ClaveRegimenFiscal = string.IsNullOrWhiteSpace(infoCliente.ClaveRegimenFiscal) ? "616" : infoCliente.ClaveRegimenFiscal;
                                        // With an existing invoice, every payment, CFDI, name,
                                        // RFC, e-mail and tax regime value is taken from its first
                                        // row, and IdFactura becomes idFacturaGenerada.
                                        // CorreoContacto is also written back onto infoCliente.
                                        // Any of these fields can end up as an empty string if the
                                        // column is empty.
                                        if (dtFactura != null && dtFactura.Rows.Count > 0) {
                                            tipoPago = dtFactura.Rows[0]["ClaveFormaPago"].ToString();
                                            descripcionTipoPago = dtFactura.Rows[0]["DescripcionFormaPago"].ToString();
                                            DocumentoComercial.MetodoPago = dtFactura.Rows[0]["ClaveMetodoPago"].ToString();
                                            DocumentoComercial.UsoCFDI = dtFactura.Rows[0]["ClaveUsoCFDI"].ToString();
                                            descripcionUsoCFDI = dtFactura.Rows[0]["DescripcionUsoCFDI"].ToString();
                                            DocumentoComercial.RazonSocial = dtFactura.Rows[0]["RazonSocial"].ToString();
                                            DocumentoComercial.RFC = dtFactura.Rows[0]["RFC"].ToString();
                                            infoCliente.CorreoContacto = dtFactura.Rows[0]["CorreoContacto"].ToString();
                                            descripcionMetodoPago = dtFactura.Rows[0]["DescripcionMetodoPago"].ToString();
                                            correoCliente = dtFactura.Rows[0]["CorreoContacto"].ToString();
                                            idFacturaGenerada = Convert.ToInt32(dtFactura.Rows[0]["IdFactura"]);
                                            DocumentoComercial.ClaveRegimenFiscal = dtFactura.Rows[0]["ClaveRegimenFiscal"].ToString();
                                        }
                                        else {
                                            // An invoice is created only when the company setting
                                            // is on and an access token id was given. Otherwise
                                            // idFacturaGenerada stays 0, and the sale is sent
                                            // under its own series and folio.
                                            if (conconsecutivocfd2 && AccessTokenIDids > 0) {
                                                DataTable dtTiposDocUsados1 = IxdeRex.TiposDocumentos.ObtenerTipoDocumentoPorDescripcion(Token.IdLicencia,
                                                    Token.IdUsuario, "VENTA");

                                                // The id of the "VENTA" document type is used,
                                                // falling back to 1 when no such row exists. That id
                                                // selects the CFD configuration for the company, and
                                                // without a configuration row no invoice is created.
                                                int idTipoDocCFD1 = dtTiposDocUsados1.Rows.Count > 0
                                                    ? Convert.ToInt32(dtTiposDocUsados1.Rows[0]["IdTipoDocumento"])
                                                    : 1;
                                                DataTable dtConfiguracionCFD1 =
                                                        ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(
                                                            Token.IdLicencia, Token.IdUsuario, empresa.IdEmpresa, idTipoDocCFD1,
                                                            1);
                                                if (dtConfiguracionCFD1.Rows.Count > 0) {
                                                    // This builds a two-digit month: "0" + 3 gives "03",
                                                    // whose last two characters are "03", and "0" + 11
                                                    // gives "011", whose last two are "11".
                                                    string month = "0" + DateTime.Now.Month;
                                                    // A positive id means the invoice record was
                                                    // created. The values chosen above, whether client
                                                    // defaults or not, are what the invoice stores. "01"
                                                    // is passed as the client-or-supplier type.
                                                    idFacturaGenerada = LNFacturas.AgregarFacturaRetornaId(
                                                    Token, Sesion, empresa.IdEmpresa,
                                                    idTipoDocCFD1, DocumentoComercial.IdDocumentoDramelin, DocumentoComercial.Observaciones,
                                                    DocumentoComercial.MetodoPago, "", 1,
                                                    tipoPago, descripcionTipoPago, DocumentoComercial.MetodoPago, descripcionMetodoPago, DocumentoComercial.UsoCFDI, descripcionUsoCFDI, DocumentoComercial.RazonSocial, DocumentoComercial.RFC, correoCliente,
                                                    "01" /*TipoClienteProveedor*/,
                                                    DateTime.Now.Year.ToString(), month.Substring(month.Length - 2), DocumentoComercial.ClaveRegimenFiscal,
                                                null,
                                               null);
                                                    // The invoice's series and folio are copied from the
                                                    // order record so that the header can use them
                                                    // instead of the document's own. If the order is not
                                                    // found, Factura keeps whatever the wrapper held.
                                                    if (idFacturaGenerada > 0)
                                                    {
                                                        EPedido infoPedido = LNPedido.ObtenerPedido(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                                                        if (infoPedido != null)
                                                        {
                                                            DocumentoComercial.Factura.Serie = infoPedido.Factura.Serie;
                                                            DocumentoComercial.Factura.Folio = infoPedido.Factura.Folio;
                                                        }

                                                        // Stamping is attempted only after the order status
                                                        // is set to "FACTURADO". If that update returns
                                                        // false, no stamping happens, but idFacturaGenerada
                                                        // stays positive and the invoice series and folio
                                                        // are still used.
                                                        if (Pedidos.ActualizarEstatusPedido(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin, "FACTURADO"))
                                                        {
                                                            EResultado resultcfd2 = LNDocumentos.GenerarCadenaCFDi(Token, Sesion, idFacturaGenerada, AccessTokenIDids, ETipoDocumentoPOS.Venta);
                                                            //Si existe algún problema durante el timbrado, solo debe registrarlo en Bitácora
                                                            if (!resultcfd2.Exito)
                                                            {
                                                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion,
                                                                    "Error al generar el CDFI del documento " +
                                                                    DocumentoComercial.SerieDocumento + " " + DocumentoComercial.FolioDocumento,
                                                                    resultcfd2.Info.Mensaje.ToString(),
                                                                    "Sincronizaciones.Documentos.EnviarAComercial");
                                                                // Resetting the id makes the concept, series and
                                                                // folio below fall back to the document's own
                                                                // values, as if no invoice had been created.
                                                                idFacturaGenerada = 0;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                           
                                        }
                                        // Credit applies when the box links payment modes and the
                                        // sale is on credit. With an invoice id the stamped
                                        // concept is used. Without one, a company with global
                                        // invoicing uses the plain concept, and any other company
                                        // uses the stamped concept anyway. For example, a cash
                                        // sale with no invoice in a global-invoicing company gets
                                        // IdConceptoDoctoCONTPAQ.
                                        if (DocumentoComercial.Caja.AsociarModalidadPago &&
                                            DocumentoComercial.ModalidadPago == ModalidadPago.CREDITO)
                                            codigoConceptoDocumento = idFacturaGenerada > 0 ? DocumentoComercial.Caja.IdConceptoDoctoTimbradoCONTPAQCredito.ToString() :
                                            empresa.FacturacionGlobal ? DocumentoComercial.Caja.IdConceptoDoctoCONTPAQCredito.ToString() :
                                            DocumentoComercial.Caja.IdConceptoDoctoTimbradoCONTPAQCredito.ToString();
                                        else
                                            codigoConceptoDocumento = idFacturaGenerada > 0 ? DocumentoComercial.Caja.IdConceptoDoctoTimbradoCONTPAQ.ToString() : 
                                            empresa.FacturacionGlobal ? DocumentoComercial.Caja.IdConceptoDoctoCONTPAQ.ToString() :
                                            DocumentoComercial.Caja.IdConceptoDoctoTimbradoCONTPAQ.ToString();
                                        // A positive invoice id switches the header to the
                                        // invoice's series and folio. Otherwise the document's own
                                        // series and folio are used, with the folio converted to
                                        // text.
                                        serieDocumento = idFacturaGenerada > 0 ? DocumentoComercial.Factura.Serie : DocumentoComercial.SerieDocumento;
                                        folioDocumento = idFacturaGenerada > 0 ? DocumentoComercial.Factura.Folio : DocumentoComercial.FolioDocumento.ToString();
                                        EDocumentoModeloComercilPremium IdDocumentoModelo = ObtenerIdDocumentoModelo(licenciaTransfer,codigoConceptoDocumento);
                                        // Credit days come from Item1 of ValidaCreditoCliente,
                                        // checked against the document total. A cash sale keeps 0.
                                        // With 30 credit days the due date is 30 days after Fecha;
                                        // with 0 it equals Fecha.
                                        int diasCreditoCliente = 0;
                                        if (DocumentoComercial.Caja.AsociarModalidadPago &&
                                            DocumentoComercial.ModalidadPago == ModalidadPago.CREDITO) {
                                            diasCreditoCliente = ValidaCreditoCliente(Token, Sesion, infoCliente.IdCliente, licenciaTransfer, Convert.ToDecimal(DocumentoComercial.Total)).Item1;
                                        }
                                        DocumentoComercial.FechaVencimiento = DocumentoComercial.Fecha.AddDays(diasCreditoCliente);
                                        break;
                                    // The order concept is read from the first row of the box
                                    // table, so an empty table throws IndexOutOfRangeException
                                    // into the general catch. The due date is set to the document
                                    // date.
                                    case ETipoDocumentoPOS.Pedido:
                                        serieDocumento = DocumentoComercial.SerieDocumento;
                                        folioDocumento = DocumentoComercial.FolioDocumento.ToString();
                                        DataTable dtCajaComercial = LNCaja.ObtenerDTCaja(Token, Sesion, DocumentoComercial.Caja.IdCaja);
                                        codigoConceptoDocumento = dtCajaComercial.Rows[0]["IdConceptoDoctoPedidoCONTPAQ"].ToString();
                                        DocumentoComercial.FechaVencimiento = DocumentoComercial.Fecha;
                                        break;
                                    // The quote concept comes from the configuration row matched
                                    // in the first switch. FechaVencimiento is not touched here,
                                    // so the wrapper's value is sent.
                                    case ETipoDocumentoPOS.Cotizacion:
                                        serieDocumento = (DocumentoComercial.SerieDocumento);
                                        folioDocumento = DocumentoComercial.FolioDocumento.ToString();
                                        codigoConceptoDocumento = drEntidad["IdConceptoDoctoCONTPAQ"].ToString();
                                        break;
                                    // EsEntrada chooses between the entry and exit concepts of the
                                    // transfer configuration.
                                    case ETipoDocumentoPOS.TransferenciaGlobal:
                                        serieDocumento = DocumentoComercial.SerieDocumento;
                                        folioDocumento = (DocumentoComercial.FolioDocumento.ToString());
                                        codigoConceptoDocumento = DocumentoComercial.EsEntrada ?
                                           drEntidad["IdConceptoDoctoCONTPAQEntrada"].ToString() : drEntidad["IdConceptoDoctoCONTPAQ"].ToString();
                                        break;
                                    // Inventories do not use the document's series and folio. The
                                    // series comes from the configuration by direction, and a new
                                    // folio for that series is requested from the configuration
                                    // counter before the header is written.
                                    case ETipoDocumentoPOS.InventarioTotal:
                                        serieDocumento = (DocumentoComercial.EsEntrada) ? drEntidad["SerieEntrada"].ToString() : drEntidad["SerieSalida"].ToString();
                                        folioDocumento = (DocumentoComercial.EsEntrada) ? LNConfiguracionInventarios.ObtenerNuevoFolioEntrada(Token, Sesion, Convert.ToInt32(drEntidad["IdConfiguracionInventarios"]), serieDocumento).ToString() :
                                        LNConfiguracionInventarios.ObtenerNuevoFolioSalida(Token, Sesion, Convert.ToInt32(drEntidad["IdConfiguracionInventarios"]), serieDocumento).ToString();
                                        codigoConceptoDocumento = (DocumentoComercial.EsEntrada) ? drEntidad["IdConceptoDoctoCONTPAQEntrada"].ToString() : drEntidad["IdConceptoDoctoCONTPAQSalida"].ToString();
                                        break;
                                    // A return uses the credit concept only when the first row of
                                    // its returned orders has ModalidadPago "1" and the box row
                                    // has AsociarModalidadPago true. Otherwise it uses the plain
                                    // concept. Both lookups read Rows[0], so an empty table ends
                                    // in the general catch.
                                    case ETipoDocumentoPOS.Devolucion:
                                        DataTable dtPedido = LNDevolucion.ObtenerPedidosEnDevolucion(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                                        serieDocumento = (DocumentoComercial.SerieDocumento);
                                        folioDocumento = (DocumentoComercial.FolioDocumento.ToString());
                                        DataTable dtCaja = LNCaja.ObtenerDTCaja(Token, Sesion, DocumentoComercial.Caja.IdCaja);
                                        codigoConceptoDocumento = dtPedido.Rows[0]["ModalidadPago"].ToString() == "1" && Convert.ToBoolean(dtCaja.Rows[0]["AsociarModalidadPago"]) ?
                                            DocumentoComercial.Caja.IdConceptoDoctoCONTPAQCredito.ToString() 
                                            : DocumentoComercial.Caja.IdConceptoDoctoCONTPAQ.ToString();
                                        break;
                                    case ETipoDocumentoPOS.Pago:
                                        serieDocumento = DocumentoComercial.SerieDocumento;
                                        folioDocumento = DocumentoComercial.FolioDocumento.ToString();
                                        codigoConceptoDocumento = DocumentoComercial.Caja.IdConceptoDoctoPagoCONTPAQ.ToString();
                                        break;
                                    case ETipoDocumentoPOS.Produccion:
                                        break;
                                    case ETipoDocumentoPOS.ProduccionDesensamble:
                                        break;
                                }
                                // A concept id of 0 turns into "0" and means that the box or
                                // configuration has no concept. Sales, returns and payments name
                                // the box in the message, and every other type names the
                                // configuration. The message is returned and logged with Exito
                                // false.
                                if (codigoConceptoDocumento == "0")//no existe configuración caja
                                {
                                    Resultado.Info.Mensaje =
                                            "No se encontró un registro de concepto de documento en CONTPAQi Comercial que este asociado a la " + 
                                            (DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Venta || DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Devolucion 
                                                || DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Pago?
                                                "Caja" : "Configuración") +" del documento.";
                                    Resultado.Exito = false;
                                    LNBitacoras.RegistrarError(Token, Sesion,
                                            new ApplicationException(Resultado.Info.Mensaje.ToString()),
                                            "Sincronizaciones.Documentos.EnviarAComercial");
                                }
                                else
                                {
                                    string idClienteContpaqi = infoCliente.IdClienteCONTPAQi.ToString();
                                    // Global transfers and full inventories skip tax loading and
                                    // keep the wrapper's tax fields. Payments enter this block but
                                    // match no case, so the empty table leaves their taxes
                                    // unchanged too.
                                    if (DocumentoComercial.TipoDocumentoDramelin != ETipoDocumentoPOS.TransferenciaGlobal &&
                                        DocumentoComercial.TipoDocumentoDramelin != ETipoDocumentoPOS.InventarioTotal )
                                    {
                                        DataTable dtImpuestosDocto = new DataTable();
                                        switch (DocumentoComercial.TipoDocumentoDramelin)
                                        {
                                            case ETipoDocumentoPOS.Venta:
                                            case ETipoDocumentoPOS.Pedido:
                                                
                                                {
                                                    dtImpuestosDocto = DetallePedidoImpuestos.ObtenerTotalesParaExportar(
                                                        Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);
                                                    break;
                                                }
                                            case ETipoDocumentoPOS.Cotizacion:

                                                {
                                                    dtImpuestosDocto = DetalleCotizacionImpuestos.ObtenerTotalesParaExportar(
                                                        Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);
                                                    break;
                                                    
                                                }
                                            case ETipoDocumentoPOS.Devolucion:

                                                {
                                                    dtImpuestosDocto = DetalleDevolucionImpuestos.ObtenerTotalesParaExportar(
                                                        Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);
                                                    break;

                                                }

                                        }
                                        // Each tax row's Importe is rounded to two decimals and
                                        // stored by its Identificador. For example, 10.456 becomes
                                        // 10.46. Unknown identifiers are ignored, and if an
                                        // identifier appears twice, the later row wins.
                                        // Math.Round's default rounds midpoints to the even digit.
                                        foreach (DataRow dr in dtImpuestosDocto.Rows)
                                        {
                                            double importe = Math.Round(Convert.ToDouble(dr["Importe"]), 2);
                                            switch (dr["Identificador"].ToString())
                                            {
                                                case "Impuesto1":
                                                    DocumentoComercial.Impuesto1 = importe;
                                                    break;

                                                case "Impuesto2":
                                                    DocumentoComercial.Impuesto2 = importe;
                                                    break;

                                                case "Impuesto3":
                                                    DocumentoComercial.Impuesto3 = importe;
                                                    break;

                                                case "Retencion1":
                                                    DocumentoComercial.Retencion1 = importe;
                                                    break;

                                                case "Retencion2":
                                                    DocumentoComercial.Retencion2 = importe;
                                                    break;
                                            }
                                        }
                                        
                                    }
                                    // The recipient copies RazonSocial. For an invoiced sale this
                                    // is the name from the invoice row, not from the client.
                                    DocumentoComercial.Destinatario = DocumentoComercial.RazonSocial;
                                    string cpAlmacen = "";
                                    
                                    if (infoAlmacen!=null && infoAlmacen.IdAlmacen > 0)
                                        cpAlmacen = infoAlmacen.CP;
                                    else
                                        cpAlmacen = "00000";

                                    // Both branches set tipoDocumentoDigital to 1. segUsoCFDI is 1
                                    // for method "PUE" and 2 for any other method, including an
                                    // empty one.
                                    int tipoDocumentoDigital = 0, segUsoCFDI = 0;

                                    if (DocumentoComercial.MetodoPago== "PUE")
                                    {
                                        tipoDocumentoDigital = 1;
                                        segUsoCFDI = 1;
                                    }
                                    else
                                    {
                                        tipoDocumentoDigital = 1;
                                        segUsoCFDI = 2;
                                    }
                                    
                                    // TextoExtra3 keeps its tag and gets "|--|" plus the Cifrar
                                    // result of the concatenated ids, amounts, series, folio and
                                    // type. The characters / | & . ' # are removed from the cipher
                                    // text only, not from the tag, and the combined text is passed
                                    // to Utilerias.Truncate with 50.
                                    DocumentoComercial.TextoExtra3 = Utilerias.Truncate(DocumentoComercial.TextoExtra3 + "|--|" + LNSeguridad.Cifrar(Token,Sesion,DocumentoComercial.IdDocumento.ToString() +
                                        DocumentoComercial.IdDocumentoDramelin + DocumentoComercial.IdConceptoDocumento +
                                        DocumentoComercial.Neto +
                                        DocumentoComercial.Total + DocumentoComercial.SerieDocumento +
                                        DocumentoComercial.FolioDocumento + DocumentoComercial.TipoDocumentoDramelin).Replace("/", "").Replace("|", "").Replace("&", "").Replace(".", "").Replace("'", "").Replace("#", ""), 50);
                                    // The header call returns an int that is treated as the new
                                    // header id when positive. That id is then passed to
                                    // MarcarComoEnviadoCONTPAQ, EnviarDetalle and Cancelar.
                                    // RazonSocial and Destinatario are cut to 60 characters, so a
                                    // 75-character name sends its first 60 and a 20-character name
                                    // is sent whole.
                                    int respuesta = IdeaTransferContPAQi.Documentos.AgregarEncabezadoDocumentoValidaDuplicado(licenciaTransfer,
                                        DocumentoComercial.IdDocumentoDramelin, codigoConceptoDocumento, serieDocumento, folioDocumento,
                                        DocumentoComercial.Fecha, idClienteContpaqi, DocumentoComercial.NoProveedor,
                                       DocumentoComercial.RazonSocial.Substring(0, DocumentoComercial.RazonSocial.Length >= 60 ? 60 : DocumentoComercial.RazonSocial.Length), DocumentoComercial.RFC, DocumentoComercial.IdAgente.ToString(), DocumentoComercial.FechaVencimiento,
                                        DocumentoComercial.FechaProntoPago, DocumentoComercial.FechaEntregaRecepcion,
                                        DocumentoComercial.Referencia, DocumentoComercial.Observaciones,
                                        DocumentoComercial.Neto, DocumentoComercial.Impuesto1,
                                        DocumentoComercial.Impuesto2, DocumentoComercial.Impuesto3,
                                        DocumentoComercial.Retencion1, DocumentoComercial.Retencion2,
                                        DocumentoComercial.DescuentoMov, DocumentoComercial.DescuentoDoc1,
                                        DocumentoComercial.DescuentoDoc2, DocumentoComercial.Gasto1,
                                        DocumentoComercial.Gasto2, DocumentoComercial.Gasto3,
                                        DocumentoComercial.Total, DocumentoComercial.Pendiente,
                                        DocumentoComercial.TotalUnidades, DocumentoComercial.DescuentoProntoPago,
                                        DocumentoComercial.PorcentajeImpuesto1, DocumentoComercial.PorcentajeImpuesto2,
                                        DocumentoComercial.PorcentajeImpuesto3, DocumentoComercial.PorcentajeRetencion1,
                                        DocumentoComercial.PorcentajeRetencion2, DocumentoComercial.PorcentajeInteres,
                                        DocumentoComercial.TextoExtra1, DocumentoComercial.TextoExtra2,
                                        DocumentoComercial.TextoExtra3, DocumentoComercial.FechaExtra,
                                        DocumentoComercial.ImporteExtra1, DocumentoComercial.ImporteExtra2,
                                        DocumentoComercial.ImporteExtra3, DocumentoComercial.ImporteExtra4,
                                        DocumentoComercial.Destinatario.Substring(0, DocumentoComercial.Destinatario.Length>=60? 60:DocumentoComercial.Destinatario.Length), DocumentoComercial.NumeroGuia,
                                        DocumentoComercial.Mensajeria,
                                        DocumentoComercial.CuentaMensajeria, DocumentoComercial.NumeroCajas,
                                        DocumentoComercial.Peso, DocumentoComercial.UnidadesPendientes, cpAlmacen,
                                       tipoPago,
                                       tipoDocumentoDigital, segUsoCFDI, DocumentoComercial.CondicionesPago,
                                       DocumentoComercial.NumeroCtaPago, DocumentoComercial.IdMoneda, DocumentoComercial.TipoCambio, DocumentoComercial.UsoCFDI, true, 60000);
                                    // Only a positive reply counts as success. A zero or negative
                                    // reply sets Exito to false, logs the reply value and returns
                                    // a message with the series and folio.
                                    if (respuesta > 0)
                                    {
                                        // The document is marked as sent before any movement goes
                                        // out. If the marking fails, no movements, payments or
                                        // cancellation are sent, and the message says that the
                                        // header went through, while Exito keeps its earlier
                                        // value.
                                        bool resultadoMarcarComoEnviado=MarcarComoEnviadoCONTPAQ(Token, Sesion, DocumentoComercial, respuesta);
                                        if (resultadoMarcarComoEnviado)
                                        {
                                            // The ?. check treats a null list and an empty list
                                            // alike, and both go to the logging branch below.
                                            List<Entidades.Sincronizaciones.EMovimientoComercial> detalles =
                                                ObtenerMovimientosParaEnvioComercial(Token, Sesion,empresa,DocumentoComercial);
                                            if (detalles?.Count > 0)
                                            {
                                                foreach (Entidades.Sincronizaciones.EMovimientoComercial det in detalles)
                                                {

                                                    // Every movement is sent with the header id, the
                                                    // discounts, the VAT setting and its promotion flag.
                                                    // A failed movement does not stop the loop. Its
                                                    // message is appended after a CRLF, so two failures
                                                    // starting from "" give "\r\nerr1\r\nerr2".
                                                    EResultado resultadoDetalle = EnviarDetalle(Token, Sesion,
                                                       empresa, infoAlmacen, respuesta,det,
                                                        DocumentoComercial.PorcDescuento, DocumentoComercial.PorcDescuentoClienteProveedor, slectrmodprecioncontpaq, ValidarDetalleConPromocion(Token, Sesion, det.IdMovimientoDramelin, DocumentoComercial.TipoDocumentoDramelin), DocumentoComercial.TipoDocumentoDramelin, licenciaTransfer);
                                                    if(!resultadoDetalle.Exito)
                                                    {
                                                        Resultado.Exito = false;
                                                        Resultado.Info.Mensaje = Resultado.Info.Mensaje + "\r\n" + resultadoDetalle.Info.Mensaje;
                                                    }
                                                }
                                                // Features and then layers are sent after all
                                                // movements, with "E" for entries and "S" otherwise.
                                                // Their results are not read, so they do not affect
                                                // Resultado.
                                                LNCapasCaracteristicasCONTPAQ.EnviarCaracteristicasCONTPAQ(Token, licenciaTransfer, DocumentoComercial.TipoDocumentoDramelin, DocumentoComercial.IdDocumentoDramelin, empresa.IdEmpresa, DocumentoComercial.EsEntrada ? "E" : "S");
                                                LNCapasCaracteristicasCONTPAQ.EnviarCapasCONTPAQ(Token, licenciaTransfer, DocumentoComercial.TipoDocumentoDramelin, DocumentoComercial.IdDocumentoDramelin, empresa.IdEmpresa, DocumentoComercial.EsEntrada ? "E" : "S");
                                            }
                                            else {
                                                // With no movements, the error is only logged. Exito
                                                // is not changed here, so the call can still report
                                                // success for a header that has no movements.
                                                if (DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.TransferenciaGlobal)
                                                {
                                                    string mensajeError = "No se logró obtener el detalle de la transferencia global o no tiene ningún detalle con " + (DocumentoComercial.EsEntrada ? "cantidad recibida" : "cantidad surtida") + " mayor a 0.";
                                                    LNBitacoras.RegistrarError(Token, Sesion,
                                                    new ApplicationException(mensajeError),
                                                    "Sincronizaciones.Documentos.EnviarAComercial");
                                                }
                                                else
                                                    LNBitacoras.RegistrarError(Token, Sesion,
                                                    new ApplicationException("No se lograron obtener los detalles del documento."),
                                                    "Sincronizaciones.Documentos.EnviarAComercial");
                                            }

                                            // UUID update and payments run only when nothing so
                                            // far set Exito to false, including any failed
                                            // movement. Inventories and quotes skip the UUID
                                            // update, and the call passes ETipoDocumentoPOS.Venta
                                            // for every other type.
                                            if (Resultado.Exito) {
                                                if ((DocumentoComercial.TipoDocumentoDramelin != ETipoDocumentoPOS.InventarioTotal && DocumentoComercial.TipoDocumentoDramelin != ETipoDocumentoPOS.Cotizacion)) 
                                                ActualizarUUID(Token, Sesion, ETipoDocumentoPOS.Venta, DocumentoComercial.IdDocumentoDramelin,licenciaTransfer);
                                                
                                                // When the box sends payments, each unsent payment
                                                // of this document goes through EnviarPago. A failed
                                                // payment appends its message and logs it, but it
                                                // leaves Exito true.
                                                if (DocumentoComercial.Caja.EnviarPagosCONTPAQ)
                                                {
                                                    List<EPago> pagos =
                                                        LNPagos.ObtenerPagosNoEnviadosPorPedido(Token, Sesion,
                                                            DocumentoComercial.IdDocumentoDramelin);
                                                    foreach (EPago pago in pagos)
                                                    {

                                                        EResultado resultado = EnviarPago(Token, Sesion, pago);

                                                        if (!resultado.Exito)
                                                        {
                                                            Resultado.Info.Mensaje = Resultado.Info.Mensaje + "\r\n" + resultado.Info.Mensaje;
                                                            LNBitacoras.RegistrarError(Token, Sesion,
                                                                new ApplicationException(resultado.Info.Mensaje.ToString()),
                                                                "Sincronizaciones.Documentos.EnviarAComercial");
                                                        }
                                                    }
                                                }
                                            }

                                            // A cancelled document has its just-written header
                                            // cancelled in Comercial, whether or not the earlier
                                            // steps succeeded. A failed cancellation replaces the
                                            // whole message but does not change Exito.
                                            if (DocumentoComercial.EstatusDocumento == "CANCELADO")
                                            {
                                                EResultado resultadoCancelarDocumento = Cancelar(Token, Sesion,
                                            empresa, licenciaTransfer, ETipoDocumentoPOS.Venta, respuesta);
                                                if(!resultadoCancelarDocumento.Exito)
                                                    Resultado.Info.Mensaje = "Ocurrió un error al cancelar el documento " + serieDocumento + folioDocumento + " en Comercial";
                                            }
                                        }
                                        else
                                        {
                                            LNBitacoras.RegistrarError(Token, Sesion,
                                                new ApplicationException("El documento se envió a Comercial correctamente, pero no se logró marcar como enviado."),
                                                "Sincronizaciones.Documentos.EnviarAComercial");
                                            Resultado.Info.Mensaje = "El documento se envió a Comercial correctamente, pero no se logró marcar como enviado.";
                                        }
                                        
                                    }
                                    else
                                    {
                                        Resultado.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion,
                                            new ApplicationException("Ocurrió un error al enviar el documento "+ serieDocumento+ folioDocumento+" respuesta conector = "+respuesta),
                                            "Sincronizaciones.Documentos.EnviarAComercial");
                                        Resultado.Info.Mensaje = "Ocurrió un error al enviar el documento " + serieDocumento + folioDocumento;
                                    }

                                }
                            }
                            else
                            {
                                // The message set in the first switch, possibly empty for
                                // production types, is logged, and the call reports failure.
                                LNBitacoras.RegistrarError(Token, Sesion,
                                    new ApplicationException(Resultado.Info.Mensaje.ToString()),
                                    "Sincronizaciones.Documentos.EnviarAComercial");
                                Resultado.Exito = false;
                            }
                        }
                    }
                    else
                    {
                        // The first connector check failed. A minimum-version message is returned
                        // to the caller, and any other failure is only logged with the
                        // connection-test text.
                        if (!string.IsNullOrEmpty(resultados.MensajeVersionMinima)) {
                            Resultado.Info.Mensaje = resultados.MensajeVersionMinima;
                            Resultado.Exito = false;
                        } else {
                            LNBitacoras.RegistrarError(Token, Sesion,
                                new Exception("No se pudo enviar a comercial la venta " + DocumentoComercial.SerieDocumento + " " + DocumentoComercial.FolioDocumento + " por problemas con el conector: " + resultados.MensajePruebaConexión),
                                "Sincronizaciones.Documentos.EnviarAComercial");
                            Resultado.Exito = false;
                        }
                    }
                }
                // The flag is cleared only when this call set it, so a document skipped because
                // another call is sending it keeps that call's flag.
                if (marcadoEnviando)
                    MarcarDocumentoEnviando(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, DocumentoComercial.TipoDocumentoDramelin, false);
                // Resetting the flag after the normal clear keeps finally from clearing it again.
                // If the clearing call throws, the flag stays true and finally retries once,
                // ignoring any second error.
                marcadoEnviando = false;
                // The log entry's end time is set only on this path, including for skipped
                // documents. Both catch blocks leave it unset.
                LNBitacoras.ActualizarFechaHoraFinBitacora(Token, Sesion, infoBitacoraOperacion);
            }
            catch (ArgumentNullException)
            {
                // Any ArgumentNullException raised inside the try, by the checks above or by a
                // called method, gives this message with no log entry.
                Resultado.Exito = false;
                Resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
            }
            catch (Exception ex)
            {
                // Other exceptions are logged in full with ex.ToString(). Whatever message had
                // been set so far is returned unchanged, so the caller can get Exito false with an
                // empty or partial message.
                Resultado.Exito = false;
                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(ex.ToString()),
                    "Sincronizaciones.Documentos.EnviarAComercial");
            }
            finally
            {
                // Clearing the in-progress flag here covers exceptions thrown after it was set.
                // Any error from this call is ignored, so it cannot replace the result.
                // DocumentoComercial cannot be null here, because the flag is set only after the
                // wrapper exists.
                if (marcadoEnviando)
                {
                    try { MarcarDocumentoEnviando(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, DocumentoComercial.TipoDocumentoDramelin, false); }
                    catch (Exception) { }
                }
            }

            // The caller gets Exito, which is false if any step failed, and Info.Mensaje, which
            // holds the last message set or the appended detail and payment messages.
            return Resultado;
        }

    }
}

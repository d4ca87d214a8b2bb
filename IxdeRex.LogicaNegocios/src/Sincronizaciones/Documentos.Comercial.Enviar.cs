/*
 * Sends one POS document to CONTPAQi Comercial through the IdeaTransferContPAQi connector. Enviar
 * wraps the incoming document, opens an operation log entry, and does nothing more when the
 * document is already sent or already being sent. Otherwise it checks that the connector offers
 * each feature the document needs, flags the document as sending, validates the cash box or
 * configuration for its type, and picks the concept, series and folio. It then sends the header,
 * marks the document as sent, and sends the movements, layers, characteristics, UUID, pending
 * payments and, for cancelled documents, a cancellation. The sending flag is cleared afterwards on
 * both the normal and the exception path, and a notification refresh always runs last.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static partial class Documentos
    {
        public static partial class Comercial
        {
            /// <summary>
            /// Reliza el envio del documento a Comercial
            /// </summary>
            /// <param name="afectadoInventario">Indica si el documento es de tipo afectivo al inventario</param>
            public static EResultado Enviar(EToken Token, ESesion Sesion, IDocumentoComercial Documento, string RutaEmpresas = "", int AccessTokenIDids = 0, EAfectadoInventario afectadoInventario = EAfectadoInventario.Si)
            {
                // The result starts as a success with an empty message, and later branches only
                // set Exito to false or overwrite or append to Mensaje. A document skipped by the
                // sent-or-sending guard therefore returns success with an empty message.
                EResultado Resultado = new EResultado();
                Resultado.Info.Mensaje = "";
                Resultado.Exito = true;
                // DocumentoMarcado is non-null only while this call owns the sending flag. It lets
                // the code after the catch blocks clear the flag when an exception stops the try
                // before its normal cleanup.
                EDocumentoComercial DocumentoMarcado = null;
                try
                {
                    // Any ArgumentNullException is caught by the first catch, whether it is thrown
                    // here or by any method called later in the try. That catch ignores the
                    // parameter name and always returns "Se perdió la sesión del usuario.".
                    if (Token == null || Sesion == null)
                        throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                    if (Documento == null)
                        throw new ArgumentNullException("Documento");

                    // Every later step reads and writes this EDocumentoComercial, built from the
                    // interface and the inventory flag, never the Documento parameter itself.
                    var DocumentoComercial = new EDocumentoComercial(Documento, afectadoInventario);

                    // The log entry opened here is closed only by ActualizarFechaHoraFinBitacora
                    // at the end of the try, so an exception leaves it open. With series "A" and
                    // folio 15 the text is "Documento: A15".
                    var Bitacora = LNBitacoras.AgregarBitacoraOperacionRetEntidad(Token, Sesion, ETipoBitacoraOperacion.Operación, "Sincronizaciones.EnviarAComercial", "Documento: " + DocumentoComercial.SerieDocumento + DocumentoComercial.FolioDocumento);
                    //se valida que exista la conexion con CONTPAQi y que cuente con licencias
                    EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, DocumentoComercial.Almacen.Empresa.IdEmpresa);

                    // A document already sent, or flagged as being sent by another call, skips
                    // every step up to the log closing. The result stays a success with no
                    // message.
                    if (!DocumentoComercial.EnviadoACONTPAQ && !DocumentoComercial.Enviando)
                    {
                        // This first check covers document generation, and its LicenciasEmpresa
                        // out value is the licence object passed to every later connector call:
                        // header, movements, layers, characteristics, UUID, payments model lookup
                        // and cancellation. The licence out values of the later feature checks are
                        // not read.
                        EResultadoConector ResultadoConfiguracion = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciasEmpresa, 0, (int)EFuncionalidadesConector.GENERACION_DOCUMENTOS_COMERCIAL);
                        // Both conditions are needed. A successful connection that still reports a
                        // minimum-version message falls to the else-if below and fails with that
                        // message.
                        if (ResultadoConfiguracion.Exito && string.IsNullOrEmpty(ResultadoConfiguracion.MensajeVersionMinima))
                        {
                            // Each feature flag starts true so a document that does not need that
                            // feature passes automatically. All three flags must still be true
                            // before anything is sent.
                            bool ValidaCapasyCaracteristicas = true;

                            //CAPAS Y CARACTERISTICAS
                            if (LNCapasCaracteristicasCONTPAQ.EsDocumentoConMovtosCapasyCaracteristicas(Token, DocumentoComercial.IdDocumentoDramelin, DocumentoComercial.TipoDocumentoDramelin))
                            {
                                //se valida que exista la conexion con CONTPAQi y que cuente con el comando para enviar capas y caracteristicas
                                EResultadoConector ResultadoConfiguracionCapasyCaracteristicas = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciasCapasyCaracteristicasEmpresa, 0, (int)EFuncionalidadesConector.CAPAS_CARACTERISTICAS);
                                // When this optional check fails, the minimum-version message
                                // takes precedence as the user-facing message. Otherwise only the
                                // connection-test message is written to the error log, and Mensaje
                                // keeps whatever it had.
                                if (!ResultadoConfiguracionCapasyCaracteristicas.Exito || !string.IsNullOrEmpty(ResultadoConfiguracionCapasyCaracteristicas.MensajeVersionMinima))
                                {
                                    ValidaCapasyCaracteristicas = false;
                                    if (!string.IsNullOrEmpty(ResultadoConfiguracionCapasyCaracteristicas.MensajeVersionMinima))
                                    {
                                        Resultado.Info.Mensaje = ResultadoConfiguracionCapasyCaracteristicas.MensajeVersionMinima;
                                        Resultado.Exito = false;
                                    }
                                    else
                                    {
                                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo enviar a comercial la venta " + DocumentoComercial.SerieDocumento + " " + DocumentoComercial.FolioDocumento + " por problemas con el conector: " + ResultadoConfiguracionCapasyCaracteristicas.MensajePruebaConexión), "Sincronizaciones.Documentos.EnviarAComercial");
                                        Resultado.Exito = false;
                                    }
                                }

                            }
                            // This check is needed only for documents that have units of measure.
                            // When an earlier check already failed, a minimum-version message here
                            // overwrites the earlier one, while Exito stays false.
                            bool ValidaConexionUnidadesMedida = true;
                            if (LNUnidadesMedida.EsDocumentoConUnidadesMedida(Token, Sesion, DocumentoComercial.TipoDocumentoDramelin, Empresa.IdEmpresa, DocumentoComercial.IdDocumentoDramelin))
                            {
                                //se valida que exista la conexion con CONTPAQi y que cuente con el comando para enviar unidades de medida
                                EResultadoConector ResultadoConexionUnidadesMedida = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciasConexionUnidadesMedida, 0, (int)EFuncionalidadesConector.UNIDADES_MEDIDA);
                                if (!ResultadoConexionUnidadesMedida.Exito || !string.IsNullOrEmpty(ResultadoConexionUnidadesMedida.MensajeVersionMinima))
                                {
                                    ValidaConexionUnidadesMedida = false;
                                    if (!String.IsNullOrEmpty(ResultadoConexionUnidadesMedida.MensajeVersionMinima))
                                    {
                                        Resultado.Info.Mensaje = ResultadoConexionUnidadesMedida.MensajeVersionMinima;
                                        Resultado.Exito = false;
                                    }
                                    else
                                    {
                                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo enviar a comercial la venta " + DocumentoComercial.SerieDocumento + " " + DocumentoComercial.FolioDocumento + " por problemas con el conector: " + ResultadoConexionUnidadesMedida.MensajePruebaConexión), "Sincronizaciones.Documentos.EnviarAComercial");
                                        Resultado.Exito = false;
                                    }
                                }
                            }
                            // Only Pedido documents need the fulfilment feature, so every other
                            // type keeps this flag true.
                            bool ValidaConexionSucurales = true;
                            if (DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Pedido)
                            {
                                EResultadoConector ResultadoConexion = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciasConexion, 0, (int)EFuncionalidadesConector.SURTIDO);
                                if (!ResultadoConexion.Exito || !string.IsNullOrEmpty(ResultadoConexion.MensajeVersionMinima))
                                {
                                    ValidaConexionSucurales = false;
                                    if (!String.IsNullOrEmpty(ResultadoConexion.MensajeVersionMinima))
                                    {
                                        Resultado.Info.Mensaje = ResultadoConexion.MensajeVersionMinima;
                                        Resultado.Exito = false;
                                    }
                                    else
                                    {
                                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo enviar a comercial el pedido " + DocumentoComercial.SerieDocumento + " " + DocumentoComercial.FolioDocumento + " por problemas con el conector: " + ResultadoConexion.MensajePruebaConexión), "Sincronizaciones.Documentos.EnviarAComercial");
                                        Resultado.Exito = false;
                                    }
                                }
                            }

                            // When any flag is false, the document is never flagged as sending and
                            // nothing reaches Comercial. The message or log entry set above is the
                            // only outcome.
                            if (ValidaCapasyCaracteristicas && ValidaConexionUnidadesMedida && ValidaConexionSucurales)
                            {
                                // The flag is set before any type-specific work so that a
                                // concurrent call reading Enviando at the guard skips this
                                // document. DocumentoMarcado records the ownership right after, so
                                // the flag is cleared even if the next steps throw.
                                MarcarDocumentoEnviando(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, DocumentoComercial.TipoDocumentoDramelin, true);
                                DocumentoMarcado = DocumentoComercial;
                                // ValidaDocu starts false, so DEVOLUCION_G, REGISTRO and any type
                                // without a case fail validation. DRRegistroXEnviar is filled only
                                // for Cotizacion, TransferenciaGlobal and InventarioTotal, and the
                                // second switch reads it only for those types.
                                bool ValidaDocu = false;
                                DataRow DRRegistroXEnviar = null;
                                // Each case sets ValidaDocu, writes a user message on failure and,
                                // on success, builds the TextoExtra3 prefix as code, document id,
                                // 0 and user id. For Venta with id 1234 and user 7 the prefix is
                                // "IP:VG:EDV:1234:0:7".
                                switch (DocumentoComercial.TipoDocumentoDramelin)
                                {
                                    case ETipoDocumentoPOS.Venta:
                                        // Venta needs a positive cash-box id and TipoCaja 1.
                                        // IdCaja 0 yields "No tiene una caja asignada!", while
                                        // IdCaja 5 with TipoCaja 2 yields "La caja asignada no es
                                        // de ventas!".
                                        ValidaDocu = (DocumentoComercial.Caja.IdCaja > 0) && (DocumentoComercial.Caja.TipoCaja == 1);
                                        if (!ValidaDocu)
                                            Resultado.Info.Mensaje = DocumentoComercial.Caja.IdCaja == 0 ? "No tiene una caja asignada!" : "La caja asignada no es de ventas!";
                                        else
                                            DocumentoComercial.TextoExtra3 = "IP:VG:EDV:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                        break;
                                    case ETipoDocumentoPOS.Pedido:
                                        // Pedido uses the same cash-box rule as Venta (positive
                                        // id, TipoCaja 1) and differs only in the TextoExtra3
                                        // prefix.
                                        ValidaDocu = (DocumentoComercial.Caja.IdCaja > 0) && (DocumentoComercial.Caja.TipoCaja == 1);
                                        if (!ValidaDocu)
                                            Resultado.Info.Mensaje = DocumentoComercial.Caja.IdCaja == 0 ? "No tiene una caja asignada!" : "La caja asignada no es de ventas!";
                                        else
                                            DocumentoComercial.TextoExtra3 = "IP:PED:EDP:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                        break;
                                    case ETipoDocumentoPOS.Cotizacion:
                                        // Cotizacion is validated against the quotation
                                        // configuration of the document's seller user, not against
                                        // a cash box.
                                        var DTConfiguracion = ConfiguracionesCotizaciones.ObtenerConfiguracionCotizacionPorUsuarioVendedor(Token.IdLicencia, DocumentoComercial.IdUsuarioDramelin, Sesion.IdEmpresa);
                                        // The first configuration row whose Pedido column equals
                                        // EsPedido is chosen. For example, when EsPedido is true
                                        // the first row with Pedido true is used, and no match
                                        // leaves the row null and the document invalid.
                                        DRRegistroXEnviar = DTConfiguracion.AsEnumerable().FirstOrDefault(dr => (Convert.ToBoolean(dr["Pedido"]) == DocumentoComercial.EsPedido));
                                        ValidaDocu = DRRegistroXEnviar != null ? true : false;
                                        if (DRRegistroXEnviar == null)
                                        {
                                            ValidaDocu = false;
                                            Resultado.Info.Mensaje = "No se encontró una configuración de cotización para el vendedor asociado a la cotización";
                                        }
                                        else
                                            DocumentoComercial.TextoExtra3 = "IP:CCotC:bEA:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                        break;
                                    case ETipoDocumentoPOS.TransferenciaGlobal:
                                        // TransferenciaGlobal is validated against the
                                        // configuration of the document's warehouse user.
                                        var DTConfiguracionTrans = ConfiguracionesTransferenciasGlobales.ObtenerConfiguracionTransferenciaGlobalPorUsuarioAlmacenista(Token.IdLicencia, DocumentoComercial.IdUsuarioDramelin, Sesion.IdEmpresa);
                                        ValidaDocu = DTConfiguracionTrans.Rows.Count > 0;
                                        if (DTConfiguracionTrans.Rows.Count == 0)
                                        {
                                            ValidaDocu = false;
                                            Resultado.Info.Mensaje = "No se encontró una configuración de transferencia global para el almacenista asociado a la transferencia";
                                        }
                                        else
                                        {
                                            // Only the first configuration row is used when
                                            // several exist. The second switch reads its concept
                                            // columns from this row.
                                            DRRegistroXEnviar = DTConfiguracionTrans.Rows[0];
                                            DocumentoComercial.TextoExtra3 = "IP:Tran:EDC:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                        }
                                        break;
                                    case ETipoDocumentoPOS.InventarioTotal:
                                        // Inventory configuration is looked up by the document's
                                        // user id, passed in two positions. The first returned row
                                        // later supplies the series, the folio counter and the
                                        // concepts.
                                        var DTConfiguracionInv = Inventarios.ConfiguracionesInventarios.ObtenerConfiguracionInventariosPorIdUsuario(Token.IdLicencia, DocumentoComercial.IdUsuarioDramelin, Sesion.IdEmpresa, DocumentoComercial.IdUsuarioDramelin);
                                        ValidaDocu = DTConfiguracionInv.Rows.Count > 0;
                                        if (DTConfiguracionInv.Rows.Count == 0)
                                        {
                                            ValidaDocu = false;
                                            Resultado.Info.Mensaje = "No se encontró una configuración de inventarios para el usuario asociado al inventario";
                                        }
                                        else
                                        {
                                            DRRegistroXEnviar = DTConfiguracionInv.Rows[0];
                                            DocumentoComercial.TextoExtra3 = "IP:InvT:EIT:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                        }
                                        break;
                                    case ETipoDocumentoPOS.Devolucion:
                                        // Devolucion is the only type that needs TipoCaja 2. A box
                                        // of any other type yields "La caja asignada no es de
                                        // devoluciones!".
                                        ValidaDocu = (DocumentoComercial.Caja.IdCaja > 0) && (DocumentoComercial.Caja.TipoCaja == 2);
                                        if (!ValidaDocu)
                                            Resultado.Info.Mensaje = DocumentoComercial.Caja.IdCaja == 0 ? "No tiene una caja asignada!" : "La caja asignada no es de devoluciones!";
                                        else
                                            DocumentoComercial.TextoExtra3 = "IP:CDA:bMDA:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                        break;
                                    case ETipoDocumentoPOS.Pago:
                                        // Pago uses the same sales cash-box rule as Venta and
                                        // Pedido.
                                        ValidaDocu = (DocumentoComercial.Caja.IdCaja > 0) && (DocumentoComercial.Caja.TipoCaja == 1);
                                        if (!ValidaDocu)
                                            Resultado.Info.Mensaje = DocumentoComercial.Caja.IdCaja == 0 ? "No tiene una caja asignada!" : "La caja asignada no es de ventas!";
                                        else
                                            DocumentoComercial.TextoExtra3 = "IP:PAG:EPA:" + DocumentoComercial.IdDocumentoDramelin + ":0:" + Token.IdUsuario;
                                        break;
                                    // These two types leave ValidaDocu false. They end in the
                                    // final else below, which logs the current message and fails
                                    // the result.
                                    case ETipoDocumentoPOS.DEVOLUCION_G:
                                        break;
                                    case ETipoDocumentoPOS.REGISTRO:
                                        break;
                                }
                                // Only validated documents continue to concept selection and
                                // sending. DRRegistroXEnviar is guaranteed non-null here for the
                                // three configuration-based types.
                                if (ValidaDocu)
                                {
                                    var Licencia = LNLicencias.ObtenerLicencia(Token, Sesion);
                                    // This company setting is not used in the header. It is only
                                    // handed to EnviarDetalle for each movement.
                                    bool PreciosCapturadosConIVAIncluidoContpaqi = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "PreciosCapturadosConIVAIncluidoEnCONTPAQi");

                                    // The client supplies the CONTPAQi client key, the fiscal
                                    // defaults for Venta and the credit lookup. The warehouse
                                    // supplies the postal code sent in the header.
                                    ECliente ECliente = LNCliente.ObtenerCliente(Token, Sesion, DocumentoComercial.IdClienteProveedor);
                                    EAlmacen EAlmacen = LNAlmacen.ObtenerAlmacen(Token, Sesion, DocumentoComercial.Almacen.IdAlmacen);

                                    // These start empty and stay empty for types whose case does
                                    // not set them. Devolucion leaves series and folio empty, and
                                    // only Venta sets FormaPago, so every other type sends an
                                    // empty payment form.
                                    string ConceptoXEnviar = "";
                                    string SerieXEnviar = "";
                                    string FolioXEnviar = "";
                                    string FormaPago = "";

                                    switch (DocumentoComercial.TipoDocumentoDramelin)
                                    {
                                        case ETipoDocumentoPOS.Venta:
                                            // This company setting is read only here, and only
                                            // matters when the sale has no invoice yet.
                                            bool GenerarCFDIAlEnviarAComercial = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Empresa.IdEmpresa, "GenerarCFDiAlEnviarAComercial");
                                            DataTable DTFactura = Facturas.ObtenerFacturaPorIdDocumento(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);
                                            int IdFactura = 0;
                                            var CorreoMovil = ECliente.CorreoContacto;

                                            // Each fiscal value falls back to a fixed key when the
                                            // client's value is blank or whitespace. For example,
                                            // a client without ClaveMetodoPago gets "PUE" with
                                            // "Pago en una sola exhibición", and one without a
                                            // payment form gets "99" with "Por definir".
                                            DocumentoComercial.MetodoPago = string.IsNullOrWhiteSpace(ECliente.ClaveMetodoPago) ? "PUE" : ECliente.ClaveMetodoPago;
                                            string DescripcionMetodoPago = string.IsNullOrWhiteSpace(ECliente.DescripcionMetodoPago) ? "Pago en una sola exhibición" : ECliente.DescripcionMetodoPago;
                                            FormaPago = string.IsNullOrWhiteSpace(ECliente.ClaveFormaPago) ? "99" : ECliente.ClaveFormaPago;
                                            string DescripcionFormaPago = string.IsNullOrWhiteSpace(ECliente.DescripcionFormaPago) ? "Por definir" : ECliente.DescripcionFormaPago;
                                            DocumentoComercial.UsoCFDI = string.IsNullOrWhiteSpace(ECliente.ClaveUsoCFDI) ? "G01" : ECliente.ClaveUsoCFDI;
                                            string DescripcionUsoCFDI = string.IsNullOrWhiteSpace(ECliente.DescripcionUsoCFDI) ? "Adquisición de mercancias." : ECliente.DescripcionUsoCFDI;
                                            DocumentoComercial.ClaveRegimenFiscal = string.IsNullOrWhiteSpace(ECliente.ClaveRegimenFiscal) ? "616" : ECliente.ClaveRegimenFiscal;

                                            // When an invoice row already exists for this
                                            // document, its first row replaces every client
                                            // default: payment form and method, CFDI use, business
                                            // name, RFC, contact e-mail, tax regime and invoice
                                            // id. A non-zero IdFactura then selects the stamped
                                            // concept and the invoice series and folio below.
                                            if (DTFactura != null && DTFactura.Rows.Count > 0)
                                            {
                                                FormaPago = DTFactura.Rows[0]["ClaveFormaPago"].ToString();
                                                DescripcionFormaPago = DTFactura.Rows[0]["DescripcionFormaPago"].ToString();

                                                DocumentoComercial.MetodoPago = DTFactura.Rows[0]["ClaveMetodoPago"].ToString();
                                                DocumentoComercial.UsoCFDI = DTFactura.Rows[0]["ClaveUsoCFDI"].ToString();
                                                DescripcionUsoCFDI = DTFactura.Rows[0]["DescripcionUsoCFDI"].ToString();
                                                DocumentoComercial.RazonSocial = DTFactura.Rows[0]["RazonSocial"].ToString();
                                                DocumentoComercial.RFC = DTFactura.Rows[0]["RFC"].ToString();
                                                // Only the ECliente object loaded in this call is
                                                // changed. Later in this method it is read only for
                                                // its CONTPAQi id and for the credit lookup.
                                                ECliente.CorreoContacto = DTFactura.Rows[0]["CorreoContacto"].ToString();

                                                DescripcionMetodoPago = DTFactura.Rows[0]["DescripcionMetodoPago"].ToString();
                                                CorreoMovil = DTFactura.Rows[0]["CorreoContacto"].ToString();
                                                IdFactura = Convert.ToInt32(DTFactura.Rows[0]["IdFactura"]);
                                                DocumentoComercial.ClaveRegimenFiscal = DTFactura.Rows[0]["ClaveRegimenFiscal"].ToString();
                                            }
                                            else if (GenerarCFDIAlEnviarAComercial && !String.IsNullOrWhiteSpace(RutaEmpresas) && AccessTokenIDids > 0)
                                            {
                                                // This runs only without an existing invoice, with
                                                // the CFDI setting on, a non-blank RutaEmpresas and
                                                // a positive AccessTokenIDids.
                                                DataTable DTTipoDocumento = TiposDocumentos.ObtenerTipoDocumentoPorDescripcion(Token.IdLicencia, Token.IdUsuario, "VENTA");
                                                // If no document type described as "VENTA" exists,
                                                // type id 1 is used.
                                                int IdTipoDocFactura = DTTipoDocumento.Rows.Count > 0 ? Convert.ToInt32(DTTipoDocumento.Rows[0]["IdTipoDocumento"]) : 1;
                                                DataTable DTConfiguracion = ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(Token.IdLicencia, Token.IdUsuario, Empresa.IdEmpresa, IdTipoDocFactura, 1);//EDocumento.DOCUMENTOCFDI
                                                // Without a CFD configuration for that company and
                                                // type, no invoice is created and IdFactura stays 0.
                                                // The sale is then sent under the non-invoice
                                                // concept rules.
                                                if (DTConfiguracion.Rows.Count > 0)
                                                {
                                                    // The month is padded by prefixing "0" and keeping
                                                    // the last two characters. March gives "03" → "03",
                                                    // and November gives "011" → "11".
                                                    string MesString = "0" + DateTime.Now.Month;
                                                    IdFactura = LNFacturas.AgregarFacturaRetornaId(Token, Sesion, Empresa.IdEmpresa, IdTipoDocFactura, DocumentoComercial.IdDocumentoDramelin, DocumentoComercial.Observaciones,
                                                        DocumentoComercial.MetodoPago, "", 1,
                                                        FormaPago, DescripcionFormaPago, DocumentoComercial.MetodoPago, DescripcionMetodoPago, DocumentoComercial.UsoCFDI, DescripcionUsoCFDI, DocumentoComercial.RazonSocial,
                                                        DocumentoComercial.RFC, CorreoMovil, "01", DateTime.Now.Year.ToString(), MesString.Substring(MesString.Length - 2),
                                                        DocumentoComercial.ClaveRegimenFiscal,
                                                        null, null);
                                                    // A positive id means the invoice was created. The
                                                    // order's invoice series and folio are copied so the
                                                    // header below uses them, and the CFDI string is
                                                    // generated only if the order status update to
                                                    // "FACTURADO" returns true.
                                                    if (IdFactura > 0)
                                                    {
                                                        EPedido Pedido = LNPedido.ObtenerPedido(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                                                        if (Pedido != null)
                                                        {
                                                            DocumentoComercial.Factura.Serie = Pedido.Factura.Serie;
                                                            DocumentoComercial.Factura.Folio = Pedido.Factura.Folio;
                                                        }
                                                        if (Pedidos.ActualizarEstatusPedido(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin, "FACTURADO"))
                                                            LNDocumentos.GenerarCadenaCFDi(Token, Sesion, IdFactura, AccessTokenIDids, ETipoDocumentoPOS.Venta);
                                                    }
                                                }
                                            }

                                            // The concept depends on credit mode and on whether an
                                            // invoice exists. For a credit sale with IdFactura 0
                                            // and FacturacionGlobal true, the credit concept is
                                            // used. With FacturacionGlobal false, or any IdFactura
                                            // > 0, the stamped credit concept is used, and
                                            // non-credit sales follow the same pattern with the
                                            // non-credit concepts.
                                            if (DocumentoComercial.Caja.AsociarModalidadPago && DocumentoComercial.ModalidadPago == ModalidadPago.CREDITO)
                                                ConceptoXEnviar = (IdFactura > 0) ? DocumentoComercial.Caja.IdConceptoDoctoTimbradoCONTPAQCredito.ToString() : ((Empresa.FacturacionGlobal) ? DocumentoComercial.Caja.IdConceptoDoctoCONTPAQCredito.ToString() : DocumentoComercial.Caja.IdConceptoDoctoTimbradoCONTPAQCredito.ToString());
                                            else
                                                ConceptoXEnviar = (IdFactura > 0) ? DocumentoComercial.Caja.IdConceptoDoctoTimbradoCONTPAQ.ToString() : ((Empresa.FacturacionGlobal) ? DocumentoComercial.Caja.IdConceptoDoctoCONTPAQ.ToString() : DocumentoComercial.Caja.IdConceptoDoctoTimbradoCONTPAQ.ToString());

                                            // With an invoice, Comercial receives the invoice
                                            // series and folio. Without one, it receives the POS
                                            // document's own series and folio.
                                            SerieXEnviar = (IdFactura > 0) ? DocumentoComercial.Factura.Serie : DocumentoComercial.SerieDocumento;
                                            FolioXEnviar = (IdFactura > 0) ? DocumentoComercial.Factura.Folio : DocumentoComercial.FolioDocumento.ToString();

                                            EDocumentoModeloComercilPremium EModeloCompDigital = ObtenerIdDocumentoModelo(LicenciasEmpresa, ConceptoXEnviar);
                                            
                                            if (DocumentoComercial.Caja.AsociarModalidadPago && DocumentoComercial.ModalidadPago == ModalidadPago.CREDITO)
                                            {
                                                // For credit sales the due date is the document date
                                                // plus the number of days in Item1 of the credit
                                                // validation. If Item1 is 30, the due date is 30
                                                // days after Fecha.
                                                DocumentoComercial.FechaVencimiento = DocumentoComercial.Fecha.AddDays(ValidaCreditoCliente(Token, Sesion, ECliente.IdCliente, LicenciasEmpresa, Convert.ToDecimal(DocumentoComercial.Total)).Item1);
                                            }
                                            else
                                                DocumentoComercial.FechaVencimiento = DocumentoComercial.Fecha;
                                            break;
                                        case ETipoDocumentoPOS.Pedido:
                                            SerieXEnviar = DocumentoComercial.SerieDocumento;
                                            FolioXEnviar = DocumentoComercial.FolioDocumento.ToString();

                                            // The order concept is read from the first row of the
                                            // cash-box table. An empty table throws, and the
                                            // exception ends in the general catch.
                                            var DTCaja = LNCaja.ObtenerDTCaja(Token, Sesion, DocumentoComercial.Caja.IdCaja);
                                            ConceptoXEnviar = DTCaja.Rows[0]["IdConceptoDoctoPedidoCONTPAQ"].ToString();
                                            // Orders and non-credit sales use the document date as
                                            // the due date. The remaining types keep whatever
                                            // FechaVencimiento the wrapper already holds.
                                            DocumentoComercial.FechaVencimiento = DocumentoComercial.Fecha;
                                            break;
                                        case ETipoDocumentoPOS.Cotizacion:
                                            SerieXEnviar = DocumentoComercial.SerieDocumento;
                                            FolioXEnviar = DocumentoComercial.FolioDocumento.ToString();
                                            // The quotation concept comes from the configuration
                                            // row chosen by the EsPedido match during validation.
                                            ConceptoXEnviar = DRRegistroXEnviar["IdConceptoDoctoCONTPAQ"].ToString();
                                            break;
                                        case ETipoDocumentoPOS.TransferenciaGlobal:
                                            SerieXEnviar = DocumentoComercial.SerieDocumento;
                                            FolioXEnviar = DocumentoComercial.FolioDocumento.ToString();
                                            // Incoming transfers use the entry concept column; all
                                            // other transfers use the default concept column.
                                            ConceptoXEnviar = DocumentoComercial.EsEntrada ? DRRegistroXEnviar["IdConceptoDoctoCONTPAQEntrada"].ToString() : DRRegistroXEnviar["IdConceptoDoctoCONTPAQ"].ToString();
                                            break;
                                        case ETipoDocumentoPOS.InventarioTotal:
                                            // Inventory documents take their series from the
                                            // configuration, not from the POS document. The folio
                                            // is a new number requested from the configuration's
                                            // entry or exit counter for that series, so each send
                                            // here asks the counter for a new folio.
                                            SerieXEnviar = DocumentoComercial.EsEntrada ? DRRegistroXEnviar["SerieEntrada"].ToString() : DRRegistroXEnviar["SerieSalida"].ToString();
                                            FolioXEnviar = DocumentoComercial.EsEntrada ? LNConfiguracionInventarios.ObtenerNuevoFolioEntrada(Token, Sesion, Convert.ToInt32(DRRegistroXEnviar["IdConfiguracionInventarios"]), SerieXEnviar).ToString() : LNConfiguracionInventarios.ObtenerNuevoFolioSalida(Token, Sesion, Convert.ToInt32(DRRegistroXEnviar["IdConfiguracionInventarios"]), SerieXEnviar).ToString();
                                            if (DocumentoComercial.EsEntrada)
                                                ConceptoXEnviar = DRRegistroXEnviar["IdConceptoDoctoCONTPAQEntrada"].ToString();
                                            else
                                                ConceptoXEnviar = DRRegistroXEnviar["IdConceptoDoctoCONTPAQSalida"].ToString();
                                            break;
                                        case ETipoDocumentoPOS.Devolucion:
                                            // A return uses the credit concept only when its first
                                            // related order has ModalidadPago "1" and the cash box
                                            // has AsociarModalidadPago set. Otherwise it uses the
                                            // regular concept.
                                            var DTPedidosEnDevolucion = LNDevolucion.ObtenerPedidosEnDevolucion(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                                            var DTCajaEnDevolucion = LNCaja.ObtenerDTCaja(Token, Sesion, DocumentoComercial.Caja.IdCaja);
                                            ConceptoXEnviar = (DTPedidosEnDevolucion.Rows[0]["ModalidadPago"].ToString() == "1" && Convert.ToBoolean(DTCajaEnDevolucion.Rows[0]["AsociarModalidadPago"])) ? DocumentoComercial.Caja.IdConceptoDoctoCONTPAQCredito.ToString() : DocumentoComercial.Caja.IdConceptoDoctoCONTPAQ.ToString();
                                            break;
                                        case ETipoDocumentoPOS.Pago:
                                            SerieXEnviar = DocumentoComercial.SerieDocumento;
                                            FolioXEnviar = DocumentoComercial.FolioDocumento.ToString();
                                            // Payments always use the cash box's payment concept.
                                            ConceptoXEnviar = DocumentoComercial.Caja.IdConceptoDoctoPagoCONTPAQ.ToString();
                                            break;
                                        case ETipoDocumentoPOS.DEVOLUCION_G:
                                            break;
                                        case ETipoDocumentoPOS.REGISTRO:
                                            break;
                                    }

                                    // A concept of "0" means the box or configuration had no
                                    // Comercial concept set. The message names "Caja" for Venta,
                                    // Devolucion and Pago and "Configuración" for every other
                                    // type, and it is also logged as an error.
                                    if (ConceptoXEnviar == "0")
                                    {
                                        Resultado.Info.Mensaje = "No se encontró un registro de concepto de documento en CONTPAQi Comercial que este asociado a la " + (DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Venta || DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Devolucion || DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.Pago ? "Caja" : "Configuración") + " del documento.";
                                        Resultado.Exito = false;
                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(Resultado.Info.Mensaje.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                                    }
                                    else
                                    {
                                        // The client key sent to Comercial is the client's
                                        // CONTPAQi id, not the POS client id.
                                        string ClaveCliente = ECliente.IdClienteCONTPAQi.ToString();
                                        // Transfers and inventories skip tax totals and send
                                        // whatever tax amounts the wrapper already holds. Pago
                                        // matches no case below, so its table stays empty and the
                                        // loop changes nothing.
                                        if (DocumentoComercial.TipoDocumentoDramelin != ETipoDocumentoPOS.TransferenciaGlobal && DocumentoComercial.TipoDocumentoDramelin != ETipoDocumentoPOS.InventarioTotal)
                                        {
                                            DataTable DTTotales = new DataTable();
                                            switch (DocumentoComercial.TipoDocumentoDramelin)
                                            {
                                                case ETipoDocumentoPOS.Venta:
                                                case ETipoDocumentoPOS.Pedido:
                                                    // Sales and orders read their tax totals from the
                                                    // same order tax detail source.
                                                    DTTotales = DetallePedidoImpuestos.ObtenerTotalesParaExportar(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);
                                                    break;
                                                case ETipoDocumentoPOS.Cotizacion:
                                                    DTTotales = DetalleCotizacionImpuestos.ObtenerTotalesParaExportar(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);
                                                    break;
                                                case ETipoDocumentoPOS.Devolucion:
                                                    DTTotales = DetalleDevolucionImpuestos.ObtenerTotalesParaExportar(Token.IdLicencia, Token.IdUsuario, DocumentoComercial.IdDocumentoDramelin);
                                                    break;
                                                case ETipoDocumentoPOS.DEVOLUCION_G:
                                                    break;
                                                case ETipoDocumentoPOS.REGISTRO:
                                                    break;
                                            }
                                            foreach (DataRow DRTotales in DTTotales.Rows)
                                            {
                                                // Each total is rounded to two decimals before being
                                                // stored. For example, 15.678 becomes 15.68.
                                                var x = Math.Round(Convert.ToDouble(DRTotales["Importe"]), 2);
                                                // Rows whose Identificador is not one of the five
                                                // listed names are ignored. A repeated name
                                                // overwrites the earlier value.
                                                switch (DRTotales["Identificador"].ToString())
                                                {
                                                    case "Impuesto1":
                                                        DocumentoComercial.Impuesto1 = x;
                                                        break;
                                                    case "Impuesto2":
                                                        DocumentoComercial.Impuesto2 = x;
                                                        break;
                                                    case "Impuesto3":
                                                        DocumentoComercial.Impuesto3 = x;
                                                        break;
                                                    case "Retencion1":
                                                        DocumentoComercial.Retencion1 = x;
                                                        break;
                                                    case "Retencion2":
                                                        DocumentoComercial.Retencion2 = x;
                                                        break;
                                                }
                                            }
                                        }
                                        // The recipient is always the business name, which for
                                        // invoiced sales is the name taken from the invoice row.
                                        DocumentoComercial.Destinatario = DocumentoComercial.RazonSocial;

                                        string CodigoPostal = "";
                                        // A missing warehouse, or one with a non-positive id,
                                        // sends the postal code "00000".
                                        if (EAlmacen != null && EAlmacen.IdAlmacen > 0)
                                            CodigoPostal = EAlmacen.CP;
                                        else
                                            CodigoPostal = "00000";

                                        int TextoExtra1XEnviar = 0;
                                        int TextoExtra2XEnviar = 0;

                                        // Method "PUE" sends 1 and 1 in the two extra-text slots,
                                        // and any other method, including an empty one, sends 1
                                        // and 2.
                                        if(DocumentoComercial.MetodoPago == "PUE")
                                        {
                                            TextoExtra1XEnviar = 1;
                                            TextoExtra2XEnviar = 1;
                                        }
                                        else
                                        {
                                            TextoExtra1XEnviar = 1;
                                            TextoExtra2XEnviar = 2;
                                        }

                                        // The prefix is joined by "|--|" to the ciphered
                                        // concatenation of ids, amounts, series, folio and type.
                                        // The characters / | & . ' # are removed from the cipher
                                        // text, so the separator is the only "|" left. The whole
                                        // value is then passed to Utilerias.Truncate with a limit
                                        // of 50.
                                        DocumentoComercial.TextoExtra3 = Utilerias.Truncate(DocumentoComercial.TextoExtra3 + "|--|" + LNSeguridad.Cifrar(Token, Sesion, DocumentoComercial.IdDocumento.ToString() + DocumentoComercial.IdDocumentoDramelin.ToString() + DocumentoComercial.IdConceptoDocumento.ToString() + DocumentoComercial.Neto + DocumentoComercial.Total + DocumentoComercial.SerieDocumento + DocumentoComercial.FolioDocumento + DocumentoComercial.TipoDocumentoDramelin).Replace("/", "").Replace("|", "").Replace("&", "").Replace(".", "").Replace("'", "").Replace("#", ""), 50);
                                        // The connector returns the new header id in Comercial;
                                        // any value of zero or below is treated as a failure.
                                        // Business name and recipient are cut to 60 characters, so
                                        // a 75-character name is sent as its first 60 and a
                                        // 40-character one is sent whole.
                                        int ResEncabezado = IdeaTransferContPAQi.Documentos.AgregarEncabezadoDocumentoValidaDuplicado(
                                                                                                                LicenciasEmpresa,
                                                                                                                DocumentoComercial.IdDocumentoDramelin,
                                                                                                                ConceptoXEnviar,
                                                                                                                SerieXEnviar,
                                                                                                                FolioXEnviar,
                                                                                                                DocumentoComercial.Fecha,
                                                                                                                ClaveCliente,
                                                                                                                DocumentoComercial.NoProveedor,
                                                                                                                DocumentoComercial.RazonSocial.Substring(0, DocumentoComercial.RazonSocial.Length >= 60 ? 60 : DocumentoComercial.RazonSocial.Length),
                                                                                                                DocumentoComercial.RFC,
                                                                                                                DocumentoComercial.IdAgente.ToString(),
                                                                                                                DocumentoComercial.FechaVencimiento,
                                                                                                                DocumentoComercial.FechaProntoPago,
                                                                                                                DocumentoComercial.FechaEntregaRecepcion,
                                                                                                                DocumentoComercial.Referencia,
                                                                                                                DocumentoComercial.Observaciones,
                                                                                                                DocumentoComercial.Neto,
                                                                                                                DocumentoComercial.Impuesto1,
                                                                                                                DocumentoComercial.Impuesto2,
                                                                                                                DocumentoComercial.Impuesto3,
                                                                                                                DocumentoComercial.Retencion1,
                                                                                                                DocumentoComercial.Retencion2,
                                                                                                                DocumentoComercial.DescuentoMov,
                                                                                                                DocumentoComercial.DescuentoDoc1,
                                                                                                                DocumentoComercial.DescuentoDoc2,
                                                                                                                DocumentoComercial.Gasto1,
                                                                                                                DocumentoComercial.Gasto2,
                                                                                                                DocumentoComercial.Gasto3,
                                                                                                                DocumentoComercial.Total,
                                                                                                                DocumentoComercial.Pendiente,
                                                                                                                DocumentoComercial.TotalUnidades,
                                                                                                                DocumentoComercial.DescuentoProntoPago,
                                                                                                                DocumentoComercial.PorcentajeImpuesto1,
                                                                                                                DocumentoComercial.PorcentajeImpuesto2,
                                                                                                                DocumentoComercial.PorcentajeImpuesto3,
                                                                                                                DocumentoComercial.PorcentajeRetencion1,
                                                                                                                DocumentoComercial.PorcentajeRetencion2,
                                                                                                                DocumentoComercial.PorcentajeInteres,
                                                                                                                DocumentoComercial.TextoExtra1,
                                                                                                                DocumentoComercial.TextoExtra2,
                                                                                                                DocumentoComercial.TextoExtra3,
                                                                                                                DocumentoComercial.FechaExtra,
                                                                                                                DocumentoComercial.ImporteExtra1,
                                                                                                                DocumentoComercial.ImporteExtra2,
                                                                                                                DocumentoComercial.ImporteExtra3,
                                                                                                                DocumentoComercial.ImporteExtra4,
                                                                                                                DocumentoComercial.Destinatario.Substring(0, DocumentoComercial.Destinatario.Length >= 60 ? 60 : DocumentoComercial.Destinatario.Length),
                                                                                                                DocumentoComercial.NumeroGuia,
                                                                                                                DocumentoComercial.Mensajeria,
                                                                                                                DocumentoComercial.CuentaMensajeria,
                                                                                                                DocumentoComercial.NumeroCajas,
                                                                                                                DocumentoComercial.Peso,
                                                                                                                DocumentoComercial.UnidadesPendientes,
                                                                                                                CodigoPostal,
                                                                                                                FormaPago,
                                                                                                                TextoExtra1XEnviar,
                                                                                                                TextoExtra2XEnviar,
                                                                                                                DocumentoComercial.CondicionesPago,
                                                                                                                DocumentoComercial.NumeroCtaPago,
                                                                                                                DocumentoComercial.IdMoneda,
                                                                                                                DocumentoComercial.TipoCambio,
                                                                                                                DocumentoComercial.UsoCFDI,
                                                                                                                true,
                                                                                                                60000);
                                        // ResEncabezado is the Comercial document id used for
                                        // marking the document as sent, for every movement and for
                                        // the cancellation.
                                        if (ResEncabezado > 0)
                                        { 
                                            // Movements are sent only after the document is marked
                                            // as sent. If marking fails, the header stays in
                                            // Comercial without movements.
                                            if (MarcarComoEnviadoCONTPAQ(Token, Sesion, DocumentoComercial, ResEncabezado))
                                            {
                                                List<EMovimientoComercial> DetallesXEnviar = ObtenerMovimientosParaEnvioComercial(Token, Sesion, Empresa, DocumentoComercial);
                                                // A null list and an empty list both take the else
                                                // branch. That branch only logs and leaves Exito
                                                // unchanged.
                                                if (DetallesXEnviar?.Count > 0)
                                                {
                                                    foreach (EMovimientoComercial MovimientoX in DetallesXEnviar)
                                                    {
                                                        // Each movement is sent against the header with the
                                                        // document and client discount percentages, the
                                                        // IVA-included setting, the promotion flag looked up
                                                        // for that movement and the licences.
                                                        EResultado ResEnviarDetalle = EnviarDetalle(Token, Sesion, Empresa, EAlmacen, ResEncabezado,
                                                            MovimientoX, DocumentoComercial.PorcDescuento, DocumentoComercial.PorcDescuentoClienteProveedor, PreciosCapturadosConIVAIncluidoContpaqi, ValidarDetalleConPromocion(Token, Sesion, MovimientoX.IdMovimientoDramelin, DocumentoComercial.TipoDocumentoDramelin), DocumentoComercial.TipoDocumentoDramelin, LicenciasEmpresa);
                                                        // A failed movement does not stop the loop. Its
                                                        // message is appended on a new line and the whole
                                                        // result becomes a failure.
                                                        if (!ResEnviarDetalle.Exito)
                                                        {
                                                            Resultado.Exito = false;
                                                            Resultado.Info.Mensaje += "\r\n" + ResEnviarDetalle.Info.Mensaje;
                                                        }
                                                    }
                                                    // Characteristics and then layers are sent once per
                                                    // document after all movements, with "E" for
                                                    // incoming documents and "S" otherwise. They run
                                                    // even when some movements failed.
                                                    LNCapasCaracteristicasCONTPAQ.EnviarCaracteristicasCONTPAQ(Token, LicenciasEmpresa, DocumentoComercial.TipoDocumentoDramelin, DocumentoComercial.IdDocumentoDramelin, Empresa.IdEmpresa, DocumentoComercial.EsEntrada ? "E" : "S");
                                                    LNCapasCaracteristicasCONTPAQ.EnviarCapasCONTPAQ(Token, LicenciasEmpresa, DocumentoComercial.TipoDocumentoDramelin, DocumentoComercial.IdDocumentoDramelin, Empresa.IdEmpresa, DocumentoComercial.EsEntrada ? "E" : "S");
                                                }
                                                else
                                                {
                                                    // Transfers get a specific message because only
                                                    // lines with a received or supplied quantity above 0
                                                    // count. The text says "cantidad recibida" for
                                                    // entries and "cantidad surtida" for exits.
                                                    if (DocumentoComercial.TipoDocumentoDramelin == ETipoDocumentoPOS.TransferenciaGlobal)
                                                    {
                                                        var Mensaje = "No se logró obtener el detalle de la transferencia global o no tiene ningún detalle con " + (DocumentoComercial.EsEntrada ? "cantidad recibida" : "cantidad surtida") + " mayor a 0.";
                                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(Mensaje), "Sincronizaciones.Documentos.EnviarAComercial");
                                                    }
                                                    else
                                                        LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("No se lograron obtener los detalles del documento."), "Sincronizaciones.Documentos.EnviarAComercial");
                                                }
                                                // The UUID update and the payment sending run only
                                                // when no connector check, type validation or
                                                // movement has failed so far.
                                                if (Resultado.Exito)
                                                { 
                                                    // The UUID is updated for every type except
                                                    // InventarioTotal, always passing
                                                    // ETipoDocumentoPOS.Venta as the type.
                                                    if(DocumentoComercial.TipoDocumentoDramelin != ETipoDocumentoPOS.InventarioTotal)
                                                        ActualizarUUID(Token, Sesion, ETipoDocumentoPOS.Venta, DocumentoComercial.IdDocumentoDramelin, LicenciasEmpresa);
                                                    //Pagos
                                                    if (DocumentoComercial.Caja.EnviarPagosCONTPAQ)
                                                    {
                                                        // Pending payments are looked up by the document id
                                                        // as an order id, and only when the cash box is set
                                                        // to send payments to Comercial.
                                                        var PagosXEnviar = LNPagos.ObtenerPagosNoEnviadosPorPedido(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                                                        foreach (EPago PagoX in PagosXEnviar)
                                                        {
                                                            // A failed payment appends its message and logs an
                                                            // error, but leaves Exito unchanged.
                                                            var ResEnviarPago = EnviarPago(Token, Sesion, PagoX);
                                                            if (!ResEnviarPago.Exito)
                                                            {
                                                                Resultado.Info.Mensaje += "\r\n" + ResEnviarPago.Info.Mensaje;
                                                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(ResEnviarPago.Info.Mensaje.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                                                            }
                                                        }
                                                    }
                                                }
                                                //Se realiza validacion para cancelar el documento en Comercial
                                                if (DocumentoComercial.EstatusDocumento == "CANCELADO")
                                                {
                                                    // The cancellation runs whenever the status is
                                                    // "CANCELADO", whether or not the earlier steps
                                                    // succeeded. On failure it replaces the whole
                                                    // message, including any appended movement or
                                                    // payment errors.
                                                    var ResCancelacion = Cancelar(Token, Sesion, Empresa, LicenciasEmpresa, ETipoDocumentoPOS.Venta, ResEncabezado);
                                                    if (!ResCancelacion.Exito)
                                                        Resultado.Info.Mensaje = "Ocurrió un error al cancelar el documento " + SerieXEnviar + FolioXEnviar + " en Comercial";
                                                }
                                            }
                                            else
                                            {
                                                // The header exists in Comercial, but no movements
                                                // are sent. Exito is not set to false here.
                                                LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("El documento se envió a Comercial correctamente, pero no se logró marcar como enviado."), "Sincronizaciones.Documentos.EnviarAComercial");
                                                Resultado.Info.Mensaje = "El documento se envió a Comercial correctamente, pero no se logró marcar como enviado.";
                                            }
                                        }
                                        else
                                        {
                                            // No header was created. The log includes the
                                            // connector's return value, while the user message
                                            // shows only series and folio.
                                            Resultado.Exito = false;
                                            LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException("Ocurrió un error al enviar el documento " + SerieXEnviar + FolioXEnviar + " respuesta conector = " + ResEncabezado), "Sincronizaciones.Documentos.EnviarAComercial");
                                            Resultado.Info.Mensaje = "Ocurrió un error al enviar el documento " + SerieXEnviar + FolioXEnviar;
                                        }
                                    }
                                }
                                else
                                {
                                    // The message written by the type validation is logged as an
                                    // error. For DEVOLUCION_G and REGISTRO that message is
                                    // whatever Mensaje already held, often empty.
                                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(Resultado.Info.Mensaje.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                                    Resultado.Exito = false;
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(ResultadoConfiguracion.MensajeVersionMinima))
                        {
                            // A main connection that succeeded but reports a minimum version
                            // returns that version message to the user.
                            Resultado.Info.Mensaje = ResultadoConfiguracion.MensajeVersionMinima;
                            Resultado.Exito = false;
                        }
                        else
                        {
                            // Any other failure of the main connector check is only logged. The
                            // user gets Exito false with an empty message.
                            LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo enviar a comercial la venta " + DocumentoComercial.SerieDocumento + " " + DocumentoComercial.FolioDocumento + " por problemas con el conector: " + ResultadoConfiguracion.MensajePruebaConexión), "Sincronizaciones.Documentos.EnviarAComercial");
                            Resultado.Exito = false;
                        }
                    }
                    // The sending flag is cleared on this path only when this call set it.
                    if (DocumentoMarcado != null)
                        MarcarDocumentoEnviando(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, DocumentoComercial.TipoDocumentoDramelin, false);
                    // Clearing DocumentoMarcado here stops the code after the catch blocks from
                    // clearing the flag a second time. That code therefore acts only when an
                    // exception skipped this point.
                    DocumentoMarcado = null;
                    // The log entry is closed only when the try completes. An exception leaves the
                    // entry without an end time.
                    LNBitacoras.ActualizarFechaHoraFinBitacora(Token, Sesion, Bitacora);
                }
                catch (ArgumentNullException)
                {
                    // The message is fixed, and any message set earlier in this call is replaced.
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
                }
                catch (Exception err)
                {
                    // The full exception text is logged, while the returned message keeps whatever
                    // value it had when the exception occurred.
                    Resultado.Exito = false;
                    LNBitacoras.RegistrarError(Token, Sesion, new ApplicationException(err.ToString()), "Sincronizaciones.Documentos.EnviarAComercial");
                }
                // This runs only when an exception interrupted the try after the sending flag was
                // set. Any error while clearing the flag is swallowed so the method still returns
                // its result.
                if (DocumentoMarcado != null)
                    try { MarcarDocumentoEnviando(Token, Sesion, DocumentoMarcado.IdDocumentoDramelin, DocumentoMarcado.TipoDocumentoDramelin, false); } catch { }
                // The notification refresh runs on every path, including skipped documents and
                // exceptions, and its own errors are swallowed.
                try { LNNotificaciones.ActualizarNotificacionDocumento(Token, Sesion, EEntidadNotificacion.DOCUMENTO, EPrioridadNotificacion.Normal, ETipoNotificacion.ERROR_DOCUMENTOS, EAccionNotificacion.EnviarAComercial); } catch { }//Notificaciones
                // Callers get no exceptions from this method. Every failure shows up only through
                // Exito, Mensaje and the error log.
                return Resultado;
            }
        }
    }
}

using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IxdeRex.LogicaNegocios.Sincronizaciones;
using IdentidadesWeb.Entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Invoice business logic. Every public method catches its own exceptions and logs them through
    /// LNBitacoras. Callers get a default value or an EResultado instead of an exception, so they
    /// must check the returned value.
    /// </summary>
    public static class LNFacturas
    {
        #region Ventas a públicó en general

        /// <summary>
        /// Agrega una nueva factura para un documento y regresa el registro del mismo.
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="idEmpresa">Identificador de la empresa.</param>
        /// <param name="idTipoDocumento">Identificador de la serie del documento.</param>
        /// <param name="idDocumento">Identificador del documento al que se le va a generar la factura.</param>
        /// <param name="observaciones">Observaciones del comprobante a facturar.</param>
        /// <param name="metodoPago">Método de pago ("PUE" o "PPD").</param>
        /// <param name="referenciaPago">Referencia del pago.</param>
        /// <param name="tipoDocumentoIdea">Identificador de documento de Idea (FACTURACFD = 1 ó NOTACREDITO = 3)</param>
        /// <param name="claveFormaPago">Clave de la forma de pago de la factura.</param>
        /// <param name="descripcionFormaPago">Descripción de la forma de pago de la factura.</param>
        /// <param name="claveMetodoPago">Clave del método de pago de la factura.</param>
        /// <param name="descripcionMetodoPago">Descripción del método de pago de la factura.</param>
        /// <param name="claveUsoCFDI">Clave del uso del comprobante de la factura.</param>
        /// <param name="descripcionUsoCFDI">Descripción del uso del comprobante de la factura.</param>
        /// <param name="RazonSocial">Razón social del cliente a facturar.</param>
        /// <param name="RFC">RFC del cliente a facturar.</param>
        /// <param name="CorreoContacto">Correo electrónico para enviar la factura.</param>
        /// <param name="Periodicidad">Dato catálogado por SAT de la periodicidad de pago del concepto (Factura global)</param>
        /// <param name="Anio">Año al que corresponde el concepto (Factura global)</param>
        /// <param name="Meses">Mes al que corresponde el concepto (Factura global)</param>
        /// <param name="ClaveRegimenFiscal">Clave del SAT con el régimen fiscal del cliente.</param>
        /// <returns>Identificador de Factura</returns>
        public static int AgregarFacturaRetornaId(EToken Token, ESesion Sesion, int idEmpresa, int idTipoDocumento, int idDocumento, string observaciones, string metodoPago, string referenciaPago, int tipoDocumentoIdea,
            string claveFormaPago, string descripcionFormaPago, string claveMetodoPago, string descripcionMetodoPago, string claveUsoCFDI, string descripcionUsoCFDI,
            string RazonSocial, string RFC, string CorreoContacto, string Periodicidad, string Anio, string Meses, string ClaveRegimenFiscal,
            EEmpresa Empresa = null, EPedido Pedido = null)
        {
            // 0 is the failure value. It is returned when the insert yields no id and also when
            // any step throws.
            int IdFactura = 0;

            try
            {
                string Folio = "";
                string Serie = "";

                // FacturarSW passes the order it already loaded, which avoids a second read. A
                // null order skips all serie and folio logic, so the invoice is stored with empty
                // Serie and Folio.
                Pedido = Pedido ?? LNPedido.ObtenerPedido(Token, Sesion, idDocumento);

                //Si el pedido tiene información de la caja, obtenemos la configuración de la caja
                if (Pedido != null)
                {
                    //Sí la caja lo utiliza, generamos el folio y la serie desde la AP
                    if (Pedido.Caja != null && Pedido.Caja.UsaSerieFolio)
                    {
                        // Credit orders take the caja's credit series and every other order takes
                        // the regular one. A blank series leaves Serie blank and Folio empty.
                        Serie = Pedido.ModalidadPago == ModalidadPago.CREDITO ? Pedido.Caja.SerieFacturaCredito : Pedido.Caja.SerieFactura;

                        if (!string.IsNullOrWhiteSpace(Serie))
                        {
                            // A company passed in by the caller is reused. A null company is not
                            // treated as COMERCIAL, so it falls to the branch that requests a new
                            // stamping folio.
                            Empresa = Empresa ?? LNEmpresa.ObtenerEmpresa(Token, Sesion, idEmpresa);
                            //Sí es licencia COMERCIAL Y NO utiliza facturación global, no requerimos folio y asignamos la información del folio y serie del documento pedido
                            if (Empresa != null && (Empresa.TipoLicencia == ETipoLicencia.Sync && !Empresa.FacturacionGlobal))
                            {
                                // If the order has no series of its own, Folio stays empty while
                                // Serie keeps the caja's series.
                                if (!string.IsNullOrWhiteSpace(Pedido.Serie))
                                {
                                    Folio = Pedido.Folio.ToString();
                                    Serie = Pedido.Serie;
                                }
                            }
                            //En otro caso, obtenemos el nuevo folio del timbrado
                            else
                            {
                                // The folio source follows the same credit split as the series.
                                // The concept used is the caja's stamping concept (credit or
                                // regular), so series, concept and folio all belong to the same
                                // modality.
                                Folio = Pedido.ModalidadPago == ModalidadPago.CREDITO ? Cajas.ObtenerNuevoFolioCreditoCajaTimbradoParaCONTPAQi(Token.IdLicencia, Token.IdUsuario, Pedido.Caja.IdCaja, Serie,
                                    Pedido.Caja.IdConceptoDoctoTimbradoCONTPAQCredito).ToString()
                                    : Cajas.ObtenerNuevoFolioCajaTimbradoParaCONTPAQi(Token.IdLicencia, Token.IdUsuario, Pedido.Caja.IdCaja, Serie, Pedido.Caja.IdConceptoDoctoTimbradoCONTPAQ).ToString();
                            }
                        }
                    }
                }

                // Serie and Folio may both be empty strings here. The record is still inserted and
                // the data layer receives them as they are.
                IdFactura = Facturas.AgregarFacturaRetornaId(Token.IdLicencia, Token.IdUsuario, idEmpresa, idTipoDocumento, idDocumento, observaciones, metodoPago,
                    referenciaPago, tipoDocumentoIdea, claveFormaPago, descripcionFormaPago, claveMetodoPago, descripcionMetodoPago, claveUsoCFDI, descripcionUsoCFDI,
                    RazonSocial, RFC, CorreoContacto, Periodicidad, Anio, Meses, ClaveRegimenFiscal, Serie, Folio);

                // The operation log entry is written only for a positive id, so failed inserts
                // leave no trace in the operation log.
                if (IdFactura > 0)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNFacturas.AgregarFacturaRetornaId", "Se agregó la factura con del documento: " + idDocumento.ToString() + " tipo: " + idTipoDocumento.ToString());
            }
            catch (Exception ex)
            {
                // Errors are swallowed after logging, and the method then returns 0.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFacturas.AgregarFacturaRetornaId");
            }

            return IdFactura;
        }

        /// <summary>
        /// Obtiene la información de una factura y regreasa su registro
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="IdFactura">Identificador de factura.</param>
        /// <returns>Registro de la factura encontrada</returns>
        public static EFactura Obtener(EToken Token, ESesion Sesion, int IdFactura)
        {
            // Never returns null. An empty EFactura comes back when no row is found, when Token or
            // Sesion is null, or on error, and callers cannot tell these cases apart.
            EFactura Factura = new EFactura();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var dtFactura = Facturas.ObtenerFactura(Token.IdLicencia, Token.IdUsuario, IdFactura);
                // Only the first row is used if the query returns several.
                if (dtFactura != null && dtFactura.Rows.Count > 0)
                    Factura = new EFactura(dtFactura.Rows[0]);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFacturas.Obtener");
            }

            return Factura;
        }

        /// <summary>
        /// Obtiene la informacion de la factura seleccioada
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="IdFactura">Identificador de factura.</param>
        /// <returns></returns>
        public static EFacturaImprimir ObtenerImprimir(EToken Token, ESesion Sesion, int IdFactura)
        {
            // Same contract as Obtener: an empty EFacturaImprimir comes back, never null.
            EFacturaImprimir Factura = new EFacturaImprimir();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var dtFactura = Facturas.ObtenerFactura(Token.IdLicencia, Token.IdUsuario, IdFactura);
                if (dtFactura != null && dtFactura.Rows.Count > 0)
                    Factura = new EFacturaImprimir(dtFactura.Rows[0]);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFacturas.Obtener");
            }

            return Factura;
        }

        /// <summary>
        /// Looks up the invoice by the sales document id instead of the invoice id. It returns an
        /// empty EFactura when none exists or on error.
        /// </summary>
        public static EFactura ObtenerPorDocumento(EToken Token, ESesion Sesion, int IdDocumento)
        {
            EFactura Factura = new EFactura();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var dtFactura = Facturas.ObtenerFacturaPorIdDocumento(Token.IdLicencia, Token.IdUsuario, IdDocumento);

                if (dtFactura != null && dtFactura.Rows.Count > 0)
                    Factura = new EFactura(dtFactura.Rows[0]);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFacturas.ObtenerPorDocumento");
            }
            return Factura;
        }

        /// <summary>
        /// Devuelve todos los folios del sistema que están asociados a una factura global (Para imprimir).
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="IdDocumento">Identificador del documento de la factura global a imprimir.</param>
        /// <returns>Lista de documentos asociados a la factura.</returns>
        public static List<EDetalleFacturaGlobalImprimir> ObtenerDetalleFacturaGlobalImprimir(EToken Token, ESesion Sesion, int IdDocumento)
        {
            // Rows converted before an exception stay in the returned list, so a failure can yield
            // a partial list.
            List<EDetalleFacturaGlobalImprimir> DetFactura = new List<EDetalleFacturaGlobalImprimir>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var dtVentasFacturar = DetalleFacturaGlobal.ObtenerDetalleFacturaGlobalPorIdFactura(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                if (dtVentasFacturar != null && dtVentasFacturar.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dtVenta in dtVentasFacturar.Rows)
                    {
                        DetFactura.Add(new EDetalleFacturaGlobalImprimir(dtVenta));
                    }
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFacturas.ObtenerDetalleFacturaGlobalImprimir");
            }
            return DetFactura;
        }

        #endregion

        /// <summary>
        /// Libera las ventas asociadas a una factura global que fue cancelada en el SAT
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="idFacturaGlobal">Identificador de la factura global que fue cancelada en el SAT</param>
        /// <param name="BajaFactura">Identificador de si se da de baja la factura o no</param>
        /// <returns></returns>
        public static EResultado LiberarVentasFacturaGlobal(EToken Token, ESesion Sesion, int idFacturaGlobal, bool BajaFactura)
        {
            // On an exception the result is returned as created, with no message set.
            EResultado Resultado = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Exito reflects only the release of the sales. The removal runs only after a
                // successful release, and its own outcome is not reported.
                Resultado.Exito = Facturas.LiberarVentasFacturaGlobal(Token.IdLicencia, Token.IdUsuario, idFacturaGlobal);
                ///Si todo salió bien y se indica que se da de baja la factura, la damos de baja
                if (Resultado.Exito)
                {
                    if (BajaFactura)
                        Facturas.BajaFactura(Token.IdLicencia, Token.IdUsuario, idFacturaGlobal);
                }
                else
                    Resultado.Info.Mensaje = "Ocurrió un error al liberar las ventas asociadas a la factura global";
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFacturas.LiberarVentasFacturaGlobal");
            }

            return Resultado;
        }

        /// <summary>
        /// Elimina la información de una factura
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="idFactura">Identificador de la factura a eliminar</param>
        /// <param name="idEmpresa">Identificador de la empresa</param>
        /// <param name="idTipoDocumento">Identifiador del tipo de documento</param>
        /// <returns></returns>
        public static EResultado EliminarFactura(EToken Token, ESesion Sesion, int idFactura, int idEmpresa, int idTipoDocumento)
        {
            // On an exception the result is returned as created, so Exito is not set by this
            // method.
            EResultado Resultado = new EResultado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The Idea document type is always the sale invoice's (Venta), whatever
                // idTipoDocumento the caller passes.
                int TipoDocumentoIdea = LNDocumentos.ObtenerTipoDocumentoIdea(ETipoDocumentoPOS.Venta);
                Resultado.Exito = Facturas.EliminarFactura(Token.IdLicencia, Token.IdUsuario, idEmpresa, idTipoDocumento, idFactura, TipoDocumentoIdea);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFacturas.LiberarVentasFacturaGlobal");
            }
            return Resultado;
        }

        /// <summary>
        /// Solicita el timbrado en SW de una o más venta o facturas globales, la información de la ventas o factura global en comercial
        /// y la información enviada en comercial de la misma, además actualiza la información de facturación y registra el complemento
        /// si la instalación es COMERCIAL PREMIUM, en caso de error en el timbrado, lo muestra y elimina de la información en la BD de la Idea y COMERCIAL PREMIUM
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información de negocio.</param>
        /// <param name="IdPedidos">Identificadores de las ventas o la venta separadas por "|" a solicitar el timbrado.</param>
        /// <param name="IdEmpresa">Identificador de la empresa.</param>
        /// <param name="ModificarDatosFacturacionCte">Sí la información capturada de facturación se debe guardar en el cliente.</param>
        /// <param name="IdCliente">Identificador del cliente a facturar.</param>
        /// <param name="MetodoPago">Método de pago ("PUE" o "PPD").</param>
        /// <param name="ClaveMetodoPago">Clave del método de pago capturado.</param>
        /// <param name="ClaveFormaPago">Clave del SAT con la forma de pago del cliente.</param>
        /// <param name="DescripcionFormaPago">Descripción de la forma de pago del cliente.</param>
        /// <param name="ClaveUsoCFDI">Clave del SAT con el uso de la factura.</param>
        /// <param name="DescripcionUsoCFDI">Descripción del uso de la factura.</param>
        /// <param name="observacionesEnc">Observaciones del comprobante a facturar.</param>
        /// <param name="IdTipoDocumento">Identificador de la serie del documento.</param>
        /// <param name="RazonSocial">Razón social del cliente a facturar.</param>
        /// <param name="RFC">RFC del cliente a facturar.</param>
        /// <param name="CorreoContacto">Correo electrónico para enviar la factura.</param>
        /// <param name="ClaveRegimenFiscal">Clave del SAT con el régimen fiscal del cliente.</param>
        /// <param name="IdCiudad">Identiificador de la ciudad de la empresa.</param>
        /// <param name="Calle">Calle capturada en la página de facturación.</param>
        /// <param name="NoExt">Número exterior capturado en la página de facturación.</param>
        /// <param name="NoInt">Número interior capturado en la página de facturación.</param>
        /// <param name="Colonia">Colonia capturada en la página de facturación.</param>
        /// <param name="Municipio">Municipio capturado en la página de facturación.</param>
        /// <param name="CodigoPostal">Codigo postal capturado en la página de facturación.</param>
        /// <param name="ReferenciaDomicilio">Descripción del domicilio inlcuyendo referencia para entregar la factura.</param>
        /// <param name="ComplementoSPC">Si la factura es con complemento de servicios parciales de construcción</param>
        /// <param name="ComplementoSPCVersion">Versión del compleneto SPC.</param>
        /// <param name="ComplementoSPCPermiso">Permiso de la construcción.</param>
        /// <param name="ComplementoSPCCalle">Calle donde empieza la construcción.</param>
        /// <param name="ComplementoSPCNumeroExterior">Número exterior de la construcción.</param>
        /// <param name="ComplementoSPCNumeroInterior">Número interior de la construcción.</param>
        /// <param name="ComplementoSPCColonia">Colonia de la construcción.</param>
        /// <param name="ComplementoSPCLocalidad">Localidad de la construcción.</param>
        /// <param name="ComplementoSPCReferencia">Referencia de la construcción.</param>
        /// <param name="ComplementoSPCCodigoPostal">Código postal de la construcción.</param>
        public static EResultado FacturarSW(EToken Token, ESesion Sesion, string IdPedidos, int IdEmpresa, bool ModificarDatosFacturacionCte, int IdCliente, string MetodoPago,
            string ClaveMetodoPago, string ClaveFormaPago, string DescripcionFormaPago, string ClaveUsoCFDI, string DescripcionUsoCFDI, string observacionesEnc, int IdTipoDocumento,
            string RazonSocial, string RFC, string CorreoContacto, string ClaveRegimenFiscal, int IdCiudad, string Calle, string NoExt, string NoInt, string Colonia, string Municipio,
            string CodigoPostal, string ReferenciaDomicilio, bool ComplementoSPC, string ComplementoSPCVersion, string ComplementoSPCPermiso, string ComplementoSPCCalle,
            string ComplementoSPCNumeroExterior, string ComplementoSPCNumeroInterior, string ComplementoSPCColonia, string ComplementoSPCLocalidad,
            string ComplementoSPCReferencia, string ComplementoSPCCodigoPostal)
        {
            // Processes each document in turn. It checks whether comercial already stamped the
            // document, and may cancel an unstamped paid remission there. It then registers the
            // local invoice, sends the sale to comercial when needed, and requests stamping. A
            // failed stamp deletes the local invoice so the sale can be invoiced again.
            EResultado Resultado = new EResultado();

            try
            {
                // Only guards entry to the document loop. A failure while saving the client's
                // billing data stops every document from being processed.
                bool Continuar = true;

                ///Variables
                (bool Exito, bool TimbradoExiste, string UUID) TimbradoRemision = (false, false, "");
                string UUIDFacturaRemision = "";
                // True by default, so when the licence is not COMERCIAL or comercial is
                // unreachable, the later send to comercial is skipped.
                bool RemisionExiste = true;

                //Obtenemos los identificadores de los documentos a facturar
                List<int> IdDocumentos;
                // A single id has no separator. Empty segments are dropped, so "12||15|" yields 12
                // and 15. Non-numeric text throws, and the outer catch then aborts the whole
                // request. Duplicate ids are not removed, so the order is read again for each
                // occurrence.
                if (!IdPedidos.Contains("|"))
                    IdDocumentos = new List<int> { Convert.ToInt32(IdPedidos) };
                else
                    IdDocumentos = IdPedidos.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();

                //Obtenemos la información de la empresa
                var Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, IdEmpresa);

                #region Actualizamos la información del cliente en BD de Idea

                if (ModificarDatosFacturacionCte)
                {
                    if (!Clientes.ModificarDatosFacturacion(Token.IdLicencia, Token.IdUsuario, IdCliente, MetodoPago, "", ClaveFormaPago,
                        DescripcionFormaPago, ClaveMetodoPago, MetodoPago, ClaveUsoCFDI, DescripcionUsoCFDI))
                    {
                        #region Si sucede un error al guardar la información de facturación del cliente
                        Resultado.Exito = false;
                        Resultado.Info.Mensaje = "Error al modificar los datos de facturación del cliente.";
                        Continuar = false;
                        #endregion
                    }
                }

                #endregion

                #region Si la información del cliente en la BD de Idea fue actualizada correctamente

                if (Continuar)
                {
                    List<string> DocumentosTimbrados = new List<string>();
                    List<string> DocumentosNoTimbrados = new List<string>();

                    //Recorremos cada documento a facturar
                    foreach (var IdDocumento in IdDocumentos)
                    {
                        // These are reset on every pass so that one document's stamp, UUID or
                        // remission state never carries over to the next.
                        TimbradoRemision = (false, false, "");
                        UUIDFacturaRemision = "";
                        RemisionExiste = true;

                        EPedido Pedido = LNPedido.ObtenerPedido(Token, Sesion, IdDocumento);

                        //Si el documento no ha sido facturado, lo facturamos
                        if (!Pedido.Estatus.ToUpper().Equals("FACTURADO"))
                        {
                            #region Timbrado

                            #region Pedido

                            //Si la licencia es comercial y hay conexión con comercial, validamos si el pedido fue timbrado en comercial
                            if (Empresa.TipoLicencia == ETipoLicencia.Sync && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer Licencia, 0, 0).Exito)
                            {
                                //Si la caja está configurada para validar modalidad de pago, ajustamos el concepto a enviar
                                string TipoFactura = "";
                                // The credit concept is used only when the caja ties concepts to
                                // payment modality. Under global billing the plain concept is
                                // used, and otherwise the stamping concept is used.
                                if (Pedido.Caja.AsociarModalidadPago && Pedido.ModalidadPago == ModalidadPago.CREDITO)
                                    TipoFactura = Empresa.FacturacionGlobal ? Pedido.Caja.IdConceptoDoctoCONTPAQCredito.ToString() :
                                        Pedido.Caja.IdConceptoDoctoTimbradoCONTPAQCredito.ToString();
                                else
                                    TipoFactura = Empresa.FacturacionGlobal ? Pedido.Caja.IdConceptoDoctoCONTPAQ.ToString() :
                                        Pedido.Caja.IdConceptoDoctoTimbradoCONTPAQ.ToString();

                                //Obtenemos el enumerado de la serie asociado al concepto en comercial
                                var DocumentoModelo = Sincronizaciones.Comercial.Documentos.ObtenerIdDocumentoModelo(Licencia, TipoFactura);

                                // Ninguno means the concept has no document model in comercial. In
                                // that case no stamp lookup or cancellation happens and
                                // RemisionExiste stays true.
                                if (DocumentoModelo != Sincronizaciones.EDocumentoModeloComercilPremium.Desconocido)
                                {
                                    // Only a document already sent to comercial can have a stamp
                                    // there to look up.
                                    RemisionExiste = Pedido.EnviadoACONTPAQ;
                                    //Si el pedido ya fue enviado, buscamos el timbrado en comercial
                                    if (RemisionExiste)
                                    {
                                        // When a stamp exists, its UUID is recorded locally below
                                        // instead of requesting a new stamp.
                                        TimbradoRemision = Sincronizaciones.Comercial.Documentos.Timbrado(Licencia, DocumentoModelo, Pedido.IdDocumentoCONTPAQ);
                                        if (TimbradoRemision.Exito)
                                            UUIDFacturaRemision = TimbradoRemision.UUID;
                                    }

                                    //Si no fue timbrada y la caja está configurada para tener un concepto para remisiones, cancelamos la remisión 
                                    if ((DocumentoModelo == Sincronizaciones.EDocumentoModeloComercilPremium.Remision && Pedido.Estatus == "PAGADO") &&
                                            !Pedido.Referencia.Contains("FSWP|"))
                                    {
                                        // Starts as success, so an unsent remission counts as
                                        // cancelled and only needs the local unmark.
                                        var ResultadoCancelacionEnvio = new EResultado() { Exito = true };

                                        //Si ya fue enviado, la cancelamos en comercial
                                        if (RemisionExiste)
                                        {
                                            // A stamped remission is never cancelled in comercial.
                                            if (!TimbradoRemision.Exito)
                                                ResultadoCancelacionEnvio = Sincronizaciones.Comercial.Documentos.Cancelar(Token, Sesion, Empresa, Licencia, ETipoDocumentoPOS.Venta, Pedido.IdDocumentoCONTPAQ);
                                        }

                                        //Si no está timbrada la remisión y se cancelló o NO estaba enviada, desmarcamos el pedido como enviado
                                        if (!TimbradoRemision.Exito && ResultadoCancelacionEnvio.Exito)
                                        {
                                            // Unmarking makes the sale count as not sent, so it is
                                            // sent to comercial again after the invoice is
                                            // registered.
                                            Pedidos.DesmarcarPedidoComoEnviadoComercial(Token.IdLicencia, Token.IdUsuario, Pedido.IdPedido);
                                            RemisionExiste = false;
                                        }
                                        else
                                            Resultado.Info.Mensaje += "No se pudo cancelar la remisión " + Pedido.Serie + Pedido.Folio.ToString() + " en comercial, por lo que no se puede facturar el documento, intente más tarde.";
                                    }
                                }
                            }

                            #endregion

                            //Limpiamos la información de observaciones y obtenemos el mes actual
                            observacionesEnc = observacionesEnc.Trim();
                            // Backspace, line feed and carriage return are replaced by spaces so
                            // that the observations stay on one line.
                            observacionesEnc = observacionesEnc.Replace(Convert.ToChar(8), ' ');
                            observacionesEnc = observacionesEnc.Replace(Convert.ToChar(10), ' ');
                            observacionesEnc = observacionesEnc.Replace(Convert.ToChar(13), ' ');
                            // This pads the month to two digits. Month 3 gives "03", and the
                            // substring keeps "03". Month 11 gives "011", and the substring keeps
                            // the last two characters, "11".
                            string Mes = "0" + DateTime.Now.Month.ToString();
                            int idFactura = 0;
                            EResultado ResultadoVenta = new EResultado();

                            #region Venta

                            // The nickname is upper-cased before the comparison, so any casing of
                            // it selects 11. Every other user gets 1.
                            int TipoDocumentoIdea = Token.NickName.ToUpper() == "@GARSABEX" ? 11 : 1;

                            #region Timbrado en comercial

                            // Already stamped in comercial: the invoice is registered with the
                            // comercial UUID and the order is marked FACTURADO. This is reported
                            // with Exito false because no new stamp was requested.
                            if (TimbradoRemision.Exito)
                            {
                                observacionesEnc = "(Facturado en comercial) " + observacionesEnc;
                                //Agregamos la factura de la venta
                                idFactura = AgregarFacturaRetornaId(Token, Sesion, IdEmpresa, IdTipoDocumento, IdDocumento, observacionesEnc, MetodoPago, "",
                                    TipoDocumentoIdea, ClaveFormaPago, DescripcionFormaPago, ClaveMetodoPago, MetodoPago, ClaveUsoCFDI, DescripcionUsoCFDI,
                                    RazonSocial, RFC, CorreoContacto, "01", DateTime.Now.Year.ToString(), Mes.Substring(Mes.Length - 2), ClaveRegimenFiscal, Empresa, Pedido);

                                // This stores the UUID obtained from comercial on the local
                                // invoice.
                                Facturas.ActualizarUUIDFactura(Token.IdLicencia, Token.IdUsuario, idFactura, UUIDFacturaRemision);

                                Pedidos.ActualizarEstatusPedido(Token.IdLicencia, Token.IdUsuario, IdDocumento, "FACTURADO");

                                Resultado.Exito = false;
                                Resultado.Info.Mensaje += "El documento " + Pedido.Serie + Pedido.Folio.ToString() + " ya fue facturado en comercial.";

                                Continuar = false;
                            }

                            //Si no fue timbrada en comercial
                            else
                            {
                                //Agregamos la factura de la venta
                                idFactura = AgregarFacturaRetornaId(Token, Sesion, IdEmpresa, IdTipoDocumento, IdDocumento, observacionesEnc, MetodoPago, "",
                                    TipoDocumentoIdea, ClaveFormaPago, DescripcionFormaPago, ClaveMetodoPago, MetodoPago, ClaveUsoCFDI, DescripcionUsoCFDI,
                                    RazonSocial, RFC, CorreoContacto, "01", DateTime.Now.Year.ToString(), Mes.Substring(Mes.Length - 2), ClaveRegimenFiscal, Empresa, Pedido);

                                //Si la factura se agregó
                                if (idFactura > 0)
                                {
                                    // Payment keys are read back from the stored invoice. The
                                    // usage, client, periodicity and address values come from this
                                    // request.
                                    var dtFactura = Facturas.ObtenerFactura(Token.IdLicencia, Token.IdUsuario, idFactura);
                                    if (dtFactura.Rows.Count > 0)
                                    {
                                        var datosFactura = dtFactura.Rows[0];

                                        Facturas.ActualizarDatosFactura(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(datosFactura["IdFactura"]), Convert.ToString(datosFactura["ClaveFormaPago"]),
                                            Convert.ToString(datosFactura["DescripcionFormaPago"]), Convert.ToString(datosFactura["ClaveMetodoPago"]),
                                            Convert.ToString(datosFactura["DescripcionMetodoPago"]), ClaveUsoCFDI, DescripcionUsoCFDI, RazonSocial, RFC, CorreoContacto, "01",
                                            DateTime.Now.Year.ToString(), Mes.Substring(Mes.Length - 2), ClaveRegimenFiscal, IdCiudad, Calle, NoExt, NoInt,
                                            Colonia, Municipio, CodigoPostal, ReferenciaDomicilio);
                                    }

                                    // The order is read again so that the send and the messages
                                    // below use its state as stored after the invoice was
                                    // registered.
                                    Pedido = LNPedido.ObtenerPedido(Token, Sesion, IdDocumento);

                                    #region Enviamos/Actualizamos la información en comercial

                                    //Si la remisión no está enviada en comercial, mandamos la venta a comercial
                                    if (!RemisionExiste)
                                    {
                                        // This call is not awaited. Stamping continues without
                                        // waiting for the send, and exceptions raised inside the
                                        // task do not reach this method's catch.
                                        Task.Run(() => Sincronizaciones.Comercial.Documentos.Enviar(Token, Sesion, Pedido, 0, EAfectadoInventario.Salida));
                                    }

                                    //Sí la factura lleva complemento de servicios parciales de construcción, lo añadimos.
                                    if (ComplementoSPC)
                                        ComplementosSPC.AgregarComplementoSPC(Token.IdLicencia, Token.IdUsuario, IdCliente, idFactura,
                                            ComplementoSPCVersion, ComplementoSPCPermiso.Trim(), ComplementoSPCCalle.Trim(), ComplementoSPCNumeroExterior,
                                            ComplementoSPCNumeroInterior, ComplementoSPCColonia.Trim(), ComplementoSPCLocalidad.Trim(), ComplementoSPCReferencia.Trim(), IdCiudad,
                                            ComplementoSPCCodigoPostal.Trim());

                                    #endregion

                                    #region Timbramos la venta

                                    // A new AccessToken is created for each document. Only its
                                    // AccessTokenID_ids value is passed to the stamping call.
                                    AccessToken accessToken = new AccessToken();

                                    //Realizamos las validaciones del timbrado de la factura
                                    ResultadoVenta = LNDocumentos.GenerarCadenaCFDi(Token, Sesion, idFactura, accessToken.AccessTokenID_ids, ETipoDocumentoPOS.Venta);

                                    if (ResultadoVenta.Exito)
                                    {
                                        // The order is marked FACTURADO only after a successful
                                        // stamp.
                                        Pedidos.ActualizarEstatusPedido(Token.IdLicencia, Token.IdUsuario, IdDocumento, "FACTURADO");
                                        DocumentosTimbrados.Add(Pedido.Serie + Pedido.Folio.ToString());
                                    }
                                    else
                                    {
                                        if (ResultadoVenta.Info.Mensaje.ToString().Contains("Para CFDi versión 4.0"))
                                        {
                                            DocumentosNoTimbrados.Add(Pedido.Serie + Pedido.Folio.ToString());
                                        }
                                        else
                                        {
                                            DocumentosNoTimbrados.Add(Pedido.Serie + Pedido.Folio.ToString());
                                        }
                                    }

                                    #endregion

                                    //Si no se ajustó el timbrado, eliminamos la información de la factura
                                    if (!ResultadoVenta.Exito)
                                        EliminarFactura(Token, Sesion, idFactura, IdEmpresa, IdTipoDocumento);

                                    // Exito becomes true once the invoice was added, whether or
                                    // not stamping succeeded. The per-document outcome is in the
                                    // two lists, and the last document processed sets the final
                                    // Exito.
                                    Resultado.Exito = true;
                                }

                                //Si no se agregó la factura por un error en la información del cliente
                                else
                                {
                                    // AgregarFacturaRetornaId returned 0, so nothing was sent to
                                    // comercial or stamped for this document.
                                    Resultado.Exito = false;
                                    Resultado.Info.Mensaje += "Error al registrar la factura de la venta " + Pedido.Serie + Pedido.Folio.ToString();
                                }
                            }

                            #endregion

                            #endregion
                            #endregion
                        }
                        //Si el documento ya está facturado, no se vuelve a facturar
                        else
                        {
                            // Exito is overwritten per document, so a later document can turn it
                            // back to true.
                            Resultado.Exito = false;
                            Resultado.Info.Mensaje += "El documento " + Pedido.Serie + Pedido.Folio.ToString() + " ya está facturado, si requiere volver a facturar la venta es necesario cancelarla, generar una nueva y facturarla.<br />";
                        }
                    }

                    //Si se timbró la factura de la venta o venta global, mostramos el mensaje del éxito
                    if (DocumentosTimbrados.Count > 0)
                        Resultado.Info.Mensaje = $"Se solicitó el timbrado éxitoso de las ventas <br/>{string.Join(", <br/>", DocumentosTimbrados)}";

                    //Si no se timbraron documentos, mostramos el mensaje del error
                    if (DocumentosNoTimbrados.Count > 0)
                        Resultado.Info.Mensaje += $"Error al timbrar los documentos <br/> {string.Join(",<br/>", DocumentosNoTimbrados)}<br/> revise los datos de facturación y vuelva a intentar";
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An exception aborts the remaining documents. Documents already processed keep
                // their invoices and statuses.
                Resultado.Exito = false;
                Resultado.Info.Mensaje = "Ocurrio un error al solicitar el timbrado.";
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFacturas.FacturarSW");
            }

            return Resultado;
        }

    }

}

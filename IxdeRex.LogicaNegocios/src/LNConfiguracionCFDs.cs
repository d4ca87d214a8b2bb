using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Stateless facade over the ConfiguracionCFDs data layer. Except for the last-folio lookup,
    /// which throws so that its failure is not taken for "no folio yet", no public method lets an
    /// exception reach the caller. Each other one returns a default value (an empty list, a blank
    /// entity or an EResultado with Exito false) and logs through LNBitacoras only for exceptions
    /// other than the argument and operation checks.
    /// </summary>
    public static class LNConfiguracionCFDs
    {
        /// <summary>
        /// Se obtiene el último folio de la configuración del CFD
        /// </summary>
        /// <param name="Token">Datos del token del usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="seriee">La serie a la que se le obtendrá el último folio</param>
        /// <param name="TipoDocumento">El tipo de documento a la que se le obtendrá el último folio</param>
        /// <returns>Folio CFD</returns>
        public static int ObtenerUltimoFolioConfiguracionCFDs(EToken Token, ESesion Sesion, string seriee, int TipoDocumento)
        {
            Int32 retorno = 0;
            EResultado resultado = new EResultado();
            try
            {
                // A null seriee is rejected together with the token and session checks, so no
                // lookup is made without a series.
                if (Token == null || Sesion == null || seriee == null)
                {
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                }
                // Any failure here, including a null argument, is logged and thrown with the
                // message filled in the catch instead of being returned as 0.
                retorno = ConfiguracionCFDs.ObtenerUltimoFolioConfiguracionCFDs(Token.IdLicencia, Token.IdUsuario, seriee, TipoDocumento);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfuguracionCFDs.ObtenerUltimoFolioConfiguracionCFDs");
                retorno = 0;
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al  buscar el último folio configuración CFD.";
                throw new Exception(resultado.Info.Mensaje.ToString(), ex);
            }
            return retorno;
        }

        /// <summary>
        /// Se obtiene las configuraciones del cfd con rutas
        /// </summary>
        /// <param name="Token">Datos del token del usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <returns>Listado de EConfiguracionCFDs</returns>
        public static List<EConfiguracionCFDs> ObtenerConfiguracionesCDFsConRutas(EToken Token, ESesion Sesion)
        {
            List<EConfiguracionCFDs> retorno = new List<EConfiguracionCFDs>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                System.Data.DataTable dtConfCFDs = ConfiguracionCFDs.ObtenerConfiguracionesCDFsConRutas(Token.IdLicencia, Token.IdUsuario);

                // A null table and a table with no rows both leave the empty list. Callers get an
                // empty list, never null.
                if (dtConfCFDs != null)
                    if (dtConfCFDs.Rows.Count > 0)
                        retorno = dtConfCFDs.AsEnumerable().Select(dr => new EConfiguracionCFDs(dr, "")).ToList();
            }
            catch (ArgumentNullException)
            {
                // Clear keeps the contract that an error always returns an empty list, never null
                // and never a partial result.
                retorno.Clear();
            }
            catch (Exception ex)
            {
                retorno.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionCFDs.ObtenerConfiguracionesCDFsConRutas");
            }
            return retorno;
        }

        /// <summary>
        /// Se obtiene las configuraciones del CFD por ID empresa
        /// </summary>
        /// <param name="Token">Datos del token del usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="idRol">El rol del usuario</param>
        /// <param name="idEmpresa">El ID de la empresa</param>
        /// <param name="ValidaRol">Indica si se valida el rol</param>
        /// <returns>Listado de EConfiguracionCFDs</returns>
        public static List<EConfiguracionCFDs> ObtenerConfiguracionesCDFsPorIdEmpresa(EToken Token, ESesion Sesion, int idRol, int idEmpresa, bool ValidaRol = true)
        {
            List<EConfiguracionCFDs> retorno = new List<EConfiguracionCFDs>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                // ValidaRol defaults to true. Passing false asks the data layer to skip the role
                // check for idRol.
                System.Data.DataTable dtConfCFDs = ConfiguracionCFDs.ObtenerConfiguracionesCDFsPorIdEmpresa(Token.IdLicencia, Token.IdUsuario, idRol
                    , idEmpresa, ValidaRol);

                if (dtConfCFDs != null)
                    if (dtConfCFDs.Rows.Count > 0)
                        retorno = dtConfCFDs.AsEnumerable().Select(dr => new EConfiguracionCFDs(dr, "")).ToList();
            }
            catch (ArgumentNullException)
            {
                retorno.Clear();
            }
            catch (Exception ex)
            {
                retorno.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionCFDs.ObtenerConfiguracionesCDFsPorIdEmpresa");
            }
            return retorno;
        }

        /// <summary>
        /// Se obtiene la configuracion del CFD
        /// </summary>
        /// <param name="Token">Datos del token del usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="IdEmpresa">El ID de la empresa</param>
        /// <param name="IdTipoDocumento">El ID del tipo del documento</param>
        /// <param name="IdTipoDocumentoIdea">El ID del tipo del documento Idea</param>
        /// <returns>EConfiguracionCFDs</returns>
        public static EConfiguracionCFDs Obtener(EToken Token, ESesion Sesion, int IdEmpresa, int IdTipoDocumento, int IdTipoDocumentoIdea)
        {
            // When nothing matches, or on any error, the caller gets this blank entity rather than
            // null. Check its identifier before using it.
            EConfiguracionCFDs retorno = new EConfiguracionCFDs();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                System.Data.DataTable dtConfCFD = ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(Token.IdLicencia, Token.IdUsuario,
                    IdEmpresa, IdTipoDocumento, IdTipoDocumentoIdea);

                // Only the first row is used. Further matches for the same company and document
                // types are ignored.
                if (dtConfCFD != null)
                    if (dtConfCFD.Rows.Count > 0)
                        retorno = new EConfiguracionCFDs(dtConfCFD.Rows[0], "");
            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                // The log source name here matches the one used by ObtenerConfiguracionCFD, so log
                // entries from both methods share the same label.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionCFDs.ObtenerConfiguracionCFD");
            }
            return retorno;
        }

        /// <summary>
        /// Se obtiene una configuracion de CFD
        /// </summary>
        /// <param name="Token">Datos del token del usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="idConfiguracionCFD">El id de la configuración del CFD</param>
        /// <returns>EConfiguracionCFDs</returns>
        public static EConfiguracionCFDs ObtenerConfiguracionCFD(EToken Token, ESesion Sesion, int idConfiguracionCFD)
        {
            // Same rule as Obtener: the result is never null, and a blank entity stands for "not
            // found" or "failed".
            EConfiguracionCFDs retorno = new EConfiguracionCFDs();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                System.Data.DataTable dtConfCFD = ConfiguracionCFDs.ObtenerConfiguracionCFD(Token.IdLicencia, Token.IdUsuario,
                    idConfiguracionCFD);

                // Only the first row is read, even if the data layer returns several rows for this
                // identifier.
                if (dtConfCFD != null)
                    if (dtConfCFD.Rows.Count > 0)
                        retorno = new EConfiguracionCFDs(dtConfCFD.Rows[0], "");
            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionCFDs.ObtenerConfiguracionCFD");
            }
            return retorno;
        }

        /// <summary>
        /// Se obtiene una configuración CFD
        /// </summary>
        /// <param name="Token">Datos del token del usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="Version">La versión de la configuración CFD</param>
        /// <returns>Listado de EConfiguracionCFDs</returns>
        public static List<EConfiguracionCFDs> ObtenerConfiguracionCFD(EToken Token, ESesion Sesion, string Version)
        {
            List<EConfiguracionCFDs> retorno = new List<EConfiguracionCFDs>();
            try
            {
                // A null Version is rejected together with the token and session checks, so the
                // data layer never receives a null version.
                if (Token == null || Sesion == null || Version == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                System.Data.DataTable dtConfCFD = ConfiguracionCFDs.ObtenerConfiguracionCFD(Token.IdLicencia, Token.IdUsuario,
                    Version);

                if (dtConfCFD != null)
                    if (dtConfCFD.Rows.Count > 0)
                        retorno = dtConfCFD.AsEnumerable().Select(dr => new EConfiguracionCFDs(dr, "")).ToList();
            }
            catch (ArgumentNullException)
            {
                retorno.Clear();
            }
            catch (Exception ex)
            {
                retorno.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionCFDs.ObtenerConfiguracionCFD");
            }
            return retorno;
        }

        /// <summary>
        /// Se obtiene las configuracion de CFD
        /// </summary>
        /// <param name="Token">Datos del token del usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="Version">La versión de la configuración CFD</param>
        /// <param name="IdEmpresa">Identificador de la Empresa</param>
        /// <returns>Listado de EConfiguracionCFDs</returns>
        public static List<EConfiguracionCFDs> ObtenerConfiguracionCFD(EToken Token, ESesion Sesion, string Version, int IdEmpresa)
        {
            List<EConfiguracionCFDs> retorno = new List<EConfiguracionCFDs>();
            try
            {
                // Same checks as the overload without a company. The only difference is the extra
                // IdEmpresa filter sent to the data layer.
                if (Token == null || Sesion == null || Version == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                System.Data.DataTable dtConfCFD = ConfiguracionCFDs.ObtenerConfiguracionCFD(Token.IdLicencia, Token.IdUsuario,
                    Version, IdEmpresa);

                if (dtConfCFD != null)
                    if (dtConfCFD.Rows.Count > 0)
                        retorno = dtConfCFD.AsEnumerable().Select(dr => new EConfiguracionCFDs(dr, "")).ToList();
            }
            catch (ArgumentNullException)
            {
                retorno.Clear();
            }
            catch (Exception ex)
            {
                retorno.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionCFDs.ObtenerConfiguracionCFD");
            }
            return retorno;
        }

        /// <summary>
        /// Obtiene las configuraciones CFDS por rutas
        /// </summary>
        /// <param name="Token">Datos del token del usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="tipoBinario">El tipo del binario</param>
        /// <param name="ruta">La ruta de búsqueda</param>
        /// <returns>Listado de EConfiguracionCFDs</returns>
        public static List<EConfiguracionCFDs> ObtenerConfiguracionesCFDsPorRuta(EToken Token, ESesion Sesion, TiposBinarios tipoBinario, string ruta)
        {
            List<EConfiguracionCFDs> retorno = new List<EConfiguracionCFDs>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                // tipoBinario and ruta are handed to the data layer unchanged. A null ruta is not
                // checked here.
                System.Data.DataTable dtConfCFDs = ConfiguracionCFDs.ObtenerConfiguracionesCFDsPorRuta(Token.IdLicencia, Token.IdUsuario
                    , tipoBinario, ruta);

                if (dtConfCFDs != null)
                    if (dtConfCFDs.Rows.Count > 0)
                        retorno = dtConfCFDs.AsEnumerable().Select(dr => new EConfiguracionCFDs(dr, "")).ToList();
            }
            catch (ArgumentNullException)
            {
                retorno.Clear();
            }
            catch (Exception ex)
            {
                retorno.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionCFDs.ObtenerConfiguracionesCFDsPorRuta");
            }
            return retorno;
        }

        /// <summary>
        /// Se obtiene la configuracion del CFD
        /// </summary>
        /// <param name="Token">Datos del token del usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="IdEmpresa">El ID de la empresa</param>
        /// <param name="IdTipoDocumento">El ID del tipo del documento</param>
        /// <param name="IdTipoDocumentoIdea">El ID del tipo del documento Idea</param>
        /// <returns>EWConfiguracionCFDs</returns>
        public static EWConfiguracionCFDs ObtenerSoap(EToken Token, ESesion Sesion, int IdEmpresa, int IdTipoDocumento, int IdTipoDocumentoIdea)
        {
            // The SOAP variant wraps the same lookup as Obtener, but it reports the outcome
            // through IdRespuesta and MensajeRespuesta instead of leaving the caller to test the
            // entity.
            EWConfiguracionCFDs retorno = new EWConfiguracionCFDs();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                // This uses the same data-layer query as Obtener, so both methods always agree on
                // which configuration they pick.
                System.Data.DataTable dtConfCFD = ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(Token.IdLicencia, Token.IdUsuario,
                    IdEmpresa, IdTipoDocumento, IdTipoDocumentoIdea);

                if (dtConfCFD != null)
                    if (dtConfCFD.Rows.Count > 0)
                        retorno = new EWConfiguracionCFDs(dtConfCFD.Rows[0], "");

                // IdConfiguracionCFD greater than 0 is the only sign that a row was found. A blank
                // EWConfiguracionCFDs that reaches here is reported with code -6 rather than as an
                // error.
                if (retorno.IdConfiguracionCFD > 0)
                {
                    retorno.IdRespuesta = 0;
                    retorno.MensajeRespuesta = "¡Éxito!";
                }
                else
                {
                    // -6 is used both for "no rows" and in the catch below for unexpected
                    // exceptions, so callers cannot tell those two cases apart by IdRespuesta
                    // alone. 0 always means a configuration was returned.
                    retorno.IdRespuesta = -6;
                    retorno.MensajeRespuesta = "No se encontraron resultados";
                }
            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionCFDs.ObtenerConfiguracionCFD");
                // The exception message is copied into the response sent back to the caller.
                // Anything the data layer puts in that message becomes visible outside this layer.
                retorno = new EWConfiguracionCFDs(-6, ex.Message);
            }
            return retorno;
        }

        /// <summary>
        /// Se agrega la configuración del CFD
        /// </summary>
        /// <param name="Token">Datos del token de usuario</param>
        /// <param name="Sesion">Dartos de la sesión</param>
        /// <param name="ConfAgregar">Guarda los datos de la nueva configuración CFD</param>
        /// <returns>EResultado</returns>
        public static EResultado AgregarConfiguracionCFDs(EToken Token, ESesion Sesion, EConfiguracionCFDsAgregar ConfAgregar)
        {
            EResultado retorno = new EResultado();
            try
            {
                // A null ConfAgregar is rejected together with the token and session checks. The
                // data layer is only called with a complete argument set.
                if (Token == null || Sesion == null || ConfAgregar == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                // The values are passed by position and many are of the same type. Reordering them
                // here or in the data-layer signature still compiles but stores the values in the
                // wrong fields, so both lists must change together.
                retorno.Exito = ConfiguracionCFDs.AgregarConfiguracionCFD(Token.IdLicencia, Token.IdUsuario, ConfAgregar.idEmpresa, ConfAgregar.IdTipoDocumento, ConfAgregar.idTipoCFD, ConfAgregar.version, ConfAgregar.serie,
                    ConfAgregar.noAprobacion, ConfAgregar.anoAprobacion, ConfAgregar.noCertificado, ConfAgregar.FuenteLugarExpedicion, ConfAgregar.LugarExpedicion, ConfAgregar.UltimoFolio, ConfAgregar.EfectodelComprobante,
                    ConfAgregar.documentoTipoIdea, ConfAgregar.impuestosRetenidos, ConfAgregar.impuestosTrasladados, ConfAgregar.claveTipoComprobanteSAT, ConfAgregar.descripcionTipoComprobanteSAT, ConfAgregar.usaComplementoSPC,
                    ConfAgregar.URLkey, ConfAgregar.urlCer, ConfAgregar.ClavePrivada, ConfAgregar.FormatoRTM, ConfAgregar.IdBinarioConcepto1, ConfAgregar.IdBinarioConcepto2, ConfAgregar.IdBinarioConcepto3, ConfAgregar.CertificadosDePrueba,
                    ConfAgregar.UsaDisenador, ConfAgregar.IdReporte, ConfAgregar.NumeroImpresiones, ConfAgregar.NumeroReImpresiones, ConfAgregar.IdReporteDoctoExtra, ConfAgregar.NumeroImpresionesDoctoExtra, ConfAgregar.NumeroReImpresionesDoctoExtra
                    , ConfAgregar.UrlImpresionDirecta);
                // When the data layer reports false without throwing, only the message is set.
                // Info.Estado is left as EResultado initialises it, unlike the catch blocks below,
                // which mark it ERROR.
                if (!retorno.Exito)
                {
                    retorno.Info.Mensaje = "Ocurrió un error al agregar la configuración CFD.";
                    retorno.Exito = false;
                }
                else {
                    retorno.Exito = true;
                }
            }
            catch (ArgumentNullException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (InvalidOperationException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged and replaced by a generic message, so internal
                // exception text does not reach the caller.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfuguracionCFDs.AgregarConfiguracionCFDs");
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Exito = false;
                retorno.Info.Mensaje = "Ocurrió un error al agregar la configuración CFD.";
            }
            return retorno;
        }

        /// <summary>
        /// Método para modificar configuración cfd
        /// </summary>
        /// <param name="Token">Datos del token de usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="ConfModificar">Datos de la entidad de tipo "EConfiguracionCFDsModificar"</param>
        /// <returns>Entidad de tipo EResultado</returns>
        public static EResultado ModificarConfiguracionCFD(EToken Token, ESesion Sesion, EConfiguracionCFDsModificar ConfModificar)
        {
            EResultado retorno = new EResultado();
            try
            {
                // A null ConfModificar is rejected before any field is read, so the positional
                // call below never sees a null entity.
                if (Token == null || Sesion == null || ConfModificar == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Same positional rule as in AgregarConfiguracionCFDs, with idCFD added first to
                // pick the record to change. Keep the order in step with the data-layer signature.
                retorno.Exito = ConfiguracionCFDs.ModificarConfiguracionCFD(Token.IdLicencia, Token.IdUsuario, ConfModificar.idCFD, ConfModificar.idEmpresa,
                    ConfModificar.IdTipoDocumento, ConfModificar.idTipoCFD, ConfModificar.version, ConfModificar.serie, ConfModificar.noAprobacion, ConfModificar.anoAprobacion,
                    ConfModificar.noCertificado, ConfModificar.FuenteLugarExpedicion, ConfModificar.LugarExpedicion, ConfModificar.UltimoFolio, ConfModificar.EfectodelComprobante,
                    ConfModificar.documentoTipoIdea, ConfModificar.impuestosRetenidos, ConfModificar.impuestosTrasladados, ConfModificar.claveTipoComprobanteSAT, ConfModificar.descripcionTipoComprobanteSAT,
                    ConfModificar.usaComplementoSPC, ConfModificar.URLkey, ConfModificar.urlCer, ConfModificar.ClavePrivada, ConfModificar.FormatoRTM, ConfModificar.IdBinarioConcepto1, ConfModificar.IdBinarioConcepto2,
                    ConfModificar.IdBinarioConcepto3, ConfModificar.CertificadosDePrueba, ConfModificar.UsaDisenador, ConfModificar.IdReporte, ConfModificar.NumeroImpresiones, ConfModificar.NumeroReImpresiones,
                    ConfModificar.IdReporteDoctoExtra, ConfModificar.NumeroImpresionesDoctoExtra, ConfModificar.NumeroReImpresionesDoctoExtra, ConfModificar.UrlImpresionDirecta);

                if (!retorno.Exito)
                {
                    retorno.Info.Mensaje = "Ocurrió un error al modificar la configuración CFD.";
                    retorno.Exito = false;
                }
                else
                    retorno.Exito = true;
            }
            catch (ArgumentNullException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (InvalidOperationException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfuguracionCFDs.ModificarConfiguracionCFD");
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Exito = false;
                retorno.Info.Mensaje = "Ocurrió un error al modificar la configuración CFD.";
            }
            return retorno;
        }

        /// <summary>
        /// Se actualizan los binarios CFD
        /// </summary>
        /// <param name="Token">Datos del token de usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="ConfActualizarBin">Datos de la entidad de tipo "ActualizarBinariosConfiguracionCFD"</param>
        /// <returns>Entidad de tipo EResultado</returns>
        public static EResultado ActualizarBinariosConfiguracionCFD(EToken Token, ESesion Sesion,
            ActualizarBinariosConfiguracionCFD ConfActualizarBin)
        {
            EResultado retorno = new EResultado();
            try
            {
                // The three binary identifiers are sent together in one call. Updating only one of
                // them means passing the others with their current values.
                if (Token == null || Sesion == null || ConfActualizarBin == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The boolean from the data layer becomes Exito directly. Any exception it throws
                // is handled by the catch blocks below.
                retorno.Exito = ConfiguracionCFDs.ActualizarBinariosConfiguracionCFD(Token.IdLicencia, Token.IdUsuario, ConfActualizarBin.idConfiguracionCFD,
                    ConfActualizarBin.IdBinarioConcepto1, ConfActualizarBin.IdBinarioConcepto2, ConfActualizarBin.IdBinarioConcepto3);

                if (!retorno.Exito)
                {
                    retorno.Exito = false;
                    retorno.Info.Mensaje = "Ocurrió un error al actualizar el binario de la configuraci{on CFD.";
                }
                else
                    retorno.Exito = true;
            }
            catch (ArgumentNullException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (InvalidOperationException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfuguracionCFDs.ActualizarBinariosConfiguracionCFD");
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = "Ocurrió un error al actualizar el binario de la configuración CFD.";
                retorno.Exito = false;
            }
            return retorno;
        }

        /// <summary>
        /// Se actualiza la configuración CFD por tipo binario
        /// </summary>
        /// <param name="Token">Datos del token de usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="idConfiguracionCFD">El ID de la configuración CFD</param>
        /// <param name="IdBinarioConcepto">El ID del concepto del binario</param>
        /// <param name="tipoBin">El tipo del binario</param>
        /// <returns>EResultado</returns>
        public static EResultado ActualizarBinarioConfiguracionCFDPorTipoBinario(EToken Token, ESesion Sesion, int idConfiguracionCFD,
            int? IdBinarioConcepto, TiposBinarios tipoBin)
        {
            EResultado retorno = new EResultado();
            try
            {
                // There is no check on idConfiguracionCFD. Zero or a negative value goes to the
                // data layer as is.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The data layer takes tipoBin before IdBinarioConcepto, the reverse of this
                // method's own parameter order. A null IdBinarioConcepto is passed through as is
                // rather than rejected here.
                retorno.Exito = ConfiguracionCFDs.ActualizarBinarioConfiguracionCFDPorTipoBinario(
                    Token.IdLicencia, Token.IdUsuario, idConfiguracionCFD, tipoBin, IdBinarioConcepto);

                if (!retorno.Exito)
                {
                    retorno.Exito = false;
                    retorno.Info.Mensaje = "Ocurrió un error al actualizar la configuración del binario por tipo.";
                }
                else
                    retorno.Exito = true;
            }
            catch (ArgumentNullException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (InvalidOperationException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfuguracionCFDs.ActualizarBinarioConfiguracionCFDPorTipoBinario");
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = "Ocurrió un error al actualizar  la configuración del binario por tipo.";
                retorno.Exito = false;
            }
            return retorno;
        }

        /// <summary>
        /// Se busca la configuración CFD segun la empresa
        /// </summary>
        /// <param name="Token">Datos del token de usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="idEmpresa">El ID de la empresa</param>
        /// <param name="idTipoDocumento">El tipo de documento</param>
        /// <returns>EResultado</returns>
        public static EResultado ExisteConfiguracionCFD(EToken Token, ESesion Sesion, int idEmpresa, int idTipoDocumento)
        {
            // The returned EResultado is the only channel for the answer. No value is returned by
            // any other means.
            EResultado retorno = new EResultado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                // Here Exito means "exists". A false result gets the error message even when the
                // lookup simply found nothing, so callers should read Exito and not treat
                // Info.Mensaje as proof of a failure.
                retorno.Exito = ConfiguracionCFDs.ExisteConfiguracionCFD(Token.IdLicencia, Token.IdUsuario, idEmpresa, idTipoDocumento);
                if (!retorno.Exito)
                {
                    retorno.Info.Mensaje = "Ocurrió un error al buscar la configuración CFD.";
                }
            }
            catch (ArgumentNullException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (InvalidOperationException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfuguracionCFDs.ExisteConfiguracionCFD");
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = "Ocurrió un error al  buscar la configuración CFD.";
                retorno.Exito = false;
            }
            return retorno;
        }

        /// <summary>
        /// Método para dar de baja la configuracion del CFD
        /// </summary>
        /// <param name="Token">Datos del token de usuario</param>
        /// <param name="Sesion">Datos de la sesión</param>
        /// <param name="bajaConf">Dato de la configuración a dar de baja</param>
        /// <returns>EResultado</returns>
        public static EResultado BajaConfiguracionCFD(EToken Token, ESesion Sesion, int bajaConf)
        {
            EResultado retorno = new EResultado();
            try
            {
                // bajaConf is the identifier of the configuration to retire. No range check is
                // made here.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The retirement is performed by the data layer. This method only turns its
                // boolean into an EResultado with a message.
                retorno.Exito = ConfiguracionCFDs.BajaConfiguracionCFD(Token.IdLicencia, Token.IdUsuario, bajaConf);

                // A false result from the data layer gets the generic retirement message, with
                // Info.Estado left unset as in the other write methods.
                if (!retorno.Exito)
                {
                    retorno.Exito = false;
                    retorno.Info.Mensaje = "Ocurrió un error al dar la baja de la configuración CFD.";
                }
                else
                    retorno.Exito = true;
            }
            catch (ArgumentNullException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (InvalidOperationException ex)
            {
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = ex.Message;
                retorno.Exito = false;
            }
            catch (Exception ex)
            {
                // The log source label keeps the spelling used by the other write methods, so
                // searches in the log must use that same label.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfuguracionCFDs.BajaConfiguracionCFD");
                retorno.Info.Estado = EstadoEntidad.Error;
                retorno.Info.Mensaje = "Ocurrió un error al  dar la baja de la configuración CFD.";
                retorno.Exito = false;
            }
            return retorno;
        }
    }
}

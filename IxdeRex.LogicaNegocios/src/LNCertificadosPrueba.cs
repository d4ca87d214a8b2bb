/*
 * Business layer for test certificates. It sits over CertificadosPrueba data calls that are all
 * scoped by the token's license and user, and offers list queries, single lookups by id, binary id
 * or name, and add, modify and deactivate. Read methods turn a null token or session into an empty
 * list or null without logging, and they log other errors. Agregar and Modificar collect
 * validation messages in an EResultado before writing. On success they add an operation log entry
 * whose certificate JSON leaves out the private key through SerializarParaBitacora. Modificar
 * first reads the stored certificate with Obtener by id, so the log can show the values before and
 * after.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNCertificadosPrueba
    {
        /// <summary>
        /// Serializa el certificado para la bitácora sin incluir la clave privada.
        /// </summary>
        private static string SerializarParaBitacora(ECertificadoPrueba certificado)
        {
            // A null certificate is written with the plain serializer, which produces the JSON
            // text "null".
            if (certificado == null)
            { return Newtonsoft.Json.JsonConvert.SerializeObject(certificado); }
            // Builds a mutable JSON tree from the certificate's properties so that one property
            // can be dropped before writing.
            Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.FromObject(certificado);
            // Removal goes by exact property name and does nothing if no property has that name.
            json.Remove("ClavePrivada");
            // Formatting.None gives compact single-line JSON, which is appended to the operation
            // log text.
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>
        /// Obtiene lista Certificados dados de alta.
        /// </summary>
        /// <param name="Token">Token de sesion</param>
        /// <param name="Sesion">Sesion de Usuario</param>
        /// <returns>Lista Certificados dados de alta</returns>
        public static List<ECertificadoPrueba> Obtener(EToken Token, ESesion Sesion)
        {
            // Starts empty, so every failure path returns an empty list and never null.
            List<ECertificadoPrueba> certificados = new List<ECertificadoPrueba>();
            try
            {
                // A missing token or session raises ArgumentNullException, which is caught below
                // and answered with an empty list without writing to the error log.
                if (Token == null || Sesion == null)
                { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                DataTable dt = CertificadosPrueba.ObtenerCertificadosPrueba(
                    Token.IdLicencia, Token.IdUsuario);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Each row becomes one certificate, in the order the table returns them.
                    // Because ToList completes before the assignment, an exception here leaves the
                    // list empty.
                    certificados = dt.AsEnumerable().Select(dr => new ECertificadoPrueba(dr, "")).ToList();
                }
            }
            catch (ArgumentNullException error)
            { certificados.Clear(); }
            catch (Exception error)
            {
                // Other exceptions are logged with the token and session, and the caller still
                // gets an empty list.
                certificados.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, error, "LNCertificadosPrueba.Obtener");
            }
            return certificados;
        }

        /// <summary>
        /// Obtiene los Certificados por tipo RFC.
        /// </summary>
        /// <param name="Token">Token de sesion</param>
        /// <param name="Sesion">Sesion de Usuario</param>
        /// <returns>Lista Certificados</returns>
        public static List<ECertificadoPrueba> ObtenerPorTipoRFC(EToken Token, ESesion Sesion, string tipoRFC)
        {
            // Same flow as Obtener, but tipoRFC is passed unchanged to the data layer as a filter
            // and is not checked here.
            List<ECertificadoPrueba> certificados = new List<ECertificadoPrueba>();
            try
            {
                if (Token == null || Sesion == null)
                { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                DataTable dt = CertificadosPrueba.ObtenerCertificadosPruebaPorTipoRFC(
                    Token.IdLicencia, Token.IdUsuario, tipoRFC);
                if (dt != null && dt.Rows.Count > 0)
                {
                    certificados = dt.AsEnumerable().Select(dr => new ECertificadoPrueba(dr, "")).ToList();
                }
            }
            catch (ArgumentNullException error)
            { certificados.Clear(); }
            catch (Exception error)
            {
                certificados.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, error, "LNCertificadosPrueba.Obtener");
            }
            return certificados;
        }

        /// <summary>
        /// Obtiene un Certificado por medio de su Id.
        /// </summary>
        /// <param name="Token">Token de sesion</param>
        /// <param name="Sesion">Sesion de Usuario</param>
        /// <param name="IdCertificadoPrueba">Id Certificado</param>
        /// <returns>Entidad Certificado</returns>
        public static ECertificadoPrueba Obtener(EToken Token, ESesion Sesion, int IdCertificadoPrueba)
        {
            // Null is returned when nothing matches, when the token or session is missing, or on
            // any error, and the caller cannot tell these cases apart.
            ECertificadoPrueba certificado = null;
            try
            {
                if (Token == null || Sesion == null)
                { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                DataTable dt = CertificadosPrueba.ObtenerCertificadoPrueba(Token.IdLicencia, Token.IdUsuario, IdCertificadoPrueba);
                // Only the first row is used if the query returns more than one.
                if (dt != null && dt.Rows.Count > 0)
                { certificado = new ECertificadoPrueba(dt.Rows[0], ""); }
            }
            catch (ArgumentNullException error) { }
            catch (Exception error)
            {
                LNBitacoras.RegistrarError(Token, Sesion, error, "LNConfiguracionCFDs.Obtener");
            }
            return certificado;
        }

        /// <summary>
        /// Obtiene un Certificado por medio del Binario.
        /// </summary>
        /// <param name="Token">Token de sesion</param>
        /// <param name="Sesion">Sesion de Usuario</param>
        /// <param name="IdBinario">Id Binario</param>
        /// <returns>Entidad Certificado</returns>
        public static ECertificadoPrueba ObtenerPorIdBinario(EToken Token, ESesion Sesion, int IdBinario)
        {
            // Looks up the certificate linked to a stored binary. IdBinario is not range-checked
            // here, so zero or negative values go straight to the query.
            ECertificadoPrueba certificado = null;
            try
            {
                if (Token == null || Sesion == null)
                { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                DataTable dt = CertificadosPrueba.ObtenerCertificadoPruebaPorIdBinario(Token.IdLicencia, Token.IdUsuario, IdBinario);
                if (dt != null && dt.Rows.Count > 0)
                { certificado = new ECertificadoPrueba(dt.Rows[0], ""); }
            }
            catch (ArgumentNullException error) { }
            catch (Exception error)
            {
                LNBitacoras.RegistrarError(Token, Sesion, error, "LNConfiguracionCFDs.Obtener");
            }
            return certificado;
        }

        /// <summary>
        /// Obtiene un Certificado por medio de su nombre.
        /// </summary>
        /// <param name="Token">Token de sesion</param>
        /// <param name="Sesion">Sesion de Usuario</param>
        /// <param name="NombreCertificado">Nombre del certificado</param>
        /// <returns>Entidad Certificado</returns>
        public static ECertificadoPrueba Obtener(EToken Token, ESesion Sesion, string NombreCertificado)
        {
            // Name lookup used by Agregar and Modificar through the data layer's name query. Null
            // means not found or failed.
            ECertificadoPrueba certificado = null;
            try
            {
                if (Token == null || Sesion == null)
                { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                DataTable dt = CertificadosPrueba.ObtenerCertificadoPrueba(Token.IdLicencia, Token.IdUsuario, NombreCertificado);
                // If several rows share the name, only the first is turned into an entity.
                if (dt != null && dt.Rows.Count > 0)
                { certificado = new ECertificadoPrueba(dt.Rows[0], ""); }
            }
            catch (ArgumentNullException error) { }
            catch (Exception error)
            {
                LNBitacoras.RegistrarError(Token, Sesion, error, "LNConfiguracionCFDs.Obtener");
            }
            return certificado;
        }

        /// <summary>
        /// Agrega un Certificado
        /// </summary>
        /// <param name="Token">Token de sesion</param>
        /// <param name="Sesion">Sesion de Usuario</param>
        /// <param name="Certificado">Certificado a agregar</param>
        public static EResultado Agregar(EToken Token, ESesion Sesion, ECertificadoPrueba Certificado)
        {
            EResultado resultado = new EResultado();
            // Mensaje must start as an empty string so that the validation messages below can be
            // concatenated with += and tested for whitespace afterwards.
            resultado.Info.Mensaje = "";            
            try
            {
                // The reported parameter follows the ternary order: a null token is named first,
                // then the certificate, then the session.
                if (Token == null || Sesion == null || Certificado == null)
                { throw new ArgumentNullException(Token == null ? "Token" : Certificado == null ? "Certificado " : "Sesión"); }

                // Looks up the name within the same license and user to reject duplicates before
                // inserting.
                DataTable dt1 = CertificadosPrueba.ObtenerCertificadoPrueba(
                                    Token.IdLicencia, Token.IdUsuario, Certificado.Nombre);

                // Checks do not stop at the first failure. For example, an existing name together
                // with IdBinarioLlave 0 yields two lines, "ya existe" and "llave no es válido",
                // and Exito false.
                if (dt1.Rows.Count > 0)
                { resultado.Info.Mensaje += "El certificado de prueba " + Certificado.Nombre + " ya existe.\n"; }
                // Written as !(x > 0), so both zero and negative ids are rejected.
                if (!(Certificado.IdBinarioCertificado > 0))
                { resultado.Info.Mensaje += "El Binario del certificado no es válido.\n"; }
                if (!(Certificado.IdBinarioLlave > 0))
                { resultado.Info.Mensaje += "El Binario de la llave no es válido.\n"; }
                // Trimming first means a key made only of spaces is rejected.
                if (string.IsNullOrWhiteSpace(Certificado.ClavePrivada.Trim()))
                { resultado.Info.Mensaje += "La clave privada no es válida.\n"; }
                if (string.IsNullOrWhiteSpace(Certificado.Nombre.Trim()))
                { resultado.Info.Mensaje += "El nombre no es válido.\n"; }
                // Any accumulated message stops the method before the insert. Info.Estado is left
                // unchanged here, unlike the exception paths, so callers must check Exito and
                // Mensaje.
                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {
                    resultado.Exito = false;
                    return resultado;
                }

                // The data layer returns the new id. It is stored back on the caller's entity, so
                // the caller sees the id and the log JSON below includes it.
                Certificado.IdCertificadoPrueba = CertificadosPrueba.AgregarCertificadoPrueba(
                        Token.IdLicencia, Token.IdUsuario, Certificado.Nombre,
                        Certificado.IdBinarioCertificado, Certificado.IdBinarioLlave,
                        Certificado.ClavePrivada
                    );
               
                // An id above zero means the insert succeeded. Otherwise Exito is false and
                // Mensaje stays empty.
                if (Certificado.IdCertificadoPrueba > 0)
                {
                    // The log text holds the user id, the certificate name and the certificate
                    // JSON without its private key.
                    LNBitacoras.AgregarBitacoraOperacion(
                Token,
                Sesion,
                ETipoBitacoraOperacion.Operación,
                "LNCertificadosPrueba.Agregar",
                "El usuario :" + Token.IdUsuario.ToString()
                + " agregó el certificado de prueba:" + Certificado.Nombre
                + "\n\n" + SerializarParaBitacora(Certificado));
                    resultado.Exito = true;
                }
                else { resultado.Exito = false; }
            }
            catch (ArgumentNullException error)
            {
                // The message of a null-argument error goes back to the caller and is not written
                // to the error log.
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = error.Message;
                resultado.Exito = false;
            }
            catch (InvalidOperationException error)
            {
                // InvalidOperationException messages are likewise returned as they are, without
                // logging.
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = error.Message;
                resultado.Exito = false;
            }
            catch (Exception error)
            {
                // Any other exception is logged and replaced by a generic message. This catch must
                // stay last, because C# rejects a catch clause that follows a more general one.
                LNBitacoras.RegistrarError(Token, Sesion, error, "LNCertificadosPrueba.Agregar");
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Exito = false;
                resultado.Info.Mensaje = "Ocurrió un error al agregar el certificado de prueba.";
            }
            return resultado;
        }

        /// <summary>
        /// Modifica la información de un Certificado 
        /// </summary>
        /// <param name="Token">Token de sesion</param>
        /// <param name="Sesion">Sesion de Usuario</param>
        /// <param name="Certificado">Entidad del Certificado</param>
        /// <returns>Información del resultado de la operación</returns>
        public static EResultado Modificar(EToken Token, ESesion Sesion, ECertificadoPrueba Certificado)
        {
            EResultado resultado = new EResultado();
            resultado.Info.Mensaje = "";
            try
            {
                if (Token == null || Sesion == null || Certificado == null)
                { throw new ArgumentNullException(Token == null ? "Token" : Certificado == null ? "Certificado " : "Sesión"); }

                // Reads the stored version before updating. It serves both the duplicate-name rule
                // and the "antes" part of the log, and Obtener handles its own errors.
                ECertificadoPrueba OldCertificado = Obtener(Token, Sesion, Certificado.IdCertificadoPrueba);
                DataTable dt1 = CertificadosPrueba.ObtenerCertificadoPrueba(
                                    Token.IdLicencia, Token.IdUsuario, Certificado.Nombre);

                // A clash is ignored when the name is unchanged. With stored "A" and incoming "A",
                // the query finds the record itself and passes. With stored "A" and incoming "B"
                // where "B" already exists, the message is added.
                if (dt1.Rows.Count > 0 && OldCertificado.Nombre != Certificado.Nombre)
                { resultado.Info.Mensaje += "El certificado de prueba " + Certificado.Nombre + " ya existe.\n"; }
                if (!(Certificado.IdBinarioCertificado > 0))
                { resultado.Info.Mensaje += "El Binario del certificado no es válido.\n"; }
                if (!(Certificado.IdBinarioLlave > 0))
                { resultado.Info.Mensaje += "El Binario de la llave no es válido.\n"; }
                if (string.IsNullOrWhiteSpace(Certificado.ClavePrivada.Trim()))
                { resultado.Info.Mensaje += "La clave privada no es válida.\n"; }
                if (string.IsNullOrWhiteSpace(Certificado.Nombre.Trim()))
                { resultado.Info.Mensaje += "El nombre no es válido.\n"; }
                // As in Agregar, any validation message returns before the update with Exito false
                // and Info.Estado unchanged.
                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {
                    resultado.Exito = false;
                    return resultado;
                }

                // Success is taken directly from the data layer's boolean result.
                resultado.Exito = CertificadosPrueba.ModificarCertificadoPrueba(
                                Token.IdLicencia, Token.IdUsuario, Certificado.IdCertificadoPrueba,
                                Certificado.Nombre, 
                                Certificado.IdBinarioCertificado, Certificado.IdBinarioLlave,
                                Certificado.ClavePrivada);
                if (resultado.Exito)
                {
                    // Both snapshots go through SerializarParaBitacora, so neither the old nor the
                    // new private key reaches the log.
                    LNBitacoras.AgregarBitacoraOperacion(
                        Token,
                        Sesion,
                        ETipoBitacoraOperacion.Operación,
                        "LNCertificadosPrueba.Modificar",
                        "El usuario :" + Token.IdUsuario.ToString()
                        + " modificó el certificado de prueba:" + Certificado.Nombre
                        + "\n\nantes: " + SerializarParaBitacora(OldCertificado)
                        + "\n\n Después:" + SerializarParaBitacora(Certificado));

                    resultado.Exito = true;
                }
                else { resultado.Exito = false; }
            }
            catch (ArgumentNullException error)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = error.Message;
                resultado.Exito = false;
            }
            catch (InvalidOperationException error)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = error.Message;
                resultado.Exito = false;
            }
            catch (Exception error)
            {
                // Other exceptions are logged, and the caller gets a generic message.
                LNBitacoras.RegistrarError(Token, Sesion, error, "LNCertificadosPrueba.Modificar");
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Exito = false;
                resultado.Info.Mensaje = "Ocurrió un error al modificar el certificado de prueba.";
            }
            return resultado;
        }

        /// <summary>
        /// Baja de un Certificado.
        /// </summary>
        /// <param name="Token">Token de sesion</param>
        /// <param name="Sesion">Sesion de Usuario</param>
        /// <param name="IdCertificadoPrueba">Id del Certificado</param>
        /// <returns>Información del resultado de la operación</returns>
        public static EResultado Baja(EToken Token, ESesion Sesion, int IdCertificadoPrueba)
        {
            // Deactivates by id with no range check on the id and no operation log entry. Mensaje
            // is only set when something fails.
            EResultado resultado = new EResultado();
            try
            {
                if (Token == null || Sesion == null)
                { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }

                // A false result from the data layer gives a generic message, but Info.Estado is
                // not set to Error on that path.
                resultado.Exito = CertificadosPrueba.BajaCertificadoPrueba(
                    Token.IdLicencia, Token.IdUsuario, IdCertificadoPrueba);

                if (!resultado.Exito)
                {
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al dar la baja el certificado de prueba.";
                }
                else
                    resultado.Exito = true;
            }
            catch (ArgumentNullException error)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = error.Message;
                resultado.Exito = false;
            }
            catch (InvalidOperationException error)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = error.Message;
                resultado.Exito = false;
            }
            catch (Exception error)
            {
                // Only this path writes to the error log. The two catches above return the
                // exception message without logging.
                LNBitacoras.RegistrarError(Token, Sesion, error, "LNCertificadosPrueba.Baja");
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al  dar la baja el certificado de prueba.";
                resultado.Exito = false;
            }
            return resultado;
        }
    }
}

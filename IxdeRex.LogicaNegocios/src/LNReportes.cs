/*
 * Wraps the report store exposed by IxdeRex.Reportes for callers that hold a token and a session.
 * The lookup methods turn the DataTable rows that come back into EReporte objects. Agregar,
 * Actualizar and Eliminar validate the entity, call the store, and write an operation entry
 * through LNBitacoras when the store reports success. Each store-facing method first requires a
 * non-null Token and Sesion, catches its exceptions, and answers with an empty list, null or an
 * EResultado. Cifrar and DescifrarReferencia pack and unpack the four numbers of an
 * EReferenciaDocumento through Utilerias, and ToReferenciaDocumento builds that entity from an
 * ESolicitarReporte so it can be packed.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// The class is static because it also hosts the extension methods Cifrar and
    /// ToReferenciaDocumento, and C# only allows extension methods in a non-generic static class.
    /// </summary>
    public static class LNReportes
    {
        /// <summary>
        /// Obtiene lista de reportes
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion">Sesión</param> 
        /// <param name="IdRol">Identificador del rol del usuario que consulta</param>
        /// <param name="IdEmpresa">Identificador de la empresa, por defecto 0 para incluir reportes de todos los perfiles de empresa</param>
        /// <param name="Tipos">Colección de tipos de reporte que se quieren consultar</param>
        public static List<EReporte> Obtener(EToken Token, ESesion Sesion, int IdRol, int IdEmpresa, params TipoDramelinReport[] Tipos)
        {
            // Reports of every requested type are appended in the order of Tipos; when no Tipos
            // are passed the loop never runs and the list stays empty.
            List<EReporte> result = new List<EReporte>();
            System.Data.DataTable t;
            try
            {
                // A null Token or Sesion throws only to jump to the silent ArgumentNullException
                // catch below, so the caller gets an empty list and nothing is logged.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                foreach (var Tipo in Tipos)
                {
                    // There is one store query per type; IdRol and IdEmpresa go through unchanged,
                    // and the type travels as its ToString() text.
                    t = IxdeRex.Reportes.Obtener(Token.IdLicencia, Token.NickName, Token.IdUsuario, IdRol, IdEmpresa, Tipo.ToString());

                    // Each row becomes an EReporte with an empty second argument; a null or empty
                    // table adds nothing for that type.
                    if (t != null && t.Rows.Count > 0)
                        result.AddRange((from dr in t.AsEnumerable() select new EReporte(dr, "")));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Reports already added for earlier types are not discarded, so a failure on the
                // third of three types still returns the reports of the first two.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNReportes.Obtener");
            }
            return result;
        }

        /// <summary>
        /// Obtiene reporte
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion">Sesión</param>
        /// <param name="IdReporte">Identificador del reporte</param>
        public static EReporte Obtener(EToken Token, ESesion Sesion, int IdReporte)
        {
            // Stays null when an argument is missing, no row matches, or an exception is logged,
            // so callers must check for null.
            EReporte result = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                System.Data.DataTable t = IxdeRex.Reportes.Obtener(Token.IdLicencia, Token.NickName, Token.IdUsuario, IdReporte);

                // Only the first returned row is read; any further rows are ignored.
                if (t != null && t.Rows.Count > 0)
                    result = new EReporte(t.Rows[0], "");
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNReportes.Obtener");
            }

            return result;
        }

        /// <summary>
        /// Agrega un nuevo reporte
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion">Sesión</param>
        /// <param name="Reporte">Reporte a agregar</param>
        public static EResultado Agregar(EToken Token, ESesion Sesion, EReporte Reporte)
        {
            // Validation messages accumulate in result.Info.Mensaje, so one call reports every
            // invalid field at once.
            EResultado result = new EResultado();
            try
            {
                if (Token == null || Reporte == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Reporte == null ? "Reporte" : "Sesión");

                // For example, IdEmpresa 0 together with a blank Nombre yields "La Empresa no es
                // válida.\nEl Nombre no es válido.\n", and the store is never called.
                if (Reporte.IdEmpresa <= 0)
                    result.Info.Mensaje += "La Empresa no es válida.\n";
                if (Reporte.IdLicencia <= 0)
                    result.Info.Mensaje += "La Licencia no es válida.\n";
                if (string.IsNullOrWhiteSpace(Reporte.Nombre))
                    result.Info.Mensaje += "El Nombre no es válido.\n";
                if (string.IsNullOrWhiteSpace(Reporte.Tipo.ToString()))
                    result.Info.Mensaje += "El Tipo no es válida.\n";
                if (Reporte.DatosLayout == null)
                    result.Info.Mensaje += "El contenido del reporte no es válido.\n";

                // Any collected message stops the insert; this early return sets Exito false,
                // leaves Info.Estado untouched and writes no log entry.
                if (!string.IsNullOrWhiteSpace(result.Info.Mensaje.ToString()))
                {
                    result.Exito = false;
                    return result;
                }

                // The type is sent as its ToString() text, the same form Obtener uses when it
                // filters by type.
                var t = IxdeRex.Reportes.Agregar(Token.IdLicencia, Token.IdUsuario, Reporte.IdEmpresa, Reporte.Nombre, Reporte.Tipo.ToString(), Reporte.DatosLayout);

                if (t != null && t.Rows.Count > 0)
                {
                    result.Exito = true;
                    // The new key is read from the IdReporte column of the first returned row and
                    // written back into the caller's Reporte, so that object carries its id after
                    // success; a DBNull there makes Convert.ToInt32 throw, which ends in the
                    // general catch.
                    Reporte.IdReporte = Convert.ToInt32(t.Rows[0]["IdReporte"]);
                    // The operation entry is written only after the id has been stored on the
                    // entity.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNReportes.Agregar", "El usuario :" + Token.IdUsuario.ToString() + " agregó el Reporte: " + Reporte.Nombre + " Tipo: " + Reporte.Tipo.ToString());
                }
                else
                {
                    result.Exito = false;
                    result.Info.Mensaje = "Ocurrió un error al agregar el Reporte. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ex) { result.Info.Estado = EstadoEntidad.Error; result.Info.Mensaje = ex.Message; }
            catch (InvalidOperationException ex) { result.Info.Estado = EstadoEntidad.Error; result.Info.Mensaje = ex.Message; }
            catch (Exception ex)
            {
                // Only unexpected exceptions are logged. ArgumentNullException and
                // InvalidOperationException above return their own message with Estado Error and
                // no log entry, while this branch replaces the detail with a fixed message.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNReportes.Agregar");
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = "Ocurrió un error al agregar el Reporte. Consulte la bitácora de errores para más detalles.";
            }
            return result;
        }

        /// <summary>
        /// Modifica el reporte especificado
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion">Sesión</param>
        /// <param name="Reporte">Reporte a modificar</param>
        public static EResultado Actualizar(EToken Token, ESesion Sesion, EReporte Reporte)
        {
            EResultado result = new EResultado();
            try
            {
                if (Token == null || Reporte == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Reporte == null ? "Reporte" : "Sesión");

                // Unlike Agregar, only the id, Nombre and DatosLayout are checked, because the
                // store call below receives no empresa or type.
                if (Reporte.IdReporte <= 0)
                    result.Info.Mensaje += "El Reporte no es válido.\n";
                if (string.IsNullOrWhiteSpace(Reporte.Nombre))
                    result.Info.Mensaje += "El Nombre no es válido.\n";
                if (Reporte.DatosLayout == null)
                    result.Info.Mensaje += "El contenido del reporte no es válido.\n";

                if (!string.IsNullOrWhiteSpace(result.Info.Mensaje.ToString()))
                {
                    result.Exito = false;
                    return result;
                }

                // Modificar reports success as a bool rather than a table; false produces the
                // fixed error message and logs nothing.
                bool r = IxdeRex.Reportes.Modificar(Token.IdLicencia, Token.IdUsuario, Reporte.IdReporte, Reporte.Nombre, Reporte.DatosLayout);

                if (r)
                {
                    result.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNReportes.Actualizar", "El usuario :" + Token.IdUsuario.ToString() + " actualizó el Reporte:" + Reporte.Nombre);
                }
                else
                {
                    result.Exito = false;
                    result.Info.Mensaje = "Ocurrió un error al actualizar el Reporte. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ex) { result.Info.Estado = EstadoEntidad.Error; result.Info.Mensaje = ex.Message; }
            catch (InvalidOperationException ex) { result.Info.Estado = EstadoEntidad.Error; result.Info.Mensaje = ex.Message; }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNReportes.Actualizar");
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = "Ocurrió un error al actualizar el Reporte. Consulte la bitácora de errores para más detalles.";
            }
            return result;
        }

        /// <summary>
        /// Elimina el reporte especificado
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion">Sesión</param>
        /// <param name="Reporte">Reporte a eliminar</param>
        public static EResultado Eliminar(EToken Token, ESesion Sesion, EReporte Reporte)
        {
            EResultado result = new EResultado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Only IdReporte is validated; Nombre is used just for the log text after the
                // deletion.
                if (Reporte.IdReporte <= 0)
                    result.Info.Mensaje += "El Reporte no es válido.\n";

                if (!string.IsNullOrWhiteSpace(result.Info.Mensaje.ToString()))
                {
                    result.Exito = false;
                    return result;
                }

                // Only the id, the token's license and the token's user are sent to the store.
                bool r = IxdeRex.Reportes.Eliminar(Token.IdLicencia, Token.IdUsuario, Reporte.IdReporte);

                if (r)
                {
                    result.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNReportes.Eliminar", "El usuario :" + Token.IdUsuario.ToString() + " eliminó el Reporte:" + Reporte.Nombre);
                }
                else
                {
                    result.Exito = false;
                    result.Info.Mensaje = "Ocurrió un error al eliminar el Reporte. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ex) { result.Info.Estado = EstadoEntidad.Error; result.Info.Mensaje = ex.Message; }
            catch (InvalidOperationException ex) { result.Info.Estado = EstadoEntidad.Error; result.Info.Mensaje = ex.Message; }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNReportes.Eliminar");
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = "Ocurrió un error al eliminar el Reporte. Consulte la bitácora de errores para más detalles.";
            }
            return result;
        }

        /// <summary>
        /// Crear Cadena cifrada con la información referente al tipo y documento
        /// </summary>
        /// <param name="Referencia">Entidad que manipular</param>
        public static string Cifrar(this EReferenciaDocumento Referencia)
        {
            // Both guards return an empty result instead of an encoded value, so no packing
            // happens for a missing reference.
            if(Referencia == null)
                return "";

            // IdEmpresa and TipoDocumento are not checked, so an empresa of 0 is still encoded.
            if (Referencia.IdLicencia <= 0 || Referencia.IdDocumento <= 0)
                return "";

            // The order licencia, documento, empresa, tipo is the order DescifrarReferencia reads
            // back, so the two methods must change together.
            List<int> Valores = new List<int>{Referencia.IdLicencia, Referencia.IdDocumento, Referencia.IdEmpresa, Referencia.TipoDocumento.ToInt()};
            string Cadena = Utilerias.EncryptNumbers(Valores);
            return Cadena;
        }

        /// <summary>
        /// Decrifrar la cadena proporcionada y que contenga la información referente al tipo y documento
        /// </summary>
        /// <param name="Cadena">Cadena a manipular</param>
        public static EReferenciaDocumento DescifrarReferencia(string Cadena)
        {
            // A null input returns null without calling the decryptor.
            if (Cadena == null)
                return null;

            EReferenciaDocumento result = null;
            Cadena = Utilerias.DecryptFromNumbers(Cadena);
            // The decrypted text is expected as '|'-separated integers. Fewer than four parts
            // leave result null and extra parts are ignored; for example, "12|34|5|2" gives
            // licencia 12, documento 34, empresa 5 and a TipoDramelinReport built from 2.
            string[] Valores = Cadena.Split('|');
            if(Valores.Length >= 4)
            {
                result = new EReferenciaDocumento();
                // Convert.ToInt32 throws FormatException on a non-numeric part, and nothing here
                // catches it, so the exception reaches the caller.
                result.IdLicencia = Convert.ToInt32(Valores[0]);
                result.IdDocumento = Convert.ToInt32(Valores[1]);
                result.IdEmpresa = Convert.ToInt32(Valores[2]);
                result.TipoDocumento = new TipoDramelinReport(Convert.ToInt32(Valores[3]));
            }
            
            return result;
        }

        /// <summary>
        /// Convierte la entidad ESolicitarReporte a EReferenciaDocumento
        /// </summary>
        /// <param name="ReporteSolicitado">Reporte a convertir</param>
        public static EReferenciaDocumento ToReferenciaDocumento(this ESolicitarReporte ReporteSolicitado)
        {
            // A null request yields null, which Cifrar in turn turns into an empty result.
            if (ReporteSolicitado == null)
                return null;

            // This is a plain copy of the four values Cifrar packs; nothing is validated here, so
            // zero ids only surface when Cifrar rejects them.
            EReferenciaDocumento Referencia = new EReferenciaDocumento
            {
                IdDocumento = ReporteSolicitado.IdDocumento,
                IdEmpresa = ReporteSolicitado.IdEmpresa,
                TipoDocumento = ReporteSolicitado.TipoDocumento,
                IdLicencia = ReporteSolicitado.IdLicencia
            };
            return Referencia;
        }

    }
}

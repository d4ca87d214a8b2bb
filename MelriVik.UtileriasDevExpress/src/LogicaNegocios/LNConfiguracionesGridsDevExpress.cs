/*
 * Loads and saves per-user grid layouts and settings, keyed by company, user, parent id and grid
 * id, through ConfiguracionesGridsDevExpress. Reads map result rows to
 * EConfiguracionGridDevExpress and fall back to empty objects on any problem. Actualizar validates
 * the entity and serializes its setting objects to JSON before saving. It reports the outcome in
 * an EResultado instead of throwing. Errors go to LNBitacoras.RegistrarError, and successful saves
 * are written to the operation log.
 */
using MelriVik.UtileriasDevExpress.Entidades;
using IxdeRex;
using IxdeRex.Entidades;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios
{
    public static class LNConfiguracionesGridsDevExpress
    {
        /// <summary>
        /// Looks up one grid configuration. The first row wins. An empty configuration is returned
        /// when nothing is found, an argument is missing or the query fails.
        /// </summary>
        public static EConfiguracionGridDevExpress Obtener(EToken Token, ESesion Sesion, int IdEmpresa, int IdUsuarioConfiguracion, string IdPadre, string IdGrid)
        {
            EConfiguracionGridDevExpress Configuracion = new EConfiguracionGridDevExpress();
            try
            {
                if (Token is null || Sesion == null)
                    throw new ArgumentNullException(Token is null ? "Token" : "Sesión");
                DataTable Tabla = ConfiguracionesGridsDevExpress.Obtener(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdUsuarioConfiguracion, IdPadre, IdGrid);
                if (Tabla != null && Tabla.Rows.Count > 0)
                    Configuracion = new EConfiguracionGridDevExpress(Tabla.Rows[0], "");
            }
			catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionesGridsDevExpress.Obtener"); }
            return Configuracion;
        }
        /// <summary>
        /// This overload has no IdGrid and returns every stored configuration under the parent, one
        /// per row. The list is empty when there are no rows or any failure.
        /// </summary>
        public static List<EConfiguracionGridDevExpress> Obtener(EToken Token, ESesion Sesion, int IdEmpresa, int IdUsuarioConfiguracion, string IdPadre)
        {
            List<EConfiguracionGridDevExpress> Configuracion = new List<EConfiguracionGridDevExpress>();
            try
            {
                if (Token is null || Sesion == null)
                    throw new ArgumentNullException(Token is null ? "Token" : "Sesión");
                DataTable Tabla = ConfiguracionesGridsDevExpress.Obtener(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdUsuarioConfiguracion, IdPadre);
                if (Tabla != null && Tabla.Rows.Count > 0)
                    Configuracion = Tabla.AsEnumerable().Select(dr => new EConfiguracionGridDevExpress(dr, "")).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionesGridsDevExpress.Obtener"); }
            return Configuracion;
        }
        public static EResultado Actualizar(EToken Token, ESesion Sesion, EConfiguracionGridDevExpress ConfiguracionGridDevExpress)
        {
            EResultado Resultado = new EResultado();
            // Mensaje starts empty so validation messages can be appended and then tested
            // together.
            Resultado.Info.Mensaje = string.Empty;
            try
            {
                if (Token is null || ConfiguracionGridDevExpress is null ||Sesion == null)
                    throw new ArgumentNullException(Token is null ? "Token" : ConfiguracionGridDevExpress is null ? "ConfiguracionGridDevExpress" : "Sesión");
                // Each validation rule appends one line to Mensaje. Only LayOut is checked, so a
                // blank layout yields "El campo LayOut es obligatorio" followed by a newline.
                if (String.IsNullOrWhiteSpace(ConfiguracionGridDevExpress.LayOut))
                    Resultado.Info.Mensaje += "El campo LayOut es obligatorio\n";

                // The collected messages are raised as an InvalidOperationException, so they reach
                // the warning handler below before anything is sent to the database.
                if(!String.IsNullOrWhiteSpace($"{Resultado.Info.Mensaje}"))
                    throw new InvalidOperationException($"{Resultado.Info.Mensaje}");
                // The setting objects are sent as JSON text via JsonConvert, while LayOut and
                // StateGroups are passed as strings. The returned id is written back onto the
                // entity the caller passed in.
                ConfiguracionGridDevExpress.IdConfiguracionGrid = ConfiguracionesGridsDevExpress.ActualizarConfiguracionGridsDevExpress
                    (Token.IdLicencia, Token.IdUsuario, ConfiguracionGridDevExpress.IdEmpresa,
                    ConfiguracionGridDevExpress.IdUsuario, ConfiguracionGridDevExpress.IdPadre, ConfiguracionGridDevExpress.IdGrid,
                    ConfiguracionGridDevExpress.LayOut, JsonConvert.SerializeObject(ConfiguracionGridDevExpress.SettingsSearchPanel),
                    JsonConvert.SerializeObject(ConfiguracionGridDevExpress.SettingsBehavior),
                    JsonConvert.SerializeObject(ConfiguracionGridDevExpress.Settings), JsonConvert.SerializeObject(ConfiguracionGridDevExpress.SettingsBootStrap),
                    ConfiguracionGridDevExpress.StateGroups, JsonConvert.SerializeObject(ConfiguracionGridDevExpress.SettingsPager),
                    JsonConvert.SerializeObject(ConfiguracionGridDevExpress.TotalSummary), JsonConvert.SerializeObject(ConfiguracionGridDevExpress.GroupSummary)
                    );


                // An id of 0 or less leaves Exito false with an empty Mensaje and writes no log
                // entry.
                if(ConfiguracionGridDevExpress.IdConfiguracionGrid > 0)
				{
                    Resultado.Exito = true;
                    // The log entry holds the whole configuration serialized, so it keeps a
                    // snapshot of what was saved.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNConfiguracionesGridsDevExpress.Actualizar"
                        , "La Configuracion del grid " + ConfiguracionGridDevExpress.IdGrid + " se actualizó con éxito :\n\n" +
                        JsonConvert.SerializeObject(ConfiguracionGridDevExpress));
                }
            }
			catch (ArgumentNullException ex) 
            {
                // A missing argument becomes a warning, and the exception message names the
                // missing parameter; it is not recorded as an error.
                Resultado.Info.Estado = EstadoEntidad.ADVERTENCIA;
                Resultado.Info.Mensaje = ex.Message; 
            }
			catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.ADVERTENCIA;
                Resultado.Info.Mensaje = ex.Message;
                
            }
            catch (Exception ex)
            { 
                // Unexpected failures are recorded in full, while the caller gets only a generic
                // message that points to the error log.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionesGridsDevExpress.Actualizar");
                Resultado.Info.Estado = EstadoEntidad.ADVERTENCIA;
                Resultado.Info.Mensaje = "Ocurrió un error al actualizar la configuración del grid. Consulte la bitácora de errores para más detalles.";
            }
            return Resultado;
        }
    }
}

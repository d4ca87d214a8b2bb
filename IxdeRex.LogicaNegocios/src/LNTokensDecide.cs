using System.Data;
using IxdeRex.Entidades;
using System;
using System.Linq;
using System.Collections.Generic;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Unlike the other classes, the integration methods here catch nothing, so data-layer
    /// exceptions reach the caller.
    /// </summary>
    public static class LNTokensDecide
    {
        #region Métodos de integración con IdeaServidorDecide

        /// <summary>
        /// Agrega un Token de Decide a un grupo de empresas de una Licencia para uso en operaciones comerciales
        /// </summary>
        /// <param name="TokenMelriVik"></param>
        /// <param name="sesion"></param>
        /// <param name="idEmpresa"></param>
        /// <param name="codigoActivacion"></param>
        /// <param name="token"></param>
        /// <param name="alias"></param>
        /// <returns></returns>
        public static int AgregarTokenDecide(EToken TokenMelriVik, ESesion sesion, int idEmpresa, string codigoActivacion, string token, string alias)
        {
            // The ?. only guards the licence: a null TokenMelriVik still throws on IdUsuario, so
            // the token is in practice required.
            return TokensDecide.AgregarTokenDecide(TokenMelriVik?.IdLicencia ?? 0, TokenMelriVik.IdUsuario, idEmpresa, codigoActivacion, token, alias);
        }

        /// <summary>
        /// Agrega un Token temporal de Decide para las operaciones de obtención de directorios y comerciales
        /// </summary>
        /// <param name="TokenMelriVik"></param>
        /// <param name="sesion"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static int AgregarTokenDecideTemporal(EToken TokenMelriVik, ESesion sesion, int idEmpresa, string token)
        {
            return TokensDecide.AgregarTokenTemporal(TokenMelriVik?.IdLicencia ?? 0, TokenMelriVik.IdUsuario, idEmpresa, token);
        }

        /// <summary>
        /// Actualiza el token temporal 
        /// </summary>
        /// <param name="TokenMelriVik"></param>
        /// <param name="sesion"></param>
        /// <param name="idTokenDecide"></param>
        /// <param name="token"></param>
        public static void ActualizarTokenDecideTemporal(EToken TokenMelriVik, ESesion sesion, int idTokenDecide, string token)
        {
            TokensDecide.ActualizarTokenTemporal(TokenMelriVik?.IdLicencia ?? 0, TokenMelriVik.IdUsuario, idTokenDecide, token);
        }

        /// <summary>
        /// Limpia los tokens temporales de la licencia y los marca como baja
        /// </summary>
        /// <param name="TokenMelriVik"></param>
        /// <param name="sesion"></param>
        public static void LimpiarTokensTemporales(EToken TokenMelriVik, ESesion sesion)
        {
            // Same pattern as above: the licence falls back to 0, but IdUsuario is read straight
            // from the token.
            TokensDecide.LimpiarTokensTemporales(TokenMelriVik?.IdLicencia ?? 0, TokenMelriVik.IdUsuario);
        }

        /// <summary>
        /// Metodo para el IdeaServidorDecide, el cual trae los tokens que fueron temporales en todas las licencias
        /// </summary>
        /// <returns></returns>
        public static List<ETokenDecide> ObtenerTokensDecide()
        {
            // This overload works across all licences, so it logs with licence and user 0 through
            // Sql.RegistrarError instead of LNBitacoras.
            List<ETokenDecide> tokens = new List<ETokenDecide>();

            //Obtiene todos lo tokens de MelriVik, que fueron generados como temporales el servicio de directorio de decide
            try
            {
                DataTable dtTokens = IxdeRex.TokensDecide.ObtenerTokensDecide();
                foreach (DataRow dr in dtTokens.Rows)
                {
                    tokens.Add(CrearEntidad(dr));
                }
            }
            catch (Exception ex)
            {
                // On failure the tokens built so far are kept, so the list may be partial.
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "LNTokensDecide.ObtenerTokensDecide");
            }

            return tokens;
        }



        #endregion

        public static List<ETokenDecide> ObtenerTokensDecide(EToken TokenDramelin, ESesion SesionDramelin, int IdRol)
        {
            List<ETokenDecide> tokensDecides = new List<ETokenDecide>();
            try
            {
                // A null argument is swallowed below and gives an empty list with no log entry.
                if (TokenDramelin == null || SesionDramelin==null) throw new ArgumentNullException((TokenDramelin == null) ? "TokenDramelin" : "SesionDramelin");
               
                DataTable dtTokenDecide = IxdeRex.TokensDecide.ObtenerTokensDecide(TokenDramelin.IdLicencia,TokenDramelin.IdUsuario , SesionDramelin.IdEmpresa, IdRol);

                // Companies are read with the session user, while the tokens are read with the
                // token user.
                DataTable dtEmpresas = Empresas.ObtenerTodas(TokenDramelin.IdLicencia,SesionDramelin.IdUsuario);

                // ToDictionary throws if IdEmpresa repeats; the catch then keeps the tokens
                // already added.
                var empresasLookup = dtEmpresas.AsEnumerable()
                    .Select(row => new { IdEmpresa = Convert.ToInt32(row["IdEmpresa"]), Empresa = row["Nombre"].ToString() })
                    .ToDictionary(p => p.IdEmpresa);

                foreach (DataRow dr in dtTokenDecide.Rows)
                {
                    // Usar el método CrearEntidad pasando la fila completa
                    var tokenDecide = CrearEntidad(dr);
                    // The indexer throws KeyNotFoundException for a token whose company is not in
                    // the list, which ends the loop early.
                    tokenDecide.Empresa = empresasLookup[tokenDecide.IdEmpresa].Empresa;
                    tokensDecides.Add(tokenDecide);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(TokenDramelin, SesionDramelin, ex, "LNTokensDecide.ObtenerTokensDecide");
            }
            return tokensDecides;
        }

        public static ETokenDecide ObtenerTokenDecide(string token)
        {
            ETokenDecide tokenDecide = null;
            try
            {
                DataTable dtTokenDecide = TokensDecide.ObtenerTokenDecide(token);
                // Zero rows or more than one row both give null, so only a unique match counts.
                if (dtTokenDecide.Rows.Count == 1)
                {
                    tokenDecide = CrearEntidad(dtTokenDecide.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "LNTokensDecide.ObtenerTokenDecide");
            }
            return tokenDecide;
        }

        public static ETokenDecide ObtenerTokenDecide(EToken TokenDramelin, ESesion SesionDramelin, int IdTokenDecide)
        {
            ETokenDecide tokenDecide = null;
            try
            {
                DataTable dtTokenDecide = TokensDecide.ObtenerTokenDecide(IdTokenDecide);
                if (dtTokenDecide.Rows.Count == 1)
                {
                    tokenDecide = CrearEntidad(dtTokenDecide.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(TokenDramelin, SesionDramelin, ex, "LNTokensDecide.ObtenerTokenDecide");
            }
            return tokenDecide;
        }

        /// <summary>
        /// Actualiza el token de Decide cuando genera un token local diferente al generado ya con la API de Decide
        /// </summary>
        /// <param name="CodigoActivacion"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static bool ActualizarTokenDecide(string CodigoActivacion, string token)
        {
            return TokensDecide.ActualizarTokenDecide(CodigoActivacion, token);
        }

        /// <summary>
        /// Desactiva (Alias='',Activo = 0,Baja=1) el Token de Decide, cuando en Decide se eliminó la Licencia
        /// </summary>
        /// <param name="CodigoActivacion"></param>
        /// <returns></returns>
        public static bool DesactivarTokenDecidePorEliminacionEnDecide(string CodigoActivacion)
        {
            return TokensDecide.DesactivarTokenDecide(CodigoActivacion);
        }

        public static bool ModificarTokenDecide(EToken TokenDramelin, ESesion Sesion, int IdTokenDecide, int IdEmpresa, string Alias, bool Activo)
        {
            // Only the session user goes down, and it is 0 when the session is null.
            return TokensDecide.ModificarTokenDecide(Sesion?.IdUsuario ?? 0, IdTokenDecide, IdEmpresa, Alias, Activo);
        }


        /// <summary>
        /// Missing columns get defaults such as 0, "", MinValue or false. A conversion failure is
        /// logged and the partly filled entity is still returned.
        /// </summary>
        internal static ETokenDecide CrearEntidad(DataRow dr)
        {
            ETokenDecide etokendecide = new ETokenDecide();

            try
            {
                etokendecide.IdTokenDecide = !Utilerias.ValidaColumna(dr, "IdTokenDecide") ? 0 : Convert.ToInt32(dr["IdTokenDecide"]);
                etokendecide.IdLicencia = !Utilerias.ValidaColumna(dr, "IdLicencia") ? 0 : Convert.ToInt32(dr["IdLicencia"]);
                etokendecide.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
                etokendecide.CodigoActivacion = !Utilerias.ValidaColumna(dr, "CodigoActivacion") ? "" : dr["CodigoActivacion"].ToString();
                etokendecide.Token = !Utilerias.ValidaColumna(dr, "Token") ? "" : dr["Token"].ToString();
                etokendecide.Token2 = !Utilerias.ValidaColumna(dr, "Token2") ? "" : dr["Token2"].ToString();
                etokendecide.FechaHoraActualizacion = !Utilerias.ValidaColumna(dr, "FechaHoraActualizacion") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraActualizacion"]);
                etokendecide.IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
                etokendecide.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraAlta"]);
                etokendecide.Baja = Utilerias.ValidaColumna(dr, "Baja") &&  Convert.ToBoolean(dr["Baja"]);
                etokendecide.Activo = Utilerias.ValidaColumna(dr, "Activo") && Convert.ToBoolean(dr["Activo"]);
                etokendecide.Alias = !Utilerias.ValidaColumna(dr, "Alias") ? "" : dr["Alias"].ToString();
                etokendecide.Empresa = "";
                etokendecide.Temporal = Utilerias.ValidaColumna(dr, "Temporal") && Convert.ToBoolean(dr["Temporal"]);

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "LNTokensDecide.CrearEntidad");
            }

            return etokendecide;
        }

        /// <summary>
        /// Verifica que exista el usuario de solo lectura, para acceso a las bases de datos desde MelriVikOcultos, y que la conexión responda. Solo es usuario para SQLServer
        /// </summary>
        /// <param name="TokenDramelin"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static bool ExisteUsuarioSoloLectura(EToken TokenDramelin, ESesion Sesion)
        {
            // The user must exist and a test query must succeed. The data layer marks a failed
            // query with the table name "Error".
            bool agregado = TokensDecide.ExisteUsuarioSoloLectura(TokenDramelin?.IdLicencia ?? 0);
            DataTable dtQuery = Consultas.ObtenerDataTableDesdeQuery(TokenDramelin?.IdLicencia ?? 0, Sesion?.IdUsuario ?? 0, "SELECT 'PruebaConexion' AS PruebaConexionExiste");
            return agregado && dtQuery.Rows.Count > 0 && dtQuery.TableName != "Error";
        }

        /// <summary>
        /// Agrega un nuevo usuario de solo lectura, para acceso a las bases de datos desde MelriVikOcultos. Solo es usuario para SQLServer
        /// </summary>
        /// <param name="TokenDramelin"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static bool AgregarUsuarioSoloLectura(EToken TokenDramelin, ESesion Sesion)
        {
            // Unlike the existence check, the test query here reads TokenDramelin and Sesion
            // directly, so either one being null throws.
            int agregado = TokensDecide.AgregarLicenciaToken(TokenDramelin?.IdLicencia ?? 0, Sesion?.IdUsuario ?? 0);
            DataTable dtQuery = Consultas.ObtenerDataTableDesdeQuery(TokenDramelin.IdLicencia, Sesion.IdUsuario, "SELECT 'PruebaAltaConexion' AS PruebaConexioAlta");
            // Success needs a positive id from the insert and a working test query.
            return agregado > 0 && dtQuery.Rows.Count > 0 && dtQuery.TableName != "Error";
        }
    }
}

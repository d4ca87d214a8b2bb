/*
 * Reads and writes rows of the TokensDecide table through the Sql helper, and also counts
 * LicenciasTokens rows and calls procedures that add licence tokens and read-only logins. Every
 * method wraps its database call in a try/catch that records the exception with Sql.RegistrarError
 * under this file's name. It then returns a fallback (0, false or an empty DataTable), or just
 * returns for void methods, so callers must check results rather than expect exceptions. Temporary
 * tokens have a lifecycle: AgregarTokenTemporal inserts an inactive row flagged Temporal = 1,
 * ActualizarTokenTemporal rotates its token and refreshes its timestamp, and
 * LimpiarTokensTemporales deletes temporary rows left untouched for over an hour.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TokensDecide
    {
        public static int AgregarTokenDecide(int idLicencia, int idUsuario, int idEmpresa, string codigoActivacion, string token, string alias)
        {
            try
            {
                return Convert.ToInt32(
                    Sql.ObtenerEscalar(0, "AgregarTokenDecide", CommandType.StoredProcedure,
                        new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                        new Sql.Parametro("@CodigoActivacion", SqlDbType.NVarChar, codigoActivacion),
                        new Sql.Parametro("@Token", SqlDbType.NVarChar, token),
                        new Sql.Parametro("@IdUsuarioAlta", SqlDbType.NVarChar, idUsuario),
                        new Sql.Parametro("@Alias", SqlDbType.NVarChar, alias)
                        )
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TokensDecide.cs");
                return 0;
            }
        }

        /// <summary>
        /// Inserts a temporary token row directly: Token2 is empty, Alias is 'Temporal', Activo is
        /// 0, Temporal is 1, and every timestamp comes from the server's GETDATE(). The activation
        /// code is a new GUID in upper-case 36-character hyphenated form, so each temporary row
        /// gets its own code.
        /// </summary>
        public static int AgregarTokenTemporal(int idLicencia, int idUsuario, int idEmpresa, string token)
        {
            try
            {
                // SELECT SCOPE_IDENTITY() runs in the same batch as the INSERT, so the scalar read
                // below is the identity of the row just added.
                string sql = @"
                    INSERT INTO TokensDecide (
	                    IdLicencia, IdEmpresa, CodigoActivacion, Token, Token2, FechaHoraActualizacion, IdUsuarioAlta, FechaHoraAlta,
	                    Baja, Alias, Activo, IdUsuarioModificacion, FechaHoraModificacion, Temporal
                    ) VALUES (
	                    @IdLicencia, @IdEmpresa, @CodigoActivacion, @Token, '', GETDATE(), @IdUsuario, GETDATE(),
	                    0, 'Temporal', 0, @IdUsuario, GETDATE(), 1
                    )
                    SELECT SCOPE_IDENTITY()
                ";

                return Convert.ToInt32(
                    Sql.ObtenerEscalar(0, sql, CommandType.Text,
                        new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@Token", SqlDbType.NVarChar, token),
                        new Sql.Parametro("@CodigoActivacion", SqlDbType.NVarChar, Guid.NewGuid().ToString().ToUpper())
                        )
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TokensDecide.cs");
                return 0;
            }
        }

        public static void ActualizarTokenTemporal(int idLicencia, int idUsuario, int idTokenDecide, string token)
        {
            try
            {
                string sql = @"
                    UPDATE TokensDecide SET
	                    Token2 = Token,
	                    Token = @Token,
	                    FechaHoraActualizacion = GETDATE(),
                        IdUsuarioModificacion = @IdUsuario
                    WHERE IdTokenDecide = @IdTokenDecide
                ";

                Sql.EjecutarQuery(0, sql,
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdTokenDecide", SqlDbType.Int, idTokenDecide),
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, token)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TokensDecide.cs");
            }
        }

        /// <summary>
        /// Deletes temporary rows of every licence whose FechaHoraActualizacion is more than one
        /// hour behind the server clock; the two ids serve only the error log. Example: a row last
        /// updated at 10:00 is deleted by a call at 11:01 but kept by a call at 10:59.
        /// </summary>
        public static void LimpiarTokensTemporales(int idLicencia, int idUsuario)
        {
            try
            {
                string sql = @"
                    DELETE FROM TokensDecide WHERE Temporal = 1 AND FechaHoraActualizacion < DATEADD(HOUR, -1, GETDATE())
                ";

                Sql.EjecutarQuery(0, sql);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TokensDecide.cs");
            }
        }

        /// <summary>
        /// true only means the procedure ran without an exception; its outcome, such as whether any
        /// row matched the activation code, is not inspected.
        /// </summary>
        public static bool ActualizarTokenDecide(string codigoActivacion, string token)
        {
            try
            {
                Sql.EjecutarSP(0, "ActualizarTokenDecide",
                    new Sql.Parametro("@CodigoActivacion", SqlDbType.NVarChar, codigoActivacion),
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, token)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "TokensDecide.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like ActualizarTokenDecide, success is judged solely by the absence of an exception, and
        /// errors are logged with licence and user 0.
        /// </summary>
        public static bool DesactivarTokenDecide(string codigoActivacion)
        {
            try
            {
                Sql.EjecutarSP(0, "DesactivarTokenDecide",
                    new Sql.Parametro("@CodigoActivacion", SqlDbType.NVarChar, codigoActivacion)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "TokensDecide.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates company, alias and active flag of one token by id through the procedure,
        /// recording IdUsuario as the modifying user. Errors are logged with licence and user 0
        /// rather than these ids.
        /// </summary>
        public static bool ModificarTokenDecide(int IdUsuario, int IdTokenDecide, int IdEmpresa, string Alias, bool Activo)
        {
            try
            {
                Sql.EjecutarSP(0, "ModificarTokenDecide",
                    new Sql.Parametro("@IdTokenDecide", SqlDbType.Int, IdTokenDecide),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Alias", SqlDbType.NVarChar, Alias),
                    new Sql.Parametro("@IdUsuarioModificacion", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@Activo", SqlDbType.Int, Activo)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "TokensDecide.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns active, non-deleted tokens across all licences; on failure the result is an
        /// empty table with no columns.
        /// </summary>
        public static DataTable ObtenerTokensDecide()
        {
            try
            {
                return Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM TokensDecide WHERE Baja = 0 AND Activo = 1");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "TokensDecide.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Lists one licence's non-deleted tokens, active or not, ordered by IdTokenDecide. A user
        /// who passes the ConsultarInfoTodasEmpresasWeb check gets IdEmpresa forced to 0, which
        /// widens the query to every company.
        /// </summary>
        public static DataTable ObtenerTokensDecide(int IdLicencia, int IdUsuario, int IdEmpresa, int IdRol)
        {
            DataTable dt = new DataTable();

            try
            {
                bool tienePermiso = Permisos.ValidaPermisoWeb(IdLicencia, IdUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (tienePermiso) IdEmpresa = 0;

                // With @IdEmpresa = 0 the CASE compares each row's company with itself, so all
                // rows match. Otherwise ISNULL maps a null IdEmpresa to 0, which cannot equal a
                // nonzero filter. Example: for rows with IdEmpresa 5, 7 and NULL, passing 0
                // returns all three, while passing 5 returns only the first.
                dt = Sql.ObtenerDTDesdeQuery(0, @"
                        SELECT T.* 
                        FROM TokensDecide T
                        WHERE T.IdLicencia = @IdLicencia
                            AND T.Baja = 0
                            AND ISNULL(T.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(T.IdEmpresa,0) ELSE @IdEmpresa END 
                        ORDER BY IdTokenDecide",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "TokensDecide.cs");
            }

            // If the permission check or the query throws, the empty table created at the start is
            // returned.
            return dt;
        }

        /// <summary>
        /// Matches both Token and Token2, so a token that ActualizarTokenTemporal has just replaced
        /// still finds its row; Baja and Activo are not filtered, so inactive or deleted rows can
        /// be returned.
        /// </summary>
        public static DataTable ObtenerTokenDecide(string token)
        {
            try
            {
                return Sql.ObtenerDTDesdeQuery(0, 
                    "SELECT * FROM TokensDecide WHERE Token = @Token OR Token2 = @Token", 
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, token)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "TokensDecide.cs");
                return new DataTable();
            }
        }

        public static DataTable ObtenerTokenDecide(int IdTokenDecide)
        {
            try
            {
                return Sql.ObtenerDTDesdeQuery(0, 
                    "SELECT * FROM TokensDecide WHERE IdTokenDecide = @IdTokenDecide", 
                    new Sql.Parametro("@IdTokenDecide", SqlDbType.Int, IdTokenDecide)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "TokensDecide.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Any LicenciasTokens row for the licence yields true. A failed query is logged and yields
        /// false, which cannot be told apart from a count of zero.
        /// </summary>
        public static bool ExisteUsuarioSoloLectura(int idLicencia)
        {
            bool resultado = false;

            try
            {
                string sql = "SELECT COUNT(*) AS Total FROM LicenciasTokens WHERE IdLicencia = @IdLicencia";
                int existe = Convert.ToInt32(Sql.ObtenerEscalar(
                    0,
                    sql,
                    CommandType.Text,
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia)
                ));

                resultado = (existe > 0);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "TokensDecide.cs");
                resultado = false;
            }

            return resultado;
        }

        /// <summary>
        /// Returns the procedure's scalar as int, or 0 when the call throws and is logged.
        /// </summary>
        public static int AgregarLicenciaToken(int idLicencia, int idUsuario)
        {
            try
            {
                return Convert.ToInt32(
                    Sql.ObtenerEscalar(
                        0, 
                        "AgregarLicenciaToken", 
                        CommandType.StoredProcedure,
                        new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia)
                    )
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TokensDecide.cs");
                return 0;
            }
        }

        /// <summary>
        /// Returns true once the procedure runs without throwing; the user id is used only in the
        /// error log, which records licence 0.
        /// </summary>
        public static bool AgregarUsuarioSoloLectura(int idLicencia, int idUsuario, string passwordLogin)
        {
            try
            {
                Sql.EjecutarSP(0, "AgregarLoginSoloLectura",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                    new Sql.Parametro("@PasswordLogin", SqlDbType.NVarChar, passwordLogin)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, idUsuario, ex.Message, ex.ToString(), "TokensDecide.cs");
                return false;
            }
        }
    }
}

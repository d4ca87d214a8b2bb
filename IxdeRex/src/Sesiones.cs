using System;
using System.Data;

namespace IxdeRex
{
    // The 'Sesiones' class handles session management operations.
    public static class Sesiones
    {
        /// <summary>
        /// Adds a new session to the database.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="idEmpresa">Company ID.</param>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="ip">IP address of the session.</param>
        /// <param name="navegador">Browser information.</param>
        /// <param name="version">Browser version.</param>
        /// <param name="plataforma">Platform information.</param>
        /// <param name="esMobil">Indicates if the session is from a mobile device.</param>
        /// <param name="userAgent">User agent string.</param>
        /// <param name="IPInicioSesion">Starting IP address of the session.</param>
        /// <returns>Session ID (IdSesion).</returns>
        public static long AgregarSesion(int idLicencia, int idUsuario, int idEmpresa, string sessionId, string ip, string navegador, string version, string plataforma, bool esMobil, string userAgent, string IPInicioSesion)
        {
            // Failures are logged and never rethrown, so callers only see the return value. A
            // return of 0 means the insert failed, so callers must treat 0 as "no session
            // created".
            try
            {
                var data = Sql.ObtenerEscalar(idLicencia, "AgregarSesion", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@SesionId", SqlDbType.NVarChar, sessionId),
                    new Sql.Parametro("@Ip", SqlDbType.NVarChar, ip),
                    new Sql.Parametro("@Navegador", SqlDbType.NVarChar, navegador),
                    new Sql.Parametro("@Version", SqlDbType.NVarChar, version),
                    new Sql.Parametro("@Plataforma", SqlDbType.NVarChar, plataforma),
                    new Sql.Parametro("@EsMobil", SqlDbType.Bit, esMobil),
                    new Sql.Parametro("@UserAgent", SqlDbType.NVarChar, userAgent),
                    new Sql.Parametro("@IPInicioSesion", SqlDbType.NVarChar, IPInicioSesion));
                // The procedure's scalar result is taken as the new IdSesion. Convert.ToInt64
                // yields 0 for a null result and throws for DBNull or text that is not a number. A
                // throw lands in the catch and also returns 0.
                return Convert.ToInt64(data);
            }
            catch (Exception ex)
            {
                // Only the user id is logged with the error, not the session values passed in.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Datos.Session.AgregarSesion");
                return 0;
            }
        }

        /// <summary>
        /// Ends an active session.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="idSesion">Session ID.</param>
        /// <param name="IPTerminoSesion">Ending IP address of the session.</param>
        /// <returns>True if successful.</returns>
        public static bool FinalizarSesion(int idLicencia, int idUsuario, long idSesion, string IPTerminoSesion)
        {
            try
            {
                // Only the session key and the closing IP are sent, so which row is closed and
                // what gets stamped on it is decided inside the procedure.
                Sql.EjecutarSP(idLicencia, "FinalizarSesion",
                    new Sql.Parametro("@IdSesion", SqlDbType.BigInt, idSesion),
                    new Sql.Parametro("@IPTerminoSesion", SqlDbType.NVarChar, IPTerminoSesion));
                // True only means the procedure ran without throwing. It does not confirm that a
                // matching open session existed.
                return true;
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Datos.Session.FinalizarSesion"); return false; }
        }

        /// <summary>
        /// Retrieves the session for a specific SessionId.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="SessionId">Session ID.</param>
        /// <returns>DataTable with session data.</returns>
        public static DataTable ObtenerSesion(int idLicencia, string SessionId)
        {
            var resultado = new DataTable();
            try
            {
                // The same SessionId can appear on several rows. TOP (1) with ORDER BY 1 DESC
                // keeps a single row, the one with the highest value in the table's first column.
                // Reordering the table's columns changes which row wins.
                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP (1) * FROM Sesiones WHERE SessionId = @SessionId ORDER BY 1 DESC",
                    new Sql.Parametro("@SessionId", SqlDbType.NVarChar, SessionId));
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Datos.Session.ObtenerSssion"); }

            // On failure this is the empty table created above, so callers must check Rows.Count
            // rather than null.
            return resultado;
        }
        /// <summary>
        /// Retrieves the session for a specific IdSesion.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="IdSesion">Session record ID.</param>
        /// <returns>DataTable with session data.</returns>
        public static DataTable ObtenerSesion(int idLicencia, long IdSesion)
        {
            var resultado = new DataTable();
            try
            {
                // No ORDER BY here, on the assumption that IdSesion identifies at most one row.
                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP (1) * FROM Sesiones WHERE IdSesion = @IdSesion",
                    new Sql.Parametro("@IdSesion", SqlDbType.BigInt, IdSesion));
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Datos.Session.ObtenerSssion"); }

            return resultado;
        }
    }

}

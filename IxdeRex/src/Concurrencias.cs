/*
 * Wraps the database calls that record, check and remove concurrency rows. Each row is keyed by an
 * entity id and entity type, a user, a session id and, in the app variant, a device. Every method
 * makes one Sql call with typed parameters and passes idLicencia as the first argument. Any
 * exception is caught, logged through Sql.RegistrarError with the user id and this file's name,
 * and replaced by a fallback value, so callers see false, 0, -2 or an empty table instead of an
 * exception. The class holds no fields, so the methods share no state and can be called in any
 * order.
 */
using IxdeRex.Entidades;
using System;
using System.Data;

namespace IxdeRex
{
    public static class Concurrencias
    {
        /// <summary>
        /// Agrega una concurrencia
        /// </summary>
        public static bool AgregarConcurrencia(int idLicencia, int idUsuario, int idEntidad, string tipoEntidad, string sessionId, string pagina)
        {
            try
            {
                // Stores a concurrency row for the entity, user, session and page through the
                // AgregarConcurrencia procedure. Returning true only means the call did not throw;
                // it does not confirm that a row was inserted.
                Sql.EjecutarSP(idLicencia, "AgregarConcurrencia",
                    new Sql.Parametro("@IdEntidad", SqlDbType.Int, idEntidad),
                    new Sql.Parametro("@TipoEntidad", SqlDbType.NVarChar, tipoEntidad),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@SessionId", SqlDbType.NVarChar, sessionId),
                    new Sql.Parametro("@Pagina", SqlDbType.NVarChar, pagina)
                    );

                return true;
            }
            catch (Exception ex)
            {
                // Every method in this class uses the same catch pattern. It logs the short
                // message and the full exception text, including the stack trace, and then returns
                // a fallback, so no database error reaches the caller.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        /// <summary>
        /// Eliminar concurrencias por tipo entidad
        /// </summary>
        public static bool EliminarConcurrenciasPorTipoEntidadPorUsuario(int idLicencia, int idUsuario, string tipoEntidad)
        {
            try
            {
                // Filters only by user and entity type, so it targets that user's rows for every
                // entity of the type, not for one entity.
                Sql.EjecutarSP(idLicencia, "EliminarConcurrenciasPorTipoEntidadPorUsuario",
                    new Sql.Parametro("@TipoEntidad", SqlDbType.NVarChar, tipoEntidad),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        /// <summary>
        /// Elimina concurrencias por entidad 
        /// </summary>
        public static bool EliminarConcurrenciasPorEntidadPorUsuario(int idLicencia, int idUsuario, int IdEntidad, string TipoEntidad, int IdUsuarioConcurrencia)
        {
            try
            {
                // The procedure's @IdUsuario receives IdUsuarioConcurrencia, not idUsuario. The
                // rows targeted belong to IdUsuarioConcurrencia, while idUsuario is used only for
                // the error log when the call fails.
                Sql.EjecutarSP(idLicencia, "EliminarConcurrenciasPorEntidadPorUsuario",
                    new Sql.Parametro("@IdEntidad", SqlDbType.Int, IdEntidad),
                    new Sql.Parametro("@TipoEntidad", SqlDbType.NVarChar, TipoEntidad),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioConcurrencia)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        public static bool EliminarConcurrenciasPorEntidad(int idLicencia, int idUsuario, int IdEntidad, string TipoEntidad)
        {
            try
            {
                // Sends no user parameter, so it targets the entity's rows for all users. Here
                // idUsuario only serves the error log.
                Sql.EjecutarSP(idLicencia, "EliminarConcurrenciasPorEntidad",
                    new Sql.Parametro("@IdEntidad", SqlDbType.Int, IdEntidad),
                    new Sql.Parametro("@TipoEntidad", SqlDbType.NVarChar, TipoEntidad)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        /// <summary>
        /// Verifica si existe una concurrencia
        /// </summary>
        public static bool ExisteConcurrenciaPorIdEntidad(int idLicencia, int idUsuario, int idEntidad, string tipoEntidad)
        {
            try
            {
                // The scalar from the procedure goes through Convert.ToBoolean, so a numeric 1
                // becomes true and 0 becomes false. A null result also becomes false, and a value
                // that cannot be converted throws and lands in the catch below. idUsuario is not
                // sent to the procedure.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteConcurrenciaPorIdEntidad", CommandType.StoredProcedure,
                   new Sql.Parametro("@IdEntidad", SqlDbType.Int, idEntidad),
                   new Sql.Parametro("@TipoEntidad", SqlDbType.NVarChar, tipoEntidad)
                    ));
            }
            catch (Exception ex)
            {
                // Returning false here means a failed check looks exactly like "no concurrency
                // exists" to the caller.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        public static DataTable ObtenerConcurrenciasPorIdEntidad(int idLicencia, int idUsuario, int idEntidad, string tipoEntidad)
        {
            // Created up front so that, if the query throws, the caller still gets a non-null
            // table, with no rows and no columns.
            DataTable dt = new DataTable();

            try
            {
                // Runs an inline parameterized SELECT instead of a stored procedure. It returns
                // every column of the Concurrencias rows that match the entity id and type, for
                // all users and sessions.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM Concurrencias WHERE IdEntidad = @IdEntidad AND TipoEntidad = @TipoEntidad",
                    new Sql.Parametro("@IdEntidad", SqlDbType.Int, idEntidad),
                    new Sql.Parametro("@TipoEntidad", SqlDbType.NVarChar, tipoEntidad)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
            }

            return dt;
        }

        /// <summary>
        /// Verifica si existe una concurrencia
        /// </summary>
        public static bool ExisteConcurrenciaPorEntidadPorSessionId(int idLicencia, int idUsuario, int IdEntidad, string TipoEntidad, string SessionId)
        {
            try
            {
                // Narrows the existence check to a single session id. The conversion and the
                // false-on-failure behaviour are the same as in ExisteConcurrenciaPorIdEntidad.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteConcurrenciaPorEntidadPorSessionId", CommandType.StoredProcedure,
                   new Sql.Parametro("@IdEntidad", SqlDbType.Int, IdEntidad),
                   new Sql.Parametro("@TipoEntidad", SqlDbType.NVarChar, TipoEntidad),
                   new Sql.Parametro("@SessionId", SqlDbType.NVarChar, SessionId)
                    ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        public static bool EliminarConcurrenciaPorSessionId(int idLicencia, int idUsuario, string sessionId)
        {
            try
            {
                // Removes by session id alone; idUsuario is not sent and only appears in the error
                // log.
                Sql.EjecutarSP(idLicencia, "EliminarConcurrenciaPorSessionId",
                 new Sql.Parametro("@SessionId", SqlDbType.NVarChar, sessionId)
                 );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        public static bool EliminarConcurrenciaPorUsuarioPasadoTimeout(int idLicencia, int idUsuario, int timeout)
        {
            try
            {
                // Passes the user id and timeout as integers. Which rows count as past the
                // timeout, and in what unit, is decided inside the procedure.
                Sql.EjecutarSP(idLicencia, "EliminarConcurrenciaPorUsuarioPasadoTimeOut",
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                     new Sql.Parametro("@Timeout", SqlDbType.Int, timeout)
                     );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        public static bool EliminarConcurrenciaPorUsuarioPorDispositivo(int idLicencia, int idUsuario, string idDispositivo)
        {
            try
            {
                // The device id is sent as text together with the user id, so only rows matching
                // both are targeted.
                Sql.EjecutarSP(idLicencia, "EliminarConcurrenciaPorUsuarioPorDispositivo",
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                     new Sql.Parametro("@IdDispositivo", SqlDbType.NVarChar, idDispositivo)
                     );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        public static int ObtenerSesionesConcurrentesActuales(int idLicencia, int idUsuario)
        {
            try
            {
                // Calls the procedure with no parameters, so the count does not depend on
                // idUsuario. A null scalar converts to 0.
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerSesionesConcurrentesActuales", CommandType.StoredProcedure));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                // A failure returns 0, which callers cannot tell apart from "no current sessions".
                return 0;
            }
        }

        public static bool EliminarConcurrenciasPasadoTimeout(int idLicencia, int idUsuario, int timeout)
        {
            try
            {
                // Same timeout cleanup as EliminarConcurrenciaPorUsuarioPasadoTimeout but without
                // the user filter, so it targets expired rows for all users.
                Sql.EjecutarSP(idLicencia, "EliminarConcurrenciasPasadoTimeOut",
                     new Sql.Parametro("@Timeout", SqlDbType.Int, timeout)
                     );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                return false;
            }
        }

        public static int AgregarConcurrenciaApp(int idLicencia, int idUsuario, int idEntidad, string tipoEntidad, string sessionId, string pagina, int timeout, string idDispositivo, int concurrencias)
        {
            try
            {
                // Sends the five values used by AgregarConcurrencia plus the timeout, device id
                // and concurrencias count. The procedure's scalar is converted to int and returned
                // unchanged, and a null scalar becomes 0.
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarConcurrenciaApp", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdEntidad", SqlDbType.Int, idEntidad),
                    new Sql.Parametro("@TipoEntidad", SqlDbType.NVarChar, tipoEntidad),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@SessionId", SqlDbType.NVarChar, sessionId),
                    new Sql.Parametro("@Pagina", SqlDbType.NVarChar, pagina),
                    new Sql.Parametro("@Timeout", SqlDbType.NVarChar, timeout),
                    new Sql.Parametro("@IdDispositivo", SqlDbType.NVarChar, idDispositivo),
                    new Sql.Parametro("@Concurrencias", SqlDbType.NVarChar, concurrencias)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Concurrencias.cs");
                // -2 is the value this method itself returns when the call throws. Callers
                // checking the result should treat it as a failure on this side, not as an answer
                // from the procedure.
                return -2;
            }
        }
    }
}

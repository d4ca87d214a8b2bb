/*
 * Wraps the stored procedures and view queries for category schedule records. Each record ties a
 * category id to seven weekday flags, three slots that each have an enable flag and a start and
 * end time, a message text and, on modify, a Baja flag. The three insert methods call the same
 * procedure, AgregarCategoriaHorario, and differ only in what they return: a yes/no answer, the
 * IdCategoriaHorario of the first result row, or the whole result table. Reads select from
 * vwCategoriasHorarios, either unfiltered or filtered by record id, by category, or by category
 * with Baja = 0. Every method catches any exception, passes its message and full text to
 * Sql.RegistrarError tagged with this file name, and returns false, 0 or an empty DataTable
 * instead of rethrowing.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace IxdeRex
{
    /// <summary>
    /// Declares no fields, so no state carries over between calls and the methods can be called in
    /// any order without setup.
    /// </summary>
    public static class CategoriasHorarios
    {
        /// <summary>
        /// Returns true only when the procedure's result table has at least one row. An empty
        /// result and a caught exception both give false, so the caller cannot tell them apart from
        /// the return value alone.
        /// </summary>
        public static bool AgregarCategoriaHorario(int idLicencia, int idUsuario, int IdCategoria, bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom, string Mensaje, bool Horario1, TimeSpan? Horario1HoraInicio, TimeSpan? Horario1HoraFin, bool Horario2, TimeSpan? Horario2HoraInicio, TimeSpan? Horario2HoraFin, bool Horario3, TimeSpan? Horario3HoraInicio, TimeSpan? Horario3HoraFin)
        {
            DataTable dr = new DataTable();
            // A missing start time is sent as 00:00:00 and a missing end time as 23:59:59, so
            // every Time parameter always carries a value. These substitutions happen before the
            // try block and cannot throw.
            if (Horario1HoraInicio == null)
                Horario1HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario2HoraInicio == null)
                Horario2HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario3HoraInicio == null)
                Horario3HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario1HoraFin == null)
                Horario1HoraFin = new TimeSpan(23, 59, 59);
            if (Horario2HoraFin == null)
                Horario2HoraFin = new TimeSpan(23, 59, 59);
            if (Horario3HoraFin == null)
                Horario3HoraFin = new TimeSpan(23, 59, 59);
            try
            {
                // After the substitutions above, each nullable TimeSpan holds a value. Boxing it
                // into the parameter therefore passes a plain TimeSpan, and each Time parameter
                // gets a concrete time of day. Weekday and slot flags go as Bit, and idUsuario is
                // sent last as @IdUsuario.
                dr = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCategoriaHorario",
                       new Sql.Parametro("@IdCategoria", SqlDbType.Int, IdCategoria),
                       new Sql.Parametro("@Lun", SqlDbType.Bit, Lun),
                       new Sql.Parametro("@Mar", SqlDbType.Bit, Mar),
                       new Sql.Parametro("@Mie", SqlDbType.Bit, Mie),
                       new Sql.Parametro("@Jue", SqlDbType.Bit, Jue),
                       new Sql.Parametro("@Vie", SqlDbType.Bit, Vie),
                       new Sql.Parametro("@Sab", SqlDbType.Bit, Sab),
                       new Sql.Parametro("@Dom", SqlDbType.Bit, Dom),
                       new Sql.Parametro("@Horario1", SqlDbType.Bit, Horario1),
                       new Sql.Parametro("@Horario1HoraInicio", SqlDbType.Time, Horario1HoraInicio),
                       new Sql.Parametro("@Horario1HoraFin", SqlDbType.Time, Horario1HoraFin),
                       new Sql.Parametro("@Horario2", SqlDbType.Bit, Horario2),
                       new Sql.Parametro("@Horario2HoraInicio", SqlDbType.Time, Horario2HoraInicio),
                       new Sql.Parametro("@Horario2HoraFin", SqlDbType.Time, Horario2HoraFin),
                       new Sql.Parametro("@Horario3", SqlDbType.Bit, Horario3),
                       new Sql.Parametro("@Horario3HoraInicio", SqlDbType.Time, Horario3HoraInicio),
                       new Sql.Parametro("@Horario3HoraFin", SqlDbType.Time, Horario3HoraFin),
                       new Sql.Parametro("@Mensaje", SqlDbType.NVarChar, Mensaje),
                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                   );

                // Only the row count is checked and the row contents are ignored. For example, a
                // single result row with any columns gives true, and zero rows give false.
                if (dr.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Logs the failure and reports it as false, the same value an empty result gives.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the new record's IdCategoriaHorario, or 0 when the call fails, the result has no
        /// rows, or the first row's value cannot be read. A missing column makes the indexer throw
        /// and DBNull makes Convert.ToInt32 throw; both are caught here and leave 0.
        /// </summary>
        public static int AgregarCategoriaHorarioRetId(int idLicencia, int idUsuario, int IdCategoria, bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom, string Mensaje, bool Horario1, TimeSpan? Horario1HoraInicio, TimeSpan? Horario1HoraFin, bool Horario2, TimeSpan? Horario2HoraInicio, TimeSpan? Horario2HoraFin, bool Horario3, TimeSpan? Horario3HoraInicio, TimeSpan? Horario3HoraFin)
        {
            DataTable dr = new DataTable();
            // 0 is the failure value: it changes only if the conversion below completes, so
            // callers must treat 0 as "no id returned".
            int IdNuevo = 0;
            // Same null substitutions as the other insert methods: 00:00:00 for a missing start
            // and 23:59:59 for a missing end.
            if (Horario1HoraInicio == null)
                Horario1HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario2HoraInicio == null)
                Horario2HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario3HoraInicio == null)
                Horario3HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario1HoraFin == null)
                Horario1HoraFin = new TimeSpan(23, 59, 59);
            if (Horario2HoraFin == null)
                Horario2HoraFin = new TimeSpan(23, 59, 59);
            if (Horario3HoraFin == null)
                Horario3HoraFin = new TimeSpan(23, 59, 59);
            try
            {
                dr = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCategoriaHorario",
                       new Sql.Parametro("@IdCategoria", SqlDbType.Int, IdCategoria),
                       new Sql.Parametro("@Lun", SqlDbType.Bit, Lun),
                       new Sql.Parametro("@Mar", SqlDbType.Bit, Mar),
                       new Sql.Parametro("@Mie", SqlDbType.Bit, Mie),
                       new Sql.Parametro("@Jue", SqlDbType.Bit, Jue),
                       new Sql.Parametro("@Vie", SqlDbType.Bit, Vie),
                       new Sql.Parametro("@Sab", SqlDbType.Bit, Sab),
                       new Sql.Parametro("@Dom", SqlDbType.Bit, Dom),
                       new Sql.Parametro("@Horario1", SqlDbType.Bit, Horario1),
                       new Sql.Parametro("@Horario1HoraInicio", SqlDbType.Time, Horario1HoraInicio),
                       new Sql.Parametro("@Horario1HoraFin", SqlDbType.Time, Horario1HoraFin),
                       new Sql.Parametro("@Horario2", SqlDbType.Bit, Horario2),
                       new Sql.Parametro("@Horario2HoraInicio", SqlDbType.Time, Horario2HoraInicio),
                       new Sql.Parametro("@Horario2HoraFin", SqlDbType.Time, Horario2HoraFin),
                       new Sql.Parametro("@Horario3", SqlDbType.Bit, Horario3),
                       new Sql.Parametro("@Horario3HoraInicio", SqlDbType.Time, Horario3HoraInicio),
                       new Sql.Parametro("@Horario3HoraFin", SqlDbType.Time, Horario3HoraFin),
                       new Sql.Parametro("@Mensaje", SqlDbType.NVarChar, Mensaje),
                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                   );

                // Reads only the first row, so any extra rows are ignored. For example, a first
                // row with IdCategoriaHorario = 42 makes the method return 42.
                if (dr.Rows.Count > 0)
                    IdNuevo = Convert.ToInt32(dr.Rows[0]["IdCategoriaHorario"]);

            }
            catch (Exception ex)
            {
                // No return here: control falls through to the final return, and IdNuevo is still
                // 0 because the assignment above is the last step that could throw.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
            }

            return IdNuevo;
        }

        /// <summary>
        /// Hands back the procedure's full result table so the caller can read any columns it
        /// returns. If the call throws, the method returns the empty table created below, never
        /// null.
        /// </summary>
        public static DataTable AgregarCategoriaHorarioRetDT(int idLicencia, int idUsuario, int IdCategoria, bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom, string Mensaje, bool Horario1, TimeSpan? Horario1HoraInicio, TimeSpan? Horario1HoraFin, bool Horario2, TimeSpan? Horario2HoraInicio, TimeSpan? Horario2HoraFin, bool Horario3, TimeSpan? Horario3HoraInicio, TimeSpan? Horario3HoraFin)
        {
            // The initial empty table is what callers receive on failure: it has no rows and no
            // columns, so checking Rows.Count is enough, but reading a named column from it would
            // throw.
            DataTable dr = new DataTable();
            // Same null substitutions as the other insert methods: 00:00:00 for a missing start
            // and 23:59:59 for a missing end.
            if (Horario1HoraInicio == null)
                Horario1HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario2HoraInicio == null)
                Horario2HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario3HoraInicio == null)
                Horario3HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario1HoraFin == null)
                Horario1HoraFin = new TimeSpan(23, 59, 59);
            if (Horario2HoraFin == null)
                Horario2HoraFin = new TimeSpan(23, 59, 59);
            if (Horario3HoraFin == null)
                Horario3HoraFin = new TimeSpan(23, 59, 59);
            try
            {
                dr = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCategoriaHorario",
                       new Sql.Parametro("@IdCategoria", SqlDbType.Int, IdCategoria),
                       new Sql.Parametro("@Lun", SqlDbType.Bit, Lun),
                       new Sql.Parametro("@Mar", SqlDbType.Bit, Mar),
                       new Sql.Parametro("@Mie", SqlDbType.Bit, Mie),
                       new Sql.Parametro("@Jue", SqlDbType.Bit, Jue),
                       new Sql.Parametro("@Vie", SqlDbType.Bit, Vie),
                       new Sql.Parametro("@Sab", SqlDbType.Bit, Sab),
                       new Sql.Parametro("@Dom", SqlDbType.Bit, Dom),
                       new Sql.Parametro("@Horario1", SqlDbType.Bit, Horario1),
                       new Sql.Parametro("@Horario1HoraInicio", SqlDbType.Time, Horario1HoraInicio),
                       new Sql.Parametro("@Horario1HoraFin", SqlDbType.Time, Horario1HoraFin),
                       new Sql.Parametro("@Horario2", SqlDbType.Bit, Horario2),
                       new Sql.Parametro("@Horario2HoraInicio", SqlDbType.Time, Horario2HoraInicio),
                       new Sql.Parametro("@Horario2HoraFin", SqlDbType.Time, Horario2HoraFin),
                       new Sql.Parametro("@Horario3", SqlDbType.Bit, Horario3),
                       new Sql.Parametro("@Horario3HoraInicio", SqlDbType.Time, Horario3HoraInicio),
                       new Sql.Parametro("@Horario3HoraFin", SqlDbType.Time, Horario3HoraFin),
                       new Sql.Parametro("@Mensaje", SqlDbType.NVarChar, Mensaje),
                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                   );
            }
            catch (Exception ex)
            {
                // After logging, execution reaches the return below, and dr still holds the empty
                // table because the assignment in the try never completed.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
            }

            return dr;
        }


        /// <summary>
        /// Sends every field of the record by IdCategoriaHorario, including Baja, so the caller
        /// must pass current values for fields it does not mean to change. Returns true whenever
        /// EjecutarSP does not throw, because no result from the call is inspected.
        /// </summary>
        public static bool ModificarCategoriaHorario(int idLicencia, int idUsuario, int IdCategoriaHorario, int IdCategoria, bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom, string Mensaje, bool Horario1, TimeSpan? Horario1HoraInicio, TimeSpan? Horario1HoraFin, bool Horario2, TimeSpan? Horario2HoraInicio, TimeSpan? Horario2HoraFin, bool Horario3, TimeSpan? Horario3HoraInicio, TimeSpan? Horario3HoraFin, bool Baja)
        {
            DataTable dr = new DataTable();
            // Null times are replaced the same way as on insert, so a null start or end here
            // overwrites the stored time with 00:00:00 or 23:59:59.
            if (Horario1HoraInicio == null)
                Horario1HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario2HoraInicio == null)
                Horario2HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario3HoraInicio == null)
                Horario3HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario1HoraFin == null)
                Horario1HoraFin = new TimeSpan(23, 59, 59);
            if (Horario2HoraFin == null)
                Horario2HoraFin = new TimeSpan(23, 59, 59);
            if (Horario3HoraFin == null)
                Horario3HoraFin = new TimeSpan(23, 59, 59);
            try
            {

                // The parameter list matches the insert's, with @IdCategoriaHorario added first
                // and @Baja added before @IdUsuario.
                Sql.EjecutarSP(idLicencia, "ModificarCategoriaHorario",
                       new Sql.Parametro("@IdCategoriaHorario", SqlDbType.Int, IdCategoriaHorario),
                       new Sql.Parametro("@IdCategoria", SqlDbType.Int, IdCategoria),
                       new Sql.Parametro("@Lun", SqlDbType.Bit, Lun),
                       new Sql.Parametro("@Mar", SqlDbType.Bit, Mar),
                       new Sql.Parametro("@Mie", SqlDbType.Bit, Mie),
                       new Sql.Parametro("@Jue", SqlDbType.Bit, Jue),
                       new Sql.Parametro("@Vie", SqlDbType.Bit, Vie),
                       new Sql.Parametro("@Sab", SqlDbType.Bit, Sab),
                       new Sql.Parametro("@Dom", SqlDbType.Bit, Dom),
                       new Sql.Parametro("@Horario1", SqlDbType.Bit, Horario1),
                       new Sql.Parametro("@Horario1HoraInicio", SqlDbType.Time, Horario1HoraInicio),
                       new Sql.Parametro("@Horario1HoraFin", SqlDbType.Time, Horario1HoraFin),
                       new Sql.Parametro("@Horario2", SqlDbType.Bit, Horario2),
                       new Sql.Parametro("@Horario2HoraInicio", SqlDbType.Time, Horario2HoraInicio),
                       new Sql.Parametro("@Horario2HoraFin", SqlDbType.Time, Horario2HoraFin),
                       new Sql.Parametro("@Horario3", SqlDbType.Bit, Horario3),
                       new Sql.Parametro("@Horario3HoraInicio", SqlDbType.Time, Horario3HoraInicio),
                       new Sql.Parametro("@Horario3HoraFin", SqlDbType.Time, Horario3HoraFin),
                       new Sql.Parametro("@Mensaje", SqlDbType.NVarChar, Mensaje),
                       new Sql.Parametro("@Baja", SqlDbType.Bit, Baja),
                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                   );

                // Reaching this point only means no exception occurred. Whether a row with that id
                // existed is not checked.
                return true;

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends only the record id and the user id. As with modify, true means only that
        /// EjecutarSP did not throw.
        /// </summary>
        public static bool BajaCategoriaHorario(int idLicencia, int idUsuario, int IdCategoriaHorario)
        {

            try
            {
                Sql.EjecutarSP(idLicencia, "BajaCategoriaHorario",
                       new Sql.Parametro("@IdCategoriaHorario", SqlDbType.Int, IdCategoriaHorario),
                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                   );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
                return false;
            }
        }

        /// <summary>
        /// Turns the procedure's single scalar result into a bool with Convert.ToBoolean. A numeric
        /// 1 gives true and 0 gives false, a null result gives false, and DBNull throws and is
        /// caught, also giving false.
        /// </summary>
        public static bool ExisteCategoriaHorarioPorIdCategoria(int idLicencia, int idUsuario, int IdCategoria)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteCategoriaHorarioPorIdCategoria",
                CommandType.StoredProcedure, new Sql.Parametro("@IdCategoria", SqlDbType.Int, IdCategoria),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)));
            }
            catch (Exception ex)
            {
                // An error gives false, the same answer as "no schedule exists", so callers
                // relying on this to decide whether to insert cannot see failures.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
                return false;
            }
        }

        public static bool AplicaCategoriaHorarioPorIdCategoria(int idLicencia, int idUsuario, int IdCategoria)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "AplicaCategoriaHorarioPorIdCategoria",
                CommandType.StoredProcedure, new Sql.Parametro("@IdCategoria", SqlDbType.Int, IdCategoria)));
            }
            catch (Exception ex)
            {
                // Any failure, including a DBNull scalar, is reported as false, the same as "does
                // not apply".
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns every row of the view with no Baja filter, so deactivated records are included,
        /// unlike ObtenerCategoriasHorariosActivosPorIdCategoria.
        /// </summary>
        public static DataTable ObtenerCategoriasHorarios(int idLicencia, int idUsuario)
        {
            DataTable dr = new DataTable();
            try
            {
                // idUsuario takes no part in the query; it reaches the database only through the
                // error logger below.
                dr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCategoriasHorarios");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
            }
            return dr;
        }

        /// <summary>
        /// Looks up one record by id, with the id bound as a parameter. An unknown id and an error
        /// both return a table with no rows; only the error case also lacks the view's columns.
        /// </summary>
        public static DataTable ObtenerCategoriaHorario(int idLicencia, int idUsuario, int IdCategoriaHorario)
        {
            DataTable dr = new DataTable();
            try
            {
                dr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCategoriasHorarios WHERE IdCategoriaHorario = @IdCategoriaHorario",
                    new Sql.Parametro("@IdCategoriaHorario", SqlDbType.Int, IdCategoriaHorario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
            }
            return dr;
        }

        /// <summary>
        /// Same category filter as ObtenerCategoriasHorariosPorIdCategoria plus Baja = 0, so only
        /// records not marked as deactivated are returned.
        /// </summary>
        public static DataTable ObtenerCategoriasHorariosActivosPorIdCategoria(int idLicencia, int idUsuario, int IdCategoria)
        {
            DataTable dr = new DataTable();
            try
            {
                dr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCategoriasHorarios WHERE Baja = 0 AND IdCategoria = @IdCategoria",
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, IdCategoria));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
            }
            return dr;
        }

        /// <summary>
        /// Returns all of a category's records, active or not. The caller must check the Baja
        /// column itself if it needs to separate them.
        /// </summary>
        public static DataTable ObtenerCategoriasHorariosPorIdCategoria(int idLicencia, int idUsuario, int IdCategoria)
        {
            DataTable dr = new DataTable();
            try
            {
                dr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCategoriasHorarios WHERE IdCategoria = @IdCategoria",
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, IdCategoria));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasHorarios.cs");
            }
            return dr;
        }

    }
}

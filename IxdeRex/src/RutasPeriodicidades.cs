/*
 * Wraps the stored procedures and view that store, change and read a route's periodicity: a
 * one-time or repeating schedule with weekday flags, a start, an end type and date, and monthly
 * repetition settings. The three add methods send the same eighteen values to the same procedure,
 * AgregarRutaPeriodicidad, and differ only in how they read its result table: as a yes/no, as the
 * new id, or as the raw table. Every method catches any exception, logs it through
 * Sql.RegistrarError with the licence and user ids, and returns a fallback value instead of
 * rethrowing. Callers therefore learn of a failure only from the return value.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class RutasPeriodicidades
    {
        /// <summary>
        /// Crea un nuevo registro en la tabla RutasPeriodicidades. 
        /// Devuelve True o False según el éxito de la operación.
        /// </summary>
        public static bool AgregarRutaPeriodicidad(int idLicencia, int idUsuario, int IdRuta, bool PeriodicidadUnaVez, bool PeriodicidadRepetirCada, int NoRepetirCada, string TipoRepetirCada, bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom, DateTime FechaHoraInicia, string TipoTermina, DateTime? FechaHoraTermina, string TipoRepetirCadaMes, string TipoRepetirCadaMesValor)
        {
            DataTable dt = new DataTable();
            try
            {
                // idLicencia goes to the Sql helper as its own first argument in every call here,
                // apart from the parameter list, while the user id travels both as @IdUsuario and
                // into the error log.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaPeriodicidad",
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@PeriodicidadUnaVez", SqlDbType.Bit, PeriodicidadUnaVez),
                    new Sql.Parametro("@PeriodicidadRepetirCada", SqlDbType.Bit, PeriodicidadRepetirCada),
                    new Sql.Parametro("@NoRepetirCada", SqlDbType.Int, NoRepetirCada),
                    new Sql.Parametro("@TipoRepetirCada", SqlDbType.NVarChar, TipoRepetirCada),
                    new Sql.Parametro("@Lun", SqlDbType.Bit, Lun),
                    new Sql.Parametro("@Mar", SqlDbType.Bit, Mar),
                    new Sql.Parametro("@Mie", SqlDbType.Bit, Mie),
                    new Sql.Parametro("@Jue", SqlDbType.Bit, Jue),
                    new Sql.Parametro("@Vie", SqlDbType.Bit, Vie),
                    new Sql.Parametro("@Sab", SqlDbType.Bit, Sab),
                    new Sql.Parametro("@Dom", SqlDbType.Bit, Dom),
                    new Sql.Parametro("@FechaHoraInicia", SqlDbType.DateTime, FechaHoraInicia),
                    new Sql.Parametro("@TipoTermina", SqlDbType.NVarChar, TipoTermina),
                    new Sql.Parametro("@FechaHoraTermina", SqlDbType.DateTime, FechaHoraTermina),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@TipoRepetirCadaMes", SqlDbType.NVarChar, TipoRepetirCadaMes),
                    new Sql.Parametro("@TipoRepetirCadaMesValor", SqlDbType.NVarChar, TipoRepetirCadaMesValor));
                // Success is judged only by the procedure returning at least one row: a result of
                // one row gives true, an empty table gives false, and the row's contents are never
                // read.
                if (dt.Rows.Count > 0)
                    return true;
                else return false;
            }
            catch (Exception ex)
            {
                // The last argument names the source file for the error log. The exception is
                // swallowed, so a failed call and a call that returned no rows both yield false.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasPeriodicidades.cs");
                return false;
            }
        }

        /// <summary>
        /// Crea un nuevo registro en la tabla RutasPeriodicidades. 
        /// Devuelve el ID de la nueva periodicidad o 0 si fallo la creación.
        /// </summary>
        public static int AgregarRutaPeriodicidadRetId(int idLicencia, int idUsuario, int IdRuta, bool PeriodicidadUnaVez, bool PeriodicidadRepetirCada, int NoRepetirCada, string TipoRepetirCada, bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom, DateTime FechaHoraInicia, string TipoTermina, DateTime? FechaHoraTermina, string TipoRepetirCadaMes, string TipoRepetirCadaMesValor)
        {
            DataTable dt = new DataTable();
            // Zero is the fallback for both an empty result and any exception, so callers should
            // treat 0 as no record created.
            int idNuevo = 0;
            try
            {
                // Same procedure and parameters as AgregarRutaPeriodicidad; only the reading of
                // the result differs.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaPeriodicidad",
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@PeriodicidadUnaVez", SqlDbType.Bit, PeriodicidadUnaVez),
                    new Sql.Parametro("@PeriodicidadRepetirCada", SqlDbType.Bit, PeriodicidadRepetirCada),
                    new Sql.Parametro("@NoRepetirCada", SqlDbType.Int, NoRepetirCada),
                    new Sql.Parametro("@TipoRepetirCada", SqlDbType.NVarChar, TipoRepetirCada),
                    new Sql.Parametro("@Lun", SqlDbType.Bit, Lun),
                    new Sql.Parametro("@Mar", SqlDbType.Bit, Mar),
                    new Sql.Parametro("@Mie", SqlDbType.Bit, Mie),
                    new Sql.Parametro("@Jue", SqlDbType.Bit, Jue),
                    new Sql.Parametro("@Vie", SqlDbType.Bit, Vie),
                    new Sql.Parametro("@Sab", SqlDbType.Bit, Sab),
                    new Sql.Parametro("@Dom", SqlDbType.Bit, Dom),
                    new Sql.Parametro("@FechaHoraInicia", SqlDbType.DateTime, FechaHoraInicia),
                    new Sql.Parametro("@TipoTermina", SqlDbType.NVarChar, TipoTermina),
                    new Sql.Parametro("@FechaHoraTermina", SqlDbType.DateTime, FechaHoraTermina),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                new Sql.Parametro("@TipoRepetirCadaMes", SqlDbType.NVarChar, TipoRepetirCadaMes),
                    new Sql.Parametro("@TipoRepetirCadaMesValor", SqlDbType.NVarChar, TipoRepetirCadaMesValor));
                // Reads the id from the first row's IdRutaPeriodicidad column; for example, a
                // returned row holding 57 there gives 57. If the column is missing or its value is
                // DBNull or otherwise not convertible, the exception lands in the catch below and
                // 0 is returned, even though the procedure has already run.
                if (dt.Rows.Count > 0)
                    idNuevo = Convert.ToInt32(dt.Rows[0]["IdRutaPeriodicidad"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasPeriodicidades.cs");
            }
            // Returned outside the try, so every path, including the logged error path, ends here.
            return idNuevo;
        }

        /// <summary>
        /// Crea un nuevo registro en la tabla RutasPeriodicidades. 
        /// Devuelve un DataTable, vacío si falla la operación.
        /// </summary>
        public static DataTable AgregarRutaPeriodicidadRetDT(int idLicencia, int idUsuario, int IdRuta, bool PeriodicidadUnaVez, bool PeriodicidadRepetirCada, int NoRepetirCada, string TipoRepetirCada, bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom, DateTime FechaHoraInicia, string TipoTermina, DateTime? FechaHoraTermina, string TipoRepetirCadaMes, string TipoRepetirCadaMesValor)
        {
            // If the procedure call throws, the assignment below never happens, so this empty
            // table with no columns is what the caller gets back.
            DataTable dt = new DataTable();
            try
            {
                // The table is passed back as produced, so callers read the new record's columns,
                // such as IdRutaPeriodicidad, themselves and must check for zero rows.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaPeriodicidad",
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@PeriodicidadUnaVez", SqlDbType.Bit, PeriodicidadUnaVez),
                    new Sql.Parametro("@PeriodicidadRepetirCada", SqlDbType.Bit, PeriodicidadRepetirCada),
                    new Sql.Parametro("@NoRepetirCada", SqlDbType.Int, NoRepetirCada),
                    new Sql.Parametro("@TipoRepetirCada", SqlDbType.NVarChar, TipoRepetirCada),
                    new Sql.Parametro("@Lun", SqlDbType.Bit, Lun),
                    new Sql.Parametro("@Mar", SqlDbType.Bit, Mar),
                    new Sql.Parametro("@Mie", SqlDbType.Bit, Mie),
                    new Sql.Parametro("@Jue", SqlDbType.Bit, Jue),
                    new Sql.Parametro("@Vie", SqlDbType.Bit, Vie),
                    new Sql.Parametro("@Sab", SqlDbType.Bit, Sab),
                    new Sql.Parametro("@Dom", SqlDbType.Bit, Dom),
                    new Sql.Parametro("@FechaHoraInicia", SqlDbType.DateTime, FechaHoraInicia),
                    new Sql.Parametro("@TipoTermina", SqlDbType.NVarChar, TipoTermina),
                    new Sql.Parametro("@FechaHoraTermina", SqlDbType.DateTime, FechaHoraTermina),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                new Sql.Parametro("@TipoRepetirCadaMes", SqlDbType.NVarChar, TipoRepetirCadaMes),
                    new Sql.Parametro("@TipoRepetirCadaMesValor", SqlDbType.NVarChar, TipoRepetirCadaMesValor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasPeriodicidades.cs");
            }
            // A caller can't tell a failure from an empty result by the table alone, since both
            // look empty; only the error log records the difference.
            return dt;
        }

        /// <summary>
        /// Modifica la RutaPeriodicidad con el ID de la BD proporcionada. Devuelve True o False según el éxito de la operación. 
        /// </summary>
        public static bool ModificarRutaPeriodicidad(int idLicencia, int idUsuario, int IdRutaPeriodicidad, bool PeriodicidadUnaVez, bool PeriodicidadRepetirCada, int NoRepetirCada, string TipoRepetirCada, bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom, DateTime FechaHoraInicia, string TipoTermina, DateTime? FechaHoraTermina, string TipoRepetirCadaMes, string TipoRepetirCadaMesValor)
        {
            try
            {
                // Same schedule values as the add methods, but keyed by IdRutaPeriodicidad instead
                // of IdRuta, and run through EjecutarSP, whose result is not read.
                Sql.EjecutarSP(idLicencia, "ModificarRutaPeriodicidad",
                    new Sql.Parametro("@IdRutaPeriodicidad", SqlDbType.Int, IdRutaPeriodicidad),
                    new Sql.Parametro("@PeriodicidadUnaVez", SqlDbType.Bit, PeriodicidadUnaVez),
                    new Sql.Parametro("@PeriodicidadRepetirCada", SqlDbType.Bit, PeriodicidadRepetirCada),
                    new Sql.Parametro("@NoRepetirCada", SqlDbType.Int, NoRepetirCada),
                    new Sql.Parametro("@TipoRepetirCada", SqlDbType.NVarChar, TipoRepetirCada),
                    new Sql.Parametro("@Lun", SqlDbType.Bit, Lun),
                    new Sql.Parametro("@Mar", SqlDbType.Bit, Mar),
                    new Sql.Parametro("@Mie", SqlDbType.Bit, Mie),
                    new Sql.Parametro("@Jue", SqlDbType.Bit, Jue),
                    new Sql.Parametro("@Vie", SqlDbType.Bit, Vie),
                    new Sql.Parametro("@Sab", SqlDbType.Bit, Sab),
                    new Sql.Parametro("@Dom", SqlDbType.Bit, Dom),
                    new Sql.Parametro("@FechaHoraInicia", SqlDbType.DateTime, FechaHoraInicia),
                    new Sql.Parametro("@TipoTermina", SqlDbType.NVarChar, TipoTermina),
                    new Sql.Parametro("@FechaHoraTermina", SqlDbType.DateTime, FechaHoraTermina),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                new Sql.Parametro("@TipoRepetirCadaMes", SqlDbType.NVarChar, TipoRepetirCadaMes),
                    new Sql.Parametro("@TipoRepetirCadaMesValor", SqlDbType.NVarChar, TipoRepetirCadaMesValor));
                // True here means only that no exception reached this method; nothing checks
                // whether any row matched the given id.
                return true;
            }
            catch (Exception ex)
            {
                // Logs and returns false; the caller gets no detail beyond that.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasPeriodicidades.cs");
                return false;
            }
        }

        /// <summary>
        /// Obtiene una Ruta Periodicidad con el ID de la BD proporcionada. Devuelve un DataTbale. 
        /// </summary>
        public static DataTable ObtenerRutaPeriodicidad(int idLicencia, int idUsuario, int IdRutaPeriodicidad)
        {
            // Stays an empty, column-less table if the query throws, and that is what the caller
            // then receives.
            DataTable dt = new DataTable();
            try
            {
                // Reads from the view vwRutasPeriodicidades rather than calling a procedure, with
                // the id bound as a parameter instead of being joined into the SQL text. Zero rows
                // means either no periodicity with that id or a logged error.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwRutasPeriodicidades WHERE IdRutaPeriodicidad = @IdRutaPeriodicidad",
                    new Sql.Parametro("@IdRutaPeriodicidad", SqlDbType.Int, IdRutaPeriodicidad));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }
            // Returned on both paths, so callers should check Rows.Count before reading the first
            // row.
            return dt;
        }

        /// <summary>
        /// Obtiene una Periodicidad de una Ruta con el ID de la BD proporcionada. Devuelve un DataTbale. 
        /// </summary>
        public static DataTable ObtenerRutaPeriodicidadPorIdRuta(int idLicencia, int idUsuario, int IdRuta)
        {
            DataTable dt = new DataTable();
            try
            {
                // Filters the same view by route and returns every row whose IdRuta matches. The
                // query doesn't limit this to one, so a caller reading only Rows[0] ignores any
                // others.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwRutasPeriodicidades WHERE IdRuta = @IdRuta",
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasPeriodicidades.cs");
            }
            // As in ObtenerRutaPeriodicidad, an empty table covers both a route with no
            // periodicity and a logged error.
            return dt;
        }
    }
}

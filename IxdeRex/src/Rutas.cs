/*
 * Adds, changes and reads route records in a per-license database through the Sql helper, which
 * receives the license id plus either a stored procedure name or a parameterized query against the
 * vwRutas view. Each method catches every exception, logs it through Sql.RegistrarError with the
 * tag "Rutas.cs", and returns a fallback value (false, 0 or an empty table) instead of throwing.
 * The add operations come in three forms over the same stored procedure call, differing only in
 * whether the result is read as a bool, as the new IdRuta, or as the raw table. The class keeps no
 * state of its own between calls.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class Rutas    {

        public static bool AgregarRuta(int idLicencia, int idUsuario, int IdVendedor, int IdEstatusRuta,
            string Nombre, string Observaciones)
        {
            DataTable dt = new DataTable();
            try
            {

                // AgregarRutaRetId and AgregarRutaRetDT send these same five parameters, so a
                // change to the procedure's signature has to be made in all three methods.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRuta",
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdEstatusRuta", SqlDbType.Int, IdEstatusRuta),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                if (dt.Rows.Count > 0) return true;
                else return false;
            }
            catch (Exception ex)
            {
                // Logs the short message and the full exception text, which includes the stack
                // trace, against the license and user; the file tag identifies this class in the
                // log.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
                return false;
            }


        }

        /// <summary>
        /// Runs the same insert as AgregarRuta but returns the IdRuta column of the first returned
        /// row.
        /// </summary>
        public static int AgregarRutaRetId(int idLicencia, int idUsuario, int IdVendedor, int IdEstatusRuta,
            string Nombre, string Observaciones)
        {
            DataTable dt = new DataTable();
            // 0 doubles as the failure value: it is returned unless a row was read and its IdRuta
            // converted, so callers should treat 0 as "not created".
            int IdRuta = 0;
            try
            {

                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRuta",
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdEstatusRuta", SqlDbType.Int, IdEstatusRuta),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // Only the first row is read; any further rows are ignored. If the IdRuta column
                // is missing or holds DBNull, Convert.ToInt32 or the indexer throws, the catch
                // logs it, and IdRuta stays 0.
                if (dt.Rows.Count > 0)
                    IdRuta = Convert.ToInt32(dt.Rows[0]["IdRuta"]);


            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }

            // Reached both after success and after a logged exception, because the catch does not
            // return; in the second case the value is the initial 0.
            return IdRuta;
        }

        /// <summary>
        /// Returns whatever table the procedure produced, so the caller can read any columns it
        /// returns.
        /// </summary>
        public static DataTable AgregarRutaRetDT(int idLicencia, int idUsuario, int IdVendedor, int IdEstatusRuta,
            string Nombre, string Observaciones)
        {
            // On an exception this initial table is what gets returned: empty, with no columns,
            // but never null, so a Rows.Count of 0 covers both a failure and an empty result.
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRuta",
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdEstatusRuta", SqlDbType.Int, IdEstatusRuta),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }

            return dt;
        }


        /// <summary>
        /// Creates a route together with its recurrence schedule in one call to
        /// AgregarRutaConPeriodicidad; true means the procedure returned at least one row. The two
        /// periodicity flags, the repeat count and type, the seven day flags Lun through Dom and
        /// the monthly type and value are passed through unchanged. No combination of them is
        /// checked here, so any rule between them is enforced by the procedure, if at all.
        /// FechaHoraTermina is the only nullable argument and is handed over without a default
        /// substituted.
        /// </summary>
        public static bool AgregarRutaConPeriodicidad(int idLicencia, int idUsuario,
            int IdVendedor, int IdEstatusRuta, string Nombre, string Observaciones,
            bool PeriodicidadUnaVez, bool PeriodicidadRepetirCada, int NoRepetirCada, string TipoRepetirCada,
            bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom,
            DateTime FechaHoraInicia, string TipoTermina, DateTime? FechaHoraTermina,
            string TipoRepetirCadaMes, string TipoRepetirCadaMesValor)
        {
            DataTable dt = new DataTable();
            try
            {

                // Twenty-one parameters; AgregarRutaConPeriodicidadRetId and
                // AgregarRutaConPeriodicidadRetDT send the same list, so the three methods must be
                // changed together.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaConPeriodicidad",
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdEstatusRuta", SqlDbType.Int, IdEstatusRuta),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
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

                if (dt.Rows.Count > 0) return true;
                else return false;

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
                return false;
            }


        }

        /// <summary>
        /// Same call as AgregarRutaConPeriodicidad but returns IdRuta from the first row, with 0
        /// for no rows, for a missing or DBNull IdRuta column, or for any other exception.
        /// </summary>
        public static int AgregarRutaConPeriodicidadRetId(int idLicencia, int idUsuario,
            int IdVendedor, int IdEstatusRuta, string Nombre, string Observaciones,
            bool PeriodicidadUnaVez, bool PeriodicidadRepetirCada, int NoRepetirCada, string TipoRepetirCada,
            bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom,
            DateTime FechaHoraInicia, string TipoTermina, DateTime? FechaHoraTermina,
            string TipoRepetirCadaMes, string TipoRepetirCadaMesValor)
        {
            DataTable dt = new DataTable();
            int IdRuta = 0;
            try
            {

                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaConPeriodicidad",
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdEstatusRuta", SqlDbType.Int, IdEstatusRuta),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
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

                if (dt.Rows.Count > 0)
                    IdRuta = Convert.ToInt32(dt.Rows[0]["IdRuta"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }
            return IdRuta;
        }

        /// <summary>
        /// Returns the raw table from AgregarRutaConPeriodicidad; after an exception the caller
        /// gets the empty, column-less table created on the first line rather than null.
        /// </summary>
        public static DataTable AgregarRutaConPeriodicidadRetDT(int idLicencia, int idUsuario,
            int IdVendedor, int IdEstatusRuta, string Nombre, string Observaciones,
            bool PeriodicidadUnaVez, bool PeriodicidadRepetirCada, int NoRepetirCada, string TipoRepetirCada,
            bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom,
            DateTime FechaHoraInicia, string TipoTermina, DateTime? FechaHoraTermina,
            string TipoRepetirCadaMes, string TipoRepetirCadaMesValor)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaConPeriodicidad",
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdEstatusRuta", SqlDbType.Int, IdEstatusRuta),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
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
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }

            return dt;
        }


            /// <summary>
            /// Changes only the name and notes of an existing route; IdVendedor and IdEstatusRuta
            /// are not sent, and status changes go through ModificarEstatusRuta. EjecutarSP returns
            /// nothing that is checked here, so true means only that no exception was raised, not
            /// that a route with that IdRuta existed or was changed.
            /// </summary>
            public static bool ModificarRuta(int idLicencia, int idUsuario, int IdRuta,
            string Nombre, string Observaciones)
        {
            try
            {

                Sql.EjecutarSP(idLicencia, "ModificarRuta",
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
                return false;
            }


        }

        /// <summary>
        /// Updates name, notes and the schedule identified by IdRutaPeriodicidad in one procedure
        /// call. It sends the same schedule fields as AgregarRutaConPeriodicidad, with IdRuta and
        /// IdRutaPeriodicidad in place of IdVendedor and IdEstatusRuta. As with ModificarRuta, true
        /// only means the call did not throw.
        /// </summary>
        public static bool ModificarRutaConPeriodicidad(int idLicencia, int idUsuario,
            int IdRuta, string Nombre, string Observaciones,
            int IdRutaPeriodicidad,
            bool PeriodicidadUnaVez, bool PeriodicidadRepetirCada, int NoRepetirCada, string TipoRepetirCada,
            bool Lun, bool Mar, bool Mie, bool Jue, bool Vie, bool Sab, bool Dom,
            DateTime FechaHoraInicia, string TipoTermina, DateTime? FechaHoraTermina,
            string TipoRepetirCadaMes, string TipoRepetirCadaMesValor)
        {
            try
            {

                Sql.EjecutarSP(idLicencia, "ModificarRutaConPeriodicidad",
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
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

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
                return false;
            }


        }

        /// <summary>
        /// Sets a route's status id alone. The read methods below filter on the text column
        /// EstatusRuta, so which id shows up as 'CANCELADA' is decided by the database, not here.
        /// True only means the call did not throw.
        /// </summary>
        public static bool ModificarEstatusRuta(int idLicencia, int idUsuario,
            int IdRuta, int IdEstatusRuta)
        {
            try
            {

                Sql.EjecutarSP(idLicencia, "ModificarEstatusRuta",
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@IdEstatusRuta", SqlDbType.Int, IdEstatusRuta),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
                return false;
            }
        }


        /// <summary>
        /// Reads one route from the view by id. An unknown id and an exception both give an empty
        /// table, so callers must check Rows.Count before reading row 0.
        /// </summary>
        public static DataTable ObtenerRuta(int idLicencia, int idUsuario, int IdRuta)
        {
            DataTable dt = new DataTable();
            try
            {
                // IdRuta travels as a typed parameter rather than being concatenated into the
                // query text.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutas " +
                    "WHERE IdRuta = @IdRuta",
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }

            return dt;
        }


        /// <summary>
        /// Lists every route whose EstatusRuta is not 'CANCELADA'. Under SQL comparison rules a row
        /// with a NULL EstatusRuta also fails this test and is left out. idUsuario is used only for
        /// error logging.
        /// </summary>
        public static DataTable ObtenerRutas(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutas " +
                    "WHERE EstatusRuta <> 'CANCELADA'");

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Same non-cancelled listing, joined to vwVendedores and limited to one company, or to all
        /// companies when IdEmpresa is 0. The filter sits in the ON clause of an inner join, so it
        /// removes rows just as a WHERE would. Routes whose IdVendedor has no match in vwVendedores
        /// are dropped as well.
        /// </summary>
        public static DataTable ObtenerRutas(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // ISNULL maps a missing company to 0, and the CASE turns 0 into match-all. With
                // @IdEmpresa = 0, each row compares ISNULL(IdEmpresa,0) with itself and passes.
                // With @IdEmpresa = 5, a row passes only if IdEmpresa is 5, and a row with NULL
                // IdEmpresa becomes 0 and is dropped. SELECT * returns the columns of both views,
                // so IdVendedor appears twice in the result.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutas Join vwVendedores" +
                    " on vwRutas.IdVendedor = vwVendedores.IdVendedor" +
                    " and EstatusRuta <> 'CANCELADA' AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 " +
                    "THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Returns every route in the view, cancelled ones included, with no filter and no
        /// parameters.
        /// </summary>
        public static DataTable ObtenerRutasCualquierEstatus(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutas");

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }

            return dt;
        }


        /// <summary>
        /// Returns the non-cancelled routes of one IdVendedor. An unknown id, or one with only
        /// cancelled routes, gives an empty table, as does an exception.
        /// </summary>
        public static DataTable ObtenerRutasPorIdVendedor(int idLicencia, int idUsuario, int IdVendedor)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutas " +
                    "WHERE EstatusRuta <> 'CANCELADA'  AND IdVendedor = @IdVendedor",
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Like ObtenerRutasPorIdVendedor but without the status filter, so cancelled routes of
        /// that IdVendedor are returned as well.
        /// </summary>
        public static DataTable ObtenerRutasPorIdVendedorCualquierEstatus(int idLicencia, int idUsuario, int IdVendedor)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutas " +
                    "WHERE IdVendedor = @IdVendedor",
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Rutas.cs");
            }

            return dt;
        }
    }


}

/*
 * Wraps the route agenda records in static methods that call the shared Sql helper. Inserts go
 * through the AgregarRutaAgenda stored procedure in three variants that differ only in what they
 * return: a flag, the new id or the raw table. Edits go through stored procedures, reads are
 * parameterized queries over vwRutasAgenda or vwVisitasPedidos, and bulk cancellation is a direct
 * UPDATE. No state is shared between calls. Each method passes idLicencia first to every Sql call,
 * catches exceptions, logs them through Sql.RegistrarError under idUsuario, and returns a fallback
 * value instead of rethrowing.
 */
using IdeaTransferContPAQi;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace IxdeRex
{
    public static class RutasAgenda
    {
        /// <summary>
        /// Reports success only when the procedure returns at least one row; the row's contents are
        /// never read. The three Agregar variants send the same ten parameters to the same
        /// procedure, so a change to that parameter list has to be made in all three.
        /// </summary>
        public static Boolean AgregarRutaAgenda(int idLicencia, int idUsuario, int IdRuta, DateTime Fecha, DateTime? FechaHoraInicioRuta, float LatInicioRuta,
            float LonInicioRuta, DateTime? FechaHoraFinRuta, float LatFinRuta, float LonFinRuta, int IdEstatusRutaAgenda)
        {
            DataTable dt = new DataTable();
            try
            {
                // idLicencia goes only to the Sql helper and is not a procedure parameter. The
                // coordinates are C# float values sent as SqlDbType.Float, which is a double on
                // the server, so they carry only single precision.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaAgenda", new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                                                        new Sql.Parametro("@Fecha", SqlDbType.DateTime, Fecha),
                                                                        new Sql.Parametro("@FechaHoraInicioRuta", SqlDbType.DateTime, FechaHoraInicioRuta),
                                                                        new Sql.Parametro("@LatInicioRuta", SqlDbType.Float, LatInicioRuta),
                                                                        new Sql.Parametro("@LonInicioRuta", SqlDbType.Float, LonInicioRuta),
                                                                        new Sql.Parametro("@FechaHoraFinRuta", SqlDbType.DateTime, FechaHoraFinRuta),
                                                                        new Sql.Parametro("@LatFinRuta", SqlDbType.Float, LatFinRuta),
                                                                        new Sql.Parametro("@LonFinRuta", SqlDbType.Float, LonFinRuta),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                                        new Sql.Parametro("@IdEstatusRutaAgenda", SqlDbType.Int, IdEstatusRutaAgenda));
                if (dt.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and full text and then turned into
                // false, so a false result can mean either a failure or an empty result set.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
                return false;
            }
        }

        /// <summary>
        /// Same insert, but it returns the IdRutaAgenda column from the first returned row, or 0
        /// when the call yields nothing usable.
        /// </summary>
        public static Int32 AgregarRutaAgendaRetId(int idLicencia, int idUsuario, int IdRuta, DateTime Fecha, DateTime? FechaHoraInicioRuta, float LatInicioRuta,
            float LonInicioRuta, DateTime? FechaHoraFinRuta, float LatFinRuta, float LonFinRuta, int IdEstatusRutaAgenda)
        {
            DataTable dt = new DataTable();
            // 0 is the value returned for no row, an exception or an unreadable id, so callers
            // must treat 0 as "not created".
            int IdRutaAgenda = 0; 
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaAgenda", new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                                                        new Sql.Parametro("@Fecha", SqlDbType.DateTime, Fecha),
                                                                        new Sql.Parametro("@FechaHoraInicioRuta", SqlDbType.DateTime, FechaHoraInicioRuta),
                                                                        new Sql.Parametro("@LatInicioRuta", SqlDbType.Float, LatInicioRuta),
                                                                        new Sql.Parametro("@LonInicioRuta", SqlDbType.Float, LonInicioRuta),
                                                                        new Sql.Parametro("@FechaHoraFinRuta", SqlDbType.DateTime, FechaHoraFinRuta),
                                                                        new Sql.Parametro("@LatFinRuta", SqlDbType.Float, LatFinRuta),
                                                                        new Sql.Parametro("@LonFinRuta", SqlDbType.Float, LonFinRuta),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                                        new Sql.Parametro("@IdEstatusRutaAgenda", SqlDbType.Int, IdEstatusRutaAgenda));
                // If the first row holds DBNull in IdRutaAgenda, Convert.ToInt32 throws. If the
                // column is missing, the indexer throws. Either way the catch below logs the error
                // and 0 is returned.
                if (dt.Rows.Count > 0)
                    IdRutaAgenda = Convert.ToInt32(dt.Rows[0]["IdRutaAgenda"]); 
               
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return IdRutaAgenda;
        }

        /// <summary>
        /// Returns the procedure's whole result table so the caller can read any columns it sends
        /// back.
        /// </summary>
        public static DataTable AgregarRutaAgendaRetDT(int idLicencia, int idUsuario, int IdRuta, DateTime Fecha, DateTime? FechaHoraInicioRuta, 
            float LatInicioRuta, float LonInicioRuta, DateTime? FechaHoraFinRuta, float LatFinRuta, float LonFinRuta,
            int IdEstatusRutaAgenda)
        {
            // When the call throws, the assignment never happens, so the caller gets this empty
            // table. That is indistinguishable from a procedure that returned no rows.
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaAgenda", new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                                                        new Sql.Parametro("@Fecha", SqlDbType.DateTime, Fecha),
                                                                        new Sql.Parametro("@FechaHoraInicioRuta", SqlDbType.DateTime, FechaHoraInicioRuta),
                                                                        new Sql.Parametro("@LatInicioRuta", SqlDbType.Float, LatInicioRuta),
                                                                        new Sql.Parametro("@LonInicioRuta", SqlDbType.Float, LonInicioRuta),
                                                                        new Sql.Parametro("@FechaHoraFinRuta", SqlDbType.DateTime, FechaHoraFinRuta),
                                                                        new Sql.Parametro("@LatFinRuta", SqlDbType.Float, LatFinRuta),
                                                                        new Sql.Parametro("@LonFinRuta", SqlDbType.Float, LonFinRuta),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                                        new Sql.Parametro("@IdEstatusRutaAgenda", SqlDbType.Int, IdEstatusRutaAgenda));                                      
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Updates the route, date, start and end times and coordinates of one agenda entry. Status
        /// is not sent here; it changes through ModificarEstatusRutaAgenda. A true result only
        /// means EjecutarSP did not throw, not that any row matched IdRutaAgenda.
        /// </summary>
        public static Boolean ModificarRutaAgenda(int idLicencia, int idUsuario, int IdRutaAgenda, int IdRuta, DateTime Fecha,
            DateTime? FechaHoraInicioRuta, float LatInicioRuta, float LonInicioRuta, DateTime? FechaHoraFinRuta, float LatFinRuta,
            float LonFinRuta)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarRutaAgenda", new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda),
                                                                        new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                                                        new Sql.Parametro("@Fecha", SqlDbType.DateTime, Fecha),
                                                                        new Sql.Parametro("@FechaHoraInicioRuta", SqlDbType.DateTime, FechaHoraInicioRuta),
                                                                        new Sql.Parametro("@LatInicioRuta", SqlDbType.Float, LatInicioRuta),
                                                                        new Sql.Parametro("@LonInicioRuta", SqlDbType.Float, LonInicioRuta),
                                                                        new Sql.Parametro("@FechaHoraFinRuta", SqlDbType.DateTime, FechaHoraFinRuta),
                                                                        new Sql.Parametro("@LatFinRuta", SqlDbType.Float, LatFinRuta),
                                                                        new Sql.Parametro("@LonFinRuta", SqlDbType.Float, LonFinRuta),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
                return false;
            }
        }

        /// <summary>
        /// Changes only the status of one agenda entry through its own procedure, with idUsuario
        /// passed for the change. As with ModificarRutaAgenda, true only means no exception
        /// occurred.
        /// </summary>
        public static Boolean ModificarEstatusRutaAgenda(int idLicencia, int idUsuario, int IdRutaAgenda, int IdEstatusRutaAgenda)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEstatusRutaAgenda", new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda),
                                                                        new Sql.Parametro("@IdEstatusRutaAgenda", SqlDbType.Int, IdEstatusRutaAgenda),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
                return false;
            }
        }

        /// <summary>
        /// Looks up one agenda entry by id. The result may have zero rows, so callers must check
        /// Rows.Count before reading Rows[0].
        /// </summary>
        public static DataTable ObtenerRutaAgenda(int idLicencia, int idUsuario, int IdRutaAgenda)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasAgenda WHERE IdRutaAgenda = @IdRutaAgenda",
                                    new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Every agenda entry for one route, with no date or seller filter.
        /// </summary>
        public static DataTable ObtenerRutasAgenda(int idLicencia, int idUsuario, int IdRuta)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasAgenda WHERE IdRuta = @IdRuta",
                                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Entries for one route that also belong to one seller. Both conditions must match
        /// exactly, so 0 is not treated as "any" here.
        /// </summary>
        public static DataTable ObtenerRutasAgenda(int idLicencia, int idUsuario, int IdRuta, int IdVendedor)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasAgenda WHERE IdRuta = @IdRuta AND IdVendedor = @IdVendedor",
                                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Every agenda entry of one seller across all routes and dates.
        /// </summary>
        public static DataTable ObtenerRutasAgendaPorIdVendedor(int idLicencia, int idUsuario, int IdVendedor)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasAgenda WHERE IdVendedor = @IdVendedor",
                                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Entries whose day falls within the inclusive range FechaInicio to FechaFin, with the
        /// time of day ignored on the stored side only.
        /// </summary>
        public static DataTable ObtenerRutasAgenda(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin)
        {
            DataTable dt = new DataTable();
            try
            {
                // CONVERT style 112 renders Fecha as yyyymmdd, and casting that back to DATETIME
                // drops the time, so each row compares as midnight of its day. An entry at 18:45
                // on the FechaFin day becomes 00:00 of that day and matches FechaFin at midnight.
                // If FechaInicio carries 08:00, entries on that first day compare as 00:00, which
                // is earlier, and are left out.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasAgenda WHERE CAST(CONVERT(NVARCHAR(10), Fecha, 112) AS DATETIME) BETWEEN @FechaInicio AND @FechaFin",
                                    new Sql.Parametro("@FechaInicio", SqlDbType.DateTime, FechaInicio),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same day-truncated date range as the previous overload, narrowed to one route.
        /// </summary>
        public static DataTable ObtenerRutasAgenda(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin, int IdRuta)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasAgenda WHERE CAST(CONVERT(NVARCHAR(10), Fecha, 112) AS DATETIME) BETWEEN @FechaInicio AND @FechaFin AND IdRuta = @IdRuta",
                                    new Sql.Parametro("@FechaInicio", SqlDbType.DateTime, FechaInicio),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Date range plus exact route and exact seller. Unlike the nullable overload below, 0 here
        /// matches only rows whose id is 0.
        /// </summary>
        public static DataTable ObtenerRutasAgenda(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin, 
            int IdRuta, int IdVendedor)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasAgenda WHERE CAST(CONVERT(NVARCHAR(10), Fecha, 112) AS DATETIME) BETWEEN @FechaInicio AND @FechaFin AND IdRuta = @IdRuta AND IdVendedor = @IdVendedor",
                                    new Sql.Parametro("@FechaInicio", SqlDbType.DateTime, FechaInicio),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Date range with optional filters: a null or 0 IdRuta or IdVendedor drops that filter.
        /// </summary>
        public static DataTable ObtenerRutasAgenda(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin,
            int? IdRuta, int? IdVendedor)
        {
            DataTable dt = new DataTable();
            try
            {
                // The CASE turns an unset filter into comparing the column with itself. For
                // example, IdRuta null and IdVendedor 5 returns all routes for seller 5 within the
                // dates. Because NULL = NULL is not true in SQL, rows whose IdRuta or IdVendedor
                // is NULL are still excluded even when that filter is off.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasAgenda WHERE " +
                                                                    "CAST(CONVERT(NVARCHAR(10), Fecha, 112) AS DATETIME) BETWEEN @FechaInicio AND @FechaFin " +
                                                                    "AND IdRuta = (CASE WHEN @IdRuta IS NULL THEN IdRuta WHEN @IdRuta = 0 THEN IdRuta ELSE @IdRuta END) " +
                                                                    "AND IdVendedor = (CASE WHEN @IdVendedor IS NULL THEN IdVendedor WHEN @IdVendedor = 0 THEN IdVendedor ELSE @IdVendedor END) ",
                                    new Sql.Parametro("@FechaInicio", SqlDbType.DateTime, FechaInicio),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Entries whose FechaHoraCambio is at or after FechaHoraModificacion, optionally for one
        /// seller, where null or 0 means all sellers. The comparison is inclusive, so a row stamped
        /// exactly at that time is returned again when the same value is passed on a later call.
        /// </summary>
        public static DataTable ObtenerRutasAgendaPorFechaHoraModificacion(int idLicencia, int idUsuario,
            DateTime FechaHoraModificacion, int? IdVendedor)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasAgenda WHERE " +
                                                                    "FechaHoraCambio >= @FechaHoraModificacion " +
                                                                    "AND IdVendedor = (CASE WHEN @IdVendedor IS NULL THEN IdVendedor WHEN @IdVendedor = 0 THEN IdVendedor ELSE @IdVendedor END) ",
                                    new Sql.Parametro("@FechaHoraModificacion", SqlDbType.DateTime, FechaHoraModificacion),
                                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Builds a selection list of agenda entries for one route from vwVisitasPedidos. Each
        /// label is the route name, " - " and the day, month and year joined by '/'.
        /// </summary>
        public static DataTable ObtenerRutasConFechasAgendaPorIdRuta(int idLicencia, int idUsuario, int IdRuta)
        {
            DataTable dt = new DataTable();
            try
            {
                // Day and month are not zero-padded, so each takes one or two digits. DISTINCT
                // collapses repeated rows that share the same IdRutaAgenda and label into one
                // entry.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT IdRutaAgenda, NombreRuta +  ' - ' + cast(day(Fecha) as nvarchar(2)) + '/' + " +
                                                                "cast(month(Fecha) as nvarchar(2)) + '/' + cast(year(Fecha) as nvarchar(4)) as RutaFecha " +
                                                            "FROM vwVisitasPedidos " +
                                                            "WHERE IdRuta = @IdRuta", new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same id and label list as above, taken from all of vwVisitasPedidos with no route
        /// filter.
        /// </summary>
        public static DataTable ObtenerRutasConFechasAgenda(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT IdRutaAgenda, NombreRuta +  ' - ' + cast(day(Fecha) as nvarchar(2)) + '/' +" +
                                                                "cast(month(Fecha) as nvarchar(2)) + '/' + cast(year(Fecha) as nvarchar(4)) as RutaFecha" +
                                                            " FROM vwVisitasPedidos");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same list limited by company through the seller view; IdEmpresa 0 means any company.
        /// </summary>
        public static DataTable ObtenerRutasConFechasAgenda(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // The inner join drops visits whose seller has no row in vwVendedores. With
                // IdEmpresa 0, both sides become ISNULL(IdEmpresa, 0), so sellers with no company
                // also match. With any other value, only that company's sellers match.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT IdRutaAgenda, NombreRuta +  ' - ' + cast(day(Fecha) as nvarchar(2)) + '/' +" +
                                                                "cast(month(Fecha) as nvarchar(2)) + '/' + cast(year(Fecha) as nvarchar(4)) as RutaFecha" +
                                                            " FROM vwVisitasPedidos " +
					                                        "JOIN vwVendedores on vwVisitasPedidos.IdVendedor = vwVendedores.IdVendedor " +
					                                        "AND ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa, 0) ELSE @IdEmpresa END",
                                                            new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
                                                            
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
            }
            return dt;
        }

        /// <summary>
        /// Sets status 4 on every agenda entry of the route, whatever its current status, and
        /// stamps the user and server time. True is returned even when the route has no entries,
        /// since only an exception yields false.
        /// </summary>
        public static Boolean CancelarRutasAgendaPorIdRuta(int idLicencia, int idUsuario, int IdRuta)
        {
            try
            {
                Sql.EjecutarQuery(idLicencia, "UPDATE RutasAgenda SET IdEstatusRutaAgenda = 4," +
                                                "IdUsuarioCambio = @IdUsuario," +
                                                "FechaHoraCambio = GETDATE()" +
                                                "WHERE IdRuta = @IdRuta", new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
                return false;
            }
        }
    }
}

/*
 * Reads and writes route visit records for a given license through the Sql helper, using stored
 * procedures for inserts, updates and reports and parameterized SELECTs on vwRutasVisitas for
 * simple lookups. The three Agregar methods run the same insert procedure and differ only in what
 * they take from its result: a yes/no, the new IdRutaVisita, or the whole table. Every method
 * catches any exception, logs it with Sql.RegistrarError, and returns a fallback (false, 0 or an
 * empty DataTable) instead of throwing. Callers therefore cannot tell a failed call from an empty
 * result unless they check the error log.
 */
using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Has no fields; every method is independent and passes idLicencia as the first argument to
    /// each Sql call it makes.
    /// </summary>
    public static class RutasVisitas
    {
        /// <summary>
        /// Returns true only when the procedure returns at least one row, so an insert whose
        /// procedure returns no rows reports false. The coordinates arrive as single-precision
        /// float, which keeps about seven significant digits, and are then sent as SQL Float.
        /// </summary>
        public static Boolean AgregarRutaVisita(int idLicencia, int idUsuario, int IdRutaAgenda, int IdCliente, DateTime? FechaHoraInicioVisita, float LatInicioVisita, float LonInicioVisita, DateTime? FechaHoraFinVisita, float LatFinVisita, float LonFinVisita, int IdRutaVisitaApp)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                // The parameters are matched by name, so their order here does not have to follow
                // the procedure's declaration. idUsuario is sent as @IdUsuario and is also used in
                // the error log.
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaVisita",
                    new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@FechaHoraInicioVisita", SqlDbType.DateTime, FechaHoraInicioVisita),
                    new Sql.Parametro("@LatInicioVisita", SqlDbType.Float, LatInicioVisita),
                    new Sql.Parametro("@LonInicioVisita", SqlDbType.Float, LonInicioVisita),
                    new Sql.Parametro("@FechaHoraFinVisita", SqlDbType.DateTime, FechaHoraFinVisita),
                    new Sql.Parametro("@LatFinVisita", SqlDbType.Float, LatFinVisita),
                    new Sql.Parametro("@LonFinVisita", SqlDbType.Float, LonFinVisita),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdRutaVisitaApp", SqlDbType.Int, IdRutaVisitaApp)
                    );
                // A non-empty result is the only success signal. The row's contents are not read
                // here; AgregarRutaVisitaRetId reads the new id from the same result.
                if (dtTabla.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                // Logs both the short message and the full ex.ToString() with stack trace, tagged
                // with this file's name, then reports failure as false rather than rethrowing.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
                return false;
            }
        }

        /// <summary>
        /// Runs the same procedure and arguments as AgregarRutaVisita but returns the new row's id.
        /// Zero means no id was obtained, either because the procedure returned no rows or because
        /// something threw.
        /// </summary>
        public static Int32 AgregarRutaVisitaRetId(int idLicencia, int idUsuario, int IdRutaAgenda, int IdCliente, DateTime? FechaHoraInicioVisita, float LatInicioVisita, float LonInicioVisita, DateTime? FechaHoraFinVisita, float LatFinVisita, float LonFinVisita, int IdRutaVisitaApp)
        {
            DataTable dtTabla = new DataTable();
            // Zero is the sentinel value and stays as the result whenever the assignment below is
            // skipped or throws.
            Int32 idRutaVisita = 0;
            try
            {
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaVisita",
                    new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@FechaHoraInicioVisita", SqlDbType.DateTime, FechaHoraInicioVisita),
                    new Sql.Parametro("@LatInicioVisita", SqlDbType.Float, LatInicioVisita),
                    new Sql.Parametro("@LonInicioVisita", SqlDbType.Float, LonInicioVisita),
                    new Sql.Parametro("@FechaHoraFinVisita", SqlDbType.DateTime, FechaHoraFinVisita),
                    new Sql.Parametro("@LatFinVisita", SqlDbType.Float, LatFinVisita),
                    new Sql.Parametro("@LonFinVisita", SqlDbType.Float, LonFinVisita),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdRutaVisitaApp", SqlDbType.Int, IdRutaVisitaApp)
                    );
                // Reads the IdRutaVisita column of the first row only. If that column is missing,
                // or its value is DBNull (Convert.ToInt32 throws on DBNull), the exception is
                // logged and the method returns 0. Example: a result row holding 57 returns 57,
                // while an empty table returns 0.
                if (dtTabla.Rows.Count > 0)
                    idRutaVisita = Convert.ToInt32(dtTabla.Rows[0]["IdRutaVisita"]); 
            }
            catch (Exception ex)
            {
                // The error is only logged here. Execution falls through to the return below,
                // which still yields 0.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return idRutaVisita;
        }

        /// <summary>
        /// Returns the raw result of the insert procedure so the caller can read any column it
        /// needs. If the call throws, the empty table created at the start is returned, since the
        /// assignment never happens.
        /// </summary>
        public static DataTable AgregarRutaVisitaRetDT(int idLicencia, int idUsuario, int IdRutaAgenda, int IdCliente, DateTime? FechaHoraInicioVisita, float LatInicioVisita, float LonInicioVisita, DateTime? FechaHoraFinVisita, float LatFinVisita, float LonFinVisita, int IdRutaVisitaApp)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaVisita",
                    new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@FechaHoraInicioVisita", SqlDbType.DateTime, FechaHoraInicioVisita),
                    new Sql.Parametro("@LatInicioVisita", SqlDbType.Float, LatInicioVisita),
                    new Sql.Parametro("@LonInicioVisita", SqlDbType.Float, LonInicioVisita),
                    new Sql.Parametro("@FechaHoraFinVisita", SqlDbType.DateTime, FechaHoraFinVisita),
                    new Sql.Parametro("@LatFinVisita", SqlDbType.Float, LatFinVisita),
                    new Sql.Parametro("@LonFinVisita", SqlDbType.Float, LonFinVisita),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdRutaVisitaApp", SqlDbType.Int, IdRutaVisitaApp)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }

        public static Boolean ModificarRutaVisita(int idLicencia, int idUsuario, int IdRutaVisita, int IdRutaAgenda, int IdCliente, DateTime? FechaHoraInicioVisita, float LatInicioVisita, float LonInicioVisita, DateTime? FechaHoraFinVisita, float LatFinVisita, float LonFinVisita, int IdRutaVisitaApp)
        {
            try
            {
                // Sends the same fields as the insert plus @IdRutaVisita, which is the only extra
                // parameter and selects the record to change.
                Sql.EjecutarSP(idLicencia, "ModificarRutaVisita",
                    new Sql.Parametro("@IdRutaVisita", SqlDbType.Int, IdRutaVisita),
                    new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@FechaHoraInicioVisita", SqlDbType.DateTime, FechaHoraInicioVisita),
                    new Sql.Parametro("@LatInicioVisita", SqlDbType.Float, LatInicioVisita),
                    new Sql.Parametro("@LonInicioVisita", SqlDbType.Float, LonInicioVisita),
                    new Sql.Parametro("@FechaHoraFinVisita", SqlDbType.DateTime, FechaHoraFinVisita),
                    new Sql.Parametro("@LatFinVisita", SqlDbType.Float, LatFinVisita),
                    new Sql.Parametro("@LonFinVisita", SqlDbType.Float, LonFinVisita),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdRutaVisitaApp", SqlDbType.Int, IdRutaVisitaApp)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
                return false;
            }
        }

        /// <summary>
        /// Fetches one visit from the view by its id. The result is an empty table when the id does
        /// not exist or the query throws.
        /// </summary>
        public static DataTable ObtenerRutaVisita(int idLicencia, int idUsuario, int IdRutaVisita)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                // The id is bound as a typed parameter, not concatenated into the SQL text.
                dtTabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasVisitas WHERE IdRutaVisita = @IdRutaVisita", new Sql.Parametro("@IdRutaVisita", SqlDbType.Int, IdRutaVisita));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }

        /// <summary>
        /// Returns every view row for one route agenda, in whatever order the view yields, since
        /// the query has no ORDER BY.
        /// </summary>
        public static DataTable ObtenerRutasVisitas(int idLicencia, int idUsuario, int IdRutaAgenda)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                dtTabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasVisitas WHERE IdRutaAgenda = @IdRutaAgenda", new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }

        /// <summary>
        /// Matches visits by calendar day of FechaHoraInicioVisita and by the user who created
        /// them.
        /// </summary>
        public static DataTable ObtenerRutasVisitasPorFechaPorIdUsuarioAlta(int idLicencia, int idUsuario, DateTime FechaInicioVisita, int IdUsuarioAlta)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                // CONVERT style 112 produces an eight-character yyyymmdd string, and casting it
                // back gives midnight of that day. The stored start time is truncated, but
                // FechaInicioVisita is compared as passed, so it must itself be at 00:00. Example:
                // a visit starting at 14:35 becomes 00:00 of its day, and a parameter of 14:35 on
                // that same day matches nothing.
                dtTabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasVisitas WHERE CAST(CONVERT(NVARCHAR(10), FechaHoraInicioVisita, 112) AS DATETIME) = @FechaInicioVisita AND IdUsuarioAlta = @IdUsuarioAlta", 
                    new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, IdUsuarioAlta),
                    new Sql.Parametro("@FechaInicioVisita", SqlDbType.DateTime, FechaInicioVisita)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }
        
        /// <summary>
        /// Calls the same stored procedure with the same four parameters as
        /// ObtenerRutasVisitasConTipo further down, so both return the same table for the same
        /// arguments.
        /// </summary>
        public static DataTable ObtenesRutasVisitasConTipo(int idLicencia, int idUsuario, int IdUsuarioVendedor, int IdRuta, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                // The vendor, route and date-range filters are applied inside the procedure. Only
                // the named parameters are visible from here.
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerRutasVisitasConTipo",
                    new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, IdUsuarioVendedor),
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }

        public static DataTable ObtenerVisitasPedidos(int idLicencia, int idUsuario, int IdUsuarioVendedor, int IdRuta, int IdCliente, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerVisitasPedidos",
                    new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, IdUsuarioVendedor),
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }

        /// <summary>
        /// Header report for a vendor, route and date range. The overload below adds an IdEmpresa
        /// filter and calls a different procedure.
        /// </summary>
        public static DataTable ObtenerEncabezadoRutasVisitasConTipo(int idLicencia, int idUsuario, int IdUsuarioVendedor, int IdRuta, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerEncabezadoRutasVisitasConTipo",
                    new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, IdUsuarioVendedor),
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }


        public static DataTable ObtenerEncabezadoRutasVisitasConTipo(int idLicencia, int idUsuario, int IdUsuarioVendedor, int IdRuta, DateTime FechaInicial, DateTime FechaFinal, int IdEmpresa)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerEncabezadoRutasVisitasConTipoPorEmpresa",
                    new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, IdUsuarioVendedor),
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }

        /// <summary>
        /// Header report for a single route agenda, with the agenda id as the only filter passed to
        /// the procedure.
        /// </summary>
        public static DataTable ObtenerEncabezadoRutasVisitasConTipoPorAgenda(int idLicencia, int idUsuario, int IdRutaAgenda)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerEncabezadoRutasVisitasConTipoPorAgenda",
                    new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }

        /// <summary>
        /// Detail report for a vendor, route and date range. Errors are logged and produce an empty
        /// table, as in every other reader here.
        /// </summary>
        public static DataTable ObtenerRutasVisitasConTipo(int idLicencia, int idUsuario, int IdUsuarioVendedor, int IdRuta, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerRutasVisitasConTipo",
                    new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, IdUsuarioVendedor),
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }

        /// <summary>
        /// Detail counterpart of ObtenerEncabezadoRutasVisitasConTipoPorAgenda, filtered by route
        /// agenda only.
        /// </summary>
        public static DataTable ObtenerRutasVisitasConTipoPorAgenda(int idLicencia, int idUsuario, int IdRutaAgenda)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerRutasVisitasConTipoPorAgenda",
                    new Sql.Parametro("@IdRutaAgenda", SqlDbType.Int, IdRutaAgenda));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            return dtTabla;
        }

        public static DataTable ObtenerObservacionesRutasVisitasConTipo(int idLicencia, int idUsuario, int IdUsuarioVendedor, int IdRuta, int IdCliente, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dtTabla = new DataTable();
            try
            {
                dtTabla = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerObservacionesVisitasPedidos",
                    new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, IdUsuarioVendedor),
                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasVisitas.cs");
            }
            // Holds the procedure's result, or the initial empty table if the call threw before
            // assignment.
            return dtTabla;
        }

    }

}

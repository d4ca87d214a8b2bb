/*
 * Creates, edits, verifies, removes and lists expense records for a license through stored
 * procedures and the vwGastos view. Writes return the new id or a success flag, and reads return
 * DataTables. The date-range reads keep only rows with Baja = 0 and compare dates by day, ignoring
 * the time. Every method catches any exception, logs it via Sql.RegistrarError with this file's
 * name, and returns a default (0, false or an empty table) rather than throwing.
 */
using System;
using System.Data;
using IxdeRex.Entidades;
using static IxdeRex.Sql;

namespace IxdeRex
{
    public static class Gastos
    {
        public static int AgregarGastoRetId(
            int idLicencia, int idUsuario, 
            int IdUsuarioGasto, 
            int IdTipoGasto, 
            DateTime Fecha, 
            string Concepto, 
            decimal Importe,
            bool Verificado, 
            int IdEmpresa)
        {
            DataTable dtGasto = new DataTable();
            int IdGasto = 0;

            try
            {
                // Runs the procedure as a query rather than through EjecutarSP so the id it
                // selects can be read back; only IdGasto of the first row is used.
                dtGasto = ObtenerDTDesdeSP(idLicencia, "AgregarGastoConEmpresa",
                    new Parametro { NombreParametro = "@IdUsuarioGasto", TipoSql = SqlDbType.Int, Valor = IdUsuarioGasto },
                    new Parametro { NombreParametro = "@IdTipoGasto", TipoSql = SqlDbType.Int, Valor = IdTipoGasto },
                    new Parametro { NombreParametro = "@Fecha", TipoSql = SqlDbType.DateTime, Valor = Fecha },
                    new Parametro { NombreParametro = "@Concepto", TipoSql = SqlDbType.NVarChar, Valor = Concepto },
                    new Parametro { NombreParametro = "@Importe", TipoSql = SqlDbType.Money, Valor = Importe },
                    new Parametro { NombreParametro = "@Verificado", TipoSql = SqlDbType.Bit, Valor = Verificado },
                    new Parametro { NombreParametro = "@IdUsuario", TipoSql = SqlDbType.Int, Valor = idUsuario },
                    new Parametro { NombreParametro = "@IdEmpresa", TipoSql = SqlDbType.Int, Valor = IdEmpresa }
                );
                // With no rows returned, or on any error, IdGasto stays 0, so 0 is the value that
                // signals no expense was created.
                if (dtGasto.Rows.Count > 0)
                    IdGasto = Convert.ToInt32(dtGasto.Rows[0]["IdGasto"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Gastos.cs");
            }
            return IdGasto;
        }

        public static bool ModificarGasto(int idLicencia, int idUsuario, int IdGasto, 
            int IdUsuarioGasto,
            int IdTipoGasto,
            DateTime Fecha,
            string Concepto,
            decimal Importe,
            bool Verificado)
        {
            try
            {
                // Importe is sent as Money, which keeps four decimal places. Unlike the insert, no
                // IdEmpresa is passed here.
                EjecutarSP(idLicencia, "ModificarGasto",
                    new Parametro { NombreParametro = "@IdGasto", TipoSql = SqlDbType.Int, Valor = IdGasto },
                    new Parametro { NombreParametro = "@IdUsuarioGasto", TipoSql = SqlDbType.Int, Valor = IdUsuarioGasto },
                    new Parametro { NombreParametro = "@IdTipoGasto", TipoSql = SqlDbType.Int, Valor = IdTipoGasto },
                    new Parametro { NombreParametro = "@Fecha", TipoSql = SqlDbType.DateTime, Valor = Fecha },
                    new Parametro { NombreParametro = "@Concepto", TipoSql = SqlDbType.NVarChar, Valor = Concepto },
                    new Parametro { NombreParametro = "@Importe", TipoSql = SqlDbType.Money, Valor = Importe },
                    new Parametro { NombreParametro = "@Verificado", TipoSql = SqlDbType.Bit, Valor = Verificado },
                    new Parametro { NombreParametro = "@IdUsuario", TipoSql = SqlDbType.Int, Valor = idUsuario }
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Gastos.cs");
                // true only means no exception was raised; it says nothing about whether a row
                // with that IdGasto existed.
                return false;
            }
            return true;
        }

        public static bool MarcarVerificadoGasto(int idLicencia, int idUsuario, int IdGasto)
        {
            try
            {
                // Marking and unmarking send only the id and the acting user, so the procedure
                // name alone decides which way the flag goes.
                EjecutarSP(idLicencia, "MarcarVerificadoGasto",
                    new Parametro { NombreParametro = "@IdGasto", TipoSql = SqlDbType.Int, Valor = IdGasto },
                    new Parametro { NombreParametro = "@IdUsuario", TipoSql = SqlDbType.Int, Valor = idUsuario }
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Gastos.cs");
                return false;
            }
            return true;
        }

        public static bool DesmarcarVerificadoGasto(int idLicencia, int idUsuario, int IdGasto)
        {
            try
            {
                EjecutarSP(idLicencia, "DesmarcarVerificadoGasto",
                    new Parametro { NombreParametro = "@IdGasto", TipoSql = SqlDbType.Int, Valor = IdGasto },
                    new Parametro { NombreParametro = "@IdUsuario", TipoSql = SqlDbType.Int, Valor = idUsuario }
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Gastos.cs");
                return false;
            }
            return true;
        }

        public static bool BajaGasto(int idLicencia, int idUsuario, int IdGasto)
        {
            try
            {
                // Sends only the id and the acting user; the date-range reads below keep only rows
                // whose Baja is 0.
                EjecutarSP(idLicencia, "BajaGasto",
                    new Parametro { NombreParametro = "@IdGasto", TipoSql = SqlDbType.Int, Valor = IdGasto },
                    new Parametro { NombreParametro = "@IdUsuario", TipoSql = SqlDbType.Int, Valor = idUsuario }
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Gastos.cs");
                return false;
            }
            return true;
        }

        public static DataTable ObtenerGasto(int idLicencia, int idUsuario, int IdGasto)
        {
            DataTable dtGasto = new DataTable();

            try
            {
                // An error leaves the empty table created above, so Rows.Count is 0 both for an
                // unknown id and for a failure.
                dtGasto = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwGastos WHERE IdGasto = @IdGasto",
                            new Parametro { NombreParametro = "@IdGasto", TipoSql = SqlDbType.Int, Valor = IdGasto }
                            );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Gastos.cs");
            }

            return dtGasto;
        }

        public static DataTable ObtenerGastosPorRangoFechasAlta(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin)
        {
            DataTable dtGasto = new DataTable();

            try
            {
                // Style 112 formats FechaHoraAlta as yyyymmdd, and casting that back gives
                // midnight of the same day, so the time is dropped before the inclusive BETWEEN.
                // An expense entered at 18:45 on the end day still matches when @FechaFin is
                // midnight of that day. But if @FechaInicio carries a time such as 10:00, expenses
                // from the start day are excluded, since they compare as midnight. Rows from every
                // user are returned.
                dtGasto = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwGastos WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaInicio and @FechaFin AND Baja = 0",
                    new Parametro { NombreParametro = "@FechaInicio", TipoSql = SqlDbType.DateTime, Valor = FechaInicio },
                    new Parametro { NombreParametro = "@FechaFin", TipoSql = SqlDbType.DateTime, Valor = FechaFin }
                );
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Gastos.cs");
            }

            return dtGasto;
        }

        public static DataTable ObtenerGastosPorRangoFechasPago(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin)
        {
            DataTable dtGasto = new DataTable();

            try
            {
                // Uses the same day comparison, but on Fecha instead of the entry timestamp. It
                // keeps only expenses whose IdUsuarioGasto equals the calling idUsuario, so that
                // one argument both filters rows and goes to the error log.
                dtGasto = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwGastos WHERE CAST(CONVERT(nvarchar(10), Fecha, 112) as datetime) between @FechaInicio and @FechaFin AND Baja = 0 AND IdUsuarioGasto = @IdUsuario",
                    new Parametro { NombreParametro = "@FechaInicio", TipoSql = SqlDbType.DateTime, Valor = FechaInicio },
                    new Parametro { NombreParametro = "@FechaFin", TipoSql = SqlDbType.DateTime, Valor = FechaFin },
                    new Parametro { NombreParametro = "@IdUsuario", TipoSql = SqlDbType.Int, Valor = idUsuario }
                );
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Gastos.cs");
            }

            return dtGasto;
        }

        public static DataTable ObtenerReporteGastosPorRangoFechasPago(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin, int idEmpresa)
        {
            DataTable dtGasto = new DataTable();

            try
            {
                // When @IdEmpresa is 0, the CASE compares the column with itself, and ISNULL makes
                // NULL companies compare as 0 = 0, so every company and rows without one are
                // included. With @IdEmpresa 3, only rows whose IdEmpresa is 3 remain, and NULL
                // companies become 0 and drop out. Newest entries come first by FechaHoraAlta, and
                // only the listed columns are returned.
                dtGasto = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdGasto, IdEmpresa, NombreEmpresa, Fecha, TipoGasto, Concepto, UsuarioGasto, Verificado, Importe 
                                                            FROM vwGastos 
                                                            WHERE CAST(CONVERT(nvarchar(10), Fecha, 112) as datetime) between @FechaInicio and @FechaFin 
                                                                AND Baja = 0 
                                                                AND ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa, 0) ELSE @IdEmpresa END ORDER BY FechaHoraAlta DESC",
                    new Parametro { NombreParametro = "@FechaInicio", TipoSql = SqlDbType.DateTime, Valor = FechaInicio },
                    new Parametro { NombreParametro = "@FechaFin", TipoSql = SqlDbType.DateTime, Valor = FechaFin },
                    new Parametro { NombreParametro = "@IdEmpresa", TipoSql = SqlDbType.Int, Valor = idEmpresa }
                );

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Gastos.cs");
            }

            return dtGasto;
        }
    }
}

/*
 * Writes cash cut-off records through stored procedures and reads them back from the vwCortesCaja
 * view. Reads can add return cut-offs from vwCortesCajaDevoluciones and withdrawal and deposit
 * totals summed from Skims through Turnos. Every method passes the license id to the static Sql
 * helper, which runs the command, and wraps that call in one pattern: on any exception it logs
 * through Sql.RegistrarError, tagged with this file's name, and returns its default (0 for
 * inserts, an empty DataTable for reads). There is no shared state, so calls need no order. Date
 * ranges compare by calendar day, and several methods treat a NULL or 0 id as matching every
 * value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    /// <summary>
    /// Stateless static class: every member builds its own parameters and query, so there is no
    /// setup or call order to respect.
    /// </summary>
    public static class CortesCaja
    {
        public static int AgregarCorteCajaRetornaId(int idLicencia, int idUsuario, int IdAlmacen, int IdCaja, decimal ImporteTotalVentas, int CantidadVentas,
                                                    decimal ImporteTotalCancelado, int CantidadVentasCanceladas, DateTime FechaCorte, int IdUsuarioRealizaCorte,
                                                    decimal ImporteSaldoPendienteCredito, float EfectivoEntregado, float EfectivoFinal)
        {
            // Stays 0 when the call or the Convert.ToInt32 conversion throws, so 0 is the failure
            // result callers see.
            int IdCorteCajaInsertado = 0;
            try
            {
                // Monetary amounts go as SqlDbType.Money, while the two float cash values go as
                // SqlDbType.Float, so changing a C# parameter type here means changing its
                // declared SqlDbType too. Convert.ToInt32 throws on a DBNull result, and that
                // lands in the catch like any database error.
                IdCorteCajaInsertado = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarCorteCajaRetornaId", CommandType.StoredProcedure,
                                    new Sql.Parametro[] {  new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                           new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                           new Sql.Parametro("@ImporteTotalVentas", SqlDbType.Money, ImporteTotalVentas),
                                                           new Sql.Parametro("@CantidadVentas", SqlDbType.Int, CantidadVentas),
                                                           new Sql.Parametro("@ImporteTotalCancelado", SqlDbType.Money, ImporteTotalCancelado),
                                                           new Sql.Parametro("@CantidadVentasCanceladas", SqlDbType.Int, CantidadVentasCanceladas),
                                                           new Sql.Parametro("@FechaCorte", SqlDbType.DateTime, FechaCorte),
                                                           new Sql.Parametro("@IdUsuarioRealizaCorte", SqlDbType.Int, IdUsuarioRealizaCorte),
                                                           new Sql.Parametro("@ImporteSaldoPendienteCredito", SqlDbType.Money, ImporteSaldoPendienteCredito),
                                                           new Sql.Parametro("@EfectivoEntregado", SqlDbType.Float, EfectivoEntregado),
                                                           new Sql.Parametro("@EfectivoFinal", SqlDbType.Float, EfectivoFinal),
                                                           new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) }));

            }
            catch (Exception ex)
            {

                // The exception is logged, not rethrown; the file name is the source tag passed to
                // the log.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCaja.cs");
            }


            return IdCorteCajaInsertado;
        }

        /// <summary>
        /// Same insert with an explicit FechaHoraAlta, sent to the separate
        /// AgregarCorteCajaConFechaHoraAltaRetornaId procedure. The extra DateTime sits between
        /// ImporteSaldoPendienteCredito and EfectivoEntregado, which is what tells the two
        /// overloads apart.
        /// </summary>
        public static int AgregarCorteCajaRetornaId(int idLicencia, int idUsuario, int IdAlmacen, int IdCaja, decimal ImporteTotalVentas, int CantidadVentas,
                                                    decimal ImporteTotalCancelado, int CantidadVentasCanceladas, DateTime FechaCorte, int IdUsuarioRealizaCorte,
                                                    decimal ImporteSaldoPendienteCredito, DateTime FechaHoraAlta, float EfectivoEntregado, float EfectivoFinal)
        {
            int IdCorteCajaInsertado = 0;
            try
            {
                // Same parameters as the other overload plus @FechaHoraAlta; any failure,
                // including a result Convert.ToInt32 cannot convert, leaves the returned id at 0.
                IdCorteCajaInsertado = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarCorteCajaConFechaHoraAltaRetornaId", CommandType.StoredProcedure,
                                    new Sql.Parametro[] {  new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                           new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                           new Sql.Parametro("@ImporteTotalVentas", SqlDbType.Money, ImporteTotalVentas),
                                                           new Sql.Parametro("@CantidadVentas", SqlDbType.Int, CantidadVentas),
                                                           new Sql.Parametro("@ImporteTotalCancelado", SqlDbType.Money, ImporteTotalCancelado),
                                                           new Sql.Parametro("@CantidadVentasCanceladas", SqlDbType.Int, CantidadVentasCanceladas),
                                                           new Sql.Parametro("@FechaCorte", SqlDbType.DateTime, FechaCorte),
                                                           new Sql.Parametro("@IdUsuarioRealizaCorte", SqlDbType.Int, IdUsuarioRealizaCorte),
                                                           new Sql.Parametro("@ImporteSaldoPendienteCredito", SqlDbType.Money, ImporteSaldoPendienteCredito),
                                                           new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                           new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, FechaHoraAlta),
                                                           new Sql.Parametro("@EfectivoEntregado", SqlDbType.Float, EfectivoEntregado),
                                                           new Sql.Parametro("@EfectivoFinal", SqlDbType.Float, EfectivoFinal) }));

            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCaja.cs");
            }


            return IdCorteCajaInsertado;
        }

        /// <summary>
        /// Returns the row for one cut-off from vwCortesCaja with two extra columns, Retiros and
        /// Depositos, computed from the Skims rows of the Turnos row linked to that cut.
        /// </summary>
        public static DataTable ObtenerCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            // Returned with no columns or rows when the query throws.
            var dtCortesCaja = new DataTable();

            try
            {
                // The cut's turn id is looked up first. If no Turnos row points at the cut,
                // @IdTurno is NULL, both LEFT JOINs match nothing, and ISNULL reports 0 for
                // Retiros and Depositos. Only Skims with Baja = 0 count: IdTipoSkim 1 is summed as
                // Retiros and 2 as Depositos. For example, skims of 100 and 50 of type 1 plus 30
                // of type 2 give Retiros 150 and Depositos 30. An IdCorteCaja with no match yields
                // a table with no rows.
                dtCortesCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"DECLARE @IdTurno INT = (SELECT IdTurno FROM Turnos WHERE IdCorteCaja = @IdCorteCaja)

                                                            SELECT vc.*, ISNULL(skr.Importe, 0) AS Retiros, ISNULL(skd.Importe, 0) AS Depositos FROM vwCortesCaja vc 
	                                                            LEFT JOIN (SELECT SUM(Importe) Importe, IdTurno FROM Skims skr WHERE @IdTurno = skr.IdTurno AND skr.Baja = 0 AND skr.IdTipoSkim = 1
		                                                            GROUP BY IdTurno) AS skr ON skr.IdTurno = @IdTurno
	                                                            LEFT JOIN (SELECT SUM(Importe) Importe, IdTurno FROM Skims skd WHERE @IdTurno = skd.IdTurno AND skd.Baja = 0 AND skd.IdTipoSkim = 2
		                                                            GROUP BY IdTurno) AS skd ON skd.IdTurno = @IdTurno
                                                            WHERE vc.IdCorteCaja = @IdCorteCaja",
                                    new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja));

            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCaja.cs");
            }


            return dtCortesCaja;
        }

        /// <summary>
        /// Lists every cut-off in vwCortesCaja whose cut date falls in the range, with no other
        /// filter.
        /// </summary>
        public static DataTable ObtenerCortesCajaPorRangoFechasCorte(int idLicencia, int idUsuario, DateTime FechaIni, DateTime FechaFin)
        {
            var dtCortesCaja = new DataTable();

            try
            {
                // CONVERT style 112 turns FechaCorte into a yyyymmdd string, and the cast back
                // gives midnight of that day, so only the calendar day is compared and BETWEEN
                // includes both ends. A time on FechaIni matters: with FechaIni at 09:00, cuts
                // from that same day compare as 00:00 and are left out, while any time on FechaFin
                // still admits that whole day.
                dtCortesCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwCortesCaja WHERE CAST(CONVERT(nvarchar(10), FechaCorte, 112) as datetime) between @FechaIni and @FechaFin",
                                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin));

            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCaja.cs");
            }


            return dtCortesCaja;
        }

        /// <summary>
        /// Same day range, narrowed to one register and one cutting user by plain equality, so 0
        /// here matches only rows stored with 0, not every row.
        /// </summary>
        public static DataTable ObtenerCortesCajaPorRangoFechasCorte(int idLicencia, int idUsuario, DateTime FechaIni, DateTime FechaFin, int IdCaja, int IdUsuarioRealizaCorte)
        {
            var dtCortesCaja = new DataTable();

            try
            {
                dtCortesCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwCortesCaja WHERE (CAST(CONVERT(nvarchar(10), FechaCorte, 112) as datetime) between @FechaIni and @FechaFin) AND IdCaja = @IdCaja AND IdUsuarioRealizaCorte = @IdUsuarioRealizaCorte",
                                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                    new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                    new Sql.Parametro("@IdUsuarioRealizaCorte", SqlDbType.Int, IdUsuarioRealizaCorte));
            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCaja.cs");
            }


            return dtCortesCaja;
        }


        /// <summary>
        /// Same day range with optional filters for store, register and cutting user.
        /// </summary>
        public static DataTable ObtenerCortesCajaPorRangoFechasCorte(int idLicencia, int idUsuario, DateTime FechaIni, DateTime FechaFin, int? IdAlmacen, int? IdCaja, int? IdUsuarioRealizaCorte)
        {
            var dtCortesCaja = new DataTable();

            try
            {
                // When its parameter is NULL or 0, each CASE returns the row's own column, turning
                // that test into column = column, which passes for every non-NULL value; otherwise
                // it is an exact match. For example, IdAlmacen null, IdCaja 3 and
                // IdUsuarioRealizaCorte 0 keep cuts from every store and every user on register 3.
                // A row whose column is itself NULL fails column = column and is dropped even when
                // that filter is off.
                dtCortesCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwCortesCaja WHERE (CAST(CONVERT(nvarchar(10), FechaCorte, 112) as datetime) between @FechaIni and @FechaFin) AND IdAlmacen = (CASE WHEN @IdAlmacen IS NULL THEN IdAlmacen WHEN @IdAlmacen = 0 THEN IdAlmacen ELSE @IdAlmacen END) AND IdCaja = (CASE WHEN @IdCaja IS NULL THEN IdCaja WHEN @IdCaja = 0 THEN IdCaja ELSE @IdCaja END) AND IdUsuarioRealizaCorte = (CASE WHEN @IdUsuarioRealizaCorte IS NULL THEN IdUsuarioRealizaCorte WHEN @IdUsuarioRealizaCorte = 0 THEN IdUsuarioRealizaCorte ELSE @IdUsuarioRealizaCorte END)",
                                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                    new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),      
                                    new Sql.Parametro("@IdUsuarioRealizaCorte", SqlDbType.Int, IdUsuarioRealizaCorte));

            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCaja.cs");
            }


            return dtCortesCaja;
        }

        public static DataTable ObtenerTodosPorRangoFechasCorte(int idLicencia, int idUsuario, DateTime FechaIni, DateTime FechaFin, bool soloAlmacenesVendedor, int? IdAlmacen, int? IdCaja, int? IdUsuarioRealizaCorte)
        {
            var dtCortesCaja = new DataTable();

            try
            {
                // UNION ALL matches columns by position and takes column names from the sales
                // query, so the return query's list must keep the count and order of
                // vwCortesCaja's columns; its literal zeros fill slots that returns have no value
                // for. ROW_NUMBER sorts by Tipo descending, putting 'Venta' before 'Devolución',
                // then by IdCorteCaja: sales cuts 7 and 9 and return cut 4 get ID 1, 2 and 3. ID
                // is only a position in this result.
                dtCortesCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                                                        SELECT 
	                                                        ROW_Number() OVER (ORDER BY Tipo desc, IdCorteCaja) ID,
	                                                        *
                                                        FROM(
                                                        SELECT 
	                                                        'Venta' Tipo,
	                                                        * 
                                                        FROM vwCortesCaja 
                                                        WHERE (CAST(CONVERT(nvarchar(10), FechaCorte, 112) as datetime) between @FechaIni and @FechaFin)
                                                        AND ((@soloVendedor = 1 and @IdAlmacen = 0 and IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @idUsuario)) 
                                                            or (@IdAlmacen <> 0 and IdAlmacen = @IdAlmacen) 
                                                            or (@soloVendedor = 0 and @IdAlmacen = 0 and IdAlmacen = IdAlmacen)) 
                                                        AND IdCaja = (CASE WHEN @IdCaja IS NULL THEN IdCaja WHEN @IdCaja = 0 THEN IdCaja ELSE @IdCaja END)
                                                        AND IdUsuarioRealizaCorte = (CASE WHEN @IdUsuarioRealizaCorte IS NULL THEN IdUsuarioRealizaCorte WHEN @IdUsuarioRealizaCorte = 0 THEN IdUsuarioRealizaCorte ELSE @IdUsuarioRealizaCorte END)

                                                        UNION ALL

                                                        SELECT 
	                                                        'Devolución' Tipo,
	                                                        IdCorteCajaDevolucion,
	                                                        IdAlmacen,IdCaja,ImporteTotal, CantidadDevoluciones, ImporteTotalCancelado, CantidadDevolucionesCanceladas,
	                                                        FechaCorte, 0, 0, IdUsuarioRealizaCorte,IdUsuarioAlta, FechaHoraAlta, IdUsuarioCambio,FechaHoraCambio, IdEmpresa, Almacen,
	                                                        NombreCaja, UsuarioRealizaCorte, UsuarioAlta, UsuarioCambio, 0,0
                                                        FROM vwCortesCajaDevoluciones
                                                        WHERE (CAST(CONVERT(nvarchar(10), FechaCorte, 112) as datetime) between @FechaIni and @FechaFin)
                                                        AND ((@soloVendedor = 1 and @IdAlmacen = 0 and IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @idUsuario)) 
                                                            or (@IdAlmacen <> 0 and IdAlmacen = @IdAlmacen) 
                                                            or (@soloVendedor = 0 and @IdAlmacen = 0 and IdAlmacen = IdAlmacen)) 
                                                        AND IdCaja = (CASE WHEN @IdCaja IS NULL THEN IdCaja WHEN @IdCaja = 0 THEN IdCaja ELSE @IdCaja END)
                                                        AND IdUsuarioRealizaCorte = (CASE WHEN @IdUsuarioRealizaCorte IS NULL THEN IdUsuarioRealizaCorte WHEN @IdUsuarioRealizaCorte = 0 THEN IdUsuarioRealizaCorte ELSE @IdUsuarioRealizaCorte END)
                                                        ) R",
                                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                    new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),      
                                    new Sql.Parametro("@IdUsuarioRealizaCorte", SqlDbType.Int, IdUsuarioRealizaCorte),
                                    new Sql.Parametro("@idUsuario", SqlDbType.Int, idUsuario),
                                    new Sql.Parametro("@soloVendedor", SqlDbType.Bit, soloAlmacenesVendedor));

            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCaja.cs");
            }


            return dtCortesCaja;
        }


        /// <summary>
        /// Reports cut-offs taken on one day within an hour window, grouped by cut and company,
        /// with totals summed, the company name from Empresas, and Retiros and Depositos from Skims
        /// through Turnos. Only the date of Fecha and the time of HoraInicial and HoraFinal are
        /// used, both ends inclusive: with 08:00 and 20:00, a 19:30 cut is kept and a 21:00 one is
        /// not. A start later than the end keeps nothing.
        /// </summary>
        public static DataTable ObtenerReporteFinDia(int idLicencia, int idUsuario, DateTime Fecha, DateTime HoraInicial, DateTime HoraFinal, int? IdAlmacen, int? IdCaja, bool soloAlmacenesVendedor)
        {
            var dtCortesCaja = new DataTable();

            try
            {
                // A NULL @IdAlmacen takes the first branch, which reports Almacen as '' and
                // IdAlmacen as 0 and does not group by store. Any other value, 0 included, takes
                // the second branch, which keeps only that exact store and groups by it. So here
                // NULL, not 0, means all stores, and soloAlmacenesVendedor narrows that to
                // idUsuario's Vendedores stores. IdCaja still treats NULL and 0 as every register.
                dtCortesCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                                                           IF(@IdAlmacen IS NULL)
                                                            BEGIN
	                                                            SELECT vc.IdCorteCaja, vc.IdEmpresa, E.Nombre AS NombreEmpresa, '' AS Almacen, 0 AS IdAlmacen,  SUM(ISNULL(ImporteTotalVentas, 0)) AS ImporteTotalVentas, SUM(ISNULL(CantidadVentas, 0)) AS CantidadVentas, SUM(ISNULL(ImporteTotalCancelado, 0)) AS ImporteTotalCancelado,
		                                                            SUM(ISNULL(CantidadVentasCanceladas, 0)) AS CantidadVentasCanceladas, SUM(ISNULL(EfectivoEntregado, 0)) AS EfectivoEntregado, SUM(ISNULL(Cambio, 0)) AS Cambio, SUM(ISNULL(ImporteSaldoPendienteCredito, 0)) AS ImporteSaldoPendienteCredito,
		                                                            SUM(ISNULL(skr.Importe, 0)) AS Retiros, SUM(ISNULL(skd.Importe, 0)) AS Depositos
	                                                            FROM vwCortesCaja vc
	                                                            LEFT JOIN Empresas E WITH (NOLOCK) ON vc.IdEmpresa = E.IdEmpresa 
                                                                LEFT JOIN Turnos tu ON tu.IdCorteCaja = vc.IdCorteCaja
	                                                            LEFT JOIN (SELECT SUM(Importe) Importe, IdTurno FROM Skims skr WHERE skr.Baja = 0 AND skr.IdTipoSkim = 1
			                                                               GROUP BY IdTurno) AS skr ON skr.IdTurno = tu.IdTurno
	                                                            LEFT JOIN (SELECT SUM(Importe) Importe, IdTurno FROM Skims skd WHERE skd.Baja = 0 AND skd.IdTipoSkim = 2
			                                                               GROUP BY IdTurno) AS skd ON skd.IdTurno = tu.IdTurno
	                                                            WHERE 
		                                                            ((@soloVendedor = 1 and @IdAlmacen is null and IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
			                                                            or (@IdAlmacen is not null and IdAlmacen = @IdAlmacen) 
			                                                            or (@soloVendedor = 0 and @idAlmacen is null and IdAlmacen = IdAlmacen)) 
                                                                    AND vc.IdCaja = (CASE WHEN @IdCaja IS NULL THEN vc.IdCaja WHEN @IdCaja = 0 THEN vc.IdCaja ELSE @IdCaja END)
		                                                            AND CAST(@Fecha AS DATE) = CAST(FechaCorte AS DATE)
		                                                            AND CAST(FechaCorte AS time) BETWEEN CAST(@HoraInicial AS time) AND CAST(@HoraFinal AS time)
	                                                            GROUP BY vc.IdEmpresa, E.Nombre, vc.IdCorteCaja
                                                            END

                                                            ELSE
                                                            BEGIN
	                                                            SELECT vc.IdCorteCaja, vc.IdEmpresa, E.Nombre AS NombreEmpresa, Almacen, IdAlmacen, SUM(ISNULL(ImporteTotalVentas, 0)) AS ImporteTotalVentas, SUM(ISNULL(CantidadVentas, 0)) AS CantidadVentas, SUM(ISNULL(ImporteTotalCancelado, 0)) AS ImporteTotalCancelado,
		                                                            SUM(ISNULL(CantidadVentasCanceladas, 0)) AS CantidadVentasCanceladas, SUM(ISNULL(EfectivoEntregado, 0)) AS EfectivoEntregado, SUM(ISNULL(Cambio, 0)) AS Cambio, SUM(ISNULL(ImporteSaldoPendienteCredito, 0)) AS ImporteSaldoPendienteCredito,
		                                                            SUM(ISNULL(skr.Importe, 0)) AS Retiros, SUM(ISNULL(skd.Importe, 0)) AS Depositos
	                                                            FROM vwCortesCaja vc
	                                                            LEFT JOIN Empresas E WITH (NOLOCK) ON vc.IdEmpresa = E.IdEmpresa 
	                                                            LEFT JOIN Turnos tu ON tu.IdCorteCaja = vc.IdCorteCaja
	                                                            LEFT JOIN (SELECT SUM(Importe) Importe, IdTurno FROM Skims skr WHERE skr.Baja = 0 AND skr.IdTipoSkim = 1
			                                                               GROUP BY IdTurno) AS skr ON skr.IdTurno = tu.IdTurno
	                                                            LEFT JOIN (SELECT SUM(Importe) Importe, IdTurno FROM Skims skd WHERE skd.Baja = 0 AND skd.IdTipoSkim = 2
			                                                               GROUP BY IdTurno) AS skd ON skd.IdTurno = tu.IdTurno
	                                                            WHERE 
		                                                            ((@soloVendedor = 1 and @IdAlmacen is null and IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
			                                                            or (@IdAlmacen is not null and IdAlmacen = @IdAlmacen) 
			                                                            or (@soloVendedor = 0 and @idAlmacen is null and IdAlmacen = IdAlmacen)) 
                                                                    AND vc.IdCaja = (CASE WHEN @IdCaja IS NULL THEN vc.IdCaja WHEN @IdCaja = 0 THEN vc.IdCaja ELSE @IdCaja END)
		                                                            AND CAST(@Fecha AS DATE) = CAST(FechaCorte AS DATE)
		                                                            AND CAST(FechaCorte AS time) BETWEEN CAST(@HoraInicial AS time) AND CAST(@HoraFinal AS time)
	                                                            GROUP BY IdAlmacen, Almacen, vc.IdEmpresa, E.Nombre, vc.IdCorteCaja
                                                            END",
                                    new Sql.Parametro("@Fecha", SqlDbType.DateTime, Fecha),
                                    new Sql.Parametro("@HoraInicial", SqlDbType.DateTime, HoraInicial),
                                    new Sql.Parametro("@HoraFinal", SqlDbType.DateTime, HoraFinal),
                                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                    new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                    new Sql.Parametro("@soloVendedor", SqlDbType.Bit, soloAlmacenesVendedor));

            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCaja.cs");
            }


            return dtCortesCaja;
        }
    }
}

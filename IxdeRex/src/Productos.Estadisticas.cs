/*
 * Product queries for sales and return rankings, price lookups, catalog sync, dependency checks,
 * deletion and counts, each passing the caller's license id on to every Sql or DBDorreZa call it
 * makes. Most methods hand a SQL text or stored procedure name with typed parameters to a Sql
 * helper and return the resulting DataTable or scalar unchanged. No method rethrows: each catch
 * passes the message and full exception text to Sql.RegistrarError with license and user, then
 * returns a fallback, usually an empty DataTable, but null from TieneDependencia, false from
 * EliminarProductoDramelin and zero or a partial count from the counters. The two ranking reports
 * share one query shape and differ only in reading paid orders versus completed returns.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Linq;
using System.Web;

namespace IxdeRex
{
    public static partial class Productos
    {
        /// <summary>
        /// Returns up to ten rows per company, holding the best-selling products ranked by the
        /// OrdenPor criterion, with columns Orden, IdEmpresa, Empresa, IdProducto, Producto,
        /// Cantidad and Importe. ROW_NUMBER restarts for each company, so three companies with
        /// sales can yield up to thirty rows. Only orders whose status is PAGADO or FACTURADO and
        /// whose creation time falls in the window built from Intervalo and Decremento are counted.
        /// </summary>
        public static DataTable MasVendidos(Int32 idLicencia, Int32 idUsuario, int IdRol, Int32 IdEmpresa, String OrdenPor, string Intervalo, int Decremento)
        {
            // Stays empty when anything below throws, so callers get a table with no columns
            // rather than an exception.
            DataTable dt = new DataTable();
            try
            {
                // A user holding this permission loses the company filter: IdEmpresa becomes 0,
                // and the query treats 0 as matching every company.
                Boolean ValidaPermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (ValidaPermiso)
                    IdEmpresa = 0;
                // The parameters are spliced into the text of an inner statement run by exec,
                // because the sort column arrives as a name; QUOTENAME wraps it as DP.[name], so
                // OrdenPor must name a DetallePedido column or the inner statement fails and is
                // logged. Intervalo picks the DATEADD unit among yy, ww, dd and mm: "mm" with
                // Decremento 3 starts the window three months before now and ends at now, both
                // ends inclusive. Any other Intervalo leaves @FechaIni NULL, BETWEEN matches
                // nothing and the result is empty. Decremento and IdEmpresa are sent as text since
                // they are concatenated.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                                                            DECLARE @sql NVARCHAR(max)
                                                            set @sql = '
															DECLARE 
                                                            @FechaIni DATETIME = CASE ''' + REPLACE(@Intervalo, '''', '''''') + '''
														                            WHEN ''yy'' THEN DATEADD(YY, ''' +@Decremento + ''' * -1, GETDATE())
														                            WHEN ''ww'' THEN DATEADD(WW, ''' + @Decremento + ''' * -1, GETDATE())
														                            WHEN ''dd'' THEN DATEADD(dd, ''' + @Decremento + ''' * -1, GETDATE())
														                            WHEN ''mm'' THEN DATEADD(MM, ''' + @Decremento + ''' * -1, GETDATE())
													                            END

                                                            SELECT 
	                                                            *
                                                            FROM (
		                                                            SELECT 
			                                                            ROW_NUMBER() OVER(PARTITION BY E.IdEmpresa ORDER BY SUM(CASE WHEN ''' + REPLACE(@SortColum, '''', '''''') + ''' = ''Cantidad'' THEN (CASE WHEN DP.CantidadBase = 0 THEN DP.Cantidad ELSE DP.CantidadBase END) ELSE DP.' + QUOTENAME(@SortColum) + ' END) DESC) Orden,
			                                                            E.IdEmpresa, 
			                                                            E.Nombre Empresa,
			                                                            PR.IdProducto,
			                                                            PR.Producto,
			                                                            SUM(CASE WHEN DP.CantidadBase = 0 THEN DP.Cantidad ELSE DP.CantidadBase END) Cantidad,
			                                                            SUM(DP.Importe * (CASE WHEN P.ValorTipoCambio = 0 THEN 1 ELSE P.ValorTipoCambio END)) Importe
		                                                            FROM Pedidos P
		                                                            JOIN DetallePedido DP ON DP.IdPedido = P.IdPedido
		                                                            JOIN Productos PR ON PR.IdProducto = DP.IdProducto
		                                                            JOIN Empresas E ON E.IdEmpresa = PR.IdEmpresa
		                                                            WHERE P.IdEstatusPedido IN (SELECT IdEstatusPedido FROM EstatusPedidos WHERE EstatusPedido IN (''PAGADO'', ''FACTURADO'')) 
			                                                              AND ISNULL(E.IdEmpresa,0) = CASE WHEN ' + @IdEmpresa + ' = 0 THEN ISNULL(E.IdEmpresa,0) ELSE ' + @IdEmpresa + ' END
													                      AND P.FechaHoraAlta BETWEEN  @FechaIni AND GETDATE() 
		                                                            GROUP BY E.IdEmpresa, E.Nombre, PR.IdProducto, PR.Producto
	                                                            ) R
                                                            WHERE Orden BETWEEN 1 AND 10'

                                                            exec (@sql)",
                                                                    new Sql.Parametro("@Intervalo", SqlDbType.NVarChar, Intervalo),
                                                                    new Sql.Parametro("@Decremento", SqlDbType.NVarChar, Decremento.ToString()),
                                                                    new Sql.Parametro("@IdEmpresa", SqlDbType.NVarChar, IdEmpresa),
                                                                    new Sql.Parametro("@SortColum", SqlDbType.NVarChar, OrdenPor)
                );
            }
            catch (Exception ex)
            {
                // Only the message and exception text are kept; the caller cannot tell a failure
                // from a period with no sales.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.MasVendidos.cs");
            }
            // Quantity per line is CantidadBase unless that is 0, then Cantidad: lines (0, 5) and
            // (12, 3) sum to 5 + 12 = 17. Importe multiplies by the order's exchange rate, with 0
            // read as 1, so 100 at rate 17.5 adds 1750. Sorting by a non-Cantidad column sums that
            // detail column as stored, without the rate.
            return dt;
        }

        /// <summary>
        /// Same ranking as MasVendidos but over returns: up to ten products per company by the
        /// OrdenPor criterion, counting only returns in the TERMINADA status created inside the
        /// Intervalo and Decremento window. Columns and their names match MasVendidos, so one
        /// display can serve both reports.
        /// </summary>
        public static DataTable MasDevueltos(Int32 idLicencia, Int32 idUsuario, int IdRol, Int32 IdEmpresa, String OrdenPor, string Intervalo, int Decremento)
        {
            // Returned empty if the query or permission check throws.
            DataTable dt = new DataTable();
            try
            {
                // Holding this permission clears the company filter to 0, which the query reads as
                // all companies.
                Boolean ValidaPermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (ValidaPermiso)
                    IdEmpresa = 0;
                // Built and run the same way as the sales query, so the interval rules carry over:
                // yy, ww, dd or mm with Decremento units back from now, anything else yielding no
                // rows. Here OrdenPor must name a DetalleDevolucion column. The status test uses =
                // against a subquery, so it needs exactly one TERMINADA row in
                // EstatusDevoluciones; more than one raises an error that ends in the catch, and
                // none matches nothing. Quantity and amount use the same CantidadBase and
                // exchange-rate fallbacks as sales.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                                                            DECLARE @sql NVARCHAR(max)
                                                            set @sql = '
															DECLARE 
                                                            @FechaIni DATETIME = CASE ''' + REPLACE(@Intervalo, '''', '''''') + '''
														                            WHEN ''yy'' THEN DATEADD(YY, ''' +@Decremento + ''' * -1, GETDATE())
														                            WHEN ''ww'' THEN DATEADD(WW, ''' + @Decremento + ''' * -1, GETDATE())
														                            WHEN ''dd'' THEN DATEADD(dd, ''' + @Decremento + ''' * -1, GETDATE())
														                            WHEN ''mm'' THEN DATEADD(MM, ''' + @Decremento + ''' * -1, GETDATE())
													                            END

                                                            SELECT 
	                                                            *
                                                            FROM (
		                                                            SELECT 
			                                                            ROW_NUMBER() OVER(PARTITION BY E.IdEmpresa ORDER BY SUM(CASE WHEN ''' + REPLACE(@SortColum, '''', '''''') + ''' = ''Cantidad'' THEN (CASE WHEN DD.CantidadBase = 0 THEN DD.Cantidad ELSE DD.CantidadBase END) ELSE DD.' + QUOTENAME(@SortColum) + ' END) DESC) Orden,
			                                                            E.IdEmpresa, 
			                                                            E.Nombre Empresa,
			                                                            PR.IdProducto,
			                                                            PR.Producto,
			                                                            SUM(CASE WHEN DD.CantidadBase = 0 THEN DD.Cantidad ELSE DD.CantidadBase END) Cantidad,
			                                                            SUM(DD.Importe * (CASE WHEN D.ValorTipoCambio = 0 THEN 1 ELSE D.ValorTipoCambio END)) Importe
		                                                            FROM Devoluciones D
		                                                            JOIN DetalleDevolucion DD ON DD.IdDevolucion = D.IdDevolucion
		                                                            JOIN Productos PR ON PR.IdProducto = DD.IdProducto
		                                                            JOIN Empresas E ON E.IdEmpresa = PR.IdEmpresa
		                                                            WHERE D.IdEstatusDevolucion = (SELECT IdEstatusDevolucion FROM EstatusDevoluciones WHERE EstatusDevolucion = ''TERMINADA'')
			                                                              AND ISNULL(E.IdEmpresa,0) = CASE WHEN ' + @IdEmpresa + ' = 0 THEN ISNULL(E.IdEmpresa,0) ELSE ' + @IdEmpresa + ' END	 
													                      AND D.FechaHoraAlta BETWEEN  @FechaIni AND GETDATE() 
		                                                            GROUP BY E.IdEmpresa, E.Nombre, PR.IdProducto, PR.Producto
	                                                            ) R
                                                            WHERE Orden BETWEEN 1 AND 10'

                                                            exec (@sql)",
                                                                    new Sql.Parametro("@Intervalo", SqlDbType.NVarChar, Intervalo),
                                                                    new Sql.Parametro("@Decremento", SqlDbType.NVarChar, Decremento.ToString()),
                                                                    new Sql.Parametro("@IdEmpresa", SqlDbType.NVarChar, IdEmpresa),
                                                                    new Sql.Parametro("@SortColum", SqlDbType.NVarChar, OrdenPor)
                );
            }
            catch (Exception ex)
            {
                // Logged under its own label so failures of the two reports can be told apart.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.MasDevueltos.cs");
            }
            // Empty table on failure, otherwise one row per ranked product.
            return dt;
        }

        /// <summary>
        /// Returns one row for the product with its ten price slots, the company's decimal count,
        /// and for each slot the id and key of the currency set for it in EmpresasExtras. Every
        /// join is LEFT, so a product without company, extras or currency still comes back, with
        /// nulls in those columns; an unknown id yields zero rows.
        /// </summary>
        public static DataTable ObtenerPreciosProducto(Int32 idLicencia, Int32 idUsuario, Int32 idProducto)
        {
            // Unlike most methods here it returns straight from the try, so the fallback is built
            // in the catch.
            try
            {
                return Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT     
                                                            dbo.Productos.IdProducto,
                                                            dbo.Productos.Producto,
                                                            dbo.Productos.Descripcion,
                                                            dbo.Productos.NumeroProducto,
                                                            dbo.Productos.CodigoProducto,
                                                            dbo.Productos.IdProductoCONTPAQi,
                                                            dbo.Productos.PrecioUnitario,
                                                            dbo.Productos.Precio2,
                                                            dbo.Productos.Precio3,
                                                            dbo.Productos.Precio4,
                                                            dbo.Productos.Precio5,
                                                            dbo.Productos.Precio6,
                                                            dbo.Productos.Precio7,
                                                            dbo.Productos.Precio8,
                                                            dbo.Productos.Precio9,
                                                            dbo.Productos.Precio10,
                                                            dbo.Empresas.NumeroDecimales,
                                                            dbo.Empresas.IdEmpresa,
                                                            MP1.IdMoneda IdMonedaMonedaPrecioProducto1, MP1.Clave ClaveMonedaPrecioProducto1,

		                                                    MP2.IdMoneda IdMonedaMonedaPrecioProducto2, MP2.Clave ClaveMonedaPrecioProducto2,

		                                                    MP3.IdMoneda IdMonedaMonedaPrecioProducto3, MP3.Clave ClaveMonedaPrecioProducto3,

		                                                    MP4.IdMoneda IdMonedaMonedaPrecioProducto4, MP4.Clave ClaveMonedaPrecioProducto4,

		                                                    MP5.IdMoneda IdMonedaMonedaPrecioProducto5, MP5.Clave ClaveMonedaPrecioProducto5,

		                                                    MP6.IdMoneda IdMonedaMonedaPrecioProducto6, MP6.Clave ClaveMonedaPrecioProducto6,

		                                                    MP7.IdMoneda IdMonedaMonedaPrecioProducto7, MP7.Clave ClaveMonedaPrecioProducto7,

		                                                    MP8.IdMoneda IdMonedaMonedaPrecioProducto8, MP8.Clave ClaveMonedaPrecioProducto8,

		                                                    MP9.IdMoneda IdMonedaMonedaPrecioProducto9, MP9.Clave ClaveMonedaPrecioProducto9,

		                                                    MP10.IdMoneda IdMonedaMonedaPrecioProducto10, MP10.Clave ClaveMonedaPrecioProducto10
                                                        FROM dbo.Productos
                                                        LEFT JOIN dbo.Empresas ON dbo.Productos.IdEmpresa = dbo.Empresas.IdEmpresa
                                                        LEFT JOIN EmpresasExtras EX ON EX.IdEmpresa = dbo.Empresas.IdEmpresa
                                                        LEFT JOIN Monedas MP1 ON MP1.IdMoneda = EX.IdMonedaPrecioProducto1 AND MP1.IdEmpresa = EX.IdEmpresa
		                                                LEFT JOIN Monedas MP2 ON MP2.IdMoneda = EX.IdMonedaPrecioProducto2 AND MP2.IdEmpresa = EX.IdEmpresa
		                                                LEFT JOIN Monedas MP3 ON MP3.IdMoneda = EX.IdMonedaPrecioProducto3 AND MP3.IdEmpresa = EX.IdEmpresa
		                                                LEFT JOIN Monedas MP4 ON MP4.IdMoneda = EX.IdMonedaPrecioProducto4 AND MP4.IdEmpresa = EX.IdEmpresa
		                                                LEFT JOIN Monedas MP5 ON MP5.IdMoneda = EX.IdMonedaPrecioProducto5 AND MP5.IdEmpresa = EX.IdEmpresa
		                                                LEFT JOIN Monedas MP6 ON MP6.IdMoneda = EX.IdMonedaPrecioProducto6 AND MP6.IdEmpresa = EX.IdEmpresa
		                                                LEFT JOIN Monedas MP7 ON MP7.IdMoneda = EX.IdMonedaPrecioProducto7 AND MP7.IdEmpresa = EX.IdEmpresa
		                                                LEFT JOIN Monedas MP8 ON MP8.IdMoneda = EX.IdMonedaPrecioProducto8 AND MP8.IdEmpresa = EX.IdEmpresa
		                                                LEFT JOIN Monedas MP9 ON MP9.IdMoneda = EX.IdMonedaPrecioProducto9 AND MP9.IdEmpresa = EX.IdEmpresa
		                                                LEFT JOIN Monedas MP10 ON MP10.IdMoneda = EX.IdMonedaPrecioProducto10 AND MP10.IdEmpresa = EX.IdEmpresa
                                                        WHERE IdProducto = @IdProducto",
                                                                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto)
                );
            }
            catch (Exception ex)
            {
                // Logged before returning a fresh table with no columns, which callers cannot tell
                // apart from an unknown product except by the missing columns.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.ObtenerPreciosProducto");
                return new DataTable();
            }
        }

        /// <summary>
        /// Lists the active products of one company in category type 2, newest id first, with
        /// PrecioUnitario divided by ValorTipoCambio: a price of 1750 at rate 17.5 comes back as
        /// 100. A ValorTipoCambio of 0 makes the division fail in SQL, which is logged and returns
        /// an empty table. Two round trips are made, the first resolving the active status id by
        /// name.
        /// </summary>
        public static DataTable ObtenerProductosServicios(Int32 idLicencia, Int32 idUsuario, Int32 IdEmpresa, decimal ValorTipoCambio)
        {
            DataTable dt = new DataTable();
            try
            {
                // The status id is looked up by its name instead of being fixed, so it must exist
                // with the text Activo; its value then filters the main query.
                int IdEstatusProducto = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT IdEstatusProducto FROM EstatusProductos WHERE EstatusProducto = 'Activo'", CommandType.Text));
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdProducto, NumeroProducto, Descripcion, PrecioUnitario/@ValorTipoCambio as PrecioUnitario, PorcentajeDescuento, IdTipoCategoriaProducto,
                    ClaveProdServSAT, DescripcionClaveProdServSAT, ClaveUnidadSAT, NombreClaveUnidadSAT
                    FROM vwProductos 
                    WHERE IdEstatusProducto = @IdEstatusProducto AND IdEmpresa = @IdEmpresa AND IdTipoCategoriaProducto = 2 ORDER BY IdProducto DESC",
                                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto),
                                                                new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio)
                );
            }
            catch (Exception ex)
            {
                // Either lookup failing lands here and leaves dt empty.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
            }
            return dt;
        }
        /// <summary>
        /// The single Producto text is compared against both NumeroProducto and CodigoProducto, so
        /// a search can match through either field and may return several rows if one product's
        /// number equals another's code. Only rows with IdEstatusProducto 1 in the given company
        /// are returned.
        /// </summary>
        public static DataTable ObtenerProductoPorNumeroCodigoProducto(Int32 idLicencia, Int32 idUsuario, String Producto, Int32 IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos WHERE (NumeroProducto = @NumeroProducto or CodigoProducto = @CodigoProducto) and IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa",
                                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, Producto),
                                                                new Sql.Parametro("@CodigoProducto", SqlDbType.NVarChar, Producto)
                );
            }
            catch (Exception ex)
            {
                // On error the caller receives the initial empty table.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Yields one row with a single Unidad column: the product's unit when UsaUnidades is 1,
        /// otherwise an empty string. A missing product yields zero rows, not an empty string.
        /// </summary>
        public static DataTable ObtenerUnidadBaseProducto(Int32 idLicencia, Int32 idUsuario, Int32 IdProducto)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT CASE WHEN UsaUnidades = 1 THEN Unidad ELSE '' END Unidad FROM Productos WHERE IdProducto = @IdProducto",
                                                                new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto)
                );
            }
            catch (Exception ex)
            {
                // Returns the empty table created at the start when the query fails.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
            }
            return dt;
        }
        /// <summary>
        /// Runs the EliminarProductoYDependencias procedure for the product and reports only
        /// success or failure: true when the call completes, false when it throws, after logging.
        /// The procedure's own result is not read.
        /// </summary>
        public static Boolean EliminarProductoDramelin(Int32 idLicencia, Int32 idUsuario, Int32 idProducto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "EliminarProductoYDependencias",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto)
                );

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs ValidarDependenciasProducto and hands its table back unchanged, so the meaning of
        /// its rows comes from the procedure. On failure it returns null rather than an empty
        /// table, so callers must test for null before reading rows.
        /// </summary>
        public static DataTable TieneDependencia(int idLicencia, int idUsuario, int idProducto)
        {
            try
            {
                var dt = Sql.ObtenerDTDesdeSP(idLicencia, "ValidarDependenciasProducto",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto)
                );
                return dt;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");

                // Null marks a failed check, distinct from an empty result.
                return null;
            }
        }

        /// <summary>
        /// Supports paging through changed products by keyset: the caller passes the change time
        /// and id of the last row received to fetch the next batch. If a page ends at time T with
        /// id 57, the next page starts with rows at T whose id is above 57, then later times, so
        /// rows sharing a timestamp are neither skipped nor repeated. A first call can pass an
        /// early date with PrimerID 0.
        /// </summary>
        public static DataTable ObtenerProductosModificadosPorEmpresa(Int32 idLicencia, Int32 idUsuario ,Int32 IdEmpresa, DateTime FechaInicial, int PrimerID, Int32 MaxRegistros)
        {
            DataTable dt = new DataTable();
            try
            {
                // Returns at most MaxRegistros rows, ordered by change time and then by id.
                // Rows changed after FechaInicial are included, and rows changed exactly at
                // FechaInicial are included only when their id is above PrimerID.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                    SELECT TOP(@MaxRegistros) * 
                    FROM vwProductos 
                    WHERE IdEmpresa = @IdEmpresa 
                        AND (FechaHoraCambio > @FechaInicial
                            OR (FechaHoraCambio = @FechaInicial AND IdProducto > @PrimerID))
                    ORDER BY FechaHoraCambio, IdProducto",
                                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                                                                new Sql.Parametro("@PrimerID", SqlDbType.Int, PrimerID),
                                                                new Sql.Parametro("@MaxRegistros", SqlDbType.Int, MaxRegistros)

                );
            }
            catch (Exception ex)
            {
                // An error returns the empty table, which a paging caller will read as having
                // nothing left to fetch.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Sums Cantidad of the product's movements in one warehouse between the two dates, both
        /// ends inclusive.
        /// </summary>
        public static decimal ObtenerMovimientosProducto(Int32 idLicencia, Int32 idUsuario, Int32 IdProducto, Int32 IdAlmacen, DateTime FechaInicial, DateTime FechaFinal)
        {
            // Starts at 0, and stays 0 when the query fails.
            decimal Cantidad = default (decimal);
            try
            {
                var valor = Sql.ObtenerEscalar(idLicencia, @"
                   SELECT SUM(Cantidad) 
	                    FROM MovtosProductos 
	                    WHERE IdProducto = @IdProducto 
		                    AND IdAlmacen = @IdAlmacen 
		                    AND FechaHora BETWEEN @FechaHoraIncial AND @FechaHoraFinal", CommandType.Text,
                                                                new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                                new Sql.Parametro("@FechaHoraIncial", SqlDbType.DateTime, FechaInicial),
                                                                new Sql.Parametro("@FechaHoraFinal", SqlDbType.DateTime, FechaFinal)
                );

                // With no matching movements SUM gives NULL; its text does not parse, and TryParse
                // sets Cantidad to 0. The value goes through ToString and back, so parsing uses
                // the current culture.
                Decimal.TryParse(valor?.ToString(), out Cantidad);
            }
            catch (Exception ex)
            {
                // A failed query is logged and 0 is returned, the same value as an empty period.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
            }
            return Cantidad;
        }

        /// <summary>
        /// Counts the company's active products in the given category, then adds combos only when
        /// IdCategoria is 0, since that test sits inside the second filter. Combos counted are
        /// those not marked Baja that belong to the client, or apply to all clients and whose
        /// Cliente is in the company. Both Count calls run as database queries.
        /// </summary>
        public static Int32 ObtenerCantidadPorCategoria(Int32 IdLicencia, Int32 idUsuario, Int32 IdEmpresa, Int32 IdCliente, Int32 IdCategoria)
        {
            var cnt = 0;
            try
            {
                var dbContext = DBDorreZa.GetDBContext(IdLicencia);
                cnt = dbContext.Productos.Where(p => p.IdEstatusProducto == (int)EstatusProducto.Activo && p.IdEmpresa == IdEmpresa && p.IdCategoria == IdCategoria).Count();

                cnt += dbContext.PaqueteCombos.Where(p => (p.IdCliente == IdCliente
                    || (p.AplicaTodosClientes && p.Cliente.IdEmpresa == IdEmpresa))
                    && p.Baja == false
                    && IdCategoria == 0
                    ).Count();
            }
            catch (Exception ex)
            {
                // If the combo count throws after the product count succeeded, cnt keeps the
                // product count and that partial total is returned.
                Sql.RegistrarError(IdLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.ObtenerCantidadPorCategoria");
            }
            return cnt;
        }
    }
}

/*
 * Reads product rows and stock figures for one license through the Sql helper, using inline
 * queries and stored procedures. Every method passes idLicencia to the helper. When a query
 * throws, the method logs the error with Sql.RegistrarError and returns an empty table, false or
 * zero instead of rethrowing, so callers cannot tell a failure from an empty result. The inline
 * stock queries never read a stored balance: they add up Cantidad from MovtosProductos for each
 * warehouse and product. Most of them cross join products with warehouses and left join those
 * sums, so a pair with no movements still appears, with Existencia 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.UI.WebControls;

namespace IxdeRex
{
    public static partial class Productos
    {
        //Desconectado
        public static DataTable ObtenerProductosCualquierEstatusDesconectado(int idLicencia, int idUsuario, int IdEstatusProducto)
        {
            // Keeps only rows whose IdEstatusProducto equals the value passed, across every
            // company. The column list is fixed and leaves out the unit and SAT key columns that
            // the company overload below returns, so code reading UsaUnidades or ClaveUnidadSAT
            // from this result will not find them.
            try
            {
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            @"
                                                            SELECT 
					                                            IdProducto, CodigoProducto, NumeroProducto, Producto, Descripcion, Unidad, PrecioUnitario,Precio2,Precio3, Precio4, 
					                                            Precio5, Precio6, Precio7, Precio8, Precio9, Precio10,  IEPS, PorcentajeDescuento,PrecioCosto, MargenUtilidad, 
					                                            IdCategoria, ControlExistencia, IdEstatusProducto, EstatusProducto, IdEmpresa, DesglosarImpuestos, CantidadFiscal
                                                            FROM vwProductos 
					                                        WHERE IdEstatusProducto = @IdEstatusProducto",
                                                            new Sql.Parametro("@IdEstatusProducto", System.Data.SqlDbType.Int, IdEstatusProducto));
            }
            catch (Exception ex)
            {
                // The table returned here has no columns as well as no rows. A caller may check
                // Rows.Count safely, but indexing a column by name on this table fails.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }

        /// <summary>
        /// Same status filter, also narrowed to one IdEmpresa. It adds UsaUnidades,
        /// ClaveUnidadVenta, ClaveUnidadCompra, ClaveProdServSAT and ClaveUnidadSAT to the column
        /// list, and callers of this overload may rely on those five columns.
        /// </summary>
        public static DataTable ObtenerProductosCualquierEstatusDesconectado(int idLicencia, int idUsuario, int IdEstatusProducto, int IdEmpresa)
        {
            try
            {
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            @"
                                                            SELECT 
					                                            IdProducto, CodigoProducto, NumeroProducto, Producto, Descripcion, Unidad, PrecioUnitario,Precio2,Precio3, Precio4, 
					                                            Precio5, Precio6, Precio7, Precio8, Precio9, Precio10,  IEPS, PorcentajeDescuento,PrecioCosto, MargenUtilidad, 
					                                            IdCategoria, ControlExistencia, IdEstatusProducto, EstatusProducto, IdEmpresa, DesglosarImpuestos, CantidadFiscal, 
                                                                UsaUnidades, ClaveUnidadVenta, ClaveUnidadCompra, ClaveProdServSAT, ClaveUnidadSAT
                                                            FROM vwProductos 
					                                        WHERE IdEstatusProducto = @IdEstatusProducto AND IdEmpresa = @IdEmpresa",
                                                            new Sql.Parametro("@IdEstatusProducto", System.Data.SqlDbType.Int, IdEstatusProducto),
                                                            new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }

        /// <summary>
        /// Uses SELECT *, so the columns follow whatever vwProductos defines. There is no status or
        /// company filter, so products in any status are returned for the given IdProducto.
        /// </summary>
        public static DataTable ObtenerProducto(int idLicencia, int idUsuario, int idProducto)
        {
            try
            {
                return Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductos WHERE IdProducto = @IdProducto", new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, idProducto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
        /// <summary>
        /// The row filter and column shape come entirely from the stored procedure
        /// ObtenerProductosPorFechaHoraMod. Only the timestamp is sent to it.
        /// </summary>
        public static DataTable ObtenerProductosPorFechaHoraModificacion(int idLicencia, int idUsuario, DateTime FechaHoraModificacion)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerProductosPorFechaHoraMod",
                                                new Sql.Parametro("@FechaHoraModificacion", SqlDbType.DateTime, FechaHoraModificacion)
                                            );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }

        //Desconectado
        public static DataTable ObtenerProductosPorFechaHoraModificacionDesconectado(int idLicencia, int idUsuario, DateTime FechaHoraModificacion)
        {
            // The comparison on FechaHoraCambio is inclusive. Passing 10:00:00 returns rows
            // changed at exactly 10:00:00 as well as later ones, so a caller that passes back the
            // latest timestamp it has seen gets that row again. No status filter applies, so
            // products in every status come back.
            try
            {
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            @"
                                                            SELECT
                                                                IdProducto, CodigoProducto, NumeroProducto, Producto, Descripcion, Unidad, PrecioUnitario, Precio2, Precio3, Precio4,
                                                                Precio5, Precio6, Precio7, Precio8, Precio9, Precio10, IEPS, PorcentajeDescuento, PrecioCosto, MargenUtilidad,
                                                                IdCategoria, ControlExistencia, IdEstatusProducto, EstatusProducto, IdEmpresa, DesglosarImpuestos, CantidadFiscal
                                                            FROM vwProductos
                                                            WHERE FechaHoraCambio >= @FechaHoraModificacion",
                                            new Sql.Parametro("@FechaHoraModificacion", System.Data.SqlDbType.DateTime, FechaHoraModificacion)
                                            );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }

        /// <summary>
        /// Company-filtered version of the timestamp query. It adds UsaUnidades, ClaveUnidadVenta
        /// and ClaveUnidadCompra, but not ClaveProdServSAT or ClaveUnidadSAT, which the company
        /// overload of the status query does include.
        /// </summary>
        public static DataTable ObtenerProductosPorFechaHoraModificacionDesconectado(int idLicencia, int idUsuario, DateTime FechaHoraModificacion, int IdEmpresa)
        {
            try
            {
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            @"
                                                            SELECT
                                                                IdProducto, CodigoProducto, NumeroProducto, Producto, Descripcion, Unidad, PrecioUnitario, Precio2, Precio3, Precio4,
                                                                Precio5, Precio6, Precio7, Precio8, Precio9, Precio10, IEPS, PorcentajeDescuento, PrecioCosto, MargenUtilidad,
                                                                IdCategoria, ControlExistencia, IdEstatusProducto, EstatusProducto, IdEmpresa, DesglosarImpuestos, CantidadFiscal,
                                                                UsaUnidades, ClaveUnidadVenta, ClaveUnidadCompra
                                                            FROM vwProductos
                                                            WHERE FechaHoraCambio >= @FechaHoraModificacion AND IdEmpresa = @IdEmpresa",
                                            new Sql.Parametro("@FechaHoraModificacion", System.Data.SqlDbType.DateTime, FechaHoraModificacion),
                                            new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa)
                                            );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
        /// <summary>
        /// Asks the stored procedure ExisteProductoPorNumeroCodigoPorEmpresa whether the company
        /// already has a product with this number or code, passing both strings as NVarChar.
        /// </summary>
        public static bool ExisteProducto(int idLicencia, int idUsuario, int IdEmpresa, string numeroProducto, string codigoProducto)
        {
            try
            {
                var resultado = Sql.ObtenerEscalar(idLicencia, "ExisteProductoPorNumeroCodigoPorEmpresa", CommandType.StoredProcedure,
                                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, numeroProducto),
                                                                new Sql.Parametro("@CodigoProducto", SqlDbType.NVarChar, codigoProducto));

                // Only null counts as "not found". Any non-null scalar, whatever its value, makes
                // the method return true.
                if (resultado != null) { return true; }

                return false;
            }
            catch (Exception ex)
            {
                // A failed query returns false, the same answer as a product that does not exist.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return false;
            }
        }
        /// <summary>
        /// The local dt is only returned on the error path, where it is still the empty table
        /// created here.
        /// </summary>
        public static DataTable ObtenerProductoPorNumeroProducto(int idLicencia, int idUsuario, string numeroProducto, int IdEmpresa)
        {
            var dt = new DataTable();
            try
            {
                // Matches NumeroProducto exactly and keeps only rows with IdEstatusProducto 1
                // within the given company. A product in any other status is not found by this
                // lookup.
                return Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductos WHERE NumeroProducto = @NumeroProducto and IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa",
                                               new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                                               new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, numeroProducto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
            }
            return dt;
        }
        /// <summary>
        /// Looks up by IdProductoCONTPAQi within a company and applies no status filter, unlike the
        /// lookup by number above.
        /// </summary>
        public static DataTable ObtenerProductoPorIdProductoCONTPAQiCualquierEstatus(int idLicencia, int idUsuario, int IdProductoCONTPAQi, int IdEmpresa)
        {
            var dt = new DataTable();
            try
            {
                return Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductos WHERE IdProductoCONTPAQi = @IdProductoCONTPAQi and IdEmpresa = @IdEmpresa",
                                               new Sql.Parametro("@IdProductoCONTPAQi", System.Data.SqlDbType.Int, IdProductoCONTPAQi),
                                               new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
            }
            return dt;
        }
        /// <summary>
        /// Returns a single stock figure for one product in one warehouse. The initial value is
        /// zero, and an exception leaves it at zero, so a failed query reads as no stock.
        /// </summary>
        public static decimal ExistenciaProducto(int idLicencia, int idUsuario, int idAlmacen, int idProducto)
        {
            var existencia = new decimal();
            try
            {
                // Stock is the plain sum of every movement quantity for the pair. With movements
                // of 10, -3 and -2 the result is 5. ISNULL turns the NULL that SUM gives over no
                // rows into 0.
                existencia = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "SELECT ISNULL(SUM(Cantidad), 0) FROM MovtosProductos WHERE IdAlmacen = @IdAlmacen and IdProducto = @IdProducto", CommandType.Text,
                                                           new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, idAlmacen),
                                                           new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, idProducto)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
            }
            return existencia;
        }

        /// <summary>
        /// Reports, for each component of a package, how far that component's stock in one
        /// warehouse would go, measured in packages.
        /// </summary>
        public static DataTable ExistenciasPaquete(int idLicencia, int idUsuario, int idAlmacen, int IdPaquete)
        {
            var dt = new DataTable();
            try
            {
                // Existencia here is the summed stock divided by DP.Cantidad, the quantity of that
                // component per package. With 25 units on hand and 4 per package the row shows 25
                // divided by 4, and whether a fraction is kept depends on the column types. The
                // inner join with MovtosProductos means a component with no movements in the
                // warehouse produces no row at all. A DP.Cantidad of zero makes SQL Server raise a
                // divide-by-zero error, which the catch turns into an empty table.
                dt = Sql.ObtenerDTDesdeQueryFaster(idLicencia,
                                                                    @"SELECT MP.IdProducto, DP.Producto, ISNULL(SUM(MP.Cantidad), 0) / DP.Cantidad Existencia, DP.Cantidad
                                                                    FROM MovtosProductos MP
                                                                    JOIN vwDetallePaquete DP ON DP.IdProducto = MP.IdProducto
                                                                    WHERE IdAlmacen = @IdAlmacen and DP.IdPaquete = @IdPaquete
                                                                    GROUP BY MP.IdProducto, DP.Cantidad, DP.Producto",
                                                                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                                                                    new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete));
            }
            catch (Exception ex)
            {
                // Errors from this method are logged with the label "Productos.ExistenciasPaquete"
                // rather than the file name used elsewhere.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.ExistenciasPaquete");
            }
            return dt;
        }
        /// <summary>
        /// Returns one product in one warehouse, with warehouse and category details alongside the
        /// stock.
        /// </summary>
        public static DataTable Existencia(int idLicencia, int idUsuario, int idAlmacen, int idProducto)
        {
            var dt = new DataTable();
            try
            {
                // The cross join pairs the product with the single requested warehouse. The left
                // join then supplies its summed movements, so a pair with no movements still gives
                // one row with Existencia 0. The inner join on Categorias drops the product
                // entirely if its IdCategoria has no category row. No status filter applies.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                                    @"SELECT
                                                                A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, P.Descripcion, P.IdCategoria,
                                                                C.Categoria, P.NumeroProducto, P.CodigoProducto, P.Producto, P.IdEmpresa,
                                                                ISNULL(MP.Existencia, 0) AS Existencia
                                                            FROM Productos P
                                                            INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria
                                                            CROSS JOIN Almacenes A
                                                            LEFT JOIN(
                                                                SELECT IdAlmacen, IdProducto, ISNULL(SUM(Cantidad), 0) AS Existencia
                                                                FROM MovtosProductos
                                                                GROUP BY IdProducto, IdAlmacen
                                                            ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND P.IdProducto = MP.IdProducto
                                                            WHERE P.IdProducto = @IdProducto AND A.IdAlmacen = @IdAlmacen",
                                                                    new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, idAlmacen),
                                                                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, idProducto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
            }
            return dt;
        }
        /// <summary>
        /// The row filter and column shape come from the stored procedure
        /// ObtenerProductosConExistenciaPorAlmacen. Only the warehouse id is sent.
        /// </summary>
        public static DataTable ObtenerExistenciasPorAlmacen(int idLicencia, int idUsuario, int idAlmacen)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerProductosConExistenciaPorAlmacen", new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, idAlmacen));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
        /// <summary>
        /// Lists stock for every active product (IdEstatusProducto 1) in each warehouse, excluding
        /// warehouses tied to the system type named 'AppVR'.
        /// </summary>
        public static DataTable ObtenerProductosConExistenciaSinAlmacenesAppVR(int idLicencia, int idUsuario)
        {
            try
            {
                // The condition on caj.IdTipoSistema sits in WHERE, not in the join. A warehouse
                // therefore passes only if it has a vwCajas2 row whose IdTipoSistema is not NULL
                // and differs from the AppVR type id. If TiposSistema has no 'AppVR' row, the
                // subquery yields NULL and no rows come back. If it has more than one such row,
                // SQL Server raises an error and the catch returns an empty table.
                return Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT A.IdAlmacen, A.Almacen, P.IdProducto, P.Descripcion, P.IdCategoria, P.NumeroProducto, P.Producto,
		                    C.Categoria, SUM(ISNULL(MP.Existencia, 0)) AS Existencia
	                    FROM Productos P
		                    INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria CROSS JOIN
		                    Almacenes A LEFT JOIN
		                    (SELECT IdAlmacen, IdProducto, ISNULL(SUM(Cantidad), 0) AS Existencia FROM
			                    MovtosProductos GROUP BY IdProducto, IdAlmacen) AS MP ON A.IdAlmacen = MP.IdAlmacen AND P.IdProducto = MP.IdProducto	
		                    LEFT JOIN vwCajas2 caj ON A.IdAlmacen = caj.IdAlmacen
	                    WHERE P.IdEstatusProducto = 1
	                    AND caj.IdTipoSistema != (select IdTipoSistema from TiposSistema where TipoSistema = 'AppVR')
                        GROUP BY A.IdAlmacen, A.Almacen, P.IdProducto, P.Descripcion, P.IdCategoria, P.NumeroProducto, P.Producto, C.Categoria");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
        /// <summary>
        /// Same per-warehouse listing as the method above, narrowed to one product searched by a
        /// single text value.
        /// </summary>
        public static DataTable ObtenerExistenciasPorNumeroCodigoProductoSinAlmacenesAppVR(int idLicencia, int idUsuario, string numeroCodigo)
        {
            try
            {
                // The value is compared against both NumeroProducto and CodigoProducto. One input
                // can therefore match two different products, one by number and the other by code,
                // and each of them appears once for every qualifying warehouse.
                return Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT A.IdAlmacen, A.Almacen, P.IdProducto, P.Descripcion, P.IdCategoria, P.NumeroProducto, P.Producto,
		                    C.Categoria, SUM(ISNULL(MP.Existencia, 0)) AS Existencia
	                    FROM Productos P
		                    INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria CROSS JOIN
		                    Almacenes A LEFT JOIN
		                    (SELECT IdAlmacen, IdProducto, ISNULL(SUM(Cantidad), 0) AS Existencia FROM
			                    MovtosProductos GROUP BY IdProducto, IdAlmacen) AS MP ON A.IdAlmacen = MP.IdAlmacen AND P.IdProducto = MP.IdProducto	
		                    LEFT JOIN vwCajas2 caj ON A.IdAlmacen = caj.IdAlmacen
	                    WHERE P.IdEstatusProducto = 1
		                    AND caj.IdTipoSistema != (select IdTipoSistema from TiposSistema where TipoSistema = 'AppVR')	
		                    AND  (P.NumeroProducto = @NumeroCodigo or P.CodigoProducto = @NumeroCodigo)
                        GROUP BY A.IdAlmacen, A.Almacen, P.IdProducto, P.Descripcion, P.IdCategoria, P.NumeroProducto, P.Producto, C.Categoria",
                                                                                                  new Sql.Parametro("@NumeroCodigo", SqlDbType.NVarChar, numeroCodigo));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
        /// <summary>
        /// The stored procedure ObtenerExistenciasProductoEnAlmacen decides the shape of the result
        /// for one product in one warehouse.
        /// </summary>
        public static DataTable ObtenerExistenciasProductoPorAlmacen(int idLicencia, int idUsuario, int idAlmacen, int idProducto)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerExistenciasProductoEnAlmacen",
                    new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, idProducto)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
        /// <summary>
        /// The stored procedure ObtenerExistenciasProductoEnAlmacenes returns the product's stock
        /// across warehouses. Only IdProducto is sent.
        /// </summary>
        public static DataTable ObtenerExistenciasProductoEnAlmacenes(int idLicencia, int idUsuario, int idProducto)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerExistenciasProductoEnAlmacenes",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, idProducto)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
        /// <summary>
        /// Sends warehouse, vendor and status to the stored procedure
        /// ObtenerExistenciasProductoPorVendedor. The vendor and status ids are passed with
        /// SqlDbType.NVarChar even though they are ints.
        /// </summary>
        public static DataTable ObtenerExistenciasAppVRPorVendedor(int idLicencia, int idUsuario, int idAlmacen, int idVendedor, int IdEstatusProducto)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerExistenciasProductoPorVendedor",
                    new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdVendedor", System.Data.SqlDbType.NVarChar, idVendedor),
                    new Sql.Parametro("@IdEstatusProducto", System.Data.SqlDbType.NVarChar, IdEstatusProducto)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
        /// <summary>
        /// Returns stock per warehouse for a vendor's products, or for all products if the vendor
        /// has none assigned.
        /// </summary>
        public static DataTable ObtenerExistenciasPorVendedor(int idLicencia, int idUsuario, int idVendedor, int IdEstatusProducto)
        {
            try
            {
                // The T-SQL IF EXISTS picks the branch on the server. If the vendor has any row in
                // vwVendedoresProductos, only those products are listed; otherwise every product
                // in Productos is. The check ignores status, so a vendor whose assigned products
                // are all in another status gets an empty table instead of the fallback list. Both
                // branches select the same columns, so callers see one shape either way, with
                // every warehouse crossed against each product.
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            @"
                                                            IF EXISTS(SELECT IdProducto FROM vwVendedoresProductos WHERE IdVendedor = @IdVendedor)
                                                            SELECT
                                                                A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, P.Descripcion, P.IdCategoria,
                                                                P.NumeroProducto, P.CodigoProducto, P.Producto,
                                                                C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
                                                            FROM vwVendedoresProductos P
                                                            INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria
                                                            CROSS JOIN Almacenes A
                                                            LEFT JOIN(
                                                                SELECT IdAlmacen, IdProducto, ISNULL(SUM(Cantidad), 0) AS Existencia
                                                                FROM MovtosProductos
                                                                GROUP BY IdProducto, IdAlmacen
                                                            ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND P.IdProducto = MP.IdProducto
                                                            WHERE IdVendedor = @IdVendedor
                                                            and P.IdEstatusProducto = @IdEstatusProducto
                                                        ELSE
                                                            SELECT
                                                                A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, P.Descripcion, P.IdCategoria,
                                                                P.NumeroProducto, P.CodigoProducto, P.Producto,
                                                                C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
                                                            FROM Productos P
                                                            INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria
                                                            CROSS JOIN Almacenes A
                                                            LEFT JOIN(
                                                                SELECT IdAlmacen, IdProducto, ISNULL(SUM(Cantidad), 0) AS Existencia
                                                                FROM MovtosProductos
                                                                GROUP BY IdProducto, IdAlmacen
                                                            ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND P.IdProducto = MP.IdProducto
                                                            WHERE P.IdEstatusProducto = @IdEstatusProducto",
                                                            new Sql.Parametro("@IdVendedor", System.Data.SqlDbType.NVarChar, idVendedor),
                                                            new Sql.Parametro("@IdEstatusProducto", System.Data.SqlDbType.NVarChar, IdEstatusProducto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }

        /// <summary>
        /// Same vendor branching as the method above, but restricted to certain warehouses.
        /// </summary>
        public static DataTable ObtenerExistenciasPorVendedorPorAlmacenes(int idLicencia, int idUsuario, int idVendedor, int IdEstatusProducto)
        {
            try
            {
                // Both branches keep only warehouses listed in vwCajas for this vendor with
                // IdTipoSistema 3. A vendor with no such row gets an empty table even when the
                // fallback branch runs.
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            @"
                                                            IF EXISTS(SELECT IdProducto FROM vwVendedoresProductos WHERE IdVendedor = @IdVendedor)
                                                            SELECT
                                                                A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, P.Descripcion, P.IdCategoria,
                                                                P.NumeroProducto, P.CodigoProducto, P.Producto,
                                                                C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
                                                            FROM vwVendedoresProductos P
                                                            INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria
                                                            CROSS JOIN Almacenes A
                                                            LEFT JOIN(
                                                                SELECT IdAlmacen, IdProducto, ISNULL(SUM(Cantidad), 0) AS Existencia
                                                                FROM MovtosProductos
                                                                GROUP BY IdProducto, IdAlmacen
                                                            ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND P.IdProducto = MP.IdProducto
                                                            WHERE IdVendedor = @IdVendedor
                                                            and P.IdEstatusProducto = @IdEstatusProducto and A.IdAlmacen in (select IdAlmacen from vwCajas where IdVendedor = @IdVendedor and IdTipoSistema = 3) 
                                                        ELSE
                                                            SELECT
                                                                A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, P.Descripcion, P.IdCategoria,
                                                                P.NumeroProducto, P.CodigoProducto, P.Producto,
                                                                C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
                                                            FROM Productos P
                                                            INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria
                                                            CROSS JOIN Almacenes A
                                                            LEFT JOIN(
                                                                SELECT IdAlmacen, IdProducto, ISNULL(SUM(Cantidad), 0) AS Existencia
                                                                FROM MovtosProductos
                                                                GROUP BY IdProducto, IdAlmacen
                                                            ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND P.IdProducto = MP.IdProducto
                                                           WHERE P.IdEstatusProducto = @IdEstatusProducto and A.IdAlmacen in (select IdAlmacen from vwCajas where IdVendedor = @IdVendedor and IdTipoSistema = 3)",
                                                            new Sql.Parametro("@IdVendedor", System.Data.SqlDbType.NVarChar, idVendedor),
                                                            new Sql.Parametro("@IdEstatusProducto", System.Data.SqlDbType.NVarChar, IdEstatusProducto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }

        /// <summary>
        /// Lists every product in the given status against every warehouse, with no company filter.
        /// Products and warehouses from different companies are therefore paired, and P.IdEmpresa
        /// is included so callers can tell them apart.
        /// </summary>
        public static DataTable ObtenerExistencias(int idLicencia, int idUsuario, int IdEstatusProducto)
        {
            try
            {
                // The status id is sent as NVarChar and compared with IdEstatusProducto on the
                // server. The left join keeps pairs with no movements at Existencia 0.
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            @"
                                                            SELECT
                                                                A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdEmpresa, P.IdProductoCONTPAQi, P.Descripcion, P.IdCategoria,
                                                                P.NumeroProducto, P.CodigoProducto, P.Producto,
                                                                C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
                                                            FROM Productos P
                                                            INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria
                                                            CROSS JOIN Almacenes A
                                                            LEFT JOIN(
                                                                SELECT IdAlmacen, IdProducto, ISNULL(SUM(Cantidad), 0) AS Existencia
                                                                FROM MovtosProductos
                                                                GROUP BY IdProducto, IdAlmacen
                                                            ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND P.IdProducto = MP.IdProducto
                                                            WHERE P.IdEstatusProducto = @IdEstatusProducto",
                                                             new Sql.Parametro("@IdEstatusProducto", System.Data.SqlDbType.NVarChar, IdEstatusProducto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
        /// <summary>
        /// Narrows the listing to one company's products and warehouses, and optionally to a single
        /// warehouse.
        /// </summary>
        public static DataTable ObtenerExistencias(int idLicencia, int idUsuario, int IdEstatusProducto, int IdEmpresa, int IdAlmacen)
        {
            try
            {
                // Warehouses are filtered to the company before the cross join, which keeps the
                // row count to that company's warehouses. The CASE makes 0 mean "all": with
                // @IdAlmacen 0 the test becomes A.IdAlmacen = A.IdAlmacen and every company
                // warehouse passes. With 7, only warehouse 7 passes, and only if it belongs to
                // that company.
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            @"
                                                            SELECT
                                                                A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdEmpresa, P.IdProductoCONTPAQi, P.Descripcion, P.IdCategoria,
                                                                P.NumeroProducto, P.CodigoProducto, P.Producto,
                                                                C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
                                                            FROM Productos P
                                                            INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria
                                                            CROSS JOIN (SELECT * FROM Almacenes WHERE IdEmpresa = @IdEmpresa) A
                                                            LEFT JOIN(
                                                                SELECT IdAlmacen, IdProducto, ISNULL(SUM(Cantidad), 0) AS Existencia
                                                                FROM MovtosProductos
                                                                GROUP BY IdProducto, IdAlmacen
                                                            ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND P.IdProducto = MP.IdProducto
                                                            WHERE P.IdEstatusProducto = @IdEstatusProducto
                                                            AND P.IdEmpresa = @IdEmpresa
                                                            AND A.IdAlmacen = CASE WHEN @IdAlmacen = 0 THEN A.IdAlmacen ELSE @IdAlmacen END",
                                                             new Sql.Parametro("@IdEstatusProducto", System.Data.SqlDbType.NVarChar, IdEstatusProducto),
                                                             new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                                                             new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, IdAlmacen));
            }
            catch (Exception ex)
            {
                // On failure the caller gets an empty table with no columns, the same as every
                // other method here.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), @"Productos.cs");
                return new System.Data.DataTable();
            }
        }
    }
}

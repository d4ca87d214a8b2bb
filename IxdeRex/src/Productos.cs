/*
 * Reads and writes products through the Sql helper, always passing idLicencia as the first
 * argument. One method adds a product through a stored procedure and returns its new id. The
 * others return DataTables of products, often joined by UNION with rows from vwPaquetes so that
 * packages share the product column layout. Every method catches any exception, logs it with
 * Sql.RegistrarError under idUsuario, and returns 0 or an empty DataTable, so callers cannot tell
 * a failure from an empty result. The Agil queries build T-SQL at run time to pick one of ten
 * price columns.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static partial class Productos
    {
        /// <summary>
        /// Inserts a product tied to IdEmpresa through the AgregarProductoConEmpresa stored
        /// procedure and returns the IdProducto it reports. The procedure receives every argument
        /// except idLicencia, including idUsuario and the accounting-link id IdProductoCONTPAQi.
        /// The three SAT arguments are sent as NVarChar, and the money fields are sent as Money or
        /// Decimal.
        /// </summary>
        public static int AgregarProductoConEmpresaRetId(int idLicencia, int idUsuario, int idCategoria, string numeroProducto, string producto,
            string descripcion, decimal precioUnitario, decimal precioCosto, decimal porcentajeDescuento, string unidad, string noIdentificacion, 
            string ClaveProdServSAT, string DescripcionClaveProdServSAT, string ClaveUnidadSAT, string NombreClaveUnidadSAT, decimal MargenUtilidad, decimal PorcDescPromocion, int IdProductoCONTPAQi, int IdEmpresa)
        {
            // This empty table is never read, because the call below replaces it. A null result is
            // never reached, since failures jump to the catch block.
            DataTable dt = new DataTable();
            // Stays 0 when the procedure returns no rows or when anything throws, so a 0 result
            // means "no id obtained".
            int idProducto = 0;

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoConEmpresa", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, idCategoria),
                    new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, numeroProducto),
                    new Sql.Parametro("@Producto", SqlDbType.NVarChar, producto),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, descripcion),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, precioUnitario),
                    new Sql.Parametro("@PrecioCosto", SqlDbType.Money, precioCosto),
                    new Sql.Parametro("@PorcentajeDescuento", SqlDbType.Decimal, porcentajeDescuento),
                    new Sql.Parametro("@Unidad", SqlDbType.NVarChar, unidad),
                    new Sql.Parametro("@NoIdentificacion", SqlDbType.NVarChar, noIdentificacion),
                    new Sql.Parametro("@ClaveProdServSAT", SqlDbType.NVarChar, ClaveProdServSAT),
                    new Sql.Parametro("@DescripcionClaveProdServSAT", SqlDbType.NVarChar, DescripcionClaveProdServSAT),
                    new Sql.Parametro("@ClaveUnidadSAT", SqlDbType.NVarChar, ClaveUnidadSAT),
                    new Sql.Parametro("@NombreClaveUnidadSAT", SqlDbType.NVarChar, NombreClaveUnidadSAT),
                    new Sql.Parametro("@MargenUtilidad", SqlDbType.Decimal, MargenUtilidad),
                    new Sql.Parametro("@PorcDescPromocion", SqlDbType.Decimal, PorcDescPromocion),
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdProductoCONTPAQi", System.Data.SqlDbType.Int, IdProductoCONTPAQi),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                });

                // Only the first row's IdProducto is read, and any further rows are ignored. If
                // that cell is DBNull, Convert.ToInt32 throws, the catch logs the error, and 0 is
                // returned.
                if (dt.Rows.Count > 0)
                    idProducto = Convert.ToInt32(dt.Rows[0]["IdProducto"]);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller only sees the 0 return
                // value.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
            }

            return idProducto;
        }

        /// <summary>
        /// Returns whatever the ObtenerProductos stored procedure yields, with no parameters.
        /// idUsuario is used only when logging a failure.
        /// </summary>
        public static DataTable ObtenerProductos(int idLicencia, int idUsuario)
        {
            DataTable dt;

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerProductos");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // An empty table with no columns stands in for the result, so callers that index
                // columns by name must check Rows.Count first.
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Lists active products (IdEstatusProducto = 1) of one company for a drop-down, without
        /// prices.
        /// </summary>
        public static DataTable ObtenerProductosParaCombo(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt;

            try
            {
                // Here the company id goes in as a real @IdEmpresa parameter and is not written
                // into the text.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdProducto, NumeroProducto, CodigoProducto, Producto, Descripcion FROM Productos WHERE IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa)
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }
        /// <summary>
        /// Merges active company products with the packages this client may use, in one list keyed
        /// by IdProducto and sorted by NumeroProducto.
        /// </summary>
        public static DataTable ObtenerProductosPaquetesParaCombo(int idLicencia, int idUsuario, int idCliente, int IdEmpresa)
        {
            DataTable dt;

            try
            {
                // Package rows map IdPaquete to IdProducto, Codigo to both number and code,
                // Descripcion to both text columns, and 0 to UsaUnidades. No column marks which
                // rows came from vwPaquetes. UNION drops exact duplicate rows, and ORDER BY uses
                // the first SELECT's column names, so it sorts both halves. A package qualifies if
                // it belongs to @IdCliente, or if it applies to all clients of @IdEmpresa, and
                // only when Baja = 0.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdProducto, NumeroProducto, CodigoProducto, Producto, Descripcion, UsaUnidades FROM Productos WHERE IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa
                                                           UNION
                                                           SELECT IdPaquete, Codigo, Codigo, Descripcion, Descripcion, 0 FROM vwPaquetes WHERE (IdCliente = @IdCliente OR (AplicaTodosClientes = 1 AND IdEmpresa = @IdEmpresa)) AND Baja = 0 
                                                           ORDER BY NumeroProducto", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdCliente", System.Data.SqlDbType.Int, idCliente),
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa)
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Returns the active products of one company and category, with the chosen price list
        /// exposed under the column name PrecioUnitario.
        /// </summary>
        public static DataTable ObtenerProductosAgil(int idLicencia, int idUsuario, int IdEmpresa, int IdCategoria, int ListaPrecios)
        {
            DataTable dt;

            try
            {
                // The list number is concatenated into a column name inside the dynamic SQL, so an
                // out-of-range value such as 11 would name Precio11 and make the query fail. Any
                // value outside 1–10 falls back to 1.
                if (ListaPrecios < 1 || ListaPrecios > 10)
                    ListaPrecios = 1;

                // @ListaPrecios arrives as text. '1' is rewritten to 'Unitario', so list 1 reads
                // P.PrecioUnitario and list 3 reads P.Precio3 aliased as PrecioUnitario. IdEmpresa
                // and IdCategoria are put into the text by C# interpolation before the batch is
                // sent. sp_executesql then runs the assembled string with no parameters.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"DECLARE @sql NVARCHAR(MAX)

                                                            IF @ListaPrecios = '1'
	                                                            SET @ListaPrecios = 'Unitario'

                                                            Set @sql='

                                                                SELECT 
                                                                    P.IdProducto, P.NumeroProducto, P.CodigoProducto, P.Producto, P.Descripcion, P.UsaUnidades, P.Unidad, 
                                                                    P.ClaveUnidadVenta, P.Precio' + @ListaPrecios + ' PrecioUnitario, P.ControlExistencia, P.IdCategoria IdCategoriaCategoria, 
                                                                    C.Categoria CategoriaCategoria, C.Descripcion DescripcionCategoria, C.IdTipoCategoriaProducto IdTipoCategoriaProductoCategoria, 
                                                                    P.PorcentajeDescuento, DesglosarImpuestos, C.ICono IconoCategoria, C.Tarjeta TarjetaCategoria, P.CantidadFiscal
								                                                        FROM Productos P
								                                                        LEFT JOIN Categorias C ON P.IdCategoria = C.IdCategoria 
								                                                        WHERE IdEstatusProducto = 1 AND IdEmpresa = {IdEmpresa} AND p.IdCategoria = {IdCategoria}'

                                                            EXEC sp_executesql @sql
                                                           ",
                                    new Sql.Parametro[]
                                    {
                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                        new Sql.Parametro("@ListaPrecios", SqlDbType.NVarChar, ListaPrecios.ToString(), -1)
                                    });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Paged version that adds the client's packages when IdCategoria is 0. startRecord is a
        /// zero-based offset and maxRecords is the page size.
        /// </summary>
        public static DataTable ObtenerProductosAgil(int idLicencia, int idUsuario, int IdEmpresa, int IdCliente, int IdCategoria, int ListaPrecios, int startRecord, int maxRecords)
        {
            DataTable dt;

            try
            {
                if (ListaPrecios < 1 || ListaPrecios > 10)
                    ListaPrecios = 1;

                // Quoting works at two levels: '''' in the outer literal becomes '' in the
                // executed query, so a package with an empty Descripcion shows its Codigo instead.
                // With IdCategoria 0, the package branch is kept and the product branch matches
                // only products whose IdCategoria is 0; any other category drops the packages.
                // ROW_NUMBER numbers the merged rows from 1 by NumeroProducto. For example,
                // startRecord 20 and maxRecords 10 keep rows 21 to 30, and maxRecords 0 returns
                // nothing. The package SELECT must keep the same 19 columns in the same order:
                // ImporteTotal goes in the price slot, and the remaining slots are filled with
                // literals, including 'Paquetes' as the category and fixed JSON for the icon and
                // card.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"DECLARE @sql NVARCHAR(MAX)

                                                            IF @ListaPrecios = '1'
	                                                            SET @ListaPrecios = 'Unitario'

                                                            Set @sql='

                                                            SELECT * FROM (
                                                            SELECT ROW_NUMBER() OVER (ORDER BY NumeroProducto) AS rownumber, * FROM (
                                                                SELECT 
                                                                    P.IdProducto, P.NumeroProducto, P.CodigoProducto, P.Producto, P.Descripcion, P.UsaUnidades, P.Unidad, 
                                                                    P.ClaveUnidadVenta, P.Precio' + @ListaPrecios + ' PrecioUnitario, P.ControlExistencia, P.IdCategoria IdCategoriaCategoria, 
                                                                    C.Categoria CategoriaCategoria, C.Descripcion DescripcionCategoria, C.IdTipoCategoriaProducto IdTipoCategoriaProductoCategoria, 
                                                                    P.PorcentajeDescuento, DesglosarImpuestos, C.ICono IconoCategoria, C.Tarjeta TarjetaCategoria, P.CantidadFiscal
								                                                        FROM Productos P
								                                                        LEFT JOIN Categorias C ON P.IdCategoria = C.IdCategoria 
								                                                        WHERE IdEstatusProducto = 1 AND IdEmpresa = {IdEmpresa} AND p.IdCategoria = {IdCategoria}
                                                                UNION
                                                                SELECT IdPaquete, Codigo, Codigo, CASE WHEN Descripcion = '''' THEN Codigo ELSE Descripcion END, 
								                                                        CASE WHEN Descripcion = '''' THEN Codigo ELSE Descripcion END, 0, '''', '''', ImporteTotal, 1, 0, ''Paquetes'', ''Paquetes'', 0, 0, 0, 
                                                                ''{{""Icon"":""fas fa-shopping-bag"",""Color"":""#9f75e5"",""Tamaño"":""2.0em"",""Search"":""""}}'', ''{{""Color"":""btn-outline-primary""}}'', 1
                                                                FROM vwPaquetes
                                                                WHERE(IdCliente = {IdCliente}
								                                                        OR(AplicaTodosClientes = 1 AND IdEmpresa = {IdEmpresa})) AND Baja = 0 AND {IdCategoria} = 0
                                                            ) AS Ordenada
                                                            ) AS RESULTADO
                                                            WHERE rownumber >= {startRecord + 1} AND rownumber <= {startRecord + maxRecords}'

                                                            EXEC sp_executesql @sql
                                                           ",
                                    new Sql.Parametro[]
                                    {
                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                        new Sql.Parametro("@ListaPrecios", SqlDbType.NVarChar, ListaPrecios.ToString(), -1)
                                    });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Returns every active product of a company, with no category filter, and adds
        /// IdProductoCONTPAQi as a 20th column.
        /// </summary>
        public static DataTable ObtenerProductosAgil(int idLicencia, int idUsuario, int IdEmpresa, int ListaPrecios)
        {
            DataTable dt;

            try
            {
                if (ListaPrecios < 1 || ListaPrecios > 10)
                    ListaPrecios = 1;

                // Inside T-SQL, the company id is CAST to NVARCHAR and appended to the query text,
                // because the string built in @sql cannot see the outer @IdEmpresa variable once
                // run by sp_executesql.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"DECLARE @sql NVARCHAR(MAX)

                                                            IF @ListaPrecios = '1'
	                                                            SET @ListaPrecios = 'Unitario'

                                                            Set @sql='

                                                            SELECT 
                                                                P.IdProducto, P.NumeroProducto, P.CodigoProducto, P.Producto, P.Descripcion, P.UsaUnidades, P.Unidad, 
                                                                P.ClaveUnidadVenta, P.Precio' + @ListaPrecios + ' PrecioUnitario, P.ControlExistencia, P.IdCategoria IdCategoriaCategoria, 
                                                                C.Categoria CategoriaCategoria, C.Descripcion DescripcionCategoria, C.IdTipoCategoriaProducto IdTipoCategoriaProductoCategoria, 
                                                                P.PorcentajeDescuento, DesglosarImpuestos, C.ICono IconoCategoria, C.Tarjeta TarjetaCategoria, P.CantidadFiscal, P.IdProductoCONTPAQi
								                                                    FROM Productos P
								                                                    LEFT JOIN Categorias C ON P.IdCategoria = C.IdCategoria 
								                                                    WHERE IdEstatusProducto = 1 AND IdEmpresa = ' + CAST(@IdEmpresa AS NVARCHAR(MAX))

                                                            EXEC sp_executesql @sql
                                                           ",
                                    new Sql.Parametro[]
                                    {
                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                        new Sql.Parametro("@ListaPrecios", SqlDbType.NVarChar, ListaPrecios.ToString(), -1)
                                    });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Looks up one active product by id with the chosen price list. The result is empty if the
        /// product is missing or not active.
        /// </summary>
        public static DataTable ObtenerProductoAgil(int idLicencia, int idUsuario, int IdProducto, int ListaPrecios)
        {
            DataTable dt;

            try
            {
                if (ListaPrecios < 1 || ListaPrecios > 10)
                    ListaPrecios = 1;

                // TOP 1 caps the result at one row. @IdProducto is cast and concatenated in T-SQL,
                // in the same way as the company id in the method above.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"DECLARE @sql NVARCHAR(MAX)

                                                            IF @ListaPrecios = '1'
	                                                            SET @ListaPrecios = 'Unitario'

                                                            Set @sql='

                                                            SELECT TOP 1
                                                                P.IdProducto, P.NumeroProducto, P.CodigoProducto, P.Producto, P.Descripcion, P.UsaUnidades, P.Unidad, 
                                                                P.ClaveUnidadVenta, P.Precio' + @ListaPrecios + ' PrecioUnitario, P.ControlExistencia, P.IdCategoria IdCategoriaCategoria, 
                                                                C.Categoria CategoriaCategoria, C.Descripcion DescripcionCategoria, C.IdTipoCategoriaProducto IdTipoCategoriaProductoCategoria, 
                                                                P.PorcentajeDescuento, DesglosarImpuestos, C.ICono IconoCategoria, C.Tarjeta TarjetaCategoria, P.CantidadFiscal, IdProductoCONTPAQi
								                                                    FROM Productos P
								                                                    LEFT JOIN Categorias C ON P.IdCategoria = C.IdCategoria 
								                                                    WHERE IdEstatusProducto = 1 AND IdProducto = ' + CAST(@IdProducto AS NVARCHAR(MAX))

                                                            EXEC sp_executesql @sql
                                                           ",
                                    new Sql.Parametro[]
                                    {
                                        new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                                        new Sql.Parametro("@ListaPrecios", SqlDbType.NVarChar, ListaPrecios.ToString(), -1)
                                    });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Finds active products in a company whose NumeroProducto or CodigoProducto equals the
        /// given code, for example a scanned barcode.
        /// </summary>
        public static DataTable ObtenerProductosAgil(int idLicencia, int idUsuario, int IdEmpresa, string CodigoProducto, int ListaPrecios)
        {
            DataTable dt;

            try
            {
                if (ListaPrecios < 1 || ListaPrecios > 10)
                    ListaPrecios = 1;

                // The code is not spliced into the text. It is passed on to sp_executesql as a
                // declared NVARCHAR(MAX) parameter, so any quotes in it need no escaping. A null
                // code becomes "", which then matches products whose number or code is empty. All
                // matching rows are returned.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"DECLARE @sql NVARCHAR(MAX)

                                                            IF @ListaPrecios = '1'
	                                                            SET @ListaPrecios = 'Unitario'

                                                            Set @sql='

                                                            SELECT 
                                                                P.IdProducto, P.NumeroProducto, P.CodigoProducto, P.Producto, P.Descripcion, P.UsaUnidades, P.Unidad, 
                                                                P.ClaveUnidadVenta, P.Precio' + @ListaPrecios + ' PrecioUnitario, P.ControlExistencia, P.IdCategoria IdCategoriaCategoria, 
                                                                C.Categoria CategoriaCategoria, C.Descripcion DescripcionCategoria, C.IdTipoCategoriaProducto IdTipoCategoriaProductoCategoria, 
                                                                P.PorcentajeDescuento, DesglosarImpuestos, C.ICono IconoCategoria, C.Tarjeta TarjetaCategoria, P.CantidadFiscal, P.IdProductoCONTPAQi
								                                                    FROM Productos P
								                                                    LEFT JOIN Categorias C ON P.IdCategoria = C.IdCategoria 
								                                                    WHERE IdEstatusProducto = 1 AND IdEmpresa =  {IdEmpresa} AND (P.NumeroProducto = @CodigoProducto OR P.CodigoProducto = @CodigoProducto)'

                                                            EXEC sp_executesql @sql, N'@CodigoProducto NVARCHAR(MAX)', @CodigoProducto
                                                           ",
                                    new Sql.Parametro[]
                                    {
                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                        new Sql.Parametro("@ListaPrecios", SqlDbType.NVarChar, ListaPrecios.ToString(), -1),
                                        new Sql.Parametro("@CodigoProducto", SqlDbType.NVarChar, CodigoProducto ?? "", -1)
                                    });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Same lookup by number or code, but the company filter is written as P.IdEmpresa, and
        /// only the list and code parameters are passed. Every row whose number or code equals the
        /// value is returned, not just one.
        /// </summary>
        public static DataTable ObtenerProductoAgil(int idLicencia, int idUsuario, int idEmpresa, string CodigoProducto, int ListaPrecios)
        {
            DataTable dt;

            try
            {
                if (ListaPrecios < 1 || ListaPrecios > 10)
                    ListaPrecios = 1;

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"DECLARE @sql NVARCHAR(MAX)

                                                            IF @ListaPrecios = '1'
	                                                            SET @ListaPrecios = 'Unitario'

                                                            Set @sql='

                                                            SELECT
                                                                P.IdProducto, P.NumeroProducto, P.CodigoProducto, P.Producto, P.Descripcion, P.UsaUnidades, P.Unidad, 
                                                                P.ClaveUnidadVenta, P.Precio' + @ListaPrecios + ' PrecioUnitario, P.ControlExistencia, P.IdCategoria IdCategoriaCategoria, 
                                                                C.Categoria CategoriaCategoria, C.Descripcion DescripcionCategoria, C.IdTipoCategoriaProducto IdTipoCategoriaProductoCategoria, 
                                                                P.PorcentajeDescuento, DesglosarImpuestos, C.ICono IconoCategoria, C.Tarjeta TarjetaCategoria, P.CantidadFiscal, P.IdProductoCONTPAQi
								                                                    FROM Productos P
								                                                    LEFT JOIN Categorias C ON P.IdCategoria = C.IdCategoria 
								                                                    WHERE IdEstatusProducto = 1 AND P.IdEmpresa = {idEmpresa} AND (P.NumeroProducto = @CodigoProducto OR P.CodigoProducto = @CodigoProducto)'

                                                            EXEC sp_executesql @sql, N'@CodigoProducto NVARCHAR(MAX)', @CodigoProducto
                                                           ",
                                    new Sql.Parametro[]
                                    {
                                        new Sql.Parametro("@ListaPrecios", SqlDbType.NVarChar, ListaPrecios.ToString(), -1),
                                        new Sql.Parametro("@CodigoProducto", SqlDbType.NVarChar, CodigoProducto ?? "", -1)
                                    });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Returns all active company products plus the packages visible to the client, with no
        /// category or paging, sorted by NumeroProducto.
        /// </summary>
        public static DataTable ObtenerProductosPaquetesAgil(int idLicencia, int idUsuario, int idCliente, int IdEmpresa, int ListaPrecios)
        {
            DataTable dt;

            try
            {
                if (ListaPrecios < 1 || ListaPrecios > 10)
                    ListaPrecios = 1;

                // Client and company ids are CAST and concatenated inside T-SQL. The ORDER BY at
                // the end of the dynamic string applies to the whole UNION. Package rows use the
                // same 19-column mapping as the paged query, so the two column lists change
                // together.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"DECLARE @sql NVARCHAR(MAX)

                                                            IF @ListaPrecios = '1'
	                                                            SET @ListaPrecios = 'Unitario'

                                                            Set @sql='

                                                            SELECT P.IdProducto, P.NumeroProducto, P.CodigoProducto, P.Producto, P.Descripcion, P.UsaUnidades, P.Unidad, 
                                                                P.ClaveUnidadVenta, P.Precio' + @ListaPrecios + ' PrecioUnitario, P.ControlExistencia, P.IdCategoria IdCategoriaCategoria, 
                                                                C.Categoria CategoriaCategoria, C.Descripcion DescripcionCategoria, C.IdTipoCategoriaProducto IdTipoCategoriaProductoCategoria, 
                                                                P.PorcentajeDescuento, DesglosarImpuestos, C.ICono IconoCategoria, C.Tarjeta TarjetaCategoria, P.CantidadFiscal
								                                                    FROM Productos P
								                                                    LEFT JOIN Categorias C ON P.IdCategoria = C.IdCategoria 
								                                                    WHERE IdEstatusProducto = 1 AND IdEmpresa = ' + CAST(@IdEmpresa AS NVARCHAR(MAX)) + '
                                                            UNION
                                                            SELECT IdPaquete, Codigo, Codigo, CASE WHEN Descripcion = '''' THEN Codigo ELSE Descripcion END, 
								                                    CASE WHEN Descripcion = '''' THEN Codigo ELSE Descripcion END, 0, '''', '''', ImporteTotal, 1, 0, ''Paquetes'', ''Paquetes'', 0, 0, 0, 
                                                            ''{{""Icon"":""fas fa-shopping-bag"",""Color"":""#9f75e5"",""Tamaño"":""2.0em"",""Search"":""""}}'', ''{{""Color"":""btn-outline-primary""}}'', 1
                                                            FROM vwPaquetes
                                                            WHERE(IdCliente = ' + CAST(@IdCliente AS NVARCHAR(MAX)) + ' 
								                                    OR(AplicaTodosClientes = 1 AND IdEmpresa = ' + CAST(@IdEmpresa AS NVARCHAR(MAX)) + ')) AND Baja = 0 ORDER BY NumeroProducto'

                                                            EXEC sp_executesql @sql",
                                    new Sql.Parametro[]
                                    {
                                        new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                        new Sql.Parametro("@ListaPrecios", SqlDbType.NVarChar, ListaPrecios.ToString(), -1)
                                    });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Returns products with all ten price columns, merged with the client's packages. A
        /// package carries ImporteTotal as PrecioUnitario and 0 in Precio2 to Precio10, so choosing
        /// list 2 or above shows a package price of 0.
        /// </summary>
        public static DataTable ObtenerProductosPaquetes(int idLicencia, int idUsuario, int idCliente, int IdEmpresa)
        {
            DataTable dt;

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdProducto, NumeroProducto, CodigoProducto, Producto, Descripcion, PrecioUnitario, Precio2, Precio3, Precio4, Precio5, Precio6, Precio7, Precio8, Precio9, Precio10 FROM Productos WHERE IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa
                                                           UNION
                                                           SELECT IdPaquete, Codigo, Codigo, Descripcion, Descripcion, ImporteTotal, 0, 0, 0, 0, 0, 0, 0, 0, 0 FROM vwPaquetes WHERE (IdCliente = @IdCliente OR (AplicaTodosClientes = 1 AND IdEmpresa = @IdEmpresa)) AND Baja = 0 
                                                           ORDER BY NumeroProducto", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdCliente", System.Data.SqlDbType.Int, idCliente),
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa)
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Returns all active products and all packages of a company that are not dropped, with no
        /// client filter. A package's IdPaqueteCONTPAQi appears in the IdProductoCONTPAQi column.
        /// </summary>
        public static DataTable ObtenerProductosPaquetesActivos(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt;

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdProducto, NumeroProducto, CodigoProducto, Producto, Descripcion, PrecioUnitario, IdProductoCONTPAQi FROM Productos WHERE IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa
                                                           UNION
                                                           SELECT IdPaquete, Codigo, Codigo, Descripcion, Descripcion, ImporteTotal, IdPaqueteCONTPAQi FROM vwPaquetes WHERE  IdEmpresa = @IdEmpresa AND Baja = 0 
                                                           ORDER BY NumeroProducto", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa)
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Combo list whose company filter is lifted when the role holds the
        /// ConsultarInfoTodasEmpresasWeb permission.
        /// </summary>
        public static DataTable ObtenerProductosParaCombo(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dt;

            try
            {
                // If this call throws, the catch returns an empty table rather than falling back
                // to the company filter.
                var validacionEmpresa = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);

                // A company id of 0 means "all companies" in the query below. For example, a
                // caller passing 5 with the permission granted sees every company's active
                // products. A caller passing 0 directly gets the same result.
                if (validacionEmpresa)
                    IdEmpresa = 0;

                // With @IdEmpresa 0, the CASE compares ISNULL(IdEmpresa,0) with itself, which is
                // true for every row, including products with no company. Any other value matches
                // only that company.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdProducto, NumeroProducto, Producto, Descripcion FROM Productos WHERE IdEstatusProducto = 1 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa)
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Reads vwProductos with no WHERE clause, so the rows and columns are whatever the view
        /// defines, without the IdEstatusProducto = 1 filter the other queries apply.
        /// </summary>
        public static DataTable ObtenerProductosCualquierEstatus(int idLicencia, int idUsuario)
        {
            DataTable dt;

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }

        public static DataTable ObtenerProductosParaComboReportes(int idLicencia, int idUsuario, int? IdRol, int IdEmpresa)
        {
            DataTable dt;

            try
            {
                // A null role skips the permission check entirely and keeps the given IdEmpresa,
                // so the filter applies unless IdEmpresa is already 0.
                if (IdRol != null)
                {
                    var validacionEmpresa = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol.Value, "ConsultarInfoTodasEmpresasWeb", 2);

                    if (validacionEmpresa)
                        IdEmpresa = 0;
                }

                // The LEFT JOIN keeps products whose company is missing or null, giving them a
                // null NombreEmpresa. The company filter follows the same 0-means-all CASE rule as
                // ObtenerProductosParaCombo.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT P.IdProducto, P.CodigoProducto, P.Producto, E.Nombre NombreEmpresa 
                                                            FROM Productos P LEFT JOIN Empresas E ON P.IdEmpresa = E.IdEmpresa 
                                                            WHERE IdEstatusProducto = 1 AND ISNULL(P.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(P.IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa)
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                dt = new DataTable();
            }

            return dt;
        }
    }
}

/*
 * Reads stock (Existencia) for product layers and product characteristics from the database and
 * returns each result as a DataTable. Stock is not stored: each query sums Cantidad from the
 * matching movement table per warehouse and item, then attaches that sum to every
 * item-by-warehouse pair made by a CROSS JOIN. Every method follows the same pattern: run one SQL
 * text or stored procedure through the Sql helper with typed parameters, return the table, and on
 * any exception log it through Sql.RegistrarError and return an empty table. The methods share no
 * state, so they can be called in any order.
 */
using System;
using System.Data;
using System.Linq;

namespace IxdeRex
{
    public static partial class Productos
    {
        /// <summary>
        /// Returns one row per layer per allowed warehouse, with the layer's summed stock, for
        /// products with the given status. Which product source is used depends on whether the
        /// vendor has any rows in vwVendedoresProductos.
        /// </summary>
        public static DataTable ObtenerExistenciasCapasPorVendedor(int idLicencia, int idUsuario, int idVendedor, int IdEstatusProducto)
        {
            try
            {
                // The IF EXISTS picks between two SELECTs with the same column list. If the vendor
                // has at least one row in vwVendedoresProductos, only those products are listed.
                // Otherwise every product in Productos with the given status is listed. Both
                // branches limit warehouses to those in vwCajas for this vendor with IdTipoSistema
                // = 3, so a vendor with no such rows gets an empty result. Example: 2 layers and 3
                // allowed warehouses give 6 rows; a warehouse with no movements for a layer shows
                // Existencia 0 because of the LEFT JOIN plus ISNULL.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                                                            IF EXISTS(SELECT IdProducto FROM vwVendedoresProductos WHERE IdVendedor = @IdVendedor)
		                                                        SELECT 
			                                                        A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, PC.IdProductoCapa, PC.IdCapaCONTPAQ, P.Descripcion, P.IdCategoria, 
			                                                        P.NumeroProducto, P.CodigoProducto, P.Producto,
			                                                        C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
		                                                        FROM vwVendedoresProductos P
		                                                        INNER JOIN ProductosCapas PC ON P.IdProducto = PC.IdProducto
		                                                        INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria 
		                                                        CROSS JOIN Almacenes A 
		                                                        LEFT JOIN (
			                                                        SELECT IdAlmacen, IdProductoCapa, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                        FROM MovtosProductosCapas
			                                                        GROUP BY IdProductoCapa, IdAlmacen
		                                                        ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCapa = MP.IdProductoCapa
		                                                        WHERE IdVendedor = @IdVendedor
		                                                        and P.IdEstatusProducto = @IdEstatusProducto and A.IdAlmacen in (select IdAlmacen from vwCajas where IdVendedor = @IdVendedor and IdTipoSistema = 3)
	                                                        ELSE
		                                                        SELECT 
			                                                        A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, PC.IdProductoCapa, PC.IdCapaCONTPAQ, P.Descripcion, P.IdCategoria, 
			                                                        P.NumeroProducto, P.CodigoProducto, P.Producto,
			                                                        C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
		                                                        FROM Productos P
		                                                        INNER JOIN ProductosCapas PC ON P.IdProducto = PC.IdProducto
		                                                        INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria 
		                                                        CROSS JOIN Almacenes A 
		                                                        LEFT JOIN (
			                                                        SELECT IdAlmacen, IdProductoCapa, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                        FROM MovtosProductosCapas
			                                                        GROUP BY IdProductoCapa, IdAlmacen
		                                                        ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCapa = MP.IdProductoCapa
		                                                        WHERE P.IdEstatusProducto = @IdEstatusProducto and A.IdAlmacen in (select IdAlmacen from vwCajas where IdVendedor = @IdVendedor and IdTipoSistema = 3)",
                                                        new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                                                        new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto));

                // On success the SQL result is handed back as is; no filtering or reshaping
                // happens in C#.
                return dt;
            }
            catch (Exception ex)
            {
                // Every exception is caught. The message and the full exception text go to the
                // error log, tagged with the license and user.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // A new DataTable has no columns and no rows. A caller that counts rows sees the
                // same result as "no stock rows", and a caller that reads columns by name must
                // check for rows first.
                return new DataTable();
            }
        }
        /// <summary>
        /// Returns layer stock across every warehouse for products with the given status, with no
        /// vendor or company restriction.
        /// </summary>
        public static DataTable ObtenerExistenciasCapas(int idLicencia, int idUsuario, int IdEstatusProducto)
        {
            try
            {
                // Rows come from Productos × ProductosCapas × Categorias, crossed with every row
                // in Almacenes. Products whose IdCategoria has no match in Categorias drop out
                // because of the INNER JOIN. The derived table MP sums Cantidad per
                // (IdProductoCapa, IdAlmacen). Example: movements +10 and -4 for one layer in
                // warehouse 1 give Existencia 6, and the same layer in a warehouse with no
                // movements gives 0. Unlike the vendor variant, P.IdEmpresa is included in the
                // output.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
		                                                    SELECT 
			                                                    A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdEmpresa, P.IdProductoCONTPAQi, PC.IdProductoCapa, PC.IdCapaCONTPAQ, P.Descripcion, P.IdCategoria, 
			                                                    P.NumeroProducto, P.CodigoProducto, P.Producto,
			                                                    C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
		                                                    FROM Productos P
		                                                    INNER JOIN ProductosCapas PC ON P.IdProducto = PC.IdProducto
		                                                    INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria 
		                                                    CROSS JOIN Almacenes A 
		                                                    LEFT JOIN (
			                                                    SELECT IdAlmacen, IdProductoCapa, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                    FROM MovtosProductosCapas
			                                                    GROUP BY IdProductoCapa, IdAlmacen
		                                                    ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCapa = MP.IdProductoCapa
		                                                    WHERE P.IdEstatusProducto = @IdEstatusProducto",
                                                        new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto));

                // Returns the result table unchanged.
                return dt;
            }
            catch (Exception ex)
            {
                // Logs the exception with the same tag as the other methods in this class.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // An empty table with no columns signals failure, so callers cannot tell failure
                // apart from an empty catalog by row count alone.
                return new DataTable();
            }
        }
        /// <summary>
        /// This overload of the layer stock query limits both products and warehouses to one
        /// company.
        /// </summary>
        public static DataTable ObtenerExistenciasCapas(int idLicencia, int idUsuario, int IdEstatusProducto, int IdEmpresa)
        {
            try
            {
                // The company filter is applied twice. The warehouses are filtered inside the
                // derived table before the CROSS JOIN, and the products are filtered in the WHERE
                // clause. Without the inner filter, every company's warehouses would be paired
                // with this company's layers. Example: with 4 layers and 2 warehouses of the
                // company, the result is 8 rows, even if other companies have more warehouses.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
		                                                    SELECT 
			                                                    A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdEmpresa, P.IdProductoCONTPAQi, PC.IdProductoCapa, PC.IdCapaCONTPAQ, P.Descripcion, P.IdCategoria, 
			                                                    P.NumeroProducto, P.CodigoProducto, P.Producto,
			                                                    C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
		                                                    FROM Productos P
		                                                    INNER JOIN ProductosCapas PC ON P.IdProducto = PC.IdProducto
		                                                    INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria 
		                                                    CROSS JOIN (SELECT * FROM Almacenes WHERE IdEmpresa = @IdEmpresa) A
		                                                    LEFT JOIN (
			                                                    SELECT IdAlmacen, IdProductoCapa, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                    FROM MovtosProductosCapas
			                                                    GROUP BY IdProductoCapa, IdAlmacen
		                                                    ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCapa = MP.IdProductoCapa
		                                                    WHERE P.IdEstatusProducto = @IdEstatusProducto and P.IdEmpresa = @IdEmpresa",
                                                        new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto),
                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

                // Returns the result table unchanged.
                return dt;
            }
            catch (Exception ex)
            {
                // Records the failure through the shared error routine before falling back.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // Returns the same empty, column-less table used by the other methods on failure.
                return new DataTable();
            }
        }
        /// <summary>
        /// Looks up the stock of a single layer in a single warehouse. Because both keys are fixed,
        /// the result has at most one row.
        /// </summary>
        public static DataTable ExistenciaCapa(int idLicencia, int idUsuario, int IdAlmacen, int IdProductoCapa)
        {
            try
            {
                // The WHERE clause pins the CROSS JOIN to one layer and one warehouse. If both ids
                // exist and the product has a matching category, exactly one row comes back, with
                // Existencia 0 when there are no movements. An unknown id, or a product whose
                // category is missing, gives zero rows. There is no product status filter here,
                // unlike the list queries.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT
                                                                A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, PC.IdProductoCapa, PC.IdCapaCONTPAQ, P.Descripcion, P.IdCategoria, 
			                                                    P.NumeroProducto, P.CodigoProducto, P.Producto, P.IdEmpresa,
			                                                    C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
                                                            FROM Productos P
		                                                    INNER JOIN ProductosCapas PC ON P.IdProducto = PC.IdProducto
                                                            INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria
                                                            CROSS JOIN Almacenes A
                                                            LEFT JOIN(
                                                                SELECT IdAlmacen, IdProductoCapa, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                    FROM MovtosProductosCapas
			                                                    GROUP BY IdProductoCapa, IdAlmacen
                                                            ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCapa = MP.IdProductoCapa
                                                            WHERE PC.IdProductoCapa = @IdProductoCapa AND A.IdAlmacen = @IdAlmacen",
                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa));

                // The caller gets the row, or an empty table when no pair matched.
                return dt;
            }
            catch (Exception ex)
            {
                // The exception is logged first, so the empty result below still leaves a trace.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // On failure, callers reading row 0 must check Rows.Count first, because the table
                // has neither rows nor columns.
                return new DataTable();
            }
        }
        /// <summary>
        /// This is the characteristics counterpart of the vendor layer query. Rows are keyed by
        /// IdProductoCaracteristica and carry up to three characteristic codes, each defaulting to
        /// 0.
        /// </summary>
        public static DataTable ObtenerExistenciasCaracteristicasPorVendedor(int idLicencia, int idUsuario, int idVendedor, int IdEstatusProducto)
        {
            try
            {
                // The IF EXISTS chooses vwVendedoresProductos when the vendor has any rows there,
                // and Productos otherwise. Neither branch restricts warehouses through vwCajas, so
                // every warehouse in Almacenes appears. The else branch filters only by status.
                // Each of the three characteristic slots is LEFT JOINed separately, so an empty or
                // unmatched slot still keeps the row and shows 0. Example: a combination with only
                // IdCaracteristica1 set gives a code in IdCaracteristicaCONTPAQ1 and 0 in slots 2
                // and 3.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                                                            IF EXISTS(SELECT IdProducto FROM vwVendedoresProductos WHERE IdVendedor = @IdVendedor)
		                                                        SELECT 
			                                                        A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, PC.IdProductoCaracteristica,
										                                ISNULL(C1.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ1,
										                                ISNULL(C2.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ2,
										                                ISNULL(C3.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ3, 
										                                P.Descripcion, P.IdCategoria, 
			                                                        P.NumeroProducto, P.CodigoProducto, P.Producto,
			                                                        C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
		                                                        FROM vwVendedoresProductos P
		                                                        INNER JOIN ProductosCaracteristicas PC ON P.IdProducto = PC.IdProducto
		                                                        INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria 
		                                                        CROSS JOIN Almacenes A 
		                                                        LEFT JOIN (
			                                                        SELECT IdAlmacen, IdProductoCaracteristica, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                        FROM MovtosProductosCaracteristicas
			                                                        GROUP BY IdProductoCaracteristica, IdAlmacen
		                                                        ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCaracteristica = MP.IdProductoCaracteristica
										                                LEFT JOIN Caracteristicas C1 ON C1.IdCaracteristica = PC.IdCaracteristica1
										                                LEFT JOIN Caracteristicas C2 ON C2.IdCaracteristica = PC.IdCaracteristica2
										                                LEFT JOIN Caracteristicas C3 ON C3.IdCaracteristica = PC.IdCaracteristica3
		                                                        WHERE IdVendedor = @IdVendedor
		                                                        and P.IdEstatusProducto = @IdEstatusProducto
	                                                        ELSE
		                                                        SELECT 
			                                                        A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, PC.IdProductoCaracteristica,
										                                ISNULL(C1.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ1,
										                                ISNULL(C2.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ2,
										                                ISNULL(C3.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ3, 
										                                P.Descripcion, P.IdCategoria, 
			                                                        P.NumeroProducto, P.CodigoProducto, P.Producto,
			                                                        C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
		                                                        FROM Productos P
		                                                        INNER JOIN ProductosCaracteristicas PC ON P.IdProducto = PC.IdProducto
		                                                        INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria 
		                                                        CROSS JOIN Almacenes A 
		                                                        LEFT JOIN (
			                                                        SELECT IdAlmacen, IdProductoCaracteristica, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                        FROM MovtosProductosCaracteristicas
			                                                        GROUP BY IdProductoCaracteristica, IdAlmacen
		                                                        ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCaracteristica = MP.IdProductoCaracteristica
										                                LEFT JOIN Caracteristicas C1 ON C1.IdCaracteristica = PC.IdCaracteristica1
										                                LEFT JOIN Caracteristicas C2 ON C2.IdCaracteristica = PC.IdCaracteristica2
										                                LEFT JOIN Caracteristicas C3 ON C3.IdCaracteristica = PC.IdCaracteristica3
		                                                        WHERE P.IdEstatusProducto = @IdEstatusProducto",
                                                        new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                                                        new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto));

                // Returns the result table unchanged.
                return dt;
            }
            catch (Exception ex)
            {
                // Any SQL or connection failure ends up here and is logged.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // Callers get a column-less empty table instead of an exception.
                return new DataTable();
            }
        }
        /// <summary>
        /// Returns characteristic stock for every warehouse and every product with the given
        /// status. P.IdEmpresa is included so that callers can group the rows by company.
        /// </summary>
        public static DataTable ObtenerExistenciasCaracteristicas(int idLicencia, int idUsuario, int IdEstatusProducto)
        {
            try
            {
                // Stock per (IdProductoCaracteristica, IdAlmacen) is summed from
                // MovtosProductosCaracteristicas, and pairs with no movements show 0. Products
                // lacking a matching category are excluded by the INNER JOIN on Categorias. The
                // three characteristic joins are LEFT JOINs and are independent of one another, so
                // they never drop rows. Example: 5 characteristic combinations and 3 warehouses
                // give 15 rows.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
		                                                    SELECT 
			                                                    A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdEmpresa, P.IdProductoCONTPAQi, PC.IdProductoCaracteristica,
										                                ISNULL(C1.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ1,
										                                ISNULL(C2.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ2,
										                                ISNULL(C3.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ3, 
										                                P.Descripcion, P.IdCategoria, 
			                                                    P.NumeroProducto, P.CodigoProducto, P.Producto,
			                                                    C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
		                                                    FROM Productos P
		                                                    INNER JOIN ProductosCaracteristicas PC ON P.IdProducto = PC.IdProducto
		                                                    INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria 
		                                                    CROSS JOIN Almacenes A 
		                                                    LEFT JOIN (
			                                                    SELECT IdAlmacen, IdProductoCaracteristica, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                    FROM MovtosProductosCaracteristicas
			                                                    GROUP BY IdProductoCaracteristica, IdAlmacen
		                                                    ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCaracteristica = MP.IdProductoCaracteristica
										                                LEFT JOIN Caracteristicas C1 ON C1.IdCaracteristica = PC.IdCaracteristica1
										                                LEFT JOIN Caracteristicas C2 ON C2.IdCaracteristica = PC.IdCaracteristica2
										                                LEFT JOIN Caracteristicas C3 ON C3.IdCaracteristica = PC.IdCaracteristica3
		                                                    WHERE P.IdEstatusProducto = @IdEstatusProducto",
                                                        new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto));

                // Returns the result table unchanged.
                return dt;
            }
            catch (Exception ex)
            {
                // Logs the exception with license and user context.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // Falls back to an empty table that has no columns.
                return new DataTable();
            }
        }
        /// <summary>
        /// Company-scoped version of the characteristic stock list. It filters warehouses inside
        /// the derived table and products in the WHERE clause, as the company layer overload does.
        /// </summary>
        public static DataTable ObtenerExistenciasCaracteristicas(int idLicencia, int idUsuario, int IdEstatusProducto, int idEmpresa)
        {
            try
            {
                // Filtering Almacenes before the CROSS JOIN keeps other companies' warehouses out
                // of the product-by-warehouse pairs. The P.IdEmpresa condition in the WHERE clause
                // restricts the products. Both conditions use the same @IdEmpresa value, so
                // products and warehouses always belong to the same company.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
		                                                    SELECT 
			                                                    A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdEmpresa, P.IdProductoCONTPAQi, PC.IdProductoCaracteristica,
										                                ISNULL(C1.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ1,
										                                ISNULL(C2.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ2,
										                                ISNULL(C3.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ3, 
										                                P.Descripcion, P.IdCategoria, 
			                                                    P.NumeroProducto, P.CodigoProducto, P.Producto,
			                                                    C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia
		                                                    FROM Productos P
		                                                    INNER JOIN ProductosCaracteristicas PC ON P.IdProducto = PC.IdProducto
		                                                    INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria 
		                                                    CROSS JOIN (SELECT * FROM Almacenes WHERE IdEmpresa = @IdEmpresa) A
		                                                    LEFT JOIN (
			                                                    SELECT IdAlmacen, IdProductoCaracteristica, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                    FROM MovtosProductosCaracteristicas
			                                                    GROUP BY IdProductoCaracteristica, IdAlmacen
		                                                    ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCaracteristica = MP.IdProductoCaracteristica
										                                LEFT JOIN Caracteristicas C1 ON C1.IdCaracteristica = PC.IdCaracteristica1
										                                LEFT JOIN Caracteristicas C2 ON C2.IdCaracteristica = PC.IdCaracteristica2
										                                LEFT JOIN Caracteristicas C3 ON C3.IdCaracteristica = PC.IdCaracteristica3
		                                                    WHERE P.IdEstatusProducto = @IdEstatusProducto AND P.IdEmpresa = @IdEmpresa",
                                                        new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto),
                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));

                // Returns the result table unchanged.
                return dt;
            }
            catch (Exception ex)
            {
                // Failures are logged here, like in the other methods.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // Returns the empty fallback table.
                return new DataTable();
            }
        }
        /// <summary>
        /// Looks up the stock of one characteristic combination in one warehouse, together with its
        /// three characteristic codes and P.IdEmpresa.
        /// </summary>
        public static DataTable ExistenciaCaracteristica(int idLicencia, int idUsuario, int IdAlmacen, int IdProductoCaracteristica)
        {
            try
            {
                // Fixing IdProductoCaracteristica and IdAlmacen reduces the CROSS JOIN to at most
                // one row. That row has Existencia 0 when there are no movements, and it is
                // missing entirely when either id is unknown or the product's category has no
                // match. No status filter is applied, so products of any status can be looked up.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT
                                                                A.IdAlmacen, A.Almacen, A.IdAlmacenAdminPAQ, P.IdProducto, P.IdProductoCONTPAQi, PC.IdProductoCaracteristica,
										                                ISNULL(C1.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ1,
										                                ISNULL(C2.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ2,
										                                ISNULL(C3.IdCaracteristicaCONTPAQ, 0) AS IdCaracteristicaCONTPAQ3, 
										                                P.Descripcion, P.IdCategoria, 
			                                                        P.NumeroProducto, P.CodigoProducto, P.Producto,
			                                                        C.Categoria, ISNULL(MP.Existencia, 0) AS Existencia, P.IdEmpresa
                                                            FROM Productos P
		                                                    INNER JOIN ProductosCaracteristicas PC ON P.IdProducto = PC.IdProducto
                                                            INNER JOIN Categorias C ON C.IdCategoria = P.IdCategoria
                                                            CROSS JOIN Almacenes A
                                                            LEFT JOIN(
                                                                SELECT IdAlmacen, IdProductoCaracteristica, ISNULL(SUM(Cantidad), 0) AS Existencia 
			                                                    FROM MovtosProductosCaracteristicas
			                                                    GROUP BY IdProductoCaracteristica, IdAlmacen
                                                            ) AS MP ON A.IdAlmacen = MP.IdAlmacen AND PC.IdProductoCaracteristica = MP.IdProductoCaracteristica 
										                                LEFT JOIN Caracteristicas C1 ON C1.IdCaracteristica = PC.IdCaracteristica1
										                                LEFT JOIN Caracteristicas C2 ON C2.IdCaracteristica = PC.IdCaracteristica2
										                                LEFT JOIN Caracteristicas C3 ON C3.IdCaracteristica = PC.IdCaracteristica3
                                                            WHERE PC.IdProductoCaracteristica = @IdProductoCaracteristica  AND A.IdAlmacen = @IdAlmacen",
                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica));

                // Returns the single-row or empty result.
                return dt;
            }
            catch (Exception ex)
            {
                // Logs the exception before the empty fallback.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // The returned table has no columns, so check Rows.Count before reading
                // Existencia.
                return new DataTable();
            }
        }
        /// <summary>
        /// Delegates the search to a stored procedure, passing the company, the warehouse and the
        /// text entered. The result columns are whatever that procedure returns.
        /// </summary>
        public static DataTable ObtenerExistenciasPorNumeroCodigoProductoPorAlmacenLike(int idLicencia, int idUsuario, int idAlmacen, string numeroCodigo, int IdEmpresa)
        {
            try
            {
                // The procedure name includes the company and warehouse, and the parameter names
                // must match the procedure's declaration. The text is sent as NVarChar.
                DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerExistenciasPorNumeroCodigoProductoPorEmpresaPorAlmacenLike",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@NumeroCodigo", SqlDbType.NVarChar, numeroCodigo));

                // Returns the procedure's result set unchanged.
                return dt;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing procedure or a parameter mismatch, is logged
                // here.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // Returns the empty fallback table.
                return new DataTable();
            }
        }
        /// <summary>
        /// Same inputs as the Like variant, but it calls a different stored procedure. The only
        /// difference visible here is the procedure name.
        /// </summary>
        public static DataTable ObtenerExistenciasPorNumeroCodigoProductoPorAlmacen(int idLicencia, int idUsuario, int idAlmacen, string numeroCodigo, int IdEmpresa)
        {
            try
            {
                // The three parameters are passed by name as company, warehouse and text. Their
                // order in this call does not have to follow the procedure's declared order only
                // if the helper binds them by name.
                DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerExistenciasPorNumeroCodigoProductoPorEmpresaPorAlmacen",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@NumeroCodigo", SqlDbType.NVarChar, numeroCodigo));

                // Returns the procedure's result set unchanged.
                return dt;
            }
            catch (Exception ex)
            {
                // Logs the exception with license and user context.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // Returns an empty table, so "not found" and "failed" look alike to callers that
                // only count rows.
                return new DataTable();
            }
        }
        /// <summary>
        /// Searches by number or code for one company, without a warehouse parameter. The stored
        /// procedure decides how warehouses appear in the result.
        /// </summary>
        public static DataTable ObtenerExistenciasPorNumeroCodigoProducto(int idLicencia, int idUsuario, string NumeroCodigo, int IdEmpresa)
        {
            try
            {
                // Only two parameters are sent, the company and the search text, and the procedure
                // must declare matching names.
                DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerExistenciasPorEmpresaPorNumeroCodigoProducto",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@NumeroCodigo", SqlDbType.NVarChar, NumeroCodigo));

                // Returns the procedure's result set unchanged.
                return dt;
            }
            catch (Exception ex)
            {
                // Logs the exception with license and user context.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // Returns the empty fallback table.
                return new DataTable();
            }
        }
        /// <summary>
        /// Loads the product-search options whose Estatus equals 1. It takes no filter beyond the
        /// license and the user used for error logging.
        /// </summary>
        public static DataTable ObtenerOpcionesBuscarProductosActivas(int idLicencia, int idUsuario)
        {
            try
            {
                // SELECT * means the returned columns follow the table definition, so a column
                // added to OpcionesBuscarProducto appears here without any code change.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM OpcionesBuscarProducto WHERE Estatus = 1");

                // Returns the active options, or an empty table when none are active.
                return dt;
            }
            catch (Exception ex)
            {
                // Logs the exception with license and user context.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                // Returns the same empty fallback as every other method in this class.
                return new DataTable();
            }
        }
    }
}

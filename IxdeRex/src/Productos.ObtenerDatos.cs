/*
 * Reads product data for a licence, mostly as DataTables built from SQL text or stored procedures
 * through the Sql helper, and also offers one stored-procedure update, a duplicate counter and a
 * stock-balance sum. Every method passes idLicencia to each Sql call and wraps its work in
 * try/catch. On an exception it logs through Sql.RegistrarError with idUsuario and returns a
 * neutral value (an empty DataTable, 0 or false) instead of rethrowing, so callers cannot tell a
 * failure from an empty result. Many readers first look up the id of the status named 'Activo' and
 * bind it as @IdEstatusProducto. The role-aware ones ask Permisos.ValidaPermisoWeb first and, if
 * it grants the permission, replace the company id with 0, which their SQL treats as no company
 * filter.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Linq;
using System.Web;
using static IxdeRex.Sql;

namespace IxdeRex
{
    public static partial class Productos
    {
        #region CRUD y otras funciones
        #region Actualizar
        /// <summary>
        /// Modificar Control de existencia de un producto
        /// </summary>
        /// <param name="idLicencia">ID de la Licencia</param>
        /// <param name="idUsuario">ID del usuario que ejecuta el proceso</param>
        /// <param name="idProducto">ID del Producto</param>
        /// <param name="ControlExistencia">Estatus Control de Existencia</param>
        /// <returns>true: Modificado Correctamente | false: Error</returns>
        public static bool ModificarControlExistenciaProducto(int idLicencia, int idUsuario, int idProducto, int ControlExistencia)
        {
            try
            {
                // The procedure's result is not read, so the bool returned by this method only
                // reflects whether EjecutarSP threw.
                Sql.EjecutarSP(idLicencia, "ModificarControlExistenciaProducto",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                    new Sql.Parametro("@ControlExistencia", SqlDbType.Int, ControlExistencia),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
                // The failure has already been logged at this point, and the caller only sees
                // false.
                return false;
            }
            return true;
        }
        #endregion
        #endregion
        #region Obtener Datos (DT)
        /// <summary>
        /// Obtener Productos
        /// </summary>
        /// <param name="idLicencia">ID de la Licencia</param>
        /// <param name="idUsuario">ID del Usuario que ejecuta el proceso</param>
        /// <param name="IdRol">id del Rol</param>
        /// <param name="IdEmpresa">Id de Empresa</param>
        /// <returns>DataTable</returns>
        public static DataTable ObtenerProductos(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            // Starting from an empty table means that a failure in the permission check, the
            // status lookup or the query gives the caller a table with no rows and no columns
            // rather than null.
            DataTable dt = new DataTable();
            try
            {
                // If the user holds this permission, IdEmpresa is overwritten with 0 before it is
                // bound, so the query below returns products of all companies regardless of the
                // value the caller passed.
                bool TieneCorpo = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                if (TieneCorpo)             
                    IdEmpresa = 0;

                // The active status id is resolved by name on each call and is not cached, so
                // renaming the 'Activo' row in EstatusProductos changes what every active-only
                // reader in this file returns.
                int IdEstatusProducto = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT IdEstatusProducto FROM EstatusProductos WHERE EstatusProducto = 'Activo'",
                        CommandType.Text));

                // The company filter compares ISNULL(IdEmpresa,0) with itself when @IdEmpresa is
                // 0, which is always true, so products with a NULL company are included too. With
                // @IdEmpresa = 5 only rows whose company is 5 pass. The LEFT JOIN keeps products
                // whose company has no Empresas row, and for those NumeroDecimales comes back
                // NULL.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT vwp.*, e.NumeroDecimales FROM vwProductos vwp
                                                            LEFT JOIN Empresas e ON vwp.IdEmpresa = e.IdEmpresa 
                                                            WHERE vwp.IdEstatusProducto = @IdEstatusProducto AND ISNULL(vwp.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(vwp.IdEmpresa,0) ELSE @IdEmpresa END ORDER BY vwp.IdProducto DESC",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto));

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Unlike the role-aware overload, this one uses plain equality on IdEmpresa. Passing 0
        /// here does not widen the result to every company; it matches only rows stored with
        /// company 0, and rows with a NULL company never match.
        /// </summary>
        public static DataTable ObtenerProductos(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                int IdEstatusProducto = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT IdEstatusProducto FROM EstatusProductos WHERE EstatusProducto = 'Activo'",
                                        CommandType.Text));

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos WHERE IdEstatusProducto = @IdEstatusProducto AND IdEmpresa = @IdEmpresa ORDER BY IdProducto DESC",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto));

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return dt;
        }
        /// <summary>
        /// Returns active products of one company with a reduced column set. The price is converted
        /// inside SQL by dividing by the given exchange rate, for example a PrecioUnitario of 250
        /// with ValorTipoCambio 20 comes back as 12.5.
        /// </summary>
        public static DataTable ObtenerProductos(int idLicencia, int idUsuario, int IdEmpresa, decimal ValorTipoCambio)
        {
            DataTable dt = new DataTable();
            try
            {
                int IdEstatusProducto = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT IdEstatusProducto FROM EstatusProductos WHERE EstatusProducto = 'Activo'",
                                        CommandType.Text));

                // The column alias keeps the name PrecioUnitario, so consumers read the converted
                // price under the original column name. A rate of 0 makes SQL Server report a
                // divide-by-zero error, and if that surfaces as an exception the caller gets the
                // empty table.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdProducto, NumeroProducto, Descripcion, PrecioUnitario/@ValorTipoCambio as PrecioUnitario, PorcentajeDescuento, IdTipoCategoriaProducto,
                    ClaveProdServSAT, DescripcionClaveProdServSAT, ClaveUnidadSAT, NombreClaveUnidadSAT
                    FROM vwProductos 
                    WHERE IdEstatusProducto = @IdEstatusProducto AND IdEmpresa = @IdEmpresa ORDER BY IdProducto DESC",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio));

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// No status lookup is done here, so inactive products of the company are returned along
        /// with active ones, newest IdProducto first.
        /// </summary>
        public static DataTable ObtenerProductosCualquierEstatus(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos WHERE IdEmpresa = @IdEmpresa ORDER BY IdProducto DESC",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the Productos table directly rather than vwProductos, through the Faster helper.
        /// Because the joins to Categorias, TiposCategoriasProductos and EstatusProductos are inner
        /// joins, a product whose category, category type or status row is missing is left out of
        /// the result.
        /// </summary>
        public static DataTable ObtenerProductosCualquierEstatusParaComparar(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQueryFaster(idLicencia, @"SELECT 
	                                                        IdProducto, IdProductoCONTPAQi,
	                                                        dbo.EstatusProductos.IdEstatusProducto, dbo.EstatusProductos.EstatusProducto,
	                                                        NumeroProducto, dbo.Categorias.Categoria, NoIdentificacion, Producto, PorcentajeDescuento, 
                                                            PrecioCosto, PrecioUnitario, Precio2, Precio3, Precio4, Precio5, Precio6, Precio7, Precio8, Precio9, Precio10,
	                                                        CodigoProducto, MargenUtilidad,PorcDescPromocion, ClaveProdServSAT, DesglosarImpuestos, CantidadFiscal, UsaUnidades,
	                                                        Unidad, ClaveUnidadSAT, ClaveUnidadVenta, ClaveUnidadCompra, ControlExistencia, dbo.TiposCategoriasProductos.IdTipoCategoriaProducto
                                                        FROM Productos
                                                        JOIN dbo.Categorias ON dbo.Productos.IdCategoria = dbo.Categorias.IdCategoria 
                                                        JOIN dbo.TiposCategoriasProductos ON dbo.TiposCategoriasProductos.IdTipoCategoriaProducto = dbo.Categorias.IdTipoCategoriaProducto 
                                                        JOIN dbo.EstatusProductos ON dbo.Productos.IdEstatusProducto = dbo.EstatusProductos.IdEstatusProducto 
                                                        WHERE IdEmpresa = @IdEmpresa ORDER BY IdProducto DESC",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Only four columns are returned, for products of every status in the company. There is no
        /// ORDER BY, so callers must not rely on the row order.
        /// </summary>
        public static DataTable ObtenerProductosCualquierEstatusParaImportar(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
	                                                        IdProducto, IdProductoCONTPAQi, Presentaciones, ClaveObjetoImp
                                                        FROM Productos
                                                        WHERE IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Active products only, limited to the columns listed in the query, including the
        /// Asociacion column from vwProductos, newest first.
        /// </summary>
        public static DataTable ObtenerProductosParaAsociacionVendedor(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                int IdEstatusProducto = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT IdEstatusProducto FROM EstatusProductos WHERE EstatusProducto = 'Activo'",
                                        CommandType.Text));

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdProducto, NumeroProducto, Producto, Categoria, Descripcion, PrecioUnitario, PrecioCosto, Asociacion FROM vwProductos WHERE IdEstatusProducto = @IdEstatusProducto AND IdEmpresa = @IdEmpresa ORDER BY IdProducto DESC",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto));

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerProductosCualquierEstatusParaValidarExisteComercial(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // The filtering and columns are decided entirely by the stored procedure of the
                // same name; this method only binds the company id and uses the Faster variant of
                // the helper.
                dt = Sql.ObtenerDTDesdeSPFaster(idLicencia, "ObtenerProductosCualquierEstatusParaValidarExisteComercial", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Obtener Productos con Error de duplicidad (NumeroProducto o Código de Producto se repiten)
        /// </summary>
        /// <param name="idLicencia">ID de la Licencia</param>
        /// <param name="idUsuario">ID del Usuario que ejecuta el proceso</param>
        /// <param name="IdRol">Id del Rol</param>
        /// <param name="IdEmpresa">Id de la Empresa</param>
        /// <returns>DataTable</returns>
        public static DataTable ObtenerProductosRepetidos(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, bool validarRol)
        {
            // When validarRol is false the permission is not consulted and IdEmpresa is used
            // exactly as given, where 0 still means every company because of the CASE filter in
            // the query.
            DataTable dt = new DataTable();
            try
            {
                if (validarRol)
                {
                    bool TieneCorpo = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                    if (TieneCorpo)                    
                        IdEmpresa = 0;
                }

                int IdEstatusProducto = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT IdEstatusProducto FROM EstatusProductos WHERE EstatusProducto = 'Activo'",
                                        CommandType.Text));

                // Each UNION branch self-joins Productos within the same company against a
                // different active product and tags the match with one bit. The bits are 1 for the
                // same NumeroProducto, 2 for the same non-empty CodigoProducto, 4 when this
                // product's CodigoProducto equals another's NumeroProducto, and 8 when this
                // product's NumeroProducto equals another's CodigoProducto. UNION drops identical
                // rows, so several clashing partners still yield one row per bit. SUM then
                // combines the bits, for example 1 + 4 gives Inconsistencia 5. The outer WHERE
                // keeps only products that are themselves active.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DT.IdProducto, DT.IdProductoCONTPAQi, SUM(DT.Inconsistencia) AS Inconsistencia, DT.IdEmpresa FROM (
	                                                            SELECT PC.IdProducto, PC.IdEstatusProducto, PC.IdEmpresa, PC.IdProductoCONTPAQi, 1 AS Inconsistencia FROM Productos PC
		                                                            JOIN Productos P
		                                                            ON (P.NumeroProducto = PC.NumeroProducto AND  P.IdEmpresa = PC.IdEmpresa AND P.IdProducto <> PC.IdProducto AND P.IdEstatusProducto =  @IdEstatusProducto)
	                                                            UNION

	                                                            SELECT PC.IdProducto, PC.IdEstatusProducto, PC.IdEmpresa, PC.IdProductoCONTPAQi, 2 AS Inconsistencia FROM Productos PC
		                                                            JOIN Productos P2
		                                                            ON (P2.CodigoProducto = PC.CodigoProducto AND  P2.IdEmpresa = PC.IdEmpresa AND P2.IdProducto <> PC.IdProducto AND PC.CodigoProducto <> '' AND P2.IdEstatusProducto =  @IdEstatusProducto)
	                                                            UNION

	                                                            SELECT PC.IdProducto, PC.IdEstatusProducto, PC.IdEmpresa, PC.IdProductoCONTPAQi, 4 AS Inconsistencia FROM Productos PC
		                                                            JOIN Productos P3
		                                                            ON (P3.NumeroProducto = PC.CodigoProducto AND  P3.IdEmpresa = PC.IdEmpresa AND P3.IdProducto <> PC.IdProducto AND P3.IdEstatusProducto =  @IdEstatusProducto)
	                                                            UNION

	                                                            SELECT PC.IdProducto, PC.IdEstatusProducto, PC.IdEmpresa, PC.IdProductoCONTPAQi, 8 AS Inconsistencia FROM Productos PC
		                                                            JOIN Productos P4
		                                                            ON (P4.CodigoProducto = PC.NumeroProducto AND  P4.IdEmpresa = PC.IdEmpresa AND P4.IdProducto <> PC.IdProducto AND P4.IdEstatusProducto =  @IdEstatusProducto)
                                                                ) DT
                                                            WHERE DT.IdEstatusProducto = @IdEstatusProducto AND ISNULL(DT.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(DT.IdEmpresa,0) ELSE @IdEmpresa END 
                                                            GROUP BY DT.IdProducto, DT.IdProductoCONTPAQi, DT.IdEmpresa"
                    , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto));

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Runs the same duplicate detection as ObtenerProductosRepetidos, with the same permission
        /// handling, but returns only how many products have at least one inconsistency.
        /// </summary>
        public static int CountProductosRepetidos(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, bool validarRol)
        {
            int cuanto = 0;
            try
            {
                if (validarRol)
                {
                    bool TieneCorpo = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                    if (TieneCorpo)
                        IdEmpresa = 0;
                }

                int IdEstatusProducto = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT IdEstatusProducto FROM EstatusProductos WHERE EstatusProducto = 'Activo'",
                                        CommandType.Text));

                // The grouped query is wrapped as derived table R, which holds one row per
                // product. COUNT(IdProducto) over R therefore counts products, not clashes: a
                // product flagged 1 and 4 adds 1, not 2.
                cuanto = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, @"SELECT COUNT(IdProducto) FROM (SELECT DT.IdProducto, DT.IdProductoCONTPAQi, SUM(DT.Inconsistencia) AS Inconsistencia, DT.IdEmpresa FROM (
	                                                            SELECT PC.IdProducto, PC.IdEstatusProducto, PC.IdEmpresa, PC.IdProductoCONTPAQi, 1 AS Inconsistencia FROM Productos PC
		                                                            JOIN Productos P
		                                                            ON (P.NumeroProducto = PC.NumeroProducto AND  P.IdEmpresa = PC.IdEmpresa AND P.IdProducto <> PC.IdProducto AND P.IdEstatusProducto =  @IdEstatusProducto)
	                                                            UNION

	                                                            SELECT PC.IdProducto, PC.IdEstatusProducto, PC.IdEmpresa, PC.IdProductoCONTPAQi, 2 AS Inconsistencia FROM Productos PC
		                                                            JOIN Productos P2
		                                                            ON (P2.CodigoProducto = PC.CodigoProducto AND  P2.IdEmpresa = PC.IdEmpresa AND P2.IdProducto <> PC.IdProducto AND PC.CodigoProducto <> '' AND P2.IdEstatusProducto =  @IdEstatusProducto)
	                                                            UNION

	                                                            SELECT PC.IdProducto, PC.IdEstatusProducto, PC.IdEmpresa, PC.IdProductoCONTPAQi, 4 AS Inconsistencia FROM Productos PC
		                                                            JOIN Productos P3
		                                                            ON (P3.NumeroProducto = PC.CodigoProducto AND  P3.IdEmpresa = PC.IdEmpresa AND P3.IdProducto <> PC.IdProducto AND P3.IdEstatusProducto =  @IdEstatusProducto)
	                                                            UNION

	                                                            SELECT PC.IdProducto, PC.IdEstatusProducto, PC.IdEmpresa, PC.IdProductoCONTPAQi, 8 AS Inconsistencia FROM Productos PC
		                                                            JOIN Productos P4
		                                                            ON (P4.CodigoProducto = PC.NumeroProducto AND  P4.IdEmpresa = PC.IdEmpresa AND P4.IdProducto <> PC.IdProducto AND P4.IdEstatusProducto =  @IdEstatusProducto)
                                                                ) DT
                                                            WHERE DT.IdEstatusProducto = @IdEstatusProducto AND ISNULL(DT.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(DT.IdEmpresa,0) ELSE @IdEmpresa END 
                                                            GROUP BY DT.IdProducto, DT.IdProductoCONTPAQi, DT.IdEmpresa)R"
                    , CommandType.Text
                    , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto)));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            // Stays 0 both when there are no duplicates and when any step threw, so a zero count
            // alone does not prove that the data is consistent.
            return cuanto;
        }

        /// <summary>
        /// Obtener movimientos de Productos
        /// </summary>
        /// <param name="idLicencia">ID de la Licencia</param>
        /// <param name="idUsuario">ID del Usuario que ejecuta el proceso</param>
        /// <param name="idUsuarioVendedor">ID del Vendedor (si solicita almacenes del vendedor)</param>
        /// <param name="fechaInicial">Fecha Inicial del Rango</param>
        /// <param name="fechaFinal">Fecha Final del Rango</param>
        /// <param name="idAlmacen">ID del Almacén (null para no filtrar por Almacén)</param>
        /// <param name="idProducto">ID del Producto (null para no filtrar por Producto)</param>
        /// <param name="IdRol">Id del Rol del Usuario</param>
        /// <param name="idEmpresa">ID de la Empresa</param>
        /// <param name="soloAlmacenesVendedor">true: Solo los almacenes asigandos | false: Todos los almacenes</param>
        /// <returns>DataTable</returns>
        public static DataTable ObtenerMovimientosProductos(int idLicencia, int idUsuario, int idUsuarioVendedor, DateTime fechaInicial, DateTime fechaFinal, int? idAlmacen, int? idProducto, int IdRol, int idEmpresa, bool soloAlmacenesVendedor)
        {
            // Rows are selected by warehouse in three ways. With soloAlmacenesVendedor set and no
            // idAlmacen, only warehouses linked to idUsuarioVendedor in Vendedores are used. Any
            // idAlmacen restricts to that warehouse whatever the flag. With the flag clear and no
            // idAlmacen, no warehouse restriction applies. A null idProducto disables the product
            // filter, and the date range uses BETWEEN, so both bounds are inclusive.
            DataTable dt = new DataTable();
            try
            {
                // The permission is checked for idUsuario, the user running the report, while the
                // warehouse subquery is bound to idUsuarioVendedor.
                bool TieneCorpo = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                if (TieneCorpo)                
                    idEmpresa = 0;

                // Producto is returned as the id and the name joined by '|*|', for example
                // 15|*|Tornillo, so the consumer can split the id back out. Each LEFT JOIN only
                // applies when IdTipoDocumento equals the value paired with its table, so at most
                // one folio column is non-null per row. Documento is TipoDocumento, a space, and
                // the first non-null folio, falling back to the raw IdReferenciaDocumento.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdMovtoProducto, IdEmpresa, NombreEmpresa, Almacen, CAST(IdProducto AS nvarchar(100)) + '|*|' + Producto Producto, CodigoProducto, FechaHora, TipoMovto, ClaveUnidadBase, Cantidad, Acumulado,
																TipoDocumento + ' ' + CAST(CASE WHEN FolioAj is not null then FolioAj
																WHEN FolioCo is not null then FolioCo
																WHEN FolioTr is not null then FolioTr
																WHEN FolioTrg is not null then FolioTrg
																WHEN FolioVenta is not null then FolioVenta
																WHEN FolioDv is not null THEN FolioDv
																ELSE IdReferenciaDocto
																END AS nvarchar(30)) AS Documento, IdUsuario, Usuario
								        FROM (SELECT IdMovtoProducto, IdEmpresa, NombreEmpresa, Almacen, Producto, CodigoProducto, vwRMP.FechaHora, TipoMovto, ClaveUnidadBase, vwRMP.Cantidad, Acumulado, TipoDocumento, vwRMP.IdProducto,
								        Aj.Tipo + CAST(aj.IdAjuste AS nvarchar(20)) AS FolioAj, tr.Tipo + CAST(tr.IdTransferencia AS nvarchar(20)) AS FolioTr, Cast(co.IdCompra AS nvarchar(20)) AS FolioCo, trg.Serie + CAST(trg.Folio AS nvarchar(20)) AS FolioTrg,
								        pd.Serie + CAST(pd.Folio AS nvarchar(20)) AS FolioVenta, dv.Serie + CAST(dv.Folio AS nvarchar(20)) AS FolioDv, IdUsuario, Usuario, CAST(vwRMP.IdReferenciaDocumento AS nvarchar(20)) AS IdReferenciaDocto 
											         FROM vwReporteMovimientosProductos AS vwRMP
											         LEFT JOIN Ajustes AS Aj ON aj.IdAjuste = vwRMP.IdReferenciaDocumento AND vwrmp.IdTipoDocumento = 6
											         LEFT JOIN Transferencias As Tr ON Tr.IdTransferencia = vwRMP.IdReferenciaDocumento AND vwrmp.IdTipoDocumento = 5
											         LEFT JOIN Compras AS Co ON Co.IdCompra = vwrmp.IdReferenciaDocumento AND vwrmp.IdTipoDocumento = 10
											         LEFT JOIN TransferenciasGlobales AS TrG ON trg.IdTransferenciaGlobal = vwRMP.IdReferenciaDocumento AND vwrmp.IdTipoDocumento = 13
											         LEFT JOIN Pedidos AS pd ON pd.IdPedido = vwrmp.IdReferenciaDocumento AND vwrmp.IdTipoDocumento = 1
											         LEFT JOIN Devoluciones AS Dv on dv.IdDevolucion = vwRMP.IdReferenciaDocumento AND vwrmp.IdTipoDocumento = 8
                                                        WHERE ((@soloVendedor = 1 and @idAlmacen is null and vwRMP.IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
                                                                 or (@idAlmacen is not null and vwRMP.IdAlmacen = @idAlmacen) 
                                                                 or (@soloVendedor = 0 and @idAlmacen is null and vwRMP.IdAlmacen = vwRMP.IdAlmacen)) 
                                                            AND ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END 
                                                            AND vwRMP.IdProducto = CASE WHEN @IdProducto IS NULL THEN vwRMP.IdProducto ELSE @IdProducto END 
                                                            AND vwRMP.FechaHora BETWEEN @FechaInicial AND @FechaFinal) AS TablaMovtos",
                 new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                 new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                 new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                 new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor),
                 new Sql.Parametro("@soloVendedor", SqlDbType.Bit, soloAlmacenesVendedor),
                 new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                 new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
                // Resets the result so that a partly filled table is never returned after a
                // failure.
                dt = new DataTable();
            }
            return dt;
        }
        

        /// <summary>
        /// Returns the summed Cantidad of MovtosProductos in one warehouse recorded strictly after
        /// FechaHoraInicial for one sale. It counts type-1 rows that reference the sale itself,
        /// plus type-10 and type-6 rows for any product that appears in that sale's DetallePedido
        /// lines.
        /// </summary>
        public static decimal ObtenerMovimientosProductos(int idLicencia, int idUsuario, int IdVenta, int IdAlmacen, DateTime FechaHoraInicial)
        {
            decimal SaldoActual = 0;
            try
            {
                // Movement quantities are added with their stored signs, so the result is a net
                // balance that can be negative.
                object SaldoActualProducto = Sql.ObtenerEscalar(idLicencia, @"SELECT SUM(MP.Cantidad) FROM MovtosProductos MP
                                                                LEFT JOIN Pedidos P ON MP.IdReferenciaDocumento =  P.IdPedido
                                                                WHERE ((IdTipoDocumento = 1 AND IdReferenciaDocumento = @IdVenta) OR (IdTipoDocumento = 10 AND (MP.IdProducto IN(SELECT IdProducto FROM DetallePedido WHERE IdPedido = @IdVenta)))
	                                                            OR (IdTipoDocumento = 6 AND (MP.IdProducto IN(SELECT IdProducto FROM DetallePedido WHERE IdPedido = @IdVenta))))
                                                                AND MP.FechaHora > @FechaHoraInicial
	                                                            AND MP.IdAlmacen = @IdAlmacen",
                                                                CommandType.Text,
                                                                new Parametro("@FechaHoraInicial", SqlDbType.DateTime, FechaHoraInicial),
                                                                new Sql.Parametro("@IdVenta", SqlDbType.Int, IdVenta),
                                                                new Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
                

                // SUM over no matching rows yields SQL NULL. Skipping the conversion in that case
                // keeps SaldoActual at 0 instead of making Convert.ToDecimal throw on DBNull.
                if (SaldoActualProducto != DBNull.Value)
                    SaldoActual = Convert.ToDecimal(SaldoActualProducto);
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
            }
            return SaldoActual;
        }

        /// <summary>
        /// Obtener si un producto tiene movimientos
        /// </summary>
        /// <param name="idLicencia">ID de la Licencia</param>
        /// <param name="idUsuario">ID del Usuario que ejecuta el proceso</param>
        /// <param name="idProducto">Id del Producto</param>
        /// <param name="idEmpresa">Id de la Empresa</param>
        /// <returns>true: TieneMovimiento | false: NO tiene movimientos</returns>
        public static bool TieneMovimientosPorProducto(int idLicencia, int idUsuario, int idProducto, int idEmpresa)
        {
            try
            {
                // COUNT(*) without GROUP BY always produces exactly one row, even when nothing
                // matches, so Rows[0] below is present whenever the query succeeds.
                DataTable dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT COUNT(*) AS NumeroMovimientos FROM vwReporteMovimientosProductos 
                     WHERE IdProducto = @IdProducto 
                     AND IdEmpresa = @IdEmpresa",
                     new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));

                // Any count above zero means the product has movements in that company, for
                // example 3 gives true and 0 gives false.
                return (Convert.ToInt32(dt.Rows[0]["NumeroMovimientos"]) > 0);
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Productos.cs");
                // Returning false after an error means a failed lookup reads the same as having no
                // movements, so callers should not treat false as proof that none exist.
                return false;
            }
        }
        #endregion
    }
}

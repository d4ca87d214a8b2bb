/*
 * Builds product lists for sales screens, combo boxes and catalog grids from a licence's database,
 * and fills or empties the commercial product table of one company. Each method works against the
 * licence's context or connection and filters to one company, and some of them treat a company id
 * of 0 as all companies. On any exception the method logs it through Sql.RegistrarError and
 * returns its starting value: null for queries and single rows, an empty table, 0 or false. The
 * IQueryable results are deferred, so they run when the caller enumerates them, outside these try
 * blocks.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    public static partial class Productos
    {
        /// <summary>
        /// Returns the active products of one company, each priced from the chosen price list, plus
        /// the customer's packages when a customer is given, all projected to EProductoVenta.
        /// </summary>
        public static IQueryable ObtenerPorCategoria(int idLicencia, int idUsuario, int idCliente, int IdEmpresa, int ListaPrecios)
        {            
            // Stays null if getting the context or building the query throws.
            IQueryable<EProductoVenta> Productos = null;

            // Out-of-range lists fall back to list 1, so 0, 11 or -3 all price from
            // PrecioUnitario.
            try
            {
                //El servicio NO soporta más de 10 listas
                if (ListaPrecios < 1 || ListaPrecios > 10)
                    ListaPrecios = 1;

                // Every query below runs against this licence's context.
                DBDorreZa DB = DBDorreZa.GetDBContext(idLicencia);

                // List 1 reads PrecioUnitario, and any other list n reads the property named
                // "Precio" plus n through reflection, cast to decimal; for example, list 4 reads
                // "Precio4".
                Productos = DB.Productos.Where(p => p.IdEstatusProducto == (int)EstatusProducto.Activo && p.IdEmpresa == IdEmpresa)
                            .Select(p => new EProductoVenta
                            {
                                IdProducto = p.IdProducto,
                                NumeroProducto = p.NumeroProducto,
                                CodigoProducto = p.CodigoProducto,
                                Producto = p.Producto,
                                Descripcion = p.Descripcion,
                                UsaUnidades = p.UsaUnidades,
                                PrecioUnitario = ListaPrecios == 1 ? p.PrecioUnitario : (decimal)(p.GetType().GetProperty("Precio" + ListaPrecios.ToString()).GetValue(p, null))
                            });

                // Packages are added only for a positive customer id; with 0 or a negative id only
                // products are returned.
                if (idCliente > 0)
                {
                    // Adds packages that belong to this customer, or that apply to all customers
                    // of a client in the same company, and are not marked Baja; the package id
                    // becomes IdProducto, the code fills both number fields, and the price is 0.
                    // Union is a set union, so rows equal in every field appear once.
                    Productos = Productos.Union(DB.PaqueteCombos
                                                    .Where(p => (p.IdCliente == idCliente || (p.AplicaTodosClientes && p.Cliente.IdEmpresa == IdEmpresa)) && !p.Baja)
                                                    .Select(p => new EProductoVenta
                                                    {
                                                        IdProducto = p.IdPaquete,
                                                        NumeroProducto = p.Codigo,
                                                        CodigoProducto = p.Codigo,
                                                        Producto = p.Descripcion,
                                                        Descripcion = p.Descripcion,
                                                        UsaUnidades = false,
                                                        PrecioUnitario = 0
                                                    }));
                }

                // Productos paquete                
                Sql.ObtenerDTDesdeQuery(idLicencia, @"DECLARE @sql NVARCHAR(MAX)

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
                                                            ''{""Icon"":""fas fa-shopping-bag"",""Color"":""#9f75e5"",""Tamaño"":""2.0em"",""Search"":""""}'', ''{""Color"":""btn-outline-primary""}'', 1
                                                            FROM vwPaquetes
                                                            WHERE(IdCliente = ' + CAST(@IdCliente AS NVARCHAR(MAX)) + ' 
														    OR(AplicaTodosClientes = 1 AND IdEmpresa = ' + CAST(@IdEmpresa AS NVARCHAR(MAX)) + ')) AND Baja = 0 ORDER BY NumeroProducto'

                                                            EXEC sp_executesql @sql",
                                                            new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                                                            new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                            new Sql.Parametro("@ListaPrecios", SqlDbType.NVarChar, ListaPrecios.ToString(), -1)
                                                        );
            }
            catch (Exception error)
            {
                // The method name is the source recorded with the error; Productos keeps whatever
                // was assigned before the failure.
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Productos.ObtenerPorCategoria");
            }

            // The query has not run yet; it executes when the caller enumerates it.
            return Productos;
        }

        /// <summary>
        /// Same product list without prices, for combo boxes; packages are added whenever
        /// IdClientePaquete has a value.
        /// </summary>
        public static IQueryable<EProductoCombo> ObtenerParaCombo(int IdLicencia, int idUsuario, int IdEmpresa, int? IdClientePaquete)
        {
            IQueryable<EProductoCombo> Productos = null;

            try
            {
                DBDorreZa DB = DBDorreZa.GetDBContext(IdLicencia);

                Productos = DB.Productos.Where(p => p.IdEstatusProducto == (int)EstatusProducto.Activo && p.IdEmpresa == IdEmpresa)
                            .Select(p => new EProductoCombo
                            {
                                IdProducto = p.IdProducto,
                                NumeroProducto = p.NumeroProducto,
                                CodigoProducto = p.CodigoProducto,
                                Producto = p.Producto,
                                Descripcion = p.Descripcion,
                                UsaUnidades = p.UsaUnidades
                            });

                // This tests only for a value, so a customer id of 0 still adds the packages
                // marked AplicaTodosClientes for the company.
                if (IdClientePaquete.HasValue)
                {
                    // The nullable id is compared with IdCliente; the package filter is the same
                    // as in ObtenerPorCategoria.
                    Productos = Productos.Union(DB.PaqueteCombos
                                                    .Where(p => (p.IdCliente == IdClientePaquete || (p.AplicaTodosClientes && p.Cliente.IdEmpresa == IdEmpresa)) && !p.Baja)
                                                    .Select(p => new EProductoCombo
                                                    {
                                                        IdProducto = p.IdPaquete,
                                                        NumeroProducto = p.Codigo,
                                                        CodigoProducto = p.Codigo,
                                                        Producto = p.Descripcion,
                                                        Descripcion = p.Descripcion,
                                                        UsaUnidades = false,
                                                    }));
                }
            }
            catch (Exception error)
            {
                // On failure the error is logged and the method returns null or the query built so
                // far.
                Sql.RegistrarError(IdLicencia, idUsuario, error.Message, error.ToString(), "Productos.ObtenerParaCombo");
            }

            return Productos;
        }

        /// <summary>
        /// Returns at most one active product of the company; no ordering is applied, so the
        /// database decides which row comes back.
        /// </summary>
        public static IQueryable<EProductoCombo> ObtenerParaComboTOP1(int IdLicencia, int idUsuario, int IdEmpresa)
        {
            IQueryable<EProductoCombo> Productos = null;

            try
            {
                DBDorreZa DB = DBDorreZa.GetDBContext(IdLicencia);

                Productos = DB.Productos
                                .Where(p => p.IdEstatusProducto == (int)EstatusProducto.Activo && p.IdEmpresa == IdEmpresa)
                                .Select(p => new EProductoCombo
                                {
                                    IdProducto = p.IdProducto,
                                    NumeroProducto = p.NumeroProducto,
                                    CodigoProducto = p.CodigoProducto,
                                    Producto = p.Producto,
                                    Descripcion = p.Descripcion,
                                    UsaUnidades = p.UsaUnidades
                                })
                                .Take(1);
            }
            catch (Exception error)
            {
                // Any error while building the query is logged and the method returns null.
                Sql.RegistrarError(IdLicencia, idUsuario, error.Message, error.ToString(), "Productos.ObtenerParaCombo");
            }

            return Productos;
        }

        /// <summary>
        /// A plain int fourth argument binds to this overload, not the int? one; for example,
        /// ObtenerParaCombo(l, u, e, 5) takes the role path.
        /// </summary>
        public static IQueryable<EProductoCombo> ObtenerParaCombo(int IdLicencia, int idUsuario, int IdEmpresa, int IdRol)
        {
            IQueryable<EProductoCombo> Productos = null;

            try
            {
                DBDorreZa DB = DBDorreZa.GetDBContext(IdLicencia);

                // Set only when a role is given; otherwise the company filter stays as passed.
                Boolean permiso;

                // Only a positive role is checked against "ConsultarInfoTodasEmpresasWeb"; if the
                // check passes, IdEmpresa becomes 0 and every company's products are listed.
                if (IdRol > 0)
                {

                    //Se valida si el rol puede consultar todas las empresas.
                     permiso = Permisos.ValidaPermisoWeb(IdLicencia, idUsuario, IdRol, 
                        "ConsultarInfoTodasEmpresasWeb", 2);
                    if (permiso) IdEmpresa = 0;
                }
                Productos = DB.Productos
                    .Where(p => p.IdEstatusProducto == (int)EstatusProducto.Activo && p.IdEmpresa == (IdEmpresa == 0 ? p.IdEmpresa : IdEmpresa))
                    .Select(p => new EProductoCombo
                    {
                        IdProducto = 0,
                        NumeroProducto = "",
                        CodigoProducto = "",
                        Producto = "Todos",
                        Descripcion = "",
                        UsaUnidades = false,
                        NombreEmpresa = ""
                    })
                    .Take(1)
                    .Union(
                     DB.Productos
                    .Where(p => p.IdEstatusProducto == (int)EstatusProducto.Activo && p.IdEmpresa == (IdEmpresa == 0 ? p.IdEmpresa : IdEmpresa))
                    .Select(p => new EProductoCombo
                    {
                        IdProducto = p.IdProducto,
                        NumeroProducto = p.NumeroProducto,
                        CodigoProducto = p.CodigoProducto,
                        Producto = p.Producto,
                        Descripcion = p.Descripcion,
                        UsaUnidades = p.UsaUnidades,
                        NombreEmpresa = p.Empresa.Nombre
                    })
                    );
            }
            catch (Exception error)
            {
                // On failure the error is logged and null, or the query built so far, is returned.
                Sql.RegistrarError(IdLicencia, idUsuario, error.Message, error.ToString(), "Productos.ObtenerParaCombo");
            }

            return Productos;
        }
        /// <summary>
        /// Returns one page of the product catalog from the stored procedure
        /// ObtenerCatalogoProductos; if MaxRecords is 0 or less, the database is not queried and
        /// the table comes back empty.
        /// </summary>
        public static DataTable ObtenerCatalogoP(int IdLicencia, int idUsuario, int IdEmpresa, Boolean TodasEmpresas, string Filtro, int StartRecord, int MaxRecords, string SortColumn)
        {
            DataTable DT = new DataTable();

            try
            {
                if (MaxRecords > 0)
                {
                    // A null or empty filter is sent as an empty string; otherwise the text from
                    // Sql.FiltroValido is sent with "WHERE " in front.
                    Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + Sql.FiltroValido(Filtro);

                    // 0 is sent as the company when all companies are requested.
                    if (TodasEmpresas)
                        IdEmpresa = 0;

                    DT = Sql.ObtenerDTDesdeSP(IdLicencia, "ObtenerCatalogoProductos",

                     new Sql.Parametro("@SortColumn", SqlDbType.NVarChar, SortColumn),
                     new Sql.Parametro("@Filtro", SqlDbType.NVarChar, Filtro),
                     new Sql.Parametro("@StartRecord", SqlDbType.Int, StartRecord),
                     new Sql.Parametro("@MaxRecords", SqlDbType.Int, MaxRecords),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                     );
                }
            }
            catch (Exception error)
            {
                Sql.RegistrarError(IdLicencia, idUsuario, error.Message, error.ToString(), "Productos.ObtenerCatalogoP");
            }

            // Empty when no page was requested or the call failed.
            return DT;
        }
        /// <summary>
        /// Counts the active products with a positive id in vwProductos for one company, or for all
        /// companies, narrowed by an optional filter.
        /// </summary>
        public static int ObtenerCantidadCatalogoP(int idLicencia, int idUsuario, int idEmpresa, bool TodasEmpresas, string Filtro)
        {
            int cantidad = 0;

            try
            {
                if (TodasEmpresas)
                    idEmpresa = 0;

                // The filter is joined with "AND " because the query below already has a WHERE
                // clause.
                Filtro = string.IsNullOrEmpty(Filtro) ? "" : "AND " + Sql.FiltroValido(Filtro);

                // When @IdEmpresa is 0, the CASE yields each row's own ISNULL(IdEmpresa,0), so all
                // rows pass, even those without a company; with 7, only rows of company 7 pass.
                object Obj = Sql.ObtenerEscalar(idLicencia, @"SELECT COUNT(*) FROM vwProductos vp WHERE vp.IdProducto > 0 AND vp.IdEstatusProducto = 1
                            AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END " + Filtro
                                , CommandType.Text, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));

                // A null or non-numeric scalar makes TryParse fail and leaves cantidad at 0; a
                // scalar of 42 is read through "42" as 42.
                Int32.TryParse(Obj != null ? Obj.ToString() : null, out cantidad);

            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Productos.ObtenerCantidadCatalogoP");
            }

            // Also 0 when the query throws, after the error is logged.
            return cantidad;
        }

        /// <summary>
        /// Returns the deferred query over every ProductosComercial row of one company; Select(P
        /// =&gt; P) passes each row through unchanged.
        /// </summary>
        public static IQueryable<EProductoCatalogoComercial> ObtenerCatalogoComercial(int IdLicencia, int idUsuario, int IdEmpresa)
        {
            IQueryable<EProductoCatalogoComercial> Productos = null;

            try
            {
                DBDorreZa DB = DBDorreZa.GetDBContext(IdLicencia);

                Productos = DB.ProductosComercial
                            .Select(P => P)
                            .Where(P => P.IdEmpresa == IdEmpresa);

            }
            catch (Exception error)
            {
                Sql.RegistrarError(IdLicencia, idUsuario, error.Message, error.ToString(), "Productos.ObtenerCatalogoComercial");
            }

            return Productos;
        }

        /// <summary>
        /// Returns the first commercial row that matches both the company and the product id, or
        /// null when none matches or the query fails.
        /// </summary>
        public static EProductoCatalogoComercial ObtenerTemporalComercial(int IdLicencia, int idUsuario, int IdEmpresa, int IdProducto)
        {
            EProductoCatalogoComercial Producto = null;

            try
            {
                DBDorreZa DB = DBDorreZa.GetDBContext(IdLicencia);

                Producto = DB.ProductosComercial
                            .Where(P => P.IdEmpresa == IdEmpresa && P.idproducto == IdProducto)
                            .FirstOrDefault();
            }
            catch (Exception error)
            {
                Sql.RegistrarError(IdLicencia, idUsuario, error.Message, error.ToString(), "Productos.ObtenerTemporalComercial");
            }

            return Producto;
        }

        /// <summary>
        /// Bulk-inserts every row of dtProductosComercial into ProductosComercial over a connection
        /// of its own; returns true only after the copy finishes.
        /// </summary>
        public static bool AgregarProductosComercial(int idLicencia, int idUsuario, int IdEmpresa, DataTable dtProductosComercial)
        {
            // The connection comes from the licence's connection string and is closed in the
            // finally block, whether or not the copy succeeds.
            SqlConnection DBConnection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            DBConnection.Open();

            bool resultado = false;

            try
            {
                // Disposing the bulk copy does not close the connection; the finally block does
                // that.
                using (var bulkCopy = new SqlBulkCopy(DBConnection))
                {
                    bulkCopy.DestinationTableName = "ProductosComercial";

                    // Each DataTable column maps to the destination column with the same name, so
                    // every column name must exist in ProductosComercial; destination columns
                    // missing from the DataTable get no mapping.
                    foreach (DataColumn column in dtProductosComercial.Columns)
                        bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);

                    bulkCopy.WriteToServer(dtProductosComercial);
                }

                // Reached only if WriteToServer returns without throwing.
                resultado = true;

            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Productos.AgregarProductosComercial");
            }
            finally
            { DBConnection?.Close(); }

            // False means the error was logged.
            return resultado;
        }

        /// <summary>
        /// Deletes the company's commercial products through the stored procedure
        /// EliminarProductosComercial; returns true when the call does not throw.
        /// </summary>
        public static bool LimpiarProductosComercial(int idLicencia, int idUsuario, int IdEmpresa)
        {            
            bool resultado = false;

            try
            {
                Sql.EjecutarSP(idLicencia, "EliminarProductosComercial", 
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                    );

                // True means only that no exception occurred; the number of rows deleted is not
                // checked.
                resultado = true;
            }
            catch (Exception error)
            {
                // On failure the error is logged and false is returned.
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Productos.LimpiarProductosComercial");
            }            

            return resultado;
        }

    }
}

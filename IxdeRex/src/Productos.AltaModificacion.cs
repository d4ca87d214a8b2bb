/*
 * Data access for products in a catalog kept per license and per company. It adds and edits
 * products with a list price, a cost, nine more prices and SAT keys, changes product status, and
 * looks up prices and IEPS. It also searches the vwProductos view and measures how much stock
 * pending orders already hold. Each method takes idLicencia and idUsuario, wraps its Sql helper
 * calls in try/catch, and logs any exception through Sql.RegistrarError with "Productos.cs". On
 * failure it returns a default (0, an empty DataTable, false or "Error") rather than throwing. No
 * fields are declared here, so the methods share no state and need no call order.
 */
using IxdeRex.Entidades;
using Microsoft.Win32;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Windows.Forms;
using Keys = System.Windows.Forms.Keys;

namespace IxdeRex
{
    public static partial class Productos
    {
        #region CRUD
        /// <summary>
        /// Inserts a product through the stored procedure AgregarProductoExtendidoConPreciosRetId2
        /// and returns the scalar that procedure yields, converted to int. The parameter list
        /// matches AgregarProductoExtendidoConPreciosRetDT, so a new product column has to be added
        /// to both methods and to both procedures. ClaveObjetoImp is the only argument normalised
        /// before binding: empty or whitespace text is sent as null rather than as a blank string.
        /// </summary>
        public static int AgregarProductoExtendidoConPreciosRetId(
            int idLicencia, int idUsuario, int idCategoria, string numeroProducto, string producto, string descripcion, decimal precioUnitario,
            decimal precioCosto, decimal porcentajeDescuento, string unidad, string noIdentificacion, decimal precio2, decimal precio3, decimal precio4,
            decimal precio5, decimal precio6, decimal precio7, decimal precio8, decimal precio9, decimal precio10, decimal ieps, bool presentaciones, string codigoProducto,
            string ClaveProdServSAT, string DescripcionClaveProdServSAT, string ClaveUnidadSAT, string NombreClaveUnidadSAT, decimal MargenUtilidad,
            decimal PorcDescPromocion, int IdProductoCONTPAQi, int IdEmpresa, bool DesglosarImpuestos, decimal CantidadFiscal, bool UsaUnidades, string ClaveUnidadVenta, string ClaveUnidadCompra, string ClaveObjetoImp)
        {
            // Stays 0 when the call throws, so a caller cannot tell a failed insert from one whose
            // scalar converted to 0. Check for 0 before using the id.
            int idProducto = 0;
            try
            {
                // Convert.ToInt32 turns a null scalar into 0 but throws on DBNull. In that case
                // the catch below runs and 0 is still returned.
                idProducto = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarProductoExtendidoConPreciosRetId2",
                    CommandType.StoredProcedure, new Sql.Parametro[] {
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, idCategoria),
                    new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, numeroProducto),
                    new Sql.Parametro("@Producto", SqlDbType.NVarChar, producto),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, descripcion),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, precioUnitario),
                    new Sql.Parametro("@PrecioCosto", SqlDbType.Money, precioCosto),
                    new Sql.Parametro("@PorcentajeDescuento", SqlDbType.Decimal, porcentajeDescuento),
                    new Sql.Parametro("@Unidad", SqlDbType.NVarChar, unidad),
                    new Sql.Parametro("@NoIdentificacion", SqlDbType.NVarChar, noIdentificacion),
                    new Sql.Parametro("@Precio2", SqlDbType.Money, precio2),
                    new Sql.Parametro("@Precio3", SqlDbType.Money, precio3),
                    new Sql.Parametro("@Precio4", SqlDbType.Money, precio4),
                    new Sql.Parametro("@Precio5", SqlDbType.Money, precio5),
                    new Sql.Parametro("@Precio6", SqlDbType.Money, precio6),
                    new Sql.Parametro("@Precio7", SqlDbType.Money, precio7),
                    new Sql.Parametro("@Precio8", SqlDbType.Money, precio8),
                    new Sql.Parametro("@Precio9", SqlDbType.Money, precio9),
                    new Sql.Parametro("@Precio10", SqlDbType.Money, precio10),
                    new Sql.Parametro("@IEPS", SqlDbType.Money, ieps),
                    new Sql.Parametro("@Presentaciones", SqlDbType.Bit, presentaciones),
                    new Sql.Parametro("@CodigoProducto", SqlDbType.NVarChar, codigoProducto),
                    new Sql.Parametro("@ClaveProdServSAT", SqlDbType.NVarChar, ClaveProdServSAT),
                    new Sql.Parametro("@DescripcionClaveProdServSAT", SqlDbType.NVarChar, DescripcionClaveProdServSAT),
                    new Sql.Parametro("@ClaveUnidadSAT", SqlDbType.NVarChar, ClaveUnidadSAT),
                    new Sql.Parametro("@NombreClaveUnidadSAT", SqlDbType.NVarChar, NombreClaveUnidadSAT),
                    new Sql.Parametro("@MargenUtilidad", SqlDbType.Decimal, MargenUtilidad),
                    new Sql.Parametro("@PorcDescPromocion", SqlDbType.Decimal, PorcDescPromocion),
                    new Sql.Parametro("@IdProductoCONTPAQi", SqlDbType.Int, IdProductoCONTPAQi),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, CantidadFiscal),
                    new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos),
                    new Sql.Parametro("@UsaUnidades", SqlDbType.Bit, UsaUnidades),
                    new Sql.Parametro("@ClaveUnidadVenta", SqlDbType.NVarChar, ClaveUnidadVenta),
                    new Sql.Parametro("@ClaveUnidadCompra", SqlDbType.NVarChar, ClaveUnidadCompra),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@ClaveObjetoImp", SqlDbType.NVarChar, string.IsNullOrWhiteSpace(ClaveObjetoImp) ? null : ClaveObjetoImp)
                }));
            }
            catch (Exception Ex)
            {
                // The exception is logged and swallowed, and the 0 set above is returned. Nothing
                // here rolls back anything the procedure may already have written.
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            // On success this holds the id from the procedure, for example 1542. On any failure it
            // holds 0.
            return idProducto;
        }

        /// <summary>
        /// Same insert as AgregarProductoExtendidoConPreciosRetId, with identical parameters and
        /// ClaveObjetoImp handling. It calls AgregarProductoExtendidoConPrecios2 through
        /// ObtenerDTDesdeSP and returns whatever table that procedure produces, instead of a single
        /// id. Use it when the caller needs the row data back and not just the key.
        /// </summary>
        public static DataTable AgregarProductoExtendidoConPreciosRetDT(
            int idLicencia, int idUsuario, int idCategoria, string numeroProducto, string producto, string descripcion, decimal precioUnitario,
            decimal precioCosto, decimal porcentajeDescuento, string unidad, string noIdentificacion, decimal precio2, decimal precio3, decimal precio4,
            decimal precio5, decimal precio6, decimal precio7, decimal precio8, decimal precio9, decimal precio10, decimal ieps, bool presentaciones, string codigoProducto,
            string ClaveProdServSAT, string DescripcionClaveProdServSAT, string ClaveUnidadSAT, string NombreClaveUnidadSAT, decimal MargenUtilidad,
            decimal PorcDescPromocion, int IdProductoCONTPAQi, int IdEmpresa, bool DesglosarImpuestos, decimal CantidadFiscal, bool UsaUnidades, string ClaveUnidadVenta, string ClaveUnidadCompra, string ClaveObjetoImp)
        {
            // Created up front so the method never returns an unassigned table. If the procedure
            // call throws before the assignment, this empty table with no columns is what comes
            // back.
            DataTable DTProdcuto = new DataTable();
            try
            {
                // The returned table replaces the empty one only when ObtenerDTDesdeSP completes.
                // Callers should check Rows.Count before reading the first row.
                DTProdcuto = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoExtendidoConPrecios2",
                    new Sql.Parametro[] {
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, idCategoria),
                    new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, numeroProducto),
                    new Sql.Parametro("@Producto", SqlDbType.NVarChar, producto),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, descripcion),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, precioUnitario),
                    new Sql.Parametro("@PrecioCosto", SqlDbType.Money, precioCosto),
                    new Sql.Parametro("@PorcentajeDescuento", SqlDbType.Decimal, porcentajeDescuento),
                    new Sql.Parametro("@Unidad", SqlDbType.NVarChar, unidad),
                    new Sql.Parametro("@NoIdentificacion", SqlDbType.NVarChar, noIdentificacion),
                    new Sql.Parametro("@Precio2", SqlDbType.Money, precio2),
                    new Sql.Parametro("@Precio3", SqlDbType.Money, precio3),
                    new Sql.Parametro("@Precio4", SqlDbType.Money, precio4),
                    new Sql.Parametro("@Precio5", SqlDbType.Money, precio5),
                    new Sql.Parametro("@Precio6", SqlDbType.Money, precio6),
                    new Sql.Parametro("@Precio7", SqlDbType.Money, precio7),
                    new Sql.Parametro("@Precio8", SqlDbType.Money, precio8),
                    new Sql.Parametro("@Precio9", SqlDbType.Money, precio9),
                    new Sql.Parametro("@Precio10", SqlDbType.Money, precio10),
                    new Sql.Parametro("@IEPS", SqlDbType.Money, ieps),
                    new Sql.Parametro("@Presentaciones", SqlDbType.Bit, presentaciones),
                    new Sql.Parametro("@CodigoProducto", SqlDbType.NVarChar, codigoProducto),
                    new Sql.Parametro("@ClaveProdServSAT", SqlDbType.NVarChar, ClaveProdServSAT),
                    new Sql.Parametro("@DescripcionClaveProdServSAT", SqlDbType.NVarChar, DescripcionClaveProdServSAT),
                    new Sql.Parametro("@ClaveUnidadSAT", SqlDbType.NVarChar, ClaveUnidadSAT),
                    new Sql.Parametro("@NombreClaveUnidadSAT", SqlDbType.NVarChar, NombreClaveUnidadSAT),
                    new Sql.Parametro("@MargenUtilidad", SqlDbType.Decimal, MargenUtilidad),
                    new Sql.Parametro("@PorcDescPromocion", SqlDbType.Decimal, PorcDescPromocion),
                    new Sql.Parametro("@IdProductoCONTPAQi", SqlDbType.Int, IdProductoCONTPAQi),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, CantidadFiscal),
                    new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos),
                    new Sql.Parametro("@UsaUnidades", SqlDbType.Bit, UsaUnidades),
                    new Sql.Parametro("@ClaveUnidadVenta", SqlDbType.NVarChar, ClaveUnidadVenta),
                    new Sql.Parametro("@ClaveUnidadCompra", SqlDbType.NVarChar, ClaveUnidadCompra),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@ClaveObjetoImp", SqlDbType.NVarChar, string.IsNullOrWhiteSpace(ClaveObjetoImp) ? null : ClaveObjetoImp)
                });
            }
            catch (Exception Ex)
            {
                // After logging, the method falls through to return the empty table created above.
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            return DTProdcuto;
        }

        /// <summary>
        /// Updates an existing product by idProducto through ModificarProductoExtendidoConPrecios2.
        /// It returns true when EjecutarSP completes and false when it throws. In this signature
        /// NumeroProducto comes after IdProductoCONTPAQi, while in the insert methods
        /// numeroProducto is the fourth argument. Positional calls copied from an insert call
        /// therefore need reordering, or strings land in the wrong slot.
        /// </summary>
        public static bool ModificarProductoExtendidoConPrecios(
            int idLicencia, int idUsuario, int idProducto, int idCategoria, string producto, string descripcion, decimal precioUnitario,
            decimal precioCosto, decimal porcentajeDescuento, string unidad, string noIdentificacion, decimal precio2, decimal precio3, decimal precio4,
            decimal precio5, decimal precio6, decimal precio7, decimal precio8, decimal precio9, decimal precio10, decimal ieps, bool presentaciones, string codigoProducto,
            string ClaveProdServSAT, string DescripcionClaveProdServSAT, string ClaveUnidadSAT, string NombreClaveUnidadSAT, decimal MargenUtilidad,
            decimal PorcDescPromocion, int IdProductoCONTPAQi, string NumeroProducto, int IdEmpresa, bool DesglosarImpuestos, decimal CantidadFiscal,
            bool UsaUnidades, string ClaveUnidadVenta, string ClaveUnidadCompra, string ClaveObjetoImp)
        {
            try
            {
                // All fields are sent on every update, so a caller that wants to change one value
                // must pass the current values of all the others. Any argument left at a default
                // such as 0 or null is written as given.
                Sql.EjecutarSP(idLicencia, "ModificarProductoExtendidoConPrecios2", new Sql.Parametro[] {
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                    new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, NumeroProducto),
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, idCategoria),
                    new Sql.Parametro("@Producto", SqlDbType.NVarChar, producto),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, descripcion),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, precioUnitario),
                    new Sql.Parametro("@PrecioCosto", SqlDbType.Money, precioCosto),
                    new Sql.Parametro("@PorcentajeDescuento", SqlDbType.Decimal, porcentajeDescuento),
                    new Sql.Parametro("@Unidad", SqlDbType.NVarChar, unidad),
                    new Sql.Parametro("@NoIdentificacion", SqlDbType.NVarChar, noIdentificacion),
                    new Sql.Parametro("@Precio2", SqlDbType.Money, precio2),
                    new Sql.Parametro("@Precio3", SqlDbType.Money, precio3),
                    new Sql.Parametro("@Precio4", SqlDbType.Money, precio4),
                    new Sql.Parametro("@Precio5", SqlDbType.Money, precio5),
                    new Sql.Parametro("@Precio6", SqlDbType.Money, precio6),
                    new Sql.Parametro("@Precio7", SqlDbType.Money, precio7),
                    new Sql.Parametro("@Precio8", SqlDbType.Money, precio8),
                    new Sql.Parametro("@Precio9", SqlDbType.Money, precio9),
                    new Sql.Parametro("@Precio10", SqlDbType.Money, precio10),
                    new Sql.Parametro("@IEPS", SqlDbType.Money, ieps),
                    new Sql.Parametro("@Presentaciones", SqlDbType.Bit, presentaciones),
                    new Sql.Parametro("@CodigoProducto", SqlDbType.NVarChar, codigoProducto),
                    new Sql.Parametro("@ClaveProdServSAT", SqlDbType.NVarChar, ClaveProdServSAT),
                    new Sql.Parametro("@DescripcionClaveProdServSAT", SqlDbType.NVarChar, DescripcionClaveProdServSAT),
                    new Sql.Parametro("@ClaveUnidadSAT", SqlDbType.NVarChar, ClaveUnidadSAT),
                    new Sql.Parametro("@NombreClaveUnidadSAT", SqlDbType.NVarChar, NombreClaveUnidadSAT),
                    new Sql.Parametro("@MargenUtilidad", SqlDbType.Decimal, MargenUtilidad),
                    new Sql.Parametro("@PorcDescPromocion", SqlDbType.Decimal, PorcDescPromocion),
                    new Sql.Parametro("@IdProductoCONTPAQi", SqlDbType.Int, IdProductoCONTPAQi),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, CantidadFiscal),
                    new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos),
                    new Sql.Parametro("@UsaUnidades", SqlDbType.Bit, UsaUnidades),
                    new Sql.Parametro("@ClaveUnidadVenta", SqlDbType.NVarChar, ClaveUnidadVenta),
                    new Sql.Parametro("@ClaveUnidadCompra", SqlDbType.NVarChar, ClaveUnidadCompra),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@ClaveObjetoImp", SqlDbType.NVarChar, string.IsNullOrWhiteSpace(ClaveObjetoImp) ? null : ClaveObjetoImp)
                });
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
                // The only failure signal is false. The exception detail goes to the error log,
                // not to the caller.
                return false;
            }
            // True means only that EjecutarSP returned without an exception. It does not confirm
            // that a row with this idProducto existed or was changed.
            return true;
        }

        /// <summary>
        /// Returns the unit price that ObtenerPrecioUnitarioProductoPorCliente yields for this
        /// product and client, or 0 when there is no product or when the lookup fails.
        /// </summary>
        public static decimal ObtenerPrecioProductoPorCliente(int idLicencia, int idUsuario, int idProducto, int idCliente)
        {
            decimal precio = 0;
            try
            {
                // An idProducto of 0 skips the database round trip entirely and the method returns
                // 0. Callers can pass an empty selection without an error being logged.
                if (idProducto != 0)
                    precio = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "ObtenerPrecioUnitarioProductoPorCliente",
                        CommandType.StoredProcedure, new Sql.Parametro[] {
                        new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                        new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente)
                    }));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            // A price of 0 can mean no product, a failed query, or a real zero price. Callers that
            // must tell these apart need another check.
            return precio;
        }

        /// <summary>
        /// Loads stock levels for one company from ObtenerExistenciasProductosPorEmpresa. On
        /// failure it returns a fresh empty table instead of null.
        /// </summary>
        public static DataTable ObtenerExistenciasPorEmpresa(int idLicencia, int idUsuario, int idEmpresa)
        {
            // Left unassigned on purpose. Both the try path and the catch path assign it, which
            // satisfies C# definite assignment before the return.
            DataTable dtExistencias;
            try
            {
                dtExistencias = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerExistenciasProductosPorEmpresa",
                 new Sql.Parametro[] {
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                });
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
                // Gives callers an empty DataTable on error, so loops over Rows run zero times
                // instead of failing on null.
                dtExistencias = new DataTable();
            }
            return dtExistencias;
        }

        /// <summary>
        /// Reads the IEPS value of one product through the stored procedure
        /// ObtenerIEPSPorIdProducto. It returns 0 when the call throws or the scalar cannot be
        /// converted.
        /// </summary>
        public static decimal ObtenerIEPSPorIdProducto(int idLicencia, int idUsuario, int idProducto)
        {
            decimal ieps = 0;
            try
            {
                // The array type is inferred as Sql.Parametro[] from its single element.
                // Convert.ToDecimal maps a null scalar to 0 and throws on DBNull, and the catch
                // below handles that case.
                ieps = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "ObtenerIEPSPorIdProducto",
                        CommandType.StoredProcedure, new[] {
                        new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto)
                    }));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            return ieps;
        }

        /// <summary>
        /// Tells whether the product with this NumeroProducto in this company has Presentaciones
        /// set, read as a single value from vwProductos with an inline parameterised query.
        /// </summary>
        public static bool ObtenerPresentacionesProductoPorNumeroProducto(int idLicencia, int idUsuario, string numeroProducto, int IdEmpresa)
        {
            bool presentaciones = false;
            try
            {
                // Convert.ToBoolean returns false for a null scalar, so an unknown NumeroProducto
                // gives false without logging. A DBNull column value throws instead, is logged,
                // and also ends as false.
                presentaciones = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "SELECT Presentaciones FROM vwProductos WHERE NumeroProducto = @NumeroProducto AND IdEmpresa = @IdEmpresa"
                    , CommandType.Text, new[] {
                        new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, numeroProducto),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                    }));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            return presentaciones;
        }
        /// <summary>
        /// Exact-match lookup by CodigoProducto, limited to rows with IdEstatusProducto = 1 in the
        /// given company. It returns every column of vwProductos, or an empty table when nothing
        /// matches or the query fails.
        /// </summary>
        public static DataTable ObtenerProductoPorCodigoProducto(int idLicencia, int idUsuario, string codigoProducto, int IdEmpresa)
        {
            DataTable dtProductos = new DataTable();
            try
            {
                // Parameters are bound by name, so their order in the array does not have to
                // follow their order in the SQL text.
                dtProductos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos WHERE codigoProducto = @CodigoProducto and IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                            new Sql.Parametro("@CodigoProducto", SqlDbType.NVarChar, codigoProducto)
                    });
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            return dtProductos;
        }

        /// <summary>
        /// Free-text product search on vwProductos, limited to IdEstatusProducto = 1 and to one
        /// company. It picks one of three query shapes from which of the two search strings is
        /// non-empty. Matching is substring matching through LIKE '%' + value + '%'. When both
        /// strings are empty, none of the branches runs and the initial empty table is returned.
        /// </summary>
        public static DataTable ObtenerProductoPorNumeroCodigoProductoLIKE(int idLicencia, int idUsuario, string NumeroCodigoProducto, string Producto, int IdEmpresa)
        {
            DataTable dtProductos = new DataTable();
            try
            {
                // Only the number or code was typed. For example, "A12" first matches
                // NumeroProducto values such as "XA123". Only if that finds nothing is
                // CodigoProducto searched the same way.
                if (NumeroCodigoProducto != "" && Producto == "")
                {
                    dtProductos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos WHERE NumeroProducto LIKE '%' + @NumeroCodigoProducto + '%' and IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa",
                        new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                            new Sql.Parametro("@NumeroCodigoProducto", SqlDbType.NVarChar, NumeroCodigoProducto ?? "") });

                    // The fallback runs only on zero rows. When some NumeroProducto matches exist,
                    // codes that also contain the text are not added to the result.
                    if (dtProductos.Rows.Count == 0)
                    {
                        //Nimguna coincdiencia con el numero de producto, buscar por codigo
                        dtProductos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos WHERE CodigoProducto LIKE '%' + @NumeroCodigoProducto + '%' and IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa",
                        new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                            new Sql.Parametro("@NumeroCodigoProducto", SqlDbType.NVarChar, NumeroCodigoProducto ?? "") });
                    }
                }
                else if (NumeroCodigoProducto == "" && Producto != "")
                {
                    // Only a name was typed, so the search is a single substring match on Producto
                    // with no fallback.
                    dtProductos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos WHERE Producto LIKE '%' + @Producto + '%' and IdEstatusProducto = 1 AND IdEmpresa = @IdEmpresa",
                        new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                            new Sql.Parametro("@Producto", SqlDbType.NVarChar, Producto ?? "") });
                }
                else if (NumeroCodigoProducto != "" && Producto != "")
                {
                    // Both strings were typed, so both filters must hold. The number is matched
                    // against NumeroProducto first, with the Producto filter applied in the same
                    // query.
                    dtProductos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos WHERE NumeroProducto LIKE '%' + @NumeroCodigoProducto + '%' and IdEstatusProducto = 1  and Producto LIKE '%' + @Producto + '%' AND IdEmpresa = @IdEmpresa",
                        new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                            new Sql.Parametro("@NumeroCodigoProducto", SqlDbType.NVarChar, NumeroCodigoProducto ?? ""),
                            new Sql.Parametro("@Producto", SqlDbType.NVarChar, Producto ?? "") });

                    // Same fallback rule as the number-only branch. CodigoProducto replaces
                    // NumeroProducto and the Producto filter is kept.
                    if (dtProductos.Rows.Count == 0)
                    {
                        //Nimguna coincdiencia con el numero de producto, buscar por codigo
                        dtProductos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductos WHERE CodigoProducto LIKE '%' + @NumeroCodigoProducto + '%' and IdEstatusProducto = 1  and Producto LIKE '%' + @Producto + '%' AND IdEmpresa = @IdEmpresa",
                        new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                            new Sql.Parametro("@NumeroCodigoProducto", SqlDbType.NVarChar, NumeroCodigoProducto ?? ""),
                            new Sql.Parametro("@Producto", SqlDbType.NVarChar, Producto ?? "") });
                    }
                }
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            // When the fallback query runs, its table replaces the first one entirely. The result
            // therefore comes from one column match or the other, never a union of both.
            return dtProductos;
        }

        /// <summary>
        /// Sets the product's status to 3 through CambiarEstatusProducto and records idUsuario with
        /// the change. The overload below takes any status value.
        /// </summary>
        public static bool CambiarEstatusProducto(int idLicencia, int idUsuario, int idProducto)
        {
            try
            {
                // The status value is fixed in this call, so this overload always writes 3
                // regardless of the product's current status.
                Sql.EjecutarSP(idLicencia, "CambiarEstatusProducto", new Sql.Parametro[] {
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, 3),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                });
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// General form of the status change: it writes whatever IdEstatusProducto the caller
        /// passes. It returns false only when EjecutarSP throws.
        /// </summary>
        public static bool CambiarEstatusProducto(int idLicencia, int idUsuario, int idProducto, int IdEstatusProducto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "CambiarEstatusProducto", new Sql.Parametro[] {
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                });
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the trimmed text from the stored procedure TieneProductoClaveProdServUnidadSAT
        /// for this product, or the literal "Error" when the call fails. Callers therefore compare
        /// against strings and must treat "Error" as a separate outcome.
        /// </summary>
        public static string TieneProductoClaveProdServUnidadSAT(int idLicencia, int idUsuario, int idProducto)
        {
            string resultado = "";
            try
            {
                // Trim strips padding so string comparisons by callers are not thrown off by
                // trailing spaces. If ObtenerEscalar returned null, ToString would throw here, and
                // the catch would turn the result into "Error".
                resultado = Sql.ObtenerEscalar(idLicencia, "TieneProductoClaveProdServUnidadSAT", CommandType.StoredProcedure, new Sql.Parametro[] {
                    new Sql.Parametro("@IdProducto", SqlDbType.NVarChar, idProducto)
                }).ToString().Trim();
            }
            catch (Exception Ex)
            {
                // Assigned before the error is logged, so the sentinel is in place even if logging
                // itself throws out of the catch.
                resultado = "Error";
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            return resultado;
        }

        /// <summary>
        /// Sums CantidadBase over DetallePedido lines for one warehouse and one product. Only lines
        /// of orders that are still pending count: status ABIERTO or PAGADO, IdDocumentoCONTPAQ = 0
        /// and EsPedido = 0. The result is the quantity already held by those orders.
        /// </summary>
        public static decimal ObtenerCantidadBaseEnPedidos(int idLicencia, int idUsuario, int idAlmacen, int idProducto)
        {
            decimal CantidadBase = 0;
            try
            {
                // ISNULL turns an empty sum into 0, so the scalar is never null for a product with
                // no pending lines. For example, pending lines of 2 and 3.5 give 5.5, and no lines
                // give 0. The same pending-order filter is repeated in the two methods below and
                // has to be kept in step with them.
                CantidadBase = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, @"SELECT ISNULL(SUM(CantidadBase), 0) FROM DetallePedido WHERE IdAlmacen = @IdAlmacen and IdProducto = @IdProducto AND IdPedido IN
                        (
	                        SELECT IdPedido FROM Pedidos 
	                        WHERE IdEstatusPedido IN
		                        (SELECT IdEstatusPedido FROM EstatusPedidos WHERE EstatusPedido IN ('ABIERTO', 'PAGADO'))
		                        AND IdDocumentoCONTPAQ = 0 AND EsPedido = 0
	                        )", CommandType.Text, new Sql.Parametro[]{ new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen), 
                        new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto) }));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            return CantidadBase;
        }

        /// <summary>
        /// Per-product version of the pending-quantity sum for all products in one package. It
        /// returns IdProductoCONTPAQi, Producto and the summed quantity as Pendiente, one row per
        /// product, using the same pending-order filter as ObtenerCantidadBaseEnPedidos.
        /// </summary>
        public static DataTable ObtenerCantidadBaseEnPedidosPorPaquete(int idLicencia, int idUsuario, int idAlmacen, int IdPaquete)
        {
            DataTable dt = new DataTable();
            try
            {
                // The WHERE clause tests D.IdAlmacen and DP.IdPaquete. Package products that have
                // no qualifying detail line in this warehouse therefore produce no row at all,
                // rather than a row with Pendiente 0. Grouping by both IdProductoCONTPAQi and
                // Producto gives one row per distinct pair.
                dt = Sql.ObtenerDTDesdeQueryFaster(idLicencia, @"SELECT P.IdProductoCONTPAQi, P.Producto, ISNULL(SUM(D.CantidadBase), 0) Pendiente
									FROM DetallePedido D
                                                                    RIGHT JOIN vwDetallePaquete DP ON DP.IdProducto = D.IdProducto
                                                                    RIGHT JOIN Productos P ON P.IdProducto = DP.IdProducto
                                                                    WHERE D.IdAlmacen = @IdAlmacen and DP.IdPaquete = @IdPaquete
                                                                    AND IdPedido IN (
                                                                        SELECT IdPedido FROM Pedidos 
                                                                        WHERE IdEstatusPedido IN
                                                                            (SELECT IdEstatusPedido FROM EstatusPedidos WHERE EstatusPedido IN ('ABIERTO', 'PAGADO'))
                                                                        AND IdDocumentoCONTPAQ = 0 AND EsPedido = 0
                                                                    )
                                                                    GROUP BY P.IdProductoCONTPAQi, P.Producto",
                    new Sql.Parametro[]{
                        new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                        new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete)
                    });

            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lists the distinct Serie and Folio of the pending orders that hold this product in this
        /// warehouse. It pairs with ObtenerCantidadBaseEnPedidos to show which documents make up
        /// that sum.
        /// </summary>
        public static DataTable ObtenerVentasComercialPendientesPorProducto(int idLicencia, int idUsuario, int idAlmacen, int idProducto)
        {
            DataTable dt = new DataTable();
            try
            {
                // DISTINCT collapses several lines of the same order into one Serie and Folio row.
                // The pending-order subquery is the same one used by the two sum queries above.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DISTINCT P.Serie, P.Folio  FROM DetallePedido vp
		                                                                            LEFT JOIN Pedidos P  ON P.IdPedido = vp.IdPedido
                                                                                    WHERE vp.IdAlmacen = @IdAlmacen and IdProducto = @IdProducto
                                                                                    AND vp.IdPedido IN (
                                                                                        SELECT IdPedido FROM Pedidos 
                                                                                        WHERE IdEstatusPedido IN 
                                                                                            (SELECT IdEstatusPedido FROM EstatusPedidos WHERE EstatusPedido IN ('ABIERTO', 'PAGADO'))
                                                                                    AND IdDocumentoCONTPAQ = 0 AND EsPedido = 0)", new Sql.Parametro[] {
                        new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                        new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto)
                    });
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Updates only the cost and the ten price levels of one product through
        /// ModificarPreciosProducto, leaving its other fields to the procedure. Here precioCosto
        /// comes before precioUnitario, the reverse of the other methods in this file, so
        /// positional arguments must follow this order.
        /// </summary>
        public static bool ModificarPreciosProducto(int idLicencia, int idUsuario, int idProducto, decimal precioCosto, decimal precioUnitario, decimal precio2, decimal precio3, decimal precio4,
            decimal precio5, decimal precio6, decimal precio7, decimal precio8, decimal precio9, decimal precio10)
        {
            try
            {
                // Each price is sent as SqlDbType.Money, so values are carried at the precision of
                // that SQL type. The user id is passed so the procedure receives who made the
                // change.
                Sql.EjecutarSP(idLicencia, "ModificarPreciosProducto", new Sql.Parametro[] {
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, precioUnitario),
                    new Sql.Parametro("@PrecioCosto", SqlDbType.Money, precioCosto),
                    new Sql.Parametro("@Precio2", SqlDbType.Money, precio2),
                    new Sql.Parametro("@Precio3", SqlDbType.Money, precio3),
                    new Sql.Parametro("@Precio4", SqlDbType.Money, precio4),
                    new Sql.Parametro("@Precio5", SqlDbType.Money, precio5),
                    new Sql.Parametro("@Precio6", SqlDbType.Money, precio6),
                    new Sql.Parametro("@Precio7", SqlDbType.Money, precio7),
                    new Sql.Parametro("@Precio8", SqlDbType.Money, precio8),
                    new Sql.Parametro("@Precio9", SqlDbType.Money, precio9),
                    new Sql.Parametro("@Precio10", SqlDbType.Money, precio10),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                });
                // Returning inside the try means true is reached only when EjecutarSP completes
                // without throwing.
                return true;
            }
            catch (Exception Ex)
            {
                // Any exception is logged with the user and license, then reported to the caller
                // only as false.
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "Productos.cs");
                return false;
            }
        }
        #endregion
    }
}

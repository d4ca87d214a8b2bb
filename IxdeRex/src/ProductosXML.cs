/*
 * Stores and looks up supplier product records taken from XML data (code, description,
 * identification number and unit), each of which can be linked to an internal product and a
 * supplier. Every method takes a license id, which is handed to Sql with each call, and a user id,
 * which goes to the writing procedures and to error logging. Writes run stored procedures and
 * reads run parameterized queries against vwProductosXML. Exceptions never leave these methods:
 * each one is logged through Sql.RegistrarError, and the method then returns false, 0 or the
 * DataTable it holds at that point.
 */
using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Stateless: each call opens its own database work through Sql, so the methods can be called
    /// in any order.
    /// </summary>
    public static class ProductosXML
    {
        #region ACCIONES

        /// <summary>
        /// Runs AgregarProductoXML and treats a non-empty result set as success. An empty result
        /// returns false without logging anything, while an exception is logged and also returns
        /// false, so the return value alone does not tell the two cases apart.
        /// </summary>
        public static bool AgregarProductoXML(int idLicencia, int idUsuario, int IdProveedor, int IdProducto, string CodigoXML, string DescripcionXML, string NoIdentificacionXML, string ClaveUnidadXML, string UnidadXML, bool Asociado)
        {
            // Starts as an empty table so the row check below always has a table to read.
            DataTable DT = new DataTable();
            try
            {
                DT = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoXML",
                    new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@CodigoXML", SqlDbType.NVarChar, CodigoXML),
                    new Sql.Parametro("@DescripcionXML", SqlDbType.NVarChar, DescripcionXML),
                    new Sql.Parametro("@NoIdentificacionXML", SqlDbType.NVarChar, NoIdentificacionXML),
                    new Sql.Parametro("@ClaveUnidadXML", SqlDbType.NVarChar, ClaveUnidadXML),
                    new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML),
                    new Sql.Parametro("@Asociado", SqlDbType.Bit, Asociado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                // Example: a result with one row (the new record) gives true, and a result with
                // zero rows gives false.
                if (DT.Rows.Count > 0) { return true; }
                return false;
            }
            catch (Exception ex)
            {
                // The source tag passed to the log is the fixed text "ProductosXML.cs", and the
                // full exception text goes with it.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosXML.cs");
                return false;
            }
        }

        /// <summary>
        /// Same procedure and parameters as AgregarProductoXML, but it returns the IdProductoXML
        /// column of the first result row. A result of 0 covers both "no row returned" and "call or
        /// conversion failed".
        /// </summary>
        public static int AgregarProductoXMLRetId(int idLicencia, int idUsuario, int IdProveedor, int IdProducto, string CodigoXML, string DescripcionXML, string NoIdentificacionXML, string ClaveUnidadXML, string UnidadXML, bool Asociado)
        {
            DataTable DT = new DataTable();
            // 0 is the fallback, and it is kept unless a row is read successfully.
            int idProductoXML = 0;
            try
            {
                DT = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoXML",
                    new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@CodigoXML", SqlDbType.NVarChar, CodigoXML),
                    new Sql.Parametro("@DescripcionXML", SqlDbType.NVarChar, DescripcionXML),
                    new Sql.Parametro("@NoIdentificacionXML", SqlDbType.NVarChar, NoIdentificacionXML),
                    new Sql.Parametro("@ClaveUnidadXML", SqlDbType.NVarChar, ClaveUnidadXML),
                    new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML),
                    new Sql.Parametro("@Asociado", SqlDbType.Bit, Asociado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                // Only the first row is read and any others are ignored. A missing IdProductoXML
                // column or a DBNull value throws here, and the catch turns that into 0.
                if (DT.Rows.Count > 0) { idProductoXML = Convert.ToInt32(DT.Rows[0]["IdProductoXML"]); }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosXML.cs");
            }
            return idProductoXML;
        }

        /// <summary>
        /// Returns the procedure's raw result set so callers can read any column it produces. After
        /// an exception it returns the initial empty table with no columns, so callers should check
        /// Rows.Count before indexing.
        /// </summary>
        public static DataTable AgregarProductoXMLRetDT(int idLicencia, int idUsuario, int IdProveedor, int IdProducto, string CodigoXML, string DescripcionXML, string NoIdentificacionXML, string ClaveUnidadXML, string UnidadXML, bool Asociado)
        {
            DataTable DT = new DataTable();
            try
            {
                DT = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoXML",
                    new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@CodigoXML", SqlDbType.NVarChar, CodigoXML),
                    new Sql.Parametro("@DescripcionXML", SqlDbType.NVarChar, DescripcionXML),
                    new Sql.Parametro("@NoIdentificacionXML", SqlDbType.NVarChar, NoIdentificacionXML),
                    new Sql.Parametro("@ClaveUnidadXML", SqlDbType.NVarChar, ClaveUnidadXML),
                    new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML),
                    new Sql.Parametro("@Asociado", SqlDbType.Bit, Asociado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosXML.cs");
            }
            return DT;
        }

        /// <summary>
        /// Sends every editable field, not only the ones that changed, keyed by IdProductoXML,
        /// through EjecutarSP, which produces no result to inspect.
        /// </summary>
        public static bool ModificarProductoXML(int idLicencia, int idUsuario, int IdProductoXML, int IdProveedor, int IdProducto, string CodigoXML, string DescripcionXML, string NoIdentificacionXML, string ClaveUnidadXML, string UnidadXML, bool Asociado)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarProductoXML",
                    new Sql.Parametro("@IdProductoXML", SqlDbType.Int, IdProductoXML),
                    new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@CodigoXML", SqlDbType.NVarChar, CodigoXML),
                    new Sql.Parametro("@DescripcionXML", SqlDbType.NVarChar, DescripcionXML),
                    new Sql.Parametro("@NoIdentificacionXML", SqlDbType.NVarChar, NoIdentificacionXML),
                    new Sql.Parametro("@ClaveUnidadXML", SqlDbType.NVarChar, ClaveUnidadXML),
                    new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML),
                    new Sql.Parametro("@Asociado", SqlDbType.Bit, Asociado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );
                // Reached whenever the procedure call does not throw, so true does not show that
                // any row matched IdProductoXML.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosXML.cs");
                return false;
            }
        }

        /// <summary>
        /// Updates only the product link, the supplier and the Asociado flag for one record,
        /// leaving the XML text fields out of the call.
        /// </summary>
        public static bool MarcarAsociadoProductoXML(int idLicencia, int idUsuario, int IdProductoXML, int IdProveedor, int IdProducto, bool Asociado)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarAsociadoProductoXML",
                    new Sql.Parametro("@IdProductoXML", SqlDbType.Int, IdProductoXML),
                    new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Asociado", SqlDbType.Bit, Asociado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
               );
                // As in ModificarProductoXML, success here only means the call did not throw.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosXML.cs");
                return false;
            }
        }

        /// <summary>
        /// Needs only the record id and the acting user. Whatever the procedure changes, the list
        /// query below returns only rows whose Baja column is 0.
        /// </summary>
        public static bool BajaProductoXML(int idLicencia, int idUsuario, int IdProductoXML)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaProductoXML",
                    new Sql.Parametro("@IdProductoXML", SqlDbType.Int, IdProductoXML),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );
                // True means the procedure ran without an exception, not that the id existed.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosXML.cs");
                return false;
            }
        }
        #endregion
        #region CONSULTAS
        /// <summary>
        /// Looks up by id with no Baja filter, so a record is returned whatever its Baja value.
        /// </summary>
        public static DataTable ObtenerProductoXML(int idLicencia, int idUsuario, int IdProductoXML)
        {
            DataTable DT = new DataTable();
            try
            {
                DT = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductosXML WHERE IdProductoXML = @IdProductoXML",
                    new Sql.Parametro("@IdProductoXML", SqlDbType.Int, IdProductoXML)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosXML.cs");
            }
            return DT;
        }

        /// <summary>
        /// Matches CodigoXML, DescripcionXML, NoIdentificacionXML and UnidadXML exactly and ignores
        /// ClaveUnidadXML. Because the WHERE clause compares P.IdEmpresa, rows with no joined
        /// product have a NULL there and are dropped, so only records linked to a product of
        /// IdEmpresa come back.
        /// </summary>
        public static DataTable ObtenerProductoXML(int idLicencia, int idUsuario, string CodigoXML, string DescripcionXML, string NoIdentificacionXML, string UnidadXML, int IdEmpresa)
        {
            DataTable DT = new DataTable();
            try
            {
                // Only the view's columns (VWPX.*) are returned, and the Productos join serves
                // only as a filter.
                DT = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT VWPX.* FROM vwProductosXML VWPX 
                                                           LEFT JOIN Productos P ON VWPX.IdProducto = P.IdProducto
                                                           WHERE VWPX.CodigoXML = @CodigoXML AND VWPX.DescripcionXML = @DescripcionXML AND VWPX.NoIdentificacionXML = @NoIdentificacionXML AND VWPX.UnidadXML = @UnidadXML AND P.IdEmpresa = @IdEmpresa
                                                           ORDER BY P.IdEmpresa DESC",
                    new Sql.Parametro("@CodigoXML", SqlDbType.NVarChar, CodigoXML),
                    new Sql.Parametro("@DescripcionXML", SqlDbType.NVarChar, DescripcionXML),
                    new Sql.Parametro("@NoIdentificacionXML", SqlDbType.NVarChar, NoIdentificacionXML),
                    new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosXML.cs");
            }
            return DT;
        }

        /// <summary>
        /// Uses the same four-field exact match as the company overload, but with no join or
        /// company filter. It keeps only rows with Asociado = 0 and does not check Baja.
        /// </summary>
        public static DataTable ObtenerProductoXMLNoAsociada(int idLicencia, int idUsuario, string CodigoXML, string DescripcionXML, string NoIdentificacionXML, string UnidadXML)
        {
            DataTable DT = new DataTable();
            try
            {
                DT = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT VWPX.* FROM vwProductosXML VWPX                                                         
                                                           WHERE VWPX.CodigoXML = @CodigoXML AND VWPX.DescripcionXML = @DescripcionXML AND VWPX.NoIdentificacionXML = @NoIdentificacionXML AND VWPX.UnidadXML = @UnidadXML AND VWPX.Asociado = 0",
                    new Sql.Parametro("@CodigoXML", SqlDbType.NVarChar, CodigoXML),
                    new Sql.Parametro("@DescripcionXML", SqlDbType.NVarChar, DescripcionXML),
                    new Sql.Parametro("@NoIdentificacionXML", SqlDbType.NVarChar, NoIdentificacionXML),
                    new Sql.Parametro("@UnidadXML", SqlDbType.NVarChar, UnidadXML)
                );
            }
            catch (Exception ex)
            {
                // Errors are logged the same way, but with this method's own fixed source tag.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "UnidadesMedidaXML.cs");
            }
            return DT;
        }

        /// <summary>
        /// Returns every record whose Baja column is 0, with no supplier or company filter, in the
        /// order the database produces.
        /// </summary>
        public static DataTable ObtenerProductosXML(int idLicencia, int idUsuario)
        {
            DataTable DT = new DataTable();
            try
            {
                // This query takes no parameters, so the whole view filtered on Baja is read in
                // one query.
                DT = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductosXML WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosXML.cs");
            }
            return DT;
        }
        #endregion

    }
}

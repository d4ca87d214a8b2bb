/*
 * Reads and writes product image records through the Sql helper: three add methods call the same
 * AgregarProductoImagen procedure and differ only in what they return, two more call the modify
 * and retire procedures, and the rest read from vwProductosImagenes. Every method passes
 * idLicencia to each Sql call. Each catches any exception from its database call, logs it with
 * Sql.RegistrarError under this file's name, and returns false, 0 or an empty DataTable instead of
 * rethrowing. Writes pass idUsuario to the procedure as @IdUsuario. Every read except
 * ObtenerProductoImagen keeps only rows with Baja = 0.
 */
namespace IxdeRex
{
    public static class ProductosImagenes
    {
        /// <summary>
        /// Returns true only when the procedure answers with at least one row. A procedure that
        /// runs but returns no rows gives false, the same result as a logged exception, so callers
        /// cannot tell the two apart.
        /// </summary>
        public static bool AgregarProductoImagen(int idLicencia, int idUsuario, int IdProducto, string Url, int Orden, int IdTipoImagenAplicacion, string Alt, bool AppCatalogo)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoImagen",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Url", System.Data.SqlDbType.NVarChar, Url),
                    new Sql.Parametro("@Orden", System.Data.SqlDbType.Int, Orden),
                    new Sql.Parametro("@IdTipoImagenAplicacion", System.Data.SqlDbType.Int, IdTipoImagenAplicacion),
                    new Sql.Parametro("@Alt", System.Data.SqlDbType.NVarChar, Alt),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@AppCatalogo", System.Data.SqlDbType.Bit, AppCatalogo)
                    );

                if (dt.Rows.Count > 0)                
                    return true;                                    
                                    
                return false;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
                return false;
            }
        }

        /// <summary>
        /// Runs the same procedure as AgregarProductoImagen and reads IdProductoImagen from the
        /// first returned row. An empty result and a logged failure both leave the value at 0, so 0
        /// stands for either case.
        /// </summary>
        public static int AgregarProductoImagenRetId(int idLicencia, int idUsuario, int IdProducto, string Url, int Orden, int IdTipoImagenAplicacion, string Alt, bool AppCatalogo)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            int IdProductoImagen = 0;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoImagen",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Url", System.Data.SqlDbType.NVarChar, Url),
                    new Sql.Parametro("@Orden", System.Data.SqlDbType.Int, Orden),
                    new Sql.Parametro("@IdTipoImagenAplicacion", System.Data.SqlDbType.Int, IdTipoImagenAplicacion),
                    new Sql.Parametro("@Alt", System.Data.SqlDbType.NVarChar, Alt),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@AppCatalogo", System.Data.SqlDbType.Bit, AppCatalogo)
                    );

                if (dt.Rows.Count > 0)
                    IdProductoImagen = System.Convert.ToInt32(dt.Rows[0]["IdProductoImagen"]);
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
            }
            return IdProductoImagen;
        }

        /// <summary>
        /// Hands back the procedure's whole result table, so callers can read any column it
        /// returns. If the call throws, dt is still the empty table created above, with no rows and
        /// no columns.
        /// </summary>
        public static System.Data.DataTable AgregarProductoImagenRetDT(int idLicencia, int idUsuario, int IdProducto, string Url, int Orden, int IdTipoImagenAplicacion, string Alt, bool AppCatalogo)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
           
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoImagen",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Url", System.Data.SqlDbType.NVarChar, Url),
                    new Sql.Parametro("@Orden", System.Data.SqlDbType.Int, Orden),
                    new Sql.Parametro("@IdTipoImagenAplicacion", System.Data.SqlDbType.Int, IdTipoImagenAplicacion),
                    new Sql.Parametro("@Alt", System.Data.SqlDbType.NVarChar, Alt),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@AppCatalogo", System.Data.SqlDbType.Bit, AppCatalogo)
                    );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");                
            }
            return dt;
        }

        /// <summary>
        /// Reports success as soon as ModificarProductoImagen runs without throwing. Nothing here
        /// checks that a row with IdProductoImagen existed, so an unknown id still returns true
        /// unless the procedure raises an error.
        /// </summary>
        public static bool ModificarProductoImagen(int idLicencia, int idUsuario, int IdProductoImagen, int IdProducto, string Url, int Orden, int IdTipoImagenAplicacion, string Alt, bool AppCatalogo)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarProductoImagen",
                    new Sql.Parametro("@IdProductoImagen", System.Data.SqlDbType.Int, IdProductoImagen),
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Url", System.Data.SqlDbType.NVarChar, Url),
                    new Sql.Parametro("@Orden", System.Data.SqlDbType.Int, Orden),
                    new Sql.Parametro("@IdTipoImagenAplicacion", System.Data.SqlDbType.Int, IdTipoImagenAplicacion),
                    new Sql.Parametro("@Alt", System.Data.SqlDbType.NVarChar, Alt),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@AppCatalogo", System.Data.SqlDbType.Bit, AppCatalogo)                        
                    );

                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends only the image id and the user to BajaProductoImagen. True means just that the
        /// procedure did not throw.
        /// </summary>
        public static bool BajaProductoImagen(int idLicencia, int idUsuario, int IdProductoImagen)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaProductoImagen",
                    new Sql.Parametro("@IdProductoImagen", System.Data.SqlDbType.Int, IdProductoImagen),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
                return false;
            }
        }

        /// <summary>
        /// Turns the procedure's scalar into a bool with Convert.ToBoolean: a bit 1 or any nonzero
        /// number gives true, and 0 gives false. A null reference also converts to false. DBNull
        /// makes the conversion throw, and the catch turns that into false as well.
        /// </summary>
        public static bool ExisteProductoImagenAppCatalogo(int idLicencia, int idUsuario, int IdProducto)
        {
            try
            {
                return System.Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteProductoImagenAppCatalogo",
                    System.Data.CommandType.StoredProcedure,
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.NVarChar, IdProducto)));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
                return false;
            }
        }

        /// <summary>
        /// Filters only on IdProductoImagen, not on Baja, so a retired image is still found. An
        /// unknown id yields a table with no rows.
        /// </summary>
        public static System.Data.DataTable ObtenerProductoImagen(int idLicencia, int idUsuario, int IdProductoImagen)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductosImagenes WITH (NOLOCK) WHERE IdProductoImagen = @IdProductoImagen",
                    new Sql.Parametro("@IdProductoImagen", System.Data.SqlDbType.Int, IdProductoImagen)
                    );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lists the product's images with Baja = 0. The query has no ORDER BY, so the rows come
        /// back in whatever order the server yields, not sorted by Orden.
        /// </summary>
        public static System.Data.DataTable ObtenerProductosImagenesPorIdProducto(int idLicencia, int idUsuario, int IdProducto)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductosImagenes WITH (NOLOCK) WHERE IdProducto = @IdProducto AND Baja = 0",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto)
                    );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same filter as ObtenerProductosImagenesPorIdProducto, but it also drops rows flagged
        /// AppCatalogo = 1. That leaves the images that were added with AppCatalogo false.
        /// </summary>
        public static System.Data.DataTable ObtenerProductosImagenesSinAppCatalogoPorIdProducto(int idLicencia, int idUsuario, int IdProducto)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwProductosImagenes WHERE IdProducto = @IdProducto AND AppCatalogo = 0 AND Baja = 0",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto)
                    );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns at most one active image with AppCatalogo = 1. With no ORDER BY, when several
        /// such rows exist the one returned is whichever the server yields first.
        /// </summary>
        public static System.Data.DataTable ObtenerProductoImagenAppCatalogoPorIdProducto(int idLicencia, int idUsuario, int IdProducto)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT TOP 1 * FROM vwProductosImagenes WITH (NOLOCK) WHERE IdProducto = @IdProducto AND AppCatalogo = 1 AND Baja = 0",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto)
                    );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns a one-row table with a single UltOrden column holding the highest Orden among
        /// the product's active images. ISNULL turns the NULL that MAX gives over no rows into 0.
        /// So a product with no active images gives 0, and one with Orden 1, 2 and 5 gives 5.
        /// </summary>
        public static System.Data.DataTable ObtenerUltOrdenProductosImagenes(int idLicencia, int idUsuario, int IdProducto)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT ISNULL(MAX(Orden), 0) AS UltOrden FROM vwProductosImagenes WITH (NOLOCK) WHERE IdProducto = @IdProducto AND Baja = 0",
                    new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto)
                    );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosImagenes.cs");
            }
            return dt;
        }
    }
}

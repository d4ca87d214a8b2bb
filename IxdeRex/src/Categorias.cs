/*
 * Wraps product-category data access for one license: each public method sends a stored procedure
 * or parameterized SQL text through the Sql helper, keyed by idLicencia, and turns the result into
 * an int, a bool or a DataTable. No state is shared between calls, and no call depends on another
 * having run first. Each catch passes the exception message and full trace to Sql.RegistrarError,
 * along with idLicencia, idUsuario and the file name. It then returns a neutral value: 0, false or
 * an empty DataTable. Because of this, a caller can't tell "not found" from "failed" by the return
 * value alone.
 */
using System;
using System.Data;
using IxdeRex;

namespace IxdeRex
{
    public static class Categorias
    {
        /// <summary>
        /// Runs the AgregarCategoria procedure through ObtenerEscalar and converts its scalar into
        /// the new category id. Icono and Tarjeta default to empty strings, so a caller that omits
        /// them sends "" rather than null.
        /// </summary>
        public static int AgregarCategorias(int idLicencia, int idUsuario, string categoria, string descripcion, int idTipoCategoriaProducto, string Icono = "", string Tarjeta = "")
        {
            // Starts at 0 and stays 0 when the call throws. Convert.ToInt32 of a null scalar also
            // yields 0, while a DBNull scalar throws and is caught, so every "no id" case ends as
            // 0.
            int IdCategoria = 0;
            try
            {
                IdCategoria = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia,"AgregarCategoria", CommandType.StoredProcedure,
                    new Sql.Parametro("@Categoria", SqlDbType.NVarChar, categoria),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, descripcion),
                    new Sql.Parametro("@IdTipoCategoriaProducto", SqlDbType.Int, idTipoCategoriaProducto),
                    new Sql.Parametro("@Icono", SqlDbType.NVarChar, Icono),
                    new Sql.Parametro("@Tarjeta", SqlDbType.NVarChar, Tarjeta)));
              
            }
            catch (Exception ex)
            {
                // After logging, control falls through to the return, which hands back the 0 set
                // above.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
            }
            return IdCategoria;

        }
        /// <summary>
        /// Método que agrega una nueva categoría de productos, pero retorna un datatable 
        /// </summary>
        public static DataTable AgregarCategoriasRetDT(int idLicencia, int idUsuario, string categoria, string descripcion, int idTipoCategoriaProducto, string Icono = "", string Tarjeta = "")
        {
            // Sends the same procedure and parameters as AgregarCategorias but keeps the whole
            // result set, so callers can read more than the id. If the call throws, the table
            // stays empty because this assignment never completes.
            DataTable todos = new DataTable();
            try
            {
                todos = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCategoria",
                    new Sql.Parametro("@Categoria", SqlDbType.NVarChar, categoria),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, descripcion),
                    new Sql.Parametro("@IdTipoCategoriaProducto", SqlDbType.Int, idTipoCategoriaProducto),
                    new Sql.Parametro("@Icono", SqlDbType.NVarChar, Icono),
                    new Sql.Parametro("@Tarjeta", SqlDbType.NVarChar, Tarjeta));               
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
            }
            return todos;
        }
        public static DataTable ObtenerCategorias(int idLicencia, int idUsuario)
        {
            DataTable todos = new DataTable();
            try
            {
                // The LEFT JOIN keeps categories whose IdTipoCategoriaProducto has no match in
                // TiposCategoriasProductos; in those rows TipoCategoriaProducto is null. Rows come
                // back with the highest IdCategoria first.
                todos = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                    @"SELECT C.*, T.TipoCategoriaProducto
	                                                    FROM Categorias C LEFT JOIN
		                                                TiposCategoriasProductos T ON C.IdTipoCategoriaProducto = T.IdTipoCategoriaProducto
                                                        ORDER BY C.IdCategoria DESC");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
                // Resetting to a new table after logging means callers get an empty table, never
                // null, on failure.
                todos = new DataTable();
            }
            return todos;
        }
        /// <summary>
        /// Lists each category used by at least one product, across all companies. DISTINCT
        /// collapses the repeated rows the join produces when several products share one category.
        /// The overload below adds a company filter and paging.
        /// </summary>
        public static DataTable ObtenerCategoriasEnProductos(int idLicencia, int idUsuario)
        {
            DataTable todos = new DataTable();
            try
            {
                todos = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                    @"SELECT DISTINCT C.* FROM Categorias C JOIN Productos P ON C.IdCategoria = P.IdCategoria");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
            }
            return todos;
        }

        /// <summary>
        /// Returns one page of the distinct categories used by products of one IdEmpresa, numbered
        /// in Categoria order.
        /// </summary>
        public static DataTable ObtenerCategoriasEnProductos(int idLicencia, int idUsuario, int idEmpresa, int startRecord, int maxRecords)
        {
            DataTable todos = new DataTable();
            try
            {
                // startRecord is zero-based and both bounds are inclusive. For example,
                // startRecord 20 and maxRecords 10 give rownumber 21 to 30, the eleventh to
                // twentieth... more precisely the 21st to 30th category. The two bounds are
                // formatted into the SQL text as integers, while IdEmpresa goes as a parameter.
                // Numbering runs after DISTINCT, so each category takes exactly one row number.
                todos = Sql.ObtenerDTDesdeQuery(idLicencia,
                    string.Format(@"SELECT * FROM (
                       SELECT ROW_NUMBER() OVER (ORDER BY Categoria) AS rownumber, * FROM (
                            SELECT DISTINCT C.* FROM Categorias C 
                            JOIN Productos P ON C.IdCategoria = P.IdCategoria
                            WHERE P.IdEmpresa = @IdEmpresa
                        ) AS Ordenada
                        ) AS RESULTADO
                        WHERE rownumber >= {0} AND rownumber <= {1}", startRecord + 1, startRecord + maxRecords), 
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
            }
            return todos;
        }

        /// <summary>
        /// Counts the same distinct set that the paged overload pages through, so the two together
        /// give the page rows and the total.
        /// </summary>
        public static int ObtenerCantidadCategoriasEnProductos(int idLicencia, int idUsuario, int idEmpresa)
        {
            int n = 0;

            try
            {
                object obj = Sql.ObtenerEscalar(idLicencia,
                    @"SELECT COUNT(*) FROM (SELECT DISTINCT C.* FROM Categorias C 
                            JOIN Productos P ON C.IdCategoria = P.IdCategoria
                            WHERE P.IdEmpresa = @IdEmpresa) AS T", CommandType.Text,
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));

                // TryParse leaves n at 0 when the scalar is null or isn't an integer string, so
                // this method returns 0 rather than throwing.
                int.TryParse(obj != null ? obj.ToString() : null, out n);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
            }

            return n;
        }

        /// <summary>
        /// Returns the category with its type name from the same LEFT JOIN as ObtenerCategorias.
        /// The table has zero rows when no category has that id.
        /// </summary>
        public static DataTable ObtenerCategoria(int idLicencia, int idUsuario, int IdCategoria)
        {
            DataTable todos = new DataTable();
            try
            {
                todos = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT C.*, T.TipoCategoriaProducto FROM Categorias C LEFT JOIN TiposCategoriasProductos T ON C.IdTipoCategoriaProducto = T.IdTipoCategoriaProducto WHERE C.IdCategoria = @IdCategoria",
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, IdCategoria));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
            }
            return todos;
        }

        /// <summary>
        /// Sends all six values on each update, so Icono and Tarjeta revert to "" when a caller
        /// omits them. true only means ModificarCategoria ran without throwing; how many rows it
        /// changed isn't checked.
        /// </summary>
        public static bool ModificarCategoria(int idLicencia, int idUsuario, int idCatedoria, string categoria, string descripcion, int idTipoCategoriaProducto, string Icono = "", string Tarjeta = "")
        {
            try
            {
                Sql.EjecutarSP(idLicencia,"ModificarCategoria",
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, idCatedoria),
                    new Sql.Parametro("@Categoria", SqlDbType.NVarChar, categoria),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, descripcion),
                    new Sql.Parametro("@IdTipoCategoriaProducto", SqlDbType.Int, idTipoCategoriaProducto),
                    new Sql.Parametro("@Icono", SqlDbType.NVarChar, Icono),
                    new Sql.Parametro("@Tarjeta", SqlDbType.NVarChar, Tarjeta));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
                return false;
            }
        }

        /// <summary>
        /// The result rests on the scalar alone: null is false, and any other value is true,
        /// whatever it holds.
        /// </summary>
        public static bool ExisteCategoria(int idLicencia, int idUsuario, string categoria)
        {
            try
            {
                object Valor = Sql.ObtenerEscalar(idLicencia, "ExisteCategoria", CommandType.StoredProcedure,
                    new Sql.Parametro("@Categoria", SqlDbType.NVarChar, categoria));
                if (Valor == null) return false;
                else return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
                // A failed call also reports false, so callers can't distinguish "absent" from
                // "lookup failed".
                return false;
            }
        }

        /// <summary>
        /// true means the EliminarCategoria procedure ran without an exception, not that a row was
        /// removed.
        /// </summary>
        public static bool EliminarCategoria(int idLicencia, int idUsuario, int idCategoria)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "EliminarCategoria", 
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, idCategoria));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
                return false;
            }
        }

        /// <summary>
        /// Checks whether any product row refers to the category. A non-null scalar from the
        /// product query counts as assigned; a null scalar or an exception gives false.
        /// </summary>
        public static bool EstaAsignada(int idLicencia, int idUsuario, int idCategoria)
        {
            try
            {
                object Valor = Sql.ObtenerEscalar(idLicencia, "SELECT * FROM Productos WHERE IdCategoria = @IdCategoria", CommandType.Text,
                    new Sql.Parametro("@IdCategoria", SqlDbType.Int, idCategoria));
                if (Valor == null) return false;
                else return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
                return false;
            }
        }
        /// <summary>
        /// Looks up the category by name through the ObtenerCategoriaPorNombreCategoria procedure.
        /// It returns IdCategoria from the first row, or 0 when no row comes back or the call
        /// fails.
        /// </summary>
        public static int ObtenerIdCategoriaPorNombreCategoria(int idLicencia, int idUsuario, string categoria)
        {
            try
            {
                DataTable dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCategoriaPorNombreCategoria",
                    new Sql.Parametro("@Categoria", SqlDbType.NVarChar, categoria));

                // The value goes through ToString and then Convert.ToInt32. A DBNull IdCategoria
                // becomes "", which throws and is caught, so the method returns 0.
                return dtResultado.Rows.Count > 0 ? Convert.ToInt32(dtResultado.Rows[0]["IdCategoria"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
                return 0;
            }
        }

        /// <summary>
        /// Does the same lookup with SQL text but also requires the type to match. A category with
        /// the same name under another IdTipoCategoriaProducto isn't returned, and the result falls
        /// back to 0.
        /// </summary>
        public static int ObtenerIdCategoriaPorNombreCategoriaPorIdTipoCategoriaProducto(int idLicencia, int idUsuario, string categoria, int idTipoCategoriaProducto)
        {
            try
            {
                DataTable dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM Categorias WHERE Categoria = @Categoria and IdTipoCategoriaProducto = @IdTipoCategoriaProducto",
                    new Sql.Parametro("@Categoria", SqlDbType.NVarChar, categoria),
                    new Sql.Parametro("@IdTipoCategoriaProducto", SqlDbType.Int, idTipoCategoriaProducto));

                return dtResultado.Rows.Count > 0 ? Convert.ToInt32(dtResultado.Rows[0]["IdCategoria"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Categorias.cs");
                return 0;
            }
        }
    }
}

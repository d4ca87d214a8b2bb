/*
 * Maintains client categories for one license, with each method calling a named stored procedure
 * through the Sql helper keyed by idLicencia. Writes return true when the procedure runs without
 * throwing. Reads return a DataTable, a bool or an id. Each catch logs through Sql.RegistrarError
 * and returns false, an empty table or 0, so failures look the same as "nothing found".
 */
using System;
using System.Data;
using IxdeRex;

namespace IxdeRex
{
    public static class CategoriasClientes
    {
        /// <summary>
        /// true means AgregarCategoriaCliente ran without an exception. Nothing here checks for an
        /// existing name first; ExisteCategoriaCliente is the separate check.
        /// </summary>
        public static bool AgregarCategoriaCliente(int idLicencia, int idUsuario, string categoriaCliente)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarCategoriaCliente",
                    new Sql.Parametro("@CategoriaCliente", SqlDbType.NVarChar, categoriaCliente));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasClientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Renames the category identified by idCategoriaCliente. true only means the procedure
        /// didn't throw.
        /// </summary>
        public static bool ModificarCategoriaCliente(int idLicencia, int idUsuario, int idCategoriaCliente, string categoriaCliente)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarCategoriaCliente",
                    new Sql.Parametro("@IdCategoriaCliente", SqlDbType.Int, idCategoriaCliente),
                    new Sql.Parametro("@CategoriaCliente", SqlDbType.NVarChar, categoriaCliente));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasClientes.cs");
                return false;
            }
        }

        public static DataTable ObtenerCategoriaCliente(int idLicencia, int idUsuario, int idCategoriaCliente)
        {
            // Starts empty and stays empty if the procedure throws, so callers always receive a
            // table, never null.
            DataTable todos = new DataTable();
            try
            {
                todos = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCategoriaCliente",
                    new Sql.Parametro("@IdCategoriaCliente", SqlDbType.Int, idCategoriaCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasClientes.cs");
            }
            return todos;
        }

        public static DataTable ObtenerCategoriasCliente(int idLicencia, int idUsuario)
        {
            DataTable todos = new DataTable();
            try
            {
                // Calls the procedure with no parameters and returns its full result set.
                todos = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCategoriasCliente");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasClientes.cs");
            }
            return todos;
        }

        public static bool ExisteCategoriaCliente(int idLicencia, int idUsuario, string categoriaCliente)
        {
            try
            {
                // Convert.ToBoolean decides the result. A null scalar gives false, while a nonzero
                // number or the string "True" gives true. A value it can't convert throws, and the
                // catch turns that into false.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteCategoriaCliente", CommandType.StoredProcedure,
                                                    new Sql.Parametro("@CategoriaCliente", SqlDbType.NVarChar, categoriaCliente)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasClientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Resolves a category name to its id and returns 0 when no row comes back or the call
        /// fails.
        /// </summary>
        public static int ObtenerIdCategoriaClientePorCategoriaCliente(int idLicencia, int idUsuario, string categoriaCliente)
        {
            try
            {
                DataTable dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCategoriaClientePorNombreCategoriaCliente", 
                    new Sql.Parametro("@CategoriaCliente", SqlDbType.NVarChar, categoriaCliente));
                
                // Reads IdCategoriaCliente from the first row only. A DBNull value becomes ""
                // through ToString, which makes Convert.ToInt32 throw, so the catch returns 0.
                return dtResultado.Rows.Count > 0 ? Convert.ToInt32(dtResultado.Rows[0]["IdCategoriaCliente"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasClientes.cs");
                return 0;
            }
        }
    }
}

/*
 * Reads and writes company categories grouped by IdGiroEmpresa, each through a named stored
 * procedure on the Sql helper keyed by idLicencia. Lookups return a DataTable that stays empty
 * when the call throws. Writes and the bulk delete return true only if the procedure runs without
 * an exception; otherwise they log through Sql.RegistrarError and return false. No state is kept
 * between calls.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class CategoriasEmpresas
    {
        /// <summary>
        /// Returns the categories under one IdGiroEmpresa, or an empty table when there are none or
        /// the call fails.
        /// </summary>
        public static DataTable ObetenerCategoriasEmpresasPorIdGiroEmpresa(int idLicencia, int idUsuario, int idGiroEmpresa)
        {
            DataTable todos = new DataTable();
            try
            {
                todos = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCategoriasEmpresasPorIdGiroEmpresa",
                    new Sql.Parametro("@IdGiroEmpresa", SqlDbType.Int, idGiroEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasEmpresas.cs");
            }
            return todos;
        }

        public static DataTable ObtenerCategoriasEmpresas(int idLicencia, int idUsuario)
        {
            DataTable todos = new DataTable();
            try
            {
                // Calls the procedure with no parameters and returns every company category it
                // yields.
                todos = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCategoriasEmpresas");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CategoriasEmpresas.cs");
            }
            return todos;
        }

        public static DataTable ObtenerCategoriaEmpresaPorId(int idLicencia, int idUsuario, int idCategoria)
        {
            DataTable todos = new DataTable();
            try
            {
                todos = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCategoriaEmpresaPorId",
                            new Sql.Parametro("@IdCategoriaEmpresa", SqlDbType.Int, idCategoria));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
            }
            return todos;
        }

        /// <summary>
        /// Creates a category under the given IdGiroEmpresa. true says only that
        /// AgregarCategoriaEmpresa didn't throw.
        /// </summary>
        public static bool AgregarCategoria(int idLicencia, int idUsuario, int idGiro, string categoria)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarCategoriaEmpresa",
                    new Sql.Parametro("@CategoriaEmpresa", SqlDbType.NVarChar, categoria),
                    new Sql.Parametro("@IdGiroEmpresa", SqlDbType.Int, idGiro));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
                return false;
            }
        }

        /// <summary>
        /// All three values are sent on every update, so a category can be renamed and moved to
        /// another IdGiroEmpresa in the same call.
        /// </summary>
        public static bool ModificarCategoria(int idLicencia, int idUsuario, int idCategoria, int idGiro, string categoria)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarCategoriaEmpresa",
                    new Sql.Parametro("@IdCategoriaEmpresa", SqlDbType.Int, idCategoria),
                    new Sql.Parametro("@CategoriaEmpresa", SqlDbType.NVarChar, categoria),
                    new Sql.Parametro("@IdGiroEmpresa", SqlDbType.Int, idGiro));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
                return false;
            }
        }

        /// <summary>
        /// Removes all categories under one IdGiroEmpresa in a single call. true says nothing about
        /// how many rows were removed, including none.
        /// </summary>
        public static bool EliminarPorGiro(int idLicencia, int idUsuario, int IdGiroEmpresa)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "EliminarCategoriasEmpresaPorGiro",
                    new Sql.Parametro("@IdGiroEmpresa", SqlDbType.Int, IdGiroEmpresa));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
                return false;
            }
        }        
    }
}

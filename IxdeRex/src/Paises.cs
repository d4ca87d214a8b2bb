/*
 * Wraps operations on the Paises table for one license: adding and renaming countries, reading one
 * or all rows, checking whether a name exists and finding an id by name. Each method passes typed
 * parameters to the Sql helper. Any exception is caught and logged through Sql.RegistrarError with
 * the user id and this file's name, so nothing is thrown to callers. Callers must check the
 * fallback results instead: false from the writes, an empty DataTable from the reads, true from
 * the existence check and 0 from the id lookup.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class Paises
    {
        /// <summary>
        /// True only when the AgregarPais procedure finishes without throwing; false means the
        /// error has already been logged.
        /// </summary>
        public static bool AgregarPais(int idLicencia, int idUsuario, string nombre)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarPais", new Sql.Parametro("@Nombre",SqlDbType.NVarChar,nombre));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paises.cs");

                return false;
            }
        }
        public static bool ModificarPais(int idLicencia, int idUsuario, int idPais, string nombre)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarPais", new Sql.Parametro("IdPais",SqlDbType.Int, idPais),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paises.cs");

                return false;
            }
        }
        public static DataTable ObtenerPais(int idLicencia,int idUsuario,int idPais)
        {
            // Starting from an empty table means a failed query gives the caller zero rows rather
            // than null.
            DataTable dtPais = new DataTable();

            try
            {   
                dtPais = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM Paises WHERE IdPais = @IdPais", new Sql.Parametro("@IdPais",SqlDbType.Int,idPais));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paises.cs");
            }

            return dtPais;
        }
        public static DataTable ObtenerPaises(int idLicencia,int idUsuario)
        {
            DataTable dtPaises = new DataTable();

            try
            {
                dtPaises = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM Paises");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paises.cs");
            }

            return dtPaises;
        }
        public static bool ExistePais(int idLicencia,int idUsuario,string pais)
        {
            try
            {

                Sql.Parametro[] parametros = new Sql.Parametro[] {
                new Sql.Parametro("@Pais", SqlDbType.NVarChar, pais)
                };

                // Convert.ToBoolean turns the procedure's scalar into the answer, so a nonzero
                // number such as 1 reads as existing and 0 reads as absent.
                if (Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExistePais", CommandType.StoredProcedure, parametros: parametros))) { return true; }
                else { return false; }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paises.cs");

                // After an error the country is reported as existing, so a caller that adds only
                // on false will not add.
                return true;
            }
        }
        public static int ObtenerIdPaisPorNombrePais(int idLicencia,int idUsuario,string pais)
        {
            try
            {
                Sql.Parametro[] parametros = new Sql.Parametro[] {
                new Sql.Parametro("@Pais", SqlDbType.NVarChar, pais)
                };

                DataTable dtPais = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPaisPorNombrePais", parametros: parametros);

                // When several rows match, only the first row's IdPais is used. When none match
                // the result is 0, the same value returned after an error.
                if (dtPais.Rows.Count > 0)
                {
                    return Convert.ToInt32(dtPais.Rows[0]["IdPais"].ToString());
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paises.cs");

                return 0;
            }
        }
    }
}

/*
 * Writes one named setting for a user through a stored procedure and reads the first stored
 * settings row for a user, passing a license id to the Sql helper on both calls. Exceptions are
 * logged with Sql.RegistrarError and become false or an empty DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class ConfiguracionesUsuario
    {
        #region Metodos
        public static bool ActualizarConfiguracionUsuario(int idLicencia, int IdUsuario, string Configuracion, string ValorConfiguracion, int IdUsuarioCambio)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia,"ActualizarConfiguracionUsuario",
                              new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                              new Sql.Parametro("@Configuracion", SqlDbType.NVarChar,Configuracion),
                              new Sql.Parametro("@ValorConfiguracion", SqlDbType.NVarChar, ValorConfiguracion),
                              new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, IdUsuarioCambio));
                // True only means the stored procedure ran without throwing, because the returned
                // table is never inspected.
                return true;
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "ConfiguracionesUsuario.ActualizarConfiguracionUsuario"); }
            return false;
        }

        public static DataTable Obtener(int idLicencia,int IdUsuario, int IdUsuarioConfiguraciones)
        {
            DataTable dt = new DataTable();
            try
            {
                // Filters on IdUsuarioConfiguraciones, while IdUsuario only attributes a logged
                // error. TOP 1 keeps at most one row even when several match.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP 1 * FROM ConfiguracionesUsuario WHERE IdUsuario = @IdUsuario",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioConfiguraciones));
            }
            catch (Exception ex)
            {Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "ConfiguracionesUsuario.Obtener"); }
            return dt;
        }
        #endregion
    }
}

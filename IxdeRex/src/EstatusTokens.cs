/*
 * Reads every row and column of the EstatusTokens table for the given license into a DataTable. On
 * any exception it logs the error and returns an empty table instead.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class EstatusTokens
    {
        public static DataTable ObtenerEstatusTokens(int idLicencia, int idUsuario)
        {
            DataTable resultado = new DataTable();
            try
            {
                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM EstatusTokens");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EstatusTokens.cs");
            }
            return resultado;
        }
    }
}

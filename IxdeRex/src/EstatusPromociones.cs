/*
 * Reads every row and column of the EstatusPromociones table for the given license into a
 * DataTable. On any exception it logs the error and returns an empty table instead.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class EstatusPromociones
    {
        public static DataTable ObtenerEstatusPromociones(int idLicencia, int idUsuario)
        {
            DataTable resultado = new DataTable();
            try
            {
                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM EstatusPromociones");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EstatusPromociones.cs");
            }
            return resultado;
        }
    }
}

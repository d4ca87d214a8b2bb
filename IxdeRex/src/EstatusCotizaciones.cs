/*
 * Reads every row and column of the EstatusCotizaciones table for the given license into a
 * DataTable. On any exception it logs the error and returns an empty table instead.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class EstatusCotizaciones
    {
        public static DataTable ObtenerEstatusCotizaciones(int idLicencia, int idUsuario)
        {
            DataTable resultado = new DataTable();
            try
            {
                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM EstatusCotizaciones");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EstatusCotizaciones.cs");
            }
            return resultado;
        }
    }
}

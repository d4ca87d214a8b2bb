/*
 * Reads every row and column of the vwEstatusDevoluciones view, not a base table, for the given
 * license into a DataTable. On any exception it logs the error and returns an empty table.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class EstatusDevoluciones
    {
        public static DataTable ObtenerEstatusDevoluciones(int idLicencia, int idUsuario)
        {
            DataTable resultado = new DataTable();
            try
            {
                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwEstatusDevoluciones");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EstatusDevoluciones.cs");
            }
            return resultado;
        }
    }
}

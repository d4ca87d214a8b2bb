/*
 * Reads every row of the PeriodosPromociones table for a license through Sql.ObtenerDTDesdeQuery;
 * if the call throws, it logs the error with Sql.RegistrarError and returns an empty DataTable
 * rather than propagating the exception.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class PeriodosPromociones
    {
        public static DataTable ObtenerPeriodosPromociones(int idLicencia, int idUsuario)
        {
            DataTable dtPeriodosPromociones = new DataTable();

            try
            {
                dtPeriodosPromociones = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM PeriodosPromociones");
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PeriodosPromociones.cs");
            }

            return dtPeriodosPromociones;
        }
    }
}

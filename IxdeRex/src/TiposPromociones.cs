/*
 * Reads every row of TiposPromociones, with no filter, through the Sql helper. On any exception it
 * logs the error through Sql.RegistrarError and returns an empty DataTable.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposPromociones
    {
        public static DataTable ObtenerTiposPromociones(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposPromociones");

            }
            catch(Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposPromociones.cs");
            }    

            return dt;
        }
    }
}

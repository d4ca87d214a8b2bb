/*
 * Reads every row of TiposImagenesAplicaciones, with no filter, through the Sql helper. On any
 * exception it logs the error through Sql.RegistrarError and returns an empty DataTable instead of
 * throwing.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposImagenesAplicaciones
    {
        public static DataTable ObtenerTiposImagenesAplicaciones(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposImagenesAplicaciones");

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposImagenesAplicaciones.cs");
            }

            return dt;
        }
    }
}

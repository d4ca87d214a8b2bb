/*
 * Loads the payment-method catalog for one license and returns an empty table after logging any
 * failure.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class MetodosPago
    {
        public static DataTable ObtenerMetodosPago(int idLicencia, int idUsuario)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM MetodosPago");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "MetodosPago.cs");
                // Assigned here as well, because dt would otherwise be unassigned on the error
                // path.
                dt = new DataTable();
            }

            return dt;
        }
    }
}

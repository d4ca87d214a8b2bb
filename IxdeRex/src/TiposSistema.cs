/*
 * Lists rows of TiposSistema except the three names excluded in the SQL literal. Any error is
 * logged with RegistrarError and the empty DataTable is returned.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposSistema
    {

        public static DataTable ObtenerTiposSistema(int idLicencia, int idUsuario)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposSistema WHERE TipoSistema NOT IN ('Carrito', 'AppCatalogo', 'AppVR')");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposSistema.cs");
            }
            return dtr;
        }

    }
}

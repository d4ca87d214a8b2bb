/*
 * Reads every row of TiposCategoriasProductos, with no filter, through the Sql helper. On any
 * exception it logs the error through Sql.RegistrarError and returns an empty DataTable instead of
 * throwing.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposCategoriasProductos
    {
        public static DataTable ObtenerTiposCategoriasProductos(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposCategoriasProductos");

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCategoriasProductos.cs");
            }

            return dt;
        }
    }
}

/*
 * Reads one flag for a user and client pair from
 * ObtenerBloqueoFacturarUsuariosPorUsuarioPorCliente, taking the first column of the first row as
 * a bool.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class BloqueoFacturarUsuarios
    {
        public static bool ObtenerBloqueoFacturarUsuariosPorUsuarioPorCliente(int idLicencia, int idUsuario, int idCliente)
        {
            DataTable dtTemp = new DataTable();
            bool BloqueoFacCliUsuario = false;

            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerBloqueoFacturarUsuariosPorUsuarioPorCliente",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente));

                // A value of 1 or true gives true. If there are no rows, or the value cannot be
                // converted to bool, the exception is logged and false is returned.
                BloqueoFacCliUsuario = Convert.ToBoolean(dtTemp.Rows[0][0]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BloqueoFacturarUsuarios.cs");
            }

            return BloqueoFacCliUsuario;
        }
    }
}

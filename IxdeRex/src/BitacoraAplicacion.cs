using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class BitacoraAplicacion
    {
        /// <summary>
        /// Envía id de la licencia, id usuario, nombre aplicación, versión y mensaje para generar insert de sus diferentes inicios y finales de la ejecicion de la aplicación
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="NombreAplicacion"></param>
        /// <param name="Version"></param>
        /// <param name="Mensaje"></param>
        /// <returns></returns>
        public static DataTable AgregarBitacora(int idLicencia, int? idUsuario, string NombreAplicacion, string Version, string Mensaje)
        {
            DataTable dt = new DataTable();

            try
            {
                // License 0 is passed instead of idLicencia, so the entry goes through the
                // helper's default connection. The timestamp is the local clock of this process,
                // not the server's clock.
                dt = Sql.ObtenerDTDesdeSP(0, "AgregarBitacoraAplicacion", new Sql.Parametro("@NombreAplicacion", SqlDbType.NVarChar, NombreAplicacion), new Sql.Parametro("@Version", SqlDbType.NVarChar, Version)
                                                                        , new Sql.Parametro("@FechaHoraUltimaEjecucion", SqlDbType.DateTime, DateTime.Now), new Sql.Parametro("@Mensaje", SqlDbType.NVarChar, Mensaje));
            }
            catch (Exception ex)
            {
                // On failure an empty DataTable is returned. The caller cannot tell this apart
                // from a procedure that returned no rows.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BitacoraAplicacion.cs");
            }

            return dt;
        }
    }
}

/*
 * Wraps three database calls for the license given by idLicencia.
 * ModificarConfiguracionSincAutoPromociones sends the Activa flag, FrecuenciaMinutos and the user
 * id to a stored procedure. ActualizarFechaHoraUltSincAutoPromociones sends only the user id to
 * another procedure. ObtenerConfiguracionSincAutoPromociones selects every column of
 * vwConfiguracionSincAutoPromociones. Each method catches any exception, hands its message and
 * full text to Sql.RegistrarError, and returns false or an empty table instead of rethrowing.
 */
namespace IxdeRex
{
    public static class ConfiguracionSincAutoPromociones
    {
        public static bool ModificarConfiguracionSincAutoPromociones(int idLicencia, int idUsuario, bool Activa, int FrecuenciaMinutos)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionSincAutoPromociones",
                    new Sql.Parametro("@Activa", System.Data.SqlDbType.Bit, Activa),
                    new Sql.Parametro("@FrecuenciaMinutos", System.Data.SqlDbType.Int, FrecuenciaMinutos),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                );
                // True means only that the call returned without throwing; nothing that comes back
                // from the procedure is checked.
                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionSincAutoPromociones.cs");
                return false;
            }
        }

        public static bool ActualizarFechaHoraUltSincAutoPromociones(int idLicencia, int idUsuario)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarFechaHoraUltSincAutoPromociones",
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                );
                // As in ModificarConfiguracionSincAutoPromociones, true only means that no
                // exception was raised.
                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionSincAutoPromociones.cs");
                return false;
            }
        }

        public static System.Data.DataTable ObtenerConfiguracionSincAutoPromociones(int idLicencia, int idUsuario)
        {
            // Starts as an empty table, so a failed query still returns a non-null table with no
            // rows, and callers cannot tell a failure from an empty view.
            System.Data.DataTable Tabla = new System.Data.DataTable();
            try
            {
                Tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionSincAutoPromociones");
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionSincAutoPromociones.cs");
            }
            return Tabla;
        }
    }
}

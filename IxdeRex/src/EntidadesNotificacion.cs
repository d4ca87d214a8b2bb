using System;
using System.Data;
using System.Windows.Forms;

namespace IxdeRex
{
    /// <summary>
    /// Búsquedas sobre el catálogo EntidadesNotificacion.
    /// </summary>
    public static class EntidadesNotificacion
    {
        /// <summary>
        /// Obtiene el Id de una entidad con base en su nombre
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="NombreEntidad">Nombre de la entidad a verificar</param>
        /// <returns>Id entre Id de entidad y 0, está último cuando el nombre de la entidad no se encuentra</returns>
        public static int ObtenerIdPorNombreEntidad(int IdLicencia, int IdUsuario, string NombreEntidad)
        {
            int IdEntidad = 0;

            try
            {
                // TOP (1) without ORDER BY: if several entities share a name, which id is returned
                // is not fixed.
                object oDato = Sql.ObtenerEscalar(IdLicencia, "SELECT TOP (1) IdEntidadNotificacion FROM EntidadesNotificacion WHERE Entidad = @Entidad", 
                    System.Data.CommandType.Text,
                    new Sql.Parametro("@Entidad", SqlDbType.NVarChar, NombreEntidad)
                );

                // No match gives a null from the scalar call; whether that gets past this DBNull
                // check depends on Sql.ObtenerEscalar, and either way the result ends up as 0.
                if(oDato != DBNull.Value)
                    int.TryParse(oDato.ToString(), out IdEntidad);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "EntidadesNotificacion.ObtenerIdPorNombreEntidad");
            }

            return IdEntidad;
        }
    } // public static class EntidadesNotificacion
} // namespace IxdeRex

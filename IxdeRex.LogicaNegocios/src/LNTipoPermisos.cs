using IxdeRex.Entidades;
using System;
using System.Data;
using System.Linq;


namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase que representa la capa de negocio de Tipos de Permisos
    /// </summary>
    public static class LNTipoPermisos
    {
        
        /// <summary>
        /// Metodo que obtiene la entidad del Tipo de Permiso
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdTipoPermiso"></param>
        /// <returns></returns>
        public static ETipoPermiso ObtenerTipoPermiso(EToken Token, ESesion Sesion, int IdTipoPermiso)
        {
            // Starts as an empty entity so a missing IdTipoPermiso returns an empty object rather
            // than null.
            ETipoPermiso Entidad = new ETipoPermiso();
            try
            {
                // Loads every permission type and filters in memory; a null IdTipoPermiso cell
                // makes Convert.ToInt32 return 0, so such rows match only an IdTipoPermiso of 0.
                DataRow Fila =
                    Permisos.ObtenerTiposPermisos(Token.IdLicencia, Token.IdUsuario).AsEnumerable()
                    .FirstOrDefault(DR => Convert.ToInt32(DR["IdTipoPermiso"]) == IdTipoPermiso);
        
                if (Fila != null) Entidad = new ETipoPermiso(Fila);
            }
            catch (Exception ex)
            {
                // On error this returns null, unlike the not-found case, so callers must handle
                // both null and an empty entity.
                Entidad = null;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPermisos.cs");
            } return Entidad;
        }

       
    }
}

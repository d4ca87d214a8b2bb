using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase que representa la capa de negocio para Web.Permisos
    /// </summary>
    public static class LNPermisos
    {
        /// <summary>
        /// Obtiene todos los permisos de APPVR
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdUsuario"></param>
        /// <returns></returns>
        public static List<EPermiso> ObtenerPermisosAppVR(EToken Token, ESesion Sesion, int IdUsuario)
        {
            // Starts empty so that a failed or empty query returns an empty list, never null.
            List<EPermiso> entidades = new List<EPermiso>();
            try
            {
                // Uses the explicit IdUsuario argument, not the one in Token or Sesion, so a
                // caller can query another user's permissions.
                DataTable dtRespuesta = Usuarios.ObtenerPermisosAppVR(Token.IdLicencia, IdUsuario);
                if (dtRespuesta != null && dtRespuesta.Rows.Count > 0)
                {
                    foreach (DataRow item in dtRespuesta.Rows)
                        entidades.Add(new EPermiso(item));
                }
            }
            catch (Exception ex)
            {
                // Drops any rows already converted so a failure never returns a partial list.
                entidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPermisos.cs");
            }
            return entidades;
        }

        /// <summary>
        /// Valida si el usuario tiene el permiso
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="Usuario"></param>
        /// <param name="permiso"></param>
        /// <returns></returns>
        public static bool ValidaPermiso(EToken Token, ESesion Sesion, EUsuario Usuario, string permiso, int idTipoPermiso, int? idEmpresa, int? idAlmacen)
        {
            // Defaults to denied: if the check throws, the error is logged and the caller sees
            // false.
            bool exito = false;
            try
            {
                // Both Usuario and Usuario.Rol must be non-null; a null here lands in the catch
                // and yields false.
                exito = Permisos.ValidaPermisoWeb(Token.IdLicencia, Usuario.IdUsuario, Usuario.Rol.IdRol, permiso, idTipoPermiso, idEmpresa,idAlmacen);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPermisos.cs");
            } return exito;
        }

        /// <summary>
        /// Obtiene un permiso por medio de su nombre
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="Permiso"></param>
        /// <returns></returns>
        public static EPermiso ObtenerPermiso(EToken Token, ESesion Sesion, string Permiso)
        {
            // Returns an empty EPermiso, not null, when no row matches or the query fails, so
            // callers must check its fields rather than test for null.
            EPermiso Entidad = new EPermiso();
            try
            {
                // Unlike the other queries here this takes the user from Sesion, not Token; a null
                // Sesion throws inside the try and is only logged.
                DataTable dtResultado = Permisos.ObtenerPermiso(Token.IdLicencia, Sesion.IdUsuario, Permiso);
                // dtResultado is not checked for null; a null table throws here and falls through
                // to the empty entity.
                if (dtResultado.Rows.Count > 0)
                {
                    // Only the first matching row is used; any further rows with the same name are
                    // ignored.
                    Entidad = new EPermiso(dtResultado.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPermisos.cs");
            } return Entidad;
        }

        /// <summary>
        /// Metodo que devuelve los iconos de cada permiso del web
        /// </summary>
        /// <param name="NombrePermiso">Nombre del permiso del cual se quiere obtener su icono</param>
        /// <returns></returns>
        public static string AsignarIconoPermiso(string NombrePermiso)
        {
            // Maps a menu name to CSS classes; names must match exactly, including accents and
            // case.
            string IconoPermiso = "";
            switch (NombrePermiso)
            {
                case "Inventario":
                    IconoPermiso = "fas fa-list-ol";
                    break;
                case "Clientes/Proveedores":
                    IconoPermiso = "fas fa-address-book";
                    break;
                case "Ventas":
                    IconoPermiso = "fas fa-shopping-cart";
                    break;
                case "Pedidos":
                    // Some entries carry a spacing class after the icon, so the returned string is
                    // a full class list, not one icon name.
                    IconoPermiso = "fas fa-shopping-basket mr-2";
                    break;
                case "Reportes":
                    IconoPermiso = "fas fa-clipboard";
                    break;
                case "Utilerías":
                    IconoPermiso = "fas fa-wrench";
                    break;
                case "Rutas":
                    IconoPermiso = "fas fa-map mr-2";
                    break;
                case "Configuración":
                    IconoPermiso = "fas fa-cogs mr-2";
                    break;
                case "Generales":
                    IconoPermiso = "fas fa-archive mr-2";
                    break;
                case "Catálogos":
                    IconoPermiso = "fas fa-book mr-2";
                    break;
                case "Usuarios":
                    IconoPermiso = "fas fa-users mr-1";
                    break;
                case "Bitácoras":
                    IconoPermiso = "fas fa-list mr-2";
                    break;
                case "Cotizaciones":
                    IconoPermiso = "fas fa-calculator mr-2";
                    break;
                case "Salir":
                    IconoPermiso = "fas fa-sign-out-alt mr-2";
                    break;
                // Any unlisted name, including null, gets the building icon, so a new menu entry
                // never comes back without an icon.
                default:
                    IconoPermiso = "fas fa-building mr-2";
                    break;
            }
            return IconoPermiso;
        }

        /// <summary>
        /// Metodo que obtiene los permisos de los reportes del decide
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static List<EPermiso> ObtenerPermisosDeReportesDecide(EToken Token, ESesion Sesion)
        {
            List<EPermiso> entidad = new List<EPermiso>();
            try
            {
                DataTable dtResultado = Permisos.ObtenerPermisosReportesDecide(Token.IdLicencia, Token.IdUsuario);
                if (dtResultado != null && dtResultado.Rows.Count > 0)
                {
                    foreach (DataRow item in dtResultado.Rows)
                        entidad.Add(new EPermiso(item));
                }
            }
            catch (Exception ex)
            {
                // Clears partial results so a failure mid-loop returns an empty list.
                entidad.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPermisos.cs");
            }
            return entidad;
        }

        /// <summary>
        /// Metodo que elimina el permiso del reporte del decide
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdReporte"></param>
        /// <returns></returns>
        public static bool EliminarPermisoReporteDecide(EToken Token, ESesion Sesion, int IdReporte)
        {
            // No try/catch: unlike the reads in this class, database errors propagate to the
            // caller.
            return Permisos.EliminarPermisoReporteDecide(Token.IdLicencia, Token.IdUsuario, IdReporte);
        }

        /// <summary>
        /// Metodo que agrega el perimso del reporte decide
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdRol"></param>
        /// <param name="Nombre"></param>
        /// <param name="IdReporte"></param>
        /// <returns></returns>
        public static bool AgregarPermisoReporteDecide(EToken Token, ESesion Sesion, int IdRol, string Nombre, int IdReporte)
        {
            // Sesion is accepted but unused; errors propagate, as in the delete above.
            return Permisos.AgregarPermisoReporteDecide(Token.IdLicencia, Token.IdUsuario, IdRol, Nombre, IdReporte);
        }

    }
}

using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Session records; these methods never log errors and report failure as 0, false or an empty
    /// ESesion.
    /// </summary>
    public static class LNSesiones
    {
        /// <summary>
        /// Agrega una sesión a la base de datos
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static long AgregarSesion(EToken Token, ESesion Sesion)
        {
            // Unlike the other methods here, exceptions from the data layer are not caught and
            // reach the caller.
            if (Sesion == null || Token == null) return 0;
            return Sesiones.AgregarSesion(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, Sesion.SessionId, Sesion.Ip,
                Sesion.Navegador, Sesion.Version, Sesion.Plataforma, Sesion.EsMobil, Sesion.UserAgent, Sesion.IPInicioSesion);
        }

        /// <summary>
        /// Finaliza una sesión
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static bool FinalizarSesion(EToken Token, ESesion Sesion)
        {
            try
            {
                // Null arguments and data errors alike end as false.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                return Sesiones.FinalizarSesion(Token.IdLicencia, Token.IdUsuario, Sesion.IdSesion, Sesion.IPTerminoSesion);
            }
            catch (ArgumentNullException) { return false; }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Obtener la sesión a partir de su identificador
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="SessionId"></param>
        /// <returns></returns>
        public static ESesion ObtenerSesion(EToken Token, string SessionId)
        {
            ESesion wSesiones = new ESesion();
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");
                DataTable tblDatos = Sesiones.ObtenerSesion(Token.IdLicencia, SessionId);
                // Throws NullReferenceException if the table is null, which the catch swallows,
                // returning the empty session.
                if (tblDatos.Rows.Count > 0) wSesiones = new ESesion(tblDatos.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception) { }
            return wSesiones;
        }

        /// <summary>
        /// Obtiene una sesion a partir de su id
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="IdSesion"></param>
        /// <returns></returns>
        public static ESesion ObtenerSesion(EToken Token, long IdSesion)
        {
            ESesion wSesiones = new ESesion();
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");
                DataTable tblDatos = Sesiones.ObtenerSesion(Token.IdLicencia, IdSesion);
                if (tblDatos.Rows.Count > 0) wSesiones = new ESesion(tblDatos.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception) { }
            return wSesiones;
        }


    }
}

using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Reglas de negocio para Seguridad
    /// </summary>
    public static class LNSeguridad
    {
        /// <summary>
        /// Valida las credenciales y si son correctas retorna el usuario
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="Usuario">Nombre de usuario</param>
        /// <param name="Contraseña">Contraseña de usuario</param>
        /// <returns>Usuarios con Id, si su valor es 0 la validación falló</returns>
        public static EUsuario ValidaCredencialesUsuario(int IdLicencia, string Usuario, string Contraseña)
        {
            // A new EUsuario with Id 0 is the failure value for bad credentials and for errors
            // alike.
            EUsuario wResp = new EUsuario();
            // A stand-alone token lets the error log record the license before any user is known;
            // IdUsuario is filled once a row matches.
            EToken wToken = new EToken { IdLicencia = IdLicencia, IP = "", IdDispositivo = "ValidaCredenciales(IdLicencia:" + IdLicencia.ToString() + ")", IdUsuario = 0 };
            ESesion wSesion = new ESesion { IdSesion = 0 };
            try
            {
                //instancia en Data correspondiente
                DataTable tblDatos = Seguridad.ValidaCredencialesUsuario(IdLicencia, Usuario, Contraseña);
                if (tblDatos != null && tblDatos.Rows.Count > 0)
                {
                    var drRow = tblDatos.Rows[0];
                    wToken.IdUsuario = Convert.ToInt32(drRow["IdUsuario"]);
                    // Only the first row is used if several come back.
                    wResp = new EUsuario(drRow);
                }
            }
            catch (Exception Ex) { LNBitacoras.RegistrarError(wToken, wSesion, Ex, "LNSeguridad.ValidaCredencialesUsuario"); }
            return wResp;
        }

        /// <summary>
        /// Encripta una cadena de texto
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Texto"></param>
        /// <returns></returns>
        public static string Cifrar(EToken Token, ESesion Sesion, string Texto)
        {
            // A null token is replaced with a blank one only so the error logger has something to
            // record.
            if (Token == null) Token = new EToken { IdDispositivo = "", IdLicencia = 0, IdUsuario = 0, IP = "" };
            string wResp = "";
            try { wResp = Seguridad.Cifrar(Texto); }
            catch (Exception Ex) { LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNSeguridad.Cifrar"); }
            return wResp;
        }

        /// <summary>
        /// Encripta una cadena de texto usando una contraseña específica
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Texto"></param>
        /// <returns></returns>
        public static string Cifrar(EToken Token, ESesion Sesion, string Texto, string Contrasena)
        {
            if (Token == null) Token = new EToken { IdDispositivo = "", IdLicencia = 0, IdUsuario = 0, IP = "" };
            string wResp = "";
            try { wResp = Seguridad.Cifrar(Texto, Contrasena); }
            catch (Exception Ex) { LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNSeguridad.Cifrar"); }
            return wResp;
        }

        /// <summary>
        /// Desencripta una cadena de texto usando una contraseña espécífica
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Texto"></param>
        /// <param name="Contrasena"></param>
        /// <returns></returns>
        public static string Descifrar(EToken Token, ESesion Sesion, string Texto, string Contrasena)
        {
            if (Token == null) Token = new EToken { IdDispositivo = "", IdLicencia = 0, IdUsuario = 0, IP = "" };
            string wResp = "";
            // Failures, for example a wrong password, yield an empty string rather than an
            // exception.
            try { wResp = Seguridad.Descifrar(Texto, Contrasena); }
            catch (Exception Ex) { LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNSeguridad.Descifrar"); }
            return wResp;
        }

        /// <summary>
        /// Obtiene un IdLicencia mediante un NickName
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="NickName"></param>
        /// <returns></returns>
        public static int? ObtenerIdLicenciaPorNickName(EToken Token, ESesion Sesion, string NickName)
        {
            if (Token == null) Token = new EToken { IdDispositivo = "", IdLicencia = 0, IdUsuario = 0, IP = "" };
            int? wResp = null;
            // Null means either no license matched or the lookup failed.
            try { wResp = Seguridad.ObtenerIdLicenciaPorNickName(NickName); }
            catch (Exception Ex) { LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNSeguridad.ObtenerIdLicenciaPorNickName"); }
            return wResp;
        }
    }
}

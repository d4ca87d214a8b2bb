/*
 * Reads catalog-app settings through the data-access layer: the settings row for a given user, and
 * the logo of a license found by its nickname. Both methods return an empty value when Token or
 * Sesion is null, and log any other exception under the file name.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using AD = IxdeRex;

namespace IxdeRex.LogicaNegocios
{
    public static class LNConfiguracionAppCatalogo
    {
        public static EConfiguracionAppCatalogo ObtenerConfiguracionAppCatalogoPorIdUsuario(EToken Token, ESesion Sesion, int idUsuario)
        {
            EConfiguracionAppCatalogo ConfiguracionAppCatlogo = new EConfiguracionAppCatalogo();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable DT = AD.ConfiguracionesAppCatalogo.ObtenerConfiguracionAppCatalogoPorIdUsuario(Token.IdLicencia, Token.IdUsuario, idUsuario);
                if (DT != null && DT.Rows.Count > 0)
                {
                    DataRow DR = DT.Rows[0];
                    ConfiguracionAppCatlogo = new EConfiguracionAppCatalogo(DR);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionAppCatalogo.cs");
            }
            return ConfiguracionAppCatlogo;
        }

        public static string ObtenerLogotipoConfiguracionAppCatalogoPorNickName(EToken Token, ESesion Sesion, string nickName)
        {
            string Respuesta = "";
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                // Nicknames are looked up with an @ and in upper case: "tienda" becomes "@TIENDA".
                // A value that already contains @ anywhere is kept, and null becomes "@".
                if (nickName == null || !nickName.Contains("@"))
                    nickName = "@" + nickName;


                int? IdLic = AD.Seguridad.ObtenerIdLicenciaPorNickName(nickName.ToUpperInvariant());

                // An unknown nickname leaves the empty string. The logo belongs to the license
                // that was found, but it is read with the caller's own user id.
                if(IdLic != null)
                {
                    Respuesta = AD.ConfiguracionesAppCatalogo.ObtenerLogotipoConfAppCatalogo(Convert.ToInt32(IdLic), Token.IdUsuario);
                }

            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionAppCatalogo.cs");
            }
            return Respuesta;
        }
    }
}

/*
 * Updates and reads per-user settings through the IxdeRex.ConfiguracionesUsuario data layer,
 * passing the token's license. Both methods null-check their inputs and quietly return a default
 * when that check fails. Any other exception is logged through LNBitacoras.
 */
using System;
using System.Data;
using IxdeRex.Entidades;
using ConfiguracionesUsuario = IxdeRex.ConfiguracionesUsuario;

namespace IxdeRex.LogicaNegocios
{
    public static class LNConfiguracionesUsuario
    {
        public static Boolean Actulizar(EToken Token, ESesion Sesion, Int32 IdUsuario, ConfiguracionUsuario Configuracion)
        {
            Boolean Actualizada = false;
            try
            {
                if (Token == null || Sesion == null || Configuracion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Sesion == null ? "Sesión" : "Configuracion");

                // IdUsuario selects the user whose setting changes, and Token.IdUsuario is passed
                // separately as the last argument. The setting's name comes from
                // Configuracion.ToString() and its value from Valor.
                Actualizada = ConfiguracionesUsuario.ActualizarConfiguracionUsuario(Token.IdLicencia, IdUsuario, Configuracion.ToString(), Configuracion.Valor, Token.IdUsuario);
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesUsuario.Actulizar");
            }
            return Actualizada;
        }

        public static EConfiguracionUsuario Obtener(EToken Token, ESesion Sesion, Int32 IdUsuarioConfiguracion)
        {
            // Stays default-constructed when the id matches no row or any step fails; only the
            // first row is read.
            EConfiguracionUsuario Config = new EConfiguracionUsuario();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable TablaDatos = ConfiguracionesUsuario.Obtener(Token.IdLicencia, Token.IdUsuario, IdUsuarioConfiguracion);
                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                    Config = new EConfiguracionUsuario(TablaDatos.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesUsuario.Obtener");
            }
            return Config;
        }
    }
}

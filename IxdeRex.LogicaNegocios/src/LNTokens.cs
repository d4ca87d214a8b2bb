/*
 * Thin wrappers over the Tokens data layer list, update and add tokens, turning any exception into
 * a logged error and a default result: an empty DataTable or false. Each method builds a
 * placeholder ESesion with IdSesion 0 for the logger. The methods that take bare ids rather than
 * an EToken also build a minimal EToken, so the log entry still carries the licence and user.
 */
using System.Data;
using IxdeRex.Entidades;
using System;

namespace IxdeRex.LogicaNegocios
{
    public static class LNTokens
    {
        /// <summary>
        /// Obtiene DataTable con el listado de tokens de una licencia de un usuario por tipo de sesión.
        /// La columna Operacion define el tipo de sesión
        /// </summary>
        /// <param name="IdLicencia"></param>
        /// <param name="IdUsuario"></param>
        /// <param name="Operacion"></param>
        /// <param name="IdReferencia"></param>
        /// <returns></returns>
        public static DataTable ObtenerTokensActivosPorOperacionPorIdReferencia(int IdLicencia, int IdUsuario, string Operacion, int IdReferencia)
        {
            // Starting with an empty table means a failed query returns zero rows, which callers
            // cannot tell apart from having no active tokens.
            DataTable dtTokensActivosPorOperacionPorIdReferencia = new DataTable();
            ESesion Sesion = new ESesion() { IdSesion = 0 };
            try
            {
                dtTokensActivosPorOperacionPorIdReferencia = Tokens.ObtenerTokensActivosPorOperacionPorIdReferencia(IdLicencia, IdUsuario, Operacion, IdReferencia);
            }
            catch (Exception ex)
            {
                // IdDispositivo and IP are set to empty strings because only the licence and user
                // ids are known here.
                LNBitacoras.RegistrarError(new EToken()
                {
                    IdDispositivo = "",
                    IdLicencia = IdLicencia,
                    IdUsuario = IdUsuario,
                    IP = ""
                }, Sesion, ex, "LNSeguridad.ObtenerTokensActivosPorOperacionPorIdReferencia");
            }
            return dtTokensActivosPorOperacionPorIdReferencia;
        }

        public static bool ActualizarEstatusToken(EToken Token, int IdToken, string EstatusToken)
        {
            bool Actualizado = false;
            ESesion Sesion = new ESesion() { IdSesion = 0 };
            try
            {
                // A null Token throws here, is caught below and logged, and the method then
                // returns false.
                Actualizado = Tokens.ActualizarEstatusToken(Token.IdLicencia, Token.IdUsuario, IdToken, EstatusToken);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNSeguridad.ActualizarEstatusToken");
            }
            return Actualizado;
        }

        public static bool AgregarToken(int idLicencia, int idUsuario, string Token, int IdEstatusToken, int IdReferencia, string Operacion, DateTime FechaHoraExpiracion)
        {
            // Stays false when the data layer throws, so false covers both a rejected insert and
            // an error.
            bool Agregado = false;
            ESesion Sesion = new ESesion() { IdSesion = 0 };
            try
            {
                Agregado = Tokens.AgregarToken(idLicencia, idUsuario, Token, IdEstatusToken, IdReferencia, Operacion, FechaHoraExpiracion);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(new EToken()
                {
                    IdDispositivo = "",
                    IdLicencia = idLicencia,
                    IdUsuario = idUsuario,
                    IP = ""
                }, Sesion, ex, "LNSeguridad.AgregarToken");
            }
            return Agregado;
        }
    }
}

/*
 * Answers whether invoicing is blocked for the token's user with a given client, by passing the
 * token's license and user ids plus the client id to the data layer.
 */
using System;
using EBLtoken = IxdeRex.Entidades.EToken;
using EBLsesion = IxdeRex.Entidades.ESesion;

namespace IxdeRex.LogicaNegocios
{
    public static class LNBloqueoFacturarUsuarios
    {
        public static bool ObtenerBloqueoFacturarUsuariosPorUsuarioPorCliente(EBLtoken token, EBLsesion Sesion, int IdCliente)
        {
            bool regresa = false;
            try
            {
                regresa = BloqueoFacturarUsuarios.ObtenerBloqueoFacturarUsuariosPorUsuarioPorCliente(token.IdLicencia, token.IdUsuario, IdCliente);
            }
            catch (Exception ex)
            {
                // On any exception the error is logged and false is returned.
                LNBitacoras.RegistrarError(token, Sesion, ex, "LNBloqueoFacturarUsuarios.ObtenerBloqueoFacturarUsuariosPorUsuarioPorCliente");
            }
            return regresa;
        }
    }
}

/*
 * Reads fee-receipt orders from the Pedidos data class by document id, returning the order as
 * EPedidoReciboHonorarios, the same row as EPedidoReciboHonorariosImprimir for printing, or just
 * its IdPedido. Token and Sesion are checked first, and a null one is swallowed without logging.
 * Other failures go to LNBitacoras.RegistrarError, and each method then returns its blank entity
 * or 0.
 */
using System;
using System.Data;
using IxdeRex;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNRecibosHonorarios
    {
        public static EPedidoReciboHonorarios ObtenerPedidoRecibosHonorarios(EToken Token, ESesion Sesion, int IdDocumento)
        {
            EPedidoReciboHonorarios entidad = new EPedidoReciboHonorarios();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtbl = Pedidos.ObtenerPedidoRecibosHonorarios(Token.IdLicencia, Token.IdUsuario, IdDocumento);

                if (dtbl != null && dtbl.Rows.Count > 0)
                    entidad = new EPedidoReciboHonorarios(dtbl.Rows[0]);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRecibosHonorarios.ObtenerPedidoRecibosHonorarios");
            }
            return entidad;
        }

        public static EPedidoReciboHonorariosImprimir ObtenerPedidoRecibosHonorariosImprimir(EToken Token, ESesion Sesion, int IdDocumento)
        {
            EPedidoReciboHonorariosImprimir entidad = new EPedidoReciboHonorariosImprimir();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtbl = Pedidos.ObtenerPedidoRecibosHonorarios(Token.IdLicencia, Token.IdUsuario, IdDocumento);

                if (dtbl != null && dtbl.Rows.Count > 0)
                    entidad = new EPedidoReciboHonorariosImprimir(dtbl.Rows[0]);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRecibosHonorarios.ObtenerPedidoRecibosHonorariosImprimir");
            }
            return entidad;
        }

        /// <summary>
        /// Returns 0 both when no row matches and on any failure, so a 0 result can't tell the
        /// caller which of the two happened.
        /// </summary>
        public static int ObtenerIdPedidoDesdeIdDocumento(EToken Token, ESesion Sesion, int IdDocumento)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtbl = Pedidos.ObtenerIdPedidoDesdeIdRecibosHonorarios(Token.IdLicencia, Token.IdUsuario, IdDocumento);

                // A DBNull IdPedido makes Convert.ToInt32 throw InvalidCastException, which is
                // logged and yields 0.
                if (dtbl != null && dtbl.Rows.Count > 0)
                    return Convert.ToInt32(dtbl.Rows[0]["IdPedido"]);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRecibosHonorarios.ObtenerPedidoRecibosHonorarios");
            }
            return 0;
        }
    }
}

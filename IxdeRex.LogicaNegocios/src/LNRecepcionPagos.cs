/*
 * Loads one payment receipt by document id from RecepcionesPagos and builds either the
 * ERecepcionPago entity or its print-oriented ERecepcionPagoImprimir from the first returned row.
 * Both methods run the same query. A null Token or Sesion, a missing row, or a logged exception
 * all leave the blank entity created at the start.
 */
using System;
using System.Data;
using IxdeRex;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNRecepcionPagos
    {
        public static ERecepcionPago ObtenerRecepcionPago(EToken Token, ESesion Sesion, int IdDocumento)
        {
            ERecepcionPago entidad = new ERecepcionPago();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtbl = RecepcionesPagos.ObtenerRecepcionPago(Token.IdLicencia, Token.IdUsuario, IdDocumento);

                // Only row 0 is used; any further rows are ignored.
                if (dtbl != null && dtbl.Rows.Count > 0)
                    entidad = new ERecepcionPago(dtbl.Rows[0]);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRecepcionPagos.ObtenerRecepcionPago");
            }
            return entidad;
        }

        public static ERecepcionPagoImprimir ObtenerRecepcionPagoImprimir(EToken Token, ESesion Sesion, int IdDocumento)
        {
            ERecepcionPagoImprimir entidad = new ERecepcionPagoImprimir();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtbl = RecepcionesPagos.ObtenerRecepcionPago(Token.IdLicencia, Token.IdUsuario, IdDocumento);

                if (dtbl != null && dtbl.Rows.Count > 0)
                    entidad = new ERecepcionPagoImprimir(dtbl.Rows[0]);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRecepcionPagos.ObtenerRecepcionPago");
            }
            return entidad;
        }
    }
}

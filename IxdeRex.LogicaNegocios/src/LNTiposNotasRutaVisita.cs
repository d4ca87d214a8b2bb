/*
 * Converts the route-visit note types for the token's licence and user into entity objects, one
 * per DataTable row, and returns an empty list rather than null on every path.
 */
using System;
using System.Collections.Generic;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNTiposNotasRutaVisita
    {
        public static List<ETiposNotasRutaVisita> ObtenerTiposNotasRutaVisita(EToken Token, ESesion Sesion)
        {
            List<ETiposNotasRutaVisita> etiposNotasRutaVisita = new List<ETiposNotasRutaVisita>();
            try
            {
                // A null Token or Sesion throws here, and the matching catch below discards it
                // without logging, so the caller just gets the empty list.
                if (Token == null || Sesion == null) throw new ArgumentNullException((Token == null) ? "Token" : "Sesion");

                System.Data.DataTable dtTiposNotasRutaVisita = IxdeRex.TiposNotasRutaVisita.ObtenerTiposNotasRutaVisita(Token.IdLicencia, Token.IdUsuario);
                if (dtTiposNotasRutaVisita != null && dtTiposNotasRutaVisita.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in dtTiposNotasRutaVisita.Rows)
                    {
                        etiposNotasRutaVisita.Add(new ETiposNotasRutaVisita(dr));
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) 
            {
                // Clearing drops rows already added when a later row's constructor throws, so the
                // result is either complete or empty.
                etiposNotasRutaVisita.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNTiposNotasRutaVisita.cs");
            }
            return etiposNotasRutaVisita;
        }
    }
}

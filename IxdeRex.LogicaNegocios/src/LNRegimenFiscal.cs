/*
 * Lists SAT tax regimes for the CFDI version chosen by AplicaCFDi40, building one
 * ERegimenFiscalSAT per returned row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNRegimenFiscal
    {
        public static List<ERegimenFiscalSAT> ObtenerRegimenesFiscalesSAT(EToken Token, ESesion Sesion, bool AplicaCFDi40)
        {
            List<ERegimenFiscalSAT> lts = new List<ERegimenFiscalSAT>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                // The flag picks the catalog version string: true sends "4.0" and false sends
                // "3.3".
                DataTable dtbl = SAT.ObtenerRegimenesFiscales(Token.IdLicencia, Token.IdUsuario, (AplicaCFDi40 ? "4.0" : "3.3"));

                if (dtbl != null && dtbl.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtbl.Rows)
                    {
                        lts.Add(new ERegimenFiscalSAT(dr));
                    }
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                // On failure the list is emptied so no partial catalog is returned, and the error
                // goes to both the console and the log. A null Token or Sesion returns an empty
                // list with neither.
                lts.Clear();
                Console.WriteLine(ex.ToString());

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRegimenFiscal.ObtenerRegimenesFiscalesSAT");
            }

            return lts;
        }
    }
}

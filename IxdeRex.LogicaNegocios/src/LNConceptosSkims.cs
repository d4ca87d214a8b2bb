/*
 * Returns the data layer's skim concepts for the token's license and user; if the call throws, the
 * error is logged and an empty DataTable with no columns is returned.
 */
using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNConceptosSkims
    {
        public static DataTable ObtenerConceptosSkim(EToken token, ESesion Sesion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = IxdeRex.ConceptosSkim.ObtenerConceptosSkim(token.IdLicencia, token.IdUsuario);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(token, Sesion, ex, "LNConceptosSkims.ObtenerConceptosSkim");
            }

            return dt;
        }
    }
}

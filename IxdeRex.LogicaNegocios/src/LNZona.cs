using System;
using System.Data;
using System.Collections.Generic;

using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase que procesa la solicitud de Zonas a la capa de datos
    /// </summary>
    public static class LNZona
    {
        /// <summary>
        /// Consulta las zonas definidas
        /// </summary>
        /// <param name="Token">Objeto de tipo EToken </param>
        /// <param name="Sesion">Objeto de tipo ESesion </param>
        /// <returns>List-EZona - Listado de zonas definidas en el sistema</returns>
        public static List<EZona> ObtenerZonas(EToken Token, ESesion Sesion)
        {
            List<EZona> LstZonas = new List<EZona>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                DataTable Dt = Zonas.ObtenerZonas(Token.IdLicencia, Token.IdUsuario);
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    foreach (DataRow Row in Dt.Rows)
                        LstZonas.Add(new EZona(Row));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Rows added before a failure are discarded, so callers never receive a partial
                // list.
                LstZonas.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNZona.cs");
            }
            return LstZonas;
        }
    }
}

/*
 * Reads a quotation's rows from
 * DetalleCotizacionImpuestos.ObtenerDetalleCotizacionImpuestosADesglosar and maps each into
 * EDetalleCotizacionImpuestoImprimir. A null or empty table yields an empty list. Any failure,
 * including a null token, clears the list and logs the error through LNBitacoras.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNDetalleCotizacionImpuesto
    {
        public static List<EDetalleCotizacionImpuestoImprimir> ObtenerImprimir(EToken Token, ESesion Sesion, int IdCotizacion)
        {
            List<EDetalleCotizacionImpuestoImprimir> Resultado = new List<EDetalleCotizacionImpuestoImprimir>();
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");
                DataTable dtDetalle = DetalleCotizacionImpuestos.ObtenerDetalleCotizacionImpuestosADesglosar(Token.IdLicencia,Token.IdUsuario,IdCotizacion);
                if(dtDetalle != null && dtDetalle.Rows.Count > 0)
                {
                    foreach (DataRow fila in dtDetalle.Rows)
                        Resultado.Add(new EDetalleCotizacionImpuestoImprimir(fila));
                }
            }
            catch (Exception Ex)
            {
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNDetalleCotizacionImpuesto.ObtenerImprimir");
            }
            return Resultado;
        }
    }
}

/*
 * Loads the tax rows of one return that are to be itemized and turns each into a printable entity,
 * returning an empty list when there are none or when an error occurs.
 */
using System;
using System.Collections.Generic;

using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNDetalleDevolucionImpuesto
    {
        public static List<EDetalleDevolucionImpuestoImprimir> ObtenerImprimir(EToken Token, ESesion Sesion, int IdDevolucion)
        {
            List<EDetalleDevolucionImpuestoImprimir> Detalles = new List<EDetalleDevolucionImpuestoImprimir>();

            try
            {
                // A null token reaches the general catch below, so it is logged and yields an
                // empty list.
                if (Token == null) throw new ArgumentNullException("Token");

                System.Data.DataTable detalles = DetalleDevolucionImpuestos.ObtenerDetalleDevolucionImpuestosPorIdDevolucionADesglosar(Token.IdLicencia, Token.IdUsuario, IdDevolucion);
                if (detalles != null && detalles.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow fila in detalles.Rows)
                    {
                        Detalles.Add(new EDetalleDevolucionImpuestoImprimir(fila));
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing drops any rows converted before the failure.
                Detalles.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleDevolucionImpuesto.ObtenerImprimir");
            }

            return Detalles;
        }
    }
}

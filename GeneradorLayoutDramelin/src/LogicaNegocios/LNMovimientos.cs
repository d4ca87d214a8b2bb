/*
 * Exports movements as EMovimiento entities, one per row returned by
 * Movimientos.ObtenerMovimientos, with a default entity when nothing matches and exceptions logged
 * through LNBitacoras.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNMovimientos
    {
        /// <summary>
        /// The three flags are passed unchanged to the data layer; LNMovimientosImpuestos calls the
        /// same query with them, so its tax lines refer to these movements by IdMovimiento.
        /// </summary>
        public static List<IExportable> ObtenerParaExportacion(bool abierto, bool pagado, bool cancelado)
        {
            List<IExportable> DatosExportables = new List<IExportable>();

            try
            {
                // Recolectamos los datos tabulares
                DataTable DT = Movimientos.ObtenerMovimientos(abierto, pagado, cancelado);

                foreach (DataRow Fila in DT.Rows)
                {
                    DatosExportables.Add(new EMovimiento(Fila));
                }

                if (DatosExportables.Count == 0)
                    DatosExportables.Add(new EMovimiento());
            }
            catch (Exception ex)
            {
                LNBitacoras.AgregarError(ex);
            }

            return DatosExportables;
        }
    }
}

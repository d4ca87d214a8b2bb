/*
 * Exports movement characteristics: the same three status flags used for movements go to
 * Movimientos.ObtenerMovimientosCaracteristicas, each resulting row is wrapped in an
 * EMovimientoCaracteristica, and an empty result becomes one default entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNMovimientosCaracteristicas
    {
        public static List<IExportable> ObtenerParaExportacion(bool abierto, bool pagado, bool cancelado)
        {
            List<IExportable> DatosExportables = new List<IExportable>();
            try
            {
                // Recolectamos los datos tabulares
                DataTable DT = Movimientos.ObtenerMovimientosCaracteristicas(abierto, pagado, cancelado);

                foreach (DataRow Fila in DT.Rows)
                {
                    DatosExportables.Add(new EMovimientoCaracteristica(Fila));
                }

                if (DatosExportables.Count == 0)
                    DatosExportables.Add(new EMovimientoCaracteristica());
            }
            catch (Exception ex)
            {
                // Logging here swallows the exception, so callers cannot tell a failed query from
                // a partial one except through the log.
                LNBitacoras.AgregarError(ex);
            }

            return DatosExportables;
        }

    }
}

/*
 * Exports product layers: each row of ProductosCapas.ObtenerProductosCapas becomes an
 * EProductoCapa, a single default EProductoCapa stands in for an empty table, and exceptions are
 * logged through LNBitacoras instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNProductosCapas
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> DatosExportables = new List<IExportable>();

            try
            {
                // Recolectamos los datos tabulares
                DataTable DT = ProductosCapas.ObtenerProductosCapas();

                // One entity per row, in the table's row order, so the export keeps the data
                // layer's ordering.
                foreach (DataRow Fila in DT.Rows)
                {
                    DatosExportables.Add(new EProductoCapa(Fila));
                }

                if (DatosExportables.Count == 0)
                {
                    DatosExportables.Add(new EProductoCapa());
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.AgregarError(ex);
            }

            return DatosExportables;
        }
    }
}

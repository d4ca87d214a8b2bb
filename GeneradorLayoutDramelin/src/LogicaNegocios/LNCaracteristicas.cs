/*
 * Turns every row of the characteristics table into an ECaracteristica for export, adding one
 * default entity when there are none; exceptions are logged through LNBitacoras and never reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNCaracteristicas
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> DatosExportables = new List<IExportable>();

            try
            {
                // Recolectamos los datos tabulares
                DataTable DT = Caracteristicas.ObtenerCaracteristicas();

                foreach (DataRow Fila in DT.Rows)
                {
                    DatosExportables.Add(new ECaracteristica(Fila));
                }

                // Without this placeholder an empty query would yield an empty list; with it, a
                // run without exceptions returns at least one element.
                if (DatosExportables.Count == 0)
                    DatosExportables.Add(new ECaracteristica());
            }
            catch (Exception ex)
            {
                LNBitacoras.AgregarError(ex);
            }

            return DatosExportables;
        }
    }
}

/*
 * Exports units of measure as EUnidadesMedida entities, first making sure the table holds a row
 * with ClaveUnidad XNA so that unit always appears in the export.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNUnidadesMedida
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> DatosExportables = new List<IExportable>();

            try
            {
                // Recolectamos los datos tabulares
                DataTable DT = UnidadesMedida.ObtenerUnidadesMedida();

                // DBNull keys count as no match. With no XNA row, one is appended whose three
                // values fill the table's columns in order, so the query's column order decides
                // where they land.
                if (!DT.AsEnumerable().Where(dr => (dr["ClaveUnidad"] == DBNull.Value ? "" : dr["ClaveUnidad"].ToString()) == "XNA").Any())
                    DT.Rows.Add("XNA", "XNA", "No disponible");

                foreach (DataRow Fila in DT.Rows)
                {
                    DatosExportables.Add(new EUnidadesMedida(Fila));
                }

                if (DatosExportables.Count == 0)
                    DatosExportables.Add(new EUnidadesMedida());
            }
            catch (Exception ex)
            {
                LNBitacoras.AgregarError(ex);
            }

            return DatosExportables;
        }
    }
}

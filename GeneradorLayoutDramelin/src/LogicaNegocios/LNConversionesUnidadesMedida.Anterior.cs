/*
 * Converts each conversion row from the data layer into an EConversionUnidadMedida and returns the
 * list as IExportable items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.LogicaNegocios;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNConversionesUnidadesMedida
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> cLst = new List<IExportable>();
            // On an exception the error is logged and the entries built before it are returned.
            try
            {
                DataTable dt = Datos.ConversionesUnidadesMedida.ObtenerConversionesUnidadesMedida();

                foreach (DataRow dr in dt.Rows)
                    cLst.Add(new EConversionUnidadMedida(dr));
            }
            catch (Exception ex) { LNBitacoras.AgregarError(ex); }

            return cLst;
        }
    }
}

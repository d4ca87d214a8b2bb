/*
 * Converts each unit-of-measure row from Datos.UnidadesMedida into an EUnidadMedida and returns
 * the list as IExportable items for export.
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
    public static class LNUnidadesMedida
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> uLst = new List<IExportable>();
            // Errors are logged rather than thrown, and the units built before the failure are
            // returned.
            try
            {
                DataTable dt = Datos.UnidadesMedida.ObtenerUnidadesMedida();

                foreach (DataRow dr in dt.Rows)
                    uLst.Add(new EUnidadMedida(dr));
            }
            catch (Exception ex) { LNBitacoras.AgregarError(ex); }            

            return uLst;
        }        
    }
}

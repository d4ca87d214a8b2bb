/*
 * Builds the sale-document export list, with one EDocumento per row that
 * Datos.Documentos.ObtenerVentas returns for the same four flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.LogicaNegocios;
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.Entidades;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNDocumentos
    {        
        public class Ventas
        {
            public static List<IExportable> ObtenerParaExportacion(bool abierto, bool pagado, bool cancelado, bool facturado)
            {
                List<IExportable> Documentos = new List<IExportable>();
                try
                {
                    DataTable dt = Datos.Documentos.ObtenerVentas(abierto, pagado, cancelado, facturado);
                    foreach (DataRow dr in dt.Rows)
                    {
                        Documentos.Add(new EDocumento(dr));
                    }
                    // When no rows come back, including after a query failure logged by the data
                    // layer, one default EDocumento is added so callers get a non-empty list. An
                    // exception raised inside the loop skips this step.
                    if (Documentos.Count == 0)
                        Documentos.Add(new EDocumento());
                }
                catch (Exception ex)
                {
                    LNBitacoras.AgregarError(ex);
                }
                return Documentos;
            }
        }        
    }
}

/*
 * Wraps each layer and serial stock row from Datos.ProductosCapas in an EProductoCapa and returns
 * the list as IExportable items for export.
 */
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.Collections.Generic;
using System.Data;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNProductosCapas
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> Movimientos = new List<IExportable>();
            // Any exception is logged, and the entries created before it are still returned.
            try
            {
                DataTable dt = Datos.ProductosCapas.ObtenerProductosCapas();
                foreach (DataRow dr in dt.Rows)
                {
                    Movimientos.Add(new EProductoCapa(dr));
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.AgregarError(ex);
            }
            return Movimientos;
        }
    }
}

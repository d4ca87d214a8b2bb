/*
 * Builds the product export list by wrapping every row of Datos.Productos.ObtenerProductos in an
 * EProducto.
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
    public static class LNProductos
    {
        public static List<IExportable> ObtenerParaExportacion()
        {
            List<IExportable> pLst = new List<IExportable>();
            // Errors are logged, and the products converted before the failure are still returned.
            try
            {
                DataTable dt = Productos.ObtenerProductos();

                foreach (DataRow dr in dt.Rows)
                    pLst.Add(new EProducto(dr));
            }
            catch (Exception ex) { LNBitacoras.AgregarError(ex); }

            return pLst;
        }
    }
}

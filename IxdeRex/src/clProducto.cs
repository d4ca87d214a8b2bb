/*
 * Builds two projections of the same Productos.ObtenerProductos result. One pairs NumeroProducto
 * with the Producto column; the other pairs IdProducto with Descripcion. Each instance fills only
 * its own pair of properties and leaves the rest at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clProducto
    {
        public string numeroProducto { get; set; }
        public string nombreProducto { get; set; }

        public int idProducto { get; set; }
        public string descripProducto { get; set; }

        public clProducto()
        { }

        /// <summary>
        /// There is no try here, so a query or conversion error reaches the caller.
        /// </summary>
        public List<clProducto> ListaProductos(int idLicencia, int idUsuario)
        {
            List<clProducto> lstProductos = new List<clProducto>();
            DataTable Dt = Productos.ObtenerProductos(idLicencia, idUsuario);
            foreach (DataRow Dr in Dt.Rows)
            {
                lstProductos.Add(new clProducto()
                { numeroProducto = Dr["NumeroProducto"].ToString(), nombreProducto = Dr["Producto"].ToString(), });
            }
            return lstProductos;
        }

        public List<clProducto> ListaDescripcionesProductos(int idLicencia, int idUsuario)
        {
            List<clProducto> lstDescripcionesProductos = new List<clProducto>();
            DataTable Dt = Productos.ObtenerProductos(idLicencia, idUsuario);
            foreach (DataRow Dr in Dt.Rows)
            {
                // Convert.ToInt32 throws on a DBNull IdProducto, and that exception also
                // propagates.
                lstDescripcionesProductos.Add(new clProducto()
                { idProducto = Convert.ToInt32(Dr["IdProducto"]), descripProducto = Dr["Descripcion"].ToString(), });
            }
            return lstDescripcionesProductos;
        }
    }
}

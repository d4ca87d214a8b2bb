/*
 * Carries one product's quantity and amount for a company, built either with empty texts or from a
 * DataRow; the class itself does no ranking and no limiting to ten.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EProductoTopTen
    {
        //--------------------------------
        // PROPIEDADES PÚBLICAS
        public int IdEmpresa { get; set; }
        public string Empresa { get; set; }
        public int IdProducto { get; set; }
        public string Producto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal Importe { get; set; }

        //------------------------------
        // CONSTRUCTORES

        //--------------------------------------
        // Constructor (Por defecto) de la clase
        public EProductoTopTen()
        {
            Empresa = "";
            Producto = "";
        }

        //--------------------------------------------------------
        // Constructor para obtener datos de la tabla Productos
        public EProductoTopTen(DataRow dr)
        {
            // Each column is read and converted only when Utilerias.ValidaColumna returns true,
            // else it gets 0 or empty text. Cantidad and Importe are decimal, so a missing Importe
            // column yields 0, not an exception.
            IdEmpresa =
                !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Empresa =
                !Utilerias.ValidaColumna(dr, "Empresa", false) ? "" : dr["Empresa"].ToString();
            IdProducto =
                !Utilerias.ValidaColumna(dr, "IdProducto", false) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto =
                !Utilerias.ValidaColumna(dr, "Producto", false) ? "" : dr["Producto"].ToString();
            Cantidad =
                !Utilerias.ValidaColumna(dr, "Cantidad", false) ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            Importe =
                !Utilerias.ValidaColumna(dr, "Importe", false) ? 0 : Convert.ToDecimal(dr["Importe"]);
        }
    }
}

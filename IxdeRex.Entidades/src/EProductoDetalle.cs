/*
 * Holds a flat product detail record with the category as text rather than an object, plus SAT
 * product and unit keys. It is built either with empty texts or from one DataRow whose columns
 * share the property names, each read through the Utilerias.ValidaColumna gate.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Propiedades de Productos        
    /// </summary>
    [Serializable]
    public class EProductoDetalle
    {
        //--------------------------------
        // PROPIEDADES PÚBLICAS
        public int IdProducto { get; set; }
        public string Categoria { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Descripcion { get; set; }
        public decimal PrecioCosto { get; set; }
        public string Unidad { get; set; }
        public string NoIdentificacion { get; set; }
        public string CodigoProducto { get; set; }
        public string ClaveProdServSAT { get; set; }
        public string DescripcionClaveProdServSAT { get; set; }
        public string ClaveUnidadSAT { get; set; }
        public string NombreClaveUnidadSAT { get; set; }
        /// <summary>
        /// Neither constructor sets CantidadFiscal or PrecioCosto, so both stay 0 unless a caller
        /// assigns them.
        /// </summary>
        public decimal CantidadFiscal { get; set; }

        //----------------------------------------
        // CONSTRUCTORES
        //--------------------------------
        // Constructor (Por defecto) de la clase
        public EProductoDetalle()
        {
            // Every string property starts as an empty string, so an object created this way
            // exposes no null text.
            Categoria = "";
            NumeroProducto = "";
            Producto = "";
            Descripcion = "";
            Unidad = "";
            NoIdentificacion = "";
            CodigoProducto = "";
            ClaveProdServSAT = "";
            ClaveUnidadSAT = "";
            DescripcionClaveProdServSAT = "";
            NombreClaveUnidadSAT = "";
        }

        //--------------------------------
        // Constructor para de la tabla Productos
        public EProductoDetalle(DataRow dr)
        {
            // Each column is read only when Utilerias.ValidaColumna returns true for it; otherwise
            // text gets an empty string and IdProducto gets 0. So a row from a query that omits,
            // say, ClaveUnidadSAT still yields an object whose ClaveUnidadSAT is empty.
            IdProducto =
                !Utilerias.ValidaColumna(dr, "IdProducto", false) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            NumeroProducto =
                !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : dr["NumeroProducto"].ToString();
            Producto =
                !Utilerias.ValidaColumna(dr, "Producto", false) ? "" : dr["Producto"].ToString();
            Unidad =
                !Utilerias.ValidaColumna(dr, "Unidad", false) ? "" : dr["Unidad"].ToString();
            NoIdentificacion =
                !Utilerias.ValidaColumna(dr, "NoIdentificacion", false) ? "" : dr["NoIdentificacion"].ToString();
            Descripcion =
                !Utilerias.ValidaColumna(dr, "Descripcion", false) ? "" : dr["Descripcion"].ToString();
            ClaveProdServSAT =
               !Utilerias.ValidaColumna(dr, "ClaveProdServSAT", false) ? "" : dr["ClaveProdServSAT"].ToString();
            DescripcionClaveProdServSAT =
               !Utilerias.ValidaColumna(dr, "DescripcionClaveProdServSAT", false) ? "" : dr["DescripcionClaveProdServSAT"].ToString();
            ClaveUnidadSAT =
               !Utilerias.ValidaColumna(dr, "ClaveUnidadSAT", false) ? "" : dr["ClaveUnidadSAT"].ToString();
            NombreClaveUnidadSAT =
               !Utilerias.ValidaColumna(dr, "NombreClaveUnidadSAT", false) ? "" : dr["NombreClaveUnidadSAT"].ToString();
            CodigoProducto =
               !Utilerias.ValidaColumna(dr, "CodigoProducto", false) ? "" : dr["CodigoProducto"].ToString();
            // Categoria is taken as plain text from a column named Categoria, not built from a
            // category id.
            Categoria =
               !Utilerias.ValidaColumna(dr, "Categoria", false) ? "" : dr["Categoria"].ToString();
        }
    }
}

/*
 * Holds one return line in the shape used for printing: product details, amounts, units, notes,
 * applied promotions and a deleted flag. The DataRow constructor builds the product from the same
 * row and reads the rest column by column. It falls back to 0, empty text or false whenever
 * Utilerias.ValidaColumna rejects a column. Because the class is marked Serializable, serializing
 * an instance also serializes its Producto object, so that type has to be serializable too.
 */
using IxdeRex.Entidades.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EDetalleDevolucionImprimir : IPrintableDetalleDocumento
    {
        /// <summary>
        /// Get-only, so only a constructor can set it. The parameterless constructor leaves it at
        /// 0, and the row constructor reads it from the IdDetalleDevolucion column.
        /// </summary>
        public Int32 IdDetalleDocumento { get; }
        public EProductoDetalle Producto { get; set; }
        public Decimal Cantidad { get; set; }
        public Decimal PorcDescuento { get; set; }
        public Decimal Importe { get; set; }
        public Decimal ImporteUnitario { get; set; }
        public Decimal PrecioUnitario { get; set; }
        public Decimal PrecioUnitarioOriginal { get; set; }
        public Decimal ValorTipoCambioPrecio { get; set; }
        public Decimal Descuento { get; set; }
        public Decimal Impuestos { get; set; }        
        public Decimal ImporteImpuestosRetenidos { get; set; }        
        public Decimal SubTotal { get; set; }
        public Decimal CantidadBase { get; set; }
        public String ClaveUnidad { get; set; }
        public String ClaveUnidadBase { get; set; }
        public String Observaciones { get; set; }        
        public String PromocionesAplicadas { get; set; }
        public Boolean DetalleEliminado { get; set; }

        public EDetalleDevolucionImprimir()
        {
            this.Producto = new EProductoDetalle();
            this.ClaveUnidad = "";
            this.ClaveUnidadBase = "";
            this.Observaciones = "";
            this.PromocionesAplicadas = "";
        }
        /// <summary>
        /// ImporteUnitario, PrecioUnitarioOriginal, Descuento and ImporteImpuestosRetenidos are not
        /// read here and stay 0 until set afterwards. The tax amount comes from a column named
        /// Impuestos, not ImporteImpuestos.
        /// </summary>
        public EDetalleDevolucionImprimir(DataRow dr)
        {
            this.Producto = new EProductoDetalle(dr);
            this.IdDetalleDocumento = !Utilerias.ValidaColumna(dr, "IdDetalleDevolucion", false) ? 0 : Convert.ToInt32(dr["IdDetalleDevolucion"]);            
            this.Cantidad = !Utilerias.ValidaColumna(dr, "Cantidad", false) ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            this.PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario", false) ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);            
            this.PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento", false) ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);           
            this.Impuestos = !Utilerias.ValidaColumna(dr, "Impuestos", false) ? 0 : Convert.ToDecimal(dr["Impuestos"]);            
            this.SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal", false) ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            this.Importe = !Utilerias.ValidaColumna(dr, "Importe", false) ? 0 : Convert.ToDecimal(dr["Importe"]);
            this.Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();            
            this.CantidadBase = !Utilerias.ValidaColumna(dr, "CantidadBase", false) ? 0 : Convert.ToDecimal(dr["CantidadBase"]);
            this.ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad", false) ? "" : dr["ClaveUnidad"].ToString();
            this.ClaveUnidadBase = !Utilerias.ValidaColumna(dr, "ClaveUnidadBase", false) ? "" : dr["ClaveUnidadBase"].ToString();
            this.PromocionesAplicadas = !Utilerias.ValidaColumna(dr, "PromocionesAplicadas", false) ? "" : dr["PromocionesAplicadas"].ToString();
            this.ValorTipoCambioPrecio = !Utilerias.ValidaColumna(dr, "ValorTipoCambioPrecio", false) ? 0 : Convert.ToDecimal(dr["ValorTipoCambioPrecio"]);
            // Only the text 1 or -1 marks the line as deleted, so a numeric 1 or -1 works. A value
            // whose text is True or 0 gives false, and the && skips reading the column when the
            // check fails.
            this.DetalleEliminado = (Utilerias.ValidaColumna(dr, "EliminadoDeDevolucion", false)) && (dr["EliminadoDeDevolucion"].ToString() == "1" || dr["EliminadoDeDevolucion"].ToString() == "-1");
        }
    }
}

/*
 * Exposes one order line in the shape IPrintableDetalleDocumento requires, built either empty or
 * from a DataRow. The DataRow constructor first hands the whole row to EProductoDetalle for the
 * product data. It then reads the line's own columns through Utilerias.ValidaColumna, falling back
 * to 0, "" or false when that check fails.
 */
using IxdeRex.Entidades.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EDetallePedidoImprimir : IPrintableDetalleDocumento
    {
        /// <summary>
        /// Get-only, so only a constructor can set it. The parameterless constructor leaves it 0,
        /// and the DataRow constructor reads it from the IdDetallePedido column.
        /// </summary>
        public int IdDetalleDocumento { get; }
        public EProductoDetalle Producto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal Importe { get; set; }
        /// <summary>
        /// ImporteUnitario, PrecioUnitarioOriginal, Descuento and ImporteImpuestosRetenidos are
        /// never read from the row, so after the DataRow constructor they stay 0 until set.
        /// </summary>
        public decimal ImporteUnitario { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioUnitarioOriginal { get; set; }
        public decimal ValorTipoCambioPrecio { get; set; }
        public decimal Descuento { get; set; }
        public decimal Impuestos { get; set; }
        public decimal ImporteImpuestosRetenidos { get; set; }
        public decimal SubTotal { get; set; }
        public decimal CantidadBase { get; set; }
        public string ClaveUnidad { get; set; }
        public string ClaveUnidadBase { get; set; }
        public string Observaciones { get; set; }
        public string PromocionesAplicadas { get; set; }
        public bool DetalleEliminado { get; set; }

        public EDetallePedidoImprimir()
        {
            Producto = new EProductoDetalle();
            ClaveUnidad = "";
            ClaveUnidadBase = "";
            Observaciones = "";
            PromocionesAplicadas = "";
        }

        public EDetallePedidoImprimir(DataRow dr)
        {
            // EProductoDetalle receives the same row, so product columns and line columns must
            // come from one query result.
            Producto = new EProductoDetalle(dr);
            IdDetalleDocumento = !Utilerias.ValidaColumna(dr, "IdDetallePedido") ? 0 : Convert.ToInt32(dr["IdDetallePedido"]);
            Cantidad = !Utilerias.ValidaColumna(dr, "Cantidad") ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento") ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            Impuestos = !Utilerias.ValidaColumna(dr, "Impuestos") ? 0 : Convert.ToDecimal(dr["Impuestos"]);
            SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal") ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            Importe = !Utilerias.ValidaColumna(dr, "Importe") ? 0 : Convert.ToDecimal(dr["Importe"]);
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
            CantidadBase = !Utilerias.ValidaColumna(dr, "CantidadBase") ? 0 : Convert.ToDecimal(dr["CantidadBase"]);
            ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad") ? "" : dr["ClaveUnidad"].ToString();
            ClaveUnidadBase = !Utilerias.ValidaColumna(dr, "ClaveUnidadBase") ? "" : dr["ClaveUnidadBase"].ToString();
            PromocionesAplicadas = !Utilerias.ValidaColumna(dr, "PromocionesAplicadas") ? "" : dr["PromocionesAplicadas"].ToString();
            ValorTipoCambioPrecio = !Utilerias.ValidaColumna(dr, "ValorTipoCambioPrecio") ? 0 : Convert.ToDecimal(dr["ValorTipoCambioPrecio"]);
            // Treats both "1" and "-1" as deleted. Any other text, including "True", gives false.
            DetalleEliminado = !Utilerias.ValidaColumna(dr, "EliminadoDePedido") ? false : (dr["EliminadoDePedido"].ToString() == "1" || dr["EliminadoDePedido"].ToString() == "-1");
        }
    }
}

/*
 * Carries one quotation line in the shape a printed document needs, through
 * IPrintableDetalleDocumento. It is marked [Serializable] so instances can pass through .NET
 * serialization. The DataRow constructor builds the product from the whole row via
 * EProductoDetalle and reads the line columns with the same default-on-missing rule as the other
 * entity classes. The id is exposed read-only and only that constructor sets it. The constructor
 * also turns the EliminadoDeCotizacion column into a flag for lines removed from the quotation.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Interfaces;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EDetalleCotizacionImprimir: IPrintableDetalleDocumento
    {
        /// <summary>
        /// Backing field for the read-only IdDetalleDocumento. The parameterless constructor leaves
        /// it at 0; only the DataRow constructor assigns it, from the IdDetalleCotizacion column.
        /// </summary>
        private int _IdDetalleDocumento;
        public int IdDetalleDocumento
        {
            get { return _IdDetalleDocumento; }
        }

        public EProductoDetalle Producto 
        { 
            get; set; 
        }

        public Decimal Cantidad 
        { 
            get; set; 
        }

        public decimal PorcDescuento 
        { 
            get; set; 
        }

        public decimal Importe 
        { 
            get; set; 
        }

        public decimal ImporteUnitario
        {
            get; set;
        }

        public decimal PrecioUnitario
        {
            get; set;
        }

        public decimal PrecioUnitarioOriginal
        {
            get; set;
        }

        public decimal ValorTipoCambioPrecio
        {
            get; set;
        }

        public decimal Descuento
        {
            get; set;
        }

        public decimal Impuestos 
        { 
            get; set; 
        }

        public decimal ImporteImpuestosRetenidos 
        { 
            get; set; 
        }

        public decimal SubTotal 
        { 
            get; set; 
        }

        public decimal CantidadBase                                  // Hay ocasiones en la cantidad es un valor y en la cantidad base otro, ejemplo: Cantidad = 2 y CantidadBase 48 en Medio Rollo
        { 
            get; set; 
        }

        public string ClaveUnidad                                    // Por ejemplo ROLLO MEDIO
        { 
            get; set; 
        }
        
        public string ClaveUnidadBase                                // PIEZA
        { 
            get; set; 
        }

        public string Observaciones
        { 
            get; set; 
        }
        
        public string PromocionesAplicadas
        {
            get; set; 
        }

        public bool DetalleEliminado
        {
            get; set;
        }

        /// <summary>
        /// Sets the strings to empty and creates an empty product, so printing code can read them
        /// without null checks. Numbers stay 0 and DetalleEliminado stays false.
        /// </summary>
        public EDetalleCotizacionImprimir()
        {
            Producto = new EProductoDetalle();
            ClaveUnidad = "";
            ClaveUnidadBase = "";
            Observaciones = "";
            PromocionesAplicadas = "";
        }

        /// <summary>
        /// ImporteUnitario, PrecioUnitarioOriginal, Descuento and ImporteImpuestosRetenidos are not
        /// read from the row and stay 0.
        /// </summary>
        public EDetalleCotizacionImprimir(DataRow dr)
        {
            // EProductoDetalle receives the whole row and takes its own product columns from it.
            Producto = new EProductoDetalle(dr);
            _IdDetalleDocumento = (!Utilerias.ValidaColumna(dr, "IdDetalleCotizacion")) ? 0 : Convert.ToInt32(dr["IdDetalleCotizacion"]);
            Cantidad = (!Utilerias.ValidaColumna(dr, "Cantidad")) ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            PrecioUnitario = (!Utilerias.ValidaColumna(dr, "PrecioUnitario")) ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PorcDescuento = (!Utilerias.ValidaColumna(dr, "PorcDescuento")) ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            Impuestos = (!Utilerias.ValidaColumna(dr, "Impuestos")) ? 0 : Convert.ToDecimal(dr["Impuestos"]);
            SubTotal = (!Utilerias.ValidaColumna(dr, "SubTotal")) ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            Importe = (!Utilerias.ValidaColumna(dr, "Importe")) ? 0 : Convert.ToDecimal(dr["Importe"]);
            Observaciones = (!Utilerias.ValidaColumna(dr, "Observaciones")) ? "" : dr["Observaciones"].ToString();
            CantidadBase = (!Utilerias.ValidaColumna(dr, "CantidadBase")) ? 0 : Convert.ToDecimal(dr["CantidadBase"]);
            ClaveUnidad = (!Utilerias.ValidaColumna(dr, "ClaveUnidad")) ? "" : dr["ClaveUnidad"].ToString();
            ClaveUnidadBase = (!Utilerias.ValidaColumna(dr, "ClaveUnidadBase")) ? "" : dr["ClaveUnidadBase"].ToString();
            PromocionesAplicadas = (!Utilerias.ValidaColumna(dr, "PromocionesAplicadas")) ? "" : dr["PromocionesAplicadas"].ToString();
            ValorTipoCambioPrecio = (!Utilerias.ValidaColumna(dr, "ValorTipoCambioPrecio")) ? 0 : Convert.ToDecimal(dr["ValorTipoCambioPrecio"]);
            // The flag is true only when the column exists and its text is exactly 1 or -1. For
            // example, 0, an empty value or the text True all give false.
            DetalleEliminado = (Utilerias.ValidaColumna(dr, "EliminadoDeCotizacion") && (dr["EliminadoDeCotizacion"].ToString() == "1" || dr["EliminadoDeCotizacion"].ToString() == "-1"));
        }
    }
}

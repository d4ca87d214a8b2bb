namespace IxdeRex.Entidades {
    /// <summary>
    /// Input for adding a quote line. IdProductoCapa and IdProductoCaracteristica are nullable, so
    /// "not given" stays apart from 0.
    /// </summary>
    public class EDetalleCotizacionAgregar {
        public int IdDetalleCotizacion { get; set; }
        public int IdCotizacion { get; set; }
        public int IdAlmacen { get; set; }
        public int IdProducto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal IEPS { get; set; }
        public string Observaciones { get; set; }
        public int IdPaquete { get; set; }
        public int? IdProductoCapa { get; set; }
        public int? IdProductoCaracteristica { get; set; }
        /// <summary>
        /// CantidadBase counts base steps. For example, 1.25 L at 250 ml a step gives 5.
        /// </summary>
        public decimal CantidadBase { get; set; }                        // Ejemplo: Venta de Pintura Ajustable, cantidad 1,25L = CantidadBase 5 (Número de pasos de 250ml)  
        public string ClaveUnidad { get; set; }                          // Por ejemplo ROLLO MEDIO
        public string ClaveUnidadBase { get; set; }                      // PIEZA
        public decimal FactorConversion { get; set; }
        /// <summary>
        /// Keeps the product's own amount before conversion to the document currency, so repricing
        /// the document leaves it unchanged.
        /// </summary>
        public decimal ValorTipoCambioPrecioProducto { get; set; }       // Importe del producto, éste no cambia aunque se cambie el precio del documento, ejemplo I: último costo en MN y el documento de venta se elabora en USD

        /// Se usa para mostrar que promociones se aplican al detalle de Venta
        public string PromocionesAplicadas { get; set; }

        /// Diferencia surgida del precio de la negociación, esta propiedad almacena la diferencia de precio con respecto al precio del catálogo, que ya estaba almcenado en precio unit
        public decimal DiferenciaPrecioNeto { get; set; }

        /// <summary>
        /// Text fields that a caller may concatenate or show start as "". Observaciones does not.
        /// </summary>
        public EDetalleCotizacionAgregar()
        {
            ClaveUnidad = "";
            ClaveUnidadBase = "";
            PromocionesAplicadas = "";
        }
    }
}

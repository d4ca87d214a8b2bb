namespace IxdeRex.Entidades {
    /// <summary>
    /// Input for adding a purchase line. Products, warehouse and purchase are referenced only by
    /// id.
    /// </summary>
    public class EDetalleCompraAgregar {
        public int IdDetalleCompra { get; set; }
        public int IdCompra { get; set; }
        public int IdAlmacen { get; set; }
        public int IdProducto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal PrecioCosto { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal PorcDescuentoProveedor { get; set; }
        public decimal IEPS { get; set; }
        public string Observaciones { get; set; }
        public decimal MargenUtilidad { get; set; }
        public decimal CantidadBase { get; set; }                        // Hay ocasiones en la cantidad es un valor y en la cantidad base otro, ejemplo: Cantidad = 2 y CantidadBase 48 en Medio Rollo
        public string ClaveUnidad { get; set; }                          // Por ejemplo ROLLO MEDIO
        public string ClaveUnidadBase { get; set; }                      // PIEZA
        /// <summary>
        /// FactorConversion is carried next to CantidadBase; this class never multiplies them
        /// itself.
        /// </summary>
        public decimal FactorConversion { get; set; }
        public decimal PrecioCostoBase { get; set; }

        /// <summary>
        /// Only the unit keys get "" here; Observaciones stays null unless set.
        /// </summary>
        public EDetalleCompraAgregar()
        {
            ClaveUnidad = "";
            ClaveUnidadBase = "";
        }
    }
}

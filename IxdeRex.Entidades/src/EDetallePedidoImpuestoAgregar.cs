namespace IxdeRex.Entidades
{
    /// <summary>
    /// Plain carrier for one tax of one order line, keyed by both line and order identifiers. It
    /// has no constructor from a DataRow, so every value comes from the caller. Strings stay null
    /// until they are set.
    /// </summary>
    public class EDetallePedidoImpuestoAgregar
    {
        /// <summary>
        /// Identificador de cada detalle del pedido (producto).
        /// </summary>
        public int IdDetallePedido { get; set; }

        /// <summary>
        /// Identificador del pedido.
        /// </summary>
        public int IdPedido { get; set; }

        /// <summary>
        /// Tipo del impuesto que será desglosado.
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Base del impuesto.
        /// </summary>
        public decimal Base { get; set; }

        /// <summary>
        /// Impuesto.
        /// </summary>
        public string Impuesto { get; set; }

        /// <summary>
        /// Tipo de factor del impuesto.
        /// </summary>
        public string TipoFactor { get; set; }

        /// <summary>
        /// Tasa o cuota del impuesto.
        /// </summary>
        public decimal TasaOCuota { get; set; }

        /// <summary>
        /// Importe del impuesto.
        /// </summary>
        public decimal Importe { get; set; }

        /// <summary>
        /// Constructor vacío.
        /// </summary>
        public EDetallePedidoImpuestoAgregar()
        {
        }
    }
}

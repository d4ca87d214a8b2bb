/*
 * Carries the values needed to add a full order line, including IEPS and three tracked quantities,
 * with the warehouse and product given by id.
 */
namespace IxdeRex.Entidades
{
    public class EDetallePedidoAgregar
    {
        public int IdDetallePedido { get; set; }
        public int IdPedido { get; set; }
        public int IdAlmacen { get; set; }
        public int IdProducto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal IEPS { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// These three quantities are nullable, so unlike the other decimals they start as null
        /// rather than 0 until assigned.
        /// </summary>
        public decimal? CantidadInicial { get; set; }
        public decimal? CantidadActual { get; set; }
        public decimal? CantidadCambios { get; set; }
        public decimal CantidadBase { get; set; }
        public string ClaveUnidad { get; set; }
        public string ClaveUnidadBase { get; set; }
        public decimal FactorConversion { get; set; }
        public int IdPaquete { get; set; }
        public int? IdProductoCapa { get; set; }
        public int? IdProductoCaracteristica { get; set; }
        public decimal ValorTipoCambioPrecioProducto { get; set; }
        public string PromocionesAplicadas { get; set; }
        public decimal DiferenciaPrecioNeto { get; set; }

        /// <summary>
        /// Only the unit keys and PromocionesAplicadas start empty; Observaciones stays null.
        /// </summary>
        public EDetallePedidoAgregar()
        {
            ClaveUnidad = "";
            ClaveUnidadBase = "";
            PromocionesAplicadas = "";
        }
    }
}

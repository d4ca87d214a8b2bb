/*
 * Carries the values needed to add a simplified order line. It can be produced from an
 * EDetallePedidoAgil by an explicit cast that copies the fields both types share.
 */
namespace IxdeRex.Entidades
{
    public class EDetallePedidoAgilAgregar
    {
        public int IdDetallePedido { get; set; }
        public int IdPedido { get; set; }
        public int IdAlmacen { get; set; }
        public int IdProducto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PorcDescuento { get; set; }
        public string Observaciones { get; set; }
        public decimal CantidadBase { get; set; }
        public string ClaveUnidad { get; set; }
        public string ClaveUnidadBase { get; set; }
        public decimal FactorConversion { get; set; }
        public int IdTipoCategoriaProducto { get; set; }
        public int IdPaquete { get; set; }
        /// <summary>
        /// Both ids are nullable and stay null unless set; the conversion below never sets them.
        /// </summary>
        public int? IdProductoCapa { get; set; }
        public int? IdProductoCaracteristica { get; set; }
        public decimal ValorTipoCambioPrecioProducto { get; set; }
        public bool DesglosarImpuestosCliente { get; set; }
        public bool DesglosarImpuestosProducto { get; set; }
        public decimal CantidadFiscalProducto { get; set; }
        public string PromocionesAplicadas { get; set; }
        public decimal DiferenciaPrecioNeto { get; set; }

        public EDetallePedidoAgilAgregar()
        {
            ClaveUnidad = "";
            ClaveUnidadBase = "";
            PromocionesAplicadas = "";
        }

        /// <summary>
        /// Copies twelve fields from the source. IdPedido, IdAlmacen, FactorConversion, both
        /// Desglosar flags, CantidadFiscalProducto and DiferenciaPrecioNeto stay at 0 or false.
        /// ClaveUnidadBase stays "" even though the source has one. A null source throws
        /// NullReferenceException, and a null PromocionesAplicadas on the source replaces the
        /// constructor's "". PrecioUnitarioOriginal and EliminadoDePedido are not carried over.
        /// </summary>
        public static explicit operator EDetallePedidoAgilAgregar(EDetallePedidoAgil DetallePedidoAgil)
        {
            return new EDetallePedidoAgilAgregar()
            {
                IdDetallePedido = DetallePedidoAgil.IdDetallePedido,
                IdProducto = DetallePedidoAgil.IdProducto,
                Cantidad = DetallePedidoAgil.Cantidad,
                PrecioUnitario = DetallePedidoAgil.PrecioUnitario,
                PorcDescuento = DetallePedidoAgil.PorcDescuento,
                Observaciones = DetallePedidoAgil.Observaciones,
                IdPaquete = DetallePedidoAgil.IdPaquete,
                ClaveUnidad = DetallePedidoAgil.ClaveUnidad,
                CantidadBase = DetallePedidoAgil.CantidadBase,
                ValorTipoCambioPrecioProducto = DetallePedidoAgil.ValorTipoCambioPrecioProducto,
                IdTipoCategoriaProducto = DetallePedidoAgil.IdTipoCategoriaProducto,
                PromocionesAplicadas = DetallePedidoAgil.PromocionesAplicadas
            };
        }
    }
}

/*
 * Carries the values for adding one return line, using plain ids for warehouse, product, user and
 * reason in place of nested objects. The constructor only sets the two unit keys to empty text, so
 * they are never null on a new instance.
 */
using IxdeRex.Entidades.Interfaces;
using System;

namespace IxdeRex.Entidades
{
    public class EDetalleDevolucionAgregar
    {        
        public Int32 IdDetalleDevolucion { get; set; }        
        public Int32 IdDevolucion { get; set; }
        public Int32 IdAlmacen { get; set; }
        public Int32 IdProducto { get; set; }
        public Decimal Cantidad { get; set; }        
        public Decimal PrecioUnitario { get; set; }        
        public Decimal PorcDescuento { get; set; }
        public Decimal PorcDescuentoCliente { get; set; }
        public Decimal ImporteDescuento { get; set; }        
        public Decimal SubTotal { get; set; }        
        public Decimal Importe { get; set; }        
        public String Observaciones { get; set; }        
        /// <summary>
        /// The CONTPAQ fields and IdRazonDevolucion are nullable, so a line can be added with no
        /// reason or sending data yet, unlike the non-nullable ids around them.
        /// </summary>
        public Int32? IdDetalleDocumentoCONTPAQ { get; set; }        
        public DateTime? FechaHoraEnviadoCONTPAQ { get; set; }        
        public Int32? IdUsuarioEnviaCONTPAQ { get; set; }        
        public Int32 IdUsuario { get; set; }        
        public Int32? IdRazonDevolucion { get; set; }        
        public Int32 IdDetallePedido { get; set; }
        public Decimal CantidadBase { get; set; }
        public String ClaveUnidad { get; set; }
        public String ClaveUnidadBase { get; set; }
        public Decimal FactorConversion { get; set; }
        public Decimal ValorTipoCambioPrecioProducto { get; set; }
        public EDetalleDevolucionAgregar()
        {
            this.ClaveUnidad = "";
            this.ClaveUnidadBase = "";
        }
    }
}

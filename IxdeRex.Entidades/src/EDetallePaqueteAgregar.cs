/*
 * Carries the values for adding one line to a package: product id, quantity, price, discounts and
 * a price difference. It also holds each quantity with its unit key in both the plain and base
 * units. The constructor only sets the unit keys to empty text so they are not null.
 */
using IxdeRex.Entidades.Interfaces;
using System;

namespace IxdeRex.Entidades
{
    public class EDetallePaqueteAgregar
    {        
        public Int32 IdDetallePaquete { get; set; }        
        public Int32 IdPaquete { get; set; }        
        public Int32 IdProducto { get; set; }        
        public Decimal Cantidad { get; set; }        
        public Decimal PrecioUnitario { get; set; }        
        public Decimal PorcDescuento { get; set; }        
        public Decimal PorcDescuentoCliente { get; set; }        
        public Decimal CantidadBase { get; set; }        
        public String ClaveUnidad { get; set; }        
        public String ClaveUnidadBase { get; set; }
        public Decimal DiferenciaPrecioNeto { get; set; }
        public EDetallePaqueteAgregar()
        {
            this.ClaveUnidad = "";
            this.ClaveUnidadBase = "";
        }
    }
}

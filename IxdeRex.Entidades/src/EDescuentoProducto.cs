/*
 * Pairs a product discount id with its percentage.
 */
namespace IxdeRex.Entidades
{
    public class EDescuentoProducto
    {
        public int IdDescuentoProducto { get; set; }
        public decimal PorcentajeDescuentoProducto { get; set; }
    }
}

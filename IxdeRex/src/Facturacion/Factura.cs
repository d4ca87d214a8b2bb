/*
 * Declares Factura as a class with no fields, properties or methods.
 */
namespace IxdeRex.Facturacion
{
    public class Factura
    {
    }
}

/*
 * ECodigoAlterno holds the parts of an alternate code: product code, weight, price, net price,
 * unit and a validity flag. Its constructor leaves Unidad and CodigoProducto non-null.
 */
namespace IxdeRex.Entidades
{
    public class ECodigoAlterno : Entidad
    {
        public string CodigoProducto { get; set; }
        public decimal Peso { get; set; }
        public decimal Precio { get; set; }
        public decimal PrecioNeto { get; set; }
        public EUnidadMedida Unidad { get; set; }
        public bool Valido { get; set; }

        public ECodigoAlterno()
        {   
            Unidad = new EUnidadMedida();
            CodigoProducto = "";
        }
    }
}

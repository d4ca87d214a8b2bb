/*
 * Product category type record with identifier, name and Editable flag.
 */
namespace IxdeRex.Entidades
{
    public class ETipoCategoriaProducto
    {
        public int IdTipoCategoriaProducto { get; set; }
        public string TipoCategoriaProducto { get; set; }
        public bool Editable { get; set; }
    }
}

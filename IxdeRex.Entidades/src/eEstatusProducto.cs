/*
 * Plain id and text pair; EstatusProducto starts null until assigned.
 */
namespace IxdeRex.Entidades
{
    public class EEstatusProducto
    {
        public int IdEstatusProducto { get; set; }
        public string EstatusProducto { get; set; }
    }
}

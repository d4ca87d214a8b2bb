/*
 * Plain id and text pair; EstatusCompra starts null until assigned.
 */
namespace IxdeRex.Entidades
{
    public class EEstatusCompra
    {
        public int IdEstatusCompra { get; set; }
        public string EstatusCompra { get; set; }
    }
}

/*
 * Plain id and text pair; EstatusProveedor starts null until assigned.
 */
namespace IxdeRex.Entidades
{
    public class EEstatusProveedor
    {
        public int IdEstatusProveedor { get; set; }
        public string EstatusProveedor { get; set; }
    }
}

/*
 * Plain id and text pair; EstatusRuta starts null until assigned.
 */
namespace IxdeRex.Entidades
{
    public class EEstatusRuta
    {
        public int IdEstatusRuta { get; set; }
        public string EstatusRuta { get; set; }
    }
}

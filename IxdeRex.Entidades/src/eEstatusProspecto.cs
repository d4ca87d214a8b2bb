/*
 * Plain id and text pair; EstatusProspecto starts null until assigned.
 */
namespace IxdeRex.Entidades
{
    public class EEstatusProspecto
    {
        public int IdEstatusProspecto { get; set; }
        public string EstatusProspecto { get; set; }
    }
}

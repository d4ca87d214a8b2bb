/*
 * Plain id and text pair; EstatusRutaAgenda starts null until assigned.
 */
namespace IxdeRex.Entidades
{
    public class EEstatusRutasAgenda
    {
        public int IdEstatusRutaAgenda { get; set; }
        public string EstatusRutaAgenda { get; set; }
    }
}

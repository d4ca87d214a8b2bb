/*
 * Plain id and text pair; EstatusAjuste starts null until assigned.
 */
namespace IxdeRex.Entidades
{
    public class EEstatusAjuste
    {
        public int IdEstatusAjuste { get; set; }
        public string EstatusAjuste { get; set; }
    }
}

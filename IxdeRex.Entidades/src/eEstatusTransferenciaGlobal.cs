/*
 * Plain id and text pair; EstatusTransferenciaGlobal starts null until assigned.
 */
namespace IxdeRex.Entidades
{
    public class EEstatusTransferenciaGlobal
    {
        public int IdEstatusTransferenciaGlobal { get; set; }
        public string EstatusTransferenciaGlobal { get; set; }
    }
}

/*
 * Serializable id and text pair; EstatusNotaCredito starts null until assigned.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EEstatusNotaCredito
    {
        public int IdEstatusNotaCredito { get; set; }
        public string EstatusNotaCredito { get; set; }
    }
}

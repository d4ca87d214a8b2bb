/*
 * Serializable id and text pair; EstatusPago starts null until assigned.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EEstatusPago
    {
        public int IdEstatusPago { get; set; }
        public string EstatusPago { get; set; }
    }
}

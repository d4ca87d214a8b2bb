/*
 * Serializable id and text pair; EstatusDevolucion starts null until assigned.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EEstatusDevolucion
    {
        public int IdEstatusDevolucion { get; set; }
        public string EstatusDevolucion { get; set; }
    }
}

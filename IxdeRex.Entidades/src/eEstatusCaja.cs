/*
 * Serializable id and text pair; EstatusCaja starts null until assigned.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EEstatusCaja
    {
        public int IdEstatusCaja { get; set; }
        public string EstatusCaja { get; set; }
    }
}

/*
 * Serializable id and text pair; EstatusCliente starts null until assigned.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EEstatusCliente
    {
        public int IdEstatusCliente { get; set; }
        public string EstatusCliente { get; set; }
    }
}

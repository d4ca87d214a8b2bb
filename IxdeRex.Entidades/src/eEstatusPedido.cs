/*
 * Serializable id and text pair; EstatusPedido starts null until assigned.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EEstatusPedido
    {
        public int IdEstatusPedido { get; set; }
        public string EstatusPedido { get; set; }
    }
}

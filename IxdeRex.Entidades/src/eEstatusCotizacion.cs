/*
 * Serializable id and text pair; EstatusCotizacion starts null until assigned.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EEstatusCotizacion
    {
        public int IdEstatusCotizacion { get; set; }
        public string EstatusCotizacion { get; set; }
    }
}

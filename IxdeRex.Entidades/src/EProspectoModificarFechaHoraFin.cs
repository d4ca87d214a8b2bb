/*
 * Pairs a prospect id with an end time that may be null.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EProspectoModificarFechaHoraFin
    {
        public int IdProspecto { get; set; }
        public DateTime? FechaHoraFin { get; set; }
    }
}

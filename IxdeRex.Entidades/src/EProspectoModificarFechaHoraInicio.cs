/*
 * Pairs a prospect id with a start time that may be null.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EProspectoModificarFechaHoraInicio
    {
        public int IdProspecto { get; set; }
        public DateTime? FechaHoraInicio { get; set; }
    }
}

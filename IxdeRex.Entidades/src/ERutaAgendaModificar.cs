/*
 * Flat set of the editable fields of a route agenda entry. It uses a plain route id instead of a
 * nested ERuta, plus the date and the start and finish times and coordinates.
 */
using System;

namespace IxdeRex.Entidades
{
    public class ERutaAgendaModificar
    {
        public Int32 IdRutaAgenda { get; set; }
        public Int32 IdRuta { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime FechaHoraInicioRuta { get; set; }
        public decimal LatInicioRuta { get; set; }
        public decimal LonInicioRuta { get; set; }
        public DateTime FechaHoraFinRuta { get; set; }
        public decimal LatFinRuta { get; set; }
        public decimal LonFinRuta { get; set; }
        
    }
}

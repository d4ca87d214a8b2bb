/*
 * Input shapes for creating and updating a route visit. They use flat ids instead of ERutaVisita's
 * nested objects, and nullable times, so a visit can be sent without a start or end.
 */
using System;

namespace IxdeRex.Entidades
{
    public class ERutaVisitaAgregar
    {
        public Int32 IdRutaAgenda { get; set; }
        public Int32 IdCliente { get; set; }
        public DateTime? FechaHoraInicioVisita { get; set; }
        public decimal LatInicioVisita { get; set; }
        public decimal LonInicioVisita { get; set; }
        public DateTime? FechaHoraFinVisita { get; set; }
        public decimal LatFinVisita { get; set; }
        public decimal LonFinVisita { get; set; }
        public Int32 IdRutaVisitaApp { get; set; }
    }
    /// <summary>
    /// Has the same fields as ERutaVisitaAgregar plus IdRutaVisita. Neither class has a
    /// constructor, so ids and coordinates start at 0 and times at null.
    /// </summary>
    public class ERutaVisitaModificar
    {
        public Int32 IdRutaVisita { get; set; }
        public Int32 IdRutaAgenda { get; set; }
        public Int32 IdCliente { get; set; }
        public DateTime? FechaHoraInicioVisita { get; set; }
        public decimal LatInicioVisita { get; set; }
        public decimal LonInicioVisita { get; set; }
        public DateTime? FechaHoraFinVisita { get; set; }
        public decimal LatFinVisita { get; set; }
        public decimal LonFinVisita { get; set; }
        public Int32 IdRutaVisitaApp { get; set; }
    }
}

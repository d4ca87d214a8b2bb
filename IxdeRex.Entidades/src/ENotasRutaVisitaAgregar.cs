/*
 * Plain input record of four settable properties with no defaults, so Nota and Foto start null.
 */
namespace IxdeRex.Entidades
{
    public class ENotasRutaVisitaAgregar
    {
        public int IdRutaVisita { get; set; }
        public int IdTipoNotaRutaVisita { get; set; }
        public string Nota { get; set; }
        public string Foto { get; set; }
    }
}

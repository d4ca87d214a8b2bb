/*
 * Mirrors EProspecto without IdProspecto or FechaHoraModificacion, and holds zone and status as
 * plain ids instead of nested objects. With no constructor, every string starts null rather than
 * empty as in EProspecto, and the two times also start null.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EProspectoAgregar
    {
        public int IdZona { get; set; }
        public int IdEstatusProspecto { get; set; }
        public String Alias { get; set; }
        public String Calle { get; set; }
        public String NoExt { get; set; }
        public String NoInt { get; set; }
        public String Colonia { get; set; }
        public String Localidad { get; set; }
        public String Municipio { get; set; }
        public String Estado { get; set; }
        public String Pais { get; set; }
        public String CP { get; set; }
        public String Telefono1 { get; set; }
        public String Telefono2 { get; set; }
        public String NombreContacto { get; set; }
        public String CorreoContacto { get; set; }
        public decimal Lat { get; set; }
        public decimal Lon { get; set; }
        public DateTime? FechaHoraInicio { get; set; }
        public DateTime? FechaHoraFin { get; set; }
    }
}

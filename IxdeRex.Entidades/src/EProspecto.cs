/*
 * Holds a prospect: zone, status, address, contact data, coordinates, an optional start and end
 * time, and a modification time. The constructor creates the nested zone and status objects and
 * sets every text field to an empty string. Lat and Lon start at 0, FechaHoraInicio and
 * FechaHoraFin start null, and FechaHoraModificacion starts at DateTime.MinValue.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EProspecto
    {
        public int IdProspecto { get; set; }
        public EZona Zona { get; set; }
        public EEstatusProspecto EstatusProspecto { get; set; }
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
        /// <summary>
        /// The start and end times are nullable, so null can mark a time not yet set, while
        /// FechaHoraModificacion always holds a value.
        /// </summary>
        public DateTime? FechaHoraInicio { get; set; }
        public DateTime? FechaHoraFin { get; set; }
        public DateTime FechaHoraModificacion { get; set; }

        public EProspecto()
        {
            this.Zona = new EZona();
            this.EstatusProspecto = new EEstatusProspecto();
            this.Alias = "";
            this.Calle = "";
            this.NoExt = "";
            this.NoInt = "";
            this.Localidad = "";
            this.Municipio = "";
            this.Estado = "";
            this.Pais = "";
            this.CP = "";
            this.Telefono1 = "";
            this.Telefono2 = "";
            this.NombreContacto = "";
            this.CorreoContacto = "";
            this.Colonia = "";
        }
    }
}

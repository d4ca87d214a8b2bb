/*
 * Maps an operation-log row onto an entity, reading each column only when it is present and
 * otherwise falling back to 0, DateTime.MinValue or "". The parameterless constructor fills the
 * user, the session and the two strings, and leaves the dates and Tipo at their defaults.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBitacoraOperacion
    {
        public int IdBitacoraOperacion { get; set; }
        public EUsuario Usuario { get; set; }
        public DateTime FechaHora { get; set; }
        public DateTime FechaHoraFin { get; set; }
        public ETipoBitacoraOperacion Tipo { get; set; }
        public string Componente { get; set; }
        public string Valor { get; set; }

        public ESesion Sesion { get; set; }

        public decimal Duracion { get; set; }

        public EBitacoraOperacion()
        {
            Usuario = new EUsuario();
            Sesion = new ESesion();
            Componente = "";
            Valor = "";
        }


        public EBitacoraOperacion(DataRow dr)
        {
            Usuario = new EUsuario(dr);
            Sesion = new ESesion(dr);
            IdBitacoraOperacion = Utilerias.ValidaColumna(dr, "IdBitacoraOperacion") ? dr["IdBitacoraOperacion"] as int? ?? 0 : 0;
            FechaHora = Utilerias.ValidaColumna(dr, "FechaHora") ? dr["FechaHora"] as DateTime? ?? DateTime.MinValue : DateTime.MinValue;
            // The enum comes from the IdTipoBitacoraOperacion column. A missing column, DBNull or
            // a non-int value all give the enum value 0.
            Tipo = (ETipoBitacoraOperacion)(Utilerias.ValidaColumna(dr, "IdTipoBitacoraOperacion") ? dr["IdTipoBitacoraOperacion"] as int? ?? 0 : 0);
            Componente = Utilerias.ValidaColumna(dr, "Componente") ? dr["Componente"].ToString() : "";
            Valor = Utilerias.ValidaColumna(dr, "Valor") ? dr["Valor"].ToString() : "";
            // The end time is read from the column FechaHoraTermino, not from one named after the
            // property.
            FechaHoraFin = Utilerias.ValidaColumna(dr, "FechaHoraTermino") ? dr["FechaHoraTermino"] as DateTime? ?? DateTime.MinValue : DateTime.MinValue;
            // Only a boxed decimal is accepted; a double or an int in this column yields 0.
            Duracion = Utilerias.ValidaColumna(dr, "Duracion") ? dr["Duracion"] as decimal? ?? 0 : 0;
        }
    }
}

/*
 * Maps one database row into a tax association entity and turns it back into a display string. The
 * DataRow constructor reads each column only when Utilerias.ValidaColumna approves it and
 * otherwise keeps a fixed fallback. The parameterless constructor starts every string at "" so
 * that none of them is null.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EAsociacionImpuesto
    {
        public int IdAsociacionImpuesto { get; set; }
        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
        public string NombreExterno { get; set; }
        public string NombreInterno { get; set; }
        public string Tipo { get; set; }
        public string Identificador { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string Desglosar { get; set; }
        public string AplicarEn { get; set; }

        public EAsociacionImpuesto() 
        {
            NombreExterno = "";
            NombreInterno = "";
            Tipo = "";            
            NombreEmpresa = "";
            NombreExterno = "";
            NombreInterno = "";
            Tipo = "";
            Identificador = "";
            Desglosar = "";
            AplicarEn = "";
        }

        public EAsociacionImpuesto(DataRow dr)
        {
            // The "as int?" cast gives null for DBNull and for any boxed type other than int, such
            // as a long. Both cases therefore end as 0 instead of throwing.
            IdAsociacionImpuesto = Utilerias.ValidaColumna(dr, "IdAsociacionImpuesto") == false ? 0 : dr["IdAsociacionImpuesto"] as int? ?? default(int);
            IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa") == false ? 0 : dr["IdEmpresa"] as int? ?? default(int);
            // ToString on a DBNull value gives "", so string columns never end up null once the
            // column passes the check.
            NombreEmpresa = Utilerias.ValidaColumna(dr, "NombreEmpresa") == false ? "" : dr["NombreEmpresa"].ToString();
            NombreExterno = Utilerias.ValidaColumna(dr, "NombreExterno") == false ? "" : dr["NombreExterno"].ToString();
            NombreInterno = Utilerias.ValidaColumna(dr, "NombreInterno") == false ? "" : dr["NombreInterno"].ToString();
            Tipo = Utilerias.ValidaColumna(dr, "Tipo") == false ? "" : dr["Tipo"].ToString();
            Identificador = Utilerias.ValidaColumna(dr, "Identificador") == false ? "" : dr["Identificador"].ToString();
            IdUsuarioAlta = Utilerias.ValidaColumna(dr, "IdUsuarioAlta") == false ? 0 : dr["IdUsuarioAlta"] as int? ?? default(int);
            // Dates follow the same pattern: a NULL or non-DateTime value becomes
            // DateTime.MinValue, which is also what the parameterless constructor leaves here.
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta") == false ? DateTime.MinValue : dr["FechaHoraAlta"] as DateTime? ?? DateTime.MinValue;
            IdUsuarioCambio = Utilerias.ValidaColumna(dr, "IdUsuarioCambio") == false ? 0 : dr["IdUsuarioCambio"] as int? ?? default(int);
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio") == false ? DateTime.MinValue : dr["FechaHoraCambio"] as DateTime? ?? DateTime.MinValue;
            Desglosar = Utilerias.ValidaColumna(dr, "Desglosar") == false ? "" : dr["Desglosar"].ToString();
            AplicarEn = Utilerias.ValidaColumna(dr, "AplicarEn") == false ? "" : dr["AplicarEn"].ToString();
        }

        /// <summary>
        /// Joins the two names with a hyphen, e.g. "A" and "B" give "A-B". On a fresh instance both
        /// are "", so the result is just "-".
        /// </summary>
        public override string ToString()
        {
            return NombreExterno + "-" + NombreInterno;
        }
    }
}

/*
 * Builds a stored-file record attached to a route visit note from one data row: name, extension,
 * raw bytes and audit fields. PosFijo is appended to every column name, so a single row with
 * suffixed columns can produce one record per suffix.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBinariosNotasVisitas
    {
        public int IdBinarioNotaRutaVisita { get; set; }
        public int IdNotaRutaVisita { get; set; }
        public int IdTipoBinario { get; set; }
        public string NombreArchivo { get; set; }
        public string Extension { get; set; }
        public byte[] Blob { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public EBinariosNotasVisitas()
        {
        }

        /// <summary>
        /// With PosFijo "_b" it reads "IdNotaRutaVisita_b", "Blob_b" and the like; an empty suffix
        /// reads plain names.
        /// </summary>
        public EBinariosNotasVisitas(DataRow dr, string PosFijo = "")
        {
            // Each integer column is kept only if boxed as int. DBNull or a long becomes 0 rather
            // than raising an error.
            IdBinarioNotaRutaVisita = (Utilerias.ValidaColumna(dr, "IdBinarioNotaRutaVisita" + PosFijo, false)) ? dr["IdBinarioNotaRutaVisita" + PosFijo] as int? ?? 0 : 0;
            IdNotaRutaVisita = (Utilerias.ValidaColumna(dr, "IdNotaRutaVisita" + PosFijo, false)) ? dr["IdNotaRutaVisita" + PosFijo] as int? ?? 0 : 0;
            IdTipoBinario = (Utilerias.ValidaColumna(dr, "IdTipoBinario" + PosFijo, false)) ? dr["IdTipoBinario" + PosFijo] as int? ?? 0 : 0;
            NombreArchivo = (Utilerias.ValidaColumna(dr, "NombreArchivo" + PosFijo, false)) ? dr["NombreArchivo" + PosFijo].ToString() : "";
            Extension = (Utilerias.ValidaColumna(dr, "Extension" + PosFijo, false)) ? dr["Extension" + PosFijo].ToString() : "";
            // Without a passing check Blob is null; with one, the value must be a byte array for
            // the cast to succeed.
            Blob = (Utilerias.ValidaColumna(dr, "Blob" + PosFijo, false)) ? (byte[]) dr["Blob" + PosFijo]  : null;
            IdUsuarioAlta = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo, false)) ? dr["IdUsuarioAlta" + PosFijo] as int? ?? 0 : 0;
            // DateTime.MinValue marks a date whose column failed the check; a passing value must
            // be a boxed DateTime.
            FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta" + PosFijo, false)) ? (DateTime) dr["FechaHoraAlta" + PosFijo] : DateTime.MinValue;
            IdUsuarioCambio = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo, false)) ? dr["IdUsuarioCambio" + PosFijo] as int? ?? 0 : 0;
            FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo, false)) ? (DateTime)dr["FechaHoraCambio" + PosFijo] : DateTime.MinValue;
        }
    }
}

/*
 * Builds a stored-file record linked to a stamping log entry from one data row: file name,
 * extension, raw bytes and audit fields. Each column name is suffixed with PosFijo, so a row
 * joining several file sets can fill one instance per suffix.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBinariosBitacoraTimbrado
    {
        public int IdBinarioBitacoraTimbrado { get; set; }
        public int IdBitacoraTimbrado { get; set; }
        public int IdTipoBinario { get; set; }
        public string NombreArchivo { get; set; }
        public string Extension { get; set; }
        public byte[] Blob { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public EBinariosBitacoraTimbrado()
        {
        }

        public EBinariosBitacoraTimbrado(DataRow dr, string PosFijo = "")
        {
            // The record's own key is read from the column "IdBinarioConcepto" plus the suffix,
            // not a column named after the property. A query must supply that name for the key to
            // be anything but 0.
            IdBinarioBitacoraTimbrado = (Utilerias.ValidaColumna(dr, "IdBinarioConcepto" + PosFijo, false)) ? dr["IdBinarioConcepto" + PosFijo] as int? ?? 0 : 0;
            // With PosFijo "A" this reads "IdBinarioConcepto" becomes "IdBinarioConceptoA",
            // "IdBitacoraTimbrado" becomes "IdBitacoraTimbradoA", and so on. Only boxed ints
            // count; any other type gives 0.
            IdBitacoraTimbrado = (Utilerias.ValidaColumna(dr, "IdBitacoraTimbrado" + PosFijo, false)) ? dr["IdBitacoraTimbrado" + PosFijo] as int? ?? 0 : 0;
            IdTipoBinario = (Utilerias.ValidaColumna(dr, "IdTipoBinario" + PosFijo, false)) ? dr["IdTipoBinario" + PosFijo] as int? ?? 0 : 0;
            NombreArchivo = (Utilerias.ValidaColumna(dr, "NombreArchivo" + PosFijo, false)) ? dr["NombreArchivo" + PosFijo].ToString() : "";
            Extension = (Utilerias.ValidaColumna(dr, "Extension" + PosFijo, false)) ? dr["Extension" + PosFijo].ToString() : "";
            // Blob is null when its column fails the check; otherwise the value must already be a
            // byte array or the cast throws.
            Blob = (Utilerias.ValidaColumna(dr, "Blob" + PosFijo, false)) ? (byte[]) dr["Blob" + PosFijo]  : null;
            IdUsuarioAlta = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo, false)) ? dr["IdUsuarioAlta" + PosFijo] as int? ?? 0 : 0;
            // The dates fall back to DateTime.MinValue and otherwise need a boxed DateTime.
            FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta" + PosFijo, false)) ? (DateTime) dr["FechaHoraAlta" + PosFijo] : DateTime.MinValue;
            IdUsuarioCambio = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo, false)) ? dr["IdUsuarioCambio" + PosFijo] as int? ?? 0 : 0;
            FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo, false)) ? (DateTime)dr["FechaHoraCambio" + PosFijo] : DateTime.MinValue;
        }
    }
}

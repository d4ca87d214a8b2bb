/*
 * Builds a stored-file record attached to an expense from one data row, with file name, extension,
 * bytes and audit fields. Column names carry the PosFijo suffix, so one row holding suffixed
 * copies of these columns can fill more than one instance.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBinariosGastosArchivos
    {
        public int IdBinarioGastosArchivos { get; set; }
        public int IdGasto { get; set; }
        public int IdTipoBinario { get; set; }
        public string NombreArchivo { get; set; }
        public string Extension { get; set; }
        public byte[] Blob { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public EBinariosGastosArchivos()
        {
        }

        public EBinariosGastosArchivos(DataRow dr, string PosFijo = "")
        {
            // The key comes from the column "IdBinarioGasto" plus the suffix, not from one named
            // after the property. A row lacking that name leaves the key at 0.
            IdBinarioGastosArchivos = (Utilerias.ValidaColumna(dr, "IdBinarioGasto" + PosFijo, false)) ? dr["IdBinarioGasto" + PosFijo] as int? ?? 0 : 0;
            // Only a boxed int is kept; DBNull or any other numeric type yields 0.
            IdGasto = (Utilerias.ValidaColumna(dr, "IdGasto" + PosFijo, false)) ? dr["IdGasto" + PosFijo] as int? ?? 0 : 0;
            IdTipoBinario = (Utilerias.ValidaColumna(dr, "IdTipoBinario" + PosFijo, false)) ? dr["IdTipoBinario" + PosFijo] as int? ?? 0 : 0;
            NombreArchivo = (Utilerias.ValidaColumna(dr, "NombreArchivo" + PosFijo, false)) ? dr["NombreArchivo" + PosFijo].ToString() : "";
            Extension = (Utilerias.ValidaColumna(dr, "Extension" + PosFijo, false)) ? dr["Extension" + PosFijo].ToString() : "";
            // Blob is null when the column fails the check; a passing value must be a byte array
            // or the cast throws.
            Blob = (Utilerias.ValidaColumna(dr, "Blob" + PosFijo, false)) ? (byte[]) dr["Blob" + PosFijo]  : null;
            IdUsuarioAlta = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo, false)) ? dr["IdUsuarioAlta" + PosFijo] as int? ?? 0 : 0;
            // Both dates fall back to DateTime.MinValue; a passing value must be a boxed DateTime.
            FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta" + PosFijo, false)) ? (DateTime) dr["FechaHoraAlta" + PosFijo] : DateTime.MinValue;
            IdUsuarioCambio = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo, false)) ? dr["IdUsuarioCambio" + PosFijo] as int? ?? 0 : 0;
            FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo, false)) ? (DateTime)dr["FechaHoraCambio" + PosFijo] : DateTime.MinValue;
        }
    }
}

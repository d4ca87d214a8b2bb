/*
 * Builds a stored-file record attached to a user from one data row, carrying file name, extension,
 * bytes and audit fields. All column names are suffixed with PosFijo, so one row can fill several
 * instances by using different suffixes.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBinariosUsuario
    {
        public int IdBinarioUsuario { get; set; }
        public int IdUsuario { get; set; }
        public int IdTipoBinario { get; set; }
        public string NombreArchivo { get; set; }
        public string Extension { get; set; }
        public byte[] Blob { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public EBinariosUsuario()
        {
        }

        /// <summary>
        /// PosFijo "2" makes the constructor read "IdUsuario2", "Blob2" and so on; the default
        /// reads unsuffixed names.
        /// </summary>
        public EBinariosUsuario(DataRow dr, string PosFijo = "")
        {
            IdBinarioUsuario = (Utilerias.ValidaColumna(dr, "IdBinarioUsuario" + PosFijo, false)) ? dr["IdBinarioUsuario" + PosFijo] as int? ?? 0 : 0;
            // IdUsuario is the user the file belongs to and is read separately from the audit user
            // columns. Like them, it keeps only a boxed int and otherwise falls back to 0.
            IdUsuario = (Utilerias.ValidaColumna(dr, "IdUsuario" + PosFijo, false)) ? dr["IdUsuario" + PosFijo] as int? ?? 0 : 0;
            IdTipoBinario = (Utilerias.ValidaColumna(dr, "IdTipoBinario" + PosFijo, false)) ? dr["IdTipoBinario" + PosFijo] as int? ?? 0 : 0;
            NombreArchivo = (Utilerias.ValidaColumna(dr, "NombreArchivo" + PosFijo, false)) ? dr["NombreArchivo" + PosFijo].ToString() : "";
            Extension = (Utilerias.ValidaColumna(dr, "Extension" + PosFijo, false)) ? dr["Extension" + PosFijo].ToString() : "";
            // Blob is null when the check fails, and otherwise must be a byte array or the direct
            // cast throws.
            Blob = (Utilerias.ValidaColumna(dr, "Blob" + PosFijo, false)) ? (byte[]) dr["Blob" + PosFijo]  : null;
            IdUsuarioAlta = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo, false)) ? dr["IdUsuarioAlta" + PosFijo] as int? ?? 0 : 0;
            // Dates default to DateTime.MinValue; present values must be boxed DateTime.
            FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta" + PosFijo, false)) ? (DateTime) dr["FechaHoraAlta" + PosFijo] : DateTime.MinValue;
            IdUsuarioCambio = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo, false)) ? dr["IdUsuarioCambio" + PosFijo] as int? ?? 0 : 0;
            FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo, false)) ? (DateTime)dr["FechaHoraCambio" + PosFijo] : DateTime.MinValue;
        }
    }
}

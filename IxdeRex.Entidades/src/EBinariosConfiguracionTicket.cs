/*
 * Builds a stored-file record linked to a ticket configuration from one data row, holding the file
 * name, extension, bytes and audit fields. PosFijo is appended to every column name it reads,
 * which lets a caller pull several such records out of one row with differently suffixed columns.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBinariosConfiguracionTicket
    {
        public int IdBinarioConfiguracionTicket { get; set; }
        public int IdConfiguracionTicket { get; set; }
        public int IdTipoBinario { get; set; }
        public string NombreArchivo { get; set; }
        public string Extension { get; set; }
        public byte[] Blob { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public EBinariosConfiguracionTicket()
        {
        }

        /// <summary>
        /// An empty PosFijo, the default, reads unsuffixed columns. "_Logo" would read
        /// "IdConfiguracionTicket_Logo", "Blob_Logo" and the rest.
        /// </summary>
        public EBinariosConfiguracionTicket(DataRow dr, string PosFijo = "")
        {
            // "as int? ?? 0" keeps only a boxed int. A boxed long 3L, a string or DBNull all
            // become 0 without an exception.
            IdBinarioConfiguracionTicket = (Utilerias.ValidaColumna(dr, "IdBinarioConfiguracionTicket" + PosFijo, false)) ? dr["IdBinarioConfiguracionTicket" + PosFijo] as int? ?? 0 : 0;
            IdConfiguracionTicket = (Utilerias.ValidaColumna(dr, "IdConfiguracionTicket" + PosFijo, false)) ? dr["IdConfiguracionTicket" + PosFijo] as int? ?? 0 : 0;
            IdTipoBinario = (Utilerias.ValidaColumna(dr, "IdTipoBinario" + PosFijo, false)) ? dr["IdTipoBinario" + PosFijo] as int? ?? 0 : 0;
            NombreArchivo = (Utilerias.ValidaColumna(dr, "NombreArchivo" + PosFijo, false)) ? dr["NombreArchivo" + PosFijo].ToString() : "";
            Extension = (Utilerias.ValidaColumna(dr, "Extension" + PosFijo, false)) ? dr["Extension" + PosFijo].ToString() : "";
            // Blob is null when the check fails; a passing column must contain a byte array, since
            // the direct cast rejects any other type.
            Blob = (Utilerias.ValidaColumna(dr, "Blob" + PosFijo, false)) ? (byte[]) dr["Blob" + PosFijo]  : null;
            IdUsuarioAlta = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo, false)) ? dr["IdUsuarioAlta" + PosFijo] as int? ?? 0 : 0;
            // The fallback for both dates is DateTime.MinValue; a passing column must hold a boxed
            // DateTime.
            FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta" + PosFijo, false)) ? (DateTime) dr["FechaHoraAlta" + PosFijo] : DateTime.MinValue;
            IdUsuarioCambio = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo, false)) ? dr["IdUsuarioCambio" + PosFijo] as int? ?? 0 : 0;
            FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo, false)) ? (DateTime)dr["FechaHoraCambio" + PosFijo] : DateTime.MinValue;
        }
    }
}

/*
 * Builds a stored-file record linked to a VR app configuration from one data row: file name,
 * extension, raw bytes and audit fields. Every column name gets the PosFijo suffix, so one joined
 * row can fill several instances, one per suffix.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBinariosAppVR
    {
        public int IdBinarioAppVR { get; set; }
        public int IdConfigAppVR { get; set; }
        public int IdTipoBinario { get; set; }
        public string NombreArchivo { get; set; }
        public string Extension { get; set; }
        public byte[] Blob { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public EBinariosAppVR()
        {
        }

        /// <summary>
        /// With PosFijo "_2" the constructor reads columns such as "Blob_2" and "NombreArchivo_2".
        /// The default empty suffix reads the plain names.
        /// </summary>
        public EBinariosAppVR(DataRow dr, string PosFijo = "")
        {
            // Integer columns yield their value only when boxed as int; DBNull or another numeric
            // type gives 0.
            IdBinarioAppVR = (Utilerias.ValidaColumna(dr, "IdBinarioAppVR" + PosFijo, false)) ? dr["IdBinarioAppVR" + PosFijo] as int? ?? 0 : 0;
            IdConfigAppVR = (Utilerias.ValidaColumna(dr, "IdConfigAppVR" + PosFijo, false)) ? dr["IdConfigAppVR" + PosFijo] as int? ?? 0 : 0;
            IdTipoBinario = (Utilerias.ValidaColumna(dr, "IdTipoBinario" + PosFijo, false)) ? dr["IdTipoBinario" + PosFijo] as int? ?? 0 : 0;
            NombreArchivo = (Utilerias.ValidaColumna(dr, "NombreArchivo" + PosFijo, false)) ? dr["NombreArchivo" + PosFijo].ToString() : "";
            Extension = (Utilerias.ValidaColumna(dr, "Extension" + PosFijo, false)) ? dr["Extension" + PosFijo].ToString() : "";
            // When the check fails, Blob stays null. When it passes, the value must be a byte
            // array, because the direct cast throws InvalidCastException on any other type.
            Blob = (Utilerias.ValidaColumna(dr, "Blob" + PosFijo, false)) ? (byte[]) dr["Blob" + PosFijo]  : null;
            IdUsuarioAlta = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo, false)) ? dr["IdUsuarioAlta" + PosFijo] as int? ?? 0 : 0;
            // A failing check gives DateTime.MinValue; a passing one needs a boxed DateTime for
            // the cast to succeed.
            FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta" + PosFijo, false)) ? (DateTime) dr["FechaHoraAlta" + PosFijo] : DateTime.MinValue;
            IdUsuarioCambio = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo, false)) ? dr["IdUsuarioCambio" + PosFijo] as int? ?? 0 : 0;
            FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo, false)) ? (DateTime)dr["FechaHoraCambio" + PosFijo] : DateTime.MinValue;
        }
    }
}

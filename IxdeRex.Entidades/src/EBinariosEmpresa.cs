/*
 * Builds a stored-file record attached to a company from one data row: file name, extension, raw
 * bytes and the users and times of creation and last change. Each column name is read with the
 * PosFijo suffix added, so different suffixes let one row yield separate instances.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBinariosEmpresa
    {
        public int IdBinarioEmpresa { get; set; }
        public int IdEmpresa { get; set; }
        public int IdTipoBinario { get; set; }
        public string NombreArchivo { get; set; }
        public string Extension { get; set; }
        public byte[] Blob { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public EBinariosEmpresa()
        {
        }

        /// <summary>
        /// For PosFijo "1" the constructor reads "IdEmpresa1", "Blob1" and so on; the default empty
        /// string uses the names as written.
        /// </summary>
        public EBinariosEmpresa(DataRow dr, string PosFijo = "")
        {
            // Integer fields keep a value only when it is boxed as int; DBNull or a wider type
            // such as long gives 0.
            IdBinarioEmpresa = (Utilerias.ValidaColumna(dr, "IdBinarioEmpresa" + PosFijo, false)) ? dr["IdBinarioEmpresa" + PosFijo] as int? ?? 0 : 0;
            IdEmpresa = (Utilerias.ValidaColumna(dr, "IdEmpresa" + PosFijo, false)) ? dr["IdEmpresa" + PosFijo] as int? ?? 0 : 0;
            IdTipoBinario = (Utilerias.ValidaColumna(dr, "IdTipoBinario" + PosFijo, false)) ? dr["IdTipoBinario" + PosFijo] as int? ?? 0 : 0;
            NombreArchivo = (Utilerias.ValidaColumna(dr, "NombreArchivo" + PosFijo, false)) ? dr["NombreArchivo" + PosFijo].ToString() : "";
            Extension = (Utilerias.ValidaColumna(dr, "Extension" + PosFijo, false)) ? dr["Extension" + PosFijo].ToString() : "";
            // Blob stays null on a failing check; on a passing one the direct cast throws unless
            // the value is a byte array.
            Blob = (Utilerias.ValidaColumna(dr, "Blob" + PosFijo, false)) ? (byte[]) dr["Blob" + PosFijo]  : null;
            IdUsuarioAlta = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo, false)) ? dr["IdUsuarioAlta" + PosFijo] as int? ?? 0 : 0;
            // Dates default to DateTime.MinValue, and a present value must be a boxed DateTime.
            FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta" + PosFijo, false)) ? (DateTime) dr["FechaHoraAlta" + PosFijo] : DateTime.MinValue;
            IdUsuarioCambio = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo, false)) ? dr["IdUsuarioCambio" + PosFijo] as int? ?? 0 : 0;
            FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo, false)) ? (DateTime)dr["FechaHoraCambio" + PosFijo] : DateTime.MinValue;
        }
    }
}

/*
 * Maps a test certificate record from a DataRow, appending PosFijo to each column name so that
 * suffixed copies of the columns can be read from the same row. The certificate and key contents
 * are referenced only through the ids IdBinarioCertificado and IdBinarioLlave.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ECertificadoPrueba
    {

        public int IdCertificadoPrueba { get; set; }
        public string Nombre { get; set; }
        public int IdBinarioCertificado { get; set; }
        public int IdBinarioLlave { get; set; }
        public string ClavePrivada { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        public string TipoRFC { get; set; }

        public ECertificadoPrueba()
        {
            Nombre = "";
            ClavePrivada = "";
        }

        public ECertificadoPrueba(DataRow dr, string PosFijo = "")
        {
            // The as int? pattern yields 0 for DBNull and also for a value boxed as any type other
            // than int, such as a long read from a bigint column.
            IdCertificadoPrueba = !Utilerias.ValidaColumna(dr, "IdCertificadoPrueba" + PosFijo) ? 0 : (dr["IdCertificadoPrueba" + PosFijo] as int?) ?? 0;
            Nombre = !Utilerias.ValidaColumna(dr, "Nombre" + PosFijo) ? "" : dr["Nombre" + PosFijo].ToString();
            IdBinarioCertificado = !Utilerias.ValidaColumna(dr, "IdBinarioCertificado" + PosFijo) ? 0 : (dr["IdBinarioCertificado" + PosFijo] as int?) ?? 0;
            IdBinarioLlave = !Utilerias.ValidaColumna(dr, "IdBinarioLlave" + PosFijo) ? 0 : (dr["IdBinarioLlave" + PosFijo] as int?) ?? 0;
            ClavePrivada = !Utilerias.ValidaColumna(dr, "ClavePrivada" + PosFijo) ? "" : dr["ClavePrivada" + PosFijo].ToString();
            IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo) ? 0 : (dr["IdUsuarioAlta" + PosFijo] as int?) ?? 0;
            // Missing, null or non-DateTime values become DateTime.MinValue, not the 1900-01-01
            // default used in ETipoCaracteristica.
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta" + PosFijo) ? (dr["FechaHoraAlta" + PosFijo] as DateTime?) ?? DateTime.MinValue : DateTime.MinValue;
            IdUsuarioCambio = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo) ? 0 : (dr["IdUsuarioCambio" + PosFijo] as int?) ?? 0;
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo) ? (dr["FechaHoraCambio" + PosFijo] as DateTime?) ?? DateTime.MinValue : DateTime.MinValue;
            // Baja defaults to true when the column is missing, null or not a bool, so an
            // unreadable row counts as dropped.
            Baja = Utilerias.ValidaColumna(dr, "Baja" + PosFijo) ? (dr["Baja" + PosFijo] as bool?) ?? true : true;
            TipoRFC = !Utilerias.ValidaColumna(dr, "TipoRFC" + PosFijo) ? "" : dr["TipoRFC" + PosFijo].ToString();
        }
    }
}

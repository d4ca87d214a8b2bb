/*
 * Holds a stored report: its ids, a name, a report type, the layout bytes and audit fields for who
 * created and changed it. An instance is either empty, from the default constructor, or filled
 * from a DataRow. In the DataRow case each column is read only if Utilerias.ValidaColumna accepts
 * it, and a fallback value is used otherwise.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EReporte
    {
        public int IdReporte { get; set; }
        public int IdLicencia { get; set; }
        public int IdEmpresa { get; set; }
        public string Nombre { get; set; }
        public TipoDramelinReport Tipo { get; set; }
        public byte[] DatosLayout { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int? IdUsuarioCambio { get; set; }
        public DateTime? FechaHoraCambio { get; set; }
        public string UsuarioCreo { get; set; }
        public string UsuarioModifico { get; set; }

        public EReporte()
        {
            Nombre = "";
            Tipo = TipoDramelinReport.Desconocido;
        }
        /// <summary>
        /// PosFijo is appended to every column name, so one row with several joined reports can
        /// fill each report from its own columns. With PosFijo "_R", IdReporte is read from
        /// "IdReporte_R". The licence id is read from the column "IdLicecnia" plus the suffix.
        /// </summary>
        public EReporte(DataRow dr, string PosFijo = "")
        {
            IdReporte            = !Utilerias.ValidaColumna(dr, "IdReporte"       + PosFijo) ? 0    :    Convert.ToInt32(dr["IdReporte"       + PosFijo]);
            IdLicencia           = !Utilerias.ValidaColumna(dr, "IdLicecnia"      + PosFijo) ? 0    :    Convert.ToInt32(dr["IdLicecnia"      + PosFijo]);
            IdEmpresa            = !Utilerias.ValidaColumna(dr, "IdEmpresa"       + PosFijo) ? 0    :    Convert.ToInt32(dr["IdEmpresa"       + PosFijo]);
            Nombre               = !Utilerias.ValidaColumna(dr, "Nombre"          + PosFijo) ? "" :        dr["Nombre"          + PosFijo].ToString();
            Tipo                 = !Utilerias.ValidaColumna(dr, "Tipo"            + PosFijo) ? TipoDramelinReport.Desconocido : new TipoDramelinReport(dr["Tipo" + PosFijo].ToString());
            // The cast needs the column to hold a byte array, and any other type throws
            // InvalidCastException.
            DatosLayout          = !Utilerias.ValidaColumna(dr, "DatosLayout"     + PosFijo) ? null :      (byte[])dr["DatosLayout"       + PosFijo];
            // The as int? conversion turns DBNull, or a value boxed as another numeric type, into
            // null, and GetValueOrDefault maps that null to 0.
            IdUsuarioAlta        = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta"   + PosFijo) ? 0    : (dr["IdUsuarioAlta"    + PosFijo] as int?).GetValueOrDefault();
            FechaHoraAlta        = !Utilerias.ValidaColumna(dr, "FechaHoraAlta"   + PosFijo) ? DateTime.MinValue    : (dr["FechaHoraAlta"    + PosFijo] as DateTime?).GetValueOrDefault();
            // A rejected column gives 0 and DBNull gives null, so callers may see either value for
            // a report with no change.
            IdUsuarioCambio      = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo) ? 0    :  dr["IdUsuarioCambio" + PosFijo] as int?;
            FechaHoraCambio      = !Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo) ? DateTime.MinValue    : dr["FechaHoraCambio" + PosFijo] as DateTime?;
            UsuarioCreo          = !Utilerias.ValidaColumna(dr, "UsuarioCreo"     + PosFijo) ? "" : dr["UsuarioCreo"     + PosFijo].ToString();
            UsuarioModifico      = !Utilerias.ValidaColumna(dr, "UsuarioModifico" + PosFijo) ? "" : dr["UsuarioModifico" + PosFijo].ToString();
        }
    }
}

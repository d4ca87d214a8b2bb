/*
 * Holds one caracteristica record: its type and owning company, key and description, CONTPAQ send
 * status, and audit users with timestamps. The parameterless constructor allocates the nested
 * entities. The DataRow constructor fills every field from named columns, falling back to 0, "",
 * false, null or 1900-01-01 when Utilerias.ValidaColumna rejects a column.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ECaracteristica
    {
        public int IdCaracteristica { get; set; }
        public ETipoCaracteristica TipoCaracteristica { get; set; }
        public string ClaveCaracteristica { get; set; }
        public string DescripcionCaracteristica { get; set; }
        public Boolean EnviadoACONTPAQ { get; set; }
        /// <summary>
        /// Nullable, so "no CONTPAQ id" is null rather than 0.
        /// </summary>
        public int? IdCaracteristicaCONTPAQ { get; set; }
        public EUsuario UsuarioEnviaCONTPAQ { get; set; }
        public DateTime FechaHoraEnviadoACONTPAQ { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public Boolean Baja { get; set; }

        /// <summary>
        /// The timestamps are left at DateTime.MinValue, Baja at false and IdCaracteristicaCONTPAQ
        /// at null here.
        /// </summary>
        public ECaracteristica()
        {
            IdCaracteristica = 0;
            ClaveCaracteristica = "";
            DescripcionCaracteristica = "";
            EnviadoACONTPAQ = false;
            TipoCaracteristica = new ETipoCaracteristica();
            UsuarioEnviaCONTPAQ = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
        }

        public ECaracteristica(DataRow dr)
        {
            // The four nested entities are created before any of their members are assigned below.
            TipoCaracteristica = new ETipoCaracteristica();
            UsuarioEnviaCONTPAQ = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            IdCaracteristica = !Utilerias.ValidaColumna(dr, "IdCaracteristica") ? 0 : Convert.ToInt32(dr["IdCaracteristica"]);
            TipoCaracteristica.IdTipoCaracteristica = !Utilerias.ValidaColumna(dr, "IdTipoCaracteristica") ? 0 : Convert.ToInt32(dr["IdTipoCaracteristica"]);
            TipoCaracteristica.TipoCaracteristica = !Utilerias.ValidaColumna(dr, "TipoCaracteristica") ? "" : dr["TipoCaracteristica"].ToString();
            // Presence of the IdEmpresa column decides the source. If it passes, EEmpresa's
            // DataRow constructor builds the company from this same row with the argument
            // "Empresa"; otherwise an empty EEmpresa is used.
            TipoCaracteristica.Empresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? new EEmpresa() : new EEmpresa(dr, "Empresa");
            ClaveCaracteristica = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica") ? "" : dr["ClaveCaracteristica"].ToString();
            DescripcionCaracteristica = !Utilerias.ValidaColumna(dr, "DescripcionCaracteristica") ? "" : dr["DescripcionCaracteristica"].ToString();
            EnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ") && Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
            // The as int? cast yields null unless the boxed value is exactly an Int32. A DBNull,
            // long or short all become null, and no exception is thrown.
            IdCaracteristicaCONTPAQ = Utilerias.ValidaColumna(dr, "IdCaracteristicaCONTPAQ") ? dr["IdCaracteristicaCONTPAQ"] as int? : default(int?);
            UsuarioEnviaCONTPAQ.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            // Unlike the caja classes, the value is passed to Convert.ToDateTime directly, so a
            // DateTime column is used as is with no string round trip.
            FechaHoraEnviadoACONTPAQ = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoACONTPAQ") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoACONTPAQ"]);
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            // Baja is true only when the column passes the check and converts to true.
            Baja = Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]);
        }
    }
}

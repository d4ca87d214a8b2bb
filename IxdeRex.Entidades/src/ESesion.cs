/*
 * Holds a user session: ids, client details such as IP, browser, platform and user agent, start
 * and end times and IPs, plus company name, license type and a flag. The DataRow constructor reads
 * each column only when Utilerias.ValidaColumna accepts it, and it leaves NombreEmpresa,
 * TipoLicenciaEmpresa and ConexionCONTPAQi unset. SerializeToJSON writes the instance with
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ESesion
    {
        public Int64 IdSesion { get; set; }
        public Int32 IdEmpresa { get; set; }
        public Int32 IdUsuario { get; set; }
        /// <summary>
        /// JsonIgnore keeps SessionId out of the SerializeToJSON output; it affects only
        /// Newtonsoft.Json, not other serializers.
        /// </summary>
        [JsonIgnore]
        public string SessionId { get; set; }
        public string Ip { get; set; }
        public string Navegador { get; set; }
        public string Version { get; set; }
        public string Plataforma { get; set; }
        public bool EsMobil { get; set; }
        public string UserAgent { get; set; }
        public DateTime FechaHoraInicio { get; set; }
        public DateTime FechaHoraFin { get; set; }
        public string IPInicioSesion { get; set; }
        public string IPTerminoSesion { get; set; }
        public string NombreEmpresa { get; set; }
        public ETipoLicencia TipoLicenciaEmpresa { get; set; }
        public bool ConexionCONTPAQi { get; set; }

        public ESesion()
        {
            SessionId = "";
            Ip = "";
            Navegador = "";
            Version = "";
            Plataforma = "";
            UserAgent = "";
            IPInicioSesion = "";
            IPTerminoSesion = "";
        }

        public ESesion(DataRow dr)
        {
            // The as long? cast needs a boxed Int64, so an Int32 value or DBNull gives 0. The int?
            // and bool? casts below work the same way, falling back to 0 or false.
            IdSesion = (!Utilerias.ValidaColumna(dr, "IdSesion")) ? 0 : (dr["IdSesion"] as long?) ?? 0;
            IdEmpresa = (!Utilerias.ValidaColumna(dr, "IdEmpresa")) ? 0 : (dr["IdEmpresa"] as int?) ?? 0;
            IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuario")) ? 0 : (dr["IdUsuario"] as int?) ?? 0;
            SessionId = (!Utilerias.ValidaColumna(dr, "SessionId")) ? "" : dr["SessionId"].ToString();
            Ip = (!Utilerias.ValidaColumna(dr, "Ip")) ? "" : dr["Ip"].ToString();
            Navegador = (!Utilerias.ValidaColumna(dr, "Navegador")) ? "" : dr["Navegador"].ToString();
            Version = (!Utilerias.ValidaColumna(dr, "Version")) ? "" : dr["Version"].ToString();
            Plataforma = (!Utilerias.ValidaColumna(dr, "Plataforma")) ? "" : dr["Plataforma"].ToString();
            EsMobil = (!Utilerias.ValidaColumna(dr, "EsMobil")) ? false : (dr["EsMobil"] as bool?) ?? false;
            UserAgent = (!Utilerias.ValidaColumna(dr, "UserAgent")) ? "" : dr["UserAgent"].ToString();
            // DBNull collapses to DateTime.MinValue here, so a session with no end time also reads
            // as MinValue in FechaHoraFin.
            FechaHoraInicio = (!Utilerias.ValidaColumna(dr, "FechaHoraInicio")) ? DateTime.MinValue : (dr["FechaHoraInicio"] as DateTime?) ?? DateTime.MinValue;
            FechaHoraFin = (!Utilerias.ValidaColumna(dr, "FechaHoraFin")) ? DateTime.MinValue : (dr["FechaHoraFin"] as DateTime?) ?? DateTime.MinValue;
            IPInicioSesion = (!Utilerias.ValidaColumna(dr, "IPInicioSesion")) ? "" : dr["IPInicioSesion"].ToString();
            IPTerminoSesion = (!Utilerias.ValidaColumna(dr, "IPTerminoSesion")) ? "" : dr["IPTerminoSesion"].ToString();
        }

        /// <summary>
        /// Returns a JSON object with every public property except SessionId. TipoLicenciaEmpresa
        /// is written as a nested object, or as null.
        /// </summary>
        public string SerializeToJSON() { return JsonConvert.SerializeObject(this); }

    }
}

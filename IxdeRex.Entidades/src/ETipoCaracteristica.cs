/*
 * Represents a characteristic type with its CONTPAQ sync state, audit users and dates, and owning
 * company. The DataRow constructor first creates the nested EUsuario and EEmpresa objects. It then
 * fills only their ids and names from flat columns such as IdUsuarioAlta or NombreEmpresa, so
 * every other member of those nested objects keeps its own defaults.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ETipoCaracteristica
    {
        public int IdTipoCaracteristica { get; set; }
        public string TipoCaracteristica { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        public int? IdTipoCaracteristicaCONTPAQ { get; set; }
        public EUsuario UsuarioEnviaCONTPAQ { get; set; }
        public DateTime FechaHoraEnviadoACONTPAQ { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        public EEmpresa Empresa { get; set; }

        public ETipoCaracteristica()
        {
            TipoCaracteristica = "";
            Empresa = new EEmpresa();
            UsuarioEnviaCONTPAQ = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
        }

        public ETipoCaracteristica(DataRow dr)
        {
            TipoCaracteristica = "";
            UsuarioEnviaCONTPAQ = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Empresa = new EEmpresa();

            IdTipoCaracteristica = Utilerias.ValidaColumna(dr, "IdTipoCaracteristica") ? Convert.ToInt32(dr["IdTipoCaracteristica"]) : 0; 
            TipoCaracteristica = Utilerias.ValidaColumna(dr, "TipoCaracteristica") ? dr["TipoCaracteristica"].ToString() : ""; 
            // The && short-circuits, so a missing column gives false without the row value being
            // read.
            EnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ") && Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
            // as int? leaves null for DBNull or any value not boxed as int, so unlike the other
            // ids there is no fallback to 0.
            IdTipoCaracteristicaCONTPAQ = Utilerias.ValidaColumna(dr, "IdTipoCaracteristicaCONTPAQ") ? dr["IdTipoCaracteristicaCONTPAQ"] as int? : null;
            UsuarioEnviaCONTPAQ.IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ") ? Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]) : 0; 
            // Missing dates default to 1900-01-01 rather than DateTime.MinValue.
            FechaHoraEnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "FechaHoraEnviadoACONTPAQ") ? Convert.ToDateTime(dr["FechaHoraEnviadoACONTPAQ"]) : new DateTime(1900, 1, 1); 
            UsuarioAlta.IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? Convert.ToInt32(dr["IdUsuarioAlta"]) : 0;
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? Convert.ToDateTime(dr["FechaHoraAlta"]) : new DateTime(1900, 1, 1);
            UsuarioCambio.IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? Convert.ToInt32(dr["IdUsuarioCambio"]) : 0;
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? Convert.ToDateTime(dr["FechaHoraCambio"]) : new DateTime(1900, 1, 1);
            Baja = Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]);            
            // The company columns carry their own prefixes and suffixes: NombreEmpresa,
            // RazonSocialEmpresa and RfcEmpresa map to Nombre, RazonSocial and Rfc on the nested
            // EEmpresa.
            Empresa.IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa") ? Convert.ToInt32(dr["IdEmpresa"]) : 0;            
            Empresa.Nombre = Utilerias.ValidaColumna(dr, "NombreEmpresa") ? dr["NombreEmpresa"].ToString() : "";            
            Empresa.RazonSocial = Utilerias.ValidaColumna(dr, "RazonSocialEmpresa") ? dr["RazonSocialEmpresa"].ToString() : "";            
            Empresa.Rfc = Utilerias.ValidaColumna(dr, "RfcEmpresa") ? dr["RfcEmpresa"].ToString() : "";     
        }
    }
}

/*
 * Holds one licence record's settings: database connection details, enabled feature flags, company
 * and distributor contact data, validity date and application version. The DataRow constructor
 * copies each column that passes Utilerias.ValidaColumna and otherwise falls back to "", 0, false
 * or DateTime.MinValue, with the exceptions noted on TipoLicencia and VersionAplicacionWeb. The
 * parameterless constructor only blanks the string properties it lists. Each object is built
 * independently, with no shared state between instances.
 */
using System;
using System.Data;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ELicencia
    {
        public int IdLicencia { get; set; }
        public string Nickname { get; set; }
        public string Servidor { get; set; }
        public string BaseDatos { get; set; }
        public string UsuarioBD { get; set; }
        public string ContrasenaBD { get; set; }
        public string Status { get; set; }
        public string Nombre { get; set; }
        public int IdPaquete { get; set; }
        public string LicenciaIdeaTransfer { get; set; }
        /// <summary>
        /// The DataRow constructor stores the raw integer column cast to this enum, and C# keeps an
        /// integer with no matching member as is, without error.
        /// </summary>
        public ETipoLicencia TipoLicencia { get; set; }
        public bool Estatus { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int Concurrencias { get; set; }
        public bool ConexionCONTPAQi { get; set; }
        public bool VentaEnRuta { get; set; }
        public bool PuntoVentaDesconectado { get; set; }
        public string NombreBDCONTPAQi { get; set; }
        public string SerieIdeaTransfer { get; set; }
        public string RazonSocialEmpresa { get; set; }
        public string NombreComercialEmpresa { get; set; }
        public string NombreCortoEmpresa { get; set; }
        public string NombreContactoEmpresa { get; set; }
        public string CorreoContactoEmpresa { get; set; }
        public string TelefonoContactoEmpresa { get; set; }
        public string NombreDistribuidor { get; set; }
        public string NombreDistribuidorAsociado { get; set; }
        /// <summary>
        /// Filled from a column named "Version", not "VersionAplicacionWeb", so a query must name
        /// its column Version for this property to be set from a row.
        /// </summary>
        public string VersionAplicacionWeb { get; set; }
        public DateTime FechaVigencia { get; set; }
        public bool CopleTimbrado { get; set; }
        public bool Premium { get; set; }

        /// <summary>
        /// LicenciaIdeaTransfer stays null here. Numbers and booleans stay 0 and false, dates stay
        /// DateTime.MinValue, and TipoLicencia holds the enum's zero value, which differs from the
        /// 1 the DataRow constructor uses as its fallback.
        /// </summary>
        public ELicencia()
        {
            Nickname = "";
            Servidor = "";
            BaseDatos = "";
            UsuarioBD = "";
            ContrasenaBD = "";
            Status = "";
            Nombre = "";
            NombreBDCONTPAQi = "";
            SerieIdeaTransfer = "";
            RazonSocialEmpresa = "";
            NombreComercialEmpresa = "";
            NombreCortoEmpresa = "";
            NombreContactoEmpresa = "";
            CorreoContactoEmpresa = "";
            TelefonoContactoEmpresa = "";
            NombreDistribuidor = "";
            NombreDistribuidorAsociado = "";
            VersionAplicacionWeb = "";
        }

        /// <summary>
        /// Each property is read on its own, so a row carrying only some of these columns still
        /// builds, with those failing the check at their defaults. A column that passes the check
        /// but holds an unconvertible value makes the matching Convert call throw and the
        /// constructor fail.
        /// </summary>
        public ELicencia(DataRow dr)
        {
            IdLicencia = Utilerias.ValidaColumna(dr, "IdLicencia") ? Convert.ToInt32(dr["IdLicencia"]) : 0;
            Nickname = Utilerias.ValidaColumna(dr, "Nickname") ? dr["Nickname"].ToString() : "";
            Servidor = Utilerias.ValidaColumna(dr, "Servidor") ? dr["Servidor"].ToString() : "";
            BaseDatos = Utilerias.ValidaColumna(dr, "BaseDatos") ? dr["BaseDatos"].ToString() : "";
            UsuarioBD = Utilerias.ValidaColumna(dr, "UsuarioBD") ? dr["UsuarioBD"].ToString() : "";
            ContrasenaBD = Utilerias.ValidaColumna(dr, "ContrasenaBD") ? dr["ContrasenaBD"].ToString() : "";
            Status = Utilerias.ValidaColumna(dr, "Status") ? dr["Status"].ToString() : "";
            Nombre = Utilerias.ValidaColumna(dr, "Nombre") ? dr["Nombre"].ToString() : "";
            IdPaquete = Utilerias.ValidaColumna(dr, "IdPaquete") ? Convert.ToInt32(dr["IdPaquete"]) : 0;
            LicenciaIdeaTransfer = Utilerias.ValidaColumna(dr, "LicenciaIdeaTransfer") ? dr["LicenciaIdeaTransfer"].ToString() : "";
            // The fallback is 1, not 0, so a row whose TipoLicencia fails the check yields the
            // enum member with value 1. The parenthesised conditional is evaluated first and the
            // cast applies to its int result.
            TipoLicencia = (ETipoLicencia)(Utilerias.ValidaColumna(dr, "TipoLicencia") ? Convert.ToInt32(dr["TipoLicencia"]) : 1);
            // Convert.ToBoolean accepts a bool, a number (non-zero is true) or the strings
            // "True"/"False" in any case; any other text throws FormatException.
            Estatus = Utilerias.ValidaColumna(dr, "Estatus") ? Convert.ToBoolean(dr["Estatus"]) : false;
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? Convert.ToDateTime(dr["FechaHoraAlta"]) : DateTime.MinValue;
            Concurrencias = Utilerias.ValidaColumna(dr, "Concurrencias") ? Convert.ToInt32(dr["Concurrencias"]) : 0;
            ConexionCONTPAQi = Utilerias.ValidaColumna(dr, "ConexionCONTPAQi") ? Convert.ToBoolean(dr["ConexionCONTPAQi"]) : false;
            VentaEnRuta =  Utilerias.ValidaColumna(dr, "VentaEnRuta") ? Convert.ToBoolean(dr["VentaEnRuta"]) : false;
            PuntoVentaDesconectado = Utilerias.ValidaColumna(dr, "PuntoVentaDesconectado") ? Convert.ToBoolean(dr["PuntoVentaDesconectado"]) : false;
            NombreBDCONTPAQi = Utilerias.ValidaColumna(dr, "NombreBDCONTPAQi") ? dr["NombreBDCONTPAQi"].ToString() : "";
            SerieIdeaTransfer = Utilerias.ValidaColumna(dr, "SerieIdeaTransfer") ? dr["SerieIdeaTransfer"].ToString() : "";
            RazonSocialEmpresa = Utilerias.ValidaColumna(dr, "RazonSocialEmpresa") ? dr["RazonSocialEmpresa"].ToString() : "";
            NombreComercialEmpresa = Utilerias.ValidaColumna(dr, "NombreComercialEmpresa") ? dr["NombreComercialEmpresa"].ToString() : "";
            NombreCortoEmpresa = Utilerias.ValidaColumna(dr, "NombreCortoEmpresa") ? dr["NombreCortoEmpresa"].ToString() : "";
            NombreContactoEmpresa = Utilerias.ValidaColumna(dr, "NombreContactoEmpresa") ? dr["NombreContactoEmpresa"].ToString() : "";
            CorreoContactoEmpresa = Utilerias.ValidaColumna(dr, "CorreoContactoEmpresa") ? dr["CorreoContactoEmpresa"].ToString() : "";
            TelefonoContactoEmpresa = Utilerias.ValidaColumna(dr, "TelefonoContactoEmpresa") ? dr["TelefonoContactoEmpresa"].ToString() : "";
            NombreDistribuidor = Utilerias.ValidaColumna(dr, "NombreDistribuidor") ? dr["NombreDistribuidor"].ToString() : "";
            NombreDistribuidorAsociado = Utilerias.ValidaColumna(dr, "NombreDistribuidorAsociado") ? dr["NombreDistribuidorAsociado"].ToString() : "";
            FechaVigencia = Utilerias.ValidaColumna(dr, "FechaVigencia") ? Convert.ToDateTime(dr["FechaVigencia"]) : DateTime.MinValue;
            CopleTimbrado = Utilerias.ValidaColumna(dr, "CopleTimbrado") ? Convert.ToBoolean(dr["CopleTimbrado"]) : false;
            VersionAplicacionWeb = Utilerias.ValidaColumna(dr, "Version") ? dr["Version"].ToString() : "";
            Premium = Utilerias.ValidaColumna(dr, "Premium") ? Convert.ToBoolean(dr["Premium"]) : false;
        }
    }
}

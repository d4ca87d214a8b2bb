/*
 * Carries a characteristic record plus a response code and message, so one type serves as both
 * data and an operation result. The two-argument constructor builds a result with every data field
 * at a neutral default. The DataRow constructor fills the data from a query row and leaves
 * IdRespuesta at 0 and MensajeRespuesta null. The parameterless constructor sets nothing, leaving
 * strings null and dates at DateTime.MinValue.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class clCaracteristicas
    {

        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdCaracteristica { get; set; }
        public int IdTipoCaracteristica { get; set; }
        public string ClaveCaracteristica { get; set; }
        public string DescripcionCaracteristica { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        public int IdCaracteristicaCONTPAQ { get; set; }
        public int IdUsuarioEnviaCONTPAQ { get; set; }
        //Propiedades complementares
        public DateTime FechaHoraEnviadoACONTPAQ { get; set; }
        public string TipoCaracteristica { get; set; }
        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
        public string RazonSocialEmpresa { get; set; }
        public string RfcEmpresa { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        public string UsuarioEnviaCONTPAQ { get; set; }

        public clCaracteristicas()
        {
        }

        public clCaracteristicas(int idRespuesta, string mensajeRespuesta)
        {
            IdRespuesta = idRespuesta;
            MensajeRespuesta = mensajeRespuesta;
            IdCaracteristica = 0;
            IdTipoCaracteristica = 0;
            ClaveCaracteristica = "";
            DescripcionCaracteristica = "";
            IdUsuarioAlta = 0;
            // Neutral dates here are 1900-01-01, which matches the DBNull fallback for
            // FechaHoraEnviadoACONTPAQ in the DataRow constructor.
            FechaHoraAlta = new DateTime(1900, 1, 1);
            IdUsuarioCambio = 0;
            FechaHoraCambio = new DateTime(1900, 1, 1);
            Baja = false;
            EnviadoACONTPAQ = false;
            IdCaracteristicaCONTPAQ = 0;
            IdUsuarioEnviaCONTPAQ = 0;
            FechaHoraEnviadoACONTPAQ = new DateTime(1900, 1, 1);
            TipoCaracteristica = "";
            IdEmpresa = 0;
            NombreEmpresa = "";
            RazonSocialEmpresa = "";
            RfcEmpresa = "";
            UsuarioAlta = "";
            UsuarioCambio = "";
            UsuarioEnviaCONTPAQ = "";
        }

        /// <summary>
        /// Every column named here must exist in the row, because there is no ValidaColumna check
        /// and DataRow's indexer throws ArgumentException for an unknown column name.
        /// </summary>
        public clCaracteristicas(DataRow dr)
        {
            // The columns up to EnviadoACONTPAQ are converted without a DBNull check, so they must
            // hold values. Convert.ToInt32, ToDateTime and ToBoolean throw InvalidCastException on
            // DBNull.
            IdCaracteristica = Convert.ToInt32(dr["IdCaracteristica"]);
            IdTipoCaracteristica = Convert.ToInt32(dr["IdTipoCaracteristica"]);
            ClaveCaracteristica = dr["ClaveCaracteristica"].ToString();
            DescripcionCaracteristica = dr["DescripcionCaracteristica"].ToString();
            IdUsuarioAlta = Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = Convert.ToDateTime(dr["FechaHoraAlta"]);
            IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = Convert.ToDateTime(dr["FechaHoraCambio"]);
            Baja = Convert.ToBoolean(dr["Baja"]);
            EnviadoACONTPAQ = Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
            // From here on, DBNull maps to 0 for ids and to an empty string for text.
            // FechaHoraEnviadoACONTPAQ falls back to "01/01/1900", parsed with the current
            // culture. Since day and month are both 01, either field order gives January 1, 1900.
            IdCaracteristicaCONTPAQ = dr["IdCaracteristicaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaracteristicaCONTPAQ"]);
            IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            //Propiedades complementares
            FechaHoraEnviadoACONTPAQ = dr["FechaHoraEnviadoACONTPAQ"] == DBNull.Value ? DateTime.Parse("01/01/1900") : Convert.ToDateTime(dr["FechaHoraEnviadoACONTPAQ"]);
            // Text columns such as UsuarioAlta and NombreEmpresa sit beside numeric ids such as
            // IdUsuarioAlta and IdEmpresa, so the row carries both the id and a text value for
            // each user and for the company.
            TipoCaracteristica = dr["TipoCaracteristica"] == DBNull.Value ? "" : dr["TipoCaracteristica"].ToString();
            IdEmpresa = dr["IdEmpresa"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            NombreEmpresa = dr["NombreEmpresa"] == DBNull.Value ? "" : dr["NombreEmpresa"].ToString();
            RazonSocialEmpresa = dr["RazonSocialEmpresa"] == DBNull.Value ? "" : dr["RazonSocialEmpresa"].ToString();
            RfcEmpresa = dr["RfcEmpresa"] == DBNull.Value ? "" : dr["RfcEmpresa"].ToString();
            UsuarioAlta = dr["UsuarioAlta"] == DBNull.Value ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio = dr["UsuarioCambio"] == DBNull.Value ? "" : dr["UsuarioCambio"].ToString();
            UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"] == DBNull.Value ? "" : dr["UsuarioEnviaCONTPAQ"].ToString();
        }
    }
}

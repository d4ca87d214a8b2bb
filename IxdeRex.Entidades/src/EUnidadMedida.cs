/*
 * Holds one company's unit of measure with its SAT key, scale flag, conversion factor and decimal
 * count, plus who created it and who last changed it. Both constructors first allocate Empresa and
 * the two audit users. The DataRow constructor then fills the scalars and those nested objects
 * from flat columns, with a default for each column that Utilerias.ValidaColumna rejects.
 * clUnidadMedida provides an explicit cast from this type.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EUnidadMedida
    {
        public int IdUnidadMedida { get; set; }
        public EEmpresa Empresa { get; set; }
        public string ClaveUnidad { get; set; }
        public string ClaveSAT { get; set; }
        public string Descripcion { get; set; }
        public bool UsaBascula { get; set; }
        /// <summary>
        /// Kept exactly as read from the row; nothing here checks that it is non-zero.
        /// </summary>
        public decimal FactorConversion { get; set; }
        public int NumeroDecimales { get; set; }
        public int IdUnidadCONTPAQ { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public EUnidadMedida()
        {
            Empresa = new EEmpresa();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            ClaveUnidad = "";
            ClaveSAT = "";
            Descripcion = "";
            // A blank unit defaults to two decimals, but the DataRow constructor gives 0 when the
            // NumeroDecimales column is missing, so the two paths differ in that case.
            NumeroDecimales = 2;
        }

        /// <summary>
        /// Unlike the blank constructor, this one sets a string to "" only when its column is
        /// missing.
        /// </summary>
        public EUnidadMedida(DataRow dr)
        {
            Empresa = new EEmpresa();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            IdUnidadMedida = !Utilerias.ValidaColumna(dr, "IdUnidadMedida") ? 0 : Convert.ToInt32(dr["IdUnidadMedida"]);
            ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad") ? "" : dr["ClaveUnidad"].ToString();
            ClaveSAT = !Utilerias.ValidaColumna(dr, "ClaveSAT") ? "" : dr["ClaveSAT"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            UsaBascula = !Utilerias.ValidaColumna(dr, "UsaBascula") ? false : Convert.ToBoolean(dr["UsaBascula"]);
            FactorConversion = !Utilerias.ValidaColumna(dr, "FactorConversion") ? 0 : Convert.ToDecimal(dr["FactorConversion"]);
            NumeroDecimales = !Utilerias.ValidaColumna(dr, "NumeroDecimales") ? 0 : Convert.ToInt32(dr["NumeroDecimales"]);
            IdUnidadCONTPAQ = !Utilerias.ValidaColumna(dr, "IdUnidadCONTPAQ") ? 0 : Convert.ToInt32(dr["IdUnidadCONTPAQ"]);
            // The company values come from prefixed columns (NombreEmpresa, RazonSocialEmpresa,
            // RfcEmpresa), so they can sit in the same joined row as the unit's own Descripcion.
            Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
            Empresa.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocialEmpresa") ? "" : dr["RazonSocialEmpresa"].ToString();
            Empresa.Rfc = !Utilerias.ValidaColumna(dr, "RfcEmpresa") ? "" : dr["RfcEmpresa"].ToString();
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            // Missing audit dates become the fixed fallback date, the same one
            // ETransferenciaGlobal uses.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
        }
    }
}

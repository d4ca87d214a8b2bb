/*
 * Models a factor that relates two units of measure within one company, built from a DataRow whose
 * unit columns end in 1 or 2 to tell the two units apart. EConversionUnidadMedidaExportar reads
 * the same unit and factor columns but keeps only their text, each with a leading apostrophe, for
 * IExportable consumers.
 */
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EConversionUnidadMedida
    {
        public int IdConversionUnidadMedida { get; set; }
        /// <summary>
        /// From a row only IdEmpresa, Nombre, RazonSocial and Rfc are filled.
        /// </summary>
        public EEmpresa Empresa { get; set; }
        /// <summary>
        /// Filled from the columns ending in 1 (IdUnidadMedida1, ClaveUnidad1, ClaveSATUnidad1,
        /// DescripcionUnidad1); UnidadMedida2 uses the same names ending in 2.
        /// </summary>
        public EUnidadMedida UnidadMedida1 { get; set; }
        public EUnidadMedida UnidadMedida2 { get; set; }
        public decimal FactorConversion { get; set; }
        public int IdConversionCONTPAQ { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        /// <summary>
        /// Creates every nested object so callers can set their properties right away; the factor
        /// stays 0 and the dates stay DateTime.MinValue.
        /// </summary>
        public EConversionUnidadMedida()
        {
            Empresa = new EEmpresa();
            UnidadMedida1 = new EUnidadMedida();
            UnidadMedida2 = new EUnidadMedida();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
        }

        /// <summary>
        /// Missing columns give 0, "", decimal.Zero or 1900-01-01, while a column that passes the
        /// check but cannot convert throws.
        /// </summary>
        public EConversionUnidadMedida(DataRow dr)
        {
            // Needed before the assignments below, which write into these objects' properties.
            Empresa = new EEmpresa();
            UnidadMedida1 = new EUnidadMedida();
            UnidadMedida2 = new EUnidadMedida();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            IdConversionUnidadMedida = (Utilerias.ValidaColumna(dr, "IdConversionUnidadMedida", false) ? Convert.ToInt32(dr["IdConversionUnidadMedida"]) : 0);
            // A conversion read from a row without FactorConversion has a factor of 0.
            FactorConversion = (Utilerias.ValidaColumna(dr, "FactorConversion", false) ? Convert.ToDecimal(dr["FactorConversion"]) : decimal.Zero);
            IdConversionCONTPAQ = (Utilerias.ValidaColumna(dr, "IdConversionCONTPAQ", false) ? Convert.ToInt32(dr["IdConversionCONTPAQ"]) : 0);
            Empresa.IdEmpresa = (Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? Convert.ToInt32(dr["IdEmpresa"]) : 0);
            Empresa.Nombre = (Utilerias.ValidaColumna(dr, "NombreEmpresa", false) ? dr["NombreEmpresa"].ToString() : "");
            // Company columns carry an "Empresa" suffix (RazonSocialEmpresa, RfcEmpresa), unlike
            // the unprefixed names on the nested object.
            Empresa.RazonSocial = (Utilerias.ValidaColumna(dr, "RazonSocialEmpresa", false) ? dr["RazonSocialEmpresa"].ToString() : "");
            Empresa.Rfc = (Utilerias.ValidaColumna(dr, "RfcEmpresa", false) ? dr["RfcEmpresa"].ToString() : "");
            UnidadMedida1.IdUnidadMedida = (Utilerias.ValidaColumna(dr, "IdUnidadMedida1", false) ? Convert.ToInt32(dr["IdUnidadMedida1"]) : 0);
            UnidadMedida1.ClaveUnidad = (Utilerias.ValidaColumna(dr, "ClaveUnidad1", false) ? dr["ClaveUnidad1"].ToString() : "");
            UnidadMedida1.ClaveSAT = (Utilerias.ValidaColumna(dr, "ClaveSATUnidad1", false) ? dr["ClaveSATUnidad1"].ToString() : "");
            UnidadMedida1.Descripcion = (Utilerias.ValidaColumna(dr, "DescripcionUnidad1", false) ? dr["DescripcionUnidad1"].ToString() : "");
            UnidadMedida2.IdUnidadMedida = (Utilerias.ValidaColumna(dr, "IdUnidadMedida2", false) ? Convert.ToInt32(dr["IdUnidadMedida2"]) : 0);
            UnidadMedida2.ClaveUnidad = (Utilerias.ValidaColumna(dr, "ClaveUnidad2", false) ? dr["ClaveUnidad2"].ToString() : "");
            UnidadMedida2.ClaveSAT = (Utilerias.ValidaColumna(dr, "ClaveSATUnidad2", false) ? dr["ClaveSATUnidad2"].ToString() : "");
            UnidadMedida2.Descripcion = (Utilerias.ValidaColumna(dr, "DescripcionUnidad2", false) ? dr["DescripcionUnidad2"].ToString() : "");
            UsuarioAlta.IdUsuario = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? Convert.ToInt32(dr["IdUsuarioAlta"]) : 0);
            UsuarioAlta.Usuario = (Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? dr["UsuarioAlta"].ToString() : "");
            // Dates fall back to 1900-01-01, unlike the DateTime.MinValue left by the
            // parameterless constructor.
            FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? Convert.ToDateTime(dr["FechaHoraAlta"]) : new DateTime(1900, 1, 1));
            UsuarioCambio.IdUsuario = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? Convert.ToInt32(dr["IdUsuarioCambio"]) : 0);
            UsuarioCambio.Usuario = (Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? dr["UsuarioCambio"].ToString() : "");
            FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? Convert.ToDateTime(dr["FechaHoraCambio"]) : new DateTime(1900, 1, 1));
        }
    }

    public class EConversionUnidadMedidaExportar : IExportable
    {
        public string UnidadMedida1 { get; set; }
        public string UnidadMedida2 { get; set; }
        public string Factor_Conversion { get; set; }
        /// <summary>
        /// Each value gets a leading single quote, e.g. ClaveUnidad1 "KG" becomes "'KG"; a failed
        /// check gives "" with no quote.
        /// </summary>
        public EConversionUnidadMedidaExportar(DataRow dr)
        {
            UnidadMedida1 = (Utilerias.ValidaColumna(dr, "ClaveUnidad1", false) ? "'" + dr["ClaveUnidad1"].ToString() : "");
            UnidadMedida2 = (Utilerias.ValidaColumna(dr, "ClaveUnidad2", false) ? "'" + dr["ClaveUnidad2"].ToString() : "");
            // The factor is converted with ToString, so a decimal 2.5 comes out with the current
            // culture's separator, as "'2.5" or "'2,5".
            Factor_Conversion = (Utilerias.ValidaColumna(dr, "FactorConversion", false) ? "'" + dr["FactorConversion"].ToString() : "");
        }
    }
}

/*
 * EConfiguracionCFDs carries one document configuration record: series, approval and certificate
 * data, SAT voucher type, tax flags, last folio and printing settings. It can be built empty or
 * from a DataRow. For a DataRow, an optional suffix is appended to every column name, so one row
 * can hold several configurations side by side. Each column is read only when
 * Utilerias.ValidaColumna accepts it; otherwise a fixed default is used. The two constructors do
 * not share all defaults: printing counts, CertificadosDePrueba and the IdBinarioConcepto ids
 * differ between them, as noted at each.
 */
using System;
using System.Data;
namespace IxdeRex.Entidades
{
    public class EConfiguracionCFDs
    {
        public int IdConfiguracionCFD { get; set; }
        public string Version { get; set; }
        public string Serie { get; set; }
        public int NoAprobacion { get; set; }
        public int AnoAprobacion { get; set; }
        public string NoCertificado { get; set; }
        public int IdTipoCFD { get; set; }
        public string TipoCFD { get; set; }
        public int IdTipoDocumento { get; set; }
        public string NombreEmpresa { get; set; }
        /// <summary>
        /// The lower-case name is also the column name read by the DataRow constructor ("idEmpresa"
        /// plus suffix).
        /// </summary>
        public int idEmpresa { get; set; }
        public string FuenteLugarExpedicion { get; set; }
        public string LugarExpedicion { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public int UltimoFolio { get; set; }
        public string EfectoDelComprobante { get; set; }
        public int TipoDocumentoIdea { get; set; }
        public int ImpuestosRetenidos { get; set; }
        public int ImpuestosTrasladados { get; set; }
        public string ClaveTipoComprobanteSAT { get; set; }
        public string DescripcionTipoComprobanteSAT { get; set; }
        public int UsaComplementoSPC { get; set; }
        public string URLKey { get; set; }
        public string URLcer { get; set; }
        public string ClavePrivada { get; set; }
        public string FormatoRTM { get; set; }
        /// <summary>
        /// Kept as an int flag rather than a bool; a row without a usable value gives 0.
        /// </summary>
        public int Baja { get; set; }
        /// <summary>
        /// Nullable ids: the DataRow constructor can leave these null, while the parameterless
        /// constructor sets them to 0.
        /// </summary>
        public int? IdBinarioConcepto1 { get; set; }
        public int? IdBinarioConcepto2 { get; set; }
        public int? IdBinarioConcepto3 { get; set; }
        public int BinarioConcepto { get; set; }
        public string DescripcionAlterna { get; set; }
        public bool CertificadosDePrueba { get; set; }

        public bool UsaDisenador { get; set; }
        public int? IdReporte { get; set; }
        public int NumeroImpresiones { get; set; }
        public int NumeroReImpresiones { get; set; }
        public int? IdReporteDoctoExtra { get; set; }
        public int NumeroImpresionesDoctoExtra { get; set; }
        public int NumeroReImpresionesDoctoExtra { get; set; }

        public string  UrlImpresionDirecta { get; set; }

        /// <summary>
        /// Strings start empty and counters at 0. CertificadosDePrueba and UsaDisenador stay false,
        /// IdReporte and IdReporteDoctoExtra stay null, and the four printing counts stay 0. A row
        /// missing those columns yields true and 1 instead.
        /// </summary>
        public EConfiguracionCFDs()
        {
            IdConfiguracionCFD = 0;
            Version = "";
            Serie = "";
            NoAprobacion = 0;
            AnoAprobacion = 0;
            NoCertificado = "";
            IdTipoCFD = 0;
            TipoCFD = "";
            IdTipoDocumento = 0;
            NombreEmpresa = "";
            idEmpresa = 0;
            LugarExpedicion = "";
            FuenteLugarExpedicion = "";
            IdUsuarioAlta = 0;
            IdUsuarioCambio = 0;
            UltimoFolio = 0;
            EfectoDelComprobante = "";
            TipoDocumentoIdea = 0;
            ImpuestosRetenidos = 0;
            ImpuestosTrasladados = 0;
            ClaveTipoComprobanteSAT = "";
            DescripcionTipoComprobanteSAT = "";
            UsaComplementoSPC = 0;
            URLcer = "";
            URLKey = "";
            ClavePrivada = "";
            FormatoRTM = "";
            Baja = 0;
            // Set explicitly to 0, so a fresh instance has no null here, unlike one read from a
            // row.
            IdBinarioConcepto1 = 0;
            IdBinarioConcepto2 = 0;
            IdBinarioConcepto3 = 0;
            BinarioConcepto = 0;
            DescripcionAlterna = "";
            UrlImpresionDirecta = "";
        }

        /// <summary>
        /// PosFijo is appended to every column name before lookup. With PosFijo "2" the series
        /// comes from column "Serie2"; the default empty suffix reads the plain names.
        /// </summary>
        public EConfiguracionCFDs(DataRow dr, string PosFijo = "")
        {
            // `as int?` yields null unless the boxed value is exactly an Int32, so DBNull or a
            // number stored as another type (for example a boxed long 5) ends as 0 through ??
            // rather than throwing.
            IdConfiguracionCFD = Utilerias.ValidaColumna(dr, "IdConfiguracionCFD" + PosFijo) ? (dr["IdConfiguracionCFD" + PosFijo] as int?) ?? 0 : 0;
            Version = Utilerias.ValidaColumna(dr, "Version" + PosFijo) ? dr["Version" + PosFijo].ToString() : "";
            Serie = Utilerias.ValidaColumna(dr, "Serie" + PosFijo) ? dr["Serie" + PosFijo].ToString() : "";
            NoAprobacion = Utilerias.ValidaColumna(dr, "NoAprobacion" + PosFijo) ? (dr["NoAprobacion" + PosFijo] as int?) ?? 0 : 0;
            AnoAprobacion = Utilerias.ValidaColumna(dr, "AnoAprobacion" + PosFijo) ? (dr["AnoAprobacion" + PosFijo] as int?) ?? 0 : 0;
            NoCertificado = Utilerias.ValidaColumna(dr, "NoCertificado" + PosFijo) ? dr["NoCertificado" + PosFijo].ToString() : "";
            IdTipoCFD = Utilerias.ValidaColumna(dr, "IdTipoCFD" + PosFijo) ? (dr["IdTipoCFD" + PosFijo] as int?) ?? 0 : 0;
            IdTipoDocumento = Utilerias.ValidaColumna(dr, "IdTipoDocumento" + PosFijo) ? (dr["IdTipoDocumento" + PosFijo] as int?) ?? 0 : 0;
            NombreEmpresa = Utilerias.ValidaColumna(dr, "NombreEmpresa" + PosFijo) ? dr["NombreEmpresa" + PosFijo].ToString() : "";
            idEmpresa = Utilerias.ValidaColumna(dr, "idEmpresa" + PosFijo) ? (dr["idEmpresa" + PosFijo] as int?) ?? 0 : 0;
            LugarExpedicion = Utilerias.ValidaColumna(dr, "LugarExpedicion" + PosFijo) ? dr["LugarExpedicion" + PosFijo].ToString() : "";
            FuenteLugarExpedicion = Utilerias.ValidaColumna(dr, "FuenteLugarExpedicion" + PosFijo) ? dr["FuenteLugarExpedicion" + PosFijo].ToString() : "";
            IdUsuarioAlta = Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo) ? (dr["IdUsuarioAlta" + PosFijo] as int?) ?? 0 : 0;
            IdUsuarioCambio = Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo) ? (dr["IdUsuarioCambio" + PosFijo] as int?) ?? 0 : 0;
            UltimoFolio = Utilerias.ValidaColumna(dr, "UltimoFolio" + PosFijo) ? (dr["UltimoFolio" + PosFijo] as int?) ?? 0 : 0;
            EfectoDelComprobante = Utilerias.ValidaColumna(dr, "EfectoDelComprobante" + PosFijo) ? dr["EfectoDelComprobante" + PosFijo].ToString() : "";
            TipoDocumentoIdea = Utilerias.ValidaColumna(dr, "TipoDocumentoIdea" + PosFijo) ? (dr["TipoDocumentoIdea" + PosFijo] as int?) ?? 0 : 0;
            ImpuestosRetenidos = Utilerias.ValidaColumna(dr, "ImpuestosRetenidos" + PosFijo) ? (dr["ImpuestosRetenidos" + PosFijo] as int?) ?? 0 : 0;
            ImpuestosTrasladados = Utilerias.ValidaColumna(dr, "ImpuestosTrasladados" + PosFijo) ? (dr["ImpuestosTrasladados" + PosFijo] as int?) ?? 0 : 0;
            ClaveTipoComprobanteSAT = Utilerias.ValidaColumna(dr, "ClaveTipoComprobanteSAT" + PosFijo) ? dr["ClaveTipoComprobanteSAT" + PosFijo].ToString() : "";
            DescripcionTipoComprobanteSAT = Utilerias.ValidaColumna(dr, "DescripcionTipoComprobanteSAT" + PosFijo) ? dr["DescripcionTipoComprobanteSAT" + PosFijo].ToString() : "";
            UsaComplementoSPC = Utilerias.ValidaColumna(dr, "UsaComplementoSPC" + PosFijo) ? (dr["UsaComplementoSPC" + PosFijo] as int?) ?? 0 : 0;
            URLcer = Utilerias.ValidaColumna(dr, "URLcer" + PosFijo) ? dr["URLcer" + PosFijo].ToString() : "";
            URLKey = Utilerias.ValidaColumna(dr, "URLKey" + PosFijo) ? dr["URLKey" + PosFijo].ToString() : "";
            ClavePrivada = Utilerias.ValidaColumna(dr, "ClavePrivada" + PosFijo) ? dr["ClavePrivada" + PosFijo].ToString() : "";
            FormatoRTM = Utilerias.ValidaColumna(dr, "FormatoRTM" + PosFijo) ? dr["FormatoRTM" + PosFijo].ToString() : "";
            Baja = Utilerias.ValidaColumna(dr, "Baja" + PosFijo) ? (dr["Baja" + PosFijo] as int?) ?? 0 : 0;
            // The extra true argument goes to ValidaColumna. When the column is accepted, the
            // value is kept as int? without ??, so DBNull or a non-Int32 value stays null; a
            // rejected column gives 0.
            IdBinarioConcepto1 = Utilerias.ValidaColumna(dr, "IdBinarioConcepto1" + PosFijo, true) ? dr["IdBinarioConcepto1" + PosFijo] as int? : 0;
            IdBinarioConcepto2 = Utilerias.ValidaColumna(dr, "IdBinarioConcepto2" + PosFijo, true) ? dr["IdBinarioConcepto2" + PosFijo] as int? : 0;
            IdBinarioConcepto3 = Utilerias.ValidaColumna(dr, "IdBinarioConcepto3" + PosFijo, true) ? dr["IdBinarioConcepto3" + PosFijo] as int? : 0;
            BinarioConcepto = Utilerias.ValidaColumna(dr, "BinarioConcepto" + PosFijo) ? (dr["BinarioConcepto" + PosFijo] as int?) ?? 0 : 0;
            DescripcionAlterna = Utilerias.ValidaColumna(dr, "DescripcionAlterna" + PosFijo) ? dr["DescripcionAlterna" + PosFijo].ToString() : "";
            TipoCFD = Utilerias.ValidaColumna(dr, "TipoCFD" + PosFijo) ? dr["TipoCFD" + PosFijo].ToString() : "";
            // Defaults to true both when the column is rejected and when its value is not a boxed
            // bool. An unreadable flag therefore counts as test certificates.
            CertificadosDePrueba = Utilerias.ValidaColumna(dr, "CertificadosDePrueba" + PosFijo) ? dr["CertificadosDePrueba" + PosFijo] as bool? ?? true : true;
            // Uses Convert.ToBoolean instead of `as bool?`, so a boxed int 1 becomes true; a
            // rejected column gives false.
            UsaDisenador = Utilerias.ValidaColumna(dr, "UsaDisenador" + PosFijo) && Convert.ToBoolean(dr["UsaDisenador" + PosFijo]);
            // Convert.ToInt32 accepts any convertible numeric type, unlike the `as int?` reads
            // above. The result is cast to int? so that the rejected-column branch can be null.
            IdReporte = Utilerias.ValidaColumna(dr, "IdReporte" + PosFijo) ? Convert.ToInt32(dr["IdReporte" + PosFijo]) as int? : null;
            // The printing counts default to 1 when their column is rejected, so a row without
            // them prints once and reprints once.
            NumeroImpresiones = Utilerias.ValidaColumna(dr, "NumeroImpresiones" + PosFijo) ? Convert.ToInt32(dr["NumeroImpresiones" + PosFijo]) : 1;
            NumeroReImpresiones = Utilerias.ValidaColumna(dr, "NumeroReImpresiones" + PosFijo) ? Convert.ToInt32(dr["NumeroReImpresiones" + PosFijo]) : 1;
            IdReporteDoctoExtra = Utilerias.ValidaColumna(dr, "IdReporteDoctoExtra" + PosFijo) ? Convert.ToInt32(dr["IdReporteDoctoExtra" + PosFijo]) as int? : null;
            NumeroImpresionesDoctoExtra = Utilerias.ValidaColumna(dr, "NumeroImpresionesDoctoExtra" + PosFijo) ? Convert.ToInt32(dr["NumeroImpresionesDoctoExtra" + PosFijo]) : 1;
            NumeroReImpresionesDoctoExtra = Utilerias.ValidaColumna(dr, "NumeroReImpresionesDoctoExtra" + PosFijo) ? Convert.ToInt32(dr["NumeroReImpresionesDoctoExtra" + PosFijo]) : 1;
            // No assignment depends on another, so the order of these reads carries no meaning.
            UrlImpresionDirecta = Utilerias.ValidaColumna(dr, "UrlImpresionDirecta" + PosFijo) ? dr["UrlImpresionDirecta" + PosFijo].ToString() : "";
        }
    }
}

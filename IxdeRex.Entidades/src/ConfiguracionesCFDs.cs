/*
 * Defines the data shapes for one CFD configuration: two field sets with the same members
 * (EConfiguracionCFDsAgregar and EConfiguracionCFDsModificar), a small shape holding only a
 * configuration id and its three IdBinarioConcepto ids, and EWConfiguracionCFDs, which extends
 * EConfiguracionCFDs with a response code and message. The two field sets hold the tax and SPC
 * flags as bool, while EWConfiguracionCFDs holds them as int. EWConfiguracionCFDs has three
 * constructors. One blanks the fields, one blanks them but keeps a given code and message, and one
 * fills them from a DataRow whose column names may carry a suffix. Each DataRow read first calls
 * Utilerias.ValidaColumna and uses a fixed default when that call returns false.
 */
using System;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Flat set of configuration values; after construction every string is "", every int is 0,
    /// every bool is false and every int? is null.
    /// </summary>
    public class EConfiguracionCFDsAgregar
    {
        /// <summary>
        /// Si es 0 agrega
        /// </summary>
        public int idCFD { get; set; }
        public int idEmpresa { get; set; }
        public int IdTipoDocumento { get; set; }
        public int idTipoCFD { get; set; }
        public string version { get; set; }
        public string serie { get; set; }
        public int noAprobacion { get; set; }
        public int anoAprobacion { get; set; }
        public string noCertificado { get; set; }
        public string FuenteLugarExpedicion { get; set; }
        public string LugarExpedicion { get; set; }
        public int UltimoFolio { get; set; }
        public string EfectodelComprobante { get; set; }
        public int documentoTipoIdea { get; set; }
        /// <summary>
        /// Held as bool here; the matching ImpuestosRetenidos, ImpuestosTrasladados and
        /// UsaComplementoSPC of EWConfiguracionCFDs are ints.
        /// </summary>
        public bool impuestosRetenidos { get; set; }
        public bool impuestosTrasladados { get; set; }
        public string claveTipoComprobanteSAT { get; set; }
        public string descripcionTipoComprobanteSAT { get; set; }
        public bool usaComplementoSPC { get; set; }
        public string URLkey { get; set; }
        public string urlCer { get; set; }
        public string ClavePrivada { get; set; }
        public string FormatoRTM { get; set; }
        /// <summary>
        /// Nullable, and not assigned by this constructor, so all three start null.
        /// </summary>
        public int? IdBinarioConcepto1 { get; set; }
        public int? IdBinarioConcepto2 { get; set; }
        public int? IdBinarioConcepto3 { get; set; }
        /// <summary>
        /// Texto alterno a la descripcion de tipo de comprobante
        /// </summary>
        public string TXT { get; set; }
        /// <summary>
        /// Ture si los certificados son de prueba
        /// </summary>
        public bool CertificadosDePrueba { get; set; }
        public bool UsaDisenador { get; set; }
        public int? IdReporte { get; set; }
        public int NumeroImpresiones { get; set; }
        public int NumeroReImpresiones { get; set; }
        public int? IdReporteDoctoExtra { get; set; }
        public int NumeroImpresionesDoctoExtra { get; set; }
        public int NumeroReImpresionesDoctoExtra { get; set; }

        public string UrlImpresionDirecta { get; set; }

        public EConfiguracionCFDsAgregar()
        {
            TXT = "";
            idCFD = 0;
            idEmpresa = 0;
            IdTipoDocumento = 0;
            idTipoCFD = 0;
            anoAprobacion = 0;
            version = "";
            serie = "";
            noAprobacion = 0;
            noCertificado = "";
            FuenteLugarExpedicion = "";
            LugarExpedicion = "";
            UltimoFolio = 0;
            EfectodelComprobante = "";
            documentoTipoIdea = 0;
            impuestosRetenidos = false;
            impuestosTrasladados = false;
            claveTipoComprobanteSAT = "";
            descripcionTipoComprobanteSAT = "";
            usaComplementoSPC = false;
            URLkey = "";
            urlCer = "";
            ClavePrivada = "";
            FormatoRTM = "";
            UrlImpresionDirecta = "";
        }
    }

    /// <summary>
    /// Has the same members as EConfiguracionCFDsAgregar, but its constructor starts the three
    /// IdBinarioConcepto ids at 0 instead of null and never assigns UrlImpresionDirecta, so that
    /// string starts null instead of "".
    /// </summary>
    public class EConfiguracionCFDsModificar
    {
        /// <summary>
        /// Si es 0 agrega
        /// </summary>
        public int idCFD { get; set; }
        public int idEmpresa { get; set; }
        public int IdTipoDocumento { get; set; }
        public int idTipoCFD { get; set; }
        public string version { get; set; }
        public string serie { get; set; }
        public int noAprobacion { get; set; }
        public int anoAprobacion { get; set; }
        public string noCertificado { get; set; }
        public string FuenteLugarExpedicion { get; set; }
        public string LugarExpedicion { get; set; }
        public int UltimoFolio { get; set; }
        public string EfectodelComprobante { get; set; }
        public int documentoTipoIdea { get; set; }
        public bool impuestosRetenidos { get; set; }
        public bool impuestosTrasladados { get; set; }
        public string claveTipoComprobanteSAT { get; set; }
        public string descripcionTipoComprobanteSAT { get; set; }
        public bool usaComplementoSPC { get; set; }
        public string URLkey { get; set; }
        public string urlCer { get; set; }
        public string ClavePrivada { get; set; }
        public string FormatoRTM { get; set; }
        public int? IdBinarioConcepto1 { get; set; }
        public int? IdBinarioConcepto2 { get; set; }
        public int? IdBinarioConcepto3 { get; set; }
        /// <summary>
        /// Texto alterno a la descripcion de tipo de comprobante
        /// </summary>
        public string TXT { get; set; }
        /// <summary>
        /// True si los certificados son de prueba
        /// </summary>
        public bool CertificadosDePrueba { get; set; }
        public bool UsaDisenador { get; set; }
        public int? IdReporte { get; set; }
        public int NumeroImpresiones { get; set; }
        public int NumeroReImpresiones { get; set; }
        public int? IdReporteDoctoExtra { get; set; }
        public int NumeroImpresionesDoctoExtra { get; set; }
        public int NumeroReImpresionesDoctoExtra { get; set; }
        public string UrlImpresionDirecta { get; set; }

        public EConfiguracionCFDsModificar()
        {
            TXT = "";
            idCFD = 0;
            idEmpresa = 0;
            IdTipoDocumento = 0;
            idTipoCFD = 0;
            anoAprobacion = 0;
            version = "";
            serie = "";
            noAprobacion = 0;
            noCertificado = "";
            FuenteLugarExpedicion = "";
            LugarExpedicion = "";
            UltimoFolio = 0;
            EfectodelComprobante = "";
            documentoTipoIdea = 0;
            impuestosRetenidos = false;
            impuestosTrasladados = false;
            claveTipoComprobanteSAT = "";
            descripcionTipoComprobanteSAT = "";
            usaComplementoSPC = false;
            URLkey = "";
            urlCer = "";
            ClavePrivada = "";
            FormatoRTM = "";
            IdBinarioConcepto1 = 0;
            IdBinarioConcepto2 = 0;
            IdBinarioConcepto3 = 0;
        }
    }

    /// <summary>
    /// Carries only a configuration id and the three concept ids, all as non-nullable ints.
    /// </summary>
    public class ActualizarBinariosConfiguracionCFD
    {
        public int idConfiguracionCFD { get; set; }
        public int IdBinarioConcepto1 { get; set; }
        public int IdBinarioConcepto2 { get; set; }
        public int IdBinarioConcepto3 { get; set; }

        public ActualizarBinariosConfiguracionCFD()
        {
            // All four start at 0; with no int? members, an unset id and an id of 0 cannot be told
            // apart here.
            idConfiguracionCFD = 0;
            IdBinarioConcepto1 = 0;
            IdBinarioConcepto2 = 0;
            IdBinarioConcepto3 = 0;
        }
    }

    /// <summary>
    /// Adds IdRespuesta and MensajeRespuesta on top of the configuration fields inherited from
    /// EConfiguracionCFDs.
    /// </summary>
    public class EWConfiguracionCFDs : EConfiguracionCFDs
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        /// <summary>
        /// Sets each inherited field it names to 0 or ""; CertificadosDePrueba, UsaDisenador,
        /// IdReporte, IdReporteDoctoExtra and the four print counts are not assigned here and keep
        /// whatever EConfiguracionCFDs gives them.
        /// </summary>
        public EWConfiguracionCFDs()
        {
            IdRespuesta = 0;
            MensajeRespuesta = "";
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
            // Ints here, whereas the two input shapes above hold these flags as bool.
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
            IdBinarioConcepto1 = 0;
            IdBinarioConcepto2 = 0;
            IdBinarioConcepto3 = 0;
            BinarioConcepto = 0;
            DescripcionAlterna = "";
            UrlImpresionDirecta = "";
        }

        /// <summary>
        /// Builds an otherwise blank configuration that carries only the given response code and
        /// message; the field blanking matches the parameterless constructor.
        /// </summary>
        public EWConfiguracionCFDs(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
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
            IdBinarioConcepto1 = 0;
            IdBinarioConcepto2 = 0;
            IdBinarioConcepto3 = 0;
            BinarioConcepto = 0;
            DescripcionAlterna = "";
            UrlImpresionDirecta = "";
        }

        /// <summary>
        /// Reads each field from the column named by the member name plus PosFijo, e.g. with
        /// PosFijo "_2" Serie comes from column "Serie_2", and with the default "" the plain names
        /// are used. Whenever Utilerias.ValidaColumna returns false for a column, the field takes a
        /// fixed default instead of being read.
        /// </summary>
        public EWConfiguracionCFDs(System.Data.DataRow dr, string PosFijo = "")
        {
            // A row never supplies a response, so the code and message always start at 0 and "".
            IdRespuesta = 0;
            MensajeRespuesta = "";
            // Integer reads use 'as int?', so a value that is not a boxed Int32, such as DBNull or
            // a long or decimal from a wider column, becomes 0 instead of throwing.
            IdConfiguracionCFD = !Utilerias.ValidaColumna(dr, "IdConfiguracionCFD" + PosFijo) ? 0 : (dr["IdConfiguracionCFD" + PosFijo] as int? ?? 0);
            // String reads go through ToString(), so a DBNull value that reaches here becomes "".
            Version = !Utilerias.ValidaColumna(dr, "Version" + PosFijo) ? "" : dr["Version" + PosFijo].ToString();
            Serie = !Utilerias.ValidaColumna(dr, "Serie" + PosFijo) ? "" : dr["Serie" + PosFijo].ToString();
            NoAprobacion = !Utilerias.ValidaColumna(dr, "NoAprobacion" + PosFijo) ? 0 : (dr["NoAprobacion" + PosFijo] as int? ?? 0);
            AnoAprobacion = !Utilerias.ValidaColumna(dr, "AnoAprobacion" + PosFijo) ? 0 : (dr["AnoAprobacion" + PosFijo] as int? ?? 0);
            NoCertificado = !Utilerias.ValidaColumna(dr, "NoCertificado" + PosFijo) ? "" : dr["NoCertificado" + PosFijo].ToString();
            IdTipoCFD = !Utilerias.ValidaColumna(dr, "IdTipoCFD" + PosFijo) ? 0 : (dr["IdTipoCFD" + PosFijo] as int? ?? 0);
            IdTipoDocumento = !Utilerias.ValidaColumna(dr, "IdTipoDocumento" + PosFijo) ? 0 : (dr["IdTipoDocumento" + PosFijo] as int? ?? 0);
            NombreEmpresa = !Utilerias.ValidaColumna(dr, "NombreEmpresa" + PosFijo) ? "" : dr["NombreEmpresa" + PosFijo].ToString();
            idEmpresa = !Utilerias.ValidaColumna(dr, "idEmpresa" + PosFijo) ? 0 : (dr["idEmpresa" + PosFijo] as int? ?? 0);
            LugarExpedicion = !Utilerias.ValidaColumna(dr, "LugarExpedicion" + PosFijo) ? "" : dr["LugarExpedicion" + PosFijo].ToString();
            FuenteLugarExpedicion = !Utilerias.ValidaColumna(dr, "FuenteLugarExpedicion" + PosFijo) ? "" : dr["FuenteLugarExpedicion" + PosFijo].ToString();
            IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo) ? 0 : (dr["IdUsuarioAlta" + PosFijo] as int? ?? 0);
            IdUsuarioCambio = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo) ? 0 : (dr["IdUsuarioCambio" + PosFijo] as int? ?? 0);
            UltimoFolio = !Utilerias.ValidaColumna(dr, "UltimoFolio" + PosFijo) ? 0 : (dr["UltimoFolio" + PosFijo] as int? ?? 0);
            EfectoDelComprobante = !Utilerias.ValidaColumna(dr, "EfectoDelComprobante" + PosFijo) ? "" : dr["EfectoDelComprobante" + PosFijo].ToString();
            TipoDocumentoIdea = !Utilerias.ValidaColumna(dr, "TipoDocumentoIdea" + PosFijo) ? 0 : (dr["TipoDocumentoIdea" + PosFijo] as int? ?? 0);
            ImpuestosRetenidos = !Utilerias.ValidaColumna(dr, "ImpuestosRetenidos" + PosFijo) ? 0 : (dr["ImpuestosRetenidos" + PosFijo] as int? ?? 0);
            ImpuestosTrasladados = !Utilerias.ValidaColumna(dr, "ImpuestosTrasladados" + PosFijo) ? 0 : (dr["ImpuestosTrasladados" + PosFijo] as int? ?? 0);
            ClaveTipoComprobanteSAT = !Utilerias.ValidaColumna(dr, "ClaveTipoComprobanteSAT" + PosFijo) ? "" : dr["ClaveTipoComprobanteSAT" + PosFijo].ToString();
            DescripcionTipoComprobanteSAT = !Utilerias.ValidaColumna(dr, "DescripcionTipoComprobanteSAT" + PosFijo) ? "" : dr["DescripcionTipoComprobanteSAT" + PosFijo].ToString();
            UsaComplementoSPC = !Utilerias.ValidaColumna(dr, "UsaComplementoSPC" + PosFijo) ? 0 : (dr["UsaComplementoSPC" + PosFijo] as int? ?? 0);
            URLcer = !Utilerias.ValidaColumna(dr, "URLcer" + PosFijo) ? "" : dr["URLcer" + PosFijo].ToString();
            URLKey = !Utilerias.ValidaColumna(dr, "URLKey" + PosFijo) ? "" : dr["URLKey" + PosFijo].ToString();
            ClavePrivada = !Utilerias.ValidaColumna(dr, "ClavePrivada" + PosFijo) ? "" : dr["ClavePrivada" + PosFijo].ToString();
            FormatoRTM = !Utilerias.ValidaColumna(dr, "FormatoRTM" + PosFijo) ? "" : dr["FormatoRTM" + PosFijo].ToString();
            Baja = !Utilerias.ValidaColumna(dr, "Baja" + PosFijo) ? 0 : (dr["Baja" + PosFijo] as int? ?? 0);
            // These three pass true as a third argument to ValidaColumna and have no ?? 0
            // fallback. A failed check gives 0, but a passed check with a DBNull or non-Int32
            // value gives null.
            IdBinarioConcepto1 = !Utilerias.ValidaColumna(dr, "IdBinarioConcepto1" + PosFijo, true) ? 0 : dr["IdBinarioConcepto1" + PosFijo] as int?;
            IdBinarioConcepto2 = !Utilerias.ValidaColumna(dr, "IdBinarioConcepto2" + PosFijo, true) ? 0 : dr["IdBinarioConcepto2" + PosFijo] as int?;
            IdBinarioConcepto3 = !Utilerias.ValidaColumna(dr, "IdBinarioConcepto3" + PosFijo, true) ? 0 : dr["IdBinarioConcepto3" + PosFijo] as int?;
            // Unlike the three ids above, this one falls back to 0 when the value is not an Int32.
            BinarioConcepto = !Utilerias.ValidaColumna(dr, "BinarioConcepto" + PosFijo) ? 0 : (dr["BinarioConcepto" + PosFijo] as int? ?? 0);
            DescripcionAlterna = !Utilerias.ValidaColumna(dr, "DescripcionAlterna" + PosFijo) ? "" : dr["DescripcionAlterna" + PosFijo].ToString();
            TipoCFD = !Utilerias.ValidaColumna(dr, "TipoCFD" + PosFijo) ? "" : dr["TipoCFD" + PosFijo].ToString();
            // Defaults to true. The result is true if ValidaColumna (called with false) returns
            // false, or if the value is not a boxed bool, DBNull included. Only a column that
            // passes and holds false gives false; a missing column gives true, and a stored false
            // gives false.
            CertificadosDePrueba = !Utilerias.ValidaColumna(dr, "CertificadosDePrueba" + PosFijo, false) || (dr["CertificadosDePrueba" + PosFijo] as bool? ?? true);
            // The reads from here on use Convert instead of 'as', so a value that passes
            // ValidaColumna but cannot convert throws instead of falling back. Convert.ToBoolean
            // also accepts numbers and treats any nonzero value as true.
            UsaDisenador = Utilerias.ValidaColumna(dr, "UsaDisenador" + PosFijo) && System.Convert.ToBoolean(dr["UsaDisenador" + PosFijo]);
            // A failed check gives null rather than 0, so a missing report id stays distinct from
            // id 0.
            IdReporte = Utilerias.ValidaColumna(dr, "IdReporte" + PosFijo) ? (int?)System.Convert.ToInt32(dr["IdReporte" + PosFijo]) : null;
            // Print and reprint counts default to 1, not 0, when the check fails, here and for the
            // extra document below.
            NumeroImpresiones = !Utilerias.ValidaColumna(dr, "NumeroImpresiones" + PosFijo) ? 1 : System.Convert.ToInt32(dr["NumeroImpresiones" + PosFijo]);
            NumeroReImpresiones = !Utilerias.ValidaColumna(dr, "NumeroReImpresiones" + PosFijo) ? 1 : System.Convert.ToInt32(dr["NumeroReImpresiones" + PosFijo]);
            IdReporteDoctoExtra = Utilerias.ValidaColumna(dr, "IdReporteDoctoExtra" + PosFijo) ? (int?)System.Convert.ToInt32(dr["IdReporteDoctoExtra" + PosFijo]) : null;
            NumeroImpresionesDoctoExtra = !Utilerias.ValidaColumna(dr, "NumeroImpresionesDoctoExtra" + PosFijo) ? 1 : System.Convert.ToInt32(dr["NumeroImpresionesDoctoExtra" + PosFijo]);
            NumeroReImpresionesDoctoExtra = !Utilerias.ValidaColumna(dr, "NumeroReImpresionesDoctoExtra" + PosFijo) ? 1 : System.Convert.ToInt32(dr["NumeroReImpresionesDoctoExtra" + PosFijo]);
            UrlImpresionDirecta = !Utilerias.ValidaColumna(dr, "UrlImpresionDirecta" + PosFijo) ? "" : dr["UrlImpresionDirecta" + PosFijo].ToString();
        }
    }
}

/*
 * Holds the stamping state of one document: its texts, XML, flags for sealing, stamping, PDF, mail
 * and cancellation, and their timestamps. The DataRow constructor adds the optional PosFijo suffix
 * to every column name, so the same row can hold several such records. Absent or DBNull columns
 * become false, null, 0 or "". ErroresServicio parses Mensaje as JSON again on every read.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EBitacoraTimbrado
    {
        public int IdBitacoraTimbrado { get; set; }
        public int IdLicencia { get; set; }
        public string NickName { get; set; }
        public string VersionAplicacionWeb { get; set; }
        public int IdEmpresa { get; set; }
        public string Txt { get; set; }
        public string NombreXML { get; set; }
        public string RutaFormatoRTM { get; set; }
        public bool EsDocumentoTimbrado { get; set; }
        public bool Sellado { get; set; }
        public bool Timbrado { get; set; }
        /// <summary>
        /// The nullable timestamps keep "never happened" (null) apart from a real date; the row
        /// constructor maps DBNull to null.
        /// </summary>
        public DateTime? FechaHoraTimbrado { get; set; }
        public bool PDFGenerado { get; set; }
        public int IdDocumento { get; set; }
        public ETipoDocumentoPOS TipoDocumento { get; set; }
        public string TokenIdentidades { get; set; }
        public string TextoXml { get; set; }
        public bool XmlTimbrado { get; set; }
        public string TextoXmlTimbrado { get; set; }
        public string TextoAddenda { get; set; }
        public string Mensaje { get; set; }
        public bool CorreoEnviado { get; set; }
        public bool EnvioCorreoSolicitado { get; set; }
        public bool CancelacionSolicitada { get; set; }
        public DateTime? FechaHoraCancelacionSolicitada { get; set; }
        public bool Cancelado { get; set; }
        public DateTime? FechaHoraCancelado { get; set; }
        public DateTime? FechaHoraConsultaEstatus { get; set; }
        public string UUID { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        public DateTime? FechaHoraPDFGenerado { get; set; }

        /// <summary>
        /// ImporteTotal and the CFDi fields below it, like IsBindXML, are not read by the row
        /// constructor. They keep their defaults until assigned.
        /// </summary>
        public decimal ImporteTotal { get; set; }
        public string RFCReceptor { get; set; }
        public string RFCEmisor { get; set; }
        public string ClaveRegimenFiscalEmisor { get; set; }
        public string LugarExpedicion { get; set; }
        public DateTime FechaHoraGeneracionCFDi { get; set; }
        public string VersionCFDi { get; set; }
        public string SelloCFD { get; set; }
        public string Certificado { get; set; }

        public bool IsBindXML { get; set; }
        public int IdEstadoProcesado { get; set; }

        /// <summary>
        /// Blank text or the literal "Éxito" gives an empty collection. Otherwise line breaks are
        /// stripped and dates adjusted before parsing. A parse exception is swallowed and the empty
        /// instance created beforehand is returned instead.
        /// </summary>
        public ErroresServicio ErroresServicio
        {
            get
            {
                if (this.Mensaje != "Éxito" && !string.IsNullOrWhiteSpace(this.Mensaje))
                {
                    ErroresServicio Errores = new ErroresServicio();
                    try
                    {
                        Errores = Newtonsoft.Json.JsonConvert.DeserializeObject<ErroresServicio>(Utilerias.EFixBadDateTimeFormatFromDelphi(this.Mensaje.Replace(Environment.NewLine, "")));
                    }
                    catch (Exception)
                    {
                    }

                    return Errores;
                }
                else
                    return new ErroresServicio();
            }
        }

        /// <summary>
        /// Only the listed text fields become ""; NickName, UUID, Serie, Folio, the RFCs and the
        /// other strings stay null.
        /// </summary>
        public EBitacoraTimbrado()
        {
            Txt = "";
            NombreXML = "";
            RutaFormatoRTM = "";
            TokenIdentidades = "";
            TextoXml = "";
            TextoXmlTimbrado = "";
            TextoAddenda = "";
            Mensaje = "";
            SelloCFD = "";
            IsBindXML = false;
        }

        /// <summary>
        /// PosFijo is appended to every column name. With PosFijo "2" the id comes from
        /// "IdBitacoraTimbrado2", and with the default "" the plain names are used.
        /// </summary>
        public EBitacoraTimbrado(DataRow dr, string PosFijo = "")
        {
            IdBitacoraTimbrado = Utilerias.ValidaColumna(dr, "IdBitacoraTimbrado" + PosFijo) ? dr["IdBitacoraTimbrado" + PosFijo] as int? ?? 0 : 0;
            IdLicencia = Utilerias.ValidaColumna(dr, "IdLicencia" + PosFijo) ? dr["IdLicencia" + PosFijo] as int? ?? 0 : 0;
            IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa" + PosFijo) ? dr["IdEmpresa" + PosFijo] as int? ?? 0 : 0;
            Txt = (Utilerias.ValidaColumna(dr, "Txt" + PosFijo) ? dr["Txt" + PosFijo].ToString() : "");
            NombreXML = (Utilerias.ValidaColumna(dr, "NombreXML" + PosFijo) ? dr["NombreXML" + PosFijo].ToString() : "");
            RutaFormatoRTM = (Utilerias.ValidaColumna(dr, "RutaFormatoRTM" + PosFijo) ? dr["RutaFormatoRTM" + PosFijo].ToString() : "");
            // The && short-circuits, so a missing column is never indexed. DBNull or a non-bool
            // value gives false.
            EsDocumentoTimbrado = Utilerias.ValidaColumna(dr, "EsDocumentoTimbrado" + PosFijo) && (dr["EsDocumentoTimbrado" + PosFijo] as bool? ?? false);
            Sellado = Utilerias.ValidaColumna(dr, "Sellado" + PosFijo) && (dr["Sellado" + PosFijo] as bool? ?? false);
            Timbrado = Utilerias.ValidaColumna(dr, "Timbrado" + PosFijo) && (dr["Timbrado" + PosFijo] as bool? ?? false);

            // DBNull or a non-DateTime value gives null, the same as a missing column.
            FechaHoraTimbrado = Utilerias.ValidaColumna(dr, "FechaHoraTimbrado" + PosFijo) ? dr["FechaHoraTimbrado" + PosFijo] as DateTime? : null;
            PDFGenerado = Utilerias.ValidaColumna(dr, "PDFGenerado" + PosFijo) && (dr["PDFGenerado" + PosFijo] as bool? ?? false);

            IdDocumento = Utilerias.ValidaColumna(dr, "IdDocumento" + PosFijo) ? dr["IdDocumento" + PosFijo] as int? ?? 0 : 0;
            // Convert.ToInt16 throws on DBNull, so this column must not be null when present; a
            // missing column defaults to Venta.
            TipoDocumento = Utilerias.ValidaColumna(dr, "IdTipoDocumento" + PosFijo) ? (ETipoDocumentoPOS)Convert.ToInt16(dr["IdTipoDocumento" + PosFijo]) : ETipoDocumentoPOS.Venta;
            // The token is read from the column "Token" (plus suffix), not from a column named
            // after the property.
            TokenIdentidades = (Utilerias.ValidaColumna(dr, "Token" + PosFijo) ? dr["Token" + PosFijo].ToString() : "");

            TextoXml = (Utilerias.ValidaColumna(dr, "TextoXml" + PosFijo) ? dr["TextoXml" + PosFijo].ToString() : "");

            XmlTimbrado = Utilerias.ValidaColumna(dr, "XmlTimbrado" + PosFijo) && (dr["XmlTimbrado" + PosFijo] as bool? ?? false);

            TextoXmlTimbrado = (Utilerias.ValidaColumna(dr, "TextoXmlTimbrado" + PosFijo) ? dr["TextoXmlTimbrado" + PosFijo].ToString() : "");
            TextoAddenda = (Utilerias.ValidaColumna(dr, "TextoAddenda" + PosFijo) ? dr["TextoAddenda" + PosFijo].ToString() : "");

            // Kept as raw text; the ErroresServicio property interprets it when it is read.
            Mensaje = Utilerias.ValidaColumna(dr, "Mensaje" + PosFijo) ? dr["Mensaje" + PosFijo].ToString() : "";

            CorreoEnviado = Utilerias.ValidaColumna(dr, "CorreoEnviado" + PosFijo) && (dr["CorreoEnviado" + PosFijo] as bool? ?? false);
            EnvioCorreoSolicitado = Utilerias.ValidaColumna(dr, "EnvioCorreoSolicitado" + PosFijo) && (dr["EnvioCorreoSolicitado" + PosFijo] as bool? ?? false);

            CancelacionSolicitada = Utilerias.ValidaColumna(dr, "CancelacionSolicitada" + PosFijo) && (dr["CancelacionSolicitada" + PosFijo] as bool? ?? false);
            FechaHoraCancelacionSolicitada = Utilerias.ValidaColumna(dr, "FechaHoraCancelacionSolicitada" + PosFijo) ? dr["FechaHoraCancelacionSolicitada" + PosFijo] as DateTime? : null;
            Cancelado = Utilerias.ValidaColumna(dr, "Cancelado" + PosFijo) && (dr["Cancelado" + PosFijo] as bool? ?? false);
            FechaHoraCancelado = Utilerias.ValidaColumna(dr, "FechaHoraCancelado" + PosFijo) ? dr["FechaHoraCancelado" + PosFijo] as DateTime? : null;
            FechaHoraConsultaEstatus = Utilerias.ValidaColumna(dr, "FechaHoraConsultaEstatus" + PosFijo) ? dr["FechaHoraConsultaEstatus" + PosFijo] as DateTime? : null;
            Serie = Utilerias.ValidaColumna(dr, "Serie" + PosFijo) ? dr["Serie" + PosFijo].ToString() : "";
            Folio = Utilerias.ValidaColumna(dr, "Folio" + PosFijo) ? dr["Folio" + PosFijo].ToString() : "";
            UUID = Utilerias.ValidaColumna(dr, "UUID" + PosFijo) ? dr["UUID" + PosFijo].ToString() : "";
            FechaHoraPDFGenerado = Utilerias.ValidaColumna(dr, "FechaHoraPDFGenerado" + PosFijo) ? dr["FechaHoraPDFGenerado" + PosFijo] as DateTime? : null;
            NickName = Utilerias.ValidaColumna(dr, "NickName" + PosFijo) ? dr["NickName" + PosFijo].ToString() : "";
            VersionAplicacionWeb = Utilerias.ValidaColumna(dr, "VersionAplicacionWeb" + PosFijo) ? dr["VersionAplicacionWeb" + PosFijo].ToString() : "";
            IdEstadoProcesado = Utilerias.ValidaColumna(dr, "IdEstadoProcesado" + PosFijo) ? dr["IdEstadoProcesado" + PosFijo] as int? ?? 0 : 0;
        }
    }
}

/*
 * Holds one record of a stamping log. For each step (sealing, stamping, UUID assignment, XML and
 * PDF generation, mail and cancellation) it keeps a flag and a nullable timestamp, along with the
 * XML texts involved and each step's duration as both a display string and a millisecond count.
 * Instances are built either empty, with most text fields set to "", or from a DataRow whose
 * column names may carry a suffix. In that case each property is read on its own, with a per-type
 * fallback. The ErroresServicio property parses Mensaje as JSON on every read, so it always
 * reflects the current Mensaje.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Marked serializable so instances can be passed through .NET runtime serialization along with
    /// the rest of the entity graph.
    /// </summary>
    [Serializable]
    public class EReporteBitacoraTimbrado
    {
        public int IdBitacoraTimbrado { get; set; }
        public int IdLicencia { get; set; }
        public string Nickname { get; set; }
        public int IdEmpresa { get; set; }
        public string Txt { get; set; }
        public string NombreXML { get; set; }
        public string RutaFormatoRTM { get; set; }
        public bool EsDocumentoTimbrado { get; set; }
        public bool Sellado { get; set; }
        /// <summary>
        /// Nullable timestamps stay null when the step has no recorded time. From a DataRow they
        /// are also null when the column holds DBNull or a value that is not a DateTime, because
        /// the "as DateTime?" cast yields null.
        /// </summary>
        public DateTime? FechaHoraSellado { get; set; }
        public bool Timbrado { get; set; }
        public DateTime? FechaHoraTimbrado { get; set; }
        public bool PDFGenerado { get; set; }
        public DateTime? FechaHoraPDFGenerado { get; set; }
        public int IdUsuarioAlta { get; set; }
        /// <summary>
        /// Unlike the step timestamps, the creation and change times are not nullable, so the
        /// DataRow constructor falls back to DateTime.MinValue instead of null.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public int IdDocumento { get; set; }
        /// <summary>
        /// Filled from the column named IdTipoDocumento, not TipoDocumento, and defaults to enum
        /// value 1 when that column fails the check.
        /// </summary>
        public ETipoDocumentoPOS TipoDocumento { get; set; }
        /// <summary>
        /// Read from the column named Token, not TokenIdentidades, so the property name and the
        /// column name differ.
        /// </summary>
        public string TokenIdentidades { get; set; }
        public bool UUIDAsignado { get; set; }
        public DateTime? FechaHoraUUIDAsignado { get; set; }
        public bool XmlGenerado { get; set; }
        public DateTime? FechaHoraXmlGenerado { get; set; }
        public string TextoXml { get; set; }
        public bool XmlTimbrado { get; set; }
        public DateTime? FechaHoraXmlTimbrado { get; set; }
        public string TextoXmlTimbrado { get; set; }
        public string TextoAddenda { get; set; }
        public string Mensaje { get; set; }
        /// <summary>
        /// Asymmetric fallback: a column that fails the check gives 0, while a column that passes
        /// but holds DBNull or a non-int value gives null.
        /// </summary>
        public int? IdBinarioPDF { get; set; }
        public bool CorreoEnviado { get; set; }
        public DateTime? FechaHoraCorreoEnviado { get; set; }
        public bool EnvioCorreoSolicitado { get; set; }
        public DateTime? FechaHoraEnvioCorreoSolicitado { get; set; }
        public bool CancelacionSolicitada { get; set; }
        public DateTime? FechaHoraCancelacionSolicitada { get; set; }
        public bool Cancelado { get; set; }
        public DateTime? FechaHoraCancelado { get; set; }
        public DateTime? FechaHoraConsultaEstatus { get; set; }
        public string TextoXMLSolicitudCancelacion { get; set; }
        public string TextoXMLAcuseCancelacion { get; set; }
        public string UUID { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        /// <summary>
        /// Each duration comes as a pair: a free-form string and a long millisecond count. The two
        /// are read from separate columns and are never cross-checked, so they can disagree.
        /// </summary>
        public string DuracionXML { get; set; }
        public long DuracionXMLms { get; set; }
        public string DuracionSellado { get; set; }
        public long DuracionSelladoms { get; set; }
        public string DuracionTimbrado { get; set; }
        public long DuracionTimbradoms { get; set; }
        public string DuracionXMLTimbrado { get; set; }
        public long DuracionXMLTimbradoms { get; set; }
        public string DuracionPDF { get; set; }
        public long DuracionPDFms { get; set; }
        public string DuracionTotalPDF { get; set; }
        public long DuracionTotalPDFms { get; set; }
        public string DuracionUUID { get; set; }
        public long DuracionUUIDms { get; set; }
        public string DuracionCorreo { get; set; }
        public long DuracionCorreoms { get; set; }
        public string DuracionCancelacion { get; set; }
        public long DuracionCancelacionms { get; set; }

        /// <summary>
        /// Built fresh on every get, so changes made to the returned object are not kept. When
        /// Mensaje is "Éxito", null, empty or whitespace, an empty ErroresServicio is returned
        /// without any parsing.
        /// </summary>
        public ErroresServicio ErroresServicio
        {
            get
            {
                if (this.Mensaje != "Éxito" && !string.IsNullOrWhiteSpace(this.Mensaje))
                {
                    // This empty instance is what the getter returns if deserialization throws, so
                    // malformed JSON in Mensaje reads as "no errors" rather than raising.
                    ErroresServicio ErroresServicio = new ErroresServicio();
                    try
                    {
                        // Only Environment.NewLine sequences are removed, so on Windows a lone
                        // "\n" survives. The text then goes through
                        // EFixBadDateTimeFormatFromDelphi before Json.NET parses it. A Mensaje of
                        // the literal JSON null makes DeserializeObject return null, so the
                        // property can yield null in that case.
                        ErroresServicio = Newtonsoft.Json.JsonConvert.DeserializeObject<ErroresServicio>(this.Mensaje.Replace(Environment.NewLine, "").EFixBadDateTimeFormatFromDelphi());
                    }
                    catch (Exception)
                    {
                    }
                    return ErroresServicio;
                }
                else
                    return new ErroresServicio();
            }
        }

        /// <summary>
        /// Sets most string properties to "" so callers can use them without null checks. Nickname,
        /// UUID, Serie, Folio, TextoXMLSolicitudCancelacion and TextoXMLAcuseCancelacion are not
        /// set here and start as null.
        /// </summary>
        public EReporteBitacoraTimbrado()
        {
            this.Txt = "";
            this.NombreXML = "";
            this.RutaFormatoRTM = "";
            this.TokenIdentidades = "";
            this.TextoXml = "";
            this.TextoXmlTimbrado = "";
            this.TextoAddenda = "";
            this.Mensaje = "";
            this.DuracionXML = "";
            this.DuracionSellado = "";
            this.DuracionTimbrado = "";
            this.DuracionXMLTimbrado = "";
            this.DuracionPDF = "";
            this.DuracionTotalPDF = "";
            this.DuracionUUID = "";
            this.DuracionCorreo = "";
            this.DuracionCancelacion = "";
        }

        /// <summary>
        /// PosFijo is appended to every column name. With PosFijo "_2", for example, IdLicencia is
        /// read from column "IdLicencia_2". Every property goes through Utilerias.ValidaColumna
        /// first, and its fallback value is used whenever that check returns false.
        /// </summary>
        public EReporteBitacoraTimbrado(DataRow dr, string PosFijo = "")
        {
            // The "as int?" cast only matches a boxed int. A column returning long or short, for
            // example a bigint holding 5, yields null and then 0 rather than 5.
            this.IdBitacoraTimbrado = (!Utilerias.ValidaColumna(dr, $"IdBitacoraTimbrado{PosFijo}") ? 0 : (dr[$"IdBitacoraTimbrado{PosFijo}"] as int?).GetValueOrDefault());
            this.IdLicencia = (!Utilerias.ValidaColumna(dr, $"IdLicencia{PosFijo}") ? 0 : (dr[$"IdLicencia{PosFijo}"] as int?).GetValueOrDefault());
            // Strings use ToString on the cell, and DBNull.Value.ToString() gives "", so a null
            // database value ends up as "" here too.
            this.Nickname = (!Utilerias.ValidaColumna(dr, $"Nickname{PosFijo}") ? "" : dr[$"Nickname{PosFijo}"].ToString());
            this.IdEmpresa = (!Utilerias.ValidaColumna(dr, $"IdEmpresa{PosFijo}") ? 0 : (dr[$"IdEmpresa{PosFijo}"] as int?).GetValueOrDefault());
            this.Txt = (!Utilerias.ValidaColumna(dr, $"Txt{PosFijo}") ? "" : dr[$"Txt{PosFijo}"].ToString());
            this.NombreXML = (!Utilerias.ValidaColumna(dr, $"NombreXML{PosFijo}") ? "" : dr[$"NombreXML{PosFijo}"].ToString());
            this.RutaFormatoRTM = (!Utilerias.ValidaColumna(dr, $"RutaFormatoRTM{PosFijo}") ? "" : dr[$"RutaFormatoRTM{PosFijo}"].ToString());
            // The && short-circuits, so the row indexer is only touched when the check passes. A
            // value that is not a boxed bool, such as an int 1, reads as false.
            this.EsDocumentoTimbrado = (Utilerias.ValidaColumna(dr, $"EsDocumentoTimbrado{PosFijo}") && (dr[$"EsDocumentoTimbrado{PosFijo}"] as bool?).GetValueOrDefault());
            this.Sellado = (Utilerias.ValidaColumna(dr, $"Sellado{PosFijo}") && (dr[$"Sellado{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraSellado = (Utilerias.ValidaColumna(dr, $"FechaHoraSellado{PosFijo}") ? dr[$"FechaHoraSellado{PosFijo}"] as DateTime? : default(DateTime?));
            this.Timbrado = (Utilerias.ValidaColumna(dr, $"Timbrado{PosFijo}") && (dr[$"Timbrado{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraTimbrado = (Utilerias.ValidaColumna(dr, $"FechaHoraTimbrado{PosFijo}") ? dr[$"FechaHoraTimbrado{PosFijo}"] as DateTime? : default(DateTime?));
            this.PDFGenerado = (Utilerias.ValidaColumna(dr, $"PDFGenerado{PosFijo}") && (dr[$"PDFGenerado{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraPDFGenerado = (Utilerias.ValidaColumna(dr, $"FechaHoraPDFGenerado{PosFijo}") ? dr[$"FechaHoraPDFGenerado{PosFijo}"] as DateTime? : default(DateTime?));
            this.IdUsuarioAlta = (!Utilerias.ValidaColumna(dr, $"IdUsuarioAlta{PosFijo}") ? 0 : (dr[$"IdUsuarioAlta{PosFijo}"] as int?).GetValueOrDefault());
            // The ?: operator binds looser than ??, so this reads as check ? (value ?? MinValue) :
            // MinValue. Both DBNull and a missing column therefore give DateTime.MinValue.
            this.FechaHoraAlta = (Utilerias.ValidaColumna(dr, $"FechaHoraAlta{PosFijo}") ? dr[$"FechaHoraAlta{PosFijo}"] as DateTime? ?? DateTime.MinValue : DateTime.MinValue);
            this.IdUsuarioCambio = (!Utilerias.ValidaColumna(dr, $"IdUsuarioCambio{PosFijo}") ? 0 : (dr[$"IdUsuarioCambio{PosFijo}"] as int?).GetValueOrDefault());
            this.FechaHoraCambio = (Utilerias.ValidaColumna(dr, $"FechaHoraCambio{PosFijo}") ? dr[$"FechaHoraCambio{PosFijo}"] as DateTime? ?? DateTime.MinValue : DateTime.MinValue);
            this.IdDocumento = (!Utilerias.ValidaColumna(dr, $"IdDocumento{PosFijo}") ? 0 : (dr[$"IdDocumento{PosFijo}"] as int?).GetValueOrDefault());
            // Convert.ToInt16 accepts any IConvertible number, unlike the "as" casts elsewhere. A
            // cell of DBNull or a value outside the Int16 range makes this line throw, and the
            // whole constructor fails with it.
            this.TipoDocumento = (ETipoDocumentoPOS)(Utilerias.ValidaColumna(dr, $"IdTipoDocumento{PosFijo}") ? Convert.ToInt16(dr[$"IdTipoDocumento{PosFijo}"]) : 1);
            this.TokenIdentidades = (!Utilerias.ValidaColumna(dr, $"Token{PosFijo}") ? "" : dr[$"Token{PosFijo}"].ToString());
            this.UUIDAsignado = (Utilerias.ValidaColumna(dr, $"UUIDAsignado{PosFijo}") && (dr[$"UUIDAsignado{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraUUIDAsignado = (Utilerias.ValidaColumna(dr, $"FechaHoraUUIDAsignado{PosFijo}") ? dr[$"FechaHoraUUIDAsignado{PosFijo}"] as DateTime? : default(DateTime?));
            this.XmlGenerado = (Utilerias.ValidaColumna(dr, $"XmlGenerado{PosFijo}") && (dr[$"XmlGenerado{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraXmlGenerado = (Utilerias.ValidaColumna(dr, $"FechaHoraXmlGenerado{PosFijo}") ? dr[$"FechaHoraXmlGenerado{PosFijo}"] as DateTime? : default(DateTime?));
            this.TextoXml = (!Utilerias.ValidaColumna(dr, $"TextoXml{PosFijo}") ? "" : dr[$"TextoXml{PosFijo}"].ToString());
            this.XmlTimbrado = (Utilerias.ValidaColumna(dr, $"XmlTimbrado{PosFijo}") && (dr[$"XmlTimbrado{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraXmlTimbrado = (Utilerias.ValidaColumna(dr, $"FechaHoraXmlTimbrado{PosFijo}") ? dr[$"FechaHoraXmlTimbrado{PosFijo}"] as DateTime? : default(DateTime?));
            this.TextoXmlTimbrado = (!Utilerias.ValidaColumna(dr, $"TextoXmlTimbrado{PosFijo}") ? "" : dr[$"TextoXmlTimbrado{PosFijo}"].ToString());
            this.TextoAddenda = (!Utilerias.ValidaColumna(dr, $"TextoAddenda{PosFijo}") ? "" : dr[$"TextoAddenda{PosFijo}"].ToString());
            this.Mensaje = (!Utilerias.ValidaColumna(dr, $"Mensaje{PosFijo}") ? "" : dr[$"Mensaje{PosFijo}"].ToString());
            // Written without GetValueOrDefault, so unlike the other int fields this nullable can
            // end up null when the column exists.
            this.IdBinarioPDF = (!Utilerias.ValidaColumna(dr, $"IdBinarioPDF{PosFijo}") ? 0 : dr[$"IdBinarioPDF{PosFijo}"] as int?);
            this.CorreoEnviado = (Utilerias.ValidaColumna(dr, $"CorreoEnviado{PosFijo}") && (dr[$"CorreoEnviado{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraCorreoEnviado = (Utilerias.ValidaColumna(dr, $"FechaHoraCorreoEnviado{PosFijo}") ? dr[$"FechaHoraCorreoEnviado{PosFijo}"] as DateTime? : default(DateTime?));
            this.EnvioCorreoSolicitado = (Utilerias.ValidaColumna(dr, $"EnvioCorreoSolicitado{PosFijo}") && (dr[$"EnvioCorreoSolicitado{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraEnvioCorreoSolicitado = (Utilerias.ValidaColumna(dr, $"FechaHoraEnvioCorreoSolicitado{PosFijo}") ? dr[$"FechaHoraEnvioCorreoSolicitado{PosFijo}"] as DateTime? : default(DateTime?));
            this.CancelacionSolicitada = (Utilerias.ValidaColumna(dr, $"CancelacionSolicitada{PosFijo}") && (dr[$"CancelacionSolicitada{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraCancelacionSolicitada = (Utilerias.ValidaColumna(dr, $"FechaHoraCancelacionSolicitada{PosFijo}") ? dr[$"FechaHoraCancelacionSolicitada{PosFijo}"] as DateTime? : default(DateTime?));
            this.Cancelado = (Utilerias.ValidaColumna(dr, $"Cancelado{PosFijo}") && (dr[$"Cancelado{PosFijo}"] as bool?).GetValueOrDefault());
            this.FechaHoraCancelado = (Utilerias.ValidaColumna(dr, $"FechaHoraCancelado{PosFijo}") ? dr[$"FechaHoraCancelado{PosFijo}"] as DateTime? : default(DateTime?));
            this.FechaHoraConsultaEstatus = (Utilerias.ValidaColumna(dr, $"FechaHoraConsultaEstatus{PosFijo}") ? dr[$"FechaHoraConsultaEstatus{PosFijo}"] as DateTime? : default(DateTime?));
            this.TextoXMLSolicitudCancelacion = (!Utilerias.ValidaColumna(dr, $"TextoXMLSolicitudCancelacion{PosFijo}") ? "" : dr[$"TextoXMLSolicitudCancelacion{PosFijo}"].ToString());
            this.TextoXMLAcuseCancelacion = (!Utilerias.ValidaColumna(dr, $"TextoXMLAcuseCancelacion{PosFijo}") ? "" : dr[$"TextoXMLAcuseCancelacion{PosFijo}"].ToString());
            // Serie, Folio and UUID are read after the cancellation texts. Each assignment is
            // independent, so this order has no effect on the result.
            this.Serie = (!Utilerias.ValidaColumna(dr, $"Serie{PosFijo}") ? "" : dr[$"Serie{PosFijo}"].ToString());
            this.Folio = (!Utilerias.ValidaColumna(dr, $"Folio{PosFijo}") ? "" : dr[$"Folio{PosFijo}"].ToString());
            this.UUID = (!Utilerias.ValidaColumna(dr, $"UUID{PosFijo}") ? "" : dr[$"UUID{PosFijo}"].ToString());
            this.DuracionXML = (!Utilerias.ValidaColumna(dr, $"DuracionXML{PosFijo}") ? "" : dr[$"DuracionXML{PosFijo}"].ToString());
            // Millisecond counts use Convert.ToInt64, so an int column holding 250 becomes 250L
            // where an "as long?" cast would give 0. A decimal is rounded to the nearest even
            // value, so 1234.5 becomes 1234. DBNull or non-numeric text makes the constructor
            // throw.
            this.DuracionXMLms = (!Utilerias.ValidaColumna(dr, $"DuracionXMLms{PosFijo}") ? 0L : Convert.ToInt64(dr[$"DuracionXMLms{PosFijo}"]));
            this.DuracionSellado = (!Utilerias.ValidaColumna(dr, $"DuracionSellado{PosFijo}") ? "" : dr[$"DuracionSellado{PosFijo}"].ToString());
            this.DuracionSelladoms = (!Utilerias.ValidaColumna(dr, $"DuracionSelladoms{PosFijo}") ? 0L : Convert.ToInt64(dr[$"DuracionSelladoms{PosFijo}"]));
            this.DuracionTimbrado = (!Utilerias.ValidaColumna(dr, $"DuracionTimbrado{PosFijo}") ? "" : dr[$"DuracionTimbrado{PosFijo}"].ToString());
            this.DuracionTimbradoms = (!Utilerias.ValidaColumna(dr, $"DuracionTimbradoms{PosFijo}") ? 0L : Convert.ToInt64(dr[$"DuracionTimbradoms{PosFijo}"]));
            this.DuracionXMLTimbrado = (!Utilerias.ValidaColumna(dr, $"DuracionXMLTimbrado{PosFijo}") ? "" : dr[$"DuracionXMLTimbrado{PosFijo}"].ToString());
            this.DuracionXMLTimbradoms = (!Utilerias.ValidaColumna(dr, $"DuracionXMLTimbradoms{PosFijo}") ? 0L : Convert.ToInt64(dr[$"DuracionXMLTimbradoms{PosFijo}"]));
            this.DuracionPDF = (!Utilerias.ValidaColumna(dr, $"DuracionPDF{PosFijo}") ? "" : dr[$"DuracionPDF{PosFijo}"].ToString());
            this.DuracionPDFms = (!Utilerias.ValidaColumna(dr, $"DuracionPDFms{PosFijo}") ? 0L : Convert.ToInt64(dr[$"DuracionPDFms{PosFijo}"]));
            this.DuracionTotalPDF = (!Utilerias.ValidaColumna(dr, $"DuracionTotalPDF{PosFijo}") ? "" : dr[$"DuracionTotalPDF{PosFijo}"].ToString());
            this.DuracionTotalPDFms = (!Utilerias.ValidaColumna(dr, $"DuracionTotalPDFms{PosFijo}") ? 0L : Convert.ToInt64(dr[$"DuracionTotalPDFms{PosFijo}"]));
            this.DuracionUUID = (!Utilerias.ValidaColumna(dr, $"DuracionUUID{PosFijo}") ? "" : dr[$"DuracionUUID{PosFijo}"].ToString());
            this.DuracionUUIDms = (!Utilerias.ValidaColumna(dr, $"DuracionUUIDms{PosFijo}") ? 0L : Convert.ToInt64(dr[$"DuracionUUIDms{PosFijo}"]));
            this.DuracionCorreo = (!Utilerias.ValidaColumna(dr, $"DuracionCorreo{PosFijo}") ? "" : dr[$"DuracionCorreo{PosFijo}"].ToString());
            this.DuracionCorreoms = (!Utilerias.ValidaColumna(dr, $"DuracionCorreoms{PosFijo}") ? 0L : Convert.ToInt64(dr[$"DuracionCorreoms{PosFijo}"]));
            this.DuracionCancelacion = (!Utilerias.ValidaColumna(dr, $"DuracionCancelacion{PosFijo}") ? "" : dr[$"DuracionCancelacion{PosFijo}"].ToString());
            // This is the last column read. The constructor does not touch the string-pair
            // consistency or the ErroresServicio parse, which happens lazily on each access
            // instead.
            this.DuracionCancelacionms = (!Utilerias.ValidaColumna(dr, $"DuracionCancelacionms{PosFijo}") ? 0L : Convert.ToInt64(dr[$"DuracionCancelacionms{PosFijo}"]));
        }
        
    }
}

/*
 * Models the pago20 elements of a CFDI document as plain objects and turns them into XmlElement
 * nodes on a caller-supplied XmlDocument. Every class takes a numeric format string in its
 * constructor and has a GeneraXML40 method that creates its element in XMLUtils.pago20Namespace,
 * writes attributes through XMLUtils.CrearAtributoXML, and appends the elements its child objects
 * build with their own GeneraXML40. Pago20 drives DoctoRelacionado20, RetencionP20 and
 * TrasladoP20, and DoctoRelacionado20 drives RetencionDR20 and TrasladoDR20, while Totales20
 * stands alone. The same GeneraXML40Options instance is handed down the tree, so
 * RespetarDecimalesTXT switches every level at once between formatting the double values and
 * writing their TXT strings verbatim.
 */
using System;
using System.Collections.Generic;
using System.Xml;


namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Holds the payment totals: eleven optional amounts, each paired with a TXT string, all
    /// written as attributes of one pago20:Totales element with no children.
    /// </summary>
    public class Totales20
    {
        /// <summary>
        /// A .NET numeric format string given to double.ToString for every amount here; with "F2",
        /// for example, 1500 would be written as "1500.00".
        /// </summary>
        public string FormatoNumerico { get; set; }

        /// <summary>
        /// Each nullable amount decides whether its attribute gets a value at all: when it is null
        /// the value handed on is "" whatever its TXT twin holds, so a TXT string is only used when
        /// the matching number has also been set.
        /// </summary>
        public double? TotalRetencionesIVA { get; set; }
        public string TotalRetencionesIVATXT { get; set; } = "";
        public double? TotalRetencionesISR { get; set; }
        public string TotalRetencionesISRTXT { get; set; } = "";
        public double? TotalRetencionesIEPS { get; set; }
        public string TotalRetencionesIEPSTXT { get; set; } = "";
        public double? TotalTrasladosBaseIVA16 { get; set; }
        public string TotalTrasladosBaseIVA16TXT { get; set; } = "";
        public double? TotalTrasladosImpuestoIVA16 { get; set; }
        public string TotalTrasladosImpuestoIVA16TXT { get; set; } = "";
        public double? TotalTrasladosBaseIVA8 { get; set; }
        public string TotalTrasladosBaseIVA8TXT { get; set; } = "";
        public double? TotalTrasladosImpuestoIVA8 { get; set; }
        public string TotalTrasladosImpuestoIVA8TXT { get; set; } = "";
        public double? TotalTrasladosBaseIVA0 { get; set; }
        public string TotalTrasladosBaseIVA0TXT { get; set; } = "";
        public double? TotalTrasladosImpuestoIVA0 { get; set; }
        public string TotalTrasladosImpuestoIVA0TXT { get; set; } = "";
        public double? TotalTrasladosBaseIVAExento { get; set; }
        public string TotalTrasladosBaseIVAExentoTXT { get; set; } = "";
        public double? MontoTotalPagos { get; set; }
        public string MontoTotalPagosTXT { get; set; } = "";

        /// <summary>
        /// Only the format is fixed here; every amount starts null and every TXT string starts as
        /// "", so a fresh object produces empty values for all eleven attributes.
        /// </summary>
        public Totales20(string formatoNumerico)
        {
            FormatoNumerico = formatoNumerico;
        }

        /// <summary>
        /// Returns a new, unattached Totales element; the caller must append it where it belongs in
        /// the document.
        /// </summary>
        public XmlElement GeneraXML40(XmlDocument documento, GeneraXML40Options options)
        {
            XmlElement xmlTotales = documento.CreateElement("pago20:Totales", XMLUtils.pago20Namespace);
            // Each of these eleven lines follows the same choice: null gives ""; otherwise
            // RespetarDecimalesTXT true gives the TXT text unchanged, and false formats the
            // number. With 320.5 and format "F2", false writes "320.50", while true with TXT
            // "320.5000" writes "320.5000".
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalRetencionesIVA", TotalRetencionesIVA == null ? "" : options.RespetarDecimalesTXT ? TotalRetencionesIVATXT : ((double) TotalRetencionesIVA).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalRetencionesISR", TotalRetencionesISR == null ? "" : options.RespetarDecimalesTXT ? TotalRetencionesISRTXT : ((double) TotalRetencionesISR).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalRetencionesIEPS", TotalRetencionesIEPS == null ? "" : options.RespetarDecimalesTXT ? TotalRetencionesIEPSTXT : ((double) TotalRetencionesIEPS).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalTrasladosBaseIVA16", TotalTrasladosBaseIVA16 == null ? "" : options.RespetarDecimalesTXT ? TotalTrasladosBaseIVA16TXT : ((double) TotalTrasladosBaseIVA16).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalTrasladosImpuestoIVA16", TotalTrasladosImpuestoIVA16 == null ? "" : options.RespetarDecimalesTXT ? TotalTrasladosImpuestoIVA16TXT : ((double) TotalTrasladosImpuestoIVA16).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalTrasladosBaseIVA8", TotalTrasladosBaseIVA8 == null ? "" : options.RespetarDecimalesTXT ? TotalTrasladosBaseIVA8TXT : ((double) TotalTrasladosBaseIVA8).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalTrasladosImpuestoIVA8", TotalTrasladosImpuestoIVA8 == null ? "" : options.RespetarDecimalesTXT ? TotalTrasladosImpuestoIVA8TXT : ((double) TotalTrasladosImpuestoIVA8).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalTrasladosBaseIVA0", TotalTrasladosBaseIVA0 == null ? "" : options.RespetarDecimalesTXT ? TotalTrasladosBaseIVA0TXT : ((double) TotalTrasladosBaseIVA0).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalTrasladosImpuestoIVA0", TotalTrasladosImpuestoIVA0 == null ? "" : options.RespetarDecimalesTXT ? TotalTrasladosImpuestoIVA0TXT : ((double) TotalTrasladosImpuestoIVA0).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "TotalTrasladosBaseIVAExento", TotalTrasladosBaseIVAExento == null ? "" : options.RespetarDecimalesTXT ? TotalTrasladosBaseIVAExentoTXT : ((double) TotalTrasladosBaseIVAExento).ToString(FormatoNumerico), false);
            XMLUtils.CrearAtributoXML(xmlTotales, "MontoTotalPagos", MontoTotalPagos == null ? "" : options.RespetarDecimalesTXT ? MontoTotalPagosTXT : ((double) MontoTotalPagos).ToString(FormatoNumerico), false);
            return xmlTotales;
        }
    }

    /// <summary>
    /// One payment: its date, form, currency, optional exchange rate, amount and bank data, plus
    /// the related documents and the payment-level withholdings and transfers that become its child
    /// elements.
    /// </summary>
    public class Pago20
    {
        public string FormatoNumerico { get; set; }
        /// <summary>
        /// Written with a fixed pattern, not through FormatoNumerico, so the numeric format has no
        /// effect on it.
        /// </summary>
        public DateTime FechaPago { get; set; }
        public string FormaDePagoP { get; set; }
        public string MonedaP { get; set; }
        /// <summary>
        /// Nullable, unlike Monto, so the exchange rate can be left out; TipoCambioPTXT is only
        /// read when this has a value.
        /// </summary>
        public double? TipoCambioP { get; set; }
        public string TipoCambioPTXT { get; set; } = "";
        /// <summary>
        /// Not nullable, so a Monto attribute value is always produced; 0 is written as a formatted
        /// zero, not left empty.
        /// </summary>
        public double Monto { get; set; }
        public string MontoTXT { get; set; } = "";
        public string NumOperacion { get; set; }
        public string RfcEmisorCtaOrd { get; set; }
        public string NomBancoOrdExt { get; set; }
        public string CtaOrdenante { get; set; }
        public string RfcEmisorCtaBen { get; set; }
        public string CtaBeneficiario { get; set; }
        public string TipoCadPago { get; set; }
        public string CertPago { get; set; }
        public string CadPago { get; set; }
        public string SelloPago { get; set; }
        /// <summary>
        /// These three lists are created empty in the constructor and never replaced inside this
        /// class, so GeneraXML40 reads Count on them without a null check; code that assigns null
        /// to them would make it throw.
        /// </summary>
        public List<DoctoRelacionado20> DoctosRelacionados { get; set; }
        public List<RetencionP20> RetencionesP { get; set; }
        public List<TrasladoP20> TrasladosP { get; set; }

        /// <summary>
        /// Sets every text field to "" so the attribute calls never receive null for them, and
        /// creates the three child lists empty.
        /// </summary>
        public Pago20(string formatoNumerico)
        {
            FormaDePagoP = "";
            MonedaP = "";
            NumOperacion = "";
            RfcEmisorCtaOrd = "";
            NomBancoOrdExt = "";
            CtaOrdenante = "";
            RfcEmisorCtaBen = "";
            CtaBeneficiario = "";
            TipoCadPago = "";
            CertPago = "";
            CadPago = "";
            SelloPago = "";
            DoctosRelacionados = new List<DoctoRelacionado20>();
            RetencionesP = new List<RetencionP20>();
            TrasladosP = new List<TrasladoP20>();
            FormatoNumerico = formatoNumerico;
        }

        /// <summary>
        /// Builds the Pago element in a fixed order: attributes first, then one DoctoRelacionado
        /// child per related document, then at most one ImpuestosP child.
        /// </summary>
        public XmlElement GeneraXML40(XmlDocument documento, GeneraXML40Options options)
        {
            XmlElement xmlPago = documento.CreateElement("pago20:Pago", XMLUtils.pago20Namespace);
            // HH is the 24-hour clock and the T is copied literally, so 2:05:09 PM gives a value
            // ending in "T14:05:09"; no time zone offset is added.
            XMLUtils.CrearAtributoXML(xmlPago, "FechaPago", FechaPago.ToString("yyyy-MM-ddTHH:mm:ss"), true);
            XMLUtils.CrearAtributoXML(xmlPago, "FormaDePagoP", FormaDePagoP, true);
            XMLUtils.CrearAtributoXML(xmlPago, "MonedaP", MonedaP, true);
            XMLUtils.CrearAtributoXML(xmlPago, "TipoCambioP", TipoCambioP == null ? "" : options.RespetarDecimalesTXT ? TipoCambioPTXT : ((double) TipoCambioP).ToString(FormatoNumerico), false);
            // With RespetarDecimalesTXT true and MontoTXT never set, the value written is "" even
            // if Monto holds a number, because the TXT text is used as is.
            XMLUtils.CrearAtributoXML(xmlPago, "Monto", options.RespetarDecimalesTXT ? MontoTXT : Monto.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(xmlPago, "NumOperacion", NumOperacion, false);
            XMLUtils.CrearAtributoXML(xmlPago, "RfcEmisorCtaOrd", RfcEmisorCtaOrd, false);
            XMLUtils.CrearAtributoXML(xmlPago, "NomBancoOrdExt", NomBancoOrdExt, false);
            XMLUtils.CrearAtributoXML(xmlPago, "CtaOrdenante", CtaOrdenante, false);
            XMLUtils.CrearAtributoXML(xmlPago, "RfcEmisorCtaBen", RfcEmisorCtaBen, false);
            XMLUtils.CrearAtributoXML(xmlPago, "CtaBeneficiario", CtaBeneficiario, false);
            XMLUtils.CrearAtributoXML(xmlPago, "TipoCadPago", TipoCadPago, false);
            XMLUtils.CrearAtributoXML(xmlPago, "CertPago", CertPago, false);
            XMLUtils.CrearAtributoXML(xmlPago, "CadPago", CadPago, false);
            XMLUtils.CrearAtributoXML(xmlPago, "SelloPago", SelloPago, false);
            // Related documents are appended in list order, before the taxes block, so their order
            // in the XML matches the order they were added.
            if (DoctosRelacionados.Count > 0)
            {
                foreach (DoctoRelacionado20 doctoRelacionado in DoctosRelacionados)
                {
                    xmlPago.AppendChild(doctoRelacionado.GeneraXML40(documento, options));
                }
            }
            // ImpuestosP is created only when at least one of the two lists has entries; with both
            // empty the payment gets no taxes element at all.
            if (RetencionesP.Count > 0 || TrasladosP.Count > 0)
            {
                XmlElement xmlImpuestosP = documento.CreateElement("pago20:ImpuestosP", XMLUtils.pago20Namespace);
                // Withholdings are appended before transfers, and each wrapper appears only when
                // its own list is not empty, so a payment with transfers alone gets ImpuestosP
                // holding only TrasladosP.
                if (RetencionesP.Count > 0)
                {
                    XmlElement xmlRetencionesP = documento.CreateElement("pago20:RetencionesP", XMLUtils.pago20Namespace);
                    foreach (RetencionP20 retencionP in RetencionesP)
                    {
                        xmlRetencionesP.AppendChild(retencionP.GeneraXML40(documento, options));
                    }
                    xmlImpuestosP.AppendChild(xmlRetencionesP);
                }
                if (TrasladosP.Count > 0)
                {
                    XmlElement xmlTraslados = documento.CreateElement("pago20:TrasladosP", XMLUtils.pago20Namespace);
                    foreach (TrasladoP20 trasladoP in TrasladosP)
                    {
                        xmlTraslados.AppendChild(trasladoP.GeneraXML40(documento, options));
                    }
                    xmlImpuestosP.AppendChild(xmlTraslados);
                }
                xmlPago.AppendChild(xmlImpuestosP);
            }
            return xmlPago;
        }
    }

    /// <summary>
    /// A document paid by the payment: identification, currency, instalment number, balances before
    /// and after, tax object and its own withholdings and transfers.
    /// </summary>
    public class DoctoRelacionado20
    {
        public string FormatoNumerico { get; set; }
        public string IdDocumento { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        public string MonedaDR { get; set; }
        /// <summary>
        /// Kept as a string and written verbatim, so it is not shaped by FormatoNumerico or by
        /// RespetarDecimalesTXT.
        /// </summary>
        public string EquivalenciaDR { get; set; }
        /// <summary>
        /// Written with plain int.ToString, so 3 becomes "3" with no padding.
        /// </summary>
        public int NumParcialidad { get; set; }
        public double ImpSaldoAnt { get; set; }
        public string ImpSaldoAntTXT { get; set; } = "";
        public double ImpPagado { get; set; }
        public string ImpPagadoTXT { get; set; } = "";
        public double ImpSaldoInsoluto { get; set; }
        public string ImpSaldoInsolutoTXT { get; set; } = "";
        public string ObjetoImpDR { get; set; }
        public List<RetencionDR20> RetencionesDR { get; set; }
        public List<TrasladoDR20> TrasladosDR { get; set; }

        /// <summary>
        /// Text fields start as "" and both tax lists start empty, which GeneraXML40 relies on when
        /// it reads their Count.
        /// </summary>
        public DoctoRelacionado20(string formatoNumerico)
        {
            IdDocumento = "";
            Serie = "";
            Folio = "";
            MonedaDR = "";
            EquivalenciaDR = "";
            ObjetoImpDR = "";
            RetencionesDR = new List<RetencionDR20>();
            TrasladosDR = new List<TrasladoDR20>();
            FormatoNumerico = formatoNumerico;
        }

        /// <summary>
        /// Returns a new DoctoRelacionado element that Pago20.GeneraXML40 appends to its Pago
        /// element.
        /// </summary>
        public XmlElement GeneraXML40(XmlDocument document, GeneraXML40Options options)
        {
            XmlElement xmlDocumentoRelacionado = document.CreateElement("pago20:DoctoRelacionado", XMLUtils.pago20Namespace);
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "IdDocumento", IdDocumento, true);
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "Serie", Serie, false);
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "Folio", Folio, false);
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "MonedaDR", MonedaDR, true);
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "EquivalenciaDR", EquivalenciaDR, false);
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "NumParcialidad", NumParcialidad.ToString(), true);
            // The three balances are not nullable, so each always gets a value; with
            // RespetarDecimalesTXT true the matching TXT string is written instead, "" if it was
            // never set.
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "ImpSaldoAnt", options.RespetarDecimalesTXT ? ImpSaldoAntTXT : ImpSaldoAnt.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "ImpPagado", options.RespetarDecimalesTXT ? ImpPagadoTXT : ImpPagado.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "ImpSaldoInsoluto", options.RespetarDecimalesTXT ? ImpSaldoInsolutoTXT : ImpSaldoInsoluto.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(xmlDocumentoRelacionado, "ObjetoImpDR", ObjetoImpDR, true);
            // Mirrors the payment-level taxes: ImpuestosDR only when one list has entries,
            // withholdings before transfers, entries in list order.
            if (RetencionesDR.Count > 0 || TrasladosDR.Count > 0)
            {
                XmlElement xmlImpuestosDR = document.CreateElement("pago20:ImpuestosDR", XMLUtils.pago20Namespace);
                if (RetencionesDR.Count > 0)
                {
                    XmlElement xmlRetencionesDR = document.CreateElement("pago20:RetencionesDR", XMLUtils.pago20Namespace);
                    foreach (RetencionDR20 retencionDR in RetencionesDR)
                    {
                        xmlRetencionesDR.AppendChild(retencionDR.GeneraXML40(document, options));
                    }
                    xmlImpuestosDR.AppendChild(xmlRetencionesDR);
                }
                if (TrasladosDR.Count > 0)
                {
                    XmlElement xmlTrasladosDR = document.CreateElement("pago20:TrasladosDR", XMLUtils.pago20Namespace);
                    foreach (TrasladoDR20 trasladoDR in TrasladosDR)
                    {
                        xmlTrasladosDR.AppendChild(trasladoDR.GeneraXML40(document, options));
                    }
                    xmlImpuestosDR.AppendChild(xmlTrasladosDR);
                }
                xmlDocumentoRelacionado.AppendChild(xmlImpuestosDR);
            }
            return xmlDocumentoRelacionado;
        }
    }

    /// <summary>
    /// One withholding on a related document; every value is required, so all five attributes
    /// always receive a value.
    /// </summary>
    public class RetencionDR20
    {
        public string FormatoNumerico { get; set; }
        public double BaseDR { get; set; }
        public string BaseDRTXT { get; set; } = "";
        public string ImpuestoDR { get; set; }
        public string TipoFactorDR { get; set; }
        /// <summary>
        /// Not nullable, unlike the transfer rate in TrasladoDR20, so a withholding rate is always
        /// written.
        /// </summary>
        public double TasaOCuotaDR { get; set; }
        public string TasaOCuotaDRTXT { get; set; } = "";
        public double ImporteDR { get; set; }
        public string ImporteDRTXT { get; set; } = "";

        public RetencionDR20(string formatoNumerico)
        {
            ImpuestoDR = "";
            TipoFactorDR = "";
            FormatoNumerico = formatoNumerico;
        }

        /// <summary>
        /// Returns a RetencionDR element that DoctoRelacionado20 puts inside its RetencionesDR
        /// wrapper.
        /// </summary>
        public XmlElement GeneraXML40(XmlDocument document, GeneraXML40Options options)
        {
            XmlElement xmlRetencionDR = document.CreateElement("pago20:RetencionDR", XMLUtils.pago20Namespace);
            XMLUtils.CrearAtributoXML(xmlRetencionDR, "BaseDR", options.RespetarDecimalesTXT ? BaseDRTXT : BaseDR.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(xmlRetencionDR, "ImpuestoDR", ImpuestoDR, true);
            XMLUtils.CrearAtributoXML(xmlRetencionDR, "TipoFactorDR", TipoFactorDR, true);
            // The rate is written with six decimals, as in the concepts, and not with the money
            // format, so 0.106667 stays "0.106667". RespetarDecimalesTXT keeps the rate's own
            // digits.
            XMLUtils.CrearAtributoXML(xmlRetencionDR, "TasaOCuotaDR", options.RespetarDecimalesTXT ? TasaOCuotaDRTXT : TasaOCuotaDR.ToString("F6"), true);
            XMLUtils.CrearAtributoXML(xmlRetencionDR, "ImporteDR", options.RespetarDecimalesTXT ? ImporteDRTXT : ImporteDR.ToString(FormatoNumerico), true);
            return xmlRetencionDR;
        }
    }

    /// <summary>
    /// One transfer on a related document; base, tax and factor type are always given, while rate
    /// and amount are optional.
    /// </summary>
    public class TrasladoDR20
    {
        public string FormatoNumerico { get; set; }
        public double BaseDR { get; set; }
        public string BaseDRTXT { get; set; } = "";
        public string ImpuestoDR { get; set; }
        public string TipoFactorDR { get; set; }
        /// <summary>
        /// Rate and amount are nullable so a transfer can carry only its base; either one left null
        /// is written as "", and its TXT twin is then ignored.
        /// </summary>
        public double? TasaOCuotaDR { get; set; }
        public string TasaOCuotaDRTXT { get; set; } = "";
        public double? ImporteDR { get; set; }
        public string ImporteDRTXT { get; set; } = "";

        public TrasladoDR20(string formatoNumerico)
        {
            ImpuestoDR = "";
            TipoFactorDR = "";
            FormatoNumerico = formatoNumerico;
        }

        public XmlElement GeneraXML40(XmlDocument document, GeneraXML40Options options)
        {
            XmlElement xmlTrasladoDR = document.CreateElement("pago20:TrasladoDR", XMLUtils.pago20Namespace);
            XMLUtils.CrearAtributoXML(xmlTrasladoDR, "BaseDR", options.RespetarDecimalesTXT ? BaseDRTXT : BaseDR.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(xmlTrasladoDR, "ImpuestoDR", ImpuestoDR, true);
            XMLUtils.CrearAtributoXML(xmlTrasladoDR, "TipoFactorDR", TipoFactorDR, true);
            // Rates use six decimals instead of FormatoNumerico, so 0.16 becomes "0.160000"; with
            // RespetarDecimalesTXT true the TXT text is written unchanged, but only when the rate
            // itself is not null.
            XMLUtils.CrearAtributoXML(xmlTrasladoDR, "TasaOCuotaDR", TasaOCuotaDR == null ? "" : options.RespetarDecimalesTXT ? TasaOCuotaDRTXT : ((double) TasaOCuotaDR).ToString("F6"), false);
            XMLUtils.CrearAtributoXML(xmlTrasladoDR, "ImporteDR", ImporteDR == null ? "" : options.RespetarDecimalesTXT ? ImporteDRTXT : ((double) ImporteDR).ToString(FormatoNumerico), false);
            return xmlTrasladoDR;
        }
    }

    /// <summary>
    /// One payment-level withholding, reduced to the tax and its amount; it is placed inside
    /// RetencionesP by Pago20.
    /// </summary>
    public class RetencionP20
    {
        public string FormatoNumerico { get; set; }
        public string ImpuestoP { get; set; }
        public double ImporteP { get; set; }
        public string ImportePTXT { get; set; } = "";

        public RetencionP20(string formatoNumerico)
        {
            FormatoNumerico = formatoNumerico;
        }

        public XmlElement GeneraXML40(XmlDocument document, GeneraXML40Options options)
        {
            XmlElement xmlRetencionP = document.CreateElement("pago20:RetencionP", XMLUtils.pago20Namespace);
            XMLUtils.CrearAtributoXML(xmlRetencionP, "ImpuestoP", ImpuestoP, true);
            // ImporteP is not nullable here, so an amount is always produced: formatted with
            // FormatoNumerico, or taken verbatim from ImportePTXT when RespetarDecimalesTXT is
            // set.
            XMLUtils.CrearAtributoXML(xmlRetencionP, "ImporteP", options.RespetarDecimalesTXT ? ImportePTXT : ImporteP.ToString(FormatoNumerico), true);
            return xmlRetencionP;
        }
    }

    /// <summary>
    /// One payment-level transfer, shaped like TrasladoDR20 with the P attribute names; Pago20 puts
    /// it inside TrasladosP.
    /// </summary>
    public class TrasladoP20
    {
        public string FormatoNumerico { get; set; }
        public double BaseP { get; set; }
        public string BasePTXT { get; set; } = "";
        public string ImpuestoP { get; set; }
        public string TipoFactorP { get; set; }
        public double? TasaOCuotaP { get; set; }
        public string TasaOCuotaPTXT { get; set; } = "";
        public double? ImporteP { get; set; }
        public string ImportePTXT { get; set; } = "";

        public TrasladoP20(string formatoNumerico)
        {
            ImpuestoP = "";
            TipoFactorP = "";
            FormatoNumerico = formatoNumerico;
        }

        public XmlElement GeneraXML40(XmlDocument document, GeneraXML40Options options)
        {
            XmlElement xmlTrasladoP = document.CreateElement("pago20:TrasladoP", XMLUtils.pago20Namespace);
            XMLUtils.CrearAtributoXML(xmlTrasladoP, "BaseP", options.RespetarDecimalesTXT ? BasePTXT : BaseP.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(xmlTrasladoP, "ImpuestoP", ImpuestoP, true);
            XMLUtils.CrearAtributoXML(xmlTrasladoP, "TipoFactorP", TipoFactorP, true);
            // Same rule as the document-level transfer: a null rate or amount gives "", a rate
            // uses F6 so 0.08 becomes "0.080000", and the amount follows FormatoNumerico unless
            // RespetarDecimalesTXT selects the TXT text.
            XMLUtils.CrearAtributoXML(xmlTrasladoP, "TasaOCuotaP", TasaOCuotaP == null ? "" : options.RespetarDecimalesTXT ? TasaOCuotaPTXT : ((double) TasaOCuotaP).ToString("F6"), false);
            XMLUtils.CrearAtributoXML(xmlTrasladoP, "ImporteP", ImporteP == null ? "" : options.RespetarDecimalesTXT ? ImportePTXT : ((double) ImporteP).ToString(FormatoNumerico), false);
            return xmlTrasladoP;
        }
    }
}

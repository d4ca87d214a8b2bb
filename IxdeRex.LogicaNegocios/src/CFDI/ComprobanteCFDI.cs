/*
 * Builds a CFDI 4.0 XML document from an in-memory model of a comprobante. ComprobanteCFDI holds
 * the header fields and owns the child objects (emisor, receptor, conceptos, taxes, related CFDIs,
 * complements). GeneraXML40 writes the result to a file and GeneraXMLString40 returns it as a
 * string; both call GetXMLDocument. GetXMLDocument sets the root attributes and then asks each
 * child for its element through its own GenerarXML40, always in a fixed order. One
 * GeneraXML40Options object is passed down the whole tree. Its flags choose between numbers
 * formatted with FormatoNumerico (rates with "F6") and preformatted *TXT strings. They also force
 * payment-receipt values, include or leave out the timbre, and add the addenda.
 */
using ClosedXML.Excel;
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using System.Security.Cryptography;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;

namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Implementes the data structure of the CFDI schema
    /// </summary>
    public class ComprobanteCFDI
    {
        public string TipoDocumento { get; set; }
        public string CorreoElectronico { get; set; }
        public string Version { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        public DateTime Fecha { get; set; }
        public string Sello { get; set; }
        public string FormaPago { get; set; }
        public string NoCertificado { get; set; }
        public string Certificado { get; set; }
        public string CondicionesDePago { get; set; }
        /// <summary>
        /// Each amount comes as a nullable double plus a TXT string. With RespetarDecimalesTXT the
        /// string is written exactly as stored; otherwise the number is formatted with
        /// FormatoNumerico. For example, SubTotal 1234.5 with "F2" gives "1234.50".
        /// </summary>
        public double? SubTotal { get; set; }
        public string SubTotalTXT { get; set; } = "";
        public double? Descuento { get; set; }
        public string DescuentoTXT { get; set; } = "";
        public string Moneda { get; set; }
        public double? TipoCambio { get; set; }
        public string TipoCambioTXT { get; set; } = "";
        public double? Total { get; set; }
        public string TotalTXT { get; set; } = "";
        public string TipoDeComprobante { get; set; }
        public string Exportacion { get; set; }
        public string MetodoPago { get; set; }
        public string LugarExpedicion { get; set; }
        public string Confirmacion { get; set; }
        public InformacionGlobal InformacionGlobal { get; set; }
        public List<CfdiRelacionado> CFDIsRelacionados { get; set; }
        public Emisor Emisor { get; set; }
        public Receptor Receptor { get; set; }
        public List<Concepto> Conceptos { get; set; }
        public ImpuestosRetenidos ImpuestosRetenidos { get; set; }
        public ImpuestosTrasladados ImpuestosTrasladados { get; set; }
        /// <summary>
        /// Numeric format string for amounts on the comprobante, and the one given to the two tax
        /// totals objects built in the constructor. Conceptos and tax lines get their own format
        /// through their constructors.
        /// </summary>
        public string FormatoNumerico { get; set; } //F2
        /// <summary>
        /// Generic complement list, written in list order under cfdi:Complemento. The typed getters
        /// below search it by runtime type.
        /// </summary>
        public List<ComplementoCFDI> Complementos { get; set; }
        public TimbreFiscalDigital TimbreFiscalDigital
        {
            // Returns the first complement whose runtime type is TimbreFiscalDigital, or null if
            // there is none. The cast of a null result is harmless.
            get => (TimbreFiscalDigital)Complementos.FirstOrDefault(c => c is TimbreFiscalDigital);
            // The setter is empty, so an assignment is ignored. A timbre only appears here when it
            // is added to Complementos.
            private set { }
        }
        public ReciboElectronicoDePagos20 ReciboElectronicoDePagos
        {
            get => (ReciboElectronicoDePagos20)Complementos.FirstOrDefault(c => c is ReciboElectronicoDePagos20);
            private set { }
        }
        /// <summary>
        /// Chains the timbre fields in the form
        /// ||Version|UUID|FechaTimbrado|RfcProvCertif|SelloCFD|NoCertificadoSAT||, with the date in
        /// yyyy-MM-ddTHH:mm:ss form. Returns "" when no TimbreFiscalDigital complement exists.
        /// </summary>
        public string CadenaOriginalTFD
        {
            get
            {
                TimbreFiscalDigital tfd = TimbreFiscalDigital;
                if (tfd != null) return $"||{tfd.Version}|{tfd.UUID}|{tfd.FechaTimbrado.ToString("yyyy-MM-ddTHH:mm:ss")}|{tfd.RfcProvCertif}|{tfd.SelloCFD}|{tfd.NoCertificadoSAT}||";
                else return "";
            }
            private set { }
        }
        /// <summary>
        /// Selected by runtime type, unlike GetXMLDocument, which decides on the implocal namespace
        /// by the TipoComplemento value. The two agree only when that value matches the object's
        /// type.
        /// </summary>
        public ImpuestosLocales ImpuestosLocales
        {
            get => (ImpuestosLocales)Complementos.FirstOrDefault(c => c is ImpuestosLocales);
            private set { }
        }
        /// <summary>
        /// Used only when options.AddendaWelsano is true, and then appended after cfdi:Complemento.
        /// </summary>
        public AddendaWelsano AddendaWelsano { get; set; }

        /// <summary>
        /// Sets every header string except Sello to "" and sets Fecha to the local current time. It
        /// creates empty child objects and lists so GetXMLDocument can read Count without null
        /// checks. The tax totals objects receive the same numeric format.
        /// </summary>
        public ComprobanteCFDI(string formatoNumerico = "F2")
        {
            FormatoNumerico = formatoNumerico;
            TipoDocumento = "";
            CorreoElectronico = "";
            Version = "";
            Serie = "";
            Folio = "";
            Fecha = DateTime.Now;
            FormaPago = "";
            NoCertificado = "";
            Certificado = "";
            CondicionesDePago = "";
            Moneda = "";
            TipoDeComprobante = "";
            // The only header field that gets a non-empty default; a caller may overwrite it.
            Exportacion = "01";
            MetodoPago = "";
            LugarExpedicion = "";
            Confirmacion = "";
            InformacionGlobal = new InformacionGlobal();
            CFDIsRelacionados = new List<CfdiRelacionado>();
            Emisor = new Emisor();
            Receptor = new Receptor();
            Conceptos = new List<Concepto>();
            ImpuestosRetenidos = new ImpuestosRetenidos(formatoNumerico);
            ImpuestosTrasladados = new ImpuestosTrasladados(formatoNumerico);
            Complementos = new List<ComplementoCFDI>();
        }

        /// <summary>
        /// Generates the XML file based on CFDI 4.0
        /// </summary>
        /// <param name="archivo">XML file to generate</param>
        /// <returns>'true' for success, 'false' fail</returns>
        public bool GeneraXML40(string archivo, GeneraXML40Options options = null)
        {
            // Builds the whole document in memory first, so a CFDIException (for example, no
            // conceptos) is raised before any file is opened. Exceptions from building or writing
            // reach the caller; on success the method returns true.
            try
            {
                // A null options value means every flag takes the default of a new
                // GeneraXML40Options.
                if (options == null) options = new GeneraXML40Options();
                XmlDocument doc = GetXMLDocument(options);
                //Se escribe el contenido del XML a un archivo
                XmlTextWriter tw = new XmlTextWriter(archivo, Encoding.UTF8);
                // Indentation only changes whitespace between elements. Attribute values are the
                // same in both modes.
                tw.Formatting = options.IdentarXML ? Formatting.Indented : Formatting.None;
                // Saving through the writer uses its UTF-8 encoding, and Close flushes and
                // releases the file.
                doc.Save(tw);
                tw.Close();

                return true;
            }
            catch (Exception ex)
            {
                //No se genera el archivo XML
                throw ex;
            }
        }

        /// <summary>
        /// Genera el XML con cabecera de CFDI 4.0
        /// </summary>
        /// <returns>Cadena con el XML del CFDI</returns>
        public string GeneraXMLString40(GeneraXML40Options options = null)
        {
            // Same build as GeneraXML40, but the output is captured in memory and decoded back to
            // a string.
            try
            {
                if (options == null) options = new GeneraXML40Options();
                XmlDocument doc = GetXMLDocument(options);

                // The writer must be closed before ToArray so every buffered byte reaches the
                // stream.
                MemoryStream ms = new MemoryStream();
                XmlTextWriter tw = new XmlTextWriter(ms, Encoding.UTF8);
                tw.Formatting = options.IdentarXML ? Formatting.Indented : Formatting.None;
                doc.Save(tw);
                tw.Close();
                //Se obtiene el contenido del XML como cadena
                string xmlString = Encoding.UTF8.GetString(ms.ToArray());
                // Esto ocurria cuando se estaba serializando un archivo UTF-8.
                if (xmlString.Length > 10 && xmlString.Substring(0, 1) != "<")
                {
                    // Encoding.UTF8 writes a byte-order mark, which GetString decodes as a leading
                    // U+FEFF character, so the first character is not "<". Dropping it leaves the
                    // string starting at the XML declaration. Strings of 10 characters or fewer
                    // are left as they are.
                    xmlString = xmlString.Substring(1, xmlString.Length - 1);
                }

                return xmlString;
            }
            catch (Exception ex)
            {
                //No se genera el archivo XML
                throw ex;
            }
        }

        /// <summary>
        /// Creates the declaration, then the cfdi:Comprobante root with its namespace and schema
        /// attributes. It then writes the header attributes and appends the children in this order:
        /// InformacionGlobal, CfdiRelacionados, Emisor, Receptor, Conceptos, Impuestos, Complemento
        /// and, optionally, the addenda. Changing the order changes the element order in the
        /// output.
        /// </summary>
        private XmlDocument GetXMLDocument(GeneraXML40Options options)
        {
            XmlDocument doc = new XmlDocument();

            //Asignar declaración XML
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", string.Empty));

            // The prefixed qualified name puts the root in the cfdi 4 namespace, and later child
            // elements reuse that prefix.
            XmlNode comprobanteNode = doc.AppendChild(doc.CreateElement("cfdi:Comprobante", "http://www.sat.gob.mx/cfd/4"));
            XmlElement comprobante = (XmlElement)comprobanteNode;

            //Se asignan los atributos del nodo raíz. No usar la sobrecarga de SetAttribute(), genera errores
            XmlAttribute schemaLocation = doc.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
            // Schema locations are namespace and XSD pairs separated by spaces. The implocal pair
            // is appended below when needed, so this value must be set before that check.
            schemaLocation.Value = "http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd";
            //Se genera el URI de XSD de impuestos locales
            if (Complementos.Any(c => c.TipoComplemento == TipoComplemento.ImpuestosLocales))
            {
                // Added only when some complement has TipoComplemento ImpuestosLocales. The
                // namespace declaration is placed on the root so the complement's elements can use
                // the implocal prefix.
                schemaLocation.Value += " http://www.sat.gob.mx/implocal http://www.sat.gob.mx/sitio_internet/cfd/implocal/implocal.xsd";
                comprobante.SetAttribute("xmlns:implocal", "http://www.sat.gob.mx/implocal");
            }

            // Declares the xsi prefix used by the schemaLocation attribute set on the next line.
            comprobante.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            comprobante.SetAttributeNode(schemaLocation);
            // The root is already the document element. Appending it again moves it to the same
            // place after the declaration, so the tree is unchanged.
            doc.AppendChild(comprobante);

            //Se asignan los atributos al nodo raíz
            XMLUtils.CrearAtributoXML(comprobante, "Version", Version, true);
            // Attributes are written in the sequence of these calls. The last argument separates
            // required attributes (true) from optional ones (false).
            XMLUtils.CrearAtributoXML(comprobante, "Serie", Serie, false);
            XMLUtils.CrearAtributoXML(comprobante, "Folio", Folio, false);
            // Written as local time without a time-zone offset. For example, a Fecha at 14:05:09
            // ends in "T14:05:09".
            XMLUtils.CrearAtributoXML(comprobante, "Fecha", Fecha.ToString("yyyy-MM-ddTHH:mm:ss"), true);
            XMLUtils.CrearAtributoXML(comprobante, "FormaPago", FormaPago, false);
            XMLUtils.CrearAtributoXML(comprobante, "CondicionesDePago", CondicionesDePago, false);

            // For a payment receipt (EsREP), SubTotal and Total are fixed to "0", whatever the
            // properties hold.
            if (options.EsREP)
            {
                XMLUtils.CrearAtributoXML(comprobante, "SubTotal", "0", true);
                XMLUtils.CrearAtributoXML(comprobante, "Total", "0", true);
            }
            else
            {
                // A null SubTotal or Total becomes 0 in the numeric branch, so with "F2" it writes
                // "0.00".
                XMLUtils.CrearAtributoXML(comprobante, "SubTotal",
                    options.RespetarDecimalesTXT ? SubTotalTXT : SubTotal.GetValueOrDefault().ToString(FormatoNumerico), true);
                XMLUtils.CrearAtributoXML(comprobante, "Total",
                    options.RespetarDecimalesTXT ? TotalTXT : Total.GetValueOrDefault().ToString(FormatoNumerico), true);
            }

            // A null Descuento always gives "", even when RespetarDecimalesTXT is on and
            // DescuentoTXT is filled.
            XMLUtils.CrearAtributoXML(comprobante, "Descuento",
                Descuento == null ? "" : (options.RespetarDecimalesTXT ? DescuentoTXT : ((double)Descuento).ToString(FormatoNumerico))
                , false);
            XMLUtils.CrearAtributoXML(comprobante, "Moneda", Moneda, false);

            // MXN always forces "1". For other currencies a null TipoCambio gives "", and
            // otherwise the value is formatted; for example, USD with 17.5 and "F2" gives "17.50".
            XMLUtils.CrearAtributoXML(comprobante, "TipoCambio",
                (Moneda == "MXN")
                    ? "1"
                    : TipoCambio == null ? "" : (options.RespetarDecimalesTXT ? TipoCambioTXT : TipoCambio.GetValueOrDefault().ToString(FormatoNumerico))
                , false);


            XMLUtils.CrearAtributoXML(comprobante, "TipoDeComprobante", TipoDeComprobante, true);
            XMLUtils.CrearAtributoXML(comprobante, "Exportacion", Exportacion, true);
            XMLUtils.CrearAtributoXML(comprobante, "MetodoPago", MetodoPago, false);
            XMLUtils.CrearAtributoXML(comprobante, "LugarExpedicion", LugarExpedicion, true);
            XMLUtils.CrearAtributoXML(comprobante, "Confirmacion", Confirmacion, false);
            // Certificate and seal values are copied from the properties; nothing in this method
            // computes them. Sello is the one header string the constructor leaves null.
            XMLUtils.CrearAtributoXML(comprobante, "NoCertificado", NoCertificado, true);
            XMLUtils.CrearAtributoXML(comprobante, "Certificado", Certificado, true);
            XMLUtils.CrearAtributoXML(comprobante, "Sello", Sello, true);
            //Se escribe la información global (opcional)
            if (this.InformacionGlobal != null && this.InformacionGlobal.Periodicidad != "")
            {
                // Written only when Periodicidad is non-empty. A filled Meses or Anios with an
                // empty Periodicidad produces no element.
                XmlElement elemento = InformacionGlobal.GenerarXML40(doc);
                comprobante.AppendChild(elemento);
            }
            //Se escriben los CFDIs relacionados (opcional)
            XmlElement cfdisRelacionados;
            XmlElement cfdiRelacionado;
            // All related UUIDs share one cfdi:CfdiRelacionados node.
            if (CFDIsRelacionados.Count > 0)
            {
                cfdisRelacionados = doc.CreateElement("cfdi:CfdiRelacionados", XMLUtils.cfdi40Namespace);
                // TipoRelacion is taken from the first entry only. Other entries' TipoRelacion
                // values are not written, because CfdiRelacionado.GenerarXML40 writes just the
                // UUID.
                XMLUtils.CrearAtributoXML(cfdisRelacionados, "TipoRelacion", CFDIsRelacionados.First().TipoRelacion, true);
                foreach (CfdiRelacionado relacionado in CFDIsRelacionados)
                {
                    cfdiRelacionado = relacionado.GenerarXML40(doc);
                    cfdisRelacionados.AppendChild(cfdiRelacionado);
                }
                comprobante.AppendChild(cfdisRelacionados);
            }
            //Se escribe el emisor
            XmlElement child = Emisor.GenerarXML40(doc);
            // Emisor and Receptor are always written, even with all fields empty.
            comprobante.AppendChild(child);
            //Se escribe el receptor
            child = Receptor.GenerarXML40(doc);
            comprobante.AppendChild(child);
            //Se escriben los conceptos
            XmlElement conceptos;
            // Each concepto gets the same options, so EsREP and RespetarDecimalesTXT apply the
            // same way at the concept level.
            if (Conceptos.Count > 0)
            {
                conceptos = doc.CreateElement("cfdi:Conceptos", XMLUtils.cfdi40Namespace);
                foreach (Concepto concepto in Conceptos)
                {
                    child = concepto.GenerarXML40(doc, options);
                    conceptos.AppendChild(child);
                }
                comprobante.AppendChild(conceptos);
            }
            else
            {
                // Thrown before taxes and complements are built, so no partial document is
                // returned or written.
                throw new CFDIException("El Documento debe tener al menos 1 Concepto");
            }

            //Se escriben los impuestos (opcional)
            XmlElement impuestos;
            // The cfdi:Impuestos node appears only if at least one list is non-empty, and each
            // total attribute only for its own non-empty list.
            if (ImpuestosRetenidos.Retenciones.Count > 0 || ImpuestosTrasladados.Traslados.Count > 0)
            {
                impuestos = doc.CreateElement("cfdi:Impuestos", XMLUtils.cfdi40Namespace);
                //Impuestos retenidos (opcional)
                if (ImpuestosRetenidos.Retenciones.Count > 0)
                {
                    // In numeric mode the nullable total is cast directly, so
                    // TotalImpuestosRetenidos must be set when there are retenciones. A null value
                    // makes the cast throw InvalidOperationException.
                    XMLUtils.CrearAtributoXML(impuestos, "TotalImpuestosRetenidos",
                        options.RespetarDecimalesTXT ? ImpuestosRetenidos.TotalImpuestosRetenidosTXT : ((double)ImpuestosRetenidos.TotalImpuestosRetenidos).ToString(FormatoNumerico), false);
                    child = ImpuestosRetenidos.GenerarXML40(doc, options);
                    impuestos.AppendChild(child);
                }
                //Impuestos trasladados (opcional)
                if (ImpuestosTrasladados.Traslados.Count > 0)
                {
                    // Same rule for traslados: TotalImpuestosTrasladados must be non-null in
                    // numeric mode or the cast throws.
                    XMLUtils.CrearAtributoXML(impuestos, "TotalImpuestosTrasladados",
                        options.RespetarDecimalesTXT ? ImpuestosTrasladados.TotalImpuestosTrasladadosTXT : ((double)ImpuestosTrasladados.TotalImpuestosTrasladados).ToString(FormatoNumerico), false);
                    child = ImpuestosTrasladados.GenerarXML40(doc, options);
                    impuestos.AppendChild(child);
                }
                comprobante.AppendChild(impuestos);
            }

            //Se genera el elemento Complemento del nodo raíz
            XmlElement complemento = doc.CreateElement("cfdi:Complemento", XMLUtils.cfdi40Namespace);
            //Se escribe el resto de complementos (opcionales)
            if (Complementos.Count > 0)
            {
                // Complements are emitted in list order.
                foreach (ComplementoCFDI comp in Complementos)
                {
                    // The timbre is only written when options.TimbreFiscalDigital is set. Other
                    // complement types are always written.
                    if ((comp.TipoComplemento == TipoComplemento.TimbreFiscalDigital) && (!options.TimbreFiscalDigital))
                    {
                        continue;
                    }

                    XmlElement complementoCFDI = comp.GenerarXML40(doc, options);
                    // The condition checks the complement object, not the element it returned.
                    if (comp != null)
                    {
                        complemento.AppendChild(complementoCFDI);
                    }
                }
            }
            // cfdi:Complemento is appended even when it has no children, for example when the list
            // is empty or holds only a skipped timbre.
            comprobante.AppendChild(complemento);

            // Se apendiza la Addenda
            if (options.AddendaWelsano)
            {
                // AddendaWelsano is read only when the option is on, and must then be set, since
                // no null check is made.
                comprobante.AppendChild(this.AddendaWelsano.GenerarXML40(doc));
            }

            // The returned document is not validated against the schema.
            return doc;
        }
    }

    /// <summary>
    /// Optional global-information block. The comprobante writes it only when Periodicidad is
    /// non-empty.
    /// </summary>
    public class InformacionGlobal
    {
        public string Periodicidad { get; set; }
        public string Meses { get; set; }
        public string Anios { get; set; }

        #region Constructores
        public InformacionGlobal()
        {
            Periodicidad = "";
            Meses = "";
            Anios = "";
        }
        #endregion Constructores

        #region Métodos públicos
        /// <summary>
        /// Writes all three attributes as required. Callers must fill Meses and Anios whenever
        /// Periodicidad is set.
        /// </summary>
        public XmlElement GenerarXML40(XmlDocument documento)
        {
            XmlElement infGlobalCFDI = documento.CreateElement("cfdi:InformacionGlobal", XMLUtils.cfdi40Namespace);
            XMLUtils.CrearAtributoXML(infGlobalCFDI, "Periodicidad", Periodicidad, true);
            XMLUtils.CrearAtributoXML(infGlobalCFDI, "Meses", Meses, true);
            // The attribute name is "Año", while the property is Anios.
            XMLUtils.CrearAtributoXML(infGlobalCFDI, "Año", Anios, true);
            return infGlobalCFDI;
        }
        #endregion Métodos públicos
    }

    /// <summary>
    /// One related document. Only its UUID becomes an attribute; TipoRelacion is read by the
    /// comprobante from the first entry of the list.
    /// </summary>
    public class CfdiRelacionado
    {
        public string TipoRelacion { get; set; }
        public string UUID { get; set; }

        #region Constructores
        public CfdiRelacionado()
        {
            TipoRelacion = "";
            UUID = "";
        }
        #endregion Constructores

        #region Métodos públicos
        /// <summary>
        /// Returns a detached element; the caller appends it under cfdi:CfdiRelacionados.
        /// </summary>
        public XmlElement GenerarXML40(XmlDocument documento)
        {
            XmlElement cfdiRel = documento.CreateElement("cfdi:CfdiRelacionado", XMLUtils.cfdi40Namespace);
            XMLUtils.CrearAtributoXML(cfdiRel, "UUID", UUID, true);
            return cfdiRel;
        }
        #endregion Métodos públicos
    }

    /// <summary>
    /// Issuer data. Every string starts as "", so GenerarXML40 never reads a null field unless a
    /// caller assigns one.
    /// </summary>
    public class Emisor
    {
        public string Rfc { get; set; }
        public string Nombre { get; set; }
        public string RegimenFiscal { get; set; }
        public string FacAtrAdquirente { get; set; }

        #region Constructores
        public Emisor()
        {
            Rfc = "";
            Nombre = "";
            RegimenFiscal = "";
            FacAtrAdquirente = "";
        }
        #endregion Constructores

        #region Métodos Públicos
        /// <summary>
        /// Rfc, Nombre and RegimenFiscal are required; FacAtrAdquirente is optional.
        /// </summary>
        public XmlElement GenerarXML40(XmlDocument documento)
        {
            XmlElement emisor = documento.CreateElement("cfdi:Emisor", XMLUtils.cfdi40Namespace);
            //Se asignan los atributos del nodo Emisor
            XMLUtils.CrearAtributoXML(emisor, "Rfc", Rfc, true);
            XMLUtils.CrearAtributoXML(emisor, "Nombre", Nombre, true);
            XMLUtils.CrearAtributoXML(emisor, "RegimenFiscal", RegimenFiscal, true);
            XMLUtils.CrearAtributoXML(emisor, "FacAtrAdquirente", FacAtrAdquirente, false);
            return emisor;
        }
        #endregion Métodos Públicos
    }

    /// <summary>
    /// Receiver data. All strings default to "".
    /// </summary>
    public class Receptor
    {
        public string Rfc { get; set; }
        public string Nombre { get; set; }
        public string ResidenciaFiscal { get; set; }
        public string NumRegIdTrib { get; set; }
        public string DomicilioFiscalReceptor { get; set; }
        public string RegimenFiscalReceptor { get; set; }
        public string UsoCFDI { get; set; }

        #region Constructores
        public Receptor()
        {
            Rfc = "";
            Nombre = "";
            ResidenciaFiscal = "";
            NumRegIdTrib = "";
            DomicilioFiscalReceptor = "";
            RegimenFiscalReceptor = "";
            UsoCFDI = "";
        }
        #endregion Constructores

        #region Métodos públicos
        /// <summary>
        /// The attribute order here (DomicilioFiscalReceptor before ResidenciaFiscal) is the order
        /// of the output, not the order of the properties.
        /// </summary>
        public XmlElement GenerarXML40(XmlDocument documento)
        {
            XmlElement receptor = documento.CreateElement("cfdi:Receptor", XMLUtils.cfdi40Namespace);
            //Se asignan los atributos del nodo Receptor
            XMLUtils.CrearAtributoXML(receptor, "Rfc", Rfc, true);
            XMLUtils.CrearAtributoXML(receptor, "Nombre", Nombre, true);
            XMLUtils.CrearAtributoXML(receptor, "DomicilioFiscalReceptor", DomicilioFiscalReceptor, true);
            XMLUtils.CrearAtributoXML(receptor, "ResidenciaFiscal", ResidenciaFiscal, false);            
            XMLUtils.CrearAtributoXML(receptor, "NumRegIdTrib", NumRegIdTrib, false);
            XMLUtils.CrearAtributoXML(receptor, "RegimenFiscalReceptor", RegimenFiscalReceptor, true);
            XMLUtils.CrearAtributoXML(receptor, "UsoCFDI", UsoCFDI, true);
            return receptor;
        }
        #endregion Métodos públicos
    }

    /// <summary>
    /// One line item. Its amounts follow the same number-or-TXT pair rule as the comprobante, using
    /// this object's own FormatoNumerico.
    /// </summary>
    public class Concepto
    {
        public string ClaveProdServ { get; set; }
        public string NoIdentificacion { get; set; }
        public double? Cantidad { get; set; }
        public string CantidadTXT { get; set; } = "";
        public string ClaveUnidad { get; set; }
        public string Unidad { get; set; }
        public string Descripcion { get; set; }
        public double? ValorUnitario { get; set; }
        public string ValorUnitarioTXT { get; set; } = "";
        public double? Importe { get; set; }
        public string ImporteTXT { get; set; } = "";
        public double? Descuento { get; set; }
        public string DescuentoTXT { get; set; } = "";
        public string FormatoNumerico { get; set; }
        public string ObjetoImp { get; set; }
        public List<TrasladoConcepto> TrasladosConcepto { get; set; }
        public List<RetencionConcepto> RetencionesConcepto { get; set; }

        #region Constructores
        /// <summary>
        /// The numeric format is given per concepto and can differ from the comprobante's. The
        /// numeric amounts stay null until they are set.
        /// </summary>
        public Concepto(string formatoNumerico)
        {
            FormatoNumerico = formatoNumerico;
            ClaveProdServ = "";
            NoIdentificacion = "";
            ClaveUnidad = "";
            Unidad = "";
            Descripcion = "";
            TrasladosConcepto = new List<TrasladoConcepto>();
            RetencionesConcepto = new List<RetencionConcepto>();
            ObjetoImp = "";
        }
        #endregion Constructores

        #region Métodos Públicos
        /// <summary>
        /// Writes the concept attributes, then a cfdi:Impuestos child with Traslados before
        /// Retenciones. The child is written only when either list has entries.
        /// </summary>
        public XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            //Se genera el nodo concepto y se añaden atributos
            XmlElement concepto = documento.CreateElement("cfdi:Concepto", XMLUtils.cfdi40Namespace);
            XMLUtils.CrearAtributoXML(concepto, "ClaveProdServ", ClaveProdServ, true);
            XMLUtils.CrearAtributoXML(concepto, "NoIdentificacion", NoIdentificacion, false);
            // For a payment receipt the quantity is forced to "1". ValorUnitario and Importe are
            // still taken from the properties.
            if (options.EsREP)
            {
                XMLUtils.CrearAtributoXML(concepto, "Cantidad", "1", true);
            }
            else
            {                
                XMLUtils.CrearAtributoXML(concepto, "Cantidad",
                    options.RespetarDecimalesTXT ? CantidadTXT : Cantidad.GetValueOrDefault().ToString(FormatoNumerico), true);
            }
            XMLUtils.CrearAtributoXML(concepto, "ClaveUnidad", ClaveUnidad, true);
            XMLUtils.CrearAtributoXML(concepto, "Unidad", Unidad, false);
            XMLUtils.CrearAtributoXML(concepto, "Descripcion", Descripcion, true);
            XMLUtils.CrearAtributoXML(concepto, "ValorUnitario",
                options.RespetarDecimalesTXT ? ValorUnitarioTXT : ValorUnitario.GetValueOrDefault().ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(concepto, "Importe",
                options.RespetarDecimalesTXT ? ImporteTXT : Importe.GetValueOrDefault().ToString(FormatoNumerico), true);
            // Unlike the comprobante's Descuento, the TXT branch does not look at the null check.
            // With RespetarDecimalesTXT on, DescuentoTXT is written even when Descuento is null.
            XMLUtils.CrearAtributoXML(concepto, "Descuento",
                options.RespetarDecimalesTXT ? DescuentoTXT : (Descuento == null ? "" : ((double)Descuento).ToString(FormatoNumerico)), false);
            XMLUtils.CrearAtributoXML(concepto, "ObjetoImp", ObjetoImp, true);

            // Traslado y Retención Concepto (opcionales)
            if (TrasladosConcepto.Count > 0 || RetencionesConcepto.Count > 0)
            {
                //Se genera el nodo de impuestos
                XmlElement impConcepto = documento.CreateElement("cfdi:Impuestos", XMLUtils.cfdi40Namespace);
                //Se generan los traslados por concepto
                if (TrasladosConcepto.Count > 0)
                {
                    // Each traslado formats itself with its own FormatoNumerico and the shared
                    // options.
                    XmlElement traslados = documento.CreateElement("cfdi:Traslados", XMLUtils.cfdi40Namespace);
                    foreach (TrasladoConcepto t in TrasladosConcepto)
                    {
                        traslados.AppendChild(t.GenerarXML40(documento, options));
                    }
                    impConcepto.AppendChild(traslados);
                }
                //Se generan las retenciones por concepto
                if (RetencionesConcepto.Count > 0)
                {
                    // Retenciones are appended after Traslados inside the same cfdi:Impuestos
                    // node.
                    XmlElement retenciones = documento.CreateElement("cfdi:Retenciones", XMLUtils.cfdi40Namespace);
                    foreach (RetencionConcepto r in RetencionesConcepto)
                    {
                        retenciones.AppendChild(r.GenerarXML40(documento, options));
                    }
                    impConcepto.AppendChild(retenciones);
                }
                concepto.AppendChild(impConcepto);
            }

            return concepto;
        }
        #endregion Métodos Públicos
    }

    /// <summary>
    /// Tax transferred on one concept. Base is a plain double, so it defaults to 0 and is always
    /// written.
    /// </summary>
    public class TrasladoConcepto
    {
        /// <summary>
        /// With "F2", a Base of 0 is written as "0.00".
        /// </summary>
        public double Base { get; set; }
        public string BaseTXT { get; set; } = "";
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public double? TasaOCuota { get; set; }
        public string TasaOCuotaTXT { get; set; } = "";
        public double? Importe { get; set; }
        public string ImporteTXT { get; set; } = "";
        public string FormatoNumerico { get; set; }

        #region Constructores
        public TrasladoConcepto(string formatoNumerico)
        {
            FormatoNumerico = formatoNumerico;
            Impuesto = "";
            TipoFactor = "";
        }
        #endregion Constructores

        #region Métodos Públicos
        public XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            XmlElement traslado = documento.CreateElement("cfdi:Traslado", XMLUtils.cfdi40Namespace);
            XMLUtils.CrearAtributoXML(traslado, "Base",
                options.RespetarDecimalesTXT ? BaseTXT : Base.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(traslado, "Impuesto", Impuesto, true);
            XMLUtils.CrearAtributoXML(traslado, "TipoFactor", TipoFactor, true);
            // Rates always use six decimals regardless of FormatoNumerico; for example, 0.16
            // becomes "0.160000". A null rate gives "0.000000".
            XMLUtils.CrearAtributoXML(traslado, "TasaOCuota",
                options.RespetarDecimalesTXT ? TasaOCuotaTXT : TasaOCuota.GetValueOrDefault().ToString("F6"), false);
            // A null Importe is written as 0 formatted, for example "0.00", not left out.
            XMLUtils.CrearAtributoXML(traslado, "Importe",
                options.RespetarDecimalesTXT ? ImporteTXT : Importe.GetValueOrDefault().ToString(FormatoNumerico), false);
            return traslado;
        }
        #endregion Métodos Públicos
    }

    /// <summary>
    /// Tax withheld on one concept. It has the same layout and formatting rules as
    /// TrasladoConcepto.
    /// </summary>
    public class RetencionConcepto
    {
        public double Base { get; set; }
        public string BaseTXT { get; set; } = "";
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public double? TasaOCuota { get; set; }
        public string TasaOCuotaTXT { get; set; } = "";
        public double? Importe { get; set; }
        public string ImporteTXT { get; set; } = "";
        public string FormatoNumerico { get; set; }

        #region Constructores
        public RetencionConcepto(string formatoNumerico)
        {
            FormatoNumerico = formatoNumerico;
            Impuesto = "";
            TipoFactor = "";
        }
        #endregion Constructores

        #region Métodos públicos
        public XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            XmlElement retencion = documento.CreateElement("cfdi:Retencion", XMLUtils.cfdi40Namespace);
            XMLUtils.CrearAtributoXML(retencion, "Base",
                options.RespetarDecimalesTXT ? BaseTXT : Base.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(retencion, "Impuesto", Impuesto, true);
            XMLUtils.CrearAtributoXML(retencion, "TipoFactor", TipoFactor, true);
            // Six-decimal rate, as for traslados; for example, 0.1 becomes "0.100000".
            XMLUtils.CrearAtributoXML(retencion, "TasaOCuota",
                options.RespetarDecimalesTXT ? TasaOCuotaTXT : TasaOCuota.GetValueOrDefault().ToString("F6"), false);
            XMLUtils.CrearAtributoXML(retencion, "Importe",
                options.RespetarDecimalesTXT ? ImporteTXT : Importe.GetValueOrDefault().ToString(FormatoNumerico), false);
            return retencion;
        }
        #endregion Métodos públicos
    }

    /// <summary>
    /// Document-level withholding totals. The total attribute is written by the comprobante, not by
    /// this class.
    /// </summary>
    public class ImpuestosRetenidos
    {
        public double? TotalImpuestosRetenidos { get; set; }
        public string TotalImpuestosRetenidosTXT { get; set; } = "";
        public List<RetencionComprobante> Retenciones { get; set; }
        public string FormatoNumerico { get; set; }

        #region Constructores
        public ImpuestosRetenidos(string formatoNumerico)
        {
            FormatoNumerico = formatoNumerico;
            Retenciones = new List<RetencionComprobante>();
        }
        #endregion Constructores

        #region Métodos públicos
        /// <summary>
        /// Returns only the cfdi:Retenciones element with one child per entry. The caller adds it
        /// only when the list is non-empty.
        /// </summary>
        public XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            XmlElement retenciones = documento.CreateElement("cfdi:Retenciones", XMLUtils.cfdi40Namespace);
            foreach (RetencionComprobante r in Retenciones)
            {
                retenciones.AppendChild(r.GenerarXML40(documento, options));
            }
            return retenciones;
        }
        #endregion Métodos públicos
    }

    /// <summary>
    /// One withheld tax at document level. It carries only Impuesto and Importe, with no base or
    /// rate.
    /// </summary>
    public class RetencionComprobante
    {
        public string Impuesto { get; set; }
        /// <summary>
        /// A non-nullable amount, so "0.00" is written with "F2" when it was never set.
        /// </summary>
        public double Importe { get; set; }
        public string ImporteTXT { get; set; } = "";
        public string FormatoNumerico { get; set; }

        #region Constructores
        public RetencionComprobante(string formatoNumerico)
        {
            Impuesto = "";
            FormatoNumerico = formatoNumerico;
        }
        #endregion Constructores

        #region Métodos públicos
        public XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            XmlElement retencion = documento.CreateElement("cfdi:Retencion", XMLUtils.cfdi40Namespace);
            XMLUtils.CrearAtributoXML(retencion, "Impuesto", Impuesto, true);
            XMLUtils.CrearAtributoXML(retencion, "Importe",
                options.RespetarDecimalesTXT ? ImporteTXT : Importe.ToString(FormatoNumerico), true);
            return retencion;
        }
        #endregion Métodos públicos
    }

    /// <summary>
    /// Document-level transferred-tax totals. The comprobante writes TotalImpuestosTrasladados from
    /// here.
    /// </summary>
    public class ImpuestosTrasladados
    {
        public double? TotalImpuestosTrasladados { get; set; }
        public string TotalImpuestosTrasladadosTXT { get; set; } = "";
        public List<TrasladoComprobante> Traslados { get; set; }
        public string FormatoNumerico { get; set; }

        #region Constructores
        public ImpuestosTrasladados(string formatoNumerico)
        {
            FormatoNumerico = formatoNumerico;
            Traslados = new List<TrasladoComprobante>();
        }
        #endregion Constructores

        #region Métodos públicos
        /// <summary>
        /// Builds cfdi:Traslados with one child per entry, in list order.
        /// </summary>
        public XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            XmlElement traslados = documento.CreateElement("cfdi:Traslados", XMLUtils.cfdi40Namespace);
            foreach (TrasladoComprobante t in Traslados)
            {
                traslados.AppendChild(t.GenerarXML40(documento, options));
            }
            return traslados;
        }
        #endregion Métodos públicos
    }

    /// <summary>
    /// One transferred tax at document level. Its formatting matches TrasladoConcepto: Base and
    /// Importe use FormatoNumerico, and TasaOCuota uses "F6".
    /// </summary>
    public class TrasladoComprobante
    {
        public double Base { get; set; }
        public string BaseTXT { get; set; } = "";
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public double? TasaOCuota { get; set; }
        public string TasaOCuotaTXT { get; set; } = "";
        public double? Importe { get; set; }
        public string ImporteTXT { get; set; } = "";
        public string FormatoNumerico { get; set; }

        #region Constructores
        public TrasladoComprobante(string formatoNumerico)
        {
            FormatoNumerico = formatoNumerico;
            Impuesto = "";
            TipoFactor = "";
        }
        #endregion Constructores

        #region Métodos públicos
        public XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            XmlElement traslado = documento.CreateElement("cfdi:Traslado", XMLUtils.cfdi40Namespace);
            XMLUtils.CrearAtributoXML(traslado, "Base",
                options.RespetarDecimalesTXT ? BaseTXT : Base.ToString(FormatoNumerico), true);
            XMLUtils.CrearAtributoXML(traslado, "Impuesto", Impuesto, true);
            XMLUtils.CrearAtributoXML(traslado, "TipoFactor", TipoFactor, true);
            // For example, TasaOCuota 0.08 is written as "0.080000". In TXT mode TasaOCuotaTXT is
            // written as it is.
            XMLUtils.CrearAtributoXML(traslado, "TasaOCuota",
                options.RespetarDecimalesTXT ? TasaOCuotaTXT : TasaOCuota.GetValueOrDefault().ToString("F6"), false);
            XMLUtils.CrearAtributoXML(traslado, "Importe",
                options.RespetarDecimalesTXT ? ImporteTXT : Importe.GetValueOrDefault().ToString(FormatoNumerico), false);
            return traslado;
        }
        #endregion Métodos públicos
    }
}

/*
 * Seals CFDI XML. Each Sellar overload loads the XML without a resolver and runs it through the
 * given XSLT to get the cadena original. It signs that text with SelloDigital.Sellar, sets the
 * Base64 result as the root's Sello attribute, then returns the document as a string or writes it
 * to a file. CrearAtributoXML and the two parsers are small helpers.
 */
using System;
using System.Xml.Xsl;
using System.IO;
using System.Text;
using System.Xml;

namespace IxdeRex.LogicaNegocios.CFDI
{
    public static class XMLUtils
    {
        internal static string cfdi40Namespace = "http://www.sat.gob.mx/cfd/4";
        internal static string pago20Namespace = "http://www.sat.gob.mx/Pagos20";
        internal static string tfd11Namespace = "http://www.sat.gob.mx/TimbreFiscalDigital";
        internal static string implocalNamespace = "http://www.sat.gob.mx/implocal";

        /// <summary>
        /// Required attributes are written even when valor is null or empty, and optional ones only
        /// when valor has text. Append replaces an existing attribute of the same name, so calling
        /// this twice leaves one.
        /// </summary>
        internal static void CrearAtributoXML(this XmlElement elemento, string atributo, string valor, bool obligatorio = true)
        {
            //Creamos el atributo en el elemento
            if (obligatorio || !string.IsNullOrEmpty(valor))
            {
                var lugarExpedicionAttribute = elemento.OwnerDocument.CreateAttribute(atributo);
                lugarExpedicionAttribute.Value = valor;
                elemento.Attributes.Append(lugarExpedicionAttribute);
            }
        }

        /// <summary>
        /// Null or empty gives null; other text is parsed with the current culture and throws
        /// FormatException if it is not numeric.
        /// </summary>
        internal static double? NullOrValueDouble(string value)
        {
            return !string.IsNullOrEmpty(value) ? Convert.ToDouble(value) : (double?)null;
        }
        internal static DateTime? NullOrValueDateTime(string value)
        {
            return !string.IsNullOrEmpty(value) ? Convert.ToDateTime(value) : (DateTime?)null;
        }

        //SELLOS

        // Sella XML
        public static string Sellar(string xmlASellar, string RutaXSLTCFDI40, string RutaLlavePrivada, string Password)
        {
            //Creamos documento a partir de XML
            string cadenaOriginal = "";
            XmlDocument documento = new XmlDocument();
            documento.XmlResolver = null;
            documento.LoadXml(xmlASellar);

            //Se carga XSLT
            XslCompiledTransform transformador = new XslCompiledTransform();
            // The stylesheet is compiled again on every call, and loading it from a path lets
            // relative includes in the stylesheet resolve against its location.
            transformador.Load(RutaXSLTCFDI40);

            //Generar Cadena Original con XSLT otorgado por SAT
            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sw, transformador.OutputSettings))
                {
                    // Every "|" is replaced before reparsing, so a value that held "|" reaches the
                    // stylesheet as the literal text &#124;.
                    XmlReader lector = XmlReader.Create(new StringReader(documento.OuterXml.Replace("|", "&amp;#124;")));
                    transformador.Transform(lector, writer);
                    cadenaOriginal = sw.ToString();
                }
            }

            // A wrong password or an unreadable key throws here, before the document has been
            // changed.
            string sello = SelloDigital.Sellar(cadenaOriginal, RutaLlavePrivada, Password);
            // Sello is added only after the cadena original was taken, so the signed text never
            // includes the new value.
            documento.DocumentElement.CrearAtributoXML("Sello", sello);

            // The document is saved to memory as UTF-8 and decoded back, so the returned string
            // holds the whole document with its Sello.
            MemoryStream memStream = new MemoryStream();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memStream, Encoding.UTF8);
            documento.Save(xmlTextWriter);
            xmlTextWriter.Close();
            string XMLSellado = Encoding.UTF8.GetString(memStream.ToArray());
            return XMLSellado;

        }

        //Sella XML
        public static void Sellar(string PathXML, string PathXMLSellado, string RutaXSLTCFDI40, string RutaLlavePrivada, string Password)
        {
            //Creamos documento a partir de XML
            string cadenaOriginal = "";
            XmlDocument documento = new XmlDocument();
            documento.XmlResolver = null;
            documento.Load(PathXML);

            //Se carga XSLT
            XslCompiledTransform transformador = new XslCompiledTransform();
            transformador.Load(RutaXSLTCFDI40);

            //Generar Cadena Original con XSLT otorgado por SAT
            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sw, transformador.OutputSettings))
                {
                    // This uses the same pipe substitution as the string overload, so both produce
                    // the same cadena original for the same XML.
                    XmlReader lector = XmlReader.Create(new StringReader(documento.OuterXml.Replace("|", "&amp;#124;")));
                    transformador.Transform(lector, writer);
                    cadenaOriginal = sw.ToString();
                }
            }

            string sello = SelloDigital.Sellar(cadenaOriginal, RutaLlavePrivada, Password);
            documento.DocumentElement.CrearAtributoXML("Sello", sello);


            // Creates or overwrites the file at PathXMLSellado; Close flushes it.
            var m_streamWriter = new XmlTextWriter(PathXMLSellado, Encoding.UTF8);
            documento.Save(m_streamWriter);
            m_streamWriter.Close();
        }
    }
}

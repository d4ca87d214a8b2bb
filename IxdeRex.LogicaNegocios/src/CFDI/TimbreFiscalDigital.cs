using System;
using System.Xml;

namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Clase que genera el TFD o Timbre Fiscal digital.
    /// </summary>
    public class TimbreFiscalDigital : ComplementoCFDI
    {
        #region Constructor

        /// <summary>
        /// Metodo constructor por default.
        /// </summary>
        public TimbreFiscalDigital()
        {
            // Empty strings rather than null, so every attribute below always receives a string,
            // even when the stamp was never filled in.
            TipoComplemento = TipoComplemento.TimbreFiscalDigital;
            Version = "";
            UUID = "";
            RfcProvCertif = "";
            SelloCFD = "";
            NoCertificadoSAT = "";
            SelloSAT = "";
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Version del complemento TFD.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Clave única de identificación del TFD. Folio Fiscal.
        /// </summary>
        public string UUID { get; set; }

        /// <summary>
        /// Fecha y hora de emisión del timbre.
        /// </summary>
        public DateTime FechaTimbrado { get; set; }

        /// <summary>
        /// RFC del proveedor de certificacion que realiza el proceso de timbrado.
        /// </summary>
        public string RfcProvCertif { get; set; }

        /// <summary>
        /// Sello digital del comprobante original.
        /// </summary>
        public string SelloCFD { get; set; }

        /// <summary>
        /// Numero de seria del certificado del SAT.
        /// </summary>
        public string NoCertificadoSAT { get; set; }

        /// <summary>
        /// Sello digital del timbre actual.
        /// </summary>
        public string SelloSAT { get; set; }

        #endregion

        #region Metodos

        /// <summary>
        /// Genera el elemento del complemento de TFD.
        /// </summary>
        public override XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            // Namespace y schema.
            XmlElement nodoTFD = documento?.CreateElement("tfd:TimbreFiscalDigital", LogicaNegocios.CFDI.XMLUtils.tfd11Namespace);
            // If documento is null, the null-conditional above leaves nodoTFD null, but this call
            // throws before it is used.
            XmlAttribute schemaLocation = documento.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
            schemaLocation.Value = "http://www.sat.gob.mx/TimbreFiscalDigital http://www.sat.gob.mx/sitio_internet/cfd/TimbreFiscalDigital/TimbreFiscalDigitalv11.xsd";
            // The schema location pairs the TFD namespace with its version 1.1 schema file,
            // separated by a space, as xsi:schemaLocation expects.
            nodoTFD.SetAttributeNode(schemaLocation);
            // Atributos.
            XMLUtils.CrearAtributoXML(nodoTFD, "Version", Version, true);
            // All seven attributes are written in this fixed order and all are passed as required,
            // so an unset property still produces its attribute.
            XMLUtils.CrearAtributoXML(nodoTFD, "UUID", UUID, true);
            // The format string has no offset or fractional seconds, and the value goes out as
            // stored, with no conversion to another time zone.
            XMLUtils.CrearAtributoXML(nodoTFD, "FechaTimbrado", FechaTimbrado.ToString("yyyy-MM-ddTHH:mm:ss"), true);
            XMLUtils.CrearAtributoXML(nodoTFD, "RfcProvCertif", RfcProvCertif, true);
            XMLUtils.CrearAtributoXML(nodoTFD, "SelloCFD", SelloCFD, true);
            XMLUtils.CrearAtributoXML(nodoTFD, "NoCertificadoSAT", NoCertificadoSAT, true);
            XMLUtils.CrearAtributoXML(nodoTFD, "SelloSAT", SelloSAT, true);
            // Se devuelve el nodo del TFD.
            return nodoTFD;
        }

        #endregion
    }
}

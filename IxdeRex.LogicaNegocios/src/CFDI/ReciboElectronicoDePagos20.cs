using System.Collections.Generic;
using System.Xml;

namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Complemento para recepción de pagos versión 2.0 (pago20:Pagos): the totals first, then one
    /// pago20:Pago per payment, in list order.
    /// </summary>
    public class ReciboElectronicoDePagos20 : ComplementoCFDI
    {
        #region Constructor

        /// <summary>
        /// formatoNumerico is handed to the totals, which write their amounts with it.
        /// </summary>
        public ReciboElectronicoDePagos20(string formatoNumerico)
        {
            TipoComplemento = TipoComplemento.ReciboElectronicoDePagos;
            FormatoNumerico = formatoNumerico;
            Version = "";
            Totales = new Totales20(formatoNumerico);
            Pagos = new List<Pago20>();
        }

        #endregion

        #region Propiedades

        public string FormatoNumerico { get; set; }

        /// <summary>
        /// Versión del complemento.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Totales de los pagos.
        /// </summary>
        public Totales20 Totales { get; set; }

        /// <summary>
        /// Pagos recibidos.
        /// </summary>
        public List<Pago20> Pagos { get; set; }

        #endregion

        #region Metodos

        /// <summary>
        /// Genera el elemento pago20:Pagos con su esquema.
        /// </summary>
        public override XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            XmlElement nodoPagos = documento.CreateElement("pago20:Pagos", XMLUtils.pago20Namespace);
            XmlAttribute schemaLocation = documento.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
            schemaLocation.Value = "http://www.sat.gob.mx/Pagos20 http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd";
            nodoPagos.SetAttributeNode(schemaLocation);
            XMLUtils.CrearAtributoXML(nodoPagos, "Version", Version, true);
            nodoPagos.AppendChild(Totales.GeneraXML40(documento, options));
            foreach (Pago20 pago in Pagos)
                nodoPagos.AppendChild(pago.GeneraXML40(documento, options));
            return nodoPagos;
        }

        #endregion
    }
}

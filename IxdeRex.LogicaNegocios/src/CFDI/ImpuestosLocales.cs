using System;
using System.Xml;

namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Complemento de Impuestos Locales.
    /// </summary>
    public class ImpuestosLocales : ComplementoCFDI
    {
        #region Constructor

        /// <summary>
        /// Constructor por default.
        /// </summary>
        public ImpuestosLocales()
        {
            TipoComplemento = TipoComplemento.ImpuestosLocales;
            Version = "";
            TotaldeRetencionesTXT = "";
            TotaldeTrasladosTXT = "";
            // A single retention instance is created here, so GenerarXML40 always appends exactly
            // one RetencionesLocales child; setting the property to null makes that call throw.
            RetencionesLocales = new RetencionesLocalesComprobante();
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Versión Actual.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Total de las retenciones (versión texto).
        /// </summary>
        public string TotaldeRetencionesTXT { get; set; }

        /// <summary>
        /// Total de retenciones (valor numérico).
        /// </summary>
        public double? TotaldeRetenciones { get; set; }

        /// <summary>
        /// Total de los traslados.
        /// </summary>
        public string TotaldeTrasladosTXT { get; set; }

        /// <summary>
        /// Retenciones locales al comprobante.
        /// </summary>
        public RetencionesLocalesComprobante RetencionesLocales { get; set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Método para generar el nodo o elemento del complemento.
        /// </summary>
        public override XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options)
        {
            // Nodo del complemento.
            XmlElement nodoImpLoc = documento.CreateElement("implocal:ImpuestosLocales", LogicaNegocios.CFDI.XMLUtils.implocalNamespace);
            // Atributos.
            XMLUtils.CrearAtributoXML(nodoImpLoc, "version", Version, true);
            // The text versions of the totals are written, not the numeric TotaldeRetenciones, so
            // the caller must keep both in agreement; the numeric value never reaches the XML
            // here.
            XMLUtils.CrearAtributoXML(nodoImpLoc, "TotaldeRetenciones", TotaldeRetencionesTXT, true);
            // There is no numeric counterpart for the transferred total, so this text is the only
            // source of the attribute.
            XMLUtils.CrearAtributoXML(nodoImpLoc, "TotaldeTraslados", TotaldeTrasladosTXT, true);
            // Elementos.
            nodoImpLoc.AppendChild(RetencionesLocales.GenerarXML40(documento));
            // The attribute "version" is lowercase, unlike the TFD's "Version", and the node is
            // returned with no schemaLocation of its own.
            return nodoImpLoc;
        }

        #endregion
    }

    /// <summary>
    /// Retenciones locales al comprobante.
    /// </summary>
    public class RetencionesLocalesComprobante
    {
        #region Constructor

        /// <summary>
        /// Empty strings by default, so each required attribute is still emitted when a value is
        /// never assigned.
        /// </summary>
        public RetencionesLocalesComprobante()
        {
            ImpLocRetenido = "";
            TasadeRetencion = "";
            Importe = "";
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Nombre del impuesto local aplicable.
        /// </summary>
        public string ImpLocRetenido { get; set; }

        /// <summary>
        /// Tasa o cuota a aplicar.
        /// </summary>
        public string TasadeRetencion { get; set; }

        /// <summary>
        /// Importe retenido del impuesto.
        /// </summary>
        public string Importe { get; set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Método para generar el nodo o elemento del complemento.
        /// </summary>
        public XmlElement GenerarXML40(XmlDocument documento)
        {
            // Nodo del complemento.
            XmlElement nodoImpLoc = documento.CreateElement("implocal:RetencionesLocales", LogicaNegocios.CFDI.XMLUtils.implocalNamespace);
            // Atributos.
            XMLUtils.CrearAtributoXML(nodoImpLoc, "ImpLocRetenido", ImpLocRetenido, true);
            // The rate and amount are copied as text without parsing or rounding, so their format
            // is whatever the caller supplied.
            XMLUtils.CrearAtributoXML(nodoImpLoc, "TasadeRetencion", TasadeRetencion, true);
            XMLUtils.CrearAtributoXML(nodoImpLoc, "Importe", Importe, true);
            return nodoImpLoc;
        }

        #endregion
    }
}

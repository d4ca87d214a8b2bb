/*
 * Defines the kinds of complement a CFDI can carry, and the abstract base from which each
 * complement builds its own XML element.
 */
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;

namespace IxdeRex.LogicaNegocios.CFDI
{
    public enum TipoComplemento
    {
        TimbreFiscalDigital,
        ReciboElectronicoDePagos,
        ImpuestosLocales,
        CartaPorte
    }

    /// <summary>
    /// Inserta el nodo Complemento
    /// </summary>
    public abstract class ComplementoCFDI
    {
        public abstract XmlElement GenerarXML40(XmlDocument documento, GeneraXML40Options options);
        /// <summary>
        /// The comprobante reads this value to skip the timbre when its option is off, and to add
        /// the implocal schema and namespace.
        /// </summary>
        public TipoComplemento TipoComplemento { get; set; }
    }
}

/*
 * Models the reply of a document-status query and the input for such a query. EEstatusDocumentoSAT
 * can be filled by XmlSerializer through its XmlRoot and XmlElement attributes. It can also be
 * filled by its string constructor, which unescapes the reply text and reads four prefixed
 * elements with XmlDocument. EDocumentoConsultarEstatusSAT holds the identifying values sent with
 * a query.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace IxdeRex.Entidades
{
    [XmlRoot("ConsultaResult")]
    public class EEstatusDocumentoSAT
    {
        [XmlElement("CodigoEstatus", Namespace = "http://schemas.datacontract.org/2004/07/Sat.Cfdi.Negocio.ConsultaCfdi.Servicio")]
        public string CodigoEstatus { get; set; }
        [XmlElement("EsCancelable", Namespace = "http://schemas.datacontract.org/2004/07/Sat.Cfdi.Negocio.ConsultaCfdi.Servicio")]
        public string EsCancelable { get; set; }
        [XmlElement("Estado", Namespace = "http://schemas.datacontract.org/2004/07/Sat.Cfdi.Negocio.ConsultaCfdi.Servicio")]
        public string Estado { get; set; }
        [XmlElement("EstatusCancelacion", Namespace = "http://schemas.datacontract.org/2004/07/Sat.Cfdi.Negocio.ConsultaCfdi.Servicio")]
        public string EstatusCancelacion { get; set; }
        /// <summary>
        /// Neither constructor sets TextoXML.
        /// </summary>
        public string TextoXML { get; set; }

        public EEstatusDocumentoSAT()
        {
            CodigoEstatus = "";
            EsCancelable = "";
            Estado = "";
            EstatusCancelacion = "";
        }

        /// <summary>
        /// On any parse or lookup failure, all four fields are replaced with error details:
        /// HResult, a fixed message, the exception message and the full exception text. A null
        /// argument throws before the try block.
        /// </summary>
        public EEstatusDocumentoSAT(string TextoRespuestaXML)
        {
            // Removes literal backslash-r-backslash-n pairs, then every backslash, then leading
            // and trailing quotes. Example: a quoted "<r a=\"1\"/>" becomes <r a="1"/>.
            TextoRespuestaXML = TextoRespuestaXML.Replace("\\r\\n", "").Replace("\\", "").TrimStart('"').TrimEnd('"');
            CodigoEstatus = "";
            EsCancelable = "";
            Estado = "";
            EstatusCancelacion = "";

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(TextoRespuestaXML);
                // Elements are found by qualified name, so they must carry the a: prefix. A
                // missing element makes [0] null, and InnerText then throws into the catch.
                CodigoEstatus = xmlDoc.GetElementsByTagName("a:CodigoEstatus")[0].InnerText;
                EsCancelable = xmlDoc.GetElementsByTagName("a:EsCancelable")[0].InnerText;
                Estado = xmlDoc.GetElementsByTagName("a:Estado")[0].InnerText;
                EstatusCancelacion = xmlDoc.GetElementsByTagName("a:EstatusCancelacion")[0].InnerText;
                
            }
            catch(Exception Ex)
            {
                CodigoEstatus = Ex.HResult.ToString();
                EsCancelable = "Ocurrió un error al obtener el estatus ante el SAT";
                Estado = Ex.Message;
                EstatusCancelacion = Ex.ToString();
            }
        }

        public override string ToString()
        {
            return "Código Estatus = " + CodigoEstatus + ", Es Cancelable = " + EsCancelable + ", Estado = " + Estado + ", Estatus Cancelación = " + EstatusCancelacion;
        }
    }

    public class EDocumentoConsultarEstatusSAT
    {
        public int IdBitacoraTimbrado { get; set; }
        public string UUID { get; set; }
        public string RFCEmisor { get; set; }
        public string RFCReceptor { get; set; }
        public decimal ImporteTotalDocumento { get; set; }

        public EDocumentoConsultarEstatusSAT()
        {
            UUID = "";
            RFCEmisor = "";
            RFCReceptor = "";
        }

    }
    
}

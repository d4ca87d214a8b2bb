/*
 * Models a cancellation acknowledgement (Acuse) as XML: a sender RFC, a date, and parallel lists
 * of UUIDs and status codes held in FolioSAT. The string constructor unwraps an escaped response,
 * reads it with XmlDocument and fills those lists after creating them through the Documentos
 * setter. Documentos pairs UUIDs with codes by index, and EFolioSAT turns each code into a status
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;

namespace IxdeRex.Entidades
{
    [XmlRoot("Acuse")]
    public class EAcuseCancelacionSAT
    {
        [XmlAttribute("RfcEmisor")]
        public string RFCEmisor { get; set; }

        [XmlAttribute("Fecha")]
        public string FechaSTR { get; set; }

        /// <summary>
        /// Fecha is parsed from FechaSTR on every read, so FechaSTR must already hold a parseable
        /// date; writing Fecha stores it back as text with seven fractional-second digits.
        /// </summary>
        public DateTime Fecha { get { return DateTime.Parse(FechaSTR); } set { FechaSTR = value.ToString("yyyy-MM-ddTHH:mm:ss.fffffff"); } }

        [XmlElement("Folios", Namespace = "http://cancelacfd.sat.gob.mx")]
        public FolioSAT Folios { get; set; }

        /// <summary>
        /// The getter builds a fresh list pairing UUID[i] with CodigoEstatus[i], so both lists must
        /// be the same length; the setter appends rather than replaces, e.g. setting two items
        /// while one pair is stored leaves three.
        /// </summary>
        public List<EFolioSAT> Documentos {
            get
            {
                List<EFolioSAT> Res = new List<EFolioSAT>();
                if (Folios != null)
                {
                    for (int i = 0; i < Folios.UUID.Count; i++)
                    {
                        EFolioSAT Item = new EFolioSAT() { UUID = Folios.UUID[i], CodigoEstatus = Folios.CodigoEstatus[i] };
                        Res.Add(Item);
                    }
                }
                return Res;
            }

            set
            {
                if (value != null)
                {
                    if (Folios == null)
                        Folios = new FolioSAT() { UUID = new List<string>(), CodigoEstatus = new List<string>() };
                    Folios.UUID.AddRange(value.Select(D => D.UUID));
                    Folios.CodigoEstatus.AddRange(value.Select(D => D.CodigoEstatus));
                }
            }
        }

        public string TextoXML { get; set; }

        public EAcuseCancelacionSAT()
        {
            RFCEmisor = "";
        }

        public EAcuseCancelacionSAT(string TextoRespuestaXML)
        {
            // Removes literal backslash-r-backslash-n sequences, then every remaining backslash,
            // then the surrounding quotes, turning a JSON-escaped string back into raw XML.
            TextoRespuestaXML = TextoRespuestaXML.Replace("\\r\\n", "")
                .Replace("\\", "")
                .TrimStart('"')
                .TrimEnd('"');
            RFCEmisor = "";
            // Goes through the Documentos setter so that Folios exists with two empty lists before
            // the loop below adds to them.
            Documentos = new List<EFolioSAT>();
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities named in
                // the response.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(TextoRespuestaXML);
                XmlNode ANode = xmlDoc.GetElementsByTagName("Acuse")[0];
                RFCEmisor = ANode.Attributes["RfcEmisor"].Value;
                Fecha = Convert.ToDateTime(ANode.Attributes["Fecha"].Value);
                XmlNode Nodo = xmlDoc.GetElementsByTagName("Folios")[0];
                // Children are read two at a time, the first as the UUID and the next as its
                // status code.
                for (int j = 0; j < Nodo.ChildNodes.Count; j += 2)
                {
                    EFolioSAT Item = new EFolioSAT() { UUID = Nodo.ChildNodes[j].InnerText, CodigoEstatus = Nodo.ChildNodes[j + 1].InnerText };
                    Folios.UUID.Add(Item.UUID);
                    Folios.CodigoEstatus.Add(Item.CodigoEstatus);
                }
            }
            catch (Exception ex)
            {
                // On any parse failure the exception text goes into RFCEmisor, and any pairs
                // already added stay in Folios.
                RFCEmisor = "Ocurrio un error al obtener el estatus ante el SAT " + ex.ToString();
            }
        }

        public override string ToString()
        {
            return "Acuse de cancelación " + RFCEmisor + " - Fecha: " + Fecha.ToString("dd/MM/yyyy");
        }
    }

    [XmlType("Folios")]
    public class FolioSAT
    {
        [XmlElement("UUID")]
        public List<string> UUID { get; set; }

        [XmlElement("EstatusUUID")]
        public List<string> CodigoEstatus { get; set; }
    }

    public class EFolioSAT
    {
        public string UUID { get; set; }
        public string CodigoEstatus { get; set; }
        public string Estatus {
            get
            {
                // Unknown codes, including null, map to an empty string.
                switch (CodigoEstatus)
                {
                    case "201":
                        return "Solicitud en proceso";
                    case "202":
                        return "Solicitud previamente enviada";
                    case "203":
                        return "No encontrado o no corresponde en el emisor.";
                    case "204":
                        return "No aplicable para cancelación";
                    case "205":
                        return "No existe";
                    case "206":
                        return "No corresponde a un CFDI del sector primario";
                    default:
                        return "";
                }
            }
        }

        public EFolioSAT() {}
    }
}

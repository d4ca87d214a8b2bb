/*
 * Turns one XML file, given either as raw bytes or as text, into a filled XML object: header
 * fields, issuer and receiver, totals, tax breakdown, line items and a flat list of every element.
 * Both ObtenerXML overloads load the input into a new XML object and pass it to ProcesarXML.
 * ProcesarXML calls LeerXML to parse the input twice, once as an XDocument and once as an
 * XmlDocument. It then loads code-to-description tables through SAT and reads the fields in one of
 * two ways, chosen by the Comprobante version attribute. Exceptions inside ProcesarXML are caught
 * and reported through Exito and Mensaje, so callers must check Exito. Two helpers serialize an
 * object to a string and copy one stream into another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Data;
using System.Windows.Forms;
using System.Text;

namespace IxdeRex
{
    /// <summary>
    /// Stateless entry points; the only data shared between the steps is the XML object that the
    /// public overloads create and ProcesarXML fills in place.
    /// </summary>
    public static class ArchivosXML
    {
        /// <summary>
        /// Byte-array input: Archivo keeps the file bytes, and LeerXML reads them through a
        /// MemoryStream. On failure the message is logged here a second time, after ProcesarXML has
        /// already logged the original exception, and the partly filled object is still returned.
        /// </summary>
        public static XML ObtenerXML(int IdLicencia, int IdUsuario, byte[] Archivo, string NombreArchivo)
        {
            XML ArchivoXML = new XML();
            ArchivoXML.Archivo = Archivo;
            ArchivoXML.NombreArchivo = NombreArchivo;
            ProcesarXML(IdLicencia, IdUsuario, ArchivoXML);
            if (!ArchivoXML.Exito)
                Error.RegistraExcepcion(IdLicencia, IdUsuario, new Exception(ArchivoXML.Mensaje), "XMLs.cs");
            return ArchivoXML;
        }

        /// <summary>
        /// Text input: only CadenaArchivo is set, so LeerXML takes its string branch. When parsing
        /// finds a leading byte order mark, CadenaArchivo can come back with that mark removed.
        /// </summary>
        public static XML ObtenerXML(int IdLicencia, int IdUsuario, string CadenaXML, string NombreArchivo)
        {
            XML ArchivoXML = new XML();
            ArchivoXML.NombreArchivo = NombreArchivo;
            ArchivoXML.CadenaArchivo = CadenaXML;
            ProcesarXML(IdLicencia, IdUsuario, ArchivoXML);
            if (!ArchivoXML.Exito)
                Error.RegistraExcepcion(IdLicencia, IdUsuario, new Exception(ArchivoXML.Mensaje), "XMLs.cs");
            return ArchivoXML;
        }

        /// <summary>
        /// Fills ArchivoXML in place and never rethrows. Any exception, such as a missing required
        /// attribute, a number that cannot be parsed or a catalog code with no match, ends in the
        /// catch, which sets Exito to false. Fields assigned before the failure keep their values.
        /// </summary>
        private static void ProcesarXML(int IdLicencia, int IdUsuario, XML ArchivoXML)
        {
            try
            {
                // Revisar que sea XML
                if (!ArchivoXML.NombreArchivo.ToLower().EndsWith(".xml"))
                    throw new Exception("El archivo no se reconocio como XML (*.xml)");

                // LeerXML returns both parsers' trees. If neither Archivo nor CadenaArchivo held
                // input, both stay null and the check below rejects the file.
                ResultadoXML ResultadoXML = LeerXML(ArchivoXML);
                XmlDocument XmlDocument = ResultadoXML.XmlDocument;
                XDocument XDocument = ResultadoXML.XDocument;

                if (XmlDocument == null || XDocument == null)
                    throw new Exception("El archivo no se reconocio como XML (*.xml)");

                // The four catalog tables are loaded for every file, even one that later fails.
                // They are used only to turn codes found in attributes into descriptions.
                DataTable TiposComprobante = SAT.ObtenerTiposComprobante(IdLicencia, IdUsuario);
                DataTable MetodosPago = SAT.ObtenerMetodosPago(IdLicencia, IdUsuario);
                DataTable FormasPago = SAT.ObtenerFormasPago(IdLicencia, IdUsuario);
                DataTable Impuestos = SAT.ObtenerImpuestos(IdLicencia, IdUsuario);

                // Descendants of the document includes the root element, in document order, so
                // Numero runs 1, 2, 3 and so on over every element in the file.
                var elementos = XDocument.Descendants();
                int Numero = 1;
                foreach (var Nodo in elementos)
                {
                    NodoXML Nodo_ = new NodoXML();
                    Nodo_.Numero = Numero;
                    Nodo_.Nombre = Nodo.Name.LocalName;
                    // Each attribute renders as name="value", and namespace declarations count as
                    // attributes too. For example, an Emisor with two attributes gives a Valor of
                    // the form a="1" b="2".
                    Nodo_.Valor += string.Join(" ", Nodo.Attributes().Select(Atributo => Atributo.ToString()).ToArray());
                    // The parent is found by local name among the nodes recorded so far, and
                    // FirstOrDefault takes the earliest one. When several elements share a name,
                    // such as a top-level Impuestos and one under a Concepto, every child links to
                    // the first element with that name, not necessarily its real parent.
                    Nodo_.NodoPadre = (Nodo.Parent != null) ? ArchivoXML.NodosXML.FirstOrDefault(Nodo__ => Nodo__.Nombre == Nodo.Parent.Name.LocalName) : null;
                    ArchivoXML.NodosXML.Add(Nodo_);
                    Numero++;
                }

                // Version
                XmlNodeList NodosCompra = XmlDocument.GetElementsByTagName("cfdi:Comprobante");
                // The version is read from lower-case "version" if present, otherwise from
                // "Version". If neither attribute exists, InnerText on null throws and the file
                // fails. "3.3" parses to 3.3D and matches the second branch below. Any version
                // other than 3.2, 3.3 or 4 matches neither branch and leaves only the node list
                // filled.
                if (NodosCompra.Item(0).Attributes["version"] != null)
                    ArchivoXML.Version = Convert.ToDouble(NodosCompra.Item(0).Attributes["version"].InnerText);
                else
                    ArchivoXML.Version = Convert.ToDouble((NodosCompra.Item(0).Attributes["Version"].InnerText));

                // 3.2
                if (ArchivoXML.Version.Equals(3.2D))
                {
                    // Serie y Folio
                    ArchivoXML.Serie = NodosCompra.Item(0).Attributes["serie"] != null ? NodosCompra.Item(0).Attributes["serie"].InnerText : (NodosCompra.Item(0).Attributes["Serie"] != null ? NodosCompra.Item(0).Attributes["Serie"].InnerText : "");
                    // Serie and Folio each accept either spelling and fall back to an empty
                    // string.
                    ArchivoXML.Folio = NodosCompra.Item(0).Attributes["folio"] != null ? NodosCompra.Item(0).Attributes["folio"].InnerText : (NodosCompra.Item(0).Attributes["Folio"] != null ? NodosCompra.Item(0).Attributes["Folio"].InnerText : "");

                    // Tipo de comprobante.
                    ArchivoXML.TipoComprobante = NodosCompra.Item(0).Attributes["TipoDeComprobante"] != null ? TiposComprobante.AsEnumerable().FirstOrDefault(dr => dr["c_TipoDeComprobante"].ToString() == NodosCompra.Item(0).Attributes["TipoDeComprobante"].InnerText)["Descripción"].ToString() : "";

                    // Método de pago
                    ArchivoXML.MetodoPago = NodosCompra.Item(0).Attributes["FormaPago"] != null ? MetodosPago.AsEnumerable().FirstOrDefault(dr => dr["c_MetodoPago"].ToString() == NodosCompra.Item(0).Attributes["FormaPago"].InnerText)["Descripción"].ToString() : "";

                    // Fecha
                    ArchivoXML.Fecha = Convert.ToDateTime(NodosCompra.Item(0).Attributes["fecha"].InnerText);

                    // Subtotal y Total
                    ArchivoXML.SubTotal = Double.Parse((NodosCompra.Item(0).Attributes["subTotal"].InnerText));
                    // Descuento is optional and defaults to 0, while subTotal, total and fecha are
                    // required in this branch.
                    ArchivoXML.Descuento = NodosCompra.Item(0).Attributes["Descuento"] != null ? Double.Parse((NodosCompra.Item(0).Attributes["Descuento"].InnerText)) : 0;
                    ArchivoXML.Total = Double.Parse((NodosCompra.Item(0).Attributes["total"].InnerText));

                    //UUID
                    NodosCompra = XmlDocument.GetElementsByTagName("tfd:TimbreFiscalDigital");
                    // The first tfd:TimbreFiscalDigital element supplies UUID. Tag lookups here
                    // match the prefixed name exactly, so a file that uses other prefixes finds no
                    // element and fails.
                    ArchivoXML.UUID = NodosCompra.Item(0).Attributes["UUID"].Value;

                    // RFC Emisor y Nombre Emisor
                    NodosCompra = XmlDocument.GetElementsByTagName("cfdi:Emisor");
                    // In this branch the lower-case rfc and nombre attributes are both required on
                    // the first cfdi:Emisor.
                    ArchivoXML.RFCEmisor = NodosCompra.Item(0).Attributes["rfc"].InnerText;
                    ArchivoXML.NombreEmisor = NodosCompra.Item(0).Attributes["nombre"].InnerText;

                    // RFC Receptor
                    NodosCompra = XmlDocument.GetElementsByTagName("cfdi:Receptor");
                    ArchivoXML.RFCReceptor = NodosCompra.Item(0).Attributes["rfc"].InnerText;
                    ArchivoXML.NombreReceptor = NodosCompra.Item(0).Attributes["nombre"].InnerText;

                    // Impuestos
                    NodosCompra = XmlDocument.GetElementsByTagName("cfdi:Impuestos");
                    // Only the first cfdi:Impuestos element is read. A missing total leaves the
                    // property at whatever value the XML object already holds.
                    if (NodosCompra.Item(0).Attributes["totalImpuestosTrasladados"] != null)
                        ArchivoXML.ImpuestosTrasladados = double.Parse((NodosCompra.Item(0).Attributes["totalImpuestosTrasladados"].InnerText));
                    if (NodosCompra.Item(0).Attributes["totalImpuestosRetenidos"] != null)
                        ArchivoXML.ImpuestosRetenidos = double.Parse((NodosCompra.Item(0).Attributes["totalImpuestosRetenidos"].InnerText));

                    #region Conceptos
                    // Conceptos    
                    NodosCompra = XmlDocument.GetElementsByTagName("ecfd:Detalle");
                    // Line items come from ecfd:Detalle elements when the file has any. Otherwise
                    // they come from cfdi:Concepto.
                    if (NodosCompra.Count > 0)
                    {
                        foreach (XmlNode Nodo in NodosCompra)
                        {
                            ConceptoXML Concepto = new ConceptoXML();
                            // Every child read here is required. A missing ecfd:NroLinDet, for
                            // example, throws and fails the whole file.
                            Concepto.Numero = int.Parse(Nodo["ecfd:NroLinDet"].InnerText);
                            Concepto.Descripcion = Nodo["ecfd:DscItem"].InnerText;
                            Concepto.Cantidad = Double.Parse(Nodo["ecfd:QtyItem"].InnerText);
                            Concepto.PrecioUnitario = Double.Parse(Nodo["ecfd:PrcNetoItem"].InnerText);
                            Concepto.Importe = Double.Parse(Nodo["ecfd:MontoNetoItem"].InnerText);
                            Concepto.Unidad = Nodo["ecfd:UnmdItem"].InnerText;

                            // For each Detalle, the code scans all CustDetalle elements and takes
                            // the first whose CustDetNroLin text equals this line's NroLinDet. For
                            // example, line "2" takes CustDetAFN_01 from the CustDetalle with
                            // CustDetNroLin "2". With no match, Codigo is left unset.
                            XmlNodeList CustDetalle = XmlDocument.GetElementsByTagName("ecfd:CustDetalle");
                            foreach (XmlNode CustNodo in CustDetalle)
                            {
                                if (Nodo["ecfd:NroLinDet"].InnerText.Equals(CustNodo["ecfd:CustDetNroLin"].InnerText))
                                {
                                    Concepto.Codigo = CustNodo["ecfd:CustDetAFN_01"].InnerText;
                                    break;
                                }
                            }
                            ArchivoXML.Conceptos.Add(Concepto);
                        }
                    }
                    else
                    {
                        NodosCompra = XmlDocument.GetElementsByTagName("cfdi:Concepto");
                        if (NodosCompra.Count > 0)
                        {
                            // Concept numbers are assigned by position, starting at 1, because
                            // cfdi:Concepto carries no line number of its own.
                            int Numero_ = 1;
                            foreach (XmlNode Nodo in NodosCompra)
                            {
                                ConceptoXML Concepto = new ConceptoXML();
                                Concepto.Numero = Numero_;
                                Concepto.Descripcion = Nodo.Attributes["descripcion"].InnerText;
                                Concepto.PrecioUnitario = Double.Parse(Nodo.Attributes["valorUnitario"].InnerText);
                                Concepto.Cantidad = Double.Parse(Nodo.Attributes["cantidad"].InnerText);
                                Concepto.Importe = Double.Parse(Nodo.Attributes["importe"].InnerText);
                                Concepto.ClaveUnidad = (Nodo.Attributes["ClaveUnidad"] != null) ? Nodo.Attributes["ClaveUnidad"].InnerText : "";
                                Concepto.Unidad = Nodo.Attributes["unidad"].InnerText;
                                ArchivoXML.Conceptos.Add(Concepto);
                                Numero_++;
                            }
                        }
                    }
                    #endregion
                }

                // 3.3
                if (ArchivoXML.Version.Equals(3.3D) || ArchivoXML.Version.Equals(4D))
                {
                    // Serie y Folio
                    ArchivoXML.Serie = NodosCompra.Item(0).Attributes["Serie"] != null ? NodosCompra.Item(0).Attributes["Serie"].InnerText : "";
                    ArchivoXML.Folio = NodosCompra.Item(0).Attributes["Folio"] != null ? NodosCompra.Item(0).Attributes["Folio"].InnerText : "";

                    // Tipo de comprobante.
                    ArchivoXML.TipoComprobante = NodosCompra.Item(0).Attributes["TipoDeComprobante"] != null ? TiposComprobante.AsEnumerable().FirstOrDefault(dr => dr["c_TipoDeComprobante"].ToString() == NodosCompra.Item(0).Attributes["TipoDeComprobante"].InnerText)["Descripción"].ToString() : "";

                    // Método de pago
                    ArchivoXML.MetodoPago = NodosCompra.Item(0).Attributes["MetodoPago"] != null ? MetodosPago.AsEnumerable().FirstOrDefault(dr => dr["c_MetodoPago"].ToString() == NodosCompra.Item(0).Attributes["MetodoPago"].InnerText)["Descripcion"].ToString() : "";

                    // Forma de pago
                    ArchivoXML.FormaPago = NodosCompra.Item(0).Attributes["FormaPago"] != null ? FormasPago.AsEnumerable().FirstOrDefault(dr => dr["c_FormaPago"].ToString() == NodosCompra.Item(0).Attributes["FormaPago"].InnerText)["Descripcion"].ToString() : "";

                    // Fecha
                    ArchivoXML.Fecha = Convert.ToDateTime(NodosCompra.Item(0).Attributes["Fecha"].InnerText);

                    // Subtotal y Total
                    ArchivoXML.Descuento = NodosCompra.Item(0).Attributes["Descuento"] != null ? Double.Parse((NodosCompra.Item(0).Attributes["Descuento"].InnerText)) : 0;
                    // Missing SubTotal and Total default to 0.
                    ArchivoXML.SubTotal = NodosCompra.Item(0).Attributes["SubTotal"] != null ? Double.Parse((NodosCompra.Item(0).Attributes["SubTotal"].InnerText)) : 0;
                    ArchivoXML.Total = NodosCompra.Item(0).Attributes["Total"] != null ? Double.Parse((NodosCompra.Item(0).Attributes["Total"].InnerText)) : 0;

                    // Moneda
                    ArchivoXML.Moneda = NodosCompra.Item(0).Attributes["Moneda"] != null ? NodosCompra.Item(0).Attributes["Moneda"].InnerText : "";
                    // A missing TipoCambio defaults to 1, so amounts multiplied by it stay
                    // unchanged. For example, Total 100 with no TipoCambio gives 100 × 1 = 100.
                    ArchivoXML.TipoCambio = NodosCompra.Item(0).Attributes["TipoCambio"] != null ? Double.Parse((NodosCompra.Item(0).Attributes["TipoCambio"].InnerText)) : 1;

                    //UUID
                    NodosCompra = XmlDocument.GetElementsByTagName("tfd:TimbreFiscalDigital");
                    ArchivoXML.UUID = NodosCompra.Item(0).Attributes["UUID"].Value;

                    // RFC Emisor y Nombre Emisor
                    NodosCompra = XmlDocument.GetElementsByTagName("cfdi:Emisor");
                    ArchivoXML.RFCEmisor = NodosCompra.Item(0).Attributes["Rfc"].InnerText;
                    // Rfc is required on both parties, while Nombre is optional and defaults to an
                    // empty string.
                    ArchivoXML.NombreEmisor = NodosCompra.Item(0).Attributes["Nombre"] != null ? NodosCompra.Item(0).Attributes["Nombre"].InnerText : "";

                    // RFC Receptor
                    NodosCompra = XmlDocument.GetElementsByTagName("cfdi:Receptor");
                    ArchivoXML.RFCReceptor = NodosCompra.Item(0).Attributes["Rfc"].InnerText;
                    ArchivoXML.NombreReceptor = NodosCompra.Item(0).Attributes["Nombre"] != null ? NodosCompra.Item(0).Attributes["Nombre"].InnerText : "";

                    // Impuestos generales
                    NodosCompra = XmlDocument.GetElementsByTagName("cfdi:Impuestos");
                    // The loop visits every cfdi:Impuestos element, including those inside
                    // concepts, and each element that carries a total overwrites the previous
                    // value. The result comes from the last such element in document order.
                    foreach (XmlNode Nodo in NodosCompra)
                    {
                        if (Nodo.Attributes["TotalImpuestosTrasladados"] != null)
                            ArchivoXML.ImpuestosTrasladados = Nodo.Attributes["TotalImpuestosTrasladados"] != null ? Double.Parse((Nodo.Attributes["TotalImpuestosTrasladados"].InnerText)) : 0;
                        if (Nodo.Attributes["TotalImpuestosRetenidos"] != null)
                            ArchivoXML.ImpuestosRetenidos = Nodo.Attributes["TotalImpuestosRetenidos"] != null ? Double.Parse((Nodo.Attributes["TotalImpuestosRetenidos"].InnerText)) : 0;
                    }

                    // Desglose Impuestos.
                    foreach (XmlNode Nodo in NodosCompra)
                    {
                        // Only the Impuestos directly under Comprobante is broken down here;
                        // per-concept taxes are gathered into each Concepto further below.
                        if (Nodo.ParentNode == null || Nodo.ParentNode.LocalName != "Comprobante")
                            continue;
                        // The loop walks two levels, a group element and then each tax inside it,
                        // and Tipo keeps that inner element's local name. For example, a group
                        // with two tax children adds two ImpuestoXML entries.
                        foreach (XmlNode ChildNode in Nodo.ChildNodes)
                        {
                            foreach (XmlNode NodoImpuesto in ChildNode.ChildNodes)
                            {
                                ImpuestoXML Impuesto = new ImpuestoXML();
                                Impuesto.Tipo = NodoImpuesto.LocalName;
                                Impuesto.Base = NodoImpuesto.Attributes["Base"] != null ? Double.Parse(NodoImpuesto.Attributes["Base"].InnerText) : 0;
                                Impuesto.Importe = NodoImpuesto.Attributes["Importe"] != null ? Double.Parse(NodoImpuesto.Attributes["Importe"].InnerText) : 0;
                                // Base, Importe and TasaOCuota default to 0 when absent. For
                                // example, TasaOCuota "0.160000" parses to 0.16.
                                Impuesto.TasaOCuota = NodoImpuesto.Attributes["TasaOCuota"] != null ? Double.Parse(NodoImpuesto.Attributes["TasaOCuota"].InnerText) : 0;
                                Impuesto.TipoFactor = NodoImpuesto.Attributes["TipoFactor"] != null ? NodoImpuesto.Attributes["TipoFactor"].InnerText : "";
                                Impuesto.Impuesto = NodoImpuesto.Attributes["Impuesto"] != null ? Impuestos.AsEnumerable().FirstOrDefault(dr => dr["c_Impuesto"].ToString() == NodoImpuesto.Attributes["Impuesto"].InnerText)["Descripcion"].ToString() : "";
                                ArchivoXML.DesgloseImpuestos.Add(Impuesto);
                            }
                        }
                    }

                    #region Conceptos
                    // Conceptos    
                    NodosCompra = XmlDocument.GetElementsByTagName("ecfd:Detalle");
                    if (NodosCompra.Count > 0)
                    {
                        foreach (XmlNode Nodo in NodosCompra)
                        {
                            ConceptoXML Concepto = new ConceptoXML();
                            // Unlike the 3.2 branch, a missing child here falls back to 0 or an
                            // empty string instead of failing. The CustDetalle match below still
                            // reads ecfd:NroLinDet directly and throws if it is missing.
                            Concepto.Numero = Nodo["ecfd:NroLinDet"] != null ? int.Parse(Nodo["ecfd:NroLinDet"].InnerText) : 0;
                            Concepto.Descripcion = Nodo["ecfd:DscItem"] != null ? Nodo["ecfd:DscItem"].InnerText : "";
                            Concepto.Cantidad = Nodo["ecfd:QtyItem"] != null ? Double.Parse(Nodo["ecfd:QtyItem"].InnerText) : 0;
                            Concepto.PrecioUnitario = Nodo["ecfd:PrcNetoItem"] != null ? Double.Parse(Nodo["ecfd:PrcNetoItem"].InnerText) : 0;
                            Concepto.Importe = Nodo["ecfd:MontoNetoItem"] != null ? Double.Parse(Nodo["ecfd:MontoNetoItem"].InnerText) : 0;

                            // Unidad prefers UnmdItem, then ClaveUnidad. If neither exists, Unidad
                            // keeps its initial value.
                            if (Nodo["ecfd:UnmdItem"] != null)
                                Concepto.Unidad = Nodo["ecfd:UnmdItem"].InnerText;
                            else if (Nodo["ecfd:ClaveUnidad"] != null)
                                Concepto.Unidad = Nodo["ecfd:ClaveUnidad"].InnerText;

                            XmlNodeList CustDetalle = XmlDocument.GetElementsByTagName("ecfd:CustDetalle");
                            foreach (XmlNode CustNodo in CustDetalle)
                            {
                                if (Nodo["ecfd:NroLinDet"].InnerText.Equals(CustNodo["ecfd:CustDetNroLin"].InnerText))
                                {
                                    // In this branch the product code comes from CustDetAFN_14 of
                                    // the matching CustDetalle.
                                    Concepto.Codigo = CustNodo["ecfd:CustDetAFN_14"].InnerText;
                                    break;
                                }
                            }
                            ArchivoXML.Conceptos.Add(Concepto);
                        }
                    }
                    else
                    {
                        NodosCompra = XmlDocument.GetElementsByTagName("cfdi:Concepto");
                        if (NodosCompra.Count > 0)
                        {
                            int Numero_ = 1;
                            foreach (XmlNode Nodo in NodosCompra)
                            {
                                ConceptoXML Concepto = new ConceptoXML();
                                Concepto.Numero = Numero_;
                                // Every attribute of a 3.3 or 4 concept is optional. Text fields
                                // default to an empty string, and numbers default to 0.
                                Concepto.Descripcion = (Nodo.Attributes["Descripcion"] != null) ? Nodo.Attributes["Descripcion"].InnerText : ""; ;
                                Concepto.Codigo = (Nodo.Attributes["NoIdentificacion"] != null) ? Nodo.Attributes["NoIdentificacion"].InnerText : "";
                                Concepto.ClaveProdServ = (Nodo.Attributes["ClaveProdServ"] != null) ? Nodo.Attributes["ClaveProdServ"].InnerText : "";
                                Concepto.PrecioUnitario = (Nodo.Attributes["ValorUnitario"] != null) ? Double.Parse(Nodo.Attributes["ValorUnitario"].InnerText) : 0;
                                Concepto.Descuento = (Nodo.Attributes["Descuento"] != null) ? Double.Parse(Nodo.Attributes["Descuento"].InnerText) : 0;
                                Concepto.Cantidad = (Nodo.Attributes["Cantidad"] != null) ? Double.Parse(Nodo.Attributes["Cantidad"].InnerText) : 0;
                                Concepto.Importe = (Nodo.Attributes["Importe"] != null) ? Double.Parse(Nodo.Attributes["Importe"].InnerText) : 0;
                                Concepto.ClaveUnidad = (Nodo.Attributes["ClaveUnidad"] != null) ? Nodo.Attributes["ClaveUnidad"].InnerText : "";
                                Concepto.Unidad = (Nodo.Attributes["Unidad"] != null) ? Nodo.Attributes["Unidad"].InnerText : "";
                                // This assignment runs after the previous one, so Unidad ends up
                                // holding ClaveUnidad, or an empty string when ClaveUnidad is
                                // absent.
                                Concepto.Unidad = (Nodo.Attributes["ClaveUnidad"] != null) ? Nodo.Attributes["ClaveUnidad"].InnerText : "";

                                // Impuestos del concepto
                                foreach (XmlNode ChildNode in Nodo.ChildNodes)
                                {
                                    // Taxes are taken only from an Impuestos child of this
                                    // concept. Its grandchildren are read with the same two-level
                                    // walk and defaults as the top-level breakdown.
                                    if (ChildNode.LocalName == "Impuestos")
                                    {
                                        foreach (XmlNode ChildNode_ in ChildNode.ChildNodes)
                                        {
                                            foreach (XmlNode NodoImpuesto in ChildNode_.ChildNodes)
                                            {
                                                ImpuestoXML Impuesto = new ImpuestoXML();
                                                Impuesto.Tipo = NodoImpuesto.LocalName;
                                                Impuesto.Base = NodoImpuesto.Attributes["Base"] != null ? Double.Parse(NodoImpuesto.Attributes["Base"].InnerText) : 0;
                                                Impuesto.Importe = NodoImpuesto.Attributes["Importe"] != null ? Double.Parse(NodoImpuesto.Attributes["Importe"].InnerText) : 0;
                                                Impuesto.TasaOCuota = NodoImpuesto.Attributes["TasaOCuota"] != null ? Double.Parse(NodoImpuesto.Attributes["TasaOCuota"].InnerText) : 0;
                                                Impuesto.TipoFactor = NodoImpuesto.Attributes["TipoFactor"] != null ? NodoImpuesto.Attributes["TipoFactor"].InnerText : "";
                                                Impuesto.Impuesto = NodoImpuesto.Attributes["Impuesto"] != null ? Impuestos.AsEnumerable().FirstOrDefault(dr => dr["c_Impuesto"].ToString() == NodoImpuesto.Attributes["Impuesto"].InnerText)["Descripcion"].ToString() : "";
                                                Concepto.Impuestos.Add(Impuesto);
                                            }
                                        }
                                    }
                                }

                                ArchivoXML.Conceptos.Add(Concepto);
                                Numero_++;
                            }
                        }
                    }
                    #endregion
                }

                // With byte input the text is rebuilt from the bytes as UTF-8, so callers get the
                // file content in CadenaArchivo whichever overload they used.
                if (ArchivoXML.CadenaArchivo == string.Empty)
                    ArchivoXML.CadenaArchivo = Encoding.UTF8.GetString(ArchivoXML.Archivo);
                // Exito is set only here, after every earlier step has completed without throwing.
                ArchivoXML.Exito = true;
            }
            catch (Exception Ex)
            {
                ArchivoXML.Exito = false;
                // Mensaje combines the file name with the exception text, and ObtenerXML later
                // turns it into a new exception for its own log entry.
                ArchivoXML.Mensaje = "Error, No fue posible leer el XML: " + ArchivoXML.NombreArchivo + ", " + Ex.Message;
                Error.RegistraExcepcion(IdLicencia, IdUsuario, Ex, "ArchivosXML.cs");
            }
        }

        /// <summary>
        /// Parses the input into both tree types. Bytes take priority over text when both are set.
        /// Exceptions are rethrown to ProcesarXML.
        /// </summary>
        private static ResultadoXML LeerXML(XML ArchivoXML)
        {
            ResultadoXML ResultadoXML = new ResultadoXML();
            try
            {
                if (ArchivoXML.Archivo != null)
                {
                    // XmlReader.Create on the stream lets the reader detect the encoding from a
                    // byte order mark or the XML declaration.
                    using (var Memory = new MemoryStream(ArchivoXML.Archivo))
                    {
                        using (XmlReader XmlReader = XmlReader.Create(Memory))
                        {
                            ResultadoXML.XDocument = XDocument.Load(XmlReader);
                        }
                    }
                    // A second MemoryStream is needed because the first was read to the end and
                    // disposed when the XDocument was loaded.
                    using (var Memory = new MemoryStream(ArchivoXML.Archivo))
                    {
                        ResultadoXML.XmlDocument = new XmlDocument();
                        ResultadoXML.XmlDocument.Load(Memory);
                    }
                }
                else if (ArchivoXML.CadenaArchivo != string.Empty)
                {
                    // The text is parsed once as it is. If either parser throws, the text is tried
                    // again without a leading UTF-8 byte order mark.
                    try
                    {
                        ResultadoXML.XDocument = XDocument.Parse(ArchivoXML.CadenaArchivo);
                        ResultadoXML.XmlDocument = new XmlDocument();
                        ResultadoXML.XmlDocument.LoadXml(ArchivoXML.CadenaArchivo);
                    }
                    catch
                    {
                        // Decoding the UTF-8 preamble gives the one-character string that a byte
                        // order mark becomes when bytes are read as text. Removing it is written
                        // back to ArchivoXML, so the stored text changes too. If the second
                        // attempt also throws, the exception leaves this catch and reaches the
                        // outer catch.
                        string byteOrderMarkUtf8 = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
                        if (ArchivoXML.CadenaArchivo.StartsWith(byteOrderMarkUtf8))
                            ArchivoXML.CadenaArchivo = ArchivoXML.CadenaArchivo.Remove(0, byteOrderMarkUtf8.Length);
                        ResultadoXML.XDocument = XDocument.Parse(ArchivoXML.CadenaArchivo);
                        ResultadoXML.XmlDocument = new XmlDocument();
                        ResultadoXML.XmlDocument.LoadXml(ArchivoXML.CadenaArchivo);
                    }
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            return ResultadoXML;
        }

        /// <summary>
        /// Serializes source with XmlSerializer for the given type into memory and returns the
        /// result as text. After Flush, the stream is rewound to position 0 and read back with the
        /// same encoding. The writer may emit a byte order mark; StreamReader consumes a leading
        /// mark when reading, so the returned string starts with the XML declaration.
        /// </summary>
        public static string ToString(object source, Type type, Encoding encoding)
        {
            string output;

            using (MemoryStream innerStream = new MemoryStream())
            {
                var serializer = new XmlSerializer(type);
                using (XmlTextWriter textWriter = new XmlTextWriter(innerStream, encoding))
                {
                    serializer.Serialize(textWriter, source);
                    textWriter.Flush();
                    using (StreamReader stream = new StreamReader(innerStream, encoding))
                    {
                        // Without rewinding, the reader would start at the end of the written data
                        // and return an empty string.
                        innerStream.Position = 0;

                        output = stream.ReadToEnd();
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Extension method that copies from the current position of input to its end into output,
        /// in chunks of at most the buffer size. For example, 40,000 bytes can arrive as 16,384 +
        /// 16,384 + 7,232 before Read returns 0. Neither stream is rewound, flushed or closed.
        /// </summary>
        public static void CopyStreamTo(this Stream input, Stream output)
        {
            var buffer = new byte[16 * 1024]; // Fairly arbitrary size
            int bytesRead;

            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }
    }

    /// <summary>
    /// Holds the two parsed forms of one file, which ProcesarXML uses side by side. Both stay null
    /// when LeerXML had no input to parse.
    /// </summary>
    class ResultadoXML
    {
        public XmlDocument XmlDocument { get; set; }
        public XDocument XDocument { get; set; }
    }
}

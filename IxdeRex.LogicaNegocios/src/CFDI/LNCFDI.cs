/*
 * Builds a ComprobanteCFDI object model from one of two inputs: an XML invoice document, or a
 * pipe-delimited text in which each line starts with a four-digit record code. The XML path finds
 * the cfdi:Comprobante element and its children by qualified tag name and fills the model and its
 * complements in one pass; any exception turns into a single message and a null result. The text
 * path splits the input into lines and sends each one by its code to a ProcesaLinea handler. Local
 * cursors hold the latest concept, relation type, payments complement, payment and related
 * document, so child records attach to the last parent line seen. Text handlers record problems in
 * the shared error list and keep going, so that path usually returns a partly filled model
 * together with its messages, while ObtenerDecimales and the TrimTxtLine extension are small
 * helpers used alongside.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;

namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Static class with no fields: each method works only on its arguments and locals, so calls
    /// share no state through this class. It has to be static and non-generic because TrimTxtLine
    /// at the end is declared as an extension method.
    /// </summary>
    public static class LNCFDI
    {
        /// <summary>
        /// Obtiene una instancia de la clase ComprobanteCFDI a partir de una cadena con el contenido
        /// del comprobante XML
        /// </summary>
        /// <param name="cfdiString">Contenido del comprobante XML</param>
        /// <param name="Errores">Devuelve la lista de errores en la carga del XML</param>
        /// <returns>El comprobante cargado, o null si ocurrió un error</returns>
        public static ComprobanteCFDI GetComprobanteFromXML(string cfdiString, List<string> Errores)
        {
            // Numeric format string handed to the children built below: concepts, their taxes,
            // payments, related documents and the addenda. The ComprobanteCFDI and
            // ReciboElectronicoDePagos20 constructors receive the same text as a literal instead.
            string FormatoNumerico = "F2";
            // Stays null until parsing starts. The catch sets it back to null, so the caller gets
            // null whenever any step throws, and never a half-filled model.
            ComprobanteCFDI comprobante = null;
            // When the caller passes null, messages go into a fresh local list that the caller
            // cannot read, so a list must be passed to learn why null came back. An existing list
            // is not cleared here, unlike in GetComprobanteFromTXT, so messages pile up across
            // calls that share it.
            if (Errores == null) Errores = new List<string>();

            try
            {
                // The code below writes straight into comprobante.Emisor, Receptor,
                // InformacionGlobal, ImpuestosTrasladados, ImpuestosRetenidos and the collections
                // without creating them, so it relies on this constructor to supply them.
                comprobante = new ComprobanteCFDI("F2");
                XmlDocument document = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // input refers to, so parsing depends on the string alone.
                document.XmlResolver = null;
                // Malformed XML throws XmlException here. The outer catch records its message and
                // the method returns null.
                document.LoadXml(cfdiString);

                // GetElementsByTagName compares the qualified name with the prefix included, so
                // the literal prefix cfdi is required and the same namespace under another prefix
                // is not found. The search covers the whole document, and the XmlNodeList indexer
                // returns null for an empty list, which the null check below relies on.
                XmlElement comprobanteXML = (XmlElement)document.GetElementsByTagName("cfdi:Comprobante")?[0];
                // Without a cfdi:Comprobante element the CFDIException message becomes the entry
                // added to Errores, and nothing else is read.
                if(comprobanteXML == null) throw new CFDIException("No se encontro el elemento cfdi:Comprobante");

                // Text attributes are read with ?.Value, so a missing attribute is stored as null
                // on the model instead of throwing.
                comprobante.Version = comprobanteXML.Attributes["Version"]?.Value;
                comprobante.Serie = comprobanteXML.Attributes["Serie"]?.Value;
                comprobante.Folio = comprobanteXML.Attributes["Folio"]?.Value;
                // Convert.ToDateTime parses with the current culture. A missing Fecha passes null
                // and yields DateTime.MinValue, while unparsable text throws FormatException and
                // makes the whole load return null.
                comprobante.Fecha = Convert.ToDateTime(comprobanteXML.Attributes["Fecha"]?.Value);
                comprobante.Sello = comprobanteXML.Attributes["Sello"]?.Value;
                comprobante.FormaPago = comprobanteXML.Attributes["FormaPago"]?.Value;
                comprobante.NoCertificado = comprobanteXML.Attributes["NoCertificado"]?.Value;
                comprobante.Certificado = comprobanteXML.Attributes["Certificado"]?.Value;
                comprobante.CondicionesDePago = comprobanteXML.Attributes["CondicionesDePago"]?.Value;
                comprobante.SubTotal = Convert.ToDouble(comprobanteXML.Attributes["SubTotal"]?.Value);
                comprobante.Descuento = XMLUtils.NullOrValueDouble(comprobanteXML.Attributes["Descuento"]?.Value);
                comprobante.Moneda = comprobanteXML.Attributes["Moneda"]?.Value;
                comprobante.TipoCambio = XMLUtils.NullOrValueDouble(comprobanteXML.Attributes["TipoCambio"]?.Value);
                comprobante.Total = Convert.ToDouble(comprobanteXML.Attributes["Total"]?.Value);
                comprobante.TipoDeComprobante = comprobanteXML.Attributes["TipoDeComprobante"]?.Value;
                comprobante.Exportacion = comprobanteXML.Attributes["Exportacion"]?.Value;
                comprobante.MetodoPago = comprobanteXML.Attributes["MetodoPago"]?.Value;
                comprobante.LugarExpedicion = comprobanteXML.Attributes["LugarExpedicion"]?.Value;
                comprobante.Confirmacion = comprobanteXML.Attributes["Confirmacion"]?.Value;

                // Searches every descendant of cfdi:Comprobante, not just its direct children, and
                // takes the first match in document order.
                XmlElement informacionGlobalXML = (XmlElement)comprobanteXML.GetElementsByTagName("cfdi:InformacionGlobal")?[0];
                
                if(informacionGlobalXML != null)
                {
                    // These three reads use .Value without ?., so an InformacionGlobal element
                    // that lacks any of them throws NullReferenceException and the whole load
                    // returns null. The year comes from the attribute named Año and is stored in
                    // Anios.
                    comprobante.InformacionGlobal.Periodicidad = informacionGlobalXML.Attributes["Periodicidad"].Value;
                    comprobante.InformacionGlobal.Meses = informacionGlobalXML.Attributes["Meses"].Value;
                    comprobante.InformacionGlobal.Anios = informacionGlobalXML.Attributes["Año"].Value;
                }

                // Related CFDIs are optional. Only the first cfdi:CfdiRelacionados container is
                // read, and without it CFDIsRelacionados is left as the constructor made it.
                XmlElement cfdiRelacionadosXML = (XmlElement)comprobanteXML.GetElementsByTagName("cfdi:CfdiRelacionados")?[0];
                if(cfdiRelacionadosXML != null)
                {
                    XmlNodeList cfdiRelacionados = cfdiRelacionadosXML.GetElementsByTagName("cfdi:CfdiRelacionado");
                    foreach(XmlElement cfdi in cfdiRelacionados)
                    {
                        // Each UUID is paired with the TipoRelacion of the container element, so
                        // every entry read from one container shares the same relation type.
                        // Duplicated UUIDs are added as separate entries.
                        comprobante.CFDIsRelacionados.Add(new CfdiRelacionado()
                        {
                            TipoRelacion = cfdiRelacionadosXML.Attributes["TipoRelacion"]?.Value,
                            UUID = cfdi.Attributes["UUID"]?.Value
                        });
                    }    
                }

                XmlElement emisorXML = (XmlElement)comprobanteXML.GetElementsByTagName("cfdi:Emisor")?[0];
                // Emisor, Receptor and Conceptos are mandatory. When one is missing, a
                // CFDIException is thrown, its message is added to Errores and the method returns
                // null.
                if (emisorXML == null) throw new CFDIException("No se encontro el elemento cfdi:Emisor");

                // Emisor attributes are copied as text; absent ones become null and cannot fail
                // the load.
                comprobante.Emisor.Rfc = emisorXML.Attributes["Rfc"]?.Value;
                comprobante.Emisor.Nombre = emisorXML.Attributes["Nombre"]?.Value;
                comprobante.Emisor.RegimenFiscal = emisorXML.Attributes["RegimenFiscal"]?.Value;
                comprobante.Emisor.FacAtrAdquirente = emisorXML.Attributes["FacAtrAdquirente"]?.Value;

                // Receptor is required in the same way as Emisor. Its seven attributes are copied
                // as text, with null for any that are absent.
                XmlElement receptorXML = (XmlElement)comprobanteXML.GetElementsByTagName("cfdi:Receptor")?[0];
                if (receptorXML == null) throw new CFDIException("No se encontro el elemento cfdi:Receptor");

                comprobante.Receptor.Rfc = receptorXML.Attributes["Rfc"]?.Value;
                comprobante.Receptor.Nombre = receptorXML.Attributes["Nombre"]?.Value;
                comprobante.Receptor.DomicilioFiscalReceptor = receptorXML.Attributes["DomicilioFiscalReceptor"]?.Value;
                comprobante.Receptor.ResidenciaFiscal = receptorXML.Attributes["ResidenciaFiscal"]?.Value;
                comprobante.Receptor.NumRegIdTrib = receptorXML.Attributes["NumRegIdTrib"]?.Value;
                comprobante.Receptor.RegimenFiscalReceptor = receptorXML.Attributes["RegimenFiscalReceptor"]?.Value;
                comprobante.Receptor.UsoCFDI = receptorXML.Attributes["UsoCFDI"]?.Value;

                // cfdi:Conceptos is looked up anywhere under the root, and its first match
                // supplies the concept list.
                XmlElement conceptosXML = (XmlElement)comprobanteXML.GetElementsByTagName("cfdi:Conceptos")?[0];
                if (conceptosXML == null) throw new CFDIException("No se encontro el elemento cfdi:Conceptos");

                // One Concepto per cfdi:Concepto element, in document order. Each is built with
                // FormatoNumerico and is appended at the end of the loop body, after its taxes
                // have been read.
                foreach(XmlElement conceptoXML in conceptosXML.GetElementsByTagName("cfdi:Concepto"))
                {
                    Concepto concepto = new Concepto(FormatoNumerico);
                    concepto.ClaveProdServ = conceptoXML.Attributes["ClaveProdServ"]?.Value;
                    concepto.NoIdentificacion = conceptoXML.Attributes["NoIdentificacion"]?.Value;
                    // Cantidad, ValorUnitario and Importe are read as required numbers: missing
                    // gives 0, unparsable aborts the load. Descuento is read through
                    // NullOrValueDouble.
                    concepto.Cantidad = Convert.ToDouble(conceptoXML.Attributes["Cantidad"]?.Value);
                    concepto.ClaveUnidad = conceptoXML.Attributes["ClaveUnidad"]?.Value;
                    concepto.Unidad = conceptoXML.Attributes["Unidad"]?.Value;
                    concepto.Descripcion = conceptoXML.Attributes["Descripcion"]?.Value;
                    concepto.ValorUnitario = Convert.ToDouble(conceptoXML.Attributes["ValorUnitario"]?.Value);
                    concepto.Importe = Convert.ToDouble(conceptoXML.Attributes["Importe"]?.Value);
                    concepto.Descuento = XMLUtils.NullOrValueDouble(conceptoXML.Attributes["Descuento"]?.Value);
                    concepto.ObjetoImp = conceptoXML.Attributes["ObjetoImp"]?.Value;

                    // The first cfdi:Impuestos inside this concept. A concept without one skips
                    // the block and keeps empty tax lists.
                    XmlElement impuestosConceptoXML = (XmlElement)conceptoXML.GetElementsByTagName("cfdi:Impuestos")?[0];
                    if (impuestosConceptoXML != null)
                    {
                        // Both lookups run inside the concept's own Impuestos element, so they
                        // cannot reach the comprobante-level totals or another concept's taxes.
                        XmlElement trasladosConceptoXML = (XmlElement)impuestosConceptoXML.GetElementsByTagName("cfdi:Traslados")?[0];
                        XmlElement retencionesConceptoXML = (XmlElement)impuestosConceptoXML.GetElementsByTagName("cfdi:Retenciones")?[0];

                        if(trasladosConceptoXML != null)
                        {
                            foreach(XmlElement trasladoConceptoXML in trasladosConceptoXML.GetElementsByTagName("cfdi:Traslado"))
                            {
                                // A new TrasladoConcepto per cfdi:Traslado element, each appended
                                // in document order.
                                TrasladoConcepto trasladoConcepto = new TrasladoConcepto(FormatoNumerico);
                                trasladoConcepto.Base = Convert.ToDouble(trasladoConceptoXML.Attributes["Base"]?.Value);
                                trasladoConcepto.Impuesto = trasladoConceptoXML.Attributes["Impuesto"]?.Value;
                                trasladoConcepto.TipoFactor = trasladoConceptoXML.Attributes["TipoFactor"]?.Value;
                                trasladoConcepto.TasaOCuota = XMLUtils.NullOrValueDouble(trasladoConceptoXML.Attributes["TasaOCuota"]?.Value);
                                trasladoConcepto.Importe = XMLUtils.NullOrValueDouble(trasladoConceptoXML.Attributes["Importe"]?.Value);
                                concepto.TrasladosConcepto.Add(trasladoConcepto);
                            }
                        }

                        if (retencionesConceptoXML != null)
                        {
                            foreach (XmlElement retencionConceptoXML in retencionesConceptoXML.GetElementsByTagName("cfdi:Retencion"))
                            {
                                RetencionConcepto retencionConcepto = new RetencionConcepto(FormatoNumerico);
                                retencionConcepto.Base = Convert.ToDouble(retencionConceptoXML.Attributes["Base"]?.Value);
                                retencionConcepto.Impuesto = retencionConceptoXML.Attributes["Impuesto"]?.Value;
                                retencionConcepto.TipoFactor = retencionConceptoXML.Attributes["TipoFactor"]?.Value;
                                retencionConcepto.TasaOCuota = Convert.ToDouble(retencionConceptoXML.Attributes["TasaOCuota"]?.Value);
                                retencionConcepto.Importe = Convert.ToDouble(retencionConceptoXML.Attributes["Importe"]?.Value);
                                concepto.RetencionesConcepto.Add(retencionConcepto);
                            }
                        }


                    }
                    // The concept enters the list only after its taxes are read. If any tax value
                    // throws, the whole method returns null, so the caller never sees a partly
                    // built concept.
                    comprobante.Conceptos.Add(concepto);
                }

                // Se busca el primer hijo directo del cfdi:Comprobante que se llame cfdi:Impuestos 
                XmlElement impuestosXML = null;
                // Direct children are scanned because GetElementsByTagName searches descendants
                // and would return a concept's cfdi:Impuestos whenever a concept appears earlier
                // in the document.
                foreach(XmlElement nodo in comprobanteXML.ChildNodes)
                {
                    // Name is the qualified name, so the child must use the prefix cfdi exactly.
                    if(nodo.Name == "cfdi:Impuestos")
                    {
                        impuestosXML = nodo;
                        // Both totals are read from the same element through NullOrValueDouble, so
                        // a comprobante that carries only transfers still reaches this line for
                        // the retention total without failing.
                        comprobante.ImpuestosTrasladados.TotalImpuestosTrasladados = XMLUtils.NullOrValueDouble(impuestosXML.Attributes["TotalImpuestosTrasladados"]?.Value);
                        comprobante.ImpuestosRetenidos.TotalImpuestosRetenidos = XMLUtils.NullOrValueDouble(impuestosXML.Attributes["TotalImpuestosRetenidos"]?.Value);

                        // These lookups start at the comprobante-level Impuestos element, so
                        // concept-level Traslados and Retenciones are out of their reach.
                        XmlElement trasladosXML = (XmlElement)impuestosXML.GetElementsByTagName("cfdi:Traslados")?[0];
                        XmlElement retencionesXML = (XmlElement)impuestosXML.GetElementsByTagName("cfdi:Retenciones")?[0];

                        if (trasladosXML != null)
                        {
                            foreach(XmlElement trasladoXML in trasladosXML.GetElementsByTagName("cfdi:Traslado"))
                            {
                                TrasladoComprobante trasladoComprobante = new TrasladoComprobante(FormatoNumerico);
                                // Base of a comprobante-level transfer is required (missing gives
                                // 0); rate and amount go through NullOrValueDouble.
                                trasladoComprobante.Base = Convert.ToDouble(trasladoXML.Attributes["Base"]?.Value);
                                trasladoComprobante.Impuesto = trasladoXML.Attributes["Impuesto"]?.Value;
                                trasladoComprobante.TipoFactor = trasladoXML.Attributes["TipoFactor"]?.Value;
                                trasladoComprobante.TasaOCuota = XMLUtils.NullOrValueDouble(trasladoXML.Attributes["TasaOCuota"]?.Value);
                                trasladoComprobante.Importe = XMLUtils.NullOrValueDouble(trasladoXML.Attributes["Importe"]?.Value);

                                comprobante.ImpuestosTrasladados.Traslados.Add(trasladoComprobante);
                            }
                        }

                        if(retencionesXML != null)
                        {
                            foreach(XmlElement retencionXML in retencionesXML.GetElementsByTagName("cfdi:Retencion"))
                            {
                                RetencionComprobante retencionComprobante = new RetencionComprobante(FormatoNumerico);
                                retencionComprobante.Impuesto = retencionXML.Attributes["Impuesto"]?.Value;
                                retencionComprobante.Importe = Convert.ToDouble(retencionXML.Attributes["Importe"]?.Value);

                                comprobante.ImpuestosRetenidos.Retenciones.Add(retencionComprobante);
                            }
                        }

                        // Stops at the first matching child, so any later cfdi:Impuestos children
                        // are ignored.
                        break;
                    }
                }


                //Procesa los Complementos
                XmlElement complementoXML = (XmlElement)comprobanteXML.GetElementsByTagName("cfdi:Complemento")?[0];
                // ImpuestosLocales and TimbreFiscalDigital are searched under the whole
                // comprobante element, not under cfdi:Complemento; only the payments lookup below
                // is scoped to the complementoXML found just above. The order of these blocks
                // fixes the order of comprobante.Complementos: local taxes, then the stamp, then
                // payments.
                XmlElement implocalXML = (XmlElement)comprobanteXML.GetElementsByTagName("implocal:ImpuestosLocales")?[0];
                if (implocalXML != null)
                {
                    // At most one ImpuestosLocales complement is added by this method, because
                    // only the first match is read.
                    ImpuestosLocales impuestosLocales = new ImpuestosLocales();
                    // Every ImpuestosLocales attribute is read without ?., so a missing one throws
                    // and the load returns null. TotaldeRetenciones is kept both as text and as a
                    // number, TotaldeTraslados only as text.
                    impuestosLocales.Version = implocalXML.Attributes["version"].Value;
                    impuestosLocales.TotaldeRetencionesTXT = implocalXML.Attributes["TotaldeRetenciones"].Value;
                    impuestosLocales.TotaldeTrasladosTXT = implocalXML.Attributes["TotaldeTraslados"].Value;
                    impuestosLocales.TotaldeRetenciones = Convert.ToDouble(implocalXML.Attributes["TotaldeRetenciones"].Value);

                    // Searches the whole comprobante and keeps only the first RetencionesLocales
                    // element, whose three values are stored as text; its attributes are also read
                    // without ?..
                    XmlElement retencionesXML = (XmlElement)comprobanteXML.GetElementsByTagName("implocal:RetencionesLocales")?[0];
                    if (retencionesXML != null)
                    {
                        impuestosLocales.RetencionesLocales.ImpLocRetenido = retencionesXML.Attributes["ImpLocRetenido"].Value;
                        impuestosLocales.RetencionesLocales.TasadeRetencion = retencionesXML.Attributes["TasadeRetencion"].Value;
                        impuestosLocales.RetencionesLocales.Importe = retencionesXML.Attributes["Importe"].Value;
                    }

                    // Added after its optional retention is filled, so the complement is complete
                    // when it enters the list.
                    comprobante.Complementos.Add(impuestosLocales);
                }


                XmlElement tfdXML = (XmlElement)comprobanteXML.GetElementsByTagName("tfd:TimbreFiscalDigital")?[0];
                if(tfdXML != null)
                {
                    // The stamp is optional; without tfd:TimbreFiscalDigital no stamp complement
                    // is added.
                    TimbreFiscalDigital timbre = new TimbreFiscalDigital();
                    // All seven stamp attributes are read without ?., so a missing one throws
                    // NullReferenceException and the load fails. FechaTimbrado is parsed with
                    // Convert.ToDateTime under the current culture.
                    timbre.Version = tfdXML.Attributes["Version"].Value;
                    timbre.UUID = tfdXML.Attributes["UUID"].Value;
                    timbre.FechaTimbrado = Convert.ToDateTime(tfdXML.Attributes["FechaTimbrado"].Value);
                    timbre.RfcProvCertif = tfdXML.Attributes["RfcProvCertif"].Value;
                    timbre.SelloCFD = tfdXML.Attributes["SelloCFD"].Value;
                    timbre.NoCertificadoSAT = tfdXML.Attributes["NoCertificadoSAT"].Value;
                    timbre.SelloSAT = tfdXML.Attributes["SelloSAT"].Value;

                    comprobante.Complementos.Add(timbre);
                }



                // The ?. on complementoXML makes the payments complement optional: with no
                // cfdi:Complemento the chain yields null and the whole block is skipped.
                XmlElement pagos20XML = (XmlElement)complementoXML?.GetElementsByTagName("pago20:Pagos")?[0];
                if (pagos20XML != null)
                {
                    // The payments complement is built with the literal F2, while its payments,
                    // documents and taxes receive FormatoNumerico.
                    ReciboElectronicoDePagos20 pagos20 = new ReciboElectronicoDePagos20("F2");
                    pagos20.Version = pagos20XML.Attributes["Version"]?.Value;

                    // Totales is optional; when the element is absent, pagos20.Totales keeps
                    // whatever the constructor gave it.
                    XmlElement totales20XML = (XmlElement)pagos20XML.GetElementsByTagName("pago20:Totales")?[0];
                    if(totales20XML != null)
                    {
                        pagos20.Totales.TotalRetencionesIVA = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalRetencionesIVA"]?.Value);
                        pagos20.Totales.TotalRetencionesISR = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalRetencionesISR"]?.Value);
                        pagos20.Totales.TotalRetencionesIEPS = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalRetencionesIEPS"]?.Value);
                        pagos20.Totales.TotalTrasladosBaseIVA16 = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalTrasladosBaseIVA16"]?.Value);
                        pagos20.Totales.TotalTrasladosImpuestoIVA16 = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalTrasladosImpuestoIVA16"]?.Value);
                        pagos20.Totales.TotalTrasladosBaseIVA8 = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalTrasladosBaseIVA8"]?.Value);
                        pagos20.Totales.TotalTrasladosImpuestoIVA8 = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalTrasladosImpuestoIVA8"]?.Value);
                        pagos20.Totales.TotalTrasladosBaseIVA0 = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalTrasladosBaseIVA0"]?.Value);
                        pagos20.Totales.TotalTrasladosImpuestoIVA0 = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalTrasladosImpuestoIVA0"]?.Value);
                        pagos20.Totales.TotalTrasladosBaseIVAExento = XMLUtils.NullOrValueDouble(totales20XML.Attributes["TotalTrasladosBaseIVAExento"]?.Value);
                        pagos20.Totales.MontoTotalPagos = Convert.ToDouble(totales20XML.Attributes["MontoTotalPagos"]?.Value);
                    }

                    // Matches the exact qualified name pago20:Pago, so the pago20:Pagos container
                    // itself is not included. Each match becomes one Pago20 in document order.
                    XmlNodeList XmlListPagos = pagos20XML.GetElementsByTagName("pago20:Pago");
                    foreach (XmlElement pago20XML in XmlListPagos)
                    {
                        Pago20 pago20 = new Pago20(FormatoNumerico);
                        // FechaPago and Monto are read with Convert, so missing values become
                        // DateTime.MinValue and 0; TipoCambioP goes through NullOrValueDouble.
                        pago20.FechaPago = Convert.ToDateTime(pago20XML.Attributes["FechaPago"]?.Value);
                        pago20.FormaDePagoP = pago20XML.Attributes["FormaDePagoP"]?.Value;
                        pago20.MonedaP = pago20XML.Attributes["MonedaP"]?.Value;
                        pago20.TipoCambioP = XMLUtils.NullOrValueDouble(pago20XML.Attributes["TipoCambioP"]?.Value);
                        pago20.Monto = Convert.ToDouble(pago20XML.Attributes["Monto"]?.Value);
                        pago20.NumOperacion = pago20XML.Attributes["NumOperacion"]?.Value;
                        pago20.RfcEmisorCtaOrd = pago20XML.Attributes["RfcEmisorCtaOrd"]?.Value;
                        pago20.NomBancoOrdExt = pago20XML.Attributes["NomBancoOrdExt"]?.Value;
                        pago20.CtaOrdenante = pago20XML.Attributes["CtaOrdenante"]?.Value;
                        pago20.RfcEmisorCtaBen = pago20XML.Attributes["RfcEmisorCtaBen"]?.Value;
                        pago20.CtaBeneficiario = pago20XML.Attributes["CtaBeneficiario"]?.Value;
                        pago20.TipoCadPago = pago20XML.Attributes["TipoCadPago"]?.Value;
                        pago20.CertPago = pago20XML.Attributes["CertPago"]?.Value;
                        pago20.CadPago = pago20XML.Attributes["CadPago"]?.Value;
                        pago20.SelloPago = pago20XML.Attributes["SelloPago"]?.Value;

                        //Revisa los documentos relacionados
                        XmlNodeList XmlListDocsRelacionados = pago20XML.GetElementsByTagName("pago20:DoctoRelacionado");
                        // Related documents are searched under this pago20:Pago only, so each one
                        // is attached to the payment that encloses it.
                        foreach(XmlElement docRelacionadoXML in XmlListDocsRelacionados)
                        {
                            DoctoRelacionado20 docRelacionado20 = new DoctoRelacionado20(FormatoNumerico);
                            docRelacionado20.IdDocumento = docRelacionadoXML.Attributes["IdDocumento"]?.Value;
                            docRelacionado20.Serie = docRelacionadoXML.Attributes["Serie"]?.Value;
                            docRelacionado20.Folio = docRelacionadoXML.Attributes["Folio"]?.Value;
                            docRelacionado20.MonedaDR = docRelacionadoXML.Attributes["MonedaDR"]?.Value;
                            // EquivalenciaDR is kept as text, not parsed.
                            docRelacionado20.EquivalenciaDR = docRelacionadoXML.Attributes["EquivalenciaDR"]?.Value;
                            // Convert.ToInt32 accepts only an integer string: "2" loads, "2.0"
                            // throws FormatException and aborts the whole load, and a missing
                            // attribute gives 0.
                            docRelacionado20.NumParcialidad = Convert.ToInt32(docRelacionadoXML.Attributes["NumParcialidad"]?.Value);
                            docRelacionado20.ImpSaldoAnt = Convert.ToDouble(docRelacionadoXML.Attributes["ImpSaldoAnt"]?.Value);
                            docRelacionado20.ImpPagado = Convert.ToDouble(docRelacionadoXML.Attributes["ImpPagado"]?.Value);
                            docRelacionado20.ImpSaldoInsoluto = Convert.ToDouble(docRelacionadoXML.Attributes["ImpSaldoInsoluto"]?.Value);
                            docRelacionado20.ObjetoImpDR = docRelacionadoXML.Attributes["ObjetoImpDR"]?.Value;

                            // Document taxes are optional. The lookups below stay inside this
                            // ImpuestosDR element, so they cannot reach another document's taxes.
                            XmlElement impuestosDRXML = (XmlElement)docRelacionadoXML.GetElementsByTagName("pago20:ImpuestosDR")?[0];
                            if(impuestosDRXML != null)
                            {
                                XmlElement trasladosDRXML = (XmlElement)impuestosDRXML.GetElementsByTagName("pago20:TrasladosDR")?[0];
                                XmlElement retencionesDRXML = (XmlElement)impuestosDRXML.GetElementsByTagName("pago20:RetencionesDR")?[0];

                                if(trasladosDRXML != null)
                                {
                                    foreach(XmlElement trasladoDRXML in trasladosDRXML.GetElementsByTagName("pago20:TrasladoDR"))
                                    {
                                        TrasladoDR20 trasladoDR = new TrasladoDR20(FormatoNumerico);
                                        // BaseDR of a transfer is required; its rate and amount go
                                        // through NullOrValueDouble.
                                        trasladoDR.BaseDR = Convert.ToDouble(trasladoDRXML.Attributes["BaseDR"]?.Value);
                                        trasladoDR.ImpuestoDR = trasladoDRXML.Attributes["ImpuestoDR"]?.Value;
                                        trasladoDR.TipoFactorDR = trasladoDRXML.Attributes["TipoFactorDR"]?.Value;
                                        trasladoDR.TasaOCuotaDR = XMLUtils.NullOrValueDouble(trasladoDRXML.Attributes["TasaOCuotaDR"]?.Value);
                                        trasladoDR.ImporteDR = XMLUtils.NullOrValueDouble(trasladoDRXML.Attributes["ImporteDR"]?.Value);
                                        docRelacionado20.TrasladosDR.Add(trasladoDR);
                                    }
                                }

                                if(retencionesDRXML != null)
                                {
                                    foreach(XmlElement retencionDRXML in retencionesDRXML.GetElementsByTagName("pago20:RetencionDR"))
                                    {
                                        RetencionDR20 retencionDR = new RetencionDR20(FormatoNumerico);
                                        retencionDR.BaseDR = Convert.ToDouble(retencionDRXML.Attributes["BaseDR"]?.Value);
                                        retencionDR.ImpuestoDR = retencionDRXML.Attributes["ImpuestoDR"]?.Value;
                                        retencionDR.TipoFactorDR = retencionDRXML.Attributes["TipoFactorDR"]?.Value;
                                        retencionDR.TasaOCuotaDR = Convert.ToDouble(retencionDRXML.Attributes["TasaOCuotaDR"]?.Value);
                                        retencionDR.ImporteDR = Convert.ToDouble(retencionDRXML.Attributes["ImporteDR"]?.Value);
                                        docRelacionado20.RetencionesDR.Add(retencionDR);
                                    }
                                }
                            }


                            // Appended whether or not it had tax elements.
                            pago20.DoctosRelacionados.Add(docRelacionado20);
                        }

                        // Payment-level taxes are read only when a pago20:ImpuestosP element
                        // exists somewhere in this payment.
                        XmlElement impuestosP20XML = (XmlElement)pago20XML.GetElementsByTagName("pago20:ImpuestosP")?[0];
                        if(impuestosP20XML != null)
                        {
                            // The TrasladosP and RetencionesP lookups start at pago20XML, not at
                            // impuestosP20XML, so they search the whole pago20:Pago element and
                            // take its first match.
                            XmlElement trasladosPXML = (XmlElement)pago20XML.GetElementsByTagName("pago20:TrasladosP")?[0];
                            XmlElement retencionesPXML = (XmlElement)pago20XML.GetElementsByTagName("pago20:RetencionesP")?[0];

                            if(trasladosPXML != null)
                            {
                                foreach (XmlElement trasladoPXML in trasladosPXML.GetElementsByTagName("pago20:TrasladoP"))
                                {
                                    TrasladoP20 trasladoP = new TrasladoP20(FormatoNumerico);
                                    // BaseP is required; TasaOCuotaP and ImporteP go through
                                    // NullOrValueDouble.
                                    trasladoP.BaseP = Convert.ToDouble(trasladoPXML.Attributes["BaseP"]?.Value);
                                    trasladoP.ImpuestoP = trasladoPXML.Attributes["ImpuestoP"]?.Value;
                                    trasladoP.TipoFactorP = trasladoPXML.Attributes["TipoFactorP"]?.Value;
                                    trasladoP.TasaOCuotaP = XMLUtils.NullOrValueDouble(trasladoPXML.Attributes["TasaOCuotaP"]?.Value);
                                    trasladoP.ImporteP = XMLUtils.NullOrValueDouble(trasladoPXML.Attributes["ImporteP"]?.Value);

                                    pago20.TrasladosP.Add(trasladoP);
                                }
                            }

                            if(retencionesPXML != null)
                            {
                                foreach (XmlElement retencionPXML in retencionesPXML.GetElementsByTagName("pago20:RetencionP"))
                                {
                                    RetencionP20 retencionP = new RetencionP20(FormatoNumerico);
                                    retencionP.ImpuestoP = retencionPXML.Attributes["ImpuestoP"]?.Value;
                                    retencionP.ImporteP = Convert.ToDouble(retencionPXML.Attributes["ImporteP"]?.Value);

                                    pago20.RetencionesP.Add(retencionP);
                                }
                            }
                        }

                        // Each payment is appended after its documents and taxes, so Pagos follows
                        // document order.
                        pagos20.Pagos.Add(pago20);
                    }

                    // Added after the stamp, so when present it is the last complement in the
                    // list.
                    comprobante.Complementos.Add(pagos20);
                }


                // Only the first cfdi:Addenda is examined, and only its Welsano content is
                // understood. Any other addenda is ignored without error.
                XmlElement addendaXML = (XmlElement)comprobanteXML.GetElementsByTagName("cfdi:Addenda")?[0];
                if(addendaXML != null)
                {
                    // "Welsano" and "ISCuerpo" have no prefix, so they only match elements
                    // written without one. An empty result indexed at 0 yields null and skips the
                    // addenda.
                    XmlElement welsaNoXML = (XmlElement)addendaXML.GetElementsByTagName("Welsano")[0];
                    // Without a Welsano element under the first addenda, nothing is stored and
                    // AddendaWelsano keeps its previous value.
                    if(welsaNoXML != null)
                    {
                        //Procesamos la Addenda
                        XmlElement addendaBody = (XmlElement)welsaNoXML.GetElementsByTagName("ISCuerpo")[0];
                        // Only the first ISCuerpo is read; its attributes hold every addenda
                        // field, so the body is one flat record rather than a list.
                        if(addendaBody != null)
                        {
                            // The addenda gets the same format string in its constructor and again
                            // through its FormatoNumerico property at the end.
                            AddendaWelsano addendaWelsano = new AddendaWelsano(FormatoNumerico);
                            // Text fields of the addenda body are copied with ?.Value, so absent
                            // attributes stay null and none of them can make the load fail.
                            addendaWelsano.Emisor_Numero = addendaBody.Attributes["Emisor_Numero"]?.Value;
                            addendaWelsano.Emisor_Clave = addendaBody.Attributes["Emisor_Clave"]?.Value;
                            addendaWelsano.Emisor_Nombre = addendaBody.Attributes["Emisor_Nombre"]?.Value;
                            addendaWelsano.Emisor_RFC = addendaBody.Attributes["Emisor_RFC"]?.Value;
                            addendaWelsano.Emisor_Razon_Social = addendaBody.Attributes["Emisor_Razon_Social"]?.Value;
                            addendaWelsano.Emisor_Domicilio = addendaBody.Attributes["Emisor_Domicilio"]?.Value;
                            addendaWelsano.Emisor_Colonia = addendaBody.Attributes["Emisor_Colonia"]?.Value;
                            addendaWelsano.Emisor_Localidad = addendaBody.Attributes["Emisor_Localidad"]?.Value;
                            addendaWelsano.Emisor_CP = addendaBody.Attributes["Emisor_CP"]?.Value;
                            addendaWelsano.Emisor_Telefono = addendaBody.Attributes["Emisor_Telefono"]?.Value;
                            addendaWelsano.Emisor_Fax = addendaBody.Attributes["Emisor_Fax"]?.Value;
                            addendaWelsano.Emisor_Email = addendaBody.Attributes["Emisor_Email"]?.Value;
                            addendaWelsano.Emisor_Contacto = addendaBody.Attributes["Emisor_Contacto"]?.Value;
                            addendaWelsano.Emisor_Clave_suc = addendaBody.Attributes["Emisor_Clave_suc"]?.Value;
                            addendaWelsano.Emisor_Nombre_suc = addendaBody.Attributes["Emisor_Nombre_suc"]?.Value;
                            addendaWelsano.Emisor_Domicilio_suc = addendaBody.Attributes["Emisor_Domicilio_suc"]?.Value;
                            addendaWelsano.Emisor_Colonia_suc = addendaBody.Attributes["Emisor_Colonia_suc"]?.Value;
                            addendaWelsano.Emisor_Localidad_suc = addendaBody.Attributes["Emisor_Localidad_suc"]?.Value;
                            addendaWelsano.Emisor_CP_suc = addendaBody.Attributes["Emisor_CP_suc"]?.Value;
                            addendaWelsano.Emisor_Telefono_suc = addendaBody.Attributes["Emisor_Telefono_suc"]?.Value;
                            addendaWelsano.Emisor_Fax_suc = addendaBody.Attributes["Emisor_Fax_suc"]?.Value;
                            addendaWelsano.Emisor_Email_suc = addendaBody.Attributes["Emisor_Email_suc"]?.Value;
                            addendaWelsano.Emisor_Contacto_suc = addendaBody.Attributes["Emisor_Contacto_suc"]?.Value;
                            addendaWelsano.Emisor_Texto_1 = addendaBody.Attributes["Emisor_Texto_1"]?.Value;
                            addendaWelsano.Emisor_Texto_2 = addendaBody.Attributes["Emisor_Texto_2"]?.Value;
                            addendaWelsano.Emisor_Texto_3 = addendaBody.Attributes["Emisor_Texto_3"]?.Value;
                            addendaWelsano.Emisor_Texto_4 = addendaBody.Attributes["Emisor_Texto_4"]?.Value;
                            addendaWelsano.Emisor_Texto_5 = addendaBody.Attributes["Emisor_Texto_5"]?.Value;
                            // The numbered numeric slots go through NullOrValueDouble, like the
                            // optional amounts of the comprobante.
                            addendaWelsano.Emisor_Numerico_1 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Emisor_Numerico_1"]?.Value);
                            addendaWelsano.Emisor_Numerico_2 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Emisor_Numerico_2"]?.Value);
                            addendaWelsano.Emisor_Numerico_3 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Emisor_Numerico_3"]?.Value);
                            addendaWelsano.Emisor_Numerico_4 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Emisor_Numerico_4"]?.Value);
                            addendaWelsano.Emisor_Numerico_5 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Emisor_Numerico_5"]?.Value);
                            // Date slots go through NullOrValueDateTime rather than
                            // Convert.ToDateTime.
                            addendaWelsano.Emisor_Fecha_1 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Emisor_Fecha_1"]?.Value);
                            addendaWelsano.Emisor_Fecha_2 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Emisor_Fecha_2"]?.Value);
                            addendaWelsano.Emisor_Fecha_3 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Emisor_Fecha_3"]?.Value);
                            addendaWelsano.Emisor_Fecha_4 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Emisor_Fecha_4"]?.Value);
                            addendaWelsano.Emisor_Fecha_5 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Emisor_Fecha_5"]?.Value);
                            // The Receptor block repeats the Emisor layout, with an extra group of
                            // _env fields after the _suc ones.
                            addendaWelsano.Receptor_Numero = addendaBody.Attributes["Receptor_Numero"]?.Value;
                            addendaWelsano.Receptor_Clave = addendaBody.Attributes["Receptor_Clave"]?.Value;
                            addendaWelsano.Receptor_Nombre = addendaBody.Attributes["Receptor_Nombre"]?.Value;
                            addendaWelsano.Receptor_RFC = addendaBody.Attributes["Receptor_RFC"]?.Value;
                            addendaWelsano.Receptor_Razon_Social = addendaBody.Attributes["Receptor_Razon_Social"]?.Value;
                            addendaWelsano.Receptor_Domicilio = addendaBody.Attributes["Receptor_Domicilio"]?.Value;
                            addendaWelsano.Receptor_Colonia = addendaBody.Attributes["Receptor_Colonia"]?.Value;
                            addendaWelsano.Receptor_Localidad = addendaBody.Attributes["Receptor_Localidad"]?.Value;
                            addendaWelsano.Receptor_CP = addendaBody.Attributes["Receptor_CP"]?.Value;
                            addendaWelsano.Receptor_Telefono = addendaBody.Attributes["Receptor_Telefono"]?.Value;
                            addendaWelsano.Receptor_Fax = addendaBody.Attributes["Receptor_Fax"]?.Value;
                            addendaWelsano.Receptor_Email = addendaBody.Attributes["Receptor_Email"]?.Value;
                            addendaWelsano.Receptor_Contacto = addendaBody.Attributes["Receptor_Contacto"]?.Value;
                            addendaWelsano.Receptor_Clave_suc = addendaBody.Attributes["Receptor_Clave_suc"]?.Value;
                            addendaWelsano.Receptor_Nombre_suc = addendaBody.Attributes["Receptor_Nombre_suc"]?.Value;
                            addendaWelsano.Receptor_Domicilio_suc = addendaBody.Attributes["Receptor_Domicilio_suc"]?.Value;
                            addendaWelsano.Receptor_Colonia_suc = addendaBody.Attributes["Receptor_Colonia_suc"]?.Value;
                            addendaWelsano.Receptor_Localidad_suc = addendaBody.Attributes["Receptor_Localidad_suc"]?.Value;
                            addendaWelsano.Receptor_CP_suc = addendaBody.Attributes["Receptor_CP_suc"]?.Value;
                            addendaWelsano.Receptor_Telefono_suc = addendaBody.Attributes["Receptor_Telefono_suc"]?.Value;
                            addendaWelsano.Receptor_Fax_suc = addendaBody.Attributes["Receptor_Fax_suc"]?.Value;
                            addendaWelsano.Receptor_Email_suc = addendaBody.Attributes["Receptor_Email_suc"]?.Value;
                            addendaWelsano.Receptor_Contacto_suc = addendaBody.Attributes["Receptor_Contacto_suc"]?.Value;
                            addendaWelsano.Receptor_Domicilio_env = addendaBody.Attributes["Receptor_Domicilio_env"]?.Value;
                            addendaWelsano.Receptor_Colonia_env = addendaBody.Attributes["Receptor_Colonia_env"]?.Value;
                            addendaWelsano.Receptor_Localidad_env = addendaBody.Attributes["Receptor_Localidad_env"]?.Value;
                            addendaWelsano.Receptor_CP_env = addendaBody.Attributes["Receptor_CP_env"]?.Value;
                            addendaWelsano.Receptor_Telefono_env = addendaBody.Attributes["Receptor_Telefono_env"]?.Value;
                            addendaWelsano.Receptor_Fax_env = addendaBody.Attributes["Receptor_Fax_env"]?.Value;
                            addendaWelsano.Receptor_Email_env = addendaBody.Attributes["Receptor_Email_env"]?.Value;
                            addendaWelsano.Receptor_Contacto_env = addendaBody.Attributes["Receptor_Contacto_env"]?.Value;
                            addendaWelsano.Receptor_Texto_1 = addendaBody.Attributes["Receptor_Texto_1"]?.Value;
                            addendaWelsano.Receptor_Texto_2 = addendaBody.Attributes["Receptor_Texto_2"]?.Value;
                            addendaWelsano.Receptor_Texto_3 = addendaBody.Attributes["Receptor_Texto_3"]?.Value;
                            addendaWelsano.Receptor_Texto_4 = addendaBody.Attributes["Receptor_Texto_4"]?.Value;
                            addendaWelsano.Receptor_Texto_5 = addendaBody.Attributes["Receptor_Texto_5"]?.Value;
                            addendaWelsano.Receptor_Numerico_1 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Receptor_Numerico_1"]?.Value);
                            addendaWelsano.Receptor_Numerico_2 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Receptor_Numerico_2"]?.Value);
                            addendaWelsano.Receptor_Numerico_3 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Receptor_Numerico_3"]?.Value);
                            addendaWelsano.Receptor_Numerico_4 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Receptor_Numerico_4"]?.Value);
                            addendaWelsano.Receptor_Numerico_5 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Receptor_Numerico_5"]?.Value);
                            addendaWelsano.Receptor_Fecha_1 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Receptor_Fecha_1"]?.Value);
                            addendaWelsano.Receptor_Fecha_2 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Receptor_Fecha_2"]?.Value);
                            addendaWelsano.Receptor_Fecha_3 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Receptor_Fecha_3"]?.Value);
                            addendaWelsano.Receptor_Fecha_4 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Receptor_Fecha_4"]?.Value);
                            addendaWelsano.Receptor_Fecha_5 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Receptor_Fecha_5"]?.Value);
                            // The Documento block holds identifiers as text, its three named dates
                            // through NullOrValueDateTime and its amounts through
                            // NullOrValueDouble.
                            addendaWelsano.Documento_Tipo_Documento = addendaBody.Attributes["Documento_Tipo_Documento"]?.Value;
                            addendaWelsano.Documento_Folio = addendaBody.Attributes["Documento_Folio"]?.Value;
                            addendaWelsano.Documento_Almacen = addendaBody.Attributes["Documento_Almacen"]?.Value;
                            addendaWelsano.Documento_Surtio = addendaBody.Attributes["Documento_Surtio"]?.Value;
                            addendaWelsano.Documento_Fecha = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Documento_Fecha"]?.Value);
                            addendaWelsano.Documento_Fecha_Vencimiento = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Documento_Fecha_Vencimiento"]?.Value);
                            addendaWelsano.Documento_Fecha_Entrega = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Documento_Fecha_Entrega"]?.Value);
                            addendaWelsano.Documento_Vendedor = addendaBody.Attributes["Documento_Vendedor"]?.Value;
                            addendaWelsano.Documento_Agente = addendaBody.Attributes["Documento_Agente"]?.Value;
                            addendaWelsano.Documento_Tipo_Moneda = addendaBody.Attributes["Documento_Tipo_Moneda"]?.Value;
                            addendaWelsano.Documento_Moneda = addendaBody.Attributes["Documento_Moneda"]?.Value;
                            addendaWelsano.Documento_Tipo_de_Cambio = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Tipo_de_Cambio"]?.Value);
                            addendaWelsano.Documento_Observaciones = addendaBody.Attributes["Documento_Observaciones"]?.Value;
                            addendaWelsano.Documento_Division = addendaBody.Attributes["Documento_Division"]?.Value;
                            addendaWelsano.Documento_Departamento = addendaBody.Attributes["Documento_Departamento"]?.Value;
                            addendaWelsano.Documento_Unidades = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Unidades"]?.Value);
                            addendaWelsano.Documento_Importe = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Importe"]?.Value);
                            addendaWelsano.Documento_Impuesto = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Impuesto"]?.Value);
                            addendaWelsano.Documento_Total = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Total"]?.Value);
                            addendaWelsano.Documento_Importe_Sin_Descuento = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Importe_Sin_Descuento"]?.Value);
                            addendaWelsano.Documento_Descuento = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Descuento"]?.Value);
                            addendaWelsano.Documento_Importe_Descuento = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Importe_Descuento"]?.Value);
                            addendaWelsano.Documento_Anticipo = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Anticipo"]?.Value);
                            addendaWelsano.Documento_Importe_Anticipo = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Importe_Anticipo"]?.Value);
                            addendaWelsano.Documento_Pendiente_Unidades = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Pendiente_Unidades"]?.Value);
                            addendaWelsano.Documento_Pendiente_Importe = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Pendiente_Importe"]?.Value);
                            addendaWelsano.Documento_Pendiente_Impuesto = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Pendiente_Impuesto"]?.Value);
                            addendaWelsano.Documento_Pendiente_Total = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Pendiente_Total"]?.Value);
                            addendaWelsano.Documento_Descuento_Pronto_Pago = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Descuento_Pronto_Pago"]?.Value);
                            addendaWelsano.Documento_Importe_Descuento_P_P = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Importe_Descuento_P_P"]?.Value);
                            addendaWelsano.Documento_Plazo_Pronto_Pago = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Plazo_Pronto_Pago"]?.Value);
                            addendaWelsano.Documento_N_bultos = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_N_bultos"]?.Value);
                            addendaWelsano.Documento_Texto_1 = addendaBody.Attributes["Documento_Texto_1"]?.Value;
                            addendaWelsano.Documento_Texto_2 = addendaBody.Attributes["Documento_Texto_2"]?.Value;
                            addendaWelsano.Documento_Texto_3 = addendaBody.Attributes["Documento_Texto_3"]?.Value;
                            addendaWelsano.Documento_Texto_4 = addendaBody.Attributes["Documento_Texto_4"]?.Value;
                            addendaWelsano.Documento_Texto_5 = addendaBody.Attributes["Documento_Texto_5"]?.Value;
                            addendaWelsano.Documento_Numerico_1 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Numerico_1"]?.Value);
                            addendaWelsano.Documento_Numerico_2 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Numerico_2"]?.Value);
                            addendaWelsano.Documento_Numerico_3 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Numerico_3"]?.Value);
                            addendaWelsano.Documento_Numerico_4 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Numerico_4"]?.Value);
                            addendaWelsano.Documento_Numerico_5 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Documento_Numerico_5"]?.Value);
                            addendaWelsano.Documento_Fecha_1 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Documento_Fecha_1"]?.Value);
                            addendaWelsano.Documento_Fecha_2 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Documento_Fecha_2"]?.Value);
                            addendaWelsano.Documento_Fecha_3 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Documento_Fecha_3"]?.Value);
                            addendaWelsano.Documento_Fecha_4 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Documento_Fecha_4"]?.Value);
                            addendaWelsano.Documento_Fecha_5 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Documento_Fecha_5"]?.Value);
                            // The Detalle block describes a single line item; the body holds one
                            // detail, not a list.
                            addendaWelsano.Detalle_Codigo = addendaBody.Attributes["Detalle_Codigo"]?.Value;
                            addendaWelsano.Detalle_Descripcion = addendaBody.Attributes["Detalle_Descripcion"]?.Value;
                            addendaWelsano.Detalle_Color = addendaBody.Attributes["Detalle_Color"]?.Value;
                            addendaWelsano.Detalle_Talla = addendaBody.Attributes["Detalle_Talla"]?.Value;
                            addendaWelsano.Detalle_Unidad_de_Medida = addendaBody.Attributes["Detalle_Unidad_de_Medida"]?.Value;
                            addendaWelsano.Detalle_Lote = addendaBody.Attributes["Detalle_Lote"]?.Value;
                            addendaWelsano.Detalle_Serie = addendaBody.Attributes["Detalle_Serie"]?.Value;
                            addendaWelsano.Detalle_Pedimento = addendaBody.Attributes["Detalle_Pedimento"]?.Value;
                            addendaWelsano.Detalle_Fecha_Pedimento = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Detalle_Fecha_Pedimento"]?.Value);
                            addendaWelsano.Detalle_Fecha_Recepcion = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Detalle_Fecha_Recepcion"]?.Value);
                            addendaWelsano.Detalle_Aduana = addendaBody.Attributes["Detalle_Aduana"]?.Value;
                            addendaWelsano.Detalle_Origen = addendaBody.Attributes["Detalle_Origen"]?.Value;
                            addendaWelsano.Detalle_Recepcion = addendaBody.Attributes["Detalle_Recepcion"]?.Value;
                            addendaWelsano.Detalle_Observaciones = addendaBody.Attributes["Detalle_Observaciones"]?.Value;
                            addendaWelsano.Detalle_Categoria_1 = addendaBody.Attributes["Detalle_Categoria_1"]?.Value;
                            addendaWelsano.Detalle_Categoria_2 = addendaBody.Attributes["Detalle_Categoria_2"]?.Value;
                            addendaWelsano.Detalle_Categoria_3 = addendaBody.Attributes["Detalle_Categoria_3"]?.Value;
                            addendaWelsano.Detalle_Categoria_4 = addendaBody.Attributes["Detalle_Categoria_4"]?.Value;
                            addendaWelsano.Detalle_Categoria_5 = addendaBody.Attributes["Detalle_Categoria_5"]?.Value;
                            addendaWelsano.Detalle_Categoria_6 = addendaBody.Attributes["Detalle_Categoria_6"]?.Value;
                            addendaWelsano.Detalle_Categoria_7 = addendaBody.Attributes["Detalle_Categoria_7"]?.Value;
                            addendaWelsano.Detalle_Categoria_8 = addendaBody.Attributes["Detalle_Categoria_8"]?.Value;
                            addendaWelsano.Detalle_Categoria_9 = addendaBody.Attributes["Detalle_Categoria_9"]?.Value;
                            addendaWelsano.Detalle_Categoria_10 = addendaBody.Attributes["Detalle_Categoria_10"]?.Value;
                            addendaWelsano.Detalle_Codigo_Cliente = addendaBody.Attributes["Detalle_Codigo_Cliente"]?.Value;
                            addendaWelsano.Detalle_Descripcion_Cliente = addendaBody.Attributes["Detalle_Descripcion_Cliente"]?.Value;
                            addendaWelsano.Detalle_Codigo_Proveedor = addendaBody.Attributes["Detalle_Codigo_Proveedor"]?.Value;
                            addendaWelsano.Detalle_Descripcion_Proveedor = addendaBody.Attributes["Detalle_Descripcion_Proveedor"]?.Value;
                            addendaWelsano.Detalle_Descripcion_Ingles = addendaBody.Attributes["Detalle_Descripcion_Ingles"]?.Value;
                            addendaWelsano.Detalle_Importador = addendaBody.Attributes["Detalle_Importador"]?.Value;
                            addendaWelsano.Detalle_Domicilio_Impotador = addendaBody.Attributes["Detalle_Domicilio_Impotador"]?.Value;
                            addendaWelsano.Detalle_RFC_Importador = addendaBody.Attributes["Detalle_RFC_Importador"]?.Value;
                            addendaWelsano.Detalle_Localidad_Importador = addendaBody.Attributes["Detalle_Localidad_Importador"]?.Value;
                            addendaWelsano.Detalle_Peso = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Peso"]?.Value);
                            addendaWelsano.Detalle_Alto = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Alto"]?.Value);
                            addendaWelsano.Detalle_Ancho = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Ancho"]?.Value);
                            addendaWelsano.Detalle_Profundidad = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Profundidad"]?.Value);
                            addendaWelsano.Detalle_Volumen = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Volumen"]?.Value);
                            addendaWelsano.Detalle_Marca = addendaBody.Attributes["Detalle_Marca"]?.Value;
                            addendaWelsano.Detalle_Tamano_Empaque = addendaBody.Attributes["Detalle_Tamano_Empaque"]?.Value;
                            // Detalle_Unidades_Por_Empaque is stored as text, although the
                            // neighbouring measures are numeric.
                            addendaWelsano.Detalle_Unidades_Por_Empaque = addendaBody.Attributes["Detalle_Unidades_Por_Empaque"]?.Value;
                            addendaWelsano.Detalle_Equivalencia = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Equivalencia"]?.Value);
                            addendaWelsano.Detalle_Barcode = addendaBody.Attributes["Detalle_Barcode"]?.Value;
                            addendaWelsano.Detalle_N_Bulto = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_N_Bulto"]?.Value);
                            addendaWelsano.Detalle_Precio = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Precio"]?.Value);
                            addendaWelsano.Detalle_Precio_Unitario = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Precio_Unitario"]?.Value);
                            addendaWelsano.Detalle_Impuesto_Unitario = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Impuesto_Unitario"]?.Value);
                            addendaWelsano.Detalle_Total_Unitario = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Total_Unitario"]?.Value);
                            addendaWelsano.Detalle_Descuento = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Descuento"]?.Value);
                            addendaWelsano.Detalle_Importe_Descuento = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Importe_Descuento"]?.Value);
                            addendaWelsano.Detalle_Importe_Descuento_Uni = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Importe_Descuento_Uni"]?.Value);
                            addendaWelsano.Detalle_Unidades = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Unidades"]?.Value);
                            addendaWelsano.Detalle_Importe_Sin_Descuento = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Importe_Sin_Descuento"]?.Value);
                            addendaWelsano.Detalle_Importe = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Importe"]?.Value);
                            addendaWelsano.Detalle_Impuesto = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Impuesto"]?.Value);
                            addendaWelsano.Detalle_Total = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Total"]?.Value);
                            addendaWelsano.Detalle_Texto_1 = addendaBody.Attributes["Detalle_Texto_1"]?.Value;
                            addendaWelsano.Detalle_Texto_2 = addendaBody.Attributes["Detalle_Texto_2"]?.Value;
                            addendaWelsano.Detalle_Texto_3 = addendaBody.Attributes["Detalle_Texto_3"]?.Value;
                            addendaWelsano.Detalle_Texto_4 = addendaBody.Attributes["Detalle_Texto_4"]?.Value;
                            addendaWelsano.Detalle_Texto_5 = addendaBody.Attributes["Detalle_Texto_5"]?.Value;
                            addendaWelsano.Detalle_Numerico_1 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Numerico_1"]?.Value);
                            addendaWelsano.Detalle_Numerico_2 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Numerico_2"]?.Value);
                            addendaWelsano.Detalle_Numerico_3 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Numerico_3"]?.Value);
                            addendaWelsano.Detalle_Numerico_4 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Numerico_4"]?.Value);
                            addendaWelsano.Detalle_Numerico_5 = XMLUtils.NullOrValueDouble(addendaBody.Attributes["Detalle_Numerico_5"]?.Value);
                            addendaWelsano.Detalle_Fecha_1 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Detalle_Fecha_1"]?.Value);
                            addendaWelsano.Detalle_Fecha_2 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Detalle_Fecha_2"]?.Value);
                            addendaWelsano.Detalle_Fecha_3 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Detalle_Fecha_3"]?.Value);
                            addendaWelsano.Detalle_Fecha_4 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Detalle_Fecha_4"]?.Value);
                            addendaWelsano.Detalle_Fecha_5 = XMLUtils.NullOrValueDateTime(addendaBody.Attributes["Detalle_Fecha_5"]?.Value);
                            addendaWelsano.FormatoNumerico = FormatoNumerico;

                            // Assigning replaces any previous value; this method reads at most one
                            // addenda body.
                            comprobante.AddendaWelsano = addendaWelsano;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from malformed XML to a missing required attribute, discards the
                // partly filled model.
                comprobante = null;
                // Only the message is kept; the exception type and stack trace are not passed on.
                Errores.Add(ex.Message);
            }

            return comprobante;


        }


        /// <summary>
        /// FormatosNumericos supplies one format string per kind of object. The result is null only
        /// when the outer catch runs, so a non-null model can still come with messages, and callers
        /// must check Errores to know whether every line loaded.
        /// </summary>
        public static ComprobanteCFDI GetComprobanteFromTXT(string txtString, List<string> Errores, FormatosNumericos FormatosNumericos = null)
        {
            // Trims the whole input so surrounding whitespace is not counted as lines. A null
            // input becomes an empty string here instead of throwing.
            txtString = TrimTxtLine(txtString);

            // A null argument is replaced by a new instance so each handler below can read its own
            // format.
            if (FormatosNumericos == null) FormatosNumericos = new FormatosNumericos();
            if(Errores == null) Errores = new List<string>();
            // The caller's list is cleared, so after the call it holds only the messages from this
            // load.
            Errores.Clear();


            // Created outside the try so every handler can write into it; the outer catch replaces
            // it with null.
            ComprobanteCFDI comprobante = new ComprobanteCFDI(FormatosNumericos.Comprobante);

            try
            {
                // Splitting on \n alone leaves any \r at the end of a line; each line is trimmed
                // again below, which removes it. RemoveEmptyEntries drops blank lines, so
                // "0000|a|b|c\n\n0100|..." gives two entries and the index i counts non-empty
                // lines, not file lines.
                List<string> lineasTXT = txtString.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                // Reached when the trimmed input is empty, such as null, "" or only spaces. The
                // CFDIException message becomes the sole error and the result is null.
                if(lineasTXT.Count == 0)
                {
                    throw new CFDIException("El TXT no contiene lineas");
                }
                //Recorremos las lineas del TXT
                Concepto conceptoActual = null;
                // Parent cursors: each holds the object returned by the last parent line of its
                // kind, and child lines attach to it. A failed parent line sets its cursor to
                // null, or to an empty string for tipoRelacion, so later children report an error
                // rather than joining an older parent.
                string tipoRelacion = "";
                ReciboElectronicoDePagos20 pagos20 = null;
                Pago20 pago20Actual = null;
                DoctoRelacionado20 doctoRelacionado = null;
                // Lines are handled strictly in order, so a child record such as 1010 or 3303
                // works only when its parent line came earlier.
                for (int i = 0; i < lineasTXT.Count; i++)
                {
                    // Re-trimming removes the \r left by the split and any padding, but not a
                    // leading or trailing |. A line written as |0100|...| gets extra empty
                    // segments and fails the handler's exact count.
                    string lineaTXT = TrimTxtLine(lineasTXT[i]);
                    // This split, with RemoveEmptyEntries, is used only to pick the record code.
                    // Handlers split again keeping empty entries, so blank fields keep their
                    // positions: for "0110||x" this list is [0110, x], while the handler sees
                    // [0110, "", x].
                    List<string> segmentosString = lineaTXT.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    // A line that trims to nothing, such as a lone \r, yields no segments and is
                    // skipped without a message.
                    if (segmentosString.Count > 0)
                    {
                        // The first non-empty segment is the record code, compared as exact text,
                        // so "100" or "0100 " does not match any case.
                        string lineaId = segmentosString.FirstOrDefault();
                        switch (lineaId)
                        {
                            case "0000": // 0000 Tipo de comprobante
                                ProcesaLinea0000TipoComprobante(comprobante, Errores, lineaTXT);
                                break;
                            case "0100": // 0100 Comprobante
                                ProcesaLinea0100Comprobante(comprobante, Errores, lineaTXT);
                                break;
                            case "0105": // 0105 Info Global
                                ProcesaLinea0105InformacionGlobal(comprobante, Errores, lineaTXT);
                                break;
                            case "0110": // 0110 Tipo de relacion
                                // tipoRelacion persists across lines: each 0111 uses the latest
                                // 0110, and a failed or empty 0110 returns "", which makes the
                                // following 0111 lines report a missing predecessor.
                                tipoRelacion = ProcesaLinea0110TipoRelacion(comprobante, Errores, lineaTXT);
                                break;
                            case "0111": // 0111 CFDI Relacionados
                                ProcesaLinea0111CFDIRelacionado(comprobante, Errores, lineaTXT, tipoRelacion);
                                break;
                            case "0120": // 0120 Emisor
                                ProcesaLinea0120Emisor(comprobante, Errores, lineaTXT);
                                break;
                            case "0130": // 0130 Receptor
                                ProcesaLinea0130Receptor(comprobante, Errores, lineaTXT);
                                break;
                            case "1000": // 1000 Concepto
                                // A failed 1000 returns null, so its 1010 and 1020 lines are
                                // reported instead of being attached to the previous concept.
                                conceptoActual = ProcesaLinea1000Concepto(comprobante, Errores, lineaTXT, FormatosNumericos.Concepto);
                                break;
                            case "1010": // 1010 Traslado Concepto
                                ProcesaLinea1010TrasladoConcepto(comprobante, Errores, lineaTXT, FormatosNumericos.TrasladoConcepto, conceptoActual);
                                break;
                            case "1020": // 1020 Impuesto Retenido
                                ProcesaLinea1020RetencionConcepto(comprobante, Errores, lineaTXT, FormatosNumericos.RetencionConcepto, conceptoActual);
                                break;
                            // Codes 1030 to 1901 are recognised but their content is not read;
                            // they add no message and change nothing.
                            case "1030": // 1030 Informacion Aduanera
                                break;
                            case "1040": // 1040 Cuenta Predial
                                break;
                            case "1110": // 1110 Complemento de Concepto
                                break;
                            case "1900": // 1900 A cuenta de terceros
                                break;
                            case "1901": // 1901 A cuenta de terceros
                                break;
                            case "2000": // 2000 Retencion Comprobante
                                // Comprobante-level retention and transfer records are appended in
                                // line order. Their totals come separately from 2001 and 2011 and
                                // are not recomputed from them.
                                ProcesaLinea2000RetencionComprobante(comprobante, Errores, lineaTXT, FormatosNumericos.RetencionComprobante);
                                break;
                            case "2001": // 2001 Total Retenidos
                                ProcesaLinea2001TotalRetencionesComprobante(comprobante, Errores, lineaTXT, FormatosNumericos.RetencionComprobante);
                                break;
                            case "2010": // 2010 Taslado Comprobante
                                ProcesaLinea2010TrasladoComprobante(comprobante, Errores, lineaTXT, FormatosNumericos.TrasladoComprobante);
                                break;
                            case "2011": // 2011 Total Traslados
                                ProcesaLinea2011TotalTrasladosComprobante(comprobante, Errores, lineaTXT, FormatosNumericos.TrasladoComprobante);
                                break;
                            // Codes 3000 to 3201 are likewise accepted without reading their
                            // content.
                            case "3000": // 3000 Timbre
                                break;
                            case "3101": // 3101 Confirmacion PAC
                                break;
                            case "3102": // 3102 Autorizar CFDI
                                break;
                            case "3103": // 3103 Consulta Documento
                                break;
                            case "3104": // 3104 Datos del Receptor
                                break;
                            case "3105":
                                break;
                            case "3106":
                                break;
                            case "3107": // 3107 Obtener Certificacion
                                break;
                            case "3108":
                                break;
                            case "3109":
                                break;
                            case "3110":
                                break;
                            case "3111":
                                break;
                            case "3112":
                                break;
                            case "3113":
                                break;
                            case "3114":
                                break;
                            case "3115":
                                break;
                            case "3116":
                                break;
                            case "3201": // 3201 Advertencias del CFDI (Correos adicionales al timbrar)
                                break;
                            case "3301":
                                // Each successful 3301 adds a new payments complement and becomes
                                // the parent for following 3302 lines. The payment and document
                                // cursors are not reset here, so a 3303 between a new 3301 and its
                                // first 3302 still attaches to the older payment.
                                pagos20 = ProcesaLinea3301Pagos(comprobante, Errores, lineaTXT, FormatosNumericos.RepPagos);
                                break;
                            case "3302":
                                pago20Actual = ProcesaLinea3302Pago(comprobante, Errores, lineaTXT, FormatosNumericos.RepPagos, pagos20);
                                break;
                            case "3303":
                                // Related documents use FormatosNumericos.RepDoctoRelacionado,
                                // while the other payment records use RepPagos.
                                doctoRelacionado = ProcesaLinea3303DoctoRelacionado(comprobante, Errores, lineaTXT, FormatosNumericos.RepDoctoRelacionado, pago20Actual);
                                break;
                            case "3304":
                                // 3304 and 3305 attach to the last related document; 3306 to 3308
                                // receive the current payment.
                                ProcesaLinea3304RetencionDR(comprobante, Errores, lineaTXT, FormatosNumericos.RepPagos, doctoRelacionado);
                                break;
                            case "3305":
                                ProcesaLinea3305TrasladoDR(comprobante, Errores, lineaTXT, FormatosNumericos.RepPagos, doctoRelacionado);
                                break;
                            case "3306":
                                ProcesaLinea3306ImpuestosP(comprobante, Errores, lineaTXT, FormatosNumericos.RepPagos, pago20Actual);
                                break;
                            case "3307":
                                ProcesaLinea3307RetencionP(comprobante, Errores, lineaTXT, FormatosNumericos.RepPagos, pago20Actual);
                                break;
                            case "3308":
                                ProcesaLinea3308TrasladoP(comprobante, Errores, lineaTXT, FormatosNumericos.RepPagos, pago20Actual);
                                break;
                            case "3501":
                                // 3501 creates a local-tax complement that a later 3502 looks up,
                                // so 3502 has to come after it.
                                ProcesaLinea3501ImpuestosLocales(comprobante, Errores, lineaTXT);
                                break;
                            case "3502":
                                ProcesaLinea3502RetencionesLocales(comprobante, Errores, lineaTXT);
                                break;
                            // 9999 carries the whole addenda on a single line. Only the last 9999
                            // line is kept, because each one replaces comprobante.AddendaWelsano.
                            case "9999":
                                ProcesaLinea9999AddendaWelsano(comprobante, Errores, lineaTXT, FormatosNumericos.AddendaWelsano);
                                break;
                            default:
                                // {i} is the zero-based index among non-empty lines, not the line
                                // number in the file. An unknown code is reported and parsing
                                // continues with the next line.
                                Errores.Add($"La linea {i} no tiene un código válido, encontrado: {lineaId}");
                                break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Handlers catch their own conversion errors; this catch sees the empty-input
                // CFDIException and anything a handler lets through, and it discards the whole
                // model.
                Errores.Add(ex.Message);
                comprobante = null;
            }

            return comprobante;
        }

        /// <summary>
        /// Obtiene la cantidad de decimales de una cadena que representa un número
        /// </summary>
        /// <param name="value">Cadena que representa el número</param>
        /// <returns>Cantidad de decimales, null si la cadena es nula o vacía</returns>
        public static int? ObtenerDecimales(string value)
        {
            // Verificamos si la cadena contiene un punto decimal
            if (string.IsNullOrEmpty(value))
                return null;
            else if (value.Contains('.')) 
            {
                // Obtenemos la cantidad de caracteres después del punto decimal
                return value.SkipWhile(c => c != '.').Skip(1).Count();
            }
            else
            {
                // Reached for a non-empty string without a dot, so "125" gives 0. With a dot,
                // every character after the first dot is counted: "12.50" gives 2 because trailing
                // zeros count, and "12." gives 0.
                return 0;
            }
        }


        #region Procesador de linas TXT para Comprobante CFDI
        /// <summary>
        /// Record 0000: four segments, the code and three fields, of which only the first two are
        /// read, into TipoDocumento and CorreoElectronico. Version is set to 4.0 here, and a later
        /// 0100 line overwrites it with its own first field.
        /// </summary>
        private static void ProcesaLinea0000TipoComprobante(ComprobanteCFDI comprobante, List<string> Errores, string linea)
        {
            // Split without RemoveEmptyEntries, so empty fields between pipes stay as empty
            // strings, positions are fixed and the count check below is exact.
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 4;

            int i = 1;
            // A wrong segment count rejects the whole line with one message and leaves the model
            // untouched.
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    comprobante.TipoDocumento = Segmentos[i++];
                    comprobante.CorreoElectronico = Segmentos[i++];
                    comprobante.Version = "4.0";
                }
                catch (Exception ex)
                {
                    // i - 1 names the segment whose read threw, because the post-increment in
                    // Segmentos[i++] has already run when the exception surfaces.
                    Errores.Add($"Error al procesar la linea 0000 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 0000 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 0100: 18 segments, the code and 17 comprobante fields from Version to
        /// Confirmacion.
        /// </summary>
        private static void ProcesaLinea0100Comprobante(ComprobanteCFDI comprobante, List<string> Errores, string linea)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 18;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                // These two checks only add messages; the line is still loaded afterwards, and a
                // Version other than 4.0 is stored as given.
                if(Segmentos[1] != "4.0") Errores.Add("El valor de la linea 0100 segmento 1, correspondiente a Versión del CFDI debe ser 4.0, Linea -> " + linea);
                // The parsed date is thrown away; TryParse only decides whether to add this
                // message. Convert.ToDateTime below uses the same current culture, so the same bad
                // text also throws there, stopping the line at segment 4 and adding a second
                // message.
                if (!DateTime.TryParse(Segmentos[4], out DateTime _fecha)) Errores.Add("El valor de la linea 0100 segmento 4, debe ser una Fecha en Formato Universal, Por ejemplo: 2023-01-31T12:25:36, Linea -> " + linea);

                // Fields are set in order, so when one conversion throws, the fields before it are
                // already stored and those after it keep their earlier values.
                try
                {
                    comprobante.Version = Segmentos[i++];
                    comprobante.Serie = Segmentos[i++];
                    comprobante.Folio = Segmentos[i++];
                    comprobante.Fecha = Convert.ToDateTime(Segmentos[i++]);
                    comprobante.FormaPago = Segmentos[i++];
                    comprobante.NoCertificado = Segmentos[i++];
                    comprobante.CondicionesDePago = Segmentos[i++];
                    // Amounts are kept twice: the raw segment in the TXT property, preserving its
                    // exact text, and the parsed double. Reading Segmentos[i] before
                    // Segmentos[i++] makes both use the same index, segment 8 for SubTotal.
                    comprobante.SubTotalTXT = Segmentos[i];
                    comprobante.SubTotal = Convert.ToDouble(Segmentos[i++]);
                    comprobante.DescuentoTXT = Segmentos[i];
                    comprobante.Descuento = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    comprobante.Moneda = Segmentos[i++];
                    comprobante.TipoCambioTXT = Segmentos[i];
                    comprobante.TipoCambio = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    comprobante.TotalTXT = Segmentos[i];
                    comprobante.Total = Convert.ToDouble(Segmentos[i++]);
                    comprobante.TipoDeComprobante = Segmentos[i++];
                    comprobante.Exportacion = Segmentos[i++];
                    comprobante.MetodoPago = Segmentos[i++];
                    comprobante.LugarExpedicion =Segmentos[i++];
                    comprobante.Confirmacion = Segmentos[i++];
                }
                catch (Exception ex)
                {
                    // Example: SubTotal "abc" throws when i is already 9, so the message names
                    // segment 8, and Descuento onward are left unset.
                    Errores.Add($"Error al procesar la linea 0100 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 0100 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 0105: the code plus Periodicidad, Meses and Anios, all stored as text.
        /// </summary>
        private static void ProcesaLinea0105InformacionGlobal(ComprobanteCFDI comprobante, List<string> Errores, string linea)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 4;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    comprobante.InformacionGlobal.Periodicidad = Segmentos[i++];
                    comprobante.InformacionGlobal.Meses = Segmentos[i++];
                    comprobante.InformacionGlobal.Anios = Segmentos[i++];
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 0105 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 0105 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 0110: the code plus one relation type. The type is returned for the caller's
        /// cursor instead of being stored on the model, and "" is returned on any failure.
        /// </summary>
        private static string ProcesaLinea0110TipoRelacion(ComprobanteCFDI comprobante, List<string> Errores, string linea)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 2;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    // An empty field, as in "0110|", passes the count check and returns "", which
                    // later 0111 lines treat as a missing 0110.
                    return Segmentos[i++];
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 0110 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 0110 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }

            return "";
        }

        /// <summary>
        /// Record 0111: the code plus one UUID, paired with the relation type from the latest 0110.
        /// </summary>
        private static void ProcesaLinea0111CFDIRelacionado(ComprobanteCFDI comprobante, List<string> Errores, string linea, string tipoRelacion)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 2;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                // An empty tipoRelacion means no 0110 has given a value yet, or the last one
                // failed or was empty.
                if (!string.IsNullOrEmpty(tipoRelacion))
                {
                    try
                    {
                        // Each 0111 adds one entry; repeated UUIDs are not checked.
                        comprobante.CFDIsRelacionados.Add(new CfdiRelacionado()
                        {
                            TipoRelacion = tipoRelacion,
                            UUID = Segmentos[i++]
                        });
                    }
                    catch (Exception ex)
                    {
                        Errores.Add($"Error al procesar la linea 0111 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                    }
                }
                else
                {
                    Errores.Add($"La linea 0111 debe de tener de antecesora una linea 0110, Linea --> " + linea);
                }
            }
            else
            {
                Errores.Add($"La linea 0111 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 0120: the code plus Rfc, Nombre, RegimenFiscal and FacAtrAdquirente as text. A
        /// second 0120 overwrites the first field by field.
        /// </summary>
        private static void ProcesaLinea0120Emisor(ComprobanteCFDI comprobante, List<string> Errores, string linea)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 5;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    comprobante.Emisor.Rfc = Segmentos[i++];
                    comprobante.Emisor.Nombre = Segmentos[i++];
                    comprobante.Emisor.RegimenFiscal = Segmentos[i++];
                    comprobante.Emisor.FacAtrAdquirente = Segmentos[i++];
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 0120 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 0120 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 0130: the code plus seven receptor fields from Rfc to UsoCFDI, stored as text; a
        /// later 0130 overwrites them.
        /// </summary>
        private static void ProcesaLinea0130Receptor(ComprobanteCFDI comprobante, List<string> Errores, string linea)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 8;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    comprobante.Receptor.Rfc = Segmentos[i++];
                    comprobante.Receptor.Nombre = Segmentos[i++];
                    comprobante.Receptor.DomicilioFiscalReceptor = Segmentos[i++];
                    comprobante.Receptor.ResidenciaFiscal = Segmentos[i++];
                    comprobante.Receptor.NumRegIdTrib = Segmentos[i++];
                    comprobante.Receptor.RegimenFiscalReceptor = Segmentos[i++];
                    comprobante.Receptor.UsoCFDI = Segmentos[i++];
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 0130 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 0130 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 1000: 11 segments. Builds a concept, appends it to comprobante.Conceptos and
        /// returns it as the new parent for 1010 and 1020 lines, or null on any failure.
        /// </summary>
        private static Concepto ProcesaLinea1000Concepto(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 11;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    Concepto concepto = new Concepto(FormatoNumerico);
                    concepto.ClaveProdServ = Segmentos[i++];
                    concepto.NoIdentificacion = Segmentos[i++];
                    concepto.CantidadTXT = Segmentos[i];
                    concepto.Cantidad = Convert.ToDouble(Segmentos[i++]);
                    concepto.ClaveUnidad = Segmentos[i++];
                    concepto.Unidad =Segmentos[i++];
                    concepto.Descripcion = Segmentos[i++];
                    concepto.ValorUnitarioTXT = Segmentos[i];
                    concepto.ValorUnitario = Convert.ToDouble(Segmentos[i++]);
                    concepto.ImporteTXT = Segmentos[i];
                    concepto.Importe = Convert.ToDouble(Segmentos[i++]);
                    concepto.DescuentoTXT = Segmentos[i];
                    concepto.Descuento = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    concepto.ObjetoImp = Segmentos[i++];
                    // The concept joins the list only after every field has parsed, so a failure
                    // leaves no partial concept behind.
                    comprobante.Conceptos.Add(concepto);
                    return concepto;
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 1000 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 1000 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }

            return null;
        }

        /// <summary>
        /// Record 1010: the code plus Base, Impuesto, TipoFactor, TasaOCuota and Importe, added as
        /// a transfer to the concept passed in.
        /// </summary>
        private static void ProcesaLinea1010TrasladoConcepto(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico, Concepto concepto)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 6;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                // concepto is the caller's cursor: null before any 1000 line or after a failed
                // one.
                if(concepto != null)
                {
                    try
                    {
                        TrasladoConcepto trasladoConcepto = new TrasladoConcepto(FormatoNumerico);
                        trasladoConcepto.BaseTXT = Segmentos[i];
                        trasladoConcepto.Base = Convert.ToDouble(Segmentos[i++]);
                        trasladoConcepto.Impuesto = Segmentos[i++];
                        trasladoConcepto.TipoFactor = Segmentos[i++];
                        trasladoConcepto.TasaOCuotaTXT = Segmentos[i];
                        trasladoConcepto.TasaOCuota = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                        trasladoConcepto.ImporteTXT = Segmentos[i];
                        trasladoConcepto.Importe = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                        // Added only after all five fields parse, so a bad line leaves the concept
                        // unchanged.
                        concepto.TrasladosConcepto.Add(trasladoConcepto);
                    }
                    catch (Exception ex)
                    {
                        Errores.Add($"Error al procesar la linea 1010 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                    }
                }
                else
                {
                    Errores.Add($"La linea 1010 debe estan antecedida por una linea 1000, Linea -> " + linea);
                }
            }
            else
            {
                Errores.Add($"La linea 1010 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        private static void ProcesaLinea1020RetencionConcepto(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico, Concepto concepto)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 6;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                if (concepto != null)
                {
                    try
                    {
                        RetencionConcepto retencionConcepto = new RetencionConcepto(FormatoNumerico);
                        retencionConcepto.BaseTXT = Segmentos[i];
                        retencionConcepto.Base = Convert.ToDouble(Segmentos[i++]);
                        retencionConcepto.Impuesto = Segmentos[i++];
                        retencionConcepto.TipoFactor = Segmentos[i++];
                        retencionConcepto.TasaOCuotaTXT = Segmentos[i];
                        retencionConcepto.TasaOCuota = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                        retencionConcepto.ImporteTXT = Segmentos[i];
                        retencionConcepto.Importe = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                        concepto.RetencionesConcepto.Add(retencionConcepto);
                    }
                    catch (Exception ex)
                    {
                        Errores.Add($"Error al procesar la linea 1020 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                    }
                }
                else
                {
                    Errores.Add($"La linea 1020 debe estan antecedida por una linea 1000, Linea -> " + linea);
                }
            }
            else
            {
                Errores.Add($"La linea 1020 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }


        private static void ProcesaLinea2000RetencionComprobante(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 3;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    RetencionComprobante retencionComprobante = new RetencionComprobante(FormatoNumerico);
                    retencionComprobante.Impuesto = Segmentos[i++];
                    retencionComprobante.ImporteTXT = Segmentos[i];
                    retencionComprobante.Importe = Convert.ToDouble(Segmentos[i++]);
                    // Each 2000 adds one retention; the total from 2001 is stored separately and
                    // not compared with their sum.
                    comprobante.ImpuestosRetenidos.Retenciones.Add(retencionComprobante);
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 2000 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 2000 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }


        /// <summary>
        /// Record 2001: the code plus the total of retained taxes, kept as raw text and as a double
        /// that must parse.
        /// </summary>
        private static void ProcesaLinea2001TotalRetencionesComprobante(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 2;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    comprobante.ImpuestosRetenidos.TotalImpuestosRetenidosTXT = Segmentos[i];
                    comprobante.ImpuestosRetenidos.TotalImpuestosRetenidos = Convert.ToDouble(Segmentos[i++]);
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 2001 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 2001 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 2010: the same five-field layout as 1010, added to
        /// comprobante.ImpuestosTrasladados.Traslados.
        /// </summary>
        private static void ProcesaLinea2010TrasladoComprobante(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 6;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    TrasladoComprobante trasladoComprobante = new TrasladoComprobante(FormatoNumerico);
                    trasladoComprobante.BaseTXT = Segmentos[i];
                    trasladoComprobante.Base = Convert.ToDouble(Segmentos[i++]);
                    trasladoComprobante.Impuesto = Segmentos[i++];
                    trasladoComprobante.TipoFactor = Segmentos[i++];
                    trasladoComprobante.TasaOCuotaTXT = Segmentos[i];
                    trasladoComprobante.TasaOCuota = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    trasladoComprobante.ImporteTXT = Segmentos[i];
                    trasladoComprobante.Importe = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    comprobante.ImpuestosTrasladados.Traslados.Add(trasladoComprobante);
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 2010 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 2010 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 2011: the code plus the total of transferred taxes, raw and parsed. A later 2011
        /// replaces the earlier value.
        /// </summary>
        private static void ProcesaLinea2011TotalTrasladosComprobante(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 2;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    comprobante.ImpuestosTrasladados.TotalImpuestosTrasladadosTXT = Segmentos[i];
                    comprobante.ImpuestosTrasladados.TotalImpuestosTrasladados = Convert.ToDouble(Segmentos[i++]);
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 2011 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 2011 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        #endregion


        #region Procesador de linas TXT para Rep Pagos 2.0

        /// <summary>
        /// Record 3301: 13 segments, the code, the complement Version and 11 totals. Adds a new
        /// payments complement to comprobante.Complementos and returns it as parent for 3302 lines,
        /// or null on failure.
        /// </summary>
        private static ReciboElectronicoDePagos20 ProcesaLinea3301Pagos(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 13;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    // Every total here, MontoTotalPagos included, goes through NullOrValueDouble,
                    // so empty segments are accepted.
                    ReciboElectronicoDePagos20 pagos20 = new ReciboElectronicoDePagos20(FormatoNumerico);
                    pagos20.Version = Segmentos[i++];
                    pagos20.Totales.TotalRetencionesIVATXT = Segmentos[i];
                    pagos20.Totales.TotalRetencionesIVA = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.TotalRetencionesISRTXT = Segmentos[i];
                    pagos20.Totales.TotalRetencionesISR = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.TotalRetencionesIEPSTXT = Segmentos[i];
                    pagos20.Totales.TotalRetencionesIEPS = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.TotalTrasladosBaseIVA16TXT = Segmentos[i];
                    pagos20.Totales.TotalTrasladosBaseIVA16 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.TotalTrasladosImpuestoIVA16TXT = Segmentos[i];
                    pagos20.Totales.TotalTrasladosImpuestoIVA16 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.TotalTrasladosBaseIVA8TXT = Segmentos[i];
                    pagos20.Totales.TotalTrasladosBaseIVA8 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.TotalTrasladosImpuestoIVA8TXT = Segmentos[i];
                    pagos20.Totales.TotalTrasladosImpuestoIVA8 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.TotalTrasladosBaseIVA0TXT = Segmentos[i];
                    pagos20.Totales.TotalTrasladosBaseIVA0 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.TotalTrasladosImpuestoIVA0TXT = Segmentos[i];
                    pagos20.Totales.TotalTrasladosImpuestoIVA0 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.TotalTrasladosBaseIVAExentoTXT = Segmentos[i];
                    pagos20.Totales.TotalTrasladosBaseIVAExento = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pagos20.Totales.MontoTotalPagosTXT = Segmentos[i];
                    pagos20.Totales.MontoTotalPagos = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    // Added only after every total has parsed, so a failed 3301 leaves no
                    // complement behind and the caller's cursor becomes null.
                    comprobante.Complementos.Add(pagos20);
                    return pagos20;
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3301 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3301 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }

            return null;
        }

        /// <summary>
        /// Record 3302: 16 segments, the code and 15 payment fields from FechaPago to SelloPago.
        /// Appends to the pagos20 cursor and returns the new payment as parent for 3303 and 3306 to
        /// 3308.
        /// </summary>
        private static Pago20 ProcesaLinea3302Pago(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico, ReciboElectronicoDePagos20 pagos20)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 16;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    Pago20 pago20 = new Pago20(FormatoNumerico);
                    pago20.FechaPago = Convert.ToDateTime(Segmentos[i++]);
                    pago20.FormaDePagoP = Segmentos[i++];
                    pago20.MonedaP = Segmentos[i++];
                    pago20.TipoCambioPTXT = Segmentos[i];
                    pago20.TipoCambioP = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pago20.MontoTXT = Segmentos[i];
                    pago20.Monto =Convert.ToDouble(Segmentos[i++]);
                    pago20.NumOperacion = Segmentos[i++];
                    pago20.RfcEmisorCtaOrd = Segmentos[i++];
                    pago20.NomBancoOrdExt = Segmentos[i++];
                    pago20.CtaOrdenante = Segmentos[i++];
                    pago20.RfcEmisorCtaBen = Segmentos[i++];
                    pago20.CtaBeneficiario = Segmentos[i++];
                    pago20.TipoCadPago = Segmentos[i++];
                    pago20.CertPago = Segmentos[i++];
                    pago20.CadPago = Segmentos[i++];
                    pago20.SelloPago = Segmentos[i++];
                    // With no earlier successful 3301, pagos20 is null and this Add throws
                    // NullReferenceException; the catch reports it as a segment error and the
                    // method returns null.
                    pagos20.Pagos.Add(pago20);
                    return pago20;
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3302 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3302 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
            return null;
        }

        /// <summary>
        /// Record 3303: 11 segments, the code and ten related-document fields. Appends to the
        /// current payment and returns the document as parent for 3304 and 3305.
        /// </summary>
        private static DoctoRelacionado20 ProcesaLinea3303DoctoRelacionado(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico, Pago20 pago20)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 11;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    DoctoRelacionado20 doctoRelacionado = new DoctoRelacionado20(FormatoNumerico);
                    doctoRelacionado.IdDocumento = Segmentos[i++];
                    doctoRelacionado.Serie = Segmentos[i++];
                    doctoRelacionado.Folio = Segmentos[i++];
                    doctoRelacionado.MonedaDR = Segmentos[i++];
                    doctoRelacionado.EquivalenciaDR = Segmentos[i++];
                    // NumParcialidad must be an integer string: "2" loads, while "2.0" or an empty
                    // segment throws and fails the line.
                    doctoRelacionado.NumParcialidad = Convert.ToInt32(Segmentos[i++]);
                    doctoRelacionado.ImpSaldoAntTXT = Segmentos[i];
                    doctoRelacionado.ImpSaldoAnt = Convert.ToDouble(Segmentos[i++]);
                    doctoRelacionado.ImpPagadoTXT = Segmentos[i];
                    doctoRelacionado.ImpPagado = Convert.ToDouble(Segmentos[i++]);
                    doctoRelacionado.ImpSaldoInsolutoTXT = Segmentos[i];
                    doctoRelacionado.ImpSaldoInsoluto = Convert.ToDouble(Segmentos[i++]);
                    doctoRelacionado.ObjetoImpDR = Segmentos[i++];
                    // As with 3302, a null pago20 cursor makes this Add throw, and the line is
                    // reported.
                    pago20.DoctosRelacionados.Add(doctoRelacionado);
                    return doctoRelacionado;
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3303 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3303 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }

            return null;
        }

        private static void ProcesaLinea3304RetencionDR(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico, DoctoRelacionado20 docto20)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 6;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    RetencionDR20 retencionDR = new RetencionDR20(FormatoNumerico);
                    retencionDR.BaseDRTXT = Segmentos[i];
                    retencionDR.BaseDR = Convert.ToDouble(Segmentos[i++]);
                    retencionDR.ImpuestoDR = Segmentos[i++];
                    retencionDR.TipoFactorDR = Segmentos[i++];
                    retencionDR.TasaOCuotaDRTXT = Segmentos[i];
                    retencionDR.TasaOCuotaDR = Convert.ToDouble(Segmentos[i++]);
                    retencionDR.ImporteDRTXT = Segmentos[i];
                    retencionDR.ImporteDR = Convert.ToDouble(Segmentos[i++]);
                    // A null document cursor, when no 3303 has succeeded, makes this Add throw
                    // inside the try, and the line is reported.
                    docto20.RetencionesDR.Add(retencionDR);
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3304 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3304 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 3305: the same layout as 3304, for a transfer; the rate and amount may be empty
        /// through NullOrValueDouble.
        /// </summary>
        private static void ProcesaLinea3305TrasladoDR(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico, DoctoRelacionado20 docto20)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 6;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    TrasladoDR20 trasladoDR = new TrasladoDR20(FormatoNumerico);
                    trasladoDR.BaseDRTXT = Segmentos[i];
                    trasladoDR.BaseDR = Convert.ToDouble(Segmentos[i++]);
                    trasladoDR.ImpuestoDR = Segmentos[i++];
                    trasladoDR.TipoFactorDR = Segmentos[i++];
                    trasladoDR.TasaOCuotaDRTXT = Segmentos[i];
                    trasladoDR.TasaOCuotaDR = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    trasladoDR.ImporteDRTXT = Segmentos[i];
                    trasladoDR.ImporteDR = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    docto20.TrasladosDR.Add(trasladoDR);
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3305 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3305 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        /// <summary>
        /// Record 3306: the code plus one field. Only the segment count is checked; nothing is
        /// stored, and the line does not gate 3307 or 3308.
        /// </summary>
        private static void ProcesaLinea3306ImpuestosP(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico, Pago20 pago20)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 2;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3306 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3306 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        private static void ProcesaLinea3307RetencionP(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico, Pago20 pago20)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 3;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    RetencionP20 retencionConcepto = new RetencionP20(FormatoNumerico);
                    retencionConcepto.ImpuestoP = Segmentos[i++];
                    retencionConcepto.ImportePTXT = Segmentos[i];
                    retencionConcepto.ImporteP = Convert.ToDouble(Segmentos[i++]);
                    pago20.RetencionesP.Add(retencionConcepto);
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3307 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3307 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }


        /// <summary>
        /// Record 3308: the code plus BaseP, ImpuestoP, TipoFactorP, TasaOCuotaP and ImporteP for a
        /// payment-level transfer on the current payment; BaseP must parse, the rate and amount may
        /// be empty.
        /// </summary>
        private static void ProcesaLinea3308TrasladoP(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico, Pago20 pago20)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 6;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    TrasladoP20 trasladoP = new TrasladoP20(FormatoNumerico);
                    trasladoP.BasePTXT = Segmentos[i];
                    trasladoP.BaseP = Convert.ToDouble(Segmentos[i++]);
                    trasladoP.ImpuestoP = Segmentos[i++];
                    trasladoP.TipoFactorP = Segmentos[i++];
                    trasladoP.TasaOCuotaPTXT = Segmentos[i];
                    trasladoP.TasaOCuotaP = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    trasladoP.ImportePTXT = Segmentos[i];
                    trasladoP.ImporteP = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    pago20.TrasladosP.Add(trasladoP);
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3308 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3308 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        #endregion

        #region linea3501
        /// <summary>
        /// Record 3501: the code plus version and the two totals, stored as text only; no numeric
        /// total is parsed on this path. Each 3501 adds a separate ImpuestosLocales complement.
        /// </summary>
        private static void ProcesaLinea3501ImpuestosLocales(ComprobanteCFDI comprobante, List<string> Errores, string linea)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 4;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    ImpuestosLocales impuestosLocales = new ImpuestosLocales();
                    impuestosLocales.Version = Segmentos[1];
                    impuestosLocales.TotaldeRetencionesTXT = Segmentos[2];
                    impuestosLocales.TotaldeTrasladosTXT = Segmentos[3];

                    comprobante.Complementos.Add(impuestosLocales);
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3501 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3501 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        #endregion

        #region linea3502

        /// <summary>
        /// Record 3502: the code plus the local tax name, rate and amount, all as text; it relies
        /// on a 3501 earlier in the file.
        /// </summary>
        private static void ProcesaLinea3502RetencionesLocales(ComprobanteCFDI comprobante, List<string> Errores, string linea)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 4;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                try
                {
                    RetencionesLocalesComprobante retenciones = new RetencionesLocalesComprobante();
                    retenciones.ImpLocRetenido = Segmentos[1];
                    retenciones.TasadeRetencion = Segmentos[2];
                    retenciones.Importe = Segmentos[3];
                    // Attaches to the first ImpuestosLocales complement in the list, replacing any
                    // retention set by an earlier 3502. With no such complement the values are
                    // dropped without a message.
                    var complemento = comprobante.Complementos.Where(com => com.TipoComplemento == TipoComplemento.ImpuestosLocales).FirstOrDefault();
                    if(complemento != null)
                        ((ImpuestosLocales)complemento).RetencionesLocales = retenciones;
                }
                catch (Exception ex)
                {
                    Errores.Add($"Error al procesar la linea 3502 el segmento {i} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }
            }
            else
            {
                Errores.Add($"La linea 3502 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }


        #endregion

        #region linea9999

        /// <summary>
        /// Record 9999: 203 segments, the code and 202 addenda fields read in the same order as the
        /// attribute reads in GetComprobanteFromXML.
        /// </summary>
        private static void ProcesaLinea9999AddendaWelsano(ComprobanteCFDI comprobante, List<string> Errores, string linea, string FormatoNumerico)
        {
            string[] Segmentos = linea.Split(new char[] { '|' });
            int getSegmentsLen = 203;

            int i = 1;
            if (Segmentos.Length == getSegmentsLen)
            {
                // Created before the try so it can still be assigned when a field fails.
                AddendaWelsano addeEmisor = new AddendaWelsano(FormatoNumerico);
                try
                {
                    // Emisor text fields come first, followed by five free texts, five numeric and
                    // five date slots; the Receptor and Documento blocks repeat that pattern.
                    addeEmisor.Emisor_Numero = Segmentos[i++];
                    addeEmisor.Emisor_Clave = Segmentos[i++];
                    addeEmisor.Emisor_Nombre = Segmentos[i++];
                    addeEmisor.Emisor_RFC = Segmentos[i++];
                    addeEmisor.Emisor_Razon_Social = Segmentos[i++];
                    addeEmisor.Emisor_Domicilio = Segmentos[i++];
                    addeEmisor.Emisor_Colonia = Segmentos[i++];
                    addeEmisor.Emisor_Localidad = Segmentos[i++];
                    addeEmisor.Emisor_CP = Segmentos[i++];
                    addeEmisor.Emisor_Telefono = Segmentos[i++];
                    addeEmisor.Emisor_Fax = Segmentos[i++];
                    addeEmisor.Emisor_Email = Segmentos[i++];
                    addeEmisor.Emisor_Contacto = Segmentos[i++];
                    addeEmisor.Emisor_Clave_suc = Segmentos[i++];
                    addeEmisor.Emisor_Nombre_suc = Segmentos[i++];
                    addeEmisor.Emisor_Domicilio_suc = Segmentos[i++];
                    addeEmisor.Emisor_Colonia_suc = Segmentos[i++];
                    addeEmisor.Emisor_Localidad_suc = Segmentos[i++];
                    addeEmisor.Emisor_CP_suc = Segmentos[i++];
                    addeEmisor.Emisor_Telefono_suc = Segmentos[i++];
                    addeEmisor.Emisor_Fax_suc = Segmentos[i++];
                    addeEmisor.Emisor_Email_suc = Segmentos[i++];
                    addeEmisor.Emisor_Contacto_suc = Segmentos[i++];
                    addeEmisor.Emisor_Texto_1 = Segmentos[i++];
                    addeEmisor.Emisor_Texto_2 = Segmentos[i++];
                    addeEmisor.Emisor_Texto_3 = Segmentos[i++];
                    addeEmisor.Emisor_Texto_4 = Segmentos[i++];
                    addeEmisor.Emisor_Texto_5 = Segmentos[i++];
                    // Numeric and date slots go through the nullable helpers. Text slots are
                    // copied as they are, so an empty segment is stored as "", not as null the way
                    // the XML path stores an absent attribute.
                    addeEmisor.Emisor_Numerico_1 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Emisor_Numerico_2 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Emisor_Numerico_3 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Emisor_Numerico_4 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Emisor_Numerico_5 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Emisor_Fecha_1 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Emisor_Fecha_2 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Emisor_Fecha_3 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Emisor_Fecha_4 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Emisor_Fecha_5 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    // Receptor fields start here, including the _suc and _env groups, in the same
                    // order as the XML reads.
                    addeEmisor.Receptor_Numero = Segmentos[i++];
                    addeEmisor.Receptor_Clave = Segmentos[i++];
                    addeEmisor.Receptor_Nombre = Segmentos[i++];
                    addeEmisor.Receptor_RFC = Segmentos[i++];
                    addeEmisor.Receptor_Razon_Social = Segmentos[i++];
                    addeEmisor.Receptor_Domicilio = Segmentos[i++];
                    addeEmisor.Receptor_Colonia = Segmentos[i++];
                    addeEmisor.Receptor_Localidad = Segmentos[i++];
                    addeEmisor.Receptor_CP = Segmentos[i++];
                    addeEmisor.Receptor_Telefono = Segmentos[i++];
                    addeEmisor.Receptor_Fax = Segmentos[i++];
                    addeEmisor.Receptor_Email = Segmentos[i++];
                    addeEmisor.Receptor_Contacto = Segmentos[i++];
                    addeEmisor.Receptor_Clave_suc = Segmentos[i++];
                    addeEmisor.Receptor_Nombre_suc = Segmentos[i++];
                    addeEmisor.Receptor_Domicilio_suc = Segmentos[i++];
                    addeEmisor.Receptor_Colonia_suc = Segmentos[i++];
                    addeEmisor.Receptor_Localidad_suc = Segmentos[i++];
                    addeEmisor.Receptor_CP_suc = Segmentos[i++];
                    addeEmisor.Receptor_Telefono_suc = Segmentos[i++];
                    addeEmisor.Receptor_Fax_suc = Segmentos[i++];
                    addeEmisor.Receptor_Email_suc = Segmentos[i++];
                    addeEmisor.Receptor_Contacto_suc = Segmentos[i++];
                    addeEmisor.Receptor_Domicilio_env = Segmentos[i++];
                    addeEmisor.Receptor_Colonia_env = Segmentos[i++];
                    addeEmisor.Receptor_Localidad_env = Segmentos[i++];
                    addeEmisor.Receptor_CP_env = Segmentos[i++];
                    addeEmisor.Receptor_Telefono_env = Segmentos[i++];
                    addeEmisor.Receptor_Fax_env = Segmentos[i++];
                    addeEmisor.Receptor_Email_env = Segmentos[i++];
                    addeEmisor.Receptor_Contacto_env = Segmentos[i++];
                    addeEmisor.Receptor_Texto_1 = Segmentos[i++];
                    addeEmisor.Receptor_Texto_2 = Segmentos[i++];
                    addeEmisor.Receptor_Texto_3 = Segmentos[i++];
                    addeEmisor.Receptor_Texto_4 = Segmentos[i++];
                    addeEmisor.Receptor_Texto_5 = Segmentos[i++];
                    addeEmisor.Receptor_Numerico_1 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Receptor_Numerico_2 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Receptor_Numerico_3 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Receptor_Numerico_4 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Receptor_Numerico_5 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Receptor_Fecha_1 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Receptor_Fecha_2 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Receptor_Fecha_3 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Receptor_Fecha_4 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Receptor_Fecha_5 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    // Documento fields start here: identifiers as text, three named dates and its
                    // amounts through the nullable helpers.
                    addeEmisor.Documento_Tipo_Documento = Segmentos[i++];
                    addeEmisor.Documento_Folio = Segmentos[i++];
                    addeEmisor.Documento_Almacen = Segmentos[i++];
                    addeEmisor.Documento_Surtio = Segmentos[i++];
                    addeEmisor.Documento_Fecha = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Documento_Fecha_Vencimiento = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Documento_Fecha_Entrega = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Documento_Vendedor = Segmentos[i++];
                    addeEmisor.Documento_Agente = Segmentos[i++];
                    addeEmisor.Documento_Tipo_Moneda = Segmentos[i++];
                    addeEmisor.Documento_Moneda = Segmentos[i++];
                    addeEmisor.Documento_Tipo_de_Cambio = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Observaciones = Segmentos[i++];
                    addeEmisor.Documento_Division = Segmentos[i++];
                    addeEmisor.Documento_Departamento = Segmentos[i++];
                    addeEmisor.Documento_Unidades = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Importe = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Impuesto = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Total = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Importe_Sin_Descuento = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Descuento = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Importe_Descuento = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Anticipo = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Importe_Anticipo = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Pendiente_Unidades = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Pendiente_Importe = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Pendiente_Impuesto = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Pendiente_Total = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Descuento_Pronto_Pago = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Importe_Descuento_P_P = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Plazo_Pronto_Pago = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_N_bultos = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Texto_1 = Segmentos[i++];
                    addeEmisor.Documento_Texto_2 = Segmentos[i++];
                    addeEmisor.Documento_Texto_3 = Segmentos[i++];
                    addeEmisor.Documento_Texto_4 = Segmentos[i++];
                    addeEmisor.Documento_Texto_5 = Segmentos[i++];
                    addeEmisor.Documento_Numerico_1 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Numerico_2 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Numerico_3 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Numerico_4 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Numerico_5 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Documento_Fecha_1 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Documento_Fecha_2 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Documento_Fecha_3 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Documento_Fecha_4 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Documento_Fecha_5 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    // Detalle fields start here and run to the end of the line.
                    addeEmisor.Detalle_Codigo = Segmentos[i++];
                    addeEmisor.Detalle_Descripcion = Segmentos[i++];
                    addeEmisor.Detalle_Color = Segmentos[i++];
                    addeEmisor.Detalle_Talla = Segmentos[i++];
                    addeEmisor.Detalle_Unidad_de_Medida = Segmentos[i++];
                    addeEmisor.Detalle_Lote = Segmentos[i++];
                    addeEmisor.Detalle_Serie = Segmentos[i++];
                    addeEmisor.Detalle_Pedimento = Segmentos[i++];
                    addeEmisor.Detalle_Fecha_Pedimento = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Detalle_Fecha_Recepcion = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Detalle_Aduana = Segmentos[i++];
                    addeEmisor.Detalle_Origen = Segmentos[i++];
                    addeEmisor.Detalle_Recepcion = Segmentos[i++];
                    addeEmisor.Detalle_Observaciones = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_1 = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_2 = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_3 = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_4 = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_5 = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_6 = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_7 = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_8 = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_9 = Segmentos[i++];
                    addeEmisor.Detalle_Categoria_10 = Segmentos[i++];
                    addeEmisor.Detalle_Codigo_Cliente = Segmentos[i++];
                    addeEmisor.Detalle_Descripcion_Cliente = Segmentos[i++];
                    addeEmisor.Detalle_Codigo_Proveedor = Segmentos[i++];
                    addeEmisor.Detalle_Descripcion_Proveedor = Segmentos[i++];
                    addeEmisor.Detalle_Descripcion_Ingles = Segmentos[i++];
                    addeEmisor.Detalle_Importador = Segmentos[i++];
                    addeEmisor.Detalle_Domicilio_Impotador = Segmentos[i++];
                    addeEmisor.Detalle_RFC_Importador = Segmentos[i++];
                    addeEmisor.Detalle_Localidad_Importador = Segmentos[i++];
                    addeEmisor.Detalle_Peso = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Alto = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Ancho = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Profundidad = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Volumen = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Marca = Segmentos[i++];
                    addeEmisor.Detalle_Tamano_Empaque = Segmentos[i++];
                    addeEmisor.Detalle_Unidades_Por_Empaque = Segmentos[i++];
                    addeEmisor.Detalle_Equivalencia = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Barcode = Segmentos[i++];
                    addeEmisor.Detalle_N_Bulto = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Precio = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Precio_Unitario = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Impuesto_Unitario = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Total_Unitario = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Descuento = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Importe_Descuento = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Importe_Descuento_Uni = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Unidades = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Importe_Sin_Descuento = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Importe = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Impuesto = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Total = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Texto_1 = Segmentos[i++];
                    addeEmisor.Detalle_Texto_2 = Segmentos[i++];
                    addeEmisor.Detalle_Texto_3 = Segmentos[i++];
                    addeEmisor.Detalle_Texto_4 = Segmentos[i++];
                    addeEmisor.Detalle_Texto_5 = Segmentos[i++];
                    addeEmisor.Detalle_Numerico_1 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Numerico_2 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Numerico_3 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Numerico_4 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Numerico_5 = XMLUtils.NullOrValueDouble(Segmentos[i++]);
                    addeEmisor.Detalle_Fecha_1 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Detalle_Fecha_2 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Detalle_Fecha_3 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    addeEmisor.Detalle_Fecha_4 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                    // When every read succeeds, i ends at 203, equal to the required segment
                    // count.
                    addeEmisor.Detalle_Fecha_5 = XMLUtils.NullOrValueDateTime(Segmentos[i++]);
                }
                catch (Exception ex)
                {
                    // Reading stops at the failing field, so the fields after it keep the values
                    // of a new AddendaWelsano.
                    Errores.Add($"Error al procesar la linea 9999 el segmento {i - 1} no tiene un valor válido: ({ex.Message}) Linea -> {linea}");
                }

                // Runs even after a failed read, so a partly filled addenda replaces any earlier
                // one, and the message in Errores is the only sign of it.
                comprobante.AddendaWelsano = addeEmisor;
            }
            else
            {
                Errores.Add($"La linea 9999 debe contener {getSegmentsLen} segmentos pero tiene {Segmentos.Length}, Linea -> {linea}");
            }
        }

        #endregion
        #region Métodos de Extensión
        /// <summary>
        /// Extension method, called both as TrimTxtLine(x) and as x.TrimTxtLine(). Returns "" for
        /// null and strips only spaces, tabs, \n and \r at both ends; pipes and other characters
        /// stay.
        /// </summary>
        public static string TrimTxtLine(this string line)
        {
            return line?.Trim(' ', '\t', '\n', '\r') ?? "";
        }
        #endregion
    }
}

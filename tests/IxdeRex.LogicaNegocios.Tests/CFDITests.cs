/*
 * Builds a CFDI 4.0 invoice in memory with Factura, writes it as XML and reads it back with
 * LNCFDI.GetComprobanteFromXML to compare fields. The tests cover file versus string output, an
 * empty concept list, a Pagos 2.0 complement and the formatting of rates. The invoice amounts
 * agree with each other: concepts of 2×50 and 1×200 give the subtotal 300. Their 16% taxes of 16
 * and 32 sum to 48, and 300 plus 48 gives the total 348. Each CFDI object is constructed with the
 * same "F2" argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxdeRex.LogicaNegocios.CFDI;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    public class CFDITests
    {
        static ComprobanteCFDI Factura()
        {
            // Fecha carries nonzero seconds so the read-back checks the full timestamp.
            var cfdi = new ComprobanteCFDI("F2")
            {
                Version = "4.0", Serie = "A", Folio = "10", Fecha = new DateTime(2024, 3, 5, 9, 7, 2),
                FormaPago = "01", SubTotal = 300, Total = 348, Moneda = "MXN", TipoDeComprobante = "I",
                MetodoPago = "PUE", LugarExpedicion = "64000"
            };
            cfdi.Emisor.Rfc = "EKU9003173C9"; cfdi.Emisor.Nombre = "ESCUELA KEMPER URGATE"; cfdi.Emisor.RegimenFiscal = "601";
            cfdi.Receptor.Rfc = "XAXX010101000"; cfdi.Receptor.Nombre = "PUBLICO EN GENERAL"; cfdi.Receptor.DomicilioFiscalReceptor = "64000";
            cfdi.Receptor.RegimenFiscalReceptor = "616"; cfdi.Receptor.UsoCFDI = "S01";
            // Each concept's Importe is cantidad times precio, its tax base equals that Importe,
            // and its tax is base × 0.16, so 100 gives 16 and 200 gives 32.
            foreach (var (clave, cantidad, precio) in new[] { ("01010101", 2.0, 50.0), ("43211503", 1.0, 200.0) })
            {
                var concepto = new Concepto("F2")
                {
                    ClaveProdServ = clave, Cantidad = cantidad, ClaveUnidad = "H87", Descripcion = "Concepto " + clave,
                    ValorUnitario = precio, Importe = cantidad * precio, ObjetoImp = "02"
                };
                concepto.TrasladosConcepto.Add(new TrasladoConcepto("F2")
                {
                    Base = cantidad * precio, Impuesto = "002", TipoFactor = "Tasa", TasaOCuota = 0.16, Importe = cantidad * precio * 0.16
                });
                cfdi.Conceptos.Add(concepto);
            }
            // The header totals are set by hand rather than computed, so they must match the
            // concept taxes: 16 + 32 = 48 on base 300.
            cfdi.ImpuestosTrasladados.TotalImpuestosTrasladados = 48;
            cfdi.ImpuestosTrasladados.Traslados.Add(new TrasladoComprobante("F2")
            {
                Base = 300, Impuesto = "002", TipoFactor = "Tasa", TasaOCuota = 0.16, Importe = 48
            });
            return cfdi;
        }

        [Fact]
        public void Factura40_SeEscribeYSeLeeConSusTotalesEImpuestos()
        {
            ComprobanteCFDI cfdi = Factura();
            // GetTempFileName creates an empty file that GeneraXML40 overwrites. The finally block
            // deletes it even when an assertion fails.
            string archivo = Path.GetTempFileName();
            try
            {
                Assert.True(cfdi.GeneraXML40(archivo));
                // Identical file and string output shows both paths share one serialization.
                Assert.Equal(cfdi.GeneraXMLString40(), File.ReadAllText(archivo));
            }
            finally { File.Delete(archivo); }

            var errores = new List<string>();
            // Parse problems are collected in the list rather than thrown, so Assert.Empty is what
            // proves the document was read cleanly.
            ComprobanteCFDI leido = LNCFDI.GetComprobanteFromXML(cfdi.GeneraXMLString40(), errores);

            Assert.Empty(errores);
            Assert.Equal("A", leido.Serie);
            Assert.Equal(new DateTime(2024, 3, 5, 9, 7, 2), leido.Fecha);
            Assert.Equal(300, leido.SubTotal);
            Assert.Equal(348, leido.Total);
            Assert.Equal("EKU9003173C9", leido.Emisor.Rfc);
            Assert.Equal("S01", leido.Receptor.UsoCFDI);
            Assert.Equal(2, leido.Conceptos.Count);
            // Importe is double? on the read side, so the expected array is typed double? to
            // compare element by element.
            Assert.Equal(new double?[] { 100, 200 }, new[] { leido.Conceptos[0].Importe, leido.Conceptos[1].Importe });
            Assert.Equal(32, leido.Conceptos[1].TrasladosConcepto[0].Importe);
            Assert.Equal(0.16, leido.Conceptos[0].TrasladosConcepto[0].TasaOCuota);
            Assert.Equal(48, leido.ImpuestosTrasladados.TotalImpuestosTrasladados);
            Assert.Equal(300, leido.ImpuestosTrasladados.Traslados[0].Base);
        }

        [Fact]
        public void Factura40_SinConceptosNoSeGenera()
        {
            ComprobanteCFDI cfdi = Factura();
            cfdi.Conceptos.Clear();

            // An empty concept list makes generation throw CFDIException instead of producing a
            // document.
            Assert.Throws<CFDIException>(() => cfdi.GeneraXMLString40());
        }

        [Fact]
        public void Pagos20_SeEscribeYSeLeeElComplemento()
        {
            ComprobanteCFDI cfdi = Factura();
            // Turns the invoice into a type P payment receipt. It has no payment form or method
            // and currency XXX, and keeps one concept with ObjetoImp "01" and no taxes at concept
            // or header level.
            cfdi.TipoDeComprobante = "P";
            cfdi.FormaPago = ""; cfdi.MetodoPago = ""; cfdi.Moneda = "XXX";
            cfdi.Conceptos.RemoveAt(1);
            cfdi.Conceptos[0].TrasladosConcepto.Clear();
            cfdi.Conceptos[0].ObjetoImp = "01";
            cfdi.ImpuestosTrasladados.Traslados.Clear();

            // The payment amounts chain together: base 100 at 16% gives 16, and 100 + 16 = 116.
            // That matches MontoTotalPagos, Monto and ImpPagado, and ImpSaldoAnt 116 minus
            // ImpPagado 116 leaves ImpSaldoInsoluto 0.
            var pagos = new ReciboElectronicoDePagos20("F2") { Version = "2.0" };
            pagos.Totales.TotalTrasladosBaseIVA16 = 100;
            pagos.Totales.TotalTrasladosImpuestoIVA16 = 16;
            pagos.Totales.MontoTotalPagos = 116;
            var pago = new Pago20("F2") { FechaPago = new DateTime(2024, 3, 4, 12, 0, 0), FormaDePagoP = "03", MonedaP = "MXN", TipoCambioP = 1, Monto = 116 };
            var docto = new DoctoRelacionado20("F2")
            {
                IdDocumento = "7ACB1D2A-20F6-46B0-8768-5364FA44894A", MonedaDR = "MXN", EquivalenciaDR = "1", NumParcialidad = 1,
                ImpSaldoAnt = 116, ImpPagado = 116, ImpSaldoInsoluto = 0, ObjetoImpDR = "02"
            };
            docto.TrasladosDR.Add(new TrasladoDR20("F2") { BaseDR = 100, ImpuestoDR = "002", TipoFactorDR = "Tasa", TasaOCuotaDR = 0.16, ImporteDR = 16 });
            pago.DoctosRelacionados.Add(docto);
            pago.TrasladosP.Add(new TrasladoP20("F2") { BaseP = 100, ImpuestoP = "002", TipoFactorP = "Tasa", TasaOCuotaP = 0.16, ImporteP = 16 });
            pagos.Pagos.Add(pago);
            cfdi.Complementos.Add(pagos);

            // EsREP is passed through the options for payment-receipt generation.
            string xml = cfdi.GeneraXMLString40(new GeneraXML40Options { EsREP = true });
            var errores = new List<string>();
            ComprobanteCFDI leido = LNCFDI.GetComprobanteFromXML(xml, errores);

            Assert.Empty(errores);
            // The document comes back with Total 0 although the object still holds 348 from
            // Factura.
            Assert.Equal(0, leido.Total);
            ReciboElectronicoDePagos20 rep = leido.ReciboElectronicoDePagos;
            Assert.NotNull(rep);
            Assert.Equal("2.0", rep.Version);
            Assert.Equal(116, rep.Totales.MontoTotalPagos);
            Assert.Equal(16, rep.Totales.TotalTrasladosImpuestoIVA16);
            // Assert.Single returns the only element and fails when there are zero or several, so
            // the counts are checked along the way.
            Pago20 leidoPago = Assert.Single(rep.Pagos);
            Assert.Equal(116, leidoPago.Monto);
            Assert.Equal(new DateTime(2024, 3, 4, 12, 0, 0), leidoPago.FechaPago);
            DoctoRelacionado20 leidoDocto = Assert.Single(leidoPago.DoctosRelacionados);
            Assert.Equal("7ACB1D2A-20F6-46B0-8768-5364FA44894A", leidoDocto.IdDocumento);
            Assert.Equal(116, leidoDocto.ImpPagado);
            Assert.Equal(16, Assert.Single(leidoDocto.TrasladosDR).ImporteDR);
            Assert.Equal(16, Assert.Single(leidoPago.TrasladosP).ImporteP);
        }

        // Rates keep six decimals while the amounts of the complement use a two-decimal format.
        [Fact]
        public void Pagos20_LasTasasSeEscribenConSeisDecimales()
        {
            // Each node's GeneraXML40 takes the owning XmlDocument and the options and returns its
            // element, so its attributes can be read without building a full comprobante.
            var documento = new System.Xml.XmlDocument();
            var options = new GeneraXML40Options();
            var retencionDR = new RetencionDR20("F2") { BaseDR = 100, ImpuestoDR = "001", TipoFactorDR = "Tasa", TasaOCuotaDR = 0.106667, ImporteDR = 10.67 };
            var trasladoDR = new TrasladoDR20("F2") { BaseDR = 100, ImpuestoDR = "002", TipoFactorDR = "Tasa", TasaOCuotaDR = 0.16, ImporteDR = 16 };
            var trasladoP = new TrasladoP20("F2") { BaseP = 100, ImpuestoP = "002", TipoFactorP = "Tasa", TasaOCuotaP = 0.08, ImporteP = 8 };

            // 0.106667 already has six decimals, while 0.16 and 0.08 are padded to 0.160000 and
            // 0.080000.
            Assert.Equal("0.106667", retencionDR.GeneraXML40(documento, options).GetAttribute("TasaOCuotaDR"));
            Assert.Equal("0.160000", trasladoDR.GeneraXML40(documento, options).GetAttribute("TasaOCuotaDR"));
            Assert.Equal("0.080000", trasladoP.GeneraXML40(documento, options).GetAttribute("TasaOCuotaP"));
        }
    }
}

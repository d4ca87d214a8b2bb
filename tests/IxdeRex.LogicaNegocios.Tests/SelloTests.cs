/*
 * Builds a throwaway RSA key and self-signed certificate with the openssl command in a temporary
 * folder, plus a small stylesheet that turns a CFDI 4.0 into a short original string. It then
 * checks that XMLUtils.Sellar signs that string with the encrypted key. The Sello attribute is
 * verified against the certificate's public key with SHA-256. xUnit creates a new instance for
 * each test, so every test gets its own folder, which Dispose deletes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using IxdeRex.LogicaNegocios.CFDI;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    public class SelloTests : IDisposable
    {
        const string Password = "12345678a";
        /// <summary>
        /// A GUID in the name keeps each instance's folder separate.
        /// </summary>
        readonly string carpeta = Path.Combine(Path.GetTempPath(), "sello" + Guid.NewGuid().ToString("N"));

        public SelloTests()
        {
            Directory.CreateDirectory(carpeta);
            // A CSD-like pair: RSA key as encrypted PKCS#8 DER (.key) and a DER certificate (.cer).
            OpenSsl("genrsa -out llave.pem 2048");
            OpenSsl("req -new -x509 -key llave.pem -out cert.pem -days 2 -subj /CN=Prueba");
            OpenSsl("x509 -in cert.pem -outform DER -out cert.cer");
            // Converts the key to DER PKCS#8, encrypted with triple DES under Password, as the
            // .key file passed to Sellar.
            OpenSsl("pkcs8 -topk8 -v2 des3 -inform PEM -outform DER -in llave.pem -out llave.key -passout pass:" + Password);
            // The stylesheet outputs ||Version|Serie|Folio|Total|| from the Comprobante
            // attributes.
            File.WriteAllText(Path.Combine(carpeta, "cadena.xslt"),
                "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:cfdi='http://www.sat.gob.mx/cfd/4'>" +
                "<xsl:output method='text' encoding='UTF-8'/>" +
                "<xsl:template match='/'>||<xsl:value-of select='cfdi:Comprobante/@Version'/>|<xsl:value-of select='cfdi:Comprobante/@Serie'/>|" +
                "<xsl:value-of select='cfdi:Comprobante/@Folio'/>|<xsl:value-of select='cfdi:Comprobante/@Total'/>||</xsl:template></xsl:stylesheet>");
        }

        void OpenSsl(string argumentos)
        {
            var info = new ProcessStartInfo("openssl", argumentos) { WorkingDirectory = carpeta, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                // Standard error is read to the end before waiting, and becomes the assertion
                // message if openssl exits with a nonzero code.
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, error);
            }
        }

        public void Dispose() => Directory.Delete(carpeta, true);

        static string Xml()
        {
            // Total 116 reaches the original string as 116.00, which is why the expected text
            // below has two decimals.
            var cfdi = new ComprobanteCFDI("F2") { Version = "4.0", Serie = "A", Folio = "10", SubTotal = 100, Total = 116, TipoDeComprobante = "I", LugarExpedicion = "64000" };
            cfdi.Conceptos.Add(new Concepto("F2") { ClaveProdServ = "01010101", Cantidad = 1, ClaveUnidad = "H87", Descripcion = "Uno", ValorUnitario = 100, Importe = 100, ObjetoImp = "01" });
            return cfdi.GeneraXMLString40();
        }

        [Fact]
        public void Sellar_FirmaLaCadenaOriginalConLaLlaveDelCertificado()
        {
            string sellado = XMLUtils.Sellar(Xml(), Path.Combine(carpeta, "cadena.xslt"), Path.Combine(carpeta, "llave.key"), Password);

            var doc = new XmlDocument();
            // A leading byte-order mark is stripped before parsing.
            doc.LoadXml(sellado.TrimStart('\uFEFF'));
            byte[] sello = Convert.FromBase64String(doc.DocumentElement.GetAttribute("Sello"));
            byte[] cer = File.ReadAllBytes(Path.Combine(carpeta, "cert.cer"));
            var rsa = (RSACryptoServiceProvider)new X509Certificate2(cer).PublicKey.Key;
            Assert.True(rsa.VerifyData(Encoding.UTF8.GetBytes("||4.0|A|10|116.00||"), new SHA256CryptoServiceProvider(), sello));
            // Changing the total to 117.00 must fail verification, showing the signature covers
            // the string's content.
            Assert.False(rsa.VerifyData(Encoding.UTF8.GetBytes("||4.0|A|10|117.00||"), new SHA256CryptoServiceProvider(), sello));
        }

        [Fact]
        public void Sellar_SinDeclaracionXmlSellaElComprobante()
        {
            var doc = new XmlDocument();
            doc.LoadXml(Xml());

            // Only the root element's markup is passed, without the XML declaration.
            string sellado = XMLUtils.Sellar(doc.DocumentElement.OuterXml, Path.Combine(carpeta, "cadena.xslt"), Path.Combine(carpeta, "llave.key"), Password);

            doc.LoadXml(sellado.TrimStart('\uFEFF'));
            Assert.NotEmpty(doc.DocumentElement.GetAttribute("Sello"));
        }

        [Fact]
        public void Sellar_ConOtraContrasenaFalla()
        {
            // A wrong password cannot decrypt the key, so Sellar must throw.
            Assert.ThrowsAny<Exception>(() => XMLUtils.Sellar(Xml(), Path.Combine(carpeta, "cadena.xslt"), Path.Combine(carpeta, "llave.key"), "otra"));
        }
    }
}

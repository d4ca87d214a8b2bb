/*
 * Builds two kinds of XML documents for stamped documents, each from a fixed template constant.
 * GenerarTimbreDummy fills a stamp element with the current time and the bitácora's SelloCFD.
 * FirmarXmlSolicitudCancelacion loads the company's certificate and encrypted private key and
 * fills a cancellation request. It then signs the request with an enveloped XML-DSig signature.
 * Both methods return null when an argument is null, and log any other exception through
 * LNBitacoras. Each call parses a new XmlDocument from the template, so the constants are never
 * changed and calls share no state.
 */
using System;
using System.Xml;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios.CFDI;
using System.Security;

namespace IxdeRex.LogicaNegocios
{
    public static class LNXML
    {
        #region FIRMAS CFD33 (Por cancelación de documentos aceptados)
        /// <summary>
        /// Cancellation template in which each folio is a UUID child element of Folios.
        /// </summary>
        const string SOLICITUD33 = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
                                            <Cancelacion xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" RfcEmisor = ""AAA010101AAA"" Fecha=""2020-04-23T16:42:19"" xmlns=""http://cancelacfd.sat.gob.mx"" >
	                                            <Folios>
		                                            <UUID>7ACB1D2A-20F6-46B0-8768-5364FA44894A</UUID>
	                                            </Folios>
                                            </Cancelacion>";
        /// <summary>
        /// Template used by FirmarXmlSolicitudCancelacion. Its RfcEmisor, Fecha, UUID and Motivo
        /// attributes are overwritten. FolioSustitucion is kept or removed depending on the motive.
        /// Every attribute read by name must exist here, or the indexer yields null, the assignment
        /// throws, and the method returns null.
        /// </summary>
        const string SOLICITUD40 = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
                                            <Cancelacion xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" RfcEmisor = ""AAA010101AAA"" Fecha=""2020-04-23T16:42:19"" xmlns=""http://cancelacfd.sat.gob.mx"" >
	                                            <Folios>
		                                            <Folio UUID = ""7ACB1D2A-20F6-46B0-8768-5364FA44894A"" Motivo=""02"" FolioSustitucion=""7ACB1D2A-20F6-46B0-8768-5364FA44894A"" />
	                                            </Folios>
                                            </Cancelacion>";

        #endregion
        //Comprobante de ejemplo de timbre fiscal
        const string timbreFiscal = @"<tfd:TimbreFiscalDigital xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital"" 
xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
xsi:schemaLocation=""http://www.sat.gob.mx/TimbreFiscalDigital http://www.sat.gob.mx/sitio_internet/cfd/TimbreFiscalDigital/TimbreFiscalDigitalv11.xsd"" 
Version=""1.1"" 
UUID=""12345678-9012-3456-7890-123456789012"" 
FechaTimbrado=""2022-01-28T14:58:17"" 
RfcProvCertif=""AAA010101AAA"" 
SelloCFD=""WpK8P3fy7T+K7z4CnKEaW3No0NqUL9ipsVUgrtypupp2b+FQi1ESrX7UmrtUU1HY++Gkc1lDzOZGRNertOkcmC7wAPDgHLStBdIQUogEIcD/Z88V0adkWjZVUxqTmrr8r1jtdX+vkrgCelY94jfZKaLpbG8NIAdu3CbxOijxDnUtLnXpuFgjkvljmVIeRj+gTUi1q2hCCLY3mGAJOEhatHS5A63advnnBMbLvIPDnuLT16+fl/FfkOvDULz0btCdZTozWISVWkGX3wZGd1EyrPed/4fUgWIJWDy2w9a84MfJ9cVAUL2qZ8cXrjfSi636yCix2gUfDNxbw9NPm2AV6w=="" 
NoCertificadoSAT=""300010000004000024951234567890"" 
SelloSAT=""nJeMblhErACSaRYwem4ySEPDWFkszKcvZ3Rw9HZkxMUhr2ZbPuFB3bKg3HfZJ0D+5SA1+M+DNlPNiYCe1xccNqLP9/0f322KyVxINNZJSe7LCbZAOD7AlH462J2JkxH2ubmPslbilg1cJmuu/F6M08/UBtrZUk4mzr66CyHYf4KaW+WM7kT3pIKqbq256o2Lnkkgc735uVHyTcV3MDqy37uikmwPp/EBpX5OrVSPbP0vBfddGE1Hcu63AnvnQXjYili1Mh7XwuC43UDSl/1IvacKGr59HDQ7UFiYsQqBAopYSyUX6vlSfBtFshFd0+OMS02To2HN66+cTSMSOLX8Og==1234567890""/>
            ";
        /// <summary>
        /// Returns null if an argument is null, if no SelloCFD can be obtained, or if any step
        /// fails. Otherwise it returns the template with only FechaTimbrado and SelloCFD replaced.
        /// </summary>
        public static XmlDocument GenerarTimbreDummy(EToken Token, ESesion Sesion, EBitacoraTimbrado BitacoraTimbrado)
        {
            XmlDocument timbre = null;
            try
            {
                if (Token == null || Sesion == null || BitacoraTimbrado == null) 
                    throw new ArgumentNullException(Token == null ? "Token" : BitacoraTimbrado == null ? "BitacoraTimbrado" : "Sesión");

                // BindFromXML runs only when SelloCFD is empty. If the seal is still empty
                // afterwards, timbre stays null.
                if (String.IsNullOrEmpty(BitacoraTimbrado.SelloCFD))
                    LNBitacoraTimbrado.BindFromXML(BitacoraTimbrado);

                if(!String.IsNullOrEmpty(BitacoraTimbrado.SelloCFD))
                {
                    timbre = new XmlDocument();
                    timbre.LoadXml(timbreFiscal);
                    // The lookup uses the prefixed name exactly as written in the template, so the
                    // tag string and the template prefix must agree.
                    XmlNode node = timbre.GetElementsByTagName("tfd:TimbreFiscalDigital")[0];
                    // Local time to whole seconds with no zone designator. For example, 9:05:03 in
                    // the morning is written as T09:05:03.
                    node.Attributes["FechaTimbrado"].Value = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                    node.Attributes["SelloCFD"].Value = BitacoraTimbrado.SelloCFD;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNXML.GenerarTimbreDummy");
            }
            return timbre;
        }

        /// <summary>
        /// Loads the company's .cer and .key blobs and decrypts them, and decrypts the key
        /// password. It fills SOLICITUD40 and signs the whole document. Any failure yields null,
        /// never a partly built request.
        /// </summary>
        public static XmlDocument FirmarXmlSolicitudCancelacion(EToken Token, ESesion Sesion, EBitacoraTimbrado BitacoraTimbrado, string ClaveMotivoCancelacion, string FolioSustitucion)
        {
            XmlDocument xDoc = null;
            try
            {
                if (Token == null || Sesion == null || BitacoraTimbrado == null)
                    throw new ArgumentNullException(Token == null ? "Token" : BitacoraTimbrado == null ? "BitacoraTimbrado" : "Sesión");

                // Runs unconditionally before TipoDocumento, IdEmpresa, UUID and RFCEmisor are
                // read, so the reads below see whatever it binds.
                LNBitacoraTimbrado.BindFromXML(BitacoraTimbrado);

                int tipoDoc = LNDocumentos.ObtenerTipoDocumentoIdea(BitacoraTimbrado.TipoDocumento);

                System.Data.DataTable dtConfigCFD = ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(Token.IdLicencia, Token.IdUsuario, BitacoraTimbrado.IdEmpresa, (int)BitacoraTimbrado.TipoDocumento, tipoDoc);
                // The configuration is chosen by company and both document-type codes. An empty
                // table makes Rows[0] throw, which ends in the catch with a null result.
                System.Data.DataRow dr = dtConfigCFD.Rows[0];
                //Archivos generados por el sat
                var IdBinarioCer = dr["IdBinarioConcepto2"] as int?;//IdBinarioConcepto2 = CSD - ARCHIVO .CER
                // "as int?" turns DBNull into null. The .Value calls below then throw, and the
                // request is not built.
                var IdBinarioKey = dr["IdBinarioConcepto3"] as int?;//IdBinarioConcepto3 = CSD - ARCHIVO .KEY
                var dtCer = BinariosConceptos.ObtenerBinarioConcepto(Token.IdLicencia, Token.IdUsuario, IdBinarioCer.Value);//IdBinarioConcepto2 = CSD - ARCHIVO .CER
                var dtKey = BinariosConceptos.ObtenerBinarioConcepto(Token.IdLicencia, Token.IdUsuario, IdBinarioKey.Value);//IdBinarioConcepto3 = CSD - ARCHIVO .KEY
                //Obtenemos el arreglo de bytes para el .cer
                var BlobCentral = (byte[])dtCer.Rows[0]["Blob"];
                // The blob is read as text in the default encoding with NUL characters removed,
                // then decrypted with ClaveCifrado plus the upper-cased nickname. A blank result
                // means the raw blob bytes are used as-is. Otherwise the decrypted text is
                // Base64-decoded into the certificate bytes.
                var cad = System.Text.Encoding.Default.GetString(BlobCentral).Replace("\0", "");
                var CadenaDes = LNSeguridad.Descifrar(Token, Sesion, cad, Utilerias.ClaveCifrado + Token.NickName.ToUpperInvariant());
                byte[] datosCadenaOriginal = null;
                if (string.IsNullOrWhiteSpace(CadenaDes))
                    datosCadenaOriginal = (byte[])dtCer.Rows[0]["Blob"];
                else
                    datosCadenaOriginal = Convert.FromBase64String(CadenaDes);
                //Obtenemos el arreglo de bytes para el .key
                var BlobCentral2 = (byte[])dtKey.Rows[0]["Blob"];
                // Same decode rule as for the certificate, applied to the private-key blob.
                var cad2 = System.Text.Encoding.Default.GetString(BlobCentral2).Replace("\0", "");
                var CadenaDes2 = LNSeguridad.Descifrar(Token, Sesion, cad2, Utilerias.ClaveCifrado + Token.NickName.ToUpperInvariant());
                byte[] datosCadenaOriginal1 = null;
                if (string.IsNullOrWhiteSpace(CadenaDes2))
                    datosCadenaOriginal1 = (byte[])dtKey.Rows[0]["Blob"];
                else
                    datosCadenaOriginal1 = Convert.FromBase64String(CadenaDes2);

                // Decryption is tried with the upper-cased nickname and then the lower-cased one.
                var cadCorrecta = LNSeguridad.Descifrar(Token, Sesion, dr["ClavePrivada"].ToString(), Utilerias.ClaveCifrado + Token.NickName.ToUpperInvariant());
                if (string.IsNullOrWhiteSpace(cadCorrecta))
                    cadCorrecta = LNSeguridad.Descifrar(Token, Sesion, dr["ClavePrivada"].ToString(), Utilerias.ClaveCifrado + Token.NickName.ToLowerInvariant());
                // If both decryptions are blank, the stored ClavePrivada text is used verbatim as
                // the password.
                var pass = string.IsNullOrWhiteSpace(cadCorrecta) ? dr["ClavePrivada"].ToString() : cadCorrecta;
                SecureString passSecure = new SecureString();
                passSecure.Clear();
                foreach (var c in pass)
                    passSecure.AppendChar(c);

                // Decodes the .key bytes with the password into the RSA key that signs the
                // request. The SecureString is disposed as soon as decoding finishes.
                RSACryptoServiceProvider key = opensslkey.DecodeEncryptedPrivateKeyInfo(datosCadenaOriginal1, passSecure);
                passSecure.Dispose();


                xDoc = new XmlDocument();
                xDoc.LoadXml(SOLICITUD40);

                XmlNode folio = xDoc.GetElementsByTagName("Folio")[0];
                XmlNode solicitud = xDoc.GetElementsByTagName("Cancelacion")[0];

                //Modificar los campos de la plantilla de Solicitud.
                folio.Attributes["UUID"].Value = BitacoraTimbrado.UUID;
                folio.Attributes["Motivo"].Value = ClaveMotivoCancelacion;

                solicitud.Attributes["RfcEmisor"].Value = BitacoraTimbrado.RFCEmisor;
                solicitud.Attributes["Fecha"].Value = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                // Only motive "01" keeps FolioSustitucion, set to the supplied value. For motive
                // "02", the attribute is removed, leaving the Folio element with only UUID and
                // Motivo.
                if (ClaveMotivoCancelacion == "01")
                    folio.Attributes["FolioSustitucion"].Value = FolioSustitucion;
                else
                    folio.Attributes.Remove(folio.Attributes["FolioSustitucion"]);

                SignedXml signedXml = new SignedXml(xDoc);
                signedXml.SigningKey = key;
                Reference reference = new Reference();
                // An empty Uri references the whole document. The enveloped transform excludes the
                // Signature element from the digest, so appending it after ComputeSignature keeps
                // the digest valid.
                reference.Uri = "";
                XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(env);
                signedXml.AddReference(reference);
                KeyInfo keyInfo = new KeyInfo();
                // The certificate built from the .cer bytes supplies the X509 data plus its issuer
                // name and serial number in KeyInfo.
                X509Certificate2 cert = new X509Certificate2(datosCadenaOriginal);
                KeyInfoX509Data kdata = new KeyInfoX509Data(cert);
                kdata.AddIssuerSerial(cert.IssuerName.Name, cert.SerialNumber);
                cert.Dispose();//liberar los recursos utilizados por el objeto X509Certificate2
                keyInfo.AddClause(kdata);
                signedXml.KeyInfo = keyInfo;
                signedXml.ComputeSignature();
                XmlElement xSignature = signedXml.GetXml();
                // GetXml returns an element owned by another document, so it must be imported
                // before it can be appended as the last child of Cancelacion.
                xDoc.DocumentElement.AppendChild(xDoc.ImportNode(xSignature, true));
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Resets xDoc so that a failure after the template was loaded returns null rather
                // than an unsigned or half-filled document.
                xDoc = null;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNXML.FirmarXml");
            }
            return xDoc;
        }
    }
}

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;


namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Sello digital del CFDI: SHA-256 con RSA sobre la cadena original, con la llave privada del
    /// CSD (.key, PKCS#8 cifrado con su contraseña), y lectura del certificado (.cer, DER).
    /// </summary>
    public static class SelloDigital
    {
        /// <summary>
        /// Sella la cadena original con la llave del archivo RutaLlavePrivada.
        /// </summary>
        public static string Sellar(string CadenaOriginal, string RutaLlavePrivada, string Password)
        {
            return Sellar(CadenaOriginal, File.ReadAllBytes(RutaLlavePrivada), Password);
        }

        /// <summary>
        /// Sella la cadena original (UTF-8) y devuelve el sello en Base64. Una contraseña incorrecta
        /// o una llave ilegible lanzan la excepción del descifrado.
        /// </summary>
        public static string Sellar(string CadenaOriginal, byte[] LlavePrivada, string Password)
        {
            AsymmetricKeyParameter llave = PrivateKeyFactory.DecryptKey(Password.ToCharArray(), EncryptedPrivateKeyInfo.GetInstance(LlavePrivada));
            ISigner firmador = SignerUtilities.GetSigner("SHA256WITHRSA");
            firmador.Init(true, llave);
            byte[] datos = Encoding.UTF8.GetBytes(CadenaOriginal);
            firmador.BlockUpdate(datos, 0, datos.Length);
            return Convert.ToBase64String(firmador.GenerateSignature());
        }

        /// <summary>
        /// El certificado (.cer, DER) en Base64, como va en el atributo Certificado.
        /// </summary>
        public static string Certificado(byte[] Certificado)
        {
            return Convert.ToBase64String(new X509CertificateParser().ReadCertificate(Certificado).GetEncoded());
        }

        /// <summary>
        /// Lee el certificado: sujeto, vigencia y número de certificado (el número de serie, cuyos
        /// bytes son los dígitos en ASCII). Devuelve false si no se puede leer.
        /// </summary>
        public static bool leerCER(byte[] Certificado, out string Sujeto, out DateTime ValidoDesde, out DateTime ValidoHasta, out string NumeroCertificado)
        {
            Sujeto = "";
            ValidoDesde = DateTime.MinValue;
            ValidoHasta = DateTime.MinValue;
            NumeroCertificado = "";
            try
            {
                X509Certificate certificado = new X509CertificateParser().ReadCertificate(Certificado);
                if (certificado == null)
                    return false;
                Sujeto = certificado.SubjectDN.ToString();
                ValidoDesde = certificado.NotBefore.ToLocalTime();
                ValidoHasta = certificado.NotAfter.ToLocalTime();
                NumeroCertificado = Encoding.ASCII.GetString(certificado.SerialNumber.ToByteArrayUnsigned());
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Struct layout is sequential, so the declared field order must match the native structure.
    /// </summary>
    public struct CRYPT_KEY_PROV_INFO
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszContainerName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszProvName;
        public uint dwProvType;
        public uint dwFlags;
        public uint cProvParam;
        public IntPtr rgProvParam;
        public uint dwKeySpec;
    }

    public struct CERT_NAME_BLOB
    {
        public int cbData;
        public IntPtr pbData;
    }
}

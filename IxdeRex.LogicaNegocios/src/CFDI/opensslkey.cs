using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Lectura de llaves privadas PKCS#8 cifradas (el .key del CSD) con BouncyCastle.
    /// </summary>
    public static class opensslkey
    {
        /// <summary>
        /// Descifra la llave con la contraseña y la entrega como RSACryptoServiceProvider; null si
        /// la contraseña no corresponde o la llave no es RSA.
        /// </summary>
        public static RSACryptoServiceProvider DecodeEncryptedPrivateKeyInfo(byte[] encpkcs8, SecureString secpswd)
        {
            IntPtr puntero = IntPtr.Zero;
            try
            {
                puntero = Marshal.SecureStringToGlobalAllocUnicode(secpswd);
                char[] contrasena = Marshal.PtrToStringUni(puntero).ToCharArray();
                RsaPrivateCrtKeyParameters llave = PrivateKeyFactory.DecryptKey(contrasena, EncryptedPrivateKeyInfo.GetInstance(encpkcs8)) as RsaPrivateCrtKeyParameters;
                Array.Clear(contrasena, 0, contrasena.Length);
                if (llave == null)
                    return null;
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.ImportParameters(DotNetUtilities.ToRSAParameters(llave));
                return rsa;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (puntero != IntPtr.Zero)
                    Marshal.ZeroFreeGlobalAllocUnicode(puntero);
            }
        }
    }
}

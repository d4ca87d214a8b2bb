/*
 * Hashes text one way and encrypts or decrypts strings with AES using a password. The hash runs
 * UTF-8 bytes through SHA-1, then SHA-256, and returns Base64. Encryption derives key and IV with
 * PBKDF2 from the password and a salt that is itself the Base64 SHA-1 of that password, so Cifrar
 * and Descifrar reach the same key from the same password. Failures during the stream work return
 * an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxdeRex.Entidades.Seguridad
{
    public static class Seguridad
    {
        static public string Cifrar(string texto)
        {
            // SHA-256 runs over the 20-byte SHA-1 digest, not over the text, giving 32 bytes and a
            // 44-character Base64 string.
            return Convert.ToBase64String(new SHA256CryptoServiceProvider().ComputeHash(new SHA1CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(texto))));
        }

        static public string CifrarAux(string texto)
        {
            string pendientePrueba = "";

            // The result is four "|"-separated Base64 parts: the raw UTF-8 text, its SHA-1, and
            // the Cifrar value twice.
            pendientePrueba = Convert.ToBase64String(new UTF8Encoding().GetBytes(texto)) + "|";
            pendientePrueba = pendientePrueba + Convert.ToBase64String(new SHA1CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(texto))) + "|";
            pendientePrueba = pendientePrueba + Convert.ToBase64String(new SHA256CryptoServiceProvider().ComputeHash(new SHA1CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(texto)))) + "|";
            pendientePrueba = pendientePrueba + Convert.ToBase64String(new SHA256CryptoServiceProvider().ComputeHash(new SHA1CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(texto))));
            return pendientePrueba;
        }

        static public string Cifrar(string texto, string contrasena)
        {
            // The salt is 28 Base64 characters, which Encrypt turns into 56 UTF-16 bytes, above
            // the 8-byte minimum of Rfc2898DeriveBytes.
            return Cifrado.Encrypt<AesManaged>(texto, contrasena, Convert.ToBase64String(new SHA1CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(contrasena))));
        }

        static public string Descifrar(string texto, string contrasena)
        {
            return Cifrado.Decrypt<AesManaged>(texto, contrasena, Convert.ToBase64String(new SHA1CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(contrasena))));
        }

        private class Cifrado
        {
            public static string Encrypt<T>(string value, string password, string salt) where T : SymmetricAlgorithm, new()
            {
                // Derivation sits outside the try, so its exceptions reach the caller instead of
                // becoming an empty string.
                DeriveBytes rgb = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
                SymmetricAlgorithm algorithm = new T();
                // The key, then the IV, come in sequence from one derived stream: 32 bytes, then
                // 16, for AesManaged's default 256-bit key and 128-bit block. Swapping the order
                // changes both.
                byte[] rgbKey = rgb.GetBytes(algorithm.KeySize >> 3);
                byte[] rgbIV = rgb.GetBytes(algorithm.BlockSize >> 3);
                ICryptoTransform transform = algorithm.CreateEncryptor(rgbKey, rgbIV);
                try
                {
                    using (MemoryStream buffer = new MemoryStream())
                    {
                        using (CryptoStream stream = new CryptoStream(buffer, transform, CryptoStreamMode.Write))
                        {
                            // The text is written as UTF-16, matching the reader in Decrypt.
                            using (StreamWriter writer = new StreamWriter(stream, Encoding.Unicode))
                            {
                                writer.Write(value);
                            }
                        }
                        // The buffer is read only after the CryptoStream is disposed, which writes
                        // the final padded block.
                        return Convert.ToBase64String(buffer.ToArray());
                    }
                }
                catch { return string.Empty; }
            }

            public static string Decrypt<T>(string text, string password, string salt) where T : SymmetricAlgorithm, new()
            {
                DeriveBytes rgb = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
                SymmetricAlgorithm algorithm = new T();
                byte[] rgbKey = rgb.GetBytes(algorithm.KeySize >> 3);
                byte[] rgbIV = rgb.GetBytes(algorithm.BlockSize >> 3);
                ICryptoTransform transform = algorithm.CreateDecryptor(rgbKey, rgbIV);
                try
                {
                    using (MemoryStream buffer = new MemoryStream(Convert.FromBase64String(text)))
                    {
                        using (CryptoStream stream = new CryptoStream(buffer, transform, CryptoStreamMode.Read))
                        {
                            using (StreamReader reader = new StreamReader(stream, Encoding.Unicode))
                            {
                                // A wrong password or bad Base64 usually throws here and returns
                                // an empty string, which looks the same as an empty plaintext.
                                return reader.ReadToEnd();
                            }
                        }
                    }
                }
                catch { return string.Empty; }
            }
        }
    }
}

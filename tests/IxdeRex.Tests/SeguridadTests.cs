/*
 * Checks the two encryptions in Seguridad: the one-argument Cifrar gives a fixed Base64 hash, and
 * the keyed Cifrar round-trips through Descifrar only with the same key.
 */
using Xunit;

namespace IxdeRex.Tests
{
    public class SeguridadTests
    {
        [Fact]
        public void Cifrar_DaElHashBase64DeSha256SobreSha1()
        {
            // Base64(SHA256(SHA1(UTF8("abc")))), worked out apart from the code.
            Assert.Equal("LI4GXXZAllcs2nvQkjcQoY4bKYW/G5GLb+DAohqn+Lk=", Seguridad.Cifrar("abc"));
        }

        [Fact]
        public void CifrarConClave_SoloSeDescifraConLaMismaClave()
        {
            string cifrado = Seguridad.Cifrar("Clave del gerente", "ClaveCifrado" + "cajero1");

            Assert.NotEqual("Clave del gerente", cifrado);
            Assert.Equal("Clave del gerente", Seguridad.Descifrar(cifrado, "ClaveCifrado" + "cajero1"));
            // A key that differs only in its user suffix must not give back the plain text.
            Assert.NotEqual("Clave del gerente", Seguridad.Descifrar(cifrado, "ClaveCifrado" + "cajero2"));
        }
    }
}

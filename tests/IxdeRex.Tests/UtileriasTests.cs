/*
 * Checks ValidarRFC with the check digit on: a 12-character RFC is reported as MORAL and a padded
 * lowercase 13-character one as FÍSICA.
 */
using IxdeRex.Entidades;
using Xunit;

namespace IxdeRex.Tests
{
    public class UtileriasTests
    {
        [Theory]
        [InlineData("EKU9003173C9", true, "MORAL")]
        [InlineData(" gode561231gr8 ", true, "FÍSICA")]
        [InlineData("EKU9003173C8", false, "El RFC tiene un dígito verificador que no coincide, desea continuar?")]
        [InlineData("EKU900317", false, "El RFC no coincide con el formato general.\n")]
        public void ValidarRFC_ComprobandoDigitoVerificador(string rfc, bool exito, string mensaje)
        {
            // Each failure case carries its own message in Info.Mensaje, one for a wrong check
            // digit and one for a short RFC.
            EResultado resultado = IxdeRex.Utilerias.ValidarRFC(rfc, true);

            Assert.Equal(exito, resultado.Exito);
            Assert.Equal(mensaje, resultado.Info.Mensaje);
        }
    }
}

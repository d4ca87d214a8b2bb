/*
 * Checks that a printer and port saved by one ConfigurationService are read back by a new
 * instance. It is in the Configurador collection, whose tests xUnit runs one after another.
 */
using MelriVik.ServicePrint.Shared;
using Xunit;

namespace MelriVik.ServicePrint.Config.Tests
{
    [Collection("Configurador")]
    public class ConfigurationServiceTests
    {
        [Fact]
        public void OtroServicioLeeLaImpresoraYElPuertoGuardados()
        {
            new ConfigurationService().SaveConfigData(new ConfigPrint { Impresora = "Caja 1", Puerto = 9100 });

            ConfigPrint leida = new ConfigurationService().GetConfigData();

            Assert.Equal("Caja 1", leida.Impresora);
            Assert.Equal(9100, leida.Puerto);
        }
    }
}

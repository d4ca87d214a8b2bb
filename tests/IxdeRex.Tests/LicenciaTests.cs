using System.Data;
using Xunit;

namespace IxdeRex.Tests
{
    // No connection string is set in these tests (Sql.inicializaConexiones is never called), so
    // every licence resolves to an empty connection string and no server is contacted.
    public class LicenciaTests
    {
        [Fact]
        public void LicenciaSinCadenaDeConexion_LanzaLicenciaInvalidaException()
        {
            Assert.Throws<LicenciaInvalidaException>(() => Sql.ObtenerDTDesdeQuery(5, "SELECT 1"));
        }

        [Fact]
        public void MetodosQueAtrapanLaLicenciaInvalida_DevuelvenSuResultadoVacio()
        {
            Assert.Equal(0, Licencias.ObtenerLicencia(3).Rows.Count);
            // The transaction cannot even be opened; the line is not added.
            Assert.Equal(0, DetalleCotizacion.AgregarDetalleCotizacionRetId(3, 1, 10, 1, 7, 2m, 10m, 0m, 0m, 0m, 0m, "", 0, true, false, false, 1m, 1m, 2m,
                "H87", "H87", 1m, 1m, "XAXX010101000", 0m, "", 0m));
        }
    }
}

using Xunit;

namespace IxdeRex.Tests
{
    public class CajaComercialTests
    {
        [Fact]
        public void VendedorSinCajas_DevuelveListaVacia()
        {
            // No connection string is set, so the register query gives an empty table.
            Assert.Empty(new clCajaComercial().ObtenerCajasPorIdUsuarioVendedor(3, 1, 7));
            Assert.Empty(new clCajaComercial().ObtenerCajasPorIdTipoSistema(3, 1, 2, 7));
        }
    }
}

using System.Linq;
using IxdeRex.Entidades;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    public class ProductosCapasTests
    {
        // Only the mask's '#' positions change; a letter X elsewhere in the serial stays.
        [Fact]
        public void GenerarSeries_ConservaLaXDeLaSerie()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var sesion = new ESesion { IdEmpresa = 1, IdUsuario = 1 };

            var series = LNProductosCapas.GenerarSeries(token, sesion, new CapaCaptura(), "MX-###", "MX-007", 3);

            Assert.Equal(new[] { "MX-007", "MX-008", "MX-009" }, series.Select(c => c.NumeroSerie));
        }

        // A five-digit serial is split into groups of three and two '#', yet counts as one number.
        [Fact]
        public void GenerarSeries_CincoDigitosSiguenElNumero()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var sesion = new ESesion { IdEmpresa = 1, IdUsuario = 1 };

            var series = LNProductosCapas.GenerarSeries(token, sesion, new CapaCaptura(), "#####", "00098", 4);

            Assert.Equal(new[] { "00098", "00099", "00100", "00101" }, series.Select(c => c.NumeroSerie));
        }
    }
}

using IxdeRex.Entidades;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    public class GastosTests
    {
        // The extension check runs before the expense is looked up, so no database is reached.
        [Fact]
        public void Adjuntar_un_ejecutable_con_punto_inicial_se_rechaza()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var archivo = new EGastoArchivoAgregar { IdGasto = 1, Archivo = "QUJD", NombreArchivo = "recibo", ExtensionArchivo = ".EXE" };

            EResultado resultado = LNGastoArchivo.AgregarGastoArchivo(token, new ESesion(), archivo);

            Assert.False(resultado.Exito);
            Assert.Equal("La extención del archivo no es valida", resultado.Info.Mensaje);
        }
    }
}

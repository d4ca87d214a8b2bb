using IdeaTransferContPAQi;
using IxdeRex.Entidades;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    /// <summary>
    /// The jobs that drive CONTPAQi Comercial run here against the connector stand-in, where
    /// Comercial is absent.
    /// </summary>
    public class ComercialTests
    {
        [Fact]
        public void Eliminar_SinComercialNoDaElDocumentoPorEliminado()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var sesion = new ESesion { IdEmpresa = 1, IdUsuario = 1 };

            EResultado r = Sincronizaciones.Comercial.Documentos.Eliminar(token, sesion, 5, new LicenciaIdeaTransfer { Licencia = "L", BaseDatos = "Empresa" });

            Assert.False(r.Exito);
        }
    }
}

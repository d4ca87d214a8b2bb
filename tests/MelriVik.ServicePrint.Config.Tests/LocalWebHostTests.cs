/*
 * Exercises LocalWebHost without the window: a host is built over a saved configuration that names
 * the printer, started on a port, sent tickets by HTTP POST and stopped. Each answer is an
 * EResultado serialized as JSON, with 200 for a printed ticket and 500 for a failed one, and the
 * host keeps running after a failure. A port already in use makes IniciarAsync return an
 * unsuccessful result, and the host is not left running.
 */
using IxdeRex.Entidades;
using MelriVik.ServicePrint.Shared;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace MelriVik.ServicePrint.Config.Tests
{
    [Collection("Configurador")]
    public class LocalWebHostTests
    {
        private static LocalWebHost NuevoServidor(string impresora)
        {
            var configuracion = new ConfigurationService();
            // The saved port 9100 is not the one the host listens on; IniciarAsync takes the port
            // as its argument.
            configuracion.SaveConfigData(new ConfigPrint { Impresora = impresora, Puerto = 9100 });
            return new LocalWebHost(configuracion);
        }

        [Fact]
        public async Task ImprimeElTicketQueSeLePublicaYSeDetiene()
        {
            LocalWebHost servidor = NuevoServidor(Entorno.Impresora);
            int puerto = Entorno.PuertoLibre();
            string url = $"http://127.0.0.1:{puerto}/";

            EResultado inicio = await servidor.IniciarAsync(puerto);
            Assert.True(inicio.Exito, inicio.Info.Mensaje.ToString());
            Assert.True(servidor.EnEjecucion);

            // The mark is taken before posting, so EsperarTrabajo accepts only output written
            // after it.
            string marca = Entorno.MarcaImpresora();
            Tuple<int, string> respuesta = Entorno.Publicar(url, Entorno.TicketBase64());

            Assert.Equal(200, respuesta.Item1);
            Assert.True(JsonConvert.DeserializeObject<EResultado>(respuesta.Item2).Exito, respuesta.Item2);
            Assert.True(Entorno.EsperarTrabajo(marca), "the job did not reach the CUPS queue's file");

            EResultado fin = await servidor.DetenerAsync();
            Assert.True(fin.Exito, fin.Info.Mensaje.ToString());
            Assert.False(servidor.EnEjecucion);
            // Once the host is stopped nothing listens, so the request fails with no response, and
            // Publicar lets that WebException through.
            Assert.Throws<WebException>(() => Entorno.Publicar(url, Entorno.TicketBase64()));
        }

        [Fact]
        public async Task UnTicketQueNoSeImprimeSeContestaConElErrorYElServidorSigue()
        {
            // NoInstalada names no installed printer, so a well-formed ticket fails and the error
            // message names that printer.
            LocalWebHost servidor = NuevoServidor("NoInstalada");
            int puerto = Entorno.PuertoLibre();
            string url = $"http://127.0.0.1:{puerto}/";
            Assert.True((await servidor.IniciarAsync(puerto)).Exito);
            try
            {
                // Plain text in place of base64 JPEG data must also be answered with 500 and an
                // unsuccessful result.
                Tuple<int, string> sinImagen = Entorno.Publicar(url, "esto no es una imagen");
                Tuple<int, string> sinImpresora = Entorno.Publicar(url, Entorno.TicketBase64());

                Assert.Equal(500, sinImagen.Item1);
                Assert.False(JsonConvert.DeserializeObject<EResultado>(sinImagen.Item2).Exito);
                Assert.Equal(500, sinImpresora.Item1);
                EResultado resultado = JsonConvert.DeserializeObject<EResultado>(sinImpresora.Item2);
                Assert.False(resultado.Exito);
                Assert.Contains("NoInstalada", resultado.Info.Mensaje.ToString());
                // The host keeps running after both failed tickets.
                Assert.True(servidor.EnEjecucion);
            }
            finally
            {
                // Stopped in finally so the port is freed even when an assertion fails.
                await servidor.DetenerAsync();
            }
        }

        [Fact]
        public async Task UnPuertoOcupadoDaUnResultadoSinExito()
        {
            // Port 0 on IPAddress.Any takes a free port on every interface, which the host then
            // cannot bind.
            var ocupante = new TcpListener(IPAddress.Any, 0);
            ocupante.Start();
            try
            {
                LocalWebHost servidor = NuevoServidor(Entorno.Impresora);

                EResultado inicio = await servidor.IniciarAsync(((IPEndPoint)ocupante.LocalEndpoint).Port);

                Assert.False(inicio.Exito);
                Assert.NotEqual("", inicio.Info.Mensaje.ToString());
                Assert.False(servidor.EnEjecucion);
            }
            finally
            {
                // Released in finally so the port does not stay taken after a failure.
                ocupante.Stop();
            }
        }
    }
}

/*
 * Tests the internal WsBase HTTP client against a one-request HttpListener on the loopback
 * address. Llamar creates a WsBase through its non-public constructor and invokes its generic Get
 * or Post closed over Respuesta. Servidor answers with a chosen status and JSON body and records
 * the method, path and query, licenseId header and body it received. Each test compares that
 * record with what the parameters should produce and checks how the response is read, including a
 * 400 answer with an errors list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using IxdeRex.Entidades;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    public class Respuesta
    {
        public string Nombre { get; set; }
        public DateTime Fecha { get; set; }
        public string Eco { get; set; }
    }

    /// <summary>
    /// WsBase is internal to the part: it is reached here the way the part's jobs use it, an
    /// instance and its generic Get/Post, through reflection.
    /// </summary>
    public class WsBaseTests
    {
        /// <summary>
        /// Looked up by name in the assembly that holds Utilerias.
        /// </summary>
        static Type TipoWsBase => typeof(Utilerias).Assembly.GetType("IxdeRex.LogicaNegocios.WsBase");

        static object Llamar(string metodo, Type[] firma, params object[] argumentos)
        {
            object ws = Activator.CreateInstance(TipoWsBase, true);
            // The generic definition is picked by its exact parameter types, so overloads of the
            // same name are skipped, and it is then closed over Respuesta.
            MethodInfo m = TipoWsBase.GetMethods().First(x => x.Name == metodo && x.IsGenericMethodDefinition
                && x.GetParameters().Select(p => p.ParameterType).SequenceEqual(firma)).MakeGenericMethod(typeof(Respuesta));
            // Rethrowing the inner exception lets Assert.Throws see the exception WsBase itself
            // threw.
            try { return m.Invoke(ws, argumentos); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Serves one request on 127.0.0.1 and answers with what responder returns.
        /// </summary>
        static (string url, Task<string> peticion) Servidor(Func<HttpListenerRequest, string, (int, string)> responder)
        {
            // Port 0 lets the system choose a free port, which is read and then released for the
            // HttpListener.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{puerto}/");
            listener.Start();
            // Serves exactly one request, and the listener is closed in finally whatever happens.
            Task<string> peticion = Task.Run(() =>
            {
                try
                {
                    HttpListenerContext ctx = listener.GetContext();
                    string cuerpo = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    // The parts are separated by single spaces, so a missing header or an empty
                    // body leaves two adjacent spaces or a trailing one.
                    string visto = ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " " + ctx.Request.Headers["licenseId"] + " " + cuerpo;
                    (int estado, string respuesta) = responder(ctx.Request, cuerpo);
                    byte[] bytes = Encoding.UTF8.GetBytes(respuesta);
                    ctx.Response.StatusCode = estado;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                    return visto;
                }
                finally { listener.Close(); }
            });
            // Callers get the base URL ending in /api and the task that yields the record.
            return ($"http://127.0.0.1:{puerto}/api", peticion);
        }

        [Fact]
        public async Task Get_MandaParametrosYEncabezadosYLeeLaFechaEnSuFormato()
        {
            var (url, peticion) = Servidor((r, c) => (200, "{\"Nombre\":\"Estatus\",\"Fecha\":\"2024-03-05T09:07\"}"));

            var r = (Respuesta)Llamar("Get", new[] { typeof(string), typeof(WsParametro[]) }, url, new[] {
                new WsParametro("uuid", "A B", EwsTipoParametro.Parametro),
                new WsParametro("licenseId", "demo", EwsTipoParametro.Header) });

            Assert.Equal("Estatus", r.Nombre);
            // The date has no seconds, yet it is read into a DateTime.
            Assert.Equal(new DateTime(2024, 3, 5, 9, 7, 0), r.Fecha);
            // The space in "A B" is sent as "+", the header value follows, and the empty body
            // leaves a trailing space.
            Assert.Equal("GET /api?uuid=A+B demo ", await peticion);
        }

        [Fact]
        public async Task Get_PoneLosSegmentosDeRutaAntesDeLaConsulta()
        {
            var (url, peticion) = Servidor((r, c) => (200, "{\"Nombre\":\"Estatus\"}"));

            Llamar("Get", new[] { typeof(string), typeof(WsParametro[]) }, url, new[] {
                new WsParametro("uuid", "A", EwsTipoParametro.Parametro),
                new WsParametro("folio", "10", EwsTipoParametro.Url) });

            // A Url parameter becomes a path segment before the query. With no header and no body,
            // two spaces follow.
            Assert.Equal("GET /api/10?uuid=A  ", await peticion);
        }

        [Fact]
        public async Task Post_MandaLosDatosComoJsonYLeeLaRespuesta()
        {
            // The server echoes the body it received inside Eco.
            var (url, peticion) = Servidor((r, c) => (200, "{\"Eco\":" + Newtonsoft.Json.JsonConvert.SerializeObject(c) + "}"));

            var r = (Respuesta)Llamar("Post", new[] { typeof(string), typeof(object), typeof(WsParametro[]) }, url, new { Folio = 10 }, new WsParametro[0]);

            Assert.Equal("{\"Folio\":10}", r.Eco);
            // The anonymous object is sent as compact JSON, and with no header two spaces come
            // before it.
            Assert.Equal("POST /api  {\"Folio\":10}", await peticion);
        }

        [Fact]
        public void Post_UnaListaDeErroresDelServicioEsErrorDeUsuario()
        {
            // A 400 status whose body carries an errors array.
            var (url, peticion) = Servidor((r, c) => (400, "{\"errors\":[\"RFC inválido\",\"Sin conceptos\"]}"));

            var e = Assert.Throws<ErroresUsuario>(() => Llamar("Post", new[] { typeof(string), typeof(object), typeof(WsParametro[]) }, url, "x", new WsParametro[0]));

            Assert.Equal(TiposErrores.ErrorWebService, e.TipoError);
            // The service messages are joined with '|' in a user error of type ErrorWebService.
            Assert.Equal("RFC inválido|Sin conceptos", e.Mensaje);
        }
    }
}

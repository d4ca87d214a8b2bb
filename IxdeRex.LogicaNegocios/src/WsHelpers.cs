/*
 * Holds two standalone helpers used by the web-service layer: a file download that returns null
 * instead of throwing, and a check that decides whether a response body should be treated as XML,
 * producing the XML text when it should.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace IxdeRex.LogicaNegocios
{
    public static class WsHelpers
    {
        /// <summary>
        /// Descarga el archivo
        /// </summary>
        public static async Task<byte[]> DescargarArchivoAsync(string Url)
        {
            // The 15-second timeout covers the wait for the response headers and the body read
            // together.
            int TimeOut = 15;
            var HttpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(TimeOut)
            };
            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive, and the body is read
                // only for a 200 status. Any other status, a timeout or any exception returns
                // null, so callers cannot tell these cases apart.
                using (HttpResponseMessage HttpResponse = await HttpClient.GetAsync(Url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    return (HttpResponse.StatusCode == HttpStatusCode.OK)
                        ? await HttpResponse.Content.ReadAsByteArrayAsync().ConfigureAwait(false)
                        : null;
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                return null;
            }
            finally
            {
                if (HttpClient != null)
                    HttpClient.Dispose();
            }
        }

        /// <summary>
        /// Función para validar si la respuesta del WS es correcta
        /// </summary>
        public static bool ValidarRespuestaXML(string CadenaEntrada, out string CadenaSalida)
        {
            CadenaSalida = "";
            if (CadenaEntrada == null) return false;
            bool Resultado = true;
            try
            {
                XmlDocument doc = new XmlDocument();
                // The body is expected to be a JSON string literal that holds XML. The namespace
                // attribute is removed in its escaped JSON form before unescaping, and the
                // unescaped string becomes CadenaSalida.
                CadenaSalida = JsonConvert
                                .DeserializeObject(CadenaEntrada.Trim().Replace("xmlns=\\\"http://tempuri.org/\\\"", ""))
                                .ToString();
                // This parse is only a validity test. A JSON object or array becomes its JSON
                // text, fails here and returns false, although CadenaSalida keeps that text.
                XDocument docXml = XDocument.Parse(CadenaSalida);
            }
            catch (Exception)
            {
                // Any failure, including null, empty or non-JSON input, yields false.
                Resultado = false;
            }
            return Resultado;
        }
    }
}

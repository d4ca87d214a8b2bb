/*
 * Wraps HttpClient to make synchronous and awaited GET, POST and DELETE calls and turns each
 * response into a typed entity or a string. Every public method builds a fresh client and an
 * absolute URL through InitUrl, sends the request, hands the response to ParsearResponse, and
 * disposes the client in finally. ParsearResponse reads the body before checking the status. On
 * failure it maps the body's JSON error shape to ErroresUsuario, ErroresInternos or a plain
 * exception. The generic overload reads a successful body as XML when
 * WsHelpers.ValidarRespuestaXML accepts it, and as JSON with the shared settings otherwise.
 * Connection failures are recognised from exception messages and rethrown with a connection
 * message.
 */
using IxdeRex.Entidades;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace IxdeRex.LogicaNegocios
{
    internal class WsBase
    {
        /// <summary>
        /// These settings are shared by every call and used only to read JSON responses. Request
        /// bodies are serialized with Newtonsoft defaults instead. DateParseHandling.None keeps
        /// date-like text as strings, so the listed formats are left to the converter.
        /// </summary>
        static JsonSerializerSettings JSONSettings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            Converters =
                {
                    new MultiFormatDateConverter
                    {
                        DateTimeFormats = new List<string>
                        {
                            "yyyyMMddTHHmmssZ",
                            "yyyy-MM-ddTHH:mm",
                            "dd-MM-yyyy",
                            "dd/MM/yyyy",
                            "yyyy-MM-ddTHH:mm:ss.ffffffZ",
                            "yyyy-MM-ddTHH:mm:ssZ"
                        }
                    }
                }
        };

        /// <summary>
        /// Splits parameters by kind: headers go on the client, query parameters become
        /// "?a=1&amp;b=2", path parameters are appended as "/value". Path segments are added before
        /// the query, so a call with both kinds yields a URL like "base/x?a=1".
        /// </summary>
        static (HttpClient Cliente, Uri URL) InitUrl(string UrlBase, params WsParametro[] Parametros)
        {
            // A lookup returns an empty sequence for a kind with no parameters, so each loop below
            // just does nothing in that case.
            ILookup<EwsTipoParametro, WsParametro> Arreglados = Parametros.ToLookup(P => P.Tipo);
            var ParametrosConsulta = Arreglados[EwsTipoParametro.Parametro];
            var ParametrosRuta = Arreglados[EwsTipoParametro.Url];
            var ParametrosHeader = Arreglados[EwsTipoParametro.Header];

            string UrlFiltros = UrlBase;
            var Cliente = new HttpClient();

            // Headers go on DefaultRequestHeaders of this call's own client, so they apply only to
            // the single request made with it.
            foreach (var ParHeader in ParametrosHeader)
                Cliente.DefaultRequestHeaders.Add(ParHeader.Nombre, ParHeader.Valor.ToString());

            foreach (var ParRuta in ParametrosRuta)
                UrlFiltros += $"/{HttpUtility.UrlEncode(ParRuta.Valor.ToString())}";

            UrlFiltros += (ParametrosConsulta.Any() ? "?" : "");

            // Every query pair starts with "&". For base "u", path "x" and pairs a=1, b=2 this
            // builds "u/x?&a=1&b=2", which the next step turns into "u/x?a=1&b=2".
            foreach (var ParConsulta in ParametrosConsulta)
                UrlFiltros += $"&{ParConsulta.Nombre}={HttpUtility.UrlEncode(ParConsulta.Valor.ToString())}";

            UrlFiltros = UrlFiltros.Replace("?&", "?");

            // The Uri constructor needs an absolute address, so a relative UrlBase throws here.
            return (Cliente, new Uri(UrlFiltros));
        }

        /// <summary>
        /// Función para validar si la respuesta del WS es correcta
        /// </summary>
        static string ParsearResponse(HttpResponseMessage Response)
        {
            string Contenido = "";
            try
            {
                // The body is read before the status check so that the catch below can still look
                // at an error response's text.
                Contenido = Response.Content.ReadAsStringAsync().Result;
                // EnsureSuccessStatusCode throws for any non-2xx status, which sends control into
                // the general catch with Contenido already filled.
                Response.EnsureSuccessStatusCode();

            }
            catch (ErrorListStandardResult RLista)
            {
                // Error lists are joined with "|", so errors "a" and "b" become the message "a|b".
                throw new ErroresUsuario
                {
                    TipoError = TiposErrores.ErrorWebService,
                    Mensaje = string.Join("|", RLista.errors),
                };
            }
            catch (StandardResult RLista)
            {
                throw new ErroresInternos
                {
                    TipoError = TiposErrores.ErrorWebService,
                    Mensaje = RLista.ToString(),
                };
            }
            catch (Exception e)
            {
                // With an empty body there is nothing to interpret, so the original exception is
                // rethrown unchanged.
                if (!string.IsNullOrWhiteSpace(Contenido))
                {
                    ErrorListStandardResult Result = null;
                    try
                    {
                        // Tries the error-list shape first. A parse failure here is ignored so
                        // that the other shapes can still be tried.
                        Result = JsonConvert.DeserializeObject<ErrorListStandardResult>(Contenido);
                        // Responses mentioning these words may carry a single detail in place of a
                        // list. That detail is promoted to a one-element error list so it is
                        // reported to the user.
                        if ((Contenido.Contains("emisor") || Contenido.Contains("RFC") || Contenido.Contains("Receptor")) && Result != null && Result.errors == null)
                            Result.errors = new string[] { Result.detail };
                    }
                    catch { }

                    StandardResult ResultDetail = null;
                    if (Result?.errors == null)
                    {
                        try
                        {
                            // The single-detail shape is tried only when no error list was found.
                            ResultDetail = JsonConvert.DeserializeObject<StandardResult>(Contenido);
                        }
                        catch { }
                    }

                    var anonymousTypeObject = new { message = string.Empty };
                    if (ResultDetail?.detail == null)
                    {
                        try
                        {
                            // This last attempt rethrows its own parse error. A body that is not
                            // JSON, such as an HTML error page, therefore surfaces as a JSON
                            // reader exception rather than the HTTP status error.
                            anonymousTypeObject = JsonConvert.DeserializeAnonymousType(Contenido, anonymousTypeObject);
                        }
                        catch
                        {
                            throw;
                        }
                    }

                    // Precedence: an error list becomes ErroresUsuario, a detail becomes
                    // ErroresInternos, a message becomes a plain Exception, and anything else
                    // throws the raw body as the message.
                    if (Result != null && Result.errors != null)
                        throw new ErroresUsuario
                        {
                            TipoError = TiposErrores.ErrorWebService,
                            Mensaje = string.Join("|", Result.errors)
                        };
                    else if (ResultDetail != null && ResultDetail.detail != null)
                        throw new ErroresInternos
                        {
                            TipoError = TiposErrores.ErrorWebService,
                            Mensaje = ResultDetail.detail
                        };
                    else if (anonymousTypeObject?.message != null)
                    {
                        throw new Exception(anonymousTypeObject?.message ?? "");
                    }
                    else if (!string.IsNullOrWhiteSpace(Contenido)) throw new Exception(Contenido);
                    else
                        throw new ErroresInternos
                        {
                            TipoError = TiposErrores.ErrorWebService,
                            Mensaje = e.ToString()
                        };
                }
                else throw;
            }

            return Contenido;
        }

        static T ParsearResponse<T>(HttpResponseMessage Response) where T : new()
        {
            T ent = new T();
            try
            {
                string Contenido = ParsearResponse(Response);

                string ContenidoXML;
                // The XML check runs first, and anything it rejects is treated as JSON.
                bool ResultadoXMl = WsHelpers.ValidarRespuestaXML(Contenido, out ContenidoXML);
                if (ResultadoXMl)
                {
                    ent = Utilerias.FromXml<T>(ContenidoXML);
                    // Entities that expose a TextoXML property also receive the raw XML they were
                    // built from.
                    if (Utilerias.HasProperty(ent, "TextoXML"))
                        Utilerias.SetValueProperty(ent, "TextoXML", ContenidoXML);
                }
                else ent = JsonConvert.DeserializeObject<T>(Contenido, JSONSettings);
            }
            catch
            {
                throw;
            }

            return ent;
        }

        public T Post<T>(string UrlBase, object Datos, params WsParametro[] Parametros) where T : new()
        {
            T Entidad = new T();
            HttpClient Cliente = null;
            Uri URL;
            ByteArrayContent byteContent = null;
            try
            {
                (Cliente, URL) = InitUrl(UrlBase, Parametros);

                // The body uses default serializer settings, so JsonProperty and JsonIgnore
                // attributes on Datos decide its fields and names.
                string myContent = JsonConvert.SerializeObject(Datos);
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(myContent);
                byteContent = new ByteArrayContent(buffer);
                byteContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                // Blocking on Result wraps failures in an AggregateException, which is why the
                // catch looks at InnerException for the underlying network message.
                HttpResponseMessage response = Cliente?.PostAsync(URL, byteContent)?.Result;
                Entidad = ParsearResponse<T>(response);
            }
            catch (Exception ex)
            {
                // A host name that does not resolve is a connection failure too: the call is not
                // repeated.
                if (ex.InnerException != null && ex.InnerException.Message == "Error: NameResolutionFailure")
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else if
                    (
                     ex.Message.Contains("Failed to connect") ||
                     ex.Message.ToUpperInvariant().Contains("SOFTWARE CAUSED CONNECTION ABORT") ||
                     ex.Message.ToUpperInvariant().Contains("SOCKET")
                    )
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else throw;
            }
            finally
            {
                // The client is created per call and disposed here.
                if (Cliente != null)
                    Cliente.Dispose();

                // Disposal runs on success and on failure alike, and the response has already been
                // fully read by ParsearResponse.
                if (byteContent != null)
                    byteContent.Dispose();
            }
            return Entidad;
        }

        public async Task<T> PostAsync<T>(string UrlBase, object Datos, params WsParametro[] Parametros) where T : new()
        {
            T Entidad = new T();
            HttpClient Cliente = null;
            Uri URL;
            ByteArrayContent byteContent = null;
            try
            {
                (Cliente, URL) = InitUrl(UrlBase, Parametros);

                string myContent = JsonConvert.SerializeObject(Datos);
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(myContent);
                byteContent = new ByteArrayContent(buffer);
                byteContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                if (Cliente == null)
                    Cliente = new HttpClient();

                // Awaiting surfaces the exception directly instead of inside an
                // AggregateException, so the message checks below see the outer exception's text.
                // ConfigureAwait(false) avoids resuming on the caller's context.
                HttpResponseMessage response = await Cliente.PostAsync(URL, byteContent).ConfigureAwait(false);
                // Reading the body in ParsearResponse still blocks on Result even inside this
                // awaited method.
                Entidad = ParsearResponse<T>(response);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message == "Error: NameResolutionFailure")
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else if
                    (
                     ex.Message.Contains("Failed to connect") ||
                     ex.Message.ToUpperInvariant().Contains("SOFTWARE CAUSED CONNECTION ABORT") ||
                     ex.Message.ToUpperInvariant().Contains("SOCKET")
                    )
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else throw;
            }
            finally
            {
                if (Cliente != null)
                    Cliente.Dispose();

                if (byteContent != null)
                    byteContent.Dispose();
            }
            return Entidad;
        }

        public string Post(string UrlBase, object Datos, params WsParametro[] Parametros)
        {
            string Resultado = "";
            HttpClient Cliente = null;
            Uri URL;
            ByteArrayContent byteContent = null;
            try
            {
                (Cliente, URL) = InitUrl(UrlBase, Parametros);

                string myContent = JsonConvert.SerializeObject(Datos);
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(myContent);
                byteContent = new ByteArrayContent(buffer);
                byteContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                if (Cliente == null)
                    Cliente = new HttpClient();

                HttpResponseMessage response =  Cliente.PostAsync(URL, byteContent).Result;
                // Returns the raw body once the status has passed, with the same error mapping as
                // the typed calls but no XML or JSON parsing.
                Resultado = ParsearResponse(response);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message == "Error: NameResolutionFailure")
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else if
                    (
                     ex.Message.Contains("Failed to connect") ||
                     ex.Message.ToUpperInvariant().Contains("SOFTWARE CAUSED CONNECTION ABORT") ||
                     ex.Message.ToUpperInvariant().Contains("SOCKET")
                    )
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else throw;
            }
            finally
            {
                if (Cliente != null)
                    Cliente.Dispose();

                if (byteContent != null)
                    byteContent.Dispose();
            }
            return Resultado;
        }

        public async Task<T> GetAsync<T>(string UrlBase, params WsParametro[] Parametros) where T : new()
        {
            T Entidad = new T();
            HttpClient Cliente = null;
            try
            {
                (Cliente, Uri URL) = InitUrl(UrlBase, Parametros);

                if (Cliente == null)
                    Cliente = new HttpClient();

                HttpResponseMessage response = await Cliente.GetAsync(URL).ConfigureAwait(false);
                Entidad = ParsearResponse<T>(response);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message == "Error: NameResolutionFailure")
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else if (ex.Message.Contains("Failed to connect"))
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else throw;
            }
            finally
            {
                if (Cliente != null)
                    Cliente.Dispose();
            }
            return Entidad;
        }

        public T Get<T>(string UrlBase, params WsParametro[] Parametros) where T : new()
        {
            T Entidad = new T();
            HttpClient Cliente = null;
            try
            {
                (Cliente, Uri URL) = InitUrl(UrlBase, Parametros);

                if (Cliente == null)
                    Cliente = new HttpClient();

                // This blocks the calling thread until the response arrives.
                HttpResponseMessage response = Cliente.GetAsync(URL).Result;
                Entidad = ParsearResponse<T>(response);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message == "Error: NameResolutionFailure")
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else if (ex.Message.Contains("Failed to connect"))
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else throw;
            }
            finally
            {
                if (Cliente != null)
                    Cliente.Dispose();
            }
            return Entidad;
        }

        public T DeleteAsync<T>(string UrlBase, params WsParametro[] Parametros) where T : new()
        {
            T Entidad = new T();
            HttpClient Cliente = null;
            Uri URL;
            ByteArrayContent byteContent = null;
            try
            {
                (Cliente, URL) = InitUrl(UrlBase, Parametros);

                if (Cliente == null)
                    Cliente = new HttpClient();

                // This blocks on the DELETE response, sends no request body, and parses the reply
                // like the other typed calls.
                HttpResponseMessage response = Cliente.DeleteAsync(URL).Result;
                Entidad = ParsearResponse<T>(response);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message == "Error: NameResolutionFailure")
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else if
                    (
                     ex.Message.Contains("Failed to connect") ||
                     ex.Message.ToUpperInvariant().Contains("SOFTWARE CAUSED CONNECTION ABORT") ||
                     ex.Message.ToUpperInvariant().Contains("SOCKET")
                    )
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else throw;
            }
            finally
            {
                if (Cliente != null)
                    Cliente.Dispose();

                if (byteContent != null)
                    byteContent.Dispose();
            }
            return Entidad;
        }

        public string GetString(string UrlBase, params WsParametro[] Parametros)
        {
            string Resultado = "";
            HttpClient Cliente = null;
            try
            {
                (Cliente, Uri URL) = InitUrl(UrlBase, Parametros);

                if (Cliente == null)
                    Cliente = new HttpClient();

                HttpResponseMessage response = Cliente.GetAsync(URL).Result;
                // The body is captured before the status check so that, on an error status, it can
                // become the thrown message.
                Resultado = response.Content.ReadAsStringAsync().Result;
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message == "Error: NameResolutionFailure")
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else if (ex.Message.Contains("Failed to connect"))
                    throw new Exception("No se puede conectar, revise su conexión a internet", ex);
                else throw new Exception(!string.IsNullOrWhiteSpace(Resultado) ? Resultado : "Ocurrió un error al procesar la solicitud.");
            }
            finally
            {
                if (Cliente != null)
                    Cliente.Dispose();
            }
            return Resultado;
        }
    }
}

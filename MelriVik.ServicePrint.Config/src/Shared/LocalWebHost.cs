using IxdeRex.Entidades;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace MelriVik.ServicePrint.Shared
{
    /// <summary>
    /// Local web server of the print service, run inside the configurator. It listens on the given
    /// port and prints on the configured printer what the web point of sale posts to the cash
    /// register's UrlImpresionDirecta: the ticket as a base64 JPEG, without its "data:" prefix (see
    /// the printing script of IxdeRex.PrintHelper). Each answer is the EResultado of that print, as
    /// JSON.
    /// </summary>
    public class LocalWebHost
    {
        private readonly IConfigurationService Configuracion;
        private HttpListener Servidor;
        private Task Atencion;

        public LocalWebHost(IConfigurationService configuracion)
        {
            Configuracion = configuracion;
        }

        public bool EnEjecucion => Servidor != null && Servidor.IsListening;

        public Task<EResultado> IniciarAsync(int puerto)
        {
            var resultado = new EResultado();
            try
            {
                if (EnEjecucion)
                    throw new InvalidOperationException("El servidor web ya está en ejecución.");

                var servidor = new HttpListener();
                servidor.Prefixes.Add($"http://+:{puerto}/");
                servidor.Start();

                Servidor = servidor;
                Atencion = Task.Factory.StartNew(() => Atender(servidor), TaskCreationOptions.LongRunning);

                resultado.Exito = true;
                resultado.Info.Mensaje = $"Servidor web iniciado en el puerto {puerto}.";
            }
            catch (Exception ex)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            return Task.FromResult(resultado);
        }

        public async Task<EResultado> DetenerAsync()
        {
            var resultado = new EResultado();
            if (!EnEjecucion)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "El servidor web no está en ejecución.";
                return resultado;
            }

            Servidor.Stop();
            Servidor.Close();
            await Atencion;

            resultado.Exito = true;
            resultado.Info.Mensaje = "Servidor web detenido.";
            return resultado;
        }

        /// <summary>
        /// Answers one request at a time, so tickets reach the printer in the order they came, until
        /// the server is closed.
        /// </summary>
        private void Atender(HttpListener servidor)
        {
            while (true)
            {
                HttpListenerContext contexto;
                try
                {
                    contexto = servidor.GetContext();
                }
                catch (Exception) when (!servidor.IsListening)
                {
                    return;
                }

                try
                {
                    Responder(contexto);
                }
                catch (HttpListenerException)
                {
                    // The client left before its answer was written.
                }
            }
        }

        private void Responder(HttpListenerContext contexto)
        {
            HttpListenerResponse respuesta = contexto.Response;
            // The point of sale's page comes from another origin (the web system).
            respuesta.AppendHeader("Access-Control-Allow-Origin", "*");
            if (contexto.Request.HttpMethod == "OPTIONS")
            {
                respuesta.AppendHeader("Access-Control-Allow-Methods", "POST");
                respuesta.AppendHeader("Access-Control-Allow-Headers", "Content-Type");
                respuesta.StatusCode = (int)HttpStatusCode.NoContent;
                respuesta.Close();
                return;
            }

            var resultado = new EResultado();
            try
            {
                string base64;
                using (var lector = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
                    base64 = lector.ReadToEnd();

                string impresora = Configuracion.GetConfigData().Impresora;
                using (var datos = new MemoryStream(Convert.FromBase64String(base64.Trim())))
                using (Image ticket = Image.FromStream(datos))
                    PrintHelper.Print(ticket, impresora);

                resultado.Exito = true;
                resultado.Info.Mensaje = $"Ticket enviado a la impresora {impresora}.";
            }
            catch (Exception ex)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
                respuesta.StatusCode = (int)HttpStatusCode.InternalServerError;
            }

            byte[] cuerpo = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(resultado));
            respuesta.ContentType = "application/json; charset=utf-8";
            respuesta.ContentLength64 = cuerpo.Length;
            respuesta.OutputStream.Write(cuerpo, 0, cuerpo.Length);
            respuesta.Close();
        }
    }
}

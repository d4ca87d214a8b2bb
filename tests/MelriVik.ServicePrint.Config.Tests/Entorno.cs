using MelriVik.ServicePrint.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MelriVik.ServicePrint.Config.Tests
{
    [CollectionDefinition("Configurador")]
    public class ColeccionConfigurador : ICollectionFixture<Entorno>
    {
    }

    /// <summary>
    /// What the configurator needs here, set up once for the tests: the CUPS queue that writes to a
    /// file (the part's cups-file-printer.sh), the stand-in sc.exe on PATH with its services in a
    /// temporary folder of their own (TMPDIR), and a UI thread with a message loop, on which a timer
    /// closes every message box the window opens (their captions are kept), so no test waits on one;
    /// the splash is left to the window.
    /// </summary>
    public class Entorno : IDisposable
    {
        public const string Impresora = "TicketArchivo";
        public const string ArchivoImpresora = "/tmp/TicketArchivo.prn";

        private readonly Control Marshal;
        private readonly string Estado;
        public List<string> MensajesCerrados { get; } = new List<string>();
        public List<Exception> Errores { get; } = new List<Exception>();

        public Entorno()
        {
            string raiz = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(raiz, "MelriVik.ServicePrint.Config")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar));

            using (var cups = Process.Start(new ProcessStartInfo("sh", "MelriVik.ServicePrint.Config/cups-file-printer.sh")
            {
                WorkingDirectory = raiz,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            }))
            {
                string salida = cups.StandardOutput.ReadToEnd() + cups.StandardError.ReadToEnd();
                cups.WaitForExit();
                if (cups.ExitCode != 0)
                    throw new InvalidOperationException("cups-file-printer.sh: " + salida);
            }

            Estado = Path.Combine(Path.GetTempPath(), "configurador-pruebas-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Estado);
            Environment.SetEnvironmentVariable("TMPDIR", Estado);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(raiz, "stubs", "ServiceProcess") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

            Control marshal = null;
            var listo = new ManualResetEventSlim();
            var hilo = new Thread(() =>
            {
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ThreadException += (s, e) => { lock (Errores) Errores.Add(e.Exception); };
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                marshal = new Control();
                marshal.CreateControl();
                var cerrador = new System.Windows.Forms.Timer { Interval = 200 };
                cerrador.Tick += (s, e) => CerrarMensajes();
                cerrador.Start();
                listo.Set();
                Application.Run();
            });
            hilo.IsBackground = true;
            hilo.SetApartmentState(ApartmentState.STA);
            hilo.Start();
            listo.Wait();
            Marshal = marshal;
        }

        private void CerrarMensajes()
        {
            foreach (Form abierta in Application.OpenForms.Cast<Form>().ToList())
            {
                if (abierta is FrmConfigurador || abierta is Splash)
                    continue;
                lock (MensajesCerrados) MensajesCerrados.Add(abierta.Text);
                abierta.Close();
            }
        }

        public T Ui<T>(Func<T> accion) => (T)Marshal.Invoke(accion);

        public void Ui(Action accion) => Marshal.Invoke(accion);

        /// <summary>
        /// Waits (one minute at most) until the condition holds; returns whether it did.
        /// </summary>
        public static bool Esperar(Func<bool> condicion)
        {
            var reloj = Stopwatch.StartNew();
            while (!condicion())
            {
                if (reloj.Elapsed > TimeSpan.FromMinutes(1))
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Mark of the queue's output file; a later job gives another mark.
        /// </summary>
        public static string MarcaImpresora()
        {
            var archivo = new FileInfo(ArchivoImpresora);
            return archivo.Exists ? archivo.LastWriteTimeUtc.Ticks + "/" + archivo.Length : "";
        }

        public static bool EsperarTrabajo(string marcaAnterior)
        {
            return Esperar(() => MarcaImpresora() != marcaAnterior && new FileInfo(ArchivoImpresora).Length > 0);
        }

        public static void BorrarConfiguracion()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigPrint.json"));
        }

        public static int PuertoLibre()
        {
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        /// <summary>
        /// A ticket as the web point of sale sends it: a JPEG in base64, without its "data:" prefix.
        /// </summary>
        public static string TicketBase64()
        {
            using (var ticket = new Bitmap(300, 120))
            using (var g = Graphics.FromImage(ticket))
            using (var datos = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawString("Ticket de prueba", SystemFonts.DefaultFont, Brushes.Black, 10, 10);
                ticket.Save(datos, ImageFormat.Jpeg);
                return Convert.ToBase64String(datos.ToArray());
            }
        }

        /// <summary>
        /// Posts the body to the URL and gives the status code and the answer.
        /// </summary>
        public static Tuple<int, string> Publicar(string url, string cuerpo)
        {
            var solicitud = (HttpWebRequest)WebRequest.Create(url);
            solicitud.Method = "POST";
            solicitud.ContentType = "text/plain";
            byte[] datos = Encoding.UTF8.GetBytes(cuerpo);
            using (Stream salida = solicitud.GetRequestStream())
                salida.Write(datos, 0, datos.Length);

            HttpWebResponse respuesta;
            try
            {
                respuesta = (HttpWebResponse)solicitud.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                respuesta = (HttpWebResponse)ex.Response;
            }
            using (respuesta)
            using (var lector = new StreamReader(respuesta.GetResponseStream()))
                return Tuple.Create((int)respuesta.StatusCode, lector.ReadToEnd());
        }

        public void Dispose()
        {
            Ui(() => Application.ExitThread());
            Directory.Delete(Estado, true);
        }
    }
}

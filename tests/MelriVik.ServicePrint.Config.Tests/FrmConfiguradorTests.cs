/*
 * Drives the configurator window end to end: each test saves a printer and port, opens the window
 * on the Entorno's UI thread, clicks its buttons and reads control state back through Entorno.Ui.
 * The Entorno's timer closes message boxes and keeps their captions, so a test checks which
 * notices appeared by comparing that list. The constructor clears the shared caption and error
 * lists before each test. Dispose closes the window, stops a web host left running and fails the
 * test if the UI thread caught any exception.
 */
using MelriVik.ServicePrint.Shared;
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MelriVik.ServicePrint.Config.Tests
{
    /// <summary>
    /// The window as the start joins it: the splash, the file-backed configuration and
    /// Program.LocalWebHost, shown on the UI thread of the Entorno, driven through its buttons.
    /// </summary>
    [Collection("Configurador")]
    public class FrmConfiguradorTests : IDisposable
    {
        /// <summary>
        /// Status the window shows when no service is installed; the service tests wait for it
        /// again after uninstalling.
        /// </summary>
        private const string NoInstalado = "El servicio no esta instalado en este equipo.";

        private readonly Entorno Entorno;
        /// <summary>
        /// Set by Abrir; it stays null in a test that never opens the window, which Dispose checks.
        /// </summary>
        private FrmConfigurador Ventana;

        /// <summary>
        /// xUnit builds a new instance for every test and passes the one Entorno shared by the
        /// collection, so the lists are cleared here to keep an earlier test's captions and errors
        /// out of this test's assertions.
        /// </summary>
        public FrmConfiguradorTests(Entorno entorno)
        {
            Entorno = entorno;
            lock (Entorno.MensajesCerrados) Entorno.MensajesCerrados.Clear();
            lock (Entorno.Errores) Entorno.Errores.Clear();
        }

        /// <summary>
        /// Written through a fresh service before Abrir, so the window loads these values when it
        /// starts.
        /// </summary>
        private static void Guardar(string impresora, int puerto)
        {
            new ConfigurationService().SaveConfigData(new ConfigPrint { Impresora = impresora, Puerto = puerto });
        }

        /// <summary>
        /// The forms must be created on the UI thread. Program.LocalWebHost is set before the
        /// window is built so the window's web server buttons and this class's Dispose use the same
        /// host.
        /// </summary>
        private void Abrir()
        {
            Ventana = Entorno.Ui(() =>
            {
                // The splash is shown first; LaVentanaCierraElSplashAlCargar checks that the
                // window closes it when it loads.
                Splash.ShowForm();
                IConfigurationService configuracion = new ConfigurationService();
                Program.LocalWebHost = new LocalWebHost(configuracion);
                var ventana = new FrmConfigurador(configuracion);
                ventana.Show();
                return ventana;
            });
        }

        /// <summary>
        /// Searches the whole control tree by name; Single throws when the name is missing or
        /// repeated, so a renamed control fails the test at once.
        /// </summary>
        private T Control<T>(string nombre) where T : Control
        {
            return (T)Ventana.Controls.Find(nombre, true).Single();
        }

        /// <summary>
        /// Invoke waits for the click handler to return, so work the handler finishes itself can be
        /// asserted right after; later outcomes are polled with Entorno.Esperar.
        /// </summary>
        private void Clic(string boton)
        {
            Entorno.Ui(() => Control<Button>(boton).PerformClick());
        }

        /// <summary>
        /// Reads Enabled through Invoke on the thread that owns the controls.
        /// </summary>
        private bool Habilitado(string nombre) => Entorno.Ui(() => Control<Control>(nombre).Enabled);

        private string Estatus() => Entorno.Ui(() => Control<Label>("lblEstatusServicio").Text);

        /// <summary>
        /// Copies the list under the lock because the UI thread's timer adds to it while the test
        /// thread reads it.
        /// </summary>
        private string[] Mensajes()
        {
            lock (Entorno.MensajesCerrados) return Entorno.MensajesCerrados.ToArray();
        }

        public void Dispose()
        {
            if (Ventana != null)
                Entorno.Ui(() => Ventana.Close());
            // Stops a host left running, for example after a failed assertion, so its port is
            // freed before the next test.
            if (Program.LocalWebHost != null && Program.LocalWebHost.EnEjecucion)
                Program.LocalWebHost.DetenerAsync().Wait();
            // Any exception raised through Application.ThreadException during the test fails it
            // here.
            Assert.Empty(Entorno.Errores);
        }

        [Fact]
        public void CargaLaImpresoraYElPuertoGuardadosYGuardaLoQueSeCambia()
        {
            Guardar(Entorno.Impresora, 9123);

            Abrir();

            Assert.Equal(Entorno.Impresora, Entorno.Ui(() => Ventana.printersList.SelectedItem));
            Assert.Equal(9123m, Entorno.Ui(() => Control<NumericUpDown>("nudPuerto").Value));

            Entorno.Ui(() =>
            {
                Control<NumericUpDown>("nudPuerto").Value = 9124;
                // ValidateChildren runs the controls' validation, as leaving the field would,
                // before the save button is clicked.
                Ventana.ValidateChildren();
            });
            Clic("btnGuardar");

            // Read back through a new service, so 9124 must have reached the saved configuration,
            // and no message box may have opened.
            Assert.Equal(9124, new ConfigurationService().GetConfigData().Puerto);
            Assert.Empty(Mensajes());
        }

        [Fact]
        public void LaVentanaCierraElSplashAlCargar()
        {
            Guardar(Entorno.Impresora, 9123);

            Abrir();

            // Checked as soon as Abrir returns, so the splash must already be closed once Show has
            // run.
            Assert.Empty(Entorno.Ui(() => Application.OpenForms.OfType<Splash>().ToList()));
            Assert.Empty(Mensajes());
        }

        [Fact]
        public void SinConfiguracionGuardadaEligeLaPrimeraImpresoraYLaGuarda()
        {
            // With ConfigPrint.json deleted nothing is saved, so the window must pick the first
            // installed printer and save it.
            Entorno.BorrarConfiguracion();

            Abrir();

            string primera = PrinterSettings.InstalledPrinters.Cast<string>().First();
            Assert.Equal(primera, Entorno.Ui(() => Ventana.printersList.SelectedItem));
            Assert.Equal(primera, new ConfigurationService().GetConfigData().Impresora);
        }

        [Fact]
        public void PruebaImpresionImprimeEnLaImpresoraElegida()
        {
            Guardar(Entorno.Impresora, 9123);
            Abrir();
            // The mark is taken before the click; EsperarTrabajo waits until the output file's
            // time or length changes and the file is not empty.
            string marca = Entorno.MarcaImpresora();

            Clic("btnPruebaImpresion");

            Assert.True(Entorno.EsperarTrabajo(marca), "the test page did not reach the CUPS queue's file");
            Assert.Empty(Mensajes());
        }

        [Fact]
        public void ElServidorWebSeIniciaEnElPuertoDeLaVentanaYSeDetiene()
        {
            // A port just found free on loopback, so the host does not collide with a listener
            // from another test.
            int puerto = Entorno.PuertoLibre();
            Guardar(Entorno.Impresora, puerto);
            Abrir();

            Clic("btnIniciarServidorweb");

            Assert.True(Entorno.Esperar(() => Habilitado("btnDetenerServidorweb")), string.Join(", ", Mensajes()));
            Assert.True(Program.LocalWebHost.EnEjecucion);
            // While the web server runs, the port field and the service start button are disabled.
            Assert.False(Habilitado("nudPuerto"));
            Assert.False(Habilitado("btnIniciarServicio"));
            // A real POST of a JPEG ticket must get 200 from the host that the window started.
            Assert.Equal(200, Entorno.Publicar($"http://127.0.0.1:{puerto}/", Entorno.TicketBase64()).Item1);

            Clic("btnDetenerServidorweb");

            Assert.True(Entorno.Esperar(() => Habilitado("btnIniciarServidorweb")));
            Assert.False(Program.LocalWebHost.EnEjecucion);
            Assert.True(Habilitado("nudPuerto"));
            // Two message boxes captioned Aviso are expected over the start and the stop.
            Assert.Equal(new[] { "Aviso", "Aviso" }, Mensajes());
        }

        [Fact]
        public void ElEstatusSigueAlServicioAlInstalarIniciarDetenerYDesinstalar()
        {
            Guardar(Entorno.Impresora, 9123);
            Abrir();
            // Both tests that install the service also uninstall it, and this check relies on
            // that.
            Assert.Equal(NoInstalado, Estatus());
            Assert.False(Habilitado("btnDesinstalarServicio"));

            Clic("btnInstalarServicio");
            // Installing is polled with Esperar, while starting and stopping are asserted right
            // after their clicks, so those two must finish inside their click handlers.
            Assert.True(Entorno.Esperar(() => Estatus() == "Detenido"), Estatus() + " | " + string.Join(", ", Mensajes()));
            Assert.False(Habilitado("btnInstalarServicio"));
            Assert.True(Habilitado("btnIniciarServicio"));

            Clic("btnIniciarServicio");
            Assert.Equal("En ejecución", Estatus());
            Assert.True(Habilitado("btnDetenerServicio"));
            // While the service runs, the port and the web server start are disabled, as the web
            // server test checks the other way round.
            Assert.False(Habilitado("nudPuerto"));
            Assert.False(Habilitado("btnIniciarServidorweb"));

            Clic("btnDetenerServicio");
            Assert.Equal("Detenido", Estatus());
            Assert.True(Habilitado("nudPuerto"));

            Clic("btnDesinstalarServicio");
            Assert.True(Entorno.Esperar(() => Estatus() == NoInstalado), Estatus());
            Assert.True(Habilitado("btnInstalarServicio"));
            Assert.Equal(new[] { "Aviso", "Aviso" }, Mensajes());
        }

        [Fact]
        public void DesinstalarElServicioEnEjecucionLoDetieneYLoBorra()
        {
            Guardar(Entorno.Impresora, 9123);
            Abrir();
            Clic("btnInstalarServicio");
            Assert.True(Entorno.Esperar(() => Estatus() == "Detenido"), Estatus());
            Clic("btnIniciarServicio");
            Assert.Equal("En ejecución", Estatus());

            // Uninstalling while the service is running must still end at NoInstalado, with the
            // install button enabled again.
            Clic("btnDesinstalarServicio");
            Assert.True(Entorno.Esperar(() => Estatus() == NoInstalado), Estatus());
            Assert.True(Habilitado("btnInstalarServicio"));
        }
    }
}

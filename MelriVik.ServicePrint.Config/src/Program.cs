using MelriVik.ServicePrint.Shared;
using System;
using System.Windows.Forms;

namespace MelriVik.ServicePrint.Config
{
    /// <summary>
    /// Start of the configurator: shows the splash, creates the configuration service and the
    /// local web server that the window drives, then runs the window.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The local web server. It is set before the window loads, because the window reads
        /// EnEjecucion on load without a null check.
        /// </summary>
        public static LocalWebHost LocalWebHost { get; set; }

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Splash.ShowForm();

            IConfigurationService configuracion = new ConfigurationService();
            LocalWebHost = new LocalWebHost(configuracion);

            Application.Run(new FrmConfigurador(configuracion));
        }
    }
}

/*
 * Holds the settings window for the print service: the chosen printer and port, the in-process web
 * host (Program.LocalWebHost) and the Windows service that runs the separate service executable.
 * The constructor loads a ConfigPrint once, and Load binds the printer combo and port box to that
 * same object, so saving later writes whatever the user has edited. Every service action reads the
 * shared Servicio field, which ValidarControlesServicio re-reads from the Service Control Manager
 * and uses to enable or disable buttons. Install and uninstall go through sc.exe. Each click
 * handler shows the LoadingPanel, turns any exception into an error box, then hides the panel.
 */
using MelriVik.ServicePrint.Shared;
using NetFwTypeLib;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MelriVik.ServicePrint.Config
{
    public class FrmConfigurador : Form
    {
        private IConfigurationService Configuracion;
        /// <summary>
        /// The single object that the printer combo and the port box are bound to; both the
        /// load-time save and Guardar write this instance back through Configuracion.
        /// </summary>
        private ConfigPrint ConfigPrint;
        /// <summary>
        /// Snapshot taken by ValidarControlesServicio; null means no service with NombreServicio
        /// exists on this machine.
        /// </summary>
        private ServiceController Servicio;
        /// <summary>
        /// Set on every refresh and shown in lblEstatusServicio whenever Servicio is null.
        /// </summary>
        private string MensajeServicioNoInstalado;
        /// <summary>
        /// Created in the constructor over this form; each click handler brackets its work with
        /// Mostrar and Ocultar.
        /// </summary>
        private LoadingPanel LoadingPanel { get; set; }

        /// <summary>
        /// Used as the service name both for the ServiceName lookup and for the sc.exe create, stop
        /// and delete commands, so all of them must agree on it.
        /// </summary>
        private string NombreServicio = "MelriVikServicioImpresion";

        private Button btnGuardar;
        private Button btnPruebaImpresion;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem opcionesToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolTip toolTip;
        private Button btnDetenerServicio;
        private Button btnIniciarServicio;
        private Label label3;
        private Label lblEstatusServicio;
        private Button btnDesinstalarServicio;
        private Button btnInstalarServicio;
        private GroupBox gbServicio;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private NumericUpDown nudPuerto;
        private Label label2;
        private Button btnIniciarServidorweb;
        private Button btnDetenerServidorweb;
        public ComboBox printersList;
        private TableLayoutPanel tableLayoutPanel2;
        private Button btnActualizarEstatusServicio;
        private IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first so the controls exist; the config is read once here,
        /// before Load adds the bindings.
        /// </summary>
        public FrmConfigurador(IConfigurationService config)
        {
            InitializeComponent();
            LoadingPanel = new LoadingPanel(this);
            Configuracion = config;
            ConfigPrint = Configuracion.GetConfigData();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // All setup runs only when at least one printer is installed: the bindings, the
            // service refresh, closing the splash, the firewall rule and the save. With none, only
            // the message box is shown.
            if (PrinterSettings.InstalledPrinters.Count > 0)
            {
                foreach (string nombreImpresora in PrinterSettings.InstalledPrinters)
                    printersList.Items.Add(nombreImpresora.ToString());

                // With no saved printer, the first installed one is stored, so the binding below
                // selects it and the forced save persists it.
                if (string.IsNullOrWhiteSpace(ConfigPrint.Impresora) && printersList.Items.Count > 0)
                    ConfigPrint.Impresora = printersList.Items[0]?.ToString() ?? "";
                /*Binding*/
                printersList.DataBindings.Add(new Binding("SelectedItem", ConfigPrint, "Impresora"));
                // The Value binding works against the range set in InitializeComponent, 1 to
                // 100000.
                nudPuerto.DataBindings.Add(new Binding("Value", ConfigPrint, "Puerto"));

                // Stop for the web host starts disabled; ValidarControlesServicio below sets the
                // host start button but never this one.
                btnDetenerServidorweb.Enabled = false;
                /*Controladores Servicio*/
                ValidarControlesServicio();


                /******************** 
                 Cerrar SPLASH despues de haber cargado todo el programa correctamente 
                 ********************/
                Splash.CloseForm();
                // Setting TopMost and then clearing it brings the window to the front once the
                // splash closes, without leaving it always on top.
                TopMost = true;
                Activate();
                TopMost = false;
                /******************** 
                Agregar regla al firewall
                ********************/
                string WindowsServiceName = typeof(Program).Assembly.GetName().Name ?? "";
                string currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly()?.Location ?? "");
                // The rule is named after the assembly of Program and points at an exe of that
                // name in the folder of the running assembly; CrearReglaFirewall skips it if a
                // rule with that name already exists.
                CrearReglaFirewall(WindowsServiceName, Path.Combine(currentDirectory ?? "", WindowsServiceName + ".exe"));
                /******************** *
                Guarda toda la config siempre que cargue se fuerce guardar.
                ********************/
                Configuracion.SaveConfigData(ConfigPrint);
            }
            else
            {
                MessageBox.Show(this, "No se encontraron impresoras instaladas.");
            }
        }

        /// <summary>
        /// Prints PrintHelper.PaginaPrueba to the selected printer, or to an empty name if nothing
        /// is selected. Print errors are shown rather than thrown, and the panel is hidden either
        /// way.
        /// </summary>
        private void btnPruebaImpresion_Click(object sender, EventArgs e)
        {
            LoadingPanel.Mostrar();
            try
            {
                PrintHelper.Print(PrintHelper.PaginaPrueba,
                    printersList.SelectedItem?.ToString() ?? "");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            LoadingPanel.Ocultar();
        }

        /// <summary>
        /// Starts the in-process host on the port from nudPuerto, converted from decimal to int. If
        /// LocalWebHost is null nothing happens beyond showing and hiding the panel.
        /// </summary>
        private async void btnIniciarServidorweb_Click(object sender, EventArgs e)
        {
            LoadingPanel.Mostrar();
            try
            {
                btnIniciarServidorweb.Enabled = true;

                if (Program.LocalWebHost != null)
                {
                    var Resultado = await Program.LocalWebHost.IniciarAsync(Convert.ToInt32(nudPuerto.Value));

                    MessageBox.Show(this,
                        Resultado.Info.Mensaje.ToString()
                        , "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // On success the port is locked and the service start button is disabled, so
                    // the Windows service cannot be started while this host runs. The stop handler
                    // reverses each of these.
                    if (Resultado.Exito)
                    {
                        btnIniciarServidorweb.Enabled = false;
                        btnDetenerServidorweb.Enabled = true;
                        nudPuerto.Enabled = false;

                        //Desactvar boton iniciar servicio
                        btnIniciarServicio.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            LoadingPanel.Ocultar();
        }

        private async void btnDetenerServidorweb_Click(object sender, EventArgs e)
        {
            LoadingPanel.Mostrar();
            try
            {
                btnDetenerServidorweb.Enabled = true;


                // Default result used when there is no host, so the message box and the Exito
                // check below still have an object to read.
                var Resultado = new IxdeRex.Entidades.EResultado();
                if (Program.LocalWebHost != null)
                    Resultado = await Program.LocalWebHost.DetenerAsync();


                MessageBox.Show(this,
                    Resultado.Info.Mensaje.ToString()
                    , "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);

                if (Resultado.Exito)
                {
                    btnIniciarServidorweb.Enabled = true;
                    btnDetenerServidorweb.Enabled = false;
                    nudPuerto.Enabled = true;

                    //Habilitar boton iniciar servicio
                    btnIniciarServicio.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            LoadingPanel.Ocultar();
        }

        /// <summary>
        /// Opens the About box modally; it is not given this form as owner.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            AcercaDe acercaDe = new AcercaDe();
            acercaDe.ShowDialog();
        }

        /// <summary>
        /// Writes the bound ConfigPrint back through the configuration service. Failures are shown,
        /// not rethrown.
        /// </summary>
        private void btnGuardar_Click(object sender, EventArgs e)
        {
            LoadingPanel.Mostrar();
            try
            {
                Configuracion.SaveConfigData(ConfigPrint);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            LoadingPanel.Ocultar();
        }

        private void FrmConfigurador_FormClosing(object sender, FormClosingEventArgs e)
        {
        }


        /// <summary>
        /// Scans every installed service for an exact, case-sensitive ServiceName match and returns
        /// null when none matches.
        /// </summary>
        private ServiceController ObtenerServicio(String NombreServicio)
        {
            ServiceController[] scServices = ServiceController.GetServices();
            ServiceController scFound = scServices.FirstOrDefault(s => s.ServiceName == NombreServicio);

            return scFound;
        }

        /// <summary>
        /// Central refresh that every service action calls before and after its work. Example:
        /// service Running gives Stop enabled and Install, Start, port and host start disabled.
        /// Service absent gives Install and host start enabled, and the port enabled only while
        /// LocalWebHost is not running.
        /// </summary>
        private void ValidarControlesServicio()
        {
            Servicio = ObtenerServicio(NombreServicio);
            MensajeServicioNoInstalado = "El servicio no esta instalado en este equipo.";

            // Status text comes from Utilerias.ToSpanish applied to the current
            // ServiceControllerStatus.
            lblEstatusServicio.Text = Servicio != null ? Utilerias.ToSpanish(Servicio.Status) : MensajeServicioNoInstalado;
            btnInstalarServicio.Enabled = (Servicio == null);
            btnDesinstalarServicio.Enabled = (Servicio != null);
            btnIniciarServicio.Enabled = (Servicio != null && Servicio?.Status == ServiceControllerStatus.Stopped);
            btnDetenerServicio.Enabled = (Servicio != null && Servicio?.Status == ServiceControllerStatus.Running);
            nudPuerto.Enabled = ((Servicio == null || Servicio?.Status == ServiceControllerStatus.Stopped) && !Program.LocalWebHost.EnEjecucion);
            // Because && binds tighter than ||, this reads as (installed and Stopped) or not
            // installed.
            btnIniciarServidorweb.Enabled = (Servicio != null && Servicio?.Status == ServiceControllerStatus.Stopped || Servicio == null);
        }

        /// <summary>
        /// The refresh before the check makes Servicio current, so create is only issued when the
        /// service is really absent. The refresh after it updates the buttons to the new state.
        /// </summary>
        private async void bntInstalarServicio_Click(object sender, EventArgs e)
        {
            LoadingPanel.Mostrar();
            try
            {
                ValidarControlesServicio();
                if (Servicio == null)
                {
                    String currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly()?.Location ?? "");
                    if (currentDirectory != null)
                    {
                        String NombreExeServicio = "Servicio de Impresión MelriVik";
                        // sc.exe syntax needs the space after binPath=, start= and DisplayName=.
                        // The binary is the service exe in this assembly's folder, set to delayed
                        // automatic start.
                        string Comando = $@"create {NombreServicio} binPath= ""{currentDirectory}\{NombreExeServicio}.exe"" start= delayed-auto DisplayName= ""MelriVik - Servicio de impresión""";

                        await ExecuteCommand(Comando);

                        /******************** 
                        Agregar regla al firewall
                        ********************/
                        CrearReglaFirewall(NombreExeServicio, Path.Combine(currentDirectory, NombreExeServicio + ".exe"));
                    }
                }
                ValidarControlesServicio();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            LoadingPanel.Ocultar();
        }

        /// <summary>
        /// A running service is sent stop first, and that sc.exe process is waited on, before
        /// delete is issued. A service that is not running goes straight to delete.
        /// </summary>
        private async void btnDesinstalarServicio_Click(object sender, EventArgs e)
        {
            LoadingPanel.Mostrar();
            try
            {
                ValidarControlesServicio();
                if (Servicio != null)
                {
                    String currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly()?.Location ?? "");

                    if (currentDirectory != null)
                    {
                        string Comando = $@"delete {NombreServicio}";
                        if (Servicio.Status == ServiceControllerStatus.Running)
                            await ExecuteCommand($@"stop {NombreServicio}");

                        await ExecuteCommand(Comando);
                    }

                }
                ValidarControlesServicio();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            LoadingPanel.Ocultar();
        }

        /// <summary>
        /// Acts only on an installed, Stopped service and adds its firewall rule before starting
        /// it. ServiceController.Start returns without waiting for Running, so the final refresh
        /// may show a pending state; Actualizar re-reads it later.
        /// </summary>
        private void IniciarServicio()
        {
            ValidarControlesServicio();
            if (Servicio != null && Servicio.Status == ServiceControllerStatus.Stopped)
            {
                /******************** 
                Agregar regla al firewall
                ********************/
                String currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly()?.Location ?? "");
                if (currentDirectory != null)
                {
                    String NombreExeServicio = "Servicio de Impresión MelriVik";
                    CrearReglaFirewall(NombreExeServicio, Path.Combine(currentDirectory, NombreExeServicio + ".exe"));
                }
                Servicio.Start();
            }
            ValidarControlesServicio();
        }

        /// <summary>
        /// Mirror of IniciarServicio: it stops only a Running service, and the refresh may still
        /// show StopPending because Stop does not wait.
        /// </summary>
        private void DetenerServicio()
        {
            ValidarControlesServicio();
            if (Servicio != null && Servicio.Status == ServiceControllerStatus.Running)
                Servicio.Stop();
            ValidarControlesServicio();
        }

        /// <summary>
        /// Thin wrapper that adds the loading panel and the error box around IniciarServicio.
        /// </summary>
        private void btnIniciarServicio_Click(object sender, EventArgs e)
        {
            LoadingPanel.Mostrar();
            try
            {
                IniciarServicio();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            LoadingPanel.Ocultar();
        }

        /// <summary>
        /// Thin wrapper that adds the loading panel and the error box around DetenerServicio.
        /// </summary>
        private void btnDetenerServicio_Click(object sender, EventArgs e)
        {
            LoadingPanel.Mostrar();
            try
            {
                DetenerServicio();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            LoadingPanel.Ocultar();
        }

        /// <summary>
        /// Runs sc.exe with the given arguments, with no window and with both streams redirected.
        /// It waits for exit, then reads the output.
        /// </summary>
        private static async Task ExecuteCommand(string command)
        {
            var processInfo = new ProcessStartInfo("sc.exe", command)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };

            var process = Process.Start(processInfo);
            if (process != null)
            {
                process.WaitForExit();

                string output = await process.StandardOutput.ReadToEndAsync();
                string error = await process.StandardError.ReadToEndAsync();

                // Shows the exit code, stdout with the "[SC]" tag stripped, and stderr. This
                // method is static, so the message box has no owner form.
                MessageBox.Show(process.ExitCode.ToString() + "\r\n" + output.Replace("[SC]", "").Trim() + "\r\n" + error, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);

                process.Close();
            }
        }


        /// <summary>
        /// Only re-reads the service state and updates the buttons; it changes nothing.
        /// </summary>
        private void btnActualizarEstatusServicio_Click(object sender, EventArgs e)
        {
            LoadingPanel.Mostrar();
            try
            {
                ValidarControlesServicio();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            LoadingPanel.Ocultar();
        }

        /// <summary>
        /// Uses the Windows Firewall COM API through late binding. If any existing rule already has
        /// this exact name, it returns without changes. Otherwise it adds an enabled inbound TCP
        /// allow rule for the given program path on all interface types, with no port restriction.
        /// </summary>
        private void CrearReglaFirewall(string name, string PathExe)
        {
            var firewallPolicy = Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2")) as NetFwTypeLib.INetFwPolicy2;
            foreach (INetFwRule2 r in firewallPolicy.Rules)
            {
                if (name.Equals(r.Name))
                {
                    Console.WriteLine("la regla de Windows Firewall ({0}) ya existe. No se creara la regla", r.Name);
                    return;
                }
            }
            var firewallRule = Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule")) as NetFwTypeLib.INetFwRule;
            if (firewallRule != null)
            {
                firewallRule.Action = NetFwTypeLib.NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                firewallRule.Direction = NetFwTypeLib.NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
                firewallRule.Enabled = true;
                firewallRule.InterfaceTypes = "All";
                firewallRule.Name = name;
                firewallRule.Protocol = (int)NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
                firewallRule.ApplicationName = PathExe;

                firewallPolicy.Rules.Add(firewallRule);
            }
        }

        /// <summary>
        /// Standard designer disposal of the components container, which holds the ToolTip, before
        /// base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: two four-column TableLayoutPanels of 25% columns, the service controls
        /// grouped inside gbServicio, the port box limited to 1 to 100000, and Load, FormClosing
        /// and every button Click wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmConfigurador));
            btnGuardar = new Button();
            btnPruebaImpresion = new Button();
            menuStrip1 = new MenuStrip();
            opcionesToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripMenuItem();
            toolTip = new ToolTip(components);
            btnDetenerServicio = new Button();
            btnIniciarServicio = new Button();
            label3 = new Label();
            lblEstatusServicio = new Label();
            btnDesinstalarServicio = new Button();
            btnInstalarServicio = new Button();
            gbServicio = new GroupBox();
            tableLayoutPanel2 = new TableLayoutPanel();
            btnActualizarEstatusServicio = new Button();
            printersList = new ComboBox();
            label2 = new Label();
            btnIniciarServidorweb = new Button();
            nudPuerto = new NumericUpDown();
            btnDetenerServidorweb = new Button();
            label1 = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            menuStrip1.SuspendLayout();
            gbServicio.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)nudPuerto).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnGuardar
            // 
            btnGuardar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnGuardar.BackColor = Color.FromArgb(44, 154, 217);
            btnGuardar.FlatAppearance.BorderColor = Color.FromArgb(44, 154, 217);
            btnGuardar.FlatAppearance.MouseOverBackColor = Color.FromArgb(18, 111, 164);
            btnGuardar.FlatStyle = FlatStyle.Flat;
            btnGuardar.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            btnGuardar.ForeColor = Color.White;
            btnGuardar.Location = new Point(300, 259);
            btnGuardar.Margin = new Padding(3, 4, 3, 4);
            btnGuardar.Name = "btnGuardar";
            btnGuardar.Size = new Size(75, 31);
            btnGuardar.TabIndex = 6;
            btnGuardar.Text = "Guardar";
            btnGuardar.UseVisualStyleBackColor = false;
            btnGuardar.Click += new EventHandler(btnGuardar_Click);
            // 
            // btnPruebaImpresion
            // 
            btnPruebaImpresion.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnPruebaImpresion.BackColor = Color.FromArgb(44, 154, 217);
            tableLayoutPanel1.SetColumnSpan(btnPruebaImpresion, 2);
            btnPruebaImpresion.FlatAppearance.BorderColor = Color.FromArgb(44, 154, 217);
            btnPruebaImpresion.FlatAppearance.MouseOverBackColor = Color.FromArgb(18, 111, 164);
            btnPruebaImpresion.FlatStyle = FlatStyle.Flat;
            btnPruebaImpresion.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            btnPruebaImpresion.ForeColor = Color.White;
            btnPruebaImpresion.Location = new Point(145, 259);
            btnPruebaImpresion.Margin = new Padding(3, 4, 3, 4);
            btnPruebaImpresion.Name = "btnPruebaImpresion";
            btnPruebaImpresion.Size = new Size(134, 31);
            btnPruebaImpresion.TabIndex = 7;
            btnPruebaImpresion.Text = "Prueba Impresión";
            btnPruebaImpresion.UseVisualStyleBackColor = false;
            btnPruebaImpresion.Click += new EventHandler(btnPruebaImpresion_Click);
            // 
            // menuStrip1
            // 
            menuStrip1.ImageScalingSize = new Size(20, 20);
            menuStrip1.Items.AddRange(new ToolStripItem[] { opcionesToolStripMenuItem });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Padding = new Padding(7, 3, 0, 3);
            menuStrip1.Size = new Size(378, 30);
            menuStrip1.TabIndex = 8;
            menuStrip1.Text = "menuStrip1";
            // 
            // opcionesToolStripMenuItem
            // 
            opcionesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { toolStripMenuItem1 });
            opcionesToolStripMenuItem.Name = "opcionesToolStripMenuItem";
            opcionesToolStripMenuItem.Size = new Size(85, 24);
            opcionesToolStripMenuItem.Text = "Opciones";
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new Size(160, 26);
            toolStripMenuItem1.Text = "Acerca De";
            toolStripMenuItem1.Click += new EventHandler(toolStripMenuItem1_Click);
            // 
            // toolTip
            // 
            toolTip.IsBalloon = true;
            // 
            // btnDetenerServicio
            // 
            btnDetenerServicio.Anchor = AnchorStyles.None;
            btnDetenerServicio.BackColor = SystemColors.Control;
            btnDetenerServicio.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnDetenerServicio.ForeColor = SystemColors.ControlText;
            btnDetenerServicio.Location = new Point(280, 78);
            btnDetenerServicio.Margin = new Padding(3, 4, 3, 4);
            btnDetenerServicio.Name = "btnDetenerServicio";
            btnDetenerServicio.Size = new Size(79, 31);
            btnDetenerServicio.TabIndex = 12;
            btnDetenerServicio.Text = "Detener";
            btnDetenerServicio.UseVisualStyleBackColor = false;
            btnDetenerServicio.Click += new EventHandler(btnDetenerServicio_Click);
            // 
            // btnIniciarServicio
            // 
            btnIniciarServicio.Anchor = AnchorStyles.None;
            btnIniciarServicio.BackColor = SystemColors.Control;
            btnIniciarServicio.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnIniciarServicio.ForeColor = SystemColors.ControlText;
            btnIniciarServicio.Location = new Point(189, 78);
            btnIniciarServicio.Margin = new Padding(3, 4, 3, 4);
            btnIniciarServicio.Name = "btnIniciarServicio";
            btnIniciarServicio.Size = new Size(77, 31);
            btnIniciarServicio.TabIndex = 13;
            btnIniciarServicio.Text = "Iniciar";
            btnIniciarServicio.UseVisualStyleBackColor = false;
            btnIniciarServicio.Click += new EventHandler(btnIniciarServicio_Click);
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Left;
            label3.AutoSize = true;
            label3.Location = new Point(3, 21);
            label3.Name = "label3";
            label3.Size = new Size(55, 20);
            label3.TabIndex = 14;
            label3.Text = "Estatus";
            // 
            // lblEstatusServicio
            // 
            lblEstatusServicio.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblEstatusServicio.AutoSize = true;
            tableLayoutPanel2.SetColumnSpan(lblEstatusServicio, 2);
            lblEstatusServicio.Location = new Point(94, 21);
            lblEstatusServicio.Name = "lblEstatusServicio";
            lblEstatusServicio.Size = new Size(176, 20);
            lblEstatusServicio.TabIndex = 15;
            lblEstatusServicio.Text = "label4";
            lblEstatusServicio.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnDesinstalarServicio
            // 
            btnDesinstalarServicio.Anchor = AnchorStyles.None;
            btnDesinstalarServicio.BackColor = SystemColors.Control;
            btnDesinstalarServicio.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnDesinstalarServicio.ForeColor = SystemColors.ControlText;
            btnDesinstalarServicio.Location = new Point(95, 78);
            btnDesinstalarServicio.Margin = new Padding(3, 4, 3, 4);
            btnDesinstalarServicio.Name = "btnDesinstalarServicio";
            btnDesinstalarServicio.Size = new Size(82, 31);
            btnDesinstalarServicio.TabIndex = 16;
            btnDesinstalarServicio.Text = "Desinstalar";
            btnDesinstalarServicio.UseVisualStyleBackColor = false;
            btnDesinstalarServicio.Click += new EventHandler(btnDesinstalarServicio_Click);
            // 
            // btnInstalarServicio
            // 
            btnInstalarServicio.Anchor = AnchorStyles.None;
            btnInstalarServicio.BackColor = SystemColors.Control;
            btnInstalarServicio.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnInstalarServicio.ForeColor = SystemColors.ControlText;
            btnInstalarServicio.Location = new Point(7, 78);
            btnInstalarServicio.Margin = new Padding(3, 4, 3, 4);
            btnInstalarServicio.Name = "btnInstalarServicio";
            btnInstalarServicio.Size = new Size(77, 31);
            btnInstalarServicio.TabIndex = 17;
            btnInstalarServicio.Text = "Instalar";
            btnInstalarServicio.UseVisualStyleBackColor = false;
            btnInstalarServicio.Click += new EventHandler(bntInstalarServicio_Click);
            // 
            // gbServicio
            // 
            gbServicio.BackColor = SystemColors.Control;
            tableLayoutPanel1.SetColumnSpan(gbServicio, 4);
            gbServicio.Controls.Add(tableLayoutPanel2);
            gbServicio.Dock = DockStyle.Fill;
            gbServicio.ForeColor = SystemColors.ControlText;
            gbServicio.Location = new Point(3, 92);
            gbServicio.Margin = new Padding(3, 4, 3, 4);
            gbServicio.Name = "gbServicio";
            gbServicio.Padding = new Padding(3, 4, 3, 4);
            gbServicio.Size = new Size(372, 153);
            gbServicio.TabIndex = 14;
            gbServicio.TabStop = false;
            gbServicio.Text = "Servicio";
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 4;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.Controls.Add(btnActualizarEstatusServicio, 3, 0);
            tableLayoutPanel2.Controls.Add(btnInstalarServicio, 0, 1);
            tableLayoutPanel2.Controls.Add(lblEstatusServicio, 1, 0);
            tableLayoutPanel2.Controls.Add(btnDetenerServicio, 3, 1);
            tableLayoutPanel2.Controls.Add(label3, 0, 0);
            tableLayoutPanel2.Controls.Add(btnIniciarServicio, 2, 1);
            tableLayoutPanel2.Controls.Add(btnDesinstalarServicio, 1, 1);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(3, 24);
            tableLayoutPanel2.Margin = new Padding(3, 4, 3, 4);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 2;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            tableLayoutPanel2.Size = new Size(366, 125);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // btnActualizarEstatusServicio
            // 
            btnActualizarEstatusServicio.Anchor = AnchorStyles.None;
            btnActualizarEstatusServicio.BackColor = SystemColors.Control;
            btnActualizarEstatusServicio.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnActualizarEstatusServicio.ForeColor = SystemColors.ControlText;
            btnActualizarEstatusServicio.Location = new Point(281, 15);
            btnActualizarEstatusServicio.Margin = new Padding(3, 4, 3, 4);
            btnActualizarEstatusServicio.Name = "btnActualizarEstatusServicio";
            btnActualizarEstatusServicio.Size = new Size(77, 31);
            btnActualizarEstatusServicio.TabIndex = 18;
            btnActualizarEstatusServicio.Text = "Actualizar";
            btnActualizarEstatusServicio.UseVisualStyleBackColor = false;
            btnActualizarEstatusServicio.Click += new EventHandler(btnActualizarEstatusServicio_Click);
            // 
            // printersList
            // 
            printersList.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(printersList, 3);
            printersList.FormattingEnabled = true;
            printersList.Location = new Point(97, 52);
            printersList.Margin = new Padding(3, 4, 3, 4);
            printersList.Name = "printersList";
            printersList.Size = new Size(278, 28);
            printersList.TabIndex = 1;
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new Point(3, 56);
            label2.Name = "label2";
            label2.Size = new Size(76, 20);
            label2.TabIndex = 4;
            label2.Text = "Impresora";
            // 
            // btnIniciarServidorweb
            // 
            btnIniciarServidorweb.Anchor = AnchorStyles.None;
            btnIniciarServidorweb.BackColor = SystemColors.Control;
            btnIniciarServidorweb.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnIniciarServidorweb.ForeColor = SystemColors.ControlText;
            btnIniciarServidorweb.Location = new Point(202, 6);
            btnIniciarServidorweb.Margin = new Padding(3, 4, 3, 4);
            btnIniciarServidorweb.Name = "btnIniciarServidorweb";
            btnIniciarServidorweb.Size = new Size(66, 31);
            btnIniciarServidorweb.TabIndex = 9;
            btnIniciarServidorweb.Text = "Iniciar";
            btnIniciarServidorweb.UseVisualStyleBackColor = false;
            btnIniciarServidorweb.Click += new EventHandler(btnIniciarServidorweb_Click);
            // 
            // nudPuerto
            // 
            nudPuerto.Anchor = AnchorStyles.None;
            nudPuerto.Location = new Point(101, 8);
            nudPuerto.Margin = new Padding(3, 4, 3, 4);
            nudPuerto.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            nudPuerto.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudPuerto.Name = "nudPuerto";
            nudPuerto.Size = new Size(80, 27);
            nudPuerto.TabIndex = 3;
            nudPuerto.TextAlign = HorizontalAlignment.Center;
            nudPuerto.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnDetenerServidorweb
            // 
            btnDetenerServidorweb.Anchor = AnchorStyles.None;
            btnDetenerServidorweb.BackColor = SystemColors.Control;
            btnDetenerServidorweb.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnDetenerServidorweb.ForeColor = SystemColors.ControlText;
            btnDetenerServidorweb.Location = new Point(297, 6);
            btnDetenerServidorweb.Margin = new Padding(3, 4, 3, 4);
            btnDetenerServidorweb.Name = "btnDetenerServidorweb";
            btnDetenerServidorweb.Size = new Size(66, 31);
            btnDetenerServidorweb.TabIndex = 10;
            btnDetenerServidorweb.Text = "Detener";
            btnDetenerServidorweb.UseVisualStyleBackColor = false;
            btnDetenerServidorweb.Click += new EventHandler(btnDetenerServidorweb_Click);
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new Point(3, 12);
            label1.Name = "label1";
            label1.Size = new Size(52, 20);
            label1.TabIndex = 2;
            label1.Text = "Puerto";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(nudPuerto, 1, 0);
            tableLayoutPanel1.Controls.Add(gbServicio, 0, 2);
            tableLayoutPanel1.Controls.Add(label2, 0, 1);
            tableLayoutPanel1.Controls.Add(btnIniciarServidorweb, 2, 0);
            tableLayoutPanel1.Controls.Add(btnDetenerServidorweb, 3, 0);
            tableLayoutPanel1.Controls.Add(printersList, 1, 1);
            tableLayoutPanel1.Controls.Add(btnGuardar, 3, 3);
            tableLayoutPanel1.Controls.Add(btnPruebaImpresion, 1, 3);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 30);
            tableLayoutPanel1.Margin = new Padding(3, 4, 3, 4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 55F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
            tableLayoutPanel1.Size = new Size(378, 294);
            tableLayoutPanel1.TabIndex = 15;
            // 
            // FrmConfigurador
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(378, 324);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(menuStrip1);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            Margin = new Padding(3, 4, 3, 4);
            MinimumSize = new Size(394, 360);
            Name = "FrmConfigurador";
            Text = "Configurador Servicio Impresión";
            FormClosing += new FormClosingEventHandler(FrmConfigurador_FormClosing);
            Load += new EventHandler(Form1_Load);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            gbServicio.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ((ISupportInitialize)nudPuerto).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

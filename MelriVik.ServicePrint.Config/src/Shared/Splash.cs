using MelriVik.ServicePrint.Config;
using System.Drawing;
using System.Windows.Forms;

namespace MelriVik.ServicePrint.Shared
{
    /// <summary>
    /// Splash window of the start: the program's name, shown by Program.Main before the window is
    /// created. The window's Load closes it once everything has loaded.
    /// </summary>
    public class Splash : Form
    {
        private static Splash Actual;

        private Splash()
        {
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = AcercaDe.Descripcion
            });
            ClientSize = new Size(300, 140);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }

        public static void ShowForm()
        {
            Actual = new Splash();
            Actual.Show();
            Application.DoEvents();
        }

        public static void CloseForm()
        {
            Actual?.Close();
            Actual = null;
        }
    }
}

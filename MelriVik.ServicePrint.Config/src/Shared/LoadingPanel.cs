using System.Drawing;
using System.Windows.Forms;

namespace MelriVik.ServicePrint.Shared
{
    /// <summary>
    /// Busy overlay: covers the form's client area while an action runs.
    /// </summary>
    public class LoadingPanel
    {
        private readonly Form Formulario;
        private readonly Label Panel;

        public LoadingPanel(Form formulario)
        {
            Formulario = formulario;
            Panel = new Label
            {
                Text = "Procesando...",
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = SystemColors.Control,
                Visible = false
            };
            formulario.Controls.Add(Panel);
        }

        public void Mostrar()
        {
            Panel.Bounds = Formulario.ClientRectangle;
            Panel.Visible = true;
            Panel.BringToFront();
            Formulario.UseWaitCursor = true;
            // The actions run on the UI thread, so the overlay is painted now, before they start.
            Panel.Refresh();
        }

        public void Ocultar()
        {
            Panel.Visible = false;
            Formulario.UseWaitCursor = false;
        }
    }
}

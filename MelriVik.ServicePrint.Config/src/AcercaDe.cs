/*
 * Builds in code a fixed-size dialog with the description centred above an Aceptar button that
 * closes it with OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MelriVik.ServicePrint.Config
{
    /// <summary>
    /// About box opened from the Opciones menu: the program's name.
    /// </summary>
    public class AcercaDe : Form
    {
        /// <summary>
        /// Public because the splash window shows this same text.
        /// </summary>
        public const string Descripcion = "Configurador Servicio Impresión\r\nMelriVik";

        public AcercaDe()
        {
            var lblDescripcion = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = Descripcion
            };
            var btnAceptar = new Button
            {
                Dock = DockStyle.Bottom,
                Text = "Aceptar",
                DialogResult = DialogResult.OK
            };

            // The Fill label is added before the Bottom button, so docking places the button first
            // and the label takes only the space left above it.
            Controls.Add(lblDescripcion);
            Controls.Add(btnAceptar);
            AcceptButton = btnAceptar;
            ClientSize = new Size(300, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Acerca De";
        }
    }
}

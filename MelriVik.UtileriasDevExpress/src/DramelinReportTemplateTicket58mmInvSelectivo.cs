/*
 * Binds a roll-paper ticket layout to inventory count data. The parameterless constructor only
 * builds the layout. The constructor that takes a token, session and requested report runs the
 * base constructor, builds the layout, then binds the header labels to company, warehouse and
 * document fields. Rows print through the Selectivos sub-report, which reads the DetalleSelectivo
 * member. Report parameters switch columns on and off, and a document flag switches the totals
 * panel.
 */
using DevExpress.XtraReports.UI;
using MelriVik.UtileriasDevExpress.Entidades;
using IxdeRex.Entidades;

namespace MelriVik.UtileriasDevExpress
{
    public partial class DramelinReportTemplateTicket58mmInvSelectivo : DramelinXtraReport
    {
        public DramelinReportTemplateTicket58mmInvSelectivo()
        {
            InitializeComponent();
        }
        public DramelinReportTemplateTicket58mmInvSelectivo(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
            : base(Token, Sesion, ReporteSolicitado)
        {
            // Must run before the bindings below, because it creates the labels and bands they
            // use.
            InitializeComponent();
            // If the token or the session is null, no bindings are added and the labels keep their
            // design-time placeholder texts.
            if ((Token != null) && (Sesion != null))
            {
                lblRazonSocial.DataBindings.Add("Text", null, "Empresa.RazonSocial");
                lblEmpresa.DataBindings.Add("Text", null, "Empresa.Nombre");
                lblRFC.DataBindings.Add("Text", null, "Empresa.Rfc");
                lblAlmacen.DataBindings.Add("Text", null, "Almacen.Almacen");
                // Joins the two fields with a space, so "INV" and "Selectivo" print as "INV
                // Selectivo".
                lblSerieFolio.ExpressionBindings.Add(new ExpressionBinding("Text", "[Documento.Nombre] + ' ' + [Documento.Descripcion] "));
                // Uses a day/month/year date with a 24-hour time that includes seconds.
                lblFechaHora.DataBindings.Add("Text", null, "Documento.FechaHoraAlta", "{0:dd/MM/yyyy HH:mm:ss}");
                // Hidden so that rows print only through the Selectivos band, not a second time in
                // the main detail band.
                Detalle.Visible = false;
                // Reuses whatever DataSource holds after the base constructor, so the sub-report
                // reads the same object as the header.
                Selectivos.DataSource = DataSource;
                Selectivos.DataMember = "DetalleSelectivo";
                // The "?" prefix reads a report parameter, and the caption and the value are shown
                // or hidden together.
                lblCantidadTeorica.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "?ColTeoricoEnSelectivos"));
                lblTTeorico.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "?ColTeoricoEnSelectivos"));
                // All four difference labels, quantity and amount with their captions, follow one
                // parameter.
                lblTCDiferencias.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "?ColDiferenciasEnSelectivos"));
                lblCantidadDiferencia.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "?ColDiferenciasEnSelectivos"));
                lblTimporteDiferencias.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "?ColDiferenciasEnSelectivos"));
                lblImporteDiferencia.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "?ColDiferenciasEnSelectivos"));
                lblProducto.DataBindings.Add("Text", null, "DetalleSelectivo.Producto");
                lblCantidadFisica.DataBindings.Add("Text", null, "DetalleSelectivo.CantidadInventarioFisico");
                // Hides the whole totals panel, captions included, when the document flag is
                // false.
                pnlSelectivosTotales.ExpressionBindings.Add(new ExpressionBinding("Visible", "[Documento.TotalesEnSelectivos]"));
                lblCantidadTeorica.DataBindings.Add("Text", null, "DetalleSelectivo.CantidadInventarioTeorico");
                lblCantidadDiferencia.DataBindings.Add("Text", null, "DetalleSelectivo.CantidadDiferencia");
                lblImporteDiferencia.DataBindings.Add("Text", null, "DetalleSelectivo.ImporteDiferencia");
                lblTotalFaltante.DataBindings.Add("Text", null, "Documento.CantidadFaltante");
                lblTotalImpFaltante.DataBindings.Add("Text", null, "Documento.ImporteFaltante");
                lblTotalSobrante.DataBindings.Add("Text", null, "Documento.CantidadSobrante");
                lblTotalImporteSobrante.DataBindings.Add("Text", null, "Documento.ImporteSobrante");
                lblTotalDiferencia.DataBindings.Add("Text", null, "Documento.CantidadDiferencia");
                lblTotalImporteDiferencia.DataBindings.Add("Text", null, "Documento.ImporteDiferencia");
                lblObservaciones.DataBindings.Add("Text", null, "Documento.Observaciones");
                // Replaces the display name set by the layout code.
                DisplayName = "Plantilla Ticket 58mm selectivo";
            }
        }
    }
}

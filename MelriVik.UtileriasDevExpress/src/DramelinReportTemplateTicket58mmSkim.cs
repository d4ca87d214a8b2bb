/*
 * Defines a receipt-style report template for 58 mm roll paper, derived from DramelinXtraReport.
 * Its header prints company, register, document, date, seller and cashier, and its page footer
 * prints the document total. The designer method lays out every band and label in tenths of a
 * millimetre on a page 500 units (50 mm) wide. The constructor that takes a token, session and
 * request builds that layout first. Then, only when both token and session are present, it binds
 * the labels to nested data members such as Empresa.Nombre and Documento.Importe, so the data
 * source must expose those paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using DevExpress.XtraReports.UI;
using MelriVik.UtileriasDevExpress.Entidades;
using IxdeRex.Entidades;

namespace MelriVik.UtileriasDevExpress
{
    public class DramelinReportTemplateTicket58mmSkim : DramelinXtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand MargenSuperior;
        private DevExpress.XtraReports.UI.BottomMarginBand MargenInferior;
        private DevExpress.XtraReports.UI.DetailBand Detalle;
        private DevExpress.XtraReports.UI.ReportHeaderBand EncabezadoReporte;
        private DevExpress.XtraReports.UI.XRLabel lblRazonSocial;
        private DevExpress.XtraReports.UI.XRLabel lblTCajero;
        private DevExpress.XtraReports.UI.XRLabel lblCajero;
        private DevExpress.XtraReports.UI.XRLabel lblTVendedor;
        private DevExpress.XtraReports.UI.XRLabel lblVendedor;
        private DevExpress.XtraReports.UI.XRLabel lblFechaHora;
        private DevExpress.XtraReports.UI.XRLabel lblTDocto;
        private DevExpress.XtraReports.UI.XRLabel lblSerieFolio;
        private DevExpress.XtraReports.UI.XRLabel lblTCaja;
        private DevExpress.XtraReports.UI.XRLabel lblCaja;
        private DevExpress.XtraReports.UI.XRLabel lblTRFC;
        private DevExpress.XtraReports.UI.XRLabel lblRFC;
        private DevExpress.XtraReports.UI.XRLabel lblEmpresa;
        private DevExpress.XtraReports.UI.XRLabel lblTEmpresa;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox1;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLabel lblTotal;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLine xrLine4;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the layout only, so the labels keep their placeholder texts.
        /// </summary>
        public DramelinReportTemplateTicket58mmSkim()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When token or session is null, no bindings are added and the report keeps the static
        /// layout and the designer's display name.
        /// </summary>
        public DramelinReportTemplateTicket58mmSkim(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado) : base(Token, Sesion, ReporteSolicitado)
        {
            // Must run before the bindings below, because the labels are created here and would
            // still be null otherwise.
            InitializeComponent();

            // CREAMOS EL BINDING ENTRE EL REPORTE Y LA CLASE QUE CONTIENE LAS PROPIEDADES PARA SU LLENADO
            if (Token != null && Sesion != null)
            {
                lblRazonSocial.DataBindings.Add("Text", null, "Empresa.RazonSocial");
                lblEmpresa.DataBindings.Add("Text", null, "Empresa.Nombre");
                lblRFC.DataBindings.Add("Text", null, "Empresa.Rfc");
                lblCaja.DataBindings.Add("Text", null, "Caja.Nombre");
                // Uses an expression binding instead of a data binding, so the label shows
                // Documento.Skim and Documento.Concepto joined into one string.
                lblSerieFolio.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Documento.Skim] + [Documento.Concepto] "));
                lblFechaHora.DataBindings.Add("Text", null, "Documento.FechaHora", "{0:dd/MM/yyyy HH:mm:ss}");
                lblVendedor.DataBindings.Add("Text", null, "Vendedor.Alias");
                lblCajero.DataBindings.Add("Text", null, "Cajero.Alias");
                // Formats as currency with two decimals in the current culture, e.g. 1234.5 prints
                // as $1,234.50 under en-US.
                lblTotal.DataBindings.Add("Text", null, "Documento.Importe", "{0:C2}");

                // With the detail band hidden, only the header and footer print, so the ticket
                // shows one summary and no rows.
                Detalle.Visible = false;
                // Replaces the display name set in the designer method.
                this.DisplayName = "Plantilla Ticket 58mm skim";
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary> 
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose, while base disposal runs in
            // both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DramelinReportTemplateTicket58mmSkim));
            this.MargenSuperior = new DevExpress.XtraReports.UI.TopMarginBand();
            this.MargenInferior = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.Detalle = new DevExpress.XtraReports.UI.DetailBand();
            this.lblTotal = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            this.EncabezadoReporte = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.xrPictureBox1 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lblTCajero = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCajero = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTVendedor = new DevExpress.XtraReports.UI.XRLabel();
            this.lblVendedor = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFechaHora = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTDocto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSerieFolio = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTCaja = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCaja = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTRFC = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRFC = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEmpresa = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTEmpresa = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRazonSocial = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine4 = new DevExpress.XtraReports.UI.XRLine();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // MargenSuperior
            // 
            this.MargenSuperior.Dpi = 254F;
            this.MargenSuperior.HeightF = 0F;
            this.MargenSuperior.Name = "MargenSuperior";
            // 
            // MargenInferior
            // 
            this.MargenInferior.Dpi = 254F;
            this.MargenInferior.HeightF = 0F;
            this.MargenInferior.Name = "MargenInferior";
            // 
            // Detalle
            // 
            this.Detalle.Dpi = 254F;
            this.Detalle.HeightF = 0.4724894F;
            this.Detalle.HierarchyPrintOptions.Indent = 50.8F;
            this.Detalle.Name = "Detalle";
            // 
            // lblTotal
            // 
            this.lblTotal.Dpi = 254F;
            this.lblTotal.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTotal.LocationFloat = new DevExpress.Utils.PointFloat(257.6572F, 48.30479F);
            this.lblTotal.Multiline = true;
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotal.SizeF = new System.Drawing.SizeF(198.35F, 26.52F);
            this.lblTotal.StylePriority.UseFont = false;
            this.lblTotal.StylePriority.UseTextAlignment = false;
            this.lblTotal.Text = "Total";
            this.lblTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel7
            // 
            this.xrLabel7.Dpi = 254F;
            this.xrLabel7.Font = new System.Drawing.Font("Arial", 7F);
            this.xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(75.59741F, 48.30479F);
            this.xrLabel7.Multiline = true;
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel7.SizeF = new System.Drawing.SizeF(168.7311F, 26.52295F);
            this.xrLabel7.StylePriority.UseFont = false;
            this.xrLabel7.StylePriority.UseTextAlignment = false;
            this.xrLabel7.Text = "TOTAL";
            this.xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // EncabezadoReporte
            // 
            this.EncabezadoReporte.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLine1,
            this.xrPictureBox1,
            this.lblTCajero,
            this.lblCajero,
            this.lblTVendedor,
            this.lblVendedor,
            this.lblFechaHora,
            this.lblTDocto,
            this.lblSerieFolio,
            this.lblTCaja,
            this.lblCaja,
            this.lblTRFC,
            this.lblRFC,
            this.lblEmpresa,
            this.lblTEmpresa,
            this.lblRazonSocial});
            this.EncabezadoReporte.Dpi = 254F;
            this.EncabezadoReporte.HeightF = 533.3401F;
            this.EncabezadoReporte.Name = "EncabezadoReporte";
            // 
            // xrLine1
            // 
            this.xrLine1.Dpi = 254F;
            this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 522.3159F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new System.Drawing.SizeF(456.0106F, 11.02417F);
            // 
            // xrPictureBox1
            // 
            this.xrPictureBox1.Dpi = 254F;
            this.xrPictureBox1.ImageSource = new DevExpress.XtraPrinting.Drawing.ImageSource("img", resources.GetString("xrPictureBox1.ImageSource"));
            this.xrPictureBox1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 12.28422F);
            this.xrPictureBox1.Name = "xrPictureBox1";
            this.xrPictureBox1.SizeF = new System.Drawing.SizeF(439.9998F, 105.9594F);
            this.xrPictureBox1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // lblTCajero
            // 
            this.lblTCajero.Dpi = 254F;
            this.lblTCajero.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTCajero.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 479.5721F);
            this.lblTCajero.Multiline = true;
            this.lblTCajero.Name = "lblTCajero";
            this.lblTCajero.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTCajero.SizeF = new System.Drawing.SizeF(167.7917F, 26.52298F);
            this.lblTCajero.StylePriority.UseFont = false;
            this.lblTCajero.Text = "CAJERO:";
            // 
            // lblCajero
            // 
            this.lblCajero.Dpi = 254F;
            this.lblCajero.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCajero.LocationFloat = new DevExpress.Utils.PointFloat(181.505F, 479.5721F);
            this.lblCajero.Multiline = true;
            this.lblCajero.Name = "lblCajero";
            this.lblCajero.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCajero.SizeF = new System.Drawing.SizeF(274.5065F, 26.52307F);
            this.lblCajero.StylePriority.UseFont = false;
            this.lblCajero.Text = "Cajero";
            // 
            // lblTVendedor
            // 
            this.lblTVendedor.Dpi = 254F;
            this.lblTVendedor.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTVendedor.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 428.2223F);
            this.lblTVendedor.Multiline = true;
            this.lblTVendedor.Name = "lblTVendedor";
            this.lblTVendedor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTVendedor.SizeF = new System.Drawing.SizeF(167.7917F, 26.52292F);
            this.lblTVendedor.StylePriority.UseFont = false;
            this.lblTVendedor.Text = "VENDEDOR:";
            // 
            // lblVendedor
            // 
            this.lblVendedor.Dpi = 254F;
            this.lblVendedor.Font = new System.Drawing.Font("Arial", 7F);
            this.lblVendedor.LocationFloat = new DevExpress.Utils.PointFloat(181.505F, 428.2225F);
            this.lblVendedor.Multiline = true;
            this.lblVendedor.Name = "lblVendedor";
            this.lblVendedor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblVendedor.SizeF = new System.Drawing.SizeF(274.5065F, 26.52298F);
            this.lblVendedor.StylePriority.UseFont = false;
            this.lblVendedor.Text = "Vendedor";
            // 
            // lblFechaHora
            // 
            this.lblFechaHora.Dpi = 254F;
            this.lblFechaHora.Font = new System.Drawing.Font("Arial", 7F);
            this.lblFechaHora.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 379.6507F);
            this.lblFechaHora.Multiline = true;
            this.lblFechaHora.Name = "lblFechaHora";
            this.lblFechaHora.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFechaHora.SizeF = new System.Drawing.SizeF(456.0106F, 26.52301F);
            this.lblFechaHora.StylePriority.UseFont = false;
            this.lblFechaHora.Text = "FECHAHORA";
            // 
            // lblTDocto
            // 
            this.lblTDocto.Dpi = 254F;
            this.lblTDocto.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTDocto.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 329.6094F);
            this.lblTDocto.Multiline = true;
            this.lblTDocto.Name = "lblTDocto";
            this.lblTDocto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTDocto.SizeF = new System.Drawing.SizeF(167.7917F, 26.52295F);
            this.lblTDocto.StylePriority.UseFont = false;
            this.lblTDocto.Text = "DOCTO:";
            // 
            // lblSerieFolio
            // 
            this.lblSerieFolio.Dpi = 254F;
            this.lblSerieFolio.Font = new System.Drawing.Font("Arial", 7F);
            this.lblSerieFolio.LocationFloat = new DevExpress.Utils.PointFloat(181.5051F, 329.6094F);
            this.lblSerieFolio.Multiline = true;
            this.lblSerieFolio.Name = "lblSerieFolio";
            this.lblSerieFolio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSerieFolio.SizeF = new System.Drawing.SizeF(274.5021F, 26.52295F);
            this.lblSerieFolio.StylePriority.UseFont = false;
            this.lblSerieFolio.Text = "Serie/Folio";
            // 
            // lblTCaja
            // 
            this.lblTCaja.Dpi = 254F;
            this.lblTCaja.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTCaja.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 279.5677F);
            this.lblTCaja.Multiline = true;
            this.lblTCaja.Name = "lblTCaja";
            this.lblTCaja.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTCaja.SizeF = new System.Drawing.SizeF(167.7917F, 26.52304F);
            this.lblTCaja.StylePriority.UseFont = false;
            this.lblTCaja.Text = "CAJA:";
            // 
            // lblCaja
            // 
            this.lblCaja.Dpi = 254F;
            this.lblCaja.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCaja.LocationFloat = new DevExpress.Utils.PointFloat(181.505F, 279.5677F);
            this.lblCaja.Multiline = true;
            this.lblCaja.Name = "lblCaja";
            this.lblCaja.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCaja.SizeF = new System.Drawing.SizeF(274.5065F, 26.52298F);
            this.lblCaja.StylePriority.UseFont = false;
            this.lblCaja.Text = "Caja";
            // 
            // lblTRFC
            // 
            this.lblTRFC.Dpi = 254F;
            this.lblTRFC.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTRFC.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 229.5263F);
            this.lblTRFC.Multiline = true;
            this.lblTRFC.Name = "lblTRFC";
            this.lblTRFC.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTRFC.SizeF = new System.Drawing.SizeF(167.7917F, 26.52298F);
            this.lblTRFC.StylePriority.UseFont = false;
            this.lblTRFC.Text = "RFC:";
            // 
            // lblRFC
            // 
            this.lblRFC.Dpi = 254F;
            this.lblRFC.Font = new System.Drawing.Font("Arial", 7F);
            this.lblRFC.LocationFloat = new DevExpress.Utils.PointFloat(181.505F, 229.5263F);
            this.lblRFC.Multiline = true;
            this.lblRFC.Name = "lblRFC";
            this.lblRFC.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRFC.SizeF = new System.Drawing.SizeF(274.5065F, 26.5228F);
            this.lblRFC.StylePriority.UseFont = false;
            this.lblRFC.Text = "RFC";
            // 
            // lblEmpresa
            // 
            this.lblEmpresa.Dpi = 254F;
            this.lblEmpresa.Font = new System.Drawing.Font("Arial", 7F);
            this.lblEmpresa.LocationFloat = new DevExpress.Utils.PointFloat(181.505F, 179.4848F);
            this.lblEmpresa.Multiline = true;
            this.lblEmpresa.Name = "lblEmpresa";
            this.lblEmpresa.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblEmpresa.SizeF = new System.Drawing.SizeF(274.5065F, 26.52299F);
            this.lblEmpresa.StylePriority.UseFont = false;
            this.lblEmpresa.Text = "Empresa";
            // 
            // lblTEmpresa
            // 
            this.lblTEmpresa.Dpi = 254F;
            this.lblTEmpresa.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTEmpresa.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 179.4848F);
            this.lblTEmpresa.Multiline = true;
            this.lblTEmpresa.Name = "lblTEmpresa";
            this.lblTEmpresa.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTEmpresa.SizeF = new System.Drawing.SizeF(167.7917F, 26.52301F);
            this.lblTEmpresa.StylePriority.UseFont = false;
            this.lblTEmpresa.Text = "EMPRESA:";
            // 
            // lblRazonSocial
            // 
            this.lblRazonSocial.Dpi = 254F;
            this.lblRazonSocial.Font = new System.Drawing.Font("Arial", 7F);
            this.lblRazonSocial.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 129.0309F);
            this.lblRazonSocial.Multiline = true;
            this.lblRazonSocial.Name = "lblRazonSocial";
            this.lblRazonSocial.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRazonSocial.SizeF = new System.Drawing.SizeF(456.0106F, 26.52301F);
            this.lblRazonSocial.StylePriority.UseFont = false;
            this.lblRazonSocial.Text = "RAZON SOCIAL";
            // 
            // xrLine4
            // 
            this.xrLine4.Dpi = 254F;
            this.xrLine4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 8.002525F);
            this.xrLine4.Name = "xrLine4";
            this.xrLine4.SizeF = new System.Drawing.SizeF(456.0107F, 11.02417F);
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblTotal,
            this.xrLabel7,
            this.xrLine4});
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 254F;
            this.PageFooter.Name = "PageFooter";
            // 
            // DramelinReportTemplateTicket58mmSkim
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.MargenSuperior,
            this.MargenInferior,
            this.Detalle,
            this.EncabezadoReporte,
            this.PageFooter});
            this.DisplayName = "Plantilla Para Ticket 58mm";
            this.Dpi = 254F;
            this.Font = new System.Drawing.Font("Arial", 7F);
            this.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
            this.PageHeight = 2794;
            this.PageWidth = 500;
            this.PaperKind = System.Drawing.Printing.PaperKind.Custom;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.RollPaper = true;
            this.SnapGridSize = 25F;
            this.Version = "22.1";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

    }
}

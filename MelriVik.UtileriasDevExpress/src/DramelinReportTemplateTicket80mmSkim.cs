/*
 * Lays out a DevExpress report for an 80 mm roll-paper ticket that prints only header data and the
 * document total. Both constructors build the bands through InitializeComponent. The parameterized
 * one then binds the header labels to the Empresa, Caja, Documento, Vendedor and Cajero fields,
 * binds the total in the page footer, and hides the detail band, but only when both token and
 * session are present.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using MelriVik.UtileriasDevExpress.Entidades;
using DevExpress.XtraPrinting.BarCode;
using IxdeRex.Entidades;

/// <summary>
/// Formato Reporte De Ventas
/// </summary>
namespace MelriVik.UtileriasDevExpress {
    public class DramelinReportTemplateTicket80mmSkim : DramelinXtraReport {
        private TopMarginBand MargenSuperior;
        private BottomMarginBand MargenInferior;
        private DetailBand Detalle;
        private ReportHeaderBand EncabezadoReporte;
        private XRLabel lblRazonSocial;
        private XRLabel lblTCajero;
        private XRLabel lblCajero;
        private XRLabel lblTVendedor;
        private XRLabel lblVendedor;
        private XRLabel lblFechaHora;
        private XRLabel lblTDocto;
        private XRLabel lblSerieFolio;
        private XRLabel lblTCaja;
        private XRLabel lblCaja;
        private XRLabel lblTRFC;
        private XRLabel lblRFC;
        private XRLabel lblEmpresa;
        private XRLabel lblTEmpresa;
        private XRPictureBox xrPictureBox1;
        private XRLine xrLine1;
        private XRLabel lblTotal;
        private XRLabel xrLabel7;
        private XRLine xrLine4;
        private PageFooterBand PageFooter;


        private IContainer components = null;
       /// <summary>
       /// Constructor
       /// </summary>
       public DramelinReportTemplateTicket80mmSkim() {
            InitializeComponent();
       }
        /// <summary>
        /// Constructor con parametros
        /// </summary>
        public DramelinReportTemplateTicket80mmSkim(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
            : base(Token, Sesion, ReporteSolicitado) {
            InitializeComponent();
            // Without a token or session, no bindings are added, so the labels print their
            // design-time placeholder text and the detail band stays visible.
            if (Token != null && Sesion != null) {
                lblRazonSocial.DataBindings.Add("Text", null, "Empresa.RazonSocial");
                lblEmpresa.DataBindings.Add("Text", null, "Empresa.Nombre");
                lblRFC.DataBindings.Add("Text", null, "Empresa.Rfc");
                lblCaja.DataBindings.Add("Text", null, "Caja.Nombre");
                // Serie Folio
                lblSerieFolio.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Documento.Skim] + [Documento.Concepto] "));

                // The format string renders day/month/year with 24-hour time and seconds.
                lblFechaHora.DataBindings.Add("Text", null, "Documento.FechaHora", "{0:dd/MM/yyyy HH:mm:ss}");
                lblVendedor.DataBindings.Add("Text", null, "Vendedor.Alias");
                lblCajero.DataBindings.Add("Text", null, "Cajero.Alias");
                // The C2 format uses the current culture's currency symbol with two decimals.
                lblTotal.DataBindings.Add("Text", null, "Documento.Importe", "{0:C2}");
                Detalle.Visible = false; // Ocultamos el detalle para skimming
                // This overrides the display name assigned in InitializeComponent, so it must run
                // after that call.
                this.DisplayName = "Plantilla Ticket 80mm skim";
            }
        }
       /// <summary>
       /// Limpiar los recursos que se estén utilizando.
       /// </summary> 
       protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
       }

        /// <summary>
        /// Units are tenths of a millimetre at Dpi 254, so PageWidth 800 is 80 mm and the 727-unit
        /// controls span about 72.7 mm.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DramelinReportTemplateTicket80mmSkim));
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
            this.MargenInferior.HeightF = 1.046125F;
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
            this.lblTotal.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotal.LocationFloat = new DevExpress.Utils.PointFloat(220.281F, 37.72444F);
            this.lblTotal.Multiline = true;
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotal.SizeF = new System.Drawing.SizeF(507.1492F, 26.52F);
            this.lblTotal.StylePriority.UseFont = false;
            this.lblTotal.StylePriority.UseTextAlignment = false;
            this.lblTotal.Text = "Total";
            this.lblTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel7
            // 
            this.xrLabel7.Dpi = 254F;
            this.xrLabel7.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(0.001332283F, 37.72153F);
            this.xrLabel7.Multiline = true;
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel7.SizeF = new System.Drawing.SizeF(210.1824F, 26.52295F);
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
            this.EncabezadoReporte.HeightF = 449.2404F;
            this.EncabezadoReporte.Name = "EncabezadoReporte";
            // 
            // xrLine1
            // 
            this.xrLine1.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            this.xrLine1.Dpi = 254F;
            this.xrLine1.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 437.7437F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new System.Drawing.SizeF(727.4325F, 11.02423F);
            this.xrLine1.StylePriority.UseBorderDashStyle = false;
            // 
            // xrPictureBox1
            // 
            this.xrPictureBox1.Dpi = 254F;
            this.xrPictureBox1.ImageSource = new DevExpress.XtraPrinting.Drawing.ImageSource("img", resources.GetString("xrPictureBox1.ImageSource"));
            this.xrPictureBox1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 12.28422F);
            this.xrPictureBox1.Name = "xrPictureBox1";
            this.xrPictureBox1.SizeF = new System.Drawing.SizeF(727.4334F, 152.2711F);
            this.xrPictureBox1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // lblTCajero
            // 
            this.lblTCajero.Dpi = 254F;
            this.lblTCajero.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTCajero.LocationFloat = new DevExpress.Utils.PointFloat(0F, 400.1971F);
            this.lblTCajero.Multiline = true;
            this.lblTCajero.Name = "lblTCajero";
            this.lblTCajero.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTCajero.SizeF = new System.Drawing.SizeF(184.9118F, 26.52298F);
            this.lblTCajero.StylePriority.UseFont = false;
            this.lblTCajero.Text = "CAJERO:";
            // 
            // lblCajero
            // 
            this.lblCajero.Dpi = 254F;
            this.lblCajero.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCajero.LocationFloat = new DevExpress.Utils.PointFloat(220.281F, 400.1971F);
            this.lblCajero.Multiline = true;
            this.lblCajero.Name = "lblCajero";
            this.lblCajero.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCajero.SizeF = new System.Drawing.SizeF(507.1514F, 26.52307F);
            this.lblCajero.StylePriority.UseFont = false;
            this.lblCajero.Text = "Cajero";
            // 
            // lblTVendedor
            // 
            this.lblTVendedor.Dpi = 254F;
            this.lblTVendedor.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTVendedor.LocationFloat = new DevExpress.Utils.PointFloat(0F, 361.604F);
            this.lblTVendedor.Multiline = true;
            this.lblTVendedor.Name = "lblTVendedor";
            this.lblTVendedor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTVendedor.SizeF = new System.Drawing.SizeF(184.9118F, 26.52292F);
            this.lblTVendedor.StylePriority.UseFont = false;
            this.lblTVendedor.Text = "VENDEDOR:";
            // 
            // lblVendedor
            // 
            this.lblVendedor.Dpi = 254F;
            this.lblVendedor.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVendedor.LocationFloat = new DevExpress.Utils.PointFloat(220.281F, 361.6042F);
            this.lblVendedor.Multiline = true;
            this.lblVendedor.Name = "lblVendedor";
            this.lblVendedor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblVendedor.SizeF = new System.Drawing.SizeF(507.1514F, 26.52298F);
            this.lblVendedor.StylePriority.UseFont = false;
            this.lblVendedor.Text = "Vendedor";
            // 
            // lblFechaHora
            // 
            this.lblFechaHora.Dpi = 254F;
            this.lblFechaHora.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFechaHora.LocationFloat = new DevExpress.Utils.PointFloat(445.7571F, 324.7564F);
            this.lblFechaHora.Multiline = true;
            this.lblFechaHora.Name = "lblFechaHora";
            this.lblFechaHora.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFechaHora.SizeF = new System.Drawing.SizeF(281.6768F, 26.52301F);
            this.lblFechaHora.StylePriority.UseFont = false;
            this.lblFechaHora.Text = "FECHAHORA";
            // 
            // lblTDocto
            // 
            this.lblTDocto.Dpi = 254F;
            this.lblTDocto.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTDocto.LocationFloat = new DevExpress.Utils.PointFloat(0.001326515F, 324.7559F);
            this.lblTDocto.Multiline = true;
            this.lblTDocto.Name = "lblTDocto";
            this.lblTDocto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTDocto.SizeF = new System.Drawing.SizeF(184.9118F, 26.52298F);
            this.lblTDocto.StylePriority.UseFont = false;
            this.lblTDocto.Text = "DOCTO:";
            // 
            // lblSerieFolio
            // 
            this.lblSerieFolio.Dpi = 254F;
            this.lblSerieFolio.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSerieFolio.LocationFloat = new DevExpress.Utils.PointFloat(220.2823F, 324.756F);
            this.lblSerieFolio.Multiline = true;
            this.lblSerieFolio.Name = "lblSerieFolio";
            this.lblSerieFolio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSerieFolio.SizeF = new System.Drawing.SizeF(225.4748F, 26.52292F);
            this.lblSerieFolio.StylePriority.UseFont = false;
            this.lblSerieFolio.Text = "Serie/Folio";
            // 
            // lblTCaja
            // 
            this.lblTCaja.Dpi = 254F;
            this.lblTCaja.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTCaja.LocationFloat = new DevExpress.Utils.PointFloat(0.001326515F, 287.4708F);
            this.lblTCaja.Multiline = true;
            this.lblTCaja.Name = "lblTCaja";
            this.lblTCaja.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTCaja.SizeF = new System.Drawing.SizeF(184.9118F, 26.52307F);
            this.lblTCaja.StylePriority.UseFont = false;
            this.lblTCaja.Text = "CAJA:";
            // 
            // lblCaja
            // 
            this.lblCaja.Dpi = 254F;
            this.lblCaja.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaja.LocationFloat = new DevExpress.Utils.PointFloat(220.2823F, 287.4708F);
            this.lblCaja.Multiline = true;
            this.lblCaja.Name = "lblCaja";
            this.lblCaja.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCaja.SizeF = new System.Drawing.SizeF(507.1514F, 26.52298F);
            this.lblCaja.StylePriority.UseFont = false;
            this.lblCaja.Text = "Caja";
            // 
            // lblTRFC
            // 
            this.lblTRFC.Dpi = 254F;
            this.lblTRFC.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTRFC.LocationFloat = new DevExpress.Utils.PointFloat(0F, 250.6586F);
            this.lblTRFC.Multiline = true;
            this.lblTRFC.Name = "lblTRFC";
            this.lblTRFC.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTRFC.SizeF = new System.Drawing.SizeF(184.9118F, 26.52298F);
            this.lblTRFC.StylePriority.UseFont = false;
            this.lblTRFC.Text = "RFC:";
            // 
            // lblRFC
            // 
            this.lblRFC.Dpi = 254F;
            this.lblRFC.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRFC.LocationFloat = new DevExpress.Utils.PointFloat(220.281F, 250.6586F);
            this.lblRFC.Multiline = true;
            this.lblRFC.Name = "lblRFC";
            this.lblRFC.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRFC.SizeF = new System.Drawing.SizeF(507.1514F, 26.52283F);
            this.lblRFC.StylePriority.UseFont = false;
            this.lblRFC.Text = "RFC";
            // 
            // lblEmpresa
            // 
            this.lblEmpresa.Dpi = 254F;
            this.lblEmpresa.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEmpresa.LocationFloat = new DevExpress.Utils.PointFloat(220.281F, 211.9563F);
            this.lblEmpresa.Multiline = true;
            this.lblEmpresa.Name = "lblEmpresa";
            this.lblEmpresa.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblEmpresa.SizeF = new System.Drawing.SizeF(507.1514F, 26.52303F);
            this.lblEmpresa.StylePriority.UseFont = false;
            this.lblEmpresa.Text = "Empresa";
            // 
            // lblTEmpresa
            // 
            this.lblTEmpresa.Dpi = 254F;
            this.lblTEmpresa.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTEmpresa.LocationFloat = new DevExpress.Utils.PointFloat(0F, 211.9563F);
            this.lblTEmpresa.Multiline = true;
            this.lblTEmpresa.Name = "lblTEmpresa";
            this.lblTEmpresa.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTEmpresa.SizeF = new System.Drawing.SizeF(184.9118F, 26.52303F);
            this.lblTEmpresa.StylePriority.UseFont = false;
            this.lblTEmpresa.Text = "EMPRESA:";
            // 
            // lblRazonSocial
            // 
            this.lblRazonSocial.Dpi = 254F;
            this.lblRazonSocial.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRazonSocial.LocationFloat = new DevExpress.Utils.PointFloat(0.001321272F, 174.7316F);
            this.lblRazonSocial.Multiline = true;
            this.lblRazonSocial.Name = "lblRazonSocial";
            this.lblRazonSocial.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRazonSocial.SizeF = new System.Drawing.SizeF(727.4322F, 26.52301F);
            this.lblRazonSocial.StylePriority.UseFont = false;
            this.lblRazonSocial.Text = "RAZON SOCIAL";
            // 
            // xrLine4
            // 
            this.xrLine4.Dpi = 254F;
            this.xrLine4.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.xrLine4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 8.002505F);
            this.xrLine4.Name = "xrLine4";
            this.xrLine4.SizeF = new System.Drawing.SizeF(727.4302F, 11.02417F);
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblTotal,
            this.xrLabel7,
            this.xrLine4});
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 308.7626F;
            this.PageFooter.Name = "PageFooter";
            // 
            // DramelinReportTemplateTicket80mmSkim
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
            this.Margins = new System.Drawing.Printing.Margins(25, 0, 0, 1);
            this.PageHeight = 2794;
            this.PageWidth = 800;
            this.PaperKind = System.Drawing.Printing.PaperKind.Custom;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.RollPaper = true;
            this.SnapGridSize = 25F;
            this.Version = "22.1";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace MelriVik.UtileriasDevExpress
{
    /// <summary>
    /// Constructor de impresion de ticket de 80mm.
    /// </summary>
    public class DramelinReportTemplateTicket80mmInvTotal : Entidades.DramelinXtraReport
    {
        #region Constructores

        public DramelinReportTemplateTicket80mmInvTotal()
        {
            InitializeComponent();
        }

        public DramelinReportTemplateTicket80mmInvTotal(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
            : base(Token, Sesion, ReporteSolicitado)
        {
            InitializeComponent();
            
            if (Token != null && Sesion != null)
            {
                #region Encabezado
                lblAlmacen.DataBindings.Add("Text", null, "Almacen.Almacen");
                lblNombre.DataBindings.Add("Text", null, "Documento.Nombre");
                lblDescripcion.DataBindings.Add("Text", null, "Documento.Descripcion");
                lblFechaHora.DataBindings.Add("Text", null, "Documento.FechaHoraAlta", "{0:dd/MM/yyyy HH:mm:ss}");
                #endregion

                #region Detalles
                this.Detalle.Visible = false;                
                #endregion

                #region Totales
                this.Totales.DataSource = DataSource;
                this.Totales.DataMember = "DetalleTotal";

                lblProducto.DataBindings.Add("Text", null, "DetalleTotal.Producto");
                lblCantidadFisica.DataBindings.Add("Text", null, "DetalleTotal.CantidadInventarioFisico");
                lblCantidadSobrante.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "Iif([CantidadDiferencia] > 0, [CantidadDiferencia], 0)"));
                lblCantidadDiferencia.DataBindings.Add("Text", null, "DetalleTotal.CantidadDiferencia");
                lblCantidadFaltante.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "Iif([CantidadDiferencia] < 0, [CantidadDiferencia], 0)"));

                /*totales*/

                lblTotalFaltante.DataBindings.Add("Text", null, "Documento.CantidadFaltante");
                lblTotalImpFaltante.DataBindings.Add("Text", null, "Documento.ImporteFaltante");
                lblTotalSobrante.DataBindings.Add("Text", null, "Documento.CantidadSobrante");
                lblTotalImporteSobrante.DataBindings.Add("Text", null, "Documento.ImporteSobrante");
                lblTotalDiferencia.DataBindings.Add("Text", null, "Documento.CantidadDiferencia");
                lblTotalImporteDiferencia.DataBindings.Add("Text", null, "Documento.ImporteDiferencia");

                lblObservaciones.DataBindings.Add("Text", null, "Documento.Observaciones");
                #endregion

                DisplayName = "Plantilla Ticket 80mm totales";
            }
        }
        #endregion  

        #region “Disposables”

        // Overrides Dispose(Boolean) method. 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private DevExpress.XtraReports.UI.TopMarginBand MargenSuperior;
        private DevExpress.XtraReports.UI.BottomMarginBand MargenInferior;
        private DevExpress.XtraReports.UI.DetailBand Detalle;
        private DevExpress.XtraReports.UI.ReportHeaderBand EncabezadoReporte;
        private DevExpress.XtraReports.UI.XRLabel lblRazonSocial;
        private DevExpress.XtraReports.UI.XRLabel lblFechaHora;
        private DevExpress.XtraReports.UI.XRLabel lblTDescripcion;
        private DevExpress.XtraReports.UI.XRLabel lblDescripcion;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox1;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLine xrLine4;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.DetailReportBand Totales;
        private DevExpress.XtraReports.UI.DetailBand DetalleTotales;
        private DevExpress.XtraReports.UI.XRLabel lblProducto;
        private DevExpress.XtraReports.UI.XRLabel lblCantidadFisica;
        private DevExpress.XtraReports.UI.XRLabel lblCantidadSobrante;
        private DevExpress.XtraReports.UI.XRLabel lblCantidadFaltante;
        private DevExpress.XtraReports.UI.XRLabel lblCantidadDiferencia;
        private DevExpress.XtraReports.UI.XRLabel lblTimporteDiferencias;
        private DevExpress.XtraReports.UI.XRLabel lblTCDiferencias;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel lblTTeorico;
        private DevExpress.XtraReports.UI.XRLabel lblAlmacen;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel lblObservaciones;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRPanel pnlSelectivosTotales;
        private DevExpress.XtraReports.UI.XRLabel lblTTotalImporteSobrante;
        private DevExpress.XtraReports.UI.XRLabel lblTTotalSobrante;
        private DevExpress.XtraReports.UI.XRLabel lblTTotalImpFaltante;
        private DevExpress.XtraReports.UI.XRLabel lblTTotalFaltante;
        private DevExpress.XtraReports.UI.XRLabel lblTotalSobrante;
        private DevExpress.XtraReports.UI.XRLabel lblTotalImporteSobrante;
        private DevExpress.XtraReports.UI.XRLabel lblTotalImpFaltante;
        private DevExpress.XtraReports.UI.XRLabel lblTotalFaltante;
        private DevExpress.XtraReports.UI.XRLabel lblTotalImporteDiferencia;
        private DevExpress.XtraReports.UI.XRLabel lblTotalDiferencia;
        private DevExpress.XtraReports.UI.XRLabel lblTTotalDiferencia;
        private DevExpress.XtraReports.UI.XRLabel lblTTotalImporteDiferencia;
        private DevExpress.XtraReports.UI.XRLabel lblNombre;
        private DevExpress.XtraReports.UI.XRLabel lblTnombre;
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DramelinReportTemplateTicket80mmInvTotal));
            this.MargenSuperior = new DevExpress.XtraReports.UI.TopMarginBand();
            this.MargenInferior = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.Detalle = new DevExpress.XtraReports.UI.DetailBand();
            this.EncabezadoReporte = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.lblAlmacen = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.xrPictureBox1 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lblFechaHora = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTDescripcion = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDescripcion = new DevExpress.XtraReports.UI.XRLabel();
            this.lblNombre = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTnombre = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRazonSocial = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine4 = new DevExpress.XtraReports.UI.XRLine();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.pnlSelectivosTotales = new DevExpress.XtraReports.UI.XRPanel();
            this.lblTTotalImporteSobrante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTTotalSobrante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTTotalImpFaltante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTTotalFaltante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTotalSobrante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTotalImporteSobrante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTotalImpFaltante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTotalFaltante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTotalImporteDiferencia = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTotalDiferencia = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTTotalDiferencia = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTTotalImporteDiferencia = new DevExpress.XtraReports.UI.XRLabel();
            this.lblObservaciones = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.Totales = new DevExpress.XtraReports.UI.DetailReportBand();
            this.DetalleTotales = new DevExpress.XtraReports.UI.DetailBand();
            this.lblTimporteDiferencias = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTCDiferencias = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTTeorico = new DevExpress.XtraReports.UI.XRLabel();
            this.lblProducto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadFisica = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadSobrante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadFaltante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadDiferencia = new DevExpress.XtraReports.UI.XRLabel();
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
            // EncabezadoReporte
            // 
            this.EncabezadoReporte.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblAlmacen,
            this.xrLabel1,
            this.xrLine1,
            this.xrPictureBox1,
            this.lblFechaHora,
            this.lblTDescripcion,
            this.lblDescripcion,
            this.lblNombre,
            this.lblTnombre,
            this.lblRazonSocial});
            this.EncabezadoReporte.Dpi = 254F;
            this.EncabezadoReporte.HeightF = 449.2404F;
            this.EncabezadoReporte.Name = "EncabezadoReporte";
            // 
            // lblAlmacen
            // 
            this.lblAlmacen.Dpi = 254F;
            this.lblAlmacen.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAlmacen.LocationFloat = new DevExpress.Utils.PointFloat(220.281F, 287.2331F);
            this.lblAlmacen.Multiline = true;
            this.lblAlmacen.Name = "lblAlmacen";
            this.lblAlmacen.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAlmacen.SizeF = new System.Drawing.SizeF(507.1478F, 26.52292F);
            this.lblAlmacen.StylePriority.UseFont = false;
            this.lblAlmacen.Text = "Serie/Folio";
            // 
            // xrLabel1
            // 
            this.xrLabel1.Dpi = 254F;
            this.xrLabel1.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0.001323311F, 287.8962F);
            this.xrLabel1.Multiline = true;
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(184.9118F, 25.85968F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.Text = "ALMACEN:";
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
            // lblFechaHora
            // 
            this.lblFechaHora.Dpi = 254F;
            this.lblFechaHora.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFechaHora.LocationFloat = new DevExpress.Utils.PointFloat(1.395809F, 351.4281F);
            this.lblFechaHora.Multiline = true;
            this.lblFechaHora.Name = "lblFechaHora";
            this.lblFechaHora.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFechaHora.SizeF = new System.Drawing.SizeF(726.0381F, 26.52301F);
            this.lblFechaHora.StylePriority.UseFont = false;
            this.lblFechaHora.Text = "FECHAHORA";
            // 
            // lblTDescripcion
            // 
            this.lblTDescripcion.Dpi = 254F;
            this.lblTDescripcion.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTDescripcion.LocationFloat = new DevExpress.Utils.PointFloat(0.001326515F, 249.4793F);
            this.lblTDescripcion.Multiline = true;
            this.lblTDescripcion.Name = "lblTDescripcion";
            this.lblTDescripcion.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTDescripcion.SizeF = new System.Drawing.SizeF(184.9118F, 26.52298F);
            this.lblTDescripcion.StylePriority.UseFont = false;
            this.lblTDescripcion.Text = "DESCRIPCION:";
            // 
            // lblDescripcion
            // 
            this.lblDescripcion.Dpi = 254F;
            this.lblDescripcion.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescripcion.LocationFloat = new DevExpress.Utils.PointFloat(220.2823F, 249.4794F);
            this.lblDescripcion.Multiline = true;
            this.lblDescripcion.Name = "lblDescripcion";
            this.lblDescripcion.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDescripcion.SizeF = new System.Drawing.SizeF(507.1478F, 26.52292F);
            this.lblDescripcion.StylePriority.UseFont = false;
            this.lblDescripcion.Text = "Descripcion";
            // 
            // lblNombre
            // 
            this.lblNombre.Dpi = 254F;
            this.lblNombre.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNombre.LocationFloat = new DevExpress.Utils.PointFloat(220.281F, 211.9563F);
            this.lblNombre.Multiline = true;
            this.lblNombre.Name = "lblNombre";
            this.lblNombre.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblNombre.SizeF = new System.Drawing.SizeF(507.1514F, 26.52303F);
            this.lblNombre.StylePriority.UseFont = false;
            this.lblNombre.Text = "nombre";
            // 
            // lblTnombre
            // 
            this.lblTnombre.Dpi = 254F;
            this.lblTnombre.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTnombre.LocationFloat = new DevExpress.Utils.PointFloat(0F, 211.9563F);
            this.lblTnombre.Multiline = true;
            this.lblTnombre.Name = "lblTnombre";
            this.lblTnombre.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTnombre.SizeF = new System.Drawing.SizeF(184.9118F, 26.52303F);
            this.lblTnombre.StylePriority.UseFont = false;
            this.lblTnombre.Text = "NOMBRE:";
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
            this.lblRazonSocial.StylePriority.UseTextAlignment = false;
            this.lblRazonSocial.Text = "INVENTARIO TOTAL";
            this.lblRazonSocial.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;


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
            this.pnlSelectivosTotales,
            this.lblObservaciones,
            this.xrLabel2,
            this.xrLine4});
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 308.7626F;
            this.PageFooter.Name = "PageFooter";
            // 
            // pnlSelectivosTotales
            // 
            this.pnlSelectivosTotales.BorderColor = System.Drawing.Color.Transparent;
            this.pnlSelectivosTotales.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblTTotalImporteSobrante,
            this.lblTTotalSobrante,
            this.lblTTotalImpFaltante,
            this.lblTTotalFaltante,
            this.lblTotalSobrante,
            this.lblTotalImporteSobrante,
            this.lblTotalImpFaltante,
            this.lblTotalFaltante,
            this.lblTotalImporteDiferencia,
            this.lblTotalDiferencia,
            this.lblTTotalDiferencia,
            this.lblTTotalImporteDiferencia});
            this.pnlSelectivosTotales.Dpi = 254F;
            this.pnlSelectivosTotales.LocationFloat = new DevExpress.Utils.PointFloat(1.39581F, 131.2911F);
            this.pnlSelectivosTotales.Name = "pnlSelectivosTotales";
            this.pnlSelectivosTotales.SizeF = new System.Drawing.SizeF(726.033F, 177.4715F);
            this.pnlSelectivosTotales.StylePriority.UseBorderColor = false;
            // 
            // lblTTotalImporteSobrante
            // 
            this.lblTTotalImporteSobrante.Dpi = 254F;
            this.lblTTotalImporteSobrante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTTotalImporteSobrante.LocationFloat = new DevExpress.Utils.PointFloat(434.4805F, 58.9845F);
            this.lblTTotalImporteSobrante.Multiline = true;
            this.lblTTotalImporteSobrante.Name = "lblTTotalImporteSobrante";
            this.lblTTotalImporteSobrante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTTotalImporteSobrante.SizeF = new System.Drawing.SizeF(215.5536F, 26.52301F);
            this.lblTTotalImporteSobrante.StylePriority.UseFont = false;
            this.lblTTotalImporteSobrante.StylePriority.UseTextAlignment = false;
            this.lblTTotalImporteSobrante.Text = "Importe sobrante:";
            this.lblTTotalImporteSobrante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTTotalSobrante
            // 
            this.lblTTotalSobrante.Dpi = 254F;
            this.lblTTotalSobrante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTTotalSobrante.LocationFloat = new DevExpress.Utils.PointFloat(56.12761F, 58.9845F);
            this.lblTTotalSobrante.Multiline = true;
            this.lblTTotalSobrante.Name = "lblTTotalSobrante";
            this.lblTTotalSobrante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTTotalSobrante.SizeF = new System.Drawing.SizeF(231.2917F, 26.52301F);
            this.lblTTotalSobrante.StylePriority.UseFont = false;
            this.lblTTotalSobrante.StylePriority.UseTextAlignment = false;
            this.lblTTotalSobrante.Text = "Total sobrante:";
            this.lblTTotalSobrante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTTotalImpFaltante
            // 
            this.lblTTotalImpFaltante.Dpi = 254F;
            this.lblTTotalImpFaltante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTTotalImpFaltante.LocationFloat = new DevExpress.Utils.PointFloat(434.4805F, 5.938538F);
            this.lblTTotalImpFaltante.Multiline = true;
            this.lblTTotalImpFaltante.Name = "lblTTotalImpFaltante";
            this.lblTTotalImpFaltante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTTotalImpFaltante.SizeF = new System.Drawing.SizeF(215.5536F, 26.52301F);
            this.lblTTotalImpFaltante.StylePriority.UseFont = false;
            this.lblTTotalImpFaltante.StylePriority.UseTextAlignment = false;
            this.lblTTotalImpFaltante.Text = "Importe faltante:";
            this.lblTTotalImpFaltante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTTotalFaltante
            // 
            this.lblTTotalFaltante.Dpi = 254F;
            this.lblTTotalFaltante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTTotalFaltante.LocationFloat = new DevExpress.Utils.PointFloat(56.12761F, 5.938538F);
            this.lblTTotalFaltante.Multiline = true;
            this.lblTTotalFaltante.Name = "lblTTotalFaltante";
            this.lblTTotalFaltante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTTotalFaltante.SizeF = new System.Drawing.SizeF(231.2917F, 26.52301F);
            this.lblTTotalFaltante.StylePriority.UseFont = false;
            this.lblTTotalFaltante.StylePriority.UseTextAlignment = false;
            this.lblTTotalFaltante.Text = "Total faltante:";
            this.lblTTotalFaltante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTotalSobrante
            // 
            this.lblTotalSobrante.Dpi = 254F;
            this.lblTotalSobrante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTotalSobrante.LocationFloat = new DevExpress.Utils.PointFloat(124.2003F, 85.50755F);
            this.lblTotalSobrante.Multiline = true;
            this.lblTotalSobrante.Name = "lblTotalSobrante";
            this.lblTotalSobrante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotalSobrante.SizeF = new System.Drawing.SizeF(163.219F, 26.52295F);
            this.lblTotalSobrante.StylePriority.UseFont = false;
            this.lblTotalSobrante.StylePriority.UseTextAlignment = false;
            this.lblTotalSobrante.Text = "Cdiferencia";
            this.lblTotalSobrante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTotalImporteSobrante
            // 
            this.lblTotalImporteSobrante.Dpi = 254F;
            this.lblTotalImporteSobrante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTotalImporteSobrante.LocationFloat = new DevExpress.Utils.PointFloat(491.9699F, 85.50755F);
            this.lblTotalImporteSobrante.Multiline = true;
            this.lblTotalImporteSobrante.Name = "lblTotalImporteSobrante";
            this.lblTotalImporteSobrante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotalImporteSobrante.SizeF = new System.Drawing.SizeF(158.0596F, 26.52295F);
            this.lblTotalImporteSobrante.StylePriority.UseFont = false;
            this.lblTotalImporteSobrante.StylePriority.UseTextAlignment = false;
            this.lblTotalImporteSobrante.Text = "IDiferencia";
            this.lblTotalImporteSobrante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTotalImpFaltante
            // 
            this.lblTotalImpFaltante.Dpi = 254F;
            this.lblTotalImpFaltante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTotalImpFaltante.LocationFloat = new DevExpress.Utils.PointFloat(491.9699F, 32.46151F);
            this.lblTotalImpFaltante.Multiline = true;
            this.lblTotalImpFaltante.Name = "lblTotalImpFaltante";
            this.lblTotalImpFaltante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotalImpFaltante.SizeF = new System.Drawing.SizeF(158.0642F, 26.52295F);
            this.lblTotalImpFaltante.StylePriority.UseFont = false;
            this.lblTotalImpFaltante.StylePriority.UseTextAlignment = false;
            this.lblTotalImpFaltante.Text = "CTeorico";
            this.lblTotalImpFaltante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTotalFaltante
            // 
            this.lblTotalFaltante.Dpi = 254F;
            this.lblTotalFaltante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTotalFaltante.LocationFloat = new DevExpress.Utils.PointFloat(124.2003F, 32.46151F);
            this.lblTotalFaltante.Multiline = true;
            this.lblTotalFaltante.Name = "lblTotalFaltante";
            this.lblTotalFaltante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotalFaltante.SizeF = new System.Drawing.SizeF(163.219F, 26.52298F);
            this.lblTotalFaltante.StylePriority.UseFont = false;
            this.lblTotalFaltante.StylePriority.UseTextAlignment = false;
            this.lblTotalFaltante.Text = "CFisico";
            this.lblTotalFaltante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTotalImporteDiferencia
            // 
            this.lblTotalImporteDiferencia.Dpi = 254F;
            this.lblTotalImporteDiferencia.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTotalImporteDiferencia.LocationFloat = new DevExpress.Utils.PointFloat(491.9702F, 138.5535F);
            this.lblTotalImporteDiferencia.Multiline = true;
            this.lblTotalImporteDiferencia.Name = "lblTotalImporteDiferencia";
            this.lblTotalImporteDiferencia.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotalImporteDiferencia.SizeF = new System.Drawing.SizeF(158.0596F, 26.52295F);
            this.lblTotalImporteDiferencia.StylePriority.UseFont = false;
            this.lblTotalImporteDiferencia.StylePriority.UseTextAlignment = false;
            this.lblTotalImporteDiferencia.Text = "IDiferencia";
            this.lblTotalImporteDiferencia.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTotalDiferencia
            // 
            this.lblTotalDiferencia.Dpi = 254F;
            this.lblTotalDiferencia.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTotalDiferencia.LocationFloat = new DevExpress.Utils.PointFloat(124.2005F, 138.5536F);
            this.lblTotalDiferencia.Multiline = true;
            this.lblTotalDiferencia.Name = "lblTotalDiferencia";
            this.lblTotalDiferencia.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotalDiferencia.SizeF = new System.Drawing.SizeF(163.219F, 26.52295F);
            this.lblTotalDiferencia.StylePriority.UseFont = false;
            this.lblTotalDiferencia.StylePriority.UseTextAlignment = false;
            this.lblTotalDiferencia.Text = "Cdiferencia";
            this.lblTotalDiferencia.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTTotalDiferencia
            // 
            this.lblTTotalDiferencia.Dpi = 254F;
            this.lblTTotalDiferencia.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTTotalDiferencia.LocationFloat = new DevExpress.Utils.PointFloat(56.12781F, 112.0305F);
            this.lblTTotalDiferencia.Multiline = true;
            this.lblTTotalDiferencia.Name = "lblTTotalDiferencia";
            this.lblTTotalDiferencia.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTTotalDiferencia.SizeF = new System.Drawing.SizeF(231.2917F, 26.52301F);
            this.lblTTotalDiferencia.StylePriority.UseFont = false;
            this.lblTTotalDiferencia.StylePriority.UseTextAlignment = false;
            this.lblTTotalDiferencia.Text = "Total diferencia:";
            this.lblTTotalDiferencia.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTTotalImporteDiferencia
            // 
            this.lblTTotalImporteDiferencia.Dpi = 254F;
            this.lblTTotalImporteDiferencia.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTTotalImporteDiferencia.LocationFloat = new DevExpress.Utils.PointFloat(434.4807F, 112.0305F);
            this.lblTTotalImporteDiferencia.Multiline = true;
            this.lblTTotalImporteDiferencia.Name = "lblTTotalImporteDiferencia";
            this.lblTTotalImporteDiferencia.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTTotalImporteDiferencia.SizeF = new System.Drawing.SizeF(215.5536F, 26.52301F);
            this.lblTTotalImporteDiferencia.StylePriority.UseFont = false;
            this.lblTTotalImporteDiferencia.StylePriority.UseTextAlignment = false;
            this.lblTTotalImporteDiferencia.Text = "Importe diferencia:";
            this.lblTTotalImporteDiferencia.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblObservaciones
            // 
            this.lblObservaciones.Dpi = 254F;
            this.lblObservaciones.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblObservaciones.LocationFloat = new DevExpress.Utils.PointFloat(0.00130616F, 51.52292F);
            this.lblObservaciones.Multiline = true;
            this.lblObservaciones.Name = "lblObservaciones";
            this.lblObservaciones.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblObservaciones.SizeF = new System.Drawing.SizeF(727.4277F, 79.76817F);
            this.lblObservaciones.StylePriority.UseFont = false;
            this.lblObservaciones.Text = "Observaciones";
            // 
            // xrLabel2
            // 
            this.xrLabel2.Dpi = 254F;
            this.xrLabel2.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 25F);
            this.xrLabel2.Multiline = true;
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(727.4289F, 26.52298F);
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.Text = "Observaciones:";
            // 
            // Totales
            // 
            this.Totales.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetalleTotales});
            this.Totales.Dpi = 254F;
            this.Totales.Level = 0;
            this.Totales.Name = "Totales";
            // 
            // DetalleTotales
            // 
            this.DetalleTotales.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblTimporteDiferencias,
            this.lblTCDiferencias,
            this.xrLabel3,
            this.lblTTeorico,
            this.lblProducto,
            this.lblCantidadFisica,
            this.lblCantidadSobrante,
            this.lblCantidadFaltante,
            this.lblCantidadDiferencia});
            this.DetalleTotales.Dpi = 254F;
            this.DetalleTotales.HeightF = 166.9239F;
            this.DetalleTotales.HierarchyPrintOptions.Indent = 50.8F;
            this.DetalleTotales.Name = "DetalleTotales";
            // 
            // lblTimporteDiferencias
            // 
            this.lblTimporteDiferencias.Dpi = 254F;
            this.lblTimporteDiferencias.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTimporteDiferencias.LocationFloat = new DevExpress.Utils.PointFloat(420.1422F, 88.87794F);
            this.lblTimporteDiferencias.Multiline = true;
            this.lblTimporteDiferencias.Name = "lblTimporteDiferencias";
            this.lblTimporteDiferencias.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTimporteDiferencias.SizeF = new System.Drawing.SizeF(231.2879F, 26.52302F);
            this.lblTimporteDiferencias.StylePriority.UseFont = false;
            this.lblTimporteDiferencias.StylePriority.UseTextAlignment = false;
            this.lblTimporteDiferencias.Text = "Cantidad faltante:";
            this.lblTimporteDiferencias.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTCDiferencias
            // 
            this.lblTCDiferencias.Dpi = 254F;
            this.lblTCDiferencias.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTCDiferencias.LocationFloat = new DevExpress.Utils.PointFloat(420.1422F, 26.52317F);
            this.lblTCDiferencias.Multiline = true;
            this.lblTCDiferencias.Name = "lblTCDiferencias";
            this.lblTCDiferencias.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTCDiferencias.SizeF = new System.Drawing.SizeF(231.2917F, 26.52301F);
            this.lblTCDiferencias.StylePriority.UseFont = false;
            this.lblTCDiferencias.StylePriority.UseTextAlignment = false;
            this.lblTCDiferencias.Text = "Cantidad diferencia:";
            this.lblTCDiferencias.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel3
            // 
            this.xrLabel3.Dpi = 254F;
            this.xrLabel3.Font = new System.Drawing.Font("Arial", 7F);
            this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(57.52362F, 26.52317F);
            this.xrLabel3.Multiline = true;
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel3.SizeF = new System.Drawing.SizeF(231.2915F, 26.52301F);
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.StylePriority.UseTextAlignment = false;
            this.xrLabel3.Text = "Cantidad fisica:";
            this.xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTTeorico
            // 
            this.lblTTeorico.Dpi = 254F;
            this.lblTTeorico.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTTeorico.LocationFloat = new DevExpress.Utils.PointFloat(57.52362F, 88.87789F);
            this.lblTTeorico.Multiline = true;
            this.lblTTeorico.Name = "lblTTeorico";
            this.lblTTeorico.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTTeorico.SizeF = new System.Drawing.SizeF(231.2915F, 26.52302F);
            this.lblTTeorico.StylePriority.UseFont = false;
            this.lblTTeorico.StylePriority.UseTextAlignment = false;
            this.lblTTeorico.Text = "Cantidad Sobrante:";
            this.lblTTeorico.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblProducto
            // 
            this.lblProducto.Dpi = 254F;
            this.lblProducto.Font = new System.Drawing.Font("Arial", 7F);
            this.lblProducto.LocationFloat = new DevExpress.Utils.PointFloat(57.52362F, 0F);
            this.lblProducto.Multiline = true;
            this.lblProducto.Name = "lblProducto";
            this.lblProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblProducto.SizeF = new System.Drawing.SizeF(593.9102F, 26.52307F);
            this.lblProducto.StylePriority.UseFont = false;
            this.lblProducto.Text = "Producto";
            // 
            // lblCantidadFisica
            // 
            this.lblCantidadFisica.Dpi = 254F;
            this.lblCantidadFisica.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCantidadFisica.LocationFloat = new DevExpress.Utils.PointFloat(136.4906F, 53.04623F);
            this.lblCantidadFisica.Multiline = true;
            this.lblCantidadFisica.Name = "lblCantidadFisica";
            this.lblCantidadFisica.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadFisica.SizeF = new System.Drawing.SizeF(152.3244F, 26.52295F);
            this.lblCantidadFisica.StylePriority.UseFont = false;
            this.lblCantidadFisica.StylePriority.UseTextAlignment = false;
            this.lblCantidadFisica.Text = "CFisico";
            this.lblCantidadFisica.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadSobrante
            // 
            this.lblCantidadSobrante.Dpi = 254F;
            this.lblCantidadSobrante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCantidadSobrante.LocationFloat = new DevExpress.Utils.PointFloat(136.4908F, 115.401F);
            this.lblCantidadSobrante.Multiline = true;
            this.lblCantidadSobrante.Name = "lblCantidadSobrante";
            this.lblCantidadSobrante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadSobrante.SizeF = new System.Drawing.SizeF(152.3243F, 26.52295F);
            this.lblCantidadSobrante.StylePriority.UseFont = false;
            this.lblCantidadSobrante.StylePriority.UseTextAlignment = false;
            this.lblCantidadSobrante.Text = "CTeorico";
            this.lblCantidadSobrante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadFaltante
            // 
            this.lblCantidadFaltante.Dpi = 254F;
            this.lblCantidadFaltante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCantidadFaltante.LocationFloat = new DevExpress.Utils.PointFloat(482.9196F, 115.401F);
            this.lblCantidadFaltante.Multiline = true;
            this.lblCantidadFaltante.Name = "lblCantidadFaltante";
            this.lblCantidadFaltante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadFaltante.SizeF = new System.Drawing.SizeF(168.5107F, 26.52295F);
            this.lblCantidadFaltante.StylePriority.UseFont = false;
            this.lblCantidadFaltante.StylePriority.UseTextAlignment = false;
            this.lblCantidadFaltante.Text = "IDiferencia";
            this.lblCantidadFaltante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadDiferencia
            // 
            this.lblCantidadDiferencia.Dpi = 254F;
            this.lblCantidadDiferencia.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCantidadDiferencia.LocationFloat = new DevExpress.Utils.PointFloat(482.9196F, 53.04626F);
            this.lblCantidadDiferencia.Multiline = true;
            this.lblCantidadDiferencia.Name = "lblCantidadDiferencia";
            this.lblCantidadDiferencia.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadDiferencia.SizeF = new System.Drawing.SizeF(168.5143F, 26.52295F);
            this.lblCantidadDiferencia.StylePriority.UseFont = false;
            this.lblCantidadDiferencia.StylePriority.UseTextAlignment = false;
            this.lblCantidadDiferencia.Text = "Cdiferencia";
            this.lblCantidadDiferencia.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // DramelinReportTemplateTicket80mmInvTotal
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.MargenSuperior,
            this.MargenInferior,
            this.Detalle,
            this.EncabezadoReporte,
            this.PageFooter,
            this.Totales});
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
        #endregion
    }
}

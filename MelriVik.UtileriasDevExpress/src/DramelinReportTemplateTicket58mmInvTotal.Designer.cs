namespace MelriVik.UtileriasDevExpress
{
    public class DramelinReportTemplateTicket58mmInvTotal : MelriVik.UtileriasDevExpress.Entidades.DramelinXtraReport
    {
        #region Constructor
        public DramelinReportTemplateTicket58mmInvTotal()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Constructor De La Impresion
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="ReporteSolicitado"></param>
        public DramelinReportTemplateTicket58mmInvTotal(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, IxdeRex.Entidades.ESolicitarReporte ReporteSolicitado) :
            base(Token, Sesion, ReporteSolicitado)
        {
            this.InitializeComponent();

            if (Token != null && Sesion != null)
            {
                #region Encabezados
                this.lblAlmacen.DataBindings.Add("Text", null, "Almacen.Almacen");
                this.lblNombre.DataBindings.Add("Text", null, "Documento.Nombre");
                this.lblDescripcion.DataBindings.Add("Text", null, "Documento.Descripcion");
                this.lblFechaHora.DataBindings.Add("Text", null, "Documento.FechaHoraAlta", "{0:dd/MM/yyyy HH:mm:ss}");
                #endregion

                #region Detail
                this.Detalle.Visible = false;
                this.Totales.DataSource = this.DataSource;
                this.Totales.DataMember = "DetalleTotal";

                this.lblProducto.DataBindings.Add("Text", null, "DetalleTotal.Producto");
                this.lblCantidadFisica.DataBindings.Add("Text", null, "DetalleTotal.CantidadInventarioFisico");
                this.lblCantidadTeorica.DataBindings.Add("Text", null, "DetalleTotal.CantidadInventarioTeorico");
                this.lblCantidadSobrante.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "Iif([CantidadDiferencia] > 0, [CantidadDiferencia], 0)"));
                this.lblCantidadFaltante.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "Iif([CantidadDiferencia] < 0, [CantidadDiferencia], 0)"));
                this.lblTotalFaltante.DataBindings.Add("Text", null, "Documento.CantidadFaltante");
                this.lblTotalImpFaltante.DataBindings.Add("Text", null, "Documento.ImporteFaltante");
                this.lblTotalSobrante.DataBindings.Add("Text", null, "Documento.CantidadSobrante");
                this.lblTotalImporteSobrante.DataBindings.Add("Text", null, "Documento.ImporteSobrante");

                this.lblTotalDiferencia.DataBindings.Add("Text", null, "Documento.CantidadDiferencia");
                this.lblTotalImporteDiferencia.DataBindings.Add("Text", null, "Documento.ImporteDiferencia");

                this.lblObservaciones.DataBindings.Add("Text", null, "Documento.Observaciones");
                #endregion

                this.DisplayName = "Plantilla Ticket 58mm totales";
            }
        }
        #endregion

        #region Disposed
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DramelinReportTemplateTicket58mmInvTotal));
            this.MargenSuperior = new DevExpress.XtraReports.UI.TopMarginBand();
            this.MargenInferior = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.Detalle = new DevExpress.XtraReports.UI.DetailBand();
            this.Totales = new DevExpress.XtraReports.UI.DetailReportBand();
            this.EncabezadoReporte = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.DetalleTotales = new DevExpress.XtraReports.UI.DetailBand();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.lblDescripcion = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblAlmacen = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.xrPictureBox1 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lblFechaHora = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTDocto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblNombre = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTitulo = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine4 = new DevExpress.XtraReports.UI.XRLine();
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
            this.lblTimporteDiferencias = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTCDiferencias = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTTeorico = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadSobrante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadFaltante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadTeorica = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadFisica = new DevExpress.XtraReports.UI.XRLabel();
            this.lblProducto = new DevExpress.XtraReports.UI.XRLabel();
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
            this.Detalle.Expanded = false;
            this.Detalle.HeightF = 26.52301F;
            this.Detalle.HierarchyPrintOptions.Indent = 50.8F;
            this.Detalle.Name = "Detalle";
            // 
            // Totales
            // 
            this.Totales.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetalleTotales});
            this.Totales.Dpi = 254F;
            this.Totales.Level = 0;
            this.Totales.Name = "Totales";
            // 
            // EncabezadoReporte
            // 
            this.EncabezadoReporte.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblDescripcion,
            this.xrLabel5,
            this.xrLabel1,
            this.lblAlmacen,
            this.xrLine1,
            this.xrPictureBox1,
            this.lblFechaHora,
            this.lblTDocto,
            this.lblNombre,
            this.lblTitulo});
            this.EncabezadoReporte.Dpi = 254F;
            this.EncabezadoReporte.HeightF = 533.3401F;
            this.EncabezadoReporte.Name = "EncabezadoReporte";
            // 
            // DetalleTotales
            // 
            this.DetalleTotales.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblTimporteDiferencias,
            this.lblTCDiferencias,
            this.lblTTeorico,
            this.xrLabel3,
            this.lblCantidadSobrante,
            this.lblCantidadFaltante,
            this.lblCantidadTeorica,
            this.lblCantidadFisica,
            this.lblProducto});
            this.DetalleTotales.Dpi = 254F;
            this.DetalleTotales.HeightF = 158.8786F;
            this.DetalleTotales.HierarchyPrintOptions.Indent = 50.8F;
            this.DetalleTotales.Name = "DetalleTotales";
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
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
            this.lblTTotalImporteDiferencia,
            this.lblObservaciones,
            this.xrLabel2,
            this.xrLine4});
            this.PageFooter.Dpi = 254F;
            this.PageFooter.HeightF = 374.0521F;
            this.PageFooter.Name = "PageFooter";
            // 
            // lblDescripcion
            // 
            this.lblDescripcion.Dpi = 254F;
            this.lblDescripcion.Font = new System.Drawing.Font("Arial", 7F);
            this.lblDescripcion.LocationFloat = new DevExpress.Utils.PointFloat(0F, 326.2136F);
            this.lblDescripcion.Multiline = true;
            this.lblDescripcion.Name = "lblDescripcion";
            this.lblDescripcion.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDescripcion.SizeF = new System.Drawing.SizeF(456.006F, 26.52295F);
            this.lblDescripcion.StylePriority.UseFont = false;
            this.lblDescripcion.Text = "Descripcion";
            // 
            // xrLabel5
            // 
            this.xrLabel5.Dpi = 254F;
            this.xrLabel5.Font = new System.Drawing.Font("Arial", 7F);
            this.xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(1.396206F, 277.533F);
            this.xrLabel5.Multiline = true;
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel5.SizeF = new System.Drawing.SizeF(454.6109F, 26.52298F);
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.Text = "DESCRIPCIÓN:";
            // 
            // xrLabel1
            // 
            this.xrLabel1.Dpi = 254F;
            this.xrLabel1.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(1.322937F, 178.2169F);
            this.xrLabel1.Multiline = true;
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(166.4653F, 26.52298F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.Text = "ALMACEN:";
            // 
            // lblAlmacen
            // 
            this.lblAlmacen.Dpi = 254F;
            this.lblAlmacen.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAlmacen.LocationFloat = new DevExpress.Utils.PointFloat(181.5005F, 177.5539F);
            this.lblAlmacen.Multiline = true;
            this.lblAlmacen.Name = "lblAlmacen";
            this.lblAlmacen.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblAlmacen.SizeF = new System.Drawing.SizeF(274.5066F, 26.52292F);
            this.lblAlmacen.StylePriority.UseFont = false;
            this.lblAlmacen.Text = "Almacen";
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
            // lblFechaHora
            // 
            this.lblFechaHora.Dpi = 254F;
            this.lblFechaHora.Font = new System.Drawing.Font("Arial", 7F);
            this.lblFechaHora.LocationFloat = new DevExpress.Utils.PointFloat(1.396212F, 409.5305F);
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
            this.lblTDocto.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 227.01F);
            this.lblTDocto.Multiline = true;
            this.lblTDocto.Name = "lblTDocto";
            this.lblTDocto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTDocto.SizeF = new System.Drawing.SizeF(167.7917F, 26.52295F);
            this.lblTDocto.StylePriority.UseFont = false;
            this.lblTDocto.Text = "NOMBRE:";
            // 
            // lblNombre
            // 
            this.lblNombre.Dpi = 254F;
            this.lblNombre.Font = new System.Drawing.Font("Arial", 7F);
            this.lblNombre.LocationFloat = new DevExpress.Utils.PointFloat(181.5051F, 227.01F);
            this.lblNombre.Multiline = true;
            this.lblNombre.Name = "lblNombre";
            this.lblNombre.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblNombre.SizeF = new System.Drawing.SizeF(274.5021F, 26.52295F);
            this.lblNombre.StylePriority.UseFont = false;
            this.lblNombre.Text = "Nombre";
            // 
            // lblTitulo
            // 
            this.lblTitulo.Dpi = 254F;
            this.lblTitulo.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTitulo.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 129.0309F);
            this.lblTitulo.Multiline = true;
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTitulo.SizeF = new System.Drawing.SizeF(456.0106F, 26.52301F);
            this.lblTitulo.StylePriority.UseFont = false;
            this.lblTitulo.StylePriority.UseTextAlignment = false;
            this.lblTitulo.Text = "INVENTARIO TOTAL";
            this.lblTitulo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLine4
            // 
            this.xrLine4.Dpi = 254F;
            this.xrLine4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 8.002525F);
            this.xrLine4.Name = "xrLine4";
            this.xrLine4.SizeF = new System.Drawing.SizeF(456.0107F, 11.02417F);
            // 
            // lblTTotalImporteSobrante
            // 
            this.lblTTotalImporteSobrante.Dpi = 254F;
            this.lblTTotalImporteSobrante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTTotalImporteSobrante.LocationFloat = new DevExpress.Utils.PointFloat(241.457F, 241.96F);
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
            this.lblTTotalSobrante.LocationFloat = new DevExpress.Utils.PointFloat(1F, 241.96F);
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
            this.lblTTotalImpFaltante.LocationFloat = new DevExpress.Utils.PointFloat(241.457F, 185.9141F);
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
            this.lblTTotalFaltante.LocationFloat = new DevExpress.Utils.PointFloat(1.000002F, 185.9141F);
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
            this.lblTotalSobrante.LocationFloat = new DevExpress.Utils.PointFloat(69.07271F, 268.4831F);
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
            this.lblTotalImporteSobrante.LocationFloat = new DevExpress.Utils.PointFloat(298.9464F, 268.4831F);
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
            this.lblTotalImpFaltante.LocationFloat = new DevExpress.Utils.PointFloat(298.9464F, 214.437F);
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
            this.lblTotalFaltante.LocationFloat = new DevExpress.Utils.PointFloat(69.07271F, 214.437F);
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
            this.lblTotalImporteDiferencia.LocationFloat = new DevExpress.Utils.PointFloat(298.9467F, 323.5291F);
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
            this.lblTotalDiferencia.LocationFloat = new DevExpress.Utils.PointFloat(69.0729F, 323.5291F);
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
            this.lblTTotalDiferencia.LocationFloat = new DevExpress.Utils.PointFloat(1.000193F, 297.006F);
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
            this.lblTTotalImporteDiferencia.LocationFloat = new DevExpress.Utils.PointFloat(241.4572F, 297.006F);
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
            this.lblObservaciones.LocationFloat = new DevExpress.Utils.PointFloat(2.39621F, 51.52298F);
            this.lblObservaciones.Multiline = true;
            this.lblObservaciones.Name = "lblObservaciones";
            this.lblObservaciones.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblObservaciones.SizeF = new System.Drawing.SizeF(456.0104F, 107.4526F);
            this.lblObservaciones.StylePriority.UseFont = false;
            this.lblObservaciones.Text = "Observaciones";
            // 
            // xrLabel2
            // 
            this.xrLabel2.Dpi = 254F;
            this.xrLabel2.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(2.39621F, 19.0267F);
            this.xrLabel2.Multiline = true;
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(456.0117F, 26.52298F);
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.Text = "Observaciones:";
            // 
            // lblTimporteDiferencias
            // 
            this.lblTimporteDiferencias.Dpi = 254F;
            this.lblTimporteDiferencias.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTimporteDiferencias.LocationFloat = new DevExpress.Utils.PointFloat(240.4581F, 98.08984F);
            this.lblTimporteDiferencias.Multiline = true;
            this.lblTimporteDiferencias.Name = "lblTimporteDiferencias";
            this.lblTimporteDiferencias.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTimporteDiferencias.SizeF = new System.Drawing.SizeF(215.5536F, 26.52301F);
            this.lblTimporteDiferencias.StylePriority.UseFont = false;
            this.lblTimporteDiferencias.StylePriority.UseTextAlignment = false;
            this.lblTimporteDiferencias.Text = "Cantidad faltante:";
            this.lblTimporteDiferencias.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTCDiferencias
            // 
            this.lblTCDiferencias.Dpi = 254F;
            this.lblTCDiferencias.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTCDiferencias.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 98.08984F);
            this.lblTCDiferencias.Multiline = true;
            this.lblTCDiferencias.Name = "lblTCDiferencias";
            this.lblTCDiferencias.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTCDiferencias.SizeF = new System.Drawing.SizeF(231.2917F, 26.52301F);
            this.lblTCDiferencias.StylePriority.UseFont = false;
            this.lblTCDiferencias.StylePriority.UseTextAlignment = false;
            this.lblTCDiferencias.Text = "Cantidad sobrante:";
            this.lblTCDiferencias.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTTeorico
            // 
            this.lblTTeorico.Dpi = 254F;
            this.lblTTeorico.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTTeorico.LocationFloat = new DevExpress.Utils.PointFloat(240.4581F, 45.04388F);
            this.lblTTeorico.Multiline = true;
            this.lblTTeorico.Name = "lblTTeorico";
            this.lblTTeorico.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTTeorico.SizeF = new System.Drawing.SizeF(215.5536F, 26.52301F);
            this.lblTTeorico.StylePriority.UseFont = false;
            this.lblTTeorico.StylePriority.UseTextAlignment = false;
            this.lblTTeorico.Text = "Cantidad teorica:";
            this.lblTTeorico.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel3
            // 
            this.xrLabel3.Dpi = 254F;
            this.xrLabel3.Font = new System.Drawing.Font("Arial", 7F);
            this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(0.001132665F, 45.04388F);
            this.xrLabel3.Multiline = true;
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel3.SizeF = new System.Drawing.SizeF(231.2917F, 26.52301F);
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.StylePriority.UseTextAlignment = false;
            this.xrLabel3.Text = "Cantidad fisica:";
            this.xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadSobrante
            // 
            this.lblCantidadSobrante.Dpi = 254F;
            this.lblCantidadSobrante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCantidadSobrante.LocationFloat = new DevExpress.Utils.PointFloat(68.07384F, 124.6129F);
            this.lblCantidadSobrante.Multiline = true;
            this.lblCantidadSobrante.Name = "lblCantidadSobrante";
            this.lblCantidadSobrante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadSobrante.SizeF = new System.Drawing.SizeF(163.219F, 26.52295F);
            this.lblCantidadSobrante.StylePriority.UseFont = false;
            this.lblCantidadSobrante.StylePriority.UseTextAlignment = false;
            this.lblCantidadSobrante.Text = "Cdiferencia";
            this.lblCantidadSobrante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadFaltante
            // 
            this.lblCantidadFaltante.Dpi = 254F;
            this.lblCantidadFaltante.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCantidadFaltante.LocationFloat = new DevExpress.Utils.PointFloat(297.9475F, 124.6129F);
            this.lblCantidadFaltante.Multiline = true;
            this.lblCantidadFaltante.Name = "lblCantidadFaltante";
            this.lblCantidadFaltante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadFaltante.SizeF = new System.Drawing.SizeF(158.0596F, 26.52295F);
            this.lblCantidadFaltante.StylePriority.UseFont = false;
            this.lblCantidadFaltante.StylePriority.UseTextAlignment = false;
            this.lblCantidadFaltante.Text = "IDiferencia";
            this.lblCantidadFaltante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadTeorica
            // 
            this.lblCantidadTeorica.Dpi = 254F;
            this.lblCantidadTeorica.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCantidadTeorica.LocationFloat = new DevExpress.Utils.PointFloat(297.9475F, 71.56686F);
            this.lblCantidadTeorica.Multiline = true;
            this.lblCantidadTeorica.Name = "lblCantidadTeorica";
            this.lblCantidadTeorica.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadTeorica.SizeF = new System.Drawing.SizeF(158.0642F, 26.52295F);
            this.lblCantidadTeorica.StylePriority.UseFont = false;
            this.lblCantidadTeorica.StylePriority.UseTextAlignment = false;
            this.lblCantidadTeorica.Text = "CTeorico";
            this.lblCantidadTeorica.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadFisica
            // 
            this.lblCantidadFisica.Dpi = 254F;
            this.lblCantidadFisica.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCantidadFisica.LocationFloat = new DevExpress.Utils.PointFloat(68.07384F, 71.56686F);
            this.lblCantidadFisica.Multiline = true;
            this.lblCantidadFisica.Name = "lblCantidadFisica";
            this.lblCantidadFisica.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadFisica.SizeF = new System.Drawing.SizeF(163.219F, 26.52298F);
            this.lblCantidadFisica.StylePriority.UseFont = false;
            this.lblCantidadFisica.StylePriority.UseTextAlignment = false;
            this.lblCantidadFisica.Text = "CFisico";
            this.lblCantidadFisica.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblProducto
            // 
            this.lblProducto.Dpi = 254F;
            this.lblProducto.Font = new System.Drawing.Font("Arial", 7F);
            this.lblProducto.LocationFloat = new DevExpress.Utils.PointFloat(0.001130422F, 0F);
            this.lblProducto.Multiline = true;
            this.lblProducto.Name = "lblProducto";
            this.lblProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblProducto.SizeF = new System.Drawing.SizeF(456.0106F, 26.52307F);
            this.lblProducto.StylePriority.UseFont = false;
            this.lblProducto.Text = "Producto";
            // 
            // DramelinReportTemplateTicket58mmInvTotal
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

        #endregion
        #region Bandas
        private DevExpress.XtraReports.UI.TopMarginBand MargenSuperior;
        private DevExpress.XtraReports.UI.BottomMarginBand MargenInferior;
        private DevExpress.XtraReports.UI.DetailBand Detalle;
        private DevExpress.XtraReports.UI.ReportHeaderBand EncabezadoReporte;
        private DevExpress.XtraReports.UI.XRLabel lblTitulo;
        private DevExpress.XtraReports.UI.XRLabel lblFechaHora;
        private DevExpress.XtraReports.UI.XRLabel lblTDocto;
        private DevExpress.XtraReports.UI.XRLabel lblNombre;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox1;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLine xrLine4;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.DetailReportBand Totales;
        private DevExpress.XtraReports.UI.DetailBand DetalleTotales;
        private DevExpress.XtraReports.UI.XRLabel lblProducto;
        private DevExpress.XtraReports.UI.XRLabel lblCantidadFisica;
        private DevExpress.XtraReports.UI.XRLabel lblCantidadTeorica;
        private DevExpress.XtraReports.UI.XRLabel lblCantidadSobrante;
        private DevExpress.XtraReports.UI.XRLabel lblCantidadFaltante;
        private DevExpress.XtraReports.UI.XRLabel lblTimporteDiferencias;
        private DevExpress.XtraReports.UI.XRLabel lblTCDiferencias;
        private DevExpress.XtraReports.UI.XRLabel lblTTeorico;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel lblObservaciones;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel lblAlmacen;
        private DevExpress.XtraReports.UI.XRLabel lblDescripcion;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;

        #endregion
        #region Labels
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
        #endregion
        private System.ComponentModel.IContainer components = null;
    }
}

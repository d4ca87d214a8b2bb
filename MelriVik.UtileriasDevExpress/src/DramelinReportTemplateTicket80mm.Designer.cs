namespace MelriVik.UtileriasDevExpress
{
    partial class DramelinReportTemplateTicket80mm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DramelinReportTemplateTicket80mm));
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator1 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            this.MargenSuperior = new DevExpress.XtraReports.UI.TopMarginBand();
            this.MargenInferior = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.Detalle = new DevExpress.XtraReports.UI.DetailBand();
            this.lblDescuentoProducto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblImporteProducto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadProducto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDescripcionProducto = new DevExpress.XtraReports.UI.XRLabel();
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
            this.PagosTerminalBancaria = new DevExpress.XtraReports.UI.DetailReportBand();
            this.DetallePagosTerminal = new DevExpress.XtraReports.UI.DetailBand();
            this.lblReferencia2 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReferencia1 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBanco = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTarjeta = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTerminal = new DevExpress.XtraReports.UI.XRLabel();
            this.HeaderPagosTerminal = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            this.GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.BarCode = new DevExpress.XtraReports.UI.XRBarCode();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCambioTicket = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTotal = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDescuento = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblImpuestos = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSubTotal = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine4 = new DevExpress.XtraReports.UI.XRLine();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.Productos = new DevExpress.XtraReports.UI.DetailReportBand();
            this.DetalleProductos = new DevExpress.XtraReports.UI.DetailBand();
            this.Pagos = new DevExpress.XtraReports.UI.DetailReportBand();
            this.DetallePagos = new DevExpress.XtraReports.UI.DetailBand();
            this.lblFormaPago = new DevExpress.XtraReports.UI.XRLabel();
            this.lblClaveMoneda = new DevExpress.XtraReports.UI.XRLabel();
            this.lblImporteSinCambio = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFechaHoraPago = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTCambio = new DevExpress.XtraReports.UI.XRLabel();
            this.HeaderPagos = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrLine3 = new DevExpress.XtraReports.UI.XRLine();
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
            this.MargenInferior.HeightF = 10F;
            this.MargenInferior.Name = "MargenInferior";
            // 
            // Detalle
            // 
            this.Detalle.Dpi = 254F;
            this.Detalle.HeightF = 0.4724894F;
            this.Detalle.HierarchyPrintOptions.Indent = 50.8F;
            this.Detalle.Name = "Detalle";
            // 
            // lblDescuentoProducto
            // 
            this.lblDescuentoProducto.Dpi = 254F;
            this.lblDescuentoProducto.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescuentoProducto.LocationFloat = new DevExpress.Utils.PointFloat(259.6583F, 26.52302F);
            this.lblDescuentoProducto.Multiline = true;
            this.lblDescuentoProducto.Name = "lblDescuentoProducto";
            this.lblDescuentoProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDescuentoProducto.SizeF = new System.Drawing.SizeF(156.3253F, 26.52295F);
            this.lblDescuentoProducto.StylePriority.UseFont = false;
            this.lblDescuentoProducto.Text = "Descuento";
            // 
            // lblImporteProducto
            // 
            this.lblImporteProducto.Dpi = 254F;
            this.lblImporteProducto.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblImporteProducto.LocationFloat = new DevExpress.Utils.PointFloat(448.7264F, 26.52303F);
            this.lblImporteProducto.Multiline = true;
            this.lblImporteProducto.Name = "lblImporteProducto";
            this.lblImporteProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblImporteProducto.SizeF = new System.Drawing.SizeF(226.2719F, 26.52295F);
            this.lblImporteProducto.StylePriority.UseFont = false;
            this.lblImporteProducto.StylePriority.UseTextAlignment = false;
            this.lblImporteProducto.Text = "Importe";
            this.lblImporteProducto.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadProducto
            // 
            this.lblCantidadProducto.Dpi = 254F;
            this.lblCantidadProducto.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCantidadProducto.LocationFloat = new DevExpress.Utils.PointFloat(25.00017F, 26.52307F);
            this.lblCantidadProducto.Multiline = true;
            this.lblCantidadProducto.Name = "lblCantidadProducto";
            this.lblCantidadProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadProducto.SizeF = new System.Drawing.SizeF(174.3936F, 26.52295F);
            this.lblCantidadProducto.StylePriority.UseFont = false;
            this.lblCantidadProducto.Text = "Cantidad";
            // 
            // lblDescripcionProducto
            // 
            this.lblDescripcionProducto.Dpi = 254F;
            this.lblDescripcionProducto.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescripcionProducto.LocationFloat = new DevExpress.Utils.PointFloat(0.002153184F, 0F);
            this.lblDescripcionProducto.Multiline = true;
            this.lblDescripcionProducto.Name = "lblDescripcionProducto";
            this.lblDescripcionProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDescripcionProducto.SizeF = new System.Drawing.SizeF(674.9971F, 26.52298F);
            this.lblDescripcionProducto.StylePriority.UseFont = false;
            this.lblDescripcionProducto.Text = "Descripcion";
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
            this.EncabezadoReporte.HeightF = 404.0407F;
            this.EncabezadoReporte.Name = "EncabezadoReporte";
            // 
            // xrLine1
            // 
            this.xrLine1.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            this.xrLine1.Dpi = 254F;
            this.xrLine1.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 390F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new System.Drawing.SizeF(675.0002F, 5F);
            this.xrLine1.StylePriority.UseBorderDashStyle = false;
            // 
            // xrPictureBox1
            // 
            this.xrPictureBox1.Dpi = 254F;
            this.xrPictureBox1.ImageSource = new DevExpress.XtraPrinting.Drawing.ImageSource("img", resources.GetString("xrPictureBox1.ImageSource"));
            this.xrPictureBox1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 12.28421F);
            this.xrPictureBox1.Name = "xrPictureBox1";
            this.xrPictureBox1.SizeF = new System.Drawing.SizeF(675F, 152.27F);
            this.xrPictureBox1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // lblTCajero
            // 
            this.lblTCajero.Dpi = 254F;
            this.lblTCajero.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTCajero.LocationFloat = new DevExpress.Utils.PointFloat(0F, 350F);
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
            this.lblCajero.LocationFloat = new DevExpress.Utils.PointFloat(220.2811F, 350F);
            this.lblCajero.Multiline = true;
            this.lblCajero.Name = "lblCajero";
            this.lblCajero.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCajero.SizeF = new System.Drawing.SizeF(454.7193F, 26.52304F);
            this.lblCajero.StylePriority.UseFont = false;
            this.lblCajero.Text = "Cajero";
            // 
            // lblTVendedor
            // 
            this.lblTVendedor.Dpi = 254F;
            this.lblTVendedor.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTVendedor.LocationFloat = new DevExpress.Utils.PointFloat(0F, 320F);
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
            this.lblVendedor.LocationFloat = new DevExpress.Utils.PointFloat(220.2811F, 320F);
            this.lblVendedor.Multiline = true;
            this.lblVendedor.Name = "lblVendedor";
            this.lblVendedor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblVendedor.SizeF = new System.Drawing.SizeF(454.7193F, 26.52295F);
            this.lblVendedor.StylePriority.UseFont = false;
            this.lblVendedor.Text = "Vendedor";
            // 
            // lblFechaHora
            // 
            this.lblFechaHora.Dpi = 254F;
            this.lblFechaHora.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFechaHora.LocationFloat = new DevExpress.Utils.PointFloat(414.3306F, 290.0005F);
            this.lblFechaHora.Multiline = true;
            this.lblFechaHora.Name = "lblFechaHora";
            this.lblFechaHora.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFechaHora.SizeF = new System.Drawing.SizeF(260.6714F, 26.52301F);
            this.lblFechaHora.StylePriority.UseFont = false;
            this.lblFechaHora.Text = "FECHAHORA";
            // 
            // lblTDocto
            // 
            this.lblTDocto.Dpi = 254F;
            this.lblTDocto.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTDocto.LocationFloat = new DevExpress.Utils.PointFloat(0F, 290F);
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
            this.lblSerieFolio.LocationFloat = new DevExpress.Utils.PointFloat(220.2822F, 290.0001F);
            this.lblSerieFolio.Multiline = true;
            this.lblSerieFolio.Name = "lblSerieFolio";
            this.lblSerieFolio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSerieFolio.SizeF = new System.Drawing.SizeF(183.1415F, 26.52292F);
            this.lblSerieFolio.StylePriority.UseFont = false;
            this.lblSerieFolio.Text = "Serie/Folio";
            // 
            // lblTCaja
            // 
            this.lblTCaja.Dpi = 254F;
            this.lblTCaja.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTCaja.LocationFloat = new DevExpress.Utils.PointFloat(0F, 260F);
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
            this.lblCaja.LocationFloat = new DevExpress.Utils.PointFloat(220.2822F, 260.0001F);
            this.lblCaja.Multiline = true;
            this.lblCaja.Name = "lblCaja";
            this.lblCaja.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCaja.SizeF = new System.Drawing.SizeF(454.7194F, 26.52298F);
            this.lblCaja.StylePriority.UseFont = false;
            this.lblCaja.Text = "Caja";
            // 
            // lblTRFC
            // 
            this.lblTRFC.Dpi = 254F;
            this.lblTRFC.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTRFC.LocationFloat = new DevExpress.Utils.PointFloat(0F, 230F);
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
            this.lblRFC.LocationFloat = new DevExpress.Utils.PointFloat(220.2811F, 230.0001F);
            this.lblRFC.Multiline = true;
            this.lblRFC.Name = "lblRFC";
            this.lblRFC.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRFC.SizeF = new System.Drawing.SizeF(454.7193F, 26.52283F);
            this.lblRFC.StylePriority.UseFont = false;
            this.lblRFC.Text = "RFC";
            // 
            // lblEmpresa
            // 
            this.lblEmpresa.Dpi = 254F;
            this.lblEmpresa.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEmpresa.LocationFloat = new DevExpress.Utils.PointFloat(220.28F, 200F);
            this.lblEmpresa.Multiline = true;
            this.lblEmpresa.Name = "lblEmpresa";
            this.lblEmpresa.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblEmpresa.SizeF = new System.Drawing.SizeF(454.7193F, 26.52304F);
            this.lblEmpresa.StylePriority.UseFont = false;
            this.lblEmpresa.Text = "Empresa";
            // 
            // lblTEmpresa
            // 
            this.lblTEmpresa.Dpi = 254F;
            this.lblTEmpresa.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTEmpresa.LocationFloat = new DevExpress.Utils.PointFloat(0F, 200F);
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
            this.lblRazonSocial.LocationFloat = new DevExpress.Utils.PointFloat(0F, 170F);
            this.lblRazonSocial.Multiline = true;
            this.lblRazonSocial.Name = "lblRazonSocial";
            this.lblRazonSocial.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRazonSocial.SizeF = new System.Drawing.SizeF(675.0001F, 26.52301F);
            this.lblRazonSocial.StylePriority.UseFont = false;
            this.lblRazonSocial.Text = "RAZON SOCIAL";
            // 
            // PagosTerminalBancaria
            // 
            this.PagosTerminalBancaria.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetallePagosTerminal,
            this.HeaderPagosTerminal,
            this.GroupFooter1});
            this.PagosTerminalBancaria.Dpi = 254F;
            this.PagosTerminalBancaria.Level = 2;
            this.PagosTerminalBancaria.Name = "PagosTerminalBancaria";
            this.PagosTerminalBancaria.PageBreak = DevExpress.XtraReports.UI.PageBreak.BeforeBandExceptFirstEntry;
            // 
            // DetallePagosTerminal
            // 
            this.DetallePagosTerminal.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblReferencia2,
            this.lblReferencia1,
            this.lblBanco,
            this.lblTarjeta,
            this.xrLabel10,
            this.xrLabel9,
            this.xrLabel8,
            this.xrLabel6,
            this.lblTerminal});
            this.DetallePagosTerminal.Dpi = 254F;
            this.DetallePagosTerminal.HeightF = 158.7264F;
            this.DetallePagosTerminal.HierarchyPrintOptions.Indent = 50.8F;
            this.DetallePagosTerminal.Name = "DetallePagosTerminal";
            // 
            // lblReferencia2
            // 
            this.lblReferencia2.Dpi = 254F;
            this.lblReferencia2.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReferencia2.LocationFloat = new DevExpress.Utils.PointFloat(309.2938F, 130F);
            this.lblReferencia2.Multiline = true;
            this.lblReferencia2.Name = "lblReferencia2";
            this.lblReferencia2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReferencia2.SizeF = new System.Drawing.SizeF(365.7018F, 26.52295F);
            this.lblReferencia2.StylePriority.UseFont = false;
            this.lblReferencia2.StylePriority.UseTextAlignment = false;
            this.lblReferencia2.Text = "Referencia 2";
            this.lblReferencia2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblReferencia1
            // 
            this.lblReferencia1.Dpi = 254F;
            this.lblReferencia1.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReferencia1.LocationFloat = new DevExpress.Utils.PointFloat(309.2938F, 100F);
            this.lblReferencia1.Multiline = true;
            this.lblReferencia1.Name = "lblReferencia1";
            this.lblReferencia1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReferencia1.SizeF = new System.Drawing.SizeF(365.7018F, 26.52295F);
            this.lblReferencia1.StylePriority.UseFont = false;
            this.lblReferencia1.StylePriority.UseTextAlignment = false;
            this.lblReferencia1.Text = "Referencia 1";
            this.lblReferencia1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblBanco
            // 
            this.lblBanco.Dpi = 254F;
            this.lblBanco.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBanco.LocationFloat = new DevExpress.Utils.PointFloat(309.2961F, 70.00002F);
            this.lblBanco.Multiline = true;
            this.lblBanco.Name = "lblBanco";
            this.lblBanco.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBanco.SizeF = new System.Drawing.SizeF(365.7029F, 26.52295F);
            this.lblBanco.StylePriority.UseFont = false;
            this.lblBanco.StylePriority.UseTextAlignment = false;
            this.lblBanco.Text = "Banco";
            this.lblBanco.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTarjeta
            // 
            this.lblTarjeta.Dpi = 254F;
            this.lblTarjeta.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTarjeta.LocationFloat = new DevExpress.Utils.PointFloat(309.2965F, 40.00003F);
            this.lblTarjeta.Multiline = true;
            this.lblTarjeta.Name = "lblTarjeta";
            this.lblTarjeta.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTarjeta.SizeF = new System.Drawing.SizeF(365.7025F, 26.52296F);
            this.lblTarjeta.StylePriority.UseFont = false;
            this.lblTarjeta.StylePriority.UseTextAlignment = false;
            this.lblTarjeta.Text = "Tarjeta";
            this.lblTarjeta.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel10
            // 
            this.xrLabel10.Dpi = 254F;
            this.xrLabel10.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(37.5F, 130F);
            this.xrLabel10.Multiline = true;
            this.xrLabel10.Name = "xrLabel10";
            this.xrLabel10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel10.SizeF = new System.Drawing.SizeF(210.1826F, 26.52296F);
            this.xrLabel10.StylePriority.UseFont = false;
            this.xrLabel10.StylePriority.UseTextAlignment = false;
            this.xrLabel10.Text = "REFERENCIA 2";
            this.xrLabel10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel9
            // 
            this.xrLabel9.Dpi = 254F;
            this.xrLabel9.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel9.LocationFloat = new DevExpress.Utils.PointFloat(37.5F, 100F);
            this.xrLabel9.Multiline = true;
            this.xrLabel9.Name = "xrLabel9";
            this.xrLabel9.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel9.SizeF = new System.Drawing.SizeF(210.1826F, 26.52295F);
            this.xrLabel9.StylePriority.UseFont = false;
            this.xrLabel9.StylePriority.UseTextAlignment = false;
            this.xrLabel9.Text = "REFERENCIA 1";
            this.xrLabel9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel8
            // 
            this.xrLabel8.Dpi = 254F;
            this.xrLabel8.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(37.5F, 70F);
            this.xrLabel8.Multiline = true;
            this.xrLabel8.Name = "xrLabel8";
            this.xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel8.SizeF = new System.Drawing.SizeF(210.1826F, 26.52295F);
            this.xrLabel8.StylePriority.UseFont = false;
            this.xrLabel8.StylePriority.UseTextAlignment = false;
            this.xrLabel8.Text = "BANCO";
            this.xrLabel8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel6
            // 
            this.xrLabel6.Dpi = 254F;
            this.xrLabel6.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(37.5F, 40F);
            this.xrLabel6.Multiline = true;
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel6.SizeF = new System.Drawing.SizeF(210.1826F, 26.52295F);
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.StylePriority.UseTextAlignment = false;
            this.xrLabel6.Text = "TARJETA";
            this.xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTerminal
            // 
            this.lblTerminal.Dpi = 254F;
            this.lblTerminal.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTerminal.LocationFloat = new DevExpress.Utils.PointFloat(37.49986F, 10.00003F);
            this.lblTerminal.Multiline = true;
            this.lblTerminal.Name = "lblTerminal";
            this.lblTerminal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTerminal.SizeF = new System.Drawing.SizeF(637.4943F, 26.52295F);
            this.lblTerminal.StylePriority.UseFont = false;
            this.lblTerminal.StylePriority.UseTextAlignment = false;
            this.lblTerminal.Text = "TERMINAL";
            this.lblTerminal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // HeaderPagosTerminal
            // 
            this.HeaderPagosTerminal.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLine2});
            this.HeaderPagosTerminal.Dpi = 254F;
            this.HeaderPagosTerminal.HeightF = 6F;
            this.HeaderPagosTerminal.Name = "HeaderPagosTerminal";
            // 
            // xrLine2
            // 
            this.xrLine2.Dpi = 254F;
            this.xrLine2.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLine2.Name = "xrLine2";
            this.xrLine2.SizeF = new System.Drawing.SizeF(674.9993F, 5F);
            // 
            // GroupFooter1
            // 
            this.GroupFooter1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.BarCode,
            this.xrLabel4,
            this.lblCambioTicket,
            this.lblTotal,
            this.xrLabel7,
            this.lblDescuento,
            this.xrLabel5,
            this.xrLabel3,
            this.lblImpuestos,
            this.xrLabel1,
            this.lblSubTotal,
            this.xrLine4,
            this.xrLabel2});
            this.GroupFooter1.Dpi = 254F;
            this.GroupFooter1.HeightF = 388.877F;
            this.GroupFooter1.Name = "GroupFooter1";
            // 
            // BarCode
            // 
            this.BarCode.AnchorHorizontal = DevExpress.XtraReports.UI.HorizontalAnchorStyles.Both;
            this.BarCode.AutoModule = true;
            this.BarCode.Dpi = 254F;
            this.BarCode.LocationFloat = new DevExpress.Utils.PointFloat(37.5F, 15F);
            this.BarCode.LockedInUserDesigner = false;
            this.BarCode.Module = 5.08F;
            this.BarCode.Name = "BarCode";
            this.BarCode.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.BarCode.SizeF = new System.Drawing.SizeF(605F, 140F);
            this.BarCode.StylePriority.UsePadding = false;
            this.BarCode.StylePriority.UseTextAlignment = false;
            this.BarCode.Symbology = code128Generator1;
            this.BarCode.Text = "54548277 545433155454 66 54";
            this.BarCode.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            // 
            // xrLabel4
            // 
            this.xrLabel4.Dpi = 254F;
            this.xrLabel4.Font = new System.Drawing.Font("Arial", 7F);
            this.xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(205.801F, 170F);
            this.xrLabel4.Multiline = true;
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel4.SizeF = new System.Drawing.SizeF(210.1822F, 26.52298F);
            this.xrLabel4.StylePriority.UseFont = false;
            this.xrLabel4.StylePriority.UseTextAlignment = false;
            this.xrLabel4.Text = "CAMBIO";
            this.xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCambioTicket
            // 
            this.lblCambioTicket.Dpi = 254F;
            this.lblCambioTicket.Font = new System.Drawing.Font("Arial", 7F);
            this.lblCambioTicket.LocationFloat = new DevExpress.Utils.PointFloat(431.7841F, 170.0029F);
            this.lblCambioTicket.Multiline = true;
            this.lblCambioTicket.Name = "lblCambioTicket";
            this.lblCambioTicket.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCambioTicket.SizeF = new System.Drawing.SizeF(243.2114F, 26.52003F);
            this.lblCambioTicket.StylePriority.UseFont = false;
            this.lblCambioTicket.StylePriority.UseTextAlignment = false;
            this.lblCambioTicket.Text = "Cambio";
            this.lblCambioTicket.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTotal
            // 
            this.lblTotal.Dpi = 254F;
            this.lblTotal.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotal.LocationFloat = new DevExpress.Utils.PointFloat(431.7829F, 290.003F);
            this.lblTotal.Multiline = true;
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotal.SizeF = new System.Drawing.SizeF(243.2119F, 26.52F);
            this.lblTotal.StylePriority.UseFont = false;
            this.lblTotal.StylePriority.UseTextAlignment = false;
            this.lblTotal.Text = "Total";
            this.lblTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel7
            // 
            this.xrLabel7.Dpi = 254F;
            this.xrLabel7.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(205.801F, 290F);
            this.xrLabel7.Multiline = true;
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel7.SizeF = new System.Drawing.SizeF(210.1824F, 26.52295F);
            this.xrLabel7.StylePriority.UseFont = false;
            this.xrLabel7.StylePriority.UseTextAlignment = false;
            this.xrLabel7.Text = "TOTAL";
            this.xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblDescuento
            // 
            this.lblDescuento.Dpi = 254F;
            this.lblDescuento.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescuento.LocationFloat = new DevExpress.Utils.PointFloat(431.7821F, 260.0001F);
            this.lblDescuento.Multiline = true;
            this.lblDescuento.Name = "lblDescuento";
            this.lblDescuento.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDescuento.SizeF = new System.Drawing.SizeF(243.2122F, 26.5229F);
            this.lblDescuento.StylePriority.UseFont = false;
            this.lblDescuento.StylePriority.UseTextAlignment = false;
            this.lblDescuento.Text = "Descuento";
            this.lblDescuento.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel5
            // 
            this.xrLabel5.Dpi = 254F;
            this.xrLabel5.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(205.801F, 260F);
            this.xrLabel5.Multiline = true;
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel5.SizeF = new System.Drawing.SizeF(210.1824F, 26.52295F);
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.StylePriority.UseTextAlignment = false;
            this.xrLabel5.Text = "DESCUENTO";
            this.xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel3
            // 
            this.xrLabel3.Dpi = 254F;
            this.xrLabel3.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(205.801F, 230F);
            this.xrLabel3.Multiline = true;
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel3.SizeF = new System.Drawing.SizeF(210.1822F, 26.52295F);
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.StylePriority.UseTextAlignment = false;
            this.xrLabel3.Text = "IMPUESTOS";
            this.xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblImpuestos
            // 
            this.lblImpuestos.Dpi = 254F;
            this.lblImpuestos.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblImpuestos.LocationFloat = new DevExpress.Utils.PointFloat(431.7837F, 230.003F);
            this.lblImpuestos.Multiline = true;
            this.lblImpuestos.Name = "lblImpuestos";
            this.lblImpuestos.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblImpuestos.SizeF = new System.Drawing.SizeF(243.2113F, 26.51999F);
            this.lblImpuestos.StylePriority.UseFont = false;
            this.lblImpuestos.StylePriority.UseTextAlignment = false;
            this.lblImpuestos.Text = "Impuestos";
            this.lblImpuestos.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Dpi = 254F;
            this.xrLabel1.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(205.801F, 200F);
            this.xrLabel1.Multiline = true;
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(210.1826F, 26.52295F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.StylePriority.UseTextAlignment = false;
            this.xrLabel1.Text = "SUBTOTAL";
            this.xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblSubTotal
            // 
            this.lblSubTotal.Dpi = 254F;
            this.lblSubTotal.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSubTotal.LocationFloat = new DevExpress.Utils.PointFloat(431.7829F, 200F);
            this.lblSubTotal.Multiline = true;
            this.lblSubTotal.Name = "lblSubTotal";
            this.lblSubTotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSubTotal.SizeF = new System.Drawing.SizeF(243.2119F, 26.52296F);
            this.lblSubTotal.StylePriority.UseFont = false;
            this.lblSubTotal.StylePriority.UseTextAlignment = false;
            this.lblSubTotal.Text = "Sub Total";
            this.lblSubTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLine4
            // 
            this.xrLine4.Dpi = 254F;
            this.xrLine4.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.xrLine4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLine4.Name = "xrLine4";
            this.xrLine4.SizeF = new System.Drawing.SizeF(674.9976F, 5F);
            // 
            // xrLabel2
            // 
            this.xrLabel2.Dpi = 254F;
            this.xrLabel2.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 324.9999F);
            this.xrLabel2.Multiline = true;
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(674.9955F, 58.41998F);
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.StylePriority.UseTextAlignment = false;
            this.xrLabel2.Text = "¡GRACIAS POR SU COMPRA!\r\nVUELVA PRONTO";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // Productos
            // 
            this.Productos.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetalleProductos});
            this.Productos.Dpi = 254F;
            this.Productos.Level = 0;
            this.Productos.Name = "Productos";
            // 
            // DetalleProductos
            // 
            this.DetalleProductos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblImporteProducto,
            this.lblCantidadProducto,
            this.lblDescuentoProducto,
            this.lblDescripcionProducto});
            this.DetalleProductos.Dpi = 254F;
            this.DetalleProductos.HeightF = 55.56245F;
            this.DetalleProductos.HierarchyPrintOptions.Indent = 50.8F;
            this.DetalleProductos.Name = "DetalleProductos";
            // 
            // Pagos
            // 
            this.Pagos.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetallePagos,
            this.HeaderPagos});
            this.Pagos.Dpi = 254F;
            this.Pagos.Level = 1;
            this.Pagos.Name = "Pagos";
            // 
            // DetallePagos
            // 
            this.DetallePagos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblFormaPago,
            this.lblClaveMoneda,
            this.lblImporteSinCambio,
            this.lblFechaHoraPago,
            this.lblTCambio});
            this.DetallePagos.Dpi = 254F;
            this.DetallePagos.HeightF = 71.75278F;
            this.DetallePagos.HierarchyPrintOptions.Indent = 50.8F;
            this.DetallePagos.Name = "DetallePagos";
            // 
            // lblFormaPago
            // 
            this.lblFormaPago.Dpi = 254F;
            this.lblFormaPago.Font = new System.Drawing.Font("Arial", 7F);
            this.lblFormaPago.LocationFloat = new DevExpress.Utils.PointFloat(22.93F, 8F);
            this.lblFormaPago.Multiline = true;
            this.lblFormaPago.Name = "lblFormaPago";
            this.lblFormaPago.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFormaPago.SizeF = new System.Drawing.SizeF(252.8737F, 26.52301F);
            this.lblFormaPago.StylePriority.UseFont = false;
            this.lblFormaPago.Text = "Efectivo";
            // 
            // lblClaveMoneda
            // 
            this.lblClaveMoneda.Dpi = 254F;
            this.lblClaveMoneda.Font = new System.Drawing.Font("Arial", 7F);
            this.lblClaveMoneda.LocationFloat = new DevExpress.Utils.PointFloat(498.1153F, 8.00005F);
            this.lblClaveMoneda.Multiline = true;
            this.lblClaveMoneda.Name = "lblClaveMoneda";
            this.lblClaveMoneda.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblClaveMoneda.SizeF = new System.Drawing.SizeF(176.8842F, 26.52301F);
            this.lblClaveMoneda.StylePriority.UseFont = false;
            this.lblClaveMoneda.Text = "Clave m";
            // 
            // lblImporteSinCambio
            // 
            this.lblImporteSinCambio.Dpi = 254F;
            this.lblImporteSinCambio.Font = new System.Drawing.Font("Arial", 7F);
            this.lblImporteSinCambio.LocationFloat = new DevExpress.Utils.PointFloat(22.93F, 40F);
            this.lblImporteSinCambio.Multiline = true;
            this.lblImporteSinCambio.Name = "lblImporteSinCambio";
            this.lblImporteSinCambio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblImporteSinCambio.SizeF = new System.Drawing.SizeF(252.8737F, 26.52301F);
            this.lblImporteSinCambio.StylePriority.UseFont = false;
            this.lblImporteSinCambio.Text = "Importe";
            // 
            // lblFechaHoraPago
            // 
            this.lblFechaHoraPago.Dpi = 254F;
            this.lblFechaHoraPago.Font = new System.Drawing.Font("Arial", 7F);
            this.lblFechaHoraPago.LocationFloat = new DevExpress.Utils.PointFloat(347.3028F, 40.00003F);
            this.lblFechaHoraPago.Multiline = true;
            this.lblFechaHoraPago.Name = "lblFechaHoraPago";
            this.lblFechaHoraPago.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFechaHoraPago.SizeF = new System.Drawing.SizeF(327.6966F, 26.52302F);
            this.lblFechaHoraPago.StylePriority.UseFont = false;
            this.lblFechaHoraPago.Text = "Fecha";
            // 
            // lblTCambio
            // 
            this.lblTCambio.Dpi = 254F;
            this.lblTCambio.Font = new System.Drawing.Font("Arial", 7F);
            this.lblTCambio.LocationFloat = new DevExpress.Utils.PointFloat(299.6856F, 8.000002F);
            this.lblTCambio.Multiline = true;
            this.lblTCambio.Name = "lblTCambio";
            this.lblTCambio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTCambio.SizeF = new System.Drawing.SizeF(156.3253F, 26.52301F);
            this.lblTCambio.StylePriority.UseFont = false;
            this.lblTCambio.Text = "Tcambio";
            // 
            // HeaderPagos
            // 
            this.HeaderPagos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLine3});
            this.HeaderPagos.Dpi = 254F;
            this.HeaderPagos.HeightF = 6F;
            this.HeaderPagos.Name = "HeaderPagos";
            // 
            // xrLine3
            // 
            this.xrLine3.Dpi = 254F;
            this.xrLine3.LineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.xrLine3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLine3.Name = "xrLine3";
            this.xrLine3.SizeF = new System.Drawing.SizeF(674.9993F, 5F);
            // 
            // DramelinReportTemplateTicket80mm
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.MargenSuperior,
            this.MargenInferior,
            this.Detalle,
            this.EncabezadoReporte,
            this.PagosTerminalBancaria,
            this.Productos,
            this.Pagos});
            this.DisplayName = "Plantilla Para Ticket 58mm";
            this.Dpi = 254F;
            this.Font = new System.Drawing.Font("Arial", 7F);
            this.Margins = new System.Drawing.Printing.Margins(20, 0, 0, 10);
            this.PageHeight = 2794;
            this.PageWidth = 800;
            this.PaperKind = System.Drawing.Printing.PaperKind.Custom;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.RollPaper = true;
            this.SnapGridSize = 25F;
            this.Version = "22.1";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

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
        private DevExpress.XtraReports.UI.XRLabel lblDescuentoProducto;
        private DevExpress.XtraReports.UI.XRLabel lblImporteProducto;
        private DevExpress.XtraReports.UI.XRLabel lblCantidadProducto;
        private DevExpress.XtraReports.UI.XRLabel lblDescripcionProducto;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.DetailReportBand PagosTerminalBancaria;
        private DevExpress.XtraReports.UI.DetailBand DetallePagosTerminal;
        private DevExpress.XtraReports.UI.XRLabel lblTerminal;
        private DevExpress.XtraReports.UI.XRLabel xrLabel9;
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRLabel lblReferencia2;
        private DevExpress.XtraReports.UI.XRLabel lblReferencia1;
        private DevExpress.XtraReports.UI.XRLabel lblBanco;
        private DevExpress.XtraReports.UI.XRLabel lblTarjeta;
        private DevExpress.XtraReports.UI.XRLabel xrLabel10;
        private DevExpress.XtraReports.UI.GroupHeaderBand HeaderPagosTerminal;
        private DevExpress.XtraReports.UI.DetailReportBand Productos;
        private DevExpress.XtraReports.UI.DetailBand DetalleProductos;
        private DevExpress.XtraReports.UI.DetailReportBand Pagos;
        private DevExpress.XtraReports.UI.DetailBand DetallePagos;
        private DevExpress.XtraReports.UI.XRLabel lblFormaPago;
        private DevExpress.XtraReports.UI.XRLabel lblClaveMoneda;
        private DevExpress.XtraReports.UI.XRLabel lblImporteSinCambio;
        private DevExpress.XtraReports.UI.XRLabel lblFechaHoraPago;
        private DevExpress.XtraReports.UI.XRLabel lblTCambio;
        private DevExpress.XtraReports.UI.ReportHeaderBand HeaderPagos;
        private DevExpress.XtraReports.UI.XRLine xrLine3;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRBarCode BarCode;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel lblCambioTicket;
        private DevExpress.XtraReports.UI.XRLabel lblTotal;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel lblDescuento;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel lblImpuestos;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel lblSubTotal;
        private DevExpress.XtraReports.UI.XRLine xrLine4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLine xrLine2;
    }
}

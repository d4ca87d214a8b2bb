/*
 * Defines a ticket layout for 58 mm roll paper, built in tenths of a millimetre at 254 DPI. The
 * report header shows company, till, document and staff data. Three detail report bands follow in
 * level order: product lines, payments, then bank terminal payments, whose group footer holds the
 * totals, change and a barcode. InitializeComponent creates every band and label with placeholder
 * text. The data constructor then binds those labels to members of the base data source and adds
 * visibility rules. Each constructor raises OnInitialize only after InitializeComponent, because
 * the BarCode it passes must already exist.
 */
#region Using Directives

using System.ComponentModel;

using DevExpress.XtraReports.UI;

#endregion Using Directives

namespace MelriVik.UtileriasDevExpress
{
    public class DramelinReportTemplateTicket58mm : Entidades.DramelinXtraReport
    {
        /// <summary>
        /// Builds the layout only, with no bindings, so every label keeps its placeholder text
        /// before the barcode is handed to OnInitialize.
        /// </summary>
        public DramelinReportTemplateTicket58mm()
        {
            InitializeComponent();

            OnInitialize(new Entidades.InitializeEventArgs()
            {
                BarCode = BarCode
            });
        }
        /// <summary>
        /// Bindings, filters and OnInitialize run only when both Token and Sesion are non-null;
        /// otherwise the report keeps the unbound layout and no initialize event is raised.
        /// </summary>
        public DramelinReportTemplateTicket58mm(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, IxdeRex.Entidades.ESolicitarReporte ReporteSolicitado) : base(Token, Sesion, ReporteSolicitado)
        {
            InitializeComponent();

            if (Token != null && Sesion != null)
            {
                // Passing null as the data source makes each label resolve its member path, such
                // as Empresa.RazonSocial, against the report's own data source.
                lblRazonSocial.DataBindings.Add("Text", null, "Empresa.RazonSocial");
                lblEmpresa.DataBindings.Add("Text", null, "Empresa.Nombre");
                lblRFC.DataBindings.Add("Text", null, "Empresa.Rfc");
                lblCaja.DataBindings.Add("Text", null, "Caja.Nombre");
                // Joins serie and folio with no separator, so when both are text, serie "A" and
                // folio "120" print as "A120".
                lblSerieFolio.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Documento.Serie] + [Documento.Folio] "));
                lblFechaHora.DataBindings.Add("Text", null, "Documento.FechaHoraAlta", "{0:dd/MM/yyyy HH:mm:ss}");
                lblVendedor.DataBindings.Add("Text", null, "Vendedor.Alias");
                lblCajero.DataBindings.Add("Text", null, "Cajero.Alias");

                lblTipoDocto.DataBindings.Add("Text", null, "Documento.TipoDocto");
                lblSubTotal.DataBindings.Add("Text", null, "Documento.SubTotal", "{0:C2}");
                // Prints net tax, for example 16.00 charged minus 1.00 withheld gives 15.00; the
                // format goes on the next line because an expression binding takes no format
                // argument.
                lblImpuestos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Documento.ImporteImpuestos] - [Documento.ImporteImpuestosRetenidos]"));
                lblImpuestos.TextFormatString = ("{0:C2}");
                lblDescuento.DataBindings.Add("Text", null, "Documento.ImporteDescuento", "{0:C2}");
                lblTotal.DataBindings.Add("Text", null, "Documento.ImporteTotal", "{0:C2}");

                // The main detail band has no controls and is hidden; all row data prints through
                // the detail report bands.
                Detalle.Visible = (false);
                // Lower makes the test ignore case, so "PAGO" or "Pago" also hides the product
                // section and its rows.
                Productos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "Lower([Documento.TipoDocto]) != 'pago'"));
                DetalleProductos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "Lower([Documento.TipoDocto]) != 'pago'"));

                // Each detail report shares the base data source and picks its collection through
                // DataMember; the label paths below repeat that member as their prefix.
                Productos.DataSource = base.DataSource;
                Productos.DataMember = "DetalleDocumento";
                // Active lines always pass; a line marked deleted passes only when the
                // RegistrosEliminados parameter is true, so with the parameter false it fails both
                // tests and is dropped.
                Productos.FilterString = "[DetalleEliminado] = False Or [DetalleEliminado] = ?RegistrosEliminados";

                Pagos.DataSource = base.DataSource;
                Pagos.DataMember = "Pagos";

                lblFormaPago.DataBindings.Add("Text", null, "Pagos.FormaPago");
                lblTCambio.DataBindings.Add("Text", null, "Pagos.TipoCambio");
                lblClaveMoneda.DataBindings.Add("Text", null, "Pagos.ClaveMoneda");
                lblImporteSinCambio.DataBindings.Add("Text", null, "Pagos.ImporteSinCambio", "{0:C2}");
                lblFechaHoraPago.DataBindings.Add("Text", null, "Pagos.FechaHora", "{0:dd/MM/yyyy HH:mm:ss}");

                // The separator header and the payment rows are hidden when the Pagos collection
                // is empty.
                HeaderPagos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "[DataSource.RowCount] > 0"));
                DetallePagos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "[DataSource.RowCount] > 0"));

                lblDescripcionProducto.DataBindings.Add("Text", null, "DetalleDocumento.Producto.Producto");
                lblCantidadProducto.DataBindings.Add("Text", null, "DetalleDocumento.Cantidad", "{0:N2}");
                // A discount of 10 prints as "10.00 %"; the percent sign is literal text in the
                // format string, not a percentage format.
                lblDescuentoProducto.DataBindings.Add("Text", null, "DetalleDocumento.PorcDescuento", "{0:N2} %");
                lblImporteProducto.DataBindings.Add("Text", null, "DetalleDocumento.Importe", "{0:C2}");

                // Uses the document's own change when it is zero or more; when it is negative, it
                // sums Cambio over all payment rows, so -1 with payments of 5 and 2 prints 7.
                lblCambioTicket.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "Iif([Documento.Cambio] >= 0, [Documento.Cambio],[Pagos].Sum([Cambio]))"));
                lblCambioTicket.TextFormatString = ("{0:C2}");

                PagosTerminalBancaria.DataSource = base.DataSource;
                PagosTerminalBancaria.DataMember = "PagosTerminalesBancarias";

                // As with payments, the terminal header line and rows are hidden when there are no
                // terminal payments.
                HeaderPagosTerminal.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "[DataSource.RowCount] > 0"));
                DetallePagosTerminal.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "[DataSource.RowCount] > 0"));

                lblTerminal.DataBindings.Add("Text", null, "PagosTerminalesBancarias.Terminal");
                lblTarjeta.DataBindings.Add("Text", null, "PagosTerminalesBancarias.Tarjeta");
                lblBanco.DataBindings.Add("Text", null, "PagosTerminalesBancarias.Banco");
                lblReferencia1.DataBindings.Add("Text", null, "PagosTerminalesBancarias.ReferenciaExterna");
                lblReferencia2.DataBindings.Add("Text", null, "PagosTerminalesBancarias.ReferenciaExterna2");

                // Replaces the display name that InitializeComponent set, but only on this
                // data-bound path.
                DisplayName = "Plantilla Ticket 58mm";

                OnInitialize(new Entidades.InitializeEventArgs()
                {
                    BarCode = BarCode
                });
            }
        }

        /// <summary>
        /// Disposes the designer component container when there is one, then lets the base report
        /// release its bands and controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DramelinReportTemplateTicket58mm));
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator1 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            MargenSuperior = new DevExpress.XtraReports.UI.TopMarginBand();
            MargenInferior = new DevExpress.XtraReports.UI.BottomMarginBand();
            Detalle = new DevExpress.XtraReports.UI.DetailBand();
            lblDescuentoProducto = new DevExpress.XtraReports.UI.XRLabel();
            lblImporteProducto = new DevExpress.XtraReports.UI.XRLabel();
            lblCantidadProducto = new DevExpress.XtraReports.UI.XRLabel();
            lblDescripcionProducto = new DevExpress.XtraReports.UI.XRLabel();
            EncabezadoReporte = new DevExpress.XtraReports.UI.ReportHeaderBand();
            lblTipoDocto = new DevExpress.XtraReports.UI.XRLabel();
            xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            xrPictureBox1 = new DevExpress.XtraReports.UI.XRPictureBox();
            lblTCajero = new DevExpress.XtraReports.UI.XRLabel();
            lblCajero = new DevExpress.XtraReports.UI.XRLabel();
            lblTVendedor = new DevExpress.XtraReports.UI.XRLabel();
            lblVendedor = new DevExpress.XtraReports.UI.XRLabel();
            lblFechaHora = new DevExpress.XtraReports.UI.XRLabel();
            lblTDocto = new DevExpress.XtraReports.UI.XRLabel();
            lblSerieFolio = new DevExpress.XtraReports.UI.XRLabel();
            lblTCaja = new DevExpress.XtraReports.UI.XRLabel();
            lblCaja = new DevExpress.XtraReports.UI.XRLabel();
            lblTRFC = new DevExpress.XtraReports.UI.XRLabel();
            lblRFC = new DevExpress.XtraReports.UI.XRLabel();
            lblEmpresa = new DevExpress.XtraReports.UI.XRLabel();
            lblTEmpresa = new DevExpress.XtraReports.UI.XRLabel();
            lblRazonSocial = new DevExpress.XtraReports.UI.XRLabel();
            PagosTerminalBancaria = new DevExpress.XtraReports.UI.DetailReportBand();
            DetallePagosTerminal = new DevExpress.XtraReports.UI.DetailBand();
            lblReferencia2 = new DevExpress.XtraReports.UI.XRLabel();
            lblReferencia1 = new DevExpress.XtraReports.UI.XRLabel();
            lblBanco = new DevExpress.XtraReports.UI.XRLabel();
            lblTarjeta = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            lblTerminal = new DevExpress.XtraReports.UI.XRLabel();
            HeaderPagosTerminal = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            PieReporte = new DevExpress.XtraReports.UI.GroupFooterBand();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLine4 = new DevExpress.XtraReports.UI.XRLine();
            lblSubTotal = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            lblImpuestos = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            lblDescuento = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            lblTotal = new DevExpress.XtraReports.UI.XRLabel();
            lblCambioTicket = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            BarCode = new DevExpress.XtraReports.UI.XRBarCode();
            Productos = new DevExpress.XtraReports.UI.DetailReportBand();
            DetalleProductos = new DevExpress.XtraReports.UI.DetailBand();
            Pagos = new DevExpress.XtraReports.UI.DetailReportBand();
            DetallePagos = new DevExpress.XtraReports.UI.DetailBand();
            lblFechaHoraPago = new DevExpress.XtraReports.UI.XRLabel();
            lblImporteSinCambio = new DevExpress.XtraReports.UI.XRLabel();
            lblClaveMoneda = new DevExpress.XtraReports.UI.XRLabel();
            lblTCambio = new DevExpress.XtraReports.UI.XRLabel();
            lblFormaPago = new DevExpress.XtraReports.UI.XRLabel();
            HeaderPagos = new DevExpress.XtraReports.UI.ReportHeaderBand();
            xrLine3 = new DevExpress.XtraReports.UI.XRLine();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // MargenSuperior
            // 
            MargenSuperior.Dpi = 254F;
            MargenSuperior.HeightF = 0F;
            MargenSuperior.Name = "MargenSuperior";
            // 
            // MargenInferior
            // 
            MargenInferior.Dpi = 254F;
            MargenInferior.HeightF = 11F;
            MargenInferior.Name = "MargenInferior";
            // 
            // Detalle
            // 
            Detalle.Dpi = 254F;
            Detalle.HeightF = 0.4724894F;
            Detalle.HierarchyPrintOptions.Indent = 50.8F;
            Detalle.Name = "Detalle";
            // 
            // lblDescuentoProducto
            // 
            lblDescuentoProducto.Dpi = 254F;
            lblDescuentoProducto.Font = new System.Drawing.Font("Arial", 7F);
            lblDescuentoProducto.LocationFloat = new DevExpress.Utils.PointFloat(157.1212F, 26.52316F);
            lblDescuentoProducto.Multiline = true;
            lblDescuentoProducto.Name = "lblDescuentoProducto";
            lblDescuentoProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblDescuentoProducto.SizeF = new System.Drawing.SizeF(128.6644F, 26.52295F);
            lblDescuentoProducto.StylePriority.UseFont = false;
            lblDescuentoProducto.Text = "Descuento";
            // 
            // lblImporteProducto
            // 
            lblImporteProducto.Dpi = 254F;
            lblImporteProducto.Font = new System.Drawing.Font("Arial", 7F);
            lblImporteProducto.LocationFloat = new DevExpress.Utils.PointFloat(313.9643F, 26.52301F);
            lblImporteProducto.Multiline = true;
            lblImporteProducto.Name = "lblImporteProducto";
            lblImporteProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblImporteProducto.SizeF = new System.Drawing.SizeF(142.0523F, 26.52295F);
            lblImporteProducto.StylePriority.UseFont = false;
            lblImporteProducto.StylePriority.UseTextAlignment = false;
            lblImporteProducto.Text = "Importe";
            lblImporteProducto.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadProducto
            // 
            lblCantidadProducto.Dpi = 254F;
            lblCantidadProducto.Font = new System.Drawing.Font("Arial", 7F);
            lblCantidadProducto.LocationFloat = new DevExpress.Utils.PointFloat(25.00585F, 26.52316F);
            lblCantidadProducto.Multiline = true;
            lblCantidadProducto.Name = "lblCantidadProducto";
            lblCantidadProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblCantidadProducto.SizeF = new System.Drawing.SizeF(111.8557F, 26.52295F);
            lblCantidadProducto.StylePriority.UseFont = false;
            lblCantidadProducto.Text = "Cantidad";
            // 
            // lblDescripcionProducto
            // 
            lblDescripcionProducto.Dpi = 254F;
            lblDescripcionProducto.Font = new System.Drawing.Font("Arial", 7F);
            lblDescripcionProducto.LocationFloat = new DevExpress.Utils.PointFloat(0.005882807F, 0F);
            lblDescripcionProducto.Multiline = true;
            lblDescripcionProducto.Name = "lblDescripcionProducto";
            lblDescripcionProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblDescripcionProducto.SizeF = new System.Drawing.SizeF(456.0106F, 26.52298F);
            lblDescripcionProducto.StylePriority.UseFont = false;
            lblDescripcionProducto.Text = "Descripcion";
            // 
            // EncabezadoReporte
            // 
            EncabezadoReporte.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblTipoDocto, xrLine1, xrPictureBox1, lblTCajero, lblCajero, lblTVendedor, lblVendedor, lblFechaHora, lblTDocto, lblSerieFolio, lblTCaja, lblCaja, lblTRFC, lblRFC, lblEmpresa, lblTEmpresa, lblRazonSocial });
            EncabezadoReporte.Dpi = 254F;
            EncabezadoReporte.HeightF = 376.48F;
            EncabezadoReporte.Name = "EncabezadoReporte";
            // 
            // lblTipoDocto
            // 
            lblTipoDocto.Dpi = 254F;
            lblTipoDocto.Font = new System.Drawing.Font("Arial", 7F);
            lblTipoDocto.LocationFloat = new DevExpress.Utils.PointFloat(263.99F, 125F);
            lblTipoDocto.Multiline = true;
            lblTipoDocto.Name = "lblTipoDocto";
            lblTipoDocto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTipoDocto.SizeF = new System.Drawing.SizeF(192.0195F, 26.52301F);
            lblTipoDocto.StylePriority.UseFont = false;
            lblTipoDocto.Text = "TDocto";
            // 
            // xrLine1
            // 
            xrLine1.Dpi = 254F;
            xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 365F);
            xrLine1.Name = "xrLine1";
            xrLine1.SizeF = new System.Drawing.SizeF(456.0106F, 11.02417F);
            // 
            // xrPictureBox1
            // 
            xrPictureBox1.Dpi = 254F;
            xrPictureBox1.ImageSource = new DevExpress.XtraPrinting.Drawing.ImageSource("img", resources.GetString("xrPictureBox1.ImageSource"));
            xrPictureBox1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 12.28422F);
            xrPictureBox1.Name = "xrPictureBox1";
            xrPictureBox1.SizeF = new System.Drawing.SizeF(439.9998F, 105.9594F);
            xrPictureBox1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // lblTCajero
            // 
            lblTCajero.Dpi = 254F;
            lblTCajero.Font = new System.Drawing.Font("Arial", 7F);
            lblTCajero.LocationFloat = new DevExpress.Utils.PointFloat(0F, 335F);
            lblTCajero.Multiline = true;
            lblTCajero.Name = "lblTCajero";
            lblTCajero.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTCajero.SizeF = new System.Drawing.SizeF(167.7917F, 26.52298F);
            lblTCajero.StylePriority.UseFont = false;
            lblTCajero.Text = "CAJERO:";
            // 
            // lblCajero
            // 
            lblCajero.Dpi = 254F;
            lblCajero.Font = new System.Drawing.Font("Arial", 7F);
            lblCajero.LocationFloat = new DevExpress.Utils.PointFloat(181.51F, 335F);
            lblCajero.Multiline = true;
            lblCajero.Name = "lblCajero";
            lblCajero.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblCajero.SizeF = new System.Drawing.SizeF(274.5065F, 26.52307F);
            lblCajero.StylePriority.UseFont = false;
            lblCajero.Text = "Cajero";
            // 
            // lblTVendedor
            // 
            lblTVendedor.Dpi = 254F;
            lblTVendedor.Font = new System.Drawing.Font("Arial", 7F);
            lblTVendedor.LocationFloat = new DevExpress.Utils.PointFloat(0F, 305F);
            lblTVendedor.Multiline = true;
            lblTVendedor.Name = "lblTVendedor";
            lblTVendedor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTVendedor.SizeF = new System.Drawing.SizeF(167.7917F, 26.52292F);
            lblTVendedor.StylePriority.UseFont = false;
            lblTVendedor.Text = "VENDEDOR:";
            // 
            // lblVendedor
            // 
            lblVendedor.Dpi = 254F;
            lblVendedor.Font = new System.Drawing.Font("Arial", 7F);
            lblVendedor.LocationFloat = new DevExpress.Utils.PointFloat(181.51F, 305F);
            lblVendedor.Multiline = true;
            lblVendedor.Name = "lblVendedor";
            lblVendedor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblVendedor.SizeF = new System.Drawing.SizeF(274.5065F, 26.52298F);
            lblVendedor.StylePriority.UseFont = false;
            lblVendedor.Text = "Vendedor";
            // 
            // lblFechaHora
            // 
            lblFechaHora.Dpi = 254F;
            lblFechaHora.Font = new System.Drawing.Font("Arial", 7F);
            lblFechaHora.LocationFloat = new DevExpress.Utils.PointFloat(0F, 275F);
            lblFechaHora.Multiline = true;
            lblFechaHora.Name = "lblFechaHora";
            lblFechaHora.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblFechaHora.SizeF = new System.Drawing.SizeF(456.0106F, 26.52301F);
            lblFechaHora.StylePriority.UseFont = false;
            lblFechaHora.Text = "FECHAHORA";
            // 
            // lblTDocto
            // 
            lblTDocto.Dpi = 254F;
            lblTDocto.Font = new System.Drawing.Font("Arial", 7F);
            lblTDocto.LocationFloat = new DevExpress.Utils.PointFloat(0F, 245F);
            lblTDocto.Multiline = true;
            lblTDocto.Name = "lblTDocto";
            lblTDocto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTDocto.SizeF = new System.Drawing.SizeF(167.7917F, 26.52295F);
            lblTDocto.StylePriority.UseFont = false;
            lblTDocto.Text = "DOCTO:";
            // 
            // lblSerieFolio
            // 
            lblSerieFolio.Dpi = 254F;
            lblSerieFolio.Font = new System.Drawing.Font("Arial", 7F);
            lblSerieFolio.LocationFloat = new DevExpress.Utils.PointFloat(181.51F, 245F);
            lblSerieFolio.Multiline = true;
            lblSerieFolio.Name = "lblSerieFolio";
            lblSerieFolio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblSerieFolio.SizeF = new System.Drawing.SizeF(274.5021F, 26.52295F);
            lblSerieFolio.StylePriority.UseFont = false;
            lblSerieFolio.Text = "Serie/Folio";
            // 
            // lblTCaja
            // 
            lblTCaja.Dpi = 254F;
            lblTCaja.Font = new System.Drawing.Font("Arial", 7F);
            lblTCaja.LocationFloat = new DevExpress.Utils.PointFloat(0F, 215F);
            lblTCaja.Multiline = true;
            lblTCaja.Name = "lblTCaja";
            lblTCaja.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTCaja.SizeF = new System.Drawing.SizeF(167.7917F, 26.52304F);
            lblTCaja.StylePriority.UseFont = false;
            lblTCaja.Text = "CAJA:";
            // 
            // lblCaja
            // 
            lblCaja.Dpi = 254F;
            lblCaja.Font = new System.Drawing.Font("Arial", 7F);
            lblCaja.LocationFloat = new DevExpress.Utils.PointFloat(181.51F, 215F);
            lblCaja.Multiline = true;
            lblCaja.Name = "lblCaja";
            lblCaja.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblCaja.SizeF = new System.Drawing.SizeF(274.5065F, 26.52298F);
            lblCaja.StylePriority.UseFont = false;
            lblCaja.Text = "Caja";
            // 
            // lblTRFC
            // 
            lblTRFC.Dpi = 254F;
            lblTRFC.Font = new System.Drawing.Font("Arial", 7F);
            lblTRFC.LocationFloat = new DevExpress.Utils.PointFloat(0F, 185F);
            lblTRFC.Multiline = true;
            lblTRFC.Name = "lblTRFC";
            lblTRFC.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTRFC.SizeF = new System.Drawing.SizeF(167.7917F, 26.52298F);
            lblTRFC.StylePriority.UseFont = false;
            lblTRFC.Text = "RFC:";
            // 
            // lblRFC
            // 
            lblRFC.Dpi = 254F;
            lblRFC.Font = new System.Drawing.Font("Arial", 7F);
            lblRFC.LocationFloat = new DevExpress.Utils.PointFloat(181.51F, 185F);
            lblRFC.Multiline = true;
            lblRFC.Name = "lblRFC";
            lblRFC.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblRFC.SizeF = new System.Drawing.SizeF(274.5065F, 26.5228F);
            lblRFC.StylePriority.UseFont = false;
            lblRFC.Text = "RFC";
            // 
            // lblEmpresa
            // 
            lblEmpresa.Dpi = 254F;
            lblEmpresa.Font = new System.Drawing.Font("Arial", 7F);
            lblEmpresa.LocationFloat = new DevExpress.Utils.PointFloat(181.51F, 155F);
            lblEmpresa.Multiline = true;
            lblEmpresa.Name = "lblEmpresa";
            lblEmpresa.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblEmpresa.SizeF = new System.Drawing.SizeF(274.5065F, 26.52299F);
            lblEmpresa.StylePriority.UseFont = false;
            lblEmpresa.Text = "Empresa";
            // 
            // lblTEmpresa
            // 
            lblTEmpresa.Dpi = 254F;
            lblTEmpresa.Font = new System.Drawing.Font("Arial", 7F);
            lblTEmpresa.LocationFloat = new DevExpress.Utils.PointFloat(0F, 155F);
            lblTEmpresa.Multiline = true;
            lblTEmpresa.Name = "lblTEmpresa";
            lblTEmpresa.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTEmpresa.SizeF = new System.Drawing.SizeF(167.7917F, 26.52301F);
            lblTEmpresa.StylePriority.UseFont = false;
            lblTEmpresa.Text = "EMPRESA:";
            // 
            // lblRazonSocial
            // 
            lblRazonSocial.Dpi = 254F;
            lblRazonSocial.Font = new System.Drawing.Font("Arial", 7F);
            lblRazonSocial.LocationFloat = new DevExpress.Utils.PointFloat(0F, 125F);
            lblRazonSocial.Multiline = true;
            lblRazonSocial.Name = "lblRazonSocial";
            lblRazonSocial.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblRazonSocial.SizeF = new System.Drawing.SizeF(246.9732F, 26.52301F);
            lblRazonSocial.StylePriority.UseFont = false;
            lblRazonSocial.Text = "RAZON SOCIAL";
            // 
            // PagosTerminalBancaria
            // 
            PagosTerminalBancaria.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { DetallePagosTerminal, HeaderPagosTerminal, PieReporte });
            PagosTerminalBancaria.Dpi = 254F;
            PagosTerminalBancaria.Level = 2;
            PagosTerminalBancaria.Name = "PagosTerminalBancaria";
            PagosTerminalBancaria.PageBreak = DevExpress.XtraReports.UI.PageBreak.BeforeBandExceptFirstEntry;
            // 
            // DetallePagosTerminal
            // 
            DetallePagosTerminal.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblReferencia2, lblReferencia1, lblBanco, lblTarjeta, xrLabel10, xrLabel9, xrLabel8, xrLabel6, lblTerminal });
            DetallePagosTerminal.Dpi = 254F;
            DetallePagosTerminal.HeightF = 154.9468F;
            DetallePagosTerminal.HierarchyPrintOptions.Indent = 50.8F;
            DetallePagosTerminal.Name = "DetallePagosTerminal";
            // 
            // lblReferencia2
            // 
            lblReferencia2.Dpi = 254F;
            lblReferencia2.Font = new System.Drawing.Font("Arial", 6F);
            lblReferencia2.LocationFloat = new DevExpress.Utils.PointFloat(239.93F, 124.6078F);
            lblReferencia2.Multiline = true;
            lblReferencia2.Name = "lblReferencia2";
            lblReferencia2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblReferencia2.SizeF = new System.Drawing.SizeF(216.0778F, 26.52295F);
            lblReferencia2.StylePriority.UseFont = false;
            lblReferencia2.StylePriority.UseTextAlignment = false;
            lblReferencia2.Text = "Referencia 2";
            lblReferencia2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblReferencia1
            // 
            lblReferencia1.Dpi = 254F;
            lblReferencia1.Font = new System.Drawing.Font("Arial", 6F);
            lblReferencia1.LocationFloat = new DevExpress.Utils.PointFloat(239.93F, 96.08784F);
            lblReferencia1.Multiline = true;
            lblReferencia1.Name = "lblReferencia1";
            lblReferencia1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblReferencia1.SizeF = new System.Drawing.SizeF(216.0778F, 26.52295F);
            lblReferencia1.StylePriority.UseFont = false;
            lblReferencia1.StylePriority.UseTextAlignment = false;
            lblReferencia1.Text = "Referencia 1";
            lblReferencia1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblBanco
            // 
            lblBanco.Dpi = 254F;
            lblBanco.Font = new System.Drawing.Font("Arial", 6F);
            lblBanco.LocationFloat = new DevExpress.Utils.PointFloat(239.9326F, 67.56786F);
            lblBanco.Multiline = true;
            lblBanco.Name = "lblBanco";
            lblBanco.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblBanco.SizeF = new System.Drawing.SizeF(216.0791F, 26.52295F);
            lblBanco.StylePriority.UseFont = false;
            lblBanco.StylePriority.UseTextAlignment = false;
            lblBanco.Text = "Banco";
            lblBanco.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTarjeta
            // 
            lblTarjeta.Dpi = 254F;
            lblTarjeta.Font = new System.Drawing.Font("Arial", 6F);
            lblTarjeta.LocationFloat = new DevExpress.Utils.PointFloat(239.933F, 39.04787F);
            lblTarjeta.Multiline = true;
            lblTarjeta.Name = "lblTarjeta";
            lblTarjeta.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTarjeta.SizeF = new System.Drawing.SizeF(216.0787F, 26.52295F);
            lblTarjeta.StylePriority.UseFont = false;
            lblTarjeta.StylePriority.UseTextAlignment = false;
            lblTarjeta.Text = "Tarjeta";
            lblTarjeta.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel10
            // 
            xrLabel10.Dpi = 254F;
            xrLabel10.Font = new System.Drawing.Font("Arial", 6F);
            xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(46.22F, 124.6078F);
            xrLabel10.Multiline = true;
            xrLabel10.Name = "xrLabel10";
            xrLabel10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel10.SizeF = new System.Drawing.SizeF(168.7312F, 26.52295F);
            xrLabel10.StylePriority.UseFont = false;
            xrLabel10.StylePriority.UseTextAlignment = false;
            xrLabel10.Text = "REFERENCIA 2";
            xrLabel10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel9
            // 
            xrLabel9.Dpi = 254F;
            xrLabel9.Font = new System.Drawing.Font("Arial", 6F);
            xrLabel9.LocationFloat = new DevExpress.Utils.PointFloat(46.22F, 96.08784F);
            xrLabel9.Multiline = true;
            xrLabel9.Name = "xrLabel9";
            xrLabel9.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel9.SizeF = new System.Drawing.SizeF(168.7312F, 26.52295F);
            xrLabel9.StylePriority.UseFont = false;
            xrLabel9.StylePriority.UseTextAlignment = false;
            xrLabel9.Text = "REFERENCIA 1";
            xrLabel9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel8
            // 
            xrLabel8.Dpi = 254F;
            xrLabel8.Font = new System.Drawing.Font("Arial", 6F);
            xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(46.21742F, 67.56784F);
            xrLabel8.Multiline = true;
            xrLabel8.Name = "xrLabel8";
            xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel8.SizeF = new System.Drawing.SizeF(168.7312F, 26.52295F);
            xrLabel8.StylePriority.UseFont = false;
            xrLabel8.StylePriority.UseTextAlignment = false;
            xrLabel8.Text = "BANCO";
            xrLabel8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel6
            // 
            xrLabel6.Dpi = 254F;
            xrLabel6.Font = new System.Drawing.Font("Arial", 6F);
            xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(46.21778F, 39.04784F);
            xrLabel6.Multiline = true;
            xrLabel6.Name = "xrLabel6";
            xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel6.SizeF = new System.Drawing.SizeF(168.7312F, 26.52295F);
            xrLabel6.StylePriority.UseFont = false;
            xrLabel6.StylePriority.UseTextAlignment = false;
            xrLabel6.Text = "TARJETA";
            xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTerminal
            // 
            lblTerminal.Dpi = 254F;
            lblTerminal.Font = new System.Drawing.Font("Arial", 6F);
            lblTerminal.LocationFloat = new DevExpress.Utils.PointFloat(46.22F, 5F);
            lblTerminal.Multiline = true;
            lblTerminal.Name = "lblTerminal";
            lblTerminal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTerminal.SizeF = new System.Drawing.SizeF(409.7943F, 26.52295F);
            lblTerminal.StylePriority.UseFont = false;
            lblTerminal.StylePriority.UseTextAlignment = false;
            lblTerminal.Text = "TERMINAL";
            lblTerminal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // HeaderPagosTerminal
            // 
            HeaderPagosTerminal.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLine2 });
            HeaderPagosTerminal.Dpi = 254F;
            HeaderPagosTerminal.HeightF = 6F;
            HeaderPagosTerminal.Name = "HeaderPagosTerminal";
            // 
            // xrLine2
            // 
            xrLine2.Dpi = 254F;
            xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLine2.Name = "xrLine2";
            xrLine2.SizeF = new System.Drawing.SizeF(456.01F, 5F);
            // 
            // PieReporte
            // 
            PieReporte.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel2, xrLine4, lblSubTotal, xrLabel1, lblImpuestos, xrLabel3, xrLabel5, lblDescuento, xrLabel7, lblTotal, lblCambioTicket, xrLabel4, BarCode });
            PieReporte.Dpi = 254F;
            PieReporte.HeightF = 390.9134F;
            PieReporte.Name = "PieReporte";
            // 
            // xrLabel2
            // 
            xrLabel2.Dpi = 254F;
            xrLabel2.Font = new System.Drawing.Font("Arial", 6F);
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 330F);
            xrLabel2.Multiline = true;
            xrLabel2.Name = "xrLabel2";
            xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel2.SizeF = new System.Drawing.SizeF(456.0102F, 58.42F);
            xrLabel2.StylePriority.UseFont = false;
            xrLabel2.StylePriority.UseTextAlignment = false;
            xrLabel2.Text = "¡GRACIAS POR SU COMPRA!\r\nVUELVA PRONTO";
            xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLine4
            // 
            xrLine4.Dpi = 254F;
            xrLine4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 8.002525F);
            xrLine4.Name = "xrLine4";
            xrLine4.SizeF = new System.Drawing.SizeF(456.0107F, 11.02417F);
            // 
            // lblSubTotal
            // 
            lblSubTotal.Dpi = 254F;
            lblSubTotal.Font = new System.Drawing.Font("Arial", 7F);
            lblSubTotal.LocationFloat = new DevExpress.Utils.PointFloat(257.66F, 180F);
            lblSubTotal.Multiline = true;
            lblSubTotal.Name = "lblSubTotal";
            lblSubTotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblSubTotal.SizeF = new System.Drawing.SizeF(198.35F, 26.52296F);
            lblSubTotal.StylePriority.UseFont = false;
            lblSubTotal.StylePriority.UseTextAlignment = false;
            lblSubTotal.Text = "Sub Total";
            lblSubTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel1
            // 
            xrLabel1.Dpi = 254F;
            xrLabel1.Font = new System.Drawing.Font("Arial", 7F);
            xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(78.24F, 180F);
            xrLabel1.Multiline = true;
            xrLabel1.Name = "xrLabel1";
            xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel1.SizeF = new System.Drawing.SizeF(168.7312F, 26.52295F);
            xrLabel1.StylePriority.UseFont = false;
            xrLabel1.StylePriority.UseTextAlignment = false;
            xrLabel1.Text = "SUBTOTAL";
            xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblImpuestos
            // 
            lblImpuestos.Dpi = 254F;
            lblImpuestos.Font = new System.Drawing.Font("Arial", 7F);
            lblImpuestos.LocationFloat = new DevExpress.Utils.PointFloat(257.66F, 210F);
            lblImpuestos.Multiline = true;
            lblImpuestos.Name = "lblImpuestos";
            lblImpuestos.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblImpuestos.SizeF = new System.Drawing.SizeF(198.3492F, 26.51999F);
            lblImpuestos.StylePriority.UseFont = false;
            lblImpuestos.StylePriority.UseTextAlignment = false;
            lblImpuestos.Text = "Impuestos";
            lblImpuestos.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel3
            // 
            xrLabel3.Dpi = 254F;
            xrLabel3.Font = new System.Drawing.Font("Arial", 7F);
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(78.24F, 210F);
            xrLabel3.Multiline = true;
            xrLabel3.Name = "xrLabel3";
            xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel3.SizeF = new System.Drawing.SizeF(168.7309F, 26.52295F);
            xrLabel3.StylePriority.UseFont = false;
            xrLabel3.StylePriority.UseTextAlignment = false;
            xrLabel3.Text = "IMPUESTOS";
            xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel5
            // 
            xrLabel5.Dpi = 254F;
            xrLabel5.Font = new System.Drawing.Font("Arial", 7F);
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(78.24F, 240F);
            xrLabel5.Multiline = true;
            xrLabel5.Name = "xrLabel5";
            xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel5.SizeF = new System.Drawing.SizeF(168.7311F, 26.52295F);
            xrLabel5.StylePriority.UseFont = false;
            xrLabel5.StylePriority.UseTextAlignment = false;
            xrLabel5.Text = "DESCUENTO";
            xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblDescuento
            // 
            lblDescuento.Dpi = 254F;
            lblDescuento.Font = new System.Drawing.Font("Arial", 7F);
            lblDescuento.LocationFloat = new DevExpress.Utils.PointFloat(257.66F, 240F);
            lblDescuento.Multiline = true;
            lblDescuento.Name = "lblDescuento";
            lblDescuento.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblDescuento.SizeF = new System.Drawing.SizeF(198.3505F, 26.5229F);
            lblDescuento.StylePriority.UseFont = false;
            lblDescuento.StylePriority.UseTextAlignment = false;
            lblDescuento.Text = "Descuento";
            lblDescuento.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel7
            // 
            xrLabel7.Dpi = 254F;
            xrLabel7.Font = new System.Drawing.Font("Arial", 7F);
            xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(78.24F, 270F);
            xrLabel7.Multiline = true;
            xrLabel7.Name = "xrLabel7";
            xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel7.SizeF = new System.Drawing.SizeF(168.7311F, 26.52295F);
            xrLabel7.StylePriority.UseFont = false;
            xrLabel7.StylePriority.UseTextAlignment = false;
            xrLabel7.Text = "TOTAL";
            xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTotal
            // 
            lblTotal.Dpi = 254F;
            lblTotal.Font = new System.Drawing.Font("Arial", 7F);
            lblTotal.LocationFloat = new DevExpress.Utils.PointFloat(257.66F, 270F);
            lblTotal.Multiline = true;
            lblTotal.Name = "lblTotal";
            lblTotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTotal.SizeF = new System.Drawing.SizeF(198.35F, 26.52F);
            lblTotal.StylePriority.UseFont = false;
            lblTotal.StylePriority.UseTextAlignment = false;
            lblTotal.Text = "Total";
            lblTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCambioTicket
            // 
            lblCambioTicket.Dpi = 254F;
            lblCambioTicket.Font = new System.Drawing.Font("Arial", 7F);
            lblCambioTicket.LocationFloat = new DevExpress.Utils.PointFloat(257.66F, 300F);
            lblCambioTicket.Multiline = true;
            lblCambioTicket.Name = "lblCambioTicket";
            lblCambioTicket.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblCambioTicket.SizeF = new System.Drawing.SizeF(198.35F, 26.52F);
            lblCambioTicket.StylePriority.UseFont = false;
            lblCambioTicket.StylePriority.UseTextAlignment = false;
            lblCambioTicket.Text = "Cambio";
            lblCambioTicket.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel4
            // 
            xrLabel4.Dpi = 254F;
            xrLabel4.Font = new System.Drawing.Font("Arial", 7F);
            xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(78.24F, 300F);
            xrLabel4.Multiline = true;
            xrLabel4.Name = "xrLabel4";
            xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel4.SizeF = new System.Drawing.SizeF(168.7311F, 26.52295F);
            xrLabel4.StylePriority.UseFont = false;
            xrLabel4.StylePriority.UseTextAlignment = false;
            xrLabel4.Text = "CAMBIO";
            xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // BarCode
            // 
            BarCode.AnchorHorizontal = DevExpress.XtraReports.UI.HorizontalAnchorStyles.Both;
            BarCode.AutoModule = true;
            BarCode.Dpi = 254F;
            BarCode.LocationFloat = new DevExpress.Utils.PointFloat(0F, 35.00001F);
            BarCode.Module = 5.08F;
            BarCode.Name = "BarCode";
            BarCode.Padding = new DevExpress.XtraPrinting.PaddingInfo(26, 26, 0, 0, 254F);
            BarCode.SizeF = new System.Drawing.SizeF(456.0074F, 140F);
            BarCode.StylePriority.UseTextAlignment = false;
            BarCode.Symbology = code128Generator1;
            BarCode.Text = "54548277 545433155454 66 54";
            BarCode.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            // 
            // Productos
            // 
            Productos.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { DetalleProductos });
            Productos.Dpi = 254F;
            Productos.Level = 0;
            Productos.Name = "Productos";
            // 
            // DetalleProductos
            // 
            DetalleProductos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblImporteProducto, lblCantidadProducto, lblDescuentoProducto, lblDescripcionProducto });
            DetalleProductos.Dpi = 254F;
            DetalleProductos.HeightF = 53.83005F;
            DetalleProductos.HierarchyPrintOptions.Indent = 50.8F;
            DetalleProductos.Name = "DetalleProductos";
            // 
            // Pagos
            // 
            Pagos.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { DetallePagos, HeaderPagos });
            Pagos.Dpi = 254F;
            Pagos.Level = 1;
            Pagos.Name = "Pagos";
            // 
            // DetallePagos
            // 
            DetallePagos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblFechaHoraPago, lblImporteSinCambio, lblClaveMoneda, lblTCambio, lblFormaPago });
            DetallePagos.Dpi = 254F;
            DetallePagos.HeightF = 58.14587F;
            DetallePagos.HierarchyPrintOptions.Indent = 50.8F;
            DetallePagos.Name = "DetallePagos";
            // 
            // lblFechaHoraPago
            // 
            lblFechaHoraPago.Dpi = 254F;
            lblFechaHoraPago.Font = new System.Drawing.Font("Arial", 7F);
            lblFechaHoraPago.LocationFloat = new DevExpress.Utils.PointFloat(218F, 30F);
            lblFechaHoraPago.Multiline = true;
            lblFechaHoraPago.Name = "lblFechaHoraPago";
            lblFechaHoraPago.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblFechaHoraPago.SizeF = new System.Drawing.SizeF(238.0166F, 26.52301F);
            lblFechaHoraPago.StylePriority.UseFont = false;
            lblFechaHoraPago.Text = "Fecha";
            // 
            // lblImporteSinCambio
            // 
            lblImporteSinCambio.Dpi = 254F;
            lblImporteSinCambio.Font = new System.Drawing.Font("Arial", 7F);
            lblImporteSinCambio.LocationFloat = new DevExpress.Utils.PointFloat(22.93F, 30F);
            lblImporteSinCambio.Multiline = true;
            lblImporteSinCambio.Name = "lblImporteSinCambio";
            lblImporteSinCambio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblImporteSinCambio.SizeF = new System.Drawing.SizeF(192.0195F, 26.52301F);
            lblImporteSinCambio.StylePriority.UseFont = false;
            lblImporteSinCambio.Text = "Importe";
            // 
            // lblClaveMoneda
            // 
            lblClaveMoneda.Dpi = 254F;
            lblClaveMoneda.Font = new System.Drawing.Font("Arial", 7F);
            lblClaveMoneda.LocationFloat = new DevExpress.Utils.PointFloat(353.536F, 0F);
            lblClaveMoneda.Multiline = true;
            lblClaveMoneda.Name = "lblClaveMoneda";
            lblClaveMoneda.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblClaveMoneda.SizeF = new System.Drawing.SizeF(102.4805F, 26.52301F);
            lblClaveMoneda.StylePriority.UseFont = false;
            lblClaveMoneda.Text = "Clave m";
            // 
            // lblTCambio
            // 
            lblTCambio.Dpi = 254F;
            lblTCambio.Font = new System.Drawing.Font("Arial", 7F);
            lblTCambio.LocationFloat = new DevExpress.Utils.PointFloat(228.7145F, 1.144409E-05F);
            lblTCambio.Multiline = true;
            lblTCambio.Name = "lblTCambio";
            lblTCambio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblTCambio.SizeF = new System.Drawing.SizeF(107.3528F, 26.52301F);
            lblTCambio.StylePriority.UseFont = false;
            lblTCambio.Text = "Tcambio";
            // 
            // lblFormaPago
            // 
            lblFormaPago.Dpi = 254F;
            lblFormaPago.Font = new System.Drawing.Font("Arial", 7F);
            lblFormaPago.LocationFloat = new DevExpress.Utils.PointFloat(22.93F, 1.144409E-05F);
            lblFormaPago.Multiline = true;
            lblFormaPago.Name = "lblFormaPago";
            lblFormaPago.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblFormaPago.SizeF = new System.Drawing.SizeF(192.0195F, 26.52301F);
            lblFormaPago.StylePriority.UseFont = false;
            lblFormaPago.Text = "Efectivo";
            // 
            // HeaderPagos
            // 
            HeaderPagos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLine3 });
            HeaderPagos.Dpi = 254F;
            HeaderPagos.HeightF = 6F;
            HeaderPagos.Name = "HeaderPagos";
            // 
            // xrLine3
            // 
            xrLine3.Dpi = 254F;
            xrLine3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLine3.Name = "xrLine3";
            xrLine3.SizeF = new System.Drawing.SizeF(456.0107F, 5F);
            // 
            // DramelinReportTemplateTicket58mm
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { MargenSuperior, MargenInferior, Detalle, EncabezadoReporte, PagosTerminalBancaria, Productos, Pagos });
            DisplayName = "Plantilla Para Ticket 58mm";
            Dpi = 254F;
            Font = new System.Drawing.Font("Arial", 7F);
            Margins = new System.Drawing.Printing.Margins(0, 0, 0, 11);
            PageHeight = 2794;
            PageWidth = 500;
            PaperKind = System.Drawing.Printing.PaperKind.Custom;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            RollPaper = true;
            SnapGridSize = 25F;
            Version = "22.1";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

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
        /// <summary>
        /// Level 2 places terminal payments after products (level 0) and payments (level 1);
        /// PieReporte belongs to this band, so totals, change and the barcode print at its end, and
        /// each entry after the first starts on a new page.
        /// </summary>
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
        private DevExpress.XtraReports.UI.XRLine xrLine2;
        /// <summary>
        /// Level 0 makes the product lines the first detail section printed after the report
        /// header.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand Productos;
        private DevExpress.XtraReports.UI.DetailBand DetalleProductos;
        /// <summary>
        /// Level 1 prints payments after the products and before the terminal payments.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand Pagos;
        private DevExpress.XtraReports.UI.DetailBand DetallePagos;
        private DevExpress.XtraReports.UI.XRLabel lblTipoDocto;
        private DevExpress.XtraReports.UI.XRLabel lblFechaHoraPago;
        private DevExpress.XtraReports.UI.XRLabel lblImporteSinCambio;
        private DevExpress.XtraReports.UI.XRLabel lblClaveMoneda;
        private DevExpress.XtraReports.UI.XRLabel lblTCambio;
        private DevExpress.XtraReports.UI.XRLabel lblFormaPago;
        private DevExpress.XtraReports.UI.ReportHeaderBand HeaderPagos;
        private DevExpress.XtraReports.UI.XRLine xrLine3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLine xrLine4;
        private DevExpress.XtraReports.UI.XRLabel lblSubTotal;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel lblImpuestos;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel lblDescuento;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel lblTotal;
        private DevExpress.XtraReports.UI.XRLabel lblCambioTicket;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        /// <summary>
        /// Code128 barcode in the footer; its text is placeholder design data, and this control is
        /// the one handed to OnInitialize from both constructors.
        /// </summary>
        private DevExpress.XtraReports.UI.XRBarCode BarCode;
        /// <summary>
        /// Footer band inside the terminal payments report holding the totals labels, the closing
        /// message and the barcode.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupFooterBand PieReporte;
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}

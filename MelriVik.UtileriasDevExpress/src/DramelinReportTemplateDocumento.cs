/*
 * Builds a DevExpress sales-document report. InitializeComponent lays out the controls, and the
 * three-argument constructor attaches the data bindings at run time. That constructor passes the
 * token, session and requested report to the DramelinXtraReport base and creates the designer
 * controls. Only when both token and session are non-null does it bind header, customer, product,
 * payment and total labels to paths under the report's DataSource and hide sales-only parts for
 * other document types. The three detail report bands read that same DataSource at that moment,
 * each with its own data member, and both constructors end by handing the BarCode control to
 * OnInitialize.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MelriVik.UtileriasDevExpress.Entidades;
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Web;

namespace MelriVik.UtileriasDevExpress
{
    /// <summary>
    /// The fields below are created and positioned by InitializeComponent; the runtime constructor
    /// only adds ExpressionBindings, format strings and data members to them.
    /// </summary>
    public class DramelinReportTemplateDocumento : DramelinXtraReport
    {
        #region Constructores

        /// <summary>
        /// Builds the designer layout without any bindings, so every label keeps its designer Text,
        /// but it still passes the barcode to OnInitialize.
        /// </summary>
        public DramelinReportTemplateDocumento()
        {
            InitializeComponent();

            OnInitialize(new InitializeEventArgs()
            {
                BarCode = BarCode
            });
        }

        /// <summary>
        /// InitializeComponent has to run before the mapping below, because every control field is
        /// null until it creates them.
        /// </summary>
        public DramelinReportTemplateDocumento(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado) : base(Token, Sesion, ReporteSolicitado)
        {            
            InitializeComponent();

            // If either Token or Sesion is null, the report keeps only the designer layout and
            // this constructor never calls OnInitialize.
            if (Token != null && Sesion != null)
            {
                #region { Mapeo de Controles En Tiempo De Ejecución }

                // Each binding is evaluated against the current record of the report's DataSource;
                // [Vendedor.Alias] reads the Alias member of that record's Vendedor object.
                lblVendedor.ExpressionBindings.Add(new ExpressionBinding("Text", "[Vendedor.Alias]"));
                lblCajero.ExpressionBindings.Add(new ExpressionBinding("Text", "[Cajero.Alias]"));
                lblCaja.ExpressionBindings.Add(new ExpressionBinding("Text", "[Caja.Nombre]"));

                lblTipoDocumento.ExpressionBindings.Add(new ExpressionBinding("Text", "[Documento.TipoDocto]"));

                // Datos Emisor
                lblEmisorRazonSocial.ExpressionBindings.Add(new ExpressionBinding("Text", "[Empresa.Nombre]"));
                lblEmisorRfc.ExpressionBindings.Add(new ExpressionBinding("Text", "[Empresa.Rfc]"));
                // A literal prefix is concatenated to the key, so a RegimenFiscal of X prints as
                // "Clave Régimen Fiscal: X".
                lblRegimenFiscal.ExpressionBindings.Add(new ExpressionBinding("Text", "'Clave Régimen Fiscal: ' + [Empresa.RegimenFiscal]"));

                // Series and folio are joined with no separator between them.
                lblSerieFolio.ExpressionBindings.Add(new ExpressionBinding("Text", "[Documento.Serie] + [Documento.Folio]"));
                lblFecha.ExpressionBindings.Add(new ExpressionBinding("Text", "[Documento.FechaHoraAlta]"));
                // Only day, month and year are shown, so the time part of FechaHoraAlta is
                // dropped.
                lblFecha.TextFormatString = "{0:dd/MM/yyyy}";

                // Datos Receptor
                lblReceptorRazonSocial.ExpressionBindings.Add(new ExpressionBinding("Text", "[Cliente.RazonSocial]"));
                lblReceptorRfc.ExpressionBindings.Add(new ExpressionBinding("Text", "[Cliente.RFC]"));
                // Street, exterior and interior numbers are joined by single spaces, so an empty
                // interior number leaves a trailing space.
                lblReceptorDomicilio.ExpressionBindings.Add(new ExpressionBinding("Text", "[Cliente.Calle] + ' ' + [Cliente.NoExt] + ' ' + [Cliente.NoInt]"));
                lblReceptorColonia.ExpressionBindings.Add(new ExpressionBinding("Text", "[Cliente.Colonia]"));
                lblReceptorCiudad.ExpressionBindings.Add(new ExpressionBinding("Text", "[Cliente.Ciudad.Nombre]"));
                lblReceptorCP.ExpressionBindings.Add(new ExpressionBinding("Text", "[Cliente.CP]"));
                lblReceptorTelefono.ExpressionBindings.Add(new ExpressionBinding("Text", "[Cliente.Telefono1]"));

                // Productos
                lblObservaciones.ExpressionBindings.Add(new ExpressionBinding("Text", "[Documento.Observaciones]"));

                // Giving the band the report's DataSource plus a collection name makes its detail
                // band repeat once per element of DetalleDocumento. Print order among the three
                // detail report bands follows their Level (Productos 0, Pagos 1,
                // PagosTerminalBancaria 2), not their order in Bands.
                Productos.DataSource = DataSource;
                Productos.DataMember = "DetalleDocumento";
                // Lines with DetalleEliminado False always pass. Deleted lines pass only when the
                // RegistrosEliminados parameter is True, since for them the first test fails and
                // True = ?RegistrosEliminados decides.
                Productos.FilterString = "[DetalleEliminado] = False Or [DetalleEliminado] = ?RegistrosEliminados";

                lblDescripcionProducto.ExpressionBindings.Add(new ExpressionBinding("Text", "DetalleDocumento.Producto.Producto"));
                lblCantidadProducto.ExpressionBindings.Add(new ExpressionBinding("Text", "DetalleDocumento.Cantidad"));
                lblCantidadProducto.TextFormatString = "{0:N2}";
                lblPrecioUnitarioProducto.ExpressionBindings.Add(new ExpressionBinding("Text", "DetalleDocumento.PrecioUnitario"));
                lblPrecioUnitarioProducto.TextFormatString = "{0:N2}";
                lblDescuentoProducto.ExpressionBindings.Add(new ExpressionBinding("Text", "DetalleDocumento.PorcDescuento"));
                // The percentage is formatted with two decimals and a literal suffix, so 12.5
                // prints as "12.50 %" with the current culture's decimal separator.
                lblDescuentoProducto.TextFormatString = "{0:N2} %";
                lblImporteProducto.ExpressionBindings.Add(new ExpressionBinding("Text", "DetalleDocumento.Importe"));
                lblImporteProducto.TextFormatString = "{0:N2}";

                // Payment rows come from the Pagos member of the same DataSource, one detail band
                // per payment.
                Pagos.DataSource = DataSource;
                Pagos.DataMember = "Pagos";

                lblFormaPago.ExpressionBindings.Add(new ExpressionBinding("Text", "[Pagos.FormaPago]"));
                lblTCambio.ExpressionBindings.Add(new ExpressionBinding("Text", "[Pagos.TipoCambio]"));
                lblClaveMoneda.ExpressionBindings.Add(new ExpressionBinding("Text", "[Pagos.ClaveMoneda]"));
                lblImporteSinCambio.ExpressionBindings.Add(new ExpressionBinding("Text", "[Pagos.ImporteSinCambio]"));
                lblImporteSinCambio.TextFormatString = "{0:C2}";
                lblFechaHoraPago.ExpressionBindings.Add(new ExpressionBinding("Text", "[Pagos.FechaHora]"));
                // Payments show the full date with 24-hour time, unlike the document date, which
                // shows only the date.
                lblFechaHoraPago.TextFormatString = "{0:dd/MM/yyyy HH:mm:ss}";

                PagosTerminalBancaria.DataSource = DataSource;
                PagosTerminalBancaria.DataMember = "PagosTerminalesBancarias";

                lblTipoTarjeta.ExpressionBindings.Add(new ExpressionBinding("Text", "[PagosTerminalesBancarias.Terminal]"));
                lblTarjeta.ExpressionBindings.Add(new ExpressionBinding("Text", "[PagosTerminalesBancarias.Tarjeta]"));
                lblBanco.ExpressionBindings.Add(new ExpressionBinding("Text", "[PagosTerminalesBancarias.Banco]"));
                lblReferencia1.ExpressionBindings.Add(new ExpressionBinding("Text", "[PagosTerminalesBancarias.ReferenciaExterna]"));
                lblReferencia2.ExpressionBindings.Add(new ExpressionBinding("Text", "[PagosTerminalesBancarias.ReferenciaExterna2]"));

                // ImporteALetra turns the total into words. In that text, "PESOS" is replaced by
                // the customer's currency plural description and "MN" by its currency key. Upper
                // is applied last, so the substituted texts are uppercased as well.
                lblImporteConLetra.ExpressionBindings.Add(new ExpressionBinding("Text", "Upper(Replace(Replace(ImporteALetra([Documento.ImporteTotal]),'PESOS', [Cliente.Moneda.DescripcionPlural]),'MN', [Cliente.Moneda.Clave]))\r\n"));
                lblSubtotal.ExpressionBindings.Add(new ExpressionBinding("Text", "[Documento.SubTotal]"));
                lblSubtotal.TextFormatString = "{0:C2}";
                // The net tax is shown, so 160.00 in taxes with 10.00 withheld prints as 150.00
                // with the culture's currency symbol.
                lblImpuestos.ExpressionBindings.Add(new ExpressionBinding("Text", "[Documento.ImporteImpuestos] - [Documento.ImporteImpuestosRetenidos]"));
                lblImpuestos.TextFormatString = "{0:C2}";
                lblDescuento.ExpressionBindings.Add(new ExpressionBinding("Text", "[Documento.ImporteDescuento]"));
                lblDescuento.TextFormatString = "{0:C2}";
                lblTotal.ExpressionBindings.Add(new ExpressionBinding("Text", "[Documento.ImporteTotal]"));
                lblTotal.TextFormatString = "{0:C2}";

                #endregion

                #region { Valores Predeterminados }

                // Estos datos pueden estar ocutos
                lblTipoTarjeta.Visible = false;

                #endregion

                #region { Condiciones de Ocultar (Cambiar propiedades dependiento del tipo de documento )}

                // Oculta cuandon no es ticket de venta
                lblTVendedor.ExpressionBindings.Add(new ExpressionBinding("Visible", "[Documento.TipoDocto] == 'Venta'"));
                // The Visible bindings are evaluated per document: vendor, cashier and till
                // labels, plus the whole Pagos and PagosTerminalBancaria bands, print only when
                // TipoDocto is exactly 'Venta'.
                lblVendedor.ExpressionBindings.Add(new ExpressionBinding("Visible", "[Documento.TipoDocto] == 'Venta'"));
                lblTCajero.ExpressionBindings.Add(new ExpressionBinding("Visible", "[Documento.TipoDocto] == 'Venta'"));
                lblCajero.ExpressionBindings.Add(new ExpressionBinding("Visible", "[Documento.TipoDocto] == 'Venta'"));
                lblCaja.ExpressionBindings.Add(new ExpressionBinding("Visible", "[Documento.TipoDocto] == 'Venta'"));
                Pagos.ExpressionBindings.Add(new ExpressionBinding("Visible", "[Documento.TipoDocto] == 'Venta'"));
                PagosTerminalBancaria.ExpressionBindings.Add(new ExpressionBinding("Visible", "[Documento.TipoDocto] == 'Venta'"));

                #endregion
              
                // Establecer Nombre Del Report
                base.DisplayName = "Plantilla Documento";

                // OnInitialize runs last, after every binding and after DisplayName has replaced
                // the name InitializeComponent assigned.
                OnInitialize(new InitializeEventArgs()
                {
                    BarCode = BarCode
                });
            }
        }

        #endregion

        #region { Forms Designer Generated Code }

        /// <summary>
        /// Disposes the designer component container when disposing is true, then lets the base
        /// report release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Dpi 254 together with TenthsOfAMillimeter makes every LocationFloat and SizeF value
        /// tenths of a millimetre, so the page is 215.9 by 279.4 mm with zero margins and
        /// zero-height margin bands. The BeginInit/EndInit pair brackets all the property
        /// assignments, and ReportFooter uses PrintAtBottom so the totals block sits at the foot of
        /// the last page.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DramelinReportTemplateDocumento));
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle6 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle7 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle8 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle9 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle10 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator1 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle11 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle12 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle13 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle14 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle15 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            this.MargenSuperior = new DevExpress.XtraReports.UI.TopMarginBand();
            this.MargenInferior = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.Detalle = new DevExpress.XtraReports.UI.DetailBand();
            this.EncabezadoReporte = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.lblTipoDocumento = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPictureBox2 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.xrLine5 = new DevExpress.XtraReports.UI.XRLine();
            this.lblEmisorRazonSocial = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEmisorRfc = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRegimenFiscal = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel15 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel13 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSerieFolio = new DevExpress.XtraReports.UI.XRLabel();
            this.lblObservaciones = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel18 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel19 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel20 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel21 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorRazonSocial = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorDomicilio = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel23 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel24 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel25 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorColonia = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorCiudad = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorRfc = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorCP = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorTelefono = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTCajero = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCajero = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTVendedor = new DevExpress.XtraReports.UI.XRLabel();
            this.lblVendedor = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCaja = new DevExpress.XtraReports.UI.XRLabel();
            this.xrShape1 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape6 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape7 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape3 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape2 = new DevExpress.XtraReports.UI.XRShape();
            this.lblFecha = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTotal = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel33 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel51 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblImporteConLetra = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel43 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel44 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel45 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSubtotal = new DevExpress.XtraReports.UI.XRLabel();
            this.lblImpuestos = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDescuento = new DevExpress.XtraReports.UI.XRLabel();
            this.BarCode = new DevExpress.XtraReports.UI.XRBarCode();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrShape25 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape26 = new DevExpress.XtraReports.UI.XRShape();
            this.DetalleProductos = new DevExpress.XtraReports.UI.DetailBand();
            this.lblPrecioUnitarioProducto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblImporteProducto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCantidadProducto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDescuentoProducto = new DevExpress.XtraReports.UI.XRLabel();
            this.lblDescripcionProducto = new DevExpress.XtraReports.UI.XRLabel();
            this.Productos = new DevExpress.XtraReports.UI.DetailReportBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrLabel26 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel28 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel29 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel30 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel31 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrShape10 = new DevExpress.XtraReports.UI.XRShape();
            this.HeaderPagos = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrLabel22 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrShape11 = new DevExpress.XtraReports.UI.XRShape();
            this.DetallePagos = new DevExpress.XtraReports.UI.DetailBand();
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFechaHoraPago = new DevExpress.XtraReports.UI.XRLabel();
            this.lblImporteSinCambio = new DevExpress.XtraReports.UI.XRLabel();
            this.lblClaveMoneda = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTCambio = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFormaPago = new DevExpress.XtraReports.UI.XRLabel();
            this.Pagos = new DevExpress.XtraReports.UI.DetailReportBand();
            this.HeaderPagosTerminal = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.DetallePagosTerminal = new DevExpress.XtraReports.UI.DetailBand();
            this.lblReferencia2 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReferencia1 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblBanco = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTarjeta = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTipoTarjeta = new DevExpress.XtraReports.UI.XRLabel();
            this.PagosTerminalBancaria = new DevExpress.XtraReports.UI.DetailReportBand();
            this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            this.xrShape27 = new DevExpress.XtraReports.UI.XRShape();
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
            // EncabezadoReporte
            // 
            this.EncabezadoReporte.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblTipoDocumento,
            this.xrPictureBox2,
            this.xrLine5,
            this.lblEmisorRazonSocial,
            this.lblEmisorRfc,
            this.lblRegimenFiscal,
            this.xrLabel11,
            this.xrLabel15,
            this.xrLabel13,
            this.lblSerieFolio,
            this.lblObservaciones,
            this.xrLabel18,
            this.xrLabel19,
            this.xrLabel20,
            this.xrLabel21,
            this.lblReceptorRazonSocial,
            this.lblReceptorDomicilio,
            this.xrLabel23,
            this.xrLabel24,
            this.xrLabel25,
            this.lblReceptorColonia,
            this.lblReceptorCiudad,
            this.lblReceptorRfc,
            this.lblReceptorCP,
            this.lblReceptorTelefono,
            this.lblTCajero,
            this.lblCajero,
            this.lblTVendedor,
            this.lblVendedor,
            this.lblCaja,
            this.xrShape1,
            this.xrShape6,
            this.xrShape7,
            this.xrShape3,
            this.xrShape2,
            this.lblFecha});
            this.EncabezadoReporte.Dpi = 254F;
            this.EncabezadoReporte.HeightF = 730.2301F;
            this.EncabezadoReporte.Name = "EncabezadoReporte";
            // 
            // lblTipoDocumento
            // 
            this.lblTipoDocumento.Dpi = 254F;
            this.lblTipoDocumento.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.lblTipoDocumento.ForeColor = System.Drawing.Color.White;
            this.lblTipoDocumento.LocationFloat = new DevExpress.Utils.PointFloat(1784.162F, 331.5284F);
            this.lblTipoDocumento.Multiline = true;
            this.lblTipoDocumento.Name = "lblTipoDocumento";
            this.lblTipoDocumento.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTipoDocumento.SizeF = new System.Drawing.SizeF(317.1998F, 36.47113F);
            this.lblTipoDocumento.StylePriority.UseFont = false;
            this.lblTipoDocumento.StylePriority.UseForeColor = false;
            this.lblTipoDocumento.StylePriority.UseTextAlignment = false;
            this.lblTipoDocumento.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // xrPictureBox2
            // 
            this.xrPictureBox2.Dpi = 254F;
            this.xrPictureBox2.ImageSource = new DevExpress.XtraPrinting.Drawing.ImageSource("img", resources.GetString("xrPictureBox2.ImageSource"));
            this.xrPictureBox2.LocationFloat = new DevExpress.Utils.PointFloat(25.00106F, 39.6875F);
            this.xrPictureBox2.Name = "xrPictureBox2";
            this.xrPictureBox2.SizeF = new System.Drawing.SizeF(630.5F, 228.5208F);
            this.xrPictureBox2.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // xrLine5
            // 
            this.xrLine5.Dpi = 254F;
            this.xrLine5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrLine5.LineWidth = 4;
            this.xrLine5.LocationFloat = new DevExpress.Utils.PointFloat(25.00107F, 277.2303F);
            this.xrLine5.Name = "xrLine5";
            this.xrLine5.SizeF = new System.Drawing.SizeF(2096.893F, 31.9617F);
            this.xrLine5.StylePriority.UseForeColor = false;
            // 
            // lblEmisorRazonSocial
            // 
            this.lblEmisorRazonSocial.Dpi = 254F;
            this.lblEmisorRazonSocial.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblEmisorRazonSocial.LocationFloat = new DevExpress.Utils.PointFloat(1416.45F, 164.6458F);
            this.lblEmisorRazonSocial.Multiline = true;
            this.lblEmisorRazonSocial.Name = "lblEmisorRazonSocial";
            this.lblEmisorRazonSocial.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblEmisorRazonSocial.SizeF = new System.Drawing.SizeF(705.443F, 35.00002F);
            this.lblEmisorRazonSocial.StylePriority.UseFont = false;
            this.lblEmisorRazonSocial.StylePriority.UseTextAlignment = false;
            this.lblEmisorRazonSocial.Text = "Razon Social";
            this.lblEmisorRazonSocial.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // lblEmisorRfc
            // 
            this.lblEmisorRfc.Dpi = 254F;
            this.lblEmisorRfc.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblEmisorRfc.LocationFloat = new DevExpress.Utils.PointFloat(1416.45F, 199.6458F);
            this.lblEmisorRfc.Multiline = true;
            this.lblEmisorRfc.Name = "lblEmisorRfc";
            this.lblEmisorRfc.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblEmisorRfc.SizeF = new System.Drawing.SizeF(705.4427F, 35F);
            this.lblEmisorRfc.StylePriority.UseFont = false;
            this.lblEmisorRfc.StylePriority.UseTextAlignment = false;
            this.lblEmisorRfc.Text = "RFC";
            this.lblEmisorRfc.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // lblRegimenFiscal
            // 
            this.lblRegimenFiscal.Dpi = 254F;
            this.lblRegimenFiscal.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblRegimenFiscal.LocationFloat = new DevExpress.Utils.PointFloat(1416.451F, 233.2083F);
            this.lblRegimenFiscal.Multiline = true;
            this.lblRegimenFiscal.Name = "lblRegimenFiscal";
            this.lblRegimenFiscal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblRegimenFiscal.SizeF = new System.Drawing.SizeF(705.4425F, 35F);
            this.lblRegimenFiscal.StylePriority.UseFont = false;
            this.lblRegimenFiscal.StylePriority.UseTextAlignment = false;
            this.lblRegimenFiscal.Text = "Regimen Fiscal";
            this.lblRegimenFiscal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel11
            // 
            this.xrLabel11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.xrLabel11.CanShrink = true;
            this.xrLabel11.Dpi = 254F;
            this.xrLabel11.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(91.53156F, 309.4624F);
            this.xrLabel11.Multiline = true;
            this.xrLabel11.Name = "xrLabel11";
            this.xrLabel11.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel11.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
            this.xrLabel11.StylePriority.UseBackColor = false;
            this.xrLabel11.StylePriority.UseFont = false;
            this.xrLabel11.StylePriority.UseTextAlignment = false;
            this.xrLabel11.Text = "Cliente:";
            this.xrLabel11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel15
            // 
            this.xrLabel15.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel15.CanShrink = true;
            this.xrLabel15.Dpi = 254F;
            this.xrLabel15.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel15.ForeColor = System.Drawing.Color.White;
            this.xrLabel15.LocationFloat = new DevExpress.Utils.PointFloat(964.4363F, 555.0378F);
            this.xrLabel15.Multiline = true;
            this.xrLabel15.Name = "xrLabel15";
            this.xrLabel15.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel15.SizeF = new System.Drawing.SizeF(351.2107F, 35.00006F);
            this.xrLabel15.StylePriority.UseBackColor = false;
            this.xrLabel15.StylePriority.UseFont = false;
            this.xrLabel15.StylePriority.UseForeColor = false;
            this.xrLabel15.StylePriority.UseTextAlignment = false;
            this.xrLabel15.Text = "OBSERVACIONES";
            this.xrLabel15.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel13
            // 
            this.xrLabel13.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel13.CanShrink = true;
            this.xrLabel13.Dpi = 254F;
            this.xrLabel13.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel13.ForeColor = System.Drawing.Color.White;
            this.xrLabel13.LocationFloat = new DevExpress.Utils.PointFloat(1797.657F, 436.1906F);
            this.xrLabel13.Multiline = true;
            this.xrLabel13.Name = "xrLabel13";
            this.xrLabel13.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel13.SizeF = new System.Drawing.SizeF(303.4348F, 35.00006F);
            this.xrLabel13.StylePriority.UseBackColor = false;
            this.xrLabel13.StylePriority.UseFont = false;
            this.xrLabel13.StylePriority.UseForeColor = false;
            this.xrLabel13.StylePriority.UseTextAlignment = false;
            this.xrLabel13.Text = "FECHA";
            this.xrLabel13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // lblSerieFolio
            // 
            this.lblSerieFolio.Dpi = 254F;
            this.lblSerieFolio.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.lblSerieFolio.ForeColor = System.Drawing.Color.Black;
            this.lblSerieFolio.LocationFloat = new DevExpress.Utils.PointFloat(1784.162F, 383.445F);
            this.lblSerieFolio.Multiline = true;
            this.lblSerieFolio.Name = "lblSerieFolio";
            this.lblSerieFolio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSerieFolio.SizeF = new System.Drawing.SizeF(337.7321F, 36.47113F);
            this.lblSerieFolio.StylePriority.UseFont = false;
            this.lblSerieFolio.StylePriority.UseForeColor = false;
            this.lblSerieFolio.StylePriority.UseTextAlignment = false;
            this.lblSerieFolio.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // lblObservaciones
            // 
            this.lblObservaciones.Dpi = 254F;
            this.lblObservaciones.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblObservaciones.LocationFloat = new DevExpress.Utils.PointFloat(50.68851F, 607.4003F);
            this.lblObservaciones.Multiline = true;
            this.lblObservaciones.Name = "lblObservaciones";
            this.lblObservaciones.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblObservaciones.SizeF = new System.Drawing.SizeF(2014.135F, 73.71423F);
            this.lblObservaciones.StylePriority.UseFont = false;
            this.lblObservaciones.StylePriority.UseTextAlignment = false;
            this.lblObservaciones.Text = "Observaciones";
            this.lblObservaciones.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel18
            // 
            this.xrLabel18.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel18.CanShrink = true;
            this.xrLabel18.Dpi = 254F;
            this.xrLabel18.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel18.LocationFloat = new DevExpress.Utils.PointFloat(41.03399F, 357.0501F);
            this.xrLabel18.Multiline = true;
            this.xrLabel18.Name = "xrLabel18";
            this.xrLabel18.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel18.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
            this.xrLabel18.StylePriority.UseBackColor = false;
            this.xrLabel18.StylePriority.UseFont = false;
            this.xrLabel18.StylePriority.UseTextAlignment = false;
            this.xrLabel18.Text = "Nombre:";
            this.xrLabel18.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel19
            // 
            this.xrLabel19.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.xrLabel19.CanShrink = true;
            this.xrLabel19.Dpi = 254F;
            this.xrLabel19.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel19.LocationFloat = new DevExpress.Utils.PointFloat(41.03416F, 392.0502F);
            this.xrLabel19.Multiline = true;
            this.xrLabel19.Name = "xrLabel19";
            this.xrLabel19.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel19.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
            this.xrLabel19.StylePriority.UseBackColor = false;
            this.xrLabel19.StylePriority.UseFont = false;
            this.xrLabel19.StylePriority.UseTextAlignment = false;
            this.xrLabel19.Text = "Calle:";
            this.xrLabel19.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel20
            // 
            this.xrLabel20.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel20.CanShrink = true;
            this.xrLabel20.Dpi = 254F;
            this.xrLabel20.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel20.LocationFloat = new DevExpress.Utils.PointFloat(40.50156F, 427.0503F);
            this.xrLabel20.Multiline = true;
            this.xrLabel20.Name = "xrLabel20";
            this.xrLabel20.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel20.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
            this.xrLabel20.StylePriority.UseBackColor = false;
            this.xrLabel20.StylePriority.UseFont = false;
            this.xrLabel20.StylePriority.UseTextAlignment = false;
            this.xrLabel20.Text = "Colonia:";
            this.xrLabel20.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel21
            // 
            this.xrLabel21.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel21.CanShrink = true;
            this.xrLabel21.Dpi = 254F;
            this.xrLabel21.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel21.LocationFloat = new DevExpress.Utils.PointFloat(1243.454F, 357.0501F);
            this.xrLabel21.Multiline = true;
            this.xrLabel21.Name = "xrLabel21";
            this.xrLabel21.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel21.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
            this.xrLabel21.StylePriority.UseBackColor = false;
            this.xrLabel21.StylePriority.UseFont = false;
            this.xrLabel21.StylePriority.UseTextAlignment = false;
            this.xrLabel21.Text = "RFC:";
            this.xrLabel21.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblReceptorRazonSocial
            // 
            this.lblReceptorRazonSocial.BackColor = System.Drawing.Color.Transparent;
            this.lblReceptorRazonSocial.CanShrink = true;
            this.lblReceptorRazonSocial.Dpi = 254F;
            this.lblReceptorRazonSocial.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReceptorRazonSocial.LocationFloat = new DevExpress.Utils.PointFloat(218.7166F, 357.0501F);
            this.lblReceptorRazonSocial.Multiline = true;
            this.lblReceptorRazonSocial.Name = "lblReceptorRazonSocial";
            this.lblReceptorRazonSocial.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReceptorRazonSocial.SizeF = new System.Drawing.SizeF(1005.07F, 35.00006F);
            this.lblReceptorRazonSocial.StylePriority.UseBackColor = false;
            this.lblReceptorRazonSocial.StylePriority.UseFont = false;
            this.lblReceptorRazonSocial.StylePriority.UseTextAlignment = false;
            this.lblReceptorRazonSocial.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblReceptorDomicilio
            // 
            this.lblReceptorDomicilio.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lblReceptorDomicilio.CanShrink = true;
            this.lblReceptorDomicilio.Dpi = 254F;
            this.lblReceptorDomicilio.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReceptorDomicilio.LocationFloat = new DevExpress.Utils.PointFloat(218.7166F, 392.0502F);
            this.lblReceptorDomicilio.Multiline = true;
            this.lblReceptorDomicilio.Name = "lblReceptorDomicilio";
            this.lblReceptorDomicilio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReceptorDomicilio.SizeF = new System.Drawing.SizeF(1005.07F, 35.00003F);
            this.lblReceptorDomicilio.StylePriority.UseBackColor = false;
            this.lblReceptorDomicilio.StylePriority.UseFont = false;
            this.lblReceptorDomicilio.StylePriority.UseTextAlignment = false;
            this.lblReceptorDomicilio.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel23
            // 
            this.xrLabel23.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel23.CanShrink = true;
            this.xrLabel23.Dpi = 254F;
            this.xrLabel23.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel23.LocationFloat = new DevExpress.Utils.PointFloat(1243.454F, 392.0502F);
            this.xrLabel23.Multiline = true;
            this.xrLabel23.Name = "xrLabel23";
            this.xrLabel23.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel23.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
            this.xrLabel23.StylePriority.UseBackColor = false;
            this.xrLabel23.StylePriority.UseFont = false;
            this.xrLabel23.StylePriority.UseTextAlignment = false;
            this.xrLabel23.Text = "C.P.:";
            this.xrLabel23.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel24
            // 
            this.xrLabel24.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel24.CanShrink = true;
            this.xrLabel24.Dpi = 254F;
            this.xrLabel24.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel24.LocationFloat = new DevExpress.Utils.PointFloat(1243.454F, 427.0502F);
            this.xrLabel24.Multiline = true;
            this.xrLabel24.Name = "xrLabel24";
            this.xrLabel24.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel24.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
            this.xrLabel24.StylePriority.UseBackColor = false;
            this.xrLabel24.StylePriority.UseFont = false;
            this.xrLabel24.StylePriority.UseTextAlignment = false;
            this.xrLabel24.Text = "Teléfono:";
            this.xrLabel24.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel25
            // 
            this.xrLabel25.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel25.CanShrink = true;
            this.xrLabel25.Dpi = 254F;
            this.xrLabel25.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel25.LocationFloat = new DevExpress.Utils.PointFloat(41.50134F, 462.0503F);
            this.xrLabel25.Multiline = true;
            this.xrLabel25.Name = "xrLabel25";
            this.xrLabel25.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel25.SizeF = new System.Drawing.SizeF(147.6367F, 35.00006F);
            this.xrLabel25.StylePriority.UseBackColor = false;
            this.xrLabel25.StylePriority.UseFont = false;
            this.xrLabel25.StylePriority.UseTextAlignment = false;
            this.xrLabel25.Text = "Ciudad:";
            this.xrLabel25.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblReceptorColonia
            // 
            this.lblReceptorColonia.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lblReceptorColonia.CanShrink = true;
            this.lblReceptorColonia.Dpi = 254F;
            this.lblReceptorColonia.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReceptorColonia.LocationFloat = new DevExpress.Utils.PointFloat(218.7166F, 427.0502F);
            this.lblReceptorColonia.Multiline = true;
            this.lblReceptorColonia.Name = "lblReceptorColonia";
            this.lblReceptorColonia.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReceptorColonia.SizeF = new System.Drawing.SizeF(659.5204F, 35.00006F);
            this.lblReceptorColonia.StylePriority.UseBackColor = false;
            this.lblReceptorColonia.StylePriority.UseFont = false;
            this.lblReceptorColonia.StylePriority.UseTextAlignment = false;
            this.lblReceptorColonia.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblReceptorCiudad
            // 
            this.lblReceptorCiudad.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lblReceptorCiudad.CanShrink = true;
            this.lblReceptorCiudad.Dpi = 254F;
            this.lblReceptorCiudad.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReceptorCiudad.LocationFloat = new DevExpress.Utils.PointFloat(218.7166F, 462.0503F);
            this.lblReceptorCiudad.Multiline = true;
            this.lblReceptorCiudad.Name = "lblReceptorCiudad";
            this.lblReceptorCiudad.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReceptorCiudad.SizeF = new System.Drawing.SizeF(659.5204F, 35.00006F);
            this.lblReceptorCiudad.StylePriority.UseBackColor = false;
            this.lblReceptorCiudad.StylePriority.UseFont = false;
            this.lblReceptorCiudad.StylePriority.UseTextAlignment = false;
            this.lblReceptorCiudad.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblReceptorRfc
            // 
            this.lblReceptorRfc.BackColor = System.Drawing.Color.Transparent;
            this.lblReceptorRfc.CanShrink = true;
            this.lblReceptorRfc.Dpi = 254F;
            this.lblReceptorRfc.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReceptorRfc.LocationFloat = new DevExpress.Utils.PointFloat(1416.451F, 357.0501F);
            this.lblReceptorRfc.Multiline = true;
            this.lblReceptorRfc.Name = "lblReceptorRfc";
            this.lblReceptorRfc.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReceptorRfc.SizeF = new System.Drawing.SizeF(325.3152F, 35.00009F);
            this.lblReceptorRfc.StylePriority.UseBackColor = false;
            this.lblReceptorRfc.StylePriority.UseFont = false;
            this.lblReceptorRfc.StylePriority.UseTextAlignment = false;
            this.lblReceptorRfc.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblReceptorCP
            // 
            this.lblReceptorCP.BackColor = System.Drawing.Color.Transparent;
            this.lblReceptorCP.CanShrink = true;
            this.lblReceptorCP.Dpi = 254F;
            this.lblReceptorCP.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReceptorCP.LocationFloat = new DevExpress.Utils.PointFloat(1416.451F, 392.0501F);
            this.lblReceptorCP.Multiline = true;
            this.lblReceptorCP.Name = "lblReceptorCP";
            this.lblReceptorCP.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReceptorCP.SizeF = new System.Drawing.SizeF(325.3152F, 35.00006F);
            this.lblReceptorCP.StylePriority.UseBackColor = false;
            this.lblReceptorCP.StylePriority.UseFont = false;
            this.lblReceptorCP.StylePriority.UseTextAlignment = false;
            this.lblReceptorCP.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblReceptorTelefono
            // 
            this.lblReceptorTelefono.BackColor = System.Drawing.Color.Transparent;
            this.lblReceptorTelefono.CanShrink = true;
            this.lblReceptorTelefono.Dpi = 254F;
            this.lblReceptorTelefono.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReceptorTelefono.LocationFloat = new DevExpress.Utils.PointFloat(1416.451F, 427.0502F);
            this.lblReceptorTelefono.Multiline = true;
            this.lblReceptorTelefono.Name = "lblReceptorTelefono";
            this.lblReceptorTelefono.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReceptorTelefono.SizeF = new System.Drawing.SizeF(325.3152F, 35.00003F);
            this.lblReceptorTelefono.StylePriority.UseBackColor = false;
            this.lblReceptorTelefono.StylePriority.UseFont = false;
            this.lblReceptorTelefono.StylePriority.UseTextAlignment = false;
            this.lblReceptorTelefono.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblTCajero
            // 
            this.lblTCajero.Dpi = 254F;
            this.lblTCajero.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblTCajero.LocationFloat = new DevExpress.Utils.PointFloat(668.8104F, 233.2083F);
            this.lblTCajero.Multiline = true;
            this.lblTCajero.Name = "lblTCajero";
            this.lblTCajero.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTCajero.SizeF = new System.Drawing.SizeF(209.4266F, 40.00002F);
            this.lblTCajero.StylePriority.UseFont = false;
            this.lblTCajero.Text = "CAJERO:";
            // 
            // lblCajero
            // 
            this.lblCajero.Dpi = 254F;
            this.lblCajero.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblCajero.LocationFloat = new DevExpress.Utils.PointFloat(878.2371F, 233.2083F);
            this.lblCajero.Multiline = true;
            this.lblCajero.Name = "lblCajero";
            this.lblCajero.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCajero.SizeF = new System.Drawing.SizeF(524.7548F, 40.00002F);
            this.lblCajero.StylePriority.UseFont = false;
            this.lblCajero.Text = "Cajero";
            // 
            // lblTVendedor
            // 
            this.lblTVendedor.Dpi = 254F;
            this.lblTVendedor.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblTVendedor.LocationFloat = new DevExpress.Utils.PointFloat(668.8106F, 193.2083F);
            this.lblTVendedor.Multiline = true;
            this.lblTVendedor.Name = "lblTVendedor";
            this.lblTVendedor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTVendedor.SizeF = new System.Drawing.SizeF(209.4266F, 40F);
            this.lblTVendedor.StylePriority.UseFont = false;
            this.lblTVendedor.Text = "VENDEDOR:";
            // 
            // lblVendedor
            // 
            this.lblVendedor.Dpi = 254F;
            this.lblVendedor.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblVendedor.LocationFloat = new DevExpress.Utils.PointFloat(878.2371F, 193.2083F);
            this.lblVendedor.Multiline = true;
            this.lblVendedor.Name = "lblVendedor";
            this.lblVendedor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblVendedor.SizeF = new System.Drawing.SizeF(524.7548F, 40F);
            this.lblVendedor.StylePriority.UseFont = false;
            this.lblVendedor.Text = "Vendedor";
            // 
            // lblCaja
            // 
            this.lblCaja.Dpi = 254F;
            this.lblCaja.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblCaja.LocationFloat = new DevExpress.Utils.PointFloat(1416.45F, 129.6458F);
            this.lblCaja.Multiline = true;
            this.lblCaja.Name = "lblCaja";
            this.lblCaja.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCaja.SizeF = new System.Drawing.SizeF(705.4425F, 35.00002F);
            this.lblCaja.StylePriority.UseFont = false;
            this.lblCaja.StylePriority.UseTextAlignment = false;
            this.lblCaja.Text = "Caja";
            this.lblCaja.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrShape1
            // 
            this.xrShape1.Dpi = 254F;
            this.xrShape1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape1.LineWidth = 4;
            this.xrShape1.LocationFloat = new DevExpress.Utils.PointFloat(25.00606F, 325.1919F);
            this.xrShape1.Name = "xrShape1";
            shapeRectangle6.Fillet = 10;
            this.xrShape1.Shape = shapeRectangle6;
            this.xrShape1.SizeF = new System.Drawing.SizeF(1737.085F, 206.4091F);
            this.xrShape1.StylePriority.UseForeColor = false;
            // 
            // xrShape6
            // 
            this.xrShape6.BackColor = System.Drawing.Color.Transparent;
            this.xrShape6.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(18)))), ((int)(((byte)(137)))));
            this.xrShape6.Dpi = 254F;
            this.xrShape6.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.xrShape6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape6.LineWidth = 3;
            this.xrShape6.LocationFloat = new DevExpress.Utils.PointFloat(25.00601F, 546.0381F);
            this.xrShape6.Name = "xrShape6";
            shapeRectangle7.Fillet = 25;
            this.xrShape6.Shape = shapeRectangle7;
            this.xrShape6.SizeF = new System.Drawing.SizeF(2096.888F, 52.91669F);
            this.xrShape6.StylePriority.UseBackColor = false;
            this.xrShape6.StylePriority.UseBorderColor = false;
            this.xrShape6.StylePriority.UseForeColor = false;
            // 
            // xrShape7
            // 
            this.xrShape7.BackColor = System.Drawing.Color.Transparent;
            this.xrShape7.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(18)))), ((int)(((byte)(137)))));
            this.xrShape7.Dpi = 254F;
            this.xrShape7.FillColor = System.Drawing.Color.White;
            this.xrShape7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape7.LineWidth = 3;
            this.xrShape7.LocationFloat = new DevExpress.Utils.PointFloat(25.00601F, 577.7635F);
            this.xrShape7.Name = "xrShape7";
            shapeRectangle8.Fillet = 25;
            this.xrShape7.Shape = shapeRectangle8;
            this.xrShape7.SizeF = new System.Drawing.SizeF(2096.887F, 121.681F);
            this.xrShape7.StylePriority.UseBackColor = false;
            this.xrShape7.StylePriority.UseBorderColor = false;
            this.xrShape7.StylePriority.UseForeColor = false;
            // 
            // xrShape3
            // 
            this.xrShape3.BackColor = System.Drawing.Color.Transparent;
            this.xrShape3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(18)))), ((int)(((byte)(137)))));
            this.xrShape3.Dpi = 254F;
            this.xrShape3.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.xrShape3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape3.LineWidth = 3;
            this.xrShape3.LocationFloat = new DevExpress.Utils.PointFloat(1784.162F, 427.1907F);
            this.xrShape3.Name = "xrShape3";
            shapeRectangle9.Fillet = 25;
            this.xrShape3.Shape = shapeRectangle9;
            this.xrShape3.SizeF = new System.Drawing.SizeF(337.7316F, 52.91669F);
            this.xrShape3.StylePriority.UseBackColor = false;
            this.xrShape3.StylePriority.UseBorderColor = false;
            this.xrShape3.StylePriority.UseForeColor = false;
            // 
            // xrShape2
            // 
            this.xrShape2.BackColor = System.Drawing.Color.Transparent;
            this.xrShape2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(18)))), ((int)(((byte)(137)))));
            this.xrShape2.Dpi = 254F;
            this.xrShape2.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.xrShape2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape2.LineWidth = 3;
            this.xrShape2.LocationFloat = new DevExpress.Utils.PointFloat(1784.162F, 325.5284F);
            this.xrShape2.Name = "xrShape2";
            shapeRectangle10.Fillet = 25;
            this.xrShape2.Shape = shapeRectangle10;
            this.xrShape2.SizeF = new System.Drawing.SizeF(337.7316F, 52.91672F);
            this.xrShape2.StylePriority.UseBackColor = false;
            this.xrShape2.StylePriority.UseBorderColor = false;
            this.xrShape2.StylePriority.UseForeColor = false;
            // 
            // lblFecha
            // 
            this.lblFecha.Dpi = 254F;
            this.lblFecha.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblFecha.LocationFloat = new DevExpress.Utils.PointFloat(1784.162F, 484.1071F);
            this.lblFecha.Multiline = true;
            this.lblFecha.Name = "lblFecha";
            this.lblFecha.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFecha.SizeF = new System.Drawing.SizeF(337.7316F, 36.47116F);
            this.lblFecha.StylePriority.UseFont = false;
            this.lblFecha.StylePriority.UseTextAlignment = false;
            this.lblFecha.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            this.lblFecha.TextFormatString = "{0:dd/MM/yyyy}";
            // 
            // lblTotal
            // 
            this.lblTotal.BackColor = System.Drawing.Color.Transparent;
            this.lblTotal.CanShrink = true;
            this.lblTotal.Dpi = 254F;
            this.lblTotal.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblTotal.ForeColor = System.Drawing.Color.Black;
            this.lblTotal.LocationFloat = new DevExpress.Utils.PointFloat(1814.389F, 201.1737F);
            this.lblTotal.Multiline = true;
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTotal.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
            this.lblTotal.StylePriority.UseBackColor = false;
            this.lblTotal.StylePriority.UseFont = false;
            this.lblTotal.StylePriority.UseForeColor = false;
            this.lblTotal.StylePriority.UseTextAlignment = false;
            this.lblTotal.Text = "$0.00";
            this.lblTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.lblTotal.TextFormatString = "{0:C2}";
            // 
            // xrLabel33
            // 
            this.xrLabel33.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel33.CanShrink = true;
            this.xrLabel33.Dpi = 254F;
            this.xrLabel33.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel33.ForeColor = System.Drawing.Color.White;
            this.xrLabel33.LocationFloat = new DevExpress.Utils.PointFloat(1513.116F, 201.1737F);
            this.xrLabel33.Multiline = true;
            this.xrLabel33.Name = "xrLabel33";
            this.xrLabel33.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel33.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
            this.xrLabel33.StylePriority.UseBackColor = false;
            this.xrLabel33.StylePriority.UseFont = false;
            this.xrLabel33.StylePriority.UseForeColor = false;
            this.xrLabel33.StylePriority.UseTextAlignment = false;
            this.xrLabel33.Text = "TOTAL";
            this.xrLabel33.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel51
            // 
            this.xrLabel51.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.xrLabel51.CanShrink = true;
            this.xrLabel51.Dpi = 254F;
            this.xrLabel51.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel51.LocationFloat = new DevExpress.Utils.PointFloat(14.34929F, 25.00001F);
            this.xrLabel51.Multiline = true;
            this.xrLabel51.Name = "xrLabel51";
            this.xrLabel51.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel51.SizeF = new System.Drawing.SizeF(719.8326F, 35.00006F);
            this.xrLabel51.StylePriority.UseBackColor = false;
            this.xrLabel51.StylePriority.UseFont = false;
            this.xrLabel51.StylePriority.UseTextAlignment = false;
            this.xrLabel51.Text = "IMPORTE CON LETRA:";
            this.xrLabel51.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblImporteConLetra
            // 
            this.lblImporteConLetra.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lblImporteConLetra.CanShrink = true;
            this.lblImporteConLetra.Dpi = 254F;
            this.lblImporteConLetra.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblImporteConLetra.LocationFloat = new DevExpress.Utils.PointFloat(14.34929F, 63.41126F);
            this.lblImporteConLetra.Multiline = true;
            this.lblImporteConLetra.Name = "lblImporteConLetra";
            this.lblImporteConLetra.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblImporteConLetra.SizeF = new System.Drawing.SizeF(1399.226F, 73.01416F);
            this.lblImporteConLetra.StylePriority.UseBackColor = false;
            this.lblImporteConLetra.StylePriority.UseFont = false;
            this.lblImporteConLetra.StylePriority.UseTextAlignment = false;
            this.lblImporteConLetra.Text = "CIENTO DEECISEIS PESOS 00/100 MXN";
            this.lblImporteConLetra.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel43
            // 
            this.xrLabel43.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel43.CanShrink = true;
            this.xrLabel43.Dpi = 254F;
            this.xrLabel43.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel43.ForeColor = System.Drawing.Color.White;
            this.xrLabel43.LocationFloat = new DevExpress.Utils.PointFloat(1513.116F, 64.04446F);
            this.xrLabel43.Multiline = true;
            this.xrLabel43.Name = "xrLabel43";
            this.xrLabel43.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel43.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
            this.xrLabel43.StylePriority.UseBackColor = false;
            this.xrLabel43.StylePriority.UseFont = false;
            this.xrLabel43.StylePriority.UseForeColor = false;
            this.xrLabel43.StylePriority.UseTextAlignment = false;
            this.xrLabel43.Text = "SUB-TOTAL";
            this.xrLabel43.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel44
            // 
            this.xrLabel44.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel44.CanShrink = true;
            this.xrLabel44.Dpi = 254F;
            this.xrLabel44.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel44.ForeColor = System.Drawing.Color.White;
            this.xrLabel44.LocationFloat = new DevExpress.Utils.PointFloat(1513.116F, 110.6111F);
            this.xrLabel44.Multiline = true;
            this.xrLabel44.Name = "xrLabel44";
            this.xrLabel44.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel44.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
            this.xrLabel44.StylePriority.UseBackColor = false;
            this.xrLabel44.StylePriority.UseFont = false;
            this.xrLabel44.StylePriority.UseForeColor = false;
            this.xrLabel44.StylePriority.UseTextAlignment = false;
            this.xrLabel44.Text = "IMPUESTOS";
            this.xrLabel44.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel45
            // 
            this.xrLabel45.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel45.CanShrink = true;
            this.xrLabel45.Dpi = 254F;
            this.xrLabel45.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel45.ForeColor = System.Drawing.Color.White;
            this.xrLabel45.LocationFloat = new DevExpress.Utils.PointFloat(1513.116F, 155.6112F);
            this.xrLabel45.Multiline = true;
            this.xrLabel45.Name = "xrLabel45";
            this.xrLabel45.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel45.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
            this.xrLabel45.StylePriority.UseBackColor = false;
            this.xrLabel45.StylePriority.UseFont = false;
            this.xrLabel45.StylePriority.UseForeColor = false;
            this.xrLabel45.StylePriority.UseTextAlignment = false;
            this.xrLabel45.Text = "DESCUENTO";
            this.xrLabel45.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // lblSubtotal
            // 
            this.lblSubtotal.BackColor = System.Drawing.Color.Transparent;
            this.lblSubtotal.CanShrink = true;
            this.lblSubtotal.Dpi = 254F;
            this.lblSubtotal.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblSubtotal.ForeColor = System.Drawing.Color.Black;
            this.lblSubtotal.LocationFloat = new DevExpress.Utils.PointFloat(1814.389F, 64.04446F);
            this.lblSubtotal.Multiline = true;
            this.lblSubtotal.Name = "lblSubtotal";
            this.lblSubtotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblSubtotal.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
            this.lblSubtotal.StylePriority.UseBackColor = false;
            this.lblSubtotal.StylePriority.UseFont = false;
            this.lblSubtotal.StylePriority.UseForeColor = false;
            this.lblSubtotal.StylePriority.UseTextAlignment = false;
            this.lblSubtotal.Text = "$0.00";
            this.lblSubtotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.lblSubtotal.TextFormatString = "{0:C2}";
            // 
            // lblImpuestos
            // 
            this.lblImpuestos.BackColor = System.Drawing.Color.Transparent;
            this.lblImpuestos.CanShrink = true;
            this.lblImpuestos.Dpi = 254F;
            this.lblImpuestos.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblImpuestos.ForeColor = System.Drawing.Color.Black;
            this.lblImpuestos.LocationFloat = new DevExpress.Utils.PointFloat(1814.389F, 110.6111F);
            this.lblImpuestos.Multiline = true;
            this.lblImpuestos.Name = "lblImpuestos";
            this.lblImpuestos.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblImpuestos.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
            this.lblImpuestos.StylePriority.UseBackColor = false;
            this.lblImpuestos.StylePriority.UseFont = false;
            this.lblImpuestos.StylePriority.UseForeColor = false;
            this.lblImpuestos.StylePriority.UseTextAlignment = false;
            this.lblImpuestos.Text = "$0.00";
            this.lblImpuestos.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.lblImpuestos.TextFormatString = "{0:C2}";
            // 
            // lblDescuento
            // 
            this.lblDescuento.BackColor = System.Drawing.Color.Transparent;
            this.lblDescuento.CanShrink = true;
            this.lblDescuento.Dpi = 254F;
            this.lblDescuento.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblDescuento.ForeColor = System.Drawing.Color.Black;
            this.lblDescuento.LocationFloat = new DevExpress.Utils.PointFloat(1814.119F, 155.6112F);
            this.lblDescuento.Multiline = true;
            this.lblDescuento.Name = "lblDescuento";
            this.lblDescuento.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDescuento.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
            this.lblDescuento.StylePriority.UseBackColor = false;
            this.lblDescuento.StylePriority.UseFont = false;
            this.lblDescuento.StylePriority.UseForeColor = false;
            this.lblDescuento.StylePriority.UseTextAlignment = false;
            this.lblDescuento.Text = "$0.00";
            this.lblDescuento.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.lblDescuento.TextFormatString = "{0:C2}";
            // 
            // BarCode
            // 
            this.BarCode.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.BarCode.AutoModule = true;
            this.BarCode.Dpi = 254F;
            this.BarCode.LocationFloat = new DevExpress.Utils.PointFloat(10.58333F, 159.496F);
            this.BarCode.Module = 5.08F;
            this.BarCode.Name = "BarCode";
            this.BarCode.Padding = new DevExpress.XtraPrinting.PaddingInfo(26, 26, 0, 0, 254F);
            this.BarCode.SizeF = new System.Drawing.SizeF(890.8901F, 140F);
            this.BarCode.StylePriority.UseTextAlignment = false;
            this.BarCode.Symbology = code128Generator1;
            this.BarCode.Text = "54548277 545433155454 66 54";
            this.BarCode.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            // 
            // xrLabel2
            // 
            this.xrLabel2.Dpi = 254F;
            this.xrLabel2.Font = new System.Drawing.Font("Arial", 6F);
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(928.0971F, 241.076F);
            this.xrLabel2.Multiline = true;
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(514.5203F, 58.42003F);
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.StylePriority.UseTextAlignment = false;
            this.xrLabel2.Text = "¡GRACIAS POR SU COMPRA!\r\nVUELVA PRONTO";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrShape25
            // 
            this.xrShape25.Dpi = 254F;
            this.xrShape25.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape25.LineWidth = 4;
            this.xrShape25.LocationFloat = new DevExpress.Utils.PointFloat(10.58333F, 13.88422F);
            this.xrShape25.Name = "xrShape25";
            shapeRectangle11.Fillet = 10;
            this.xrShape25.Shape = shapeRectangle11;
            this.xrShape25.SizeF = new System.Drawing.SizeF(1444.883F, 130.54F);
            this.xrShape25.StylePriority.UseForeColor = false;
            // 
            // xrShape26
            // 
            this.xrShape26.BackColor = System.Drawing.Color.Transparent;
            this.xrShape26.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(18)))), ((int)(((byte)(137)))));
            this.xrShape26.Dpi = 254F;
            this.xrShape26.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.xrShape26.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape26.LineWidth = 3;
            this.xrShape26.LocationFloat = new DevExpress.Utils.PointFloat(1474.949F, 26.99989F);
            this.xrShape26.Name = "xrShape26";
            shapeRectangle12.Fillet = 25;
            this.xrShape26.Shape = shapeRectangle12;
            this.xrShape26.SizeF = new System.Drawing.SizeF(315.7837F, 230.1627F);
            this.xrShape26.StylePriority.UseBackColor = false;
            this.xrShape26.StylePriority.UseBorderColor = false;
            this.xrShape26.StylePriority.UseForeColor = false;
            // 
            // DetalleProductos
            // 
            this.DetalleProductos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblPrecioUnitarioProducto,
            this.lblImporteProducto,
            this.lblCantidadProducto,
            this.lblDescuentoProducto,
            this.lblDescripcionProducto});
            this.DetalleProductos.Dpi = 254F;
            this.DetalleProductos.HeightF = 73.59511F;
            this.DetalleProductos.HierarchyPrintOptions.Indent = 50.8F;
            this.DetalleProductos.Name = "DetalleProductos";
            // 
            // lblPrecioUnitarioProducto
            // 
            this.lblPrecioUnitarioProducto.Dpi = 254F;
            this.lblPrecioUnitarioProducto.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblPrecioUnitarioProducto.LocationFloat = new DevExpress.Utils.PointFloat(1453.629F, 22.07213F);
            this.lblPrecioUnitarioProducto.Multiline = true;
            this.lblPrecioUnitarioProducto.Name = "lblPrecioUnitarioProducto";
            this.lblPrecioUnitarioProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblPrecioUnitarioProducto.SizeF = new System.Drawing.SizeF(169.7909F, 39.75211F);
            this.lblPrecioUnitarioProducto.StylePriority.UseFont = false;
            this.lblPrecioUnitarioProducto.Text = "Descuento";
            // 
            // lblImporteProducto
            // 
            this.lblImporteProducto.Dpi = 254F;
            this.lblImporteProducto.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblImporteProducto.LocationFloat = new DevExpress.Utils.PointFloat(1900.886F, 22.0721F);
            this.lblImporteProducto.Multiline = true;
            this.lblImporteProducto.Name = "lblImporteProducto";
            this.lblImporteProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblImporteProducto.SizeF = new System.Drawing.SizeF(184.7035F, 39.75211F);
            this.lblImporteProducto.StylePriority.UseFont = false;
            this.lblImporteProducto.StylePriority.UseTextAlignment = false;
            this.lblImporteProducto.Text = "Importe";
            this.lblImporteProducto.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblCantidadProducto
            // 
            this.lblCantidadProducto.Dpi = 254F;
            this.lblCantidadProducto.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblCantidadProducto.LocationFloat = new DevExpress.Utils.PointFloat(96.84769F, 22.07209F);
            this.lblCantidadProducto.Multiline = true;
            this.lblCantidadProducto.Name = "lblCantidadProducto";
            this.lblCantidadProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblCantidadProducto.SizeF = new System.Drawing.SizeF(150.1273F, 39.75211F);
            this.lblCantidadProducto.StylePriority.UseFont = false;
            this.lblCantidadProducto.StylePriority.UseTextAlignment = false;
            this.lblCantidadProducto.Text = "Cantidad";
            this.lblCantidadProducto.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // lblDescuentoProducto
            // 
            this.lblDescuentoProducto.Dpi = 254F;
            this.lblDescuentoProducto.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblDescuentoProducto.LocationFloat = new DevExpress.Utils.PointFloat(1686.054F, 22.07209F);
            this.lblDescuentoProducto.Multiline = true;
            this.lblDescuentoProducto.Name = "lblDescuentoProducto";
            this.lblDescuentoProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDescuentoProducto.SizeF = new System.Drawing.SizeF(169.7909F, 39.75211F);
            this.lblDescuentoProducto.StylePriority.UseFont = false;
            this.lblDescuentoProducto.Text = "Descuento";
            // 
            // lblDescripcionProducto
            // 
            this.lblDescripcionProducto.Dpi = 254F;
            this.lblDescripcionProducto.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblDescripcionProducto.LocationFloat = new DevExpress.Utils.PointFloat(353.5358F, 22.07209F);
            this.lblDescripcionProducto.Multiline = true;
            this.lblDescripcionProducto.Name = "lblDescripcionProducto";
            this.lblDescripcionProducto.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblDescripcionProducto.SizeF = new System.Drawing.SizeF(886.4276F, 39.75214F);
            this.lblDescripcionProducto.StylePriority.UseFont = false;
            this.lblDescripcionProducto.Text = " Descripción";
            // 
            // Productos
            // 
            this.Productos.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetalleProductos,
            this.ReportHeader});
            this.Productos.Dpi = 254F;
            this.Productos.Level = 0;
            this.Productos.Name = "Productos";
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel26,
            this.xrLabel28,
            this.xrLabel29,
            this.xrLabel30,
            this.xrLabel31,
            this.xrShape10});
            this.ReportHeader.Dpi = 254F;
            this.ReportHeader.HeightF = 65.44366F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // xrLabel26
            // 
            this.xrLabel26.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel26.CanShrink = true;
            this.xrLabel26.Dpi = 254F;
            this.xrLabel26.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel26.ForeColor = System.Drawing.Color.White;
            this.xrLabel26.LocationFloat = new DevExpress.Utils.PointFloat(96.84761F, 8.524053F);
            this.xrLabel26.Multiline = true;
            this.xrLabel26.Name = "xrLabel26";
            this.xrLabel26.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel26.SizeF = new System.Drawing.SizeF(150.1274F, 35.00006F);
            this.xrLabel26.StylePriority.UseBackColor = false;
            this.xrLabel26.StylePriority.UseFont = false;
            this.xrLabel26.StylePriority.UseForeColor = false;
            this.xrLabel26.StylePriority.UseTextAlignment = false;
            this.xrLabel26.Text = "CANT.";
            this.xrLabel26.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel28
            // 
            this.xrLabel28.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel28.CanShrink = true;
            this.xrLabel28.Dpi = 254F;
            this.xrLabel28.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel28.ForeColor = System.Drawing.Color.White;
            this.xrLabel28.LocationFloat = new DevExpress.Utils.PointFloat(1443.046F, 8.524053F);
            this.xrLabel28.Multiline = true;
            this.xrLabel28.Name = "xrLabel28";
            this.xrLabel28.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel28.SizeF = new System.Drawing.SizeF(180.3739F, 35.00006F);
            this.xrLabel28.StylePriority.UseBackColor = false;
            this.xrLabel28.StylePriority.UseFont = false;
            this.xrLabel28.StylePriority.UseForeColor = false;
            this.xrLabel28.StylePriority.UseTextAlignment = false;
            this.xrLabel28.Text = "PRECIO U.";
            this.xrLabel28.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel29
            // 
            this.xrLabel29.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel29.CanShrink = true;
            this.xrLabel29.Dpi = 254F;
            this.xrLabel29.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel29.ForeColor = System.Drawing.Color.White;
            this.xrLabel29.LocationFloat = new DevExpress.Utils.PointFloat(1686.054F, 5.524049F);
            this.xrLabel29.Multiline = true;
            this.xrLabel29.Name = "xrLabel29";
            this.xrLabel29.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel29.SizeF = new System.Drawing.SizeF(169.7908F, 35.00006F);
            this.xrLabel29.StylePriority.UseBackColor = false;
            this.xrLabel29.StylePriority.UseFont = false;
            this.xrLabel29.StylePriority.UseForeColor = false;
            this.xrLabel29.StylePriority.UseTextAlignment = false;
            this.xrLabel29.Text = "DESC.";
            this.xrLabel29.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel30
            // 
            this.xrLabel30.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel30.CanShrink = true;
            this.xrLabel30.Dpi = 254F;
            this.xrLabel30.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel30.ForeColor = System.Drawing.Color.White;
            this.xrLabel30.LocationFloat = new DevExpress.Utils.PointFloat(1902.57F, 8.524067F);
            this.xrLabel30.Multiline = true;
            this.xrLabel30.Name = "xrLabel30";
            this.xrLabel30.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel30.SizeF = new System.Drawing.SizeF(183.0199F, 35.00006F);
            this.xrLabel30.StylePriority.UseBackColor = false;
            this.xrLabel30.StylePriority.UseFont = false;
            this.xrLabel30.StylePriority.UseForeColor = false;
            this.xrLabel30.StylePriority.UseTextAlignment = false;
            this.xrLabel30.Text = "IMPORTE";
            this.xrLabel30.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel31
            // 
            this.xrLabel31.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel31.CanShrink = true;
            this.xrLabel31.Dpi = 254F;
            this.xrLabel31.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel31.ForeColor = System.Drawing.Color.White;
            this.xrLabel31.LocationFloat = new DevExpress.Utils.PointFloat(353.5359F, 8.524053F);
            this.xrLabel31.Multiline = true;
            this.xrLabel31.Name = "xrLabel31";
            this.xrLabel31.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel31.SizeF = new System.Drawing.SizeF(886.4276F, 35.00006F);
            this.xrLabel31.StylePriority.UseBackColor = false;
            this.xrLabel31.StylePriority.UseFont = false;
            this.xrLabel31.StylePriority.UseForeColor = false;
            this.xrLabel31.StylePriority.UseTextAlignment = false;
            this.xrLabel31.Text = "DESCRIPCIÓN";
            this.xrLabel31.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrShape10
            // 
            this.xrShape10.BackColor = System.Drawing.Color.Transparent;
            this.xrShape10.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(18)))), ((int)(((byte)(137)))));
            this.xrShape10.Dpi = 254F;
            this.xrShape10.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.xrShape10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape10.LineWidth = 3;
            this.xrShape10.LocationFloat = new DevExpress.Utils.PointFloat(46.22587F, 0F);
            this.xrShape10.Name = "xrShape10";
            shapeRectangle13.Fillet = 25;
            this.xrShape10.Shape = shapeRectangle13;
            this.xrShape10.SizeF = new System.Drawing.SizeF(2075.668F, 52.91669F);
            this.xrShape10.StylePriority.UseBackColor = false;
            this.xrShape10.StylePriority.UseBorderColor = false;
            this.xrShape10.StylePriority.UseForeColor = false;
            // 
            // HeaderPagos
            // 
            this.HeaderPagos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel22,
            this.xrShape11});
            this.HeaderPagos.Dpi = 254F;
            this.HeaderPagos.HeightF = 55.22901F;
            this.HeaderPagos.Name = "HeaderPagos";
            // 
            // xrLabel22
            // 
            this.xrLabel22.BackColor = System.Drawing.Color.Transparent;
            this.xrLabel22.CanShrink = true;
            this.xrLabel22.Dpi = 254F;
            this.xrLabel22.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel22.ForeColor = System.Drawing.Color.White;
            this.xrLabel22.LocationFloat = new DevExpress.Utils.PointFloat(91.53147F, 9F);
            this.xrLabel22.Multiline = true;
            this.xrLabel22.Name = "xrLabel22";
            this.xrLabel22.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel22.SizeF = new System.Drawing.SizeF(886.4276F, 35.00006F);
            this.xrLabel22.StylePriority.UseBackColor = false;
            this.xrLabel22.StylePriority.UseFont = false;
            this.xrLabel22.StylePriority.UseForeColor = false;
            this.xrLabel22.StylePriority.UseTextAlignment = false;
            this.xrLabel22.Text = "Pagos";
            this.xrLabel22.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrShape11
            // 
            this.xrShape11.BackColor = System.Drawing.Color.Transparent;
            this.xrShape11.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(18)))), ((int)(((byte)(137)))));
            this.xrShape11.Dpi = 254F;
            this.xrShape11.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.xrShape11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape11.LineWidth = 3;
            this.xrShape11.LocationFloat = new DevExpress.Utils.PointFloat(46.22587F, 0F);
            this.xrShape11.Name = "xrShape11";
            shapeRectangle14.Fillet = 25;
            this.xrShape11.Shape = shapeRectangle14;
            this.xrShape11.SizeF = new System.Drawing.SizeF(2075.668F, 52.91669F);
            this.xrShape11.StylePriority.UseBackColor = false;
            this.xrShape11.StylePriority.UseBorderColor = false;
            this.xrShape11.StylePriority.UseForeColor = false;
            // 
            // DetallePagos
            // 
            this.DetallePagos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel6,
            this.xrLabel4,
            this.xrLabel5,
            this.xrLabel3,
            this.xrLabel1,
            this.lblFechaHoraPago,
            this.lblImporteSinCambio,
            this.lblClaveMoneda,
            this.lblTCambio,
            this.lblFormaPago});
            this.DetallePagos.Dpi = 254F;
            this.DetallePagos.HeightF = 107.2216F;
            this.DetallePagos.HierarchyPrintOptions.Indent = 50.8F;
            this.DetallePagos.Name = "DetallePagos";
            // 
            // xrLabel6
            // 
            this.xrLabel6.Dpi = 254F;
            this.xrLabel6.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(1292.169F, 54.41658F);
            this.xrLabel6.Multiline = true;
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel6.SizeF = new System.Drawing.SizeF(254.343F, 40F);
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.Text = "Tipo de Cambio:";
            // 
            // xrLabel4
            // 
            this.xrLabel4.Dpi = 254F;
            this.xrLabel4.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(668.8104F, 14.41659F);
            this.xrLabel4.Multiline = true;
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel4.SizeF = new System.Drawing.SizeF(254.343F, 40F);
            this.xrLabel4.StylePriority.UseFont = false;
            this.xrLabel4.Text = "Fecha:";
            // 
            // xrLabel5
            // 
            this.xrLabel5.Dpi = 254F;
            this.xrLabel5.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(1292.169F, 14.41659F);
            this.xrLabel5.Multiline = true;
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel5.SizeF = new System.Drawing.SizeF(254.343F, 40F);
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.Text = "Moneda:";
            // 
            // xrLabel3
            // 
            this.xrLabel3.Dpi = 254F;
            this.xrLabel3.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(668.8104F, 54.41658F);
            this.xrLabel3.Multiline = true;
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel3.SizeF = new System.Drawing.SizeF(254.343F, 40F);
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.Text = "Importe:";
            // 
            // xrLabel1
            // 
            this.xrLabel1.Dpi = 254F;
            this.xrLabel1.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(71.85523F, 14.41659F);
            this.xrLabel1.Multiline = true;
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(254.343F, 40F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.Text = "Metodo de Pago:";
            // 
            // lblFechaHoraPago
            // 
            this.lblFechaHoraPago.Dpi = 254F;
            this.lblFechaHoraPago.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblFechaHoraPago.LocationFloat = new DevExpress.Utils.PointFloat(940.7513F, 14.41659F);
            this.lblFechaHoraPago.Multiline = true;
            this.lblFechaHoraPago.Name = "lblFechaHoraPago";
            this.lblFechaHoraPago.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFechaHoraPago.SizeF = new System.Drawing.SizeF(271.7082F, 40F);
            this.lblFechaHoraPago.StylePriority.UseFont = false;
            this.lblFechaHoraPago.StylePriority.UseTextAlignment = false;
            this.lblFechaHoraPago.Text = "Fecha";
            this.lblFechaHoraPago.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblImporteSinCambio
            // 
            this.lblImporteSinCambio.Dpi = 254F;
            this.lblImporteSinCambio.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblImporteSinCambio.LocationFloat = new DevExpress.Utils.PointFloat(940.7513F, 54.41658F);
            this.lblImporteSinCambio.Multiline = true;
            this.lblImporteSinCambio.Name = "lblImporteSinCambio";
            this.lblImporteSinCambio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblImporteSinCambio.SizeF = new System.Drawing.SizeF(271.7082F, 40F);
            this.lblImporteSinCambio.StylePriority.UseFont = false;
            this.lblImporteSinCambio.StylePriority.UseTextAlignment = false;
            this.lblImporteSinCambio.Text = "Importe";
            this.lblImporteSinCambio.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblClaveMoneda
            // 
            this.lblClaveMoneda.Dpi = 254F;
            this.lblClaveMoneda.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblClaveMoneda.LocationFloat = new DevExpress.Utils.PointFloat(1586.021F, 14.41659F);
            this.lblClaveMoneda.Multiline = true;
            this.lblClaveMoneda.Name = "lblClaveMoneda";
            this.lblClaveMoneda.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblClaveMoneda.SizeF = new System.Drawing.SizeF(211.4222F, 40F);
            this.lblClaveMoneda.StylePriority.UseFont = false;
            this.lblClaveMoneda.Text = "Clave m";
            // 
            // lblTCambio
            // 
            this.lblTCambio.Dpi = 254F;
            this.lblTCambio.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblTCambio.LocationFloat = new DevExpress.Utils.PointFloat(1586.021F, 54.41658F);
            this.lblTCambio.Multiline = true;
            this.lblTCambio.Name = "lblTCambio";
            this.lblTCambio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTCambio.SizeF = new System.Drawing.SizeF(211.4222F, 40F);
            this.lblTCambio.StylePriority.UseFont = false;
            this.lblTCambio.Text = "Tcambio";
            // 
            // lblFormaPago
            // 
            this.lblFormaPago.Dpi = 254F;
            this.lblFormaPago.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblFormaPago.LocationFloat = new DevExpress.Utils.PointFloat(353.5358F, 14.41659F);
            this.lblFormaPago.Multiline = true;
            this.lblFormaPago.Name = "lblFormaPago";
            this.lblFormaPago.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblFormaPago.SizeF = new System.Drawing.SizeF(271.7082F, 40F);
            this.lblFormaPago.StylePriority.UseFont = false;
            this.lblFormaPago.Text = "Efectivo";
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
            // HeaderPagosTerminal
            // 
            this.HeaderPagosTerminal.Dpi = 254F;
            this.HeaderPagosTerminal.HeightF = 0F;
            this.HeaderPagosTerminal.Name = "HeaderPagosTerminal";
            // 
            // DetallePagosTerminal
            // 
            this.DetallePagosTerminal.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblReferencia2,
            this.lblReferencia1,
            this.lblBanco,
            this.lblTarjeta,
            this.lblTipoTarjeta});
            this.DetallePagosTerminal.Dpi = 254F;
            this.DetallePagosTerminal.HeightF = 64.81113F;
            this.DetallePagosTerminal.HierarchyPrintOptions.Indent = 50.8F;
            this.DetallePagosTerminal.Name = "DetallePagosTerminal";
            // 
            // lblReferencia2
            // 
            this.lblReferencia2.Dpi = 254F;
            this.lblReferencia2.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReferencia2.LocationFloat = new DevExpress.Utils.PointFloat(1686.054F, 12.52491F);
            this.lblReferencia2.Multiline = true;
            this.lblReferencia2.Name = "lblReferencia2";
            this.lblReferencia2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReferencia2.SizeF = new System.Drawing.SizeF(399.5359F, 40F);
            this.lblReferencia2.StylePriority.UseFont = false;
            this.lblReferencia2.StylePriority.UseTextAlignment = false;
            this.lblReferencia2.Text = "Referencia 2";
            this.lblReferencia2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblReferencia1
            // 
            this.lblReferencia1.Dpi = 254F;
            this.lblReferencia1.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReferencia1.LocationFloat = new DevExpress.Utils.PointFloat(1267.045F, 12.52491F);
            this.lblReferencia1.Multiline = true;
            this.lblReferencia1.Name = "lblReferencia1";
            this.lblReferencia1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblReferencia1.SizeF = new System.Drawing.SizeF(398.7084F, 40F);
            this.lblReferencia1.StylePriority.UseFont = false;
            this.lblReferencia1.StylePriority.UseTextAlignment = false;
            this.lblReferencia1.Text = "Referencia 1";
            this.lblReferencia1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblBanco
            // 
            this.lblBanco.Dpi = 254F;
            this.lblBanco.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblBanco.LocationFloat = new DevExpress.Utils.PointFloat(290.1876F, 12.52491F);
            this.lblBanco.Multiline = true;
            this.lblBanco.Name = "lblBanco";
            this.lblBanco.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblBanco.SizeF = new System.Drawing.SizeF(471.1464F, 40F);
            this.lblBanco.StylePriority.UseFont = false;
            this.lblBanco.StylePriority.UseTextAlignment = false;
            this.lblBanco.Text = "Banco";
            this.lblBanco.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTarjeta
            // 
            this.lblTarjeta.Dpi = 254F;
            this.lblTarjeta.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblTarjeta.LocationFloat = new DevExpress.Utils.PointFloat(768.817F, 12.52491F);
            this.lblTarjeta.Multiline = true;
            this.lblTarjeta.Name = "lblTarjeta";
            this.lblTarjeta.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTarjeta.SizeF = new System.Drawing.SizeF(471.1465F, 40F);
            this.lblTarjeta.StylePriority.UseFont = false;
            this.lblTarjeta.StylePriority.UseTextAlignment = false;
            this.lblTarjeta.Text = "Tarjeta";
            this.lblTarjeta.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblTipoTarjeta
            // 
            this.lblTipoTarjeta.Dpi = 254F;
            this.lblTipoTarjeta.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblTipoTarjeta.LocationFloat = new DevExpress.Utils.PointFloat(91.53156F, 12.52491F);
            this.lblTipoTarjeta.Multiline = true;
            this.lblTipoTarjeta.Name = "lblTipoTarjeta";
            this.lblTipoTarjeta.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.lblTipoTarjeta.SizeF = new System.Drawing.SizeF(171.1667F, 40F);
            this.lblTipoTarjeta.StylePriority.UseFont = false;
            this.lblTipoTarjeta.StylePriority.UseTextAlignment = false;
            this.lblTipoTarjeta.Text = "TARJETA";
            this.lblTipoTarjeta.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // PagosTerminalBancaria
            // 
            this.PagosTerminalBancaria.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetallePagosTerminal,
            this.HeaderPagosTerminal});
            this.PagosTerminalBancaria.Dpi = 254F;
            this.PagosTerminalBancaria.Level = 2;
            this.PagosTerminalBancaria.Name = "PagosTerminalBancaria";
            // 
            // ReportFooter
            // 
            this.ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblTotal,
            this.xrLabel33,
            this.xrLabel51,
            this.xrLabel43,
            this.xrLabel44,
            this.xrLabel45,
            this.lblSubtotal,
            this.lblImpuestos,
            this.lblDescuento,
            this.BarCode,
            this.xrLabel2,
            this.xrShape25,
            this.lblImporteConLetra,
            this.xrShape26,
            this.xrShape27});
            this.ReportFooter.Dpi = 254F;
            this.ReportFooter.HeightF = 310.7252F;
            this.ReportFooter.Name = "ReportFooter";
            this.ReportFooter.PrintAtBottom = true;
            // 
            // xrShape27
            // 
            this.xrShape27.Dpi = 254F;
            this.xrShape27.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(58)))), ((int)(((byte)(111)))));
            this.xrShape27.LineWidth = 4;
            this.xrShape27.LocationFloat = new DevExpress.Utils.PointFloat(1496.762F, 26.99989F);
            this.xrShape27.Name = "xrShape27";
            shapeRectangle15.Fillet = 10;
            this.xrShape27.Shape = shapeRectangle15;
            this.xrShape27.SizeF = new System.Drawing.SizeF(588.793F, 230.1627F);
            this.xrShape27.StylePriority.UseForeColor = false;
            // 
            // DramelinReportTemplateDocumento
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.MargenSuperior,
            this.MargenInferior,
            this.Detalle,
            this.EncabezadoReporte,
            this.PagosTerminalBancaria,
            this.Productos,
            this.Pagos,
            this.ReportFooter});
            this.DisplayName = "Plantilla Para Ticket 58mm";
            this.Dpi = 254F;
            this.Font = new System.Drawing.Font("Arial", 7F);
            this.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
            this.PageHeight = 2794;
            this.PageWidth = 2159;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.SnapGridSize = 25F;
            this.Version = "22.1";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion

        #region  { Encabezados}

        private TopMarginBand MargenSuperior;
        private BottomMarginBand MargenInferior;
        private DetailBand Detalle;
        private ReportHeaderBand EncabezadoReporte;

        private XRLabel lblTCajero;
        private XRLabel lblCajero;
        private XRLabel lblTVendedor;
        private XRLabel lblVendedor;
        private XRLabel lblCaja;
        /// <summary>
        /// The barcode is a Code128 symbol with AutoModule, anchored left and right in
        /// ReportFooter; this is the instance both constructors pass to OnInitialize.
        /// </summary>
        private XRBarCode BarCode;
        private XRLabel xrLabel2;

        #endregion

        #region { Productos }

        private DetailBand DetalleProductos;
        private XRLabel lblImporteProducto;
        private XRLabel lblCantidadProducto;
        private XRLabel lblDescuentoProducto;
        private XRLabel lblDescripcionProducto;
        /// <summary>
        /// This Level 0 detail report owns the column-title header ReportHeader and the per-line
        /// DetalleProductos band.
        /// </summary>
        private DetailReportBand Productos;

        #endregion

        #region { Pagos }

        /// <summary>
        /// Prints once above the payment rows of the Pagos band, not once per payment.
        /// </summary>
        private ReportHeaderBand HeaderPagos;
        private DetailBand DetallePagos;
        private XRLabel lblFechaHoraPago;
        private XRLabel lblImporteSinCambio;
        private XRLabel lblClaveMoneda;
        private XRLabel lblTCambio;
        private XRLabel lblFormaPago;

        /// <summary>
        /// This Level 1 detail report prints after the product list; the constructor hides it for
        /// non-sales documents.
        /// </summary>
        private DetailReportBand Pagos;

        /// <summary>
        /// This header has zero height, so terminal payment rows print without a heading of their
        /// own.
        /// </summary>
        private GroupHeaderBand HeaderPagosTerminal;
        private DetailBand DetallePagosTerminal;
        private XRLabel lblReferencia2;
        private XRLabel lblReferencia1;
        private XRLabel lblBanco;
        private XRLabel lblTarjeta;
        private XRLabel lblTipoTarjeta;

        /// <summary>
        /// This Level 2 detail report is bound to PagosTerminalesBancarias, and its lblTipoTarjeta
        /// label is set invisible by the runtime constructor.
        /// </summary>
        private DetailReportBand PagosTerminalBancaria;

        #endregion  

        private XRPictureBox xrPictureBox2;
        private XRShape xrShape3;
        private XRShape xrShape2;
        private XRLine xrLine5;
        private XRLabel lblEmisorRazonSocial;
        private XRLabel lblEmisorRfc;
        private XRLabel lblRegimenFiscal;
        private XRLabel xrLabel11;
        private XRLabel xrLabel15;
        private XRLabel xrLabel13;
        private XRLabel lblSerieFolio;
        private XRLabel lblFecha;
        private XRLabel lblObservaciones;
        private XRLabel xrLabel18;
        private XRLabel xrLabel19;
        private XRLabel xrLabel20;
        private XRLabel xrLabel21;
        private XRLabel lblReceptorRazonSocial;
        private XRLabel lblReceptorDomicilio;
        private XRLabel xrLabel23;
        private XRLabel xrLabel24;
        private XRLabel xrLabel25;
        private XRLabel lblReceptorColonia;
        private XRLabel lblReceptorCiudad;
        private XRLabel lblReceptorRfc;
        private XRLabel lblReceptorCP;
        private XRLabel lblReceptorTelefono;
        private XRShape xrShape1;
        private XRShape xrShape6;
        private XRShape xrShape7;

        #region { Foother }

        /// <summary>
        /// This header belongs to the Productos band rather than the report, so the column titles
        /// print at the start of the product list.
        /// </summary>
        private ReportHeaderBand ReportHeader;
        private XRLabel xrLabel26;
        private XRLabel xrLabel28;
        private XRLabel xrLabel29;
        private XRLabel xrLabel30;
        private XRLabel xrLabel31;
        private XRShape xrShape10;
        private XRLabel xrLabel22;
        private XRShape xrShape11;

        private XRLabel xrLabel43;
        private XRLabel xrLabel44;
        private XRLabel xrLabel45;
        private XRLabel lblSubtotal;
        private XRLabel lblImpuestos;
        private XRLabel lblDescuento;
        private XRShape xrShape26;
        private XRLabel lblTotal;
        private XRLabel xrLabel33;
        private XRLabel xrLabel51;
        private XRLabel lblImporteConLetra;
        private XRShape xrShape25;
        private XRLabel lblPrecioUnitarioProducto;
        private XRLabel lblTipoDocumento;
        private XRLabel xrLabel6;
        private XRLabel xrLabel4;
        private XRLabel xrLabel5;
        private XRLabel xrLabel3;
        private XRLabel xrLabel1;
        /// <summary>
        /// Holds the subtotal, tax, discount and total labels, the amount in words, the thank-you
        /// text and the barcode.
        /// </summary>
        private ReportFooterBand ReportFooter;
        private XRShape xrShape27;

        #endregion

        private System.ComponentModel.IContainer components = null;
    }
}

#pragma warning disable 1591

namespace MelriVik.UtileriasDevExpress
{
	public partial class DramelinReportTemplateCFDI : MelriVik.UtileriasDevExpress.Entidades.DramelinXtraReport
	{
		/// <summary>
		/// Coordinates are tenths of a millimetre; 2159 x 2794 is a Letter page.
		/// </summary>
		private void InitializeComponent()
		{
			DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle1 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DramelinReportTemplateCFDI));
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle2 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle3 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle4 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle5 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle6 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle7 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle8 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle9 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle10 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle11 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.BarCode.QRCodeGenerator qrCodeGenerator1 = new DevExpress.XtraPrinting.BarCode.QRCodeGenerator();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle12 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle13 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle14 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle15 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle16 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle17 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle18 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle19 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle20 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle21 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle22 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle23 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle24 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle25 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle26 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            DevExpress.XtraPrinting.Shape.ShapeRectangle shapeRectangle27 = new DevExpress.XtraPrinting.Shape.ShapeRectangle();
            this.MargenSuperior = new DevExpress.XtraReports.UI.TopMarginBand();
            this.MargenInferior = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.Detalle = new DevExpress.XtraReports.UI.DetailBand();
            this.EncabezadoReporte = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.lblUsoCFDI = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorTelefono = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorCP = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorRfc = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel28 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorCiudad = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorColonia = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel25 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel24 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel23 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorDomicilio = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReceptorRazonSocial = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel20 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel19 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel18 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel17 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFormaDePago = new DevExpress.XtraReports.UI.XRLabel();
            this.lblMetodoPago = new DevExpress.XtraReports.UI.XRLabel();
            this.lblObservaciones = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFecha = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSerieFolio = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel16 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel14 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel13 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel15 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrShape6 = new DevExpress.XtraReports.UI.XRShape();
            this.xrLabel12 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRegimenFiscal = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTipoComprobante = new DevExpress.XtraReports.UI.XRLabel();
            this.lblLugarExpedicion = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEmisorRfc = new DevExpress.XtraReports.UI.XRLabel();
            this.lblEmisorRazonSocial = new DevExpress.XtraReports.UI.XRLabel();
            this.lblVenta = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.xrPictureBox1 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.xrShape1 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape2 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape3 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape4 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape5 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape7 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape8 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape9 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape10 = new DevExpress.XtraReports.UI.XRShape();
            this.lblImporteConLetra = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel51 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTotal = new DevExpress.XtraReports.UI.XRLabel();
            this.lblRetenciones = new DevExpress.XtraReports.UI.XRLabel();
            this.lblTraslados = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSubTotal = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel46 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel45 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel44 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel43 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrShape25 = new DevExpress.XtraReports.UI.XRShape();
            this.xrLabel42 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel41 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSelloDigitalSAT = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel40 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblNumeroCertificadoSAT = new DevExpress.XtraReports.UI.XRLabel();
            this.lblNoCertificadoSATLegend = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFechaHoraCertificación = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel36 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblNumeroCertificadoEmisor = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel34 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFolioFiscal = new DevExpress.XtraReports.UI.XRLabel();
            this.qrCode = new DevExpress.XtraReports.UI.XRBarCode();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblCadenaOriginal = new DevExpress.XtraReports.UI.XRLabel();
            this.lblSelloDigitalEmisor = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrShape12 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape11 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape14 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape13 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape16 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape15 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape24 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape23 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape22 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape21 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape18 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape17 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape20 = new DevExpress.XtraReports.UI.XRShape();
            this.xrShape19 = new DevExpress.XtraReports.UI.XRShape();
            this.ConceptosCFDI = new DevExpress.XtraReports.UI.DetailReportBand();
            this.DetalleConceptos = new DevExpress.XtraReports.UI.DetailBand();
            this.lblConceptoDescripcion = new DevExpress.XtraReports.UI.XRLabel();
            this.lblConceptoUnidad = new DevExpress.XtraReports.UI.XRLabel();
            this.lblConceptoCantidad = new DevExpress.XtraReports.UI.XRLabel();
            this.lblConceptoClave = new DevExpress.XtraReports.UI.XRLabel();
            this.lblConceptoPrecioUnitario = new DevExpress.XtraReports.UI.XRLabel();
            this.lblConceptoDescuento = new DevExpress.XtraReports.UI.XRLabel();
            this.lblConceptoImporte = new DevExpress.XtraReports.UI.XRLabel();
            this.EncabezadoConceptos = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrLabel29 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel21 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            this.xrShape26 = new DevExpress.XtraReports.UI.XRShape();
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
			this.MargenInferior.HeightF = 5.455416F;
			this.MargenInferior.Name = "MargenInferior";
			// 
			// Detalle
			// 
			this.Detalle.Dpi = 254F;
			this.Detalle.HeightF = 0F;
			this.Detalle.HierarchyPrintOptions.Indent = 50.8F;
			this.Detalle.Name = "Detalle";
			// 
			// EncabezadoReporte
			// 
			this.EncabezadoReporte.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] 
			{
				this.lblUsoCFDI,
				this.lblReceptorTelefono,
				this.lblReceptorCP,
				this.lblReceptorRfc,
				this.xrLabel28,
				this.lblReceptorCiudad,
				this.lblReceptorColonia,
				this.xrLabel25,
				this.xrLabel24,
				this.xrLabel23,
				this.lblReceptorDomicilio,
				this.lblReceptorRazonSocial,
				this.xrLabel20,
				this.xrLabel19,
				this.xrLabel18,
				this.xrLabel17,
				this.lblFormaDePago,
				this.lblMetodoPago,
				this.lblObservaciones,
				this.lblFecha,
				this.lblSerieFolio,
				this.xrLabel16,
				this.xrLabel14,
				this.xrLabel13,
				this.xrLabel15,
				this.xrShape6,
				this.xrLabel12,
				this.xrLabel11,
				this.lblRegimenFiscal,
				this.lblTipoComprobante,
				this.lblLugarExpedicion,
				this.lblEmisorRfc,
				this.lblEmisorRazonSocial,
				this.lblVenta,
				this.xrLine1,
				this.xrPictureBox1,
				this.xrShape1,
				this.xrShape2,
				this.xrShape3,
				this.xrShape4,
				this.xrShape5,
				this.xrShape7,
				this.xrShape8,
				this.xrShape9});
			this.EncabezadoReporte.Dpi = 254F;
			this.EncabezadoReporte.HeightF = 756.0337F;
			this.EncabezadoReporte.Name = "EncabezadoReporte";
			// 
			// lblUsoCFDI
			// 
			this.lblUsoCFDI.BackColor = System.Drawing.Color.Transparent;
			this.lblUsoCFDI.CanShrink = true;
			this.lblUsoCFDI.Dpi = 254F;
			this.lblUsoCFDI.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblUsoCFDI.LocationFloat = new DevExpress.Utils.PointFloat(1188.759F, 505.5248F);
			this.lblUsoCFDI.Multiline = true;
			this.lblUsoCFDI.Name = "lblUsoCFDI";
			this.lblUsoCFDI.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblUsoCFDI.SizeF = new System.Drawing.SizeF(574.2224F, 35.00006F);
			this.lblUsoCFDI.StylePriority.UseBackColor = false;
			this.lblUsoCFDI.StylePriority.UseFont = false;
			this.lblUsoCFDI.StylePriority.UseTextAlignment = false;
			this.lblUsoCFDI.Text = "UsoCFDI";
			this.lblUsoCFDI.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblReceptorTelefono
			// 
			this.lblReceptorTelefono.BackColor = System.Drawing.Color.Transparent;
			this.lblReceptorTelefono.CanShrink = true;
			this.lblReceptorTelefono.Dpi = 254F;
			this.lblReceptorTelefono.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblReceptorTelefono.LocationFloat = new DevExpress.Utils.PointFloat(1437.667F, 470.5248F);
			this.lblReceptorTelefono.Multiline = true;
			this.lblReceptorTelefono.Name = "lblReceptorTelefono";
			this.lblReceptorTelefono.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblReceptorTelefono.SizeF = new System.Drawing.SizeF(325.3152F, 35.00003F);
			this.lblReceptorTelefono.StylePriority.UseBackColor = false;
			this.lblReceptorTelefono.StylePriority.UseFont = false;
			this.lblReceptorTelefono.StylePriority.UseTextAlignment = false;
			this.lblReceptorTelefono.Text = "0123456789";
			this.lblReceptorTelefono.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblReceptorCP
			// 
			this.lblReceptorCP.BackColor = System.Drawing.Color.Transparent;
			this.lblReceptorCP.CanShrink = true;
			this.lblReceptorCP.Dpi = 254F;
			this.lblReceptorCP.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblReceptorCP.LocationFloat = new DevExpress.Utils.PointFloat(1437.667F, 435.5247F);
			this.lblReceptorCP.Multiline = true;
			this.lblReceptorCP.Name = "lblReceptorCP";
			this.lblReceptorCP.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblReceptorCP.SizeF = new System.Drawing.SizeF(325.3152F, 35.00006F);
			this.lblReceptorCP.StylePriority.UseBackColor = false;
			this.lblReceptorCP.StylePriority.UseFont = false;
			this.lblReceptorCP.StylePriority.UseTextAlignment = false;
			this.lblReceptorCP.Text = "12345";
			this.lblReceptorCP.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblReceptorRfc
			// 
			this.lblReceptorRfc.BackColor = System.Drawing.Color.Transparent;
			this.lblReceptorRfc.CanShrink = true;
			this.lblReceptorRfc.Dpi = 254F;
			this.lblReceptorRfc.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblReceptorRfc.LocationFloat = new DevExpress.Utils.PointFloat(1437.667F, 400.5247F);
			this.lblReceptorRfc.Multiline = true;
			this.lblReceptorRfc.Name = "lblReceptorRfc";
			this.lblReceptorRfc.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblReceptorRfc.SizeF = new System.Drawing.SizeF(325.3152F, 35.00009F);
			this.lblReceptorRfc.StylePriority.UseBackColor = false;
			this.lblReceptorRfc.StylePriority.UseFont = false;
			this.lblReceptorRfc.StylePriority.UseTextAlignment = false;
			this.lblReceptorRfc.Text = "XAXX010101000";
			this.lblReceptorRfc.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel28
			// 
			this.xrLabel28.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel28.CanShrink = true;
			this.xrLabel28.Dpi = 254F;
			this.xrLabel28.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel28.LocationFloat = new DevExpress.Utils.PointFloat(954.9286F, 505.5249F);
			this.xrLabel28.Multiline = true;
			this.xrLabel28.Name = "xrLabel28";
			this.xrLabel28.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel28.SizeF = new System.Drawing.SizeF(207.1876F, 35.00006F);
			this.xrLabel28.StylePriority.UseBackColor = false;
			this.xrLabel28.StylePriority.UseFont = false;
			this.xrLabel28.StylePriority.UseTextAlignment = false;
			this.xrLabel28.Text = "Uso del CFDI:";
			this.xrLabel28.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblReceptorCiudad
			// 
			this.lblReceptorCiudad.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.lblReceptorCiudad.CanShrink = true;
			this.lblReceptorCiudad.Dpi = 254F;
			this.lblReceptorCiudad.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblReceptorCiudad.LocationFloat = new DevExpress.Utils.PointFloat(239.9329F, 505.5249F);
			this.lblReceptorCiudad.Multiline = true;
			this.lblReceptorCiudad.Name = "lblReceptorCiudad";
			this.lblReceptorCiudad.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblReceptorCiudad.SizeF = new System.Drawing.SizeF(659.5204F, 35.00006F);
			this.lblReceptorCiudad.StylePriority.UseBackColor = false;
			this.lblReceptorCiudad.StylePriority.UseFont = false;
			this.lblReceptorCiudad.StylePriority.UseTextAlignment = false;
			this.lblReceptorCiudad.Text = "Ciudad";
			this.lblReceptorCiudad.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblReceptorColonia
			// 
			this.lblReceptorColonia.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.lblReceptorColonia.CanShrink = true;
			this.lblReceptorColonia.Dpi = 254F;
			this.lblReceptorColonia.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblReceptorColonia.LocationFloat = new DevExpress.Utils.PointFloat(239.9329F, 470.5248F);
			this.lblReceptorColonia.Multiline = true;
			this.lblReceptorColonia.Name = "lblReceptorColonia";
			this.lblReceptorColonia.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblReceptorColonia.SizeF = new System.Drawing.SizeF(659.5204F, 35.00006F);
			this.lblReceptorColonia.StylePriority.UseBackColor = false;
			this.lblReceptorColonia.StylePriority.UseFont = false;
			this.lblReceptorColonia.StylePriority.UseTextAlignment = false;
			this.lblReceptorColonia.Text = "Colonia";
			this.lblReceptorColonia.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel25
			// 
			this.xrLabel25.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel25.CanShrink = true;
			this.xrLabel25.Dpi = 254F;
			this.xrLabel25.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel25.LocationFloat = new DevExpress.Utils.PointFloat(62.7178F, 505.5249F);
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
			// xrLabel24
			// 
			this.xrLabel24.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel24.CanShrink = true;
			this.xrLabel24.Dpi = 254F;
			this.xrLabel24.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel24.LocationFloat = new DevExpress.Utils.PointFloat(1264.67F, 470.5248F);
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
			// xrLabel23
			// 
			this.xrLabel23.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel23.CanShrink = true;
			this.xrLabel23.Dpi = 254F;
			this.xrLabel23.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel23.LocationFloat = new DevExpress.Utils.PointFloat(1264.67F, 435.5248F);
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
			// lblReceptorDomicilio
			// 
			this.lblReceptorDomicilio.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.lblReceptorDomicilio.CanShrink = true;
			this.lblReceptorDomicilio.Dpi = 254F;
			this.lblReceptorDomicilio.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblReceptorDomicilio.LocationFloat = new DevExpress.Utils.PointFloat(239.9329F, 435.5248F);
			this.lblReceptorDomicilio.Multiline = true;
			this.lblReceptorDomicilio.Name = "lblReceptorDomicilio";
			this.lblReceptorDomicilio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblReceptorDomicilio.SizeF = new System.Drawing.SizeF(1005.07F, 35.00003F);
			this.lblReceptorDomicilio.StylePriority.UseBackColor = false;
			this.lblReceptorDomicilio.StylePriority.UseFont = false;
			this.lblReceptorDomicilio.StylePriority.UseTextAlignment = false;
			this.lblReceptorDomicilio.Text = "Domicilio";
			this.lblReceptorDomicilio.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblReceptorRazonSocial
			// 
			this.lblReceptorRazonSocial.BackColor = System.Drawing.Color.Transparent;
			this.lblReceptorRazonSocial.CanShrink = true;
			this.lblReceptorRazonSocial.Dpi = 254F;
			this.lblReceptorRazonSocial.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblReceptorRazonSocial.LocationFloat = new DevExpress.Utils.PointFloat(239.9329F, 400.5247F);
			this.lblReceptorRazonSocial.Multiline = true;
			this.lblReceptorRazonSocial.Name = "lblReceptorRazonSocial";
			this.lblReceptorRazonSocial.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblReceptorRazonSocial.SizeF = new System.Drawing.SizeF(1005.07F, 35.00006F);
			this.lblReceptorRazonSocial.StylePriority.UseBackColor = false;
			this.lblReceptorRazonSocial.StylePriority.UseFont = false;
			this.lblReceptorRazonSocial.StylePriority.UseTextAlignment = false;
			this.lblReceptorRazonSocial.Text = "Cliente";
			this.lblReceptorRazonSocial.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel20
			// 
			this.xrLabel20.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel20.CanShrink = true;
			this.xrLabel20.Dpi = 254F;
			this.xrLabel20.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel20.LocationFloat = new DevExpress.Utils.PointFloat(1264.67F, 400.5247F);
			this.xrLabel20.Multiline = true;
			this.xrLabel20.Name = "xrLabel20";
			this.xrLabel20.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel20.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
			this.xrLabel20.StylePriority.UseBackColor = false;
			this.xrLabel20.StylePriority.UseFont = false;
			this.xrLabel20.StylePriority.UseTextAlignment = false;
			this.xrLabel20.Text = "RFC:";
			this.xrLabel20.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel19
			// 
			this.xrLabel19.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel19.CanShrink = true;
			this.xrLabel19.Dpi = 254F;
			this.xrLabel19.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel19.LocationFloat = new DevExpress.Utils.PointFloat(61.71788F, 470.5249F);
			this.xrLabel19.Multiline = true;
			this.xrLabel19.Name = "xrLabel19";
			this.xrLabel19.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel19.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
			this.xrLabel19.StylePriority.UseBackColor = false;
			this.xrLabel19.StylePriority.UseFont = false;
			this.xrLabel19.StylePriority.UseTextAlignment = false;
			this.xrLabel19.Text = "Colonia:";
			this.xrLabel19.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel18
			// 
			this.xrLabel18.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.xrLabel18.CanShrink = true;
			this.xrLabel18.Dpi = 254F;
			this.xrLabel18.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel18.LocationFloat = new DevExpress.Utils.PointFloat(62.25049F, 435.5248F);
			this.xrLabel18.Multiline = true;
			this.xrLabel18.Name = "xrLabel18";
			this.xrLabel18.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel18.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
			this.xrLabel18.StylePriority.UseBackColor = false;
			this.xrLabel18.StylePriority.UseFont = false;
			this.xrLabel18.StylePriority.UseTextAlignment = false;
			this.xrLabel18.Text = "Calle:";
			this.xrLabel18.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel17
			// 
			this.xrLabel17.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel17.CanShrink = true;
			this.xrLabel17.Dpi = 254F;
			this.xrLabel17.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel17.LocationFloat = new DevExpress.Utils.PointFloat(62.2504F, 400.5247F);
			this.xrLabel17.Multiline = true;
			this.xrLabel17.Name = "xrLabel17";
			this.xrLabel17.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel17.SizeF = new System.Drawing.SizeF(148.104F, 35.00006F);
			this.xrLabel17.StylePriority.UseBackColor = false;
			this.xrLabel17.StylePriority.UseFont = false;
			this.xrLabel17.StylePriority.UseTextAlignment = false;
			this.xrLabel17.Text = "Nombre:";
			this.xrLabel17.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblFormaDePago
			// 
			this.lblFormaDePago.Dpi = 254F;
			this.lblFormaDePago.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblFormaDePago.LocationFloat = new DevExpress.Utils.PointFloat(62.2504F, 650.8748F);
			this.lblFormaDePago.Multiline = true;
			this.lblFormaDePago.Name = "lblFormaDePago";
			this.lblFormaDePago.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblFormaDePago.SizeF = new System.Drawing.SizeF(412.7496F, 73.71417F);
			this.lblFormaDePago.StylePriority.UseFont = false;
			this.lblFormaDePago.StylePriority.UseTextAlignment = false;
			this.lblFormaDePago.Text = "Forma de Pago";
			this.lblFormaDePago.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// lblMetodoPago
			// 
			this.lblMetodoPago.Dpi = 254F;
			this.lblMetodoPago.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblMetodoPago.LocationFloat = new DevExpress.Utils.PointFloat(526.9995F, 650.8748F);
			this.lblMetodoPago.Multiline = true;
			this.lblMetodoPago.Name = "lblMetodoPago";
			this.lblMetodoPago.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblMetodoPago.SizeF = new System.Drawing.SizeF(412.7496F, 73.71417F);
			this.lblMetodoPago.StylePriority.UseFont = false;
			this.lblMetodoPago.StylePriority.UseTextAlignment = false;
			this.lblMetodoPago.Text = "Metódo de Pago";
			this.lblMetodoPago.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// lblObservaciones
			// 
			this.lblObservaciones.Dpi = 254F;
			this.lblObservaciones.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblObservaciones.LocationFloat = new DevExpress.Utils.PointFloat(985.6527F, 650.8748F);
			this.lblObservaciones.Multiline = true;
			this.lblObservaciones.Name = "lblObservaciones";
			this.lblObservaciones.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblObservaciones.SizeF = new System.Drawing.SizeF(1100.387F, 73.71423F);
			this.lblObservaciones.StylePriority.UseFont = false;
			this.lblObservaciones.StylePriority.UseTextAlignment = false;
			this.lblObservaciones.Text = "Observaciones";
			this.lblObservaciones.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblFecha
			// 
			this.lblFecha.Dpi = 254F;
			this.lblFecha.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblFecha.LocationFloat = new DevExpress.Utils.PointFloat(1805.378F, 527.5818F);
			this.lblFecha.Multiline = true;
			this.lblFecha.Name = "lblFecha";
			this.lblFecha.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblFecha.SizeF = new System.Drawing.SizeF(298.9789F, 36.47113F);
			this.lblFecha.StylePriority.UseFont = false;
			this.lblFecha.StylePriority.UseTextAlignment = false;
			this.lblFecha.Text = "01/10/2023";
			this.lblFecha.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			this.lblFecha.TextFormatString = "{0:dd/MM/yyyy}";
			// 
			// lblSerieFolio
			// 
			this.lblSerieFolio.Dpi = 254F;
			this.lblSerieFolio.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.lblSerieFolio.ForeColor = System.Drawing.Color.Black;
			this.lblSerieFolio.LocationFloat = new DevExpress.Utils.PointFloat(1805.378F, 426.9196F);
			this.lblSerieFolio.Multiline = true;
			this.lblSerieFolio.Name = "lblSerieFolio";
			this.lblSerieFolio.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblSerieFolio.SizeF = new System.Drawing.SizeF(298.9789F, 36.47113F);
			this.lblSerieFolio.StylePriority.UseFont = false;
			this.lblSerieFolio.StylePriority.UseForeColor = false;
			this.lblSerieFolio.StylePriority.UseTextAlignment = false;
			this.lblSerieFolio.Text = "F-123456";
			this.lblSerieFolio.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrLabel16
			// 
			this.xrLabel16.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel16.CanShrink = true;
			this.xrLabel16.Dpi = 254F;
			this.xrLabel16.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel16.ForeColor = System.Drawing.Color.White;
			this.xrLabel16.LocationFloat = new DevExpress.Utils.PointFloat(526.9995F, 598.5126F);
			this.xrLabel16.Multiline = true;
			this.xrLabel16.Name = "xrLabel16";
			this.xrLabel16.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel16.SizeF = new System.Drawing.SizeF(412.7495F, 35.00006F);
			this.xrLabel16.StylePriority.UseBackColor = false;
			this.xrLabel16.StylePriority.UseFont = false;
			this.xrLabel16.StylePriority.UseForeColor = false;
			this.xrLabel16.StylePriority.UseTextAlignment = false;
			this.xrLabel16.Text = "MÉTODO DE PAGO";
			this.xrLabel16.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrLabel14
			// 
			this.xrLabel14.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel14.CanShrink = true;
			this.xrLabel14.Dpi = 254F;
			this.xrLabel14.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel14.ForeColor = System.Drawing.Color.White;
			this.xrLabel14.LocationFloat = new DevExpress.Utils.PointFloat(59.71793F, 598.5124F);
			this.xrLabel14.Multiline = true;
			this.xrLabel14.Name = "xrLabel14";
			this.xrLabel14.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel14.SizeF = new System.Drawing.SizeF(415.2821F, 35.00006F);
			this.xrLabel14.StylePriority.UseBackColor = false;
			this.xrLabel14.StylePriority.UseFont = false;
			this.xrLabel14.StylePriority.UseForeColor = false;
			this.xrLabel14.StylePriority.UseTextAlignment = false;
			this.xrLabel14.Text = "FORMA DE PAGO";
			this.xrLabel14.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrLabel13
			// 
			this.xrLabel13.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel13.CanShrink = true;
			this.xrLabel13.Dpi = 254F;
			this.xrLabel13.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel13.ForeColor = System.Drawing.Color.White;
			this.xrLabel13.LocationFloat = new DevExpress.Utils.PointFloat(1818.873F, 479.6652F);
			this.xrLabel13.Multiline = true;
			this.xrLabel13.Name = "xrLabel13";
			this.xrLabel13.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel13.SizeF = new System.Drawing.SizeF(267.1665F, 35.00006F);
			this.xrLabel13.StylePriority.UseBackColor = false;
			this.xrLabel13.StylePriority.UseFont = false;
			this.xrLabel13.StylePriority.UseForeColor = false;
			this.xrLabel13.StylePriority.UseTextAlignment = false;
			this.xrLabel13.Text = "FECHA";
			this.xrLabel13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrLabel15
			// 
			this.xrLabel15.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel15.CanShrink = true;
			this.xrLabel15.Dpi = 254F;
			this.xrLabel15.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel15.ForeColor = System.Drawing.Color.White;
			this.xrLabel15.LocationFloat = new DevExpress.Utils.PointFloat(985.6526F, 598.5124F);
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
			// xrShape6
			// 
			this.xrShape6.BackColor = System.Drawing.Color.Transparent;
			this.xrShape6.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape6.Dpi = 254F;
			this.xrShape6.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape6.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape6.LineWidth = 3;
			this.xrShape6.LocationFloat = new DevExpress.Utils.PointFloat(974.6121F, 589.5125F);
			this.xrShape6.Name = "xrShape6";
			shapeRectangle1.Fillet = 25;
			this.xrShape6.Shape = shapeRectangle1;
			this.xrShape6.SizeF = new System.Drawing.SizeF(1129.745F, 52.91669F);
			this.xrShape6.StylePriority.UseBackColor = false;
			this.xrShape6.StylePriority.UseBorderColor = false;
			this.xrShape6.StylePriority.UseForeColor = false;
			// 
			// xrLabel12
			// 
			this.xrLabel12.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel12.CanShrink = true;
			this.xrLabel12.Dpi = 254F;
			this.xrLabel12.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel12.ForeColor = System.Drawing.Color.White;
			this.xrLabel12.LocationFloat = new DevExpress.Utils.PointFloat(1818.873F, 378.003F);
			this.xrLabel12.Multiline = true;
			this.xrLabel12.Name = "xrLabel12";
			this.xrLabel12.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel12.SizeF = new System.Drawing.SizeF(267.1665F, 35.00006F);
			this.xrLabel12.StylePriority.UseBackColor = false;
			this.xrLabel12.StylePriority.UseFont = false;
			this.xrLabel12.StylePriority.UseForeColor = false;
			this.xrLabel12.StylePriority.UseTextAlignment = false;
			this.xrLabel12.Text = "FOLIO";
			this.xrLabel12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrLabel11
			// 
			this.xrLabel11.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.xrLabel11.CanShrink = true;
			this.xrLabel11.Dpi = 254F;
			this.xrLabel11.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(112.7479F, 352.937F);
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
			// lblRegimenFiscal
			// 
			this.lblRegimenFiscal.Dpi = 254F;
			this.lblRegimenFiscal.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblRegimenFiscal.LocationFloat = new DevExpress.Utils.PointFloat(1437.667F, 276.6829F);
			this.lblRegimenFiscal.Multiline = true;
			this.lblRegimenFiscal.Name = "lblRegimenFiscal";
			this.lblRegimenFiscal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblRegimenFiscal.SizeF = new System.Drawing.SizeF(666.6874F, 35F);
			this.lblRegimenFiscal.StylePriority.UseFont = false;
			this.lblRegimenFiscal.StylePriority.UseTextAlignment = false;
			this.lblRegimenFiscal.Text = "Regimen Fiscal";
			this.lblRegimenFiscal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// lblTipoComprobante
			// 
			this.lblTipoComprobante.Dpi = 254F;
			this.lblTipoComprobante.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblTipoComprobante.LocationFloat = new DevExpress.Utils.PointFloat(1437.667F, 241.6829F);
			this.lblTipoComprobante.Multiline = true;
			this.lblTipoComprobante.Name = "lblTipoComprobante";
			this.lblTipoComprobante.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblTipoComprobante.SizeF = new System.Drawing.SizeF(666.6875F, 35F);
			this.lblTipoComprobante.StylePriority.UseFont = false;
			this.lblTipoComprobante.StylePriority.UseTextAlignment = false;
			this.lblTipoComprobante.Text = "Tipo Comprobante";
			this.lblTipoComprobante.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// lblLugarExpedicion
			// 
			this.lblLugarExpedicion.Dpi = 254F;
			this.lblLugarExpedicion.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblLugarExpedicion.LocationFloat = new DevExpress.Utils.PointFloat(1437.667F, 206.683F);
			this.lblLugarExpedicion.Multiline = true;
			this.lblLugarExpedicion.Name = "lblLugarExpedicion";
			this.lblLugarExpedicion.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblLugarExpedicion.SizeF = new System.Drawing.SizeF(666.6875F, 35.00002F);
			this.lblLugarExpedicion.StylePriority.UseFont = false;
			this.lblLugarExpedicion.StylePriority.UseTextAlignment = false;
			this.lblLugarExpedicion.Text = "Lugar de Expedición";
			this.lblLugarExpedicion.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// lblEmisorRfc
			// 
			this.lblEmisorRfc.Dpi = 254F;
			this.lblEmisorRfc.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblEmisorRfc.LocationFloat = new DevExpress.Utils.PointFloat(1437.667F, 171.6829F);
			this.lblEmisorRfc.Multiline = true;
			this.lblEmisorRfc.Name = "lblEmisorRfc";
			this.lblEmisorRfc.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblEmisorRfc.SizeF = new System.Drawing.SizeF(666.6875F, 35F);
			this.lblEmisorRfc.StylePriority.UseFont = false;
			this.lblEmisorRfc.StylePriority.UseTextAlignment = false;
			this.lblEmisorRfc.Text = "RFC";
			this.lblEmisorRfc.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// lblEmisorRazonSocial
			// 
			this.lblEmisorRazonSocial.Dpi = 254F;
			this.lblEmisorRazonSocial.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblEmisorRazonSocial.LocationFloat = new DevExpress.Utils.PointFloat(1437.667F, 136.6829F);
			this.lblEmisorRazonSocial.Multiline = true;
			this.lblEmisorRazonSocial.Name = "lblEmisorRazonSocial";
			this.lblEmisorRazonSocial.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblEmisorRazonSocial.SizeF = new System.Drawing.SizeF(666.6875F, 35.00002F);
			this.lblEmisorRazonSocial.StylePriority.UseFont = false;
			this.lblEmisorRazonSocial.StylePriority.UseTextAlignment = false;
			this.lblEmisorRazonSocial.Text = "Razon Social";
			this.lblEmisorRazonSocial.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// lblVenta
			// 
			this.lblVenta.Dpi = 254F;
			this.lblVenta.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblVenta.ForeColor = System.Drawing.Color.Black;
			this.lblVenta.LocationFloat = new DevExpress.Utils.PointFloat(1437.667F, 101.6829F);
			this.lblVenta.Multiline = true;
			this.lblVenta.Name = "lblVenta";
			this.lblVenta.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblVenta.SizeF = new System.Drawing.SizeF(666.6875F, 35F);
			this.lblVenta.StylePriority.UseFont = false;
			this.lblVenta.StylePriority.UseForeColor = false;
			this.lblVenta.StylePriority.UseTextAlignment = false;
			this.lblVenta.Text = "Venta";
			this.lblVenta.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// xrLine1
			// 
			this.xrLine1.Dpi = 254F;
			this.xrLine1.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrLine1.LineWidth = 4F;
			this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(46.21746F, 320.7048F);
			this.xrLine1.Name = "xrLine1";
			this.xrLine1.SizeF = new System.Drawing.SizeF(2058.136F, 31.96167F);
			this.xrLine1.StylePriority.UseForeColor = false;
			// 
			// xrPictureBox1
			// 
			this.xrPictureBox1.Dpi = 254F;
			this.xrPictureBox1.ImageSource = new DevExpress.XtraPrinting.Drawing.ImageSource("img", resources.GetString("xrPictureBox1.ImageSource"));
			this.xrPictureBox1.LocationFloat = new DevExpress.Utils.PointFloat(46.21745F, 83.16208F);
			this.xrPictureBox1.Name = "xrPictureBox1";
			this.xrPictureBox1.SizeF = new System.Drawing.SizeF(736.3331F, 228.5208F);
			this.xrPictureBox1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
			// 
			// xrShape1
			// 
			this.xrShape1.Dpi = 254F;
			this.xrShape1.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape1.LineWidth = 4;
			this.xrShape1.LocationFloat = new DevExpress.Utils.PointFloat(46.22248F, 368.6665F);
			this.xrShape1.Name = "xrShape1";
			shapeRectangle2.Fillet = 10;
			this.xrShape1.Shape = shapeRectangle2;
			this.xrShape1.SizeF = new System.Drawing.SizeF(1737.085F, 206.4091F);
			this.xrShape1.StylePriority.UseForeColor = false;
			// 
			// xrShape2
			// 
			this.xrShape2.BackColor = System.Drawing.Color.Transparent;
			this.xrShape2.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape2.Dpi = 254F;
			this.xrShape2.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape2.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape2.LineWidth = 3;
			this.xrShape2.LocationFloat = new DevExpress.Utils.PointFloat(1805.378F, 369.0029F);
			this.xrShape2.Name = "xrShape2";
			shapeRectangle3.Fillet = 25;
			this.xrShape2.Shape = shapeRectangle3;
			this.xrShape2.SizeF = new System.Drawing.SizeF(298.979F, 52.91666F);
			this.xrShape2.StylePriority.UseBackColor = false;
			this.xrShape2.StylePriority.UseBorderColor = false;
			this.xrShape2.StylePriority.UseForeColor = false;
			// 
			// xrShape3
			// 
			this.xrShape3.BackColor = System.Drawing.Color.Transparent;
			this.xrShape3.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape3.Dpi = 254F;
			this.xrShape3.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape3.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape3.LineWidth = 3;
			this.xrShape3.LocationFloat = new DevExpress.Utils.PointFloat(1805.378F, 470.6653F);
			this.xrShape3.Name = "xrShape3";
			shapeRectangle4.Fillet = 25;
			this.xrShape3.Shape = shapeRectangle4;
			this.xrShape3.SizeF = new System.Drawing.SizeF(298.979F, 52.91666F);
			this.xrShape3.StylePriority.UseBackColor = false;
			this.xrShape3.StylePriority.UseBorderColor = false;
			this.xrShape3.StylePriority.UseForeColor = false;
			// 
			// xrShape4
			// 
			this.xrShape4.BackColor = System.Drawing.Color.Transparent;
			this.xrShape4.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape4.Dpi = 254F;
			this.xrShape4.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape4.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape4.LineWidth = 3;
			this.xrShape4.LocationFloat = new DevExpress.Utils.PointFloat(46.22261F, 589.5125F);
			this.xrShape4.Name = "xrShape4";
			shapeRectangle5.Fillet = 25;
			this.xrShape4.Shape = shapeRectangle5;
			this.xrShape4.SizeF = new System.Drawing.SizeF(444.8283F, 52.91669F);
			this.xrShape4.StylePriority.UseBackColor = false;
			this.xrShape4.StylePriority.UseBorderColor = false;
			this.xrShape4.StylePriority.UseForeColor = false;
			// 
			// xrShape5
			// 
			this.xrShape5.BackColor = System.Drawing.Color.Transparent;
			this.xrShape5.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape5.Dpi = 254F;
			this.xrShape5.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape5.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape5.LineWidth = 3;
			this.xrShape5.LocationFloat = new DevExpress.Utils.PointFloat(513.5041F, 589.5125F);
			this.xrShape5.Name = "xrShape5";
			shapeRectangle6.Fillet = 25;
			this.xrShape5.Shape = shapeRectangle6;
			this.xrShape5.SizeF = new System.Drawing.SizeF(444.8283F, 52.91669F);
			this.xrShape5.StylePriority.UseBackColor = false;
			this.xrShape5.StylePriority.UseBorderColor = false;
			this.xrShape5.StylePriority.UseForeColor = false;
			// 
			// xrShape7
			// 
			this.xrShape7.BackColor = System.Drawing.Color.Transparent;
			this.xrShape7.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape7.Dpi = 254F;
			this.xrShape7.FillColor = System.Drawing.Color.White;
			this.xrShape7.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape7.LineWidth = 3;
			this.xrShape7.LocationFloat = new DevExpress.Utils.PointFloat(974.6121F, 621.238F);
			this.xrShape7.Name = "xrShape7";
			shapeRectangle7.Fillet = 25;
			this.xrShape7.Shape = shapeRectangle7;
			this.xrShape7.SizeF = new System.Drawing.SizeF(1129.745F, 121.681F);
			this.xrShape7.StylePriority.UseBackColor = false;
			this.xrShape7.StylePriority.UseBorderColor = false;
			this.xrShape7.StylePriority.UseForeColor = false;
			// 
			// xrShape8
			// 
			this.xrShape8.BackColor = System.Drawing.Color.Transparent;
			this.xrShape8.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape8.Dpi = 254F;
			this.xrShape8.FillColor = System.Drawing.Color.White;
			this.xrShape8.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape8.LineWidth = 3;
			this.xrShape8.LocationFloat = new DevExpress.Utils.PointFloat(513.5041F, 621.238F);
			this.xrShape8.Name = "xrShape8";
			shapeRectangle8.Fillet = 25;
			this.xrShape8.Shape = shapeRectangle8;
			this.xrShape8.SizeF = new System.Drawing.SizeF(444.8284F, 121.681F);
			this.xrShape8.StylePriority.UseBackColor = false;
			this.xrShape8.StylePriority.UseBorderColor = false;
			this.xrShape8.StylePriority.UseForeColor = false;
			// 
			// xrShape9
			// 
			this.xrShape9.BackColor = System.Drawing.Color.Transparent;
			this.xrShape9.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape9.Dpi = 254F;
			this.xrShape9.FillColor = System.Drawing.Color.White;
			this.xrShape9.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape9.LineWidth = 3;
			this.xrShape9.LocationFloat = new DevExpress.Utils.PointFloat(46.21991F, 621.238F);
			this.xrShape9.Name = "xrShape9";
			shapeRectangle9.Fillet = 25;
			this.xrShape9.Shape = shapeRectangle9;
			this.xrShape9.SizeF = new System.Drawing.SizeF(444.8284F, 121.681F);
			this.xrShape9.StylePriority.UseBackColor = false;
			this.xrShape9.StylePriority.UseBorderColor = false;
			this.xrShape9.StylePriority.UseForeColor = false;
			// 
			// xrShape10
			// 
			this.xrShape10.BackColor = System.Drawing.Color.Transparent;
			this.xrShape10.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape10.Dpi = 254F;
			this.xrShape10.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape10.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape10.LineWidth = 3;
			this.xrShape10.LocationFloat = new DevExpress.Utils.PointFloat(46.22586F, 0F);
			this.xrShape10.Name = "xrShape10";
			shapeRectangle10.Fillet = 25;
			this.xrShape10.Shape = shapeRectangle10;
			this.xrShape10.SizeF = new System.Drawing.SizeF(2058.131F, 52.91669F);
			this.xrShape10.StylePriority.UseBackColor = false;
			this.xrShape10.StylePriority.UseBorderColor = false;
			this.xrShape10.StylePriority.UseForeColor = false;
			// 
			// lblImporteConLetra
			// 
			this.lblImporteConLetra.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.lblImporteConLetra.CanShrink = true;
			this.lblImporteConLetra.Dpi = 254F;
			this.lblImporteConLetra.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblImporteConLetra.LocationFloat = new DevExpress.Utils.PointFloat(62.71781F, 77.97404F);
			this.lblImporteConLetra.Multiline = true;
			this.lblImporteConLetra.Name = "lblImporteConLetra";
			this.lblImporteConLetra.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblImporteConLetra.SizeF = new System.Drawing.SizeF(1369.273F, 93.20837F);
			this.lblImporteConLetra.StylePriority.UseBackColor = false;
			this.lblImporteConLetra.StylePriority.UseFont = false;
			this.lblImporteConLetra.StylePriority.UseTextAlignment = false;
			this.lblImporteConLetra.Text = "CIENTO DEECISEIS PESOS 00/100 MXN";
			this.lblImporteConLetra.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel51
			// 
			this.xrLabel51.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.xrLabel51.CanShrink = true;
			this.xrLabel51.Dpi = 254F;
			this.xrLabel51.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel51.LocationFloat = new DevExpress.Utils.PointFloat(62.7175F, 31.40749F);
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
			// lblTotal
			// 
			this.lblTotal.BackColor = System.Drawing.Color.Transparent;
			this.lblTotal.CanShrink = true;
			this.lblTotal.Dpi = 254F;
			this.lblTotal.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblTotal.ForeColor = System.Drawing.Color.Black;
			this.lblTotal.LocationFloat = new DevExpress.Utils.PointFloat(1838.052F, 168.5368F);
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
			// lblRetenciones
			// 
			this.lblRetenciones.BackColor = System.Drawing.Color.Transparent;
			this.lblRetenciones.CanShrink = true;
			this.lblRetenciones.Dpi = 254F;
			this.lblRetenciones.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblRetenciones.ForeColor = System.Drawing.Color.Black;
			this.lblRetenciones.LocationFloat = new DevExpress.Utils.PointFloat(1837.781F, 122.9743F);
			this.lblRetenciones.Multiline = true;
			this.lblRetenciones.Name = "lblRetenciones";
			this.lblRetenciones.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblRetenciones.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
			this.lblRetenciones.StylePriority.UseBackColor = false;
			this.lblRetenciones.StylePriority.UseFont = false;
			this.lblRetenciones.StylePriority.UseForeColor = false;
			this.lblRetenciones.StylePriority.UseTextAlignment = false;
			this.lblRetenciones.Text = "$0.00";
			this.lblRetenciones.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.lblRetenciones.TextFormatString = "{0:C2}";
			// 
			// lblTraslados
			// 
			this.lblTraslados.BackColor = System.Drawing.Color.Transparent;
			this.lblTraslados.CanShrink = true;
			this.lblTraslados.Dpi = 254F;
			this.lblTraslados.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblTraslados.ForeColor = System.Drawing.Color.Black;
			this.lblTraslados.LocationFloat = new DevExpress.Utils.PointFloat(1838.052F, 77.97404F);
			this.lblTraslados.Multiline = true;
			this.lblTraslados.Name = "lblTraslados";
			this.lblTraslados.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblTraslados.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
			this.lblTraslados.StylePriority.UseBackColor = false;
			this.lblTraslados.StylePriority.UseFont = false;
			this.lblTraslados.StylePriority.UseForeColor = false;
			this.lblTraslados.StylePriority.UseTextAlignment = false;
			this.lblTraslados.Text = "$0.00";
			this.lblTraslados.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.lblTraslados.TextFormatString = "{0:C2}";
			// 
			// lblSubTotal
			// 
			this.lblSubTotal.BackColor = System.Drawing.Color.Transparent;
			this.lblSubTotal.CanShrink = true;
			this.lblSubTotal.Dpi = 254F;
			this.lblSubTotal.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblSubTotal.ForeColor = System.Drawing.Color.Black;
			this.lblSubTotal.LocationFloat = new DevExpress.Utils.PointFloat(1838.052F, 31.40749F);
			this.lblSubTotal.Multiline = true;
			this.lblSubTotal.Name = "lblSubTotal";
			this.lblSubTotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblSubTotal.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
			this.lblSubTotal.StylePriority.UseBackColor = false;
			this.lblSubTotal.StylePriority.UseFont = false;
			this.lblSubTotal.StylePriority.UseForeColor = false;
			this.lblSubTotal.StylePriority.UseTextAlignment = false;
			this.lblSubTotal.Text = "$0.00";
			this.lblSubTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.lblSubTotal.TextFormatString = "{0:C2}";
			// 
			// xrLabel46
			// 
			this.xrLabel46.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel46.CanShrink = true;
			this.xrLabel46.Dpi = 254F;
			this.xrLabel46.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel46.ForeColor = System.Drawing.Color.White;
			this.xrLabel46.LocationFloat = new DevExpress.Utils.PointFloat(1536.779F, 168.5368F);
			this.xrLabel46.Multiline = true;
			this.xrLabel46.Name = "xrLabel46";
			this.xrLabel46.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel46.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
			this.xrLabel46.StylePriority.UseBackColor = false;
			this.xrLabel46.StylePriority.UseFont = false;
			this.xrLabel46.StylePriority.UseForeColor = false;
			this.xrLabel46.StylePriority.UseTextAlignment = false;
			this.xrLabel46.Text = "TOTAL";
			this.xrLabel46.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// xrLabel45
			// 
			this.xrLabel45.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel45.CanShrink = true;
			this.xrLabel45.Dpi = 254F;
			this.xrLabel45.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel45.ForeColor = System.Drawing.Color.White;
			this.xrLabel45.LocationFloat = new DevExpress.Utils.PointFloat(1536.779F, 122.9741F);
			this.xrLabel45.Multiline = true;
			this.xrLabel45.Name = "xrLabel45";
			this.xrLabel45.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel45.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
			this.xrLabel45.StylePriority.UseBackColor = false;
			this.xrLabel45.StylePriority.UseFont = false;
			this.xrLabel45.StylePriority.UseForeColor = false;
			this.xrLabel45.StylePriority.UseTextAlignment = false;
			this.xrLabel45.Text = "RETENCIONES";
			this.xrLabel45.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// xrLabel44
			// 
			this.xrLabel44.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel44.CanShrink = true;
			this.xrLabel44.Dpi = 254F;
			this.xrLabel44.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel44.ForeColor = System.Drawing.Color.White;
			this.xrLabel44.LocationFloat = new DevExpress.Utils.PointFloat(1536.779F, 77.97404F);
			this.xrLabel44.Multiline = true;
			this.xrLabel44.Name = "xrLabel44";
			this.xrLabel44.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel44.SizeF = new System.Drawing.SizeF(247.9879F, 35.00006F);
			this.xrLabel44.StylePriority.UseBackColor = false;
			this.xrLabel44.StylePriority.UseFont = false;
			this.xrLabel44.StylePriority.UseForeColor = false;
			this.xrLabel44.StylePriority.UseTextAlignment = false;
			this.xrLabel44.Text = "TRASLADOS";
			this.xrLabel44.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// xrLabel43
			// 
			this.xrLabel43.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel43.CanShrink = true;
			this.xrLabel43.Dpi = 254F;
			this.xrLabel43.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel43.ForeColor = System.Drawing.Color.White;
			this.xrLabel43.LocationFloat = new DevExpress.Utils.PointFloat(1536.779F, 31.40749F);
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
			// xrShape25
			// 
			this.xrShape25.Dpi = 254F;
			this.xrShape25.ForeColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape25.LineWidth = 4;
			this.xrShape25.LocationFloat = new DevExpress.Utils.PointFloat(46.22559F, 15.52953F);
			this.xrShape25.Name = "xrShape25";
			shapeRectangle11.Fillet = 25;
			this.xrShape25.Shape = shapeRectangle11;
			this.xrShape25.SizeF = new System.Drawing.SizeF(1419.585F, 206.4091F);
			this.xrShape25.StylePriority.UseForeColor = false;
			// 
			// xrLabel42
			// 
			this.xrLabel42.Dpi = 254F;
			this.xrLabel42.Font = new System.Drawing.Font("Arial", 8F);
			this.xrLabel42.LocationFloat = new DevExpress.Utils.PointFloat(46.21718F, 1105.584F);
			this.xrLabel42.Multiline = true;
			this.xrLabel42.Name = "xrLabel42";
			this.xrLabel42.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel42.SizeF = new System.Drawing.SizeF(2058.128F, 34.99988F);
			this.xrLabel42.StylePriority.UseFont = false;
			this.xrLabel42.StylePriority.UseTextAlignment = false;
			this.xrLabel42.Text = "La reproducción no autorizada de este comprobante constituye un delito en los tér" +
    "minos de las disposiciones fiscales.";
			this.xrLabel42.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrLabel41
			// 
			this.xrLabel41.Dpi = 254F;
			this.xrLabel41.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel41.LocationFloat = new DevExpress.Utils.PointFloat(46.22559F, 1070.584F);
			this.xrLabel41.Multiline = true;
			this.xrLabel41.Name = "xrLabel41";
			this.xrLabel41.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel41.SizeF = new System.Drawing.SizeF(2058.128F, 34.99988F);
			this.xrLabel41.StylePriority.UseFont = false;
			this.xrLabel41.StylePriority.UseTextAlignment = false;
			this.xrLabel41.Text = "ESTE DOCUMENTO ES UNA REPRESENTACION IMPRESA DE UN CFDI";
			this.xrLabel41.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// lblSelloDigitalSAT
			// 
			this.lblSelloDigitalSAT.Dpi = 254F;
			this.lblSelloDigitalSAT.Font = new System.Drawing.Font("Arial", 6F);
			this.lblSelloDigitalSAT.LocationFloat = new DevExpress.Utils.PointFloat(558.8583F, 853.124F);
			this.lblSelloDigitalSAT.Multiline = true;
			this.lblSelloDigitalSAT.Name = "lblSelloDigitalSAT";
			this.lblSelloDigitalSAT.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblSelloDigitalSAT.SizeF = new System.Drawing.SizeF(873.1245F, 184.8394F);
			this.lblSelloDigitalSAT.StylePriority.UseFont = false;
			this.lblSelloDigitalSAT.StylePriority.UseTextAlignment = false;
			this.lblSelloDigitalSAT.Text = resources.GetString("lblSelloDigitalSAT.Text");
			this.lblSelloDigitalSAT.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel40
			// 
			this.xrLabel40.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel40.CanShrink = true;
			this.xrLabel40.Dpi = 254F;
			this.xrLabel40.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel40.ForeColor = System.Drawing.Color.White;
			this.xrLabel40.LocationFloat = new DevExpress.Utils.PointFloat(558.8583F, 800.7617F);
			this.xrLabel40.Multiline = true;
			this.xrLabel40.Name = "xrLabel40";
			this.xrLabel40.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel40.SizeF = new System.Drawing.SizeF(873.1244F, 35.00012F);
			this.xrLabel40.StylePriority.UseBackColor = false;
			this.xrLabel40.StylePriority.UseFont = false;
			this.xrLabel40.StylePriority.UseForeColor = false;
			this.xrLabel40.StylePriority.UseTextAlignment = false;
			this.xrLabel40.Text = "SELLO DIGITAL DEL SAT";
			this.xrLabel40.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblNumeroCertificadoSAT
			// 
			this.lblNumeroCertificadoSAT.Dpi = 254F;
			this.lblNumeroCertificadoSAT.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblNumeroCertificadoSAT.LocationFloat = new DevExpress.Utils.PointFloat(558.1857F, 715.5408F);
			this.lblNumeroCertificadoSAT.Multiline = true;
			this.lblNumeroCertificadoSAT.Name = "lblNumeroCertificadoSAT";
			this.lblNumeroCertificadoSAT.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblNumeroCertificadoSAT.SizeF = new System.Drawing.SizeF(873.7974F, 47.25586F);
			this.lblNumeroCertificadoSAT.StylePriority.UseFont = false;
			this.lblNumeroCertificadoSAT.StylePriority.UseTextAlignment = false;
			this.lblNumeroCertificadoSAT.Text = "00000000";
			this.lblNumeroCertificadoSAT.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblNoCertificadoSATLegend
			// 
			this.lblNoCertificadoSATLegend.BackColor = System.Drawing.Color.Transparent;
			this.lblNoCertificadoSATLegend.CanShrink = true;
			this.lblNoCertificadoSATLegend.Dpi = 254F;
			this.lblNoCertificadoSATLegend.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblNoCertificadoSATLegend.ForeColor = System.Drawing.Color.White;
			this.lblNoCertificadoSATLegend.LocationFloat = new DevExpress.Utils.PointFloat(558.1857F, 663.1781F);
			this.lblNoCertificadoSATLegend.Multiline = true;
			this.lblNoCertificadoSATLegend.Name = "lblNoCertificadoSATLegend";
			this.lblNoCertificadoSATLegend.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblNoCertificadoSATLegend.SizeF = new System.Drawing.SizeF(873.7973F, 35.00012F);
			this.lblNoCertificadoSATLegend.StylePriority.UseBackColor = false;
			this.lblNoCertificadoSATLegend.StylePriority.UseFont = false;
			this.lblNoCertificadoSATLegend.StylePriority.UseForeColor = false;
			this.lblNoCertificadoSATLegend.StylePriority.UseTextAlignment = false;
			this.lblNoCertificadoSATLegend.Text = "NÚMERO DE SERIE DE CERTIFICADO DEL SAT";
			this.lblNoCertificadoSATLegend.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblFechaHoraCertificación
			// 
			this.lblFechaHoraCertificación.Dpi = 254F;
			this.lblFechaHoraCertificación.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblFechaHoraCertificación.LocationFloat = new DevExpress.Utils.PointFloat(1482.513F, 990.7074F);
			this.lblFechaHoraCertificación.Multiline = true;
			this.lblFechaHoraCertificación.Name = "lblFechaHoraCertificación";
			this.lblFechaHoraCertificación.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblFechaHoraCertificación.SizeF = new System.Drawing.SizeF(603.2496F, 47.25586F);
			this.lblFechaHoraCertificación.StylePriority.UseFont = false;
			this.lblFechaHoraCertificación.StylePriority.UseTextAlignment = false;
			this.lblFechaHoraCertificación.Text = "2023-01-01T00:00:00";
			this.lblFechaHoraCertificación.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrLabel36
			// 
			this.xrLabel36.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel36.CanShrink = true;
			this.xrLabel36.Dpi = 254F;
			this.xrLabel36.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel36.ForeColor = System.Drawing.Color.White;
			this.xrLabel36.LocationFloat = new DevExpress.Utils.PointFloat(1482.513F, 938.3448F);
			this.xrLabel36.Multiline = true;
			this.xrLabel36.Name = "xrLabel36";
			this.xrLabel36.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel36.SizeF = new System.Drawing.SizeF(603.2493F, 35.00012F);
			this.xrLabel36.StylePriority.UseBackColor = false;
			this.xrLabel36.StylePriority.UseFont = false;
			this.xrLabel36.StylePriority.UseForeColor = false;
			this.xrLabel36.StylePriority.UseTextAlignment = false;
			this.xrLabel36.Text = "FECHA Y HORA DE CERTIFICACIÓN";
			this.xrLabel36.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblNumeroCertificadoEmisor
			// 
			this.lblNumeroCertificadoEmisor.Dpi = 254F;
			this.lblNumeroCertificadoEmisor.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblNumeroCertificadoEmisor.LocationFloat = new DevExpress.Utils.PointFloat(1482.513F, 853.124F);
			this.lblNumeroCertificadoEmisor.Multiline = true;
			this.lblNumeroCertificadoEmisor.Name = "lblNumeroCertificadoEmisor";
			this.lblNumeroCertificadoEmisor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblNumeroCertificadoEmisor.SizeF = new System.Drawing.SizeF(603.2496F, 47.25586F);
			this.lblNumeroCertificadoEmisor.StylePriority.UseFont = false;
			this.lblNumeroCertificadoEmisor.StylePriority.UseTextAlignment = false;
			this.lblNumeroCertificadoEmisor.Text = "000000";
			this.lblNumeroCertificadoEmisor.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// xrLabel34
			// 
			this.xrLabel34.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel34.CanShrink = true;
			this.xrLabel34.Dpi = 254F;
			this.xrLabel34.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel34.ForeColor = System.Drawing.Color.White;
			this.xrLabel34.LocationFloat = new DevExpress.Utils.PointFloat(1482.513F, 800.7617F);
			this.xrLabel34.Multiline = true;
			this.xrLabel34.Name = "xrLabel34";
			this.xrLabel34.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel34.SizeF = new System.Drawing.SizeF(603.2493F, 35.00012F);
			this.xrLabel34.StylePriority.UseBackColor = false;
			this.xrLabel34.StylePriority.UseFont = false;
			this.xrLabel34.StylePriority.UseForeColor = false;
			this.xrLabel34.StylePriority.UseTextAlignment = false;
			this.xrLabel34.Text = "NÚMERO CERTFICADO DEL EMISOR";
			this.xrLabel34.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel7
			// 
			this.xrLabel7.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel7.CanShrink = true;
			this.xrLabel7.Dpi = 254F;
			this.xrLabel7.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel7.ForeColor = System.Drawing.Color.White;
			this.xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(1482.781F, 663.1781F);
			this.xrLabel7.Multiline = true;
			this.xrLabel7.Name = "xrLabel7";
			this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel7.SizeF = new System.Drawing.SizeF(603.2493F, 35.00012F);
			this.xrLabel7.StylePriority.UseBackColor = false;
			this.xrLabel7.StylePriority.UseFont = false;
			this.xrLabel7.StylePriority.UseForeColor = false;
			this.xrLabel7.StylePriority.UseTextAlignment = false;
			this.xrLabel7.Text = "FOLIO FISCAL";
			this.xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblFolioFiscal
			// 
			this.lblFolioFiscal.Dpi = 254F;
			this.lblFolioFiscal.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblFolioFiscal.LocationFloat = new DevExpress.Utils.PointFloat(1482.781F, 715.5408F);
			this.lblFolioFiscal.Multiline = true;
			this.lblFolioFiscal.Name = "lblFolioFiscal";
			this.lblFolioFiscal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblFolioFiscal.SizeF = new System.Drawing.SizeF(603.2496F, 47.25586F);
			this.lblFolioFiscal.StylePriority.UseFont = false;
			this.lblFolioFiscal.StylePriority.UseTextAlignment = false;
			this.lblFolioFiscal.Text = "12345678-1234-1234-1234-123456789012";
			this.lblFolioFiscal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// qrCode
			// 
			this.qrCode.AutoModule = true;
			this.qrCode.Dpi = 254F;
			this.qrCode.LocationFloat = new DevExpress.Utils.PointFloat(46.21718F, 651.5323F);
			this.qrCode.Module = 5.08F;
			this.qrCode.Name = "qrCode";
			this.qrCode.Padding = new DevExpress.XtraPrinting.PaddingInfo(26, 26, 0, 0, 254F);
			this.qrCode.ShowText = false;
			this.qrCode.SizeF = new System.Drawing.SizeF(473.6042F, 407.4066F);
			this.qrCode.StylePriority.UseTextAlignment = false;
			qrCodeGenerator1.CompactionMode = DevExpress.XtraPrinting.BarCode.QRCodeCompactionMode.Byte;
			this.qrCode.Symbology = qrCodeGenerator1;
			this.qrCode.Text = "https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=12345678-1234" +
    "-1234-1234-123456789012&re=XAXX010101000&rr=XAXX010101000&tt=000000000116.000000" +
    "&fe=r2KbipQ=";
			this.qrCode.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
			// 
			// xrLabel4
			// 
			this.xrLabel4.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel4.CanShrink = true;
			this.xrLabel4.Dpi = 254F;
			this.xrLabel4.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel4.ForeColor = System.Drawing.Color.White;
			this.xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(62.7175F, 416.0871F);
			this.xrLabel4.Multiline = true;
			this.xrLabel4.Name = "xrLabel4";
			this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel4.SizeF = new System.Drawing.SizeF(1117.309F, 35.00003F);
			this.xrLabel4.StylePriority.UseBackColor = false;
			this.xrLabel4.StylePriority.UseFont = false;
			this.xrLabel4.StylePriority.UseForeColor = false;
			this.xrLabel4.StylePriority.UseTextAlignment = false;
			this.xrLabel4.Text = "CADENA ORIGINAL DEL COMPLEMENTO DE CERTIFICACIÓN DEL SAT";
			this.xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblCadenaOriginal
			// 
			this.lblCadenaOriginal.Dpi = 254F;
			this.lblCadenaOriginal.Font = new System.Drawing.Font("Arial", 6F);
			this.lblCadenaOriginal.LocationFloat = new DevExpress.Utils.PointFloat(62.7175F, 468.4497F);
			this.lblCadenaOriginal.Multiline = true;
			this.lblCadenaOriginal.Name = "lblCadenaOriginal";
			this.lblCadenaOriginal.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblCadenaOriginal.SizeF = new System.Drawing.SizeF(2023.322F, 164.4993F);
			this.lblCadenaOriginal.StylePriority.UseFont = false;
			this.lblCadenaOriginal.StylePriority.UseTextAlignment = false;
			this.lblCadenaOriginal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblSelloDigitalEmisor
			// 
			this.lblSelloDigitalEmisor.Dpi = 254F;
			this.lblSelloDigitalEmisor.Font = new System.Drawing.Font("Arial", 6F);
			this.lblSelloDigitalEmisor.LocationFloat = new DevExpress.Utils.PointFloat(62.7175F, 288.8764F);
			this.lblSelloDigitalEmisor.Multiline = true;
			this.lblSelloDigitalEmisor.Name = "lblSelloDigitalEmisor";
			this.lblSelloDigitalEmisor.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblSelloDigitalEmisor.SizeF = new System.Drawing.SizeF(2023.322F, 113.2105F);
			this.lblSelloDigitalEmisor.StylePriority.UseFont = false;
			this.lblSelloDigitalEmisor.StylePriority.UseTextAlignment = false;
			this.lblSelloDigitalEmisor.Text = "Sello Digital del Emisor";
			this.lblSelloDigitalEmisor.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel1
			// 
			this.xrLabel1.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel1.CanShrink = true;
			this.xrLabel1.Dpi = 254F;
			this.xrLabel1.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel1.ForeColor = System.Drawing.Color.White;
			this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(62.7175F, 236.5135F);
			this.xrLabel1.Multiline = true;
			this.xrLabel1.Name = "xrLabel1";
			this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel1.SizeF = new System.Drawing.SizeF(773.351F, 35.00006F);
			this.xrLabel1.StylePriority.UseBackColor = false;
			this.xrLabel1.StylePriority.UseFont = false;
			this.xrLabel1.StylePriority.UseForeColor = false;
			this.xrLabel1.StylePriority.UseTextAlignment = false;
			this.xrLabel1.Text = "SELLO DIGITAL DEL EMISOR";
			this.xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrShape12
			// 
			this.xrShape12.BackColor = System.Drawing.Color.Transparent;
			this.xrShape12.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape12.Dpi = 254F;
			this.xrShape12.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape12.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape12.LineWidth = 3;
			this.xrShape12.LocationFloat = new DevExpress.Utils.PointFloat(46.22559F, 227.5139F);
			this.xrShape12.Name = "xrShape12";
			shapeRectangle12.Fillet = 25;
			this.xrShape12.Shape = shapeRectangle12;
			this.xrShape12.SizeF = new System.Drawing.SizeF(2058.128F, 52.9167F);
			this.xrShape12.StylePriority.UseBackColor = false;
			this.xrShape12.StylePriority.UseBorderColor = false;
			this.xrShape12.StylePriority.UseForeColor = false;
			// 
			// xrShape11
			// 
			this.xrShape11.BackColor = System.Drawing.Color.Transparent;
			this.xrShape11.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape11.Dpi = 254F;
			this.xrShape11.FillColor = System.Drawing.Color.White;
			this.xrShape11.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape11.LineWidth = 3;
			this.xrShape11.LocationFloat = new DevExpress.Utils.PointFloat(46.22559F, 259.2394F);
			this.xrShape11.Name = "xrShape11";
			shapeRectangle13.Fillet = 25;
			this.xrShape11.Shape = shapeRectangle13;
			this.xrShape11.SizeF = new System.Drawing.SizeF(2058.128F, 142.8477F);
			this.xrShape11.StylePriority.UseBackColor = false;
			this.xrShape11.StylePriority.UseBorderColor = false;
			this.xrShape11.StylePriority.UseForeColor = false;
			// 
			// xrShape14
			// 
			this.xrShape14.BackColor = System.Drawing.Color.Transparent;
			this.xrShape14.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape14.Dpi = 254F;
			this.xrShape14.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape14.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape14.LineWidth = 3;
			this.xrShape14.LocationFloat = new DevExpress.Utils.PointFloat(46.22559F, 407.0872F);
			this.xrShape14.Name = "xrShape14";
			shapeRectangle14.Fillet = 25;
			this.xrShape14.Shape = shapeRectangle14;
			this.xrShape14.SizeF = new System.Drawing.SizeF(2058.128F, 52.9167F);
			this.xrShape14.StylePriority.UseBackColor = false;
			this.xrShape14.StylePriority.UseBorderColor = false;
			this.xrShape14.StylePriority.UseForeColor = false;
			// 
			// xrShape13
			// 
			this.xrShape13.BackColor = System.Drawing.Color.Transparent;
			this.xrShape13.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape13.Dpi = 254F;
			this.xrShape13.FillColor = System.Drawing.Color.White;
			this.xrShape13.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape13.LineWidth = 3;
			this.xrShape13.LocationFloat = new DevExpress.Utils.PointFloat(46.22559F, 438.8127F);
			this.xrShape13.Name = "xrShape13";
			shapeRectangle15.Fillet = 25;
			this.xrShape13.Shape = shapeRectangle15;
			this.xrShape13.SizeF = new System.Drawing.SizeF(2058.128F, 204.7196F);
			this.xrShape13.StylePriority.UseBackColor = false;
			this.xrShape13.StylePriority.UseBorderColor = false;
			this.xrShape13.StylePriority.UseForeColor = false;
			// 
			// xrShape16
			// 
			this.xrShape16.BackColor = System.Drawing.Color.Transparent;
			this.xrShape16.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape16.Dpi = 254F;
			this.xrShape16.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape16.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape16.LineWidth = 3;
			this.xrShape16.LocationFloat = new DevExpress.Utils.PointFloat(1469.287F, 654.1784F);
			this.xrShape16.Name = "xrShape16";
			shapeRectangle16.Fillet = 25;
			this.xrShape16.Shape = shapeRectangle16;
			this.xrShape16.SizeF = new System.Drawing.SizeF(635.3282F, 52.91669F);
			this.xrShape16.StylePriority.UseBackColor = false;
			this.xrShape16.StylePriority.UseBorderColor = false;
			this.xrShape16.StylePriority.UseForeColor = false;
			// 
			// xrShape15
			// 
			this.xrShape15.BackColor = System.Drawing.Color.Transparent;
			this.xrShape15.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape15.Dpi = 254F;
			this.xrShape15.FillColor = System.Drawing.Color.White;
			this.xrShape15.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape15.LineWidth = 3;
			this.xrShape15.LocationFloat = new DevExpress.Utils.PointFloat(1469.287F, 685.9036F);
			this.xrShape15.Name = "xrShape15";
			shapeRectangle17.Fillet = 25;
			this.xrShape15.Shape = shapeRectangle17;
			this.xrShape15.SizeF = new System.Drawing.SizeF(635.3282F, 97.86853F);
			this.xrShape15.StylePriority.UseBackColor = false;
			this.xrShape15.StylePriority.UseBorderColor = false;
			this.xrShape15.StylePriority.UseForeColor = false;
			// 
			// xrShape24
			// 
			this.xrShape24.BackColor = System.Drawing.Color.Transparent;
			this.xrShape24.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape24.Dpi = 254F;
			this.xrShape24.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape24.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape24.LineWidth = 3;
			this.xrShape24.LocationFloat = new DevExpress.Utils.PointFloat(545.363F, 791.7616F);
			this.xrShape24.Name = "xrShape24";
			shapeRectangle18.Fillet = 25;
			this.xrShape24.Shape = shapeRectangle18;
			this.xrShape24.SizeF = new System.Drawing.SizeF(905.2032F, 52.91669F);
			this.xrShape24.StylePriority.UseBackColor = false;
			this.xrShape24.StylePriority.UseBorderColor = false;
			this.xrShape24.StylePriority.UseForeColor = false;
			// 
			// xrShape23
			// 
			this.xrShape23.BackColor = System.Drawing.Color.Transparent;
			this.xrShape23.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape23.Dpi = 254F;
			this.xrShape23.FillColor = System.Drawing.Color.White;
			this.xrShape23.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape23.LineWidth = 3;
			this.xrShape23.LocationFloat = new DevExpress.Utils.PointFloat(545.363F, 823.4871F);
			this.xrShape23.Name = "xrShape23";
			shapeRectangle19.Fillet = 25;
			this.xrShape23.Shape = shapeRectangle19;
			this.xrShape23.SizeF = new System.Drawing.SizeF(905.2032F, 235.4517F);
			this.xrShape23.StylePriority.UseBackColor = false;
			this.xrShape23.StylePriority.UseBorderColor = false;
			this.xrShape23.StylePriority.UseForeColor = false;
			// 
			// xrShape22
			// 
			this.xrShape22.BackColor = System.Drawing.Color.Transparent;
			this.xrShape22.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape22.Dpi = 254F;
			this.xrShape22.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape22.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape22.LineWidth = 3;
			this.xrShape22.LocationFloat = new DevExpress.Utils.PointFloat(544.6903F, 654.1784F);
			this.xrShape22.Name = "xrShape22";
			shapeRectangle20.Fillet = 25;
			this.xrShape22.Shape = shapeRectangle20;
			this.xrShape22.SizeF = new System.Drawing.SizeF(905.8762F, 52.91669F);
			this.xrShape22.StylePriority.UseBackColor = false;
			this.xrShape22.StylePriority.UseBorderColor = false;
			this.xrShape22.StylePriority.UseForeColor = false;
			// 
			// xrShape21
			// 
			this.xrShape21.BackColor = System.Drawing.Color.Transparent;
			this.xrShape21.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape21.Dpi = 254F;
			this.xrShape21.FillColor = System.Drawing.Color.White;
			this.xrShape21.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape21.LineWidth = 3;
			this.xrShape21.LocationFloat = new DevExpress.Utils.PointFloat(544.6903F, 685.9036F);
			this.xrShape21.Name = "xrShape21";
			shapeRectangle21.Fillet = 25;
			this.xrShape21.Shape = shapeRectangle21;
			this.xrShape21.SizeF = new System.Drawing.SizeF(905.8762F, 97.86853F);
			this.xrShape21.StylePriority.UseBackColor = false;
			this.xrShape21.StylePriority.UseBorderColor = false;
			this.xrShape21.StylePriority.UseForeColor = false;
			// 
			// xrShape18
			// 
			this.xrShape18.BackColor = System.Drawing.Color.Transparent;
			this.xrShape18.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape18.Dpi = 254F;
			this.xrShape18.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape18.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape18.LineWidth = 3;
			this.xrShape18.LocationFloat = new DevExpress.Utils.PointFloat(1469.017F, 791.7616F);
			this.xrShape18.Name = "xrShape18";
			shapeRectangle22.Fillet = 25;
			this.xrShape18.Shape = shapeRectangle22;
			this.xrShape18.SizeF = new System.Drawing.SizeF(635.3282F, 52.91669F);
			this.xrShape18.StylePriority.UseBackColor = false;
			this.xrShape18.StylePriority.UseBorderColor = false;
			this.xrShape18.StylePriority.UseForeColor = false;
			// 
			// xrShape17
			// 
			this.xrShape17.BackColor = System.Drawing.Color.Transparent;
			this.xrShape17.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape17.Dpi = 254F;
			this.xrShape17.FillColor = System.Drawing.Color.White;
			this.xrShape17.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape17.LineWidth = 3;
			this.xrShape17.LocationFloat = new DevExpress.Utils.PointFloat(1469.017F, 823.4871F);
			this.xrShape17.Name = "xrShape17";
			shapeRectangle23.Fillet = 25;
			this.xrShape17.Shape = shapeRectangle23;
			this.xrShape17.SizeF = new System.Drawing.SizeF(635.3282F, 97.86853F);
			this.xrShape17.StylePriority.UseBackColor = false;
			this.xrShape17.StylePriority.UseBorderColor = false;
			this.xrShape17.StylePriority.UseForeColor = false;
			// 
			// xrShape20
			// 
			this.xrShape20.BackColor = System.Drawing.Color.Transparent;
			this.xrShape20.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape20.Dpi = 254F;
			this.xrShape20.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape20.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape20.LineWidth = 3;
			this.xrShape20.LocationFloat = new DevExpress.Utils.PointFloat(1469.017F, 929.3448F);
			this.xrShape20.Name = "xrShape20";
			shapeRectangle24.Fillet = 25;
			this.xrShape20.Shape = shapeRectangle24;
			this.xrShape20.SizeF = new System.Drawing.SizeF(635.3282F, 52.91669F);
			this.xrShape20.StylePriority.UseBackColor = false;
			this.xrShape20.StylePriority.UseBorderColor = false;
			this.xrShape20.StylePriority.UseForeColor = false;
			// 
			// xrShape19
			// 
			this.xrShape19.BackColor = System.Drawing.Color.Transparent;
			this.xrShape19.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape19.Dpi = 254F;
			this.xrShape19.FillColor = System.Drawing.Color.White;
			this.xrShape19.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape19.LineWidth = 3;
			this.xrShape19.LocationFloat = new DevExpress.Utils.PointFloat(1469.017F, 961.0703F);
			this.xrShape19.Name = "xrShape19";
			shapeRectangle25.Fillet = 25;
			this.xrShape19.Shape = shapeRectangle25;
			this.xrShape19.SizeF = new System.Drawing.SizeF(635.3282F, 97.86853F);
			this.xrShape19.StylePriority.UseBackColor = false;
			this.xrShape19.StylePriority.UseBorderColor = false;
			this.xrShape19.StylePriority.UseForeColor = false;
			// 
			// ConceptosCFDI
			// 
			this.ConceptosCFDI.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetalleConceptos,
            this.EncabezadoConceptos});
			this.ConceptosCFDI.Dpi = 254F;
			this.ConceptosCFDI.Level = 0;
			this.ConceptosCFDI.Name = "ConceptosCFDI";
			// 
			// DetalleConceptos
			// 
			this.DetalleConceptos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblConceptoDescripcion,
            this.lblConceptoUnidad,
            this.lblConceptoCantidad,
            this.lblConceptoClave,
            this.lblConceptoPrecioUnitario,
            this.lblConceptoDescuento,
            this.lblConceptoImporte});
			this.DetalleConceptos.Dpi = 254F;
			this.DetalleConceptos.HeightF = 51.43937F;
			this.DetalleConceptos.HierarchyPrintOptions.Indent = 50.8F;
			this.DetalleConceptos.Name = "DetalleConceptos";
			// 
			// lblConceptoDescripcion
			// 
			this.lblConceptoDescripcion.Dpi = 254F;
			this.lblConceptoDescripcion.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblConceptoDescripcion.LocationFloat = new DevExpress.Utils.PointFloat(744.6667F, 5.000018F);
			this.lblConceptoDescripcion.Multiline = true;
			this.lblConceptoDescripcion.Name = "lblConceptoDescripcion";
			this.lblConceptoDescripcion.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblConceptoDescripcion.SizeF = new System.Drawing.SizeF(732.2108F, 36.47113F);
			this.lblConceptoDescripcion.StylePriority.UseFont = false;
			this.lblConceptoDescripcion.StylePriority.UseTextAlignment = false;
			this.lblConceptoDescripcion.Text = "Producto";
			this.lblConceptoDescripcion.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblConceptoUnidad
			// 
			this.lblConceptoUnidad.Dpi = 254F;
			this.lblConceptoUnidad.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblConceptoUnidad.LocationFloat = new DevExpress.Utils.PointFloat(473.8173F, 5.000018F);
			this.lblConceptoUnidad.Multiline = true;
			this.lblConceptoUnidad.Name = "lblConceptoUnidad";
			this.lblConceptoUnidad.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblConceptoUnidad.SizeF = new System.Drawing.SizeF(257.6202F, 36.47113F);
			this.lblConceptoUnidad.StylePriority.UseFont = false;
			this.lblConceptoUnidad.StylePriority.UseTextAlignment = false;
			this.lblConceptoUnidad.Text = "PZ - Pieza";
			this.lblConceptoUnidad.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblConceptoCantidad
			// 
			this.lblConceptoCantidad.Dpi = 254F;
			this.lblConceptoCantidad.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblConceptoCantidad.LocationFloat = new DevExpress.Utils.PointFloat(304.7637F, 5.000018F);
			this.lblConceptoCantidad.Multiline = true;
			this.lblConceptoCantidad.Name = "lblConceptoCantidad";
			this.lblConceptoCantidad.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblConceptoCantidad.SizeF = new System.Drawing.SizeF(106.1648F, 36.47113F);
			this.lblConceptoCantidad.StylePriority.UseFont = false;
			this.lblConceptoCantidad.StylePriority.UseTextAlignment = false;
			this.lblConceptoCantidad.Text = "1.0";
			this.lblConceptoCantidad.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblConceptoClave
			// 
			this.lblConceptoClave.Dpi = 254F;
			this.lblConceptoClave.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblConceptoClave.LocationFloat = new DevExpress.Utils.PointFloat(62.71775F, 0F);
			this.lblConceptoClave.Multiline = true;
			this.lblConceptoClave.Name = "lblConceptoClave";
			this.lblConceptoClave.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblConceptoClave.SizeF = new System.Drawing.SizeF(189.8151F, 36.47113F);
			this.lblConceptoClave.StylePriority.UseFont = false;
			this.lblConceptoClave.StylePriority.UseTextAlignment = false;
			this.lblConceptoClave.Text = "01010101";
			this.lblConceptoClave.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblConceptoPrecioUnitario
			// 
			this.lblConceptoPrecioUnitario.Dpi = 254F;
			this.lblConceptoPrecioUnitario.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblConceptoPrecioUnitario.LocationFloat = new DevExpress.Utils.PointFloat(1493.966F, 5.000018F);
			this.lblConceptoPrecioUnitario.Multiline = true;
			this.lblConceptoPrecioUnitario.Name = "lblConceptoPrecioUnitario";
			this.lblConceptoPrecioUnitario.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblConceptoPrecioUnitario.SizeF = new System.Drawing.SizeF(180.3741F, 36.47113F);
			this.lblConceptoPrecioUnitario.StylePriority.UseFont = false;
			this.lblConceptoPrecioUnitario.StylePriority.UseTextAlignment = false;
			this.lblConceptoPrecioUnitario.Text = "$0.00";
			this.lblConceptoPrecioUnitario.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.lblConceptoPrecioUnitario.TextFormatString = "{0:C2}";
			// 
			// lblConceptoDescuento
			// 
			this.lblConceptoDescuento.Dpi = 254F;
			this.lblConceptoDescuento.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblConceptoDescuento.LocationFloat = new DevExpress.Utils.PointFloat(1686.054F, 5.000018F);
			this.lblConceptoDescuento.Multiline = true;
			this.lblConceptoDescuento.Name = "lblConceptoDescuento";
			this.lblConceptoDescuento.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblConceptoDescuento.SizeF = new System.Drawing.SizeF(169.7908F, 36.47113F);
			this.lblConceptoDescuento.StylePriority.UseFont = false;
			this.lblConceptoDescuento.StylePriority.UseTextAlignment = false;
			this.lblConceptoDescuento.Text = "$0.00";
			this.lblConceptoDescuento.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.lblConceptoDescuento.TextFormatString = "{0:C2}";
			// 
			// lblConceptoImporte
			// 
			this.lblConceptoImporte.Dpi = 254F;
			this.lblConceptoImporte.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblConceptoImporte.LocationFloat = new DevExpress.Utils.PointFloat(1880.12F, 5.000018F);
			this.lblConceptoImporte.Multiline = true;
			this.lblConceptoImporte.Name = "lblConceptoImporte";
			this.lblConceptoImporte.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblConceptoImporte.SizeF = new System.Drawing.SizeF(183.0199F, 36.47113F);
			this.lblConceptoImporte.StylePriority.UseFont = false;
			this.lblConceptoImporte.StylePriority.UseTextAlignment = false;
			this.lblConceptoImporte.Text = "$0.00";
			this.lblConceptoImporte.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.lblConceptoImporte.TextFormatString = "{0:C2}";
			// 
			// EncabezadoConceptos
			// 
			this.EncabezadoConceptos.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel29,
            this.xrLabel21,
            this.xrLabel10,
            this.xrLabel9,
            this.xrLabel8,
            this.xrLabel6,
            this.xrLabel2,
            this.xrShape10});
			this.EncabezadoConceptos.Dpi = 254F;
			this.EncabezadoConceptos.HeightF = 65.5241F;
			this.EncabezadoConceptos.Name = "EncabezadoConceptos";
			// 
			// xrLabel29
			// 
			this.xrLabel29.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel29.CanShrink = true;
			this.xrLabel29.Dpi = 254F;
			this.xrLabel29.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel29.ForeColor = System.Drawing.Color.White;
			this.xrLabel29.LocationFloat = new DevExpress.Utils.PointFloat(744.6667F, 5.52421F);
			this.xrLabel29.Multiline = true;
			this.xrLabel29.Name = "xrLabel29";
			this.xrLabel29.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel29.SizeF = new System.Drawing.SizeF(647.5437F, 35.00006F);
			this.xrLabel29.StylePriority.UseBackColor = false;
			this.xrLabel29.StylePriority.UseFont = false;
			this.xrLabel29.StylePriority.UseForeColor = false;
			this.xrLabel29.StylePriority.UseTextAlignment = false;
			this.xrLabel29.Text = "DESCRIPCIÓN";
			this.xrLabel29.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel21
			// 
			this.xrLabel21.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel21.CanShrink = true;
			this.xrLabel21.Dpi = 254F;
			this.xrLabel21.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel21.ForeColor = System.Drawing.Color.White;
			this.xrLabel21.LocationFloat = new DevExpress.Utils.PointFloat(1880.12F, 8.524028F);
			this.xrLabel21.Multiline = true;
			this.xrLabel21.Name = "xrLabel21";
			this.xrLabel21.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel21.SizeF = new System.Drawing.SizeF(183.0199F, 35.00006F);
			this.xrLabel21.StylePriority.UseBackColor = false;
			this.xrLabel21.StylePriority.UseFont = false;
			this.xrLabel21.StylePriority.UseForeColor = false;
			this.xrLabel21.StylePriority.UseTextAlignment = false;
			this.xrLabel21.Text = "IMPORTE";
			this.xrLabel21.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// xrLabel10
			// 
			this.xrLabel10.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel10.CanShrink = true;
			this.xrLabel10.Dpi = 254F;
			this.xrLabel10.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel10.ForeColor = System.Drawing.Color.White;
			this.xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(1686.054F, 5.524049F);
			this.xrLabel10.Multiline = true;
			this.xrLabel10.Name = "xrLabel10";
			this.xrLabel10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel10.SizeF = new System.Drawing.SizeF(169.7908F, 35.00006F);
			this.xrLabel10.StylePriority.UseBackColor = false;
			this.xrLabel10.StylePriority.UseFont = false;
			this.xrLabel10.StylePriority.UseForeColor = false;
			this.xrLabel10.StylePriority.UseTextAlignment = false;
			this.xrLabel10.Text = "DESC.";
			this.xrLabel10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// xrLabel9
			// 
			this.xrLabel9.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel9.CanShrink = true;
			this.xrLabel9.Dpi = 254F;
			this.xrLabel9.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel9.ForeColor = System.Drawing.Color.White;
			this.xrLabel9.LocationFloat = new DevExpress.Utils.PointFloat(1493.966F, 5.524049F);
			this.xrLabel9.Multiline = true;
			this.xrLabel9.Name = "xrLabel9";
			this.xrLabel9.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel9.SizeF = new System.Drawing.SizeF(180.3739F, 35.00006F);
			this.xrLabel9.StylePriority.UseBackColor = false;
			this.xrLabel9.StylePriority.UseFont = false;
			this.xrLabel9.StylePriority.UseForeColor = false;
			this.xrLabel9.StylePriority.UseTextAlignment = false;
			this.xrLabel9.Text = "PRECIO U.";
			this.xrLabel9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			// 
			// xrLabel8
			// 
			this.xrLabel8.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel8.CanShrink = true;
			this.xrLabel8.Dpi = 254F;
			this.xrLabel8.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel8.ForeColor = System.Drawing.Color.White;
			this.xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(487.0465F, 5.524049F);
			this.xrLabel8.Multiline = true;
			this.xrLabel8.Name = "xrLabel8";
			this.xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel8.SizeF = new System.Drawing.SizeF(216.2728F, 35.00006F);
			this.xrLabel8.StylePriority.UseBackColor = false;
			this.xrLabel8.StylePriority.UseFont = false;
			this.xrLabel8.StylePriority.UseForeColor = false;
			this.xrLabel8.StylePriority.UseTextAlignment = false;
			this.xrLabel8.Text = "UNIDAD";
			this.xrLabel8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel6
			// 
			this.xrLabel6.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel6.CanShrink = true;
			this.xrLabel6.Dpi = 254F;
			this.xrLabel6.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel6.ForeColor = System.Drawing.Color.White;
			this.xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(283.5554F, 8.524028F);
			this.xrLabel6.Multiline = true;
			this.xrLabel6.Name = "xrLabel6";
			this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel6.SizeF = new System.Drawing.SizeF(150.1274F, 35.00006F);
			this.xrLabel6.StylePriority.UseBackColor = false;
			this.xrLabel6.StylePriority.UseFont = false;
			this.xrLabel6.StylePriority.UseForeColor = false;
			this.xrLabel6.StylePriority.UseTextAlignment = false;
			this.xrLabel6.Text = "CANT.";
			this.xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// xrLabel2
			// 
			this.xrLabel2.BackColor = System.Drawing.Color.Transparent;
			this.xrLabel2.CanShrink = true;
			this.xrLabel2.Dpi = 254F;
			this.xrLabel2.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.xrLabel2.ForeColor = System.Drawing.Color.White;
			this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(59.71793F, 5.524049F);
			this.xrLabel2.Multiline = true;
			this.xrLabel2.Name = "xrLabel2";
			this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.xrLabel2.SizeF = new System.Drawing.SizeF(189.8148F, 35.00005F);
			this.xrLabel2.StylePriority.UseBackColor = false;
			this.xrLabel2.StylePriority.UseFont = false;
			this.xrLabel2.StylePriority.UseForeColor = false;
			this.xrLabel2.StylePriority.UseTextAlignment = false;
			this.xrLabel2.Text = "CLAVE";
			this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// ReportFooter
			// 
			this.ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel51,
            this.lblTotal,
            this.lblRetenciones,
            this.lblTraslados,
            this.lblSubTotal,
            this.xrLabel46,
            this.xrLabel45,
            this.xrLabel44,
            this.xrLabel43,
            this.xrShape25,
            this.xrLabel42,
            this.xrLabel41,
            this.lblSelloDigitalSAT,
            this.xrLabel40,
            this.lblNumeroCertificadoSAT,
            this.lblNoCertificadoSATLegend,
            this.lblFechaHoraCertificación,
            this.xrLabel36,
            this.lblNumeroCertificadoEmisor,
            this.xrLabel34,
            this.xrLabel7,
            this.lblFolioFiscal,
            this.qrCode,
            this.xrLabel4,
            this.lblCadenaOriginal,
            this.lblSelloDigitalEmisor,
            this.xrLabel1,
            this.xrShape12,
            this.xrShape11,
            this.xrShape14,
            this.xrShape13,
            this.xrShape16,
            this.xrShape15,
            this.xrShape26,
            this.xrShape27,
            this.xrShape24,
            this.xrShape23,
            this.xrShape22,
            this.xrShape21,
            this.xrShape18,
            this.xrShape17,
            this.xrShape20,
            this.lblImporteConLetra,
            this.xrShape19});
			this.ReportFooter.Dpi = 254F;
			this.ReportFooter.HeightF = 1140.584F;
			this.ReportFooter.Name = "ReportFooter";
			this.ReportFooter.PrintAtBottom = true;
			// 
			// xrShape26
			// 
			this.xrShape26.BackColor = System.Drawing.Color.Transparent;
			this.xrShape26.BorderColor = System.Drawing.Color.FromArgb(41, 18, 137);
			this.xrShape26.Dpi = 254F;
			this.xrShape26.FillColor = System.Drawing.Color.FromArgb(40, 120, 195);
			this.xrShape26.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape26.LineWidth = 3;
			this.xrShape26.LocationFloat = new DevExpress.Utils.PointFloat(1495.965F, 15.52953F);
			this.xrShape26.Name = "xrShape26";
			shapeRectangle26.Fillet = 25;
			this.xrShape26.Shape = shapeRectangle26;
			this.xrShape26.SizeF = new System.Drawing.SizeF(315.7837F, 206.4091F);
			this.xrShape26.StylePriority.UseBackColor = false;
			this.xrShape26.StylePriority.UseBorderColor = false;
			this.xrShape26.StylePriority.UseForeColor = false;
			// 
			// xrShape27
			// 
			this.xrShape27.Dpi = 254F;
			this.xrShape27.ForeColor = System.Drawing.Color.FromArgb(0, 58, 111);
			this.xrShape27.LineWidth = 4;
			this.xrShape27.LocationFloat = new DevExpress.Utils.PointFloat(1517.779F, 15.52953F);
			this.xrShape27.Name = "xrShape27";
			shapeRectangle27.Fillet = 10;
			this.xrShape27.Shape = shapeRectangle27;
			this.xrShape27.SizeF = new System.Drawing.SizeF(588.7931F, 206.4091F);
			this.xrShape27.StylePriority.UseForeColor = false;
			// 
			// DramelinReportTemplateCFDI
			// 
			this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.MargenSuperior,
            this.MargenInferior,
            this.Detalle,
            this.EncabezadoReporte,
            this.ConceptosCFDI,
            this.ReportFooter});
			this.DisplayName = "Plantilla CFDI";
			this.Dpi = 254F;
			this.Font = new System.Drawing.Font("Arial", 7F);
			this.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 5);
			this.PageHeight = 2794;
			this.PageWidth = 2159;
			this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
			this.SnapGridSize = 25F;
			this.Version = "22.1";
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
	}
}

#pragma warning restore 1591

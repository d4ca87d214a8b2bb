/*
 * Builds an 80 mm roll-paper ticket by binding the designed layout to one sales document: header
 * labels show company, register, document and staff fields, three detail reports list product
 * lines, payments and bank-terminal payments, and the terminal footer shows totals, change and a
 * barcode. The parameterless constructor only builds the layout and raises OnInitialize with the
 * barcode. The second constructor hands token, session and request to the base, then adds every
 * binding and raises the same OnInitialize. Bindings must follow InitializeComponent, since they
 * attach to controls it creates.
 */
using DevExpress.XtraPrinting;

namespace MelriVik.UtileriasDevExpress
{
    public partial class DramelinReportTemplateTicket80mm : MelriVik.UtileriasDevExpress.Entidades.DramelinXtraReport
    {
        public DramelinReportTemplateTicket80mm()
        {
            InitializeComponent();
            // No bindings exist on this path, so the labels keep their placeholder texts.
            this.OnInitialize(new Entidades.InitializeEventArgs() { BarCode = BarCode });
        }

        public DramelinReportTemplateTicket80mm(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, IxdeRex.Entidades.ESolicitarReporte ReporteSolicitado) : base(Token, Sesion, ReporteSolicitado)
        {
            InitializeComponent();

            // If either is null, nothing below runs: no bindings, no DisplayName change and no
            // OnInitialize call.
            if (Token != null && Sesion != null)
            {
                lblRazonSocial.DataBindings.Add("Text", null, "Empresa.RazonSocial");
                lblEmpresa.DataBindings.Add("Text", null, "Empresa.Nombre");
                lblRFC.DataBindings.Add("Text", null, "Empresa.Rfc");

                lblCaja.DataBindings.Add("Text", null, "Caja.Nombre");

                // Serie and Folio are joined with no separator, so "A" and "123" print as "A123".
                lblSerieFolio.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Documento.Serie] + [Documento.Folio] "));
                lblFechaHora.DataBindings.Add("Text", null, "Documento.FechaHoraAlta", "{0:dd/MM/yyyy HH:mm:ss}");
                lblVendedor.DataBindings.Add("Text", null, "Vendedor.Alias");
                lblCajero.DataBindings.Add("Text", null, "Cajero.Alias");

                lblSubTotal.DataBindings.Add("Text", null, "Documento.SubTotal", "{0:C2}");
                // Withheld taxes are subtracted, so 160 in taxes with 10 withheld prints 150 as
                // currency.
                lblImpuestos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Documento.ImporteImpuestos] - [Documento.ImporteImpuestosRetenidos]"));
                lblImpuestos.TextFormatString = "{0:C2}";
                lblDescuento.DataBindings.Add("Text", null, "Documento.ImporteDescuento", "{0:C2}");
                lblTotal.DataBindings.Add("Text", null, "Documento.ImporteTotal", "{0:C2}");

                //CONTENIDO
                Detalle.Visible = false;
                // Lower makes the check ignore case, so any casing of "pago" hides the product
                // lines.
                Productos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "Lower([Documento.TipoDocto]) != 'pago'"));
                DetalleProductos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "Lower([Documento.TipoDocto]) != 'pago'"));
                Productos.DataSource = base.DataSource;
                Productos.DataMember = "DetalleDocumento";
                // Rows not deleted always pass, while deleted rows pass only when the
                // RegistrosEliminados parameter is true.
                Productos.FilterString = "[DetalleEliminado] = False Or [DetalleEliminado] = ?RegistrosEliminados";

                Pagos.DataSource = base.DataSource;
                Pagos.DataMember = "Pagos";

                lblFormaPago.DataBindings.Add("Text", null, "Pagos.FormaPago");
                lblTCambio.DataBindings.Add("Text", null, "Pagos.TipoCambio");
                lblClaveMoneda.DataBindings.Add("Text", null, "Pagos.ClaveMoneda");
                lblImporteSinCambio.DataBindings.Add("Text", null, "Pagos.ImporteSinCambio", "{0:C2}");
                lblFechaHoraPago.DataBindings.Add("Text", null, "Pagos.FechaHora", "{0:dd/MM/yyyy HH:mm:ss}");

                // Header and detail are hidden when Pagos has no rows, so an empty list prints no
                // dashed line.
                HeaderPagos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "[DataSource.RowCount] > 0"));
                DetallePagos.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "[DataSource.RowCount] > 0"));

                lblDescripcionProducto.DataBindings.Add("Text", null, "DetalleDocumento.Producto.Producto");
                lblCantidadProducto.DataBindings.Add("Text", null, "DetalleDocumento.Cantidad", "{0:N2}");
                lblDescuentoProducto.DataBindings.Add("Text", null, "DetalleDocumento.PorcDescuento", "{0:N2} %");
                lblImporteProducto.DataBindings.Add("Text", null, "DetalleDocumento.Importe", "{0:C2}");

                // A Documento.Cambio of zero or more is shown as is. A negative value falls back
                // to the sum of Cambio over the Pagos rows, so -1 with payment change of 5 and 2
                // shows 7.00.
                lblCambioTicket.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "Iif([Documento.Cambio] >= 0, [Documento.Cambio],[Pagos].Sum([Cambio]))"));
                lblCambioTicket.TextFormatString = "{0:C2}";

                //Terminal_Bancaria
                PagosTerminalBancaria.DataSource = base.DataSource;
                PagosTerminalBancaria.DataMember = "PagosTerminalesBancarias";
                HeaderPagosTerminal.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "[DataSource.RowCount] > 0"));
                DetallePagosTerminal.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Visible", "[DataSource.RowCount] > 0"));

                lblTerminal.DataBindings.Add("Text", null, "PagosTerminalesBancarias.Terminal");
                lblTarjeta.DataBindings.Add("Text", null, "PagosTerminalesBancarias.Tarjeta");
                lblBanco.DataBindings.Add("Text", null, "PagosTerminalesBancarias.Banco");
                lblReferencia1.DataBindings.Add("Text", null, "PagosTerminalesBancarias.ReferenciaExterna");
                lblReferencia2.DataBindings.Add("Text", null, "PagosTerminalesBancarias.ReferenciaExterna2");

                // Replaces the name set in the designer only when data is bound.
                DisplayName = "Plantilla Ticket 80mm";
                // Raised last, so any handler sees all bindings already in place.
                this.OnInitialize(new Entidades.InitializeEventArgs() { BarCode = BarCode });
            }
        }
    }
}

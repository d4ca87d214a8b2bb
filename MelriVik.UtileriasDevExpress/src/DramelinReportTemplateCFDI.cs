/*
 * Lays out a printable invoice on top of DramelinXtraReport for a CFDI version 4.0 document: an
 * issuer header, a receiver block, a repeating table of line items, totals with the amount in
 * words, and the stamp data with a verification QR code. The fields hold the bands and controls.
 * The constructor that takes a token, a session and a requested report binds each control's Text
 * to an expression over the report data, whose roots are ComprobanteCFDI, Cliente and Documento.
 * These bindings exist only when both token and session are non-null. They must be added after
 * InitializeComponent and before OnInitialize.
 */
#pragma warning disable 1591

namespace MelriVik.UtileriasDevExpress
{
    using System.ComponentModel;
    using MelriVik.UtileriasDevExpress.Entidades;
    using DevExpress.XtraReports.UI;
    using DevExpress.XtraReports.Web;
    using DevExpress.XtraReports;
    using IxdeRex.Entidades;

    /// <summary>
    /// Esta clase representa la plantilla de un reporte de DevExpress el cual hereda de 
    /// la clase base denominada DramelinXtraReport.
    /// </summary>
    public partial class DramelinReportTemplateCFDI : DramelinXtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand MargenSuperior;
        private DevExpress.XtraReports.UI.BottomMarginBand MargenInferior;
        private DevExpress.XtraReports.UI.DetailBand Detalle;
        private DevExpress.XtraReports.UI.ReportHeaderBand EncabezadoReporte;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox1;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLabel lblVenta;
        private DevExpress.XtraReports.UI.XRLabel lblEmisorRfc;
        private DevExpress.XtraReports.UI.XRLabel lblEmisorRazonSocial;
        private DevExpress.XtraReports.UI.XRLabel lblRegimenFiscal;
        private DevExpress.XtraReports.UI.XRLabel lblTipoComprobante;
        private DevExpress.XtraReports.UI.XRLabel lblLugarExpedicion;
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;
        private DevExpress.XtraReports.UI.XRShape xrShape1;
        private DevExpress.XtraReports.UI.XRLabel lblObservaciones;
        private DevExpress.XtraReports.UI.XRLabel lblFecha;
        private DevExpress.XtraReports.UI.XRLabel lblSerieFolio;
        private DevExpress.XtraReports.UI.XRLabel xrLabel16;
        private DevExpress.XtraReports.UI.XRLabel xrLabel14;
        private DevExpress.XtraReports.UI.XRLabel xrLabel13;
        private DevExpress.XtraReports.UI.XRLabel xrLabel15;
        private DevExpress.XtraReports.UI.XRShape xrShape6;
        private DevExpress.XtraReports.UI.XRLabel xrLabel12;
        private DevExpress.XtraReports.UI.XRShape xrShape2;
        private DevExpress.XtraReports.UI.XRShape xrShape3;
        private DevExpress.XtraReports.UI.XRShape xrShape4;
        private DevExpress.XtraReports.UI.XRShape xrShape5;
        private DevExpress.XtraReports.UI.XRShape xrShape7;
        private DevExpress.XtraReports.UI.XRShape xrShape8;
        private DevExpress.XtraReports.UI.XRShape xrShape9;
        private DevExpress.XtraReports.UI.XRLabel lblFormaDePago;
        private DevExpress.XtraReports.UI.XRLabel lblMetodoPago;
        private DevExpress.XtraReports.UI.XRLabel lblUsoCFDI;
        private DevExpress.XtraReports.UI.XRLabel lblReceptorTelefono;
        private DevExpress.XtraReports.UI.XRLabel lblReceptorCP;
        private DevExpress.XtraReports.UI.XRLabel lblReceptorRfc;
        private DevExpress.XtraReports.UI.XRLabel xrLabel28;
        private DevExpress.XtraReports.UI.XRLabel lblReceptorCiudad;
        private DevExpress.XtraReports.UI.XRLabel lblReceptorColonia;
        private DevExpress.XtraReports.UI.XRLabel xrLabel25;
        private DevExpress.XtraReports.UI.XRLabel xrLabel24;
        private DevExpress.XtraReports.UI.XRLabel xrLabel23;
        private DevExpress.XtraReports.UI.XRLabel lblReceptorDomicilio;
        private DevExpress.XtraReports.UI.XRLabel lblReceptorRazonSocial;
        private DevExpress.XtraReports.UI.XRLabel xrLabel20;
        private DevExpress.XtraReports.UI.XRLabel xrLabel19;
        private DevExpress.XtraReports.UI.XRLabel xrLabel18;
        private DevExpress.XtraReports.UI.XRLabel xrLabel17;
        private DevExpress.XtraReports.UI.XRShape xrShape10;
        /// <summary>
        /// A DetailReportBand repeats its detail band once per row of its DataMember. The
        /// constructor points this one at the comprobante's concept collection, so DetalleConceptos
        /// and the concept labels print once per line item.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand ConceptosCFDI;
        private DevExpress.XtraReports.UI.DetailBand DetalleConceptos;
        private DevExpress.XtraReports.UI.XRLabel lblConceptoImporte;
        private DevExpress.XtraReports.UI.ReportHeaderBand EncabezadoConceptos;
        private DevExpress.XtraReports.UI.XRLabel lblConceptoDescripcion;
        private DevExpress.XtraReports.UI.XRLabel lblConceptoUnidad;
        private DevExpress.XtraReports.UI.XRLabel lblConceptoCantidad;
        private DevExpress.XtraReports.UI.XRLabel lblConceptoClave;
        private DevExpress.XtraReports.UI.XRLabel lblConceptoPrecioUnitario;
        private DevExpress.XtraReports.UI.XRLabel lblConceptoDescuento;
        private DevExpress.XtraReports.UI.XRLabel xrLabel21;
        private DevExpress.XtraReports.UI.XRLabel xrLabel10;
        private DevExpress.XtraReports.UI.XRLabel xrLabel9;
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel lblCadenaOriginal;
        private DevExpress.XtraReports.UI.XRLabel lblSelloDigitalEmisor;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRShape xrShape12;
        private DevExpress.XtraReports.UI.XRShape xrShape11;
        private DevExpress.XtraReports.UI.XRShape xrShape14;
        private DevExpress.XtraReports.UI.XRShape xrShape13;
        private DevExpress.XtraReports.UI.XRLabel lblTotal;
        private DevExpress.XtraReports.UI.XRLabel lblRetenciones;
        private DevExpress.XtraReports.UI.XRLabel lblTraslados;
        private DevExpress.XtraReports.UI.XRLabel lblSubTotal;
        private DevExpress.XtraReports.UI.XRLabel xrLabel46;
        private DevExpress.XtraReports.UI.XRLabel xrLabel45;
        private DevExpress.XtraReports.UI.XRLabel xrLabel44;
        private DevExpress.XtraReports.UI.XRLabel xrLabel43;
        private DevExpress.XtraReports.UI.XRShape xrShape25;
        private DevExpress.XtraReports.UI.XRLabel xrLabel42;
        private DevExpress.XtraReports.UI.XRLabel xrLabel41;
        private DevExpress.XtraReports.UI.XRShape xrShape23;
        private DevExpress.XtraReports.UI.XRShape xrShape24;
        private DevExpress.XtraReports.UI.XRLabel lblSelloDigitalSAT;
        private DevExpress.XtraReports.UI.XRLabel xrLabel40;
        private DevExpress.XtraReports.UI.XRShape xrShape21;
        private DevExpress.XtraReports.UI.XRShape xrShape22;
        private DevExpress.XtraReports.UI.XRLabel lblNumeroCertificadoSAT;
        private DevExpress.XtraReports.UI.XRLabel lblNoCertificadoSATLegend;
        private DevExpress.XtraReports.UI.XRShape xrShape19;
        private DevExpress.XtraReports.UI.XRShape xrShape20;
        private DevExpress.XtraReports.UI.XRLabel lblFechaHoraCertificación;
        private DevExpress.XtraReports.UI.XRLabel xrLabel36;
        private DevExpress.XtraReports.UI.XRShape xrShape17;
        private DevExpress.XtraReports.UI.XRShape xrShape18;
        private DevExpress.XtraReports.UI.XRLabel lblNumeroCertificadoEmisor;
        private DevExpress.XtraReports.UI.XRLabel xrLabel34;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel lblFolioFiscal;
        /// <summary>
        /// A barcode control that encodes whatever string its Text binding yields. The constructor
        /// binds it to the verification address built from the stamp data.
        /// </summary>
        private DevExpress.XtraReports.UI.XRBarCode qrCode;
        private DevExpress.XtraReports.UI.XRShape xrShape16;
        private DevExpress.XtraReports.UI.XRShape xrShape15;
        private DevExpress.XtraReports.UI.XRLabel lblImporteConLetra;
        private DevExpress.XtraReports.UI.XRLabel xrLabel51;
        private DevExpress.XtraReports.UI.XRLabel xrLabel29;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRShape xrShape26;
        private DevExpress.XtraReports.UI.XRShape xrShape27;
        /// <summary>
        /// The container released in Dispose. It starts as null, and the null check in Dispose
        /// skips it if it is never assigned.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructores
        /// <summary>
        /// The parameterless constructor adds no bindings, so a report built this way shows only
        /// its static layout. It still raises OnInitialize right after the controls are set up.
        /// </summary>
        public DramelinReportTemplateCFDI() : base()
        {
            // The control fields have no initializers here, so InitializeComponent must run before
            // anything touches them.
            InitializeComponent();

            this.OnInitialize(new MelriVik.UtileriasDevExpress.Entidades.InitializeEventArgs());
        }

        /// <summary>
        /// The constructor used to produce a filled invoice. The base constructor receives the
        /// token, session and request first; then the controls are created, and each one gets an
        /// expression binding whose bracketed paths resolve against the report data source.
        /// </summary>
        public DramelinReportTemplateCFDI(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            IxdeRex.Entidades.ESolicitarReporte ReporteSolicitado
        ) :
            base(
                Token,
                Sesion,
                ReporteSolicitado
            )
        {
            // This must come before the bindings below, because each binding dereferences a
            // control field that is still null until now.
            InitializeComponent();
            // If either token or session is null, the whole block is skipped. The controls then
            // stay unbound, DisplayName is not set and OnInitialize is never raised for this
            // instance.
            if (Token != null && Sesion != null)
            {

                // Issuer name and RFC come straight from the comprobante's Emisor node, with no
                // prefix text, unlike the expedition place and regime labels that follow.
                this.lblEmisorRazonSocial.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.Emisor.Nombre]"));
                this.lblEmisorRfc.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.Emisor.Rfc]"));
                // Static captions are concatenated inside the expression, so the label prints the
                // caption and the value as one text; for example, a LugarExpedicion of 64000 shows
                // as "Lugar de Expedición: 64000".
                this.lblLugarExpedicion.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "'Lugar de Expedición: ' + [ComprobanteCFDI.LugarExpedicion]"));
                // Iif takes condition/value pairs tested in order, with a final default. For 'E'
                // the label reads "Tipo Comprobante: E, Egreso Versión: 4.0". A code outside I, E
                // and P hits the empty default, giving "Tipo Comprobante: T,  Versión: 4.0" with
                // the code still shown. The version text is fixed in the expression and not read
                // from the data.
                this.lblTipoComprobante.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", @"
                    'Tipo Comprobante: ' + [ComprobanteCFDI.TipoDeComprobante] + ', ' +
                    Iif(
	                    [ComprobanteCFDI.TipoDeComprobante] == 'I', 'Ingreso',
	                    [ComprobanteCFDI.TipoDeComprobante] == 'E', 'Egreso',
	                    [ComprobanteCFDI.TipoDeComprobante] == 'P', 'Pago',
	                    ''
                    ) + ' Versión: 4.0'
                "));

                // Only the regime key is printed here; unlike use, payment form and payment
                // method, no description is looked up.
                this.lblRegimenFiscal.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "'Clave Régimen Fiscal: ' + [ComprobanteCFDI.Emisor.RegimenFiscal]"));

                // Serie and Folio are joined with no separator, so a series "A" and folio "120"
                // print as "A120".
                this.lblSerieFolio.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.Serie] + [ComprobanteCFDI.Folio]"));
                // The date is bound as a value and formatted by TextFormatString, giving a
                // two-digit day, a two-digit month and a four-digit year separated by slashes,
                // with the time dropped.
                this.lblFecha.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.Fecha]"));
                this.lblFecha.TextFormatString = "{0:dd/MM/yyyy}";

                // Name and RFC come from the comprobante's Receptor node, while the address, city,
                // postal code and phone below come from the Cliente record. The two blocks are
                // therefore filled from different parts of the data source.
                this.lblReceptorRazonSocial.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.Receptor.Nombre]"));
                this.lblReceptorRfc.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.Receptor.Rfc]"));
                // Street, exterior number and interior number are joined by single spaces, so an
                // empty interior number leaves a trailing space after the exterior number.
                this.lblReceptorDomicilio.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Cliente.Calle] + ' ' + [Cliente.NoExt] + ' ' + [Cliente.NoInt]"));
                this.lblReceptorColonia.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Cliente.Colonia]"));
                this.lblReceptorCiudad.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Cliente.Ciudad.Nombre]"));
                this.lblReceptorCP.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Cliente.CP]"));
                this.lblReceptorTelefono.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Cliente.Telefono1]"));

                // Prints the use key followed by its description, matched by exact text through
                // the ordered Iif pairs. 'G03' gives "G03, Gastos en general.". Any key not
                // listed, including one that differs only in case, yields the key, a comma and
                // nothing after it.
                this.lblUsoCFDI.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", @"[ComprobanteCFDI.Receptor.UsoCFDI] + ', ' +
                    Iif(
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'G01', 'Adquisición de mercancías.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'G02', 'Devoluciones, descuentos o bonificaciones.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'G03', 'Gastos en general.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'I01', 'Construcciones.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'I02', 'Mobiliario y equipo de oficina por inversiones.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'I03', 'Equipo de transporte.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'I04', 'Equipo de computo y accesorios.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'I05', 'Dados, troqueles, moldes, matrices y herramental.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'I06', 'Comunicaciones telefónicas.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'I07', 'Comunicaciones satelitales.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'I08', 'Otra maquinaria y equipo.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D01', 'Honorarios médicos, dentales y gastos hospitalarios.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D02', 'Gastos médicos por incapacidad o discapacidad.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D03', 'Gastos funerales.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D04', 'Donativos.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D05', 'Intereses reales efectivamente pagados por créditos hipotecarios (casa habitación).',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D06', 'Aportaciones voluntarias al SAR.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D07', 'Primas por seguros de gastos médicos.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D08', 'Gastos de transportación escolar obligatoria.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D09', 'Depósitos en cuentas para el ahorro, primas que tengan como base planes de pensiones.',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'D10', 'Pagos por servicios educativos (colegiaturas).',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'S01', 'Sin efectos fiscales.  ',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'CP01', 'Pagos',
                        [ComprobanteCFDI.Receptor.UsoCFDI] == 'CN01', 'Nómina',
                        ''
                    )
                ")); 

                // The payment form keys are compared as two-character text, so a value stored as
                // '1' instead of '01' does not match and falls to the empty default. Keys absent
                // from the list, such as '07', behave the same way. '04' prints as "04, Tarjeta de
                // crédito".
                this.lblFormaDePago.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", @"
                    [ComprobanteCFDI.FormaPago] + ', ' + 
                    Iif(
                        [ComprobanteCFDI.FormaPago] == '01', 'Efectivo',
                        [ComprobanteCFDI.FormaPago] == '02', 'Cheque nominativo',
                        [ComprobanteCFDI.FormaPago] == '03', 'Transferencia electrónica de fondos',
                        [ComprobanteCFDI.FormaPago] == '04', 'Tarjeta de crédito',
                        [ComprobanteCFDI.FormaPago] == '05', 'Monedero electrónico',
                        [ComprobanteCFDI.FormaPago] == '06', 'Dinero electrónico',
                        [ComprobanteCFDI.FormaPago] == '08', 'Vales de despensa',
                        [ComprobanteCFDI.FormaPago] == '12', 'Dación en pago',
                        [ComprobanteCFDI.FormaPago] == '13', 'Pago por subrogación',
                        [ComprobanteCFDI.FormaPago] == '14', 'Pago por consignación',
                        [ComprobanteCFDI.FormaPago] == '15', 'Condonación',
                        [ComprobanteCFDI.FormaPago] == '17', 'Compensación',
                        [ComprobanteCFDI.FormaPago] == '23', 'Novación',
                        [ComprobanteCFDI.FormaPago] == '24', 'Confusión',
                        [ComprobanteCFDI.FormaPago] == '25', 'Remisión de deuda',
                        [ComprobanteCFDI.FormaPago] == '26', 'Prescripción o caducidad',
                        [ComprobanteCFDI.FormaPago] == '27', 'A satisfacción del acreedor',
                        [ComprobanteCFDI.FormaPago] == '28', 'Tarjeta de débito',
                        [ComprobanteCFDI.FormaPago] == '29', 'Tarjeta de servicios',
                        [ComprobanteCFDI.FormaPago] == '30', 'Aplicación de anticipos',
                        [ComprobanteCFDI.FormaPago] == '31', 'Intermediario pagos',
                        [ComprobanteCFDI.FormaPago] == '99', 'Por definir',
                    '')
                "));

                // Only PUE and PPD have descriptions; any other method prints as the key followed
                // by a comma.
                this.lblMetodoPago.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", @"
                    [ComprobanteCFDI.MetodoPago] + ', ' +
                    Iif(
                        [ComprobanteCFDI.MetodoPago] == 'PUE', 'Pago en una sola exhibición',
                        [ComprobanteCFDI.MetodoPago] == 'PPD', 'Pago en parcialidades o diferido',
                        ''
                    )
                "));

                // Observations come from the Documento root, not from the comprobante.
                this.lblObservaciones.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Documento.Observaciones]"));

                // The concept band reuses the data source the report holds at this moment.
                // DataMember narrows it to the Conceptos collection, so the bindings that follow
                // use paths relative to one concept, such as [Importe], rather than full
                // ComprobanteCFDI paths.
                this.ConceptosCFDI.DataSource = this.DataSource;
                this.ConceptosCFDI.DataMember = "ComprobanteCFDI.Conceptos";
                // These bindings are evaluated once per concept row, each reading the fields of
                // the current item.
                this.lblConceptoClave.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ClaveProdServ]"));
                this.lblConceptoCantidad.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Cantidad]"));
                // The unit column joins the unit key and the unit name with a space.
                this.lblConceptoUnidad.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ClaveUnidad] + ' ' + [Unidad]"));
                this.lblConceptoDescripcion.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Descripcion]"));
                // Unit price, discount and amount are bound without a TextFormatString, so they
                // print in the default text form of their values.
                this.lblConceptoPrecioUnitario.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ValorUnitario]"));
                this.lblConceptoDescuento.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Descuento]"));
                this.lblConceptoImporte.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[Importe]"));

                // ImporteALetra turns the total into words. In its output, "PESOS" is replaced
                // with the client's currency plural description and then "MN" with the currency
                // key, and the whole result is upper-cased. The replacements run in that order, so
                // the second Replace sees the text after the first.
                this.lblImporteConLetra.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", @"Upper(Replace(Replace(ImporteALetra([ComprobanteCFDI.Total]),'PESOS', [Cliente.Moneda.DescripcionPlural]),'MN', [Cliente.Moneda.Clave]))
"));
                // Subtotal, transferred taxes and total are bound as raw values with no format
                // string, taken from the comprobante's totals rather than summed from the concept
                // rows.
                this.lblSubTotal.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.SubTotal]"));
                this.lblTraslados.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.ImpuestosTrasladados.TotalImpuestosTrasladados]"));
                // The withholdings label shows one figure: the federal withheld total plus the
                // local withholdings total, added inside the expression.
                this.lblRetenciones.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.ImpuestosRetenidos.TotalImpuestosRetenidos] + [ComprobanteCFDI.ImpuestosLocales.TotaldeRetenciones]"));
                this.lblTotal.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.Total]"));

                // The QR text is a verification URL built from the stamp UUID, the issuer RFC, the
                // receiver RFC, the total and the last eight characters of the issuer seal, in that
                // order. Changing the order or the parameter names changes the encoded text.
                this.qrCode.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "'https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=' + [ComprobanteCFDI.TimbreFiscalDigital.UUID] + '&re=' + [ComprobanteCFDI.Emisor.Rfc] + '&rr=' + [ComprobanteCFDI.Receptor.Rfc] + '&tt=' + [ComprobanteCFDI.Total] + '&fe=' + Substring([ComprobanteCFDI.TimbreFiscalDigital.SelloCFD], Len([ComprobanteCFDI.TimbreFiscalDigital.SelloCFD]) - 8)"));


                // The issuer seal text is also the source for the last characters used in the QR
                // address, so the label and the code show data from the same field.
                this.lblSelloDigitalEmisor.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.SelloCFD]"));
                // Shows the original string of the stamp as stored on the comprobante; the report
                // does not build it.
                this.lblCadenaOriginal.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.CadenaOriginalTFD]"));
                // The SAT certificate number, SAT seal, UUID and issuer certificate number are all
                // printed as stored, without formatting.
                this.lblNumeroCertificadoSAT.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.NoCertificadoSAT]"));
                this.lblSelloDigitalSAT.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.SelloSAT]"));
                // The UUID shown here is the same value placed after id= in the QR address, so the
                // printed folio and the encoded one always agree.
                this.lblFolioFiscal.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.UUID]"));
                this.lblNumeroCertificadoEmisor.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.NoCertificado]"));
                // The stamping time is formatted with a literal T between date and time and hours
                // in 24-hour form.
                this.lblFechaHoraCertificación.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.FechaTimbrado]"));
                this.lblFechaHoraCertificación.TextFormatString = "{0:yyy-MM-ddTHH:mm:ss}";

                // Sets the name the report presents; it is assigned only when the bindings above
                // were added.
                this.DisplayName = "Plantilla CFDI";

                // Raised last so that handlers see the report with every binding in place; moving
                // it above the bindings would let them run on unbound controls.
                this.OnInitialize(new MelriVik.UtileriasDevExpress.Entidades.InitializeEventArgs());
            }
        }
        #endregion

        /// <summary>
        /// Releases the component container when called through Dispose, then lets the base report
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is touched only on explicit disposal and only when it exists; when
            // called with disposing false it is left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs in every case, whether or not the container was disposed, so the base report is
            // always torn down.
            base.Dispose(disposing);
        }
    }
}
#pragma warning restore 1591

using System.ComponentModel;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MelriVik.UtileriasDevExpress.Entidades;
using IxdeRex.LogicaNegocios.CFDI;
using IxdeRex.Entidades;

namespace MelriVik.UtileriasDevExpress
{
    public partial class DramelinReportTemplateREP : Entidades.DramelinXtraReport
    {

        #region Campos

        public ComprobanteCFDI ComprobanteCFDI;

        #endregion

        #region Componentes

        private TopMarginBand MargenSuperior;
        private BottomMarginBand MargenInferior;
        private DetailBand Detalle;
        private ReportHeaderBand EncabezadoReporte;
        private XRShape xrShape3;
        private XRShape xrShape2;
        private XRShape xrShape1;
        private XRPictureBox xrPictureBox1;
        private XRLine xrLine1;
        private XRLabel lblEmisorRazonSocial;
        private XRLabel lblEmisorRfc;
        private XRLabel lblLugarExpedicion;
        private XRLabel lblTipoComprobante;
        private XRLabel lblRegimenFiscal;
        private XRLabel xrLabel11;
        private XRLabel xrLabel12;
        private XRShape xrShape6;
        private XRLabel xrLabel15;
        private XRLabel xrLabel13;
        private XRLabel lblSerieFolio;
        private XRLabel lblFecha;
        private XRLabel xrLabel17;
        private XRLabel xrLabel18;
        private XRLabel xrLabel19;
        private XRLabel lblReceptorRazonSocial;
        private XRLabel lblReceptorRFC;
        private XRLabel xrLabel25;
        private XRLabel lblEmisorCtaOrdenante;
        private XRLabel lblBancoOrdenante;
        private XRShape xrShape7;
        private XRLabel xrLabel3;
        private XRShape xrShape8;
        private XRLabel xrLabel2;
        private XRShape xrShape4;
        private XRShape xrShape5;
        private DetailReportBand DoctosRelacionados;
        private DetailBand DetalleDoctos;
        private ReportHeaderBand EncabezadoDoctos;
        private XRShape xrShape10;
        private XRLabel lblDoctoID;
        private XRLabel xrLabel6;
        private XRLabel xrLabel5;
        private XRLabel xrLabel23;
        private XRLabel xrLabel22;
        private XRLabel xrLabel21;
        private XRLabel xrLabel20;
        private XRLabel xrLabel16;
        private XRLabel xrLabel14;
        private XRLabel xrLabel10;
        private XRLabel xrLabel9;
        private XRLabel xrLabel8;
        private XRLabel xrLabel24;
        private XRLabel xrLabel33;
        private XRLabel xrLabel32;
        private XRLabel xrLabel31;
        private XRLabel xrLabel30;
        private XRLabel xrLabel28;
        private XRLabel xrLabel27;
        private XRLabel xrLabel26;
        private XRLabel lblDoctoSaldoInsoluto;
        private XRLabel lblDoctoPagado;
        private XRLabel lblDoctoSaldoAnterior;
        private XRLabel lblDoctoParcialidad;
        private XRLabel lblDoctoMoneda;
        private XRLabel lblDoctoFolio;
        private XRLabel lblDoctoSerie;
        private XRLabel lblSPEICadenaOriginal;
        private XRLabel lblSPEISello;
        private XRLabel lblSPEICertififcado;
        private XRLabel lblSPEITipoCadena;
        private XRLabel lblPagoFormaPago;
        private XRLabel lblPagoMonto;
        private XRLabel lblPagoNoOperacion;
        private XRLabel lblPagoTipoCambio;
        private XRLabel lblPagoMoneda;
        private XRLabel lblPagoFecha;
        private XRLabel lblBeneficiarioCuenta;
        private XRLabel lblBeneficiarioRFC;
        private ReportFooterBand ReportFooter;
        private XRLabel xrLabel1;
        private XRLabel lblSelloDigitalEmisor;
        private XRLabel lblCadenaOriginal;
        private XRLabel xrLabel4;
        private XRBarCode qrCode;
        private XRLabel lblFolioFiscal;
        private XRLabel xrLabel7;
        private XRLabel xrLabel34;
        private XRLabel lblNumeroCertificadoEmisor;
        private XRLabel xrLabel36;
        private XRLabel lblFechaHoraCertificación;
        private XRLabel lblNoCertificadoSATLegend;
        private XRLabel lblNumeroCertificadoSAT;
        private XRLabel xrLabel40;
        private XRLabel lblSelloDigitalSAT;
        private XRLabel xrLabel42;
        private XRShape xrShape12;
        private XRShape xrShape19;
        private XRShape xrShape14;
        private XRShape xrShape13;
        private XRShape xrShape22;
        private XRShape xrShape21;
        private XRShape xrShape16;
        private XRShape xrShape15;
        private XRShape xrShape24;
        private XRShape xrShape23;
        private XRShape xrShape18;
        private XRShape xrShape17;
        private XRShape xrShape20;
        private XRShape xrShape11;
        private IContainer components = null;

        #endregion

        #region Constructores y destructores

        public DramelinReportTemplateREP()
        {
            InitializeComponent();

            OnInitialize(new InitializeEventArgs());
        }

        public DramelinReportTemplateREP(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
            : base(Token, Sesion, ReporteSolicitado)
        {
            InitializeComponent();

            if (Token != null && Sesion != null)
            {

                lblEmisorRazonSocial.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.Emisor.Nombre]"));
                lblEmisorRfc.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.Emisor.Rfc]"));
                lblLugarExpedicion.ExpressionBindings.Add(new ExpressionBinding("Text", "'Lugar de Expedición: ' + [ComprobanteCFDI.LugarExpedicion]"));
                lblTipoComprobante.ExpressionBindings.Add(new ExpressionBinding("Text",
                    @"
                    'Tipo Comprobante: ' + [ComprobanteCFDI.TipoDeComprobante] + ', ' +
                    Iif(
	                    [ComprobanteCFDI.TipoDeComprobante] == 'I', 'Ingreso',
	                    [ComprobanteCFDI.TipoDeComprobante] == 'E', 'Egreso',
	                    [ComprobanteCFDI.TipoDeComprobante] == 'P', 'Pago',
	                    ''
                    ) + ' Versión: 4.0'
                "));
                lblRegimenFiscal.ExpressionBindings.Add(new ExpressionBinding("Text", "'Clave Régimen Fiscal: ' + [ComprobanteCFDI.Emisor.RegimenFiscal]"));
                lblReceptorRazonSocial.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.Receptor.Nombre]"));
                lblReceptorRFC.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.Receptor.Rfc]"));
                lblEmisorCtaOrdenante.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.RfcEmisorCtaOrd]"));
                lblBancoOrdenante.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.NomBancoOrdExt]"));
                lblBeneficiarioRFC.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.RfcEmisorCtaBen]"));
                lblBeneficiarioCuenta.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.CtaBeneficiario]"));
                lblSerieFolio.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.Serie] + [ComprobanteCFDI.Folio]"));
                lblFecha.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.Fecha]"));
                lblFecha.TextFormatString = "{0:dd/MM/yyyy}";
                lblPagoFecha.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.FechaPago]"));
                lblPagoFecha.TextFormatString = "{0:dd/MM/yyyy}";
                lblPagoMoneda.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.MonedaP]"));
                lblPagoTipoCambio.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.TipoCambioP]"));
                lblPagoNoOperacion.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.NumOperacion]"));
                lblPagoMonto.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.Monto]"));
                lblPagoFormaPago.ExpressionBindings.Add(new ExpressionBinding("Text",
                    @"
                    [REP.Pagos.FormaDePagoP] + ', ' + 
                    Iif(
                        [REP.Pagos.FormaDePagoP] == '01', 'Efectivo',
                        [REP.Pagos.FormaDePagoP] == '02', 'Cheque nominativo',
                        [REP.Pagos.FormaDePagoP] == '03', 'Transferencia electrónica de fondos',
                        [REP.Pagos.FormaDePagoP] == '04', 'Tarjeta de crédito',
                        [REP.Pagos.FormaDePagoP] == '05', 'Monedero electrónico',
                        [REP.Pagos.FormaDePagoP] == '06', 'Dinero electrónico',
                        [REP.Pagos.FormaDePagoP] == '08', 'Vales de despensa',
                        [REP.Pagos.FormaDePagoP] == '12', 'Dación en pago',
                        [REP.Pagos.FormaDePagoP] == '13', 'Pago por subrogación',
                        [REP.Pagos.FormaDePagoP] == '14', 'Pago por consignación',
                        [REP.Pagos.FormaDePagoP] == '15', 'Condonación',
                        [REP.Pagos.FormaDePagoP] == '17', 'Compensación',
                        [REP.Pagos.FormaDePagoP] == '23', 'Novación',
                        [REP.Pagos.FormaDePagoP] == '24', 'Confusión',
                        [REP.Pagos.FormaDePagoP] == '25', 'Remisión de deuda',
                        [REP.Pagos.FormaDePagoP] == '26', 'Prescripción o caducidad',
                        [REP.Pagos.FormaDePagoP] == '27', 'A satisfacción del acreedor',
                        [REP.Pagos.FormaDePagoP] == '28', 'Tarjeta de débito',
                        [REP.Pagos.FormaDePagoP] == '29', 'Tarjeta de servicios',
                        [REP.Pagos.FormaDePagoP] == '30', 'Aplicación de anticipos',
                        [REP.Pagos.FormaDePagoP] == '31', 'Intermediario pagos',
                        [REP.Pagos.FormaDePagoP] == '99', 'Por definir',
                    '')
                "));
                lblSPEITipoCadena.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.TipoCadPago]"));
                lblSPEICertififcado.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.CertPago]"));
                lblSPEISello.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.SelloPago]"));
                lblSPEICadenaOriginal.ExpressionBindings.Add(new ExpressionBinding("Text", "[REP.Pagos.CadPago]"));
                DoctosRelacionados.DataSource = this.DataSource;
                DoctosRelacionados.DataMember = "ComprobanteCFDI.ReciboElectronicoDePagos.Pagos.DoctosRelacionados";
                lblDoctoID.ExpressionBindings.Add(new ExpressionBinding("Text", "[IdDocumento]"));
                lblDoctoSerie.ExpressionBindings.Add(new ExpressionBinding("Text", "[Serie]"));
                lblDoctoFolio.ExpressionBindings.Add(new ExpressionBinding("Text", "[Folio]"));
                lblDoctoMoneda.ExpressionBindings.Add(new ExpressionBinding("Text", "[MonedaDR]"));
                lblDoctoParcialidad.ExpressionBindings.Add(new ExpressionBinding("Text", "[NumParcialidad]"));
                lblDoctoSaldoAnterior.ExpressionBindings.Add(new ExpressionBinding("Text", "[ImpSaldoAnt]"));
                lblDoctoPagado.ExpressionBindings.Add(new ExpressionBinding("Text", "[ImpPagado]"));
                lblDoctoSaldoInsoluto.ExpressionBindings.Add(new ExpressionBinding("Text", "[ImpSaldoInsoluto]"));
                qrCode.ExpressionBindings.Add(new ExpressionBinding("Text", "'https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=' + [ComprobanteCFDI.TimbreFiscalDigital.UUID] + '&re=' + [ComprobanteCFDI.Emisor.Rfc] + '&rr=' + [ComprobanteCFDI.Receptor.Rfc] + '&tt=' + [ComprobanteCFDI.Total] + '&fe=' + Substring([ComprobanteCFDI.TimbreFiscalDigital.SelloCFD], Len([ComprobanteCFDI.TimbreFiscalDigital.SelloCFD]) - 8)"));
                lblSelloDigitalEmisor.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.SelloCFD]"));
                lblCadenaOriginal.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.CadenaOriginalTFD]"));
                lblNumeroCertificadoSAT.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.NoCertificadoSAT]"));
                lblSelloDigitalSAT.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.SelloSAT]"));
                lblFolioFiscal.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.UUID]"));
                lblNumeroCertificadoEmisor.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.NoCertificado]"));
                lblFechaHoraCertificación.ExpressionBindings.Add(new ExpressionBinding("Text", "[ComprobanteCFDI.TimbreFiscalDigital.FechaTimbrado]"));
                lblFechaHoraCertificación.TextFormatString = "{0:yyy-MM-ddTHH:mm:ss}";
                this.DisplayName = "Plantilla REP";

                OnInitialize(new InitializeEventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

    }

}

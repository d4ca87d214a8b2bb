/*
 * Extends the DevExpress XtraReport so that a report knows which document it prints and binds its
 * own data. The request travels as JSON in Tag; ReporteSolicitado deserializes it on each read,
 * InitDataSourceHelper picks a helper class by the request's TipoDocumento, and the helper's
 * AsignarDataSource attaches the parameters that reload the data. Constructors take the request
 * directly, load a layout from bytes plus JSON data, or fetch a stored layout by id, and the last
 * two then raise Initialize with the layout's BarCode control. SetMarcaAguaSinValidezFiscal adds a
 * fixed watermark.
 */
using DevExpress.XtraReports.UI;
using MelriVik.UtileriasDevExpress.Interfaces;
using IxdeRex.Entidades;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    public class DramelinXtraReport : XtraReport
    {
        /// <summary>
        /// Every read parses Tag again and returns a fresh object, so changes made to the returned
        /// request are not kept; Tag must hold the JSON text, and a null Tag makes the read throw.
        /// </summary>
        public ESolicitarReporte ReporteSolicitado
        {
            get
            {
                return JsonConvert.DeserializeObject<ESolicitarReporte>(Tag.ToString());
            }
        }
        /// <summary>
        /// Print copy number, set only by the two layout constructors and only when a helper was
        /// found; otherwise it keeps 0.
        /// </summary>
        public int NumeroImpresion { get; set; }
        public IDramelinReportDataSource2 DataSourceHelper { get; set; }



        public event EventHandler<InitializeEventArgs> Initialize;


        public DramelinXtraReport()
        {

        }
        
        public DramelinXtraReport(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
        {
            // Tag has to be set before InitDataSourceHelper runs, because that method reads the
            // request from it.
            Tag = JsonConvert.SerializeObject(ReporteSolicitado);

            if (Token != null && Sesion != null && ReporteSolicitado != null && InitDataSourceHelper())
                DataSourceHelper.AsignarDataSource(Token, Sesion, this);

        }

        /// <summary>
        /// This constructor never sets Tag, so the report type comes from whatever Tag the loaded
        /// layout carries; with no matching helper the layout is loaded but no data is bound and
        /// NumeroImpresion stays 0.
        /// </summary>
        public DramelinXtraReport(byte[] DatosLayout, string JsonDramelinReportDataSourceTicket, int NumeroImpresion = 1)
        {
            if (DatosLayout != null && !string.IsNullOrWhiteSpace(JsonDramelinReportDataSourceTicket))
            {

                using (MemoryStream rmsLayout = new MemoryStream(DatosLayout))
                {
                    LoadLayout(rmsLayout);

                    if (InitDataSourceHelper())
                    {
                        this.NumeroImpresion = NumeroImpresion;
                        DataSourceHelper.AsignarDataSource(this, JsonDramelinReportDataSourceTicket);

                        // Raised inside the constructor after the data is bound; a control named
                        // BarCode of another type makes the cast throw.
                        OnInitialize(new InitializeEventArgs()
                        {
                            BarCode = (XRBarCode)FindControl("BarCode", false)
                        });
                    }
                }

            }
        }

        /// <summary>
        /// Loads the layout for IdReporteDramelin. Tag is set after LoadLayout, so the requested
        /// report overrides any Tag stored in the layout.
        /// </summary>
        public DramelinXtraReport(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado, int IdReporteDramelin, int NumeroImpresion = 1)
        {
            if (Token != null && Sesion != null && ReporteSolicitado != null && IdReporteDramelin > 0)
            {
                var reporte = IxdeRex.LogicaNegocios.LNReportes.Obtener(Token, Sesion, IdReporteDramelin);

                // A null result leaves the report without a layout, data or Initialize call.
                if (reporte != null)
                {
                    using (MemoryStream rmsLayout = new MemoryStream(reporte.DatosLayout))
                    {
                        LoadLayout(rmsLayout);
                        Tag = JsonConvert.SerializeObject(ReporteSolicitado);

                        if (InitDataSourceHelper())
                        {
                            this.NumeroImpresion = NumeroImpresion;
                            DataSourceHelper.AsignarDataSource(Token, Sesion, this);

                            OnInitialize(new InitializeEventArgs()
                            {
                                BarCode = (XRBarCode)FindControl("BarCode", false)
                            });
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Fetches the data for the current request through the helper's typed three-argument
        /// loader, chosen by the helper's runtime type; returns null when there is no request or
        /// the helper matches none of the six cases, e.g. while DataSourceHelper is still null.
        /// </summary>
        public object ObtenerDataSource(EToken Token, ESesion Sesion)
        {
            object result = null;

            if (ReporteSolicitado != null)
            {
                switch (DataSourceHelper)
                {
                    case DramelinReportDataSourceTicket reporte:
                        result = reporte.ObtenerDataSource(Token, Sesion, ReporteSolicitado);
                        break;
                    case DramelinReportDataSourceTicketSkim reporte:
                        result = reporte.ObtenerDataSource(Token, Sesion, ReporteSolicitado);
                        break;
                    case DramelinReportDataSourceTicketInvSelectivo reporte:
                        result = reporte.ObtenerDataSource(Token, Sesion, ReporteSolicitado);
                        break;
                    case DramelinReportDataSourceTicketInvTotal reporte:
                        result = reporte.ObtenerDataSource(Token, Sesion, ReporteSolicitado);
                        break;
                    case DramelinReportDataSourceCFDI reporte:
                        result = reporte.ObtenerDataSource(Token, Sesion, ReporteSolicitado);
                        break;
                    case DramelinReportDataSourceDocumento reporte:
                        result = reporte.ObtenerDataSource(Token, Sesion, ReporteSolicitado);
                        break;
                }
            }

            return result;
        }

        private bool InitDataSourceHelper()
        {
            // Cleared first so a failed match never leaves an earlier helper in place; the request
            // is deserialized twice, once for the null check and once for the switch.
            DataSourceHelper = null;

            if (ReporteSolicitado != null)
            {
                // Each TipoDocumento maps to one helper: the five ticket kinds share one class,
                // Skim and the two inventory kinds each have their own, five CFDI kinds share one,
                // and six document kinds including Cotizacion share another; any other value
                // leaves the helper null.
                switch (ReporteSolicitado.TipoDocumento)
                {
                    case TipoDramelinReport tipo when tipo == TipoDramelinReport.TicketVenta
                        || tipo == TipoDramelinReport.TicketDevolucion
                        || tipo == TipoDramelinReport.TicketCotizacion
                        || tipo == TipoDramelinReport.TicketPedido
                        || tipo == TipoDramelinReport.TicketCompPago:
                        DataSourceHelper = new DramelinReportDataSourceTicket();
                        break;

                    case TipoDramelinReport tipo when tipo == TipoDramelinReport.Skim:
                        DataSourceHelper = new DramelinReportDataSourceTicketSkim();
                        break;

                    case TipoDramelinReport tipo when tipo == TipoDramelinReport.TicketInventarioSelectivo:
                        DataSourceHelper = new DramelinReportDataSourceTicketInvSelectivo();
                        break;

                    case TipoDramelinReport tipo when tipo == TipoDramelinReport.TicketInventarioTotal:
                        DataSourceHelper = new DramelinReportDataSourceTicketInvTotal();
                        break;

                    case TipoDramelinReport tipo when tipo == TipoDramelinReport.VentaCFDI
                        || tipo == TipoDramelinReport.NotaCreditoCFDI
                        || tipo == TipoDramelinReport.GlobalCFDI
                        || tipo == TipoDramelinReport.ReciboHonorarioCFDI
                        || tipo == TipoDramelinReport.RepCFDI:
                        DataSourceHelper = new DramelinReportDataSourceCFDI();
                        break;

                    case TipoDramelinReport tipo when tipo == TipoDramelinReport.VentaDocto
                        || tipo == TipoDramelinReport.NotaCreditoDocto
                        || tipo == TipoDramelinReport.GlobalDocto
                        || tipo == TipoDramelinReport.ReciboHonorarioDocto
                        || tipo == TipoDramelinReport.RepDocto
                        || tipo == TipoDramelinReport.Cotizacion:
                        DataSourceHelper = new DramelinReportDataSourceDocumento();
                        break;
                }

                // Runs for any non-null request, even when no helper matched.
                this.BackColor = Color.Transparent;
            }

            return DataSourceHelper != null;
        }

        internal void OnInitialize(InitializeEventArgs e)
        {
            Initialize?.Invoke(this, e);
        }

        public void SetMarcaAguaSinValidezFiscal()
        {
            DrawWatermark = true;
            // Dark gray text; TextTransparency uses DevExpress's 0–255 scale, where 160 is a bit
            // over half transparent, and ShowBehind = false draws the text over the report
            // content.
            Watermark.ForeColor = Color.FromArgb(74, 74, 74);

            //Calidad de la marca de aguas
            Watermark.TextTransparency = 160;
            Watermark.Text = "DOCUMENTO DE PRUEBA SIN VALIDEZ FISCAL";

            //Direccion de la marca de aguas
            Watermark.TextDirection = DevExpress.XtraPrinting.Drawing.DirectionMode.Vertical;

            //Colocar la marca de aguas al inicio o en medio del documento
            Watermark.ShowBehind = false;
        }
    }

    /// <summary>
    /// Carries the control found under the name BarCode to Initialize handlers.
    /// </summary>
    public class InitializeEventArgs : EventArgs
    {
        public XRBarCode BarCode { get; set; }

        public InitializeEventArgs()
        {

        }
    }
}

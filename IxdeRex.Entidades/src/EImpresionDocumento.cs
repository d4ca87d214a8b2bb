/*
 * Bundles what a document print needs: CFD configuration, direct print URL, requested report and
 * the EsDocumentoTimbrado flag.
 */
namespace IxdeRex.Entidades
{
    public class EImpresionDocumento
    {
        public EConfiguracionCFDs ConfiguracionCFDs { get; set; }
        public string UrlImpresionDirecta { get; set; }
        public ESolicitarReporte ReporteSolicitado { get; set; }
        public bool EsDocumentoTimbrado { get; set; }
    }
}

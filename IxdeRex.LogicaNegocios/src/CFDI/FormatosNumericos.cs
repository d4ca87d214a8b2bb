/*
 * Holds one .NET numeric format string per group of amounts, named after the CFDI nodes they
 * format; every property starts as "F2" and each can be set on its own.
 */
namespace IxdeRex.LogicaNegocios.CFDI
{
    public class FormatosNumericos
    {
        /// <summary>
        /// "F2" is fixed-point with two decimals, so 2.5 becomes 2.50.
        /// </summary>
        public string Comprobante { get; set; } = "F2";
        public string Concepto { get; set; } = "F2";
        public string TrasladoConcepto { get; set; } = "F2";
        public string RetencionConcepto { get; set; } = "F2";
        public string TrasladoComprobante { get; set; } = "F2";
        public string RetencionComprobante { get; set; } = "F2";
        public string AddendaWelsano { get; set; } = "F2";
        public string RepPagos { get; set; } = "F2";
        public string RepDoctoRelacionado { get; set; } = "F2";
        public string RepRetencionDR { get; set; } = "F2";
        public string RepTrasladoDR { get; set; } = "F2";
        public string RepRetencionesP { get; set; } = "F2";
        public string RepTrasladoP { get; set; } = "F2";

    }
}

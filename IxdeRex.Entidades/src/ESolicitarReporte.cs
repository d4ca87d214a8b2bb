/*
 * Request to produce a report for one document within a licence, company and warehouse. It names
 * the report type and says whether the report is a reprint and whether it lacks fiscal validity.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ESolicitarReporte
    {
        public int IdLicencia { get; set; }
        public int IdEmpresa { get; set; }
        public int IdAlmacen { get; set; }
        public int IdDocumento { get; set; }
        public TipoDramelinReport TipoDocumento { get; set; }
        public bool Reimpresion { get; set; }
        public bool SinValidezFiscal { get; set; } = false;

        public ESolicitarReporte()
        {
            TipoDocumento = TipoDramelinReport.Desconocido;
        }
    }
}

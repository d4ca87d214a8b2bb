/*
 * Feeds printing code through IPrintableDetalleDocumentoImpuestos. The parameterless constructor
 * leaves the three text fields empty and the numbers at 0. The DataRow constructor copies the
 * Tipo, Impuesto, TipoFactor, TasaOCuota and Importe columns.
 */
using System;
using System.Data;

using IxdeRex.Entidades.Interfaces;

namespace IxdeRex.Entidades
{
    /// <summary>Almacena los impuestos o retenciones de un producto</summary>
    [Serializable]
    public class EDetalleCotizacionImpuestoImprimir : IPrintableDetalleDocumentoImpuestos
    {
        public string Tipo { get; set; }
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public decimal TasaOCuota { get; set; }
        public decimal Importe { get; set; }

        public EDetalleCotizacionImpuestoImprimir()
        {
            Tipo = "";
            Impuesto = "";
            TipoFactor = "";
        }

        /// <summary>
        /// Any column that Utilerias.ValidaColumna rejects keeps its default of an empty string or
        /// 0, so a row lacking, say, TipoFactor still builds.
        /// </summary>
        public EDetalleCotizacionImpuestoImprimir(DataRow dr)
        {
            Tipo = (!Utilerias.ValidaColumna(dr, "Tipo")) ? "" : dr["Tipo"].ToString();
            Impuesto = (!Utilerias.ValidaColumna(dr, "Impuesto")) ? "" : dr["Impuesto"].ToString();
            TipoFactor = (!Utilerias.ValidaColumna(dr, "TipoFactor")) ? "" : dr["TipoFactor"].ToString();
            TasaOCuota = (!Utilerias.ValidaColumna(dr, "TasaOCuota")) ? 0 : Convert.ToDecimal(dr["TasaOCuota"]);
            Importe = (!Utilerias.ValidaColumna(dr, "Importe")) ? 0 : Convert.ToDecimal(dr["Importe"]);
        }
    }
}

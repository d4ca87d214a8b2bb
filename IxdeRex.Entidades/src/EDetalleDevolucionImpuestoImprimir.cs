/*
 * Holds one tax entry of a printed return line: its kind, the tax, the factor type, the rate or
 * fee, and the amount. The parameterless constructor sets the text fields to empty. The DataRow
 * constructor reads the five columns of the same names and uses empty text or 0 when
 * Utilerias.ValidaColumna rejects one.
 */
using IxdeRex.Entidades.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EDetalleDevolucionImpuestoImprimir : IPrintableDetalleDocumentoImpuestos
    {        
        public String Tipo { get; set; }
        public String Impuesto { get; set; }
        public String TipoFactor { get; set; }
        public Decimal TasaOCuota { get; set; }        
        public Decimal Importe { get; set; }

        public EDetalleDevolucionImpuestoImprimir()
        {
            this.Tipo = "";
            this.Impuesto = "";
            this.TipoFactor = "";
        }
        public EDetalleDevolucionImpuestoImprimir(DataRow dr)
        {
            this.Tipo = !Utilerias.ValidaColumna(dr, "Tipo", false) ? "" : dr["Tipo"].ToString();
            this.Impuesto = !Utilerias.ValidaColumna(dr, "Impuesto", false) ? "" : dr["Impuesto"].ToString();
            this.TipoFactor = !Utilerias.ValidaColumna(dr, "TipoFactor", false) ? "" : dr["TipoFactor"].ToString();
            this.TasaOCuota = !Utilerias.ValidaColumna(dr, "TasaOCuota", false) ? 0 : Convert.ToDecimal(dr["TasaOCuota"]);
            this.Importe = !Utilerias.ValidaColumna(dr, "Importe", false) ? 0 : Convert.ToDecimal(dr["Importe"]);
        }
    }
}

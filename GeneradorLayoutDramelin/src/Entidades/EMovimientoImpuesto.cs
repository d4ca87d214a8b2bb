/*
 * Describes one tax line of a movement for export: its base, tax, factor type, rate or quota,
 * amount and order. Unlike the other export records it has no DataRow constructor. Its empty
 * constructor leaves Exportable at the bool default of false until a caller sets it.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using System.ComponentModel;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EMovimientoImpuesto : IExportable
    {
        public bool Exportable { get; set; }

        [Description("IdMovimiento_CONTPAQi")]
        public int IdMovimiento { get; set; }
        [Description("Tipo")]
        public string Tipo { get; set; }
        [Description("Base")]
        public decimal Base { get; set; }
        [Description("Impuesto")]
        public string Impuesto { get; set; }
        [Description("TipoFactor")]
        public string TipoFactor { get; set; }
        [Description("TasaOCuota")]
        public decimal TasaOCuota { get; set; }
        [Description("Importe")]
        public decimal Importe { get; set; }
        [Description("Desglosar")]
        public string Desglosar { get; set; }
        [Description("AplicarEn")]
        public string AplicarEn { get; set; }
        [Description("Orden")]
        public int Orden { get; set; }
        [Description("Identificador")]
        public string Identificador { get; set; }

        public EMovimientoImpuesto()
        {

        }

    }
}

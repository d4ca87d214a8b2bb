/*
 * Holds one product tax line, with properties labelled by Description attributes and filled in by
 * the caller.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using System.ComponentModel;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EProductoImpuesto : IExportable
    {
        public bool Exportable { get; set; }

        [Description("Número_Producto")]
        public string NumeroProducto { get; set; }

        [Description("Tipo_Impuesto")]
        public string TipoImpuesto { get; set; }

        [Description("Nombre_Impuesto")]
        public string NombreImpuesto { get; set; }

        [Description("Tipo_Factor")]
        public string TipoFactor { get; set; }

        [Description("Tasa_O_Cuota")]
        public decimal TasaCuota { get; set; }

        [Description("Aplicar_En")]
        public string AplicarEn { get; set; }

        [Description("Desglosar")]
        public string Desglosar { get; set; }

        /// <summary>
        /// There is no row constructor, and this one sets nothing. Exportable stays false and every
        /// string property stays null until assigned.
        /// </summary>
        public EProductoImpuesto()
        {
        }
    }
}

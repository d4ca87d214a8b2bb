/*
 * Turns one tax row of an order detail into read-only text values for export through IExportable.
 * It follows the same pattern as EDetallePedidoExpotar: each accepted column becomes an apostrophe
 * followed by its text. A column that Utilerias.ValidaColumna rejects becomes an empty string.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Detalle del impuesto del detalle del pedido, la etiqueta Impuestos//Impuesto de la cuenta del xml de la factura.
    /// </summary>
    [Serializable]
    public class EDetallePedidoImpuestoExpotar : Sincronizaciones.Interfaces.IExportable
    {
        public string Serie { get; }

        public string Folio { get; }

        /// <summary>
        /// Reads the same IdDetallePedido column as Numero_Movimiento in EDetallePedidoExpotar, so
        /// both exports carry the same movement value for a detail line.
        /// </summary>
        public string Número_Movimiento { get; }

        public string Tipo { get; }

        /// <summary>
        /// Base, TasaOCuota and Importe are written with the value's own ToString. Their decimal
        /// text therefore follows the current culture, with no rounding or fixed format applied.
        /// </summary>
        public string Base { get; }

        public string Impuesto { get; }

        public string TipoFactor { get; }

        public string TasaOCuota { get; }

        public string Importe { get; }

        public string Desglosar { get; }

        public string AplicarEn { get; }

        public string Orden { get; }

        public string Identificador { get; }

        /// <summary>
        /// Setting each property here is the only assignment it gets.
        /// </summary>
        public EDetallePedidoImpuestoExpotar(DataRow dr)
        {
            Serie = !Utilerias.ValidaColumna(dr, "Serie", false) ? "" : "'" + dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio", false) ? "" : "'" + dr["Folio"].ToString();
            Número_Movimiento = !Utilerias.ValidaColumna(dr, "IdDetallePedido", false) ? "" : "'" + dr["IdDetallePedido"].ToString();
            Tipo = !Utilerias.ValidaColumna(dr, "Tipo", false) ? "" : "'" + dr["Tipo"].ToString();
            Base = !Utilerias.ValidaColumna(dr, "Base", false) ? "" : "'" + dr["Base"].ToString();
            Impuesto = !Utilerias.ValidaColumna(dr, "Impuesto", false) ? "" : "'" + dr["Impuesto"].ToString();
            TipoFactor = !Utilerias.ValidaColumna(dr, "TipoFactor", false) ? "" : "'" + dr["TipoFactor"].ToString();
            TasaOCuota = !Utilerias.ValidaColumna(dr, "TasaOCuota", false) ? "" : "'" + dr["TasaOCuota"].ToString();
            Importe = !Utilerias.ValidaColumna(dr, "Importe", false) ? "" : "'" + dr["Importe"].ToString();
            Desglosar = !Utilerias.ValidaColumna(dr, "Desglosar", false) ? "" : "'" + dr["Desglosar"].ToString();
            AplicarEn = !Utilerias.ValidaColumna(dr, "AplicarEn", false) ? "" : "'" + dr["AplicarEn"].ToString();
            // This is the only property in this class that gets no leading apostrophe: an accepted
            // Orden of 2 becomes "2", not "'2".
            Orden = !Utilerias.ValidaColumna(dr, "Orden", false) ? "" : dr["Orden"].ToString();
            Identificador = !Utilerias.ValidaColumna(dr, "Identificador", false) ? "" : "'" + dr["Identificador"].ToString();
        }
    }
}

using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Detalle del impuesto.
    /// </summary>
    [Serializable]
    public class EDetallePedidoImpuestoImprimir : Interfaces.IPrintableDetalleDocumentoImpuestos
    {
        /// <summary>
        /// Tipo de impuesto.
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Impuesto.
        /// </summary>
        public string Impuesto { get; set; }

        /// <summary>
        /// Tipo de factor del impuesto.
        /// </summary>
        public string TipoFactor { get; set; }

        /// <summary>
        /// Tasa o Cuota.
        /// </summary>
        public decimal TasaOCuota { get; set; }

        /// <summary>
        /// Importe.
        /// </summary>
        public decimal Importe { get; set; }

        /// <summary>
        /// Constructor sin parámetros y que inicializa las cadenas vacías.
        /// </summary>
        public EDetallePedidoImpuestoImprimir()
        {
            // Text fields start empty rather than null, so printing never has to check them.
            Tipo = "";
            Impuesto = "";
            TipoFactor = "";
        }

        /// <summary>
        /// Constructor a partir de los datos de la fila del DataTable en donde se tiene la información del impuesto.
        /// </summary>
        /// <param name="dr">Fila que contiene la información del detalle del impuesto del documento.</param>
        public EDetallePedidoImpuestoImprimir(DataRow dr)
        {
            // Only the fields a printed tax line needs are read. Missing columns give empty text
            // or 0.
            Tipo = !Utilerias.ValidaColumna(dr, "Tipo", false) ? "" : dr["Tipo"].ToString();
            Impuesto = !Utilerias.ValidaColumna(dr, "Impuesto", false) ? "" : dr["Impuesto"].ToString();
            TipoFactor = !Utilerias.ValidaColumna(dr, "TipoFactor", false) ? "" : dr["TipoFactor"].ToString();
            TasaOCuota = !Utilerias.ValidaColumna(dr, "TasaOCuota", false) ? 0 : Convert.ToDecimal(dr["TasaOCuota"]);
            Importe = !Utilerias.ValidaColumna(dr, "Importe", false) ? 0 : Convert.ToDecimal(dr["Importe"]);
        }
    }
}

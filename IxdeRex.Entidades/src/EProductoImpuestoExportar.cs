/*
 * Turns one product tax row into seven text fields for export through IExportable. Every value the
 * row supplies is prefixed with a single quote and stored as text. A column that
 * Utilerias.ValidaColumna rejects yields an empty string, without the quote.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    public class EProductoImpuestoExportar : IExportable
    {
        public String Numero_Producto { get; set; }
        public String Tipo_Impuesto { get; set; }
        public String Nombre_Impuesto { get; set; }
        public String Tipo_Factor { get; set; }
        public String Tasa_O_Cuota { get; set; }
        public String Aplicar_En { get; set; }
        public String Desglosar { get; set; }


        public EProductoImpuestoExportar(DataRow dr)
        {
            this.Numero_Producto = !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : "'" + dr["NumeroProducto"].ToString();
            this.Tipo_Impuesto = !Utilerias.ValidaColumna(dr, "Tipo", false) ? "" : "'" + dr["Tipo"].ToString();
            this.Nombre_Impuesto = !Utilerias.ValidaColumna(dr, "Impuesto", false) ? "" : "'" + dr["Impuesto"].ToString();
            this.Tipo_Factor = !Utilerias.ValidaColumna(dr, "TipoFactor", false) ? "" : "'" + dr["TipoFactor"].ToString();
            // The rate is kept as text rather than a decimal, so a cell holding 0.16 becomes the
            // string "'0.16" with the leading quote.
            this.Tasa_O_Cuota = !Utilerias.ValidaColumna(dr, "TasaOCuota", false) ? "" : "'" + dr["TasaOCuota"].ToString();
            this.Aplicar_En = !Utilerias.ValidaColumna(dr, "AplicarEn", false) ? "" : "'" + dr["AplicarEn"].ToString();
            this.Desglosar = !Utilerias.ValidaColumna(dr, "Desglosar", false) ? "" : "'" + dr["Desglosar"].ToString();
        }
    }
}

/*
 * Maps one document line from a DataRow into an exportable record, with "" or 0 for rejected
 * columns. After the plain reads, it clears unit keys equal to "(N)" and appends the CTEXTOEX01
 * column to the observations as a "Serie:" note. IdDocumento carries the same Description label as
 * EDocumento.IdDocumento.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EMovimiento : IExportable
    {
        public bool Exportable { get; set; }

        [Description("IdDocumento_CONTPAQi")]
        public int IdDocumento { get; set; }
        [Description("IdMovimiento_CONTPAQi")]
        public int IdMovimiento { get; set; }
        [Description("Número_Movimiento")]
        public int NumeroMovimiento { get; set; }
        [Description("Almacén")]
        public string Almacen { get; set; }
        [Description("Código_Producto")]
        public string CodigoProducto { get; set; }
        [Description("Cantidad")]
        public decimal Cantidad { get; set; }
        [Description("Precio_Unitario")]
        public decimal PrecioUnitario { get; set; }
        [Description("Porcentaje_Descuento")]
        public decimal PorcDescuento { get; set; }
        [Description("Observaciones")]
        public string Observaciones { get; set; }
        [Description("Clave_Unidad_Base")]
        public string ClaveUnidadBase { get; set; }
        [Description("Clave_Unidad")]
        public string ClaveUnidad { get; set; }
        [Description("Cantidad_Base")]
        public decimal CantidadBase { get; set; }

        public EMovimiento()
        {
            this.Exportable = false;
        }

        /// <summary>
        /// All integer and decimal conversions happen here, so one cell that cannot be converted
        /// stops construction of the whole line.
        /// </summary>
        public EMovimiento(DataRow dr)
        {
            this.Exportable = true;

            this.IdDocumento = !Utilerias.ValidaColumna(dr, "IdDocumento") ? 0 : Convert.ToInt32(dr["IdDocumento"]);
            this.IdMovimiento = !Utilerias.ValidaColumna(dr, "IdMovimiento") ? 0 : Convert.ToInt32(dr["IdMovimiento"]);
            this.NumeroMovimiento = !Utilerias.ValidaColumna(dr, "NumeroMovimiento") ? 0 : Convert.ToInt32(dr["NumeroMovimiento"]);
            this.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            this.CodigoProducto = !Utilerias.ValidaColumna(dr, "CodigoProducto") ? "" : dr["CodigoProducto"].ToString();
            this.Cantidad = !Utilerias.ValidaColumna(dr, "Cantidad") ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            this.PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            this.PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento") ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            this.Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
            this.ClaveUnidadBase = !Utilerias.ValidaColumna(dr, "ClaveUnidadBase") ? "" : dr["ClaveUnidadBase"].ToString();
            this.ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad") ? "" : dr["ClaveUnidad"].ToString();
            this.CantidadBase = !Utilerias.ValidaColumna(dr, "CantidadBase") ? 0 : Convert.ToDecimal(dr["CantidadBase"]);

            // A unit key whose trimmed text is "(N)" is cleared to "". Any other value is kept as
            // read, untrimmed.
            if (ClaveUnidadBase?.Trim() == "(N)") ClaveUnidadBase = "";
            if (ClaveUnidad?.Trim() == "(N)") ClaveUnidad = "";

            // CTEXTOEX01 only extends Observaciones and has no property of its own.
            string CTEXTOEX01 = !Utilerias.ValidaColumna(dr, "CTEXTOEX01") ? "" : dr["CTEXTOEX01"].ToString();
            if (!string.IsNullOrWhiteSpace(CTEXTOEX01))
            {
                // With Observaciones "Caja rota" and CTEXTOEX01 "A12" the result is "Caja rota
                // Serie: A12"; with blank Observaciones it is "Serie: A12". A blank CTEXTOEX01
                // leaves Observaciones untouched and untrimmed.
                Observaciones = !string.IsNullOrWhiteSpace(Observaciones) ? Observaciones.Trim() + " Serie: " + CTEXTOEX01.Trim() : "Serie: " + CTEXTOEX01.Trim();
            }

        }

    }
}

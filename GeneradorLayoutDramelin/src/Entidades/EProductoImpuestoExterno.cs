/*
 * Reads a product row's three tax values and two retention values as decimals, using 0 for any
 * column Utilerias.ValidaColumna rejects. EProducto uses them only to decide ObjetoImp.
 */
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EProductoImpuestoExterno
    {
        public decimal CIMPUESTO1 { get; set; }
        public decimal CIMPUESTO2 { get; set; }
        public decimal CIMPUESTO3 { get; set; }
        public decimal CRETENCI01 { get; set; }
        public decimal CRETENCI02 { get; set; }

        public EProductoImpuestoExterno(DataRow dr)
        {
            // Column lookups use lowercase names; for example, cimpuesto1 feeds CIMPUESTO1.
            CIMPUESTO1 = !Utilerias.ValidaColumna(dr, "cimpuesto1") ? 0 : Convert.ToDecimal(dr["cimpuesto1"]);
            CIMPUESTO2 = !Utilerias.ValidaColumna(dr, "cimpuesto2") ? 0 : Convert.ToDecimal(dr["cimpuesto2"]);
            CIMPUESTO3 = !Utilerias.ValidaColumna(dr, "cimpuesto3") ? 0 : Convert.ToDecimal(dr["cimpuesto3"]);
            CRETENCI01 = !Utilerias.ValidaColumna(dr, "cretenci01") ? 0 : Convert.ToDecimal(dr["cretenci01"]);
            CRETENCI02 = !Utilerias.ValidaColumna(dr, "cretenci02") ? 0 : Convert.ToDecimal(dr["cretenci02"]);
        }
    }
}

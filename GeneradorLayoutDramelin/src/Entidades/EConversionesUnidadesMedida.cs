/*
 * Holds a conversion between two units of measure and its factor, filled from a DataRow where a
 * rejected column leaves an empty string or a zero factor. The parameterless constructor leaves
 * the instance flagged as not exportable.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EConversionesUnidadesMedida : IExportable
    {
        public bool Exportable { get; set; }

        [Description("UnidadMedida1")]
        public string UnidadMedida1 { get; set; }
        [Description("UnidadMedida2")]
        public string UnidadMedida2 { get; set; }
        [Description("Factor_Conversion")]
        public decimal FactorConversion { get; set; }

        public EConversionesUnidadesMedida()
        {
            this.Exportable = false;
        }

        public EConversionesUnidadesMedida(DataRow dr)
        {
            this.Exportable = true;

            this.UnidadMedida1 = !Utilerias.ValidaColumna(dr, "UnidadMedida1") ? "" : dr["UnidadMedida1"].ToString();
            this.UnidadMedida2 = !Utilerias.ValidaColumna(dr, "UnidadMedida2") ? "" : dr["UnidadMedida2"].ToString();
            // A factor of 0 here means ValidaColumna rejected the column. A present value that
            // Convert.ToDecimal cannot parse throws instead.
            this.FactorConversion = !Utilerias.ValidaColumna(dr, "FactorConversion") ? 0 : Convert.ToDecimal(dr["FactorConversion"]);
        }

    }
}

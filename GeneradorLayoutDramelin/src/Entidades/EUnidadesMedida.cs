/*
 * Maps one unit-of-measure row into a record with a key, a SAT key and a description, each
 * labelled by a Description attribute.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EUnidadesMedida : IExportable
    {
        public bool Exportable { get; set; }

        [Description("Clave_Unidad")]
        public string ClaveUnidad { get; set; }

        [Description("Clave_Sat")]
        public string ClaveSat { get; set; }

        [Description("Descripcion")]
        public string Descripcion { get; set; }

        [Description("Uso_Bascula")]
        public bool UsoBascula { get; set; }

        [Description("Factor_Conversion")]
        public decimal FactorConversion { get; set; }

        [Description("Numero_Decimales")]
        public decimal NumeroDecimales { get; set; }

        public EUnidadesMedida()
        {
            Exportable = false;
        }

        /// <summary>
        /// Only the three text properties come from the row. UsoBascula, FactorConversion and
        /// NumeroDecimales are fixed at false, 0 and 2 for every row.
        /// </summary>
        public EUnidadesMedida(DataRow dr)
        {
            Exportable = true;
            ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad") ? "" : dr["ClaveUnidad"].ToString();
            ClaveSat = !Utilerias.ValidaColumna(dr, "ClaveSat") ? "" : dr["ClaveSat"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            UsoBascula = false;
            FactorConversion = 0;
            NumeroDecimales = 2;
            // An empty or whitespace SAT key becomes "XNA", the same fallback EProducto applies to
            // its unit keys.
            if (ClaveSat.Trim() == "") ClaveSat = "XNA";
        }
    }
}

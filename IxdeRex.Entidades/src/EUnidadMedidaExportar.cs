/*
 * Builds an export row for a unit of measure from a DataRow and puts an apostrophe in front of
 * each text value that is present. For example, NumeroDecimales 3 becomes "'3", while a missing
 * column gives "" with no apostrophe.
 */
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EUnidadMedidaExportar : IExportable
    {
        //Satélite de EUnidadMedida, hace referencia a la tabla de Unidades de Medida y a los campos que necesitamos exportar.

        public string Clave_Unidad { get; set; }
        public string Clave_Sat { get; set; }
        public string Descripcion { get; set; }
        public bool Uso_Bascula { get; set; }
        /// <summary>
        /// Factor_Conversion and Numero_Decimales are strings here, unlike the decimal and int in
        /// EUnidadMedida, because they hold the apostrophe-prefixed text.
        /// </summary>
        public string Factor_Conversion { get; set; }
        public string Numero_Decimales { get; set; }

        public EUnidadMedidaExportar(DataRow dr)
        {
            Clave_Unidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad") ? "" : "'" + dr["ClaveUnidad"].ToString();
            Clave_Sat = !Utilerias.ValidaColumna(dr, "ClaveSAT") ? "" : "'" + dr["ClaveSAT"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : "'" + dr["Descripcion"].ToString();
            // The only field that is not text: it stays a bool, false when the column is absent,
            // and gets no prefix.
            Uso_Bascula = !Utilerias.ValidaColumna(dr, "UsaBascula") ? false : Convert.ToBoolean(dr["UsaBascula"]);
            Factor_Conversion = !Utilerias.ValidaColumna(dr, "FactorConversion") ? "" : "'" + dr["FactorConversion"].ToString();
            Numero_Decimales = !Utilerias.ValidaColumna(dr, "NumeroDecimales") ? "" : "'" + dr["NumeroDecimales"].ToString();
            
        }
    }
}

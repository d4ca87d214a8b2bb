/*
 * Turns one row of the characteristics query into an object with three text properties, each
 * labelled by a Description attribute, and marks it as exportable. The row constructor reads the
 * aliases ClaveCaracteristica, DescripcionCaracteristica and TipoCaracteristica, which are the
 * same names Caracteristicas.ObtenerCaracteristicas gives its columns.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class ECaracteristica : IExportable
    {
        /// <summary>
        /// False for an empty instance from the parameterless constructor and true for one built
        /// from a row.
        /// </summary>
        public bool Exportable { get; set; }

        [Description("Clave_Característica")]
        public string ClaveCaracteristica { get; set; }

        [Description("Descripción_Característica")]
        public string DescripcionCaracteristica { get; set; }

        [Description("Tipo_Característica")]
        public string TipoCaracteristica { get; set; }

        /// <summary>
        /// Constructor para crear columnas normalizadas para toda la exportación
        /// </summary>
        public ECaracteristica()
        {
            Exportable = false;
        }

        /// <summary>
        /// Constructor de clase para recuperar características
        /// </summary>
        /// <param name="dr">Renglón de DataTable</param>
        public ECaracteristica(DataRow dr)
        {
            Exportable = true;
            // Any column that Utilerias.ValidaColumna rejects becomes an empty string, so none of
            // the three properties is left null.
            ClaveCaracteristica = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica") ? "" : dr["ClaveCaracteristica"].ToString();
            DescripcionCaracteristica = !Utilerias.ValidaColumna(dr, "DescripcionCaracteristica") ? "" : dr["DescripcionCaracteristica"].ToString();
            TipoCaracteristica = !Utilerias.ValidaColumna(dr, "TipoCaracteristica") ? "" : dr["TipoCaracteristica"].ToString();
        }
    }
}

/*
 * Maps one row of Caracteristicas.ObtenerProductosCaracteristicas into a product number plus up to
 * three characteristic key/type pairs, reading the same aliases that query defines. Slots the left
 * joins leave empty arrive as DBNull. They end up as empty strings, either through the
 * ValidaColumna fallback or through DBNull.ToString().
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EProductoCaracteristica : IExportable
    {
        public bool Exportable { get; set; }
        /// <summary>
        /// ID and ID_Ext are read-only, always 0, and carry no Description attribute, unlike the
        /// labelled properties below.
        /// </summary>
        public int ID { get { return 0; } }
        public int ID_Ext { get { return 0; } }

        [Description("Número_Producto")]
        public string NumeroProducto { get; set; }

        [Description("Clave_Característica_1")]
        public string ClaveCaracteristica1 { get; set; }

        [Description("Tipo_Característica_1")]
        public string TipoCaracteristica1 { get; set; }

        [Description("Clave_Característica_2")]
        public string ClaveCaracteristica2 { get; set; }

        [Description("Tipo_Característica_2")]
        public string TipoCaracteristica2 { get; set; }

        [Description("Clave_Característica_3")]
        public string ClaveCaracteristica3 { get; set; }

        [Description("Tipo_Característica_3")]
        public string TipoCaracteristica3 { get; set; }

        /// <summary>
        /// Constructor para crear columnas normalizadas para toda la exportación
        /// </summary>
        public EProductoCaracteristica()
        {
            Exportable = false;
        }

        /// <summary>
        /// Constructor de clase para recuperar productos-caracteristicas
        /// </summary>
        /// <param name="dr">Renglón de DataTable</param>
        public EProductoCaracteristica(DataRow dr)
        {
            Exportable = true;
            // Each value is copied untrimmed, and a rejected column gives an empty string.
            NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString();
            ClaveCaracteristica1 = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica1") ? "" : dr["ClaveCaracteristica1"].ToString();
            TipoCaracteristica1 = !Utilerias.ValidaColumna(dr, "TipoCaracteristica1") ? "" : dr["TipoCaracteristica1"].ToString();
            // The slot order follows CIDPADRE01, CIDPADRE02 and CIDPADRE03 in the query. A product
            // with only its second slot set therefore has an empty pair 1 and a filled pair 2.
            ClaveCaracteristica2 = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica2") ? "" : dr["ClaveCaracteristica2"].ToString();
            TipoCaracteristica2 = !Utilerias.ValidaColumna(dr, "TipoCaracteristica2") ? "" : dr["TipoCaracteristica2"].ToString();
            ClaveCaracteristica3 = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica3") ? "" : dr["ClaveCaracteristica3"].ToString();
            TipoCaracteristica3 = !Utilerias.ValidaColumna(dr, "TipoCaracteristica3") ? "" : dr["TipoCaracteristica3"].ToString();
        }
    }
}

/*
 * Adds report-only fields for warehouse, company and item count to EInventarioSelectivo.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EInventarioSelectivoReporte : EInventarioSelectivo
    {
        public string Almacen { get; set; }
        public string NombreEmpresa { get; set; }
        public int ArticulosEnSelectivo { get; set; }

        public EInventarioSelectivoReporte()
        {
            Almacen = "";
            NombreEmpresa = "";
        }

        /// <summary>
        /// base(dr) runs first, so the inherited fields are loaded before these three. A missing
        /// column here gives "" or 0, while a NULL ArticulosEnSelectivo makes Convert.ToInt32
        /// throw.
        /// </summary>
        public EInventarioSelectivoReporte(DataRow dr)
            : base(dr)
        {
            NombreEmpresa = Utilerias.ValidaColumna(dr, "NombreEmpresa") == false ? "" : dr["NombreEmpresa"].ToString();
            Almacen = Utilerias.ValidaColumna(dr, "Almacen") == false ? "" : dr["Almacen"].ToString();
            ArticulosEnSelectivo = Utilerias.ValidaColumna(dr, "ArticulosEnSelectivo") == false ? 0 : Convert.ToInt32(dr["ArticulosEnSelectivo"]);
        }
    }
}

/*
 * Builds one tax row from a DataRow of either table, reading only the columns that row's table
 * has. From a company row, only the five layout names are filled, trimmed. The key, description
 * and flags are left empty or false. From a SAT list row, it is the other way round: the names are
 * empty and the key, description and flags are filled. Only the five name properties carry
 * Description, so only they reach the sheet.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    /// <summary>
    /// Tax row read from either table of Datos.Impuestos: the export row holds the tax and
    /// withholding names configured in the company (MGW10000); a row of the SAT list fills the
    /// key, description and allowed uses, which are not layout columns (no Description).
    /// </summary>
    public class EImpuesto : IExportable
    {
        /// <summary>
        /// Always true, since the only constructor sets it; every EImpuesto passed to EscribirHoja
        /// yields a data row.
        /// </summary>
        public bool Exportable { get; set; }

        [Description("Nombre_Impuesto1")]
        public string NombreImpuesto1 { get; set; }
        [Description("Nombre_Impuesto2")]
        public string NombreImpuesto2 { get; set; }
        [Description("Nombre_Impuesto3")]
        public string NombreImpuesto3 { get; set; }
        [Description("Nombre_Retencion1")]
        public string NombreRetencion1 { get; set; }
        [Description("Nombre_Retencion2")]
        public string NombreRetencion2 { get; set; }

        /// <summary>
        /// Without Description, EscribirHoja leaves these out; they are read by code that works
        /// with the SAT list.
        /// </summary>
        public string ClaveImpuesto { get; set; }
        public string Descripcion { get; set; }
        public bool Retencion { get; set; }
        public bool Traslado { get; set; }

        public EImpuesto(DataRow dr)
        {
            this.Exportable = true;

            this.NombreImpuesto1 = !Utilerias.ValidaColumna(dr, "NombreImpuesto1") ? "" : dr["NombreImpuesto1"].ToString().Trim();
            this.NombreImpuesto2 = !Utilerias.ValidaColumna(dr, "NombreImpuesto2") ? "" : dr["NombreImpuesto2"].ToString().Trim();
            this.NombreImpuesto3 = !Utilerias.ValidaColumna(dr, "NombreImpuesto3") ? "" : dr["NombreImpuesto3"].ToString().Trim();
            this.NombreRetencion1 = !Utilerias.ValidaColumna(dr, "NombreRetencion1") ? "" : dr["NombreRetencion1"].ToString().Trim();
            this.NombreRetencion2 = !Utilerias.ValidaColumna(dr, "NombreRetencion2") ? "" : dr["NombreRetencion2"].ToString().Trim();

            this.ClaveImpuesto = !Utilerias.ValidaColumna(dr, "c_Impuesto") ? "" : dr["c_Impuesto"].ToString();
            this.Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            // && short-circuits, so Convert.ToBoolean runs only on a present, non-DBNull value; a
            // number gives true when non-zero, and a string other than "True"/"False" throws.
            this.Retencion = Utilerias.ValidaColumna(dr, "Retencion") && Convert.ToBoolean(dr["Retencion"]);
            this.Traslado = Utilerias.ValidaColumna(dr, "Traslado") && Convert.ToBoolean(dr["Traslado"]);
        }
    }
}

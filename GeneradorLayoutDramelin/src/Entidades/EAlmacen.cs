/*
 * Turns one row of the warehouse query into a row of the warehouse layout sheet. The DataRow
 * constructor copies each address column as text, and a column that is missing or DBNull becomes
 * an empty string. It also sets the zone and leaves the three fields the query lacks empty. The
 * parameterless constructor leaves Exportable false, so EscribirHoja writes this class's headers
 * but no data row for it.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    /// <summary>
    /// Export row for one warehouse with the address of the current branch. The headers are the
    /// columns the web system's warehouse layout reads (those of IxdeRex.Entidades.EAlmacenExportar).
    /// </summary>
    public class EAlmacen : IExportable
    {
        /// <summary>
        /// Has no Description, so it is never written as a column; EscribirHoja uses it to skip
        /// placeholder rows.
        /// </summary>
        public bool Exportable { get; set; }

        /// <summary>
        /// The Description text, not the property name, becomes the header cell in row 1, for
        /// example "No_Ext" for NoExt.
        /// </summary>
        [Description("Almacen")]
        public string Almacen { get; set; }
        [Description("Zona")]
        public string Zona { get; set; }
        [Description("Ciudad")]
        public string Ciudad { get; set; }
        [Description("Calle")]
        public string Calle { get; set; }
        [Description("No_Ext")]
        public string NoExt { get; set; }
        [Description("No_Int")]
        public string NoInt { get; set; }
        [Description("Colonia")]
        public string Colonia { get; set; }
        [Description("Municipio")]
        public string Municipio { get; set; }
        [Description("CP")]
        public string CP { get; set; }
        [Description("Telefono1")]
        public string Telefono1 { get; set; }
        [Description("Referencia_Domicilio")]
        public string ReferenciaDomicilio { get; set; }
        [Description("Clave_Supervisor")]
        public string ClaveSupervisor { get; set; }
        [Description("Clave_Gerente")]
        public string ClaveGerente { get; set; }

        /// <summary>
        /// Placeholder row: it lets an empty warehouse list still produce a sheet with headers.
        /// </summary>
        public EAlmacen()
        {
            this.Exportable = false;
        }

        public EAlmacen(DataRow dr)
        {
            this.Exportable = true;

            // ValidaColumna is false when the column is absent or DBNull, so each such field goes
            // out as "" rather than throwing; values are not trimmed here, unlike the tax names.
            this.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            // The query gives no zone; warehouses go out in the "General" zone, as customers do.
            this.Zona = "General";
            this.Ciudad = !Utilerias.ValidaColumna(dr, "Ciudad") ? "" : dr["Ciudad"].ToString();
            this.Calle = !Utilerias.ValidaColumna(dr, "Calle") ? "" : dr["Calle"].ToString();
            this.NoExt = !Utilerias.ValidaColumna(dr, "NoExt") ? "" : dr["NoExt"].ToString();
            this.NoInt = !Utilerias.ValidaColumna(dr, "NoInt") ? "" : dr["NoInt"].ToString();
            this.Colonia = !Utilerias.ValidaColumna(dr, "Colonia") ? "" : dr["Colonia"].ToString();
            this.Municipio = !Utilerias.ValidaColumna(dr, "Municipio") ? "" : dr["Municipio"].ToString();
            this.CP = !Utilerias.ValidaColumna(dr, "CP") ? "" : dr["CP"].ToString();
            this.Telefono1 = !Utilerias.ValidaColumna(dr, "Telefono1") ? "" : dr["Telefono1"].ToString();
            // Not in the query: they go out empty.
            this.ReferenciaDomicilio = "";
            this.ClaveSupervisor = "";
            this.ClaveGerente = "";
        }
    }
}

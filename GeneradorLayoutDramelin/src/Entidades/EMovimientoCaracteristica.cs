/*
 * Maps the characteristics of one movement from a DataRow into an exportable record. It holds the
 * document and movement ids, the warehouse, the base quantity, and three key/description pairs.
 * Any rejected column becomes "" or 0, so pairs whose columns are rejected stay empty strings. The
 * empty constructor marks the instance as not exportable.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EMovimientoCaracteristica : IExportable
    {
        public bool Exportable { get; set; }

        [Description("IdDocumento_CONTPAQi")]
        public int IdDocumento { get; set; }
        [Description("IdMovimiento_CONTPAQi")]
        public int IdMovimiento { get; set; }
        [Description("Almacén")]
        public string Almacen { get; set; }
        [Description("Cantidad_Base")]
        public decimal CantidadBase { get; set; }
        /// <summary>
        /// Keys and descriptions are read separately, so a key can be filled while its description
        /// is "", or the other way round.
        /// </summary>
        [Description("Clave_Característica_1")]
        public string ClaveCaracteristica1 { get; set; }
        [Description("Descripción_Característica_1")]
        public string DescripcionCaracteristica1 { get; set; }
        [Description("Clave_Característica_2")]
        public string ClaveCaracteristica2 { get; set; }
        [Description("Descripción_Característica_2")]
        public string DescripcionCaracteristica2 { get; set; }
        [Description("Clave_Característica_3")]
        public string ClaveCaracteristica3 { get; set; }
        [Description("Descripción_Característica_3")]
        public string DescripcionCaracteristica3 { get; set; }

        public EMovimientoCaracteristica()
        {
            this.Exportable = false;
        }

        public EMovimientoCaracteristica(DataRow dr)
        {
            this.Exportable = true;

            // Convert.ToInt32 throws on non-numeric text or on values outside the int range,
            // rather than falling back to 0.
            this.IdDocumento = !Utilerias.ValidaColumna(dr, "IdDocumento") ? 0 : Convert.ToInt32(dr["IdDocumento"]);
            this.IdMovimiento = !Utilerias.ValidaColumna(dr, "IdMovimiento") ? 0 : Convert.ToInt32(dr["IdMovimiento"]);
            this.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            // CantidadBase is 0 when the column is rejected; a present value that
            // Convert.ToDecimal cannot parse throws.
            this.CantidadBase = !Utilerias.ValidaColumna(dr, "CantidadBase") ? 0 : Convert.ToDecimal(dr["CantidadBase"]);
            this.ClaveCaracteristica1 = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica1") ? "" : dr["ClaveCaracteristica1"].ToString();
            this.DescripcionCaracteristica1 = !Utilerias.ValidaColumna(dr, "DescripcionCaracteristica1") ? "" : dr["DescripcionCaracteristica1"].ToString();
            this.ClaveCaracteristica2 = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica2") ? "" : dr["ClaveCaracteristica2"].ToString();
            this.DescripcionCaracteristica2 = !Utilerias.ValidaColumna(dr, "DescripcionCaracteristica2") ? "" : dr["DescripcionCaracteristica2"].ToString();
            this.ClaveCaracteristica3 = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica3") ? "" : dr["ClaveCaracteristica3"].ToString();
            this.DescripcionCaracteristica3 = !Utilerias.ValidaColumna(dr, "DescripcionCaracteristica3") ? "" : dr["DescripcionCaracteristica3"].ToString();

        }

    }
}

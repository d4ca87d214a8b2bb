/*
 * Turns one stock row into a record of a product's serial, lot, pedimento and aduana data, three
 * dates, existence and warehouse, each labelled by a Description attribute. The row constructor
 * reads columns named exactly like its properties. For any column Utilerias.ValidaColumna rejects,
 * it stores an empty string, 0 or 1 January 1900. The parameterless constructor leaves every other
 * property at its type default and only sets Exportable to false.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EProductoCapa : IExportable
    {
        /// <summary>
        /// True only for instances built from a row.
        /// </summary>
        public bool Exportable { get; set; }

        [Description("Número_Producto")]
        public string NumeroProducto { get; set; }

        [Description("Número_Serie")]
        public string NumeroSerie { get; set; }

        [Description("Número_Lote")]
        public string NumeroLote { get; set; }

        [Description("Número_Pedimento")]
        public string NumeroPedimento { get; set; }

        [Description("FechaHora_Pedimento")]
        public DateTime FechaHoraPedimento { get; set; }

        [Description("FechaHora_Fabricación")]
        public DateTime FechaHoraFabricacion { get; set; }

        [Description("FechaHora_Caducidad")]
        public DateTime FechaHoraCaducidad { get; set; }

        [Description("Número_Aduana")]
        public int NumeroAduana { get; set; }

        [Description("Aduana")]
        public string Aduana { get; set; }

        [Description("Clave_SAT")]
        public string ClaveSAT { get; set; }

        [Description("Existencia")]
        public decimal Existencia { get; set; }

        [Description("Almacén")]
        public string Almacen { get; set; }

        [Description("Identificador_Capa")]
        public int IdentificadorCapa { get; set; }

        [Description("Identificador_Serie")]
        public int IdentificadorSerie { get; set; }

        /// <summary>
        /// Constructor para crear columnas normalizadas para toda la exportación
        /// </summary>
        public EProductoCapa()
        {
            Exportable = false;
        }

        /// <summary>
        /// Constructor de clase para recuperar existencias
        /// </summary>
        /// <param name="dr">Renglón de DataTable</param>
        public EProductoCapa(DataRow dr)
        {
            Exportable = true;
            // String columns are copied untrimmed, unlike NumeroProducto in EProducto.
            NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString();
            NumeroSerie = !Utilerias.ValidaColumna(dr, "NumeroSerie") ? "" : dr["NumeroSerie"].ToString();
            NumeroLote = !Utilerias.ValidaColumna(dr, "NumeroLote") ? "" : dr["NumeroLote"].ToString();
            NumeroPedimento = !Utilerias.ValidaColumna(dr, "NumeroPedimento") ? "" : dr["NumeroPedimento"].ToString();
            // A rejected date column yields 1 January 1900, so all three dates share that value as
            // their "no date" marker.
            FechaHoraPedimento = !Utilerias.ValidaColumna(dr, "FechaHoraPedimento") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraPedimento"]);
            FechaHoraFabricacion = !Utilerias.ValidaColumna(dr, "FechaHoraFabricacion") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraFabricacion"]);
            FechaHoraCaducidad = !Utilerias.ValidaColumna(dr, "FechaHoraCaducidad") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCaducidad"]);
            // Numeric columns fall back to 0, so a rejected aduana number and an aduana number of
            // 0 cannot be told apart.
            NumeroAduana = !Utilerias.ValidaColumna(dr, "NumeroAduana") ? 0 : Convert.ToInt32(dr["NumeroAduana"]);
            Aduana = !Utilerias.ValidaColumna(dr, "Aduana") ? "" : dr["Aduana"].ToString();
            ClaveSAT = !Utilerias.ValidaColumna(dr, "ClaveSAT") ? "" : dr["ClaveSAT"].ToString();
            // Convert.ToDecimal accepts any numeric column type; for example, a stored double 12.5
            // becomes 12.5m.
            Existencia = !Utilerias.ValidaColumna(dr, "Existencia") ? 0 : Convert.ToDecimal(dr["Existencia"]);
            Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            // IdentificadorCapa and IdentificadorSerie also fall back to 0 when their columns are
            // rejected.
            IdentificadorCapa = !Utilerias.ValidaColumna(dr, "IdentificadorCapa") ? 0 : Convert.ToInt32(dr["IdentificadorCapa"]);
            IdentificadorSerie = !Utilerias.ValidaColumna(dr, "IdentificadorSerie") ? 0 : Convert.ToInt32(dr["IdentificadorSerie"]);
        }
    }
}

/*
 * Maps one layer of a movement from a DataRow into an exportable record tied to that movement by
 * IdMovimiento: its serial, lot and customs entry numbers and their dates. Rejected text columns
 * become "", numeric ones 0, and date columns 1 January 1900. This way the DateTime properties
 * always hold a value even when the row has no usable date. The parameterless constructor marks
 * the instance as not exportable.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EMovimientoCapa : IExportable
    {
        public bool Exportable { get; set; }

        [Description("IdMovimiento_CONTPAQi")]
        public int IdMovimiento { get; set; }
        [Description("Cantidad")]
        public decimal Cantidad { get; set; }
        [Description("Número_Serie")]
        public string NumeroSerie { get; set; }
        [Description("Número_Lote")]
        public string NumeroLote { get; set; }
        [Description("Número_Pedimento")]
        public string NumeroPedimento { get; set; }
        /// <summary>
        /// When the column is rejected, each FechaHora property holds 1 January 1900 at midnight,
        /// not DateTime.MinValue. Code that needs to detect a missing date has to compare against
        /// that value.
        /// </summary>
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
        [Description("Identificador_Capa")]
        public int IdentificadorCapa { get; set; }
        [Description("Identificador_Serie")]
        public int IdentificadorSerie { get; set; }

        public EMovimientoCapa()
        {
            this.Exportable = false;
        }

        /// <summary>
        /// Every numeric and date conversion happens in this constructor, so one bad cell stops
        /// construction of the whole object.
        /// </summary>
        public EMovimientoCapa(DataRow dr)
        {
            this.Exportable = true;

            this.IdMovimiento = !Utilerias.ValidaColumna(dr, "IdMovimiento") ? 0 : Convert.ToInt32(dr["IdMovimiento"]);
            this.Cantidad = !Utilerias.ValidaColumna(dr, "Cantidad") ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            this.NumeroSerie = !Utilerias.ValidaColumna(dr, "NumeroSerie") ? "" : dr["NumeroSerie"].ToString();
            this.NumeroLote = !Utilerias.ValidaColumna(dr, "NumeroLote") ? "" : dr["NumeroLote"].ToString();
            this.NumeroPedimento = !Utilerias.ValidaColumna(dr, "NumeroPedimento") ? "" : dr["NumeroPedimento"].ToString();
            // Convert.ToDateTime runs only on accepted columns. It parses strings with the current
            // culture and throws on text it cannot read.
            this.FechaHoraPedimento = !Utilerias.ValidaColumna(dr, "FechaHoraPedimento") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraPedimento"]);
            this.FechaHoraFabricacion = !Utilerias.ValidaColumna(dr, "FechaHoraFabricacion") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraFabricacion"]);
            this.FechaHoraCaducidad = !Utilerias.ValidaColumna(dr, "FechaHoraCaducidad") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCaducidad"]);
            this.NumeroAduana = !Utilerias.ValidaColumna(dr, "NumeroAduana") ? 0 : Convert.ToInt32(dr["NumeroAduana"]);
            this.Aduana = !Utilerias.ValidaColumna(dr, "Aduana") ? "" : dr["Aduana"].ToString();
            this.ClaveSAT = !Utilerias.ValidaColumna(dr, "ClaveSAT") ? "" : dr["ClaveSAT"].ToString();
            // IdentificadorCapa and IdentificadorSerie default to 0 when rejected, so a zero does
            // not tell a missing column apart from a stored zero.
            this.IdentificadorCapa = !Utilerias.ValidaColumna(dr, "IdentificadorCapa") ? 0 : Convert.ToInt32(dr["IdentificadorCapa"]);
            this.IdentificadorSerie = !Utilerias.ValidaColumna(dr, "IdentificadorSerie") ? 0 : Convert.ToInt32(dr["IdentificadorSerie"]);

        }

    }
}

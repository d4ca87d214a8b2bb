/*
 * Holds one bank card terminal configuration for a cash register: its terminal type, credentials,
 * commission rules and audit fields. An instance is either built empty or filled from a DataRow,
 * where each column is read only when Utilerias.ValidaColumna accepts it and otherwise gets a
 * fixed default. The nested ETipoTerminal is read from the same row with the suffix "Tipo". Its
 * NumeroDecimales sets the rounding in CalcularImporteComision, which uses either a fixed
 * commission amount or a percentage of the amount paid.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EConfiguracionTerminal
    {
        public int IdConfiguracionTerminal { get; set; }
        public int IdCaja { get; set; }
        public ETipoTerminal Tipo { get; set; }
        public string Nombre { get; set; }
        public string Usuario { get; set; }
        public string Contrasena { get; set; }
        public string ApiKey { get; set; }
        public string Secret { get; set; }
        public bool CobraComision { get; set; }
        public decimal? ImporteComision { get; set; }
        public decimal? PorcentajeComision { get; set; }
        public bool AgregarComisionComoProducto { get; set; }
        public int? IdProductoComision { get; set; }
        public bool Activa { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int? IdUsuarioCambio { get; set; }
        public DateTime? FechaHoraCambio { get; set; }
        public bool ParaPrueba { get; set; }
        public string ProductoComision { get; set; }

        /// <summary>
        /// Only the five text fields are set to empty. Tipo stays null, so it must be assigned
        /// before CalcularImporteComision is called.
        /// </summary>
        public EConfiguracionTerminal()
        {
            Usuario = "";
            Contrasena = "";
            ApiKey = "";
            Secret = "";
            Nombre = "";
        }

        public EConfiguracionTerminal(DataRow dr)
        {
            IdConfiguracionTerminal = (!Utilerias.ValidaColumna(dr, "IdConfiguracionTerminal")) ? 0 : Convert.ToInt32(dr["IdConfiguracionTerminal"]);
            Tipo = new ETipoTerminal(dr, "Tipo");
            IdCaja = (!Utilerias.ValidaColumna(dr, "IdCaja")) ? 0 : Convert.ToInt32(dr["IdCaja"]);
            Nombre = (!Utilerias.ValidaColumna(dr, "Nombre")) ? "" : dr["Nombre"].ToString();
            Usuario = (!Utilerias.ValidaColumna(dr, "Usuario")) ? "" : dr["Usuario"].ToString();
            Contrasena = (!Utilerias.ValidaColumna(dr, "Contrasena")) ? "" : dr["Contrasena"].ToString();
            ApiKey = (!Utilerias.ValidaColumna(dr, "ApiKey")) ? "" : dr["ApiKey"].ToString();
            Secret = (!Utilerias.ValidaColumna(dr, "Secret")) ? "" : dr["Secret"].ToString();
            CobraComision = (!Utilerias.ValidaColumna(dr, "CobraComision")) ? false : Convert.ToBoolean(dr["CobraComision"]);
            // A missing column gives 0. A value that is DBNull, or is not a boxed decimal, becomes
            // null through the as cast. CalcularImporteComision treats both 0 and null as having
            // no fixed amount.
            ImporteComision = (!Utilerias.ValidaColumna(dr, "ImporteComision")) ? 0 : dr["ImporteComision"] as decimal?;
            PorcentajeComision = (!Utilerias.ValidaColumna(dr, "PorcentajeComision")) ? 0 : dr["PorcentajeComision"] as decimal?;
            AgregarComisionComoProducto = (!Utilerias.ValidaColumna(dr, "AgregarComisionComoProducto")) ? false : Convert.ToBoolean(dr["AgregarComisionComoProducto"]);
            IdProductoComision = (!Utilerias.ValidaColumna(dr, "IdProductoComision")) ? 0 : dr["IdProductoComision"] as int?;
            Activa = (!Utilerias.ValidaColumna(dr, "Activa")) ? false : Convert.ToBoolean(dr["Activa"]);
            // Unlike IdUsuarioCambio, a null here collapses to 0 because the property is not
            // nullable.
            IdUsuarioAlta = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta")) ? 0 : (dr["IdUsuarioAlta"] as int?) ?? 0;
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraAlta"]);
            IdUsuarioCambio = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio")) ? 0 : dr["IdUsuarioCambio"] as int?;
            FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio")) ? DateTime.MinValue : dr["FechaHoraCambio"] as DateTime?;
            ProductoComision = (!Utilerias.ValidaColumna(dr, "ProductoComision")) ? "" : dr["ProductoComision"].ToString();
            ParaPrueba = (!Utilerias.ValidaColumna(dr, "ParaPrueba")) ? false : Convert.ToBoolean(dr["ParaPrueba"]);
        }

        /// <summary>
        /// Returns 0 for an amount of zero or less. A fixed ImporteComision above 0 takes
        /// precedence; otherwise PorcentajeComision is applied, with null read as 0. Example with
        /// NumeroDecimales 2: ImporteComision null, PorcentajeComision 3.5 and ImporteAPagar 203.50
        /// give 0.035 × 203.50 = 7.1225, which rounds to 7.12. With ImporteComision 15 the result
        /// is 15. Midpoints round away from zero, so 7.125 becomes 7.13.
        /// </summary>
        public decimal CalcularImporteComision(decimal ImporteAPagar)
        {
            if(this==null || ImporteAPagar <= 0) { return 0; }
            decimal ImporteComision = 0;
            // The fixed amount goes through ToString and TryParse. A null value gives an empty
            // string, the parse fails and the percentage branch runs.
            ImporteComision = (Decimal.TryParse(this.ImporteComision.ToString(), out ImporteComision) && ImporteComision > 0) ? (ImporteComision) : (PorcentajeComision.GetValueOrDefault() / 100) * ImporteAPagar;
            return Math.Round(ImporteComision, Tipo.NumeroDecimales, MidpointRounding.AwayFromZero);
        }

    }
}

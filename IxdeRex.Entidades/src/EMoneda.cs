/*
 * Represents one currency of a company, with two boolean flags and the ids and timestamps of its
 * creation and last change. The DataRow constructor reads each column by its name plus an optional
 * suffix, so one joined row can yield several currencies. Unlike the other entities it uses
 * as-casts, so wrong-typed or null cells become defaults instead of throwing. EMonedaVenta and
 * EWMoneda both build on these fields.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EMoneda
    {
        public int IdMoneda { get; set; }
        public int IdMonedaCONTPAQi { get; set; }
        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
        public string Clave { get; set; }
        public string Descripcion { get; set; }
        public string DescripcionPlural { get; set; }
        public bool ParaCobro { get; set; }
        public bool ParaCambio { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public int IdFormaPago { get; set; } //Info extra

        public EMoneda()
        {
            Clave = "";
            Descripcion = "";
            NombreEmpresa = "";
            Descripcion = "";
            DescripcionPlural = "";
        }

        /// <summary>
        /// Constructor para inicializar las propiedades de la moneda a partir de un DataRow
        /// </summary>
        public EMoneda(DataRow dr, string PosFijo = "")
        {
            // Every column name gets PosFijo appended: with PosFijo "2" this reads IdMoneda2,
            // Clave2 and so on, and with the default "" it reads the plain names. The `as int?`
            // cast yields a value only when the cell is a boxed int. DBNull, or a number stored as
            // long, short or decimal, becomes null and then 0, with no exception.
            IdMoneda = Utilerias.ValidaColumna(dr, "IdMoneda" + PosFijo) ? (dr["IdMoneda" + PosFijo] as int?).GetValueOrDefault() : 0;
            IdMonedaCONTPAQi = Utilerias.ValidaColumna(dr, "IdMonedaCONTPAQi" + PosFijo) ? (dr["IdMonedaCONTPAQi" + PosFijo] as int?).GetValueOrDefault() : 0;
            IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa" + PosFijo) ? (dr["IdEmpresa" + PosFijo] as int?).GetValueOrDefault() : 0;
            NombreEmpresa = Utilerias.ValidaColumna(dr, "NombreEmpresa" + PosFijo) ? dr["NombreEmpresa" + PosFijo].ToString() : "";
            Clave = Utilerias.ValidaColumna(dr, "Clave" + PosFijo) ? dr["Clave" + PosFijo].ToString() : "";
            // The same as-cast applies to the flags: only a boxed bool counts, so a value of 1
            // held in an integer column reads as false.
            ParaCobro = Utilerias.ValidaColumna(dr, "ParaCobro" + PosFijo) ? (dr["ParaCobro" + PosFijo] as bool?).GetValueOrDefault() : false;
            ParaCambio = Utilerias.ValidaColumna(dr, "ParaCambio" + PosFijo) ? (dr["ParaCambio" + PosFijo] as bool?).GetValueOrDefault() : false;
            Descripcion = Utilerias.ValidaColumna(dr, "Descripcion" + PosFijo) ? dr["Descripcion" + PosFijo].ToString() : "";
            DescripcionPlural = Utilerias.ValidaColumna(dr, "DescripcionPlural" + PosFijo) ? dr["DescripcionPlural" + PosFijo].ToString() : "";
            IdUsuarioAlta = Utilerias.ValidaColumna(dr, "IdUsuarioAlta" + PosFijo) ? (dr["IdUsuarioAlta" + PosFijo] as int?).GetValueOrDefault() : 0;
            // Dates go through `as DateTime?` and `??`, so DBNull or a date held as text ends up
            // as DateTime.MinValue, the same as when the check fails.
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta" + PosFijo) ? ((dr["FechaHoraAlta" + PosFijo] as DateTime?) ?? DateTime.MinValue) : DateTime.MinValue;
            IdUsuarioCambio = Utilerias.ValidaColumna(dr, "IdUsuarioCambio" + PosFijo) ? (dr["IdUsuarioCambio" + PosFijo] as int?).GetValueOrDefault() : 0;
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio" + PosFijo) ? ((dr["FechaHoraCambio" + PosFijo] as DateTime?) ?? DateTime.MinValue) : DateTime.MinValue;
            IdFormaPago = Utilerias.ValidaColumna(dr, "IdFormaPago" + PosFijo) ? (dr["IdFormaPago" + PosFijo] as int?).GetValueOrDefault() : 0;
        }
    }
}

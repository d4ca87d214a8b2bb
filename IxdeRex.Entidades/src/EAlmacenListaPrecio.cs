/*
 * Builds a price-list record for a warehouse or company from one data row. Each column is read
 * only when the Utilerias.ValidaColumna check passes; otherwise the field gets a fixed fallback.
 * The parameterless constructor leaves everything at type defaults except Extra. Both constructors
 * set Extra to an empty string, and no column ever fills it.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EAlmacenListaPrecio
    {
        public int IdAlmacenListaPrecio { get; set; }
        public int? IdAlmacen { get; set; }
        public int? IdEmpresa { get; set; }
        public int ListaPrecio { get; set; }
        public string NombreListaPrecio { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool VisibleVerificador { get; set; }
        public string Extra { get; set; }

        public EAlmacenListaPrecio()
        {
            Extra = "";
        }

        public EAlmacenListaPrecio(DataRow dr)
        {
            // Convert.ToInt32 accepts any convertible value, so a boxed long 12 and the string
            // "12" both give 12. The other integer fields in this constructor work the same way.
            IdAlmacenListaPrecio = (Utilerias.ValidaColumna(dr, "IdAlmacenListaPrecio", false)) ? Convert.ToInt32(dr["IdAlmacenListaPrecio"]) : 0;
            // IdAlmacen and IdEmpresa are nullable, but this constructor stores 0 rather than null
            // when the check fails. Code reading them cannot tell a missing column from a real 0.
            IdAlmacen = (Utilerias.ValidaColumna(dr, "IdAlmacen", false)) ? Convert.ToInt32(dr["IdAlmacen"]) : 0;
            IdEmpresa = (Utilerias.ValidaColumna(dr, "IdEmpresa", false)) ? Convert.ToInt32(dr["IdEmpresa"]) : 0;
            ListaPrecio = (Utilerias.ValidaColumna(dr, "ListaPrecio", false)) ? Convert.ToInt32(dr["ListaPrecio"]) : 0;
            NombreListaPrecio = (Utilerias.ValidaColumna(dr, "NombreListaPrecio", false)) ? dr["NombreListaPrecio"].ToString() : "";
            IdUsuarioAlta = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false)) ? Convert.ToInt32(dr["IdUsuarioAlta"]) : 0;
            FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta", false)) ? Convert.ToDateTime(dr["FechaHoraAlta"]) : new DateTime(1900, 1, 1);
            IdUsuarioCambio = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false)) ? Convert.ToInt32(dr["IdUsuarioCambio"]) : 0;
            FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio", false)) ? Convert.ToDateTime(dr["FechaHoraCambio"]) : new DateTime(1900, 1, 1);
            // The && short-circuits, so the row is only indexed when the check passes; otherwise
            // the flag is false.
            VisibleVerificador = Utilerias.ValidaColumna(dr, "VisibleVerificador", false) && Convert.ToBoolean(dr["VisibleVerificador"]);
            Extra = "";
        }
    }
}

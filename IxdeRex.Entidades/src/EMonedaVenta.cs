/*
 * Carries the same currency fields as EMoneda, without the creation and change audit data, plus an
 * attached ETipoCambio. It is built from a DataRow using the same suffix and as-cast reading as
 * EMoneda, or converted from an EMoneda through the explicit operator. The DataRow path leaves
 * TipoCambio null, while the parameterless constructor and the operator give it a fresh
 * ETipoCambio.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EMonedaVenta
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

        public int IdFormaPago { get; set; }

        public ETipoCambio TipoCambio { get; set; }

        /// <summary>
        /// NombreEmpresa and DescripcionPlural stay null here, unlike EMoneda's parameterless
        /// constructor, which sets both to "".
        /// </summary>
        public EMonedaVenta()
        {
            Clave = "";
            Descripcion = "";
            TipoCambio = new ETipoCambio();
        }

        /// <summary>
        /// Column names take PosFijo as in EMoneda, and non-int, non-bool or DBNull cells silently
        /// become 0 or false. TipoCambio is not assigned and stays null, so reading a member of it
        /// on such an object throws NullReferenceException until it is set.
        /// </summary>
        public EMonedaVenta(DataRow dr, string PosFijo = "")
        {
            IdMoneda = Utilerias.ValidaColumna(dr, "IdMoneda" + PosFijo) ? (dr["IdMoneda" + PosFijo] as int?).GetValueOrDefault() : 0;
            IdMonedaCONTPAQi = Utilerias.ValidaColumna(dr, "IdMonedaCONTPAQi" + PosFijo) ? (dr["IdMonedaCONTPAQi" + PosFijo] as int?).GetValueOrDefault() : 0;
            IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa" + PosFijo) ? (dr["IdEmpresa" + PosFijo] as int?).GetValueOrDefault() : 0;
            NombreEmpresa = Utilerias.ValidaColumna(dr, "NombreEmpresa" + PosFijo) ? dr["NombreEmpresa" + PosFijo].ToString() : "";
            Clave = Utilerias.ValidaColumna(dr, "Clave" + PosFijo) ? dr["Clave" + PosFijo].ToString() : "";
            ParaCobro = Utilerias.ValidaColumna(dr, "ParaCobro" + PosFijo) ? (dr["ParaCobro" + PosFijo] as bool?).GetValueOrDefault() : false;
            ParaCambio = Utilerias.ValidaColumna(dr, "ParaCambio" + PosFijo) ? (dr["ParaCambio" + PosFijo] as bool?).GetValueOrDefault() : false;
            Descripcion = Utilerias.ValidaColumna(dr, "Descripcion" + PosFijo) ? dr["Descripcion" + PosFijo].ToString() : "";
            DescripcionPlural = Utilerias.ValidaColumna(dr, "DescripcionPlural" + PosFijo) ? dr["DescripcionPlural" + PosFijo].ToString() : "";
            IdFormaPago = Utilerias.ValidaColumna(dr, "IdFormaPago" + PosFijo) ? (dr["IdFormaPago" + PosFijo] as int?).GetValueOrDefault() : 0;
        }

        /// <summary>
        /// Requires an explicit cast, (EMonedaVenta)moneda, and a null argument throws
        /// NullReferenceException at the first property read. IdUsuarioAlta, FechaHoraAlta,
        /// IdUsuarioCambio and FechaHoraCambio have no counterpart here and are dropped. The
        /// exchange rate starts as a new, empty ETipoCambio rather than being looked up.
        /// </summary>
        public static explicit operator EMonedaVenta(EMoneda Moneda)
        {
            return new EMonedaVenta()
            {
                Clave = Moneda.Clave,
                Descripcion = Moneda.Descripcion,
                DescripcionPlural = Moneda.DescripcionPlural,
                IdEmpresa = Moneda.IdEmpresa,
                IdMoneda = Moneda.IdMoneda,
                IdMonedaCONTPAQi = Moneda.IdMonedaCONTPAQi,
                NombreEmpresa = Moneda.NombreEmpresa,
                ParaCambio = Moneda.ParaCambio,
                ParaCobro = Moneda.ParaCobro,
                IdFormaPago = Moneda.IdFormaPago,
                TipoCambio = new ETipoCambio()
            };
        }
    }
}

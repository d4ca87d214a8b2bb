/*
 * One payment-method row of a cash cut, holding the amount taken, change given, exchange rate, and
 * the seller and user involved. The DataRow constructor maps each column with the
 * Utilerias.ValidaColumna guard and falls back to 0 or "".
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Entidad para el detalle del corte de caja.
    /// </summary>
    [Serializable]
    public class EFormaPagoCorteCaja
    {
        public Int32 IdFormaPago { get; set; }
        public Int32 IdCorteCaja { get; set; }
        public Decimal Importe { get; set; }
        public String FormaPago { get; set; }
        public String ClaveSATFormaPago { get; set; }
        public Decimal Cambio { get; set; }
        public Decimal ValorTipoCambio { get; set; }
        public Int32 IdVendedor { get; set; }
        public String NombreUsuario { get; set; }
        /// <summary>
        /// The row constructor never reads ClaveMonedaBase, so it is null on row-built instances
        /// and "" only on default-built ones.
        /// </summary>
        public String ClaveMonedaBase { get; set; }

        /// <summary>
        /// Sets all four text fields to ""; amounts and ids stay 0.
        /// </summary>
        public EFormaPagoCorteCaja()
        {
            ClaveSATFormaPago = "";
            FormaPago = "";
            NombreUsuario = "";
            ClaveMonedaBase = "";
        }

        public EFormaPagoCorteCaja(DataRow dr)
        {
            IdFormaPago = !Utilerias.ValidaColumna(dr, "IdFormaPago", false) ? 0 : Convert.ToInt32(dr["IdFormaPago"]);
            IdCorteCaja = !Utilerias.ValidaColumna(dr, "IdCorteCaja", false) ? 0 : Convert.ToInt32(dr["IdCorteCaja"]);
            // Importe and Cambio are read independently; nothing here nets one against the other.
            Importe = !Utilerias.ValidaColumna(dr, "Importe", false) ? 0 : Convert.ToDecimal(dr["Importe"]);
            FormaPago = !Utilerias.ValidaColumna(dr, "FormaPago", false) ? "" : dr["FormaPago"].ToString();
            ClaveSATFormaPago = !Utilerias.ValidaColumna(dr, "ClaveSATFormaPago", false) ? "" : dr["ClaveSATFormaPago"].ToString();
            Cambio = !Utilerias.ValidaColumna(dr, "Cambio", false) ? 0 : Convert.ToDecimal(dr["Cambio"]);
            ValorTipoCambio = !Utilerias.ValidaColumna(dr, "ValorTipoCambio", false) ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"]);
            IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor", false) ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            NombreUsuario = !Utilerias.ValidaColumna(dr, "NombreUsuario", false) ? "" : dr["NombreUsuario"].ToString();
        }
    }
}

/*
 * Holds one payment line for a printed ticket: method, currency and exchange rate, amount, amount
 * without change, change and time. Values come either from setters or from a DataRow whose columns
 * fall back to empty text, 0 or a 1900 date when Utilerias.ValidaColumna rejects them.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EPagoImprimir
    {

        #region Atributos

        #region Públicos

        public String FormaPago { get; set; }
        public Decimal TipoCambio { get; set; }
        public String ClaveMoneda { get; set; }
        public Decimal Importe { get; set; }

        /// <summary>
        /// Read from its own ImporteSinCambio column rather than computed from Importe and Cambio,
        /// so the three values agree only as far as the row does.
        /// </summary>
        public Decimal ImporteSinCambio { get; set; }

        public Decimal Cambio { get; set; }
        public DateTime FechaHora { get; set; }

        #endregion

        #endregion

        #region Constructores

        public EPagoImprimir()
        {
            FormaPago = "";
            ClaveMoneda = "";
        }

        public EPagoImprimir(DataRow dr)
        {
            FormaPago = !Utilerias.ValidaColumna(dr, "FormaPago") ? "" : dr["FormaPago"].ToString();
            TipoCambio = !Utilerias.ValidaColumna(dr, "TipoCambio") ? 0 : Convert.ToDecimal(dr["TipoCambio"]);
            ClaveMoneda = !Utilerias.ValidaColumna(dr, "ClaveMoneda") ? "" : dr["ClaveMoneda"].ToString();
            Importe = !Utilerias.ValidaColumna(dr, "Importe") ? 0 : Convert.ToDecimal(dr["Importe"]);
            ImporteSinCambio = !Utilerias.ValidaColumna(dr, "ImporteSinCambio") ? 0 : Convert.ToDecimal(dr["ImporteSinCambio"]);
            Cambio = !Utilerias.ValidaColumna(dr, "Cambio") ? 0 : Convert.ToDecimal(dr["Cambio"]);
            FechaHora = !Utilerias.ValidaColumna(dr, "FechaHora") ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHora"]);
        }

        #endregion
    }
}

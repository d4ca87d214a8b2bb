/*
 * Carries the values needed to add a payment to an order: payment method, amount, reference,
 * customer, change, master payment, currency and exchange rate, cash register, warehouse, folio
 * and series, and rounding difference.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EPagoAgregar
    {

        #region Atributos

        #region Publicos

        public int IdPedido { get; set; }
        public int IdFormaPago { get; set; }
        public Decimal Importe { get; set; }
        public Boolean UsaReferencia { get; set; }
        public String ReferenciaPago { get; set; }
        public int IdCliente { get; set; }
        public DateTime FechaHora { get; set; }
        public Decimal Cambio { get; set; }
        public int IdPagoMaestro { get; set; }
        public Decimal TipoCambio { get; set; }
        public String ClaveMoneda { get; set; }
        public String Descripcion { get; set; }
        public int IdCaja { get; set; }
        public int IdAlmacen { get; set; }
        public int FolioPago { get; set; }
        public string SeriePago { get; set; }
        public Decimal DiferenciaRedondeoTipoCambio { get; set; }

        #endregion

        #endregion

        #region Constructores

        /// <summary>
        /// Starts every string property as empty text; numbers, flags and FechaHora keep their
        /// defaults of 0, false and DateTime.MinValue.
        /// </summary>
        public EPagoAgregar()
        {
            ReferenciaPago = "";
            ClaveMoneda = "";
            Descripcion = "";
            SeriePago = "";
        }

        #endregion
    }
}

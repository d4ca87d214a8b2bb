/*
 * Carries the data for adding an order: client, arrival and departure photos and coordinates,
 * timestamps, series and folio, cash register, payment mode, notes and currency. The constructor
 * sets the currency to "MXN" with exchange rate 1 and gives the text fields "". The Integrado and
 * IntegradoAbierto classes derive from it and inherit these defaults.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EPedidoExtraAgregar
    {
        #region Propiedades

        public int IdCliente { get; set; }
        public string FotoA { get; set; }
        public string FotoD { get; set; }
        public Single LatA { get; set; }
        public Single LonA { get; set; }
        public Single LatD { get; set; }
        public Single LonD { get; set; }
        public DateTime FechaHora { get; set; }
        public DateTime FechaHoraTermino { get; set; }
        public string Serie { get; set; }
        public int Folio { get; set; }
        public int IdCaja { get; set; }
        public bool CorteCaja { get; set; }
        public string Referencia { get; set; }
        public string ModalidadPago { get; set; }
        public string Observaciones { get; set; }
        public string ClaveMoneda { get; set; }
        public string ClaveMonedaBase { get; set; }
        public decimal ValorTipoCambio { get; set; }

        #endregion

        #region Constructores

        public EPedidoExtraAgregar()
        {
            ClaveMoneda = "MXN";
            ClaveMonedaBase = "MXN";
            ValorTipoCambio = 1;
            FotoA = "";
            FotoD = "";
            Serie = "";
            Referencia = "";
            Observaciones = "";
        }

        #endregion
    }
}

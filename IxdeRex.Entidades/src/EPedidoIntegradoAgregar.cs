/*
 * Adds an amount, Importe, to EPedidoExtraAgregar. The constructor repeats the base defaults,
 * "MXN", exchange rate 1 and "" strings, which the base constructor has already set.
 */
namespace IxdeRex.Entidades
{
    public class EPedidoIntegradoAgregar : EPedidoExtraAgregar
    {
        #region Propiedades

        public decimal Importe { get; set; }

        #endregion

        #region Constructores

        public EPedidoIntegradoAgregar()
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

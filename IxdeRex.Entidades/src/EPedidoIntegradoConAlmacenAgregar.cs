/*
 * Adds an amount, a warehouse identifier and an EsPedido flag to EPedidoExtraAgregar. The
 * constructor repeats the base defaults already set by the base constructor. EsPedido starts false
 * and IdAlmacen and Importe start at 0 until the caller sets them.
 */
namespace IxdeRex.Entidades
{
    public class EPedidoIntegradoConAlmacenAgregar : EPedidoExtraAgregar
    {
        #region Propiedades

        public decimal Importe { get; set; }
        public int IdAlmacen { get; set; }
        public bool EsPedido { get; set; }

        #endregion

        #region Constructores

        public EPedidoIntegradoConAlmacenAgregar()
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

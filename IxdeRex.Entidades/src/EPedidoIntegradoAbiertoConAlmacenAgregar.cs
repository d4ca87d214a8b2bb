/*
 * Adds a warehouse and a status identifier to EPedidoExtraAgregar. The base constructor has
 * already run when this constructor starts, so its currency and empty-string assignments only
 * repeat the base defaults.
 */
namespace IxdeRex.Entidades
{
    public class EPedidoIntegradoAbiertoConAlmacenAgregar : EPedidoExtraAgregar
    {
        #region Propiedades

        public int IdAlmacen { get; set; }
        public int IdEstatusPedido { get; set; }

        #endregion

        #region Constructores

        public EPedidoIntegradoAbiertoConAlmacenAgregar()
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

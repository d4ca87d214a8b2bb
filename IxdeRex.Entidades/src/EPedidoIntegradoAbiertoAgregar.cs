/*
 * Adds a status identifier to EPedidoExtraAgregar. The base constructor runs first, so the
 * currency defaults are set and the string assignments here repeat its values.
 */
namespace IxdeRex.Entidades
{
    public class EPedidoIntegradoAbiertoAgregar : EPedidoExtraAgregar
    {
        #region Propiedades

        public int IdEstatusPedido { get; set; }

        #endregion

        #region Constructores

        public EPedidoIntegradoAbiertoAgregar()
        {
            FotoA = "";
            FotoD = "";
            Serie = "";
            Referencia = "";
            Observaciones = "";
        }

        #endregion
    }
}

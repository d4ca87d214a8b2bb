using IxdeRex.Entidades;

using IdeaTransferContPAQi;

namespace IxdeRex.LogicaNegocios
{
    public static class Init
    {
        /// <summary>
        /// Inicializa la conexión a SQL de contabilidades disponibles
        /// </summary>
        /// <param name="cadenaConexion"></param>
        public static void InicializaConexionesIdeaTransfer(string cadenaConexion)
        {
            // The connection string is passed through unchanged to the shared Core.Sql setup.
            IdeaTransferContPAQi.Core.Sql.InicializaConexiones(cadenaConexion);
        }
    }
}

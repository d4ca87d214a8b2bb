using IxdeRex.Entidades;

using IdeaTransferContPAQi;
using IdeaTransferContPAQi.Core;
using IdeaTransferContPAQi.Clases;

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
            Core.Sql.InicializaConexiones(cadenaConexion);
        }
    }
}

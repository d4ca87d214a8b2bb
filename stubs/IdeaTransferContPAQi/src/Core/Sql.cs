// Part of the replacement of the IdeaTransferContPAQi connector client (see LicenciaIdeaTransfer.cs):
// the SQL Server connection to the CONTPAQi company databases.
using System.Data.SqlClient;

namespace IdeaTransferContPAQi.Core
{
    public static partial class Sql
    {
        private static string cadConexion = "";

        /// <summary>
        /// Sets the connection string of the SQL Server that holds the CONTPAQi company databases.
        /// </summary>
        public static void InicializaConexiones(string cadenaConexion)
        {
            cadConexion = cadenaConexion;
        }

        /// <summary>
        /// A connection (not yet open) to the company database named by the licence.
        /// </summary>
        internal static SqlConnection ObtenerConexion(LicenciaIdeaTransfer licencia)
        {
            SqlConnectionStringBuilder cadena = new SqlConnectionStringBuilder(cadConexion) { InitialCatalog = licencia.BaseDatos };
            return new SqlConnection(cadena.ConnectionString);
        }
    }
}

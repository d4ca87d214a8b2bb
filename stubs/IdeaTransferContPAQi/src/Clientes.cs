// Part of the replacement of the IdeaTransferContPAQi connector client (see LicenciaIdeaTransfer.cs):
// customers of the CONTPAQi company.
using System;
using System.Data;
using System.Data.SqlClient;

namespace IdeaTransferContPAQi
{
    public static partial class Clientes
    {
        /// <summary>
        /// Credit data of a CONTPAQi customer: its code first, its credit settings, the balance of its
        /// documents (charges less credits still pending, cancelled ones left out) and how many charges
        /// are past due. No row when the customer does not exist. A failure gives a table named "Error"
        /// whose only column "Error" holds the message.
        /// </summary>
        /// <param name="idDocumento">Passed as 0 by the callers; not used.</param>
        public static DataTable ValidaCreditoCliente(LicenciaIdeaTransfer licencia, int idCliente, int idDocumento = 0)
        {
            DataTable dtCredito = new DataTable();
            try
            {
                using (SqlConnection conexion = Core.Sql.ObtenerConexion(licencia))
                using (SqlCommand comando = new SqlCommand(
                    "SELECT C.CCODIGOCLIENTE, C.CBANVENTACREDITO, C.CLIMDOCTOS, C.CLIMITECREDITOCLIENTE,\n" +
                    "       C.CBANEXCEDERCREDITO, C.CDIASCREDITOCLIENTE,\n" +
                    "       ISNULL(SUM(CASE D.CNATURALEZA WHEN 0 THEN D.CPENDIENTE WHEN 1 THEN -D.CPENDIENTE ELSE 0 END), 0) AS Saldo,\n" +
                    "       COUNT(CASE WHEN D.CNATURALEZA = 0 AND D.CPENDIENTE > 0 AND D.CFECHAVENCIMIENTO < @Hoy THEN 1 END) AS Vencidos\n" +
                    "FROM admClientes C\n" +
                    "LEFT JOIN admDocumentos D ON D.CIDCLIENTEPROVEEDOR = C.CIDCLIENTEPROVEEDOR AND D.CCANCELADO = 0\n" +
                    "WHERE C.CIDCLIENTEPROVEEDOR = @IdCliente\n" +
                    "GROUP BY C.CCODIGOCLIENTE, C.CBANVENTACREDITO, C.CLIMDOCTOS, C.CLIMITECREDITOCLIENTE,\n" +
                    "         C.CBANEXCEDERCREDITO, C.CDIASCREDITOCLIENTE", conexion))
                {
                    comando.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                    comando.Parameters.Add("@Hoy", SqlDbType.DateTime).Value = DateTime.Today;
                    new SqlDataAdapter(comando).Fill(dtCredito);
                }
            }
            catch (Exception ex)
            {
                dtCredito = new DataTable("Error");
                dtCredito.Columns.Add("Error");
                dtCredito.Rows.Add(ex.Message);
            }
            return dtCredito;
        }
    }
}

/*
 * Loads rows into a license's tables and clears a license's data, both over connections built from
 * Sql.obtenerCadConexion. InsertarDatos bulk-copies a DataTable into a named table, optionally
 * keeping the identity values it carries. LimpiarLicencia runs a clearing procedure inside a
 * transaction and commits only when the procedure reports success. Both methods open their
 * connection before the try, so a failure to connect reaches the caller instead of being logged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace IxdeRex
{
    public static class Respaldos
    {
        /// <summary>
        /// With AutoIncremento false, KeepIdentity makes the server store the identity values
        /// present in dtDatos. With true, the server assigns new identity values. Columns are
        /// mapped by name, so their order may differ from the table's, but every DataTable column
        /// name must exist in NombreTabla.
        /// </summary>
        public static bool InsertarDatos(int idLicencia, int idUsuario, string NombreTabla, DataTable dtDatos, bool AutoIncremento)
        {
            SqlConnection conn;

            conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            conn.Open();

            bool resultado = false;
            try
            {
                if (!AutoIncremento)
                {
                    using (SqlBulkCopy SBC = new SqlBulkCopy(conn, SqlBulkCopyOptions.KeepIdentity, null))
                    {
                        SBC.DestinationTableName = NombreTabla;
                        foreach (DataColumn c in dtDatos.Columns)
                            SBC.ColumnMappings.Add(c.ColumnName, c.ColumnName);

                        SBC.WriteToServer(dtDatos);
                    }
                }
                else
                {
                    using (SqlBulkCopy SBC = new SqlBulkCopy(conn))
                    {
                        SBC.DestinationTableName = NombreTabla;
                        foreach (DataColumn c in dtDatos.Columns)
                            SBC.ColumnMappings.Add(c.ColumnName, c.ColumnName);

                        SBC.WriteToServer(dtDatos);
                    }
                }

                resultado = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario,ex.Message, ex.ToString(), "Respaldos.InsertarDatos");
            }
            finally { conn?.Close(); };
            return resultado;
        }

        public static bool LimpiarLicencia(int idLicencia, int idUsuario)
        {
            SqlCommand command = new SqlCommand();
            SqlTransaction transaction;
            SqlConnection conn;

            conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            conn.Open();

            transaction = conn.BeginTransaction("Limpiarlicencia");
            command.Transaction = transaction;
            command.Connection = conn;
            // Allows the procedure up to 1200 seconds, which is twenty minutes, before the client
            // gives up.
            command.CommandTimeout = 1200;
            bool resultado = false;
            try
            {
                command.Parameters.Clear();
                command.CommandText = "Limpiarlicencia";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                // Convert.ToBoolean turns a null scalar into false and any nonzero number into
                // true. A false result is thrown as an exception, so the catch rolls back
                // everything the procedure did and the method returns false.
                resultado = Convert.ToBoolean(command.ExecuteScalar());

                if (resultado) 
                {
                    transaction.Commit();
                }
                else
                    throw new Exception("Error al eliminar registros de la BD Principal.");


            }
            catch (Exception ex)
            {
                transaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Respaldos.LimpiarLicencia");
            }
            finally
            {
                conn?.Close();
                command?.Dispose();
            }
            return resultado;
        }
    }
}

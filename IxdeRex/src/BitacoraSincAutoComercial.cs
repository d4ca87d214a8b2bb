/*
 * Logs one automatic-sync entry by running AgregarBitacoraSincAutoComercial with the licence id
 * and text. It opens a connection only for this call. It returns true once the command has
 * executed. On an exception it closes the connection, logs the error under licence 0 with no user,
 * and returns false.
 */
using System;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// Writes the automatic sync log straight through SqlClient on the Sql.MelriVik connection
    /// instead of the per-licence helpers.
    /// </summary>
    public static class BitacoraSincAutoComercial
    {
        public static bool AgregarBitacoraSincAutoComercial(int IdLicencia, string Valor)
        {
            string connectionString;
            connectionString = Sql.MelriVik;
            // The connection and command are created before the try, so an exception while
            // building them reaches the caller instead of producing false.
            SqlConnection cnn = new SqlConnection(connectionString);

            SqlCommand Cmd = new SqlCommand("AgregarBitacoraSincAutoComercial", cnn);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;

            Cmd.Parameters.Add("@IdLicencia", System.Data.SqlDbType.Int).Value = IdLicencia;
            Cmd.Parameters.Add("@Valor", System.Data.SqlDbType.NVarChar).Value = Valor;
            try
            {
                cnn.Open();
                Cmd.ExecuteNonQuery();
                cnn.Close();
            }
            catch (Exception excepcion)
            {
                cnn.Close();

                Sql.RegistrarError(0, null, excepcion.Message, excepcion.ToString(), "BitacoraSincAutoComercial.cs");

                return false;
            }

            cnn.Dispose();
            cnn = null;
            Cmd.Dispose();
            Cmd = null;
            return true;
        }
    }
}

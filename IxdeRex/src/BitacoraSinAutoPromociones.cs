/*
 * Writes one log entry per call through the AgregarBitacoraSincAutoPromociones stored procedure,
 * on a SqlConnection of its own built from the Sql.MelriVik connection string. The licence id is
 * only a parameter of that procedure. The method returns true after the procedure runs and false
 * after logging the exception under licence 0 with no user.
 */
using System;
using System.Data.SqlClient;
using System.Data;


namespace IxdeRex
{
    public static class BitacoraSinAutoPromociones
    {
        #region Métodos Públicos

        public static bool AgregarBitacoraSinAutoPromociones(int IdLicencia, string Valor)
        {
            string connectionString = Sql.MelriVik;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand("AgregarBitacoraSincAutoPromociones", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.Add("@IdLicencia", SqlDbType.Int).Value = IdLicencia;
            cmd.Parameters.Add("@Valor", SqlDbType.NVarChar).Value = Valor;

            try
            {
                conn.Open();
                // The procedure's result is discarded; reaching the next line is what counts as
                // success.
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ex)
            {
                // Closes the connection before logging; closing a connection that never opened
                // does nothing.
                conn.Close();
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraSinAutoPromociones.cs");
                return false;
            }

            conn.Dispose();
            conn = null;
            cmd.Dispose();
            cmd = null;
            
            return true;
        }

        #endregion
    }
}

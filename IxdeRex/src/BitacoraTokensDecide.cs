/*
 * Writes one log entry by running the stored procedure AgregarBitacoraTokensDecide with a licence
 * id and a text value, against the database behind Sql.MelriVik. That connection string is used
 * directly rather than being chosen per licence.
 */
using System.Data;
using System;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class BitacoraTokensDecide
    {

        public static bool AgregarBitacoraTokensDecide(int IdLicencia, string Valor)
        {
            string strConnection = Sql.MelriVik;
            SqlConnection sqlConn = new SqlConnection(strConnection);
            SqlCommand cmdAgregar = new SqlCommand("AgregarBitacoraTokensDecide", sqlConn);
            cmdAgregar.CommandType = CommandType.StoredProcedure;
            cmdAgregar.Parameters.Add("@IdLicencia", System.Data.SqlDbType.Int).Value = IdLicencia;
            cmdAgregar.Parameters.Add("@Valor", System.Data.SqlDbType.NVarChar).Value = Valor;
            try
            {
                sqlConn.Open();
                cmdAgregar.ExecuteNonQuery();
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                sqlConn.Close();
                // The error is logged under licence 0 and a null user rather than under
                // IdLicencia, and the caller only sees false.
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTokensDecide.cs");
                return false;
            }
            sqlConn.Dispose();
            sqlConn = null;
            cmdAgregar.Dispose();
            cmdAgregar = null;
            return true;
        }

    }
}

/*
 * Stores and reads SPC complement records linked to a client and an invoice, all scoped by the
 * license id that is passed into every database call. A single write runs the
 * AgregarComplementoSPC stored procedure, and each read runs a parameterized SELECT on the
 * vwComplementosSPC view. Every method catches its own exceptions and logs them through
 * Sql.RegistrarError. It then returns a fallback value instead of throwing, so callers must check
 * that value.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class ComplementosSPC
    {
        /// <summary>
        /// Passes twelve values to the stored procedure, with the ids as Int and all text fields as
        /// NVarChar.
        /// </summary>
        public static bool AgregarComplementoSPC(int idLicencia, int idUsuario, int IdCliente, int IdFactura, string Version, string NumPerLicoAut, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string Referencia, int IdCiudad, string CodigoPostal) 
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarComplementoSPC", new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura),
                    new Sql.Parametro("@Version", SqlDbType.NVarChar, Version),
                    new Sql.Parametro("@NumPerLicoAut", SqlDbType.NVarChar, NumPerLicoAut),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia),
                    new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad),
                    new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia),
                    new Sql.Parametro("@IdCiudad", SqlDbType.Int, IdCiudad),
                    new Sql.Parametro("@CodigoPostal", SqlDbType.NVarChar, CodigoPostal)
                    );

                // True only means that EjecutarSP did not throw. The code never checks that a row
                // was written.
                return true;
            }
            catch (Exception ex)
            {
                // Logs the error without a user argument and reports the failure through the false
                // return value.
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "ComplementosSPC.cs");
                return false;
            }
        }

        public static System.Data.DataTable ObtenerComplementoSPC(int idLicencia, int idUsuario, int IdComplementoSPC)
        {
            // Starts as an empty table, so a failed query returns an empty table instead of null.
            // A caller can't tell that apart from a query that matched nothing.
            DataTable dt = new DataTable();
            try
            {
                // The id is bound as a parameter rather than joined into the SQL text.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,"SELECT * FROM vwComplementosSPC WHERE IdComplementoSPC = @IdComplementoSPC", new Sql.Parametro("@IdComplementoSPC", SqlDbType.Int, IdComplementoSPC)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "ComplementosSPC.cs");
            }

            return dt;
        }

        public static System.Data.DataTable ObtenerComplementoSPCPorIdFactura(int idLicencia, int idUsuario, int IdFactura)
        {
            DataTable dt = new DataTable();
            try
            {
                // Nothing limits this to one row, so an invoice with several complements returns
                // them all.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwComplementosSPC WHERE IdFactura = @IdFactura", new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "ComplementosSPC.cs");
            }

            return dt;
        }

        public static System.Data.DataTable ObtenerComplementoSPCPorIdCliente(int idLicencia, int idUsuario, int IdCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                // No ORDER BY is given, so the row order is whatever the database returns.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwComplementosSPC WHERE IdCliente = @IdCliente", new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "ComplementosSPC.cs");
            }

            return dt;
        }

        public static System.Data.DataTable ObtenerUltimoComplementoSPCPorIdCliente(int idLicencia, int idUsuario, int IdCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                // TOP 1 with descending order picks the highest IdComplementoSPC. For ids 3, 7 and
                // 5, only the row with 7 comes back.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP 1 * FROM vwComplementosSPC WHERE IdCliente = @IdCliente ORDER BY IdComplementoSPC DESC", new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "ComplementosSPC.cs");
            }

            // Holds zero rows or exactly one.
            return dt;
        }

    }
}

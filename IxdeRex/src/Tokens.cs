/*
 * Stores and reads tokens in the database for a license. The three insert methods all call the
 * same AgregarToken stored procedure with the same six parameters and differ only in what they
 * return: a flag, the new IdToken, or the raw result table. ActualizarEstatusToken changes a
 * token's status, and the ObtenerToken overloads and the active-token query read from the vwTokens
 * view. Every method passes idLicencia to each Sql call and idUsuario to Sql.RegistrarError. No
 * method lets an exception escape: each catch logs it with this file's name and returns false, 0
 * or a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public static class Tokens
    {
        /// <summary>
        /// Inserts a token and reports success as a boolean. The parameter list is repeated word
        /// for word in AgregarTokenRetId and AgregarTokenRetDT, so any change to the AgregarToken
        /// procedure's parameters must be made in all three.
        /// </summary>
        public static Boolean AgregarToken(int idLicencia, int idUsuario, String Token, int IdEstatusToken, int IdReferencia, String Operacion, DateTime FechaHoraExpiracion)
        {
            DataTable dt = new DataTable();
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro>
                {
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, Token),
                    new Sql.Parametro("@IdEstatusToken", SqlDbType.Int, IdEstatusToken),
                    new Sql.Parametro("@IdReferencia", SqlDbType.Int, IdReferencia),
                    new Sql.Parametro("@Operacion", SqlDbType.NVarChar, Operacion),
                    new Sql.Parametro("@FechaHoraExpiracion", SqlDbType.DateTime, FechaHoraExpiracion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                };
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarToken", parametros.ToArray());
                // Success means the procedure returned at least one row. A call that runs but
                // returns no rows gives false, the same answer as a logged exception.
                if (dt.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // A null result table also ends up here, because reading Rows on it throws a
                // NullReferenceException that this catch logs and turns into false.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Tokens.cs");
                return false;
            }
        }

        public static int AgregarTokenRetId(int idLicencia, int idUsuario, String Token, int IdEstatusToken, int IdReferencia, String Operacion, DateTime FechaHoraExpiracion)
        {
            DataTable dt = new DataTable();
            // Stays 0 unless a row is read, so a failed insert and an empty result look the same
            // to the caller.
            int IdToken = 0;
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro>
                {
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, Token),
                    new Sql.Parametro("@IdEstatusToken", SqlDbType.Int, IdEstatusToken),
                    new Sql.Parametro("@IdReferencia", SqlDbType.Int, IdReferencia),
                    new Sql.Parametro("@Operacion", SqlDbType.NVarChar, Operacion),
                    new Sql.Parametro("@FechaHoraExpiracion", SqlDbType.DateTime, FechaHoraExpiracion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                };
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarToken", parametros.ToArray());
                // Only the IdToken column of the first row is used. A DBNull value or a missing
                // column throws, gets logged below, and leaves IdToken at 0.
                if (dt.Rows.Count > 0)
                    IdToken = Convert.ToInt32(dt.Rows[0]["IdToken"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Tokens.cs");
            }
            return IdToken;
        }

        /// <summary>
        /// Returns the procedure's whole result table for callers that need more than the new id.
        /// </summary>
        public static DataTable AgregarTokenRetDT(int idLicencia, int idUsuario, String Token, int IdEstatusToken, int IdReferencia, String Operacion, DateTime FechaHoraExpiracion)
        {
            DataTable dt = new DataTable();
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro>
                {
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, Token),
                    new Sql.Parametro("@IdEstatusToken", SqlDbType.Int, IdEstatusToken),
                    new Sql.Parametro("@IdReferencia", SqlDbType.Int, IdReferencia),
                    new Sql.Parametro("@Operacion", SqlDbType.NVarChar, Operacion),
                    new Sql.Parametro("@FechaHoraExpiracion", SqlDbType.DateTime, FechaHoraExpiracion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                };
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarToken", parametros.ToArray());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Tokens.cs");
            }
            // If the procedure call throws, the empty table created at the start is returned, so
            // callers should check Rows.Count rather than test for null.
            return dt;
        }

        /// <summary>
        /// Unlike the insert methods, which take a numeric IdEstatusToken, this method sends the
        /// status as text.
        /// </summary>
        public static Boolean ActualizarEstatusToken(int idLicencia, int idUsuario, int IdToken, String EstatusToken)
        {
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro>
                {
                    new Sql.Parametro("@IdToken", SqlDbType.Int, IdToken),
                    new Sql.Parametro("@EstatusToken", SqlDbType.NVarChar, EstatusToken),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                };
                Sql.EjecutarSP(idLicencia, "ActualizarEstatusToken", parametros.ToArray());
                // True only means EjecutarSP did not throw. It does not confirm that a token with
                // this IdToken existed.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Tokens.cs");
                return false;
            }
        }

        public static DataTable ObtenerToken(int idLicencia, int idUsuario, String Token)
        {
            DataTable dt = new DataTable();
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro>
                {
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, Token)
                };
                // The token text is bound as a parameter rather than joined into the SQL. Every
                // view column is returned, and the query does not limit the result to a single
                // row.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTokens WHERE Token = @Token", parametros.ToArray());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Tokens.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same lookup as the overload above, narrowed to rows whose EstatusToken equals the given
        /// text.
        /// </summary>
        public static DataTable ObtenerToken(int idLicencia, int idUsuario, String Token, String EstatusToken)
        {
            DataTable dt = new DataTable();
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro>
                {
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, Token),
                    new Sql.Parametro("@EstatusToken", SqlDbType.NVarChar, EstatusToken)
                };
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTokens WHERE Token = @Token AND EstatusToken = @EstatusToken", parametros.ToArray());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Tokens.cs");
            }
            return dt;
        }

        public static DataTable ObtenerTokensActivosPorOperacionPorIdReferencia(int idLicencia, int idUsuario, String Operacion, int IdReferencia)
        {
            DataTable dt = new DataTable();
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro>
                {
                    new Sql.Parametro("@IdReferencia", SqlDbType.Int, IdReferencia),
                    new Sql.Parametro("@Operacion", SqlDbType.NVarChar, Operacion)
                };
                // The status 'ACTIVO' is written into the SQL text, while the reference id and
                // operation are bound as parameters. Tokens with any other status are left out.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTokens WHERE EstatusToken = 'ACTIVO' AND IdReferencia = @IdReferencia AND Operacion = @Operacion", parametros.ToArray());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Tokens.cs");
            }
            return dt;
        }
    }
}

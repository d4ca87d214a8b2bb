/*
 * Reads and adds rows of the FormasPago table for one license, looking up ids, SAT keys and whole
 * rows by description or key through the shared Sql helpers. Each method wraps its single database
 * call in try/catch and passes the message, the full exception text and this file's name to
 * Sql.RegistrarError. It then returns a default instead of throwing: an empty DataTable, 0, "" or
 * false. Callers therefore cannot tell a failed query from a lookup that found nothing.
 */
using System;
using System.Data;
using IxdeRex.Entidades;
using static IxdeRex.Sql;

namespace IxdeRex
{
    public static class FormasPago
    {
        public static DataTable ObtenerFormasPago(int idLicencia, int idUsuario)
        {
            DataTable dtFormasPago = new DataTable();

            try
            {
                // Filters on the exact description text, leaving out the rows named TARJETA and
                // NOTA DE CREDITO; every other row is returned with all columns.
                dtFormasPago = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM FormasPago WHERE FormaPago NOT IN('TARJETA', 'NOTA DE CREDITO')");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPago.cs");
            }

            // On error this is still the empty table created above, with no columns and no rows.
            return dtFormasPago;
        }

        public static int ObtenerIdFormaPagoPorFormaPago(int idLicencia, int idUsuario, string formaPago)
        {
            int IdFormaPago = 0;
            try
            {
                object escalar = ObtenerEscalar(idLicencia, "SELECT IdFormaPago FROM FormasPago WHERE FormaPago = @FormaPago", CommandType.Text,
                new Parametro { NombreParametro = "@FormaPago", TipoSql = SqlDbType.NVarChar, Valor = formaPago }
                );
                // Convert.ToInt32 turns a null result into 0, so an unknown description gives 0
                // just like a failure; a DBNull value throws here and is caught, also leaving 0.
                IdFormaPago = Convert.ToInt32(escalar);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPago.cs");
            }
            return IdFormaPago;
        }

        public static string ObtenerClaveSATFormaPagoPorId(int idLicencia, int idUsuario, int IdFormaPago)
        {
            string claveSat = "";
            try
            {
                // The null-conditional ToString plus ?? collapse a null result to "", and DBNull
                // also prints as "", so a missing row, an empty key and an error all give "".
                claveSat = ObtenerEscalar(idLicencia, "SELECT ClaveSAT FROM FormasPago WHERE IdFormaPago = @IdFormaPago", CommandType.Text,
                new Parametro { NombreParametro = "@IdFormaPago", TipoSql = SqlDbType.Int, Valor =  IdFormaPago}
                )?.ToString() ?? "";

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPago.cs");
            }
            return claveSat;
        }

        public static bool AgregarFormaPago(int idLicencia, int idUsuario, string formaPago)
        {
            try
            {
                EjecutarSP(idLicencia, "AgregarFormaPago",
                    new Parametro { NombreParametro = "@FormaPago", TipoSql = SqlDbType.NVarChar, Valor = formaPago }
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPago.cs");
                // Only reports whether the procedure threw; the new row's id is not returned, but
                // ObtenerIdFormaPagoPorFormaPago can read it back by the same description.
                return false;
            }

            return true;
        }

        public static int ObtenerIdFormaPagoPorClaveSAT(int idLicencia, int idUsuario, string ClaveSAT)
        {
            int IdFormaPago = 0;
            try
            {
                object escalar = ObtenerEscalar(idLicencia, "SELECT IdFormaPago FROM FormasPago WHERE ClaveSAT = @ClaveSAT", CommandType.Text,
                new Parametro { NombreParametro = "@ClaveSAT", TipoSql = SqlDbType.NVarChar, Valor = ClaveSAT }
                );
                IdFormaPago = Convert.ToInt32(escalar);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPago.cs");
            }
            return IdFormaPago;
        }

        public static int ObtenerIdFormaPagoPorClaveSAT(int idLicencia, int idUsuario, string ClaveSAT, string DescripcionFormaPago)
        {
            int IdFormaPago = 0;
            try
            {
                // Both conditions must hold, so this overload matches only a row with that key and
                // that exact description; a mismatch on either gives 0.
                object escalar = ObtenerEscalar(idLicencia, "SELECT IdFormaPago FROM FormasPago WHERE ClaveSAT = @ClaveSAT AND FormaPago = @FormaPago", CommandType.Text,
                new Parametro { NombreParametro = "@ClaveSAT", TipoSql = SqlDbType.NVarChar, Valor = ClaveSAT },
                new Parametro { NombreParametro = "@FormaPago", TipoSql = SqlDbType.NVarChar, Valor = DescripcionFormaPago }
                );
                IdFormaPago = Convert.ToInt32(escalar);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPago.cs");
            }
            return IdFormaPago;
        }

        public static DataTable ObtenerFormasPagoPorDescripcionLIKE(int idLicencia, int idUsuario, string FormaPago)
        {
            DataTable dtFormaPago = new DataTable();

            try
            {
                // The explicit CI_AI collation makes the match ignore case and accents, so
                // "credito" finds "CRÉDITO". A null argument becomes "", turning the pattern into
                // '%%', which matches every row with a non-null description. The characters % and
                // _ in the argument act as wildcards.
                dtFormaPago = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM FormasPago WHERE FormaPago LIKE '%' + @FormaPago + '%' COLLATE SQL_Latin1_General_CP1_CI_AI",
                    new Parametro { NombreParametro = "@FormaPago", TipoSql = SqlDbType.NVarChar, Valor = FormaPago ?? "" }
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPago.cs");
            }

            return dtFormaPago;
        }

        public static DataTable ObtenerFormaPagoPorClaveSAT(int idLicencia, int idUsuario, string ClaveSAT)
        {
            DataTable dtFormaPago = new DataTable();

            try
            {
                // A null key is sent as "", which matches only rows whose ClaveSAT is empty, never
                // rows where it is NULL.
                dtFormaPago = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM FormasPago WHERE ClaveSAT = @ClaveSAT",
                    new Parametro { NombreParametro = "@ClaveSAT", TipoSql = SqlDbType.NVarChar, Valor = ClaveSAT ?? "" }
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPago.cs");
            }

            return dtFormaPago;
        }

    }
}

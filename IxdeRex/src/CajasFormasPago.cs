/*
 * Wraps the stored procedures and view queries that link a register (caja) to a payment method
 * (forma de pago). Each method runs one database call through Sql with the license id, and on any
 * exception logs it through Sql.RegistrarError and returns a neutral value instead of throwing.
 * The three Agregar methods call the same procedure with the same parameters and differ only in
 * how they read the result: a flag, the new id, or the raw table. Callers therefore cannot tell a
 * failed call from an empty result.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class CajasFormasPago
    {
        /// <summary>
        /// Reports success as "the procedure returned at least one row"; the row contents are not
        /// inspected.
        /// </summary>
        public static bool AgregarCajaFormaPago(int idLicencia, int idUsuario, int IdCaja, int IdFormaPago)
        {
            // Starts as an empty table so the row check below has a table to read once the call
            // returns.
            DataTable dTResultado = new DataTable();
            try
            {
                dTResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCajaFormaPago",
                    new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdCaja", System.Data.SqlDbType.Int, IdCaja),
                        new Sql.Parametro("@IdFormaPago", System.Data.SqlDbType.Int, IdFormaPago),
                        new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                    });
                if (dTResultado.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception excepcion)
            {
                // The exception is swallowed after logging, so a database failure and an empty
                // result both end up as false.
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "CajasFormasPago.cs");
                return false;
            }
        }
        /// <summary>
        /// Same call as AgregarCajaFormaPago, but reads IdCajaFormaPago from the first returned
        /// row. For example, a first row holding 15 returns 15. No rows, or any error, returns 0.
        /// </summary>
        public static int AgregarCajaFormaPagoRetId(int idLicencia, int idUsuario, int IdCaja, int IdFormaPago)
        {
            DataTable dTResultado = new DataTable();
            // Stays 0 unless the first row yields a value, so 0 is the "not added" result.
            int idCajaFormaPago = 0;
            try
            {
                dTResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCajaFormaPago",
                    new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdCaja", System.Data.SqlDbType.Int, IdCaja),
                        new Sql.Parametro("@IdFormaPago", System.Data.SqlDbType.Int, IdFormaPago),
                        new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                    });
                if (dTResultado.Rows.Count > 0)
                {
                    // A DBNull or missing IdCajaFormaPago column throws here. The catch below then
                    // logs it and the method returns 0.
                    idCajaFormaPago = Convert.ToInt32(dTResultado.Rows[0]["IdCajaFormaPago"]);
                }
            }
            catch (Exception excepcion)
            {
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "CajasFormasPago.cs");
            }
            return idCajaFormaPago;
        }
        /// <summary>
        /// Returns the procedure's whole result table so the caller can read any column. On failure
        /// it returns the empty table built below, not null.
        /// </summary>
        public static DataTable AgregarCajaFormaPagoRetDT(int idLicencia, int idUsuario, int IdCaja, int IdFormaPago)
        {
            DataTable dTResultado = new DataTable();
            try
            {
                dTResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCajaFormaPago",
                    new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdCaja", System.Data.SqlDbType.Int, IdCaja),
                        new Sql.Parametro("@IdFormaPago", System.Data.SqlDbType.Int, IdFormaPago),
                        new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                    });
            }
            catch (Exception excepcion)
            {
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "CajasFormasPago.cs");
            }
            return dTResultado;
        }
        /// <summary>
        /// Success means the procedure returned any row, the same rule the Agregar flag uses.
        /// </summary>
        public static bool BajaCajaFormaPago(int idLicencia, int idUsuario, int IdCajaFormaPago)
        {
            DataTable dTResultado = new DataTable();
            try
            {
                dTResultado = Sql.ObtenerDTDesdeSP(idLicencia, "BajaCajaFormaPago",
                    new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdCajaFormaPago", System.Data.SqlDbType.Int, IdCajaFormaPago),
                        new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                    });
                if (dTResultado.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception excepcion)
            {
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "CajasFormasPago.cs");
                return false;
            }
        }
        /// <summary>
        /// Reads one link by id from the vwCajasFormasPago view through a parameterized query. The
        /// result is an empty table when nothing matches or the query fails.
        /// </summary>
        public static DataTable ObtenerCajaFormaPago(int idLicencia, int idUsuario, int IdCajaFormaPago)
        {
            DataTable dTResultado = new DataTable();
            try
            {
                string sQuery = "SELECT * FROM vwCajasFormasPago WHERE IdCajaFormaPago = @IdCajaFormaPago";
                dTResultado = Sql.ObtenerDTDesdeQuery(idLicencia, sQuery,
                    new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdCajaFormaPago", System.Data.SqlDbType.Int, IdCajaFormaPago)
                    });
            }
            catch (Exception excepcion)
            {
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "CajasFormasPago.cs");
            }
            return dTResultado;
        }
        public static DataTable ObtenerFormasPagoPorCaja(int idLicencia, int idUsuario, int IdCaja)
        {
            DataTable dTResultado = new DataTable();
            try
            {
                // Returns only links with Baja = 0 and drops the two FormaPago names in the
                // literal list. Those two methods therefore never reach callers of this query,
                // including clCajaFormaPago.
                string sQuery = "SELECT * FROM vwCajasFormasPago WHERE IdCaja = @IdCaja AND Baja = 0 AND FormaPago NOT IN('TARJETA', 'NOTA DE CREDITO')";
                dTResultado = Sql.ObtenerDTDesdeQuery(idLicencia, sQuery,
                    new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdCaja", System.Data.SqlDbType.Int, IdCaja)
                    });
            }
            catch (Exception excepcion)
            {
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "CajasFormasPago.cs");
            }
            return dTResultado;
        }
    }
}

/*
 * Wraps the stored procedures and view queries for the detail lines of a payment reception. The
 * license id passed to Sql selects the target database. Adding and removing go through stored
 * procedures, while reads select from vwDetalleRecepcionPago. Each method starts with an empty
 * DataTable. On any exception it logs through Sql.RegistrarError and returns that table, so
 * callers get an empty table rather than an exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class DetalleRecepcionPago
    {
        /// <summary>
        /// Sends the reception id, document keys, currency, exchange rate, payment method,
        /// installment number and the three amounts to the AgregarDetalleRecepcionPago procedure,
        /// and returns whatever table that procedure selects. The amounts go as Money and the
        /// exchange rate as Decimal.
        /// </summary>
        public static DataTable AgregarDetalleRecepcionPago(int idLicencia, int idUsuario, int IdRecepcionPago, string IdDocumento, string Serie, string Folio, string ClaveMonedaDR, decimal ValorTipoCambioDR, string ClaveMetodoPago, string DescripcionMetodoPago, int NumParcialidad, decimal ImporteSaldoAnterior, decimal ImportePagado, decimal ImporteSaldoInsoluto, string RFCEmisorCtaBen, string CuentaBen, string TipoCadenaPago, string CertificadoPago, string CadenaOriginalPago, string SelloPago, int IdEstatusPago)
        {
            // Stays empty if the call throws, so callers always receive a non-null table and check
            // its row count instead of catching.
            DataTable result = new DataTable();

            try
            {
                result = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarDetalleRecepcionPago"
                    , new Sql.Parametro("@IdRecepcionPago", SqlDbType.Int, IdRecepcionPago)
                    , new Sql.Parametro("@IdDocumento", SqlDbType.NVarChar, IdDocumento)
                    , new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie)
                    , new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio)
                    , new Sql.Parametro("@ClaveMonedaDR", SqlDbType.NVarChar, ClaveMonedaDR)
                    , new Sql.Parametro("@ValorTipoCambioDR", SqlDbType.Decimal, ValorTipoCambioDR)
                    , new Sql.Parametro("@ClaveMetodoPago", SqlDbType.NVarChar, ClaveMetodoPago)
                    , new Sql.Parametro("@DescripcionMetodoPago", SqlDbType.NVarChar, DescripcionMetodoPago)
                    , new Sql.Parametro("@NumParcialidad", SqlDbType.Int, NumParcialidad)
                    , new Sql.Parametro("@ImporteSaldoAnterior", SqlDbType.Money, ImporteSaldoAnterior)
                    , new Sql.Parametro("@ImportePagado", SqlDbType.Money, ImportePagado)
                    , new Sql.Parametro("@ImporteSaldoInsoluto", SqlDbType.Money, ImporteSaldoInsoluto)
                    ,new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                // The error is logged under the license and user with this file's name and then
                // swallowed, so the empty table is returned.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleRecepcionPago.cs");
            }

            return result;
        }

        /// <summary>
        /// Calls BajaDetalleRecepcionPago with the detail id and the acting user and returns
        /// whatever that procedure selects, or an empty table on error.
        /// </summary>
        public static DataTable BajaDetalleRecepcionPago(int idLicencia, int idUsuario, int IdDetalleRecepcionPago)
        {
            DataTable result = new DataTable();

            try
            {
                result = Sql.ObtenerDTDesdeSP(idLicencia, "BajaDetalleRecepcionPago"
                    , new Sql.Parametro("@IdDetalleRecepcionPago", SqlDbType.Int, IdDetalleRecepcionPago)
                    , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleRecepcionPago.cs");
            }

            return result;
        }

        /// <summary>
        /// Fetches one detail by its id from the view with no Baja filter, so the row comes back
        /// whatever its Baja value, unlike ObtenerDetallesRecepcionPago.
        /// </summary>
        public static DataTable ObtenerDetalleRecepcionPago(int idLicencia, int idUsuario, int IdDetalleRecepcionPago)
        {
            DataTable result = new DataTable();

            try
            {
                result = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwDetalleRecepcionPago " +
                    "WHERE IdDetalleRecepcionPago = @IdDetalleRecepcionPago"
                    , new Sql.Parametro("@IdDetalleRecepcionPago", SqlDbType.Int, IdDetalleRecepcionPago));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleRecepcionPago.cs");
            }

            return result;
        }

        /// <summary>
        /// Lists the details of one reception, keeping only rows with Baja = 0; an unknown
        /// reception id gives an empty table, the same result as an error.
        /// </summary>
        public static DataTable ObtenerDetallesRecepcionPago(int idLicencia, int idUsuario, int IdRecepcionPago)
        {
            DataTable result = new DataTable();

            try
            {
                result = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwDetalleRecepcionPago " +
                    "WHERE IdRecepcionPago = @IdRecepcionPago " +
                    "AND Baja = 0"
                    , new Sql.Parametro("@IdRecepcionPago", SqlDbType.Int, IdRecepcionPago));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleRecepcionPago.cs");
            }

            return result;
        }
    }
}

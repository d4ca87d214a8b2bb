/*
 * Records, receives and removes the lines of a warehouse transfer, keeping product stock in step
 * through the AgregarMovtoProducto procedure. Each of the three writing methods opens its own
 * connection and transaction and changes the line. It also posts the stock movement and stamps
 * IdUsuarioCambio and FechaHoraCambio on the Transferencias header. It commits only if every step
 * succeeds; otherwise it rolls everything back and logs. AgregarDetalleTransferenciaRetId calls
 * the _Interno method and retries it once after a deadlock. The remaining methods read lines or
 * counts through Sql helpers and return a neutral value on error.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class DetalleTransferencia
    {
        /// <summary>
        /// Returns the new line id, or 0 if both attempts fail or a non-deadlock error occurs;
        /// failures are logged rather than thrown.
        /// </summary>
        public static int AgregarDetalleTransferenciaRetId(int idLicencia, int idUsuario, int idTransferencia, int idAlmacen
            , string estatus, int idProducto, decimal cantidad, decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase, decimal CantidadBase)
        {
            int rdoDetalleTransferencia = 0;

            try
            {
                rdoDetalleTransferencia = AgregarDetalleTransferenciaRetId_Interno(idLicencia, idUsuario, idTransferencia, idAlmacen
                    , estatus, idProducto, cantidad, FactorConversion, ClaveUnidad, ClaveUnidadBase, CantidadBase);
            }
            catch (SqlException ex) when (ex.Number == 1205)
            {
                // Error 1205 is SQL Server's deadlock-victim code; _Interno rolls back and
                // rethrows only that error, so this branch logs it as the first attempt and tries
                // again.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message + "----- Intento 1", ex.ToString(), "DetalleTransferencia.cs");
                try
                {
                    // Waits half a second before the retry so the competing transaction can
                    // finish; the retry opens a new connection, because _Interno closed the first
                    // one in its finally.
                    System.Threading.Thread.Sleep(500);
                    rdoDetalleTransferencia = AgregarDetalleTransferenciaRetId_Interno(idLicencia, idUsuario, idTransferencia, idAlmacen
                    , estatus, idProducto, cantidad, FactorConversion, ClaveUnidad, ClaveUnidadBase, CantidadBase);
                }
                catch (Exception ex2)
                {
                    // A second failure of any kind is logged as attempt 2 and not retried, leaving
                    // the result at 0.
                    Sql.RegistrarError(idLicencia, idUsuario, ex2.Message + "----- Intento 2", ex2.ToString(), "DetalleTransferencia.cs");
                }
            }
            catch (Exception ex)
            {
                // Reached by exceptions that _Interno does not catch itself, such as a failure
                // opening the connection; these are logged and 0 is returned.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
            }

            return rdoDetalleTransferencia;
        }

        /// <summary>
        /// Inserts the line, posts the inventory movement, records the unit data and stamps the
        /// transfer header, all under one transaction. A deadlock is rolled back and rethrown so
        /// the caller can retry; other errors are caught here, rolled back and logged, and 0 is
        /// returned.
        /// </summary>
        public static int AgregarDetalleTransferenciaRetId_Interno(int idLicencia, int idUsuario, int idTransferencia, int idAlmacen
            , string estatus, int idProducto, decimal cantidad, decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase, decimal CantidadBase)
        {

            SqlCommand mySqlCommand = new SqlCommand();
            SqlTransaction myTrans;

            var cad = Sql.obtenerCadConexion(idLicencia);

            SqlConnection myCon = new SqlConnection(cad);

            // Opening the connection and starting the transaction happen before the try, so
            // failures here propagate to the caller instead of being logged in this method.
            myCon.Open();
            myTrans = myCon.BeginTransaction("AgregaDetalleTransferencia");
            mySqlCommand.Transaction = myTrans;
            mySqlCommand.Connection = myCon;

            int rdoDetallesAgregarTransferencia = 0;

            try
            {
                mySqlCommand.Parameters.Clear();
                // Inserts by column position, so the VALUES list must follow the
                // DetalleTransferencia column order. SELECT SCOPE_IDENTITY() in the same batch
                // returns the identity generated by this insert, which becomes the line id used by
                // the later steps.
                mySqlCommand.CommandText = mySqlCommand.CommandText = "INSERT INTO DetalleTransferencia VALUES (@IdTransferencia, @IdProducto, " +
                    "@Cantidad, GETDATE(), @IdUsuario, 0, NULL, NULL, NULL,'',0,'') SELECT SCOPE_IDENTITY()";
                mySqlCommand.CommandType = CommandType.Text;
                mySqlCommand.Parameters.Add("@IdTransferencia", SqlDbType.Int).Value = idTransferencia;
                mySqlCommand.Parameters.Add("@IdProducto", SqlDbType.Int).Value = idProducto;
                mySqlCommand.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = cantidad;
                mySqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                rdoDetallesAgregarTransferencia = Convert.ToInt32(mySqlCommand.ExecuteScalar());

                // A non-positive id throws, and the general catch below turns that into a
                // rollback, a log entry and a 0 result.
                if (rdoDetallesAgregarTransferencia > 0)
                {
                    // Zero means no base quantity was given, so the entered quantity is used both
                    // for the stock movement and for the line's CantidadBase; for example,
                    // cantidad 12 with CantidadBase 0 posts 12.
                    if (CantidadBase == 0)
                        CantidadBase = cantidad;

                    mySqlCommand.Parameters.Clear();
                    mySqlCommand.CommandText = "AgregarMovtoProducto";
                    mySqlCommand.CommandType = CommandType.StoredProcedure;
                    mySqlCommand.Parameters.Add("@IdProducto", SqlDbType.Int).Value = idProducto;
                    mySqlCommand.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                    // Estatus "C" posts an exit ("S") with the base quantity negated, so
                    // CantidadBase 5 becomes -5; any other value, including null, posts an entry
                    // ("E") of +5.
                    if (estatus == "C")
                    {
                        mySqlCommand.Parameters.Add("@TipoMovto", SqlDbType.Char).Value = "S";
                        mySqlCommand.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = CantidadBase * -1;
                    }
                    else
                    {
                        mySqlCommand.Parameters.Add("@TipoMovto", SqlDbType.Char).Value = "E";
                        mySqlCommand.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = CantidadBase;
                    }
                    // Every stock movement in this file uses the same document type 5 and the
                    // transfer id as reference, tying the movement to the transfer.
                    mySqlCommand.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 5;
                    mySqlCommand.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idTransferencia;

                    mySqlCommand.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                    mySqlCommand.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                    mySqlCommand.Parameters.Add("@FactorConversion", SqlDbType.Decimal).Value = FactorConversion;

                    mySqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    mySqlCommand.ExecuteNonQuery();


                    mySqlCommand.Parameters.Clear();
                    // Must run after the insert because it needs the new line id; it stores the
                    // unit keys and the possibly defaulted CantidadBase on that line.
                    mySqlCommand.CommandText = "ActualizarUnidadesMedidaDetalleTransferencia";
                    mySqlCommand.CommandType = CommandType.StoredProcedure;
                    mySqlCommand.Parameters.Add("@IdDetalleTransferencia", SqlDbType.Int).Value = rdoDetallesAgregarTransferencia;
                    mySqlCommand.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                    mySqlCommand.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                    mySqlCommand.Parameters.Add("@CantidadBase", SqlDbType.Decimal).Value = CantidadBase;
                    mySqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    mySqlCommand.ExecuteNonQuery();

                    mySqlCommand.Parameters.Clear();
                    // Stamps the header with the acting user and the server time, marking when the
                    // transfer last changed.
                    mySqlCommand.CommandText = "UPDATE Transferencias SET " +
                        "IdUsuarioCambio = @IdUsuario, " +
                        "FechaHoraCambio = GETDATE() " +
                        "WHERE IdTransferencia = @IdTransferencia";
                    mySqlCommand.CommandType = CommandType.Text;
                    mySqlCommand.Parameters.Add("@IdTransferencia", SqlDbType.Int).Value = idTransferencia;
                    mySqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    mySqlCommand.ExecuteNonQuery();

                    // Commits only after all four statements succeed, so the line, the movement
                    // and the stamps appear together or not at all.
                    myTrans.Commit();
                }
                else
                    throw new Exception("Error desconocido al agregar el detalle de la transferencia");
            }
            catch (SqlException ex) when (ex.Number == 1205)
            {
                // SqlTransaction.Connection becomes null once the transaction has completed, which
                // can already be the case when the server aborts a deadlock victim; the check
                // avoids calling Rollback on it. Rethrowing lets the wrapper retry.
                if (myTrans.Connection != null)
                    myTrans.Rollback();
                throw;
            }
            catch (Exception ex)
            {
                // Rollback covers the INSERT too, so the id read before the failure is
                // discarded and 0 is returned.
                rdoDetallesAgregarTransferencia = 0;
                myTrans.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
            }
            finally
            {
                // Runs on every path, including the rethrown deadlock, so each attempt releases
                // its own connection.
                myCon.Close();
                mySqlCommand.Dispose();
                mySqlCommand = null;
            }
            return rdoDetallesAgregarTransferencia;
        }

        /// <summary>
        /// Returns every line of the transfer from vwDetalleTransferencia, received or not, or an
        /// empty table on error.
        /// </summary>
        public static DataTable ObtenerDetalleTransferencia(int idLicencia, int idUsuario, int idTransferencia)
        {
            DataTable result = new DataTable();

            try
            {
                result = Sql.ObtenerDTDesdeQuery(idLicencia
                    , "SELECT * FROM vwDetalleTransferencia WHERE IdTransferencia = @IdTransferencia"
                    , new Sql.Parametro("@IdTransferencia", SqlDbType.Int, idTransferencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
            }

            return result;
        }

        /// <summary>
        /// Returns the view row for a single line id, or an empty table if none exists or the query
        /// fails.
        /// </summary>
        public static DataTable ObtenerDetalleTransferenciaPorIdDetalle(int idLicencia, int idUsuario, int idDetalleTransferencia)
        {
            DataTable result = new DataTable();

            try
            {
                result = Sql.ObtenerDTDesdeQuery(idLicencia
                    , "SELECT * FROM vwDetalleTransferencia WHERE IdDetalleTransferencia = @IdDetalleTransferencia"
                    , new Sql.Parametro("@IdDetalleTransferencia", SqlDbType.Int, idDetalleTransferencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
            }

            return result;
        }

        /// <summary>
        /// Receives one line in a single transaction: it posts an entry movement, runs the
        /// RecibirDetalleTransferencia procedure for the line, then stamps the header. It returns
        /// true on commit and false after rollback and logging; unlike adding, a deadlock here is
        /// not retried.
        /// </summary>
        public static bool RecibirDetalleTransferencia(int idLicencia, int idUsuario, int idTransferencia, int idAlmacen, int idProducto, decimal cantidad, int idDetalleTransferencia, decimal FactorConversion, string ClaveUnidad
            , string ClaveUnidadBase)
        {

            SqlCommand mySqlCommand = new SqlCommand();
            SqlTransaction myTrans;

            var cad = Sql.obtenerCadConexion(idLicencia);

            SqlConnection myCon = new SqlConnection(cad);
            myCon.Open();
            myTrans = myCon.BeginTransaction("RecibirDetalleTransferencia");
            mySqlCommand.Transaction = myTrans;
            mySqlCommand.Connection = myCon;

            bool result;

            try
            {
                mySqlCommand.CommandText = "AgregarMovtoProducto";
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                mySqlCommand.Parameters.Add("@IdProducto", SqlDbType.Int).Value = idProducto;
                mySqlCommand.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                mySqlCommand.Parameters.Add("@TipoMovto", SqlDbType.Char).Value = "E";
                // The quantity is divided by the conversion factor before posting, so cantidad 24
                // with factor 12 posts 2. A factor of 0 throws, which rolls back and returns
                // false.
                mySqlCommand.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = cantidad / FactorConversion;
                mySqlCommand.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 5;
                mySqlCommand.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idTransferencia;

                mySqlCommand.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                mySqlCommand.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                mySqlCommand.Parameters.Add("@FactorConversion", SqlDbType.Decimal).Value = FactorConversion;

                mySqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                mySqlCommand.ExecuteNonQuery();

                // Parameters are cleared between steps because the same command object is reused
                // for each statement.
                mySqlCommand.Parameters.Clear();
                mySqlCommand.CommandText = "RecibirDetalleTransferencia";
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                mySqlCommand.Parameters.Add("@IdTransferencia", SqlDbType.Int).Value = idTransferencia;
                mySqlCommand.Parameters.Add("@IdDetalleTransferencia", SqlDbType.Int).Value = idDetalleTransferencia;
                mySqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                mySqlCommand.ExecuteNonQuery();

                mySqlCommand.Parameters.Clear();
                mySqlCommand.CommandText = "UPDATE Transferencias SET " +
                    "IdUsuarioCambio = @IdUsuario, " +
                    "FechaHoraCambio = GETDATE() " +
                    "WHERE IdTransferencia = @IdTransferencia";
                mySqlCommand.CommandType = CommandType.Text;
                mySqlCommand.Parameters.Add("@IdTransferencia", SqlDbType.Int).Value = idTransferencia;
                mySqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                mySqlCommand.ExecuteNonQuery();

                myTrans.Commit();
                result = true;
            }
            catch (Exception ex)
            {
                // something went wrong, and you wanna roll back
                myTrans.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
                result = false;
            }
            finally
            {
                myCon.Close();
                mySqlCommand.Dispose();
                mySqlCommand = null;
            }
            return result;
        }

        /// <summary>
        /// Finds unreceived lines of the transfer for this product whose CantidadBase equals
        /// Cantidad exactly, so the caller must pass a base-unit quantity. Each match contributes
        /// its IdDetalleTransferencia; no match or an error gives an empty table.
        /// </summary>
        public static DataTable ExisteProductoyCantidadEnDetTransferencia(int idLicencia, int idUsuario, int idTransferencia, int idProducto
            , decimal Cantidad)
        {
            DataTable result = new DataTable();
            try
            {
                var q = "SELECT IdDetalleTransferencia FROM DetalleTransferencia " +
                    "WHERE IdTransferencia = @IdTransferencia " +
                    "AND IdProducto = @IdProducto " +
                    "AND CantidadBase = @Cantidad " +
                    "AND ProductoRecibido = 0";


                result = Sql.ObtenerDTDesdeQuery(idLicencia, q
                    , new Sql.Parametro("@IdTransferencia", SqlDbType.NVarChar, idTransferencia)
                    , new Sql.Parametro("@IdProducto", SqlDbType.NVarChar, idProducto)
                    , new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
            }

            return result;
        }

        /// <summary>
        /// Counts lines still marked ProductoRecibido = 0. A result of 0 means every line is
        /// received or there are none, and -1 signals an error so callers can tell it apart from 0.
        /// </summary>
        public static int CantidadProductosNoRecibidosEnDetTransferencia(int idLicencia, int idUsuario, int idTransferencia)
        {
            try
            {
                var q = "SELECT COUNT(*) FROM DetalleTransferencia " +
                    "WHERE IdTransferencia = @IdTransferencia " +
                    "and ProductoRecibido = 0";

                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, q, CommandType.Text, new Sql.Parametro("@IdTransferencia", SqlDbType.NVarChar, idTransferencia)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
                return -1;
            }
        }

        /// <summary>
        /// Removes one line in a single transaction. It first posts an entry ("E") of the given
        /// quantity, the opposite direction of the exit that adding posts for estatus "C". It then
        /// runs the EliminarDetalleTransferencia procedure and stamps the header, returning true on
        /// commit and false after rollback.
        /// </summary>
        public static bool EliminarDetalleTransferencia(int idLicencia, int idUsuario, int idTransferencia, int idAlmacen, int idProducto
            , decimal cantidad, int idDetalleTransferencia, decimal FactorConversion, string ClaveUnidad
            , string ClaveUnidadBase)
        {

            SqlCommand mySqlCommand = new SqlCommand();
            SqlTransaction myTrans;

            var cad = Sql.obtenerCadConexion(idLicencia);

            SqlConnection myCon = new SqlConnection(cad);

            myCon.Open();
            myTrans = myCon.BeginTransaction("EliminarDetalleTransferencia");
            mySqlCommand.Transaction = myTrans;
            mySqlCommand.Connection = myCon;

            bool result;

            try
            {
                mySqlCommand.CommandText = "AgregarMovtoProducto";
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                mySqlCommand.Parameters.Add("@IdProducto", SqlDbType.Int).Value = idProducto;
                mySqlCommand.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                mySqlCommand.Parameters.Add("@TipoMovto", SqlDbType.Char).Value = "E";
                // Unlike receiving, the quantity is posted exactly as passed, with no division by
                // FactorConversion and no sign change.
                mySqlCommand.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = cantidad;
                mySqlCommand.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 5;
                mySqlCommand.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idTransferencia;
                mySqlCommand.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                mySqlCommand.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                mySqlCommand.Parameters.Add("@FactorConversion", SqlDbType.Decimal).Value = FactorConversion;
                mySqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                mySqlCommand.ExecuteNonQuery();

                mySqlCommand.Parameters.Clear();
                mySqlCommand.CommandText = "EliminarDetalleTransferencia";
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                mySqlCommand.Parameters.Add("@IdTransferencia", SqlDbType.Int).Value = idTransferencia;
                mySqlCommand.Parameters.Add("@IdDetalleTransferencia", SqlDbType.Int).Value = idDetalleTransferencia;
                mySqlCommand.ExecuteNonQuery();

                mySqlCommand.Parameters.Clear();
                mySqlCommand.CommandText = "UPDATE Transferencias SET " +
                    "IdUsuarioCambio = @IdUsuario, " +
                    "FechaHoraCambio = GETDATE() " +
                    "WHERE IdTransferencia = @IdTransferencia";
                mySqlCommand.CommandType = CommandType.Text;
                mySqlCommand.Parameters.Add("@IdTransferencia", SqlDbType.Int).Value = idTransferencia;
                mySqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                mySqlCommand.ExecuteNonQuery();

                myTrans.Commit();
                result = true;
            }
            catch (Exception ex)
            {
                // something went wrong, and you wanna roll back
                myTrans.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
                result = false;
            }
            finally
            {
                myCon.Close();
                mySqlCommand.Dispose();
                mySqlCommand = null;
            }
            return result;
        }

        /// <summary>
        /// Totals the Cantidad column, not CantidadBase, over every line of the transfer, received
        /// or not.
        /// </summary>
        public static decimal CantidadProductosEnDetTransferencia(int idLicencia, int idUsuario, int idTransferencia)
        {
            try
            {
                decimal CantidadProductos;
                CantidadProductos = 0;

                var q = "SELECT SUM(Cantidad) FROM DetalleTransferencia " +
                    "WHERE IdTransferencia = @IdTransferencia";

                object result = Sql.ObtenerEscalar(idLicencia, q, CommandType.Text, new Sql.Parametro("@IdTransferencia", SqlDbType.NVarChar, idTransferencia));

                // SUM over no rows yields NULL, which arrives as DBNull and leaves the total at 0;
                // a value that fails to parse also leaves 0.
                if (result != DBNull.Value)
                    decimal.TryParse(result.ToString(), out CantidadProductos);

                return CantidadProductos;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
                // Errors also return 0, so callers cannot tell a failure from a transfer with no
                // lines.
                return 0;
            }
        }

        /// <summary>
        /// Returns true when the procedure runs without an exception and false after logging one;
        /// the procedure's own outcome, such as rows affected, is not checked.
        /// </summary>
        public static bool ActualizarObservaciones(int idLicencia, int idUsuario, int IdDetalleTransferencia, string Observaciones)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarObservacionesDetalleTransferencia"
                    , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    , new Sql.Parametro("@IdDetalleTransferencia", SqlDbType.Int, IdDetalleTransferencia)
                    , new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferencia.cs");
                return false;
            }
        }
    }
}

/*
 * Records payments, charges and cancellations for orders, and reads order-related tables, all
 * through stored procedures and queries selected by a license id. Multi-step writes open their own
 * connection and transaction and reuse one SqlCommand across procedures by clearing its parameters
 * between calls. They commit only after every step has run and roll back on any exception caught
 * inside the try. A charge is written as a customer movement of type "C" with a positive amount,
 * and each payment as a payment row plus a type "A" movement with the negated net amount.
 * SaldoPedidoPorTipoCambio later sums these movements in converted currency. Errors caught inside
 * the try blocks are logged through Sql.RegistrarError and reported as false, an empty table or a
 * sentinel value instead of being rethrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    public static partial class Pedidos
    {
        /// <summary>
        /// Adds one payment to an order together with the matching customer-account movement, in a
        /// single transaction, so both rows are written or neither is. It returns true only after
        /// the commit. Any exception in either procedure rolls both back, is logged and yields
        /// false.
        /// </summary>
        public static bool RegistrarPagoPedido(int idLicencia, int idUsuario, int idPedido, int idFormaPago, decimal importe,
            string referenciaPago, string modalidadPago, int idAlmacen, int idCliente, decimal importePedido, DateTime fechaPago,
            decimal cambio, decimal TipoCambio, string ClaveMoneda, string SeriePago, int FolioPago, decimal DiferenciaRedondeoTipoCambio)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction sqlTransaction;
            SqlConnection sqlConnection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            // Open and BeginTransaction run before the try, so a failure in either reaches the
            // caller as an exception instead of being logged and turned into false.
            sqlConnection.Open();
            sqlTransaction = sqlConnection.BeginTransaction("RegistrarPagoPedido");
            // ADO.NET requires a command run on a connection with a pending local transaction to
            // carry that transaction, so both must be set before the first ExecuteNonQuery.
            cmd.Transaction = sqlTransaction;
            cmd.Connection = sqlConnection;
            try
            {
                cmd.CommandText = "AgregarPagoConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdReferencia", SqlDbType.Int).Value = idPedido;
                cmd.Parameters.Add("@IdFormaPago", SqlDbType.Int).Value = idFormaPago;
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = importe;
                cmd.Parameters.Add("@ReferenciaPago", SqlDbType.NVarChar).Value = referenciaPago;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                // Every payment this file adds passes @Maestro as false and @IdPagoMaestro as 0.
                cmd.Parameters.Add("@Maestro", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@IdPagoMaestro", SqlDbType.Int).Value = 0;
                cmd.Parameters.Add("@Cambio", SqlDbType.Money).Value = cambio;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                cmd.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = SeriePago;
                cmd.Parameters.Add("@Folio", SqlDbType.Int).Value = FolioPago;
                cmd.ExecuteNonQuery();

                // The same command is reused, so without Clear the second procedure would also
                // receive the first call's parameters, such as @IdFormaPago and @Serie, and the
                // call would fail or misbind.
                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarMovtoClienteConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = "A";
                // The movement carries the payment net of cambio, negated. For example, importe
                // 500 with cambio 20 gives (500 - 20) * -1 = -480, which offsets a charge movement
                // of 480.
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = (importe - cambio) * -1;
                cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 1;
                cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idPedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                // This value is stored per movement, and SaldoPedidoPorTipoCambio subtracts it row
                // by row when it converts the balance.
                cmd.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = DiferenciaRedondeoTipoCambio;
                cmd.ExecuteNonQuery();

                // The commit comes only after both procedures have succeeded, so the payment row
                // never exists without its account movement.
                sqlTransaction.Commit();
                return true;
            }
            catch (Exception e)
            {
                // Rollback undoes whichever of the two procedures had already run before the
                // exception.
                sqlTransaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
            finally
            {
                // The finally block runs on every path, including the returns inside try and
                // catch, so the connection is closed whether the result is true or false.
                sqlConnection.Close();
				cmd.Dispose();
            }
        }

        /// <summary>
        /// Runs the cancel procedure through Sql.EjecutarSP, which uses its own connection, outside
        /// any transaction in this file. True means only that no exception was thrown, not that any
        /// row changed.
        /// </summary>
        public static bool CancelarPedido(int idLicencia, int idUsuario, int idPedido)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "CancelarPedido", new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Cancels the order and then reads the order and its detail back through the same command
        /// and transaction. Because of this, the reads see the cancellation before it is committed.
        /// The out tables start as empty DataTables so that both are assigned on every path.
        /// </summary>
        public static bool CancelarPedidoAgil(int idLicencia, int idUsuario, int idPedido, out DataTable dtPedido, out DataTable dtDetallePedido)
        {
            dtPedido = new DataTable();
            dtDetallePedido = new DataTable();

            SqlCommand cmd = new SqlCommand();
            SqlTransaction sqlTransaction;
            SqlConnection sqlConnection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlConnection.Open();
            sqlTransaction = sqlConnection.BeginTransaction("CancelarPedidoAgil");
            cmd.Transaction = sqlTransaction;
            cmd.Connection = sqlConnection;
            bool todoOk = false;

            try
            {
                // CancelarPedido_Interno catches its own exceptions, logs them and returns false.
                // A failed cancel therefore reaches the else branch and its rollback, not this
                // method's catch block.
                if (Pedidos.CancelarPedido_Interno(cmd, idLicencia, idUsuario, idPedido))
                {
                    dtPedido = Pedidos.ObtenerPedidoAgil(cmd, idLicencia, idUsuario, idPedido);
                    // Both reads receive cmd, so they run on this connection inside the open
                    // transaction rather than opening their own.
                    dtDetallePedido = DetallePedido.ObtenerDetallePedidoAgil(cmd, idLicencia, idUsuario, idPedido);
                    sqlTransaction.Commit();
                    todoOk = true;
                }
                else
                    sqlTransaction.Rollback();
            }
            catch (Exception e)
            {
                // This catch handles exceptions from the reads or the commit and logs them under
                // its own source name.
                sqlTransaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.CancelarPedidoAgil.cs");
            }
            finally
            {
                sqlConnection.Close();
				cmd.Dispose();
            }

            return todoOk;
        }

        /// <summary>
        /// Runs the cancel procedure on a command supplied by the caller, whose connection and
        /// transaction it uses. It neither commits nor rolls back; that is left to the caller. On
        /// error it logs and returns false instead of throwing.
        /// </summary>
        internal static bool CancelarPedido_Interno(SqlCommand cmd, int idLicencia, int idUsuario, int idPedido)
        {
            try
            {
                // Clear is needed because the caller's command may still hold parameters from a
                // previous procedure.
                cmd.Parameters.Clear();
                cmd.CommandText = "CancelarPedido";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as CancelarPedido but calls CancelarPedidoPagado, a separate
        /// procedure, with the same two parameters. The caller decides which one applies.
        /// </summary>
        public static bool CancelarPedidoPagado(int idLicencia, int idUsuario, int idPedido)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "CancelarPedidoPagado", new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Cancels by a text reference instead of an order id, passing referencia unchanged as
        /// NVarChar.
        /// </summary>
        public static bool CancelarPedidoPorReferencia(int idLicencia, int idUsuario, string referencia)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "CancelarPedidoPorReferencia", new Sql.Parametro("@Referencia", SqlDbType.NVarChar, referencia),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Marks the order as paid and posts the matching charge movement in one transaction. When
        /// Fecha is null, the movement is dated with DateTime.Now at the time of the call.
        /// </summary>
        public static bool MarcarPedidoComoPagado(int idLicencia, int idUsuario, int idPedido,
            string modalidadPago, int idAlmacen, int idCliente, decimal importe, decimal TipoCambio, string ClaveMoneda, DateTime? Fecha = null)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction sqlTransaction;
            SqlConnection sqlConnection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlConnection.Open();
            sqlTransaction = sqlConnection.BeginTransaction("MarcarPedidoComoPagado");
            cmd.Transaction = sqlTransaction;
            cmd.Connection = sqlConnection;
            try
            {
                cmd.CommandText = "MarcarPedidoComoPagado";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                cmd.Parameters.Add("@ModalidadPago", SqlDbType.NVarChar).Value = modalidadPago;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarMovtoClienteConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                // A type "C" movement takes importe as given, with the opposite sign to payment
                // movements. For example, a charge of 480 and a payment movement of -480 sum to a
                // balance of 0.
                cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = "C";
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = importe;
                cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 1;
                cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idPedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                // A non-null Fecha is passed through as its value; a null Fecha is replaced by the
                // current local time.
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = Fecha == null ? DateTime.Now : Fecha;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                // Charges always carry a rounding difference of 0, so only payment movements
                // adjust the converted balance.
                cmd.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = 0;
                cmd.ExecuteNonQuery();

                sqlTransaction.Commit();
                return true;
            }
            catch (Exception e)
            {
                sqlTransaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
            finally
            {
                sqlConnection.Close();
				cmd.Dispose();
            }
        }

        /// <summary>
        /// Marks an order as paid if needed and then records every payment in the list, all in one
        /// transaction. The customer is taken from the first payment. If the list is empty or that
        /// id is 0 or less, nothing is written and the method rolls back and returns false without
        /// logging. Any failure undoes the status change, the charge and all payments together.
        /// </summary>
        public static bool MarcarPedidoComoPagado(int IdLicencia, int IdUsuario, Entidades.EPedidoAgil Pedido, System.Collections.Generic.List<Entidades.EPagoAgregar> Pagos)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction sqlTransaction;
            SqlConnection sqlConnection = new SqlConnection(Sql.obtenerCadConexion(IdLicencia));
            sqlConnection.Open();
            sqlTransaction = sqlConnection.BeginTransaction("MarcarPedidoComoPagado");
            cmd.Transaction = sqlTransaction;
            cmd.Connection = sqlConnection;
            try
            {
                // For an empty list, FirstOrDefault returns null, ?. yields null and ?? turns it
                // into 0, which sends control to the rollback branch further down.
                int idCliente = Pagos.FirstOrDefault()?.IdCliente ?? 0;               

                if (idCliente > 0)
                {
                    // This is an exact, case-sensitive string comparison. Any other value,
                    // including null, takes the path that marks the order as paid and posts the
                    // charge.
                    if (Pedido.Estatus != "PAGADO")
                    {
                        cmd.CommandText = "MarcarPedidoComoPagado";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = Pedido.IdPedido;
                        // The enum value is sent as its number in text. For example, a member
                        // whose value is 2 becomes "2".
                        cmd.Parameters.Add("@ModalidadPago", SqlDbType.NVarChar).Value = ((int)Pedido.ModalidadPago).ToString();
                        cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = IdUsuario;
                        cmd.ExecuteNonQuery();

                        cmd.Parameters.Clear();
                        cmd.CommandText = "AgregarMovtoClienteConMoneda";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = Pedido.IdAlmacen;
                        cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                        cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = "C";
                        // The charge uses the order's total and the order's exchange rate and
                        // currency. Each payment below uses its own TipoCambio and ClaveMoneda.
                        cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = Pedido.ImporteTotal;
                        cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 1;
                        cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = Pedido.IdPedido;
                        cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = IdUsuario;
                        cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = DateTime.Now;
                        cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = Pedido.ValorTipoCambio;
                        cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = Pedido.ClaveMonedaExtranjera;
                        cmd.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = 0;
                        cmd.ExecuteNonQuery();

                        // Setting the status here lets the next block add the payments in the same
                        // call. The change is made on the passed object before the commit, and it
                        // is not reverted by a later rollback.
                        Pedido.Estatus = "PAGADO";
                    }

                    if (Pedido.Estatus == "PAGADO")
                    {
                        // Each payment writes two rows: the payment and a type "A" movement. Each
                        // uses item.IdCliente, which can differ from the first payment's customer
                        // that was checked above.
                        foreach (Entidades.EPagoAgregar item in Pagos)
                        {
                            cmd.Parameters.Clear();
                            cmd.CommandText = "AgregarPagoConMoneda";
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@IdReferencia", SqlDbType.Int).Value = Pedido.IdPedido;
                            cmd.Parameters.Add("@IdFormaPago", SqlDbType.Int).Value = item.IdFormaPago;
                            cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = item.Importe;
                            cmd.Parameters.Add("@ReferenciaPago", SqlDbType.NVarChar).Value = item.ReferenciaPago;
                            cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = IdUsuario;
                            cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = item.FechaHora;
                            cmd.Parameters.Add("@Maestro", SqlDbType.Bit).Value = false;
                            cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = item.IdCliente;
                            cmd.Parameters.Add("@IdPagoMaestro", SqlDbType.Int).Value = 0;
                            cmd.Parameters.Add("@Cambio", SqlDbType.Money).Value = item.Cambio;
                            cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = item.TipoCambio;
                            cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = item.ClaveMoneda;
                            cmd.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = item.SeriePago;
                            cmd.Parameters.Add("@Folio", SqlDbType.Int).Value = item.FolioPago;
                            cmd.ExecuteNonQuery();

                            cmd.Parameters.Clear();
                            cmd.CommandText = "AgregarMovtoClienteConMoneda";
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = Pedido.IdAlmacen;
                            cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = item.IdCliente;
                            cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = "A";
                            // The movement is the negated net amount. For example, Importe 1000
                            // with Cambio 0 gives -1000.
                            cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = (item.Importe - item.Cambio) * -1;
                            cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 1;
                            cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = Pedido.IdPedido;
                            cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = IdUsuario;
                            cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = item.FechaHora;
                            cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = item.TipoCambio;
                            cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = item.ClaveMoneda;
                            cmd.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = item.DiferenciaRedondeoTipoCambio;
                            cmd.ExecuteNonQuery();
                        }
                        // There is a single commit after the loop, so a failure on any payment
                        // also undoes the earlier payments and the charge.
                        sqlTransaction.Commit();
                        return true;
                    }
                    else
                    {
                        sqlTransaction.Rollback();
                        return false;
                    }
                }
                else
                {
                    // Reached when there are no payments or the first payment has no customer id
                    // greater than 0. The rollback only ends the transaction, because nothing has
                    // been written yet.
                    sqlTransaction.Rollback();
                    return false;
                }
            }
            catch (Exception e)
            {
                sqlTransaction.Rollback();
                Sql.RegistrarError(IdLicencia, IdUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
            finally
            {
                sqlConnection.Close();
				cmd.Dispose();
            }
        }

        /// <summary>
        /// Returns the order's balance in converted currency by summing Importe * TipoCambio -
        /// DiferenciaRedondeoTipoCambio over its movements with IdTipoDocumento 1. For example, a
        /// charge of 50 at rate 20 gives 1000, and a payment movement of -48 at rate 20 with
        /// difference 0 gives -960, so the balance is 40. ISNULL makes an order with no movements
        /// return 0.
        /// </summary>
        public static decimal SaldoPedidoPorTipoCambio(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT ISNULL(SUM((Importe * TipoCambio) - DiferenciaRedondeoTipoCambio), 0)
	                                                        FROM MovtosClientes
	                                                        WHERE IdReferenciaDocumento = @IdPedido
		                                                    AND IdTipoDocumento = 1",
                                                                new Sql.Parametro("IdPedido", SqlDbType.Int, idPedido));
                // -1000000 is returned when no row comes back or an exception occurs. Callers must
                // check for it before treating the result as a balance.
                if (dt.Rows.Count > 0)
                    return Convert.ToDecimal(dt.Rows[0][0]);
                else
                    return -1000000;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return -1000000;
            }
        }

        /// <summary>
        /// Returns the view's rows for one order and warehouse. On an exception it logs and returns
        /// the empty table, so an empty result can mean either no rows or a failed query.
        /// </summary>
        public static DataTable ObtenerImpRetenidosPorPedido(int idLicencia, int idUsuario, int idPedido, int idAlmacen)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwImpRetenidosPedidos WHERE IdPedido = @IdPedido AND IdAlmacen = @IdAlmacen",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// Uses the same pattern as ObtenerImpRetenidosPorPedido, but reads the
        /// vwImpTrasladadosPedidos view. An empty table can again mean either no rows or a logged
        /// error.
        /// </summary>
        public static DataTable ObtenerImpTrasladadosPorPedido(int idLicencia, int idUsuario, int idPedido, int idAlmacen)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwImpTrasladadosPedidos WHERE IdPedido = @IdPedido AND IdAlmacen = @IdAlmacen",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// Matches only rows whose EstatusPedido is the literal 'ABIERTO', filtered by customer and
        /// warehouse together. It returns an empty table on error.
        /// </summary>
        public static DataTable ObtenerPedidosAbiertosPorClientePorAlmacen(int idLicencia, int idUsuario, int idCliente, int idAlmacen)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPedidos WHERE IdCliente = @IdCliente AND IdAlmacen = @IdAlmacen AND EstatusPedido = 'ABIERTO'",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// Returns open orders for one cash register that were created between the opening of a
        /// register shift with no closing time and FechaAlta. Both BETWEEN ends are inclusive. The
        /// conditions on tur discard orders that have no matching shift, despite the LEFT JOIN.
        /// SELECT * returns the columns of both the view and Turnos.
        /// </summary>
        public static DataTable ObtenerPedidosAbiertosPorIdCaja(int idLicencia, int idUsuario,int IdCaja, DateTime FechaAlta)
        {
            DataTable dt = new DataTable();
            try
            {
                // WITH (NOLOCK) reads without taking shared locks, so the result can include rows
                // from transactions that are not yet committed.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwPedidos ped WITH (NOLOCK)
                    LEFT JOIN Turnos tur WITH (NOLOCK) ON ped.IdCaja = tur.IdCaja 
                    WHERE ped.IdCaja = @IdCaja 
                    and tur.FechaHoraCierreCaja IS NULL
                    AND PED.FechaHoraAlta BETWEEN TUR.FechaHoraAperturaCaja AND @FechaAlta
                    AND EstatusPedido = 'ABIERTO'",
                    new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                    new Sql.Parametro("@FechaAlta", SqlDbType.DateTime, FechaAlta));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// Runs MarcarPedidoEnUso with the order and the user. True means only that no exception
        /// was thrown.
        /// </summary>
        public static bool MarcarPedidoEnUso(int idLicencia, int idUsuario, int idPedido)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarPedidoEnUso", new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
        }

        public static bool DesMarcarPedidosEnUsoPorUsuario(int idLicencia, int idUsuario)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "DesMarcarPedidosEnUsoPorUsuario", 
                    new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Passes estatus to the procedure unchanged as NVarChar. It applies no check here against
        /// the values compared elsewhere in this file, such as "PAGADO" or "ABIERTO".
        /// </summary>
        public static bool ActualizarEstatusPedido(int idLicencia, int idUsuario, int idPedido, string estatus)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarEstatusPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Estatus", SqlDbType.NVarChar, estatus));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Changes the order's status and adds a payment with the reference prefixed by "NOTA
        /// CREDITO ", in one transaction. Unlike RegistrarPagoPedido, it writes no customer
        /// movement, so SaldoPedidoPorTipoCambio does not include this payment.
        /// </summary>
        public static bool MarcarPedidoFacturadoComoCancelado(int idLicencia, int idUsuario, int idPedido, int idCliente,
            int idAlmacen, string referenciaPago, int idFormaPago, decimal importeTotal, decimal cambio, decimal TipoCambio, string ClaveMoneda)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction sqlTransaction;
            SqlConnection sqlConnection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlConnection.Open();
            sqlTransaction = sqlConnection.BeginTransaction("MarcarPedidoFactComoCancelado");
            cmd.Transaction = sqlTransaction;
            cmd.Connection = sqlConnection;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "CambiarEstatusPedido";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                // The status id is passed as the fixed value 3.
                cmd.Parameters.Add("@IdEstatusPedido", SqlDbType.Int).Value = 3;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarPagoConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdReferencia", SqlDbType.Int).Value = idPedido;
                cmd.Parameters.Add("@IdFormaPago", SqlDbType.Int).Value = idFormaPago;
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = importeTotal;
                // For example, referenciaPago "123" is stored as "NOTA CREDITO 123". A null
                // referenciaPago becomes "NOTA CREDITO " because string concatenation treats null
                // as empty.
                cmd.Parameters.Add("@ReferenciaPago", SqlDbType.NVarChar).Value = "NOTA CREDITO " + referenciaPago;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = DateTime.Now;
                cmd.Parameters.Add("@Maestro", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@IdPagoMaestro", SqlDbType.Int).Value = 0;
                cmd.Parameters.Add("@Cambio", SqlDbType.Money).Value = cambio;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                // Serie and Folio are fixed here; the payment date is the current time.
                cmd.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = "";
                cmd.Parameters.Add("@Folio", SqlDbType.Int).Value = 0;
                cmd.ExecuteNonQuery();

                // cmd.Transaction is the same object as sqlTransaction, so this commits the
                // transaction begun above.
                cmd.Transaction.Commit();
                return true;
            }
            catch (Exception e)
            {
                cmd.Transaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
                return false;
            }
            finally
            {
                sqlConnection.Close();
				cmd.Dispose();
            }
        }

        /// <summary>
        /// Returns the order rows for a date range from a stored procedure. If the permission check
        /// grants "ConsultarInfoTodasEmpresasWeb" for this role, IdEmpresa is replaced by 0 before
        /// the call. The check runs inside the try, so its failure also yields a logged error and
        /// an empty table.
        /// </summary>
        public static DataTable ObtenerPedidosRecibosHonorarios(int idLicencia, int idUsuario, string fechaIni, string fechaFin, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                bool permiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (permiso)
                    IdEmpresa = 0;
                // fechaIni and fechaFin are strings sent with SqlDbType.DateTime. A value that
                // cannot be converted to a date raises an exception, which is caught, logged and
                // turned into an empty table.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPedidosRecibosHonorariosPorEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni),
                    new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Pedidos.cs");
            }

            return dt;
        }
    }
}

/*
 * Reads and creates sales orders in a SQL Server database chosen per license through idLicencia.
 * SQL text constants describe an order listing that joins each order with its summed line
 * discounts, its retained taxes, its status, warehouse, company and client, and a balance built
 * from client movements. The creation methods first confirm the client exists and then run a
 * stored procedure, either through the Sql helper or on a command inside an explicit transaction.
 * Each public method catches exceptions raised in its try block, records them with
 * Sql.RegistrarError and then returns its DataTable, which is empty when nothing was loaded.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static partial class Pedidos
    {
        /// <summary>
        /// Shared columns and joins for order listings. DP totals each order's line discounts and
        /// retained taxes, first summing the 'Retenido' rows of DetallePedidoImpuestos per detail
        /// line and then per order; orders with no lines get 0 through the outer ISNULL. S sums
        /// Importe * TipoCambio of MovtosClientes rows with IdTipoDocumento 1, 4 or 12 per
        /// referenced order, so rows of 100 at rate 1 and -40 at rate 1 give a Saldo of 60, and an
        /// order with no such rows reports its ImporteTotal as Saldo.
        /// </summary>
        private const string QueryObtenerPedidosAgil = @" 
                                        ped.IdPedido,
	                                    ImporteTotal,
	                                    ISNULL(ped.ImporteImpuestos,0) ImporteImpuestos, 
	                                    ISNULL(ped.ImporteImpuestoEspeciales,0) ImporteImpuestoEspeciales, 
	                                    ISNULL(DP.ImporteImpuestosRetenidos,0) ImporteImpuestosRetenidos, 
	                                    CantidadProductos,
	                                    Referencia,
	                                    Pagado,
	                                    ISNULL(ped.PorcDescuento, 0) PorcDescuento,
	                                    ISNULL(ped.PorcDescuentoCliente, 0) PorcDescuentoCliente, 
	                                    Observaciones,
	                                    ClaveMonedaExtranjera,
	                                    ValorTipoCambio,
	                                    Serie,
	                                    Folio,
	                                    ClaveMonedaBase,
	                                    ModalidadPago,
	                                    ISNULL(DP.ImporteDescuento, 0) ImporteDescuento, 
	                                    ped.IdAlmacen,
	                                    EstatusPedido,
	                                    IdDocumentoCONTPAQ,
	                                    ISNULL(EMP.NumeroDecimales, 2) NumeroDecimalesEmpresa,
										ped.FechaHoraImpresion,
										ped.FechaHoraAlta,
										ped.SubTotal,
										ped.EsPedido,
										CLI.DesglosarImpuestos DesglosarImpuestosCliente,
										CLI.IdCliente,
                                        CLI.RFC,
										ISNULL(S.Saldo, ImporteTotal) Saldo
                                    FROM Pedidos ped
                                    LEFT JOIN (
	                                    SELECT 
		                                    IdPedido, ISNULL(SUM(PrecioUnitario * Cantidad), 0) AS SubTotalBase, 
		                                    ISNULL(SUM(ImporteDescuento), 0) AS ImporteDescuento,
		                                    SUM(ISNULL(ImporteImpuestosRetenidos,0)) AS ImporteImpuestosRetenidos
	                                    FROM dbo.DetallePedido dp
	                                    LEFT JOIN (
		                                    SELECT ISNULL(CAST(SUM(importe) AS MONEY),0) ImporteImpuestosRetenidos, iddetallepedido
		                                    FROM DetallePedidoImpuestos
		                                    WHERE Tipo = 'Retenido'
		                                    GROUP BY IdDetallePedido
	                                    )dpi ON DP.IdDetallePedido = dpi.IdDetallePedido
	                                    GROUP BY IdPedido
                                    ) AS DP ON ped.IdPedido = DP.IdPedido
									LEFT JOIN(
										SELECT IdReferenciaDocumento, ISNULL(SUM(Importe * TipoCambio), 0) Saldo
										FROM MovtosClientes
										WHERE IdTipoDocumento IN(1, 4, 12)
										GROUP BY IdReferenciaDocumento
									) S ON S.IdReferenciaDocumento = ped.IdPedido
                                    JOIN EstatusPedidos EP WITH (NOLOCK) ON ped.IdEstatusPedido = EP.IdEstatusPedido 
                                    JOIN Almacenes ALM WITH (NOLOCK) ON ped.IdAlmacen = ALM.IdAlmacen 
                                    LEFT JOIN Empresas EMP WITH (NOLOCK) ON ALM.IdEmpresa = EMP.IdEmpresa 
									LEFT JOIN Clientes CLI WITH (NOLOCK) ON ped.IdCliente = CLI.IdCliente";

        private const string QueryObtenerPedidoAgil = @"SELECT  
                                        ped.IdPedido,
	                                    ImporteTotal,
	                                    ISNULL(ped.ImporteImpuestos,0) ImporteImpuestos, 
	                                    ISNULL(ped.ImporteImpuestoEspeciales,0) ImporteImpuestoEspeciales, 
	                                    ISNULL(DP.ImporteImpuestosRetenidos,0) ImporteImpuestosRetenidos, 
	                                    CantidadProductos,
	                                    Referencia,
	                                    Pagado,
	                                    ISNULL(ped.PorcDescuento, 0) PorcDescuento,
	                                    ISNULL(ped.PorcDescuentoCliente, 0) PorcDescuentoCliente, 
	                                    Observaciones,
	                                    ClaveMonedaExtranjera,
	                                    ValorTipoCambio,
	                                    Serie,
	                                    Folio,
	                                    ClaveMonedaBase,
	                                    ModalidadPago,
	                                    ISNULL(DP.ImporteDescuento, 0) ImporteDescuento, 
	                                    ped.IdAlmacen,
	                                    EstatusPedido,
	                                    IdDocumentoCONTPAQ,
	                                    ISNULL(EMP.NumeroDecimales, 2) NumeroDecimalesEmpresa,
										ped.FechaHoraImpresion,
										ped.FechaHoraAlta,
										ped.SubTotal,
										ped.EsPedido,
										CLI.DesglosarImpuestos DesglosarImpuestosCliente,
										CLI.IdCliente,
                                        CLI.RFC,
										ISNULL(S.Saldo, ImporteTotal) Saldo
                                    FROM Pedidos ped
                                    LEFT JOIN (
	                                    SELECT 
		                                    IdPedido, ISNULL(SUM(PrecioUnitario * Cantidad), 0) AS SubTotalBase, 
		                                    ISNULL(SUM(ImporteDescuento), 0) AS ImporteDescuento,
		                                    SUM(ISNULL(ImporteImpuestosRetenidos,0)) AS ImporteImpuestosRetenidos
	                                    FROM dbo.DetallePedido dp
	                                    LEFT JOIN (
		                                    SELECT ISNULL(CAST(SUM(importe) AS MONEY),0) ImporteImpuestosRetenidos, iddetallepedido
		                                    FROM DetallePedidoImpuestos
		                                    WHERE Tipo = 'Retenido'
		                                    GROUP BY IdDetallePedido
	                                    )dpi ON DP.IdDetallePedido = dpi.IdDetallePedido
	                                    GROUP BY IdPedido
                                    ) AS DP ON ped.IdPedido = DP.IdPedido
									LEFT JOIN(
										SELECT IdReferenciaDocumento, ISNULL(SUM(Importe * TipoCambio), 0) Saldo
										FROM MovtosClientes
										WHERE IdTipoDocumento IN(1, 4, 12)
										GROUP BY IdReferenciaDocumento
									) S ON S.IdReferenciaDocumento = ped.IdPedido
                                    JOIN EstatusPedidos EP WITH (NOLOCK) ON ped.IdEstatusPedido = EP.IdEstatusPedido 
                                    JOIN Almacenes ALM WITH (NOLOCK) ON ped.IdAlmacen = ALM.IdAlmacen 
                                    LEFT JOIN Empresas EMP WITH (NOLOCK) ON ALM.IdEmpresa = EMP.IdEmpresa 
									LEFT JOIN Clientes CLI WITH (NOLOCK) ON ped.IdCliente = CLI.IdCliente WHERE ped.IdPedido = @IdPedido";

        private const string WherePedidosAgilPorFecha = @"
                                    WHERE ped.FechaHoraAlta BETWEEN @FechaHoraInicio AND @FechaHoraFin 
										AND EMP.IdEmpresa = @IdEmpresa AND ped.EsPedido = @EsPedido
                                            AND ped.IdCaja = CASE WHEN @IdCaja = 0 THEN ped.IdCaja ELSE @IdCaja END
										AND ((@ConSaldoPendiente = 1 AND @EstatusPedido = 'ABIERTO' AND ((EP.EstatusPedido = 'PAGADO' AND ISNULL(S.Saldo, ImporteTotal) > 0) OR (EP.EstatusPedido = 'ABIERTO' AND ISNULL(S.Saldo, ImporteTotal) >= 0)))
												OR (@ConSaldoPendiente = 1 AND @EstatusPedido = '' AND EP.EstatusPedido = EP.EstatusPedido AND ISNULL(S.Saldo, ImporteTotal) > 0)
												OR (@ConSaldoPendiente = 0 AND EP.EstatusPedido = CASE WHEN @EstatusPedido = '' THEN EP.EstatusPedido ELSE @EstatusPedido END))
                                    ORDER BY ped.FechaHoraAlta DESC";

        private const string QueryObtenerPedidosAgilPorFecha = @"SELECT  
                                        ped.IdPedido,
	                                    ImporteTotal,
	                                    ISNULL(ped.ImporteImpuestos,0) ImporteImpuestos, 
	                                    ISNULL(ped.ImporteImpuestoEspeciales,0) ImporteImpuestoEspeciales, 
	                                    ISNULL(DP.ImporteImpuestosRetenidos,0) ImporteImpuestosRetenidos, 
	                                    CantidadProductos,
	                                    Referencia,
	                                    Pagado,
	                                    ISNULL(ped.PorcDescuento, 0) PorcDescuento,
	                                    ISNULL(ped.PorcDescuentoCliente, 0) PorcDescuentoCliente, 
	                                    Observaciones,
	                                    ClaveMonedaExtranjera,
	                                    ValorTipoCambio,
	                                    Serie,
	                                    Folio,
	                                    ClaveMonedaBase,
	                                    ModalidadPago,
	                                    ISNULL(DP.ImporteDescuento, 0) ImporteDescuento, 
	                                    ped.IdAlmacen,
	                                    EstatusPedido,
	                                    IdDocumentoCONTPAQ,
	                                    ISNULL(EMP.NumeroDecimales, 2) NumeroDecimalesEmpresa,
										ped.FechaHoraImpresion,
										ped.FechaHoraAlta,
										ped.SubTotal,
										ped.EsPedido,
										CLI.DesglosarImpuestos DesglosarImpuestosCliente,
										CLI.IdCliente,
                                        CLI.RFC,
										ISNULL(S.Saldo, ImporteTotal) Saldo
                                    FROM Pedidos ped
                                    LEFT JOIN (
	                                    SELECT 
		                                    IdPedido, ISNULL(SUM(PrecioUnitario * Cantidad), 0) AS SubTotalBase, 
		                                    ISNULL(SUM(ImporteDescuento), 0) AS ImporteDescuento,
		                                    SUM(ISNULL(ImporteImpuestosRetenidos,0)) AS ImporteImpuestosRetenidos
	                                    FROM dbo.DetallePedido dp
	                                    LEFT JOIN (
		                                    SELECT ISNULL(CAST(SUM(importe) AS MONEY),0) ImporteImpuestosRetenidos, iddetallepedido
		                                    FROM DetallePedidoImpuestos
		                                    WHERE Tipo = 'Retenido'
		                                    GROUP BY IdDetallePedido
	                                    )dpi ON DP.IdDetallePedido = dpi.IdDetallePedido
	                                    GROUP BY IdPedido
                                    ) AS DP ON ped.IdPedido = DP.IdPedido
									LEFT JOIN(
										SELECT IdReferenciaDocumento, ISNULL(SUM(Importe * TipoCambio), 0) Saldo
										FROM MovtosClientes
										WHERE IdTipoDocumento IN(1, 4, 12)
										GROUP BY IdReferenciaDocumento
									) S ON S.IdReferenciaDocumento = ped.IdPedido
                                    JOIN EstatusPedidos EP WITH (NOLOCK) ON ped.IdEstatusPedido = EP.IdEstatusPedido 
                                    JOIN Almacenes ALM WITH (NOLOCK) ON ped.IdAlmacen = ALM.IdAlmacen 
                                    LEFT JOIN Empresas EMP WITH (NOLOCK) ON ALM.IdEmpresa = EMP.IdEmpresa 
									LEFT JOIN Clientes CLI WITH (NOLOCK) ON ped.IdCliente = CLI.IdCliente 
                                    WHERE ped.FechaHoraAlta BETWEEN @FechaHoraInicio AND @FechaHoraFin 
										AND EMP.IdEmpresa = @IdEmpresa AND ped.EsPedido = @EsPedido
                                            AND ped.IdCaja = CASE WHEN @IdCaja = 0 THEN ped.IdCaja ELSE @IdCaja END
										AND ((@ConSaldoPendiente = 1 AND @EstatusPedido = 'ABIERTO' AND ((EP.EstatusPedido = 'PAGADO' AND ISNULL(S.Saldo, ImporteTotal) > 0) OR (EP.EstatusPedido = 'ABIERTO' AND ISNULL(S.Saldo, ImporteTotal) >= 0)))
												OR (@ConSaldoPendiente = 1 AND @EstatusPedido = '' AND EP.EstatusPedido = EP.EstatusPedido AND ISNULL(S.Saldo, ImporteTotal) > 0)
												OR (@ConSaldoPendiente = 0 AND EP.EstatusPedido = CASE WHEN @EstatusPedido = '' THEN EP.EstatusPedido ELSE @EstatusPedido END))
                                    ORDER BY ped.FechaHoraAlta DESC";

        private const string QueryObtenerPedidosAgilPorFechaTop = @"SELECT TOP(@CantidadRegistros)  
                                        ped.IdPedido,
	                                    ImporteTotal,
	                                    ISNULL(ped.ImporteImpuestos,0) ImporteImpuestos, 
	                                    ISNULL(ped.ImporteImpuestoEspeciales,0) ImporteImpuestoEspeciales, 
	                                    ISNULL(DP.ImporteImpuestosRetenidos,0) ImporteImpuestosRetenidos, 
	                                    CantidadProductos,
	                                    Referencia,
	                                    Pagado,
	                                    ISNULL(ped.PorcDescuento, 0) PorcDescuento,
	                                    ISNULL(ped.PorcDescuentoCliente, 0) PorcDescuentoCliente, 
	                                    Observaciones,
	                                    ClaveMonedaExtranjera,
	                                    ValorTipoCambio,
	                                    Serie,
	                                    Folio,
	                                    ClaveMonedaBase,
	                                    ModalidadPago,
	                                    ISNULL(DP.ImporteDescuento, 0) ImporteDescuento, 
	                                    ped.IdAlmacen,
	                                    EstatusPedido,
	                                    IdDocumentoCONTPAQ,
	                                    ISNULL(EMP.NumeroDecimales, 2) NumeroDecimalesEmpresa,
										ped.FechaHoraImpresion,
										ped.FechaHoraAlta,
										ped.SubTotal,
										ped.EsPedido,
										CLI.DesglosarImpuestos DesglosarImpuestosCliente,
										CLI.IdCliente,
                                        CLI.RFC,
										ISNULL(S.Saldo, ImporteTotal) Saldo
                                    FROM Pedidos ped
                                    LEFT JOIN (
	                                    SELECT 
		                                    IdPedido, ISNULL(SUM(PrecioUnitario * Cantidad), 0) AS SubTotalBase, 
		                                    ISNULL(SUM(ImporteDescuento), 0) AS ImporteDescuento,
		                                    SUM(ISNULL(ImporteImpuestosRetenidos,0)) AS ImporteImpuestosRetenidos
	                                    FROM dbo.DetallePedido dp
	                                    LEFT JOIN (
		                                    SELECT ISNULL(CAST(SUM(importe) AS MONEY),0) ImporteImpuestosRetenidos, iddetallepedido
		                                    FROM DetallePedidoImpuestos
		                                    WHERE Tipo = 'Retenido'
		                                    GROUP BY IdDetallePedido
	                                    )dpi ON DP.IdDetallePedido = dpi.IdDetallePedido
	                                    GROUP BY IdPedido
                                    ) AS DP ON ped.IdPedido = DP.IdPedido
									LEFT JOIN(
										SELECT IdReferenciaDocumento, ISNULL(SUM(Importe * TipoCambio), 0) Saldo
										FROM MovtosClientes
										WHERE IdTipoDocumento IN(1, 4, 12)
										GROUP BY IdReferenciaDocumento
									) S ON S.IdReferenciaDocumento = ped.IdPedido
                                    JOIN EstatusPedidos EP WITH (NOLOCK) ON ped.IdEstatusPedido = EP.IdEstatusPedido 
                                    JOIN Almacenes ALM WITH (NOLOCK) ON ped.IdAlmacen = ALM.IdAlmacen 
                                    LEFT JOIN Empresas EMP WITH (NOLOCK) ON ALM.IdEmpresa = EMP.IdEmpresa 
									LEFT JOIN Clientes CLI WITH (NOLOCK) ON ped.IdCliente = CLI.IdCliente 
                                    WHERE ped.FechaHoraAlta BETWEEN @FechaHoraInicio AND @FechaHoraFin 
										AND EMP.IdEmpresa = @IdEmpresa AND ped.EsPedido = @EsPedido
                                            AND ped.IdCaja = CASE WHEN @IdCaja = 0 THEN ped.IdCaja ELSE @IdCaja END
										AND ((@ConSaldoPendiente = 1 AND @EstatusPedido = 'ABIERTO' AND ((EP.EstatusPedido = 'PAGADO' AND ISNULL(S.Saldo, ImporteTotal) > 0) OR (EP.EstatusPedido = 'ABIERTO' AND ISNULL(S.Saldo, ImporteTotal) >= 0)))
												OR (@ConSaldoPendiente = 1 AND @EstatusPedido = '' AND EP.EstatusPedido = EP.EstatusPedido AND ISNULL(S.Saldo, ImporteTotal) > 0)
												OR (@ConSaldoPendiente = 0 AND EP.EstatusPedido = CASE WHEN @EstatusPedido = '' THEN EP.EstatusPedido ELSE @EstatusPedido END))
                                    ORDER BY ped.FechaHoraAlta DESC";
        /// <summary>
        /// Creates an order through the AgregarPedido stored procedure and returns whatever table
        /// the Sql helper produces for it. The client check and the procedure call are separate
        /// helper calls, and no transaction here spans both of them.
        /// </summary>
        public static DataTable AgregarPedido(int idLicencia, int idUsuario, int idAlmacen, int idCliente, int idEstatusPedido, string referencia, int idVendedor, string claveMonedaExtranjera, decimal valorTipoCambio, int idCaja, bool corteCaja, string serie, int folio)
        {
            // Created up front so the method still returns an empty table, rather than null, when
            // the client check fails or an exception is caught.
            DataTable dt = new DataTable();
            try
            {

                // Runs before the insert so that an order is never requested for a client id that
                // this check cannot find.
                if (Clientes.ExisteIdCliente(idLicencia, idUsuario, idCliente))
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPedido", new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                        new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, idEstatusPedido),
                        new Sql.Parametro("@Referencia", SqlDbType.NVarChar, referencia),
                        new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                        new Sql.Parametro("@ClaveMonedaExtranjera", SqlDbType.NVarChar, claveMonedaExtranjera),
                        new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, valorTipoCambio),
                        new Sql.Parametro("@IdCaja", SqlDbType.Int, idCaja),
                        new Sql.Parametro("@CorteCaja", SqlDbType.Int, corteCaja),
                        new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                        new Sql.Parametro("@Folio", SqlDbType.Int, folio));
                }
                else
                {
                    // Raised only so that the catch below records it. The caller gets no
                    // exception, just an empty table.
                    throw new Exception("El IdCliente " + idCliente + " ya no existe en la base de datos");
                }
            }
            catch (Exception ex)
            {
                // Logs both the message and the full ex.ToString() text, including the stack
                // trace, tagged with this file name. The exception is not rethrown.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            // An empty table therefore means either that the client was missing or that an
            // exception was logged. The procedure's own result appears only when the call
            // succeeded.
            return dt;
        }

        /// <summary>
        /// Variant that runs the client check and the AgregarPedidoAgil procedure on one command
        /// and connection inside a named transaction, and also passes Observaciones. The insert's
        /// result rows are committed only if reading them succeeds. Any failure inside the try
        /// block rolls the work back, logs it and returns the empty or partly filled table.
        /// </summary>
        public static DataTable AgregarPedidoAgil(int idLicencia, int idUsuario,
            int idAlmacen, int idCliente, int idEstatusPedido, string referencia, int idVendedor,
            string claveMonedaExtranjera, decimal valorTipoCambio, int idCaja, bool corteCaja, string serie,
            int folio, string Observaciones)
        {
            DataTable dt = new DataTable();
            SqlCommand cmd = new SqlCommand();
            // Open and BeginTransaction sit outside the try block, so a failure to connect or to
            // start the transaction reaches the caller instead of being logged here.
            SqlConnection connection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            connection.Open();
            // The command is bound to this transaction before any use, because a command on a
            // connection with a pending local transaction must carry that transaction to execute.
            SqlTransaction transaction = connection.BeginTransaction("AgregarPedidoAgil");
            cmd.Transaction = transaction;
            cmd.Connection = connection;
            try
            {
                //Primero Debemos asegurarnos de que el cliente exista
                if (Clientes.ExisteIdCliente(cmd, idLicencia, idUsuario, idCliente))
                {
                    // ExisteIdCliente received this same command, so any parameters it added are
                    // cleared here. Otherwise they would be sent to the stored procedure together
                    // with the ones below.
                    cmd.Parameters.Clear();
                    cmd.CommandText = "AgregarPedidoAgil";
                    cmd.CommandType = CommandType.StoredProcedure;


                    cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                    cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    cmd.Parameters.Add("@IdEstatusPedido", SqlDbType.Int).Value = idEstatusPedido;
                    cmd.Parameters.Add("@Referencia", SqlDbType.NVarChar).Value = referencia;
                    cmd.Parameters.Add("@IdVendedor", SqlDbType.Int).Value = idVendedor;
                    cmd.Parameters.Add("@ClaveMonedaExtranjera", SqlDbType.NVarChar).Value = claveMonedaExtranjera;
                    cmd.Parameters.Add("@ValorTipoCambio", SqlDbType.Money).Value = valorTipoCambio;
                    cmd.Parameters.Add("@IdCaja", SqlDbType.Int).Value = idCaja;
                    // The bool corteCaja is declared as Int, so it travels as a number.
                    cmd.Parameters.Add("@CorteCaja", SqlDbType.Int).Value = corteCaja;
                    cmd.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = serie;
                    cmd.Parameters.Add("@Folio", SqlDbType.Int).Value = folio;
                    cmd.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = Observaciones;

                    // The procedure's result set becomes the returned table, so its columns are
                    // decided by the procedure and not by this code.
                    var rdr = cmd.ExecuteReader();
                    dt.Load(rdr);
                    // The reader is closed before Commit, because a transaction cannot be
                    // committed while a data reader is still open on its connection.
                    rdr.Close();

                    // Reached only after the check and the procedure both succeed. Until this
                    // point, nothing the procedure did is committed.
                    transaction.Commit();
                }
                else
                {
                    throw new Exception("El IdCliente " + idCliente + " ya no existe en la base de datos");
                }
            }
            catch (Exception ex)
            {
                // Undoes the procedure's work whenever the check throws, the call fails or the
                // commit fails. If Rollback itself throws, that exception leaves the method, and
                // the finally block still runs.
                transaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.AgregarPedidoAgil.cs");
            }
            finally
            {
                // Closing returns the connection whether or not the transaction finished. The
                // null-conditional calls never skip anything here, because both objects were
                // created above.
                connection?.Close();
                cmd?.Dispose();
            }

            // The table may hold rows that were read before a failing Commit, even though the
            // transaction was rolled back.
            return dt;
        }

        /// <summary>
        /// Overload that also passes seriePedido, folioPedido and EsPedido and calls the
        /// AgregarPedido3 procedure instead. Apart from that, it follows the same check, call and
        /// logging steps as the first AgregarPedido.
        /// </summary>
        public static DataTable AgregarPedido(int idLicencia, int idUsuario, int idAlmacen, int idCliente, int idEstatusPedido, string referencia, int idVendedor, string claveMonedaExtranjera, decimal valorTipoCambio, int idCaja, bool corteCaja, string serie, int folio, string seriePedido, int folioPedido, bool EsPedido)
        {
            DataTable dt = new DataTable();
            try
            {

                if (Clientes.ExisteIdCliente(idLicencia, idUsuario, idCliente))
                {
                    // EsPedido is sent as Bit here, while corteCaja still goes as Int, as in the
                    // other creation methods.
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPedido3", new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                        new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, idEstatusPedido),
                        new Sql.Parametro("@Referencia", SqlDbType.NVarChar, referencia),
                        new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                        new Sql.Parametro("@ClaveMonedaExtranjera", SqlDbType.NVarChar, claveMonedaExtranjera),
                        new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, valorTipoCambio),
                        new Sql.Parametro("@IdCaja", SqlDbType.Int, idCaja),
                        new Sql.Parametro("@CorteCaja", SqlDbType.Int, corteCaja),
                        new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                        new Sql.Parametro("@Folio", SqlDbType.Int, folio),
                        new Sql.Parametro("@SeriePedido", SqlDbType.NVarChar, seriePedido),
                        new Sql.Parametro("@FolioPedido", SqlDbType.Int, folioPedido),
                        new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido));
                }
                else
                {
                    throw new Exception("El IdCliente " + idCliente + " ya no existe en la base de datos");
                }
            }
            catch (Exception ex)
            {
                // Uses the same file tag as the first overload, so both creation paths log under
                // one source name.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// Opens a connection and transaction for the ObtenerPedido overload that takes a command,
        /// then returns its table, or an empty table if that overload throws.
        /// </summary>
        public static DataTable ObtenerPedido(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            SqlCommand cmd = new SqlCommand();
            SqlConnection connection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            connection.Open();
            // The transaction is never committed or rolled back explicitly. Closing the connection
            // in the finally block rolls back whatever is still pending on it.
            SqlTransaction transaction = connection.BeginTransaction("ObtenerPedido");
            cmd.Transaction = transaction;
            cmd.Connection = connection;
            try
            {

                // The overload receives the fully prepared command, which is bound to the
                // connection and the transaction, and it builds its query on that command.
                dt = ObtenerPedido(cmd, idLicencia, idUsuario, idPedido);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            finally
            {
                // Closing happens even after a logged error, so the connection is not left open on
                // the failure path.
                connection?.Close();
                cmd?.Dispose();
            }

            // The caller cannot tell a missing order from a logged error, because both can come
            // back as an empty table.
            return dt;
        }
    }
}

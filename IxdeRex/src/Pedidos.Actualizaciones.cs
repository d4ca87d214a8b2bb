/*
 * Reads and changes order records in the license's database: it returns DataTables, single values
 * and success flags, mostly through the Sql helper. Most methods run one query or stored procedure
 * inside a try, log any exception through Sql.RegistrarError with the license and user ids, and
 * then return a fallback such as an empty table, false, 0, -1, an empty string or a default
 * DateTime, so callers have to check the result. ActualizarPorcDescuento,
 * ActualizarPorcDescuentoAgil and AgregarPedidoConDatosExtra open their own connection and
 * transaction, run several steps on one reused SqlCommand, commit only after every step succeeds
 * and roll back otherwise.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static partial class Pedidos
    {
        /// <summary>
        /// Returns the order joined to its fee receipt, client, warehouse, company and status. The
        /// joins to those tables are inner joins, so an order with no matching receipt
        /// (rh.IdDocumento = IdPedido) gets no rows, and it gets one row per receipt if several
        /// point at it. On an error the result is a new DataTable with no columns, so check
        /// Rows.Count before reading any column by name.
        /// </summary>
        public static DataTable ObtenerPedidoRecibosHonorarios(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();

            try
            {
                // Vendor and user are left joins, so UsuarioVendedor is NULL when the order has no
                // vendor. ModalidadPago is stored as text: '1' comes back as CREDITO, '2' as
                // CONTADO and any other value unchanged. The three cancellation columns are turned
                // from NULL into empty strings so callers can read them as strings.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT    
	                                                        rh.IdReciboHonorarios, ped.IdPedido, ped.IdAlmacen, alm.Almacen, ped.IdCliente, cli.NumeroCliente, cli.RazonSocial AS RazonSocialCliente, 
	                                                        cli.AliasCliente, cli.CorreoContacto AS CorreoContactoCliente,ped.IdVendedor, usu.Usuario AS UsuarioVendedor, ped.FechaHoraAlta, 
	                                                        ped.FechaHoraCambio, ped.SubTotal, ped.ImporteTotal, ped.ImporteImpuestos, ped.ImporteImpuestoEspeciales, ped.CantidadProductos, 
	                                                        ep.EstatusPedido, ped.IdEstatusPedido, ped.Referencia, ped.Pagado, 
	                                                        CASE ped.ModalidadPago 
		                                                        WHEN '1' THEN 'CREDITO' 
		                                                        WHEN '2' THEN 'CONTADO' 
		                                                        ELSE ped.ModalidadPago 
	                                                        END AS ModalidadPago, 
	                                                        alm.IdEmpresa, emp.Nombre AS NombreEmpresa, ped.PorcDescuentoCliente, rh.Folio, rh.ImpuestosRetenidosIVA, rh.ImpuestosRetenidosISR, 
	                                                        rh.ImporteTotal AS ImporteTotalRH, rh.FechaHoraAlta AS FechaHoraRH, rh.ImpuestosRetenidosISR_RTP, ped.ClaveMonedaExtranjera, 
	                                                        ped.ValorTipoCambio, rh.ClaveFormaPago, rh.DescripcionFormaPago, rh.ClaveMetodoPago, rh.DescripcionMetodoPago, rh.ClaveUsoCFDI, 
	                                                        rh.DescripcionUsoCFDI, rh.UUID, ped.CorreoEnvioPDF, rh.ClaveRegimenFiscal, ISNULL(rh.ClaveMotivoCancelacion, '') ClaveMotivoCancelacion,
	                                                        ISNULL(rh.DescripcionMotivoCancelacion, '') DescripcionMotivoCancelacion, ISNULL(rh.UUIDSustitucion, '') UUIDSustitucion
                                                        FROM dbo.Pedidos ped 
                                                        JOIN dbo.Clientes cli ON ped.IdCliente = cli.IdCliente 
                                                        JOIN dbo.Almacenes alm ON ped.IdAlmacen = alm.IdAlmacen 
                                                        JOIN dbo.Empresas emp ON alm.IdEmpresa = emp.IdEmpresa 
                                                        LEFT JOIN dbo.Vendedores ven ON ped.IdVendedor = ven.IdVendedor 
                                                        JOIN dbo.EstatusPedidos ep ON ped.IdEstatusPedido = ep.IdEstatusPedido 
                                                        LEFT JOIN dbo.Usuarios usu ON ven.IdUsuario = usu.IdUsuario 
                                                        JOIN dbo.RecibosHonorarios rh ON ped.IdPedido = rh.IdDocumento
                                                        WHERE IdPedido = @IdPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// The receipt stores its order id in IdDocumento, and the query exposes it as IdPedido.
        /// The result has one column; it is empty when no receipt has that id, and it has no
        /// columns at all when the query throws.
        /// </summary>
        public static DataTable ObtenerIdPedidoDesdeIdRecibosHonorarios(int idLicencia, int idUsuario, int idReciboHonorarios)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"select IdDocumento AS IdPedido from RecibosHonorarios WHERE IdReciboHonorarios = @IdReciboHonorarios",
                    new Sql.Parametro("@IdReciboHonorarios", SqlDbType.Int, idReciboHonorarios));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// Passes the order, the user and the accounting document id to MarcarComoEnviadoCONTPAQ.
        /// True only means that no exception was raised, not that a row changed.
        /// </summary>
        public static bool MarcarComoEnviadoCONTPAQ(int idLicencia, int idUsuario, int idPedido, int idDocumentoCONTPAQ)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarComoEnviadoCONTPAQ",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdDocumentoCONTPAQ", SqlDbType.Int, idDocumentoCONTPAQ));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Same parameters as MarcarComoEnviadoCONTPAQ but through the
        /// MarcarComoEnviadoPedidoCONTPAQ procedure; the result has the same meaning.
        /// </summary>
        public static bool MarcarComoEnviadoPedidoCONTPAQ(int idLicencia, int idUsuario, int idPedido, int idDocumentoCONTPAQ)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarComoEnviadoPedidoCONTPAQ",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdDocumentoCONTPAQ", SqlDbType.Int, idDocumentoCONTPAQ));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }
        /// <summary>
        /// The Enviando flag goes to the procedure as a bit, so one call sets it (true) and another
        /// clears it (false); what the flag does is left to the procedure.
        /// </summary>
        public static bool MarcarPedidoEnviando(int idLicencia, int idUsuario, int idPedido, bool Enviando)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarPedidoEnviando",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Changes the order's discount percentage and recalculates its totals as one unit: both
        /// procedures run on one connection inside one transaction. If the recalculation fails, the
        /// rollback also undoes the discount change, so the order is never left with a new
        /// percentage and old totals.
        /// </summary>
        public static bool ActualizarPorcDescuento(int idLicencia, int idUsuario, int idPedido, decimal porcDescuento)
        {
            // Opening the connection and starting the transaction happen before the try, so an
            // error in these lines reaches the caller instead of being logged and turned into
            // false.
            SqlCommand sqlCommand = new SqlCommand();
            SqlConnection sqlConnection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlConnection.Open();
            SqlTransaction sqlTransaction = sqlConnection.BeginTransaction("ActualizarPorcDescuento");
            sqlCommand.Transaction = sqlTransaction;
            sqlCommand.Connection = sqlConnection;

            try
            {
                // The same command object runs both procedures, so its parameters are cleared
                // before each setup.
                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "ActualizarPorcDescuentoPedido";
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                sqlCommand.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = porcDescuento;
                sqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();
                // The recalculation runs on the same transaction after the update, so it reads the
                // new, still uncommitted percentage.
                sqlCommand.CommandText = "RecalcularPedidoConfImpu";
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                sqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                sqlCommand.ExecuteNonQuery();

                sqlTransaction.Commit();

                return true;
            }
            catch (Exception ex)
            {
                // Rollback comes before logging, so the failed changes are undone whether or not
                // the logging call works.
                sqlTransaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
            finally
            {
                // The finally block closes the connection and disposes the command on success and
                // on failure.
                sqlConnection.Close();
                sqlCommand.Dispose();
            }
        }
        /// <summary>
        /// Like ActualizarPorcDescuento, but it also rebuilds the tax rows of every detail line for
        /// the new percentage and returns the refreshed order and its details through the out
        /// tables. Every read and write uses this method's transaction. When it returns false,
        /// ignore the out tables: they may be empty, or dtPedido may hold data read inside the
        /// transaction that was rolled back.
        /// </summary>
        public static bool ActualizarPorcDescuentoAgil(int idLicencia, int idUsuario, int idPedido, bool EsPedido, decimal porcDescuento,
            bool DesglosarImpuestosCliente, string RFCCliente, out DataTable dtPedido, out DataTable dtDetallePedido)
        {
            // The out tables start empty so that they are set even if the method fails early.
            dtPedido = new DataTable();
            dtDetallePedido = new DataTable();
            SqlCommand sqlCommand = new SqlCommand();
            SqlConnection sqlConnection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlConnection.Open();
            SqlTransaction sqlTransaction = sqlConnection.BeginTransaction("ActualizarPorcDescuento");
            sqlCommand.Transaction = sqlTransaction;
            sqlCommand.Connection = sqlConnection;

            try
            {
                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "ActualizarPorcDescuentoPedido";
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                sqlCommand.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = porcDescuento;
                sqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                sqlCommand.ExecuteNonQuery();

                // The detail is read through the same command, so it sees the discount just
                // written inside the uncommitted transaction.
                DataTable dtDetallePedidoLocal = DetallePedido.ObtenerDetallePedido(sqlCommand, idLicencia, idUsuario, idPedido);
                foreach (DataRow rDetallePedido in dtDetallePedidoLocal.Rows)
                {
                    // A line's tax rows are added again only when deleting its old rows reports
                    // success; a line whose delete returns false keeps no new tax rows and the
                    // loop goes on to the next line.
                    bool eliminado = DetallePedidoImpuestos.EliminarDetallePedidoImpuestos(sqlCommand, idLicencia, idUsuario, Convert.ToInt32(rDetallePedido["IdDetallePedido"]));
                    if (eliminado)
                        DetallePedidoImpuestos.AgregarDetallePedidoImpuestos(sqlCommand, idLicencia, idUsuario, Convert.ToInt32(rDetallePedido["IdDetallePedido"]), Convert.ToInt32(rDetallePedido["IdProducto"]),
                            Convert.ToDecimal(rDetallePedido["Cantidad"]), Convert.ToDecimal(rDetallePedido["PrecioUnitarioOriginal"] == DBNull.Value ? rDetallePedido["PrecioUnitario"] : rDetallePedido["PrecioUnitarioOriginal"])
                        , Convert.ToDecimal(rDetallePedido["PorcDescuento"]), Convert.ToDecimal(rDetallePedido["PorcDescuentoCliente"]), porcDescuento
                        , rDetallePedido["Observaciones"].ToString(), DesglosarImpuestosCliente, Convert.ToBoolean(rDetallePedido["DesglosarImpuestos"]), Convert.ToDecimal(rDetallePedido["CantidadFiscal"]),
                        Convert.ToDecimal(rDetallePedido["ValorTipoCambio"]), Convert.ToDecimal(rDetallePedido["CantidadBase"]), Convert.ToDecimal(rDetallePedido["ValorTipoCambioPrecio"]), RFCCliente, 0);
                }

                // The helpers above got this same command, so its parameters are cleared before
                // the recalculation is set up; the recalculation runs after the tax rows are
                // rebuilt so the totals include them.
                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "RecalcularPedidoConfImpu";
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                sqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                sqlCommand.ExecuteNonQuery();

                // Both tables are read before the commit and through the transaction, so they show
                // the recalculated totals that the commit is about to save.
                dtPedido = ObtenerPedidoAgil(sqlCommand, idLicencia, idUsuario, idPedido);
                dtDetallePedido = DetallePedido.ObtenerDetallePedidoAgil(sqlCommand, idLicencia, idUsuario, idPedido);

                sqlTransaction.Commit();

                return true;
            }
            catch (Exception ex)
            {
                sqlTransaction.Rollback();
                // Errors from this method are logged under their own source name, not the shared
                // one.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.ActualizarPorcDescuentoAgil.cs");
                return false;
            }
            finally
            {
                sqlConnection.Close();
                sqlCommand.Dispose();
            }
        }

        /// <summary>
        /// The observations text goes to the procedure as NVarChar; true only means that no
        /// exception was raised.
        /// </summary>
        public static bool ActualizarObservaciones(int idLicencia, int idUsuario, int idPedido, string observaciones)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarObservacionesPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, observaciones));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// The payment method is stored as text; ObtenerPedidoRecibosHonorarios reads '1' as
        /// CREDITO and '2' as CONTADO, so the caller chooses which code to send.
        /// </summary>
        public static bool ActualizarModalidadPago(int idLicencia, int idUsuario, int IdPedido, string ModalidadPago)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarModalidadPagoPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@ModalidadPago", SqlDbType.NVarChar, ModalidadPago));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Sets or clears the cash-close flag of one order, chosen by id.
        /// </summary>
        public static bool ActualizarCorteCajaPedido(int idLicencia, int idUsuario, int idPedido, bool corteCaja)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarCorteCajaPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }
        /// <summary>
        /// Sends the first and last order ids to the procedure, which decides which orders in that
        /// range to change; both bounds are passed exactly as given.
        /// </summary>
        public static bool ActualizarCorteCajaPorLotePedidos(int idLicencia, int idUsuario, int idPedidoIni, int idPedidoFin, bool corteCaja)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarCorteCajaPorLotePedidos",
                    new Sql.Parametro("@IdPedidoIni", SqlDbType.Int, idPedidoIni),
                    new Sql.Parametro("@IdPedidoFin", SqlDbType.Int, idPedidoFin),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }
        /// <summary>
        /// Picks the order by series and folio instead of by id.
        /// </summary>
        public static bool ActualizarCorteCajaPedidoPorSerieFolio(int idLicencia, int idUsuario, string serie, int folio, bool corteCaja)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarCorteCajaPedidoPorSerieFolio",
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, folio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }
        /// <summary>
        /// Range form of the series-and-folio update: the procedure gets one series and a folio
        /// span.
        /// </summary>
        public static bool ActualizarCorteCajaPorLotePedidosPorSerieFolio(int idLicencia, int idUsuario, string serie, int folioIni, int folioFin, bool corteCaja)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarCorteCajaPorLotePedidosPorSerieFolio",
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@FolioIni", SqlDbType.Int, folioIni),
                    new Sql.Parametro("@FolioFin", SqlDbType.Int, folioFin),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// The procedure stamps the print time and returns it as a scalar, which is converted to
        /// DateTime. A null scalar becomes DateTime.MinValue; a DBNull or a failed call is logged
        /// and also gives DateTime.MinValue, so callers can test for that value. The user id is
        /// used only for logging.
        /// </summary>
        public static DateTime ActualizarFechaHoraImpresion(int idLicencia, int idUsuario, int IdPedido)
        {
            DateTime FechaHoraImpresion = new DateTime();
            try
            {
                FechaHoraImpresion = Convert.ToDateTime(Sql.ObtenerEscalar(idLicencia, "ActualizarFechaHoraImpresionPedido", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido)));
                return FechaHoraImpresion;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return FechaHoraImpresion;
            }
        }

        /// <summary>
        /// A direct UPDATE with no row count check, so true is returned even when no order has that
        /// id.
        /// </summary>
        public static bool ActualizarCajaPago(int idLicencia, int idUsuario, int IdCajaPago, int IdPedido)
        {
            bool valor;
            try
            {
                Sql.EjecutarQuery(idLicencia,
                    @"UPDATE Pedidos SET IdCajaPago = @IdCajaPago 
                     WHERE IdPedido = @IdPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@IdCajaPago", SqlDbType.Int, IdCajaPago));
                valor = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                valor = false;
            }

            return valor;
        }

        /// <summary>
        /// Convert.ToString turns a null or DBNull scalar into an empty string, so a missing order,
        /// NULL observations and a logged error all give "".
        /// </summary>
        public static string ObtenerObservaciones(int idLicencia, int idUsuario, int idPedido)
        {
            string observaciones = "";

            try
            {
                observaciones = Convert.ToString(Sql.ObtenerEscalar(idLicencia, "ObtenerObservacionesPedido", CommandType.StoredProcedure,
                    new Sql.Parametro("IdPedido", SqlDbType.Int, idPedido)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return observaciones;
        }

        /// <summary>
        /// Convert.ToInt32 turns a missing row (null scalar) into 0. A NULL IdCaja comes back as
        /// DBNull, which makes Convert throw; that error is logged and 0 is returned, so 0 stands
        /// for all three cases.
        /// </summary>
        public static int ObtenerIdCaja(int idLicencia, int idUsuario, int idPedido)
        {
            int retorno = 0;

            try
            {
                retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia,
                    "SELECT IdCaja FROM Pedidos WHERE IdPedido = @IdPedido", CommandType.Text,
                    new Sql.Parametro("IdPedido", SqlDbType.Int, idPedido)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return retorno;
        }
        /// <summary>
        /// Creates an order and its extra data as one unit: AgregarPedido2 returns the new id, and
        /// AgregarPedidoExtra then saves the photos, coordinates, completion time, paths and URLs
        /// under that id. It returns the new id, or -1 when any step fails and both inserts are
        /// rolled back.
        /// </summary>
        public static int AgregarPedidoConDatosExtra(int idLicencia, int idUsuario, int idAlmacen, int idCliente,
           int idEstatusPedido, string referencia, int idVendedor, byte[] fotoA, byte[] fotoD, float latA, float lonA,
           float latD, float lonD, DateTime fechaHora, DateTime fechaHoraTermino, string serie, int folio, int idCaja, bool corteCaja,
           string rutaFotoA, string rutaFotoD, string urlFotoA, string urlFotoD, string claveMonedaExtranjera, decimal valorTipoCambio, string ClaveMonedaBase, bool EsPedido = false)
        {
            // Opening the connection and starting the transaction happen before the try, so an
            // error here reaches the caller instead of returning -1.
            SqlCommand sqlCommand = new SqlCommand();
            SqlConnection sqlConnection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlConnection.Open();
            SqlTransaction sqlTransaction = sqlConnection.BeginTransaction("AgregarPedidoConDatosExtra");
            sqlCommand.Transaction = sqlTransaction;
            sqlCommand.Connection = sqlConnection;
            int idPedido = 0;

            try
            {
                sqlCommand.CommandText = "AgregarPedido2";
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                sqlCommand.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                sqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                sqlCommand.Parameters.Add("@IdEstatusPedido", SqlDbType.Int).Value = idEstatusPedido;
                sqlCommand.Parameters.Add("@Referencia", SqlDbType.NVarChar).Value = referencia;
                sqlCommand.Parameters.Add("@IdVendedor", SqlDbType.Int).Value = idVendedor;
                sqlCommand.Parameters.Add("@ClaveMonedaExtranjera", SqlDbType.NVarChar).Value = claveMonedaExtranjera;
                sqlCommand.Parameters.Add("@ValorTipoCambio", SqlDbType.Money).Value = valorTipoCambio;
                sqlCommand.Parameters.Add("@FechaHora", SqlDbType.DateTime).Value = fechaHora;
                sqlCommand.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = serie;
                sqlCommand.Parameters.Add("@Folio", SqlDbType.Int).Value = folio;
                sqlCommand.Parameters.Add("@IdCaja", SqlDbType.Int).Value = idCaja;
                sqlCommand.Parameters.Add("@CorteCaja", SqlDbType.Int).Value = corteCaja;
                sqlCommand.Parameters.Add("@EsPedido", SqlDbType.Bit).Value = EsPedido;
                sqlCommand.Parameters.Add("@ClaveMonedaBase", SqlDbType.NVarChar).Value = ClaveMonedaBase;
                // ExecuteScalar reads the first column of the first row that the procedure returns
                // as the new id; a null result becomes 0.
                idPedido = Convert.ToInt32(sqlCommand.ExecuteScalar());

                // Parameters are cleared because the command is reused for the second procedure.
                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "AgregarPedidoExtra";
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                // A null or zero-length photo is saved as NULL: SequenceEqual with an empty array
                // is true only when fotoA has no bytes, so new byte[0] stores NULL while a 1-byte
                // array is stored as is.
                if (fotoA == null || fotoA.SequenceEqual(new byte[] { })) sqlCommand.Parameters.Add("@FotoA", SqlDbType.Image).Value = DBNull.Value;
                else sqlCommand.Parameters.Add("@FotoA", SqlDbType.Image).Value = fotoA;
                if (fotoD == null || fotoD.SequenceEqual(new byte[] { })) sqlCommand.Parameters.Add("@FotoD", SqlDbType.Image).Value = DBNull.Value;
                else sqlCommand.Parameters.Add("@FotoD", SqlDbType.Image).Value = fotoD;
                sqlCommand.Parameters.Add("@LatA", SqlDbType.Float).Value = latA;
                sqlCommand.Parameters.Add("@LonA", SqlDbType.Float).Value = lonA;
                sqlCommand.Parameters.Add("@LatD", SqlDbType.Float).Value = latD;
                sqlCommand.Parameters.Add("@LonD", SqlDbType.Float).Value = lonD;
                sqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                sqlCommand.Parameters.Add("@FechaHoraTermino", SqlDbType.DateTime).Value = fechaHoraTermino;
                sqlCommand.Parameters.Add("@RutaFotoA", SqlDbType.NVarChar).Value = rutaFotoA;
                sqlCommand.Parameters.Add("@RutaFotoD", SqlDbType.NVarChar).Value = rutaFotoD;
                sqlCommand.Parameters.Add("@UrlFotoA", SqlDbType.NVarChar).Value = urlFotoA;
                sqlCommand.Parameters.Add("@UrlFotoD", SqlDbType.NVarChar).Value = urlFotoD;
                sqlCommand.ExecuteNonQuery();

                // The commit happens only after both procedures succeed, so an order never stays
                // without its extra row.
                sqlTransaction.Commit();
            }
            catch (Exception ex)
            {
                sqlTransaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                // The id already read from AgregarPedido2 is dropped because its insert was rolled
                // back.
                idPedido = -1;
            }
            finally
            {
                sqlConnection.Close();
                sqlCommand.Dispose();
            }

            return idPedido;
        }

        /// <summary>
        /// Filters the sales view by the user as seller, so idUsuario is both the filter and the
        /// user logged on errors. A row is kept when its balance is above zero (a NULL balance
        /// counts as 0) or when ConMovtosCte is 0; for example Saldo NULL with ConMovtosCte 1 is
        /// left out.
        /// </summary>
        public static DataTable ObtenerPedidosExtrasConSaldo(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwReporteVentasExtras WHERE (ISNULL(Saldo, 0) > 0 OR ConMovtosCte = 0) AND IdUsuarioVendedor = @IdUsuario ORDER BY ReferenciaDocumento",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// BETWEEN compares the full FechaHoraAlta and includes both ends, so a fechaFinal of
        /// midnight leaves out sales later that day; for example an order at 10:30 on the final day
        /// is not returned. When idEmpresa is 0, every company matches; any other value matches
        /// that company only, and rows with a NULL IdEmpresa then drop out because they count as 0.
        /// </summary>
        public static DataTable ObtenerPedidosExtras(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal
            , int idEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * 
                            FROM vwReporteVentasExtras 
                            WHERE IdUsuarioVendedor = @IdUsuario AND FechaHoraAlta BETWEEN @FechaInicial AND @FechaFinal
                            AND ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa, 0) ELSE @IdEmpresa END
                            ORDER BY FechaHoraAlta ",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// The reference goes to the procedure as NVarChar; true only means that no exception was
        /// raised.
        /// </summary>
        public static bool ActualizarReferencia(int idLicencia, int idUsuario, int idPedido, string referencia)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarReferenciaPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Referencia", SqlDbType.NVarChar, referencia));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Style 112 formats FechaHoraAlta as a date with no time, and the cast turns it back into
        /// midnight of that day. So an order at 15:00 on the final day matches a fechaFinal of
        /// midnight, while a fechaInicial with a time, such as 08:00, leaves out every order on
        /// that first day. The balance filter is the same as in ObtenerPedidosExtrasConSaldo.
        /// </summary>
        public static DataTable ObtenerPedidosExtrasConSaldoPorFechas(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwReporteVentasExtras WHERE (ISNULL(Saldo, 0) > 0 OR ConMovtosCte = 0) AND IdUsuarioVendedor = @IdUsuario AND CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial and @FechaFinal ORDER BY ReferenciaDocumento",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return dt;
        }

        /// <summary>
        /// Same date truncation and seller filter as ObtenerPedidosExtrasConSaldoPorFechas, but
        /// with no balance filter, so paid sales are included.
        /// </summary>
        public static DataTable ObtenerPedidosExtrasPorFechas(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwReporteVentasExtras WHERE IdUsuarioVendedor = @IdUsuario AND CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial and @FechaFinal ORDER BY ReferenciaDocumento",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return dt;
        }

    }
}

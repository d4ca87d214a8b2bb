/*
 * Reads orders (pedidos) from the database that idLicencia selects, and changes one order's
 * status. The reads serve client searches, the pending cash closing of a register, breakdowns of
 * payments by form of payment, permission-scoped listings and reprinting. Every read goes through
 * Sql.ObtenerDTDesdeSP or Sql.ObtenerDTDesdeQuery with bound parameters. Many filters treat 0,
 * NULL or an empty string as "no filter". Errors raised inside each method's try block are logged
 * through Sql.RegistrarError with idLicencia and idUsuario, and the caller gets an empty table,
 * -1000000 or false instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;

namespace IxdeRex
{
    public static partial class Pedidos
    {
        /// <summary>
        /// Returns the first column of the first row that ObtenerSaldoPedidoPorIdPedido produces as
        /// the order's balance. -1000000 means "no value" both when the procedure returns no rows
        /// and when anything throws, so callers must check for it before treating the result as an
        /// amount.
        /// </summary>
        public static decimal SaldoPedidoPorIdPedido(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dtSaldoPedido = new DataTable();
            try
            {
                dtSaldoPedido = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerSaldoPedidoPorIdPedido", new Sql.Parametro("IdPedido", SqlDbType.Int, idPedido));
                // Only the first cell is read. If that cell is DBNull, Convert.ToDecimal throws,
                // the catch runs, and the method also returns -1000000.
                if (dtSaldoPedido.Rows.Count > 0) { return Convert.ToDecimal(dtSaldoPedido.Rows[0][0]); }
                return -1000000; // Si no hay valores retorno negativo.
            }
            catch (Exception ex) { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs"); return -1000000; }
        }

        /// <summary>
        /// Changes the order's status by calling CambiarEstatusPedido inside a local transaction,
        /// passing the order id, the literal status id 3 and the acting user id, and reports the
        /// outcome as a bool. This method itself does nothing else to the order.
        /// </summary>
        public static bool MarcarPedidoFacturadoComoCanceladoSinNC(int idLicencia, int idUsuario, int idPedido)
        {
            using (SqlCommand comm = new SqlCommand())
            {
                // The using blocks dispose the command and the connection on every exit, including
                // the return statements inside both try and catch.
                using (SqlConnection con = new SqlConnection(Sql.obtenerCadConexion(idLicencia)))
                {
                    // Opening the connection and beginning the transaction happen outside the try,
                    // so a failure here reaches the caller as an exception instead of returning
                    // false.
                    con.Open();
                    SqlTransaction transaccion = con.BeginTransaction("MarcarPedidoFactComoCancelado");
                    // The command has to carry the transaction before it executes, because ADO.NET
                    // refuses to run a command without it on a connection that has a pending local
                    // transaction.
                    comm.Transaction = transaccion;
                    comm.Connection = con;
                    try
                    {
                        // Cambiamos el estatus del pedido a cancelado.
                        comm.CommandText = "CambiarEstatusPedido";
                        comm.CommandType = CommandType.StoredProcedure;
                        comm.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                        // The status is passed as a literal id.
                        // ObtenerPedidosCanceladosParaCorteCaja instead looks up the cancelled
                        // status by the name 'CANCELADO' in EstatusPedidos, so both depend on that
                        // table staying consistent.
                        comm.Parameters.Add("@IdEstatusPedido", SqlDbType.Int).Value = 3;
                        comm.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                        comm.ExecuteNonQuery();

                        // The commit happens only after the procedure returns. An exception
                        // anywhere before this point goes to the rollback, which leaves the stored
                        // status unchanged.
                        transaccion.Commit();
                        // Finaliza la transacción
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // After rolling back, the error is logged and the method returns false, so
                        // the exception never reaches the caller.
                        transaccion.Rollback();
                        Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs"); return false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns whatever ObtenerPedidoExtraPorIdPedido yields for the order. If the call fails,
        /// the empty table created above is returned, so callers see zero rows rather than an
        /// error.
        /// </summary>
        public static DataTable ObtenerExtraPedido(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPedidoExtraPorIdPedido", new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Searches vwPedidos within a single company. A null or 0 IdCliente disables the client
        /// filter, and an empty NumeroCliente disables the number filter. RazonSocialCliente is
        /// matched as a substring. Example: IdCliente 0, NumeroCliente "" and RazonSocialCliente
        /// "SOL" return every order of IdEmpresa whose business name contains SOL.
        /// </summary>
        public static DataTable ObtenerPedidosPorIdCliente(int idLicencia, int idUsuario, int? IdCliente, string NumeroCliente, string RazonSocialCliente, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // When a filter is off, its CASE compares the column with itself. That matches
                // every non-NULL value, but rows where IdCliente or NumeroCliente is NULL never
                // pass the comparison.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "" +
                    "SELECT * FROM vwPedidos " +
                    "WHERE IdCliente = (CASE WHEN @IdCliente IS NULL THEN IdCliente WHEN @IdCliente = 0 THEN IdCliente ELSE @IdCliente END) " +
                        "AND NumeroCliente = (CASE WHEN @NumeroCliente = '' THEN NumeroCliente ELSE @NumeroCliente END) " +
                        "AND RazonSocialCliente LIKE '%' + @RazonSocialCliente + '%' AND IdEmpresa = @IdEmpresa",
                        new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                        new Sql.Parametro("@NumeroCliente", SqlDbType.NVarChar, NumeroCliente),
                        new Sql.Parametro("@RazonSocialCliente", SqlDbType.NVarChar, RazonSocialCliente),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerPedidosConPagosParaCorteCaja(int idLicencia, int idUsuario, DateTime FechaAlta, int IdCaja, bool IncluirVentasCredito)
        {
            DataTable dt;
            try
            {
                // Without credit sales, an order needs at least one row in Pagos. Orders with no
                // payments get NULL for ConteoPagos from the left join, and NULL > 0 does not pass
                // the filter.
                if(IncluirVentasCredito == false)
                {
                    // An order belongs to a register either through IdCaja, when IdCajaPago is
                    // NULL, or through IdCajaPago, when it was paid at another register. The
                    // register join, the Turnos join and the last filter all follow that rule.
                    // Saldo adds up the MovtosClientes rows of document type 1 for the order and
                    // is 0 when there are none. FechaPago is the timestamp of the payment with the
                    // lowest IdPago. Example: an order created at register 1 and paid at register
                    // 2 shows up for @IdCaja 2 when that first payment falls inside register 2's
                    // open shift.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT " +
	                                                        "ped.*, " +
	                                                        "ISNULL(mc.Saldo, 0) as Saldo,"+
	                                                        "tur.* " +
                                                        "FROM vwPedidos ped " +
                                                        "LEFT JOIN vwCajas c on (ped.IdCaja = c.IdCaja AND PED.IdEmpresa = C.IdEmpresa AND PED.IdAlmacen = C.IdAlmacen AND ped.IdCajaPago IS NULL) OR (ped.IdCajaPago = c.IdCaja AND PED.IdEmpresa = C.IdEmpresa) " +
                                                        "LEFT JOIN ( " +
	                                                        "SELECT IdReferenciaDocumento, IdTipoDocumento, ISNULL(SUM(Importe), 0) AS Saldo " +
                                                            "FROM dbo.MovtosClientes " +
                                                            "GROUP BY IdReferenciaDocumento, IdTipoDocumento " +
                                                        ") as mc ON mc.IdReferenciaDocumento = ped.IdPedido and mc.IdTipoDocumento = 1 " +
                                                        "LEFT JOIN ( " +
	                                                        "SELECT IdReferencia, SUM(Importe) AS Importe, COUNT(*) as ConteoPagos, (SELECT FechaHora FROM Pagos WHERE IdPago = MIN(P.IdPago)) FechaPago " +
	                                                        "FROM Pagos P " +
	                                                        "GROUP BY IdReferencia " +
                                                        ") as p ON ped.IdPedido = p.IdReferencia " +
                                                        "LEFT JOIN Turnos tur ON CASE WHEN ped.IdCajaPago IS NULL THEN ped.IdCaja ELSE ped.IdCajaPago END = tur.IdCaja " +
                                                        "WHERE ped.CorteCaja = 0 "+
		                                                        "and c.TipoCaja = 1 " +
		                                                        "and p.ConteoPagos > 0 " +
		                                                        "and tur.FechaHoraCierreCaja IS NULL " +
		                                                        "AND ((PED.FechaHoraAlta BETWEEN TUR.FechaHoraAperturaCaja AND @FechaAlta) OR (ped.IdCajaPago = @IdCaja AND P.FechaPago BETWEEN TUR.FechaHoraAperturaCaja AND @FechaAlta)) " +
		                                                        "and  ((ped.IdCaja = @IdCaja AND ped.IdCajaPago IS NULL) OR (ped.IdCajaPago = @IdCaja))",
		                                                        new Sql.Parametro("@FechaAlta", SqlDbType.DateTime, FechaAlta),
		                                                        new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja)
		                                                        );
                } else
                {
                    // Orders whose ModalidadPago is 'CREDITO' pass even with no payments. Their
                    // FechaPago is then NULL, so they can only qualify through FechaHoraAlta
                    // falling between the shift opening and @FechaAlta.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT " +
	                            "ped.*, " +
	                            "ISNULL(mc.Saldo, 0) as Saldo,"+
	                            "tur.* " +
                            "FROM vwPedidos ped " +
                            "LEFT JOIN vwCajas2 c on (ped.IdCaja = c.IdCaja AND PED.IdEmpresa = C.IdEmpresa AND PED.IdAlmacen = C.IdAlmacen AND ped.IdCajaPago IS NULL) OR (ped.IdCajaPago = c.IdCaja AND PED.IdEmpresa = C.IdEmpresa) " +
                            "LEFT JOIN ( " +
	                            "SELECT IdReferenciaDocumento, IdTipoDocumento, ISNULL(SUM(Importe), 0) AS Saldo " +
                                "FROM dbo.MovtosClientes " +
                                "GROUP BY IdReferenciaDocumento, IdTipoDocumento " +
                            ") as mc ON mc.IdReferenciaDocumento = ped.IdPedido and mc.IdTipoDocumento = 1 " +
                            "LEFT JOIN ( " +
	                            "SELECT IdReferencia, SUM(Importe) AS Importe, COUNT(*) as ConteoPagos, (SELECT FechaHora FROM Pagos WHERE IdPago = MIN(P.IdPago)) AS FechaPago " +
	                            "FROM Pagos P " +
	                            "GROUP BY IdReferencia " +
                            ") as p ON ped.IdPedido = p.IdReferencia " +
                            "LEFT JOIN Turnos tur ON CASE WHEN ped.IdCajaPago IS NULL THEN ped.IdCaja ELSE ped.IdCajaPago END = tur.IdCaja " +
                            "WHERE ped.CorteCaja = 0 " +
		                            "and c.TipoCaja = 1 " +
		                            "and (p.ConteoPagos > 0  or PED.ModalidadPago = 'CREDITO') " +
		                            "and tur.FechaHoraCierreCaja IS NULL " +
		                            "AND ((PED.FechaHoraAlta BETWEEN TUR.FechaHoraAperturaCaja AND @FechaAlta) OR (ped.IdCajaPago = @IdCaja AND P.FechaPago BETWEEN TUR.FechaHoraAperturaCaja AND @FechaAlta)) " +
		                            "and ((ped.IdCaja = @IdCaja AND ped.IdCajaPago IS NULL) OR (ped.IdCajaPago = @IdCaja))",
		                            new Sql.Parametro("@FechaAlta", SqlDbType.DateTime, FechaAlta),
		                            new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja)
		                            );
                }
            }
            catch (Exception ex) { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs"); dt = new DataTable(); }
            // Both branches and the catch assign dt, so the method never returns null. On error
            // the table is empty.
            return dt;
        }

        public static DataTable ObtenerPedidosCanceladosParaCorteCaja(int idLicencia, int idUsuario, DateTime FechaAlta, int IdCaja)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * " +
	                                                        "FROM vwPedidos ped " +
		                                                        "left join vwCajas2 c on ped.IdCaja = c.IdCaja AND PED.IdEmpresa = C.IdEmpresa AND PED.IdAlmacen = C.IdAlmacen " +
		                                                        "LEFT JOIN Turnos tur ON ped.IdCaja = tur.IdCaja " +
	                                                        "WHERE ped.IdCaja = @IdCaja " +
			                                                        "and ped.CorteCaja = 0 " +
			                                                        "and ped.IdEstatusPedido = (select IdEstatusPedido from EstatusPedidos where EstatusPedido = 'CANCELADO') " +
			                                                        "and c.TipoCaja = 1 " +
			                                                        "and tur.FechaHoraCierreCaja IS NULL " +
			                                                        "AND PED.FechaHoraAlta BETWEEN TUR.FechaHoraAperturaCaja AND @FechaAlta",
			                                                        new Sql.Parametro("@FechaAlta", SqlDbType.DateTime, FechaAlta),
			                                                        new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja)
		                                                            );
            }
            catch (Exception ex) { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs"); dt = new DataTable(); }
            return dt;
        }

        /// <summary>
        /// Returns one row per order and payment, with its exchange rate, form of payment, SAT key
        /// and seller, plus the summed Importe and Cambio for that group. Thanks to the left joins,
        /// an order with no payments still appears once, with NULL payment columns and zero
        /// amounts.
        /// </summary>
        public static DataTable ObtenerFormasPagoConTipoCambioPorPedido(int idLicencia, int idUsuario, List<int> IdSPedidos)
        {
            DataTable dt;
            try
            {
                // The "0" default keeps the IN list valid SQL when the list is empty. A null list
                // throws at Count, and the catch turns that into an empty table.
                string IdsPedidos = "0";
                // Example: ids 5, 8 and 13 become "5,8,13". The batch concatenates this text
                // inside @sql, giving IN (5,8,13), because a single bound parameter cannot stand
                // for a list inside IN.
                if (IdSPedidos.Count > 0) IdsPedidos = String.Join(",", IdSPedidos);
                // Inside the literal that becomes @sql, each doubled quote stands for one quote,
                // so ''Por definir'' becomes the text 'Por definir'. The FormasPago join also
                // skips IdFormaPago 0, so payments with a missing or zero form reach the CASE
                // expressions with NULL fp columns and are reported as id 23 and 'Por definir'.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "DECLARE @sql NVARCHAR(MAX) " +
                                                            "SET @sql = '	" +
									                                "SELECT " +
										                                "ped.IdPedido, pag.IdPago, pag.TipoCambio, fp.ClaveSAT, ped.IdVendedor," +
										                                "CASE WHEN fp.IdFormaPago is null THEN 23 WHEN fp.IdFormaPago = 0 THEN 23 ELSE fp.IdFormaPago END AS IdFormaPago, " +
										                                "CASE WHEN fp.FormaPago is null THEN ''Por definir'' WHEN fp.FormaPago = '''' THEN ''Por definir'' ELSE fp.FormaPago END AS FormaPago, " +
										                                "SUM(ISNULL(pag.Importe, 0)) AS Importe," +
                                                                        "SUM(ISNULL(pag.Cambio, 0)) AS Cambio " +
									                                "FROM Pedidos ped " +
										                                "left join Pagos pag ON ped.IdPedido = pag.IdReferencia " +
										                                "left join FormasPago fp ON pag.IdFormaPago = fp.IdFormaPago and pag.IdFormaPago != 0 " +
                                                                "	where ped.IdPedido in (' + @IdsPedidos + ') " +
									                                "GROUP BY ped.IdPedido, pag.IdPago, pag.TipoCambio, fp.IdFormaPago, fp.FormaPago, fp.ClaveSAT, ped.IdVendedor'" +
                                                            "EXEC sp_executesql @sql",
			                                                new Sql.Parametro("@IdsPedidos", SqlDbType.NVarChar, IdsPedidos)
		                                                    );
            }
            catch (Exception ex) { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs"); dt = new DataTable(); }
            return dt;
        }

        /// <summary>
        /// Chooses the scope of the listing by permission, checked in this order, and the first one
        /// granted wins. ConsultarTodasVentas runs the stored procedure for the whole company.
        /// ConsultarPorAlmacenVentas limits the rows to idAlmacen. ConsultarPorCajaVentas limits
        /// the rows to idCaja. Users with none of these also get the stored procedure.
        /// </summary>
        public static DataTable ObtenerPedidosPorPermisoOperConsultaPorEsPedido(int idLicencia, int idUsuario, Boolean EsPedido, int idRol, int? idPedido, string fechaIni, string fechaFin, int? estatusPedido, int? idAlmacen, int? idCaja, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarTodasVentas", 2))
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPedidosPorEsPedidoPorEmpresa"
                        , new Sql.Parametro("@idPedido", SqlDbType.Int, idPedido)
                        , new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni)
                        , new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin)
                        , new Sql.Parametro("@estatusPedido", SqlDbType.Int, estatusPedido)
                        , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        , new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido));
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorAlmacenVentas", 2))
                {
                    // If idAlmacen is null, no query runs and the empty table is returned. The
                    // CAST of style 112 cuts FechaHoraAlta down to its date, so an order made at
                    // 18:45 counts as midnight of that day and falls inside a range whose fechaFin
                    // is that same date. An idPedido or estatusPedido of 0 or null disables that
                    // filter. WITH (NOLOCK) reads the view without taking shared locks.
                    if (idAlmacen != null) { dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPedidos WITH (NOLOCK) WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @fechaIni and @fechaFin and IdPedido = (case when @idPedido = 0 then IdPedido when @idPedido is null then IdPedido else @idPedido end) and IdEstatusPedido = (case when @estatusPedido = 0 then IdEstatusPedido when @estatusPedido is null then IdEstatusPedido else @estatusPedido end) and IdAlmacen = @IdAlmacen and EsPedido = @EsPedido AND IdEmpresa = @IdEmpresa"
                        , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        , new Sql.Parametro("@idPedido", SqlDbType.Int, idPedido)
                        , new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni)
                        , new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin)
                        , new Sql.Parametro("@estatusPedido", SqlDbType.Int, estatusPedido)
                        , new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen)
                        , new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido)); }
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorCajaVentas", 2))
                {
                    // Same query keyed on IdCaja instead of IdAlmacen. A null idCaja likewise
                    // returns the empty table.
                    if (idCaja != null) { dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPedidos WITH (NOLOCK) WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @fechaIni and @fechaFin and IdPedido = (case when @idPedido = 0 then IdPedido when @idPedido is null then IdPedido else @idPedido end) and IdEstatusPedido = (case when @estatusPedido = 0 then IdEstatusPedido when @estatusPedido is null then IdEstatusPedido else @estatusPedido end) and IdCaja = @IdCaja and EsPedido = @EsPedido AND IdEmpresa = @IdEmpresa"
                        , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        , new Sql.Parametro("@idPedido", SqlDbType.Int, idPedido)
                        , new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni)
                        , new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin)
                        , new Sql.Parametro("@estatusPedido", SqlDbType.Int, estatusPedido)
                        , new Sql.Parametro("@IdCaja", SqlDbType.Int, idCaja)
                        , new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido)); }
                }
                else
                {
                    // With no matching permission, the call is identical to the
                    // ConsultarTodasVentas branch, so the permission checks only narrow the
                    // listing for warehouse- or register-scoped roles.
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPedidosPorEsPedidoPorEmpresa"
                        , new Sql.Parametro("@idPedido", SqlDbType.Int, idPedido)
                        , new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni)
                        , new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin)
                        , new Sql.Parametro("@estatusPedido", SqlDbType.Int, estatusPedido)
                        , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        , new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido));
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Exact match on Serie and Folio with no company, status or EsPedido filter, so it may
        /// return orders from several companies. A null Serie compares as unknown in SQL and yields
        /// no rows.
        /// </summary>
        public static DataTable ObtenerPedidoPorSerieFolio(int idLicencia, int idUsuario, string Serie, int Folio)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                            "SELECT * FROM vwPedidos WHERE Serie = @Serie AND Folio = @Folio",
                            new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                            new Sql.Parametro("@Folio", SqlDbType.Int, Folio)
                            );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerPedidoPorEsPedidoPorSerieFolio(int idLicencia, int idUsuario, bool EsPedido, string Serie, int Folio, int IdRol, int IdEmpresa, int IdEstatusPedido)
        {
            DataTable dt = new DataTable();
            try
            {
                // With ConsultarInfoTodasEmpresasWeb granted, IdEmpresa is set to 0, which the
                // query reads as "every company". ISNULL maps orders without a company to 0, so
                // those rows also match.
                bool ConsultarTodasLasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (ConsultarTodasLasEmpresas) IdEmpresa = 0;

                // A null Serie, a Folio of 0 and an IdEstatusPedido of 0 each disable their
                // filter. IdCaja <> 0 drops rows with register 0 or NULL. Example: EsPedido true,
                // Serie null, Folio 0, IdEstatusPedido 0 and company 4 without the permission
                // return every order of company 4 that has a register, newest first.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            "SELECT vp.IdEmpresa, vp.NombreEmpresa, vp.Almacen, vp.Venta, vp.Referencia, vp.CFDI, vp.IdPedido, vp.IdFactura, vp.IdFacturaGlobal, vp.NumeroCliente,\r\n" +
	                                                            "vp.AliasCliente, vp.RazonSocialCliente, vp.UsuarioVendedor, vp.ModalidadPago, vp.FechaHoraAlta, vp.FechaHoraCambio, vp.EstatusPedido,\r\n" +
	                                                            "vp.Pagado, vp.SubTotal, vp.ImporteTotal, vp.CantidadProductos, vp.Observaciones, vp.IdCliente, vp.ClaveMonedaExtranjera, vp.IdAlmacen,\r\n" +
	                                                            "vp.IdCaja, vp.CiudadCliente, vp.FolioFactura, vp.FolioFacturaGlobal, vp.Pedido, vp.Ventas, vp.Serie, vp.Folio\r\n" +
                                                            "FROM vwPedidos vp\r\n" +
                                                                "WHERE vp.EsPedido = @EsPedido\r\n" +
	                                                            "AND vp.Serie = case when @Serie IS NULL then vp.Serie else @Serie end \r\n" +
	                                                            "AND vp.Folio = case when @Folio = 0 then vp.Folio else @Folio end\r\n" +
                                                                "AND ISNULL(vp.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(vp.IdEmpresa,0) ELSE @IdEmpresa END \r\n" +
                                                                "AND ISNULL(vp.IdEstatusPedido,0) = CASE WHEN @IdEstatusPedido = 0 THEN ISNULL(vp.IdEstatusPedido,0) ELSE @IdEstatusPedido END \r\n" +
                                                                "AND vp.IdCaja <> 0\r\n" +
                                                                "ORDER BY vp.FechaHoraAlta DESC"
                            , new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie)
                            , new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido)
                            , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                            , new Sql.Parametro("@Folio", SqlDbType.Int, Folio) 
                            , new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same scoping by company, status and permission as ObtenerPedidoPorEsPedidoPorSerieFolio,
        /// but filtered by a date range instead of series and folio, and it also returns NombreCaja
        /// and ValorTipoCambio.
        /// </summary>
        public static DataTable ObtenerPedidoPorEsPedidoPorRangoFechas(int idLicencia, int idUsuario, bool EsPedido, DateTime fechaIni, DateTime fechaFin, int IdRol, int IdEmpresa, int IdEstatusPedido)
        {
            DataTable dt = new DataTable();
            try
            {
                bool ConsultarTodasLasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (ConsultarTodasLasEmpresas) IdEmpresa = 0;

                // The creation time is reduced to its date before the BETWEEN, so fechaFin
                // includes the whole of that day as long as it carries no time part of its own.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                            "SELECT vp.IdEmpresa, vp.NombreEmpresa, vp.Almacen, vp.Venta, vp.Referencia, vp.CFDI, vp.IdPedido, vp.IdFactura, vp.IdFacturaGlobal, vp.NumeroCliente,\r\n" +
	                                                            "vp.AliasCliente, vp.RazonSocialCliente, vp.UsuarioVendedor, vp.ModalidadPago, vp.FechaHoraAlta, vp.FechaHoraCambio, vp.EstatusPedido,\r\n" +
	                                                            "vp.Pagado, vp.SubTotal, vp.ImporteTotal, vp.CantidadProductos, vp.Observaciones, vp.IdCliente, vp.ClaveMonedaExtranjera, vp.IdAlmacen,\r\n" +
	                                                            "vp.IdCaja, vp.CiudadCliente, vp.FolioFactura, vp.FolioFacturaGlobal, vp.Pedido, vp.Ventas, vp.Serie, vp.Folio, vp.NombreCaja, vp.ValorTipoCambio\r\n" +
                                                            "FROM vwPedidos vp\r\n" +
                                                                "WHERE vp.EsPedido = @EsPedido and CAST(CONVERT(NVARCHAR(10), vp.FechaHoraAlta, 112) AS DATETIME) between @fechaIni and @fechaFin \r\n" +
                                                                "AND ISNULL(vp.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(vp.IdEmpresa,0) ELSE @IdEmpresa END \r\n" +
	                                                            "AND ISNULL(vp.IdEstatusPedido,0) = CASE WHEN @IdEstatusPedido = 0 THEN ISNULL(vp.IdEstatusPedido,0) ELSE @IdEstatusPedido END \r\n" +
                                                                "AND vp.IdCaja <> 0\r\n" +
                                                                "ORDER BY vp.FechaHoraAlta DESC"
                            , new Sql.Parametro("@EsPedido", SqlDbType.Int, EsPedido)
                            , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                            , new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni)
                            , new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin)
                            , new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lists sales (EsPedido = 0) that can be reprinted for one register. The register is
        /// IdCajaPago when it is set and IdCaja otherwise. Only statuses PAGADO, CANCELADO and
        /// FACTURADO are included, the date range is compared by day only, and results come newest
        /// first. A null Serie or Folio matches any value.
        /// </summary>
        public static DataTable ObtenerPedidosParaReimpresion(int idLicencia, int idUsuario, int IdCaja, string Serie, int? Folio, DateTime fechaIni, DateTime fechaFin)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdPedido, FechaHoraAlta, Serie, Folio, RazonSocialCliente, SubTotal, ImporteTotal, Observaciones, Referencia, NumeroDecimalesEmpresa " +
                                                            "FROM vwPedidos " +
                                                                "WHERE EsPedido = 0 " +
                                                                    "AND (CASE WHEN IdCajaPago IS NULL THEN IdCaja ELSE IdCajaPago END = @idCaja)" +
                                                                    "AND Folio = CASE WHEN @folio IS NULL THEN Folio ELSE @folio END\r\n" +
                                                                    "AND Serie = CASE WHEN @serie IS NULL THEN Serie ELSE @serie END\r\n" +
                                                                    "AND EstatusPedido IN ('PAGADO', 'CANCELADO', 'FACTURADO')\r\n" +
                                                                    "AND CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) BETWEEN @fechaIni AND @fechaFin\r\n" +
                                                            "ORDER BY FechaHoraAlta DESC"
                                                            , new Sql.Parametro("@idCaja", SqlDbType.Int, IdCaja)
                                                            , new Sql.Parametro("@serie", SqlDbType.NVarChar, Serie)
                                                            , new Sql.Parametro("@folio", SqlDbType.Int, Folio)
                                                            , new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni)
                                                            , new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin));
            }
            catch (Exception ex) { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs"); }
            // If the query fails, the error is logged and the empty table created at the start is
            // returned.
            return dt;
        }
    }
}

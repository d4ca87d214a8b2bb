/*
 * Reads sales reports and order data from the database and writes single fields of a `Pedidos`
 * row, each method wrapping one call to the `Sql` helper. Every method catches any exception and
 * reports it through `Sql.RegistrarError`. It then returns a neutral value: an empty `DataTable`,
 * `false` or `0`. So a caller cannot tell a failure from an empty result. The two report methods
 * first check the permission `ConsultarInfoTodasEmpresasWeb`; when it is granted, they pass
 * company 0, which the SQL treats as "no company filter". The last three methods look at detail
 * lines whose `ControlExistencia` is above 3, and the pending count and the `TOP(1)` query share
 * one filter, so any row the latter returns is one the former counted.
 */
using System;
using System.Linq;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex
{
    /// <summary>
    /// Clase que contiene los métodos estáticos para administrar Pedidos
    /// </summary>
    public static partial class Pedidos
    {
        /// <summary>
        /// Builds one row per order, with its balance and amount paid as of `FechaPagoHasta`, for
        /// orders created between `fechaInicial` and `fechaFinal`. `idUsuarioVendedor`, not
        /// `idUsuario`, is the user whose stores apply when `soloAlmacenesVendedor` is true.
        /// `idUsuario` is used only for the permission check and error logging.
        /// </summary>
        public static System.Data.DataTable ObtenerReporteVentasComercialConFechaPagoHasta(int idLicencia, int idUsuario, int idUsuarioVendedor, DateTime fechaInicial, DateTime fechaFinal, int? idAlmacen,
            int? idCliente, bool incluyeSaldoCero, DateTime FechaPagoHasta, int IdRol, int idEmpresa, bool soloAlmacenesVendedor)
        {
            // Assigned in both the try and catch branches, so the return always has a table.
            System.Data.DataTable resultadoDatos;
            try
            {
                // When the user's role holds the permission, `idEmpresa` is overwritten with 0,
                // and the query's last condition then accepts every company. Otherwise the
                // caller's `idEmpresa` filters the rows.
                bool mostrarTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                if (mostrarTodasEmpresas == true) idEmpresa = 0;

                // `ImporteTotalMoneda` multiplies the total by `ValorTipoCambio`, treating a rate
                // of 0 as 1: a total of 100 gives 100.0000 at rate 0 and 1750.0000 at rate 17.5.
                // `Saldo` sums (`Importe` × `TipoCambio` − rounding difference) over
                // `MovtosClientes`, whose `FechaHora` is cut to the day with style 112. `Pagos`,
                // by contrast, compare the full `FechaHora`. So with a midnight cutoff, that whole
                // day's movements count but payments later that day do not.
                resultadoDatos = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT pe.FechaHoraAlta, e.IdEmpresa, e.Nombre NombreEmpresa, al.Almacen, pe.IdPedido AS ReferenciaDocumento, 
																'VENTA ' + pe.Serie + ' ' + CAST(pe.Folio AS nvarchar(10)) AS Documento, pe.Referencia, cl.AliasCliente, 
																CAST(CAST(pe.ImporteTotal AS DECIMAL(30, 4)) * case when pe.ValorTipoCambio = 0 then 1 else pe.ValorTipoCambio end AS DECIMAL(30, 4)) as ImporteTotalMoneda, 
																ISNULL(mc.Saldo, 0) AS Saldo, ISNULL(pa.ImportePagado, 0) AS ImportePagado, 
                                                                cl.RazonSocial AS RazonSocialCliente, ve.Usuario AS Vendedor, fa.Serie + ' ' + CAST(fa.Folio AS nvarchar(100)) AS CFDI, pe.ClaveMonedaBase
	                                                        FROM dbo.Pedidos AS pe 
															LEFT OUTER JOIN (SELECT     
																							IdReferenciaDocumento, IdTipoDocumento, CAST(ISNULL(SUM((Importe * TipoCambio) - DiferenciaRedondeoTipoCambio), 0) AS DECIMAL(30, 4)) AS Saldo 
																						FROM dbo.MovtosClientes
																						WHERE CAST(CONVERT(NVARCHAR(10), FechaHora, 112) AS DATETIME) <= @FechaPagoHasta
																						GROUP BY IdReferenciaDocumento, IdTipoDocumento) AS mc ON mc.IdReferenciaDocumento = pe.IdPedido AND mc.IdTipoDocumento = 1 
															LEFT OUTER JOIN dbo.Almacenes AS al ON pe.IdAlmacen = al.IdAlmacen 
															LEFT OUTER JOIN dbo.Empresas e WITH (NOLOCK) ON al.IdEmpresa = e.IdEmpresa 
															left outer join dbo.Clientes AS cl ON pe.IdCliente = cl.IdCliente 
															LEFT OUTER JOIN dbo.TiposDocumentos AS td ON td.IdTipoDocumento = mc.IdTipoDocumento 
															LEFT OUTER JOIN (SELECT     
                                                                                                                        IdReferencia, ISNULL(SUM((Importe - Cambio) * ISNULL(TipoCambio, 0)), 0) AS ImportePagado
                                                                                                                        FROM          dbo.Pagos
																						WHERE FechaHora <= @FechaPagoHasta
																						GROUP BY IdReferencia) AS pa ON pa.IdReferencia = pe.IdPedido 
															LEFT OUTER JOIN dbo.vwVendedores AS ve ON pe.IdVendedor = ve.IdVendedor 
															LEFT OUTER JOIN dbo.Facturas AS fa ON pe.IdPedido = fa.IdDocumento and fa.baja = 0
	                                                        WHERE (
                                                                    (@soloVendedor = 1 and @idAlmacen is null and al.IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
                                                                    or (@idAlmacen is not null and al.IdAlmacen = @idAlmacen) 
                                                                    or (@soloVendedor = 0 and @idAlmacen is null and al.IdAlmacen = al.IdAlmacen)) 
                                                                AND (CAST(CONVERT(nvarchar(10), pe.FechaHoraAlta, 112) as datetime) BETWEEN @FechaInicial AND @FechaFinal)
		                                                        AND (al.IdAlmacen = CASE WHEN @IdAlmacen IS NULL THEN al.IdAlmacen ELSE @IdAlmacen END)
		                                                        AND (pe.IdCliente = CASE WHEN @IdCliente IS NULL THEN pe.IdCliente ELSE @IdCliente END)
		                                                        AND pe.IdEstatusPedido IN (2, 4)
		                                                        AND ((@IncluyeSaldoCero = 1 AND Saldo = Saldo) OR (@IncluyeSaldoCero = 0 AND Saldo > 0)) 
		                                                        AND pe.IdDocumentoCONTPAQ > 0
		                                                        AND ISNULL(e.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(e.IdEmpresa,0) ELSE @IdEmpresa END		
	                                                        ORDER BY FechaHoraAlta",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@IncluyeSaldoCero", SqlDbType.Bit, incluyeSaldoCero),
                    new Sql.Parametro("@FechaPagoHasta", SqlDbType.DateTime, FechaPagoHasta),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor),
                    new Sql.Parametro("@soloVendedor", SqlDbType.Bit, soloAlmacenesVendedor),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }

            catch (Exception ex)
            {
                // The label passed here is only the source text stored with the error. After
                // logging, the caller gets an empty table instead of an exception.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                resultadoDatos = new System.Data.DataTable();
            }

            return resultadoDatos;
        }

        /// <summary>
        /// Builds one row per order detail line, and per matching credit note and `PedidosExtras`
        /// row, for orders in the date range. It adds a sequential `Id` from `ROW_NUMBER` ordered
        /// by creation time; rows with equal times get no fixed order. It uses the same permission
        /// and company rule as the balance report above.
        /// </summary>
        public static System.Data.DataTable ObtenerReporteVentasConDetalleExtras(int idLicencia, int idUsuario, int idUsuarioVendedor, DateTime fechaInicial, DateTime fechaFinal, int? idAlmacen,
            int? idCliente, bool excluirVentasConNC, int IdRol, int idEmpresa, bool soloAlmacenesVendedor)
        {
            System.Data.DataTable resultadoDatos;
            try
            {
                // A granted permission resets `idEmpresa` to 0, which the final SQL condition
                // reads as "all companies".
                bool mostrarTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                if (mostrarTodasEmpresas == true) idEmpresa = 0;

                // The inner query sums `MovtosClientes.Importe` with no date limit and no exchange
                // rate, and `Saldo` is `ImporteTotal` minus that sum. For example, a total of 500
                // with movements of 200 and 100 gives `ImportePagado` 300 and `Saldo` 200.
                // `Documento` joins the order id and `|*|` to the type description, series and
                // folio; with no movement the type is NULL and the text becomes e.g. "1234|*|".
                resultadoDatos = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
		                                                        ROW_NUMBER() over(order by DATOS.FechaHoraAlta) as Id, 
		                                                        DATOS.*, 
		                                                        PEX.FechaHoraAlta AS FechaHoraAltaExtra, 
		                                                        PEX.FechaHoraTermino, 
		                                                        PEX.LatA, 
		                                                        PEX.LatD, 
		                                                        PEX.LonA, 
		                                                        PEX.LonD
	                                                        FROM 
	                                                        (
		                                                        SELECT pe.FechaHoraAlta, e.IdEmpresa, e.Nombre as NombreEmpresa, pe.IdAlmacen, al.Almacen, CAST(pe.IdPedido AS nvarchar(100)) + '|*|' + ISNULL(td.Descripcion + ' ' + pe.Serie + ' ' + CAST(pe.Folio AS nvarchar(10)), '') AS Documento, pe.Referencia, 
		                                                                cl.IdCliente, cl.AliasCliente, CAST(CAST(d.Importe AS DECIMAL(30, 4)) * case when pe.ValorTipoCambio = 0 then 1 else pe.ValorTipoCambio end AS DECIMAL(30, 4)) as ImporteMoneda, cl.RazonSocial AS RazonSocialCliente, d.Cantidad, d.PrecioUnitario, d.Impuestos, 
		                                                                CAST(CAST(d.SubTotal AS DECIMAL(30, 4)) * case when pe.ValorTipoCambio = 0 then 1 else pe.ValorTipoCambio end AS DECIMAL(30, 4)) as SubTotalDetalleMoneda, d.Importe, d.FechaHoraAlta AS FechaHoraAltaDetalle, pr.NumeroProducto, pr.Producto, pr.Descripcion,
		                                                                ua.Usuario AS UsuarioDetalle, pr.Unidad, d.IdDetalleDocumentoCONTPAQ, nc.IdNotaCredito, CAST(ISNULL(SUM(mc.Importe), 0) AS DECIMAL(30, 4)) AS ImportePagado, 
		                                                                CAST(CAST(pe.ImporteTotal AS DECIMAL(30, 4)) - ISNULL(SUM(mc.Importe), 0) AS DECIMAL(30, 4)) AS Saldo, c.Categoria AS CategoriaProducto, ISNULL(d.CantidadActual, 0) AS CantidadActual, 
		                                                                ISNULL(d.CantidadInicial, 0) AS CantidadInicial, ISNULL(d.CantidadCambios, 0) AS CantidadCambios, pe.IdPedido, cl.NumeroCliente, ep.EstatusPedido,
		                                                                cd.Nombre AS CiudadCliente, ISNULL(fa.Serie + ' ' + CAST(fa.Folio AS nvarchar(10)), '') AS CFDI
		      
		                                                        FROM    dbo.Pedidos AS pe left outer join 
		                                                                dbo.Almacenes AS al ON pe.IdAlmacen = al.IdAlmacen left outer join 
			                                                            dbo.Empresas e WITH (NOLOCK) ON al.IdEmpresa = e.IdEmpresa left outer join 
				                                                        dbo.MovtosClientes AS mc on mc.IdReferenciaDocumento = pe.IdPedido AND mc.IdTipoDocumento = 1 LEFT OUTER JOIN
				                                                        dbo.Clientes AS cl ON pe.IdCliente = cl.IdCliente LEFT OUTER JOIN
				                                                        dbo.TiposDocumentos AS td ON td.IdTipoDocumento = mc.IdTipoDocumento LEFT OUTER JOIN
				                                                        dbo.DetallePedido AS d ON pe.IdPedido = d.IdPedido LEFT OUTER JOIN
			                                                            dbo.Usuarios AS ua WITH (NOLOCK) ON D.IdUsuarioAlta = ua.IdUsuario LEFT OUTER JOIN
				                                                        dbo.NotasCredito AS nc ON mc.IdReferenciaDocumento = nc.IdDocumento LEFT OUTER JOIN
				                                                        dbo.Productos AS pr ON pr.IdProducto = d.IdProducto LEFT OUTER JOIN
				                                                        dbo.Categorias c ON PR.IdCategoria = c.IdCategoria LEFT OUTER JOIN
				                                                        dbo.Facturas AS fa ON pe.IdPedido = fa.IdDocumento and fa.baja = 0 left outer join
				                                                        dbo.EstatusPedidos ep on pe.IdEstatusPedido = ep.IdEstatusPedido LEFT OUTER JOIN
				                                                        dbo.Ciudades cd ON cl.IdCiudad = cd.IdCiudad
				  			      
		                                                        GROUP BY pe.FechaHoraAlta, e.IdEmpresa, e.Nombre, pe.IdAlmacen, al.Almacen, mc.IdTipoDocumento, td.Descripcion, pe.IdPedido, pe.Referencia, pe.Serie, pe.Folio, cl.AliasCliente, cl.IdCliente,
			                                                            pe.ImporteTotal, cl.RazonSocial, d.IdProducto, d.Cantidad, d.PrecioUnitario, d.Impuestos, d.SubTotal, d.Importe, d.FechaHoraAlta, pr.NumeroProducto, pr.Producto, pr.Descripcion,
			                                                            ua.Usuario, pr.Unidad, d.IdDetalleDocumentoCONTPAQ, nc.IdNotaCredito, c.Categoria,d.CantidadActual, d.CantidadInicial, d.CantidadCambios, pe.IdPedido, 
			                                                            cl.NumeroCliente, ep.EstatusPedido, cl.IdCiudad, cd.Nombre, pe.IdEstatusPedido, pe.ValorTipoCambio, fa.Serie, fa.Folio				  
	                                                        ) AS DATOS 
	                                                        LEFT JOIN PedidosExtras PEX ON PEX.IdPedido = DATOS.IdPedido
		
	                                                         WHERE ((@soloVendedor = 1 and @idAlmacen is null and IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
                                                                        or (@idAlmacen is not null and IdAlmacen = @idAlmacen) 
                                                                        or (@soloVendedor = 0 and @idAlmacen is null and IdAlmacen = IdAlmacen)) 
                                                                    AND (CAST(CONVERT(nvarchar(10), DATOS.FechaHoraAlta, 112) as datetime) BETWEEN @FechaInicial AND @FechaFinal)
			                                                        AND (IdCliente = CASE WHEN @IdCliente IS NULL THEN IdCliente ELSE @IdCliente END)
			                                                        AND((@ExcluirVentasConNC = 1 AND IdNotaCredito IS NULL) OR(@ExcluirVentasConNC = 0 AND(IdNotaCredito IS NULL OR IdNotaCredito IS NOT NULL)))
			                                                        AND EstatusPedido <> 'CANCELADO'
			                                                        AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END
	                                                        ORDER BY FechaHoraAlta",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente),
                    new Sql.Parametro("@ExcluirVentasConNC", SqlDbType.Bit, excluirVentasConNC),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor),
                    new Sql.Parametro("@soloVendedor", SqlDbType.Bit, soloAlmacenesVendedor),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                // Logs and falls back to an empty table, so a failed query looks like a report
                // with no sales.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                resultadoDatos = new System.Data.DataTable();
            }

            return resultadoDatos;
        }

        /// <summary>
        /// Runs the stored procedure and returns `true` whenever it raises no exception. Nothing
        /// checks whether any row changed, so an unknown `IdPedido` still yields `true`.
        /// </summary>
        public static bool ActualizarUUIDAsignadoCONTPAQ(int idLicencia, int idUsuario, int IdPedido, bool UUIDAsignadoCONTPAQ)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarUUIDAsignadoCONTPAQ",
                        new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                        new Sql.Parametro("@UUIDAsignadoCONTPAQ", SqlDbType.Bit, UUIDAsignadoCONTPAQ));

                return true;
            }
            catch (Exception ex)
            {
                // A `false` result means the procedure threw. The details are only in the error
                // log.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Also sends `idUsuario` to the procedure along with the address. Returns `true` if the
        /// call completes and `false` after logging any exception.
        /// </summary>
        public static bool ActualizarCorreoEnvioPDF(int idLicencia, int idUsuario, int IdPedido, string CorreoEnvioPDF)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarCorreoEnvioPDFPedido",
                        new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                        new Sql.Parametro("@CorreoEnvioPDF", SqlDbType.NVarChar, CorreoEnvioPDF),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Overwrites the order's creation time. The report queries above filter and sort by this
        /// value, so a change moves the order between date ranges. It returns `true` even when no
        /// row has this `IdPedido`.
        /// </summary>
        public static bool ActualizarFechaHorAlta(int idLicencia, int idUsuario, int IdPedido, DateTime FechaHoraAlta)
        {
            try
            {
                Sql.EjecutarQuery(idLicencia, "UPDATE Pedidos SET FechaHoraAlta = @FechaHoraAlta WHERE IdPedido = @IdPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, FechaHoraAlta));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns every `vwPedidos` row whose `IdPedidoOrigen` equals the given id, read with
        /// `NOLOCK`. The table is created before the try, so on error the caller still gets an
        /// empty, column-less table.
        /// </summary>
        public static System.Data.DataTable ObtenerPedidosPorIdPedidoOrigen(int idLicencia, int idUsuario, int idPedidoOrigen)
        {
            System.Data.DataTable resultadoDatos = new System.Data.DataTable();
            try
            {
                resultadoDatos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPedidos WITH (NOLOCK) WHERE IdPedidoOrigen = @IdPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedidoOrigen));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return resultadoDatos;
        }

        public static System.Data.DataTable ValidarVentaDuplicada(int idLicencia, int idUsuario, int idAlmacen, string serie, int folio)
        {
            System.Data.DataTable resultadoDatos = new System.Data.DataTable();
            try
            {
                resultadoDatos = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdPedido from vwPedidos Where IdAlmacen = @IdAlmacen AND Folio = CASE WHEN @folio IS NULL THEN Folio ELSE @folio END
                                                                    AND Serie = CASE WHEN @serie IS NULL THEN Serie ELSE @serie END",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@folio", SqlDbType.Int, folio));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return resultadoDatos;
        }

        /// <summary>
        /// Counts the order's detail lines with `ControlExistencia` above 3 that have no
        /// `MovtosProductosCapas` row for document type 1 and this order. An error is logged and
        /// reported as 0, the same value as "none pending".
        /// </summary>
        public static int ObtenerCountMovimientoConCapasPendientes(int IdLicencia, int IdUsuario, int IdPedido)
        {
            int CountMovs = 0;
            try
            {

                // `Convert.ToInt32` turns the scalar from `COUNT(*)` into the return value. The
                // subquery is limited to this order, so entries belonging to other documents do
                // not hide a line.
                CountMovs = Convert.ToInt32(Sql.ObtenerEscalar(IdLicencia, @" SELECT Count(*) FROM vwDetallePedido 
                            WHERE ControlExistencia > 3 AND IdPedido = @IdPedido
                            AND IdDetallePedido NOT IN (SELECT IdReferenciaDetalleDocumento FROM MovtosProductosCapas WHERE IdTipoDocumento = 1 AND IdReferenciaDocumento = @IdPedido)",
                    System.Data.CommandType.Text, new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return CountMovs;
        }

        /// <summary>
        /// Counts the same detail lines as the pending count but without excluding those already
        /// recorded in `MovtosProductosCapas`. The difference between the two gives the lines
        /// already recorded: 5 in total and 2 pending means 3 have entries.
        /// </summary>
        public static int ObtenerCountMovimientoConCapas(int IdLicencia, int IdUsuario, int IdPedido)
        {
            int CountMovs = 0;
            try
            {

                CountMovs = Convert.ToInt32(Sql.ObtenerEscalar(IdLicencia, @" SELECT Count(*) FROM vwDetallePedido 
                            WHERE ControlExistencia > 3 AND IdPedido = @IdPedido",
                    System.Data.CommandType.Text, new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return CountMovs;
        }

        /// <summary>
        /// Returns one pending detail line under the same filter as the pending count. With no
        /// `ORDER BY`, which pending line comes back is not fixed. On error or when nothing is
        /// pending, the table has no rows.
        /// </summary>
        public static System.Data.DataTable ObtenerTOP1MovimientoConCapasPendientes(int IdLicencia, int IdUsuario, int IdPedido)
        {
            System.Data.DataTable resultadoDatos = new System.Data.DataTable();
            try
            {
                resultadoDatos = Sql.ObtenerDTDesdeQuery(IdLicencia, @" SELECT TOP(1) * FROM vwDetallePedido 
                            WHERE ControlExistencia > 3 AND IdPedido = @IdPedido
                            AND IdDetallePedido NOT IN (SELECT IdReferenciaDetalleDocumento FROM MovtosProductosCapas WHERE IdTipoDocumento = 1 AND IdReferenciaDocumento = @IdPedido)",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            return resultadoDatos;
        }
    }
}

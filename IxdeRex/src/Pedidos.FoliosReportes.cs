/*
 * Reads sale orders for reprinting, finds the highest folio used in a series, and builds three
 * sales reports, all through SQL Server queries. Each method puts together a parameterized SQL
 * text, passes it to Sql.ObtenerDTDesdeQuery along with idLicencia, and returns either the
 * resulting DataTable or one scalar taken from it. Any exception is logged with Sql.RegistrarError
 * and turned into an empty DataTable or 0, so callers see a failure the same way as "no data". The
 * three reports first check the "ConsultarInfoTodasEmpresasWeb" web permission. If it is granted,
 * they clear the company filter to 0, which their SQL reads as "every company".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Cryptography;

namespace IxdeRex
{
    public static partial class Pedidos
    {        
        /// <summary>
        /// Returns the vwPedidos rows with EsPedido = 0 that match the given seller, register,
        /// series and folio, newest FechaHoraAlta first. idUsuario is used only when logging an
        /// error.
        /// </summary>
        public static DataTable ObtenerPedidosParaReimpresion(int idLicencia, int idUsuario, int IdVendedor, int IdCaja, string Serie, int Folio)
        {
            // Created up front so that an exception still leaves a non-null, empty table to return
            // on the last line.
            DataTable resultado = new DataTable();
            try
            {
                // The register is IdCajaPago when it is set and IdCaja otherwise, and both the
                // selected IdCaja column and the filter use this same CASE. A sale paid at a
                // different register is therefore found under the register that took the payment.
                // MovtosClientes (document type 1) and Pagos are summed in derived tables before
                // the join, so each order still yields one row. For example, payments of 100 and
                // 50 give a single row with ImportePagado 150. Coordinates that are missing
                // default to 0, and a missing FechaHoraTermino falls back to FechaHoraCambio.
                string query = @"SELECT pe.IdPedido, pe.FechaHoraAlta, pe.IdCliente, pe.FechaHoraImpresion, pe.ImporteTotal, pe.RazonSocialCliente, pe.Referencia, pe.SubTotal, pe.ImporteImpuestos, 
	                                                            pe.ImporteImpuestoEspeciales, pe.IdEstatusPedido, pe.Serie, pe.Folio, CASE WHEN pe.IdCajaPago IS NULL THEN pe.IdCaja ELSE pe.IdCajaPago END IdCaja, pe.CorteCaja, 
	                                                            pe.Observaciones, pe.IdAlmacen, pe.FechaHoraCambio, pe.PorcDescuento, pe.IdVendedor, pe.ValorTipoCambio, pe.ClaveMonedaExtranjera, pe.ClaveMonedaBase, pe.ImporteDescuento,
	                                                             ISNULL(mc.Saldo, 0) AS Saldo, ISNULL(pee.LatA, 0) AS LatA, ISNULL(pee.LonA, 0) AS LonA, ISNULL(pee.LatD, 0) AS LatD, ISNULL(pee.LonD, 0) AS LonD, 
	                                                             ISNULL(pee.FechaHoraTermino, pe.FechaHoraCambio) AS FechaHoraTermino, ISNULL(pa.ImportePagado, 0) AS ImportePagado
                                                            FROM vwPedidos AS pe 
	                                                            LEFT OUTER JOIN
			                                                            dbo.PedidosExtras AS pee ON pe.IdPedido = pee.IdPedido LEFT OUTER JOIN
				                                                            (SELECT     IdReferenciaDocumento, IdTipoDocumento, ISNULL(SUM(Importe), 0) AS Saldo, ISNULL(COUNT(*), 0) AS ConMovtosCte
				                                                            FROM          dbo.MovtosClientes
				                                                            GROUP BY IdReferenciaDocumento, IdTipoDocumento) AS mc ON mc.IdReferenciaDocumento = pe.IdPedido AND mc.IdTipoDocumento = 1
	                                                            LEFT OUTER JOIN
                                                                        (SELECT     IdReferencia, ISNULL(SUM(Importe), 0) AS ImportePagado
                                                                        FROM          dbo.Pagos
                                                                        GROUP BY IdReferencia) AS pa ON pa.IdReferencia = pe.IdPedido
                                                                WHERE EsPedido = 0
                                                                    AND IdVendedor = @idVendedor
                                                                    AND (CASE WHEN IdCajaPago IS NULL THEN IdCaja ELSE IdCajaPago END = @idCaja)
                                                                    AND Folio = @folio 
                                                                    AND Serie = @serie
                                                            ORDER BY FechaHoraAlta DESC";

                // The values travel as typed parameters and are not spliced into the query text.
                // Serie goes as NVarChar to match its comparison against the Serie column.
                Sql.Parametro[] parametros = new Sql.Parametro[]{
                    new Sql.Parametro("@idVendedor",System.Data.SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@idCaja", System.Data.SqlDbType.Int, IdCaja),
                    new Sql.Parametro("@serie", System.Data.SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@folio", System.Data.SqlDbType.Int, Folio)
                };

                // The table from the helper replaces the empty placeholder and is returned as is.
                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, query, parametros);

                return resultado;
            }
            catch (Exception ex)
            {
                // Logs both the short message and the full exception text, then falls through to
                // return the empty table created at the start.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }

            return resultado;
        }

        /// <summary>
        /// Returns the highest Folio already used by a series within a company, or 0 when the
        /// series has none. tipoCaja picks the source: 1 reads sales in vwPedidos, and any other
        /// value reads vwDevoluciones. For example, if series "A" holds folios 1 to 37, the result
        /// is 37.
        /// </summary>
        public static int ObtenerUltimoFolioPedidoPorSerie(int idLicencia, int idUsuario, int idEmpresa, int tipoCaja, string serie)
        {
            try
            {
                // Only the exact value 1 selects the sales view. Every other tipoCaja, including 0
                // or negative numbers, goes to the returns branch.
                if (tipoCaja == 1)
                {
                    // MAX over no rows still produces one row holding NULL, and ISNULL turns that
                    // into 0. Rows[0][0] therefore always exists and converts cleanly. NOLOCK lets
                    // the read go ahead without waiting on locks held by writers.
                    return Convert.ToInt32(Sql.ObtenerDTDesdeQuery(idLicencia,
                        @"SELECT ISNULL(MAX(Folio), 0) AS Folio FROM vwPedidos WITH (NOLOCK) WHERE IdEmpresa = @IdEmpresa AND Serie = @Serie",
                        new Sql.Parametro[] {
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                        new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie)
                        }).Rows[0][0]);
                }
                else
                {
                    // The company of a return is reached through its warehouse, so the IdEmpresa
                    // filter is applied to Almacenes. A return whose IdAlmacen matches no
                    // warehouse is not counted.
                    return Convert.ToInt32(Sql.ObtenerDTDesdeQuery(idLicencia,
                        @"  SELECT ISNULL(MAX(Folio), 0) FROM vwDevoluciones D  WITH (NOLOCK) INNER JOIN Almacenes A  WITH (NOLOCK) ON A.IdAlmacen = D.IdAlmacen WHERE A.IdEmpresa = @IdEmpresa AND Serie = @Serie",
                        new Sql.Parametro[] {
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                        new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie)
                        }).Rows[0][0]);
                }                
            }
            catch (Exception ex)
            {
                // Logs the failure under the same source name as the other order methods.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                // An error yields 0, which is the same value as a series with no folios.
                return 0;
            }
        }
        /// <summary>
        /// Works like the folio lookup above but reads the separate FolioPedido and SeriePedido
        /// numbering in vwPedidos. It returns 0 when the series has no rows.
        /// </summary>
        public static int ObtenerUltimoFolioPedidoPedPorSerie(int idLicencia, int idUsuario, int idEmpresa, int tipoCaja, string serie)
        {
            try
            {
                // As with the folio query, ISNULL around MAX guarantees a single non-null cell,
                // even for an unused series.
                return Convert.ToInt32(Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT ISNULL(MAX(FolioPedido), 0) AS Folio FROM vwPedidos WITH (NOLOCK) WHERE IdEmpresa = @IdEmpresa AND SeriePedido = @Serie",
                    new Sql.Parametro[] {
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie)
                    }).Rows[0][0]);
            }
            catch (Exception ex)
            {
                // Logs the failure, then reports 0 as though the series were empty.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                // A caller cannot tell this 0 apart from a series that genuinely has no folios.
                return 0;
            }
        }
        /// <summary>
        /// Builds a per-order sales report that splits payments into cash, card, cheque and other.
        /// It can be filtered by date range, paying register, seller, warehouse, status and
        /// company. For IdCaja, IdVendedor, IdAlmacen, idEstatus and IdEmpresa, a value of 0 means
        /// "no filter".
        /// </summary>
        public static DataTable ObtenerRptVentasConFormaPago(int idLicencia, int idUsuario, int idUsuarioVendedor, System.DateTime FechaInicial, System.DateTime FechaFinal, int IdCaja, int IdVendedor, int IdAlmacen, int IdRol, int IdEmpresa, bool soloAlmacenesVendedor, int idEstatus)
        {
            try
            {
                // If the role has the permission, the report crosses companies whatever IdEmpresa
                // the caller passed.
                bool tienePermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                // Setting 0 makes the outer WHERE compare IdEmpresa with itself, so every company
                // passes.
                if (tienePermiso) IdEmpresa = 0;
                // Pagos is joined row by row, and GROUP BY collapses the rows back to one per
                // order while the SUMs add up its payments. A payment is classed by the name of
                // its form of payment: containing Efectivo, Tarjeta or Cheque, and otherwise
                // Otras. Each amount is multiplied by its own TipoCambio. Total is Importe minus
                // Cambio, and Cambio is reported on its own. For example, one cash payment of 500
                // with Cambio 20 at rate 1 gives Efectivo 500, Total 480 and Cambio 20. TotalNV
                // treats a ValorTipoCambio of 0 as 1.
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                @"SELECT 
                                                                a.*
                                                            FROM(
                                                                SELECT
                                                                    ped.IdPedido, e.IdEmpresa, e.Nombre NombreEmpresa, al.Almacen, ep.EstatusPedido, c.Nombre Caja, CP.Nombre CajaPago, usu.Usuario Cajero,
			                                                        'VENTA ' + ped.Serie + ' ' + CAST(ped.Folio AS nvarchar(10)) AS Documento, @fechaInicial Desde, @fechaFinal Hasta, ped.FechaHoraAlta, ped.ClaveMonedaBase, 
										                                                                fa.Serie + ' ' + CAST(fa.Folio AS nvarchar(100)) AS CFDI,
			                                                        CAST(CAST(isnull(ped.ImporteTotal, 0) AS DECIMAL(30, 4)) * CASE WHEN ped.ValorTipoCambio = 0 then 1 else ped.ValorTipoCambio END AS DECIMAL(30, 4)) as TotalNV,
		 	                                                        CAST(sum(isnull(CASE WHEN fp.FormaPago like '%Efectivo%' then CAST(pag.Importe AS DECIMAL(30, 4)) * pag.TipoCambio else 0 END,0)) AS DECIMAL(30, 4)) Efectivo,
			                                                        CAST(sum(isnull(CASE WHEN fp.FormaPago like '%Tarjeta%' then CAST(pag.Importe AS DECIMAL(30, 4)) * pag.TipoCambio else 0 END,0)) AS DECIMAL(30, 4)) Tarjeta,
			                                                        CAST(sum(isnull(CASE WHEN fp.FormaPago like '%Cheque%' then CAST(pag.Importe AS DECIMAL(30, 4)) * pag.TipoCambio else 0 END,0)) AS DECIMAL(30, 4)) Cheque,
			                                                        CAST(sum(isnull(CASE WHEN fp.FormaPago not like '%Cheque%' and fp.FormaPago not like '%Tarjeta%' and fp.FormaPago not like '%Efectivo%' then pag.Importe * pag.TipoCambio END, 0)) AS DECIMAL(30, 4)) Otras,
			                                                        CAST(sum((CAST(isnull(pag.Importe, 0) AS DECIMAL(30, 4)) - isnull(pag.Cambio, 0)) * isnull(pag.TipoCambio, 0)) AS DECIMAL(30, 4)) as Total,
                                                                    ISNULL(mc.Saldo, 0) AS Saldo,
			                                                        CAST(sum(isnull(pag.Cambio, 0) * isnull(pag.TipoCambio, 0)) AS DECIMAL(30, 4)) as Cambio
                                                            FROM Pedidos ped
                                                                LEFT OUTER JOIN (SELECT     
                                                                                IdReferenciaDocumento, IdTipoDocumento, ISNULL(CAST(SUM((Importe * TipoCambio) - DiferenciaRedondeoTipoCambio) AS DECIMAL(30, 4)), 0) AS Saldo 
                                                                            FROM dbo.MovtosClientes 
                                                                            GROUP BY IdReferenciaDocumento, IdTipoDocumento) AS mc ON mc.IdReferenciaDocumento = ped.IdPedido AND mc.IdTipoDocumento = 1 
			                                                        LEFT JOIN EstatusPedidos AS ep ON ep.IdEstatusPedido = ped.IdEstatusPedido
			                                                        LEFT JOIN Almacenes AS al ON ped.IdAlmacen = al.IdAlmacen 
			                                                        LEFT JOIN Empresas e WITH (NOLOCK) ON al.IdEmpresa = e.IdEmpresa 
			                                                        LEFT JOIN Vendedores AS ve WITH (NOLOCK) ON ve.IdVendedor = ped.IdVendedor 
			                                                        LEFT JOIN Usuarios AS usu WITH (NOLOCK) ON ve.IdUsuario = usu.IdUsuario 
                                                                    LEFT JOIN Pagos pag on ped.IdPedido = pag.IdReferencia
                                                                    LEFT JOIN FormasPago fp on pag.IdFormaPago = fp.IdFormaPago and pag.IdFormaPago != 0
                                                                    LEFT JOIN Cajas c on ped.IdCaja = c.IdCaja
                                                                    LEFT JOIN Facturas fa on ped.IdPedido = fa.IdDocumento and fa.baja = 0
                                                                    LEFT JOIN Cajas CP ON CP.IdCaja = CASE WHEN ped.IdCajaPago IS NULL THEN ped.IdCaja ELSE ped.IdCajaPago END
                                                            WHERE ((@soloVendedor = 1 and @idAlmacen = 0 and ped.IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
                                                                    or (@idAlmacen <> 0 and ped.IdAlmacen = @idAlmacen) 
                                                                    or (@soloVendedor = 0 and @idAlmacen = 0 and ped.IdAlmacen = ped.IdAlmacen)) 
                                                                and cast(ped.FechaHoraAlta as date) between @fechaInicial and @fechaFinal
                                                                and CP.IdCaja = CASE WHEN @IdCaja = 0 then CP.IdCaja else @IdCaja END
                                                                and ped.IdVendedor = CASE WHEN @IdVendedor = 0 then ped.IdVendedor else @IdVendedor end
                                                                and ped.IdEstatusPedido = CASE WHEN @IdEstatus = 0 THEN ped.IdEstatusPedido ELSE @IdEstatus END 
                                                                and CP.TipoCaja = 1
                                                            GROUP BY ped.IdPedido, e.IdEmpresa, e.Nombre, al.Almacen, ep.EstatusPedido, c.Nombre, CP.Nombre, ped.FechaHoraAlta, usu.Usuario,
		                                                        ped.Serie, ped.Folio, ped.ImporteTotal, ped.ValorTipoCambio, ped.ClaveMonedaBase, fa.Serie, fa.Folio, mc.Saldo
	                                                        )a
	                                                        WHERE ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                  new Sql.Parametro[] {
                new Sql.Parametro("@FechaInicial", System.Data.SqlDbType.DateTime,  FechaInicial),
                new Sql.Parametro("@FechaFinal", System.Data.SqlDbType.DateTime, FechaFinal),
                new Sql.Parametro("@IdCaja", System.Data.SqlDbType.Int, IdCaja),
                new Sql.Parametro("@IdVendedor", System.Data.SqlDbType.Int, IdVendedor),
                new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, IdAlmacen),
                new Sql.Parametro("@IdEstatus", System.Data.SqlDbType.Int, idEstatus),
                new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuarioVendedor),
                new Sql.Parametro("@soloVendedor", System.Data.SqlDbType.Bit, soloAlmacenesVendedor)
                });
            }
            catch (Exception ex)
            {
                // Logs the failure under the same source name as the rest of the order methods.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                // Returns an empty table with no columns, so callers that read columns by name
                // must check the row count first.
                return new DataTable();
            }
        }

        /// <summary>
        /// Lists sales together with their balance and net payments as of the cutoff
        /// FechaPagoHasta. A null idAlmacen or idCliente means "no filter", and idEstatus or
        /// idEmpresa set to 0 means "no filter". When incluyeSaldoCero is false, only orders with a
        /// positive balance are kept.
        /// </summary>
        public static DataTable ObtenerReporteVentasConFechaPagoHasta(int idLicencia, int idUsuario, int idUsuarioVendedor, DateTime fechaInicial, DateTime fechaFinal,
        int? idAlmacen, int? idCliente, bool incluyeSaldoCero, DateTime FechaPagoHasta, int IdRol, int idEmpresa, bool soloAlmacenesVendedor, int idEstatus)
        {
            try
            {
                // Checks the same cross-company permission as the other reports.
                bool tienePermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                // Once idEmpresa is cleared, the ISNULL comparison in the WHERE clause lets every
                // company through.
                if (tienePermiso) idEmpresa = 0;
                // Customer movements are cut off on their date alone, using style 112 (yyyymmdd)
                // to drop the time, so a midnight cutoff includes that whole day. Payments instead
                // compare their full FechaHora, so with a midnight cutoff, payments made later
                // that day are left out. ImportePagado is the sum of (Importe − Cambio) ×
                // TipoCambio. For example, 300 paid with 20 in change at rate 1 gives 280.
                // ModalidadPago shows '1' as CREDITO, '2' as CONTADO, and any other value
                // unchanged.
                return Sql.ObtenerDTDesdeQuery(idLicencia,
                         @"SELECT pe.FechaHoraAlta, E.IdEmpresa, E.Nombre NombreEmpresa, al.Almacen, mc.IdTipoDocumento, 
                                                                'VENTA ' + pe.Serie + ' ' + CAST(pe.Folio AS nvarchar(10)) AS Documento, pe.IdPedido AS ReferenciaDocumento, pe.Referencia, 
                                                                cl.AliasCliente, CAST(CAST(pe.ImporteTotal AS DECIMAL(30, 4)) * case when pe.ValorTipoCambio = 0 then 1 else pe.ValorTipoCambio end AS DECIMAL(30, 4)) as ImporteTotalMoneda, 
                                                                ISNULL(mc.Saldo, 0) AS Saldo, CAST(ISNULL(pa.ImportePagado, 0) AS DECIMAL(30, 4)) AS ImportePagado, cl.RazonSocial AS RazonSocialCliente,
                                                                ve.Usuario AS Vendedor, ep.EstatusPedido, fa.Serie + ' ' + CAST(fa.Folio AS nvarchar(100)) AS CFDI, pe.ClaveMonedaBase,
                                                                CASE pe.ModalidadPago WHEN '1' THEN 'CREDITO' WHEN '2' THEN 'CONTADO' ELSE pe.ModalidadPago END AS ModalidadPago
                                                            FROM dbo.Pedidos AS pe 
                                                            LEFT OUTER JOIN (SELECT     
                                                                                IdReferenciaDocumento, IdTipoDocumento, ISNULL(CAST(SUM((Importe * TipoCambio) - DiferenciaRedondeoTipoCambio) AS DECIMAL(30, 4)), 0) AS Saldo 
                                                                            FROM dbo.MovtosClientes 
                                                                            WHERE CAST(CONVERT(NVARCHAR(10), FechaHora, 112) AS DATETIME) <= @FechaPagoHasta 
                                                                            GROUP BY IdReferenciaDocumento, IdTipoDocumento) AS mc ON mc.IdReferenciaDocumento = pe.IdPedido AND mc.IdTipoDocumento = 1 
                                                            LEFT OUTER JOIN dbo.Clientes AS cl ON pe.IdCliente = cl.IdCliente 
                                                            LEFT OUTER JOIN dbo.TiposDocumentos AS td ON td.IdTipoDocumento = mc.IdTipoDocumento 
                                                            LEFT OUTER JOIN (SELECT 
                                                                                IdReferencia, ISNULL(SUM((Importe - Cambio) * TipoCambio), 0) AS ImportePagado 
			                                                                FROM dbo.Pagos 
			                                                                WHERE FechaHora <= @FechaPagoHasta 
			                                                                GROUP BY IdReferencia) AS pa ON pa.IdReferencia = pe.IdPedido 
                                                            LEFT OUTER JOIN dbo.vwVendedores AS ve ON pe.IdVendedor = ve.IdVendedor 
                                                            LEFT OUTER JOIN dbo.Facturas AS fa ON pe.IdPedido = fa.IdDocumento and fa.baja = 0
                                                            LEFT JOIN EstatusPedidos AS EP ON EP.IdEstatusPedido = PE.IdEstatusPedido  
                                                            LEFT JOIN Almacenes AS AL ON PE.IdAlmacen = AL.IdAlmacen  
                                                            LEFT JOIN Empresas E WITH (NOLOCK) ON AL.IdEmpresa = E.IdEmpresa 
                                                            WHERE(
			                                                    (@soloVendedor = 1 and @idAlmacen is null and pe.IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
			                                                    or (@idAlmacen is not null and pe.IdAlmacen = @idAlmacen) 
			                                                    or (@soloVendedor = 0 and @idAlmacen is null and pe.IdAlmacen = pe.IdAlmacen)) 
			                                                    AND (CAST(CONVERT(nvarchar(10), pe.FechaHoraAlta, 112) as datetime) BETWEEN @FechaInicial AND @FechaFinal) 
			                                                    AND(pe.IdCliente = CASE WHEN @IdCliente IS NULL THEN pe.IdCliente ELSE @IdCliente END) 
			                                                    AND pe.IdEstatusPedido = CASE WHEN @IdEstatus = 0 THEN pe.IdEstatusPedido ELSE @IdEstatus END 
			                                                    AND ISNULL(e.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(e.IdEmpresa,0) ELSE @IdEmpresa END 
			                                                    AND ((@IncluyeSaldoCero = 1 AND (Saldo = Saldo OR  Saldo IS NULL)) OR (@IncluyeSaldoCero = 0 AND Saldo > 0)) 
                                                            ORDER BY FechaHoraAlta ",
                 new Sql.Parametro[] {
                new Sql.Parametro("@FechaInicial", System.Data.SqlDbType.DateTime, fechaInicial),
                new Sql.Parametro("@FechaFinal", System.Data.SqlDbType.DateTime, fechaFinal),
                new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, idAlmacen),
                new Sql.Parametro("@IdCliente", System.Data.SqlDbType.Int, idCliente),
                new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuarioVendedor),
                new Sql.Parametro("@soloVendedor", System.Data.SqlDbType.Bit, soloAlmacenesVendedor),
                new Sql.Parametro("@IncluyeSaldoCero", System.Data.SqlDbType.Bit, incluyeSaldoCero),
                new Sql.Parametro("@FechaPagoHasta", System.Data.SqlDbType.DateTime, FechaPagoHasta),
                new Sql.Parametro("@IdEstatus", System.Data.SqlDbType.Int, idEstatus),
                new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, idEmpresa)}
                );
            }
            catch (Exception ex)
            {
                // Logs the exception and continues, so an empty table is what signals the failure.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                // Returns an empty table with no columns in place of the report.
                return new DataTable();
            }
        }


        /// <summary>
        /// Produces one row per order line, with product, quantities and amounts converted by the
        /// order's ValorTipoCambio. The query starts from MovtosClientes, so an order appears only
        /// if it has at least one customer movement of document type 1. When excluirVentasConNC is
        /// true, documents with a matching credit note are left out.
        /// </summary>
        public static DataTable ObtenerReporteVentasConDetalle(int idLicencia, int idUsuario, int idUsuarioVendedor, DateTime fechaInicial, DateTime fechaFinal,
Nullable<int> idAlmacen, Nullable<int> idCliente, bool excluirVentasConNC, int IdRol, int idEmpresa, bool soloAlmacenesVendedor, int idEstatus)
        {
            {
                // Any failure while checking the permission or running the query is caught below.
                try
                {
                    // Checks the same cross-company permission as the other reports.
                    bool tienePermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                    // Overrides the caller's company so the query's ISNULL comparison accepts
                    // every company.
                    if (tienePermiso) idEmpresa = 0;
                    // Each movement and each credit note can repeat a line. GROUP BY over every
                    // selected expression folds those repeats back into one row per distinct line.
                    // Documento is IdPedido, then '|*|', then the document description with series
                    // and folio. If any piece of that description is NULL, the text after '|*|' is
                    // empty, but the id prefix is always present. Amounts are multiplied straight
                    // by ValorTipoCambio, so a rate of 0 yields 0 amounts.
                    return Sql.ObtenerDTDesdeQuery(idLicencia,
          @"SELECT 
					                                            PE.IdPedido AS ReferenciaDocumento,
					                                            UA.Usuario AS UsuarioDetalle,
					                                            E.IdEmpresa,
					                                            E.Nombre AS NombreEmpresa,
					                                            PE.FechaHoraAlta,
					                                            CAST(PE.IdPedido AS nvarchar(100)) + '|*|' + ISNULL(TD.Descripcion + ' ' + pe.Serie + ' ' + CAST(pe.Folio AS nvarchar(10)), '') AS Documento,
					                                            PE.Referencia,
					                                            AL.Almacen,
					                                            CL.AliasCliente,
					                                            CL.RazonSocial AS RazonSocialCliente,
					                                            PR.NumeroProducto,
					                                            PR.Producto,
					                                            PR.Descripcion AS DescripProducto,
					                                            C.Categoria AS CategoriaProducto,
					                                            D.ClaveUnidad,
					                                            D.Cantidad,
					                                            PR.Unidad,
					                                            D.CantidadBase,
                                                                PE.ClaveMonedaBase  as ClaveMoneda, 
                                                                D.PrecioUnitario * PE.ValorTipoCambio as PrecioUnitarioMoneda,
                                                                CAST(D.SubTotal * PE.ValorTipoCambio AS DECIMAL(30, 4))  as SubTotalDetalleMoneda,
                                                                CAST(Impuestos * PE.ValorTipoCambio AS DECIMAL(30, 4)) as ImpuestosMoneda,
				                                                CAST(D.Importe * PE.ValorTipoCambio AS DECIMAL(30, 4)) as ImporteMoneda,
					                                            D.FechaHoraAlta AS FechaHoraAltaDetalle,
					                                            PE.Observaciones AS ObservacionesPedido,
					                                            FA.Observaciones AS ObservacionesDocumento,
                                                                ISNULL(FA.Serie + ' ' + CAST(FA.Folio AS nvarchar(10)), '') AS CFDI,
					                                            EP.EstatusPedido as EstatusPedido
                                                            FROM MovtosClientes AS MC 
				                                            LEFT JOIN Pedidos AS PE ON MC.IdReferenciaDocumento = PE.IdPedido AND MC.IdTipoDocumento = 1 
				                                            LEFT JOIN EstatusPedidos AS EP ON EP.IdEstatusPedido = PE.IdEstatusPedido 
				                                            LEFT JOIN Almacenes AS AL ON PE.IdAlmacen = AL.IdAlmacen 
				                                            LEFT JOIN Empresas E WITH (NOLOCK) ON AL.IdEmpresa = E.IdEmpresa 
				                                            LEFT JOIN Clientes AS CL ON PE.IdCliente = CL.IdCliente 
				                                            LEFT JOIN TiposDocumentos AS TD ON TD.IdTipoDocumento = MC.IdTipoDocumento 
				                                            LEFT JOIN DetallePedido AS D ON PE.IdPedido = D.IdPedido 
				                                            LEFT JOIN Usuarios AS UA WITH (NOLOCK) ON D.IdUsuarioAlta = UA.IdUsuario 
                                                            LEFT JOIN NotasCredito AS NC ON MC.IdReferenciaDocumento = NC.IdDocumento
				                                            LEFT JOIN Productos AS PR ON PR.IdProducto = D.IdProducto 
				                                            LEFT JOIN Categorias C ON PR.IdCategoria = C.IdCategoria 
				                                            LEFT JOIN Facturas AS FA ON PE.IdPedido = FA.IdDocumento and FA.baja = 0
                                                            WHERE
					                                            ((@soloVendedor = 1 and @idAlmacen is null and PE.IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario)) 
                                                                or (@idAlmacen is not null and PE.IdAlmacen = @idAlmacen) 
                                                                or (@soloVendedor = 0 and @idAlmacen is null and PE.IdAlmacen = PE.IdAlmacen))

                                                                AND (CAST(CONVERT(nvarchar(10), PE.FechaHoraAlta, 112) as datetime) BETWEEN @FechaInicial AND @FechaFinal)
                                                                AND(PE.IdAlmacen = CASE WHEN @IdAlmacen IS NULL THEN PE.IdAlmacen ELSE @IdAlmacen END)
                                                                AND(PE.IdCliente = CASE WHEN @IdCliente IS NULL THEN PE.IdCliente ELSE @IdCliente END)
                                                                AND((@ExcluirVentasConNC = 1 AND IdNotaCredito IS NULL) OR(@ExcluirVentasConNC = 0 AND(IdNotaCredito IS NULL OR IdNotaCredito IS NOT NULL)))
                                                                AND PE.IdEstatusPedido = CASE WHEN @IdEstatus = 0 THEN PE.IdEstatusPedido ELSE @IdEstatus END 
                                                                AND ISNULL(E.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(E.IdEmpresa,0) ELSE @IdEmpresa END
			                                            GROUP BY 
					                                            PE.IdPedido, UA.Usuario, E.IdEmpresa, E.Nombre, PE.FechaHoraAlta, TD.Descripcion, PE.Serie, PE.Folio, PE.Referencia, AL.Almacen, CL.AliasCliente, CL.RazonSocial,
					                                            PR.NumeroProducto, PR.Producto, PR.Descripcion, C.Categoria, D.ClaveUnidad, D.Cantidad,  PR.Unidad, D.CantidadBase, PE.ClaveMonedaBase, D.PrecioUnitario * PE.ValorTipoCambio,
                                                                D.SubTotal * PE.ValorTipoCambio, Impuestos * PE.ValorTipoCambio, D.Importe * PE.ValorTipoCambio, D.FechaHoraAlta, PE.Observaciones, FA.Observaciones, FA.Serie, FA.Folio, EP.EstatusPedido
                                                            ORDER BY FechaHoraAlta",
                     new Sql.Parametro[] {
                    new Sql.Parametro("@FechaInicial", System.Data.SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@FechaFinal", System.Data.SqlDbType.DateTime, fechaFinal),
                    new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdCliente", System.Data.SqlDbType.Int, idCliente),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuarioVendedor),
                    new Sql.Parametro("@soloVendedor", System.Data.SqlDbType.Bit, soloAlmacenesVendedor),
                    new Sql.Parametro("@ExcluirVentasConNC", System.Data.SqlDbType.Bit, excluirVentasConNC),
                    new Sql.Parametro("@IdEstatus", System.Data.SqlDbType.Int, idEstatus),
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, idEmpresa)}
                     );
                }
                catch (Exception ex)
                {
                    // Logs the exception and continues, leaving the caller to receive an empty
                    // report.
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Clientes.cs");
                    // Returns an empty table with no columns, the same failure shape as the other
                    // reports.
                    return new DataTable();
                }
            }
        }
    }
}

/*
 * Links orders to a cash register cut and reads those links back. AgregarDetalleCorteCaja stores
 * one IdPedido with its status under IdCorteCaja through a stored procedure. The readers filter
 * DetalleCorteCaja rows, or a view built over them, by IdCorteCaja, returning either order detail
 * lines or whole orders. Paired readers split the same rows by IdEstatusPedido, one keeping status
 * 3 and the other the rest. Exceptions go to Sql.RegistrarError, and the readers then return an
 * empty DataTable, so a failed query looks the same as a cut with no rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class DetalleCorteCaja
    {
        /// <summary>
        /// Returns true when EjecutarSP returns without throwing and false after an exception; no
        /// result of the procedure is read, so true alone does not show that a row was added.
        /// </summary>
        public static bool AgregarDetalleCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja, int IdPedido, int IdEstatusPedido)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarDetalleCorteCaja",
                    new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja),
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCaja.AgregarDetalleCorteCaja");
                return false;
            }
        }

        /// <summary>
        /// Adds ValorTipoCambio to each view row through a correlated subquery on vwPedidos for
        /// that row's IdPedido. TOP 1 keeps it to a single value if the view has several rows for
        /// the order, and it is NULL when none matches. The amounts themselves are returned
        /// unconverted, unlike the method below.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConDetallePedido(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT *, (SELECT TOP 1 ValorTipoCambio 
                                                            FROM vwPedidos tp 
                                                            WHERE TP.IdPedido = vdc.IdPedido) as ValorTipoCambio FROM vwDetalleCorteCajaConDetallePedido vdc WHERE IdCorteCaja = @IdCorteCaja", new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCaja.ObtenerDetallesCorteCajaConDetallePedido");
            }
            return dt;
        }

        /// <summary>
        /// Returns one row per detail line of each order in the cut, with the money columns
        /// multiplied by the order's ValorTipoCambio after a cast to decimal(38,4). For example,
        /// Importe 100 at ValorTipoCambio 17.5 gives 1750, while ImporteVenta and the percentage
        /// columns are not multiplied.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConDetallePedidoConTipoCambio(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dt = new DataTable();
            try
            {
                // Because every join is LEFT OUTER, a cut row whose order has no detail lines
                // still appears, with NULL product columns and NULL converted amounts. vwPedidos
                // is joined on dp.IdPedido, so its columns, Venta included, are NULL in that case
                // too.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT  dcc.IdDetalleCorteCaja, dcc.IdCorteCaja, dcc.IdPedido, dcc.IdUsuarioAlta, dcc.FechaHoraAlta, dcc.IdUsuarioCambio, dcc.FechaHoraCambio, dcc.Baja, 
                                                                   dp.DescripProducto, dp.Cantidad, CAST(dp.Importe AS decimal(38,4)) * p.ValorTipoCambio as Importe, ua.Usuario AS UsuarioAlta, uc.Usuario AS UsuarioCambio, dcc.IdEstatusPedido, 
					                                               CAST(dp.PrecioUnitario AS decimal(38,4)) * p.ValorTipoCambio as PrecioUnitario, dp.PorcDescuento, CAST(dp.Impuestos AS decimal(38,4)) * p.ValorTipoCambio as Impuestos, CAST(dp.SubTotal AS decimal(38,4)) * p.ValorTipoCambio as SubTotal, p.ImporteTotal ImporteVenta, 
					                                               dp.PorcentajeImpuestos, CAST(dp.Descuento AS decimal(38,4)) * p.ValorTipoCambio as Descuento, dp.IEPS, dp.NumeroProducto, dp.CodigoProducto, P.Serie + ' ' + CAST(P.Folio AS NVARCHAR(MAX)) AS Venta
                                                           FROM    dbo.DetalleCorteCaja AS dcc LEFT OUTER JOIN
                                                                   dbo.vwDetallePedido AS dp ON dcc.IdPedido = dp.IdPedido LEFT OUTER JOIN
                                                                   dbo.Usuarios AS ua ON dcc.IdUsuarioAlta = ua.IdUsuario LEFT OUTER JOIN
                                                                   dbo.Usuarios AS uc ON dcc.IdUsuarioCambio = uc.IdUsuario LEFT OUTER JOIN
                                                                   dbo.vwPedidos AS p ON p.IdPedido = dp.IdPedido
                                                            WHERE IdCorteCaja = @IdCorteCaja",
                    new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCaja.ObtenerDetallesCorteCajaConDetallePedidoConTipoCambio");
            }
            return dt;
        }

        /// <summary>
        /// Uses the same view and filter as ObtenerDetallesCorteCajaConDetallePedido, without the
        /// exchange rate column and limited to IdEstatusPedido 3. A row whose IdEstatusPedido is
        /// NULL matches neither this filter nor the &lt;&gt; 3 filter below.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConDetallePedidoCancelados(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetalleCorteCajaConDetallePedido WHERE IdCorteCaja = @IdCorteCaja AND IdEstatusPedido = 3", new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCaja.cs");
            }
            return dt;
        }

        public static DataTable ObtenerDetallesCorteCajaConDetallePedidoNoCancelados(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetalleCorteCajaConDetallePedido WHERE IdCorteCaja = @IdCorteCaja AND IdEstatusPedido <> 3", new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCaja.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns one row per order instead of per detail line. The WHERE clause tests
        /// DetalleCorteCaja columns, so orders without a matching cut row are dropped despite the
        /// LEFT JOIN. DISTINCT merges repeated cut rows for the same order when all selected values
        /// match, and the status name is looked up from EstatusPedidos for each row.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConPedidoNoCancelados(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
@"SELECT DISTINCT vp.IdPedido, vp.Serie, vp.Folio, vp.FechaHoraAlta, vp.ImporteTotal, vp.ValorTipoCambio , (select EstatusPedido from EstatusPedidos where IdEstatusPedido = dc.IdEstatusPedido) as EstatusPedido
                            FROM vwPedidos vp
                            LEFT JOIN DetalleCorteCaja dc ON dc.IdPedido = vp.IdPedido
                            WHERE dc.IdCorteCaja = @IdCorteCaja AND dc.IdEstatusPedido <> 3",
                    new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCaja.cs");
            }
            return dt;
        }

        /// <summary>
        /// Runs the same query as the method above with the status test reversed to = 3. An order
        /// recorded in the cut under status 3 and under another status appears in both results.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConPedidoCancelados(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
@"SELECT DISTINCT vp.IdPedido, vp.Serie, vp.Folio, vp.FechaHoraAlta, vp.ImporteTotal, vp.ValorTipoCambio, (select EstatusPedido from EstatusPedidos where IdEstatusPedido = dc.IdEstatusPedido) as EstatusPedido
                            FROM vwPedidos vp
                            LEFT JOIN DetalleCorteCaja dc ON dc.IdPedido = vp.IdPedido
                            WHERE dc.IdCorteCaja = @IdCorteCaja AND dc.IdEstatusPedido = 3",
                    new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCaja.cs");
            }
            return dt;
        }
    }
}

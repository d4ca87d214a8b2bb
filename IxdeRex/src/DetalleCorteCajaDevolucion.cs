/*
 * Links returns to a return cash cut and reads those links back, filtered by the cut id. One
 * method adds a link through the `AgregarDetalleCorteCajaDevolucion` stored procedure. The others
 * run parameterized queries, mostly against the view
 * `vwDetalleCorteCajaDevolucionConDetDevolucion`. Some split the results by whether the status is
 * the one named 'CANCELADA'. No state is shared, so the methods can be called in any order, and
 * each receives `idLicencia` to pass to the `Sql` helpers. Every method catches all exceptions and
 * logs them, then returns `false` or an empty `DataTable`, so callers cannot tell a failure from a
 * cut with no rows.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;

namespace IxdeRex
{
    public static class DetalleCorteCajaDevolucion
    {
        /// <summary>
        /// Adds one detail row tying `IdDevolucion` to `IdCorteCajaDevolucion` with the given
        /// status. The result only reports whether the call threw: `true` does not prove that a row
        /// was written.
        /// </summary>
        public static bool AgregarDetalleCorteCajaDevolucion(int idLicencia, int idUsuario, int IdCorteCajaDevolucion, int IdDevolucion, int IdEstatusDevolucion)
        {
            try
            {
                // The parameters are bound by name, and `idUsuario` is sent as `@IdUsuario`
                // alongside the three record ids.
                Sql.EjecutarSP(idLicencia, "AgregarDetalleCorteCajaDevolucion", new Sql.Parametro("@IdCorteCajaDevolucion", SqlDbType.Int, IdCorteCajaDevolucion), new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion), new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                // Logs both the short message and the full exception text with the stack trace,
                // tagged with this file name, before reporting failure.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCajaDevolucion.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns every view column for the cut's detail rows, whatever their status.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConDetalleDevolucion(int idLicencia, int idUsuario, int IdCorteCajaDevolucion)
        {
            // Created before the `try` so that a failed query hands back an empty table with no
            // columns instead of null.
            DataTable dt = new DataTable();
            try
            {
                // The interpolated string has no holes; the cut id reaches SQL only as a typed
                // parameter.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"SELECT * FROM vwDetalleCorteCajaDevolucionConDetDevolucion WHERE IdCorteCajaDevolucion = @IdCorteCajaDevolucion",
                    new Sql.Parametro("@IdCorteCajaDevolucion", SqlDbType.Int, IdCorteCajaDevolucion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCajaDevolucion.cs");
            }
            return dt;
        }

        /// <summary>
        /// Selects the same rows as the unfiltered query but with a fixed column list. It renames
        /// `IdDetalleCorteCajaDevolucion` to `IdDetalleCorteCaja`, `ImporteImpuestos` to
        /// `Impuestos` and `ImporteDescuento` to `Descuento`. It also adds a constant
        /// `ValorTipoCambio` of 1 on every row, so consumers read those names rather than the
        /// view's own.
        /// </summary>
        public static DataTable ObtenerConDetalleDevolucion(int idLicencia, int idUsuario, int IdCorteCajaDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"
                                                            SELECT 
	                                                            [IdDetalleCorteCajaDevolucion] IdDetalleCorteCaja
	                                                            ,[IdCorteCajaDevolucion]
	                                                            ,[IdDevolucion]
	                                                            ,[IdUsuarioAlta]
	                                                            ,[FechaHoraAlta]
	                                                            ,[IdUsuarioCambio]
	                                                            ,[FechaHoraCambio]
	                                                            ,[Baja]
	                                                            ,[DescripProducto]
	                                                            ,[Cantidad]
	                                                            ,[Importe]
	                                                            ,[UsuarioAlta]
	                                                            ,[UsuarioCambio]
	                                                            ,[IdEstatusDevolucion]
	                                                            ,[PrecioUnitario]
	                                                            ,[PorcDescuento]
	                                                            ,[ImporteImpuestos] Impuestos
	                                                            ,[SubTotal]
	                                                            ,[PorcentajeImpuestos]
	                                                            ,[ImporteDescuento] Descuento
	                                                            ,[ImporteImpuestosEspeciales]
	                                                            ,[NumeroProducto]
	                                                            ,[CodigoProducto]
                                                                ,1 as ValorTipoCambio
                                                            FROM vwDetalleCorteCajaDevolucionConDetDevolucion
                                                            WHERE IdCorteCajaDevolucion = @IdCorteCajaDevolucion", new Sql.Parametro("@IdCorteCajaDevolucion", SqlDbType.Int, IdCorteCajaDevolucion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCajaDevolucion.cs");
            }
            return dt;
        }
        
        /// <summary>
        /// Keeps only rows whose status id equals the id of the `EstatusDevoluciones` row named
        /// 'CANCELADA'. If no such row exists, the comparison is against NULL and nothing matches.
        /// If several rows exist, SQL Server raises an error, which is caught and yields an empty
        /// table.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConDetalleDevolucionCancelados(int idLicencia, int idUsuario, int IdCorteCajaDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"SELECT * FROM vwDetalleCorteCajaDevolucionConDetDevolucion WHERE IdCorteCajaDevolucion = @IdCorteCajaDevolucion AND IdEstatusDevolucion = (SELECT IdEstatusDevolucion FROM EstatusDevoluciones WHERE EstatusDevolucion = 'CANCELADA')",
                    new Sql.Parametro("@IdCorteCajaDevolucion", SqlDbType.Int, IdCorteCajaDevolucion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCajaDevolucion.cs");
            }
            return dt;
        }

        /// <summary>
        /// Complement of the cancelled query. Rows with a NULL status, or every row when no
        /// 'CANCELADA' status exists, appear in neither result.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConDetalleDevolucionNoCancelados(int idLicencia, int idUsuario, int IdCorteCajaDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"SELECT * FROM vwDetalleCorteCajaDevolucionConDetDevolucion WHERE IdCorteCajaDevolucion = @IdCorteCajaDevolucion AND IdEstatusDevolucion <> (SELECT IdEstatusDevolucion FROM EstatusDevoluciones WHERE EstatusDevolucion = 'CANCELADA')",
                    new Sql.Parametro("@IdCorteCajaDevolucion", SqlDbType.Int, IdCorteCajaDevolucion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCajaDevolucion.cs");
            }
            return dt;
        }
        /// <summary>
        /// Works at the level of whole returns rather than detail rows. Each return from
        /// `vwDevoluciones` is joined to its detail rows for the cut. `DISTINCT` collapses
        /// duplicates when one return is linked more than once with the same status. The status
        /// name comes from a correlated lookup on the detail row's status id. Because the `WHERE`
        /// tests `dc` columns, returns without a matching detail row are dropped.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConDevolucionCancelados(int idLicencia, int idUsuario, int IdCorteCajaDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"SELECT DISTINCT vd.IdDevolucion, vd.Serie, vd.Folio, vd.FechaHoraAlta, vd.ImporteTotal, (select EstatusDevolucion from EstatusDevoluciones where IdEstatusDevolucion = dc.IdEstatusDevolucion) as EstatusDevolucion 
                                                        FROM vwDevoluciones vd
                                                        left join DetalleCorteCajaDevolucion dc on dc.IdDevolucion = vd.IdDevolucion
                                                        WHERE dc.IdCorteCajaDevolucion = @IdCorteCajaDevolucion AND dc.IdEstatusDevolucion = (SELECT IdEstatusDevolucion FROM EstatusDevoluciones WHERE EstatusDevolucion = 'CANCELADA')",
                    new Sql.Parametro("@IdCorteCajaDevolucion", SqlDbType.Int, IdCorteCajaDevolucion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCajaDevolucion.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same return-level shape as the cancelled variant, keeping statuses other than
        /// 'CANCELADA'. A return linked to the cut under two different non-cancelled statuses
        /// yields one row for each status.
        /// </summary>
        public static DataTable ObtenerDetallesCorteCajaConDevolucionNoCancelados(int idLicencia, int idUsuario, int IdCorteCajaDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, $@"SELECT DISTINCT vd.IdDevolucion, vd.Serie, vd.Folio, vd.FechaHoraAlta, vd.ImporteTotal, (select EstatusDevolucion from EstatusDevoluciones where IdEstatusDevolucion = dc.IdEstatusDevolucion) as EstatusDevolucion 
                                                        FROM vwDevoluciones vd
                                                        left join DetalleCorteCajaDevolucion dc on dc.IdDevolucion = vd.IdDevolucion
                                                        WHERE dc.IdCorteCajaDevolucion = @IdCorteCajaDevolucion AND dc.IdEstatusDevolucion <> (SELECT IdEstatusDevolucion FROM EstatusDevoluciones WHERE EstatusDevolucion = 'CANCELADA')",
                    new Sql.Parametro("@IdCorteCajaDevolucion", SqlDbType.Int, IdCorteCajaDevolucion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCorteCajaDevolucion.cs");
            }
            // Either the query result or the empty table created above; a failure has already been
            // logged.
            return dt;
        }
    }
}

/*
 * Handles the capture lines recorded against a total inventory, each holding a product, section,
 * device, quantity and capture time. One procedure adds a line, one removes a single line, another
 * clears a device's lines for an inventory, and two inline queries read lines back with product
 * data. The add method returns null on failure, the other table-returning methods return an empty
 * table, and the clear method returns false. Every failure is first logged through
 * Sql.RegistrarError.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static partial class Inventarios
    {
        /// <summary>
        /// Groups the capture-line operations. It is nested in Inventarios and holds no state.
        /// </summary>
        public static class DetallesCapturaInventarioTotal
        {
            /// <summary>
            /// Passes the capture straight to AgregarDetalleCapturaInventarioTotal and returns the
            /// table the procedure selects. FechaHoraCaptura is sent as DateTime2, while the range
            /// reader below compares inventory dates as DateTime. IdUsuario is sent both as a
            /// procedure parameter and to the error log.
            /// </summary>
            public static DataTable AgregarDetalleCapturaInventarioTotal(int IdLicencia, int IdUsuario, int IdInventarioTotal,
                                                                      int IdProducto, string Seccion, string Dispositivo, decimal CantidadCapturada, DateTime FechaHoraCaptura)
            {
                try
                {
                    return Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarDetalleCapturaInventarioTotal",
                                                new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                                                new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                                                new Sql.Parametro("@Seccion", SqlDbType.NVarChar, Seccion),
                                                new Sql.Parametro("@Dispositivo", SqlDbType.NVarChar, Dispositivo),
                                                new Sql.Parametro("@CantidadCapturada", SqlDbType.Decimal, CantidadCapturada),
                                                new Sql.Parametro("@FechaHoraCaptura", SqlDbType.DateTime2, FechaHoraCaptura),
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(),
                    "DetallesCapturaInventarioTotal.AgregarDetalleCapturaInventarioTotal");
                    // Returns null here, unlike the empty table the other readers return, so
                    // callers must check for null before reading rows.
                    return null;
                }
            }

            /// <summary>
            /// Removes one capture line by key through the procedure and returns the table the
            /// procedure selects. After a logged exception it returns an empty table.
            /// </summary>
            public static DataTable EliminarDetalleCapturaInventarioTotal(int idLicencia, int IdUsuario, int IdDetalleInventarioTotal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "EliminarDetalleCapturaInventarioTotal",
                                              new Sql.Parametro("@IdDetalleCapturaInventarioTotal", SqlDbType.Int, IdDetalleInventarioTotal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesCapturaInventarioTotal.EliminarDetalleCapturaInventarioTotal");
                }
                return dt;
            }

            /// <summary>
            /// Clears the lines of one inventory that belong to the given device text, through
            /// EliminarDetallesCapturaInventarioTotal. True only means the call did not throw, not
            /// that any line was removed.
            /// </summary>
            public static bool LimpiarDetallesCapturaInventarioTotal(int idLicencia, int IdUsuario, int IdInventarioTotal, string dispositivo)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "EliminarDetallesCapturaInventarioTotal",
                                   new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal)
                                   ,new Sql.Parametro("@Dispositivo", SqlDbType.NVarChar, dispositivo));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesCapturaInventarioTotal.LimpiarDetallesCapturaInventarioTotal");
                    return false;
                }
            }

            /// <summary>
            /// Reads every capture line of one inventory, each with the product's name, number,
            /// codes and unit price from Productos. The inner join drops lines whose product row is
            /// missing.
            /// </summary>
            public static DataTable ObtenerDetallesCapturaInventarioTotal(int idLicencia, int IdUsuario, int IdInventarioTotal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT
                                D.*,
	                            P.Producto, P.NumeroProducto, P.CodigoProducto, P.IdProductoCONTPAQi, P.PrecioUnitario
                            FROM DetallesCapturaInventarioTotal D
                                INNER JOIN Productos P ON P.IdProducto = D.IdProducto
                            WHERE IdInventarioTotal = @IdInventarioTotal
                        ", new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesCapturaInventarioTotal.ObtenerDetallesCapturaInventarioTotal");
                }
                return dt;
            }

            /// <summary>
            /// This overload reads across inventories. It returns the capture lines of every total
            /// inventory of one company and warehouse whose FechaHoraAlta falls in the range.
            /// BETWEEN includes both ends and compares full timestamps, so a FechaFinal at midnight
            /// excludes the rest of that day. IdAlmacen is matched exactly, and 0 does not mean all
            /// warehouses here.
            /// </summary>
            public static DataTable ObtenerDetallesCapturaInventarioTotal(int idLicencia, int idUsuario, int IdEmpresa,
                                                                  int IdAlmacen, DateTime FechaInicial, DateTime FechaFinal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT
                                D.*,
	                            P.Producto, P.NumeroProducto, P.CodigoProducto, P.IdProductoCONTPAQi, P.PrecioUnitario
                            FROM DetallesCapturaInventarioTotal D
                                INNER JOIN Productos P ON P.IdProducto = D.IdProducto
                                INNER JOIN InventariosTotales I ON I.IdInventarioTotal = D.IdInventarioTotal
                            WHERE I.IdEmpresa = @IdEmpresa
                                AND I.IdAlmacen = @IdAlmacen
                                AND I.FechaHoraAlta BETWEEN @FechaInicial AND @FechaFinal
                        ", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                           new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                           new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                           new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesCapturaInventarioTotal.ObtenerDetallesCapturaInventarioTotal");
                }
                return dt;
            }
        }
    }
}

/*
 * Reads and writes the lines of a total inventory and tracks their transfer state through the
 * IdDetalleDocumentoCONTPAQEntrada and IdDetalleDocumentoCONTPAQSalida columns. Procedures add,
 * delete and clear lines. Readers return lines by line key, by inventory, or by company, warehouse
 * and date range. A separate query picks the lines whose inventory already carries a document id
 * and sent flag on a side while the line's own id for that side is still 0. Per-line procedures
 * then record the line ids received and pass an Enviando bit. Exceptions are logged and mapped to
 * null, an empty table or false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static partial class Inventarios
    {
        /// <summary>
        /// Groups the total-inventory line operations. It is nested in Inventarios and holds no
        /// state.
        /// </summary>
        public static class DetallesInventarioTotal
        {
            public static DataTable AgregarDetalleInventarioTotal(int IdLicencia, int IdUsuario, int IdInventarioTotal,
                                                                      int IdProducto, string Producto, decimal PrecioUnitario, decimal PrecioCosto,
                                                                      decimal CantidadInventarioFisico, decimal CantidadInventarioTeorico,
                                                                      decimal CantidadDiferencia, decimal ImporteDiferencia)
            {
                try
                {
                    return Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarDetalleInventarioTotal",
                                                new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal),
                                                new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                                                new Sql.Parametro("@Producto", SqlDbType.NVarChar, Producto),
                                                new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario),
                                                new Sql.Parametro("@PrecioCosto", SqlDbType.Decimal, PrecioCosto),
                                                new Sql.Parametro("@CantidadInventarioFisico", SqlDbType.Decimal, CantidadInventarioFisico),
                                                new Sql.Parametro("@CantidadInventarioTeorico", SqlDbType.Decimal, CantidadInventarioTeorico),
                                                new Sql.Parametro("@CantidadDiferencia", SqlDbType.Decimal, CantidadDiferencia),
                                                new Sql.Parametro("@ImporteDiferencia", SqlDbType.Decimal, ImporteDiferencia),
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(),
                    "DetallesInventarioTotal.AgregarDetalleInventarioTotal");
                    // Returns null rather than an empty table, so callers must check for null
                    // before use.
                    return null;
                }
            }

            /// <summary>
            /// Removes one line by key through EliminarDetalleInventarioTotal. It returns the table
            /// the procedure selects, or an empty table after a logged exception.
            /// </summary>
            public static DataTable EliminarDetalleInventarioTotal(int idLicencia, int IdUsuario, int IdDetalleInventarioTotal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "EliminarDetalleInventarioTotal",
                                              new Sql.Parametro("@IdDetalleInventarioTotal", SqlDbType.Int, IdDetalleInventarioTotal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesInventarioTotal.EliminarDetalleInventarioTotal");
                }
                return dt;
            }

            /// <summary>
            /// Removes every line of one inventory through EliminarDetallesInventarioTotal. False
            /// means only that the call threw.
            /// </summary>
            public static bool LimpiarDetallesInventarioTotal(int idLicencia, int IdUsuario, int IdInventarioTotal)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "EliminarDetallesInventarioTotal",
                                   new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesInventarioTotal.LimpiarDetallesInventarioTotal");
                    return false;
                }
            }

            /// <summary>
            /// Reads one line by its key, with the product's number and its ControlExistencia flag.
            /// It also returns a ClaveUnidad column, which holds the product's Unidad when
            /// UsaUnidades = 1 and an empty string otherwise, including when UsaUnidades is null.
            /// </summary>
            public static DataTable ObtenerDetalleInventarioTotal(int idLicencia, int IdUsuario, int IdDetalleInventarioTotal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT
                                D.*,
	                            P.NumeroProducto,
                                P.ControlExistencia,
                                CASE WHEN P.UsaUnidades = 1 THEN P.Unidad ELSE '' END AS ClaveUnidad
                            FROM DetallesInventarioTotal D
                                INNER JOIN Productos P ON P.IdProducto = D.IdProducto
                            WHERE IdDetalleInventarioTotal = @IdDetalleInventarioTotal
                        ", new Sql.Parametro("@IdDetalleInventarioTotal", SqlDbType.Int, IdDetalleInventarioTotal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesInventarioTotal.ObtenerDetalleInventarioTotal");
                }
                return dt;
            }
            /// <summary>
            /// Reads all lines of one inventory with the same product columns as the single-line
            /// read, plus IdProductoCONTPAQi.
            /// </summary>
            public static DataTable ObtenerDetallesInventarioTotal(int idLicencia, int IdUsuario, int IdInventarioTotal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT
                                D.*,
	                            P.NumeroProducto,
                                P.ControlExistencia,
                                P.IdProductoCONTPAQi,
                                CASE WHEN P.UsaUnidades = 1 THEN P.Unidad ELSE '' END AS ClaveUnidad
                            FROM DetallesInventarioTotal D
                                INNER JOIN Productos P ON P.IdProducto = D.IdProducto
                            WHERE IdInventarioTotal = @IdInventarioTotal
                        ", new Sql.Parametro("@IdInventarioTotal", SqlDbType.Int, IdInventarioTotal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesInventarioTotal.ObtenerDetallesInventarioTotal");
                }
                return dt;
            }

            /// <summary>
            /// This range overload filters by company, by exact warehouse, and by the inventory's
            /// FechaHoraAlta in an inclusive range. It returns the product number and
            /// IdProductoCONTPAQi, but not ClaveUnidad or ControlExistencia.
            /// </summary>
            public static DataTable ObtenerDetallesInventarioTotal(int idLicencia, int idUsuario, int IdEmpresa,
                                                                  int IdAlmacen, DateTime FechaInicial, DateTime FechaFinal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT
                                D.*,
	                            P.NumeroProducto,
                                P.IdProductoCONTPAQi
                            FROM DetallesInventarioTotal D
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
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesInventarioTotal.ObtenerDetallesInventarioTotal");
                }
                return dt;
            }

            /// <summary>
            /// Lists total-inventory lines with their inventory's document fields, the company
            /// name, and the entry and exit series. The series come from the configuration (Baja =
            /// 0) of the user recorded in IdUsuarioAfectacionInvenatrio for that company. A line
            /// qualifies on a side when its inventory has a nonzero document id with the sent flag
            /// set to 1 and the line's id for that side is still 0. When IncluirEnviados is true, a
            /// line that already has an id on either side also qualifies.
            /// </summary>
            public static DataTable ObtenerDetallesInventarioTotalNoEnviados(int idLicencia, int idUsuario, int IdDetalleInventarioTotal, 
                                                                            DateTime FechaIni, DateTime FechaFin, int IdEmpresa, bool IncluirEnviados)
            {
                DataTable dt = new DataTable();
                try
                {
                    // The date filter converts FechaHoraAlta with style 112 to remove the time, so
                    // the range compares whole days. An inventory created in the afternoon of the
                    // FechaFin day is included when FechaFin is that day's midnight.
                    // IdDetalleInventarioTotal 0 and IdEmpresa 0 each remove their filter. Rows
                    // come ordered by inventory and then by line, so the lines of one inventory
                    // arrive together.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT dt.*, cit.SerieEntrada, cit.SerieSalida, vt.FechaHoraAlta, em.Nombre NombreEmpresa, vt.IdDocumentoCONTPAQSalida, vt.EnviadoACONTPAQiSalida, vt.IdEmpresa, vt.IdInventarioTotal,
                                vt.IdDocumentoCONTPAQEntrada, vt.EnviadoACONTPAQiEntrada, vt.Nombre, P.NumeroProducto, P.ControlExistencia, P.IdProductoCONTPAQi, CASE WHEN P.UsaUnidades = 1 THEN P.Unidad ELSE '' END AS ClaveUnidad
                            FROM DetallesInventarioTotal dt 
	                        INNER JOIN InventariosTotales vt ON vt.IdInventarioTotal = dt.IdInventarioTotal
                            INNER JOIN Productos P ON P.IdProducto = dt.IdProducto
	                        LEFT JOIN ConfiguracionesInventarios cit ON vt.IdUsuarioAfectacionInvenatrio = cit.IdUsuario AND cit.IdEmpresa = vt.IdEmpresa AND cit.Baja = 0
	                        LEFT JOIN Empresas em ON em.IdEmpresa = vt.IdEmpresa
                            WHERE CAST(CONVERT(nvarchar(10), vt.FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin			
	                            and ((vt.IdDocumentoCONTPAQSalida <> 0 and vt.EnviadoACONTPAQiSalida = 1 and dt.IdDetalleDocumentoCONTPAQSalida = 0) 
	                            OR (vt.IdDocumentoCONTPAQEntrada <> 0 and vt.EnviadoACONTPAQiEntrada = 1 and dt.IdDetalleDocumentoCONTPAQEntrada = 0)
                                OR (@IncluirEnviados = 1 and (dt.IdDetalleDocumentoCONTPAQEntrada <> 0 OR dt.IdDetalleDocumentoCONTPAQSalida <> 0)))
	                            and dt.IdDetalleInventarioTotal = (case @IdDetalleInventarioTotal when 0 then dt.IdDetalleInventarioTotal else @IdDetalleInventarioTotal end)
	                            AND vt.IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN vt.IdEmpresa ELSE @IdEmpresa END
                            ORDER BY dt.IdInventarioTotal, dt.IdDetalleInventarioTotal"
                    ,new Sql.Parametro("@IdDetalleInventarioTotal", SqlDbType.Int, IdDetalleInventarioTotal), 
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni), 
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IncluirEnviados", SqlDbType.Bit, IncluirEnviados));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesInventarioTotal.ObtenerDetallesInventarioTotalNoEnviados");
                }
                return dt;
            }

            /// <summary>
            /// Records the entry-side line id received for one line, together with the acting user,
            /// through ActualizarCONTPAQEntradaDetalleInventarioTotal. Once that id is nonzero, the
            /// line no longer meets the pending entry condition of the query above.
            /// </summary>
            public static bool ActualizarCONTPAQEntrada(int idLicencia, int idUsuario, int IdDetalleInventarioTotal, int IdDetalleDocumentoCONTPAQEntrada)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "ActualizarCONTPAQEntradaDetalleInventarioTotal", new Sql.Parametro("@IdDetalleInventarioTotal", SqlDbType.Int, IdDetalleInventarioTotal),
                        new Sql.Parametro("@IdDetalleDocumentoCONTPAQEntrada", SqlDbType.Int, IdDetalleDocumentoCONTPAQEntrada),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesInventarioTotal.ActualizarCONTPAQEntrada");
                    return false;
                }
            }

            /// <summary>
            /// Records the exit-side line id received for one line through
            /// ActualizarCONTPAQSalidaDetalleInventarioTotal. A nonzero value takes the line out of
            /// the pending exit condition above.
            /// </summary>
            public static bool ActualizarCONTPAQSalida(int idLicencia, int idUsuario, int IdDetalleInventarioTotal, int IdDetalleDocumentoCONTPAQSalida)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "ActualizarCONTPAQSalidaDetalleInventarioTotal", new Sql.Parametro("@IdDetalleInventarioTotal", SqlDbType.Int, IdDetalleInventarioTotal),
                        new Sql.Parametro("@IdDetalleDocumentoCONTPAQSalida", SqlDbType.Int, IdDetalleDocumentoCONTPAQSalida),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesInventarioTotal.ActualizarCONTPAQSalida");
                    return false;
                }
            }

            /// <summary>
            /// Works on a single line, keyed by IdDetalleInventarioTotal, and sends the Enviando
            /// bit and the user to MarcarDetalleInventarioTotalEnviando. The inventory-level
            /// counterpart is in InventariosTotales.
            /// </summary>
            public static bool MarcarInventarioTotalEnviando(int idLicencia, int idUsuario, int IdDetalleInventarioTotal, bool Enviando)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "MarcarDetalleInventarioTotalEnviando",
                                        new Sql.Parametro("@IdDetalleInventarioTotal", SqlDbType.Int, IdDetalleInventarioTotal),
                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                        new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesInventarioTotal.MarcarInventarioTotalEnviando");
                    return false;
                }
            }
        }
    }
}

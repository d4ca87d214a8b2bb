/*
 * Reads and writes the lines of a selective inventory. Each line holds a product with its unit and
 * cost prices and the physical, theoretical and difference quantities and amounts, as the caller
 * computed them. Add and delete go through procedures, and another procedure clears all lines of
 * one inventory. Two inline readers return lines, either for one inventory or for a company,
 * warehouse and date range. Exceptions are logged and turned into null for the add, an empty table
 * for the readers and the delete, or false for the clear.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static partial class Inventarios
    {
        /// <summary>
        /// Groups the selective-line operations. It is nested in Inventarios and holds no state.
        /// </summary>
        public static class DetallesInventarioSelectivo
        {
            public static DataTable AgregarDetalleInventarioSelectivo(int IdLicencia, int IdUsuario, int IdInventarioSelectivo,
                                                                      int IdProducto, string Producto, decimal PrecioUnitario, decimal PrecioCosto,
                                                                      decimal CantidadInventarioFisico, decimal CantidadInventarioTeorico,
                                                                      decimal CantidadDiferencia, decimal ImporteDiferencia)
            {
                try
                {
                    return Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarDetalleInventarioSelectivo",
                                                new Sql.Parametro("@IdInventarioSelectivo", SqlDbType.Int, IdInventarioSelectivo),
                                                new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                                                new Sql.Parametro("@Producto", SqlDbType.NVarChar, Producto),
                                                new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario),
                                                new Sql.Parametro("@PrecioCosto", SqlDbType.Decimal, PrecioCosto),
                                                new Sql.Parametro("@CantidadInventarioFisico", SqlDbType.Decimal, CantidadInventarioFisico),
                                                new Sql.Parametro("@CantidadInventarioTeorico", SqlDbType.Decimal, CantidadInventarioTeorico),
                                                new Sql.Parametro("@CantidadDiferencia", SqlDbType.Decimal, CantidadDiferencia),
                                                new Sql.Parametro("@ImporteDiferencia", SqlDbType.Decimal, ImporteDiferencia),
                                                new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, IdUsuario));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(),
                    "DetallesInventarioSelectivo.AgregarDetalleInventarioSelectivo");
                    // Returns null instead of an empty table, so callers must check for null.
                    return null;
                }
            }

            /// <summary>
            /// Removes one line by key through EliminarDetalleInventarioSelectivo and returns the
            /// table the procedure selects, or an empty table after a logged exception.
            /// </summary>
            public static DataTable EliminarDetalleInventarioSelectivo(int idLicencia, int IdUsuario, int IdDetalleInventarioSelectivo)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "EliminarDetalleInventarioSelectivo",
                                              new Sql.Parametro("@IdDetalleInventarioSelectivo", SqlDbType.Int, IdDetalleInventarioSelectivo));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesInventarioSelectivo.EliminarDetalleInventarioSelectivo");
                }
                return dt;
            }

            /// <summary>
            /// Removes every line of one selective inventory through
            /// EliminarDetallesInventarioSelectivo. It returns false only when the call threw.
            /// </summary>
            public static bool LimpiarDetallesInventarioSelectivo(int idLicencia, int IdUsuario, int IdInventarioSelectivo)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "EliminarDetallesInventarioSelectivo",
                                   new Sql.Parametro("@IdInventarioSelectivo", SqlDbType.Int, IdInventarioSelectivo));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesPlantillaSelectivo.LimpiarDetallesInventarioSelectivo");
                    return false;
                }
            }

            /// <summary>
            /// Reads the lines of one inventory, each with the product's NumeroProducto. Lines
            /// whose product row is gone are dropped by the inner join.
            /// </summary>
            public static DataTable ObtenerDetallesInventarioSelectivo(int idLicencia, int IdUsuario, int IdInventarioSelectivo)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT
                                D.*,
	                            P.NumeroProducto
                            FROM DetallesInventarioSelectivo D
                                INNER JOIN Productos P ON P.IdProducto = D.IdProducto
                            WHERE IdInventarioSelectivo = @IdInventarioSelectivo
                        ", new Sql.Parametro("@IdInventarioSelectivo", SqlDbType.Int, IdInventarioSelectivo));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosSelectivos.ObtenerDetallesInventarioSelectivo");
                }
                return dt;
            }

            /// <summary>
            /// Reads the lines of all selective inventories of a company created within the range,
            /// which BETWEEN includes at both ends. Unlike the capture and total-line readers, an
            /// IdAlmacen of 0 matches every warehouse, and ISNULL(I.IdAlmacen, 0) lets inventories
            /// with no warehouse through too. For example, IdAlmacen 0 returns inventories of
            /// warehouses 1, 2 and null, while IdAlmacen 2 returns only warehouse 2.
            /// </summary>
            public static DataTable ObtenerDetallesInventarioSelectivo(int idLicencia, int idUsuario, int IdEmpresa,
                                                                  int IdAlmacen, DateTime FechaInicial, DateTime FechaFinal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT
                                D.*,
	                            P.NumeroProducto
                            FROM DetallesInventarioSelectivo D
                                INNER JOIN Productos P ON P.IdProducto = D.IdProducto
                                INNER JOIN InventariosSelectivos I ON I.IdInventarioSelectivo = D.IdInventarioSelectivo
                            WHERE I.IdEmpresa = @IdEmpresa
                                AND ISNULL(I.IdAlmacen, 0) = CASE WHEN @IdAlmacen = 0 THEN ISNULL(I.IdAlmacen, 0) ELSE @IdAlmacen END
								AND I.FechaHoraAlta BETWEEN @FechaInicial AND @FechaFinal
                        ", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                           new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                           new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                           new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesPlantillaSelectivo.ObtenerDetallesPlantillaSelectivo");
                }
                return dt;
            }
        }
    }
}

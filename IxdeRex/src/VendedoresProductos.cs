/*
 * Manages and reads vendor–product associations for a license. AgregarVendedorProducto and the two
 * delete methods change associations through stored procedures. The readers return DataTables,
 * either from the vwAsociacionesVendedoresProductos, vwVendedoresProductos and vwProductos views
 * or from stored procedures. Each method catches any exception, logs it with Sql.RegistrarError,
 * and returns false or the DataTable it created at the start, which is still empty if the Sql call
 * threw. The Desconectado reader falls back to the whole product catalog when a vendor has no
 * associated rows, so such a vendor is offered every product with the requested status.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public static class VendedoresProductos
    {
        /// <summary>
        /// Links one product to one vendor. idUsuario is sent to the procedure and is also used for
        /// error logging.
        /// </summary>
        public static Boolean AgregarVendedorProducto(int idLicencia, int idUsuario, int idVendedor, int idProducto) {
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro> {
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.NVarChar, idUsuario)
                };
                Sql.EjecutarSP(idLicencia, "AgregarVendedorProducto", parametros.ToArray());
                // True only means EjecutarSP returned without throwing. What happens when the pair
                // already exists is decided inside the procedure.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "VendedoresProductos.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns every column of the association view for the vendor, across all values of
        /// IdEmpresa.
        /// </summary>
        public static DataTable ObtenerProductosPorVendedor(int idLicencia, int idUsuario, int idVendedor)
        {
            DataTable dt = new DataTable();
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro> {
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor)
                };
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAsociacionesVendedoresProductos WHERE IdVendedor = @IdVendedor", parametros.ToArray());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "VendedoresProductos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Narrows the overload above by IdEmpresa.
        /// </summary>
        public static DataTable ObtenerProductosPorVendedor(int idLicencia, int idUsuario, int idVendedor, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // Only these eight columns come back, so a caller that needs any other column of
                // the view must use the first overload.
                string query = "SELECT IdProducto, NumeroProducto, Producto, Categoria, Descripcion, PrecioUnitario, PrecioCosto, Asociacion FROM vwAsociacionesVendedoresProductos WHERE IdVendedor = @IdVendedor AND IdEmpresa = @IdEmpresa";
                List<Sql.Parametro> parametros = new List<Sql.Parametro> {
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                };
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, query, parametros.ToArray());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "VendedoresProductos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Removes a single vendor–product pair and needs both ids, unlike
        /// EliminarTodosVendedorProductos, which passes only the vendor id.
        /// </summary>
        public static Boolean EliminarVendedorProducto(int idLicencia, int idUsuario, int idVendedor, int idProducto) {
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro> {
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto)
                };
                Sql.EjecutarSP(idLicencia, "EliminarVendedorProducto", parametros.ToArray());
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "VendedoresProductos.cs");
                return false;
            }
        }

        public static Boolean EliminarTodosVendedorProductos(int idLicencia, int idUsuario, int idVendedor)
        {
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro> {
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor)
                };
                // Every association of the vendor is handed to one procedure call. True means only
                // that the call did not throw.
                Sql.EjecutarSP(idLicencia, "EliminarTodosVendedorProductos", parametros.ToArray());
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EliminarTodosVendedorProductos.cs");
                return false;
            }
        }

        /// <summary>
        /// Filters by vendor and company like the query overload, but through a stored procedure,
        /// so the returned columns are defined in the database.
        /// </summary>
        public static DataTable ObtenerProductosAsociadosPorVendedor(int idLicencia, int idUsuario, int idVendedor, int idEmpresa) {
            DataTable dt = new DataTable();
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro> {
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                };
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerProductosAsociadosPorVendedor", parametros.ToArray());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "VendedoresProductos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerProductosAsociadosPorVendedorDesconectado(int idLicencia, int idUsuario, int IdVendedor, int IdEstatusProducto) {
            DataTable dt = new DataTable();
            try
            {
                // The EXISTS test only checks whether the vendor has any row in
                // vwVendedoresProductos and ignores status. Example: vendor 7 with no rows gets
                // every vwProductos product whose status is @IdEstatusProducto. Vendor 8, whose
                // rows all have a different status, passes the test and gets an empty table, not
                // the catalog. Both branches select the same columns in the same order, so the
                // result has one shape either way.
                string query = @"IF EXISTS(SELECT IdProducto FROM vwVendedoresProductos WHERE IdVendedor = @IdVendedor)
                        SELECT IdProducto, CodigoProducto, NumeroProducto, Producto, Unidad, PrecioUnitario, Precio2,
                            Precio3, Precio4, Precio5, Precio6, Precio7, Precio8, Precio9, Precio10, IEPS, PorcentajeDescuento,
                            PrecioCosto, MargenUtilidad, IdCategoria, ControlExistencia, IdEstatusProducto, EstatusProducto, IdEmpresa
                            FROM vwVendedoresProductos 
                        WHERE IdVendedor = @IdVendedor 
                        AND IdEstatusProducto = @IdEstatusProducto 
                      ELSE 
                        SELECT IdProducto, CodigoProducto, NumeroProducto, Producto, Unidad, PrecioUnitario, Precio2,
                            Precio3, Precio4, Precio5, Precio6, Precio7, Precio8, Precio9, Precio10, IEPS, PorcentajeDescuento,
                            PrecioCosto, MargenUtilidad, IdCategoria, ControlExistencia, IdEstatusProducto, EstatusProducto, IdEmpresa
                            FROM vwProductos 
                        WHERE IdEstatusProducto = @IdEstatusProducto";
                // Both parameters are always sent, even though the ELSE branch uses only
                // @IdEstatusProducto.
                List<Sql.Parametro> parametros = new List<Sql.Parametro> {
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, IdEstatusProducto)
                };
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, query, parametros.ToArray());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "VendedoresProductos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Sends the vendor id and a DateTime to the stored procedure. How that DateTime limits the
        /// rows is decided inside the procedure.
        /// </summary>
        public static DataTable ObtenerProductosAsociadosPorVendedorPorFechaHoraModificacion(int idLicencia, int idUsuario, int idVendedor, DateTime FechaHoraModificacion)
        {
            DataTable dt = new DataTable();
            try
            {
                List<Sql.Parametro> parametros = new List<Sql.Parametro> {
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                    new Sql.Parametro("@FechaHoraModificacion", SqlDbType.DateTime, FechaHoraModificacion)
                };
                // The procedure name in this call must match the database's name exactly,
                // character for character.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerProductosAsociadosPorVendedorPorFehaHoraMod", parametros.ToArray());
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "VendedoresProductos.cs");
            }
            return dt;
        }

    }
}

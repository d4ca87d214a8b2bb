using System;
using System.Data;
using System.Windows.Forms;

namespace IxdeRex
{
    /// <summary>
    /// Clase con funciones para proceso de movimientos a los productos por características
    /// </summary>
    public static class MovtosProductosCaracteristicas
    {
        #region AgregarMovtoProductoCaracteristica
        /// <summary>
        /// Agrega o actualiza un movimiento a los productos por características
        /// </summary>
        /// <param name="IdLicencia">Id de la licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdProductoCaracteristica">Id del producto con características</param>
        /// <param name="IdAlmacen">Id de almacén</param>
        /// <param name="TipoMovto">E=Existencia, S=Salida</param>
        /// <param name="Cantidad">Cantidad</param>
        /// <param name="IdTipoDocumento">Id de tipo de documento. Uno de Tablas.CatTiposDocumentosSistema</param>
        /// <param name="IdReferenciaDocumento">Id de Cabecero del documento</param>
        /// <param name="IdReferenciaDetalleDocumento">Id del detalle del documento</param>
        /// <returns>DataTable devuelto por el procedimiento almacenado</returns>
        public static DataTable AgregarMovtoProductoCaracteristica(int IdLicencia, int IdUsuario, int IdProductoCaracteristica, int IdAlmacen, char TipoMovto,
            decimal Cantidad, int IdTipoDocumento, int IdReferenciaDocumento, int IdReferenciaDetalleDocumento)
        {
            // Starts as an empty table so callers get zero rows, not null, when the stored
            // procedure call throws.
            DataTable Tabla = new DataTable();

            try
            {
                // The license id picks the database the procedure runs in; the user id goes as a
                // parameter so the procedure can record who made the change.
                Tabla = Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarMovtoProductoCaracteristica",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@TipoMovto", SqlDbType.Char, TipoMovto),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                    new Sql.Parametro("@IdReferenciaDetalleDocumento", SqlDbType.Int, IdReferenciaDetalleDocumento)
                    );
            }
            catch (Exception ex)
            {
                // Every error is logged and swallowed, so a failed insert looks to the caller like
                // an empty result; check the row count before using the returned table.
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return Tabla;
        }
        #endregion

        #region MarcarMovtoProductoCaracteristicaEnviadoACONTPAQ
        /// <summary>
        /// Marca un movimiento de producto con características como eviado a CONTPAQ i
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdMovtoProductoCaracteristica">Id del movimiento del producto con caracteristicas</param>
        /// <param name="IdMovtoProductoCaracteristicaCONTPAQ">Id del movimiento realizado por el Servicio de envío de COMERCIAL PLUS a CONTPAQ i</param>
        /// <param name="EnviadoACONTPAQ">True, materializado / False, pendiente de materializar</param>
        /// <returns>True, Materializado exitosamente / False, Error sin enviar a CONTPAQ</returns>
        public static bool MarcarMovtoProductoCaracteristicaEnviadoACONTPAQ(int IdLicencia, int IdUsuario, int IdMovtoProductoCaracteristica, int IdMovtoProductoCaracteristicaCONTPAQ, bool EnviadoACONTPAQ)
        {
            // Stays false only on the error path; the success path returns true directly from
            // inside the try block.
            bool Materializado = false;

            try
            {
                // The CONTPAQ movement id and the sent flag are written together, so passing false
                // with a nonzero id still stores that id.
                Sql.EjecutarSP(IdLicencia, "MarcarMovtoProductoCaracteristicaEnviadoACONTPAQ",
                    new Sql.Parametro("@IdMovtoProductoCaracteristica", SqlDbType.Int, IdMovtoProductoCaracteristica),
                    new Sql.Parametro("@IdMovtoProductoCaracteristicaCONTPAQ", SqlDbType.Int, IdMovtoProductoCaracteristicaCONTPAQ),
                    new Sql.Parametro("@EnviadoACONTPAQ", SqlDbType.Bit, EnviadoACONTPAQ),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)
                    );

                // True means the procedure ran without throwing, not that the movement actually
                // reached CONTPAQ i.
                return true;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the method returns false without retrying;
                // the movement keeps whatever sent state it had before.
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return Materializado;
        }
        #endregion

        #region EliminarMovtoProductoCaracteristica
        /// <summary>
        /// Elimina un movimiento con características
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdMovtoProductoCaracteristica">Id del movimiento de producto a caracteristicas</param>
        /// <returns>True si se elimina exitosamente, False si ocurre un error</returns>
        public static bool EliminarMovtoProductoCaracteristica(int IdLicencia, int IdUsuario, int IdMovtoProductoCaracteristica)
        {
            try
            {
                // Only the movement id is sent; the user id is used just for error logging and
                // never reaches the procedure.
                Sql.EjecutarSP(IdLicencia, "EliminarMovtoProductoCaracteristica",
                    new Sql.Parametro("@IdMovtoProductoCaracteristica", SqlDbType.Int, IdMovtoProductoCaracteristica)
                    );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return false;
        }
        #endregion

        #region EliminarMovtoProductoCaracteristicaPorIdReferenciaDetalle
        /// <summary>
        /// Elimina el movimiento de inventario por producto con características según el tipo de docuento y el id que lo identifican
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdReferenciaDetalleDocumento">Id del docuemnto</param>
        /// <param name="IdTipoDocumento">Tipo de documento. Uno de Tablas.CatTiposDocumentosSistema</param>
        /// <returns>True si se elminina exitosamente, False si se produce un error</returns>
        public static bool EliminarMovtoProductoCaracteristicaPorIdReferenciaDetalle(int IdLicencia, int IdUsuario, int IdReferenciaDetalleDocumento, int IdTipoDocumento)
        {
            try
            {
                // Deletes every movement with this detail id and document type, possibly zero rows
                // or several; neither case is an error, and both return true.
                Sql.EjecutarQuery(IdLicencia,
                    "DELETE FROM MovtosProductosCaracteristicas WHERE IdReferenciaDetalleDocumento = @IdReferenciaDetalleDocumento AND IdTipoDocumento = @IdTipoDocumento",
                    new Sql.Parametro("@IdReferenciaDetalleDocumento", SqlDbType.Int, IdReferenciaDetalleDocumento),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento)
                    );

                // True only means the statement did not throw; it does not show that any row was
                // deleted.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return false;
        }
        #endregion

        #region ObtenerMovtosProductosCaracteristicasPorIdProductoCaracteristica
        /// <summary>
        /// Obtiene un DataTable con los movimientos de un
        /// producto con características
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdProductoCaracteristica">Id del producto con características</param>
        /// <returns>DataTable de CONSULTA SQL</returns>
        public static DataTable ObtenerMovtosProductosCaracteristicasPorIdProductoCaracteristica(int IdLicencia, int IdUsuario, int IdProductoCaracteristica)
        {
            DataTable Tabla = new DataTable();

            try
            {
                // Returns every column of the table; callers that read by column name depend on
                // the current schema.
                Tabla = Sql.ObtenerDTDesdeQuery(IdLicencia,
                    "SELECT * FROM MovtosProductosCaracteristicas WHERE IdProductoCaracteristica = @IdProductoCaracteristica",
                    new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return Tabla;
        }
        #endregion

        #region ObtenerMovtosProductosCaracteristicasPorIdReferenciaDocumento
        /// <summary>
        /// Obtiene un DataTable con los movimientos de un
        /// producto con características de un documento
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdTipoDocumento">Id de tipo de documento. Uno de Tablas.CatTiposDocumentosSistema</param>
        /// <param name="IdReferenciaDocumento">Id de documento. Nota, requiere el IdTipoDocumento</param>
        /// <returns>DataTable de CONSULTA SQL</returns>
        public static DataTable ObtenerMovtosProductosCaracteristicasPorIdReferenciaDocumento(int IdLicencia, int IdUsuario, int IdTipoDocumento, int IdReferenciaDocumento)
        {
            DataTable Tabla = new DataTable();

            try
            {
                // The three LEFT JOINs keep movements whose variant has fewer than three
                // characteristics; a missing slot comes back as id 0 and an empty description
                // instead of NULL.
                Tabla = Sql.ObtenerDTDesdeQuery(IdLicencia, @"
                        SELECT 
	                        ISNULL(C1.IdCaracteristicaCONTPAQ, 0) AS IdValorCaracteristicaCONTPAQ1, ISNULL(C1.DescripcionCaracteristica, '') AS ValorCaracteristicaCONTPAQ1, 
	                        ISNULL(C2.IdCaracteristicaCONTPAQ, 0) AS IdValorCaracteristicaCONTPAQ2, ISNULL(C2.DescripcionCaracteristica, '') AS ValorCaracteristicaCONTPAQ2, 
	                        ISNULL(C3.IdCaracteristicaCONTPAQ, 0) AS IdValorCaracteristicaCONTPAQ3, ISNULL(C3.DescripcionCaracteristica, '') AS ValorCaracteristicaCONTPAQ3, 
	                        M.*, PC.* 
                        FROM MovtosProductosCaracteristicas M
                            INNER JOIN vwProductosCaracteristicas PC ON PC.IdProductoCaracteristica = M.IdProductoCaracteristica
	                        LEFT JOIN Caracteristicas C1 ON PC.IdCaracteristica1 = C1.IdCaracteristica
	                        LEFT JOIN Caracteristicas C2 ON PC.IdCaracteristica2 = C2.IdCaracteristica
	                        LEFT JOIN Caracteristicas C3 ON PC.IdCaracteristica3 = C3.IdCaracteristica
                        WHERE M.IdTipoDocumento = @IdTipoDocumento AND IdReferenciaDocumento = @IdReferenciaDocumento
                    ",
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return Tabla;
        }
        #endregion

        #region ObtenerMovtoProductoCaracteristica
        /// <summary>
        /// Obtiene un DataTable con la información de un movimiento de producto con caracterísicas específico
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdMovtoProductoCaracteristica">Id del movimiento</param>
        /// <returns>DataTable de SQL</returns>
        public static DataTable ObtenerMovtoProductoCaracteristica(int IdLicencia, int IdUsuario, int IdMovtoProductoCaracteristica)
        {
            DataTable Tabla = new DataTable();

            try
            {
                Tabla = Sql.ObtenerDTDesdeQuery(IdLicencia,
                    "SELECT * FROM MovtosProductosCaracteristicas WHERE IdMovtoProductoCaracteristica = @IdMovtoProductoCaracteristica",
                    new Sql.Parametro("@IdMovtoProductoCaracteristica", SqlDbType.Int, IdMovtoProductoCaracteristica)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return Tabla;
        }

        /// <summary>
        /// Indica si un producto cuenta con movimientos en la tabla de movimientos productos con caracteristicas
        /// </summary>
        /// <param name="IdLicencia">Id de Licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdProducto">Id del producto a verificar si cuenta con movimientos</param>
        /// <returns>True si tiene movimientos, False si no tiene o si ocurre un error</returns>
        public static bool TieneMovimientosPorProducto (int IdLicencia, int IdUsuario, int IdProducto) 
        {
            try
            {
                // COUNT(*) always returns exactly one row, so reading Rows[0] is safe whenever the
                // query succeeds.
                DataTable Tabla = Sql.ObtenerDTDesdeQuery(IdLicencia,
                    @"
                        SELECT COUNT(*) AS NumeroMovimientos
                        FROM MovtosProductosCaracteristicas M
	                        INNER JOIN ProductosCaracteristicas PC ON PC.IdProductoCaracteristica = M.IdProductoCaracteristica
                        WHERE PC.IdProducto = @IdProducto
                    ",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto)
                );

                // Goes through the base table ProductosCaracteristicas rather than the view, so
                // all variants of the product count; any row means true.
                return Convert.ToInt32(Tabla.Rows[0]["NumeroMovimientos"]) > 0;

            }
            catch (Exception ex)
            {
                // Errors are reported as false, so callers cannot tell "has no movements" apart
                // from "query failed".
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
                return false;
            }
        } // public static bool TieneMovimientosPorProducto (int IdLicencia, int IdUsuario, int IdProducto) 

        #endregion

        #region ObtenerMovtoProductoCaracteristicaPor...
        /// <summary>
        /// Obtiene un DataTable del movimiento de producto con caracteristicas del detalle de un documento
        /// </summary>
        /// <param name="IdLicencia">Id de Licencia</param>
        /// <param name="IdUsuario">Id de Usuario</param>
        /// <param name="IdReferenciaDocumento">Id de cabecero de documento</param>
        /// <param name="IdReferenciaDetalleDocumento">Id de detalle de documento</param>
        /// <param name="IdTipoDocumento">Tipo de documento. Uno de Tablas.CatTiposDocumentosSistema</param>
        /// <returns>DataTable de CONSULTA SQL</returns>
        public static DataTable ObtenerMovtoProductoCaracteristicaPorIdReferenciaDetalleDocumento(int IdLicencia, int IdUsuario, int IdReferenciaDocumento, int IdReferenciaDetalleDocumento,
            int IdTipoDocumento)
        {
            DataTable Tabla = new DataTable();

            try
            {
                // Filters on header, detail and document type together; a detail id can repeat
                // across document types, so all three are needed to narrow the result.
                Tabla = Sql.ObtenerDTDesdeQuery(IdLicencia,
                        @"  SELECT * 
                        FROM MovtosProductosCaracteristicas
                        WHERE IdReferenciaDocumento = @IdReferenciaDocumento 
	                        AND IdReferenciaDetalleDocumento = @IdReferenciaDetalleDocumento
	                        AND IdTipoDocumento = @IdTipoDocumento",
                    new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                    new Sql.Parametro("@IdReferenciaDetalleDocumento", SqlDbType.Int, IdReferenciaDetalleDocumento),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return Tabla;
        }
        #endregion

        #region ObtenerCountMovimientosConCaracteristicass
        /// <summary>
        /// Obtiene la cantidad de movimientos de productos con caracteristicas de un documento
        /// </summary>
        /// <param name="IdLicencia">Id de Licencia</param>
        /// <param name="IdUsuario">Id de Usuario</param>
        /// <param name="IdReferenciaDocumento">Id de documento</param>
        /// <param name="IdTipoDocumento">Tipo de documento. Uno de Tablas.CatTiposDocumentosSistema</param>
        /// <returns>Entero mayor o igual a cero</returns>
        public static int ObtenerCountMovimientosConCaracteristicass(int IdLicencia, int IdUsuario, int IdReferenciaDocumento, int IdTipoDocumento)
        {
            int Cantidad = 0;

            try
            {
                // COUNT over a column that is never null gives the same value as COUNT(*); zero
                // when the document has no variant movements.
                Cantidad = Convert.ToInt32(
                    Sql.ObtenerEscalar(IdLicencia,
                        @"  SELECT COUNT(IdMovtoProductoCaracteristica) AS TotalMovimientos
                            FROM MovtosProductosCaracteristicas 
                            WHERE IdReferenciaDocumento = @IdReferenciaDocumento
	                            AND IdTipoDocumento = @IdTipoDocumento",
                        CommandType.Text,
                        new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                        new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento)
                    )
                );
            }
            catch (Exception ex)
            {
                // On error the result stays 0, the same value as a document with no movements.
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return Cantidad;
        }
        #endregion

        #region ObtenerCantidadBaseEnPedidosPorProductoCaracteristica
        /// <summary>
        /// Obtiene la cantidad base que se tiene el pedido para el producto con
        /// características
        /// </summary>
        /// <param name="idLicencia">Id de licencia</param>
        /// <param name="idUsuario">Id de usuario</param>
        /// <param name="idAlmacen">Id de almacen</param>
        /// <param name="idProductoCaracteristica">Id del producto con características</param>
        /// <returns>Suma de las cantidades de los movimientos del producto con características en pedidos</returns>
        public static decimal ObtenerCantidadBaseEnPedidosPorProductoCaracteristica(int idLicencia, int idUsuario, int idAlmacen, int idProductoCaracteristica)
        {
            decimal CantidadBase= 0;

            try
            {
                // ISNULL makes the sum 0 instead of NULL when nothing matches, so
                // Convert.ToDecimal never receives DBNull.
                CantidadBase = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, @"SELECT ISNULL(SUM(Cantidad), 0) FROM MovtosProductosCaracteristicas
                                                                                     WHERE IdAlmacen = @IdAlmacen and IdProductoCaracteristica = @IdProductoCaracteristica
			                                                                         AND IdTipoDocumento = 1
                                                                                     AND IdReferenciaDocumento IN (
                                                                                      SELECT IdPedido FROM Pedidos 
                                                                                      WHERE IdEstatusPedido IN 
                                                                                           (SELECT IdEstatusPedido FROM EstatusPedidos WHERE EstatusPedido IN ('ABIERTO', 'PAGADO'))
                                                                                       AND IdDocumentoCONTPAQ = 0 AND EsPedido = 0)",
                     CommandType.Text, 
                     new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                     new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, idProductoCaracteristica))
                    );
            }
            catch (Exception ex)
            {
                // On error the total stays 0, so a failed query reads as "nothing committed in
                // orders".
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            }

            return CantidadBase;
        } // public static decimal ObtenerCantidadBaseEnPedidosPorProductoCaracteristica(int idLicencia, int idUsuario, int idAlmacen, int idProductoCaracteristica)

        #endregion

    } // public static class MovtosProductosCaracteristicas
} // namespace IxdeRex

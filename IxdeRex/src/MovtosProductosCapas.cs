/*
 * Adds, deletes and reads MovtosProductosCapas rows. Each row links a ProductosCapas row to a
 * warehouse, a Cantidad and a source document identified by IdTipoDocumento, IdReferenciaDocumento
 * and IdReferenciaDetalleDocumento. Writes go through stored procedures or a parameterised DELETE,
 * and reads are parameterised queries; two of them sum Cantidad per capa into an Existencia
 * column. Every method catches its own exceptions, logs them with Sql.RegistrarError and returns
 * an empty DataTable, false or 0, so a failure looks the same as finding nothing. The methods
 * share no state, and the licence id is passed to every Sql call.
 */
using System;
using System.Data;

namespace IxdeRex;

public static class MovtosProductosCapas
{
    /// <summary>
    /// Passes every argument, including the user, to the AgregarMovtoProductoCapa procedure. The
    /// returned table holds whatever that procedure selects, and it is empty if the call throws.
    /// </summary>
    public static DataTable AgregarMovtoProductoCapa(int IdLicencia, int IdUsuario, int IdProductoCapa, int IdAlmacen, char TipoMovto, decimal Cantidad, int IdTipoDocumento, int IdReferenciaDocumento, int IdReferenciaDetalleDocumento)
    {
        var dt = new DataTable();
        try
        {
            dt = Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarMovtoProductoCapa",
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa),
                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                new Sql.Parametro("@TipoMovto", SqlDbType.Char, TipoMovto),
                new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                new Sql.Parametro("@IdReferenciaDetalleDocumento", SqlDbType.Int, IdReferenciaDetalleDocumento));
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
        }

        return dt;
    }

    /// <summary>
    /// Deletes one movement by its id through a procedure; the user id is used only for error
    /// logging.
    /// </summary>
    public static bool EliminarMovtoProductoCapa(int IdLicencia, int IdUsuario, int IdMovtoProductoCapa)
    {
        try
        {
            Sql.EjecutarSP(IdLicencia, "EliminarMovtoProductoCapa",
                new Sql.Parametro("@IdMovtoProductoCapa", SqlDbType.Int, IdMovtoProductoCapa)
            );
            return true;
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
            return false;
        }
    }

    public static bool EliminarMovtoProductoCapaPorIdReferenciaDetalle(int IdLicencia, int IdUsuario, int IdReferenciaDetalleDocumento, int IdTipoDocumento)
    {
        // Removes every movement for one detail line of one document type. IdReferenciaDocumento
        // is not part of the filter, so the detail id and the type alone choose the rows.
        var query = "DELETE FROM MovtosProductosCapas WHERE IdReferenciaDetalleDocumento = @IdReferenciaDetalleDocumento AND IdTipoDocumento = @IdTipoDocumento";

        try
        {
            // The result of EjecutarQuery is not inspected, so a delete that matches zero rows
            // still returns true.
            Sql.EjecutarQuery(IdLicencia, query,
                new Sql.Parametro("@IdReferenciaDetalleDocumento", SqlDbType.Int, IdReferenciaDetalleDocumento),
                new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento)
            );
            return true;
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCaracteristicas.cs");
            return false;
        }
    }


    /// <summary>
    /// Stores IdMovtoProductoCapaCONTPAQ and the EnviadoACONTPAQ bit for one movement, and passes
    /// the user who made the change.
    /// </summary>
    public static bool MarcarMovtoProductoCapaEnviadoACONTPAQ(int IdLicencia, int IdUsuario, int IdMovtoProductoCapa, int IdMovtoProductoCapaCONTPAQ, bool EnviadoACONTPAQ)
    {
        try
        {
            Sql.EjecutarSP(IdLicencia, "MarcarMovtoProductoCapaEnviadoACONTPAQ",
                new Sql.Parametro("@IdMovtoProductoCapa", SqlDbType.Int, IdMovtoProductoCapa),
                new Sql.Parametro("@IdMovtoProductoCapaCONTPAQ", SqlDbType.Int, IdMovtoProductoCapaCONTPAQ),
                new Sql.Parametro("@EnviadoACONTPAQ", SqlDbType.Bit, EnviadoACONTPAQ),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)
            );
            return true;
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
            return false;
        }
    }

    /// <summary>
    /// Returns every movement of one capa, across all warehouses and document types, in no
    /// guaranteed order.
    /// </summary>
    public static DataTable ObtenerMovtosProductosCapasPorIdProductoCapa(int IdLicencia, int IdUsuario, int IdProductoCapa)
    {
        var dt = new DataTable();
        try
        {
            dt = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM MovtosProductosCapas WHERE IdProductoCapa = @IdProductoCapa",
                new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa));
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
        }

        return dt;
    }

    /// <summary>
    /// Joins each movement to its ProductosCapas row, so one result carries both quantities and
    /// capa columns, sorted by IdMovtoProductoCapa.
    /// </summary>
    public static DataTable ObtenerMovtosProductosCapasPorIdReferenciaDocumento(int IdLicencia, int IdUsuario, int IdTipoDocumento, int IdReferenciaDocumento)
    {
        var dt = new DataTable();
        try
        {
            dt = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM MovtosProductosCapas M INNER JOIN ProductosCapas PC ON PC.IdProductoCapa = M.IdProductoCapa WHERE M.IdTipoDocumento = @IdTipoDocumento AND IdReferenciaDocumento = @IdReferenciaDocumento ORDER BY M.IdMovtoProductoCapa",
                new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento));
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
        }

        return dt;
    }

    /// <summary>
    /// Fetches a movement by IdMovtoProductoCapa; an empty table means either no match or a failed
    /// query.
    /// </summary>
    public static DataTable ObtenerMovtoProductoCapa(int IdLicencia, int IdUsuario, int IdMovtoProductoCapa)
    {
        var dt = new DataTable();
        try
        {
            dt = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM MovtosProductosCapas WHERE IdMovtoProductoCapa = @IdMovtoProductoCapa",
                new Sql.Parametro("@IdMovtoProductoCapa", SqlDbType.Int, IdMovtoProductoCapa));
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
        }

        return dt;
    }

    /// <summary>
    /// Computes the Existencia of each active capa of one product in one warehouse by summing
    /// Cantidad over its movements. Example: Cantidad values 10 and -3 in warehouse 2, plus 5 with
    /// IdTipoDocumento 9, give an Existencia of 7 when idAlmacen is 2.
    /// </summary>
    public static DataTable ObtenerMovtosProductoCapaExistenciaPorIdProducto(int IdLicencia, int IdUsuario, int idProducto, int idAlmacen)
    {
        var dt = new DataTable();

        try
        {
            // Capas whose Baja is not 0 are skipped, and movements with IdTipoDocumento 9 or 12 do
            // not count. The warehouse filter and the grouping both use ISNULL(MPC.IdAlmacen,
            // @IdAlmacen), so every row reports the requested warehouse. There is no HAVING
            // clause, so unlike the next method this one also returns capas whose sum is zero or
            // negative.
            dt = Sql.ObtenerDTDesdeQuery(IdLicencia, @"
                        SELECT 
							PC.IdProductoCapa, 
							ISNULL(MPC.IdAlmacen, @IdAlmacen) AS IdAlmacen, 
							ISNULL(SUM(Cantidad), 0) AS Existencia,
							NumeroSerie, NumeroLote, NumeroPedimento, FechaHoraPedimento, 
							FechaHoraFabricacion, FechaHoraCaducidad, NumeroAduana, Aduana, ClaveSAT,
							PC.IdCapaCONTPAQ, P.IdProductoCONTPAQi
                        FROM ProductosCapas PC
                            LEFT JOIN MovtosProductosCapas MPC ON PC.IdProductoCapa = MPC.IdProductoCapa
							INNER JOIN Productos P ON P.IdProducto = PC.IdProducto
                        WHERE PC.IdProducto = @IdProducto
                            AND PC.Baja = 0
							AND ISNULL(MPC.IdAlmacen, @IdAlmacen) = @IdAlmacen
                            AND MPC.IdTipoDocumento NOT IN (9, 12)
						GROUP BY PC.IdProductoCapa, ISNULL(MPC.IdAlmacen, @IdAlmacen), 
							NumeroSerie, NumeroLote, NumeroPedimento, FechaHoraPedimento, 
							FechaHoraFabricacion, FechaHoraCaducidad, NumeroAduana, Aduana, ClaveSAT,
							PC.IdCapaCONTPAQ, P.IdProductoCONTPAQi
                    ", new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
            new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
        }

        return dt;
    }

    /// <summary>
    /// Works like the previous method but across warehouses. Each row is one capa in one warehouse,
    /// with the warehouse name, and HAVING SUM(Cantidad) &gt; 0 keeps only positive existences.
    /// </summary>
    public static DataTable ObtenerMovtosProductoCapaExistenciaPorIdProductoIdAlmacenOpcional(int IdLicencia, int IdUsuario, 
        int idProducto, int? idAlmacen)
    {
        var dt = new DataTable();

        try
        {
            // The CASE lets a NULL @IdAlmacen match any warehouse and a value match only that
            // warehouse. Because A.IdAlmacen must equal something, movements that have no matching
            // Almacenes row drop out.
            dt = Sql.ObtenerDTDesdeQuery(IdLicencia, @"
                        SELECT 
							PC.IdProductoCapa, 
							A.IdAlmacen, 
							A.Almacen,
							ISNULL(SUM(Cantidad), 0) AS Existencia,
							NumeroSerie, NumeroLote, NumeroPedimento, FechaHoraPedimento, 
							FechaHoraFabricacion, FechaHoraCaducidad, NumeroAduana, Aduana, ClaveSAT,
							PC.IdCapaCONTPAQ, P.IdProductoCONTPAQi
						FROM ProductosCapas PC
							LEFT JOIN MovtosProductosCapas MPC ON PC.IdProductoCapa = MPC.IdProductoCapa
							INNER JOIN Productos P ON P.IdProducto = PC.IdProducto
							LEFT JOIN Almacenes A ON A.IdAlmacen = MPC.IdAlmacen
						WHERE PC.IdProducto = @IdProducto
							AND PC.Baja = 0
							AND A.IdAlmacen = CASE WHEN @IdAlmacen IS NULL THEN A.IdAlmacen ELSE @IdAlmacen END
							AND MPC.IdTipoDocumento NOT IN (9, 12)
						GROUP BY PC.IdProductoCapa, A.IdAlmacen, 
							NumeroSerie, NumeroLote, NumeroPedimento, FechaHoraPedimento, 
							FechaHoraFabricacion, FechaHoraCaducidad, NumeroAduana, Aduana, ClaveSAT,
							PC.IdCapaCONTPAQ, P.IdProductoCONTPAQi,
							A.Almacen
                        HAVING SUM(Cantidad) > 0
							
                    ", new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
            new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
        }

        return dt;
    }


    /// <summary>
    /// Narrows movements to one detail line of one document by using the document id, detail id and
    /// type together.
    /// </summary>
    public static DataTable ObtenerMovtoProductoCapasPorIdReferenciaDetalleDocumento(int IdLicencia, int IdUsuario, int IdReferenciaDocumento, int IdReferenciaDetalleDocumento, int IdTipoDocumento)
    {
        DataTable dt = new DataTable();

        try
        {
            dt = Sql.ObtenerDTDesdeQuery(IdLicencia, @"  SELECT * 
                        FROM MovtosProductosCapas
                        WHERE IdReferenciaDocumento = @IdReferenciaDocumento 
	                        AND IdReferenciaDetalleDocumento = @IdReferenciaDetalleDocumento
	                        AND IdTipoDocumento = @IdTipoDocumento",
                    new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                    new Sql.Parametro("@IdReferenciaDetalleDocumento", SqlDbType.Int, IdReferenciaDetalleDocumento),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento));
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
        }

        return dt;
    }

    /// <summary>
    /// Counts the movements recorded against one document of a given type; it returns 0 both when
    /// there are none and when the query fails.
    /// </summary>
    public static int ObtenerCountMovimientosConCapas(int IdLicencia, int IdUsuario, int IdReferenciaDocumento, int IdTipoDocumento)
    {
        int totalMovimientos = 0;

        try
        {
            totalMovimientos = Convert.ToInt32(Sql.ObtenerEscalar(IdLicencia, @"  SELECT COUNT(IdMovtoProductoCapa) AS TotalMovimientos
                            FROM MovtosProductosCapas 
                            WHERE IdReferenciaDocumento = @IdReferenciaDocumento
	                            AND IdTipoDocumento = @IdTipoDocumento",
                CommandType.Text,
                new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento)));
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
        }

        return totalMovimientos;
    }

    /// <summary>
    /// Adds up Cantidad for movements of one capa in one warehouse that have IdTipoDocumento 1 and
    /// reference a Pedidos row whose status is ABIERTO or PAGADO, with IdDocumentoCONTPAQ = 0 and
    /// EsPedido = 0.
    /// </summary>
    public static decimal ObtenerCantidadBaseEnPedidosPorProductoCapa(int idLicencia, int idUsuario, int idAlmacen, int idProductoCapa)
    {
        decimal existencias = 0;

        try
        {
            // Example: matching movements of 4 and 6 give 10. With no matches, ISNULL makes the
            // sum 0, so Convert.ToDecimal receives a number and not DBNull.
            existencias = Convert.ToDecimal(
                Sql.ObtenerEscalar(idLicencia, @"SELECT ISNULL(SUM(Cantidad), 0) FROM MovtosProductosCapas
                                                                                     WHERE IdAlmacen = @IdAlmacen and IdProductoCapa = @IdProductoCapa
													                                                                 AND IdTipoDocumento = 1
                                                                                     AND IdReferenciaDocumento IN (
                                                                                      SELECT IdPedido FROM Pedidos 
                                                                                      WHERE IdEstatusPedido IN 
                                                                                           (SELECT IdEstatusPedido FROM EstatusPedidos WHERE EstatusPedido IN ('ABIERTO', 'PAGADO'))
                                                                                       AND IdDocumentoCONTPAQ = 0 AND EsPedido = 0)",
                    CommandType.Text,
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, idProductoCapa)));
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "MovtosProductosCapas.cs");
        }

        // Stays 0 when the query throws, which is the same value as having no matching movements.
        return existencias;
    }
}

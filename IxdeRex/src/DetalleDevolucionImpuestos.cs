/*
 * Reads and writes the tax rows attached to the lines of a return, each method handing fixed SQL
 * text or a stored-procedure name to the shared Sql helper along with the licence id that selects
 * the database. The two write methods report success as a bool, while the read methods return a
 * DataTable. Every method catches any exception, logs it through Sql.RegistrarError with the
 * licence and user ids, and does not rethrow. As a result, a failed write returns false and a
 * failed read returns an empty DataTable. The three aggregate queries group the tax rows of a
 * whole return so they can be broken down or exported.
 */
using System.Data;

namespace IxdeRex
{
    public static class DetalleDevolucionImpuestos
    {

        /// <summary>
        /// Inserts one tax row for a return line through the stored procedure. True only means the
        /// call raised no exception; any exception is logged and turned into false, so callers must
        /// check the result.
        /// </summary>
        public static bool AgregarDetalleDevolucionImpuesto(int idLicencia, int idUsuario, int idDetalleDevolucion,
            string tipo, decimal baseImpuesto, string impuesto, string tipoFactor, decimal tasaOCuota, decimal importe, int idDevolucion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarDetalleDevolucionImpuesto",
                    new Sql.Parametro("@IdDetalleDevolucion", SqlDbType.Int, idDetalleDevolucion),
                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, tipo),
                    new Sql.Parametro("@Base", SqlDbType.Decimal, baseImpuesto),
                    new Sql.Parametro("@Impuesto", SqlDbType.NVarChar, impuesto),
                    new Sql.Parametro("@TipoFactor", SqlDbType.NVarChar, tipoFactor),
                    new Sql.Parametro("@TasaOCuota", SqlDbType.Decimal, tasaOCuota),
                    new Sql.Parametro("@Importe", SqlDbType.Decimal, importe),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
                }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleDevolucionImpuestos.cs");
                return false;
            }
        }

        /// <summary>
        /// Deletes one tax row, passing both the tax row id and its line id to the procedure. It
        /// follows the same contract as the insert: true when no exception, false after logging
        /// one.
        /// </summary>
        public static bool EliminarDetalleDevolucionImpuesto(int idLicencia, int idUsuario, int idDetalleDevolucionImpuesto, int idDetalleDevolucion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "EliminarDetalleDevolucionImpuesto",
                    new Sql.Parametro("@IdDetalleDevolucionImpuesto", SqlDbType.Int, idDetalleDevolucionImpuesto),
                    new Sql.Parametro("@IdDetalleDevolucion", SqlDbType.Int, idDetalleDevolucion));

                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleDevolucionImpuestos.cs");
                return false;
            }
        }


        /// <summary>
        /// Fetches a single tax row by its own id from the view. On failure the new, column-less
        /// DataTable created first is returned, so an error looks the same to the caller as a
        /// lookup that matched nothing.
        /// </summary>
        public static DataTable ObtenerDetalleDevolucionImpuesto(int idLicencia, int idUsuario, int idDetalleDevolucionImpuesto)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwDetalleDevolucionImpuestos WHERE IdDetalleDevolucionImpuesto = @IdDetalleDevolucionImpuesto",
                    new Sql.Parametro("@IdDetalleDevolucionImpuesto", SqlDbType.Int, idDetalleDevolucionImpuesto));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleDevolucionImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same lookup keyed by the line id, so it yields every tax row belonging to that return
        /// line.
        /// </summary>
        public static DataTable ObtenerDetalleDevolucionImpuestos(int idLicencia, int idUsuario, int idDetalleDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwDetalleDevolucionImpuestos WHERE IdDetalleDevolucion = @IdDetalleDevolucion",
                    new Sql.Parametro("@IdDetalleDevolucion", SqlDbType.Int, idDetalleDevolucion));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleDevolucionImpuestos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerDetalleDevolucionImpuestosPorIdDevolucion(int idLicencia, int idUsuario, int IdDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Tax rows for a whole return come from a stored procedure keyed by IdDevolucion
                // rather than from an inline query.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerDetalleDevolucionImpuestosPorIdDevolucion"
                    , new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion)
                    );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleDevolucionImpuestos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerDetalleDevolucionImpuestosPorIdDevolucionADesglosar(int idLicencia, int idUsuario, int IdDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Only rows marked 'Desglosar' on lines of this return are summed, grouped by
                // Tipo, Impuesto and TipoFactor. Cuota rows have their rate replaced by '1', so
                // cuota rows with different amounts merge into one group, while Tasa rows stay
                // split by rate. Example: two lines each carrying a Trasladado IVA Tasa 0.16 row
                // with Importe 16 and 32 give one row with Importe 48.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT Tipo,Impuesto,TipoFactor, CASE TipoFactor WHEN 'Cuota' THEN '1' ELSE TasaOCuota END TasaOCuota,Sum(Importe) Importe
                        FROM DetalleDevolucionImpuestos
                        WHERE IdDetalleDevolucion in (select IdDetalleDevolucion from DetalleDevolucion where IdDevolucion = @IdDevolucion) AND Desglosar = 'Desglosar'
                        GROUP BY Tipo,Impuesto,TipoFactor,CASE TipoFactor WHEN 'Cuota' THEN '1' ELSE TasaOCuota END",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion));
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }


        public static DataTable ObtenerTotalesParaExportar(int idLicencia, int idUsuario, int idDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Sums Importe per return across all its lines, grouped by every descriptive
                // column including Desglosar, AplicarEn, Orden and Identificador, so rows
                // differing in any of these stay separate. ISNULL turns a group whose importes are
                // all NULL into 0.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                        @"SELECT     
	                                                        dp.IdDevolucion, dpi.Impuesto, dpi.Tipo, dpi.TipoFactor, dpi.TasaOCuota, 
	                                                        ISNULL(SUM(dpi.Importe), 0) AS Importe, dpi.Desglosar, dpi.AplicarEn, dpi.Orden, dpi.Identificador
                                                        FROM dbo.DetalleDevolucionImpuestos AS dpi 
                                                        INNER JOIN dbo.DetalleDevolucion AS dp ON dpi.IdDetalleDevolucion = dp.IdDetalleDevolucion
                                                        WHERE dp.IdDevolucion = @IdDevolucion
                                                        GROUP BY dp.IdDevolucion, dpi.Impuesto, dpi.Tipo, dpi.TipoFactor, dpi.TasaOCuota, dpi.Desglosar, dpi.AplicarEn, dpi.Orden, dpi.Identificador",
                                         new Sql.Parametro("@IdDevolucion", SqlDbType.Int, idDevolucion)
                );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerDetalleDevolucionImpuestosExportar(int idLicencia, int idUsuario, int idDetalleDevolucion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Per-line export rows. ClaveImpuesto maps 'ISR' and 'ISR RPT' to '001', 'IVA' to
                // '002' and any other name to '003'. CantidadFiscal is the product's fiscal
                // quantity times the line quantity, for example 0.5 × 4 = 2. The inner join to
                // Productos drops tax rows whose line has no matching product.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @"SELECT     
	                                                            dpi.IdDetalleDevolucionImpuesto, dpi.IdDetalleDevolucion, dpi.Tipo, dpi.Base, dpi.Impuesto, dpi.TipoFactor, dpi.TasaOCuota, dpi.Importe, 
	                                                            dpi.IdUsuarioAlta, dpi.FechaHoraAlta, dpi.IdUsuarioCambio, 
	                                                            dpi.FechaHoraCambio, CASE dpi.Impuesto WHEN 'ISR' THEN '001' WHEN 'IVA' THEN '002' WHEN 'ISR RPT' THEN '001' ELSE '003' END AS ClaveImpuesto, dpi.Identificador, 
	                                                            dpi.Desglosar, dpi.AplicarEn, dpi.Orden, P.CantidadFiscal * dp.Cantidad CantidadFiscal
	                                                        FROM dbo.DetalleDevolucionImpuestos AS dpi
	                                                        INNER JOIN dbo.DetalleDevolucion AS dp ON dpi.IdDetalleDevolucion = dp.IdDetalleDevolucion
	                                                        INNER JOIN Productos P ON P.IdProducto = dp.IdProducto
	                                                        WHERE dpi.IdDetalleDevolucion = @IdDetalleDevolucion",
                                                             new Sql.Parametro("@IdDetalleDevolucion", System.Data.SqlDbType.Int, idDetalleDevolucion)
                );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            return dt;
        }
    }
}

/*
 * Reads and writes sale and order lines through stored procedures, and can keep the line, its tax
 * rows and the order recalculation inside one Sql.Transaccion. AgregarDetallePedidoRetId and
 * AgregarDetallePedidoAgil share AgregarDetallePedido; they differ in procedure name and in
 * whether the order is read back. ActualizarDetallePedido and ModificarDetallePedidoPromocion
 * share ReconstruirImpuestos. The methods that return the order end with LeerPedido, which reads
 * on the transaction's command before commit through the internal SqlCommand readers. Counts and
 * ids come through ObtenerEntero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// Lines of sales and orders (DetallePedido). Each method runs the stored procedure of its own
    /// name; a failure is logged and gives an empty table, false or 0. Taxes of a line are built by
    /// DetallePedidoImpuestos in the same transaction when the caller asks for them.
    /// </summary>
    public static class DetallePedido
    {
        public static DataTable ObtenerDetallePedido(int idLicencia, int idUsuario, int idPedido)
        {
            return Sql.ObtenerPorId("DetallePedido.cs", idLicencia, idUsuario, "ObtenerDetallePedido", "@IdPedido", idPedido);
        }

        /// <summary>
        /// Reads the lines on the caller's command, so they reflect the caller's open transaction.
        /// </summary>
        internal static DataTable ObtenerDetallePedido(SqlCommand cmd, int idLicencia, int idUsuario, int idPedido)
        {
            // Errors are caught here rather than thrown, so a failed read inside a transaction
            // returns an empty table, and this method does not cancel the caller's transaction.
            try
            {
                return Sql.ObtenerDTDesdeSP(cmd, "ObtenerDetallePedido", new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Public reader for ObtenerDetallePedidoAgil, the same procedure LeerPedido uses, so its
        /// rows match those handed back by the write methods that read the order back.
        /// </summary>
        public static DataTable ObtenerDetallePedidoAgil(int idLicencia, int idUsuario, int idPedido)
        {
            return Sql.ObtenerPorId("DetallePedido.cs", idLicencia, idUsuario, "ObtenerDetallePedidoAgil", "@IdPedido", idPedido);
        }

        /// <summary>
        /// Command-bound twin of the reader above, used by LeerPedido. A read error here gives an
        /// empty line table while the surrounding change can still commit.
        /// </summary>
        internal static DataTable ObtenerDetallePedidoAgil(SqlCommand cmd, int idLicencia, int idUsuario, int idPedido)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(cmd, "ObtenerDetallePedidoAgil", new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Sends only the order id, to ObtenerDetallePedidoParaEnvioComercial.
        /// </summary>
        public static DataTable ObtenerDetallePedidoParaEnvioComercial(int idLicencia, int idUsuario, int idPedido)
        {
            return Sql.ObtenerPorId("DetallePedido.cs", idLicencia, idUsuario, "ObtenerDetallePedidoParaEnvioComercial", "@IdPedido", idPedido);
        }

        /// <summary>
        /// Keyed by one line's IdDetallePedido instead of the order id.
        /// </summary>
        public static DataTable ObtenerDetallePedidoPorIdDetalle(int idLicencia, int idUsuario, int idDetallePedido)
        {
            return Sql.ObtenerPorId("DetallePedido.cs", idLicencia, idUsuario, "ObtenerDetallePedidoPorIdDetalle", "@IdDetallePedido", idDetallePedido);
        }

        /// <summary>
        /// Sends only the order id, to ObtenerDetallePedidoParaImprimir.
        /// </summary>
        public static DataTable ObtenerDetallePedidoParaImprimir(int idLicencia, int idUsuario, int idPedido)
        {
            return Sql.ObtenerPorId("DetallePedido.cs", idLicencia, idUsuario, "ObtenerDetallePedidoParaImprimir", "@IdPedido", idPedido);
        }

        /// <summary>
        /// Sends only the order id, to ObtenerDesgloseCantidadProductos, and failures are logged
        /// under this file by the shared helper.
        /// </summary>
        public static DataTable ObtenerDesgloseCantidadProductos(int idLicencia, int idUsuario, int idPedido)
        {
            return Sql.ObtenerPorId("DetallePedido.cs", idLicencia, idUsuario, "ObtenerDesgloseCantidadProductos", "@IdPedido", idPedido);
        }

        /// <summary>
        /// idUsuario is only used when logging a failure. The procedure receives the company and
        /// the two DateTime bounds, and how the bounds are applied is left to it.
        /// </summary>
        public static DataTable ObtenerDetallePedidoRangoFechas(int idLicencia, int idUsuario, int IdEmpresa, DateTime FechaInicio, DateTime FechaFin)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerDetallePedidoRangoFechas",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@FechaInicio", SqlDbType.DateTime, FechaInicio),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Filters by IdDetallePedido, date range, EstatusPedido text, company and IncluirEnviados.
        /// As above, idUsuario only reaches the error log.
        /// </summary>
        public static DataTable ObtenerDetallePedidosNoEnviados(int idLicencia, int idUsuario, int IdDetallePedido, DateTime FechaIni, DateTime FechaFin, string EstatusPedido, int IdEmpresa, bool IncluirEnviados)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerDetallePedidosNoEnviados",
                    new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, IdDetallePedido),
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@EstatusPedido", SqlDbType.NVarChar, EstatusPedido),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IncluirEnviados", SqlDbType.Bit, IncluirEnviados));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Same filters as ObtenerDetallePedidosNoEnviados plus ConIdClienteCONTPAQiCero sent as a
        /// bit, against a separately named procedure.
        /// </summary>
        public static DataTable ObtenerDetalleVentasNoEnviados(int idLicencia, int idUsuario, int IdDetallePedido, DateTime FechaIni, DateTime FechaFin, string EstatusPedido, bool ConIdClienteCONTPAQiCero, int IdEmpresa, bool IncluirEnviados)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerDetalleVentasNoEnviados",
                    new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, IdDetallePedido),
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@EstatusPedido", SqlDbType.NVarChar, EstatusPedido),
                    new Sql.Parametro("@ConIdClienteCONTPAQiCero", SqlDbType.Bit, ConIdClienteCONTPAQiCero),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IncluirEnviados", SqlDbType.Bit, IncluirEnviados));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// A result of 0 can mean the procedure returned 0, returned nothing, or failed; see
        /// ObtenerEntero.
        /// </summary>
        public static int ObtenerIdDetalleOrigenCONTPAQ(int idLicencia, int idUsuario, int IdDetallePedido)
        {
            return ObtenerEntero(idLicencia, idUsuario, "ObtenerIdDetalleOrigenCONTPAQ", "@IdDetallePedido", IdDetallePedido);
        }

        public static int ObtenertTotalDetallesPedido(int idLicencia, int idUsuario, int idPedido)
        {
            return ObtenerEntero(idLicencia, idUsuario, "ObtenertTotalDetallesPedido", "@IdPedido", idPedido);
        }

        public static int NumeroDetallesSinEnviarComercial(int idLicencia, int idUsuario, int IdDocumento)
        {
            return ObtenerEntero(idLicencia, idUsuario, "NumeroDetallesSinEnviarComercial", "@IdDocumento", IdDocumento);
        }

        /// <summary>
        /// Adds a line and returns its IdDetallePedido, or 0 when it could not be saved. With
        /// AgregarImpuestos the line's taxes are built and the order recalculated in the same
        /// transaction.
        /// </summary>
        public static int AgregarDetallePedidoRetId(int idLicencia, int idUsuario, int IdPedido, int IdAlmacen, int IdProducto, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, decimal PorcDescuentoCliente, decimal PorcDescuentoPedido, decimal IEPS, string Observaciones,
            int IdPaquete, int IdTipoCategoriaProducto, bool EsPedido, int? IdProductoCapa, int? IdProductoCaracteristica, bool AgregarImpuestos, bool DesglosarImpuestosCliente, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal ValorTipoCambio,
            decimal CantidadBase, decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase, decimal ValorTipoCambioPrecioProducto, string RFCCliente, decimal DiferenciaPrecioNeto, string PromocionesAplicadas,
            decimal? CantidadActual, decimal? CantidadInicial, decimal? CantidadCambios, decimal CantidadProductosGratis, DataTable dtProductosPaquete, bool definirCamposExtraPaquete)
        {
            // These locals only satisfy the ref parameters. With leerPedido false they stay null
            // and are discarded.
            DataTable dtPedido = null, dtDetallePedido = null;
            return AgregarDetallePedido("AgregarDetallePedidoRetId", false, ref dtPedido, ref dtDetallePedido, idLicencia, idUsuario, IdPedido, IdAlmacen, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoCliente, PorcDescuentoPedido, IEPS, Observaciones,
                IdPaquete, IdTipoCategoriaProducto, EsPedido, IdProductoCapa, IdProductoCaracteristica, AgregarImpuestos, DesglosarImpuestosCliente, DesglosarImpuestosProducto, CantidadFiscal, ValorTipoCambio,
                CantidadBase, FactorConversion, ClaveUnidad, ClaveUnidadBase, ValorTipoCambioPrecioProducto, RFCCliente, DiferenciaPrecioNeto, PromocionesAplicadas,
                CantidadActual, CantidadInicial, CantidadCambios, CantidadProductosGratis, dtProductosPaquete, definirCamposExtraPaquete);
        }

        /// <summary>
        /// Same as AgregarDetallePedidoRetId; it also hands back the order and its lines as they
        /// stand after the change.
        /// </summary>
        public static int AgregarDetallePedidoAgil(int idLicencia, int idUsuario, int IdPedido, int IdAlmacen, int IdProducto, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, decimal PorcDescuentoCliente, decimal PorcDescuentoPedido, decimal IEPS, string Observaciones,
            int IdPaquete, int IdTipoCategoriaProducto, bool EsPedido, int? IdProductoCapa, int? IdProductoCaracteristica, bool AgregarImpuestos, bool DesglosarImpuestosCliente, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal ValorTipoCambio,
            decimal CantidadBase, decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase, decimal ValorTipoCambioPrecioProducto, ref DataTable prmDTResultado, ref DataTable prmDTResultadoDetalles, string RFCCliente, decimal DiferenciaPrecioNeto, string PromocionesAplicadas,
            decimal? CantidadActual, decimal? CantidadInicial, decimal? CantidadCambios, decimal CantidadProductosGratis, DataTable dtProductosPaquete, bool definirCamposExtraPaquete)
        {
            // Passes the caller's tables by ref, and LeerPedido overwrites them only if the run
            // gets that far. If an exception hits before that point, the caller keeps whatever
            // tables it passed in, even though the method returns 0.
            return AgregarDetallePedido("AgregarDetallePedidoAgil", true, ref prmDTResultado, ref prmDTResultadoDetalles, idLicencia, idUsuario, IdPedido, IdAlmacen, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoCliente, PorcDescuentoPedido, IEPS, Observaciones,
                IdPaquete, IdTipoCategoriaProducto, EsPedido, IdProductoCapa, IdProductoCaracteristica, AgregarImpuestos, DesglosarImpuestosCliente, DesglosarImpuestosProducto, CantidadFiscal, ValorTipoCambio,
                CantidadBase, FactorConversion, ClaveUnidad, ClaveUnidadBase, ValorTipoCambioPrecioProducto, RFCCliente, DiferenciaPrecioNeto, PromocionesAplicadas,
                CantidadActual, CantidadInicial, CantidadCambios, CantidadProductosGratis, dtProductosPaquete, definirCamposExtraPaquete);
        }

        /// <summary>
        /// Shared body of both add methods: storedProcedure picks the insert procedure, and
        /// leerPedido decides whether the order and its lines are read back before commit. The
        /// insert, tax rows, recalculation and read-back all use one Sql.Transaccion, so they
        /// commit or cancel together. Any exception is logged and gives 0.
        /// </summary>
        private static int AgregarDetallePedido(string storedProcedure, bool leerPedido, ref DataTable dtPedido, ref DataTable dtDetallePedido, int idLicencia, int idUsuario, int IdPedido, int IdAlmacen, int IdProducto, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, decimal PorcDescuentoCliente, decimal PorcDescuentoPedido, decimal IEPS, string Observaciones,
            int IdPaquete, int IdTipoCategoriaProducto, bool EsPedido, int? IdProductoCapa, int? IdProductoCaracteristica, bool AgregarImpuestos, bool DesglosarImpuestosCliente, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal ValorTipoCambio,
            decimal CantidadBase, decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase, decimal ValorTipoCambioPrecioProducto, string RFCCliente, decimal DiferenciaPrecioNeto, string PromocionesAplicadas,
            decimal? CantidadActual, decimal? CantidadInicial, decimal? CantidadCambios, decimal CantidadProductosGratis, DataTable dtProductosPaquete, bool definirCamposExtraPaquete)
        {
            // Held outside the try so the catch can cancel it. A constructor failure leaves it
            // null, and only the log entry and the 0 remain.
            Sql.Transaccion transaccion = null;
            try
            {
                transaccion = new Sql.Transaccion(idLicencia);
                // Built as a list rather than inline because @ProductosPaquete is appended only
                // when a table is supplied. IdProductoCapa, IdProductoCaracteristica and the three
                // nullable Cantidad counters go in as they are.
                var parametros = new List<Sql.Parametro>
                {
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
                    new Sql.Parametro("@PorcDescuentoCliente", SqlDbType.Decimal, PorcDescuentoCliente),
                    new Sql.Parametro("@PorcDescuentoPedido", SqlDbType.Decimal, PorcDescuentoPedido),
                    new Sql.Parametro("@IEPS", SqlDbType.Decimal, IEPS),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete),
                    new Sql.Parametro("@IdTipoCategoriaProducto", SqlDbType.Int, IdTipoCategoriaProducto),
                    new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido),
                    new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa),
                    new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica),
                    new Sql.Parametro("@DesglosarImpuestosCliente", SqlDbType.Bit, DesglosarImpuestosCliente),
                    new Sql.Parametro("@DesglosarImpuestosProducto", SqlDbType.Bit, DesglosarImpuestosProducto),
                    new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, CantidadFiscal),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio),
                    new Sql.Parametro("@CantidadBase", SqlDbType.Decimal, CantidadBase),
                    new Sql.Parametro("@FactorConversion", SqlDbType.Decimal, FactorConversion),
                    new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                    new Sql.Parametro("@ClaveUnidadBase", SqlDbType.NVarChar, ClaveUnidadBase),
                    new Sql.Parametro("@ValorTipoCambioPrecioProducto", SqlDbType.Decimal, ValorTipoCambioPrecioProducto),
                    new Sql.Parametro("@RFCCliente", SqlDbType.NVarChar, RFCCliente),
                    new Sql.Parametro("@DiferenciaPrecioNeto", SqlDbType.Decimal, DiferenciaPrecioNeto),
                    new Sql.Parametro("@PromocionesAplicadas", SqlDbType.NVarChar, PromocionesAplicadas),
                    new Sql.Parametro("@CantidadActual", SqlDbType.Decimal, CantidadActual),
                    new Sql.Parametro("@CantidadInicial", SqlDbType.Decimal, CantidadInicial),
                    new Sql.Parametro("@CantidadCambios", SqlDbType.Decimal, CantidadCambios),
                    new Sql.Parametro("@CantidadProductosGratis", SqlDbType.Decimal, CantidadProductosGratis),
                    new Sql.Parametro("@DefinirCamposExtraPaquete", SqlDbType.Bit, definirCamposExtraPaquete),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                };
                // A table-valued parameter cannot be sent as NULL; left out, it is an empty table.
                if (dtProductosPaquete != null)
                    parametros.Add(new Sql.Parametro("@ProductosPaquete", SqlDbType.Structured, dtProductosPaquete));
                // The insert runs on the transaction's command. AgregarImpuestos is never sent; it
                // only decides the C# tax step below.
                DataTable dt = Sql.ObtenerDTDesdeSP(transaccion.comando(), storedProcedure, parametros.ToArray());
                // The id is the first row's IdDetallePedido, or 0 with no rows; for instance, one
                // row holding 1042 gives 1042. A DBNull there throws and ends in the catch with 0.
                int IdDetallePedido = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["IdDetallePedido"]) : 0;

                // Taxes are added only for a line that exists. Unlike the call in
                // ReconstruirImpuestos, this tax call also passes IdPaquete and
                // definirCamposExtraPaquete, while IEPS and the unit keys are not passed.
                if (IdDetallePedido > 0 && AgregarImpuestos)
                {
                    DetallePedidoImpuestos.AgregarDetallePedidoImpuestos(transaccion.comando(), idLicencia, idUsuario, IdDetallePedido, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoCliente, PorcDescuentoPedido,
                        Observaciones, DesglosarImpuestosCliente, DesglosarImpuestosProducto, CantidadFiscal, ValorTipoCambio, CantidadBase, ValorTipoCambioPrecioProducto, RFCCliente, IdPaquete, definirCamposExtraPaquete);
                    // Placed after the tax rows on the same command, and skipped when no taxes
                    // were built.
                    RecalcularPedido(transaccion, idUsuario, IdPedido);
                }
                // Read after the insert, taxes and recalculation, so the tables are taken once all
                // three steps have run. With leerPedido false, the ref tables are left untouched.
                if (leerPedido)
                    LeerPedido(transaccion, idLicencia, idUsuario, IdPedido, out dtPedido, out dtDetallePedido);

                // If commit throws, the catch cancels and returns 0, but the ref tables may
                // already hold the read-back of a change that did not commit.
                transaccion.commit();
                return IdDetallePedido;
            }
            catch (Exception ex)
            {
                // Cancels the insert, taxes and recalculation together, then logs the message and
                // stack text under this file.
                transaccion?.cancelar();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return 0;
            }
        }

        /// <summary>
        /// Offline (desconectado) insert: stores the line as given and returns its id, or 0.
        /// </summary>
        public static int AgregarDetallePedidoRetornaIdDetallePedidoDesco(int idLicencia, int idUsuario, int IdPedido, int IdAlmacen, int IdProducto, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, decimal PorcDescuentoCliente, decimal IEPS, string Observaciones,
            decimal CantidadInicial, decimal CantidadActual, decimal CantidadCambios, int IdPaquete, decimal CantidadBase, decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase)
        {
            // No transaction and no tax step: the line is stored as given in one call. Here
            // CantidadInicial, CantidadActual and CantidadCambios are plain decimals rather than
            // nullable.
            try
            {
                DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarDetallePedidoRetornaIdDetallePedidoDesco",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
                    new Sql.Parametro("@PorcDescuentoCliente", SqlDbType.Decimal, PorcDescuentoCliente),
                    new Sql.Parametro("@IEPS", SqlDbType.Decimal, IEPS),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@CantidadInicial", SqlDbType.Decimal, CantidadInicial),
                    new Sql.Parametro("@CantidadActual", SqlDbType.Decimal, CantidadActual),
                    new Sql.Parametro("@CantidadCambios", SqlDbType.Decimal, CantidadCambios),
                    new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete),
                    new Sql.Parametro("@CantidadBase", SqlDbType.Decimal, CantidadBase),
                    new Sql.Parametro("@FactorConversion", SqlDbType.Decimal, FactorConversion),
                    new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                    new Sql.Parametro("@ClaveUnidadBase", SqlDbType.NVarChar, ClaveUnidadBase),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // The id is read as in AgregarDetallePedido: the first row's value or 0, with a
                // DBNull ending in the catch as 0.
                return dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["IdDetallePedido"]) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return 0;
            }
        }

        /// <summary>
        /// One call with no transaction. IdProductoCapa and IdProductoCaracteristica are plain ints
        /// here, unlike the nullable ones on the add path, and idDetallePedido names the target
        /// line.
        /// </summary>
        public static bool AgregarMovtosDetallesPaquetesDesconectado(int idLicencia, int idUsuario, int idPedido, int idAlmacen, int idProducto, int IdProductoCapa, int IdProductoCaracteristica, decimal CantidadBase,
            decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase, int idDetallePedido, int IdTipoCategoriaProducto)
        {
            return Sql.Ejecutar("DetallePedido.cs", idLicencia, idUsuario, "AgregarMovtosDetallesPaquetesDesconectado",
                new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa),
                new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica),
                new Sql.Parametro("@CantidadBase", SqlDbType.Decimal, CantidadBase),
                new Sql.Parametro("@FactorConversion", SqlDbType.Decimal, FactorConversion),
                new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                new Sql.Parametro("@ClaveUnidadBase", SqlDbType.NVarChar, ClaveUnidadBase),
                new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, idDetallePedido),
                new Sql.Parametro("@IdTipoCategoriaProducto", SqlDbType.Int, IdTipoCategoriaProducto),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        /// <summary>
        /// Stores the changed line, rebuilds its taxes and recalculates the order in one
        /// transaction, then hands back the order and its lines as they stand after the change.
        /// </summary>
        public static bool ActualizarDetallePedido(int idLicencia, int idUsuario, int IdDetallePedido, int IdPedido, int IdProducto, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, decimal PorcDescuentoCliente, decimal PorcDescuentoPedido, string Observaciones,
            bool DesglosarImpuestosCliente, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal ValorTipoCambio, decimal CantidadBase, decimal ValorTipoCambioPrecioProducto, string RFCCliente, ref DataTable prmDTResultado, ref DataTable prmDTResultadoDetalles)
        {
            // Declared before the try for the same cancel-in-catch reason as on the add path.
            Sql.Transaccion transaccion = null;
            try
            {
                transaccion = new Sql.Transaccion(idLicencia);
                // The line update goes to the transaction first, and the tax rebuild and read-back
                // follow it on the same command.
                transaccion.agregarSP("ActualizarDetallePedido",
                    new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, IdDetallePedido),
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
                    new Sql.Parametro("@PorcDescuentoCliente", SqlDbType.Decimal, PorcDescuentoCliente),
                    new Sql.Parametro("@PorcDescuentoPedido", SqlDbType.Decimal, PorcDescuentoPedido),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@DesglosarImpuestosCliente", SqlDbType.Bit, DesglosarImpuestosCliente),
                    new Sql.Parametro("@DesglosarImpuestosProducto", SqlDbType.Bit, DesglosarImpuestosProducto),
                    new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, CantidadFiscal),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio),
                    new Sql.Parametro("@CantidadBase", SqlDbType.Decimal, CantidadBase),
                    new Sql.Parametro("@ValorTipoCambioPrecioProducto", SqlDbType.Decimal, ValorTipoCambioPrecioProducto),
                    new Sql.Parametro("@RFCCliente", SqlDbType.NVarChar, RFCCliente),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // Unconditional here: every update removes and rebuilds the line's taxes on
                // Cantidad and CantidadBase and recalculates the order.
                ReconstruirImpuestos(transaccion, idLicencia, idUsuario, IdDetallePedido, IdPedido, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoCliente, PorcDescuentoPedido, Observaciones,
                    DesglosarImpuestosCliente, DesglosarImpuestosProducto, CantidadFiscal, ValorTipoCambio, CantidadBase, ValorTipoCambioPrecioProducto, RFCCliente);
                // The read-back comes after the recalculation, so the tables are taken once the
                // change and its taxes are in the transaction. A read error gives empty tables but
                // does not stop the commit.
                LeerPedido(transaccion, idLicencia, idUsuario, IdPedido, out prmDTResultado, out prmDTResultadoDetalles);

                transaccion.commit();
                // Reached only after commit. Any earlier exception goes to the catch, which
                // cancels, logs and returns false, and the ref tables may already hold the
                // read-back at that point.
                return true;
            }
            catch (Exception ex)
            {
                transaccion?.cancelar();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return false;
            }
        }

        /// <summary>
        /// Stores the line as a promotion left it. With RecalcularImpuestos its taxes are rebuilt
        /// on CantidadAplicaImpuestos and CantidadBaseAplicaImpuestos and the order recalculated,
        /// in the same transaction.
        /// </summary>
        public static bool ModificarDetallePedidoPromocion(int idLicencia, int idUsuario, int idDetallePedido, int idPedido, decimal cantidad, decimal precioUnitario, decimal porcDescuento, decimal porcDescuentoCliente, string Observaciones, decimal porcDescuentoPedido,
            bool ClienteAplicaIEPS, bool ProductoAplicaIEPS, decimal cantidadFiscal, decimal ValorTipoCambioPedido, decimal ValorTipoCambioPrecioPrecioProducto, int IdProducto, string RFCCliente, string PromocionesAplicadas, bool RecalcularImpuestos,
            decimal CantidadAplicaImpuestos, decimal CantidadBaseAplicaImpuestos)
        {
            Sql.Transaccion transaccion = null;
            try
            {
                transaccion = new Sql.Transaccion(idLicencia);
                // CantidadAplicaImpuestos and CantidadBaseAplicaImpuestos are sent alongside
                // cantidad, so the stored line and its tax base can differ.
                transaccion.agregarSP("ModificarDetallePedidoPromocion",
                    new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, idDetallePedido),
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, cantidad),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, precioUnitario),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, porcDescuento),
                    new Sql.Parametro("@PorcDescuentoCliente", SqlDbType.Decimal, porcDescuentoCliente),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@PorcDescuentoPedido", SqlDbType.Decimal, porcDescuentoPedido),
                    new Sql.Parametro("@ClienteAplicaIEPS", SqlDbType.Bit, ClienteAplicaIEPS),
                    new Sql.Parametro("@ProductoAplicaIEPS", SqlDbType.Bit, ProductoAplicaIEPS),
                    new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, cantidadFiscal),
                    new Sql.Parametro("@ValorTipoCambioPedido", SqlDbType.Decimal, ValorTipoCambioPedido),
                    new Sql.Parametro("@ValorTipoCambioPrecioProducto", SqlDbType.Decimal, ValorTipoCambioPrecioPrecioProducto),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@RFCCliente", SqlDbType.NVarChar, RFCCliente),
                    new Sql.Parametro("@PromocionesAplicadas", SqlDbType.NVarChar, PromocionesAplicadas),
                    new Sql.Parametro("@CantidadAplicaImpuestos", SqlDbType.Decimal, CantidadAplicaImpuestos),
                    new Sql.Parametro("@CantidadBaseAplicaImpuestos", SqlDbType.Decimal, CantidadBaseAplicaImpuestos),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // Only with RecalcularImpuestos are the taxes rebuilt and the order recalculated.
                // CantidadAplicaImpuestos is the tax quantity and CantidadBaseAplicaImpuestos
                // takes the CantidadBase position; for example, cantidad 12 with
                // CantidadAplicaImpuestos 10 stores 12 but builds taxes on 10. ClienteAplicaIEPS
                // and ProductoAplicaIEPS fill the DesglosarImpuestosCliente and
                // DesglosarImpuestosProducto positions. No read-back follows.
                if (RecalcularImpuestos)
                    ReconstruirImpuestos(transaccion, idLicencia, idUsuario, idDetallePedido, idPedido, IdProducto, CantidadAplicaImpuestos, precioUnitario, porcDescuento, porcDescuentoCliente, porcDescuentoPedido, Observaciones,
                        ClienteAplicaIEPS, ProductoAplicaIEPS, cantidadFiscal, ValorTipoCambioPedido, CantidadBaseAplicaImpuestos, ValorTipoCambioPrecioPrecioProducto, RFCCliente);

                transaccion.commit();
                // true means the transaction committed; it does not report whether the tax removal
                // inside ReconstruirImpuestos returned true.
                return true;
            }
            catch (Exception ex)
            {
                transaccion?.cancelar();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return false;
            }
        }

        /// <summary>
        /// Removes a line. With EliminarImpuestos its taxes are removed first, in the same
        /// transaction.
        /// </summary>
        public static bool EliminarDetallePedido(int idLicencia, int idUsuario, int IdAlmacen, int IdPedido, int IdDetallePedido, int IdProducto, int IdTipoCategoriaProducto, decimal Cantidad, decimal FactorConversion,
            string ClaveUnidad, string ClaveUnidadBase, bool EsPedido, bool EliminarImpuestos)
        {
            Sql.Transaccion transaccion = null;
            try
            {
                transaccion = new Sql.Transaccion(idLicencia);
                // Taxes are removed before the line, both inside this transaction. The removal's
                // bool is ignored, so the line is deleted even when it returns false, and only an
                // exception stops the method.
                if (EliminarImpuestos)
                    DetallePedidoImpuestos.EliminarDetallePedidoImpuestos(transaccion.comando(), idLicencia, idUsuario, IdDetallePedido);
                // Along with the ids, the delete is sent warehouse, product, category, quantity,
                // conversion factor, unit keys and EsPedido. No order recalculation is run
                // afterwards.
                transaccion.agregarSP("EliminarDetallePedido",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, IdDetallePedido),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@IdTipoCategoriaProducto", SqlDbType.Int, IdTipoCategoriaProducto),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                    new Sql.Parametro("@FactorConversion", SqlDbType.Decimal, FactorConversion),
                    new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                    new Sql.Parametro("@ClaveUnidadBase", SqlDbType.NVarChar, ClaveUnidadBase),
                    new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // Commit makes both steps permanent, and a failure here lands in the catch and
                // returns false.
                transaccion.commit();
                return true;
            }
            catch (Exception ex)
            {
                transaccion?.cancelar();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return false;
            }
        }

        /// <summary>
        /// Removes a line and hands back the order and its lines as they stand after the change.
        /// </summary>
        public static bool EliminarDetallePedidoAgil(int idLicencia, int idUsuario, int IdAlmacen, int IdPedido, int IdDetallePedido, int IdProducto, decimal Cantidad, ref DataTable prmDTResultado, ref DataTable prmDTResultadoDetalles,
            bool EsPedido, int? IdProductoCapa, int? IdProductoCaracteristica, bool defineCamposExtra, DataTable dtDetallePaquete)
        {
            // Declared before the try for the cancel-in-catch pattern. This method does not touch
            // the line's tax rows in C#.
            Sql.Transaccion transaccion = null;
            try
            {
                transaccion = new Sql.Transaccion(idLicencia);
                // List form so the package table can be appended only when present, as in
                // AgregarDetallePedido.
                var parametros = new List<Sql.Parametro>
                {
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, IdDetallePedido),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                    new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido),
                    new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa),
                    new Sql.Parametro("@IdProductoCaracteristica", SqlDbType.Int, IdProductoCaracteristica),
                    new Sql.Parametro("@DefineCamposExtra", SqlDbType.Bit, defineCamposExtra),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                };
                // A null dtDetallePaquete leaves @DetallePaquete out of the call entirely.
                if (dtDetallePaquete != null)
                    parametros.Add(new Sql.Parametro("@DetallePaquete", SqlDbType.Structured, dtDetallePaquete));
                // The delete runs on the transaction, then the read-back uses the same
                // transaction, so the returned tables are taken after the delete.
                transaccion.agregarSP("EliminarDetallePedidoAgil", parametros.ToArray());
                LeerPedido(transaccion, idLicencia, idUsuario, IdPedido, out prmDTResultado, out prmDTResultadoDetalles);

                // As with the other read-back methods, a commit failure returns false after the
                // ref tables may already have been set.
                transaccion.commit();
                return true;
            }
            catch (Exception ex)
            {
                transaccion?.cancelar();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return false;
            }
        }

        /// <summary>
        /// Links a line to IdDetallePedidoOrigen in a single call, outside any transaction of this
        /// class.
        /// </summary>
        public static bool ActualizarDetallePedidoOrigen(int idLicencia, int idUsuario, int IdDetallePedido, int IdDetallePedidoOrigen)
        {
            return Sql.Ejecutar("DetallePedido.cs", idLicencia, idUsuario, "ActualizarDetallePedidoOrigen",
                new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, IdDetallePedido),
                new Sql.Parametro("@IdDetallePedidoOrigen", SqlDbType.Int, IdDetallePedidoOrigen),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        /// <summary>
        /// Runs the unsuffixed ActualizarIdDetalleDocumentoCONTPAQ. The quotation class's method of
        /// the same name calls a procedure with a Cotizacion suffix.
        /// </summary>
        public static bool ActualizarIdDetalleDocumentoCONTPAQ(int idLicencia, int idUsuario, int IdDetallePedido, int IdDetalleDocumentoCONTPAQ)
        {
            return Sql.Ejecutar("DetallePedido.cs", idLicencia, idUsuario, "ActualizarIdDetalleDocumentoCONTPAQ",
                new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, IdDetallePedido),
                new Sql.Parametro("@IdDetalleDocumentoCONTPAQ", SqlDbType.Int, IdDetalleDocumentoCONTPAQ),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        public static bool ActualizarTipoCambioPrecio(int idLicencia, int idUsuario, int idDetallePedido, decimal ValorTipoCambioPrecioPrecioProducto)
        {
            return Sql.Ejecutar("DetallePedido.cs", idLicencia, idUsuario, "ActualizarTipoCambioPrecioDetallePedido",
                new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, idDetallePedido),
                new Sql.Parametro("@ValorTipoCambioPrecio", SqlDbType.Decimal, ValorTipoCambioPrecioPrecioProducto),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        /// <summary>
        /// Unlike the other single-call updates, this sends no line id. The procedure gets the
        /// order, product, warehouse and category together with the base quantity, unit keys and
        /// conversion factor.
        /// </summary>
        public static bool ActualizarDetallePedidoPVContpaq(int idLicencia, int idUsuario, int IdTipoCategoriaProducto, int IdProducto, int IdAlmacen, decimal CantidadBase, int IdPedido, string ClaveUnidad, string ClaveUnidadBase, decimal FactorConversion)
        {
            return Sql.Ejecutar("DetallePedido.cs", idLicencia, idUsuario, "ActualizarDetallePedidoPVContpaq",
                new Sql.Parametro("@IdTipoCategoriaProducto", SqlDbType.Int, IdTipoCategoriaProducto),
                new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                new Sql.Parametro("@CantidadBase", SqlDbType.Decimal, CantidadBase),
                new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                new Sql.Parametro("@ClaveUnidadBase", SqlDbType.NVarChar, ClaveUnidadBase),
                new Sql.Parametro("@FactorConversion", SqlDbType.Decimal, FactorConversion),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        public static bool MarcarDetallePedidoEnviando(int idLicencia, int idUsuario, int idDetallePedido, bool Enviando)
        {
            return Sql.Ejecutar("DetallePedido.cs", idLicencia, idUsuario, "MarcarDetallePedidoEnviando",
                new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, idDetallePedido),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando));
        }

        /// <summary>
        /// Replaces the taxes of a line and recalculates the order, on the caller's transaction,
        /// the way Pedidos.ActualizarPorcDescuentoAgil does for each line.
        /// </summary>
        private static void ReconstruirImpuestos(Sql.Transaccion transaccion, int idLicencia, int idUsuario, int IdDetallePedido, int IdPedido, int IdProducto, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, decimal PorcDescuentoCliente, decimal PorcDescuentoPedido,
            string Observaciones, bool DesglosarImpuestosCliente, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal ValorTipoCambio, decimal CantidadBase, decimal ValorTipoCambioPrecioProducto, string RFCCliente)
        {
            // There is no catch here, so an exception propagates to the caller's catch, which
            // cancels the whole transaction. New tax rows are added only when the removal returns
            // true; when it returns false nothing is added, yet RecalcularPedido still runs.
            if (DetallePedidoImpuestos.EliminarDetallePedidoImpuestos(transaccion.comando(), idLicencia, idUsuario, IdDetallePedido))
                DetallePedidoImpuestos.AgregarDetallePedidoImpuestos(transaccion.comando(), idLicencia, idUsuario, IdDetallePedido, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoCliente, PorcDescuentoPedido,
                    Observaciones, DesglosarImpuestosCliente, DesglosarImpuestosProducto, CantidadFiscal, ValorTipoCambio, CantidadBase, ValorTipoCambioPrecioProducto, RFCCliente);
            RecalcularPedido(transaccion, idUsuario, IdPedido);
        }

        /// <summary>
        /// Needs the open transaction, so it only runs inside a caller's unit of work.
        /// RecalcularPedidoConfImpu gets just the order id and the user.
        /// </summary>
        private static void RecalcularPedido(Sql.Transaccion transaccion, int idUsuario, int IdPedido)
        {
            transaccion.agregarSP("RecalcularPedidoConfImpu",
                new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        /// <summary>
        /// Reads the order and its lines inside the transaction, so they show the uncommitted change.
        /// </summary>
        private static void LeerPedido(Sql.Transaccion transaccion, int idLicencia, int idUsuario, int IdPedido, out DataTable dtPedido, out DataTable dtDetallePedido)
        {
            // Both reads use the transaction's command rather than a licence call. Each reader
            // catches its own errors, so either table can come back empty without failing the
            // transaction.
            dtPedido = Pedidos.ObtenerPedidoAgil(transaccion.comando(), idLicencia, idUsuario, IdPedido);
            dtDetallePedido = ObtenerDetallePedidoAgil(transaccion.comando(), idLicencia, idUsuario, IdPedido);
        }

        /// <summary>
        /// Shared by the three scalar methods above. Convert.ToInt32 turns a null scalar into 0 and
        /// throws on DBNull or non-numeric values, and the catch logs those and also returns 0. As
        /// a result, callers cannot tell a real zero, no result and a failure apart.
        /// </summary>
        private static int ObtenerEntero(int idLicencia, int idUsuario, string storedProcedure, string parametro, int id)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, storedProcedure, CommandType.StoredProcedure, new Sql.Parametro(parametro, SqlDbType.Int, id)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return 0;
            }
        }
    }
}

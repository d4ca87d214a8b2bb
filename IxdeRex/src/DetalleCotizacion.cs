/*
 * Reads, adds, changes and removes quotation lines through stored procedures, passing each call
 * the source file name, licence and user so that failures can be logged against them. The read
 * methods and the simple update methods make a single call through the Sql helpers. The add and
 * promotion-change methods open their own Sql.Transaccion and run the line procedure on its
 * command. They can then rebuild the line's taxes through DetalleCotizacionImpuestos and run
 * RecalcularCotizacion before committing. If anything throws, they cancel and log instead.
 */
using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Lines of quotations (DetalleCotizacion). Each method runs the stored procedure of its own
    /// name; a failure is logged and gives an empty table, false or 0. Taxes of a line are built by
    /// DetalleCotizacionImpuestos in the same transaction when the caller asks for them.
    /// </summary>
    public static class DetalleCotizacion
    {
        public static DataTable ObtenerDetalleCotizacion(int idLicencia, int idUsuario, int IdCotizacion)
        {
            return Sql.ObtenerPorId("DetalleCotizacion.cs", idLicencia, idUsuario, "ObtenerDetalleCotizacion", "@IdCotizacion", IdCotizacion);
        }

        /// <summary>
        /// Same lookup as ObtenerDetalleCotizacion, against
        /// ObtenerDetalleCotizacionParaEnvioComercial. The quotation id is the only value sent.
        /// </summary>
        public static DataTable ObtenerDetalleCotizacionParaEnvioComercial(int idLicencia, int idUsuario, int IdCotizacion)
        {
            return Sql.ObtenerPorId("DetalleCotizacion.cs", idLicencia, idUsuario, "ObtenerDetalleCotizacionParaEnvioComercial", "@IdCotizacion", IdCotizacion);
        }

        /// <summary>
        /// Same lookup again, against ObtenerDetalleCotizacionParaImprimir, with only the quotation
        /// id as input.
        /// </summary>
        public static DataTable ObtenerDetalleCotizacionParaImprimir(int idLicencia, int idUsuario, int IdCotizacion)
        {
            return Sql.ObtenerPorId("DetalleCotizacion.cs", idLicencia, idUsuario, "ObtenerDetalleCotizacionParaImprimir", "@IdCotizacion", IdCotizacion);
        }

        /// <summary>
        /// Keyed by the line's own IdDetalleCotizacion rather than by the quotation id.
        /// </summary>
        public static DataTable ObtenerDetalleCotizacionPorIdDetalle(int idLicencia, int idUsuario, int IdDetalleCotizacion)
        {
            return Sql.ObtenerPorId("DetalleCotizacion.cs", idLicencia, idUsuario, "ObtenerDetalleCotizacionPorIdDetalle", "@IdDetalleCotizacion", IdDetalleCotizacion);
        }

        /// <summary>
        /// Adds a line and returns its IdDetalleCotizacion, or 0 when it could not be saved. With
        /// AgregarImpuestos the line's taxes are built and the quotation recalculated in the same
        /// transaction.
        /// </summary>
        public static int AgregarDetalleCotizacionRetId(int idLicencia, int idUsuario, int IdCotizacion, int IdAlmacen, int IdProducto, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, decimal PorcDescuentoDetalleCotizacion, decimal PorcDescuentoGlobalCotizacion,
            decimal IEPS, string Observaciones, int IdPaquete, bool AgregarImpuestos, bool DesglosarImpuestosCotizacion, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal ValorTipoCambio, decimal CantidadBase, string ClaveUnidad, string ClaveUnidadBase,
            decimal FactorConversion, decimal ValorTipoCambioPrecioProducto, string RFCCliente, decimal DiferenciaPrecioNeto, string PromocionesAplicadas, decimal CantidadProductosGratis)
        {
            // Declared outside the try so the catch can cancel it. If the constructor itself
            // throws, this stays null, the ?. skips cancelar, and only the log entry and the 0
            // remain.
            Sql.Transaccion transaccion = null;
            try
            {
                transaccion = new Sql.Transaccion(idLicencia);
                // The insert runs on the transaction's command, so the tax rows and the
                // recalculation below join the same unit of work, and a later failure also undoes
                // the line. AgregarImpuestos itself is not sent; it only decides the C# tax step
                // below.
                DataTable dt = Sql.ObtenerDTDesdeSP(transaccion.comando(), "AgregarDetalleCotizacionRetId",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
                    new Sql.Parametro("@PorcDescuentoDetalleCotizacion", SqlDbType.Decimal, PorcDescuentoDetalleCotizacion),
                    new Sql.Parametro("@PorcDescuentoGlobalCotizacion", SqlDbType.Decimal, PorcDescuentoGlobalCotizacion),
                    new Sql.Parametro("@IEPS", SqlDbType.Decimal, IEPS),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete),
                    new Sql.Parametro("@DesglosarImpuestosCotizacion", SqlDbType.Bit, DesglosarImpuestosCotizacion),
                    new Sql.Parametro("@DesglosarImpuestosProducto", SqlDbType.Bit, DesglosarImpuestosProducto),
                    new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, CantidadFiscal),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio),
                    new Sql.Parametro("@CantidadBase", SqlDbType.Decimal, CantidadBase),
                    new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                    new Sql.Parametro("@ClaveUnidadBase", SqlDbType.NVarChar, ClaveUnidadBase),
                    new Sql.Parametro("@FactorConversion", SqlDbType.Decimal, FactorConversion),
                    new Sql.Parametro("@ValorTipoCambioPrecioProducto", SqlDbType.Decimal, ValorTipoCambioPrecioProducto),
                    new Sql.Parametro("@RFCCliente", SqlDbType.NVarChar, RFCCliente),
                    new Sql.Parametro("@DiferenciaPrecioNeto", SqlDbType.Decimal, DiferenciaPrecioNeto),
                    new Sql.Parametro("@PromocionesAplicadas", SqlDbType.NVarChar, PromocionesAplicadas),
                    new Sql.Parametro("@CantidadProductosGratis", SqlDbType.Decimal, CantidadProductosGratis),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // The new id comes from the IdDetalleCotizacion column of the first row, and no
                // rows gives 0. For example, a result row holding 57 yields 57, while an empty
                // result yields 0 and the transaction is still committed. A DBNull in that column
                // makes Convert.ToInt32 throw, which lands in the catch.
                int IdDetalleCotizacion = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["IdDetalleCotizacion"]) : 0;

                // Taxes are built only for a line that was actually inserted; with id 0 or
                // AgregarImpuestos false, only the bare insert is committed. The tax call gets the
                // same Cantidad, CantidadBase and ValorTipoCambio sent to the insert, but IEPS,
                // IdPaquete and the unit keys are not passed to it.
                if (IdDetalleCotizacion > 0 && AgregarImpuestos)
                {
                    DetalleCotizacionImpuestos.AgregarDetalleCotizacionImpuestos(transaccion.comando(), idLicencia, idUsuario, IdDetalleCotizacion, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoDetalleCotizacion, PorcDescuentoGlobalCotizacion,
                        Observaciones, DesglosarImpuestosCotizacion, DesglosarImpuestosProducto, CantidadFiscal, ValorTipoCambio, CantidadBase, ValorTipoCambioPrecioProducto, RFCCliente);
                    // Runs after the tax rows have been written on the same command, and is
                    // skipped whenever taxes are not built.
                    RecalcularCotizacion(transaccion, idUsuario, IdCotizacion);
                }

                // Commit happens only after every step succeeded. An exception from commit also
                // goes to the catch, which cancels and returns 0 even though an id was already
                // read.
                transaccion.commit();
                return IdDetalleCotizacion;
            }
            catch (Exception ex)
            {
                // Cancels the insert, tax rows and recalculation together, then hands the message
                // and full stack text to Sql.RegistrarError under this file's name.
                transaccion?.cancelar();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacion.cs");
                return 0;
            }
        }

        /// <summary>
        /// Stores the line as a promotion left it. With RecalcularImpuestos its taxes are rebuilt
        /// on CantidadAplicaImpuestos and CantidadBaseAplicaImpuestos and the quotation
        /// recalculated, in the same transaction.
        /// </summary>
        public static bool ModificarDetalleCotizacionPromocion(int idLicencia, int idUsuario, int IdCotizacion, int IdDetalleCotizacion, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, decimal PorcDescuentoGlobalCotizacion, string Observaciones,
            decimal CantidadBase, string ClaveUnidad, string ClaveUnidadBase, decimal PorcDescuentoDetalle, bool DesglosarImpuestosCotizacion, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal TipoCambioCotizacion,
            decimal ValorTipoCambioPrecioPrecioProducto, int IdProducto, string RFCCliente, string PromocionesAplicadas, bool RecalcularImpuestos, decimal CantidadAplicaImpuestos, decimal CantidadBaseAplicaImpuestos)
        {
            Sql.Transaccion transaccion = null;
            try
            {
                transaccion = new Sql.Transaccion(idLicencia);
                // The line update goes through the same transaction as the tax work. Cantidad and
                // CantidadBase describe the stored line. CantidadAplicaImpuestos and
                // CantidadBaseAplicaImpuestos are also sent, and they are the values the tax
                // rebuild below uses.
                transaccion.agregarSP("ModificarDetalleCotizacionPromocion",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdDetalleCotizacion", SqlDbType.Int, IdDetalleCotizacion),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
                    new Sql.Parametro("@PorcDescuentoGlobalCotizacion", SqlDbType.Decimal, PorcDescuentoGlobalCotizacion),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@CantidadBase", SqlDbType.Decimal, CantidadBase),
                    new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                    new Sql.Parametro("@ClaveUnidadBase", SqlDbType.NVarChar, ClaveUnidadBase),
                    new Sql.Parametro("@PorcDescuentoDetalle", SqlDbType.Decimal, PorcDescuentoDetalle),
                    new Sql.Parametro("@DesglosarImpuestosCotizacion", SqlDbType.Bit, DesglosarImpuestosCotizacion),
                    new Sql.Parametro("@DesglosarImpuestosProducto", SqlDbType.Bit, DesglosarImpuestosProducto),
                    new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, CantidadFiscal),
                    new Sql.Parametro("@TipoCambioCotizacion", SqlDbType.Decimal, TipoCambioCotizacion),
                    new Sql.Parametro("@ValorTipoCambioPrecioProducto", SqlDbType.Decimal, ValorTipoCambioPrecioPrecioProducto),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@RFCCliente", SqlDbType.NVarChar, RFCCliente),
                    new Sql.Parametro("@PromocionesAplicadas", SqlDbType.NVarChar, PromocionesAplicadas),
                    new Sql.Parametro("@CantidadAplicaImpuestos", SqlDbType.Decimal, CantidadAplicaImpuestos),
                    new Sql.Parametro("@CantidadBaseAplicaImpuestos", SqlDbType.Decimal, CantidadBaseAplicaImpuestos),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // Without RecalcularImpuestos, only the line update is committed; the line's tax
                // rows and the quotation recalculation are not touched here.
                if (RecalcularImpuestos)
                {
                    // New tax rows are added only when the removal returns true. The rebuild uses
                    // the tax quantities: with Cantidad 10 and CantidadAplicaImpuestos 8, the line
                    // is stored with 10 but its taxes are built on 8. PorcDescuentoDetalle fills
                    // the detail-discount position and TipoCambioCotizacion fills the
                    // exchange-rate position.
                    if (DetalleCotizacionImpuestos.EliminarDetalleCotizacionImpuestos(transaccion.comando(), idLicencia, idUsuario, IdDetalleCotizacion))
                        DetalleCotizacionImpuestos.AgregarDetalleCotizacionImpuestos(transaccion.comando(), idLicencia, idUsuario, IdDetalleCotizacion, IdProducto, CantidadAplicaImpuestos, PrecioUnitario, PorcDescuento, PorcDescuentoDetalle, PorcDescuentoGlobalCotizacion,
                            Observaciones, DesglosarImpuestosCotizacion, DesglosarImpuestosProducto, CantidadFiscal, TipoCambioCotizacion, CantidadBaseAplicaImpuestos, ValorTipoCambioPrecioPrecioProducto, RFCCliente);
                    // Runs whenever RecalcularImpuestos is set, even when the removal returned
                    // false and no taxes were added.
                    RecalcularCotizacion(transaccion, idUsuario, IdCotizacion);
                }

                transaccion.commit();
                // true only means the transaction committed; it does not report whether the tax
                // removal returned true.
                return true;
            }
            catch (Exception ex)
            {
                transaccion?.cancelar();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacion.cs");
                return false;
            }
        }

        /// <summary>
        /// A single call with no Sql.Transaccion of this class; no tax removal or recalculation is
        /// done in C# here.
        /// </summary>
        public static bool EliminarDetalleCotizacion(int idLicencia, int idUsuario, int IdCotizacion, int IdDetalleCotizacion)
        {
            return Sql.Ejecutar("DetalleCotizacion.cs", idLicencia, idUsuario, "EliminarDetalleCotizacion",
                new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                new Sql.Parametro("@IdDetalleCotizacion", SqlDbType.Int, IdDetalleCotizacion),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        public static bool MarcarDetalleCotizacionEnviando(int idLicencia, int idUsuario, int IdDetalleCotizacion, bool Enviando)
        {
            return Sql.Ejecutar("DetalleCotizacion.cs", idLicencia, idUsuario, "MarcarDetalleCotizacionEnviando",
                new Sql.Parametro("@IdDetalleCotizacion", SqlDbType.Int, IdDetalleCotizacion),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando));
        }

        /// <summary>
        /// Runs ActualizarIdDetalleDocumentoCONTPAQCotizacion, a procedure whose name carries a
        /// suffix the method name lacks. DetallePedido's method of the same name runs the
        /// unsuffixed procedure.
        /// </summary>
        public static bool ActualizarIdDetalleDocumentoCONTPAQ(int idLicencia, int idUsuario, int IdDetalleCotizacion, int IdDetalleDocumentoCONTPAQ)
        {
            return Sql.Ejecutar("DetalleCotizacion.cs", idLicencia, idUsuario, "ActualizarIdDetalleDocumentoCONTPAQCotizacion",
                new Sql.Parametro("@IdDetalleCotizacion", SqlDbType.Int, IdDetalleCotizacion),
                new Sql.Parametro("@IdDetalleDocumentoCONTPAQ", SqlDbType.Int, IdDetalleDocumentoCONTPAQ),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        public static bool ActualizarTipoCambioPrecio(int idLicencia, int idUsuario, int IdDetalleCotizacion, decimal ValorTipoCambioPrecioPrecioProducto)
        {
            return Sql.Ejecutar("DetalleCotizacion.cs", idLicencia, idUsuario, "ActualizarTipoCambioPrecioDetalleCotizacion",
                new Sql.Parametro("@IdDetalleCotizacion", SqlDbType.Int, IdDetalleCotizacion),
                new Sql.Parametro("@ValorTipoCambioPrecio", SqlDbType.Decimal, ValorTipoCambioPrecioPrecioProducto),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        /// <summary>
        /// Takes the open transaction rather than a licence, so it can only run inside a caller's
        /// unit of work. Both callers place it after their tax step.
        /// </summary>
        private static void RecalcularCotizacion(Sql.Transaccion transaccion, int idUsuario, int IdCotizacion)
        {
            transaccion.agregarSP("RecalcularCotizacionConfImpu",
                new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }
    }
}

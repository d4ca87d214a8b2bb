/*
 * Reads, adds and updates return lines by calling one stored procedure per method. Each call
 * stands alone, with no Sql.Transaccion opened in this class. Unlike the quotation and order
 * classes, it builds no tax rows in C#: AgregarImpuestos and the tax-split flags are sent to the
 * insert procedure as bits. Reads go through Sql.ObtenerPorId and flag or id updates through
 * Sql.Ejecutar, both given this file's name for logging.
 */
using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Lines of returns (DetalleDevolucion). Each method runs the stored procedure of its own name;
    /// a failure is logged and gives an empty table, false or 0.
    /// </summary>
    public static class DetalleDevolucion
    {
        public static DataTable ObtenerDetalleDevolucion(int idLicencia, int idUsuario, int IdDevolucion)
        {
            return Sql.ObtenerPorId("DetalleDevolucion.cs", idLicencia, idUsuario, "ObtenerDetalleDevolucion", "@IdDevolucion", IdDevolucion);
        }

        public static DataTable ObtenerDetalleDevolucionParaEnvioComercial(int idLicencia, int idUsuario, int IdDevolucion)
        {
            return Sql.ObtenerPorId("DetalleDevolucion.cs", idLicencia, idUsuario, "ObtenerDetalleDevolucionParaEnvioComercial", "@IdDevolucion", IdDevolucion);
        }

        public static DataTable ObtenerDetalleDevolucionParaImprimir(int idLicencia, int idUsuario, int IdDevolucion)
        {
            return Sql.ObtenerPorId("DetalleDevolucion.cs", idLicencia, idUsuario, "ObtenerDetalleDevolucionParaImprimir", "@IdDevolucion", IdDevolucion);
        }

        /// <summary>
        /// Keyed by one line's IdDetalleDevolucion instead of the return id.
        /// </summary>
        public static DataTable ObtenerDetalleDevolucionPorIdDetalle(int idLicencia, int idUsuario, int IdDetalleDevolucion)
        {
            return Sql.ObtenerPorId("DetalleDevolucion.cs", idLicencia, idUsuario, "ObtenerDetalleDevolucionPorIdDetalle", "@IdDetalleDevolucion", IdDetalleDevolucion);
        }

        /// <summary>
        /// Adds a line and returns its IdDetalleDevolucion, or 0 when it could not be saved.
        /// </summary>
        public static int AgregarDetalleDevolucionRetId(int idLicencia, int idUsuario, int IdDevolucion, int IdAlmacen, int IdProducto, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, decimal PorcDescuentoCliente, decimal PorcDescuentoDevolucion,
            decimal ImporteDescuento, decimal SubTotal, decimal Importe, string Observaciones, int? IdDetalleDocumentoCONTPAQ, int? IdUsuarioEnviaCONTPAQ, DateTime? FechaHoraEnviadoCONTPAQ, int? IdRazonDevolucion, int IdDetallePedido,
            bool AgregarImpuestos, bool DesglosarImpuestosCliente, bool DesglosarImpuestosProducto, decimal CantidadFiscal, bool ProductoInventariable, decimal CantidadBase, decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase,
            decimal ValorTipoCambioPrecioProducto, decimal ValorTipoCambio, string RFCCliente)
        {
            // No transaction is opened, so the insert is the whole unit of work. If it fails there
            // is nothing else to undo, and the catch only logs and returns 0.
            try
            {
                // IdDetalleDocumentoCONTPAQ, IdUsuarioEnviaCONTPAQ, FechaHoraEnviadoCONTPAQ and
                // IdRazonDevolucion are nullable and are handed to Sql.Parametro as they are,
                // while IdDetallePedido is a plain int. ImporteDescuento, SubTotal and Importe
                // come from the caller and are not computed here.
                DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarDetalleDevolucionRetId",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                    new Sql.Parametro("@PrecioUnitario", SqlDbType.Decimal, PrecioUnitario),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
                    new Sql.Parametro("@PorcDescuentoCliente", SqlDbType.Decimal, PorcDescuentoCliente),
                    new Sql.Parametro("@PorcDescuentoDevolucion", SqlDbType.Decimal, PorcDescuentoDevolucion),
                    new Sql.Parametro("@ImporteDescuento", SqlDbType.Decimal, ImporteDescuento),
                    new Sql.Parametro("@SubTotal", SqlDbType.Decimal, SubTotal),
                    new Sql.Parametro("@Importe", SqlDbType.Decimal, Importe),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@IdDetalleDocumentoCONTPAQ", SqlDbType.Int, IdDetalleDocumentoCONTPAQ),
                    new Sql.Parametro("@IdUsuarioEnviaCONTPAQ", SqlDbType.Int, IdUsuarioEnviaCONTPAQ),
                    new Sql.Parametro("@FechaHoraEnviadoCONTPAQ", SqlDbType.DateTime, FechaHoraEnviadoCONTPAQ),
                    new Sql.Parametro("@IdRazonDevolucion", SqlDbType.Int, IdRazonDevolucion),
                    new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, IdDetallePedido),
                    new Sql.Parametro("@AgregarImpuestos", SqlDbType.Bit, AgregarImpuestos),
                    new Sql.Parametro("@DesglosarImpuestosCliente", SqlDbType.Bit, DesglosarImpuestosCliente),
                    new Sql.Parametro("@DesglosarImpuestosProducto", SqlDbType.Bit, DesglosarImpuestosProducto),
                    new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, CantidadFiscal),
                    new Sql.Parametro("@ProductoInventariable", SqlDbType.Bit, ProductoInventariable),
                    new Sql.Parametro("@CantidadBase", SqlDbType.Decimal, CantidadBase),
                    new Sql.Parametro("@FactorConversion", SqlDbType.Decimal, FactorConversion),
                    new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                    new Sql.Parametro("@ClaveUnidadBase", SqlDbType.NVarChar, ClaveUnidadBase),
                    new Sql.Parametro("@ValorTipoCambioPrecioProducto", SqlDbType.Decimal, ValorTipoCambioPrecioProducto),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio),
                    new Sql.Parametro("@RFCCliente", SqlDbType.NVarChar, RFCCliente),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // The id is the IdDetalleDevolucion column of the first row, or 0 when the
                // procedure returns no rows; for example, one row holding 31 gives 31. A DBNull
                // there makes Convert.ToInt32 throw, and the catch also returns 0.
                return dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["IdDetalleDevolucion"]) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleDevolucion.cs");
                return 0;
            }
        }

        /// <summary>
        /// Stores IdDetalleDocumentoCONTPAQ on one return line through the procedure of the same
        /// name, in a single call.
        /// </summary>
        public static bool ActualizarIdDetalleDocumentoCONTPAQDev(int idLicencia, int idUsuario, int IdDetalleDevolucion, int IdDetalleDocumentoCONTPAQ)
        {
            return Sql.Ejecutar("DetalleDevolucion.cs", idLicencia, idUsuario, "ActualizarIdDetalleDocumentoCONTPAQDev",
                new Sql.Parametro("@IdDetalleDevolucion", SqlDbType.Int, IdDetalleDevolucion),
                new Sql.Parametro("@IdDetalleDocumentoCONTPAQ", SqlDbType.Int, IdDetalleDocumentoCONTPAQ),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
        }

        public static bool MarcarDetalleDevolucionEnviando(int idLicencia, int idUsuario, int IdDetalleDevolucion, bool Enviando)
        {
            return Sql.Ejecutar("DetalleDevolucion.cs", idLicencia, idUsuario, "MarcarDetalleDevolucionEnviando",
                new Sql.Parametro("@IdDetalleDevolucion", SqlDbType.Int, IdDetalleDevolucion),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando));
        }
    }
}

/*
 * Turns the rows of a cash-cut detail query into a list of clDetalleCorteCajaConDetallePedido
 * objects, one per row, each holding cut-detail keys, audit fields and order-line amounts. Each of
 * the three Obtener methods gets a DataTable from DetalleCorteCaja (all rows, cancelled or not
 * cancelled), copies every column into a new object marked with IdRespuesta 0 and "Exito!", and
 * returns the list. A conversion error is caught and logged through Sql.RegistrarError with this
 * file's name, and the list built up to that point is returned. The two-argument constructor
 * builds a placeholder that carries only a response code and message.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// This type is both the data record and its loader. The loading methods read no instance
    /// state, so any instance can call them, including one made with the parameterless constructor.
    /// </summary>
    public  class clDetalleCorteCajaConDetallePedido
    {
        /// <summary>
        /// IdRespuesta and MensajeRespuesta form a status pair. Rows mapped from the database get 0
        /// and "Exito!", and the two-argument constructor lets a caller set any other pair.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdDetalleCorteCaja { get; set; }
        public int IdCorteCaja { get; set; }
        public int IdPedido { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// Read from the Baja column by turning the value into text and passing it to
        /// Boolean.Parse. A stored true becomes "True" and then true, and any text other than true
        /// or false throws.
        /// </summary>
        public bool Baja { get; set; }
        public string DescripProducto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal Importe { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        public int IdEstatusPedido { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal Impuestos { get; set; }
        public decimal SubTotal { get; set; }
        public decimal PorcentajeImpuestos { get; set; }
        public decimal Descuento { get; set; }
        public decimal IEPS { get; set; }

        public clDetalleCorteCajaConDetallePedido()
        {

        }
        /// <summary>
        /// Builds a placeholder result that keeps the given code and message. Every other field
        /// gets a neutral value: 0, an empty string, false or the 1900 date, so no string field is
        /// left null.
        /// </summary>
        public clDetalleCorteCajaConDetallePedido(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            IdDetalleCorteCaja = 0;
            IdCorteCaja = 0;
            IdPedido = 0;
            IdUsuarioAlta = 0;
            // "01/01/1900" reads as January 1, 1900 whether the current culture puts the day or
            // the month first, so this default does not depend on culture.
            FechaHoraAlta = DateTime.Parse("01/01/1900");
            IdUsuarioCambio = 0;
            FechaHoraCambio = DateTime.Parse("01/01/1900");
            Baja = false;
            DescripProducto = "";
            Cantidad = 0;
            Importe = 0;
            UsuarioAlta = "";
            UsuarioCambio = "";
            IdEstatusPedido = 0;
            PrecioUnitario = 0;
            PorcDescuento = 0;
            Impuestos = 0;
            SubTotal = 0;
            PorcentajeImpuestos = 0;
            Descuento = 0;
            IEPS = 0;
        }
        /// <summary>
        /// Loads every detail row for one cash cut. The IdCorteCaja parameter hides the property of
        /// the same name, so inside this method the name means the argument and not this instance's
        /// field.
        /// </summary>
        public List<clDetalleCorteCajaConDetallePedido> ObtenerDetallesCorteCajaConDetallePedido(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            List<clDetalleCorteCajaConDetallePedido> lLstDetallesCorteCajaConDetallePedido = new List<clDetalleCorteCajaConDetallePedido>();
            // The query runs before the try block, so an exception raised while fetching the table
            // is not logged here and reaches the caller.
            DataTable lDtTblDetallesCorteCajaConDetallePedido = DetalleCorteCaja.ObtenerDetallesCorteCajaConDetallePedido(idLicencia, idUsuario, IdCorteCaja);
            try
            {
                // Key, user and date columns go through Convert.ToInt32 or DateTime.Parse with no
                // DBNull check, so a null in any of them throws. The nine decimal columns and
                // IdEstatusPedido become 0 when they hold DBNull. Text columns such as
                // DescripProducto become an empty string for DBNull, because DBNull.ToString
                // returns one.
                foreach (DataRow lDrFila in lDtTblDetallesCorteCajaConDetallePedido.Rows)
                {
                    // Numbers go through ToString and then decimal.Parse or int.Parse, and both
                    // steps use the current culture. A stored 2.5 becomes "2.5" and parses back to
                    // 2.5, while a DBNull Cantidad becomes 0.
                    lLstDetallesCorteCajaConDetallePedido.Add(new clDetalleCorteCajaConDetallePedido()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDetalleCorteCaja = Convert.ToInt32(lDrFila["IdDetalleCorteCaja"]),
                        IdCorteCaja = Convert.ToInt32(lDrFila["IdCorteCaja"]),
                        IdPedido = Convert.ToInt32(lDrFila["IdPedido"]),
                        IdUsuarioAlta = Convert.ToInt32(lDrFila["IdUsuarioAlta"]),
                        FechaHoraAlta = DateTime.Parse(lDrFila["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = Convert.ToInt32(lDrFila["IdUsuarioCambio"]),
                        FechaHoraCambio = DateTime.Parse(lDrFila["FechaHoraCambio"].ToString()),
                        Baja = Boolean.Parse(lDrFila["Baja"].ToString()),
                        DescripProducto = lDrFila["DescripProducto"].ToString(),
                        Cantidad = ((lDrFila["Cantidad"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Cantidad"].ToString())),
                        Importe = ((lDrFila["Importe"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Importe"].ToString())),
                        UsuarioAlta = lDrFila["UsuarioAlta"].ToString(),
                        UsuarioCambio = lDrFila["UsuarioCambio"].ToString(),
                        IdEstatusPedido = ((lDrFila["IdEstatusPedido"]) == DBNull.Value ? 0 : int.Parse(lDrFila["IdEstatusPedido"].ToString())),
                        PrecioUnitario = ((lDrFila["PrecioUnitario"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PrecioUnitario"].ToString())),
                        PorcDescuento = ((lDrFila["PorcDescuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcDescuento"].ToString())),
                        Impuestos = ((lDrFila["Impuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Impuestos"].ToString())),
                        SubTotal = ((lDrFila["SubTotal"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["SubTotal"].ToString())),
                        PorcentajeImpuestos = ((lDrFila["PorcentajeImpuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcentajeImpuestos"].ToString())),
                        Descuento = ((lDrFila["Descuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Descuento"].ToString())),
                        IEPS = ((lDrFila["IEPS"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["IEPS"].ToString()))
                    });
                }
            }
            catch (Exception ex)
            {
                // A failure stops the mapping at that row. Rows already added stay in the list and
                // later rows are skipped. The message, the full exception text and the file name
                // are passed to Sql.RegistrarError.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetalleCorteCajaConDetallePedido.cs");
            }
            // An empty list comes back both when the table has no rows and when the first row
            // fails, so callers cannot tell the two apart from the result alone.
            return lLstDetallesCorteCajaConDetallePedido;
        }

        /// <summary>
        /// Uses the same mapping as ObtenerDetallesCorteCajaConDetallePedido, but the table comes
        /// from DetalleCorteCaja.ObtenerDetallesCorteCajaConDetallePedidoCancelados. A change to
        /// the column list must be repeated in all three loaders.
        /// </summary>
        public List<clDetalleCorteCajaConDetallePedido> ObtenerDetallesCorteCajaConDetallePedidoCancelados(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            List<clDetalleCorteCajaConDetallePedido> lLstDetallesCorteCajaConDetallePedido = new List<clDetalleCorteCajaConDetallePedido>();
            // As in the other loaders, this fetch sits outside the try, so its exceptions are not
            // logged here.
            DataTable lDtTblDetallesCorteCajaConDetallePedido = DetalleCorteCaja.ObtenerDetallesCorteCajaConDetallePedidoCancelados(idLicencia, idUsuario, IdCorteCaja);
            try
            {
                foreach (DataRow lDrFila in lDtTblDetallesCorteCajaConDetallePedido.Rows)
                {
                    lLstDetallesCorteCajaConDetallePedido.Add(new clDetalleCorteCajaConDetallePedido()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDetalleCorteCaja = Convert.ToInt32(lDrFila["IdDetalleCorteCaja"]),
                        IdCorteCaja = Convert.ToInt32(lDrFila["IdCorteCaja"]),
                        IdPedido = Convert.ToInt32(lDrFila["IdPedido"]),
                        IdUsuarioAlta = Convert.ToInt32(lDrFila["IdUsuarioAlta"]),
                        FechaHoraAlta = DateTime.Parse(lDrFila["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = Convert.ToInt32(lDrFila["IdUsuarioCambio"]),
                        FechaHoraCambio = DateTime.Parse(lDrFila["FechaHoraCambio"].ToString()),
                        Baja = Boolean.Parse(lDrFila["Baja"].ToString()),
                        DescripProducto = lDrFila["DescripProducto"].ToString(),
                        Cantidad = ((lDrFila["Cantidad"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Cantidad"].ToString())),
                        Importe = ((lDrFila["Importe"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Importe"].ToString())),
                        UsuarioAlta = lDrFila["UsuarioAlta"].ToString(),
                        UsuarioCambio = lDrFila["UsuarioCambio"].ToString(),
                        IdEstatusPedido = ((lDrFila["IdEstatusPedido"]) == DBNull.Value ? 0 : int.Parse(lDrFila["IdEstatusPedido"].ToString())),
                        PrecioUnitario = ((lDrFila["PrecioUnitario"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PrecioUnitario"].ToString())),
                        PorcDescuento = ((lDrFila["PorcDescuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcDescuento"].ToString())),
                        Impuestos = ((lDrFila["Impuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Impuestos"].ToString())),
                        SubTotal = ((lDrFila["SubTotal"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["SubTotal"].ToString())),
                        PorcentajeImpuestos = ((lDrFila["PorcentajeImpuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcentajeImpuestos"].ToString())),
                        Descuento = ((lDrFila["Descuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Descuento"].ToString())),
                        IEPS = ((lDrFila["IEPS"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["IEPS"].ToString()))
                    });
                }
            }
            catch (Exception ex)
            {
                // All three loaders pass the same file name, so the log entry names the class but
                // not which loader failed.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetalleCorteCajaConDetallePedido.cs");
            }
            return lLstDetallesCorteCajaConDetallePedido;
        }

        /// <summary>
        /// The third variant is fed by ObtenerDetallesCorteCajaConDetallePedidoNoCancelados. Its
        /// rows get the same status pair, the same DBNull defaults and the same error handling.
        /// </summary>
        public List<clDetalleCorteCajaConDetallePedido> ObtenerDetallesCorteCajaConDetallePedidoNoCancelados(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            List<clDetalleCorteCajaConDetallePedido> lLstDetallesCorteCajaConDetallePedido = new List<clDetalleCorteCajaConDetallePedido>();
            DataTable lDtTblDetallesCorteCajaConDetallePedido = DetalleCorteCaja.ObtenerDetallesCorteCajaConDetallePedidoNoCancelados(idLicencia, idUsuario, IdCorteCaja);
            try
            {
                foreach (DataRow lDrFila in lDtTblDetallesCorteCajaConDetallePedido.Rows)
                {
                    lLstDetallesCorteCajaConDetallePedido.Add(new clDetalleCorteCajaConDetallePedido()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDetalleCorteCaja = Convert.ToInt32(lDrFila["IdDetalleCorteCaja"]),
                        IdCorteCaja = Convert.ToInt32(lDrFila["IdCorteCaja"]),
                        IdPedido = Convert.ToInt32(lDrFila["IdPedido"]),
                        IdUsuarioAlta = Convert.ToInt32(lDrFila["IdUsuarioAlta"]),
                        FechaHoraAlta = DateTime.Parse(lDrFila["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = Convert.ToInt32(lDrFila["IdUsuarioCambio"]),
                        FechaHoraCambio = DateTime.Parse(lDrFila["FechaHoraCambio"].ToString()),
                        Baja = Boolean.Parse(lDrFila["Baja"].ToString()),
                        DescripProducto = lDrFila["DescripProducto"].ToString(),
                        Cantidad = ((lDrFila["Cantidad"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Cantidad"].ToString())),
                        Importe = ((lDrFila["Importe"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Importe"].ToString())),
                        UsuarioAlta = lDrFila["UsuarioAlta"].ToString(),
                        UsuarioCambio = lDrFila["UsuarioCambio"].ToString(),
                        IdEstatusPedido = ((lDrFila["IdEstatusPedido"]) == DBNull.Value ? 0 : int.Parse(lDrFila["IdEstatusPedido"].ToString())),
                        PrecioUnitario = ((lDrFila["PrecioUnitario"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PrecioUnitario"].ToString())),
                        PorcDescuento = ((lDrFila["PorcDescuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcDescuento"].ToString())),
                        Impuestos = ((lDrFila["Impuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Impuestos"].ToString())),
                        SubTotal = ((lDrFila["SubTotal"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["SubTotal"].ToString())),
                        PorcentajeImpuestos = ((lDrFila["PorcentajeImpuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcentajeImpuestos"].ToString())),
                        Descuento = ((lDrFila["Descuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["Descuento"].ToString())),
                        IEPS = ((lDrFila["IEPS"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["IEPS"].ToString()))
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetalleCorteCajaConDetallePedido.cs");
            }
            return lLstDetallesCorteCajaConDetallePedido;
        }
    }
}

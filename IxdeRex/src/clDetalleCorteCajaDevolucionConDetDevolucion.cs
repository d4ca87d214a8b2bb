/*
 * Converts the DataTables returned by DetalleCorteCajaDevolucion into lists of
 * clDetalleCorteCajaDevolucionConDetDevolucion, one object per row, holding cut-detail keys, audit
 * fields, product text and line amounts. The three Obtener methods share one mapping and differ
 * only in which query supplies the rows: all, cancelled or not cancelled. Each mapped object gets
 * IdRespuesta 0 and "Exito!". A conversion error is caught and logged through Sql.RegistrarError
 * with this file's name, and the partly filled list is returned. The two-argument constructor
 * builds a placeholder holding just a response code and message.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// This type is the record and its loader in one. The loaders touch no instance fields, so they
    /// can be called on an instance made with the parameterless constructor.
    /// </summary>
    public class clDetalleCorteCajaDevolucionConDetDevolucion
    {
        /// <summary>
        /// Status pair: every row read from the database gets 0 and "Exito!", and the two-argument
        /// constructor takes any pair the caller chooses.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdDetalleCorteCajaDevolucion { get; set; }
        public int IdCorteCajaDevolucion { get; set; }
        public int IdDevolucion { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        public string DescripProducto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal Importe { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        public int IdEstatusDevolucion { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PorcDescuento { get; set; }
        /// <summary>
        /// ImporteImpuestos, ImporteDescuento and ImporteImpuestosEspeciales are read from columns
        /// with those names. clDetalleCorteCajaConDetallePedido reads Impuestos, Descuento and IEPS
        /// instead, so the column lists of the two types are not interchangeable.
        /// </summary>
        public decimal ImporteImpuestos { get; set; }
        public decimal SubTotal { get; set; }
        public decimal PorcentajeImpuestos { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteImpuestosEspeciales { get; set; }
        /// <summary>
        /// NumeroProducto and CodigoProducto are copied with ToString and never parsed, so a DBNull
        /// in either becomes an empty string and never throws.
        /// </summary>
        public string NumeroProducto { get; set; }
        public string CodigoProducto { get; set; }

        public clDetalleCorteCajaDevolucionConDetDevolucion()
        {
        }
        /// <summary>
        /// Placeholder constructor: keeps the given code and message and resets every other field.
        /// Strings become "", numbers 0, Baja false and both dates the 1900 default, so no string
        /// field is left null.
        /// </summary>
        public clDetalleCorteCajaDevolucionConDetDevolucion(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            IdDetalleCorteCajaDevolucion = 0;
            IdCorteCajaDevolucion = 0;
            IdDevolucion = 0;
            IdUsuarioAlta = 0;
            // In the literal "01/01/1900" the day and month are both 01, so it parses to January
            // 1, 1900 under day-first and month-first cultures alike.
            FechaHoraAlta = DateTime.Parse("01/01/1900");
            IdUsuarioCambio = 0;
            FechaHoraCambio = DateTime.Parse("01/01/1900");
            Baja = false;
            DescripProducto = "";
            Cantidad = 0;
            Importe = 0;
            UsuarioAlta = "";
            UsuarioCambio = "";
            IdEstatusDevolucion = 0;
            PrecioUnitario = 0;
            PorcDescuento = 0;
            ImporteImpuestos = 0;
            SubTotal = 0;
            PorcentajeImpuestos = 0;
            ImporteDescuento = 0;
            ImporteImpuestosEspeciales = 0;
            NumeroProducto = "";
            CodigoProducto = "";
        }
        /// <summary>
        /// Loads all detail rows for one cut. The IdCorteCajaDevolucion parameter hides the
        /// property with that name, so the argument is what gets passed to the query.
        /// </summary>
        public List<clDetalleCorteCajaDevolucionConDetDevolucion> ObtenerDetallesCorteCajaConDetalleDevolucion(int idLicencia, int idUsuario, int IdCorteCajaDevolucion)
        {
            List<clDetalleCorteCajaDevolucionConDetDevolucion> lLstDetallesCorteCajaConDetalleDevolucion = new List<clDetalleCorteCajaDevolucionConDetDevolucion>();
            // The table is fetched before the try block, so an exception from the query itself
            // reaches the caller without being logged by this method.
            DataTable lDtTblDetallesCorteCajaConDetalleDevolucion = DetalleCorteCajaDevolucion.ObtenerDetallesCorteCajaConDetalleDevolucion(idLicencia, idUsuario, IdCorteCajaDevolucion);
            try
            {
                // Rows are mapped in table order, so the list keeps the order the query returned.
                foreach (DataRow lDrFila in lDtTblDetallesCorteCajaConDetalleDevolucion.Rows)
                {
                    // Ids, both timestamps and Baja are converted without a DBNull check. A null
                    // there throws InvalidCastException or FormatException and jumps to the catch.
                    // The nine decimal columns and IdEstatusDevolucion fall back to 0 on DBNull.
                    // Decimals go through ToString and decimal.Parse in the current culture: with
                    // a period separator, a stored 12.50 becomes "12.50" and then 12.50m.
                    lLstDetallesCorteCajaConDetalleDevolucion.Add(new clDetalleCorteCajaDevolucionConDetDevolucion()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDetalleCorteCajaDevolucion = Convert.ToInt32(lDrFila["IdDetalleCorteCajaDevolucion"]),
                        IdCorteCajaDevolucion = Convert.ToInt32(lDrFila["IdCorteCajaDevolucion"]),
                        IdDevolucion = Convert.ToInt32(lDrFila["IdDevolucion"]),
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
                        IdEstatusDevolucion = ((lDrFila["IdEstatusDevolucion"]) == DBNull.Value ? 0 : int.Parse(lDrFila["IdEstatusDevolucion"].ToString())),
                        PrecioUnitario = ((lDrFila["PrecioUnitario"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PrecioUnitario"].ToString())),
                        PorcDescuento = ((lDrFila["PorcDescuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcDescuento"].ToString())),
                        ImporteImpuestos = ((lDrFila["ImporteImpuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["ImporteImpuestos"].ToString())),
                        SubTotal = ((lDrFila["SubTotal"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["SubTotal"].ToString())),
                        PorcentajeImpuestos = ((lDrFila["PorcentajeImpuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcentajeImpuestos"].ToString())),
                        ImporteDescuento = ((lDrFila["ImporteDescuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["ImporteDescuento"].ToString())),
                        ImporteImpuestosEspeciales = ((lDrFila["ImporteImpuestosEspeciales"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["ImporteImpuestosEspeciales"].ToString())),
                        NumeroProducto = lDrFila["NumeroProducto"].ToString(),
                        CodigoProducto = lDrFila["CodigoProducto"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // A failure stops the mapping at the failing row. Objects already added are kept
                // and the rest of the table is skipped. The message, the full exception text and
                // the file name go to Sql.RegistrarError.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetalleCorteCajaDevolucionConDetDevolucion.cs");
            }
            // An empty list can mean either no rows or a failure on the first row, and the return
            // value does not distinguish the two.
            return lLstDetallesCorteCajaConDetalleDevolucion;
        }

        /// <summary>
        /// Uses the same mapping, fed by
        /// DetalleCorteCajaDevolucion.ObtenerDetallesCorteCajaConDetalleDevolucionCancelados. Any
        /// column that is added or renamed must be changed in all three loaders of this class.
        /// </summary>
        public List<clDetalleCorteCajaDevolucionConDetDevolucion> ObtenerDetallesCorteCajaConDetalleDevolucionCancelados(int idLicencia, int idUsuario, int IdCorteCajaDevolucion)
        {
            List<clDetalleCorteCajaDevolucionConDetDevolucion> lLstDetallesCorteCajaConDetalleDevolucion = new List<clDetalleCorteCajaDevolucionConDetDevolucion>();
            DataTable lDtTblDetallesCorteCajaConDetalleDevolucion = DetalleCorteCajaDevolucion.ObtenerDetallesCorteCajaConDetalleDevolucionCancelados(idLicencia, idUsuario, IdCorteCajaDevolucion);
            try
            {
                foreach (DataRow lDrFila in lDtTblDetallesCorteCajaConDetalleDevolucion.Rows)
                {
                    lLstDetallesCorteCajaConDetalleDevolucion.Add(new clDetalleCorteCajaDevolucionConDetDevolucion()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDetalleCorteCajaDevolucion = Convert.ToInt32(lDrFila["IdDetalleCorteCajaDevolucion"]),
                        IdCorteCajaDevolucion = Convert.ToInt32(lDrFila["IdCorteCajaDevolucion"]),
                        IdDevolucion = Convert.ToInt32(lDrFila["IdDevolucion"]),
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
                        IdEstatusDevolucion = ((lDrFila["IdEstatusDevolucion"]) == DBNull.Value ? 0 : int.Parse(lDrFila["IdEstatusDevolucion"].ToString())),
                        PrecioUnitario = ((lDrFila["PrecioUnitario"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PrecioUnitario"].ToString())),
                        PorcDescuento = ((lDrFila["PorcDescuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcDescuento"].ToString())),
                        ImporteImpuestos = ((lDrFila["ImporteImpuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["ImporteImpuestos"].ToString())),
                        SubTotal = ((lDrFila["SubTotal"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["SubTotal"].ToString())),
                        PorcentajeImpuestos = ((lDrFila["PorcentajeImpuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcentajeImpuestos"].ToString())),
                        ImporteDescuento = ((lDrFila["ImporteDescuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["ImporteDescuento"].ToString())),
                        ImporteImpuestosEspeciales = ((lDrFila["ImporteImpuestosEspeciales"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["ImporteImpuestosEspeciales"].ToString())),
                        NumeroProducto = lDrFila["NumeroProducto"].ToString(),
                        CodigoProducto = lDrFila["CodigoProducto"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetalleCorteCajaDevolucionConDetDevolucion.cs");
            }
            return lLstDetallesCorteCajaConDetalleDevolucion;
        }

        /// <summary>
        /// The third loader reads
        /// DetalleCorteCajaDevolucion.ObtenerDetallesCorteCajaConDetalleDevolucionNoCancelados. Its
        /// rows get the same status pair, the same DBNull defaults and the same error handling as
        /// the other two.
        /// </summary>
        public List<clDetalleCorteCajaDevolucionConDetDevolucion> ObtenerDetallesCorteCajaConDetalleDevolucionNoCancelados(int idLicencia, int idUsuario, int IdCorteCajaDevolucion)
        {
            List<clDetalleCorteCajaDevolucionConDetDevolucion> lLstDetallesCorteCajaConDetalleDevolucion = new List<clDetalleCorteCajaDevolucionConDetDevolucion>();
            // As in the other loaders, this query call is outside the try, so its exceptions are
            // not logged here.
            DataTable lDtTblDetallesCorteCajaConDetalleDevolucion = DetalleCorteCajaDevolucion.ObtenerDetallesCorteCajaConDetalleDevolucionNoCancelados(idLicencia, idUsuario, IdCorteCajaDevolucion);
            try
            {
                foreach (DataRow lDrFila in lDtTblDetallesCorteCajaConDetalleDevolucion.Rows)
                {
                    lLstDetallesCorteCajaConDetalleDevolucion.Add(new clDetalleCorteCajaDevolucionConDetDevolucion()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDetalleCorteCajaDevolucion = Convert.ToInt32(lDrFila["IdDetalleCorteCajaDevolucion"]),
                        IdCorteCajaDevolucion = Convert.ToInt32(lDrFila["IdCorteCajaDevolucion"]),
                        IdDevolucion = Convert.ToInt32(lDrFila["IdDevolucion"]),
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
                        IdEstatusDevolucion = ((lDrFila["IdEstatusDevolucion"]) == DBNull.Value ? 0 : int.Parse(lDrFila["IdEstatusDevolucion"].ToString())),
                        PrecioUnitario = ((lDrFila["PrecioUnitario"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PrecioUnitario"].ToString())),
                        PorcDescuento = ((lDrFila["PorcDescuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcDescuento"].ToString())),
                        ImporteImpuestos = ((lDrFila["ImporteImpuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["ImporteImpuestos"].ToString())),
                        SubTotal = ((lDrFila["SubTotal"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["SubTotal"].ToString())),
                        PorcentajeImpuestos = ((lDrFila["PorcentajeImpuestos"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["PorcentajeImpuestos"].ToString())),
                        ImporteDescuento = ((lDrFila["ImporteDescuento"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["ImporteDescuento"].ToString())),
                        ImporteImpuestosEspeciales = ((lDrFila["ImporteImpuestosEspeciales"]) == DBNull.Value ? 0 : decimal.Parse(lDrFila["ImporteImpuestosEspeciales"].ToString())),
                        NumeroProducto = lDrFila["NumeroProducto"].ToString(),
                        CodigoProducto = lDrFila["CodigoProducto"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // The file name passed here is the same in all three loaders, so a log entry shows
                // the class but not which of its loaders ran.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetalleCorteCajaDevolucionConDetDevolucion.cs");
            }
            return lLstDetallesCorteCajaConDetalleDevolucion;
        }
    }
}

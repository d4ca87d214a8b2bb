/*
 * Represents one line of a quotation and exposes it through IMovimientoDocumentoComercial. A line
 * carries its product, warehouse, quantity in the line and base units, prices, discounts, taxes
 * and totals, plus the ids that tie it to CONTPAQ and AdminPAQ records. The parameterless
 * constructor only creates the nested product, warehouse and user objects. The DataRow constructor
 * fills the line from a query row, reading each column only when Utilerias.ValidaColumna accepts
 * it and otherwise storing 0, an empty string, false or 1900-01-01. Several nested members, such
 * as the product category and the AdminPAQ warehouse id, are filled from flat columns of that same
 * row.
 */
using System;
using System.Data;

using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    public class EDetalleCotizacion : IMovimientoDocumentoComercial
    {
        public int IdDetalleCotizacion { get; set; }
        public int IdCotizacion { get; set; }
        public Boolean Enviando { get; set; }
        public EProducto Producto { get; set; }
        public EAlmacen Almacen { get; set; }
        public string Observaciones { get; set; }
        public decimal Cantidad { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioUnitarioOriginal { get; set; }
        public decimal PrecioUnitarioConImpuestos { get; set; }
        public decimal DescuentoDetalleAdminPAQ { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal Descuento { get; set; }
        public decimal Impuestos { get; set; }
        public decimal ImpuestosEspeciales { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Importe { get; set; }
        public int IdPaquete { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public int IdDetalleDocumentoCONTPAQ { get; set; }
        public decimal CantidadBase { get; set; }                        // Hay ocasiones en la cantidad es un valor y en la cantidad base otro, ejemplo: Cantidad = 2 y CantidadBase 48 en Medio Rollo
        public string ClaveUnidad { get; set; }                          // Por ejemplo ROLLO MEDIO
        public string ClaveUnidadBase { get; set; }                      // PIEZA
        public int NumeroDecimales { get; set; }
        public int NumeroDecimalesEmpresa { get; set; }
        public decimal NetoAdminPAQ { get; set; }

        /// <summary>
        /// Only the nested objects are created here. Unlike the DataRow constructor, this leaves
        /// Observaciones, ClaveUnidad and ClaveUnidadBase null, so callers that read them after
        /// this constructor must set them or handle null.
        /// </summary>
        public EDetalleCotizacion()
        {
            Producto = new EProducto();
            Almacen = new EAlmacen();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
        }

        /// <summary>
        /// The nested objects are created first because later assignments write into Producto,
        /// Almacen and the two users. PrecioUnitarioConImpuestos is not read from the row and stays
        /// 0.
        /// </summary>
        public EDetalleCotizacion(DataRow dr)
        {
            Producto = new EProducto();
            Almacen = new EAlmacen();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            IdDetalleCotizacion = (!Utilerias.ValidaColumna(dr, "IdDetalleCotizacion")) ? 0 : Convert.ToInt32(dr["IdDetalleCotizacion"]);
            IdCotizacion = (!Utilerias.ValidaColumna(dr, "IdCotizacion")) ? 0 : Convert.ToInt32(dr["IdCotizacion"]);
            Cantidad = (!Utilerias.ValidaColumna(dr, "Cantidad")) ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            PrecioUnitario = (!Utilerias.ValidaColumna(dr, "PrecioUnitario")) ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PrecioUnitarioOriginal = (!Utilerias.ValidaColumna(dr, "PrecioUnitarioOriginal")) ? 0 : Convert.ToDecimal(dr["PrecioUnitarioOriginal"]);
            PorcDescuento = (!Utilerias.ValidaColumna(dr, "PorcDescuento")) ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            Impuestos = (!Utilerias.ValidaColumna(dr, "Impuestos")) ? 0 : Convert.ToDecimal(dr["Impuestos"]);
            ImpuestosEspeciales = (!Utilerias.ValidaColumna(dr, "ImpuestosEspeciales")) ? 0 : Convert.ToDecimal(dr["ImpuestosEspeciales"]);
            SubTotal = (!Utilerias.ValidaColumna(dr, "SubTotal")) ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            Importe = (!Utilerias.ValidaColumna(dr, "Importe")) ? 0 : Convert.ToDecimal(dr["Importe"]);
            Descuento = (!Utilerias.ValidaColumna(dr, "Descuento")) ? 0 : Convert.ToDecimal(dr["Descuento"]);
            IdPaquete = (!Utilerias.ValidaColumna(dr, "IdPaquete")) ? 0 : Convert.ToInt32(dr["IdPaquete"]);
            // Dates go through their string form before Convert.ToDateTime, so they are parsed
            // with the current culture. A missing column gives 1900-01-01.
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio")) ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            Observaciones = (!Utilerias.ValidaColumna(dr, "Observaciones")) ? "" : dr["Observaciones"].ToString();
            IdDetalleDocumentoCONTPAQ = (!Utilerias.ValidaColumna(dr, "IdDetalleDocumentoCONTPAQ")) ? 0 : Convert.ToInt32(dr["IdDetalleDocumentoCONTPAQ"]);
            DescuentoDetalleAdminPAQ = (!Utilerias.ValidaColumna(dr, "DescuentoDetalleAdminPAQ")) ? 0 : Convert.ToDecimal(dr["DescuentoDetalleAdminPAQ"]);
            // The && short-circuits, so the row value is converted only when the column is
            // accepted. A missing column makes Enviando false.
            Enviando = (Utilerias.ValidaColumna(dr, "Enviando") && Convert.ToBoolean(dr["Enviando"]));
            CantidadBase = (!Utilerias.ValidaColumna(dr, "CantidadBase")) ? 0 : Convert.ToDecimal(dr["CantidadBase"]);
            ClaveUnidad = (!Utilerias.ValidaColumna(dr, "ClaveUnidad")) ? "" : dr["ClaveUnidad"].ToString();
            ClaveUnidadBase = (!Utilerias.ValidaColumna(dr, "ClaveUnidadBase")) ? "" : dr["ClaveUnidadBase"].ToString();
            // The property is filled from a column named cNetoAdminPAQ, not NetoAdminPAQ. A query
            // must return that exact name for the value to load.
            NetoAdminPAQ = (!Utilerias.ValidaColumna(dr, "cNetoAdminPAQ")) ? 0 : Convert.ToDecimal(dr["cNetoAdminPAQ"]);
            Producto.IdProducto = (!Utilerias.ValidaColumna(dr, "IdProducto")) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto.Producto = (!Utilerias.ValidaColumna(dr, "Producto")) ? "" : dr["Producto"].ToString();
            Producto.NumeroProducto = (!Utilerias.ValidaColumna(dr, "NumeroProducto")) ? "" : dr["NumeroProducto"].ToString();
            Producto.CodigoProducto = (!Utilerias.ValidaColumna(dr, "CodigoProducto")) ? "" : dr["CodigoProducto"].ToString();
            Producto.Descripcion = (!Utilerias.ValidaColumna(dr, "DescripProducto")) ? "" : dr["DescripProducto"].ToString();
            // As in the purchase line, a missing ControlExistencia column casts 1 to
            // EControlExistencia.
            Producto.ControlExistencia = (EControlExistencia)((!Utilerias.ValidaColumna(dr, "ControlExistencia")) ? 1 : Convert.ToInt32(dr["ControlExistencia"]));
            Producto.IdProductoCONTPAQi = (!Utilerias.ValidaColumna(dr, "IdProductoCONTPAQi")) ? 0 : Convert.ToInt32(dr["IdProductoCONTPAQi"]);
            // This writes into Producto.Categoria, which this constructor does not create, so it
            // relies on EProducto supplying a Categoria object.
            Producto.Categoria.IdTipoCategoriaProducto = (!Utilerias.ValidaColumna(dr, "IdTipoCategoriaProducto")) ? 0 : Convert.ToInt32(dr["IdTipoCategoriaProducto"]);
            Almacen.IdAlmacen = (!Utilerias.ValidaColumna(dr, "IdAlmacen")) ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen.Almacen = (!Utilerias.ValidaColumna(dr, "Almacen")) ? "" : dr["Almacen"].ToString();
            Almacen.IdAlmacenAdminPAQ = (!Utilerias.ValidaColumna(dr, "IdAlmacenAdminPAQ")) ? 0 : Convert.ToInt32(dr["IdAlmacenAdminPAQ"]);
            UsuarioAlta.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta")) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            // The Usuario column fills the creating user's name; the changing user gets only its
            // id.
            UsuarioAlta.Usuario = (!Utilerias.ValidaColumna(dr, "Usuario")) ? "" : dr["Usuario"].ToString();
            UsuarioCambio.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio")) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            // Both decimal-place counts default to 0 when their columns are absent.
            NumeroDecimales = (!Utilerias.ValidaColumna(dr, "NumeroDecimales")) ? 0 : Convert.ToInt32(dr["NumeroDecimales"]);
            NumeroDecimalesEmpresa = (!Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa")) ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
        }
    }
}

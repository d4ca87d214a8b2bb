/*
 * Holds one line of a return document: warehouse, product, quantities, prices, discount and tax
 * amounts, audit users and times, return reason and the fields tied to CONTPAQ sending. The
 * parameterless constructor only creates empty nested objects. The DataRow constructor also fills
 * every scalar property and several properties of those nested objects from the columns of a query
 * row. Each column is read only when Utilerias.ValidaColumna accepts it. Otherwise the property
 * gets a fixed default (0, empty text, false or a fixed early date), so a row that lacks some
 * columns still loads.
 */
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Implements IMovimientoDocumentoComercial, so an instance can be passed wherever that
    /// interface is expected.
    /// </summary>
    public class EDetalleDevolucion : IMovimientoDocumentoComercial
    {        
        public Int32 IdDetalleDevolucion { get; set; }        
        public Int32 IdDevolucion { get; set; }
        public EAlmacen Almacen { get; set; }
        public EProducto Producto { get; set; }
        public Decimal Cantidad { get; set; }        
        public Decimal PrecioUnitario { get; set; }        
        public Decimal PorcDescuento { get; set; }        
        public Decimal ImporteDescuento { get; set; }        
        public Decimal ImporteImpuestos { get; set; }        
        public Decimal ImporteImpuestosEspeciales { get; set; }        
        public Decimal SubTotal { get; set; }        
        public Decimal Importe { get; set; }        
        public DateTime FechaHoraAlta { get; set; }        
        public EUsuario UsuarioAlta { get; set; }        
        public DateTime FechaHoraCambio { get; set; }        
        public EUsuario UsuarioCambio { get; set; }        
        public String Observaciones { get; set; }        
        public Int32 IdDetalleDocumentoCONTPAQ { get; set; }        
        public DateTime FechaHoraEnviadoCONTPAQ { get; set; }        
        /// <summary>
        /// Kept as a plain id, unlike UsuarioAlta and UsuarioCambio, so no user name is loaded for
        /// whoever sent the line to CONTPAQ.
        /// </summary>
        public Int32 IdUsuarioEnviaCONTPAQ { get; set; }
        public ERazonDevolucion RazonDevolucion { get; set; }
        public Int32 IdDetallePedido { get; set; }
        public bool Enviando { get; set; }
        public decimal PrecioUnitarioOriginal { get; set; }
        public string ClaveUnidad { get; set; }
        /// <summary>
        /// Cantidad goes with ClaveUnidad and CantidadBase with ClaveUnidadBase. The row
        /// constructor reads each pair from its own columns and does no conversion between them, so
        /// they agree only if the source row does.
        /// </summary>
        public decimal CantidadBase { get; set; }
        public string ClaveUnidadBase { get; set; }
        public int NumeroDecimales { get; set; }
        public int NumeroDecimalesEmpresa { get; set; }
        /// <summary>
        /// Creates the nested objects so callers can set, for example, Producto.IdProducto right
        /// away without a null check. Scalar properties keep their type defaults, and the string
        /// properties Observaciones, ClaveUnidad and ClaveUnidadBase stay null.
        /// </summary>
        public EDetalleDevolucion()
        {
            this.Almacen = new EAlmacen();
            this.Producto = new EProducto();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            this.RazonDevolucion = new ERazonDevolucion();
        }
        /// <summary>
        /// The nested objects are created first because the last block writes into their
        /// properties; creating them later would make those writes hit null. If a column passes the
        /// check but holds a value Convert can't handle, such as non-numeric text in Cantidad, the
        /// Convert call throws and no instance is returned.
        /// </summary>
        public EDetalleDevolucion(DataRow dr)
        {
            this.Almacen = new EAlmacen();
            this.Producto = new EProducto();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            this.RazonDevolucion = new ERazonDevolucion();

            this.IdDetalleDevolucion = !Utilerias.ValidaColumna(dr, "IdDetalleDevolucion", false) ? 0 : Convert.ToInt32(dr["IdDetalleDevolucion"]);
            this.IdDevolucion = !Utilerias.ValidaColumna(dr, "IdDevolucion", false) ? 0 : Convert.ToInt32(dr["IdDevolucion"]);
            this.Cantidad = !Utilerias.ValidaColumna(dr, "Cantidad", false) ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            this.PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario", false) ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            this.PrecioUnitarioOriginal = !Utilerias.ValidaColumna(dr, "PrecioUnitarioOriginal", false) ? 0 : Convert.ToDecimal(dr["PrecioUnitarioOriginal"]);
            this.PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento", false) ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            this.ImporteDescuento = !Utilerias.ValidaColumna(dr, "ImporteDescuento", false) ? 0 : Convert.ToDecimal(dr["ImporteDescuento"]);
            this.ImporteImpuestos = !Utilerias.ValidaColumna(dr, "ImporteImpuestos", false) ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]);
            this.ImporteImpuestosEspeciales = !Utilerias.ValidaColumna(dr, "ImporteImpuestosEspeciales", false) ? 0 : Convert.ToDecimal(dr["ImporteImpuestosEspeciales"]);
            this.SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal", false) ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            this.Importe = !Utilerias.ValidaColumna(dr, "Importe", false) ? 0 : Convert.ToDecimal(dr["Importe"]);
            // A failed check gives the same fixed early date used for FechaHoraCambio and
            // FechaHoraEnviadoCONTPAQ, not DateTime.MinValue, so code testing for an unset date
            // has to compare against that value.
            this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            // Text columns go through ToString, so a column of any type loads as its text form.
            this.Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();
            this.IdDetalleDocumentoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoCONTPAQ", false) ? 0 : Convert.ToInt32(dr["IdDetalleDocumentoCONTPAQ"]);
            this.FechaHoraEnviadoCONTPAQ = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoCONTPAQ", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"]);
            this.IdUsuarioEnviaCONTPAQ = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ", false) ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            this.IdDetallePedido = !Utilerias.ValidaColumna(dr, "IdDetallePedido", false) ? 0 : Convert.ToInt32(dr["IdDetallePedido"]);
            // The && short-circuits, so dr["Enviando"] is read only after the check passes; a
            // failed check gives false.
            this.Enviando = Utilerias.ValidaColumna(dr, "Enviando", false) && Convert.ToBoolean(dr["Enviando"]);
            this.CantidadBase = !Utilerias.ValidaColumna(dr, "CantidadBase", false) ? 0 : Convert.ToDecimal(dr["CantidadBase"]);
            this.ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad", false) ? "" : dr["ClaveUnidad"].ToString();
            this.ClaveUnidadBase = !Utilerias.ValidaColumna(dr, "ClaveUnidadBase", false) ? "" : dr["ClaveUnidadBase"].ToString();
            this.NumeroDecimales = !Utilerias.ValidaColumna(dr, "NumeroDecimales", false) ? 0 : Convert.ToInt32(dr["NumeroDecimales"]);
            this.NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa", false) ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);

            // From here the row fills the nested objects. Several column names differ from the
            // property they feed, for example ClaveRazonDevolucion goes to RazonDevolucion.Clave
            // and DescripProducto to Producto.Descripcion, so a query must supply these aliases.
            this.RazonDevolucion.IdRazonDevolucion = !Utilerias.ValidaColumna(dr, "IdRazonDevolucion", false) ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]);
            this.RazonDevolucion.Clave = !Utilerias.ValidaColumna(dr, "ClaveRazonDevolucion", false) ? "" : dr["ClaveRazonDevolucion"].ToString();
            this.RazonDevolucion.Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionRazonDevolucion", false) ? "" : dr["DescripcionRazonDevolucion"].ToString();
            this.Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen", false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            this.Almacen.Almacen = !Utilerias.ValidaColumna(dr, "Almacen", false) ? "" : dr["Almacen"].ToString();
            // These tax percentages are stored on the warehouse object only. ImporteImpuestos and
            // ImporteImpuestosEspeciales above are taken as the row gives them and are not
            // recalculated from these percentages.
            this.Almacen.PorcentajeImpuestos = !Utilerias.ValidaColumna(dr, "PorcentajeImpuestos", false) ? 0 : Convert.ToDecimal(dr["PorcentajeImpuestos"]);
            this.Almacen.PorcentajeImpuestosEsp = !Utilerias.ValidaColumna(dr, "PorcentajeImpuestosEsp", false) ? 0 : Convert.ToDecimal(dr["PorcentajeImpuestosEsp"]);
            this.Producto.IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto", false) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            this.Producto.NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : dr["NumeroProducto"].ToString();
            this.Producto.CodigoProducto = !Utilerias.ValidaColumna(dr, "CodigoProducto", false) ? "" : dr["CodigoProducto"].ToString();
            this.Producto.Producto = !Utilerias.ValidaColumna(dr, "Producto", false) ? "" : dr["Producto"].ToString();
            this.Producto.Unidad = !Utilerias.ValidaColumna(dr, "Unidad", false) ? "" : dr["Unidad"].ToString();
            this.Producto.NoIdentificacion = !Utilerias.ValidaColumna(dr, "NoIdentificacion", false) ? "" : dr["NoIdentificacion"].ToString();
            this.Producto.Descripcion = !Utilerias.ValidaColumna(dr, "DescripProducto", false) ? "" : dr["DescripProducto"].ToString();
            this.Producto.ClaveProdServSAT = !Utilerias.ValidaColumna(dr, "ClaveProdServSAT", false) ? "" : dr["ClaveProdServSAT"].ToString();
            this.Producto.DescripcionClaveProdServSAT = !Utilerias.ValidaColumna(dr, "DescripcionClaveProdServSAT", false) ? "" : dr["DescripcionClaveProdServSAT"].ToString();
            this.Producto.ClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "ClaveUnidadSAT", false) ? "" : dr["ClaveUnidadSAT"].ToString();
            this.Producto.NombreClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "NombreClaveUnidadSAT", false) ? "" : dr["NombreClaveUnidadSAT"].ToString();
            // Each user's id and name come from separate columns (IdUsuarioAlta with UsuarioAlta,
            // IdUsuarioCambio with UsuarioCambio). A row with only the id column yields a user
            // with that id and an empty name.
            this.UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            this.UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? "" : dr["UsuarioAlta"].ToString();
            this.UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            this.UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? "" : dr["UsuarioCambio"].ToString();
        }        
    }    
}

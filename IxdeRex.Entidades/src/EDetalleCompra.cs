/*
 * Holds one line of a purchase: the product, the warehouse, quantities in the line unit and the
 * base unit, costs, discounts, taxes, and the users and times of creation and change. The
 * parameterless constructor creates empty nested objects and empty strings, so callers can fill
 * the line field by field. The DataRow constructor maps a query row column by column. It falls
 * back to a default for every column that Utilerias.ValidaColumna rejects, so a partial result set
 * still builds a usable object.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EDetalleCompra
    {
        public int IdDetalleCompra { get; set; }
        public int IdCompra { get; set; }
        public EAlmacen Almacen { get; set; }
        public EProducto Producto { get; set; }
        public decimal Cantidad { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public decimal PrecioCosto { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal IEPS { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Impuestos { get; set; }
        public decimal ImpuestosEspeciales { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteDescDetalle { get; set; }
        public decimal ImporteDescProveedor { get; set; }
        public decimal ImporteDescCompra { get; set; }
        public decimal Importe { get; set; }
        public string Observaciones { get; set; }
        public decimal MargenUtilidad { get; set; }
        public decimal DiferenciaRedondeoTipoCambio { get; set; }
        public decimal PrecioCostoOriginal { get; set; }
        public decimal CantidadBase { get; set; }                        // Hay ocasiones en la cantidad es un valor y en la cantidad base otro, ejemplo: Cantidad = 2 y CantidadBase 48 en Medio Rollo
        public string ClaveUnidad { get; set; }                          // Por ejemplo ROLLO MEDIO
        public string ClaveUnidadBase { get; set; }                      // PIEZA
        public decimal PrecioCostoBase { get; set; }

        /// <summary>
        /// Creates the nested product, warehouse and user objects up front, so code can set members
        /// such as Producto.IdProducto without a null check. Numeric fields keep 0 and date fields
        /// keep DateTime.MinValue.
        /// </summary>
        public EDetalleCompra()
        {
            Almacen = new EAlmacen();
            Producto = new EProducto();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Observaciones = "";
            ClaveUnidad = "";
            ClaveUnidadBase = "";
        }

        /// <summary>
        /// Each field is read only when Utilerias.ValidaColumna(dr, name) returns true; otherwise
        /// it gets 0, an empty string or 1900-01-01. This lets the constructor take rows from
        /// queries that return different column sets. IEPS, the ImporteDesc* amounts,
        /// MargenUtilidad, DiferenciaRedondeoTipoCambio and PrecioCostoOriginal are not read here
        /// and stay 0.
        /// </summary>
        public EDetalleCompra(DataRow dr)
        {
            Almacen = new EAlmacen();
            Producto = new EProducto();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            IdDetalleCompra = (!Utilerias.ValidaColumna(dr, "IdDetalleCompra")) ? 0 : Convert.ToInt32(dr["IdDetalleCompra"]);
            IdCompra = (!Utilerias.ValidaColumna(dr, "IdCompra")) ? 0 : Convert.ToInt32(dr["IdCompra"]);
            Cantidad = (!Utilerias.ValidaColumna(dr, "Cantidad")) ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            PrecioCosto = (!Utilerias.ValidaColumna(dr, "PrecioCosto")) ? 0 : Convert.ToDecimal(dr["PrecioCosto"]);
            // PrecioCostoBase is taken from the column named PrecioCostoOriginal.
            PrecioCostoBase = (!Utilerias.ValidaColumna(dr, "PrecioCostoOriginal")) ? 0 : Convert.ToDecimal(dr["PrecioCostoOriginal"]);
            PorcDescuento = (!Utilerias.ValidaColumna(dr, "PorcDescuento")) ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            Impuestos = (!Utilerias.ValidaColumna(dr, "Impuestos")) ? 0 : Convert.ToDecimal(dr["Impuestos"]);
            ImpuestosEspeciales = (!Utilerias.ValidaColumna(dr, "ImpuestosEspeciales")) ? 0 : Convert.ToDecimal(dr["ImpuestosEspeciales"]);
            SubTotal = (!Utilerias.ValidaColumna(dr, "SubTotal")) ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            Importe = (!Utilerias.ValidaColumna(dr, "Importe")) ? 0 : Convert.ToDecimal(dr["Importe"]);
            Observaciones = (!Utilerias.ValidaColumna(dr, "Observaciones")) ? "" : dr["Observaciones"].ToString();
            // A missing column gives 1900-01-01 rather than DateTime.MinValue. A present value
            // goes through its string form first, so Convert.ToDateTime parses it with the current
            // culture.
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio")) ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            ClaveUnidad = (!Utilerias.ValidaColumna(dr, "ClaveUnidad")) ? "" : dr["ClaveUnidad"].ToString();
            ClaveUnidadBase = (!Utilerias.ValidaColumna(dr, "ClaveUnidadBase")) ? "" : dr["ClaveUnidadBase"].ToString();
            CantidadBase = (!Utilerias.ValidaColumna(dr, "CantidadBase")) ? 0 : Convert.ToDecimal(dr["CantidadBase"]);
            // Product, warehouse and user values come from flat columns of the same row. They are
            // written into the nested objects created at the top of this constructor, so those
            // objects must exist before these assignments run.
            Producto.IdProducto = (!Utilerias.ValidaColumna(dr, "IdProducto")) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto.NumeroProducto = (!Utilerias.ValidaColumna(dr, "NumeroProducto")) ? "" : dr["NumeroProducto"].ToString();
            Producto.Producto = (!Utilerias.ValidaColumna(dr, "Producto")) ? "" : dr["Producto"].ToString();
            Producto.Unidad = (!Utilerias.ValidaColumna(dr, "Unidad")) ? "" : dr["Unidad"].ToString();
            Producto.NoIdentificacion = (!Utilerias.ValidaColumna(dr, "NoIdentificacion")) ? "" : dr["NoIdentificacion"].ToString();
            Producto.Descripcion = (!Utilerias.ValidaColumna(dr, "DescripProducto")) ? "" : dr["DescripProducto"].ToString();
            Producto.CodigoProducto = (!Utilerias.ValidaColumna(dr, "CodigoProducto")) ? "" : dr["CodigoProducto"].ToString();
            Producto.Categoria.TipoCategoriaProducto.TipoCategoriaProducto = (!Utilerias.ValidaColumna(dr, "TipoCategoriaProducto")) ? "" : dr["TipoCategoriaProducto"].ToString();
            Producto.CodigoProducto = (!Utilerias.ValidaColumna(dr, "CodigoProducto")) ? "" : dr["CodigoProducto"].ToString();
            // When the column is missing, the value 1 is cast to EControlExistencia as the
            // default.
            Producto.ControlExistencia = (EControlExistencia)((!Utilerias.ValidaColumna(dr, "ControlExistencia")) ? 1 : Convert.ToInt32(dr["ControlExistencia"]));
            Almacen.IdAlmacen = (!Utilerias.ValidaColumna(dr, "IdAlmacen")) ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen.Almacen = (!Utilerias.ValidaColumna(dr, "Almacen")) ? "" : dr["Almacen"].ToString();
            UsuarioAlta.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta")) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            // The Usuario column supplies the creating user's name. UsuarioCambio gets only its
            // id, so its name stays whatever the EUsuario constructor leaves.
            UsuarioAlta.Usuario = (!Utilerias.ValidaColumna(dr, "Usuario")) ? "" : dr["Usuario"].ToString();
            UsuarioCambio.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio")) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
        }
    }
}

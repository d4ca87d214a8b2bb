/*
 * Flattens one order-detail DataRow into read-only text values for export through IExportable. The
 * constructor sets every property exactly once, and nothing can change them afterwards. Each value
 * is the column's text with a single apostrophe in front. A column that Utilerias.ValidaColumna
 * rejects becomes an empty string.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Detalle del pedido de punto de venta, el cual relaciona cada uno de los productos con el pedido.
    /// </summary>
    [Serializable]
    public class EDetallePedidoExpotar : Sincronizaciones.Interfaces.IExportable
    {
        public string IdDocumento { get; }

        public string Serie { get; }

        public string Folio { get; }

        /// <summary>
        /// Comes from the IdDetallePedido column, so the movement number is the detail line's own
        /// identifier.
        /// </summary>
        public string Numero_Movimiento { get; }

        /// <summary>
        /// Comes from the NumeroProducto column, not from a column named like the property.
        /// </summary>
        public string Codigo_Producto { get; }

        public string Cantidad { get; }

        public string Precio_Unitario { get; }

        public string Porcentaje_Descuento { get; }

        public string Observaciones { get; }

        public string Clave_Unidad_Base { get; }

        public string Clave_Unidad { get; }

        public EDetallePedidoExpotar(DataRow dr)
        {
            // Example: IdPedido 57 gives "'57". A column that passes validation but whose value
            // prints as empty gives a lone "'" rather than "".
            IdDocumento = !Utilerias.ValidaColumna(dr, "IdPedido", false) ? "" : "'" + dr["IdPedido"].ToString();
            Serie = !Utilerias.ValidaColumna(dr, "Serie", false) ? "" : "'" + dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio", false) ? "" : "'" + dr["Folio"].ToString();
            Numero_Movimiento = !Utilerias.ValidaColumna(dr, "IdDetallePedido", false) ? "" : "'" + dr["IdDetallePedido"].ToString();
            Codigo_Producto = !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : "'" + dr["NumeroProducto"].ToString();
            Cantidad = !Utilerias.ValidaColumna(dr, "Cantidad", false) ? "" : "'" + dr["Cantidad"].ToString();
            Precio_Unitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario", false) ? "" : "'" + dr["PrecioUnitario"].ToString();
            Porcentaje_Descuento = !Utilerias.ValidaColumna(dr, "PorcDescuento", false) ? "" : "'" + dr["PorcDescuento"].ToString();
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : "'" + dr["Observaciones"].ToString();
            Clave_Unidad_Base = !Utilerias.ValidaColumna(dr, "ClaveUnidadBase", false) ? "" : "'" + dr["ClaveUnidadBase"].ToString();
            Clave_Unidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad", false) ? "" : "'" + dr["ClaveUnidad"].ToString();
        }
    }
}

/*
 * Holds a lighter, flat version of an order line, with the product given by plain id, number, name
 * and code fields instead of nested objects. It is marked Serializable. It can be built empty with
 * its text fields blanked, or from a DataRow. In the DataRow case, every column goes through
 * Utilerias.ValidaColumna and falls back to 0, "" or false when that check fails.
 * EDetallePedidoAgilAgregar defines an explicit conversion from this type.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EDetallePedidoAgil
    {
        public int IdDetallePedido { get; set; }
        public int IdProducto { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public decimal Cantidad { get; set; }
        /// <summary>
        /// Nullable, unlike PrecioUnitario, because the DataRow constructor can leave it null as
        /// described there.
        /// </summary>
        public decimal? PrecioUnitarioOriginal { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Importe { get; set; }
        public decimal ImporteUnitario { get; set; }
        public string Observaciones { get; set; }
        public bool ProductoInventariable { get; set; }
        public int IdPaquete { get; set; }
        public int IdTipoCategoriaProducto { get; set; }
        public int IdCategoria { get; set; }
        public int NumeroDecimales { get; set; }
        public int NumeroDecimalesEmpresa { get; set; }
        public decimal CantidadBase { get; set; }
        public decimal ValorTipoCambioPrecioProducto { get; set; }
        public string ClaveUnidad { get; set; }
        public string ClaveUnidadBase { get; set; }
        public bool EliminadoDePedido { get; set; }
        public string PromocionesAplicadas { get; set; }
        public int IdProductoCONTPAQi { get; set; }
        public string CodigoProducto { get; set; }

        /// <summary>
        /// Blanks every string field so they can be compared or concatenated without null checks;
        /// numeric fields stay 0 and PrecioUnitarioOriginal stays null.
        /// </summary>
        public EDetallePedidoAgil()
        {
            NumeroProducto = "";
            Producto = "";
            Observaciones = "";
            ClaveUnidad = "";
            ClaveUnidadBase = "";
            PromocionesAplicadas = "";
        }

        /// <summary>
        /// Unlike EDetallePedido, nothing is created up front because every field is flat. Each
        /// string still ends up non-null, since it falls back to "" or takes ToString() of the row
        /// value, and DBNull.ToString() is "".
        /// </summary>
        public EDetallePedidoAgil(DataRow dr)
        {
            IdDetallePedido = !Utilerias.ValidaColumna(dr, "IdDetallePedido") ? 0 : Convert.ToInt32(dr["IdDetallePedido"]);
            Cantidad = !Utilerias.ValidaColumna(dr, "Cantidad") ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            // Uses as decimal? instead of Convert. A missing column gives 0, but a present column
            // holding DBNull, or a value boxed as any type other than decimal (say a double 12.5),
            // gives null. Only a boxed decimal such as 12.50m comes through as a value.
            PrecioUnitarioOriginal = !Utilerias.ValidaColumna(dr, "PrecioUnitarioOriginal") ? 0 : dr["PrecioUnitarioOriginal"] as decimal?;
            PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento") ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal") ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            Importe = !Utilerias.ValidaColumna(dr, "Importe") ? 0 : Convert.ToDecimal(dr["Importe"]);
            ImporteUnitario = !Utilerias.ValidaColumna(dr, "ImporteUnitario") ? 0 : Convert.ToDecimal(dr["ImporteUnitario"]);
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
            ProductoInventariable = !Utilerias.ValidaColumna(dr, "ProductoInventariable") ? false : Convert.ToBoolean(dr["ProductoInventariable"]);
            // The row column is ValorTipoCambioPrecio; only the property name adds Producto.
            ValorTipoCambioPrecioProducto = !Utilerias.ValidaColumna(dr, "ValorTipoCambioPrecio") ? 0 : Convert.ToDecimal(dr["ValorTipoCambioPrecio"]);
            IdPaquete = !Utilerias.ValidaColumna(dr, "IdPaquete") ? 0 : Convert.ToInt32(dr["IdPaquete"]);
            IdTipoCategoriaProducto = !Utilerias.ValidaColumna(dr, "IdTipoCategoriaProducto") ? 0 : Convert.ToInt32(dr["IdTipoCategoriaProducto"]);
            IdCategoria = !Utilerias.ValidaColumna(dr, "IdCategoria") ? 0 : Convert.ToInt32(dr["IdCategoria"]);
            IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto") ? 0 : Convert.ToInt32(dr["IdProducto"]);
            NumeroDecimales = !Utilerias.ValidaColumna(dr, "NumeroDecimales") ? 0 : Convert.ToInt32(dr["NumeroDecimales"]);
            NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa") ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
            NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString();
            Producto = !Utilerias.ValidaColumna(dr, "Producto") ? "" : dr["Producto"].ToString();
            CantidadBase = !Utilerias.ValidaColumna(dr, "CantidadBase") ? 0 : Convert.ToDecimal(dr["CantidadBase"]);
            ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad") ? "" : dr["ClaveUnidad"].ToString();
            ClaveUnidadBase = !Utilerias.ValidaColumna(dr, "ClaveUnidadBase") ? "" : dr["ClaveUnidadBase"].ToString();
            // Compares the text form with "1" only. A value of 1 or "1" gives true, while True, -1
            // or 0 give false. EDetallePedidoImprimir also accepts "-1" for the same column.
            EliminadoDePedido = !Utilerias.ValidaColumna(dr, "EliminadoDePedido") ? false : dr["EliminadoDePedido"].ToString() == "1";
            PromocionesAplicadas = !Utilerias.ValidaColumna(dr, "PromocionesAplicadas") ? "" : dr["PromocionesAplicadas"].ToString();
            IdProductoCONTPAQi = !Utilerias.ValidaColumna(dr, "IdProductoCONTPAQi") ? 0 : Convert.ToInt32(dr["IdProductoCONTPAQi"]);
            CodigoProducto = !Utilerias.ValidaColumna(dr, "CodigoProducto") ? "" : dr["CodigoProducto"].ToString();
        }
    }
}

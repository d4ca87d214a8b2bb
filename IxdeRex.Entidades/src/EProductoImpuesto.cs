/*
 * Holds one tax entry for a product: tax type, name, factor type, rate or quota, breakdown and
 * application settings, plus ordering and audit data. The parameterless constructor creates the
 * nested product and user objects and empties the strings. The DataRow constructor does the same
 * allocation, then fills each field from its column when Utilerias.ValidaColumna accepts it.
 * Otherwise the field keeps 0, an empty string, false or 1 January 1900.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EProductoImpuesto
    {
        public int IdProductoImpuesto { get; set; }
        public EProducto Producto { get; set; }
        public String Tipo { get; set; }
        public String Impuesto { get; set; }
        public String TipoFactor { get; set; }
        public decimal TasaOCuota { get; set; }
        public bool Baja { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public String Desglosar { get; set; }
        public String AplicarEn { get; set; }
        /// <summary>
        /// Order is filled from the column named Orden, not Order.
        /// </summary>
        public Int32 Order { get; set; }



        public EProductoImpuesto()
        {
            this.Producto = new EProducto();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            this.Tipo = "";
            this.Impuesto = "";
            this.TipoFactor = "";
            this.Desglosar = "";
            this.AplicarEn = "";
        }

        public EProductoImpuesto(DataRow dr)
        {
            this.Producto = new EProducto();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            this.IdProductoImpuesto = !Utilerias.ValidaColumna(dr, "IdProductoImpuesto", false) ? 0 : Convert.ToInt32(dr["IdProductoImpuesto"]);
            this.Tipo = !Utilerias.ValidaColumna(dr, "Tipo", false) ? "" : dr["Tipo"].ToString();
            this.Impuesto = !Utilerias.ValidaColumna(dr, "Impuesto", false) ? "" : dr["Impuesto"].ToString();
            this.TipoFactor = !Utilerias.ValidaColumna(dr, "TipoFactor", false) ? "" : dr["TipoFactor"].ToString();
            // The rate keeps the cell's full decimal value and scale, so 0.160000 stays 0.160000;
            // a rejected column gives 0.
            this.TasaOCuota = !Utilerias.ValidaColumna(dr, "TasaOCuota", false) ? 0 : Convert.ToDecimal(dr["TasaOCuota"]);
            this.Baja = Utilerias.ValidaColumna(dr, "Baja", false) && Convert.ToBoolean(dr["Baja"]);
            // Unlike the date reads in the other entities, these two convert the cell's string
            // form, so the result depends on how the current culture parses that text.
            this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            this.Desglosar = !Utilerias.ValidaColumna(dr, "Desglosar", false) ? "" : dr["Desglosar"].ToString();
            this.AplicarEn = !Utilerias.ValidaColumna(dr, "AplicarEn", false) ? "" : dr["AplicarEn"].ToString();
            this.Order = !Utilerias.ValidaColumna(dr, "Orden", false) ? 0 : Convert.ToInt32(dr["Orden"]);
            this.Producto.IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto", false) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            this.Producto.Producto = !Utilerias.ValidaColumna(dr, "Producto", false) ? "" : dr["Producto"].ToString();
            this.Producto.NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : dr["NumeroProducto"].ToString();
            this.Producto.Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionProducto", false) ? "" : dr["DescripcionProducto"].ToString();
            // Only user ids are read here; UsuarioAlta.Usuario and UsuarioCambio.Usuario stay as
            // EUsuario's constructor leaves them.
            this.UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            this.UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
        }
    }
}

/*
 * Represents one scope entry of a promotion. A single row can carry a promotion summary, a
 * product, a product category, a client and a client category, tagged with a scope type. The
 * DataRow constructor fills these nested objects from flat, prefixed columns such as
 * NombrePromocion, DescripcionCategoria and RazonSocialCliente. Columns that
 * Utilerias.ValidaColumna rejects leave 0, an empty string, false or 1 January 1900. The audit
 * users are kept as plain ids, not EUsuario objects.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Manejar atributos de la tabla EPromocionAplica
    /// </summary>
    [Serializable]
    public class EPromocionAplica
    {
        /// <summary>
        /// PromocionAplica.IdPromocionAplica
        /// </summary>
        public int IdPromocionAplica { get; set; }
        /// <summary>
        /// Promocion
        /// </summary>
        public EPromocion Promocion { get; set; }
        /// <summary>
        /// Producto
        /// </summary>
        public EProducto Producto { get; set; }
        /// <summary>
        /// CategoriaProducto
        /// </summary>
        public ECategoria CategoriaProducto { get; set; }
        /// <summary>
        /// Cliente
        /// </summary>
        public ECliente Cliente { get; set; }
        /// <summary>
        /// CategoriaCliente
        /// </summary>
        public ECategoriaCliente CategoriaCliente { get; set; }
        /// <summary>
        /// PromocionAplica.IdUsuarioAlta
        /// </summary>
        public int IdUsuarioAlta { get; set; }
        /// <summary>
        /// PromocionAplica.FechaHoraAlta
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        /// <summary>
        /// PromocionAplica.IdUsuarioCambio
        /// </summary>
        public int IdUsuarioCambio { get; set; }
        /// <summary>
        /// PromocionAplica.FechaHoraCambio;
        /// </summary>
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// TipoPromocionAplica
        /// </summary>
        public  ETipoPromocionAplica TipoPromocionAplica { get; set; }
        /// <summary>
        /// PromocionAplica.Baja
        /// </summary>
        public Boolean Baja { get; set; }

        /// <summary>
        /// Constructor que inicializa EPromocion, EProducto, ECategoria, ECliente, ECategoriaCliente y ETipoPromocionAplica
        /// </summary>
        public EPromocionAplica()
        {
            // Building a new EPromocion also builds its nested type, period, status and user
            // objects, so paths such as Promocion.TipoPromocion.TipoPromocion are usable right
            // away.
            this.Promocion = new EPromocion();
            this.Producto = new EProducto();
            this.CategoriaProducto = new ECategoria();
            this.Cliente = new ECliente();
            this.CategoriaCliente = new ECategoriaCliente();
            this.TipoPromocionAplica = new ETipoPromocionAplica();
        }

        /// <summary>
        /// Constructor con registro DataRow que obtiene la lectura de un query. Inicializa EPromocion, EProducto, ECategoria, ECliente, ECategoriaCliente y ETipoPromocionAplica
        /// </summary>
        /// <param name="dr"></param>
        public EPromocionAplica(DataRow dr)
        {
            // The six nested objects must exist before the assignments below, which write into
            // their members. The three-level paths under Promocion rely on EPromocion's
            // parameterless constructor having created TipoPromocion, EstatusPromocion and
            // PeriodoPromocion.
            this.Promocion = new EPromocion();
            this.Producto = new EProducto();
            this.CategoriaProducto = new ECategoria();
            this.Cliente = new ECliente();
            this.CategoriaCliente = new ECategoriaCliente();
            this.TipoPromocionAplica = new ETipoPromocionAplica();
            // The audit fields hold plain user ids, so no user names are read from the row.
            this.IdPromocionAplica = !Utilerias.ValidaColumna(dr, "IdPromocionAplica", false) ? 0 : Convert.ToInt32(dr["IdPromocionAplica"]);
            this.IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            this.IdUsuarioCambio = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            // Baja is false unless ValidaColumna accepts the column and the cell converts to true;
            // && skips the conversion otherwise.
            this.Baja = Utilerias.ValidaColumna(dr, "Baja", false) && Convert.ToBoolean(dr["Baja"]);
            // Only a summary of the promotion is filled: its id, its name from NombrePromocion,
            // Cantidad1, TipoDescuento, and the type, status and period names. All other
            // EPromocion fields keep their parameterless defaults; for example MontoPrecio and the
            // type id both stay 0.
            this.Promocion.IdPromocion = !Utilerias.ValidaColumna(dr, "IdPromocion", false) ? 0 : Convert.ToInt32(dr["IdPromocion"]);
            this.Promocion.Nombre = !Utilerias.ValidaColumna(dr, "NombrePromocion", false) ? "" : dr["NombrePromocion"].ToString();
            this.Promocion.Cantidad1 = !Utilerias.ValidaColumna(dr, "Cantidad1", false) ? 0 : Convert.ToDecimal(dr["Cantidad1"]);
            this.Promocion.TipoPromocion.TipoPromocion = !Utilerias.ValidaColumna(dr, "TipoPromocion", false) ? "" : dr["TipoPromocion"].ToString();
            this.Promocion.EstatusPromocion.EstatusPromocion = !Utilerias.ValidaColumna(dr, "EstatusPromocion", false) ? "" : dr["EstatusPromocion"].ToString();
            this.Promocion.PeriodoPromocion.PeriodoPromocion = !Utilerias.ValidaColumna(dr, "PeriodoPromocion", false) ? "" : dr["PeriodoPromocion"].ToString();
            this.Promocion.TipoDescuento = !Utilerias.ValidaColumna(dr, "TipoDescuento", false) ? "" : dr["TipoDescuento"].ToString();
            this.Producto.IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto", false) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            this.Producto.NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : dr["NumeroProducto"].ToString();
            this.Producto.Producto = !Utilerias.ValidaColumna(dr, "Producto", false) ? "" : dr["Producto"].ToString();
            // Product category fields come from IdCategoria, Categoria and DescripcionCategoria.
            // Without these columns the category keeps id 0 and empty text.
            this.CategoriaProducto.IdCategoria = !Utilerias.ValidaColumna(dr, "IdCategoria", false) ? 0 : Convert.ToInt32(dr["IdCategoria"]);
            this.CategoriaProducto.Categoria = !Utilerias.ValidaColumna(dr, "Categoria", false) ? "" : dr["Categoria"].ToString();
            this.CategoriaProducto.Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionCategoria", false) ? "" : dr["DescripcionCategoria"].ToString();
            // The client name and RFC come from the suffixed columns RazonSocialCliente and
            // RFCCliente; plain RazonSocial or RFC columns would be ignored.
            this.Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente", false) ? 0 : Convert.ToInt32(dr["IdCliente"]);
            this.Cliente.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente", false) ? "" : dr["NumeroCliente"].ToString();
            this.Cliente.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocialCliente", false) ? "" : dr["RazonSocialCliente"].ToString();
            this.Cliente.RFC = !Utilerias.ValidaColumna(dr, "RFCCliente", false) ? "" : dr["RFCCliente"].ToString();
            this.CategoriaCliente.IdCategoriaCliente = !Utilerias.ValidaColumna(dr, "IdCategoriaCliente", false) ? 0 : Convert.ToInt32(dr["IdCategoriaCliente"]);
            this.CategoriaCliente.CategoriaCliente = !Utilerias.ValidaColumna(dr, "CategoriaCliente", false) ? "" : dr["CategoriaCliente"].ToString();
            // The scope type's id and name come from IdTipoPromocionAplica and
            // TipoPromocionAplica, defaulting to 0 and an empty string.
            this.TipoPromocionAplica.IdTipoPromocionAplica = !Utilerias.ValidaColumna(dr, "IdTipoPromocionAplica", false) ? 0 : Convert.ToInt32(dr["IdTipoPromocionAplica"]);
            this.TipoPromocionAplica.TipoPromocionAplica = !Utilerias.ValidaColumna(dr, "TipoPromocionAplica", false) ? "" : dr["TipoPromocionAplica"].ToString();
        }
    }
}

/*
 * Maps a ProductoImagen row into an object graph: the image's own columns plus nested EProducto,
 * ETipoImagenAplicacion and two EUsuario objects filled from extra columns in the same row. Both
 * constructors create the nested objects first, so their members can be set or read without null
 * checks. The DataRow constructor reads each column only when Utilerias.ValidaColumna accepts it
 * and otherwise keeps a fixed default. This lets one class take rows that carry different sets of
 * columns.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Manejar atributos de la tabla ProductoImagen
    /// </summary>
    public class EProductoImagen
    {
        /// <summary>
        /// ProductoImagen.IdProductoImagen
        /// </summary>
        public int IdProductoImagen { get; set; }
        /// <summary>
        /// ProductoImagen.IdProducto
        /// </summary>
        public EProducto Producto { get; set; }
        /// <summary>
        /// ProductoImagen.Url
        /// </summary>
        public String Url { get; set; }
        /// <summary>
        /// ProductoImagen.Orden
        /// </summary>
        public Int32 Orden { get; set; }
        /// <summary>
        /// ProductoImagen.IdTipoImagenAplicacion
        /// </summary>
        public ETipoImagenAplicacion TipoImagenAplicacion { get; set; }
        /// <summary>
        /// ProductoImagen.Alt
        /// </summary>
        public String Alt { get; set; }
        /// <summary>
        /// ProductoImagen.IdUsuarioAlta
        /// </summary>
        public EUsuario UsuarioAlta { get; set; }
        /// <summary>
        /// ProductoImagen.FechaHoraAlta
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        /// <summary>
        /// ProductoImagen.IdUsuarioCambio
        /// </summary>
        public EUsuario UsuarioCambio { get; set; }
        /// <summary>
        /// ProductoImagen.FechaHoraCambio
        /// </summary>
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// ProductoImagen.Baja
        /// </summary>
        public bool Baja { get; set; }

        /// <summary>
        /// Constructor indicando ETipoImagenAplicacion, EProducto, EUsuario y EUsuario vacío
        /// </summary>
        public EProductoImagen()
        {
            // Nested objects are created before anything else, so assignments such as
            // Producto.IdProducto made right after construction do not hit a null reference. Url
            // and Alt start empty instead of null.
            this.TipoImagenAplicacion = new ETipoImagenAplicacion();
            this.Producto = new EProducto();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            this.Url = "";
            this.Alt = "";
        }

        /// <summary>
        /// Constructor que obtendra los datos del dataRow enviado
        /// </summary>
        /// <param name="dr"></param>
        public EProductoImagen(DataRow dr)
        {
            // The nested objects must exist before the column reads below, because those reads
            // write straight into members such as Producto.IdProducto and UsuarioAlta.IdUsuario.
            this.TipoImagenAplicacion = new ETipoImagenAplicacion();
            this.Producto = new EProducto();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            // Every integer field follows the same pattern: when ValidaColumna returns false the
            // field gets 0, otherwise Convert.ToInt32 reads the cell. A decimal cell of 2.5 would
            // become 2, because that conversion rounds to even.
            this.IdProductoImagen = !Utilerias.ValidaColumna(dr, "IdProductoImagen", false) ? 0 : Convert.ToInt32(dr["IdProductoImagen"]);
            this.Producto.IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto", false) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            this.Url = !Utilerias.ValidaColumna(dr, "Url", false) ? "" : dr["Url"].ToString();
            this.Orden = !Utilerias.ValidaColumna(dr, "Orden", false) ? 0 : Convert.ToInt32(dr["Orden"]);
            this.UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            // A rejected date column gives 1 January 1900, while the parameterless constructor
            // leaves DateTime.MinValue, so code that tests for an unset date must expect both
            // values.
            this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            // This column is read through ValidaColumna, so the row may leave out
            // IdUsuarioCambio. A missing column falls back to 0.
            this.UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            // Because && short-circuits, Convert.ToBoolean runs only when ValidaColumna returns
            // true; otherwise Baja is false. An integer cell holding 1 converts to true.
            this.Baja = Utilerias.ValidaColumna(dr, "Baja", false) && Convert.ToBoolean(dr["Baja"]);
            this.Producto.NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : dr["NumeroProducto"].ToString();
            this.Producto.Producto = !Utilerias.ValidaColumna(dr, "Producto", false) ? "" : dr["Producto"].ToString();
            // Producto.Descripcion is filled from the DescripcionProducto column; a column named
            // plain Descripcion would be ignored.
            this.Producto.Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionProducto", false) ? "" : dr["DescripcionProducto"].ToString();
            this.UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? "" : dr["UsuarioAlta"].ToString();
            this.UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? "" : dr["UsuarioCambio"].ToString();
            // The image type is filled from four columns: its id, its name, and the
            // TipoImagenAplicacionWeb and TipoImagenAplicacionApp flags. Each one defaults to 0,
            // an empty string or false.
            this.TipoImagenAplicacion.IdTipoImagenAplicacion = !Utilerias.ValidaColumna(dr, "IdTipoImagenAplicacion", false) ? 0 : Convert.ToInt32(dr["IdTipoImagenAplicacion"]);
            this.Alt = !Utilerias.ValidaColumna(dr, "Alt", false) ? "" : dr["Alt"].ToString();
            this.TipoImagenAplicacion.TipoImagenAplicacion = !Utilerias.ValidaColumna(dr, "TipoImagenAplicacion", false) ? "" : dr["TipoImagenAplicacion"].ToString();
            this.TipoImagenAplicacion.Web = Utilerias.ValidaColumna(dr, "TipoImagenAplicacionWeb", false) && Convert.ToBoolean(dr["TipoImagenAplicacionWeb"]);
            this.TipoImagenAplicacion.App = Utilerias.ValidaColumna(dr, "TipoImagenAplicacionApp", false) && Convert.ToBoolean(dr["TipoImagenAplicacionApp"]);
        }
    }
}

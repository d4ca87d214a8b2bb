using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// A sellable variant of a product with up to three optional attributes, its own price and
    /// product number, and its accounting-export and audit state.
    /// </summary>
    public class EProductoCaracteristica
    {
        // Identificador de la relacion del producto con la caracteristica
        public int IdProductoCaracteristica { get; set; }
        // Identificador del producto
        public EProducto Producto { get; set; }
        // Identificador opcional de las caracteristica 1
        public ECaracteristica Caracteristica1 { get; set; }
        // Identificador opcional de las caracteristica 2
        public ECaracteristica Caracteristica2 { get; set; }
        // Identificador opcional de las caracteristica 3
        public ECaracteristica Caracteristica3 { get; set; }
        // Precio unitario del producto de acuerdo a las caracteristicas selecionadas
        public Decimal PrecioUnitario { get; set; }
        // Numero de producto de acuerdo a las caracteristicas
        // Este numero de producto puede ser diferente al del catalogo de productos
        // y es el que se enviara a contpaq i
        public string NumeroProducto { get; set; }
        // Si el producto se ha enviado apucto COM
        public Boolean EnviadoACONTPAQ { get; set; }
        // Campo que se utiliza para poder enviar productos de la capa
        // del restaurante al Cliente, ya que en Restaurante se agregan
        // los productos a la base de datos de SQLite y en cliente 
        // se utiliza SQLServer lo que genera conflictos con los campos IDENTITY
        public int? IdProductoCaracteristicaCapaCONTPAQ {get;set;}
        // Usuario que envio a COM el producto
        public  EUsuario UsuarioEnviaContPAQ { get; set; }
        // Fecha y Hora en que se envio el producto a COM
        public DateTime? FechaHoraEnviadoACONTPAQ { get; set; }
        // Usuario que agrego el producto al catalogo
        public  EUsuario UsuarioAlta { get; set; }
        // Fecha y Hora en que se agrego el producto al catalogo
        public DateTime FechaHoraAlta { get; set; }
        // Usuario que modifico el producto del catalogo
        public  EUsuario UsuarioCambio { get; set; }
        // Fecha y Hora en que se modifico el producto del catalogo
        public DateTime FechaHoraCambio { get; set; }
        // Si el producto fue dado de baja
        public Boolean Baja { get; set; }

        /// <summary>
        /// Only the attributes and the sending user start as null. Producto and the audit users are
        /// never null, so callers can set their fields directly.
        /// </summary>
        public EProductoCaracteristica()
        {
            Producto = new EProducto();
            Caracteristica1 = null;
            Caracteristica2 = null;
            Caracteristica3 = null;            
            UsuarioEnviaContPAQ = null;
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            NumeroProducto = "";
        }

        /// <summary>
        /// Builds the variant from a query row. Every column is optional: a missing one becomes 0,
        /// an empty string, false or 1 Jan 1900, and never throws. A column that is present must
        /// convert to the target type, or Convert throws.
        /// </summary>
        public EProductoCaracteristica(DataRow dr)
        {
            // These defaults are all replaced below. The assignments only fix the state before the
            // column reads start.
            Producto = new EProducto();
            Caracteristica1 = null;
            Caracteristica2 = null;
            Caracteristica3 = null;            
            UsuarioEnviaContPAQ = null;
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            // ValidaColumna decides between the default and the conversion. Only the true branch
            // touches dr[...], so an absent column is never indexed.
            IdProductoCaracteristica = !Utilerias.ValidaColumna(dr, "IdProductoCaracteristica") ? 0 : Convert.ToInt32(dr["IdProductoCaracteristica"]);
            // This is a partial product carrying just the columns a variant query returns. Its
            // other fields keep the values EProducto gives them.
            Producto = new EProducto
            {
                IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto") ? 0 : Convert.ToInt32(dr["IdProducto"]),
                CodigoProducto = !Utilerias.ValidaColumna(dr, "CodigoProducto") ? "" : dr["CodigoProducto"].ToString(),
                NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString(),
                ControlExistencia = !Utilerias.ValidaColumna(dr, "ControlExistencia") ? EControlExistencia.Unidades : (EControlExistencia)Convert.ToInt32(dr["ControlExistencia"]),
                Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionProducto") ? "" : dr["DescripcionProducto"].ToString(),
            };
            // The attribute is always created here, even when the row has none. A row without
            // attributes gives IdCaracteristica 0, not null, so test the id instead of null.
            Caracteristica1 = new ECaracteristica
            {
                IdCaracteristica = !Utilerias.ValidaColumna(dr, "IdCaracteristica1") ? 0 : Convert.ToInt32(dr["IdCaracteristica1"]),
                TipoCaracteristica = new ETipoCaracteristica
                {
                    IdTipoCaracteristica = !Utilerias.ValidaColumna(dr, "IdTipoCaracteristica1") ? 0 : Convert.ToInt32(dr["IdTipoCaracteristica1"]),
                    TipoCaracteristica = !Utilerias.ValidaColumna(dr, "TipoCaracteristica1") ? "" : dr["TipoCaracteristica1"].ToString(),
                },
                ClaveCaracteristica = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica1") ? "" : dr["ClaveCaracteristica1"].ToString(),
                DescripcionCaracteristica = !Utilerias.ValidaColumna(dr, "DescripcionCaracteristica1") ? "" : dr["DescripcionCaracteristica1"].ToString(),
            };
            Caracteristica2 = new ECaracteristica
            {
                IdCaracteristica = !Utilerias.ValidaColumna(dr, "IdCaracteristica2") ? 0 : Convert.ToInt32(dr["IdCaracteristica2"]),
                TipoCaracteristica = new ETipoCaracteristica
                {
                    IdTipoCaracteristica = !Utilerias.ValidaColumna(dr, "IdTipoCaracteristica2") ? 0 : Convert.ToInt32(dr["IdTipoCaracteristica2"]),
                    TipoCaracteristica = !Utilerias.ValidaColumna(dr, "TipoCaracteristica2") ? "" : dr["TipoCaracteristica2"].ToString(),
                },
                ClaveCaracteristica = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica2") ? "" : dr["ClaveCaracteristica2"].ToString(),
                DescripcionCaracteristica = !Utilerias.ValidaColumna(dr, "DescripcionCaracteristica2") ? "" : dr["DescripcionCaracteristica2"].ToString(),
            };
            Caracteristica3 = new ECaracteristica
            {
                IdCaracteristica = !Utilerias.ValidaColumna(dr, "IdCaracteristica3") ? 0 : Convert.ToInt32(dr["IdCaracteristica3"]),
                TipoCaracteristica = new ETipoCaracteristica
                {
                    IdTipoCaracteristica = !Utilerias.ValidaColumna(dr, "IdTipoCaracteristica3") ? 0 : Convert.ToInt32(dr["IdTipoCaracteristica3"]),
                    TipoCaracteristica = !Utilerias.ValidaColumna(dr, "TipoCaracteristica3") ? "" : dr["TipoCaracteristica3"].ToString(),
                },
                ClaveCaracteristica = !Utilerias.ValidaColumna(dr, "ClaveCaracteristica3") ? "" : dr["ClaveCaracteristica3"].ToString(),
                DescripcionCaracteristica = !Utilerias.ValidaColumna(dr, "DescripcionCaracteristica3") ? "" : dr["DescripcionCaracteristica3"].ToString(),
            };
            // The variant keeps its own price and number. These are the ...ProductoCaracteristica
            // columns, separate from the product's NumeroProducto read above.
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitarioProductoCaracteristica") ? 0 : Convert.ToDecimal(dr["PrecioUnitarioProductoCaracteristica"]);
            NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProductoCaracteristica") ? "" : dr["NumeroProductoCaracteristica"].ToString();
            // The && skips Convert when the column is absent, so a missing column reads as false.
            EnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ") && Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
            // This is always 0 when loading from a row, whatever the row holds.
            IdProductoCaracteristicaCapaCONTPAQ = 0;
            // Created even when the row has no sender, in which case it carries id 0 and an empty
            // name.
            UsuarioEnviaContPAQ = new EUsuario
            {
                IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]),
                Usuario = !Utilerias.ValidaColumna(dr, "UsuarioEnviaCONTPAQ") ? "" : dr["UsuarioEnviaCONTPAQ"].ToString(),
            };
            // 1 Jan 1900 is the "no date" value used throughout these records.
            FechaHoraEnviadoACONTPAQ = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoACONTPAQ") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoACONTPAQ"]);
            UsuarioAlta = new EUsuario
            {
                IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]),
                Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString(),
            };
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio = new EUsuario
            {
                IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString(),
            };
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            // Like EnviadoACONTPAQ, a missing column means not retired.
            Baja = Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// The same variant record as EProductoCaracteristica, plus its stock per warehouse in
    /// Existencia. It is also the source type for the explicit conversion to
    /// clProductoCaracteristica.
    /// </summary>
    public class EProductoCaracteristicaE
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
        public int? IdProductoCaracteristicaCapaCONTPAQ { get; set; }
        // Usuario que envio a COM el producto
        public EUsuario UsuarioEnviaContPAQ { get; set; }
        // Fecha y Hora en que se envio el producto a COM
        public DateTime? FechaHoraEnviadoACONTPAQ { get; set; }
        // Usuario que agrego el producto al catalogo
        public EUsuario UsuarioAlta { get; set; }
        // Fecha y Hora en que se agrego el producto al catalogo
        public DateTime FechaHoraAlta { get; set; }
        // Usuario que modifico el producto del catalogo
        public EUsuario UsuarioCambio { get; set; }
        // Fecha y Hora en que se modifico el producto del catalogo
        public DateTime FechaHoraCambio { get; set; }
        // Si el producto fue dado de baja
        public Boolean Baja { get; set; }
        //existencias del producto caracteristica en los almacenes
        public List<EExistenciasProductoCaracteristica> Existencia { get; set; }

        /// <summary>
        /// Existencia starts as an empty list so callers can add to it without a null check. The
        /// attributes and the sending user start as null.
        /// </summary>
        public EProductoCaracteristicaE()
        {
            Producto = new EProducto();
            Caracteristica1 = null;
            Caracteristica2 = null;
            Caracteristica3 = null;
            UsuarioEnviaContPAQ = null;
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Existencia = new List<EExistenciasProductoCaracteristica>();
        }

        /// <summary>
        /// Loads the same columns as EProductoCaracteristica(DataRow) with the same defaults for
        /// missing columns. Stock is not read from the row, and Existencia stays empty until it is
        /// filled separately.
        /// </summary>
        public EProductoCaracteristicaE(DataRow dr)
        {
            Producto = new EProducto();
            Caracteristica1 = null;
            Caracteristica2 = null;
            Caracteristica3 = null;
            UsuarioEnviaContPAQ = null;
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            // Never null after construction, even though no row column fills it.
            Existencia = new List<EExistenciasProductoCaracteristica>();

            // Each field falls back to 0, "" or false when ValidaColumna rejects the column. A
            // present column still has to convert, or Convert throws.
            IdProductoCaracteristica = !Utilerias.ValidaColumna(dr, "IdProductoCaracteristica") ? 0 : Convert.ToInt32(dr["IdProductoCaracteristica"]);
            Producto = new EProducto
            {
                IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto") ? 0 : Convert.ToInt32(dr["IdProducto"]),
                CodigoProducto = !Utilerias.ValidaColumna(dr, "CodigoProducto") ? "" : dr["CodigoProducto"].ToString(),
                NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString(),
                ControlExistencia = !Utilerias.ValidaColumna(dr, "ControlExistencia") ? EControlExistencia.Unidades : (EControlExistencia)Convert.ToInt32(dr["ControlExistencia"]),
                Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionProducto") ? "" : dr["DescripcionProducto"].ToString(),
            };
            // The attribute is created even when the row has none, leaving IdCaracteristica 0. The
            // null check in the explicit conversion therefore only applies to objects built with
            // the parameterless constructor.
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
            // This is the variant's own price, taken from a column distinct from any product
            // price.
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitarioProductoCaracteristica") ? 0 : Convert.ToDecimal(dr["PrecioUnitarioProductoCaracteristica"]);
            NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProductoCaracteristica") ? "" : dr["NumeroProductoCaracteristica"].ToString();
            // The && keeps Convert from running on an absent column, which reads as false.
            EnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ") && Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
            // Always 0 here, regardless of the row's contents.
            IdProductoCaracteristicaCapaCONTPAQ = 0;
            // Built even without a sender, giving id 0 and an empty name.
            UsuarioEnviaContPAQ = new EUsuario
            {
                IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]),
                Usuario = !Utilerias.ValidaColumna(dr, "UsuarioEnviaCONTPAQ") ? "" : dr["UsuarioEnviaCONTPAQ"].ToString(),
            };
            // Stays at 1 Jan 1900 when the column is missing, so the nullable property is never
            // null after this constructor.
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
            // A missing column reads as not retired.
            Baja = Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]);
        }
    }
}

/*
 * Holds settings tied to one role and one user: synchronisation flags, a one-character storage
 * code, a product sort setting, a sales flag, a logo URL, a deletion flag and audit data. The
 * DataRow constructor fills the flags and the nested user, role and audit objects from a flat row.
 * For each column it uses Utilerias.ValidaColumna to choose between the row's value and a default
 * of false, 0, an empty string, '\0' or 1 January 1900.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EConfiguracionAppCatalogo
    {
        public int IdConfigAppCatalogo { get; set; }
        public ERol Rol { get; set; }
        public EUsuario Usuario { get; set; }
        public bool SincClientes { get; set; }
        public bool SincProductos { get; set; }
        public bool SincCatClientes { get; set; }
        public bool SincCatProductos { get; set; }
        public bool SincPedidos { get; set; }
        public bool SincAlmacenes { get; set; }
        public char AlmacenajeFotosProductos { get; set; }
        public string OrdenarProductosPor { get; set; }
        public bool VenderSoloAClienteDefault { get; set; }

        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        public string UrlLogotipo { get; set; }

        /// <summary>
        /// Rol and Usuario are created as separate objects here, and the row constructor fills both
        /// of them from the same role columns.
        /// </summary>
        public EConfiguracionAppCatalogo()
        {
            Rol = new ERol();
            Usuario = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            OrdenarProductosPor = "";
            UrlLogotipo = "";
        }

        public EConfiguracionAppCatalogo(DataRow dr)
        {
            Rol = new ERol();
            Usuario = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            IdConfigAppCatalogo = !Utilerias.ValidaColumna(dr, "IdConfigAppCatalogo", false) ? 0 : Convert.ToInt32(dr["IdConfigAppCatalogo"]);
            SincClientes = Utilerias.ValidaColumna(dr, "SincClientes", false) && Convert.ToBoolean(dr["SincClientes"]);
            SincProductos = Utilerias.ValidaColumna(dr, "SincProductos", false) && Convert.ToBoolean(dr["SincProductos"]);
            SincCatClientes = Utilerias.ValidaColumna(dr, "SincCatClientes", false) && Convert.ToBoolean(dr["SincCatClientes"]);
            SincCatProductos = Utilerias.ValidaColumna(dr, "SincCatProductos", false) && Convert.ToBoolean(dr["SincCatProductos"]);
            SincPedidos = Utilerias.ValidaColumna(dr, "SincPedidos", false) && Convert.ToBoolean(dr["SincPedidos"]);
            SincAlmacenes = Utilerias.ValidaColumna(dr, "SincAlmacenes", false) && Convert.ToBoolean(dr["SincAlmacenes"]);
            // '\0' is used when the column is rejected. A string value must be exactly one
            // character long, or Convert.ToChar throws.
            AlmacenajeFotosProductos = !Utilerias.ValidaColumna(dr, "AlmacenajeFotosProductos", false) ? '\0' : Convert.ToChar(dr["AlmacenajeFotosProductos"]);
            // Unlike the date reads in ECompra, this converts through the value's string form, so
            // Convert.ToDateTime parses the text with the current culture's date format.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            Baja = Utilerias.ValidaColumna(dr, "Baja", false) && Convert.ToBoolean(dr["Baja"]);
            OrdenarProductosPor = !Utilerias.ValidaColumna(dr, "OrdenarProductosPor", false) ? "" : dr["OrdenarProductosPor"].ToString();
            VenderSoloAClienteDefault = Utilerias.ValidaColumna(dr, "VenderSoloAClienteDefault", false) && Convert.ToBoolean(dr["VenderSoloAClienteDefault"]);
            UrlLogotipo = !Utilerias.ValidaColumna(dr, "UrlLogotipo", false) ? "" : dr["UrlLogotipo"].ToString();

            //Usuario
            Usuario.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuario", false) ? 0 : Convert.ToInt32(dr["IdUsuario"]);
            Usuario.Usuario = !Utilerias.ValidaColumna(dr, "Usuario", false) ? "" : dr["Usuario"].ToString();
            Usuario.Nombre = !Utilerias.ValidaColumna(dr, "Nombre", false) ? "" : dr["Nombre"].ToString();
            // Usuario.Rol is not created in this constructor, so these three lines depend on
            // EUsuario providing it.
            Usuario.Rol.IdRol = !Utilerias.ValidaColumna(dr, "IdRol", false) ? 0 : Convert.ToInt32(dr["IdRol"]);
            Usuario.Rol.Rol = !Utilerias.ValidaColumna(dr, "Rol", false) ? "" : dr["Rol"].ToString();
            Usuario.Rol.Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionRol", false) ? "" : dr["DescripcionRol"].ToString();
            //Rol
            Rol.IdRol = !Utilerias.ValidaColumna(dr, "IdRol", false) ? 0 : Convert.ToInt32(dr["IdRol"]);
            Rol.Rol = !Utilerias.ValidaColumna(dr, "Rol", false) ? "" : dr["Rol"].ToString();
            Rol.Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionRol", false) ? "" : dr["DescripcionRol"].ToString();
            //UsuarioAlta
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? "" : dr["UsuarioAlta"].ToString();
            //UsuarioCambio
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? "" : dr["UsuarioCambio"].ToString();
        }
    }
}

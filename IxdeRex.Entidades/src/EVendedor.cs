/*
 * Maps data rows to a salesperson record and to a lighter print variant that has no warehouse and
 * no company id. Each row constructor first creates the nested user, zone and warehouse objects,
 * then writes columns straight into their properties, so one flat row fills the whole graph.
 * Columns are matched by name: "NombreUsuario" feeds Usuario.Nombre and "Zona" feeds Zona.Nombre.
 */
using Newtonsoft.Json;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EVendedor
    {
        public int IdVendedor { get; set; }
        public EUsuario Usuario { get; set; }
        public EZona Zona { get; set; }
        public EAlmacen Almacen { get; set; }
        public Boolean AsociarProductos { get; set; }
        public int IdAgenteCONTPAQi { get; set; }
        public int IdEmpresa { get; set; }
        public string Alias { get; set; }

        public EVendedor()
        {
            Usuario = new EUsuario();
            Zona = new EZona();
            Almacen = new EAlmacen();
        }

        public EVendedor(DataRow dr)
        {
            // These objects must exist before the assignments below, which write into their
            // members rather than replacing them.
            Usuario = new EUsuario();
            Zona = new EZona();
            Almacen = new EAlmacen();
            // IdAgenteCONTPAQi and Zona.IdZona are never read from the row, so they stay 0.
            IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            Usuario.Usuario = !Utilerias.ValidaColumna(dr, "Usuario") ? "" : dr["Usuario"].ToString();
            Usuario.Nombre = !Utilerias.ValidaColumna(dr, "NombreUsuario") ? "" : dr["NombreUsuario"].ToString();
            Usuario.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuario") ? 0 : Convert.ToInt32(dr["IdUsuario"]);
            // This line writes through Usuario.Rol, so that object has to exist after new
            // EUsuario(), or a NullReferenceException is thrown.
            Usuario.Rol.Rol = !Utilerias.ValidaColumna(dr, "Rol") ? "" : dr["Rol"].ToString();
            Zona.Nombre = !Utilerias.ValidaColumna(dr, "Zona") ? "" : dr["Zona"].ToString();
            AsociarProductos = Utilerias.ValidaColumna(dr, "AsociarProductos") ? Convert.ToBoolean(dr["AsociarProductos"]) : false;
            Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Alias = !Utilerias.ValidaColumna(dr, "Alias") ? "" : dr["Alias"].ToString();
        }
    }

    /// <summary>
    /// Print copy of the salesperson, without Almacen and IdEmpresa.
    /// </summary>
    [Serializable]
    public class EVendedorImprimir
    {
        public int IdVendedor { get; set; }
        public EUsuario Usuario { get; set; }
        public EZona Zona { get; set; }
        public Boolean AsociarProductos { get; set; }
        public int IdAgenteCONTPAQi { get; set; }
        public string Alias { get; set; }

        public EVendedorImprimir()
        {
            Usuario = new EUsuario();
            Zona = new EZona();
        }

        /// <summary>
        /// Repeats the EVendedor row mapping minus the warehouse and company columns, so a column
        /// added to one constructor is not picked up by the other.
        /// </summary>
        public EVendedorImprimir(DataRow dr)
        {
            Usuario = new EUsuario();
            Zona = new EZona();
            IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            Usuario.Usuario = !Utilerias.ValidaColumna(dr, "Usuario") ? "" : dr["Usuario"].ToString();
            Usuario.Nombre = !Utilerias.ValidaColumna(dr, "NombreUsuario") ? "" : dr["NombreUsuario"].ToString();
            Usuario.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuario") ? 0 : Convert.ToInt32(dr["IdUsuario"]);
            Usuario.Rol.Rol = !Utilerias.ValidaColumna(dr, "Rol") ? "" : dr["Rol"].ToString();
            Zona.Nombre = !Utilerias.ValidaColumna(dr, "Zona") ? "" : dr["Zona"].ToString();
            AsociarProductos = Utilerias.ValidaColumna(dr, "AsociarProductos") ? Convert.ToBoolean(dr["AsociarProductos"]) : false;
            Alias = !Utilerias.ValidaColumna(dr, "Alias") ? "" : dr["Alias"].ToString();
        }
    }
}

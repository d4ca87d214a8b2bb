/*
 * Builds the user data shown with the menu from a data row: identity, role name, profile image,
 * four role flags and the user's configuration. String fields default to empty rather than null.
 */
using Newtonsoft.Json;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EUsuarioMenu
    {
        public int IdUsuario { get; set; }
        public string Usuario { get; set; }
        public string Rol { get; set; }
        public string URLImagenPerfil { get; set; }
        public Boolean EsGerente { get; set; }
        public Boolean EsVendedor { get; set; }
        public Boolean EsAlmacenista { get; set; }
        public bool EsPropietario { get; set; }
        public EConfiguracionUsuario Configuraciones { get; set; }

        public EUsuarioMenu()
        {
            Usuario = "";
            Rol = "";
            URLImagenPerfil = "";
        }

        public EUsuarioMenu(DataRow dr)
        {
            // Unlike an as-cast, Convert accepts any convertible value, such as a long or a
            // numeric string, but a DBNull in a present column throws.
            IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuario") ? 0 : Convert.ToInt32(dr["IdUsuario"]);
            Usuario = !Utilerias.ValidaColumna(dr, "Usuario") ? "" : dr["Usuario"].ToString();
            Rol = !Utilerias.ValidaColumna(dr, "Rol") ? "" : dr["Rol"].ToString();
            URLImagenPerfil = !Utilerias.ValidaColumna(dr, "URLImagenPerfil") ? "" : dr["URLImagenPerfil"].ToString();
            // Convert.ToBoolean maps nonzero numbers to true and parses "True"/"False" strings.
            EsGerente = Utilerias.ValidaColumna(dr, "EsGerente") ? Convert.ToBoolean(dr["EsGerente"]) : false;
            EsVendedor = Utilerias.ValidaColumna(dr, "EsVendedor") ? Convert.ToBoolean(dr["EsVendedor"]) : false;
            EsAlmacenista = Utilerias.ValidaColumna(dr, "EsAlmacenista") ? Convert.ToBoolean(dr["EsAlmacenista"]) : false;
            EsPropietario = Utilerias.ValidaColumna(dr, "EsPropietario") ? Convert.ToBoolean(dr["EsPropietario"]) : false;
            // Configuraciones reads its own values from this same row.
            Configuraciones = new EConfiguracionUsuario(dr);
        }
    }
}

/*
 * Represents one named configuration entry kept as text, with a description, a declared data type,
 * a page and a visibility flag. It is built either empty or from a data row, where any column that
 * fails Utilerias.ValidaColumna falls back to an empty string, 0 or false.
 */
using System;
using System.Data;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EConfiguracion
    {
        public int IdConfiguracion { get; set; }
        public string Configuracion { get; set; }
        public string Valor { get; set; }
        public string Descripcion { get; set; }
        public string TipoDato { get; set; }        
        public string Pagina { get; set; }
        public bool Visible { get; set; }

        public EConfiguracion()
        {
            Configuracion = "";
            Valor = "";
            Descripcion = "";
            TipoDato = "";                        
            Pagina = "";
        }

        public EConfiguracion(DataRow dr)
        {
            IdConfiguracion = !Utilerias.ValidaColumna(dr, "IdConfiguracion", false) ? 0 : Convert.ToInt32(dr["IdConfiguracion"]);
            Configuracion = !Utilerias.ValidaColumna(dr, "Configuracion", false) ? "" : dr["Configuracion"].ToString();
            // Valor stays as raw text because neither constructor converts it according to
            // TipoDato, so callers parse it themselves.
            Valor = !Utilerias.ValidaColumna(dr, "Valor", false) ? "" : dr["Valor"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion", false) ? "" : dr["Descripcion"].ToString();
            TipoDato = !Utilerias.ValidaColumna(dr, "TipoDato", false) ? "" : dr["TipoDato"].ToString();
            Pagina = !Utilerias.ValidaColumna(dr, "Pagina", false) ? "" : dr["Pagina"].ToString();
            Visible = (Utilerias.ValidaColumna(dr, "Visible", false) && Convert.ToBoolean(dr["Visible"]));
        }
    }
}

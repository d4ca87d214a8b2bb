/*
 * Holds a zone's id and name; the row constructor reads "IdZona" and "Nombre", using 0 and an
 * empty string when a column is absent.
 */
using Newtonsoft.Json;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EZona
    {
        public int IdZona { get; set; }
        public String Nombre { get; set; }

        public EZona ()
        {
            Nombre = "";
        }
        public EZona (DataRow dr)
        {
            IdZona = !Utilerias.ValidaColumna(dr, "IdZona") ? 0 : Convert.ToInt32(dr["IdZona"]);
            Nombre = !Utilerias.ValidaColumna(dr, "Nombre") ? "" : dr["Nombre"].ToString();
        }
    }
}

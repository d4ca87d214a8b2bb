/*
 * Holds one unit-key catalogue entry, either blank with every string set to "", or read from a
 * DataRow that supplies only the key and the name.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EClaveUnidad
    {
        public string c_ClaveUnidad { get; set; }
        public string descripcion { get; set; }
        public string nombre { get; set; }
        public string nota { get; set; }
        public string simbolo { get; set; }
        public DateTime fechaInicioVigencia { get; set; }
        public DateTime fechaFinVigencia { get; set; }

        public EClaveUnidad()
        {
            c_ClaveUnidad = "";
            descripcion = "";
            nombre = "";
            nota = "";
            simbolo = "";
        }

        public EClaveUnidad(DataRow dr)
        {
            // Both columns are read without a column check, so the row must contain them; the
            // values are trimmed.
            c_ClaveUnidad = dr["c_ClaveUnidad"].ToString().Trim();
            nombre = dr["Nombre"].ToString().Trim();
        }
    }
}

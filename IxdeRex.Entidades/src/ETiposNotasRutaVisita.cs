/*
 * Builds a route-visit note type from a DataRow. The identifier, name and the deactivation and
 * mandatory-photo flags fall back to 0, empty or false whenever ValidaColumna rejects the column.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ETiposNotasRutaVisita
    {
        public int IdTipoNotaRutaVisita { get; set; }
        public string TipoNota { get; set; }
        public bool Baja { get; set; }
        public bool FotoObligatoria { get; set; }

        public ETiposNotasRutaVisita(DataRow dr) : base()
        {
            IdTipoNotaRutaVisita = !Utilerias.ValidaColumna(dr, "IdTipoNotaRutaVisita") ? 0 : Convert.ToInt32(dr["IdTipoNotaRutaVisita"]);
            // The column read here is named TipoNotaRutaVisita, not TipoNota like the property.
            TipoNota = !Utilerias.ValidaColumna(dr, "TipoNotaRutaVisita") ? "" : dr["TipoNotaRutaVisita"].ToString();
            Baja = (Utilerias.ValidaColumna(dr, "Baja")) && (Convert.ToBoolean(dr["Baja"]));
            FotoObligatoria = (Utilerias.ValidaColumna(dr, "FotoObligatoria")) && (Convert.ToBoolean(dr["FotoObligatoria"]));
        }
    }
}

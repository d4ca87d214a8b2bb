/*
 * Models a note left during a route visit, filled either with empty defaults or from a DataRow.
 * Each column is read only when Utilerias.ValidaColumna returns true for it. The nested visit,
 * agenda and client objects receive only their ids.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ENotasRutaVisita
    {
        public int IdNotaRutaVisita { get; set; }
        public ERutaVisita RutaVisita { get; set; }
        public ECliente Cliente { get; set; }
        public ERutaAgenda RutaAgenda { get; set; }
        public int IdTipoNotaRutaVisita { get; set; }
        public string TipoNotaRutaVisita { get; set; }
        public string Nota { get; set; }
        public bool Baja { get; set; }
        public string BinFoto { get; set; }

        /// <summary>
        /// Text fields start empty and the nested objects are created so callers can set their ids
        /// directly.
        /// </summary>
        public ENotasRutaVisita()
        {
            RutaVisita = new ERutaVisita();
            Cliente = new ECliente();
            RutaAgenda = new ERutaAgenda();
            TipoNotaRutaVisita = "";
            Nota = "";
            BinFoto = "";
        }

        public ENotasRutaVisita(DataRow dr)
        {
            RutaVisita = new ERutaVisita();
            Cliente = new ECliente();
            RutaAgenda = new ERutaAgenda();

            IdNotaRutaVisita = !Utilerias.ValidaColumna(dr, "IdNotaRutaVisita", false) ? 0 : Convert.ToInt32(dr["IdNotaRutaVisita"]);
            IdTipoNotaRutaVisita = !Utilerias.ValidaColumna(dr, "IdTipoNotaRutaVisita", false) ? 0 : Convert.ToInt32(dr["IdTipoNotaRutaVisita"]);
            TipoNotaRutaVisita = !Utilerias.ValidaColumna(dr, "TipoNotaRutaVisita", false) ? "" : dr["TipoNotaRutaVisita"].ToString();
            Nota = !Utilerias.ValidaColumna(dr, "Nota", false) ? "" : dr["Nota"].ToString();
            // Because && short-circuits, the Baja column is converted only when ValidaColumna
            // returns true; otherwise Baja is false.
            Baja = Utilerias.ValidaColumna(dr, "Baja", false) && Convert.ToBoolean(dr["Baja"]);
            // The Blob column must hold a byte array, whose bytes are stored as Base64 text: bytes
            // 1, 2, 3 become "AQID". When the column is rejected, BinFoto is an empty string.
            BinFoto = !Utilerias.ValidaColumna(dr, "Blob", false) ? "" : Convert.ToBase64String((byte[])dr["Blob"]);

            // Only the ids of the visit, agenda and client are filled; their other properties keep
            // their constructor defaults.
            RutaVisita.IdRutaVisita = !Utilerias.ValidaColumna(dr, "IdRutaVisita", false) ? 0 : Convert.ToInt32(dr["IdRutaVisita"]);
            RutaAgenda.IdRutaAgenda = !Utilerias.ValidaColumna(dr, "IdRutaAgenda", false) ? 0 : Convert.ToInt32(dr["IdRutaAgenda"]);
            Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente", false) ? 0 : Convert.ToInt32(dr["IdCliente"]);
        }
    }
}

/*
 * Maps a web-service call log row, holding the service, method, times, request, response, status
 * and caller, onto an entity. The user and session are built from the same row. Each column falls
 * back to DateTime.MinValue, "" or 0 when it is absent. The parameterless constructor leaves no
 * string property null.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EBitacoraSW
    {
        public int IdBitacoraSW { get; set; }
        public string ServicioWeb { get; set; }
        public string Metodo { get; set; }

        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }

        public string Registro { get; set; }
        public string IP { get; set; }
        public EEstatusBitacoraSW Estatus { get; set; }

        public string Respuesta { get; set; }
        public EUsuario Usuario { get; set; }
        public ESesion Sesion { get; set; }

        public EBitacoraSW()
        {
            Usuario = new EUsuario();
            Sesion = new ESesion();
            ServicioWeb = "";
            Metodo = "";
            Registro = "";
            IP = "";
            Respuesta = "";
        }
        public EBitacoraSW(DataRow dr)
        {
            Usuario = new EUsuario(dr);
            Sesion = new ESesion(dr);
            IdBitacoraSW = Utilerias.ValidaColumna(dr, "IdBitacoraSW") ? dr["IdBitacoraSW"] as int? ?? 0 : 0;
            // A DBNull or non-DateTime value gives DateTime.MinValue, the same as a missing
            // column.
            FechaInicio = Utilerias.ValidaColumna(dr, "FechaInicio") ? dr["FechaInicio"] as DateTime? ?? DateTime.MinValue : DateTime.MinValue;
            FechaFin = Utilerias.ValidaColumna(dr, "FechaFin") ? dr["FechaFin"] as DateTime? ?? DateTime.MinValue : DateTime.MinValue;

            ServicioWeb = (Utilerias.ValidaColumna(dr, "ServicioWeb") ? dr["ServicioWeb"].ToString() : "");
            Metodo = (Utilerias.ValidaColumna(dr, "Metodo") ? dr["Metodo"].ToString() : "");
            Registro = (Utilerias.ValidaColumna(dr, "Registro") ? dr["Registro"].ToString() : "");

            // Falls back to the IPConsumio column only when no IP column exists. A present but
            // DBNull IP column gives "" without trying the fallback.
            IP = Utilerias.ValidaColumna(dr, "IP") ?
                dr["IP"].ToString() : (Utilerias.ValidaColumna(dr, "IPConsumio") ? dr["IPConsumio"].ToString() : "");

            Respuesta = Utilerias.ValidaColumna(dr, "Respuesta") ? dr["Respuesta"].ToString() : "";
            // Status is cast from an int column. A missing column, DBNull or a non-int value gives
            // the enum value 0.
            Estatus = (EEstatusBitacoraSW)(Utilerias.ValidaColumna(dr, "Estatus") ? dr["Estatus"] as int? ?? 0 : 0);
        }
    }
}

/*
 * Builds an error-log entry, either empty or from a DataRow, where each field is read only when
 * Utilerias.ValidaColumna reports its column and otherwise gets a default. The nested EUsuario and
 * ESesion are built from the same row. A message containing "TIPOERROR" in any letter case is read
 * as a prefix, a colon and JSON text. That JSON is parsed into ErroresServicio and flattened into
 * one text line per error, newest first. Any other message is copied unchanged.
 */
using System;
using System.Data;
using System.Linq;

namespace IxdeRex.Entidades
{
    public class EBitacoraError
    {
        public int IdBitacoraError { get; set; }
        public EUsuario Usuario { get; set; }
        public DateTime FechaHora { get; set; }
        public string Componente { get; set; }
        public string MensajeError { get; set; }
        public string PilaError { get; set; }

        public ESesion Sesion { get; set; }

        public EBitacoraError()
        {
            Usuario = new EUsuario();
            Sesion = new ESesion();
            FechaHora = new DateTime();
            Componente = "";
            MensajeError = "";
            PilaError = "";
        }

        public EBitacoraError(DataRow dr)
        {
            Usuario = new EUsuario(dr);
            Sesion = new ESesion(dr);
            FechaHora = new DateTime();
            // The "as int?" cast gives null for DBNull or any value not boxed as int (a long, for
            // instance), so all those cases end as 0.
            IdBitacoraError = Utilerias.ValidaColumna(dr, "IdBitacoraError") ? dr["IdBitacoraError"] as int? ?? 0 : 0;
            FechaHora = Utilerias.ValidaColumna(dr, "FechaHora") ? dr["FechaHora"] as DateTime? ?? DateTime.MinValue : DateTime.MinValue;
            Componente = Utilerias.ValidaColumna(dr, "Componente") ? dr["Componente"].ToString() : "";
            if (Utilerias.ValidaColumna(dr, "MensajeError"))
            {
                if (dr["MensajeError"].ToString().ToUpperInvariant().Contains("TIPOERROR"))
                {
                    var arrayMensajeError = dr["MensajeError"].ToString().Split(':');
                    if (arrayMensajeError.Length > 1)
                    {
                        // Drops the prefix, the colon and one more character. For "TipoError:
                        // [..." the prefix is 9 characters, so 11 are removed and "[..." is left
                        // for the JSON parser.
                        var limpiarMensaje = dr["MensajeError"].ToString().Remove(0, arrayMensajeError[0].Length + 2);
                        ErroresServicio Errores = null;
                        try
                        {
                            // Line breaks are stripped and date text is adjusted before parsing. A
                            // parse failure is swallowed and leaves Errores null, so no message
                            // text is built.
                            Errores = Newtonsoft.Json.JsonConvert.DeserializeObject<ErroresServicio>(Utilerias.EFixBadDateTimeFormatFromDelphi(limpiarMensaje.Replace(Environment.NewLine, "")));
                        }
                        catch (Exception)
                        {
                        }
                        if (Errores != null)
                        {
                            // Orders the errors by FechaHora, latest first, so the newest error
                            // leads the combined text.
                            var serroresTemp = Errores?.ToList()?.OrderByDescending(E => E.FechaHora);
                            MensajeError += arrayMensajeError[0] + " - ";
                            // Each error becomes one line, for example "Tipo Error : X || Mensaje
                            // : Y || Fecha Hora : 05/03/2021 14:02:11.123456", with microsecond
                            // precision on the time.
                            serroresTemp?.ToList().ForEach(E => MensajeError += "Tipo Error : " + E.TipoError + " || Mensaje : " + E.Mensaje + " || Fecha Hora : " + E.FechaHora.ToString("dd/MM/yyyy HH:mm:ss.ffffff") + Environment.NewLine);
                        }
                    }
                }
                else
                    MensajeError = dr["MensajeError"].ToString();
            }
            else
                MensajeError = "";
            PilaError = Utilerias.ValidaColumna(dr, "PilaError") ? dr["PilaError"].ToString() : "";
        }
    }
}

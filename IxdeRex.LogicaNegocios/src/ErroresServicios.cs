/*
 * Merges an exception into the JSON error record stored in a stamping log entry, then triggers a
 * status notification for that document. ActualizarErrores reads the entry's current message and
 * deserializes it into an ErroresServicio. It then updates or appends one error keyed by its
 * TipoError and writes the re-serialized JSON back, together with the ToInt64 total. When that
 * write succeeds, it reloads the entry and calls LNNotificaciones. Any exception along the way is
 * swallowed, so callers get no signal of failure.
 */
using System;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios
{
    public static class ErroresServicios
    {
        public static void ActualizarErrores(int IdUsuario, int IdBitacoraTimbrado, Exception ex)
        {
            try
            {
                var nErroresServicios = new ErroresServicio();
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerMensajeBitacoraTimbrado(IdBitacoraTimbrado);
                if (dtBitacoraTimbrado != null && dtBitacoraTimbrado.Rows.Count > 0)
                {
                    var dr = dtBitacoraTimbrado.Rows[0];
                    var Mensaje = dr["Mensaje"].ToString();
                    // A stored "Éxito" message is treated like an empty one, so the entry starts
                    // from a fresh ErroresServicio instead of parsing that text as JSON.
                    if (Mensaje == "Éxito") Mensaje = "";

                    // Line breaks are removed and the text goes through
                    // Utilerias.FixBadDateTimeFormatFromDelphi before deserializing; text that
                    // fails to parse ends the whole update silently in the outer catch.
                    if (!string.IsNullOrWhiteSpace(Mensaje))
                        nErroresServicios = JsonConvert.DeserializeObject<ErroresServicio>(
                            Utilerias.FixBadDateTimeFormatFromDelphi(
                                Mensaje.Replace(Environment.NewLine, "")
                            )
                        );

                    if (ex is ErroresUsuario nErrorUsuario)
                    {
                        // Each list keeps one entry per TipoError added here: a repeat of the same
                        // type overwrites that entry's message and refreshes its timestamp, while
                        // a new type is appended as the exception object itself.
                        var IncorporarErrorUsuario = nErroresServicios.ErroresUsuario.FirstOrDefault(a => a.TipoError == nErrorUsuario.TipoError);
                        if (IncorporarErrorUsuario == null)
                            nErroresServicios.ErroresUsuario.Add(nErrorUsuario);
                        else
                        {
                            IncorporarErrorUsuario.Mensaje = nErrorUsuario.Mensaje;
                            IncorporarErrorUsuario.FechaHora = DateTime.Now;
                        }
                    }
                    else if (ex is ErroresInternos nErrorInterno)
                    {
                        var IncorporarErrorInterno = nErroresServicios.ErroresInternos.FirstOrDefault(a => a.TipoError == nErrorInterno.TipoError);
                        if (IncorporarErrorInterno == null)
                            nErroresServicios.ErroresInternos.Add(nErrorInterno);
                        else
                        {
                            IncorporarErrorInterno.Mensaje = nErrorInterno.Mensaje;
                            IncorporarErrorInterno.FechaHora = DateTime.Now;
                        }
                    }
                    else
                    {
                        // Exceptions of any other type share the single ErrorGenerico slot, so a
                        // later one replaces the earlier text; the message is the full
                        // ex.ToString(), or empty when ex is null.
                        var IncorporarError503 = nErroresServicios.ErroresInternos.FirstOrDefault(a => a.TipoError == TiposErrores.ErrorGenerico);
                        var eid = new ErroresInternos
                        {
                            TipoError = TiposErrores.ErrorGenerico,
                            Mensaje = ex?.ToString() ?? ""
                        };
                        if (IncorporarError503 == null)
                            nErroresServicios.ErroresInternos.Add(eid);
                        else
                        {
                            IncorporarError503.Mensaje = eid.Mensaje;
                            IncorporarError503.FechaHora = DateTime.Now;
                        }
                    }
                    // Null and default-valued members are left out of the stored JSON.
                    var JSONSerializer = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        DefaultValueHandling = DefaultValueHandling.Ignore
                    };
                    if (BitacoraTimbrado.ActualizarMensajeBitacoraTimbrado(IdUsuario, IdBitacoraTimbrado, JsonConvert.SerializeObject(nErroresServicios, JSONSerializer), nErroresServicios.ToInt64()))
                    {
                        var dt = BitacoraTimbrado.ObtenerBitacoraTimbrado(IdBitacoraTimbrado);
                        var rBitacoraTimbrado = new EBitacoraTimbrado(dt.Rows[0], "");
                        var nToken = new EToken
                        {
                            IdLicencia = rBitacoraTimbrado.IdLicencia,
                            IdEmpresa = rBitacoraTimbrado.IdEmpresa,
                            IdUsuario = 1,
                            NickName = rBitacoraTimbrado.NickName,
                            IdDispositivo = "Notificaciones Errores Documentos"
                        };
                        var nSesion = new ESesion
                        {
                            IdUsuario = IdUsuario,
                            IdEmpresa = rBitacoraTimbrado.IdEmpresa
                        };
                        if (dt.Rows.Count > 0)
                            LNNotificaciones.NotificarEstatusDocumento(nToken, nSesion, rBitacoraTimbrado);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Sums the numeric values of every error's TipoError from what Errores.ToList returns; for
        /// example, types with values 2 and 5 give 7. Returns null when Errores is null or the
        /// computation throws, and 0 for an empty list.
        /// </summary>
        public static long? ToInt64(this ErroresServicio Errores)
        {
            long? Total = null;
            try { Total = Errores?.ToList()?.Select(E => (long)E.TipoError)?.Sum(); }
            catch { }
            return Total;
        }
    }
}

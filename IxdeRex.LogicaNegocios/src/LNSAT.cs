/*
 * Converts a date and time into the local time of the zone tied to a postal code, using the offset
 * and daylight-saving data returned by SAT.ObtenerCodigoPostal. The origin is first moved to UTC,
 * then the zone's summer or winter hour offset is added; when both offsets are equal, no period
 * check is made. Otherwise the period boundaries are rebuilt for the current year from the month
 * names, occurrence phrases and start hours in the row. Any failure leaves the result at
 * DateTime.MinValue.
 */
using System;
using System.Data;
using IxdeRex.Entidades;
using System.Globalization;

namespace IxdeRex.LogicaNegocios
{
    public static class LNSAT
    {
        /// <summary>
        /// Obtiene entre las distintas zonas el rango de fecha del origen al que corespondería del destino (por código postal), 
        /// Si falla se obtiene el mismo rango de fecha de origen
        /// </summary>
        /// <param name="Token">Token de conexión</param>
        /// <param name="Sesion">Sesión</param>
        /// <param name="FechaHoraOrigen">Fecha hora del cual se quiere su equivalente en la otra zona</param>
        /// <param name="CodigoPostalFechaDestino">A partir de este calcula la otra fecha horario</param>
        /// <returns></returns>
        public static DateTime ObtenerFechaHoraPorCP(EToken Token, ESesion Sesion, DateTime FechaHoraOrigen, string CodigoPostalFechaDestino)
        {
            // DateTime.MinValue is returned when an argument is null, when no row matches the
            // postal code, or when any step throws.
            DateTime wRes = DateTime.MinValue;
            try
            {
                // Null arguments are thrown and then caught silently below, so they return
                // MinValue without a log entry.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable tblDatos = SAT.ObtenerCodigoPostal(Token.IdLicencia, Token.IdUsuario, CodigoPostalFechaDestino);
                if (tblDatos != null && tblDatos.Rows.Count > 0)
                {
                    DataRow dr = tblDatos.Rows[0];
                    // A fixed es-MX culture without user overrides, so month names such as "abril"
                    // parse as 4 whatever the machine settings.
                    CultureInfo ci = new CultureInfo("es-MX", useUserOverride: false);
                    DateTime wFechaHoraOrigenUTC = FechaHoraOrigen.ToUniversalTime();
                    // Offsets are whole hours added to UTC, e.g. an offset of -6 turns 18:00 UTC
                    // into 12:00.
                    int wDiferHorariaVerano = Convert.ToInt32(dr["Diferencia_Horaria_Verano"]);
                    int wDiferHorariaInvierno = Convert.ToInt32(dr["Diferencia_Horaria_Invierno"]);
                    //El SAT especifica que deben de considerar que todos los Estados tienen el mismo horario en Invierno y las Excepciones plasmadas como en verano ya llevan el cálculo a la hora en que aplica  
                    if (wDiferHorariaVerano == wDiferHorariaInvierno) wRes = wFechaHoraOrigenUTC.AddHours(wDiferHorariaVerano);
                    else
                    {
                        int Mes_Inicio_Horario_Verano = DateTime.ParseExact(dr["Mes_Inicio_Horario_Verano"].ToString(), "MMMM", ci).Month;
                        ValueTuple<int, DayOfWeek, bool> wDiaVerano = ObtenerConcurrenciaPorNombre(dr["Dia_Inicio_Horario_Verano"].ToString());
                        // A start hour that is not a TimeSpan, such as DBNull, falls back to
                        // midnight; only its hours and minutes are used below.
                        TimeSpan Hora_Inicio_Horario_Verano = (dr["Hora_Inicio_Horario_Verano"] as TimeSpan?) != null ? (TimeSpan)dr["Hora_Inicio_Horario_Verano"] : TimeSpan.Zero;
                        int Mes_Inicio_Horario_Invierno = DateTime.ParseExact(dr["Mes_Inicio_Horario_Invierno"].ToString(), "MMMM", ci).Month;
                        ValueTuple<int, DayOfWeek, bool> wDiaInvierno = ObtenerConcurrenciaPorNombre(dr["Dia_Inicio_Horario_Invierno"].ToString());
                        TimeSpan Hora_Inicio_Horario_Invierno = (dr["Hora_Inicio_Horario_Invierno"] as TimeSpan?) != null ? (TimeSpan)dr["Hora_Inicio_Horario_Invierno"] : TimeSpan.Zero;

                        // Each boundary is resolved from the first day of its month in the current
                        // year, not the origin's year. It is then moved to UTC by subtracting that
                        // period's own offset, e.g. 02:00 with a summer offset of -5 becomes 07:00
                        // UTC.
                        DateTime wInicioVerano = Utilerias.ObtenerFechaPorDiaConcurrente(new DateTime(DateTime.Now.Year, Mes_Inicio_Horario_Verano, 1, Hora_Inicio_Horario_Verano.Hours, Hora_Inicio_Horario_Verano.Minutes, 0), wDiaVerano.Item1, wDiaVerano.Item2, wDiaVerano.Item3);
                        DateTime wInicioVeranoToUtc = wInicioVerano.AddHours(wDiferHorariaVerano * -1);
                        DateTime wInicioInvierno = Utilerias.ObtenerFechaPorDiaConcurrente(new DateTime(DateTime.Now.Year, Mes_Inicio_Horario_Invierno, 1, Hora_Inicio_Horario_Invierno.Hours, Hora_Inicio_Horario_Invierno.Minutes, 0), wDiaInvierno.Item1, wDiaInvierno.Item2, wDiaInvierno.Item3);
                        // The summer offset applies from the summer start up to, but not
                        // including, the winter start; every other instant gets the winter offset.
                        DateTime wInicioInviernoToUtc = wInicioInvierno.AddHours(wDiferHorariaInvierno * -1);

                        //aplicar la diferencia
                        wRes = wFechaHoraOrigenUTC.AddHours(wFechaHoraOrigenUTC >= wInicioVeranoToUtc && wFechaHoraOrigenUTC < wInicioInviernoToUtc ? wDiferHorariaVerano : wDiferHorariaInvierno);
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex) { LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNZona.cs"); }
            return wRes;
        }

        /// <summary>
        /// Splits a phrase into an ordinal word and a weekday name, giving (occurrence, weekday,
        /// count-from-end), e.g. "último domingo" gives 1 counted from the end. An unknown ordinal
        /// means the first occurrence, and a phrase with fewer than two words throws, which the
        /// caller logs.
        /// </summary>
        private static (int, DayOfWeek, bool) ObtenerConcurrenciaPorNombre(this string DíaInicioHorarioVeranoSAT)
        {
            (int, DayOfWeek, bool) wRes = new ValueTuple<int, DayOfWeek, bool>();
            string[] wConcurrenciaNombre = DíaInicioHorarioVeranoSAT.Split(' ');
            string wNumero = wConcurrenciaNombre[0].Trim();
            string wNombreDia = wConcurrenciaNombre[1].Trim();
            switch (wNumero.ToUpperInvariant())
            {
                case "PRIMER":
                case "PRIMERO":
                    wRes.Item1 = 1;
                    wRes.Item3 = false;
                    break;
                case "ÚLTIMO":
                    wRes.Item1 = 1;
                    wRes.Item3 = true;
                    break;
                case "SEGUNDO":
                    wRes.Item1 = 2;
                    wRes.Item3 = false;
                    break;
                case "PENÚLTIMO":
                    wRes.Item1 = 2;
                    wRes.Item3 = true;
                    break;
                case "TERCER":
                case "TERCERO":
                    wRes.Item1 = 3;
                    wRes.Item3 = false;
                    break;
                case "CUARTO":
                    wRes.Item1 = 4;
                    wRes.Item3 = false;
                    break;
                case "QUINTO":
                    wRes.Item1 = 5;
                    wRes.Item3 = false;
                    break;
                default:
                    wRes.Item1 = 1;
                    wRes.Item3 = false;
                    break;
            }
            wRes.Item2 = Utilerias.ObtenerDiaDeSemana(wNombreDia);
            return wRes;
        }
    }
}

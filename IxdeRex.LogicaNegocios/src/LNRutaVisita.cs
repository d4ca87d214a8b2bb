/*
 * Validates and saves route-visit records, and lists them for a user on a date, by wrapping the
 * RutasVisitas data calls in EResultado replies or entity lists. Insert and update follow the same
 * sequence. First a reflection pass runs over the properties of ERutaVisitaAgregar. Then
 * required-id checks append lines to one message, and the start and end times are normalized. Only
 * when no message has built up is the data call made. Every exception is caught, turned into an
 * error result or an empty list, and logged through LNBitacoras with the file name.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace IxdeRex.LogicaNegocios
{
    public static class LNRutaVisita
    {
        /// <summary>
        /// Agrega una RutaVisita a la base de datos
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="RutaVisita"></param>
        /// <returns></returns>
        public static EResultado AgregarRutaVisita(EToken Token, ESesion Sesion, ERutaVisitaAgregar RutaVisita)
        {
            // Every path below sets Exito, Info.Estado and Info.Mensaje on this reply before it is
            // returned, including the catch block.
            EResultado wResp = new EResultado();
            string wMsg = "";
            int wIdRutaVisita = 0;
            DataTable tblDatos = new DataTable();
            try
            {
                System.Type type = RutaVisita.GetType();

                PropertyInfo[] properties = typeof(ERutaVisitaAgregar).GetProperties();

                foreach (PropertyInfo prop in properties)
                {
                    // Builds a readable label by putting a space before each capital letter and
                    // trimming, e.g. IdRutaAgenda becomes "Id Ruta Agenda"; the 500 ms timeout
                    // bounds each regex run.
                    string name = System.Text.RegularExpressions.Regex.Replace(
                        prop.Name.Split('.').Last(),
                        "([A-Z])",
                        " $1",
                        System.Text.RegularExpressions.RegexOptions.Compiled,
                        TimeSpan.FromMilliseconds(500)
                    ).Trim();

                    System.Text.RegularExpressions.Regex _wPattern =
                       new System.Text.RegularExpressions.Regex(@"^(\d+)$",
                       System.Text.RegularExpressions.RegexOptions.None,
                       TimeSpan.FromMilliseconds(500));

                    if ((prop.GetType() == typeof(System.Int32) ||
                        prop.GetType() == typeof(System.Decimal)) &&
                        !_wPattern.IsMatch(prop.GetValue(type).ToString()))
                    {
                        wMsg += "El campo " + name + " solamente admite valores numéricos";
                    }
                }

                // A zero id counts as missing. Each failed check appends its own line, so the
                // message can list several problems at once, and any one of them blocks the
                // insert.
                if (RutaVisita.IdRutaAgenda == 0)
                {
                    wMsg += "El campo idRutaAgenda es obligatorio\n";
                }
                if (RutaVisita.IdCliente == 0)
                {
                    wMsg += "El campo idCliente es obligatorio\n";
                }
                // A null or DateTime.MinValue start time is stored as null. Any other value is
                // round-tripped through its current-culture text, which drops fractions of a
                // second, e.g. 10:15:30.750 comes back as 10:15:30.
                if (RutaVisita.FechaHoraInicioVisita == null || RutaVisita.FechaHoraInicioVisita == DateTime.MinValue)
                {
                    RutaVisita.FechaHoraInicioVisita = null;
                }
                else
                {
                    RutaVisita.FechaHoraInicioVisita = DateTime.Parse(RutaVisita.FechaHoraInicioVisita.ToString());
                }
                // Same rule for the end time.
                if (RutaVisita.FechaHoraFinVisita == null || RutaVisita.FechaHoraFinVisita == DateTime.MinValue)
                {
                    RutaVisita.FechaHoraFinVisita = null;
                }
                else
                {
                    RutaVisita.FechaHoraFinVisita = DateTime.Parse(RutaVisita.FechaHoraFinVisita.ToString());
                }

                // The data call is made only when no validation message has built up.
                if (wMsg == "")
                {
                    // The license and user come from the token, the coordinates are passed as
                    // float, and the returned integer is read as the new visit id.
                    wIdRutaVisita = RutasVisitas.AgregarRutaVisitaRetId(Token.IdLicencia, Token.IdUsuario,
                        RutaVisita.IdRutaAgenda, RutaVisita.IdCliente, RutaVisita.FechaHoraInicioVisita, (float)RutaVisita.LatInicioVisita, (float)RutaVisita.LonInicioVisita,
                        RutaVisita.FechaHoraFinVisita, (float)RutaVisita.LatFinVisita, (float)RutaVisita.LonFinVisita, RutaVisita.IdRutaVisitaApp);
                    // A positive id means success and is returned as text in Info.Mensaje, so
                    // callers read the new id from the message, e.g. 57 comes back as "57".
                    if (wIdRutaVisita > 0)
                    {
                        wResp.Exito = true;
                        wResp.Info.Estado = EstadoEntidad.Correcto;
                        wResp.Info.Mensaje = wIdRutaVisita.ToString();
                    }
                    else
                    {
                        // This branch is reached only with wMsg empty, so the error result carries
                        // no message text.
                        wResp.Exito = false;
                        wResp.Info.Estado = EstadoEntidad.Error;
                        wResp.Info.Mensaje = wMsg;
                    }
                }
                else
                {
                    wResp.Exito = false;
                    wResp.Info.Estado = EstadoEntidad.Error;
                    wResp.Info.Mensaje = wMsg;
                }
            }
            catch (Exception Ex)
            {
                // Any exception, including one from the date parsing or the data layer, becomes an
                // error result carrying the exception text and is logged with the token and
                // session.
                wResp.Exito = false;
                wResp.Info.Estado = EstadoEntidad.Error;
                wResp.Info.Mensaje = Ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNRutaVisita.cs");
            }

            return wResp;
        }

        /// <summary>
        /// Modifica una RutaVisita en la base de datos
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="RutaVisita"></param>
        /// <returns></returns>
        public static EResultado ModificarRutaVisita(EToken Token, ESesion Sesion, ERutaVisitaModificar RutaVisita)
        {
            EResultado wResp = new EResultado();
            string wMsg = "";
            bool wRetEjecuta;
            DataTable tblDatos = new DataTable();
            try
            {
                System.Type type = RutaVisita.GetType();

                PropertyInfo[] properties = typeof(ERutaVisitaAgregar).GetProperties();

                foreach (PropertyInfo prop in properties)
                {
                    // Same label building and reflection pass as the insert, again over the
                    // properties of ERutaVisitaAgregar.
                    string name = System.Text.RegularExpressions.Regex.Replace(
                        prop.Name.Split('.').Last(),
                        "([A-Z])",
                        " $1",
                       System.Text.RegularExpressions.RegexOptions.Compiled,
                       TimeSpan.FromMilliseconds(500)
                    ).Trim();

                    System.Text.RegularExpressions.Regex _wPattern =
                       new System.Text.RegularExpressions.Regex(@"^(\d+)$",
                       System.Text.RegularExpressions.RegexOptions.None,
                       TimeSpan.FromMilliseconds(500));

                    if ((prop.GetType() == typeof(System.Int32) ||
                        prop.GetType() == typeof(System.Decimal)) &&
                        !_wPattern.IsMatch(prop.GetValue(type).ToString()))
                    {
                        wMsg += "El campo " + name + " solamente admite valores numéricos";
                    }
                }

                // Besides the two ids the insert requires, an update also needs the visit id; zero
                // means missing.
                if (RutaVisita.IdRutaVisita == 0)
                {
                    wMsg += "El campo IdRutaVisita es obligatorio\n";
                }
                if (RutaVisita.IdRutaAgenda == 0)
                {
                    wMsg += "El campo idRutaAgenda es obligatorio\n";
                }
                if (RutaVisita.IdCliente == 0)
                {
                    wMsg += "El campo idCliente es obligatorio\n";
                }

                // As in the insert, a null or MinValue time is sent through as null.
                RutaVisita.FechaHoraInicioVisita = (RutaVisita.FechaHoraInicioVisita == null || RutaVisita.FechaHoraInicioVisita == DateTime.MinValue) ? (DateTime?)null : DateTime.Parse(RutaVisita.FechaHoraInicioVisita.ToString());
                RutaVisita.FechaHoraFinVisita = (RutaVisita.FechaHoraFinVisita == null || RutaVisita.FechaHoraFinVisita == DateTime.MinValue) ? (DateTime?)null : DateTime.Parse(RutaVisita.FechaHoraFinVisita.ToString());

                if (wMsg == "")
                {
                    // The update call returns a bool rather than an id, and true becomes the fixed
                    // success text below.
                    wRetEjecuta = RutasVisitas.ModificarRutaVisita(Token.IdLicencia, Token.IdUsuario, RutaVisita.IdRutaVisita,
                        RutaVisita.IdRutaAgenda, RutaVisita.IdCliente, RutaVisita.FechaHoraInicioVisita, (float)RutaVisita.LatInicioVisita, (float)RutaVisita.LonInicioVisita,
                        RutaVisita.FechaHoraFinVisita, (float)RutaVisita.LatFinVisita, (float)RutaVisita.LonFinVisita, RutaVisita.IdRutaVisitaApp);
                    if (wRetEjecuta)
                    {
                        wResp.Exito = true;
                        wResp.Info.Estado = EstadoEntidad.Correcto;
                        wResp.Info.Mensaje = "La ruta visita se modificó con éxito";
                    }
                    else
                    {
                        wResp.Exito = false;
                        wResp.Info.Estado = EstadoEntidad.Error;
                        wResp.Info.Mensaje = wMsg;
                    }
                }
                else
                {
                    wResp.Exito = false;
                    wResp.Info.Estado = EstadoEntidad.Error;
                    wResp.Info.Mensaje = wMsg;
                }
            }
            catch (Exception Ex)
            {
                wResp.Exito = false;
                wResp.Info.Estado = EstadoEntidad.Error;
                wResp.Info.Mensaje = Ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNRutaVisita.cs");
            }

            return wResp;
        }

        /// <summary>
        /// Lists the route visits for a date and a user id; the token supplies the license and the
        /// calling user, while idUsuario is passed as the user to filter by.
        /// </summary>
        public static List<ERutaVisita> ObtenerRutasVisitasPorFechaPorIdUsuarioVendedor(EToken Token, ESesion Sesion,
            DateTime FechaHora, int idUsuario)
        {
            List<ERutaVisita> wLista = new List<ERutaVisita>();
            try
            {
                DataTable tblDatos = RutasVisitas.ObtenerRutasVisitasPorFechaPorIdUsuarioAlta(Token.IdLicencia, Token.IdUsuario,
                    FechaHora, idUsuario);
                // A null or empty table yields an empty list; otherwise each row becomes one
                // ERutaVisita, in table order.
                if (tblDatos != null && tblDatos.Rows.Count > 0)
                {
                    foreach (DataRow dr in tblDatos.Rows)
                        wLista.Add(new ERutaVisita(dr));
                }
            }
            catch (Exception ex)
            {
                // On failure the list is cleared, so callers get an empty list rather than a
                // partial one, and the error is logged.
                wLista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRutaVisita.cs");
            }
            return wLista;
        }
    }
}

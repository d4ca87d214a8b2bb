/*
 * Reads and updates agenda route entries (ERutaAgenda) for a given user through the RutasAgenda
 * and Vendedores data classes. The three read methods share one path: they find the vendor rows
 * linked to idUsuario, query the agenda once per IdVendedor with a different filter (none, a date
 * range, or a modification time), and merge the rows into one list while skipping entries already
 * present. The two update methods collect validation messages, confirm the entry exists through
 * ObtenerRutaAgenda before writing, and report through an EResultado. Unexpected errors are logged
 * through LNBitacoras; the reads then return an empty list, and the updates carry the exception
 * message.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNRutaAgenda
    {
        public static List<ERutaAgenda> ObtenerRutasAgendaPorIdUsuarioVendedor(EToken Token, ESesion Sesion, int idUsuario)
        {
            // Entries from every vendor of the user end up in this one list, in vendor-then-row
            // order.
            List<ERutaAgenda> lista = new List<ERutaAgenda>();
            try
            {
                // A null Token or Sesion lands in the empty catch below, which returns an empty
                // list without logging.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // One user can map to several vendor rows, and each vendor is queried separately
                // below.
                DataTable dtVendedorAPPVR = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, idUsuario);
                int idVendedor = 0;

                if (dtVendedorAPPVR.Rows.Count > 0)
                {
                    
                    foreach (DataRow drVendedorAPPVR in dtVendedorAPPVR.Rows)
                    {
                        idVendedor = Convert.ToInt32(drVendedorAPPVR["IdVendedor"]);
                        // Returns all agenda entries of this vendor, with no date filter.
                        var dtRutaAgenda = RutasAgenda.ObtenerRutasAgendaPorIdVendedor(Token.IdLicencia, Token.IdUsuario, idVendedor);

                        if (dtRutaAgenda != null && dtRutaAgenda.Rows.Count > 0)
                        {
                            foreach (DataRow x in dtRutaAgenda.Rows)
                            {
                                // Whether a repeated entry is skipped depends on how ERutaAgenda
                                // defines equality, because a fresh instance is compared each
                                // time; the row is then built a second time for the Add.
                                if (!lista.Contains(new ERutaAgenda(x)))
                                    lista.Add(new ERutaAgenda(x));
                            }
                        }
                    }
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // Clearing discards the entries gathered from earlier vendors, so a failure for
                // any vendor returns an empty list rather than a partial one.
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRutaAgenda.cs");
            }
            return lista;
        }

        public static List<ERutaAgenda> ObtenerRutasAgendaPorFechasPorIdUsuarioVendedor(EToken Token, ESesion Sesion, DateTime FechaInicio, DateTime FechaFin, int idUsuario)
        {
            List<ERutaAgenda> lista = new List<ERutaAgenda>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtVendedorAPPVR = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, idUsuario);
                int idVendedor = 0;

                if (dtVendedorAPPVR.Rows.Count > 0)
                {
                    foreach (DataRow drVendedorAPPVR in dtVendedorAPPVR.Rows)
                    {
                        idVendedor = Convert.ToInt32(drVendedorAPPVR["IdVendedor"]);

                        // Uses the same vendor fan-out as above, but each query is limited to
                        // FechaInicio through FechaFin, and the null argument is passed to the
                        // store unchanged.
                        var dtRutaAgenda = RutasAgenda.ObtenerRutasAgenda(Token.IdLicencia, Token.IdUsuario, FechaInicio, FechaFin, null, idVendedor);

                        if (dtRutaAgenda != null && dtRutaAgenda.Rows.Count > 0)
                        {
                            foreach (DataRow x in dtRutaAgenda.Rows)
                            {
                                if (!lista.Contains(new ERutaAgenda(x)))
                                    lista.Add(new ERutaAgenda(x));
                            }
                        }
                    }
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRutaAgenda.cs");
            }
            return lista;
        }

        public static List<ERutaAgenda> ObtenerRutasAgendaPorFechaHoraModificacionPorIdUsuarioVendedor(EToken Token, ESesion Sesion, DateTime FechaHoraModificacion, int idUsuario)
        {
            List<ERutaAgenda> lista = new List<ERutaAgenda>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtVendedorAPPVR = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, idUsuario);
                int idVendedor = 0;

                if (dtVendedorAPPVR.Rows.Count > 0)
                {
                    foreach (DataRow drVendedorAPPVR in dtVendedorAPPVR.Rows)
                    {
                        idVendedor = Convert.ToInt32(drVendedorAPPVR["IdVendedor"]);

                        // Uses the same vendor fan-out, filtered by FechaHoraModificacion instead
                        // of a date range.
                        var dtRutaAgenda = RutasAgenda.ObtenerRutasAgendaPorFechaHoraModificacion(Token.IdLicencia, Token.IdUsuario, FechaHoraModificacion, idVendedor);

                        if (dtRutaAgenda != null && dtRutaAgenda.Rows.Count > 0)
                        {
                            foreach (DataRow x in dtRutaAgenda.Rows)
                            {
                                if (!lista.Contains(new ERutaAgenda(x)))
                                    lista.Add(new ERutaAgenda(x));
                            }
                        }
                    }
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRutaAgenda.cs");
            }
            return lista;
        }


        public static EResultado ModificarRutaAgenda(EToken Token, ESesion Sesion, ERutaAgendaModificar RutaAgenda)
        {
            // Validation text accumulates in mensaje; any text at all blocks the write and becomes
            // the returned message.
            EResultado r = new EResultado();
            string mensaje = "";
            bool actualizado = false;
            DataTable dtRutaAgenda = new DataTable();
            try
            {
                // Unlike the read methods, this one has no separate ArgumentNullException catch. A
                // null argument therefore reaches the general catch, which sets Exito false and
                // Estado Error, returns the exception text as the message and writes a log entry.
                if (Token == null || Sesion == null || RutaAgenda == null)
                    throw new ArgumentNullException(Token == null ? "Token" : RutaAgenda == null ? "RutaAgenda" : "Sesión");

                System.Type objTipo = RutaAgenda.GetType();
                System.Reflection.PropertyInfo[] props = typeof(ERutaAgendaModificar).GetProperties();
                foreach (var prop in props)
                {
                    string nomProp = Regex.Replace(prop.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    Regex reValidar = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal)) && !reValidar.IsMatch(prop.GetValue(objTipo).ToString()))
                    {
                        mensaje += "El campo " + nomProp + " solamente admite valores numéricos";
                    }
                }

                // Zero is the only value treated as missing for either id.
                if (RutaAgenda.IdRutaAgenda == 0)
                {
                    mensaje += "El campo idRutaAgenda es obligatorio\n";
                }

                if (RutaAgenda.IdRuta == 0)
                {
                    mensaje += "El campo IdRuta es obligatorio\n";
                }

                if (RutaAgenda.Fecha == null)
                {
                    mensaje += "El campo Fecha es obligatorio\n";
                }
                RutaAgenda.Fecha = DateTime.Parse(RutaAgenda.Fecha.ToString());
                RutaAgenda.FechaHoraInicioRuta = DateTime.Parse(RutaAgenda.FechaHoraInicioRuta.ToString());
                RutaAgenda.FechaHoraFinRuta = DateTime.Parse(RutaAgenda.FechaHoraFinRuta.ToString());

                // The existence check runs even when earlier fields failed, so all problems are
                // reported together; an unknown id adds "El IdRutaAgenda no existe".
                dtRutaAgenda = RutasAgenda.ObtenerRutaAgenda(Token.IdLicencia, Token.IdUsuario, RutaAgenda.IdRutaAgenda);

                if (dtRutaAgenda.Rows.Count <= 0)
                    mensaje += "El IdRutaAgenda no existe\n";

                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    // The coordinates are cast to float for the store call. A float keeps about
                    // seven significant digits, so if the source type is wider, a value such as
                    // 19.4326077 arrives as about 19.43261.
                    actualizado = RutasAgenda.ModificarRutaAgenda(Token.IdLicencia, Token.IdUsuario, RutaAgenda.IdRutaAgenda, RutaAgenda.IdRuta, RutaAgenda.Fecha, RutaAgenda.FechaHoraInicioRuta, (float)RutaAgenda.LatInicioRuta, (float)RutaAgenda.LonInicioRuta, RutaAgenda.FechaHoraFinRuta, (float)RutaAgenda.LatFinRuta, (float)RutaAgenda.LonFinRuta);

                    if (actualizado)
                    {
                        r.Exito = true;
                        r.Info.Estado = EstadoEntidad.Correcto;
                        r.Info.Mensaje = "La ruta agenda se modifico con éxito";
                    }
                    else
                    {
                        r.Exito = false;
                        r.Info.Estado = EstadoEntidad.Error;
                        r.Info.Mensaje = "Error al modificar la ruta agenda";
                    }
                }
                else
                {
                    r.Exito = false;
                    r.Info.Estado = EstadoEntidad.Error;
                    r.Info.Mensaje = mensaje;
                }
            }
            catch (Exception ex)
            {
                r.Exito = false;
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRutaAgenda.cs");
            }
            // This runs on both the normal path and the catch path, because no branch returns from
            // inside the try.
            dtRutaAgenda.Dispose();
            return r;
        }

        public static EResultado ModificarEstatusRutaAgenda(EToken Token, ESesion Sesion, int idRutaAgenda, int idEstatus)
        {
            // The table is created up front so that the Dispose at the end has an object even when
            // a null argument throws before the lookup assigns it.
            DataTable dtRutaAgenda = new DataTable();
            EResultado r = new EResultado();
            string mensaje = "";

            try
            {

                // A null Token or Sesion goes to the empty ArgumentNullException catch, so the
                // result is returned as newly constructed and nothing is logged.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The pattern accepts only unsigned digit strings, so on these int parameters it
                // rejects only negative values; for example, -3 becomes "-3" and fails the match.
                Regex regex = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));

                if (!regex.IsMatch(idRutaAgenda.ToString()))
                    mensaje += "El campo IdRutaAgenda solamente admite valores numéricos";

                if (!regex.IsMatch(idEstatus.ToString()))
                    mensaje += "El campo IdEstatus solamente admite valores numéricos";

                // Existence is checked even after a digit failure, so all messages are combined
                // into one.
                dtRutaAgenda = RutasAgenda.ObtenerRutaAgenda(Token.IdLicencia, Token.IdUsuario, idRutaAgenda);
                if (dtRutaAgenda.Rows.Count <= 0)
                    mensaje += "El IdRutaAgenda no existe\n";

                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    // On success only Exito and Estado are set; unlike ModificarRutaAgenda, no
                    // success message is written.
                    if (RutasAgenda.ModificarEstatusRutaAgenda(Token.IdLicencia, Token.IdUsuario, idRutaAgenda, idEstatus))
                    {
                        r.Exito = true;
                        r.Info.Estado = EstadoEntidad.Correcto;
                    }
                    else
                    {
                        r.Exito = false;
                        r.Info.Estado = EstadoEntidad.Error;
                        r.Info.Mensaje = "Error al actualizar el estatus de la ruta agenda";
                    }

                }
                else
                {
                    r.Exito = false;
                    r.Info.Estado = EstadoEntidad.Error;
                    r.Info.Mensaje = mensaje;
                }

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                r.Exito = false;
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRutaAgenda.ModificarEstatusRutaAgenda");
            }

            dtRutaAgenda.Dispose();

            return r;
        }
    }
}

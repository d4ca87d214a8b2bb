/*
 * Business-layer entry point for user notifications: it reads stored notifications through
 * data-access calls and maps each row into an entity, computes a list of on-the-fly alerts from
 * data checks, updates stored notification records, manages notification subscription groups, and
 * pushes real-time messages over a SignalR hub. Each public method first throws
 * ArgumentNullException for a missing Token or Sesion and catches it locally, so callers get an
 * empty list, an empty object, null or false instead of an exception; other failures are logged
 * through LNBitacoras. The push methods hand work to a background task that calls Notificar, which
 * opens one hub connection per message, logs in, invokes the hub method, logs out and closes.
 */
using IxdeRex.Entidades;
using IdentidadesWeb.Entidades;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Infrastructure;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// The class holds no fields, so every call depends only on its arguments and on the data
    /// layer, and calls from different threads share no state here.
    /// </summary>
    public static class LNNotificaciones
    {
        /// <summary>
        /// Maps every row returned for the token's license and user, the given role, the session's
        /// company and the date range into an EvwNotificacion. A missing Token or Sesion, a null or
        /// empty table, or any exception all yield an empty list, and only the exception case is
        /// logged.
        /// </summary>
        public static List<EvwNotificacion> ObtenerPorUsuarioPorEmpresa(EToken Token, ESesion Sesion, int IdRol, DateTime FechaInicial, DateTime FechaFinal)
        {
            List<EvwNotificacion> Notificaciones = new List<EvwNotificacion>();

            try
            {
                // The throw exists only to reach the matching catch below; when both are null the
                // parameter name reported is "Token".
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtNotificaciones = IxdeRex.Notificaciones.ObtenerNotificacionesDelDia(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa, FechaInicial, FechaFinal);

                // Without rows the initial empty list is returned, never null.
                if (dtNotificaciones != null && dtNotificaciones.Rows.Count > 0)
                    Notificaciones = (from DataRow dr in dtNotificaciones.AsEnumerable() select new EvwNotificacion(dr)).ToList();
            }
            catch (ArgumentNullException) { Notificaciones.Clear(); }
            catch (Exception ex)
            {
                // ToList assigns only after mapping every row, so a failure midway leaves the
                // initial list; clearing keeps the empty-list result explicit either way.
                Notificaciones.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.Obtener");
            }

            return Notificaciones;
        }

        /// <summary>
        /// Returns the first row for the id mapped into an EvwNotificacion; when no row exists,
        /// arguments are missing or the call fails, it returns a freshly constructed empty
        /// EvwNotificacion rather than null, so callers cannot tell "not found" from failure with a
        /// null check. Only the token's license and user and the id reach the data layer; the
        /// session's company is not sent.
        /// </summary>
        public static EvwNotificacion Obtener(EToken Token, ESesion Sesion, int IdNotificacion)
        {
            EvwNotificacion notificacion = new EvwNotificacion();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtNotificacion = IxdeRex.Notificaciones.ObtenerNotificacion(Token.IdLicencia, Token.IdUsuario, IdNotificacion);

                if (dtNotificacion != null && dtNotificacion.Rows.Count > 0)
                    notificacion = new EvwNotificacion(dtNotificacion.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.Obtener");
            }

            return notificacion;
        }

        /// <summary>
        /// Builds alerts that are not read from stored notifications but computed now from five
        /// checks: ObtenerVendedoresDuplicados, CountProductosRepetidos, ObtenerCajasSinVendedor,
        /// ObtenerNumeroVentasNoFacturadas over the last 72 hours, and configurations whose
        /// UsaDisenador is false. Each hit adds one EvwNotificacion with action Revisar, except the
        /// last, whose action depends on the deadline argument. An exception in any check discards
        /// everything gathered so far and returns an empty list.
        /// </summary>
        public static List<EvwNotificacion> ObtenerPersonalizadas(EToken Token, ESesion Sesion, int IdRol, DateTime FechaHoraFinConvivenciaFormatosRTM)
        {
            List<EvwNotificacion> Notificaciones = new List<EvwNotificacion>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");


                // i is the IdNotificacion given to the next alert and grows only when one is
                // added, so ids are list positions, not database ids; for example, if only the
                // product and sales checks hit, they get ids 0 and 1.
                int i = 0;
                // The table is used without a null check, so a null result would throw and,
                // through the general catch, empty the whole list.
                DataTable dtVendedoresDuplicados = Vendedores.ObtenerVendedoresDuplicados(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa, false);
                if (dtVendedoresDuplicados.Rows.Count > 0)
                {
                    // The company id comes from the first duplicate row rather than from the
                    // session.
                    EvwNotificacion notifVendedores = new EvwNotificacion()
                    {
                        IdNotificacion = i,
                        Entidad = new EntidadNotificacion()
                        {
                            IdEntidadNotificacion = (int)EEntidadNotificacion.Vendedores,
                        },
                        Empresa = new EEmpresaNotificacion()
                        {
                            IdEmpresa = Convert.ToInt32(dtVendedoresDuplicados.Rows[0]["IdEmpresa"]),
                        },                        
                        EAccion = EAccionNotificacion.Revisar,
                    };
                    Notificaciones.Add(notifVendedores);
                    i++;
                }


                // Only the count matters here; any positive number produces a single alert tagged
                // with the session's company.
                int numProductosRepetidos = Productos.CountProductosRepetidos(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa, false);
                if (numProductosRepetidos > 0)
                {
                    EvwNotificacion notifProductosDuplicados = new EvwNotificacion()
                    {
                        IdNotificacion = i,
                        Entidad = new EntidadNotificacion()
                        {
                            IdEntidadNotificacion = (int)EEntidadNotificacion.ProductosDuplicados,
                        },
                        Empresa = new EEmpresaNotificacion()
                        {
                            IdEmpresa = Sesion.IdEmpresa,
                        },
                        
                        EAccion = EAccionNotificacion.Revisar
                    };
                    Notificaciones.Add(notifProductosDuplicados);
                    i++;
                }

                DataTable dtCajasSinVendedor = LNCaja.ObtenerCajasSinVendedor(Token, Sesion, Sesion.IdEmpresa);
                // Same pattern as the seller check: one alert if any row exists, tagged with the
                // company found in the first row.
                if (dtCajasSinVendedor.Rows.Count > 0)
                {
                    EvwNotificacion notifCajaSinVendedor = new EvwNotificacion()
                    {
                        IdNotificacion = i,
                        Entidad = new EntidadNotificacion()
                        {
                            IdEntidadNotificacion = (int)EEntidadNotificacion.VendedorCaja                            
                        },
                        Empresa = new EEmpresaNotificacion()
                        {
                            IdEmpresa = Convert.ToInt32(dtCajasSinVendedor.Rows[0]["IdEmpresa"])
                        },
                        
                        EAccion = EAccionNotificacion.Revisar
                    };
                    Notificaciones.Add(notifCajaSinVendedor);
                    i++;
                }
                // The table is released once its first row has been read; nothing below refers to
                // it again.
                dtCajasSinVendedor.Dispose();


                // ventas pendientes de facturar
                var grupoVentasPendientesFacturar = Grupos.Obtener(Token, Sesion, Sesion.IdEmpresa, "Ventas Pendientes de Facturar", Sesion.IdUsuario);
                // The window is the 72 hours ending now, in local time; called at 10:00 on a
                // Friday, it counts sales from 10:00 on the preceding Tuesday.
                int ventasPF = LNPedido.ObtenerNumeroVentasNoFacturadas(Token, Sesion, DateTime.Now.AddHours(-72), DateTime.Now, Sesion.IdEmpresa);
                if (ventasPF > 0)
                {
                    // Unlike the enum-based alerts, the entity id is looked up by the name
                    // "Venta".
                    int idEntidadVenta = EntidadesNotificacion.ObtenerIdPorNombreEntidad(Token.IdLicencia, Token.IdUsuario, "Venta");
                    EvwNotificacion notifVentasPF = new EvwNotificacion()
                    {
                        IdNotificacion = i,
                        Entidad = new EntidadNotificacion()
                        {
                            IdEntidadNotificacion = idEntidadVenta,
                        },
                        Empresa = new EEmpresaNotificacion()
                        {
                            IdEmpresa = Sesion.IdEmpresa
                        },
                        EAccion = EAccionNotificacion.Revisar
                    };
                    Notificaciones.Add(notifVentasPF);
                    i++;
                } else
                {
                    // With no pending sales, the stored notification for this company keyed by
                    // entity Ventas, priority Alta, type Notificacion and action Revisar is
                    // deleted through the data layer, and no alert is added to the list.
                    IxdeRex.Notificaciones.EliminarNotificacion(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, (int)EEntidadNotificacion.Ventas, (int)EPrioridadNotificacion.Alta, (int)ETipoNotificacion.Notificacion, (int)EAccionNotificacion.Revisar);
                }

                // formatos RTM (DEPRECADOS)
                var conf = LNConfiguracionCFDs.ObtenerConfiguracionesCDFsPorIdEmpresa(Token, Sesion, IdRol, Sesion.IdEmpresa, false);
                // One alert is raised if at least one configuration has UsaDisenador false; an
                // empty configuration list raises none.
                if (conf.Any(c => !c.UsaDisenador))
                {
                    // Like the sales alert, its entity id is resolved by name, here "Conceptos".
                    int idEntidadConcepto = EntidadesNotificacion.ObtenerIdPorNombreEntidad(Token.IdLicencia, Token.IdUsuario, "Conceptos");
                    // Action and message both depend on whether now is past
                    // FechaHoraFinConvivenciaFormatosRTM: with a deadline at midnight starting
                    // some day, a call one hour later gets Revisar and the past-tense text, while
                    // a call the evening before gets RevisarProximamente and the advisory text.
                    // ToShortDateString formats the date with the current thread culture.
                    EvwNotificacion notifCfRTM = new EvwNotificacion()
                    {
                        IdNotificacion = i,
                        Entidad = new EntidadNotificacion()
                        {
                            IdEntidadNotificacion = idEntidadConcepto,
                        },
                        Empresa = new EEmpresaNotificacion()
                        {
                            IdEmpresa = Sesion.IdEmpresa
                        },
                        EAccion = (DateTime.Now > FechaHoraFinConvivenciaFormatosRTM) ? EAccionNotificacion.Revisar : EAccionNotificacion.RevisarProximamente,
                        Mensaje = (DateTime.Now > FechaHoraFinConvivenciaFormatosRTM) 
                            ? $"Existen conceptos que usan formato RTM, la fecha límite de convivencia fue el {FechaHoraFinConvivenciaFormatosRTM.ToShortDateString()}, por lo que se requiere hacer el cambio al diseñador de formatos."
                            : $"Existen conceptos que usan formato RTM, se sugiere hacer el cambio al diseñador de formatos. La fecha límite para realizar el cambio es el {FechaHoraFinConvivenciaFormatosRTM.ToShortDateString()}."
                    };
                    Notificaciones.Add(notifCfRTM);
                    i++;
                }
            }
            catch (ArgumentNullException) { Notificaciones.Clear(); }
            catch (Exception ex)
            {
                Notificaciones.Clear();
                // Any failure above, including in the lookups of other components, is logged under
                // the ObtenerInconsistencias tag.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.ObtenerInconsistencias");
            }
            return Notificaciones;
        }

        /// <summary>
        /// Sends the enum's integer value as the new status and returns the data layer's bool;
        /// missing arguments or an exception give false, and only the exception is logged.
        /// </summary>
        public static bool ActualizarEstatus(EToken Token, ESesion Sesion, int IdNotificacion, EEstatusNotificacion Estatus)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                return IxdeRex.Notificaciones.ActualizarEstastusNotificacion(Token.IdLicencia, Token.IdUsuario, IdNotificacion, Convert.ToInt32(Estatus));
            }
            catch (ArgumentNullException) { return false; }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.ActualizarEstatus");
                return false;
            }
        }

        /// <summary>
        /// Converts each enum to its integer value and scopes the update to the session's company;
        /// the data layer's bool is returned as is, with false on missing arguments or on a logged
        /// exception.
        /// </summary>
        public static bool ActualizarNotificacionDocumento(EToken Token, ESesion Sesion, EEntidadNotificacion Entidad, EPrioridadNotificacion Prioridad, ETipoNotificacion Tipo, EAccionNotificacion Accion)
        {            
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                return IxdeRex.Notificaciones.ActualizarNotificacionDocumento(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, Convert.ToInt32(Entidad), Convert.ToInt32(Prioridad), Convert.ToInt32(Tipo), Convert.ToInt32(Accion));
            }
            catch (ArgumentNullException) { return false; }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.Obtener");
                return false;
            }
        }

        /// <summary>
        /// Unlike ActualizarNotificacionDocumento, the company comes from IdEmpresa instead of the
        /// session, and a Mensaje is stored too. The data layer returns an integer, and any value
        /// above zero is reported as success.
        /// </summary>
        public static bool ActualizarNotificacion(EToken Token, ESesion Sesion, int IdEmpresa, EEntidadNotificacion Entidad, EPrioridadNotificacion Prioridad, ETipoNotificacion Tipo, EAccionNotificacion Accion, string Mensaje)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // accion va antes que mensaje por que el método Sql verifica por ese orden, y no por nombre de parámetro
                return IxdeRex.Notificaciones.ActualizarNotificacion(Token.IdLicencia, Token.IdUsuario, IdEmpresa, Convert.ToInt32(Entidad), Convert.ToInt32(Prioridad), Convert.ToInt32(Tipo), Convert.ToInt32(Accion), Mensaje) > 0;
            }
            catch (ArgumentNullException) { return false; }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.Obtener");
                return false;
            }
        }

        /// <summary>
        /// Updates the stored notification and gets back its id, reads it again through Obtener,
        /// then pushes it to DramelinHub addressed to the notification's IdUsuarioAlta. The push
        /// runs on a separate task, so this method returns before the hub is contacted and never
        /// reports whether delivery worked.
        /// </summary>
        public static void NotificarDocumentosEnviados(EToken Token, ESesion Sesion, EEntidadNotificacion Entidad, EPrioridadNotificacion Prioridad, ETipoNotificacion Tipo, EAccionNotificacion Accion)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                int IdNotificacion = IxdeRex.Notificaciones.ActualizarNotificacionDocumentoRetId(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, Convert.ToInt32(Entidad), Convert.ToInt32(Prioridad), Convert.ToInt32(Tipo), Convert.ToInt32(Accion));
                // Obtener never returns null, so when the read fails the push below still runs,
                // carrying an empty EvwNotificacion.
                EvwNotificacion Notificacion = LNNotificaciones.Obtener(Token, Sesion, IdNotificacion);
                // Because Notificar is async void, its exceptions never reach this catch; the
                // catch only covers evaluating the arguments, such as reading
                // Notificacion.IdUsuarioAlta.
                new Task(() => {
                    try
                    {
                        LNNotificaciones.Notificar(Token, Sesion, MelriVikHubs.DramelinHub, Notificacion.IdUsuarioAlta, "NotificarDocumentosEnviados", Notificacion);
                    }
                    catch (Exception) { }
                }).Start();                
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.NotificarDocumentosEnviados");
            }
        }

        /// <summary>
        /// Pushes the payment result to ClipHub, addressed to the payment's IdUsuarioAlta, on a
        /// background task. A null Pago throws when the argument is read inside the task and is
        /// swallowed there, so nothing is sent and nothing is logged.
        /// </summary>
        public static void NotificarRespuestaPagoCLIP(EToken Token, ESesion Sesion, EPagoTerminalBancaria Pago)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                new Task(() => {
                    try
                    {
                        LNNotificaciones.Notificar(Token, Sesion, MelriVikHubs.ClipHub, Pago.IdUsuarioAlta, "NotificarRespuestaPago", Pago);
                    }
                    catch (Exception) { }
                }).Start();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.NotificarRespuestaPagoCLIP");
            }
        }

        /// <summary>
        /// Pushes a progress snapshot to DramelinHub for the session's user, throttled so that long
        /// runs do not send one message per record; the filter is evaluated inside the task, not at
        /// the call.
        /// </summary>
        public static void NotificarProgreso(EToken Token, ESesion Sesion, Progreso Progreso)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // mandar notificaciones solamente cada N registros, pero no pasar de 200 notificaciones (evitar el overflow en el buffer de mensajes)
                // o si hubo alguna cancelacion
                new Task(() => {
                    try
                    {
                        // A message is sent when any step says "Cancelado", or when the throttle
                        // does not apply: a total of 200 or fewer, zero processed, processed equal
                        // to the total, or processed a multiple of TotalRegistros / 200 in integer
                        // division. With 1000 records the step is 5, so updates go out at 0, 5,
                        // 10, ..., 1000, 201 in all; with 250 the step is 1, so every record is
                        // sent.
                        if (Progreso != null && (
                                (!(Progreso.TotalRegistros > 200 && Progreso.RegistrosProcesados != 0 && Progreso.RegistrosProcesados % (Progreso.TotalRegistros / 200) != 0 && Progreso.RegistrosProcesados != Progreso.TotalRegistros))
                                || Progreso.Pasos.Any(p => p.Mensaje == "Cancelado")
                           ))
                            LNNotificaciones.Notificar(Token, Sesion, MelriVikHubs.DramelinHub, Sesion.IdUsuario, "NotificarProgreso", Progreso);
                    }
                    catch (Exception) { }
                }).Start();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.NotificarProgreso");
            }
        }

        /// <summary>
        /// Pushes the bitacoraTimbrado entry to DramelinHub for the session's user on a background
        /// task; the entry is passed as given, and any failure inside the task is swallowed.
        /// </summary>
        public static void NotificarEstatusDocumento(EToken Token, ESesion Sesion, EBitacoraTimbrado bitacoraTimbrado)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                new Task(() => {
                    try
                    {
                        LNNotificaciones.Notificar(Token, Sesion, MelriVikHubs.DramelinHub, Sesion.IdUsuario, "NotificarEstatusDocumento", bitacoraTimbrado);
                    }
                    catch (Exception) { }
                }).Start();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.NotificarEstatusDocumento");
            }
        }

        /// <summary>
        /// Asks DramelinHub to run UnirseAlGrupo with IdUsuarioSuscrito, Grupo and IdEmpresa,
        /// logging into the hub as IdUsuarioSuscrito rather than the session's user. Unlike the
        /// other push methods there is no try inside the task; Notificar handles its own errors.
        /// </summary>
        public static void UnirseAlGrupo(EToken Token, ESesion Sesion, int IdUsuarioSuscrito, string Grupo, int IdEmpresa)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Task.Run(() => LNNotificaciones.Notificar(Token, Sesion, MelriVikHubs.DramelinHub, IdUsuarioSuscrito, "UnirseAlGrupo", IdUsuarioSuscrito, Grupo, IdEmpresa));
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.UnirseAlGrupo");
            }
        }

        /// <summary>
        /// Same as UnirseAlGrupo but sends only the group name, with no company id, so Notificar
        /// takes its one-argument branch.
        /// </summary>
        public static void DejarGrupo(EToken Token, ESesion Sesion, int IdUsuarioSuscrito, string Grupo)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Task.Run(() => LNNotificaciones.Notificar(Token, Sesion, MelriVikHubs.DramelinHub, IdUsuarioSuscrito, "DejarGrupo", Grupo));
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.DejarGrupo");
            }
        }

        /// <summary>
        /// Sends one hub call over a connection opened just for it: start, Login as IdUsuario, the
        /// requested method with Token and Sesion placed before Datos, Logout, then stop and
        /// dispose in the finally. Being async void, it cannot be awaited and callers learn nothing
        /// of its outcome; a failed start is ignored, and other errors are written with
        /// Sql.RegistrarError. Token is non-null when that catch runs, because a null Token leaves
        /// through the first catch.
        /// </summary>
        private static async void Notificar(EToken Token, ESesion Sesion, MelriVikHubs Hub, int IdUsuario, string MetodoHub, params object[] Datos)
        {
            HubConnection hubConexion = null;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The hub URL is built with exactly one slash before "MelriVikHubs", whether or not
                // the configured base URL already ends with one.
                string Servidor = Utilerias.UrlMelriVikHubs.EndsWith("/", StringComparison.InvariantCultureIgnoreCase) ? Utilerias.UrlMelriVikHubs : Utilerias.UrlMelriVikHubs + "/";
                hubConexion = new HubConnection(Servidor + "MelriVikHubs");
                // The proxy name is the enum member's name, so renaming a MelriVikHubs member
                // changes which server hub is addressed.
                IHubProxy hubProxy = hubConexion.CreateHubProxy(Hub.ToString());

                // The handler is static and receives only the exception, which is why it logs with
                // fixed ids instead of the token's.
                hubConexion.Error += HubConexion_Error;

                // With ConfigureAwait(false) the continuations do not return to any captured
                // synchronization context.
                await hubConexion.Start().ConfigureAwait(false);
                // Login runs before the requested method and Logout after it, all with the same
                // IdUsuario; if any of these calls fails, the remaining ones are skipped and the
                // finally still closes the connection.
                await hubProxy.Invoke("Login", Token, Sesion, IdUsuario).ConfigureAwait(false);

                // Datos is spread into separate arguments after Token and Sesion; passing the
                // array itself would send it as a single argument. Lengths 0 through 13 are
                // covered; with 14 or more no method is invoked, yet Login and Logout still run.
                // UnirseAlGrupo, for instance, lands in case 3.
                switch (Datos.Length)
                {
                    case 0:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion).ConfigureAwait(false);
                        break;
                    case 1:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0]).ConfigureAwait(false);
                        break;
                    case 2:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1]).ConfigureAwait(false);
                        break;
                    case 3:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2]).ConfigureAwait(false);
                        break;
                    case 4:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3]).ConfigureAwait(false);
                        break;
                    case 5:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3], Datos[4]).ConfigureAwait(false);
                        break;
                    case 6:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3], Datos[4], Datos[5]).ConfigureAwait(false);
                        break;
                    case 7:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3], Datos[4], Datos[5], Datos[6]).ConfigureAwait(false);
                        break;
                    case 8:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3], Datos[4], Datos[5], Datos[6], Datos[7]).ConfigureAwait(false);
                        break;
                    case 9:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3], Datos[4], Datos[5], Datos[6], Datos[7], Datos[8]).ConfigureAwait(false);
                        break;
                    case 10:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3], Datos[4], Datos[5], Datos[6], Datos[7], Datos[8], Datos[9]).ConfigureAwait(false);
                        break;
                    case 11:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3], Datos[4], Datos[5], Datos[6], Datos[7], Datos[8], Datos[9], Datos[10]).ConfigureAwait(false);
                        break;
                    case 12:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3], Datos[4], Datos[5], Datos[6], Datos[7], Datos[8], Datos[9], Datos[10], Datos[11]).ConfigureAwait(false);
                        break;
                    case 13:
                        await hubProxy.Invoke(MetodoHub, Token, Sesion, Datos[0], Datos[1], Datos[2], Datos[3], Datos[4], Datos[5], Datos[6], Datos[7], Datos[8], Datos[9], Datos[10], Datos[11], Datos[12]).ConfigureAwait(false);
                        break;
                }
                await hubProxy.Invoke("Logout", Token, Sesion, IdUsuario).ConfigureAwait(false);
            }
            catch (ArgumentNullException) { return; }
            catch (StartException) { return; } // no hacer nada si no se pudo conectar con el hub, es una funcionalidad extra
            catch (Exception ex) { Sql.RegistrarError(Token.IdLicencia, Token.IdUsuario, ex.Message, ex.ToString(), "LNNotificaciones.Notificar"); }
            finally
            {
                // Stop and Dispose run on every exit path; the null-conditional covers the path
                // where the null check threw before a connection was created.
                hubConexion?.Stop();                
                hubConexion?.Dispose();
            }
        }

        /// <summary>
        /// Connection errors raised by the client are written with fixed ids 0 and 1, since no
        /// token is in scope here.
        /// </summary>
        private static void HubConexion_Error(Exception ex) { Sql.RegistrarError(0, 1, ex.Message, ex.ToString(), "LNNotificaciones.HubConexion_Error"); }

        /// <summary>
        /// Manages a user's subscriptions to a named notification group within a company, following
        /// the same pattern as the outer class: null check, data-layer call, row mapping and
        /// logging on failure.
        /// </summary>
        public static class Grupos
        {
            /// <summary>
            /// Lists the subscriptions of IdUsuarioSuscrito within IdEmpresa; returns an empty list
            /// when there are none, arguments are missing or the call fails.
            /// </summary>
            public static List<EGrupoSuscriptorNotificacion> Obtener(EToken Token, ESesion Sesion, int IdEmpresa, int IdUsuarioSuscrito)
            {
                List<EGrupoSuscriptorNotificacion> Grupos = new List<EGrupoSuscriptorNotificacion>();

                try
                {
                    if (Token == null || Sesion == null)
                        throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                    
                    DataTable dtSuscripciones = IxdeRex.Notificaciones.ObtenerGrupoSuscriptorNotificacion(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdUsuarioSuscrito);

                    if (dtSuscripciones != null && dtSuscripciones.Rows.Count > 0)
                        Grupos = (from DataRow dr in dtSuscripciones.AsEnumerable() select new EGrupoSuscriptorNotificacion(dr)).ToList();
                }
                catch (ArgumentNullException) { Grupos.Clear(); }
                catch (Exception ex)
                {
                    Grupos.Clear();
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.Grupos.Obtener");
                }

                return Grupos;
            }

            /// <summary>
            /// Overload without a company: lists the user's subscriptions through the data layer's
            /// three-argument call, otherwise behaving like the overload above.
            /// </summary>
            public static List<EGrupoSuscriptorNotificacion> Obtener(EToken Token, ESesion Sesion, int IdUsuarioSuscrito)
            {
                List<EGrupoSuscriptorNotificacion> Grupos = new List<EGrupoSuscriptorNotificacion>();

                try
                {
                    if (Token == null || Sesion == null)
                        throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                    
                    DataTable dtSuscripciones = IxdeRex.Notificaciones.ObtenerGrupoSuscriptorNotificacion(Token.IdLicencia, Token.IdUsuario, IdUsuarioSuscrito);

                    if (dtSuscripciones != null && dtSuscripciones.Rows.Count > 0)
                        Grupos = (from DataRow dr in dtSuscripciones.AsEnumerable() select new EGrupoSuscriptorNotificacion(dr)).ToList();
                }
                catch (ArgumentNullException) { Grupos.Clear(); }
                catch (Exception ex)
                {
                    Grupos.Clear();
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.Grupos.Obtener");
                }

                return Grupos;
            }

            /// <summary>
            /// Looks up one subscription by company, group name and user and returns the first row,
            /// or null when none is found, arguments are missing or the call fails; unlike the
            /// notification Obtener, callers must check for null. ObtenerPersonalizadas calls it
            /// for the "Ventas Pendientes de Facturar" group.
            /// </summary>
            public static EGrupoSuscriptorNotificacion Obtener(EToken Token, ESesion Sesion, int IdEmpresa, string Grupo, int IdUsuarioSuscrito)
            {
                EGrupoSuscriptorNotificacion Grupos = null;

                try
                {
                    if (Token == null || Sesion == null)
                        throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                    DataTable dtSuscripciones = IxdeRex.Notificaciones.ObtenerGrupoSuscriptorNotificacion(Token.IdLicencia, Token.IdUsuario, IdEmpresa, Grupo, IdUsuarioSuscrito);

                    if (dtSuscripciones != null && dtSuscripciones.Rows.Count > 0)
                        Grupos = new EGrupoSuscriptorNotificacion(dtSuscripciones.Rows[0]);
                }
                catch (ArgumentNullException) { }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.Grupos.Obtener");
                }

                return Grupos;
            }

            /// <summary>
            /// Validates the group, inserts it and reports through EResultado. All three checks run
            /// before returning, so each problem adds its own line: IdEmpresa 0 and a blank Grupo
            /// give two messages and no database call. On success the new id is written back into
            /// the caller's Grupo object and the operation is logged with the group serialized to
            /// JSON.
            /// </summary>
            public static EResultado Agregar(EToken Token, ESesion Sesion, EGrupoSuscriptorNotificacion Grupo)
            {
                EResultado Res = new EResultado();

                try
                {
                    // Reports the first missing argument in the order Token, Grupo, Sesión; the
                    // caught exception's message becomes Res.Info.Mensaje.
                    if (Token == null || Grupo == null || Sesion == null)
                        throw new ArgumentNullException(Token == null ? "Token" : Grupo == null ? "Grupo" : "Sesión");

                    if (Grupo.IdEmpresa <= 0) Res.Info.Mensaje += "La empresa no es válida.\n";
                    if (string.IsNullOrWhiteSpace(Grupo.Grupo)) Res.Info.Mensaje += "El Grupo no es válido.\n";
                    if (Grupo.IdUsuarioSuscrito <= 0) Res.Info.Mensaje += "El Usuario suscrito no es válido.\n";

                    // Any accumulated validation text stops the method here, before the data layer
                    // is called.
                    if (!string.IsNullOrWhiteSpace(Res.Info.Mensaje.ToString()))
                    {
                        Res.Exito = false;
                        return Res;
                    }

                    // Vigencia is stored with the subscription; the returned id must be positive
                    // to count as success.
                    int IdGrupo = IxdeRex.Notificaciones.AgregarGrupoSuscriptorNotificacion(Token.IdLicencia, Token.IdUsuario, Grupo.IdEmpresa, Grupo.Grupo, Grupo.IdUsuarioSuscrito, Grupo.Vigencia);

                    if (IdGrupo > 0)
                    {
                        Res.Exito = true;
                        Grupo.IdGrupoSuscriptorNotificacion = IdGrupo;
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNNotificaciones.Grupos.Agregar", "El usuario :" + Token.IdUsuario + "se suscribió al grupo:\n\n" + JsonConvert.SerializeObject(Grupo));
                    }
                    else
                    {
                        Res.Exito = false;
                        Res.Info.Mensaje = "Ocurrió un error al agregar el Grupo. Consulte la bitácora de errores para más detalles.";
                    }
                }
                catch (ArgumentNullException ex) { Res.Info.Estado = EstadoEntidad.ADVERTENCIA; Res.Info.Mensaje = ex.Message; }
                catch (InvalidOperationException ex) { Res.Info.Estado = EstadoEntidad.ADVERTENCIA; Res.Info.Mensaje = ex.Message; }
                catch (Exception ex)
                {
                    // Unexpected errors are logged and replaced by a generic message pointing to
                    // the error log; no catch sets Exito, so it keeps whatever value EResultado
                    // starts with.
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.Grupos.Agregar");
                    Res.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    Res.Info.Mensaje = "Ocurrió un error al agregar el Grupo. Consulte la bitácora de errores para más detalles.";
                }

                return Res;
            }

            /// <summary>
            /// Mirrors the validation and error handling of Agregar, but deletes by company, group
            /// name and user, and the data layer answers with a bool instead of an id, so nothing
            /// is written back to Grupo.
            /// </summary>
            public static EResultado Eliminar(EToken Token, ESesion Sesion, EGrupoSuscriptorNotificacion Grupo)
            {
                EResultado Res = new EResultado();

                try
                {
                    if (Token == null || Grupo == null || Sesion == null)
                        throw new ArgumentNullException(Token == null ? "Token" : Grupo == null ? "Grupo" : "Sesión");

                    if (Grupo.IdEmpresa <= 0) Res.Info.Mensaje += "La empresa no es válida.\n";
                    if (string.IsNullOrWhiteSpace(Grupo.Grupo)) Res.Info.Mensaje += "El Grupo no es válido.\n";
                    if (Grupo.IdUsuarioSuscrito <= 0) Res.Info.Mensaje += "El Usuario suscrito no es válido.\n";

                    if (!string.IsNullOrWhiteSpace(Res.Info.Mensaje.ToString()))
                    {
                        Res.Exito = false;
                        return Res;
                    }

                    bool IdGrupo = IxdeRex.Notificaciones.EliminarGrupoSuscriptorNotificacion(Token.IdLicencia, Token.IdUsuario, Grupo.IdEmpresa, Grupo.Grupo, Grupo.IdUsuarioSuscrito);

                    if (IdGrupo)
                    {
                        Res.Exito = true;
                        // The operation log records the group as JSON along with the token's user
                        // id.
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNNotificaciones.Grupos.Eliminar", "El usuario :" + Token.IdUsuario + "se suscribió al grupo:\n\n" + JsonConvert.SerializeObject(Grupo));
                    }
                    else
                    {
                        Res.Exito = false;
                        Res.Info.Mensaje = "Ocurrió un error al eliminar el Grupo. Consulte la bitácora de errores para más detalles.";
                    }
                }
                catch (ArgumentNullException ex) { Res.Info.Estado = EstadoEntidad.ADVERTENCIA; Res.Info.Mensaje = ex.Message; }
                catch (InvalidOperationException ex) { Res.Info.Estado = EstadoEntidad.ADVERTENCIA; Res.Info.Mensaje = ex.Message; }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.Grupos.Eliminar");
                    Res.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    Res.Info.Mensaje = "Ocurrió un error al eliminar el Grupo. Consulte la bitácora de errores para más detalles.";
                }

                return Res;
            }
        }
    }
}

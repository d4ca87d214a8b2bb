/*
 * Handles the business rules for total inventories. Each public method checks Token and Sesion,
 * then passes the token's license and user ids to the matching Inventarios.InventariosTotales data
 * call. It turns the returned DataTable rows into entity objects and records successful writes in
 * the operation log through LNBitacoras. Read methods give back an empty list, a blank entity or a
 * flag instead of throwing, and most unexpected exceptions go to the error log. Write methods
 * return an EResultado whose Info.Mensaje gathers validation text; AgregarModificar sends updates
 * through Modificar, which reloads the stored record with the single-id Obtener before saving.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using IxdeRex.Entidades;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// The class must stay static and non-nested because it also declares the ToImprimible
    /// extension method at the end.
    /// </summary>
    public static class LNInventariosTotales
    {
        /// <summary>
        /// Loads every total inventory for a company, warehouse and date range, then fills Detalles
        /// and DetallesCaptura from two bulk queries that use the same filters, instead of one
        /// query per inventory. A null Token or Sesion returns an empty list without logging. Any
        /// other exception is logged, and the list built so far is returned, so a failure in a
        /// detail query can return inventories whose detail lists were never assigned.
        /// </summary>
        public static List<EInventarioTotal> Obtener(EToken Token, ESesion Sesion, int IdEmpresa, int IdAlmacen, DateTime FechaInicial, DateTime FechaFinal)
        {
            // Starts as an empty list so callers never receive null, even on error.
            List<EInventarioTotal> res = new List<EInventarioTotal>();

            try
            {
                // Reports whichever argument is null first, Token before Sesion; the silent catch
                // below swallows it.
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                DataTable dt = Inventarios.InventariosTotales.ObtenerInventariosTotales(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen, FechaInicial, FechaFinal);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Each row goes through the EInventarioTotal(DataRow) constructor, so column
                    // mapping lives in the entity.
                    res = dt.AsEnumerable().Select(dr => new EInventarioTotal(dr)).ToList();
                }

                // The detail queries are skipped when there are no inventory rows to attach them
                // to.
                if (res.Count > 0)
                {
                    DataTable dtDetalles = Inventarios.DetallesInventarioTotal.ObtenerDetallesInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen, FechaInicial, FechaFinal);
                    // ToLookup groups detail rows by IdInventarioTotal, and indexing a lookup with
                    // a missing key yields an empty sequence. For example, with inventories 5 and
                    // 7 and detail rows only for 5, inventory 7 gets an empty list rather than an
                    // exception. If the data call returned null, AsEnumerable would throw
                    // ArgumentNullException, which the first catch swallows without logging.
                    var DetallesAgrupados = dtDetalles.AsEnumerable().Select(dr => new EDetalleInventarioTotal(dr)).ToLookup(DP => DP.IdInventarioTotal);
                    res.ForEach(e => e.Detalles = DetallesAgrupados[e.IdInventarioTotal].ToList());

                    DataTable dtCaptura = Inventarios.DetallesCapturaInventarioTotal.ObtenerDetallesCapturaInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen, FechaInicial, FechaFinal);
                    // Capture rows are grouped the same way, so each inventory receives only its
                    // own capture rows.
                    var DetallesCaptura = dtCaptura.AsEnumerable().Select(dr => new EDetalleCapturaInventarioTotal(dr, 0)).ToLookup(DP => DP.IdInventarioTotal);
                    res.ForEach(e => e.DetallesCaptura = DetallesCaptura[e.IdInventarioTotal].ToList());
                }
            }
            catch (ArgumentNullException) { /* Do nothing */ } 
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // The tag passed here names the operation in the error log.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.Obtener");
            }

            return res;
        }

        /// <summary>
        /// Report overload: it also forwards IdRol and SoloAlmacenesVendedor to the data call. It
        /// builds EInventarioTotalReporte objects without loading any detail rows, and it follows
        /// the same null and error handling as the first overload.
        /// </summary>
        public static List<IxdeRex.Entidades.EInventarioTotalReporte> Obtener(EToken Token, ESesion Sesion, int IdRol, int IdEmpresa, int IdAlmacen, DateTime FechaInicial, DateTime FechaFinal, bool SoloAlmacenesVendedor)
        {
            List<IxdeRex.Entidades.EInventarioTotalReporte> res = new List<IxdeRex.Entidades.EInventarioTotalReporte>();

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                DataTable dt = Inventarios.InventariosTotales.ObtenerInventariosTotales(Token.IdLicencia, Token.IdUsuario, IdRol, IdEmpresa, IdAlmacen, FechaInicial, FechaFinal, SoloAlmacenesVendedor);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Keeps only rows whose FechaHoraFinalizaCaptura is not DBNull. The != test
                    // works because DBNull.Value is a single shared instance. For example, three
                    // rows where one has no finish time produce two report entries.
                    res = dt.AsEnumerable().Where(dr => dr["FechaHoraFinalizaCaptura"] != DBNull.Value).Select(dr => new IxdeRex.Entidades.EInventarioTotalReporte(dr)).ToList();
                }
            }
            catch (ArgumentNullException) { /* Do nothing */ }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.Obtener");
            }

            return res;
        }

        /// <summary>
        /// Loads one inventory by id. The company comes from Token.IdEmpresa, not from an argument.
        /// When nothing is found, or on error, a blank EInventarioTotal is returned rather than
        /// null, so callers must check IdInventarioTotal &gt; 0. Modificar relies on this method
        /// for its duplicate-name check and its before/after audit entry.
        /// </summary>
        public static EInventarioTotal Obtener(EToken Token, ESesion Sesion, int IdInventarioTotal)
        {
            EInventarioTotal res = new EInventarioTotal();

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                DataTable dt = Inventarios.InventariosTotales.ObtenerInventarioTotal(Token.IdLicencia, Token.IdUsuario, Token.IdEmpresa, IdInventarioTotal);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row is used; any further rows are ignored.
                    res = new EInventarioTotal(dt.Rows[0]);
                    // Details are loaded only when the row carries a positive id, so a blank row
                    // never triggers detail queries.
                    if (res != null && res.IdInventarioTotal > 0)
                    {
                        // The requested id is used here; it equals res.IdInventarioTotal whenever
                        // the query returned the requested row.
                        res.Detalles = LNDetallesInventariosTotales.Obtener(Token, Sesion, IdInventarioTotal);
                        res.DetallesCaptura = LNDetallesCapturaInventariosTotales.Obtener(Token, Sesion, IdInventarioTotal);
                    }
                }
            }
            catch (ArgumentNullException) { /* Do nothing */ }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.Obtener");
            }
            return res;
        }

        /// <summary>
        /// Returns the latest open inventory of a warehouse with its details, or a blank entity
        /// when there is none. Unlike the single-id Obtener, the company here comes from
        /// Sesion.IdEmpresa.
        /// </summary>
        public static EInventarioTotal ObtenerAbierto(EToken Token, ESesion Sesion, int IdAlmacen)
        {
            EInventarioTotal res = new EInventarioTotal();
            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                DataTable dt = Inventarios.InventariosTotales.ObtenerUltimoInventarioTotalAbierto(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, IdAlmacen);

                if (dt != null && dt.Rows.Count > 0)
                {
                    res = new EInventarioTotal(dt.Rows[0]);
                    if (res != null && res.IdInventarioTotal > 0)
                    {
                        // res.IdInventarioTotal is used because the caller only knows the
                        // warehouse, not the inventory id.
                        res.Detalles = LNDetallesInventariosTotales.Obtener(Token, Sesion, res.IdInventarioTotal);
                        res.DetallesCaptura = LNDetallesCapturaInventariosTotales.Obtener(Token, Sesion, res.IdInventarioTotal);
                    }
                }
            }
            catch (ArgumentNullException) { /* Do nothing */ }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.Obtener");
            }
            return res;
        }

        /// <summary>
        /// Lists inventories for the given filters; IncluirEnviados and the string list are passed
        /// to the data call unchanged. Only Token is checked, and there is no separate
        /// ArgumentNullException handler, so a null Token reaches RegistrarError with a null Token.
        /// </summary>
        public static List<EInventarioTotal> ObtenerNoEnviados(EToken Token, ESesion Sesion, int IdInventarioTotal, DateTime FechaIni, DateTime FechaFin, int IdEmpresa, bool IncluirEnviados, string lstIdDoctosCONTPAQi)
        {
            List<EInventarioTotal> lstTraspasos = new List<EInventarioTotal>();
            try
            {
                if (Token == null) { throw new ArgumentNullException("Token"); }
                DataTable dtTraspasos = Inventarios.InventariosTotales.ObtenerInventariosTotalesNoEnviados(Token.IdLicencia, Token.IdUsuario, IdInventarioTotal, FechaIni, FechaFin, IdEmpresa, IncluirEnviados, lstIdDoctosCONTPAQi);
                // Rows are added one at a time, so an exception partway through returns the rows
                // converted up to that point.
                foreach (DataRow dr in dtTraspasos.Rows)
                    lstTraspasos.Add(new EInventarioTotal(dr));
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.InventariosTotales.ObtenerNoEnviados");
            }
            return lstTraspasos;
        }

        /// <summary>
        /// Checks whether the name already exists in the company and warehouse. False means either
        /// not found or failed, because null arguments and exceptions also leave res false.
        /// </summary>
        public static bool Existe(EToken Token, ESesion Sesion, int IdEmpresa, int IdAlmacen, string Nombre)
        {
            bool res = false;

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                res = Inventarios.InventariosTotales.ExisteInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen, Nombre);
            }
            catch (ArgumentNullException) { /* Do nothing */ } 
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.Existe");
            }

            return res;
        }

        /// <summary>
        /// Saves an inventory. A positive IdInventarioTotal updates through Modificar; otherwise a
        /// new record is inserted. After that, consolidation (IdUsuarioConsolidacion &gt; 0)
        /// rewrites the detail rows, and a non-empty Dispositivo replaces that device's capture
        /// rows. Finally Detalles and DetallesCaptura on the passed object are reloaded from
        /// storage, so the caller sees what was actually stored.
        /// </summary>
        public static EResultado AgregarModificar(EToken Token, ESesion Sesion, EInventarioTotal Inventario, string Dispositivo)
        {
            EResultado res = new EResultado();
            try
            {
                // Null checks run in the order Token, Inventario, Sesion, and the first null one
                // names the exception.
                if (Token == null || Inventario == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : Inventario == null ? "Inventario" : "Sesión"); }
                bool Existe = Inventarios.InventariosTotales.ExisteInventarioTotal(Token.IdLicencia, Token.IdUsuario, Inventario.IdEmpresa, Inventario.IdAlmacen, Inventario.Nombre);

                // Every check runs, so a single response lists all problems. For example,
                // IdEmpresa 0 with a blank Nombre gives two lines. The warehouse check rejects
                // only exactly 0, while the company check rejects any value <= 0.
                if (Inventario.IdEmpresa <= 0) { res.Info.Mensaje += "La Empresa no es válida.\n"; }
                if (Inventario.IdAlmacen == 0) { res.Info.Mensaje += "El Almacén no es válido.\n"; }
                if (string.IsNullOrWhiteSpace(Inventario.Nombre)) { res.Info.Mensaje += "El Nombre no es válido.\n"; }

                // Any accumulated text stops the save before anything is written.
                if (!string.IsNullOrWhiteSpace(res.Info.Mensaje.ToString())) { res.Exito = false; return res; }

                if (Inventario.IdInventarioTotal > 0)
                {
                    // Modificar repeats the validation, adds the duplicate-name check, and its
                    // EResultado replaces res.
                    res = Modificar(Token, Sesion, Inventario);
                    if (res.Exito)
                    {
                        // Stored details are cleared before the consolidation loop below adds
                        // Inventario.Detalles again; doing it in the other order would delete the
                        // rows just added.
                        if (Inventario.IdUsuarioConsolidacion > 0)
                        {
                            //Si se esta consolidando, reemplazar los detalles incompletos por los propios de la consolidación
                            Inventarios.DetallesInventarioTotal.LimpiarDetallesInventarioTotal(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal);
                        }
                        if (!string.IsNullOrEmpty(Dispositivo))
                        {
                            // Clears only this device's capture rows, so the re-insert further
                            // down does not create duplicates; rows from other devices stay.
                            Inventarios.DetallesCapturaInventarioTotal.LimpiarDetallesCapturaInventarioTotal(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal, Dispositivo);
                        }
                    }
                }
                else
                {
                    // Null Descripcion and Observaciones are sent as empty strings on insert.
                    DataTable dt = Inventarios.InventariosTotales.AgregarInventarioTotal(Token.IdLicencia, Token.IdUsuario, Inventario.IdEmpresa, Inventario.IdAlmacen, Inventario.Nombre, Inventario.Descripcion ?? "", Inventario.Observaciones ?? "", Inventario.CantidadFaltante, Inventario.ImporteFaltante, Inventario.CantidadSobrante, Inventario.ImporteSobrante, Inventario.CantidadDiferencia, Inventario.ImporteDiferencia);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        res.Exito = true;
                        // The new id is read from the IdInventarioTotal column of the first
                        // returned row. It is then copied to every detail and capture row so the
                        // later AgregarDetalle and AgregarDetalleCaptura calls attach them to the
                        // new record.
                        Inventario.IdInventarioTotal = Convert.ToInt32(dt.Rows[0]["IdInventarioTotal"]);
                        Inventario.Detalles.ForEach(D => D.IdInventarioTotal = Inventario.IdInventarioTotal);
                        Inventario.DetallesCaptura.ForEach(D => D.IdInventarioTotal = Inventario.IdInventarioTotal);

                        // The JSON written to the log includes the detail lists as they stand
                        // before any of them are stored.
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.InventariosTotales.Agregar", "El usuario :" + Token.IdUsuario.ToString() + " agregó el inventario Total:\n\n" + JsonConvert.SerializeObject(Inventario));
                    }
                    else { res.Exito = false; res.Info.Mensaje = "Ocurrió un error al agregar el inventario Total. Consulte la bitácora de errores para más detalles."; }
                }

                // Detail rows are inserted only when consolidating and only if the header save
                // succeeded. A newly inserted record needs no clearing first because it has no
                // stored details yet.
                if (res.Exito && Inventario.Detalles.Count > 0 && Inventario.IdUsuarioConsolidacion > 0)
                {
                    //Si se esta consolidando agregar los detalles 
                    bool res2 = true;
                    foreach (EDetalleInventarioTotal dr in Inventario.Detalles)
                    {
                        EResultado dt = LNDetallesInventariosTotales.AgregarDetalle(Inventario, Token, Sesion, dr);
                        // The &= makes res2 false at the first failed detail, and it stays false
                        // for the rest of the loop.
                        res2 &= dt.Exito;

                        if (!res2)
                        {
                            res.Info.Mensaje += dt.Info.Mensaje.ToString();
                        }
                    }
                }
                // This runs whether or not the save succeeded, so the passed object always ends
                // with the stored detail rows.
                Inventario.Detalles = LNDetallesInventariosTotales.Obtener(Token, Sesion, Inventario.IdInventarioTotal);


                if (res.Exito)
                {
                    if (!string.IsNullOrEmpty(Dispositivo))
                    {
                        // Only capture rows whose Dispositivo equals the argument, compared as
                        // exact strings, are stored; rows from other devices in the list are
                        // skipped.
                        foreach (EDetalleCapturaInventarioTotal D in Inventario.DetallesCaptura.Where(det => det.Dispositivo == Dispositivo))
                        {
                            //guardar los detalles capturados por el dispositivo (usla para dispositivos stand alone)
                            LNDetallesCapturaInventariosTotales.AgregarDetalleCaptura(Inventario, Token, Sesion, D);
                        }
                    }
                }
                // Reloading from storage replaces the in-memory capture list, including rows
                // captured by other devices.
                Inventario.DetallesCaptura = LNDetallesCapturaInventariosTotales.Obtener(Token, Sesion, Inventario.IdInventarioTotal);

            }
            catch (ArgumentNullException ex)
            {
                // Validation-style exceptions return their own message without logging;
                // InvalidOperationException below is handled the same way.
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged, and the caller gets a fixed message instead of the
                // exception text.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.Agregar");
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = "Ocurrió un error al agregar el inventario Total. Consulte la bitácora de errores para más detalles.";
            }

            return res;
        }

        /// <summary>
        /// Updates an existing inventory after validation. It loads the stored version first so it
        /// can detect a clash with another record's name and write a before/after audit entry.
        /// </summary>
        public static EResultado Modificar(EToken Token, ESesion Sesion, EInventarioTotal Inventario)
        {
            EResultado res = new EResultado();

            try
            {
                if (Token == null || Inventario == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : Inventario == null ? "Inventario" : "Sesión"); }
                // When the id is not found, this returns a blank entity, and the save still runs
                // with the posted values.
                EInventarioTotal Antiguo = Obtener(Token, Sesion, Inventario.IdInventarioTotal);

                // This is a duplicate only when the trimmed name exists and differs from the
                // stored name; && skips the stored-name comparison when the name does not exist.
                // For example, stored "Enero" and posted "Enero " trim to the same name, so it is
                // not a duplicate; posting "Febrero" when "Febrero" exists is a duplicate. A null
                // Nombre throws here, before the blank-name check, and goes to the generic
                // handler.
                bool Existe = Inventarios.InventariosTotales.ExisteInventarioTotal(Token.IdLicencia, Token.IdUsuario, Inventario.IdEmpresa, Inventario.IdAlmacen, Inventario.Nombre.Trim()) && Antiguo.Nombre.Trim() != Inventario.Nombre.Trim();
                if (Existe) { res.Info.Mensaje += "El inventario Total ya existe en el almacén y empresa seleccionados.\n"; }
                if (Inventario.IdEmpresa <= 0) { res.Info.Mensaje += "La Empresa no es válida.\n"; }
                if (Inventario.IdAlmacen == 0) { res.Info.Mensaje += "El Almacén no es válido.\n"; }
                if (string.IsNullOrWhiteSpace(Inventario.Nombre)) { res.Info.Mensaje += "El Nombre no es válido.\n"; }

                if (!string.IsNullOrWhiteSpace(res.Info.Mensaje.ToString())) { res.Exito = false; return res; }

                // The company is Token.IdEmpresa unless it is 0, in which case
                // Inventario.IdEmpresa is used. For example, token 3 with inventory 5 sends 3, and
                // token 0 sends 5.
                bool dt = Inventarios.InventariosTotales.ModificarInventarioTotal(Token.IdLicencia, Token.IdUsuario, Token.IdEmpresa == 0 ? Inventario.IdEmpresa : Token.IdEmpresa, Inventario.IdInventarioTotal, Inventario.IdAlmacen, Inventario.Nombre, Inventario.Descripcion, Inventario.Observaciones, Inventario.CantidadFaltante, Inventario.ImporteFaltante, Inventario.CantidadSobrante, Inventario.ImporteSobrante, Inventario.CantidadDiferencia, Inventario.ImporteDiferencia);
                if (dt)
                {
                    res.Exito = true;
                    // The audit entry serializes both the stored and the posted objects, so the
                    // log shows the full change.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.InventariosTotales.Modificar", "El usuario :" + Token.IdUsuario.ToString() + " modificó el inventario Total :\n\n Antes:\n\n" + JsonConvert.SerializeObject(Antiguo) + "\n\n Despues:\n\n" + JsonConvert.SerializeObject(Inventario));
                }
                else { res.Exito = false; res.Info.Mensaje = "Ocurrió un error al modificar el inventario total. Consulte la bitácora de errores para más detalles."; }

            }
            catch (ArgumentNullException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.Modificar");
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = "Ocurrió un error al modificar el inventario Total. Consulte la bitácora de errores para más detalles.";
            }

            return res;
        }

        /// <summary>
        /// Starts the capture phase of an inventory. The validation reads only fields of the posted
        /// object, while the data call uses only IdInventarioTotal, so the id itself is never
        /// validated here.
        /// </summary>
        public static EResultado IniciarCaptura(EToken Token, ESesion Sesion, EInventarioTotal Inventario)
        {
            EResultado res = new EResultado();

            try
            {
                if (Token == null || Inventario == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : Inventario == null ? "Inventario" : "Sesión"); }

                if (Inventario.IdEmpresa <= 0) { res.Info.Mensaje += "La Empresa no es válida.\n"; }
                if (Inventario.IdAlmacen == 0) { res.Info.Mensaje += "El Almacén no es válido.\n"; }
                if (string.IsNullOrWhiteSpace(Inventario.Nombre)) { res.Info.Mensaje += "El Nombre no es válido.\n"; }

                if (!string.IsNullOrWhiteSpace(res.Info.Mensaje.ToString())) { res.Exito = false; return res; }

                // A false result from the data call becomes the generic error message; no
                // exception is raised.
                bool dt = Inventarios.InventariosTotales.IniciarCaptura(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal);
                if (dt)
                {
                    res.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.InventariosTotales.IniciarCaptura", "El usuario :" + Token.IdUsuario.ToString() + " modificó el inicio la captura del Inventario Total :\n\n \n\n Inventario:\n\n" + JsonConvert.SerializeObject(Inventario));
                }
                else { res.Exito = false; res.Info.Mensaje = "Ocurrió un error al modificar el inventario total. Consulte la bitácora de errores para más detalles."; }

            }
            catch (ArgumentNullException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.FinalizarCaptura");
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = "Ocurrió un error al modificar el inventario Total. Consulte la bitácora de errores para más detalles.";
            }

            return res;
        }

        /// <summary>
        /// Ends the capture phase, with the same validation and result shape as IniciarCaptura;
        /// only IdInventarioTotal reaches the data call.
        /// </summary>
        public static EResultado FinalizarCaptura(EToken Token, ESesion Sesion, EInventarioTotal Inventario)
        {
            EResultado res = new EResultado();

            try
            {
                if (Token == null || Inventario == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : Inventario == null ? "Inventario" : "Sesión"); }

                if (Inventario.IdEmpresa <= 0) { res.Info.Mensaje += "La Empresa no es válida.\n"; }
                if (Inventario.IdAlmacen == 0) { res.Info.Mensaje += "El Almacén no es válido.\n"; }
                if (string.IsNullOrWhiteSpace(Inventario.Nombre)) { res.Info.Mensaje += "El Nombre no es válido.\n"; }

                if (!string.IsNullOrWhiteSpace(res.Info.Mensaje.ToString())) { res.Exito = false; return res; }

                // Success is decided solely by the boolean the data call returns.
                bool dt = Inventarios.InventariosTotales.FinalizarCaptura(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal);
                if (dt)
                {
                    res.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.InventariosTotales.FinalizarCaptura", "El usuario :" + Token.IdUsuario.ToString() + " modificó el inicio la captura del Inventario Total :\n\n \n\n Inventario:\n\n" + JsonConvert.SerializeObject(Inventario));
                }
                else { res.Exito = false; res.Info.Mensaje = "Ocurrió un error al modificar el inventario total. Consulte la bitácora de errores para más detalles."; }

            }
            catch (ArgumentNullException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.FinalizarCaptura");
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = "Ocurrió un error al modificar el inventario Total. Consulte la bitácora de errores para más detalles.";
            }

            return res;
        }

        /// <summary>
        /// Runs consolidation for the inventory through the data layer, with the same validation
        /// and result shape as the capture methods. It does not touch the detail rows that
        /// AgregarModificar handles during consolidation.
        /// </summary>
        public static EResultado Consolidar(EToken Token, ESesion Sesion, EInventarioTotal Inventario)
        {
            EResultado res = new EResultado();

            try
            {
                if (Token == null || Inventario == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : Inventario == null ? "Inventario" : "Sesión"); }

                if (Inventario.IdEmpresa <= 0) { res.Info.Mensaje += "La Empresa no es válida.\n"; }
                if (Inventario.IdAlmacen == 0) { res.Info.Mensaje += "El Almacén no es válido.\n"; }
                if (string.IsNullOrWhiteSpace(Inventario.Nombre)) { res.Info.Mensaje += "El Nombre no es válido.\n"; }

                if (!string.IsNullOrWhiteSpace(res.Info.Mensaje.ToString())) { res.Exito = false; return res; }

                // Only the license, the user and IdInventarioTotal are passed; the posted totals
                // and details are not sent.
                bool dt = Inventarios.InventariosTotales.ConsolidarInventario(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal);
                if (dt)
                {
                    res.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.InventariosTotales.Consolidar", "El usuario :" + Token.IdUsuario.ToString() + " modificó el inicio la captura del Inventario Total :\n\n \n\n Inventario:\n\n" + JsonConvert.SerializeObject(Inventario));
                }
                else { res.Exito = false; res.Info.Mensaje = "Ocurrió un error al modificar el inventario total. Consulte la bitácora de errores para más detalles."; }

            }
            catch (ArgumentNullException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.Consolidar");
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = "Ocurrió un error al modificar el inventario Total. Consulte la bitácora de errores para más detalles.";
            }

            return res;
        }

        /// <summary>
        /// Applies the inventory to stock through the data layer, with the same pattern as the
        /// methods above. The posted object is used only for validation and for the audit entry.
        /// </summary>
        public static EResultado AfectarInventario(EToken Token, ESesion Sesion, EInventarioTotal Inventario)
        {
            EResultado res = new EResultado();

            try
            {
                if (Token == null || Inventario == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : Inventario == null ? "Inventario" : "Sesión"); }

                if (Inventario.IdEmpresa <= 0) { res.Info.Mensaje += "La Empresa no es válida.\n"; }
                if (Inventario.IdAlmacen == 0) { res.Info.Mensaje += "El Almacén no es válido.\n"; }
                if (string.IsNullOrWhiteSpace(Inventario.Nombre)) { res.Info.Mensaje += "El Nombre no es válido.\n"; }

                if (!string.IsNullOrWhiteSpace(res.Info.Mensaje.ToString())) { res.Exito = false; return res; }

                // Success depends entirely on the data call; the posted quantities and amounts are
                // not sent.
                bool dt = Inventarios.InventariosTotales.AfectarInventario(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal);
                if (dt)
                {
                    res.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.InventariosTotales.AfectarInventario", "El usuario :" + Token.IdUsuario.ToString() + " modificó el inicio la captura del Inventario Total :\n\n \n\n Inventario:\n\n" + JsonConvert.SerializeObject(Inventario));
                }
                else { res.Exito = false; res.Info.Mensaje = "Ocurrió un error al modificar el inventario total. Consulte la bitácora de errores para más detalles."; }

            }
            catch (ArgumentNullException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.AfectarInventario");
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = "Ocurrió un error al modificar el inventario Total. Consulte la bitácora de errores para más detalles.";
            }

            return res;
        }

        /// <summary>
        /// Deletes by id within Token.IdEmpresa. False means either not deleted or failed, since
        /// null arguments and exceptions also leave res false.
        /// </summary>
        public static bool Eliminar(EToken Token, ESesion Sesion, int IdInventarioTotal)
        {
            bool res = false;

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                res = Inventarios.InventariosTotales.EliminarInventarioTotal(Token.IdLicencia, Token.IdUsuario, Token.IdEmpresa, IdInventarioTotal);
            }
            catch (ArgumentNullException) { /* Do nothing */ }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.Eliminar");
            }

            return res;
        }

        /// <summary>
        /// Método que actualiza el ID del Documento de Entrada de CONTPAQi® que se relaciona con el Inventario Total.
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdInventarioTotal"></param>
        /// <param name="IdDocumentoCONTPAQEntrada"></param>
        /// <returns></returns>
        public static bool ActualizarCONTPAQEntrada(EToken Token, ESesion Sesion, int IdInventarioTotal, int IdDocumentoCONTPAQEntrada)
        {
            bool Exito = false;

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                // Null arguments return false without logging; other exceptions are logged and
                // also return false.
                Exito = Inventarios.InventariosTotales.ActualizarCONTPAQEntrada(Token.IdLicencia, Token.IdUsuario, IdInventarioTotal, IdDocumentoCONTPAQEntrada);
            }
            catch (ArgumentNullException) { /* Do nothing */ }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.ActualizarCONTPAQEntrada");
            }

            return Exito;
        }

        /// <summary>
        /// Método que actualiza el ID del Documento de Salida de CONTPAQi® que se relaciona con el Inventario Total.
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdInventarioTotal"></param>
        /// <param name="IdDocumentoCONTPAQSalida"></param>
        /// <returns></returns>
        public static bool ActualizarCONTPAQSalida(EToken Token, ESesion Sesion, int IdInventarioTotal, int IdDocumentoCONTPAQSalida)
        {
            bool Exito = false;

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                // The same handling as the entry-document update: false on null arguments or any
                // exception.
                Exito = Inventarios.InventariosTotales.ActualizarCONTPAQSalida(Token.IdLicencia, Token.IdUsuario, IdInventarioTotal, IdDocumentoCONTPAQSalida);
            }
            catch (ArgumentNullException) { /* Do nothing */ }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.ActualizarCONTPAQSalida");
            }

            return Exito;
        }

        /// <summary>
        /// Sets or clears the sending flag according to Enviando; false is returned on null
        /// arguments or errors.
        /// </summary>
        public static bool MarcarEnviando(EToken Token, ESesion Sesion, int IdInventarioTotal, bool Enviando)
        {
            bool Exito = false;

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); }
                Exito = Inventarios.InventariosTotales.MarcarInventarioTotalEnviando(Token.IdLicencia, Token.IdUsuario, IdInventarioTotal, Enviando);
            }
            catch (ArgumentNullException) { /* Do nothing */ }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosTotales.MarcarEnviando");
            }

            return Exito;
        }

        public static bool DesmarcarComoEnviadoComercial(EToken Token, ESesion Sesion, int IdInventarioTotal, bool EsDoctoEntrada)
        {
            // Starts as true, so a rejected null argument or an exception in the data call still
            // returns true; only a false returned by the data call gives false.
            bool Exito = true;

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? "Token" : "Sesion"); }
                Exito = Inventarios.InventariosTotales.DesmarcarInventarioTotalComoEnviadoComercial(Token.IdLicencia, Token.IdUsuario, IdInventarioTotal, EsDoctoEntrada);
            }
            catch (ArgumentNullException) { /* Do nothing */ }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DesmarcarComoEnviadoComercial");
            }

            return Exito;
        }

        /// <summary>
        /// Copies header fields into a printable object and keeps only detail rows with IdProducto
        /// &gt; 0. For example, details with IdProducto 12, 0 and 7 give two printable rows. A null
        /// inventory yields an empty printable object, while a null Detalles list would throw from
        /// Where, because nothing here catches exceptions.
        /// </summary>
        public static EInventarioTotalImprimir ToImprimible(this EInventarioTotal InventarioTotal)
        {
            if (InventarioTotal == null) { return new EInventarioTotalImprimir(); }
            EInventarioTotalImprimir res = new EInventarioTotalImprimir()
            {
                IdEmpresa = InventarioTotal.IdEmpresa,
                IdAlmacen = InventarioTotal.IdAlmacen,
                Nombre = InventarioTotal.Nombre,
                Descripcion = InventarioTotal.Descripcion,
                Detalles = InventarioTotal.Detalles.Where(D => D.IdProducto > 0).ToList(),
                CantidadDiferencia = InventarioTotal.CantidadDiferencia,
                CantidadFaltante = InventarioTotal.CantidadFaltante,
                CantidadSobrante = InventarioTotal.CantidadSobrante,
                IdInventarioTotal = InventarioTotal.IdInventarioTotal,
                FechaHoraAlta = InventarioTotal.FechaHoraAlta,
                IdUsuarioAlta = InventarioTotal.IdUsuarioAlta,
                ImporteDiferencia = InventarioTotal.ImporteDiferencia,
                ImporteFaltante = InventarioTotal.ImporteFaltante,
                ImporteSobrante = InventarioTotal.ImporteSobrante,
                Observaciones = InventarioTotal.Observaciones
            };
            return res;
        }
    }
}

/*
 * Business-layer operations for inventory configurations: every public method checks Token and
 * Sesion, then hands the license and user ids to Inventarios.ConfiguracionesInventarios and turns
 * the returned DataTables into EConfiguracionInventarios objects with their warehouse lists.
 * Failures are not rethrown to callers: the read, check, removal and folio methods return a
 * default value (empty list, blank or null object, false, 0), while Agregar and Modificar return
 * an EResultado carrying messages. Unexpected exceptions go to LNBitacoras.RegistrarError, and
 * successful writes add an operation log entry built by SerializarSinContrasena with the password
 * masked. Modificar calls the single-id Obtener first, because it needs the stored state for its
 * duplicate check and its before and after log.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase con métodos para manejar la configuración de inventarios.
    /// </summary>
    public static class LNConfiguracionInventarios
    {
        /// <summary>
        /// Método para obtener los Configuración de Inventarios.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <param name="IdUsuario">Usuario con el que se ejecutará el método.</param>
        /// <param name="IdRol">ID del Rol aplicado para identificar el método a accesar</param>
        /// <returns></returns>
        public static List<EConfiguracionInventarios> Obtener(EToken Token, ESesion Sesion, int IdUsuario, int IdRol, int IdEmpresa)
        {
           // Starts as an empty list, so the caller gets an empty list, not null, when the
           // arguments are null, when no rows match, or when any step throws. An empty result
           // therefore cannot be told apart from a failure by the caller.
           var Configuraciones = new List<EConfiguracionInventarios>();

            // Both catch blocks below end in the return of whatever Configuraciones held, so an
            // exception while mapping warehouses leaves the list empty rather than partly filled.
            try
            {
                // A null Token or Sesion is thrown and then caught by the empty handler below, so
                // it is neither logged nor reported. RegistrarError could not be given a usable
                // token or session in that case anyway.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                //Obtenemos la configuracion
                var dtConfiguraciones = Inventarios.ConfiguracionesInventarios.ObtenerConfiguracionesInventarios(Token.IdLicencia, IdUsuario, IdRol, IdEmpresa);

                // The warehouse query is skipped entirely when there are no configurations, which
                // avoids calling ObtenerAlmacenes with an empty id array.
                if (dtConfiguraciones != null && dtConfiguraciones.Rows.Count > 0)
                {
                    // Collects every configuration id as a string so that all warehouses can be
                    // fetched in one call, not one query per configuration. For example, rows with
                    // ids 4 and 9 give the array { "4", "9" }.
                    var Ids = dtConfiguraciones.AsEnumerable().Select(dr => dr["IdConfiguracionInventarios"].ToString()).ToArray();
         
                    //Obtenemos los almacenes de la configuracion
                    var dtConfigAlmacenes = Inventarios.ConfiguracionesInventarios.ObtenerAlmacenes(Token.IdLicencia, IdUsuario, Ids);
         
                    //Convertimos los resultados a los Objetos
                    var ConfiguracionesAlmacenes = dtConfigAlmacenes.AsEnumerable().Select(drA => new EConfiguracionInventarioAlmacen(drA)).ToList();
                    // Each configuration row is built into its own object and then paired in
                    // memory with the warehouses loaded above.
                    Configuraciones = dtConfiguraciones.AsEnumerable().Select(dr =>
                    {
                        var E = new EConfiguracionInventarios(dr);

                        // Filters the one warehouse list by matching configuration id, so a
                        // configuration with no matching warehouse rows gets an empty list, not
                        // null. With ids 4 and 9 and warehouse rows tagged 4, 4 and 9,
                        // configuration 4 receives two entries and configuration 9 one.
                        E.Almacenes = ConfiguracionesAlmacenes.Where(CA => CA.IdConfiguracionInventario == E.IdConfiguracionInventarios).ToList();

                        return E;
                    }).ToList();
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                // The exception text goes to the console as well as to the error log. Nothing is
                // rethrown.
                Console.WriteLine(Ex.ToString());
                // The log tag names the operation for this overload; the single-id overload uses
                // the same tag, so entries from both look alike.
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.Obtener");
            }

            // Returns the list that was built, or the empty list from the start.
            return Configuraciones;
        }

        /// <summary>
        /// Método para listar la configuración correspondiente al IdConfiguracionInventarios.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <returns></returns>
        public static EConfiguracionInventarios Obtener(EToken Token, ESesion Sesion, int IdConfiguracionInventarios)
        {
            // Starts from a default-constructed object, not null. A missing id or a failure
            // therefore returns a blank configuration, and Modificar relies on this when it reads
            // ConfiguracionIni's properties without a null check.
            var Configuracion = new EConfiguracionInventarios();

            // Any failure below leaves Configuracion either blank or partly filled, depending on
            // how far the steps got.
            try
            {
                // Same guard as the list overload: a null Token or Sesion ends quietly with the
                // blank object.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Unlike the list overload, the executing user comes from Token.IdUsuario, not
                // from a parameter.
                var dtConfiguraciones = Inventarios.ConfiguracionesInventarios.ObtenerConfiguracionInventarios(Token.IdLicencia, Token.IdUsuario, IdConfiguracionInventarios);
                // When there are no rows, the blank object from the start is returned unchanged.
                if (dtConfiguraciones != null && dtConfiguraciones.Rows.Count > 0)
                {
                    // Only the first row is used; any further rows for the same id are ignored.
                    Configuracion = new EConfiguracionInventarios(dtConfiguraciones.Rows[0]);

                    //Obtenemos los Almacenes
                    var dtConfigAlmacenes = Inventarios.ConfiguracionesInventarios.ObtenerAlmacenes(Token.IdLicencia, Token.IdUsuario, new string[] { Configuracion.IdConfiguracionInventarios.ToString() });

                    // The warehouses are attached only inside this branch, so a blank result has
                    // whatever Almacenes the default constructor gives.
                    if (dtConfiguraciones != null && dtConfiguraciones.Rows.Count > 0)
                        Configuracion.Almacenes = dtConfigAlmacenes.AsEnumerable().Select(drA => new EConfiguracionInventarioAlmacen(drA)).ToList();
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                // Written to the console and then logged, the same pattern as every other handler
                // in this class.
                Console.WriteLine(Ex.ToString());
                // The tag matches the list overload, so log entries do not show which overload
                // failed.
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.Obtener");
            }

            // Returns the filled object, or the blank default.
            return Configuracion;
        }

        /// <summary>
        /// Método para obtener la configuración correspondiente al IdUsuario.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <param name="IdUsuario">Id del Usuario a consultar.</param>
        /// <returns></returns>
        public static EConfiguracionInventarios ObtenerPorUsuario(EToken Token, ESesion Sesion, int IdEmpresa, int IdUsuario)
        {
            // Unlike the single-id Obtener, this starts as null, so callers must handle null for
            // "no configuration for this user" and for any failure.
            EConfiguracionInventarios Configuracion = null;

            // Because of the null start, a failure in the warehouse lookup after construction
            // returns a configuration without its warehouses, not null.
            try
            {
                // Null arguments are swallowed and the method returns null.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Looks up by company and target user; the first IdUsuario argument is the
                // executing user from the token, the second is the user being queried.
                var dtConfiguraciones = Inventarios.ConfiguracionesInventarios.ObtenerConfiguracionInventariosPorIdUsuario(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdUsuario);
                // No rows leave Configuracion null.
                if (dtConfiguraciones != null && dtConfiguraciones.Rows.Count > 0)
                {
                    // Only the first matching row becomes the result, even if several are
                    // returned.
                    Configuracion = new EConfiguracionInventarios(dtConfiguraciones.Rows[0]);

                    //Obtenemos los Almacenes
                    var dtConfigAlmacenes = Inventarios.ConfiguracionesInventarios.ObtenerAlmacenes(Token.IdLicencia, Token.IdUsuario, new string[] { Configuracion.IdConfiguracionInventarios.ToString() });

                    // The warehouse list is requested with the single id of the configuration just
                    // built.
                    if (dtConfiguraciones != null && dtConfiguraciones.Rows.Count > 0)
                        Configuracion.Almacenes = dtConfigAlmacenes.AsEnumerable().Select(drA => new EConfiguracionInventarioAlmacen(drA)).ToList();
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                // Logged under its own tag, so failures here are distinguishable from those of
                // Obtener.
                Console.WriteLine(Ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.ObtenerPorUsuario");
            }

            // Returns null when nothing was found or an error occurred.
            return Configuracion;
        }

        /// <summary>
        /// Método para revisar si el registro de configuración ya existe.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <param name="IdRol">ID del Rol a buscar.</param>
        /// <param name="IdEmpresa">ID de la Empresa en la que se crearán los documentos</param>
        /// <returns>Cierto si el registro de configuración ya existe.</returns>
        public static bool ExistePorRol(EToken Token, ESesion Sesion, int? IdRol, int IdEmpresa)
        {
            // False is the answer both for "no configuration exists" and for null arguments or
            // errors, so a false result does not confirm absence.
            bool Existe = false;

            // The whole check is a single data call; no mapping happens here.
            try
            {
                // Null Token or Sesion leaves Existe false without logging.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // IdRol is passed on as nullable; how a null role is matched is up to the data
                // call.
                Existe = Inventarios.ConfiguracionesInventarios.ExisteConfiguracionInventariosPorIdRol(Token.IdLicencia, Token.IdUsuario, IdRol, IdEmpresa);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                // Console output plus error log; the method still returns false.
                Console.WriteLine(Ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.ExistePorRol");
            }

            // Returns the value from the data layer, or false.
            return Existe;
        }

        /// <summary>
        /// Método para revisar si el registro de configuración del usuario ya existe.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <param name="IdUsuario">ID del Usuario a buscar.</param>
        /// <param name="IdEmpresa">ID de la Empresa en la que se crearán los documentos</param>
        /// <returns>Cierto si el registro de configuración ya existe.</returns>
        public static bool ExistePorUsuario(EToken Token, ESesion Sesion, int? IdUsuario, int IdEmpresa)
        {
            // As with ExistePorRol, false also covers null arguments and exceptions.
            bool Existe = false;

            // Same single-call structure as ExistePorRol, with a user instead of a role.
            try
            {
                // A null Token or Sesion ends quietly with false.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The target user is nullable and passed through unchanged, next to the executing
                // user from the token.
                Existe = Inventarios.ConfiguracionesInventarios.ExisteConfiguracionInventariosPorIdUsuario(Token.IdLicencia, Token.IdUsuario, IdUsuario, IdEmpresa);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                // Printed to the console and logged; the method then returns false.
                Console.WriteLine(Ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.ExistePorUsuario");
            }

            // Returns the data-layer answer, or false on any failure.
            return Existe;
        }

        /// <summary>
        /// Método para agregar la configuración.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <param name="Configuracion">Objeto con los datos de la nueva configuracion.</param>
        /// <returns>Objeto con el resultado de la operación.</returns>
        public static EResultado Agregar(EToken Token, ESesion Sesion, EConfiguracionInventarios Configuracion)
        {
            // Collects validation messages in Resultado.Info.Mensaje; the method returns early
            // with Exito false if any message was added.
            var Resultado = new EResultado();

            // ArgumentNullException and InvalidOperationException are reported to the caller with
            // their own message, while any other exception is logged and replaced with a generic
            // message.
            try
            {
                // Unlike the read methods, a null argument here is reported: its message lands in
                // Resultado.Info.Mensaje with Estado set to Error.
                if (Token == null || Configuracion == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Configuracion == null ? "Empresa" : "Sesión");

                // The duplicate check runs only for an id that is set; IdRol and IdUsuario are
                // nullable, and a null id compares as not greater than 0, so its check is skipped.
                var Existe = false;
                // The ?? 0 only satisfies the int conversion, because the guard has already made
                // sure IdRol is positive.
                if (Configuracion.IdRol > 0)
                    Existe = Inventarios.ConfiguracionesInventarios.ExisteConfiguracionInventariosPorIdRol(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(Configuracion.IdRol ?? 0), Configuracion.IdEmpresa);
                if (Configuracion.IdUsuario > 0)
                    Existe = Inventarios.ConfiguracionesInventarios.ExisteConfiguracionInventariosPorIdUsuario(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(Configuracion.IdUsuario ?? 0), Configuracion.IdEmpresa);
                // The message names "rol" whenever a role id is present and "usuario" otherwise.
                if (Existe) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El " + (Configuracion.IdRol > 0 ? "rol" : "usuario") + " seleccionado ya cuenta con una configuración en la empresa seleccionada.\n"; }
               
                // Each check below appends its own line, so a caller gets every failed rule at
                // once instead of only the first.
                if (Configuracion.IdEmpresa <= 0) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "La Empresa no es válida.\n"; }
                if (Configuracion.IdRol <= 0 && Configuracion.IdUsuario <= 0) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "Se tiene que definir al menos una entidad entre Usuario o Rol.\n"; }
                // At least one warehouse is required, which also ensures the id list built below
                // is never empty.
                if (Configuracion.Almacenes.Count <= 0) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "Se tiene que seleccionar por lo menos 1 almacen.\n"; }
                // ListaPrecioImportes must be positive; 0 or a negative value is rejected.
                if (Configuracion.ListaPrecioImportes <= 0) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "La Lista de Precio para los importes no es válida.\n"; }
                // The password is required only when a final-inventory user is given, and
                // whitespace counts as empty. A blank user with a password passes.
                if (!String.IsNullOrWhiteSpace(Configuracion.UsuarioInventarioFinal) && String.IsNullOrWhiteSpace(Configuracion.ContrasenaInventarioFinal)) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "La contraseña para inventario final no es válida.\n"; }

                // Any text at all in the message means at least one rule failed, and nothing is
                // written.
                if (!String.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                // The warehouse ids are sent as one comma-separated string; for example,
                // warehouses 3, 7 and 12 become "3,7,12".
                var IDsAlmacenes = String.Join(",", Configuracion.Almacenes.Select(A => A.IdAlmacen));
                // The insert returns a DataTable; a row in it signals success and carries the new
                // configuration id.
                var dt = Inventarios.ConfiguracionesInventarios.AgregarConfiguracionInventarios(Token.IdLicencia,
                                                                                                    Token.IdUsuario,
                                                                                                    Configuracion.IdRol,
                                                                                                    Configuracion.IdUsuario,
                                                                                                    Configuracion.ListaPrecioImportes,
                                                                                                    Configuracion.ColTeoricoEnSelectivos,
                                                                                                    Configuracion.ColDiferenciasEnSelectivos,
                                                                                                    Configuracion.TotalesEnSelectivos,
                                                                                                    Configuracion.UsuarioInventarioFinal,
                                                                                                    Configuracion.ContrasenaInventarioFinal,
                                                                                                    Configuracion.IdEmpresa,
                                                                                                    IDsAlmacenes,
                                                                                                    Configuracion.IdConceptoDoctoCONTPAQSalida,
                                                                                                    Configuracion.CodigoConceptoDoctoCONTPAQSalida,
                                                                                                    Configuracion.SerieSalida,
                                                                                                    Configuracion.FolioSalida,
                                                                                                    Configuracion.IdConceptoDoctoCONTPAQEntrada,
                                                                                                    Configuracion.CodigoConceptoDoctoCONTPAQEntrada,
                                                                                                    Configuracion.SerieEntrada,
                                                                                                    Configuracion.FolioEntrada,
                                                                                                    Configuracion.UsaDisenador,
                                                                                                    Configuracion.IdReporteSelectivos,
                                                                                                    Configuracion.IdReporteTotales,
                                                                                                    Configuracion.NumeroImpresionesSelectivos,
                                                                                                    Configuracion.NumeroImpresionesTotales,
                                                                                                    Configuracion.NumeroReImpresionesSelectivos,
                                                                                                    Configuracion.NumeroReImpresionesTotales,
                                                                                                    Configuracion.UrlImpresionDirecta,
                                                                                                    Configuracion.UsaDisenadorTotales);
                // A null or empty table is treated as a failed insert, without an exception.
                if (dt != null && dt.Rows.Count > 0)
                {
                    Resultado.Exito = true;
                    // Writes the new id back into the caller's object, so both the caller and the
                    // log entry below see the stored id.
                    Configuracion.IdConfiguracionInventarios = Convert.ToInt32(dt.Rows[0]["IdConfiguracionInventarios"]);

                    // Logged after the id is assigned, with the password replaced by
                    // SerializarSinContrasena so it never appears in the operation log.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.Configuracion.Agregar", $"El usuario :{Token.IdUsuario} agregó la configuración de inventarios:\n\n{SerializarSinContrasena(Configuracion)}");
                }
                else
                {
                    // A failed insert sets Exito false and replaces any message with a generic one
                    // pointing to the error log.
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al agregar la configuración. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException Ex)
            {
                // The exception text is returned to the caller instead of being logged; Exito is
                // not set in this handler.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Ex.Message;
            }
            catch (InvalidOperationException Ex)
            {
                // Handled like a null argument: the exception message is surfaced directly with
                // Estado set to Error.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Ex.Message;
            }
            catch (Exception Ex)
            {
                // Only exceptions not caught above reach the error log, and the caller receives a
                // generic message.
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.Agregar");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = $"Ocurrió un error al agregar la configuración. Consulte la bitácora de errores para más detalles.";
            }

            // The caller decides success from Exito and Info.Mensaje.
            return Resultado;
        }

        /// <summary>
        /// Método para modificar la configuracion.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <param name="Configuracion">Objeto con los datos de la nueva Configuración.</param>
        /// <returns>Objeto con el resultado de la operación.</returns>
        public static EResultado Modificar(EToken Token, ESesion Sesion, EConfiguracionInventarios Configuracion)
        {
            // Same message-accumulating result as Agregar, with one extra rule for the id.
            var Resultado = new EResultado();

            // The catch blocks mirror Agregar: null arguments and InvalidOperationException
            // surface their message, anything else is logged.
            try
            {

                // A null argument is reported through Resultado, not swallowed.
                if (Token == null || Configuracion == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Configuracion == null ? "Empresa" : "Sesión");

                // Reads the stored configuration before any change; it serves both the duplicate
                // checks and the "Antes" part of the log. This Obtener returns a blank object
                // rather than null, which the comparisons below depend on.
                var ConfiguracionIni = Obtener(Token, Sesion, Configuracion.IdConfiguracionInventarios);

                // Existe starts false; each check below runs only when its id is set.
                var Existe = false;
                if (Configuracion.IdRol > 0)
                    Existe = Inventarios.ConfiguracionesInventarios.ExisteConfiguracionInventariosPorIdRol(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(Configuracion.IdRol ?? 0), Configuracion.IdEmpresa) && ConfiguracionIni.IdRol != Configuracion.IdRol;
                if (Configuracion.IdUsuario > 0)
                    Existe = Inventarios.ConfiguracionesInventarios.ExisteConfiguracionInventariosPorIdUsuario(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(Configuracion.IdUsuario ?? 0), Configuracion.IdEmpresa) && ConfiguracionIni.IdUsuario != Configuracion.IdUsuario;
                // The wording picks "rol" whenever a role id is present, as in Agregar.
                if (Existe) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El " + (Configuracion.IdRol > 0 ? "rol" : "usuario") + " seleccionado ya cuenta con una configuración en la empresa seleccionada.\n"; }

                // This rule runs after Obtener has already been called with the same id; an
                // invalid id there just yields the blank object.
                if (Configuracion.IdConfiguracionInventarios <= 0) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El ID no es válido.\n"; }
                if (Configuracion.IdEmpresa <= 0) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "La Empresa no es válida.\n"; }
                // Requires at least one warehouse, so the comma-joined list below is never empty.
                if (Configuracion.Almacenes.Count <= 0) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "Se tiene que seleccionar por lo menos 1 almacen.\n"; }
                if (Configuracion.IdRol <= 0 && Configuracion.IdUsuario <= 0) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "Se tiene que definir al menos una entidad entre Usuario o Rol.\n"; }
                if (Configuracion.ListaPrecioImportes <= 0) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "La Lista de Precio para los importes no es válida.\n"; }
                // Same password rule as Agregar: a non-blank user needs a non-blank password.
                if (!String.IsNullOrWhiteSpace(Configuracion.UsuarioInventarioFinal) && String.IsNullOrWhiteSpace(Configuracion.ContrasenaInventarioFinal)) { Resultado.Info.Mensaje = Resultado.Info.Mensaje + "La contraseña para inventario final no es válida.\n"; }

                // Any accumulated message stops the update with Exito false.
                if (!String.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                // Warehouse ids are joined with commas, as in Agregar.
                var IDsAlmacenes = String.Join(",", Configuracion.Almacenes.Select(A => A.IdAlmacen));
                // The update returns a bool, not a table, so success is read straight from it.
                var bExiste = Inventarios.ConfiguracionesInventarios.ModificarConfiguracionInventarios(Token.IdLicencia,
                                                                                                        Token.IdUsuario,
                                                                                                        Configuracion.IdConfiguracionInventarios,
                                                                                                        Configuracion.IdRol,
                                                                                                        Configuracion.IdUsuario,
                                                                                                        Configuracion.ListaPrecioImportes,
                                                                                                        Configuracion.ColTeoricoEnSelectivos,
                                                                                                        Configuracion.ColDiferenciasEnSelectivos,
                                                                                                        Configuracion.TotalesEnSelectivos,
                                                                                                        Configuracion.UsuarioInventarioFinal,
                                                                                                        Configuracion.ContrasenaInventarioFinal,
                                                                                                        Configuracion.IdEmpresa,
                                                                                                        IDsAlmacenes,
                                                                                                        Configuracion.IdConceptoDoctoCONTPAQSalida,
                                                                                                        Configuracion.CodigoConceptoDoctoCONTPAQSalida,
                                                                                                        Configuracion.SerieSalida,
                                                                                                        Configuracion.FolioSalida,
                                                                                                        Configuracion.IdConceptoDoctoCONTPAQEntrada,
                                                                                                        Configuracion.CodigoConceptoDoctoCONTPAQEntrada,
                                                                                                        Configuracion.SerieEntrada,
                                                                                                        Configuracion.FolioEntrada,
                                                                                                        Configuracion.UsaDisenador,
                                                                                                        Configuracion.IdReporteSelectivos,
                                                                                                        Configuracion.IdReporteTotales,
                                                                                                        Configuracion.NumeroImpresionesSelectivos,
                                                                                                        Configuracion.NumeroImpresionesTotales,
                                                                                                        Configuracion.NumeroReImpresionesSelectivos,
                                                                                                        Configuracion.NumeroReImpresionesTotales,
                                                                                                        Configuracion.UrlImpresionDirecta,
                                                                                                        Configuracion.UsaDisenadorTotales);
                if (bExiste)
                {
                    // Exito is set only when the data layer confirms the update.
                    Resultado.Exito = true;

                    // Logs the stored state and the new state together, each with the password
                    // masked.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.Configuracion.Modificar", $"El usuario :{Token.IdUsuario} modificó la configuración de inventarios:\n\n Antes:\n\n{SerializarSinContrasena(ConfiguracionIni)}\n\n Despues:\n\n{SerializarSinContrasena(Configuracion)}");
                }
                else
                {
                    // A false return from the data layer gives a generic message.
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al modificar la configuración. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException Ex)
            {
                // Null-argument messages are returned unlogged.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Ex.Message;
            }
            catch (InvalidOperationException Ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Ex.Message;
            }
            catch (Exception Ex)
            {
                // Unexpected errors are logged under the Modificar tag before the generic message
                // is set.
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.Modificar");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = $"Ocurrió un error al modificar la configuración. Consulte la bitácora de errores para más detalles.";
            }

            // The caller reads Exito and Info.Mensaje, as with Agregar.
            return Resultado;
        }

        /// <summary>
        /// Método para dar de baja la configuración.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <returns>Cierto si la operación fue exitosa.</returns>
        public static bool Baja(EToken Token, ESesion Sesion, int IdConfiguracionInventarios)
        {
            // False covers both a refused removal and any error, including null arguments.
            var Exito = false;

            // A single data call does the removal; there are no checks on the id first.
            try
            {
                // Null Token or Sesion returns false without a log entry.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The id is passed as given; a non-positive id is left to the data layer.
                Exito = Inventarios.ConfiguracionesInventarios.BajaConfiguracionInventarios(Token.IdLicencia, Token.IdUsuario, IdConfiguracionInventarios);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                // Exceptions are printed and logged, and the method still returns false.
                Console.WriteLine(Ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.Baja");
            }

            // Returns the data layer's answer, or false on failure.
            return Exito;
        }

        /// <summary>
        /// Método para obtener el nuevo folio de salida de la configuración.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <returns>El nuevo folio de salida.</returns>
        public static int ObtenerNuevoFolioSalida(EToken Token, ESesion Sesion, int IdConfiguracionInventarios, string SerieSalida)
        {
            // 0 is returned both when the arguments are null and when the data call throws, the
            // same value the method starts from.
            var NewFolio = 0;

            // The failure paths below do not change NewFolio.
            try
            {
                // A null Token or Sesion is swallowed, leaving the folio at 0.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The next folio is taken per configuration and series, so different output series
                // get separate numbering.
                NewFolio = Inventarios.ConfiguracionesInventarios.ObtenerNuevoFolioSalida(Token.IdLicencia, Token.IdUsuario, IdConfiguracionInventarios,SerieSalida);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                // Failures are printed and logged, and 0 is returned.
                Console.WriteLine(Ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.ObtenerNuevoFolioSalida");
            }

            // Returns the folio from the data layer, or 0.
            return NewFolio;
        }

        /// <summary>
        /// Método para obtener el nuevo folio de entrada de la configuración.
        /// </summary>
        /// <param name="Token">Token de Seguridad.</param>
        /// <param name="Sesion">Sesión de Usuario.</param>
        /// <returns>El nuevo folio de entrada.</returns>
        public static int ObtenerNuevoFolioEntrada(EToken Token, ESesion Sesion, int IdConfiguracionInventarios, string SerieEntrada)
        {
            // Mirrors ObtenerNuevoFolioSalida for entries; 0 is returned on null arguments or
            // errors.
            var NewFolio = 0;

            // As in the output version, failures below leave NewFolio at 0.
            try
            {
                // A null Token or Sesion ends quietly with 0.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The folio depends on the configuration and the input series together.
                NewFolio = Inventarios.ConfiguracionesInventarios.ObtenerNuevoFolioEntrada(Token.IdLicencia, Token.IdUsuario, IdConfiguracionInventarios, SerieEntrada);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                // Logged under the entry-folio tag before 0 is returned.
                Console.WriteLine(Ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.Configuracion.ObtenerNuevoFolioEntrada");
            }

            // Returns the entry folio, or 0.
            return NewFolio;
        }

        /// <summary>
        /// Serializa la configuración para la bitácora ocultando la contraseña de inventario final.
        /// </summary>
        private static string SerializarSinContrasena(EConfiguracionInventarios Configuracion)
        {
            // A null configuration is serialized directly, which Json.NET writes as the text null,
            // so the log call still gets a string.
            if (Configuracion == null)
                return JsonConvert.SerializeObject(Configuracion);

            // Converts the object to a JSON tree so one property can be replaced before it is
            // written, without changing the configuration object itself.
            var Json = JObject.FromObject(Configuracion);
            // The mask applies only when the property exists and holds a value, so an unset
            // password stays null in the log while any set value, such as "abc", becomes "****".
            if (Json["ContrasenaInventarioFinal"] != null && Json["ContrasenaInventarioFinal"].Type != JTokenType.Null)
                Json["ContrasenaInventarioFinal"] = "****";

            // Formatting.None writes the JSON compactly on one line for the log entry.
            return Json.ToString(Formatting.None);
        }
    }
}

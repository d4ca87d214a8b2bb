/*
 * Wraps the `TerminalesBancarias.Configuracion` data calls that read, save, delete and toggle
 * bank-terminal configurations. Each public method first checks `Token` and `Sesion`, then passes
 * the license and user ids from the token to the data layer. It turns result rows into
 * `EConfiguracionTerminal` objects and writes successful changes to `LNBitacoras`. `Actualizar`
 * runs `InicializarTipo` before its own checks, so the terminal type is replaced by the catalog
 * entry before any type-dependent rule is applied. `SerializarParaBitacora` removes credential
 * fields before a configuration goes into the operation log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxdeRex.LogicaNegocios
{
    public static class LNConfiguracionTerminales
    {
        /// <summary>
        /// Returns a default-constructed `EConfiguracionTerminal`, never null, when arguments are
        /// missing, no row matches or the query fails. Only failures other than a missing argument
        /// are written to the error log.
        /// </summary>
        public static EConfiguracionTerminal Obtener(EToken Token, ESesion Sesion, Int32 IdConfiguracionTerminal)
        {
            EConfiguracionTerminal Resultado = new EConfiguracionTerminal();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                DataTable config = TerminalesBancarias.Configuracion.Obtener(Token.IdLicencia, Token.IdUsuario, IdConfiguracionTerminal);

                // Only the first row is used. A null or empty table leaves the default object from
                // the start of the method.
                if (config != null && config.Rows.Count > 0)
                    Resultado = new EConfiguracionTerminal(config.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNConfiguracionTerminales.Obtener");
            }

            return Resultado;
        }

        /// <summary>
        /// Follows the same pattern as `Obtener`, but returns an empty list, not null, when nothing
        /// is found or an error occurs.
        /// </summary>
        public static List<EConfiguracionTerminal> ObtenerPorCaja(EToken Token, ESesion Sesion, Int32 IdCaja)
        {
            List<EConfiguracionTerminal> Resultado = new List<EConfiguracionTerminal>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                DataTable configs = TerminalesBancarias.Configuracion.ObtenerPorCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);

                if (configs != null && configs.Rows.Count > 0)
                    Resultado = configs.AsEnumerable().Select(dr => new EConfiguracionTerminal(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNConfiguracionTerminales.ObtenerPorCaja");
            }

            return Resultado;
        }

        /// <summary>
        /// Collects every validation failure into `Info.Mensaje`, one line each, before touching
        /// the data layer. Nothing is saved if any message was added. Exceptions are caught and
        /// turned into an error state on the returned result.
        /// </summary>
        public static EResultado Actualizar(EToken Token, ESesion Sesion, EConfiguracionTerminal Configuracion)
        {
            EResultado Resultado = new EResultado();

            try
            {
                if (Token == null || Configuracion == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Configuracion == null ? nameof(Configuracion) : "Sesión");

                if (Configuracion.IdCaja <= 0)
                    Resultado.Info.Mensaje += "La Caja no es válida.\n";

                string MensajeCaja = Resultado.Info.Mensaje?.ToString();
                // Also replaces `Configuracion.Tipo` with the catalog entry. This entry can be
                // null when the id is not in the catalog, which is why the CLIP checks below read
                // `Tipo?.Tipo ?? ""`.
                Resultado = Configuracion.InicializarTipo(Token, Sesion);
                Resultado.Info.Mensaje = MensajeCaja + Resultado.Info.Mensaje;

                if (string.IsNullOrEmpty(Configuracion.Nombre))
                    Resultado.Info.Mensaje += "El Nombre no es válido.\n";

                if (string.IsNullOrEmpty(Configuracion.Usuario))
                    Resultado.Info.Mensaje += "El Usuario no es válido.\n";
                else if (((Configuracion.Tipo?.Tipo ?? "") == "CLIP") && !Utilerias.validarEmail(Configuracion.Usuario))
                    Resultado.Info.Mensaje += "El Usuario no tiene un formato válido.\n";

                if (string.IsNullOrEmpty(Configuracion.ApiKey))
                    Resultado.Info.Mensaje += "El Api Key no es válido.\n";
                else if (((Configuracion.Tipo?.Tipo ?? "") == "CLIP") && !Utilerias.ValidarGUID(Configuracion.ApiKey))
                    Resultado.Info.Mensaje += "El Api Key no tiene formato de GUID.\n";

                if (string.IsNullOrEmpty(Configuracion.Secret))
                    Resultado.Info.Mensaje += "El Secret  no es válido.\n";
                else if (((Configuracion.Tipo?.Tipo ?? "") == "CLIP") && !Utilerias.ValidarGUID(Configuracion.Secret))
                    Resultado.Info.Mensaje += "El Secret no tiene formato de GUID.\n";

                // Either amount is enough. For example, `CobraComision` true with
                // `ImporteComision` 0 and `PorcentajeComision` 5 passes, but both amounts at 0
                // adds the message.
                if (Configuracion.CobraComision && Configuracion.ImporteComision <= 0 && Configuracion.PorcentajeComision <= 0)
                    Resultado.Info.Mensaje += "Si se activa el cobro de comisión, tiene que definir un importe o un porcentaje.\n";

                if (Configuracion.AgregarComisionComoProducto && Configuracion.IdProductoComision <= 0)
                    Resultado.Info.Mensaje += "El Producto no es válido.\n";


                // Any accumulated text, from here or from `InicializarTipo`, fails the save.
                // `Exito` is set to false and the messages are returned.
                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                // The data layer's return value is read as the id of the saved row. Any positive
                // value counts as success.
                int regs = TerminalesBancarias.Configuracion.Actualizar(Token.IdLicencia, Token.IdUsuario, Configuracion.IdCaja,
                    Configuracion.Tipo.IdTipoTerminal, Configuracion.Nombre, Configuracion.Usuario, Configuracion.Contrasena, Configuracion.ApiKey, Configuracion.Secret, Configuracion.CobraComision,
                    Configuracion.ImporteComision, Configuracion.PorcentajeComision, Configuracion.AgregarComisionComoProducto,
                    Configuracion.IdProductoComision, Configuracion.Activa, Configuracion.ParaPrueba);

                if (regs > 0)
                {
                    Resultado.Exito = true;
                    // Writes the returned id back into the caller's object, so the caller can see
                    // which row was stored.
                    Configuracion.IdConfiguracionTerminal = regs;

                    // The logged JSON goes through `SerializarParaBitacora`, so `Contrasena`,
                    // `ApiKey` and `Secret` are left out.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNConfiguracionTerminales.Actualizar", "El usuario :" + Token.IdUsuario.ToString() + " agregó la configuración de Terminal:\r\n" + SerializarParaBitacora(Configuracion));
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al actualizar la configuración. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException AEx)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                // Returns the exception message to the caller. This message includes the name of
                // the missing parameter. It is not written to the error log.
                Resultado.Info.Mensaje = AEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNConfiguracionTerminales.Actualizar");

                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al actualizar la configuración. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        /// <summary>
        /// When `Token` or `Sesion` is null, returns the fresh result untouched, with no message. A
        /// false result from the data layer produces a generic message. Other exceptions are
        /// printed to the console and logged, but the result still carries no message.
        /// </summary>
        public static EResultado Eliminar(EToken Token, ESesion Sesion, Int32 IdConfiguracionTerminal)
        {
            EResultado Resultado = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                bool regs = TerminalesBancarias.Configuracion.Eliminar(Token.IdLicencia, Token.IdUsuario, IdConfiguracionTerminal);

                if (regs)
                {
                    Resultado.Exito = true;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNConfiguracionTerminales.Eliminar", "El usuario :" + Token.IdUsuario.ToString() + " eliminó la configuración de Terminal:\r\n" + IdConfiguracionTerminal.ToString());
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al aliminar la configuración. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());

                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNConfiguracionTerminales.Eliminar");
            }

            return Resultado;
        }

        /// <summary>
        /// Same flow as `Eliminar`, passing the `Activa` flag to the data layer. The operation-log
        /// text is the same whether the configuration is being activated or deactivated.
        /// </summary>
        public static EResultado Activar(EToken Token, ESesion Sesion, Int32 IdConfiguracionTerminal, bool Activa)
        {

            EResultado Resultado = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                bool regs = TerminalesBancarias.Configuracion.Activar(Token.IdLicencia, Token.IdUsuario, IdConfiguracionTerminal, Activa);

                if (regs)
                {
                    Resultado.Exito = true;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNConfiguracionTerminales.Activar", "El usuario :" + Token.IdUsuario.ToString() + " activó la configuración de Terminal:\r\n" + IdConfiguracionTerminal.ToString());
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al activar la configuración. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());

                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNConfiguracionTerminales.Activar");
            }

            return Resultado;
        }

        /// <summary>
        /// Builds compact single-line JSON from all serializable properties, then drops the
        /// credential fields. The removal is by property name, so it only works while the
        /// serialized names match the C# names.
        /// </summary>
        private static string SerializarParaBitacora(EConfiguracionTerminal Configuracion)
        {
            JObject json = JObject.FromObject(Configuracion);
            json.Remove(nameof(EConfiguracionTerminal.Contrasena));
            json.Remove(nameof(EConfiguracionTerminal.ApiKey));
            json.Remove(nameof(EConfiguracionTerminal.Secret));
            return json.ToString(Formatting.None);
        }

        /// <summary>
        /// An extension method that checks the type id and, if it is positive, resolves the full
        /// type from `LNTipoTerminal.Obtener`. It changes `Configuracion.Tipo` in place.
        /// </summary>
        internal static EResultado InicializarTipo(this EConfiguracionTerminal Configuracion, EToken Token, ESesion Sesion)
        {
            EResultado Resultado = new EResultado();

            try
            {
                if (Token == null || Configuracion == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Configuracion == null ? nameof(Configuracion) : "Sesión");

                // A null `Tipo` or an id of 0 or below gives the same message. The catalog is not
                // queried.
                if ((Configuracion.Tipo?.IdTipoTerminal ?? 0) <= 0)
                {
                    Resultado.Info.Mensaje += "El Tipo no es válido.\n";
                }
                else
                {
                    var tipos = LNTipoTerminal.Obtener(Token, Sesion);
                    // `FirstOrDefault` sets `Tipo` to null if the id is missing from the catalog.
                    // This does not add a validation message here.
                    Configuracion.Tipo = tipos.FirstOrDefault(T => T.IdTipoTerminal == Configuracion.Tipo.IdTipoTerminal);
                }

                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                Resultado.Exito = true;
            }
            catch (ArgumentNullException AEx)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = AEx.Message;
            }
            catch
            {
                throw;
            }

            return Resultado;
        }
    }
}

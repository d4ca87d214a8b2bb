/*
 * Static helpers pass inventory-total detail lines between the entity objects and the
 * `Inventarios.DetallesInventarioTotal` data layer. Every method first checks `Token` and `Sesion`
 * for null, then calls the data layer with the license and user ids taken from the token. Any
 * `DataTable` rows that come back are turned into detail entities. The add, delete and clear
 * methods are extensions on `EInventarioTotal`, keep its `Detalles` list or the new line id in
 * step with storage, and write an operation log entry on success. No exception leaves a method:
 * each one is caught and turned into a default or failure return value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios
{
    public static class LNDetallesInventariosTotales
    {
        /// <summary>
        /// Adds one line to the inventory in storage. On success it writes the generated id back
        /// onto the caller's `Detalle` object, so that later calls such as `EliminarDetalle` can
        /// find it. Validation problems come back in `Info.Mensaje` with `Exito` false rather than
        /// as exceptions.
        /// </summary>
        public static EResultado AgregarDetalle(this EInventarioTotal Inventario, EToken Token, ESesion Sesion, EDetalleInventarioTotal Detalle)
        {
            EResultado resultado = new EResultado();

            try
            {
                // The exception message names the first null argument, checked in the order Token,
                // Detalle, Inventario, then Sesión; the catch below copies that message into the
                // result.
                if (Token == null || Detalle == null || Sesion == null || Inventario == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Detalle == null ? "Detalle" : Inventario == null ? "Inventario" : "Sesión");

                // The line must point at this same inventory and at a positive id. For example, a
                // line with `IdInventarioTotal` 5 passed with inventory 7 is rejected, and so is a
                // line where both ids are 0.
                if (Detalle.IdInventarioTotal != Inventario.IdInventarioTotal || Detalle.IdInventarioTotal <= 0)
                    resultado.Info.Mensaje += $"La Detalle no es válido.\n";

                if (Detalle.IdProducto <= 0)
                    resultado.Info.Mensaje += $"Un Producto del detalle no es válido.\n";

                // Messages pile up before this check, so a line that fails both rules reports both
                // text lines in a single result.
                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {
                    resultado.Exito = false;
                    return resultado;
                }

                // The computed fields (difference quantity and amount) are stored exactly as the
                // caller set them; nothing here recalculates them.
                DataTable dtDetalle = Inventarios.DetallesInventarioTotal.AgregarDetalleInventarioTotal(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal,
                    Detalle.IdProducto, Detalle.Producto, Detalle.PrecioUnitario, Detalle.PrecioCosto, Detalle.CantidadInventarioFisico, Detalle.CantidadInventarioTeorico,
                    Detalle.CantidadDiferencia, Detalle.ImporteDiferencia);

                if (dtDetalle != null && dtDetalle.Rows.Count > 0)
                {
                    // Only the first row is read, and its `IdDetalleInventarioTotal` column
                    // becomes the new key.
                    Detalle.IdDetalleInventarioTotal = Convert.ToInt32(dtDetalle.Rows[0]["IdDetalleInventarioTotal"]);
                    resultado.Exito = true;
                    // The log entry serializes `Detalle` after its id has been set, so the log
                    // shows the stored key.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.DetallesInventarioTotal.AgregarDetalle", $"El usuario :{Token.IdUsuario.ToString()} agregó el detalle del inventarios Total:\n\n{JsonConvert.SerializeObject(Detalle)}");
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al agregar el detalle al inventario Total. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ane)
            {
                // A null argument gives an error state with the argument name as the message and
                // is not written to the error log; `Exito` is not touched on this path.
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ane.Message;
            }
            catch (InvalidOperationException ioe)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ioe.Message;
            }
            catch (Exception ex)
            {
                // Only unexpected exceptions reach the error log. The caller gets the same generic
                // message as when the insert returns no rows.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioTotal.AgregarDetalle");
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al agregar el detalle al inventario Total. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }

        /// <summary>
        /// Deletes one line by its id and then reloads the inventory's `Detalles` from what the
        /// data layer returns. Only the inventory id is checked here, not the line id.
        /// </summary>
        public static EResultado EliminarDetalle(this EInventarioTotal Inventario, EToken Token, ESesion Sesion, int IdDetalleInventarioTotal)
        {
            EResultado resultado = new EResultado();
            try
            {
                if (Token == null || Sesion == null || Inventario == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                // This makes sure `Detalles` is not null even when the method returns early on a
                // validation failure.
                if (Inventario.Detalles == null) Inventario.Detalles = new List<EDetalleInventarioTotal>();

                if (Inventario.IdInventarioTotal <= 0)
                    resultado.Info.Mensaje += $"El Inventario Total no es válido.\n";

                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {
                    resultado.Exito = false;
                    return resultado;
                }

                DataTable dtDetalles = Inventarios.DetallesInventarioTotal.EliminarDetalleInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdDetalleInventarioTotal);

                if (dtDetalles != null && dtDetalles.Columns.Count > 0)
                {
                    resultado.Exito = true;
                    // The delete returns the remaining lines, and these replace the in-memory
                    // list. If no rows come back, the removed line was the last one and the
                    // local list is left empty. A failed call gives a table without columns.
                    Inventario.Detalles = dtDetalles.AsEnumerable().Select(dr => new EDetalleInventarioTotal(dr)).ToList();
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallesCapturaInventariosTotales.EliminarDetalle", $"El usuario :{Token.IdUsuario.ToString()} eliminó el detalle del inventario Total:\n\n{IdDetalleInventarioTotal.ToString()}");
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // Unexpected errors go both to the console and to the error log. A null argument
                // is caught silently above, so the result comes back with no message.
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallesCapturaInventariosTotales.EliminarDetalle");
            }

            // If the delete returns no table, or one without columns, `Exito` is not set,
            // `Detalles` keeps its previous contents and no operation log entry is written.
            return resultado;
        }

        /// <summary>
        /// Deletes every line of the inventory in storage and empties the local list. The storage
        /// call is made only when the local `Detalles` list has entries, so the lines must be
        /// loaded into the object first.
        /// </summary>
        public static EResultado LimpiarDetalles(this EInventarioTotal Inventario, EToken Token, ESesion Sesion)
        {
            EResultado resultado = new EResultado();
            try
            {
                if (Token == null || Sesion == null || Inventario == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                if (Inventario.Detalles == null) Inventario.Detalles = new List<EDetalleInventarioTotal>();

                if (Inventario.IdInventarioTotal <= 0)
                    resultado.Info.Mensaje += $"El inventario Total no es válido.\n";

                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {
                    resultado.Exito = false;
                    return resultado;
                }

                // With an empty local list, the method reports success without calling storage,
                // even if stored lines exist.
                if (Inventario.Detalles.Count > 0)
                {
                    bool limpiado = Inventarios.DetallesInventarioTotal.LimpiarDetallesInventarioTotal(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal);
                    // When the data layer returns false, the local list is kept, `Exito` is not
                    // set and no log entry is written.
                    if (limpiado)
                    {
                        resultado.Exito = true;
                        Inventario.Detalles.Clear();
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.DetallesInventarioTotal.LimpiarDetalles", $"El usuario :{Token.IdUsuario.ToString()} limpio los detalles de plantilla:\n\n{Inventario.Nombre}");
                    }
                }
                else resultado.Exito = true;
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioTotal.LimpiarDetalles");
            }

            return resultado;
        }

        /// <summary>
        /// Loads one line by its id. When the row is missing, an argument is null or an error
        /// occurs, the caller gets an instance made with the parameterless constructor, not null.
        /// </summary>
        public static EDetalleInventarioTotal ObtenerPorIdDetalle(EToken Token, ESesion Sesion, int IdDetalleInventarioTotal)
        {
            EDetalleInventarioTotal detalle = new EDetalleInventarioTotal();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtDetalles = Inventarios.DetallesInventarioTotal.ObtenerDetalleInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdDetalleInventarioTotal);
                // Only the first returned row is used.
                if (dtDetalles != null && dtDetalles.Rows.Count > 0)
                    detalle = new EDetalleInventarioTotal(dtDetalles.Rows[0]);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioTotal.Obtener");
            }

            return detalle;
        }

        /// <summary>
        /// Returns all lines of an inventory, or an empty list when there are no rows, an argument
        /// is null or the query fails.
        /// </summary>
        public static List<EDetalleInventarioTotal> Obtener(EToken Token, ESesion Sesion, int IdInventarioTotal)
        {
            List<EDetalleInventarioTotal> Detalles = new List<EDetalleInventarioTotal>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtDetalles = Inventarios.DetallesInventarioTotal.ObtenerDetallesInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdInventarioTotal);

                if (dtDetalles != null && dtDetalles.Rows.Count > 0)
                    Detalles = dtDetalles.AsEnumerable().Select(dr => new EDetalleInventarioTotal(dr)).ToList();
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioTotal.Obtener");
            }

            return Detalles;
        }

        /// <summary>
        /// Same query as `Obtener`, but it keeps only lines that have none of the Servicio,
        /// PrecioAbierto, Transferencia or RequiereGarantia flags in `ControlExistencia`. A line
        /// whose `PrecioUnitario` converts to -1 is kept whatever its flags are.
        /// </summary>
        public static List<EDetalleInventarioTotal> ObtenerParaComercial(EToken Token, ESesion Sesion, int IdInventarioTotal)
        {
            List<EDetalleInventarioTotal> Detalles = new List<EDetalleInventarioTotal>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtDetalles = Inventarios.DetallesInventarioTotal.ObtenerDetallesInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdInventarioTotal);

                // For example, a row with the Servicio flag and price 10 is dropped, while a row
                // with the Servicio flag and price -1 is kept. `ControlExistencia` is converted
                // again for each flag test.
                if (dtDetalles != null && dtDetalles.Rows.Count > 0)
                    Detalles = dtDetalles.AsEnumerable()
                        .Where(dr => !(((EControlExistencia)Convert.ToInt32(dr["ControlExistencia"])).HasFlag(EControlExistencia.Servicio)
                                || ((EControlExistencia)Convert.ToInt32(dr["ControlExistencia"])).HasFlag(EControlExistencia.PrecioAbierto)
                                || ((EControlExistencia)Convert.ToInt32(dr["ControlExistencia"])).HasFlag(EControlExistencia.Transferencia)
                                || ((EControlExistencia)Convert.ToInt32(dr["ControlExistencia"])).HasFlag(EControlExistencia.RequiereGarantia))
                                || Convert.ToInt32(dr["PrecioUnitario"]) == -1
                        )
                        .Select(dr => new EDetalleInventarioTotal(dr)).ToList();
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioTotal.ObtenerParaComercial");
            }


            return Detalles;
        }
        /// <summary>
        /// Loads extended lines from a date range and company, with `IncluirEnviados` passed
        /// straight to the data layer. It then applies the same flag and -1 price filter as
        /// `ObtenerParaComercial`.
        /// </summary>
        public static List<EDetalleInventarioTotalExt> ObtenerNoEnviados(EToken Token, ESesion Sesion, int IdDetalleInventarioTotal, DateTime FechaIni, DateTime FechaFin, int IdEmpresa, bool IncluirEnviados)
        {
            List<EDetalleInventarioTotalExt> Detalles = new List<EDetalleInventarioTotalExt>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable dtDetalles = Inventarios.DetallesInventarioTotal.ObtenerDetallesInventarioTotalNoEnviados(Token.IdLicencia, Token.IdUsuario, IdDetalleInventarioTotal, FechaIni, FechaFin, IdEmpresa, IncluirEnviados);
                if (dtDetalles != null && dtDetalles.Rows.Count > 0)
                    Detalles = dtDetalles.AsEnumerable()
                        .Where(dr => !(((EControlExistencia)Convert.ToInt32(dr["ControlExistencia"])).HasFlag(EControlExistencia.Servicio)
                                    || ((EControlExistencia)Convert.ToInt32(dr["ControlExistencia"])).HasFlag(EControlExistencia.PrecioAbierto)
                                    || ((EControlExistencia)Convert.ToInt32(dr["ControlExistencia"])).HasFlag(EControlExistencia.Transferencia)
                                    || ((EControlExistencia)Convert.ToInt32(dr["ControlExistencia"])).HasFlag(EControlExistencia.RequiereGarantia))
                                    || Convert.ToInt32(dr["PrecioUnitario"]) == -1
                              ).Select(dr => new EDetalleInventarioTotalExt(dr)).ToList();
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // On failure the caller always gets an empty list, never a partly built one.
                Detalles.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleTransferenciaGlobal.cs");
            }

            return Detalles;
        }

        /// <summary>
        /// Stores the id of a related incoming document line against one inventory-total line. It
        /// returns the data layer's flag, or false when an argument is null or the call throws.
        /// </summary>
        public static bool ActualizarCONTPAQEntrada(EToken Token, ESesion Sesion, int IdDetalleInventarioTotal, int IdDetalleDocumentoCONTPAQEntrada)
        {
            bool actualizado = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                actualizado = Inventarios.DetallesInventarioTotal.ActualizarCONTPAQEntrada(Token.IdLicencia, Token.IdUsuario, IdDetalleInventarioTotal, IdDetalleDocumentoCONTPAQEntrada);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioTotal.ActualizarCONTPAQEntrada");
            }

            return actualizado;
        }
        /// <summary>
        /// Counterpart of the incoming version above, for the outgoing document line id. It has the
        /// same false-on-failure behaviour.
        /// </summary>
        public static bool ActualizarCONTPAQSalida(EToken Token, ESesion Sesion, int IdDetalleInventarioTotal, int IdDetalleDocumentoCONTPAQSalida)
        {
            bool actualizado = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                actualizado = Inventarios.DetallesInventarioTotal.ActualizarCONTPAQSalida(Token.IdLicencia, Token.IdUsuario, IdDetalleInventarioTotal, IdDetalleDocumentoCONTPAQSalida);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioTotal.ActualizarCONTPAQSalida");
            }

            return actualizado;
        }
        /// <summary>
        /// Sets or clears the sending flag on one line, as given by `Enviando`. It returns false
        /// when an argument is null or the call throws, so callers cannot tell that case from a
        /// failed update.
        /// </summary>
        public static bool MarcarEnviando(EToken Token, ESesion Sesion, int IdDetalleInventarioTotal, bool Enviando)
        {
            bool actualizado = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                actualizado = Inventarios.DetallesInventarioTotal.MarcarInventarioTotalEnviando(Token.IdLicencia, Token.IdUsuario, IdDetalleInventarioTotal, Enviando);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioTotal.MarcarEnviando");
            }

            return actualizado;
        }
    }

}

/*
 * Extension methods over selective-inventory entities that check their inputs, call the
 * Inventarios.DetallesInventarioSelectivo data layer, map any returned DataTable rows into
 * EDetalleInventarioSelectivo objects and log successful changes through LNBitacoras. Each
 * operation reports through a returned EResultado or list instead of letting exceptions escape,
 * and unexpected exceptions go to LNBitacoras.RegistrarError. The inventory's Detalles list acts
 * as shared state: deleting replaces it with the rows the data layer returns, and clearing empties
 * it. Clearing also reads that list to decide whether to reach the data layer at all.
 * ToDetallesPlantilla converts detail rows into template details without touching the data layer.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Static so its methods can be called as extensions on EInventarioSelectivo and on detail
    /// lists.
    /// </summary>
    public static class LNDetallesInventariosSelectivos
    {
        /// <summary>
        /// Every output row takes its template id from the single Selectivo argument, while the
        /// detail id and product id come from each source row.
        /// </summary>
        public static List<EDetallePlantillaSelectivo> ToDetallesPlantilla(this List<EDetalleInventarioSelectivo> DetallesSelectivo, EInventarioSelectivo Selectivo)
        {


            // A null source list gives an empty list, so callers can iterate the result without
            // checking for null.
            if (DetallesSelectivo == null) return new List<EDetallePlantillaSelectivo>();

            // Rows without a positive product id are dropped, so three rows with IdProducto 5, 0
            // and 8 produce two template details.
            return DetallesSelectivo.Where(DS => DS.IdProducto > 0).Select(DS =>
            {
                EDetallePlantillaSelectivo Detalle = new EDetallePlantillaSelectivo()
                {

                    IdDetallePlantillaInventarioSelectivo = DS.IdDetallePlantillaSelectivo,
                    IdPlantillaInventarioSelectivo = Selectivo.IdPlantillaSelectivo,
                    IdProducto = DS.IdProducto
                };

                return Detalle;

            }).ToList();
        }

        /// <summary>
        /// Success is judged only by whether the data layer returns at least one row, and an
        /// operation log entry is written only on that path.
        /// </summary>
        public static EResultado AgregarDetalle(this EInventarioSelectivo Inventario,EToken Token, ESesion Sesion, EDetalleInventarioSelectivo Detalle)
        {
            EResultado Resultado = new EResultado();

            try
            {
                // The nested conditional reports the first null it finds in the order Token,
                // Detalle, Inventario and otherwise names Sesión; the catch below turns this into
                // an error message.
                if (Token == null || Detalle == null || Sesion == null || Inventario == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Detalle == null ? "Detalle" : Inventario == null ?"Inventario": "Sesión");

                // The detail must point at this inventory with a positive id, so a detail carrying
                // inventory 7 being added to inventory 9 is rejected.
                if (Detalle.IdInventarioSelectivo != Inventario.IdInventarioSelectivo || Detalle.IdInventarioSelectivo <= 0)
                    Resultado.Info.Mensaje += "La Detalle no es válido.\n";

                if (Detalle.IdProducto <= 0)
                    Resultado.Info.Mensaje += "Un Producto del detalle no es válido.\n";


                // Both checks run before this test, so one call can return both messages joined by
                // newlines.
                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }


                // Only the product id is checked locally; the prices and quantities go to the data
                // layer unchanged.
                DataTable dtResultado = Inventarios.DetallesInventarioSelectivo.AgregarDetalleInventarioSelectivo(Token.IdLicencia,
                                                                                                   Token.IdUsuario,
                                                                                                   Inventario.IdInventarioSelectivo,
                                                                                                   Detalle.IdProducto,
                                                                                                   Detalle.Producto,
                                                                                                    Detalle.PrecioUnitario,
                                                                                                    Detalle.PrecioCosto,
                                                                                                    Detalle.CantidadInventarioFisico,
                                                                                                    Detalle.CantidadInventarioTeorico,
                                                                                                    Detalle.CantidadDiferencia,
                                                                                                    Detalle.ImporteDiferencia
                                                                                                   );

                if (dtResultado != null && dtResultado.Rows.Count > 0)
                {
                    Resultado.Exito = true;

                    // The log entry embeds the whole detail serialized as JSON with Newtonsoft, so
                    // every field sent to the data layer is recorded.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                                                            "LNInventarios.DetallesInventarioSelectivo.AgregarDetalle",
                                                            "El usuario :" + Token.IdUsuario.ToString() + " agregó el detalle del inventarios selectivo:\n\n" + JsonConvert.SerializeObject(Detalle)
                                                                );

                }
                else
                {
                    Resultado.Exito = false;
                    // On this path the message is replaced and Exito is false, but Info.Estado is
                    // not changed, unlike in the catch blocks.
                    Resultado.Info.Mensaje = "Ocurrió un error al agregar el detalle al inventario selectivo. Consulte la bitácora de errores para más detalles.";
                }

            }
            catch (ArgumentNullException ANE)
            {
                // Argument and invalid-operation exceptions surface their own text and are not
                // written to the error log.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ANE.Message;
            }
            catch (InvalidOperationException InvENE)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = InvENE.Message;
            }
            catch (Exception ex)
            {

                // Any other exception is logged with its full details and the caller receives only
                // a generic message.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioSelectivo.AgregarDetalle");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al agregar el detalle al inventario selectivo. Consulte la bitácora de errores para más detalles.";

            }

            return Resultado;
        }

        /// <summary>
        /// The detail id is passed to the data layer without local validation; only the inventory
        /// id is checked.
        /// </summary>
        public static EResultado EliminarDetalle(this EInventarioSelectivo Inventario, EToken Token, ESesion Sesion, int IdDetalleInventarioSelectivo)
        {
            EResultado Resultado = new EResultado();


            try
            {
                if (Token == null || Sesion == null || Inventario == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Makes sure Detalles is never null, even when the delete below returns no rows
                // and leaves the list untouched.
                Inventario.Detalles = Inventario.Detalles ?? new List<EDetalleInventarioSelectivo>();

                if (Inventario.IdInventarioSelectivo <= 0)
                    Resultado.Info.Mensaje += "El Inventario Selectivo no es válido.\n";


                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }


                // When the returned table is null or empty, neither Exito nor a message is set by
                // this method.
                DataTable dtResultado = Inventarios.DetallesInventarioSelectivo.EliminarDetalleInventarioSelectivo(Token.IdLicencia,
                                                                                                                         Token.IdUsuario,
                                                                                                                         IdDetalleInventarioSelectivo
                                                                                                                        );

                if (dtResultado != null && dtResultado.Rows.Count > 0)
                {
                    Resultado.Exito = true;

                    // The rows the delete returns become the inventory's new detail list,
                    // replacing the whole list instead of removing a single entry.
                    Inventario.Detalles = dtResultado.AsEnumerable().Select(dr => new EDetalleInventarioSelectivo(dr)).ToList();
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                                                            "LNInventarios.DetallesInventarioSelectivo.Eliminar",
                                                            "El usuario :" + Token.IdUsuario.ToString() + " eliminó el detalle del inventario selectivo:\n\n" + IdDetalleInventarioSelectivo.ToString()
                                                                );

                }

            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                // Unexpected errors are written to the console and to the error log, but Resultado
                // carries no message for them.
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesSelectivoSelectivo.Eliminar");

            }
            return Resultado;
        }

        /// <summary>
        /// Clears every detail of one inventory in the data layer and then in memory, logging the
        /// inventory name.
        /// </summary>
        public static EResultado LimpiarDetalles(this EInventarioSelectivo Inventario, EToken Token, ESesion Sesion)
        {
            EResultado Resultado = new EResultado();
            try
            {
                if (Token == null || Sesion == null || Inventario == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Inventario.Detalles = Inventario.Detalles ?? new List<EDetalleInventarioSelectivo>();

                if (Inventario.IdInventarioSelectivo <= 0)
                    Resultado.Info.Mensaje += "El inventario selectivo no es válido.\n";


                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                // The data layer is called only when the in-memory list has items; an empty or
                // unloaded list reports success without touching stored details, so Detalles must
                // be loaded first.
                if (Inventario.Detalles.Count > 0)
                {
                    bool Exito = Inventarios.DetallesInventarioSelectivo.LimpiarDetallesInventarioSelectivo(Token.IdLicencia,
                                                                                          Token.IdUsuario,
                                                                                          Inventario.IdInventarioSelectivo
                                                                                          );

                    // A false result from the data layer leaves Exito and the message untouched.
                    if (Exito)
                    {
                        Resultado.Exito = true;

                        // Clear empties the existing list instance, so any other reference to the
                        // same list also sees it empty.
                        Inventario.Detalles.Clear();

                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                                                                "LNInventarios.DetallesInventarioSelectivo.LimpiarDetalles",
                                                                "El usuario :" + Token.IdUsuario.ToString() + " limpio los detalles de plantilla:\n\n" + Inventario.Nombre
                                                                    );

                    }

                }
                else
                    Resultado.Exito = true;

            }
            catch (ArgumentNullException)
            {


            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioSelectivo.LimpiarDetalles");
            }

            return Resultado;
        }


        /// <summary>
        /// Unlike the other operations this is a plain static method and the inventory id is not
        /// validated locally.
        /// </summary>
        public static List<EDetalleInventarioSelectivo> Obtener(EToken Token, ESesion Sesion, int IdInventarioSelectivo)
        {
            List<EDetalleInventarioSelectivo> Detalles = new List<EDetalleInventarioSelectivo>();

            try
            {
                // A null Token or Sesion is caught below and yields an empty list, which looks the
                // same as an inventory with no details.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtResultado = Inventarios.DetallesInventarioSelectivo.ObtenerDetallesInventarioSelectivo(Token.IdLicencia,
                                                                                                                  Token.IdUsuario,
                                                                                                                  IdInventarioSelectivo
                                                                                                                  );
                // Rows are mapped only when the table has at least one, so a null or empty table
                // leaves the empty list created above.
                if (dtResultado != null && dtResultado.Rows.Count > 0)
                    Detalles = dtResultado.AsEnumerable().Select(dr => new EDetalleInventarioSelectivo(dr)).ToList();


            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                // Failures are logged and the empty list is still returned, so callers cannot tell
                // an error from an inventory with no details.
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesInventarioSelectivo.Obtener");
            }
            return Detalles;
        }
    }
}

/*
 * Business layer for products. Most public methods check the token and session, call the
 * IxdeRex.Productos data layer or related components, map DataTable rows to entities, and turn
 * exceptions into a default value or an EResultado message. Agregar and Modificar validate fields,
 * reject duplicate numbers, codes and package collisions, save the product, and log JSON snapshots
 * through LNBitacoras. The pricing helpers turn a unit price and tax rows into a net price and
 * back again. ExistenciasDisponibles compares the requested quantity with Comercial or local stock
 * minus pending orders. The only shared state is the _initialized flag, which the catalog and
 * category paging methods set lazily.
 */
using System;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Static container for the product operations. It keeps no per-call state, so its methods can
    /// be called in any order. The catalog and category paging methods call Initialize first when
    /// _initialized is still false.
    /// </summary>
    public static class LNProductos
    {
        /// <summary>
        /// Pairs one EControlExistencia member with its underlying integer value.
        /// ObtenerControlExistencias builds one of these for each enum value.
        /// </summary>
        public class Existencias
        {
            /// <summary>
            /// Integer form of ControlExistencia. It is the same number that Agregar and Modificar
            /// pass to ModificarControlExistenciaProducto through Convert.ToInt32.
            /// </summary>
            public int Valor { get; set; }
            public IxdeRex.Entidades.EControlExistencia ControlExistencia { get; set; }

            public Existencias()
            {
            }

            /// <summary>
            /// Builds a list with one entry for each value that Enum.GetValues returns, in the
            /// order it returns them, without touching the database. Adding a member to
            /// EControlExistencia adds an entry here with no code change.
            /// </summary>
            public static System.Collections.Generic.List<LNProductos.Existencias> ObtenerControlExistencias()
            {
                System.Collections.Generic.List<LNProductos.Existencias> lst = new System.Collections.Generic.List<Existencias>();
                System.Array values = System.Enum.GetValues(typeof(IxdeRex.Entidades.EControlExistencia));
                foreach (object val in values)
                    lst.Add(new Existencias() { Valor = System.Convert.ToInt32(val), ControlExistencia = (IxdeRex.Entidades.EControlExistencia)val });
                return lst;
            }
        }

        /// <summary>
        /// Shared by every caller of this static class. Initialize sets it to true, and
        /// ObtenerCatalogoP, ObtenerCantidadEnCatalogoP and the category paging methods test it
        /// before they query.
        /// </summary>
        private static bool _initialized = false;
        /// <summary>
        /// Clase inicializadora para LogicaNegocios
        /// </summary>
        public static void Initialize()
        {
            // Only sets the flag. The paging methods call this when _initialized is false, and
            // calling it again changes nothing.
            _initialized = true;
        }

        /// <summary>
        /// Creates a product and returns an EResultado. Exito becomes true only when the insert
        /// returns at least one row, and Info.Mensaje then holds the product's data row as read
        /// back from the database. Null arguments, validation problems and duplicates come back as
        /// an informative message instead of an exception. Any other failure is logged and replaced
        /// by a generic message. On success, Producto.IdProducto in the caller's object is
        /// overwritten with the new id.
        /// </summary>
        public static IxdeRex.Entidades.EResultado Agregar(
               IxdeRex.Entidades.EToken Token,
               IxdeRex.Entidades.ESesion Sesion,
               IxdeRex.Entidades.EProducto Producto)
        {
            IxdeRex.Entidades.EResultado resultado = new IxdeRex.Entidades.EResultado();
            // Mensaje starts empty because the validation steps below append to it with +=. A
            // non-empty value after those steps is the signal that validation failed.
            resultado.Info.Mensaje = string.Empty;
            try
            {
                // The ternary reports the first null argument in the order Token, Producto,
                // Sesión, so only one name appears even if several are null. The
                // ArgumentNullException is caught below, and its Message, which includes that
                // name, becomes Info.Mensaje.
                if ((Token == null || Producto == null) || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : Producto == null ? "Producto" : "Sesión"));


                System.Type _tipo = Producto.GetType();
                System.Reflection.PropertyInfo[] _propiedades = typeof(IxdeRex.Entidades.EProducto).GetProperties(System.Reflection.BindingFlags.Public);
                foreach (System.Reflection.PropertyInfo propiedad in _propiedades)
                {
                    string _campoNombre = System.Text.RegularExpressions.Regex.Replace(propiedad.Name.Split('.').Last()
                                  , "([A-Z])"
                                    , " $1", System.Text.RegularExpressions.RegexOptions.Compiled, System.TimeSpan.FromMilliseconds(500)).Trim();

                    System.Text.RegularExpressions.Regex _rgx = new System.Text.RegularExpressions.Regex("^(\\d+)$", System.Text.RegularExpressions.RegexOptions.None, System.TimeSpan.FromMilliseconds(500));
                    if ((propiedad.GetType() == typeof(int) || propiedad.GetType() == typeof(decimal))
                        && !_rgx.IsMatch(propiedad.GetValue(_tipo).ToString()))

                        resultado.Info.Mensaje += "El campo " + _campoNombre + " solamente admite valores numéricos";
                }

                // Because of the null-conditional operator, this is true only when a category
                // object is present and its IdCategoria is 0. With no category object, null
                // compared to 0 is false and no message is added.
                if (Producto.Categoria?.IdCategoria == 0)
                    resultado.Info.Mensaje += "El campo Categoría es obligatorio\n";


                // Each required-field check appends its own line ending in a newline. A product
                // missing both its number and its name therefore reports both problems in one
                // message instead of stopping at the first.
                if (string.IsNullOrWhiteSpace(Producto.NumeroProducto))
                    resultado.Info.Mensaje += "El campo Número es obligatorio\n";

                if (string.IsNullOrWhiteSpace(Producto.Producto))
                    resultado.Info.Mensaje += "El campo Producto es obligatorio\n";

                // Unidad is required only when UsaUnidades is true. A product that does not use
                // units may leave it blank.
                if (string.IsNullOrWhiteSpace(Producto.Unidad) && Producto.UsaUnidades)
                    resultado.Info.Mensaje += "Es necesario capturar las unidades del producto\n";

                if (string.IsNullOrWhiteSpace(Producto.ClaveProdServSAT))
                    resultado.Info.Mensaje += "El campo Producto Servicio SAT es obligatorio\n";

                // The insert always requires the SAT unit key. Modificar skips this requirement
                // when UsaUnidades is true.
                if (string.IsNullOrWhiteSpace(Producto.ClaveUnidadSAT))
                    resultado.Info.Mensaje += "El campo Unidad SAT es obligatorio\n";


                // Turning the collected text into an InvalidOperationException sends control to
                // the matching catch, which copies the text back as an informative message.
                // Nothing has been written by this method yet, so a rejected product leaves no
                // data behind.
                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                    throw new System.InvalidOperationException(resultado.Info.Mensaje.ToString());

                // NumeroProducto is passed to ExisteProducto in both search positions. The lookup
                // is scoped to Producto.IdEmpresa, and it runs only after all field checks have
                // passed.
                if (
                   IxdeRex.Productos.ExisteProducto(
                                                         Token.IdLicencia,
                                                         Token.IdUsuario,
                                                         Producto.IdEmpresa, Producto.NumeroProducto, Producto.NumeroProducto
                                                      )
                )
                    throw new System.InvalidOperationException("El numero de producto: " + Producto.NumeroProducto + " ya existe en la empresa seleccionada.");

                // The same existence test for CodigoProducto. A code that matches an existing
                // product in the company stops the insert with its own message, even if the number
                // was free.
                if(
                   IxdeRex.Productos.ExisteProducto(
                                                         Token.IdLicencia,
                                                         Token.IdUsuario,
                                                         Producto.IdEmpresa, Producto.CodigoProducto, Producto.CodigoProducto
                                                      )
                )
                    throw new System.InvalidOperationException("El código de producto: " + Producto.CodigoProducto + " ya existe en la Empresa seleccionada.");


                // Rejects a number or code that a package already uses. This lookup is scoped by
                // Sesion.IdEmpresa rather than Producto.IdEmpresa, so a product added for another
                // company is checked against the session company's packages.
                if (IxdeRex.Paquetes.ValidaExistePaqueteProductoAgregar(Token.IdLicencia, Token.IdUsuario, Producto.CodigoProducto, Producto.NumeroProducto, Sesion.IdEmpresa))
                    throw new System.InvalidOperationException("El código y/o numero de producto: " + Producto.CodigoProducto + " " + Producto.NumeroProducto + " ya existe como Paquete.");

                // A single insert carries every product field and the ten price levels. It returns
                // a DataTable whose first row must contain the new IdProducto column.
                // ControlExistencia is not part of this call and is saved separately afterwards.
                System.Data.DataTable _dtRetorno = IxdeRex.Productos.AgregarProductoExtendidoConPreciosRetDT(
                                                    Token.IdLicencia,
                                                    Token.IdUsuario,
                                                    Producto.Categoria.IdCategoria,
                                                    Producto.NumeroProducto,
                                                    Producto.Producto,
                                                    Producto.Descripcion,
                                                    Producto.PrecioUnitario,
                                                    Producto.PrecioCosto,
                                                    Producto.PorcentajeDescuento,
                                                    Producto.Unidad,
                                                    Producto.NoIdentificacion,
                                                    Producto.Precio2,
                                                    Producto.Precio3,
                                                    Producto.Precio4,
                                                    Producto.Precio5,
                                                    Producto.Precio6,
                                                    Producto.Precio7,
                                                    Producto.Precio8,
                                                    Producto.Precio9,
                                                    Producto.Precio10,
                                                    Producto.IEPS,
                                                    Producto.Presentaciones,
                                                    Producto.CodigoProducto,
                                                    Producto.ClaveProdServSAT,
                                                    Producto.DescripcionClaveProdServSAT,
                                                    Producto.ClaveUnidadSAT,
                                                    Producto.NombreClaveUnidadSAT,
                                                    Producto.MargenUtilidad,
                                                    Producto.PorcDescPromocion,
                                                    Producto.IdProductoCONTPAQi,
                                                    Producto.IdEmpresa,
                                                    Producto.DesglosarImpuestos,
                                                    Producto.CantidadFiscal, Producto.UsaUnidades,
                                                    Producto.ClaveUnidadVenta,
                                                    Producto.ClaveUnidadCompra,
                                                    Producto.ClaveObjetoImp
                                                );

                // A null or empty table is not treated as an error. The method then returns with
                // Exito not set to true and an empty message.
                if (_dtRetorno != null && _dtRetorno.Rows.Count > 0)
                {
                  resultado.Exito = true;

                  // The generated id is written back into the caller's Producto. The JSON log
                  // entry and the stock-control call that follow both depend on it.
                  Producto.IdProducto = System.Convert.ToInt32(_dtRetorno.Rows[0]["IdProducto"]);

                  // The log stores the whole product serialized with Newtonsoft.Json, including
                  // the new id, as a snapshot of what was inserted.
                  LNBitacoras.AgregarBitacoraOperacion(
                                                          Token,
                                                          Sesion,
                                                          IxdeRex.Entidades.ETipoBitacoraOperacion.Operación,
                                                          "LNProductos.Agregar",
                                                          "El producto se agregó con éxito :\n\n" + Newtonsoft.Json.JsonConvert.SerializeObject(Producto)
                                                        );

                    // ControlExistencia is saved in a second call, as the enum's integer value. If
                    // that call returns false, the product still counts as added and only the
                    // second log entry is skipped.
                    if (IxdeRex.Productos.ModificarControlExistenciaProducto(Token.IdLicencia, Token.IdUsuario, Producto.IdProducto, System.Convert.ToInt32(Producto.ControlExistencia)))
                      LNBitacoras.AgregarBitacoraOperacion(
                                                              Token,
                                                              Sesion,
                                                              IxdeRex.Entidades.ETipoBitacoraOperacion.Operación,
                                                              "LNProductos.Agregar",
                                                              "Se actualizo en control de existencias del producto: " + Producto.Producto + " a " + Producto.ControlExistencia.ToString() + "."
                                                          );

                    // Mensaje receives the DataRow itself rather than text. The row is read back
                    // after both writes, so the caller sees the values as they were stored.
                    resultado.Info.Mensaje = IxdeRex.Productos.ObtenerProducto(Token.IdLicencia, Token.IdUsuario, Producto.IdProducto).Rows[0];

                }
            }
            catch (System.ArgumentNullException e)
            {
                // Null arguments are reported as informative and are not written to the error log.
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.InvalidOperationException e)
            {
                // Validation and duplicate failures arrive here with the text built above. The
                // message is returned unchanged and nothing is logged.
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.Exception e)
            {
                // Any other exception, including data-layer failures, is written to the error log
                // with the method label and hidden behind a generic message that points to that
                // log.
                LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.Agregar"
                );
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = "Ocurrió un error al agregar el producto. Consulte la bitácora de errores para más detalles.";
            }


            return resultado;
        }

        /// <summary>
        /// Updates the existing product identified by Producto.IdProducto, following the same order
        /// as Agregar: validate, check duplicates, write, then log. Duplicates are tolerated when
        /// the value belongs to the product being edited, and the log holds both the stored and the
        /// new version. Exito is the boolean returned by the update. On success, Info.Mensaje holds
        /// the re-read DataRow.
        /// </summary>
        public static IxdeRex.Entidades.EResultado Modificar(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion,
           IxdeRex.Entidades.EProducto Producto)
        {
            IxdeRex.Entidades.EResultado resultado = new IxdeRex.Entidades.EResultado();
            resultado.Info.Mensaje = string.Empty;
            try
            {

                // The first-null reporting order matches Agregar: Token, then Producto, then
                // Sesión.
                if ((Token == null || Producto == null) || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : Producto == null ? "Producto" : "Sesión"));

                // An IdProducto of zero or below means no product was chosen. This is reported
                // before any field validation runs.
                if (Producto.IdProducto <= 0)
                    throw new System.InvalidOperationException("No se ha seleccionado ningun producto para modificar.");

                System.Type _tipo = Producto.GetType();
                System.Reflection.PropertyInfo[] _propiedades = typeof(IxdeRex.Entidades.EProducto).GetProperties(System.Reflection.BindingFlags.Public);
                foreach (System.Reflection.PropertyInfo propiedad in _propiedades)
                {
                    string _campoNombre = System.Text.RegularExpressions.Regex.Replace(propiedad.Name.Split('.').Last()
                                      , "([A-Z])"
                                        , " $1", System.Text.RegularExpressions.RegexOptions.Compiled, System.TimeSpan.FromMilliseconds(500)).Trim();

                    System.Text.RegularExpressions.Regex _rgx = new System.Text.RegularExpressions.Regex("^(\\d+)$", System.Text.RegularExpressions.RegexOptions.None, System.TimeSpan.FromMilliseconds(500));
                    if ((propiedad.GetType() == typeof(int) || propiedad.GetType() == typeof(decimal))
                        && !_rgx.IsMatch(propiedad.GetValue(_tipo).ToString()))

                        resultado.Info.Mensaje += "El campo " + _campoNombre + " solamente admite valores numéricos";
                }

                // As in Agregar, the category message appears only when a category object exists
                // with IdCategoria 0.
                if (Producto.Categoria?.IdCategoria == 0)
                    resultado.Info.Mensaje += "El campo Categoría es obligatorio\n";


                if (string.IsNullOrWhiteSpace(Producto.NumeroProducto))
                    resultado.Info.Mensaje += "El campo Número es obligatorio\n";

                if (string.IsNullOrWhiteSpace(Producto.Producto))
                    resultado.Info.Mensaje += "El campo Producto es obligatorio\n";

                if (string.IsNullOrWhiteSpace(Producto.Unidad) && Producto.UsaUnidades)
                    resultado.Info.Mensaje += "Es necesario capturar las unidades del producto\n";

                if (string.IsNullOrWhiteSpace(Producto.ClaveProdServSAT))
                    resultado.Info.Mensaje += "El campo Producto Servicio SAT es obligatorio\n";

                // Here the SAT unit key is required only when UsaUnidades is false, so a product
                // that uses units may be saved without it.
                if (string.IsNullOrWhiteSpace(Producto.ClaveUnidadSAT) && !Producto.UsaUnidades)
                    resultado.Info.Mensaje += "El campo Unidad SAT es obligatorio\n";


                // All validation finishes before the stored product is read, so an invalid request
                // costs no extra database read.
                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                    throw new System.InvalidOperationException(resultado.Info.Mensaje.ToString());

                // The stored version is read before the write for two reasons: the duplicate
                // checks below compare against its number and code, and it is serialized as the
                // Antes part of the log. ObtenerProducto returns an empty EProducto instead of
                // null when nothing is found.
                IxdeRex.Entidades.EProducto _productoModOriginal = ObtenerProducto(
                                                                                        Token,
                                                                                        Sesion,
                                                                                        Producto.IdProducto
                                                                                     );

                // A number that already exists in the company is accepted when it equals either
                // the original number or the original code. Example: the stored product has number
                // A1 and code B1. Saving number B1 finds a match, but B1 is the original code, so
                // the check passes.
                if (
                   IxdeRex.Productos.ExisteProducto(
                                                         Token.IdLicencia,
                                                         Token.IdUsuario,
                                                         Producto.IdEmpresa, Producto.NumeroProducto, Producto.NumeroProducto
                                                      ) &&
                    Producto.NumeroProducto != _productoModOriginal.NumeroProducto && Producto.NumeroProducto != _productoModOriginal.CodigoProducto
                )
                    throw new System.InvalidOperationException("El numero de producto: " + Producto.NumeroProducto + " ya existe en la empresa seleccionada.");

                // The same rule for the code: it is rejected only if it exists and differs from
                // both the original code and the original number.
                if (
                   IxdeRex.Productos.ExisteProducto(
                                                         Token.IdLicencia,
                                                         Token.IdUsuario,
                                                         Producto.IdEmpresa, Producto.CodigoProducto, Producto.CodigoProducto
                                                      ) &&
                     Producto.CodigoProducto != _productoModOriginal.CodigoProducto && Producto.CodigoProducto != _productoModOriginal.NumeroProducto
                )
                    throw new System.InvalidOperationException("El código de producto: " + Producto.CodigoProducto + " ya existe en la empresa seleccionada.");

                // The package check has no exception for the product's own values, so any number
                // or code shared with a package blocks the update.
                if (IxdeRex.Paquetes.ValidaExistePaqueteProductoAgregar(Token.IdLicencia, Token.IdUsuario, Producto.CodigoProducto, Producto.NumeroProducto, Sesion.IdEmpresa))
                    throw new System.InvalidOperationException("El código y/o numero de producto: " + Producto.CodigoProducto + " " + Producto.NumeroProducto + " ya existe como Paquete.");

                // The product id leads the argument list and NumeroProducto comes near the end, in
                // a different order from the insert. The boolean result becomes Exito directly.
                resultado.Exito = IxdeRex.Productos.ModificarProductoExtendidoConPrecios(
                                                            Token.IdLicencia,
                                                            Token.IdUsuario,
                                                            Producto.IdProducto,
                                                            Producto.Categoria.IdCategoria,
                                                            Producto.Producto,
                                                            Producto.Descripcion,
                                                            Producto.PrecioUnitario,
                                                            Producto.PrecioCosto,
                                                            Producto.PorcentajeDescuento,
                                                            Producto.Unidad,
                                                            Producto.NoIdentificacion,
                                                            Producto.Precio2,
                                                            Producto.Precio3,
                                                            Producto.Precio4,
                                                            Producto.Precio5,
                                                            Producto.Precio6,
                                                            Producto.Precio7,
                                                            Producto.Precio8,
                                                            Producto.Precio9,
                                                            Producto.Precio10,
                                                            Producto.IEPS,
                                                            Producto.Presentaciones,
                                                            Producto.CodigoProducto,
                                                            Producto.ClaveProdServSAT,
                                                            Producto.DescripcionClaveProdServSAT,
                                                            Producto.ClaveUnidadSAT,
                                                            Producto.NombreClaveUnidadSAT,
                                                            Producto.MargenUtilidad,
                                                            Producto.PorcDescPromocion,
                                                            Producto.IdProductoCONTPAQi,
                                                            Producto.NumeroProducto,
                                                            Producto.IdEmpresa,
                                                            Producto.DesglosarImpuestos,
                                                            Producto.CantidadFiscal, Producto.UsaUnidades,
                                                            Producto.ClaveUnidadVenta,
                                                            Producto.ClaveUnidadCompra,
                                                            Producto.ClaveObjetoImp
                                                      );

                if (resultado.Exito)
                {
                  // Before and after snapshots are both serialized into one log entry, so the
                  // changed fields can be compared in the log.
                  LNBitacoras.AgregarBitacoraOperacion(
                                                          Token,
                                                          Sesion,
                                                          IxdeRex.Entidades.ETipoBitacoraOperacion.Operación,
                                                          "LNProductos.Modificar",
                                                          "El producto se modificó con éxito :\n\nAntes : " + Newtonsoft.Json.JsonConvert.SerializeObject(_productoModOriginal) + "\n\n Después:" + Newtonsoft.Json.JsonConvert.SerializeObject(Producto)
                                                        );

                    // Stock control is saved only after the main update succeeded, so a failed
                    // update never changes ControlExistencia.
                    if (IxdeRex.Productos.ModificarControlExistenciaProducto(Token.IdLicencia, Token.IdUsuario, Producto.IdProducto, System.Convert.ToInt32(Producto.ControlExistencia)))
                        LNBitacoras.AgregarBitacoraOperacion(
                                                                Token,
                                                                Sesion,
                                                                IxdeRex.Entidades.ETipoBitacoraOperacion.Operación,
                                                                "LNProductos.Modificar",
                                                                "Se actualizó el control de existencias del producto: " + Producto.Producto + " a " + Producto.ControlExistencia.ToString() + "."
                                                            );


                    // As in Agregar, the message becomes the freshly read DataRow.
                    resultado.Info.Mensaje = IxdeRex.Productos.ObtenerProducto(Token.IdLicencia, Token.IdUsuario, Producto.IdProducto).Rows[0];

                }
            }
            catch (System.ArgumentNullException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.InvalidOperationException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.Exception e)
            {
                LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.Modificar"
                );
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = "Ocurrió un error al modificar el producto. Consulte la bitácora de errores para más detalles.";
            }


            return resultado;
        }

        /// <summary>
        /// Sets a product's status by its internal id. An IdProducto of 0 is reported like a null
        /// argument, with IdProducto as the parameter name. The current product is read first only
        /// so the log can show the previous status next to the new one.
        /// </summary>
        public static IxdeRex.Entidades.EResultado CambiarEstatus(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion,
           int IdProducto, IxdeRex.Entidades.EstatusProducto EstatusNuevo)
        {
            IxdeRex.Entidades.EResultado resultado = new IxdeRex.Entidades.EResultado();
            resultado.Info.Mensaje = string.Empty;
            try
            {
                if ((Token == null || IdProducto == 0) || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : IdProducto == 0 ? "IdProducto" : "Sesión"));

                // ObtenerProducto returns an empty entity when the product is missing, but the
                // status change below is still attempted with the given id.
                IxdeRex.Entidades.EProducto _productoModOriginal = ObtenerProducto(
                                                                                           Token,
                                                                                           Sesion,
                                                                                           IdProducto
                                                                                        );


                // The enum is passed as its integer value. Exito mirrors the data layer's boolean,
                // and no message is set on success.
                resultado.Exito = IxdeRex.Productos.CambiarEstatusProducto(Token.IdLicencia, Token.IdUsuario, IdProducto, (int)EstatusNuevo);

                if (resultado.Exito)
                {
                  // The Antes value comes from the product read before the change, so the old
                  // status is still recorded after the database has replaced it.
                  LNBitacoras.AgregarBitacoraOperacion(
                                                        Token,
                                                        Sesion,
                                                        IxdeRex.Entidades.ETipoBitacoraOperacion.Operación,
                                                        "LNProductos.CambiarEstatus",
                                                        "Se cambio el estatus del producto: " + _productoModOriginal.Producto + " Antes = " + _productoModOriginal.EstatusProducto.EstatusProducto + ", ahora =  " + EstatusNuevo.ToString()
                                                      );
                }
            }
            catch (System.ArgumentNullException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.InvalidOperationException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }

            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.CambiarEstatus"
                );
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = "Ocurrió un error al Cambiar Estatus del producto. Consulte la bitácora de errores para más detalles.";
            }
            return resultado;
        }
        /// <summary>
        /// The same status change, but the product is found through its CONTPAQi id within
        /// IdEmpresa. A product missing from the local database gives an explanatory message
        /// instead of an exception.
        /// </summary>
        public static IxdeRex.Entidades.EResultado CambiarEstatus(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion,
           int IdProductoCONTPAQi, int IdEmpresa, IxdeRex.Entidades.EstatusProducto EstatusNuevo)
        {
            IxdeRex.Entidades.EResultado resultado = new IxdeRex.Entidades.EResultado();
            resultado.Info.Mensaje = string.Empty;
            try
            {
                // Only a zero CONTPAQi id is rejected; negative values go on to the lookup.
                // IdEmpresa is not checked here.
                if ((Token == null || IdProductoCONTPAQi == 0) || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : IdProductoCONTPAQi == 0 ? "IdProductoCONTPAQi" : "Sesión"));

                // Obtener returns a new empty EProducto when no row matches or when it fails. That
                // is why the IdProducto > 0 test below, not the null test, is what detects a
                // missing product.
                IxdeRex.Entidades.EProducto productoModOriginal = Obtener(
                                                                                   Token,
                                                                                   Sesion,
                                                                                   IdProductoCONTPAQi, IdEmpresa
                                                                                );

                if (productoModOriginal != null && productoModOriginal.IdProducto > 0)
                {
                    // The status is changed through the internal IdProducto found by the lookup,
                    // not through the CONTPAQi id.
                    resultado.Exito = IxdeRex.Productos.CambiarEstatusProducto(Token.IdLicencia, Token.IdUsuario, productoModOriginal.IdProducto, (int)EstatusNuevo);

                    if (resultado.Exito)
                    {
                      LNBitacoras.AgregarBitacoraOperacion(
                                                            Token,
                                                            Sesion,
                                                            IxdeRex.Entidades.ETipoBitacoraOperacion.Operación,
                                                            "LNProductos.CambiarEstatus",
                                                            "Se cambio el estatus del producto: " + productoModOriginal.Producto + " Antes = " + productoModOriginal.EstatusProducto.EstatusProducto + ", ahora =  " + EstatusNuevo.ToString()
                                                          );
                    }
                }
                else
                    resultado.Info.Mensaje = "El producto no existe en la BD de POS";
            }
            catch (System.ArgumentNullException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.InvalidOperationException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }

            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.CambiarEstatus"
                );
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = "Ocurrió un error al Cambiar Estatus del producto. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }


        /// <summary>
        /// Returns products of any status visible to the token's licence and user. Sesion is used
        /// only for error logging. On any failure, including a null token, the list is cleared and
        /// returned empty, so callers cannot tell an error from an empty catalogue.
        /// </summary>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProducto> ObtenerProductos(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion)
        {
            System.Collections.Generic.List<IxdeRex.Entidades.EProducto> _entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProducto>();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                // This data-layer query returns products of any status, not only active ones.
                // ObtenerProductosActivos uses the other query.
                System.Data.DataTable _dtEntidades = IxdeRex.Productos.ObtenerProductosCualquierEstatus(Token.IdLicencia, Token.IdUsuario);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                {
                    // Rows are mapped with false as the second constructor argument. The
                    // seller-based methods pass true to the same constructor.
                    foreach (System.Data.DataRow dr in _dtEntidades.Rows)
                        _entidades.Add(new IxdeRex.Entidades.EProducto(dr, false));
                }
            }
            catch (System.Exception e)
            {
                // Clearing discards the rows added before a mapping failure, so callers receive
                // either all products or none.
                _entidades.Clear();
                 LNBitacoras.RegistrarError(
                            Token,
                            Sesion,
                            e,
                            "LNProductos.ObtenerProductos"
                        );
            }

            return _entidades;
        }

        /// <summary>
        /// Returns the data layer's product table for IdRol and the session company. A null token
        /// or session is swallowed without logging.
        /// </summary>
        public static System.Data.DataTable ObtenerDTProductos(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            int IdRol)
        {
            System.Data.DataTable _entidades = new System.Data.DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                _entidades = IxdeRex.Productos.ObtenerProductos(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa);
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerDTProductos"
                );
            }
            finally
            {
                _entidades?.Dispose();
            }

            return _entidades;
        }

        /// <summary>
        /// Returns the data layer's boolean for the given number and company. False is also the
        /// result of any error, and the error is logged.
        /// </summary>
        public static bool ObtenerPresentacionesProductoPorNumeroProducto(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion,
           string NumeroProducto, int idEmpresa)
        {
            bool Entidades = false;
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                Entidades = IxdeRex.Productos.ObtenerPresentacionesProductoPorNumeroProducto(Token.IdLicencia, Token.IdUsuario, NumeroProducto,idEmpresa);
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerPresentacionesProductoPorNumeroProducto"
                );
            }

            return Entidades;
        }

        /// <summary>
        /// Returns the client-specific price computed by the data layer. Errors are logged and give
        /// 0, which callers cannot tell apart from a real zero price.
        /// </summary>
        public static decimal ObtenerPrecioProductoPorCliente(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion,
           int IdProducto, int IdCliente)
        {
            decimal Entidades = 0;
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                Entidades = IxdeRex.Productos.ObtenerPrecioProductoPorCliente(Token.IdLicencia, Token.IdUsuario, IdProducto, IdCliente);
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerPrecioProductoPorCliente"
                );
            }

            return Entidades;
        }

        /// <summary>
        /// Decides whether the quantity in ProductoValidarExistencia.CantidadMovimiento can be
        /// served. Exito true means yes, and Info.Mensaje lists any shortages. The result starts as
        /// a success, so it comes back unchanged when any argument is null or the category type is
        /// not 1. Input validation failures throw InvalidOperationException to the caller, because
        /// they happen outside the inner try. Which stock is compared depends on two company
        /// settings, ValidarExistencia and ConsultarExistenciasAdminPAQ.
        /// </summary>
        public static IxdeRex.Entidades.EResultado ExistenciasDisponibles(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            IxdeRex.Entidades.EEmpresa Empresa,
            IxdeRex.Entidades.EProductoValidarExistencia ProductoValidarExistencia)
        {
            IxdeRex.Entidades.EResultado _retorno = new IxdeRex.Entidades.EResultado();
            _retorno.Info.Mensaje = "";
            // Because Exito starts as true, a case that is not checked counts as available. Only
            // the stock comparisons below can set it to false.
            _retorno.Exito = true;

            // All four objects must be present for any check to run. Otherwise the method reports
            // success without querying anything.
            if (Token != null && Empresa != null && Sesion != null && ProductoValidarExistencia != null)
            {

                // These throws are outside any try in this method, so the exception reaches the
                // caller instead of becoming a message.
                if (ProductoValidarExistencia.IdTipoCategoriaProd == 0)
                    throw new System.InvalidOperationException("El campo IdTipoCategoriaProd es obligatorio");

                // Only category type 1 is validated. Any other non-zero value skips the checks and
                // returns success.
                if (ProductoValidarExistencia.IdTipoCategoriaProd == 1)
                {

                    if (!(ProductoValidarExistencia.IdProducto > 0))
                        throw new System.InvalidOperationException("No se ha seleccionado ningun producto para validar existencias.");

                    // The product name is required. It is also the name shown in the
                    // single-product shortage messages.
                    if (string.IsNullOrWhiteSpace(ProductoValidarExistencia.Producto))
                        throw new System.InvalidOperationException("El campo Producto es obligatorio");


                    // The setting comes back as an object and is converted through its string
                    // form. The text must be a boolean literal such as True or False; otherwise
                    // Convert.ToBoolean throws to the caller.
                    bool ConsultarExistenciasAdminPAQ = System.Convert.ToBoolean(
                        LNConfiguracionesEmpresas.ObtenerValorConfiguracion(
                                                     Token,
                                                     Sesion,
                                                     Empresa.IdEmpresa,
                                                     "ConsultarExistenciasAdminPAQ").ToString()
                                                );

                    // A value on the request itself overrides the company setting, so one call can
                    // force or skip the Comercial lookup regardless of configuration.
                    if (ProductoValidarExistencia.SoloExistenciasCONTPAQi != null)
                        ConsultarExistenciasAdminPAQ = (bool)ProductoValidarExistencia.SoloExistenciasCONTPAQi;


                    // The CONTPAQi package id is required only when Comercial stock will be read
                    // for a package.
                    if (ProductoValidarExistencia.IdProductoCONTPAQi <= 0 && ConsultarExistenciasAdminPAQ && ProductoValidarExistencia.PaqueteDefineCamposExtras)
                        throw new System.InvalidOperationException("No se ha seleccionado ningun paquete para validar existencias.");


                    // The product number and the Comercial warehouse are needed only for the
                    // Comercial lookup. Local-only validation works without them.
                    if (string.IsNullOrWhiteSpace(ProductoValidarExistencia.NumeroProducto) && ConsultarExistenciasAdminPAQ)
                        throw new System.InvalidOperationException("El campo NumeroProducto es obligatorio");


                    if (ProductoValidarExistencia.IdAlmacenAdminPAQ <= 0 && ConsultarExistenciasAdminPAQ)
                        throw new System.InvalidOperationException("El campo IdAlmacenAdminPAQ es obligatorio");



                    // The second setting decides whether stock is validated at all. When it is
                    // false, no branch below runs and the result stays successful.
                    bool ValidarExistencia = System.Convert.ToBoolean(
                        LNConfiguracionesEmpresas.ObtenerValorConfiguracion(
                                                     Token,
                                                     Sesion,
                                                     Empresa.IdEmpresa,
                                                     "ValidarExistencia").ToString()
                                   );

                    // The local warehouse is required whenever validation is on, because both
                    // pending orders and local stock are queried by IdAlmacen.
                    if (ProductoValidarExistencia.IdAlmacen <= 0 && ValidarExistencia)
                        throw new System.InvalidOperationException("El campo IdAlmacen es obligatorio");


                    // Exceptions from the stock queries are caught here and turned into message
                    // text, so from this point on the method does not throw.
                    try
                    {

                        // There are three cases. With both settings on, Comercial stock is read
                        // and pending orders are subtracted. With only ValidarExistencia on, local
                        // stock is read. Otherwise nothing is checked. Each checked case then
                        // splits into a package path and a single-product path.
                        if (ValidarExistencia && ConsultarExistenciasAdminPAQ)
                        {
                            if (ProductoValidarExistencia.PaqueteDefineCamposExtras)
                            {
                                // Package path: Comercial stock per component in the Comercial
                                // warehouse, pending base quantities per component in the local
                                // warehouse for the package's IdProducto, and the package's
                                // component list with the quantity of each component per package.
                                System.Data.DataTable _dtExistenciasPaquete = IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Productos.ObtenerExistenciasPaquetePorAlmacen(Token, Sesion, Empresa, ProductoValidarExistencia.IdAlmacenAdminPAQ, ProductoValidarExistencia.IdProductoCONTPAQi);
                                System.Data.DataTable _dtPedidosPendientesCantBasePaquete = IxdeRex.Productos.ObtenerCantidadBaseEnPedidosPorPaquete(Token.IdLicencia, Token.IdUsuario, ProductoValidarExistencia.IdAlmacen, ProductoValidarExistencia.IdProducto);
                                System.Data.DataTable _dtDetallePaquete = IxdeRex.DetallePaquete.ObtenerDetallePaquete(Token.IdLicencia, Token.IdUsuario, ProductoValidarExistencia.IdProducto);

                                foreach (System.Data.DataRow dr in _dtExistenciasPaquete.Rows)
                                {
                                  // Components are matched across the tables by CONTPAQi id:
                                  // IdProductoContPAQi in the detail rows, IdComponente in the
                                  // stock rows and IdProductoCONTPAQi in the pending rows.
                                  System.Data.DataRow drComponente = _dtDetallePaquete.AsEnumerable()?.FirstOrDefault(drC => System.Convert.ToInt32(drC["IdProductoContPAQi"]) == System.Convert.ToInt32(dr["IdComponente"]));
                                  System.Data.DataRow drPendiente = _dtPedidosPendientesCantBasePaquete?.AsEnumerable()?.FirstOrDefault(drP => System.Convert.ToInt32(dr["IdComponente"]) == System.Convert.ToInt32(drP["IdProductoCONTPAQi"]));

                                  // A component with no matching pending row counts as zero
                                  // pending.
                                  decimal CantidadBasePendiente = System.Convert.ToDecimal(drPendiente?["Pendiente"] ?? 0);
                                  // Stock is scaled by the per-package quantity and compared with
                                  // the requested packages times that same quantity. Example: a
                                  // stock of 10 with Cantidad 2 gives 20, and 4 pending leaves 16.
                                  // Requesting 7 packages needs 14, so that component passes; 9
                                  // packages would need 18 and fail.
                                  decimal numeroBaseComponente = System.Convert.ToDecimal(dr["Exitencia"]) * System.Convert.ToDecimal(drComponente["Cantidad"]);
                                  _retorno.Exito = (numeroBaseComponente - CantidadBasePendiente) >= ProductoValidarExistencia.CantidadMovimiento * System.Convert.ToDecimal(drComponente["Cantidad"]);

                                  // Shortage lines are appended, each preceded by
                                  // Utilerias.SeparadorNuevaLinea, and the product name is wrapped
                                  // in a strong tag, so the message contains HTML markup. The line
                                  // shows the available amount with its Comercial and pending
                                  // parts.
                                  if (!_retorno.Exito)
                                    _retorno.Info.Mensaje += Utilerias.SeparadorNuevaLinea + "No hay existencias disponibles del producto <strong>" + drPendiente["Producto"].ToString() + "</strong> capturado. Disponibles = " + (numeroBaseComponente - CantidadBasePendiente) + "(Comercial: " + numeroBaseComponente + " , Pendientes: " + CantidadBasePendiente + ")";
                                }
                                _dtExistenciasPaquete.Dispose();
                                _dtDetallePaquete.Dispose();
                            }
                            else
                            {
                                // Single product against Comercial: the available amount is
                                // Comercial stock minus the base quantity pending in local orders.
                                // Example: 50 in Comercial and 12 pending leave 38. A request for
                                // 40 sets Exito to false, and the message reports 38 together with
                                // both parts.
                                decimal existenciasComercial = IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Productos.ObtenerExistenciaProductoPorAlmacen(Token, Sesion, Empresa, ProductoValidarExistencia.IdAlmacenAdminPAQ, ProductoValidarExistencia.IdProductoCONTPAQi, ProductoValidarExistencia.NumeroProducto, ProductoValidarExistencia.CodigoProducto);
                                // This helper returns 0 for a Demo licence, so for Demo companies
                                // the full Comercial stock counts as available.
                                decimal PedidosPendientesCantBase = ObtenerCantidadBaseEnPedidosPorProducto(
                                                                            Token,
                                                                            Sesion,
                                                                            ProductoValidarExistencia.IdAlmacen, ProductoValidarExistencia.IdProducto
                                                                            );
                                _retorno.Exito = (existenciasComercial - PedidosPendientesCantBase) >= ProductoValidarExistencia.CantidadMovimiento;
                                // The single-product path assigns the message with = rather than
                                // +=, because there is only one line to report.
                                if (!_retorno.Exito)
                                    _retorno.Info.Mensaje = "No hay existencias disponibles del producto <strong>" + ProductoValidarExistencia.Producto + "</strong> capturado. Disponibles = " + (existenciasComercial - PedidosPendientesCantBase) + "(Comercial: " + existenciasComercial + " , Pendientes: " + PedidosPendientesCantBase + ")";
                            }
                        }
                        else if (ValidarExistencia)
                        {
                            if (ProductoValidarExistencia.PaqueteDefineCamposExtras)
                            {
                                // Local package stock: one row per component with its Existencia
                                // and Cantidad per package. Each component must hold
                                // CantidadMovimiento times Cantidad. Unlike the Comercial path,
                                // Existencia is not multiplied by Cantidad and pending orders are
                                // not subtracted.
                                System.Data.DataTable _dtExistenciasPaquete = IxdeRex.Productos.ExistenciasPaquete(Token.IdLicencia, Token.IdUsuario, ProductoValidarExistencia.IdAlmacen, ProductoValidarExistencia.IdProducto);
                                foreach (System.Data.DataRow dr in _dtExistenciasPaquete.Rows)
                                {
                                  decimal Existencia = System.Convert.ToDecimal(dr["Existencia"]);
                                  _retorno.Exito = Existencia >= ProductoValidarExistencia.CantidadMovimiento * System.Convert.ToDecimal(dr["Cantidad"]);
                                  if (!_retorno.Exito)
                                    _retorno.Info.Mensaje += Utilerias.SeparadorNuevaLinea + "No hay existencias disponibles del producto <strong>" + dr["Producto"].ToString() + "</strong> capturado. Disponibles = " + Existencia;
                                }
                            }
                            else
                            {
                              // Single product against local stock only. The data layer's figure
                              // is compared directly with the requested quantity, with no
                              // pending-order deduction.
                              decimal Existencia = IxdeRex.Productos.ExistenciaProducto(Token.IdLicencia, Token.IdUsuario, ProductoValidarExistencia.IdAlmacen, ProductoValidarExistencia.IdProducto);
                              _retorno.Exito = Existencia >= ProductoValidarExistencia.CantidadMovimiento;
                              if (!_retorno.Exito)
                                _retorno.Info.Mensaje = "No hay existencias disponibles del producto <strong>" + ProductoValidarExistencia.Producto + "</strong> capturado. Disponibles = " + Existencia;
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        // The message is replaced, not appended, by the separator plus the
                        // exception text, unless that text is already present. Exito keeps
                        // whatever value it had when the error occurred.
                        if (!_retorno.Info.Mensaje.ToString().Contains(e.Message))
                            _retorno.Info.Mensaje = Utilerias.SeparadorNuevaLinea + e.Message;
                    }
                }
            }

            return _retorno;
        }

        /// <summary>
        /// Returns the total base quantity committed in pending orders for a product in a
        /// warehouse; ExistenciasDisponibles uses it. For Demo-licence companies the data layer is
        /// not queried and the result is 0. Null arguments also return 0 without logging, while
        /// other errors are logged and return 0.
        /// </summary>
        public static decimal ObtenerCantidadBaseEnPedidosPorProducto(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            int IdAlmacen,int IdProducto)
        {
            decimal Entidades = 0;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The licence type is taken from the session's company, not from the warehouse's
                // company.
                IxdeRex.Entidades.EEmpresa _empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                if (_empresa.TipoLicencia != IxdeRex.Entidades.ETipoLicencia.Demo)
                  Entidades = IxdeRex.Productos.ObtenerCantidadBaseEnPedidos(Token.IdLicencia, Token.IdUsuario, IdAlmacen, IdProducto);
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerCantidadBaseEnPedidosPorProducto"
                );
            }

            return Entidades;
        }

        /// <summary>
        /// Valida si el producto no tiene existencias disponibles comerciales en pedidos pendientes.
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdAlmacen"></param>
        /// <param name="IdProducto"></param>
        /// <returns></returns>
        public static System.Data.DataTable ObtenerVentasComercialPendientesPorProducto(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            int IdAlmacen, int IdProducto)
        {
            // Uses the same Demo gate as ObtenerCantidadBaseEnPedidosPorProducto. Demo companies
            // and null arguments get an empty DataTable with no columns; other errors are logged
            // and also return it.
            System.Data.DataTable Entidades = new System.Data.DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                IxdeRex.Entidades.EEmpresa _empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                if (_empresa.TipoLicencia != IxdeRex.Entidades.ETipoLicencia.Demo)
                    Entidades = IxdeRex.Productos.ObtenerVentasComercialPendientesPorProducto(Token.IdLicencia, Token.IdUsuario, IdAlmacen, IdProducto);
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerVentasComercialPendientesPorProducto"
                );
            }

            return Entidades;
        }

        /// <summary>
        /// Thin wrapper that returns the rows matching the number within IdEmpresa. A null token or
        /// a failed query is logged and leaves the empty table.
        /// VerificarPrecioPorNumeroCodigoProducto relies on that empty table to fall back to the
        /// code search.
        /// </summary>
        public static System.Data.DataTable ObtenerProductoPorNumeroProducto(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion,
           string NumeroProducto, int IdEmpresa)
        {
            System.Data.DataTable Entidades = new System.Data.DataTable();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                Entidades = IxdeRex.Productos.ObtenerProductoPorNumeroProducto(Token.IdLicencia, Token.IdUsuario, NumeroProducto, IdEmpresa);
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductoPorNumeroProducto"
                );
            }

            return Entidades;
        }

        /// <summary>
        /// The code-based counterpart, used as the second lookup by
        /// VerificarPrecioPorNumeroCodigoProducto. It has the same empty-table result on failure.
        /// </summary>
        public static System.Data.DataTable ObtenerProductoPorCodigoProducto(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            string CodigoProducto, int IdEmpresa)
        {
            System.Data.DataTable Entidades = new System.Data.DataTable();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                Entidades = IxdeRex.Productos.ObtenerProductoPorCodigoProducto(Token.IdLicencia, Token.IdUsuario, CodigoProducto, IdEmpresa);
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductoPorCodigoProducto"
                );
            }

            return Entidades;
        }

        /// <summary>
        /// Returns the active product search options for the licence. Errors are logged and leave
        /// an empty table.
        /// </summary>
        public static System.Data.DataTable ObtenerOpcionesBuscarProductosActivas(
          IxdeRex.Entidades.EToken Token,
          IxdeRex.Entidades.ESesion Sesion)
        {
            System.Data.DataTable Entidades = new System.Data.DataTable();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                Entidades = IxdeRex.Productos.ObtenerOpcionesBuscarProductosActivas(Token.IdLicencia, Token.IdUsuario);
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerOpcionesBuscarProductosActivas"
                );
            }

            return Entidades;
        }

        /// <summary>
        /// Same mapping and all-or-nothing error handling as ObtenerProductos, but over the data
        /// layer's ObtenerProductos query instead of the any-status query.
        /// </summary>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProducto> ObtenerProductosActivos(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion)
        {
            System.Collections.Generic.List<IxdeRex.Entidades.EProducto> _entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProducto>();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                System.Data.DataTable _dtEntidades = IxdeRex.Productos.ObtenerProductos(Token.IdLicencia, Token.IdUsuario);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in _dtEntidades.Rows)
                        _entidades.Add(new IxdeRex.Entidades.EProducto(dr, false));
                }
            }
            catch (System.Exception e)
            {
                _entidades.Clear();
                 LNBitacoras.RegistrarError(
                            Token,
                            Sesion,
                            e,
                            "LNProductos.ObtenerProductosActivos"
                        );
            }

            return _entidades;
        }

        /// <summary>
        /// Looks up a product by its CONTPAQi id within a company, including inactive ones. The
        /// method never returns null: when nothing matches, the id is 0, or anything fails, the
        /// caller gets a new EProducto with default values, so callers test IdProducto &gt; 0.
        /// Errors are printed to the console and also logged.
        /// </summary>
        public static IxdeRex.Entidades.EProducto Obtener(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, int IdProductoCONTPAQi, int IdEmpresa)
        {
            IxdeRex.Entidades.EProducto _entidad = new IxdeRex.Entidades.EProducto();
            try
            {
                // A zero id is raised as ArgumentNullException with the name IdProducto. There is
                // only a general catch here, so it is logged like any other error.
                if ((Token == null || IdProductoCONTPAQi == 0) || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : IdProductoCONTPAQi == 0 ? "IdProducto" : "Sesión"));

                System.Data.DataTable _dtEntidad = IxdeRex.Productos.ObtenerProductoPorIdProductoCONTPAQiCualquierEstatus(Token.IdLicencia, Token.IdUsuario, IdProductoCONTPAQi, IdEmpresa);
                if (_dtEntidad != null && _dtEntidad.Rows.Count > 0)
                {
                    System.Data.DataRow dr = _dtEntidad.Rows[0];
                    _entidad = new IxdeRex.Entidades.EProducto(dr, false);
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.Obtener"
                );
            }

            return _entidad;
        }

        /// <summary>
        /// Reads one product by its internal id and maps the first row. It has the same
        /// empty-entity result and console-plus-log error handling as Obtener. Modificar and
        /// CambiarEstatus use it to capture the stored state before writing.
        /// </summary>
        public static IxdeRex.Entidades.EProducto ObtenerProducto(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, int idProducto)
        {
            IxdeRex.Entidades.EProducto _entidad = new IxdeRex.Entidades.EProducto();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                System.Data.DataTable _dtEntidad = IxdeRex.Productos.ObtenerProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                if (_dtEntidad != null && _dtEntidad.Rows.Count > 0)
                {
                    System.Data.DataRow dr = _dtEntidad.Rows[0];
                    _entidad = new IxdeRex.Entidades.EProducto(dr, false);
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProducto"
                );
            }

            return _entidad;
        }


        /// <summary>
        /// Maps the first price row for the product into EPreciosProducto. When there is no row or
        /// the query fails, the default object is returned. VerificarPrecioPorNumeroCodigoProducto
        /// checks IdProducto &gt; 0 on the result to know whether prices were found.
        /// </summary>
        public static IxdeRex.Entidades.EPreciosProducto ObtenerPrecios(
    IxdeRex.Entidades.EToken Token,
    IxdeRex.Entidades.ESesion Sesion,
    int idProducto)
        {
            IxdeRex.Entidades.EPreciosProducto _entidades = new IxdeRex.Entidades.EPreciosProducto();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                System.Data.DataTable _dtEntidades = IxdeRex.Productos.ObtenerPreciosProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                {
                    System.Data.DataRow dr = _dtEntidades.Rows[0];
                    _entidades = new IxdeRex.Entidades.EPreciosProducto(dr, "");
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerPrecios"
                );
            }

            return _entidades;
        }

        /// <summary>
        /// DataTable version of ObtenerProducto with no mapping. It returns an empty table on a
        /// null token or an error.
        /// </summary>
        public static System.Data.DataTable ObtenerDTProducto(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, int idProducto)
        {
            System.Data.DataTable _entidades = new System.Data.DataTable();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                _entidades = IxdeRex.Productos.ObtenerProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerDTProducto"
                );
            }

            return _entidades;
        }


        /// <summary>
        /// Obtiene lista de productos por vendedor con usuario especificado
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idUsuario"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProducto> ObtenerProductosPorVendedor(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, int idUsuario)
        {
            // Collects the products for a user. If the user has seller records, the products
            // associated with each seller and company pair are merged. Otherwise, all products of
            // any status are returned, queried with idUsuario in the user position instead of
            // Token.IdUsuario. Any error clears the list.
            System.Collections.Generic.List<IxdeRex.Entidades.EProducto> _entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProducto>();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                System.Data.DataTable ComponenteVendedor = IxdeRex.Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, idUsuario);

                int idVend = 0;
                int idEmp = 0;
                System.Data.DataTable _dtEntidades;

                // Every seller row found for the user is processed, and each one triggers its own
                // query.
                if (ComponenteVendedor.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in ComponenteVendedor.Rows)
                    {
                        // idVend and idEmp are overwritten for each row; only the current pair is
                        // used for that row's query.
                        idVend = System.Convert.ToInt32(dr["IdVendedor"]);
                        idEmp = System.Convert.ToInt32(dr["IdEmpresa"]);

                        _dtEntidades = IxdeRex.VendedoresProductos.ObtenerProductosAsociadosPorVendedor(Token.IdLicencia, Token.IdUsuario, idVend, idEmp);
                        if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow dr2 in _dtEntidades.Rows)
                            {
                                // Contains relies on EProducto's equality to skip a product
                                // already collected from an earlier seller row. A new EProducto is
                                // then built for the add.
                                if (!_entidades.Contains(new IxdeRex.Entidades.EProducto(dr2, true)))
                                    _entidades.Add(new IxdeRex.Entidades.EProducto(dr2, true));
                            }
                        }
                    }
                }
                else
                {
                    // se cambio esto porque de aqui se obtienen los productos para los clientes y los vendedores no tienen asignado productos
                    _dtEntidades = IxdeRex.Productos.ObtenerProductosCualquierEstatus(Token.IdLicencia, idUsuario);
                    if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dr in _dtEntidades.Rows)
                            _entidades.Add(new IxdeRex.Entidades.EProducto(dr, true));
                    }
                }
            }
            catch (System.Exception e)
            {
                _entidades.Clear();
                 LNBitacoras.RegistrarError(
                            Token,
                            Sesion,
                            e,
                            "LNProductos.ObtenerProductosPorVendedor"
                        );
            }

            return _entidades;
        }

        /// <summary>
        /// Obtiene lista de productos por vendedor con usuario especificado
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idUsuario"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> ObtenerProductosEPorVendedor(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, int idUsuario)
        {
            // Variant that returns EProductoE with stock attached. Only the first seller row is
            // used. When the user has none, idVend stays 0 and all products of any status are
            // read. Stock for that seller id, which is 0 when there is no seller, is fetched once,
            // and each product receives the entries whose IdProducto matches.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> _entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoE>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                System.Data.DataTable ComponenteVendedor = IxdeRex.Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, idUsuario);

                int idVend = 0;
                int idEmp = 0;
                // Only the first seller row counts; any further rows for the same user are
                // ignored. ObtenerProductosPorVendedor merges all of them instead.
                if (ComponenteVendedor.Rows.Count > 0)
                {
                    idVend = System.Convert.ToInt32(ComponenteVendedor.Rows[0]["IdVendedor"]);
                    idEmp = System.Convert.ToInt32(ComponenteVendedor.Rows[0]["IdEmpresa"]);
                }

                System.Data.DataTable _dtEntidades;
                if (idVend == 0)
                {
                    // No seller: all products of any status, with idUsuario in the user position.
                    _dtEntidades = IxdeRex.Productos.ObtenerProductosCualquierEstatus(Token.IdLicencia, idUsuario);
                }
                else
                {
                    _dtEntidades = IxdeRex.VendedoresProductos.ObtenerProductosAsociadosPorVendedor(Token.IdLicencia, Token.IdUsuario, idVend, idEmp);
                }

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                {
                    // Stock is loaded once for all products and filtered in memory for each
                    // product. Example: three products and stock rows for products 5, 5 and 8 give
                    // product 5 two entries, product 8 one, and the third product an empty list.
                    System.Collections.Generic.List<IxdeRex.Entidades.EExistenciasProducto> Existencias = LNExistenciaProducto.ObtenerExistenciasProductos(Token, Sesion, idVend);

                    _entidades = _dtEntidades.AsEnumerable().Select(dr =>
                    {
                        IxdeRex.Entidades.EProductoE Producto = new IxdeRex.Entidades.EProductoE(dr);
                        Producto.Existencia = Existencias.Where(E => E.IdProducto == Producto.IdProducto).ToList();
                        return Producto;
                    }).ToList();


                }
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                // Null arguments return an empty list without logging. Other errors clear any
                // partial result and are logged under the ObtenerProductosPorVendedor label.
                _entidades.Clear();
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductosPorVendedor"
                );
            }

            return _entidades;
        }

        /// <summary>
        /// Lee todos los registros activos de Productos para un Cliente Desconectado en el disposotivo Web
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> ObtenerDesconectado(IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion)
        {
            // Returns products of any status for offline clients. The query runs on a separate
            // Task. lstEntidades is captured by the lambda and replaced only after all rows have
            // been mapped, so a failure leaves it as the new empty list.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> lstEntidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoE>();

            try
            {
                System.Threading.Tasks.Task t1 = new System.Threading.Tasks.Task(() =>
                {
                    // se cambio esto porque de aqui se obtienen los productos para los clientes y los vendedores no tienen asignado productos
                    System.Data.DataTable dt = IxdeRex.Productos.ObtenerProductosCualquierEstatusDesconectado(Token.IdLicencia, Token.IdUsuario, 1);

                    // The list is replaced only when rows come back; otherwise the empty list
                    // created above is returned.
                    if (dt != null && dt.Rows.Count > 0)
                        lstEntidades = dt.AsEnumerable().Select(dr => new IxdeRex.Entidades.EProductoE(dr)).ToList();
                }
                );
                // Start followed at once by Wait blocks the calling thread until the query
                // finishes, so the method behaves synchronously.
                t1.Start();
                // Wait rethrows a failure inside the task as an AggregateException. The catch
                // below logs it under the ObtenerProductosPorVendedor label.
                t1.Wait();
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductosPorVendedor"
                );
            }

            return lstEntidades;
        }

        /// <summary>
        /// Lee todos los registros activos de Productos para un Cliente Desconectado en el disposotivo Web
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> ObtenerDesconectado(IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion, System.DateTime FechaHoraModificacion)
        {
            // Incremental variant: only the products the data layer reports as modified since
            // FechaHoraModificacion, using the same blocking Task pattern. Here the catch also
            // clears the list.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> lstEntidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoE>();
            try
            {
                System.Threading.Tasks.Task t1 = new System.Threading.Tasks.Task(() =>
                {
                    System.Data.DataTable dt = IxdeRex.Productos.ObtenerProductosPorFechaHoraModificacionDesconectado(Token.IdLicencia, Token.IdUsuario, FechaHoraModificacion);
                    if (dt != null && dt.Rows.Count > 0)
                        lstEntidades = dt.AsEnumerable().Select(dr => new IxdeRex.Entidades.EProductoE(dr)).ToList();
                }
                );
                t1.Start();
                t1.Wait();
            }
            catch (System.Exception e)
            {
                lstEntidades.Clear();
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductosPorVendedor"
                );
            }

            return lstEntidades;
        }

        /// <summary>
        /// Lee todos los registros activos de Productos para un Cliente Desconectado en el disposotivo Web
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> ObtenerDesconectado(IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion, System.DateTime FechaHoraModificacion, int idEmpresa)
        {
            // The same incremental query restricted to idEmpresa. Errors clear the list and are
            // logged under the shared label.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> lstEntidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoE>();
            try
            {
                System.Threading.Tasks.Task t1 = new System.Threading.Tasks.Task(() =>
                {
                    System.Data.DataTable dt = IxdeRex.Productos.ObtenerProductosPorFechaHoraModificacionDesconectado(Token.IdLicencia, Token.IdUsuario, FechaHoraModificacion, idEmpresa);
                    if (dt != null && dt.Rows.Count > 0)
                        lstEntidades = dt.AsEnumerable().Select(dr => new IxdeRex.Entidades.EProductoE(dr)).ToList();
                }
                );
                t1.Start();
                t1.Wait();
            }
            catch (System.Exception e)
            {
                lstEntidades.Clear();
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductosPorVendedor"
                );
            }

            return lstEntidades;
        }

        /// <summary>
        /// Lee todos los registros activos de Productos para un Cliente Desconectado en el disposotivo Web
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> ObtenerDesconectado(IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion, int idEmpresa)
        {
            // Full any-status download restricted to idEmpresa. As in the first overload, errors
            // leave the list empty because it is assigned only after mapping completes.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoE> lstEntidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoE>();

            try
            {
                System.Threading.Tasks.Task t1 = new System.Threading.Tasks.Task(() =>
                {
                    // se cambio esto porque de aqui se obtienen los productos para los clientes y los vendedores no tienen asignado productos
                    System.Data.DataTable dt = IxdeRex.Productos.ObtenerProductosCualquierEstatusDesconectado(Token.IdLicencia, Token.IdUsuario, 1, idEmpresa);

                    if (dt != null && dt.Rows.Count > 0)
                        lstEntidades = dt.AsEnumerable().Select(dr => new IxdeRex.Entidades.EProductoE(dr)).ToList();
                }
                );
                t1.Start();
                t1.Wait();
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductosPorVendedor"
                );
            }

            return lstEntidades;
        }

        /// <summary>
        /// Lee todos los registros activos de ProductoS por vendedor con su usuario dado Por FechaHoraModificacion
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idUsuario"></param>
        /// <param name="fechaHoraModificacion"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProducto> ObtenerProductosPorVendedorPorFechaHoraModificacion(IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            int idUsuario, System.DateTime fechaHoraModificacion)
        {
            // Incremental version of the seller lookup: products modified since
            // fechaHoraModificacion, either those associated with the user's first seller or, when
            // the user has none, all products for idUsuario. Unlike ObtenerProductosEPorVendedor,
            // the seller query here is not filtered by company.
            System.Collections.Generic.List<IxdeRex.Entidades.EProducto> Entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProducto>();

            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                System.Data.DataTable ComponenteVendedor = IxdeRex.Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, idUsuario);

                int idVend = 0;
                if (ComponenteVendedor.Rows.Count > 0)
                {
                    idVend = System.Convert.ToInt32(ComponenteVendedor.Rows[0]["IdVendedor"]);
                }

                System.Data.DataTable _dtEntidades;
                if (idVend == 0)
                {
                    // Without a seller, idUsuario goes in the user position. With a seller,
                    // Token.IdUsuario is used together with the seller id.
                    _dtEntidades = IxdeRex.Productos.ObtenerProductosPorFechaHoraModificacion(Token.IdLicencia, idUsuario, fechaHoraModificacion);
                }
                else
                {
                    _dtEntidades = IxdeRex.VendedoresProductos.ObtenerProductosAsociadosPorVendedorPorFechaHoraModificacion(Token.IdLicencia, Token.IdUsuario, idVend, fechaHoraModificacion);
                }
                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in _dtEntidades.Rows)
                        Entidades.Add(new IxdeRex.Entidades.EProducto(dr, true));
                }
            }
            catch (System.Exception e)
            {
                Entidades.Clear();
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductosPorVendedorPorFechaHoraModificacion"
                );
            }

            return Entidades;
        }

        #region Metodos para Resumen Ventas x Producto
        // Metodo que obtiene la lista de productos mas vendidos en un periodo
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoTopTen> MasVendidos(
              IxdeRex.Entidades.EToken Token,
              IxdeRex.Entidades.ESesion Sesion,
              int IdRol, string OrdenPor, IxdeRex.Entidades.OperacionTopParametros Parametros)
        {
            // Returns the top-selling products for the session company, ordered by OrdenPor, with
            // Parametros.Intervalo and Parametros.Decremento passed through unchanged. A null
            // token, session or parameters object gives an empty list without logging.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoTopTen> Entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoTopTen>();
            try
            {

                // The reported name follows the order token, Sesión, Parametros. MasDevueltos
                // checks the same three objects but reports Parametros before Sesión.
                if ((Token == null || Sesion == null) || Parametros == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : Sesion == null ? "Sesión" : "Parametros");

                System.Data.DataTable _dtEntidades = IxdeRex.Productos.MasVendidos(Token.IdLicencia, Token.IdUsuario,
                                                                 IdRol, Sesion.IdEmpresa, OrdenPor,
                                                                 Parametros.Intervalo,
                                                                 Parametros.Decremento);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                {
                    Entidades = _dtEntidades.AsEnumerable().Select(dr =>
                        new IxdeRex.Entidades.EProductoTopTen(dr)
                     ).ToList();
                }
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                Entidades.Clear();
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.MasVendidos"
                );
            }
            return Entidades;
        }
        /// <summary>
        /// Most-returned counterpart of MasVendidos, with identical parameters and handling. Its
        /// errors are logged under the MasVendidos label.
        /// </summary>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoTopTen> MasDevueltos(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            int IdRol, string OrdenPor, IxdeRex.Entidades.OperacionTopParametros Parametros)
        {
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoTopTen> Entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoTopTen>();
            try
            {

                if ((Token == null || Sesion == null) || Parametros == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : Parametros == null ? "Parametros" : "Sesión"));

                System.Data.DataTable _dtEntidades = IxdeRex.Productos.MasDevueltos(Token.IdLicencia, Token.IdUsuario,
                                                                 IdRol, Sesion.IdEmpresa, OrdenPor,
                                                                 Parametros.Intervalo,
                                                                 Parametros.Decremento);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                {
                    Entidades = _dtEntidades.AsEnumerable().Select(dr =>
                        new IxdeRex.Entidades.EProductoTopTen(dr)
                     ).ToList();
                }
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                Entidades.Clear();
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.MasVendidos"
                );
            }
            return Entidades;
        }

        #endregion Metodos para Resumen Ventas x Producto
        #region Metodos para Punto de Venta

        // Metodo que obtiene lista de productos agiles en punto de venta
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> ObtenerAgil(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion, int idEmpresa, int ListaPrecios)
        {
            // Maps each row of the quick product query for the company and price list into
            // EProductoVenta, with an empty string as the second argument. Returns an empty list
            // when nothing is found or on any error.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> Entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                System.Data.DataTable _dtEntidades = IxdeRex.Productos.ObtenerProductosAgil(Token.IdLicencia, Token.IdUsuario, idEmpresa, ListaPrecios);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                    Entidades = _dtEntidades.AsEnumerable().Select(dr =>
                         new IxdeRex.Entidades.EProductoVenta(dr, "")
                      ).ToList();
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerAgil"
                );
            }

            return Entidades;
        }

        // Metodo que obtiene producto agil buscandolo por su id producto
        public static IxdeRex.Entidades.EProductoVenta ObtenerProductoAgil(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion, int IdProducto, int ListaPrecios = 1)
        {
            // Returns null, not an empty object, when no row matches or on failure, so callers
            // must check for null. ListaPrecios defaults to 1. Errors are logged under the
            // ObtenerAgil label.
            IxdeRex.Entidades.EProductoVenta _entidades = null;

            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                System.Data.DataTable dtEntidades = IxdeRex.Productos.ObtenerProductoAgil(Token.IdLicencia, Token.IdUsuario, IdProducto, ListaPrecios);

                if (dtEntidades != null && dtEntidades.Rows.Count > 0)
                    _entidades = new IxdeRex.Entidades.EProductoVenta(dtEntidades.Rows[0], "");
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerAgil"
                );
            }

            return _entidades;
        }

        // Metodo que obtiene producto agil buscandolo por su codigo producto
        public static IxdeRex.Entidades.EProductoVenta ObtenerProductoAgil(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion, string CodigoProducto, int ListaPrecios = 1)
        {
            // Lookup by code scoped to the session company. Only the first matching row is used,
            // and null is returned when nothing matches.
            IxdeRex.Entidades.EProductoVenta _entidades = null;

            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                System.Data.DataTable dtEntidades = IxdeRex.Productos.ObtenerProductoAgil(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, CodigoProducto, ListaPrecios);

                if (dtEntidades != null && dtEntidades.Rows.Count > 0)
                    _entidades = new IxdeRex.Entidades.EProductoVenta(dtEntidades.Rows[0], "");
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductoAgil"
                );
            }

            return _entidades;
        }

        // Metodo que obtiene producto por su codigo producto
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> ObtenerProductoAgil(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion, int idEmpresa, string CodigoProducto, int ListaPrecios)
        {
            // List overload with an explicit company. All rows the data layer returns for the code
            // are mapped, not just the first.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> Entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                System.Data.DataTable dtEntidades = IxdeRex.Productos.ObtenerProductoAgil(Token.IdLicencia, Token.IdUsuario, idEmpresa, CodigoProducto, ListaPrecios);

                if (dtEntidades != null && dtEntidades.Rows.Count > 0)
                    Entidades = dtEntidades.AsEnumerable().Select(dr =>
                         new IxdeRex.Entidades.EProductoVenta(dr, "")
                      ).ToList();
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductoAgil"
                );
            }

            return Entidades;
        }

        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> ObtenerConPaquetes(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion, int IdCliente, int idEmpresa, int ListaPrecios)
        {
            // Quick list that includes packages, with the client and price list passed to the data
            // layer. Null arguments are handled silently and the mapping matches ObtenerAgil.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> Entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Se usa el sp que muestra la lista de precios del cliente
                System.Data.DataTable _dtEntidades = IxdeRex.Productos.ObtenerProductosPaquetesAgil(Token.IdLicencia, Token.IdUsuario, IdCliente, idEmpresa, ListaPrecios);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                    Entidades = _dtEntidades.AsEnumerable().Select(dr =>
                         new IxdeRex.Entidades.EProductoVenta(dr, "")
                      ).ToList();
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerConPaquetes"
                );
            }

            return Entidades;
        }

        /// <summary>
        /// Metodo para calcular el precio unitario de un producto neto con impuestos glovales y por producto.
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="PrecioFinal"></param>
        /// <param name="PorcentajeDescuento"></param>
        /// <param name="CantidadFiscal"></param>
        /// <param name="dtProductoImpuestos"></param>
        /// <param name="IdCliente"></param>
        /// <returns></returns>
        public static decimal CalCularPrecioUnitario(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            decimal PrecioFinal, decimal PorcentajeDescuento, decimal CantidadFiscal, System.Data.DataTable dtProductoImpuestos, int IdCliente = 0)
        {
            // Works backwards from a final, tax-inclusive price to the unit price before taxes and
            // discounts. Without a token or session it returns 0. Normal taxes are removed first
            // as one combined rate, then Afecta SubTotal taxes are undone one by one in descending
            // Orden, and finally both discounts are undone.
            if (Token == null || Sesion == null)
                return 0;

            decimal PrecioConImpuestos = PrecioFinal;
            decimal PorcentajeDescuentoCliente = 0;
            // The client's category discount is looked up only for a positive IdCliente. It is
            // undone together with the line discount at the end.
            if (IdCliente > 0)
                PorcentajeDescuentoCliente = LNCliente.ObtenerPorcDescuentoCategoriaPrecio(Token, Sesion, IdCliente);

            if (dtProductoImpuestos != null && dtProductoImpuestos.Rows.Count > 0)
            {
                decimal CuotaTrasladar = 0;
                decimal CuotaRetener = 0;
                // Rows whose AplicarEn is Afecta SubTotal are handled separately because they
                // change the base on which the other taxes are computed. All other rows form
                // drNormal.
                System.Linq.IOrderedEnumerable<System.Data.DataRow> ListaCuotas = dtProductoImpuestos.Select("AplicarEn = 'Afecta SubTotal'").AsEnumerable().OrderByDescending(dr => dr["Orden"]);
                System.Collections.Generic.IEnumerable<System.Data.DataRow> drNormal = dtProductoImpuestos.AsEnumerable().Except(ListaCuotas);
                decimal Trasladado = 0;
                decimal Retenido = 0;
                // Normal tax rates are summed, not compounded, because the forward calculation in
                // CalCularPrecioNeto applies each of them to the same base. Cuota amounts are
                // collected separately as fixed sums.
                foreach (System.Data.DataRow dr in drNormal)
                {
                    string Tipo = dr["Tipo"].ToString();
                    string TipoFactor = dr["TipoFactor"].ToString();
                    decimal TasaOCuota = System.Convert.ToDecimal(dr["TasaOCuota"]);
                    if (TipoFactor == "Tasa")
                    {
                        if (Tipo == "Trasladado")

                            Trasladado += TasaOCuota;
                        else
                            Retenido += TasaOCuota;
                    }
                    else if (TipoFactor == "Cuota")
                    {
                        if (Tipo == "Trasladado")
                            CuotaTrasladar += TasaOCuota;
                        else
                            CuotaRetener += TasaOCuota;
                    }
                }
                // Se aumenta los impuestos tipo de cuota y se hace la operacion para obtener el precio sin impuestos.
                PrecioConImpuestos += CuotaRetener;
                // Fixed amounts are removed first, then the combined rate is divided out. Example:
                // a final price of 116 with one transferred rate of 0.16 gives 116 / 1.16 = 100.
                // Adding a retained rate of 0.04 would make the divisor 1.12. A row whose
                // TipoFactor is neither Tasa nor Cuota contributes nothing.
                PrecioConImpuestos -= CuotaTrasladar;
                PrecioConImpuestos /= (decimal)1.0 + (Trasladado - Retenido);

                // Afecta SubTotal rows are undone from the highest Orden down. A transferred rate
                // divides, a retained rate multiplies, and a cuota is scaled by CantidadFiscal.
                // Example: 108 with a transferred rate of 0.08 gives 108 / 1.08 = 100.
                foreach (System.Data.DataRow dr in ListaCuotas)
                {
                    string Tipo = dr["Tipo"].ToString();
                    string TipoFactor = dr["TipoFactor"].ToString();
                    decimal TasaOCuota = System.Convert.ToDecimal(dr["TasaOCuota"]);

                    if (TipoFactor == "Tasa")
                    {
                        if (Tipo == "Trasladado")
                            PrecioConImpuestos /= (decimal)1.0 + TasaOCuota;
                        else
                            PrecioConImpuestos *= (decimal)1.0 + TasaOCuota;
                    }
                    else if (TipoFactor == "Cuota")
                    {
                        if (Tipo == "Trasladado")
                            PrecioConImpuestos -= TasaOCuota * CantidadFiscal;
                        else
                            PrecioConImpuestos += TasaOCuota * CantidadFiscal;
                    }
                }

            }

            // Discounts are undone by dividing by the fraction that remains. Example: 90 with a 10
            // percent discount becomes 90 × 100 / 90 = 100. A discount of 100 makes the divisor
            // zero, and the resulting DivideByZeroException is not caught in this method.
            PrecioConImpuestos *= (new decimal(100) / (new decimal(100) - PorcentajeDescuentoCliente));
            PrecioConImpuestos *= (new decimal(100) / (new decimal(100) - PorcentajeDescuento));
            // Large fixed amounts can push the result below zero, so it is floored at 0.
            if (PrecioConImpuestos < decimal.Zero)
                PrecioConImpuestos = 0;
            return PrecioConImpuestos;

        }

        /// <summary>
        /// Forward calculation. It applies the line discount and the client's category discount to
        /// precioUnitario, computes transferred and retained taxes from dtProductoImpuestos, and
        /// returns the discounted price plus transferred minus retained taxes, floored at 0.
        /// dtProductoImpuestos must not be null, because its row count is read without a check. An
        /// empty table means no taxes and two decimals.
        /// </summary>
        public static decimal CalCularPrecioNeto(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            decimal precioUnitario, decimal PorcentajeDescuento, decimal CantidadFiscal, System.Data.DataTable dtProductoImpuestos, int IdCliente = 0,
            bool redondearImpuestos = false, decimal ValorTipoCambio = 1, decimal ValorTipoCambioPrecioPrecioProducto = 1, decimal CantidadBase = 1
            )
        {
            decimal PrecioCn = 0;
            decimal ImpuestosT = 0;
            decimal ImpuestosR = 0;
            // The rounding precision comes from the NumeroDecimales column of the first tax row.
            // With no rows the default is 2.
            int numeroDecimales = dtProductoImpuestos.Rows.Count > 0 ? System.Convert.ToInt32(dtProductoImpuestos.Rows[0]["NumeroDecimales"]) : 2;
            // Obtiene el descuento promocional del cliente
            decimal PorcentajeDescuentoCliente = 0;
            if (IdCliente > 0)
                PorcentajeDescuentoCliente = LNCliente.ObtenerPorcDescuentoCategoriaPrecio(Token, Sesion, IdCliente);

            // Base quantity for cuota taxes: CantidadFiscal, or 1 when it is 0, times
            // CantidadBase. Example: CantidadFiscal 0.5 and CantidadBase 3 give 1.5.
            decimal ivasCantBase = (CantidadFiscal == 0 ? 1 : CantidadFiscal) * CantidadBase;

            // The two discounts are applied one after the other, not added together. Example: 10
            // percent then 5 percent on 100 gives 90, then 85.5, not 85.
            decimal _precioProducto = precioUnitario - (precioUnitario * (PorcentajeDescuento / 100));
            _precioProducto -= (_precioProducto * (PorcentajeDescuentoCliente / 100));

            decimal _importeProducto = precioUnitario - (precioUnitario * (PorcentajeDescuento / 100));
            _importeProducto -= (_importeProducto * (PorcentajeDescuentoCliente / 100));


            // A zero taxable base becomes 0.000001, so rate-based taxes are computed on a tiny
            // positive base. With redondearImpuestos on, those amounts round back to zero.
            if (_precioProducto == 0)
                _precioProducto = System.Convert.ToDecimal("0.000001");
            // Rounding here and on each tax amount uses MidpointRounding.AwayFromZero, so 2.345
            // becomes 2.35 rather than the banker's-rounding result of 2.34.
            if (redondearImpuestos)
                _precioProducto = System.Math.Round(_precioProducto, numeroDecimales, System.MidpointRounding.AwayFromZero);

            // Afecta SubTotal rows are processed first, in the table's order. Each one raises the
            // base (or lowers it, for a retained tax), so later rows are computed on the changed
            // base. Example: a base of 100 with an Afecta SubTotal rate of 0.08 gives 8 and a base
            // of 108. A normal rate of 0.16 then gives 17.28, and the net price is 100 + 8 + 17.28
            // = 125.28.
            System.Collections.Generic.List<System.Data.DataRow> ListaCuotas = dtProductoImpuestos.Rows.Count > 0 ? dtProductoImpuestos?.Select("AplicarEn = 'Afecta SubTotal'")?.ToList() : new System.Collections.Generic.List<System.Data.DataRow>();
            System.Collections.Generic.List<System.Data.DataRow> drNormal = dtProductoImpuestos.Rows.Count > 0 ? dtProductoImpuestos.AsEnumerable().Except(ListaCuotas)?.ToList() : new System.Collections.Generic.List<System.Data.DataRow>();
            decimal precioSinImp = precioUnitario;
            foreach (System.Data.DataRow dr in ListaCuotas)
            {

                string Tipo = dr["Tipo"].ToString();
                string TipoFactor = dr["TipoFactor"].ToString();
                // A Tasa tax is a fraction of the current base. Any other factor is a fixed amount
                // per unit: base quantity times TasaOCuota, times
                // ValorTipoCambioPrecioPrecioProducto, divided by ValorTipoCambio. Example: 2
                // units of a 0.5 cuota with rates 20 and 1 give 2 × 0.5 × 20 / 1 = 20.
                decimal TasaOCuota = System.Convert.ToDecimal(dr["TasaOCuota"]);

                // Validacion para los impuestos, para que de el mismo resultado que comercial
                decimal _impMontoTemp = TipoFactor == "Tasa" ? (_precioProducto * TasaOCuota) : (ivasCantBase * TasaOCuota) * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;
                decimal _imptoMontoTempSinDesc = TipoFactor == "Tasa" ? (_importeProducto * TasaOCuota) : (CantidadFiscal * TasaOCuota) * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;

                if (redondearImpuestos)
                {
                    _impMontoTemp = System.Math.Round(_impMontoTemp, numeroDecimales, System.MidpointRounding.AwayFromZero);
                    _imptoMontoTempSinDesc = System.Math.Round(_imptoMontoTempSinDesc, numeroDecimales, System.MidpointRounding.AwayFromZero);
                }

                // Exento rows add nothing to either total. Transferred amounts go to ImpuestosT
                // and all other types to ImpuestosR.
                if (Tipo == "Trasladado")
                    ImpuestosT += TipoFactor == "Exento" ? 0 : _impMontoTemp;
                else
                    ImpuestosR += TipoFactor == "Exento" ? 0 : _impMontoTemp;
                _precioProducto = Tipo == "Trasladado" ? _precioProducto + _impMontoTemp : _precioProducto - _impMontoTemp;
                _importeProducto = Tipo == "Trasladado" ? _importeProducto + _imptoMontoTempSinDesc : _importeProducto - _imptoMontoTempSinDesc;
            }

            // All normal taxes use the base left by the Afecta SubTotal loop and do not change it,
            // so their order among themselves does not affect the result.
            foreach (System.Data.DataRow dr in drNormal)
            {
                string Tipo = dr["Tipo"].ToString();
                string TipoFactor = dr["TipoFactor"].ToString();
                decimal TasaOCuota = System.Convert.ToDecimal(dr["TasaOCuota"]);
                // Validacion para los impuestos, para que de el mismo resultado que comercial
                decimal _impMontoTemp = TipoFactor == "Tasa" ? (_precioProducto * TasaOCuota) : (ivasCantBase * TasaOCuota) * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;
                decimal _imptoMontoTempSinDesc = TipoFactor == "Tasa" ? (_importeProducto * TasaOCuota) : (CantidadFiscal * TasaOCuota) * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;
                if (redondearImpuestos)
                {
                    _impMontoTemp = System.Math.Round(_impMontoTemp, numeroDecimales, System.MidpointRounding.AwayFromZero);
                    _imptoMontoTempSinDesc = System.Math.Round(_imptoMontoTempSinDesc, numeroDecimales, System.MidpointRounding.AwayFromZero);
                }
                if (Tipo == "Trasladado")
                    ImpuestosT += TipoFactor == "Exento" ? 0 : _impMontoTemp;
                else
                    ImpuestosR += TipoFactor == "Exento" ? 0 : _impMontoTemp;

            }
            // The returned price is rebuilt from the original precioUnitario with the same two
            // discounts, not from the taxed base. Afecta SubTotal taxes therefore enter the result
            // only through ImpuestosT and ImpuestosR.
            precioUnitario -= (precioUnitario * (PorcentajeDescuento / 100));
            precioUnitario -= (precioUnitario * (PorcentajeDescuentoCliente / 100));
            // Example: a price of 100 with a 10 percent discount and a rate of 0.16 gives a base
            // of 90, a tax of 14.40 and a result of 104.40.
            PrecioCn = precioUnitario + ImpuestosT - ImpuestosR;
            if (PrecioCn < decimal.Zero)
                PrecioCn = 0;
            return PrecioCn;
        }

        /// <summary>
        /// Net total of the fixed-amount (Cuota) taxes only: transferred minus retained. Each
        /// per-unit amount is multiplied by CantidadFiscal, or 1 when it is 0, and converted by the
        /// ratio of the two exchange rates. A null table or one with no Cuota rows gives 0.
        /// Example: CantidadFiscal 2, a transferred cuota of 0.35 and a retained one of 0.10 at
        /// rates 1 and 1 give 0.70 − 0.20 = 0.50.
        /// </summary>
        public static decimal ObtennerTotalImpuestosCuota(decimal CantidadFiscal, System.Data.DataTable dtProductoImpuestos, decimal ValorTipoCambio = 1, decimal ValorTipoCambioPrecioPrecioProducto = 1)
        {
            decimal _tot = 0;
            decimal ImpuestosT = 0;
            decimal ImpuestosR = 0;
            // Validacion para los impuestos, para que de el mismo resultado que comercial
            decimal ivasCantBase = CantidadFiscal == 0 ? 1 : CantidadFiscal;

            System.Data.DataRow[] drCouta = dtProductoImpuestos?.Select("TipoFactor = 'Cuota'");

            if (drCouta != null && drCouta.Any())
            {
                // The parameter is reassigned to a copy containing only the Cuota rows, so the
                // caller's table is not modified.
                dtProductoImpuestos = drCouta.CopyToDataTable();

                System.Data.DataRow[] ImpuestosAfectaSubTotal = dtProductoImpuestos.Select("AplicarEn = 'Afecta SubTotal'");
                System.Collections.Generic.IEnumerable<System.Data.DataRow> drNormal = dtProductoImpuestos.AsEnumerable().Except(ImpuestosAfectaSubTotal);
                // Splitting into Afecta SubTotal and normal rows does not change the result here,
                // since both loops compute the amount the same way without changing a base.
                foreach (System.Data.DataRow dr in ImpuestosAfectaSubTotal)
                {
                    string Tipo = dr["Tipo"].ToString();
                    string TipoFactor = dr["TipoFactor"].ToString();
                    decimal TasaOCuota = System.Convert.ToDecimal(dr["TasaOCuota"]);
                    // Validacion para los impuestos, para que de el mismo resultado que comercial
                    decimal _impMontoTemp = (ivasCantBase * TasaOCuota) * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;
                    decimal _imptoMontoTempSinDesc = (CantidadFiscal * TasaOCuota);
                    if (Tipo == "Trasladado")
                        ImpuestosT += TipoFactor == "Exento" ? 0 : _impMontoTemp;
                    else
                        ImpuestosR += TipoFactor == "Exento" ? 0 : _impMontoTemp;

                }
                foreach (System.Data.DataRow dr in drNormal)
                {
                    string Tipo = dr["Tipo"].ToString();
                    string TipoFactor = dr["TipoFactor"].ToString();
                    decimal TasaOCuota = System.Convert.ToDecimal(dr["TasaOCuota"]);
                    // Validacion para los impuestos, para que de el mismo resultado que comercial
                    decimal _impMontoTemp = (ivasCantBase * TasaOCuota) * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;
                    decimal _imptoMontoTempSinDesc = TasaOCuota;
                    if (Tipo == "Trasladado")
                        ImpuestosT += TipoFactor == "Exento" ? 0 : _impMontoTemp;
                    else
                        ImpuestosR += TipoFactor == "Exento" ? 0 : _impMontoTemp;

                }
                _tot = ImpuestosT - ImpuestosR;
            }

            return _tot;
        }

        // Metodo que obtiene un producto o un paquete por su numero o codigo producto.
        public static IxdeRex.Entidades.EPreciosProducto VerificarPrecioPorNumeroCodigoProducto(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            string Producto, int IdEmpresa)
        {
            // Resolves the text in Producto first as a product number, then as a product code, and
            // finally as a package code, and returns its prices. For a product, each of the ten
            // price levels is converted to the sale unit and turned into a tax-inclusive price,
            // rounded to the price row's NumeroDecimales. For a package, the package total becomes
            // PrecioUnitario and EsPaquete is set. When nothing matches, a default
            // EPreciosProducto is returned.
            System.Data.DataTable _dtEntidadesNumero = new System.Data.DataTable();
            IxdeRex.Entidades.EPreciosProducto _entidades = new IxdeRex.Entidades.EPreciosProducto();
            decimal UnidadConvertida = 0;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Se toma en cuenta si el producto es paquete o no.
                _dtEntidadesNumero = ObtenerProductoPorNumeroProducto(Token, Sesion, Producto, IdEmpresa);
                // The number has priority: if the number lookup finds rows, the code lookup is
                // never tried, even when another product uses the same text as its code.
                if (_dtEntidadesNumero == null || _dtEntidadesNumero.Rows.Count == 0)
                    _dtEntidadesNumero = ObtenerProductoPorCodigoProducto(Token, Sesion, Producto, IdEmpresa);

                if (_dtEntidadesNumero != null && _dtEntidadesNumero.Rows.Count > 0)
                {
                    System.Data.DataRow dr = _dtEntidadesNumero.Rows[0];
                    // The product row supplies the discount, CantidadFiscal, units and unit keys;
                    // the prices come from a separate query on its IdProducto.
                    IxdeRex.Entidades.EProducto _productoTemp = new IxdeRex.Entidades.EProducto(dr, false);

                    _entidades = ObtenerPrecios(Token, Sesion, _productoTemp.IdProducto);

                    if (_entidades.IdProducto > 0)
                    {
                        _entidades.UsaUnidades = _productoTemp.UsaUnidades;
                        // When the product uses units, ClaveUnidadVenta is copied and the factor
                        // between the sale unit and the base unit is looked up. Otherwise the
                        // factor is 1 and the prices stay per base unit.
                        if (_entidades.UsaUnidades)
                        {
                            _entidades.ClaveUnidadVenta = _productoTemp.ClaveUnidadVenta;
                            UnidadConvertida = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, _productoTemp.ClaveUnidadVenta, _productoTemp.Unidad, Sesion.IdEmpresa);
                        }
                        else
                            UnidadConvertida = 1;

                        // The tax rows are read once and reused for all ten price levels.
                        System.Data.DataTable dtImpuestos = IxdeRex.ProductosImpuestos.ObtenerProductosImpuestosGeneral(Token.IdLicencia, Token.IdUsuario, _entidades.IdProducto, "");

                        // Each level is first divided by the conversion factor and then priced
                        // with taxes. No client discount applies, because no IdCliente is passed.
                        // Example: 120 per box with a factor of 12 gives 10 per unit; with a rate
                        // of 0.16 and no discount the result is 11.60.
                        _entidades.PrecioUnitario /= UnidadConvertida;
                        _entidades.PrecioUnitario = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.PrecioUnitario, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);

                        _entidades.Precio2 /= UnidadConvertida;
                        _entidades.Precio2 = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.Precio2, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);

                        _entidades.Precio3 /= UnidadConvertida;
                        _entidades.Precio3 = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.Precio3, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);

                        _entidades.Precio4 /= UnidadConvertida;
                        _entidades.Precio4 = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.Precio4, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);

                        _entidades.Precio5 /= UnidadConvertida;
                        _entidades.Precio5 = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.Precio5, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);

                        _entidades.Precio6 /= UnidadConvertida;
                        _entidades.Precio6 = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.Precio6, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);

                        _entidades.Precio7 /= UnidadConvertida;
                        _entidades.Precio7 = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.Precio7, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);

                        _entidades.Precio8 /= UnidadConvertida;
                        _entidades.Precio8 = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.Precio8, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);

                        _entidades.Precio9 /= UnidadConvertida;
                        _entidades.Precio9 = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.Precio9, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);

                        _entidades.Precio10 /= UnidadConvertida;
                        _entidades.Precio10 = System.Math.Round(CalCularPrecioNeto(Token, Sesion, _entidades.Precio10, _productoTemp.PorcentajeDescuento, _productoTemp.CantidadFiscal, dtImpuestos), _entidades.NumeroDecimales);
                    }
                }
                else
                {
                    // Package fallback, using client 0 and company IdEmpresa. NumeroProducto and
                    // CodigoProducto both receive the package's Codigo, and IdProducto receives
                    // IdPaquete, so callers need EsPaquete to know which kind of id it holds.
                    System.Data.DataTable Paquete = IxdeRex.LogicaNegocios.LNPaquetes.ObtenerPaquetesActivosPorCodigoPorIdCliente(Token, Sesion, Producto, 0, IdEmpresa);
                    if (Paquete != null && Paquete.Rows.Count > 0)
                    {
                        IxdeRex.Entidades.EEmpresa _empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, IdEmpresa);
                        _entidades.IdProducto = System.Convert.ToInt32(Paquete.Rows[0]["IdPaquete"]);
                        _entidades.NumeroProducto = Paquete.Rows[0]["Codigo"].ToString();
                        _entidades.CodigoProducto = Paquete.Rows[0]["Codigo"].ToString();
                        _entidades.Producto = Paquete.Rows[0]["Descripcion"].ToString();
                        _entidades.Descripcion = Paquete.Rows[0]["Descripcion"].ToString();
                        // The package total is taken as final and only rounded to the company's
                        // decimals. No tax calculation is applied, and the currency comes from the
                        // company.
                        _entidades.PrecioUnitario = System.Math.Round(System.Convert.ToDecimal(Paquete.Rows[0]["ImporteTotal"]), _empresa.NumeroDecimales);
                        _entidades.MonedaPrecioProducto1 = _empresa.Moneda;
                        _entidades.EsPaquete = true;
                    }
                    Paquete?.Dispose();
                }
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.VerificarPrecioPorNumeroCodigoProducto"
                );
            }
            // This disposal sits outside the try, so the lookup table is disposed on every path,
            // including after a caught error.
            _dtEntidadesNumero?.Dispose();
            return _entidades;
        }

        // Metodo que obtiene un producto por su numero o codigo producto.
        public static System.Data.DataTable ObtenerProductoPorNumeroCodigoProducto(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            string Producto, int IdEmpresa)
        {
            // A single query that matches either the number or the code in the data layer, unlike
            // VerificarPrecioPorNumeroCodigoProducto, which tries them one after the other. Errors
            // are logged under the ObtenerProductoPorNumeroProducto label.
            System.Data.DataTable _entidades = new System.Data.DataTable();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                _entidades = IxdeRex.Productos.ObtenerProductoPorNumeroCodigoProducto(Token.IdLicencia, Token.IdUsuario, Producto, IdEmpresa);
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerProductoPorNumeroProducto"
                );
            }
            return _entidades;
        }

        #endregion Metodos para Punto de Venta
        #region Metodos Auxiliares
        /// <summary>
        /// Returns the Unidad column of the first row, or an empty string when the product has no
        /// row or the query fails.
        /// </summary>
        public static string ObtenerUnidadBase(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            int IdProducto)
        {
            string Unidad = "";
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                System.Data.DataTable _dtEntidades = IxdeRex.Productos.ObtenerUnidadBaseProducto(Token.IdLicencia, Token.IdUsuario, IdProducto);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                    Unidad = _dtEntidades.Rows[0]["Unidad"].ToString();
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerUnidadBase"
                );
            }
            return Unidad;
        }
        #endregion
        #region Metodos para Dramelin

        /// <summary>
        /// Deletes through the data layer. Exito becomes true only when that call returns true.
        /// Errors are logged under the EliminarProductoContPAQi label and set Exito to false
        /// without a message.
        /// </summary>
        public static IxdeRex.Entidades.EResultado EliminarProductoDramelin(IxdeRex.Entidades.EToken token, IxdeRex.Entidades.ESesion sesion, int idProducto)
        {
            IxdeRex.Entidades.EResultado result = new IxdeRex.Entidades.EResultado();
            try
            {
                if (token == null)
                    throw new System.ArgumentNullException("token");

                if (IxdeRex.Productos.EliminarProductoDramelin(token.IdLicencia, token.IdUsuario, idProducto))
                    result.Exito = true;
            }
            catch (System.Exception ex)
            {
                 LNBitacoras.RegistrarError(
                    token,
                    sesion,
                    ex,
                    "LNProductos.EliminarProductoContPAQi"
                );
                result.Exito = false;
            }
            return result;
        }
        #endregion
        /// <summary>
        /// Reports through Exito whether the product is referenced elsewhere. When soloMovimientos
        /// is false, the dependency counts are read first, and an empty result becomes an
        /// InvalidOperationException whose text ends up in Info.Mensaje. The movement check then
        /// runs, and its boolean is stored in Exito.
        /// </summary>
        public static IxdeRex.Entidades.EResultado TieneDependencia(IxdeRex.Entidades.EToken token, IxdeRex.Entidades.ESesion sesion, int idProducto,int idEmpresa,bool soloMovimientos)
        {
            IxdeRex.Entidades.EResultado result = new IxdeRex.Entidades.EResultado();
            try
            {
                result.Exito = false;
                if (token == null)
                    throw new System.ArgumentNullException("token");

                if (!soloMovimientos) {

                  System.Data.DataTable _dTblDependencias = IxdeRex.Productos.TieneDependencia(token.IdLicencia, token.IdUsuario, idProducto);
                  if (_dTblDependencias != null && _dTblDependencias.Rows.Count > 0)
                  {
                    // Any positive value among the eight count columns of the first row, from
                    // numeroPedido through numeroPaq, means there is a dependency. A non-numeric
                    // value makes Convert.ToInt32 throw, and the catch logs it.
                    result.Exito = (Convert.ToInt32(_dTblDependencias.Rows[0]["numeroPedido"]) > 0 ||
                                             Convert.ToInt32(_dTblDependencias.Rows[0]["numeroCot"]) > 0 ||
                                             Convert.ToInt32(_dTblDependencias.Rows[0]["numeroPrecioS"]) > 0 ||
                                             Convert.ToInt32(_dTblDependencias.Rows[0]["numeroProdXML"]) > 0 ||
                                             Convert.ToInt32(_dTblDependencias.Rows[0]["numeroPromo"]) > 0 ||
                                             Convert.ToInt32(_dTblDependencias.Rows[0]["numeroTransferencia"]) > 0 ||
                                             Convert.ToInt32(_dTblDependencias.Rows[0]["numeroDocEliminado"]) > 0) ||
                                             Convert.ToInt32(_dTblDependencias.Rows[0]["numeroPaq"]) > 0;
                  }
                  else throw new System.InvalidOperationException("Ocurrio un error al validar las dependencias del producto, la tabla esta vacia");
                }

                  result.Exito = IxdeRex.Productos.TieneMovimientosPorProducto(token.IdLicencia, token.IdUsuario, idProducto,idEmpresa);



            }
            catch (System.Exception ex)
            {
                 LNBitacoras.RegistrarError(
                     token,
                     sesion,
                     ex,
                     "LNProductos.TieneDependencia"
                 );
                ((IxdeRex.Entidades.Entidad)result).Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                ((IxdeRex.Entidades.Entidad)result).Info.Mensaje = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Products for IdEmpresa, mapped with EProducto(dr, false). Errors empty the list and are
        /// logged under the ObtenerProductos label.
        /// </summary>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProducto> ObtenerProductosActivosPorEmpresa(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion, int IdEmpresa)
        {
            System.Collections.Generic.List<IxdeRex.Entidades.EProducto> _entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProducto>();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                System.Data.DataTable _dtEntidades = IxdeRex.Productos.ObtenerProductos(Token.IdLicencia, Token.IdUsuario, IdEmpresa);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in _dtEntidades.Rows)
                        _entidades.Add(new IxdeRex.Entidades.EProducto(dr, false));
                }
            }
            catch (System.Exception e)
            {
                _entidades.Clear();
                 LNBitacoras.RegistrarError(
                            Token,
                            Sesion,
                            e,
                            "LNProductos.ObtenerProductos"
                        );
            }

            return _entidades;
        }
        /// <summary>
        /// Products of IdEmpresa modified since FechaInicial, with PrimerID and MaxRegistros passed
        /// to the data layer to limit the batch. Errors are handled all-or-nothing and logged under
        /// the ObtenerProductos label.
        /// </summary>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProducto> ObtenerProductosModificadosPorEmpresa(
          IxdeRex.Entidades.EToken Token,
          IxdeRex.Entidades.ESesion Sesion, int IdEmpresa, System.DateTime FechaInicial, int PrimerID, int MaxRegistros)
        {
            System.Collections.Generic.List<IxdeRex.Entidades.EProducto> _entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProducto>();
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");

                System.Data.DataTable _dtEntidades = IxdeRex.Productos.ObtenerProductosModificadosPorEmpresa(Token.IdLicencia, Token.IdUsuario, IdEmpresa, FechaInicial, PrimerID, MaxRegistros);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in _dtEntidades.Rows)
                        _entidades.Add(new IxdeRex.Entidades.EProducto(dr, false));
                }
            }
            catch (System.Exception e)
            {
                _entidades.Clear();
                 LNBitacoras.RegistrarError(
                            Token,
                            Sesion,
                            e,
                            "LNProductos.ObtenerProductos"
                        );
            }

            return _entidades;
        }

        /// <summary>
        /// Obtiene total de productos con facturas pendientes para abonos
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdProducto"></param>
        /// <param name="IdAlmacen"></param>
        /// <param name="FechaInicial"></param>
        /// <param name="FechaFinal"></param>
        /// <returns></returns>
        public static decimal ObtenerMovimientos(IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion, int IdProducto, int IdAlmacen, System.DateTime FechaInicial, System.DateTime FechaFinal)
        {
            // Metodo para obtener los movimientos de las facturas por abonos realizados
            decimal Productos = 0;
            // Returns the data layer's movement total for the product, warehouse and date range. A
            // null token or an error is logged and gives 0.
            try
            {
                if (Token == null)
                    throw new System.ArgumentNullException("Token");
                Productos = IxdeRex.Productos.ObtenerMovimientosProducto(Token.IdLicencia, Token.IdUsuario, IdProducto, IdAlmacen, FechaInicial, FechaFinal);
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                     Token,
                     Sesion,
                     e,
                     "LNProductos.ObtenerMovimientos"
                 );
            }
            return Productos;
        }

        // Procedimiento que obtiene la lsita de productos para el catalogo de productos.
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, true)]
        public static System.Data.DataTable ObtenerCatalogoP(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            int IdEmpresa, bool TodasEmpresas,
            string Filtro, int startRecord, int maxRecords, string sortColumns)
        {
            // Con Object data source para el nuevo grid
            System.Data.DataTable dtProductos = new System.Data.DataTable();
            // Paged catalog query: startRecord and maxRecords select the page, Filtro narrows the
            // rows, and sortColumns must pass VerifySortColumns before being passed on as the
            // ordering text. A rejected sort column throws ArgumentException, which the general
            // catch logs, and an empty table is returned.
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                // Validation happens before the query because sortColumns is sent to the data
                // layer as ordering text.
                VerifySortColumns(sortColumns);

                if (!_initialized)
                    Initialize();

                // With no sortColumns, the default ordering is by Orden, then company, then
                // product id.
                System.String ordenPor = "[Orden], [IdEmpresa], [IdProducto] ASC";
                if (!string.IsNullOrEmpty(sortColumns))
                    ordenPor = sortColumns;


                // IdEmpresa and TodasEmpresas are both passed on, and the data layer decides the
                // company scope.
                dtProductos = IxdeRex.Productos.ObtenerCatalogoP(Token.IdLicencia, Token.IdUsuario, IdEmpresa, TodasEmpresas
                                                                                   , Filtro, startRecord, maxRecords, ordenPor
                                                                                   );
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerCatalogoP"
                   );
            }

            return dtProductos;
        }

        /// <summary>
        /// Allow-list check for grid sort expressions. The text is lower-cased, the direction words
        /// are removed, and the rest is split on commas. Each trimmed part must be one of the
        /// listed column names or empty. Example: 'Producto DESC, PrecioUnitario' becomes
        /// 'producto' and 'preciounitario' and passes, while 'Producto, Precio' throws
        /// ArgumentException because precio is not listed.
        /// </summary>
        private static void VerifySortColumns(string sortColumns)
        {
            if (string.IsNullOrEmpty(sortColumns))
                return;

            // Only ' asc' and ' desc' preceded by a space are removed, so a direction written
            // without a space stays attached to the column name and is rejected.
            sortColumns = sortColumns.ToLowerInvariant().Replace(" asc", string.Empty).Replace(" desc", string.Empty);
            string[] splitParams = sortColumns.Split(',');
            foreach (string param in splitParams)
            {
                switch (param.Trim().ToLowerInvariant()) // Campos del catálogo de productos que se han definido para filtros
                {
                    case "nombreempresa":
                    case "numeroproducto":
                    case "producto":
                    case "codigoproducto":
                    case "descripcion":
                    case "idproducto":
                    case "preciocosto":
                   case "porcentajedescuento":
                        case "categoria":
                        case "cantidadfiscal":
                        case "desglosarimpuestos":
                        case "margenutilidad":
                        case "claveprodservsat":
                    case "descripcionclaveprodservsat":
                    case "claveunidadsat":
                    case "nombreclaveunidadsat":
                        case "unidad":
                    case "claveunidadventa":
                    case "claveunidadcompra":
                    case "idproductocontpaqi":
                    case "controlexistencia":
                    case "usaunidades":
                        case "preciounitario":
                    // An empty part, such as the one a trailing comma produces, is accepted.
                    case "":
                        break;
                    default:
                        throw new System.ArgumentException("SortColumns contains an invalid column name.");
                }

            }
        }

        // Procedimiento que obtiene el total de registros del catalogo de productos.
        public static int ObtenerCantidadEnCatalogoP(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion,
            int IdEmpresa, bool TodasEmpresas, string Filtro)
        {
            // Row count for the same IdEmpresa, TodasEmpresas and Filtro values that
            // ObtenerCatalogoP receives, used alongside it for paging. It does not take
            // sortColumns. Returns 0 on null arguments or errors.
            int cantidad = 0;
            try
            {


                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                if (!_initialized)
                    Initialize();

                cantidad = IxdeRex.Productos.ObtenerCantidadCatalogoP(Token.IdLicencia, Token.IdUsuario, IdEmpresa, TodasEmpresas
                                                                                   , Filtro);

            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerCantidadEnCatalogoP"
                   );
            }

            return cantidad;
        }

        /// <summary>
        /// Metodo para obtener el catalogo completo de productos de todas las empresas o de la empresa en cuestion.
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static System.Linq.IQueryable<IxdeRex.Entidades.EProductoCatalogoWrapper> ObtenerCatalogo(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion,
           bool TodasEmpresas, out bool InconsistenciasEncontradas)
        {
            // Returns the data layer's IQueryable for the session company or all companies, and
            // reports whether inconsistencies were found. The out flag is set to false before
            // anything else, so it has a defined value on every exit. On any failure the query is
            // null.
            System.Linq.IQueryable<IxdeRex.Entidades.EProductoCatalogoWrapper> _entidades = null;
            InconsistenciasEncontradas = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                _entidades = IxdeRex.Productos.ObtenerCatalogo(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, TodasEmpresas, out InconsistenciasEncontradas);
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerCatalogo"
                   );
            }

            return _entidades;
        }


        /// <summary>
        /// Metodo para obtener el catalogo temporal de comercial por Empresa
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static System.Linq.IQueryable<IxdeRex.Entidades.EProductoCatalogoComercial> ObtenerCatalogoTemporalComercial(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion, int IdEmpresa)
        {
            // Returns the Comercial temporary catalog for IdEmpresa as an IQueryable, or null on
            // null arguments or errors. Errors are logged under the ObtenerCatalogoComercial
            // label.
            System.Linq.IQueryable<IxdeRex.Entidades.EProductoCatalogoComercial> _entidades = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                _entidades = IxdeRex.Productos.ObtenerCatalogoComercial(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerCatalogoComercial"
                   );
            }

            return _entidades;
        }

        /// <summary>
        /// Metodo para obtener el endpoint de productos para combo para el web form de productos para cotizacion
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static System.Linq.IQueryable<IxdeRex.Entidades.EProductoCombo> ObtenerParaCombo(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion, int? IdCliente = null)
        {

            // Combo data for the session company. IdCliente is optional and is passed through as
            // null when absent. Returns null on failure.
            System.Linq.IQueryable<IxdeRex.Entidades.EProductoCombo> _entidades = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));
                //La consulta se hace llamando al DatoNegocio que pertenece a Catalogos.
                _entidades = IxdeRex.Productos.ObtenerParaCombo(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, IdCliente);
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerParaCombo"
                   );
            }

            return _entidades;
        }

        public static System.Linq.IQueryable<IxdeRex.Entidades.EProductoCombo> ObtenerParaComboTOP1(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion)
        {
            // Combo source from the data layer's TOP1 query for the session company. Errors share
            // the ObtenerParaCombo log label.
            System.Linq.IQueryable<IxdeRex.Entidades.EProductoCombo> _entidades = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                _entidades = IxdeRex.Productos.ObtenerParaComboTOP1(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerParaCombo"
                   );
            }

            return _entidades;
        }

        public static System.Linq.IQueryable<IxdeRex.Entidades.EProductoCombo> ObtenerParaCombo(
          IxdeRex.Entidades.EToken Token,
          IxdeRex.Entidades.ESesion Sesion, int IdEmpresa, int IdRol)
        {
            // Overload that takes an explicit company and role instead of the session company and
            // client. Returns null on failure.
            System.Linq.IQueryable<IxdeRex.Entidades.EProductoCombo> _entidades = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                _entidades = IxdeRex.Productos.ObtenerParaCombo(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdRol);
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerParaCombo"
                   );
            }

            return _entidades;
        }
        /// <summary>
        /// Metodo para obtener un producto desde la tabla temporal de comercial
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static IxdeRex.Entidades.EProductoCatalogoComercial ObtenerTemporalComercial(
          IxdeRex.Entidades.EToken Token,
          IxdeRex.Entidades.ESesion Sesion, int IdProducto)
        {
            // Reads one product from the Comercial temporary table for the session company.
            // Returns null when an argument is missing or on error.
            IxdeRex.Entidades.EProductoCatalogoComercial _entidades = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                _entidades = IxdeRex.Productos.ObtenerTemporalComercial(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, IdProducto);
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerTemporalComercial"
                   );
            }

            return _entidades;
        }



        /// <summary>
        /// Enpoint que carga desde una tabla que pertenece a comercial, los datos de las siguientes tablas:
        ///
        ///v_CatalogoProductosClientesDes        TABLA:  vistaProductos
        ///v_ProductosImpuestoDetalle            TABLA:  vistaProductosImpuestos
        ///v_PreciosProductos                    TABLA:  vistaPrecioProductos
        ///
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static IxdeRex.Entidades.EResultado AgregarTemporalDesdeComercial(
           IxdeRex.Entidades.EToken Token,
           IxdeRex.Entidades.ESesion Sesion, System.Data.DataTable dtProductosComercial, bool LimpiarTablaLocal)
        {
            // Loads rows from Comercial into the local temporary table for the session company,
            // optionally clearing that company's rows first. Exito is the result of the insert. If
            // clearing was requested and failed, the insert is skipped and Exito is false.
            IxdeRex.Entidades.EResultado resultado = new IxdeRex.Entidades.EResultado();
            resultado.Info.Mensaje = string.Empty;
            try
            {
                if ((Token == null || dtProductosComercial == null) || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : dtProductosComercial == null ? "dtProductosComercial" : "Sesión"));

                // When the incoming table has no IdEmpresa column, one is added with the session
                // company as its default value. ADO.NET fills existing rows with that default, and
                // the caller's table is changed as a side effect.
                if (!dtProductosComercial.Columns.Contains("IdEmpresa"))
                {
                    System.Data.DataColumn dc = new System.Data.DataColumn("IdEmpresa", typeof(int));
                    dc.DefaultValue = Sesion.IdEmpresa;
                    dtProductosComercial.Columns.Add(dc);
                }

                // When clearing is requested, it runs before the insert, so the company's
                // temporary rows afterwards come only from this batch.
                if (LimpiarTablaLocal)
                    resultado.Exito = IxdeRex.Productos.LimpiarProductosComercial(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                // Continues only if the clear succeeded or no clear was requested.
                if (resultado.Exito || LimpiarTablaLocal == false)
                {
                    resultado.Exito = IxdeRex.Productos.AgregarProductosComercial(Token.IdLicencia, Token.IdUsuario,
                        Sesion.IdEmpresa, dtProductosComercial);
                }
            }
            catch (System.ArgumentNullException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.InvalidOperationException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.AgregarTemporalDesdeComercial"
                );
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = "Ocurrió un error al respaldar los productos de comercial. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }

        /// <summary>
        /// Metodo que elimina todas las filas de la tabla temporal de comercial
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static IxdeRex.Entidades.EResultado EliminarTemporalesComercial(
          IxdeRex.Entidades.EToken Token,
          IxdeRex.Entidades.ESesion Sesion, int IdEmpresa)
        {
            // Clears the temporary Comercial rows for IdEmpresa, which may differ from the session
            // company. Errors are logged under the LNProductos.Agregar label.
            IxdeRex.Entidades.EResultado resultado = new IxdeRex.Entidades.EResultado();
            resultado.Info.Mensaje = string.Empty;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                resultado.Exito = IxdeRex.Productos.LimpiarProductosComercial(Token.IdLicencia, Token.IdUsuario, IdEmpresa);

            }
            catch (System.ArgumentNullException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.InvalidOperationException e)
            {
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = e.Message;
            }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.Agregar"
                );
                resultado.Info.Estado = IxdeRex.Entidades.EstadoEntidad.Informativo;
                resultado.Info.Mensaje = "Ocurrió un error al eliminar los productos temporales de comercial. Consulte la bitácora de errores para más detalles.";
            }


            return resultado;
        }

        #region Metodos para obtener productos por categoria
        /// <summary>
        /// Quick products of one category in the session company for price list ListaPrecios, which
        /// defaults to 1. Returns an empty list when nothing matches or on failure.
        /// </summary>
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> ObtenerPorCategoria(
            IxdeRex.Entidades.EToken Token,
            IxdeRex.Entidades.ESesion Sesion, int IdCategoria, int ListaPrecios = 1)
        {
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> _entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta>();
            System.Data.DataTable _dtEntidades;

            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                _dtEntidades = IxdeRex.Productos.ObtenerProductosAgil(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, IdCategoria, ListaPrecios);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                    _entidades = _dtEntidades.AsEnumerable().Select(dr =>
                         new IxdeRex.Entidades.EProductoVenta(dr, "")
                      ).ToList();
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerPorCategoria"
                );
            }

            return _entidades;
        }

        /// <summary>
        /// Metodo para obtener el catalogo de productos para el web form de productos para cotizacion
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, true)]
        public static System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> ObtenerPorCategoria(
    IxdeRex.Entidades.EToken Token,
    IxdeRex.Entidades.ESesion Sesion, int IdCliente, int IdCategoria, int ListaPrecios, int startRecord, int maxRecords, string sortColumns)
        {
            // Paged category listing for a client. startRecord and maxRecords go to the data layer
            // together with the client, category and price list.
            System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta> _entidades = new System.Collections.Generic.List<IxdeRex.Entidades.EProductoVenta>();
            System.Data.DataTable _dtEntidades;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "Token" : "Sesión");

                if (!_initialized)
                    Initialize();
                _dtEntidades = IxdeRex.Productos.ObtenerProductosAgil(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, IdCliente, IdCategoria, ListaPrecios, startRecord, maxRecords);

                if (_dtEntidades != null && _dtEntidades.Rows.Count > 0)
                    _entidades = _dtEntidades.AsEnumerable().Select(dr =>
                         new IxdeRex.Entidades.EProductoVenta(dr, "")
                      ).ToList();
            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                 LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerPorCategoria"
                );
            }

            return _entidades;
        }

        // Metodo que obtiene la cantidad de productos por categoria
        public static int ObtenerCantidadPorCategoria(
          IxdeRex.Entidades.EToken Token,
          IxdeRex.Entidades.ESesion Sesion, int IdCliente, int IdCategoria)
        {
            // Total matching the paged ObtenerPorCategoria query for the same client and category.
            // Returns 0 on null arguments or errors.
            int cantidad = 0;
            try
            {

                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));
                if (!_initialized)
                    Initialize();
                cantidad = IxdeRex.Productos.ObtenerCantidadPorCategoria(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, IdCliente, IdCategoria);

            }
            catch (System.ArgumentNullException) { }
            catch (System.Exception e)
            {
                LNBitacoras.RegistrarError(
                    Token,
                    Sesion,
                    e,
                    "LNProductos.ObtenerCantidadPorCategoria"
                   );
            }

            return cantidad;
        }
        #endregion
    }
}

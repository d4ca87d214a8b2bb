/*
 * Provides the business operations for warehouse price-list records. Agregar, Modificar and the
 * two Eliminar overloads pass an ERP.EAlmacenListaPrecio, or its keys, to the AlmacenesListaPrecio
 * data layer and wrap the outcome in an ERP.EResultado. Obtener loads the records as DataTable
 * rows and maps each row to an entity. ObtenerVerificador builds display entries for one product
 * or package by combining Obtener's lists with prices from LNProductos, LNPaquetes and LNCliente,
 * the company currency and unit-conversion factors. Every method takes the same Token and Sesion
 * pair and passes Token.IdLicencia and Token.IdUsuario to the data layer. None rethrows: errors
 * are logged through LNBitacoras.RegistrarError, except argument errors in the read methods, which
 * are dropped silently.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ERP = IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// The class has no fields, so each call depends only on its arguments and on what the data
    /// layer and the other LN classes return.
    /// </summary>
    public static class LNAlmacenListaPrecio
    {
        /// <summary>
        /// Agrega un registro de Almacén Lista Precio
        /// </summary>
        /// <param name="Token">Token de autenticación del usuario.</param>
        /// <param name="Sesion">Sesión del usuario.</param>
        /// <param name="AlmacenListaPrecio">Datos del registro a ingresar</param>
        /// <returns>Resultado de la operación realizada</returns>
        public static ERP.EResultado Agregar(ERP.EToken Token, ERP.ESesion Sesion, ERP.EAlmacenListaPrecio AlmacenListaPrecio)
        {
            ERP.EResultado resultado = new ERP.EResultado();
            int affectedRows = 0;

            try
            {
                // The throw sits inside the try, so a missing argument is caught below, logged and
                // returned as an error result instead of reaching the caller. The exception names
                // the first null it finds, checking Token, then the entity, then Sesion.
                if (Token == null || AlmacenListaPrecio == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : AlmacenListaPrecio == null ? "Almacén Lista Precio" : "Sesión");

                // Null ids become 0 only for the checks below. The original nullable properties,
                // not these locals, are what gets sent to the data layer.
                var idAlmacen = AlmacenListaPrecio.IdAlmacen ?? 0;
                var idEmpresa = AlmacenListaPrecio.IdEmpresa ?? 0;

                // A null id passes this check; only a supplied value of zero or less adds a
                // message. Each message ends in a newline, so several failures show as separate
                // lines. For example, IdAlmacen = 0 with ListaPrecio = 0 gives two lines.
                if (AlmacenListaPrecio.IdAlmacen.HasValue && idAlmacen <= 0)
                    resultado.Info.Mensaje += "El Almacén no es válido.\n";

                if (AlmacenListaPrecio.IdEmpresa.HasValue && idEmpresa <= 0)
                    resultado.Info.Mensaje += "La empresa no es válida.\n";

                if (AlmacenListaPrecio.ListaPrecio <= 0)
                    resultado.Info.Mensaje += "La lista de precios no es válida.\n";

                // Trim runs before the whitespace test, so NombreListaPrecio must not be null
                // here. A null name raises NullReferenceException, which the catch turns into the
                // generic error result.
                if (String.IsNullOrWhiteSpace(AlmacenListaPrecio.NombreListaPrecio.Trim()))
                    resultado.Info.Mensaje += "El nombre de la lista de precios no es válido.\n";

                // The insert is attempted whatever the checks above appended to Mensaje. The
                // integer it returns is read both as the success signal and as the new record's
                // id.
                affectedRows = AlmacenesListaPrecio.AgregarAlmacenListaPrecio(Token.IdLicencia, Token.IdUsuario, AlmacenListaPrecio.IdAlmacen, AlmacenListaPrecio.IdEmpresa, AlmacenListaPrecio.ListaPrecio, AlmacenListaPrecio.NombreListaPrecio, AlmacenListaPrecio.VisibleVerificador);

                // A positive return is written back into the caller's own entity as
                // IdAlmacenListaPrecio, so the caller sees the new id on the object it passed in.
                if (affectedRows > 0)
                {
                    resultado.Exito = true;
                    AlmacenListaPrecio.IdAlmacenListaPrecio = affectedRows;
                }
                else
                {
                    resultado.Exito = false;
                    // Plain assignment, so any validation text collected above is replaced by this
                    // generic message.
                    resultado.Info.Mensaje = "Ocurrió un error al agregar el registro. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (Exception ex)
            {
                // Token and Sesion reach RegistrarError as they are, null included when the
                // argument check threw. Exito is not assigned in this branch; Info.Estado is set
                // to Error instead.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenListaPrecio.Agregar");
                resultado.Info.Estado = ERP.EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al agregar el registro. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }

        /// <summary>
        /// Modifica los datos de un registro de Almacen Lista Precio.
        /// </summary>
        /// <param name="Token">Token de autenticación del usuario.</param>
        /// <param name="Sesion">Sesión del usuario.</param>
        /// <param name="AlmacenListaPrecio">Datos del registro a modificar.</param>
        /// <returns>Resultado de la operación realizada</returns>
        public static ERP.EResultado Modificar(ERP.EToken Token, ERP.ESesion Sesion, ERP.EAlmacenListaPrecio AlmacenListaPrecio)
        {
            ERP.EResultado resultado = new ERP.EResultado();

            try
            {
                // As in Agregar, the throw is caught by the catch of this method, so null
                // arguments come back as an error result.
                if (Token == null || AlmacenListaPrecio == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : AlmacenListaPrecio == null ? "Almacén Lista Precio" : "Sesión");

                var idAlmacen = AlmacenListaPrecio.IdAlmacen ?? 0;
                var idEmpresa = AlmacenListaPrecio.IdEmpresa ?? 0;

                // A null IdAlmacen counts as 0 here and zero is accepted, so only a negative id
                // adds a message. For example, null or 0 pass and -1 fails.
                if (idAlmacen < 0)
                    resultado.Info.Mensaje += "El Almacén no es válido.\n";

                if (AlmacenListaPrecio.ListaPrecio <= 0)
                    resultado.Info.Mensaje += "La lista de precios no es válida.\n";

                // As in Agregar, Trim requires a non-null name; a null name ends in the catch.
                if (String.IsNullOrWhiteSpace(AlmacenListaPrecio.NombreListaPrecio.Trim()))
                    resultado.Info.Mensaje += "El nombre de la lista de precios no es válido.\n";

                // The target is identified by the almacén and empresa ids sent together with the
                // new values; no IdAlmacenListaPrecio is passed. The boolean returned by the data
                // layer decides Exito.
                bool wasModified = AlmacenesListaPrecio.ModificarAlmacenListaPrecio(Token.IdLicencia, Token.IdUsuario, AlmacenListaPrecio.IdAlmacen, AlmacenListaPrecio.IdEmpresa, AlmacenListaPrecio.ListaPrecio, AlmacenListaPrecio.NombreListaPrecio, AlmacenListaPrecio.VisibleVerificador);

                if (wasModified)
                {
                    resultado.Exito = true;
                }
                else
                {
                    resultado.Exito = false;
                    // Assigned rather than appended, so on a false return only the generic message
                    // remains in Mensaje.
                    resultado.Info.Mensaje = "Ocurrió un error al modificar el registro. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenListaPrecio.Agregar");
                // Exito is left untouched in this branch; callers see the failure through
                // Info.Estado and the message.
                resultado.Info.Estado = ERP.EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al modificar el registro. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }
        /// <summary>
        /// Elimina los registros de Almacén Lista Precio del almacén indicado
        /// </summary>
        /// <param name="Token">Token de autenticación del usuario.</param>
        /// <param name="Sesion">Sesión del usuario.</param>
        /// <param name="IdAlmacen">Almacén del cual se borrarán los registros ALP</param>
        /// <param name="IdEmpresa">Empresa del almacén</param>
        /// <returns>Resultado de la operación realizada</returns>
        public static ERP.EResultado Eliminar(ERP.EToken Token, ERP.ESesion Sesion, int IdAlmacen, int IdEmpresa)
        {
            // This overload takes two non-nullable ints. A call with a single int for the empresa
            // binds to the int? overload below, so the argument count decides between deleting by
            // almacén and deleting by empresa.
            ERP.EResultado resultado = new ERP.EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // One data-layer call removes the rows of the given almacén within the given
                // empresa. The ids are not range-checked here, so 0 or negative values go straight
                // to the data layer.
                bool wasDeleted = AlmacenesListaPrecio.EliminarAlmacenListaPrecioPorAlmacen(Token.IdLicencia, Token.IdUsuario, IdAlmacen, IdEmpresa);

                if (wasDeleted)
                {
                    resultado.Exito = true;
                }
                else
                {
                    // A false return from the data layer gives Exito false with the generic
                    // message; no exception is involved in this case.
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al eliminar el registro. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenListaPrecio.Agregar");
                resultado.Info.Estado = ERP.EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al eliminar el registro. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }

        /// <summary>
        /// Elimina los registros de Almacén Lista Precio de la empresa indicada
        /// </summary>
        /// <param name="Token">Token de autenticación del usuario.</param>
        /// <param name="Sesion">Sesión del usuario.</param>
        /// <param name="IdEmpresa">Empresa de la cual se borrarán los registros ALP</param>
        /// <returns>Resultado de la operación realizada</returns>
        public static ERP.EResultado Eliminar(ERP.EToken Token, ERP.ESesion Sesion, int? IdEmpresa)
        {
            ERP.EResultado resultado = new ERP.EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // IdEmpresa is nullable and is forwarded unchanged, null included. This call
                // deletes by empresa, not by almacén.
                bool wasDeleted = AlmacenesListaPrecio.EliminarAlmacenListaPrecioPorEmpresa(Token.IdLicencia, Token.IdUsuario, IdEmpresa);

                if (wasDeleted)
                {
                    resultado.Exito = true;
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al eliminar los registros. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenListaPrecio.Agregar");
                resultado.Info.Estado = ERP.EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al eliminar el registro. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }

        /// <summary>
        /// Obtiene los registros de almacén lista precio del almacén seleccionado
        /// </summary>
        /// <param name="Token">Token de autenticación del usuario.</param>
        /// <param name="Sesion">Sesión del usuario.</param>
        /// <param name="IdAlmacen">Almacén del cual se consultarán los registros correspondientes a lista de precios</param>
        /// <param name="IdEmpresa">Empresa a consultar si el almacén no tiene registros</param>
        /// <returns>Lista de almacénes lista de precio</returns>
        public static List<ERP.EAlmacenListaPrecio> Obtener(ERP.EToken Token, ERP.ESesion Sesion, int IdAlmacen, int IdEmpresa)
        {
            // The list is created before the try, so the method never returns null. It is empty
            // when an argument is null or a query fails, and holds the rows mapped so far if
            // mapping fails partway.
            List<ERP.EAlmacenListaPrecio> almacenesListaPrecio = new List<ERP.EAlmacenListaPrecio>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The lookup falls back in three steps. It first asks for the rows of the almacén;
                // if there are none, the rows of the empresa; and if there are still none, the
                // rows from ObtenerAlmacenListaPrecio, which takes no almacén or empresa id. For
                // example, an almacén with no rows of its own, in an empresa that has two, gets
                // those two.
                DataTable dtAlmacenesListaPrecio = AlmacenesListaPrecio.ObtenerAlmacenListaPrecioPorAlmacen(Token.IdLicencia, Token.IdUsuario, IdAlmacen);

                if (dtAlmacenesListaPrecio.Rows.Count == 0)
                {
                    dtAlmacenesListaPrecio = AlmacenesListaPrecio.ObtenerAlmacenListaPrecioPorEmpresa(Token.IdLicencia, Token.IdUsuario, IdEmpresa);

                    if (dtAlmacenesListaPrecio.Rows.Count == 0)
                    {
                        dtAlmacenesListaPrecio = AlmacenesListaPrecio.ObtenerAlmacenListaPrecio(Token.IdLicencia, Token.IdUsuario);
                    }
                }
                // Each DataRow is mapped through the entity's DataRow constructor, in the order
                // the data layer returned the rows.
                foreach (DataRow row in dtAlmacenesListaPrecio.Rows)
                {
                    almacenesListaPrecio.Add(new ERP.EAlmacenListaPrecio(row));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Only errors other than ArgumentNullException are logged. An
                // ArgumentNullException, whether thrown by the check above or by a deeper call, is
                // swallowed by the empty catch above and the list is returned as it stands.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenListaPrecio.cs.Obtener");
            }

            return almacenesListaPrecio;
        }

        /// <summary>
        /// Builds the price entries for one item, each with a list name in NombreListaPrecio and a
        /// text in Extra. That text is the currency Clave, " $", the rounded amount and, when units
        /// are used, a space and the sale unit, e.g. "&lt;Clave&gt; $12.50 &lt;unit&gt;".
        /// IdProductoPaquete is read as a package id when EsPaquete is true and as a product id
        /// otherwise. IdCliente greater than 0 selects a single client-priced entry; otherwise the
        /// visible warehouse lists are priced.
        /// </summary>
        public static List<ERP.EAlmacenListaPrecio> ObtenerVerificador(ERP.EToken Token, ERP.ESesion Sesion, int IdAlmacen, int IdEmpresa, int IdProductoPaquete, int IdCliente, bool EsPaquete)
        {
            List<ERP.EAlmacenListaPrecio> almacenesListaPrecio = new List<ERP.EAlmacenListaPrecio>();
            // This price-list number picks the currency through LNEmpresa.ObtenerMonedaListaPrecio
            // and names client entries. It starts at 1, the list used when no client is given and
            // no list is visible.
            int clientePrecio = 1;
            // Every branch assigns precio before reading it.
            decimal precio = 0;

            try
            {
                if (Token == null || Sesion == null)
                {
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                }

                // empresa is loaded for the IdEmpresa argument and supplies NumeroDecimales and
                // the currency of each list. The tax setting below is read for Sesion.IdEmpresa,
                // so the two can come from different companies when those ids differ.
                var empresa = LNEmpresa.Obtener(Token, Sesion, IdEmpresa, true);
                // The setting is used as a bool. When it is true, the price is only rounded to
                // NumeroDecimales. When it is false, each amount first goes through
                // LNProductos.CalCularPrecioNeto with the discount, fiscal quantity and tax table,
                // then is rounded.
                var incluyeIVA = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "TodosLosProductosEnCONTPAQiTienenIVA");

                if (EsPaquete)
                {
                    // Only the first row of the package table is read. A null or empty table adds
                    // no entry, so the list stays empty.
                    var dtPaquete = LNPaquetes.ObtenerPaquete(Token, Sesion, IdProductoPaquete);
                    if (dtPaquete != null && dtPaquete.Rows.Count > 0)
                    {
                        // With DefinirCamposExtras false, the package gets one "Precio Paquete"
                        // entry taken from ImporteTotal. With it true, prices come from the client
                        // price or from the per-list columns below.
                        var definirPrecios = Convert.ToBoolean(dtPaquete.Rows[0]["DefinirCamposExtras"]);
                        if (!definirPrecios)
                        {
                            var cfpTemp = new ERP.EAlmacenListaPrecio();

                            // In this branch the client only chooses the currency, through its
                            // PrecioProducto list; the amount is the package total for every
                            // client.
                            if (IdCliente > 0)
                            {
                                var cliente = LNCliente.ObtenerCliente(Token, Sesion, IdCliente);
                                clientePrecio = cliente.PrecioProducto;
                            }
                            var monedaTemp = LNEmpresa.ObtenerMonedaListaPrecio(empresa, clientePrecio);
                            cfpTemp.NombreListaPrecio = "Precio Paquete";
                            // ImporteTotal is only rounded to NumeroDecimales with midpoint away
                            // from zero. It does not go through CalCularPrecioNeto or a unit
                            // factor; with 2 decimals, 99.995 becomes 100. A null currency leaves
                            // Extra empty.
                            cfpTemp.Extra = monedaTemp == null ? "" : (monedaTemp.Clave + " $" + Math.Round(Convert.ToDecimal(dtPaquete.Rows[0]["ImporteTotal"]), empresa.NumeroDecimales, MidpointRounding.AwayFromZero));
                            almacenesListaPrecio.Add(cfpTemp);
                        }
                        else
                        {
                            var idPaquete = Convert.ToInt32(dtPaquete.Rows[0]["IdPaquete"]);
                            // This tax table for the package feeds CalCularPrecioNeto in each
                            // priced branch below.
                            var dtImpuestosPaquetes = Paquetes.ObtenerPaquetesImpuestosPorIdPaqueteParaCalculoPrecioNeto(Token.IdLicencia, Token.IdUsuario, idPaquete);
                            // unidad is a leading space plus ClaveUnidadVenta when UsaUnidades is
                            // true, otherwise empty. Whether it is empty decides both the unit
                            // conversion and the unit suffix in Extra.
                            var unidad = Convert.ToBoolean(dtPaquete.Rows[0]["UsaUnidades"]) ? " " + dtPaquete.Rows[0]["ClaveUnidadVenta"]?.ToString() : "";
                            var factorUnd = 1M;

                            // factorUnd is the factor LNConversionesUnidadesMedida returns between
                            // ClaveUnidadVenta and Unidad; without units it stays 1. Prices are
                            // divided by it, e.g. 120 with factor 12 shows as 10. A factor of 0
                            // raises DivideByZeroException, which ends in the catch.
                            if (!String.IsNullOrWhiteSpace(unidad))
                                factorUnd = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, dtPaquete.Rows[0]["ClaveUnidadVenta"].ToString(), dtPaquete.Rows[0]["Unidad"].ToString(), Sesion.IdEmpresa);


                            // With a client, the method returns a single entry named after the
                            // client's list, e.g. "Precio 3", priced by
                            // LNPaquetes.ObtenerPrecioPaquetePorIdCliente. Here the client id is
                            // also passed to CalCularPrecioNeto; the list branches pass 0.
                            if (IdCliente > 0)
                            {
                                var cliente = LNCliente.ObtenerCliente(Token, Sesion, IdCliente);
                                var cfpTemp = new ERP.EAlmacenListaPrecio();


                                clientePrecio = cliente.PrecioProducto;
                                precio = LNPaquetes.ObtenerPrecioPaquetePorIdCliente(Token, Sesion, idPaquete, IdCliente);
                                var monedaTemp = LNEmpresa.ObtenerMonedaListaPrecio(empresa, clientePrecio);

                                if (!String.IsNullOrWhiteSpace(unidad))
                                    precio = precio / factorUnd;

                                // Midpoint values round away from zero, so 10.125 at 2 decimals
                                // gives 10.13, and -10.125 gives -10.13.
                                var importe = incluyeIVA ? Math.Round(precio, empresa.NumeroDecimales, MidpointRounding.AwayFromZero)
                                    : Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion, precio, Convert.ToDecimal(dtPaquete.Rows[0]["PorcentajeDescuento"]), Convert.ToDecimal(dtPaquete.Rows[0]["CantidadFiscal"]), dtImpuestosPaquetes, IdCliente, false), empresa.NumeroDecimales, MidpointRounding.AwayFromZero);

                                cfpTemp.NombreListaPrecio = "Precio " + clientePrecio.ToString();
                                cfpTemp.Extra = monedaTemp == null ? "" : (monedaTemp.Clave + " $" + importe.ToString() + unidad);
                                almacenesListaPrecio.Add(cfpTemp);
                            }
                            else
                            {
                                // Without a client, the lists come from Obtener, with its almacén,
                                // empresa and general fallback. Only entries whose
                                // VisibleVerificador is true are kept.
                                almacenesListaPrecio = Obtener(Token, Sesion, IdAlmacen, IdEmpresa);
                                almacenesListaPrecio = almacenesListaPrecio.Where(cfp => cfp.VisibleVerificador == true).ToList();

                                // When no list is visible, a single "Precio 1" entry is built from
                                // PrecioUnitario, using the currency of list 1.
                                if (almacenesListaPrecio.Count == 0)
                                {
                                    var cfpTemp = new ERP.EAlmacenListaPrecio();
                                    clientePrecio = 1;
                                    precio = Convert.ToDecimal(dtPaquete.Rows[0]["PrecioUnitario"]);
                                    var monedaTemp = LNEmpresa.ObtenerMonedaListaPrecio(empresa, clientePrecio);

                                    if (!String.IsNullOrWhiteSpace(unidad))
                                        precio = precio / factorUnd;

                                    var precioOne = incluyeIVA ? Math.Round(precio, empresa.NumeroDecimales, MidpointRounding.AwayFromZero)
                                        : Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion, precio, Convert.ToDecimal(dtPaquete.Rows[0]["PorcentajeDescuento"]), Convert.ToDecimal(dtPaquete.Rows[0]["CantidadFiscal"]), dtImpuestosPaquetes, 0, false), empresa.NumeroDecimales, MidpointRounding.AwayFromZero);
                                    cfpTemp.NombreListaPrecio = "Precio 1";
                                    cfpTemp.Extra = monedaTemp == null ? "" : (monedaTemp.Clave + " $" + precioOne.ToString() + unidad);
                                    almacenesListaPrecio.Add(cfpTemp);
                                }
                                else
                                {
                                    // Each visible entry is filled in place. When empresa is null,
                                    // the entries come back with their stored names and Extra is
                                    // not set.
                                    if (empresa != null)
                                    {
                                        foreach (var cfp in almacenesListaPrecio)
                                        {
                                            var monedaTemp = LNEmpresa.ObtenerMonedaListaPrecio(empresa, cfp.ListaPrecio);
                                            clientePrecio = cfp.ListaPrecio;
                                            // List 1 reads the column PrecioUnitario and list n
                                            // reads "Precio" plus n, so list 3 reads Precio3. A
                                            // list number with no matching column makes the
                                            // DataRow indexer throw, which ends in the catch.
                                            var precioClave = cfp.ListaPrecio == 1 ? "PrecioUnitario" : "Precio" + cfp.ListaPrecio.ToString();
                                            // Here the price is always divided by factorUnd (1
                                            // without units) and rounded to 4 decimals before the
                                            // final rounding. For example, 100 / 3 gives 33.3333,
                                            // which shows as 33.33 at 2 decimals.
                                            precio = Math.Round(Convert.ToDecimal(dtPaquete.Rows[0][precioClave]) / factorUnd, 4);
                                            var precioVerificador = incluyeIVA ? Math.Round(precio, empresa.NumeroDecimales, MidpointRounding.AwayFromZero)
                                                : Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion, precio, Convert.ToDecimal(dtPaquete.Rows[0]["PorcentajeDescuento"]), Convert.ToDecimal(dtPaquete.Rows[0]["CantidadFiscal"]), dtImpuestosPaquetes, 0, false), empresa.NumeroDecimales, MidpointRounding.AwayFromZero);
                                            // A blank stored name is replaced by "Precio " plus
                                            // the list number; a non-blank name is kept.
                                            cfp.NombreListaPrecio = String.IsNullOrWhiteSpace(cfp.NombreListaPrecio) ? "Precio " + cfp.ListaPrecio.ToString() : cfp.NombreListaPrecio;
                                            cfp.Extra = monedaTemp == null ? "" : (monedaTemp.Clave + " $" + precioVerificador.ToString() + unidad);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The package table is disposed only after all reads from its first row are
                    // done.
                    dtPaquete.Dispose();
                }
                else
                {
                    // In the product path, the product entity replaces the package table: price,
                    // discount, fiscal quantity and unit data come from its properties.
                    var producto = LNProductos.ObtenerProducto(Token, Sesion, IdProductoPaquete);
                    var dtImpuestosProductos = ProductosImpuestos.ObtenerProductosImpuestosGeneral(Token.IdLicencia, Token.IdUsuario, producto.IdProducto, "");
                    var unidad = producto.UsaUnidades ? " " + producto.ClaveUnidadVenta : "";
                    var factorUnd = 1M;

                    // The same unit rule as for packages applies: a factor is fetched only when
                    // the product uses units, otherwise it stays 1.
                    if (!String.IsNullOrWhiteSpace(unidad))
                        factorUnd = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, producto.ClaveUnidadVenta, producto.Unidad, Sesion.IdEmpresa);


                    if (IdCliente > 0)
                    {
                        var cliente = LNCliente.ObtenerCliente(Token, Sesion, IdCliente);
                        var cfpTemp = new ERP.EAlmacenListaPrecio();

                        clientePrecio = cliente.PrecioProducto;
                        // The client price comes from LNProductos.ObtenerPrecioProductoPorCliente.
                        // It is divided by the unit factor and then rounded or passed to
                        // CalCularPrecioNeto with the client id, as in the package client branch.
                        precio = LNProductos.ObtenerPrecioProductoPorCliente(Token, Sesion, producto.IdProducto, IdCliente);
                        var monedaTemp = LNEmpresa.ObtenerMonedaListaPrecio(empresa, clientePrecio);

                        if (!String.IsNullOrWhiteSpace(unidad))
                            precio = precio / factorUnd;

                        var importe = incluyeIVA ? Math.Round(precio, empresa.NumeroDecimales, MidpointRounding.AwayFromZero)
                            : Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion, precio, producto.PorcentajeDescuento, producto.CantidadFiscal, dtImpuestosProductos, IdCliente, false), empresa.NumeroDecimales, MidpointRounding.AwayFromZero);

                        cfpTemp.NombreListaPrecio = "Precio " + clientePrecio.ToString();
                        cfpTemp.Extra = monedaTemp == null ? "" : (monedaTemp.Clave + " $" + importe.ToString() + unidad);
                        almacenesListaPrecio.Add(cfpTemp);
                    }
                    else
                    {
                        // The visible lists are selected the same way as for packages: Obtener's
                        // fallback chain, filtered on VisibleVerificador.
                        almacenesListaPrecio = Obtener(Token, Sesion, IdAlmacen, IdEmpresa);
                        almacenesListaPrecio = almacenesListaPrecio.Where(cfp => cfp.VisibleVerificador == true).ToList();

                        if (almacenesListaPrecio.Count == 0)
                        {
                            var cfpTemp = new ERP.EAlmacenListaPrecio();
                            clientePrecio = 1;
                            // The fallback "Precio 1" entry takes the product's PrecioUnitario,
                            // divided by the unit factor only when units are used.
                            precio = producto.PrecioUnitario;
                            var monedaTemp = LNEmpresa.ObtenerMonedaListaPrecio(empresa, clientePrecio);

                            if (!String.IsNullOrWhiteSpace(unidad))
                                precio = precio / factorUnd;

                            var precioOne = incluyeIVA ? Math.Round(precio, empresa.NumeroDecimales, MidpointRounding.AwayFromZero)
                                : Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion, precio, producto.PorcentajeDescuento, producto.CantidadFiscal, dtImpuestosProductos, 0, false), empresa.NumeroDecimales, MidpointRounding.AwayFromZero);
                            cfpTemp.NombreListaPrecio = "Precio 1";
                            cfpTemp.Extra = monedaTemp == null ? "" : (monedaTemp.Clave + " $" + precioOne.ToString() + unidad);
                            almacenesListaPrecio.Add(cfpTemp);
                        }
                        else
                        {
                            if (producto != null && empresa != null)
                            {
                                foreach (var cfp in almacenesListaPrecio)
                                {
                                    var monedaTemp = LNEmpresa.ObtenerMonedaListaPrecio(empresa, cfp.ListaPrecio);
                                    clientePrecio = cfp.ListaPrecio;
                                    var precioClave = cfp.ListaPrecio == 1 ? "PrecioUnitario" : "Precio" + cfp.ListaPrecio.ToString();
                                    // The price property is found by reflection, using the same
                                    // name rule as the package columns, so list 2 reads the
                                    // property Precio2. If the value's text does not parse,
                                    // TryParse leaves precio at 0. If the property does not exist,
                                    // GetProperty returns null and the following GetValue call
                                    // throws, which ends in the catch.
                                    decimal.TryParse(producto.GetType().GetProperty(precioClave).GetValue(producto, null)?.ToString(), out precio);
                                    // The division happens every time (factor 1 without units),
                                    // and unlike the package branch there is no 4-decimal step
                                    // before the final rounding.
                                    precio = precio / factorUnd;

                                    var precioVerificador = incluyeIVA ? Math.Round(precio, empresa.NumeroDecimales, MidpointRounding.AwayFromZero)
                                        : Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion, precio, producto.PorcentajeDescuento, producto.CantidadFiscal, dtImpuestosProductos, 0, false), empresa.NumeroDecimales, MidpointRounding.AwayFromZero);
                                    cfp.NombreListaPrecio = String.IsNullOrWhiteSpace(cfp.NombreListaPrecio) ? "Precio " + cfp.ListaPrecio.ToString() : cfp.NombreListaPrecio;
                                    cfp.Extra = monedaTemp == null ? "" : (monedaTemp.Clave + " $" + precioVerificador.ToString() + unidad);
                                }
                            }
                        }
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // ArgumentNullException is swallowed above without logging. On any other error the
                // list is returned in whatever state it reached, so earlier entries may already
                // have Extra set while later ones do not.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenListaPrecio.cs.Obtener");
            }

            return almacenesListaPrecio;
        }

        /// <summary>
        /// Consulta si debe aplicar los precios del almacen a todos los sucursales
        /// </summary>
        /// <param name="Token">Token de autenticación del usuario.</param>
        /// <param name="Sesion">Sesión del usuario.</param>
        /// <returns>Indica si aplica en todas las empresas</returns>
        public static bool AplicaEnTodasLasEmpresas(ERP.EToken Token, ERP.ESesion Sesion)
        {
            // false is returned both when the data layer answers no and when an argument is null
            // or the query fails.
            bool aplicaTodas = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The answer depends only on the licence and user from the token; no empresa id is
                // involved.
                aplicaTodas = AlmacenesListaPrecio.AplicaEnTodasLasEmpresa(Token.IdLicencia, Token.IdUsuario);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenListaPrecio.cs.AplicaEnTodasLasEmpresa");
            }

            return aplicaTodas;
        }

        /// <summary>
        /// Consulta si debe aplicar los precios a todos los almacenes de la empresa
        /// </summary>
        /// <param name="Token">Token de autenticación del usuario.</param>
        /// <param name="Sesion">Sesión del usuario.</param>
        /// <returns>Indica si aplica en todos los almacenes</returns>
        public static bool AplicaEnTodosLosAlmacenes(ERP.EToken Token, ERP.ESesion Sesion, int IdEmpresa)
        {
            // As above, false also stands for null arguments or a failed query.
            bool aplicaTodas = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // IdEmpresa is forwarded without checks. Sesion is used only in the null check and
                // for logging.
                aplicaTodas = AlmacenesListaPrecio.AplicaEnTodosLosAlmacenes(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenListaPrecio.cs.AplicaEnTodosLosAlmacenes");
            }

            return aplicaTodas;
        }

        /// <summary>
        /// Returns the data layer's EnUsoTodasLasEmpresas answer for IdEmpresa. As with the other
        /// queries, false also covers null arguments and failed calls, and only errors other than
        /// ArgumentNullException are logged.
        /// </summary>
        public static bool EnUsoTodasLasEmpresas(ERP.EToken Token, ERP.ESesion Sesion, int IdEmpresa)
        {
            bool aplicaTodas = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                aplicaTodas = AlmacenesListaPrecio.EnUsoTodasLasEmpresas(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenListaPrecio.cs.EnUsoTodasLasEmpresas");
            }

            return aplicaTodas;
        }
    }
}

/*
 * Reads quotes and runs their state changes: reading, changing the discount, reopening and
 * converting a quote into a sale or an order. Every public method takes the caller's token and
 * session and passes the token's license and user ids to the data layer. Failures are caught and
 * written to the error log, so callers get an empty or default value instead of an exception.
 * ObtenerCotizacion is shared by Convertir and Reabrir, which treat a zero IdCotizacion in its
 * result as "not found". Convertir closes the quote, checks credit and stock, gets series and
 * folio from the register, and then asks the data layer to do the conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System.Threading.Tasks;
using IdentidadesWeb.Entidades;
using IxdeRex.LogicaNegocios.Sincronizaciones.Comercial;

namespace IxdeRex.LogicaNegocios
{
    public static class LNCotizaciones
    {
        /// <summary>
        /// Passes IdCliente through unchanged and returns an empty table when the query throws.
        /// </summary>
        public static System.Data.DataTable ObtenerCotizacionPorIdPedido(EToken Token, ESesion Sesion, int IdCliente)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                dt = Cotizaciones.ObtenerCotizacionPorIdPedido(Token.IdLicencia, Token.IdUsuario, IdCliente);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCotizaciones.ObtenerCotizacionPorIdPedido");
            }

            return dt;
        }

        /// <summary>
        /// Returns the raw quote row as a table. Errors are logged under the same source label as
        /// ObtenerCotizacion, so log entries from the two methods look alike.
        /// </summary>
        public static System.Data.DataTable ObtenerCotizacioRetDT(EToken Token, ESesion Sesion, int IdCotizacion)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                dt = Cotizaciones.ObtenerCotizacion(Token.IdLicencia, Token.IdUsuario, IdCotizacion);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCotizaciones.ObtenerCotizacion");
            }

            return dt;
        }

        /// <summary>
        /// Builds the quote entity from the first returned row and fills in its currency. It
        /// returns a new, empty ECotizacion when there is no row or the lookup fails, which is why
        /// callers test IdCotizacion.
        /// </summary>
        public static ECotizacion ObtenerCotizacion(EToken Token, ESesion Sesion, int IdCotizacion)
        {
            ECotizacion itemECotizacionRet = new ECotizacion();

            try
            {
                var dt = Cotizaciones.ObtenerCotizacion(Token.IdLicencia, Token.IdUsuario, IdCotizacion);
                if (dt != null && dt.Rows.Count > 0)
                {
                    itemECotizacionRet = new ECotizacion(dt.Rows[0]);
                    var lEMoneda = LNMonedas.ObtenerPorEmpresa(Token, Sesion, itemECotizacionRet.Almacen.Empresa.IdEmpresa);
                    // Looks for the quote's foreign-currency key among the currencies of the
                    // warehouse's company. When there is no match, the currency falls back to the
                    // company's own currency.
                    EMoneda itemEMoneda = lEMoneda.Where(moneda => moneda.Clave == itemECotizacionRet.ClaveMonedaExtranjera).AsEnumerable().FirstOrDefault();
                    if (itemEMoneda != null)
                        itemECotizacionRet.Moneda = itemEMoneda;
                    else
                    {
                        var itemEEmpresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, itemECotizacionRet.Almacen.Empresa.IdEmpresa);
                        itemECotizacionRet.Moneda = itemEEmpresa.Moneda;
                    }

                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCotizaciones.ObtenerCotizacion");
            }

            return itemECotizacionRet;
        }

        /// <summary>
        /// Sets a new discount on the quote, then rebuilds every line so totals and taxes reflect
        /// it. Each line's taxes are deleted, then the line itself, and then all lines are added
        /// back with their taxes. The steps are not wrapped together, so a failure partway can
        /// leave the quote with some lines missing. Returns false if any delete or re-add failed,
        /// and exceptions are logged, not thrown.
        /// </summary>
        public static bool ActualizarPorcDescuento(EToken Token, ESesion Sesion, int idCotizacion, decimal PorcDescuento)
        {
            bool lRet = false;
            try
            {
                // Nothing below runs unless this header update reports success. When it fails, the
                // method returns false without touching the lines.
                lRet = Cotizaciones.ActualizarPorcDescuento(Token.IdLicencia, Token.IdUsuario, idCotizacion, PorcDescuento);


                if (lRet)
                {
                    // Obtiene Detalles de la cotización
                    var dtDetallesCot = DetalleCotizacion.ObtenerDetalleCotizacion(Token.IdLicencia, Token.IdUsuario, idCotizacion);

                    // The detail table was read before any deletion, so it still holds every
                    // line's data when the second loop re-adds them.
                    foreach (System.Data.DataRow row in dtDetallesCot.Rows)
                    {
                        int idDetalleCotizacion = Convert.ToInt32(row["IdDetalleCotizacion"]);

                        // Elimina Impuestos de cada detalle de cotización
                        var dtImpuestosDetalle = DetalleCotizacionImpuestos.ObtenerDetalleCotizacionImpuestos(Token.IdLicencia, Token.IdUsuario, idDetalleCotizacion);
                        foreach (System.Data.DataRow rowImpuesto in dtImpuestosDetalle.Rows)
                            DetalleCotizacionImpuestos.EliminarDetalleCotizacionImpuesto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(rowImpuesto["IdDetalleCotizacionImpuestos"]), idDetalleCotizacion, idDetalleCotizacion);

                        // Elimila detalle de la cotización
                        bool lRetEliminarDet = DetalleCotizacion.EliminarDetalleCotizacion(Token.IdLicencia, Token.IdUsuario, idCotizacion, idDetalleCotizacion);
                        // A failed line delete only sets the result to false. The loop carries on
                        // with the rest of the lines.
                        if (!lRetEliminarDet)
                            lRet = false;
                    }

                    // Agrega a la cotización los detalles eliminados anteriormente y los recalcula con el nuevo porcDescuento
                    foreach (System.Data.DataRow rowDetCotizacion in dtDetallesCot.Rows)
                    {
                        // Each line is rebuilt from the snapshot row, keeping its own quantity,
                        // discount, IEPS, package and price exchange value.
                        EDetalleCotizacionAgregar itemEDetalleCot = new EDetalleCotizacionAgregar
                        {
                            IdCotizacion = idCotizacion,
                            IdAlmacen = Convert.ToInt32(rowDetCotizacion["IdAlmacen"]),
                            IdProducto = Convert.ToInt32(rowDetCotizacion["IdProducto"]),
                            Cantidad = Convert.ToDecimal(rowDetCotizacion["Cantidad"]),
                            PrecioUnitario = Convert.ToDecimal((rowDetCotizacion["PrecioUnitarioOriginal"] == DBNull.Value ? rowDetCotizacion["PrecioUnitario"] : rowDetCotizacion["PrecioUnitarioOriginal"])),
                            PorcDescuento = Convert.ToDecimal(rowDetCotizacion["PorcDescuento"]),
                            IEPS = Convert.ToDecimal(rowDetCotizacion["IEPS"]),
                            Observaciones = rowDetCotizacion["Observaciones"].ToString(),
                            IdPaquete = Convert.ToInt32(rowDetCotizacion["IdPaquete"]),
                            ValorTipoCambioPrecioProducto = Convert.ToDecimal(rowDetCotizacion["ValorTipoCambioPrecio"])
                        };

                        // AgregarImpuestos is true so the taxes deleted in the first loop are
                        // created again for each re-added line.
                        EResultado itemELRet = LNDetalleCotizacion.AgregarDetalleCotizacion(Token, Sesion, itemEDetalleCot, AgregarImpuestos: true);
                        if (!itemELRet.Exito)
                            lRet = false;
                    }
                }
                // The operation log entry is written only when the header update, every line
                // delete and every re-add all succeeded.
                if (lRet)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNCotizaciones.ActualizarPorcDescuento", "se actualizo el descuento de la cotización: " + idCotizacion.ToString() + " a : " + PorcDescuento.ToString());
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCotizaciones.ActualizarPorcDescuento");
            }

            return lRet;
        }

        /// <summary>
        /// Returns 0 when the token or session is null or the query fails, so a 0 cannot tell "none
        /// pending" apart from an error.
        /// </summary>
        public static int ObtenerCountMovimientoConCapasPendientes(EToken Token, ESesion Sesion, int IdCotizacion)
        {
            int iRetValue = 0;

            try
            {
                // The null argument is caught just below without logging, because logging itself
                // needs the token and session.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? "Token" : "Sesión"));

                iRetValue = Cotizaciones.ObtenerCountMovimientoConCapasPendientes(Token.IdLicencia, Token.IdUsuario, IdCotizacion);
            }
            catch (ArgumentNullException) { }
            catch (Exception Exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Exc, "LNCotizaciones.ObtenerCountMovimientoConCapasPendientes");
            }

            return iRetValue;
        }

        /// <summary>
        /// Returns an empty EDetalleCotizacion when no row comes back, when an argument is null or
        /// when the query fails.
        /// </summary>
        public static EDetalleCotizacion ObtenerTOP1MovimientoConCapasPendientes(EToken Token, ESesion Sesion, int IdCotizacion)
        {
            EDetalleCotizacion detalleRetValue = new EDetalleCotizacion();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? "Token" : "Sesión"));

                var dt = Cotizaciones.ObtenerTOP1MovimientoConCapasPendientes(Token.IdLicencia, Token.IdUsuario, IdCotizacion);

                if (dt != null && dt.Rows.Count > 0)
                    detalleRetValue = new EDetalleCotizacion(dt.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception Exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Exc, "LNCotizaciones.ObtenerTOP1MovimientoConCapasPendientes");
            }

            return detalleRetValue;
        }

        /// <summary>
        /// Converts a quote into a sale or an order. Every early exit leaves Exito unset and Estado
        /// as Informativo, with the reason in Info.Mensaje.
        /// </summary>
        public static EResultado Convertir(EToken Token,
                                            ESesion Sesion,
                                            int IdCotizacion,
                                            int IdAlmacen,
                                            int IdCaja,
                                            ModalidadPago ModalidadPago,
                                            ETipoDocumentoPOS TipoDoctoDestino,
                                            AccessToken TokenActivo)
        {
            var EmpresaAlmacen = new EEmpresa();
            var resultado = new EResultado();
            var dtSerieCaja = new System.Data.DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? "Token" : "Sesión"));

                // A failed or empty lookup returns an entity with IdCotizacion 0, which sends
                // control to the "not found" message at the end.
                var Cotizacion = ObtenerCotizacion(Token, Sesion, IdCotizacion);

                // The state stays Informativo unless the data-layer conversion returns a positive
                // value.
                resultado.Info.Estado = EstadoEntidad.Informativo;

                if (Cotizacion.IdCotizacion > 0)
                {
                    // A quote already linked to an order or sale cannot be converted a second
                    // time.
                    if (Cotizacion.IdPedido > 0)
                    {
                        resultado.Info.Mensaje = "La Cotización ya tiene asociada una venta o un pedido.";
                        return resultado;
                    }

                    // The company is taken from the quote's warehouse, while the configuration
                    // flags below are read for the session's company.
                    EmpresaAlmacen = LNEmpresa.ObtenerEmpresa(Token, Sesion, Cotizacion.Almacen.Empresa.IdEmpresa);

                    #region Enviar documento a Comercial
                    // Closing happens here for both target types, before the credit and stock
                    // checks. A quote closed here stays closed even when a later check ends the
                    // call.
                    if (LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "CerrarCotAlConvertirEnVenta") && 
                        Cotizacion.EstatusCotizacion.EstatusCotizacion == "ABIERTA")
                    {
                        Cotizaciones.ActualizarEstatusCotizacion(Token.IdLicencia, Token.IdUsuario, IdCotizacion, "CERRADA");

                        // Sending needs a second flag and a working transfer connection. Task.Run
                        // does not wait for the send, so its exceptions are not caught by this try
                        // block.
                        if (LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "EnviarDoctoComercialDesdeCot") && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaAlmacen).Exito)
                            Task.Run(() => Sincronizaciones.Comercial.Documentos.Enviar(Token, Sesion, Cotizacion, TokenActivo.AccessTokenID_ids, Entidades.Sincronizaciones.EAfectadoInventario.Si));
                    }
                    #endregion

                    #region Validar crédito en CONTPAQi
                    if (TipoDoctoDestino == ETipoDocumentoPOS.Venta)
                    {
                        bool validarCredito = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ValidarCreditoClienteEnCONTPAQi");
                        // "1" means the credit check passed. This stays the value when the flag is
                        // off, the sale is not on credit or there is no connection.
                        string resOK_error = "1";
                        if (validarCredito && ModalidadPago == ModalidadPago.CREDITO && LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaAlmacen, out LicenciaIdeaTransfer itemLicencia).Exito)
                        {
                            (int, string) retValCredit = Sincronizaciones.Comercial.Documentos.ValidaCreditoCliente(Token, Sesion, Cotizacion.Cliente.IdCliente, itemLicencia, Cotizacion.ImporteTotal);
                            resOK_error = retValCredit.Item2;
                            // A blank reply becomes "0:Error…", which the check below rejects.
                            if (string.IsNullOrWhiteSpace(resOK_error))
                                resOK_error += "0:Error no se obtuvo un resultado de ValidaCreditoClienteEnCONTPAQi.</br>";
                        }
                        // The reply format is a status character, a separator and then the
                        // message. For example, "0:Limit exceeded" fails the check and returns
                        // "Limit exceeded".
                        if (resOK_error.Substring(0, 1) != "1")
                        {
                            resultado.Info.Mensaje = resOK_error.Substring(2, resOK_error.Length - 2);
                            return resultado;
                        }
                    }
                    #endregion

                    // When IdAlmacen is 0, the quote's own warehouse is used.
                    if (IdAlmacen == 0)
                        IdAlmacen = Cotizacion.Almacen.IdAlmacen;

                    string Serie = "", SeriePedido = "";
                    int IdAlmacenAdminPAQ, folio = 0, folioPedido = 0;

                    IdAlmacenAdminPAQ = LNAlmacen.ObtenerIdAlmacenAdminPAQ(Token, Sesion, IdAlmacen);

                    // The code reads row 0 of the register's table, so the register must exist.
                    dtSerieCaja = LNCaja.ObtenerDTCaja(Token, Sesion, IdCaja);

                    if (TipoDoctoDestino == ETipoDocumentoPOS.Pedido)
                    {
                        // An order uses the register's order series for both Serie and
                        // SeriePedido.
                        SeriePedido = Serie = dtSerieCaja.Rows[0]["SeriePedido"].ToString();

                        // The folio comes from the register, for the order series and the
                        // register's CONTPAQi order concept.
                        folioPedido = folio = LNCaja.ObtenerNuevoFolioCajaPedidoParaCONTPAQi(Token, Sesion, IdCaja, Serie, Convert.ToInt32(dtSerieCaja.Rows[0]["IdConceptoDoctoPedidoCONTPAQ"]));
                    }
                    else if (TipoDoctoDestino == ETipoDocumentoPOS.Venta)
                    {
                        // A sale from a register without UsaSerieFolio keeps an empty series and a
                        // folio of 0.
                        var usaSerieFolio = Convert.ToBoolean(dtSerieCaja.Rows[0]["UsaSerieFolio"]);
                        if (usaSerieFolio)
                        {
                            // The series and folio are tied to the payment method only for credit
                            // sales on registers that have AsociarModalidadPago set.
                            var asociarModalidadPago = Convert.ToBoolean(dtSerieCaja.Rows[0]["AsociarModalidadPago"]) && ModalidadPago == ModalidadPago.CREDITO;
                            Serie = LNCaja.ObtenerSerieCaja(Token, Sesion, Convert.ToInt32(dtSerieCaja.Rows[0]["IdCaja"]), asociarModalidadPago);
                            folio = LNCaja.ObtenerFolioCaja(Token, Sesion, Convert.ToInt32(dtSerieCaja.Rows[0]["IdCaja"]), Serie, asociarModalidadPago);
                        }
                    }

                    List<EDetalleCotizacion> lstDetAVender = LNDetalleCotizacion.Obtener(Token, Sesion, IdCotizacion);

                    // Obtener valor de configuración en la licencia para la empresa para saber 
                    // si se van a omitir productos que no tienen existencia.
                    // Si el valor es TRUE, se omitiran los productos sin existencia y se 
                    // convertira la cotización sólo con los productos que si tienen existencia
                    var omitirProds = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ConvertirCotEnVentaConAlMenosUnProductoConExist");

                    var mostrarMsjCuandoNoHayExist = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "MostrarMsjCuandoNoHayExistencia");

                    List<string> lstDetallesSinExistencia = new List<string>();

                    // This check runs after the series and folio have already been obtained.
                    if (lstDetAVender.Count == 0)
                    {
                        resultado.Info.Mensaje = "La cotización no tiene detalles.";
                        return resultado;
                    }

                    // Validar que la primera (l) se cumpla solo en el caso de que se vaya a convertir el documento en una venta.
                    // Sólo se va a convertir una venta con productos que TENGAN existencia, y sólo y si existe al menos un producto con existencia.
                    // Pero se convertira en un pedido con los productos de la cotizacion que tengan o no tengan existencia
                    lstDetAVender.ForEach(detalleOrigen =>
                    {
                        try
                        {
                            var ds = Paquetes.ObtenerPaquete(Token.IdLicencia, Token.IdUsuario, detalleOrigen.IdPaquete);
                            // When the package defines extra fields, the stock check sends the
                            // package id in place of the product id.
                            var DefinirCamposExtrasPaq = ds.Rows.Count > 0 ? Convert.ToBoolean(ds.Rows[0]["definirCamposExtras"]) : false;

                            EResultado itemELRetExist = LNProductos.ExistenciasDisponibles(Token, Sesion, EmpresaAlmacen,
                                                                                            new EProductoValidarExistencia()
                                                                                            {
                                                                                                IdProducto = DefinirCamposExtrasPaq ? detalleOrigen.IdPaquete : detalleOrigen.Producto.IdProducto,
                                                                                                IdProductoCONTPAQi = detalleOrigen.Producto.IdProductoCONTPAQi,
                                                                                                IdAlmacen = IdAlmacen,
                                                                                                IdAlmacenAdminPAQ = IdAlmacenAdminPAQ,
                                                                                                IdTipoCategoriaProd = detalleOrigen.Producto.Categoria.IdTipoCategoriaProducto,
                                                                                                CodigoProducto = detalleOrigen.Producto.CodigoProducto,
                                                                                                NumeroProducto = detalleOrigen.Producto.NumeroProducto,
                                                                                                PaqueteDefineCamposExtras = DefinirCamposExtrasPaq,
                                                                                                Producto = detalleOrigen.Producto.Producto,
                                                                                                CantidadMovimiento = detalleOrigen.CantidadBase
                                                                                            });

                            // sólo se convertirá una venta con productos que TENGAN existencia, y sólo y si existe al menos un producto con existencia.
                            // Pero se convertira en un pedido con los productos de la cotizacion que tengan o no tengan existencia
                            if (!itemELRetExist.Exito && detalleOrigen.Producto.Categoria.IdTipoCategoriaProducto == 1)
                            {
                                lstDetallesSinExistencia.Add(detalleOrigen.IdDetalleCotizacion.ToString());
                                if(mostrarMsjCuandoNoHayExist)
                                {
                                    // When the flag is set, each missing line's message is
                                    // appended to MensajeExtra, followed by "</br>".
                                    resultado.Info.MensajeExtra = resultado.Info.MensajeExtra + itemELRetExist.Info?.Mensaje?.ToString() + "</br>";
                                }

                                // The catch just below handles this throw. It writes the stripped
                                // message to the error log and moves on to the next line.
                                throw new Exception("Convertir cotización: " + itemELRetExist.Info?.Mensaje?.ToString()?.Replace("<strong>", "")?.Replace("</strong>", ""));
                            }
                        }
                        catch (Exception ex)
                        {
                            // When the package lookup or the stock check throws, the line is never
                            // added to the missing list, so the conversion treats it as available.
                            LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCotizaciones.cs.Convertir");
                        }
                    });

                    // The conversion is refused only when the flag is set and every line lacks
                    // stock. Otherwise it goes ahead and the missing ids are passed on.
                    if (omitirProds && lstDetallesSinExistencia.Count == lstDetAVender.Count)
                    {
                        resultado.Info.Mensaje = "No hay existencias disponibles para ningún producto de la cotización";
                        return resultado;
                    }

                    // Detail ids 12 and 15 become "12,15". When nothing is missing, the string is
                    // empty.
                    string IdsDetallesSinExistencia = string.Join(",", lstDetallesSinExistencia);

                    // The payment method is sent as its numeric value in text, and the last
                    // argument is true only when the target is an order.
                    int resOK = Cotizaciones.ConvertirCotizacion(Token.IdLicencia, Token.IdUsuario, IdCotizacion,
                                                                IdsDetallesSinExistencia, Serie, folio,
                                                                SeriePedido, folioPedido,
                                                                IdAlmacen, IdCaja, Cotizacion.Referencia, ((int)ModalidadPago).ToString(),
                                                                TipoDoctoDestino == ETipoDocumentoPOS.Pedido);
                    // A positive return is the only success signal, and its value is handed back
                    // as the message text.
                    if (resOK > 0)
                    {
                        resultado.Exito = true;
                        resultado.Info.Estado = EstadoEntidad.Correcto;
                        resultado.Info.Mensaje = resOK.ToString();
                    }
                    else
                        resultado.Info.Mensaje = "Ocurrió un error al clonar el documento.";
                }
                else
                    resultado.Info.Mensaje = "No se encontró la cotización indicada";
            }
            catch (ArgumentNullException) { }
            catch (Exception Exc)
            {
                // On an unexpected error the result is reset to a failure with a generic message,
                // even if fields were set earlier.
                resultado.Exito = false;
                resultado.Info.Estado = EstadoEntidad.Informativo;
                resultado.Info.Mensaje = "Ocurrió un error al convertir el documento";
                LNBitacoras.RegistrarError(Token, Sesion, Exc, "LNCotizaciones.cs.Convertir");
            }
            finally
            {
                // The register table is disposed on every exit path, including the early returns.
                if (dtSerieCaja != null) { dtSerieCaja.Dispose(); }
            }

            return resultado;
        }

        /// <summary>
        /// Sets the quote back to ABIERTA only when the quote exists and has no linked order or
        /// sale. Exito is the boolean returned by the status update.
        /// </summary>
        public static EResultado Reabrir(EToken Token, ESesion Sesion, int IdCotizacion)
        {
            var resultado = new EResultado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? "Token" : "Sesión"));

                ECotizacion Cotizacion = ObtenerCotizacion(Token, Sesion, IdCotizacion);

                if (Cotizacion.IdCotizacion == 0)
                {
                    resultado.Info.Mensaje = "No se encontró la cotización indicada.";
                    return resultado;
                }

                if (Cotizacion.IdPedido > 0)
                {
                    resultado.Info.Mensaje = "La Cotización ya tiene asociada una venta o un pedido, por lo que no se puede reabrir.";
                    return resultado;
                }

                resultado.Exito = Cotizaciones.ActualizarEstatusCotizacion(Token.IdLicencia, Token.IdUsuario, IdCotizacion, "ABIERTA");
            }
            catch (ArgumentNullException) { }
            catch (Exception Exc)
            {
                resultado.Info.Estado = EstadoEntidad.Informativo;
                resultado.Info.Mensaje = "Ocurrió un error al reabrir la cotización";
                LNBitacoras.RegistrarError(Token, Sesion, Exc, "LNCotizaciones.cs.Reabrir");
            }
            return resultado;
        }
    }
}

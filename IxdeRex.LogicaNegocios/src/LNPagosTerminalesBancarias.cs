/*
 * Manages payments made on bank card terminals by wrapping the TerminalesBancarias.Pagos data
 * calls and mapping each returned DataRow to an EPagoTerminalBancaria. The read methods never
 * throw: null arguments or failures produce an empty list or a blank entity, and only unexpected
 * errors are logged. Agregar validates and inserts a payment. It then encrypts a reference that
 * holds the new id and stores it, deleting the row if that step fails, and subscribes the user to
 * a notification group named by that reference. ConfirmarRecibido applies an unapplied payment to
 * its order's balance, can add the terminal commission as a product line and skips suspected
 * duplicates. It then saves the payment through Actualizar and sends a notification. Cifrar and
 * DescifrarReferencia share one pipe-delimited format and the key in Utilerias.ClaveCifrado.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Stateless. Every call to TerminalesBancarias.Pagos receives the license and user taken from
    /// the token, so a null token is rejected before any data access.
    /// </summary>
    public static class LNPagosTerminalesBancarias
    {


        #region ("Métodos públicos")


        /// <summary>
        /// Returns the payments for a company and date range. An empty list can mean no matches, a
        /// null token or session (not logged), or a logged exception, so callers cannot tell these
        /// cases apart.
        /// </summary>
        public static List<EPagoTerminalBancaria> Obtener(EToken Token, ESesion Sesion, int IdRol, int IdEmpresa, DateTime FechaInicial, DateTime FechaFinal)
        {
            var Pagos = new List<EPagoTerminalBancaria>();

            try
            {

                // The exception is caught by the empty handler below, so null inputs quietly yield
                // the empty list instead of reaching the caller. The message names the first
                // missing argument in the order checked.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                System.Data.DataTable dtPagos = TerminalesBancarias.Pagos.Obtener(Token.IdLicencia, Token.IdUsuario, IdRol, IdEmpresa, FechaInicial, FechaFinal);

                // A null or row-less table leaves the initial empty list. Otherwise each row
                // becomes one entity through its DataRow constructor.
                if (dtPagos != null && dtPagos.Rows.Count > 0)
                    Pagos = dtPagos.AsEnumerable().Select(dr => new EPagoTerminalBancaria(dr)).ToList();

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {

                // Reached only after the null check passed, so the logger always gets a non-null
                // token and session.
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{nameof(LNPagosTerminalesBancarias)}.{nameof(Obtener)}");

            }

            return Pagos;

        }

        /// <summary>
        /// Looks up one payment by id. On no match, null arguments or an error it returns a
        /// default-constructed entity rather than null, so callers must judge by its contents
        /// whether a record was found.
        /// </summary>
        public static EPagoTerminalBancaria Obtener(EToken Token, ESesion Sesion, int IdPagoTerminalBancaria)
        {
            var Pago = new EPagoTerminalBancaria();

            try
            {

                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                System.Data.DataTable dtPagos = TerminalesBancarias.Pagos.Obtener(Token.IdLicencia, Token.IdUsuario, IdPagoTerminalBancaria);

                // Only the first row is read, even if the query returns several.
                if (dtPagos != null && dtPagos.Rows.Count > 0)
                    Pago = new EPagoTerminalBancaria(dtPagos.Rows[0]);

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {

                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{nameof(LNPagosTerminalesBancarias)}.{nameof(Obtener)}");

            }

            return Pago;

        }

        /// <summary>
        /// Lists the payments linked to a document of a given type. The optional applied flag is
        /// passed to the data layer unchanged.
        /// </summary>
        public static List<EPagoTerminalBancaria> Obtener(EToken Token, ESesion Sesion, int IdDocumento, int IdTipoDocumento, bool? PagoAplicado = null)
        {
            var Pagos = new List<EPagoTerminalBancaria>();

            try
            {

                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                System.Data.DataTable dtPagos = TerminalesBancarias.Pagos.Obtener(Token.IdLicencia, Token.IdUsuario, IdDocumento, IdTipoDocumento, PagoAplicado);

                if (dtPagos != null && dtPagos.Rows.Count > 0)
                    Pagos = dtPagos.AsEnumerable().Select(dr => new EPagoTerminalBancaria(dr)).ToList();

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {

                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{nameof(LNPagosTerminalesBancarias)}.{nameof(Obtener)}");

            }

            return Pagos;

        }

        /// <summary>
        /// Lists the payments tied to a cash cut, with the same empty-list behaviour on null input
        /// or error.
        /// </summary>
        public static List<EPagoTerminalBancaria> ObtenerParaCorteCaja(EToken Token, ESesion Sesion, int IdCorteCaja)
        {
            var Pagos = new List<EPagoTerminalBancaria>();

            try
            {

                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                System.Data.DataTable dtPagos = TerminalesBancarias.Pagos.ObtenerParaCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);

                if (dtPagos != null && dtPagos.Rows.Count > 0)
                    Pagos = dtPagos.AsEnumerable().Select(dr => new EPagoTerminalBancaria(dr)).ToList();

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {

                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{nameof(LNPagosTerminalesBancarias)}.{nameof(ObtenerParaCorteCaja)}");
            }

            return Pagos;
        }

        /// <summary>
        /// Insert flow: validate, insert, build and store the encrypted reference, then write the
        /// audit log and the notification group. Each step depends on the one before it succeeding.
        /// </summary>
        public static EResultado Agregar(EToken Token, ESesion Sesion, EAgregarPagoTerminalBancaria Pago)
        {
            var resultado = new EResultado();

            try
            {

                if (Token == null || Pago == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Pago == null ? nameof(Pago) : "Sesión");

                // Validar replaces the result object. It runs without the reference check because
                // the reference can only be built after the insert returns an id.
                resultado = Pago.Validar();

                #region Existe algún error

                // Validation appends one newline-terminated text per failed rule, so any non-blank
                // message means at least one rule failed.
                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {

                    resultado.Exito = false;

                    return resultado;

                }

                #endregion

                //Agrega el pago.
                int IdPagoTerminalBancaria = TerminalesBancarias.Pagos.Agregar(Token.IdLicencia, Token.IdUsuario, Pago.IdEmpresa, Pago.IdTipoDocumento, Pago.IdDocumento, Pago.Importe, Pago.ImporteComision, Pago.Mensaje, Pago.ClaveMoneda, Pago.ValorTipoCambio, Pago.IdFormaPago, Pago.Terminal, Pago.ConfiguracionAplico);

                // Only a positive id counts as a successful insert.
                if (IdPagoTerminalBancaria > 0)
                {

                    resultado.Exito = true;

                    // The id must be set before the reference is built and stored: Cifrar returns
                    // an empty string when the payment id is not positive, and the update below
                    // uses this id.
                    Pago.IdPagoTerminalBancaria = IdPagoTerminalBancaria;

                    // The company in the reference comes from the session, while the insert used
                    // Pago.IdEmpresa, so the two values can differ.
                    var Referencia = new EReferenciaTerminalBancaria()
                    {
                        IdLicencia = Token.IdLicencia,
                        IdPagoTerminalBancaria = IdPagoTerminalBancaria,
                        IdEmpresa = Sesion.IdEmpresa,
                        IdSesion = Sesion.IdSesion,
                        IdUsuario = Token.IdUsuario
                    };

                    //Se guarda la referencia.
                    Pago.Referencia = Referencia.Cifrar();

                    //Actualiza la referencia.
                    bool ReferenciaActualizada = TerminalesBancarias.Pagos.ActualizarReferencia(Token.IdLicencia, Token.IdUsuario, Pago.IdPagoTerminalBancaria, Pago.Referencia);

                    // If the reference cannot be stored, the inserted row is deleted so that no
                    // payment is left without a reference. The caller gets the same generic
                    // message as for a failed insert.
                    if (!ReferenciaActualizada)
                    {

                        //Elimina el pago porque no se pudo actualizar la referencia.
                        bool PagoEliminado = TerminalesBancarias.Pagos.Eliminar(Token.IdLicencia, Token.IdUsuario, Pago.IdPagoTerminalBancaria);

                        resultado.Exito = false;
                        resultado.Info.Mensaje = "Ocurrió un error al agregar el Pago. Consulte la bitácora de errores para más detalles.";

                    }
                    else
                    {
                        //Genera la bitácora.
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, $"{nameof(LNPagosTerminalesBancarias)}.{nameof(Agregar)}", $"El usuario :{Token.IdUsuario } agregó el Pago:{Environment.NewLine}{Environment.NewLine}{Newtonsoft.Json.JsonConvert.SerializeObject(Pago)}");

                        //Agrega el grupo de la referencia en Notificaciones.
                        var GrupoSuscriptorNotificacion = new EGrupoSuscriptorNotificacion()
                        {
                            Grupo = Pago.Referencia,
                            IdEmpresa = Pago.IdEmpresa,
                            IdUsuarioAlta = Token.IdUsuario,
                            IdUsuarioSuscrito = Token.IdUsuario,
                            Vigencia = 24
                        };

                        // The group name is the encrypted reference. The outcome of this call does
                        // not change the result already marked as successful.
                        var resAgregarGrupo = LNNotificaciones.Grupos.Agregar(Token, Sesion, GrupoSuscriptorNotificacion);

                    }


                }
                else
                {

                    // A zero or negative id from the insert is reported with the generic message.
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al agregar el Pago. Consulte la bitácora de errores para más detalles.";

                }

            }
            catch (ArgumentNullException ex)
            {

                // Null arguments and invalid operations are returned as their own message without
                // logging. Any other exception is logged and masked by a generic text.
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;

            }
            catch (InvalidOperationException ex)
            {

                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;

            }
            catch (Exception ex)
            {

                // Exito is not set in these handlers, so callers should also check Info.Estado.
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{nameof(LNPagosTerminalesBancarias)}.{nameof(Agregar)}");

                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al agregar el Pago. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }

        /// <summary>
        /// Saves the terminal's response for an existing payment. It needs a positive id, a
        /// non-blank external reference and a non-blank status. ConfirmarRecibido calls it as its
        /// last persistence step.
        /// </summary>
        public static EResultado Actualizar(EToken Token, ESesion Sesion, EPagoTerminalBancaria Pago)
        {
            var resultado = new EResultado();

            try
            {

                if (Token == null || Pago == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Pago == null ? nameof(Pago) : "Sesión");

                #region Validación de datos

                // Rules accumulate rather than stop at the first failure. For example, id 0 with a
                // blank status yields two lines in the message.
                if (Pago.IdPagoTerminalBancaria <= 0)
                    resultado.Info.Mensaje += "El Pago no es válido.\n";

                if (string.IsNullOrWhiteSpace(Pago.ReferenciaExterna))
                    resultado.Info.Mensaje += "La Referencia Externa no es válida.\n";

                if (string.IsNullOrWhiteSpace(Pago.Estatus))
                    resultado.Info.Mensaje += "El Estatus no es válido.\n";

                #endregion

                #region Existe algún error

                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {

                    resultado.Exito = false;

                    return resultado;

                }

                #endregion

                // Only these fields are written. Importe and the company or document fields are
                // not part of this update.
                bool PagoActualizado = TerminalesBancarias.Pagos.Actualizar(Token.IdLicencia, Token.IdUsuario, Pago.IdPagoTerminalBancaria, Pago.ReferenciaExterna, Pago.ReferenciaExterna2, Pago.Estatus, Pago.Tarjeta, Pago.Banco, Pago.PagoAplicado, Pago.Mensaje);

                // A false return from the data layer is reported with the generic update message.
                if (PagoActualizado)
                {

                    resultado.Exito = true;

                    //Genera la bitácora.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, $"{nameof(LNPagosTerminalesBancarias)}.{nameof(Actualizar)}", $"El usuario :{Token.IdUsuario } actualizó el Pago:\n\n{Newtonsoft.Json.JsonConvert.SerializeObject(Pago)}");

                }
                else
                {

                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al actualizar el Pago. Consulte la bitácora de errores para más detalles.";

                }

            }
            catch (ArgumentNullException ex)
            {

                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;

            }
            catch (InvalidOperationException ex)
            {

                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;

            }
            catch (Exception ex)
            {

                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{nameof(LNPagosTerminalesBancarias)}.{nameof(Actualizar)}");

                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al actualizar el Pago. Consulte la bitácora de errores para más detalles.";

            }

            return resultado;

        }

        /// <summary>
        /// Applies a confirmed terminal payment to its order, builds a user-facing message, saves
        /// the payment and notifies. ValidarPagoDuplicado can turn off the duplicate check.
        /// EstatusPagoActualizado is used only in the failure text.
        /// </summary>
        public static EResultado ConfirmarRecibido(EToken Token, ESesion Sesion, EPagoTerminalBancaria Pago, bool ValidarPagoDuplicado = true, string EstatusPagoActualizado = "")
        {

            var resultado = new EResultado();
            // Starts empty. On the normal path it is overwritten with the payment's final message.
            resultado.Info.Mensaje = "";

            try
            {

                if (Token == null || Pago == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Pago == null ? nameof(Pago) : "Sesión");

                // A blank argument falls back to the payment's own status.
                EstatusPagoActualizado = string.IsNullOrWhiteSpace(EstatusPagoActualizado) ? Pago.Estatus : EstatusPagoActualizado;

                //Obtiene el pedido.
                EPedidoAgil Pedido = LNPedido.ObtenerAgil(Token, Sesion, Pago.IdDocumento);

                //Aplica el pago.
                if (!Pago.PagoAplicado)
                {

                    // A zero or negative balance skips application and appends the
                    // no-pending-balance note instead.
                    if (Pedido.Saldo > decimal.Zero)
                    {

                        //Obtiene los pagos del pedido.
                        List<EPago> Pagos = LNPagos.Obtener(Token, Sesion, Pedido.IdPedido);


                        // ConfiguracionAplico is the JSON configuration saved with the payment at
                        // insert time.
                        var Configuracion = Newtonsoft.Json.JsonConvert.DeserializeObject<EConfiguracionTerminal>(Pago.ConfiguracionAplico);
                        // This flag decides two things: whether a commission line is added, and
                        // which amount the duplicate check looks for. For example, with Importe
                        // 100 and ImporteComision 3.50 it searches for an existing payment of
                        // 103.50 with the same payment method and a card reference equal to
                        // Tarjeta.
                        var AgregarProductoComision = Configuracion.AgregarComisionComoProducto && Configuracion.IdProductoComision.HasValue;

                        //Aplica el pago solo si no es un pago duplicado.
                        if (!ValidarPagoDuplicado || !Pagos.Any(P => P.FormaPago.IdFormaPago == Pago.IdFormaPago && P.ReferenciaPago == Pago.Tarjeta && P.Importe == (AgregarProductoComision ? (Pago.Importe + Pago.ImporteComision) : Pago.Importe)))
                        {

                            //Obtiene la caja de venta express.
                            var Caja = LNCaja.ObtenerParaVentaExpress(Token, Sesion, Pago.IdCaja);
                            // Starts as success so that the "commission not added" note below
                            // appears only when adding the detail line really failed.
                            var res = new EResultado() { Exito = true };

                            #region Agrega el producto de la comisión a la venta

                            if (AgregarProductoComision)
                            {

                                // The marker joins the product id, the commission formatted as
                                // currency with the configured decimals (for example "C2" gives
                                // two decimals in the current culture), and the payment id.
                                // Finding it in an existing detail stops the same commission from
                                // being added twice on a repeated confirmation.
                                var ObservacionProductoComision = $"{Configuracion.IdProductoComision}|Comisión de {Pago.ImporteComision.ToString("C" + Configuracion.Tipo.NumeroDecimales)}|{Pago.IdPagoTerminalBancaria}";

                                // When the marker is already present nothing is added and Importe
                                // stays as received.
                                if (!Pedido.Detalle.Any(D => D.Observaciones.Contains(ObservacionProductoComision)))
                                {

                                    //Obtiene el producto de la comisión por su Id.
                                    var Producto = LNProductos.ObtenerProductoAgil(Token, Sesion, Configuracion.IdProductoComision.Value, 1);


                                    //Se obtienen los impuestos para calcular el precio del producto.
                                    var ProductosImpuestos = IxdeRex.ProductosImpuestos.ObtenerProductosImpuestosGeneral(Token.IdLicencia, Token.IdUsuario,
                                                                                                                           Producto.IdProducto, Pedido.RFCCliente);

                                    //CalculaPrecioProducto
                                    decimal PrecioUnitario = LNProductos.CalCularPrecioUnitario(Token, Sesion, Math.Round(Pago.ImporteComision, Pedido.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero),
                                                                                              decimal.Zero, Producto.CantidadFiscal, ProductosImpuestos, 0);

                                    //Prepara el detalle que se agregará al pedido.
                                    var DetallePedido = new EDetallePedidoAgilAgregar()
                                    {
                                        IdPedido = Pedido.IdPedido,
                                        IdAlmacen = Caja.IdAlmacen,
                                        IdProducto = Producto.IdProducto,
                                        Cantidad = decimal.One,
                                        PrecioUnitario = Math.Round(PrecioUnitario, Pedido.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero),
                                        PorcDescuento = decimal.Zero,
                                        Observaciones = ObservacionProductoComision,
                                        IdPaquete = 0,
                                        FactorConversion = decimal.One,
                                        ClaveUnidad = "",
                                        ClaveUnidadBase = "",
                                        CantidadBase = decimal.One,
                                        ValorTipoCambioPrecioProducto = Pago.ValorTipoCambio,
                                        CantidadFiscalProducto = decimal.One,
                                        DesglosarImpuestosCliente = false,
                                        DesglosarImpuestosProducto = false,
                                        IdTipoCategoriaProducto = Producto.Categoria.IdTipoCategoriaProducto,
                                        PromocionesAplicadas = "",
                                    };
                                    // The price is computed from the commission rounded to the
                                    // company's decimals, after taxes for the product and the
                                    // customer's RFC, and is rounded again before the line is
                                    // added.
                                    res = LNDetallePedido.Agregar(Token, Sesion, DetallePedido, Pedido, true);

                                    // The commission is added to the amount only after its product
                                    // line was added, so the applied payment covers that line.
                                    if (res.Exito)
                                        Pago.Importe += Pago.ImporteComision;

                                }

                            }

                            #endregion

                            //Prepara la información del pago.
                            var Pagos_Aplicar = new List<EPagoAgregar>()
                            {
                                new EPagoAgregar()
                                {
                                    // The amount is rounded away from zero to the company's
                                    // decimals. For example, 103.455 with 2 decimals becomes
                                    // 103.46.
                                    ClaveMoneda = Pago.ClaveMoneda,
                                    Importe = Math.Round(Pago.Importe, Pedido.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero),
                                    Cambio = 0, // Aplica el pagó en Caja, por ello el Pago no debe generar cambio
                                    FechaHora = DateTime.Now,
                                    IdCliente = Pedido.IdCliente,
                                    IdFormaPago = Pago.IdFormaPago,
                                    IdPagoMaestro = 0,
                                    IdPedido = Pedido.IdPedido,
                                    ReferenciaPago = Pago.Tarjeta,
                                    TipoCambio = Pago.ValorTipoCambio,
                                    UsaReferencia = true,
                                    Descripcion = "Tarjeta"
                                }
                            };

                            //Aplica el pago.
                            var resPago = LNPedido.PagarVenta(Token, Sesion, Pedido, Caja, Pagos_Aplicar);

                            // The sale's payment outcome sets both the payment's applied flag and
                            // the method's success. On the other branches resultado.Exito is left
                            // at its initial value.
                            Pago.PagoAplicado = resultado.Exito = resPago.Exito;

                            // The failure note includes the trimmed, upper-cased status.
                            if (!Pago.PagoAplicado)
                            {

                                var Nuevo = Environment.NewLine + Environment.NewLine + "Ocurrió un error al aplicar el pago ------ Estatus Pago = " +
                                            EstatusPagoActualizado.ToUpperInvariant().Trim();

                                // Text is appended only if not already present, so repeated
                                // confirmations of the same payment do not stack identical notes.
                                // The same guard is used for every note below.
                                Pago.Mensaje += Pago.Mensaje.Contains(Nuevo) ? "" : Nuevo;

                            }

                            // False only when the commission product line could not be added.
                            if (!res.Exito)
                            {

                                var Nuevo = Environment.NewLine + Environment.NewLine + "No se pudo agregar el producto de la comisión a la venta.";

                                Pago.Mensaje += Pago.Mensaje.Contains(Nuevo) ? "" : Nuevo;

                            }

                        }
                        else
                        {

                            // A suspected duplicate is left unapplied, and the note tells the user
                            // it can be applied by hand.
                            var Nuevo = Environment.NewLine + Environment.NewLine + "El pago se procesó con éxito pero no se aplicó a la venta porque se detectó un posible pago duplicado. Si no es así, puede aplicar el pago manualmente.";

                            Pago.Mensaje += Pago.Mensaje.Contains(Nuevo) ? "" : Nuevo;


                        }

                    }
                    else
                    {

                        // The balance is shown with the company's decimals in the current
                        // culture's currency format.
                        var Nuevo = Environment.NewLine + Environment.NewLine + "El pago se procesó con éxito pero no se aplicó a la venta porque ya no tiene saldo pendiente. Saldo = " + Pedido.Saldo.ToString("C" + Pedido.NumeroDecimalesEmpresa);

                        Pago.Mensaje += Pago.Mensaje.Contains(Nuevo) ? "" : Nuevo;

                    }


                }

                // Replaces every earlier note with the success text, which uses the amount
                // including any added commission and the order's series joined to its folio. It
                // also runs when the payment arrived already applied, so a repeated confirmation
                // rebuilds this text without applying the payment again.
                if (Pago.PagoAplicado)
                    Pago.Mensaje = "El pago se procesó con éxito por " + Pago.Importe.ToString("C" + Pedido.NumeroDecimalesEmpresa) + " en la venta " + Pedido.Serie + Pedido.Folio;

                // A Banco value equal to this marker puts a test banner in front of the message.
                if (Pago.Banco == "#PRUEBA#")
                    Pago.Mensaje = "----- PRUEBA ------" + Environment.NewLine + Environment.NewLine + Pago.Mensaje;

                // The message is copied into the result before Actualizar saves the payment and
                // the notification is sent. Actualizar's own validation and outcome do not change
                // this method's result.
                resultado.Info.Mensaje = Pago.Mensaje;

                //Actualiza los datos del pago.                
                var resActualizar = LNPagosTerminalesBancarias.Actualizar(Token, Sesion, Pago);

                //Envía la notificación de la respuesta del pago.
                LNNotificaciones.NotificarRespuestaPagoCLIP(Token, Sesion, Pago);


            }
            catch (ArgumentNullException ex)
            {

                // Null arguments and invalid operations are returned as their message without
                // logging.
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;

            }
            catch (InvalidOperationException ex)
            {

                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;

            }
            catch (Exception ex)
            {

                // Other exceptions are logged and replaced by a generic text. If the failure
                // happens before the Actualizar call, the payment's new state and message are not
                // saved.
                LNBitacoras.RegistrarError(Token, Sesion, ex, $"{nameof(LNPagosTerminalesBancarias)}.{nameof(Actualizar)}");

                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al actualizar el Pago. Consulte la bitácora de errores para más detalles.";

            }

            return resultado;

        }


        #region ("Referencia")

        /// <summary>
        /// Reads merch_inv_id from the payment detail as a string produced by Cifrar and decodes
        /// it. A null detail gives null.
        /// </summary>
        public static EReferenciaTerminalBancaria DescifrarReferencia(this LogicaNegocios.Terminales.EDetalleInformacionPagoClip DetallePagoClip) 
        {

            EReferenciaTerminalBancaria Referencia = null;

            if(DetallePagoClip != null)
                Referencia = DescifrarReferencia(DetallePagoClip.merch_inv_id);

            return Referencia;

        }
        
        #endregion

        #endregion


        #region ("Métodos privados")

        /// <summary>
        /// Checks every rule and gathers the failure texts instead of stopping at the first one. On
        /// success the result keeps its defaults, and Agregar sets Exito itself after the insert.
        /// </summary>
        internal static EResultado Validar(this EAgregarPagoTerminalBancaria Pago, bool ValidarReferencia = false)
        {

            var resultado = new EResultado();

            try
            {

                #region Validación de datos

                // The null case is caught below, and its message ends up in Info.Mensaje, which
                // the caller's non-blank check treats as a failure.
                if (Pago == null)
                    throw new ArgumentNullException(nameof(Pago));

                if (Pago.IdEmpresa <= 0)
                    resultado.Info.Mensaje += "La Empresa no es válida.\n";

                if (Pago.IdTipoDocumento <= 0)
                    resultado.Info.Mensaje += "El Tipo documento no es válido.\n";

                if (Pago.IdDocumento <= 0)
                    resultado.Info.Mensaje += "El Documento no es válido.\n";

                // Zero is rejected as well as negatives. The exchange rate check below follows the
                // same rule.
                if (Pago.Importe <= decimal.Zero)
                    resultado.Info.Mensaje += "El Importe no es válido.\n";

                if (string.IsNullOrWhiteSpace(Pago.Mensaje))
                    resultado.Info.Mensaje += "El Mensaje no es válido.\n";

                if (string.IsNullOrWhiteSpace(Pago.ClaveMoneda))
                    resultado.Info.Mensaje += "La Moneda no es válida.\n";

                if (Pago.IdFormaPago <= 0)
                    resultado.Info.Mensaje += "La forma de pago no es válida.\n";

                if (Pago.ValorTipoCambio <= decimal.Zero)
                    resultado.Info.Mensaje += "El Tipo de cambio no es válido.\n";

                // The reference is checked only on request, because it does not exist before the
                // insert.
                if (ValidarReferencia && string.IsNullOrWhiteSpace(Pago.Referencia))
                    resultado.Info.Mensaje += "La Referencia no es válida.\n";


                #endregion

                #region Existe algún error

                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {

                    resultado.Exito = false;

                    return resultado;

                }

                #endregion

            }
            catch(ArgumentNullException ex)
            {

                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;

            }
            catch (InvalidOperationException ex)
            {

                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;

            }
            catch
            {
                // Any other exception becomes a generic message with an error state.
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al validar el Pago.";
            }

            return resultado;

        }


        /// <summary>
        /// Decodes the Referencia string carried by an insert request. A null request gives null.
        /// </summary>
        internal static EReferenciaTerminalBancaria DescifrarReferencia(this EAgregarPagoTerminalBancaria Pago)
        {

            EReferenciaTerminalBancaria Referencia = null;

            if (Pago != null)
                Referencia = DescifrarReferencia(Pago.Referencia);

            return Referencia;

        }

        /// <summary>
        /// Returns an empty string for a null reference or a non-positive license or payment id.
        /// Otherwise it encrypts the five ids with the shared key.
        /// </summary>
        internal static string Cifrar(this EReferenciaTerminalBancaria Referencia)
        {

            if (Referencia == null)
                return "";


            if (Referencia.IdLicencia <= 0 || Referencia.IdPagoTerminalBancaria <= 0)
                return "";


            // Each value is followed by a pipe, including the last. For example, license 7,
            // payment 1520, user 3, company 2 and session 99 give "7|1520|3|2|99|".
            var Cadena = Referencia.IdLicencia + "|" +
                            Referencia.IdPagoTerminalBancaria + "|" +
                            Referencia.IdUsuario + "|" +
                            Referencia.IdEmpresa + "|" +
                            Referencia.IdSesion + "|";

            return Seguridad.Cifrar(Cadena, LogicaNegocios.Utilerias.ClaveCifrado);

        }



        /// <summary>
        /// Maps a terminal transaction detail to the additional-info entity. Any missing nested
        /// object gives an empty string, or DateTime.MinValue for the date, instead of null. Null
        /// input returns null.
        /// </summary>
        internal static EInfoAdicionalPagoTerminal ToEInfoAdicionalPagoTerminal(this LogicaNegocios.Terminales.EDetalleTransaccionCLIP DetalleTransaccionCLIP)
        {

            if (DetalleTransaccionCLIP == null)
                return null;

            return new EInfoAdicionalPagoTerminal()
            {
                NoRecibo = DetalleTransaccionCLIP.item?.receipt_no ?? "",
                Banco = DetalleTransaccionCLIP.item?.Tarjeta?.issuer ?? "",
                Bandera = DetalleTransaccionCLIP.item?.Tarjeta?.Bandera ?? "",
                Estatus = DetalleTransaccionCLIP.item?.status ?? "",
                FechaHoraAlta = DetalleTransaccionCLIP.item?.created_at ?? DateTime.MinValue,
                Latitud = DetalleTransaccionCLIP.item?.location?.latitude ?? "",
                Longitud = DetalleTransaccionCLIP.item?.location?.longitude ?? "",
                SubTipoTarjeta = DetalleTransaccionCLIP.item?.sub_type ?? "",
                TerminacionTarjeta = DetalleTransaccionCLIP.item?.Tarjeta?.last4 ?? "",
                Terminos = DetalleTransaccionCLIP.item?.terms ?? "",
                TipoTarjeta = DetalleTransaccionCLIP.item?.payment_method ?? "",
                Usuario = DetalleTransaccionCLIP.item?.user_email ?? ""
            };

        }

        #region ("Referencia")

        /// <summary>
        /// Reverses Cifrar: decrypts with the same key, splits on pipes and parses the ids in the
        /// order written. Null input gives null. A non-numeric part makes Convert.ToInt32 throw,
        /// and nothing here catches it.
        /// </summary>
        static EReferenciaTerminalBancaria DescifrarReferencia(string Cadena)
        {

            if (Cadena == null)
                return null;

            EReferenciaTerminalBancaria Referencia = null;

            Cadena = Seguridad.Descifrar(Cadena, LogicaNegocios.Utilerias.ClaveCifrado);

            var valores = Cadena.Split('|');

            // Because of the trailing pipe, "7|1520|3|2|99|" splits into six parts with an empty
            // last one, so the check allows five or more. Fewer parts give null.
            if (valores.Length >= 5)
            {

                Referencia = new EReferenciaTerminalBancaria();
                Referencia.IdLicencia = Convert.ToInt32(valores[0]);
                Referencia.IdPagoTerminalBancaria = Convert.ToInt32(valores[1]);
                Referencia.IdUsuario = Convert.ToInt32(valores[2]);
                Referencia.IdEmpresa = Convert.ToInt32(valores[3]);
                Referencia.IdSesion = Convert.ToInt32(valores[4]);

            }

            return Referencia;


        }

        #endregion


        #endregion


    }
}

/*
 * Exposes bank-terminal operations as static methods: testing the connection, registering a
 * payment and looking up a receipt's extra details. Each method checks its arguments for null,
 * runs LNConfiguracionTerminales.InicializarTipo on the configuration, builds a
 * ConectorTerminalBancaria from token, session and configuration, and delegates to it.
 * ProbarConexión and RegistrarPago report failures through the Info of an EResultado:
 * null-argument and invalid-operation messages reach the caller unchanged, while other exceptions
 * are written to the error log and replaced by a generic message. ObtenerDetallesPago reports
 * nothing and returns an empty object on failure.
 */
using System;
using System.Threading.Tasks;

using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios.Terminales;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase que gestiona la lógica de datos, operaciones con las Terminales Bancarias.
    /// </summary>
    public static class LNTerminalesBancarias
    {
        public static EResultado ProbarConexión(EToken Token, ESesion Sesion, EConfiguracionTerminal Configuracion)
        {
            var Retorno = new EResultado();
            try
            {
                if (Token == null || Configuracion == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Configuracion == null ? "Configuracion" : "Sesión");

                // The configuration is initialized before it is handed to the connector, which
                // receives this same object.
                LNConfiguracionTerminales.InicializarTipo(Configuracion, Token, Sesion);
                var Conector = new ConectorTerminalBancaria(Token,Sesion, Configuracion);
                // If the connector throws, Retorno is still the fresh EResultado from above, so
                // the catch blocks fill its Info rather than a partial result.
                Retorno = Conector.ProbarConexion();

            }
            catch (ArgumentNullException ex)
            {
                Retorno.Info.Estado = EstadoEntidad.Error;
                Retorno.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Retorno.Info.Estado = EstadoEntidad.Error;
                Retorno.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged with the token and session before the generic
                // message hides their details from the caller.
                LNBitacoras.RegistrarError(Token, Sesion,ex, "LNPagosTerminalesBancarias.Agregar");
                Retorno.Info.Estado = EstadoEntidad.Error;
                Retorno.Info.Mensaje = "Ocurrió un error al realizar la prueba. Consulte la bitácora de errores para más detalles.";
            }
            return Retorno;
        }

        public static EResultado RegistrarPago(EToken Token,ESesion Sesion, EConfiguracionTerminal Configuracion, EAgregarPagoTerminalBancaria Pago)
        {
            var Retorno = new EResultado();
            try
            {

                if (Token == null || Configuracion == null || Sesion == null || Pago == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Configuracion == null ? "Configuracion" : Pago == null ? "Pago" : "Sesión");


                // The payment is stored locally first; the terminal is contacted only when this
                // succeeds, and Pago.IdPagoTerminalBancaria is later used to delete or confirm the
                // stored record.
                Retorno = LNPagosTerminalesBancarias.Agregar(Token,Sesion, Pago);
                if (Retorno.Exito)
                {

                    LNConfiguracionTerminales.InicializarTipo(Configuracion, Token, Sesion);
                    var Conector = new ConectorTerminalBancaria(Token, Sesion, Configuracion);
                    Retorno = Conector.Pago.RegistrarPago(Pago);

                    // Compensating step: when the terminal rejects the payment, the stored record
                    // is deleted so no payment remains without a terminal counterpart. The result
                    // of Eliminar is not checked, and the terminal's own message is replaced by
                    // the generic one.
                    if (!Retorno.Exito)
                    {
                        //Eliminamos el pago
                        var ok = TerminalesBancarias.Pagos.Eliminar(Token.IdLicencia, Token.IdUsuario, Pago.IdPagoTerminalBancaria);

                        Retorno.Exito = false;
                        Retorno.Info.Mensaje = "Ocurrió un error al registrar el Pago. Consulte la bitácora de errores para más detalles.";
                    }
                    else
                    {
                        // For test configurations, a background task plays the terminal's
                        // confirmation: after 5 seconds it reloads the payment, fills a random
                        // reference, test markers, status PAID and a masked card, and calls
                        // ConfirmarRecibido. The method returns without waiting for it, so the
                        // caller's result comes before the confirmation.
                        if (Configuracion.ParaPrueba)
                        {
                            Task.Run(() =>
                            {
                                System.Threading.Thread.Sleep(5000);
                                var Confirmacion = LNPagosTerminalesBancarias.Obtener(Token, Sesion, Pago.IdPagoTerminalBancaria);
                                Confirmacion.ReferenciaExterna = Guid.NewGuid().ToString();
                                Confirmacion.ReferenciaExterna2 = "#PRUEBA#";
                                Confirmacion.Estatus = "PAID";
                                Confirmacion.Tarjeta = "**** **** **** 0000";
                                Confirmacion.Banco = "#PRUEBA#";
                                LNPagosTerminalesBancarias.ConfirmarRecibido(Token, Sesion, Confirmacion, true);

                            });
                        }

                        // The operation log keeps the whole payment serialized to JSON along with
                        // the user id.
                        LNBitacoras.AgregarBitacoraOperacion(
                             Token,
                            Sesion,
                             ETipoBitacoraOperacion.Operación,
                             "LNTerminalesBancarias.RegistrarPago",
                             "El usuario :" + Token.IdUsuario.ToString() + " registró el Pago:\n\n" + JsonConvert.SerializeObject(Pago)
                            );

                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                Retorno.Info.Estado = EstadoEntidad.Error;
                Retorno.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Retorno.Info.Estado = EstadoEntidad.Error;
                Retorno.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagosTerminalesBancarias.Agregar");
                Retorno.Info.Estado = EstadoEntidad.Error;

                Retorno.Info.Mensaje = "Ocurrió un error al registrar el Pago. Consulte la bitácora de errores para más detalles.";
            }

            return Retorno;
        }


        /// <summary>
        /// Returns an empty EInfoAdicionalPagoTerminal on any failure: null arguments are swallowed
        /// silently and other exceptions are only logged, so callers cannot tell an error from a
        /// receipt without details.
        /// </summary>
        public static EInfoAdicionalPagoTerminal ObtenerDetallesPago(EToken Token, ESesion Sesion, EConfiguracionTerminal Configuracion,string NoRecibo)
        {
            var Retorno = new EInfoAdicionalPagoTerminal();
            try

            {
                if (Token == null || Configuracion == null || Sesion == null || null== NoRecibo)
                    throw new ArgumentNullException(Token == null ? "Token" : Configuracion == null ? "Configuracion" : NoRecibo == null ? "Pago" : "Sesión");
                
                LNConfiguracionTerminales.InicializarTipo(Configuracion, Token, Sesion);
                var Conector = new ConectorTerminalBancaria(Token, Sesion, Configuracion);
                Retorno = Conector.Pago.ObtenerDetallesPago(NoRecibo);
                              
                // Logged only after the connector returns; if the lookup throws, no operation
                // entry is written.
                LNBitacoras.AgregarBitacoraOperacion(
                     Token,
                    Sesion,
                     ETipoBitacoraOperacion.Operación,
                     "LNTerminalesBancarias.ObtenerDetallesPago",
                     "El usuario :" + Token.IdUsuario.ToString() + " consultó información adicional del recibo: " + NoRecibo
                    );

            }
            catch (ArgumentNullException ) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagosTerminalesBancarias.ObtenerDetallesPago");
            }

            return Retorno;
        }
    }
}

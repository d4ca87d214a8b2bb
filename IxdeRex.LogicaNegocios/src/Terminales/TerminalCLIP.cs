using IxdeRex.Entidades;
using IxdeRex.Entidades.Interfaces;
using Newtonsoft.Json;


using System;
using System.Text;
namespace IxdeRex.LogicaNegocios.Terminales
{
    /// <summary>
    /// Card-terminal backend for the CLIP service. Built only through ConectorTerminalBancaria, and
    /// it is internal so callers depend on ITerminalBancaria.
    /// </summary>
    internal class TerminalCLIP: ITerminalBancaria
    {
        public EConfiguracionTerminal Configuracion { get; set; }
        /// <summary>
        /// Every read builds a new PagoCLIP from the current Token, Sesion and Configuracion, so
        /// later changes to those properties are picked up and no payment state is shared between
        /// reads.
        /// </summary>
        public IPagosTermial Pago { get { return new PagoCLIP(this.Token, this.Sesion, this.Configuracion); } }
        public EToken Token { get; set; }
        public ESesion Sesion { get; set; }

        public TerminalCLIP(EToken Token, ESesion Sesion, EConfiguracionTerminal ConfiguracionTerminal)
        {
            this.Token = Token;
            this.Sesion = Sesion;
            this.Configuracion = ConfiguracionTerminal;
        }
        /// <summary>
        /// Checks the credentials by creating a 0.10 charge and then cancelling it. Success is
        /// reported only when the cancel returns status CANCELLED. Validation, service and
        /// exception messages all go into Resultado.Info.Mensaje.
        /// </summary>
        public EResultado ProbarConexion()
        {
            EResultado Resultado = new EResultado();
           
            try
            {
                // The first missing dependency wins the exception name: Token, then Configuracion,
                // then Sesión. The ArgumentNullException catch below turns it into an
                // Inconsistente result instead of letting it propagate.
                if(this.Token==null || this.Configuracion == null || this.Sesion==null) 
                    throw new ArgumentNullException( (this.Token==null)? "Token" : 
                                                     (this.Configuracion == null) ? "Configuracion" : "Sesión");
                // The checks run one after another so the user sees every bad field in one pass.
                // The "\n" endings keep the messages on separate lines.
                if (string.IsNullOrEmpty(this.Configuracion.Usuario))
                {
                    Resultado.Info.Mensaje += "El Usuario no es válido.\n";
                }
                else
                {
                    if(!Utilerias.validarEmail(this.Configuracion.Usuario))
                        Resultado.Info.Mensaje += "El Usuario no tiene un formato válido.\n";
                }
                if (string.IsNullOrEmpty(this.Configuracion.ApiKey))
                {
                    Resultado.Info.Mensaje +=   "El Api Key no es válido.\n" ;
                }
                else
                {
                    if (!Utilerias.ValidarGUID(this.Configuracion.ApiKey))
                        Resultado.Info.Mensaje += "El Api Key no tiene formato de GUID.\n";
                }
                if (string.IsNullOrEmpty(this.Configuracion.Secret))
                {
                    Resultado.Info.Mensaje +=  "El Secret  no es válido.\n" ;
                }
                else
                {
                    if (!Utilerias.ValidarGUID(this.Configuracion.Secret))
                        Resultado.Info.Mensaje += "El Secret no tiene formato de GUID.\n";
                }
                // Any collected validation text stops the test before anything is sent to the
                // service, so malformed credentials never create a remote charge.
                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                PagoCLIP pago = null;
                // The Ticks suffix gives each test charge a distinct message. The fixed
                // IdPagoTerminalBancaria 100000000 is used because the charge is not tied to a
                // real local payment. Usuario is trimmed because validation ran on the untrimmed
                // value.
                pago = new PagoCLIP
                {
                    Mensaje = "transacción de prueba # " + DateTime.Now.Ticks.ToString(),
                    Monto = 0.10M,
                    Referencia = new EReferenciaTerminalBancaria
                    {
                        IdLicencia = Token.IdLicencia,
                        IdPagoTerminalBancaria = 100000000,
                        IdEmpresa = this.Sesion.IdEmpresa,
                        IdSesion = this.Sesion.IdSesion,
                        IdUsuario = this.Token.IdUsuario
                    },
                    Usuario = this.Configuracion.Usuario.Trim(),
                };


                // Credentials are encoded as base64 of "ApiKey:Secret" in UTF-8. For example,
                // ApiKey "a" and Secret "b" give "YTpi".
                string Auth = Convert.ToBase64String(new UTF8Encoding().GetBytes(this.Configuracion.ApiKey + ":" + this.Configuracion.Secret));

                // petición 
                string ApiKey = "";
                // Auth is the base64 of at least the ":" separator, so it is never blank here. The
                // value sent is the token after the "Basic " prefix.
                if (!string.IsNullOrWhiteSpace(Auth))
                    ApiKey = "Basic " + Auth;

                WsBase ConexionPost = new WsBase();
               
                // Creation uses the v1 media type with the credentials in an x-api-key header. The
                // cancel below uses v2 with an Authorization header. Each call needs its own
                // header pair.
                ERespuestaRegistrarTransaccionCLIP Respuesta = ConexionPost.Post<ERespuestaRegistrarTransaccionCLIP>(
                                                                "https://api-gw.payclip.com/paymentrequest",
                                                                pago,
                                                                new WsParametro("Accept", "application/vnd.com.payclip.v1+json", EwsTipoParametro.Header),
                                                                new WsParametro("x-api-key", ApiKey, EwsTipoParametro.Header));
                // Only codes 100 and 101 count as a created charge. A null response falls through
                // to the else branch, where the message becomes just " - ".
                if (Respuesta?.Codigo == 100
                    || Respuesta?.Codigo == 101)
                {
                    // Cancels the test charge by its PaymentRequestCode so it does not stay
                    // pending on the account.
                    var Detalle = ConexionPost.DeleteAsync<EInformacionPagoClip>(
                                                                 "https://api-gw.payclip.com/paymentrequest/code/" + Respuesta.PaymentRequestCode,
                                                                 new WsParametro("Accept", "application/vnd.com.payclip.v2+json", EwsTipoParametro.Header),
                                                                 new WsParametro("Authorization", ApiKey, EwsTipoParametro.Header));
                    // The status comparison ignores case. A null response or status becomes "" and
                    // so counts as a failure.
                    if ((Detalle?.Detalles?.status?.ToUpperInvariant() ?? "") == "CANCELLED")
                        Resultado.Exito = true;
                    else
                    {
                        Resultado.Exito = false;
                        Resultado.Info.Mensaje = Detalle?.Detalles?.status + " - " + Detalle?.Detalles?.merch_inv_id;
                    }

                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = Respuesta?.Desripcion + " - " + Respuesta?.Mensaje;
                }
            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException e)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = e.Message;
            }
            catch (Exception ex)
            {
                // Only exceptions that are neither argument nor operation errors are written to
                // the error log. The other two are treated as expected configuration problems.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "TerminalClip.ProbarConexion");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al realizar la prueba. Revise los datos o consulte la bitácora de errores para más detalles. \r\n" + ex.Message;
            }
          
            return Resultado;
        }

    }
    /// <summary>
    /// La información del pago realizado
    /// </summary>
    [Serializable]
    public class EInformacionPagoClip
    {
        [JsonProperty(PropertyName = "context")]
        public EContextoPagoClip Contexto { get; set; }
        [JsonProperty(PropertyName = "payment_request_detail")]
        public EDetalleInformacionPagoClip Detalles { get; set; }
        /// <summary>
        /// A write-only alias. Json.NET can set it because of the attribute even though it is
        /// private, so a "meta" payload lands in Contexto.
        /// </summary>
        [JsonProperty(PropertyName = "meta")]
        private EContextoPagoClip meta { set { this.Contexto = value; } }
        [JsonProperty(PropertyName = "item")]
        private EDetalleInformacionPagoClip item { set { this.Detalles = value; } }
    }
    /// <summary>
    /// La información del pago en CLIP
    /// </summary>
    [Serializable]
    public class EDetalleInformacionPagoClip
    {
         public  decimal amount { get; set; }
        public string currency { get; set; }
        public string issuer { get; set; }
        public string last4 { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string merch_inv_id { get; set; }
        public string merchant_name { get; set; }
        /// <summary>
        /// Los milisegundos desde 1970 
        /// </summary>
        public string payment_date { get; set; }
        /// <summary>
        /// Interprets payment_date as Unix milliseconds. For example, "86400000" becomes 1970-01-02
        /// 00:00 UTC. Note that a missing or non-numeric value gives DateTime.MinValue, never null.
        /// </summary>
        public DateTime? FechaPago => long.TryParse(payment_date, out long milisegundos) ? DateTimeOffset.FromUnixTimeMilliseconds(milisegundos).DateTime : DateTime.MinValue;
        public string receipt_no { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string status { get; set; }
        /// <summary>
        /// If a payload carries both status and status_description, whichever Json.NET reads last
        /// overwrites status.
        /// </summary>
        [JsonProperty(PropertyName = "status_description")]
        private string status_description { set { this.status = value; } }
        public string term { get; set; }
        public decimal tip { get; set; }
        public string transaction_id { get; set; }
        [JsonProperty(PropertyName = "assigned_user")]
        private string assigned_user { set { this.user_id = value; } }
        public string user_id { get; set; }
        public string payment_request_code { get; set; }
        [JsonProperty(PropertyName = "merchant_invoice")]
        private string merchant_invoice { set { this.merch_inv_id = value; } }
        public DateTime? created_at { get; set; }
        public DateTime? cancelled_at { get; set; }
        public DateTime? declined_at { get; set; }

        public string status_code { get; set; }
        public string payment_type { get; set; }
        public string payment_sub_type { get; set; }

    }
    /// <summary>
    /// Datos específicos de la aplicacion en la que se hizo el cobro
    /// </summary>
    [Serializable]
    public class EContextoPagoClip
    {
        public string merchant_name { get; set; }
        public string merchant_id { get; set; }
        public string item_type { get; set; }
    }
    /// <summary>
    /// La respuesta cuando la petición crear pago fue recibida correctamente
    /// </summary>
    class ERespuestaRegistrarTransaccionCLIP
    {
        //El código resuelto para la respuesta del API de CLIP <para>https://developer.clip.mx/reference</para>"/>
        [JsonProperty(PropertyName = "code")]
            public int Codigo { get; set; }
        //Descripcion del resultado de la operación
        [JsonProperty(PropertyName = "description")]
            public string Desripcion { get; set; }
        /// <summary>
        /// El monto en el cuál se presentó la petición del cobro 
        /// </summary>
        [JsonProperty(PropertyName = "amount")]

            public decimal? Monto { get; set; }
        /// <summary>
        /// El mensaje que CLIP envió para indicar la razón por la cual se realizó la operación.
        /// <para>Puede ser un mensaje de error o de éxito con la del cobro que se pudiera mostrar en la aplicación </para>
        /// </summary>
        [JsonProperty(PropertyName = "message")]
            public string Mensaje { get; set; }
        /// <summary>
        /// El folio generado para el cobro
        /// </summary>
        [JsonProperty(PropertyName = "payment_request_code")]
            public string PaymentRequestCode { get; set; }
        /// <summary>
        /// El estado al crearse el cobro <para>Puede ser pendiente, exitoso, fallado </para>
        /// </summary>
        [JsonProperty(PropertyName = "payment_request_status")]
            public string PaymentRequestStatus { get; set; }
    }
    /// <summary>
    /// Los datos del detalle de la transacción
    /// </summary>
    class EDetalleTransaccionCLIP
    {
        public EInformacionDetalleTransaccionCLIP item { get; set; }
        public Query query { get; set; }
        public object[] response_messages { get; set; }
        [JsonProperty(PropertyName = "meta")]
        public EContextoPagoClip Meta { get; set; }
    }
    /// <summary>
    /// La información del pago en clip de una transacción de prueba, para borrarla 
    /// </summary>
    class EInformacionDetalleTransaccionCLIP
    {
        public string receipt_no { get; set; }
        public DateTime created_at { get; set; }
        public Location location { get; set; }
        public string user_email { get; set; }
        public string status { get; set; }
        public string payment_method { get; set; }
        public string sub_type { get; set; }
        [JsonProperty(PropertyName = "card")]
        public ETarjetaCLIP Tarjeta { get; set; }
        public string currency { get; set; }
        public string terms { get; set; }
        public string amount { get; set; }
        public string tip { get; set; }
        public string total { get; set; }
        public string merchant_invoice { get; set; }
    }
    class Location
    {
        public string longitude { get; set; }
        public string latitude { get; set; }
    }
    
    /// <summary>
    /// Los datos de la tarjeta retornar por CLIP al cobrar
    /// </summary>
    class ETarjetaCLIP
    {
        [JsonProperty(PropertyName = "brand")]
        public string Bandera { get; set; }
        public string issuer { get; set; }
        public string last4 { get; set; }
    }
    class Query
    {
        public string receipt_no { get; set; }
    }
    /// <summary>
    /// Los datos del pago realizado o facturado
    /// </summary>
    [Serializable]
    public  class ERespuestaPagoCheckoutCLIP
    {
            public string id { get; set; }
            public string api_version { get; set; }
            // El Identificador del Cobro en CLIP
            public string payment_request_id { get; set; }
            // El Id de la transacción asigando por CLIP
            public string transaction_id { get; set; }
            // El Evento/Recurso que notifica los cambios en el estado del cobro
            public string resource { get; set; }
            // El estatus del Recurso (temporal o definitivo), dependiendo del recurso
            public string resource_status { get; set; }
            // El detalle del tipo de cobro. (Ej. tarjeta de crédito, débito o Clip sin tarjetas)
            public string detail_type { get; set; }
            // El Número de intento para el cobro
            public int attempts { get; set; }
            // La fecha en que se envio la notificacion
            public DateTime? sent_date { get; set; }
            // La fecha en que se creó el cobro
            public DateTime? created_at { get; set; }
            // La fecha en que se realizó el cobro
            public DateTime? completed_at { get; set; }
            // La Fecha en que se vence el cobro
            public DateTime? expires_at { get; set; }
            // La fecha en que se cancelo el cobro
            public DateTime? canceled_at { get; set; }
            //La fecha en que expiro el cobro
            public DateTime? expired_at { get; set; }
            // La fecha en que lo rechazaron
            public DateTime? declined_at { get; set; }

            public DateTime? payment_date { get; set; }
            // La referencia del pago asignada por el sistema
            public string me_reference_id { get; set; }

            public string receipt_no { get; set; }

            public string payment_type { get; set; }

            public string barcode { get; set; }

            public string customer_email { get; set; }
         
        }
}

/*
 * Registers card-terminal payments with a remote payment gateway and looks up a payment's details
 * by receipt number. Token, Sesion and Configuracion must be set, normally through the
 * three-argument constructor, before either call. RegistrarPago copies the payment's message,
 * total, decoded reference and the configured user onto this instance, then posts the instance
 * itself as the JSON body through WsBase. The reference is encrypted only when the body is
 * serialized. Failures come back as an EResultado or a null result, never as thrown exceptions.
 */
using IxdeRex.Entidades;
using IxdeRex.Entidades.Interfaces;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace IxdeRex.LogicaNegocios.Terminales
{
    /// <summary>
    /// Only the members marked JsonProperty end up in the request body: amount, assigned_user,
    /// message and the private reference getter, which Newtonsoft serializes because of its
    /// attribute. The JsonIgnore members stay in memory only.
    /// </summary>
    [Serializable]
    internal class PagoCLIP : IPagosTermial
    {
        [JsonIgnore]
        public EToken Token { get; set; }

        [JsonIgnore]
        public ESesion Sesion { get; set; }

        /// <summary>
        /// Configuración de la terminal
        /// </summary>
        [JsonIgnore]
        public EConfiguracionTerminal Configuracion { get; set; }

        [JsonIgnore]
        public EReferenciaTerminalBancaria Referencia { get; set; }

        #region Encriptación
        [JsonProperty(PropertyName = "amount")]
        public decimal Monto { get; set; }

        [JsonProperty(PropertyName = "assigned_user")]
        public string Usuario { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Mensaje { get; set; }

        [JsonProperty(PropertyName = "reference")]
        private string ReferenciaClip
        {
            get
            {
                // Runs on every read, including during serialization, so Referencia must already
                // hold the decoded reference when Post serializes this object.
                return LNPagosTerminalesBancarias.Cifrar(Referencia);
            }
        }
        #endregion

        public PagoCLIP()
        {
            Usuario = "";
            Mensaje = "";
        }

        /// <summary>
        /// Usuario and Mensaje are not initialised here, but RegistrarPago assigns both before
        /// anything is sent.
        /// </summary>
        public PagoCLIP(EToken Token, ESesion Sesion, EConfiguracionTerminal ConfiguracionTerminal)
        {
            this.Token = Token;
            this.Sesion = Sesion;
            this.Configuracion = ConfiguracionTerminal;
        }

        /// <summary>
        /// Registrar el pago
        /// </summary>
        public EResultado RegistrarPago(EAgregarPagoTerminalBancaria Pago)
        {
            EResultado Resultado = new EResultado();
            try
            {
                // The exception names the first null it finds in the order Token, Configuracion,
                // Pago; otherwise it names Sesión.
                if (Token == null || Configuracion == null || Sesion == null || Pago == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Configuracion == null ? "Configuracion" : Pago == null ? "Pago" : "Sesión");

                Mensaje = Pago.Mensaje;
                // The amount charged includes the commission, for example 100 + 3.50 gives 103.50.
                Monto = Pago.Importe + Pago.ImporteComision;
                Referencia = LNPagosTerminalesBancarias.DescifrarReferencia(Pago);
                Usuario = Configuracion.Usuario.Trim();
                // For example, key "k" and secret "s" encode "k:s" as "azpz", which gives the
                // value "Basic azpz".
                string myEncoded = Convert.ToBase64String(new UTF8Encoding().GetBytes(Configuracion.ApiKey + ":" + Configuracion.Secret));
                string llave = "";
                // The key is sent as "Basic base64(key:secret)".
                if (!string.IsNullOrWhiteSpace(myEncoded)) llave = "Basic " + myEncoded;

                WsBase WSClip = new WsBase();
                // The registration call sends the credential in an x-api-key header, while the
                // details lookup below sends the same value as Authorization.
                var ResultadoClip = WSClip.Post<ERespuestaRegistrarTransaccionCLIP>("https://api-gw.payclip.com/paymentrequest", this,
                        new WsParametro("Accept", "application/vnd.com.payclip.v1+json", EwsTipoParametro.Header),
                        new WsParametro("x-api-key", llave, EwsTipoParametro.Header));

                // Only response codes 100 and 101 count as success. A null response fails, and its
                // message ends up as just " - ".
                if (ResultadoClip?.Codigo == 100 || ResultadoClip?.Codigo == 101)
                {
                    Resultado.Exito = true;
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = $"{ResultadoClip?.Desripcion} - {ResultadoClip?.Mensaje}";
                }
            }
            catch (ArgumentNullException ex)
            {
                // Missing inputs and invalid-operation errors are returned without being logged.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                // Every other failure, including the connection and web-service errors raised by
                // WsBase, is logged before being returned.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "PagoCLIP.RegistrarPago");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al realizar la prueba. Revise los datos o consulte la bitácora de errores para más detalles. \r\n" + ex.Message;
            }
            return Resultado;
        }

        /// <summary>
        /// Obtener los detalles del pago
        /// </summary>
        public EInfoAdicionalPagoTerminal ObtenerDetallesPago(string NoRecibo)
        {
            EInfoAdicionalPagoTerminal Resultado = null;
            try
            {
                // A null input is swallowed by the empty catch below, so the caller gets null
                // without any log entry.
                if (Token == null || Configuracion == null || Sesion == null || NoRecibo == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Configuracion == null ? "Configuracion" : NoRecibo == null ? "NoRecibo" : "Sesión");


                string myEncoded = Convert.ToBase64String(new UTF8Encoding().GetBytes(Configuracion.ApiKey + ":" + Configuracion.Secret));
                string llave = "";
                if (!string.IsNullOrWhiteSpace(myEncoded)) llave = "Basic " + myEncoded;

                WsBase WSClip = new WsBase();
                var ResultadoClip = WSClip.Get<EDetalleTransaccionCLIP>("https://api-gw.payclip.com/payments/receipt-no/" + NoRecibo,
                   new WsParametro("Accept", "application/vnd.com.payclip.v1+json", EwsTipoParametro.Header),
                   new WsParametro("Authorization", llave, EwsTipoParametro.Header));

                // Other failures are logged and also yield null, so a null result does not tell
                // the caller which of these happened.
                Resultado = LNPagosTerminalesBancarias.ToEInfoAdicionalPagoTerminal(ResultadoClip);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "PagoCLIP.ObtenerDetallesTransaccion");
            }
            return Resultado;
        }
    }
}

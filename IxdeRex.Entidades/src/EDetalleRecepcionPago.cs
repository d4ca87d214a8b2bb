using System;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// One document settled by a payment receipt. It holds the prior balance, the amount paid and
    /// the remaining balance, so for one partial payment ImporteSaldoAnterior minus ImportePagado
    /// gives ImporteSaldoInsoluto. For example, 1000 minus 400 leaves 600. This class only stores
    /// the three values and never checks that rule.
    /// </summary>
    [Serializable]
    public class EDetalleRecepcionPago
    {
        /// <summary>
        /// Identificador del detalle recepción de pagos.
        /// </summary>
        public int IdDetalleRecepcionPago { get; set; }

        /// <summary>
        /// Identificador de documento a pagar.
        /// </summary>
        public ERecepcionPago RecepcionPago { get; set; }

        /// <summary>
        /// Identificador del pedido que se va a pagar.
        /// </summary>
        public int IdDocumento { get; set; }

        /// <summary>
        /// Serie del documento.
        /// </summary>
        public string Serie { get; set; }

        /// <summary>
        /// Folio del documento.
        /// </summary>
        public string Folio { get; set; }

        /// <summary>
        /// Clave SAT del tipo de moneda del documento relacionado.
        /// </summary>
        public string ClaveMonedaDR { get; set; }

        /// <summary>
        /// Tipo de cambio del documento, si la moneda es diferente a peso. Si es peso, este dato es 1.
        /// </summary>
        public string ValorTipoCambioDR { get; set; }

        /// <summary>
        /// Método de pago.
        /// </summary>
        public string ClaveMetodoPago { get; set; }

        /// <summary>
        /// Descripción del método de pago.
        /// </summary>
        public string DescripcionMetodoPago { get; set; }

        /// <summary>
        /// Número de parcialidad.
        /// </summary>
        public int NumParcialidad { get; set; }

        /// <summary>
        /// Importe anterior del documento antes del pago.
        /// </summary>
        public decimal ImporteSaldoAnterior { get; set; }

        /// <summary>
        /// Importe del total a pagar por documento y total global.
        /// </summary>
        public decimal ImportePagado { get; set; }

        /// <summary>
        /// Importe insoluto del documento.
        /// </summary>
        public decimal ImporteSaldoInsoluto { get; set; }

        /// <summary>
        /// Usuario que hace alta del registro.
        /// </summary>
        public EUsuario UsuarioAlta { get; set; }

        /// <summary>
        /// Fecha y hora de alta del registro.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }

        /// <summary>
        /// Usuario que hace cambio en el registro.
        /// </summary>
        public EUsuario UsuarioCambio { get; set; }

        /// <summary>
        /// Fecha y hora de cambio en el registro.
        /// </summary>
        public DateTime FechaHoraCambio { get; set; }

        /// <summary>
        /// Especifica si el registro está dado de baja.
        /// </summary>
        public bool Baja { get; set; }

        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        public EDetalleRecepcionPago()
        {
            // Related objects are created so their identifiers can be set directly.
            RecepcionPago = new ERecepcionPago();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            // The exchange rate is kept as text, and like the other strings it starts empty rather
            // than null. The numeric fields start at 0, and NumParcialidad is not set to any
            // particular starting value.
            Serie = "";
            Folio = "";
            ClaveMonedaDR = "";
            ValorTipoCambioDR = "";
            ClaveMetodoPago = "";
            DescripcionMetodoPago = "";
        }
    }
}

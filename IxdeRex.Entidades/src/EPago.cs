/*
 * Represents a recorded payment against a referenced document, with its payment method, user,
 * customer, master payment, payment receipt detail, currency, cash register, seller, company and
 * accounting-export fields. It also exposes the payment through the commercial-document, printable
 * and movement interfaces, mapping those members onto its own fields. Both constructors create
 * every nested object before any value is assigned, so nested properties such as
 * FormaPago.IdFormaPago can be written directly. The DataRow constructor reads each column only
 * when Utilerias.ValidaColumna accepts it, and otherwise keeps a fixed default.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using IxdeRex.Entidades.Interfaces;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPago : IDocumentoComercial,
        IMovimientoDocumentoComercial,
        IPrintableDocumento
    {

        #region Atributos

        #region Públicos

        public int IdPago { get; set; }
        public int IdReferencia { get; set; }

        public EFormaPago FormaPago { get; set; }
        public String ReferenciaPago { get; set; }
        public DateTime FechaHora { get; set; }
        public Decimal Importe { get; set; }

        public EUsuario Usuario { get; set; }
        public Boolean Maestro { get; set; }
        public ECliente Cliente { get; set; }

        public EPagoMaestro PagoMaestro { get; set; }
        public Decimal Cambio { get; set; }

        public EDetalleRecepcionPago DetalleRecepcionPago { get; set; }
        public String SerieDoctoCFDI { get; set; }
        public String FolioDoctoCFDI { get; set; }

        public EMoneda Moneda { get; set; }
        public Decimal TipoCambio { get; set; }

        public int IdDocumentoCONTPAQ { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        public DateTime FechaHoraEnviadoCONTPAQ { get; set; }
        public int IdUsuarioEnviaCONTPAQ { get; set; }
        public Boolean Enviando { get; set; }
        public int NumeroDecimalesEmpresa { get; set; }
        public String Serie { get; set; }
        public int Folio { get; set; }
        public ECaja Caja { get; set; }
        public EVendedor Vendedor { get; set; }
        public EEmpresa Empresa { get; set; }

        #endregion

        #region Implementación IDocumentoComercial
        /// <summary>
        /// The interface id is the payment id, so an EPago with IdPago 87 reports IdDocumento 87.
        /// </summary>
        public int IdDocumento => IdPago;

        /// <summary>
        /// Referencia, Observaciones, ImporteTotal and FechaHoraAlta are read from the payment's
        /// own fields, so reading them gives ReferenciaPago, the payment method text, Importe and
        /// FechaHora.
        /// </summary>
        public string Referencia { get => this.ReferenciaPago; set => value = ReferenciaPago; }
        /// <summary>
        /// Reading this with FormaPago set to null throws NullReferenceException; both constructors
        /// create FormaPago.
        /// </summary>
        public string Observaciones { get => this.FormaPago.FormaPago; set => value = FormaPago.FormaPago; }
        /// <summary>
        /// SubTotal through FechaHoraImpresion are plain storage that neither constructor fills, so
        /// they start at 0, null or DateTime.MinValue.
        /// </summary>
        public decimal SubTotal { get; set; }
        public decimal ImporteTotal { get => this.Importe; set => value = Importe; }
        public decimal ImporteImpuestos { get; set; }
        public decimal ImporteImpuestosRetenidos { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal PorcDescuento { get; set; }
        public string Estatus { get; set; }
        public DateTime FechaHoraAlta { get => this.FechaHora; set => value = this.FechaHora; }
        public DateTime FechaHoraImpresion { get; set; }

        #endregion

        #region Implementacion IPrintableDocumento

        public string ClaveMonedaExtranjera { get; set; }
        public decimal ValorTipoCambio { get; set; }
        #endregion

        #region Implementación IMovimientoDocumentoComercial
        /// <summary>
        /// This is the enum member name, e.g. "Pago", and it is the same for every instance.
        /// </summary>
        public string TipoDocto => ETipoDocumentoPOS.Pago.ToString();

        /// <summary>
        /// IdReferencia rendered as text, e.g. 1520 becomes "1520"; a row without IdReferencia
        /// gives "0".
        /// </summary>
        public string Ventas => IdReferencia.ToString();
        #endregion

        #endregion

        #region Constructores

        /// <summary>
        /// Creates all nested objects and sets the payment's own text fields to empty strings. The
        /// interface-only strings Estatus and ClaveMonedaExtranjera stay null.
        /// </summary>
        public EPago()
        {
            FormaPago = new EFormaPago();
            Usuario = new EUsuario();
            Cliente = new ECliente();
            PagoMaestro = new EPagoMaestro();
            DetalleRecepcionPago = new EDetalleRecepcionPago();
            ReferenciaPago = "";
            SerieDoctoCFDI = "";
            FolioDoctoCFDI = "";
            Serie = "";
            Moneda = new EMoneda();
            Caja = new ECaja();
            Empresa = new EEmpresa();
            Vendedor = new EVendedor();
        }

        public EPago(DataRow dr)
        {
            FormaPago = new EFormaPago();
            Usuario = new EUsuario();
            Cliente = new ECliente();
            PagoMaestro = new EPagoMaestro();
            DetalleRecepcionPago = new EDetalleRecepcionPago();
            Moneda = new EMoneda();
            Caja = new ECaja();
            Empresa = new EEmpresa();
            Vendedor = new EVendedor();

            IdReferencia = !Utilerias.ValidaColumna(dr, "IdReferencia") ? 0 : Convert.ToInt32(dr["IdReferencia"]);
            FormaPago.IdFormaPago = !Utilerias.ValidaColumna(dr, "IdFormaPago") ? 0 : Convert.ToInt32(dr["IdFormaPago"]);
            // A missing date falls back to the fixed 1900 default rather than DateTime.MinValue,
            // so code that checks for an unset date must compare against that value.
            FechaHora = !Utilerias.ValidaColumna(dr, "FechaHora") ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHora"]);
            ReferenciaPago = !Utilerias.ValidaColumna(dr, "ReferenciaPago") ? "" : dr["ReferenciaPago"].ToString();
            Importe = !Utilerias.ValidaColumna(dr, "Importe") ? 0 : Convert.ToDecimal(dr["Importe"]);
            Usuario.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuario") ? 0 : Convert.ToInt32(dr["IdUsuario"]);
            // The payment method's id and text both come from this row; no other member of
            // FormaPago is filled from data.
            FormaPago.FormaPago = !Utilerias.ValidaColumna(dr, "FormaPago") ? "" : dr["FormaPago"].ToString();
            IdPago = !Utilerias.ValidaColumna(dr, "IdPago") ? 0 : Convert.ToInt32(dr["IdPago"]);
            Cliente.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocialCliente") ? "" : dr["RazonSocialCliente"].ToString();
            Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente") ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Maestro = !Utilerias.ValidaColumna(dr, "Maestro") ? false : Convert.ToBoolean(dr["Maestro"]);
            PagoMaestro.IdPagoMaestro = !Utilerias.ValidaColumna(dr, "IdPagoMaestro") ? 0 : Convert.ToInt32(dr["IdPagoMaestro"]);
            Cliente.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente") ? "" : dr["NumeroCliente"].ToString();
            Cambio = !Utilerias.ValidaColumna(dr, "Cambio") ? 0 : Convert.ToDecimal(dr["Cambio"]);
            DetalleRecepcionPago.IdDetalleRecepcionPago = !Utilerias.ValidaColumna(dr, "IdDetalleRecepcionPago") ? 0 : Convert.ToInt32(dr["IdDetalleRecepcionPago"]);
            // Writes two levels down into DetalleRecepcionPago.RecepcionPago and its EstatusPago,
            // so those inner objects must already exist after EDetalleRecepcionPago is
            // constructed, or this line throws NullReferenceException.
            DetalleRecepcionPago.RecepcionPago.Folio = !Utilerias.ValidaColumna(dr, "FolioREP") ? "" : dr["FolioREP"].ToString();
            DetalleRecepcionPago.RecepcionPago.EstatusPago.EstatusPago = !Utilerias.ValidaColumna(dr, "EstatusREP") ? "" : dr["EstatusREP"].ToString();
            SerieDoctoCFDI = !Utilerias.ValidaColumna(dr, "SerieDoctoCFDI") ? "" : dr["SerieDoctoCFDI"].ToString();
            FolioDoctoCFDI = !Utilerias.ValidaColumna(dr, "FolioDoctoCFDI") ? "" : dr["FolioDoctoCFDI"].ToString();
            // A row without TipoCambio gives an exchange rate of 0, not 1.
            TipoCambio = !Utilerias.ValidaColumna(dr, "TipoCambio") ? 0 : Convert.ToDecimal(dr["TipoCambio"]);
            Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa") ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
            // The CONTPAQ fields (document id, sent flag and time, sending user, and Enviando)
            // come from the same row, each defaulting to 0, false or the 1900 date when missing.
            IdDocumentoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"]);
            EnviadoACONTPAQ = !Utilerias.ValidaColumna(dr, "EnviadoACONTPAq") ? false : Convert.ToBoolean(dr["EnviadoACONTPAq"]);
            FechaHoraEnviadoCONTPAQ = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoCONTPAQ") ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"]);
            IdUsuarioEnviaCONTPAQ = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            Enviando = !Utilerias.ValidaColumna(dr, "Enviando") ? false : Convert.ToBoolean(dr["Enviando"]);
            // Only the cash register's id, type and two CONTPAQ concept fields are filled;
            // Vendedor gets just its agent id, and Empresa its id and name.
            Caja.IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja") ? 0 : Convert.ToInt32(dr["IdCaja"]);
            Caja.TipoCaja = !Utilerias.ValidaColumna(dr, "TipoCaja") ? 0 : Convert.ToInt32(dr["TipoCaja"]);
            Caja.IdConceptoDoctoPagoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoPagoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoPagoCONTPAQ"]);
            Caja.CodigoConceptoDoctoPagoCONTPAQ = !Utilerias.ValidaColumna(dr, "CodigoConceptoDoctoPagoCONTPAQ") ? "" : dr["CodigoConceptoDoctoPagoCONTPAQ"].ToString();
            Vendedor.IdAgenteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdAgenteCONTPAQi") ? 0 : Convert.ToInt32(dr["IdAgenteCONTPAQi"]);
            Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
        }

        #endregion
    }
}

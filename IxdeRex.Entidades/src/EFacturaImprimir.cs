/*
 * Holds the data needed to print an invoice and exposes it through IPrintableDocumento. The
 * parameterless constructor builds an empty instance: nested objects are created and text
 * properties set to "". The DataRow constructor fills each property from a column only when
 * Utilerias.ValidaColumna accepts that column name, and otherwise uses a default. For a global
 * invoice it then takes series, folio and date from alternate columns. Interface members that have
 * no matching data return fixed values and ignore anything assigned to them.
 */
using IxdeRex.Entidades.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades {
    /// <summary>
    /// The attribute lets serializers that rely on SerializableAttribute persist the instance,
    /// including its nested ECliente, ETipoDocumento and EUsuario references.
    /// </summary>
    [Serializable]
    public class EFacturaImprimir : IPrintableDocumento {

        /// <summary>
        /// Nested objects are created so callers can set their members right away without null
        /// checks. Text properties start as "" so readers get empty text instead of null. Numbers
        /// keep their default of zero, and FechaHora keeps default(DateTime), unlike the row
        /// constructor, which uses a fixed sentinel date.
        /// </summary>
        public EFacturaImprimir() {
            Cliente = new ECliente();
            TipoDocumento = new ETipoDocumento();
            UsuarioCambio = new EUsuario();
            UsuarioAlta = new EUsuario();
            this.Serie = "";
            this.Folio = "";
            ClaveMetodoPago = "";
            ClaveFormaPago = "";
            ClaveMotivoCancelacion = "";
            ClaveRegimenFiscal = "";
            ClaveUsoCFDI = "";
            DescripcionFormaPago = "";
            Referencia = "";
            Observaciones = "";
            DescripcionMetodoPago = "";
            DescripcionMotivoCancelacion = "";
            DescripcionUsoCFDI = "";
            UUID = "";
            RFC = "";
            RFCFactura = "";
            RazonSocial = "";
            RazonSocialFactura = "";
            CorreoEnvioPDF = "";
            FolioPedido = "";
            SeriePedido = "";
            Url1 = "";
            Url2 = "";
            Referencia = "";
            NombreEmpresa = "";
            Periodicidad = "";
            Anio = "";
            Meses = "";
            UUIDSustitucion = "";
        }

        /// <summary>
        /// The nested objects must exist before the reads below, because several lines write into
        /// their members, for example TipoDocumento.IdTipoDocumento, UsuarioAlta.IdUsuario and
        /// Cliente.NumeroCliente. Each property follows the same pattern: if the column passes
        /// ValidaColumna it is converted, otherwise it gets "", 0, false or the sentinel date.
        /// </summary>
        public EFacturaImprimir(DataRow dr) {
            Cliente = new ECliente();
            TipoDocumento = new ETipoDocumento();
            UsuarioCambio = new EUsuario();
            UsuarioAlta = new EUsuario();
            IdFactura = Utilerias.ValidaColumna(dr, "IdFactura") ? Convert.ToInt32(dr["IdFactura"]) : 0;
            TipoDocumento.IdTipoDocumento = Utilerias.ValidaColumna(dr, "IdTipoDocumento") ? dr["IdTipoDocumento"].ToString() : "";
            Folio = Utilerias.ValidaColumna(dr, "FolioFactura") ? dr["FolioFactura"].ToString() : "";
            // The cell is turned into text and then parsed by Convert.ToDateTime, so parsing
            // follows the current culture's date format.
            FechaHora = Utilerias.ValidaColumna(dr, "FechaHoraFactura") ? Convert.ToDateTime(dr["FechaHoraFactura"].ToString()) : new DateTime(1900, 1, 1);
            UsuarioAlta.IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? Convert.ToInt32(dr["IdUsuarioAlta"]) : 0;
            UsuarioCambio.IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? Convert.ToInt32(dr["IdUsuarioCambio"]) : 0;
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? Convert.ToDateTime(dr["FechaHoraCambio"].ToString()) : new DateTime(1900, 1, 1);
            Observaciones = Utilerias.ValidaColumna(dr, "Observaciones") ? dr["Observaciones"].ToString() : "";
            // The row column is named MetodoPago, but it fills the description property, not
            // ClaveMetodoPago.
            DescripcionMetodoPago = Utilerias.ValidaColumna(dr, "MetodoPago") ? dr["MetodoPago"].ToString() : "";
            ReferenciaPago = Utilerias.ValidaColumna(dr, "ReferenciaPago") ? dr["ReferenciaPago"].ToString() : "";
            RazonSocialFactura = Utilerias.ValidaColumna(dr, "RazonSocialFactura") ? dr["RazonSocialFactura"].ToString() : "";
            ClaveFormaPago = Utilerias.ValidaColumna(dr, "ClaveFormaPago") ? dr["ClaveFormaPago"].ToString() : "";
            DescripcionFormaPago = Utilerias.ValidaColumna(dr, "DescripcionFormaPago") ? dr["DescripcionFormaPago"].ToString() : "";
            ClaveUsoCFDI = Utilerias.ValidaColumna(dr, "ClaveUsoCFDI") ? dr["ClaveUsoCFDI"].ToString() : "";
            DescripcionUsoCFDI = Utilerias.ValidaColumna(dr, "DescripcionUsoCFDI") ? dr["DescripcionUsoCFDI"].ToString() : "";
            // The invoice UUID comes from the UUIDFactura column, while UUIDSustitucion is read
            // separately further down.
            UUID = Utilerias.ValidaColumna(dr, "UUIDFactura") ? dr["UUIDFactura"].ToString() : "";
            RFCFactura = Utilerias.ValidaColumna(dr, "RFCFactura") ? dr["RFCFactura"].ToString() : "";
            Baja = Utilerias.ValidaColumna(dr, "Baja") ? Convert.ToBoolean(dr["Baja"]) : false;
            // The address for sending the PDF is taken from the CorreoContacto column.
            CorreoEnvioPDF = Utilerias.ValidaColumna(dr, "CorreoContacto") ? dr["CorreoContacto"].ToString() : "";
            this.Serie = Utilerias.ValidaColumna(dr, "SerieFactura") ? dr["SerieFactura"].ToString() : "";
            UsuarioAlta.Usuario = Utilerias.ValidaColumna(dr, "UsuarioAlta") ? dr["UsuarioAlta"].ToString() : "";
            UsuarioCambio.Usuario = Utilerias.ValidaColumna(dr, "UsuarioCambio") ? dr["UsuarioCambio"].ToString() : "";
            RazonSocial = Utilerias.ValidaColumna(dr, "RazonSocial") ? dr["RazonSocial"].ToString() : "";
            RFC = Utilerias.ValidaColumna(dr, "RFC") ? dr["RFC"].ToString() : "";
            FolioPedido = Utilerias.ValidaColumna(dr, "FolioPedido") ? dr["FolioPedido"].ToString() : "";
            SeriePedido = Utilerias.ValidaColumna(dr, "SeriePedido") ? dr["SeriePedido"].ToString() : "";
            Url1 = Utilerias.ValidaColumna(dr, "Url1") ? dr["Url1"].ToString() : "";
            Url2 = Utilerias.ValidaColumna(dr, "Url2") ? dr["Url2"].ToString() : "";
            Cliente.NumeroCliente = Utilerias.ValidaColumna(dr, "NumeroCliente") ? dr["NumeroCliente"].ToString() : "";
            IdPedido = Utilerias.ValidaColumna(dr, "IdPedido") ? Convert.ToInt32(dr["IdPedido"]) : 0;
            // The amounts are converted to decimal, so values stored as strings or floating-point
            // numbers are converted exactly as Convert.ToDecimal handles them.
            SubTotal = Utilerias.ValidaColumna(dr, "SubTotal") ? Convert.ToDecimal(dr["SubTotal"]) : 0;
            ImporteTotal = Utilerias.ValidaColumna(dr, "ImporteTotal") ? Convert.ToDecimal(dr["ImporteTotal"]) : 0;
            ImporteImpuestos = Utilerias.ValidaColumna(dr, "ImporteImpuestos") ? Convert.ToDecimal(dr["ImporteImpuestos"]) : 0;
            CantidadProductos = Utilerias.ValidaColumna(dr, "CantidadProductos") ? Convert.ToDecimal(dr["CantidadProductos"]) : 0;
            Referencia = Utilerias.ValidaColumna(dr, "Referencia") ? dr["Referencia"].ToString() : "";
            NombreEmpresa = Utilerias.ValidaColumna(dr, "NombreEmpresa") ? dr["NombreEmpresa"].ToString() : "";
            IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa") ? Convert.ToInt32(dr["IdEmpresa"]) : 0;
            IdEstatusPedido = Utilerias.ValidaColumna(dr, "IdEstatusPedido") ? Convert.ToInt32(dr["IdEstatusPedido"]) : 0;
            Cliente.IdCliente = Utilerias.ValidaColumna(dr, "IdCliente") ? Convert.ToInt32(dr["IdCliente"]) : 0;
            Periodicidad = Utilerias.ValidaColumna(dr, "Periodicidad") ? dr["Periodicidad"].ToString() : "";
            Anio = Utilerias.ValidaColumna(dr, "Anio") ? dr["Anio"].ToString() : "";
            Meses = Utilerias.ValidaColumna(dr, "Meses") ? dr["Meses"].ToString() : "";
            ClaveRegimenFiscal = Utilerias.ValidaColumna(dr, "ClaveRegimenFiscal") ? dr["ClaveRegimenFiscal"].ToString() : "";
            ClaveMotivoCancelacion = Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion") ? dr["ClaveMotivoCancelacion"].ToString() : "";
            DescripcionMotivoCancelacion = Utilerias.ValidaColumna(dr, "DescripcionMotivoCancelacion") ? dr["DescripcionMotivoCancelacion"].ToString() : "";
            UUIDSustitucion = Utilerias.ValidaColumna(dr, "UUIDSustitucion") ? dr["UUIDSustitucion"].ToString() : "";
            Cliente.IdCliente = Utilerias.ValidaColumna(dr, "IdCliente") ? Convert.ToInt32(dr["IdCliente"]) : 0;

            // The check compares the document type text with the enum's integer value written as
            // text, so only an exact match counts. A value with leading zeros or spaces would not
            // match. When it matches, Folio, FechaHora and Serie are overwritten from the Folio,
            // FechaHora and Serie columns. If those columns are not accepted, the properties
            // become "" or the sentinel date, even if the FolioFactura, FechaHoraFactura and
            // SerieFactura columns were filled earlier.
            if (TipoDocumento?.IdTipoDocumento?.ToString() == ((int)ETipoDocumentoPOS.FacturaGlobal).ToString()) {
                Folio = Utilerias.ValidaColumna(dr, "Folio") ? dr["Folio"].ToString() : "";
                FechaHora = Utilerias.ValidaColumna(dr, "FechaHora") ? Convert.ToDateTime(dr["FechaHora"].ToString()) : new DateTime(1900, 1, 1);
                this.Serie = Utilerias.ValidaColumna(dr, "Serie") ? dr["Serie"].ToString() : "";
            }
        }

        public int IdFactura { get; set; }
        /// <summary>
        /// The row constructor fills only IdTipoDocumento in this object, and the global-invoice
        /// branch depends on that value.
        /// </summary>
        public ETipoDocumento TipoDocumento { get; set; }
        public int IdDocumento { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        /// <summary>
        /// Normally filled from FechaHoraFactura, or from FechaHora for a global invoice. The
        /// interface property FechaHoraAlta also returns this value.
        /// </summary>
        public DateTime FechaHora { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string ClaveFormaPago { get; set; }
        public string DescripcionFormaPago { get; set; }
        public string ClaveMetodoPago { get; set; }
        public string DescripcionMetodoPago { get; set; }
        public string ReferenciaPago { get; set; }
        public string Observaciones { get; set; }
        public string ClaveUsoCFDI { get; set; }
        public string DescripcionUsoCFDI { get; set; }
        public string UUID { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }
        public bool Baja { get; set; }
        public string ClaveMotivoCancelacion { get; set; }
        public string CorreoEnvioPDF { get; set; }
        /// <summary>
        /// The row constructor fills only NumeroCliente and IdCliente in this object. Its other
        /// members keep whatever ECliente's constructor gives them.
        /// </summary>
        public ECliente Cliente { get; set; }
        public string RazonSocialFactura { get; set; }
        public string RFCFactura { get; set; }
        public string FolioPedido { get; set; }
        public string SeriePedido { get; set; }
        public string Url1 { get; set; }
        public string Url2 { get; set; }
        public int IdPedido { get; set; }
        public decimal SubTotal { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal ImporteImpuestos { get; set; }
        public decimal CantidadProductos { get; set; }
        public string Referencia { get; set; }
        public string NombreEmpresa { get; set; }
        public int IdEmpresa { get; set; }
        public int IdEstatusPedido { get; set; }
        public string Periodicidad { get; set; }
        public string Anio { get; set; }
        public string Meses { get; set; }
        public string ClaveRegimenFiscal { get; set; }
        public string DescripcionMotivoCancelacion { get; set; }
        public string UUIDSustitucion { get; set; }

        #region IPrintableDocumento

        /// <summary>
        /// The interface declares Folio as int, so this explicit implementation parses the string
        /// Folio. int.TryParse leaves 0 when parsing fails: "00457" gives 457, while "A123" or ""
        /// gives 0. The setter throws away the value, so assigning through the interface leaves the
        /// string Folio unchanged.
        /// </summary>
        int IPrintableDocumento.Folio { get { int s = 0; int.TryParse(this.Folio, out s); return s; } set { } }
        /// <summary>
        /// The following members meet the interface with constant values, and their setters do
        /// nothing. Reading them always returns the same constant, whatever was assigned before.
        /// </summary>
        public decimal ImporteImpuestosRetenidos { get => decimal.Zero; set { } }
        public decimal ImporteDescuento { get => decimal.Zero; set { } }
        public decimal PorcDescuento { get => decimal.Zero; set { } }
        public decimal Cambio { get => decimal.Zero; set { } }
        public string Estatus { get => ""; set { } }
        /// <summary>
        /// This mirrors FechaHora, so a global invoice reports the date from the FechaHora column
        /// here.
        /// </summary>
        public DateTime FechaHoraAlta { get => this.FechaHora; set { } }
        /// <summary>
        /// This is calculated on every read from the local clock, so two reads during one print can
        /// give different times.
        /// </summary>
        public DateTime FechaHoraImpresion { get => System.DateTime.Now; set { } }
        /// <summary>
        /// Reporting zero decimals may affect how a consumer rounds or formats amounts, while
        /// SubTotal and ImporteTotal keep their full decimal precision.
        /// </summary>
        public int NumeroDecimalesEmpresa { get => 0; set { } }
        public string ClaveMonedaExtranjera { get => ""; set { } }
        /// <summary>
        /// An exchange rate of one, together with an empty foreign currency code, presents the
        /// document as having no currency conversion.
        /// </summary>
        public decimal ValorTipoCambio { get => decimal.One; set { } }
        /// <summary>
        /// This returns the enum member's name as text whatever TipoDocumento was loaded from the
        /// row, so it differs from the numeric-text comparison used in the constructor.
        /// </summary>
        public string TipoDocto { get => ETipoDocumentoPOS.FacturaGlobal.ToString(); set { } }
        public string Ventas { get => ""; set { } }

        #endregion IPrintableDocumento
    }
}

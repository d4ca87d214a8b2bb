/*
 * Holds two serializable shapes of the same payment receipt: ERecepcionPago, which implements
 * ICFDI, and ERecepcionPagoImprimir, which implements IPrintableDocumento. Both carry the same
 * data members and fill them the same way, either blank from the parameterless constructor or from
 * a query row. In the row constructors, each column that Utilerias.ValidaColumna rejects yields 0,
 * decimal zero, an empty string or 1 January 1900. The printable class adds interface members that
 * are computed from its own data or fixed, and whose setters discard the assigned value. A change
 * to the row mapping has to be made in both row constructors to keep the two classes in step.
 */
using System;
using IxdeRex.Entidades.Interfaces;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ERecepcionPago : ICFDI
    {
        public int IdRecepcionPago { get; set; }

        public DateTime FechaHora { get; set; }

        public string ClaveFormaPago { get; set; }

        public string DescripcionFormaPago { get; set; }

        public string ClaveMoneda { get; set; }

        /// <summary>
        /// The row constructor maps a rejected ValorTipoCambio or MontoPago column to decimal.Zero.
        /// </summary>
        public decimal ValorTipoCambio { get; set; }

        public decimal MontoPago { get; set; }

        public string NumeroOperacion { get; set; }

        /// <summary>
        /// IdReferenciaEmisorPago is an int while TipoReferenciaEmisorPago is free text; both are
        /// copied from the row separately with no check between them.
        /// </summary>
        public int IdReferenciaEmisorPago { get; set; }

        public string TipoReferenciaEmisorPago { get; set; }

        public string RFCEmisorCtaOrd { get; set; }

        public string NombreBancoOrdExt { get; set; }

        public string CuentaOrd { get; set; }

        public string RFCEmisorCtaBen { get; set; }

        public string CuentaBen { get; set; }

        public string TipoCadenaPago { get; set; }

        public string CertificadoPago { get; set; }

        /// <summary>
        /// CadenaOriginalPago is the only string the parameterless constructor leaves out, so it
        /// stays null there. The row constructor gives it an empty string when its column is
        /// rejected.
        /// </summary>
        public string CadenaOriginalPago { get; set; }

        public string SelloPago { get; set; }

        /// <summary>
        /// Folio is kept as text; the printable class turns it into an int only inside its
        /// IPrintableDocumento.Folio member.
        /// </summary>
        public string Folio { get; set; }

        public string Observaciones { get; set; }

        public EEstatusPago EstatusPago { get; set; }

        public EUsuario UsuarioAlta { get; set; }

        public DateTime FechaHoraAlta { get; set; }

        public EUsuario UsuarioCambio { get; set; }

        public DateTime FechaHoraCambio { get; set; }

        public EEmpresa Empresa { get; set; }

        public ECliente Cliente { get; set; }

        public string CorreoEnvioPDF { get; set; }

        public string ClaveMotivoCancelacion { get; set; }

        public string UUIDSustitucion { get; set; }

        /// <summary>
        /// Blank receipt: the nested objects are created and the listed strings start empty.
        /// Numbers stay 0 and dates stay DateTime.MinValue.
        /// </summary>
        public ERecepcionPago()
        {
            EstatusPago = new EEstatusPago();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Empresa = new EEmpresa();
            Cliente = new ECliente();

            ClaveFormaPago = String.Empty;
            ClaveMoneda = String.Empty;
            ClaveMotivoCancelacion = String.Empty;
            DescripcionFormaPago = String.Empty;
            NumeroOperacion = String.Empty;
            TipoCadenaPago = String.Empty;
            TipoReferenciaEmisorPago = String.Empty;
            RFCEmisorCtaBen = String.Empty;
            RFCEmisorCtaOrd = String.Empty;
            NombreBancoOrdExt = String.Empty;
            CuentaBen = String.Empty;
            CuentaOrd = String.Empty;
            CertificadoPago = String.Empty;
            SelloPago = String.Empty;
            Observaciones = String.Empty;
            Folio = String.Empty;
            CorreoEnvioPDF = String.Empty;
            UUIDSustitucion = String.Empty;
        }

        /// <summary>
        /// Maps a query row. The ValidaColumna test runs before each read, so a rejected column
        /// yields a default instead of being read. Each assignment stands alone, so their order
        /// does not matter beyond the nested objects being created first.
        /// </summary>
        public ERecepcionPago(System.Data.DataRow dr)
        {
            // These are created first because the lines after the flat members write into Empresa,
            // Cliente, EstatusPago and both user objects.
            EstatusPago = new EEstatusPago();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Empresa = new EEmpresa();
            Cliente = new ECliente();

            IdRecepcionPago = (!Utilerias.ValidaColumna(dr, "IdRecepcionPago"))
                ? 0 : Convert.ToInt32(dr["IdRecepcionPago"]);
            // 1 January 1900 marks a missing date in all three DateTime columns: FechaHora,
            // FechaHoraAlta and FechaHoraCambio.
            FechaHora = (!Utilerias.ValidaColumna(dr, "FechaHora"))
                ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHora"]);
            ClaveFormaPago = (!Utilerias.ValidaColumna(dr, "ClaveFormaPago"))
                ? String.Empty : dr["ClaveFormaPago"].ToString();
            DescripcionFormaPago = (!Utilerias.ValidaColumna(dr, "DescripcionFormaPago"))
                ? String.Empty : dr["DescripcionFormaPago"].ToString();
            ClaveMoneda = (!Utilerias.ValidaColumna(dr, "ClaveMoneda"))
                ? String.Empty : dr["ClaveMoneda"].ToString();
            ValorTipoCambio = (!Utilerias.ValidaColumna(dr, "ValorTipoCambio"))
                ? decimal.Zero : Convert.ToDecimal(dr["ValorTipoCambio"]);
            MontoPago = (!Utilerias.ValidaColumna(dr, "MontoPago"))
                ? decimal.Zero : Convert.ToDecimal(dr["MontoPago"]);
            NumeroOperacion = (!Utilerias.ValidaColumna(dr, "NumeroOperacion"))
                ? String.Empty : dr["NumeroOperacion"].ToString();
            IdReferenciaEmisorPago = (!Utilerias.ValidaColumna(dr, "IdReferenciaEmisorPago"))
                ? 0 : Convert.ToInt32(dr["IdReferenciaEmisorPago"]);
            TipoReferenciaEmisorPago = (!Utilerias.ValidaColumna(dr, "TipoReferenciaEmisorPago"))
                ? String.Empty : dr["TipoReferenciaEmisorPago"].ToString();
            RFCEmisorCtaOrd = (!Utilerias.ValidaColumna(dr, "RFCEmisorCtaOrd"))
                ? String.Empty : dr["RFCEmisorCtaOrd"].ToString();
            NombreBancoOrdExt = (!Utilerias.ValidaColumna(dr, "NombreBancoOrdExt"))
                ? String.Empty : dr["NombreBancoOrdExt"].ToString();
            CuentaOrd = (!Utilerias.ValidaColumna(dr, "CuentaOrd"))
                ? String.Empty : dr["CuentaOrd"].ToString();
            RFCEmisorCtaBen = (!Utilerias.ValidaColumna(dr, "RFCEmisorCtaBen"))
                ? String.Empty : dr["RFCEmisorCtaBen"].ToString();
            CuentaBen = (!Utilerias.ValidaColumna(dr, "CuentaBen"))
                ? String.Empty : dr["CuentaBen"].ToString();
            TipoCadenaPago = (!Utilerias.ValidaColumna(dr, "TipoCadenaPago"))
                ? String.Empty : dr["TipoCadenaPago"].ToString();
            CertificadoPago = (!Utilerias.ValidaColumna(dr, "CertificadoPago"))
                ? String.Empty : dr["CertificadoPago"].ToString();
            CadenaOriginalPago = (!Utilerias.ValidaColumna(dr, "CadenaOriginalPago"))
                ? String.Empty : dr["CadenaOriginalPago"].ToString();
            SelloPago = (!Utilerias.ValidaColumna(dr, "SelloPago"))
                ? String.Empty : dr["SelloPago"].ToString();
            Folio = (!Utilerias.ValidaColumna(dr, "Folio"))
                ? String.Empty : dr["Folio"].ToString();
            Observaciones = (!Utilerias.ValidaColumna(dr, "Observaciones"))
                ? String.Empty : dr["Observaciones"].ToString();
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta"))
                ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio"))
                ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            CorreoEnvioPDF = (!Utilerias.ValidaColumna(dr, "CorreoEnvioPDF"))
                ? String.Empty : dr["CorreoEnvioPDF"].ToString();

            // Nested members use their own column names. The company name comes from the plain
            // Nombre column, while client columns carry a Cliente suffix, such as
            // RazonSocialCliente and CorreoContactoCliente.
            Empresa.IdEmpresa = (!Utilerias.ValidaColumna(dr, "IdEmpresa"))
                ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Empresa.Nombre = (!Utilerias.ValidaColumna(dr, "Nombre"))
                ? String.Empty : dr["Nombre"].ToString();
            Cliente.IdCliente = (!Utilerias.ValidaColumna(dr, "IdCliente"))
                ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Cliente.RazonSocial = (!Utilerias.ValidaColumna(dr, "RazonSocialCliente"))
                ? String.Empty : dr["RazonSocialCliente"].ToString();
            Cliente.AliasCliente = (!Utilerias.ValidaColumna(dr, "AliasCliente"))
                ? String.Empty : dr["AliasCliente"].ToString();
            Cliente.CorreoContacto = (!Utilerias.ValidaColumna(dr, "CorreoContactoCliente"))
                ? String.Empty : dr["CorreoContactoCliente"].ToString();
            EstatusPago.IdEstatusPago = (!Utilerias.ValidaColumna(dr, "IdEstatusPago"))
                ? 0 : Convert.ToInt32(dr["IdEstatusPago"]);
            EstatusPago.EstatusPago = (!Utilerias.ValidaColumna(dr, "EstatusPago"))
                ? String.Empty : dr["EstatusPago"].ToString();
            // Each audit user gets both its id and its user name, from IdUsuarioAlta/UsuarioAlta
            // and IdUsuarioCambio/UsuarioCambio.
            UsuarioAlta.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta"))
                ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioAlta"))
                ? String.Empty : dr["UsuarioAlta"].ToString();
            UsuarioCambio.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio"))
                ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioCambio"))
                ? String.Empty : dr["UsuarioCambio"].ToString();

            ClaveMotivoCancelacion = (!Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion"))
                ? String.Empty : dr["ClaveMotivoCancelacion"].ToString();

            UUIDSustitucion = (!Utilerias.ValidaColumna(dr, "UUIDSustitucion"))
                ? String.Empty : dr["UUIDSustitucion"].ToString();
        }
    }

    /// <summary>
    /// Print-ready copy of the receipt: the same data members and row mapping as ERecepcionPago,
    /// plus the IPrintableDocumento members in the region below.
    /// </summary>
    [Serializable]
    public class ERecepcionPagoImprimir : IPrintableDocumento
    {
        public int IdRecepcionPago { get; set; }

        public DateTime FechaHora { get; set; }

        public string ClaveFormaPago { get; set; }

        public string DescripcionFormaPago { get; set; }

        public string ClaveMoneda { get; set; }

        public decimal ValorTipoCambio { get; set; }

        public decimal MontoPago { get; set; }

        public string NumeroOperacion { get; set; }

        public int IdReferenciaEmisorPago { get; set; }

        public string TipoReferenciaEmisorPago { get; set; }

        public string RFCEmisorCtaOrd { get; set; }

        public string NombreBancoOrdExt { get; set; }

        public string CuentaOrd { get; set; }

        public string RFCEmisorCtaBen { get; set; }

        public string CuentaBen { get; set; }

        public string TipoCadenaPago { get; set; }

        public string CertificadoPago { get; set; }

        public string CadenaOriginalPago { get; set; }

        public string SelloPago { get; set; }

        public string Folio { get; set; }

        public string Observaciones { get; set; }

        public EEstatusPago EstatusPago { get; set; }

        public EUsuario UsuarioAlta { get; set; }

        public DateTime FechaHoraAlta { get; set; }

        public EUsuario UsuarioCambio { get; set; }

        public DateTime FechaHoraCambio { get; set; }

        public EEmpresa Empresa { get; set; }

        public ECliente Cliente { get; set; }

        public string CorreoEnvioPDF { get; set; }

        public string ClaveMotivoCancelacion { get; set; }

        public string UUIDSustitucion { get; set; }

        #region IPrintDocumento
        /// <summary>
        /// The interface members in this region read from the receipt's own data or return fixed
        /// values. Every setter has an empty body, so assigning through the interface changes
        /// nothing. IdDocumento returns the receipt id.
        /// </summary>
        public int IdDocumento { get => IdRecepcionPago; set { ; } }
        /// <summary>
        /// A receipt carries no series, so Serie is always an empty string.
        /// </summary>
        public string Serie { get { return ""; } set { ; } }
        /// <summary>
        /// This is an explicit implementation because the class already has a string Folio, so it
        /// is reached only through an IPrintableDocumento reference. int.TryParse gives the number
        /// or 0: a Folio of "125" yields 125, while "" or "A-7" yields 0.
        /// </summary>
        int IPrintableDocumento.Folio
        {
            get { int s = 0; int.TryParse(this.Folio, out s); return s; }
            set { ; }
        }
        /// <summary>
        /// The operation number serves as the document reference.
        /// </summary>
        public string Referencia { get => this.NumeroOperacion; set { ; } }
        /// <summary>
        /// SubTotal and ImporteTotal both return MontoPago, so a 1500.00 payment prints 1500.00 for
        /// each, with the tax and discount members below at zero.
        /// </summary>
        public decimal SubTotal { get => this.MontoPago; set { ; } }

        public decimal ImporteTotal { get => this.MontoPago; set { ; } }
        /// <summary>
        /// Taxes, retentions, discount, discount percentage and change are fixed at zero. Estatus
        /// returns an empty string rather than the EstatusPago text.
        /// </summary>
        public decimal ImporteImpuestos { get => decimal.Zero; set { ; } }
        public decimal ImporteImpuestosRetenidos { get => decimal.Zero; set { ; } }
        public decimal ImporteDescuento { get => decimal.Zero; set { ; } }
        public decimal PorcDescuento { get => decimal.Zero; set { ; } }
        public decimal Cambio { get => decimal.Zero; set { ; } }
        public string Estatus { get => ""; set { ; } }
        /// <summary>
        /// The current time is taken on each read, so two reads during one print can differ.
        /// </summary>
        public DateTime FechaHoraImpresion { get => DateTime.Now; set { ; } }
        /// <summary>
        /// Always reports zero decimals, without looking at Empresa.
        /// </summary>
        public int NumeroDecimalesEmpresa { get => 0; set { ; } }
        /// <summary>
        /// Returns ClaveMoneda unchanged.
        /// </summary>
        public string ClaveMonedaExtranjera { get => this.ClaveMoneda; set { ; } }
        /// <summary>
        /// The document type is the name of ETipoDocumentoPOS.REP as given by the enum's ToString.
        /// </summary>
        public string TipoDocto { get => ETipoDocumentoPOS.REP.ToString(); set { ; } }

        /// <summary>
        /// No related sales text for a receipt; always empty.
        /// </summary>
        public string Ventas { get => ""; set { ; } }
        #endregion

        /// <summary>
        /// The same blank setup as ERecepcionPago's parameterless constructor, with
        /// CadenaOriginalPago likewise left null.
        /// </summary>
        public ERecepcionPagoImprimir()
        {
            EstatusPago = new EEstatusPago();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Empresa = new EEmpresa();
            Cliente = new ECliente();

            ClaveFormaPago = String.Empty;
            ClaveMoneda = String.Empty;
            ClaveMotivoCancelacion = String.Empty;
            DescripcionFormaPago = String.Empty;
            NumeroOperacion = String.Empty;
            TipoCadenaPago = String.Empty;
            TipoReferenciaEmisorPago = String.Empty;
            RFCEmisorCtaBen = String.Empty;
            RFCEmisorCtaOrd = String.Empty;
            NombreBancoOrdExt = String.Empty;
            CuentaBen = String.Empty;
            CuentaOrd = String.Empty;
            CertificadoPago = String.Empty;
            SelloPago = String.Empty;
            Observaciones = String.Empty;
            Folio = String.Empty;
            CorreoEnvioPDF = String.Empty;
            UUIDSustitucion = String.Empty;
        }

        /// <summary>
        /// The same column-to-member mapping as ERecepcionPago's row constructor, with the same
        /// defaults for rejected columns. The two have to change together when columns change.
        /// </summary>
        public ERecepcionPagoImprimir(System.Data.DataRow dr)
        {
            EstatusPago = new EEstatusPago();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Empresa = new EEmpresa();
            Cliente = new ECliente();

            IdRecepcionPago = (!Utilerias.ValidaColumna(dr, "IdRecepcionPago"))
                ? 0 : Convert.ToInt32(dr["IdRecepcionPago"]);
            FechaHora = (!Utilerias.ValidaColumna(dr, "FechaHora"))
                ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHora"]);
            ClaveFormaPago = (!Utilerias.ValidaColumna(dr, "ClaveFormaPago"))
                ? String.Empty : dr["ClaveFormaPago"].ToString();
            DescripcionFormaPago = (!Utilerias.ValidaColumna(dr, "DescripcionFormaPago"))
                ? String.Empty : dr["DescripcionFormaPago"].ToString();
            ClaveMoneda = (!Utilerias.ValidaColumna(dr, "ClaveMoneda"))
                ? String.Empty : dr["ClaveMoneda"].ToString();
            ValorTipoCambio = (!Utilerias.ValidaColumna(dr, "ValorTipoCambio"))
                ? decimal.Zero : Convert.ToDecimal(dr["ValorTipoCambio"]);
            MontoPago = (!Utilerias.ValidaColumna(dr, "MontoPago"))
                ? decimal.Zero : Convert.ToDecimal(dr["MontoPago"]);
            NumeroOperacion = (!Utilerias.ValidaColumna(dr, "NumeroOperacion"))
                ? String.Empty : dr["NumeroOperacion"].ToString();
            IdReferenciaEmisorPago = (!Utilerias.ValidaColumna(dr, "IdReferenciaEmisorPago"))
                ? 0 : Convert.ToInt32(dr["IdReferenciaEmisorPago"]);
            TipoReferenciaEmisorPago = (!Utilerias.ValidaColumna(dr, "TipoReferenciaEmisorPago"))
                ? String.Empty : dr["TipoReferenciaEmisorPago"].ToString();
            RFCEmisorCtaOrd = (!Utilerias.ValidaColumna(dr, "RFCEmisorCtaOrd"))
                ? String.Empty : dr["RFCEmisorCtaOrd"].ToString();
            NombreBancoOrdExt = (!Utilerias.ValidaColumna(dr, "NombreBancoOrdExt"))
                ? String.Empty : dr["NombreBancoOrdExt"].ToString();
            CuentaOrd = (!Utilerias.ValidaColumna(dr, "CuentaOrd"))
                ? String.Empty : dr["CuentaOrd"].ToString();
            RFCEmisorCtaBen = (!Utilerias.ValidaColumna(dr, "RFCEmisorCtaBen"))
                ? String.Empty : dr["RFCEmisorCtaBen"].ToString();
            CuentaBen = (!Utilerias.ValidaColumna(dr, "CuentaBen"))
                ? String.Empty : dr["CuentaBen"].ToString();
            TipoCadenaPago = (!Utilerias.ValidaColumna(dr, "TipoCadenaPago"))
                ? String.Empty : dr["TipoCadenaPago"].ToString();
            CertificadoPago = (!Utilerias.ValidaColumna(dr, "CertificadoPago"))
                ? String.Empty : dr["CertificadoPago"].ToString();
            CadenaOriginalPago = (!Utilerias.ValidaColumna(dr, "CadenaOriginalPago"))
                ? String.Empty : dr["CadenaOriginalPago"].ToString();
            SelloPago = (!Utilerias.ValidaColumna(dr, "SelloPago"))
                ? String.Empty : dr["SelloPago"].ToString();
            Folio = (!Utilerias.ValidaColumna(dr, "Folio"))
                ? String.Empty : dr["Folio"].ToString();
            Observaciones = (!Utilerias.ValidaColumna(dr, "Observaciones"))
                ? String.Empty : dr["Observaciones"].ToString();
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta"))
                ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio"))
                ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            CorreoEnvioPDF = (!Utilerias.ValidaColumna(dr, "CorreoEnvioPDF"))
                ? String.Empty : dr["CorreoEnvioPDF"].ToString();

            // As in ERecepcionPago, Empresa.Nombre comes from the plain Nombre column and the
            // client columns use the Cliente suffix.
            Empresa.IdEmpresa = (!Utilerias.ValidaColumna(dr, "IdEmpresa"))
                ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Empresa.Nombre = (!Utilerias.ValidaColumna(dr, "Nombre"))
                ? String.Empty : dr["Nombre"].ToString();
            Cliente.IdCliente = (!Utilerias.ValidaColumna(dr, "IdCliente"))
                ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Cliente.RazonSocial = (!Utilerias.ValidaColumna(dr, "RazonSocialCliente"))
                ? String.Empty : dr["RazonSocialCliente"].ToString();
            Cliente.AliasCliente = (!Utilerias.ValidaColumna(dr, "AliasCliente"))
                ? String.Empty : dr["AliasCliente"].ToString();
            Cliente.CorreoContacto = (!Utilerias.ValidaColumna(dr, "CorreoContactoCliente"))
                ? String.Empty : dr["CorreoContactoCliente"].ToString();
            EstatusPago.IdEstatusPago = (!Utilerias.ValidaColumna(dr, "IdEstatusPago"))
                ? 0 : Convert.ToInt32(dr["IdEstatusPago"]);
            EstatusPago.EstatusPago = (!Utilerias.ValidaColumna(dr, "EstatusPago"))
                ? String.Empty : dr["EstatusPago"].ToString();
            UsuarioAlta.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta"))
                ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioAlta"))
                ? String.Empty : dr["UsuarioAlta"].ToString();
            UsuarioCambio.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio"))
                ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioCambio"))
                ? String.Empty : dr["UsuarioCambio"].ToString();

            ClaveMotivoCancelacion = (!Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion"))
                ? String.Empty : dr["ClaveMotivoCancelacion"].ToString();

            UUIDSustitucion = (!Utilerias.ValidaColumna(dr, "UUIDSustitucion"))
                ? String.Empty : dr["UUIDSustitucion"].ToString();
        }
    }
}

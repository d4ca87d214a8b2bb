/*
 * Represents a sales quotation that can also act as an order, and builds it from a database
 * DataRow. It has a parameterless constructor that leaves every nested object created and every
 * text field empty. Its DataRow constructor reads each column only when Utilerias.ValidaColumna
 * accepts it and otherwise falls back to 0, false, an empty string or 1 January 1900. The class
 * exposes itself through the ICFDI, IDocumentoComercial and IPrintableDocumento interfaces. For
 * those, a few read-only properties map the quotation onto generic document fields: its id, its
 * status text and a fixed document type name.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Fields for totals, discounts, taxes, currency, PDF delivery and the link to a CONTPAQ
    /// document, plus nested store, client, seller, status and user objects.
    /// </summary>
    [Serializable()]
    public class ECotizacion : ICFDI, IDocumentoComercial, Interfaces.IPrintableDocumento
    {
        #region Miembros heredados

        public int IdCotizacion { get; set; }
        public EAlmacen Almacen { get; set; }
        public ECliente Cliente { get; set; }
        public EVendedor Vendedor { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public EEstatusCotizacion EstatusCotizacion { get; set; }
        public decimal SubTotal { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal ImporteImpuestos { get; set; }
        public decimal ImporteImpuestoEspeciales { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal CantidadProductos { get; set; }
        public EUsuario UsuarioCambio { get; set; }

        public string Referencia { get; set; }
        public bool Pagado { get; set; }
        public ModalidadPago ModalidadPago { get; set; }
        public decimal PorcDescuentoCliente { get; set; }
        public bool EnUso { get; set; }
        public EUsuario UsuarioEnUso { get; set; }
        /// <summary>
        /// IdDocumentoCONTPAQ, EnviadoACONTPAQ, FechaHoraEnviadoCONTPAQ and UsuarioEnviaCONTPAQ
        /// together record whether and when the quotation was sent to CONTPAQ and by whom.
        /// </summary>
        public int IdDocumentoCONTPAQ { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal IEPS { get; set; }
        public DateTime FechaHoraEnviadoCONTPAQ { get; set; }
        public EUsuario UsuarioEnviaCONTPAQ { get; set; }
        public string Observaciones { get; set; }
        public string ClaveMonedaExtranjera { get; set; }
        public decimal ValorTipoCambio { get; set; }
        public string Serie { get; set; }
        public int Folio { get; set; }

        /// <summary>
        /// IdPedido links a quotation to an order; EsPedido and the Pedido fields further down
        /// describe that order.
        /// </summary>
        public int IdPedido { get; set; }
        public bool TienePDF { get; set; }
        public bool PDF { get; set; }
        public string RazonSocialPDF { get; set; }
        public string RFC_PDF { get; set; }
        public string CorreoEnvioPDF { get; set; }
        public bool EsPedido { get; set; }
        public bool Enviando { get; set; }
        public string ClaveMotivoCancelacion { get; set; }
        public string UUIDSustitucion { get; set; }
        public EMoneda Moneda { get; set; }
        /// <summary>
        /// Read from the row but not used anywhere in this class; callers can use it when rounding
        /// amounts.
        /// </summary>
        public int NumeroDecimalesEmpresa { get; set; }

        #endregion

        #region Miembros de la interfaz

        /// <summary>
        /// The generic document id required by the interfaces is the quotation id, so the two can
        /// never differ.
        /// </summary>
        public int IdDocumento { get { return this.IdCotizacion; } }

        public decimal ImporteImpuestosRetenidos { get; set; }

        public decimal Cambio { get; set; }

        /// <summary>
        /// Gives the status text, or null only when EstatusCotizacion itself has been set to null;
        /// both constructors create it, so it is normally an empty string or the loaded text.
        /// </summary>
        public string Estatus
        {
            get { return (EstatusCotizacion == null ? null : EstatusCotizacion.EstatusCotizacion); }
        }

        /// <summary>
        /// Not filled by either constructor; FechaHoraImpresion and Cambio keep their defaults
        /// until a caller sets them.
        /// </summary>
        public DateTime FechaHoraImpresion { get; set; }

        #endregion

        /// <summary>
        /// Ventas is kept as a single string read straight from the row, not as a list.
        /// </summary>
        public string Ventas { get; set; }
        public int FolioPedido { get; set; }
        public string SeriePedido { get; set; }
        public string ModalidadPedido { get; set; }

        /// <summary>
        /// Always the name of the Cotizacion member of ETipoDocumentoPOS, whatever the object's
        /// data.
        /// </summary>
        public string TipoDocto
        {
            get { return ETipoDocumentoPOS.Cotizacion.ToString(); }
        }
        /// <summary>
        /// Nullable so that "no register" is told apart from register id 0; see the DataRow
        /// constructor for how it is read.
        /// </summary>
        public int? IdCaja { get; set; }

        /// <summary>
        /// Creates every nested object and sets the string fields to "" so that callers and
        /// printing code can use them without null checks; numbers, flags and dates keep their type
        /// defaults.
        /// </summary>
        public ECotizacion()
        {
            this.Almacen = new EAlmacen();
            this.Cliente = new ECliente();
            this.Vendedor = new EVendedor();
            this.EstatusCotizacion = new EEstatusCotizacion();
            this.UsuarioCambio = new EUsuario();
            this.UsuarioEnUso = new EUsuario();
            this.UsuarioEnviaCONTPAQ = new EUsuario();
            this.Moneda = new EMoneda();

            this.Referencia = "";
            this.Observaciones = "";
            this.ClaveMonedaExtranjera = "";
            this.Serie = "";
            this.RazonSocialPDF = "";
            this.RFC_PDF = "";
            this.CorreoEnvioPDF = "";
            this.ClaveMotivoCancelacion = "";
            this.UUIDSustitucion = "";
        }
        /// <summary>
        /// Loads a quotation from one result row; the nested objects are created first because the
        /// assignments below write into them. A missing column leaves the fallback value instead of
        /// throwing.
        /// </summary>
        public ECotizacion(DataRow dr)
        {
            this.Almacen = new EAlmacen();
            this.Cliente = new ECliente();
            this.Vendedor = new EVendedor();
            this.EstatusCotizacion = new EEstatusCotizacion();
            this.UsuarioCambio = new EUsuario();
            this.UsuarioEnUso = new EUsuario();
            this.UsuarioEnviaCONTPAQ = new EUsuario();
            this.Moneda = new EMoneda();

            this.IdCotizacion = !Utilerias.ValidaColumna(dr, "IdCotizacion") ? 0 : Convert.ToInt32(dr["IdCotizacion"]);
            // Unlike the cut classes, dates here go through Convert.ToDateTime(object), so a
            // DateTime value in the row is used directly without a text round trip.
            this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            // Read from the FechaHoraCambio column, so it holds the last-change time of the row.
            this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            this.SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal") ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            this.ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal") ? 0 : Convert.ToDecimal(dr["ImporteTotal"]);
            this.ImporteImpuestos = !Utilerias.ValidaColumna(dr, "ImporteImpuestos") ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]);
            this.ImporteImpuestoEspeciales = !Utilerias.ValidaColumna(dr, "ImporteImpuestoEspeciales") ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"]);
            this.ImporteImpuestosRetenidos = !Utilerias.ValidaColumna(dr, "ImporteImpuestosRetenidos") ? 0 : Convert.ToDecimal(dr["ImporteImpuestosRetenidos"]);
            this.ImporteDescuento = !Utilerias.ValidaColumna(dr, "ImporteDescuento") ? 0 : Convert.ToDecimal(dr["ImporteDescuento"]);
            this.CantidadProductos = !Utilerias.ValidaColumna(dr, "CantidadProductos") ? 0 : Convert.ToDecimal(dr["CantidadProductos"]);
            this.Referencia = !Utilerias.ValidaColumna(dr, "Referencia") ? "" : dr["Referencia"].ToString();
            // Convert.ToBoolean accepts a bool, a number (non-zero is true) or the text
            // True/False; any other text throws.
            this.Pagado = !Utilerias.ValidaColumna(dr, "Pagado") ? false : Convert.ToBoolean(dr["Pagado"]);
            // The row holds text, and the comparison is exact and case-sensitive: "CREDITO" gives
            // 1, any other text, even "credito", gives 2, and a missing column gives 0; the number
            // is then cast to ModalidadPago.
            this.ModalidadPago = (ModalidadPago)(!Utilerias.ValidaColumna(dr, "ModalidadPago") ? 0 : (dr["ModalidadPago"].ToString() == "CREDITO" ? 1 : 2));
            this.PorcDescuentoCliente = !Utilerias.ValidaColumna(dr, "PorcDescuentoCliente") ? 0 : Convert.ToDecimal(dr["PorcDescuentoCliente"]);
            this.EnUso = !Utilerias.ValidaColumna(dr, "EnUso") ? false : Convert.ToBoolean(dr["EnUso"]);
            this.IdDocumentoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"]);
            this.EnviadoACONTPAQ = !Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ") ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
            this.PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento") ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            this.IEPS = !Utilerias.ValidaColumna(dr, "IEPS") ? 0 : Convert.ToDecimal(dr["IEPS"]);
            this.FechaHoraEnviadoCONTPAQ = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoCONTPAQ") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"]);
            this.Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
            this.ClaveMonedaExtranjera = !Utilerias.ValidaColumna(dr, "ClaveMonedaExtranjera") ? "" : dr["ClaveMonedaExtranjera"].ToString();
            this.ValorTipoCambio = !Utilerias.ValidaColumna(dr, "ValorTipoCambio") ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"]);
            this.Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            this.Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            this.IdPedido = !Utilerias.ValidaColumna(dr, "IdPedido") ? 0 : Convert.ToInt32(dr["IdPedido"]);
            this.TienePDF = !Utilerias.ValidaColumna(dr, "TienePDF") ? false : Convert.ToBoolean(dr["TienePDF"]);
            this.PDF = !Utilerias.ValidaColumna(dr, "PDF") ? false : Convert.ToBoolean(dr["PDF"]);
            this.RazonSocialPDF = !Utilerias.ValidaColumna(dr, "RazonSocialPDF") ? "" : dr["RazonSocialPDF"].ToString();
            this.RFC_PDF = !Utilerias.ValidaColumna(dr, "RFC_PDF") ? "" : dr["RFC_PDF"].ToString();
            this.CorreoEnvioPDF = !Utilerias.ValidaColumna(dr, "CorreoEnvioPDF") ? "" : dr["CorreoEnvioPDF"].ToString();
            this.EsPedido = !Utilerias.ValidaColumna(dr, "EsPedido") ? false : Convert.ToBoolean(dr["EsPedido"]);
            this.Enviando = !Utilerias.ValidaColumna(dr, "Enviando") ? false : Convert.ToBoolean(dr["Enviando"]);
            this.Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            this.Almacen.IdAlmacenAdminPAQ = !Utilerias.ValidaColumna(dr, "IdAlmacenAdminPAQ") ? 0 : Convert.ToInt32(dr["IdAlmacenAdminPAQ"]);
            this.Almacen.PorcentajeImpuestos = !Utilerias.ValidaColumna(dr, "PorcentajeImpuestos") ? 0 : Convert.ToDecimal(dr["PorcentajeImpuestos"]);
            this.Almacen.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            // This and the Cliente.Ciudad, Cliente.Ciudad.Estado and Vendedor.Usuario writes below
            // go through nested objects, so they depend on the EAlmacen, ECliente and EVendedor
            // constructors creating those members.
            this.Almacen.Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);

            this.Almacen.Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
            this.Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente") ? 0 : Convert.ToInt32(dr["IdCliente"]);
            this.Cliente.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente") ? "" : dr["NumeroCliente"].ToString();
            // Several columns carry a suffix that the property lacks: RazonSocialCliente feeds
            // Cliente.RazonSocial, RFCCliente feeds Cliente.RFC and CorreoContactoCliente feeds
            // Cliente.CorreoContacto.
            this.Cliente.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocialCliente") ? "" : dr["RazonSocialCliente"].ToString();
            this.Cliente.RFC = !Utilerias.ValidaColumna(dr, "RFCCliente") ? "" : dr["RFCCliente"].ToString();
            this.Cliente.AliasCliente = !Utilerias.ValidaColumna(dr, "AliasCliente") ? "" : dr["AliasCliente"].ToString();
            this.Cliente.IdClienteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdClienteCONTPAQi") ? 0 : Convert.ToInt32(dr["IdClienteCONTPAQi"]);
            this.Cliente.CorreoContacto = !Utilerias.ValidaColumna(dr, "CorreoContactoCliente") ? "" : dr["CorreoContactoCliente"].ToString();
            this.Cliente.Ciudad.IdCiudad = !Utilerias.ValidaColumna(dr, "IdCiudad") ? 0 : Convert.ToInt32(dr["IdCiudad"]);
            this.Cliente.Ciudad.Nombre = !Utilerias.ValidaColumna(dr, "CiudadCliente") ? "" : dr["CiudadCliente"].ToString();
            this.Cliente.Ciudad.Estado.Nombre = !Utilerias.ValidaColumna(dr, "EstadoCliente") ? "" : dr["EstadoCliente"].ToString();
            this.Vendedor.IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            // The seller's name comes from the UsuarioVendedor column and is stored as the nested
            // user's Nombre.
            this.Vendedor.Usuario.Nombre = !Utilerias.ValidaColumna(dr, "UsuarioVendedor") ? "" : dr["UsuarioVendedor"].ToString();
            this.Vendedor.IdAgenteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdAgenteCONTPAQi") ? 0 : Convert.ToInt32(dr["IdAgenteCONTPAQi"]);
            this.EstatusCotizacion.IdEstatusCotizacion = !Utilerias.ValidaColumna(dr, "IdEstatusCotizacion") ? 0 : Convert.ToInt32(dr["IdEstatusCotizacion"]);
            this.EstatusCotizacion.EstatusCotizacion = !Utilerias.ValidaColumna(dr, "EstatusCotizacion") ? "" : dr["EstatusCotizacion"].ToString();
            this.Moneda.IdMoneda = !Utilerias.ValidaColumna(dr, "IdMoneda") ? 0 : Convert.ToInt32(dr["IdMoneda"]);
            this.Moneda.IdMonedaCONTPAQi = !Utilerias.ValidaColumna(dr, "IdMonedaCONTPAQi") ? 0 : Convert.ToInt32(dr["IdMonedaCONTPAQi"]);
            // For the change, in-use and send-to-CONTPAQ users only the id is loaded; their names
            // stay unset.
            this.UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            this.UsuarioEnUso.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnUso") ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"]);
            this.UsuarioEnviaCONTPAQ.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            this.ClaveMotivoCancelacion = !Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion") ? "" : dr["ClaveMotivoCancelacion"].ToString();
            this.UUIDSustitucion = !Utilerias.ValidaColumna(dr, "UUIDSustitucion") ? "" : dr["UUIDSustitucion"].ToString();

            this.NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa") ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);

            // Order details joined to the quotation; each falls back to "" or 0 when the row lacks
            // the column.
            this.Ventas = !Utilerias.ValidaColumna(dr, "Ventas") ? "" : dr["Ventas"].ToString();
            this.FolioPedido = !Utilerias.ValidaColumna(dr, "FolioPedido") ? 0 : Convert.ToInt32(dr["FolioPedido"]);
            this.SeriePedido = !Utilerias.ValidaColumna(dr, "SeriePedido") ? "" : dr["SeriePedido"].ToString();
            this.ModalidadPedido = !Utilerias.ValidaColumna(dr, "ModalidadPedido") ? "" : dr["ModalidadPedido"].ToString();
            // Uses the as operator, not Convert: a boxed int is kept, while DBNull or a value
            // stored as another numeric type such as long gives null, and so does a missing
            // column.
            this.IdCaja = Utilerias.ValidaColumna(dr, "IdCaja") ? dr["IdCaja"] as int? : null;
        }
    }
}

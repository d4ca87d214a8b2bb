/*
 * Lets a whole sale or order header be printed as a single detail line through
 * IPrintableDetalleDocumento. The DataRow constructor fills the header and its nested client,
 * seller, status, invoice, warehouse, credit note, till and currency objects. Each column is
 * guarded with Utilerias.ValidaColumna, and a rejected column falls back to 0, "", false or a
 * fixed date. The interface members after the constructors compute their values from those header
 * properties: quantity is fixed at 1, and the amount and every unit-price member report
 * ImporteTotal, so one header prints as one line priced at its total. Their setters discard the
 * value, so the line changes only through the header properties.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Interfaces;
namespace IxdeRex.Entidades
{
    /// <summary>
    /// Entidad para guardar los detalles de los pedidos en la impresión de las venats de mostrador.
    /// </summary>
    public class EDetalleFacturaGlobalImprimir: IPrintableDetalleDocumento
    {
        /// <summary>
        /// Read-only mirror of IdPedido; setting IdPedido is the only way to change it.
        /// </summary>
        public int IdDocumento { get { return IdPedido; } }    
        public int IdPedido { get; set; }
        public ECliente Cliente { get; set; }
        public EVendedor Vendedor { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public DateTime FechaHoraImpresion { get; set; }
        /// <summary>
        /// Reads the name held by the nested status object; the null-conditional returns null
        /// instead of throwing if EstatusPedido has been set to null.
        /// </summary>
        public string Estatus { get { return EstatusPedido?.EstatusPedido; } }
        public EEstatusPedido EstatusPedido { get; set; }
        public Decimal SubTotal { get; set; }
        public Decimal ImporteTotal { get; set; }
        public Decimal ImporteImpuestos { get; set; }
        public Decimal ImporteImpuestosRetenidos { get; set; }
        public Decimal ImporteImpuestoEspeciales { get; set; }
        public Decimal CantidadProductos { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public String Referencia { get; set; }
        public Boolean Pagado { get; set; }
        public ModalidadPago ModalidadPago { get; set; }
        public Decimal PorcDescuentoCliente { get; set; }
        public Decimal PorcDescuento { get; set; }
        public EFactura Factura { get; set; }
        public EAlmacen Almacen { get; set; }
        public ENotaCredito NotaCredito { get; set; }
        public Decimal IEPS { get; set; }
        public String Observaciones { get; set; }
        public String ClaveMonedaExtranjera { get; set; }
        public Decimal ValorTipoCambio { get; set; }
        public String Serie { get; set; }
        public Int32 Folio { get; set; }
        public String SerieFactura { get; set; }
        public Int32 FolioFactura { get; set; }
        public ECaja Caja { get; set; }
        public Boolean CorteCaja { get; set; }
        public Boolean EsPedido { get; set; }
        public String ClaveMonedaBase { get; set; }
        public Boolean EnviadoACONTPAQ { get; set; }
        public Boolean EnviadoPedidoACONTPAQ { get; set; }
        public Boolean Enviando { get; set; }
        public Decimal ImporteDescuento { get; set; }
        public EMoneda Moneda { get; set; }
        public String CorreoEnvioPDF { get; set; }
        public string ClaveMotivoCancelacion { get; set; }
        public String UUIDSustitucion { get; set; }
        public Int32 IdDocumentoCONTPAQ { get; set; }
        public Int32 NumeroDecimalesEmpresa { get; set; }
        public Decimal Cambio { get; set; }
        public string SeriePedido { get; set; }
        public int FolioPedido { get; set; }
        public int IdDocumentoPedidoCONTPAQ { get; set; }
        public int IdPedidoOrigen { get; set; }
        /// <summary>
        /// Holds the Ventas column text as it comes from the row; nothing in this class parses or
        /// splits it.
        /// </summary>
        public string Ventas { get; set; }

        /// <summary>
        /// Creates every nested object so callers can assign their members directly, and sets the
        /// text fields to "". Numeric fields stay 0 and all dates stay DateTime.MinValue, unlike
        /// the 1900 defaults the row constructor uses.
        /// </summary>
        public EDetalleFacturaGlobalImprimir()
        {
            Cliente = new ECliente();
            Vendedor = new EVendedor();
            EstatusPedido = new EEstatusPedido();
            UsuarioCambio = new EUsuario();
            Factura = new EFactura();
            NotaCredito = new ENotaCredito();
            Almacen = new EAlmacen();
            Caja = new ECaja();
            Moneda = new EMoneda();
            this.Referencia = "";
            this.Observaciones = "";
            this.ClaveMonedaBase = "";
            this.ClaveMonedaExtranjera = "";
            this.ClaveMotivoCancelacion = "";
            this.CorreoEnvioPDF = "";
            this.UUIDSustitucion = "";
        }

        /// <summary>
        /// Builds the header from a query row. Each assignment calls Utilerias.ValidaColumna(dr,
        /// name, false) and converts the cell only when that returns true, so a row may carry any
        /// subset of these columns. The nested objects must be created first because later lines
        /// write straight into their members.
        /// </summary>
        public EDetalleFacturaGlobalImprimir(DataRow dr)
        {
            Cliente = new ECliente();
            Vendedor = new EVendedor();
            EstatusPedido = new EEstatusPedido();
            UsuarioCambio = new EUsuario();
            Factura = new EFactura();
            NotaCredito = new ENotaCredito();
            Almacen = new EAlmacen();
            Caja = new ECaja();
            Moneda = new EMoneda();
            IdPedido = !Utilerias.ValidaColumna(dr, "IdPedido", false) ? 0 : Convert.ToInt32(dr["IdPedido"]);
            // A missing FechaHoraAlta becomes 1 January 1900. The cell is converted through its
            // string form, so parsing follows the current culture's date format.
            FechaHoraAlta =  !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            // Unlike the other dates, FechaHoraImpresion converts the cell value directly and
            // defaults to DateTime.MinValue rather than 1900. Code testing for "never printed"
            // must compare against MinValue.
            FechaHoraImpresion = !Utilerias.ValidaColumna(dr, "FechaHoraImpresion", false) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraImpresion"]);
            SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal", false) ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal", false) ? 0 : Convert.ToDecimal(dr["ImporteTotal"]);
            ImporteImpuestos = !Utilerias.ValidaColumna(dr, "ImporteImpuestos", false) ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]);
            ImporteImpuestosRetenidos = !Utilerias.ValidaColumna(dr, "ImporteImpuestosRetenidos", false) ? 0 : Convert.ToDecimal(dr["ImporteImpuestosRetenidos"]);
            ImporteImpuestoEspeciales = !Utilerias.ValidaColumna(dr, "ImporteImpuestoEspeciales", false) ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"]);
            CantidadProductos = !Utilerias.ValidaColumna(dr, "CantidadProductos", false) ? 0 : Convert.ToDecimal(dr["CantidadProductos"]);
            Referencia = !Utilerias.ValidaColumna(dr, "Referencia", false) ? "" : dr["Referencia"].ToString();
            // The short-circuit && skips Convert.ToBoolean when the column is rejected, giving
            // false; the other flags below follow the same pattern.
            Pagado = Utilerias.ValidaColumna(dr, "Pagado", false) && Convert.ToBoolean(dr["Pagado"]);
            PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento", false) ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            PorcDescuentoCliente = !Utilerias.ValidaColumna(dr, "PorcDescuentoCliente", false) ? 0 : Convert.ToDecimal(dr["PorcDescuentoCliente"]);
            IEPS = !Utilerias.ValidaColumna(dr, "IEPS", false) ? 0 : Convert.ToDecimal(dr["IEPS"]);
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();
            ClaveMonedaExtranjera = !Utilerias.ValidaColumna(dr, "ClaveMonedaExtranjera", false) ? "" : dr["ClaveMonedaExtranjera"].ToString();
            ValorTipoCambio = !Utilerias.ValidaColumna(dr, "ValorTipoCambio", false) ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"]);
            Serie = !Utilerias.ValidaColumna(dr, "Serie", false) ? "" : dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio", false) ? 0 : Convert.ToInt32(dr["Folio"]);
            // Tries SerieFactura first and uses SerieFacturaGlobal only when that column is
            // rejected, else "". For example, a row with only SerieFacturaGlobal = "G" yields "G"
            // here, while Factura.Serie further down stays "".
            SerieFactura = !Utilerias.ValidaColumna(dr, "SerieFactura", false) ? (!Utilerias.ValidaColumna(dr, "SerieFacturaGlobal", false) ? "" : dr["SerieFacturaGlobal"].ToString()) : dr["SerieFactura"].ToString();
            // Same fallback chain as the series, but converted with Convert.ToInt32, so a missing
            // pair gives 0 and a non-numeric cell throws.
            FolioFactura = !Utilerias.ValidaColumna(dr, "FolioFactura", false) ? (!Utilerias.ValidaColumna(dr, "FolioFacturaGlobal", false) ? 0 : Convert.ToInt32(dr["FolioFacturaGlobal"])) : Convert.ToInt32(dr["FolioFactura"]);
            SeriePedido = !Utilerias.ValidaColumna(dr, "SeriePedido", false) ? "" : dr["SeriePedido"].ToString();
            FolioPedido = !Utilerias.ValidaColumna(dr, "FolioPedido", false) ? 0 : Convert.ToInt32(dr["FolioPedido"]);
            EsPedido = Utilerias.ValidaColumna(dr, "EsPedido", false) && Convert.ToBoolean(dr["EsPedido"]);
            ClaveMonedaBase = !Utilerias.ValidaColumna(dr, "ClaveMonedaBase", false) ? "" : dr["ClaveMonedaBase"].ToString();
            // A missing column gives NINGUNO. Only the exact text "CREDITO" maps to CREDITO; any
            // other value, including "" or lowercase "credito", maps to CONTADO, because the
            // comparison is case-sensitive.
            ModalidadPago = !Utilerias.ValidaColumna(dr, "ModalidadPago", false) ? ModalidadPago.NINGUNO : (dr["ModalidadPago"].ToString() == "CREDITO" ? ModalidadPago.CREDITO : ModalidadPago.CONTADO);
            EnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ", false) && Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
            EnviadoPedidoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoPedidoACONTPAQ", false) && Convert.ToBoolean(dr["EnviadoPedidoACONTPAQ"]);
            Enviando = Utilerias.ValidaColumna(dr, "Enviando", false) && Convert.ToBoolean(dr["Enviando"]);
            ImporteDescuento = !Utilerias.ValidaColumna(dr, "ImporteDescuento", false) ? 0 : Convert.ToDecimal(dr["ImporteDescuento"]);
            CorreoEnvioPDF = !Utilerias.ValidaColumna(dr, "CorreoEnvioPDF", false) ? "" : dr["CorreoEnvioPDF"].ToString();
            IdDocumentoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQ", false) ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"]);
            IdDocumentoPedidoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDocumentoPedidoCONTPAQ", false) ? 0 : Convert.ToInt32(dr["IdDocumentoPedidoCONTPAQ"]);
            // From here on, flat row columns are spread over the nested objects. Suffixed column
            // names, such as RazonSocialCliente or CiudadCliente, map to the plain property names.
            Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen", false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen.PorcentajeImpuestos = !Utilerias.ValidaColumna(dr, "PorcentajeImpuestos", false) ? 0 : Convert.ToDecimal(dr["PorcentajeImpuestos"]);
            Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente", false) ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Cliente.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente", false) ? "" : dr["NumeroCliente"].ToString();
            Cliente.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocialCliente", false) ? "" : dr["RazonSocialCliente"].ToString();
            Cliente.RFC = !Utilerias.ValidaColumna(dr, "RFCCliente", false) ? "" : dr["RFCCliente"].ToString();
            Cliente.AliasCliente = !Utilerias.ValidaColumna(dr, "AliasCliente", false) ? "" : dr["AliasCliente"].ToString();
            Cliente.IdClienteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdClienteCONTPAQi", false) ? 0 : Convert.ToInt32(dr["IdClienteCONTPAQi"]);
            Cliente.CorreoContacto = !Utilerias.ValidaColumna(dr, "CorreoContactoCliente", false) ? "" : dr["CorreoContactoCliente"].ToString();
            Cliente.ClaveRegimenFiscal = !Utilerias.ValidaColumna(dr, "ClaveRegimenFiscalCliente", false) ? "" : dr["ClaveRegimenFiscalCliente"].ToString();
            // Writes through Cliente.Ciudad.Estado.Pais, so it relies on ECliente having those
            // nested objects already non-null; otherwise these lines throw.
            Cliente.Ciudad.IdCiudad = !Utilerias.ValidaColumna(dr, "IdCiudad", false) ? 0 : Convert.ToInt32(dr["IdCiudad"]);
            Cliente.Ciudad.Nombre = !Utilerias.ValidaColumna(dr, "CiudadCliente", false) ? "" : dr["CiudadCliente"].ToString();
            Cliente.Ciudad.Estado.Nombre = !Utilerias.ValidaColumna(dr, "EstadoCliente", false) ? "" : dr["EstadoCliente"].ToString();
            Cliente.Ciudad.Estado.Pais.Nombre = !Utilerias.ValidaColumna(dr, "PaisCliente", false) ? "" : dr["PaisCliente"].ToString();
            Cliente.DesglosarImpuestos = Utilerias.ValidaColumna(dr, "DesglosarImpuestos", false) && Convert.ToBoolean(dr["DesglosarImpuestos"]);
            Vendedor.IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor", false) ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            Vendedor.IdAgenteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdAgenteCONTPAQi", false) ? 0 : Convert.ToInt32(dr["IdAgenteCONTPAQi"]);
            // UsuarioVendedor goes to the header's Vendedor, whereas NombreUsuarioVendedor further
            // down goes to Caja.Vendedor, a different object.
            Vendedor.Usuario.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioVendedor", false) ? "" : dr["UsuarioVendedor"].ToString();
            Vendedor.Alias = !Utilerias.ValidaColumna(dr, "Alias", false) ? "" : dr["Alias"].ToString();
            EstatusPedido.IdEstatusPedido = !Utilerias.ValidaColumna(dr, "IdEstatusPedido", false) ? 0 : Convert.ToInt32(dr["IdEstatusPedido"]);
            EstatusPedido.EstatusPedido = !Utilerias.ValidaColumna(dr, "EstatusPedido", false) ? "" : dr["EstatusPedido"].ToString();
            // Reads the same columns as SerieFactura and FolioFactura above but without the Global
            // fallback, and keeps the folio as text rather than an integer.
            Factura.Serie = !Utilerias.ValidaColumna(dr, "SerieFactura", false) ? "" : dr["SerieFactura"].ToString();
            Factura.Folio = !Utilerias.ValidaColumna(dr, "FolioFactura", false) ? "" : dr["FolioFactura"].ToString();
            // A missing invoice date defaults to 1 January 1900 and is parsed from its string
            // form, like the header dates.
            Factura.FechaHora = !Utilerias.ValidaColumna(dr, "FechaHoraFactura", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraFactura"].ToString());
            Factura.UUID = !Utilerias.ValidaColumna(dr, "UUIDFactura", false) ? "" : dr["UUIDFactura"].ToString();
            Almacen.Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Almacen.Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa", false) ? "" : dr["NombreEmpresa"].ToString();
            // Only the credit note's date and folio come from the row; columns ending in NC feed
            // this object.
            NotaCredito.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraNC", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraNC"].ToString());
            NotaCredito.Folio = !Utilerias.ValidaColumna(dr, "FolioNC", false) ? "" : dr["FolioNC"].ToString();
            Caja.IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja", false) ? 0 : Convert.ToInt32(dr["IdCaja"]);
            Caja.TipoCaja = !Utilerias.ValidaColumna(dr, "TipoCaja", false) ? 0 : Convert.ToInt32(dr["TipoCaja"]);
            Caja.Nombre = !Utilerias.ValidaColumna(dr, "NombreCaja", false) ? "" : dr["NombreCaja"].ToString();
            Caja.Vendedor.Usuario.Nombre = !Utilerias.ValidaColumna(dr, "NombreUsuarioVendedor", false) ? "" : dr["NombreUsuarioVendedor"].ToString();
            Caja.AsociarModalidadPago = Utilerias.ValidaColumna(dr, "AsociarModalidadPago", false) && Convert.ToBoolean(dr["AsociarModalidadPago"]);
            Caja.IdConceptoDoctoTimbradoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoTimbradoCONTPAQ", false) ? 0 : Convert.ToInt32(dr["IdConceptoDoctoTimbradoCONTPAQ"]);
            Caja.IdConceptoDoctoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoCONTPAQ", false) ? 0 : Convert.ToInt32(dr["IdConceptoDoctoCONTPAQ"]);
            Caja.IdConceptoDoctoTimbradoCONTPAQCredito = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoTimbradoCONTPAQCredito", false) ? 0 : Convert.ToInt32(dr["IdConceptoDoctoTimbradoCONTPAQCredito"]);
            Caja.IdConceptoDoctoCONTPAQCredito = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoCONTPAQCredito", false) ? 0 : Convert.ToInt32(dr["IdConceptoDoctoCONTPAQCredito"]);
            Caja.EnviarPagosCONTPAQ = Utilerias.ValidaColumna(dr, "EnviarPagosCONTPAQ", false) && Convert.ToBoolean(dr["EnviarPagosCONTPAQ"]);
            // Till columns carry a Caja prefix, for example CajaSerieFactura, to keep them apart
            // from the header's own SerieFactura column.
            Caja.UsaSerieFolio = Utilerias.ValidaColumna(dr, "CajaUsaSerieFolio", false) && Convert.ToBoolean(dr["CajaUsaSerieFolio"]);
            Caja.SerieFactura = !Utilerias.ValidaColumna(dr, "CajaSerieFactura", false) ? "" : dr["CajaSerieFactura"].ToString();
            Caja.SerieFacturaCredito = !Utilerias.ValidaColumna(dr, "CajaSerieFacturaCredito", false) ? "" : dr["CajaSerieFacturaCredito"].ToString();
            Moneda.IdMoneda = !Utilerias.ValidaColumna(dr, "IdMoneda", false) ? 0 : Convert.ToInt32(dr["IdMoneda"]);
            Moneda.IdMonedaCONTPAQi = !Utilerias.ValidaColumna(dr, "IdMonedaCONTPAQi", false) ? 0 : Convert.ToInt32(dr["IdMonedaCONTPAQi"]);
            ClaveMotivoCancelacion = !Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion", false) ? "" : dr["ClaveMotivoCancelacion"].ToString();
            UUIDSustitucion = !Utilerias.ValidaColumna(dr, "UUIDSustitucion", false) ? "" : dr["UUIDSustitucion"].ToString();
            // Defaults to 0 when the column is missing; this class does not use the value itself.
            NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa", false) ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
            IdPedidoOrigen = !Utilerias.ValidaColumna(dr, "IdPedidoOrigen", false) ? 0 : Convert.ToInt32(dr["IdPedidoOrigen"]);
            Ventas = !Utilerias.ValidaColumna(dr, "Ventas", false) ? "" : dr["Ventas"].ToString();
        }

        /// <summary>
        /// Start of the IPrintableDetalleDocumento members. Their setters have empty bodies, so any
        /// assignment made through the interface is silently dropped; the line id reuses IdPedido.
        /// </summary>
        public int IdDetalleDocumento { get => IdPedido; set { } }
        /// <summary>
        /// The only interface member with real storage; neither constructor sets it, so it stays
        /// null unless a caller assigns a product.
        /// </summary>
        public EProductoDetalle Producto { get; set; }
        /// <summary>
        /// Quantity is fixed at 1 and the price members all equal ImporteTotal, so quantity × price
        /// = amount. For example, a total of 580.00 prints as 1 × 580.00 = 580.00.
        /// </summary>
        public decimal Cantidad { get => 1; set { } }
        public decimal Importe { get => ImporteTotal; set { } }
        public decimal ImporteUnitario { get => ImporteTotal; set { } }
        public decimal PrecioUnitario { get => ImporteTotal; set { } }
        public decimal PrecioUnitarioOriginal { get => ImporteTotal; set { } }
        /// <summary>
        /// The line's exchange rate is the header's ValorTipoCambio.
        /// </summary>
        public decimal ValorTipoCambioPrecio { get => ValorTipoCambio; set { } }
        /// <summary>
        /// Fixed at 0, whatever the header holds in ImporteDescuento or PorcDescuento.
        /// </summary>
        public decimal Descuento { get => 0; set { } }
        /// <summary>
        /// Line taxes report the header's ImporteImpuestos.
        /// </summary>
        public decimal Impuestos { get => ImporteImpuestos; set { } }
        public decimal CantidadBase { get => 0; set { } }
        /// <summary>
        /// Both unit codes are the constant "ACT".
        /// </summary>
        public string ClaveUnidad { get => "ACT"; set { } }
        public string ClaveUnidadBase { get => "ACT"; set { } }
        /// <summary>
        /// Chooses the document type from EsPedido: true gives the name of
        /// ETipoDocumentoPOS.Pedido, false gives Venta. It has no setter at all.
        /// </summary>
        public string TipoDocto { get { return this.EsPedido? ETipoDocumentoPOS.Pedido.ToString() : ETipoDocumentoPOS.Venta.ToString(); } }
        public string PromocionesAplicadas { get => ""; set { } }
        /// <summary>
        /// Reports no applied promotions and never marks the line as deleted.
        /// </summary>
        public bool DetalleEliminado { get => false; set { } }
    }
}

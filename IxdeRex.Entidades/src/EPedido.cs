/*
 * Holds one commercial document, which is either an order or a sale depending on EsPedido, along
 * with the flat input shape used to create one. EPedido's parameterless constructor creates every
 * nested object and empties most text properties. Its DataRow constructor does the same and then
 * copies each column into the document's own properties and into the nested client, seller,
 * status, invoice, warehouse, credit-note, register and currency objects. Whenever
 * Utilerias.ValidaColumna returns false for a column, it puts 0, "", false or a fixed date in its
 * place. EPedidoAgregar carries only ids and plain values, with no nested objects.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Interfaces;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// IdDocumento, Estatus and TipoDocto are read-only members computed from other properties; all
    /// other members are plain settable properties.
    /// </summary>
    [Serializable]
    public class EPedido : IDocumentoComercial, IMovimientoDocumentoComercial, ICFDI, IPrintableDocumento// Documento Comercial
    {
        #region Propiedades

        /// <summary>
        /// Read-only alias for IdPedido, so both always return the same number, and only setting
        /// IdPedido changes it.
        /// </summary>
        public Int32 IdDocumento { get { return IdPedido; } }
        public Int32 IdPedido { get; set; }
        public ECliente Cliente { get; set; }
        public EVendedor Vendedor { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public DateTime FechaHoraImpresion { get; set; }
        /// <summary>
        /// Returns null when EstatusPedido has been set to null; both constructors create a status
        /// object, so by default it returns that object's EstatusPedido text.
        /// </summary>
        public String Estatus { get { return EstatusPedido?.EstatusPedido; } }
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
        /// <summary>
        /// Tipo de cambio pactado para el documento
        /// </summary>
        public Decimal ValorTipoCambio { get; set; }
        public String Serie { get; set; }
        public Int32 Folio { get; set; }
        /// <summary>
        /// Filled from SerieFactura, or from SerieFacturaGlobal when that column is rejected;
        /// Factura.Serie does not use this fallback.
        /// </summary>
        public String SerieFactura { get; set; }
        public Int32 FolioFactura { get; set; }
        public ECaja Caja { get; set; }
        public Boolean CorteCaja { get; set; }
        /// <summary>
        /// Drives TipoDocto: true gives the Pedido name and false gives the Venta name.
        /// </summary>
        public Boolean EsPedido { get; set; }
        public String ClaveMonedaBase { get; set; }
        public Boolean EnviadoACONTPAQ { get; set; }
        public Boolean EnviadoPedidoACONTPAQ { get; set; }
        public Boolean Enviando { get; set; }
        public Decimal ImporteDescuento { get; set; }
        public EMoneda Moneda { get; set; }
        public String CorreoEnvioPDF { get; set; }
        public String ClaveMotivoCancelacion { get; set; }
        public String UUIDSustitucion { get; set; }
        public Int32 IdDocumentoCONTPAQ { get; set; }
        /// <summary>
        /// Recomputed from EsPedido on every read, using the ETipoDocumentoPOS member names as
        /// text, so it cannot be assigned directly.
        /// </summary>
        public String TipoDocto { get { return EsPedido ? ETipoDocumentoPOS.Pedido.ToString() : ETipoDocumentoPOS.Venta.ToString(); } }
        public Int32 NumeroDecimalesEmpresa { get; set; }
        public decimal Cambio { get; set; }
        public string SeriePedido { get; set; }
        public int FolioPedido { get; set; }
        public int IdDocumentoPedidoCONTPAQ { get; set; }
        public Int32 IdPedidoOrigen { get; set; }
        /// <summary>
        /// Guardará los Folios de los pedidos origen en caso de que el documento venga siendo resultado de varios pedidos juntos.
        /// </summary>
        public String Ventas { get; set; }

        #endregion

        #region Constructores

        /// <summary>
        /// Creates every nested object so callers can assign members such as Cliente.IdCliente
        /// straight away. The listed strings become "", but Serie, SerieFactura, SeriePedido,
        /// Referencia-like fields not listed, and Ventas stay null. Numbers, flags and dates keep
        /// their type defaults (0, false, DateTime.MinValue).
        /// </summary>
        public EPedido()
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

            Referencia = "";
            Observaciones = "";
            ClaveMonedaBase = "";
            ClaveMonedaExtranjera = "";
            ClaveMotivoCancelacion = "";
            CorreoEnvioPDF = "";
            UUIDSustitucion = "";
        }
        /// <summary>
        /// The nested objects are created first because later lines write into them, for example
        /// Cliente.IdCliente; reversing that order would throw NullReferenceException. When
        /// ValidaColumna returns false, the fallback is 0, "", false or 1 January 1900. Otherwise
        /// Convert is applied, and it throws on a value that cannot convert. UsuarioCambio,
        /// CorteCaja and Cambio are not read from the row.
        /// </summary>
        public EPedido(DataRow dr)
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

            IdPedido = !Utilerias.ValidaColumna(dr, "IdPedido") ? 0 : Convert.ToInt32(dr["IdPedido"]);
            // Converts through the value's string form, so parsing follows the current culture's
            // date format; FechaHoraCambio does the same.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            // Unlike the other dates, a rejected column gives DateTime.MinValue instead of 1
            // January 1900, so a check for a missing print date must compare against MinValue.
            FechaHoraImpresion = !Utilerias.ValidaColumna(dr, "FechaHoraImpresion") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraImpresion"]);
            SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal") ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal") ? 0 : Convert.ToDecimal(dr["ImporteTotal"]);
            ImporteImpuestos = !Utilerias.ValidaColumna(dr, "ImporteImpuestos") ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]);
            ImporteImpuestosRetenidos = !Utilerias.ValidaColumna(dr, "ImporteImpuestosRetenidos") ? 0 : Convert.ToDecimal(dr["ImporteImpuestosRetenidos"]);
            ImporteImpuestoEspeciales = !Utilerias.ValidaColumna(dr, "ImporteImpuestoEspeciales") ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"]);
            CantidadProductos = !Utilerias.ValidaColumna(dr, "CantidadProductos") ? 0 : Convert.ToDecimal(dr["CantidadProductos"]);
            Referencia = !Utilerias.ValidaColumna(dr, "Referencia") ? "" : dr["Referencia"].ToString();
            // The condition is written the other way round, but the rule is the same: a rejected
            // Pagado column means false.
            Pagado = Utilerias.ValidaColumna(dr, "Pagado") ? Convert.ToBoolean(dr["Pagado"]) : false;
            PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento") ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            PorcDescuentoCliente = !Utilerias.ValidaColumna(dr, "PorcDescuentoCliente") ? 0 : Convert.ToDecimal(dr["PorcDescuentoCliente"]);
            IEPS = !Utilerias.ValidaColumna(dr, "IEPS") ? 0 : Convert.ToDecimal(dr["IEPS"]);
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
            ClaveMonedaExtranjera = !Utilerias.ValidaColumna(dr, "ClaveMonedaExtranjera") ? "" : dr["ClaveMonedaExtranjera"].ToString();
            // A rejected column leaves an exchange rate of 0, not 1.
            ValorTipoCambio = !Utilerias.ValidaColumna(dr, "ValorTipoCambio") ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"]);
            Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            // Falls back to SerieFacturaGlobal. A row with no usable SerieFactura but with
            // SerieFacturaGlobal "G" gives "G", and a row with neither gives "". A usable
            // SerieFactura always wins, even when the global column also has a value.
            SerieFactura = !Utilerias.ValidaColumna(dr, "SerieFactura") ? (!Utilerias.ValidaColumna(dr,"SerieFacturaGlobal")?"":dr["SerieFacturaGlobal"].ToString()) : dr["SerieFactura"].ToString();
            // Uses the same fallback order for the folio: FolioFactura, then FolioFacturaGlobal,
            // then 0. For example, a rejected FolioFactura with FolioFacturaGlobal 57 gives 57.
            FolioFactura = !Utilerias.ValidaColumna(dr, "FolioFactura") ? (!Utilerias.ValidaColumna(dr,"FolioFacturaGlobal")?0:Convert.ToInt32(dr["FolioFacturaGlobal"])) : Convert.ToInt32(dr["FolioFactura"]);
            SeriePedido = !Utilerias.ValidaColumna(dr, "SeriePedido") ? "" : dr["SeriePedido"].ToString();
            FolioPedido = !Utilerias.ValidaColumna(dr, "FolioPedido") ? 0 : Convert.ToInt32(dr["FolioPedido"]);
            // A rejected EsPedido means false, so TipoDocto then reports a sale.
            EsPedido = Utilerias.ValidaColumna(dr, "EsPedido") ? Convert.ToBoolean(dr["EsPedido"]) : false;
            ClaveMonedaBase = !Utilerias.ValidaColumna(dr, "ClaveMonedaBase") ? "" : dr["ClaveMonedaBase"].ToString();
            // A rejected column gives enum value 0. Only the exact text "CREDITO" (case-sensitive,
            // untrimmed) gives CREDITO; any other text, such as "Credito" or "CONTADO", gives
            // CONTADO.
            ModalidadPago = (
                    !Utilerias.ValidaColumna(dr, "ModalidadPago") ? 
                        0 : 
                        dr["ModalidadPago"].ToString() == "CREDITO" ? 
                            ModalidadPago.CREDITO : 
                            ModalidadPago.CONTADO);
            // Each of these three send flags defaults to false when its column is rejected.
            EnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ") ? Convert.ToBoolean(dr["EnviadoACONTPAQ"]) : false;
            EnviadoPedidoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoPedidoACONTPAQ") ? Convert.ToBoolean(dr["EnviadoPedidoACONTPAQ"]) : false;
            Enviando = Utilerias.ValidaColumna(dr, "Enviando") ? Convert.ToBoolean(dr["Enviando"]) : false;
            ImporteDescuento = !Utilerias.ValidaColumna(dr, "ImporteDescuento") ? 0 : Convert.ToDecimal(dr["ImporteDescuento"]);
            CorreoEnvioPDF = !Utilerias.ValidaColumna(dr, "CorreoEnvioPDF") ? "" : dr["CorreoEnvioPDF"].ToString();
            IdDocumentoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"]);
            IdDocumentoPedidoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDocumentoPedidoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdDocumentoPedidoCONTPAQ"]);

            Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen.PorcentajeImpuestos = !Utilerias.ValidaColumna(dr, "PorcentajeImpuestos") ? 0 : Convert.ToDecimal(dr["PorcentajeImpuestos"]);
            // Client fields mostly come from columns with a Cliente suffix, for example
            // RazonSocialCliente into Cliente.RazonSocial, while IdCliente and NumeroCliente keep
            // their plain names.
            Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente") ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Cliente.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente") ? "" : dr["NumeroCliente"].ToString();
            Cliente.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocialCliente") ? "" : dr["RazonSocialCliente"].ToString();
            Cliente.RFC = !Utilerias.ValidaColumna(dr, "RFCCliente") ? "" : dr["RFCCliente"].ToString();
            Cliente.AliasCliente = !Utilerias.ValidaColumna(dr, "AliasCliente") ? "" : dr["AliasCliente"].ToString();
            Cliente.IdClienteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdClienteCONTPAQi") ? 0 : Convert.ToInt32(dr["IdClienteCONTPAQi"]);
            Cliente.CorreoContacto = !Utilerias.ValidaColumna(dr, "CorreoContactoCliente") ? "" : dr["CorreoContactoCliente"].ToString();
            Cliente.ClaveRegimenFiscal = !Utilerias.ValidaColumna(dr, "ClaveRegimenFiscalCliente") ? "" : dr["ClaveRegimenFiscalCliente"].ToString();
            // These chained assignments need ECliente to expose non-null Ciudad, Ciudad.Estado and
            // Ciudad.Estado.Pais after construction. Only IdCiudad and the three names are filled,
            // not the state or country ids.
            Cliente.Ciudad.IdCiudad = !Utilerias.ValidaColumna(dr, "IdCiudad") ? 0 : Convert.ToInt32(dr["IdCiudad"]);
            Cliente.Ciudad.Nombre = !Utilerias.ValidaColumna(dr, "CiudadCliente") ? "" : dr["CiudadCliente"].ToString();
            Cliente.Ciudad.Estado.Nombre = !Utilerias.ValidaColumna(dr, "EstadoCliente") ? "" : dr["EstadoCliente"].ToString();
            Cliente.Ciudad.Estado.Pais.Nombre = !Utilerias.ValidaColumna(dr, "PaisCliente") ? "" : dr["PaisCliente"].ToString();
            Cliente.DesglosarImpuestos = Utilerias.ValidaColumna(dr, "DesglosarImpuestos") ? Convert.ToBoolean(dr["DesglosarImpuestos"]) : false;
            Vendedor.IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            Vendedor.IdAgenteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdAgenteCONTPAQi") ? 0 : Convert.ToInt32(dr["IdAgenteCONTPAQi"]);
            // Writes into Vendedor.Usuario, so that object must exist after EVendedor is
            // constructed. Vendedor.Alias reads the unsuffixed Alias column, unlike the client
            // alias.
            Vendedor.Usuario.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioVendedor") ? "" : dr["UsuarioVendedor"].ToString();
            Vendedor.Alias = !Utilerias.ValidaColumna(dr, "Alias") ? "" : dr["Alias"].ToString();
            EstatusPedido.IdEstatusPedido = !Utilerias.ValidaColumna(dr, "IdEstatusPedido") ? 0 : Convert.ToInt32(dr["IdEstatusPedido"]);
            EstatusPedido.EstatusPedido = !Utilerias.ValidaColumna(dr, "EstatusPedido") ? "" : dr["EstatusPedido"].ToString();
            // Factura.Serie and Factura.Folio read only SerieFactura and FolioFactura, without the
            // global fallback, and the folio is kept as text here. When only the global columns
            // are usable, FolioFactura can be 57 while Factura.Folio is "".
            Factura.Serie = !Utilerias.ValidaColumna(dr, "SerieFactura") ? "" : dr["SerieFactura"].ToString();
            Factura.Folio = !Utilerias.ValidaColumna(dr, "FolioFactura") ? "" : dr["FolioFactura"].ToString();
            Factura.FechaHora = !Utilerias.ValidaColumna(dr, "FechaHoraFactura") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraFactura"].ToString());
            Factura.UUID = !Utilerias.ValidaColumna(dr, "UUIDFactura") ? "" : dr["UUIDFactura"].ToString();
            // Company data goes under Almacen.Empresa, so that object must be non-null after
            // EAlmacen is constructed, or this line throws.
            Almacen.Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Almacen.Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
            // The credit-note date is parsed from its string form, like FechaHoraAlta, and its
            // folio is kept as text.
            NotaCredito.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraNC") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraNC"].ToString());
            NotaCredito.Folio = !Utilerias.ValidaColumna(dr, "FolioNC") ? "" : dr["FolioNC"].ToString();
            // The register receives its type, name, seller name, concept ids and flags; each id
            // defaults to 0 and each flag to false.
            Caja.IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja") ? 0 : Convert.ToInt32(dr["IdCaja"]);
            Caja.TipoCaja = !Utilerias.ValidaColumna(dr, "TipoCaja") ? 0 : Convert.ToInt32(dr["TipoCaja"]);
            Caja.Nombre = !Utilerias.ValidaColumna(dr, "NombreCaja") ? "" : dr["NombreCaja"].ToString();
            // Needs ECaja to hold a Vendedor whose Usuario already exists.
            Caja.Vendedor.Usuario.Nombre = !Utilerias.ValidaColumna(dr, "NombreUsuarioVendedor") ? "" : dr["NombreUsuarioVendedor"].ToString();
            Caja.AsociarModalidadPago = Utilerias.ValidaColumna(dr, "AsociarModalidadPago") ? Convert.ToBoolean(dr["AsociarModalidadPago"]) : false;
            Caja.IdConceptoDoctoTimbradoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoTimbradoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoTimbradoCONTPAQ"]);
            Caja.IdConceptoDoctoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoCONTPAQ"]);
            Caja.IdConceptoDoctoTimbradoCONTPAQCredito = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoTimbradoCONTPAQCredito") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoTimbradoCONTPAQCredito"]);
            Caja.IdConceptoDoctoCONTPAQCredito = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoCONTPAQCredito") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoCONTPAQCredito"]);
            Caja.EnviarPagosCONTPAQ = Utilerias.ValidaColumna(dr, "EnviarPagosCONTPAQ") ? Convert.ToBoolean(dr["EnviarPagosCONTPAQ"]) : false;
            // Register-level series settings come from columns prefixed with Caja, kept separate
            // from the document's own Serie and SerieFactura.
            Caja.UsaSerieFolio = Utilerias.ValidaColumna(dr, "CajaUsaSerieFolio") ? Convert.ToBoolean(dr["CajaUsaSerieFolio"]) : false;
            Caja.SerieFactura = !Utilerias.ValidaColumna(dr, "CajaSerieFactura") ? "" : dr["CajaSerieFactura"].ToString();
            Caja.SerieFacturaCredito = !Utilerias.ValidaColumna(dr, "CajaSerieFacturaCredito") ? "" : dr["CajaSerieFacturaCredito"].ToString();
            Moneda.IdMoneda = !Utilerias.ValidaColumna(dr, "IdMoneda") ? 0 : Convert.ToInt32(dr["IdMoneda"]);
            Moneda.IdMonedaCONTPAQi = !Utilerias.ValidaColumna(dr, "IdMonedaCONTPAQi") ? 0 : Convert.ToInt32(dr["IdMonedaCONTPAQi"]);
            ClaveMotivoCancelacion = !Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion") ? "" : dr["ClaveMotivoCancelacion"].ToString();
            UUIDSustitucion = !Utilerias.ValidaColumna(dr, "UUIDSustitucion") ? "" : dr["UUIDSustitucion"].ToString();

            // A rejected column gives 0 decimals.
            NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa") ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
            IdPedidoOrigen = !Utilerias.ValidaColumna(dr, "IdPedidoOrigen") ? 0 : Convert.ToInt32(dr["IdPedidoOrigen"]);
            // Keeps the row's text as is, or "" when the column is rejected; nothing here splits
            // it into separate folios.
            Ventas = !Utilerias.ValidaColumna(dr, "Ventas") ? "" : dr["Ventas"].ToString();
        }

        #endregion
    }

    /// <summary>
    /// Input for creating an order or sale. It holds plain ids where EPedido holds nested objects,
    /// so none are created.
    /// </summary>
    [Serializable]
    public class EPedidoAgregar
    {
        #region Propiedades

        public Int32 IdAlmacen { get; set; }
        public Int32 IdCliente { get; set; }
        public Int32 IdEstatusPedido { get; set; }
        public String Referencia { get; set; }
        public Int32 IdVendedor { get; set; }
        public String ClaveMonedaExtranjera { get; set; }
        public Decimal ValorTipoCambio { get; set; }
        public Int32 IdCaja { get; set; }
        public Boolean CorteCaja { get; set; }
        public String Serie { get; set; }
        public Int32 Folio { get; set; }
        public String Observaciones { get; set; }
        public Boolean EsPedido { get; set; }

        #endregion

        #region Constructores

        /// <summary>
        /// Only these four strings are set to "" so they are never null after construction; ids
        /// stay 0 and EsPedido and CorteCaja stay false.
        /// </summary>
        public EPedidoAgregar()
        {
            Referencia = "";
            ClaveMonedaExtranjera = "";
            Serie = "";
            Observaciones = "";
        }

        #endregion
    }
}

/*
 * Holds the commercial document shape that Dramelin POS records are remapped into for CONTPAQ,
 * plus a small serialized-document descriptor. The mapping constructor of EDocumentoComercial
 * takes any IDocumentoComercial and sets currency and shipping defaults. It then switches on the
 * runtime type (order, quote, global transfer, full inventory, return, payment or purchase) and
 * copies ids, series, folio, warehouse, party, dates, rounded amounts and sent flags from that
 * source. For orders, transfers and inventories a flag picks which of two CONTPAQ identities the
 * object stands for. Both classes pass themselves to Utilerias for their log text and for
 * RemoveDiagonals, so those helpers work on the values set here.
 */
using IxdeRex.Entidades.Sincronizaciones.Atributos;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using IxdeRex.Entidades;

namespace IxdeRex.Entidades.Sincronizaciones
{
    #region Generales
    /// <summary>
    /// Flat record of one document: header ids, party data, amounts, dates and shipping text, plus
    /// extension state such as the source type and sent flags. The parameterless constructor gives
    /// empty strings and new Almacen, Caja and Factura objects, so callers can fill fields one at a
    /// time. The mapping constructor builds the record from a POS document instead.
    /// </summary>
    public class EDocumentoComercial : IBitacorable, IRemovableDiagonals
    {
        #region Propiedades de Documentos Dramelin

        /// <summary>
        /// IdDocumentoDramelin and IdDocumento are the only properties of this class marked
        /// NoBitacorable. IdDocumentoDramelin holds the POS-side key (order, quote, transfer and so
        /// on). IdDocumento holds the CONTPAQ-side id picked by the mapping constructor. The return
        /// case never assigns IdDocumento, so it stays 0 there.
        /// </summary>
        [NoBitacorable]
        public int IdDocumentoDramelin { get; set; }
        //Valid
        [NoBitacorable]
        public int IdDocumento { get; set; }
        //Valid
        public int IdConceptoDocumento { get; set; }
        //Valid
        public int IdLocal { get; set; }
        //Valid
        public int IdMoneda { get; set; }
        //Valid
        public EAlmacen Almacen { get; set; }
        /// <summary>
        /// Both constructors start this as a new ECaja. Only the order, return and payment cases
        /// replace it with the source document's Caja.
        /// </summary>
        public ECaja Caja { get; set; }
        //Segundo parámetro:   
        //.Requerido:           POS
        //  .Requerido:         Facturas
        public ModalidadPago ModalidadPago { get; set; }
        //Valid
        public string SerieDocumento { get; set; }
        //Valid:              Ventas
        //.Suele ser 0.       Cotizaciones
        public double FolioDocumento { get; set; }
        //Valid     DateTime  Ventas
        public DateTime Fecha { get; set; }
        //Valid
        public int IdClienteProveedor { get; set; }
        //Sólo es válido para Ventas
        public string NoProveedor { get; set; }
        //Requerido:          POS
        //.Reque(solo 3.3):   Facturas --Por default "P01"
        //ó sólo CFDI 4.0: G03... acorde a la facturación básica de Dramelin.
        public string UsoCFDI { get; set; }
        //Valid
        public string RazonSocial { get; set; }
        //Valid
        public string RFC { get; set; }
        //Valid
        public int IdAgente { get; set; }
        //Valid
        public DateTime FechaVencimiento { get; set; }
        //Valid DateTime
        public DateTime FechaProntoPago { get; set; }
        //Valid DateTime
        public DateTime FechaEntregaRecepcion { get; set; }
        //Requerido:          POS
        //.Reque(solo 3.3):   Facturas --Por default "0"
        //ó sólo CFDI 4.0: 
        //Parametro #2 0:ClaveConfirmacion
        public string Referencia { get; set; }
        //Valid
        public double TipoCambio { get; set; }
        //Valid
        public double Neto { get; set; }
        //Valid
        public double Impuesto1 { get; set; }
        //Valid
        public double Impuesto2 { get; set; }
        //Valid
        public double Impuesto3 { get; set; }
        //Valid
        public double Retencion1 { get; set; }
        //Valid
        public double Retencion2 { get; set; }
        //Valid
        public double DescuentoMov { get; set; }
        /// <summary>
        /// Neither constructor assigns DescuentoDoc1, DescuentoDoc2 or Gasto1 through Gasto3, so
        /// they read 0 unless a caller sets them.
        /// </summary>
        public double DescuentoDoc1 { get; set; }
        public double DescuentoDoc2 { get; set; }
        public double Gasto1 { get; set; }
        public double Gasto2 { get; set; }
        public double Gasto3 { get; set; }
        //Valid
        public double Total { get; set; }
        //Valid
        public double Pendiente { get; set; }
        //Valid
        public double TotalUnidades { get; set; }
        //Valid
        public double UnidadesPendientes { get; set; }
        /// <summary>
        /// Both constructors leave the pronto-pago discount and every tax, retention and interest
        /// percentage below at 0. Among the amounts, only Neto, Total, Pendiente and DescuentoMov
        /// get values from the mapping cases.
        /// </summary>
        public double DescuentoProntoPago { get; set; }
        public double PorcentajeImpuesto1 { get; set; }
        public double PorcentajeImpuesto2 { get; set; }
        public double PorcentajeImpuesto3 { get; set; }
        public double PorcentajeRetencion1 { get; set; }
        public double PorcentajeRetencion2 { get; set; }
        public double PorcentajeInteres { get; set; }
        /// <summary>
        /// The mapping constructor sets the three TextoExtra fields to empty and FechaExtra to the
        /// local time of mapping. The four ImporteExtra amounts are never assigned here.
        /// </summary>
        public string TextoExtra1 { get; set; }
        public string TextoExtra2 { get; set; }
        public string TextoExtra3 { get; set; }
        public DateTime FechaExtra { get; set; }
        public double ImporteExtra1 { get; set; }
        public double ImporteExtra2 { get; set; }
        public double ImporteExtra3 { get; set; }
        public double ImporteExtra4 { get; set; }
        //Requerido:          POS
        public string Destinatario { get; set; }
        //Requerido:          POS
        public string NumeroGuia { get; set; }
        //Requerido:          POS
        public string Mensajeria { get; set; }
        //Requerido:          POS
        public string CuentaMensajeria { get; set; }
        //Requerido:          POS
        public double NumeroCajas { get; set; }
        /// <summary>
        /// Peso, like NumeroCajas above it, is left at 0 by both constructors.
        /// </summary>
        public double Peso { get; set; }
        //Requerido: Facturas
        public string Observaciones { get; set; }
        //Requerido: Ventas
        public string LugarExpedicion { get; set; }
        //Requerido: Facturación
        public string MetodoPago { get; set; }
        //Requerido: Facturación -> Valor SI especificado es "PPD"
        public int NumeroParcialidades { get; set; }
        //Requerido: Facturación -> Valor SI especificado es "PPD"
        public int CantParcialidades { get; set; }
        //Requerido: Facturación -> Formato: Pago en XXX días.
        public string CondicionesPago { get; set; }
        //Requerido: Facturación -> Número de Cuenta del Cliente/Venta.
        public string NumeroCtaPago { get; set; }
        #endregion Propiedades de Documentos Dramelin

        #region "Propiedades de Extensión" -- Para "llevar" el estado actual de la entidad.
        /// <summary>
        /// Each mapping case sets this to the kind of its source. It keeps the enum's default with
        /// the parameterless constructor, or when the source matches no case.
        /// </summary>
        public ETipoDocumentoPOS TipoDocumentoDramelin { get; set; }
        /// <summary>
        /// Copied from the sent flag of the side the case chooses: order or invoice for EPedido,
        /// entrada or salida for transfers and inventories.
        /// </summary>
        public bool EnviadoACONTPAQ { get; set; }
        /// <summary>
        /// Copied from Documento.Enviando before the switch, so it is set for every source type,
        /// whether or not a case matches.
        /// </summary>
        public bool Enviando { get; set; }
        /// <summary>
        /// Only the order case copies the source's Factura, and every other case creates a new
        /// EFactura. A source that matches no case leaves it null in the mapping constructor.
        /// </summary>
        public EFactura Factura { get; set; }
        public double PorcDescuento { get; set; }
        public double PorcDescuentoClienteProveedor { get; set; }
        /// <summary>
        /// Taken from each source's status object or status string. The inventory case fixes it to
        /// "Finalizado" and the payment case to an empty string.
        /// </summary>
        public string EstatusDocumento { get; set; }
        /// <summary>
        /// Filled only by the quote, transfer, inventory and purchase cases. The others leave 0.
        /// </summary>
        public int IdUsuarioDramelin { get; set; }
        /// <summary>
        /// EsEntrada is set only by the transfer and inventory cases, and EsPedido only by the
        /// order and quote cases. Every other case keeps false.
        /// </summary>
        public bool EsEntrada { get; set; }
        public bool EsPedido { get; set; }
        #endregion "Propiedades de Extensión" -- Para "llevar" el estado actual de la entidad.

        //Valid
        public string ClaveRegimenFiscal { get; set; }

        /// <summary>
        /// Neither constructor assigns IdEmpresa. The mapping cases carry the company through
        /// Almacen instead; the inventory and payment cases build Almacen.Empresa explicitly.
        /// </summary>
        public int IdEmpresa { get; set; }

        //Requerido: Ventas & Compras
        public EDocumentoComercial()
        {
            // Every string starts empty rather than null and the three sub-objects are created, so
            // reading them right after construction gives empty values, not null.
            SerieDocumento = "";
            Observaciones = "";
            NoProveedor = "";
            RazonSocial = "";
            RFC = "";
            Referencia = "";
            TextoExtra1 = "";
            TextoExtra2 = "";
            TextoExtra3 = "";
            Observaciones = "";
            LugarExpedicion = "";
            MetodoPago = "";
            CondicionesPago = "";
            NumeroCtaPago = "";
            Destinatario = "";
            NumeroGuia = "";
            Mensajeria = "";
            CuentaMensajeria = "";
            EstatusDocumento = "";
            Almacen = new EAlmacen();
            Caja = new ECaja();
            Factura = new EFactura();
        }

        /// <summary>
        /// Passes the whole instance to Utilerias.ToEBitacora and returns that text unchanged. The
        /// NoBitacorable marks above are the only per-property hints this class gives that helper.
        /// </summary>
        public string ToBitacora()
        {
            return Utilerias.ToEBitacora(this);
        }

        #region Métodos que migraron de Dramelin XD

        /// <summary>
        /// Métodos que migraron de Dramelin
        /// </summary>
        public void RemoveDiagonals()
        {
            // Passes this instance to Utilerias.ERemoveDiagonals. Because EDocumentoComercial is a
            // class, any change the helper makes lands on this object's properties.
            Utilerias.ERemoveDiagonals(this);
        }
        #endregion Métodos que migraron de Dramelin

        #region Remapeo: Documento POS -> Documento CONTPAQ.

        //Se pasa un documento no actualizado, en caso de Ventas para ERE/EVE/EGlobal/EPedido. El caso de EGlobal se podría requerir en ambos, ya sea actualizado o NO.
        //Para el caso de EInv... los documentos se actualizan en Dramelin, por lo tanto se re-mapean en la llamada de los métodos.
        //En ambos casos (Ventas/Inventario) los documentos son necesarios porque contienen la empresa actual a través de sus sub-propiedades y el método de sincronización está fuertemente ligado a ello.
        public EDocumentoComercial(IDocumentoComercial Documento, EAfectadoInventario afectadoInventario = EAfectadoInventario.Salida)
        {
            // Documento and its Moneda are dereferenced here, before any type check, so a null
            // document or currency throws. A CONTPAQi currency id of 0 maps to 1: 0 gives IdMoneda
            // 1, while 3 gives 3.
            IdMoneda = Documento.Moneda.IdMonedaCONTPAQi == 0 ? 1 : Documento.Moneda.IdMonedaCONTPAQi;
            Enviando = Documento.Enviando;
            // FechaExtra takes the local clock at mapping time, not a value from the source.
            FechaExtra = DateTime.Now;
            NoProveedor = "";
            TextoExtra1 = "";
            TextoExtra2 = "";
            TextoExtra3 = "";
            LugarExpedicion = "";
            MetodoPago = "";
            CondicionesPago = "";
            NumeroCtaPago = "";
            Destinatario = "";
            // NumeroGuia starts as "0" here, while the parameterless constructor uses an empty
            // string.
            NumeroGuia = "0";
            Mensajeria = "";
            CuentaMensajeria = "";
            // Almacen and Factura get no default here, so each case must set them. A source that
            // matches no case leaves them null, together with RazonSocial, RFC, Referencia,
            // Observaciones, SerieDocumento, EstatusDocumento, UsoCFDI and ClaveRegimenFiscal.
            Caja = new ECaja();

            // Cases are tested top to bottom on the runtime type, and the first match wins. Each
            // case then casts again with as and skips its body if that gives null.
            switch (Documento)
            {
                case EPedido _:
                    {
                        var Pedido = Documento as EPedido;
                        if (Pedido != null)
                        {
                            // EsPedido decides which identity is exported. An order uses the
                            // order's CONTPAQ id, series, folio and sent flag and is typed as
                            // Pedido. Otherwise the same record is exported through its invoice
                            // fields as Venta. These pairs must stay switched by
                            // the same flag.
                            IdDocumento = Pedido.EsPedido ? Pedido.IdDocumentoPedidoCONTPAQ : Pedido.IdDocumentoCONTPAQ;
                            this.IdDocumentoDramelin = Pedido.IdPedido;
                            this.SerieDocumento = Pedido.EsPedido ? Pedido.SeriePedido : Pedido.Serie;
                            this.FolioDocumento = Pedido.EsPedido ? Pedido.FolioPedido : Pedido.Folio;
                            Almacen = Pedido.Almacen;
                            Caja = Pedido.Caja;
                            //Segundo parámetro:   
                            //.Requerido: POS
                            //  .Requerido: Facturas
                            ModalidadPago = Pedido.ModalidadPago;
                            //Observaciones... -- Requerido Dramelin-CONTPAQ.
                            Observaciones = Pedido.Observaciones;
                            //Lógicamente no venderemos a proveedores... pero si es Dramelin quien depende de éstos, ok.
                            this.IdClienteProveedor = Pedido.Cliente.IdCliente;
                            this.RazonSocial = Pedido.Cliente.RazonSocial;
                            this.RFC = Pedido.Cliente.RFC;
                            //Referencia -- Requerido Dramelin-CONTPAQ.
                            this.Referencia = Pedido.Referencia;
                            // An order and its invoice share IdDocumentoDramelin (IdPedido). Only
                            // TipoDocumentoDramelin and the chosen series and folio tell the two
                            // apart.
                            this.TipoDocumentoDramelin = Pedido.EsPedido ? ETipoDocumentoPOS.Pedido : ETipoDocumentoPOS.Venta;
                            this.EnviadoACONTPAQ = Pedido.EsPedido ? Pedido.EnviadoPedidoACONTPAQ : Pedido.EnviadoACONTPAQ;
                            this.Factura = Pedido.Factura;
                            // The creation time is copied as it is, whatever the current culture,
                            // fractions of a second included. Every case below does the same.
                            FechaEntregaRecepcion = FechaProntoPago = Fecha = Convert.ToDateTime(
                                Pedido.FechaHoraAlta);
                            // Pendiente and Total get the same rounded total, so a newly mapped
                            // order is fully pending. Rounding uses the company's decimals with
                            // AwayFromZero: 10.125 at 2 decimals gives 10.13, where banker's
                            // rounding would give 10.12.
                            double ImporteTotal;
                            Pendiente = (ImporteTotal = Math.Round(Convert.ToDouble(Pedido.ImporteTotal),
                                Pedido.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero));
                            this.Total = ImporteTotal;
                            this.Neto = Math.Round(Convert.ToDouble(Pedido.SubTotal),
                                Pedido.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
                            // Vendedor, Cliente and EstatusPedido are read without null checks, so
                            // each must be set on the order.
                            this.IdAgente = Pedido.Vendedor.IdAgenteCONTPAQi;
                            // The same local is reused for the product count. It is rounded to 2
                            // places with the default to-even rule, so 2.125 units becomes 2.12,
                            // and UnidadesPendientes and TotalUnidades end equal.
                            this.UnidadesPendientes = (ImporteTotal = Math.Round(Convert.ToDouble(Pedido.CantidadProductos),
                                2));
                            this.TotalUnidades = ImporteTotal;
                            this.PorcDescuento = Convert.ToDouble(Pedido.PorcDescuento);
                            this.PorcDescuentoClienteProveedor = Convert.ToDouble(Pedido.PorcDescuentoCliente);
                            this.DescuentoMov = Math.Round(Convert.ToDouble(Pedido.ImporteDescuento),
                                Pedido.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
                            this.TipoCambio = Convert.ToDouble(Pedido.ValorTipoCambio);
                            this.EstatusDocumento = Pedido.EstatusPedido.EstatusPedido;
                            this.ClaveRegimenFiscal = Pedido.Cliente.ClaveRegimenFiscal;
                            // Every case empties UsoCFDI. ClaveRegimenFiscal is filled only here,
                            // from the client.
                            this.UsoCFDI = "";
                            EsPedido = Pedido.EsPedido;
                        }
                    }
                    break;
                case ECotizacion _:
                    {
                        var Cotizacion = Documento as ECotizacion;
                        if (Cotizacion != null)
                        {
                            //Por si acaso... se hará hasta dar soporte oficial en Dramelin.
                            this.IdDocumento = Cotizacion.IdDocumentoCONTPAQ;
                            this.IdDocumentoDramelin = Cotizacion.IdCotizacion;
                            this.EnviadoACONTPAQ = Cotizacion.EnviadoACONTPAQ;
                            this.SerieDocumento = Cotizacion.Serie;
                            this.FolioDocumento = Cotizacion.Folio;
                            this.Almacen = Cotizacion.Almacen;
                            // The chained assignment gives FechaVencimiento,
                            // FechaEntregaRecepcion, FechaProntoPago and Fecha one value, the
                            // quote's creation time. The later cases use the same pattern.
                            this.FechaVencimiento = FechaEntregaRecepcion = FechaProntoPago = Fecha = Convert.ToDateTime(
                                Cotizacion.FechaHoraAlta);
                            this.IdClienteProveedor = Cotizacion.Cliente.IdCliente;
                            this.RazonSocial = Cotizacion.Cliente.RazonSocial;
                            this.RFC = Cotizacion.Cliente.RFC;
                            this.TipoDocumentoDramelin = ETipoDocumentoPOS.Cotizacion;
                            this.EsPedido = Cotizacion.EsPedido;
                            this.IdUsuarioDramelin = Cotizacion.UsuarioCambio.IdUsuario;
                            // Quotes fill units and the discount amount but not Neto, Total or
                            // Pendiente, which stay 0. Caja stays the empty ECaja set before the
                            // switch.
                            double ImporteTotal;
                            this.UnidadesPendientes = (ImporteTotal = Math.Round(Convert.ToDouble(Cotizacion.CantidadProductos), 2));
                            this.TotalUnidades = ImporteTotal;
                            this.PorcDescuento = Convert.ToDouble(Cotizacion.PorcDescuento);
                            this.PorcDescuentoClienteProveedor = Convert.ToDouble(Cotizacion.PorcDescuentoCliente);
                            this.DescuentoMov = Math.Round(Convert.ToDouble(Cotizacion.ImporteDescuento),
                                Cotizacion.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
                            this.Referencia = Cotizacion.Referencia;
                            this.Observaciones = Cotizacion.Observaciones;
                            this.TipoCambio = Convert.ToDouble(Cotizacion.ValorTipoCambio);
                            this.EstatusDocumento = Cotizacion.EstatusCotizacion.EstatusCotizacion;
                            this.IdAgente = Cotizacion.Vendedor.IdAgenteCONTPAQi;
                            this.UsoCFDI = "";
                            this.Factura = new EFactura();
                        }
                    }
                    break;
                case ETransferenciaGlobal _:
                    {
                        var TransferenciaGLobal = Documento as ETransferenciaGlobal;
                        if (TransferenciaGLobal != null)
                        {
                            // EsEntrada comes only from the transfer record; this case never reads
                            // the afectadoInventario argument. Entry picks the entrada CONTPAQ id,
                            // SerieEntrada, FolioEntrada, destination warehouse, received total
                            // and entrada sent flag. Exit picks the salida id, Serie, Folio,
                            // origin warehouse, supplied total and EnviadoACONTPAQ.
                            EsEntrada = TransferenciaGLobal.EsEntrada;
                            this.IdDocumento = EsEntrada ? TransferenciaGLobal.IdDocumentoCONTPAQEntrada : TransferenciaGLobal.IdDocumentoCONTPAQSalida;
                            this.IdDocumentoDramelin = TransferenciaGLobal.IdTransferenciaGlobal;
                            // Almacenista and its Usuario are dereferenced directly, so both must
                            // be present on the transfer.
                            this.IdUsuarioDramelin = TransferenciaGLobal.Almacenista.Usuario.IdUsuario;
                            this.SerieDocumento = EsEntrada ? TransferenciaGLobal.SerieEntrada : TransferenciaGLobal.Serie;
                            this.FolioDocumento = EsEntrada ? TransferenciaGLobal.FolioEntrada : TransferenciaGLobal.Folio;
                            this.Almacen = EsEntrada ? TransferenciaGLobal.AlmacenDestino : TransferenciaGLobal.AlmacenOrigen;
                            this.TotalUnidades = (double)(EsEntrada ? TransferenciaGLobal.TotalRecibido : TransferenciaGLobal.TotalSurtido);
                            this.TipoDocumentoDramelin = ETipoDocumentoPOS.TransferenciaGlobal;
                            this.EstatusDocumento = TransferenciaGLobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal;
                            this.FechaVencimiento = FechaEntregaRecepcion = FechaProntoPago = Fecha = Convert.ToDateTime(
                                TransferenciaGLobal.FechaHoraAlta);
                            this.EnviadoACONTPAQ = EsEntrada ? TransferenciaGLobal.EnviadoACONTPAQiEntrada : TransferenciaGLobal.EnviadoACONTPAQ;
                            // A transfer has no party, so name, RFC, reference, notes and CFDI use
                            // are emptied, and IdClienteProveedor stays 0.
                            RazonSocial = "";
                            RFC = "";
                            Referencia = "";
                            Observaciones = "";
                            UsoCFDI = "";
                            this.Factura = new EFactura();
                        }
                    }
                    break;
                case EInventarioTotal _:
                    {
                        var InventarioTotal = Documento as EInventarioTotal;
                        if (InventarioTotal != null)
                        {
                            // The argument can force the entry side but not the exit side. With
                            // the default Salida, the record's own EsEntrada decides; Entrada wins
                            // regardless. For example, Salida with EsEntrada false gives the
                            // salida id, CantidadFaltante and EnviadoACONTPAQiSalida.
                            EsEntrada = afectadoInventario == EAfectadoInventario.Entrada
                                || InventarioTotal.EsEntrada;
                            this.IdDocumento = EsEntrada ? InventarioTotal.IdDocumentoCONTPAQEntrada : InventarioTotal.IdDocumentoCONTPAQSalida;
                            this.IdDocumentoDramelin = InventarioTotal.IdInventarioTotal;
                            this.IdUsuarioDramelin = InventarioTotal.IdUsuarioAlta;
                            // Inventories are mapped with an empty series and folio 0.
                            this.SerieDocumento = "";
                            this.FolioDocumento = 0;
                            // A new EAlmacen is built holding only the warehouse id and a new
                            // EEmpresa with the company id, since the inventory supplies ids here.
                            // Other warehouse fields stay at their defaults.
                            this.Almacen = new EAlmacen { IdAlmacen = InventarioTotal.IdAlmacen, Empresa = new EEmpresa { IdEmpresa = InventarioTotal.IdEmpresa } };
                            this.TotalUnidades = (double)(EsEntrada ? InventarioTotal.CantidadSobrante : InventarioTotal.CantidadFaltante);
                            this.TipoDocumentoDramelin = ETipoDocumentoPOS.InventarioTotal;
                            // The status is the fixed text "Finalizado", whatever the inventory's
                            // own state is.
                            this.EstatusDocumento = "Finalizado";
                            this.FechaVencimiento = FechaEntregaRecepcion = FechaProntoPago = Fecha = Convert.ToDateTime(
                                InventarioTotal.FechaHoraAlta);
                            this.EnviadoACONTPAQ = EsEntrada ? InventarioTotal.EnviadoACONTPAQiEntrada : InventarioTotal.EnviadoACONTPAQiSalida;
                            RazonSocial = "";
                            RFC = "";
                            Referencia = "";
                            Observaciones = "";
                            UsoCFDI = "";
                            this.Factura = new EFactura();
                        }
                    }
                    break;
                case EDevolucion _:
                    {
                        var Devolucion = Documento as EDevolucion;
                        if (Devolucion != null)
                        {
                            // Returns never assign IdDocumento, so it stays 0 for this source.
                            this.IdDocumentoDramelin = Devolucion.IdDevolucion;
                            this.SerieDocumento = Devolucion.Serie;
                            this.FolioDocumento = Devolucion.Folio;
                            this.Almacen = Devolucion.Almacen;
                            this.Caja = Devolucion.Caja;
                            //Observaciones... -- Requerido Dramelin-CONTPAQ.
                            Observaciones = Devolucion.Observaciones;
                            //Lógicamente no venderemos a proveedores... pero si es Dramelin quien depende de éstos, ok.
                            this.IdClienteProveedor = Devolucion.Cliente.IdCliente;
                            this.RazonSocial = Devolucion.Cliente.RazonSocial;
                            this.RFC = Devolucion.Cliente.RFC;
                            //Referencia -- Requerido Dramelin-CONTPAQ.
                            this.Referencia = Devolucion.Referencia;
                            this.TipoDocumentoDramelin = ETipoDocumentoPOS.Devolucion;
                            this.EnviadoACONTPAQ = Devolucion.EnviadoACONTPAQ;
                            FechaVencimiento = FechaEntregaRecepcion = FechaProntoPago = Fecha = Convert.ToDateTime(
                                Devolucion.FechaHoraAlta);
                            double ImporteTotal;
                            Pendiente = (ImporteTotal = Math.Round(Convert.ToDouble(Devolucion.ImporteTotal),
                                Devolucion.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero));
                            this.Total = ImporteTotal;
                            this.Neto = Math.Round(Convert.ToDouble(Devolucion.SubTotal),
                                Devolucion.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
                            this.IdAgente = Devolucion.Vendedor.IdAgenteCONTPAQi;
                            this.UnidadesPendientes = (ImporteTotal = Math.Round(Convert.ToDouble(Devolucion.CantidadProductos),
                                2));
                            this.TotalUnidades = ImporteTotal;
                            this.PorcDescuento = Convert.ToDouble(Devolucion.PorcDescuento);
                            // For returns, the client discount percentage is fixed at 0 and
                            // TipoCambio at 1, whatever the source holds.
                            this.PorcDescuentoClienteProveedor = 0;
                            this.DescuentoMov = Math.Round(Convert.ToDouble(Devolucion.ImporteDescuento),
                                Devolucion.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
                            this.TipoCambio = 1;
                            // Returns supply their status as a plain string rather than through a
                            // status object.
                            this.EstatusDocumento = Devolucion.Estatus;
                            this.UsoCFDI = "";
                            this.Factura = new EFactura();
                        }
                    }
                    break;
                case EPago _:
                    {
                        var Pago = Documento as EPago;
                        if (Pago != null)
                        {
                            this.IdDocumento = Pago.IdDocumentoCONTPAQ;
                            this.IdDocumentoDramelin = Pago.IdPago;
                            this.SerieDocumento = Pago.Serie;
                            this.FolioDocumento = Pago.Folio;
                            // Payments carry no warehouse, so a new EAlmacen is made only to hold
                            // Pago.Empresa. Its other fields stay at their defaults.
                            this.Almacen = new EAlmacen { Empresa = Pago.Empresa };
                            this.Caja = Pago.Caja;
                            //Observaciones... -- Requerido Dramelin-CONTPAQ.
                            Observaciones = "";
                            //Lógicamente no venderemos a proveedores... pero si es Dramelin quien depende de éstos, ok.
                            this.IdClienteProveedor = Pago.Cliente.IdCliente;
                            this.RazonSocial = Pago.Cliente.RazonSocial;
                            // RFC is emptied for payments, even though the client's name is
                            // copied.
                            this.RFC = "";
                            //Referencia -- Requerido Dramelin-CONTPAQ.
                            this.Referencia = Pago.ReferenciaPago;
                            this.TipoDocumentoDramelin = ETipoDocumentoPOS.Pago;
                            this.EnviadoACONTPAQ = Pago.EnviadoACONTPAQ;
                            // Payments take their dates from FechaHora rather than FechaHoraAlta.
                            FechaVencimiento = FechaEntregaRecepcion = FechaProntoPago = Fecha = Convert.ToDateTime(
                                Pago.FechaHora);
                            double ImporteTotal;
                            // A payment is mapped as fully applied: Pendiente and units are 0, and
                            // Neto and Total both hold the rounded Importe. For example, Importe
                            // 99.5 with 0 decimals gives 100 for both.
                            this.Pendiente = 0;
                            this.Neto = (ImporteTotal = Math.Round(Convert.ToDouble(Pago.Importe),
                                Pago.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero));
                            this.Total = ImporteTotal;
                            this.UnidadesPendientes = ImporteTotal = 0;
                            this.TotalUnidades = ImporteTotal;
                            this.PorcDescuento = 0;
                            this.PorcDescuentoClienteProveedor = 0;
                            this.DescuentoMov = 0;
                            this.TipoCambio = Convert.ToDouble(Pago.TipoCambio);
                            this.IdAgente = Pago.Vendedor.IdAgenteCONTPAQi;
                            this.EstatusDocumento = "";
                            this.UsoCFDI = "";
                            this.Factura = new EFactura();
                        }
                    }
                    break;
                case ECompra _:
                    {
                        var Compra = Documento as ECompra;
                        if (Compra != null)
                        {
                            //Por si acaso... se hará hasta dar soporte oficial en Dramelin.
                            this.IdDocumento = Compra.IdDocumentoCONTPAQ;
                            this.IdDocumentoDramelin = Compra.IdCompra;
                            this.EnviadoACONTPAQ = Compra.EnviadoACONTPAQ;
                            this.SerieDocumento = Compra.Serie;
                            this.FolioDocumento = Compra.Folio;
                            this.Almacen = Compra.Almacen;
                            this.FechaVencimiento = FechaEntregaRecepcion = FechaProntoPago = Fecha = Convert.ToDateTime(
                                Compra.FechaHoraAlta);
                            // The party comes from Proveedor rather than Cliente, and the supplier
                            // discount fills PorcDescuentoClienteProveedor.
                            this.IdClienteProveedor = Compra.Proveedor.IdProveedor;
                            this.RazonSocial = Compra.Proveedor.RazonSocial;
                            this.RFC = Compra.Proveedor.RFC;
                            this.TipoDocumentoDramelin = ETipoDocumentoPOS.Compra;
                            this.IdUsuarioDramelin = Compra.UsuarioCambio.IdUsuario;
                            // Like quotes, purchases leave Neto, Total, Pendiente and IdAgente at
                            // 0 and Caja as the empty ECaja.
                            double ImporteTotal;
                            this.UnidadesPendientes = ImporteTotal = Math.Round(Convert.ToDouble(Compra.CantidadProductos), 2);
                            this.TotalUnidades = ImporteTotal;
                            this.PorcDescuento = Convert.ToDouble(Compra.PorcDescuento);
                            this.PorcDescuentoClienteProveedor = Convert.ToDouble(Compra.PorcDescuentoProveedor);
                            this.DescuentoMov = Math.Round(Convert.ToDouble(Compra.ImporteDescuento),
                                Compra.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
                            this.Referencia = Compra.Referencia;
                            this.Observaciones = Compra.Observaciones;
                            this.TipoCambio = Convert.ToDouble(Compra.ValorTipoCambio);
                            this.EstatusDocumento = Compra.EstatusCompra.EstatusCompra;
                            this.UsoCFDI = "";
                            this.Factura = new EFactura();
                        }
                    }
                    break;
            }
        }
        #endregion Remapeo: Documento POS -> Documento CONTPAQ.
    }

    /// <summary>
    /// Small descriptor naming one document by concept, series and folio, with a PDF flag. Like
    /// EDocumentoComercial, it delegates its log text and RemoveDiagonals to Utilerias.
    /// </summary>
    public class EGDocumentoSerializado : IBitacorable, IRemovableDiagonals
    {
        /// <summary>
        /// Concepto is this class's only property marked NoBitacorable.
        /// </summary>
        [NoBitacorable]
        public string Concepto { get; set; }
        public string SerieDocumento { get; set; }
        public double Folio { get; set; }
        public bool PDF { get; set; }

        /// <summary>
        /// Both strings start empty, while Folio starts at 0 and PDF at false.
        /// </summary>
        public EGDocumentoSerializado()
        {
            SerieDocumento = "";
            Concepto = "";
        }

        /// <summary>
        /// Returns whatever Utilerias.ToEBitacora builds from this instance.
        /// </summary>
        public string ToBitacora()
        {
            return Utilerias.ToEBitacora(this);
        }

        #region Métodos que migraron de Dramelin XD

        /// <summary>
        /// Métodos que migraron de Dramelin
        /// </summary>
        public void RemoveDiagonals()
        {
            // Passes this instance to the same Utilerias helper that EDocumentoComercial uses, so
            // any change lands on this object.
            Utilerias.ERemoveDiagonals(this);
        }

        #endregion Métodos que migraron de Dramelin
    }
    #endregion Generales
}

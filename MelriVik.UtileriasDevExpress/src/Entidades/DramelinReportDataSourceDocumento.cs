/*
 * Gathers everything a document report prints and hands it to DevExpress. AsignarDataSource
 * registers this class with an ObjectDataSource and passes named parameters, either the token,
 * session and requested-report IDs or a JSON snapshot. When the report renders, DevExpress builds
 * a new instance and calls the ObtenerDataSource overload whose parameter names match. The ID
 * overload loads the company and warehouse, then branches on the document type to fill the
 * document, its lines, the client and related records; the JSON overload copies a deserialized
 * snapshot. An Initialize handler attached at the same time writes an encoded document reference
 * into the report's barcode.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.UI;
using MelriVik.UtileriasDevExpress.Interfaces;
using IdeaTransferContPAQi;
using IxdeRex;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Interfaces;
using IxdeRex.LogicaNegocios;
using IxdeRex.LogicaNegocios.Sincronizaciones.Comercial;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    /// <summary>
    /// Implements the generic interface with itself as T, which satisfies the base method's
    /// constraint and makes this class the type the report binds to.
    /// </summary>
    public class DramelinReportDataSourceDocumento : DramelinReportDataSourceBase, IDramelinReportDataSource<DramelinReportDataSourceDocumento>, IDramelinReportDataSource2, ICloneable
    {
        /// <summary>
        /// These properties are the fields that report bands bind to; a given document type fills
        /// only some of them, and the rest stay null.
        /// </summary>
        public EEmpresa Empresa { get; set; }
        public EAlmacenImprimir Almacen { get; set; }
        public EClienteImprimir Cliente { get; set; }
        public IPrintableDocumento Documento { get; set; }
        public IEnumerable<IPrintableDetalleDocumento> DetalleDocumento { get; set; }
        public IEnumerable<IPrintableDetalleDocumentoImpuestos> ImpuestosDocumento { get; set; }
        public ECajaImprimir Caja { get; set; }
        public EVendedorImprimir Vendedor { get; set; }
        public EVendedorImprimir Cajero { get; set; }
        public IEnumerable<EPagoTerminalBancaria> PagosTerminalesBancarias { get; set; }
        public IEnumerable<EPagoImprimir> Pagos { get; set; }
        /// <summary>
        /// NotaCredito, ReciboHonorarios, FacturaGlobal and Cotizacion hold the same object as
        /// Documento for their document type, exposed with the concrete type so type-specific
        /// fields can be bound.
        /// </summary>
        public ENotaCreditoImprimir NotaCredito { get; set; }
        public EPedidoReciboHonorariosImprimir ReciboHonorarios { get; set; }
        public EFacturaImprimir FacturaGlobal { get; set; }
        public IEnumerable<EDetalleFacturaGlobalImprimir> FacturaGlobalDetalles { get; set; }
        public ECotizacion Cotizacion { get; set; }
        /// <summary>
        /// The parameterless constructor is needed by the new() constraint in the base class and by
        /// ObjectConstructorInfo.Default, which creates the instance before ObtenerDataSource is
        /// called.
        /// </summary>
        public DramelinReportDataSourceDocumento()
        {

        }
        /// <summary>
        /// Parameter names here must match the names AsignarDataSource passes to the
        /// ObjectDataSource; results go into a fresh instance, not into this one.
        /// </summary>
        public DramelinReportDataSourceDocumento ObtenerDataSource(int IdLicencia, string NickName, int IdUsuario, int IdEmpresaSesion, long IdSesionUsuario, int IdEmpresa, int IdAlmacen, int IdDocumento, string TipoDocumento)
        {
            DramelinReportDataSourceDocumento DataSource = new DramelinReportDataSourceDocumento();
            try
            {
                // The token and the loaded session are passed to every business-logic call below.
                EToken Token = new EToken(IdLicencia, IdUsuario, IdEmpresaSesion, NickName);
                ESesion Sesion = LNSesiones.ObtenerSesion(Token, IdSesionUsuario);
                DataSource.Empresa = LNEmpresa.Obtener(Token, Sesion, IdEmpresa, true);
                DataSource.Almacen = LNAlmacen.ObtenerImprimir(Token, Sesion, IdAlmacen);

                // Upper-casing makes the match case-insensitive, so venta-documento selects the
                // first case; a type with no matching case leaves only Empresa and Almacen filled.
                switch (TipoDocumento.ToUpper())
                {
                    case "VENTA-DOCUMENTO":
                        EPedido Pedido = LNPedido.ObtenerPedido(Token, Sesion, IdDocumento);
                        DataSource.Documento = Pedido;
                        IPrintableDocumento intbl = DataSource.Documento;
                        // A print time equal to MinValue is treated as unset, so
                        // ActualizarFechaHoraImpresion is called and its return value is used;
                        // otherwise the stored time is kept. intbl refers to the same object as
                        // Pedido.
                        intbl.FechaHoraImpresion = DataSource.Documento.FechaHoraImpresion != DateTime.MinValue ? DataSource.Documento.FechaHoraImpresion : LNPedido.ActualizarFechaHoraImpresion(Token, Sesion, IdDocumento);
                        DataSource.DetalleDocumento = LNDetallePedido.ObtenerDetallePedidoParaImprimir(Token, Sesion, IdDocumento);
                        DataSource.ImpuestosDocumento = LNDetallePedidoImpuesto.ObtenerImprimir(Token, Sesion, IdDocumento);
                        // Cajero is looked up from the register's own IdVendedor, which can differ
                        // from the order's Vendedor; if no register is found, Cajero stays null.
                        DataSource.Caja = LNCaja.ObtenerImprimir(Token, Sesion, Pedido.Caja.IdCaja);
                        if (DataSource.Caja != null)
                        {
                            DataSource.Cajero = LNVendedor.ObtenerImprimir(Token, Sesion, DataSource.Caja.IdVendedor);
                        }
                        DataSource.Vendedor = LNVendedor.ObtenerImprimir(Token, Sesion, Pedido.Vendedor.IdVendedor);
                        DataSource.PagosTerminalesBancarias = LNPagosTerminalesBancarias.Obtener(Token, Sesion, IdDocumento, (int)ETipoDocumentoPOS.Venta);
                        DataSource.Pagos = LNPagos.ObtenerImprimir(Token, Sesion, IdDocumento);
                        DataSource.Cliente = LNCliente.ObtenerImprimir(Token, Sesion, Pedido.Cliente.IdCliente);
                        // Credit data is fetched only when the Transfer connection check succeeds,
                        // and the licence that check outputs is passed into the credit validation.
                        if (LNConfiguracion.ValidarConexionTransfer(Token, Sesion, DataSource.Empresa, out LicenciaIdeaTransfer licenciaCliente).Exito)
                        {
                            (int diasCredito, string mensajeCredito) = IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Documentos.ValidaCreditoCliente(Token, Sesion, DataSource.Cliente.IdCliente, licenciaCliente, DataSource.Documento.ImporteTotal);
                            DataSource.Cliente.MensajeCredito = mensajeCredito;
                            DataSource.Cliente.DiasCredito = diasCredito;
                            if (mensajeCredito != "")
                            {
                                // A message that starts with 1 and is at least two characters long
                                // gets a due date: with diasCredito 30 it is FechaHoraAlta plus 30
                                // days. Other messages keep only the text and the days.
                                if (mensajeCredito.Substring(0, 1) == "1" && mensajeCredito.Length >= 2)
                                {
                                    DataSource.Cliente.FechaVencimientoCredito = DataSource.Documento.FechaHoraAlta.AddDays(diasCredito);
                                }
                            }
                        }
                        break;
                    case "NOTACREDITO-DOCUMENTO":
                        ENotaCreditoImprimir NotaCredito = LNNotasCredito.ObtenerNotaCreditoImprimir(Token, Sesion, IdDocumento);
                        // Detail lines come from the note's own IdDocumento rather than the
                        // requested ID, and every line's product name and description are replaced
                        // by a fixed billing-services label.
                        List<EDetallePedidoImprimir> DetalleDocumento = LNDetallePedido.ObtenerDetallePedidoParaImprimir(Token, Sesion, NotaCredito.IdDocumento);
                        foreach (EDetallePedidoImprimir detalle in DetalleDocumento)
                        {
                            detalle.Producto.Producto = "Servicios de Facturación";
                            detalle.Producto.Descripcion = "Servicios de Facturación";
                        }
                        DataSource.Documento = NotaCredito;
                        DataSource.DetalleDocumento = DetalleDocumento;
                        DataSource.NotaCredito = NotaCredito;
                        DataSource.Cliente = LNCliente.ObtenerImprimir(Token, Sesion, NotaCredito.Cliente.IdCliente);
                        break;
                    case "GLOBAL-DOCUMENTO":
                        EFacturaImprimir Factura = LNFacturas.ObtenerImprimir(Token, Sesion, IdDocumento);
                        List<EDetalleFacturaGlobalImprimir> FacturaGlobalDetalles = LNFacturas.ObtenerDetalleFacturaGlobalImprimir(Token, Sesion, IdDocumento);
                        // The stored client is loaded, but its RFC and name are then overwritten
                        // with the generic general-public values, and every detail line's product
                        // is replaced by a plain sale label.
                        EClienteImprimir ClientePublicoGeneral = LNCliente.ObtenerImprimir(Token, Sesion, Factura.Cliente.IdCliente);
                        foreach (EDetalleFacturaGlobalImprimir detalle in FacturaGlobalDetalles)
                        {
                            detalle.Producto = new EProductoDetalle() { Descripcion = "Venta", Producto = "Venta" };
                        }
                        ClientePublicoGeneral.RFC = "XAXX010101000";
                        ClientePublicoGeneral.RazonSocial = "PUBLICO EN GENERAL";
                        DataSource.Documento = Factura;
                        DataSource.DetalleDocumento = FacturaGlobalDetalles;
                        DataSource.Cliente = ClientePublicoGeneral;
                        DataSource.FacturaGlobal = Factura;
                        DataSource.FacturaGlobalDetalles = FacturaGlobalDetalles;
                        break;
                    case "RECIBOHONORARIOS-DOCUMENTO":
                        EPedidoReciboHonorariosImprimir RecibosHonorarios = LNRecibosHonorarios.ObtenerPedidoRecibosHonorariosImprimir(Token, Sesion, IdDocumento);
                        DataSource.Documento = RecibosHonorarios;
                        DataSource.DetalleDocumento = LNDetallePedido.ObtenerDetallePedidoParaImprimir(Token, Sesion, IdDocumento);
                        DataSource.Cliente = LNCliente.ObtenerImprimir(Token, Sesion, RecibosHonorarios.Cliente.IdCliente);
                        DataSource.ReciboHonorarios = RecibosHonorarios;
                        break;
                    case "REP-DOCUMENTO":
                        ERecepcionPagoImprimir RecepcionPagos = LNRecepcionPagos.ObtenerRecepcionPagoImprimir(Token, Sesion, IdDocumento);
                        DataSource.Documento = RecepcionPagos;
                        // A payment receipt has no item lines, so one synthetic line is built:
                        // quantity 1, unit price and subtotal from the receipt's SubTotal, and
                        // Importe from its ImporteTotal.
                        DataSource.DetalleDocumento = new List<EDetallePedidoImprimir>()
                        {
                            new EDetallePedidoImprimir()
                            {
                                Cantidad = 1,
                                Producto = new EProductoDetalle(){Producto = "Pago", Descripcion = "Pago", ClaveUnidadSAT = "ACT"},
                                PrecioUnitario = RecepcionPagos.SubTotal,
                                SubTotal = RecepcionPagos.SubTotal,
                                Importe = RecepcionPagos.ImporteTotal
                            }
                        };
                        DataSource.Cliente = LNCliente.ObtenerImprimir(Token, Sesion, RecepcionPagos.Cliente.IdCliente);
                        break;
                    case "COTIZACION":
                        ECotizacion Cotizacion = LNCotizaciones.ObtenerCotizacion(Token, Sesion, IdDocumento);
                        DataSource.Documento = Cotizacion;
                        DataSource.Cotizacion = Cotizacion;
                        DataSource.DetalleDocumento = LNDetalleCotizacion.ObtenerDetalleCotizacionParaImprimir(Token, Sesion, IdDocumento);
                        DataSource.ImpuestosDocumento = LNDetalleCotizacionImpuesto.ObtenerImprimir(Token, Sesion, IdDocumento);
                        // A quote may have no register; Caja and Cajero are loaded only when
                        // IdCaja has a value and the register is found.
                        if (Cotizacion.IdCaja.HasValue)
                        {
                            DataSource.Caja = LNCaja.ObtenerImprimir(Token, Sesion, Cotizacion.IdCaja.Value);
                            if (DataSource.Caja != null)
                            {
                                DataSource.Cajero = LNVendedor.ObtenerImprimir(Token, Sesion, DataSource.Caja.IdVendedor);
                            }
                        }
                        DataSource.Vendedor = LNVendedor.ObtenerImprimir(Token, Sesion, Cotizacion.Vendedor.IdVendedor);
                        DataSource.Cliente = LNCliente.ObtenerImprimir(Token, Sesion, Cotizacion.Cliente.IdCliente);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the licence and are not rethrown, so the report
                // receives whatever was filled before the failure, possibly only Empresa and
                // Almacen.
                IxdeRex.Error.RegistraExcepcion(IdLicencia, null, ex, "DramelinReportDatsourceDocumento.cs");
            }
            return DataSource;
        }
        /// <summary>
        /// Rebuilds the data from a JSON snapshot instead of the database; the parameter name must
        /// equal the one that AsignarDataSource(Reporte, json) registers.
        /// </summary>
        public DramelinReportDataSourceDocumento ObtenerDataSource(string JsonDramelinReportDataSourceDocumento)
        {
            DramelinReportDataSourceDocumento DataSource = new DramelinReportDataSourceDocumento();
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            // TypeNameHandling.Auto lets the JSON carry $type names for interface-typed members
            // such as Documento and DetalleDocumento, and the serialization binder decides which
            // named types may be resolved.
            jsonSettings.TypeNameHandling = TypeNameHandling.Auto;
            jsonSettings.SerializationBinder = new DramelinReportDataSourceCFDI.BinderTiposPermitidos();
            DramelinReportDataSourceDocumento dataSourceDeserializado = JsonConvert.DeserializeObject<DramelinReportDataSourceDocumento>(JsonDramelinReportDataSourceDocumento, jsonSettings);
            // Every public property is copied from the deserialized object into a new instance, so
            // a property added to the class must also be copied here.
            DataSource.Empresa = dataSourceDeserializado.Empresa;
            DataSource.Almacen = dataSourceDeserializado.Almacen;
            DataSource.Cliente = dataSourceDeserializado.Cliente;
            DataSource.Documento = dataSourceDeserializado.Documento;
            DataSource.DetalleDocumento = dataSourceDeserializado.DetalleDocumento;
            DataSource.ImpuestosDocumento = dataSourceDeserializado.ImpuestosDocumento;
            DataSource.Caja = dataSourceDeserializado.Caja;
            DataSource.Vendedor = dataSourceDeserializado.Vendedor;
            DataSource.Cajero = dataSourceDeserializado.Cajero;
            DataSource.PagosTerminalesBancarias = dataSourceDeserializado.PagosTerminalesBancarias;
            DataSource.Pagos = dataSourceDeserializado.Pagos;
            DataSource.NotaCredito = dataSourceDeserializado.NotaCredito;
            DataSource.ReciboHonorarios = dataSourceDeserializado.ReciboHonorarios;
            DataSource.FacturaGlobal = dataSourceDeserializado.FacturaGlobal;
            DataSource.FacturaGlobalDetalles = dataSourceDeserializado.FacturaGlobalDetalles;
            DataSource.Cotizacion = dataSourceDeserializado.Cotizacion;
            return DataSource;
        }
        public DramelinReportDataSourceDocumento ObtenerDataSource(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
        {
            // Adapter from token, session and requested report: any null object yields 0 or empty
            // values, and an empty TipoDocumento matches no case, so only the company and
            // warehouse lookups run with those IDs.
            return ObtenerDataSource(Token?.IdLicencia ?? 0, Token?.NickName ?? "", Token?.IdUsuario ?? 0, Sesion?.IdEmpresa ?? 0, Sesion?.IdSesion ?? 0, ReporteSolicitado?.IdEmpresa ?? 0, ReporteSolicitado?.IdAlmacen ?? 0, ReporteSolicitado?.IdDocumento ?? 0, ReporteSolicitado?.TipoDocumento.ToString() ?? "");
        }
        public void AsignarDataSource(EToken Token, ESesion Sesion, DramelinXtraReport Reporte)
        {
            // Without both a token and a session nothing is registered, and the report keeps its
            // current data source.
            if (Token != null && Sesion != null)
            {
                // Adds a hidden RegistrosEliminados boolean parameter, defaulting to true, only
                // when the report does not already define one, so an existing parameter and its
                // value are kept.
                if (Reporte.Parameters["RegistrosEliminados"] == null)
                {
                    DevExpress.XtraReports.Parameters.Parameter ParameterRegistrosEliminados = new DevExpress.XtraReports.Parameters.Parameter()
                    {
                        Name = "RegistrosEliminados",
                        Type = typeof(bool),
                        Visible = false,
                        Value = true,
                        Description = "Imprimir Registros Eliminados"
                    };
                    Reporte.Parameters.Add(ParameterRegistrosEliminados);
                }
                
                // These names and types mirror the nine parameters of the ID overload of
                // ObtenerDataSource; renaming either side breaks the binding.
                List<Parameter> ParametrosFuncion = new List<Parameter>()
                {
                    new Parameter(nameof(EToken.IdLicencia), typeof(int), Token.IdLicencia),
                    new Parameter(nameof(EToken.NickName), typeof(string), Token.NickName),
                    new Parameter(nameof(EToken.IdUsuario), typeof(int), Token.IdUsuario),
                    new Parameter("IdEmpresaSesion", typeof(int), Sesion.IdEmpresa),
                    new Parameter("IdSesionUsuario", typeof(long), Sesion.IdSesion),
                    new Parameter(nameof(ESolicitarReporte.IdEmpresa), typeof(int), Reporte.ReporteSolicitado.IdEmpresa),
                    new Parameter(nameof(ESolicitarReporte.IdAlmacen), typeof(int), Reporte.ReporteSolicitado.IdAlmacen),
                    new Parameter(nameof(ESolicitarReporte.IdDocumento), typeof(int), Reporte.ReporteSolicitado.IdDocumento),
                    new Parameter(nameof(ESolicitarReporte.TipoDocumento), typeof(string), Reporte.ReporteSolicitado.TipoDocumento.ToString())
                };
                // The base method builds the ObjectDataSource and the watermark; the Initialize
                // handler is attached afterwards to fill the barcode.
                AsignarDataSource<DramelinReportDataSourceDocumento>(ParametrosFuncion, Reporte);
                Reporte.Initialize += Reporte_Initialize;
            }
        }
        public void AsignarDataSource(DramelinXtraReport Reporte, string JsonDramelinReportDataSourceDocumento)
        {
            // Blank or whitespace JSON skips registration entirely and leaves the report
            // unchanged.
            if (!string.IsNullOrWhiteSpace(JsonDramelinReportDataSourceDocumento))
            {
                List<Parameter> ParametrosFuncion = new List<Parameter>()
                {
                    new Parameter(nameof(JsonDramelinReportDataSourceDocumento), typeof(string), JsonDramelinReportDataSourceDocumento)
                };
                AsignarDataSource<DramelinReportDataSourceDocumento>(ParametrosFuncion, Reporte);
                Reporte.Initialize += Reporte_Initialize;
            }
        }
        /// <summary>
        /// SE ASIGNA PARA CUANDO SE INICIALICE EL REPORTE SE AGREGUE EL CODIGO DE BARRAS
        /// </summary>
        private void Reporte_Initialize(object sender, InitializeEventArgs e)
        {
            DramelinXtraReport Reporte = (DramelinXtraReport)sender;
            if (Reporte != null && e.BarCode != null)
            {
                // The sender's ReporteSolicitado is turned into a document reference, and when
                // that reference is non-null, LNReportes.Cifrar produces the barcode text;
                // otherwise the barcode is left as it was.
                EReferenciaDocumento ReferenciaDocumento = LNReportes.ToReferenciaDocumento(Reporte.ReporteSolicitado);
                if (ReferenciaDocumento != null) e.BarCode.Text = LNReportes.Cifrar(ReferenciaDocumento);
            }
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the same Empresa, Documento
        /// and list instances with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        /// <summary>
        /// Typed counterpart of Clone, producing the same shallow copy.
        /// </summary>
        public DramelinReportDataSourceDocumento Clonar()
        {
            return (DramelinReportDataSourceDocumento)MemberwiseClone();
        }
    }
}

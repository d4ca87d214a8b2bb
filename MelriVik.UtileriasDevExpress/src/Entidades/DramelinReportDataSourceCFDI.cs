/*
 * Assembles the data behind a printed CFDI electronic-invoice report: company, warehouse, client,
 * the document with its lines and taxes, and the stamped CFDI parsed from its stored XML. Data
 * arrives either through the business layer, keyed by session identifiers and a document-type
 * string, or from a JSON copy of a whole data source. The AsignarDataSource overloads hand the
 * base class parameter lists whose names and types mirror those two ObtenerDataSource overloads.
 * They also hook the report's Initialize event so a barcode is filled with an encrypted reference
 * to the requested document. Deserialization is limited by a nested binder to primitives, generic
 * collections and this project's types.
 */
using System;
using System.Collections.Generic;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    /// <summary>
    /// An instance of this class acts as a factory: every ObtenerDataSource returns a new instance
    /// and never fills this one.
    /// </summary>
    public class DramelinReportDataSourceCFDI : DramelinReportDataSourceBase, Interfaces.IDramelinReportDataSource<DramelinReportDataSourceCFDI>, Interfaces.IDramelinReportDataSource2, ICloneable
    {
        public IxdeRex.Entidades.EEmpresa Empresa { get; set; }
        public IxdeRex.Entidades.EAlmacenImprimir Almacen { get; set; }
        public IxdeRex.Entidades.EClienteImprimir Cliente { get; set; }

        /// <summary>
        /// Holds whichever record the type string selected (EPedido, ENotaCreditoImprimir,
        /// EFacturaImprimir, EPedidoReciboHonorariosImprimir or ERecepcionPagoImprimir); all but
        /// the sale are also stored in their own typed property below.
        /// </summary>
        public IxdeRex.Entidades.Interfaces.IPrintableDocumento Documento { get; set; }
        public IEnumerable<IxdeRex.Entidades.Interfaces.IPrintableDetalleDocumento> DetalleDocumento { get; set; }
        public IEnumerable<IxdeRex.Entidades.Interfaces.IPrintableDetalleDocumentoImpuestos> ImpuestosDocumento { get; set; }

        /// <summary>
        /// Caja, Vendedor and Cajero are filled only for "VENTA-CFDI"; Cajero stays null when no
        /// cash register is found.
        /// </summary>
        public IxdeRex.Entidades.ECajaImprimir Caja { get; set; }
        public IxdeRex.Entidades.EVendedorImprimir Vendedor { get; set; }
        public IxdeRex.Entidades.EVendedorImprimir Cajero { get; set; }

        /// <summary>
        /// Bank-terminal payments and other payments are loaded only for sales.
        /// </summary>
        public IEnumerable<IxdeRex.Entidades.EPagoTerminalBancaria> PagosTerminalesBancarias { get; set; }
        public IEnumerable<IxdeRex.Entidades.EPagoImprimir> Pagos { get; set; }
        
        public IxdeRex.LogicaNegocios.CFDI.ComprobanteCFDI ComprobanteCFDI { get; set; }
        /// <summary>
        /// Set only for "REP-CFDI", taken from the parsed comprobante rather than loaded
        /// separately.
        /// </summary>
        public IxdeRex.LogicaNegocios.CFDI.ReciboElectronicoDePagos20 REP { get; set; }

        public IxdeRex.Entidades.ENotaCreditoImprimir NotaCredito { get; set; }
        public IxdeRex.Entidades.EPedidoReciboHonorariosImprimir ReciboHonorarios { get; set; }

        public IxdeRex.Entidades.EFacturaImprimir FacturaGlobal { get; set; }
        public IEnumerable<IxdeRex.Entidades.EDetalleFacturaGlobalImprimir> FacturaGlobalDetalles { get; set; }

        /// <summary>
        /// Being the only constructor, this is the one Newtonsoft uses when DeserializeObject
        /// creates the instance.
        /// </summary>
        public DramelinReportDataSourceCFDI()
        {
           
        }

        public DramelinReportDataSourceCFDI ObtenerDataSource(int IdLicencia, string NickName, int IdUsuario, int IdEmpresaSesion, long IdSesionUsuario,
            int IdEmpresa, int IdAlmacen, int IdDocumento, string TipoDocumento)
        {
            DramelinReportDataSourceCFDI dataSource = new DramelinReportDataSourceCFDI();
            try
            {
                // The token and the session loaded from it are passed to every business-layer call
                // below.
                IxdeRex.Entidades.EToken token = new IxdeRex.Entidades.EToken(IdLicencia, IdUsuario, IdEmpresaSesion, NickName);
                IxdeRex.Entidades.ESesion sesion = IxdeRex.LogicaNegocios.LNSesiones.ObtenerSesion(token, IdSesionUsuario);

                dataSource.Empresa = IxdeRex.LogicaNegocios.LNEmpresa.Obtener(token, sesion, IdEmpresa, true);
                dataSource.Almacen = IxdeRex.LogicaNegocios.LNAlmacen.ObtenerImprimir(token, sesion, IdAlmacen);

                // Upper-casing makes the match case-insensitive, so "venta-cfdi" selects the sale
                // branch; an unknown type reaches default and leaves only Empresa and Almacen set,
                // and a null type throws into the catch.
                switch (TipoDocumento.ToUpper())
                {
                    case "VENTA-CFDI":
                        // Each branch asks for the CFDI with its own ETipoDocumentoPOS, so the
                        // same IdDocumento can stand for different records depending on the type.
                        dataSource.ComprobanteCFDI = ObtenerCFDI(token, sesion, IdDocumento, IxdeRex.Entidades.ETipoDocumentoPOS.Venta);
                        dataSource.PagosTerminalesBancarias = IxdeRex.LogicaNegocios.LNPagosTerminalesBancarias.Obtener(token, sesion, IdDocumento, (int)IxdeRex.Entidades.ETipoDocumentoPOS.Venta);
                        dataSource.Pagos = IxdeRex.LogicaNegocios.LNPagos.ObtenerImprimir(token, sesion, IdDocumento);

                        // The sale is kept typed as EPedido because its Caja, Vendedor and Cliente
                        // ids are read further down.
                        IxdeRex.Entidades.EPedido venta = IxdeRex.LogicaNegocios.LNPedido.ObtenerPedido(token, sesion, IdDocumento);
                        dataSource.Documento = venta;
                        //****Actualizar fecha Hora Impresion en Venta
                        if (dataSource.Documento.FechaHoraImpresion == DateTime.MinValue) dataSource.Documento.FechaHoraImpresion = IxdeRex.LogicaNegocios.LNPedido.ActualizarFechaHoraImpresion(token, sesion, IdDocumento);
                        dataSource.DetalleDocumento = IxdeRex.LogicaNegocios.LNDetallePedido.ObtenerDetallePedidoParaImprimir(token, sesion, IdDocumento);
                        dataSource.ImpuestosDocumento = IxdeRex.LogicaNegocios.LNDetallePedidoImpuesto.ObtenerImprimir(token, sesion, IdDocumento);

                        // Looked up from the sale's register id, then used to find the cashier
                        // through the register's IdVendedor.
                        dataSource.Caja = IxdeRex.LogicaNegocios.LNCaja.ObtenerImprimir(token, sesion, venta.Caja.IdCaja);
                        if (dataSource.Caja != null)
                        {
                            dataSource.Cajero = IxdeRex.LogicaNegocios.LNVendedor.ObtenerImprimir(token, sesion, dataSource.Caja.IdVendedor);
                        }
                        dataSource.Vendedor = IxdeRex.LogicaNegocios.LNVendedor.ObtenerImprimir(token, sesion, venta.Vendedor.IdVendedor);
                        dataSource.Cliente = IxdeRex.LogicaNegocios.LNCliente.ObtenerImprimir(token, sesion, venta.Cliente.IdCliente);

                        break;
                    case "NOTACREDITO-CFDI":
                        IxdeRex.Entidades.ENotaCreditoImprimir notaCredito = IxdeRex.LogicaNegocios.LNNotasCredito.ObtenerNotaCreditoImprimir(token, sesion, IdDocumento);
                        dataSource.ComprobanteCFDI = ObtenerCFDI(token, sesion, IdDocumento, IxdeRex.Entidades.ETipoDocumentoPOS.NotaCredito);
                        dataSource.Documento = notaCredito;
                        // Lines are read with the credit note's own IdDocumento, not the
                        // IdDocumento that was passed in.
                        dataSource.DetalleDocumento = IxdeRex.LogicaNegocios.LNDetallePedido.ObtenerDetallePedidoParaImprimir(token, sesion, notaCredito.IdDocumento);

                        dataSource.NotaCredito = notaCredito;
                        dataSource.Cliente = IxdeRex.LogicaNegocios.LNCliente.ObtenerImprimir(token, sesion, notaCredito.Cliente.IdCliente);
                        break;
                    case "GLOBAL-CFDI":
                        IxdeRex.Entidades.EFacturaImprimir facturaGlobal = IxdeRex.LogicaNegocios.LNFacturas.ObtenerImprimir(token, sesion, IdDocumento);
                        List<IxdeRex.Entidades.EDetalleFacturaGlobalImprimir> detalleFacturaGlobal = IxdeRex.LogicaNegocios.LNFacturas.ObtenerDetalleFacturaGlobalImprimir(token, sesion, IdDocumento);
                        IxdeRex.Entidades.EClienteImprimir cliente = IxdeRex.LogicaNegocios.LNCliente.ObtenerImprimir(token, sesion, facturaGlobal.Cliente.IdCliente);

                        // Every global-invoice line gets a new product whose description and name
                        // both read "Venta", replacing the product that was loaded.
                        foreach (IxdeRex.Entidades.EDetalleFacturaGlobalImprimir d in detalleFacturaGlobal) d.Producto = new IxdeRex.Entidades.EProductoDetalle() { Descripcion = "Venta", Producto = "Venta" };

                        // The loaded client object is changed in place, so the report shows these
                        // fixed RFC and name values instead of the stored ones.
                        cliente.RFC = "XAXX010101000";
                        cliente.RazonSocial = "PUBLICO EN GENERAL";

                        dataSource.ComprobanteCFDI = ObtenerCFDI(token, sesion, IdDocumento, IxdeRex.Entidades.ETipoDocumentoPOS.FacturaGlobal);
                        dataSource.Documento = facturaGlobal;
                        dataSource.DetalleDocumento = detalleFacturaGlobal;
                        dataSource.Cliente = cliente;

                        dataSource.FacturaGlobal = facturaGlobal;
                        // The same list instance backs both DetalleDocumento and
                        // FacturaGlobalDetalles, so a change made through one is seen through the
                        // other.
                        dataSource.FacturaGlobalDetalles = detalleFacturaGlobal;
                        break;
                    case "RECIBOHONORARIOS-CFDI":
                        IxdeRex.Entidades.EPedidoReciboHonorariosImprimir pedidoReciboHonorarios = IxdeRex.LogicaNegocios.LNRecibosHonorarios.ObtenerPedidoRecibosHonorariosImprimir(token, sesion, IdDocumento);
                        dataSource.ComprobanteCFDI = ObtenerCFDI(token, sesion, IdDocumento, IxdeRex.Entidades.ETipoDocumentoPOS.ReciboHonorario);
                        dataSource.Documento = pedidoReciboHonorarios;
                        dataSource.DetalleDocumento = IxdeRex.LogicaNegocios.LNDetallePedido.ObtenerDetallePedidoParaImprimir(token, sesion, IdDocumento);
                        dataSource.Cliente = IxdeRex.LogicaNegocios.LNCliente.ObtenerImprimir(token, sesion, pedidoReciboHonorarios.Cliente.IdCliente);

                        dataSource.ReciboHonorarios = pedidoReciboHonorarios;
                        break;
                    case "REP-CFDI":
                        IxdeRex.Entidades.ERecepcionPagoImprimir recepcionPago = IxdeRex.LogicaNegocios.LNRecepcionPagos.ObtenerRecepcionPagoImprimir(token, sesion, IdDocumento);
                        dataSource.ComprobanteCFDI = ObtenerCFDI(token, sesion, IdDocumento, IxdeRex.Entidades.ETipoDocumentoPOS.REP);
                        // When no stamping record exists, this reads the field from the default
                        // comprobante that ObtenerCFDI returns.
                        dataSource.REP = dataSource.ComprobanteCFDI.ReciboElectronicoDePagos;
                        dataSource.Documento = recepcionPago;
                        // Payment receipts have no detail lines, so report bands bound to
                        // DetalleDocumento must accept null.
                        dataSource.DetalleDocumento = null;
                        dataSource.Cliente = IxdeRex.LogicaNegocios.LNCliente.ObtenerImprimir(token, sesion, recepcionPago.Cliente.IdCliente);

                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the license id and a file label instead of rethrown;
                // the caller still receives whatever was filled before the exception, for example
                // only Empresa if the warehouse lookup fails.
                IxdeRex.Error.RegistraExcepcion(IdLicencia, null, ex, "DramelinReportDatsourceCFDI.cs");
            }
            return dataSource;
        }

        private IxdeRex.LogicaNegocios.CFDI.ComprobanteCFDI ObtenerCFDI(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, int IdDocumento, IxdeRex.Entidades.ETipoDocumentoPOS TipoDocumento)
        {
            // This default is returned when no stamping record exists, so in that case the caller
            // gets a non-null comprobante rather than null.
            IxdeRex.LogicaNegocios.CFDI.ComprobanteCFDI comprobanteCFDI = new IxdeRex.LogicaNegocios.CFDI.ComprobanteCFDI("F2");
            IxdeRex.Entidades.EBitacoraTimbrado bitacoraTimbrado = IxdeRex.LogicaNegocios.LNBitacoraTimbrado.Obtener(Token, Sesion, IdDocumento, TipoDocumento);

            // A record counts only when it exists and has a positive id; zero or a missing record
            // keeps the default.
            if (bitacoraTimbrado != null && bitacoraTimbrado.IdBitacoraTimbrado > 0)
            {
                List<string> mensajes = new List<string>();
                // The parser's messages are collected into a local list and then discarded.
                comprobanteCFDI = IxdeRex.LogicaNegocios.CFDI.LNCFDI.GetComprobanteFromXML(bitacoraTimbrado.TextoXmlTimbrado, mensajes);
            }
            return comprobanteCFDI;
        }

        public DramelinReportDataSourceCFDI ObtenerDataSource(string JsonDramelinReportDataSourceCFDI)
        {
            DramelinReportDataSourceCFDI dataSource = new DramelinReportDataSourceCFDI();

            // TypeNameHandling.Auto honours "$type" names in the JSON where the declared type
            // differs, as for the interface-typed Documento; the binder decides which of those
            // names may be resolved.
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings()
            {
                TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto,
                SerializationBinder = new BinderTiposPermitidos()
            };

            // The JSON must describe an object; the text "null" yields a null dsCFDI and the
            // copying below throws, outside any catch.
            DramelinReportDataSourceCFDI dsCFDI = Newtonsoft.Json.JsonConvert.DeserializeObject<DramelinReportDataSourceCFDI>(JsonDramelinReportDataSourceCFDI, settings);
            // Each property this class declares is copied onto a fresh instance; references are
            // shared with the discarded dsCFDI, not duplicated.
            dataSource.Empresa = dsCFDI.Empresa;
            dataSource.Almacen = dsCFDI.Almacen;
            dataSource.Cliente = dsCFDI.Cliente;

            dataSource.Documento = dsCFDI.Documento;
            dataSource.DetalleDocumento = dsCFDI.DetalleDocumento;
            dataSource.ImpuestosDocumento = dsCFDI.ImpuestosDocumento;

            dataSource.Caja = dsCFDI.Caja;
            dataSource.Vendedor = dsCFDI.Vendedor;
            dataSource.Cajero = dsCFDI.Cajero;

            dataSource.PagosTerminalesBancarias = dsCFDI.PagosTerminalesBancarias;
            dataSource.Pagos = dsCFDI.Pagos;

            dataSource.ComprobanteCFDI = dsCFDI.ComprobanteCFDI;
            dataSource.REP = dsCFDI.REP;
            dataSource.NotaCredito = dsCFDI.NotaCredito;

            dataSource.ReciboHonorarios = dsCFDI.ReciboHonorarios;
            dataSource.FacturaGlobal = dsCFDI.FacturaGlobal;
            dataSource.FacturaGlobalDetalles = dsCFDI.FacturaGlobalDetalles;


            return dataSource;
        }

        public DramelinReportDataSourceCFDI ObtenerDataSource(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, IxdeRex.Entidades.ESolicitarReporte ReporteSolicitado)
        {
            // Missing inputs fall back to 0 and ""; a null request gives TipoDocumento "", which
            // reaches the default branch and loads only company and warehouse.
            return ObtenerDataSource(Token?.IdLicencia ?? 0, Token?.NickName ?? "", Token?.IdUsuario ?? 0, Sesion?.IdEmpresa ?? 0, Sesion?.IdSesion ?? 0, ReporteSolicitado?.IdEmpresa ?? 0, ReporteSolicitado?.IdAlmacen ?? 0, ReporteSolicitado?.IdDocumento ?? 0, ReporteSolicitado?.TipoDocumento.ToString() ?? "");
        }

        public void AsignarDataSource(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, DramelinXtraReport Reporte)
        {
            if (Token != null && Sesion != null)
            {
                // Names and types mirror the parameters of the first ObtenerDataSource overload
                // one by one, including long for IdSesionUsuario, so renaming either side breaks
                // the correspondence.
                List<DevExpress.DataAccess.ObjectBinding.Parameter> parameters = new List<DevExpress.DataAccess.ObjectBinding.Parameter>()
                {
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdLicencia", typeof(int), Token.IdLicencia),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("NickName", typeof(string), Token.NickName),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdUsuario", typeof(int), Token.IdUsuario),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdEmpresaSesion", typeof(int), Sesion.IdEmpresa),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdSesionUsuario", typeof(long), Sesion.IdSesion),

                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdEmpresa", typeof(int), Reporte.ReporteSolicitado.IdEmpresa),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdAlmacen", typeof(int), Reporte.ReporteSolicitado.IdAlmacen),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdDocumento", typeof(int), Reporte.ReporteSolicitado.IdDocumento),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("TipoDocumento", typeof(string), Reporte.ReporteSolicitado.TipoDocumento.ToString()) 
                };
                base.AsignarDataSource<DramelinReportDataSourceCFDI>(parameters, Reporte);
                // Each call adds another subscription, so calling this twice on the same report
                // runs the barcode handler twice.
                Reporte.Initialize += Reporte_Initialize;
            }
        }

        public void AsignarDataSource(DramelinXtraReport Reporte, string JsonDramelinReportDataSourceCFDI)
        {
            // Blank JSON leaves the report with no data source and no barcode handler.
            if (!string.IsNullOrWhiteSpace(JsonDramelinReportDataSourceCFDI))
            {
                // The single parameter name matches the argument of the JSON overload of
                // ObtenerDataSource.
                List<DevExpress.DataAccess.ObjectBinding.Parameter> parameters = new List<DevExpress.DataAccess.ObjectBinding.Parameter>()
                {
                    new DevExpress.DataAccess.ObjectBinding.Parameter("JsonDramelinReportDataSourceCFDI", typeof(string), JsonDramelinReportDataSourceCFDI),
                };
                base.AsignarDataSource<DramelinReportDataSourceCFDI>(parameters, Reporte);
                Reporte.Initialize += Reporte_Initialize;
            }
        }

        private void Reporte_Initialize(object sender, InitializeEventArgs e)
        {
            // The direct cast throws if the sender is another type; the null check covers only a
            // null sender.
            DramelinXtraReport d = (DramelinXtraReport)sender;
            // The barcode text is set only when the report has a barcode and the request converts
            // to a document reference; otherwise it keeps its previous text.
            if (d != null && e.BarCode != null)
            {
                IxdeRex.Entidades.EReferenciaDocumento referenciaDocumento = IxdeRex.LogicaNegocios.LNReportes.ToReferenciaDocumento(d.ReporteSolicitado);
                if (referenciaDocumento != null) e.BarCode.Text = IxdeRex.LogicaNegocios.LNReportes.Cifrar(referenciaDocumento);
            }
        }

        /// <summary>
        /// Both clones are shallow: the copy shares the same entities, collections and comprobante
        /// as the original.
        /// </summary>
        public object Clone() { return this.MemberwiseClone(); }
        public DramelinReportDataSourceCFDI Clonar() { return (DramelinReportDataSourceCFDI)this.MemberwiseClone(); }

        /// <summary>
        /// Called by Newtonsoft for each type name read from the JSON; default resolution runs
        /// first, and any result outside the permitted set stops deserialization.
        /// </summary>
        internal class BinderTiposPermitidos : Newtonsoft.Json.Serialization.DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type tipo = base.BindToType(assemblyName, typeName);
                // The exception names the requested type and ends deserialization, so no instance
                // of a rejected type is created.
                if (!EsTipoPermitido(tipo)) throw new Newtonsoft.Json.JsonSerializationException("Tipo no permitido: " + typeName);
                return tipo;
            }

            private static bool EsTipoPermitido(Type tipo)
            {
                // Arrays are judged by element type; primitives, string, decimal and DateTime
                // pass, while other framework types such as Guid or TimeSpan fall through to the
                // project check and fail.
                if (tipo == null) return false;
                if (tipo.IsArray) return EsTipoPermitido(tipo.GetElementType());
                if (tipo.IsPrimitive || tipo == typeof(string) || tipo == typeof(decimal) || tipo == typeof(DateTime)) return true;
                // A generic type needs a definition from System.Collections.Generic or the
                // project, plus every argument permitted recursively: List<EPagoImprimir> passes,
                // while Nullable<int> fails because its definition lives in System.
                if (tipo.IsGenericType)
                {
                    Type definicion = tipo.GetGenericTypeDefinition();
                    bool definicionPermitida = definicion.Namespace == "System.Collections.Generic" || EsTipoDelProyecto(definicion);
                    if (!definicionPermitida) return false;
                    foreach (Type argumento in tipo.GetGenericArguments()) if (!EsTipoPermitido(argumento)) return false;
                    return true;
                }
                return EsTipoDelProyecto(tipo);
            }

            // The data sources, the entities and the CFDI classes are the only types of the project that the JSON may name.
            private static bool EsTipoDelProyecto(Type tipo)
            {
                // The data-source and entity assemblies are accepted whole, but the CFDI assembly
                // only within ComprobanteCFDI's namespace.
                return tipo.Assembly == typeof(DramelinReportDataSourceCFDI).Assembly || tipo.Assembly == typeof(IxdeRex.Entidades.EEmpresa).Assembly
                    || (tipo.Assembly == typeof(IxdeRex.LogicaNegocios.CFDI.ComprobanteCFDI).Assembly && tipo.Namespace == typeof(IxdeRex.LogicaNegocios.CFDI.ComprobanteCFDI).Namespace);
            }
        }
    }
}

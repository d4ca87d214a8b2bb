/*
 * Builds the object a ticket report binds to, either by loading a sale, order, return, quote or
 * payment receipt and its related records through the business layer, or by rebuilding it from
 * JSON that carries type names. Both AsignarDataSource overloads hand the report named parameters
 * whose names and types match the parameters of one of the ObtenerDataSource overloads: session
 * and request identifiers, or the single JSON string. Before JSON is deserialized, every "$type"
 * entry in it is checked against a short list of accepted assemblies and system types. The
 * session-based binding also adds a hidden report parameter and hooks the report's Initialize
 * event to put an encrypted document reference into the barcode.
 */
using MelriVik.UtileriasDevExpress.Entidades;
using MelriVik.UtileriasDevExpress.Interfaces;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Interfaces;
using IxdeRex.LogicaNegocios;
using IxdeRex.LogicaNegocios.Sincronizaciones.Comercial;
using IdeaTransferContPAQi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    public class DramelinReportDataSourceTicket : DramelinReportDataSourceBase, IDramelinReportDataSource<DramelinReportDataSourceTicket>, IDramelinReportDataSource2, ICloneable
    {
        /// <summary>
        /// Company loaded with the flag true; its company comes from the request, not from the
        /// session.
        /// </summary>
        public EEmpresa Empresa { get; set; }
        public EAlmacenImprimir Almacen { get; set; }
        public EClienteImprimir Cliente { get; set; }
        /// <summary>
        /// Holds an order, return, quote or payment depending on TipoDocumento, so layouts see it
        /// only through IPrintableDocumento.
        /// </summary>
        public IPrintableDocumento Documento { get; set; }
        public IEnumerable<IPrintableDetalleDocumento> DetalleDocumento { get; set; }
        public IEnumerable<IPrintableDetalleDocumentoImpuestos> ImpuestosDocumento { get; set; }
        public ECajaImprimir Caja { get; set; }
        public EVendedorImprimir Vendedor { get; set; }
        public EVendedorImprimir Cajero { get; set; }
        /// <summary>
        /// Filled only for sale, order and payment receipt tickets; it stays null for returns and
        /// quotes.
        /// </summary>
        public IEnumerable<EPagoTerminalBancaria> PagosTerminalesBancarias { get; set; }
        /// <summary>
        /// Filled only for sale and order tickets, where it also supplies the change total.
        /// </summary>
        public IEnumerable<EPagoImprimir> Pagos { get; set; }


        public DramelinReportDataSourceTicket() : base()
        {
        }

        /// <summary>
        /// Rebuilds the token from the plain identifiers and looks up the session before any data
        /// is loaded; each later call reuses that token and session.
        /// </summary>
        public DramelinReportDataSourceTicket ObtenerDataSource(int IdLicencia, string NickName, int IdUsuario, int IdEmpresaSesion, long IdSesionUsuario, int IdEmpresa, int IdAlmacen, int IdDocumento, string TipoDocumento)
        {
            DramelinReportDataSourceTicket DataSource = new DramelinReportDataSourceTicket();
            EToken Token = new EToken(IdLicencia, IdUsuario, IdEmpresaSesion, NickName);
            ESesion Sesion = LNSesiones.ObtenerSesion(Token, IdSesionUsuario);
            DataSource.Empresa = LNEmpresa.Obtener(Token, Sesion, IdEmpresa, true);
            DataSource.Almacen = LNAlmacen.ObtenerImprimir(Token, Sesion, IdAlmacen);
            // Matching ignores case, so "ticket-venta" and "TICKET-VENTA" take the same path; an
            // empty or unknown type falls to default and leaves Documento, Cliente and the details
            // unset.
            switch (TipoDocumento.ToUpperInvariant())
            {
                case "TICKET-VENTA":
                case "TICKET-PEDIDO":
                    var DatPedido = LNPedido.ObtenerPedido(Token, Sesion, IdDocumento);
                    DataSource.DetalleDocumento = LNDetallePedido.ObtenerDetallePedidoParaImprimir(Token, Sesion, IdDocumento);
                    DataSource.ImpuestosDocumento = LNDetallePedidoImpuesto.ObtenerImprimir(Token, Sesion, IdDocumento);
                    //Caja, Cajero, Vendedor y Cliente
                    DataSource.Caja = LNCaja.ObtenerImprimir(Token, Sesion, DatPedido.Caja.IdCaja);
                    // The cashier is the seller assigned to the till, so Caja must be loaded
                    // before this line.
                    DataSource.Cajero = LNVendedor.ObtenerImprimir(Token, Sesion, DataSource.Caja.IdVendedor);
                    DataSource.Vendedor = LNVendedor.ObtenerImprimir(Token, Sesion, DatPedido.Vendedor.IdVendedor);
                    DataSource.PagosTerminalesBancarias = LNPagosTerminalesBancarias.Obtener(Token, Sesion, IdDocumento, 1);
                    DataSource.Pagos = LNPagos.ObtenerImprimir(Token, Sesion, IdDocumento);
                    DataSource.Cliente = LNCliente.ObtenerImprimir(Token, Sesion, DatPedido.Cliente.IdCliente);
                    // Change is summed over all payments, e.g. payments with change 5 and 2.5 give
                    // Cambio 7.5; Pagos must already be loaded.
                    DatPedido.Cambio = DataSource.Pagos.Sum(P => P.Cambio);
                    DataSource.Documento = DatPedido;
                    // A print time already set (not DateTime.MinValue) is kept; otherwise the
                    // value returned by ActualizarFechaHoraImpresion is used, so only the first
                    // print takes the new time.
                    DataSource.Documento.FechaHoraImpresion = DataSource.Documento.FechaHoraImpresion != DateTime.MinValue ?
                              DataSource.Documento.FechaHoraImpresion : LNPedido.ActualizarFechaHoraImpresion(Token, Sesion, IdDocumento);
                    break;
                // Returns carry no payments, so Pagos and PagosTerminalesBancarias stay null.
                case "TICKET-DEVOLUCION":
                    var DatDevolucion = LNDevolucion.ObtenerDevolucion(Token, Sesion, IdDocumento);
                    DataSource.Documento = DatDevolucion;
                    DataSource.DetalleDocumento = LNDetalleDevolucion.ObtenerDetalleDevolucionParaImprimir(Token, Sesion, IdDocumento);
                    DataSource.ImpuestosDocumento = LNDetalleDevolucionImpuesto.ObtenerImprimir(Token, Sesion, IdDocumento);
                    //Caja,Cajero, Vendedor y Cliente
                    DataSource.Caja = LNCaja.ObtenerImprimir(Token, Sesion, DatDevolucion.Caja.IdCaja);
                    DataSource.Cajero = LNVendedor.ObtenerImprimir(Token, Sesion, DataSource.Caja.IdVendedor);
                    DataSource.Vendedor = LNVendedor.ObtenerImprimir(Token, Sesion, DatDevolucion.Vendedor.IdVendedor);
                    DataSource.Cliente = LNCliente.ObtenerImprimir(Token, Sesion, DatDevolucion.Cliente.IdCliente);
                    break;
                case "TICKET-COTIZACION":
                    var DatCotizacion = LNCotizaciones.ObtenerCotizacion(Token, Sesion, IdDocumento);
                    DataSource.Documento = DatCotizacion;
                    DataSource.DetalleDocumento = LNDetalleCotizacion.ObtenerDetalleCotizacionParaImprimir(Token, Sesion, IdDocumento);
                    DataSource.ImpuestosDocumento = LNDetalleCotizacionImpuesto.ObtenerImprimir(Token, Sesion, IdDocumento);
                    //Caja,Cajero, Vendedor y Cliente
                    if (DatCotizacion.IdCaja != null)
                    {
                        DataSource.Caja = LNCaja.ObtenerImprimir(Token, Sesion, (int)DatCotizacion.IdCaja);
                        if (DataSource.Caja != null)
                            DataSource.Cajero = LNVendedor.ObtenerImprimir(Token, Sesion, DataSource.Caja.IdVendedor);
                    }
                    DataSource.Vendedor = LNVendedor.ObtenerImprimir(Token, Sesion, DatCotizacion.Vendedor.IdVendedor);
                    DataSource.Cliente = LNCliente.ObtenerImprimir(Token, Sesion, DatCotizacion.Cliente.IdCliente);
                    break;
                case "TICKET-COMPPAGO":
                    var DatPago = LNPagos.ObtenerPorId(Token, Sesion, IdDocumento);
                    // The receipt's Ventas value, converted to int, names the order that supplies
                    // the till, seller, client and bank terminal payments; Documento itself is the
                    // payment.
                    var PedidoXpago = LNPedido.ObtenerPedido(Token, Sesion, Convert.ToInt32(DatPago.Ventas));
                    DataSource.Documento = DatPago;
                    //Caja, Cajero, Vendedor y Cliente
                    DataSource.Caja = LNCaja.ObtenerImprimir(Token, Sesion, PedidoXpago.Caja.IdCaja);
                    DataSource.Cajero = LNVendedor.ObtenerImprimir(Token, Sesion, DataSource.Caja.IdVendedor);
                    DataSource.Vendedor = LNVendedor.ObtenerImprimir(Token, Sesion, PedidoXpago.Vendedor.IdVendedor);
                    // Bank terminal payments are looked up by the order's id, not by the receipt's
                    // IdDocumento.
                    DataSource.PagosTerminalesBancarias = LNPagosTerminalesBancarias.Obtener(Token, Sesion, PedidoXpago.IdDocumento, 1);
                    DataSource.Cliente = LNCliente.ObtenerImprimir(Token, Sesion, PedidoXpago.Cliente.IdCliente);
                    break;
                default:
                    break;
            }
            // Valida si esta configurado el transfer para llenar datos tanto de Dias de credito y Fecha de vencimiento
            if (LNConfiguracion.ValidarConexionTransfer(Token, Sesion, DataSource.Empresa, out LicenciaIdeaTransfer licenciaContPAQ, 0, 0).Exito)
            {
                (int diasVigenciaCredito, string mensajeCredito) = IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Documentos.ValidaCreditoCliente(Token, Sesion, DataSource.Cliente.IdCliente, licenciaContPAQ, DataSource.Documento.ImporteTotal);
                DataSource.Cliente.MensajeCredito = mensajeCredito;
                DataSource.Cliente.DiasCredito = diasVigenciaCredito;
                // A due date is set only when the message is non-empty, starts with "1" and has at
                // least two characters; the empty check comes first so Substring has a character
                // to read. Example: 30 credit days put the due date 30 days after FechaHoraAlta.
                if (mensajeCredito != "" && mensajeCredito.Substring(0, 1) == "1" && mensajeCredito.Length >= 2)
                    DataSource.Cliente.FechaVencimientoCredito = DataSource.Documento.FechaHoraAlta.AddDays(diasVigenciaCredito);
            }
            return DataSource;
        }

        /// <summary>
        /// Builds the source from JSON produced with type names, for reports that carry their data
        /// rather than loading it.
        /// </summary>
        public DramelinReportDataSourceTicket ObtenerDataSource(string JsonDramelinReportDataSourceTicket)
        {
            DramelinReportDataSourceTicket JsonDataSource = new DramelinReportDataSourceTicket();
            // TypeNameHandling.All lets interface and IEnumerable properties be rebuilt into the
            // concrete types named in "$type".
            var setting = new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
            // Validation runs before DeserializeObject, so a rejected type throws before any
            // object is created.
            ValidarTiposJson(JsonDramelinReportDataSourceTicket);
            DramelinReportDataSourceTicket DataSource = Newtonsoft.Json.JsonConvert.DeserializeObject<DramelinReportDataSourceTicket>(JsonDramelinReportDataSourceTicket, setting);
            // All eleven properties are copied into a fresh instance; nothing else set on the
            // deserialized object carries over.
            JsonDataSource.Empresa = DataSource.Empresa;
            JsonDataSource.Almacen = DataSource.Almacen;
            JsonDataSource.Cliente = DataSource.Cliente;
            JsonDataSource.Documento = DataSource.Documento;
            JsonDataSource.DetalleDocumento = DataSource.DetalleDocumento;
            JsonDataSource.ImpuestosDocumento = DataSource.ImpuestosDocumento;
            JsonDataSource.Caja = DataSource.Caja;
            JsonDataSource.Vendedor = DataSource.Vendedor;
            JsonDataSource.Cajero = DataSource.Cajero;
            JsonDataSource.PagosTerminalesBancarias = DataSource.PagosTerminalesBancarias;
            JsonDataSource.Pagos = DataSource.Pagos;
            return JsonDataSource;
        }

        private static void ValidarTiposJson(string Json)
        {
            // Malformed JSON makes JToken.Parse throw; a root that is a plain value has no
            // properties to check and returns at once.
            var Raiz = JToken.Parse(Json) as JContainer;
            if (Raiz == null)
                return;
            // Walks every property at every depth, so nested and collection items are checked as
            // well.
            foreach (var Propiedad in Raiz.DescendantsAndSelf().OfType<JProperty>().Where(P => P.Name == "$type"))
            {
                // With throwOnError false, a name that cannot be resolved yields null and is
                // rejected like a type that is not allowed.
                var Tipo = Type.GetType(Propiedad.Value.ToString(), false);
                if (Tipo == null || !EsTipoPermitido(Tipo))
                    throw new JsonSerializationException($"Tipo no permitido: {Propiedad.Value}");
            }
        }

        private static bool EsTipoPermitido(Type Tipo)
        {
            // Arrays are judged by their element type, and constructed generics by their
            // definition plus each argument. Example: List<EEmpresa> passes, since List<> is an
            // accepted collection and EEmpresa lies in an accepted assembly, while
            // Dictionary<string, object> fails on object, a System type that is not a value type.
            if (Tipo.IsArray)
                return EsTipoPermitido(Tipo.GetElementType());
            if (Tipo.IsGenericType && !Tipo.IsGenericTypeDefinition)
                return EsTipoPermitido(Tipo.GetGenericTypeDefinition()) && Tipo.GetGenericArguments().All(EsTipoPermitido);
            // Any type from this class's assembly or from the assemblies of EEmpresa or
            // IPrintableDocumento is accepted.
            if (Tipo.Assembly == typeof(DramelinReportDataSourceTicket).Assembly || Tipo.Assembly == typeof(EEmpresa).Assembly || Tipo.Assembly == typeof(IPrintableDocumento).Assembly)
                return true;
            // Otherwise only string, System value types from the core library such as int, decimal
            // or DateTime, and System.Collections.Generic types from the assemblies of List<> or
            // HashSet<> pass.
            return Tipo == typeof(string)
                || (Tipo.Namespace == "System" && Tipo.IsValueType && Tipo.Assembly == typeof(object).Assembly)
                || (Tipo.Namespace == "System.Collections.Generic" && (Tipo.Assembly == typeof(List<>).Assembly || Tipo.Assembly == typeof(HashSet<>).Assembly));
        }

        /// <summary>
        /// Adapter that flattens token, session and request into the identifier overload; a null
        /// argument turns into 0 or an empty string.
        /// </summary>
        public DramelinReportDataSourceTicket ObtenerDataSource(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
        {
            return ObtenerDataSource(Token?.IdLicencia ?? 0, Token?.NickName ?? "", Token?.IdUsuario ?? 0,
                Sesion?.IdEmpresa ?? 0, Sesion?.IdSesion ?? 0, ReporteSolicitado?.IdEmpresa ?? 0, ReporteSolicitado?.IdAlmacen ?? 0,
                ReporteSolicitado?.IdDocumento ?? 0, ReporteSolicitado?.TipoDocumento?.ToString() ?? "");
        }

        /// <summary>
        /// Binds only when both token and session are present; otherwise no parameters are set and
        /// no Initialize handler is added. Reporte.ReporteSolicitado must be set, since its fields
        /// are read without a null check.
        /// </summary>
        public void AsignarDataSource(EToken Token, ESesion Sesion, DramelinXtraReport Reporte)
        {
            //Valida si el usuario tiene permisos de usuario(Licencia)
            if (Token != null && Sesion != null)
            {
                //Parámetros
                //RegistrosEliminados
                if (Reporte.Parameters["RegistrosEliminados"] == null)
                {
                    // Added only when the report lacks it, so calling again does not duplicate the
                    // parameter.
                    var RegistrosEliminados = new DevExpress.XtraReports.Parameters.Parameter
                    {
                        Name = "RegistrosEliminados",
                        Type = typeof(bool),
                        Visible = false,
                        Value = true,
                        Description = "Imprimir Registros Eliminados"
                    };

                    Reporte.Parameters.Add(RegistrosEliminados);
                }

                List<DevExpress.DataAccess.ObjectBinding.Parameter> Parametros = new List<DevExpress.DataAccess.ObjectBinding.Parameter>()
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

                AsignarDataSource<DramelinReportDataSourceTicket>(Parametros, Reporte);
                // Every call adds another subscription, so the handler runs once per call made on
                // the same report.
                Reporte.Initialize += Reporte_Initialize;
            }
        }

        public void AsignarDataSource(DramelinXtraReport Reporte, string JsonDramelinReportDataSourceTicket)
        {
            // A blank string leaves the report unbound and without the barcode handler.
            if (!string.IsNullOrWhiteSpace(JsonDramelinReportDataSourceTicket))
            {

                //Parámetros
                List<DevExpress.DataAccess.ObjectBinding.Parameter> Parametros = new List<DevExpress.DataAccess.ObjectBinding.Parameter>()
                {
                    new DevExpress.DataAccess.ObjectBinding.Parameter("JsonDramelinReportDataSourceTicket", typeof(string), JsonDramelinReportDataSourceTicket)
                };

                AsignarDataSource<DramelinReportDataSourceTicket>(Parametros, Reporte);

                Reporte.Initialize += Reporte_Initialize;
            }
        }

        private void Reporte_Initialize(object sender, InitializeEventArgs e)
        {
            var Reporte = (DramelinXtraReport)sender;
            // Nothing happens when the event carries no barcode; when the request yields no
            // reference, the barcode text is left as is.
            if (Reporte != null && e.BarCode != null)
            {
                var Referencia = LNReportes.ToReferenciaDocumento(Reporte.ReporteSolicitado);
                if (Referencia != null)
                    e.BarCode.Text = LNReportes.Cifrar(Referencia);
            }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone shares the same entity objects and
        /// collections.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public DramelinReportDataSourceTicket Clonar()
        {
            return (DramelinReportDataSourceTicket)MemberwiseClone();
        }
    }
}

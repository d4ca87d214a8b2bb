/*
 * Builds the data for a selective inventory ticket from the inventory, its detail lines, the
 * company, the warehouse and the user's inventory configuration. The configuration decides which
 * figures print: when the theoretical, difference or total columns are switched off, those values
 * are zeroed before binding and the flags are copied onto the document. Session-based binding also
 * adds two hidden bool report parameters from the same configuration, while the JSON path rebuilds
 * the object after checking each "$type" entry against accepted assemblies and system types. The
 * named parameters passed to the report match the parameters of the ObtenerDataSource overloads.
 */
using MelriVik.UtileriasDevExpress.Interfaces;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    internal class DramelinReportDataSourceTicketInvSelectivo : DramelinReportDataSourceBase, ICloneable, IDramelinReportDataSource<DramelinReportDataSourceTicketInvSelectivo>, IDramelinReportDataSource2
    {
        public EEmpresa Empresa { get; set; }
        public EAlmacenImprimir Almacen { get; set; }
        /// <summary>
        /// Printable form of the inventory; it also carries the three display flags set in
        /// ObtenerDataSource.
        /// </summary>
        public EInventarioSelectivoImprimirDisenador Documento { get; set; }
        public IEnumerable<EDetalleInventarioSelectivo> DetalleSelectivo { get; set; }
        public ECajaImprimir Caja { get; set; }
        public EVendedorImprimir Cajero { get; set; }

        public DramelinReportDataSourceTicketInvSelectivo() : base()
        {
        }

        /// <summary>
        /// Requires both token and session; the configuration is read for the request's company and
        /// the token's user.
        /// </summary>
        public void AsignarDataSource(EToken Token, ESesion Sesion, DramelinXtraReport Reporte)
        {
            //Valida si el usuario tiene permisos de usuario(Licencia)
            if (Token != null && Sesion != null)
            {
                var ConfigInventarios = LNConfiguracionInventarios.ObtenerPorUsuario(Token, Sesion, Reporte.ReporteSolicitado.IdEmpresa, Token.IdUsuario);
                // Without a configuration neither hidden parameter is added, and the two columns
                // have no parameter to read.
                if(ConfigInventarios != null)
                {
                    var ImprimirTeorico = new DevExpress.XtraReports.Parameters.Parameter
                    {
                        Name = "ColTeoricoEnSelectivos",
                        Type = typeof(bool),
                        Visible = false,
                        Value = ConfigInventarios.ColTeoricoEnSelectivos,
                        Description = "Imprimir cantidades teoricas"
                    };
                    var ImprimirDiferencia = new DevExpress.XtraReports.Parameters.Parameter
                    {
                        Name = "ColDiferenciasEnSelectivos",
                        Type = typeof(bool),
                        Visible = false,
                        Value = ConfigInventarios.ColDiferenciasEnSelectivos,
                        Description = "Imprimir diferencias en cantidades e importes"
                    };
                    Reporte.Parameters.Add(ImprimirTeorico);
                    Reporte.Parameters.Add(ImprimirDiferencia);
                }
                

                // Same identifier set as the ticket report, so the identifier overload of
                // ObtenerDataSource receives them.
                List<DevExpress.DataAccess.ObjectBinding.Parameter> Parametros = new List<DevExpress.DataAccess.ObjectBinding.Parameter>()
                {
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdLicencia", typeof(int), Token.IdLicencia),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("NickName", typeof(string), Token.NickName),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdUsuario", typeof(int), Token.IdUsuario),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdEmpresaSesion", typeof(int), Sesion.IdEmpresa),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdSesionUsuario", typeof(long), Sesion.IdSesion),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdEmpresa", typeof(int), Reporte.ReporteSolicitado.IdEmpresa),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdDocumento", typeof(int), Reporte.ReporteSolicitado.IdDocumento),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("IdAlmacen", typeof(int), Reporte.ReporteSolicitado.IdAlmacen),
                    new DevExpress.DataAccess.ObjectBinding.Parameter("TipoDocumento", typeof(string), Reporte.ReporteSolicitado.TipoDocumento.ToString())
                };

                AsignarDataSource<DramelinReportDataSourceTicketInvSelectivo>(Parametros, Reporte);
            }
        }

        public void AsignarDataSource(DramelinXtraReport Reporte, string JsonDramelinReportDataSourceTicket)
        {
            // A blank string leaves the report unbound.
            if (!string.IsNullOrWhiteSpace(JsonDramelinReportDataSourceTicket))
            {
                //Parámetros
                List<DevExpress.DataAccess.ObjectBinding.Parameter> Parametros = new List<DevExpress.DataAccess.ObjectBinding.Parameter>()
                {
                    new DevExpress.DataAccess.ObjectBinding.Parameter("JsonDramelinReportDataSourceTicket", typeof(string), JsonDramelinReportDataSourceTicket)
                };

                AsignarDataSource<DramelinReportDataSourceTicketInvSelectivo>(Parametros, Reporte);
            }
        }

        /// <summary>
        /// Shallow copy: the clone shares Documento and the detail collection with the source.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public DramelinReportDataSourceTicketInvSelectivo Clonar()
        {
            return (DramelinReportDataSourceTicketInvSelectivo)MemberwiseClone();
        }

        /// <summary>
        /// The inventory is loaded first because its own IdEmpresa, not the IdEmpresa parameter,
        /// selects the configuration; the printed company still comes from the IdEmpresa parameter.
        /// </summary>
        public DramelinReportDataSourceTicketInvSelectivo ObtenerDataSource(int IdLicencia, string NickName, int IdUsuario, int IdEmpresaSesion, long IdSesionUsuario, int IdEmpresa, int IdAlmacen, int IdDocumento, string TipoDocumento)
        {
            DramelinReportDataSourceTicketInvSelectivo DataSource = new DramelinReportDataSourceTicketInvSelectivo();
            EToken Token = new EToken(IdLicencia, IdUsuario, IdEmpresaSesion, NickName);
            ESesion Sesion = LNSesiones.ObtenerSesion(Token, IdSesionUsuario);
            var InventarioSelectivo = LNInventariosSelectivos.Obtener(Token, Sesion, IdDocumento);
            var ConfiguracionInventarios = LNConfiguracionInventarios.ObtenerPorUsuario(Token, Sesion, InventarioSelectivo.IdEmpresa, IdUsuario);

            DataSource.Empresa = LNEmpresa.Obtener(Token, Sesion, IdEmpresa, true);
            DataSource.Documento = LNInventariosSelectivos.ToImprimibleDisenador(InventarioSelectivo);
            DataSource.DetalleSelectivo = LNDetallesInventariosSelectivos.Obtener(Token, Sesion, InventarioSelectivo.IdInventarioSelectivo);

            // A configuration counts only when one exists and its id is positive; otherwise all
            // three flags are set true and every figure prints unchanged.
            if (ConfiguracionInventarios != null && ConfiguracionInventarios.IdConfiguracionInventarios > 0)
            {
                if (!ConfiguracionInventarios.ColTeoricoEnSelectivos)
                    DataSource.DetalleSelectivo.ToList().ForEach(d =>
                    {
                        d.CantidadInventarioTeorico = decimal.Zero;
                    });

                // Both the quantity and the amount of each line's difference are cleared together.
                if (!ConfiguracionInventarios.ColDiferenciasEnSelectivos)
                    DataSource.DetalleSelectivo.ToList().ForEach(d =>
                    {
                        d.CantidadDiferencia = decimal.Zero;
                        d.ImporteDiferencia = decimal.Zero;
                    });

                // Clears the document-level shortage, surplus and difference totals, both
                // quantities and amounts.
                if (!ConfiguracionInventarios.TotalesEnSelectivos)
                {
                    DataSource.Documento.CantidadFaltante = decimal.Zero;
                    DataSource.Documento.ImporteFaltante = decimal.Zero;
                    DataSource.Documento.CantidadSobrante = decimal.Zero;
                    DataSource.Documento.ImporteSobrante = decimal.Zero;
                    DataSource.Documento.ImporteDiferencia = decimal.Zero;
                    DataSource.Documento.CantidadDiferencia = decimal.Zero;
                }

                // The configured flags travel with Documento, so the JSON path keeps them too.
                DataSource.Documento.ColTeoricoEnSelectivos = ConfiguracionInventarios.ColTeoricoEnSelectivos;
                DataSource.Documento.ColDiferenciasEnSelectivos = ConfiguracionInventarios.ColDiferenciasEnSelectivos;
                DataSource.Documento.TotalesEnSelectivos = ConfiguracionInventarios.TotalesEnSelectivos;
            }
            else
            {
                DataSource.Documento.ColTeoricoEnSelectivos = true;
                DataSource.Documento.ColDiferenciasEnSelectivos = true;
                DataSource.Documento.TotalesEnSelectivos = true;
            }

            // The warehouse comes from the IdAlmacen parameter, not from the inventory record.
            DataSource.Almacen = LNAlmacen.ObtenerImprimir(Token, Sesion, IdAlmacen);

            return DataSource;
        }

        /// <summary>
        /// Only Empresa, Documento, DetalleSelectivo and Almacen are copied into the new instance;
        /// Caja and Cajero are not.
        /// </summary>
        public DramelinReportDataSourceTicketInvSelectivo ObtenerDataSource(string JsonDramelinReportDataSourceTicket)
        {
            DramelinReportDataSourceTicketInvSelectivo JsonDataSource = new DramelinReportDataSourceTicketInvSelectivo();
            var setting = new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
            // Validation must come before DeserializeObject so a rejected type throws before any
            // object is built.
            ValidarTiposJson(JsonDramelinReportDataSourceTicket);
            DramelinReportDataSourceTicketInvSelectivo DataSource = Newtonsoft.Json.JsonConvert.DeserializeObject<DramelinReportDataSourceTicketInvSelectivo>(JsonDramelinReportDataSourceTicket, setting);
            JsonDataSource.Empresa = DataSource.Empresa;
            JsonDataSource.Documento = DataSource.Documento;
            JsonDataSource.DetalleSelectivo = DataSource.DetalleSelectivo;
            JsonDataSource.Almacen = DataSource.Almacen;
            return JsonDataSource;
        }

        private static void ValidarTiposJson(string Json)
        {
            // Malformed JSON makes JToken.Parse throw; a root plain value has nothing to check.
            var Raiz = JToken.Parse(Json) as JContainer;
            if (Raiz == null)
                return;
            foreach (var Propiedad in Raiz.DescendantsAndSelf().OfType<JProperty>().Where(P => P.Name == "$type"))
            {
                // An unresolvable type name yields null and is rejected with the type name in the
                // message.
                var Tipo = Type.GetType(Propiedad.Value.ToString(), false);
                if (Tipo == null || !EsTipoPermitido(Tipo))
                    throw new JsonSerializationException($"Tipo no permitido: {Propiedad.Value}");
            }
        }

        private static bool EsTipoPermitido(Type Tipo)
        {
            // Arrays and constructed generics are checked part by part, so
            // List<EDetalleInventarioSelectivo> passes only because both List<> and its argument
            // are accepted.
            if (Tipo.IsArray)
                return EsTipoPermitido(Tipo.GetElementType());
            if (Tipo.IsGenericType && !Tipo.IsGenericTypeDefinition)
                return EsTipoPermitido(Tipo.GetGenericTypeDefinition()) && Tipo.GetGenericArguments().All(EsTipoPermitido);
            // Also accepts the assemblies of the inventory document and detail types, alongside
            // this class's and EEmpresa's.
            if (Tipo.Assembly == typeof(DramelinReportDataSourceTicketInvSelectivo).Assembly || Tipo.Assembly == typeof(EEmpresa).Assembly || Tipo.Assembly == typeof(EInventarioSelectivoImprimirDisenador).Assembly || Tipo.Assembly == typeof(EDetalleInventarioSelectivo).Assembly)
                return true;
            // Outside those assemblies only string, core-library System value types and generic
            // collections from the List<> or HashSet<> assemblies pass.
            return Tipo == typeof(string)
                || (Tipo.Namespace == "System" && Tipo.IsValueType && Tipo.Assembly == typeof(object).Assembly)
                || (Tipo.Namespace == "System.Collections.Generic" && (Tipo.Assembly == typeof(List<>).Assembly || Tipo.Assembly == typeof(HashSet<>).Assembly));
        }

        /// <summary>
        /// A null token, session or request turns into zeros and empty strings before the
        /// identifier overload runs.
        /// </summary>
        public DramelinReportDataSourceTicketInvSelectivo ObtenerDataSource(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
        {
            return ObtenerDataSource(Token?.IdLicencia ?? 0, Token?.NickName ?? "", Token?.IdUsuario ?? 0,
                Sesion?.IdEmpresa ?? 0, Sesion?.IdSesion ?? 0, ReporteSolicitado?.IdEmpresa ?? 0, ReporteSolicitado?.IdAlmacen ?? 0,
                ReporteSolicitado?.IdDocumento ?? 0, ReporteSolicitado?.TipoDocumento?.ToString() ?? "");
        }
    }
}

/*
 * Builds the data object behind an inventory-total ticket report, either from the business layer
 * or from a JSON copy, and gives a DevExpress report the parameters that lead back to those
 * loaders. AsignarDataSource packs the token, session and request ids, or the JSON text, into
 * named Parameter objects whose names and types match the arguments of the ObtenerDataSource
 * overloads. The three-argument ObtenerDataSource flattens token, session and request into the
 * nine-argument one. Every loader fills a new instance and leaves the current one untouched, and
 * none of them fills Caja or Cajero.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.UI;
using Newtonsoft.Json;
using IxdeRex.Entidades;
using MelriVik.UtileriasDevExpress.Interfaces;
using IxdeRex.LogicaNegocios;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    /// <summary>
    /// Implements the generic interface with itself as T, so each loader returns this concrete
    /// type, and IDramelinReportDataSource2 is the face DramelinXtraReport stores and calls.
    /// </summary>
    class DramelinReportDataSourceTicketInvTotal : DramelinReportDataSourceBase, ICloneable, IDramelinReportDataSource<DramelinReportDataSourceTicketInvTotal>, IDramelinReportDataSource2
    {

        public EEmpresa Empresa { get; set; }
        public EAlmacenImprimir Almacen { get; set; }
        public EInventarioTotalImprimirDisenador Documento { get; set; }
        /// <summary>
        /// Detail lines of the inventory total, loaded by the document's IdInventarioTotal; null
        /// until a loader or deserialization fills it.
        /// </summary>
        public IEnumerable<EDetalleInventarioTotal> DetalleTotal { get; set; }
        public ECajaImprimir Caja { get; set; } = null;
        public EVendedorImprimir Cajero { get; set; } = null;



        public DramelinReportDataSourceTicketInvTotal()
        {

        }

        #region MelriVikReportDataSource Members

        public object Clone()
        {
            // Shallow copy: the clone points at the same Empresa, Documento, DetalleTotal and
            // Almacen objects as the original.
            return this.MemberwiseClone();
        }
        public DramelinReportDataSourceTicketInvTotal Clonar()
        {
            return (DramelinReportDataSourceTicketInvTotal)this.MemberwiseClone();
        }

        /// <summary>
        /// Rebuilds the token from the loose ids and fetches the session with it, then loads the
        /// document first, because the detail lines and the warehouse are keyed by the document's
        /// own IdInventarioTotal and IdAlmacen.
        /// </summary>
        public DramelinReportDataSourceTicketInvTotal ObtenerDataSource(int IdLicencia, string NickName, int IdUsuario, int IdEmpresaSesion, long IdSesionUsuario, int IdEmpresa, int IdAlmacen, int IdDocumento, string TipoDocumento)
        {
            DramelinReportDataSourceTicketInvTotal reporte = new DramelinReportDataSourceTicketInvTotal();

            EToken Token = new EToken(IdLicencia, IdUsuario, IdEmpresaSesion, NickName);
            ESesion Sesion = IxdeRex.LogicaNegocios.LNSesiones.ObtenerSesion(Token, IdSesionUsuario);


            var doc = LNInventariosTotales.Obtener(Token, Sesion, IdDocumento);


            reporte.Empresa = LNEmpresa.Obtener(Token, Sesion, IdEmpresa, true);
            reporte.Documento = LNInventariosSelectivos.ToImprimibleDisenador(doc);


            reporte.DetalleTotal = LNDetallesInventariosTotales.Obtener(Token, Sesion, doc.IdInventarioTotal);


            reporte.Almacen = LNAlmacen.ObtenerImprimir(Token, Sesion, doc.IdAlmacen);


            return reporte;


        }

        /// <summary>
        /// TypeNameHandling.None ignores type metadata in the text, so only the declared property
        /// types are built; only Empresa, Documento, DetalleTotal and Almacen are copied over, so
        /// Caja and Cajero come back null even if the JSON carried them.
        /// </summary>
        public DramelinReportDataSourceTicketInvTotal ObtenerDataSource(string JsonDramelinReportDataSourceTicket)
        {
            DramelinReportDataSourceTicketInvTotal reporte = new DramelinReportDataSourceTicketInvTotal();

            var settigs = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };
            var desda = JsonConvert.DeserializeObject<DramelinReportDataSourceTicketInvTotal>(JsonDramelinReportDataSourceTicket, settigs);

            reporte.Empresa = desda.Empresa;
            reporte.Documento = desda.Documento;
            reporte.DetalleTotal = desda.DetalleTotal;
            reporte.Almacen = desda.Almacen;

            return reporte;
        }

        public DramelinReportDataSourceTicketInvTotal ObtenerDataSource(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
        {
            // Each missing token, session or request turns into 0 or an empty string per field,
            // e.g. a null Sesion passes IdEmpresaSesion = 0 and IdSesionUsuario = 0.
            return ObtenerDataSource(
                Token?.IdLicencia ?? 0, 
                Token?.NickName ?? "", 
                Token?.IdUsuario ?? 0, 
                Sesion?.IdEmpresa ?? 0, 
                Sesion?.IdSesion ?? 0, 
                ReporteSolicitado?.IdEmpresa ?? 0, 
                ReporteSolicitado?.IdAlmacen ?? 0, 
                ReporteSolicitado?.IdDocumento ?? 0, 
                ReporteSolicitado?.TipoDocumento?.ToString() ?? "");
        }

        public void AsignarDataSource(EToken Token, ESesion Sesion, DramelinXtraReport Reporte)
        {
            // With a null token or session nothing is bound. Reporte.ReporteSolicitado is read
            // four times below and each read deserializes the report's Tag anew, so it must hold a
            // non-null request or the reads throw.
            if (Token != null && Sesion != null)
            {
                //PARAMETROS DINAMICOS EN EL REPORTE
                List<Parameter> parameters = new List<Parameter>();
                parameters.Add(new Parameter("IdLicencia", typeof(int), Token.IdLicencia));
                parameters.Add(new Parameter("NickName", typeof(string), Token.NickName));
                parameters.Add(new Parameter("IdUsuario", typeof(int), Token.IdUsuario));
                parameters.Add(new Parameter("IdEmpresaSesion", typeof(int), Sesion.IdEmpresa));
                parameters.Add(new Parameter("IdSesionUsuario", typeof(long), Sesion.IdSesion));
                parameters.Add(new Parameter("IdEmpresa", typeof(int), Reporte.ReporteSolicitado.IdEmpresa));
                parameters.Add(new Parameter("IdDocumento", typeof(int), Reporte.ReporteSolicitado.IdDocumento));
                parameters.Add(new Parameter("IdAlmacen", typeof(int), Reporte.ReporteSolicitado.IdAlmacen));
                parameters.Add(new Parameter("TipoDocumento", typeof(string), Reporte.ReporteSolicitado.TipoDocumento.ToString()));

                this.AsignarDataSource<DramelinReportDataSourceTicketInvTotal>(parameters, Reporte);
            }
        }
        public void AsignarDataSource(DramelinXtraReport Reporte, string JsonDramelinReportDataSourceTicket)
        {
            // Empty or whitespace-only JSON binds nothing; otherwise the single parameter's name
            // matches the argument of the JSON overload of ObtenerDataSource.
            if (!string.IsNullOrWhiteSpace(JsonDramelinReportDataSourceTicket))
            {
                //PARAMETROS DINAMICOS EN EL REPORTE
                List<Parameter> parameters = new List<Parameter>();
                parameters.Add(new Parameter("JsonDramelinReportDataSourceTicket", typeof(string), JsonDramelinReportDataSourceTicket));

                this.AsignarDataSource<DramelinReportDataSourceTicketInvTotal>(parameters, Reporte);
            }
        }

        #endregion
    }
}

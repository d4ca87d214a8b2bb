/*
 * Supplies the data behind a skim ticket report, either loaded through the business layer or
 * rebuilt from JSON, and gives a DevExpress report the named parameters that lead back to one of
 * those loaders. AsignarDataSource sends either the session ids or the JSON text, and the
 * three-argument ObtenerDataSource maps token, session and request onto the nine-argument loader,
 * which returns a new instance. Almacen is filled by neither loader and stays null. The file also
 * declares the EntidadesExportar enum.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.UI;
using MelriVik.UtileriasDevExpress.Interfaces;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using Newtonsoft.Json;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    /// <summary>
    /// Same shape as the other ticket helpers: the generic interface with itself as T for typed
    /// loaders, plus IDramelinReportDataSource2 for the report to call.
    /// </summary>
    class DramelinReportDataSourceTicketSkim : DramelinReportDataSourceBase, ICloneable
        , IDramelinReportDataSource<DramelinReportDataSourceTicketSkim>, IDramelinReportDataSource2
    {

        public EEmpresa Empresa { get; set; }
        public EAlmacenImprimir Almacen { get; set; }
        public ESkim Documento { get; set; }
        public ECajaImprimir Caja { get; set; } = null;
        /// <summary>
        /// Vendedor is the seller on the skim document, while Cajero is the seller attached to its
        /// cash register; both are EVendedorImprimir.
        /// </summary>
        public EVendedorImprimir Vendedor { get; set; } = null;
        public EVendedorImprimir Cajero { get; set; } = null;



        public DramelinReportDataSourceTicketSkim()
        {
            
        }


        public void AsignarDataSource(EToken Token, ESesion Sesion, DramelinXtraReport Reporte)
        {
            // Nothing is bound when the token or session is null. The parameter names and types
            // mirror the nine-argument ObtenerDataSource, and Reporte.ReporteSolicitado must
            // deserialize to a non-null request or the reads below throw.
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

                this.AsignarDataSource<DramelinReportDataSourceTicketSkim>(parameters, Reporte);
            }
        }
        public void AsignarDataSource(DramelinXtraReport Reporte, string JsonDramelinReportDataSourceTicket)
        {
            if (!string.IsNullOrWhiteSpace(JsonDramelinReportDataSourceTicket))
            {
                //PARAMETROS DINAMICOS EN EL REPORTE
                List<Parameter> parameters = new List<Parameter>();
                parameters.Add(new Parameter("JsonDramelinReportDataSourceTicket", typeof(string), JsonDramelinReportDataSourceTicket));

                this.AsignarDataSource<DramelinReportDataSourceTicketSkim>(parameters, Reporte);
            }
        }



        #region MelriVikReportDataSource Members

        public object Clone()
        {
            // Shallow copy: the clone shares the same entity objects as the original.
            return this.MemberwiseClone();
        }
        public DramelinReportDataSourceTicketSkim Clonar()
        {
            return (DramelinReportDataSourceTicketSkim)this.MemberwiseClone();
        }

        /// <summary>
        /// Rebuilds the token from the loose ids and fetches the session with it before any data is
        /// read.
        /// </summary>
        public DramelinReportDataSourceTicketSkim ObtenerDataSource(int IdLicencia, string NickName, int IdUsuario, int IdEmpresaSesion, long IdSesionUsuario, int IdEmpresa, int IdAlmacen, int IdDocumento, string TipoDocumento)
        {
            DramelinReportDataSourceTicketSkim reporte = new DramelinReportDataSourceTicketSkim();

            EToken Token = new EToken(IdLicencia, IdUsuario, IdEmpresaSesion, NickName);
            ESesion Sesion = LNSesiones.ObtenerSesion(Token, IdSesionUsuario);

            // Order matters: Caja needs the document's Caja.IdCaja and Cajero needs the loaded
            // Caja's IdVendedor, so a document or register without those references ends in a
            // NullReferenceException before anything is returned.
            ESkim doc = LNSkims.ObtenerImprimir(Token, Sesion, IdDocumento);

            reporte.Empresa = LNEmpresa.Obtener(Token, Sesion, IdEmpresa, true);
            reporte.Documento = doc;
            reporte.Caja = LNCaja.ObtenerImprimir(Token, Sesion, doc.Caja.IdCaja);
            reporte.Cajero = LNVendedor.ObtenerImprimir(Token, Sesion, reporte.Caja.IdVendedor);
            reporte.Vendedor = LNVendedor.ObtenerImprimir(Token, Sesion, doc.Vendedor.IdVendedor);


            return reporte;
        }
        public DramelinReportDataSourceTicketSkim ObtenerDataSource(string JsonDramelinReportDataSourceTicket)
        {
            DramelinReportDataSourceTicketSkim reporte = new DramelinReportDataSourceTicketSkim();

            // Type names in the JSON are ignored, so only the declared property types are built;
            // the five copied entities replace the defaults, and Almacen stays null.
            var settigs = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };
            var desda = JsonConvert.DeserializeObject<DramelinReportDataSourceTicketSkim>(JsonDramelinReportDataSourceTicket, settigs);

            reporte.Empresa = desda.Empresa;
            reporte.Documento = desda.Documento;
            reporte.Caja = desda.Caja;
            reporte.Vendedor = desda.Vendedor;
            reporte.Cajero = desda.Cajero;

            return reporte;
        }

        public DramelinReportDataSourceTicketSkim ObtenerDataSource(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado)
        {
            // Each missing token, session or request field falls back to 0 or an empty string
            // before the nine-argument loader runs.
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

        #endregion
    }

    /// <summary>
    /// Values count up from 1: Productos = 1, ClientesComercial = 2, ProductosComercial = 3.
    /// </summary>
    public enum EntidadesExportar { Productos = 1, ClientesComercial, ProductosComercial};
}

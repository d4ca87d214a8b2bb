/*
 * Serves as the report storage for the DevExpress web report designer, backed by LNReportes. The
 * stored report id is the designer's url, optionally followed by a JSON request after "|". The
 * list of allowed reports is loaded per request for the session's token, session and role, and
 * cached in Reportes. GetUrls and GetData fill that cache. SetData and SetNewData save layouts as
 * XML bytes, and SetNewData refreshes the cache before returning the new id. The two ticket
 * templates and names containing "ReadOnly" are shielded from being edited or saved.
 */
using DevExpress.XtraReports.UI;
using MelriVik.UtileriasDevExpress.Entidades;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.UI;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios
{
    public class RepositorioDramelinWebXtraReport : DevExpress.XtraReports.Web.Extensions.ReportStorageWebExtension
    {
        #region Propiedades Sesion
        /// <summary>
        /// These properties read HttpContext.Current.Session on every access, so the methods only
        /// work inside a request that has Token and Sesion stored. IdRol falls back to 0 when it is
        /// absent.
        /// </summary>
        EToken Token { get { return (EToken)HttpContext.Current.Session["Token"]; } }
        ESesion Sesion { get { return (ESesion)HttpContext.Current.Session["Sesion"]; } }
        int IdRol { get { return Convert.ToInt32(HttpContext.Current.Session["IdRol"] ?? 0); } }
        #endregion Propiedades Sesion
        #region Variables
        /// <summary>
        /// Holds the report list between calls. GetUrls and GetData reload it, SetNewData refreshes
        /// it after an insert, and SetData and SetNewData read from it.
        /// </summary>
        List<EReporte> Reportes = null;
        #endregion Variables
        #region Metodos
        public override bool IsValidUrl(string url)
        {
            int IdReporte;
            try
            {
                IdReporte = DecifrarUrl(url).Item1;
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
            // The id is mapped through GetUrls to its report name, and the two ticket templates
            // are reported as invalid.
            return ValidarNombreReporte(GetUrls()[IdReporte.ToString()]);
        }
        public override bool CanSetData(string url)
        {
            int IdReporte;
            try
            {
                IdReporte = DecifrarUrl(url).Item1;
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
            // A report whose name contains "ReadOnly" cannot be saved from the designer.
            return GetUrls()[IdReporte.ToString()].Contains("ReadOnly") ? false : true;
        }
        /// <summary>
        /// The url is "IdReporte" or "IdReporte|json"; with the JSON part the stored layout is
        /// replaced by a freshly built DramelinXtraReport, for example "12|{...}" renders report 12
        /// for that request.
        /// </summary>
        public override byte[] GetData(string url)
        {
            EReporte Reporte;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");
                // The list is reloaded for the current role on every call, so newly added or
                // changed reports are seen.
                Reportes = LNReportes.Obtener(Token, Sesion, IdRol, 0, TipoDramelinReport.Desconocido);
                if (Reportes == null)
                    throw new ArgumentNullException(nameof(Reportes));
                var ResultadoUrl = DecifrarUrl(url);
                int IdReporte = ResultadoUrl.Item1;
                ESolicitarReporte SolicitarReporte = ResultadoUrl.Item2;
                Reporte = Reportes.FirstOrDefault(R => R.IdReporte == IdReporte);
                if (Reporte == null)
                    throw new ArgumentNullException(nameof(Reporte));
                if (SolicitarReporte != null)
                {
                    DramelinXtraReport Report = new DramelinXtraReport(Token, Sesion, SolicitarReporte, IdReporte, 1);

                    // The generated layout overwrites DatosLayout only on the in-memory entity,
                    // and nothing here saves it.
                    Reporte.DatosLayout = Report.ToByteArray();
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "UtileriasDevExpress.LogicaNegocios.RepositorioDramelinWebXtraReport.GetData");
                // Errors are recorded and then rethrown unchanged, unlike the other overrides,
                // which wrap the message in a FaultException.
                throw;
            }
            return Reporte?.DatosLayout;
        }

        public override Dictionary<string, string> GetUrls()
        {
            Dictionary<string, string> UrlReportes;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");
                Reportes = LNReportes.Obtener(Token, Sesion, IdRol, 0,
                    TipoDramelinReport.Desconocido);
                // Keys are report ids as strings, and values are report names, which the name
                // checks in IsValidUrl and CanSetData rely on.
                UrlReportes = Reportes.ToDictionary(R => R.IdReporte.ToString(), R => R.Nombre);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
            return UrlReportes;
        }
        public override void SetData(
        DevExpress.XtraReports.UI.XtraReport report, string url)
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");
                var ResultadoUrl = DecifrarUrl(url);
                EReporte Reporte = Reportes.FirstOrDefault(R => R.IdReporte == ResultadoUrl.Item1);
                if (Reporte != null)
                {
                    using (MemoryStream StreamReport = new MemoryStream())
                    {
                        // The designer's current layout is serialized to XML and replaces the
                        // cached report's bytes before LNReportes.Actualizar stores it.
                        report.SaveLayoutToXml(StreamReport);
                        Reporte.DatosLayout = StreamReport.ToArray();
                    }
                    LNReportes.Actualizar(Token, Sesion, Reporte);
                }
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }
        public override string SetNewData(
        DevExpress.XtraReports.UI.XtraReport report, string defaultUrl)
        {
            // The report must be a DramelinXtraReport, because its ReporteSolicitado supplies the
            // company and document type of the new record.
            DramelinXtraReport WXReport = (DramelinXtraReport)report;
            if (WXReport != null)
            {
                if (ValidarNombreReporte(defaultUrl))
                {

                    Dictionary<string, string> UrlReportes = GetUrls();
                    // A name that is already in use gets a numeric suffix before the insert.
                    defaultUrl = ValidarNombreDuplicado(UrlReportes, defaultUrl);
                    EReporte Reporte = new EReporte()
                    {
                        IdEmpresa = WXReport.ReporteSolicitado.IdEmpresa,
                        IdLicencia = Token.IdLicencia,
                        Nombre = defaultUrl,
                        Tipo = WXReport.ReporteSolicitado.TipoDocumento
                    };
                    using (MemoryStream StreamReport = new MemoryStream())
                    {
                        report.SaveLayoutToXml(StreamReport);
                        Reporte.DatosLayout = StreamReport.ToArray();
                    }
                    EResultado Resultado = LNReportes.Agregar(Token, Sesion, Reporte);
                    if (Resultado.Exito)
                        Reportes = LNReportes.Obtener(Token, Sesion, IdRol, 0, TipoDramelinReport.Desconocido);
                }
                else
                    throw new FaultException("Nombre invalido.");
            }
            // The designer receives the new id as a string, found by the final name in the
            // refreshed list, or "0" when no report has that name.
            return (Reportes?.FirstOrDefault(R => R.Nombre == defaultUrl)?.IdReporte ?? 0).ToString();
        }
        #endregion Metodos
        #region Metodos Auxiliar
        private bool ValidarNombreReporte(string Nombre)
        {
            return !(Nombre == "Plantilla Ticket 80mm" || Nombre == "Plantilla Ticket 58mm");
        }
        /// <summary>
        /// Appends the count of reports with exactly this name and checks again. With "Ventas" used
        /// once, the result is "Ventas1"; if "Ventas1" also exists, it becomes "Ventas11".
        /// </summary>
        private string ValidarNombreDuplicado(Dictionary<string, string> Urls, string Nombre)
        {
            if (Urls.ContainsValue(Nombre))
            {
                Nombre += Urls.Where(U => U.Value == Nombre).Count().ToString();
                Nombre = ValidarNombreDuplicado(Urls, Nombre);
            }
            return Nombre;
        }
        /// <summary>
        /// Splits the url at "|". The first part is parsed as an int id, and a second part is
        /// deserialized as an ESolicitarReporte. For example, "7" gives (7, null), and a
        /// non-numeric id makes Convert.ToInt32 throw.
        /// </summary>
        private (int, ESolicitarReporte) DecifrarUrl(string url)
        {
            string[] DatosUrl = url.Split('|');
            int IdReporte = Convert.ToInt32(DatosUrl.Length > 0 ? DatosUrl[0] : url);
            ESolicitarReporte SolicitarReporte = DatosUrl.Length > 1 ? Newtonsoft.Json.JsonConvert.DeserializeObject<ESolicitarReporte>(DatosUrl[1]) : null;
            return (IdReporte, SolicitarReporte);
        }
        #endregion Metodos Auxiliar
    }
}

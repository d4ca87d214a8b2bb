/*
 * Typed contract for report data helpers: T must implement this interface itself and have a
 * parameterless constructor, so each of the three loaders, by ids, by JSON, or by token, session
 * and request, returns the concrete helper type.
 */
using IxdeRex.Entidades;

namespace MelriVik.UtileriasDevExpress.Interfaces
{
    public interface IDramelinReportDataSource<T> where T : IDramelinReportDataSource<T>, new()
    {
        EEmpresa Empresa { get; set; }
        EAlmacenImprimir Almacen { get; set; }
        ECajaImprimir Caja { get; set; }
        EVendedorImprimir Cajero { get; set; }

        T ObtenerDataSource(int IdLicencia, string NickName, int IdUsuario, int IdEmpresaSesion, long IdSesionUsuario, int IdEmpresa, int IdAlmacen, int IdDocumento, string TipoDocumento);
        T ObtenerDataSource(string JsonDramelinReportDataSourceTicket);
        T ObtenerDataSource(EToken Token, ESesion Sesion, ESolicitarReporte ReporteSolicitado);
    }
}

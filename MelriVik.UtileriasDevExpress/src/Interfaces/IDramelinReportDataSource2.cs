using MelriVik.UtileriasDevExpress.Entidades;
using IxdeRex.Entidades;

namespace MelriVik.UtileriasDevExpress.Interfaces
{
    /// <summary>
    /// Non-generic binding contract, so DramelinXtraReport can hold any helper without knowing its
    /// type.
    /// </summary>
    public interface IDramelinReportDataSource2
    {        
        void AsignarDataSource(EToken Token, ESesion Sesion, DramelinXtraReport Reporte);
        void AsignarDataSource(DramelinXtraReport Reporte, string JsonDramelinReportDataSourceTicket);
    }
}

using IxdeRex.Entidades;

namespace MelriVik.UtileriasDevExpress.Interfaces
{
    public interface IDramelinReportDataSource2
    {
        void AsignarDataSource(EToken Token, ESesion Sesion, DramelinXtraReport Reporte);
    }
}

/*
 * Contract for grid exporters: Exportar receives the session, a progress object, the grid with its
 * container and display-text handler, a document type and an all-companies flag.
 */
using DevExpress.Web.Bootstrap;
using IxdeRex.Entidades;
using System.Threading;
using System.Web.UI.WebControls;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios.Exportaciones
{
    public interface IExportable
    {
        /// <summary>
        /// Holds the cancellation source of a running export, readable and replaceable from
        /// outside.
        /// </summary>
        CancellationTokenSource TokenCancelacion { get; set; }

        void Exportar(EToken Token, ESesion Sesion, Progreso ReportarProgreso, PlaceHolder ContainerGrid, BootstrapGridView Grid, BootstrapGridViewColumnDisplayTextEventHandler CustomColumnDisplayText, string TipoDocumento, bool TodasEmpresas);        
    }

    public delegate void OnProcessRecordImportDelegate(Progreso Progreso);
}

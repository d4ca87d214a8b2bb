/*
 * Declares two delegate signatures for exporting a BootstrapGridView, passing token, session
 * objects, a Progreso reporter, the grid's PlaceHolder and a document type string.
 */
using DevExpress.Web.Bootstrap;
using IxdeRex.Entidades;
using System.Web.SessionState;
using System.Web.UI.WebControls;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios.Exportaciones
{
    public delegate void Exportar(EToken Token, ESesion Sesion, Progreso ReportarProgreso, HttpSessionState Session, PlaceHolder ContainerGrid, BootstrapGridView Grid, string TipoDocumento);
    /// <summary>
    /// Matches Exportar, but adds a column display text handler placed just before TipoDocumento.
    /// </summary>
    public delegate void ExportarExtra(EToken Token, ESesion Sesion, Progreso ReportarProgreso, HttpSessionState Session, PlaceHolder ContainerGrid, BootstrapGridView Grid, BootstrapGridViewColumnDisplayTextEventHandler CustomColumnDisplayText, string TipoDocumento);
}

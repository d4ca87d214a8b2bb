/*
 * Runs one background export of the commercial client list to a PDF or Excel file and reports its
 * progress. Exportar checks its inputs, then has LNExportaciones.PrepararDatos gather the rows,
 * publishes a "generating" step, and lets LNExportaciones.Exportar build the bytes. It stores the
 * result through BinariosExportaciones and publishes the final state. Every stage shares this
 * instance's CancellationTokenSource. Progress is published through Sincronizacion.Asignar after
 * the steps are added.
 */
using System.Web;
using System;
using System.Collections.Generic;

using IxdeRex.Entidades;
using DevExpress.Web.Bootstrap;
using System.Drawing.Printing;
using IxdeRex;
using IxdeRex.LogicaNegocios.Sincronizaciones;
using System.Threading;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios.Exportaciones.Comercial
{
    class Clientes : IExportable
    {
        /// <summary>
        /// The same source is handed to every stage, so a single Cancel on it reaches data
        /// preparation, file generation and each publish.
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        public Clientes()
        {
            TokenCancelacion = new CancellationTokenSource();
        }

        public void Exportar(EToken Token, ESesion Sesion, Progreso ReportarProgreso, System.Web.UI.WebControls.PlaceHolder ContainerGrid, BootstrapGridView GridClientes, BootstrapGridViewColumnDisplayTextEventHandler CustomColumnDisplayText, string TipoDocumento, bool TodasEmpresas)
        {
            try
            {
                // The exception is thrown inside the try block, so it goes to the general catch
                // below and is logged, not passed back to the caller.
                if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                ReportarProgreso.TotalRegistros = 0;
                // This export passes false for all companies, whatever TodasEmpresas holds, and
                // resets the record total to 0 before preparation.
                IEnumerable<IEnumerable<object>> ListaDatos = LNExportaciones.PrepararDatos(Token, Sesion, ReportarProgreso, GridClientes, Entidades.EntidadesExportar.ClientesComercial, TipoDocumento, TokenCancelacion, false);
                ReportarProgreso.Add(new PasoProgreso("Generando Archivo (Puede tardar algunos minutos)", EEstatusProgreso.Progreso));
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                // Publishing before this call lets the reader show the "generating" step while the
                // file, set on A3Extra paper, is built; the display-text handler is passed as
                // null.
                byte[] Datos = LNExportaciones.Exportar(Token, Sesion, ReportarProgreso, ContainerGrid, ListaDatos, GridClientes, TipoDocumento, "Clientes", PaperKind.A3Extra, TokenCancelacion, null);
                if (Datos != null)
                {
                    // Only the exact lowercase "pdf" selects PDF: "pdf" maps to PDF, while "PDF"
                    // or "xlsx" map to Excel, because the comparison is ordinal and
                    // case-sensitive.
                    int IdBinario = BinariosExportaciones.AgregarBinarioExportacion(Token.IdLicencia, Token.IdUsuario, TipoDocumento == "pdf" ? TiposBinarios.PDF : TiposBinarios.Excel, ReportarProgreso.Entidad, ReportarProgreso.ExtensionArchivo, Datos);
                    // The binary id is set before the Terminado step is added and published, so a
                    // reader that sees the job finished can already find the stored file.
                    ReportarProgreso.IdBinarioArchivo = IdBinario;
                    ReportarProgreso.Add(new PasoProgreso("Archivo listo para descargar", EEstatusProgreso.Terminado));
                }
                else ReportarProgreso.Add(new PasoProgreso("Estatus: Error al exportar documento", EEstatusProgreso.Terminado));
                // This second publish carries the final step; without it the reader would still
                // see only the "generating" step.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception Ex)
            {
                // An error still closes the job as Terminado so the reader stops polling; a
                // cancellation ends silently with no step and no publish.
                ReportarProgreso.Add(new PasoProgreso("Estatus: Error al exportar documento", EEstatusProgreso.Terminado));
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNExportaciones.cs.Comercial.Clientes");
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
        }
    }
}

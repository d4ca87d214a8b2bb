/*
 * Runs one background export of the product list to PDF or Excel. Unlike the commercial exporters,
 * it forwards TodasEmpresas to data preparation and the custom column display-text handler to file
 * generation, and it starts the record total at 1. It flows from PrepararDatos through Exportar to
 * BinariosExportaciones storage. Each progress step is published with Sincronizacion.Asignar, and
 * one CancellationTokenSource per instance is shared by every stage.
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

namespace MelriVik.UtileriasDevExpress.LogicaNegocios.Exportaciones.Dramelin
{
    class Productos : IExportable
    {
        /// <summary>
        /// One source per exporter instance, passed to preparation, generation and every publish,
        /// so one Cancel stops them all.
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        public Productos()
        {
            TokenCancelacion = new CancellationTokenSource();
        }

        public void Exportar(EToken Token, ESesion Sesion, Progreso ReportarProgreso, System.Web.UI.WebControls.PlaceHolder ContainerGrid, BootstrapGridView GridProductos, BootstrapGridViewColumnDisplayTextEventHandler CustomColumnDisplayText, string TipoDocumento, bool TodasEmpresas)
        {
            try
            {
                // Raised inside the try block, so the general catch logs it and records the error
                // step.
                if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                // This exporter starts the record total at 1 before preparation, while the
                // commercial exporters start it at 0.
                ReportarProgreso.TotalRegistros = 1;

                // TodasEmpresas is passed through here, so the caller decides whether rows from
                // every company are included.
                IEnumerable<IEnumerable<object>> ListaDatos = LNExportaciones.PrepararDatos(Token, Sesion, ReportarProgreso, GridProductos, Entidades.EntidadesExportar.Productos, TipoDocumento, TokenCancelacion, TodasEmpresas);
                ReportarProgreso.Add(new PasoProgreso("Generando Archivo (Puede tardar algunos minutos)", EEstatusProgreso.Progreso));
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                // A null result is treated as a failed export below, not as an exception, so both
                // paths must still end in a Terminado step.
                byte[] Datos = LNExportaciones.Exportar(Token, Sesion, ReportarProgreso, ContainerGrid, ListaDatos, GridProductos, TipoDocumento, "Productos", PaperKind.A3Extra, TokenCancelacion, CustomColumnDisplayText);
                if (Datos != null)
                {
                    // Ordinal, case-sensitive comparison: "pdf" gives a PDF binary; "PDF", "xlsx"
                    // or any other value gives Excel.
                    int IdBinario = BinariosExportaciones.AgregarBinarioExportacion(Token.IdLicencia, Token.IdUsuario, TipoDocumento == "pdf" ? TiposBinarios.PDF : TiposBinarios.Excel, ReportarProgreso.Entidad, ReportarProgreso.ExtensionArchivo, Datos);
                    // Assigned before the Terminado step and the final publish, so the published
                    // state already points at the stored file.
                    ReportarProgreso.IdBinarioArchivo = IdBinario;
                    ReportarProgreso.Add(new PasoProgreso("Archivo listo para descargar", EEstatusProgreso.Terminado));
                }
                else ReportarProgreso.Add(new PasoProgreso("Estatus: Error al exportar documento", EEstatusProgreso.Terminado));
                // Publishes the final step for both the stored-file and the failed-export paths;
                // without it the reader would stay on the "generating" step.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception Ex)
            {
                // A failure also closes the job as Terminado so the progress reader stops
                // waiting; a cancellation is swallowed without adding a step or publishing state.
                ReportarProgreso.Add(new PasoProgreso("Estatus: Error al exportar documento", EEstatusProgreso.Terminado));
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNExportaciones.cs.Productos");
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
        }
    }
}

/*
 * Runs one background export of the commercial product list to PDF or Excel. It prepares rows with
 * LNExportaciones.PrepararDatos, builds the file with LNExportaciones.Exportar and stores the
 * bytes with BinariosExportaciones. It records each stage as a PasoProgreso and publishes it
 * through Sincronizacion.Asignar. All stages share one CancellationTokenSource owned by the
 * instance.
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
    class Productos : IExportable
    {
        /// <summary>
        /// A new source is created per instance and exposed publicly, so whoever holds the exporter
        /// can cancel every stage through it.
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
                // Thrown inside the try block, so the general catch below handles and logs it.
                if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                ReportarProgreso.TotalRegistros = 0;

                // The export always passes false for all companies and starts the record total at
                // 0, whatever TodasEmpresas holds.
                IEnumerable<IEnumerable<object>> ListaDatos = LNExportaciones.PrepararDatos(Token, Sesion, ReportarProgreso, GridProductos, Entidades.EntidadesExportar.ProductosComercial, TipoDocumento, TokenCancelacion, false);
                ReportarProgreso.Add(new PasoProgreso("Generando Archivo (Puede tardar algunos minutos)", EEstatusProgreso.Progreso));
                // Published before the possibly slow file generation, so readers see the
                // "generating" step while they wait.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                // Uses A3Extra paper and passes no display-text handler, so column text is
                // exported without a custom formatter.
                byte[] Datos = LNExportaciones.Exportar(Token, Sesion, ReportarProgreso, ContainerGrid, ListaDatos, GridProductos, TipoDocumento, "Productos", PaperKind.A3Extra, TokenCancelacion, null);
                if (Datos != null)
                {
                    // The comparison is case-sensitive: only "pdf" stores a PDF binary, and any
                    // other value, such as "PDF", is stored as Excel.
                    int IdBinario = BinariosExportaciones.AgregarBinarioExportacion(Token.IdLicencia, Token.IdUsuario, TipoDocumento == "pdf" ? TiposBinarios.PDF : TiposBinarios.Excel, ReportarProgreso.Entidad, ReportarProgreso.ExtensionArchivo, Datos);
                    // Set before the Terminado step and the publish that follows, so the final
                    // state already carries the file's id.
                    ReportarProgreso.IdBinarioArchivo = IdBinario;
                    ReportarProgreso.Add(new PasoProgreso("Archivo listo para descargar", EEstatusProgreso.Terminado));
                }
                else ReportarProgreso.Add(new PasoProgreso("Estatus: Error al exportar documento", EEstatusProgreso.Terminado));
                // The last publish makes the Terminado step visible. Both the success and the
                // null-result paths reach it.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception Ex)
            {
                // An error still closes the job as Terminado; a cancellation ends silently with
                // no step and no publish.
                ReportarProgreso.Add(new PasoProgreso("Estatus: Error al exportar documento", EEstatusProgreso.Terminado));
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNExportaciones.cs.Comercial.Productos");
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
        }
    }
}

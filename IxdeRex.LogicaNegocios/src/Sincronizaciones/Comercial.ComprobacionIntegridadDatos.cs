/*
 * Checks that documents, and for an exhaustive check their movements, stored in this application
 * still match the same records in the external commercial database reached through the company's
 * transfer license. The method loads the local "extra" records, queries the commercial tables for
 * the IDs they reference, and compares the identifier in each commercial row's CTEXTOEXTRA3 with
 * the local IdentificadorExterno1. Matches and mismatches are counted on the shared Progreso
 * object. Per-record errors and mismatch lists go to BitacoraError, and a final step marks the
 * check as finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IdeaTransferContPAQi;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static partial class Documentos
    {
        public static partial class Comercial
        {
            /// <summary>
            /// Returns nothing and reports only through ReportarProgreso; an exception escaping the
            /// body is caught below and logged, so callers never see it.
            /// </summary>
            public static void ComprobarIntegridadDatos(EToken Token, ESesion Sesion, int IdEmpresa, LicenciaIdeaTransfer NuevaLicenciaIdeaTransferEmpresa, ENivelComprobacionDatos NivelComprobacion, Progreso ReportarProgreso)
            {
                try
                {
                    // Token is checked first, so when both are null the exception names the token.
                    if(Token == null || Sesion == null)
                        throw new ArgumentNullException((Token == null? "token": "Sesión"));

                    if(ReportarProgreso == null)
                        throw new ArgumentNullException("Sesión");

                    var empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, IdEmpresa);

                    // The connection test must succeed with no minimum-version message before any
                    // query runs; otherwise only the else branches at the end report the outcome.
                    var version = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, NuevaLicenciaIdeaTransferEmpresa, 0, 0, false);

                    if (version.Exito && (string.IsNullOrEmpty(version.MensajeVersionMinima)))
                    {
                        // Normal uses a limit of 1000 and any other level 2000.
                        var DocumentosExtra = LNDocumentos.ObtenerDocumentosExtra(Token, Sesion, empresa.IdEmpresa, NivelComprobacion == ENivelComprobacionDatos.Normal ? 1000 : 2000);
                      
                        // Distinct IDs are joined into a comma list for the SQL IN clause. An
                        // empty local list becomes "0" so the query stays valid and simply returns
                        // no rows.
                        var strDocumentosBuscar = string.Join(", ", DocumentosExtra.Select(D => D.IdDocumentoComercialPremium).Distinct());
                        strDocumentosBuscar = (string.IsNullOrWhiteSpace(strDocumentosBuscar)) ? "0" : strDocumentosBuscar;
                        var dtDocumentos = Query.ObtenerDTDesdeQuery(NuevaLicenciaIdeaTransferEmpresa,
                        @"SELECT 
                                                                                                    CIDDOCUMENTO, CTEXTOEXTRA3, CSERIEDOCUMENTO, CFOLIO 
                                                                                                FROM admDocumentos WHERE CIDDOCUMENTO IN (" + strDocumentosBuscar + ")");

                        // Starts as an empty table so the total and the movement block below work
                        // unchanged when the check is not exhaustive.
                        var dtMovimientos = new DataTable();
                        var DetalleDocumentos = new List<EDetalleDocumentoExtra>();
                        // Only the exhaustive level loads local detail records and queries
                        // admMovimientos, joined to admDocumentos for series and folio.
                        if (NivelComprobacion == ENivelComprobacionDatos.Exhaustiva)
                        {
                            DetalleDocumentos = LNDocumentos.ObtenerDetalleDocumentosExtra(Token, Sesion, empresa.IdEmpresa, 2000);

                            var strMovimientosBuscar = string.Join(", ", DetalleDocumentos.Select(D => D.IdDetalleDocumentoComercialPremium).Distinct());
                            strMovimientosBuscar = (string.IsNullOrWhiteSpace(strMovimientosBuscar)) ? "0" : strMovimientosBuscar;
                            dtMovimientos = Query.ObtenerDTDesdeQuery(NuevaLicenciaIdeaTransferEmpresa,
                            @"SELECT 
                                                                                                        CIDMOVIMIENTO, M.CTEXTOEXTRA3, CNUMEROMOVIMIENTO, CSERIEDOCUMENTO, CFOLIO
                                                                                                    FROM admMovimientos M
																											JOIN admDocumentos D ON D.CIDDOCUMENTO = M.CIDDOCUMENTO
																											WHERE M.CIDMOVIMIENTO IN (" + strMovimientosBuscar + ")");
                        }

                        // Sets the total before either loop so the "Avance: n/total" steps count
                        // documents and movements against one shared total.
                        ReportarProgreso.TotalRegistros = dtDocumentos.Rows.Count + dtMovimientos.Rows.Count;

                        // A first column whose name contains "ERROR" is taken as an error result
                        // from the query helper, and CIDDOCUMENTO must be present before rows are
                        // read.
                        if (dtDocumentos != null && dtDocumentos.Rows.Count > 0 && !dtDocumentos.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR") && dtDocumentos.Columns.Contains("CIDDOCUMENTO"))
                        {
                            var registrosActualizados = 0;
                            List<string> DocumentosDiferentes = new List<string>();
                            foreach (DataRow drDocumentoComercial in dtDocumentos.Rows)
                            {
                                // Series and folio are concatenated with no separator, e.g. "A"
                                // and "15" give "A15", and this label names the document in the
                                // logs.
                                string FolioCompleto = drDocumentoComercial["CSERIEDOCUMENTO"].ToString() + drDocumentoComercial["CFOLIO"].ToString();
                                try
                                {
                                    // Each row is matched to the local record by the commercial
                                    // document ID. If no match exists, the comparison below throws
                                    // and the catch counts the row as an error.
                                    var DocumentoComercial = DocumentosExtra.FirstOrDefault(D => D.IdDocumentoComercialPremium == Convert.ToInt32(drDocumentoComercial["CIDDOCUMENTO"]));
                                    // The trimmed text is split on "--" with empty parts removed:
                                    // "ABC--123" gives ["ABC","123"] and compares "123", while
                                    // "123" alone compares "123". Empty text gives no parts, and
                                    // indexing it throws into the catch.
                                    var solo_identificaion = drDocumentoComercial["CTEXTOEXTRA3"].ToString().Trim().Split(new string[] { "--" }, StringSplitOptions.RemoveEmptyEntries);
                                    var identificacionAStringcomparar = solo_identificaion.Length > 1 ? solo_identificaion[1] : solo_identificaion[0];
                                    // Only the local value is trimmed, so surrounding spaces
                                    // inside the split part make the values differ.
                                    if (DocumentoComercial.IdentificadorExterno1.Trim() == identificacionAStringcomparar)
                                    {
                                        ReportarProgreso.RegistrosExito++;
                                        registrosActualizados++;
                                    }
                                    else
                                    {
                                        // Mismatches are collected and written to the log once,
                                        // after the loop, as a single message.
                                        DocumentosDiferentes.Add(FolioCompleto);
                                        ReportarProgreso.RegistrosError++;
                                    }

                                }
                                catch (Exception )
                                {
                                    // The exception detail is discarded here. Only the folio is
                                    // logged, and the row still counts as processed below.
                                    ReportarProgreso.BitacoraError += "Error| " + "Error al comprobar el Documento de Comercial: " + FolioCompleto + " : Revisar la Bitácora de Errores ||";
                                    ReportarProgreso.RegistrosError++;
                                }
                                // Runs for match, mismatch and exception alike, so
                                // RegistrosProcesados always grows by one per row.
                                ReportarProgreso.RegistrosProcesados++;
                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Comprobación de Datos."));
                            }
                            if (DocumentosDiferentes.Count > 0)
                                ReportarProgreso.BitacoraError += "Error| " + "Los siguientes documentos no coinciden con la información en Dramelin POS: " + String.Join(", ", DocumentosDiferentes) + ". ||";
                            // Added even when the count is zero, so every run with document rows
                            // logs a success line.
                            ReportarProgreso.BitacoraExito += "Exito| " + "Se comprobaron exitosamente " + registrosActualizados + " Documento(s) ||";
                        }

                        else if (dtDocumentos != null && dtDocumentos.Rows.Count > 0 && dtDocumentos.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR"))
                            ReportarProgreso.Add(new PasoProgreso(dtDocumentos.Rows[0][0].ToString()));

                        // Same error-table and column checks as for documents. With a
                        // non-exhaustive level the table is empty and this block is skipped.
                        if (dtMovimientos != null && dtMovimientos.Rows.Count > 0 && !dtMovimientos.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR") && dtMovimientos.Columns.Contains("CIDMOVIMIENTO"))
                        {
                            var registrosActualizados = 0;
                            List<string> MovimientosDiferentes = new List<string>();

                            foreach (DataRow drMovimientosComercial in dtMovimientos.Rows)
                            {
                                string FolioCompleto = drMovimientosComercial["CSERIEDOCUMENTO"].ToString() + drMovimientosComercial["CFOLIO"].ToString();
                                try
                                {
                                    // Matches by movement ID against the local detail records
                                    // loaded for the exhaustive check, with the same
                                    // split-and-compare rule as documents.
                                    var DetalleDocumentoComercial = DetalleDocumentos.FirstOrDefault(D => D.IdDetalleDocumentoComercialPremium == Convert.ToInt32(drMovimientosComercial["CIDMOVIMIENTO"]));
                                    var solo_identificaion = drMovimientosComercial["CTEXTOEXTRA3"].ToString().Trim().Split(new string[] { "--" }, StringSplitOptions.RemoveEmptyEntries);
                                    var identificacionAStringcomparar = solo_identificaion.Length > 1 ? solo_identificaion[1] : solo_identificaion[0];
                                    if (DetalleDocumentoComercial.IdentificadorExterno1.Trim() == identificacionAStringcomparar)
                                    {
                                        ReportarProgreso.RegistrosExito++;
                                        registrosActualizados++;
                                    }
                                    else
                                    {
                                        // A movement is labelled by its movement number plus the
                                        // parent document folio, e.g. "3 del Documento A15".
                                        MovimientosDiferentes.Add(drMovimientosComercial["CNUMEROMOVIMIENTO"].ToString() + " del Documento " + FolioCompleto);
                                        ReportarProgreso.RegistrosError++;
                                    }

                                }
                                catch (Exception)
                                {
                                    // As with documents, the exception is swallowed and the
                                    // movement counts as an error.
                                    ReportarProgreso.BitacoraError += "Error| " + "Error al comprobar el Movimiento de Comercial: " + drMovimientosComercial["CNUMEROMOVIMIENTO"].ToString() + " del Documento " + FolioCompleto  + " : Revisar la Bitácora de Errores ||";
                                    ReportarProgreso.RegistrosError++;
                                }
                                ReportarProgreso.RegistrosProcesados++;
                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Comprobación de Datos."));
                            }
                            if (MovimientosDiferentes.Count > 0) 
                                ReportarProgreso.BitacoraError += "Error| " + "Los siguientes movimientos no coinciden con la información en Dramelin POS: " + String.Join(", ", MovimientosDiferentes) + ". ||";
                            ReportarProgreso.BitacoraExito += "Exito| " + "Se comprobaron exitosamente " + registrosActualizados + " Movimiento(s) ||";
                        }
                        else if (dtMovimientos != null && dtMovimientos.Rows.Count > 0 && dtMovimientos.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR"))
                            ReportarProgreso.Add(new PasoProgreso(dtMovimientos.Rows[0][0].ToString()));
                        // Marks the run finished, with the precomputed total, even when there were
                        // no rows or the query returned an error table.
                        ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                       
                    }
                    else if (!string.IsNullOrEmpty(version.MensajeVersionMinima))
                        ReportarProgreso.Add(new PasoProgreso(version.MensajeVersionMinima, EEstatusProgreso.Terminado));
                    else
                        ReportarProgreso.Add(new PasoProgreso("No se pudo realizar la comprobación de registros por problemas con el conector: " + version.MensajePruebaConexión, EEstatusProgreso.Error));
                }
                catch (Exception ex)
                {
                    // Failures outside the per-row handlers, including the null-argument checks,
                    // are only logged here. The progress object then gets no finishing step.
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ComprobacionIntegridadDatos.cs");
                }
            }
        }
    }
}

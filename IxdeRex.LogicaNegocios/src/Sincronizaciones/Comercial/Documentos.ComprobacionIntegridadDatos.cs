/*
 * Deletes documents from the Comercial database and checks that previously synchronized documents
 * and movements still match their local records. Eliminar calls the transfer library's delete
 * routine and treats return codes 0 and 1 as success. ComprobarIntegridadDatos loads the local
 * records of synchronized documents, and at the exhaustive level also their movements. It queries
 * the matching rows from admDocumentos and admMovimientos by id and compares the id kept in
 * CTEXTOEXTRA3 with each record's IdentificadorExterno1. Counts and messages build up on the
 * shared Progreso object, which is published through Sincronizacion.Asignar after every row and
 * again at the end.
 */
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IdeaTransferContPAQi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public partial class Documentos : IDocumento
    {
        /// <summary>
        /// Deletes the document with the given Comercial id under the company's license and returns
        /// whether it succeeded. A null Token returns a result with Exito false and a lost-session
        /// message. Any other exception is logged and also leaves Exito false.
        /// </summary>
        public static EResultado Eliminar(EToken Token, ESesion Sesion, int IdDocumentoCONTPAQ, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = string.Empty;
            try
            {
                if (Token == null)
                    throw new ArgumentNullException("Token");


                // The library's return code decides the outcome: 0 and 1 both count as a
                // successful deletion, and any other code leaves Exito false.
                int LogicaResultado = IdeaTransferContPAQi.Documentos.EliminaDocumento(LicenciaIdeaTransferEmpresa, IdDocumentoCONTPAQ, 0);
                if (LogicaResultado == 0
                    || LogicaResultado == 1)
                {
                    // Looks the document up again by id after the delete call; ISNULL makes a null
                    // id read as 0.
                    DataTable dt = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa,
                                                            "SELECT ISNULL(CIDDOCUMENTO, 0) CIDDOCUMENTO FROM admDocumentos WHERE CIDDOCUMENTO = @IdDocumento",
                                                            new Query.Parametro("@IdDocumento", SqlDbType.Int, IdDocumentoCONTPAQ));

                    // A result whose first column name contains ERROR is the query helper's error
                    // report, not data, so it is never read as a document row.
                    if (dt != null && dt.Rows.Count > 0 && !dt.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR") && dt.Columns.Contains("CIDDOCUMENTO"))
                    {
                        Resultado.Exito = dt.Rows[0]["CIDDOCUMENTO"].ToString() == "0";
                    }
                }
                Resultado.Exito = LogicaResultado == 0
                                  || LogicaResultado == 1;
            }
            catch (ArgumentNullException)
            {
                // An ArgumentNullException, such as the one from the Token check, is shown as a
                // lost session instead of being logged.
                Resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.CanceladoComercialPremium");
            }

            return Resultado;
        }

        /// <summary>
        /// Checks the synchronized records of company IdEmpresa against the Comercial database
        /// reached through the given license. Normal checks documents only, while Exhaustiva also
        /// checks movements. Results reach the caller only through ReportarProgreso. A null Token,
        /// Sesion or ReportarProgreso, or any other failure, is logged and ends the method with no
        /// final step, and cancellation exits silently.
        /// </summary>
        public void ComprobarIntegridadDatos(EToken Token, ESesion Sesion, int IdEmpresa, 
                                             LicenciaIdeaTransfer NuevaLicenciaIdeaTransferEmpresa, 
                                             ENivelComprobacionDatos NivelComprobacion, Progreso ReportarProgreso)
        {
            try
            {
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, IdEmpresa);
                // Checking runs only when the connector succeeds and reports no minimum-version
                // message; otherwise a single final step explains why.
                var ResultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, NuevaLicenciaIdeaTransferEmpresa, 0, 0, false);

                if (ResultadoConector.Exito && string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                {
                    // Normal passes 1000 and every other level passes 2000 as the filter for the
                    // local documents to check.
                    var FiltroDocumento = NivelComprobacion == ENivelComprobacionDatos.Normal ? 1000 : 2000;
                    List<EDocumentoExtra> DocumentosExtra = LNDocumentos.ObtenerDocumentosExtra(Token, Sesion, Empresa.IdEmpresa, FiltroDocumento);
                    // Ids are de-duplicated and joined into a comma list for the IN clause, e.g.
                    // ids 5, 5 and 9 give "5, 9".
                    var IdDocumentosExtra = string.Join(", ", DocumentosExtra.Select(D => D.IdDocumentoComercialPremium.ToString()).Distinct());
                    // With no local documents the list becomes "0", which keeps the IN clause
                    // valid SQL.
                    IdDocumentosExtra = string.IsNullOrWhiteSpace(IdDocumentosExtra) ? "0" : IdDocumentosExtra;

                    DataTable dtDocumentosComercial = Query.ObtenerDTDesdeQuery(NuevaLicenciaIdeaTransferEmpresa,
                                                                               @"SELECT 
                                                                                    CIDDOCUMENTO, CTEXTOEXTRA3, CSERIEDOCUMENTO, CFOLIO 
                                                                                FROM admDocumentos WHERE CIDDOCUMENTO IN (" + IdDocumentosExtra + ")");

                    // Starts empty so that, below the Exhaustiva level, the total and the movement
                    // loop both see zero movement rows.
                    DataTable dtMovimientosComercial = new DataTable();
                    List<EDetalleDocumentoExtra> MovimientosExtra = new List<EDetalleDocumentoExtra>();
                    if (NivelComprobacion == ENivelComprobacionDatos.Exhaustiva)
                    {
                        var FiltroMovimiento = 2000;
                        MovimientosExtra = LNDocumentos.ObtenerDetalleDocumentosExtra(Token, Sesion, Empresa.IdEmpresa, FiltroMovimiento);

                        // Built the same way as the document id list, with "0" used when there are
                        // no local movements.
                        var IdDetalleDocumentosExtra = string.Join(", ", MovimientosExtra.Select(D => D.IdDetalleDocumentoComercialPremium.ToString()).Distinct());
                        IdDetalleDocumentosExtra = string.IsNullOrWhiteSpace(IdDetalleDocumentosExtra) ? "0" : IdDetalleDocumentosExtra;
                        // Each movement is joined to its document so that error messages can name
                        // the document by series and folio.
                        dtMovimientosComercial = Query.ObtenerDTDesdeQuery(NuevaLicenciaIdeaTransferEmpresa,
                                                                                   @"SELECT 
                                                                                        CIDMOVIMIENTO, M.CTEXTOEXTRA3, CNUMEROMOVIMIENTO, CSERIEDOCUMENTO, CFOLIO
                                                                                    FROM admMovimientos M
																					JOIN admDocumentos D ON D.CIDDOCUMENTO = M.CIDDOCUMENTO
																					    WHERE M.CIDMOVIMIENTO IN (" + IdDetalleDocumentosExtra + ")");
                    }

                    // The total covers both tables, so the Avance messages count documents and
                    // movements on one scale, e.g. 40 documents and 60 movements show x/100.
                    ReportarProgreso.TotalRegistros = dtDocumentosComercial.Rows.Count + dtMovimientosComercial.Rows.Count;

                    //Si tengo Documentos
                    if (dtDocumentosComercial != null && dtDocumentosComercial.Rows.Count > 0 && !dtDocumentosComercial.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR") && dtDocumentosComercial.Columns.Contains("CIDDOCUMENTO"))
                    {
                        // Per-table count used only for this table's summary;
                        // ReportarProgreso.RegistrosExito keeps the running total across both
                        // tables.
                        var Exitosos = 0;
                        var DocumentosError = new List<string>();
                        foreach (DataRow drDocumentoComercial in dtDocumentosComercial.Rows)
                        {
                            // Series plus folio names the document in messages, e.g. series "A"
                            // and folio "15" give "A15".
                            var DocuentoActual = drDocumentoComercial["CSERIEDOCUMENTO"].ToString() + drDocumentoComercial["CFOLIO"].ToString();
                            try
                            {
                                // Matches the Comercial row back to its local record by id. When
                                // none matches, the dereference below throws and the row is
                                // counted in the catch.
                                EDocumentoExtra DocumentoComercial = DocumentosExtra.FirstOrDefault(D => D.IdDocumentoComercialPremium == Convert.ToInt32(drDocumentoComercial["CIDDOCUMENTO"]));

                                // CTEXTOEXTRA3 may hold a prefix and the id joined by "--".
                                // "T--123" splits to [T, 123] and yields 123, while a plain "123"
                                // yields itself. A blank field splits to nothing, so indexing
                                // throws and the row counts as an error.
                                var strID = drDocumentoComercial["CTEXTOEXTRA3"].ToString().Trim().Split(new string[] { "--" }, StringSplitOptions.RemoveEmptyEntries);
                                var ID = strID.Length > 1 ? strID[1] : strID[0]; //Valida si es de tienda ya que viene un prefijo el ID

                                // Compared as trimmed strings, so "0123" and "123" do not match.
                                if (DocumentoComercial.IdentificadorExterno1.Trim() == ID)
                                {
                                    ReportarProgreso.RegistrosExito++;
                                    Exitosos++; //Contamos con éxito
                                }
                                else
                                {
                                    DocumentosError.Add(DocuentoActual); //Agregamos error
                                    ReportarProgreso.RegistrosError++;
                                }

                            }
                            catch (Exception ex)
                            {
                                // Exceptions are written to the error log and summarized on the
                                // progress object with the document's series and folio.
                                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ComprobacionIntegridadDatos.cs");
                                ReportarProgreso.BitacoraError += "Error| Error al comprobar el Documento de Comercial: " + DocuentoActual + " : Revisar la Bitácora de Errores ||";
                                ReportarProgreso.RegistrosError++;
                            }

                            // Incremented for every row, whether it matched, failed to match or
                            // threw, so RegistrosProcesados ends equal to the row count.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Comprobación de Datos.", EEstatusProgreso.Progreso));
                            // Publishes progress after each row together with the instance's
                            // cancellation source. An OperationCanceledException raised from here
                            // ends the whole check through the outer catch.
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                        }
                        if (DocumentosError.Count > 0)
                        {
                            //Tomamos la info del error
                            ReportarProgreso.BitacoraError += "Error| Los siguientes documentos no coinciden con la información en MelriVik: " + string.Join(", ", DocumentosError) + ". ||";
                        }
                        // The success summary is appended even when some documents failed.
                        ReportarProgreso.BitacoraExito += "Exito| Se comprobaron exitosamente " + Exitosos + " Documento(s) ||";
                    }
                    else if (dtDocumentosComercial != null && dtDocumentosComercial.Rows.Count > 0 && dtDocumentosComercial.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR"))
                    {
                        // When the query returns an error report, its first cell becomes a
                        // progress step and no document is counted.
                        ReportarProgreso.Add(new PasoProgreso(dtDocumentosComercial.Rows[0][0].ToString(), EEstatusProgreso.Progreso));
                    }

                    //Si tengo Movimientos
                    if (dtMovimientosComercial != null && dtMovimientosComercial.Rows.Count > 0 && !dtMovimientosComercial.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR") && dtMovimientosComercial.Columns.Contains("CIDMOVIMIENTO"))
                    {
                        var Exitosos = 0;
                        var MovimientosError = new List<string>();
                        foreach (DataRow drMovimientosComercial in dtMovimientosComercial.Rows)
                        {
                            var DocuentoActual = drMovimientosComercial["CSERIEDOCUMENTO"].ToString() + drMovimientosComercial["CFOLIO"].ToString();
                            try
                            {
                                // Same matching as for documents, by movement id. A missing local
                                // record or a blank CTEXTOEXTRA3 ends in the catch.
                                EDetalleDocumentoExtra ArticuloComercial = MovimientosExtra.FirstOrDefault(D => D.IdDetalleDocumentoComercialPremium == Convert.ToInt32(drMovimientosComercial["CIDMOVIMIENTO"]));

                                var strID = drMovimientosComercial["CTEXTOEXTRA3"].ToString().Trim().Split(new string[] { "--" }, StringSplitOptions.RemoveEmptyEntries);
                                var ID = strID.Length > 1 ? strID[1] : strID[0]; //Valida si es de tienda ya que viene un prefijo el ID

                                if (ArticuloComercial.IdentificadorExterno1.Trim() == ID)
                                {
                                    ReportarProgreso.RegistrosExito++;
                                    Exitosos++; //Contamos con éxito
                                }
                                else
                                {
                                    // Mismatches are named by movement number and document, e.g.
                                    // "3 del Documento A15".
                                    MovimientosError.Add(drMovimientosComercial["CNUMEROMOVIMIENTO"].ToString() + " del Documento " + DocuentoActual); //Agregamos error
                                    ReportarProgreso.RegistrosError++;
                                }

                            }
                            catch (Exception)
                            {
                                // Unlike the document loop, this catch does not write to the error
                                // log; it only adds the message to the progress object.
                                ReportarProgreso.BitacoraError += "Error| Error al comprobar el Movimiento de Comercial: " + drMovimientosComercial["CNUMEROMOVIMIENTO"].ToString() + " del Documento " + DocuentoActual + " : Revisar la Bitácora de Errores ||";
                                ReportarProgreso.RegistrosError++;
                            }

                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Comprobación de Datos.", EEstatusProgreso.Progreso));
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                        }
                        if (MovimientosError.Count > 0)
                        {
                            //Tomamos la info del error
                            ReportarProgreso.BitacoraError += "Error| Los siguientes movimientos no coinciden con la información en MelriVik: " + string.Join(", ", MovimientosError) + ". ||";
                        }
                        ReportarProgreso.BitacoraExito += "Exito| Se comprobaron exitosamente " + Exitosos + " Movimiento(s) ||";
                    }
                    else if (dtMovimientosComercial != null && dtMovimientosComercial.Rows.Count > 0 && dtMovimientosComercial.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR"))
                    {
                        ReportarProgreso.Add(new PasoProgreso(dtMovimientosComercial.Rows[0][0].ToString(), EEstatusProgreso.Progreso));
                    }

                    // The final step reports TotalRegistros, which includes rows that ended in
                    // error or mismatch.
                    ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                }
                else if (!string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                    ReportarProgreso.Add(new PasoProgreso(ResultadoConector.MensajeVersionMinima, EEstatusProgreso.Terminado));
                else
                    ReportarProgreso.Add(new PasoProgreso($"No se pudo realizar la comprobación de registros por problemas con el conector: {ResultadoConector.MensajePruebaConexión}", EEstatusProgreso.Error));

                // Publishes the last state on every branch of the connector check.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ComprobacionIntegridadDatos.cs");
            }
        }
    }
}

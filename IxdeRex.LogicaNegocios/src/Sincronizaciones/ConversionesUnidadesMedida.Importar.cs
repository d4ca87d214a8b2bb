/*
 * Imports unit-of-measure conversions into the session's company, either from the CONTPAQi
 * connector or from a spreadsheet table, and for each row adds a missing conversion, updates a
 * changed one or counts an unchanged one. Both methods share the Progreso object passed in:
 * TotalRegistros is set before the loop, and each row bumps RegistrosProcesados and either
 * RegistrosExito or RegistrosError. They also append text to BitacoraExito/BitacoraError and post
 * PasoProgreso steps. Each row runs in its own try/catch, so a failing row is logged and counted
 * without stopping the rest, while failures outside the loop end the import in the outer catch.
 */
namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;

    using Entidades;
    using IdeaTransferContPAQi;

    public static class ConversionesUnidadesMedida
    {
        /// <summary>
        /// Imports conversions read from the CONTPAQi connector, matching each one to a local
        /// record by its CONTPAQ autoincrement id rather than by its pair of units, and only after
        /// the connector check passes.
        /// </summary>
        public static void Importar(EToken Token, ESesion Sesion, DataTable ConversionesUnidadesMedidaSeleccionadas, Progreso ReportarProgreso)
        {
            try
            {
                // The parameter name is "token" when Token is null and "Sesión" otherwise,
                // including when only ReportarProgreso is missing. The throw happens inside the
                // try, so it reaches the outer catch, which logs it and posts no step when
                // progress is null.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                LicenciaIdeaTransfer Licencia;
                // The license returned through the out parameter is what lets the connector fetch
                // the full list of conversions when none were selected.
                EResultadoConector Resultado = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out Licencia, 0, 10);
                // A non-empty minimum-version message blocks the import even when the connection
                // test succeeded; that case gets its own step in the else branch below.
                if (Resultado.Exito && string.IsNullOrEmpty(Resultado.MensajeVersionMinima))
                {
                    // A null table means every conversion is imported from the connector, while an
                    // empty non-null table is not refetched and falls through to the "no
                    // conversions" step.
                    if (ConversionesUnidadesMedidaSeleccionadas == null)
						ConversionesUnidadesMedidaSeleccionadas = IdeaTransferContPAQi.UnidadesMedida.GetConversionesUnidad(Licencia, 10000);
                    if (ConversionesUnidadesMedidaSeleccionadas != null && ConversionesUnidadesMedidaSeleccionadas.Rows.Count > 0)
                    {
                        ReportarProgreso.Add(new PasoProgreso("Importando " + ConversionesUnidadesMedidaSeleccionadas.Rows.Count + " Conversiones Unidades de medida.", EEstatusProgreso.Inicio, ""));
                        ReportarProgreso.TotalRegistros = ConversionesUnidadesMedidaSeleccionadas.Rows.Count;
                        // aux counts updates, aux2 additions and aux3 unchanged rows; all three go
                        // into the success summary after the loop.
                        int aux = 0;
                        int aux2 = 0;
                        int aux3 = 0;
                        foreach (DataRow ConversionUnidadMedida in ConversionesUnidadesMedidaSeleccionadas.Rows)
                        {
                            try
                            {
                                EUnidadMedida UnidadMedida = new EUnidadMedida();
                                EUnidadMedida tmpUnidadMedida = new EUnidadMedida();

                                // Both units are looked up by the CONTPAQ ids in CIDUNIDAD1 and
                                // CIDUNIDAD2. A value that Convert.ToInt32 cannot convert throws,
                                // and the row ends in the catch below.
                                UnidadMedida = LNUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, Convert.ToInt32(ConversionUnidadMedida["CIDUNIDAD1"]));
                                tmpUnidadMedida = LNUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, Convert.ToInt32(ConversionUnidadMedida["CIDUNIDAD2"]));

                                EConversionUnidadMedida tmpConversionUnidadMedida = new EConversionUnidadMedida
                                {
                                    UnidadMedida1 = UnidadMedida,
                                    UnidadMedida2 = tmpUnidadMedida,
                                    FactorConversion = Convert.ToDecimal(ConversionUnidadMedida["CFACTORCONVERSION"]),
                                    IdConversionCONTPAQ = Convert.ToInt32(ConversionUnidadMedida["CIDAUTOINCSQL"])
                                };
                                // Stamps the session's company on the conversion before it is
                                // compared or saved.
                                tmpConversionUnidadMedida.Empresa.IdEmpresa = Sesion.IdEmpresa;

                                // A null result means no local record has this CONTPAQ id yet, so
                                // the row is added instead of compared.
                                EConversionUnidadMedida ConversionUnidadMedidaLocal = LNConversionesUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, tmpConversionUnidadMedida.IdConversionCONTPAQ);
                                EResultado Retorno;
                                if (ConversionUnidadMedidaLocal != null)
                                {
                                    //sólo actualiza si cambíó la relación
                                    if (!LNConversionesUnidadesMedida.IgualA(tmpConversionUnidadMedida, ConversionUnidadMedidaLocal))
                                    {
                                        // Carries over the local primary key so that Modificar
                                        // writes over the existing record instead of creating a
                                        // second one.
                                        tmpConversionUnidadMedida.IdConversionUnidadMedida = ConversionUnidadMedidaLocal.IdConversionUnidadMedida;
                                        Retorno = LNConversionesUnidadesMedida.Modificar(Token, Sesion, tmpConversionUnidadMedida);
                                        aux++;
                                    }
                                    else
                                    {
                                        // An identical conversion counts as a success without any
                                        // write.
                                        Retorno = new EResultado { Exito = true };
                                        aux3++;
                                    }
                                }
                                else
                                {
                                    Retorno = LNConversionesUnidadesMedida.Agregar(Token, Sesion, tmpConversionUnidadMedida);
                                    aux2++;
                                }

                                // On success two steps are posted for the row, this one before
                                // RegistrosProcesados is incremented and the one after the try.
                                // With 5 rows, the first row shows "Avance: 0/5" and then "Avance:
                                // 1/5".
                                if (Retorno.Exito)
                                {
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Conversiones Unidades de Medida.", EEstatusProgreso.Progreso, ""));
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    // The null-conditional yields an empty description when the
                                    // first unit could not be resolved; details are in the entry
                                    // already written by Agregar or Modificar.
                                    ReportarProgreso.BitacoraError += "Error| Error al importar la Conversión Unidad de Medida: " + tmpConversionUnidadMedida.UnidadMedida1?.Descripcion;
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Conversión Unidad de Medida " + tmpConversionUnidadMedida.UnidadMedida1?.Descripcion, "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.Importar.cs");
                                }
                            }
                            catch (Exception ex) 
                            {
                                // The raw CIDUNIDAD1 cell is used here because the entity may
                                // never have been built; the full exception text goes to the error
                                // log.
                                ReportarProgreso.BitacoraError += "Error| Error al importar la Conversión Unidad de Medida: " + ConversionUnidadMedida["CIDUNIDAD1"].ToString() + " : Revisar la Bitácora de Errores ||";
                                ReportarProgreso.RegistrosError++;
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar la Conversión Unidad de Medida " + ConversionUnidadMedida["CIDUNIDAD1"].ToString(), ex.ToString(), "Sincronizaciones.UnidadesMedida.Importar.cs");
                            }

                            // Runs after both the success and the failure paths, so once every row
                            // is handled RegistrosProcesados equals TotalRegistros.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Conversiones Unidades de Medida.", EEstatusProgreso.Progreso, ""));
                        }
                        // The summary is appended in a fixed order: added, then updated, then
                        // unchanged.
                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + aux2.ToString() + " Conversion(es) Unidad de Medida ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + aux.ToString() + " Conversion(es) Unidad de Medida ||";
                        ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + aux3.ToString() + " Conversion(es) Unidad de Medida ||";
                        ReportarProgreso.Add(new PasoProgreso("Conversiones Unidades de Medida Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Error, ""));
                    }
                    else
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron conversiones para importar", EEstatusProgreso.Terminado, ""));
                }
                else
                {
                    // The minimum-version message takes precedence and is only shown as a step; a
                    // connection failure is also written to the error log.
                    if (!string.IsNullOrEmpty(Resultado.MensajeVersionMinima))
                        ReportarProgreso.Add(new PasoProgreso(Resultado.MensajeVersionMinima, EEstatusProgreso.Error, ""));
                    else
                    {
                        ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de Conversiones Unidad de Medida por problemas con el conector: " + Resultado.MensajePruebaConexión, EEstatusProgreso.Error, ""));
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de Conversiones Unidad de Medida por problemas con el conector: " + Resultado.MensajePruebaConexión), "Sincronizaciones.ConversionesUnidadesMedida.Importar");
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any failure outside the per-row handling ends the import. It is recorded in the
                // error log, and a final step is posted when progress is available.
                if (ReportarProgreso != null)
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las conversiones", EEstatusProgreso.Terminado, ""));
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "Sincronizaciones.ConversionesUnidadesMedida.Importar.cs");
            }
        }

        /// <summary>
        /// Imports conversions from a spreadsheet table with columns UnidadMedida1, UnidadMedida2
        /// and Factor_Conversion, matching units and existing conversions by unit key instead of
        /// CONTPAQ ids.
        /// </summary>
        public static void ImportarDesdeExcel(EToken Token, ESesion Sesion, DataTable dtConversiones, Progreso ReportarProgreso)
        {
            try
            {
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                // A null table only posts an error step, while an empty table runs the loop zero
                // times and reports zero for every count.
                if(dtConversiones!=null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtConversiones.Rows.Count + " Conversiones Unidades de Medida.", EEstatusProgreso.Inicio, ""));
                    ReportarProgreso.TotalRegistros = dtConversiones.Rows.Count;
                    int aux = 0;
                    int aux2 = 0;
                    int aux3 = 0;
                    // correctos stays 0 and is passed unchanged to both the update and the add
                    // call.
                    int correctos = 0;
                    // Units and conversions are loaded once before the loop and searched in
                    // memory. A conversion added by this run is not put into the list, so a later
                    // row with the same pair of keys is not found as existing.
                    List<EUnidadMedida> listUnidadesMedida = LNUnidadesMedida.Obtener(Token, Sesion, Sesion.IdEmpresa);
                    List<EConversionUnidadMedida> listConversionUnidadMedida = LNConversionesUnidadesMedida.ObtenerPorIdEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    foreach (DataRow row in dtConversiones.Rows)
                    {
                        try
                        {
                            // Cells are trimmed and then compared with == to ClaveUnidad, which is
                            // an exact, case-sensitive match. An unknown key gives a null unit,
                            // and using its IdUnidadMedida further down throws into the row catch.
                            EUnidadMedida unidadMedida1 = listUnidadesMedida.AsEnumerable().Where(u => u.ClaveUnidad == row["UnidadMedida1"].ToString().Trim()).FirstOrDefault();
                            EUnidadMedida unidadMedida2 = listUnidadesMedida.AsEnumerable().Where(u => u.ClaveUnidad == row["UnidadMedida2"].ToString().Trim()).FirstOrDefault();
                            // The pair is matched in order, so a row with units (A, B) does not
                            // match a stored conversion with units (B, A).
                            EConversionUnidadMedida conversionUnidadMedida = listConversionUnidadMedida.AsEnumerable().Where(c => c.UnidadMedida1.ClaveUnidad == row["UnidadMedida1"].ToString().Trim() && c.UnidadMedida2.ClaveUnidad == row["UnidadMedida2"].ToString().Trim()).FirstOrDefault();

                            if (conversionUnidadMedida != null)
                            {
                                // Both factors pass through strings before Convert.ToDecimal, and
                                // decimal equality ignores scale: a stored 12.50 and a cell "12.5"
                                // compare equal, so the row counts as unchanged. When they differ,
                                // the update call sends only the existing conversion id and the
                                // new factor.
                                if (conversionUnidadMedida.UnidadMedida1.IdUnidadMedida != unidadMedida1.IdUnidadMedida || conversionUnidadMedida.UnidadMedida2.IdUnidadMedida != unidadMedida2.IdUnidadMedida || Convert.ToDecimal(conversionUnidadMedida.FactorConversion.ToString()) != Convert.ToDecimal(row["Factor_Conversion"].ToString()) )
                                {
                                    //realizar actualizacion de conversionUnidadMedida
                                    bool modConversionUnidadMedida = IxdeRex.ConversionesUnidadesMedida.ModificarConversionUnidadMedida(Token.IdLicencia, Token.IdUsuario, conversionUnidadMedida.IdConversionUnidadMedida, Convert.ToDecimal(row["Factor_Conversion"].ToString()), correctos);
                                    // The update call reports its outcome as a bool; false is
                                    // counted as an error with a generic log entry that points to
                                    // an earlier one.
                                    if (modConversionUnidadMedida)
                                    {
                                        aux++;
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Conversiones Unidades Medida.", EEstatusProgreso.Progreso, ""));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| Error al actualizar la conversión unidad medida: " + row["UnidadMedida1"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar  la conversión unidad medida " + row["UnidadMedida1"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.ConversionesUnidadesMedida.ImportarDesdeExcel.cs");


                                    }
                                }
                                else
                                {
                                    aux3++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Conversiones Unidades Medida.", EEstatusProgreso.Progreso, ""));
                                }
                            }
                            else
                            {
                                // A new conversion is built from the resolved unit ids and the
                                // cell's factor, and any returned row means the insert succeeded.
                                System.Data.DataTable res = IxdeRex.ConversionesUnidadesMedida.AgregarConversionUnidadMedida(Token.IdLicencia, Token.IdUsuario, unidadMedida1.IdUnidadMedida, unidadMedida2.IdUnidadMedida, Convert.ToDecimal(row["Factor_Conversion"].ToString()), correctos);
                                if (res.Rows.Count > 0)
                                {
                                    aux2++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Conversiones Unidades Medida.", EEstatusProgreso.Progreso, ""));
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += "Error| Error al agregar la conversión unidad medida: " + row["UnidadMedida1"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al agregar  la conversión unidad medida " + row["UnidadMedida1"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.ConversionesUnidadesMedida.ImportarDesdeExcel.cs");
                                }
                            }
                        }catch(Exception) 
                        {
                            // Any exception in the row is reported as an add failure whichever
                            // branch raised it, and the exception object is discarded, so the log
                            // gets only the generic text.
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += "Error| Error al agregar la conversión unidad medida: " + row["UnidadMedida1"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al agregar  la conversión unidad medida " + row["UnidadMedida1"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.ConversionesUnidadesMedida.ImportarDesdeExcel.cs");
                        }

                        // Like in Importar, this runs for every row whatever its outcome, so
                        // RegistrosProcesados ends equal to TotalRegistros.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Conversiones Unidad Medida.", EEstatusProgreso.Progreso, ""));
                    }
                    // The same three counters are summarized here: added (aux2), updated (aux) and
                    // unchanged (aux3).
                    ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + aux2.ToString() + " Conversion(es) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + aux.ToString() + " Conversion(es) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + aux3.ToString() + " Conversion(es) ||";
                    ReportarProgreso.Add(new PasoProgreso("Conversiones Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Error, ""));
                }
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ninguna conversión.", EEstatusProgreso.Error, ""));
                }
            
                
            }
            catch (Exception ex)
            {
                // Unlike Importar's outer catch, this one posts an Error step and appends the
                // exception message to BitacoraError as well as writing it to the error log.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las conversiones unidades medida", EEstatusProgreso.Error, ""));
                    ReportarProgreso.BitacoraError += "Error| " + ex.Message + " ||";
                }
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.ConversionesUnidadesMedida.ImportarDesdeExcel.cs");
            }
        }
    }
}

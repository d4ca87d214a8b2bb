/*
 * Imports unit-of-measure conversion rows from a table whose columns are UnidadMedida1,
 * UnidadMedida2 and Factor_Conversion. Local units and existing conversions are loaded once. For
 * each row, both units are found by trimmed key, and an existing conversion is looked for with the
 * same ordered pair. A matching conversion is updated when its ids or factor differ, and a row
 * with no match is added. Per-row results go into the shared Progreso counters and logs,
 * Sincronizacion.Asignar is called after each row, and operation-log entries mark the start and
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdeRex.Entidades;
using System.Data;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    public class ConversionesUnidadesMedida : IConversionUnidadMedida
    {
        /// <summary>
        /// Cancellation source passed to Sincronizacion.Asignar after each row and at the end;
        /// created per instance, replaceable through the setter.
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        public ConversionesUnidadesMedida() { TokenCancelacion = new CancellationTokenSource(); }

        public void Importar(EToken Token, ESesion Sesion, DataTable dtConversiones, Progreso ReportarProgreso)
        {
            try
            {
                // When Token is null the parameter name is "token", and otherwise "Sesión", even
                // if only ReportarProgreso is null; the general catch below handles it.
                if (Token == null || Sesion == null || ReportarProgreso == null) { throw new ArgumentNullException(Token == null ? "token" : "Sesión"); }

                // A null table ends with a single Terminado step; an empty table still runs the
                // full path with zero rows and writes zero-count summaries.
                if (dtConversiones != null)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se inició la importación de conversiones en la empresa: " + Sesion.IdEmpresa);

                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtConversiones.Rows.Count + " Conversiones Unidades de Medida.", EEstatusProgreso.Inicio, ""));

                    ReportarProgreso.TotalRegistros = dtConversiones.Rows.Count;

                    // Added, updated and unchanged totals used only for the summary lines.
                    int RegAct = 0;
                    int RegAgr = 0;
                    int RegSin = 0;

                    //Obtenida de base de datos de MelriVik
                    List<EUnidadMedida> lUnidades = LNUnidadesMedida.Obtener(Token, Sesion, Sesion.IdEmpresa);
                    // Neither list is reloaded inside the loop, so every row is matched against
                    // the state that existed before the import began.
                    List<EConversionUnidadMedida> lConversionesMelriVik = LNConversionesUnidadesMedida.ObtenerPorIdEmpresa(Token, Sesion, Sesion.IdEmpresa);

                    foreach (DataRow row in dtConversiones.Rows)
                    {
                        try
                        {
                            // Exact string match on ClaveUnidad against the trimmed cell; an
                            // unknown key leaves the unit null, which later becomes id 0.
                            EUnidadMedida UM1 = lUnidades.AsEnumerable().Where(u => u.ClaveUnidad == row["UnidadMedida1"].ToString().Trim()).FirstOrDefault();
                            EUnidadMedida UM2 = lUnidades.AsEnumerable().Where(u => u.ClaveUnidad == row["UnidadMedida2"].ToString().Trim()).FirstOrDefault();

                            // The pair is ordered: a sheet row (KG, G) does not match a stored (G,
                            // KG). The lookup reads UnidadMedida1 and UnidadMedida2 of every
                            // stored conversion.
                            EConversionUnidadMedida registroCompleto = lConversionesMelriVik.AsEnumerable().Where(c => c.UnidadMedida1.ClaveUnidad == row["UnidadMedida1"].ToString().Trim()
                                                                                                                                       && c.UnidadMedida2.ClaveUnidad == row["UnidadMedida2"].ToString().Trim()).FirstOrDefault();
                            if (registroCompleto != null)
                            {
                                // Unchanged only when both stored unit ids equal the looked-up ids
                                // (0 for a missing key) and the factors are equal as decimals, so
                                // a stored 12.0 and a cell "12" count as unchanged. Both factors
                                // go through ToString and then Convert.ToDecimal with the current
                                // culture.
                                if (!(registroCompleto.UnidadMedida1.IdUnidadMedida == (UM1?.IdUnidadMedida ?? 0)
                                    && registroCompleto.UnidadMedida2.IdUnidadMedida == (UM2?.IdUnidadMedida ?? 0)
                                    && Convert.ToDecimal(registroCompleto.FactorConversion.ToString()) == Convert.ToDecimal(row["Factor_Conversion"].ToString())))
                                {
                                    // Only the conversion id and the new factor, plus 0, are sent;
                                    // the unit ids are not part of the update.
                                    bool ConfirmacionModificado = IxdeRex.ConversionesUnidadesMedida.ModificarConversionUnidadMedida(
                                        Token.IdLicencia,
                                        Token.IdUsuario,
                                        registroCompleto.IdConversionUnidadMedida,
                                        Convert.ToDecimal(row["Factor_Conversion"].ToString()),
                                        0);
                                    if (ConfirmacionModificado)
                                    {
                                        RegAct = RegAct + 1;

                                        ReportarProgreso.RegistrosExito++;
                                        // RegistrosProcesados is not yet incremented here, so the
                                        // first row shows "0/N" in this step and "1/N" in the step
                                        // added after the try.
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Conversiones Unidades Medida.", EEstatusProgreso.Progreso, ""));
                                    }
                                    else
                                    {
                                        // A false result is counted as an error without any
                                        // exception, and the log text points to an earlier entry
                                        // for details.
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| Error al actualizar la conversión unidad medida: " + row["UnidadMedida1"].ToString().Trim() + " : " + "Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar  la conversión unidad medida " + row["UnidadMedida1"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.ConversionesUnidadesMedida.ImportarDesdeExcel.cs");
                                    }
                                }
                                else
                                {
                                    RegSin = RegSin + 1;

                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Conversiones Unidades Medida.", EEstatusProgreso.Progreso, ""));
                                }
                            }
                            else
                            {
                                // Unit ids fall back to 0 when a key was not found; the add counts
                                // as successful when the returned table has at least one row.
                                DataTable dtConfirmacionAgregado = IxdeRex.ConversionesUnidadesMedida.AgregarConversionUnidadMedida(
                                    Token.IdLicencia,
                                    Token.IdUsuario,
                                    UM1?.IdUnidadMedida ?? 0,
                                    UM2?.IdUnidadMedida ?? 0,
                                    Convert.ToDecimal(row["Factor_Conversion"].ToString()),
                                    0);
                                if (dtConfirmacionAgregado.Rows.Count > 0)
                                {
                                    RegAgr = RegAgr + 1;

                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Conversiones Unidades Medida.", EEstatusProgreso.Progreso, ""));
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += "Error| Error al agregar la conversión unidad medida: " + row["UnidadMedida1"].ToString().Trim() + " : " + "Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al agregar  la conversión unidad medida " + row["UnidadMedida1"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.ConversionesUnidadesMedida.ImportarDesdeExcel.cs");
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception, for example Convert.ToDecimal throwing on a
                            // non-numeric factor, lands here with "agregar" wording even on the
                            // update path; the exception itself is not passed to the log.
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += "Error| Error al agregar la conversión unidad medida: " + row["UnidadMedida1"].ToString().Trim() + " : " + "Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al agregar  la conversión unidad medida " + row["UnidadMedida1"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.ConversionesUnidadesMedida.ImportarDesdeExcel.cs");
                        }

                        // Counted for every row, so a successful row produces two progress steps:
                        // one from its branch and this one.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Conversiones Unidad Medida.", EEstatusProgreso.Progreso, ""));

                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }

                    // Summary entries are written after the loop whatever the error count was.
                    ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + RegAgr + " Conversion(es) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + RegAct + " Conversion(es) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + RegSin + " Conversion(es) ||";
                    ReportarProgreso.Add(new PasoProgreso("Conversiones Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));

                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                    // The closing operation-log entry is written only after the final Asignar call
                    // returns.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se finalizó la importación de conversiones en la empresa: " + Sesion.IdEmpresa);
                }
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ninguna conversión.", EEstatusProgreso.Terminado, ""));
                }

                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException) { /* SE CANCELÓ LA EJECUCIÓN */ }
            catch (Exception ex)
            {
                // ReportarProgreso can be null here because the argument check throws into this
                // catch; the message is added only when a progress object exists, while the error
                // is always logged.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las conversiones unidades medida", EEstatusProgreso.Terminado, ""));
                    ReportarProgreso.BitacoraError += "Error| " + ex.Message + " ||";
                }
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.ConversionesUnidadesMedida.ImportarDesdeExcel.cs");
            }
        }
    }
}

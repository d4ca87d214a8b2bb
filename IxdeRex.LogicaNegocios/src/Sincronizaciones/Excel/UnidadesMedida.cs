/*
 * Imports units of measure from a DataTable of spreadsheet rows into the session's company. The
 * company's existing units are loaded once, and each row is matched to them by Clave_Unidad. A
 * matching unit whose fields differ is modified, an identical one is counted as unchanged, and a
 * row with no match is added as a new unit. Each row has its own try/catch, so a failing row is
 * counted as an error and the loop moves on. After every row RegistrosProcesados advances and
 * Sincronizacion.Asignar publishes progress, and totals go into the success log at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using IxdeRex;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    public class UnidadesMedida : IUnidadMedida
    {
        /// <summary>
        /// Token de cancelación
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public UnidadesMedida()
        {
            // Each instance creates its own source, which is passed to every
            // Sincronizacion.Asignar call below.
            this.TokenCancelacion = new CancellationTokenSource();
        }

        #region IUnidadMedida Members

        /// <summary>
        /// Inicia la importación de unidades de medida
        /// </summary>
        /// <param name="Token">Token con la información del emisor</param>
        /// <param name="Sesion">Información de la sesión en curso</param>
        /// <param name="dtUnidadesMedida">Datatable con la información del excel</param>
        /// <param name="ReportarProgreso">Objeto que reporta el progreso de la importación</param>
        public void Importar(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, System.Data.DataTable dtUnidadesMedida, IxdeRex.Entidades.Progreso ReportarProgreso)
        {
            try
            {
                // An exception thrown here skips straight to the outer catch, where
                // ReportarProgreso may be null.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException((Token == null) ? "token" : "Sesión");
                // Only a null table is rejected. An empty table runs the loop zero times and still
                // writes zero totals and both operation log entries.
                if (dtUnidadesMedida != null)
                {

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se inició la importación de unidades de medida en la empresa: " + Sesion.IdEmpresa);

                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtUnidadesMedida.Rows.Count + " Unidad(es) de Medida.", EEstatusProgreso.Progreso, ""));
                    // For example, with 4 rows the step messages read "Avance: n/4".
                    ReportarProgreso.TotalRegistros = dtUnidadesMedida.Rows.Count;

                    // Creo las variables para poder llevar el control de los registros modificados
                    int registrosActualizados = 0; // Se lleva el registro de los registros actualizados
                    int registrosAgregados = 0; // Se lleva el registro de los registros agregados
                    int registrosSinCambios = 0; // Se lleva el registro de los registros que no sufrieron cambios

                    // This flag is reassigned from each row before it is used, so no value carries
                    // over from the previous row.
                    bool uso_bascula = false; // indica si la unidad de medida utiliza bascula
                    // Nothing here changes this value, so every modify and add call receives 0.
                    int contador = 0;

                    // The list is loaded once, before the loop. A unit added by one row is not in
                    // it, so a later row with the same Clave_Unidad takes the add path again.
                    List<EUnidadMedida> unidadesMedida = LNUnidadesMedida.Obtener(Token, Sesion, Sesion.IdEmpresa);

                    foreach (DataRow UM in dtUnidadesMedida.Rows)
                    {
                        // A failure in one row is caught below, so the remaining rows are still
                        // imported.
                        try
                        {
                            // The spreadsheet key is trimmed, but the stored ClaveUnidad is
                            // compared untrimmed. FirstOrDefault yields null when no unit matches.
                            EUnidadMedida curUnidad = unidadesMedida.AsEnumerable().Where(u => u.ClaveUnidad == UM["Clave_Unidad"].ToString().Trim()).FirstOrDefault();
                            // This query uses the untrimmed key. If it returns no rows for an
                            // existing unit, reading Rows[0] below throws, and the row ends in the
                            // per-row catch.
                            DataTable dtUnidadMedida = IxdeRex.UnidadesMedida.ObtenerConClave(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, UM["Clave_Unidad"].ToString());
                            // Only the exact text "SI" sets the flag, so "si" or "SI " both read
                            // as false.
                            uso_bascula = UM["Uso_Bascula"].ToString() == "SI";
                            if (curUnidad != null)
                            {
                                // La unidad existe
                                DataRow registroAct = dtUnidadMedida.Rows[0];

                                // Any single difference triggers an update. UsaBascula is compared
                                // through its "True"/"False" text. Factor and decimals are
                                // compared as decimals, so 1.0 and "1" are equal. Numero_Decimales
                                // is saved with Convert.ToInt32, so a value like "2.5" passes this
                                // comparison, then throws and becomes an error.
                                if (curUnidad.ClaveUnidad.Trim() != UM["Clave_Unidad"].ToString().Trim() ||
                                    curUnidad.ClaveSAT.Trim() != UM["Clave_Sat"].ToString().Trim() ||
                                    curUnidad.Descripcion.Trim() != UM["Descripcion"].ToString().Trim() ||
                                    curUnidad.UsaBascula.ToString().Trim() != uso_bascula.ToString().Trim() ||
                                    Convert.ToDecimal(curUnidad.FactorConversion.ToString()) != Convert.ToDecimal(UM["Factor_Conversion"].ToString()) ||
                                    Convert.ToDecimal(curUnidad.NumeroDecimales.ToString()) != Convert.ToDecimal(UM["Numero_Decimales"].ToString())
                                    )
                                {
                                    /* 
                                     * Actualizo la unidad porque no existe actualmente con los mismos valores 
                                     * */
                                    // Actualizo la unidad de medida
                                    if (IxdeRex.UnidadesMedida.ModificarUnidadMedida(Token.IdLicencia, Token.IdUsuario, curUnidad.IdUnidadMedida, UM["Clave_Sat"].ToString().Trim(), UM["Descripcion"].ToString().Trim(), uso_bascula, Convert.ToDecimal(UM["Factor_Conversion"].ToString().Trim()), contador, Convert.ToInt32(UM["Numero_Decimales"].ToString()), ""))
                                    {
                                        // A true result from ModificarUnidadMedida counts as an
                                        // update.
                                        registrosActualizados++;
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Unidad(es) de Medida.", EEstatusProgreso.Terminado, ""));
                                    }
                                    else
                                    {
                                        // A false result counts as an error. The custom log entry
                                        // points to an earlier log record for the details.
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| Error al actualizar la unidad de medida: " + UM["Clave_Unidad"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar la unidad de medida " + UM["Clave_Unidad"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.ImportarDesdeExcel.cs");
                                    }
                                }
                                else
                                {
                                    // An unchanged unit still counts as a success.
                                    registrosSinCambios++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Unidad(es) de Medida.", EEstatusProgreso.Terminado, ""));
                                }
                            }
                            else
                            {
                                /*
                                 * La unidad no existe y la voy a agregar
                                 * */
                                DataTable dtValida = IxdeRex.UnidadesMedida.AgregarUnidadMedida(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, UM["Clave_Unidad"].ToString().Trim(), UM["Clave_Sat"].ToString().Trim(), UM["Descripcion"].ToString().Trim(), uso_bascula, Convert.ToDecimal(UM["Factor_Conversion"].ToString()), contador, Convert.ToInt32(UM["Numero_Decimales"].ToString()));
                                // The add call signals success by returning at least one row.
                                if (dtValida.Rows.Count > 0)
                                {
                                    registrosAgregados++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Unidad(es) de Medida.", EEstatusProgreso.Terminado, ""));
                                }
                                else
                                {
                                    // An empty result counts as an error and is logged the same
                                    // way as a failed update.
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += "Error| Error al agregar la unidad de medida: " + UM["Clave_Unidad"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar la unidad de medida " + UM["Clave_Unidad"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.ImportarDesdeExcel.cs");
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Conversion failures and other exceptions in this row land here, and
                            // only the counters and logs record them.
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += "Error| Error al procesar la(s) unidad(es) de medida: " + UM["Clave_Unidad"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar la unidad de medida " + UM["Clave_Unidad"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.ImportarDesdeExcel.cs");
                        }

                        // Every row is counted here, whatever the outcome, so the message on the
                        // line below goes from 0/4 to 1/4 after the first row.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Unidad(es) de Medida.", EEstatusProgreso.Terminado, ""));
                        // Publishing after each row also hands the current cancellation source
                        // along.
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }

                    // The summary reports additions, updates and unchanged rows. Errors are kept
                    // in BitacoraError.
                    ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + registrosAgregados + " Unidad(es) de medida ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + registrosActualizados + " Unidad(es) de medida ||";
                    ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + registrosSinCambios + " Unidad(es) de medida ||";

                    // The final step reports the total number of rows read, not the number of
                    // successes.
                    ReportarProgreso.Add(new PasoProgreso("Unidad(es) Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                    // This closing log entry is written only when the loop finishes without an
                    // OperationCanceledException.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se finalizó la importación de unidades de medida en la empresa: " + Sesion.IdEmpresa);
                }
                else
                {
                    // This branch is reached only when the table is null.
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ninguna Unidad de medida.", EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }

                // Runs after either branch above, so the same state is published twice in a row.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // ReportarProgreso can be null here when the argument check threw for that reason.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las Unidades de medida", EEstatusProgreso.Terminado, ""));
                    ReportarProgreso.BitacoraError += "Error| " + ex.Message + " ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                // The exception is logged under a fixed source label.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.UnidadesMedida.ImportarDesdeExcel.cs");
            }
        }

        #endregion
    }
}

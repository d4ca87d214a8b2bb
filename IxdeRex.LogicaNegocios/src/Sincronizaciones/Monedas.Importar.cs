/*
 * Copies currency rows from a CONTPAQi-side table into the currency catalog of the session's
 * company, reporting progress as it goes and logging errors. It first checks the arguments, loads
 * the company and validates the transfer connector, which also supplies the licence used to query
 * the source. If no rows are passed in, it queries every source currency with an id above zero and
 * treats the run as a full sync. Each row with two decimals is matched against the existing
 * currencies by both CONTPAQi id and SAT key, then modified, skipped or added. On a full sync
 * only, existing currencies with no matching source row are then deactivated, and a summary is
 * appended to the success log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using IdeaTransferContPAQi;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static class Monedas
    {
        public static void Importar(EToken Token, ESesion Sesion, DataTable MonedasSeleccionadas, Progreso ReportarProgreso)
        {
            try
            {
                // Progress must be present because every branch below posts steps to it, and the
                // exception thrown here is handled by the outer catch.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                EResultadoConector ResultadoConector;
                LicenciaIdeaTransfer TransferLic;
                // Besides the result, this returns through the out parameter the licence that the
                // source query below needs.
                ResultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out TransferLic, 0, 4);
                // A minimum-version message stops the import even when the connection itself
                // succeeded; the else-if below reports that message on its own.
                if (ResultadoConector.Exito && string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                {
                    // This is captured before the reassignment below and decides whether the
                    // deactivation pass runs: with a caller-chosen subset, a missing row does not
                    // mean the currency was removed from the source.
                    bool TodasLasMonedas = MonedasSeleccionadas == null;
                    if (MonedasSeleccionadas == null)
                        MonedasSeleccionadas = Query.ObtenerDTDesdeQuery(TransferLic, "SELECT * FROM admMonedas where CIDMONEDA > 0");

                    if (MonedasSeleccionadas != null && MonedasSeleccionadas.Rows.Count > 0)
                    {
                        // The total counts every row, including those rejected for their decimals,
                        // so the last progress step reaches the total.
                        ReportarProgreso.TotalRegistros = MonedasSeleccionadas.Rows.Count;
                        int Modificados = 0;
                        int Agregados = 0;
                        int Ignorados = 0;
                        int Desactivados = 0;

                        // The existing currencies are loaded once; currencies added during the
                        // loop are not in this list, and the deactivation pass walks this same
                        // list.
                        List<EMoneda> MonedasAuxi = LNMonedas.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa);

                        foreach (DataRow Fila in MonedasSeleccionadas.Rows)
                        {
                            try
                            {
                                //SOLO MANEJA MONEDAS QUE TENGAN DECIMALES=2
                                if (Fila["CDECIMALESMONEDA"].ToString() == "2")
                                {
                                    // Imported currencies are always marked for both collection
                                    // and exchange, and the key comes from the SAT key column.
                                    EMoneda Moneda = new EMoneda
                                    {
                                        IdEmpresa = Sesion.IdEmpresa,
                                        Clave = Convert.ToString(Fila["CCLAVESAT"]),//sat
                                        Descripcion = Convert.ToString(Fila["CNOMBREMONEDA"]),
                                        DescripcionPlural = Convert.ToString(Fila["CPLURAL"]),
                                        ParaCobro = true,
                                        ParaCambio = true,
                                        IdMonedaCONTPAQi = Convert.ToInt32(Fila["CIDMONEDA"])
                                    };

                                    EResultado ResultadoUno;
                                    // Both the id and the key must match. If the source keeps id 3
                                    // but its key changes from USD to EUR, no match is found and a
                                    // new currency is added; on a full sync, the old id 3/USD
                                    // record is then deactivated because no row has that pair.
                                    EMoneda MonedasPos = MonedasAuxi.FirstOrDefault(M => M.IdMonedaCONTPAQi == Moneda.IdMonedaCONTPAQi && M.Clave == Moneda.Clave);
                                    if (MonedasPos != null)
                                    {
                                        if (!LNMonedas.IgualA(Moneda, MonedasPos))
                                        {
                                            // The local id is carried over so that the
                                            // modification targets the existing record.
                                            Moneda.IdMoneda = MonedasPos.IdMoneda;
                                            ResultadoUno = LNMonedas.Modificar(Token, Sesion, Moneda);
                                            // The added and modified counters count attempts, so a
                                            // failed call is counted both here and in
                                            // RegistrosError.
                                            Modificados++;
                                        }
                                        else
                                        {
                                            // An unchanged currency counts as a success without
                                            // any write.
                                            ResultadoUno = new EResultado() { Exito = true };
                                            Ignorados++;
                                        }
                                    }
                                    else
                                    {
                                        ResultadoUno = LNMonedas.Agregar(Token, Sesion, Moneda);
                                        Agregados++;
                                    }

                                    if (ResultadoUno.Exito)
                                    {
                                        ReportarProgreso.RegistrosExito++;
                                        // RegistrosProcesados is not incremented yet, so a
                                        // successful row posts two steps, for example 0/5 here and
                                        // 1/5 after the increment below.
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Monedas.", EEstatusProgreso.Progreso, ""));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| Error al importar la moneda: " + Moneda.Descripcion + " : " + ResultadoUno.Info.Mensaje?.ToString() + " puede revisar la Bitácora de Errores para másinformación ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Moneda " + Moneda.Descripcion, ResultadoUno.Info.Mensaje?.ToString() + " puede revisar la Bitácora de Errores para másinformación.", "Sincronizaciones.Monedas.Importar.cs");
                                    }
                                }
                                else
                                {
                                    // A row rejected for its decimals is only noted in the
                                    // progress error log and is not written to the error log.
                                    ReportarProgreso.BitacoraError += "Error| No se importó la moneda: " + Fila["CNOMBREMONEDA"].ToString() + ", solo se pueden importar monedas con 2 decimales ||";
                                    ReportarProgreso.RegistrosError++;
                                }


                            }
                            catch (Exception ExUnicaInsercion)
                            {
                                // A failure in one row, such as an id that cannot be converted, is
                                // contained here so the remaining rows are still processed.
                                ReportarProgreso.BitacoraError += "Error| Error al importar la moneda: " + Fila["CNOMBREMONEDA"].ToString() + " : Revisar la Bitácora de Errores ||";
                                ReportarProgreso.RegistrosError++;
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Moneda " + Fila["CNOMBREMONEDA"].ToString(), ExUnicaInsercion.ToString(), "Sincronizaciones.Monedas.Importar.cs");
                            }
                            // This runs for every row, whichever branch it took.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Monedas.", EEstatusProgreso.Progreso, ""));
                        }
                        

                        // Eliminación (baja) de Monedas que ya no existen en CONTPAQi Comercial
                        foreach (EMoneda MonedaActual in TodasLasMonedas ? MonedasAuxi : new List<EMoneda>())
                        {
                            // When only a subset was given, the loop runs over an empty list and
                            // nothing is deactivated.
                            try
                            {
                                // This uses the same id and key pair as the match above. The table
                                // here holds every source row, including those rejected for their
                                // decimals, so currencies matching those rows stay active.
                                bool monedaExiste = MonedasSeleccionadas.AsEnumerable().Any(dr =>
                                    Convert.ToInt32(dr["CIDMONEDA"]) == MonedaActual.IdMonedaCONTPAQi &&
                                    Convert.ToString(dr["CCLAVESAT"]) == MonedaActual.Clave);

                                if (!monedaExiste)
                                {
                                    // A failed deactivation is neither counted nor reported; only
                                    // successes raise Desactivados.
                                    EResultado ResultadoBaja = LNMonedas.Baja(Token, Sesion, MonedaActual.IdMoneda);
                                    if (ResultadoBaja.Exito)
                                    {
                                        Desactivados++;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // An exception here ends the remaining deactivations and skips the
                                // summary, leaving it to the outer catch.
                                throw;
                            }
                        }
                        // The summary is written only after both passes have finished.
                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + Agregados + " Moneda(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + Modificados + " Moneda(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se dieron de baja: " + Desactivados + " Moneda(s) que ya no existen en Comercial ||";
                        ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + Ignorados + " Moneda(s) ||";
                        ReportarProgreso.Add(new PasoProgreso("Monedas Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
                    }
                    else
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron monedas para importar", EEstatusProgreso.Terminado, ""));
                }
                else if (!string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                    ReportarProgreso.Add(new PasoProgreso(ResultadoConector.MensajeVersionMinima, EEstatusProgreso.Terminado, ""));
                else
                {
                    // When the connector fails, no currency is touched; the failure is both shown
                    // in progress and written to the error log.
                    ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de Monedas por problemas con el conector: " + ResultadoConector.MensajePruebaConexión, EEstatusProgreso.Terminado, ""));
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de Monedas por problemas con el conector: " + ResultadoConector.MensajePruebaConexión), "Sincronizaciones.Monedas.Importar");
                }

            }
            catch (Exception Ex)
            {
                // Any exception that escapes, including missing arguments, is logged and not
                // rethrown; a final step is posted when progress is available.
                if (ReportarProgreso != null)
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las monedas", EEstatusProgreso.Terminado, ""));
                // When the argument check failed, Token or Sesion may be null in this call.
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "Sincronizaciones.Monedas.Importar.cs");
            }
        }
    }
}

/*
 * Imports currencies from the Comercial admMonedas table into the company's local currency list
 * and retires local currencies that are no longer there. Importar validates the connector, then
 * reads either the caller's selected rows or every row with CIDMONEDA above zero. It adds, updates
 * or leaves unchanged each two-decimal currency, matching on Comercial id and SAT key. A second
 * pass then retires absent local currencies, and it does so only when every currency was read.
 * Counts and messages build up on the Progreso object, which is published through
 * Sincronizacion.Asignar with the instance's cancellation source after each row and at the end.
 */
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    /// <summary>
    /// Holds the cancellation source that every progress publish during an import passes to
    /// Sincronizacion.Asignar.
    /// </summary>
    public class Monedas : IMoneda
    {
        public CancellationTokenSource TokenCancelacion { get; set; }

        public Monedas()
        {
            this.TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// MonedasSeleccionadas may be null to import everything. A supplied table must have the
        /// CIDMONEDA, CDECIMALESMONEDA, CCLAVESAT, CNOMBREMONEDA and CPLURAL columns. Results reach
        /// the caller only through ReportarProgreso.
        /// </summary>
        public void Importar(EToken Token, ESesion Sesion, DataTable MonedasSeleccionadas, Progreso ReportarProgreso)
        {
            try
            {
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                // Obtiene la información de la empresa y verifica la conexión con CONTPAQi
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                EResultadoConector ResultadoConector;
                LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa;
                // Besides the connector result, this also returns the license later used to query
                // admMonedas.
                ResultadoConector = LogicaNegocios.LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransferEmpresa, 0, 1);

                if (ResultadoConector.Exito && string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                {
                    //Obtiene las monedas que se encuentran en CONTPAQi, si no se recibió ninguna seleccion de monedas, importa todas las que se encuentran en CONTPAQi
                    bool TodasLasMonedas = MonedasSeleccionadas == null;
                    if (MonedasSeleccionadas == null)
                        MonedasSeleccionadas = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, "SELECT * FROM admMonedas where CIDMONEDA > 0");

                    //Si hay monedas para importar
                    if (MonedasSeleccionadas != null && MonedasSeleccionadas.Rows.Count > 0)
                    {
                        //Establece la cantidad de registros se van a procesar y resetea el progreso de esta opción
                        ReportarProgreso.TotalRegistros = MonedasSeleccionadas.Rows.Count;
                        // Agregados and Actualizados count attempts, so they include adds or
                        // updates whose Resultado then reports failure.
                        int Actualizados = 0;
                        int Agregados = 0;
                        int SinCambios = 0;
                        int MonedasDadasDeBaja = 0;

                        //Obtiene todas las monedas importados de CONTPAQi
                        List<EMoneda> Monedas = LNMonedas.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa);

                        //Por cada Moneda
                        foreach (DataRow dr in MonedasSeleccionadas.Rows)
                        {
                            try
                            {
                                // Decimals are compared as text, so only a value that renders as
                                // "2" passes; every other count is reported as not imported.
                                if (dr["CDECIMALESMONEDA"].ToString() == "2")
                                {
                                    //Si la moneda maneja 2 decimales, crea el objeto de Moneda con el id de la moneda de contpaq
                                    EMoneda Moneda = new EMoneda() { IdEmpresa = Sesion.IdEmpresa, 
                                                                     Clave = dr["CCLAVESAT"].ToString(), 
                                                                     Descripcion = dr["CNOMBREMONEDA"].ToString(), 
                                                                     DescripcionPlural = dr["CPLURAL"].ToString(),
                                                                     ParaCobro = true,
                                                                     ParaCambio = true,
                                                                     IdMonedaCONTPAQi = Convert.ToInt32(dr["CIDMONEDA"]) };

                                    //Busca la moneda en el listado de todas las monedas por CIdMoneda
                                    EMoneda MonedaExistente = Monedas.FirstOrDefault(M => M.IdMonedaCONTPAQi == Moneda.IdMonedaCONTPAQi && M.Clave == Moneda.Clave);
                                    // A match needs both the Comercial id and the SAT key. If the
                                    // key changed, the currency is added as a new one instead of
                                    // updated.
                                    EResultado Resultado;
                                    //Si ya existe la moneda, la modifica
                                    if (MonedaExistente != null)
                                    {
                                        //Si no son iguales la Moneda que se importó de CONTPAQi y la que se encontró, modifica la importada
                                        if (!LNMonedas.IgualA(Moneda, MonedaExistente))
                                        {
                                            Moneda.IdMoneda = MonedaExistente.IdMoneda; //Establece el id de la moneda ya existent para modificarla
                                            // Moneda carries every field from the Comercial row,
                                            // so the update overwrites all of them on the existing
                                            // record.
                                            Resultado = LNMonedas.Modificar(Token, Sesion, Moneda);
                                            Actualizados++; //Aumenta el contador de modificaciones
                                        }
                                        else
                                        {
                                            Resultado = new EResultado() { Exito = true }; //No hace nada porque las monedas son idénticas
                                            SinCambios++; //Aumenta el contador de monedas sin modificaciones
                                        }

                                    }
                                    else
                                    {
                                        // Runs when no local currency shares both the id and the
                                        // key.
                                        Resultado = LNMonedas.Agregar(Token, Sesion, Moneda);
                                        Agregados++; //Aumenta el contador de monedas agregadas
                                    }

                                    //Si resulto exitosa la modificación o el agregado del nuevo Moneda
                                    if (Resultado.Exito)
                                    {
                                        ReportarProgreso.RegistrosExito++;
                                        // This step shows the count from before
                                        // RegistrosProcesados is incremented below, so each
                                        // success posts two Avance steps.
                                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Monedas.", EEstatusProgreso.Progreso));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| Error al importar la moneda: " + Moneda.Descripcion + " : " + Resultado.Info.Mensaje + " puede revisar la Bitácora de Errores para másinformación ||";
                                        // A failed add or update is both appended to the progress
                                        // log and written to the error log under the currency's
                                        // description.
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Moneda " + Moneda.Descripcion, Resultado.Info.Mensaje + " puede revisar la Bitácora de Errores para másinformación.", "Sincronizaciones.Monedas.Importar.cs");
                                    }
                                }
                                else
                                {
                                    // Rows with any other decimal count are counted as errors, not
                                    // skipped silently.
                                    ReportarProgreso.BitacoraError += "Error| No se importó la moneda: " + dr["CNOMBREMONEDA"].ToString() + ", solo se pueden importar monedas con 2 decimales ||";
                                    ReportarProgreso.RegistrosError++;
                                }
                            }
                            catch (Exception ex)
                            {
                                ReportarProgreso.BitacoraError += "Error| Error al importar la moneda: " + dr["CNOMBREMONEDA"].ToString() + " : Revisar la Bitácora de Errores ||";
                                ReportarProgreso.RegistrosError++;
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Moneda " + dr["CNOMBREMONEDA"].ToString(), ex.ToString(), "Sincronizaciones.Monedas.Importar.cs");
                            }
                            // Counted for every row, whatever its outcome, so RegistrosProcesados
                            // ends equal to TotalRegistros.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Monedas.", EEstatusProgreso.Progreso));
                            // An OperationCanceledException raised while publishing ends the
                            // import silently through the outer catch.
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                        }

                        //Darle de baja a todas aquellas monedas que no se encuentren en CONTPAQ
                        foreach (EMoneda MonedaActual in Monedas)
                        {
                            try
                            {
                                // Retirement runs only when every currency was read; a partial
                                // selection retires nothing. A currency whose SAT key changed
                                // counts as absent.
                                var ExisteMoneda = MonedasSeleccionadas.AsEnumerable().Any(dr => Convert.ToInt32(dr["CIDMONEDA"] )== MonedaActual.IdMonedaCONTPAQi && Convert.ToString(dr["CCLAVESAT"]) == MonedaActual.Clave);

                                // A currency is retired only when TodasLasMonedas is true and no
                                // row matches it. Only successful retirements are counted.
                                if (TodasLasMonedas && !ExisteMoneda)
                                {
                                    EResultado ResultadoBaja = LNMonedas.Baja(Token, Sesion, MonedaActual.IdMoneda);
                                    if (ResultadoBaja.Exito)
                                        MonedasDadasDeBaja++;
                                }
                            }
                            catch (Exception)
                            {
                                // Unlike the first loop, a failure here ends the import. The outer
                                // catch logs it and posts a final error step.
                                throw;
                            }
                        }

                        //Mensaje de importación exitosa
                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + Agregados + " Moneda(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + Actualizados + " Moneda(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se dieron de baja: " + MonedasDadasDeBaja + " Moneda(s) que ya no existen en Comercial ||";
                        ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + SinCambios + " Moneda(s) ||";
                        // The four summaries are appended before the Terminado step, which reports
                        // TotalRegistros including errored rows.
                        ReportarProgreso.Add(new PasoProgreso("Monedas Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                    }
                    else
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron monedas para importar", EEstatusProgreso.Terminado));
                }
                else if (!string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                    ReportarProgreso.Add(new PasoProgreso(ResultadoConector.MensajeVersionMinima, EEstatusProgreso.Terminado));
                else
                {
                    // A connector failure is posted as Terminado and also written to the error log
                    // with the connector's message.
                    ReportarProgreso.Add(new PasoProgreso($"No se pudo sincronizar información de Monedas por problemas con el conector: {ResultadoConector.MensajePruebaConexión}", EEstatusProgreso.Terminado));
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception($"No se pudo sincronizar información de Monedas por problemas con el conector: {ResultadoConector.MensajePruebaConexión}"), "Sincronizaciones.Monedas.Importar");
                }

                // Publishes the final state on every branch. On the import path this repeats the
                // publish made after the summary.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Monedas.Importar.cs");
                // ReportarProgreso is null here when the argument check threw, so no final step
                // can be posted.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las monedas", EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, this.TokenCancelacion);
                }
            }
        }
    }
}

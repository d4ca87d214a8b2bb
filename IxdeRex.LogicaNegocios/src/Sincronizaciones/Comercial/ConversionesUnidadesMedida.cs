/*
 * Imports unit-of-measure conversions from the accounting connector into local storage for the
 * session's company. Importar checks the connector, then takes the caller's rows or fetches them
 * itself. For each conversion it resolves both units by their accounting ids, then adds, updates
 * or leaves the conversion as it is, matching it by CIDAUTOINCSQL. Counters, progress steps and
 * log text build up in the Progreso object, which goes to Sincronizacion.Asignar together with
 * TokenCancelacion after each row and at the end.
 */
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System;
using System.Data;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public class ConversionesUnidadesMedida : IConversionUnidadMedida
    {
        /// <summary>
        /// Proceso de la importacion que expira segun lo decida el usuario
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Constructor de la clase para generar el token de cancelacion
        /// </summary>
        public ConversionesUnidadesMedida()
        {
            //Se genera un token para cancelar la transaccion segun las necesidades del usuario
            TokenCancelacion = new CancellationTokenSource();
        }

        public void Importar(EToken Token, ESesion Sesion, DataTable ConversionesUnidadesMedidaSeleccionadas, Progreso ReportarProgreso)
        {
            try
            {
                // The exception names "token" when Token is null and "Sesión" otherwise, even when
                // only ReportarProgreso is missing. The outer catch logs it, so it never reaches
                // the caller.
                if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                EResultadoConector Resultado = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer Transfer);
                // Work goes ahead only when the connection test passed and no minimum-version
                // message came back; either problem is reported in the else branch.
                if (Resultado.Exito && string.IsNullOrEmpty(Resultado.MensajeVersionMinima))
                {
                    // A null table means "import everything", so the full list is fetched with the
                    // argument 10000. An empty table from the caller is kept as it is and ends in
                    // the "no conversions" step.
                    if (ConversionesUnidadesMedidaSeleccionadas == null)
                        ConversionesUnidadesMedidaSeleccionadas = IdeaTransferContPAQi.UnidadesMedida.GetConversionesUnidad(Transfer, 10000);

                    if (ConversionesUnidadesMedidaSeleccionadas != null && ConversionesUnidadesMedidaSeleccionadas.Rows.Count > 0)
                    {
                        ReportarProgreso.Add(new PasoProgreso("Importando " + ConversionesUnidadesMedidaSeleccionadas.Rows.Count + " Conversiones Unidades de medida.", EEstatusProgreso.Progreso));
                        // TotalRegistros is the denominator of every "Avance: n/total" message
                        // below.
                        ReportarProgreso.TotalRegistros = ConversionesUnidadesMedidaSeleccionadas.Rows.Count;

                        int Actualizados = 0;
                        int Agregados = 0;
                        int Igual = 0;

                        foreach (DataRow drConversion in ConversionesUnidadesMedidaSeleccionadas.Rows)
                        {
                            try
                            {
                                EUnidadMedida UnidadMedidaUno = new EUnidadMedida();
                                EUnidadMedida UnidadMedidaDos = new EUnidadMedida();

                                // Convert.ToInt32 throws on DBNull or text that isn't a number;
                                // the row-level catch logs that and the loop moves on to the next
                                // row.
                                UnidadMedidaUno = LNUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, Convert.ToInt32(drConversion["CIDUNIDAD1"]));
                                UnidadMedidaDos = LNUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, Convert.ToInt32(drConversion["CIDUNIDAD2"]));

                                EConversionUnidadMedida ConversionUnidadMedida = new EConversionUnidadMedida
                                {
                                    UnidadMedida1 = UnidadMedidaUno,
                                    UnidadMedida2 = UnidadMedidaDos,
                                    FactorConversion = Convert.ToDecimal(drConversion["CFACTORCONVERSION"]),
                                    IdConversionCONTPAQ = Convert.ToInt32(drConversion["CIDAUTOINCSQL"])
                                };
                                // Scopes the conversion to the session's company before it is
                                // compared or saved.
                                ConversionUnidadMedida.Empresa.IdEmpresa = Sesion.IdEmpresa;

                                // The existing record is looked up by the accounting
                                // auto-increment id, not by the pair of units.
                                EConversionUnidadMedida ConversionUnidadMedidaYaExistente = LNConversionesUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, ConversionUnidadMedida.IdConversionCONTPAQ);
                                EResultado _Resultado;

                                if (ConversionUnidadMedidaYaExistente != null)
                                {
                                    if (!LNConversionesUnidadesMedida.IgualA(ConversionUnidadMedida, ConversionUnidadMedidaYaExistente))
                                    {
                                        // Copies the local key onto the incoming object so that
                                        // Modificar updates the existing record instead of
                                        // creating a new one.
                                        ConversionUnidadMedida.IdConversionUnidadMedida = ConversionUnidadMedidaYaExistente.IdConversionUnidadMedida;
                                        _Resultado = LNConversionesUnidadesMedida.Modificar(Token, Sesion, ConversionUnidadMedida);
                                        Actualizados++;
                                    }
                                    else
                                    {
                                        // An unchanged conversion counts as a success but writes
                                        // nothing.
                                        _Resultado = new EResultado { Exito = true };
                                        Igual++;
                                    }
                                }
                                else
                                {
                                    _Resultado = LNConversionesUnidadesMedida.Agregar(Token, Sesion, ConversionUnidadMedida);
                                    Agregados++;
                                }
                                // RegistrosProcesados is only incremented further down, so this
                                // step shows the count before the current row. On the first row it
                                // reads "Avance: 0/N", and the step after the try then reads
                                // "1/N".
                                if (_Resultado.Exito)
                                {
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Conversiones Unidades de Medida.", EEstatusProgreso.Progreso));
                                }
                                else
                                {
                                    // Agregados or Actualizados were already incremented above, so
                                    // a failed write counts both there and in RegistrosError. For
                                    // example, a failed Agregar adds 1 to Agregados and 1 to
                                    // RegistrosError.
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += "Error| Error al importar la Conversión Unidad de Medida: " + ConversionUnidadMedida.UnidadMedida1?.Descripcion;
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Conversión Unidad de Medida " + ConversionUnidadMedida.UnidadMedida1?.Descripcion, "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.Importar.cs");
                                }
                            }
                            catch (Exception ex)
                            {
                                // The raw CIDUNIDAD1 value is logged here because the exception
                                // may have come before the conversion object was built.
                                ReportarProgreso.BitacoraError += "Error| Error al importar la Conversión Unidad de Medida: " + drConversion["CIDUNIDAD1"].ToString() + " : Revisar la Bitácora de Errores ||";
                                ReportarProgreso.RegistrosError++;
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar la Conversión Unidad de Medida " + drConversion["CIDUNIDAD1"].ToString(), ex.ToString(), "Sincronizaciones.UnidadesMedida.Importar.cs");
                            }

                            // Every row counts once here, whether it succeeded, failed or threw.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros +
                                " Conversiones Unidades de Medida.", EEstatusProgreso.Progreso));

                            // This call sits outside the row's try, so an
                            // OperationCanceledException it raises isn't swallowed by the row
                            // catch. It leaves the loop through the outer handler and skips the
                            // summary.
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                        }
                        // The three counters add up to the number of rows that reached a branch;
                        // rows that threw before reaching one are counted only in RegistrosError.
                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + Agregados + " Conversion(es) Unidad de Medida ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + Actualizados + " Conversion(es) Unidad de Medida ||";
                        ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + Igual + " Conversion(es) Unidad de Medida ||";
                        ReportarProgreso.Add(new PasoProgreso("Conversiones Unidades de Medida Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }
                    else
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron conversiones para importar", EEstatusProgreso.Terminado));
                }
                else
                {
                    // A minimum-version message takes priority over the connection-failure message
                    // and isn't written to the error log.
                    if (!string.IsNullOrEmpty(Resultado.MensajeVersionMinima))
                        ReportarProgreso.Add(new PasoProgreso(Resultado.MensajeVersionMinima, EEstatusProgreso.Terminado));
                    else
                    {
                        ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de Conversiones Unidad de Medida por problemas con el conector: " + Resultado.MensajePruebaConexión, EEstatusProgreso.Terminado));
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de Conversiones Unidad de Medida por problemas con el conector: " + Resultado.MensajePruebaConexión), "Sincronizaciones.ConversionesUnidadesMedida.Importar");
                    }
                }
                // Runs on every path that reaches this point, including the no-rows and
                // connector-failure branches, so the caller always gets a final progress state.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // Any other exception is logged and not rethrown, so the caller learns of it only
                // from the log and the progress state.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.ConversionesUnidadesMedida.Importar.cs");
            }
        }
    }
}

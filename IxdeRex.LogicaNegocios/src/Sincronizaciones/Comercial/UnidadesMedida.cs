/*
 * Importar checks the connector, then takes the caller's rows or every unit whose CIDUNIDAD is
 * above zero. It compares each row with the local units, which are loaded once before the loop. An
 * update can first retire another local unit that already holds the incoming abbreviation. After
 * the loop, local units are checked against the connector's complete list. Counters, progress
 * steps and log text build up in Progreso, which goes to Sincronizacion.Asignar together with
 * TokenCancelacion after each row and at the end.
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
    /// Imports units of measure from the accounting system, adding new ones, updating changed ones
    /// and retiring local units whose accounting id no longer appears in the accounting system.
    /// </summary>
    public class UnidadesMedida : IUnidadMedida
    {
        /// <summary>
        /// Proceso de la importacion que expira segun lo decida el usuario
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Constructor de la clase para generar el token de cancelacion
        /// </summary>
        public UnidadesMedida()
        {
            //Se genera un token para cancelar la transaccion segun las necesidades del usuario
            TokenCancelacion = new CancellationTokenSource();
        }

        public void Importar(EToken Token, ESesion Sesion, DataTable UnidadesMedidaSeleccionadas, Progreso ReportarProgreso)
        {
            try
            {
                // The exception names "token" when Token is null and "Sesión" otherwise, even when
                // only ReportarProgreso is missing; the outer catch logs it.
                if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                EResultadoConector Resultado = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer Transfer);
                if (Resultado.Exito && string.IsNullOrEmpty(Resultado.MensajeVersionMinima))
                {
                    // Records whether the caller chose the rows, because the retirement step
                    // further down needs the complete list and must fetch it again in that case.
                    bool SeleccionParcial = UnidadesMedidaSeleccionadas != null;
                    // CopyToDataTable throws InvalidOperationException when no row has CIDUNIDAD
                    // above zero. On this path that ends in the outer catch instead of the "no
                    // units" step.
                    if (UnidadesMedidaSeleccionadas == null)
                        UnidadesMedidaSeleccionadas = IdeaTransferContPAQi.UnidadesMedida.GetUnidadesMedidaPeso(Transfer, 10000).AsEnumerable().Where(dr => Convert.ToInt32(dr["CIDUNIDAD"]) > 0).CopyToDataTable();

                    if (UnidadesMedidaSeleccionadas != null && UnidadesMedidaSeleccionadas.Rows.Count > 0)
                    {
                        // TotalRegistros is the denominator of every "Avance: n/total" message.
                        ReportarProgreso.TotalRegistros = UnidadesMedidaSeleccionadas.Rows.Count;

                        int Actualizados = 0;
                        int Agregados = 0;
                        int Igual = 0;
                        int Borrados = 0;

                        // Loaded once, so units added inside the loop aren't in this list. Two
                        // rows with the same CIDUNIDAD would therefore both go to Agregar.
                        List<EUnidadMedida> UnidadesLocales = LNUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa);

                        foreach (DataRow drUnidadMedida in UnidadesMedidaSeleccionadas.Rows)
                        {
                            try
                            {
                                // Imported units are always built with UsaBascula false and
                                // FactorConversion 0, whatever the local unit currently holds.
                                EUnidadMedida UnidadMedida = new EUnidadMedida
                                {
                                    ClaveSAT = drUnidadMedida["CCLAVEINT"].ToString(),
                                    ClaveUnidad = drUnidadMedida["CABREVIATURA"].ToString(),
                                    Descripcion = drUnidadMedida["CNOMBREUNIDAD"].ToString(),
                                    UsaBascula = false,
                                    FactorConversion = 0,
                                    IdUnidadCONTPAQ = Convert.ToInt32(drUnidadMedida["CIDUNIDAD"])
                                };

                                UnidadMedida.Empresa.IdEmpresa = Sesion.IdEmpresa;
                                // Rows are matched to local units by accounting id only; a local
                                // unit whose accounting id no longer exists in the accounting
                                // system is retired afterwards.
                                EUnidadMedida UnidadLocal = UnidadesLocales.FirstOrDefault(U => U.IdUnidadCONTPAQ == UnidadMedida.IdUnidadCONTPAQ);
                                EResultado _Resultado;

                                if (UnidadLocal != null)
                                {
                                    if (!LNUnidadesMedida.IgualA(UnidadMedida, UnidadLocal))
                                    {
                                        //En caso de modificar sacar la unidad de medida por su id
                                        UnidadMedida.IdUnidadMedida = UnidadLocal.IdUnidadMedida;
                                        // The current local record is read again by its key so
                                        // that its present ClaveUnidad can be compared with the
                                        // incoming abbreviation.
                                        EUnidadMedida UnidadMedidaPrevia = LNUnidadesMedida.ObtenerUnidadMedida(Token, Sesion, UnidadMedida.IdUnidadMedida);

                                        // When the incoming abbreviation already belongs to a unit
                                        // and differs from this unit's current one, that other
                                        // unit is retired before the update. For example, a unit
                                        // changing from "KG" to "KGM" while another unit holds
                                        // "KGM" causes the "KGM" holder to be retired first.
                                        if(IxdeRex.UnidadesMedida.ExisteUnidadMedida(Token.IdLicencia, Token.IdUsuario, UnidadMedida.Empresa.IdEmpresa, UnidadMedida.ClaveUnidad) && UnidadMedida.ClaveUnidad != UnidadMedidaPrevia.ClaveUnidad)
                                        {
                                            EUnidadMedida UnidadMedidaExistente = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Sesion.IdEmpresa, UnidadMedida.ClaveUnidad);
                                            LNUnidadesMedida.Baja(Token, Sesion, UnidadMedidaExistente.IdUnidadMedida);
                                        }
                                        _Resultado = LNUnidadesMedida.Modificar(Token, Sesion, UnidadMedida, true);
                                        Actualizados++;
                                    }
                                    else
                                    {
                                        _Resultado = new EResultado { Exito = true };
                                        Igual++;
                                    }
                                }
                                else
                                {
                                    _Resultado = LNUnidadesMedida.Agregar(Token, Sesion, UnidadMedida);
                                    Agregados++;
                                }
                                // RegistrosProcesados is only incremented below, so on the first
                                // row this step reads "Avance: 0/N".
                                if (_Resultado.Exito)
                                {
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Unidades de Medida.", EEstatusProgreso.Progreso));
                                }
                                else
                                {
                                    // Agregados or Actualizados were already incremented above, so
                                    // a failed write counts both there and in RegistrosError.
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += "Error| Error al importar la Unidad de Medida: " + UnidadMedida.Descripcion + " : Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Unidad de Medida " + UnidadMedida.Descripcion, "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.Importar.cs");
                                }
                            }
                            catch (Exception ex)
                            {
                                // The raw CNOMBREUNIDAD value is logged because the exception may
                                // have come before the unit object was built.
                                ReportarProgreso.BitacoraError += "Error| Error al importar la Unidad de Medida: " + drUnidadMedida["CNOMBREUNIDAD"].ToString() + " : Revisar la Bitácora de Errores ||";
                                ReportarProgreso.RegistrosError++;
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Unidad de Medida " + drUnidadMedida["CNOMBREUNIDAD"].ToString(), ex.ToString(), "Sincronizaciones.UnidadesMedida.Importar.cs");
                            }

                            // Every row counts once here, whether it succeeded, failed or threw.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Unidades de Medida.", EEstatusProgreso.Progreso));

                            // Outside the row's try, so an OperationCanceledException raised here
                            // reaches the outer handler and skips retirement and the summary.
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                        }
                        // Retirement compares against all units of the accounting system, which
                        // are fetched again when the caller passed its own selection.
                        DataTable UnidadesComercial = SeleccionParcial ? IdeaTransferContPAQi.UnidadesMedida.GetUnidadesMedidaPeso(Transfer, 10000) : UnidadesMedidaSeleccionadas;
                        // A local unit is retired when no CIDUNIDAD in UnidadesComercial equals
                        // its IdUnidadCONTPAQ. On a full import that list is filtered to ids above
                        // zero, so a local unit with id 0 is retired. On a partial import the
                        // fetched list is unfiltered and may keep it.
                        foreach (EUnidadMedida UnidadActual in UnidadesLocales)
                        {
                            try
                            {
                                // Scans the whole accounting table for each local unit, so the
                                // cost grows with locals times rows.
                                bool _Resultado = UnidadesComercial.AsEnumerable().Any(dr => Convert.ToInt32(dr["CIDUNIDAD"]) == UnidadActual.IdUnidadCONTPAQ);
                                if (!_Resultado)
                                {
                                    EResultado Baja = LNUnidadesMedida.Baja(Token, Sesion, UnidadActual.IdUnidadMedida);
                                    // Only a successful Baja adds to Borrados; a failed one is not
                                    // reported separately.
                                    if (Baja.Exito)
                                        Borrados++;
                                }

                            }
                            catch (Exception)
                            {

                                // Rethrowing sends the exception to the outer catch, which logs
                                // it, skips the summary and the final Terminado step, and leaves
                                // the remaining local units unchecked.
                                throw;
                            }
                        }
                        // Agregados and Actualizados count attempts, including writes that failed.
                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + Agregados + " Unidad(es) de Medida ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + Actualizados + " Unidad(es) de Medida ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se dieron de baja: " + Borrados + " Unidad(es) de Medida que ya no existen en Comercial ||";
                        ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + Igual + " Unidad(es) de Medida ||";
                        ReportarProgreso.Add(new PasoProgreso("Unidades de Medida Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }
                    else
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron unidades de medida para importar", EEstatusProgreso.Terminado));
                }
                else
                {
                    // A minimum-version message takes priority over the connection-failure message
                    // and isn't written to the error log.
                    if (!string.IsNullOrEmpty(Resultado.MensajeVersionMinima))
                        ReportarProgreso.Add(new PasoProgreso(Resultado.MensajeVersionMinima, EEstatusProgreso.Terminado));
                    else
                    {
                        ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de Unidades de Medida por problemas con el conector: " + Resultado.MensajePruebaConexión, EEstatusProgreso.Terminado));
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de Unidades de Medida por problemas con el conector: " + Resultado.MensajePruebaConexión), "Sincronizaciones.UnidadesMedida.Importar");
                    }
                }
                // Runs on every path that reaches this point, so the caller always gets a final
                // progress state.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // Any other exception, including one rethrown from retirement, is logged and not
                // passed on to the caller.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.UnidadesMedida.Importar.cs");
            }
        }
    }
}

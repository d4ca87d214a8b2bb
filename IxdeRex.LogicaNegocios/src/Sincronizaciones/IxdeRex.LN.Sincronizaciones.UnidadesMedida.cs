/*
 * Copies units of measure into the local catalog, either from the accounting system through the
 * transfer connector or from a spreadsheet table supplied by the caller. Importar links local
 * records to accounting rows by the accounting id (CIDUNIDAD). It adds, modifies or leaves each
 * one, and after a full read it retires linked local units that no longer appear.
 * ImportarDesdeExcel links rows by Clave_Unidad and only adds or modifies. Both methods report
 * through one Progreso object: per-row step messages, success and error tallies, and "kind| text
 * ||" entries appended to BitacoraExito and BitacoraError. Neither rethrows; failures end in a
 * Terminado step and a log entry.
 */
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
	public static class UnidadesMedida
	{
        public static void Importar(EToken Token, ESesion Sesion, DataTable UnidadesMedidaSeleccionadas, Progreso ReportarProgreso)
        {
            try
            {
                // Any of the three arguments being null throws inside the try, so the outer catch
                // handles it. The parameter name is "token" only when Token is null; a missing
                // Sesion or a missing ReportarProgreso both report "Sesión".
                if (!(Token != null && Sesion != null) || ReportarProgreso == null)
                    throw new ArgumentNullException((Token == null) ? "token" : "Sesión");

                EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                LicenciaIdeaTransfer licenciaTransfer;
                IxdeRex.Entidades.EResultadoConector resultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, out licenciaTransfer, 0, 10);
                // Work proceeds only when the connection succeeded and no minimum-version message
                // came back. A version message is handled by the branch after this block, even
                // when Exito is also false.
                if (resultadoConector.Exito && string.IsNullOrEmpty(resultadoConector.MensajeVersionMinima))
                {
                    // A null table means "sync everything": every unit is read from the accounting
                    // system and rows with CIDUNIDAD of zero or less are dropped. CopyToDataTable
                    // throws when no row survives the filter, which lands in the outer catch.
                    bool catalogoCompleto = UnidadesMedidaSeleccionadas == null;
                    if (UnidadesMedidaSeleccionadas == null)
                        UnidadesMedidaSeleccionadas =
                            (from r in IdeaTransferContPAQi.UnidadesMedida.GetUnidadesMedidaPeso(licenciaTransfer, 10000).AsEnumerable()
                             where Convert.ToInt32(r["CIDUNIDAD"]) > 0
                             select r).CopyToDataTable();
                    // A caller-supplied table with no rows fails this test and only posts the "not
                    // found" step. A table read from the accounting system here always has rows,
                    // because CopyToDataTable would already have thrown.
                    if (UnidadesMedidaSeleccionadas != null && UnidadesMedidaSeleccionadas.Rows.Count > 0)
                    {
                        ReportarProgreso.TotalRegistros = UnidadesMedidaSeleccionadas.Rows.Count;
                        // countUnidades counts retirements from the second loop. The other three
                        // counters record which branch each row took.
                        int countUnidades = 0, countUnidadesAgregadas = 0, countModificada = 0, countNoCambios = 0;
                        // Only local units already linked to an accounting id are loaded, and only
                        // once before the loop. Units added during this run are not in the list,
                        // so two rows with the same unlinked CIDUNIDAD both go to Agregar.
                        List<EUnidadMedida> ListaUnidades = LNUnidadesMedida.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa);
                        foreach (DataRow drUnidadMedida in UnidadesMedidaSeleccionadas.Rows)
                        {
                            try
                            {
                                // UsaBascula is always false and FactorConversion always 0 here,
                                // so every add or modify from this path writes those two values.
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

                                // The match is on the accounting id, not on the unit key. A key
                                // change in the accounting system therefore reaches the same local
                                // record.
                                EUnidadMedida eUector = ListaUnidades.FirstOrDefault(U => U.IdUnidadCONTPAQ == UnidadMedida.IdUnidadCONTPAQ);
                                EResultado resultado;

                                if (eUector != null)
                                {
                                    // When IgualA reports no difference, nothing is written to the
                                    // store.
                                    if (!LNUnidadesMedida.IgualA(UnidadMedida, eUector))
                                    {
                                        // Copying the local id makes Modificar target the linked
                                        // record and not a new one.
                                        UnidadMedida.IdUnidadMedida = eUector.IdUnidadMedida;
                                        EUnidadMedida UM = LNUnidadesMedida.ObtenerUnidadMedida(Token, Sesion, UnidadMedida.IdUnidadMedida); // obtenemos la unidad de medida con el id mandado, para ver si sigue existiendo y si cambio la clave poder darla de baja para eliminar duplicados

                                        // verificamos si la clave de la unidad de medida ya se encuentra registrada en otra unidad de medida
                                        if (IxdeRex.UnidadesMedida.ExisteUnidadMedida(Token.IdLicencia, Token.IdUsuario, UnidadMedida.Empresa.IdEmpresa, UnidadMedida.ClaveUnidad))
                                        {
                                            // si ya existe verificamos si la clave en la base de datos es igual a la de la consulta para que no actualize sobre la misma unidad de medida.
                                            if (UnidadMedida.ClaveUnidad != UM.ClaveUnidad)
                                            {
                                                // en caso contrario actualizamos la unidad de medida actualizando primero la que se actualiado para que no haya duplicados
                                                // obtenemos la unidad de medida con la clave que ya se encontro en la base de datos.
                                                EUnidadMedida eUMEspecial = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Sesion.IdEmpresa, UnidadMedida.ClaveUnidad);
                                                // damos de baja la clave encontrada para que no haya duplicados
                                                LNUnidadesMedida.Baja(Token, Sesion, eUMEspecial.IdUnidadMedida);
                                            }
                                            // actualizamos la unidad de medida original
                                            resultado = LNUnidadesMedida.Modificar(Token, Sesion, UnidadMedida, true);
                                            countModificada++;
                                        }
                                        else
                                        {
                                            // actualizamos la unidad de medida original
                                            resultado = LNUnidadesMedida.Modificar(Token, Sesion, UnidadMedida, true);
                                            countModificada++;
                                        }
                                    }
                                    else
                                    {
                                        // The success result is built here so that unchanged rows
                                        // fall into the success tally below.
                                        resultado = new EResultado { Exito = true };
                                        countNoCambios++;
                                    }
                                }
                                else
                                {
                                    // A row with no linked local unit is always added. As with
                                    // modifications, countUnidadesAgregadas grows whatever Agregar
                                    // returns.
                                    resultado = LNUnidadesMedida.Agregar(Token, Sesion, UnidadMedida);
                                    countUnidadesAgregadas++;
                                }

                                if (resultado.Exito)
                                {
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Unidades de Medida.", EEstatusProgreso.Progreso));
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    // Each failure appends one "Error| … ||" entry to the
                                    // accumulated BitacoraError string. The detail goes to the
                                    // error log under a custom message.
                                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar la Unidad de Medida: " + UnidadMedida.Descripcion + " : Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Unidad de Medida " + UnidadMedida.Descripcion, "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.Importar.cs");
                                }
                            }
                            catch (Exception ex)
                            {
                                // The name is read from the raw row, because the exception may
                                // have come from building UnidadMedida itself, for example on a
                                // non-numeric CIDUNIDAD.
                                ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar la Unidad de Medida: " + drUnidadMedida["CNOMBREUNIDAD"].ToString() + " : Revisar la Bitácora de Errores ||";
                                ReportarProgreso.RegistrosError++;
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Unidad de Medida " + drUnidadMedida["CNOMBREUNIDAD"].ToString(), ex.ToString(), "Sincronizaciones.UnidadesMedida.Importar.cs");
                            }
                            // This sits outside the per-row try, so every row advances the
                            // processed count, including rows that threw.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Unidades de Medida.", EEstatusProgreso.Progreso));
                        }
                        // Retirement pass: every linked local unit whose accounting id is absent
                        // from the processed table is retired. This runs only when the full
                        // catalog was read; a caller-supplied selection retires nothing.
                        foreach (EUnidadMedida UnidadActual in ListaUnidades)
                        {
                            try
                            {
                                // Rows are matched on CIDUNIDAD. The scan runs for every local
                                // unit even when catalogoCompleto is false, but then its result
                                // never triggers a retirement.
                                bool ExisteUnidad = UnidadesMedidaSeleccionadas.AsEnumerable().Any(dr => Convert.ToInt32(dr["CIDUNIDAD"]) == UnidadActual.IdUnidadCONTPAQ);
                                if (catalogoCompleto && !ExisteUnidad)
                                {
                                    EResultado Resultado = LNUnidadesMedida.Baja(Token, Sesion, UnidadActual.IdUnidadMedida);
                                    // Only retirements that report success are counted in the
                                    // summary.
                                    if (Resultado.Exito)
                                        countUnidades++;
                                }
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                        // Four summary entries are appended in a fixed order: added, updated,
                        // retired and unchanged. The counts reflect the branch taken, not the
                        // outcome of each store call.
                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se agregaron: " + countUnidadesAgregadas.ToString() + " Unidad(es) de Medida ||";
                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se actualizaron: " + countModificada.ToString() + " Unidad(es) de Medida ||";
                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se dieron de baja: " + countUnidades.ToString() + " Unidad(es) de Medida que ya no existen en Comercial ||";
                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Sin cambios: " + countNoCambios.ToString() + " Unidad(es) de Medida ||";
                        // The Terminado step reports TotalRegistros, which is the number of rows
                        // in the processed table, not the number that succeeded.
                        ReportarProgreso.Add(new PasoProgreso("Unidades de Medida Procesadas " + ReportarProgreso.TotalRegistros.ToString(), EEstatusProgreso.Terminado));
                    }
                    else
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron unidades de medida para importar", EEstatusProgreso.Terminado));
                }
                else if (!string.IsNullOrEmpty(resultadoConector.MensajeVersionMinima))
                    ReportarProgreso.Add(new PasoProgreso(resultadoConector.MensajeVersionMinima, EEstatusProgreso.Terminado));
                else
                {
                    // This is reached when the connection failed and no version message was
                    // returned. The connector's test message is both shown to the user and logged
                    // as an exception.
                    ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de Unidades de Medida por problemas con el conector: " + resultadoConector.MensajePruebaConexión, EEstatusProgreso.Terminado));
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de Unidades de Medida por problemas con el conector: " + resultadoConector.MensajePruebaConexión), "Sincronizaciones.UnidadesMedida.Importar");
                }


            }
            catch (Exception ex)
            {
                // Every failure that escapes, including the argument check, is logged and never
                // thrown to the caller; a final step is posted when progress is available.
                if (ReportarProgreso != null)
                {
                    // A Terminado step is posted so the caller sees the run end, even when it
                    // failed before any row was processed.
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las Unidades de Medida", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + ex.Message + " ||";
                }
                // Logging happens even when ReportarProgreso is null, with whatever Token and
                // Sesion were passed.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.UnidadesMedida.Importar.cs");
            }
        }

        /// <summary>
        /// Expects columns Clave_Unidad, Clave_Sat, Descripcion, Uso_Bascula, Factor_Conversion and
        /// Numero_Decimales. Rows are matched by key. There is no connector check and no retirement
        /// of local units missing from the table.
        /// </summary>
        public static void ImportarDesdeExcel(EToken Token, ESesion Sesion, DataTable dtUnidadesMedida, Progreso ReportarProgreso)
        {
            try
            {
                if (!(Token != null && Sesion != null) || ReportarProgreso == null)
                    throw new ArgumentNullException((Token == null) ? "token" : "Sesión");

                if (dtUnidadesMedida != null)
                {
                    // The Inicio step with the row count is posted before the local list is
                    // loaded.
                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtUnidadesMedida.Rows.Count.ToString() + " Unidad(es) de Medida.", EEstatusProgreso.Inicio));
                    ReportarProgreso.TotalRegistros = dtUnidadesMedida.Rows.Count;
                    int Actualizados = 0, Agregados = 0, SinCambios = 0;
                    bool usaBascula = false;
                    // IdFrecuencia is never reassigned, so every add and modify call receives 0.
                    int IdFrecuencia = 0;

                    // Every unit of the company is loaded, linked or not, and only once. Two rows
                    // with the same new Clave_Unidad both take the add branch.
                    List<EUnidadMedida> ListaUnidades = LNUnidadesMedida.Obtener(Token, Sesion, Sesion.IdEmpresa);
                    foreach (DataRow UM in dtUnidadesMedida.Rows)
                    {
                        try
                        {
                            // Only the cell is trimmed; the stored key is compared as it is, so a
                            // stored " KG" does not match the cell "KG".
                            EUnidadMedida eUM = ListaUnidades.AsEnumerable().Where(u => u.ClaveUnidad == UM["Clave_Unidad"].ToString().Trim()).FirstOrDefault();
                            // The cell is passed here untrimmed, unlike in the list match above.
                            DataTable dtUM = IxdeRex.UnidadesMedida.ObtenerConClave(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, UM["Clave_Unidad"].ToString());
                            // Only the exact text "SI" means true; "Si", "si" or "SI " all give
                            // false.
                            usaBascula = UM["Uso_Bascula"].ToString() == "SI";
                            if (eUM != null)
                            {
                                // Rows[0] throws when the key lookup returned no row. That sends
                                // the row to the catch and counts it as an error, even though it
                                // matched in the list.
                                DataRow dr = dtUM.Rows[0];
                                // UsaBascula is compared as the text "True" or "False". The
                                // numbers are compared as decimals, so a cell "2.50" equals a
                                // stored 2.5. Convert.ToDecimal on a string parses with the
                                // current culture.
                                if (eUM.ClaveUnidad.Trim() != UM["Clave_Unidad"].ToString().Trim() ||
                                    eUM.ClaveSAT.Trim() != UM["Clave_Sat"].ToString().Trim() ||
                                    eUM.Descripcion.Trim() != UM["Descripcion"].ToString().Trim() ||
                                    eUM.UsaBascula.ToString().Trim() != usaBascula.ToString().Trim() ||
                                    (Convert.ToDecimal(eUM.FactorConversion.ToString())) != Convert.ToDecimal(UM["Factor_Conversion"].ToString()) ||
                                    Convert.ToDecimal(eUM.NumeroDecimales.ToString()) != Convert.ToDecimal(UM["Numero_Decimales"].ToString()))
                                {
                                    // The record is identified by its local id, and the key is not
                                    // sent. Numero_Decimales goes through Convert.ToInt32 on the
                                    // raw text, so a cell "2.0" passes the decimal comparison but
                                    // throws here, and the row counts as an error.
                                    bool actualizado = IxdeRex.UnidadesMedida.ModificarUnidadMedida(Token.IdLicencia, Token.IdUsuario,
                                                                                     eUM.IdUnidadMedida, UM["Clave_Sat"].ToString().Trim(),
                                                                                     UM["Descripcion"].ToString().Trim(), usaBascula,
                                                                                     Convert.ToDecimal(UM["Factor_Conversion"].ToString().Trim()), IdFrecuencia,
                                                                                     Convert.ToInt32(UM["Numero_Decimales"].ToString()), "");
                                    // A false return counts as an error, and only the key is
                                    // recorded in BitacoraError.
                                    if (actualizado)
                                    {
                                        Actualizados++;
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Unidad(es) de Medida.", EEstatusProgreso.Progreso));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al actualizar la unidad de medida: " + UM["Clave_Unidad"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar la unidad de medida " + UM["Clave_Unidad"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.ImportarDesdeExcel.cs");
                                    }
                                }
                                else
                                {
                                    SinCambios++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Unidad(es) de Medida.", EEstatusProgreso.Progreso));
                                }
                            }
                            else
                            {
                                // The store returns a table, and at least one returned row is
                                // taken as a successful insert.
                                DataTable dt = IxdeRex.UnidadesMedida.AgregarUnidadMedida(Token.IdLicencia, Token.IdUsuario,
                                                                                            Sesion.IdEmpresa,
                                                                                            UM["Clave_Unidad"].ToString().Trim(),
                                                                                            UM["Clave_Sat"].ToString().Trim(),
                                                                                            UM["Descripcion"].ToString().Trim(), usaBascula,
                                                                                            Convert.ToDecimal(UM["Factor_Conversion"].ToString()),
                                                                                            IdFrecuencia, Convert.ToInt32(UM["Numero_Decimales"].ToString()));

                                if (dt.Rows.Count > 0)
                                {
                                    Agregados++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Unidad(es) de Medida.", EEstatusProgreso.Progreso));
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al agregar la unidad de medida: " + UM["Clave_Unidad"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar la unidad de medida " + UM["Clave_Unidad"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.ImportarDesdeExcel.cs");
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // The caught exception is not passed to the log; only the row key and
                            // a pointer message are recorded.
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al procesar la(s) unidad(es) de medida: " + UM["Clave_Unidad"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar la unidad de medida " + UM["Clave_Unidad"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.UnidadesMedida.ImportarDesdeExcel.cs");
                        }
                        // This is outside the per-row try, so rows that threw still advance the
                        // processed count and post a step.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Unidad(es) de Medida.", EEstatusProgreso.Progreso));
                    }

                    // Three summary entries are written; this path has no retirement count.
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se agregaron: " + Agregados.ToString() + " Unidad(es) de medida ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se actualizaron: " + Actualizados.ToString() + " Unidad(es) de medida ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Sin cambios: " + SinCambios.ToString() + " Unidad(es) de medida ||";
                    ReportarProgreso.Add(new PasoProgreso("Unidad(es) Procesadas " + ReportarProgreso.TotalRegistros.ToString(), EEstatusProgreso.Terminado));
                }
                else
                {
                    // This is reached only when the table is null. An empty table runs the loop
                    // zero times and reports "Procesadas 0" with zero counts.
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ninguna Unidad de medida.", EEstatusProgreso.Terminado));
                }
            }
            catch (Exception ex)
            {
                if (ReportarProgreso != null)
                {
                    // This mirrors Importar: a Terminado step and the exception message are added
                    // when progress is available.
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las Unidades de medida", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + ex.Message + " ||";
                }
                // The exception is logged with the Token and Sesion received, even when the
                // argument check itself failed.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.UnidadesMedida.ImportarDesdeExcel.cs");
            }
        }
    }
}

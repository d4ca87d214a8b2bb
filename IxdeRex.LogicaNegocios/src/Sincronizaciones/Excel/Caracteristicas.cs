/*
 * Imports characteristics and their types from a spreadsheet table in two passes over the same
 * rows. The first pass creates any missing type, and the second adds each characteristic under its
 * type or updates its key and description when they differ. Both lookups run against in-memory
 * snapshots of the company's types and characteristics, and each snapshot is reloaded after an
 * insert so later rows see the new data. Per-row failures are caught and logged, so the import
 * continues with the next row, and progress is only advanced and synced during the second pass.
 */
using System.Data;
using System;
using System.Linq;
using System.Threading;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    /// <summary>
    /// Exposes the cancellation source passed to every `Sincronizacion.Asignar` call; an
    /// `OperationCanceledException` ends the import silently.
    /// </summary>
    public class Caracteristicas : ICaracteristica
    {
        /// <summary>
        /// Token de cancelacion
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Constructor.- Instanciamos el token
        /// </summary>
        public Caracteristicas()
        {
            // A fresh source per instance, so each import object is cancelled on its own.
            TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// Características este método realiza la importación de características
        /// y de sus tipos desde la tabla indicada,
        /// agregando las nuevas y actualizando las que cambiaron.
        /// </summary>
        /// <param name="Token">Token de validación de seguridad.</param>
        /// <param name="Sesion">Sesión de Sistema.</param>
        /// <param name="dtCaracteristicas">Localización del origen de las Caracteristicas.</param>
        /// <param name="ReportarProgreso">Notificación del progreso, se inicializa la propiedad TotalRegistros
        /// con el número total de registros, señaliza el número de registros en procesamientos.</param>
        public void Importar(EToken Token, ESesion Sesion, DataTable dtCaracteristicas, Progreso ReportarProgreso)
        {
            try
            {
                // If this throws, the outer catch adds a progress step only when
                // `ReportarProgreso` is not null.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : "Sesión");

                int registrosExitos = 0;
                int registrosActualizados = 0;
                // Three summary counts: added, updated and unchanged. Failed and skipped rows are
                // counted in none of them.
                int registrosSinCambios = 0;

                if (dtCaracteristicas != null)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se inició la importación de características en la empresa: " + Sesion.IdEmpresa);
                    DataTable dtTipoCaracteristica = TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                    // Both snapshots are compared trimmed, and both are reloaded below after an
                    // insert.
                    DataTable dtCaract = IxdeRex.Caracteristicas.ObtenerCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtCaracteristicas.Rows.Count + " Características.", EEstatusProgreso.Progreso, ""));
                    //Asignamos el total de registros
                    ReportarProgreso.TotalRegistros = dtCaracteristicas.Rows.Count;

                    //Guardar TipoCaracteristica
                    foreach (DataRow drCaracteristica in dtCaracteristicas.Rows)
                    {
                        // A failure here is only written to the error log, without any counter,
                        // and the loop moves on to the next row.
                        try
                        {
                            DataRow resultado1 = dtTipoCaracteristica.AsEnumerable().Where(r => r["TipoCaracteristica"].ToString().Trim() == drCaracteristica["Tipo_Característica"].ToString().Trim()).FirstOrDefault();
                            if (resultado1 == null)
                            {
                                TiposCaracteristicas.AgregarTipoCaracteristica(Token.IdLicencia, Token.IdUsuario, drCaracteristica["Tipo_Característica"].ToString().Trim(), Sesion.IdEmpresa);
                                // The reload stops repeated type names from being inserted twice.
                                // Example: three rows with type "Color" and no such type stored
                                // add it only once.
                                dtTipoCaracteristica = TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa); // ACTUALIZA DATA TABLE
                            }
                        }
                        catch (Exception e2) { LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Tipo Característica " + drCaracteristica["Tipo_Característica"].ToString(), e2.ToString(), "Sincronizaciones.Caracteristicas.ImportarDesdeExcel.cs"); }
                    }

                    // Second pass over the same rows; by now every type that could be created
                    // exists in the reloaded snapshot.
                    foreach (DataRow drCaracteristica in dtCaracteristicas.Rows)
                    {
                        try
                        {
                            // A characteristic matches only when both the key and the type name
                            // match after trimming, so the same key under two types gives two
                            // records.
                            DataRow resultado2 = dtCaract.AsEnumerable().Where(r => r["ClaveCaracteristica"].ToString().Trim() == drCaracteristica["Clave_Característica"].ToString().Trim() &&
                               r["TipoCaracteristica"].ToString().Trim() == drCaracteristica["Tipo_Característica"].ToString().Trim()).FirstOrDefault();
                            if (resultado2 == null)
                            {
                                // This lookup trims the stored type name, like the match
                                // in the first pass. If no type matches, the row is silently
                                // skipped: it is counted neither as success nor as error.
                                DataRow drAux = dtTipoCaracteristica.AsEnumerable().Where(r => r["TipoCaracteristica"].ToString().Trim() == drCaracteristica["Tipo_Característica"].ToString().Trim()).FirstOrDefault();
                                if (drAux != null)
                                {
                                    if (IxdeRex.Caracteristicas.AgregarCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drAux["IdTipoCaracteristica"]), drCaracteristica["Clave_Característica"].ToString().Trim(), drCaracteristica["Descripción_Característica"].ToString().Trim()))
                                    {
                                        // The reload makes a key repeated later in the file match
                                        // this record and go to the compare-and-update branch.
                                        dtCaract = IxdeRex.Caracteristicas.ObtenerCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa); // ACTUALIZA DATA TABLE

                                        registrosExitos++;

                                        ReportarProgreso.RegistrosExito++;
                                        // The count shown does not yet include this row, because
                                        // `RegistrosProcesados` is only advanced at the end of the
                                        // loop body.
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                    " registros.", EEstatusProgreso.Progreso, ""));
                                    }
                                    else
                                    {
                                        //Ocurrió un error al agregar la característica.
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + "Error al importar la Característica: " + drCaracteristica["Descripción_Característica"].ToString() + " : Revisar la Bitácora de Errores ||";
                                    }
                                }
                            }
                            else
                            {
                                // The stored values are compared untrimmed against the trimmed
                                // input. So a stored key "A1 " that was matched as "A1" still
                                // counts as changed and gets rewritten as "A1".
                                if (resultado2["ClaveCaracteristica"].ToString() != drCaracteristica["Clave_Característica"].ToString().Trim() ||
                               resultado2["DescripcionCaracteristica"].ToString() != drCaracteristica["Descripción_Característica"].ToString().Trim())
                                {

                                    //No es igual, se actualiza el registro
                                    if (IxdeRex.Caracteristicas.ModificarCaracteristica(Token.IdLicencia, Token.IdUsuario,
                                        Convert.ToInt32(resultado2["IdCaracteristica"]),
                                        Convert.ToInt32(resultado2["IdTipoCaracteristica"]),
                                        drCaracteristica["Clave_Característica"].ToString().Trim(),
                                        drCaracteristica["Descripción_Característica"].ToString().Trim()))
                                    {
                                        registrosActualizados++;

                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                   " registros.", EEstatusProgreso.Progreso, ""));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + "Error al importar la Característica: " + drCaracteristica["Descripción_Característica"].ToString() + " : Revisar la Bitácora de Errores ||";
                                    }
                                }
                                else
                                {
                                    // Counted as unchanged and reported as a success.
                                    registrosSinCambios++;

                                    //No es necesario actualizar registro, no hubo cambios.
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                    " registros.", EEstatusProgreso.Progreso, ""));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches lookup and conversion failures for this row. The row is
                            // counted as an error, and the loop still reaches the progress step
                            // below.
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + "Error al importar la Característica: " + drCaracteristica["Descripción_Característica"].ToString() + " : Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Característica " + drCaracteristica["Descripción_Característica"].ToString(), ex.ToString(), "Sincronizaciones.Caracteristicas.ImportarDesdeExcel.cs");
                        }

                        // Runs for every row, including rows that were skipped, failed, or raised
                        // an exception.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                              " Registros.", EEstatusProgreso.Progreso, ""));
                        // Synced once per row after its progress step, with the cancellation
                        // source.
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }

                    // Three summary entries in the same "Exito| ... ||" format, appended to the
                    // existing success text.
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se agregaron: " + registrosExitos.ToString() + " Caracteristica(s) ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se actualizaron: " + registrosActualizados.ToString() + " Caracteristica(s) ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Sin cambios: " + registrosSinCambios.ToString() + " Caracteristica(s) ||";
                    ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros.ToString(), EEstatusProgreso.Terminado, ""));

                    // Together with the call after the if/else, this path syncs twice at the end.
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se finalizó la importación de características en la empresa: " + Sesion.IdEmpresa);
                }
                else
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ninguna característica.", EEstatusProgreso.Terminado, ""));

                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException)
            {
                //Se descarta esta excepción.
            }
            catch (Exception ex)
            {
                // Null when the argument check threw because the progress object was missing. In
                // that case only the error log below is written.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las Características", EEstatusProgreso.Terminado, ""));
                    // Only the message goes into the progress text; the full exception goes to the
                    // error log.
                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + ex.Message + " ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }

                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar las Características.", ex.ToString(), "Sincronizaciones.Caracteristicas.ImportarDesdeExcel.cs");
            }
        }
    }
}

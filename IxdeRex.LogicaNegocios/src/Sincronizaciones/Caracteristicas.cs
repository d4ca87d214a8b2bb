/*
 * Synchronizes characteristic types and characteristic values into the local catalog of the
 * session's company. It reads them from one of two sources: rows of an imported spreadsheet table,
 * or the CONTPAQi Comercial catalog read through the IdeaTransfer connector. Both paths load the
 * current local tables first and then walk the source rows. Each row is matched to a local row,
 * added when there is no match, modified when a compared field differs, and otherwise counted as
 * unchanged. Types are processed before values, because a value is stored under the Id of a type
 * that already exists. Counters and pipe-delimited log strings build up in the caller's Progreso
 * object, and per-row exceptions go to LNBitacoras instead of stopping the run.
 */
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    /// <summary>
    /// Holds the spreadsheet import directly and the connector import in the nested Comercial
    /// class. Neither keeps any state between calls.
    /// </summary>
    public static class Caracteristicas
    {
        /// <summary>
        /// Imports from a DataTable whose Tipo_Característica, Clave_Característica and
        /// Descripción_Característica columns are read in two passes over the same rows. The first
        /// pass only makes sure each type name exists; the second adds or modifies the
        /// characteristic. A row matches an existing characteristic only when both its trimmed key
        /// and its trimmed type name match, so the same key under two types gives two
        /// characteristics. A null dtCaracteristicas just finishes the progress with a message.
        /// </summary>
        public static void ImportarDesdeExcel(EToken Token, ESesion Sesion, DataTable dtCaracteristicas, Progreso ReportarProgreso)
        {
            try
            {
                // The exception names "token" only when Token is null; a null Sesion or
                // ReportarProgreso both report "Sesión". It is caught by the outer catch below.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                // Tallies of second-pass outcomes, written to BitacoraExito at the end. Each
                // successful row increments exactly one of them.
                int Agregados, Actualizados, Sincambios;
                Agregados = 0;
                Actualizados = 0;
                Sincambios = 0;
                if (dtCaracteristicas != null)
                {
                    // Snapshots of the local tables. Each is reloaded after an insert so that
                    // later rows of the same sheet see what earlier rows created.
                    DataTable dtTiposCaracteristicas = TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                    DataTable dtCaracteristicasFinal = IxdeRex.Caracteristicas.ObtenerCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtCaracteristicas.Rows.Count.ToString() + " Características.", EEstatusProgreso.Progreso));
                    // Only the second pass advances RegistrosProcesados, so the total is the row
                    // count once, not twice.
                    ReportarProgreso.TotalRegistros = dtCaracteristicas.Rows.Count;
                    // First pass: type names are compared trimmed, so "Color " in the sheet
                    // matches a stored "Color". Errors here are logged but do not touch the
                    // progress counters.
                    foreach (DataRow drCaracteristica in dtCaracteristicas.Rows)
                    {
                        try
                        {
                            DataRow drTipoCaracteristica = dtTiposCaracteristicas.AsEnumerable().Where(r => r["TipoCaracteristica"].ToString().Trim() == drCaracteristica["Tipo_Característica"].ToString().Trim()).FirstOrDefault();
                            if (drTipoCaracteristica == null)
                            {
                                TiposCaracteristicas.AgregarTipoCaracteristica(Token.IdLicencia, Token.IdUsuario, drCaracteristica["Tipo_Característica"].ToString().Trim(), Sesion.IdEmpresa);
                                // The reload lets a later row with the same new type name find it,
                                // instead of adding that type again.
                                dtTiposCaracteristicas = TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                            }
                        }
                        catch (Exception ex)
                        {
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Tipo Característica " + drCaracteristica["Tipo_Característica"].ToString(), ex.ToString(), "Sincronizaciones.Caracteristicas.ImportarDesdeExcel.cs");
                        }
                    }

                    // Second pass. Each row ends by advancing RegistrosProcesados, whatever the
                    // outcome.
                    foreach (DataRow drCaracteristica in dtCaracteristicas.Rows)
                    {
                        try
                        {
                            // Stored key and type name are trimmed here as well, so a stored key
                            // "A1 " matches the sheet key "A1".
                            DataRow drCaracteristicaf = dtCaracteristicasFinal.AsEnumerable().Where(r => r["ClaveCaracteristica"].ToString().Trim() == drCaracteristica["Clave_Característica"].ToString().Trim() 
                            && r["TipoCaracteristica"].ToString().Trim() == drCaracteristica["Tipo_Característica"].ToString().Trim()).FirstOrDefault();
                            if (drCaracteristicaf == null)
                            {
                                // As in the pass above, both values are trimmed before comparing.
                                // A row whose type still does not exist is counted as failed.
                                DataRow drTipoCaracteristica = dtTiposCaracteristicas.AsEnumerable().Where(r => r["TipoCaracteristica"].ToString().Trim() == drCaracteristica["Tipo_Característica"].ToString().Trim()).FirstOrDefault();
                                if (drTipoCaracteristica != null)
                                {
                                    // The characteristic is added under the type found above. A
                                    // false return is counted as an error whose details are
                                    // expected in the error log.
                                    if (IxdeRex.Caracteristicas.AgregarCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drTipoCaracteristica["IdTipoCaracteristica"]),
                                        drCaracteristica["Clave_Característica"].ToString().Trim(), drCaracteristica["Descripción_Característica"].ToString().Trim()))
                                    {
                                        // Reloaded so that a repeated key and type later in the
                                        // sheet is matched and counted as unchanged or updated,
                                        // rather than inserted twice.
                                        dtCaracteristicasFinal = IxdeRex.Caracteristicas.ObtenerCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                                        Agregados += 1;
                                        ReportarProgreso.RegistrosExito += 1;
                                        // This step is added before RegistrosProcesados is
                                        // incremented, so it shows the count without the current
                                        // row; the step at the end of the loop includes it.
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError += 1;
                                        // BitacoraError is built from concatenated "Error| ... ||"
                                        // segments, one per failed row.
                                        ReportarProgreso.BitacoraError += "Error| Error al importar la Característica: " + drCaracteristica["Descripción_Característica"].ToString() + " : Revisar la Bitácora de Errores ||";
                                    }
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError += 1;
                                    ReportarProgreso.BitacoraError += "Error| Error al importar la Característica: " + drCaracteristica["Descripción_Característica"].ToString() + " : No se encontró el Tipo Característica " + drCaracteristica["Tipo_Característica"].ToString() + " ||";
                                }
                            }
                            else
                            {
                                // Unlike the match above, the stored values are compared
                                // untrimmed. With a stored key "A1 " and a sheet key "A1", the row
                                // matched, but "A1 " differs from "A1", so the row is modified and
                                // the trimmed key is saved. A differing description also leads
                                // here.
                                if (drCaracteristicaf["ClaveCaracteristica"].ToString() != drCaracteristica["Clave_Característica"].ToString().Trim() || drCaracteristicaf["DescripcionCaracteristica"].ToString() != drCaracteristica["Descripción_Característica"].ToString().Trim())
                                {
                                    // The existing type Id is passed back unchanged, so only the
                                    // key and description are written.
                                    if (IxdeRex.Caracteristicas.ModificarCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drCaracteristicaf["IdCaracteristica"]),
                                        Convert.ToInt32(drCaracteristicaf["IdTipoCaracteristica"]), drCaracteristica["Clave_Característica"].ToString().Trim(), drCaracteristica["Descripción_Característica"].ToString().Trim()))
                                    {
                                        Actualizados += 1;
                                        ReportarProgreso.RegistrosExito += 1;
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError += 1;
                                        ReportarProgreso.BitacoraError += "Error| Error al importar la Característica: " + drCaracteristica["Descripción_Característica"].ToString() + " : Revisar la Bitácora de Errores ||";
                                    }
                                }
                                else
                                {
                                    // Unchanged rows count as successes too, so RegistrosExito
                                    // covers added, updated and unchanged rows.
                                    Sincambios += 1;
                                    ReportarProgreso.RegistrosExito += 1;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception inside a row is counted as an error and logged with its
                            // full text, and the loop moves on to the next row.
                            ReportarProgreso.RegistrosError += 1;
                            ReportarProgreso.BitacoraError += "Error| Error al importar la Característica: " + drCaracteristica["Descripción_Característica"].ToString() + " : Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Característica " + drCaracteristica["Descripción_Característica"].ToString(), ex.ToString(), "Sincronizaciones.Caracteristicas.ImportarDesdeExcel.cs");
                        }
                        // Placed after the try/catch so that failed rows also advance the count.
                        ReportarProgreso.RegistrosProcesados += 1;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Registros.", EEstatusProgreso.Progreso));
                    }

                    // These entries use the same "Estado| message ||" form as BitacoraError.
                    ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + Agregados.ToString() + " Caracteristica(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + Actualizados.ToString() + " Caracteristica(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + Sincambios.ToString() + " Caracteristica(s) ||";
                    ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                }
                else
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ninguna característica.", EEstatusProgreso.Terminado));
            }
            catch (Exception ex)
            {
                // ReportarProgreso may be the null that raised the exception, which is why it is
                // checked here; the log call below runs either way.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar las Características", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError += "Error| " + ex.Message + " ||";
                }
                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar las Características.", ex.ToString(), "Sincronizaciones.Caracteristicas.ImportarDesdeExcel.cs");
            }
        }
        /// <summary>
        /// Imports from CONTPAQi Comercial through the IdeaTransfer connector. Rows are matched by
        /// the CONTPAQ Ids stored on local rows, not by name or key.
        /// </summary>
        public static class Comercial
        {
            /// <summary>
            /// Types are synchronized first, then values. Work starts only after the connector test
            /// succeeds and returns no minimum-version message. Unlike ImportarDesdeExcel, the
            /// outer catch here only logs the exception and adds no finishing step to
            /// ReportarProgreso.
            /// </summary>
            public static void Importar(EToken Token, ESesion Sesion, DataTable RegistrosSeleccionados, Progreso ReportarProgreso)
            {
                try
                {
                    if (Token == null || Sesion == null || ReportarProgreso == null)
                        throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                    // The session company's record, which the connector test needs.
                    EEmpresa EmpresaConectar = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    EResultadoConector ResultadoPruebaConexion;
                    LicenciaIdeaTransfer CapaEmpresa;
                    // CapaEmpresa, filled through the out parameter, is the connector handle used
                    // by the CapasCaracteristicas reads below.
                    ResultadoPruebaConexion = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaConectar, out CapaEmpresa, 0, 8);
                    // A successful test can still carry a minimum-version message. That case goes
                    // to the else-if branch and is not treated as connected.
                    if (ResultadoPruebaConexion.Exito && string.IsNullOrEmpty(ResultadoPruebaConexion.MensajeVersionMinima))
                    {
                        int IdRol = Convert.ToInt32(Usuarios.ObtenerUsuarioPorId(Token.IdLicencia, Token.IdUsuario).Rows[0]["IdRol"]);
                        // Commercial types (CIDPADRECARACTERISTICA, CNOMBRECARACTERISTICA) and
                        // values (CIDVALORCARACTERISTICA, CNEMOCARACTERISTICA,
                        // CVALORCARACTERISTICA) are read here, next to the local type and
                        // characteristic tables.
                        DataTable dtTiposCaracteristicaComercial = CapasCaracteristicas.GetCaracteristicas(CapaEmpresa, "", 0);
                        DataTable dtCaracteristicasComercial = CapasCaracteristicas.GetCaracteristicasValores(CapaEmpresa, "", "", "", 0);
                        DataTable dtTiposCaracteristicas = TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        DataTable dtCaracteristicas = IxdeRex.Caracteristicas.ObtenerCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                        // Both lists advance RegistrosProcesados, so the total is their sum. For
                        // example, 3 types and 20 values give 23.
                        int numRegistros = dtTiposCaracteristicaComercial.Rows.Count + dtCaracteristicasComercial.Rows.Count;
                        ReportarProgreso.TotalRegistros = numRegistros;

                        // Separate tallies for types (no suffix) and for values (C suffix), each
                        // reported on its own lines at the end.
                        int agregados;
                        int actualizados;
                        int sincambios;

                        int agregadosC;
                        int actualizadosC;
                        int sincambiosC;
                        agregados = 0;
                        actualizados = 0;
                        sincambios = 0;

                        agregadosC = 0;
                        actualizadosC = 0;
                        sincambiosC = 0;
                        foreach (DataRow rowComercial in dtTiposCaracteristicaComercial.Rows)
                        {
                            try
                            {
                                // Matching is by CONTPAQ Id only, compared as strings, never by
                                // name.
                                DataRow drTipoCaractFinal = dtTiposCaracteristicas.AsEnumerable().Where(r => r["IdTipoCaracteristicaCONTPAQ"].ToString() == rowComercial["CIDPADRECARACTERISTICA"].ToString()).FirstOrDefault();
                                if (drTipoCaractFinal == null)
                                {
                                    // A new type is stored with the commercial name, then marked
                                    // with the commercial Id so that later runs match it by Id.
                                    int IdTipoCaracteristica = TiposCaracteristicas.AgregarTipoCaracteristicaRetId(Token.IdLicencia, Token.IdUsuario, rowComercial["CNOMBRECARACTERISTICA"].ToString(), Sesion.IdEmpresa);
                                    TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, IdTipoCaracteristica, Convert.ToInt32(rowComercial["CIDPADRECARACTERISTICA"]), true);
                                    agregados++;
                                }
                                else if (drTipoCaractFinal["TipoCaracteristica"].ToString() != rowComercial["CNOMBRECARACTERISTICA"].ToString())
                                {
                                    // Only the name can differ for a matched type. It is
                                    // overwritten with the commercial name, and the CONTPAQ mark
                                    // is written again.
                                    TiposCaracteristicas.ModificarTipoCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drTipoCaractFinal["IdTipoCaracteristica"]), rowComercial["CNOMBRECARACTERISTICA"].ToString(), Sesion.IdEmpresa);
                                    TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drTipoCaractFinal["IdTipoCaracteristica"]), Convert.ToInt32(rowComercial["CIDPADRECARACTERISTICA"]), true);
                                    actualizados++;
                                }
                                else
                                {
                                    sincambios++;
                                }
                                // Reached for added, updated and unchanged types alike.
                                ReportarProgreso.RegistrosExito++;
                            }
                            catch (Exception ex)
                            {
                                ReportarProgreso.RegistrosError += 1;
                                ReportarProgreso.BitacoraError += "Error| Error al importar el Tipo Característica: " + rowComercial["CNOMBRECARACTERISTICA"].ToString() + " : Revisar la Bitácora de Errores ||";
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Tipo Característica " + rowComercial["CNOMBRECARACTERISTICA"].ToString(), ex.ToString(), "Sincronizaciones.Caracteristicas.Importar.cs");
                            }
                            ReportarProgreso.RegistrosProcesados += 1;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Registros.", EEstatusProgreso.Progreso));
                        }
                        // Reloaded so that values whose parent type was just added in the loop
                        // above can find it.
                        dtTiposCaracteristicas = TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        foreach (DataRow rowComercial in dtCaracteristicasComercial.Rows)
                        {
                            try
                            {
                                // Values are matched to local characteristics by CONTPAQ value Id.
                                // The local characteristic table is not reloaded inside this loop.
                                DataRow drCaractFinal = dtCaracteristicas.AsEnumerable().Where(r => r["IdCaracteristicaCONTPAQ"].ToString() == rowComercial["CIDVALORCARACTERISTICA"].ToString()).FirstOrDefault();
                                if (drCaractFinal == null)
                                {
                                    DataRow drTipoCaractFinal = dtTiposCaracteristicas.AsEnumerable().Where(r => r["IdTipoCaracteristicaCONTPAQ"].ToString() == rowComercial["CIDPADRECARACTERISTICA"].ToString()).FirstOrDefault();

                                    // When no local type has the value's parent Id, nothing is
                                    // written. The row still counts in RegistrosExito but in none
                                    // of the three value tallies, so those tallies can sum to less
                                    // than the number of values read.
                                    if (drTipoCaractFinal != null)
                                    {
                                        // The key comes from CNEMOCARACTERISTICA and the
                                        // description from CVALORCARACTERISTICA. The returned Id
                                        // is the one marked with the commercial value Id.
                                        int IdCaracteristica = IxdeRex.Caracteristicas.AgregarCaracteristicaRetId(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drTipoCaractFinal["IdTipoCaracteristica"]), rowComercial["CNEMOCARACTERISTICA"].ToString(), rowComercial["CVALORCARACTERISTICA"].ToString());
                                        IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, IdCaracteristica, Convert.ToInt32(rowComercial["CIDVALORCARACTERISTICA"]), true);
                                        agregadosC++;
                                    }
                                }
                                else if (drCaractFinal["ClaveCaracteristica"].ToString() != rowComercial["CNEMOCARACTERISTICA"].ToString() || drCaractFinal["DescripcionCaracteristica"].ToString() != rowComercial["CVALORCARACTERISTICA"].ToString())
                                {
                                    // Key or description differ under an exact, untrimmed
                                    // comparison. Both are overwritten, the local type Id is kept,
                                    // and the CONTPAQ mark is written again.
                                    IxdeRex.Caracteristicas.ModificarCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drCaractFinal["IdCaracteristica"]),
                                        Convert.ToInt32(drCaractFinal["IdTipoCaracteristica"]), rowComercial["CNEMOCARACTERISTICA"].ToString(), rowComercial["CVALORCARACTERISTICA"].ToString());
                                    IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drCaractFinal["IdCaracteristica"]), Convert.ToInt32(rowComercial["CIDVALORCARACTERISTICA"]), true);
                                    actualizadosC++;
                                }
                                else
                                {
                                    sincambiosC++;
                                }
                                ReportarProgreso.RegistrosExito += 1;
                            }
                            catch (Exception ex)
                            {
                                ReportarProgreso.RegistrosError += 1;
                                ReportarProgreso.BitacoraError += "Error| Error al importar la Característica: " + rowComercial["CVALORCARACTERISTICA"].ToString() + " : Revisar la Bitácora de Errores ||";
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Característica " + rowComercial["CVALORCARACTERISTICA"].ToString(), ex.ToString(), "Sincronizaciones.Caracteristicas.Importar.cs");
                            }
                            ReportarProgreso.RegistrosProcesados += 1;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Registros.", EEstatusProgreso.Progreso));
                        }

                        // Six entries in all: three for types and three for values.
                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + agregados.ToString() + " Tipo(s) Característica(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + actualizados.ToString() + " Tipo(s) Característica(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + sincambios.ToString() + " Tipo(s) Característica(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + agregadosC.ToString() + " Característica(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + actualizadosC.ToString() + " Característica(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + sincambiosC.ToString() + " Característica(s) ||";
                        ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                    }
                    else if (!string.IsNullOrEmpty(ResultadoPruebaConexion.MensajeVersionMinima))
                        ReportarProgreso.Add(new PasoProgreso(ResultadoPruebaConexion.MensajeVersionMinima, EEstatusProgreso.Terminado));
                    else
                    {
                        // Connector failure: the progress is ended, and the same message is logged
                        // as an error.
                        ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de Características por problemas con el conector: " + ResultadoPruebaConexion.MensajePruebaConexión, EEstatusProgreso.Terminado));
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de Características por problemas con el conector: " + ResultadoPruebaConexion.MensajePruebaConexión), "Sincronizaciones.Caracteristicas.Importar");

                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged; ReportarProgreso receives no finishing step
                    // from this path.
                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar las Características.", ex.ToString(), "Sincronizaciones.Caracteristicas.Importar.cs");
                }
            }
        }
    }
}

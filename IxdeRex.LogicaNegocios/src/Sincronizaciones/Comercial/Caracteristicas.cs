/*
 * Imports characteristic types and their values from the connector into the company's own tables,
 * in two passes that must run in this order. The connector is checked once. Only on a clean result
 * are both connector tables and the local tables loaded. The first pass adds or renames local
 * types matched by connector id. The local types are then reloaded so the second pass can attach
 * values, including values of types created moments earlier. Every row updates the shared Progreso
 * counters and is followed by a call to Sincronizacion.Asignar with TokenCancelacion, and the six
 * per-kind totals become summary lines at the end.
 */
using System;
using System.Linq;
using IxdeRex.Entidades;
using System.Data;
using IdeaTransferContPAQi;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public class Caracteristicas : ICaracteristica
    {
        /// <summary>
        /// Cancellation source handed to Sincronizacion.Asignar after every processed row and at
        /// the end of each branch; the constructor creates a fresh one per instance, and the setter
        /// lets a caller supply a shared one.
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        public Caracteristicas() { TokenCancelacion = new CancellationTokenSource(); }

        public void Importar(EToken Token, ESesion Sesion, DataTable RegistrosSeleccionados, Progreso ReportarProgreso)
        {
            try
            {
                // The reported parameter name is "token" when Token is null and "Sesión"
                // otherwise, including when only ReportarProgreso is null; the exception lands in
                // the general catch at the bottom, so it is logged rather than thrown to the
                // caller.
                if (Token == null || Sesion == null || ReportarProgreso == null) { throw new ArgumentNullException(Token == null ? "token" : "Sesión"); }

                EEmpresa emp = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                // Filled by ValidarConexionTransfer and read only inside the success branch, where
                // it is the source for both connector tables.
                LicenciaIdeaTransfer contpaq;
                // Checks the connector once. Data is read only when
                // the connection succeeds and no minimum-version message comes back.
                EResultadoConector devolver = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, emp, out contpaq);

                // Three outcomes: success with no minimum-version message runs the import; any
                // minimum-version message ends progress with that text, even when Exito is true;
                // anything else is reported and logged as a connector failure.
                if (devolver.Exito && string.IsNullOrEmpty(devolver.MensajeVersionMinima))
                {
                    //Obtenemos el rol asignado al usuario
                    int IdRol = Convert.ToInt32(Usuarios.ObtenerUsuarioPorId(Token.IdLicencia, Token.IdUsuario).Rows[0]["IdRol"]);

                    // Both connector tables are read completely before any local write; each value
                    // row carries CIDPADRECARACTERISTICA, which links it to its type row.
                    DataTable dtComercial = CapasCaracteristicas.GetCaracteristicas(contpaq, "", 0);
                    DataTable dtComercialValores = CapasCaracteristicas.GetCaracteristicasValores(contpaq, "", "", "", 0);

                    DataTable dtEmpresa = TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                    DataTable dtEmpresaValores = IxdeRex.Caracteristicas.ObtenerCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                    // One total covers both loops, so with 4 types and 10 values the steps run
                    // "Avance: 1/14" through "Avance: 14/14".
                    int TotalRegistros = dtComercial.Rows.Count + dtComercialValores.Rows.Count;
                    ReportarProgreso.TotalRegistros = TotalRegistros;
                    // Added, updated and unchanged counts, first for types, then for values; they
                    // feed only the summary lines and are separate from the Progreso counters.
                    int RegistrosActu = 0;
                    int RegistrosAgre = 0;
                    int RegistrosSin = 0;
                    int RegistrosActuValor = 0;
                    int RegistrosAgreValor = 0;
                    int RegistrosSinValor = 0;

                    //Tipos Característica
                    foreach (DataRow rowComercial in dtComercial.Rows)
                    {
                        try
                        {
                            // Ids are compared as strings, and FirstOrDefault takes the first
                            // local row if several share the connector id; the lookup scans
                            // dtEmpresa once per connector row.
                            DataRow rowEmpresa = dtEmpresa.AsEnumerable().Where(r => r["IdTipoCaracteristicaCONTPAQ"].ToString() == rowComercial["CIDPADRECARACTERISTICA"].ToString()).FirstOrDefault();

                            if (rowEmpresa == null)
                            {
                                // The mark call needs the id returned by the add, so the two calls
                                // must stay in this order; the connector id is stored on the new
                                // local type.
                                int idNuevoTipo = TiposCaracteristicas.AgregarTipoCaracteristicaRetId(Token.IdLicencia, Token.IdUsuario, rowComercial["CNOMBRECARACTERISTICA"].ToString(), Sesion.IdEmpresa);
                                TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, idNuevoTipo, Convert.ToInt32(rowComercial["CIDPADRECARACTERISTICA"]), true);

                                RegistrosAgre++;
                            }
                            else
                            {
                                // Only the name is compared; equal names count as unchanged and
                                // nothing is written.
                                if (rowEmpresa["TipoCaracteristica"].ToString() != rowComercial["CNOMBRECARACTERISTICA"].ToString())
                                {
                                    TiposCaracteristicas.ModificarTipoCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(rowEmpresa["IdTipoCaracteristica"]), rowComercial["CNOMBRECARACTERISTICA"].ToString(), Sesion.IdEmpresa);
                                    TiposCaracteristicas.MarcarTipoCaracteristicaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(rowEmpresa["IdTipoCaracteristica"]), Convert.ToInt32(rowComercial["CIDPADRECARACTERISTICA"]), true);

                                    RegistrosActu++;
                                }
                                else
                                {
                                    RegistrosSin++;
                                }
                            }

                            // Counted as success for every row that does not throw, including
                            // unchanged ones.
                            ReportarProgreso.RegistrosExito++;
                        }
                        catch (Exception ex)
                        {
                            // A failing row is logged with its exception and the loop continues
                            // with the next type.
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += "Error| Error al importar el Tipo Característica: " + rowComercial["CNOMBRECARACTERISTICA"].ToString() + " : " + "Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Tipo Característica " + rowComercial["CNOMBRECARACTERISTICA"].ToString(), ex.ToString(), "Sincronizaciones.Caracteristicas.Importar.cs");
                        }

                        // Incremented whether the row succeeded or failed, so processed always
                        // equals success plus error after each row.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Registros.", EEstatusProgreso.Progreso, ""));

                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }

                    // Reloaded so that types added in the first loop can be found as parents
                    // below; without it, values of new types would find no parent and be skipped.
                    dtEmpresa = TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                    //Valores Característica
                    foreach (DataRow rowComercial in dtComercialValores.Rows)
                    {
                        try
                        {
                            // dtEmpresaValores is not reloaded because the first loop never writes
                            // values; the match is by the value's connector id.
                            DataRow row = dtEmpresaValores.AsEnumerable().Where(r => r["IdCaracteristicaCONTPAQ"].ToString() == rowComercial["CIDVALORCARACTERISTICA"].ToString()).FirstOrDefault();

                            if (row == null)
                            {
                                DataRow rowTipoCaracteristica = dtEmpresa.AsEnumerable().Where(r => r["IdTipoCaracteristicaCONTPAQ"].ToString() == rowComercial["CIDPADRECARACTERISTICA"].ToString()).FirstOrDefault();

                                // When the parent type has no local match, for example because its
                                // row failed above, the value is skipped: none of the six counters
                                // moves, but RegistrosExito still increments.
                                if (rowTipoCaracteristica != null)
                                {
                                    int idNuevoValor = IxdeRex.Caracteristicas.AgregarCaracteristicaRetId(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(rowTipoCaracteristica["IdTipoCaracteristica"]), rowComercial["CNEMOCARACTERISTICA"].ToString(), rowComercial["CVALORCARACTERISTICA"].ToString());
                                    IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, idNuevoValor, Convert.ToInt32(rowComercial["CIDVALORCARACTERISTICA"]), true);

                                    RegistrosAgreValor++;
                                }
                            }
                            else
                            {
                                // A difference in either the key (CNEMOCARACTERISTICA) or the
                                // description (CVALORCARACTERISTICA) triggers an update.
                                if (row["ClaveCaracteristica"].ToString() != rowComercial["CNEMOCARACTERISTICA"].ToString() ||
                                    row["DescripcionCaracteristica"].ToString() != rowComercial["CVALORCARACTERISTICA"].ToString())
                                {
                                    // The local IdTipoCaracteristica is passed back unchanged; the
                                    // connector's parent id is not consulted when updating.
                                    IxdeRex.Caracteristicas.ModificarCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(row["IdCaracteristica"]), Convert.ToInt32(row["IdTipoCaracteristica"]), rowComercial["CNEMOCARACTERISTICA"].ToString(), rowComercial["CVALORCARACTERISTICA"].ToString());
                                    IxdeRex.Caracteristicas.MarcarCaracteristicaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(row["IdCaracteristica"]), Convert.ToInt32(rowComercial["CIDVALORCARACTERISTICA"]), true);

                                    RegistrosActuValor++;
                                }
                                else
                                {
                                    RegistrosSinValor++;
                                }
                            }

                            ReportarProgreso.RegistrosExito++;
                        }
                        catch (Exception ex)
                        {
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += "Error| Error al importar la Característica: " + rowComercial["CVALORCARACTERISTICA"].ToString() + " : " + "Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar Característica " + rowComercial["CVALORCARACTERISTICA"].ToString(), ex.ToString(), "Sincronizaciones.Caracteristicas.Importar.cs");
                        }

                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Registros.", EEstatusProgreso.Progreso, ""));

                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }

                    // Six summary entries in the same "Exito| ... ||" format, added after both
                    // loops whatever the per-row errors were.
                    ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + RegistrosAgre + " Tipo(s) Característica(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + RegistrosActu + " Tipo(s) Característica(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + RegistrosSin + " Tipo(s) Característica(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + RegistrosAgreValor + " Característica(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + RegistrosActuValor + " Característica(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + RegistrosSinValor + " Característica(s) ||";

                    // The Terminado step reports the planned total, not the processed count.
                    ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                else if (!string.IsNullOrEmpty(devolver.MensajeVersionMinima))
                {
                    ReportarProgreso.Add(new PasoProgreso(devolver.MensajeVersionMinima, EEstatusProgreso.Terminado, ""));
                }
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de Características por problemas con el conector: " + devolver.MensajePruebaConexión, EEstatusProgreso.Terminado, ""));
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de Características por problemas con el conector: " + devolver.MensajePruebaConexión), "Sincronizaciones.Caracteristicas.Importar");
                }

                // Runs after every branch, so on the success path Asignar is called twice in a
                // row.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException) { /* SE CANCELÓ LA EJECUCIÓN */ }
            catch (Exception ex)
            {
                // Catches everything except cancellation, including the argument check above;
                // unlike the connector-failure branch, no progress step is added here.
                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar las Características.", ex.ToString(), "Sincronizaciones.Caracteristicas.Importar.cs");
            }
        }
    }
}

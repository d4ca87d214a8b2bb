/*
 * Tests whether a company can reach the Idea Sync connector for CONTPAQi Comercial, and reads or
 * writes configuration values for the token's license through the data-access layer. The three
 * ValidarConexionTransfer overloads all end in the one that takes an explicit license object. That
 * overload runs a test query, reads the connector build number, compares it with the given
 * thresholds and records the outcome in the in-memory failure counters through ActualizarIntentos.
 * In banner mode those counters decide whether the company's connection flag is switched off or
 * back on, both in storage and on the passed EEmpresa. Most other methods wrap one data-access
 * call, return an empty value when Token or Sesion is null and log other exceptions through
 * LNBitacoras.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using AD = IxdeRex;

namespace IxdeRex.LogicaNegocios
{
    public static class LNConfiguracion
    {
        /// <summary>
        /// Failure counters kept in process memory, keyed by license id, with one entry per company
        /// inside each list. Access is locked on the dictionary itself, and
        /// counts start again from zero whenever the process restarts.
        /// </summary>
        private static Dictionary<int, List<IntentoEmpresa>> IntentosConexion = new Dictionary<int, List<IntentoEmpresa>>();

        /// <summary>
        /// Holds one company's consecutive-failure count. ObtenerIntentosEmpresa hands instances
        /// out by reference, so changing IntentosFallidos on a returned instance updates the entry
        /// stored in IntentosConexion.
        /// </summary>
        internal class IntentoEmpresa
        {
            public int IdEmpresa { get; set; }

            public int IntentosFallidos { get; set; }
        }

        /// <summary>
        /// Comprueba la existencia de la conexion con CONTPAQ i
        /// </summary>
        public static EResultadoConector ValidarConexionTransfer(EToken Token, ESesion Sesion, EEmpresa Empresa, IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransfer, int VersionConectorMasReciente = 0, int VersionMinima = 0, bool Banner = false)
        {
            EResultadoConector Respuesta = new EResultadoConector();
            // Starting from an empty string lets the Contains("Error") check and the banner suffix
            // run without a null check. A company that is not tested keeps this empty message.
            Respuesta.MensajePruebaConexión = "";

            // Any exception, including the null-argument one thrown just below, is caught at the
            // end, and Respuesta is returned as it was filled up to that point.
            try
            {
                if (Token == null || Sesion == null || Empresa == null || LicenciaIdeaTransfer == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Sesion == null ? "Sesion" : Empresa == null ? "Empresa" : "LicenciaIdeaTransfer");

                // The test runs for a Sync company with its connection enabled, and for any Sync
                // company in banner mode, which lets the banner block further down re-enable a
                // disabled connection. It also runs whenever the passed license differs from the
                // one stored on the company.
                if ((Empresa.TipoLicencia == ETipoLicencia.Sync && Empresa.ConexionCONTPAQi) || (Empresa.TipoLicencia == ETipoLicencia.Sync && Banner) || Empresa.LicenciaTransfer != LicenciaIdeaTransfer.Licencia)
                {
                    if (string.IsNullOrWhiteSpace(LicenciaIdeaTransfer.Licencia))
                        Respuesta.MensajePruebaConexión = "Aún no se configura una licencia para Idea Sync.";
                    else
                    {
                        if (string.IsNullOrWhiteSpace(LicenciaIdeaTransfer.BaseDatos))
                            Respuesta.MensajePruebaConexión = "Aún no se configura la base de datos de Comercial";
                        else
                        {
                            // A SELECT GETDATE() query is the reachability test. Its result is
                            // checked three ways: a null table, an error table (named Error or
                            // having an Error column, with the text read from its first row) and a
                            // table with no rows.
                            DataTable DT = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransfer, "SELECT GETDATE()", 9000);
                            if (DT == null)
                                Respuesta.MensajePruebaConexión = "Error en Idea Sync";
                            else
                            {
                                if (DT != null && (DT.TableName == "Error" || DT.Columns.Contains("Error")))
                                    Respuesta.MensajePruebaConexión = "Error en Idea Sync: " + DT.Rows[0]["Error"].ToString();
                                else
                                {
                                    if (DT.Rows.Count == 0)
                                        Respuesta.MensajePruebaConexión = "Error, no hay conexión a Idea Sync";
                                    else
                                    {
                                        Respuesta.MensajePruebaConexión = "En conexión con Idea Sync";
                                        // Exito is set only here, so every failure path leaves it
                                        // at its initial value; the banner colour appended at the
                                        // end depends on it.
                                        Respuesta.Exito = true;
                                        string Mensaje = "";
                                        // VersionSync writes into Mensaje by reference when it
                                        // cannot read the build. Thresholds are compared only when
                                        // the build is positive and Mensaje stays empty.
                                        Respuesta.BuildVersion = IdeaTransferContPAQi.Utilerias.VersionSync(LicenciaIdeaTransfer, ref Mensaje);

                                        if (Respuesta.BuildVersion > 0 && string.IsNullOrWhiteSpace(Mensaje))
                                        {
                                            // A threshold of 0 turns its check off. Example: with
                                            // build 150 and VersionMinima 160, the message names
                                            // 1.1.160.0. With VersionConectorMasReciente 150, the
                                            // connector counts as current, because only a strictly
                                            // lower build reports a newer version.
                                            if (VersionMinima > 0)
                                            {
                                                if (Respuesta.BuildVersion < VersionMinima)
                                                    Respuesta.MensajeVersionMinima = string.Format("Para utilizar esta funcionalidad su versión del conector Idea Sync debe de ser igual o mayor a 1.1.{0}.0", VersionMinima.ToString());
                                            }

                                            if (VersionConectorMasReciente > 0)
                                            {
                                                if (Respuesta.BuildVersion < VersionConectorMasReciente)
                                                    Respuesta.MensajeVersion = "Hay una nueva versión del conector Idea Sync. Puedes descargarla aquí.";
                                                else
                                                    Respuesta.MensajeVersion = "El conector Idea Sync se encuentra actualizado.";
                                            }
                                        }
                                        else
                                        {
                                            // A "method not found" reply is treated as a connector
                                            // too old to report its build, so both the update
                                            // message and the minimum-version message are set. Any
                                            // other failure is logged and gets only a generic
                                            // message.
                                            if (Mensaje.Contains("method not found"))
                                            {
                                                Respuesta.MensajeVersion = "Hay una nueva versión del conector Idea Sync. Puedes descargarla aquí.";
                                                Respuesta.MensajeVersionMinima = string.Format("Para utilizar esta funcionalidad su versión del conector Idea Sync debe de ser igual o mayor a X.X.{0}.X", VersionMinima.ToString());
                                            }
                                            else
                                            {
                                                Respuesta.MensajeVersion = "No se pudo obtener la versión del conector.";
                                                LNBitacoras.RegistrarError(Token, Sesion, new Exception("Error al obtener la versión del conector. Respuesta BuildVersion = " + Respuesta.BuildVersion.ToString() + " MensajeError = " + Mensaje), "LNConfiguracion.ValidarConexionTransfer");
                                            }
                                        }
                                    }
                                }
                            }

                            // The failure text drives the counter. Every failure message above
                            // contains "Error": "Error, no hay conexión a Idea Sync" adds one
                            // failure, while "En conexión con Idea Sync" resets the count to zero.
                            // This line runs only when a license and a database name are
                            // configured, so the missing-configuration messages leave the count
                            // unchanged.
                            ActualizarIntentos(Token, Empresa, !Respuesta.MensajePruebaConexión.Contains("Error"));

                            // Releases the test table once its result has been turned into
                            // messages.
                            if (DT != null) { DT.Dispose(); DT = null; }
                        }
                    }
                }
                else
                    if(Empresa.TipoLicencia == ETipoLicencia.Sync)
                        Respuesta.MensajePruebaConexión = "La empresa " + Empresa.Nombre + " tiene deshabilitada la conexión con Comercial.";

                // In banner mode the counter works as a switch for Sync companies. When the test
                // ran, the count was already updated in this call, so a success has reset it
                // first. Example: three failed banner checks in a row count 1, 2, 3. On the third,
                // the count exceeds 2, the connection is disabled in storage and on Empresa, and
                // the message is replaced. Re-enabling needs a count of 0, a disabled flag and
                // exactly the success message.
                if(Empresa.TipoLicencia == ETipoLicencia.Sync && Banner)
                {
                    IntentoEmpresa IE = ObtenerIntentosEmpresa(Token, Empresa);
                    if(IE.IntentosFallidos > 2)
                    {
                        if(Empresa.ConexionCONTPAQi)
                        {
                            AD.Empresas.ModificarConexionCONTPAQi(Token.IdLicencia, Token.IdUsuario, Empresa.IdEmpresa, false);
                            Empresa.ConexionCONTPAQi = false;
                        }
                        Respuesta.MensajePruebaConexión = "Se deshabilitó la conexión a Idea SYNC de la empresa " + Empresa.Nombre + ".";
                    }
                    else if(IE.IntentosFallidos == 0 && !Empresa.ConexionCONTPAQi && Respuesta.MensajePruebaConexión == "En conexión con Idea Sync")
                    {
                        AD.Empresas.ModificarConexionCONTPAQi(Token.IdLicencia, Token.IdUsuario, Empresa.IdEmpresa, true);
                        Empresa.ConexionCONTPAQi = true;
                    }
                }

                // In banner mode the message becomes pipe-separated fields: the text, then a hex
                // colour (light blue on success, red otherwise), then the version message when a
                // latest version was given.
                Respuesta.MensajePruebaConexión = Respuesta.MensajePruebaConexión +
                        (Banner ? (Respuesta.Exito ? "|" + Utilerias.ToHex(Color.LightBlue) : "|" + Utilerias.ToHex(Color.Red)) : "") +
                         (Banner ? (VersionConectorMasReciente > 0 ? "|" + Respuesta.MensajeVersion : "") : "");
            }
            catch (Exception e) { }

            return Respuesta;
        }

        /// <summary>
        /// Builds the connector license from the company's stored Transfer fields and delegates. A
        /// null GUIDDSLComercialPremium becomes an empty string, and EnviarIdEmpresaEnToken is true
        /// only when IdEmpresaTransfer renders as "5". Licencia equals Empresa.LicenciaTransfer
        /// here, so through this overload a non-Sync company is never tested.
        /// </summary>
        public static EResultadoConector ValidarConexionTransfer(EToken Token, ESesion Sesion, EEmpresa Empresa, int VersionConectorMasReciente = 0, int VersionMinima = 0, bool Banner = false)
        {
            EResultadoConector Respuesta = new EResultadoConector();

            try
            {
                if (Token == null || Sesion == null || Empresa == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Sesion == null ? "Sesion" : "Empresa");

                IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransfer = new IdeaTransferContPAQi.LicenciaIdeaTransfer()
                {
                    Licencia = Empresa.LicenciaTransfer,
                    BaseDatos = Empresa.NombreBDTransfer,
                    GUID = Empresa == null || Empresa.GUIDDSLComercialPremium == null ? "" : Empresa.GUIDDSLComercialPremium.ToString(),
                    IdProducto = Empresa.NumeroProductoTransfer,
                    IdEmpresa = Empresa.IdEmpresaTransfer.ToString(),
                    EnviarIdEmpresaEnToken = Empresa.IdEmpresaTransfer.ToString() == "5"
                };

                Respuesta = ValidarConexionTransfer(Token, Sesion, Empresa, LicenciaIdeaTransfer, VersionConectorMasReciente, VersionMinima, Banner);
            }
            catch (Exception e) { }

            return Respuesta;
        }

        /// <summary>
        /// Builds the license the same way as the overload above, but also returns it through the
        /// out parameter. That parameter is set to an empty instance first, so it is assigned even
        /// when Empresa is null. Banner is not passed, so no banner suffix or connection switching
        /// happens. Sesion is not checked here; when it is null, the delegated call returns its
        /// default result.
        /// </summary>
        public static EResultadoConector ValidarConexionTransfer(EToken Token, ESesion Sesion, EEmpresa Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransfer, int VersionConectorMasReciente = 0, int VersionMinima = 0)
        {
            LicenciaIdeaTransfer = new IdeaTransferContPAQi.LicenciaIdeaTransfer();
            EResultadoConector Respuesta = new EResultadoConector();

            try
            {
                if (Token == null || Empresa == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Empresa");

                LicenciaIdeaTransfer = new IdeaTransferContPAQi.LicenciaIdeaTransfer()
                {
                    Licencia = Empresa.LicenciaTransfer,
                    BaseDatos = Empresa.NombreBDTransfer,
                    GUID = Empresa == null || Empresa.GUIDDSLComercialPremium == null ? "" : Empresa.GUIDDSLComercialPremium.ToString(),
                    IdProducto = Empresa.NumeroProductoTransfer,
                    IdEmpresa = Empresa.IdEmpresaTransfer.ToString(),
                    EnviarIdEmpresaEnToken = Empresa.IdEmpresaTransfer.ToString() == "5"
                };

                Respuesta = ValidarConexionTransfer(Token, Sesion, Empresa, LicenciaIdeaTransfer, VersionConectorMasReciente, VersionMinima);
            }
            catch (Exception e) { }

            return Respuesta;
        }

        /// <summary>
        /// Obtiene las configuraciones de la licencia
        /// </summary>
        public static List<EConfiguracion> ObtenerConfiguraciones(EToken Token, ESesion Sesion)
        {
            List<EConfiguracion> Configuraciones = new List<EConfiguracion>();

            // A null Token or Sesion is ignored without logging and yields an empty list. Any
            // other failure clears rows already added, so the caller never gets a partial list,
            // and the error is logged.
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable DT = AD.Configuracion.ObtenerConfiguraciones(Token.IdLicencia);
                if (DT != null && DT.Rows.Count > 0)
                {
                    foreach (DataRow DR in DT.Rows)
                        Configuraciones.Add(new EConfiguracion(DR));
                }
            }
            catch (ArgumentNullException e) { }
            catch (Exception e)
            {
                Configuraciones.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracion.ObtenerConfiguraciones");
            }
            return Configuraciones;
        }

        public static EConfiguracion Obtener(EToken Token, ESesion Sesion, string Configuracion)
        {
            // When no row matches, or an error occurs, the caller gets a default-constructed
            // EConfiguracion rather than null. Only the first returned row is used.
            EConfiguracion C = new EConfiguracion();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable DT = AD.Configuracion.Obtener(Token.IdLicencia, Token.IdUsuario, Configuracion);
                if (DT != null && DT.Rows.Count > 0)
                    C = new EConfiguracion(DT.Rows[0]);
            }
            catch (ArgumentNullException e) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracion.Obtener");
            }

            return C;
        }

        public static List<EConfiguracion> ObtenerConfiguracionesVisiblesPorReferencia(EToken Token, ESesion Sesion, string Referencia)
        {
            // Follows the same pattern as ObtenerConfiguraciones, limited to visible settings with
            // the given Referencia.
            List<EConfiguracion> Configuraciones = new List<EConfiguracion>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable DT = AD.Configuracion.ObtenerConfiguracionesVisiblesPorReferencia(Token.IdLicencia, Referencia);
                if (DT != null && DT.Rows.Count > 0)
                {
                    foreach (DataRow DR in DT.Rows)
                        Configuraciones.Add(new EConfiguracion(DR));
                }
            }
            catch (ArgumentNullException e) { }
            catch (Exception e)
            {
                Configuraciones.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracion.ObtenerConfiguracionesVisiblesPorReferencia");
            }
            return Configuraciones;
        }

        public static List<EConfiguracion> ObtenerConfiguracionesVisibles(EToken Token, ESesion Sesion)
        {
            List<EConfiguracion> Configuraciones = new List<EConfiguracion>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable DT = AD.Configuracion.ObtenerConfiguracionesVisibles(Token.IdLicencia);
                if (DT != null && DT.Rows.Count > 0)
                {
                    foreach (DataRow DR in DT.Rows)
                        Configuraciones.Add(new EConfiguracion(DR));
                }
            }
            catch (ArgumentNullException e) { }
            catch (Exception e)
            {
                Configuraciones.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracion.ObtenerConfiguracionesVisibles");
            }
            return Configuraciones;
        }

        public static DataTable ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(EToken Token, ESesion Sesion, int IdEmpresa, int IdTipoDoc, int TipoDocumentoIdea)
        {
            // Starting with an empty table means null arguments, or an exception before the
            // assignment, return an empty table. Otherwise the data-access result is returned as
            // it is.
            DataTable DT = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DT = AD.ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdTipoDoc, TipoDocumentoIdea);
            }
            catch (ArgumentNullException e) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracion.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc");
            }

            return DT;
        }

        public static string ObtenerBanner(EToken Token, ESesion Sesion)
        {
            string Banner = "";

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                Banner = AD.Configuracion.ObtenerBanner(Token.IdLicencia);
            }
            catch (ArgumentNullException e) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracion.ObtenerBanner");
            }

            return Banner;
        }

        public static string ObtenerBanner(int IdLicencia)
        {
            string Banner = "";

            try
            {
                Banner = AD.Configuracion.ObtenerBanner(IdLicencia);
            }
            catch (Exception e)
            {
                // No token exists in this overload, so the error is logged under a placeholder
                // token that carries only the license id, with empty device and IP, user 0 and
                // session 0.
                LNBitacoras.RegistrarError(new EToken() { IdDispositivo = "", IdLicencia = IdLicencia, IdUsuario = 0, IP = "" }, new ESesion() { IdSesion = 0 }, e, "LNConfiguracion.ObtenerBanner");
            }

            return Banner;
        }

        public static bool ModificarConfiguracion(EToken Token, ESesion Sesion, string configuracion, string Valor)
        {
            // Returns false when the arguments are null or the update throws; otherwise it returns
            // the data-access result.
            bool Respuesta = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                Respuesta = AD.Configuracion.ModificarConfiguracion(Token.IdLicencia, Token.IdUsuario, configuracion, Valor);
            }
            catch (ArgumentNullException e) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracion.ModificarConfiguracion");
            }
            return Respuesta;
        }

        public static bool ExistenConfiguracionesPorPagina(EToken token, ESesion Sesion, string Pagina)
        {
            bool Respuesta = false;

            // This method has no separate ArgumentNullException catch, so null arguments also go
            // to the logger, and the result stays false.
            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException(token == null ? "token" : "Sesion");

                Respuesta = AD.Configuracion.ExistenConfiguracionesPorPagina(token.IdLicencia, Pagina);
            }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(token, Sesion, e, "LNConfiguracion.ExistenConfiguracionesPorPagina");
            }
            return Respuesta;
        }

        /// <summary>
        /// Returns the live stored entry, which callers change in place. On first use it creates
        /// the license's list and a company entry with zero failures, so the result is never null.
        /// </summary>
        private static IntentoEmpresa ObtenerIntentosEmpresa(EToken Token, EEmpresa Empresa)
        {
            lock (IntentosConexion)
            {
            List<IntentoEmpresa> IEs = new List<IntentoEmpresa>();

            if (IntentosConexion.ContainsKey(Token.IdLicencia))
                IEs = IntentosConexion[Token.IdLicencia];
            else
                IntentosConexion.Add(Token.IdLicencia, IEs);

            IntentoEmpresa Respuesta = IEs.FirstOrDefault(I => I.IdEmpresa == Empresa.IdEmpresa);
            if (Respuesta == null)
            {
                IEs.Add(new IntentoEmpresa() { IdEmpresa = Empresa.IdEmpresa, IntentosFallidos = 0 });
                Respuesta = IEs.FirstOrDefault(I => I.IdEmpresa == Empresa.IdEmpresa);
            }

            return Respuesta;
            }
        }

        /// <summary>
        /// Reiniciar true sets the count to zero; false adds one failure. ObtenerIntentosEmpresa
        /// takes the same lock again; C# locks are re-entrant on one thread, so lookup and update
        /// stay atomic without deadlock. A null Token or Empresa does nothing, and every path
        /// returns true.
        /// </summary>
        public static bool ActualizarIntentos(EToken Token, EEmpresa Empresa, bool Reiniciar)
        {
            bool Respuesta = true;

            if (Token != null && Empresa != null)
            {
                lock (IntentosConexion)
                {
                    IntentoEmpresa IE = ObtenerIntentosEmpresa(Token, Empresa);
                    if (Reiniciar)
                        IE.IntentosFallidos = 0;
                    else
                        IE.IntentosFallidos++;
                }
            }

            return Respuesta;
        }
    }
}

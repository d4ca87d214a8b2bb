/*
 * Reads and writes per-company CFD configuration rows through the shared Sql helper, with one
 * static method for each operation. Writes run named stored procedures and report success as a
 * bool. Reads run a stored procedure for a scalar, or inline SELECTs against the ConfiguracionCFDs
 * table or the vwConfiguracionesCFDs view, and return a DataTable. Every method catches any
 * exception, logs it with Sql.RegistrarError under the license id, and returns a fallback (false,
 * 0 or an empty DataTable) instead of throwing, so a caller cannot tell an empty result from a
 * failed call except through the error log.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class ConfiguracionCFDs
    {
        /// <summary>
        /// Turns a nullable int into a value a database parameter can carry: null becomes
        /// DBNull.Value, the ADO.NET marker for SQL NULL, and any other value is boxed as an int.
        /// For example, null gives DBNull.Value and 42 gives a boxed 42. The three
        /// IdBinarioConcepto slots pass through here so that an absent binary reaches the stored
        /// procedures as NULL.
        /// </summary>
        public static object DBNullValueorIntIfNotNull(int? value)
        {
            return value == null ? DBNull.Value : value as object;
        }

        /// <summary>
        /// Inserts a configuration by handing every argument to the AgregarConfiguracionCFD stored
        /// procedure as a named, typed parameter. The argument order in the signature differs from
        /// the order in which parameters are built, so a new column needs both a new argument and a
        /// new Sql.Parametro. Nothing is returned from the procedure, so the caller gets no new id
        /// back.
        /// </summary>
        public static bool AgregarConfiguracionCFD(int idLicencia, int idUsuario, int idEmpresa, int idTipoDocumento, int idTipoCFD, string version, 
            string serie, int noAprobacion, int anoAprobacion, string noCertificado, string fuenteLugarExpedicion, string lugarExpedicion, 
            int ultimoFolio, string efectoDelComprobante, int tipoDocumentoIdea,
            bool impuestosRetenidos, bool impuestosTrasladados, string ClaveTipoComprobanteSAT, string DescripcionTipoComprobanteSAT,
            bool UsaComplementoSPC, string UrlKey, string UrlCer, string ClavePrivada, string FormatoRTM, int? IdBinarioConcepto1, int? IdBinarioConcepto2,
            int? IdBinarioConcepto3, bool CertificadosDePrueba, bool UsaDisenador, int? IdReporte, int NumeroImpresiones,
            int NumeroReImpresiones, int? IdReporteDoctoExtra, int NumeroImpresionesDoctoExtra, int NumeroReImpresionesDoctoExtra,
            string UrlImpresionDirecta)
        {
            try
            {
                // The licence id selects what EjecutarSP runs against and is not itself sent as a
                // parameter; idUsuario travels as @IdUsuario alongside the data.
                Sql.EjecutarSP(idLicencia, "AgregarConfiguracionCFD", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdTipoCFD", SqlDbType.Int, idTipoCFD), new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, idTipoDocumento), 
                    new Sql.Parametro("@Version", SqlDbType.NVarChar, version), new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@NoAprobacion", SqlDbType.Int, noAprobacion), new Sql.Parametro("@AnoAprobacion", SqlDbType.Int, anoAprobacion),
                    new Sql.Parametro("@NoCertificado", SqlDbType.NVarChar, noCertificado), 
                    new Sql.Parametro("@FuenteLugarExpedicion", SqlDbType.NVarChar, fuenteLugarExpedicion), 
                    new Sql.Parametro("@LugarExpedicion", SqlDbType.NVarChar, lugarExpedicion), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@UltimoFolio", SqlDbType.Int, ultimoFolio), 
                    new Sql.Parametro("@EfectoDelComprobante", SqlDbType.NVarChar, efectoDelComprobante),
                    new Sql.Parametro("@TipoDocumentoIdea", SqlDbType.Int, tipoDocumentoIdea),

                    new Sql.Parametro("@ImpuestosRetenidos", SqlDbType.Bit, impuestosRetenidos),
                    new Sql.Parametro("@ImpuestosTrasladados", SqlDbType.Bit, impuestosTrasladados),
                    
                    new Sql.Parametro("@ClaveTipoComprobanteSAT", SqlDbType.NVarChar, ClaveTipoComprobanteSAT), 
                    new Sql.Parametro("@DescripcionTipoComprobanteSAT", SqlDbType.NVarChar, DescripcionTipoComprobanteSAT),
                    new Sql.Parametro("@UsaComplementoSPC", SqlDbType.Bit, UsaComplementoSPC), new Sql.Parametro("@UrlKey", SqlDbType.NVarChar, UrlKey),
                    new Sql.Parametro("@UrlCer", SqlDbType.NVarChar, UrlCer), new Sql.Parametro("@ClavePrivada", SqlDbType.NVarChar, ClavePrivada),
                    new Sql.Parametro("@FormatoRTM", SqlDbType.NVarChar, FormatoRTM), 
                    new Sql.Parametro("@IdBinarioConcepto1", SqlDbType.Int, DBNullValueorIntIfNotNull( IdBinarioConcepto1) ),
                    new Sql.Parametro("@IdBinarioConcepto2", SqlDbType.Int, DBNullValueorIntIfNotNull( IdBinarioConcepto2) ),
                    new Sql.Parametro("@IdBinarioConcepto3", SqlDbType.Int, DBNullValueorIntIfNotNull( IdBinarioConcepto3) ),
                    new Sql.Parametro("@CertificadosDePrueba", SqlDbType.Bit, CertificadosDePrueba),
                    new Sql.Parametro("@UsaDisenador", SqlDbType.Bit, UsaDisenador),
                    new Sql.Parametro("@IdReporte", SqlDbType.Int, IdReporte),
                    new Sql.Parametro("@NumeroImpresiones", SqlDbType.Int, NumeroImpresiones),
                    new Sql.Parametro("@NumeroReImpresiones", SqlDbType.Int, NumeroReImpresiones),
                    new Sql.Parametro("@IdReporteDoctoExtra", SqlDbType.Int, IdReporteDoctoExtra),
                    new Sql.Parametro("@NumeroImpresionesDoctoExtra", SqlDbType.Int, NumeroImpresionesDoctoExtra),
                    new Sql.Parametro("@NumeroReImpresionesDoctoExtra", SqlDbType.Int, NumeroReImpresionesDoctoExtra),
                    new Sql.Parametro("@UrlImpresionDirecta", SqlDbType.NVarChar, UrlImpresionDirecta));

                // True only means no exception was raised; the number of affected rows is not
                // checked.
                return true;
            }
            catch (Exception ex)
            {
                // Both the short message and the full exception text, including the stack trace,
                // are logged with this file name as the source. The exception is then swallowed
                // and the caller only sees false.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
                return false;
            }
        }

        public static bool ModificarConfiguracionCFD(int idLicencia, int idUsuario, int idConfiguracionCFD, int idEmpresa, int idTipoDocumento, int idTipoCFD, string version,
            string serie, int noAprobacion, int anoAprobacion, string noCertificado, string fuenteLugarExpedicion, string lugarExpedicion,
            int ultimoFolio, string efectoDelComprobante, int tipoDocumentoIdea, bool impuestosRetenidos, bool impuestosTrasladados, 
            string ClaveTipoComprobanteSAT, string DescripcionTipoComprobanteSAT, bool UsaComplementoSPC, string UrlKey, string UrlCer, 
            string ClavePrivada, string FormatoRTM, int? IdBinarioConcepto1, int? IdBinarioConcepto2,
            int? IdBinarioConcepto3, bool CertificadosDePrueba, bool UsaDisenador, int? IdReporte, int NumeroImpresiones,
            int NumeroReImpresiones, int? IdReporteDoctoExtra, int NumeroImpresionesDoctoExtra, int NumeroReImpresionesDoctoExtra,
            string UrlImpresionDirecta)
        {
            try
            {
                // @IdConfiguracionCFD comes first and is the only parameter that the insert path
                // does not send.
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionCFD", new Sql.Parametro("@IdConfiguracionCFD", SqlDbType.Int, idConfiguracionCFD),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa), new Sql.Parametro("@IdTipoCFD", SqlDbType.Int, idTipoCFD),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, idTipoDocumento), new Sql.Parametro("@Version", SqlDbType.NVarChar, version),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@NoAprobacion", SqlDbType.Int, noAprobacion), new Sql.Parametro("@AnoAprobacion", SqlDbType.Int, anoAprobacion),
                    new Sql.Parametro("@NoCertificado", SqlDbType.NVarChar, noCertificado),
                    new Sql.Parametro("@FuenteLugarExpedicion", SqlDbType.NVarChar, fuenteLugarExpedicion),
                    new Sql.Parametro("@LugarExpedicion", SqlDbType.NVarChar, lugarExpedicion), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@UltimoFolio", SqlDbType.Int, ultimoFolio), 
                    new Sql.Parametro("@EfectoDelComprobante", SqlDbType.NVarChar, efectoDelComprobante),
                    new Sql.Parametro("@TipoDocumentoIdea", SqlDbType.Int, tipoDocumentoIdea),

                    new Sql.Parametro("@ImpuestosRetenidos", SqlDbType.Bit, impuestosRetenidos),
                    new Sql.Parametro("@ImpuestosTrasladados", SqlDbType.Bit, impuestosTrasladados),
                    
                    new Sql.Parametro("@ClaveTipoComprobanteSAT", SqlDbType.NVarChar, ClaveTipoComprobanteSAT),
                    new Sql.Parametro("@DescripcionTipoComprobanteSAT", SqlDbType.NVarChar, DescripcionTipoComprobanteSAT),
                    new Sql.Parametro("@UsaComplementoSPC", SqlDbType.Bit, UsaComplementoSPC), new Sql.Parametro("@UrlKey", SqlDbType.NVarChar, UrlKey),
                    new Sql.Parametro("@UrlCer", SqlDbType.NVarChar, UrlCer), new Sql.Parametro("@ClavePrivada", SqlDbType.NVarChar, ClavePrivada),
                    new Sql.Parametro("@FormatoRTM", SqlDbType.NVarChar, FormatoRTM),
                    new Sql.Parametro("@IdBinarioConcepto1", SqlDbType.Int, DBNullValueorIntIfNotNull( IdBinarioConcepto1) ),
                    new Sql.Parametro("@IdBinarioConcepto2", SqlDbType.Int, DBNullValueorIntIfNotNull(IdBinarioConcepto2)),
                    new Sql.Parametro("@IdBinarioConcepto3", SqlDbType.Int, DBNullValueorIntIfNotNull(IdBinarioConcepto3)),
                    new Sql.Parametro("@CertificadosDePrueba", SqlDbType.Bit, CertificadosDePrueba),
                    new Sql.Parametro("@UsaDisenador", SqlDbType.Bit, UsaDisenador),
                    new Sql.Parametro("@IdReporte", SqlDbType.Int, IdReporte),
                    new Sql.Parametro("@NumeroImpresiones", SqlDbType.Int, NumeroImpresiones),
                    new Sql.Parametro("@NumeroReImpresiones", SqlDbType.Int, NumeroReImpresiones),
                    new Sql.Parametro("@IdReporteDoctoExtra", SqlDbType.Int, IdReporteDoctoExtra),
                    new Sql.Parametro("@NumeroImpresionesDoctoExtra", SqlDbType.Int, NumeroImpresionesDoctoExtra),
                    new Sql.Parametro("@NumeroReImpresionesDoctoExtra", SqlDbType.Int, NumeroReImpresionesDoctoExtra),
                    new Sql.Parametro("@UrlImpresionDirecta", SqlDbType.NVarChar, UrlImpresionDirecta));

                // As with the insert, success means only that the procedure call did not throw.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
                return false;
            }
        }

        /// <summary>
        /// Rewrites just the three binary id slots of one configuration, leaving the other columns
        /// out of the call. Passing null for a slot sends DBNull, so the same call can set some
        /// slots and send NULL for others.
        /// </summary>
        public static bool ActualizarBinariosConfiguracionCFD(int idLicencia, int idUsuario, int idConfiguracionCFD, int? IdBinarioConcepto1, int? IdBinarioConcepto2,
            int? IdBinarioConcepto3)
        {
            try
            {
                // The @IdBinarioConcepto1 to 3 values are converted through
                // DBNullValueorIntIfNotNull so null slots become SQL NULL rather than being
                // omitted.
                Sql.EjecutarSP(idLicencia, "ActualizarBinariosConfiguracionCFD", new Sql.Parametro("@IdConfiguracionCFD", SqlDbType.Int, idConfiguracionCFD),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdBinarioConcepto1", SqlDbType.Int, DBNullValueorIntIfNotNull( IdBinarioConcepto1) ),
                    new Sql.Parametro("@IdBinarioConcepto2", SqlDbType.Int, DBNullValueorIntIfNotNull( IdBinarioConcepto2) ),
                    new Sql.Parametro("@IdBinarioConcepto3", SqlDbType.Int, DBNullValueorIntIfNotNull( IdBinarioConcepto3) )
                    );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
                return false;
            }
        }

        /// <summary>
        /// Updates a single binary id, with the slot identified by tipoBinario. This is the
        /// one-slot counterpart of ActualizarBinariosConfiguracionCFD.
        /// </summary>
        public static bool ActualizarBinarioConfiguracionCFDPorTipoBinario(int idLicencia, int idUsuario, int idConfiguracionCFD, TiposBinarios tipoBinario,
            int? IdBinarioConcepto)
        {
            try
            {
                // The enum is sent as its underlying int in @IdTipoBinario, so renumbering
                // TiposBinarios changes what the procedure receives.
                Sql.EjecutarSP(idLicencia, "ActualizarBinarioConfiguracionCFDPorTipoBinario", new Sql.Parametro("@IdConfiguracionCFD", SqlDbType.Int, idConfiguracionCFD),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdBinarioConcepto", SqlDbType.Int, DBNullValueorIntIfNotNull( IdBinarioConcepto) ),
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, (int)tipoBinario)
                    );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
                return false;
            }
        }

        /// <summary>
        /// Asks the ExisteConfiguracionCFD procedure for a scalar count matching company and
        /// document type and reports whether it is above zero. A failure also yields false, so
        /// "does not exist" and "could not check" look the same to the caller.
        /// </summary>
        public static bool ExisteConfiguracionCFD(int idLicencia, int idUsuario, int idEmpresa, int idTipoDocumento)
        {
            try
            {
                // Convert.ToInt32 turns a null scalar into 0, which gives false. A DBNull scalar
                // makes it throw, and that exception lands in the catch, so the result is again
                // false.
                int cantidadRegistros = Convert.ToInt32( Sql.ObtenerEscalar(idLicencia, "ExisteConfiguracionCFD", CommandType.StoredProcedure, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, idTipoDocumento) ) );

                return cantidadRegistros > 0;
            }
            catch (Exception ex)
            {
                // This path logs with a null user id rather than idUsuario.
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends one configuration id and the acting user to the BajaConfiguracionCFD procedure.
        /// The read queries in this class filter on Baja = 0, so rows affected by this call are the
        /// ones those filters exclude.
        /// </summary>
        public static bool BajaConfiguracionCFD(int idLicencia, int idUsuario, int idConfiguracionCFD)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaConfiguracionCFD", new Sql.Parametro("@IdConfiguracionCFD", SqlDbType.Int, idConfiguracionCFD),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the last folio for a serie and document type, as reported by the
        /// ObtenerUltimoFolioConfiguracionCFDs procedure. The lookup is keyed by serie and
        /// IdTipoDocumento only; no company id is sent.
        /// </summary>
        public static int ObtenerUltimoFolioConfiguracionCFDs(int idLicencia, int idUsuario, string Serie, int IdTipoDocumento)
        {
            // Starting at 0 means a failed query returns 0, the same value as a configuration
            // whose last folio really is 0.
            int ultimoFolio = 0;
            try
            {
                ultimoFolio = Convert.ToInt32( Sql.ObtenerEscalar(idLicencia, "ObtenerUltimoFolioConfiguracionCFDs", CommandType.StoredProcedure, new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento) ) );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
            }
            return ultimoFolio;
        }

        /// <summary>
        /// Lists raw table rows where at least one of the key path, certificate path or RTM format
        /// path is a non-empty string. In SQL a NULL column fails the != '' test, so a row whose
        /// three columns are all NULL or all empty is left out.
        /// </summary>
        public static DataTable ObtenerConfiguracionesCDFsConRutas(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                // The query takes no parameters; idUsuario is accepted but not used here and is
                // not passed to the error log below.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM ConfiguracionCFDs WHERE urlkey != '' OR urlcer != '' OR formatortm != ''");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns active view rows for one company, or for all companies when the effective
        /// idEmpresa is 0. When ValidaRol is true and the role has the
        /// ConsultarInfoTodasEmpresasWeb permission, idEmpresa is forced to 0 so the user sees
        /// every company.
        /// </summary>
        public static DataTable ObtenerConfiguracionesCDFsPorIdEmpresa(int idLicencia, int idUsuario, int idRol, int idEmpresa, bool ValidaRol = true)
        {
            DataTable dt = new DataTable();
            try
            {
                if (ValidaRol)
                {
                    // The literal 2 is passed to ValidaPermisoWeb as given; its meaning lives in
                    // that method.
                    bool tienePermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarInfoTodasEmpresasWeb", 2);
                    if (tienePermiso)
                        idEmpresa = 0;
                }
                // With @IdEmpresa = 0 the CASE returns the row's own ISNULL(IdEmpresa, 0), so the
                // comparison is always true and every row with Baja = 0 comes back, including rows
                // whose IdEmpresa is NULL. With @IdEmpresa = 7, the CASE returns 7 and only rows
                // for company 7 match.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesCFDs where Baja = 0 AND ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa, 0) ELSE @IdEmpresa END",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa) );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same query as the overload above, but with no permission check. A 0 from the caller
        /// always means all companies, and the user id is logged on error.
        /// </summary>
        public static DataTable ObtenerConfiguracionesCDFsPorIdEmpresa(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesCFDs where Baja = 0 AND ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa, 0) ELSE @IdEmpresa END",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
            }
            return dt;
        }

        /// <summary>
        /// Looks up one configuration by id in the view. This query has no Baja filter, so a row
        /// excluded from the list queries can still be read here by its id.
        /// </summary>
        public static DataTable ObtenerConfiguracionCFD(int idLicencia, int idUsuario, int idConfiguracionCFD)
        {
            DataTable dt = new DataTable();
            try
            {
                // The SQL text writes @IDConfiguracionCFD while the parameter is registered as
                // @IdConfiguracionCFD; the lookup relies on the names matching despite the
                // different letter case.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesCFDs WHERE IdConfiguracionCFD = @IDConfiguracionCFD",
                    new Sql.Parametro("@IdConfiguracionCFD", SqlDbType.Int, idConfiguracionCFD) );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns every active raw table row with the given Version across all companies, so
        /// callers can get several rows.
        /// </summary>
        public static DataTable ObtenerConfiguracionCFD(int idLicencia, int idUsuario, string Version)
        {
            DataTable dt = new DataTable();
            try
            {
                // It reads the base table rather than the view, so the columns differ from those
                // returned by ObtenerConfiguracionCFD by id.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM ConfiguracionCFDs WHERE Version = @Version AND Baja = 0", 
                    new Sql.Parametro("@Version", SqlDbType.NVarChar, Version));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
            }
            return dt;
        }

        /// <summary>
        /// Narrows the Version lookup to one company. IdEmpresa is compared directly here, so 0 is
        /// not a wildcard and only matches rows stored with company 0.
        /// </summary>
        public static DataTable ObtenerConfiguracionCFD(int idLicencia, int idUsuario, string Version, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM ConfiguracionCFDs WHERE Version = @Version AND IdEmpresa = @IdEmpresa AND Baja = 0",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Version", SqlDbType.NVarChar, Version));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
            }
            return dt;
        }

        /// <summary>
        /// Finds active view rows that match company, SAT document type and internal document type
        /// at once. There is no 0 wildcard, so each of the three ids must equal the stored value
        /// exactly.
        /// </summary>
        public static DataTable ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(int idLicencia, int idUsuario, int idEmpresa, int idTipoDoc, int tipoDocumentoIdea)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesCFDs WHERE IdEmpresa = @IdEmpresa and IdTipoDocumento = @IdTipoDoc and TipoDocumentoIdea = @TipoDocumentoIdea AND Baja = 0",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa), new Sql.Parametro("@IdTipoDoc", SqlDbType.Int, idTipoDoc),
                    new Sql.Parametro("@TipoDocumentoIdea", SqlDbType.Int, tipoDocumentoIdea));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
            }
            return dt;
        }

        /// <summary>
        /// Finds view rows whose stored path for the chosen binary kind equals ruta. Formato checks
        /// FormatoRTM, Certificado checks UrlCer and Llave checks UrlKey.
        /// </summary>
        public static DataTable ObtenerConfiguracionesCFDsPorRuta(int idLicencia, int idUsuario, TiposBinarios tipoBinario, string ruta)
        {
            DataTable dt = new DataTable();
            try
            {
                // If tipoBinario is none of the three handled kinds, query stays empty and param
                // stays null when they reach ObtenerDTDesdeQuery; any exception from that call
                // lands in the catch and an empty table is returned.
                string query = "";
                Sql.Parametro param = null;

                if (tipoBinario == TiposBinarios.Formato)
                {
                    // The extra != '' test means an empty ruta matches nothing. With ruta = '', a
                    // row with FormatoRTM = '' passes the equality check but fails the second
                    // condition, so configurations with no file are never returned as sharing a
                    // path.
                    query = "SELECT * FROM vwConfiguracionesCFDs WHERE FormatoRTM = @FormatoRTM AND FormatoRTM != ''";
                    param = new Sql.Parametro("@FormatoRTM", SqlDbType.NVarChar, ruta);
                }
                if (tipoBinario == TiposBinarios.Certificado)
                {
                    query = "SELECT * FROM vwConfiguracionesCFDs WHERE UrlCer = @UrlCer AND UrlCer != ''";
                    param = new Sql.Parametro("@UrlCer", SqlDbType.NVarChar, ruta);
                }
                if (tipoBinario == TiposBinarios.Llave)
                {
                    query = "SELECT * FROM vwConfiguracionesCFDs WHERE UrlKey = @UrlKey AND UrlKey != ''";
                    param = new Sql.Parametro("@UrlKey", SqlDbType.NVarChar, ruta);
                }

                // Only one of the three branches can have run, so exactly one parameter is passed
                // along with its matching query.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, query,
                    param);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionCFDs.cs");
            }
            // An empty DataTable here can mean either no configuration uses the path or the query
            // failed.
            return dt;
        }
    }
}

/*
 * Handles invoice records in the database chosen by each call's idLicencia. It creates invoices,
 * reserving a folio and applying fiscal defaults; updates or cancels them; lists them by company,
 * date, folio, status or permission scope; and computes payment counts and balances. Most methods
 * pass parameters to a stored procedure or a parameterised query through the Sql helper. When a
 * call fails, they log the exception with Sql.RegistrarError and return 0, false or an empty
 * DataTable instead of throwing. AgregarFacturaRetornaId and EliminarFactura open their own
 * connection and transaction, so the folio counter change and the invoice row commit or roll back
 * together.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// Static and stateless. Every method gets its connection through idLicencia, and idUsuario is
    /// used for error logging and, in some calls, as a query parameter.
    /// </summary>
    public static class Facturas
    {
        /// <summary>
        /// Returns the new IdFactura read from the first column of the stored procedure's result,
        /// or 0 when any step inside the try fails. The steps run in this order on one transaction:
        /// read the CFD configuration for the version and default serie, reserve a folio if none
        /// was given, then insert the invoice. The insert must come last because it needs the
        /// reserved folio and the defaults chosen from the version.
        /// </summary>
        public static int AgregarFacturaRetornaId(int idLicencia, int idUsuario, int idEmpresa, int idTipoDocumento, int idDocumento, string observaciones, string metodoPago, string referenciaPago, int tipoDocumentoIdea, string claveFormaPago, string descripcionFormaPago, string claveMetodoPago, string descripcionMetodoPago, string claveUsoCFDI, string descripcionUsoCFDI, string RazonSocial, string RFC, string CorreoContacto, string Periodicidad, string Anio, string Meses, string ClaveRegimenFiscal, string SerieFactura, string FolioFactura)
        {
            int idFactura = 0;

            SqlCommand sqlCmd = new SqlCommand();
            SqlTransaction sqlTran;
            // The connection is opened and the transaction begun before the try block. A failure
            // here reaches the caller as an exception instead of being logged and turned into a 0
            // return.
            SqlConnection sqlConn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlConn.Open();
            sqlTran = sqlConn.BeginTransaction("AgregarFactura");
            // Every command below runs on this transaction. The folio increment therefore stays
            // invisible to a commit until the invoice insert succeeds, and the rollback in the
            // catch undoes it.
            sqlCmd.Transaction = sqlTran;
            sqlCmd.Connection = sqlConn;


            try
            {
                DataTable dtConfigCFDs;

                // Stays false unless a configuration row is found with Version exactly "4.0". It
                // decides which CFDI use defaults are sent at the insert.
                bool versionCFDI40 = false;

                // A failure to read the configuration is swallowed here so the invoice can still
                // be created. The version then counts as not 4.0, and SerieFactura keeps whatever
                // the caller passed.
                try
                {
                    dtConfigCFDs = ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(idLicencia, idUsuario, idEmpresa, idTipoDocumento, tipoDocumentoIdea);
                    if (dtConfigCFDs != null && dtConfigCFDs.Rows.Count > 0)
                    {
                        // Only the first configuration row is read. The comparison is an exact
                        // string match, so "4.0" selects the 4.0 defaults and anything else, such
                        // as "3.3" or "4", does not.
                        versionCFDI40 = dtConfigCFDs.Rows[0]["Version"].ToString() == "4.0";
                        // A serie supplied by the caller wins. Only a null, empty or
                        // whitespace-only serie is replaced by the configured one.
                        if (string.IsNullOrWhiteSpace(SerieFactura))
                            SerieFactura = dtConfigCFDs.Rows[0]["Serie"].ToString();
                    }
                }
                catch
                {

                }


                // A folio is reserved only when the caller passes exactly "". A null folio is not
                // equal to "", so it skips this reservation block.
                if (FolioFactura == "")
                {
                    // Bumps the stored folio counter for this company, document type and
                    // TipoDocumentoIdea. This happens inside the transaction, so a failed insert
                    // later gives the number back through the rollback.
                    sqlCmd.CommandText = "IncrementarEnUnoFolioDocumentoCFDPorTipoDocIdea";
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                    sqlCmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                    sqlCmd.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;

                    sqlCmd.ExecuteNonQuery();

                    // SqlCommand keeps its parameter collection between executions. Without this
                    // clear, the three parameters of the increment call would still be attached to
                    // the next procedure.
                    sqlCmd.Parameters.Clear();
                    // Reads the folio back through an output parameter on the same connection and
                    // transaction, so it sees the increment made just before it.
                    sqlCmd.CommandText = "ObtenerUltimoFolioDocumentoCFDPorTipoDocIdea";
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                    sqlCmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                    sqlCmd.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                    sqlCmd.Parameters.Add("@Folio", SqlDbType.Int).Direction = ParameterDirection.Output;
                    sqlCmd.ExecuteNonQuery();
                    // The output value is turned into text because the insert sends @Folio as
                    // NVarChar. A DBNull output becomes "" through ToString.
                    FolioFactura = sqlCmd.Parameters["@Folio"].Value.ToString();
                }
                // Runs whether or not a folio was reserved, so the insert always starts with an
                // empty parameter collection.
                sqlCmd.Parameters.Clear();
                sqlCmd.CommandText = "AgregarFacturaRetornaId";
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                sqlCmd.Parameters.Add("@IdDocumento", SqlDbType.Int).Value = idDocumento;
                sqlCmd.Parameters.Add("@Folio", SqlDbType.NVarChar).Value = FolioFactura;
                sqlCmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                sqlCmd.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = observaciones;
                sqlCmd.Parameters.Add("@MetodoPago", SqlDbType.NVarChar).Value = metodoPago;
                sqlCmd.Parameters.Add("@ReferenciaPago", SqlDbType.NVarChar).Value = referenciaPago;
                sqlCmd.Parameters.Add("@ClaveFormaPago", SqlDbType.NVarChar).Value = claveFormaPago;
                sqlCmd.Parameters.Add("@DescripcionFormaPago", SqlDbType.NVarChar).Value = descripcionFormaPago;
                sqlCmd.Parameters.Add("@ClaveMetodoPago", SqlDbType.NVarChar).Value = claveMetodoPago;
                sqlCmd.Parameters.Add("@DescripcionMetodoPago", SqlDbType.NVarChar).Value = descripcionMetodoPago;
                // Both "" and "0" count as no CFDI use chosen. Example: claveUsoCFDI "0" with
                // version 4.0 sends "S01"; the same input with any other version sends "P01";
                // "G03" is sent unchanged.
                sqlCmd.Parameters.Add("@ClaveUsoCFDI", SqlDbType.NVarChar).Value = (claveUsoCFDI == "" || claveUsoCFDI == "0") ? versionCFDI40 ? "S01" : "P01" : claveUsoCFDI;
                // "Seleccione..." counts as no selection, like "". This default is decided apart
                // from the key above, so a key of "0" with a real description keeps that
                // description.
                sqlCmd.Parameters.Add("@DescripcionUsoCFDI", SqlDbType.NVarChar).Value = (descripcionUsoCFDI == "" || descripcionUsoCFDI == "Seleccione...") ? versionCFDI40 ? "Sin efectos fiscales" : "Por definir" : descripcionUsoCFDI;
                sqlCmd.Parameters.Add("@RazonSocial", SqlDbType.NVarChar).Value = RazonSocial;
                sqlCmd.Parameters.Add("@RFC", SqlDbType.NVarChar).Value = RFC;
                sqlCmd.Parameters.Add("@CorreoContacto", SqlDbType.NVarChar).Value = CorreoContacto;
                sqlCmd.Parameters.Add("@Periodicidad", SqlDbType.NVarChar).Value = Periodicidad;
                sqlCmd.Parameters.Add("@Anio", SqlDbType.NVarChar).Value = Anio;
                sqlCmd.Parameters.Add("@Meses", SqlDbType.NVarChar).Value = Meses;
                sqlCmd.Parameters.Add("@ClaveRegimenFiscal", SqlDbType.NVarChar).Value = ClaveRegimenFiscal;
                // This is either the caller's serie or the configured one chosen earlier in the
                // method.
                sqlCmd.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = SerieFactura;

                // Convert.ToInt32 turns a null scalar, returned when there is no result row, into
                // 0. A DBNull scalar throws instead, which sends control to the catch and rolls
                // back. The commit happens only after the id has been read.
                idFactura = Convert.ToInt32(sqlCmd.ExecuteScalar());
                sqlTran.Commit();
            }
            catch (Exception ex)
            {
                // Resets the id so a partial result is never returned. The rollback then undoes
                // the folio increment along with any partial insert.
                idFactura = 0;
                sqlTran.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            finally
            {
                // Closing the connection here releases it on both the success and the failure
                // path.
                sqlConn.Close();
                sqlCmd.Dispose();
                sqlCmd = null;
            }

            return idFactura;
        }


        /// <summary>
        /// Returns true whenever the procedure runs without an exception. True does not show that
        /// an invoice with that id exists or that a row was changed.
        /// </summary>
        public static bool ActualizarUUIDFactura(int idLicencia, int idUsuario, int IdFactura, string UUID)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarUUIDFactura", new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura),
                                                                     new Sql.Parametro("@UUID", SqlDbType.NVarChar, UUID));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
                return false;
            }
        }


        /// <summary>
        /// Overwrites the fiscal, contact and address fields of an existing invoice with the values
        /// exactly as given. Unlike the insert, it applies no defaults for an empty or "0" CFDI use
        /// key. Returns false only when an exception was raised and logged.
        /// </summary>
        public static bool ActualizarDatosFactura(int idLicencia, int idUsuario, int IdFactura, string ClaveFormaPago, string DescripcionFormaPago, string ClaveMetodoPago, string DescripcionMetodoPago, string ClaveUsoCFDI, string DescripcionUsoCFDI, string RazonSocial, string RFC, string CorreoContacto, string Periodicidad, string Anio, string Meses, string ClaveRegimenFiscal, int IdCiudad, string Calle, string NoExt, string NoInt, string Colonia, string Municipio, string CP, string ReferenciaDomicilio)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarDatosFactura", new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura),
                                                                     new Sql.Parametro("@ClaveFormaPago", SqlDbType.NVarChar, ClaveFormaPago),
                                                                     new Sql.Parametro("@DescripcionFormaPago", SqlDbType.NVarChar, DescripcionFormaPago),
                                                                     new Sql.Parametro("@ClaveMetodoPago", SqlDbType.NVarChar, ClaveMetodoPago),
                                                                     new Sql.Parametro("@DescripcionMetodoPago", SqlDbType.NVarChar, DescripcionMetodoPago),
                                                                     new Sql.Parametro("@ClaveUsoCFDI", SqlDbType.NVarChar, ClaveUsoCFDI),
                                                                     new Sql.Parametro("@DescripcionUsoCFDI", SqlDbType.NVarChar, DescripcionUsoCFDI),
                                                                     new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, RazonSocial),
                                                                     new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC),
                                                                     new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto),
                                                                     new Sql.Parametro("@Periodicidad", SqlDbType.NVarChar, Periodicidad),
                                                                     new Sql.Parametro("@Anio", SqlDbType.NVarChar, Anio),
                                                                     new Sql.Parametro("@Meses", SqlDbType.NVarChar, Meses),
                                                                     new Sql.Parametro("@ClaveRegimenFiscal", SqlDbType.NVarChar, ClaveRegimenFiscal),
                                                                     new Sql.Parametro("@IdCiudad", SqlDbType.Int, IdCiudad),
                                                                     new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle),
                                                                     new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt),
                                                                     new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt),
                                                                     new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia),
                                                                     new Sql.Parametro("@Municipio", SqlDbType.NVarChar, Municipio),
                                                                     new Sql.Parametro("@CP", SqlDbType.NVarChar, CP),
                                                                     new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, ReferenciaDomicilio));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
                return false;
            }
        }

        /// <summary>
        /// Passes the acting user along with the invoice to the procedure. Other queries in this
        /// class filter on Baja = 0, and EliminarFactura removes the row outright instead of going
        /// through this procedure.
        /// </summary>
        public static bool BajaFactura(int idLicencia, int idUsuario, int IdFactura)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaFactura", new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura),
                                                                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends the global invoice id and the acting user to the procedure. Returns false only
        /// when the call throws, and the error is logged first.
        /// </summary>
        public static bool LiberarVentasFacturaGlobal(int idLicencia, int idUsuario, int idFacturaGlobal)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "LiberarVentasFacturaGlobal", new Sql.Parametro("@IdFacturaGlobal", SqlDbType.Int, idFacturaGlobal),
                                                                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
                return false;
            }
        }

        /// <summary>
        /// The dates arrive as strings but are declared as DateTime parameters. An unparsable value
        /// surfaces as a logged exception and an empty table. An empty table can therefore mean
        /// either no matches or a failure.
        /// </summary>
        public static DataTable ObtenerFacturas(int idLicencia, int idUsuario, string folio, string fechaIni, string fechaFin)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerFacturas", new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio),
                                                                           new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                                                                           new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Chooses the query scope from permissions checked in a fixed order. The first check can
        /// widen the company scope. Then the first match among all invoices, by warehouse and by
        /// seller decides the query. A user with none of those three still gets the same
        /// company-wide procedure as the first branch.
        /// </summary>
        public static DataTable ObtenerFacturasPorPermisoOperConsulta(int idLicencia, int idUsuario, int idRol, string folio, string fechaIni, string fechaFin, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            DataTable dvtbl;
            int? idAlmacen = null;

            try
            {
                // With this permission the company filter is set to 0. In the queries below, 0
                // matches every company, including rows whose IdEmpresa is NULL.
                bool VerTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);

                if (VerTodasEmpresas)
                    IdEmpresa = 0;

                if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarTodasFacturas", 2, null, null))
                {
                   dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerFacturasPorEmpresa", new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio),
                                                                                  new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), 
                                                                                  new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                                                                                  new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorAlmacenFacturas", 2, null, null))
                {
                    // The caller's warehouse comes from their seller record, and only its first
                    // row is used. If the user has no seller row, idAlmacen stays null, no query
                    // runs and an empty table is returned.
                    dvtbl = Vendedores.ObtenerVendedorPorIdUsuario(idLicencia, idUsuario, idUsuario, IdEmpresa);
                    if (dvtbl.Rows.Count > 0)
                        idAlmacen = Convert.ToInt32(dvtbl.Rows[0]["IdAlmacen"]);

                    // CONVERT style 112 keeps only the date part of FechaHora, so a row stamped
                    // late on the FechaFin day still falls inside the range. An empty @Folio
                    // matches any folio. NOLOCK lets the read see rows from uncommitted
                    // transactions.
                    if (idAlmacen != null)
                        dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WITH (NOLOCK) WHERE CAST(CONVERT(nvarchar(10), FechaHora, 112) as datetime) between @FechaIni and @FechaFin and Folio = (case @Folio when '' then Folio else @Folio end) and IdAlmacen = @IdAlmacen AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END"

                                                                           , new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio)
                                                                           , new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni)
                                                                           , new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin)
                                                                           , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                                                                           , new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen)
                                                                           );
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorVendedorFacturas", 2, null, null))
                {
                        // Same date, folio and company filters as the warehouse branch, but
                        // limited to invoices whose IdUsuarioAlta is the caller.
                        dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WITH (NOLOCK) WHERE CAST(CONVERT(nvarchar(10), FechaHora, 112) as datetime) between @FechaIni and @FechaFin and Folio = (case @Folio when '' then Folio else @Folio end) and IdUsuarioAlta = @IdUsuario AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END"

                                                                                 , new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio)
                                                                                 , new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni)
                                                                                 , new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin)
                                                                                 , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                                                                                 , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                                                                                 );
                }
                else
                {
                    // Reached when none of the three scope permissions is granted.
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerFacturasPorEmpresa", new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio),
                                                                                   new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), 
                                                                                   new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                                                                                   new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same filters as ObtenerFacturas, served by the procedure whose name refers to a serie in
        /// the URL. Failures are logged and give an empty table.
        /// </summary>
        public static DataTable ObtenerFacturasConSerieEnURL(int idLicencia, int idUsuario, string folio, string fechaIni, string fechaFin)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerFacturasConSerieEnURL", new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio),
                                                                                      new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                                                                                      new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Mirrors ObtenerFacturasPorPermisoOperConsulta step for step, reading
        /// vwFacturasConSerieEnURL and its procedures instead of vwFacturas.
        /// </summary>
        public static DataTable ObtenerFacturasConSerieEnURLPorPermisoOperConsulta(int idLicencia, int idUsuario, int idRol, string folio, string fechaIni, string fechaFin, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            DataTable dvtbl;
            int? idAlmacen = null;

            try
            {
                // Zeroing IdEmpresa makes the company filter match every company in the branches
                // below.
                bool VerTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);

                if (VerTodasEmpresas)
                    IdEmpresa = 0;

                if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarTodasFacturas", 2, null, null))
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerFacturasConSerieEnURLPorEmpresa", new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio),
                                                                                                   new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                                                   new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                                                                                                   new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorAlmacenFacturas", 2, null, null))
                {
                    // No seller row for the user leaves idAlmacen null, skips the query and
                    // returns an empty table.
                    dvtbl = Vendedores.ObtenerVendedorPorIdUsuario(idLicencia, idUsuario, idUsuario, IdEmpresa);
                    if (dvtbl.Rows.Count > 0)
                        idAlmacen = Convert.ToInt32(dvtbl.Rows[0]["IdAlmacen"]);

                    // Date filtering drops the time of day through style 112. '' in @Folio matches
                    // every folio, and 0 in @IdEmpresa matches every company, NULL included.
                    if (idAlmacen != null)
                        dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturasConSerieEnURL WITH (NOLOCK) WHERE CAST(CONVERT(nvarchar(10), FechaHora, 112) as datetime) between @FechaIni and @FechaFin and Folio = (case @Folio when '' then Folio else @Folio end) and IdAlmacen = @IdAlmacen AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END"

                                                                                 , new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio)
                                                                                 , new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni)
                                                                                 , new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin)
                                                                                 , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                                                                                 , new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen)
                                                                                 );
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorVendedorFacturas", 2, null, null))
                {
                    // Restricted to invoices created by the calling user, with the same date,
                    // folio and company filters as above.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturasConSerieEnURL WITH (NOLOCK) WHERE CAST(CONVERT(nvarchar(10), FechaHora, 112) as datetime) between @FechaIni and @FechaFin and Folio = (case @Folio when '' then Folio else @Folio end) and IdUsuarioAlta = @IdUsuario AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END"

                                                                                  , new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio)
                                                                                  , new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni)
                                                                                  , new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin)
                                                                                  , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                                                                                  , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                                                                                  );
                }
                else
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerFacturasConSerieEnURLPorEmpresa", new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio),
                                                                                                   new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                                                                                                   new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Besides the folio and date filters, sends Nickname and the licence id itself as SQL
        /// parameters. The procedure can therefore use them when building its result.
        /// </summary>
        public static DataTable ObtenerFacturasConURLs(int idLicencia, int idUsuario, string Folio, string FechaIni, string FechaFin, string Nickname)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerFacturasConURLs", new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio),
                                                                                new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                                                                new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                                                                new Sql.Parametro("@Nickname", SqlDbType.NVarChar, Nickname),
                                                                                new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Single-invoice counterpart of ObtenerFacturasConURLs. It sends the same Nickname and
        /// licence id parameters, with IdFactura instead of the folio and date filters.
        /// </summary>
        public static DataTable ObtenerFacturaConURLs(int idLicencia, int idUsuario, int IdFactura, string Nickname)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerFacturaConURLs", new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura),
                                                                               new Sql.Parametro("@Nickname", SqlDbType.NVarChar, Nickname),
                                                                               new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }


        public static DataTable ObtenerFacturasPorIdEmpresa(int idLicencia, int idUsuario, int? IdEmpresa, string fechaIni, string fechaFin)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WHERE CAST(CONVERT(nvarchar(10), FechaHora, 112) as datetime) between @FechaIni and @FechaFin and IdEmpresa = CASE WHEN @IdEmpresa IS NULL THEN IdEmpresa ELSE @IdEmpresa END",
                                              new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                              new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                                              new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Has no Baja filter, so an invoice is returned whether or not it is cancelled.
        /// </summary>
        public static DataTable ObtenerFactura(int idLicencia, int idUsuario, int IdFactura)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WHERE  IdFactura = @IdFactura",
                                              new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns every invoice of the company across all dates and statuses, again without a Baja
        /// filter.
        /// </summary>
        public static DataTable ObtenerFacturasPorIdEmpresa(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WHERE  IdEmpresa = @IdEmpresa",
                                              new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Can return more than one row, because nothing here limits a document to one invoice;
        /// ObtenerFacturasDuplicadas lists exactly those cases.
        /// </summary>
        public static DataTable ObtenerFacturaPorIdDocumento(int idLicencia, int idUsuario, int IdDocumento)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WHERE IdDocumento = @IdDocumento",
                                              new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;

        }

        /// <summary>
        /// All three conditions must match exactly. Here an empty folio matches only rows whose
        /// Folio is '', unlike the CASE filters in the permission queries.
        /// </summary>
        public static DataTable ObtenerFacturaPorIdEmpresaPorFolioPorIdEstatusPedido(int idLicencia, int idUsuario, int IdEmpresa, string folio, int IdEstatusPedido)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WHERE Folio = @Folio and IdEmpresa = @IdEmpresa and IdEstatusPedido = @IdEstatusPedido",
                                              new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                              new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio),
                                              new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lists a client's invoices within one company and one order status, with no date or folio
        /// filter.
        /// </summary>
        public static DataTable ObtenerFacturasPorIdEmpresaPorIdEstatusPedido(int idLicencia, int idUsuario, int IdEmpresa, int IdEstatusPedido, int IdCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WHERE IdEmpresa = @IdEmpresa and IdEstatusPedido = @IdEstatusPedido and IdCliente = @IdCliente",
                                              new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                              new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido),
                                              new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same as the overload above it, with the extra IdCliente condition.
        /// </summary>
        public static DataTable ObtenerFacturaPorIdEmpresaPorFolioPorIdEstatusPedido(int idLicencia, int idUsuario, int IdEmpresa, string folio, int IdEstatusPedido, int IdCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WHERE Folio = @Folio and IdEmpresa = @IdEmpresa and IdEstatusPedido = @IdEstatusPedido and IdCliente = @IdCliente",
                                              new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                              new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio),
                                              new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido),
                                              new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// The date range ignores the time of day through CONVERT style 112, and the company and
        /// status must match exactly.
        /// </summary>
        public static DataTable ObtenerFacturasPorIdEmpresa(int idLicencia, int idUsuario, int IdEmpresa, string fechaIni, string fechaFin, int IdEstatusPedido)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwFacturas WHERE CAST(CONVERT(nvarchar(10), FechaHora, 112) as datetime) between @FechaIni and @FechaFin and IdEmpresa = @IdEmpresa and IdEstatusPedido = @IdEstatusPedido",
                                              new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                              new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                                              new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin),
                                              new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns how many Pagos rows reference the invoice's document, not a next number.
        /// Example: two recorded payments give 2. A cancelled or missing invoice leaves the
        /// subquery NULL and the count 0. If the subquery finds more than one active invoice for
        /// the id, SQL raises an error, which is logged, and 0 is returned.
        /// </summary>
        public static int ObtenerUltimaParcialidad(int idLicencia, int idUsuario, int IdFactura)
        {
            int ultimaParcialidad = 0;
            try
            {
                ultimaParcialidad = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "select isnull(count(*), 0) as UltParcialidad from Pagos where idreferencia = ( select IdDocumento from facturas where idfactura = @IdFactura and Baja = 0 )", CommandType.Text, new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return ultimaParcialidad;
        }

        /// <summary>
        /// Sums each customer movement converted by its own rate. Example: movements (Importe 100,
        /// TipoCambio 20) and (Importe -30, TipoCambio 20) give 1400. With no movements, or no
        /// active invoice, ISNULL makes the result 0.
        /// </summary>
        public static decimal ObtenerSaldo(int idLicencia, int idUsuario, int IdFactura)
        {
            decimal Saldo = 0;
            try
            {
                Saldo = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "select isnull(sum(Importe * TipoCambio), 0) as Saldo from MovtosClientes where IdReferenciaDocumento = ( select IdDocumento from facturas where idfactura = @IdFactura and Baja = 0 )" , CommandType.Text, new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura))); 
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return Saldo;
        }

        /// <summary>
        /// Total times the order's exchange rate, minus payments that are not cancelled. Example:
        /// total 500 at rate 1 with payments of 200 and 100, plus a cancelled 50, gives 200. The
        /// LEFT JOIN keeps invoices with no payments, which return the full converted total. A
        /// cancelled or missing invoice yields no row, and Convert.ToDecimal turns the null scalar
        /// into 0.
        /// </summary>
        public static decimal ObtenerSaldoEnREP(int idLicencia, int idUsuario, int IdFactura)
        {
            decimal Saldo = 0;
            try
            {
                Saldo = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "SELECT (pe.ImporteTotal * pe.ValorTipoCambio) - ISNULL(SUM(drep.ImportePagado), 0) as Saldo FROM Facturas fa INNER JOIN Pedidos pe on fa.IdDocumento = pe.IdPedido LEFT JOIN vwDetalleRecepcionPago drep on fa.IdDocumento = drep.IdDocumento and drep.IdEstatusREP <> (SELECT IdEstatusPago FROM EstatusPagos WHERE EstatusPago = 'CANCELADO') WHERE fa.IdFactura = @IdFactura and fa.Baja = 0 GROUP BY fa.IdFactura, pe.ImporteTotal, pe.ValorTipoCambio", CommandType.Text, new Sql.Parametro("@IdFactura", SqlDbType.Int, IdFactura)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return Saldo;
        }


        /// <summary>
        /// Looks the invoice up by document instead of by IdFactura, and the total is not
        /// multiplied by an exchange rate. Grouping by IdFactura gives one row per active invoice
        /// of the document, and ExecuteScalar takes the first row's value.
        /// </summary>
        public static decimal ObtenerSaldoEnREPPorIdDocumento(int idLicencia, int idUsuario, int IdDocumento)
        {
            decimal Saldo = 0;
            try
            {
                Saldo = Convert.ToDecimal(
                    Sql.ObtenerEscalar(idLicencia, 
                    "SELECT pe.ImporteTotal - ISNULL(SUM(drep.ImportePagado), 0) as Saldo FROM Facturas fa " +
                    "INNER JOIN Pedidos pe on fa.IdDocumento = pe.IdPedido " +
                    "LEFT JOIN vwDetalleRecepcionPago drep on fa.IdDocumento = drep.IdDocumento " +
                    "and drep.IdEstatusREP <> (SELECT IdEstatusPago FROM EstatusPagos WHERE EstatusPago = 'CANCELADO') " +
                    "WHERE fa.IdDocumento = @IdDocumento and fa.Baja = 0 GROUP BY fa.IdFactura, pe.ImporteTotal", CommandType.Text, new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento)
                )); ;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return Saldo;
        }

        /// <summary>
        /// Returns every active invoice whose document has more than one active invoice. Example:
        /// if document 7 has two active invoices, both rows come back.
        /// </summary>
        public static DataTable ObtenerFacturasDuplicadas(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "select * from vwFacturas where IdDocumento IN ( select IdDocumento from Facturas where Baja = 0 GROUP BY IdDocumento HAVING COUNT(*) > 1 ) AND Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Ordinary invoices count as duplicated when their document has more than one active
        /// Facturas row. Rows with IdTipoDocumento 11 are checked instead through
        /// DetalleFacturaGlobal, by documents listed more than once in active detail rows. UNION
        /// merges both sets and drops identical rows.
        /// </summary>
        public static DataTable ObtenerFacturasDuplicadas(int idLicencia, int idUsuario, int idRol, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // As in the listing methods, this permission sets the company filter to 0, so
                // every company matches.
                bool VerTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);

                if (VerTodasEmpresas)
                    idEmpresa = 0;

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"select * from vwFacturas where IdDocumento IN ( 
                                                            select IdDocumento from Facturas where Baja = 0 GROUP BY IdDocumento HAVING COUNT(*) > 1 
                                                            ) AND IdTipoDocumento != 11 AND Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END
                                                            UNION

                                                            SELECT FAC.* FROM DetalleFacturaGlobal df
                                                            LEFT JOIN vwFacturas FAC ON FAC.IdFactura = df.IdFactura
                                                            WHERE df.IdDocumento IN (
                                                            SELECT IdDocumento from DetalleFacturaGlobal where Baja = 0 GROUP BY IdDocumento HAVING COUNT(*) > 1 )
                                                            AND FAC.IdTipoDocumento = 11 AND FAC.Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lowers the folio counter by one and deletes the invoice row in one transaction, so
        /// either both persist or neither does. If no row has that IdFactura, the DELETE affects
        /// nothing and raises no error, so the decrement still commits and true is returned.
        /// </summary>
        public static bool EliminarFactura(int idLicencia, int idUsuario, int idEmpresa, int idTipoDocumento, int idFactura, int tipoDocumentoIdea)
        {
            SqlCommand sqlCmd = new SqlCommand();
            SqlTransaction sqlTran;
            SqlConnection sqlConn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlConn.Open();
            // Connection and transaction are set up before the try, so a failure here propagates
            // to the caller instead of returning false.
            sqlTran = sqlConn.BeginTransaction("AgregarFactura");
            sqlCmd.Transaction = sqlTran;
            sqlCmd.Connection = sqlConn;

            bool resultado = true;

            try
            {

                sqlCmd.Parameters.Clear();
                sqlCmd.CommandText = "UPDATE ConfiguracionCFDs\r\n    " +
                     "SET UltimoFolio = UltimoFolio - 1\r\n    " +
                     "WHERE IdEmpresa = @IdEmpresa and IdTipoDocumento = @IdTipoDocumento and TipoDocumentoIdea = @TipoDocumentoIdea";
                sqlCmd.CommandType = CommandType.Text;
                sqlCmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                sqlCmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                sqlCmd.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                // Runs first, but a failure of the DELETE afterwards rolls this decrement back as
                // well.
                sqlCmd.ExecuteNonQuery();

                sqlCmd.Parameters.Clear();
                sqlCmd.CommandText = "DELETE FROM Facturas WHERE IdFactura = @IdFactura";
                sqlCmd.CommandType = CommandType.Text;
                sqlCmd.Parameters.Add("@IdFactura", SqlDbType.Int).Value = idFactura;
                sqlCmd.ExecuteNonQuery();

                sqlTran.Commit();
            }
            catch (Exception ex)
            {
                // Undoes the counter change and any partial delete before the error is logged and
                // false returned.
                sqlTran.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
                resultado = false; 
            }
            finally
            {
                sqlConn.Close();
                sqlCmd.Dispose();
                sqlCmd = null;
            }

            return resultado;
        }

        /// <summary>
        /// Joins each invoice to its customer movements, so invoices with no movements are left out
        /// entirely. Saldo is the plain sum of Importe, not converted by TipoCambio as in
        /// ObtenerSaldo. Example: movements 300 and -120 on one invoice give a Saldo of 180. The
        /// GROUP BY yields one row per invoice and document pair.
        /// </summary>
        public static DataTable ObtenerFacturasPorIdEmpresaConSaldo(int idLicencia, int idUsuario, int IdEmpresa, string fechaIni, string fechaFin, int IdEstatusPedido)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(
                    idLicencia,
                        @"
                        SELECT isnull(sum(Importe),0) As Saldo, IdReferenciaDocumento, vf.IdCliente, vf.MetodoPago, vf.UUID, vf.Folio, vf.DescripcionMetodoPago, vf.ImporteTotal, vf.IdEmpresa, vf.IdFactura
                    FROM MovtosClientes AS mc join vwFacturas as vf on vf.IdDocumento = mc.IdReferenciaDocumento WHERE Baja = 0
                    AND CAST(CONVERT(nvarchar(10), vf.FechaHora, 112) as datetime) between @FechaIni and @FechaFin
                    AND vf.idEmpresa = @IdEmpresa AND vf.IdEstatusPedido = @IdEstatusPedido 
					group by mc.IdReferenciaDocumento, vf.IdCliente, vf.MetodoPago, vf.UUID, vf.Folio, vf.DescripcionMetodoPago, vf.ImporteTotal, vf.IdEmpresa, vf.IdFactura",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin),
                    new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Facturas.cs");
            }
            return dt;
        }

    }
}

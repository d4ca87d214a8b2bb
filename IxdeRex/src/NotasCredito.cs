/*
 * Creates, updates, queries and deletes credit notes in the SQL Server database for one license.
 * Creating a note runs three steps in one transaction: raising the folio counter, reading the new
 * folio, and inserting the note. Those steps are kept or discarded together. Deleting lowers
 * UltimoFolio in ConfiguracionCFDs by one and removes the note, also in one transaction. The
 * smaller methods each wrap one stored procedure or view query through the Sql helper. They log
 * any exception with RegistrarError and report failure as false or an empty DataTable instead of
 * throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    public static class NotasCredito
    {
        /// <summary>
        /// Returns the result set of AgregarNotaCreditoSelect, or an empty table if any step failed
        /// and was rolled back. idTipoDocumento is the note's own document type and is what the
        /// insert receives. The folio series is keyed by the CFD type found under the description
        /// NOTA DE CREDITO, together with tipoDocumentoIdea.
        /// </summary>
        public static DataTable AgregarNotaCreditoRetDt(int idLicencia, int idUsuario, int idEmpresa, int idTipoDocumento, int idDocumento, string observaciones, decimal importeTotal, int tipoDocumentoIdea, string ClaveUSOCFDI, string ClaveRegimenFiscal, int idCliente, int idAlmacen)
        {
            var dtNotaCredito = new DataTable();
            var folio = "";

            DataTable dt = TiposDocumentos.ObtenerTipoDocumentoPorDescripcion(idLicencia, idUsuario, "NOTA DE CREDITO");
            // If no type has that description, 0 is used, and both folio procedures then run
            // against type 0.
            int idTipoDocumentoCFD = (dt.Rows.Count > 0) ? Convert.ToInt32(dt.Rows[0]["IdTipoDocumento"]) : 0;

            SqlCommand command = new SqlCommand();
            SqlDataReader dr;
            SqlTransaction trans;
            var connectionString = Sql.obtenerCadConexion(idLicencia);
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            // The named transaction covers all three procedure calls below, so a failure in the
            // insert also undoes the folio increment made earlier on this connection.
            trans = connection.BeginTransaction("AgregarNotaCredito");

            command.Transaction = trans;
            command.Connection = connection;

            try
            {
                // The note counts as factoraje when the company's 4.0 CFD configuration has any
                // row whose IdTipoDocumento equals idTipoDocumento, compared as strings. The flag
                // only changes the default CFDI use key chosen below.
                bool b_es_nc_factoraje = false;
                // Any error while reading the configuration is swallowed and leaves the flag
                // false, so note creation goes on.
                try
                {
                    DataTable dtConfiguracionesCFD = ConfiguracionCFDs.ObtenerConfiguracionCFD(idLicencia, idUsuario, "4.0", idEmpresa);
                    if (dtConfiguracionesCFD != null && dtConfiguracionesCFD.Rows.Count > 0)
                    {
                        //Validar que el tipo de documento que se selecciono en la config sea factoraje
                        var r = dtConfiguracionesCFD.AsEnumerable().FirstOrDefault(drC => drC["IdTipoDocumento"].ToString() == idTipoDocumento.ToString());
                        b_es_nc_factoraje = r != null;
                    }
                }
                catch { }

                #region IncrementarEnUnoFolioDocumentoCFD
                // The increment has to run before the read, so that the output folio is the value
                // just reserved inside this transaction.
                command.CommandText = "IncrementarEnUnoFolioDocumentoCFDPorTipoDocIdea";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                command.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumentoCFD;
                command.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                command.ExecuteNonQuery();
                #endregion

                #region ObtenerUltimoFolioDocumentoCFD
                // The same command object is reused, so the previous parameters are cleared;
                // otherwise they would be sent to this procedure as well.
                command.Parameters.Clear();
                command.CommandText = "ObtenerUltimoFolioDocumentoCFDPorTipoDocIdea";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                command.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumentoCFD;
                command.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                command.Parameters.Add("@Folio", SqlDbType.Int).Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();

                // The integer output folio is kept as text because AgregarNotaCreditoSelect takes
                // @Folio as NVarChar.
                folio = command.Parameters["@Folio"].Value.ToString();
                #endregion

                #region AgregarNotaCreditoSelect
                command.Parameters.Clear();
                command.CommandText = "AgregarNotaCreditoSelect";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                command.Parameters.Add("@IdDocumento", SqlDbType.Int).Value = idDocumento;
                command.Parameters.Add("@Folio", SqlDbType.NVarChar).Value = folio;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                command.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = observaciones;
                command.Parameters.Add("@ImporteTotal", SqlDbType.NVarChar).Value = importeTotal;
                command.Parameters.Add("@IdEstatusNotaCredito", SqlDbType.Int).Value = 1;
                // An empty or "0" key falls back to a default that depends on factoraje. For
                // example, "" with the flag true sends S01, "0" with the flag false sends P01, and
                // a non-empty key such as "G03" is passed through unchanged.
                command.Parameters.Add("@ClaveUSOCFDI", SqlDbType.NVarChar).Value = (ClaveUSOCFDI == "" || ClaveUSOCFDI == "0") ? (b_es_nc_factoraje ? "S01" : "P01") : ClaveUSOCFDI;
                command.Parameters.Add("@ClaveRegimenFiscal", SqlDbType.NVarChar).Value = ClaveRegimenFiscal;

                // The reader is drained into dtNotaCredito and closed before Commit, which has to
                // use the same connection.
                dr = command.ExecuteReader();
                dtNotaCredito.Load(dr);
                dr.Close();

                trans.Commit();
                #endregion

            }
            catch (Exception ex)
            {
                // The rollback also undoes the folio increment, and the caller gets a fresh empty
                // table rather than any partly loaded rows.
                trans.Rollback();
                dtNotaCredito = new DataTable();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasCredito.cs");
                folio = "";
            }
            finally
            {
                // This block runs after both commit and rollback, so the connection is closed on
                // every path that reaches the try.
                connection.Close();
                command.Dispose();
                command = null;

            }

            return dtNotaCredito;
        }

        /// <summary>
        /// Returns true once the procedure completes without an exception; false means the
        /// exception was logged.
        /// </summary>
        public static bool ActualizarEstatusNotaCredito(int idLicencia, int idUsuario, int IdNotaCredito, string EstatusNotaCredito)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarEstatusNotaCredito", new Sql.Parametro("@IdNotaCredito", SqlDbType.Int, IdNotaCredito), new Sql.Parametro("@EstatusNotaCredito", SqlDbType.NVarChar, EstatusNotaCredito),
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasCredito.cs");
                return false;
            }
        }

        /// <summary>
        /// Same pattern as the status update: true when the procedure call completes, false after
        /// logging the exception.
        /// </summary>
        public static bool ActualizarCorreoEnvioPDF(int idLicencia, int idUsuario, int IdNotaCredito, string CorreoEnvioPDF)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarCorreoEnvioPDFNotaCredito", new Sql.Parametro("@IdNotaCredito", SqlDbType.Int, IdNotaCredito), new Sql.Parametro("@CorreoEnvioPDF", SqlDbType.NVarChar, CorreoEnvioPDF),
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Only two input shapes run a query. Both dates set filters by date range and optional
        /// folio; no dates plus a non-empty Folio does an exact folio lookup. Any other
        /// combination, such as just one date or no dates with an empty Folio, returns an empty
        /// table. Notes with status BAJA are excluded in both queries.
        /// </summary>
        public static DataTable ObtenerNotasCredito(int idLicencia, int idUsuario, string Folio, DateTime? FechaIni, DateTime? FechaFin)
        {
            var dt = new DataTable();
            try
            {
                // Style 112 turns FechaHoraAlta into yyyymmdd text, and casting that back gives
                // midnight of the same day. A note stamped at 15:00 on the FechaFin day therefore
                // still falls within the range when FechaFin is that day at midnight. The CASE
                // makes an empty Folio match every folio.
                if (FechaIni != null && FechaFin != null)
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwNotasCredito WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin and " +
                        "Folio = (case @Folio when '' then Folio else @Folio end) and EstatusNotaCredito <> 'BAJA'",
                    new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio), new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni), new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin));
                else if(FechaIni == null && FechaFin == null && Folio != "")
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwNotasCredito WHERE Folio = @Folio and EstatusNotaCredito <> 'BAJA'",
                    new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasCredito.cs");
            }
            return dt;
        }

        /// <summary>
        /// An unknown id gives a table with the view's columns and no rows; an exception gives a
        /// table with no columns at all.
        /// </summary>
        public static DataTable ObtenerNotaCredito(int idLicencia, int idUsuario, int IdNotaCredito)
        {
            var dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwNotasCredito WHERE  IdNotaCredito = @IdNotaCredito",
                    new Sql.Parametro("@IdNotaCredito", SqlDbType.Int, IdNotaCredito));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasCredito.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lowers UltimoFolio for the series keyed by idEmpresa, idTipoDocumento and tipoDoctoIdea,
        /// then deletes the note. Both statements share one transaction, so the counter change and
        /// the deletion are committed or undone together.
        /// </summary>
        public static bool EliminarNotaCredito(int idLicencia, int idUsuario, int idEmpresa, int idTipoDocumento, int idNotacredito, int tipoDoctoIdea)
        {
            SqlCommand command = new SqlCommand();
            SqlTransaction trans;
            var connectionString = Sql.obtenerCadConexion(idLicencia);
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            trans = connection.BeginTransaction("EliminarNotaCredito");

            command.Transaction = trans;
            command.Connection = connection;

            try
            {
                command.Parameters.Clear();
                // The counter moves down by exactly one; the folio of the note being deleted is
                // not read.
                command.CommandText = "UPDATE ConfiguracionCFDs\r\n    SET UltimoFolio = UltimoFolio - 1\r\n    WHERE IdEmpresa = @IdEmpresa and IdTipoDocumento = @IdTipoDocumento and TipoDocumentoIdea = @TipoDocumentoIdea";
                command.CommandType = CommandType.Text;

                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                command.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                command.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDoctoIdea;
                command.ExecuteNonQuery();

                command.Parameters.Clear();
                command.CommandText = "DELETE FROM NotasCredito WHERE IdNotaCredito = @IdNotaCredito";
                command.CommandType = CommandType.Text;

                command.Parameters.Add("@IdNotaCredito", SqlDbType.Int).Value = idNotacredito;
                command.ExecuteNonQuery();
                trans.Commit();

            }
            catch (Exception ex)
            {
                // On failure both statements are undone and the exception is logged, not rethrown.
                trans.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "NotasCredito.cs");
            }
            finally
            {
                connection.Close();
                command.Dispose();
                command = null;
            }

            return true;
        }
    }
}

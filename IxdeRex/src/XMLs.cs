/*
 * Wraps database operations on stored XML records, each routed through the Sql helper with a
 * license id. Records are added through the "AgregarXML" procedure in three forms that differ only
 * in what they return. Other methods modify a whole record or only its document reference, call
 * "BajaXML" on one, and read records back, with every read keeping only rows where Baja = 0. Every
 * method catches any exception, logs it through Sql.RegistrarError with the user id and this
 * file's name, and returns a neutral value (false, 0, or an empty or partial DataTable) instead of
 * rethrowing, so callers must inspect the return value to detect failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// Has no fields; each method depends only on its arguments and the Sql helper, so the methods
    /// can be called in any order.
    /// </summary>
    public static class XMLs
    {
        #region "Métodos"

        /// <summary>
        /// Success means the procedure returned at least one row; an empty result reads as false
        /// exactly like an exception, so a caller cannot tell the two apart from the return value.
        /// </summary>
        public static Boolean AgregarXML(int idLicencia, int idUsuario, string Nodo, string Valor, int? IdXMLPadre, int IdTipoDocumento, int? IdReferenciaDocumento, string Serie, string Folio, string UUID, decimal ImporteOriginal, decimal ImporteProcesado, DateTime FechaXML, decimal CantidadOriginal, decimal CantidadProcesado, string XMLContenido)
        {
            DataTable dt = new DataTable();

            try
            {
                // The same fifteen named parameters are sent by AgregarXMLRetId and
                // AgregarXMLRetDT, so a change to the procedure's parameters must be repeated in
                // all three calls; idLicencia travels separately as the first argument.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarXML",
                                                          new Sql.Parametro("@Nodo", SqlDbType.NVarChar, Nodo),
                                                          new Sql.Parametro("@Valor", SqlDbType.NVarChar, Valor),
                                                          new Sql.Parametro("@IdXMLPadre", SqlDbType.Int, IdXMLPadre),
                                                          new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                                                          new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                                                          new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                                                          new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio),
                                                          new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                          new Sql.Parametro("@UUID", SqlDbType.NVarChar, UUID),
                                                          new Sql.Parametro("@ImporteOriginal", SqlDbType.Decimal, ImporteOriginal),
                                                          new Sql.Parametro("@ImporteProcesado", SqlDbType.Decimal, ImporteProcesado),
                                                          new Sql.Parametro("@FechaXML", SqlDbType.DateTime, FechaXML),
                                                          new Sql.Parametro("@CantidadOriginal", SqlDbType.Decimal, CantidadOriginal),
                                                          new Sql.Parametro("@CantidadProcesado", SqlDbType.Decimal, CantidadProcesado),
                                                          new Sql.Parametro("@XMLContenido", SqlDbType.NVarChar, XMLContenido));

                // Only the row count is checked; the contents of the returned row are ignored
                // here.
                if (dt.Rows.Count > 0)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                // Logs the message and full exception text, tagged with the file name, and then
                // swallows the exception so the caller only sees false.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "XMLs.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the new record's id, read from the "IdXML" column of the first returned row; 0
        /// stands for failure.
        /// </summary>
        public static int AgregarXMLRetId(int idLicencia, int idUsuario, string Nodo, string Valor, int? IdXMLPadre, int IdTipoDocumento, int? IdReferenciaDocumento, string Serie, string Folio, string UUID, decimal ImporteOriginal, decimal ImporteProcesado, DateTime FechaXML, decimal CantidadOriginal, decimal CantidadProcesado, string XMLContenido)
        {
            DataTable dt = new DataTable();
            // Defaults to 0 so an empty result or any caught exception falls through to the final
            // return with 0.
            int IdXML = 0;

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarXML",
                                                          new Sql.Parametro("@Nodo", SqlDbType.NVarChar, Nodo),
                                                          new Sql.Parametro("@Valor", SqlDbType.NVarChar, Valor),
                                                          new Sql.Parametro("@IdXMLPadre", SqlDbType.Int, IdXMLPadre),
                                                          new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                                                          new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                                                          new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                                                          new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio),
                                                          new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                          new Sql.Parametro("@UUID", SqlDbType.NVarChar, UUID),
                                                          new Sql.Parametro("@ImporteOriginal", SqlDbType.Decimal, ImporteOriginal),
                                                          new Sql.Parametro("@ImporteProcesado", SqlDbType.Decimal, ImporteProcesado),
                                                          new Sql.Parametro("@FechaXML", SqlDbType.DateTime, FechaXML),
                                                          new Sql.Parametro("@CantidadOriginal", SqlDbType.Decimal, CantidadOriginal),
                                                          new Sql.Parametro("@CantidadProcesado", SqlDbType.Decimal, CantidadProcesado),
                                                          new Sql.Parametro("@XMLContenido", SqlDbType.NVarChar, XMLContenido));

                // Only the first row is read, so rows with IdXML 57 and 58 yield 57; a missing
                // column or a DBNull value makes Convert or the column lookup throw, and IdXML
                // stays 0.
                if (dt.Rows.Count > 0) IdXML = Convert.ToInt32(dt.Rows[0]["IdXML"]);
                
            }
            catch (Exception ex)
            {
                // There is no return here; control continues to the return below, which yields the
                // still-unassigned 0.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "XMLs.cs");
            }

            return IdXML;
        }

        /// <summary>
        /// Returns the procedure's whole result so the caller can read any column it produces, not
        /// just IdXML.
        /// </summary>
        public static DataTable AgregarXMLRetDT(int idLicencia, int idUsuario, string Nodo, string Valor, int? IdXMLPadre, int IdTipoDocumento, int? IdReferenciaDocumento, string Serie, string Folio, string UUID, decimal ImporteOriginal, decimal ImporteProcesado, DateTime FechaXML, decimal CantidadOriginal, decimal CantidadProcesado, string XMLContenido)
        {
            // Kept as the fallback returned when the call throws, so an empty table can mean
            // either failure or a procedure that returned no rows.
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarXML",
                                                          new Sql.Parametro("@Nodo", SqlDbType.NVarChar, Nodo),
                                                          new Sql.Parametro("@Valor", SqlDbType.NVarChar, Valor),
                                                          new Sql.Parametro("@IdXMLPadre", SqlDbType.Int, IdXMLPadre),
                                                          new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                                                          new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                                                          new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                                                          new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio),
                                                          new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                          new Sql.Parametro("@UUID", SqlDbType.NVarChar, UUID),
                                                          new Sql.Parametro("@ImporteOriginal", SqlDbType.Decimal, ImporteOriginal),
                                                          new Sql.Parametro("@ImporteProcesado", SqlDbType.Decimal, ImporteProcesado),
                                                          new Sql.Parametro("@FechaXML", SqlDbType.DateTime, FechaXML),
                                                          new Sql.Parametro("@CantidadOriginal", SqlDbType.Decimal, CantidadOriginal),
                                                          new Sql.Parametro("@CantidadProcesado", SqlDbType.Decimal, CantidadProcesado),
                                                          new Sql.Parametro("@XMLContenido", SqlDbType.NVarChar, XMLContenido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "XMLs.cs");
            }

            return dt;
        }

        /// <summary>
        /// Sends the record id plus the same fields that AgregarXML sends to "ModificarXML" through
        /// EjecutarSP, whose result is not read here.
        /// </summary>
        public static bool ModificarXML(int idLicencia, int idUsuario, int IdXML, string Nodo, string Valor, int? IdXMLPadre, int IdTipoDocumento, int? IdReferenciaDocumento, string Serie, string Folio, string UUID, decimal ImporteOriginal, decimal ImporteProcesado, DateTime FechaXML, decimal CantidadOriginal, decimal CantidadProcesado, string XMLContenido)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarXML",
                               new Sql.Parametro("@IdXML", SqlDbType.Int, IdXML),
                               new Sql.Parametro("@Nodo", SqlDbType.NVarChar, Nodo),
                               new Sql.Parametro("@Valor", SqlDbType.NVarChar, Valor),
                               new Sql.Parametro("@IdXMLPadre", SqlDbType.Int, IdXMLPadre),
                               new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                               new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                               new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                               new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio),
                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                               new Sql.Parametro("@UUID", SqlDbType.NVarChar, UUID),
                               new Sql.Parametro("@ImporteOriginal", SqlDbType.Decimal, ImporteOriginal),
                               new Sql.Parametro("@ImporteProcesado", SqlDbType.Decimal, ImporteProcesado),
                               new Sql.Parametro("@FechaXML", SqlDbType.DateTime, FechaXML),
                               new Sql.Parametro("@CantidadOriginal", SqlDbType.Decimal, CantidadOriginal),
                               new Sql.Parametro("@CantidadProcesado", SqlDbType.Decimal, CantidadProcesado),
                               new Sql.Parametro("@XMLContenido", SqlDbType.NVarChar, XMLContenido));

                // True only means no exception was thrown, not that a row with this IdXML existed
                // or was changed.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "XMLs.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends only the record id, document type, reference and user to
        /// "ModificarReferenciaDocumentoXML", a narrower call than ModificarXML;
        /// IdReferenciaDocumento may be null.
        /// </summary>
        public static Boolean ModificarReferenciaDocumento(int idLicencia, int idUsuario, int IdXML, int IdTipoDocumento, int? IdReferenciaDocumento)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarReferenciaDocumentoXML", new Sql.Parametro("@IdXML", SqlDbType.Int, IdXML),
                                                                              new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                                                                              new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                                                                              new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // As with ModificarXML, true only reports that the call did not throw.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "XMLs.cs");
                return false;
            }
        }

        /// <summary>
        /// Calls the "BajaXML" procedure with the record id and user; true means only that the call
        /// did not throw.
        /// </summary>
        public static bool BajaXML(int idLicencia, int idUsuario, int IdXML)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaXML", new Sql.Parametro("@IdXML", SqlDbType.Int, IdXML),
                                                      new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "XMLs.cs");
                return false;
            }
        }

        /// <summary>
        /// Reads every column of the vwXMLs view for one id, keeping only a row whose Baja is 0.
        /// </summary>
        public static DataTable ObtenerXML(int idLicencia, int idUsuario, int IdXML)
        {
            DataTable dt = new DataTable();

            try
            {
                // The id is sent as the @IdXML parameter rather than written into the query text.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwXMLs WHERE IdXML = @IdXML and Baja = 0",
                                                         new Sql.Parametro("@IdXML", SqlDbType.Int, IdXML));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "XMLs.cs");
            }

            // An empty table is returned both when no active row matches and when the query
            // throws.
            return dt;
        }

        /// <summary>
        /// Works in two steps: it first collects the ids of matching rows in XMLs, then calls the
        /// "ObtenerXMLsPorIdReferenciaDocumento" procedure once per id and merges each result into
        /// one table. It costs one query plus one procedure call per match, so three matching
        /// records make four database calls.
        /// </summary>
        public static DataTable ObtenerXMLsPorIdReferenciaDocumento(int idLicencia, int idUsuario, int IdReferenciaDocumento, int IdTipoDocumento)
        {
            // dtTotal starts with no columns; the MissingSchemaAction.Add argument lets the first
            // merge create them.
            DataTable dtTotal = new DataTable();
            DataTable dt = new DataTable();

            try
            {
                // Reads the base table XMLs, not the view, and keeps only rows whose Baja is 0;
                // ORDER BY IdXML sets the order in which the per-record results are merged.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdXML FROM XMLs WHERE IdReferenciaDocumento = @IdReferenciaDocumento AND IdTipoDocumento = @IdTipoDocumento AND Baja = 0 ORDER BY IdXML",
                                                          new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                                                          new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento));

                foreach (DataRow dr in dt.Rows)
                {
                    // The reference and document type are sent again alongside each id.
                    DataTable dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerXMLsPorIdReferenciaDocumento",
                                                new Sql.Parametro("@IdXML", SqlDbType.Int, Convert.ToInt32(dr["IdXML"])),
                                                new Sql.Parametro("@IdReferenciaDocumento", SqlDbType.Int, IdReferenciaDocumento),
                                                new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento));

                    // MissingSchemaAction.Add adds any column a result has that dtTotal lacks, so
                    // earlier rows hold DBNull in columns that only later results bring.
                    dtTotal.Merge(dtResultado, true, MissingSchemaAction.Add);
                }
                
            }
            catch (Exception ex)
            {
                // Rows merged before an exception stay in dtTotal and are returned, so a partial
                // result looks the same as a complete one.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "XMLs.cs");
            }

            // An empty table can mean no matching records, a failure in the first query, or every
            // per-record call returning no rows.
            return dtTotal;
        }

        #endregion
    }
}

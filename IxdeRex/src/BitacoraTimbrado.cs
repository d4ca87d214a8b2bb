/*
 * Keeps the per-document log rows of the BitacoraTimbrado table. It creates them, updates them by
 * id as flags, texts, messages and state codes change, and reads them back as pending lists,
 * single rows or timing reports. Every method wraps its database work through the Sql helper in a
 * try/catch that passes any exception to Sql.RegistrarError and returns a default instead of
 * throwing: false, 0, an empty DataTable, or null in the two readers that start from null. Rows
 * share one state column, IdEstadoProcesado, which several writers set to fixed codes and
 * ValidaryActualizarEstadoProcesado checks or moves so that only one caller claims a step.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using IxdeRex;
using System.Drawing.Imaging;
using System.Web.UI;

namespace IxdeRex
{
    /// <summary>
    /// Has no fields. Each method makes its own calls through Sql, so the only link between two
    /// calls is the row they touch in the database.
    /// </summary>
    public static class BitacoraTimbrado
    {
        /// <summary>
        /// Creates a log row through the AgregarBitacoraTimbrado procedure. It reports true only
        /// when the procedure hands back at least one row; an exception or an empty result gives
        /// false. The first three parameters are idLicencia, idUsuario, then IdEmpresa, all ints,
        /// so swapped arguments still compile and are sent under the wrong parameter names. The two
        /// variants below send the same thirteen parameters and differ only in what they return.
        /// </summary>
        public static bool AgregarBitacoraTimbrado(int idLicencia, int idUsuario, int IdEmpresa, int IdDocumento, int IdTipoDocumento, string TXT, string NombreXML, string RutaFormatoRTM,
            bool EsDocumentoTimbrado, string Token, bool EnvioCorreoSolicitado, string Serie, string Folio)
        {
            DataTable dtBitacoraTimbrado = new DataTable();
            // Stays false unless the result check below passes, so every exception path returns
            // false.
            bool respuesta = false;
            
            try
            {                
                // Each argument is paired with a named parameter, so the order of this list need
                // not match the method signature; idUsuario, second in the signature, goes as
                // @IdUsuario near the end.
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "AgregarBitacoraTimbrado",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@TXT", SqlDbType.NVarChar, TXT),
                    new Sql.Parametro("@NombreXML", SqlDbType.NVarChar, NombreXML),
                    new Sql.Parametro("@RutaFormatoRTM", SqlDbType.NVarChar, RutaFormatoRTM),
                    new Sql.Parametro("@EsDocumentoTimbrado", SqlDbType.Bit, EsDocumentoTimbrado),
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, Token),
                    new Sql.Parametro("@EnvioCorreoSolicitado", SqlDbType.Bit, EnvioCorreoSolicitado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio));

                // The null check covers the helper returning no table. A table with zero rows is
                // treated the same as a failure, even though the call itself did not throw.
                if (dtBitacoraTimbrado != null && dtBitacoraTimbrado.Rows.Count > 0)
                    respuesta = true;
            }
            catch (Exception ex)
            {
                // Logged with license 0 and no user, whatever idLicencia was passed. The exception
                // is swallowed, so the caller sees only false.
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Same insert as AgregarBitacoraTimbrado, but returns the procedure's result table itself
        /// so the caller can read any columns it carries, for example IdBitacoraTimbrado as
        /// AgregarBitacoraTimbradoRetID does.
        /// </summary>
        public static DataTable AgregarBitacoraTimbradoRetDT(int idLicencia, int idUsuario, int IdEmpresa, int IdDocumento, int IdTipoDocumento, string TXT, string NombreXML, string RutaFormatoRTM,
            bool EsDocumentoTimbrado, string Token, bool EnvioCorreoSolicitado, string Serie, string Folio)
        {
            // If the call throws, this empty table with no columns and no rows is what the caller
            // gets back. Callers must therefore check Rows.Count before indexing rather than test
            // for null.
            DataTable dt = new DataTable();

            try
            {
                // Same parameters as AgregarBitacoraTimbrado, in the same order; any change to the
                // procedure's parameters has to be made in all three insert methods.
                dt = Sql.ObtenerDTDesdeSP(0, "AgregarBitacoraTimbrado",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@TXT", SqlDbType.NVarChar, TXT),
                    new Sql.Parametro("@NombreXML", SqlDbType.NVarChar, NombreXML),
                    new Sql.Parametro("@RutaFormatoRTM", SqlDbType.NVarChar, RutaFormatoRTM),
                    new Sql.Parametro("@EsDocumentoTimbrado", SqlDbType.Bit, EsDocumentoTimbrado),
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, Token),
                    new Sql.Parametro("@EnvioCorreoSolicitado", SqlDbType.Bit, EnvioCorreoSolicitado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return dt;
        }

        /// <summary>
        /// Same insert, reduced to the new row's id: the IdBitacoraTimbrado column of the first
        /// returned row, converted to int. Returns 0 when the call throws, when no row comes back,
        /// or when that column is missing or DBNull, because the lookup or conversion then throws
        /// inside the try before the assignment happens.
        /// </summary>
        public static int AgregarBitacoraTimbradoRetID(int idLicencia, int idUsuario, int IdEmpresa, int IdDocumento, int IdTipoDocumento, string TXT, string NombreXML, string RutaFormatoRTM,
            bool EsDocumentoTimbrado, string Token, bool EnvioCorreoSolicitado, string Serie, string Folio)
        {
            // 0 is the failure value, so a caller cannot tell a failure apart from a row whose id
            // is 0.
            int IdBitacoraTimbradoAgregado = 0;
            try
            {
                // Declared inside the try, so the table is not visible after it; only the
                // extracted id leaves this block.
                DataTable dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "AgregarBitacoraTimbrado",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@TXT", SqlDbType.NVarChar, TXT),
                    new Sql.Parametro("@NombreXML", SqlDbType.NVarChar, NombreXML),
                    new Sql.Parametro("@RutaFormatoRTM", SqlDbType.NVarChar, RutaFormatoRTM),
                    new Sql.Parametro("@EsDocumentoTimbrado", SqlDbType.Bit, EsDocumentoTimbrado),
                    new Sql.Parametro("@Token", SqlDbType.NVarChar, Token),
                    new Sql.Parametro("@EnvioCorreoSolicitado", SqlDbType.Bit, EnvioCorreoSolicitado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio));

                if (dtBitacoraTimbrado != null && dtBitacoraTimbrado.Rows.Count > 0)
                {
                    // If the procedure returns several rows, only the first is read. For example,
                    // rows with ids 57 and 58 in that order give 57.
                    IdBitacoraTimbradoAgregado = Convert.ToInt32(dtBitacoraTimbrado.Rows[0]["IdBitacoraTimbrado"]);
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return IdBitacoraTimbradoAgregado;
        }

        /// <summary>
        /// Sets the Sellado flag of one log row through the MarcarComoSelladoBitacoraTimbrado
        /// procedure, sending idUsuario along. Like every Marcar and Actualizar method here, true
        /// means only that the call finished without an exception. An id that matches no row still
        /// returns true unless the procedure itself raises an error.
        /// </summary>
        public static bool MarcarComoSelladoBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, bool Sellado)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "MarcarComoSelladoBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@Sellado", SqlDbType.Bit, Sellado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                
                // Reached only when EjecutarSP returned normally; no rows-affected count is looked
                // at.
                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Sends the Timbrado flag and the UUID in one procedure call, so the UUID is recorded
        /// together with the flag rather than in a second step. No check is made here on the UUID's
        /// form or emptiness.
        /// </summary>
        public static bool MarcarComoTimbradoBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, bool Timbrado, string UUID)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "MarcarComoTimbradoBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@Timbrado", SqlDbType.Bit, Timbrado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@UUID", SqlDbType.NVarChar, UUID));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Sends the PDFGenerado flag and a Mensaje string in one procedure call. Nothing here ties
        /// the message to the flag's value, so either true or false may be sent with any text.
        /// </summary>
        public static bool MarcarComoPDFGeneradoBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, bool PDFGenerado, string Mensaje)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "MarcarComoPDFGeneradoBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@PDFGenerado", SqlDbType.Bit, PDFGenerado),
                    new Sql.Parametro("@Mensaje", SqlDbType.NVarChar, Mensaje),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Sets the UUIDAsignado flag only. The UUID value itself is sent only by
        /// MarcarComoTimbradoBitacoraTimbrado, so recording the UUID and marking it assigned are
        /// separate calls that callers sequence themselves.
        /// </summary>
        public static bool MarcarComoUUIDAsignadoBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, bool UUIDAsignado)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "MarcarComoUUIDAsignadoBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@UUIDAsignado", SqlDbType.Bit, UUIDAsignado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Stores the returned XML text and its XmlTimbrado flag in one call. The text is rewritten
        /// before it is sent, as the comment below and the replacement chain show, so what is saved
        /// can differ from what a later reader compares it with.
        /// </summary>
        public static bool MarcarComoXmlTimbradoBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, bool XmlTimbrado, string TextoXmlTimbrado)
        {
            bool respuesta = false;

            try
            {
                // Single quotes become &apos; before the text is stored, so what is saved differs
                // from the XML handed in. Null text throws here, which is logged, and the method
                // returns false.
                TextoXmlTimbrado = TextoXmlTimbrado.Replace("'", "&apos;");
                // After the apostrophe step, four double-escaped entities are collapsed one level:
                // "&amp;lt;" becomes "&lt;", and likewise for gt, quot and apos. Only those four
                // are touched, so "&amp;amp;" or a plain "&amp;" passes through unchanged. The
                // apostrophe step writes "&apos;", which none of the later patterns match, so the
                // two steps do not interfere. Example: a'b &amp;gt; c is sent as a&apos;b &gt; c.
                Sql.EjecutarSP(0, "MarcarComoXmlTimbradoBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@XmlTimbrado", SqlDbType.Bit, XmlTimbrado),
                    new Sql.Parametro("@TextoXmlTimbrado", SqlDbType.NVarChar, TextoXmlTimbrado.Replace("&amp;quot;", "&quot;").Replace("&amp;apos;", "&apos;").Replace("&amp;lt;", "&lt;").Replace("&amp;gt;", "&gt;")),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Updates only the EnvioCorreoSolicitado flag. The same flag is also set at creation
        /// through the EnvioCorreoSolicitado argument of the insert methods, so this call changes a
        /// value that already exists.
        /// </summary>
        public static bool MarcarComoEnvioCorreoSolicitadoBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, bool EnvioCorreoSolicitado)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "MarcarComoEnvioCorreoSolicitadoBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@EnvioCorreoSolicitado", SqlDbType.Bit, EnvioCorreoSolicitado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Sets CorreoEnviado by id. ObtenerBitacoraTimbradoPorEnviarCorreo builds its list in a
        /// separate procedure, so whether this flag removes a row from that list is decided in the
        /// database, not here.
        /// </summary>
        public static bool MarcarComoCorreoEnviadoBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, bool CorreoEnviado)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "MarcarComoCorreoEnviadoBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@CorreoEnviado", SqlDbType.Bit, CorreoEnviado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Stores TextoXml for one row through ActualizarTextoXmlBitacoraTimbrado. It applies the
        /// same rewriting as MarcarComoXmlTimbradoBitacoraTimbrado: apostrophes become &amp;apos;
        /// and the four double-escaped entities are collapsed one level. Both texts are therefore
        /// treated alike.
        /// </summary>
        public static bool ActualizarTextoXmlBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, string TextoXml)
        {
            bool respuesta = false;

            try
            {
                // A null TextoXml throws at this Replace before anything is sent, so nothing is
                // written, the error is logged and false is returned.
                TextoXml = TextoXml.Replace("'", "&apos;");                
                Sql.EjecutarSP(0, "ActualizarTextoXmlBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@TextoXml", SqlDbType.NVarChar, TextoXml.Replace("&amp;quot;", "&quot;").Replace("&amp;apos;", "&apos;").Replace("&amp;lt;", "&lt;").Replace("&amp;gt;", "&gt;")),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));                

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Moves a row to state 101 and stamps FechaHoraXMLGenerado, using inline SQL rather than a
        /// procedure. State 101 is one of the two states from which the GenerandoSello branch of
        /// ValidaryActualizarEstadoProcesado claims a row, so this call makes a row eligible for
        /// that step. The XMLGenerado flag is not set here.
        /// </summary>
        public static bool MarcarComoXMLGeneradoBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado)
        {
            bool respuesta = false;

            try
            {
                // GETDATE() uses the database server's clock, not the calling machine's. The
                // timing reports measure DuracionXML from FechaHoraAlta to this value.
                Sql.EjecutarQuery(0, "UPDATE BitacoraTimbrado SET IdEstadoProcesado = 101, FechaHoraXMLGenerado = GETDATE() WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Resets a row to state 1 and clears both the XML and PDF flags and times, so each step
        /// must be recorded again. With XMLGenerado at 0, the GenerandoSello branch of
        /// ValidaryActualizarEstadoProcesado does not accept the row from state 1 until XMLGenerado
        /// is set back to 1.
        /// </summary>
        public static bool MarcarComoXMLNoGeneradoParaDelphi(int idUsuario, int IdBitacoraTimbrado)
        {
            bool respuesta = false;

            try
            {
                // The XML and PDF columns are cleared in one UPDATE statement, so a reader never
                // sees the XML reset while the PDF still reads as generated.
                Sql.EjecutarQuery(0, "UPDATE BitacoraTimbrado SET IdEstadoProcesado = 1, XMLGenerado = 0, FechaHoraXMLGenerado = NULL, PDFGenerado = 0, FechaHoraPDFGenerado = NULL WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Resets only the PDF part: state 2, PDFGenerado 0 and FechaHoraPDFGenerado NULL. The XML
        /// flag and time stay as they were, unlike MarcarComoXMLNoGeneradoParaDelphi, which clears
        /// both.
        /// </summary>
        public static bool MarcarComoPDFNoGeneradoParaDelphi(int idUsuario, int IdBitacoraTimbrado)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarQuery(0, "UPDATE BitacoraTimbrado SET IdEstadoProcesado = 2, PDFGenerado = 0, FechaHoraPDFGenerado = NULL WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Clears the XML flag and time but writes PDFGenerado = 1 with a fixed past
        /// FechaHoraPDFGenerado, Mensaje 'IdeaFormato' and state 200. State 200 is the one the
        /// GenerandoPDFDelphi and GenerandoPDFProcesando branches of
        /// ValidaryActualizarEstadoProcesado look for, so this call hands the row to those steps.
        /// In the timing reports, DuracionTotalPDF is measured against that fixed time and comes
        /// out negative for any row created after it.
        /// </summary>
        public static bool MarcarComoPDFNoGeneradoParaIdeaFormato(int idUsuario, int IdBitacoraTimbrado)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarQuery(0, "UPDATE BitacoraTimbrado SET XMLGenerado = 0, FechaHoraXMLGenerado = null, Mensaje='IdeaFormato', IdEstadoProcesado = 200, PDFGenerado = 1, FechaHoraPDFGenerado = '1990-01-01T00:00:00' WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Stores the cancellation request XML exactly as given, with none of the apostrophe or
        /// entity rewriting that ActualizarTextoXmlBitacoraTimbrado applies. No Replace is called,
        /// so a null text does not throw here and goes to Sql.Parametro as it is.
        /// </summary>
        public static bool ActualizarTextoXmlSolicitudCancelacion(int idUsuario, int IdBitacoraTimbrado, string TextoXml)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "ActualizarTextoXMLSolicitudCancelacion",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@TextoXml", SqlDbType.NVarChar, TextoXml));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Same as ActualizarTextoXmlSolicitudCancelacion but through the
        /// ActualizarTextoXMLAcuseCancelacion procedure. ObtenerDatosCancelacionPorIdDocumento
        /// reads both texts back as TextoXMLSolicitudCancelacion and TextoXMLAcuseCancelacion.
        /// </summary>
        public static bool ActualizarTextoXmlAcuseCancelacion(int idUsuario, int IdBitacoraTimbrado, string TextoXml)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "ActualizarTextoXMLAcuseCancelacion",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@TextoXml", SqlDbType.NVarChar, TextoXml));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Sends TextoAddenda unchanged. Unlike the XML texts above, its apostrophes and entities
        /// reach the procedure as written.
        /// </summary>
        public static bool ActualizarAddendaBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, string TextoAddenda)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "ActualizarAddendaBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@TextoAddenda", SqlDbType.NVarChar, TextoAddenda),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// CodigoError is nullable and goes as BigInt, so a caller with no error code passes null
        /// rather than 0. ObtenerDocumentosConErrorTimbrado later selects only rows whose
        /// CodigoError is not NULL and not ''.
        /// </summary>
        public static bool ActualizarMensajeBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, string Mensaje, long? CodigoError)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "ActualizarMensajeBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@Mensaje", SqlDbType.NVarChar, Mensaje),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@CodigoError", SqlDbType.BigInt, CodigoError));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Updates NombreXML by id. Errors are logged with a method-specific source tag, unlike the
        /// file-name tag used by most methods here.
        /// </summary>
        public static bool ActualizarNombreXMLBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, string NombreXML)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "ActualizarNombreXMLBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@NombreXML", SqlDbType.NVarChar, NombreXML),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ActualizarNombreXMLBitacoraTimbrado");
            }

            return respuesta;
        }

        /// <summary>
        /// Resends the document text for a row through ReprocesarDocumentoBitacoraTimbrado.
        /// RutaFormatoRTM is always sent as the literal "En BD", and there is no parameter for the
        /// caller to choose it.
        /// </summary>
        public static bool ReprocesarDocumentoBitacoraTimbrado(int idUsuario, int IdBitacoraTimbrado, string Txt)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "ReprocesarDocumentoBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@RutaFormatoRTM", SqlDbType.NVarChar, "En BD"),
                    new Sql.Parametro("@Txt", SqlDbType.NVarChar, Txt),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Returns the rows the ObtenerBitacoraTimbradoPendientesGenerarXML procedure selects, with
        /// no filter from the caller. On failure the result is an empty table with no columns, so a
        /// loop over its Rows does nothing that round.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoPendientesGenerarXML()
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "ObtenerBitacoraTimbradoPendientesGenerarXML");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbradoPendientes");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Returns an empty table on failure, like the other pending readers, and logs under the
        /// same source tag they use.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoPendientesGenerarPDF()
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, "ObtenerBitacoraTimbradoPendientesGenerarPDF");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbradoPendientes");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Reads its list from the procedure named ObtenerBitacoraTimbradoPendientes. The procedure
        /// name lacks the sellado/timbrado part of the method name, so search by the procedure name
        /// when tracing it in the database.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoPendientesSelladoTimbrado()
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "ObtenerBitacoraTimbradoPendientes");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbradoPendientes");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// All filters except IgNorarErrores are nullable and go to the procedure as given. A null
        /// IdLicencia, IdEmpresa, IdTipoDocumento or date therefore passes as null, and what null
        /// means in the filter is decided by the procedure.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoConPdfGenerado(int? IdLicencia, int? IdEmpresa, bool IgNorarErrores,
            int? IdTipoDocumento, DateTime? FechaHoraInicio, DateTime? FechaHoraFin)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                // The flag is sent under the name @IgNorarErrores with that exact spelling,
                // because stored procedure arguments bind by name and a different spelling would
                // not match.
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "ObtenerBitacoraTimbradoConPdfGenerado",
                     new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                     new Sql.Parametro("@IgNorarErrores", SqlDbType.Bit, IgNorarErrores),
                     new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                     new Sql.Parametro("@FechaHoraInicio", SqlDbType.DateTime, FechaHoraInicio),
                     new Sql.Parametro("@FechaHoraFin", SqlDbType.DateTime, FechaHoraFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbradoConPdfGenerado");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Takes no arguments and returns the procedure's list. An empty table comes back either
        /// when nothing is pending or when the call failed, and the caller cannot tell the two
        /// cases apart.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoPorEnviarCorreo()
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "ObtenerBitacoraTimbradoPorEnviarCorreo");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbradoPorEnviarCorreo");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Reads one row by id through a procedure. Callers should check Rows.Count, since an
        /// unknown id and a failed call both give an empty table.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbrado(int IdBitacoraTimbrado)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "ObtenerBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbrado");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Reads only the Mensaje column for one id, as a one-column table. A missing id gives zero
        /// rows, while a NULL message gives one row holding DBNull.
        /// </summary>
        public static DataTable ObtenerMensajeBitacoraTimbrado(int IdBitacoraTimbrado)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                // Inline SQL rather than a procedure, with the id bound as @IdBitacoraTimbrado and
                // not concatenated into the text.
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, "SELECT Mensaje FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return dtBitacoraTimbrado;
        }
        
        /// <summary>
        /// Looks up rows by license, document and document type. No company filter is sent, and the
        /// procedure decides whether several rows can come back.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoPorIdDocumento(int IdLicencia, int IdDocumento, int IdTipoDocumento)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "ObtenerBitacoraTimbradoPorIdDocumento",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia),
                    new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbradoPorIdDocumento");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Uses the same key as ObtenerBitacoraTimbradoPorIdDocumento, but through inline SQL that
        /// keeps only rows with EsDocumentoTimbrado = 0 and returns all of them. There is no ORDER
        /// BY, so callers that need the newest must sort, for example by IdBitacoraTimbrado.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoDoctoExtraPorIdDocumento(int IdLicencia, int IdDocumento, int IdTipoDocumento)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                // Lists its columns explicitly, so a new BitacoraTimbrado column does not appear
                // in this result until it is added here.
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, @"
                        SELECT IdBitacoraTimbrado, IdLicencia, IdEmpresa,
                            NombreXml, Serie, Folio, UUID, EsDocumentoTimbrado, IdDocumento, IdTipoDocumento,
                            Txt, TextoXml, TextoXMLTimbrado, TextoAddenda,
                            Sellado, Timbrado, XmlTimbrado, PDFGenerado, EnvioCorreoSolicitado, CorreoEnviado, CancelacionSolicitada, Cancelado,
                            FechaHoraTimbrado, FechaHoraCancelacionSolicitada, FechaHoraCancelado, FechaHoraConsultaEstatus,
                            Mensaje, RutaFormatoRTM, Token, FechaHoraPDFGenerado
                        FROM BitacoraTimbrado 
                        WHERE IdLicencia = @IdLicencia AND IdDocumento = @IdDocumento AND IdTipoDocumento = @IdTipoDocumento AND EsDocumentoTimbrado = 0",
                        new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia),
                        new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                        new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbradoPorIdDocumento");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Looks up rows by the stored XML name through a procedure; the procedure sets the match
        /// rule and the number of rows returned.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoPorNombreXML(string NombreXML)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "ObtenerBitacoraTimbradoPorNombreXML",
                    new Sql.Parametro("@NombreXML", SqlDbType.NVarChar, NombreXML));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbradoPorNombreXML");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Finds the newest matching row (TOP 1 by IdBitacoraTimbrado DESC) for a license and
        /// company. IdTipoDocumento 0, Serie "" and Folio "" each act as wildcards matching any
        /// value. Example: Serie "A" with Folio "" returns the latest row of serie A, of any folio.
        /// The Serie = Serie form used for the wildcard still drops rows whose Serie is NULL, and
        /// the same holds for Folio.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoPorSerieFolio(int IdLicencia, int IdEmpresa, int IdTipoDocumento,
            string Serie, string Folio)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                // The Timbrado test depends on how complete the key is. With both Serie and Folio
                // given, Timbrado = Timbrado accepts any non-null value, stamped or not. With
                // either one empty, only rows with Timbrado = 1 pass. Rows with
                // EsDocumentoTimbrado = 0 pass in both cases. Example: Serie "A", Folio "12" may
                // return an unstamped row, while Serie "A", Folio "" returns only stamped ones.
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, @"SELECT TOP 1 
                                                    IdBitacoraTimbrado,NombreXML,EsDocumentoTimbrado,
									                    TextoXml,TextoXmlTimbrado,Serie, Folio
                                                FROM BitacoraTimbrado 
                                                WHERE IdLicencia = @IdLicencia AND IdEmpresa = @IdEmpresa
                                                AND IdTipoDocumento = (CASE WHEN @IdTipoDocumento = 0 THEN IdTipoDocumento ELSE @IdTipoDocumento END) 
                                                AND Serie = (CASE WHEN @Serie = '' THEN Serie ELSE @Serie END) 
                                                AND Folio = (CASE WHEN @Folio = '' THEN Folio ELSE @Folio END)
                                                AND (Timbrado  = (CASE WHEN @Serie <> '' AND @Folio <> '' THEN Timbrado ELSE 1 END) OR EsDocumentoTimbrado = 0)
										                ORDER BY IdBitacoraTimbrado DESC",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio));

                /* En caso de que el campo Serie esté vacío revisamos en el campo TXT, ya que hay documentos que así vienen emitidos */
                if (dtBitacoraTimbrado.Rows.Count <= 0)
                    dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, @"SELECT TOP 1 * FROM(
                                                        SELECT 
	                                                        IdBitacoraTimbrado,NombreXML,EsDocumentoTimbrado,
										                    TextoXml,TextoXmlTimbrado
	                                                        ,CAST('<t>' + REPLACE(SegundaLinea , '|','</t><t>') + '</t>' AS XML).value('/t[3]','varchar(50)') SerieC
	                                                        ,CAST('<t>' + REPLACE(SegundaLinea , '|','</t><t>') + '</t>' AS XML).value('/t[4]','varchar(50)') FolioC
                                                        FROM
                                                        (
	                                                        SELECT 
		                                                        SUBSTRING(REPLACE(TXT, SUBSTRING(Txt, 1, CHARINDEX(CHAR(10), Txt)), ''), 1, CHARINDEX(CHAR(10), REPLACE(TXT, SUBSTRING(Txt, 1, CHARINDEX(CHAR(10), Txt)), ''))) AS SegundaLinea,
		                                                        IdBitacoraTimbrado,NombreXML,EsDocumentoTimbrado,TextoXml,TextoXmlTimbrado
	                                                        FROM BitacoraTimbrado 
	                                                        WHERE IdLicencia = @IdLicencia 
                                                            AND IdEmpresa = @IdEmpresa AND IdTipoDocumento = (CASE WHEN @IdTipoDocumento = 0 THEN IdTipoDocumento ELSE @IdTipoDocumento END) 
                                                            AND (Timbrado  = (CASE WHEN @Serie <> '' AND @Folio <> '' THEN Timbrado ELSE 1 END) OR EsDocumentoTimbrado = 0)
                                                        )R
                                                        )RR
                                                        WHERE RR.SerieC = (CASE WHEN @Serie = '' THEN RR.SerieC ELSE @Serie END) 
                                                        AND RR.FOLIOC = (CASE WHEN @Folio = '' THEN RR.FOLIOC ELSE @Folio END)
                                                        ORDER BY IdBitacoraTimbrado DESC",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.NVarChar, Folio));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            // When the first query finds nothing, the fallback reads Serie and Folio from Txt
            // instead. It removes the first line, keeps the next one, turns each '|' into an XML
            // element boundary and takes the third and fourth fields. Example: a second line
            // "X|Y|A|12|..." gives SerieC "A" and FolioC "12". A Txt with no line feed yields an
            // empty line and no match. Fallback results name these columns SerieC and FolioC, not
            // Serie and Folio.
            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Reads error log rows for a license and date range. Before the query it checks the
        /// ConsultarInfoTodasEmpresasWeb permission for the caller, and when that permission is
        /// granted it sends 0 instead of the IdEmpresa passed in.
        /// </summary>
        public static DataTable ObtenerBitacoraError(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, DateTime fechaInicial, DateTime fechaFinal)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                //#Intercambio de empresa
                bool resulPermisosTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                if (resulPermisosTodasEmpresas)//Si tiene el permiso
                    IdEmpresa = 0;

                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "ObtenerBitacoraError",
                     new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                     new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                     new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                // Unlike most methods here, the error is logged with the caller's idLicencia and
                // idUsuario rather than 0 and null.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraError");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Sets CancelacionSolicitada by id without touching IdEstadoProcesado. The EnCancelacion
        /// branch of ValidaryActualizarEstadoProcesado is a separate call that moves the row's
        /// state for cancellation.
        /// </summary>
        public static bool MarcarComoCancelacionSolicitada(int idUsuario, int IdBitacoraTimbrado, bool CancelacionSolicitada)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "MarcarComoCancelacionSolicitadaBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@CancelacionSolicitada", SqlDbType.Bit, CancelacionSolicitada),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Sets the Cancelado flag by id. This method and MarcarComoCancelacionSolicitada each use
        /// their own procedure, so the request and its completion are recorded in separate calls.
        /// </summary>
        public static bool MarcarComoCancelado(int idUsuario, int IdBitacoraTimbrado, bool Cancelado)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "MarcarComoCanceladoBitacoraTimbrado",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                    new Sql.Parametro("@Cancelado", SqlDbType.Bit, Cancelado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return respuesta;
        }

        /// <summary>
        /// Returns the procedure's list of rows to cancel. It takes no parameters, so every caller
        /// gets the same list; the EnCancelacion branch of ValidaryActualizarEstadoProcesado
        /// returns true to only one caller per row.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoPorCancelar()
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeSP(0, "ObtenerBitacoraTimbradoPorCancelar");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerBitacoraTimbradoPorCancelar");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Stores the time of the last status check. The value comes from the caller rather than
        /// GETDATE(), so it follows the caller's clock. No user id is sent.
        /// </summary>
        public static bool ActualizarFechaHoraConsultaEstatus(int idUsuario, int IdBitacoraTimbrado, DateTime FechaHoraConsultaEstatus)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "ActualizarFechaHoraConsultaEstatus",
                new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                new Sql.Parametro("@FechaHoraConsultaEstatus", SqlDbType.DateTime, FechaHoraConsultaEstatus));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ActualizarFechaHoraConsultaEstatus");
            }

            return respuesta;
        }

        /// <summary>
        /// Returns null, not an empty table, when the query throws, so callers must check for null
        /// before reading Rows. The filter UUID &lt;&gt; '' also drops rows whose UUID is NULL,
        /// since that comparison is not true for NULL.
        /// </summary>
        public static DataTable ObtenerDocumentosConUUIDAsignado(int idLicencia, int idEmpresa, int idTipoDocumento)
        {
            DataTable dtBitacoraTimbrado = null;

            try
            {
                // The table is named with a three-part name that includes a database, unlike the
                // other queries here, so this read targets that database regardless of the
                // connection's default.
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, @"SELECT UUID, Folio, Serie FROM ContPAQMelriVik.dbo.BitacoraTimbrado WHERE UUID <> '' AND IdTipoDocumento = @idTipoDocumento 
                                        AND IdEmpresa = @IdEmpresa AND IdLicencia = @IdLicencia",
                   new Sql.Parametro("@idTipoDocumento", SqlDbType.Int, idTipoDocumento),
                   new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                   new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerDocumentosConUUIDAsignado");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Lists failed rows for a document type and day range, meaning rows with Timbrado = 0 that
        /// carry a CodigoError. Like ObtenerDocumentosConUUIDAsignado, it returns null when the
        /// query throws.
        /// </summary>
        public static DataTable ObtenerDocumentosConErrorTimbrado(int idLicencia, int idEmpresa, int idTipoDocumento, DateTime fechaIni, DateTime fechaFin)
        {
            DataTable dtBitacoraTimbrado = null;

            try
            {
                // CONVERT with style 112 yields yyyymmdd, and casting that back drops the time, so
                // each row is compared by its day at midnight. Example: a row from 15:30 matches
                // when fechaFin is that day at 00:00, but a fechaIni of 10:00 on that day excludes
                // it. IdEmpresa 0 matches every company, including rows whose company is NULL,
                // which ISNULL turns into 0.
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, @"SELECT IdDocumento, Folio, Serie, Timbrado, CodigoError 
	                                                FROM BitacoraTimbrado 
	                                                WHERE IdTipoDocumento = @idTipoDocumento 
		                                                AND CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) between @fechaIni and @fechaFin 
		                                                AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END 
		                                                AND IdLicencia = @IdLicencia
		                                                AND  Timbrado = 0 AND CodigoError IS NOT NULL AND CodigoError <> ''",
                   new Sql.Parametro("@idTipoDocumento", SqlDbType.Int, idTipoDocumento),
                   new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni),
                   new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin),
                   new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                   new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ObtenerDocumentosConUUIDAsignado");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Builds a timing report of every row whose FechaHoraAlta falls between FechaI and FechaF,
        /// both ends included. Each row carries the license Nickname, every BitacoraTimbrado
        /// column, and for each step a readable duration plus the same duration in milliseconds.
        /// BinariosBitacoraTimbrado is LEFT JOINed, so a record with no binary row still appears,
        /// and one with several binary rows appears once per binary row. ORDER BY 1 sorts
        /// descending by the first column, Nickname.
        /// </summary>
        public static DataTable ObtenerBitacoraTimbradoPorRangoFecha(DateTime FechaI, DateTime FechaF)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                // Each readable duration is built as hours:minutes:seconds.milliseconds with no
                // zero padding. Example: timestamps 3725.5 s apart give 3725 / 3600 = 1, (3725 %
                // 3600) / 60 = 2, 3725500 / 1000 % 60 = 5 and 3725500 % 1000 = 500, so
                // "1:2:5.500"; 65 ms gives "0:0:0.65". Multiplying by 1.0 turns the bigint
                // milliseconds into a decimal. If either timestamp is NULL, both the text and the
                // ms column are NULL.
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, @"SELECT L.Nickname,B.*,
	
	                                                (CAST(DATEDIFF_BIG(S, B.FechaHoraAlta, FechaHoraXmlGenerado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, B.FechaHoraAlta, FechaHoraXmlGenerado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraXmlGenerado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' +  
	                                                (CAST(DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraXmlGenerado) % 1000 AS NVARCHAR(MAX))) DuracionXML,
	                                                (DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraXmlGenerado) * 1.0) DuracionXMLms,

	                                                (CAST(DATEDIFF_BIG(S, FechaHoraXmlGenerado, FechaHoraSellado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraXmlGenerado, FechaHoraSellado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraXmlGenerado, FechaHoraSellado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraXmlGenerado, FechaHoraSellado) % 1000 AS NVARCHAR(MAX))) DuracionSellado,
	                                                (DATEDIFF_BIG(MS, FechaHoraXmlGenerado, FechaHoraSellado) * 1.0) DuracionSelladoms,

	                                                (CAST(DATEDIFF_BIG(S, FechaHoraSellado, FechaHoraTimbrado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraSellado, FechaHoraTimbrado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraSellado, FechaHoraTimbrado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraSellado, FechaHoraTimbrado) % 1000 AS NVARCHAR(MAX))) DuracionTimbrado,
	                                                (DATEDIFF_BIG(MS, FechaHoraSellado, FechaHoraTimbrado) * 1.0) DuracionTimbradoms,

	                                                (CAST(DATEDIFF_BIG(S, FechaHoraTimbrado, FechaHoraXmlTimbrado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraTimbrado, FechaHoraXmlTimbrado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraTimbrado, FechaHoraXmlTimbrado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraTimbrado, FechaHoraXmlTimbrado) % 1000 AS NVARCHAR(MAX))) DuracionXMLTimbrado,
	                                                (DATEDIFF_BIG(MS, FechaHoraTimbrado, FechaHoraXmlTimbrado) * 1.0) DuracionXMLTimbradoms,
	
	                                                (CAST(DATEDIFF_BIG(S, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) % 1000 AS NVARCHAR(MAX))) DuracionPDF,
	                                                (DATEDIFF_BIG(MS, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) * 1.0) DuracionPDFms,

													(CAST(DATEDIFF_BIG(S, FechaHoraPDFGenerado, BBT.FechaHoraAlta) / 3600 AS NVARCHAR(MAX))) + ':' + 
													(CAST((DATEDIFF_BIG(S, FechaHoraPDFGenerado, BBT.FechaHoraAlta) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
													(CAST((DATEDIFF_BIG(MS, FechaHoraPDFGenerado, BBT.FechaHoraAlta) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
													(CAST(DATEDIFF_BIG(MS, FechaHoraPDFGenerado, BBT.FechaHoraAlta) % 1000 AS NVARCHAR(MAX))) DuracionSubirPDF,
													(DATEDIFF_BIG(MS, FechaHoraTimbrado, FechaHoraXmlTimbrado) * 1.0) DuracionSubirPDFTimbradoms,

	                                                (CAST(DATEDIFF_BIG(S, B.FechaHoraAlta, FechaHoraPDFGenerado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, B.FechaHoraAlta, FechaHoraPDFGenerado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraPDFGenerado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraPDFGenerado) % 1000 AS NVARCHAR(MAX))) DuracionTotalPDF,
	                                                (DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraPDFGenerado) * 1.0) DuracionTotalPDFms,
	
	                                                (CAST(DATEDIFF_BIG(S, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) % 1000 AS NVARCHAR(MAX))) DuracionUUID,
	                                                (DATEDIFF_BIG(MS, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) * 1.0) DuracionUUIDms,
	
	                                                (CAST(DATEDIFF_BIG(S, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) % 1000 AS NVARCHAR(MAX))) DuracionCorreo,
	                                                (DATEDIFF_BIG(MS, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) * 1.0) DuracionCorreoms,
	
	                                                (CAST(DATEDIFF_BIG(S, FechaHoraCancelacionSolicitada, FechaHoraCancelado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraCancelacionSolicitada, FechaHoraCancelado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraCancelacionSolicitada, FechaHoraCancelado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraCancelacionSolicitada, FechaHoraCancelado) % 1000 AS NVARCHAR(MAX))) DuracionCancelacion,
	                                                (DATEDIFF_BIG(MS, FechaHoraCancelacionSolicitada, FechaHoraCancelado) * 1.0) DuracionCancelacionms
	
                                                FROM BitacoraTimbrado B
												LEFT JOIN BinariosBitacoraTimbrado BBT ON BBT.IdBitacoraTimbrado = B.IdBitacoraTimbrado
                                                LEFT JOIN Licencias L ON B.IdLicencia = L.IdLicencia
                                                WHERE B.FechaHoraAlta BETWEEN @FechaI AND @FechaF 
                                                ORDER BY 1 DESC", new Sql.Parametro("@FechaI", SqlDbType.DateTime, FechaI),
                                           new Sql.Parametro("@FechaF", SqlDbType.DateTime, FechaF));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return dtBitacoraTimbrado;
        }

        public static DataTable ObtenerBitacoraTimbradoPorRangoFechaPorLicencia(DateTime FechaI, DateTime FechaF, int idLicencia)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                // DuracionPDF starts from FechaHoraXmlTimbrado when it is present and from
                // FechaHoraXmlGenerado otherwise, so rows that were never stamped still get a PDF
                // duration. DuracionSubirPDF ends at the joined binary row's FechaHoraAlta, which
                // is NULL when no binary row joined.
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, @"SELECT L.Nickname,B.*,
	
	                                                (CAST(DATEDIFF_BIG(S, B.FechaHoraAlta, FechaHoraXmlGenerado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, B.FechaHoraAlta, FechaHoraXmlGenerado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraXmlGenerado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' +  
	                                                (CAST(DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraXmlGenerado) % 1000 AS NVARCHAR(MAX))) DuracionXML,
	                                                (DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraXmlGenerado) * 1.0) DuracionXMLms,

	                                                (CAST(DATEDIFF_BIG(S, FechaHoraXmlGenerado, FechaHoraSellado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraXmlGenerado, FechaHoraSellado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraXmlGenerado, FechaHoraSellado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraXmlGenerado, FechaHoraSellado) % 1000 AS NVARCHAR(MAX))) DuracionSellado,
	                                                (DATEDIFF_BIG(MS, FechaHoraXmlGenerado, FechaHoraSellado) * 1.0) DuracionSelladoms,

	                                                (CAST(DATEDIFF_BIG(S, FechaHoraSellado, FechaHoraTimbrado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraSellado, FechaHoraTimbrado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraSellado, FechaHoraTimbrado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraSellado, FechaHoraTimbrado) % 1000 AS NVARCHAR(MAX))) DuracionTimbrado,
	                                                (DATEDIFF_BIG(MS, FechaHoraSellado, FechaHoraTimbrado) * 1.0) DuracionTimbradoms,

	                                                (CAST(DATEDIFF_BIG(S, FechaHoraTimbrado, FechaHoraXmlTimbrado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraTimbrado, FechaHoraXmlTimbrado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraTimbrado, FechaHoraXmlTimbrado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraTimbrado, FechaHoraXmlTimbrado) % 1000 AS NVARCHAR(MAX))) DuracionXMLTimbrado,
	                                                (DATEDIFF_BIG(MS, FechaHoraTimbrado, FechaHoraXmlTimbrado) * 1.0) DuracionXMLTimbradoms,
	
	                                                (CAST(DATEDIFF_BIG(S, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) % 1000 AS NVARCHAR(MAX))) DuracionPDF,
	                                                (DATEDIFF_BIG(MS, ISNULL(FechaHoraXmlTimbrado, FechaHoraXmlGenerado), FechaHoraPDFGenerado) * 1.0) DuracionPDFms,

													(CAST(DATEDIFF_BIG(S, FechaHoraPDFGenerado, BBT.FechaHoraAlta) / 3600 AS NVARCHAR(MAX))) + ':' + 
													(CAST((DATEDIFF_BIG(S, FechaHoraPDFGenerado, BBT.FechaHoraAlta) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
													(CAST((DATEDIFF_BIG(MS, FechaHoraPDFGenerado, BBT.FechaHoraAlta) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
													(CAST(DATEDIFF_BIG(MS, FechaHoraPDFGenerado, BBT.FechaHoraAlta) % 1000 AS NVARCHAR(MAX))) DuracionSubirPDF,
													(DATEDIFF_BIG(MS, FechaHoraTimbrado, FechaHoraXmlTimbrado) * 1.0) DuracionSubirPDFTimbradoms,

	                                                (CAST(DATEDIFF_BIG(S, B.FechaHoraAlta, FechaHoraPDFGenerado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, B.FechaHoraAlta, FechaHoraPDFGenerado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraPDFGenerado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraPDFGenerado) % 1000 AS NVARCHAR(MAX))) DuracionTotalPDF,
	                                                (DATEDIFF_BIG(MS, B.FechaHoraAlta, FechaHoraPDFGenerado) * 1.0) DuracionTotalPDFms,
	
	                                                (CAST(DATEDIFF_BIG(S, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) % 1000 AS NVARCHAR(MAX))) DuracionUUID,
	                                                (DATEDIFF_BIG(MS, FechaHoraXmlTimbrado, FechaHoraUUIDAsignado) * 1.0) DuracionUUIDms,
	
	                                                (CAST(DATEDIFF_BIG(S, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) % 1000 AS NVARCHAR(MAX))) DuracionCorreo,
	                                                (DATEDIFF_BIG(MS, FechaHoraUUIDAsignado, FechaHoraCorreoEnviado) * 1.0) DuracionCorreoms,
	
	                                                (CAST(DATEDIFF_BIG(S, FechaHoraCancelacionSolicitada, FechaHoraCancelado) / 3600 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(S, FechaHoraCancelacionSolicitada, FechaHoraCancelado) % 3600) / 60 AS NVARCHAR(MAX))) + ':' + 
	                                                (CAST((DATEDIFF_BIG(MS, FechaHoraCancelacionSolicitada, FechaHoraCancelado) / 1000) % 60 AS NVARCHAR(MAX))) + '.' + 
	                                                (CAST(DATEDIFF_BIG(MS, FechaHoraCancelacionSolicitada, FechaHoraCancelado) % 1000 AS NVARCHAR(MAX))) DuracionCancelacion,
	                                                (DATEDIFF_BIG(MS, FechaHoraCancelacionSolicitada, FechaHoraCancelado) * 1.0) DuracionCancelacionms
	
                                                FROM BitacoraTimbrado B
												LEFT JOIN BinariosBitacoraTimbrado BBT ON BBT.IdBitacoraTimbrado = B.IdBitacoraTimbrado
                                                LEFT JOIN Licencias L ON B.IdLicencia = L.IdLicencia
                                                WHERE B.FechaHoraAlta BETWEEN @FechaI AND @FechaF AND b.IdLicencia = @IdLicencia
                                                ORDER BY 1 DESC", new Sql.Parametro("@FechaI", SqlDbType.DateTime, FechaI),
                                           new Sql.Parametro("@FechaF", SqlDbType.DateTime, FechaF), new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Stores a Proceso string by id. It is sent as VarChar rather than the NVarChar used for
        /// the other text in this class, and no user id is sent.
        /// </summary>
        public static bool ActualizarProceso(int idUsuario, int IdBitacoraTimbrado, string Proceso)
        {
            bool respuesta = false;

            try
            {
                Sql.EjecutarSP(0, "ActualizarProcesoBitacoraTimbrado",
                new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado),
                new Sql.Parametro("@Proceso", SqlDbType.VarChar, Proceso));

                respuesta = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.ActualizarProceso");
            }

            return respuesta;
        }

        /// <summary>
        /// Returns the cancellation columns for every row matching license, document and type.
        /// There is no EsDocumentoTimbrado filter and no order, so a document with several log rows
        /// yields several rows here.
        /// </summary>
        public static DataTable ObtenerDatosCancelacionPorIdDocumento(int IdLicencia, int IdDocumento, int IdTipoDocumento)
        {
            DataTable dtBitacoraTimbrado = new DataTable();

            try
            {
                dtBitacoraTimbrado = Sql.ObtenerDTDesdeQuery(0, "SELECT NombreXML, CancelacionSolicitada, FechaHoraCancelacionSolicitada, Cancelado, FechaHoraCancelado, TextoXMLSolicitudCancelacion, TextoXMLAcuseCancelacion FROM BitacoraTimbrado WHERE IdLicencia = @IdLicencia AND IdDocumento = @IdDocumento AND IdTipoDocumento = @IdTipoDocumento",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia),
                    new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
            }

            return dtBitacoraTimbrado;
        }

        /// <summary>
        /// Checks a row's IdEstadoProcesado for the step named by EstadoDestino and, in branches
        /// with an UPDATE, moves the row to that step's state in the same batch. Because each
        /// UPDATE rechecks the old state, true means this caller is the one that moved the row.
        /// False means the row was not in the expected state, the target has no case, or the call
        /// failed.
        /// </summary>
        public static bool ValidaryActualizarEstadoProcesado(int idUsuario, int IdBitacoraTimbrado, EstadoProcesado EstadoDestino)
        {
            // Starts at 0 so that an unknown target, which runs no query, falls through to false.
            int resultado = 0;
            String consulta = "";

            try
            {
                // Each case holds a complete T-SQL batch that selects a single Resultado of 0 or
                // 1.
                switch(EstadoDestino)
                {                    
                    // Check only: returns 1 while the row is at state 0 and leaves the state
                    // unchanged, so any number of callers can get true for this target.
                    // GenerandoXMLIdeaFormato, by contrast, moves the row to 100.
                    case EstadoProcesado.GenerandoXMLDelphi:
                        consulta = @"
                            IF EXISTS (SELECT IdBitacoraTimbrado FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado = 0) BEGIN
                                SELECT 1 AS Resultado
                            END ELSE BEGIN
                                SELECT 0 AS Resultado
                            END
                        ";
                        break;

                    case EstadoProcesado.GenerandoXMLIdeaFormato:
                        // The check and the move to state 100 run in one batch, so a record still
                        // in state 0 is claimed by this call and any later call gets 0. The UPDATE
                        // rechecks the state, so of two calls at once only one gets 1.
                        consulta = @"
                            IF EXISTS (SELECT IdBitacoraTimbrado FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado = 0) BEGIN
                                UPDATE BitacoraTimbrado SET IdEstadoProcesado = 100 WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado = 0
                                SELECT CASE WHEN @@ROWCOUNT = 1 THEN 1 ELSE 0 END AS Resultado
                            END ELSE BEGIN
                                SELECT 0 AS Resultado
                            END
                        ";
                        break;

                    // Same check-only test for state 0 as GenerandoXMLDelphi, with no state
                    // change.
                    case EstadoProcesado.GenerandoPDF:
                        consulta = @"
                            IF EXISTS (SELECT IdBitacoraTimbrado FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado = 0) BEGIN
                                SELECT 1 AS Resultado
                            END ELSE BEGIN
                                SELECT 0 AS Resultado
                            END
                        ";
                        break;

                    // Claims a row whose XML is ready: either state 101, which
                    // MarcarComoXMLGeneradoBitacoraTimbrado writes, or state 1 with XmlGenerado =
                    // 1. Either way the row moves to 102, so a second call finds neither condition
                    // and gets 0. A row reset by MarcarComoXMLNoGeneradoParaDelphi, at state 1
                    // with XMLGenerado 0, is not accepted.
                    case EstadoProcesado.GenerandoSello:
                        consulta = @"
                            IF EXISTS (SELECT IdBitacoraTimbrado FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND (IdEstadoProcesado = 101 OR (IdEstadoProcesado = 1 AND XmlGenerado = 1))) BEGIN                        
                                UPDATE BitacoraTimbrado SET IdEstadoProcesado = 102 WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND (IdEstadoProcesado = 101 OR (IdEstadoProcesado = 1 AND XmlGenerado = 1))
                                SELECT CASE WHEN @@ROWCOUNT = 1 THEN 1 ELSE 0 END AS Resultado
                            END ELSE BEGIN
                                SELECT 0 AS Resultado
                            END
                        ";
                        break;

                    // Check only, for state 200, which MarcarComoPDFNoGeneradoParaIdeaFormato
                    // writes. Nothing is updated, so repeated calls keep returning true while the
                    // row stays at 200.
                    case EstadoProcesado.GenerandoPDFDelphi:
                        consulta = @"
                            IF EXISTS (SELECT IdBitacoraTimbrado FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado = 200) BEGIN
                                SELECT 1 AS Resultado
                            END ELSE BEGIN
                                SELECT 0 AS Resultado
                            END
                        ";
                        break;

                    // Claims a state-200 row by moving it to 204. Of this branch and
                    // GenerandoPDFDelphi, only this one changes the state, so once it succeeds
                    // GenerandoPDFDelphi returns false for that row.
                    case EstadoProcesado.GenerandoPDFProcesando:
                        consulta = @"
                            IF EXISTS (SELECT IdBitacoraTimbrado FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado = 200) BEGIN
                                UPDATE BitacoraTimbrado SET IdEstadoProcesado = 204 WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado = 200
                                SELECT CASE WHEN @@ROWCOUNT = 1 THEN 1 ELSE 0 END AS Resultado
                            END ELSE BEGIN
                                SELECT 0 AS Resultado
                            END
                        ";
                        break;

                    // Claims a row at state 201 by moving it to 202; no method in this class sets
                    // state 201.
                    case EstadoProcesado.AsignandoUUID:
                        consulta = @"
                            IF EXISTS (SELECT IdBitacoraTimbrado FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado = 201) BEGIN
                                UPDATE BitacoraTimbrado SET IdEstadoProcesado = 202 WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado = 201
                                SELECT CASE WHEN @@ROWCOUNT = 1 THEN 1 ELSE 0 END AS Resultado
                            END ELSE BEGIN
                                SELECT 0 AS Resultado
                            END
                        ";
                        break;

                    // Tests a range, not a single state: any state below 300 is moved to 301.
                    // Example: a row at 102 or 204 is claimed, while a row already at 301 gets 0,
                    // and so does one at 401, since 401 is not below 300.
                    case EstadoProcesado.EnviandoCorreo:
                        consulta = @"
                            IF EXISTS (SELECT IdBitacoraTimbrado FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado < 300) BEGIN
                                UPDATE BitacoraTimbrado SET IdEstadoProcesado = 301 WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado < 300
                                SELECT CASE WHEN @@ROWCOUNT = 1 THEN 1 ELSE 0 END AS Resultado
                            END ELSE BEGIN
                                SELECT 0 AS Resultado
                            END
                        ";
                        break;

                    // Any state below 400 moves to 401, so this branch can claim a row partway
                    // through earlier steps, including one at 301. A row already at 401 or above
                    // gets 0.
                    case EstadoProcesado.EnCancelacion:
                        consulta = @"
                            IF EXISTS (SELECT IdBitacoraTimbrado FROM BitacoraTimbrado WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado < 400) BEGIN
                                UPDATE BitacoraTimbrado SET IdEstadoProcesado = 401 WHERE IdBitacoraTimbrado = @IdBitacoraTimbrado AND IdEstadoProcesado < 400
                                SELECT CASE WHEN @@ROWCOUNT = 1 THEN 1 ELSE 0 END AS Resultado
                            END ELSE BEGIN
                                SELECT 0 AS Resultado
                            END
                        ";
                        break;

                    // Unknown targets leave consulta empty, so no query runs and the method
                    // returns false without logging anything.
                    default:
                        consulta = "";
                        break;
                }

                if (consulta != "")
                {
                    // ObtenerEscalar is asked for the single Resultado value with the id bound as
                    // a parameter, and Convert.ToInt32 turns it into an int for the final
                    // comparison.
                    resultado = Convert.ToInt32(Sql.ObtenerEscalar(0, consulta, CommandType.Text,
                            new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, IdBitacoraTimbrado)));
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BitacoraTimbrado.cs");
                // Returns false on error, the same answer as a refused claim, so callers cannot
                // tell a failure from a row in the wrong state.
                return false;
            }

            // Only a result of exactly 1 counts as success.
            return resultado == 1;
        }
    }
}

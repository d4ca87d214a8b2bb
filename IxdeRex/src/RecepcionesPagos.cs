/*
 * Reads and writes payment-reception records through the shared Sql helper, using stored
 * procedures for changes and parameterised SELECTs against views for reads. Every method passes
 * idLicencia to each Sql call, so the licence decides which database is used. Most methods catch
 * any exception and log it with Sql.RegistrarError. They then return an empty DataTable or false
 * instead of throwing, so callers must check the result. GenerarFolioRecepcionPagos works
 * differently: it opens its own connection and runs three procedures in one transaction. Those
 * procedures increment a folio counter, read the new value back and store it on the given
 * reception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IdeaTransferContPAQi;

namespace IxdeRex
{
    /// <summary>
    /// Stateless static class: no fields are shared between calls, and each method opens its
    /// database work through Sql or, in the folio case, through its own SqlConnection.
    /// </summary>
    public static class RecepcionesPagos
    {      
        public static DataTable AgregarRecepcionPago(int idLicencia, int idUsuario, DateTime FechaPago, String ClaveFormaPago, String DescripcionFormaPago, String ClaveMoneda, decimal ValorTipoCambio, decimal MontoPago, String NumeroOperacion,
                                                 int IdReferenciaEmisorPago, String TipoReferenciaEmisorPago, String RFCEmisorCtaOrd, String NombreBancoOrdExt, String CuentaOrd, String RFCEmisorCtaBen, String CuentaBen, String TipoCadenaPago, String CertificadoPago,
                                                 String CadenaOriginalPago, String SelloPago, int IdEstatusPago,int IdEmpresa)
        {
            // Created up front so that a failed call still returns a non-null table with no
            // columns and no rows, rather than null.
            DataTable Registros = new DataTable();

            try
            {
                Registros = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRecepcionPago",
                    new Sql.Parametro("@FechaPago", SqlDbType.DateTime, FechaPago),
                    new Sql.Parametro("@ClaveFormaPago", SqlDbType.NVarChar, ClaveFormaPago),
                    new Sql.Parametro("@DescripcionFormaPago", SqlDbType.NVarChar, DescripcionFormaPago),
                    new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio),
                    new Sql.Parametro("@MontoPago", SqlDbType.Decimal, MontoPago),
                    new Sql.Parametro("@NumeroOperacion", SqlDbType.NVarChar, NumeroOperacion),
                    new Sql.Parametro("@IdReferenciaEmisorPago", SqlDbType.Int, IdReferenciaEmisorPago),
                    new Sql.Parametro("@TipoReferenciaEmisorPago", SqlDbType.NVarChar, TipoReferenciaEmisorPago),
                    new Sql.Parametro("@RFCEmisorCtaOrd", SqlDbType.NVarChar, RFCEmisorCtaOrd),
                    new Sql.Parametro("@NombreBancoOrdExt", SqlDbType.NVarChar, NombreBancoOrdExt),
                    new Sql.Parametro("@CuentaOrd", SqlDbType.NVarChar, CuentaOrd),
                    new Sql.Parametro("@RFCEmisorCtaBen", SqlDbType.NVarChar, RFCEmisorCtaBen),
                    new Sql.Parametro("@CuentaBen", SqlDbType.NVarChar, CuentaBen),
                    new Sql.Parametro("@TipoCadenaPago", SqlDbType.NVarChar, TipoCadenaPago),
                    new Sql.Parametro("@CertificadoPago", SqlDbType.NVarChar, CertificadoPago),
                    new Sql.Parametro("@CadenaOriginalPago", SqlDbType.NVarChar, CadenaOriginalPago),
                    new Sql.Parametro("@SelloPago", SqlDbType.NVarChar, SelloPago),
                    new Sql.Parametro("@IdEstatusPago", SqlDbType.Int, IdEstatusPago),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers cannot tell a database failure
                // from a procedure that simply returned no rows.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
            }
            return Registros;
        }

        /// <summary>
        /// Takes the same fields as AgregarRecepcionPago plus the row id, but has no status
        /// argument. Status is changed only through ModificarEstatusRecepcionPago or
        /// ActualizarEstatusRecepcionPago.
        /// </summary>
        public static bool ModificarRecepcionPago(int idLicencia, int idUsuario, int IdRecepcionPago, DateTime FechaPago, String ClaveFormaPago, String DescripcionFormaPago, String ClaveMoneda, decimal ValorTipoCambio, decimal MontoPago, String NumeroOperacion,
                                                 int IdReferenciaEmisorPago, String TipoReferenciaEmisorPago, String RFCEmisorCtaOrd, String NombreBancoOrdExt, String CuentaOrd, String RFCEmisorCtaBen, String CuentaBen, String TipoCadenaPago, String CertificadoPago,
                                                 String CadenaOriginalPago, String SelloPago,int IdEmpresa)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarRecepcionPago",
                    new Sql.Parametro("@IdRecepcionPago",SqlDbType.Int,IdRecepcionPago),
                    new Sql.Parametro("@FechaPago", SqlDbType.DateTime, FechaPago),
                    new Sql.Parametro("@ClaveFormaPago", SqlDbType.NVarChar, ClaveFormaPago),
                    new Sql.Parametro("@DescripcionFormaPago", SqlDbType.NVarChar, DescripcionFormaPago),
                    new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio),
                    new Sql.Parametro("@MontoPago", SqlDbType.Decimal, MontoPago),
                    new Sql.Parametro("@NumeroOperacion", SqlDbType.NVarChar, NumeroOperacion),
                    new Sql.Parametro("@IdReferenciaEmisorPago", SqlDbType.Int, IdReferenciaEmisorPago),
                    new Sql.Parametro("@TipoReferenciaEmisorPago", SqlDbType.NVarChar, TipoReferenciaEmisorPago),
                    new Sql.Parametro("@RFCEmisorCtaOrd", SqlDbType.NVarChar, RFCEmisorCtaOrd),
                    new Sql.Parametro("@NombreBancoOrdExt", SqlDbType.NVarChar, NombreBancoOrdExt),
                    new Sql.Parametro("@CuentaOrd", SqlDbType.NVarChar, CuentaOrd),
                    new Sql.Parametro("@RFCEmisorCtaBen", SqlDbType.NVarChar, RFCEmisorCtaBen),
                    new Sql.Parametro("@CuentaBen", SqlDbType.NVarChar, CuentaBen),
                    new Sql.Parametro("@TipoCadenaPago", SqlDbType.NVarChar, TipoCadenaPago),
                    new Sql.Parametro("@CertificadoPago", SqlDbType.NVarChar, CertificadoPago),
                    new Sql.Parametro("@CadenaOriginalPago", SqlDbType.NVarChar, CadenaOriginalPago),
                    new Sql.Parametro("@SelloPago", SqlDbType.NVarChar, SelloPago),                    
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
                // True only means EjecutarSP returned without throwing; it does not report whether
                // any row matched IdRecepcionPago.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
                // Failures are logged first, so false is the caller's only signal and the
                // exception detail is in the error log.
                return false;
            }
        }

        /// <summary>
        /// Rewrites only the certificate, original-string and seal fields of an existing reception,
        /// leaving every other stored field as it was.
        /// </summary>
        public static bool ActualizarDatosFiscalesRecepcionPago(int idLicencia, int idUsuario, int IdRecepcionPago, string CertificadoPago,string CadenaOriginalPago,string SelloPago)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarDatosFiscalesRecepcionPago",
                    new Sql.Parametro("@IdRecepcionPago", SqlDbType.Int, IdRecepcionPago),
                    new Sql.Parametro("@CertificadoPago", SqlDbType.NVarChar, CertificadoPago),
                    new Sql.Parametro("@CadenaOriginalPago", SqlDbType.NVarChar, CadenaOriginalPago),
                    new Sql.Parametro("@SelloPago", SqlDbType.NVarChar, SelloPago),                    
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
                return false;
            }
        }

        /// <summary>
        /// Sets the status by numeric id and returns the procedure's result set, or an empty table
        /// if the call throws.
        /// </summary>
        public static DataTable ModificarEstatusRecepcionPago(int idLicencia, int idUsuario, int IdRecepcionPago,int IdEstatusPago)
        {
            DataTable Registros = new DataTable();
            try
            {
                Registros = Sql.ObtenerDTDesdeSP(idLicencia, "ModificarEstatusRecepcionPago",
                    new Sql.Parametro("@IdRecepcionPago", SqlDbType.Int,IdRecepcionPago),
                    new Sql.Parametro("@IdEstatusPago", SqlDbType.Int, IdEstatusPago),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));               
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
            }
            return Registros;
        }

        public static DataTable ActualizarEstatusRecepcionPago(int idLicencia, int idUsuario, int IdRecepcionPago, String EstatusPago)
        {
            DataTable Registros = new DataTable();
            try
            {
                Registros = Sql.ObtenerDTDesdeSP(idLicencia, "ActualizarEstatusRecepcionPago",
                    new Sql.Parametro("@IdRecepcionPago", SqlDbType.Int, IdRecepcionPago),
                    new Sql.Parametro("@EstatusPago", SqlDbType.NVarChar, EstatusPago),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
            }
            return Registros;
        }

        /// <summary>
        /// The procedure called here is ActualizarCorreoEnvioPDFREP, whose name differs from the
        /// method's. The address string is stored as given, with no checks in this code.
        /// </summary>
        public static bool ActualizarCorreoEnvioPDF(int idLicencia, int idUsuario, int IdRecepcionPago, String CorreoEnvioPDF)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarCorreoEnvioPDFREP",
                    new Sql.Parametro("@IdRecepcionPago", SqlDbType.Int, IdRecepcionPago),
                    new Sql.Parametro("@CorreoEnvioPDF", SqlDbType.NVarChar, CorreoEnvioPDF),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the view row or rows for one reception id; an id that does not exist gives a
        /// table with columns but zero rows.
        /// </summary>
        public static DataTable ObtenerRecepcionPago(int idLicencia, int idUsuario, int IdRecepcionPago)
        {
            DataTable Registros = new DataTable();

            try
            {
                // The id travels as a SqlDbType.Int parameter and is not concatenated into the SQL
                // text.
                Registros = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecepcionesPagos WHERE IdRecepcionPago = @IdRecepcionPago",
                new Sql.Parametro("@IdRecepcionPago", SqlDbType.Int, IdRecepcionPago));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
            }
            return Registros;
        }

        /// <summary>
        /// Reads the detail view for one reception; the filter is only on IdRecepcionPago, so every
        /// detail row with that id comes back.
        /// </summary>
        public static DataTable ObtenerDetalleRecepcionPago(int idLicencia, int idUsuario, int IdRecepcionPago)
        {
            DataTable Registros = new DataTable();

            try
            {
                Registros = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetalleRecepcionPago WHERE IdRecepcionPago = @IdRecepcionPago",
                new Sql.Parametro("@IdRecepcionPago", SqlDbType.Int, IdRecepcionPago));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
            }
            return Registros;
        }

        /// <summary>
        /// Style 112 formats FechaPago as yyyymmdd, and casting that back drops the time of day
        /// before the BETWEEN. A payment at 15:30 on the final day therefore matches when
        /// FechaFinal is that day at midnight. If FechaInicial carries a time such as 08:00,
        /// payments on that first day no longer match, because their truncated midnight value is
        /// earlier.
        /// </summary>
        public static DataTable ObtenerRecepcionesPagosPorRangoFechasPago(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int? IdReferenciaEmisorPago)
        {
            DataTable Registros = new DataTable();

            try
            {
                // When @IdReferenciaEmisorPago is NULL the CASE compares the column with itself,
                // which matches every row whose IdReferenciaEmisorPago is not NULL. Rows where it
                // is NULL are left out even then, because NULL = NULL is not true in SQL.
                Registros = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecepcionesPagos WHERE (CAST(CONVERT(NVARCHAR(10), FechaPago, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal) "+
                                                                                                       "AND (IdReferenciaEmisorPago = (CASE WHEN @IdReferenciaEmisorPago IS NULL THEN IdReferenciaEmisorPago ELSE @IdReferenciaEmisorPago END))",
                new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                new Sql.Parametro("@IdReferenciaEmisorPago", SqlDbType.Int, IdReferenciaEmisorPago));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
            }
            return Registros;
        }

        /// <summary>
        /// Overload that adds a company filter on top of the date and issuer filters. A company
        /// value of 0 disables that filter inside the query.
        /// </summary>
        public static DataTable ObtenerRecepcionesPagosPorRangoFechasPago(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int? IdReferenciaEmisorPago, int IdRol, int IdEmpresa)
        {
            DataTable Registros = new DataTable();

            try
            {

                // Asks the permission component whether this user and role hold the
                // ConsultarInfoTodasEmpresasWeb right; the literal 2 is passed to it unchanged.
                bool Acceso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);

                // With that right the company filter is cleared by forcing IdEmpresa to 0. Without
                // it the caller's IdEmpresa is used as given.
                if (Acceso) { IdEmpresa = 0; };


                // ISNULL maps a missing IdEmpresa to 0 on both sides. With @IdEmpresa = 0 every
                // row passes, including rows that have no company; with any other value only that
                // company's rows pass.
                Registros = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecepcionesPagos WHERE (CAST(CONVERT(NVARCHAR(10), FechaPago, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal) " +
                                                                                                       "AND (IdReferenciaEmisorPago = (CASE WHEN @IdReferenciaEmisorPago IS NULL THEN IdReferenciaEmisorPago ELSE @IdReferenciaEmisorPago END))" +
                                                                                                       "AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",                
                new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                new Sql.Parametro("@IdReferenciaEmisorPago", SqlDbType.Int, IdReferenciaEmisorPago));




            }
            catch (Exception ex)
            {
                // This also catches a failure in the permission check, which likewise yields an
                // empty table.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
            }
            return Registros;
        }

        /// <summary>
        /// Returns every row of the EstatusPagos table with no filter.
        /// </summary>
        public static DataTable ObtenerEstatusPagos(int idLicencia, int idUsuario)
        {
            DataTable Registros = new DataTable();

            try
            {
                Registros = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM EstatusPagos");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
            }
            return Registros;
        }

        /// <summary>
        /// Assigns the next folio for the given company and document types to one reception and
        /// returns it as text. The counter increment, the read-back and the write to the reception
        /// commit or roll back together.
        /// </summary>
        public static string GenerarFolioRecepcionPagos(int idLicencia, int idUsuario, int idEmpresa, int idTipoDocumento, int tipoDocumentoIdea,int idRecepcionPago, string observaciones)
        {
            string folioGenerado = "";

            // One command object is reused for all three procedures, with its parameters cleared
            // between steps.
            SqlCommand cmd = new SqlCommand();
            SqlTransaction objTransaccion;

            // The connection string comes from the licence, just as for the Sql helper calls; the
            // connection is opened and the transaction begun before the try block.
            SqlConnection cnn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            cnn.Open();
            objTransaccion = cnn.BeginTransaction("GenerarFolioRecepcionPagos");

            // SqlClient rejects a command on a connection with a pending transaction unless the
            // command is enlisted in it, so both properties are set before any Execute call.
            cmd.Transaction = objTransaccion;
            cmd.Connection = cnn;

            try
            {
                //Incrementa en 1 el Folio
                cmd.CommandText = "IncrementarEnUnoFolioDocumentoCFDPorTipoDocIdea";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                cmd.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                // Because this runs inside the transaction, a failure in either later step rolls
                // the increment back and leaves the counter as it was.
                cmd.ExecuteNonQuery();
                // Clearing is required before the next procedure; otherwise it would receive the
                // previous step's parameters as extra arguments.
                cmd.Parameters.Clear();

                //Obtiene el ultimo folio creado
                cmd.CommandText = "ObtenerUltimoFolioDocumentoCFDPorTipoDocIdea";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                cmd.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                // The folio is read as an Int output parameter. If the procedure leaves it unset,
                // Value is DBNull and ToString yields an empty string.
                cmd.Parameters.Add("@Folio", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                folioGenerado = cmd.Parameters["@Folio"].Value.ToString();
                cmd.Parameters.Clear();

                //Agrega el Folio a la Recepcion de Pago
                cmd.CommandText = "ActualizarFolioRecepcionPagos";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdRecepcionPago", SqlDbType.Int).Value = idRecepcionPago;
                // The numeric folio from the previous step is stored as NVarChar text on the
                // reception, together with the observations and the user id.
                cmd.Parameters.Add("@Folio", SqlDbType.NVarChar).Value = folioGenerado;
                cmd.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = observaciones;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();



                // Reached only after all three procedures succeed; nothing is made permanent
                // before this line.
                objTransaccion.Commit();
            }
            catch (Exception ex)
            {
                // Cleared so that any failure, including one in the third step after a folio was
                // read, reaches the caller as an empty string.
                folioGenerado = "";
                // Rollback can itself throw, for example if the connection has already dropped.
                // The inner catch makes sure the original exception is still logged either way.
                try
                {
                    objTransaccion.Rollback();
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
                }
                catch
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecepcionesPagos.cs");
                };
            }
            finally
            {
                // Runs on success and failure alike, closing the connection that was opened before
                // the try and disposing the shared command.
                cnn.Close();
                cmd.Dispose();
                cmd = null;
            };

            // On failure this returns an empty string, so a non-empty result means the folio was
            // stored and committed.
            return folioGenerado;
        }
    }

}

/*
 * Reads customer payments and records them in SQL Server, keeping each payment's customer account
 * movements and cash-register links in step. Reads and single updates go through the Sql helper,
 * which picks the connection from the license id. Additions, edits and removals instead open their
 * own connection and named transaction. They run a payment procedure and then the movement
 * procedure on one reused command, and commit both or roll both back. Errors raised inside each
 * try block are logged with Sql.RegistrarError and returned as an empty table, zero or false. A
 * payment is tied to a register, then to a register cut, and later flagged as sent to an external
 * system.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using static IxdeRex.Sql;

namespace IxdeRex
{
    /// <summary>
    /// Holds no state between calls. Each method takes a license id, which selects the database
    /// connection, and a user id, which goes to the error log and to the procedures that record who
    /// acted.
    /// </summary>
    public static class Pagos
    {
        #region Consultas
        public static DataTable ObtenerPagosPorReferencia(int idLicencia, int idUsuario, int idReferencia)
        {
            DataTable dtOut = new DataTable();

            SqlCommand cmd = new SqlCommand();
            // The connection is opened and the transaction begun before the try block, so a
            // failure to connect reaches the caller as an exception instead of being logged. The
            // same holds for the transactional write methods below.
            SqlConnection sqlcn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlcn.Open();
            SqlTransaction trans;
            trans = sqlcn.BeginTransaction("ObtenerPagosPorReferencia");
            // SqlClient refuses to run a command on a connection with a pending local transaction
            // unless the command carries that transaction, so it is attached here. Nothing is
            // committed, since the query only reads rows.
            cmd.Transaction = trans;


            cmd.Connection = sqlcn;

            try
            {
                // The overload that takes a command catches its own errors and returns an empty
                // table, so this outer catch only sees what escapes that call.
                dtOut = ObtenerPagosPorReferencia(cmd, idLicencia, idUsuario, idReferencia);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
            }
            finally
            {
                // Close runs on both the success and the failure path, so the connection goes back
                // to the pool even when the query fails.
                sqlcn?.Close();
                cmd?.Dispose();
            }

            return dtOut;

        }

        /// <summary>
        /// Runs the lookup on a command whose connection and transaction belong to the caller and
        /// leaves both open for the caller to close. This lets the read take part in other work on
        /// the same transaction.
        /// </summary>
        public static DataTable ObtenerPagosPorReferencia(SqlCommand cmd, int idLicencia, int idUsuario, int idReferencia)
        {
            DataTable dt = new DataTable();

            try
            {

                // The command may still hold parameters from earlier use. Clearing first ensures
                // only @IdReferencia is sent with this text.
                cmd.Parameters.Clear();
                // TipoCambio is pulled from the Pagos row of each payment with TOP 1. FormasPago
                // is left-joined, so a payment whose form has no match still appears, with a null
                // ClaveSAT.
                cmd.CommandText = @"SELECT vp.*, fp.ClaveSAT, (SELECT TOP 1 TipoCambio from Pagos tp where tp.IdPago =  vp.IdPago) as TipoCambio 
                                    FROM vwPagos vp 
                                    LEFT JOIN FormasPago fp ON fp.IdFormaPago = vp.IdFormaPago
                                    WHERE IdReferencia = @IdReferencia";
                cmd.CommandType = CommandType.Text;


                cmd.Parameters.Add("@IdReferencia", System.Data.SqlDbType.Int).Value = idReferencia;
                SqlDataReader rd1 = cmd.ExecuteReader();
                dt.Load(rd1);
                // The reader is closed before returning so the caller's connection can run its
                // next command. A connection without multiple active result sets allows only one
                // open reader.
                rd1.Close();
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dt;

        }

        /// <summary>
        /// CONVERT style 112 turns FechaHora into yyyymmdd text, and the cast back to datetime
        /// drops the time of day, so BETWEEN compares whole days. A payment at 18:30 on the end day
        /// is kept when fechaFin is that day at midnight. If fechaIni carries a time after
        /// midnight, payments on the start day fall outside, because their truncated value is
        /// earlier than fechaIni.
        /// </summary>
        public static DataTable ObtenerPagosPorFechas(int idLicencia, int idUsuario, DateTime fechaIni, DateTime fechaFin)
        {
            System.Data.DataTable dtOut = new System.Data.DataTable();

            try
            {
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia,
                    " SELECT * FROM vwPagos " +
                    " WHERE CAST(CONVERT(nvarchar(10), FechaHora, 112) as datetime) between @fechaIni and @fechaFin",

                    new Sql.Parametro("@fechaIni", System.Data.SqlDbType.DateTime, fechaIni),
                    new Sql.Parametro("@fechaFin", System.Data.SqlDbType.DateTime, fechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;

        }

        /// <summary>
        /// Sums per distinct combination of form, exchange rate, currency and exact timestamp. Two
        /// cash payments of 100 and 50 sharing FechaHora and currency merge into one row with
        /// Importe 150; the same two at different times stay as separate rows. ISNULL turns a group
        /// whose values are all NULL into 0.
        /// </summary>
        public static DataTable ObtenerPagosPorIdReferenciaAgrupadosPorFormaPago(int idLicencia, int idUsuario, int idReferencia)
        {
            System.Data.DataTable dtOut = new System.Data.DataTable();

            try
            {
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                "SELECT FormaPago, FechaHora, TipoCambio, ClaveMoneda, ISNULL(SUM(Importe), 0) as Importe, ISNULL(SUM(ImporteSinCambio), 0) as ImporteSinCambio, " +
                                                @" ISNULL(SUM(Cambio), 0) as Cambio FROM vwPagos WHERE IdReferencia = @IdReferencia GROUP BY FormaPago, TipoCambio, ClaveMoneda, FechaHora",

                                                new Sql.Parametro("@IdReferencia", System.Data.SqlDbType.Int, idReferencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;

        }

        /// <summary>
        /// Uses the same whole-day date filter as the overload without a company, restricted to one
        /// company. Here 0 has no special meaning and matches only rows whose IdEmpresa is 0.
        /// </summary>
        public static DataTable ObtenerPagosPorFechas(int idLicencia, int idUsuario, int IdEmpresa, DateTime fechaIni, DateTime fechaFin)
        {
            System.Data.DataTable dtOut = new System.Data.DataTable();

            try
            {
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia,
                    @" SELECT * FROM vwPagos 
                                                            WHERE CAST(CONVERT(nvarchar(10), FechaHora, 112) as datetime) between @fechaIni and @fechaFin
                                                                 AND IdEmpresa = @IdEmpresa",

                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@fechaIni", System.Data.SqlDbType.DateTime, fechaIni),
                    new Sql.Parametro("@fechaFin", System.Data.SqlDbType.DateTime, fechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;

        }

        /// <summary>
        /// The dates arrive as strings and are bound to DateTime parameters, so their text must be
        /// something SqlClient can convert.
        /// </summary>
        public static DataTable ObtenerPagosPorFechas(int idLicencia, int idUsuario, string fechaIni, string fechaFin, int IdRol, int IdEmpresa)
        {
            System.Data.DataTable dtOut = new System.Data.DataTable();

            try
            {
                // A user holding this permission gets every company, whatever IdEmpresa was
                // passed. Without it the passed IdEmpresa is kept, and a caller sending 0 also
                // gets every company. The check sits inside the try, so an exception from it
                // yields an empty table.
                bool permisoVerTodas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");

                if (permisoVerTodas)
                    IdEmpresa = 0;


                // When @IdEmpresa is 0 the CASE compares ISNULL(IdEmpresa,0) with itself, so every
                // row passes, including rows with no company. Otherwise a null company maps to 0
                // and fails the test. For example, IdEmpresa 3 keeps only company 3.
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                    @"SELECT wp.*, p.TipoCambio, P.ClaveMoneda from vwPagos wp
                                                            LEFT JOIN Pagos p on wp.IdPago = p.IdPago 
                                                            WHERE CAST(CONVERT(nvarchar(10), wp.FechaHora, 112) as datetime) between @fechaIni and @fechaFin
                                                            AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",

                    new Sql.Parametro("@fechaIni", System.Data.SqlDbType.DateTime, fechaIni),
                    new Sql.Parametro("@fechaFin", System.Data.SqlDbType.DateTime, fechaFin),
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;

        }

        /// <summary>
        /// Looks up payments by the IdDetalleRecepcionPago value that AgregarPagoConDetREP and
        /// ActualizarIdDetalleRecepcionPagoEnPago pass to their procedures. The table may hold more
        /// than one row.
        /// </summary>
        public static DataTable ObtenerPagoPorIdDetalleRecepcionPago(int idLicencia, int idUsuario, int idDetalleRecepcionPago)
        {
            DataTable dtOut = new DataTable();

            try
            {
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPagos WHERE IdDetalleRecepcionPago = @IdDetalleRecepcionPago",
                                                new Parametro("@IdDetalleRecepcionPago", SqlDbType.Int, idDetalleRecepcionPago));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;
        }

        #endregion

        #region Altas

        /// <summary>
        /// Records a payment and its customer account movement in one transaction. Either both rows
        /// are written or neither is. Returns the new payment id, or 0 when neither is written.
        /// </summary>
        public static int AgregarPagoRetId(
                    int idLicencia,
                    int idUsuario,
                    int idDocumento,
                    int idFormaPago,
                    decimal importe,
                    string referenciaPago,
                    int idAlmacen,
                    int idCliente,
                    DateTime fechaPago,
                    decimal cambio,
                    int idPagoMaestro,
                    decimal TipoCambio,
                    string ClaveMoneda,
                    string SeriePago,
                    int FolioPago)
        {
            SqlCommand cmd = new SqlCommand();
            SqlConnection sqlcn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlcn.Open();
            SqlTransaction trans;
            trans = sqlcn.BeginTransaction("AgregarPagoRetId");
            cmd.Transaction = trans;
            int idPago = 0;

            cmd.Connection = sqlcn;

            try
            {
                // The first procedure must return the new payment's id as the first column of its
                // first row, which ExecuteScalar reads. The movement below refers to the paid
                // document, not to this id.
                cmd.CommandText = "AgregarPagoConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@IdReferencia", SqlDbType.Int).Value = idDocumento;
                cmd.Parameters.Add("@IdFormaPago", SqlDbType.Int).Value = idFormaPago;
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = importe;
                cmd.Parameters.Add("@ReferenciaPago", SqlDbType.NVarChar).Value = referenciaPago;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                cmd.Parameters.Add("@Maestro", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@IdPagoMaestro", SqlDbType.Int).Value = idPagoMaestro;
                cmd.Parameters.Add("@Cambio", SqlDbType.Money).Value = cambio;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                cmd.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = SeriePago;
                cmd.Parameters.Add("@Folio", SqlDbType.Int).Value = FolioPago;


                idPago = Convert.ToInt32(cmd.ExecuteScalar());
                // The same command is reused for the second procedure. Clearing ensures that
                // procedure receives only the parameters added below, none left over from the
                // payment call.
                cmd.Parameters.Clear();

                cmd.CommandText = "AgregarMovtoClienteConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = "A";
                // The movement carries the net of importe minus cambio, negated, under type A. For
                // example, importe 500 with cambio 50 posts -450. EliminarPago later offsets this
                // with a positive type C entry of the same net.
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = (importe - cambio) * -1;
                // IdTipoDocumento is the constant 1 in every movement this class posts. The
                // document reference is the same id that was sent to the payment procedure as
                // @IdReferencia.
                cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 1;
                cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idDocumento;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                cmd.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = 0;

                cmd.ExecuteNonQuery();

                // Commit runs only after both procedures succeed. The catch rolls both back and
                // resets idPago to 0, so the id read from the first procedure is not returned for
                // a payment that was undone.
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                idPago = 0;
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }
            finally
            {
                sqlcn.Close();
                cmd.Dispose();
            }

            return idPago;

        }


        /// <summary>
        /// Performs the same two-step write as AgregarPagoRetId, with IdDetalleRecepcionPago sent
        /// to the payment procedure. It reports true or false instead of the new id. It takes the
        /// payment date as a string, which SqlClient converts for the DateTime parameters of both
        /// procedures.
        /// </summary>
        public static bool AgregarPagoConDetREP(
                    int idLicencia,
                    int idUsuario,
                    int idDocumento,
                    int idFormaPago,
                    decimal importe,
                    string referenciaPago,
                    int idAlmacen,
                    int idCliente,
                    string fechaPago,
                    decimal cambio,
                    int idDetalleRecepcionPago,
                    int idPagoMaestro,
                    decimal TipoCambio,
                    string ClaveMoneda,
                    string SeriePago,
                    int FolioPago)
        {
            SqlCommand cmd = new SqlCommand();
            SqlConnection sqlcn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlcn.Open();
            SqlTransaction trans;
            trans = sqlcn.BeginTransaction("AgregarPagoConDetREP");
            cmd.Transaction = trans;

            cmd.Connection = sqlcn;

            try
            {
                cmd.CommandText = "AgregarPagoConDetREPConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;



                cmd.Parameters.Add("@IdReferencia", SqlDbType.Int).Value = idDocumento;
                cmd.Parameters.Add("@IdFormaPago", SqlDbType.Int).Value = idFormaPago;
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = importe;
                cmd.Parameters.Add("@ReferenciaPago", SqlDbType.NVarChar).Value = referenciaPago;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                cmd.Parameters.Add("@Maestro", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@IdPagoMaestro", SqlDbType.Int).Value = idPagoMaestro;
                cmd.Parameters.Add("@Cambio", SqlDbType.Money).Value = cambio;
                cmd.Parameters.Add("@IdDetalleRecepcionPago", SqlDbType.Int).Value = idDetalleRecepcionPago;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                cmd.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = SeriePago;
                cmd.Parameters.Add("@Folio", SqlDbType.Int).Value = FolioPago;


                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();

                cmd.CommandText = "AgregarMovtoClienteConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = "A";
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = (importe - cambio) * -1;
                cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 1;
                cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idDocumento;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                cmd.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = 0;

                cmd.ExecuteNonQuery();

                // The return sits after Commit inside the try. The finally block still closes the
                // connection after either return.
                trans.Commit();

                return true;

            }
            catch (Exception ex)
            {
                // Rolling back also removes the payment row, so a failed movement leaves no
                // payment behind without its movement.
                trans.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");

                return false;
            }
            finally
            {
                sqlcn?.Close();
                cmd?.Dispose();
            }
        }

        /// <summary>
        /// Links an existing payment, such as one whose id AgregarPagoRetId returned, to a detail
        /// id through a single procedure call. No transaction of this class surrounds it, so it
        /// commits on its own.
        /// </summary>
        public static bool ActualizarIdDetalleRecepcionPagoEnPago(
            int idLicencia,
            int idUsuario,
            int IdPago,
            int IdDetalleRecepcionPago)
        {
            try
            {
                Sql.EjecutarSP
                    (
                    idLicencia,
                    "ActualizarIdDetalleRecepcionPagoEnPago",
                    new Sql.Parametro("@IdPago", SqlDbType.Int, IdPago),
                    new Sql.Parametro("@IdDetalleRecepcionPago", SqlDbType.Int, IdDetalleRecepcionPago)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
                return false;
            }

            return true;
        }
        #endregion

        #region Actualizaciones

        public static DataTable ObtenerPago(int idLicencia, int idUsuario, int idPago)
        {
            DataTable dtOut = new DataTable();

            try
            {
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT *, 
                                                            (SELECT TOP 1 TipoCambio from Pagos where IdPago =  @IdPago) as TipoCambio,
                                                            (SELECT TOP 1 ClaveMoneda from Pagos where IdPago =  @IdPago) as ClaveMoneda
                                                           FROM vwPagos WHERE IdPago = @IdPago",
                                                new Parametro("@IdPago", SqlDbType.Int, idPago));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;

        }


        /// <summary>
        /// Updates the payment through its procedure, then posts customer movements only when the
        /// amount or the document changed. The update and any movements commit or roll back
        /// together.
        /// </summary>
        public static bool ModificarPago(
            int idLicencia,
            int idUsuario,
            int idPago,
            int idDocumento,
            int idFormaPago,
            decimal importe,
            string referenciaPago,
            int idAlmacen,
            int idCliente,
            string fechaPago,
            decimal importeAnterior,
            int idDocumentoAnterior,
            decimal cambio,
            decimal TipoCambio,
            string ClaveMoneda)
        {

            SqlCommand cmd = new SqlCommand();
            SqlConnection sqlcn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlcn.Open();
            SqlTransaction trans;
            trans = sqlcn.BeginTransaction("ModificarPago");
            cmd.Transaction = trans;

            cmd.Connection = sqlcn;

            try
            {
                cmd.CommandText = "ModificarPagoConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;


                cmd.Parameters.Add("@IdPago", SqlDbType.Int).Value = idPago;
                cmd.Parameters.Add("@IdReferencia", SqlDbType.Int).Value = idDocumento;
                cmd.Parameters.Add("@IdFormaPago", SqlDbType.Int).Value = idFormaPago;
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = importe;
                cmd.Parameters.Add("@ReferenciaPago", SqlDbType.NVarChar).Value = referenciaPago;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                cmd.Parameters.Add("@Maestro", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@IdPagoMaestro", SqlDbType.Int).Value = 0;
                cmd.Parameters.Add("@Cambio", SqlDbType.Money).Value = cambio;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;

                cmd.ExecuteNonQuery();

                // For example, raising 300 to 350 with no change given on the same document posts
                // C 300 and then A -350, a net -50 on that document. Changing only cambio, form,
                // reference or date posts no movement.
                if (importe != importeAnterior || idDocumento != idDocumentoAnterior)
                {
                    //Ajusta el pago e/cliente anterior
                    cmd.Parameters.Clear();

                    cmd.CommandText = "AgregarMovtoClienteConMoneda";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                    cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                    cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = "C";
                    // The previous amount is posted as a positive type C against the previous
                    // document, before the new A entry is posted against the current one.
                    cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = importeAnterior;
                    cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 1;
                    cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idDocumentoAnterior;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                    cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                    cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                    cmd.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = 0;

                    cmd.ExecuteNonQuery();

                    cmd.Parameters.Clear();

                    //Y agrega el pago al nuevo documento
                    cmd.CommandText = "AgregarMovtoClienteConMoneda";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                    cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                    cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = "A";
                    cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = (importe - cambio) * -1;
                    cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 1;
                    cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idDocumento;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                    cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                    cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                    cmd.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = 0;

                    cmd.ExecuteNonQuery();
                }

                trans.Commit();

                return true;

            }
            catch (Exception ex)
            {
                trans.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");

                return false;
            }
            finally
            {
                sqlcn?.Close();
                cmd?.Dispose();
            }
        }

        /// <summary>
        /// Passes no payment id. The procedure receives only the document, form, amount, reference,
        /// date, customer and change values to locate the row. The removal and the offsetting
        /// movement commit or roll back together.
        /// </summary>
        public static bool EliminarPago(int idLicencia, int idUsuario, int idDocumento,
            int idFormaPago,
            decimal importe,
            string referenciaPago,
            int idAlmacen,
            int idCliente,
            string fechaPago,
            decimal cambio,
            decimal TipoCambio,
            string ClaveMoneda)
        {
            SqlCommand cmd = new SqlCommand();
            SqlConnection sqlcn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            sqlcn.Open();
            SqlTransaction trans;
            trans = sqlcn.BeginTransaction("EliminarPago");
            cmd.Transaction = trans;

            cmd.Connection = sqlcn;

            try
            {
                //Elimina el pago del documento
                cmd.CommandText = "EliminarPago";
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@IdReferencia", SqlDbType.Int).Value = idDocumento;
                cmd.Parameters.Add("@IdFormaPago", SqlDbType.Int).Value = idFormaPago;
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = importe;
                cmd.Parameters.Add("@ReferenciaPago", SqlDbType.NVarChar).Value = referenciaPago;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                cmd.Parameters.Add("@Maestro", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@IdPagoMaestro", SqlDbType.Int).Value = 0;
                cmd.Parameters.Add("@Cambio", SqlDbType.Money).Value = cambio;

                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();

                //Ajusta el pago del cliente
                cmd.CommandText = "AgregarMovtoClienteConMoneda";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                cmd.Parameters.Add("@IdCliente", SqlDbType.Int).Value = idCliente;
                cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = "C";
                // The positive net mirrors the negative A entry posted on adding. A payment of 500
                // with cambio 50 was posted as -450 and is now offset by +450.
                cmd.Parameters.Add("@Importe", SqlDbType.Money).Value = (importe - cambio);
                cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 1;
                cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idDocumento;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.Parameters.Add("@Fecha", SqlDbType.DateTime).Value = fechaPago;
                cmd.Parameters.Add("@TipoCambio", SqlDbType.Money).Value = TipoCambio;
                cmd.Parameters.Add("@ClaveMoneda", SqlDbType.NVarChar).Value = ClaveMoneda;
                cmd.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = 0;

                cmd.ExecuteNonQuery();

                trans.Commit();

                return true;

            }
            catch (Exception ex)
            {
                trans.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");

                return false;
            }
            finally
            {
                sqlcn?.Close();
                cmd?.Dispose();
            }
        }

        /// <summary>
        /// Lists payments whose IdPagoMaestro equals the given id. AgregarPagoRetId and
        /// AgregarPagoConDetREP pass that value through to their procedures, while ModificarPago
        /// and EliminarPago send 0.
        /// </summary>
        public static DataTable ObtenerPagosPorIdPagoMaestro(
            int idLicencia, int idUsuario, int IdPagoMaestro)
        {
            System.Data.DataTable dtOut = new System.Data.DataTable();

            try
            {
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT *, (select ClaveMoneda from Pagos where IdPago = wp.IdPago) as ClaveMoneda FROM vwPagos wp WHERE IdPagoMaestro = @IdPagoMaestro",

                    new Sql.Parametro("@IdPagoMaestro", System.Data.SqlDbType.Int, IdPagoMaestro));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;
        }

        

        /// <summary>
        /// Assigns a payment to a register. While the payment has no cut, it is counted by
        /// ObtenerTotalPagosPorCaja and listed by ObtenerPagosParaCorteCaja for that register.
        /// </summary>
        public static bool ActualizarCajaEnPagos(
            int idLicencia,
            int idUsuario,
            int IdPago,
            int IdCaja)
        {
            try
            {
                Sql.EjecutarSP
                    (
                    idLicencia,
                    "ActualizarCajaEnPagos",
                    new Sql.Parametro("@IdPago", SqlDbType.Int, IdPago),
                    new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja)
                    );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
                return false;
            }
        }

        /// <summary>
        /// Once a cut id is set, the payment leaves the open-register queries, which require
        /// IdCorteCaja to be NULL. It enters the cut totals and lists, which match on IdCorteCaja
        /// and require a register.
        /// </summary>
        public static bool ActualizarCorteCajaEnPagos(
            int idLicencia,
            int idUsuario,
            int IdPago,
            int IdCorteCaja)
        {
            try
            {
                Sql.EjecutarSP
                    (
                    idLicencia,
                    "ActualizarCorteCajaEnPagos",
                    new Sql.Parametro("@IdPago", SqlDbType.Int, IdPago),
                    new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja)
                    );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
                return false;
            }
        }

        public static bool DesvincularCajaEnPagos(
            int idLicencia,
            int idUsuario,
            int IdPago)
        {
            try
            {
                // The UPDATE runs through the table-returning helper, and the empty result is
                // discarded. With IdCaja null, the payment drops out of both the open-register
                // queries and the cut queries, since each of them requires a register.
                Sql.ObtenerDTDesdeQuery(idLicencia, "update Pagos set IdCaja = null where IdPago = @IdPago",
                                                new Parametro("@IdPago", SqlDbType.Int, IdPago));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
                return false;
            }
        }

        /// <summary>
        /// Sums the raw Importe of payments on a register that have no cut yet, with no
        /// exchange-rate factor, unlike the cut totals below. Payments of 100 at TipoCambio 17 and
        /// 200 at TipoCambio 1 give 300 here, but 1900 once both carry the same cut.
        /// </summary>
        public static decimal ObtenerTotalPagosPorCaja(int idLicencia, int idUsuario, int IdCaja)
        {
            decimal totalPagos = 0;
            try
            {
                object total = Sql.ObtenerEscalar(idLicencia,
                                                  "SELECT SUM(Importe) FROM Pagos WHERE IdCorteCaja IS NULL AND IdCaja = @IdCaja",
                                                  CommandType.Text,
                                                  new Sql.Parametro("@IdCaja", System.Data.SqlDbType.Int, IdCaja));

                // SUM over no rows yields NULL, which arrives as DBNull and becomes 0 here. A
                // failed query also leaves 0, so the caller gets 0 in both cases.
                totalPagos = total != DBNull.Value ? Convert.ToDecimal(total) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return totalPagos;
        }

        /// <summary>
        /// Converts each payment with its own TipoCambio before summing. A row whose Importe or
        /// TipoCambio is NULL gives a NULL product, which SUM skips.
        /// </summary>
        public static decimal ObtenerTotalPagosPorCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            decimal totalPagos = 0;
            try
            {
                object total = Sql.ObtenerEscalar(idLicencia,
                                                  "SELECT SUM(Importe * TipoCambio) FROM Pagos WHERE IdCorteCaja = @IdCorteCaja AND IdCaja IS NOT NULL",
                                                  CommandType.Text,
                                                  new Sql.Parametro("@IdCorteCaja", System.Data.SqlDbType.Int, IdCorteCaja));

                totalPagos = total != DBNull.Value ? Convert.ToDecimal(total) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return totalPagos;
        }

        /// <summary>
        /// Applies the same per-row conversion and NULL handling as the payment total, to the
        /// Cambio column.
        /// </summary>
        public static decimal ObtenerTotalCambioPagosPorCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            decimal totalPagos = 0;
            try
            {
                object total = Sql.ObtenerEscalar(idLicencia,
                                                  "SELECT SUM(Cambio * TipoCambio) FROM Pagos WHERE IdCorteCaja = @IdCorteCaja AND IdCaja IS NOT NULL",
                                                  CommandType.Text,
                                                  new Sql.Parametro("@IdCorteCaja", System.Data.SqlDbType.Int, IdCorteCaja));

                totalPagos = total != DBNull.Value ? Convert.ToDecimal(total) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return totalPagos;
        }

        public static DataTable ObtenerPagosParaCorteCaja(int idLicencia, int idUsuario, int IdCaja)
        {
            DataTable dtOut = new DataTable();

            try
            {
                // Returns raw Pagos rows still open on the register, each tagged with the
                // register's seller from vwCajas. When the register has no row there, or its
                // seller is null, IdVendedor reads 0. These are the same rows that
                // ObtenerTotalPagosPorCaja sums.
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia, "DECLARE @IdVendedor INT = (SELECT TOP (1) IdVendedor FROM vwCajas WHERE IdCaja = @IdCaja)" +
                                                           "SELECT P.*, CASE WHEN @IdVendedor IS NULL THEN 0 ELSE @IdVendedor END IdVendedor FROM Pagos P" +
                                                               @" WHERE P.IdCorteCaja IS NULL AND P.IdCaja = @IdCaja",
                                                new Parametro("@IdCaja", SqlDbType.Int, IdCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;
        }

        public static DataTable ObtenerPagosPorCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dtOut = new DataTable();

            try
            {
                // Lists the view rows of a cut along with the company's NumeroDecimales. The left
                // join leaves that column null when the payment's company has no Empresas row.
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT vp.*, E.NumeroDecimales " +
                                                            @"FROM vwPagos vp
                                                             LEFT JOIN Empresas E ON vp.IdEmpresa = E.IdEmpresa 
                                                            WHERE vp.IdCaja IS NOT NULL AND vp.IdCorteCaja = @IdCorteCaja",
                                                new Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;

        }


        /// <summary>
        /// Sets or clears the Enviando flag through a procedure that also receives the acting user.
        /// DesmarcarPagoComoEnviadoComercial clears the same flag directly.
        /// </summary>
        public static bool MarcarPagoEnviando(int idLicencia, int idUsuario, int idPago, bool Enviando)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarPagoEnviando",
                                new Parametro("@IdPago", SqlDbType.Int, idPago),
                                new Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                new Parametro("@Enviando", SqlDbType.Bit, Enviando));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
                return false;
            }
        }

        /// <summary>
        /// Passes the external document id to a procedure. ObtenerPagosNoEnviados lists a payment
        /// as unsent only while IdDocumentoCONTPAQ is 0 and EnviadoACONTPAq is 0.
        /// </summary>
        public static bool MarcarPagoComoEnviadoCONTPAQ(int idLicencia, int idUsuario, int IdPago, int IdDocumentoCONTPAQ)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarPagoComoEnviadoCONTPAQ",
                                new Parametro("@IdPago", SqlDbType.Int, IdPago),
                                new Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                new Parametro("@IdDocumentoCONTPAQ", SqlDbType.Int, IdDocumentoCONTPAQ));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
                return false;
            }
        }

        public static DataTable ObtenerPagoParaEnvioComercial(
            int idLicencia,
            int idUsuario,
            int IdPago)
        {
            DataTable dtOut = new DataTable();

            try
            {
                // The register is resolved in order: the payment's own IdCaja, then the order's
                // IdCajaPago, then the order's IdCaja. For example, a payment without a register
                // on an order with IdCajaPago null and IdCaja 4 uses register 4. The seller row is
                // matched by the register's user and warehouse with Baja = 0, and a second match
                // would add a second row.
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia, @" DECLARE @IdPedido INT = (SELECT IdReferencia FROM Pagos WHERE IdPago = @IdPago)
                                                            DECLARE @IdCajaVenta INT = (SELECT CASE WHEN IdCajaPago IS NULL THEN IdCaja ELSE IdCajaPago END FROM Pedidos WHERE IdPedido = @IdPedido)

                                                            SELECT vp.IdReferencia, vp.IdPago, vp.Serie, vp.Folio, vp.IdEmpresa, vp.NombreEmpresa, vp.NumeroDecimalesEmpresa, vp.IdCliente, vp.RazonSocialCliente, vp.EnviadoACONTPAq,
	                                                               vp.FechaHora, vp.Importe, vp.IdFormaPago, vp.FormaPago, vp.IdDocumentoCONTPAQ,
                                                                   c.IdCaja, c.TipoCaja, c.Nombre, c.IdConceptoDoctoPagoCONTPAQ, c.CodigoConceptoDoctoPagoCONTPAQ, vp.TipoCambio, vp.ClaveMoneda, v.IdAgenteCONTPAQi
                                                            FROM vwPagos vp
                                                            LEFT JOIN Cajas c ON c.IdCaja = CASE WHEN vp.IdCaja IS NULL THEN @IdCajaVenta ELSE vp.IdCaja END
                                                            LEFT JOIN Vendedores v ON v.IdUsuario = c.IdUsuario AND v.IdAlmacen = c.IdAlmacen AND v.Baja = 0
                                                            WHERE vp.IdPago = @IdPago",
                                                new Parametro("@IdPago", SqlDbType.Int, IdPago));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;
        }


        public static DataTable ObtenerPagosNoEnviadosPorPedido(
            int idLicencia,
            int idUsuario,
            int IdPedido)
        {
            DataTable dtOut = new DataTable();

            try
            {
                // Uses the same register resolution as ObtenerPagoParaEnvioComercial, but covers
                // every payment of one order whose EnviadoACONTPAq is 0. Here IdDocumentoCONTPAQ
                // is read from the order row, not from the payment.
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                                                            DECLARE @IdCajaVenta INT = (SELECT CASE WHEN IdCajaPago IS NULL THEN IdCaja ELSE IdCajaPago END FROM Pedidos WHERE IdPedido = @IdPedido)

                                                            SELECT vp.IdReferencia, vp.IdPago, vp.Serie, vp.Folio, vp.IdEmpresa, vp.NombreEmpresa, vp.NumeroDecimalesEmpresa, vp.IdCliente, vp.RazonSocialCliente, vp.EnviadoACONTPAq,
	                                                               vp.FechaHora, vp.Importe, vp.IdFormaPago, vp.FormaPago, c.IdCaja, c.TipoCaja, c.Nombre, c.IdConceptoDoctoPagoCONTPAQ, c.CodigoConceptoDoctoPagoCONTPAQ, p.IdDocumentoCONTPAQ,
		                                                           vp.TipoCambio, vp.ClaveMoneda, v.IdAgenteCONTPAQi
                                                            FROM vwPagos vp
                                                            LEFT JOIN Pedidos p ON vp.IdReferencia = p.IdPedido
                                                            LEFT JOIN Cajas c ON c.IdCaja = CASE WHEN vp.IdCaja IS NULL THEN @IdCajaVenta ELSE vp.IdCaja END 
                                                            LEFT JOIN Vendedores v ON v.IdUsuario = c.IdUsuario AND v.IdAlmacen = c.IdAlmacen AND v.Baja = 0
                                                            WHERE vp.IdReferencia = @IdPedido
                                                            AND vp.EnviadoACONTPAq = 0",
                                                new Parametro("@IdPedido", SqlDbType.Int, IdPedido));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;
        }

        public static DataTable ObtenerPagosNoEnviados(
            int idLicencia,
            int idUsuario,
            DateTime FechaIni,
            DateTime FechaFin,
            int IdEmpresa,
            bool IncluirEnviados,
            string lstIdDoctosCONTPAQi)
        {
            DataTable dtOut = new DataTable();

            try
            {
                // Keeps only digits, commas and spaces before the list is spliced into the IN
                // clause; for example, "12, 7a;" becomes "12, 7". If nothing survives, as with
                // "abc", the IN filter is left out and no id restriction applies.
                string idsDoctos = lstIdDoctosCONTPAQi == null ? null
                    : new string(lstIdDoctosCONTPAQi.Where(c => (c >= '0' && c <= '9') || c == ',' || c == ' ').ToArray());

                // The query text is built into @sql and run with sp_executesql. IdEmpresa and the
                // include flag are written into the text as a number and as 1 or 0, and the outer
                // batch splices the dates in as yyyymmdd literals.
                dtOut = Sql.ObtenerDTDesdeQuery(idLicencia, $@"DECLARE @sql NVARCHAR(MAX)

                        Set @sql='
                           DECLARE @IdEmpresa INT = {IdEmpresa}
                           DECLARE @IncluirEnviados BIT = {(IncluirEnviados == true ? "1" : "0")}

                         SELECT vp.IdReferencia, vp.IdPago, vp.Serie, vp.Folio, vp.IdEmpresa, vp.NombreEmpresa, vp.NumeroDecimalesEmpresa, vp.IdCliente, vp.RazonSocialCliente, vp.EnviadoACONTPAq,
	                            vp.FechaHora, vp.Importe, vp.IdFormaPago, vp.FormaPago, c.IdCaja, c.TipoCaja, c.Nombre, c.IdConceptoDoctoPagoCONTPAQ, c.CodigoConceptoDoctoPagoCONTPAQ, vp.IdDocumentoCONTPAQ,
		                        vp.TipoCambio, vp.ClaveMoneda, v.IdAgenteCONTPAQi
                         FROM vwPagos vp
                         LEFT JOIN Pedidos p ON vp.IdReferencia = p.IdPedido
                         LEFT JOIN Cajas c ON c.IdCaja = CASE WHEN vp.IdCaja IS NULL THEN (CASE WHEN p.IdCajaPago IS NULL THEN p.IdCaja ELSE p.IdCajaPago END) ELSE vp.IdCaja END 
                         LEFT JOIN Vendedores v ON v.IdUsuario = c.IdUsuario AND v.IdAlmacen = c.IdAlmacen AND v.Baja = 0
		                 WHERE 
                            CAST(CONVERT(nvarchar(10), vp.FechaHora, 112) as datetime) between ''' + CONVERT(nvarchar(10), @FechaIni, 112) + ''' and ''' + CONVERT(nvarchar(10), @FechaFin, 112) + '''
                            AND vp.Folio > 0
		                    AND ((vp.IdDocumentoCONTPAQ = 0 and vp.EnviadoACONTPAq = 0) OR (@IncluirEnviados = 1 and vp.IdDocumentoCONTPAQ <> 0 and vp.EnviadoACONTPAq = 1))
		                    AND c.EnviarPagosCONTPAQ = 1
                            AND vp.IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN IdEmpresa ELSE @IdEmpresa END
                        " + (!string.IsNullOrEmpty(idsDoctos) ? @" AND vp.IdDocumentoCONTPAQ IN (' + @lstIdDoctosCONTPAQi + ')" : "") + "' EXEC sp_executesql @sql ",

                                                    new Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                                    new Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                                    new Parametro("@lstIdDoctosCONTPAQi", SqlDbType.NVarChar, idsDoctos));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;
        }

        public static bool DesmarcarPagoComoEnviadoComercial(
                    int idLicencia,
                    int idUsuario,
                    int IdPago)
        {
            try
            {
                // Resets every send field in one statement, including Enviando. Afterwards the
                // payment again meets the unsent test that ObtenerPagosNoEnviados and
                // ObtenerPagosNoEnviadosPorPedido apply.
                Sql.EjecutarQuery(idLicencia, @"UPDATE Pagos SET 
		                                            IdDocumentoCONTPAQ = 0,
		                                            EnviadoACONTPAQ = 0,
		                                            FechaHoraEnviadoCONTPAQ = NULL,
		                                            IdUsuarioEnviaCONTPAQ = NULL,
		                                            Enviando = 0
	                                            WHERE IdPago = @IdPago",
                                                new Parametro("@IdPago", SqlDbType.Int, IdPago));

                return true;

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
                return false;
            }

        }
        #endregion

        /* Cobranza */

        public static DataTable ObtenerPagoPorId(int idLicencia, int idUsuario, int idPago)
        {
            DataTable dtOut = new DataTable();

            try
            {
                // Runs the same query as the overload of ObtenerPagosPorReferencia that takes a
                // command, keyed by IdPago instead. It goes through the helper without a
                // transaction of its own, so it normally yields at most one row.
                dtOut = Sql.ObtenerDTDesdeQuery(
                    idLicencia,
                    @"SELECT vp.*, fp.ClaveSAT, (SELECT TOP 1 TipoCambio from Pagos tp where tp.IdPago =  vp.IdPago) as TipoCambio 
                                    FROM vwPagos vp 
                                    LEFT JOIN FormasPago fp ON fp.IdFormaPago = vp.IdFormaPago
                                    WHERE IdPago = @IdPago",
                    new Parametro("@IdPago", SqlDbType.Int, idPago));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pagos.cs");
            }

            return dtOut;

        }
    }
}

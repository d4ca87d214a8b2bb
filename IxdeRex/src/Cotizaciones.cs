/*
 * Gives the rest of the program static access to quotation records in the database picked by the
 * license id. Most methods make one call through the Sql helper, either a stored procedure or a
 * parameterized query. The result comes back as a bool, a decimal, an int, a string or a
 * DataTable. Exceptions raised inside the try blocks are logged through Sql.RegistrarError with
 * the license, user and this file's name. The method then falls back to false, 0, an empty string
 * or an empty table. Listing methods first check Permisos.ValidaPermisoWeb and narrow their query
 * by company, warehouse or seller. ActualizarPorcDescuento and ConvertirCotizacion open their own
 * SqlConnection and transaction so that several procedures commit or roll back together.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

using System.Windows.Forms;

namespace IxdeRex
{
    /// <summary>
    /// The class has no fields, so calls share no state. The license id passed to each call decides
    /// which connection the Sql helper uses.
    /// </summary>
    public static class Cotizaciones
    {
        #region Bool

        /// <summary>
        /// Sends the new status as text, not as an id, together with the acting user. True only
        /// means the procedure ran without throwing, not that a row changed. Any failure is logged
        /// and turned into false.
        /// </summary>
        public static bool ActualizarEstatusCotizacion(int idLicencia, int idUsuario, int IdCotizacion, string EstatusCotizacion)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "ActualizarEstatusCotizacion",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@EstatusCotizacion", SqlDbType.NVarChar, EstatusCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                // The same fixed source tag is logged by every method in this class, so entries
                // from different methods differ only in the exception text.
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Follows the same true/false rule as ActualizarEstatusCotizacion. ObtenerObservaciones
        /// below reads the Observaciones column with a direct query rather than a procedure.
        /// </summary>
        public static bool ActualizarObservaciones(int idLicencia, int idUsuario, int IdCotizacion, string Observaciones)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "ActualizarObservacionesCotizacion",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones));

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Saves the discount percentage and then runs RecalcularCotizacionConfImpu on one
        /// connection and one transaction. The stored percentage and whatever the recalculation
        /// writes are committed together or not at all.
        /// </summary>
        public static bool ActualizarPorcDescuento(int idLicencia, int idUsuario, int IdCotizacion, decimal PorcDescuento)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction trans;
            // The connection is opened and the transaction begun before the try. A failure in
            // either step therefore reaches the caller as an exception instead of being logged and
            // returned as false.
            SqlConnection conexion = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            conexion.Open();
            trans = conexion.BeginTransaction("ActualizarPorcDescuentoCot");
            cmd.Transaction = trans;
            cmd.Connection = conexion;
            try
            {
                // One SqlCommand is reused for both procedures. Clearing its parameters before
                // each call keeps the previous step's parameters out of the next call.
                cmd.Parameters.Clear();
                cmd.CommandText = "ActualizarPorcDescuentoCotizacion";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdCotizacion", SqlDbType.Int).Value = IdCotizacion;
                cmd.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = PorcDescuento;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                // This step runs second, inside the still uncommitted transaction, so it works on
                // the rows as the discount update left them.
                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularCotizacionConfImpu";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdCotizacion", SqlDbType.Int).Value = IdCotizacion;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                trans.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Rolling back undoes the discount update when the recalculation throws, so the
                // percentage is never committed without the recalculation.
                trans.Rollback();
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
            finally
            {
                // Runs on both success and failure. Commit or Rollback has already ended the
                // transaction by the time the connection is closed here.
                conexion.Close();
                cmd.Dispose();
                cmd = null;
            }
        }

        /// <summary>
        /// Stores the reference text, with the same logging and true/false rule as the other
        /// single-procedure updates.
        /// </summary>
        public static bool ActualizarReferencia(int idLicencia, int idUsuario, int IdCotizacion, string Referencia)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "ActualizarReferenciaCotizacion",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia));

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends all PDF delivery fields in one call: the PDF flag as Bit, and RazonSocialPDF,
        /// RFC_PDF and the mail address as NVarChar.
        /// </summary>
        public static bool ActualizarDatosEnvioPDF(int idLicencia, int idUsuario, int IdCotizacion, bool PDF, string RazonSocialPDF, string RFC_PDF, string CorreoEnvioPDF)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "ActualizarDatosEnvioPDFCotizacion",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@PDF", SqlDbType.Bit, PDF),
                    new Sql.Parametro("@RazonSocialPDF", SqlDbType.NVarChar, RazonSocialPDF),
                    new Sql.Parametro("@RFC_PDF", SqlDbType.NVarChar, RFC_PDF),
                    new Sql.Parametro("@CorreoEnvioPDF", SqlDbType.NVarChar, CorreoEnvioPDF),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Passes only the mail address. ActualizarDatosEnvioPDF passes every PDF field.
        /// </summary>
        public static bool ActualizarCorreoEnvioPDF(int idLicencia, int idUsuario, int IdCotizacion, string CorreoEnvioPDF)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "ActualizarCorreoEnvioPDFCotizacion",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@CorreoEnvioPDF", SqlDbType.NVarChar, CorreoEnvioPDF),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Creates a quotation and returns whatever table the AgregarCotizacion procedure yields.
        /// An unknown client and a logged failure both come back as an empty DataTable with no
        /// columns. The caller must therefore check Rows.Count to learn whether anything was
        /// created.
        /// </summary>
        public static DataTable AgregarCotizacionRetDT(int idLicencia, int idUsuario, int IdAlmacen, int IdCliente, int IdVendedor,
           int IdEstatusCotizacion, string Referencia, string ModalidadPago, bool EnUso, int IdUsuarioEnUso, string Observaciones,
           string ClaveMonedaExtranjera, decimal ValorTipoCambio, string Serie, int Folio, bool EsPedido, int? IdCaja)
        {
            DataTable dt = new DataTable();
            try
            {
                // When the client is not found, nothing is inserted and nothing is logged. This is
                // unlike a thrown error, which does reach the error log.
                if (Clientes.ExisteIdCliente(idLicencia, idUsuario, IdCliente))
                {
                    // Serie and Folio are taken from the caller as they stand, because this method
                    // does not compute a folio. IdCaja is nullable and is passed as it stands.
                    dt = IxdeRex.Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCotizacion",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdEstatusCotizacion", SqlDbType.Int, IdEstatusCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia),
                    new Sql.Parametro("@ModalidadPago", SqlDbType.NVarChar, ModalidadPago),
                    new Sql.Parametro("@EnUso", SqlDbType.Bit, EnUso),
                    new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, IdUsuarioEnUso),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@ClaveMonedaExtranjera", SqlDbType.NVarChar, ClaveMonedaExtranjera),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio),
                    new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido),
                    new Sql.Parametro("@IdCaja" , SqlDbType.Int, IdCaja));
                }
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return dt;
        }

        public static bool DesMarcarCotizacionesEnUsoPorUsuario(int idLicencia, int idUsuario)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "DesMarcarCotizacionesEnUsoPorUsuario",
                    new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Stores IdDocumentoCONTPAQ against the quotation. True only means the procedure call did
        /// not throw.
        /// </summary>
        public static bool MarcarComoEnviadaCONTPAQi(int idLicencia, int idUsuario, int IdCotizacion, 
            int IdDocumentoCONTPAQ)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "MarcarCotizacionComoEnviadaCONTPAQi",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdDocumentoCONTPAQ", SqlDbType.Int, IdDocumentoCONTPAQ));
                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends only the quotation and user ids. The counterpart
        /// DesMarcarCotizacionesEnUsoPorUsuario takes only the user id.
        /// </summary>
        public static bool MarcarCotizacionEnUso(int idLicencia, int idUsuario, int IdCotizacion)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "MarcarCotizacionEnUso",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Stores the pedido id on the quotation outside any transaction. ConvertirCotizacion runs
        /// the same procedure itself, inside its own transaction, rather than calling this method.
        /// </summary>
        public static bool ModificarIdPedido(int idLicencia, int idUsuario, int IdCotizacion, int IdPedido)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "ModificarIdPedidoEnCotizacion",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Sets or clears the flag according to TienePDF. Failures are logged and reported as
        /// false.
        /// </summary>
        public static bool MarcarTienePDFCotizacion(int idLicencia, int idUsuario, int IdCotizacion, bool TienePDF)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "MarcarTienePDFCotizacion",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@TienePDF", SqlDbType.Bit, TienePDF));

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }
        #endregion

        #region Decimal
        /// <summary>
        /// Reads one scalar for the quotation and warehouse. Convert.ToDecimal turns a null result
        /// into 0. A database NULL makes it throw, which is logged and also yields 0, so 0 can mean
        /// no discount or a failure.
        /// </summary>
        public static decimal ObtenerImporteDescuentoTotal(int idLicencia, int idUsuario, int IdCotizacion, int IdAlmacen)
        {
            decimal dImporteDescuento = 0;
            try
            {
                dImporteDescuento = Convert.ToDecimal(IxdeRex.Sql.ObtenerEscalar(idLicencia, 
                    "ObtenerImporteDescuentoTotalCotizacion", 
                    CommandType.StoredProcedure,
                    new Sql.Parametro("IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("IdAlmacen", SqlDbType.Int, IdAlmacen)));

                return dImporteDescuento;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return dImporteDescuento;
            }
        }

        /// <summary>
        /// Follows the same scalar pattern as ObtenerImporteDescuentoTotal. A 0 returned after a
        /// logged failure cannot be told apart from a real zero total.
        /// </summary>
        public static decimal ObtenerImporteTotal(int idLicencia, int idUsuario, int IdCotizacion, int IdAlmacen)
        {
            decimal dImporteTotal = 0;
            try
            {
                dImporteTotal = Convert.ToDecimal(IxdeRex.Sql.ObtenerEscalar(idLicencia, 
                    "ObtenerImporteTotalCotizacion",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("IdAlmacen", SqlDbType.Int, IdAlmacen)));

                return dImporteTotal;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return dImporteTotal;
            }
        }
        #endregion

        #region String
        /// <summary>
        /// Convert.ToString returns an empty string both when no row matches and when the column is
        /// NULL. The initial empty string covers a logged failure, so callers never receive null.
        /// </summary>
        public static string ObtenerObservaciones(int idLicencia, int idUsuario, int IdCotizacion)
        {
            string Observaciones = "";
            try
            {
                Observaciones = Convert.ToString(IxdeRex.Sql.ObtenerEscalar(idLicencia,
                    "SELECT Observaciones " +
                    "FROM Cotizaciones " +
                    "WHERE IdCotizacion = @IdCotizacion",
                    CommandType.Text, new Sql.Parametro("IdCotizacion", SqlDbType.Int, IdCotizacion)));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return Observaciones;
        }
        #endregion

        #region DataTable

        /// <summary>
        /// Returns the view rows for one quotation. WITH (NOLOCK) reads without waiting on locks,
        /// so changes other sessions have not yet committed can appear.
        /// </summary>
        public static DataTable ObtenerCotizacion(int idLicencia, int idUsuario, int IdCotizacion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwCotizaciones WITH (NOLOCK) WHERE IdCotizacion = @IdCotizacion",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lists quotations by creation day, optional id, optional status and company, newest
        /// first. The dates arrive as strings and are sent as DateTime parameters.
        /// </summary>
        public static DataTable ObtenerCotizaciones(int idLicencia, int idUsuario, int IdCotizacion,
            string FechaIni, string FechaFin, int EstatusCotizacion, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // A role holding ConsultarInfoTodasEmpresasWeb has IdEmpresa overwritten with 0,
                // which the query below treats as every company.
                bool tieneOpcionConsultarTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (tieneOpcionConsultarTodasEmpresas)
                    IdEmpresa = 0;

                // Each filter treats 0 as a wildcard; for example, @IdCotizacion = 0 compares
                // IdCotizacion with itself. @IdEmpresa = 0 compares ISNULL(IdEmpresa,0) with
                // itself, so rows with no company match too. CONVERT style 112 followed by the
                // cast strips the time of day. A row created at 15:30 on the end day still falls
                // between the bounds when @fechaFin carries no time.
                dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCotizaciones WITH (NOLOCK) " +
                    "WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) " +
                    "between @fechaIni and @fechaFin " +
                    "and IdCotizacion = (case @IdCotizacion when 0 then IdCotizacion else @IdCotizacion end) " +
                    "and IdEstatusCotizacion = (case @EstatusCotizacion when  0 then IdEstatusCotizacion else @EstatusCotizacion end) " +
                    "AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END " +
                    "ORDER BY FechaHoraAlta DESC",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@EstatusCotizacion", SqlDbType.Int, EstatusCotizacion));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return dt;
        }

        /// <summary>
        /// Picks one of four queries by the first permission the role holds, checked in order:
        /// ConsultarTodasCotizaciones, then ConsultarPorAlmacenCotizaciones, then
        /// ConsultarPorVendedorCotizaciones. Unlike ObtenerCotizaciones, nothing here overrides
        /// IdEmpresa.
        /// </summary>
        public static DataTable ObtenerCotizacionesPorPermisoOperConsulta(int idLicencia, int idUsuario, int idRol,
            int? IdCotizacion, string FechaIni, string FechaFin, int? EstatusCotizacion, int? IdAlmacen, int? IdVendedor, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarTodasCotizaciones"))
                {
                    // Adds a Cotizacion column from Serie and Folio; for example, Serie 'A' and
                    // Folio 15 give 'A 15'. A NULL Serie makes the sum NULL, which ISNULL turns
                    // into ''. Both 0 and NULL act as wildcards for id and status. IdEmpresa must
                    // match exactly, so 0 is no wildcard here and rows with a NULL IdEmpresa never
                    // match.
                    dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT *, ISNULL(Serie + ' ' + CAST(Folio AS nvarchar(100)), '') AS Cotizacion FROM vwCotizaciones WITH (NOLOCK) " +
                        "WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) " +
                        "between @fechaIni and @fechaFin " +
                        "and IdCotizacion = (case when @IdCotizacion = 0 then IdCotizacion when @IdCotizacion is null then IdCotizacion else @IdCotizacion end) " +
                        "and IdEstatusCotizacion = (case when @EstatusCotizacion = 0 then IdEstatusCotizacion when @EstatusCotizacion is null then IdEstatusCotizacion else @EstatusCotizacion end) " +
                        "AND IdEmpresa = @IdEmpresa",
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                        new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
                        new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin),
                        new Sql.Parametro("@EstatusCotizacion", SqlDbType.Int, EstatusCotizacion));
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorAlmacenCotizaciones"))
                {
                    // Without IdAlmacen this branch runs no query and returns the empty table with
                    // no columns. It does not fall through to the seller or default branches.
                    if (IdAlmacen != null)
                        dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT *, ISNULL(Serie + ' ' + CAST(Folio AS nvarchar(100)), '') AS Cotizacion FROM vwCotizaciones WITH (NOLOCK) " +
                            "WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) " +
                            "between @fechaIni and @fechaFin " +
                            "and IdCotizacion = (case when @IdCotizacion = 0 then IdCotizacion when @IdCotizacion is null then IdCotizacion else @IdCotizacion end) " +
                            "and IdEstatusCotizacion = (case when @EstatusCotizacion = 0 then IdEstatusCotizacion when @EstatusCotizacion is null then IdEstatusCotizacion else @EstatusCotizacion end) " +
                            "and IdAlmacen = @IdAlmacen AND IdEmpresa = @IdEmpresa",
                            new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                            new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                            new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
                            new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin),
                            new Sql.Parametro("@EstatusCotizacion", SqlDbType.Int, EstatusCotizacion),
                            new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorVendedorCotizaciones"))
                {
                    // Likewise, a null IdVendedor leaves the empty table with no columns, even
                    // though the role holds the seller permission.
                    if (IdVendedor != null)
                        dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT *, ISNULL(Serie + ' ' + CAST(Folio AS nvarchar(100)), '') AS Cotizacion FROM vwCotizaciones WITH (NOLOCK) " +
                            "WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) " +
                            "between @fechaIni and @fechaFin " +
                            "and IdCotizacion = (case when @IdCotizacion = 0 then IdCotizacion when @IdCotizacion is null then IdCotizacion else @IdCotizacion end) " +
                            "and IdEstatusCotizacion = (case when @EstatusCotizacion = 0 then IdEstatusCotizacion when @EstatusCotizacion is null then IdEstatusCotizacion else @EstatusCotizacion end) " +
                            "and IdVendedor = @IdVendedor AND IdEmpresa = @IdEmpresa",
                            new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                            new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                            new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
                            new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin),
                            new Sql.Parametro("@EstatusCotizacion", SqlDbType.Int, EstatusCotizacion),
                            new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));
                }
                else
                {
                    // Runs the same query as the ConsultarTodasCotizaciones branch. A role holding
                    // none of the three permissions therefore sees every quotation of the given
                    // company.
                    dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT *, ISNULL(Serie + ' ' + CAST(Folio AS nvarchar(100)), '') AS Cotizacion FROM vwCotizaciones WITH (NOLOCK) " +
                        "WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) " +
                        "between @fechaIni and @fechaFin " +
                        "and IdCotizacion = (case when @IdCotizacion = 0 then IdCotizacion when @IdCotizacion is null then IdCotizacion else @IdCotizacion end) " +
                        "and IdEstatusCotizacion = (case when @EstatusCotizacion = 0 then IdEstatusCotizacion when @EstatusCotizacion is null then IdEstatusCotizacion else @EstatusCotizacion end) " +
                        "AND IdEmpresa = @IdEmpresa",
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                        new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
                        new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin),
                        new Sql.Parametro("@EstatusCotizacion", SqlDbType.Int, EstatusCotizacion));
                }
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return dt;
        }

        /// <summary>
        /// Report variant that takes DateTime bounds and adds client and warehouse filters, each
        /// using 0 as a wildcard.
        /// </summary>
        public static DataTable ObtenerReporteCotizaciones(int idLicencia, int idUsuario, int IdCotizacion, DateTime FechaIni, 
            DateTime FechaFin, int EstatusCotizacion, int IdCliente, int IdAlmacen, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // Applies the same override as ObtenerCotizaciones: holding
                // ConsultarInfoTodasEmpresasWeb turns IdEmpresa into 0, meaning any company.
                bool tieneOpcionConsultarTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (tieneOpcionConsultarTodasEmpresas)
                    IdEmpresa = 0;

                // Documento is 'COTIZACIÓN ' plus Serie, a space and Folio; for example, Serie 'A'
                // and Folio 15 give 'COTIZACIÓN A 15'. There is no ISNULL, so under SQL Server's
                // default null concatenation a NULL Serie leaves Documento NULL. This query reads
                // the view without NOLOCK.
                dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, 
                                                                @"SELECT 
                                                                IdCotizacion, IdEmpresa, NombreEmpresa, FechaHoraAlta, 'COTIZACIÓN ' + Serie + ' ' + CAST(Folio AS nvarchar(100)) Documento, 
                                                                Referencia, Almacen, NumeroCliente, RazonSocialCliente, UsuarioVendedor, EstatusCotizacion, CantidadProductos, ImporteTotal 
                                                            FROM vwCotizaciones 
                                                            WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @fechaIni and @fechaFin 
                                                                and IdCotizacion = (case @IdCotizacion when 0 then IdCotizacion else @IdCotizacion end) 
                                                                and IdEstatusCotizacion = (case @EstatusCotizacion when 0 then IdEstatusCotizacion else @EstatusCotizacion end)
                                                                and IdCliente = (case @IdCliente when 0 then IdCliente else @IdCliente end)
                                                                and IdAlmacen = (case @IdAlmacen when 0 then IdAlmacen else @IdAlmacen end)
                                                                and ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa, 0) ELSE @IdEmpresa END ORDER BY FechaHoraAlta DESC",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@EstatusCotizacion", SqlDbType.Int, EstatusCotizacion),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }

            return dt;
        }

        /// <summary>
        /// Matches the status by the text 'ABIERTA' in EstatusCotizacion rather than by
        /// IdEstatusCotizacion. Only both ids are parameters, and neither one has a wildcard.
        /// </summary>
        public static DataTable ObtenerCotizacionesAbiertasPorClientePorAlmacen(int idLicencia, int idUsuario, int IdCliente, int IdAlmacen)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCotizaciones WHERE IdCliente = @IdCliente AND IdAlmacen = @IdAlmacen AND EstatusCotizacion = 'ABIERTA'",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return dt;
        }

        /// <summary>
        /// Uses the same permission ladder as ObtenerCotizacionesPorPermisoOperConsulta, but the
        /// filtering happens in stored procedures. The warehouse or seller comes from the user's
        /// quotation configuration rather than from the caller.
        /// </summary>
        public static DataTable ObtenerCotizacionesConIdClienteCONTPAQiCeroPorPermisoOperConsulta(int idLicencia, int idUsuario, int idRol, int IdCotizacion, DateTime FechaIni,
           DateTime FechaFin, int IdEstatusCotizacion, bool ConIdClienteCONTPAQiCero, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            DataTable dtConfigCotizUsuarioVendedor = new DataTable();
            // Both ids start as null and stay null unless the configuration row supplies a value.
            int? IdAlmacen = null;
            int? IdVendedor = null;
            try
            {
                if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarTodasCotizaciones"))
                {
                    dt = IxdeRex.Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCotizacionesConIdClienteCONTPAQiPorEmpresa",
                        new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                        new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                        new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                        new Sql.Parametro("@IdEstatusCotizacion", SqlDbType.Int, IdEstatusCotizacion),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@ConIdClienteCONTPAQiCero", SqlDbType.Bit, ConIdClienteCONTPAQiCero));
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorAlmacenCotizaciones"))
                {
                    // Only the first configuration row is read. With no rows, or a DBNull
                    // IdAlmacen, the procedure is still called with IdAlmacen null as it stands,
                    // unlike the query method above, which then skips the call.
                    dtConfigCotizUsuarioVendedor = ConfiguracionesCotizaciones.ObtenerConfiguracionCotizacionPorUsuarioVendedor(idLicencia, idUsuario);
                    if (dtConfigCotizUsuarioVendedor.Rows.Count > 0)
                    {
                        if (dtConfigCotizUsuarioVendedor.Rows[0]["IdAlmacen"] == DBNull.Value)
                            IdAlmacen = null;
                        else
                            IdAlmacen = Convert.ToInt32(dtConfigCotizUsuarioVendedor.Rows[0]["IdAlmacen"]);
                    }
                    dt = IxdeRex.Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCotizacionesConIdClienteCONTPAQiPorAlmacenConEmpresa",
                        new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                        new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                        new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                        new Sql.Parametro("@IdEstatusCotizacion", SqlDbType.Int, IdEstatusCotizacion),
                        new Sql.Parametro("@ConIdClienteCONTPAQiCero", SqlDbType.Bit, ConIdClienteCONTPAQiCero),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
                }
                else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorVendedorCotizaciones"))
                {
                    // Reads IdVendedor from the first configuration row. A missing row or a DBNull
                    // still leads to the call below with IdVendedor null.
                    dtConfigCotizUsuarioVendedor = ConfiguracionesCotizaciones.ObtenerConfiguracionCotizacionPorUsuarioVendedor(idLicencia, idUsuario);
                    if (dtConfigCotizUsuarioVendedor.Rows.Count > 0)
                    {
                        if (dtConfigCotizUsuarioVendedor.Rows[0]["IdVendedor"] == DBNull.Value)
                            IdVendedor = null;
                        else
                            IdVendedor = Convert.ToInt32(dtConfigCotizUsuarioVendedor.Rows[0]["IdVendedor"]);
                    }
                    dt = IxdeRex.Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCotizacionesConIdClienteCONTPAQiPorVendedorConEmpresa",
                        new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                        new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                        new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                        new Sql.Parametro("@IdEstatusCotizacion", SqlDbType.Int, IdEstatusCotizacion),
                        new Sql.Parametro("@ConIdClienteCONTPAQiCero", SqlDbType.Bit, ConIdClienteCONTPAQiCero),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor));
                }
                else
                {
                    // The fallback sends the same procedure and parameters as the
                    // ConsultarTodasCotizaciones branch.
                    dt = IxdeRex.Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerCotizacionesConIdClienteCONTPAQiPorEmpresa",
                        new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                        new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                        new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                        new Sql.Parametro("@IdEstatusCotizacion", SqlDbType.Int, IdEstatusCotizacion),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@ConIdClienteCONTPAQiCero", SqlDbType.Bit, ConIdClienteCONTPAQiCero));
                }
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }

            return dt;
        }

        /// <summary>
        /// Finds quotations by their IdPedido column, the id that ModificarIdPedido and
        /// ConvertirCotizacion pass to ModificarIdPedidoEnCotizacion.
        /// </summary>
        public static DataTable ObtenerCotizacionPorIdPedido(int idLicencia, int idUsuario, int IdPedido)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCotizaciones WHERE IdPedido = @IdPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads rows of vwImpRetenidosCotizaciones where both the quotation and the warehouse must
        /// match. Neither id has a wildcard.
        /// </summary>
        public static DataTable ObtenerImpRetenidosPorCotizacion(int idLicencia, int idUsuario, int IdCotizacion, int IdAlmacen)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwImpRetenidosCotizaciones WHERE IdCotizacion = @IdCotizacion AND IdAlmacen = @IdAlmacen",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return dt;
        }

        /// <summary>
        /// Has the same shape as ObtenerImpRetenidosPorCotizacion, but reads
        /// vwImpTrasladadosCotizaciones.
        /// </summary>
        public static DataTable ObtenerImpTrasladadosPorCotizacion(int idLicencia, int idUsuario, int IdCotizacion, int IdAlmacen)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwImpTrasladadosCotizaciones WHERE IdCotizacion = @IdCotizacion AND IdAlmacen = @IdAlmacen",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return dt;
        }
        #endregion

        #region Int

        /// <summary>
        /// Returns the highest Folio stored for the series; for example, folios 1, 2 and 7 under
        /// one series give 7. ISNULL makes an unused series return 0, and a logged failure also
        /// returns 0.
        /// </summary>
        public static int ObtenerUltFolioCotizacionesPorSerie(int idLicencia, int idUsuario, string Serie)
        {
            int UltFolio = 0;
            try
            {
                UltFolio = Convert.ToInt32(IxdeRex.Sql.ObtenerEscalar(idLicencia, 
                    "SELECT ISNULL(MAX(Folio), 0) AS Folio FROM Cotizaciones WHERE Serie = @Serie",
                    CommandType.Text, 
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie)));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return UltFolio;
        }
        #endregion

        #region Nueva implementación con API

        /// <summary>
        /// Sets or clears the Enviando flag. True only means the procedure ran without throwing.
        /// </summary>
        public static bool MarcarCotizacionEnviando(int idLicencia, int idUsuario, int idCotizacion, bool Enviando)
        {
            try
            {
                IxdeRex.Sql.EjecutarSP(idLicencia, "MarcarCotizacionEnviando",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, idCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando));

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                return false;
            }
        }

        public static DataTable ObtenerCotizacionPorSerieFolio(int idLicencia, int idUsuario, string Serie, int Folio,
            int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {

                // The ConsultarInfoTodasEmpresasWeb permission overrides the IdEmpresa passed in,
                // as in ObtenerCotizaciones.
                bool tieneOpcionConsultarTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (tieneOpcionConsultarTodasEmpresas)
                    IdEmpresa = 0;

                dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "select * from vwCotizaciones where Serie = case when @Serie is null then Serie else @Serie end and Folio = case when @Folio = 0 then Folio else @Folio end AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END ORDER BY FechaHoraAlta DESC",
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }
            return dt;
        }

        #region Por capas

        /// <summary>
        /// Counts joined rows for the quotation's detail lines where two conditions hold. First,
        /// the line's product, direct or inside its package, has ControlExistencia above 3. Second,
        /// the line's id has no MovtosProductosCapas row with IdTipoDocumento 9 for this quotation.
        /// The WHERE test on p makes the LEFT JOINs behave like inner joins. A package line
        /// matching two such products counts twice, so this counts rows rather than distinct lines.
        /// </summary>
        public static int ObtenerCountMovimientoConCapasPendientes(int IdLicencia, int IdUsuario, int IdCotizacion)
        {
            int contador = 0;
            try
            {
                contador = Convert.ToInt32(IxdeRex.Sql.ObtenerEscalar(IdLicencia, @" SELECT Count(*) FROM vwDetalleCotizacion vdc
                           LEFT JOIN DetallePaquete DPa ON vdc.IdPaquete = DPa.IdPaquete
                           LEFT JOIN Productos p ON vdc.IdProducto = p.IdProducto OR DPa.IdProducto = p.IdProducto
                            WHERE p.ControlExistencia > 3 AND vdc.IdCotizacion = @IdCotizacion
                            AND IdDetalleCotizacion NOT IN (SELECT IdReferenciaDetalleDocumento FROM MovtosProductosCapas WHERE IdTipoDocumento = 9 AND IdReferenciaDocumento = @IdCotizacion)",
                    CommandType.Text, new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion)));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }

            return contador;
        }

        /// <summary>
        /// Uses the same filter as ObtenerCountMovimientoConCapasPendientes and returns the detail
        /// columns plus ControlExistencia for a single row. Without ORDER BY, the server decides
        /// which pending row comes back. An empty table means none is pending or the query failed.
        /// </summary>
        public static DataTable ObtenerTOP1MovimientoConCapasPendientes(int IdLicencia, int IdUsuario, int IdCotizacion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = IxdeRex.Sql.ObtenerDTDesdeQuery(IdLicencia, @" SELECT TOP(1) vdc.*, p.ControlExistencia FROM vwDetalleCotizacion vdc
                        LEFT JOIN DetallePaquete DPa ON vdc.IdPaquete = DPa.IdPaquete
                        LEFT JOIN Productos p ON vdc.IdProducto = p.IdProducto OR DPa.IdProducto = p.IdProducto
                            WHERE p.ControlExistencia > 3 AND vdc.IdCotizacion = @IdCotizacion
                            AND vdc.IdDetalleCotizacion NOT IN (SELECT IdReferenciaDetalleDocumento FROM MovtosProductosCapas WHERE IdTipoDocumento = 9 AND IdReferenciaDocumento = @IdCotizacion)",
                    new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion));
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
            }

            return dt;
        }
        #endregion

        #region Métodos con retorno de IdPedido

        /// <summary>
        /// Converts a quotation into a pedido within one transaction. ConvertirCotizacion returns
        /// the new IdPedido, RecalcularPedidoConfImpu recalculates that pedido, and
        /// ModificarIdPedidoEnCotizacion links it back to the quotation. The first step's id feeds
        /// the other two, so the order is fixed. Success returns the new id; any exception rolls
        /// all three back and returns 0.
        /// </summary>
        public static int ConvertirCotizacion(int idLicencia, int idUsuario, int IdCotizacion, string DetallesSinExistencias,
           string Serie, int Folio, string SeriePedido, int FolioPedido, int IdAlmacen, int IdCaja, string Referencia,
           string ModalidadPago, bool ClonarComoPedido)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction trans;
            // As in ActualizarPorcDescuento, opening the connection and beginning the transaction
            // sit before the try. A failure there reaches the caller as an exception instead of
            // returning 0.
            SqlConnection conexion = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            conexion.Open();
            trans = conexion.BeginTransaction("ConvertirCotizacion");
            cmd.Transaction = trans;
            cmd.Connection = conexion;
            int IdPedido;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "ConvertirCotizacion";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdCotizacion", SqlDbType.Int).Value = IdCotizacion;
                // DetallesSinExistencias is the only parameter sent as VarChar. This method passes
                // its text on without reading it.
                cmd.Parameters.Add("@DetallesSinExistencias", SqlDbType.VarChar).Value = DetallesSinExistencias;
                cmd.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = Serie;
                cmd.Parameters.Add("@Folio", SqlDbType.Int).Value = Folio;
                cmd.Parameters.Add("@SeriePedido", SqlDbType.NVarChar).Value = SeriePedido;
                cmd.Parameters.Add("@FolioPedido", SqlDbType.Int).Value = FolioPedido;
                cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = IdAlmacen;
                cmd.Parameters.Add("@IdCaja", SqlDbType.Int).Value = IdCaja;
                cmd.Parameters.Add("@Referencia", SqlDbType.NVarChar).Value = Referencia;
                cmd.Parameters.Add("@ModalidadPago", SqlDbType.NVarChar).Value = ModalidadPago;
                cmd.Parameters.Add("@ClonarComoPedido", SqlDbType.Bit).Value = ClonarComoPedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                // The null-conditional ToString lets a null scalar reach int.TryParse without
                // throwing. TryParse then sets IdPedido to 0 for a null or non-integer result.
                int.TryParse(cmd.ExecuteScalar()?.ToString(), out IdPedido);

                // Recalculates the new pedido inside the same transaction, before anything is
                // committed.
                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularPedidoConfImpu";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = IdPedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                // Links the quotation to the new pedido. This is the procedure ModificarIdPedido
                // calls outside a transaction.
                cmd.Parameters.Clear();
                cmd.CommandText = "ModificarIdPedidoEnCotizacion";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdCotizacion", SqlDbType.Int).Value = IdCotizacion;
                cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = IdPedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                trans.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back all three steps together and forces the result to 0, so an exception
                // never returns the id of an uncommitted pedido.
                trans.Rollback();
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cotizaciones.cs");
                IdPedido = 0;
            }
            finally
            {
                // Closes the connection whether or not the transaction committed, then disposes
                // the shared command.
                conexion.Close();
                cmd.Dispose();
            }
            return IdPedido;
        }
        #endregion
        #endregion
    }

}

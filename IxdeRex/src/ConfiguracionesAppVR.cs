/*
 * Stores and reads sales-app configuration records, each tied to a role or a user within a
 * company, by running stored procedures and parameterised SQL through the Sql helper. Every method
 * is static, keeps no state and passes idLicencia straight to the Sql calls. Each method catches
 * every exception, logs it through Sql.RegistrarError under the acting user's id and this file's
 * name, and then returns a fallback: false, 0 or an empty DataTable. Callers therefore never see
 * an exception and must read the return value. The three Agregar variants run the same procedure
 * with the same parameters and differ only in how they report the outcome.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace IxdeRex
{
    /// <summary>
    /// Static facade over the configuration table and its view. It has no fields, so calls are
    /// independent and may run in any order; the only link between them is the IdConfigAppVR key
    /// returned by the add calls and used by the modify, deactivate and lookup calls.
    /// </summary>
    public static class ConfiguracionesAppVR
    {
        #region CONFIGURACIONES APP VR
        public static bool AgregarConfiguracionAppVR(int idLicencia, int idUsuarioAlta, int IdRol, int IdUsuario, bool FotosVenta, string UrlLogoRemision, string Linea1Remision, string Linea2Remision, string Linea3Remision, string Linea4Remision, string Linea5Remision, string Linea6Remision, string Linea7Remision, string ObservacionesRemision, bool ColInicialVenta, bool ColActualVenta, bool ColCambiosVenta, bool ColSurtidoVenta, bool ColPrecioProductoVenta, bool ColNumeroProductoVenta, bool ColProductoVenta, bool ColDescripcionProductoVenta, bool MostrarTodosProductosEnVenta, bool ImpresionRemision, bool ImpresionTicket, bool EditarPrecioProductoEnVenta, int IdEmpresa)
        {
            // Replaced by the procedure's result on success. If the call throws, the catch returns
            // before this table is ever read.
            DataTable dt = new DataTable();

            try
            {
                // The parameter list does not follow the method's signature order: @IdUsuarioAlta
                // sits between the column flags and MostrarTodosProductosEnVenta. The same list is
                // repeated in the two variants below, so a new setting has to be added in all
                // three places.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionAppVR",

                        new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                        new Sql.Parametro("@FotosVenta", SqlDbType.Bit, FotosVenta),
                        new Sql.Parametro("@UrlLogoRemision", SqlDbType.NVarChar, UrlLogoRemision),
                        new Sql.Parametro("@Linea1Remision", SqlDbType.NVarChar, Linea1Remision),
                        new Sql.Parametro("@Linea2Remision", SqlDbType.NVarChar, Linea2Remision),
                        new Sql.Parametro("@Linea3Remision", SqlDbType.NVarChar, Linea3Remision),
                        new Sql.Parametro("@Linea4Remision", SqlDbType.NVarChar, Linea4Remision),
                        new Sql.Parametro("@Linea5Remision", SqlDbType.NVarChar, Linea5Remision),
                        new Sql.Parametro("@Linea6Remision", SqlDbType.NVarChar, Linea6Remision),
                        new Sql.Parametro("@Linea7Remision", SqlDbType.NVarChar, Linea7Remision),
                        new Sql.Parametro("@ObservacionesRemision", SqlDbType.NVarChar, ObservacionesRemision),
                        new Sql.Parametro("@ColInicialVenta", SqlDbType.Bit, ColInicialVenta),
                        new Sql.Parametro("@ColActualVenta", SqlDbType.Bit, ColActualVenta),
                        new Sql.Parametro("@ColCambiosVenta", SqlDbType.Bit, ColCambiosVenta),
                        new Sql.Parametro("@ColSurtidoVenta", SqlDbType.Bit, ColSurtidoVenta),
                        new Sql.Parametro("@ColPrecioProductoVenta", SqlDbType.Bit, ColPrecioProductoVenta),
                        new Sql.Parametro("@ColNumeroProductoVenta", SqlDbType.Bit, ColNumeroProductoVenta),
                        new Sql.Parametro("@ColProductoVenta", SqlDbType.Bit, ColProductoVenta),
                        new Sql.Parametro("@ColDescripcionProductoVenta", SqlDbType.Bit, ColDescripcionProductoVenta),
                        new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuarioAlta),
                        new Sql.Parametro("@MostrarTodosProductosEnVenta", SqlDbType.Bit, MostrarTodosProductosEnVenta),
                        new Sql.Parametro("@ImpresionRemision", SqlDbType.Bit, ImpresionRemision),
                        new Sql.Parametro("@ImpresionTicket", SqlDbType.Bit, ImpresionTicket),
                        new Sql.Parametro("@EditarPrecioProductoEnVenta", SqlDbType.Bit, EditarPrecioProductoEnVenta),
                        new Sql.Parametro("@Idempresa", SqlDbType.Int, IdEmpresa)
                        );

                // Success is judged only by the procedure returning at least one row. If the
                // procedure inserts but selects nothing back, this method still reports false, so
                // callers cannot tell that case apart from a failure.
                if (dt.Rows.Count > 0) return true;

                else return false;

            }
            catch (Exception ex)
            {
                // idUsuarioAlta serves as the acting user for the log entry. The exception is
                // swallowed after logging and never reaches the caller.
                Sql.RegistrarError(idLicencia, idUsuarioAlta, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");

                // False here covers every failure, including connection errors and procedure
                // errors, with no way to tell them apart.
                return false;
            }
        }

        /// <summary>
        /// Same insert as AgregarConfiguracionAppVR, but returns the new record's key read from the
        /// procedure's first result row. The result is 0 whenever nothing usable comes back or an
        /// error occurs.
        /// </summary>
        public static int AgregarConfiguracionAppVRRetId(int idLicencia, int idUsuarioAlta, int IdRol, int IdUsuario, bool FotosVenta, string UrlLogoRemision, string Linea1Remision, string Linea2Remision, string Linea3Remision, string Linea4Remision, string Linea5Remision, string Linea6Remision, string Linea7Remision, string ObservacionesRemision, bool ColInicialVenta, bool ColActualVenta, bool ColCambiosVenta, bool ColSurtidoVenta, bool ColPrecioProductoVenta, bool ColNumeroProductoVenta, bool ColProductoVenta, bool ColDescripcionProductoVenta, bool MostrarTodosProductosEnVenta, bool ImpresionRemision, bool ImpresionTicket, bool EditarPrecioProductoEnVenta, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            // 0 is the failure value. A caller should treat any non-positive result as "not
            // created", because no other signal is returned.
            int id = 0;

            try
            {
                // Same procedure and parameter set as the bool variant. Only the handling of the
                // returned table differs.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionAppVR",

                        new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                        new Sql.Parametro("@FotosVenta", SqlDbType.Bit, FotosVenta),
                        new Sql.Parametro("@UrlLogoRemision", SqlDbType.NVarChar, UrlLogoRemision),
                        new Sql.Parametro("@Linea1Remision", SqlDbType.NVarChar, Linea1Remision),
                        new Sql.Parametro("@Linea2Remision", SqlDbType.NVarChar, Linea2Remision),
                        new Sql.Parametro("@Linea3Remision", SqlDbType.NVarChar, Linea3Remision),
                        new Sql.Parametro("@Linea4Remision", SqlDbType.NVarChar, Linea4Remision),
                        new Sql.Parametro("@Linea5Remision", SqlDbType.NVarChar, Linea5Remision),
                        new Sql.Parametro("@Linea6Remision", SqlDbType.NVarChar, Linea6Remision),
                        new Sql.Parametro("@Linea7Remision", SqlDbType.NVarChar, Linea7Remision),
                        new Sql.Parametro("@ObservacionesRemision", SqlDbType.NVarChar, ObservacionesRemision),
                        new Sql.Parametro("@ColInicialVenta", SqlDbType.Bit, ColInicialVenta),
                        new Sql.Parametro("@ColActualVenta", SqlDbType.Bit, ColActualVenta),
                        new Sql.Parametro("@ColCambiosVenta", SqlDbType.Bit, ColCambiosVenta),
                        new Sql.Parametro("@ColSurtidoVenta", SqlDbType.Bit, ColSurtidoVenta),
                        new Sql.Parametro("@ColPrecioProductoVenta", SqlDbType.Bit, ColPrecioProductoVenta),
                        new Sql.Parametro("@ColNumeroProductoVenta", SqlDbType.Bit, ColNumeroProductoVenta),
                        new Sql.Parametro("@ColProductoVenta", SqlDbType.Bit, ColProductoVenta),
                        new Sql.Parametro("@ColDescripcionProductoVenta", SqlDbType.Bit, ColDescripcionProductoVenta),
                        new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuarioAlta),
                        new Sql.Parametro("@MostrarTodosProductosEnVenta", SqlDbType.Bit, MostrarTodosProductosEnVenta),
                        new Sql.Parametro("@ImpresionRemision", SqlDbType.Bit, ImpresionRemision),
                        new Sql.Parametro("@ImpresionTicket", SqlDbType.Bit, ImpresionTicket),
                        new Sql.Parametro("@EditarPrecioProductoEnVenta", SqlDbType.Bit, EditarPrecioProductoEnVenta),
                        new Sql.Parametro("@Idempresa", SqlDbType.Int, IdEmpresa)
                        );

                // Reads IdConfigAppVR from the first row only, and ignores any further rows. If
                // that column is missing, Convert.ToInt32 or the column lookup throws; a DBNull
                // value also makes Convert.ToInt32 throw. Both cases land in the catch, so id
                // stays 0. Example: a first row with IdConfigAppVR = 42 makes the method return
                // 42.
                if (dt.Rows.Count > 0) id = Convert.ToInt32(dt.Rows[0]["IdConfigAppVR"]);
            }
            catch (Exception ex)
            {
                // Logs the failure and falls through to return the current id, which is still 0
                // unless the exception happened after the assignment.
                Sql.RegistrarError(idLicencia, idUsuarioAlta, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");
            }

            // Reached on both paths, so the return value alone is the only signal of success.
            return id;
        }

        /// <summary>
        /// Same insert again, but hands back the procedure's whole result table, so the caller can
        /// read any columns it returns. On error the result is the empty table created below, with
        /// no rows and no columns.
        /// </summary>
        public static DataTable AgregarConfiguracionAppVRRetDT(int idLicencia, int idUsuarioAlta, int IdRol, int IdUsuario, bool FotosVenta, string UrlLogoRemision, string Linea1Remision, string Linea2Remision, string Linea3Remision, string Linea4Remision, string Linea5Remision, string Linea6Remision, string Linea7Remision, string ObservacionesRemision, bool ColInicialVenta, bool ColActualVenta, bool ColCambiosVenta, bool ColSurtidoVenta, bool ColPrecioProductoVenta, bool ColNumeroProductoVenta, bool ColProductoVenta, bool ColDescripcionProductoVenta, bool MostrarTodosProductosEnVenta, bool ImpresionRemision, bool ImpresionTicket, bool EditarPrecioProductoEnVenta, int IdEmpresa)
        {
            // Kept as the fallback: if ObtenerDTDesdeSP throws, the assignment inside the try
            // never happens and this empty table is returned.
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionAppVR",

                        new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                        new Sql.Parametro("@FotosVenta", SqlDbType.Bit, FotosVenta),
                        new Sql.Parametro("@UrlLogoRemision", SqlDbType.NVarChar, UrlLogoRemision),
                        new Sql.Parametro("@Linea1Remision", SqlDbType.NVarChar, Linea1Remision),
                        new Sql.Parametro("@Linea2Remision", SqlDbType.NVarChar, Linea2Remision),
                        new Sql.Parametro("@Linea3Remision", SqlDbType.NVarChar, Linea3Remision),
                        new Sql.Parametro("@Linea4Remision", SqlDbType.NVarChar, Linea4Remision),
                        new Sql.Parametro("@Linea5Remision", SqlDbType.NVarChar, Linea5Remision),
                        new Sql.Parametro("@Linea6Remision", SqlDbType.NVarChar, Linea6Remision),
                        new Sql.Parametro("@Linea7Remision", SqlDbType.NVarChar, Linea7Remision),
                        new Sql.Parametro("@ObservacionesRemision", SqlDbType.NVarChar, ObservacionesRemision),
                        new Sql.Parametro("@ColInicialVenta", SqlDbType.Bit, ColInicialVenta),
                        new Sql.Parametro("@ColActualVenta", SqlDbType.Bit, ColActualVenta),
                        new Sql.Parametro("@ColCambiosVenta", SqlDbType.Bit, ColCambiosVenta),
                        new Sql.Parametro("@ColSurtidoVenta", SqlDbType.Bit, ColSurtidoVenta),
                        new Sql.Parametro("@ColPrecioProductoVenta", SqlDbType.Bit, ColPrecioProductoVenta),
                        new Sql.Parametro("@ColNumeroProductoVenta", SqlDbType.Bit, ColNumeroProductoVenta),
                        new Sql.Parametro("@ColProductoVenta", SqlDbType.Bit, ColProductoVenta),
                        new Sql.Parametro("@ColDescripcionProductoVenta", SqlDbType.Bit, ColDescripcionProductoVenta),
                        new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuarioAlta),
                        new Sql.Parametro("@MostrarTodosProductosEnVenta", SqlDbType.Bit, MostrarTodosProductosEnVenta),
                        new Sql.Parametro("@ImpresionRemision", SqlDbType.Bit, ImpresionRemision),
                        new Sql.Parametro("@ImpresionTicket", SqlDbType.Bit, ImpresionTicket),
                        new Sql.Parametro("@EditarPrecioProductoEnVenta", SqlDbType.Bit, EditarPrecioProductoEnVenta),
                        new Sql.Parametro("@Idempresa", SqlDbType.Int, IdEmpresa)
                        );
            }
            catch (Exception ex)
            {
                // The error is logged and the method then returns whatever dt holds. A caller
                // seeing zero rows cannot tell an error from a procedure that returned nothing.
                Sql.RegistrarError(idLicencia, idUsuarioAlta, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");
            }

            return dt;
        }

        public static bool ModificarConfiguracionAppVR(int idLicencia, int idUsuarioCambio, int IdConfigAppVR, int IdRol, int IdUsuario, bool FotosVenta, string UrlLogoRemision, string Linea1Remision, string Linea2Remision, string Linea3Remision, string Linea4Remision, string Linea5Remision, string Linea6Remision, string Linea7Remision, string ObservacionesRemision, bool ColInicialVenta, bool ColActualVenta, bool ColCambiosVenta, bool ColSurtidoVenta, bool ColPrecioProductoVenta, bool ColNumeroProductoVenta, bool ColProductoVenta, bool ColDescripcionProductoVenta, bool MostrarTodosProductosEnVenta, bool ImpresionRemision, bool ImpresionTicket, bool EditarPrecioProductoEnVenta, int IdEmpresa)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionAppVR",

                        new Sql.Parametro("@IdConfigAppVR", SqlDbType.Int, IdConfigAppVR),
                        new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                        new Sql.Parametro("@FotosVenta", SqlDbType.Bit, FotosVenta),
                        new Sql.Parametro("@UrlLogoRemision", SqlDbType.NVarChar, UrlLogoRemision),
                        new Sql.Parametro("@Linea1Remision", SqlDbType.NVarChar, Linea1Remision),
                        new Sql.Parametro("@Linea2Remision", SqlDbType.NVarChar, Linea2Remision),
                        new Sql.Parametro("@Linea3Remision", SqlDbType.NVarChar, Linea3Remision),
                        new Sql.Parametro("@Linea4Remision", SqlDbType.NVarChar, Linea4Remision),
                        new Sql.Parametro("@Linea5Remision", SqlDbType.NVarChar, Linea5Remision),
                        new Sql.Parametro("@Linea6Remision", SqlDbType.NVarChar, Linea6Remision),
                        new Sql.Parametro("@Linea7Remision", SqlDbType.NVarChar, Linea7Remision),
                        new Sql.Parametro("@ObservacionesRemision", SqlDbType.NVarChar, ObservacionesRemision),
                        new Sql.Parametro("@ColInicialVenta", SqlDbType.Bit, ColInicialVenta),
                        new Sql.Parametro("@ColActualVenta", SqlDbType.Bit, ColActualVenta),
                        new Sql.Parametro("@ColCambiosVenta", SqlDbType.Bit, ColCambiosVenta),
                        new Sql.Parametro("@ColSurtidoVenta", SqlDbType.Bit, ColSurtidoVenta),
                        new Sql.Parametro("@ColPrecioProductoVenta", SqlDbType.Bit, ColPrecioProductoVenta),
                        new Sql.Parametro("@ColNumeroProductoVenta", SqlDbType.Bit, ColNumeroProductoVenta),
                        new Sql.Parametro("@ColProductoVenta", SqlDbType.Bit, ColProductoVenta),
                        new Sql.Parametro("@ColDescripcionProductoVenta", SqlDbType.Bit, ColDescripcionProductoVenta),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuarioCambio),
                        new Sql.Parametro("@MostrarTodosProductosEnVenta", SqlDbType.Bit, MostrarTodosProductosEnVenta),
                        new Sql.Parametro("@ImpresionRemision", SqlDbType.Bit, ImpresionRemision),
                        new Sql.Parametro("@ImpresionTicket", SqlDbType.Bit, ImpresionTicket),
                        new Sql.Parametro("@EditarPrecioProductoEnVenta", SqlDbType.Bit, EditarPrecioProductoEnVenta),
                        new Sql.Parametro("@Idempresa", SqlDbType.Int, IdEmpresa)
                        );

                // True means only that no exception was raised. An IdConfigAppVR that matches no
                // record still yields true.
                return true;
            }
            catch (Exception ex)
            {
                // Logged under idUsuarioCambio, the user making the change.
                Sql.RegistrarError(idLicencia, idUsuarioCambio, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");

                return false;
            }
        }

        /// <summary>
        /// Deactivates one configuration by key through a procedure, recording idUsuarioCambio. The
        /// existence checks and the list query below skip rows with Baja not equal to 0.
        /// ObtenerConfiguracionAppVR does not apply that filter.
        /// </summary>
        public static bool BajaConfiguracionAppVR(int idLicencia, int idUsuarioCambio, int IdConfigAppVR)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaConfiguracionAppVR",

                        new Sql.Parametro("@IdConfigAppVR", SqlDbType.Int, IdConfigAppVR),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuarioCambio)
                        );

                // As with the modify call, true only means the procedure ran without throwing, not
                // that a record was affected.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuarioCambio, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");

                return false;
            }
        }

        /// <summary>
        /// Sets the cash register and printer on one configuration. IdCaja is nullable, so a caller
        /// can pass null to leave the register unset; how Sql.Parametro turns that null into a
        /// database value is up to that helper.
        /// </summary>
        public static bool ActualizarCajaEImpresoraEnConfiguracionAppVR(int idLicencia, int idUsuarioCambio, int IdConfigAppVR, int? IdCaja, string Impresora)
        {
            try
            {
                // Unlike the add and modify calls, @IdUsuario here carries the acting user
                // (idUsuarioCambio), not the user the configuration belongs to.
                Sql.EjecutarSP(idLicencia, "ActualizarCajaEImpresoraEnConfiguracionAppVR",

                        new Sql.Parametro("@IdConfigAppVR", SqlDbType.Int, IdConfigAppVR),
                        new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                        new Sql.Parametro("@Impresora", SqlDbType.NVarChar, Impresora),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioCambio)
                        );

                // True only means the procedure finished without an exception.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuarioCambio, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");

                return false;
            }
        }

        /// <summary>
        /// Tells whether the given role already has an active configuration in the given company.
        /// idUsuario is used only for error logging and is not part of the query.
        /// </summary>
        public static bool ExisteConfiguracionAppVRPorIdRol(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            try
            {
                // The IF EXISTS query always yields a single 1 or 0, which Convert.ToBoolean maps
                // to true or false. Rows with Baja not equal to 0 are ignored, so a deactivated
                // configuration does not count.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "IF EXISTS(SELECT IdRol FROM ConfiguracionesAppVR WHERE IdRol = @IdRol and IdEmpresa = @IdEmpresa and Baja = 0) SELECT 1 ELSE SELECT 0", CommandType.Text,

                    new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");

                // An error also returns false, which looks the same as "no configuration found". A
                // caller that creates a record when this returns false may therefore try to add
                // one after a failed check.
                return false;
            }
        }

        /// <summary>
        /// Same check keyed by user instead of role. IdUsuarioBuscar is the user being looked up,
        /// while idUsuario is only the acting user written to the error log.
        /// </summary>
        public static bool ExisteConfiguracionAppVRPorIdUsuario(int idLicencia, int idUsuario, int IdUsuarioBuscar, int IdEmpresa)
        {
            try
            {
                // Only active rows (Baja = 0) in the same company count. The scalar 1 or 0 becomes
                // true or false.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "IF EXISTS(SELECT IdUsuario FROM ConfiguracionesAppVR WHERE IdUsuario = @IdUsuario and IdEmpresa = @IdEmpresa and Baja = 0) SELECT 1 ELSE SELECT 0", CommandType.Text,

                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioBuscar),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");

                // False here covers both "not found" and "query failed", as in the role check.
                return false;
            }
        }

        /// <summary>
        /// Lists active configurations for one company, or for every company when the caller holds
        /// the ConsultarInfoTodasEmpresasWeb web permission. The permission check runs inside the
        /// try, so a failure there also ends in an empty table.
        /// </summary>
        public static DataTable ObtenerConfiguracionesAppVR(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                // IdRol is used only for this permission check; it does not filter the
                // configurations returned.
                bool validaTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");

                // 0 acts as the "all companies" marker in the query below, which is why a
                // permitted caller's company id is overwritten.
                if (validaTodasEmpresas) IdEmpresa = 0;

                // When @IdEmpresa is 0, the CASE compares ISNULL(IdEmpresa,0) with itself, so
                // every active row passes, including rows whose IdEmpresa is null. Otherwise only
                // rows with that exact company pass. Example: IdEmpresa = 3 without the permission
                // returns only company 3's rows; with the permission it becomes 0 and returns all
                // companies. A caller that passes 0 without the permission also receives every
                // company.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesAppVR WHERE Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",

                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");
            }

            // Returns the empty table if the permission check or the query threw.
            return dt;
        }

        /// <summary>
        /// Fetches one configuration from the view by key. There is no Baja filter, so a
        /// deactivated record is still returned. An unknown key gives a table with columns but no
        /// rows.
        /// </summary>
        public static DataTable ObtenerConfiguracionAppVR(int idLicencia, int idUsuario, int IdConfigAppVR)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesAppVR WHERE IdConfigAppVR = @IdConfigAppVR",

                    new Sql.Parametro("@IdConfigAppVR", SqlDbType.Int, IdConfigAppVR)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");
            }

            // An empty table here means either "no such key" or an error that has already been
            // logged.
            return dt;
        }

        /// <summary>
        /// Looks up the configuration for one user through a procedure. Which rows it returns,
        /// including whether it falls back to the user's role, is decided by the procedure, not
        /// here. idUsuarioConsulta is used only for error logging.
        /// </summary>
        public static DataTable ObtenerConfiguracionAppVRPorIdUsuario(int idLicencia, int idUsuarioConsulta, int IdUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerConfiguracionAppVRPorIdUsuario", 

                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)
                    );
            }
            catch (Exception ex)
            {
                // Logged under the querying user, not the user being looked up.
                Sql.RegistrarError(idLicencia, idUsuarioConsulta, ex.Message, ex.ToString(), "ConfiguracionesAppVR.cs");
            }

            // The procedure's table is returned as-is; on error the empty table created above is
            // returned.
            return dt;
        }
        #endregion
    }
}

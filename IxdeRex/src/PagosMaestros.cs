using System;
using System.Data;
using System.Web;

namespace IxdeRex
{
    /// <summary>
    /// Each method catches every exception, logs it through Sql.RegistrarError and returns false, 0
    /// or an empty DataTable. Errors never reach the caller.
    /// </summary>
    public static class PagosMaestros
    {
        /// <summary>
        /// Agregar un nuevo pago asociado a una referencia (compra, venta, etc.) en la tabla PagosMaestros
        /// </summary>
        /// <param name="idLicencia">ID de la licencia</param>
        /// <param name="idUsuario">ID del usuario</param>
        /// <param name="idFormaPago">ID de la forma de pago asociada al pago</param>
        /// <param name="referenciaPago">Referencia del pago</param>
        /// <param name="fechaHoraPago">Fecha y hora del pago</param>
        /// <param name="importe">Importe del pago</param>
        /// <param name="idReferencia">ID de la referencia (compra, venta, etc.) donde se registrará el pago</param>
        /// <param name="tipoReferencia">Tipo de referencia asociada al pago (Compra, Venta, etc.)</param>
        /// <returns>True/False</returns>
        public static bool AgregarPagoMaestro(int idLicencia, int idUsuario, int idFormaPago, string referenciaPago, DateTime fechaHoraPago, decimal importe, int idReferencia, string tipoReferencia)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPagoMaestro", new Sql.Parametro[]{
                    new Sql.Parametro("@IdFormaPago", SqlDbType.Int, idFormaPago),
                    new Sql.Parametro("@ReferenciaPago", SqlDbType.NVarChar, referenciaPago),
                    new Sql.Parametro("@FechaHoraPago", SqlDbType.DateTime, fechaHoraPago),
                    new Sql.Parametro("@Importe", SqlDbType.Money, importe),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdReferencia", SqlDbType.Int, idReferencia),
                    new Sql.Parametro("@TipoReferencia", SqlDbType.NVarChar, tipoReferencia.ToUpper().Trim())
                });

                // Success here depends only on the procedure returning at least one row. The row
                // contents are not inspected.
                if (dtTemp.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
                return false;
            }
        }

        /// <summary>
        /// Agrega un pago maestro (Venta, Compra, Egreso, Ingreso)
        /// </summary>
        /// <returns>El id del pago en caso de tener éxito</returns>
        public static int AgregarPagoMaestroRetId(int idLicencia, int idUsuario, int idFormaPago, string referenciaPago, DateTime fechaHoraPago, decimal importe, int idReferencia, string tipoReferencia)
        {
            DataTable dtTemp = new DataTable();
            int idPagoMaestro = 0;
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPagoMaestro", new Sql.Parametro[]{
                    new Sql.Parametro("@IdFormaPago", SqlDbType.Int, idFormaPago),
                    new Sql.Parametro("@ReferenciaPago", SqlDbType.NVarChar, referenciaPago),
                    new Sql.Parametro("@FechaHoraPago", SqlDbType.DateTime, fechaHoraPago),
                    new Sql.Parametro("@Importe", SqlDbType.Money, importe),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdReferencia", SqlDbType.Int, idReferencia),
                    new Sql.Parametro("@TipoReferencia", SqlDbType.NVarChar, tipoReferencia.ToUpper().Trim())
                });

                // The new id is read from the first row's IdPagoMaestro column. An empty result or
                // any exception leaves the return value at 0, so callers must treat 0 as failure.
                if (dtTemp.Rows.Count > 0)
                    idPagoMaestro = Convert.ToInt32(dtTemp.Rows[0]["IdPagoMaestro"]);

            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
            }

            return idPagoMaestro;
        }
        /// <summary>
        /// Modificar un pago asociado con una referencia (venta, compra, etc.)
        /// </summary>
        /// <param name="idLicencia">ID de la licencia</param>
        /// <param name="idUsuario">ID del usuario</param>
        /// <param name="idPagoMaestro">ID del pago en la tabla PagosMaestros</param>
        /// <param name="idFormaPago">ID de la forma de pago asociada al pago</param>
        /// <param name="referenciaPago">Referencia del pago</param>
        /// <param name="fechaHoraPago">Fecha y hora del pago</param>
        /// <param name="importe">Importe del pago</param>
        /// <param name="idReferencia">ID de la referencia (compra, venta, etc.) donde se registrará el pago</param>
        /// <param name="tipoReferencia">Tipo de referencia asociada al pago (Compra, Venta, etc.)</param>
        /// <returns>True/False</returns>
        public static bool ModificarPagoMaestro(int idLicencia, int idUsuario, int idPagoMaestro, int idFormaPago, string referenciaPago, DateTime fechaHoraPago, decimal importe, int idReferencia, string tipoReferencia)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "ModificarPagoMaestro", new Sql.Parametro[]{
                    new Sql.Parametro("@IdPagoMaestro", SqlDbType.Int, idPagoMaestro),
                    new Sql.Parametro("@IdFormaPago", SqlDbType.Int, idFormaPago),
                    new Sql.Parametro("@ReferenciaPago", SqlDbType.NVarChar, referenciaPago),
                    new Sql.Parametro("@FechaHoraPago", SqlDbType.DateTime, fechaHoraPago),
                    new Sql.Parametro("@Importe", SqlDbType.Money, importe),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdReferencia", SqlDbType.Int, idReferencia),
                    new Sql.Parametro("@TipoReferencia", SqlDbType.NVarChar, tipoReferencia.ToUpper().Trim())
                });

                // True is returned whenever the procedure call does not throw, even if no row with
                // that IdPagoMaestro was changed.
                return true;
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
                return false;
            }
        }
        /// <summary>
        /// Actualizar el IdRecepcionPago en PagosMaestros luego de realizar la recepción de pagos
        /// </summary>
        public static bool ActualizarRecepcionPagoEnPagoMaestro(int idLicencia, int idUsuario, int idPagoMaestro, int idRecepcionPago)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "ActualizarRecepcionPagoEnPagoMaestro", new Sql.Parametro[]{
                    new Sql.Parametro("@IdPagoMaestro", SqlDbType.Int, idPagoMaestro),
                    new Sql.Parametro("@IdRecepcionPago", SqlDbType.Int, idRecepcionPago),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                });
                // As with the modify call, true only means the procedure ran without an exception.
                return true;
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
                return false;
            }
        }
        /// <summary>
        /// Dar de baja un pago(Venta, Compra, Egreso, Ingreso) en la tabla PagosMaestros
        /// </summary>
        /// <param name="idLicencia">ID de la licencia</param>
        /// <param name="idUsuario">ID del usuario</param>
        /// <param name="idPagoMaestro">ID del pago en la tabla PagosMaestros</param>
        public static bool BajaPagoMaestro(int idLicencia, int idUsuario, int idPagoMaestro)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                dtTemp = Sql.ObtenerDTDesdeSP(idLicencia, "BajaPagoMaestro", new Sql.Parametro[]{
                    new Sql.Parametro("@IdPagoMaestro", SqlDbType.Int, idPagoMaestro),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                });
                // True only means the procedure ran without an exception, not that a row was
                // marked as removed.
                return true;
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
                return false;
            }

        }
        /// <summary>
        /// Obtiene un pago maestro
        /// </summary>
        /// <param name="IdPagoMaestro">ID del pago</param>
        public static System.Data.DataTable ObtenerPagoMaestro(int idLicencia, int idUsuario, int IdPagoMaestro)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // This reads from the view without filtering on Baja, so a cancelled payment is
                // still returned by id.
                dtTemp = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPagosMaestros WHERE IdPagoMaestro = @IdPagoMaestro",
                    new Sql.Parametro("@IdPagoMaestro", SqlDbType.Int, IdPagoMaestro));
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
            }

            return dtTemp;
        }

        /// <summary>
        /// Obtiene el tipo de cambio con el que se realizó el pago
        /// </summary>
        /// <param name="IdPagoMaestro">ID del pago</param>
        public static System.Data.DataTable ObtenerTipoCambioPagoMaestro(int idLicencia, int idUsuario, int IdPagoMaestro)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // These values come from the base table rather than the view. The result is an
                // empty table when the id does not exist or the query fails.
                dtTemp = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TipoCambio, ClaveMoneda FROM PagosMaestros WHERE IdPagoMaestro = @IdPagoMaestro",
                    new Sql.Parametro("@IdPagoMaestro", SqlDbType.Int, IdPagoMaestro));
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
            }

            return dtTemp;
        }

        /// <summary>
        /// Obtiene pagos de acuerdo al usuario
        /// </summary>
        public static System.Data.DataTable ObtenerPagosMaestrosPorUsuario(int idLicencia, int idUsuario)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // This matches on the user who created the payment (IdUsuarioAlta) and excludes
                // cancelled payments.
                dtTemp = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPagosMaestros WHERE IdUsuarioAlta = @IdUsuario AND Baja = 0",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
            }

            return dtTemp;
        }

        /// <summary>
        /// Obtiene pagos maestros por rango de fechas de pago
        /// </summary>
        public static System.Data.DataTable ObtenerPagosMaestrosPorRangoFechasPago(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // Style 112 renders the date as yyyymmdd, so the cast back to datetime drops the
                // time of day. A payment at 2024-03-05 18:30 compares as 2024-03-05 00:00, so it
                // matches a FechaFin of that day at midnight. Both bounds are inclusive, and a
                // time part on FechaFin widens nothing because payments are already reduced to
                // midnight.
                dtTemp = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPagosMaestros WHERE CAST(CONVERT(nvarchar(10), FechaHoraPago, 112) as datetime) between @FechaInicio and @FechaFin AND Baja = 0",
                    new Sql.Parametro("@FechaInicio", SqlDbType.DateTime, FechaInicio),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin));
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
            }

            return dtTemp;
        }

        /// <summary>
        /// Obtiene pagos maestros por rango de fechas de alta
        /// </summary>
        public static System.Data.DataTable ObtenerPagosMaestrosPorRangoFechasAlta(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // Same day-truncation as the payment-date query, but on FechaHoraAlta, so it
                // filters by when the payment was recorded rather than when it was paid.
                dtTemp = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPagosMaestros WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaInicio and @FechaFin AND Baja = 0",
                    new Sql.Parametro("@FechaInicio", SqlDbType.DateTime, FechaInicio),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin));
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
            }

            return dtTemp;
        }

        /// <summary>
        /// Obtiene pagos maestros por rango de fechas de alta y por empresa
        /// </summary>
        public static System.Data.DataTable ObtenerPagosMaestrosPorRangoFechasAlta(int idLicencia, int idUsuario, DateTime FechaInicio, DateTime FechaFin, int IdRol, int IdEmpresa)
        {
            DataTable dtTemp = new DataTable();
            try
            {
                // The permission check runs inside the try, so if it throws, the error is logged
                // and an empty table is returned instead of an unfiltered list.
                bool consultarTodas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                // Overwriting the parameter here means the IdEmpresa passed by the caller is
                // ignored for users holding ConsultarInfoTodasEmpresasWeb.
                if (consultarTodas)
                    IdEmpresa = 0;

                // When the caller may see every company, IdEmpresa is forced to 0 and the CASE
                // then compares ISNULL(IdEmpresa,0) with itself, so no company filter applies.
                // Otherwise only rows of that company match, and rows with a null IdEmpresa are
                // dropped unless the requested company is 0.
                string query = @"SELECT *, (SELECT TipoCambio FROM PagosMaestros WHERE IdPagoMaestro = pm.IdPagoMaestro) as TipoCambio
                      FROM vwPagosMaestros pm
                      WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaInicio and @FechaFin
                      AND Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END";

                dtTemp = Sql.ObtenerDTDesdeQuery(idLicencia, query,
                    new Sql.Parametro("@FechaInicio", SqlDbType.DateTime, FechaInicio),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
            }

            return dtTemp;
        }

        /// <summary>
        /// This sets the currency key and exchange rate of an existing payment. True is returned
        /// whenever the UPDATE does not throw, even if the id matched no row.
        /// </summary>
        public static bool ActualizarMonedaPagoMaestro(int idLicencia, int idUsuario, decimal TipoCambio, string ClaveMoneda, int IdPagoMaestro)
        {
            try
            {
                // TipoCambio is sent as SqlDbType.Decimal while Importe elsewhere uses Money, so
                // the exchange rate follows the decimal column's scale rather than money's fixed
                // four places.
                Sql.EjecutarQuery(idLicencia, "UPDATE PagosMaestros SET ClaveMoneda = @ClaveMoneda, TipoCambio = @TipoCambio WHERE IdPagoMaestro = @IdPagoMaestro",
                    new Sql.Parametro("@TipoCambio", SqlDbType.Decimal, TipoCambio),
                    new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                    new Sql.Parametro("@IdPagoMaestro", SqlDbType.Int, IdPagoMaestro));

                return true;
            }
            catch (Exception exc)
            {
                Sql.RegistrarError(idLicencia, idUsuario, exc.Message, exc.ToString(), "PagosMaestros.cs");
                return false;
            }
        }
    }
}

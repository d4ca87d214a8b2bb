/*
 * Wraps the suggested-price feature in license-scoped calls. One stored procedure builds
 * suggestions for a whole purchase from ten exchange-rate values. Others mark a suggestion as
 * applied or authorized, or overwrite one of its price columns. Several queries read the
 * vwPreciosSugeridos view by purchase, creation-date range, suggestion id or purchase detail id.
 * Every method catches its own exceptions, logs them through Sql.RegistrarError and reports
 * failure as false or an empty DataTable, so callers must check results. The two list queries
 * consult the ConsultarInfoTodasEmpresasWeb permission before deciding whether to limit rows to
 * one company.
 */
using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex
{
    public static class PreciosSugeridos
    {
        /// <summary>
        /// The ten ValorTipoCambioPrecio arguments are positional: the nth argument is sent as the
        /// nth ValorTipoCambioPrecio parameter, so callers must pass them in price-column order.
        /// </summary>
        public static bool AgregarPreciosSugeridosPorIdCompra(int idLicencia, int idUsuario, int IdCompra, decimal ValorTipoCambioPrecio1, decimal ValorTipoCambioPrecio2, decimal ValorTipoCambioPrecio3, decimal ValorTipoCambioPrecio4, decimal ValorTipoCambioPrecio5, decimal ValorTipoCambioPrecio6, decimal ValorTipoCambioPrecio7, decimal ValorTipoCambioPrecio8, decimal ValorTipoCambioPrecio9, decimal ValorTipoCambioPrecio10)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarPreciosSugeridosPorIdCompra", new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
                                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                                                        new Sql.Parametro("ValorTipoCambioPrecio1", SqlDbType.Decimal, ValorTipoCambioPrecio1),
                                                                                        new Sql.Parametro("@ValorTipoCambioPrecio2", SqlDbType.Decimal, ValorTipoCambioPrecio2),
                                                                                        new Sql.Parametro("@ValorTipoCambioPrecio3", SqlDbType.Decimal, ValorTipoCambioPrecio3),
                                                                                        new Sql.Parametro("@ValorTipoCambioPrecio4", SqlDbType.Decimal, ValorTipoCambioPrecio4),
                                                                                        new Sql.Parametro("@ValorTipoCambioPrecio5", SqlDbType.Decimal, ValorTipoCambioPrecio5),
                                                                                        new Sql.Parametro("@ValorTipoCambioPrecio6", SqlDbType.Decimal, ValorTipoCambioPrecio6),
                                                                                        new Sql.Parametro("@ValorTipoCambioPrecio7", SqlDbType.Decimal, ValorTipoCambioPrecio7),
                                                                                        new Sql.Parametro("@ValorTipoCambioPrecio8", SqlDbType.Decimal, ValorTipoCambioPrecio8),
                                                                                        new Sql.Parametro("@ValorTipoCambioPrecio9", SqlDbType.Decimal, ValorTipoCambioPrecio9),
                                                                                        new Sql.Parametro("@ValorTipoCambioPrecio10", SqlDbType.Decimal, ValorTipoCambioPrecio10));
                // Returning true only reflects that EjecutarSP did not throw; it does not confirm
                // how many suggestions were created.
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PreciosSugeridos.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends Aplicado as a Bit together with the suggestion id and the acting user. The result
        /// is true when the procedure call raised no exception, and false after the error has been
        /// logged.
        /// </summary>
        public static bool AplicarPrecioSugerido(int idLicencia, int idUsuario, int IdPrecioSugerido, bool Aplicado)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AplicarPrecioSugerido", new Sql.Parametro("@IdPrecioSugerido", SqlDbType.Int, IdPrecioSugerido),
                                                                        new Sql.Parametro("@Aplicado", SqlDbType.Bit, Aplicado),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PreciosSugeridos.cs");
                return false;
            }
        }

        /// <summary>
        /// Has the same shape as AplicarPrecioSugerido but for the Autorizado flag. Authorization
        /// and application are separate calls, and this method does not check one before the other.
        /// </summary>
        public static bool AutorizarPrecioSugerido(int idLicencia, int idUsuario, int IdPrecioSugerido, bool Autorizado)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AutorizarPrecioSugerido", new Sql.Parametro("@IdPrecioSugerido", SqlDbType.Int, IdPrecioSugerido), 
                                                                      new Sql.Parametro("@Autorizado", SqlDbType.Bit, Autorizado),
                                                                      new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PreciosSugeridos.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the suggestions for one purchase, filtered to a company unless the user's role
        /// holds the all-companies permission.
        /// </summary>
        public static DataTable ObtenerProductosConPreciosSugeridosPorIdCompra(int idLicencia, int idUsuario, int idCompra, int IdRol, int IdEmpresa)
        {
            DataTable dtBuscarKeyPreciosSugeridos = new DataTable();

            try
            {
                // ValidaPermisoWeb is asked about ConsultarInfoTodasEmpresasWeb for this role. If
                // it is granted, IdEmpresa is forced to 0, which the query below treats as no
                // company filter, overriding whatever company the caller passed.
                bool ConsultarInfoTodasEmpresasWeb = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);

                if (ConsultarInfoTodasEmpresasWeb == true)
                    IdEmpresa = 0;

                // The CASE makes the company filter optional. With @IdEmpresa 0, each row compares
                // ISNULL(IdEmpresa,0) with itself and always matches, even rows with a NULL
                // company. With @IdEmpresa 5, only rows whose IdEmpresa is 5 pass, and
                // NULL-company rows become 0 and drop out. Unlike the date-range query, rows
                // flagged baja are not excluded here.
                dtBuscarKeyPreciosSugeridos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPreciosSugeridos WHERE IdCompra = @IdCompra AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                                                                                    new Sql.Parametro("@IdCompra", SqlDbType.NVarChar, idCompra),
                                                                                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PreciosSugeridos.cs");
            }

            // If the permission check or the query throws, the error is logged and the freshly
            // created table, with no columns or rows, is returned.
            return dtBuscarKeyPreciosSugeridos;
        }

        /// <summary>
        /// Lists suggestions created between two dates that are not marked baja, applying the same
        /// company rule as the per-purchase query.
        /// </summary>
        public static DataTable ObtenerProductosConPreciosSugeridosPorRangoFechas(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal, int IdRol, int IdEmpresa)
        {
            DataTable dtBuscarKeyPreciosSugeridos = new DataTable();

            try
            {
                bool ConsultarInfoTodasEmpresasWeb = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);

                if (ConsultarInfoTodasEmpresasWeb == true)
                    IdEmpresa = 0;

                // Both FechaHoraAlta and the bounds are cast to date, so times of day are ignored
                // and the range covers whole days. A row created late on the final day still
                // matches even if fechaFinal carries an earlier time. If fechaInicial falls after
                // fechaFinal, BETWEEN matches nothing and an empty result comes back.
                dtBuscarKeyPreciosSugeridos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPreciosSugeridos WHERE  CAST(FechaHoraAlta as date) between CAST(@fechaInicial as date) and CAST(@fechaFinal as date) AND baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                                                                                                    new Sql.Parametro("@fechaInicial", SqlDbType.DateTime, fechaInicial),
                                                                                                    new Sql.Parametro("@fechaFinal", SqlDbType.DateTime, fechaFinal),
                                                                                                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PreciosSugeridos.cs");
            }

            return dtBuscarKeyPreciosSugeridos;
        }

        /// <summary>
        /// Fetches one suggestion by its id with no company or baja filter, so callers get the row
        /// whatever its state.
        /// </summary>
        public static DataTable ObtenerProductoConPreciosSugeridos(int idLicencia, int idUsuario, int idPrecioSugerido)
        {
            DataTable dtBuscarKeyPreciosSugeridos = new DataTable();

            try
            {
                dtBuscarKeyPreciosSugeridos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPreciosSugeridos WHERE  IdPrecioSugerido = @IdPrecioSugerido",
                                                                                new Sql.Parametro("@IdPrecioSugerido", SqlDbType.Int, idPrecioSugerido));

            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PreciosSugeridos.cs");
            }

            return dtBuscarKeyPreciosSugeridos;
        }

        /// <summary>
        /// Reads suggestions for a single purchase detail line by IdDetalleCompra, again with no
        /// company or baja filter. The query does not limit the result to one row.
        /// </summary>
        public static DataTable Obtener(int idLicencia, int idUsuario, int IdDetalleCompra)
        {
            DataTable dtBuscarKeyPreciosSugeridos = new DataTable();

            try
            {
                dtBuscarKeyPreciosSugeridos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPreciosSugeridos WHERE  IdDetalleCompra = @IdDetalleCompra",
                                                                                new Sql.Parametro("@IdDetalleCompra", SqlDbType.Int, IdDetalleCompra));

            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PreciosSugeridos.cs");
            }

            return dtBuscarKeyPreciosSugeridos;
        }

        /// <summary>
        /// Overwrites one price of a suggestion. columnaPrecio names which price column to set and
        /// is passed to the stored procedure as a plain NVarChar parameter, while the amount is
        /// sent as Money.
        /// </summary>
        public static bool ActualizarPrecio(int idLicencia, int idUsuario, int idPrecioSugerido, decimal precio, string columnaPrecio)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarPrecioTablaPrecioSugerido",  new Sql.Parametro("@IdPrecioSugerido", SqlDbType.Int, idPrecioSugerido),
                                                                                    new Sql.Parametro("@Precio", SqlDbType.Money, precio),
                                                                                    new Sql.Parametro("@ColumnaPrecio", SqlDbType.NVarChar, columnaPrecio),
                                                                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // As with the other writes, true means only that no exception escaped EjecutarSP.
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PreciosSugeridos.cs");

                return false;
            }
        }
    }
}

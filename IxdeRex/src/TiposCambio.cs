/*
 * Exchange-rate records are written and read here through the shared Sql helper. Writes go to
 * stored procedures; reads run parameterized SELECTs either against the vwTiposCambio view or
 * against TiposCambio joined to Empresas and Monedas. Every method wraps its one database call in
 * a try block, logs any exception through Sql.RegistrarError with the license, the user and a
 * location tag, and then returns a fallback instead of rethrowing. A false or an empty DataTable
 * can therefore mean either no data or a failed call. No state is kept between calls, so the
 * methods can be called in any order.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposCambio
    {
        /// <summary>
        /// Returns true whenever the procedure call completes without throwing; no result is
        /// inspected, so a call that affects no rows still reports success. The decimal goes out as
        /// SQL money, which keeps four decimal places, so any extra digits in Valor are rounded by
        /// the database type.
        /// </summary>
        public static bool AgregarTipoCambio(int idLicencia, int idUsuario, decimal Valor,DateTime FechaAplica)
        {
            try
            {

                Sql.EjecutarSP(idLicencia, "AgregarTipoCambio", new Sql.Parametro("@Valor", SqlDbType.Money, Valor),
                                                                  new Sql.Parametro("@FechaAplica", SqlDbType.DateTime, FechaAplica),
                                                                  new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.cs");
                return false;
            }
        }

        /// <summary>
        /// Company-scoped insert. Unlike AgregarTipoCambio, it sends IdEmpresa and ClaveMoneda and
        /// hands back whatever rows the procedure selects. On an exception the caller gets the
        /// table created on entry, which is empty, so check Rows.Count before reading any column.
        /// </summary>
        public static DataTable Agregar(int idLicencia, int idUsuario, decimal Valor, DateTime FechaAplica, int IdEmpresa, string ClaveMoneda)
        {
            // Created before the try so the method still has a non-null table to return when the
            // call below throws.
            DataTable dt = new DataTable();
            try
            {

               dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoCambioPorEmpresa", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                    new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                                                                    new Sql.Parametro("@Valor", SqlDbType.Money, Valor),
                                                                    new Sql.Parametro("@FechaAplica", SqlDbType.DateTime, FechaAplica),
                                                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.Agregar");
            }

            return dt;
        }

        /// <summary>
        /// Update without a currency key; as with the insert, true only means that no exception
        /// reached the catch block.
        /// </summary>
        public static bool ModificarTipoCambio(int idLicencia, int idUsuario, int IdTipoCambio, decimal Valor, DateTime FechaAplica)
        {
            try
            {

                Sql.EjecutarSP(idLicencia, "ModificarTipoCambio", new Sql.Parametro("@IdTipoCambio", SqlDbType.Int, IdTipoCambio),
                                                                  new Sql.Parametro("@Valor", SqlDbType.Money, Valor),
                                                                  new Sql.Parametro("@FechaAplica", SqlDbType.DateTime, FechaAplica),
                                                                  new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.cs");
                return false;
            }
        }

        /// <summary>
        /// Calls the same ModificarTipoCambio procedure as the method above and additionally passes
        /// the currency key as NVarChar, ahead of the value and the date.
        /// </summary>
        public static bool Modificar(int idLicencia, int idUsuario, int IdTipoCambio,string ClaveMoneda, decimal Valor, DateTime FechaAplica)
        {
            try
            {

                Sql.EjecutarSP(idLicencia, "ModificarTipoCambio", new Sql.Parametro("@IdTipoCambio", SqlDbType.Int, IdTipoCambio),
                                                                  new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                                                                  new Sql.Parametro("@Valor", SqlDbType.Money, Valor),
                                                                  new Sql.Parametro("@FechaAplica", SqlDbType.DateTime, FechaAplica),
                                                                  new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.cs");
                return false;
            }
        }

        /// <summary>
        /// Reads one rate by id through the vwTiposCambio view, not through the joined query that
        /// the Obtener overloads use, so the columns come from that view.
        /// </summary>
        public static DataTable ObtenerTipoCambio(int idLicencia, int idUsuario, int IdTipoCambio)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposCambio WHERE IdTipoCambio = @IdTipoCambio", new Sql.Parametro("@IdTipoCambio", System.Data.SqlDbType.Int, IdTipoCambio));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.cs");
            }

            return dt;
        }

        public static DataTable ObtenerTiposCambioPorRangoFechasAplica(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dt = new DataTable();
            try
            {
                // Style 112 formats FechaAplica as yyyymmdd, and casting that text back to
                // DATETIME drops the time of day. The parameters are cast to DATE, so BETWEEN is
                // inclusive at whole-day granularity. For example, a rate stamped at 18:45 on the
                // final day still matches when FechaFinal carries 08:00, because both sides become
                // midnight of that day.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposCambio WHERE (CAST(CONVERT(NVARCHAR(10), FechaAplica, 112) AS DATETIME) BETWEEN CAST(@FechaInicial AS DATE) AND CAST(@FechaFinal AS DATE))", new Sql.Parametro("@FechaInicial", System.Data.SqlDbType.DateTime, FechaInicial), new Sql.Parametro("@FechaFinal", System.Data.SqlDbType.DateTime, FechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.cs");
            }

            return dt;
        }

        public static DataTable ObtenerTipoCambioPorFechaAplica(int idLicencia, int idUsuario, DateTime FechaAplica)
        {
            DataTable dt = new DataTable();
            try
            {
                // Only the date parts are compared, so the time in FechaAplica and the time in the
                // stored value are both ignored, and several rates recorded on the same day can
                // all match.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposCambio WHERE (CAST(FechaAplica AS DATE) = CAST(@FechaAplica AS DATE))", new Sql.Parametro("@FechaAplica", System.Data.SqlDbType.DateTime, FechaAplica));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.cs");
            }

            return dt;
        }

        public static DataTable Obtener(int idLicencia, int idUsuario, int IdTipoCambio)
        {
            DataTable dt = new DataTable();
            try
            {
                // Monedas is joined on both Clave and IdEmpresa, so a currency key is looked up
                // within the rate's own company. Because these are inner joins, a rate with no
                // matching company row or currency row is not returned. The result adds the
                // currency Descripcion and the company name, as NombreEmpresa, to all TiposCambio
                // columns.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT T.*, M.Descripcion, E.Nombre NombreEmpresa FROM TiposCambio T
                                                        JOIN Empresas E ON E.IdEmpresa = T.IdEmpresa
														JOIN Monedas M ON M.Clave = t.ClaveMoneda AND M.IdEmpresa = T.IdEmpresa
                                                        WHERE IdTipoCambio = @IdTipoCambio", new Sql.Parametro("@IdTipoCambio", System.Data.SqlDbType.Int, IdTipoCambio));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.Obtener");
            }

            return dt;
        }


        public static DataTable Obtener(int IdLicencia, int IdUsuario, int IdRol, int IdEmpresa, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dt = new DataTable();
            try
            {
                // If the role holds ConsultarInfoTodasEmpresasWeb, IdEmpresa is overwritten with
                // 0, which the query below reads as no company filter. An exception thrown by the
                // permission check is caught and logged like a query failure.
                bool ConsultarOtrasEmpresas = Permisos.ValidaPermisoWeb(IdLicencia, IdUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (ConsultarOtrasEmpresas) IdEmpresa = 0;
                // When @IdEmpresa is 0, the CASE yields ISNULL(T.IdEmpresa,0) itself, so the
                // condition compares a value with itself and passes for every row. With IdEmpresa
                // 7 and no permission, only rows with T.IdEmpresa = 7 match. ORDER BY 1 DESC sorts
                // descending on whichever column TiposCambio lists first.
                dt = Sql.ObtenerDTDesdeQuery(IdLicencia, @"SELECT T.*, M.Descripcion, E.Nombre NombreEmpresa FROM TiposCambio T
                                                            JOIN Empresas E ON E.IdEmpresa = T.IdEmpresa
														    JOIN Monedas M ON M.Clave = t.ClaveMoneda AND M.IdEmpresa = T.IdEmpresa
                                                            WHERE (CAST(CONVERT(NVARCHAR(10), FechaAplica, 112) AS DATETIME) BETWEEN CAST(@FechaInicial AS DATE) AND CAST(@FechaFinal AS DATE))
                                                            AND ISNULL(T.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(T.IdEmpresa,0) ELSE @IdEmpresa END 
                                                            ORDER BY 1 DESC",
                                               new Sql.Parametro("@FechaInicial", System.Data.SqlDbType.DateTime, FechaInicial),
                                               new Sql.Parametro("@FechaFinal", System.Data.SqlDbType.DateTime, FechaFinal),
                                               new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "TiposCambio.Obtener");
            }

            return dt;
        }

        public static DataTable Obtener(int IdLicencia, int IdUsuario, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dt = new DataTable();
            try
            {
                // Same whole-day range and ordering as the overload above, but with no company
                // condition and no permission check, so rates of every company in the range come
                // back.
                dt = Sql.ObtenerDTDesdeQuery(IdLicencia, @"SELECT T.*, M.Descripcion, E.Nombre NombreEmpresa FROM TiposCambio T
                                                            JOIN Empresas E ON E.IdEmpresa = T.IdEmpresa
														    JOIN Monedas M ON M.Clave = t.ClaveMoneda AND M.IdEmpresa = T.IdEmpresa
                                                            WHERE (CAST(CONVERT(NVARCHAR(10), FechaAplica, 112) AS DATETIME) BETWEEN CAST(@FechaInicial AS DATE) AND CAST(@FechaFinal AS DATE))
                                                            ORDER BY 1 DESC",
                                               new Sql.Parametro("@FechaInicial", System.Data.SqlDbType.DateTime, FechaInicial),
                                               new Sql.Parametro("@FechaFinal", System.Data.SqlDbType.DateTime, FechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "TiposCambio.Obtener");
            }

            return dt;
        }

        public static DataTable Obtener(int idLicencia, int idUsuario, int IdEmpresa, string ClaveMoneda, DateTime FechaAplica)
        {
            DataTable dt = new DataTable();
            try
            {
                // Narrows the result to one company, one currency key and one calendar day,
                // comparing date parts only, so any time of day in FechaAplica has no effect.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT T.*, M.Descripcion, E.Nombre NombreEmpresa FROM TiposCambio T
                                                        JOIN Empresas E ON E.IdEmpresa = T.IdEmpresa
														JOIN Monedas M ON M.Clave = t.ClaveMoneda AND M.IdEmpresa = T.IdEmpresa 
                                                        WHERE (CAST(FechaAplica AS DATE) = CAST(@FechaAplica AS DATE)) AND T.IdEmpresa = @IdEmpresa AND ClaveMoneda = @ClaveMoneda",
                                               new Sql.Parametro("@FechaAplica", System.Data.SqlDbType.DateTime, FechaAplica),
                                               new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                                               new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.Obtener");
            }

            return dt;
        }

        public static DataTable ObtenerPorEmpresa(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // Returns every rate of one company, with no date limit, sorted descending on the
                // first column of TiposCambio.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT T.*, M.Descripcion, E.Nombre NombreEmpresa FROM TiposCambio T
                                                        JOIN Empresas E ON E.IdEmpresa = T.IdEmpresa
														JOIN Monedas M ON M.Clave = t.ClaveMoneda AND M.IdEmpresa = T.IdEmpresa 
                                                        WHERE T.IdEmpresa = @IdEmpresa 
                                                        ORDER BY 1 DESC",
                                               new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCambio.ObtenerPorEmpresa");
            }

            return dt;
        }



    }
}

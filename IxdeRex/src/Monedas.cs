/*
 * Reads and writes currency rows (Monedas) for a company through the shared helpers imported from
 * Sql, with each call scoped by IdLicencia. Writes go through the stored procedures AgregarMoneda,
 * ModificarMoneda and BajaMoneda, while reads are parameterized queries that join Empresas to add
 * NombreEmpresa. Each method catches any exception, logs it via RegistrarError with the license,
 * the user and a label, and then returns a fallback value instead of throwing. The fallback is an
 * empty DataTable, false or 0. Callers therefore can't tell "no rows" from "failed" by the return
 * value alone. Removal is a flag, Baja, and most reads keep only rows where Baja = 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using static IxdeRex.Sql;


namespace IxdeRex
{
    /// <summary>
    /// Stateless: every method builds its parameters per call and shares nothing between calls, so
    /// no call order is required.
    /// </summary>
    public static class Monedas
    {
        #region Metodos
        /// <summary>
        /// Returns whatever table the AgregarMoneda procedure produces; IdLicencia is not sent as a
        /// parameter and only selects the target for the helper.
        /// </summary>
        public static DataTable Agregar(int IdLicencia, int IdUsuario, int IdEmpresa, string Clave, string Descripcion, string DescripcionPlural, bool ParaCobro, bool ParaCambio, int IdMonedaCONTPAQi)
        {
            // Created before the try so that a failure still returns an empty, non-null table.
            DataTable dtMoneda = new DataTable();
            try
            {
                Parametro[] Param = new Parametro[]{new Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                    new Parametro("@Clave", SqlDbType.NVarChar, Clave),
                                                    new Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                                                    new Parametro("@DescripcionPlural", SqlDbType.NVarChar, DescripcionPlural),
                                                    new Parametro("@ParaCobro", SqlDbType.Bit, ParaCobro),
                                                    new Parametro("@ParaCambio", SqlDbType.Bit, ParaCambio),
                                                    new Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                    new Parametro("@IdMonedaCONTPAQi", SqlDbType.Int, IdMonedaCONTPAQi)};

                dtMoneda = ObtenerDTDesdeSP(IdLicencia, "AgregarMoneda", Param);
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Agregar");
            }
            return dtMoneda;
        }

        /// <summary>
        /// Clave and IdEmpresa are not passed here, so this call cannot supply new values for them;
        /// only the descriptions and the two flags travel.
        /// </summary>
        public static bool Modificar(int IdLicencia, int IdUsuario, int IdMoneda, string Descripcion, string DescripcionPlural, bool ParaCobro, bool ParaCambio)
        {
            try
            {
                Parametro[] Param = new Parametro[]{new Parametro("@IdMoneda", SqlDbType.Int, IdMoneda),
                                                    new Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                                                    new Parametro("@DescripcionPlural", SqlDbType.NVarChar, DescripcionPlural),
                                                    new Parametro("@ParaCobro", SqlDbType.Bit, ParaCobro),
                                                    new Parametro("@ParaCambio", SqlDbType.Bit, ParaCambio),
                                                    new Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)};
                EjecutarSP(IdLicencia, "ModificarMoneda", Param);
                // True only means EjecutarSP returned without throwing; no affected-row count is
                // checked, so an unknown IdMoneda still yields true unless the procedure itself
                // raises an error.
                return true;
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Modificar");
                return false;
            }
        }

        /// <summary>
        /// Looks up a currency by its key within one company, skipping rows marked as removed; any
        /// failure leaves the returned table empty.
        /// </summary>
        public static DataTable Obtener(int IdLicencia, int IdUsuario, int IdEmpresa, string Clave)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT M.*, E.Nombre NombreEmpresa FROM Monedas M
                                                        JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa
                                                        WHERE M.IdEmpresa = @IdEmpresa AND M.Clave = @Clave AND M.Baja = 0 ORDER BY 1 DESC",
                                                        new Parametro[]{new Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                new Parametro("@Clave", SqlDbType.NVarChar, Clave)});
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Modificar");
            }
            return dtMonedas;
        }

        /// <summary>
        /// Returns 0 both when no row matches and when the query or the conversion throws, so 0
        /// doubles as "not found" and "error".
        /// </summary>
        public static int ObtenerIdMoneda(int IdLicencia, int IdUsuario, int IdEmpresa, string Clave)
        {
            DataTable dtMonedas = new DataTable();
            int idmoneda = 0;
            try
            {
                // Unlike the other key lookups, this query has no Baja filter, so a currency
                // marked as removed still yields its id.
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT IdMoneda FROM Monedas 
                                                        WHERE Clave = @Clave AND IdEmpresa = @IdEmpresa",
                                                        new Parametro[]{new Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                new Parametro("@Clave", SqlDbType.NVarChar, Clave)});

                // With several matching rows and no ORDER BY, the id comes from whichever row the
                // database returns first.
                idmoneda = dtMonedas.Rows.Count > 0 ? Convert.ToInt32(dtMonedas.Rows[0]["IdMoneda"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Modificar");
            }
            return idmoneda;
        }

        /// <summary>
        /// Marks the currency as removed through BajaMoneda rather than deleting it; the readers
        /// that filter on Baja = 0 then stop returning it.
        /// </summary>
        public static bool Baja(int IdLicencia, int IdUsuario, int IdMoneda)
        {
            try
            {
                Parametro[] Param = new Parametro[]{new Parametro("@IdMoneda", SqlDbType.Int, IdMoneda),
                                                    new Parametro("@IdUsuario", SqlDbType.NVarChar, IdUsuario)};
                EjecutarSP(IdLicencia, "BajaMoneda", Param);
                return true;
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Baja");
                return false;
            }
        }

        /// <summary>
        /// Lists active currencies for one company, or for every company when the role has the
        /// permission checked below.
        /// </summary>
        public static DataTable Obtener(int IdLicencia, int IdUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                // The permission check runs inside the try, so an exception there is logged and
                // returns an empty table rather than falling back to the single-company list.
                bool mostrarTodosIdEmpresa = Permisos.ValidaPermisoWeb(IdLicencia, IdUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                // 0 is the "no company filter" value understood by the CASE in the query below.
                if (mostrarTodosIdEmpresa) IdEmpresa = 0;

                // When @IdEmpresa is 0, the CASE compares ISNULL(M.IdEmpresa, 0) with itself, so
                // every active row passes; with 5 it becomes ISNULL(M.IdEmpresa, 0) = 5. ORDER BY
                // 1 sorts by whatever column Monedas defines first.
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT M.*, E.Nombre NombreEmpresa FROM Monedas M
                                                        JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa
                                                        WHERE M.Baja = 0  AND ISNULL(M.IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(M.IdEmpresa, 0) ELSE @IdEmpresa END
                                                        ORDER BY 1 DESC",
                                                        new Parametro[] { new Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa) });
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Obtener");
            }
            return dtMonedas;
        }

        /// <summary>
        /// No company or permission filter: returns the active currencies of every company, with an
        /// empty table on failure.
        /// </summary>
        public static DataTable Obtener(int IdLicencia, int IdUsuario)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT M.*, E.Nombre NombreEmpresa FROM Monedas M
                                                        JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa
                                                        WHERE M.Baja = 0 
                                                        ORDER BY 1 DESC");
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Obtener");
            }
            return dtMonedas;
        }

        /// <summary>
        /// Fetches one currency by id with no Baja filter, so it also returns a row already marked
        /// as removed; an unknown id gives an empty table.
        /// </summary>
        public static DataTable Obtener(int IdLicencia, int IdUsuario, int IdMoneda)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT M.*, E.Nombre NombreEmpresa FROM Monedas M
                                                        JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa 
                                                        WHERE M.IdMoneda = @IdMoneda
                                                        ORDER BY 1 DESC",
                                                        new Parametro[] { new Parametro("@IdMoneda", SqlDbType.Int, IdMoneda) });
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Obtener");
            }
            return dtMonedas;
        }

        /// <summary>
        /// Finds the local currency row mapped to an external id (IdMonedaCONTPAQi) within one
        /// company, ignoring removed rows.
        /// </summary>
        public static DataTable ObtenerConIdCONTPAQ(int IdLicencia, int IdUsuario, int IdEmpresa, int IdMonedaCONTPAQi)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT M.*, E.Nombre NombreEmpresa FROM Monedas M
                                                        JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa 
                                                        WHERE M.IdEmpresa = @IdEmpresa AND M.IdMonedaCONTPAQi = @IdMonedaCONTPAQi AND M.Baja = 0
                                                        ORDER BY 1 DESC",
                                                        new Parametro[] { new Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                        new Parametro("@IdMonedaCONTPAQi", SqlDbType.Int, IdMonedaCONTPAQi)});
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Obtener");
            }
            return dtMonedas;
        }

        /// <summary>
        /// Despite sharing the name of the overload above, this query filters only by company and
        /// Baja and does not look at IdMonedaCONTPAQi.
        /// </summary>
        public static DataTable ObtenerConIdCONTPAQ(int IdLicencia, int IdUsuario, int IdEmpresa)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT M.*, E.Nombre NombreEmpresa FROM Monedas M
                                                        JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa 
                                                        WHERE M.IdEmpresa = @IdEmpresa AND M.Baja = 0 
                                                        ORDER BY 1 DESC",
                                                        new Parametro[] { new Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa) });
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Obtener");
            }
            return dtMonedas;
        }

        /// <summary>
        /// Adds IdFormaPago by matching the currency key against FormasPago.ClaveSAT.
        /// </summary>
        public static DataTable ObtenerPorEmpresa(int IdLicencia, int IdUsuario, int IdEmpresa)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                // The LEFT JOIN keeps currencies with no matching payment form and reports
                // IdFormaPago as 0 for them; if several FormasPago rows share one ClaveSAT, that
                // currency appears once per match.
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT M.*, E.Nombre NombreEmpresa, ISNULL(IdFormaPago, 0 ) IdFormaPago FROM Monedas M 
                                                            JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa  
                                                            LEFT JOIN FormasPago FP ON FP.ClaveSAT = M.Clave
                                                            WHERE M.IdEmpresa = @IdEmpresa AND M.Baja = 0 
                                                            ORDER BY 1 DESC",
                                                        new Parametro[] { new Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa) });

            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Obtener");
            }
            return dtMonedas;
        }

        /// <summary>
        /// Same data as ObtenerPorEmpresa but with an explicit column list and a required
        /// payment-form match.
        /// </summary>
        public static DataTable ObtenerPorEmpresaVentaExpress(int IdLicencia, int IdUsuario, int IdEmpresa)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                // The inner JOIN on FormasPago drops any currency whose Clave has no matching
                // ClaveSAT, so IdFormaPago is never null here. With IdMoneda as the first listed
                // column, ORDER BY 1 DESC gives the newest ids first if ids grow.
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT 
																M.IdMoneda, M.IdMonedaCONTPAQi, E.IdEmpresa, E.Nombre NombreEmpresa,
																M.Clave, M.Descripcion, M.DescripcionPlural, M.ParaCobro, M.ParaCambio, IdFormaPago 
															FROM Monedas M 
                                                            JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa 
                                                            JOIN FormasPago FP ON FP.ClaveSAT = M.Clave
                                                            WHERE M.IdEmpresa = @IdEmpresa AND M.Baja = 0 
                                                            ORDER BY 1 DESC",
                                                        new Parametro[] { new Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa) });

            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Obtener");
            }
            return dtMonedas;
        }

        /// <summary>
        /// Filters on the ParaCobro flag: passing false lists the active currencies not marked for
        /// charging, not all currencies.
        /// </summary>
        public static DataTable ObtenerParaCobro(int IdLicencia, int IdUsuario, int IdEmpresa, bool ParaCobro)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                // The parameter array's order differs from the SQL, which works because the
                // parameters are matched by name.
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT M.*, E.Nombre NombreEmpresa FROM Monedas M 
                                                            JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa 
                                                            WHERE M.IdEmpresa = @IdEmpresa AND M.Baja = 0 AND ParaCobro = @ParaCobro
                                                            ORDER BY 1 DESC",
                                                        new Parametro[] { new Parametro("@ParaCobro", SqlDbType.Bit, ParaCobro),
                                                        new Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)});
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Obtener");
            }
            return dtMonedas;
        }
        #region CFDI 4.0
        /// <summary>
        /// Returns active currencies of any company whose Clave is in the given list; the list
        /// length sets how many placeholders the IN clause gets.
        /// </summary>
        public static DataTable ObtenerPorClave(int IdLicencia, int IdUsuario, List<string> ClavesMonedas)
        {
            DataTable dtMonedas = new DataTable();
            try
            {
                // An empty list is replaced by one empty key so the IN clause never becomes "IN
                // ()", which is invalid SQL; the result is then whatever rows have an empty Clave.
                // A null list throws on Count, which is caught, logged and returns an empty table.
                List<string> claves = ClavesMonedas.Count > 0 ? ClavesMonedas : new List<string> { string.Empty };
                List<string> nombresParametros = new List<string>();
                List<Parametro> parametros = new List<Parametro>();
                for (int i = 0; i < claves.Count; i++)
                {
                    // Only these generated names are spliced into the SQL text; the key values
                    // themselves travel as parameters. For ["MXN", "USD"], the names are @clave0
                    // and @clave1.
                    string nombre = "@clave" + i;
                    nombresParametros.Add(nombre);
                    // A null entry is sent as an empty string rather than DBNull, so it matches
                    // only rows whose Clave is empty.
                    parametros.Add(new Parametro(nombre, SqlDbType.NVarChar, claves[i] ?? string.Empty));
                }
                // The joined names form the IN list, so ["MXN", "USD"] yields "M.Clave IN
                // (@clave0, @clave1)" and the array passes both values in the same order.
                dtMonedas = ObtenerDTDesdeQuery(IdLicencia, @"SELECT 
																M.IdMoneda, M.IdMonedaCONTPAQi, E.IdEmpresa, E.Nombre NombreEmpresa,
																M.Clave, M.Descripcion, M.DescripcionPlural, M.ParaCobro, M.ParaCambio
															FROM Monedas M 
                                                            JOIN Empresas E ON E.IdEmpresa = M.IdEmpresa 
                                                            WHERE M.Clave IN (" + string.Join(", ", nombresParametros) + @") AND M.Baja = 0 
                                                            ORDER BY 1 DESC",
                                                            parametros.ToArray());
            }
            catch (Exception ex)
            {
                RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Monedas.Obtener");
            }
            return dtMonedas;
        }
        #endregion
        #endregion
    }
}

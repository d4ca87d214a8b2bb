/*
 * Stores and checks API credentials kept in the ApiKeys table. It validates a key against either
 * of its two secrets, checks per-key permissions by group or by group.method, meters usage per day
 * with a timestamped detail log, and manages keys and their permission assignments. Each method
 * runs one parameterized statement through Sql and keeps no state of its own, so the tables are
 * the only shared state. Usage written by IncrementarUso feeds the daily and monthly totals read
 * by ObtenerUsoPorLicencia and ObtenerApiKeysConUsoMensual. Exceptions are caught inside each
 * method and turned into null, zero, false or no result, and all methods but one log them through
 * Sql.RegistrarError.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class ApiKeys
    {
        /// <summary>
        /// Looks up an active key whose ApiKey matches and whose given secret equals either
        /// ApiSecret or ApiSecretAlt, so both stored secrets are accepted for the same key. A match
        /// yields the key's full row. An exception yields null, so callers should test for null as
        /// well as for zero rows.
        /// </summary>
        public static DataTable ValidarApiKey( string apiKey, string apiSecret)
        {
            // Stays null when the query throws, which separates a failed lookup from a key that
            // simply was not found.
            DataTable dtDatos = null;

            try
            {
                // The Activo = 1 condition excludes keys switched off by ModificarEstadoApiKey, so
                // a disabled key fails here even with correct credentials.
                dtDatos = Sql.ObtenerDTDesdeQuery(0, " SELECT A.*\r\n" +
                                                        "                        FROM ApiKeys A\r\n" +
                                                        "                        WHERE A.ApiKey = @ApiKey\r\n" +
                                                        "                            AND (A.ApiSecret = @ApiSecret OR A.ApiSecretAlt = @ApiSecret)\r\n" +
                                                        "                            AND A.Activo = 1\r\n" +
                                                        "                    ", new Sql.Parametro("@ApiKey", SqlDbType.NVarChar, apiKey),
                                                    new Sql.Parametro("@ApiSecret", SqlDbType.NVarChar, apiSecret));
            }
            catch (Exception ex)
            {
                // Licence and user are logged as 0 because the method receives neither.
                Sql.RegistrarError(0, 0, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }

            return dtDatos;
        }

        /// <summary>
        /// Fetches one key by id with no Activo filter, so inactive keys are returned too; the
        /// result is null on exception.
        /// </summary>
        public static DataTable ObtenerApiKey(int idApiKey)
        {
            DataTable dtDatos = null;

            try
            {
                dtDatos = Sql.ObtenerDTDesdeQuery(0, " SELECT A.*\r\n" +
                                                        "                        FROM ApiKeys A\r\n" +
                                                        "                        WHERE A.IdApiKey = @IdApiKey\r\n" +
                                                        "                    ", new Sql.Parametro("@IdApiKey", SqlDbType.Int, idApiKey));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }

            return dtDatos;
        }


        /// <summary>
        /// Adds Peso to today's usage counter for the key and records one detail row per call, both
        /// in a single batch. Example: a first call today with Peso 3 inserts Usos 3, and a later
        /// call with Peso 2 updates it to 5, leaving two detail rows.
        /// </summary>
        public static void IncrementarUso(int IdApiKey, string Grupo, string Metodo, int Peso)
        {

            try
            {
                // @Fecha is today's server date with the time cut off by CAST AS DATE, so all
                // calls on one day share a single UsoApiKey row. The detail insert instead uses
                // the full GETDATE() value to keep the exact time of each call.
                Sql.EjecutarQuery(0, "\r\n" +
                                        "                        DECLARE @IdUsoApiKey INT\r\n" +
                                        "                        DECLARE @Fecha DATETIME = CAST(GETDATE() AS DATE)\r\n" +
                                        "                        SELECT @IdUsoApiKey = IdUsoApiKey FROM UsoAPiKey WHERE IdApiKey = @IdApiKey AND Fecha = @Fecha\r\n" +
                                        "\r\n" +
                                        "                        IF @IdUsoApiKey IS NULL BEGIN\r\n" +
                                        "                            INSERT INTO UsoApiKey (IdApiKey, Fecha, Usos) VALUES (@IdApiKey, @Fecha, @Peso) \r\n" +
                                        "                        END ELSE BEGIN\r\n" +
                                        "                            UPDATE UsoApiKey SET Usos = (Usos + @Peso) WHERE IdUsoApiKey = @IdUsoApiKey\r\n" +
                                        "                        END\r\n" +
                                        "\r\n" +
                                        "                        INSERT INTO UsoApiKeyDetalle (IdApiKey, Fecha, Grupo, Metodo, Peso)\r\n" +
                                        "                            VALUES (@IdApiKey, GETDATE(), @Grupo, @Metodo, @Peso)\r\n" +
                                        "                    ", new Sql.Parametro("@IdApiKey", SqlDbType.Int, IdApiKey), new Sql.Parametro("@Grupo", SqlDbType.NVarChar, Grupo),
                                                            new Sql.Parametro("@Metodo", SqlDbType.NVarChar, Metodo), new Sql.Parametro("@Peso", SqlDbType.Int, Peso));

            }
            catch (Exception ex)
            {
                // Failures are only logged, so the caller cannot tell whether the usage was
                // counted.
                Sql.RegistrarError(0, 0, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }
        }

        /// <summary>
        /// Sums the Usos of every key that belongs to the licence, through the join on IdApiKey,
        /// for today and for the current calendar month.
        /// </summary>
        public static (int UsoDiario, int UsoMensual) ObtenerUsoPorLicencia(int IdLicencia)
        {
            // Both totals stay 0 if the query throws or returns no row, so an error reads the same
            // as no usage.
            int usoDiario = 0, usoMensual = 0;

            try
            {
                // Each subquery is an aggregate with no GROUP BY, so it yields exactly one row,
                // and ISNULL turns a sum over no rows into 0. The comma cross-joins the two
                // subqueries into one row holding both columns. The monthly total matches MONTH
                // and YEAR of the server date, so it counts only days of the current calendar
                // month.
                DataTable dtDatos = Sql.ObtenerDTDesdeQuery(0, " \r\n" +
                                                                    "                    SELECT * FROM (\r\n" +
                                                                    "                        SELECT ISNULL(SUM(Usos), 0) AS UsoMensual \r\n" +
                                                                    "                        FROM UsoApiKey U\r\n" +
                                                                    "                            INNER JOIN ApiKeys A ON A.IdApiKey = U.IdApiKey\r\n" +
                                                                    "                        WHERE IdLicencia = @IdLicencia\r\n" +
                                                                    "                            AND MONTH(Fecha) = MONTH(GETDATE()) AND YEAR(Fecha) = YEAR(GETDATE())\r\n" +
                                                                    "                    ) Mes,(\r\n" +
                                                                    "                        SELECT ISNULL(SUM(Usos), 0) AS UsoDiario \r\n" +
                                                                    "                        FROM UsoApiKey U\r\n" +
                                                                    "                            INNER JOIN ApiKeys A ON A.IdApiKey = U.IdApiKey\r\n" +
                                                                    "                        WHERE IdLicencia = @IdLicencia\r\n" +
                                                                    "                            AND Fecha = CAST(GETDATE() AS DATE)\r\n" +
                                                                    "                    ) Dia", new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia));

                if (dtDatos.Rows.Count > 0)
                {
                    // The column names come from the aliases UsoDiario and UsoMensual in the query
                    // above.
                    usoDiario = Convert.ToInt32(dtDatos.Rows[0]["UsoDiario"]);
                    usoMensual = Convert.ToInt32(dtDatos.Rows[0]["UsoMensual"]);
                }

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }

            return (usoDiario, usoMensual);
        }

        /// <summary>
        /// Grants access only when the key has a detail row linked to a permission whose Permiso
        /// text equals Grupo exactly. A method-level permission such as Grupo.Metodo does not count
        /// here.
        /// </summary>
        public static bool ValidarPermisoGrupoApi(int IdApiKey, string Grupo)
        {
            // This default is returned only when the query throws; a successful query returns
            // directly from inside the try.
            bool permitido = false;
            try
            {
                DataTable dtDatos = Sql.ObtenerDTDesdeQuery(0, "\r\n" +
                                                                "                        SELECT IdDetallePermisoApiKey \r\n" +
                                                                "                        FROM DetallePermisosApiKeys D\r\n" +
                                                                "                            INNER JOIN PermisosApiKeys P ON P.IdPermisoApiKey = D.IdPermisoApiKey\r\n" +
                                                                "                        WHERE D.IdApiKey = @IdApiKey\r\n" +
                                                                "                            AND P.Permiso = @Permiso\r\n" +
                                                                "                    ", new Sql.Parametro("@IdApiKey", SqlDbType.Int, IdApiKey), new Sql.Parametro("@Permiso", SqlDbType.NVarChar, Grupo));

                // Any positive number of matching rows counts as permitted, so duplicate
                // assignments give the same result.
                return dtDatos.Rows.Count > 0;

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, 0, ex.Message, ex.ToString(), "ApiKeys.cs");

                permitido = false;
            }

            return permitido;
        }

        /// <summary>
        /// Builds the text Grupo.Metodo and accepts either that exact permission or the whole-group
        /// permission. Example: Grupo "A" with Metodo "B" is permitted by a Permiso of "A.B" or of
        /// "A", but not by "A.C".
        /// </summary>
        public static bool ValidarPermisoGrupoMetodoApi(int IdApiKey, string Grupo, string Metodo)
        {
            bool permitido = false;

            try
            {
                string permiso = $"{Grupo}.{Metodo}";
                DataTable dtDatos = Sql.ObtenerDTDesdeQuery(0, "\r\n" +
                                                                "                        SELECT IdDetallePermisoApiKey \r\n" +
                                                                "                        FROM DetallePermisosApiKeys D\r\n" +
                                                                "                            INNER JOIN PermisosApiKeys P ON P.IdPermisoApiKey = D.IdPermisoApiKey\r\n" +
                                                                "                        WHERE D.IdApiKey = @IdApiKey\r\n" +
                                                                "                            AND (P.Permiso = @Permiso OR P.Permiso = @Grupo)\r\n" +
                                                                "                    ", new Sql.Parametro("@IdApiKey", SqlDbType.Int, IdApiKey), new Sql.Parametro("@Grupo", SqlDbType.NVarChar, Grupo),
                                                                new Sql.Parametro("@Permiso", SqlDbType.NVarChar, permiso));

                return dtDatos.Rows.Count > 0;

            }
            catch
            {
                // This catch logs nothing; any exception simply denies the permission.
                permitido = false;
            }

            return permitido;
        }

        /// <summary>
        /// Lists every key of the licence, active or not, with all columns including both secrets;
        /// the result is null on exception.
        /// </summary>
        public static DataTable ObtenerApiKeys(int idLicencia)
        {
            DataTable dtDatos = null;
            
            try
            {
                dtDatos = Sql.ObtenerDTDesdeQuery(0, " SELECT A.*\r\n" +
                                                        "                        FROM ApiKeys A\r\n" +
                                                        "                        WHERE A.IdLicencia = @IdLicencia", new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia));
            }
            catch (Exception ex)
            { 
                // Passes the licence id to the error log, where the single-key lookups pass 0.
                Sql.RegistrarError(idLicencia, 0, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }

            return dtDatos;
        }

        /// <summary>
        /// Returns each key of the licence with UsoEnMes, the sum of this calendar month's daily
        /// Usos. The month condition sits in the ON clause of the LEFT JOIN, so keys with no usage
        /// this month still appear, with 0 from ISNULL.
        /// </summary>
        public static DataTable ObtenerApiKeysConUsoMensual(int idLicencia)
        {
            DataTable dtDatos = null;

            try
            {
                // The select uses A.* together with GROUP BY, so every ApiKeys column must appear
                // in the GROUP BY list. SQL Server rejects the query if a column is added to the
                // table but not to this list.
                dtDatos = Sql.ObtenerDTDesdeQuery(0, " SELECT A.*, \r\n" +
                                                       "\t                    ISNULL(SUM(U.Usos),0) AS UsoEnMes\r\n" +
                                                       "                    FROM ApiKeys A\r\n" +
                                                       "\t                    LEFT JOIN UsoApiKey U ON U.IdApiKey = A.IdApiKey AND MONTH(U.Fecha) = MONTH(GETDATE()) AND YEAR(U.Fecha) = YEAR(GETDATE())\r\n" +
                                                       "                    WHERE A.IdLicencia = @IdLicencia\r\n" +
                                                       "                    GROUP BY A.IdApiKey, A.IdLicencia, A.Nombre, A.ApiKey, A.ApiSecret, A.ApiSecretAlt, A.IdUsuarioAlta,\r\n" +
                                                       "\t                    A.FechaHoraAlta, A.MaxDiario, A.MaxMes, A.Activo", new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, 0, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }

            return dtDatos;
        }

        /// <summary>
        /// Returns the IdApiKey of the key with this name in the licence, or 0. The idUsuario
        /// argument is used only for the error log.
        /// </summary>
        public static int ExisteApiKeyPorNombre(int idLicencia, int idUsuario, string nombre)
        {
            try
            {
                // When no row matches, the scalar comes back empty and the method still ends in 0,
                // either from converting null or through the catch.
                return Convert.ToInt32(
                            Sql.ObtenerEscalar(0, "SELECT ISNULL(IdApiKey, 0) AS IdApiKey FROM ApiKeys WHERE IdLicencia = @IdLicencia AND Nombre = @Nombre",
                            CommandType.Text, new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                            new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre))
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }

            return 0;
        }

        /// <summary>
        /// Inserts a new key that is always active, stamped with the server time and with idUsuario
        /// as its creator; MaxDiario and MaxMes are stored as given. No name check happens here,
        /// since ExisteApiKeyPorNombre is the lookup for that.
        /// </summary>
        public static void AgregarApiKey(int idLicencia, int idUsuario, string nombre, string apiKey, string apiSecret, string apiSecretAlt, int maxDiario, int maxMes)
        {
            try
            {
                Sql.EjecutarQuery(0, "\r\n" +
                                        "                        INSERT INTO ApiKeys(IdLicencia, Nombre, ApiKey, ApiSecret, ApiSecretAlt, IdUsuarioAlta, FechaHoraAlta, MaxDiario, MaxMes, Activo)\r\n" +
                                        "                            VALUES(@IdLicencia, @Nombre, @ApiKey, @ApiSecret, @ApiSecretAlt, @IdUsuarioAlta, GETDATE(), @MaxDiario, @MaxMes, 1)\r\n" +
                                        "                    ", new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                                                            new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                                                            new Sql.Parametro("@ApiKey", SqlDbType.NVarChar, apiKey),
                                                            new Sql.Parametro("@ApiSecret", SqlDbType.NVarChar, apiSecret),
                                                            new Sql.Parametro("@ApiSecretAlt", SqlDbType.NVarChar, apiSecretAlt),
                                                            new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuario),
                                                            new Sql.Parametro("@MaxDiario", SqlDbType.Int, maxDiario),
                                                            new Sql.Parametro("@MaxMes", SqlDbType.Int, maxMes)
                );
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller gets no signal that the insert failed.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }
        }

        /// <summary>
        /// Changes only the name and both secrets of the key chosen by idApiKey; the ApiKey value,
        /// the limits and Activo keep their values. idLicencia and idUsuario are used only for
        /// error logging and are not part of the WHERE clause.
        /// </summary>
        public static void ModificarApiKey(int idLicencia, int idUsuario, int idApiKey, string nombre, string apiSecret, string apiSecretAlt)
        {
            try
            {
                Sql.EjecutarQuery(0, "\r\n" +
                                        "                        UPDATE ApiKeys SET \r\n" +
                                        "                            Nombre = @Nombre, \r\n" +
                                        "                            ApiSecret = @ApiSecret, \r\n" +
                                        "                            ApiSecretAlt = @ApiSecretAlt\r\n" +
                                        "                        WHERE IdApiKey = @IdApiKey\r\n" +
                                        "                    ", new Sql.Parametro("@IdApiKey", SqlDbType.Int, idApiKey),
                                                            new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                                                            new Sql.Parametro("@ApiSecret", SqlDbType.NVarChar, apiSecret),
                                                            new Sql.Parametro("@ApiSecretAlt", SqlDbType.NVarChar, apiSecretAlt)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }
        }

        /// <summary>
        /// Sets Activo. A value of false makes ValidarApiKey stop matching the key, while its usage
        /// and permission rows are kept.
        /// </summary>
        public static void ModificarEstadoApiKey(int idLicencia, int idUsuario, int idApiKey, bool activo)
        {
            try
            {
                Sql.EjecutarQuery(0, "\r\n" +
                                        "                        UPDATE ApiKeys SET \r\n" +
                                        "                            Activo = @Activo\r\n" +
                                        "                        WHERE IdApiKey = @IdApiKey\r\n" +
                                        "                    ", new Sql.Parametro("@IdApiKey", SqlDbType.Int, idApiKey),
                                                            new Sql.Parametro("@Activo", SqlDbType.Bit, activo)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }
        }

        /// <summary>
        /// Lists every visible permission in Orden order. TienePermiso is 1 when the key holds the
        /// permission and 0 otherwise, and the detail id is included, or NULL when the key lacks
        /// it.
        /// </summary>
        public static DataTable ObtenerPermisosApiKey(int idLicencia, int idUsuario, int idApiKey)
        {
            DataTable dtDatos = null;
            
            try
            {
                // The IdApiKey test is in the ON clause of the LEFT JOIN rather than in WHERE, so
                // permissions the key lacks still appear as rows with TienePermiso 0.
                dtDatos = Sql.ObtenerDTDesdeQuery(0, "  SELECT \r\n" +
                                                     "                            P.*,\r\n" +
                                                     "\t                        CASE WHEN IdDetallePermisoApiKey IS NOT NULL THEN 1 ELSE 0 END AS TienePermiso, \r\n" +
                                                     "\t                        D.IdDetallePermisoApiKey\r\n" +
                                                     "                        FROM PermisosApiKeys P\r\n" +
                                                     "                            LEFT JOIN DetallePermisosApiKeys D ON D.IdPermisoApiKey = P.IdPermisoApiKey AND D.IdApiKey = @IdApiKey\r\n" +
                                                     "                        WHERE P.Visible = 1 \r\n" +
                                                     "                        ORDER BY P.Orden\r\n" +
                                                     "                    ", new Sql.Parametro("@IdApiKey", SqlDbType.Int, idApiKey)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }

            return dtDatos;
        }

        /// <summary>
        /// Removes every permission assignment of the key. Afterwards both permission checks return
        /// false for it until AgregarPermisoApiKey adds rows again.
        /// </summary>
        public static void EliminarPermisosApiKey(int idLicencia, int idUsuario, int idApiKey)
        {
            try
            {
                Sql.EjecutarQuery(0, "\r\n" +
                                        "                        DELETE FROM DetallePermisosApiKeys WHERE IdApiKey = @IdApiKey\r\n" +
                                        "                    ", new Sql.Parametro("@IdApiKey", SqlDbType.Int, idApiKey)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }
        }

        /// <summary>
        /// Adds one assignment row linking the key to a permission id; no check for an existing
        /// pair is made here.
        /// </summary>
        public static void AgregarPermisoApiKey(int idLicencia, int idUsuario, int idApiKey, int idPermisoApiKey)
        {
            try
            {
                Sql.EjecutarQuery(0, "\r\n" +
                                        "                        INSERT INTO DetallePermisosApiKeys (IdApiKey, IdPermisoApiKey) VALUES (@IdApiKey, @IdPermisoApiKey)\r\n" +
                                        "                    ", new Sql.Parametro("@IdApiKey", SqlDbType.Int, idApiKey),
                                                            new Sql.Parametro("@IdPermisoApiKey", SqlDbType.Int, idPermisoApiKey)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message,
                    ex.ToString(), "ApiKeys.cs");
            }
        }
    }
}

/*
 * Wraps the database work for characteristics: adding, modifying, retiring, checking whether one
 * exists, recording an external id and a sent flag, and reading rows from the vwCaracteristicas
 * view. Every method passes idLicencia to each Sql helper call, and the stored procedure calls
 * also receive idUsuario. Writes go through stored procedures, while reads use parameterized SQL
 * text against the view. Each method catches exceptions from its own work, hands the message and
 * full text to Sql.RegistrarError, and then returns a fallback value (false, 0 or a table), so
 * callers must check that value to detect failure. The class keeps no state between calls.
 */
using IxdeRex.Entidades;
using System;
using System.Data;

namespace IxdeRex
{
    public static class Caracteristicas
    {
        /// <summary>
        /// Este metodo es para agregar una caracteristica
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdTipoCaracteristica"></param>
        /// <param name="ClaveCaracteristica"></param>
        /// <param name="DescripcionCaracteristica"></param>
        public static bool AgregarCaracteristica(int idLicencia, int idUsuario, int IdTipoCaracteristica, string ClaveCaracteristica, string DescripcionCaracteristica)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                DTResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCaracteristica",
                        new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                        new Sql.Parametro("@ClaveCaracteristica", SqlDbType.NVarChar, ClaveCaracteristica),
                        new Sql.Parametro("@DescripcionCaracteristica", SqlDbType.NVarChar, DescripcionCaracteristica),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // Success here means the procedure returned at least one row. A procedure that
                // returned no result set would give false, the same answer as an error.
                if (DTResultado.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The error is logged with the user and the file name and then reported as false,
                // so the caller cannot tell a failure apart from an empty result.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
                return false;
            }
        }
        /// <summary>
        /// Makes the same procedure call as AgregarCaracteristica but returns the new key, read
        /// from the IdCaracteristica column of the first row. A result of 0 means either no row
        /// came back or an error was logged.
        /// </summary>
        public static int AgregarCaracteristicaRetId(int idLicencia, int idUsuario, int IdTipoCaracteristica, string ClaveCaracteristica, string DescripcionCaracteristica)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                DTResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCaracteristica",
                        new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                        new Sql.Parametro("@ClaveCaracteristica", SqlDbType.NVarChar, ClaveCaracteristica),
                        new Sql.Parametro("@DescripcionCaracteristica", SqlDbType.NVarChar, DescripcionCaracteristica),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // If the column is missing, DataRow throws, and if it holds DBNull,
                // Convert.ToInt32 throws. In both cases the catch below turns the exception into
                // 0.
                if (DTResultado.Rows.Count > 0)
                    return Convert.ToInt32(DTResultado.Rows[0]["IdCaracteristica"]);
                else
                    return 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
                return 0;
            }
        }
        /// <summary>
        /// Returns the procedure's table unchanged, so the caller can read any column it produces,
        /// not only the id.
        /// </summary>
        public static DataTable AgregarCaracteristicaRetDt(int idLicencia, int idUsuario, int IdTipoCaracteristica, string ClaveCaracteristica, string DescripcionCaracteristica)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                DTResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCaracteristica",
                        new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                        new Sql.Parametro("@ClaveCaracteristica", SqlDbType.NVarChar, ClaveCaracteristica),
                        new Sql.Parametro("@DescripcionCaracteristica", SqlDbType.NVarChar, DescripcionCaracteristica),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
            }
            // If an exception occurred, the assignment never happened, so the caller gets the
            // empty table created at the start, which has no columns and no rows.
            return DTResultado;
        }

        public static bool ModificarCaracteristica(int idLicencia, int idUsuario, int IdCaracteristica, int IdTipoCaracteristica, string ClaveCaracteristica, string DescripcionCaracteristica)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarCaracteristica",
                        new Sql.Parametro("@IdCaracteristica", SqlDbType.Int, IdCaracteristica),
                        new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                        new Sql.Parametro("@ClaveCaracteristica", SqlDbType.NVarChar, ClaveCaracteristica),
                        new Sql.Parametro("@DescripcionCaracteristica", SqlDbType.NVarChar, DescripcionCaracteristica),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // True only means the procedure ran without throwing. It does not check whether
                // any row matched IdCaracteristica.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
                return false;
            }
        }
        /// <summary>
        /// Sends IdCaracteristicaCONTPAQ together with IdCaracteristica in one procedure call. It
        /// returns true unless that call threw.
        /// </summary>
        public static bool ActualizarIdCaracteristicaCONTPAQ(int idLicencia, int idUsuario, int IdCaracteristica, int IdCaracteristicaCONTPAQ)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarIdTipoCaracteristicaCONTPAQ",
                        new Sql.Parametro("@IdCaracteristica", SqlDbType.Int, IdCaracteristica),
                        new Sql.Parametro("@IdCaracteristicaCONTPAQ", SqlDbType.Int, IdCaracteristicaCONTPAQ),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // As in ModificarCaracteristica, success is not confirmed by an affected-row
                // count.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");
                return false;
            }
        }
        public static bool BajaCaracteristica(int idLicencia, int idUsuario, int IdCaracteristica)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                // Retires one characteristic by its id. The list queries below only return rows
                // with Baja = 0.
                Sql.EjecutarSP(idLicencia, "BajaCaracteristica",
                        new Sql.Parametro("@IdCaracteristica", SqlDbType.Int, IdCaracteristica),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
                return false;
            }
        }
        public static bool BajaCaracteristicaPorTipo(int idLicencia, int idUsuario, int IdTipoCaracteristica)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                // Acts on a whole type in one call, keyed by IdTipoCaracteristica rather than by a
                // single characteristic id.
                Sql.EjecutarSP(idLicencia, "BajaCaracteristicaPorTipo",
                        new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
                return false;
            }
        }
        /// <summary>
        /// Valor is sent either as the key or as the description, depending on ValidaPor. Both
        /// procedures also receive IdTipoCaracteristica, so the check is made within one type.
        /// </summary>
        public static bool ExisteCaracteristica(int idLicencia, int idUsuario, int IdTipoCaracteristica, EValidaCaracteristicaPor ValidaPor, string Valor)
        {
            DataTable DTResultado = new DataTable();
            bool Resultado = false;
            try
            {
                // A ValidaPor value other than Clave or Descripcion matches no case, so no query
                // runs and Resultado stays false.
                switch (ValidaPor)
                {
                    case EValidaCaracteristicaPor.Clave:
                        // Convert.ToBoolean maps a bit or any nonzero number to true and a null
                        // reference to false. A DBNull value throws and lands in the catch.
                        Resultado = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteCaracteristicaPorClave", CommandType.StoredProcedure,
                            new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                            new Sql.Parametro("@ClaveCaracteristica", SqlDbType.NVarChar, Valor),
                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)));
                        break;
                    case EValidaCaracteristicaPor.Descripcion:
                        Resultado = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteCaracteristicaPorDescripcion", CommandType.StoredProcedure,
                            new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                            new Sql.Parametro("@DescripcionCaracteristica", SqlDbType.NVarChar, Valor),
                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Resultado is still false here, so a failed check reads the same as "does not
                // exist".
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
            }
            return Resultado;
        }
        public static bool MarcarCaracteristicaEnviadoACONTPAQ(int idLicencia, int idUsuario, int IdCaracteristica, int IdCaracteristicaCONTPAQ, bool EnviadoACONTPAQ)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                // EnviadoACONTPAQ is passed as a bit exactly as given, true or false, together
                // with both ids.
                Sql.EjecutarSP(idLicencia, "MarcarCaracteristicaEnviadoACONTPAQ",
                        new Sql.Parametro("@IdCaracteristica", SqlDbType.Int, IdCaracteristica),
                        new Sql.Parametro("@IdCaracteristicaCONTPAQ", SqlDbType.Int, IdCaracteristicaCONTPAQ),
                        new Sql.Parametro("@EnviadoACONTPAQ", SqlDbType.Bit, EnviadoACONTPAQ),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
                return false;
            }
        }
        /// <summary>
        /// Lists characteristics with Baja = 0, either for one company or, when the role holds the
        /// ConsultarInfoTodasEmpresasWeb web permission, for all companies.
        /// </summary>
        public static DataTable ObtenerCaracteristicas(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                // The permission check runs inside the try block, so if it throws, the error is
                // logged and the caller receives an empty table.
                bool CargarTodas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (CargarTodas)
                    IdEmpresa = 0;
                // When @IdEmpresa is 0, the CASE yields the row's own ISNULL(IdEmpresa,0), so
                // every row with Baja = 0 passes. When @IdEmpresa is 5, only rows whose IdEmpresa
                // is 5 pass, and rows with a NULL IdEmpresa, which read as 0, are left out.
                DTResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCaracteristicas WHERE Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
            }
            return DTResultado;
        }
        /// <summary>
        /// This overload takes no role and makes no permission check, so the caller decides the
        /// scope. Passing IdEmpresa 0 returns every row with Baja = 0, and any other value filters
        /// the same way as the query above.
        /// </summary>
        public static DataTable ObtenerCaracteristicas(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                DTResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCaracteristicas WHERE Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
            }
            return DTResultado;
        }
        public static DataTable ObtenerCaracteristicasPorClaveYDescripcion(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, string ClaveCaracteristica, string DescripcionCaracteristica)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                // The same permission check as in ObtenerCaracteristicas decides whether IdEmpresa
                // is replaced by 0 before the query runs.
                bool CargarTodas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (CargarTodas)
                    IdEmpresa = 0;
                // Company, key and description are all compared with plain equality and no ISNULL.
                // A row with NULL in any of these three columns never matches.
                DTResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCaracteristicas WHERE Baja = 0 AND IdEmpresa = @IdEmpresa AND ClaveCaracteristica = @ClaveCaracteristica AND DescripcionCaracteristica = @DescripcionCaracteristica"
                        ,new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                        ,new Sql.Parametro("@ClaveCaracteristica", SqlDbType.NVarChar, ClaveCaracteristica)
                        ,new Sql.Parametro("@DescripcionCaracteristica", SqlDbType.NVarChar, DescripcionCaracteristica));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
            }
            return DTResultado;
        }
        public static DataTable ObtenerCaracteristica(int idLicencia, int idUsuario, int IdCaracteristica)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                // Reads one row by id with no Baja filter, so a retired characteristic is still
                // returned. An empty table means either no such id or a logged error.
                DTResultado = Sql.ObtenerDTDesdeQuery(idLicencia,"SELECT * FROM vwCaracteristicas WHERE IdCaracteristica = @IdCaracteristica", new Sql.Parametro("@IdCaracteristica", SqlDbType.Int, IdCaracteristica));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
            }
            return DTResultado;
        }
        public static DataTable ObtenerCaracteristicasPorIdTipoCaracteristica(int idLicencia, int idUsuario, int IdTipoCaracteristica)
        {
            DataTable DTResultado = new DataTable();
            try
            {
                // Has no Baja filter, so the table includes retired characteristics of the type as
                // well as active ones.
                DTResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCaracteristicas WHERE IdTipoCaracteristica = @IdTipoCaracteristica", new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica));
            }
            catch (Exception ex)
            {
                // An empty table is returned both when the type has no rows and when the query
                // failed, and only the error log tells these two cases apart.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Caracteristicas.cs");
            }
            return DTResultado;
        }
    }
}

/*
 * Static data-access helpers for characteristic-type records. Each method runs one stored
 * procedure or parameterized query through Sql. Any exception is caught and logged with
 * RegistrarError, tagged with the license, user and file name. The method then returns a fallback
 * instead of throwing: false, 0, or the empty DataTable created at its start. The three Agregar
 * variants call the same procedure and differ only in how they report the result. Reads go through
 * the vwTiposCaracteristicas view, and two of them first check a web permission that can widen the
 * company filter to every company.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposCaracteristicas
    {
        /// <summary>
        /// Success here means the procedure returned at least one row, so a run that returns no
        /// result rows reads as false even though nothing threw, just like a logged failure.
        /// </summary>
        public static bool AgregarTipoCaracteristica(int idLicencia, int idUsuario, string TipoCaracteristica, int IdEmpresa)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoCaracteristica",
                    new Sql.Parametro("@TipoCaracteristica", SqlDbType.NVarChar, TipoCaracteristica),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                if (dtr.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");

                return false;
            }
        }

        /// <summary>
        /// Returns the IdTipoCaracteristica column of the first returned row, or 0 when there are
        /// no rows or anything fails. Convert.ToInt32 throws on DBNull and a missing column throws
        /// on lookup; both are caught, logged and turned into 0, so callers should treat 0 as "no
        /// id".
        /// </summary>
        public static int AgregarTipoCaracteristicaRetId(int idLicencia, int idUsuario, string TipoCaracteristica, int IdEmpresa)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoCaracteristica",
                    new Sql.Parametro("@TipoCaracteristica", SqlDbType.NVarChar, TipoCaracteristica),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                if (dtr.Rows.Count > 0)
                    return Convert.ToInt32(dtr.Rows[0]["IdTipoCaracteristica"]);
                else
                    return 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");

                return 0;
            }
        }

        /// <summary>
        /// Hands back the procedure's table unchanged. If the call throws, the freshly created
        /// DataTable with no columns or rows is returned, so callers must check Rows.Count before
        /// reading Rows[0].
        /// </summary>
        public static DataTable AgregarTipoCaracteristicaRetDt(int idLicencia, int idUsuario, string TipoCaracteristica, int IdEmpresa)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoCaracteristica",
                    new Sql.Parametro("@TipoCaracteristica", SqlDbType.NVarChar, TipoCaracteristica),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");
            }
            return dtr;
        }

        /// <summary>
        /// True only means EjecutarSP did not throw; no row count or result is checked, so an id
        /// that matches nothing still returns true.
        /// </summary>
        public static bool ModificarTipoCaracteristica(int idLicencia, int idUsuario, int IdTipoCaracteristica, string TipoCaracteristica, int IdEmpresa)
        {
            DataTable dtr = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarTipoCaracteristica",
                    new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                    new Sql.Parametro("@TipoCaracteristica", SqlDbType.NVarChar, TipoCaracteristica),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");

                return false;
            }
        }

        /// <summary>
        /// Same contract as the modify method: true whenever the procedure ran without an
        /// exception, whatever it changed.
        /// </summary>
        public static bool BajaTipoCaracteristica(int idLicencia, int idUsuario, int IdTipoCaracteristica)
        {
            DataTable dtr = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaTipoCaracteristica",
                    new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");

                return false;
            }
        }

        /// <summary>
        /// The scalar is converted with Convert.ToBoolean, so a numeric 1 becomes true and 0
        /// becomes false. A DBNull result throws InvalidCastException, which is caught and returns
        /// false, so "does not exist" and "lookup failed" look the same to the caller.
        /// </summary>
        public static bool ExisteTipoCaracteristica(int idLicencia, int idUsuario, string TipoCaracteristica, int IdEmpresa)
        {
            DataTable dtr = new DataTable();
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteTipoCaracteristica", CommandType.StoredProcedure,
                    new Sql.Parametro("@TipoCaracteristica", SqlDbType.NVarChar, TipoCaracteristica),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");

                return false;
            }
        }

        /// <summary>
        /// Sends the external id and the flag together in one procedure call; the flag goes as a
        /// Bit parameter. True means only that no exception occurred.
        /// </summary>
        public static bool MarcarTipoCaracteristicaEnviadoACONTPAQ(int idLicencia, int idUsuario, int IdTipoCaracteristica, int IdTipoCaracteristicaCONTPAQ, bool EnviadoACONTPAQ)
        {
            DataTable dtr = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarTipoCaracteristicaEnviadoACONTPAQ",
                    new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                    new Sql.Parametro("@IdTipoCaracteristicaCONTPAQ", SqlDbType.Int, IdTipoCaracteristicaCONTPAQ),
                    new Sql.Parametro("@EnviadoACONTPAQ", SqlDbType.Bit, EnviadoACONTPAQ),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");

                return false;
            }
        }

        /// <summary>
        /// Like the marking method but sends only the external id, without touching the flag
        /// parameter. Success is again just the absence of an exception.
        /// </summary>
        public static bool ActualizarIdTipoCaracteristicaCONTPAQ(int idLicencia, int idUsuario, int IdTipoCaracteristica, int IdTipoCaracteristicaCONTPAQ)
        {
            DataTable dtr = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarIdTipoCaracteristicaCONTPAQ",
                    new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica),
                    new Sql.Parametro("@IdTipoCaracteristicaCONTPAQ", SqlDbType.Int, IdTipoCaracteristicaCONTPAQ),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");

                return false;
            }
        }

        /// <summary>
        /// When the role has the all-companies permission, IdEmpresa is overwritten with 0, which
        /// the query below treats as "no company filter". If the permission check itself throws,
        /// the catch returns the empty table.
        /// </summary>
        public static DataTable ObtenerTiposCaracteristicas(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dtr = new DataTable();
            try
            {
                var permiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");

                if (permiso)
                    IdEmpresa = 0;

                // With @IdEmpresa = 0 the CASE compares ISNULL(IdEmpresa,0) with itself, so every
                // row with Baja = 0 passes, including rows whose IdEmpresa is null. With
                // @IdEmpresa = 5 only rows whose company is 5 pass; a null company becomes 0 and
                // is excluded.
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposCaracteristicas WHERE Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");
            }
            return dtr;
        }

        /// <summary>
        /// Same query without the permission check, so a caller passing IdEmpresa 0 gets every
        /// company's non-removed rows.
        /// </summary>
        public static DataTable ObtenerTiposCaracteristicas(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposCaracteristicas WHERE Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");
            }
            return dtr;
        }

        public static DataTable ObtenerTipoCaracteristicaPorTipo(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, string TipoCaracteristica)
        {
            DataTable dtr = new DataTable();
            try
            {
                var permiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");

                if (permiso)
                    IdEmpresa = 0;

                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposCaracteristicas WHERE TipoCaracteristica = @TipoCaracteristica AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@TipoCaracteristica", SqlDbType.NVarChar, TipoCaracteristica),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");
            }
            return dtr;
        }

        /// <summary>
        /// No Baja filter, so a record flagged as removed is still returned when looked up by its
        /// id.
        /// </summary>
        public static DataTable ObtenerTipoCaracteristica(int idLicencia, int idUsuario, int IdTipoCaracteristica)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposCaracteristicas WHERE IdTipoCaracteristica = @IdTipoCaracteristica",
                    new Sql.Parametro("@IdTipoCaracteristica", SqlDbType.Int, IdTipoCaracteristica));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposCaracteristicas.cs");
            }
            return dtr;
        }
    }
}

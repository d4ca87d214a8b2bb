/*
 * Reads and writes company configuration values. The three Agregar methods call the same stored
 * procedure, AgregarConfiguracionEmpresa, and differ only in how they report its result: a bool,
 * the new id or the raw table. The Obtener methods query the view vwConfiguracionesEmpresas. Every
 * method catches its own exceptions, logs them through Sql.RegistrarError with the caller's
 * licence and user, and returns false, 0 or an empty table instead of throwing. Most reads share
 * one company filter in which an IdEmpresa of 0 means every company.
 */
using System.Data;
using System;

namespace IxdeRex
{
    public static class ConfiguracionesEmpresas
    {

        /// <summary>
        /// Success means the procedure returned at least one row. A null result, an empty result
        /// and an exception all give false, so callers cannot tell a failed call from an empty
        /// reply.
        /// </summary>
        public static bool AgregarConfiguracionEmpresa(int idLicencia, int idUsuario, int IdEmpresa, int IdConfiguracion, string Valor)
        {

            DataTable dtResultado = new DataTable();
            try
            {
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionEmpresa", new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa), new Sql.Parametro("@IdConfiguracion", System.Data.SqlDbType.Int, IdConfiguracion), new Sql.Parametro("@Valor", System.Data.SqlDbType.NVarChar, Valor), new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario) });

                if (dtResultado != null && dtResultado.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesEmpresas.cs");
                return false;
            }
        }

        public static int AgregarConfiguracionEmpresaRetId(int idLicencia, int idUsuario, int IdEmpresa, int IdConfiguracion, string Valor)
        {

            DataTable dtResultado = new DataTable();
            int IdConfiguracionEmpresa = 0;

            try
            {
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionEmpresa", new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa), new Sql.Parametro("@IdConfiguracion", System.Data.SqlDbType.Int, IdConfiguracion), new Sql.Parametro("@Valor", System.Data.SqlDbType.NVarChar, Valor), new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario) });

                // The id comes from the IdConfiguracionEmpresa column of the first returned row.
                // It stays 0 when nothing came back or the call threw, and a DBNull in that column
                // also makes Convert.ToInt32 throw, ending as 0 after logging.
                if (dtResultado != null && dtResultado.Rows.Count > 0)
                    IdConfiguracionEmpresa = Convert.ToInt32(dtResultado.Rows[0]["IdConfiguracionEmpresa"]);
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesEmpresas.cs");
            }

            return IdConfiguracionEmpresa;
        }


        /// <summary>
        /// Returns the procedure's table unchanged. On an exception the empty table created up
        /// front is returned, so callers should check Rows.Count before reading.
        /// </summary>
        public static DataTable AgregarConfiguracionEmpresaRetDt(int idLicencia, int idUsuario, int IdEmpresa, int IdConfiguracion, string Valor)
        {

            DataTable dtResultado = new DataTable();

            try
            {
                dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionEmpresa", new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa), new Sql.Parametro("@IdConfiguracion", System.Data.SqlDbType.Int, IdConfiguracion), new Sql.Parametro("@Valor", System.Data.SqlDbType.NVarChar, Valor), new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario) });

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesEmpresas.cs");
            }

            return dtResultado;
        }


        public static DataTable ObtenerConfiguracionEmpresa(int idLicencia, int idUsuario, int IdConfiguracionEmpresa)
        {

            DataTable dtResultado = new DataTable();
            try
            {
                // Zero rows means either no such id or a failed query, since errors are logged
                // here and not rethrown.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesEmpresas WHERE IdConfiguracionEmpresa = @IdConfiguracionEmpresa", new Sql.Parametro[] { new Sql.Parametro("@IdConfiguracionEmpresa", System.Data.SqlDbType.Int, IdConfiguracionEmpresa) });
                
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesEmpresas.cs");
            }

            return dtResultado;
        }

        public static DataTable ObtenerConfiguracionesEmpresas(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {

            DataTable dtResultado = new DataTable();
            try
            {
                // The permission check runs before the query. A user whose role holds
                // ConsultarInfoTodasEmpresasWeb gets IdEmpresa reset to 0 and so sees all
                // companies; any other user sees only the passed company. If the check itself
                // throws, the query never runs and an empty table is returned.
                bool bTienePermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                if (bTienePermiso)
                    IdEmpresa = 0;

                // ISNULL(IdEmpresa,0) lets rows without a company match when @IdEmpresa is 0. With
                // @IdEmpresa = 5 the CASE yields 5, so only rows whose IdEmpresa is 5 pass, and
                // rows with a null IdEmpresa (read as 0) are dropped.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesEmpresas WHERE ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa) });

            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesEmpresas.cs");
            }

            return dtResultado;
        }


        /// <summary>
        /// Same query as the role-aware overload but with no permission check, so the caller alone
        /// decides whether 0 (all companies) is passed.
        /// </summary>
        public static DataTable ObtenerConfiguracionesEmpresas(int idLicencia, int idUsuario, int IdEmpresa)
        {

            DataTable dtResultado = new DataTable();
            try{
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesEmpresas WHERE ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa) });
            }
            catch(Exception e)
            { 
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesEmpresas.cs");
            }

            return dtResultado;
        }


        public static DataTable ObtenerConfiguracionesEmpresasVisiblesPorReferencia(int idLicencia, int idUsuario, int IdEmpresa, string Referencia)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // Pagina is Referencia cut at its first '|'. For 'Clientes|Alta', CHARINDEX gives
                // 9, and SUBSTRING from position 0 with length 9 returns the 8 characters
                // 'Clientes'; without a '|' the whole Referencia is kept. Only Visible = 1 rows
                // whose Referencia contains @Referencia anywhere are returned.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "select *, CASE WHEN CHARINDEX('|',Referencia) > 0 THEN SUBSTRING(Referencia,0,CHARINDEX('|',Referencia)) ELSE Referencia END Pagina from vwConfiguracionesEmpresas WHERE Visible = 1 AND Referencia like '%' + @Referencia + '%' AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                                                                                                                                                     new Sql.Parametro("@Referencia", System.Data.SqlDbType.NVarChar, Referencia) });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesEmpresas.cs");
            }

            return dtResultado;
        }

        public static DataTable ObtenerConfiguracionesEmpresasVisibles(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // Same as the by-reference query minus the Referencia text match. Every visible
                // configuration of the company, or of all companies when IdEmpresa is 0, comes
                // back with its Pagina column.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "select *, CASE WHEN CHARINDEX('|',Referencia) > 0 THEN SUBSTRING(Referencia,0,CHARINDEX('|',Referencia)) ELSE Referencia END Pagina from vwConfiguracionesEmpresas WHERE Visible = 1 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa) });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesEmpresas.cs");
            }

            return dtResultado;
        }

        public static DataTable ObtenerValorConfiguracion(int idLicencia, int idUsuario, int IdEmpresa, string Configuracion)
        {
            DataTable dtResultado = new DataTable();
            try
            {
                // Matches the setting by its name in Configuracion. With IdEmpresa 0, one row may
                // come back per company that has the setting, and without an ORDER BY their order
                // is not fixed. Valor is returned with TipoDato, leaving conversion of the text
                // value to the caller.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "select Valor, TipoDato from vwConfiguracionesEmpresas WHERE Configuracion = @Configuracion AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END", new Sql.Parametro[] { new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                                                                                                                                                     new Sql.Parametro("@Configuracion", System.Data.SqlDbType.NVarChar, Configuracion) });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesEmpresas.cs");
            }

            return dtResultado;
        }
    }
}

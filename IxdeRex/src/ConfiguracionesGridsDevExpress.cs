/*
 * Stores and reads saved grid settings keyed by company, user, parent and grid identifiers. Saving
 * sends every settings string to a stored procedure as NVarChar. Reading runs SELECTs on the same
 * keys, either for one grid or for every grid under a parent. IdUsuarioConfiguracion is the user
 * whose settings are stored or read, while idUsuario is used only when logging errors. Failures
 * are logged and turned into 0 or an empty DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace IxdeRex
{
    public static class ConfiguracionesGridsDevExpress
    {
        public static int ActualizarConfiguracionGridsDevExpress(int idLicencia, int idUsuario, int IdEmpresa, int IdUsuarioConfiguracion, string IdPadre, string IdGrid, string LayOut, string SettingsSearchPanel, string SettingsBehavior, string Settings, string SettingsBootStrap, string StateGroups, string SettingsPager, string TotalSummary, string GroupSummary)
        {
            int i = 0;
            try
            {
                int.TryParse(Sql.ObtenerEscalar(idLicencia, "ActualizarConfiguracionGridsDevExpress", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioConfiguracion),
                    new Sql.Parametro("@IdPadre", SqlDbType.NVarChar, IdPadre),
                    new Sql.Parametro("@IdGrid", SqlDbType.NVarChar, IdGrid),
                    new Sql.Parametro("@LayOut", SqlDbType.NVarChar, LayOut),
                    new Sql.Parametro("@SettingsSearchPanel", SqlDbType.NVarChar, SettingsSearchPanel),
                    new Sql.Parametro("@SettingsBehavior", SqlDbType.NVarChar, SettingsBehavior),
                    new Sql.Parametro("@Settings", SqlDbType.NVarChar, Settings),
                    new Sql.Parametro("@SettingsBootStrap", SqlDbType.NVarChar, SettingsBootStrap),
                    new Sql.Parametro("@StateGroups", SqlDbType.NVarChar, StateGroups),
                    new Sql.Parametro("@SettingsPager", SqlDbType.NVarChar, SettingsPager),
                    new Sql.Parametro("@TotalSummary", SqlDbType.NVarChar, TotalSummary),
                    new Sql.Parametro("@GroupSummary", SqlDbType.NVarChar, GroupSummary)).ToString(), out i);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesGridsDevExpress.Xpf.regarConfiguracionGridsDevExpress");
            }
            return i;

        }
        /// <summary>
        /// Matches one grid, and all four keys must be equal. For example, the same IdGrid under
        /// two different IdPadre values is read as two separate rows, and this call returns only
        /// the one whose parent matches.
        /// </summary>
        public static DataTable Obtener(int idLicencia, int idUsuario, int IdEmpresa, int IdUsuarioConfiguracion, string IdPadre, string IdGrid)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM ConfiguracionesGridsDevExpress WHERE IdEmpresa = @IdEmpresa AND IdUsuario = @IdUsuario AND IdPadre = @IdPadre AND IdGrid = @IdGrid",
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioConfiguracion),
                new Sql.Parametro("@IdPadre", SqlDbType.NVarChar, IdPadre),
                new Sql.Parametro("@IdGrid", SqlDbType.NVarChar, IdGrid));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ModificarConfiguracionGridsDevExpress.Obtener");
            }
            return dt;
        }
        /// <summary>
        /// Same filter without IdGrid. It returns every saved grid under that parent for the
        /// company and user in one query, and an empty table when none exist or the query fails.
        /// </summary>
        public static DataTable Obtener(int idLicencia, int idUsuario, int IdEmpresa, int IdUsuarioConfiguracion, string IdPadre)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM ConfiguracionesGridsDevExpress WHERE IdEmpresa = @IdEmpresa AND IdUsuario = @IdUsuario AND IdPadre = @IdPadre",
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioConfiguracion),
                new Sql.Parametro("@IdPadre", SqlDbType.NVarChar, IdPadre));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ModificarConfiguracionGridsDevExpress.Obtener");
            }
            return dt;
        }
    }
}

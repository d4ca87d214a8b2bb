/*
 * Holds one saved grid configuration and rebuilds it from a database row. The constructor reads
 * integer ids and plain strings directly from the DataRow. It reads the search panel, behavior,
 * general, Bootstrap and pager settings, and the two summary lists, as JSON text that Newtonsoft
 * turns back into the ESettings* and ESummaryItem types. Each DevExpress-backed settings type in
 * the sibling files also has an explicit conversion from the live grid object, so a grid's current
 * state can be captured and later restored through this entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    /// <summary>
    /// Marked [Serializable] like each settings type it holds, so the whole object graph can go
    /// through .NET binary serialization.
    /// </summary>
    [Serializable()]
    public class EConfiguracionGridDevExpress
    {
        public int IdConfiguracionGrid { get; set; }
        public int IdEmpresa { get; set; }
        public int IdUsuario { get; set; }
        public string IdPadre { get; set; }
        public string IdGrid { get; set; }
        public string LayOut { get; set; }
        public string StateGroups { get; set; }
        public ESettingsSearchPanelGridDevExpress SettingsSearchPanel { get; set; }
        public ESettingsBehavior SettingsBehavior { get; set; }
        public ESettings Settings { get; set; }
        public ESettingsBootStrap SettingsBootStrap { get; set; }
        public ESettingsPager SettingsPager { get; set; }
        public List<ESummaryItem> TotalSummary { get; set; }
        public List<ESummaryItem> GroupSummary { get; set; }

        public EConfiguracionGridDevExpress()
        {
            IdPadre = "";
            IdGrid = "";
            LayOut = "";
        }

        /// <summary>
        /// Builds the configuration from one row. PosFijo is appended to every column name, so with
        /// PosFijo "_2" the row is read from "IdGrid_2", "LayOut_2" and so on; with the default ""
        /// the bare names are used. When Utilerias.ValidaColumna rejects a column, the field gets
        /// its default: 0 for the ids, "" for the strings and null for the settings objects and
        /// lists.
        /// </summary>
        public EConfiguracionGridDevExpress(DataRow dr, string PosFijo = "")
        {
            // The "as int?" cast yields null for DBNull or for any value that is not a boxed
            // Int32, so GetValueOrDefault returns 0; a bigint column boxed as long would also read
            // as 0.
            IdConfiguracionGrid = !Utilerias.ValidaColumna(dr, "IdConfiguracionGrid" + PosFijo) ? 0 : (dr["IdConfiguracionGrid" + PosFijo]as int?).GetValueOrDefault();
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa" + PosFijo) ? 0 : (dr["IdEmpresa" + PosFijo]as int?).GetValueOrDefault();
            IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuario" + PosFijo) ? 0 : (dr["IdUsuario" + PosFijo]as int?).GetValueOrDefault();
            IdPadre = !Utilerias.ValidaColumna(dr, "IdPadre" + PosFijo) ? "" : dr["IdPadre" + PosFijo].ToString();
            IdGrid = !Utilerias.ValidaColumna(dr, "IdGrid" + PosFijo) ? "" : dr["IdGrid" + PosFijo].ToString();
            LayOut = !Utilerias.ValidaColumna(dr, "LayOut" + PosFijo) ? "" : dr["LayOut" + PosFijo].ToString();
            StateGroups = !Utilerias.ValidaColumna(dr, "StateGroups" + PosFijo) ? "" : dr["StateGroups" + PosFijo].ToString();
            // The column text must be JSON for the target type; malformed text makes Newtonsoft
            // throw, and the constructor fails instead of leaving the field null.
            SettingsSearchPanel = !Utilerias.ValidaColumna(dr, "SettingsSearchPanel" + PosFijo) ? null : JsonConvert.DeserializeObject<ESettingsSearchPanelGridDevExpress>(dr["SettingsSearchPanel" + PosFijo].ToString());
            SettingsBehavior = !Utilerias.ValidaColumna(dr, "SettingsBehavior" + PosFijo) ? null : JsonConvert.DeserializeObject<ESettingsBehavior>(dr["SettingsBehavior" + PosFijo].ToString());
            Settings = !Utilerias.ValidaColumna(dr, "Settings" + PosFijo) ? null : JsonConvert.DeserializeObject<ESettings>(dr["Settings" + PosFijo].ToString());
            SettingsBootStrap = !Utilerias.ValidaColumna(dr, "SettingsBootStrap" + PosFijo) ? null : JsonConvert.DeserializeObject<ESettingsBootStrap>(dr["SettingsBootStrap" + PosFijo].ToString());
            SettingsPager = !Utilerias.ValidaColumna(dr, "SettingsPager" + PosFijo) ? null : JsonConvert.DeserializeObject<ESettingsPager>(dr["SettingsPager" + PosFijo].ToString());
            TotalSummary = !Utilerias.ValidaColumna(dr, "TotalSummary" + PosFijo) ? null : JsonConvert.DeserializeObject<List<ESummaryItem>>(dr["TotalSummary" + PosFijo].ToString());
            GroupSummary = !Utilerias.ValidaColumna(dr, "GroupSummary" + PosFijo) ? null : JsonConvert.DeserializeObject<List<ESummaryItem>>(dr["GroupSummary" + PosFijo].ToString());
        }
    }
}

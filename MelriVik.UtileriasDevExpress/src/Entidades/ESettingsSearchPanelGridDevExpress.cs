/*
 * Serializable snapshot of a DevExpress grid search panel: visibility, highlighting, apply and
 * clear buttons, text-input timer with its delay, and which columns or custom editor the search
 * uses. EConfiguracionGridDevExpress restores it from its SettingsSearchPanel JSON column, and the
 * conversion below captures it from a live grid.
 */
using System;
using System.Web;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    [Serializable()]
    public class ESettingsSearchPanelGridDevExpress
    {
        public bool Visible { get; set; }
        public bool HighlightResults { get; set; }
        public bool ShowApplyButton { get; set; }
        public bool ShowClearButton { get; set; }
        public bool SearchInPreview { get; set; }
        public bool AllowTextInputTimer { get; set; }
        public string CustomEditorID { get; set; }
        public string ColumnNames { get; set; }
        public int Delay { get; set; }

        /// <summary>
        /// The two string fields start as "" instead of null, so a hand-built or partly
        /// deserialized snapshot still carries text there.
        /// </summary>
        public ESettingsSearchPanelGridDevExpress()
        {
            CustomEditorID = "";
            ColumnNames = "";
        }

        /// <summary>
        /// Returns null for a null source; otherwise it copies all nine search panel properties by
        /// name into a new, detached instance.
        /// </summary>
        public static explicit operator ESettingsSearchPanelGridDevExpress(DevExpress.Web.ASPxGridViewSearchPanelSettings ASPxGridViewSearchPanelSettings)
        {
            if (ASPxGridViewSearchPanelSettings == null) return null;
            return new ESettingsSearchPanelGridDevExpress
            {
                AllowTextInputTimer = ASPxGridViewSearchPanelSettings.AllowTextInputTimer,
                ColumnNames = ASPxGridViewSearchPanelSettings.ColumnNames,
                CustomEditorID = ASPxGridViewSearchPanelSettings.CustomEditorID,
                Delay = ASPxGridViewSearchPanelSettings.Delay,
                HighlightResults = ASPxGridViewSearchPanelSettings.HighlightResults,
                SearchInPreview = ASPxGridViewSearchPanelSettings.SearchInPreview,
                ShowApplyButton = ASPxGridViewSearchPanelSettings.ShowApplyButton,
                ShowClearButton = ASPxGridViewSearchPanelSettings.ShowClearButton,
                Visible = ASPxGridViewSearchPanelSettings.Visible
            };
        }
    }
}

/*
 * Serializable snapshot of a DevExpress Bootstrap grid's behavior settings: what users may do with
 * rows, columns, groups, filters and selection, and whether focus and selection changes are
 * handled on the server. An explicit conversion reads them from a live
 * BootstrapGridViewBehaviorSettings. EConfiguracionGridDevExpress restores the snapshot from its
 * SettingsBehavior JSON column. Several fields use DevExpress enum types, so the snapshot's shape
 * follows those library types.
 */
using System;
using DevExpress.Web;
using DevExpress.XtraGrid;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    [Serializable()]
    public class ESettingsBehavior
    {
        public bool AllowFocusedRow { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowAutoFilter { get; set; }
        public bool AllowCellMerge { get; set; }
        public bool AllowClientEventsOnLoad { get; set; }
        public bool AllowDragDrop { get; set; }
        public bool AllowEllipsisInText { get; set; }
        public bool AllowHeaderFilter { get; set; }
        public bool AllowSelectByRowClick { get; set; }
        public bool AllowSelectSingleRowOnly { get; set; }
        public bool AllowSort { get; set; }
        public bool AutoExpandAllGroups { get; set; }
        /// <summary>
        /// Integer settings such as this delay and the row and text limits below are taken over
        /// unchanged from the grid; nothing here validates or clamps them.
        /// </summary>
        public int AutoFilterRowInputDelay { get; set; }
        public GridColumnMoveMode ColumnMoveMode { get; set; }
        public bool ConfirmDelete { get; set; }
        public bool EnableRowHotTrack { get; set; }
        public bool EncodeErrorHtml { get; set; }
        public GridViewFilterRowMode FilterRowMode { get; set; }
        public int HeaderFilterMaxRowCount { get; set; }
        public int MaxPreviewTextLength { get; set; }
        public GridViewMergeGroupsMode MergeGroupsMode { get; set; }
        public bool ProcessColumnMoveOnClient { get; set; }
        public bool ProcessFocusedRowChangedOnServer { get; set; }
        public bool ProcessSelectionChangedOnServer { get; set; }
        public GridViewSelectionStoringMode SelectionStoringMode { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public bool SummariesIgnoreNullValues { get; set; }

        /// <summary>
        /// The empty constructor leaves every field at its CLR default (false, 0 or the first enum
        /// value). Deserialization creates the object through it, so a JSON text missing a key
        /// gives that default.
        /// </summary>
        public ESettingsBehavior()
        {
        }

        /// <summary>
        /// A null source gives null back. Otherwise all 27 behavior properties are copied into a
        /// new instance. The initializer lists them in a different order from the declarations,
        /// which has no effect because each assignment is by name.
        /// </summary>
        public static explicit operator ESettingsBehavior(DevExpress.Web.Bootstrap.BootstrapGridViewBehaviorSettings BootstrapGridViewBehaviorSettings)
        {
            if (BootstrapGridViewBehaviorSettings == null) return null;
            // When a property is added to this class, it also needs a line here. Otherwise a
            // snapshot taken from a grid leaves it at its default value instead of the grid's.
            return new ESettingsBehavior
            {
                AllowAutoFilter = BootstrapGridViewBehaviorSettings.AllowAutoFilter,
                AllowFocusedRow = BootstrapGridViewBehaviorSettings.AllowFocusedRow,
                AllowGroup = BootstrapGridViewBehaviorSettings.AllowGroup,
                AllowCellMerge = BootstrapGridViewBehaviorSettings.AllowCellMerge,
                AllowClientEventsOnLoad = BootstrapGridViewBehaviorSettings.AllowClientEventsOnLoad,
                AllowDragDrop = BootstrapGridViewBehaviorSettings.AllowDragDrop,
                AllowEllipsisInText = BootstrapGridViewBehaviorSettings.AllowEllipsisInText,
                AllowHeaderFilter = BootstrapGridViewBehaviorSettings.AllowHeaderFilter,
                AllowSelectByRowClick = BootstrapGridViewBehaviorSettings.AllowSelectByRowClick,
                AllowSelectSingleRowOnly = BootstrapGridViewBehaviorSettings.AllowSelectSingleRowOnly,
                AllowSort = BootstrapGridViewBehaviorSettings.AllowSort,
                AutoExpandAllGroups = BootstrapGridViewBehaviorSettings.AutoExpandAllGroups,
                AutoFilterRowInputDelay = BootstrapGridViewBehaviorSettings.AutoFilterRowInputDelay,
                ColumnMoveMode = BootstrapGridViewBehaviorSettings.ColumnMoveMode,
                ConfirmDelete = BootstrapGridViewBehaviorSettings.ConfirmDelete,
                EnableRowHotTrack = BootstrapGridViewBehaviorSettings.EnableRowHotTrack,
                EncodeErrorHtml = BootstrapGridViewBehaviorSettings.EncodeErrorHtml,
                FilterRowMode = BootstrapGridViewBehaviorSettings.FilterRowMode,
                HeaderFilterMaxRowCount = BootstrapGridViewBehaviorSettings.HeaderFilterMaxRowCount,
                MaxPreviewTextLength = BootstrapGridViewBehaviorSettings.MaxPreviewTextLength,
                MergeGroupsMode = BootstrapGridViewBehaviorSettings.MergeGroupsMode,
                ProcessColumnMoveOnClient = BootstrapGridViewBehaviorSettings.ProcessColumnMoveOnClient,
                ProcessFocusedRowChangedOnServer = BootstrapGridViewBehaviorSettings.ProcessFocusedRowChangedOnServer,
                ProcessSelectionChangedOnServer = BootstrapGridViewBehaviorSettings.ProcessSelectionChangedOnServer,
                SelectionStoringMode = BootstrapGridViewBehaviorSettings.SelectionStoringMode,
                SortMode = BootstrapGridViewBehaviorSettings.SortMode,
                SummariesIgnoreNullValues = BootstrapGridViewBehaviorSettings.SummariesIgnoreNullValues
            };
        }
    }
}

/*
 * Serializable snapshot of a DevExpress Bootstrap grid's general display settings: filter row,
 * headers, footer, grouping formats and panels, header filter, preview, status bar and scrolling.
 * An explicit conversion copies these values out of a live BootstrapGridViewSettings.
 * EConfiguracionGridDevExpress rebuilds the snapshot from JSON stored in its Settings column.
 * Enum-typed fields use the DevExpress enum types directly, so serialized data depends on those
 * library types.
 */
using System;
using DevExpress.Web;
using DevExpress.XtraGrid;

namespace MelriVik.UtileriasDevExpress.Entidades 
{
    [Serializable()]
    public class ESettings
    {
        public bool ShowFilterRow { get; set; }
        /// <summary>
        /// Column width limits are copied as the grid reports them, with no range check here.
        /// </summary>
        public int ColumnMaxWidth { get; set; }
        public int ColumnMinWidth { get; set; }
        public string GroupFormat { get; set; }
        public string GroupFormatForMergedGroup { get; set; }
        public string GroupFormatForMergedGroupRow { get; set; }
        public string GroupSummaryTextSeparator { get; set; }
        public ScrollBarMode HorizontalScrollBarMode { get; set; }
        public string MergedGroupSeparator { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowFilterRowMenu { get; set; }
        public bool ShowFilterRowMenuLikeItem { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowGroupButtons { get; set; }
        public bool ShowGroupedColumns { get; set; }
        public GridViewGroupFooterMode ShowGroupFooter { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool ShowHeaderFilterBlankItems { get; set; }
        public bool ShowHeaderFilterButton { get; set; }
        public bool ShowHeaderFilterListBoxSearchUI { get; set; }
        public bool ShowPreview { get; set; }
        public GridViewStatusBarMode ShowStatusBar { get; set; }
        public bool ShowTitlePanel { get; set; }
        public bool UseFixedTableLayout { get; set; }
        public int VerticalScrollableHeight { get; set; }
        public ScrollBarMode VerticalScrollBarMode { get; set; }
        public GridViewVerticalScrollBarStyle VerticalScrollBarStyle { get; set; }

        /// <summary>
        /// A new instance starts with "" instead of null in the five string fields, so a snapshot
        /// that is built up by hand or deserialized without them still has non-null text there. The
        /// conversion operator below overwrites all five with the grid's values.
        /// </summary>
        public ESettings()
        {
            GroupFormat = "";
            GroupFormatForMergedGroup = "";
            GroupFormatForMergedGroupRow = "";
            GroupSummaryTextSeparator = "";
            MergedGroupSeparator = "";
        }

        /// <summary>
        /// Returns null for a null source, so callers may convert a grid whose Settings object is
        /// absent without a guard. Otherwise each of the 27 properties is copied by name from the
        /// Bootstrap settings into a new instance. The copy holds no reference back to the grid, so
        /// later changes to the grid do not alter it.
        /// </summary>
        public static explicit operator ESettings(DevExpress.Web.Bootstrap.BootstrapGridViewSettings BootstrapGridViewSettings)
        {
            if (BootstrapGridViewSettings == null) return null;
            return new ESettings
            {
                ShowFilterRow = BootstrapGridViewSettings.ShowFilterRow,
                ColumnMaxWidth = BootstrapGridViewSettings.ColumnMaxWidth,
                ColumnMinWidth = BootstrapGridViewSettings.ColumnMinWidth,
                GroupFormat = BootstrapGridViewSettings.GroupFormat,
                GroupFormatForMergedGroup = BootstrapGridViewSettings.GroupFormatForMergedGroup,
                GroupFormatForMergedGroupRow = BootstrapGridViewSettings.GroupFormatForMergedGroupRow,
                GroupSummaryTextSeparator = BootstrapGridViewSettings.GroupSummaryTextSeparator,
                HorizontalScrollBarMode = BootstrapGridViewSettings.HorizontalScrollBarMode,
                MergedGroupSeparator = BootstrapGridViewSettings.MergedGroupSeparator,
                ShowColumnHeaders = BootstrapGridViewSettings.ShowColumnHeaders,
                ShowFilterRowMenu = BootstrapGridViewSettings.ShowFilterRowMenu,
                ShowFilterRowMenuLikeItem = BootstrapGridViewSettings.ShowFilterRowMenuLikeItem,
                ShowFooter = BootstrapGridViewSettings.ShowFooter,
                ShowGroupButtons = BootstrapGridViewSettings.ShowGroupButtons,
                ShowGroupedColumns = BootstrapGridViewSettings.ShowGroupedColumns,
                ShowGroupFooter = BootstrapGridViewSettings.ShowGroupFooter,
                ShowGroupPanel = BootstrapGridViewSettings.ShowGroupPanel,
                ShowHeaderFilterBlankItems = BootstrapGridViewSettings.ShowHeaderFilterBlankItems,
                ShowHeaderFilterButton = BootstrapGridViewSettings.ShowHeaderFilterButton,
                ShowHeaderFilterListBoxSearchUI = BootstrapGridViewSettings.ShowHeaderFilterListBoxSearchUI,
                ShowPreview = BootstrapGridViewSettings.ShowPreview,
                ShowStatusBar = BootstrapGridViewSettings.ShowStatusBar,
                ShowTitlePanel = BootstrapGridViewSettings.ShowTitlePanel,
                UseFixedTableLayout = BootstrapGridViewSettings.UseFixedTableLayout,
                VerticalScrollableHeight = BootstrapGridViewSettings.VerticalScrollableHeight,
                VerticalScrollBarMode = BootstrapGridViewSettings.VerticalScrollBarMode,
                VerticalScrollBarStyle = BootstrapGridViewSettings.VerticalScrollBarStyle
            };
        }
    }
}

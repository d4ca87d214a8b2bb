/*
 * Extension helpers that push display and behavior settings onto DevExpress grid controls, plus
 * one check on DataRow values. The three AsignarSettings overloads copy settings group by group:
 * from an EConfiguracionGridDevExpress object onto a BootstrapGridView or an ASPxGridView, or from
 * one BootstrapGridView onto another. A group is copied only when the source group is not null,
 * and summary lists only when they hold at least one item, so anything the source leaves out keeps
 * the target's current values. The Bootstrap overload that reads the configuration object also
 * marks the grid with an attribute and a CSS class. The class holds no state, so calls do not
 * depend on each other and can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using DevExpress.Web;
using DevExpress.Web.Bootstrap;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;


namespace MelriVik.UtileriasDevExpress.Entidades
{
    /// <summary>
    /// Contiene las utilerías para grids de DevExpress del sistema.
    /// </summary>
    public static class Utilerias
    {


        /// <summary>
        /// Returns true only when the row's table defines the named column and that cell holds a
        /// real value. For example, a missing column gives false, and a column whose cell is
        /// DBNull.Value also gives false. A null dataRow throws when Table is read.
        /// </summary>
        public static bool ValidaColumna(DataRow dataRow, string columna)
        {
            // The && short-circuits, so the indexer runs only after Contains has confirmed the
            // column exists. Reading a column that is not in the table through the DataRow indexer
            // throws, so this order is what lets a missing column give false instead of an
            // exception.
            return dataRow.Table.Columns.Contains(columna) && dataRow[columna] != DBNull.Value;
        }

        #region "Funciones públicas"



        /// <summary>
        /// Copies the configuration onto a Bootstrap grid one property at a time, group by group,
        /// in a fixed order: search panel, behavior, general settings, Bootstrap styling, pager,
        /// then total and group summaries, and last the marker. Properties not listed here are
        /// never touched, so they keep whatever the grid already had. A null group skips that whole
        /// block.
        /// </summary>
        public static void AsignarSettings(this BootstrapGridView BootstrapGridView, EConfiguracionGridDevExpress ConfiguracionGrid)
        {

            // Copies the nine listed search panel properties. If the configuration has no search
            // panel object, the grid's search panel stays exactly as it was.
            if (ConfiguracionGrid.SettingsSearchPanel != null)
            {
                BootstrapGridView.SettingsSearchPanel.AllowTextInputTimer = ConfiguracionGrid.SettingsSearchPanel.AllowTextInputTimer;
                BootstrapGridView.SettingsSearchPanel.ColumnNames = ConfiguracionGrid.SettingsSearchPanel.ColumnNames;
                BootstrapGridView.SettingsSearchPanel.CustomEditorID = ConfiguracionGrid.SettingsSearchPanel.CustomEditorID;
                BootstrapGridView.SettingsSearchPanel.Delay = ConfiguracionGrid.SettingsSearchPanel.Delay;
                BootstrapGridView.SettingsSearchPanel.HighlightResults = ConfiguracionGrid.SettingsSearchPanel.HighlightResults;
                BootstrapGridView.SettingsSearchPanel.SearchInPreview = ConfiguracionGrid.SettingsSearchPanel.SearchInPreview;
                BootstrapGridView.SettingsSearchPanel.ShowApplyButton = ConfiguracionGrid.SettingsSearchPanel.ShowApplyButton;
                BootstrapGridView.SettingsSearchPanel.ShowClearButton = ConfiguracionGrid.SettingsSearchPanel.ShowClearButton;
                BootstrapGridView.SettingsSearchPanel.Visible = ConfiguracionGrid.SettingsSearchPanel.Visible;
            }

            // Behavior values are assigned one by one, including the server-processing flags for
            // focused row and selection changes. Those flags decide whether those client actions
            // reach the server, so setting them here affects the grid's round trips.
            if (ConfiguracionGrid.SettingsBehavior != null)
            {
                BootstrapGridView.SettingsBehavior.AllowAutoFilter = ConfiguracionGrid.SettingsBehavior.AllowAutoFilter;
                BootstrapGridView.SettingsBehavior.AllowFocusedRow = ConfiguracionGrid.SettingsBehavior.AllowFocusedRow;
                BootstrapGridView.SettingsBehavior.AllowGroup = ConfiguracionGrid.SettingsBehavior.AllowGroup;
                BootstrapGridView.SettingsBehavior.AllowCellMerge = ConfiguracionGrid.SettingsBehavior.AllowCellMerge;
                BootstrapGridView.SettingsBehavior.AllowClientEventsOnLoad = ConfiguracionGrid.SettingsBehavior.AllowClientEventsOnLoad;
                BootstrapGridView.SettingsBehavior.AllowDragDrop = ConfiguracionGrid.SettingsBehavior.AllowDragDrop;
                BootstrapGridView.SettingsBehavior.AllowEllipsisInText = ConfiguracionGrid.SettingsBehavior.AllowEllipsisInText;
                BootstrapGridView.SettingsBehavior.AllowHeaderFilter = ConfiguracionGrid.SettingsBehavior.AllowHeaderFilter;
                BootstrapGridView.SettingsBehavior.AllowSelectByRowClick = ConfiguracionGrid.SettingsBehavior.AllowSelectByRowClick;
                BootstrapGridView.SettingsBehavior.AllowSelectSingleRowOnly = ConfiguracionGrid.SettingsBehavior.AllowSelectSingleRowOnly;
                BootstrapGridView.SettingsBehavior.AllowSort = ConfiguracionGrid.SettingsBehavior.AllowSort;
                BootstrapGridView.SettingsBehavior.AutoExpandAllGroups = ConfiguracionGrid.SettingsBehavior.AutoExpandAllGroups;
                BootstrapGridView.SettingsBehavior.AutoFilterRowInputDelay = ConfiguracionGrid.SettingsBehavior.AutoFilterRowInputDelay;
                BootstrapGridView.SettingsBehavior.ColumnMoveMode = ConfiguracionGrid.SettingsBehavior.ColumnMoveMode;
                BootstrapGridView.SettingsBehavior.ConfirmDelete = ConfiguracionGrid.SettingsBehavior.ConfirmDelete;
                BootstrapGridView.SettingsBehavior.EnableRowHotTrack = ConfiguracionGrid.SettingsBehavior.EnableRowHotTrack;
                BootstrapGridView.SettingsBehavior.EncodeErrorHtml = ConfiguracionGrid.SettingsBehavior.EncodeErrorHtml;
                BootstrapGridView.SettingsBehavior.FilterRowMode = ConfiguracionGrid.SettingsBehavior.FilterRowMode;
                BootstrapGridView.SettingsBehavior.HeaderFilterMaxRowCount = ConfiguracionGrid.SettingsBehavior.HeaderFilterMaxRowCount;
                BootstrapGridView.SettingsBehavior.MaxPreviewTextLength = ConfiguracionGrid.SettingsBehavior.MaxPreviewTextLength;
                BootstrapGridView.SettingsBehavior.MergeGroupsMode = ConfiguracionGrid.SettingsBehavior.MergeGroupsMode;
                BootstrapGridView.SettingsBehavior.ProcessColumnMoveOnClient = ConfiguracionGrid.SettingsBehavior.ProcessColumnMoveOnClient;
                BootstrapGridView.SettingsBehavior.ProcessFocusedRowChangedOnServer = ConfiguracionGrid.SettingsBehavior.ProcessFocusedRowChangedOnServer;
                BootstrapGridView.SettingsBehavior.ProcessSelectionChangedOnServer = ConfiguracionGrid.SettingsBehavior.ProcessSelectionChangedOnServer;
                BootstrapGridView.SettingsBehavior.SelectionStoringMode = ConfiguracionGrid.SettingsBehavior.SelectionStoringMode;
                BootstrapGridView.SettingsBehavior.SortMode = ConfiguracionGrid.SettingsBehavior.SortMode;
                BootstrapGridView.SettingsBehavior.SummariesIgnoreNullValues = ConfiguracionGrid.SettingsBehavior.SummariesIgnoreNullValues;
            }

            // General display settings such as the filter row, footers, group panel and scroll bar
            // modes. Only the properties listed here are copied, and each overwrites the grid's
            // current value.
            if (ConfiguracionGrid.Settings != null)
            {
                BootstrapGridView.Settings.ShowFilterRow = ConfiguracionGrid.Settings.ShowFilterRow;
                BootstrapGridView.Settings.ColumnMaxWidth = ConfiguracionGrid.Settings.ColumnMaxWidth;
                BootstrapGridView.Settings.ColumnMinWidth = ConfiguracionGrid.Settings.ColumnMinWidth;
                BootstrapGridView.Settings.GroupFormat = ConfiguracionGrid.Settings.GroupFormat;
                BootstrapGridView.Settings.GroupFormatForMergedGroup = ConfiguracionGrid.Settings.GroupFormatForMergedGroup;
                BootstrapGridView.Settings.GroupFormatForMergedGroupRow = ConfiguracionGrid.Settings.GroupFormatForMergedGroupRow;
                BootstrapGridView.Settings.GroupSummaryTextSeparator = ConfiguracionGrid.Settings.GroupSummaryTextSeparator;
                BootstrapGridView.Settings.HorizontalScrollBarMode = ConfiguracionGrid.Settings.HorizontalScrollBarMode;
                BootstrapGridView.Settings.MergedGroupSeparator = ConfiguracionGrid.Settings.MergedGroupSeparator;
                BootstrapGridView.Settings.ShowColumnHeaders = ConfiguracionGrid.Settings.ShowColumnHeaders;
                BootstrapGridView.Settings.ShowFilterRowMenu = ConfiguracionGrid.Settings.ShowFilterRowMenu;
                BootstrapGridView.Settings.ShowFilterRowMenuLikeItem = ConfiguracionGrid.Settings.ShowFilterRowMenuLikeItem;
                BootstrapGridView.Settings.ShowFooter = ConfiguracionGrid.Settings.ShowFooter;
                BootstrapGridView.Settings.ShowGroupButtons = ConfiguracionGrid.Settings.ShowGroupButtons;
                BootstrapGridView.Settings.ShowGroupedColumns = ConfiguracionGrid.Settings.ShowGroupedColumns;
                BootstrapGridView.Settings.ShowGroupFooter = ConfiguracionGrid.Settings.ShowGroupFooter;
                BootstrapGridView.Settings.ShowGroupPanel = ConfiguracionGrid.Settings.ShowGroupPanel;
                BootstrapGridView.Settings.ShowHeaderFilterBlankItems = ConfiguracionGrid.Settings.ShowHeaderFilterBlankItems;
                BootstrapGridView.Settings.ShowHeaderFilterButton = ConfiguracionGrid.Settings.ShowHeaderFilterButton;
                BootstrapGridView.Settings.ShowHeaderFilterListBoxSearchUI = ConfiguracionGrid.Settings.ShowHeaderFilterListBoxSearchUI;
                BootstrapGridView.Settings.ShowPreview = ConfiguracionGrid.Settings.ShowPreview;
                BootstrapGridView.Settings.ShowStatusBar = ConfiguracionGrid.Settings.ShowStatusBar;
                BootstrapGridView.Settings.ShowTitlePanel = ConfiguracionGrid.Settings.ShowTitlePanel;
                BootstrapGridView.Settings.UseFixedTableLayout = ConfiguracionGrid.Settings.UseFixedTableLayout;
                BootstrapGridView.Settings.VerticalScrollableHeight = ConfiguracionGrid.Settings.VerticalScrollableHeight;
                BootstrapGridView.Settings.VerticalScrollBarMode = ConfiguracionGrid.Settings.VerticalScrollBarMode;
                BootstrapGridView.Settings.VerticalScrollBarStyle = ConfiguracionGrid.Settings.VerticalScrollBarStyle;
            }

            // Only Striped and Sizing are taken from the Bootstrap styling group. Of the two
            // overloads that read the configuration object, only this one copies this group.
            if (ConfiguracionGrid.SettingsBootStrap != null)
            {
                BootstrapGridView.SettingsBootstrap.Striped = ConfiguracionGrid.SettingsBootStrap.Striped;
                BootstrapGridView.SettingsBootstrap.Sizing = ConfiguracionGrid.SettingsBootStrap.Sizing;
            }

            // Scalar pager values are assigned directly. Summary and PageSizeItemSettings are
            // nested objects, so they are copied with Assign into the grid's existing instances
            // rather than by replacing the reference.
            if (ConfiguracionGrid.SettingsPager != null)
            {
                BootstrapGridView.SettingsPager.ShowNumericButtons = ConfiguracionGrid.SettingsPager.ShowNumericButtons;
                // The configuration's Summary is cast to DevExpress SummaryProperties before
                // Assign. If that cast fails at run time it throws, and the pager properties that
                // come after it are not copied.
                BootstrapGridView.SettingsPager.Summary.Assign((SummaryProperties)ConfiguracionGrid.SettingsPager.Summary);
                BootstrapGridView.SettingsPager.Visible = ConfiguracionGrid.SettingsPager.Visible;
                BootstrapGridView.SettingsPager.AlwaysShowPager = ConfiguracionGrid.SettingsPager.AlwaysShowPager;
                BootstrapGridView.SettingsPager.CurrentPageNumberFormat = ConfiguracionGrid.SettingsPager.CurrentPageNumberFormat;
                BootstrapGridView.SettingsPager.EllipsisMode = ConfiguracionGrid.SettingsPager.EllipsisMode;
                BootstrapGridView.SettingsPager.EnableAdaptivity = ConfiguracionGrid.SettingsPager.EnableAdaptivity;
                BootstrapGridView.SettingsPager.Mode = ConfiguracionGrid.SettingsPager.Mode;
                BootstrapGridView.SettingsPager.NumericButtonCount = ConfiguracionGrid.SettingsPager.NumericButtonCount;
                BootstrapGridView.SettingsPager.PageNumberFormat = ConfiguracionGrid.SettingsPager.PageNumberFormat;
                // Page size item settings go through the same cast-then-Assign pattern as Summary,
                // with the same need for the cast to succeed.
                BootstrapGridView.SettingsPager.PageSizeItemSettings.Assign((PageSizeItemSettings)ConfiguracionGrid.SettingsPager.PageSizeItemSettings);
                BootstrapGridView.SettingsPager.Position = ConfiguracionGrid.SettingsPager.Position;
                BootstrapGridView.SettingsPager.ShowDefaultImages = ConfiguracionGrid.SettingsPager.ShowDefaultImages;
                BootstrapGridView.SettingsPager.ShowDisabledButtons = ConfiguracionGrid.SettingsPager.ShowDisabledButtons;
                BootstrapGridView.SettingsPager.ShowSeparators = ConfiguracionGrid.SettingsPager.ShowSeparators;
            }

            // Total summaries are replaced only when the configuration lists at least one item. A
            // null or empty list leaves the grid's existing total summaries in place, so the
            // configuration can add or replace summaries but never clear them.
            if (ConfiguracionGrid.TotalSummary != null && ConfiguracionGrid.TotalSummary.Count > 0)
            {
                // Builds a temporary collection owned by this grid, fills it, then hands it to
                // Assign. For example, two configured items leave the grid's total summary holding
                // exactly those two items.
                ASPxSummaryItemCollection temp = new ASPxSummaryItemCollection(BootstrapGridView);
                // Each configured item is cast to ASPxSummaryItem. Select is lazy, so the casts
                // run inside AddRange, and a failed cast throws there, before Assign changes the
                // grid.
                temp.AddRange(ConfiguracionGrid.TotalSummary.Select(T => (DevExpress.Web.ASPxSummaryItem)T));
                BootstrapGridView.TotalSummary.Assign(temp);
            }

            // Group summaries follow the same rule as total summaries: they are replaced only when
            // the list is non-empty, through a temporary collection and Assign.
            if (ConfiguracionGrid.GroupSummary != null && ConfiguracionGrid.GroupSummary.Count > 0)
            {
                ASPxSummaryItemCollection temp = new ASPxSummaryItemCollection(BootstrapGridView);
                temp.AddRange(ConfiguracionGrid.GroupSummary.Select(T => (DevExpress.Web.ASPxSummaryItem)T));
                BootstrapGridView.GroupSummary.Assign(temp);
            }

            // The attribute is written on every call, whatever the configuration held, so any grid
            // that has gone through this overload carries SettingsAsignados="SI".
            BootstrapGridView.Attributes["SettingsAsignados"] = "SI";

            // The class is appended only if the Control class string does not already contain the
            // text. This keeps repeated calls from duplicating it. For example, an empty value
            // becomes " SettingsAsignados" and stays that way on later calls. Contains is a plain
            // substring test, so any existing class name that contains this text also counts as
            // present.
            if (BootstrapGridView != null && ConfiguracionGrid != null && !BootstrapGridView.CssClasses.Control.Contains("SettingsAsignados"))
            {
                BootstrapGridView.CssClasses.Control += " SettingsAsignados";
            }

        }
        /// <summary>
        /// Same configuration copy for a plain ASPxGridView. It has no Bootstrap styling group and
        /// sets no marker attribute or CSS class, so callers that look for those markers will not
        /// find them on grids set up this way.
        /// </summary>
        public static void AsignarSettings(this ASPxGridView GridView, EConfiguracionGridDevExpress ConfiguracionGrid)
        {

            // Search panel properties are copied only when the configuration supplies that group,
            // exactly as in the Bootstrap overload.
            if (ConfiguracionGrid.SettingsSearchPanel != null)
            {
                GridView.SettingsSearchPanel.AllowTextInputTimer = ConfiguracionGrid.SettingsSearchPanel.AllowTextInputTimer;
                GridView.SettingsSearchPanel.ColumnNames = ConfiguracionGrid.SettingsSearchPanel.ColumnNames;
                GridView.SettingsSearchPanel.CustomEditorID = ConfiguracionGrid.SettingsSearchPanel.CustomEditorID;
                GridView.SettingsSearchPanel.Delay = ConfiguracionGrid.SettingsSearchPanel.Delay;
                GridView.SettingsSearchPanel.HighlightResults = ConfiguracionGrid.SettingsSearchPanel.HighlightResults;
                GridView.SettingsSearchPanel.SearchInPreview = ConfiguracionGrid.SettingsSearchPanel.SearchInPreview;
                GridView.SettingsSearchPanel.ShowApplyButton = ConfiguracionGrid.SettingsSearchPanel.ShowApplyButton;
                GridView.SettingsSearchPanel.ShowClearButton = ConfiguracionGrid.SettingsSearchPanel.ShowClearButton;
                GridView.SettingsSearchPanel.Visible = ConfiguracionGrid.SettingsSearchPanel.Visible;
            }

            // The behavior group is copied property by property. A null group leaves the grid's
            // current behavior unchanged.
            if (ConfiguracionGrid.SettingsBehavior != null)
            {
                GridView.SettingsBehavior.AllowAutoFilter = ConfiguracionGrid.SettingsBehavior.AllowAutoFilter;
                GridView.SettingsBehavior.AllowFocusedRow = ConfiguracionGrid.SettingsBehavior.AllowFocusedRow;
                GridView.SettingsBehavior.AllowGroup = ConfiguracionGrid.SettingsBehavior.AllowGroup;
                GridView.SettingsBehavior.AllowCellMerge = ConfiguracionGrid.SettingsBehavior.AllowCellMerge;
                GridView.SettingsBehavior.AllowClientEventsOnLoad = ConfiguracionGrid.SettingsBehavior.AllowClientEventsOnLoad;
                GridView.SettingsBehavior.AllowDragDrop = ConfiguracionGrid.SettingsBehavior.AllowDragDrop;
                GridView.SettingsBehavior.AllowEllipsisInText = ConfiguracionGrid.SettingsBehavior.AllowEllipsisInText;
                GridView.SettingsBehavior.AllowHeaderFilter = ConfiguracionGrid.SettingsBehavior.AllowHeaderFilter;
                GridView.SettingsBehavior.AllowSelectByRowClick = ConfiguracionGrid.SettingsBehavior.AllowSelectByRowClick;
                GridView.SettingsBehavior.AllowSelectSingleRowOnly = ConfiguracionGrid.SettingsBehavior.AllowSelectSingleRowOnly;
                GridView.SettingsBehavior.AllowSort = ConfiguracionGrid.SettingsBehavior.AllowSort;
                GridView.SettingsBehavior.AutoExpandAllGroups = ConfiguracionGrid.SettingsBehavior.AutoExpandAllGroups;
                GridView.SettingsBehavior.AutoFilterRowInputDelay = ConfiguracionGrid.SettingsBehavior.AutoFilterRowInputDelay;
                GridView.SettingsBehavior.ColumnMoveMode = ConfiguracionGrid.SettingsBehavior.ColumnMoveMode;
                GridView.SettingsBehavior.ConfirmDelete = ConfiguracionGrid.SettingsBehavior.ConfirmDelete;
                GridView.SettingsBehavior.EnableRowHotTrack = ConfiguracionGrid.SettingsBehavior.EnableRowHotTrack;
                GridView.SettingsBehavior.EncodeErrorHtml = ConfiguracionGrid.SettingsBehavior.EncodeErrorHtml;
                GridView.SettingsBehavior.FilterRowMode = ConfiguracionGrid.SettingsBehavior.FilterRowMode;
                GridView.SettingsBehavior.HeaderFilterMaxRowCount = ConfiguracionGrid.SettingsBehavior.HeaderFilterMaxRowCount;
                GridView.SettingsBehavior.MaxPreviewTextLength = ConfiguracionGrid.SettingsBehavior.MaxPreviewTextLength;
                GridView.SettingsBehavior.MergeGroupsMode = ConfiguracionGrid.SettingsBehavior.MergeGroupsMode;
                GridView.SettingsBehavior.ProcessColumnMoveOnClient = ConfiguracionGrid.SettingsBehavior.ProcessColumnMoveOnClient;
                GridView.SettingsBehavior.ProcessFocusedRowChangedOnServer = ConfiguracionGrid.SettingsBehavior.ProcessFocusedRowChangedOnServer;
                GridView.SettingsBehavior.ProcessSelectionChangedOnServer = ConfiguracionGrid.SettingsBehavior.ProcessSelectionChangedOnServer;
                GridView.SettingsBehavior.SelectionStoringMode = ConfiguracionGrid.SettingsBehavior.SelectionStoringMode;
                GridView.SettingsBehavior.SortMode = ConfiguracionGrid.SettingsBehavior.SortMode;
                GridView.SettingsBehavior.SummariesIgnoreNullValues = ConfiguracionGrid.SettingsBehavior.SummariesIgnoreNullValues;
            }

            // General display settings are copied only when present. Each listed property
            // overwrites the grid's value.
            if (ConfiguracionGrid.Settings != null)
            {
                GridView.Settings.ShowFilterRow = ConfiguracionGrid.Settings.ShowFilterRow;
                GridView.Settings.ColumnMaxWidth = ConfiguracionGrid.Settings.ColumnMaxWidth;
                GridView.Settings.ColumnMinWidth = ConfiguracionGrid.Settings.ColumnMinWidth;
                GridView.Settings.GroupFormat = ConfiguracionGrid.Settings.GroupFormat;
                GridView.Settings.GroupFormatForMergedGroup = ConfiguracionGrid.Settings.GroupFormatForMergedGroup;
                GridView.Settings.GroupFormatForMergedGroupRow = ConfiguracionGrid.Settings.GroupFormatForMergedGroupRow;
                GridView.Settings.GroupSummaryTextSeparator = ConfiguracionGrid.Settings.GroupSummaryTextSeparator;
                GridView.Settings.HorizontalScrollBarMode = ConfiguracionGrid.Settings.HorizontalScrollBarMode;
                GridView.Settings.MergedGroupSeparator = ConfiguracionGrid.Settings.MergedGroupSeparator;
                GridView.Settings.ShowColumnHeaders = ConfiguracionGrid.Settings.ShowColumnHeaders;
                GridView.Settings.ShowFilterRowMenu = ConfiguracionGrid.Settings.ShowFilterRowMenu;
                GridView.Settings.ShowFilterRowMenuLikeItem = ConfiguracionGrid.Settings.ShowFilterRowMenuLikeItem;
                GridView.Settings.ShowFooter = ConfiguracionGrid.Settings.ShowFooter;
                GridView.Settings.ShowGroupButtons = ConfiguracionGrid.Settings.ShowGroupButtons;
                GridView.Settings.ShowGroupedColumns = ConfiguracionGrid.Settings.ShowGroupedColumns;
                GridView.Settings.ShowGroupFooter = ConfiguracionGrid.Settings.ShowGroupFooter;
                GridView.Settings.ShowGroupPanel = ConfiguracionGrid.Settings.ShowGroupPanel;
                GridView.Settings.ShowHeaderFilterBlankItems = ConfiguracionGrid.Settings.ShowHeaderFilterBlankItems;
                GridView.Settings.ShowHeaderFilterButton = ConfiguracionGrid.Settings.ShowHeaderFilterButton;
                GridView.Settings.ShowHeaderFilterListBoxSearchUI = ConfiguracionGrid.Settings.ShowHeaderFilterListBoxSearchUI;
                GridView.Settings.ShowPreview = ConfiguracionGrid.Settings.ShowPreview;
                GridView.Settings.ShowStatusBar = ConfiguracionGrid.Settings.ShowStatusBar;
                GridView.Settings.ShowTitlePanel = ConfiguracionGrid.Settings.ShowTitlePanel;
                GridView.Settings.UseFixedTableLayout = ConfiguracionGrid.Settings.UseFixedTableLayout;
                GridView.Settings.VerticalScrollableHeight = ConfiguracionGrid.Settings.VerticalScrollableHeight;
                GridView.Settings.VerticalScrollBarMode = ConfiguracionGrid.Settings.VerticalScrollBarMode;
                GridView.Settings.VerticalScrollBarStyle = ConfiguracionGrid.Settings.VerticalScrollBarStyle;
            }

            // Pager scalars are assigned directly. The nested Summary and PageSizeItemSettings are
            // cast and copied with Assign, and a failed cast throws before the remaining pager
            // properties are set.
            if (ConfiguracionGrid.SettingsPager != null)
            {
                GridView.SettingsPager.ShowNumericButtons = ConfiguracionGrid.SettingsPager.ShowNumericButtons;
                GridView.SettingsPager.Summary.Assign((SummaryProperties)ConfiguracionGrid.SettingsPager.Summary);
                GridView.SettingsPager.Visible = ConfiguracionGrid.SettingsPager.Visible;
                GridView.SettingsPager.AlwaysShowPager = ConfiguracionGrid.SettingsPager.AlwaysShowPager;
                GridView.SettingsPager.CurrentPageNumberFormat = ConfiguracionGrid.SettingsPager.CurrentPageNumberFormat;
                GridView.SettingsPager.EllipsisMode = ConfiguracionGrid.SettingsPager.EllipsisMode;
                GridView.SettingsPager.EnableAdaptivity = ConfiguracionGrid.SettingsPager.EnableAdaptivity;
                GridView.SettingsPager.Mode = ConfiguracionGrid.SettingsPager.Mode;
                GridView.SettingsPager.NumericButtonCount = ConfiguracionGrid.SettingsPager.NumericButtonCount;
                GridView.SettingsPager.PageNumberFormat = ConfiguracionGrid.SettingsPager.PageNumberFormat;
                GridView.SettingsPager.PageSizeItemSettings.Assign((PageSizeItemSettings)ConfiguracionGrid.SettingsPager.PageSizeItemSettings);
                GridView.SettingsPager.Position = ConfiguracionGrid.SettingsPager.Position;
                GridView.SettingsPager.ShowDefaultImages = ConfiguracionGrid.SettingsPager.ShowDefaultImages;
                GridView.SettingsPager.ShowDisabledButtons = ConfiguracionGrid.SettingsPager.ShowDisabledButtons;
                GridView.SettingsPager.ShowSeparators = ConfiguracionGrid.SettingsPager.ShowSeparators;
            }

            // Here the grid's own collection is cleared and then refilled, instead of building a
            // temporary collection and calling Assign. The result is the same replacement: the
            // grid ends with exactly the configured items.
            if (ConfiguracionGrid.TotalSummary != null && ConfiguracionGrid.TotalSummary.Count > 0)
            {
                GridView.TotalSummary.Clear();
                // The casts run lazily inside AddRange, after Clear. A failed cast can therefore
                // leave the collection empty or only partly filled.
                GridView.TotalSummary.AddRange(ConfiguracionGrid.TotalSummary.Select(T => (DevExpress.Web.ASPxSummaryItem)T));
            }

            // Group summaries are cleared and refilled only when the configuration lists at least
            // one item. A null or empty list keeps the existing group summaries.
            if (ConfiguracionGrid.GroupSummary != null && ConfiguracionGrid.GroupSummary.Count > 0)
            {
                GridView.GroupSummary.Clear();
                GridView.GroupSummary.AddRange(ConfiguracionGrid.GroupSummary.Select(T => (DevExpress.Web.ASPxSummaryItem)T));
            }

        }
        /// <summary>
        /// Asigna las propiedades de un Grid a otro
        /// </summary>
        /// <param name="BootstrapGridView">Control a modificar</param>
        /// <param name="GridOrigen">Control origen</param>
        public static void AsignarSettings(this BootstrapGridView BootstrapGridView, BootstrapGridView GridOrigen){

            // In this overload every group is copied with the library's Assign from the source
            // grid's matching group, rather than property by property. The target takes whatever
            // that group's Assign transfers, not a fixed list. GridOrigen itself is read at once,
            // so a null source grid throws.
            if (GridOrigen.SettingsSearchPanel != null) BootstrapGridView.SettingsSearchPanel.Assign(GridOrigen.SettingsSearchPanel);
            if (GridOrigen.SettingsBehavior != null) BootstrapGridView.SettingsBehavior.Assign(GridOrigen.SettingsBehavior);
            if (GridOrigen.Settings != null) BootstrapGridView.Settings.Assign(GridOrigen.Settings);
            if (GridOrigen.SettingsBootstrap != null) BootstrapGridView.SettingsBootstrap.Assign(GridOrigen.SettingsBootstrap);
            if (GridOrigen.SettingsPager != null)
            {
                // The whole pager is assigned first. Summary and PageSizeItemSettings are then
                // assigned explicitly, so those nested objects match the source whether or not the
                // pager-level Assign already carried them.
                BootstrapGridView.SettingsPager.Assign(GridOrigen.SettingsPager);
                BootstrapGridView.SettingsPager.Summary.Assign(GridOrigen.SettingsPager.Summary);
                BootstrapGridView.SettingsPager.PageSizeItemSettings.Assign(GridOrigen.SettingsPager.PageSizeItemSettings);
            }

            // Summaries are copied only when the source grid has at least one. An empty source
            // leaves the target's summaries untouched. This overload writes neither the
            // SettingsAsignados attribute nor the CSS class.
            if (GridOrigen.TotalSummary != null && GridOrigen.TotalSummary.Count > 0) BootstrapGridView.TotalSummary.Assign(GridOrigen.TotalSummary);
            if (GridOrigen.GroupSummary != null && GridOrigen.GroupSummary.Count > 0) BootstrapGridView.GroupSummary.Assign(GridOrigen.GroupSummary);

        }

        
        #endregion
    }
}

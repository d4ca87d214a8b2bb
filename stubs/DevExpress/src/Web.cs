// Plain stand-in for the DevExpress reporting and web-control framework (not served by NuGet).
// Only the types and members that MelriVik.UtileriasDevExpress calls. The grids, the tree view
// and the exporter are System.Web.UI controls that keep their settings, summaries, columns and
// nodes; they render nothing. The exporter writes its grid's visible columns and bound rows, as
// the grid displays them, to XLSX through ClosedXML, and to PDF through the printing links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using ClosedXML.Excel;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Web;
using DevExpress.Web.Bootstrap;
using DevExpress.XtraGrid;
using DevExpress.XtraPrinting;

namespace DevExpress.Web
{
    /// <summary>
    /// Settings groups are plain property bags that PropertiesBase.Assign copies by reflection,
    /// descending into read-only nested groups. The exporter looks up its BootstrapGridView among
    /// its parent's child controls by GridViewID and takes the grid's DisplayRows: a caption row,
    /// then one row of strings per data-source item, where a CustomColumnDisplayText handler may
    /// replace each cell's text. WriteXlsx stores those strings in a single worksheet, and the
    /// printing links reuse the same rows. Each tree node that is added records the node that owns
    /// its collection as its Parent.
    /// </summary>
    public class ASPxWebControl : WebControl
    {
        public bool EncodeHtml { get; set; }
    }

    /// <summary>A settings group; Assign copies another group's values into this one.</summary>
    public abstract class PropertiesBase
    {
        /// <summary>
        /// Copies every settable property of the source, and assigns the nested settings groups in
        /// turn. A null source leaves the values as they are.
        /// </summary>
        public void Assign(PropertiesBase source)
        {
            if (source == null)
                return;
            foreach (var property in GetType().GetProperties())
            {
                var sourceProperty = source.GetType().GetProperty(property.Name);
                if (sourceProperty == null)
                    continue;
                object value = sourceProperty.GetValue(source);
                if (property.CanWrite)
                    property.SetValue(this, value);
                else if (property.GetValue(this) is PropertiesBase nested)
                    nested.Assign(value as PropertiesBase);
            }
        }
    }

    public class ASPxGridView : ASPxWebControl
    {
        public ASPxGridView()
        {
            TotalSummary = new ASPxSummaryItemCollection(this);
            GroupSummary = new ASPxSummaryItemCollection(this);
        }

        public ASPxGridViewSettings Settings { get; } = new ASPxGridViewSettings();
        public ASPxGridViewBehaviorSettings SettingsBehavior { get; } = new ASPxGridViewBehaviorSettings();
        public ASPxGridViewPagerSettings SettingsPager { get; } = new ASPxGridViewPagerSettings();
        public ASPxGridViewSearchPanelSettings SettingsSearchPanel { get; } = new ASPxGridViewSearchPanelSettings();
        public ASPxSummaryItemCollection TotalSummary { get; }
        public ASPxSummaryItemCollection GroupSummary { get; }
    }

    public class ASPxGridViewSettings : PropertiesBase
    {
        public int ColumnMaxWidth { get; set; }
        public int ColumnMinWidth { get; set; }
        public string GroupFormat { get; set; }
        public string GroupFormatForMergedGroup { get; set; }
        public string GroupFormatForMergedGroupRow { get; set; }
        public string GroupSummaryTextSeparator { get; set; }
        public ScrollBarMode HorizontalScrollBarMode { get; set; }
        public string MergedGroupSeparator { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowFilterRow { get; set; }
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
    }

    public class ASPxGridViewBehaviorSettings : PropertiesBase
    {
        public bool AllowAutoFilter { get; set; }
        public bool AllowCellMerge { get; set; }
        public bool AllowClientEventsOnLoad { get; set; }
        public bool AllowDragDrop { get; set; }
        public bool AllowEllipsisInText { get; set; }
        public bool AllowFocusedRow { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowHeaderFilter { get; set; }
        public bool AllowSelectByRowClick { get; set; }
        public bool AllowSelectSingleRowOnly { get; set; }
        public bool AllowSort { get; set; }
        public bool AutoExpandAllGroups { get; set; }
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
    }

    public class ASPxGridViewPagerSettings : PropertiesBase
    {
        public bool AlwaysShowPager { get; set; }
        public string CurrentPageNumberFormat { get; set; }
        public PagerEllipsisMode EllipsisMode { get; set; }
        public bool EnableAdaptivity { get; set; }
        public GridViewPagerMode Mode { get; set; }
        public int NumericButtonCount { get; set; }
        public string PageNumberFormat { get; set; }
        public PageSizeItemSettings PageSizeItemSettings { get; } = new PageSizeItemSettings();
        public PagerPosition Position { get; set; }
        public bool ShowDefaultImages { get; set; }
        public bool ShowDisabledButtons { get; set; }
        public bool ShowNumericButtons { get; set; }
        public bool ShowSeparators { get; set; }
        public SummaryProperties Summary { get; } = new SummaryProperties();
        public bool Visible { get; set; }
    }

    public class ASPxGridViewSearchPanelSettings : PropertiesBase
    {
        public bool AllowTextInputTimer { get; set; }
        public string ColumnNames { get; set; }
        public string CustomEditorID { get; set; }
        public int Delay { get; set; }
        public bool HighlightResults { get; set; }
        public bool SearchInPreview { get; set; }
        public bool ShowApplyButton { get; set; }
        public bool ShowClearButton { get; set; }
        public bool Visible { get; set; }
    }

    public class SummaryProperties : PropertiesBase
    {
        public string AllPagesText { get; set; }
        public string EmptyText { get; set; }
        public ImagePosition ImagePosition { get; set; }
        public PagerButtonPosition Position { get; set; }
        public bool ShowDefaultText { get; set; }
        public string Text { get; set; }
        public string TextFormatString { get; set; }
        public bool Visible { get; set; }
    }

    public class PageSizeItemSettings : PropertiesBase
    {
        public string AllItemText { get; set; }
        public string Caption { get; set; }
        public ImagePosition ImagePosition { get; set; }
        public string[] Items { get; set; }
        public PagerPageSizePosition Position { get; set; }
        public bool ShowAllItem { get; set; }
        public bool ShowDefaultText { get; set; }
        public bool ShowPopupShadow { get; set; }
        public string Text { get; set; }
        public string TextFormatString { get; set; }
        public bool Visible { get; set; }
    }

    public abstract class StateManagedCollectionBase : IEnumerable
    {
        internal readonly List<object> Items = new List<object>();

        public int Count => Items.Count;

        public void Clear() => Items.Clear();

        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    public class ASPxSummaryItem
    {
        public string DisplayFormat { get; set; }
        public string FieldName { get; set; }
        public int Index { get; set; }
        public string ShowInColumn { get; set; }
        public string ShowInGroupFooterColumn { get; set; }
        public SummaryItemType SummaryType { get; set; }
        public string Tag { get; set; }
        public string ValueDisplayFormat { get; set; }
        public bool Visible { get; set; }
    }

    public class ASPxSummaryItemCollection : StateManagedCollectionBase, IEnumerable<ASPxSummaryItem>
    {
        public ASPxSummaryItemCollection(ASPxWebControl owner) { }

        public void AddRange(IEnumerable<ASPxSummaryItem> items) => Items.AddRange(items.ToList());

        /// <summary>Replaces the items with those of the source.</summary>
        public void Assign(ASPxSummaryItemCollection source)
        {
            var items = source.ToList();
            Clear();
            AddRange(items);
        }

        IEnumerator<ASPxSummaryItem> IEnumerable<ASPxSummaryItem>.GetEnumerator() => Items.Cast<ASPxSummaryItem>().GetEnumerator();
    }

    public class ASPxGridViewExporter : Control
    {
        public int TopMargin { get; set; }
        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }
        public int BottomMargin { get; set; }
        public PageHeaderFooter PageHeader { get; } = new PageHeaderFooter();
        public PageHeaderFooter PageFooter { get; } = new PageHeaderFooter();
        public string GridViewID { get; set; }
        public GridViewExportStyles Styles { get; } = new GridViewExportStyles();
        public int MaxColumnWidth { get; set; }

        /// <summary>Writes one worksheet: the captions in the first row, then one row per bound item, as text.</summary>
        public void WriteXlsx(Stream stream, XlsxExportOptionsEx exportOptions)
        {
            // The exportOptions argument is never read, so the export type and text mode passed in
            // change nothing in this stub; DevExpress applies them to the export.
            using (var book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.AddWorksheet("Sheet1");
                List<string[]> rows = Rows();
                for (int row = 0; row < rows.Count; row++)
                    for (int column = 0; column < rows[row].Length; column++)
                        sheet.Cell(row + 1, column + 1).SetValue(rows[row][column]);
                book.SaveAs(stream);
            }
        }

        /// <summary>The texts of the grid named by GridViewID among the controls of this exporter's container.</summary>
        internal List<string[]> Rows() => Parent.Controls.OfType<BootstrapGridView>().First(grid => grid.ID == GridViewID).DisplayRows();
    }

    public class PageHeaderFooter
    {
        public string Center { get; set; }
        public string Right { get; set; }
    }

    public class GridViewExportStyles
    {
        public GridViewExportAppearance Header { get; } = new GridViewExportAppearance();
        public GridViewExportAppearance Cell { get; } = new GridViewExportAppearance();
    }

    public class GridViewExportAppearance
    {
        public DefaultBoolean Wrap { get; set; }
    }

    // Grid settings stored as numbers in the saved grid configurations; no value is named in code.
    public enum ScrollBarMode { }
    public enum GridViewGroupFooterMode { }
    public enum GridViewStatusBarMode { }
    public enum GridViewVerticalScrollBarStyle { }
    public enum GridColumnMoveMode { }
    public enum GridViewFilterRowMode { }
    public enum GridViewMergeGroupsMode { }
    public enum GridViewSelectionStoringMode { }
    public enum GridViewPagerMode { }
    public enum PagerEllipsisMode { }
    public enum PagerButtonPosition { }
    public enum PagerPageSizePosition { }
    public enum ImagePosition { }
}

namespace DevExpress.Web.Bootstrap
{
    public class BootstrapGridView : ASPxWebControl
    {
        public BootstrapGridView()
        {
            TotalSummary = new ASPxSummaryItemCollection(this);
            GroupSummary = new ASPxSummaryItemCollection(this);
        }

        public BootstrapGridViewColumnCollection Columns { get; } = new BootstrapGridViewColumnCollection();
        public IEnumerable<BootstrapGridViewDataColumn> VisibleColumns => Columns.Where(column => column.Visible);
        public BootstrapGridViewCssClasses CssClasses { get; } = new BootstrapGridViewCssClasses();
        public object DataSource { get; set; }
        public string FilterExpression { get; set; } = "";
        public string KeyFieldName { get; set; }
        public BootstrapGridViewSettings Settings { get; } = new BootstrapGridViewSettings();
        public BootstrapGridViewBehaviorSettings SettingsBehavior { get; } = new BootstrapGridViewBehaviorSettings();
        public BootstrapGridViewBootstrapSpecificSettings SettingsBootstrap { get; } = new BootstrapGridViewBootstrapSpecificSettings();
        public BootstrapGridViewPagerSettings SettingsPager { get; } = new BootstrapGridViewPagerSettings();
        public ASPxGridViewSearchPanelSettings SettingsSearchPanel { get; } = new ASPxGridViewSearchPanelSettings();
        public ASPxSummaryItemCollection TotalSummary { get; }
        public ASPxSummaryItemCollection GroupSummary { get; }

        public event BootstrapGridViewColumnDisplayTextEventHandler CustomColumnDisplayText;

        /// <summary>
        /// The visible columns' captions, then one row per bound item (the rows of a DataTable or the
        /// objects of a list, read by each column's FieldName), each cell as the grid displays it: the
        /// value's text, or what a CustomColumnDisplayText handler puts in its place.
        /// </summary>
        internal List<string[]> DisplayRows()
        {
            var columns = VisibleColumns.ToList();
            // Only the caption row and data rows are produced: TotalSummary and GroupSummary items
            // add no footer or group rows here, whereas DevExpress exports the summaries the grid
            // shows.
            var rows = new List<string[]> { columns.Select(column => column.Caption ?? column.FieldName).ToArray() };
            // Items are taken in the data source's own order, and FilterExpression, sorting and
            // paging are not applied; DevExpress exports only the rows that pass the grid's
            // filter, in its sort order.
            IEnumerable items = DataSource is DataTable table ? table.Rows : (IEnumerable)DataSource ?? new object[0];
            int index = 0;
            foreach (object item in items)
            {
                rows.Add(columns.Select(column =>
                {
                    object value = item is DataRow row
                        ? (row.Table.Columns.Contains(column.FieldName) ? row[column.FieldName] : null)
                        : TypeDescriptor.GetProperties(item)[column.FieldName]?.GetValue(item);
                    var e = new BootstrapGridViewColumnDisplayTextEventArgs(column, index, value);
                    CustomColumnDisplayText?.Invoke(this, e);
                    return e.DisplayText;
                }).ToArray());
                index++;
            }
            return rows;
        }
    }

    public delegate void BootstrapGridViewColumnDisplayTextEventHandler(object sender, BootstrapGridViewColumnDisplayTextEventArgs e);

    /// <summary>A cell about to be displayed: its column, row and value; a handler may set its text.</summary>
    public class BootstrapGridViewColumnDisplayTextEventArgs : EventArgs
    {
        public BootstrapGridViewColumnDisplayTextEventArgs(BootstrapGridViewDataColumn column, int visibleIndex, object value)
        {
            Column = column;
            VisibleIndex = visibleIndex;
            Value = value;
            DisplayText = Convert.ToString(value);
        }

        public BootstrapGridViewDataColumn Column { get; }
        public int VisibleIndex { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public class BootstrapGridViewCssClasses
    {
        public string Control { get; set; } = "";
    }

    public class BootstrapGridViewSettings : ASPxGridViewSettings { }

    public class BootstrapGridViewBehaviorSettings : ASPxGridViewBehaviorSettings { }

    public class BootstrapGridViewPagerSettings : ASPxGridViewPagerSettings { }

    public class BootstrapGridViewBootstrapSpecificSettings : PropertiesBase
    {
        public bool Striped { get; set; }
        public BootstrapSizing Sizing { get; set; }
    }

    public enum BootstrapSizing { }

    public class BootstrapGridViewDataColumn
    {
        public string FieldName { get; set; }
        public object PropertiesEdit { get; set; }
        public ITemplate DataItemTemplate { get; set; }
        public string Caption { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class BootstrapGridViewTextColumn : BootstrapGridViewDataColumn { }

    public class BootstrapGridViewColumnCollection : Collection<BootstrapGridViewDataColumn>
    {
        public void AddRange(BootstrapGridViewDataColumn[] columns) { foreach (BootstrapGridViewDataColumn column in columns) Add(column); }
    }

    public class BootstrapTreeView : ASPxWebControl
    {
        // The top-level nodes are the children of a root that is not shown, so they too have a Parent.
        private readonly BootstrapTreeViewNode root = new BootstrapTreeViewNode(null);

        public BootstrapTreeViewNodeCollection Nodes => root.Nodes;

        // Expanding is a state of the drawn tree; the stand-in draws nothing.
        public void ExpandAll() { }
    }

    public class BootstrapTreeViewNode
    {
        internal BootstrapTreeViewNode(BootstrapTreeViewNode parent)
        {
            Parent = parent;
            Nodes = new BootstrapTreeViewNodeCollection(this);
        }

        public string Text { get; set; }
        public string Name { get; set; }
        public string TextCssClass { get; set; }
        public string IconCssClass { get; set; }
        public BootstrapTreeViewNode Parent { get; }
        public BootstrapTreeViewNodeCollection Nodes { get; }
    }

    public class BootstrapTreeViewNodeCollection : StateManagedCollectionBase
    {
        private readonly BootstrapTreeViewNode owner;

        internal BootstrapTreeViewNodeCollection(BootstrapTreeViewNode owner)
        {
            this.owner = owner;
        }

        public BootstrapTreeViewNode Add(string text, string name)
        {
            var node = new BootstrapTreeViewNode(owner) { Text = text, Name = name };
            Items.Add(node);
            return node;
        }
    }
}

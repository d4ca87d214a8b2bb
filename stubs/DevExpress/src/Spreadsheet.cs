// Plain stand-in for the DevExpress reporting and web-control framework (not served by NuGet).
// Only the types and members that MelriVik.UtileriasDevExpress calls. A workbook is a ClosedXML
// workbook: it reads and writes XLSX, and its worksheets, ranges, fonts, fills, borders, page
// settings, frozen rows and filters are ClosedXML's. Indexes are zero-based, as the callers count.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using ClosedXML.Excel;

namespace DevExpress.Spreadsheet
{
    public class Workbook
    {
        internal XLWorkbook Book = new XLWorkbook();

        /// <summary>A new workbook has one worksheet.</summary>
        public Workbook()
        {
            Worksheets = new WorksheetCollection(this);
            Worksheets.Add("Sheet1");
        }

        public WorksheetCollection Worksheets { get; }

        /// <summary>Replaces the workbook with the XLSX read from the stream.</summary>
        public void LoadDocument(Stream stream) => Book = new XLWorkbook(stream);

        public byte[] SaveDocument(DocumentFormat format)
        {
            using (var stream = new MemoryStream())
            {
                Book.SaveAs(stream);
                return stream.ToArray();
            }
        }
    }

    public class WorksheetCollection
    {
        private readonly Workbook workbook;

        internal WorksheetCollection(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public Worksheet this[int index] => new Worksheet(workbook.Book.Worksheet(index + 1));

        public Worksheet Add(string name) => new Worksheet(workbook.Book.AddWorksheet(name));

        public void RemoveAt(int index) => workbook.Book.Worksheet(index + 1).Delete();
    }

    public class Worksheet
    {
        private IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public WorksheetView ActiveView => new WorksheetView(sheet);
        public AutoFilter AutoFilter { get; } = new AutoFilter();
        public CellRange Cells => new CellRange(sheet);
        public ColumnCollection Columns => new ColumnCollection(sheet);
        public RangeProvider Range => new RangeProvider(sheet);

        /// <summary>Keeps the rows up to the given row index in view.</summary>
        public void FreezeRows(int rowOffset) => sheet.SheetView.FreezeRows(rowOffset + 1);

        /// <summary>The range of the cells in use; A1 on an empty worksheet.</summary>
        public CellRange GetUsedRange() => new CellRange(sheet.RangeUsed() ?? sheet.Range("A1"));

        /// <summary>
        /// Makes this worksheet a copy of the source (cells, styles, columns, page settings, view and
        /// filter), possibly of another workbook; it keeps its name and place.
        /// </summary>
        public void CopyFrom(Worksheet source)
        {
            XLWorkbook book = sheet.Workbook;
            string name = sheet.Name;
            int position = sheet.Position;
            sheet.Delete();
            sheet = source.sheet.CopyTo(book, name, position);
        }
    }

    public class WorksheetView
    {
        private readonly IXLWorksheet sheet;

        internal WorksheetView(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public Margins Margins => new Margins(sheet.PageSetup.Margins);

        public PageOrientation Orientation
        {
            get => (PageOrientation)Enum.Parse(typeof(PageOrientation), sheet.PageSetup.PageOrientation.ToString());
            set => sheet.PageSetup.PageOrientation = (XLPageOrientation)Enum.Parse(typeof(XLPageOrientation), value.ToString());
        }

        // Both enumerations number the paper sizes as the Windows printer settings do.
        public PaperKind PaperKind
        {
            get => (PaperKind)(int)sheet.PageSetup.PaperSize;
            set => sheet.PageSetup.PaperSize = (XLPaperSize)(int)value;
        }

        public bool ShowGridlines
        {
            get => sheet.ShowGridLines;
            set => sheet.ShowGridLines = value;
        }
    }

    public class Margins
    {
        private readonly IXLMargins margins;

        internal Margins(IXLMargins margins)
        {
            this.margins = margins;
        }

        public float Left { get => (float)margins.Left; set => margins.Left = value; }
        public float Top { get => (float)margins.Top; set => margins.Top = value; }
        public float Right { get => (float)margins.Right; set => margins.Right = value; }
        public float Bottom { get => (float)margins.Bottom; set => margins.Bottom = value; }
    }

    public class CellRange
    {
        internal readonly IXLRangeBase Range;

        internal CellRange(IXLRangeBase range)
        {
            Range = range;
        }

        public Borders Borders => new Borders(Range.Style.Border);
        public int ColumnCount => RightColumnIndex - LeftColumnIndex + 1;

        public Color FillColor
        {
            get => Range.Style.Fill.BackgroundColor.Color;
            set => Range.Style.Fill.BackgroundColor = XLColor.FromColor(value);
        }

        public SpreadsheetFont Font => new SpreadsheetFont(Range.Style.Font);
        public int LeftColumnIndex => Range.RangeAddress.FirstAddress.ColumnNumber - 1;
        public int RightColumnIndex => Range.RangeAddress.LastAddress.ColumnNumber - 1;
        public int TopRowIndex => Range.RangeAddress.FirstAddress.RowNumber - 1;
    }

    public class SpreadsheetFont
    {
        private readonly IXLFont font;

        internal SpreadsheetFont(IXLFont font)
        {
            this.font = font;
        }

        public bool Bold { get => font.Bold; set => font.Bold = value; }
        public Color Color { get => font.FontColor.Color; set => font.FontColor = XLColor.FromColor(value); }
        public string Name { get => font.FontName; set => font.FontName = value; }
        public double Size { get => font.FontSize; set => font.FontSize = value; }
    }

    public class Borders
    {
        private readonly IXLBorder border;

        internal Borders(IXLBorder border)
        {
            this.border = border;
        }

        /// <summary>Gives every edge inside and around the range the style and colour.</summary>
        public void SetAllBorders(Color color, BorderLineStyle style)
        {
            var line = (XLBorderStyleValues)Enum.Parse(typeof(XLBorderStyleValues), style.ToString());
            border.SetOutsideBorder(line).Border.SetInsideBorder(line)
                .Border.SetOutsideBorderColor(XLColor.FromColor(color)).Border.SetInsideBorderColor(XLColor.FromColor(color));
        }
    }

    public class ColumnCollection
    {
        private readonly IXLWorksheet sheet;

        internal ColumnCollection(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public Column this[int index] => new Column(index);

        /// <summary>Fits the width of the columns from first to last to their contents.</summary>
        public void AutoFit(int first, int last) => sheet.Columns(first + 1, last + 1).AdjustToContents();
    }

    public class Column
    {
        private readonly int index;

        internal Column(int index)
        {
            this.index = index;
        }

        /// <summary>The column's letters: A for 0, Z for 25, AA for 26.</summary>
        public string Heading
        {
            get
            {
                string heading = "";
                for (int i = index + 1; i > 0; i = (i - 1) / 26)
                    heading = (char)('A' + (i - 1) % 26) + heading;
                return heading;
            }
        }
    }

    public class RangeProvider
    {
        private readonly IXLWorksheet sheet;

        internal RangeProvider(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public CellRange this[string reference] => new CellRange(sheet.Range(reference));
    }

    public class AutoFilter
    {
        public void Apply(CellRange range) => range.Range.SetAutoFilter();
    }

    public enum BorderLineStyle { None }

    public enum PageOrientation { Landscape }

    public enum DocumentFormat { Xlsx }
}

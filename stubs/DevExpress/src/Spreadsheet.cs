// Plain stand-in for the DevExpress reporting and web-control framework (not served by NuGet).
// Only the types and members that MelriVik.UtileriasDevExpress calls. A workbook keeps its
// worksheets and their page and range settings but holds no cells, so the calls that work on
// cells change nothing; reading and writing a file need the real spreadsheet engine, so those
// calls throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace DevExpress.Spreadsheet
{
    public class Workbook
    {
        /// <summary>A new workbook has one worksheet.</summary>
        public Workbook()
        {
            Worksheets.Add("Sheet1");
        }

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        public void LoadDocument(Stream stream)
        {
            throw new NotSupportedException("The DevExpress stand-in has no spreadsheet engine: it reads no workbook.");
        }

        public byte[] SaveDocument(DocumentFormat format)
        {
            throw new NotSupportedException("The DevExpress stand-in has no spreadsheet engine: it writes no workbook.");
        }
    }

    public class WorksheetCollection
    {
        private readonly List<Worksheet> worksheets = new List<Worksheet>();

        public Worksheet this[int index] => worksheets[index];

        public Worksheet Add(string name)
        {
            var worksheet = new Worksheet();
            worksheets.Add(worksheet);
            return worksheet;
        }

        public void RemoveAt(int index) => worksheets.RemoveAt(index);
    }

    public class Worksheet
    {
        public WorksheetView ActiveView { get; } = new WorksheetView();
        public AutoFilter AutoFilter { get; } = new AutoFilter();
        public CellRange Cells { get; } = new CellRange();
        public ColumnCollection Columns { get; } = new ColumnCollection();
        public RangeProvider Range { get; } = new RangeProvider();

        public void FreezeRows(int rowOffset) { }

        /// <summary>The range of the cells in use: none, since the stand-in holds no cells.</summary>
        public CellRange GetUsedRange() => new CellRange();

        public void CopyFrom(Worksheet source) { }
    }

    public class WorksheetView
    {
        public Margins Margins { get; } = new Margins();
        public PageOrientation Orientation { get; set; }
        public PaperKind PaperKind { get; set; }
        public bool ShowGridlines { get; set; }
    }

    public class Margins
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }

    public class CellRange
    {
        public Borders Borders { get; } = new Borders();
        public int ColumnCount => RightColumnIndex - LeftColumnIndex + 1;
        public Color FillColor { get; set; }
        public SpreadsheetFont Font { get; } = new SpreadsheetFont();
        public int LeftColumnIndex { get; }
        public int RightColumnIndex { get; }
        public int TopRowIndex { get; }
    }

    public class SpreadsheetFont
    {
        public bool Bold { get; set; }
        public Color Color { get; set; }
        public string Name { get; set; }
        public double Size { get; set; }
    }

    public class Borders
    {
        public void SetAllBorders(Color color, BorderLineStyle style) { }
    }

    public class ColumnCollection
    {
        public Column this[int index] => new Column(index);

        public void AutoFit(int first, int last) { }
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
        public CellRange this[string reference] => new CellRange();
    }

    public class AutoFilter
    {
        public void Apply(CellRange range) { }
    }

    public enum BorderLineStyle { None }

    public enum PageOrientation { Landscape }

    public enum DocumentFormat { Xlsx }
}

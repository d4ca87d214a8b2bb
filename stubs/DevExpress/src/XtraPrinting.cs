// Plain stand-in for the DevExpress reporting and web-control framework (not served by NuGet).
// Only the types and members that MelriVik.UtileriasDevExpress calls. The printing system keeps
// its settings. CreateDocument gathers the grid tables of a link's grid exporters; ExportToPdf
// writes them through PdfPig as pages of text in DejaVu Sans (Debian's fonts-dejavu-core): on
// each page the header's centre text, the captions and as many rows as fit, the columns scaled
// to the page width, on the link's paper and orientation with the printing system's margins.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using DevExpress.Export;
using DevExpress.Web;
using DevExpress.XtraPrinting;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace DevExpress.XtraPrinting
{
    public struct PaddingInfo
    {
        public PaddingInfo(int left, int right, int top, int bottom, float dpi)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
            Dpi = dpi;
        }

        internal int Left { get; set; }
        internal int Right { get; set; }
        internal int Top { get; set; }
        internal int Bottom { get; set; }
        internal float Dpi { get; set; }
    }

    public enum TextAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomCenter }

    public enum ImageSizeMode { ZoomImage }

    public enum BorderDashStyle { Solid }

    public enum TextExportMode { Text }

    public class XlsxExportOptionsEx
    {
        public ExportType ExportType { get; set; }
        public TextExportMode TextExportMode { get; set; }
    }

    public class PrintingSystemBase
    {
        public Document Document { get; } = new Document();
        public XtraPageSettingsBase PageSettings { get; } = new XtraPageSettingsBase();
        public ExportOptions ExportOptions { get; } = new ExportOptions();

        private const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        private const double FontSize = 10;

        public void ExportToPdf(Stream stream)
        {
            LinkBase link = Document.Link;
            // Margins are in hundredths of an inch, PDF units are points.
            double left = PageSettings.LeftMargin * 0.72, right = PageSettings.RightMargin * 0.72;
            double top = PageSettings.TopMargin * 0.72, bottom = PageSettings.BottomMargin * 0.72;
            using (var builder = new PdfDocumentBuilder())
            {
                PdfDocumentBuilder.AddedFont font = builder.AddTrueTypeFont(File.ReadAllBytes(FontFile));
                // A3 Extra (322 × 445 mm), which the exports print on, or PdfPig's size of the same name.
                PdfPageBuilder NewPage() => link.PaperKind == PaperKind.A3Extra
                    ? (link.Landscape ? builder.AddPage(1261.4, 912.8) : builder.AddPage(912.8, 1261.4))
                    : builder.AddPage(Enum.TryParse(link.PaperKind.ToString(), out PageSize size) && size != PageSize.Custom ? size : PageSize.A4, !link.Landscape);
                foreach (var (header, rows) in Document.Tables)
                {
                    PdfPageBuilder page = NewPage();
                    // Each column is as wide as its widest text plus half a letter, at size 1.
                    double[] widths = Enumerable.Range(0, rows[0].Length)
                        .Select(column => rows.Max(row => TextWidth(page, font, row[column], 1)) + 0.5).ToArray();
                    double width = page.PageSize.Width - left - right;
                    double fontSize = Document.AutoFitToPagesWidth > 0 ? Math.Min(FontSize, width / widths.Sum()) : FontSize;
                    double line = fontSize * 1.4, y = 0;
                    void Write(string[] cells)
                    {
                        double x = left;
                        for (int column = 0; column < cells.Length; column++)
                        {
                            if (!string.IsNullOrEmpty(cells[column]))
                                page.AddText(cells[column], fontSize, new PdfPoint(x, y), font);
                            x += widths[column] * fontSize;
                        }
                        y -= line;
                    }
                    void StartPage()
                    {
                        y = page.PageSize.Height - top - line;
                        if (!string.IsNullOrEmpty(header))
                            page.AddText(header, fontSize, new PdfPoint((page.PageSize.Width - TextWidth(page, font, header, fontSize)) / 2, y), font);
                        y -= line;
                        Write(rows[0]);
                    }
                    StartPage();
                    foreach (string[] row in rows.Skip(1))
                    {
                        if (y < bottom)
                        {
                            page = NewPage();
                            StartPage();
                        }
                        Write(row);
                    }
                }
                byte[] pdf = builder.Build();
                stream.Write(pdf, 0, pdf.Length);
            }
        }

        private static double TextWidth(PdfPageBuilder page, PdfDocumentBuilder.AddedFont font, string text, double fontSize)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            IReadOnlyList<Letter> letters = page.MeasureText(text, fontSize, new PdfPoint(0, 0), font);
            return letters.Last().EndBaseLine.X - letters.First().StartBaseLine.X;
        }
    }

    public class Document
    {
        public int AutoFitToPagesWidth { get; set; }

        /// <summary>The link that created the document; its paper and orientation are read when it is written.</summary>
        internal LinkBase Link { get; set; }

        /// <summary>Per grid: the page header's centre text, then its captions and rows.</summary>
        internal List<(string Header, List<string[]> Rows)> Tables { get; set; } = new List<(string, List<string[]>)>();
    }

    public class XtraPageSettingsBase
    {
        public int TopMargin { get; set; }
        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }
        public int BottomMargin { get; set; }
    }

    public class ExportOptions
    {
        public PdfExportOptions Pdf { get; } = new PdfExportOptions();
    }

    public class PdfExportOptions
    {
        public bool Compressed { get; set; }
        public string NeverEmbeddedFonts { get; set; }
    }

    public class LinkBase
    {
        public LinkBase(PrintingSystemBase printingSystem)
        {
            PrintingSystemBase = printingSystem;
        }

        public PrintingSystemBase PrintingSystemBase { get; }
        public bool Landscape { get; set; }
        public PaperKind PaperKind { get; set; }

        /// <summary>Gathers the link's grid tables into its printing system's document.</summary>
        public void CreateDocument()
        {
            PrintingSystemBase.Document.Link = this;
            PrintingSystemBase.Document.Tables = Tables().ToList();
        }

        internal virtual IEnumerable<(string Header, List<string[]> Rows)> Tables() => Enumerable.Empty<(string, List<string[]>)>();
    }
}

namespace DevExpress.XtraPrintingLinks
{
    public class CompositeLinkBase : LinkBase
    {
        public CompositeLinkBase(PrintingSystemBase printingSystem) : base(printingSystem) { }

        public Collection<LinkBase> Links { get; } = new Collection<LinkBase>();

        internal override IEnumerable<(string Header, List<string[]> Rows)> Tables() => Links.SelectMany(link => link.Tables());
    }

    public class PrintableComponentLinkBase : LinkBase
    {
        public PrintableComponentLinkBase(PrintingSystemBase printingSystem) : base(printingSystem) { }

        public object Component { get; set; }

        internal override IEnumerable<(string Header, List<string[]> Rows)> Tables()
        {
            if (Component is ASPxGridViewExporter exporter)
                yield return (exporter.PageHeader.Center, exporter.Rows());
        }
    }
}

namespace DevExpress.XtraPrinting.BarCode
{
    public abstract class BarCodeGeneratorBase { }

    public class Code128Generator : BarCodeGeneratorBase { }

    public class QRCodeGenerator : BarCodeGeneratorBase
    {
        public QRCodeCompactionMode CompactionMode { get; set; }
    }

    public enum QRCodeCompactionMode { Byte }
}

namespace DevExpress.XtraPrinting.Drawing
{
    /// <summary>An image as the designer stores it: its format and its encoded bytes.</summary>
    public class ImageSource
    {
        public ImageSource(string format, string data)
        {
            Format = format;
            Data = data;
        }

        internal string Format { get; set; }
        internal string Data { get; set; }
    }

    public enum DirectionMode { ForwardDiagonal, Vertical }
}

namespace DevExpress.XtraPrinting.Shape
{
    public class ShapeRectangle
    {
        public int Fillet { get; set; }
    }
}

namespace DevExpress.Export
{
    public enum ExportType { WYSIWYG }
}

namespace DevExpress.Utils
{
    public struct PointFloat
    {
        public PointFloat(float x, float y)
        {
            X = x;
            Y = y;
        }

        internal float X { get; set; }
        internal float Y { get; set; }
    }

    public enum DefaultBoolean { True }
}

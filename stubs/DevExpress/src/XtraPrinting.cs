// Plain stand-in for the DevExpress reporting and web-control framework (not served by NuGet).
// Only the types and members that MelriVik.UtileriasDevExpress calls. The printing system keeps
// its settings; building a document and writing a PDF need the real printing engine, so those
// calls throw NotSupportedException.
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.IO;
using DevExpress.Export;
using DevExpress.XtraPrinting;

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

        public void ExportToPdf(Stream stream)
        {
            throw new NotSupportedException("The DevExpress stand-in has no printing engine: it writes no PDF.");
        }
    }

    public class Document
    {
        public int AutoFitToPagesWidth { get; set; }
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

        public void CreateDocument()
        {
            throw new NotSupportedException("The DevExpress stand-in has no printing engine: it builds no document.");
        }
    }
}

namespace DevExpress.XtraPrintingLinks
{
    public class CompositeLinkBase : LinkBase
    {
        public CompositeLinkBase(PrintingSystemBase printingSystem) : base(printingSystem) { }

        public Collection<LinkBase> Links { get; } = new Collection<LinkBase>();
    }

    public class PrintableComponentLinkBase : LinkBase
    {
        public PrintableComponentLinkBase(PrintingSystemBase printingSystem) : base(printingSystem) { }

        public object Component { get; set; }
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

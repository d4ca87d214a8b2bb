// Plain stand-in for the DevExpress reporting and web-control framework (not served by NuGet).
// Only the types and members that MelriVik.UtileriasDevExpress calls; it renders, prints and
// exports nothing. Reports hold their bands and controls, find controls by name, and save and
// load their layout as a plain XML of the control tree (see LayoutXml.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting.Shape;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public class XRControl : Component
    {
        public string Name { get; set; }
        public float Dpi { get; set; }
        public PointFloat LocationFloat { get; set; }
        public SizeF SizeF { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public BorderDashStyle BorderDashStyle { get; set; }
        public PaddingInfo Padding { get; set; }
        public string Text { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public bool Visible { get; set; } = true;
        public StylePriority StylePriority { get; } = new StylePriority();
        public ExpressionBindingCollection ExpressionBindings { get; } = new ExpressionBindingCollection();
        public XRBindingCollection DataBindings { get; } = new XRBindingCollection();
        public XRControlCollection Controls { get; } = new XRControlCollection();

        internal virtual IEnumerable<XRControl> Children => Controls;

        /// <summary>Depth-first search of the whole control tree below this control.</summary>
        public XRControl FindControl(string name, bool ignoreCase)
        {
            foreach (XRControl child in Children)
            {
                if (string.Equals(child.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    return child;
                XRControl found = child.FindControl(name, ignoreCase);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class StylePriority
    {
        public bool UseFont { get; set; } = true;
        public bool UseTextAlignment { get; set; } = true;
        public bool UseBackColor { get; set; } = true;
        public bool UseForeColor { get; set; } = true;
        public bool UseBorderColor { get; set; } = true;
        public bool UseBorderDashStyle { get; set; } = true;
        public bool UsePadding { get; set; } = true;
    }

    public class XRLabel : XRControl
    {
        public bool CanShrink { get; set; }
        public bool Multiline { get; set; }
        public string TextFormatString { get; set; }
    }

    public class XRShape : XRControl
    {
        public Color FillColor { get; set; }
        public float LineWidth { get; set; }
        public ShapeRectangle Shape { get; set; }
    }

    public class XRLine : XRControl
    {
        public DashStyle LineStyle { get; set; }
        public float LineWidth { get; set; }
    }

    public class XRPictureBox : XRControl
    {
        public ImageSource ImageSource { get; set; }
        public ImageSizeMode Sizing { get; set; }
    }

    public class XRBarCode : XRControl
    {
        public HorizontalAnchorStyles AnchorHorizontal { get; set; }
        public bool AutoModule { get; set; }
        public float Module { get; set; }
        public BarCodeGeneratorBase Symbology { get; set; }
        public bool ShowText { get; set; }
        public bool LockedInUserDesigner { get; set; }
    }

    public class XRPanel : XRControl
    {
    }

    public class Band : XRControl
    {
        public float HeightF { get; set; }
    }

    public class TopMarginBand : Band { }
    public class BottomMarginBand : Band { }
    public class ReportHeaderBand : Band { }
    public class PageFooterBand : Band { }
    public class GroupHeaderBand : Band { }
    public class GroupFooterBand : Band { }

    public class ReportFooterBand : Band
    {
        public bool PrintAtBottom { get; set; }
    }

    public class DetailBand : Band
    {
        public HierarchyPrintOptions HierarchyPrintOptions { get; } = new HierarchyPrintOptions();
        public bool Expanded { get; set; }
    }

    public class HierarchyPrintOptions
    {
        public float Indent { get; set; }
    }

    /// <summary>A band that holds bands of its own and a data source.</summary>
    public class XtraReportBase : Band
    {
        public BandCollection Bands { get; } = new BandCollection();
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public string FilterString { get; set; }

        internal override IEnumerable<XRControl> Children => Bands.Cast<XRControl>().Concat(Controls);
    }

    public class DetailReportBand : XtraReportBase
    {
        public int Level { get; set; }
        public PageBreak PageBreak { get; set; }
    }

    public class XtraReport : XtraReportBase, ISupportInitialize
    {
        public string DisplayName { get; set; }
        /// <summary>
        /// Margins stays null until it is set in this stub, whereas a new DevExpress report starts
        /// with margins of 100 report units on each side.
        /// </summary>
        public Margins Margins { get; set; }
        public int PageHeight { get; set; }
        public int PageWidth { get; set; }
        /// <summary>
        /// PaperKind starts at its enum default, Custom, in this stub, whereas a new DevExpress
        /// report starts on Letter paper.
        /// </summary>
        public PaperKind PaperKind { get; set; }
        public ReportUnit ReportUnit { get; set; }
        public bool RollPaper { get; set; }
        public float SnapGridSize { get; set; }
        public string Version { get; set; }
        public bool DrawWatermark { get; set; }
        public XRWatermark Watermark { get; } = new XRWatermark();
        public ParameterCollection Parameters { get; } = new ParameterCollection();
        public object Tag { get; set; }

        // Designer code brackets its settings with these; nothing waits for the end of them.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>
        /// Writes only this stub's plain XML of the control tree, not the serialized REPX layout
        /// that DevExpress writes.
        /// </summary>
        public void SaveLayoutToXml(Stream stream)
        {
            new XDocument(LayoutXml.Write(this, "XtraReport", new List<object>())).Save(stream);
        }

        /// <summary>Replaces this report's settings, bands, controls and parameters with a saved layout.</summary>
        public void LoadLayout(Stream stream)
        {
            LayoutXml.Read(XDocument.Load(stream).Root, this, new Dictionary<string, object> { ["0"] = this });
        }
    }

    public class XRWatermark
    {
        public Color ForeColor { get; set; }
        public string Text { get; set; }
        public DirectionMode TextDirection { get; set; }
        public int TextTransparency { get; set; }
        public bool ShowBehind { get; set; }
    }

    public class ExpressionBinding
    {
        public ExpressionBinding(string propertyName, string expression)
        {
            PropertyName = propertyName;
            Expression = expression;
        }

        internal string PropertyName { get; set; }
        internal string Expression { get; set; }
    }

    public class XRBinding
    {
        internal XRBinding(string propertyName, object dataSource, string dataMember, string formatString)
        {
            PropertyName = propertyName;
            DataSource = dataSource;
            DataMember = dataMember;
            FormatString = formatString;
        }

        internal string PropertyName { get; set; }
        internal object DataSource { get; set; }
        public string DataMember { get; internal set; }
        internal string FormatString { get; set; }
    }

    public class ExpressionBindingCollection : Collection<ExpressionBinding>
    {
    }

    public class XRBindingCollection : Collection<XRBinding>
    {
        public void Add(string propertyName, object dataSource, string dataMember) => Add(propertyName, dataSource, dataMember, null);
        public void Add(string propertyName, object dataSource, string dataMember, string formatString) => Add(new XRBinding(propertyName, dataSource, dataMember, formatString));
    }

    public class XRControlCollection : Collection<XRControl>
    {
        public void AddRange(XRControl[] controls) { foreach (XRControl control in controls) Add(control); }
    }

    public class BandCollection : Collection<Band>
    {
        public void AddRange(Band[] bands) { foreach (Band band in bands) Add(band); }
    }

    /// <summary>
    /// This enum holds only TenthsOfAMillimeter, so a new report here already reports that unit.
    /// DevExpress also has HundredthsOfAnInch and Pixels, and a new report there defaults to
    /// HundredthsOfAnInch.
    /// </summary>
    public enum ReportUnit { TenthsOfAMillimeter }

    /// <summary>
    /// This enum holds only BeforeBandExceptFirstEntry, so an unset PageBreak on a DetailReportBand
    /// reads as that value here. DevExpress also has None, BeforeBand, AfterBand and
    /// AfterBandExceptLastEntry, and its default is None.
    /// </summary>
    public enum PageBreak { BeforeBandExceptFirstEntry }

    [Flags]
    public enum HorizontalAnchorStyles { Left = 1, Right = 2, Both = Left | Right }
}

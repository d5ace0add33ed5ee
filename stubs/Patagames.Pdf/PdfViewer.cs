// Stand-in for Patagames.Pdf (a PDF renderer and its viewer control), which can't be had: a plain
// control that loads the document, lays its pages out one under another at the width of the
// control (page size from the first /MediaBox, A4 when there is none) and scrolls through them,
// draws each as a blank sheet and converts points between the control and the pages (PDF points,
// Y up).
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Patagames.Pdf.Enums
{
    [Flags]
    public enum RenderFlags { FPDF_LCD_TEXT = 0x02, FPDF_NO_CATCH = 0x100 }

    public enum BlendTypes { FXDIB_BLEND_MULTIPLY = 3 }
}

namespace Patagames.Pdf.Net
{
    public static class PdfCommon
    {
        public static void Initialize(string licenseKey, string specificPath, string iccPath) { }
    }

    public class PdfDocument
    {
    }
}

namespace Patagames.Pdf.WinForms
{
    static class Namespace { }
}

namespace Patagames.Pdf.Net.Controls.WinForms
{
    public enum MouseModes { Default }

    public enum SizeModes { FitToWidth }

    public enum ViewModes { Vertical }

    public class PdfViewer : ScrollableControl
    {
        private int pageCount;
        private SizeF pageSize;

        public PdfViewer()
        {
            DoubleBuffered = true;
            AutoScroll = true;
        }

        public int CurrentIndex { get; set; }
        public Color CurrentPageHighlightColor { get; set; }
        public PdfDocument Document { get; set; }
        public Color FormHighlightColor { get; set; }
        public Enums.BlendTypes FormsBlendMode { get; set; }
        public string LoadingIconText { get; set; }
        public MouseModes MouseMode { get; set; }
        public int OptimizedLoadThreshold { get; set; }
        public ContentAlignment PageAlign { get; set; }
        public bool PageAutoDispose { get; set; }
        public Color PageBackColor { get; set; } = Color.White;
        public Color PageBorderColor { get; set; } = Color.Black;
        public Padding PageMargin { get; set; }
        public Color PageSeparatorColor { get; set; }
        public Enums.RenderFlags RenderFlags { get; set; }
        public bool ShowCurrentPageHighlight { get; set; }
        public bool ShowLoadingIcon { get; set; }
        public bool ShowPageSeparator { get; set; }
        public SizeModes SizeMode { get; set; }
        public Color TextSelectColor { get; set; }
        public int TilesCount { get; set; }
        public bool UseProgressiveRender { get; set; }
        public ViewModes ViewMode { get; set; }
        public float Zoom { get; set; }

        public void LoadDocument(byte[] pdf)
        {
            string text = Encoding.ASCII.GetString(pdf);
            pageCount = Math.Max(1, Regex.Matches(text, @"/Type\s*/Page(?![a-zA-Z])").Count);
            Match box = Regex.Match(text, @"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");
            pageSize = box.Success
                ? new SizeF(float.Parse(box.Groups[3].Value) - float.Parse(box.Groups[1].Value), float.Parse(box.Groups[4].Value) - float.Parse(box.Groups[2].Value))
                : new SizeF(595, 842);
            Document = new PdfDocument();
            CurrentIndex = 0;
            LayOutPages();
        }

        public void CloseDocument()
        {
            Document = null;
            pageCount = 0;
            CurrentIndex = -1;
            LayOutPages();
        }

        private float Scale => (ClientSize.Width - Padding.Horizontal - PageMargin.Horizontal) / pageSize.Width;

        private RectangleF PageRect(int index)
        {
            float w = pageSize.Width * Scale, h = pageSize.Height * Scale;
            return new RectangleF(Padding.Left + PageMargin.Left, AutoScrollPosition.Y + Padding.Top + PageMargin.Top + index * (h + PageMargin.Vertical), w, h);
        }

        private void LayOutPages()
        {
            AutoScrollMinSize = pageCount == 0 ? Size.Empty
                : new Size(0, (int)(pageCount * (pageSize.Height * Scale + PageMargin.Vertical) + Padding.Vertical));
            Invalidate();
        }

        public int PointInPage(Point pt)
        {
            for (int i = 0; i < pageCount; i++)
                if (PageRect(i).Contains(pt)) return i;
            return -1;
        }

        public PointF ClientToPage(int pageIndex, Point pt)
        {
            RectangleF r = PageRect(pageIndex);
            return new PointF((pt.X - r.Left) / Scale, pageSize.Height - (pt.Y - r.Top) / Scale);
        }

        public Point PageToClient(int pageIndex, PointF pt)
        {
            RectangleF r = PageRect(pageIndex);
            return new Point((int)(r.Left + pt.X * Scale), (int)(r.Top + (pageSize.Height - pt.Y) * Scale));
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayOutPages();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            for (int i = 0; i < pageCount; i++)
            {
                RectangleF r = PageRect(i);
                using (var back = new SolidBrush(PageBackColor)) e.Graphics.FillRectangle(back, r);
                using (var border = new Pen(PageBorderColor)) e.Graphics.DrawRectangle(border, r.X, r.Y, r.Width, r.Height);
            }
            base.OnPaint(e);
        }
    }
}

namespace Patagames.Pdf.Net.Controls.WinForms.ToolBars
{
    public class PdfToolStrip : ToolStrip
    {
        public PdfViewer PdfViewer { get; set; }
    }

    public class PdfToolStripPages : PdfToolStrip
    {
    }

    public class PdfToolStripViewModes : PdfToolStrip
    {
    }

    public class PdfToolStripZoomEx : PdfToolStrip
    {
        public float[] ZoomLevel { get; set; }
    }
}

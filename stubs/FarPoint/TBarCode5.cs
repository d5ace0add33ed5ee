// Stands in for the TBarCode 5 COM barcode control (TBARCODE5Lib.TBarCode5Class) that SpreadPrint2
// draws PDF417 barcodes with: a plain device stand-in that keeps the settings and draws the text in
// a frame where the barcode would go.
using System.Drawing;

namespace TBARCODE5Lib
{
    public enum tag_BarCType { BC_PDF417 = 55 }
    public enum tag_licKind { LK_XRDLLPROD = 4 }
    public enum tag_licProduct { LP_TB2000 = 1 }

    public class TBarCode5Class
    {
        public tag_BarCType BarCode { get; set; }
        public string Text { get; set; } = "";

        public void LicenseMe(string licensee, tag_licKind kind, int count, string key, tag_licProduct product) { }

        /// <summary>Draws onto the device context hdc, in the rectangle (left, top, width, height).</summary>
        public void BCDraw(int hdc, int left, int top, int width, int height)
        {
            using (Graphics g = Graphics.FromHdc(new System.IntPtr(hdc)))
            using (var font = new Font(FontFamily.GenericMonospace, 6f))
            {
                var rect = new Rectangle(left, top, width, height);
                g.DrawRectangle(Pens.Black, rect);
                g.DrawString(Text ?? "", font, Brushes.Black, rect);
            }
        }
    }
}

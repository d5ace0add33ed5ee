// Stands in for the TBarCode 5 COM barcode control (TBARCODE5Lib.TBarCode5Class) that SpreadPrint2
// draws PDF417 barcodes with: a plain device stand-in that keeps its settings and draws nothing
// (the device context it is handed arrives cut to 32 bits and can't be drawn on here).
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

        public void BCDraw(int hdc, int left, int top, int width, int height) { }
    }
}

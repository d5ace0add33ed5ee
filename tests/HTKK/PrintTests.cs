using System;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Utilities.Control;
using Xunit;

namespace Tests.HTKK
{
    // "In" of the declaration window on the shipped declaration T1, through the print option
    // screen and the preview of the installed printer.
    public class PrintTests : HtkkInstall
    {
        public PrintTests()
            : base(("B_3", "Header/tenNNT", "Công ty Thử Nghiệm"), ("B_6", "Header/tenCQTCapCuc", "Cục Thuế TP Hà Nội"))
        {
        }

        // In on the declaration as typed, its table grown to two pages (F5): the print option
        // screen holds the report filled from it (amounts shown as typed, 1.000, the total under the
        // added rows); its
        // preview (Xem trước) of the page chosen, "2", is that page of the installed printer, and so
        // is a print started from the preview; the
        // barcodes (their texts in the run log; the barcode control draws here nothing) carry the
        // declaration's XML with the taxpayer and the typed values.
        [Fact]
        public void In_PrintsTheDeclarationAsTyped_WithItsBarcodes()
        {
            using (frmHTKKSystems main = MainWindow())
            {
                Form period = Period(main);
                string[] report = null;
                PreviewPageInfo[] pages = null, reprinted = null;
                // The dialogs open one inside the other: each is answered after its own loop has started.
                var dialogs = new Timer { Interval = 200 };
                dialogs.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().LastOrDefault(o => o.Visible);
                    if (f is frmMessage)
                        f.BeginInvoke((Action)((Button)f.Controls["btnNo"] ?? (Button)f.Controls["btnYes"]).PerformClick);
                    else if (f is frmHTKKPrintOption && report != null)
                        f.Close(); // Đồng ý failed
                    else if (f is frmHTKKPrintOption)
                    {
                        var rs = (FpSpread)typeof(frmHTKKPrintOption).GetField("reportSpread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        report = new[] { 1, 6, 7, 52, 4 }.Select(r => rs.Sheets[0].Cells[r, 1].Text + " " + rs.Sheets[0].Cells[r, 2].Text).ToArray();
                        Find<TextBox>(f, "txtTrang").Text = "2";
                        f.BeginInvoke((Action)Find<Button>(f, "btnDongY").PerformClick);
                    }
                    else if (f is CoolPrintPreview.CoolPrintPreviewDialog preview)
                    {
                        pages = ((PreviewPrintController)preview.Document.PrintController).GetPreviewPageInfo();
                        // printing from the preview runs the same document once more
                        var again = new PreviewPrintController();
                        preview.Document.PrintController = again;
                        preview.Document.Print();
                        reprinted = again.GetPreviewPageInfo();
                        preview.Close();
                    }
                };
                dialogs.Start();
                OpenDeclaration(period, tk =>
                {
                    SheetView sv = Find<FpSpread>(tk, "winFpSpread").Sheets[0];
                    for (int i = 0; i < 45; i++)
                    {
                        sv.SetActiveCell(6, 1);
                        typeof(frmWinToKhai).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tk, new object[] { new Message(), Keys.F5 });
                    }
                    sv.Cells[1, 2].Text = "1000";
                    sv.Cells[6, 1].Text = "Hàng A"; sv.Cells[6, 2].Text = "250";
                    sv.Cells[7, 1].Text = "Hàng B"; sv.Cells[7, 2].Text = "100";
                    Find<Button>(tk, "cmdPrint").PerformClick();
                    tk.Close();
                });
                dialogs.Stop();
                main.Close();

                Assert.Equal(new[] { "Doanh thu hàng hoá, dịch vụ 1.000", "Hàng A 250", "Hàng B 100", "Tổng cộng bảng kê 350",
                    "Tổng doanh thu ([21] + tổng cộng bảng kê) 1.350" }, report);
                foreach (PreviewPageInfo[] printed in new[] { pages, reprinted })
                {
                    Assert.Single(printed);
                    var page = (System.Drawing.Bitmap)printed[0].Image;
                    int ink = 0;
                    for (int y = 0; y < page.Height / 3; y++)
                        for (int x = 0; x < page.Width; x++)
                            if (page.GetPixel(x, y).GetBrightness() < 0.5f) ink++;
                    Assert.True(ink > 2000, ink + " dark pixels in the rows of the page");
                }
                // Each barcode's text: a header of the declaration, period and number, then its part of the XML.
                string barcodes = string.Concat(File.ReadAllLines("HTKK_LogRun.txt").Where(l => l.Contains("arrBarcode: aa"))
                    .Select(l => l.Substring(l.IndexOf("01/01/2020") + 10)));
                Assert.StartsWith("<HSoThueDTu>", barcodes);
                Assert.Contains("<NNT><mst>" + Mst + "</mst><tenNNT>Công ty Thử Nghiệm</tenNNT>", barcodes);
                Assert.Contains("<ct21>1000</ct21>", barcodes);
                Assert.Contains("<ten>Hàng A</ten><soTien>250</soTien></ChiTiet><ChiTiet><stt>2</stt><ten>Hàng B</ten><soTien>100</soTien>", barcodes);
                Assert.Contains("<ct24>1350</ct24>", barcodes);
            }
        }
    }
}

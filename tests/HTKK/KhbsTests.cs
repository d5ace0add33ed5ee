using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace Tests.HTKK
{
    // The supplementary declaration (bổ sung) of T1 on the shipped data, in a folder of its own
    // (Project being the working folder): the period 05/2024 is saved, then opened again as
    // "Tờ khai bổ sung", changed and summarised with "Tổng hợp KHBS" into the KHBS sheet.
    public class KhbsTests : HtkkInstall
    {
        public KhbsTests()
            : base(("B_3", "Header/tenNNT", "Công ty Thử Nghiệm"), ("B_5", "Header/maCQTCapCuc", "10100"), ("B_6", "Header/tenCQTCapCuc", "Cục Thuế TP Hà Nội"))
        {
        }

        // Answers each message the program shows with the given button (btnYes: Đồng ý / Có).
        static Timer Answer(string button)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                frmMessage msg = Application.OpenForms.OfType<frmMessage>().FirstOrDefault(m => m.Visible);
                if (msg != null) ((Button)msg.Controls[button]).PerformClick();
            };
            timer.Start();
            return timer;
        }

        // Opens T1 for 05/2024 from the main window's period screen (bổ sung or not) and runs work
        // on the declaration window once it shows, then closes it without saving.
        static void Declaration(frmHTKKSystems main, bool boSung, Action<frmWinToKhai, FpSpread> work)
        {
            Exception failed = null;
            OpenDeclaration(Period(main), tk =>
            {
                Timer answer = Answer("btnYes");
                try { work(tk, Find<FpSpread>(tk, "winFpSpread")); }
                catch (Exception ex) { failed = ex; }
                finally
                {
                    answer.Stop();
                    // (Không: not saved on closing)
                    answer = Answer("btnNo");
                    tk.Close();
                    answer.Stop();
                }
            }, boSung, noMessageOpen: true);
            if (failed != null) throw new Exception("on the declaration", failed);
        }

        // The rows of one KHBS table as the summary writes them: STT, name, code, saved, new, difference.
        static string[][] Rows(SheetView khbs, HTKKCMCTableInfo table)
        {
            int first = table.Location.DataLocationTemplateRowStart - 1;
            return Enumerable.Range(first, Math.Max(table.RowsValues.Count, 1))
                .Select(r => Enumerable.Range(0, 6).Select(c => khbs.Cells[r, c].Text).ToArray()).ToArray();
        }

        // Saves [21] = 1.000 for 05/2024 (the table grown to five rows), opens the period as bổ sung (lần 1), lets change alter the
        // declaration and clicks Tổng hợp KHBS; returns the rows of the KHBS sheet's two tables.
        string[][][] Supplement(Action<SheetView> change) => Supplement(change, out _, out _, out _, out _);

        // (also the late days and interest the summary computes, the supplement as Kết xuất writes it
        // and the late days and interest of the KHBS sheet of the report In fills)
        string[][][] Supplement(Action<SheetView> change, out double lateDays, out double interest, out string exported, out (double, double) printed)
        {
            double days = -1, amount = -1;
            (double, double) report = (-1, -1);
            string export = Path.Combine("..", "export.xml"), flag = null;
            string[][][] tables = null;
            string loaiToKhai = null, lan = null, sheet0 = null, saved = null;
            using (frmHTKKSystems main = MainWindow())
            {
                Declaration(main, false, (tk, spread) =>
                {
                    // (its table grown to five rows with F5)
                    for (int i = 0; i < 4; i++)
                    {
                        spread.Sheets[0].SetActiveCell(6, 1);
                        typeof(frmWinToKhai).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tk, new object[] { new Message(), Keys.F5 });
                    }
                    spread.Sheets[0].Cells[1, 2].Text = "1000";
                    Find<Button>(tk, "cmdSave").PerformClick();
                });
                saved = Directory.GetFiles(Path.Combine("..", "DataFiles", Mst), "01_TEST_*.xml").Select(Path.GetFileName).SingleOrDefault();
                Declaration(main, true, (tk, spread) =>
                {
                    loaiToKhai = WinSettings.TTPeriodInfo.LoaiToKhai;
                    lan = WinSettings.TTPeriodInfo.SoLan;
                    sheet0 = spread.Sheets[0].Cells[1, 2].Text;
                    change(spread.Sheets[0]);
                    Button tongHop = Find<Button>(tk, "btnTongHopKHBS");
                    Assert.True(tongHop.Visible);
                    tongHop.PerformClick();
                    int k = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                    HTKKCMCSheetInfo info = WinSettings.ToKhaiInfo.SheetInfos[k];
                    Assert.Equal(("KHBS", true), (spread.Sheets[k].SheetName, spread.Sheets[k].Visible));
                    tables = info.Tables.Select(t => Rows(spread.Sheets[k], t)).ToArray();
                    SheetView khbs = spread.Sheets[k];
                    int r = Enumerable.Range(0, khbs.RowCount).First(i => khbs.Cells[i, 1].Text == "1. Số ngày chậm nộp");
                    days = Convert.ToDouble(khbs.Cells[r, 5].Value);
                    amount = Convert.ToDouble(khbs.Cells[r + 1, 5].Value);
                    flag = WinDoWorkEvent.WinDoWorkExportXML(spread, export);
                    var print = new Timer { Interval = 200 };
                    print.Tick += (s, e) =>
                    {
                        frmHTKKPrintOption f = Application.OpenForms.OfType<frmHTKKPrintOption>().FirstOrDefault(o => o.Visible);
                        if (f == null) return;
                        print.Stop();
                        var rs = ((FpSpread)typeof(frmHTKKPrintOption).GetField("reportSpread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).Sheets[k];
                        report = (Convert.ToDouble(rs.Cells[r, 5].Value), Convert.ToDouble(rs.Cells[r + 1, 5].Value));
                        f.Close();
                    };
                    print.Start();
                    Find<Button>(tk, "cmdPrint").PerformClick();
                    print.Stop();
                });
                main.Close();
            }
            Assert.Equal("01_TEST_052024_201.xml", saved);
            Assert.Equal(("B", "1", "1.000"), (loaiToKhai, lan, sheet0));
            Assert.Equal("", flag);
            lateDays = days;
            interest = amount;
            printed = report;
            exported = File.ReadAllText(export);
            return tables;
        }

        // [21] raised from 1.000 to 1.500 raises [24] too (above the table, which grew before the
        // save): both are listed under I (increase of the tax due) with the saved value, the new
        // one and the difference; II keeps its empty row.
        // The supplement is dated today, late since the deadline 20/06/2024: the late days and the
        // late interest (0.03 % a day on the increases) follow. The export (loaiTKhai B) carries the
        // KHBS sheet in PLuc and passes the supplement's XSD (KHBS_01_TEST_201.xsd); In prints them.
        [Fact]
        public void ABoSungOfASavedPeriod_ListsTheChangedIndicatorsInTheKhbsSheet()
        {
            string[][][] tables = Supplement(sheet => sheet.Cells[1, 2].Text = "1500", out double lateDays, out double interest, out string exported, out var printed);
            Assert.Contains("<loaiTKhai>B</loaiTKhai>", exported);
            Assert.Contains("<PL01_KHBS>", exported);
            int days = (DateTime.Today - new DateTime(2024, 6, 20)).Days;
            Assert.Equal(days, lateDays);
            Assert.Equal(Math.Round(days * 1000 * 0.03 / 100, MidpointRounding.AwayFromZero), interest);
            Assert.Equal((lateDays, interest), printed);
            Assert.Equal(new[]
            {
                new[] { "1", "Doanh thu hàng hoá, dịch vụ", "[21]", "1.000", "1.500", "500" },
                new[] { "2", "Tổng doanh thu", "[24]", "1.000", "1.500", "500" },
            }, tables[0]);
            Assert.Equal(new[] { new[] { "", "", "", "0", "0", "0" } }, tables[1]);
        }

        // An indicator goes to I (increase of the tax due) when it rises, to II when it falls, and
        // the other way round when MapMCT marks it DieuChinhTang="1" (a rise lowers the tax); the
        // difference is new minus saved either way.
        [Fact]
        public void TheKhbsTables_FollowTheSignOfTheDifference_ReversedByDieuChinhTang()
        {
            File.WriteAllText("MapMCT.xml", "<Root><Map ID=\"01_TEST\">" +
                "<Cell CellID=\"C_2\" MCT=\"[21]\" Caption=\"Doanh thu\" DieuChinhTang=\"1\" />" +
                "<Cell CellID=\"C_5\" MCT=\"[24]\" Caption=\"Tổng\" DieuChinhTang=\"0\" /></Map></Root>");
            string[][][] tables = Supplement(sheet => sheet.Cells[1, 2].Text = "800");
            Assert.Equal(new[] { new[] { "1", "Doanh thu", "[21]", "1.000", "800", "-200" } }, tables[0]);
            Assert.Equal(new[] { new[] { "1", "Tổng", "[24]", "1.000", "800", "-200" } }, tables[1]);
        }

        // The summary compares an amount (a cell whose DefaultValue has no comma) as text without
        // a zero fraction: 3.0 as 3, while 10.05 keeps its fraction (not 105).
        [Fact]
        public void AnAmount_KeepsItsFraction_WhenTheSummaryComparesIt()
        {
            var tk = (frmWinToKhai)FormatterServices.GetUninitializedObject(typeof(frmWinToKhai));
            var cell = new HTKKCMCTableCellInfo { Controltype = "16", DefaultValue = "0" };
            Assert.Equal(new[] { "10.05", "3" }, new[] { tk.FormatValueDieuChinh(cell, "10.05"), tk.FormatValueDieuChinhStatic(cell, "3.0") });
        }

        // The period screen proposes the latest supplement of the period ("Lần"): the highest
        // bs<n>_ file beside the original, 0 (shown as 1) when there is none.
        [Fact]
        public void TheSupplementNumber_IsTheLatestSavedSupplementOfThePeriod()
        {
            string folder = "..\\DataFiles\\" + Mst;
            string original = folder + "\\01_TEST_052024_201.xml";
            Assert.Equal("0", WinFnProcess.GetSoLanKeKhai(original, "052024"));
            foreach (string name in new[] { "01_TEST_052024_201.xml", "bs1_01_TEST_052024_201.xml", "bs2_01_TEST_052024_201.xml", "bs3_01_TEST_062024_201.xml" })
                File.WriteAllText(Path.Combine("..", "DataFiles", Mst, name), "<Sections />");
            Assert.Equal("2", WinFnProcess.GetSoLanKeKhai(original, "052024"));
        }
    }
}

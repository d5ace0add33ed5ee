using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK;
using HTKK.Forms;
using Xunit;

namespace Tests.HTKK
{
    // HTKK as it starts on the data it ships (copied with its folder layout into a folder of its
    // own, Project being the working folder): the main window, the period screen of the monthly
    // declaration T1 and the declaration window it opens.
    public class StartTests : HtkkInstall
    {
        readonly Dictionary<string, string> messages;

        // The taxpayer as the general-information form saves him.
        public StartTests()
            : base(("B_3", "Header/tenNNT", "Công ty Thử Nghiệm"), ("B_6", "Header/tenCQTCapCuc", "Cục Thuế TP Hà Nội"))
        {
            messages = Messages();
        }

        // The main window as Main opens it for the taxpayer of DataFiles, and the period screen of T1.
        static frmHTKKSystems Start(out Form period)
        {
            frmHTKKSystems main = MainWindow();
            period = Period(main);
            return main;
        }

        // Clicks Đồng ý on the period screen; returns the text of the message it shows (answered
        // at once), "" if none.
        static string Ok(Form period) => Answer("btnYes", Find<Button>(period, "btnDongY").PerformClick);

        // An empty month, a month or year that is none, a year before 2000, a month still to come
        // and one before the form's start (01/01/2020, its date added) are refused with the
        // program's message; the period stays to be corrected.
        [Fact]
        public void ThePeriodScreen_RefusesAnEmptyOrInvalidPeriod_WithItsMessage()
        {
            using (frmHTKKSystems main = Start(out Form period))
            {
                var month = Find<MaskedTextBox>(period, "mskMonth");
                var year = Find<MaskedTextBox>(period, "mskYear");
                Assert.True(month.Visible && year.Visible);
                Assert.False(Find<Control>(period, "mskDay").Visible);
                // A click selects the box: it takes the keys (the hidden appendix list took no focus).
                month.Select();
                Assert.True(month.Focused);

                var cases = new[]
                {
                    ("", "2024", "0017"), ("13", "2024", "0062"), ("05", "20x4", "0067"), ("05", "1999", "0067"),
                    ("01", (DateTime.Today.Year + 1).ToString(), "0044"),
                };
                foreach (var (m, y, id) in cases)
                {
                    month.Text = m;
                    year.Text = y;
                    Assert.Equal(messages[id], Ok(period));
                    Assert.Null(Application.OpenForms.OfType<frmWinToKhai>().FirstOrDefault());
                }
                string shown = null;
                bool opened = false;
                WhenDeclarationShows(() => { month.Text = "12"; year.Text = "2019"; shown = Ok(period); }, tk => { opened = true; tk.Close(); });
                Assert.False(opened);
                Assert.Equal(messages["0441"] + " 01/01/2020", shown);
                main.Close();
            }
        }

        // The period screen opened again after a declaration was closed takes the focus a click
        // gives its month box, as the first one does.
        [Fact]
        public void ThePeriodScreen_AfterADeclarationClosed_TakesTheFocusOfAClick()
        {
            using (frmHTKKSystems main = Start(out Form period))
            {
                OpenDeclaration(period, tk => Answer("btnNo", tk.Close));
                var month = Find<MaskedTextBox>(Period(main), "mskMonth");
                month.Select();
                Assert.True(month.Focused);
                main.Close();
            }
        }

        // The tax code asked at the start is checked: a wrong check digit or a code of 8 digits is
        // refused with the program's message, and no folder is made for it. (The main window is
        // open, as when the start screen comes back after the taxpayer's folder was emptied, so a
        // code taken shows it, not a modal one.)
        [Fact]
        public void TheStartScreen_RefusesAWrongTaxCode_WithItsMessage()
        {
            using (frmHTKKSystems main = MainWindow())
            using (var start = new frmFormStart())
            {
                start.Show();
                foreach (string mst in new[] { "0100231227", "01002312" })
                {
                    Find<TextBox>(start, "txtMst").Text = mst;
                    Assert.Equal(messages["0047"], Answer("btnYes", Find<Button>(start, "btnDongY").PerformClick));
                    Assert.False(Directory.Exists(Path.Combine(root, "DataFiles", mst)));
                }
                Assert.True(start.Visible);
                start.Close();
                main.Close();
            }
        }

        // Main shows the declarations of Menu.xml and the taxpayer; a good period opens the
        // declaration window on the template's sheets, static cells and table; a value typed into
        // [21] or the table recomputes the total [24]; [23] is a check box that takes its tick, [22]
        // a combo.
        [Fact]
        public void Start_ShowsDeclarationsAndTaxpayer_AndAGoodPeriodOpensTheDeclaration()
        {
            using (frmHTKKSystems main = Start(out Form period))
            {
                Assert.Equal(Mst + " : Công ty Thử Nghiệm", main.toolStripStatusMST.Text);
                Assert.NotEmpty(Find<TreeView>(main, "treeMenu").Nodes.Find("100_1", true));

                string[] sheets = null, row = null;
                string menu = null, total = null, checkedBox = null;
                bool comboCell = false;
                OpenDeclaration(period, tk =>
                {
                    try
                    {
                        menu = WinSettings.ToKhaiInfo.MenuID;
                        var spread = Find<FpSpread>(tk, "winFpSpread");
                        sheets = Enumerable.Range(0, spread.Sheets.Count).Where(i => spread.Sheets[i].Visible).Select(i => spread.Sheets[i].SheetName).ToArray();
                        SheetView sv = spread.Sheets[0];
                        row = new[] { sv.Cells[5, 0].Text, sv.Cells[5, 1].Text, sv.Cells[5, 2].Text, sv.Cells[6, 0].Text };
                        sv.Cells[1, 2].Text = "1000";
                        sv.Cells[6, 1].Text = "Hàng A";
                        sv.Cells[6, 2].Text = "250";
                        total = sv.Cells[4, 2].Text;
                        sv.Cells[3, 2].Value = true;
                        checkedBox = Convert.ToString(sv.Cells[3, 2].Value);
                        // (its items are the province catalogue, read once per process)
                        comboCell = sv.Cells[2, 2].CellType is FarPoint.Win.Spread.CellType.ComboBoxCellType;
                    }
                    finally
                    {
                        Answer("btnNo", tk.Close);
                    }
                });

                Assert.Equal("T1", menu);
                Assert.Equal(new[] { "01-TEST" }, sheets);
                Assert.Equal(new[] { "STT", "Tên hàng hoá, dịch vụ", "Số tiền", "1" }, row);
                Assert.Equal("1.250", total);
                Assert.Equal("True", checkedBox);
                Assert.True(comboCell);
                main.Close();
            }
        }

        // The taxpayer form (100_1, no period) shows the tax code that the program writes into its
        // text cell T2 through the formula of B2, leading zero and all.
        [Fact]
        public void TheTaxpayerForm_ShowsTheTaxCodeWithItsLeadingZero()
        {
            using (frmHTKKSystems main = MainWindow())
            {
                string shown = null;
                WhenDeclarationShows(() => main.OpenPeriod(Find<TreeView>(main, "treeMenu").Nodes.Find("100_1", true).Single()), tk =>
                {
                    shown = Find<FpSpread>(tk, "winFpSpread").Sheets[0].Cells[1, 1].Text;
                    tk.Close();
                });
                Assert.Equal(Mst, shown);
                main.Close();
            }
        }

        // The taxpayer form, filled at the first start (no Header.xml yet), takes the tax office the
        // declarations are filed with: saved (Ghi), it is the office (maCQTNoiNop, tenCQTNoiNop)
        // of T1's export.
        [Fact]
        public void TheFilingOfficeOfTheTaxpayerForm_ReachesTheExport()
        {
            File.Delete(Path.Combine("..", "DataFiles", Mst, "Header.xml"));
            string export = Path.Combine("..", "export.xml"), flag = null;
            using (frmHTKKSystems main = MainWindow())
            {
                WhenDeclarationShows(() => main.OpenPeriod(Find<TreeView>(main, "treeMenu").Nodes.Find("100_1", true).Single()), tk =>
                {
                    SheetView sv = Find<FpSpread>(tk, "winFpSpread").Sheets[0];
                    sv.Cells[2, 1].Text = "Công ty Thử Nghiệm";
                    sv.Cells[5, 1].Text = "Cục Thuế TP Hà Nội";
                    sv.Cells[6, 1].Text = "10101";
                    sv.Cells[7, 1].Text = "Chi cục Thuế Ba Đình";
                    Answer("btnYes", Find<Button>(tk, "cmdSave").PerformClick);
                    Answer("btnNo", tk.Close);
                });
                OpenDeclaration(Period(main), tk =>
                {
                    flag = WinDoWorkEvent.WinDoWorkExportXML(Find<FpSpread>(tk, "winFpSpread"), export);
                    Answer("btnNo", tk.Close);
                });
                main.Close();
            }
            Assert.Equal("", flag);
            Assert.Contains("<maCQTNoiNop>10101</maCQTNoiNop>", File.ReadAllText(export));
            Assert.Contains("<tenCQTNoiNop>Chi cục Thuế Ba Đình</tenCQTNoiNop>", File.ReadAllText(export));
        }
    }
}

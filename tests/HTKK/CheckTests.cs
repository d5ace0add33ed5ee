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
    // Kiểm tra and Ghi against the rules of the shipped templates (their Validate cells), and the
    // messages of the declaration's jobs.
    public class CheckTests : HtkkInstall
    {
        public CheckTests()
            : base(("B_3", "Header/tenNNT", "Công ty Thử Nghiệm"), ("B_6", "Header/tenCQTCapCuc", "Cục Thuế TP Hà Nội"))
        {
        }

        // The mouse over the grid, as before a click on a button (Kết xuất takes the active cell
        // from the last mouse move).
        static void Hover(frmWinToKhai tk) => typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Find<FpSpread>(tk, "winFpSpread"), new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0) });

        // Nhập từ XML with the file typed into the file dialog; returns the message it shows.
        static string ImportXml(frmWinToKhai tk, string file)
        {
            using (Suite.Choosing(file))
                return Answer("btnYes", Find<Button>(tk, "cmdImportXML").PerformClick);
        }

        // Kiểm tra on T1: a negative amount in the table (the cell refuses a typed one, a schedule or
        // file can bring it) fails it, the cell marked with its message, and Kết xuất and In refuse
        // with theirs; right values then pass.
        [Fact]
        public void KiemTra_ReportsANegativeAmount_AndPassesRightValues()
        {
            string passed = null, failed = null, noteRow = null, export = null, print = null;
            using (frmHTKKSystems main = MainWindow())
            {
                OpenDeclaration(Period(main), tk =>
                {
                    SheetView sv = Find<FpSpread>(tk, "winFpSpread").Sheets[0];
                    Button check = Find<Button>(tk, "cmdKiemTra");
                    sv.Cells[6, 1].Text = "Hàng A"; sv.Cells[6, 2].Text = "-250";
                    failed = Answer("btnYes", check.PerformClick);
                    noteRow = sv.Cells[6, 2].Note;
                    Hover(tk);
                    export = Answer("btnYes", Find<Button>(tk, "cmdExport").PerformClick);
                    print = Answer("btnYes", Find<Button>(tk, "cmdPrint").PerformClick);
                    sv.Cells[1, 2].Text = "1000";
                    sv.Cells[6, 2].Text = "250";
                    passed = Answer("btnYes", check.PerformClick);
                    Answer("btnNo", tk.Close);
                });
                main.Close();
            }
            var msg = Messages();
            Assert.Equal(msg["0157"], passed);
            Assert.Equal(msg["0158"], failed);
            Assert.Equal(msg["0700"], noteRow);
            Assert.Equal(msg["0016"], export);
            Assert.Equal(msg["0005"], print);
        }

        // Nhập từ XML of the declaration as Kết xuất wrote it: the file of another period and the
        // one of another form are refused, each with the message that says so; its own is taken.
        [Fact]
        public void NhapTuXml_RefusesAnotherPeriodOrForm_AndTakesItsOwn_WithTheirMessages()
        {
            string file = Path.Combine(root, "tk.xml"), exported = null, period = null, form = null, taken = null;
            using (frmHTKKSystems main = MainWindow())
            {
                OpenDeclaration(Period(main), tk =>
                {
                    Find<FpSpread>(tk, "winFpSpread").Sheets[0].Cells[1, 2].Text = "1000";
                    Hover(tk);
                    Find<Button>(tk, "cmdExport").PerformClick();
                    Find<TextBox>(tk, "txtFileName").Text = file;
                    exported = Answer("btnYes", Find<Button>(tk, "btnKetXuat").PerformClick);
                    string xml = File.ReadAllText(file);
                    File.WriteAllText(Path.Combine(root, "ky.xml"), xml.Replace("<kyKKhai>05/2024</kyKKhai>", "<kyKKhai>06/2024</kyKKhai>"));
                    File.WriteAllText(Path.Combine(root, "mau.xml"), xml.Replace("<maTKhai>01</maTKhai>", "<maTKhai>02</maTKhai>"));
                    period = ImportXml(tk, Path.Combine(root, "ky.xml"));
                    form = ImportXml(tk, Path.Combine(root, "mau.xml"));
                    taken = ImportXml(tk, file);
                    Answer("btnNo", tk.Close);
                });
                main.Close();
            }
            var msg = Messages();
            Assert.Equal(msg["0280"], exported);
            Assert.Equal(msg["0437"], period);
            Assert.Contains("kỳ kê khai", period);
            Assert.Equal(msg["0350"], form);
            Assert.Contains("Mẫu tờ khai", form);
            Assert.Equal(msg["0291"], taken);
        }

        // Ghi on the taxpayer form (100_1) as the first start leaves it (no Header.xml yet) asks
        // first when the name (*) is past its length; answered Không, nothing is saved.
        [Fact]
        public void Ghi_OnTheTaxpayerForm_ReportsANameTooLong()
        {
            string header = Path.Combine(root, "DataFiles", Mst, "Header.xml"), asked = null, note = null;
            File.Delete(header);
            using (frmHTKKSystems main = MainWindow())
            {
                WhenDeclarationShows(() => main.OpenPeriod(Find<TreeView>(main, "treeMenu").Nodes.Find("100_1", true).Single()), tk =>
                {
                    SheetView sv = Find<FpSpread>(tk, "winFpSpread").Sheets[0];
                    sv.Cells[2, 1].Text = new string('A', 201);
                    sv.Cells[5, 1].Text = "Cục Thuế TP Hà Nội";
                    // Không to the question; Đồng ý to a bare notice (saved as it was)
                    var timer = new Timer { Interval = 100 };
                    timer.Tick += (s, e) =>
                    {
                        frmMessage m = Application.OpenForms.OfType<frmMessage>().FirstOrDefault(f => f.Visible);
                        if (m == null) return;
                        asked = asked ?? m.Controls["lblMessage"].Text;
                        ((Button)(m.Controls["btnNo"].Visible ? m.Controls["btnNo"] : m.Controls["btnYes"])).PerformClick();
                    };
                    timer.Start();
                    Find<Button>(tk, "cmdSave").PerformClick();
                    timer.Stop();
                    note = sv.Cells[2, 1].Note;
                    Answer("btnNo", tk.Close);
                });
                main.Close();
            }
            Assert.Equal(Messages()["0015"], asked);
            Assert.Equal(Messages()["0701"], note);
            Assert.False(File.Exists(header));
        }
    }
}

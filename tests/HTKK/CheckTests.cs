using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Utilities.Control;
using Xunit;

namespace Tests.HTKK
{
    // Kiểm tra and Ghi against the rules of the shipped templates (their Validate cells).
    public class CheckTests : HtkkInstall
    {
        public CheckTests()
            : base(("B_3", "Header/tenNNT", "Công ty Thử Nghiệm"), ("B_6", "Header/tenCQTCapCuc", "Cục Thuế TP Hà Nội"))
        {
        }

        // Kiểm tra on T1: a cleared [21] and a negative amount in the table (the cell refuses a typed
        // one, a schedule or file can bring it) fail it, each cell marked with its message; right
        // values then pass.
        [Fact]
        public void KiemTra_ReportsAMissingOrNegativeAmount_AndPassesRightValues()
        {
            string passed = null, failed = null, note21 = null, noteRow = null;
            using (frmHTKKSystems main = MainWindow())
            {
                OpenDeclaration(Period(main), tk =>
                {
                    SheetView sv = Find<FpSpread>(tk, "winFpSpread").Sheets[0];
                    Button check = Find<Button>(tk, "cmdKiemTra");
                    sv.Cells[1, 2].Text = "";
                    sv.Cells[5, 1].Text = "Hàng A"; sv.Cells[5, 2].Text = "-250";
                    failed = Answer("btnYes", check.PerformClick);
                    note21 = sv.Cells[1, 2].Note;
                    noteRow = sv.Cells[5, 2].Note;
                    sv.Cells[1, 2].Text = "1000";
                    sv.Cells[5, 2].Text = "250";
                    passed = Answer("btnYes", check.PerformClick);
                    Answer("btnNo", tk.Close);
                });
                main.Close();
            }
            var msg = Messages();
            Assert.Equal(msg["0157"], passed);
            Assert.Equal(msg["0158"], failed);
            Assert.Equal(msg["0596"], note21);
            Assert.Equal(msg["0700"], noteRow);
        }

        // Ghi on the taxpayer form (100_1) as the first start leaves it (no Header.xml yet) asks
        // first when the name (*) is empty; answered Không, nothing is saved.
        [Fact]
        public void Ghi_OnTheTaxpayerForm_ReportsAnEmptyRequiredName()
        {
            string header = Path.Combine(root, "DataFiles", Mst, "Header.xml"), asked = null, note = null;
            File.Delete(header);
            using (frmHTKKSystems main = MainWindow())
            {
                WhenDeclarationShows(() => main.OpenPeriod(Find<TreeView>(main, "treeMenu").Nodes.Find("100_1", true).Single()), tk =>
                {
                    SheetView sv = Find<FpSpread>(tk, "winFpSpread").Sheets[0];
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
            Assert.Equal(Messages()["0596"], note);
            Assert.False(File.Exists(header));
        }
    }
}

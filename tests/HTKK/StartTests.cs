using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Implement;
using Xunit;

namespace Tests.HTKK
{
    // HTKK as it starts on the data it ships (copied with its folder layout into a folder of its
    // own, Project being the working folder): the main window, the period screen of the monthly
    // declaration T1 and the declaration window it opens.
    public class StartTests : IDisposable
    {
        const string Mst = "0100231226";
        readonly string root = Suite.NewFolder();
        readonly string cwd = Directory.GetCurrentDirectory();
        readonly Dictionary<string, string> messages = new Dictionary<string, string>();

        public StartTests()
        {
            string shipped = Path.Combine(Suite.Bin, "HTKK");
            foreach (string f in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string rel = f.Substring(shipped.Length + 1);
                if (rel.StartsWith("DataFiles") || rel.StartsWith("Project") && !rel.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    continue;
                string target = Path.Combine(root, rel);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(f, target);
            }
            // The taxpayer as the general-information form saves him.
            Directory.CreateDirectory(Path.Combine(root, "DataFiles", Mst));
            File.WriteAllText(Path.Combine(root, "DataFiles", Mst, "Header.xml"),
                "<Sections><Section Dynamic=\"0\"><Cells>" +
                "<Cell CellID=\"B_3\" Path=\"Header/tenNNT\" Value=\"Công ty Thử Nghiệm\" Controltype=\"0\" />" +
                "<Cell CellID=\"B_6\" Path=\"Header/tenCQTCapCuc\" Value=\"Cục Thuế TP Hà Nội\" Controltype=\"0\" />" +
                "</Cells></Section></Sections>");
            Directory.SetCurrentDirectory(Path.Combine(root, "Project"));
            HTKKConfig.DATAFILES = "..\\DataFiles";
            HTKKConfig.INTERFACE_INI = "..\\InterfaceIni";
            HTKKConfig.INTERFACE_TEMPLATES = "..\\InterfaceTemplates";
            HTKKConfig.REPORT_TEMPLATES = "..\\ReportTemplates";
            HTKKConfig.XMLSCHEMA = "..\\XMLSchema";
            typeof(HTKKFile).GetField("message", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)?.SetValue(null, null);
            WinSettings.xmlDocMenu = new XmlDataDocument();
            WinSettings.HTKKHeaderInfo = new HTKKHeaderInfo();
            WinSettings.TTPeriodInfo = new HTKKPeriodInfo();
            WinSettings.ToKhaiInfo = new HTKKCMCToKhaiInfo();
            foreach (XmlNode m in Xml(Path.Combine(root, "Project", "Message.xml")).SelectNodes("/Message/Infor"))
                messages[m.Attributes["ID"].Value] = m.Attributes["Msg"].Value;
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(cwd);
        }

        static XmlDocument Xml(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        // The main window as Main opens it for the taxpayer of DataFiles, and the period screen of T1.
        static frmHTKKSystems Start(out Form period)
        {
            HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, Mst);
            var main = new frmHTKKSystems();
            main.Show();
            main.OpenPeriod(Find<TreeView>(main, "treeMenu").Nodes.Find("T1", true).Single());
            period = main.panelPeriod.Controls.OfType<frmHTKKPeriod>().Single();
            return main;
        }

        // Clicks Đồng ý on the period screen; returns the text of the message it shows (answered
        // at once), "" if none.
        static string Ok(Form period)
        {
            string shown = "";
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                frmMessage msg = Application.OpenForms.OfType<frmMessage>().FirstOrDefault();
                if (msg == null) return;
                timer.Stop();
                shown = msg.Controls["lblMessage"].Text;
                ((Button)msg.Controls["btnYes"]).PerformClick();
            };
            timer.Start();
            Find<Button>(period, "btnDongY").PerformClick();
            timer.Stop();
            return shown;
        }

        // An empty month, a month or year that is none, a year before 2000 and a month still to
        // come are refused with the program's message; the period stays to be corrected.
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
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    frmWinToKhai tk = Application.OpenForms.OfType<frmWinToKhai>().FirstOrDefault();
                    if (tk == null || !tk.Visible) return;
                    timer.Stop();
                    try
                    {
                        menu = WinSettings.ToKhaiInfo.MenuID;
                        var spread = Find<FpSpread>(tk, "winFpSpread");
                        sheets = Enumerable.Range(0, spread.Sheets.Count).Where(i => spread.Sheets[i].Visible).Select(i => spread.Sheets[i].SheetName).ToArray();
                        SheetView sv = spread.Sheets[0];
                        row = new[] { sv.Cells[4, 0].Text, sv.Cells[4, 1].Text, sv.Cells[4, 2].Text, sv.Cells[5, 0].Text };
                        sv.Cells[1, 2].Text = "1000";
                        sv.Cells[5, 1].Text = "Hàng A";
                        sv.Cells[5, 2].Text = "250";
                        total = sv.Cells[7, 2].Text;
                        sv.Cells[3, 2].Value = true;
                        checkedBox = Convert.ToString(sv.Cells[3, 2].Value);
                        // (its items are the province catalogue, read once per process)
                        comboCell = sv.Cells[2, 2].CellType is FarPoint.Win.Spread.CellType.ComboBoxCellType;
                    }
                    finally
                    {
                        var answer = new Timer { Interval = 100 };
                        answer.Tick += (s2, e2) =>
                        {
                            frmMessage msg = Application.OpenForms.OfType<frmMessage>().FirstOrDefault();
                            if (msg == null) return;
                            answer.Stop();
                            ((Button)msg.Controls["btnNo"]).PerformClick();
                        };
                        answer.Start();
                        tk.Close();
                        answer.Stop();
                    }
                };
                timer.Start();
                Find<MaskedTextBox>(period, "mskMonth").Text = "05";
                Find<MaskedTextBox>(period, "mskYear").Text = "2024";
                Find<Button>(period, "btnDongY").PerformClick();
                timer.Stop();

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
            HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, Mst);
            using (var main = new frmHTKKSystems())
            {
                main.Show();
                string shown = null;
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    frmWinToKhai tk = Application.OpenForms.OfType<frmWinToKhai>().FirstOrDefault();
                    if (tk == null || !tk.Visible) return;
                    timer.Stop();
                    shown = Find<FpSpread>(tk, "winFpSpread").Sheets[0].Cells[1, 1].Text;
                    tk.Close();
                };
                timer.Start();
                main.OpenPeriod(Find<TreeView>(main, "treeMenu").Nodes.Find("100_1", true).Single());
                timer.Stop();
                Assert.Equal(Mst, shown);
                main.Close();
            }
        }
    }
}

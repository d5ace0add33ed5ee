using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace Tests.HTKK
{
    // The catalogue registration (frmRegistrationCatalogues) on the catalogues HTKK ships, copied
    // with the program's folder layout into a folder of their own (Project is the working folder).
    public class CatalogueTests : IDisposable
    {
        const string Mst = "0100000009";
        readonly string root = Suite.NewFolder();
        readonly string cwd = Directory.GetCurrentDirectory();
        string Saved(string file) => Path.Combine(root, "DataFiles", Mst, file);

        static void Copy(string from, string to)
        {
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, f.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(f, target);
            }
        }

        public CatalogueTests()
        {
            string shipped = Path.Combine(Suite.Bin, "HTKK");
            foreach (string d in new[] { "InterfaceIni", "InterfaceTemplates" })
                Copy(Path.Combine(shipped, d), Path.Combine(root, d));
            Directory.CreateDirectory(Path.Combine(root, "Project"));
            Directory.CreateDirectory(Path.Combine(root, "DataFiles", Mst));
            File.Copy(Path.Combine(shipped, "Project", "HieuLucBangGia.xml"), Path.Combine(root, "Project", "HieuLucBangGia.xml"));
            Directory.SetCurrentDirectory(Path.Combine(root, "Project"));
            WinSettings.xmlDocMenu = new XmlDataDocument();
            WinSettings.xmlDocMenu.Load(Path.Combine(shipped, "Project", "Menu.xml"));
            WinSettings.HTKKHeaderInfo = new HTKKHeaderInfo { mst = Mst, maCQTCapCuc = "10100" };
            // The provinces (name -> code) are read once per process from the InterfaceIni of that
            // moment, which other tests move: here they are the shipped ones.
            var provinces = new XmlDocument();
            provinces.Load(Path.Combine(root, "InterfaceIni", "Catalogue_Tinh_Thanh.xml"));
            HTKKWinDictionaryDiaDanh.dicTinhTP = provinces.SelectNodes("/Root/Item/@Value").Cast<XmlNode>()
                .Select(v => v.Value.Split(new[] { "###" }, StringSplitOptions.None)).ToDictionary(v => v[1], v => v[0]);
            // The main window the screen goes back to when it closes (FormProcess.ReLoadfrmSystems).
            main = new frmHTKKSystems();
        }

        readonly frmHTKKSystems main;

        public void Dispose()
        {
            main.Dispose();
            WinSettings.myHTKKSystems = null;
            Directory.SetCurrentDirectory(cwd);
        }

        static frmRegistrationCatalogues Open(string menuID)
        {
            WinSettings.MenuID = menuID;
            return new frmRegistrationCatalogues(WinSettings.xmlDocMenu.SelectSingleNode("/Root/Menu[@ID='" + menuID + "']"));
        }

        static SheetView Sheet(Form frm) => ((FpSpread)frm.Controls.Find("winFpSpread", true).Single()).ActiveSheet;

        // Column B of the catalogue rows (from row 4): the tick of each entry, "" where it has none.
        static string[] Ticks(Form frm)
        {
            SheetView s = Sheet(frm);
            return Enumerable.Range(3, s.RowCount - 3).Select(r => s.Cells[r, 1].Text).Where(t => t != "").ToArray();
        }

        // Runs the action, answering each message it shows with the button given.
        static void Answering(string answer, Action action)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                frmMessage msg = Application.OpenForms.OfType<frmMessage>().FirstOrDefault(m => m.Visible);
                if (msg != null) ((Button)msg.Controls[answer]).PerformClick();
            };
            timer.Start();
            action();
            timer.Stop();
        }

        static void Click(Form frm, string button, string answer) =>
            Answering(answer, ((Button)frm.Controls.Find(button, true).Single()).PerformClick);

        // A mouse click on the tick of a sheet row (column B), as the user gives it.
        static void Tick(Form frm, int row)
        {
            DataGridView grid = ((FpSpread)frm.Controls.Find("winFpSpread", true).Single()).Controls.OfType<DataGridView>().Single();
            typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(1, row) });
        }

        // Goods catalogue (100_9): every entry that can be ticked starts ticked, the groups have no
        // box; an entry unticked and saved (Ghi) is kept in the taxpayer's folder and comes back so;
        // a click on the tick-all box (B2) then ticks every entry again.
        [Fact]
        public void Registration_SavesTheTicksToTheTaxpayersFolder()
        {
            using (var frm = Open("100_9"))
            {
                frm.Show();
                Assert.Equal(new[] { "True", "True", "True", "True" }, Ticks(frm));
                Sheet(frm).Cells[4, 1].Value = false;
                Click(frm, "btnGhi", "btnYes");
                frm.Close();
            }
            var saved = new XmlDocument();
            saved.Load(Saved("DM_HHXNK_CF.xml"));
            Assert.Equal("~3~5~6~", saved.SelectSingleNode("//dmcf/@active").Value);
            using (var frm = Open("100_9"))
            {
                frm.Show();
                Assert.Equal(new[] { "False", "True", "True", "True" }, Ticks(frm));
                Tick(frm, 1);
                Assert.Equal(new[] { "True", "True", "True", "True" }, Ticks(frm));
                Answering("btnNo", frm.Close);
            }
        }

        // Non-state revenue catalogue (100_10, fixed rows of its template): a row unticked with a
        // click and saved (Ghi) comes back unticked.
        [Fact]
        public void Registration_TicksTheFixedRowsOfItsTemplate()
        {
            using (var frm = Open("100_10"))
            {
                frm.Show();
                Tick(frm, 4);
                Click(frm, "btnGhi", "btnYes");
                frm.Close();
            }
            using (var frm = Open("100_10"))
            {
                frm.Show();
                Assert.Equal(new[] { "True", "False", "True" }, Ticks(frm));
                frm.Close();
            }
        }

        // Land prices (100_14): ticks saved for the tax office's province (on closing) are not the
        // ticks of another province, whose list stands under the headings of the land prices.
        [Fact]
        public void LandPrices_EachProvinceHasItsOwnTicks()
        {
            using (var frm = Open("100_14"))
            {
                frm.Show();
                Tick(frm, 3);
                Answering("btnYes", frm.Close);
            }
            using (var frm = Open("100_14"))
            {
                frm.Show();
                Assert.Equal(new[] { "False", "True" }, Ticks(frm));
                ((ComboBox)frm.Controls.Find("cbbTinh", true).Single()).SelectedItem = "Hồ Chí Minh";
                Assert.Equal(new[] { "True", "True" }, Ticks(frm));
                Assert.Equal("Tên đường", Sheet(frm).Cells[1, 6].Text);
                frm.Close();
            }
        }

        // Versions and places: the environmental fee list (100_13) opens on the version in force and
        // shows an earlier one when it is chosen; the land prices (100_14) are those of the tax
        // office's province until another province is chosen.
        [Fact]
        public void Registration_ChangesVersionAndProvince()
        {
            using (var frm = Open("100_13"))
            {
                frm.Show();
                var version = (ComboBox)frm.Controls.Find("cbbHieuLuc", true).Single();
                Assert.Equal(4, Ticks(frm).Length);
                // As the user does it: a click on the list, then the choice.
                typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(version, new object[] { EventArgs.Empty });
                version.SelectedIndex = 1;
                Assert.Equal("20200101", ((System.Collections.Generic.KeyValuePair<string, string>)version.SelectedItem).Key);
                Assert.Equal(3, Ticks(frm).Length);
                frm.Close();
            }
            using (var frm = Open("100_14"))
            {
                frm.Show();
                Assert.Equal("Phố Tràng Tiền", Sheet(frm).Cells[3, 6].Text);
                ((ComboBox)frm.Controls.Find("cbbTinh", true).Single()).SelectedItem = "Hồ Chí Minh";
                Assert.Equal("Đường Lê Lợi", Sheet(frm).Cells[3, 6].Text);
                frm.Close();
            }
        }
    }
}

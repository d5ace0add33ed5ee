using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using HTKK;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace Tests.HTKK
{
    // The search of saved declarations (frmTraCuuToKhai) and the data upgrades that run when it
    // opens, on a data folder of their own (the program's folder layout: Project beside DataFiles).
    public class LookupTests : IDisposable
    {
        const string Mst = "0100000001";
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own empty folder and no
        /// files carry over between tests.
        /// </summary>
        readonly string root = Suite.NewFolder();
        readonly string cwd = Directory.GetCurrentDirectory();
        string Data => Path.Combine(root, "DataFiles", Mst);

        const string Menu =
            "<Root><Menu ID=\"T0\" ParentID=\"\" Caption=\"Tờ khai thử\" />" +
            "<Menu ID=\"T1\" ParentID=\"T0\" Caption=\"01/TEST\" VersionXML=\"2.0.1\" KieuKy=\"17\">" +
            "<Validity FolderName=\"TEST\" StartDate=\"01/01/2020\" EndDate=\"\"><Sheet ID=\"01\" SheetName=\"01-TEST\" DataFile=\"01_TEST\" /></Validity></Menu></Root>";

        // A saved sheet: one static cell, and a table whose rows hold the goods' names.
        static string Saved(string ct21, string goods, string version = "") =>
            "<Sections" + (version == "" ? "" : " Version=\"" + version + "\"") + "><Section Dynamic=\"0\"><Cells>" +
            "<Cell CellID=\"C_2\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct21\" Value=\"" + ct21 + "\" Controltype=\"0\" />" +
            "</Cells></Section><Section Dynamic=\"1\" TableName=\"BK\" TablePath=\"HSoThueDTu/BangKe/ChiTiet\"><RowData RowDisplay=\"1\">1###" + goods + "###10</RowData></Section></Sections>";

        public LookupTests()
        {
            Directory.CreateDirectory(Data);
            Directory.CreateDirectory(Path.Combine(root, "Project"));
            Directory.CreateDirectory(Path.Combine(root, "InterfaceIni"));
            Directory.CreateDirectory(Path.Combine(root, "InterfaceTemplates", "xml"));
            // Map.xml and Button.XML are later written by relative path, so they land in Project
            // only because of this. Dispose puts the process-wide folder back so that other tests
            // are not affected.
            Directory.SetCurrentDirectory(Path.Combine(root, "Project"));
            HTKKConfig.DATAFILES = Path.Combine(root, "DataFiles");
            HTKKConfig.INTERFACE_INI = Path.Combine(root, "InterfaceIni");
            HTKKConfig.INTERFACE_TEMPLATES = Path.Combine(root, "InterfaceTemplates");
            HTKKConfig.APPPATH = Path.Combine(root, "Project");
            File.WriteAllText("Map.xml", "<Root><Map ID=\"T1\" Caption=\"01/TEST\" DataFile=\"01_TEST\" LoaiTK=\"M\" Day=\"0\" Month=\"1\" Year=\"1\" /></Root>");
            WinSettings.xmlDocMenu = new XmlDataDocument();
            WinSettings.xmlDocMenu.LoadXml(Menu);
            // The mst here must match the folder name used by Data, or the saved files would not
            // be found.
            WinSettings.HTKKHeaderInfo = new HTKKHeaderInfo { mst = Mst };
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(cwd);
        }

        static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        static string[] Periods(Form frm) =>
            Find<DataGridView>(frm, "grv_listTable").Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells["Column1"].Value + (r.Cells["lanBS"].Value.ToString() == "" ? "" : " bs" + r.Cells["lanBS"].Value)).ToArray();

        // Search by type and period: the monthly declaration gets its month boxes, only the files of
        // the months searched are listed (the original and its supplement), an empty period lists
        // none; Xóa, once the user says yes, deletes the ticked declaration's files.
        [Fact]
        public void LookUp_SearchesByTypeAndPeriod_AndDeletesTheTicked()
        {
            // One file falls in 05/2024, two in 11/2025 (the original and bs1) and one in 03/2026.
            // A search from 10/2025 to 12/2025 should therefore list only the two from 11/2025.
            foreach (string f in new[] { "01_TEST_052024_201.xml", "01_TEST_112025_201.xml", "bs1_01_TEST_112025_201.xml", "01_TEST_032026_201.xml" })
                File.WriteAllText(Path.Combine(Data, f), Saved("1", "A"));
            using (var frm = new frmTraCuuToKhai(null))
            {
                frm.Show();
                Find<ComboBox>(frm, "DropLoaiToKhai").SelectedValue = "T1";
                Control period = Find<Panel>(frm, "panelLoadControls").Controls[0];
                Assert.IsType<UcKyThang>(period);
                Find<MaskedTextBox>(period, "txtBegin").Text = "10/2025";
                Find<MaskedTextBox>(period, "txtEnd").Text = "12/2025";
                Find<Button>(frm, "btnTraCuu").PerformClick();
                // The grid's row order is not part of the rule, so the periods are sorted before
                // comparing.
                Assert.Equal(new[] { "11/2025", "11/2025 bs1" }, Periods(frm).OrderBy(p => p));

                var grid = Find<DataGridView>(frm, "grv_listTable");
                // Column 1 is the tick box. Ticking only the row without lanBS checks that the
                // supplement survives the deletion.
                grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells["lanBS"].Value.ToString() == "").Cells[1].Value = "True";
                // The message box is modal, so PerformClick on Xóa does not return until it
                // closes. The answer has to be armed before the click.
                Answer("btnYes");
                Find<Button>(frm, "btnDelete").PerformClick();
                Assert.False(File.Exists(Path.Combine(Data, "01_TEST_112025_201.xml")));
                Assert.True(File.Exists(Path.Combine(Data, "bs1_01_TEST_112025_201.xml")));
                Assert.Equal(new[] { "11/2025 bs1" }, Periods(frm));

                Find<MaskedTextBox>(period, "txtBegin").Text = "01/2020";
                Find<MaskedTextBox>(period, "txtEnd").Text = "12/2020";
                Find<Button>(frm, "btnTraCuu").PerformClick();
                Assert.Empty(Periods(frm));
                frm.Close();
            }
        }

        // Mở: the chosen declaration (the shipped one, saved for 11/2025) opens in the declaration
        // window on its template, with that period.
        [Fact]
        public void LookUp_OpensTheChosenDeclaration()
        {
            string shipped = Path.Combine(Suite.Bin, "HTKK");
            foreach (string d in new[] { "InterfaceTemplates", "InterfaceIni" })
                foreach (string f in Directory.GetFiles(Path.Combine(shipped, d), "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(root, d, f.Substring(Path.Combine(shipped, d).Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(f, target, true);
                }
            File.Copy(Path.Combine(shipped, "Project", "Button.XML"), "Button.XML");
            WinSettings.xmlDocMenu = new XmlDataDocument();
            // The shipped menu replaces the test one, so that T1 resolves to the shipped template
            // copied above.
            WinSettings.xmlDocMenu.Load(Path.Combine(shipped, "Project", "Menu.xml"));
            File.Copy(Path.Combine(root, "InterfaceTemplates", "Xml", "01_TEST_201.xml"), Path.Combine(Data, "01_TEST_112025_201.xml"));
            using (var main = new frmHTKKSystems())
            using (var frm = new frmTraCuuToKhai(null))
            {
                frm.Show();
                Find<ComboBox>(frm, "DropLoaiToKhai").SelectedValue = "T1";
                Control period = Find<Panel>(frm, "panelLoadControls").Controls[0];
                Find<MaskedTextBox>(period, "txtBegin").Text = "01/2025";
                Find<MaskedTextBox>(period, "txtEnd").Text = "12/2025";
                Find<Button>(frm, "btnTraCuu").PerformClick();
                var grid = Find<DataGridView>(frm, "grv_listTable");
                // Only the 11/2025 file exists for 2025, so row 0 is that file.
                grid.Rows[0].Selected = true;
                string opened = null;
                // This polls the same way as Answer. Opening blocks in the declaration window's
                // loop, so the period is read and the window closed from inside that loop.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    frmWinToKhai win = Application.OpenForms.OfType<frmWinToKhai>().FirstOrDefault(w => w.Visible);
                    if (win == null) return;
                    timer.Stop();
                    // This is read while the window is still open, before Close can reset
                    // anything.
                    opened = WinSettings.MenuID + " " + WinSettings.TTPeriodInfo.Thang + "/" + WinSettings.TTPeriodInfo.Nam;
                    win.Close();
                };
                timer.Start();
                Find<Button>(frm, "btnOpen").PerformClick();
                Assert.Equal("T1 11/2025", opened);
                frm.Close();
            }
            // The static is reset after the main window is disposed, so no later test starts with
            // a value left over from this one.
            WinSettings.myHTKKSystems = null;
        }

        // Opening the screen upgrades the data as InterfaceIni\ConvertVersion.xml and
        // ReplaceDataFile.xml say: a file of version 200 is renamed to 201, takes the new template's
        // cell and keeps its values (the old file goes to BK); the table text is replaced in files of
        // version 201; a current file that needs neither is left as it is.
        [Fact]
        public void OpeningTheLookUp_UpgradesAnOlderDataFile_LeavesACurrentOne()
        {
            File.WriteAllText(Path.Combine(root, "InterfaceIni", "ConvertVersion.xml"),
                "<Root><Item DataFileName=\"01_TEST\" VersionXmlOld=\"200\" VersionXmlNew=\"201\" ConvertType=\"5\" /></Root>");
            File.WriteAllText(Path.Combine(root, "Project", "ReplaceDataFile.xml"),
                "<Root><Item DataFileName=\"01_TEST\" VersionXml=\"201\" ConvertType=\"1\" TablePath=\"HSoThueDTu/BangKe/ChiTiet\" TxtOld=\"###Hàng cũ###\" TxtNew=\"###Hàng mới###\" /></Root>");
            File.WriteAllText(Path.Combine(root, "InterfaceTemplates", "xml", "01_TEST_201.xml"),
                "<Sections><Section Dynamic=\"0\"><Cells>" +
                "<Cell CellID=\"C_2\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct21\" Value=\"\" Controltype=\"0\" />" +
                "<Cell CellID=\"C_3\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct22\" Value=\"\" Controltype=\"0\" />" +
                "</Cells></Section></Sections>");
            File.WriteAllText(Path.Combine(Data, "01_TEST_052024_200.xml"), Saved("100", "Hàng cũ"));
            string current = Path.Combine(Data, "01_TEST_062024_201.xml");
            // The filename marks this file as version 201, and its text is already "Hàng mới".
            // Neither conversion nor replacement should apply to it.
            File.WriteAllText(current, Saved("7", "Hàng mới", "1.0.0"));
            DateTime written = File.GetLastWriteTimeUtc(current);
            string before = File.ReadAllText(current);

            // Constructing the form is enough to run the upgrade. The form is never shown.
            using (var frm = new frmTraCuuToKhai(null)) { }

            Assert.False(File.Exists(Path.Combine(Data, "01_TEST_052024_200.xml")));
            Assert.True(File.Exists(Path.Combine(Data, "BK", "01_TEST_052024_200.xml")));
            var upgraded = new XmlDocument();
            upgraded.Load(Path.Combine(Data, "01_TEST_052024_201.xml"));
            Assert.Equal(WinSettings.VersionApp, upgraded.DocumentElement.GetAttribute("Version"));
            Assert.Equal("100", upgraded.SelectSingleNode("//Cell[@CellID='C_2']/@Value").Value);
            Assert.NotNull(upgraded.SelectSingleNode("//Cell[@CellID='C_3']"));
            // This row was "Hàng cũ" in a version 200 file. The replacement only targets version
            // 201, so the text can change only if the conversion runs first.
            Assert.Equal("1###Hàng mới###10", upgraded.SelectSingleNode("//RowData").InnerText);
            Assert.Equal(before, File.ReadAllText(current));
            // Rewriting the file with identical text would still pass the previous assertion. The
            // unchanged write time is what shows the file was not touched at all.
            Assert.Equal(written, File.GetLastWriteTimeUtc(current));
        }

        // A section that the new template adds after the last one of the data (InsertSection
        // equal to the data's section count) is appended to the upgraded file.
        [Fact]
        public void OpeningTheLookUp_AppendsASectionTheTemplateAddsAtTheEnd()
        {
            File.WriteAllText(Path.Combine(root, "InterfaceIni", "ConvertVersion.xml"),
                "<Root><Item DataFileName=\"01_TEST\" VersionXmlOld=\"200\" VersionXmlNew=\"201\" ConvertType=\"5\" InsertSection=\"1\" /></Root>");
            File.WriteAllText(Path.Combine(root, "InterfaceTemplates", "xml", "01_TEST_201.xml"),
                "<Sections><Section Dynamic=\"0\"><Cells>" +
                "<Cell CellID=\"C_2\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct21\" Value=\"\" Controltype=\"0\" />" +
                "</Cells></Section><Section Dynamic=\"0\"><Cells>" +
                "<Cell CellID=\"C_9\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct30\" Value=\"\" Controltype=\"0\" />" +
                "</Cells></Section></Sections>");
            File.WriteAllText(Path.Combine(Data, "01_TEST_052024_200.xml"),
                "<Sections><Section Dynamic=\"0\"><Cells>" +
                "<Cell CellID=\"C_2\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct21\" Value=\"100\" Controltype=\"0\" />" +
                "</Cells></Section></Sections>");

            using (var frm = new frmTraCuuToKhai(null)) { }

            var upgraded = new XmlDocument();
            upgraded.Load(Path.Combine(Data, "01_TEST_052024_201.xml"));
            Assert.Equal(2, upgraded.SelectNodes("/Sections/Section").Count);
            Assert.Equal("100", upgraded.SelectSingleNode("//Cell[@CellID='C_2']/@Value").Value);
            Assert.NotNull(upgraded.SelectSingleNode("/Sections/Section[2]/Cells/Cell[@CellID='C_9']"));
        }

        // Clicks a button of the program's message box once it shows (it is modal).
        static void Answer(string button)
        {
            // A Windows Forms timer ticks on the UI thread, so it keeps running inside the modal
            // loop. It polls every 100 ms until a visible box shows, then stops so it clicks only
            // once.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                frmMessage msg = Application.OpenForms.OfType<frmMessage>().FirstOrDefault(m => m.Visible);
                if (msg == null) return;
                timer.Stop();
                ((Button)msg.Controls[button]).PerformClick();
            };
            timer.Start();
        }
    }
}

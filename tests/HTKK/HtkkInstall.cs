using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using HTKK;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Implement;

namespace Tests.HTKK
{
    // A test class on HTKK as it ships, copied with its folder layout into a folder of its own
    // (root, Project being the working folder) for each test; and the steps from its main window
    // to the declaration of T1.
    public abstract class HtkkInstall : IDisposable
    {
        protected const string Mst = "0100231226";
        protected readonly string root = Suite.NewFolder();
        readonly string cwd = Directory.GetCurrentDirectory();

        // Copies bin/HTKK into root (not DataFiles, nor the files of Project but its xml), saves the
        // Header.xml of the taxpayer Mst with the cells given (CellID, Path, Value) as the
        // general-information form saves them, makes root/Project the working folder, points
        // HTKKConfig there and clears what an earlier test left in HTKKFile and WinSettings.
        protected HtkkInstall(params (string cellID, string path, string value)[] header)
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
            Directory.CreateDirectory(Path.Combine(root, "DataFiles", Mst));
            File.WriteAllText(Path.Combine(root, "DataFiles", Mst, "Header.xml"),
                "<Sections><Section Dynamic=\"0\"><Cells>" +
                string.Concat(header.Select(c => "<Cell CellID=\"" + c.cellID + "\" Path=\"" + c.path + "\" Value=\"" + c.value + "\" Controltype=\"0\" />")) +
                "</Cells></Section></Sections>");
            Directory.SetCurrentDirectory(Path.Combine(root, "Project"));
            HTKKConfig.DATAFILES = "..\\DataFiles";
            HTKKConfig.INTERFACE_INI = "..\\InterfaceIni";
            HTKKConfig.INTERFACE_TEMPLATES = "..\\InterfaceTemplates";
            HTKKConfig.REPORT_TEMPLATES = "..\\ReportTemplates";
            HTKKConfig.XMLSCHEMA = "..\\XMLSchema";
            typeof(HTKKFile).GetField("message", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
            WinSettings.XmlMessage.Load(HTKKFile.MESSAGE_FILE);
            WinSettings.xmlDocMenu = new XmlDataDocument();
            WinSettings.HTKKHeaderInfo = new HTKKHeaderInfo();
            WinSettings.TTPeriodInfo = new HTKKPeriodInfo();
            WinSettings.ToKhaiInfo = new HTKKCMCToKhaiInfo();
        }

        public void Dispose() => Directory.SetCurrentDirectory(cwd);

        // The texts of the program's messages (Project/Message.xml) by their ID.
        protected Dictionary<string, string> Messages()
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(root, "Project", "Message.xml"));
            var messages = new Dictionary<string, string>();
            foreach (XmlNode m in doc.SelectNodes("/Message/Infor"))
                messages[m.Attributes["ID"].Value] = m.Attributes["Msg"].Value;
            return messages;
        }

        protected static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        // The main window as Main opens it for the taxpayer Mst of DataFiles.
        protected static frmHTKKSystems MainWindow()
        {
            HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, Mst);
            var main = new frmHTKKSystems();
            main.Show();
            return main;
        }

        // The period screen of T1 that the main window opens for it.
        protected static Form Period(frmHTKKSystems main)
        {
            main.OpenPeriod(Find<TreeView>(main, "treeMenu").Nodes.Find("T1", true).Single());
            return main.panelPeriod.Controls.OfType<frmHTKKPeriod>().Single();
        }

        // Runs open and, once the declaration window it opens shows (looked for every 200 ms; with
        // noMessageOpen only when no message of the program is open), work on it.
        protected static void WhenDeclarationShows(Action open, Action<frmWinToKhai> work, bool noMessageOpen = false)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                frmWinToKhai tk = Application.OpenForms.OfType<frmWinToKhai>().FirstOrDefault();
                if (tk == null || !tk.Visible || noMessageOpen && Application.OpenForms.OfType<frmMessage>().Any()) return;
                timer.Stop();
                work(tk);
            };
            timer.Start();
            open();
            timer.Stop();
        }

        // Types 05/2024 into the period screen (with boSung chooses bổ sung), clicks Đồng ý and runs work on the
        // declaration window it opens.
        protected static void OpenDeclaration(Form period, Action<frmWinToKhai> work, bool boSung = false, bool noMessageOpen = false) =>
            WhenDeclarationShows(() =>
            {
                Find<MaskedTextBox>(period, "mskMonth").Text = "05";
                Find<MaskedTextBox>(period, "mskYear").Text = "2024";
                if (boSung)
                    Find<RadioButton>(period, "OptBosung").Checked = true;
                Find<Button>(period, "btnDongY").PerformClick();
            }, work, noMessageOpen);

        // Runs act and answers the program's message it shows with the button named; returns the
        // message's text ("" when none showed).
        protected static string Answer(string button, Action act)
        {
            string shown = "";
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                frmMessage msg = Application.OpenForms.OfType<frmMessage>().FirstOrDefault(m => m.Visible);
                if (msg == null) return;
                timer.Stop();
                shown = msg.Controls["lblMessage"].Text;
                ((Button)msg.Controls[button]).PerformClick();
            };
            timer.Start();
            act();
            timer.Stop();
            return shown;
        }
    }
}

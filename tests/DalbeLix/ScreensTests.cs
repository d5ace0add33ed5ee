using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Stubs;
using Xunit;

namespace Tests.DalbeLix
{
    // dalbeLix's other screens: the update check that Main runs at start, and the forms of the
    // window and the tray (frm_Config, frm_autochecksignature) as the program builds them, for a
    // user whose roaming AppData (XDG_CONFIG_HOME) is a new folder.
    public class ScreensTests
    {
        static readonly Assembly Program = typeof(global::dalbeLix.Forms.frm_Config).Assembly;

        static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

        static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        // Runs the code as the user's click does, answering the message box it ends with.
        static void Click(object form, string handler)
        {
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToArray()) box.Close();
                };
                timer.Start();
                Call(form, handler, null, EventArgs.Empty);
            }
        }

        // On the test's thread with the Windows Forms synchronization context that the program's
        // window thread has (xunit's own is current otherwise): frm_Waiting closes itself through it.
        static void WithWindowContext(Action action)
        {
            SynchronizationContext before = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try { action(); }
            finally { SynchronizationContext.SetSynchronizationContext(before); }
        }

        static void AsUser(string appData, Action action)
        {
            string before = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            try { action(); }
            finally { Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", before); }
        }

        [Fact]
        public void Start_runs_autoUpd_from_the_program_folder_only_when_the_server_lists_a_newer_version_than_vrs_xml()
        {
            string root = Suite.NewFolder();
            string app = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            string feed = Directory.CreateDirectory(Path.Combine(root, "feed", "app", "update")).FullName;
            string exe = Suite.Install(app, "dalbeLix.exe");
            foreach (string seed in new[] { "cache", "config", "temp", "Template" }) Directory.CreateDirectory(Path.Combine(app, "CTSigningHub", seed));
            Suite.FakeProgram(Path.Combine(app, "autoUpd.exe"));
            // vrs.xml as autoUpd writes it; 1.0.0.10 is the installed version (the last one)
            new XElement("UpdateAppLocal", new XElement("item", new[] { "1.0.0.9", "1.0.0.10" }.Select(n =>
                new XElement("VersionAppLocal", new XElement("number", n), new XElement("dateModified", "1/1/2024"))))).Save(Path.Combine(app, "vrs.xml"));
            using (var server = new UpdateServer(Path.Combine(root, "feed")))
            {
                File.WriteAllText(exe + ".config", File.ReadAllText(exe + ".config").Replace("127.0.0.1:8765", "127.0.0.1:" + server.Port));
                Process Start(string latest)
                {
                    File.WriteAllText(Path.Combine(feed, "version.xml"), "<UpdateApp><item><VersionApp><number>1.0.0.9</number></VersionApp>" +
                        $"<VersionApp><number>update.{latest}</number><linkUrl>http://update.vendor.example/app/update/p.zip</linkUrl></VersionApp></item></UpdateApp>");
                    // started from another folder than the program's, as a start-up entry is
                    var psi = new ProcessStartInfo("mono", $"\"{exe}\"") { UseShellExecute = false, WorkingDirectory = root, RedirectStandardError = true, RedirectStandardOutput = true };
                    psi.EnvironmentVariables["MONO_IOMAP"] = "all";
                    psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Directory.CreateDirectory(Path.Combine(root, "user-" + latest)).FullName;
                    return Process.Start(psi);
                }

                // 1.0.0.9 is older than 1.0.0.10 (though it sorts after it as text): the app starts
                using (Process p = Start("1.0.0.9"))
                {
                    string log = Path.Combine(root, "user-1.0.0.9", "CTSigningHub", "Log.txt");
                    for (int i = 0; !(File.Exists(log) && File.ReadAllText(log).Contains("specificFoldeDB")); i++)
                    {
                        Assert.True(i < 120, "dalbeLix did not go on to its tray");
                        Thread.Sleep(500);
                    }
                    if (!p.HasExited) p.Kill();
                    Assert.Contains("versionCurrent:1.0.0.10", File.ReadAllText(log));
                }
                Assert.False(File.Exists(Path.Combine(app, "autoUpd.exe.started")));

                // a newer one: autoUpd is started from the program folder and the app itself does not start
                using (Process p = Start("1.0.0.11"))
                {
                    Assert.True(p.WaitForExit(60000), "dalbeLix did not leave the update to autoUpd");
                }
                for (int i = 0; i < 20 && !File.Exists(Path.Combine(app, "autoUpd.exe.started")); i++) Thread.Sleep(250);
                Assert.True(File.Exists(Path.Combine(app, "autoUpd.exe.started")));
            }
        }

        [Fact]
        public void Deleting_or_editing_a_template_keeps_the_default_on_the_template_it_was()
        {
            string appData = Suite.NewFolder();
            string profile = Path.Combine(Directory.CreateDirectory(Path.Combine(appData, "CTSigningHub", "config", "Template")).FullName, "profile.xml");
            new XElement("SignerProfile", new XAttribute("DefaultTemplate", "2"), new[] { "T0", "T1", "T2", "T3" }.Select(n =>
                new XElement("Template", new XAttribute("Name", n), new XAttribute("AppearanceMode", "2"), new XAttribute("OrgProfile", "0"),
                    new XAttribute("SLabel", "1"), new XAttribute("SEmail", "1"), new XAttribute("SOrg", "0"), new XAttribute("SUnit", "0"),
                    new XAttribute("STime", "1"), new XElement("Position"), new XElement("Base64Images")))).Save(profile);
            string Default() => XDocument.Load(profile).Root.Attribute("DefaultTemplate").Value;
            string[] Names() => XDocument.Load(profile).Root.Elements("Template").Select(t => t.Attribute("Name").Value).ToArray();

            AsUser(appData, () =>
            {
                using (var form = (Form)Activator.CreateInstance(Program.GetType("dalbeLix.Forms.frm_Config")))
                {
                    var templates = Field<ComboBox>(form, "cbxTemplate");
                    void Pick(string name) { Call(form, "loadNameTemplate"); templates.SelectedItem = name; }

                    Pick("T0");
                    Click(form, "btnDeleteTemplate_Click");
                    Assert.Equal(new[] { "T1", "T2", "T3" }, Names());
                    Assert.Equal("1", Default()); // still T2

                    Pick("T3");
                    Assert.False(Field<CheckBox>(form, "checkDefaultTemplate").Checked);
                    Click(form, "btnSaveTemplate_Click");
                    Assert.Equal("1", Default()); // saving another template leaves T2 the default

                    Pick("T2");
                    Assert.True(Field<CheckBox>(form, "checkDefaultTemplate").Checked);
                    Click(form, "btnDeleteTemplate_Click");
                    Assert.Equal(new[] { "T1", "T3" }, Names());
                    Assert.Equal("-1", Default()); // the default itself deleted: none
                }
            });
        }

        [Fact]
        public void Ticking_auto_update_saves_the_isUpd_for_which_Main_checks_at_start()
        {
            string config = Program.Location + ".config";
            string before = File.ReadAllText(config);
            string IsUpd() => XDocument.Load(config).Descendants("add").Single(a => (string)a.Attribute("key") == "isUpd").Attribute("value").Value;
            try
            {
                using (var form = (Form)Activator.CreateInstance(Program.GetType("dalbeLix.Forms.frm_Config")))
                {
                    Field<CheckBox>(form, "checkAutoUpdate").Checked = false;
                    Click(form, "btnSaveUpdate_Click");
                    Assert.Equal("1", IsUpd());
                    Field<CheckBox>(form, "checkAutoUpdate").Checked = true;
                    Click(form, "btnSaveUpdate_Click");
                    Assert.Equal("0", IsUpd()); // Program.cs checks for updates for "0" alone
                }
            }
            finally { File.WriteAllText(config, before); }
        }

        [Fact]
        public void Thong_tin_opens_frm_About()
        {
            Form shown = null;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    shown = Application.OpenForms.OfType<frm_About>().FirstOrDefault();
                    shown?.Close();
                };
                timer.Start();
                Call(FormatterServices.GetUninitializedObject(typeof(global::dalbeLix.frm_Main)), "menuAbout_Click", null, EventArgs.Empty);
            }
            Assert.NotNull(shown);
        }

        [Fact]
        public void Opening_an_Office_file_previews_the_PDF_that_Office_exports_while_frm_Waiting_runs()
        {
            string appData = Suite.NewFolder();
            string temp = Directory.CreateDirectory(Path.Combine(appData, "CTSigningHub", "temp")).FullName;
            string docx = Path.Combine(appData, "hop-dong.docx");
            File.WriteAllText(docx, "a document");
            AsUser(appData, () => WithWindowContext(() =>
            {
                // as frm_Main's "Mở tệp" puts the sign view in its window
                global::dalbeLix.UC.uc_sign.filePath = docx;
                global::dalbeLix.UC.uc_sign.filePathTemp = string.Empty;
                global::dalbeLix.UC.uc_sign._instance = null;
                // frm_Waiting closes itself through the Windows Forms context; Mono's one posts to the
                // thread that made the process's first control, which in this runner may be another
                // test's: once the export is done (or after 30 s) the dialog still open is closed here.
                DateTime deadline = DateTime.Now.AddSeconds(30);
                using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
                using (var window = new Form())
                {
                    timer.Tick += (s, e) =>
                    {
                        if (global::dalbeLix.UC.uc_sign.filePathTemp == string.Empty && DateTime.Now < deadline) return;
                        foreach (Form open in Application.OpenForms.OfType<global::dalbeLix.Forms.frm_Waiting>().ToArray()) open.Close();
                    };
                    timer.Start();
                    try
                    {
                        window.Controls.Add(global::dalbeLix.UC.uc_sign.Instance);
                        window.Show();
                        string preview = global::dalbeLix.UC.uc_sign.filePathTemp;
                        Assert.Equal(temp, Path.GetDirectoryName(preview.Replace('\\', '/')));
                        Assert.StartsWith("%PDF", File.ReadAllText(preview));
                        Assert.Equal("Tài liệu đã chọn: " + docx, Field<Label>(global::dalbeLix.UC.uc_sign.Instance, "lblPathFile").Text);
                    }
                    finally { global::dalbeLix.UC.uc_sign.filePath = global::dalbeLix.UC.uc_sign.filePathTemp = string.Empty; }
                }
            }));
        }

        [Fact]
        public void The_automatic_check_records_each_new_PDF_of_the_folder_typed_in_its_form()
        {
            string appData = Suite.NewFolder();
            string folder = Directory.CreateDirectory(Path.Combine(appData, "watched")).FullName;
            string db = Path.Combine(Directory.CreateDirectory(Path.Combine(appData, "CTSigningHub")).FullName, "tctclient.db");
            AsUser(appData, () =>
            {
                // the table as the tray creates it at start
                Call(FormatterServices.GetUninitializedObject(Program.GetType("dalbeLix.SignApplicationContext")), "CreateTable");
                using (var form = (Form)Activator.CreateInstance(Program.GetType("dalbeLix.Forms.frm_autochecksignature")))
                {
                    Field<TextBox>(form, "textBox1").Text = folder;
                    Call(form, "button1_Click", null, EventArgs.Empty);
                    File.Copy(Path.Combine(Suite.Bin, "huongdan.pdf"), Path.Combine(folder, "to-khai.pdf"));
                    File.WriteAllText(Path.Combine(folder, "note.txt"), "not a PDF");
                    for (int i = 0; i < 60 && !File.ReadAllText(db, System.Text.Encoding.UTF8).Contains("to-khai.pdf"); i++) Thread.Sleep(250);
                }
            });
            string rows = File.ReadAllText(db, System.Text.Encoding.UTF8);
            Assert.Contains("to-khai.pdf", rows);
            Assert.Contains("File toàn vẹn", rows); // an unsigned PDF: nothing changed after signing
            Assert.DoesNotContain("note.txt", rows);
        }
    }
}

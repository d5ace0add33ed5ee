using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Stubs;
using Xunit;

namespace Tests.DalbeLix
{
    // dalbeLix's other screens: the update check that Main runs at start, the forms of the window
    // and the tray (frm_Config, frm_autochecksignature) as the program builds them, and the jobs of
    // the window (frm_Main) from its menus, for a user whose roaming AppData (XDG_CONFIG_HOME) is a
    // new folder.
    public class ScreensTests
    {
        static readonly Assembly Program = typeof(global::dalbeLix.Forms.frm_Config).Assembly;

        static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

        static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        // Runs the code as the user's click does, answering the message box it ends with.
        static void Click(object form, string handler) => Answering(() => Call(form, handler, null, EventArgs.Empty));

        // Runs act, closing each message box it shows.
        static void Answering(Action act)
        {
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToArray()) box.Close();
                };
                timer.Start();
                act();
            }
        }

        // Runs open and, once a form of type T shows, work on it, then closes it; an exception of
        // work is thrown here, and so is the form's not showing.
        static void WhenShown<T>(Action open, Action<T> work) where T : Form
        {
            Exception failed = null;
            bool shown = false;
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (form == null) return;
                    timer.Stop();
                    shown = true;
                    try { work(form); }
                    catch (Exception ex) { failed = ex; }
                    finally { form.Close(); }
                };
                timer.Start();
                open();
            }
            Assert.True(shown, typeof(T).Name + " did not show");
            if (failed != null) throw new Exception("in " + typeof(T).Name, failed);
        }

        // The main window ("Ký số điện tử" of the tray) shown for the user of appData.
        static void InMainWindow(string appData, Action<global::dalbeLix.frm_Main> work) => AsUser(appData, () => WithWindowContext(() =>
        {
            global::dalbeLix.UC.uc_sign.filePath = string.Empty;
            using (var main = new global::dalbeLix.frm_Main())
            {
                main.Show();
                try { work(main); }
                finally { global::dalbeLix.UC.uc_sign.filePath = string.Empty; }
            }
        }));

        static void Menu(global::dalbeLix.frm_Main main, string item) => Field<ToolStripMenuItem>(main, item).PerformClick();

        // "Mở tệp": the file chosen in its dialog.
        static void Open(global::dalbeLix.frm_Main main, string file)
        {
            using (Suite.Choosing(file)) Menu(main, "menuFileOpen");
        }

        // The test certificate with its key (signer.pfx) in this process's user store, trusted as a
        // root, put there with certmgr as the README says; Dispose takes it out. Mono keeps for the
        // whole process the store folder of the user at its first use, so this runs outside AsUser
        // and opens the store once there (as the other tests use it, outside AsUser).
        sealed class UserCertificate : IDisposable
        {
            public readonly X509Certificate2 Cert;

            public UserCertificate()
            {
                string pfx = Path.Combine(Path.GetDirectoryName(typeof(UserCertificate).Assembly.Location), "DalbeLix", "signer.pfx");
                Cert = new X509Certificate2(File.ReadAllBytes(pfx), "test");
                string cer = Path.Combine(Suite.NewFolder(), "signer.cer");
                File.WriteAllBytes(cer, Cert.RawData);
                foreach (string args in new[] { $"-add -c -p test My \"{pfx}\"", $"-add -c Trust \"{cer}\"" })
                    using (Process p = Process.Start(new ProcessStartInfo("certmgr", args) { UseShellExecute = false, RedirectStandardOutput = true }))
                    {
                        p.StandardOutput.ReadToEnd();
                        p.WaitForExit();
                    }
                Assert.True(Stored(StoreName.My).HasPrivateKey, "the user's store holds the certificate with its key");
            }

            X509Certificate2 Stored(StoreName name)
            {
                using (var store = new X509Store(name, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    return store.Certificates.Find(X509FindType.FindByThumbprint, Cert.Thumbprint, false).Cast<X509Certificate2>().Single();
                }
            }

            public void Dispose()
            {
                foreach (StoreName name in new[] { StoreName.My, StoreName.Root })
                    using (var store = new X509Store(name, StoreLocation.CurrentUser))
                    {
                        store.Open(OpenFlags.ReadWrite);
                        store.Remove(Cert);
                    }
            }
        }

        // On the test's thread with a synchronization context that posts to it, as the program's
        // window thread has one (xunit's own is current otherwise): frm_Waiting and the background
        // work of the forms end through it. Mono's WindowsFormsSynchronizationContext posts to the
        // thread that first used it in the process, which in this runner may be another test's, and
        // each new control puts one in place unless AutoInstall is off.
        static void WithWindowContext(Action action)
        {
            SynchronizationContext before = SynchronizationContext.Current;
            bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
            using (var thread = new Control())
            {
                thread.CreateControl();
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new ThreadContext(thread));
                try { action(); }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(before);
                    WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
                }
            }
        }

        sealed class ThreadContext : SynchronizationContext
        {
            readonly Control thread;
            public ThreadContext(Control thread) { this.thread = thread; }
            public override void Post(SendOrPostCallback d, object state) => thread.BeginInvoke(d, state);
            public override void Send(SendOrPostCallback d, object state) => thread.Invoke(d, state);
            public override SynchronizationContext CreateCopy() => this;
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

        // An image picked for one template and saved there is not saved again into the next
        // template chosen and saved.
        [Fact]
        public void An_image_picked_for_one_template_is_not_saved_into_the_next_one()
        {
            string appData = Suite.NewFolder();
            string profile = Path.Combine(Directory.CreateDirectory(Path.Combine(appData, "CTSigningHub", "config", "Template")).FullName, "profile.xml");
            new XElement("SignerProfile", new XAttribute("DefaultTemplate", "-1"), new[] { "T0", "T1" }.Select(n =>
                new XElement("Template", new XAttribute("Name", n), new XAttribute("AppearanceMode", "0"), new XAttribute("OrgProfile", "0"),
                    new XAttribute("SLabel", "1"), new XAttribute("SEmail", "1"), new XAttribute("SOrg", "0"), new XAttribute("SUnit", "0"),
                    new XAttribute("STime", "1"), new XElement("Position"), new XElement("Base64Images")))).Save(profile);
            string png = Path.Combine(appData, "logo.png");
            using (var bitmap = new Bitmap(8, 8)) bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            string Image(string name) => XDocument.Load(profile).Root.Elements("Template").Single(t => t.Attribute("Name").Value == name).Element("Base64Images").Value;

            AsUser(appData, () =>
            {
                using (var form = (Form)Activator.CreateInstance(Program.GetType("dalbeLix.Forms.frm_Config")))
                {
                    var templates = Field<ComboBox>(form, "cbxTemplate");
                    void Pick(string name) { Call(form, "loadNameTemplate"); templates.SelectedItem = name; }

                    Pick("T0");
                    using (Suite.Choosing(png)) Call(form, "picLogoTemplate_Click", null, EventArgs.Empty);
                    Click(form, "btnSaveTemplate_Click");
                    Assert.NotEqual("", Image("T0"));

                    Pick("T1");
                    Click(form, "btnSaveTemplate_Click");
                    Assert.Equal("", Image("T1"));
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
                using (var window = new Form())
                {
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
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(appData, "CTSigningHub", "config", "TSA")).FullName, "tsa.xml"), "<SignTSA><use>0</use><url /></SignTSA>");
            var signer = new X509Certificate2(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(typeof(UserCertificate).Assembly.Location), "DalbeLix", "signer.pfx")), "test");
            // Mono keeps the certificate stores in the user folder of their first use: opened here,
            // they stay this process's user's and not the folder the check below runs as
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser)) store.Open(OpenFlags.ReadOnly);
            AsUser(appData, () =>
            {
                // a PDF signed by the test signer, whose certificate no root of this user vouches for
                byte[] signed = new global::dalbeLix.Service.PdfService().SignPdf(Convert.ToBase64String(File.ReadAllBytes(Path.Combine(Suite.Bin, "huongdan.pdf"))),
                    null, 0, "Người ký: Test Signer", signer, 1, 300, 100, 200, 80, null);
                // the table as the tray creates it at start
                Call(FormatterServices.GetUninitializedObject(Program.GetType("dalbeLix.SignApplicationContext")), "CreateTable");
                using (var form = (Form)Activator.CreateInstance(Program.GetType("dalbeLix.Forms.frm_autochecksignature")))
                {
                    Field<TextBox>(form, "textBox1").Text = folder;
                    Call(form, "button1_Click", null, EventArgs.Empty);
                    File.Copy(Path.Combine(Suite.Bin, "huongdan.pdf"), Path.Combine(folder, "to-khai.pdf"));
                    File.WriteAllText(Path.Combine(folder, "note.txt"), "not a PDF");
                    File.WriteAllBytes(Path.Combine(folder, "da-ky.pdf"), signed);
                    for (int i = 0; i < 60 && !(File.ReadAllText(db, System.Text.Encoding.UTF8).Contains("to-khai.pdf") && File.ReadAllText(db, System.Text.Encoding.UTF8).Contains("da-ky.pdf")); i++) Thread.Sleep(250);
                }
            });
            string rows = File.ReadAllText(db, System.Text.Encoding.UTF8);
            Assert.Contains("to-khai.pdf", rows);
            Assert.Contains("File toàn vẹn", rows); // an unsigned PDF: nothing changed after signing
            Assert.DoesNotContain("note.txt", rows);
            Assert.Contains("Test Signer", rows);
            Assert.Contains("Chứng thư số không hợp lệ", rows);
        }

        // A user folder as Main seeds it (CTSigningHub from the program's).
        static string Seeded()
        {
            string appData = Suite.NewFolder(), seed = Path.Combine(Suite.Bin, "CTSigningHub");
            foreach (string d in Directory.GetDirectories(seed, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(appData, "CTSigningHub", d.Substring(seed.Length + 1)));
            foreach (string f in Directory.GetFiles(seed, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(appData, "CTSigningHub", f.Substring(seed.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(f, target);
            }
            return appData;
        }

        // "Mở tệp" a PDF, "Ký số", a box drawn on its page: frm_SignPDFOptions, the certificate
        // chosen and checked, the signed file's name typed, "Ký số": the file is signed by it.
        [Fact]
        public void Signing_a_PDF_in_the_window_writes_it_signed_with_the_chosen_certificate()
        {
            string appData = Seeded();
            string pdf = Path.Combine(appData, "to-khai.pdf"), signed = Path.Combine(appData, "to-khai-da-ky.pdf");
            File.Copy(Path.Combine(Suite.Bin, "huongdan.pdf"), pdf);
            string shown = null;
            using (var user = new UserCertificate())
            {
                InMainWindow(appData, main =>
                {
                    Open(main, pdf);
                    var view = global::dalbeLix.UC.uc_sign.Instance;
                    view.btnSign.PerformClick();
                    void Mouse(string on, Point at) =>
                        typeof(Control).GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view.pdfViewer, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
                    WhenShown<global::dalbeLix.Forms.frm_SignPDFOptions>(() =>
                    {
                        Mouse("OnMouseDown", new Point(40, 40));
                        Mouse("OnMouseMove", new Point(200, 100));
                        Mouse("OnMouseUp", new Point(200, 100));
                    }, options =>
                    {
                        var certificates = Field<ComboBox>(options, "comboBoxCertificates");
                        certificates.SelectedIndex = certificates.Items.IndexOf("Test Signer");
                        var sign = Field<Button>(options, "btnAproove");
                        for (int i = 0; i < 100 && !sign.Enabled; i++) { Application.DoEvents(); Thread.Sleep(100); }
                        Field<TextBox>(options, "txtPathSave").Text = signed;
                        Answering(() =>
                        {
                            sign.PerformClick();
                            for (int i = 0; i < 300 && options.Visible; i++) { Application.DoEvents(); Thread.Sleep(100); }
                        });
                    });
                    shown = Field<Label>(view, "lblPathFile").Text;
                });
                Assert.Equal(signed, shown);
                var reader = new iTextSharp.text.pdf.PdfReader(signed);
                var signature = reader.AcroFields.VerifySignature(Assert.Single(reader.AcroFields.GetSignatureNames()));
                Assert.True(signature.Verify());
                Assert.Equal(user.Cert.RawData, signature.SigningCertificate.GetEncoded());
            }
        }

        // "Mở tệp" an XML declaration, then a Word document, "Ký số": frm_ConfigSignFile, the
        // certificate chosen and checked, the name its save dialog proposes taken, OK: the view shows
        // the file written, with the file's extension, and its check ("Kiểm tra chữ ký") lists it
        // signed by the certificate.
        [Fact]
        public void Signing_an_XML_or_Office_file_in_the_window_writes_it_signed_with_the_chosen_certificate()
        {
            string appData = Seeded();
            string xml = Path.Combine(appData, "to-khai.xml"), docx = Path.Combine(appData, "hop-dong.docx");
            File.WriteAllText(xml, SigningTests.Declaration);
            File.WriteAllBytes(docx, SigningTests.Docx("Hợp đồng"));
            string[] xmlShown = null, docxShown = null;
            using (new UserCertificate())
                InMainWindow(appData, main =>
                {
                    string[] Sign(string file)
                    {
                        Open(main, file);
                        var view = global::dalbeLix.UC.uc_sign.Instance;
                        WhenShown<frm_ConfigSignFile>(() => Answering(() => view.btnSign.PerformClick()), dialog =>
                        {
                            var certificates = Field<ComboBox>(dialog, "lstCertificate");
                            certificates.SelectedIndex = certificates.Items.IndexOf("Test Signer");
                            var ok = Field<Button>(dialog, "btnCertOk");
                            for (int i = 0; i < 100 && !ok.Enabled; i++) { Application.DoEvents(); Thread.Sleep(100); }
                            using (Suite.Choosing(Path.Combine(appData, Path.GetFileNameWithoutExtension(file) + "[signed]")))
                                Field<Button>(dialog, "btnOpenBorwse").PerformClick();
                            ok.PerformClick();
                        });
                        Answering(view.verifySignature);
                        return new[] { Field<Label>(view, "lblPathFile").Text }.Concat(SigningTests.Lines(Field<TreeView>(view, "treeView").Nodes)).Take(4).ToArray();
                    }
                    xmlShown = Sign(xml);
                    docxShown = Sign(docx);
                });
            foreach (var (shown, signed) in new[] { (xmlShown, "to-khai[signed].xml"), (docxShown, "hop-dong[signed].docx") })
                Assert.Equal(new[] { "Tài liệu đã chọn: " + Path.Combine(appData, signed), "Kiểm tra chữ ký (1)", "Chữ ký 1: Ký bởi Test Signer", "Chữ ký số hợp lệ." }, shown);
        }

        // frm_ConfigSignFile in stage 1: a save path chosen before a certificate has passed its
        // check leaves OK off.
        [Fact]
        public void A_save_path_chosen_before_a_certificate_passes_its_check_leaves_OK_off()
        {
            using (var dialog = new frm_ConfigSignFile { Stage = 1, savePath = Path.Combine(Suite.NewFolder(), "to-khai[signed].xml") })
            {
                dialog.Show();
                using (Suite.Choosing(dialog.savePath))
                    Field<Button>(dialog, "btnOpenBorwse").PerformClick();
                Assert.False(Field<Button>(dialog, "btnCertOk").Enabled);
            }
        }

        // "Ký nhiều tệp" (frm_MultiSign): the certificate chosen, two XML files added, the output
        // folder typed, "Ký số": both are written there, each signed by the certificate.
        [Fact]
        public void Ky_nhieu_tep_signs_each_XML_file_into_the_output_folder()
        {
            string appData = Seeded();
            string output = Path.Combine(appData, "da-ky");
            string[] files = { Path.Combine(appData, "a.xml"), Path.Combine(appData, "b.xml") };
            foreach (string f in files)
                File.WriteAllText(f, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><HSoThueDTu><HSoKhaiThue><MST>" + Path.GetFileNameWithoutExtension(f) + "</MST></HSoKhaiThue></HSoThueDTu>");
            using (var user = new UserCertificate())
            {
                InMainWindow(appData, main => WhenShown<frm_MultiSign>(() => Menu(main, "menuMultiSign"), form =>
                {
                    var certificates = Field<ComboBox>(form, "_CbCertificates");
                    certificates.SelectedIndex = certificates.Items.IndexOf("Test Signer");
                    foreach (string f in files)
                        using (Suite.Choosing(f)) Field<Button>(form, "_BtnBrowse").PerformClick();
                    Field<TextBox>(form, "_TbOutFolder").Text = output;
                    Answering(() => Field<Button>(form, "_BtnSignature").PerformClick());
                }));
                foreach (string f in files)
                {
                    var doc = new System.Xml.XmlDocument { PreserveWhitespace = true };
                    doc.Load(Path.Combine(output, Path.GetFileName(f)));
                    var signedXml = new System.Security.Cryptography.Xml.SignedXml(doc);
                    signedXml.LoadXml((System.Xml.XmlElement)doc.GetElementsByTagName("Signature", System.Security.Cryptography.Xml.SignedXml.XmlDsigNamespaceUrl)[0]);
                    Assert.True(signedXml.CheckSignature(user.Cert, true));
                }
            }
        }

        // "Ký nhiều tệp" of a hundred XML files: each is written signed into the output folder.
        [Fact]
        public void Ky_nhieu_tep_signs_a_hundred_files()
        {
            string appData = Seeded();
            string output = Path.Combine(appData, "da-ky");
            string[] files = Enumerable.Range(1, 100).Select(i => Path.Combine(appData, "tk" + i + ".xml")).ToArray();
            foreach (string f in files)
                File.WriteAllText(f, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><HSoThueDTu><HSoKhaiThue><MST>" + Path.GetFileNameWithoutExtension(f) + "</MST></HSoKhaiThue></HSoThueDTu>");
            using (new UserCertificate())
            {
                InMainWindow(appData, main => WhenShown<frm_MultiSign>(() => Menu(main, "menuMultiSign"), form =>
                {
                    var certificates = Field<ComboBox>(form, "_CbCertificates");
                    certificates.SelectedIndex = certificates.Items.IndexOf("Test Signer");
                    foreach (string f in files)
                        using (Suite.Choosing(f)) Field<Button>(form, "_BtnBrowse").PerformClick();
                    Field<TextBox>(form, "_TbOutFolder").Text = output;
                    Answering(() => Field<Button>(form, "_BtnSignature").PerformClick());
                }));
            }
            Assert.Equal(files.Select(Path.GetFileName), Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => int.Parse(n.Substring(2, n.Length - 6))));
        }

        // "Lưu thành": the open file, saved under the name typed in its dialog.
        [Fact]
        public void Luu_thanh_writes_the_open_file_under_the_name_chosen()
        {
            string appData = Seeded();
            string pdf = Path.Combine(appData, "to-khai.pdf"), copy = Path.Combine(appData, "ban-sao.pdf");
            File.Copy(Path.Combine(Suite.Bin, "huongdan.pdf"), pdf);
            InMainWindow(appData, main =>
            {
                Open(main, pdf);
                using (Suite.Choosing(copy)) Answering(() => Menu(main, "menuSaveAs"));
            });
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(copy));
        }

        // "Nhật ký hệ thống": Notepad (a stand-in on PATH that records its arguments) with the user's Log.txt.
        [Fact]
        public void Nhat_ky_he_thong_opens_the_users_Log_txt_in_Notepad()
        {
            string appData = Suite.NewFolder(), bin = Suite.NewFolder();
            Suite.FakeProgram(Path.Combine(bin, "notepad.exe"));
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try { InMainWindow(appData, main => Menu(main, "menuHistory")); }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
            string started = Path.Combine(bin, "notepad.exe.started");
            for (int i = 0; i < 40 && !File.Exists(started); i++) Thread.Sleep(250);
            Assert.Equal(Path.Combine(appData, "CTSigningHub") + "Log.txt", File.ReadAllText(started).Trim()); // (Mono drops the backslash)
        }

        // "Hướng dẫn": the sign view shows huongdan.pdf of the program's folder.
        [Fact]
        public void Huong_dan_shows_the_guide_of_the_program_folder()
        {
            string shown = null;
            bool loaded = false;
            InMainWindow(Suite.NewFolder(), main =>
            {
                Answering(() => Menu(main, "btnSupport"));
                var view = global::dalbeLix.UC.uc_sign.Instance;
                Assert.Contains(view, Field<Panel>(main, "paneMain").Controls.Cast<Control>());
                shown = Field<Label>(view, "lblPathFile").Text;
                loaded = view.pdfViewer.Document != null;
            });
            Assert.Equal("Tài liệu đã chọn: " + Path.Combine(Path.GetDirectoryName(typeof(ScreensTests).Assembly.Location), "huongdan.pdf"), shown);
            Assert.True(loaded);
        }

        // "Office → PDF" takes the sign view out of the window: "Mở tệp" and "Hướng dẫn" after it
        // show their own file, not the one open before.
        [Fact]
        public void After_Office_to_PDF_Mo_tep_and_Huong_dan_show_their_own_file()
        {
            string appData = Seeded();
            string first = Path.Combine(appData, "to-khai.pdf"), second = Path.Combine(appData, "hop-dong.pdf");
            File.Copy(Path.Combine(Suite.Bin, "huongdan.pdf"), first);
            File.Copy(Path.Combine(Suite.Bin, "huongdan.pdf"), second);
            string opened = null, guide = null;
            InMainWindow(appData, main =>
            {
                void OfficeToPdf() => WhenShown<frm_ConverOfficeToPdf>(() => Menu(main, "menuOfficeToPdf"), form => { });
                string Shown() => Field<Label>(global::dalbeLix.UC.uc_sign.Instance, "lblPathFile").Text;
                Open(main, first);
                OfficeToPdf();
                Open(main, second);
                opened = Shown();
                OfficeToPdf();
                Answering(() => Menu(main, "btnSupport"));
                guide = Shown();
            });
            Assert.Equal("Tài liệu đã chọn: " + second, opened);
            Assert.Equal("Tài liệu đã chọn: " + Path.Combine(Path.GetDirectoryName(typeof(ScreensTests).Assembly.Location), "huongdan.pdf"), guide);
        }
    }
}

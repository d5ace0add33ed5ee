using Patagames.Pdf;
using Patagames.Pdf.Net;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public sealed class MainForm2 : Form
{
    private IContainer components;

    private MenuStrip menuStrip1;

    private ToolStripMenuItem tsmFile;

    private ToolStripMenuItem tsmOpenFile;

    private ToolStripSeparator tsm2;

    private ToolStripMenuItem tsmExit;

    private ToolStripMenuItem tsmTools;

    private ToolStripMenuItem tsmHelp;

    private ToolStripMenuItem tsmCheckUpdate;

    private ToolStripSeparator tsm5;

    private ToolStripMenuItem tsmHelpDoc;

    private ToolStripMenuItem tsmAbout;

    private Panel panelPadre;

    private ToolStripMenuItem tsmSave;

    private ToolStripMenuItem tsmSettings;

    private ToolStripMenuItem tsmOptions;

    private ToolStripMenuItem tsmSign;

    private ToolStripSeparator tsm4;

    private ToolStripMenuItem tsmShellVerb;

    private ToolStripMenuItem tsmEditSettingsFile;

    [DllImport("shell32.dll", EntryPoint = "ShellExecuteEx", CharSet = CharSet.Auto)]
    private static extern bool ShellExecuteEx(ref MainForm2.ShellExecuteInfo lpExecInfo);

    /// <summary>
    /// Set only by the open-file dialog. An empty string means nothing has been opened through it.
    /// </summary>
    public string SelectedFilePath = string.Empty;

    public MainForm2()
    {
        // The PDF library is initialised before any control is built.
        PdfCommon.Initialize(PdfSettings.mw, null, null);
        this.InitializeVisualComponents();
    }

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private void MainForm2_Load(object sender, EventArgs e)
    {
        // The about panel is added once and only brought forward on later loads.
        if (!panelPadre.Controls.Contains(AboutPanel.Instance()))
        {
            panelPadre.Controls.Add(AboutPanel.Instance());
            AboutPanel.Instance().Dock = DockStyle.Fill;
            AboutPanel.Instance().BringToFront();
            return;
        }
        AboutPanel.Instance().BringToFront();
    }

    private void tsmAbout_Click(object sender, EventArgs e)
    {
        AboutForm form = new AboutForm();
        form.ShowDialog();
    }

    private void tsmCheckUpdate_Click(object sender, EventArgs e)
    {
        // The process check runs only when no newer update was launched. In either case this form
        // closes so the update can proceed.
        if (UpdateLauncher.LaunchUpdateIfNewer() || UpdateLauncher.IsProcessRunning(StringTable2.ml(1131800971)))
        {
            Close();
            return;
        }
        MessageBox.Show(StringTable2.ml(1131805918), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }

    /// <summary>
    /// Runs the shell verb held in the string table on the given path and returns ShellExecuteEx's
    /// own success flag. The only caller ignores that flag, so a failed launch passes without
    /// notice.
    /// </summary>
    public static bool InvokeShellVerb(string path)
    {
        ShellExecuteInfo info = default(ShellExecuteInfo);
        // ShellExecuteEx reads cbSize to tell which layout of the structure it was given, so this
        // must be set from the marshalled size before the call.
        info.cbSize = Marshal.SizeOf(info);
        info.Verb = StringTable2.ml(1131805715);
        info.File = path;
        // 5 is the Win32 SW_SHOW value, so whatever the verb opens is shown in its current size
        // and position.
        info.Show = 5;
        // 12 (0x0C) is SEE_MASK_INVOKEIDLIST, which lets the verb be looked up through the item's
        // shell context menu rather than only its registered file type.
        info.fMask = 12u;
        return ShellExecuteEx(ref info);
    }

    private void tsmExit_Click(object sender, EventArgs e)
    {
        Application.Exit();
    }

    private void tsmOpenFile_Click(object sender, EventArgs e)
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Multiselect = false;
        dialog.Filter = StringTable2.ml(1131804256);
        dialog.Title = StringTable2.ml(1131690044);
        if (dialog.ShowDialog() != DialogResult.OK)
        {
            return;
        }
        SelectedFilePath = dialog.FileName;
        // CurrentFile is set before GetInstance is first called. Keep that order so the viewer is
        // requested only once the new path is in place.
        if (!panelPadre.Controls.Contains(SignatureViewer.Instance))
        {
            SignatureViewer.Instance = null;
            SignatureViewer.CurrentFile = dialog.FileName;
            panelPadre.Controls.Add(SignatureViewer.GetInstance());
            SignatureViewer.GetInstance().Dock = DockStyle.Fill;
            SignatureViewer.GetInstance().BringToFront();
            return;
        }
        // The panel stays hidden while the old viewer is swapped for a new one, so the
        // half-rebuilt panel is never drawn.
        panelPadre.Visible = false;
        panelPadre.Controls.Remove(SignatureViewer.GetInstance());
        panelPadre.Controls.Clear();
        // Instance is cleared and the new path stored before GetInstance runs again. Reordering
        // these lines could add a viewer for the previous file.
        SignatureViewer.Instance = null;
        SignatureViewer.CurrentFile = dialog.FileName;
        panelPadre.Controls.Add(SignatureViewer.GetInstance());
        SignatureViewer.GetInstance().Dock = DockStyle.Fill;
        SignatureViewer.GetInstance().BringToFront();
        panelPadre.Visible = true;
    }

    private void tsmSettings_Click(object sender, EventArgs e)
    {
        SettingsForm form = new SettingsForm();
        form.ShowDialog();
    }

    /// <summary>
    /// Copies the open file byte for byte. Signatures in a PDF cover fixed byte ranges, so a
    /// verbatim copy keeps them intact where a rewrite might not.
    /// </summary>
    private void tsmSave_Click(object sender, EventArgs e)
    {
        try
        {
            string currentFile = SignatureViewer.CurrentFile;
            // With no file open, the menu item does nothing and shows no message.
            if (string.IsNullOrEmpty(currentFile))
            {
                return;
            }
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = StringTable2.ml(1131802813);
            dialog.Title = StringTable2.ml(1131802636);
            dialog.FileName = Path.GetFileName(currentFile);
            if (dialog.ShowDialog() == DialogResult.OK && dialog.FileName != string.Empty)
            {
                // The whole file is read before any write starts, so choosing the source path as
                // the target still works.
                byte[] content = File.ReadAllBytes(currentFile);
                File.WriteAllBytes(dialog.FileName, content);
                MessageBox.Show(StringTable2.ml(1131802652), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as a locked or unreadable file or a denied target, is logged and
            // reported. It never escapes the click handler.
            Log.Error(ex);
            MessageBox.Show(StringTable2.ml(1131802719), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private void tsmShellVerb_Click(object sender, EventArgs e)
    {
        // Whitespace-only paths count as no file, and the user gets a warning instead.
        if (!string.IsNullOrWhiteSpace(SignatureViewer.CurrentFile))
        {
            InvokeShellVerb(SignatureViewer.CurrentFile);
            return;
        }
        MessageBox.Show(StringTable2.ml(1131805730), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    private void tsmSign_Click(object sender, EventArgs e)
    {
        // Before the signing dialog opens, the viewer is dropped and the about panel is shown
        // again. CurrentFile keeps its last value.
        panelPadre.Controls.Remove(SignatureViewer.GetInstance());
        panelPadre.Controls.Clear();
        panelPadre.Controls.Add(AboutPanel.Instance());
        MainForm form = new MainForm();
        form.ShowDialog();
    }

    private void tsmEditSettingsFile_Click(object sender, EventArgs e)
    {
        string settingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.SettingsFileName);
        // The path is quoted so a profile folder containing spaces stays a single argument.
        Process.Start(StringTable2.ml(1131805773), "\"" + settingsPath + "\"");
    }

    private void tsmOptions_Click(object sender, EventArgs e)
    {
        OptionsForm form = new OptionsForm();
        form.ShowDialog();
    }

    /// <summary>
    /// Uses the same replace-the-viewer steps as opening a file, but with a fixed path.
    /// SelectedFilePath is not changed here.
    /// </summary>
    private void tsmHelpDoc_Click(object sender, EventArgs e)
    {
        if (!panelPadre.Controls.Contains(SignatureViewer.Instance))
        {
            SignatureViewer.Instance = null;
            SignatureViewer.CurrentFile = StringTable2.ml(1131805795);
            panelPadre.Controls.Add(SignatureViewer.GetInstance());
            SignatureViewer.GetInstance().Dock = DockStyle.Fill;
            SignatureViewer.GetInstance().BringToFront();
            return;
        }
        panelPadre.Visible = false;
        panelPadre.Controls.Remove(SignatureViewer.GetInstance());
        panelPadre.Controls.Clear();
        SignatureViewer.Instance = null;
        SignatureViewer.CurrentFile = StringTable2.ml(1131805795);
        panelPadre.Controls.Add(SignatureViewer.GetInstance());
        SignatureViewer.GetInstance().Dock = DockStyle.Fill;
        SignatureViewer.GetInstance().BringToFront();
        panelPadre.Visible = true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeVisualComponents()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm2));
        menuStrip1 = new MenuStrip();
        tsmFile = new ToolStripMenuItem();
        tsmOpenFile = new ToolStripMenuItem();
        tsmOptions = new ToolStripMenuItem();
        tsmSave = new ToolStripMenuItem();
        tsm2 = new ToolStripSeparator();
        tsmSettings = new ToolStripMenuItem();
        tsmExit = new ToolStripMenuItem();
        tsmTools = new ToolStripMenuItem();
        tsmSign = new ToolStripMenuItem();
        tsm4 = new ToolStripSeparator();
        tsmShellVerb = new ToolStripMenuItem();
        tsmEditSettingsFile = new ToolStripMenuItem();
        tsmHelp = new ToolStripMenuItem();
        tsmCheckUpdate = new ToolStripMenuItem();
        tsm5 = new ToolStripSeparator();
        tsmHelpDoc = new ToolStripMenuItem();
        tsmAbout = new ToolStripMenuItem();
        panelPadre = new Panel();
        // Layout is suspended while all items are configured and resumed once at the end, so it is
        // computed only once.
        menuStrip1.SuspendLayout();
        this.SuspendLayout();
        menuStrip1.Items.AddRange(new ToolStripItem[] { tsmFile, tsmTools, tsmHelp });
        menuStrip1.Location = new Point(0, 0);
        menuStrip1.Name = StringTable2.ml(1131805808);
        menuStrip1.Size = new Size(888, 24);
        menuStrip1.TabIndex = 4;
        menuStrip1.Text = StringTable2.ml(1131806592);
        tsmFile.DropDownItems.AddRange(new ToolStripItem[] { tsmOpenFile, tsmOptions, tsmSave, tsm2, tsmSettings, tsmExit });
        tsmFile.Name = StringTable2.ml(1131806615);
        tsmFile.Size = new Size(69, 20);
        tsmFile.Text = StringTable2.ml(1131806629);
        tsmOpenFile.Image = ResourceStrings.GetBitmap19();
        tsmOpenFile.Name = StringTable2.ml(1131806654);
        tsmOpenFile.RightToLeft = RightToLeft.No;
        tsmOpenFile.Size = new Size(168, 22);
        tsmOpenFile.Text = StringTable2.ml(1131806675);
        tsmOpenFile.Click += new EventHandler(tsmOpenFile_Click);
        tsmOptions.Image = ResourceStrings.GetBitmap16();
        tsmOptions.Name = StringTable2.ml(1131806688);
        tsmOptions.Size = new Size(168, 22);
        tsmOptions.Text = StringTable2.ml(1131683389);
        tsmOptions.Click += new EventHandler(tsmOptions_Click);
        tsmSave.Image = ResourceStrings.GetBitmap10();
        tsmSave.Name = StringTable2.ml(1131806708);
        tsmSave.ShortcutKeys = Keys.S | Keys.Control;
        tsmSave.Size = new Size(168, 22);
        tsmSave.Text = StringTable2.ml(1131806475);
        tsmSave.Click += new EventHandler(tsmSave_Click);
        tsm2.Name = StringTable2.ml(1131803514);
        tsm2.Size = new Size(165, 6);
        tsmSettings.Image = ResourceStrings.GetBitmap11();
        tsmSettings.Name = StringTable2.ml(1131806498);
        tsmSettings.Size = new Size(168, 22);
        tsmSettings.Text = StringTable2.ml(1131678041);
        tsmSettings.Click += new EventHandler(tsmSettings_Click);
        tsmExit.Image = ResourceStrings.GetBitmap02();
        tsmExit.Name = StringTable2.ml(1131806513);
        tsmExit.ShortcutKeys = Keys.C | Keys.Control;
        tsmExit.Size = new Size(168, 22);
        tsmExit.Text = StringTable2.ml(1131806530);
        tsmExit.Click += new EventHandler(tsmExit_Click);
        tsmTools.DropDownItems.AddRange(new ToolStripItem[] { tsmSign, tsm4, tsmShellVerb, tsmEditSettingsFile });
        tsmTools.Name = StringTable2.ml(1131806542);
        tsmTools.Size = new Size(77, 20);
        tsmTools.Text = StringTable2.ml(1131806563);
        tsmSign.Image = ResourceStrings.GetBitmap17();
        tsmSign.Name = StringTable2.ml(1131806586);
        tsmSign.Size = new Size(151, 22);
        tsmSign.Text = StringTable2.ml(1131806348);
        tsmSign.Click += new EventHandler(tsmSign_Click);
        tsm4.Name = StringTable2.ml(1131806381);
        tsm4.Size = new Size(148, 6);
        tsmShellVerb.Image = ResourceStrings.GetBitmap08();
        tsmShellVerb.Name = StringTable2.ml(1131806411);
        tsmShellVerb.Size = new Size(151, 22);
        tsmShellVerb.Text = StringTable2.ml(1131806434);
        tsmShellVerb.Click += new EventHandler(tsmShellVerb_Click);
        tsmEditSettingsFile.Image = ResourceStrings.GetBitmap04();
        tsmEditSettingsFile.Name = StringTable2.ml(1131806215);
        tsmEditSettingsFile.Size = new Size(151, 22);
        tsmEditSettingsFile.Text = StringTable2.ml(1131806229);
        tsmEditSettingsFile.Click += new EventHandler(tsmEditSettingsFile_Click);
        tsmHelp.DropDownItems.AddRange(new ToolStripItem[] { tsmCheckUpdate, tsm5, tsmHelpDoc, tsmAbout });
        tsmHelp.Name = StringTable2.ml(1131806248);
        tsmHelp.Size = new Size(62, 20);
        tsmHelp.Text = StringTable2.ml(1131806270);
        tsmCheckUpdate.Image = ResourceStrings.GetBitmap05();
        tsmCheckUpdate.Name = StringTable2.ml(1131806295);
        tsmCheckUpdate.Size = new Size(183, 22);
        tsmCheckUpdate.Text = StringTable2.ml(1131806311);
        tsmCheckUpdate.Click += new EventHandler(tsmCheckUpdate_Click);
        tsm5.Name = StringTable2.ml(1131806033);
        tsm5.Size = new Size(180, 6);
        tsmHelpDoc.Image = ResourceStrings.GetBitmap01();
        tsmHelpDoc.Name = StringTable2.ml(1131805070);
        tsmHelpDoc.Size = new Size(183, 22);
        tsmHelpDoc.Text = StringTable2.ml(1131805085);
        tsmHelpDoc.Click += new EventHandler(tsmHelpDoc_Click);
        tsmAbout.Image = ResourceStrings.GetBitmap13();
        tsmAbout.Name = StringTable2.ml(1131805108);
        tsmAbout.Size = new Size(183, 22);
        tsmAbout.Text = StringTable2.ml(1131679006);
        tsmAbout.Click += new EventHandler(tsmAbout_Click);
        panelPadre.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        panelPadre.BackColor = Color.White;
        // The panel starts at y = 27 below the 24-pixel menu, and 27 + 616 = 643 fits the
        // 644-pixel client height. Anchoring all four sides makes it resize with the form.
        panelPadre.Location = new Point(0, 27);
        panelPadre.Name = StringTable2.ml(1131805124);
        panelPadre.Size = new Size(888, 616);
        panelPadre.TabIndex = 5;
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(888, 644);
        this.Controls.Add(menuStrip1);
        this.Controls.Add(panelPadre);
        Icon = (Icon)resources.GetObject(StringTable2.ml(1131691555));
        this.Name = StringTable2.ml(1131805141);
        StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringTable2.ml(1131805158);
        Load += new EventHandler(this.MainForm2_Load);
        menuStrip1.ResumeLayout(false);
        menuStrip1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Field order and types must match the Win32 SHELLEXECUTEINFO layout exactly. CharSet.Auto
    /// here must agree with the DllImport so that both choose the same ANSI or Unicode form.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ShellExecuteInfo
    {
        public int cbSize;

        public uint fMask;

        /// <summary>
        /// Left zero, so the shell has no owner window for any dialog it shows.
        /// </summary>
        public IntPtr hwnd;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string Verb;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string File;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string Parameters;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string Directory;

        public int Show;

        public IntPtr hInstApp;

        public IntPtr lpIDList;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string Class;

        public IntPtr hkeyClass;

        public uint hotKey;

        public IntPtr hIcon;

        public IntPtr hProcess;
    }
}

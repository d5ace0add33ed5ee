/*
 * Main window of the signing app. On load it shows uc_main in paneMain, and it swaps in uc_sign
 * when a document is opened or the guide is shown. The static uc_sign.filePath and _instance act
 * as shared state that the Save As and Properties handlers read back. Other menu items open modal
 * dialogs, open the log file in Notepad, or show the shell's file properties sheet through a
 * ShellExecuteEx P/Invoke.
 */
using log4net;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json;
using dalbeLix.Common;
using dalbeLix.Forms;
using dalbeLix.UC;
using Patagames.Pdf.Net;
using Patagames.Pdf.WinForms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LorveRo.Sign.Common;

namespace dalbeLix
{
    public partial class frm_Main : Form
    {
        public static int startUp = 0;

        private static readonly ILog _logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// P/Invoke into shell32; returns false when the shell cannot carry out the verb.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        /// <summary>
        /// Managed mirror of the Win32 SHELLEXECUTEINFO. The field order and types must match the
        /// native layout because the struct is passed by ref, and CharSet.Auto marshals the strings
        /// as Unicode on current Windows.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpVerb;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpFile;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpParameters;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        /// <summary>
        /// Path chosen in the last Open dialog; the other handlers here read uc_sign.filePath
        /// instead.
        /// </summary>
        public string file_Path = "";

        private const int SW_SHOW = 5;
        /// <summary>
        /// 12 (0x0C) is the Win32 SEE_MASK_INVOKEIDLIST flag, which the "properties" verb needs to
        /// reach the shell's property sheet.
        /// </summary>
        private const uint SEE_MASK_INVOKEIDLIST = 12;

        public frm_Main()
        {
            // Pdfium has to be initialized before any PDF control in this window is created.
            PdfCommon.Initialize(nKey.SerialKeyPdfium, null, null);
            InitializeComponent();
        }

        /// <summary>
        /// Docks the singleton uc_main into paneMain. The Contains check avoids adding it twice; if
        /// it is already there, it is only raised.
        /// </summary>
        private void frm_Main_Load(object sender, EventArgs e)
        {
            //Add Main user control 
            if (!paneMain.Controls.Contains(uc_main.Instance))
            {
                paneMain.Controls.Add(uc_main.Instance);
                uc_main.Instance.Dock = DockStyle.Fill;
                uc_main.Instance.BringToFront();
            }
            else
            {
                uc_main.Instance.BringToFront();
            }
        }

        private void menuAbout_Click(object sender, EventArgs e)
        {
            frm_About frm_About = new frm_About();
            frm_About.ShowDialog();
        }



        /// <summary>
        /// The main window closes when Update returns true or a process named dalbeLix.exe is
        /// found. Otherwise the user is told there is no newer version.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // The || short-circuits, so IsProcessOpen is checked only when Update returns false.
            if(AutoUpdate.Update() || AutoUpdate.IsProcessOpen("dalbeLix.exe"))
            {
                this.Close();
            }
            else
            {
                MessageBox.Show("Chưa có phiển bản mới.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void menuTienIch_Click(object sender, EventArgs e)
        {

        }

        private void menuThuocTinhTep_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the shell's Properties sheet for Filename through the "properties" verb. cbSize
        /// must equal the struct's marshalled size, or the call fails. Returns ShellExecuteEx's
        /// result.
        /// </summary>
        public static bool ShowFileProperties(string Filename)
        {
            SHELLEXECUTEINFO info = new SHELLEXECUTEINFO();
            info.cbSize = Marshal.SizeOf(info);
            info.lpVerb = "properties";
            info.lpFile = Filename;
            info.nShow = SW_SHOW;
            info.fMask = SEE_MASK_INVOKEIDLIST;
            return ShellExecuteEx(ref info);
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            // Ends the message loop started by Application.Run in Program and closes all windows.
            Application.Exit();
        }

        private void menuFileOpen_Click(object sender, EventArgs e)
        {
            // Allows a single file; the filter accepts PDF, XML and Office documents.
            OpenFileDialog open = new OpenFileDialog();
            open.Multiselect = false;
            open.Filter = "All Documents|*.pdf;*.xml;*.docx;*.xlsx;*.pptx";
            open.Title = "Select document";
            if (open.ShowDialog() == DialogResult.OK)
            {
                file_Path = open.FileName;
                string type = Path.GetExtension(file_Path);
                //Add Sign user control 
                
                if (!paneMain.Controls.Contains(uc_sign.Instance))
                {
                    // Order matters: the static path is set and the cached _instance cleared
                    // before Instance is read, so the next read of Instance happens with the
                    // chosen path already in place.
                    uc_sign._instance = null;
                    uc_sign.filePath = open.FileName;
                    paneMain.Controls.Add(uc_sign.Instance);
                    uc_sign.Instance.Dock = DockStyle.Fill;
                    uc_sign.Instance.BringToFront();
                }else
                {
                    // Hiding paneMain avoids repaints while the old view comes out. Clear also
                    // drops uc_main or anything else in the pane before the new uc_sign goes in.
                    paneMain.Visible = false;
                    paneMain.Controls.Remove(uc_sign.Instance);
                    paneMain.Controls.Clear();
                    uc_sign._instance = null;
                    uc_sign.filePath = open.FileName;
                    paneMain.Controls.Add(uc_sign.Instance);
                    uc_sign.Instance.Dock = DockStyle.Fill;
                    uc_sign.Instance.BringToFront();
                    paneMain.Visible = true;
                }
            }
        }

        private void menuConfig_Click(object sender, EventArgs e)
        {
            frm_Config frm = new frm_Config();
            frm.ShowDialog();
        }
        

        private void menuSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                // Save As copies the document uc_sign last loaded; nothing happens if none has
                // been opened.
                string filePath = uc_sign.filePath;

                if (string.IsNullOrEmpty(filePath))
                    return;

                string extension = Path.GetExtension(filePath);
                string fileName = Path.GetFileName(filePath);


                SaveFileDialog sFileDialog = new SaveFileDialog();
                sFileDialog.Filter = "PDF Document|*.pdf|XML Document|*.xml|Office Document|*.docx;*.xlsx;*.pptx"; 
                sFileDialog.Title = "Save File";
                sFileDialog.FileName = Path.GetFileName(filePath);
                if(sFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (sFileDialog.FileName != "")
                    {
                        // The bytes are copied unchanged whatever filter was chosen, so the saved
                        // file keeps the source format. Picking the source path itself rewrites
                        // the file with its own content.
                        byte[] fileBytes = File.ReadAllBytes(filePath);
                        File.WriteAllBytes(sFileDialog.FileName, fileBytes);

                        MessageBox.Show("Lưu tệp tài liệu thành công", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Read or write failures are logged and reported to the user rather than thrown.
                _logger.Error(ex);
                MessageBox.Show("Lưu tệp tài liệu thất bại.\nVui lòng thử lại sau", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuPropertiesFile_Click(object sender, EventArgs e)
        {
            // A whitespace-only path counts as no file.
            if (!string.IsNullOrWhiteSpace(uc_sign.filePath))
            {
                ShowFileProperties(uc_sign.filePath);
            }
            else
            {
                MessageBox.Show("Không tìm thấy file", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
                
        }



        private void menuOfficeToPdf_Click(object sender, EventArgs e)
        {
            // Puts uc_main back in the pane before the modal conversion dialog opens, so the pane
            // no longer shows a signing view.
            paneMain.Controls.Remove(uc_sign.Instance);
            paneMain.Controls.Clear();
            paneMain.Controls.Add(uc_main.Instance);
            frm_ConverOfficeToPdf frm_ConverOfficeToPdf = new frm_ConverOfficeToPdf();
            frm_ConverOfficeToPdf.ShowDialog();
        }

        private void menuSign_Click(object sender, EventArgs e)
        {
            
        }

        private void menuHistory_Click(object sender, EventArgs e)
        {
            // The log path is roaming AppData combined with nFolder.fLog. Notepad is started as a
            // separate process, and the call does not wait for it.
            string pathLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fLog);
            Process.Start("notepad.exe", pathLog);
        }

        private void menuMultiSign_Click(object sender, EventArgs e)
        {
            // Modal, so the main window is blocked until the multi-sign dialog closes.
            frm_MultiSign frm_Multi = new frm_MultiSign();
            frm_Multi.ShowDialog();
        }

        /// <summary>
        /// Same view swap as opening a file. huongdan.pdf ships in the install folder.
        /// </summary>
        private void btnSupport_Click(object sender, EventArgs e)
        {
            // Same branches as menuFileOpen_Click, with the path fixed to huongdan.pdf;
            // Application.StartupPath is the folder of the running exe.
            if (!paneMain.Controls.Contains(uc_sign.Instance))
            {
                uc_sign._instance = null;
                uc_sign.filePath = Path.Combine(Application.StartupPath, "huongdan.pdf");
                paneMain.Controls.Add(uc_sign.Instance);
                uc_sign.Instance.Dock = DockStyle.Fill;
                uc_sign.Instance.BringToFront();
            }
            else
            {
                paneMain.Visible = false;
                paneMain.Controls.Remove(uc_sign.Instance);
                paneMain.Controls.Clear();
                uc_sign._instance = null;
                uc_sign.filePath = Path.Combine(Application.StartupPath, "huongdan.pdf");
                paneMain.Controls.Add(uc_sign.Instance);
                uc_sign.Instance.Dock = DockStyle.Fill;
                uc_sign.Instance.BringToFront();
                paneMain.Visible = true;
            }
        }
    }
}

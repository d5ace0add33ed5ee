using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Linq;

using FarPoint.Win.Spread;
using FarPoint.Excel;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using System.Windows.Forms.Design;
using System.Windows.Forms.PropertyGridInternal;
using System.Reflection.Emit;
using Microsoft.Win32;
using System.Drawing;
using System.Web.Services;
using System.Runtime.ExceptionServices;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        private bool isDataChanged = false;
        private int totalRow;

        private bool isDeleteEvent = false;
        private Row ar;
        private Cell ac;

        private bool isDataValid = false;
        private bool isClickTongHopSNNC = false;
        private bool isClickTongHopKHBS = false;
        private bool isDataChangedCallTHKhbs = false;
        private Cell cellOld = null;
        private Cell cellActiveWhileTab = null;
        private bool isErrCellOld = false;

        private string maTinhTP = "";
        private string maQuanHuyen = "";
        private Dictionary<string, string> selectValueOld = new Dictionary<string, string>();

        private int index = 21;
        private int indexDADT = 20;
        private static Dictionary<string, int> dicTimKiemValue;
        private int startRowTimKiem = 21;
        private int startRowTimKiemDADT = 20;
        private List<string> result = new List<string>();

        private List<ControlProperties> listControlProperties = new List<ControlProperties>();

        private int chonMCTTruocKHBS = 0;
        private Dictionary<string, string> dicToKhaiPhuLucKHBS = new Dictionary<string, string>();
        private Dictionary<string, string> dicTieuMucKHBS = new Dictionary<string, string>();
        private string[] listTenChiTieuKHBS;
        private XmlNode _mapMct = null;
        private XmlNode _mapMctTieuMuc = null;

        private string _oldValue = null;
        private OpenFileDialog opfdlg;

        private System.ComponentModel.IContainer components = null;
        private FarPoint.Win.Spread.FpSpread winFpSpread;
        private FarPoint.Win.Spread.SheetView winFpSpread_Sheet1;
        private System.Windows.Forms.Panel pnWinSpread;
        private System.Windows.Forms.Panel pnTimKiem;
        private System.Windows.Forms.Button btnTimKiem;
        private System.Windows.Forms.TextBox txtTimKiem;
        private System.Windows.Forms.ComboBox cbbTimKiem;
        private System.Windows.Forms.Button cmdClear;
        private System.Windows.Forms.Button cmdLoadToKhai;
        private System.Windows.Forms.Button cmdSave;
        private System.Windows.Forms.Button cmdPrint;
        private System.Windows.Forms.Button cmdDelete;
        private System.Windows.Forms.Button cmdKiemTra;
        private System.Windows.Forms.Button btnThemPhuLuc;
        private System.Windows.Forms.Button cmdExport;
        private System.Windows.Forms.Button cmdImportXML;
        private System.Windows.Forms.Button cmdExit;
        private System.Windows.Forms.Button btnTaiBangKe;
        private System.Windows.Forms.Button btnTongHopKHBS;
        private System.Windows.Forms.Panel pnButon;
        private System.Windows.Forms.Panel pnF7;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnCustom;
        public System.Windows.Forms.Panel panelChild;
        private System.Windows.Forms.Panel pnF5;
        private System.Windows.Forms.Label lblThemDong;
        private System.Windows.Forms.Label lblXoaDong;
        private System.Windows.Forms.Panel pnInsert;
        private System.Windows.Forms.Panel panelCQT;
        private System.Windows.Forms.ComboBox cbbCQTChiCuc;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lbCQTCapCuc;
        private System.Windows.Forms.ComboBox cbbCQTCuc;

        public frmWinToKhai(XmlNode _xmlNode)
        {
            if (System.IO.File.Exists("ProgressIndicatorTest.exe"))
            {
                System.Diagnostics.Process.Start("ProgressIndicatorTest.exe");
            }

            InitializeComponent();
        }

        private void frmToKhai_Load(object sender, EventArgs e)
        {
            try
            {
                FormProcess.ChildFormClosed(this, panelChild);

                frmToKhai_ReLoad();

                InputMap im = winFpSpread.GetInputMap(InputMapMode.WhenAncestorOfFocused);
                im.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToNextSheet);
                im.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToPreviousSheet);
                im.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.None);

                im = winFpSpread.GetInputMap(InputMapMode.WhenFocused);
                im.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToNextSheet);
                im.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToPreviousSheet);
                im.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.None);

                WinSettings.myWinToKhai = this;
                ((System.Windows.Forms.Control)winFpSpread).MouseWheel += new MouseEventHandler(winFpSpread_MouseWheel);

                ((FpScrollBar)winFpSpread.VerticalScrollBar).MouseDown += (scrollSender, scrollArgs) =>
                {
                    if (!winFpSpread.IsLayoutSuspended)
                    {
                        winFpSpread.SuspendLayout();
                        SetActiveCellToObject(winFpSpread.ActiveSheetIndex);
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRowIndex, 0);
                    }
                };
                ((System.Windows.Forms.Control)winFpSpread.VerticalScrollBar).MouseWheel += (scrollSender, scrollArgs) =>
                {
                    if (!winFpSpread.IsLayoutSuspended)
                    {
                        winFpSpread.SuspendLayout();
                        ac = winFpSpread.ActiveSheet.ActiveCell;
                        scrollCurrent = ac.Row.Index;
                        winFpSpread.ActiveSheet.SetActiveCell(scrollCurrent, 0);
                        winFpSpread.ResumeLayout();
                    }
                };
                ((FpScrollBar)winFpSpread.VerticalScrollBar).MouseUp += (scrollSender, scrollArgs) =>
                {
                    if (winFpSpread.IsLayoutSuspended)
                    {
                        int[] activeCell = GetActiveCellFromObject(winFpSpread.ActiveSheetIndex);
                        winFpSpread.ActiveSheet.SetActiveCell(activeCell[0], activeCell[1]);
                        winFpSpread.ResumeLayout();
                    }
                };

                ((FpScrollBar)winFpSpread.HorizontalScrollBar).MouseDown += (scrollSender, scrollArgs) =>
                {
                    if (!winFpSpread.IsLayoutSuspended)
                    {
                        winFpSpread.SuspendLayout();
                        SetActiveCellToObject(winFpSpread.ActiveSheetIndex);
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRowIndex, 0);
                    }
                };
                ((System.Windows.Forms.Control)winFpSpread.HorizontalScrollBar).MouseWheel += (scrollSender, scrollArgs) =>
                {
                    if (!winFpSpread.IsLayoutSuspended)
                    {
                        winFpSpread.SuspendLayout();
                        ac = winFpSpread.ActiveSheet.ActiveCell;
                        scrollCurrent = ac.Row.Index;
                        winFpSpread.ActiveSheet.SetActiveCell(scrollCurrent, 0);
                        winFpSpread.ResumeLayout();
                    }
                };
                ((FpScrollBar)winFpSpread.HorizontalScrollBar).MouseUp += (scrollSender, scrollArgs) =>
                {
                    if (winFpSpread.IsLayoutSuspended)
                    {
                        int[] activeCell = GetActiveCellFromObject(winFpSpread.ActiveSheetIndex);
                        winFpSpread.ActiveSheet.SetActiveCell(activeCell[0], activeCell[1]);
                        winFpSpread.ResumeLayout();
                    }
                };

                if (WinSettings.TTPeriodInfo.dicVar != null && WinSettings.TTPeriodInfo.dicVar.Count > 0 && WinSettings.TTPeriodInfo.dicVar.ContainsKey("IS_DM_MOI"))
                {
                    if (WinSettings.MenuID == "06" || WinSettings.MenuID == "77" || WinSettings.MenuID == "28")
                    {
                        var f = new frmMessage("0497", "3", "1", "Cảnh báo");
                        f.ShowDialog();
                    }
                }

                if (WinSettings.MenuID == "86" || WinSettings.MenuID == "87")
                {
                    var f = new frmMessage("0500", "3", "1", "Cảnh báo");
                    f.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void frmToKhai_ReLoad()
        {
            try
            {
                Stopwatch sw = Stopwatch.StartNew();
                sw.Reset();
                sw.Start();

                pnTimKiem.Visible = false;
                panelCQT.Visible = false;

                InitTimKiem(0);
                LoadButton();

                //Load Tờ khai
                LoadToKhai();

                winFpSpread.ButtonDrawMode = ButtonDrawModes.Always;
                winFpSpread.ActiveSheetIndex = 0;

                DisplayF5F7(winFpSpread.ActiveSheetIndex);

                sw.Stop();

                long handleLoadToKhaiCompleted = sw.ElapsedMilliseconds;
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "All_Load - " + handleLoadToKhaiCompleted);

                pnTimKiem.Visible = WinSettings.MenuID.Equals("57");
                if (WinSettings.MenuID.Equals("G2"))
                {
                    pnTimKiem.Visible = true;
                    panelCQT.Visible = true;
                    panelCQT.Location = new Point(12, 5);
                    pnTimKiem.Location = new Point(20 + panelCQT.Size.Width, 5);
                }

                this.Text = "Hỗ trợ kê khai thuế -  Phiên bản " + WinSettings.VersionApp;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Process[] processes = Process.GetProcessesByName("ProgressIndicatorTest");
                foreach (Process process in processes)
                {
                    process.Kill();
                }
            }
        }

        private void LoadToKhai()
        {
            try
            {
                var fi = new FileInfo(WinSettings.ToKhaiInfo.InterfaceTemplateExcel);
                if (HTKKFile.IsFileLocked(fi))
                {
                    var f = new frmMessage("0105", "3", "1", "Thông báo");
                    f.ShowDialog();
                    this.Close();

                    return;
                }

                winFpSpread.SuspendLayout();
                bool isSuccess = WinFnProcess.WinLoadFromFile(winFpSpread, WinSettings.ToKhaiInfo.InterfaceTemplateExcel);

                //Hiển thị tờ khai theo template
                WinSpreadProcess.fpSpDisplayTemplate(winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);
                if (isSuccess && WinSettings.ToKhaiInfo.FolderName == "HEADER")
                {
                    winFpSpread.Sheets[0].Cells[1, 19].Text = WinSettings.HTKKHeaderInfo.mst;
                }

                winFpSpread.ResumeLayout();

                Default_01_1_KHBS();

                ArrangeHorizonPanel(pnButon);

                GeneralFunctions.checkLockUnLockCells(WinSettings.ToKhaiInfo, winFpSpread, -1, -1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        void form_DoWorkDelete(ProgressForm sender, DoWorkEventArgs e)
        {
            WinDoWorkEvent.WinDoWorkDelete(winFpSpread, WinSettings.DicSheet, winFpSpread.ActiveSheetIndex);
        }

        private void fpSpread1_ScrollTipFetch(object sender, ScrollTipFetchEventArgs e)
        {
            e.ShowTip = true;
            e.TipText = "Di chuyển đến dòng " + e.Row;
        }

        private void form_DoWorkKiemTra(ProgressForm sender, DoWorkEventArgs e)
        {
            bool isPrint = (bool)e.Argument;

            if (!this.isDataValid || this.isDataChanged)
            {
                WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);
            }
        }

        private void form_DoWorkReindexTable(ProgressForm sender, DoWorkEventArgs e)
        {
            int tableIndex = ConvertHelpers.ConvertToInt(e.Argument, 0);
            WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.ActiveSheet, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex]);
        }

        private void fpSpread1_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
        }

        private void winFpSpread_EditModeOn(object sender, EventArgs e)
        {
            KeyPressEventHandler eHandler = new KeyPressEventHandler(winFpSpread_KeyPress);

            winFpSpread.EditingControl.KeyPress += eHandler;
            _oldValue = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveRowIndex, winFpSpread.ActiveSheet.ActiveColumnIndex].Text; // lưu giá trị cũ truoc khi chinh sua
        }

        private void winFpSpread_EditModeOff(object sender, EventArgs e)
        {
            KeyPressEventHandler eHandler = new KeyPressEventHandler(winFpSpread_KeyPress);

            winFpSpread.EditingControl.KeyPress -= eHandler;

            string newvalue = winFpSpread.ActiveSheet.ActiveCell.Text;
            if (!string.IsNullOrEmpty(newvalue))
            {
                if (winFpSpread.ActiveSheet.ActiveRow.Index < 900)
                {
                    Row activeRow = winFpSpread.ActiveSheet.ActiveRow;
                    float preferredHeight = activeRow.GetPreferredHeight();
                    if (winFpSpread.ActiveSheet.SheetName.Equals("KHBS"))
                    {
                        if (activeRow.Height < preferredHeight)
                        {
                            activeRow.Height = preferredHeight;
                        }
                    }
                    else
                    {
                        if (activeRow.Height < preferredHeight - 5 || activeRow.Height > preferredHeight + 5)
                        {
                            activeRow.Height = preferredHeight;
                        }
                    }
                }
            }
        }
    }
}

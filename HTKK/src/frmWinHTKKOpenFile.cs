/*
 * Lets the user pick an Excel workbook and imports its rows into the tables of the active sheet of
 * a spread passed in by the caller. The browse button fills the path box; the load button suspends
 * the target spread and starts a ProgressForm whose DoWork handler calls TaiBangKe. TaiBangKe
 * loads the workbook into a hidden spread, checks it, and then loops over the target sheet's
 * tables; the MenuID decides which table index and marker string each pass uses. Each pass reads
 * rows, resizes the table, writes the cells, and updates the shared template model in
 * WinSettings.ToKhaiInfo. After the last table, ResetValueCombobox clears code/name cell pairs
 * that isValidMa cannot match against a catalog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using System.IO;
using TAX.HTKK.Utilities.Core;
using System.Xml;
using System.Reflection;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
using System.Diagnostics;
using TAX.HTKK.Business;
using System.Drawing.Imaging;

namespace HTKK
{
    /// <summary>
    /// Works on a spread owned by its caller. Its only state of its own is that reference and its
    /// designer controls. Everything else it reads or writes lives in WinSettings, so the import
    /// depends on MenuID and ToKhaiInfo already matching the spread.
    /// </summary>
    public class frmWinHTKKOpenFile : Form
    {
        /// <summary>
        /// Target spread from the constructor. Its ActiveSheetIndex picks the SheetInfo template
        /// used throughout TaiBangKe and ResetValueCombobox, so the active sheet must not change
        /// while an import runs.
        /// </summary>
        FpSpread winFpSpread;
        private RadioButton rdThemDuLieu;
        private RadioButton rdThemXoaDuLieuDaCo;
        private Panel panel1;
        private TextBox txtFileNameLoading;
        private Button btnDong;
        private Button btnTaiDuLieu;
        private Button btnBrow;
        private Panel panel2;
        private Label label3;
        /// <summary>
        /// The designer never assigns this container, so it stays null and Dispose skips it; the
        /// null check there handles that.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first so the controls exist before anything else touches them;
        /// the spread is kept as a reference, so every import writes straight into the caller's
        /// spread.
        /// </summary>
        public frmWinHTKKOpenFile(FpSpread winFpSpread)
        {
            InitializeComponent();
            this.winFpSpread = winFpSpread;
        }

        /// <summary>
        /// Fills the path box only when the dialog returns OK; cancelling keeps the earlier path.
        /// The box stays editable, so a typed path reaches TaiBangKe without passing through this
        /// dialog.
        /// </summary>
        private void btnBrow_Click(object sender, EventArgs e)
        {

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "xlsx";
            dlg.Filter = "Excel file (*.xls, *.xlsx)|*.xls; *.xlsx";
            dlg.AddExtension = true;
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            // This matters because ResetValueCombobox loads ValidCombobox.xml by a relative path.
            dlg.RestoreDirectory = true;
            dlg.Title = "Chọn bảng kê";
            DialogResult fResult = dlg.ShowDialog();
            if (fResult == DialogResult.OK)
            {
                txtFileNameLoading.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Closing raises FormClosed, which tells the parent window that this child form has gone.
        /// </summary>
        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DoWork handler attached in btnTaiDuLieu_Click. It reads the path box and the append
        /// radio button from the form's own controls and hands them to TaiBangKe.
        /// </summary>
        private void form_DoWorkTaiBangKe(ProgressForm sender, DoWorkEventArgs e)
        {
            bool blnEnableComponentControl = (Boolean)e.Argument;

            // rdThemDuLieu.Checked is true for "append to existing data". The other radio button
            // is checked by default, so by default themDuLieu is false and the table's rows are
            // replaced.
            TaiBangKe(winFpSpread, txtFileNameLoading.Text, rdThemDuLieu.Checked);
        }
        /// <summary>
        /// - Tai bang ke phuc vu lon he 8
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="fileName"></param>
        /// <param name="themDuLieu"></param>
        private void TaiBangKe(FarPoint.Win.Spread.FpSpread winFpSpread, string fileName, bool themDuLieu)
        {
            // Each early exit calls ResumeLayout on the target spread before showing its message,
            // because btnTaiDuLieu_Click suspended layout before starting the progress form. The
            // first argument to frmMessage is the message code that selects the text.
            frmMessage pfrm;
            // An empty path stops here with message 0023, before any file access.
            if (HTKKFormater.isNullString(fileName))
            {
                winFpSpread.ResumeLayout();
                pfrm = new frmMessage("0023", "3", "1", "Thông báo");
                pfrm.ShowDialog();
                return;
            }

            FileInfo fileStream = new FileInfo(fileName);
            // A locked file is refused with message 0105. The same code is used below when the
            // workbook cannot be opened, so the user sees one message for both cases.
            if (HTKKFile.IsFileLocked(fileStream))
            {
                winFpSpread.ResumeLayout();
                pfrm = new frmMessage("0105", "3", "1", "Thông báo");
                pfrm.ShowDialog();
                return;
            }

            // The workbook goes into this separate, unshown spread, so nothing reaches the target
            // spread until the file has loaded and passed the checks below.
            FarPoint.Win.Spread.FpSpread winFpSpreadBK = new FarPoint.Win.Spread.FpSpread();

            ((System.ComponentModel.ISupportInitialize)(winFpSpreadBK)).BeginInit();
            winFpSpread.Name = "winFpSpreadBK";
            ((System.ComponentModel.ISupportInitialize)(winFpSpreadBK)).EndInit();

            try
            {
                // FileMode.Open throws if the file does not exist; the catch below turns that into
                // message 0105. DataOnly asks the spread to load cell data only.
                FileStream excelStream = new FileStream(fileName, FileMode.Open);
                bool blnOpen = winFpSpreadBK.OpenExcel(excelStream, FarPoint.Excel.ExcelOpenFlags.DataOnly);
                excelStream.Close();
                // A false result from OpenExcel is handled exactly like an exception: layout
                // resumed, message 0105, no change to the target.
                if (!blnOpen)
                {
                    winFpSpread.ResumeLayout();
                    pfrm = new frmMessage("0105", "3", "1", "Thông báo");
                    pfrm.ShowDialog();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening is logged under this method's name before the user
                // sees the message.
                winFpSpread.ResumeLayout();
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                pfrm = new frmMessage("0105", "3", "1", "Thông báo");
                pfrm.ShowDialog();
                return;
            }

            // All reads below use the first sheet of the workbook, whichever target sheet is
            // active.
            winFpSpreadBK.ActiveSheetIndex = 0;

            // For MenuID 33, the workbook must carry header markers that fit the active target
            // sheet. Sheet 1 needs "[17]" in column L and "[18]" in column M on spread row 4
            // (fifth Excel row). Sheet 2 needs "[17]" in L with M empty. Sheet 3 needs "[21]" in
            // column W on row 38. Any other active sheet leaves checkFileSelect false, so the
            // import is refused with message 0452.
            if (WinSettings.MenuID == "33")
            {
                bool checkFileSelect = false;

                if (winFpSpread.ActiveSheetIndex == 1)
                {
                    // The column helper's result is reduced by one to give the zero-based column
                    // the spread's Cells indexer expects.
                    string txt1 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("L") - 1].Text.Trim();
                    string txt2 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("M") - 1].Text.Trim();
                    if (!HTKKFormater.isNullString(txt1) && txt1 == "[17]" && !HTKKFormater.isNullString(txt2) && txt2 == "[18]")
                        checkFileSelect = true;
                }

                if (winFpSpread.ActiveSheetIndex == 2)
                {
                    string txt1 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("L") - 1].Text.Trim();
                    string txt2 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("M") - 1].Text.Trim();
                    if (!HTKKFormater.isNullString(txt1) && txt1 == "[17]" && HTKKFormater.isNullString(txt2))
                        checkFileSelect = true;
                }

                if (winFpSpread.ActiveSheetIndex == 3)
                {
                    string txt1 = winFpSpreadBK.Sheets[winFpSpreadBK.ActiveSheetIndex].Cells[38, HTKKFile.ColumnLettersToIndex("W") - 1].Text.Trim();
                    if (!HTKKFormater.isNullString(txt1) && txt1 == "[21]")
                        checkFileSelect = true;
                }

                if (!checkFileSelect)
                {
                    winFpSpread.ResumeLayout();
                    pfrm = new frmMessage("0452", "3", "1", "Thông báo");
                    pfrm.ShowDialog();
                    return;
                }
            }

            // The log time uses the "hh" 12-hour format, so morning and afternoon times look the
            // same in the log.
            HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, " start import - " + DateTime.Now.ToString("hh:mm:ss"));

            Stopwatch sw = Stopwatch.StartNew();
            sw.Reset();
            sw.Start();

            // Automatic calculation is off while rows are inserted and cells written, so formulas
            // are not recomputed after every cell. It is turned back on after each table is bound.
            winFpSpread.ActiveSheet.AutoCalculation = false;
            //IMPORT BANG_KE_6
            int index = 0;
            if (WinSettings.MenuID == "G7" || WinSettings.MenuID == "D4" || WinSettings.MenuID == "G5")
            {
                if (WinSettings.MenuID == "G5")
                {
                    if (winFpSpread.ActiveSheetIndex == 5)
                    {
                        index = 1;
                    }
                }

                if (WinSettings.MenuID == "G7")
                {
                    if (winFpSpread.ActiveSheetIndex == 5)
                    {
                        index = 1;
                    }
                }

                if (WinSettings.MenuID == "D4")
                {
                    if (winFpSpread.ActiveSheetIndex == 3)
                    {
                        index = 1;
                    }
                }
            }

            // condition is a marker string passed to GetDataFromExcelFile together with the start
            // row; for several menus it holds a comma-separated list. MenuIDs not listed keep
            // "aa". For N7 the sheet index picks between two strings.
            string condition = "aa";
            if (WinSettings.MenuID == "95")
            {
                condition = "II. Đăng ký thay đổi về người phụ thuộc";
            }
            if (WinSettings.MenuID == "68")
            {
                condition = "II";
            }
            if (WinSettings.MenuID == "79")
            {
                condition = "Tổng";
            }
            if (WinSettings.MenuID == "T8")
            {
                condition = "Tổng";
            }
            if (WinSettings.MenuID == "31")
            {
                condition = "Tổng cộng";
            }
            if (WinSettings.MenuID == "G8")
            {
                condition = "Tổng cộng";
            }

            if (WinSettings.MenuID == "03")
            {
                condition = "aa";
            }
            if (WinSettings.MenuID == "M6" || WinSettings.MenuID == "O8")
            {
                condition = "II. Người phụ thuộc đăng ký thuế bằng giấy khai sinh:";
            }
            if (WinSettings.MenuID == "L4")
            {
                condition = "II,III";
            }
            if (WinSettings.MenuID == "P6")
            {
                condition = "II";
            }
            if (WinSettings.MenuID == "P2")
            {
                condition = "II";
            }
            if (WinSettings.MenuID == "N7" && winFpSpread.ActiveSheetIndex == 1)
            {
                condition = "II. Thông tin chung nhà cung cấp nước ngoài";
            }
            if (WinSettings.MenuID == "N7" && winFpSpread.ActiveSheetIndex == 3)
            {
                condition = "II. Thông tin tài khoản nhà cung cấp nước ngoài";
            }
            if (WinSettings.MenuID == "L8" && index < 6)
            {
                condition = "Tổng cộng,I,II,III,IV,V";
            }
            if (WinSettings.MenuID == "99" && index < 3 && winFpSpread.ActiveSheetIndex == 3)
            {
                condition = "aa,bb,cc";
            }
            if (WinSettings.MenuID == "D1")
            {
               
                    condition = "II. Hàng hóa, dịch vụ bán ra trong kỳ";
                
                
            }

            if (WinSettings.MenuID == "P7")
            {
                // P7 starts at table 1. The advancing rules at the end of the loop then move it
                // through tables 2 and 3 with this same two-entry list.
                condition = "Thông tin về các công ty mẹ thuộc đối tượng áp dụng quy định IIR,Thông tin về các đơn vị hợp thành thuộc đối tượng áp dụng quy định IIR";
                index = 1;
            }
            
            if (WinSettings.MenuID == "Q5")
            {
                // Q5 keeps this one list for every table it walks through. The advancing rules at
                // the end of the loop take it from 0 up to 20 and skip table 4.
                condition = "1.3.1,1.3.2,1.3.3, 1.3.4,3.1.2.2,3.1.2.3,3.2.3.b,3.5.1,4.1.1,4.1.2,4.1.3,4.1.4,4.2.1,4.2.2,4.2.3,4.3.1,4.3.2,4.3.3,4.4.1";
                index = 0;
            }

            // Excel row where the current read begins. The first table uses its template's
            // configured start; later tables continue from rowStartNext, which the previous read
            // returns through its out parameter.
            int DataLocationTaiBangKeRowStart = 0;
            int rowStartNext = 0;
            string status = "";
            SheetView svDest = null;
            // One pass per target table. A pass ends with continue, with falling off the end of
            // the body to loop again, with break when no rule advances index, or with return on
            // error, empty data or user cancel.
            while (true)
            {
                // template is the shared model object in WinSettings.ToKhaiInfo, not a copy. Its
                // RowsValues list is cleared and extended below so that it stays in step with the
                // rows written to the spread.
                var template = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[index];

                // rowStartNext is 0 on the first pass and whenever the previous read reported 0,
                // so in both cases the template's own start row is used.
                if (rowStartNext == 0)
                    DataLocationTaiBangKeRowStart = template.Location.DataLocationTaiBangKeRowStart;
                else
                    DataLocationTaiBangKeRowStart = rowStartNext;

                List<HTKKCMCRowValue> rowsValues = null;

                sw.Stop();

                // Kiem tra truong hop dong bo duoc goi
                bool checkThemBangF7 = false;
                var sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];

                // Control.Invoke runs the delegate on the form's thread and waits for it. That is
                // why checkThemBangF7 and status already hold the delegate's results when the next
                // statement reads them.
                this.Invoke(new MethodInvoker(delegate
                {
                    // Loads the sheet's interface XML, named from the template file, data file and
                    // XML version, and passes its /Sections node to the grouped importer.
                    XmlNode chkKey = new HTKKCMCXML(GeneralFunctions.GetXMLFileName(WinSettings.ToKhaiInfo.InterfaceTemplateXml, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].DataFile, WinSettings.ToKhaiInfo.VersionXML, "xml")).XDocument.SelectSingleNode("/Sections");
                    
                    checkThemBangF7 = WinSpreadProcess.GetDataFromExcelFileGroupF7(winFpSpread, winFpSpreadBK, sheetInfo, chkKey, DataLocationTaiBangKeRowStart, rowStartNext, themDuLieu, ref status);
                    
                    // When the grouped importer handled the sheet, it either shows the status text
                    // as raw message text or runs the combobox check and FinishImportExcel at
                    // once. The method then returns at the null check below, so those final steps
                    // at the end of TaiBangKe are not reached on this path.
                    if(checkThemBangF7)
                    {
                        if (!String.IsNullOrEmpty(status))
                        {
                            winFpSpread.ResumeLayout();
                            string message = status;
                            frmMessage pfrmError = new frmMessage("", message, "3", "1", "Thông báo");

                            pfrmError.ShowDialog();
                        }
                        else
                        {
                            ResetValueCombobox(winFpSpread);
                            WinDoWorkEvent.FinishImportExcel(winFpSpread, WinSettings.ToKhaiInfo);
                            winFpSpread.ActiveSheet.AutoCalculation = true;
                        }
                    }
                }));

                // Reads the rows of one table from the hidden spread starting at the computed row.
                // It also returns the next start row and, on bad input, a status naming the
                // offending cell.
                if (!checkThemBangF7)
                    rowsValues = WinSpreadProcess.GetDataFromExcelFile(winFpSpreadBK, template.RowsInfo, DataLocationTaiBangKeRowStart, condition, out rowStartNext, out status);

                // An empty read is replaced by the template's default row when one exists. The
                // table then still gets one row, and the empty-data return below is not taken.
                if (rowsValues != null && rowsValues.Count == 0)
                {
                    HTKKCMCRowValue rowDefault = GeneralFunctions.GetRowValueDefault(template.RowsInfo);
                    if (rowDefault != null)
                        rowsValues.Add(rowDefault);
                }

                //Loi nhap lieu
                if (!HTKKFormater.isNullString(status))
                {
                    winFpSpread.ResumeLayout();
                    var message = "Dữ liệu bảng kê không đúng định dạng tại cell " + status;
                    frmMessage pfrmError = new frmMessage("", message, "3", "1", "Thông báo");

                    pfrmError.ShowDialog();
                    return;
                }

                // A null or empty list ends the method here. This covers the grouped-import path,
                // where rowsValues stays null, and skips the reindex and final steps below.
                if (rowsValues == null || rowsValues.Count == 0)
                {
                    return;
                }
                else
                {
                       // For menu B1, a table of 90000 or more rows shows warning 0626 first.
                       // Cancelling there returns before any row of this table is inserted.
                       if (WinSettings.ToKhaiInfo.MenuID == "B1")
                        {
                            if(rowsValues.Count >= 90000)
                            {
                                frmMessage pfrmMsg = new frmMessage("0626", "6", "2", "Cảnh báo");
                                pfrmMsg.ShowDialog();
                                if (pfrmMsg.Cancel)
                                {
                                    winFpSpread.ResumeLayout();
                                    return;
                                }
                            }
                        }

                        #region Resize

                        long ionding = sw.ElapsedMilliseconds;
                        HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "rowsValues - " + ionding.ToString());
                        sw.Reset();
                        sw.Start();

                        #region Bo sung bang ke lon
                        // Append mode adds rows after the existing ones. If the template holds
                        // exactly one row and HaveToValidateRow returns false for it, one fewer
                        // row is inserted and that row is dropped from RowsValues. For example,
                        // that single row plus 10 imported rows gives 9 inserted rows, and binding
                        // starts at the table's first row.
                        if (themDuLieu)
                        {
                            //Resize sheet mo rong so hang
                            int miniCount = 0;
                            if (template.RowsValues.Count == 1)
                                if (!GeneralFunctions.HaveToValidateRow(template.RowsInfo, template.RowsValues.FirstOrDefault().RowValue.ToArray()))
                                {
                                    miniCount = 1;
                                }
                            // The range passed covers the table as it stands: for a start row of
                            // 20 and 3 current rows that is rows 20 to 22. The count is how many
                            // rows to add.
                            WinSpreadProcess.InsertTableRows(winFpSpread.ActiveSheet,
                                    template.Location.DataLocationTemplateRowStart, -1, (template.RowsValues.Count + template.Location.DataLocationTemplateRowStart - 1), -1, rowsValues.Count - miniCount, -1, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex]);

                            //Sau khi doi sheet moi
                            if (template.RowsValues.Count == 1)
                                if (!GeneralFunctions.HaveToValidateRow(template.RowsInfo, template.RowsValues.FirstOrDefault().RowValue.ToArray()))
                                {
                                    template.RowsValues.Clear();
                                }
                        }
                        else
                        {
                            WinSpreadProcess.InsertTableRows(winFpSpread.ActiveSheet,
                                template.Location.DataLocationTemplateRowStart, -1, (template.RowsValues.Count + template.Location.DataLocationTemplateRowStart - 1), -1, rowsValues.Count, -1, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex]);

                            WinSpreadProcess.RemoveDataRows(winFpSpread.ActiveSheet, template.Location.DataLocationTemplateRowStart, template.RowsValues.Count, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex]);

                            template.RowsValues.Clear();
                            // Sets the sheet's tab back to white after its old rows are dropped.
                            winFpSpread.TabStrip[winFpSpread.ActiveSheetIndex].BackColor = Color.White;
                        }
                        #endregion Bo sung bang ke lon

                        sw.Stop();
                        ionding = sw.ElapsedMilliseconds;
                        HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "InsertTableRows - " + ionding.ToString());
                        sw.Reset();
                        sw.Start();

                        #endregion

                        //DoWork - Fp
                        #region Bind value into table dynamic

                        svDest = winFpSpread.ActiveSheet;
                        // numTable is the table position passed to BindDataLarge.
                        int numTable = index;

                        #region Voi bang ke lon se toi uu hoa
                        // Keys are the sheet name joined directly to the menu ID; for example,
                        // sheet "05-DS-TNCN" under menu "39" gives "05-DS-TNCN39". Matching sheets
                        // with more than 500 rows take the bulk bind path. The same list appears
                        // again before reindexing, and a sheet takes the quick reindex there only
                        // if it is in that list too.
                        string KeyTableExtend2 = "05-1BK-QTT-TNCN33" + ";" + "05-2BK-QTT-TNCN33" + ";" + "05-3BK-QTT-TNCN33" + ";" + "05-DS-TNCN39" + ";" + "BC26/AC68" + ";" + "02TH95" + ";" + "01-1/BK-XSBHĐC31";
                        if (KeyTableExtend2.Split(';').Contains(WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].SheetName + WinSettings.ToKhaiInfo.MenuID) && rowsValues.Count > 500)
                        {
                            // The bulk path suspends layout on the spread and turns calculation
                            // off before handing all rows over at once.
                            svDest.FpSpread.SuspendLayout();
                            svDest.AutoCalculation = false;
                            WinSpreadProcess.BindDataLarge(svDest,
                                                           sheetInfo,
                                                           numTable,
                                                           rowsValues);
                        }
                        else
                        {
                            // j is the number of cell definitions in the row template. Each
                            // imported row's RowValue is read by the same position k.
                            int j = sheetInfo.Tables[index].RowsInfo.Cells.Count;
                            //Render control theo tung table mot
                            int i;
                            for (i = 0; i < rowsValues.Count; i++)
                            {
                                int k = 0;
                                while (k < j)
                                {
                                    try
                                    {
                                        // For control type "16" whose DefaultValue has no comma,
                                        // both "," and "." are removed, so "1.500.000" becomes
                                        // "1500000". When the DefaultValue contains a comma, only
                                        // "%" is removed, so "12,5%" becomes "12,5".
                                        if (template.RowsInfo.Cells[k].Controltype == "16" && template.RowsInfo.Cells[k].DefaultValue.IndexOf(",") < 0)
                                            rowsValues[i].RowValue[k] = rowsValues[i].RowValue[k].Replace(",", "").Replace(".", "");
                                        else if (template.RowsInfo.Cells[k].Controltype == "16" && template.RowsInfo.Cells[k].DefaultValue.IndexOf(",") >= 0 && rowsValues[i].RowValue[k].Contains("%"))
                                        {
                                            rowsValues[i].RowValue[k] = rowsValues[i].RowValue[k].Replace("%", "");
                                        }
                                        //Them phan set lai default color
                                        WinSpreadProcess.ResetColorCellDefault(winFpSpread.ActiveSheet,
                                                                               template.RowsInfo.Cells[k].Validate.ColorDefault,
                                                                               template.Location.DataLocationTemplateRowStart + i + template.RowsValues.Count,
                                                                               template.RowsInfo.Cells[k].CellTemplate.ColIndex);
                                        WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet,
                                                                           template.Location.DataLocationTemplateRowStart + i + template.RowsValues.Count,
                                                                           template.RowsInfo.Cells[k].CellTemplate.ColIndex,
                                                                           template.RowsInfo.Cells[k].Controltype,
                                                                           rowsValues[i].RowValue[k]);

                                        //Định dạng riêng cho nhóm control cell
                                        if (WinSettings.MenuID == "68")
                                            WinDoWorkEvent.CellFormatImport(winFpSpread, winFpSpread.ActiveSheetIndex, template.Location.DataLocationTemplateRowStart + i + template.RowsValues.Count, template.RowsInfo.Cells[k].CellTemplate.ColIndex);

                                    }
                                    catch (Exception exx)
                                    {
                                        // A failing cell, for example one whose DefaultValue is
                                        // null, is logged and skipped; the loop goes on with the
                                        // next cell and row.
                                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exx);
                                    }
                                    k++;
                                }
                            }
                        }
                        #endregion 'Xu ly bang lon he 9 ben duoi
                        // Calculation comes back on after each table, and the next pass turns it
                        // off again before binding.
                        winFpSpread.ActiveSheet.AutoCalculation = true;
                        #endregion Bind value into table dynamic

                        sw.Stop();
                        ionding = sw.ElapsedMilliseconds;
                        HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "fpSpBindDataCell - " + ionding.ToString());
                        sw.Reset();
                        sw.Start();

                        // Thêm ds rows đã tải về
                        if (template.RowsValues.Count > 1)
                            template.RowsValues.InsertRange(template.RowsValues.Count - 1, rowsValues);
                        else
                            template.RowsValues.InsertRange(template.RowsValues.Count, rowsValues);

                        HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "InsertRange - " + ionding.ToString());
                        sw.Stop();
                        ionding = sw.ElapsedMilliseconds;
                        sw.Reset();
                        sw.Start();
                        #region fpSpReindexingTableTemplate data from group cell
                        string KeyTableExtend3 = "05-1BK-QTT-TNCN33" + ";" + "05-2BK-QTT-TNCN33" + ";" + "05-3BK-QTT-TNCN33" + ";" + "05-DS-TNCN39" + ";" + "BC26/AC68" + ";" + "02TH95" + ";" + "01-1/BK-XSBHĐC31";
                        if (KeyTableExtend3.Split(';').Contains(WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].SheetName + WinSettings.ToKhaiInfo.MenuID) && rowsValues.Count > 500)
                        {
                            // The quick reindex path receives the updated RowsValues count; the
                            // other path takes only the sheet and template.
                            WinSpreadProcess.fpSpQuickReindexingTableTemplate(winFpSpread.ActiveSheet, template, template.RowsValues.Count);
                            HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "fpSpReindexingTableTemplate - " + ionding.ToString());
                        }
                        else
                        {
                            WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.ActiveSheet, template);
                            HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "fpSpReindexingTableTemplate - " + ionding.ToString());
                        }
                        #endregion

                        sw.Stop();
                        ionding = sw.ElapsedMilliseconds;
                        HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Stop   import - " + DateTime.Now.ToString("hh:mm:ss"));

                        // Menus 95 and 68 move from table 0 to table 1 only when the sheet has
                        // more than one table. M6 and O8 do so only when it has at least three.
                        if (WinSettings.MenuID == "95" && index == 0)
                        {
                            if (index < sheetInfo.Tables.Count - 1)
                            {
                                index++;
                                continue;
                            }
                        }

                        if ((WinSettings.MenuID == "M6" || WinSettings.MenuID == "O8") && index == 0)
                        {
                            if (index < sheetInfo.Tables.Count - 2)
                            {
                                index++;
                                continue;
                            }
                        }

                        if (WinSettings.MenuID == "68" && index == 0)
                        {
                            if (index < sheetInfo.Tables.Count - 1)
                            {
                                index++;
                                continue;
                            }
                        }

                        // For menu 79 on SheetIndex 1, this walks tables 0 through 3. After table
                        // 3 it falls through to the general rules, which end the loop.
                        if (WinSettings.MenuID == "79")
                        {
                            if (sheetInfo.SheetIndex == 1)
                            {
                                if (index == 0)
                                {
                                    index++;
                                    continue;
                                }
                                if (index == 1)
                                {
                                    index++;
                                    continue;
                                }
                                if (index == 2)
                                {
                                    index++;
                                    continue;
                                }
                            }
                        }

                        // T8, P6 and P2 walk every table of the sheet in order; P6 resets its
                        // marker to "II" for each new table.
                        if (WinSettings.MenuID == "T8")
                        {
                            if (index < sheetInfo.Tables.Count - 1)
                            {
                                index++;
                                continue;
                            }
                        }

                        if (WinSettings.MenuID == "P6")
                        {
                            if (index < sheetInfo.Tables.Count - 1)
                            {
                                index++;
                                condition = "II";
                                continue;
                            }
                        }

                        if (WinSettings.MenuID == "P2")
                        {
                            if (index < sheetInfo.Tables.Count - 1)
                            {
                                index++;
                                continue;
                            }
                        }

                        // Menus 31, G8 and L4 raise index without continue. The loop still runs
                        // again, because no break is reached in their branch. This reads tables
                        // 0–2 for 31 and L4 and tables 0–3 for G8.
                        if (WinSettings.MenuID == "31" && index < 2)
                        {
                            index++;
                            condition = "Tổng cộng";
                        }
                        else if (WinSettings.MenuID == "G8" && index < 3)
                        {
                            index++;
                            condition = "Tổng cộng";
                        }
                        else
                        {
                            // For N7, sheets 1 and 3 each walk all their tables, reusing the
                            // marker chosen for that sheet.
                            if (WinSettings.MenuID == "N7" && winFpSpread.ActiveSheetIndex == 1)
                            {
                                if (index < sheetInfo.Tables.Count - 1)
                                {
                                    index++;
                                    condition = "II. Thông tin chung nhà cung cấp nước ngoài";
                                    continue;
                                }
                            }

                            if (WinSettings.MenuID == "N7" && winFpSpread.ActiveSheetIndex == 3)
                            {
                                if (index < sheetInfo.Tables.Count - 1)
                                {
                                    index++;
                                    condition = "II. Thông tin tài khoản nhà cung cấp nước ngoài";
                                    continue;
                                }
                            }

                            if (WinSettings.MenuID == "L4" && index < 2)
                            {
                                index++;
                                condition = "II,III";
                            }
                            else
                            {
                                // For menu 03, the table reached next gets the next marker, "aa"
                                // through "hh", so tables 1 to 8 use "aa" to "hh" and table 0 uses
                                // the initial "aa".
                                if (WinSettings.MenuID == "03")
                                {
                                    if (index == 0)
                                    {
                                        index++;
                                        condition = "aa";
                                        continue;
                                    }
                                    else if (index == 1)
                                    {
                                        index++;
                                        condition = "bb";
                                        continue;
                                    }
                                    else if (index == 2)
                                    {
                                        index++;
                                        condition = "cc";
                                        continue;
                                    }
                                    else if (index == 3)
                                    {
                                        index++;
                                        condition = "dd";
                                        continue;
                                    }
                                    else if (index == 4)
                                    {
                                        index++;
                                        condition = "ee";
                                        continue;
                                    }
                                    else if (index == 5)
                                    {
                                        index++;
                                        condition = "ff";
                                        continue;
                                    }
                                    else if (index == 6)
                                    {
                                        index++;
                                        condition = "gg";
                                        continue;
                                    }
                                    else if (index == 7)
                                    {
                                        index++;
                                        condition = "hh";
                                        continue;
                                    }
                                }

                                // L8 walks tables 0 to 5. Moving to table 1 also adds 5 to the
                                // next start row, so five workbook rows are skipped between the
                                // first and second table.
                                if (WinSettings.MenuID == "L8" && index < 5)
                                {
                                    index++;
                                    condition = "Tổng cộng,I,II,III,IV,V";
                                    if (index == 1)
                                        rowStartNext = rowStartNext + 5;
                                }
                                else if (WinSettings.MenuID == "99" && index < 3 && winFpSpread.ActiveSheetIndex == 3)
                                {
                                    index++;
                                    condition = "aa,bb,cc";
                                }
                                else if (WinSettings.MenuID == "D1" && index == 0 && winFpSpread.ActiveSheetIndex == 7)
                                {
                                        index++;
                                        condition = "II. Hàng hóa, dịch vụ bán ra trong kỳ";
                                }
                                else
                                {
                                    // P7 moves from table 1 to 2 and from 2 to 3; at table 3 no
                                    // rule matches and the loop ends.
                                    if (WinSettings.MenuID == "P7" && (index == 1 || index == 2))
                                    {
                                        index++;
                                        continue;
                                    }
                                    else
                                    {
                                        // Q5 advances while index is below 20 and jumps from 3 to
                                        // 5, so it reads tables 0–3 and 5–20.
                                        if(WinSettings.MenuID == "Q5" && index < 20)
                                        {
                                            if(index == 3)
                                                index++;

                                            index++;
                                            continue;
                                        }

                                        // The only normal exit. It is reached only after a table
                                        // has been bound, so svDest is set by the time the loop
                                        // ends.
                                        break;
                                    }
                                }
                            }
                        }
                    
                }               
            }

            // Turns automatic calculation back on for the spread's first sheet.
            svDest.FpSpread.Sheets[0].AutoCalculation = true;

            // Code/name checks run once, after all tables of the sheet have been filled.
            ResetValueCombobox(winFpSpread);

            WinDoWorkEvent.FinishImportExcel(winFpSpread, WinSettings.ToKhaiInfo);

            HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "All Done - " + DateTime.Now.ToString("hh:mm:ss"));
        }

        /// <summary>
        /// Checks code/name cell pairs on the active sheet using entries from ValidCombobox.xml,
        /// loaded from the current directory. Only items whose ID equals the MenuID and whose
        /// SheetIndex equals the active sheet are used. A missing or unreadable file is logged by
        /// the outer catch, and nothing is cleared.
        /// </summary>
        private void ResetValueCombobox(FarPoint.Win.Spread.FpSpread winFpSpread)
        {
            try
            {
                int sheetIndex = winFpSpread.ActiveSheetIndex;
                string tableValue = "";
                string codeValue = "";
                string id = "";
                int sheetIndexCheck = 0;
                string dynamic = "";
                string tablePath = "";

                string pathCtToKhaiCheck = "";
                string pathCtMaToKhaiCheck = "";

                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                XmlDocument doc = new XmlDocument();
                doc.Load("ValidCombobox.xml");
                XmlNodeList sheetNodes = doc.SelectNodes("/Sections/Section/Items/Item");

                if (sheetNodes == null || sheetNodes.Count == 0)
                    return;

                foreach (XmlNode sn in sheetNodes)
                {
                    try
                    {
                        // Missing attributes become empty strings. A missing SheetIndex becomes
                        // -1, which matches no sheet with a non-negative index. A non-numeric
                        // SheetIndex throws, and only that item is skipped.
                        dynamic = sn.Attributes["Dynamic"] != null ? sn.Attributes["Dynamic"].Value.Trim() : "";
                        sheetIndexCheck = sn.Attributes["SheetIndex"] != null ? Convert.ToInt32(sn.Attributes["SheetIndex"].Value.Trim()) : -1;
                        id = sn.Attributes["ID"] != null ? sn.Attributes["ID"].Value.Trim() : "";
                        pathCtToKhaiCheck = sn.Attributes["CtPath"] != null ? sn.Attributes["CtPath"].Value.Trim() : "";
                        pathCtMaToKhaiCheck = sn.Attributes["CtPathMa"] != null ? sn.Attributes["CtPathMa"].Value.Trim() : "";
                        tablePath = sn.Attributes["TablePath"] != null ? sn.Attributes["TablePath"].Value.Trim() : "";

                        if (id.Equals(WinSettings.MenuID) && sheetIndexCheck == sheetIndex)
                        {
                            // Dynamic "0" means a static cell found by its path; only its text is
                            // read, and nothing is cleared for it.
                            if (dynamic.Equals("0"))
                            {
                                var cell = sheetInfo.StaticCells.Find(c => c.Path.Equals(pathCtToKhaiCheck));
                                if (cell != null)
                                {
                                    //Ten
                                    tableValue = winFpSpread.ActiveSheet.Cells[cell.CellSelectedValue.RowIndex - 1, cell.CellSelectedValue.ColIndex - 1].Text;
                                }
                            }
                            else
                            {
                                // For dynamic items, each table of the sheet whose TablePath
                                // matches is checked row by row, using its current RowsValues
                                // count as the row count.
                                for (int i = 0; i < sheetInfo.Tables.Count; i++)
                                {
                                    var table = sheetInfo.Tables[i];
                                    if (tablePath.Equals(table.TablePath))
                                    {
                                        var location = table.Location;
                                        var rowsInfo = table.RowsInfo;
                                        var dataLocationTemplateRowStart = location.DataLocationTemplateRowStart;
                                        var rowsValues = table.RowsValues;

                                        for (int j = 0; j < rowsValues.Count; j++)
                                        {
                                            var tableCell = rowsInfo.Cells.Find(cell => cell.Path.Equals(pathCtToKhaiCheck));
                                            var tableCellCheck = rowsInfo.Cells.Find(cell => cell.Path.Equals(pathCtMaToKhaiCheck));

                                            if (tableCell != null)
                                            {
                                                // Without a CtPathMa attribute, only the name cell's
                                                // text is read, taking its column from the cell's
                                                // indexColumnSelectedValue letters.
                                                if (pathCtMaToKhaiCheck.Equals(""))
                                                {
                                                    //Ten
                                                    tableValue = winFpSpread.ActiveSheet.Cells[dataLocationTemplateRowStart + j - 1, HTKKFile.ColumnLettersToIndex(tableCell.indexColumnSelectedValue) - 1].Text;
                                                }
                                                else
                                                {
                                                    //Ma
                                                    tableValue = winFpSpread.ActiveSheet.Cells[dataLocationTemplateRowStart + j - 1, tableCellCheck.CellTemplate.ColIndex - 1].Text;
                                                    //Ten
                                                    codeValue = winFpSpread.ActiveSheet.Cells[dataLocationTemplateRowStart + j - 1, tableCell.CellTemplate.ColIndex - 1].Text;

                                                    if (!isValidMa(tableValue, codeValue, tableCell.Controltype))
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[dataLocationTemplateRowStart + j - 1, tableCellCheck.CellTemplate.ColIndex - 1].Text = "";
                                                        winFpSpread.ActiveSheet.Cells[dataLocationTemplateRowStart + j - 1, tableCell.CellTemplate.ColIndex - 1].Text = "";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns whether a code and a name belong together in the catalog chosen by controlType;
        /// matches use exact, case-sensitive string equality. Control types not listed return true,
        /// so their pairs are never cleared. Any exception, including a null controlType, also
        /// returns true.
        /// </summary>
        private bool isValidMa(string ma, string ten, string controlType)
        {
            try
            {
                var isValid = false;
                var dicWinDiaDanh = new Dictionary<string, string>();
                string value;

                // Most catalogs are keyed by code and hold the name, and the stored name must
                // equal ten. If a lookup result is null, or the key is absent, the method returns
                // false and the caller clears the pair.
                if (controlType.Equals("68"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDanhMuc("GetDMHopDong1");
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (ten.Equals(value))
                                return true;
                        }
                    }
                }
                else if (controlType.Equals("44"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDanhMuc("GetDMMucDich");
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (ten.Equals(value))
                                return true;
                        }
                    }
                }
                else if (controlType.Equals("45"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDanhMuc("GetDMTrangThai");
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (ten.Equals(value))
                                return true;
                        }
                    }
                }
                else if (controlType.Equals("3"))
                {
                    // Type "3" is keyed the other way round: the name looks up the expected code.
                    dicWinDiaDanh = HTKKWinDictionaryDiaDanh.QuanHe;
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ten, out value))
                        {
                            if (ma.Equals(value))
                                return true;
                        }
                    }
                }
                else if(controlType.IndexOf("DC_") > -1)
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDMDungChung(controlType);
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (ten.Equals(value))
                                return true;
                        }
                    }
                }
                else if (controlType.Equals("87"))
                {
                    dicWinDiaDanh = WinSpreadProcess.DMNnkdNtnn();
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (ten.Equals(value))
                                return true;
                        }
                    }
                }
                else if (controlType.Equals("76"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDanhMuc("GetDMHoaDonDT");
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ten, out value))
                        {
                            if (value != "")
                            {
                                var maCheck = value.Split('-')[0].Trim();
                                if (ma.Equals(maCheck))
                                    return true;
                            }

                        }
                    }
                }
                else if (controlType.Equals("73"))
                {
                    dicWinDiaDanh = WinSpreadProcess.DMLoaiTienTe();
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (value != "")
                            {
                                var tenCheck = value.Split('-')[0].Trim();
                                if (ten.Equals(tenCheck))
                                    return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("56"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDMQuocGia();
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (value != "")
                            {
                                var tenCheck = value.Split('-')[0].Trim();
                                if (ten.Equals(tenCheck))
                                    return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("93"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDMNganHang();
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (value != "")
                            {
                                var tenCheck = value.Split('-')[0].Trim();
                                if (ten.Equals(tenCheck))
                                    return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("98"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDMNganHangKBNN();
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (value != "")
                            {
                                var tenCheck = value.Split('-')[0].Trim();
                                if (ten.Equals(tenCheck))
                                    return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("106"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDMDynamic("DM_NganHang_Moi.xml");
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (value != "")
                            {
                                var tenCheck = value.Split('-')[0].Trim();
                                if (ten.Equals(tenCheck))
                                    return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("108"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDMDynamic("DM_CQHQ.xml");
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (value != "")
                            {
                                var tenCheck = value.Split('-')[0].Trim();
                                if (ten.Equals(tenCheck))
                                    return true;
                            }
                        }
                    }
                }
                else if (controlType.Equals("67"))
                {
                    dicWinDiaDanh = WinSpreadProcess.GetDMQuocTichFull();
                    if (dicWinDiaDanh != null)
                    {
                        if (dicWinDiaDanh.TryGetValue(ma, out value))
                        {
                            if (value != "")
                            {
                                var tenCheck = value.Split('-')[0].Trim();
                                if (ten.Equals(tenCheck))
                                    return true;
                            }
                        }
                    }
                }
                else
                {
                    // Control types not listed are not checked and count as valid.
                    return true;
                }

                return isValid;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // A failed lookup is logged and counts as valid, so a catalog error never erases
                // user data.
                return true;
            }
        }

        /// <summary>
        /// Turns off calculation and suspends layout on the target spread, then runs the import
        /// through ProgressForm. The DoWork handler is attached before StartForm so that the form
        /// has work to run.
        /// </summary>
        private void btnTaiDuLieu_Click(object sender, EventArgs e)
        {
            try
            {
                HTKKFile.LogRun("start tai bang ke", DateTime.Now.ToString("hh:mm:ss"));
                this.winFpSpread.ActiveSheet.AutoCalculation = false;
                winFpSpread.SuspendLayout();

                ProgressForm pfrmProcessing = new ProgressForm("Đang tải dữ liệu...");
                // The argument is read back, as a Boolean, in form_DoWorkTaiBangKe.
                pfrmProcessing.Argument = false;
                pfrmProcessing.DoWork += new ProgressForm.DoWorkEventHandler(form_DoWorkTaiBangKe);
                WinSpreadProcess.StartForm(pfrmProcessing);
                // Once StartForm returns, calculation is re-enabled and UpdateObjectValue runs
                // with an empty dictionary. Then layout resumes, the progress form is disposed,
                // and this dialog closes, whether or not rows were imported.
                this.winFpSpread.ActiveSheet.AutoCalculation = true;

                WinDoWorkEvent.UpdateObjectValue(winFpSpread, new Dictionary<int, int>());

                winFpSpread.ResumeLayout();
                pfrmProcessing.Dispose();

                this.Close();
            }
            catch (Exception ex)
            {
                // On an exception the spread's layout is resumed and the dialog closes; the error
                // only goes to the log.
                winFpSpread.ResumeLayout();
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                this.Close();
            }
        }

        /// <summary>
        /// Wired to Load in InitializeComponent; it does nothing.
        /// </summary>
        private void frmWinHTKKOpenFile_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on every close, both from the close button and after an import. It hands
        /// WinSettings.myWinToKhai and its child panel back to FormProcess; a failure there is only
        /// logged.
        /// </summary>
        private void frmWinHTKKOpenFile_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                FormProcess.ChildFormClosed(WinSettings.myWinToKhai, WinSettings.myWinToKhai.panelChild);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Disposes the designer container when there is one, then lets the base form release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the dialog. The replace-data radio button starts checked, and the form has no
        /// border or control box, so it is closed with its close button or by the import. The
        /// "&amp;" in the button texts gives Alt+T for loading and Alt+N for closing.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWinHTKKOpenFile));
            this.rdThemDuLieu = new System.Windows.Forms.RadioButton();
            this.rdThemXoaDuLieuDaCo = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnBrow = new System.Windows.Forms.Button();
            this.txtFileNameLoading = new System.Windows.Forms.TextBox();
            this.btnDong = new System.Windows.Forms.Button();
            this.btnTaiDuLieu = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdThemDuLieu
            // 
            this.rdThemDuLieu.AutoSize = true;
            this.rdThemDuLieu.Location = new System.Drawing.Point(7, 7);
            this.rdThemDuLieu.Name = "rdThemDuLieu";
            this.rdThemDuLieu.Size = new System.Drawing.Size(172, 17);
            this.rdThemDuLieu.TabIndex = 0;
            this.rdThemDuLieu.Text = "Thêm dữ liệu vào dữ liệu đã có";
            this.rdThemDuLieu.UseVisualStyleBackColor = true;
            // 
            // rdThemXoaDuLieuDaCo
            // 
            this.rdThemXoaDuLieuDaCo.AutoSize = true;
            this.rdThemXoaDuLieuDaCo.Checked = true;
            this.rdThemXoaDuLieuDaCo.Location = new System.Drawing.Point(7, 30);
            this.rdThemXoaDuLieuDaCo.Name = "rdThemXoaDuLieuDaCo";
            this.rdThemXoaDuLieuDaCo.Size = new System.Drawing.Size(193, 17);
            this.rdThemXoaDuLieuDaCo.TabIndex = 1;
            this.rdThemXoaDuLieuDaCo.TabStop = true;
            this.rdThemXoaDuLieuDaCo.Text = "Thêm dữ liệu mới, xóa dữ liệu đã có";
            this.rdThemXoaDuLieuDaCo.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnBrow);
            this.panel1.Controls.Add(this.txtFileNameLoading);
            this.panel1.Controls.Add(this.rdThemDuLieu);
            this.panel1.Controls.Add(this.rdThemXoaDuLieuDaCo);
            this.panel1.Location = new System.Drawing.Point(5, 27);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(354, 84);
            this.panel1.TabIndex = 2;
            // 
            // btnBrow
            // 
            this.btnBrow.Location = new System.Drawing.Point(302, 52);
            this.btnBrow.Name = "btnBrow";
            this.btnBrow.Size = new System.Drawing.Size(44, 25);
            this.btnBrow.TabIndex = 3;
            this.btnBrow.Text = "...";
            this.btnBrow.UseVisualStyleBackColor = true;
            this.btnBrow.Click += new System.EventHandler(this.btnBrow_Click);
            // 
            // txtFileNameLoading
            // 
            this.txtFileNameLoading.Location = new System.Drawing.Point(7, 53);
            this.txtFileNameLoading.Name = "txtFileNameLoading";
            this.txtFileNameLoading.Size = new System.Drawing.Size(288, 20);
            this.txtFileNameLoading.TabIndex = 2;
            // 
            // btnDong
            // 
            this.btnDong.Location = new System.Drawing.Point(272, 118);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.TabIndex = 5;
            this.btnDong.Text = "Đó&ng";
            this.btnDong.UseVisualStyleBackColor = true;
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // btnTaiDuLieu
            // 
            this.btnTaiDuLieu.Location = new System.Drawing.Point(186, 118);
            this.btnTaiDuLieu.Name = "btnTaiDuLieu";
            this.btnTaiDuLieu.Size = new System.Drawing.Size(80, 25);
            this.btnTaiDuLieu.TabIndex = 4;
            this.btnTaiDuLieu.Text = "&Tải dữ liệu";
            this.btnTaiDuLieu.UseVisualStyleBackColor = true;
            this.btnTaiDuLieu.Click += new System.EventHandler(this.btnTaiDuLieu_Click);
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel2.Controls.Add(this.label3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(364, 21);
            this.panel2.TabIndex = 27;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(1, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Thêm dữ liệu";
            // 
            // frmWinHTKKOpenFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 151);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.btnDong);
            this.Controls.Add(this.btnTaiDuLieu);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "frmWinHTKKOpenFile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Thêm dữ liệu";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmWinHTKKOpenFile_FormClosed);
            this.Load += new System.EventHandler(this.frmWinHTKKOpenFile_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

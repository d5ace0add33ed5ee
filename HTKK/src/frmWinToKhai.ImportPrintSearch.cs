/*
 * Handlers and helpers for the declaration form window: a per-menu check for tables holding more
 * than 500 rows, adding appendices, importing a declaration from XML, building the search field
 * list for a sheet, printing, opening the list file loader, and reacting to sheet tab clicks. They
 * share the static WinSettings state (MenuID, ToKhaiInfo, TTPeriodInfo) and the spread control
 * winFpSpread. They also share the form flags isDataChanged and isDataChangedCallTHKhbs, which the
 * appendix, import and list file handlers set and the print handler reads to decide whether to
 * re-run checking and the KHBS summary. A sheet tab click first sets button visibility and then
 * rebuilds the search list through InitTimKiem for the clicked tab.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Excel;
using System.Linq;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        #region Showerror bigdata toKhai
        /// <summary>
        /// Returns true when a table checked for the current MenuID holds more than 500 rows. Which
        /// sheets and tables are checked depends on the menu, and menu IDs without a branch return
        /// false. Because check is only set to true after a whole condition has been evaluated, any
        /// exception while reading a sheet or table (for example a sheet or table index that is not
        /// there) is logged and the method returns false.
        /// </summary>
        private bool showErrorBigData()
        {
            bool check = false;
            try
            {
                if (WinSettings.MenuID == "31")
                {
                    // The limit is strict: 500 rows passes and 501 flags. The || short-circuits,
                    // so table 0 with 600 rows returns true without reading tables 1 and 2.
                    if (WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[1].Tables[1].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[1].Tables[2].RowsValues.Count > 500
                        )
                    {
                        check = true;
                    }
                }
                else if (WinSettings.MenuID == "G8")
                {
                    // G8 uses the same sheet as 31 but checks four tables instead of three.
                    if (WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[1].Tables[1].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[1].Tables[2].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[1].Tables[3].RowsValues.Count > 500
                        )
                    {
                        check = true;
                    }
                }
                else if (WinSettings.MenuID == "33")
                {
                    // For 33, table 0 of each of sheets 1, 2 and 3 is checked, rather than several
                    // tables of one sheet.
                    if (WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[2].Tables[0].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[3].Tables[0].RowsValues.Count > 500
                        )
                    {
                        check = true;
                    }
                }
                else if (WinSettings.MenuID == "B9" || WinSettings.MenuID == "N7" || WinSettings.MenuID == "L8")
                {
                    // B9, N7 and L8 apply the same rule as 33.
                    if (WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[2].Tables[0].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[3].Tables[0].RowsValues.Count > 500
                        )
                    {
                        check = true;
                    }
                }
                else if (WinSettings.MenuID == "M4")
                {
                    // M4 totals rows over every table of sheet 0 instead of checking each table
                    // alone. For example, tables with 300 and 250 rows give 550 and return true,
                    // even though neither table exceeds 500 by itself.
                    int i = 0;
                    foreach (HTKKCMCTableInfo tableInfo in WinSettings.ToKhaiInfo.SheetInfos[0].Tables)
                    {
                        i += tableInfo.RowsValues.Count;
                    }
                    if (i > 500) check = true;
                }
                else if (WinSettings.MenuID == "P1")
                {
                    // P1 checks only the first table of sheet 0.
                    if (WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count > 500)
                    {
                        check = true;
                    }
                }
                else if (WinSettings.MenuID == "P6")
                {
                    // P6 and P2 both check the first two tables of sheet 0.
                    if (WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[0].Tables[1].RowsValues.Count > 500
                        )
                    {
                        check = true;
                    }
                }
                else if (WinSettings.MenuID == "P2")
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[0].Tables[1].RowsValues.Count > 500
                        )
                    {
                        check = true;
                    }
                }
                else if (WinSettings.MenuID == "99")
                {
                    // For 99, table 0 of sheets 1 and 2 is checked.
                    if (WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 500
                        || WinSettings.ToKhaiInfo.SheetInfos[2].Tables[0].RowsValues.Count > 500
                        )
                    {
                        check = true;
                    }
                }

            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so callers see false on any failure.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception);
            }
            return check;
        }
        #endregion

        /// <summary>
        /// Opens the appendix selection control inside panelChild, with the spread's layout
        /// suspended while it is added. Both change flags are raised. On the next print, this
        /// forces WinDoWorkKiemTra to run again, and for supplementary declarations with KieuKHBS
        /// "3" it re-runs the KHBS summary.
        /// </summary>
        private void btnThemPhuLuc_Click(object sender, EventArgs e)
        {
            winFpSpread.SuspendLayout();
            frmWinSelectPhuLuc frmWinSelectPhuLuc = new frmWinSelectPhuLuc(winFpSpread);
            isDataChanged = true;
            isDataChangedCallTHKhbs = true;
            FormProcess.AddControl(frmWinSelectPhuLuc, WinSettings.myWinToKhai.panelChild);
            winFpSpread.ResumeLayout();
        }
        /// <summary>
        /// Imports a declaration from an XML file chosen by the user. First it keeps a snapshot of
        /// the current sheet infos. Then it checks the file against the XSD when one is configured,
        /// rebuilds the sheet infos for the period, and hands the file to WinDoWorkImportFormXml.
        /// If that import reports failure, the snapshot is put back. On every path that does not
        /// throw, each spread sheet is reindexed against its sheet info at the end.
        /// </summary>
        private void cmdImportXML_Click(object sender, EventArgs e)
        {
            try
            {
                // The snapshot is taken before anything is changed, because RemoveAllSheet below
                // clears the live sheet infos. Each entry is built with the HTKKCMCSheetInfo
                // constructor that takes an existing sheet.
                List<HTKKCMCSheetInfo> savedSheetInfos = new List<HTKKCMCSheetInfo>();
                for (int sheetIndex = 0; sheetIndex < WinSettings.ToKhaiInfo.SheetInfos.Count; sheetIndex++)
                {
                    HTKKCMCSheetInfo savedSheetInfo;
                    if (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex] != null)
                    {
                        savedSheetInfo = new HTKKCMCSheetInfo(WinSettings.ToKhaiInfo.SheetInfos[sheetIndex]);
                        savedSheetInfos.Add(savedSheetInfo);
                    }
                    else
                    {
                        // A null sheet still gets a placeholder that is then overwritten with
                        // null. This keeps savedSheetInfos the same length as SheetInfos, with
                        // matching positions, so index sheetIndex always exists because exactly
                        // one item is added per iteration.
                        savedSheetInfo = new HTKKCMCSheetInfo();
                        savedSheetInfos.Add(savedSheetInfo);
                        savedSheetInfos[sheetIndex] = null;
                    }
                }

                // Layout stays suspended until a ResumeLayout on the XSD failure return, at the
                // normal end, or in the catch block.
                winFpSpread.SuspendLayout();
                OpenFileDialog fileOpen = new OpenFileDialog();
                fileOpen.DefaultExt = "xml";
                fileOpen.Filter = "XML file (*.xml)|*.xml";
                fileOpen.AddExtension = true;
                fileOpen.RestoreDirectory = true;
                fileOpen.Title = "Chọn tờ khai để tải vào chương trình";
                // If the dialog is cancelled, nothing is imported, but the reindex loop after this
                // block still runs.
                DialogResult result = fileOpen.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // Get the file name.
                    FileNameLoading = fileOpen.FileName;
                    // The path is the taxpayer's folder under DATAFILES, named by the header's
                    // mst, plus log_valid.txt. Any existing file there is deleted before the
                    // schema check runs.
                    string fileValid = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\log_valid.txt";
                    if (File.Exists(fileValid))
                    {
                        HTKKFile.DeleteFile(fileValid);
                    }

                    // validate XML
                    if (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) && !WinDoWorkEvent.ValidateXmlAgainstXsd(FileNameLoading, WinSettings.ToKhaiInfo.XsdFileName))
                    {
                        // The schema check is skipped when XsdFileName is null or empty. On
                        // rejection the method returns before RemoveAllSheet, so the live sheet
                        // infos are untouched and the snapshot is simply dropped.
                        winFpSpread.ResumeLayout();
                        frmMessage errMsg0278 = new frmMessage("0278", "3", "3", "Thông báo");
                        errMsg0278.ShowDialog();
                        return;
                    }

                    // The sheet infos are cleared and rebuilt for the current period before the
                    // import reads the file into winFpSpread. This is the step that makes the
                    // earlier snapshot necessary for rollback.
                    WinSettings.ToKhaiInfo.RemoveAllSheet();
                    WinFnProcess.GetHTKKSheetInfos(WinSettings.ToKhaiInfo, true, WinSettings.TTPeriodInfo);

                    {
                        if (WinDoWorkEvent.WinDoWorkImportFormXml(winFpSpread, FileNameLoading))
                        {
                            // isReadDataXML is true while the form reloads and the import is
                            // finished. It is set back to false at the end of this success branch.
                            WinSettings.isReadDataXML = true;

                            frmToKhai_ReLoad();

                            // The menu ID is wrapped in "~" before searching, so only whole codes
                            // match. For example, MenuID "B" looks for "~B~", which the list does
                            // not contain, so it does not match "~B8~". Menus B8, 37, 33, B9 and
                            // N7 get the full set of appendices added after import.
                            if ("~B8~37~33~B9~N7~".IndexOf("~" + WinSettings.MenuID + "~") > -1)
                            {
                                AddFullPLImportXML();
                            }
                            WinDoWorkEvent.FinishImportXML(winFpSpread, WinSettings.ToKhaiInfo);
                            // For a supplementary declaration (LoaiToKhai "B") with KieuKHBS "3",
                            // RevertFromXml runs after FinishImportXML has completed.
                            if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                            {
                                RevertFromXml();
                            }
                            frmMessage errMsg0291 = new frmMessage("0291", "3", "", "Thông báo");
                            errMsg0291.ShowDialog();

                            // Both flags are raised so that the next print re-runs checking and,
                            // where it applies, the KHBS summary.
                            isDataChanged = true;

                            isDataChangedCallTHKhbs = true;
                            WinSettings.isReadDataXML = false;
                        }
                        else
                        {
                            // SheetInfos now refers to the snapshot list itself. The loop then
                            // replaces each non-null entry of that same list with a new
                            // HTKKCMCSheetInfo built from it, so reading
                            // savedSheetInfos[sheetIndex] reads the entry that is being replaced.
                            // Null entries stay null.
                            WinSettings.ToKhaiInfo.SheetInfos = savedSheetInfos;
                            for (int sheetIndex = 0; sheetIndex < WinSettings.ToKhaiInfo.SheetInfos.Count; sheetIndex++)
                            {
                                if (savedSheetInfos[sheetIndex] != null)
                                    WinSettings.ToKhaiInfo.SheetInfos[sheetIndex] = new HTKKCMCSheetInfo(savedSheetInfos[sheetIndex]);
                            }
                        }

                    }
                }
                // This runs after success, failure or cancel, pairing winFpSpread.Sheets[i] with
                // SheetInfos[i] for each index of SheetInfos.
                for (int sheetIndex = 0; sheetIndex < WinSettings.ToKhaiInfo.SheetInfos.Count; sheetIndex++)
                {
                    GeneralFunctions.fpSpReindexingSheetTemplate(winFpSpread.Sheets[sheetIndex], WinSettings.ToKhaiInfo.SheetInfos[sheetIndex]);
                }

                winFpSpread.ResumeLayout();
            }
            catch (Exception exception)
            {
                // Layout is resumed so the spread does not stay suspended, and the exception is
                // logged without rethrowing.
                winFpSpread.ResumeLayout();
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception);
            }
        }
        /// <summary>
        /// Fills cbbTimKiem with search field labels and records in dicTimKiemValue the column
        /// index each label searches, chosen by MenuID and the given sheet index. It is called from
        /// the sheet tab click with the clicked tab. For G2 it also reloads cbbCQTCuc from the
        /// province catalogue file.
        /// </summary>
        public void InitTimKiem(int sheetIndex)
        {
            cbbTimKiem.Items.Clear();
            cbbTimKiem.DataSource = null;
            // The dictionary is recreated on each call, so labels from the previous sheet never
            // remain. The combo is filled by enumerating it, and its first item is selected.
            dicTimKiemValue = new Dictionary<string, int>();
            // Every index starts at 0. In the default branches of 33 and B9, nothing reassigns
            // them, so all three labels there map to column 0.
            int TenNNTIndex = 0;
            int MSTIndex = 0;
            int CmndIndex = 0;
            int TenNPTIndex = 0;
            int MSTNPTIndex = 0;

            if (WinSettings.MenuID == "33")
            {
                switch (sheetIndex)
                {
                    case 1://CC1
                        // In 33 sheet 1, name, tax code and ID number are columns 4, 5 and 6.
                        // Sheet 2 shifts each of them one column left.
                        TenNNTIndex = 4;
                        MSTIndex = 5;
                        CmndIndex = 6;
                        dicTimKiemValue.Add("Họ và tên", TenNNTIndex);
                        dicTimKiemValue.Add("Mã số thuế", MSTIndex);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CmndIndex);
                        break;
                    case 2://CC2
                        TenNNTIndex = 3;
                        MSTIndex = 4;
                        CmndIndex = 5;
                        dicTimKiemValue.Add("Họ và tên", TenNNTIndex);
                        dicTimKiemValue.Add("Mã số thuế", MSTIndex);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CmndIndex);
                        break;
                    case 3://CC3
                        // Sheet 3 adds separate name and tax code columns for the dependant (NPT)
                        // alongside the taxpayer (NNT), giving five search labels.
                        TenNNTIndex = 4;
                        MSTIndex = 5;
                        TenNPTIndex = 6;
                        MSTNPTIndex = 8;
                        CmndIndex = 11;
                        dicTimKiemValue.Add("Họ và tên NNT", TenNNTIndex);
                        dicTimKiemValue.Add("Mã số thuế NNT", MSTIndex);
                        dicTimKiemValue.Add("Họ và tên NPT", TenNPTIndex);
                        dicTimKiemValue.Add("Mã số thuế NPT", MSTNPTIndex);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu NNT", CmndIndex);

                        break;
                    default:
                        dicTimKiemValue.Add("Họ và tên", TenNNTIndex);
                        dicTimKiemValue.Add("Mã số thuế", MSTIndex);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CmndIndex);
                        break;
                }

            }
            else if (WinSettings.MenuID == "B9")
            {
                switch (sheetIndex)
                {
                    case 1:
                        // B9 sheets 1 and 2 use the same columns (4, 5 and 8) and differ only in
                        // the label for the ID number field.
                        TenNNTIndex = 4;
                        MSTIndex = 5;
                        CmndIndex = 8;
                        dicTimKiemValue.Add("Họ và tên", TenNNTIndex);
                        dicTimKiemValue.Add("Mã số thuế", MSTIndex);
                        dicTimKiemValue.Add("Số CMND/CCCD/SĐDCN Hộ chiếu", CmndIndex);
                        break;
                    case 2:
                        TenNNTIndex = 4;
                        MSTIndex = 5;
                        CmndIndex = 8;
                        dicTimKiemValue.Add("Họ và tên", TenNNTIndex);
                        dicTimKiemValue.Add("Mã số thuế", MSTIndex);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CmndIndex);
                        break;
                    case 3:
                        // B9 sheet 3 spreads its fields further apart: NNT name 3 and tax code 5,
                        // NPT name 7 and tax code 11, document number 15.
                        TenNNTIndex = 3;
                        MSTIndex = 5;
                        TenNPTIndex = 7;
                        MSTNPTIndex = 11;
                        CmndIndex = 15;
                        dicTimKiemValue.Add("Họ và tên NNT", TenNNTIndex);
                        dicTimKiemValue.Add("Mã số thuế NNT", MSTIndex);
                        dicTimKiemValue.Add("Họ và tên NPT", TenNPTIndex);
                        dicTimKiemValue.Add("Mã số thuế NPT", MSTNPTIndex);
                        dicTimKiemValue.Add("Số giấy tờ", CmndIndex);
                        break;
                    default:
                        dicTimKiemValue.Add("Họ và tên", TenNNTIndex);
                        dicTimKiemValue.Add("Mã số thuế", MSTIndex);
                        dicTimKiemValue.Add("Số CMND/Hộ chiếu", CmndIndex);
                        break;
                }
            }
            else if (WinSettings.MenuID == "G2")
            {
                // G2 gives its columns as spreadsheet letters, which ColumnLettersToIndex converts
                // to indexes. The local variable names are reused for project fields, so they do
                // not describe the data here.
                MSTNPTIndex = HTKKFile.ColumnLettersToIndex("F");
                TenNPTIndex = HTKKFile.ColumnLettersToIndex("I");
                MSTIndex = HTKKFile.ColumnLettersToIndex("O");
                CmndIndex = HTKKFile.ColumnLettersToIndex("S");
                dicTimKiemValue.Add("Mã DAĐT", MSTNPTIndex);
                dicTimKiemValue.Add("Tên dự án đầu tư", TenNPTIndex);
                dicTimKiemValue.Add("MST chủ dự án đầu tư", MSTIndex);
                dicTimKiemValue.Add("Số văn bản ban hành DAĐT", CmndIndex);
            }
            else
            {
                // Every other menu uses name 4, tax code 5 and ID number 6, whatever the sheet,
                // which is the same as 33 sheet 1.
                TenNNTIndex = 4;
                MSTIndex = 5;
                CmndIndex = 6;
                dicTimKiemValue.Add("Họ và tên", TenNNTIndex);
                dicTimKiemValue.Add("Mã số thuế", MSTIndex);
                dicTimKiemValue.Add("Số CMND/Hộ chiếu", CmndIndex);

            }
            cbbTimKiem.Items.Clear();
            foreach (KeyValuePair<string, int> kp in dicTimKiemValue)
                cbbTimKiem.Items.Add(kp.Key);
            // Each branch adds at least three entries, so index 0 always exists when it is
            // selected.
            cbbTimKiem.SelectedIndex = 0;

            if (WinSettings.MenuID.Equals("G2"))
            {
                // Both office combos are unbound and emptied before reloading. The lower-level
                // combo, cbbCQTChiCuc, is left empty by this method.
                cbbCQTCuc.DataSource = null;
                cbbCQTCuc.Items.Clear();
                cbbCQTChiCuc.DataSource = null;
                cbbCQTChiCuc.Items.Clear();
                Dictionary<string, string> dicCQTCucKT = new Dictionary<string, string>();
                // An empty key and value are added first, so a blank entry heads the list.
                HTKKFile.AddOrUpdateDicStr(dicCQTCucKT, "", ""); ;
                string fileName = HTKKConfig.INTERFACE_INI + "\\Catalogue_Tinh_Thanh.xml";
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // If the catalogue file is missing, the method returns here. Both office combos
                // stay cleared and unbound, because the dictionary is never bound.
                if (!File.Exists(fileName)) return;
                doc.Load(fileName);
                XmlNodeList nodes = doc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodes)
                {
                    // Each Item's Value attribute is split on "###". Only entries with at least
                    // four parts whose first part is "1" are kept, with part 3 as the key and part
                    // 1 as the value. For example, "1###A###x###07" adds key "07" with value "A",
                    // while "2###B###y###08" is skipped.
                    string val = node.Attributes["Value"].Value;
                    string[] values = Regex.Split(val, "###");
                    if (values.Length > 3)
                    {
                        string ma = values[3];
                        string ten = values[1];
                        if (values[0] == "1")
                            HTKKFile.AddOrUpdateDicStr(dicCQTCucKT, ma, ten);
                    }
                }
                // The combo is bound through a BindingSource over the dictionary. It shows each
                // entry's Key and returns its Value as the selected value.
                cbbCQTCuc.DataSource = new BindingSource(dicCQTCucKT, null);
                cbbCQTCuc.DisplayMember = "Key";
                cbbCQTCuc.ValueMember = "Value";

                cbbCQTCuc.Refresh();
            }



        }
        /// <summary>
        /// Prints the declaration after bringing the checks up to date. It sets isActionPrint for
        /// the duration and resets it to false on every return and in the catch block. For
        /// supplementary declarations with KieuKHBS "3" it may first re-run the KHBS summary and
        /// then validate the last two sheets. Menu-specific rules on which appendix sheets must be
        /// present can stop the print with a message. Any sheet tab coloured pink counts as an
        /// error and blocks printing.
        /// </summary>
        private void cmdPrint_Click(object sender, EventArgs e)
        {
            try
            {
                WinSettings.isActionPrint = true;
                bool isOK = true;
                bool kiemtrachungtuxuatkhau = false;
                // The menu ID is wrapped in "#" so only whole codes match. These menus force a
                // full check on every print, even when the data has not changed.
                if ("#B3#B4#B5#A2#A5#A6#A7#C1#C2#C3#C4#C5#".Contains("#" + WinSettings.MenuID + "#"))
                {
                    kiemtrachungtuxuatkhau = true;
                }

                // The KHBS summary is run in two cases. The first is when it has not been clicked
                // and sheet 0 has no data file yet in the taxpayer's folder. The second is when
                // data has changed since the last summary. Only the second case clears
                // isDataChangedCallTHKhbs afterwards.
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && !isClickTongHopKHBS && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && !File.Exists(WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo.SheetInfos[0].DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML)))
                {
                    isClickTongHopSNNC = false;
                    btnTongHopKHBS_Click(sender, e);
                }
                else if (isDataChangedCallTHKhbs && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    isClickTongHopSNNC = false;
                    btnTongHopKHBS_Click(sender, e);
                    isDataChangedCallTHKhbs = false;
                }
                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    // Signer and signing date details for KHBS are set before validation runs.
                    SetThongTinChungNguoiKyNgayKyKHBS();
                }

                // The spread's AccessibleDefaultActionDescription is kept and replaced by
                // "NotCheck" while printing. It is put back at the end and on some of the early
                // returns.
                string str_not_check = winFpSpread.AccessibleDefaultActionDescription;
                winFpSpread.AccessibleDefaultActionDescription = "NotCheck";
                //Kiem tra neu kiem tra chua thanh cong roi thi moi chay kiem tra lai
                if (!isDataValid || isDataChanged || kiemtrachungtuxuatkhau)
                {
                    // The full check runs only when the last check did not pass, data has changed,
                    // or the menu is in the export document list above.
                    WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);
                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                    {
                        // Validate_01_KHBS sets isValidData on the last two sheets. An invalid
                        // sheet gets a pink tab, which the loop further down treats as an error.
                        // For example, with 6 sheets, indexes 5 and 4 are checked.
                        Validate_01_KHBS();

                        if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].isValidData)
                        {
                            isOK = false;
                            winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor = Color.Pink;
                        }
                        if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData)
                        {
                            isOK = false;
                            winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor = Color.Pink;
                        }
                    }
                }
                else if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    // Even when no full check is needed, the two KHBS sheets are still validated
                    // on every print of a supplementary declaration with KieuKHBS "3".
                    Validate_01_KHBS();
                    if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].isValidData)
                    {
                        isOK = false;
                        winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor = Color.Pink;
                    }
                    if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData)
                    {
                        isOK = false;
                        winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor = Color.Pink;
                    }
                }

                if (WinSettings.MenuID.Equals("57"))
                {
                    object isCheckChon = null;
                    // If CHECK_CHON is missing, TryGetValue leaves isCheckChon null. Menu 57
                    // prints only when the stored value converts to true.
                    WinSettings.ToKhaiInfo.dicObject.TryGetValue("CHECK_CHON", out isCheckChon);
                    if (!ConvertHelpers.ConvertToBool(isCheckChon))
                    {
                        frmMessage errMsgCheckChon = new frmMessage("0449", "3", "3", "Thông báo");
                        errMsgCheckChon.ShowDialog();
                        WinSettings.isActionPrint = false;
                        return;
                    }
                }

                if (WinSettings.MenuID.Equals("78") || WinSettings.MenuID.Equals("A1"))
                {
                    // Menus 78 and A1 need exactly one of sheets 2 and 3. Both missing or both
                    // present shows message 0478 and stops.
                    if ((WinSettings.ToKhaiInfo.SheetInfos[2] == null && WinSettings.ToKhaiInfo.SheetInfos[3] == null) ||
                        (WinSettings.ToKhaiInfo.SheetInfos[2] != null && WinSettings.ToKhaiInfo.SheetInfos[3] != null))
                    {
                        frmMessage errMsg0478 = new frmMessage("0478", "3", "3", "Thông báo");
                        errMsg0478.ShowDialog();
                        winFpSpread.AccessibleDefaultActionDescription = str_not_check;
                        WinSettings.isActionPrint = false;
                        return;
                    }
                }



                if (WinSettings.MenuID.Equals("C1"))
                {
                    // C1 needs sheet 1 plus at least one of sheets 2 and 3. The empty branch means
                    // printing carries on.
                    if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && (WinSettings.ToKhaiInfo.SheetInfos[2] != null || WinSettings.ToKhaiInfo.SheetInfos[3] != null))
                    {

                    }
                    else
                    {
                        frmMessage errMsg0498 = new frmMessage("0498", "3", "3", "Thông báo");
                        errMsg0498.ShowDialog();
                        winFpSpread.AccessibleDefaultActionDescription = str_not_check;
                        WinSettings.isActionPrint = false;
                        return;
                    }

                }
                if (WinSettings.MenuID.Equals("C2"))
                {
                    // C2 needs both sheets 1 and 2, and shows message 0498 otherwise.
                    if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[2] != null)
                    {

                    }
                    else
                    {
                        frmMessage errMsg0498 = new frmMessage("0498", "3", "3", "Thông báo");
                        errMsg0498.ShowDialog();
                        winFpSpread.AccessibleDefaultActionDescription = str_not_check;
                        WinSettings.isActionPrint = false;
                        return;
                    }

                }
                // C3, C4 and C5 apply the same rule as C2, but report it with message 0499.
                if (WinSettings.MenuID.Equals("C3") || WinSettings.MenuID.Equals("C4") || WinSettings.MenuID.Equals("C5"))
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[2] != null)
                    {

                    }
                    else
                    {
                        frmMessage errMsg0499 = new frmMessage("0499", "3", "3", "Thông báo");
                        errMsg0499.ShowDialog();
                        winFpSpread.AccessibleDefaultActionDescription = str_not_check;
                        WinSettings.isActionPrint = false;
                        return;
                    }

                }

                // A pink tab is the error marker. This covers tabs coloured by the KHBS validation
                // above as well as any left pink from earlier checking, and the first one found
                // ends the scan.
                for (int sheetIndex = 0; sheetIndex < winFpSpread.Sheets.Count; sheetIndex++)
                {
                    if (winFpSpread.TabStrip[sheetIndex].BackColor == Color.Pink)
                    {
                        isOK = false;
                        break;
                    }
                }
                // For menu 35 the method returns right after the error message, before the
                // description restore at the end.
                if (WinSettings.MenuID == "35" && !isOK)
                {
                    frmMessage errMsg0005 = new frmMessage("0005", "3", "3", "Thông báo");
                    errMsg0005.ShowDialog();
                    WinSettings.isActionPrint = false;
                    return;

                }
                if (!isOK) // Xảy ra lỗi
                {
                    //  Hien thi thong bao co loi
                    frmMessage errMsg0005 = new frmMessage("0005", "3", "3", "Thông báo");
                    errMsg0005.ShowDialog();

                }
                else
                {
                    // On success, pnWinSpread's layout is resumed before WinDoWorkPrint runs, and
                    // focus then moves to panelChild.
                    pnWinSpread.ResumeLayout();
                    WinDoWorkEvent.WinDoWorkPrint(winFpSpread, WinSettings.TTPeriodInfo);
                    this.ActiveControl = WinSettings.myWinToKhai.panelChild;
                }
                winFpSpread.AccessibleDefaultActionDescription = str_not_check;
                WinSettings.isActionPrint = false;
            }
            catch (Exception exception)
            {
                WinSettings.isActionPrint = false;
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception);
            }
        }
        private void cbbTimKiem_SelectedValueChanged(object sender, EventArgs e)
        {
            index = 21;
        }

        #region Cac Menu con

        /// <summary>
        /// Opens the list file loader inside panelChild and raises both change flags. The next
        /// print then re-runs checking and, where it applies, the KHBS summary. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        private void btnTaiBangKe_Click(object sender, EventArgs e)
        {
            try
            {
                // Load giao dien nhap bang ke
                frmWinHTKKOpenFile frmOpenWindowHTKK = new frmWinHTKKOpenFile(winFpSpread);
                FormProcess.AddControl(frmOpenWindowHTKK, WinSettings.myWinToKhai.panelChild);
                isDataChanged = true;

                isDataChangedCallTHKhbs = true;

            }
            catch (Exception exception)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        #endregion

        /// <summary>
        /// On a sheet tab click, this shows or hides the list load button, and for some menus the
        /// search panel, based on MenuID and the clicked tab index. It then refreshes the F5/F7
        /// display, rebuilds the search list for that tab, re-lays out the button panel and passes
        /// the tab change on to WinDoWorkEvent.
        /// </summary>
        private void winFpSpread_SheetTabClick(object sender, SheetTabClickEventArgs e)
        {
            try
            {
                // For supplementary declarations, the second-to-last tab hides the load button
                // before any menu rule is consulted. For example, with 6 sheets, clicking tab 4
                // hides it.
                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && e.SheetTabIndex == (winFpSpread.Sheets.Count - 2))
                {
                    btnTaiBangKe.Visible = false;
                }
                else
                {
                    // Menu 70, and any menu not listed below, leaves the button's visibility as it
                    // already was.
                    if (WinSettings.ToKhaiInfo.MenuID == "70")
                    {
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "38")
                    {
                        if (e.SheetTabIndex == 0)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "G5")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3 || e.SheetTabIndex == 4 || e.SheetTabIndex == 5)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "B9")
                    {
                        // B9 also shows the search panel on tabs 1 to 3, matching the sheets for
                        // which InitTimKiem defines B9 columns.
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3)
                        {
                            pnTimKiem.Visible = true;
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            pnTimKiem.Visible = false;
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "N7")
                    {
                        if (e.SheetTabIndex == 0 || e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "N2")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "Q4")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "33" || WinSettings.ToKhaiInfo.MenuID == "57")
                    {
                        // For 33 and 57, tabs 1 to 3 show both the search panel and the load
                        // button. Every other tab hides both.
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3)
                        {
                            pnTimKiem.Visible = true;
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            pnTimKiem.Visible = false;
                            if (e.SheetTabIndex == 3)
                                btnTaiBangKe.Visible = true;
                            else
                                btnTaiBangKe.Visible = false;

                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "31")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "G8")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "L4")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "79")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "T8")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 3)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "03")
                    {
                        // Menu 03 shows the load button only on tab 12.
                        if (e.SheetTabIndex == 12)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "G7")
                    {
                        if (e.SheetTabIndex == 2 || e.SheetTabIndex == 3 || e.SheetTabIndex == 4 || e.SheetTabIndex == 5)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "D1")
                    {
                        // D1 shows the load button only on tabs 5 to 7.
                        if (e.SheetTabIndex == 5 || e.SheetTabIndex == 6 || e.SheetTabIndex == 7)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "D4")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "L8")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "C8")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "J3")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "P2")
                    {
                        if (e.SheetTabIndex == 1)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                    else if (WinSettings.ToKhaiInfo.MenuID == "99")
                    {
                        if (e.SheetTabIndex == 1 || e.SheetTabIndex == 2 || e.SheetTabIndex == 3 || e.SheetTabIndex == 4 || e.SheetTabIndex == 5)
                        {
                            btnTaiBangKe.Visible = true;
                        }
                        else
                        {
                            btnTaiBangKe.Visible = false;
                        }
                    }
                }


                // These steps run after the visibility changes, so ArrangeHorizonPanel lays out
                // pnButon using the buttons now visible.
                DisplayF5F7(e.SheetTabIndex);
                InitTimKiem(e.SheetTabIndex);
                ArrangeHorizonPanel(pnButon);
                // The active cell's row and column indexes are passed 1-based. For example, row 0
                // and column 2 are passed as 1 and 3.
                WinDoWorkEvent.CellChangeBeforClickTab(winFpSpread, winFpSpread.ActiveSheetIndex, cellActiveWhileTab.Row.Index + 1, cellActiveWhileTab.Column.Index + 1);
                // Tab index 2 triggers reloadBc26AcPl310 for every menu, not only the ones that
                // use it.
                if (e.SheetTabIndex == 2)
                {
                    WinSpreadProcess.reloadBc26AcPl310(winFpSpread);
                }
                // Kiem tra tang kê khai KHBS
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    // For KHBS supplementary declarations, only the second-to-last sheet has its
                    // table height set when clicked.
                    if (e.SheetTabIndex == WinSettings.ToKhaiInfo.SheetInfos.Count - 2)
                        SetHeightOfTable_01_KHBS(WinSettings.ToKhaiInfo.SheetInfos.Count - 2);
                }

                // SheetTabChange is called last, after all local UI updates for the clicked tab.
                WinDoWorkEvent.SheetTabChange(winFpSpread, e.SheetTabIndex);
            }
            catch (Exception exception)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception);
            }
        }
    }


}

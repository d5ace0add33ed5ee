using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Ionic.Zip;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmRegistrationCatalogues : Form
    {
        #region "Khoi tao"
        /// <summary>
        /// Menu node passed to the constructor. It is static, so every instance of the form shares
        /// the last one given; SetDataFile reads its OuterXml and CheckBoxType reads its ID
        /// attribute.
        /// </summary>
        private static System.Xml.XmlNode _xmlNode = null;
        /// <summary>
        /// Validity periods keyed by the number from HTKKFormater.FormatStringToDateNumberBegin,
        /// each value an HTKKCatalogues. SetDataFile replaces it on every call, LoadDropHieuLuc
        /// turns it into cbbHieuLuc's items, and cbbHieuLuc_SelectedIndexChanged looks the chosen
        /// key up in it; being static, it is shared by all open instances.
        /// </summary>
        public static Dictionary<Object, Object> catalog = new Dictionary<Object, Object>();
        public frmRegistrationCatalogues(System.Xml.XmlNode xmlMenuNode)
        {
            InitializeComponent();
            _xmlNode = xmlMenuNode;
            // MenuID decides the title, the visible controls and LoaiDM; every branch ends in the
            // same SetDataFile then ReLoadForm sequence below.
            if (WinSettings.MenuID == "100_9")//Dang ky danh muc HH XNK
                this.LoaiDM = 1;
            else if (WinSettings.MenuID == "100_10")//Dang ky danh muc thu ngoai quoc doanh
                this.LoaiDM = 2;
            else if (WinSettings.MenuID == "100_13")//Dang ky danh muc phi BVMT
            {
                this.Text = "Đăng ký danh mục phí BVMT";
                this.LoaiDM = 1;
                cbbHieuLuc.Visible = true;
            }
            else if (WinSettings.MenuID == "100_14")//Dang ky bảng giá tính thuế đất của địa phương
            {
                this.Text = "Bảng giá tính thuế của địa phương";
                this.LoaiDM = 1;
                // The price table is view-only here: the save button is hidden, and the province
                // controls appear.
                btnGhi.Visible = false;
                lblTinh.Visible = true;
                cbbTinh.Visible = true;
                // The province label and combo take the spot of label1/cbbHieuLuc while the other
                // controls slide right. Old positions are saved first because each move below
                // reads a neighbour's location before that neighbour moves. With the designer
                // positions, label1 goes from (59,16) to (283,16), cbbHieuLuc to (340,13), label2
                // to (686,19), txtKeyword to (724,14), btnSearch to (935,12), and lblTinh/cbbTinh
                // land at (59,16) and (110,12).
                var locations = label1.Location;
                var locations_cboHL = cbbHieuLuc.Location;

                label1.Location = new Point(label2.Location.X - 160, label2.Location.Y);
                cbbHieuLuc.Location = new Point(txtKeyword.Location.X - 150, txtKeyword.Location.Y);

                label2.Location = new Point(lblTinh.Location.X - 120, lblTinh.Location.Y);
                txtKeyword.Location = new Point(cbbTinh.Location.X - 130, cbbTinh.Location.Y);

                btnSearch.Location = new Point(btnSearch.Location.X + 250, btnSearch.Location.Y);

                lblTinh.Location = locations;
                cbbTinh.Location = locations_cboHL;

                // The province combo lists a placeholder followed by the keys of
                // HTKKWinDictionaryDiaDanh.dicTinhTP. cbbTinh_SelectedIndexChanged maps a chosen
                // key back to its value as maTinh, and the placeholder at index 0 leaves maTinh
                // empty.
                Dictionary<string, string> tinh = new Dictionary<string, string>(HTKKWinDictionaryDiaDanh.dicTinhTP);
                dataCboTinh = tinh.ToList();

                List<string> list = new List<string>();
                list.Add("Chọn tỉnh");
                list.AddRange(tinh.Keys.ToList());

                // Binding happens while maTinh is still empty, so the SetDataFile call below uses
                // the code taken from WinSettings.HTKKHeaderInfo.maCQTCapCuc.
                cbbTinh.DataSource = list;
            }
            else
            {
                this.LoaiDM = 1;
                cbbHieuLuc.Visible = true;
            }
            // Order matters here. SetDataFile fills the path fields, catalog and excelPath and
            // selects a cbbHieuLuc entry; because countCbbHL is still 0, that selection does not
            // reload. ReLoadForm then opens the template and loads data using those fields.
            this.SetDataFile();
            this.ReLoadForm();
        }

        /// <summary>
        /// Rebuilds the whole spread from excelPath. It opens the workbook, configures the first
        /// filePathSave.Length sheets, hides the last two sheets, turns marker cells into
        /// checkboxes and loads saved ticks. The previously active sheet is restored only when the
        /// workbook has more than three sheets and that sheet was not the first; otherwise
        /// activeSheet falls back to 0.
        /// </summary>
        private void ReLoadForm()
        {
            winFpSpread.SuspendLayout();
            // Captured before OpenExcel replaces the sheets, so a reload triggered by a validity
            // or province change can return the user to the same tab.
            this.activeSheet = winFpSpread.ActiveSheetIndex;
            WinFnProcess.ConvertCatalogue_BVMT_CF();
            for (int i = 0; i < winFpSpread.Sheets.Count; i++)
            {
                winFpSpread.Sheets[i].AutoCalculation = false;
            }
            winFpSpread.OpenExcel(excelPath);
            winFpSpread.ActiveSheetIndex = 0;
            for (int i = 0; i < filePathSave.Length; i++)
            {
                // Runs once per path slot, configuring sheets 0 and 1, so the workbook needs at
                // least two sheets besides the two it hides.
                WinSpreadProcess.WinSetupSpreadSheet(winFpSpread.Sheets[i]);
                WinSpreadProcess.WinSetupSpread(winFpSpread);
                WinSpreadProcess.setSpread_WH(winFpSpread.Sheets[i], new HTKKCMCSheetInfo());
                // The last two sheets are never shown, and CheckBoxType also skips them. Hiding
                // them again on each pass gives the same result as doing it once.
                winFpSpread.Sheets[winFpSpread.Sheets.Count - 1].Visible = false;
                winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Visible = false;
            }
            winFpSpread.TabStripInsertTab = false;
            // Checkbox cell types must exist before LoadData, because the old-format path finds
            // its header row by looking for the first CheckBoxCellType in column B.
            this.CheckBoxType(winFpSpread);
            this.LoadData();
            if (winFpSpread.Sheets.Count > 3 && this.activeSheet > 0)
                winFpSpread.ActiveSheetIndex = this.activeSheet;
            else
                this.activeSheet = 0;
            winFpSpread.ResumeLayout();
            winFpSpread.ActiveSheet.ClearSelection();
            // Puts the search cursor back to row 3, so the next btnSearch_Click starts from the
            // top.
            this.index = 3;
        }

        /// <summary>
        /// Upper bound used by btnSearch_Click; it always ends up equal to the active sheet's
        /// NonEmptyRowCount.
        /// </summary>
        private int totalRow;
        /// <summary>
        /// Search cursor: the row the next search starts from. A hit sets it to the row after the
        /// match. ReLoadForm, sheet-tab clicks and a failed search with no earlier match put it
        /// back to 3, and a new keyword puts it to 0.
        /// </summary>
        private int index;
        /// <summary>
        /// Value of the old-format select-all checkbox, read when that header cell is clicked and
        /// then copied to the rows below.
        /// </summary>
        private bool irowCheck;
        /// <summary>
        /// Row of the last search hit.
        /// </summary>
        private FarPoint.Win.Spread.Row ar;
        /// <summary>
        /// Newer-format configuration deserialized in LoadData. Each dmcf gives a catalogue type,
        /// its start row, checkbox column, displayed cells, and the '~'-separated active ids that
        /// btnGhi_Click rewrites.
        /// </summary>
        private HTKKDanhmuc.dmconfig dmconfig;
        /// <summary>
        /// Sheet elements of the current validity XML, filled by SetDataFile.
        /// </summary>
        private XmlNodeList elemList;
        private int[] rowCheck = null;
        /// <summary>
        /// Scan bound for old-format checkbox rows when a non-header checkbox is clicked. It starts
        /// at 180 and is replaced by the sheet's NonEmptyRowCount the first time the header
        /// checkbox is clicked.
        /// </summary>
        private int rowCount = 180;
        private string strOldKeyWord = "";
        private int LoaiDM = 0;//0 nhap khau,1 hhxk,2:ngoai quoc doanh
        /// <summary>
        /// First data row searched. btnSearch_Click also compares the cursor with it to tell
        /// whether an earlier match was already shown.
        /// </summary>
        private int startRowTimKiem = 3;
        private int activeSheet = 0;
        /// <summary>
        /// Set by any checkbox click and read by FormClosing. It is cleared by a btnGhi_Click that
        /// finishes, or by choosing not to save.
        /// </summary>
        private bool isDataChanged = false;
        /// <summary>
        /// Workbook opened by ReLoadForm. SetDataFile and cbbHieuLuc_SelectedIndexChanged overwrite
        /// it with the validity's InterfaceTemplate.
        /// </summary>
        private string excelPath = @"../InterfaceTemplates/excel/Catalogue_072016.xls";
        /// <summary>
        /// Per-sheet template XML (InterfaceIni), in the slot given by the Sheet ID minus 1, so
        /// only two sheets fit. An empty slot makes LoadData and btnGhi_Click skip that sheet.
        /// </summary>
        private string[] filePath = new string[] { "", "" };
        /// <summary>
        /// Per-sheet save path ../DataFiles/&lt;mst&gt;/&lt;DataFile&gt;.xml, with the same slot
        /// numbering as filePath. Its length also sets how many sheets ReLoadForm configures.
        /// </summary>
        private string[] filePathSave = new string[] { "", "" };
        #endregion
        /// <summary>
        /// Chooses the newer dmconfig/danhmuc format over the old cell-XML format in LoadData,
        /// btnGhi_Click and checkbox handling. It is true only for validities from the cutoff date
        /// on, and never for menu 100_10.
        /// </summary>
        private bool isDmNew = false;
        /// <summary>
        /// Config file shipped with the program, read by LoadData when no saved copy exists at
        /// filePathSaveCf.
        /// </summary>
        private string filePathCf = "";
        /// <summary>
        /// Saved dmconfig under ../DataFiles/&lt;mst&gt;/, written by btnGhi_Click and preferred by
        /// LoadData.
        /// </summary>
        private string filePathSaveCf = "";


        /// <summary>
        /// Catalogues loaded by LoadData, added in filePathData order for each file that
        /// deserializes with items. btnGhi_Click pairs danhmucs[i] with sheet i.
        /// </summary>
        List<HTKKDanhmuc.danhmuc> danhmucs = new List<HTKKDanhmuc.danhmuc>();
        /// <summary>
        /// Newer-format item files in sheet order; LoadData reads entry i into sheet i.
        /// </summary>
        List<String> filePathData = new List<String>();


        private BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Counts cbbHieuLuc clicks and province selections. While it is 0, a cbbHieuLuc selection
        /// only updates paths; once it is positive, each selection reloads the spread.
        /// </summary>
        private int countCbbHL = 0;
        /// <summary>
        /// Province name/code pairs copied from dicTinhTP for menu 100_14.
        /// </summary>
        private List<KeyValuePair<string, string>> dataCboTinh = null;
        /// <summary>
        /// Province code picked in cbbTinh, empty for the placeholder. When it is empty,
        /// SetDataFile and the file-name suffix use the first three characters of maCQTCapCuc.
        /// </summary>
        private string maTinh = "";
        /// <summary>
        /// Key of the validity chosen in cbbHieuLuc.
        /// </summary>
        private string hieuLuc = "";

        #region "Control Event"
        /// <summary>
        /// Finds the next matching cell in one column of the active sheet, from the index cursor
        /// onwards: column F, or G for menu 100_14. It selects seven columns of that row, starting
        /// at column B, and scrolls the row to the top. Repeated clicks step through matches, and
        /// when none remain after an earlier hit the user may wrap back to row 3.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // A new keyword restarts from row 0; the same keyword continues after the previous
            // hit.
            if (strOldKeyWord != txtKeyword.Text)
            {
                startRowTimKiem = 3;
                index = 0;
            }
            strOldKeyWord = txtKeyword.Text;
            if (HTKKFormater.isNullString(txtKeyword.Text))
            {
                frmMessage oitem = new frmMessage("0160", "3", "1", "Thông báo");
                oitem.ShowDialog();
            }
            else
            {
                int MaxRowToFind = 0;
                int sheetIndex = winFpSpread.ActiveSheetIndex;

                // totalRow = startRowTimKiem + (NonEmptyRowCount - startRowTimKiem), which is just
                // NonEmptyRowCount. With 200 non-empty rows it is 200, so the range
                // index..index+200 always reaches the last row.
                MaxRowToFind = winFpSpread.ActiveSheet.NonEmptyRowCount - startRowTimKiem;
                totalRow = startRowTimKiem + MaxRowToFind;
                int row = 0;
                int col = 0;
                string rs;

                winFpSpread.Sheets[sheetIndex].ClearSelection();
                // ColumnLettersToIndex is 1-based: F gives 6, so the zero-based column is 5.
                int colSearch = ColumnLettersToIndex("F") - 1;
                if (WinSettings.MenuID == "100_14")
                {
                    colSearch = ColumnLettersToIndex("G") - 1;
                }
                // Start and end column are both colSearch, so only that one column is searched.
                rs = winFpSpread.Search(sheetIndex, txtKeyword.Text.Trim(), false, false, false, false, index, colSearch, index + totalRow, colSearch, ref row, ref col);
                // A row above -1 counts as a match. For example, a hit on row 10 sets index to 11,
                // so the next click searches from row 11.
                if (row > -1)
                {
                    ar = winFpSpread.Sheets[sheetIndex].Rows[row];
                    index = row + 1;
                    // Selects one row and seven columns, starting at column index 1 (column B).
                    winFpSpread.Sheets[sheetIndex].AddSelection(row, 1, 1, 7);
                    winFpSpread.SetViewportTopRow(0, row);
                }
                else
                {
                    // An index past row 3 means at least one earlier hit was shown, so the user is
                    // asked whether to start over. Yes resets to row 3 and repeats the search
                    // through the recursive call.
                    if (index > startRowTimKiem)
                    {
                        frmMessage frmMsg = new frmMessage("0459", "5", "2", "Thông báo");
                        frmMsg.ShowDialog();
                        if (frmMsg.Yes)
                        {
                            winFpSpread.Sheets[sheetIndex].ClearSelection();
                            index = startRowTimKiem;
                            btnSearch_Click(sender, e);
                        }
                    }
                    else
                    {
                        // No hit at all: the user is told, and the cursor goes back to 3.
                        frmMessage oitem = new frmMessage("0160", "3", "", "Thông báo");
                        oitem.ShowDialog();
                        this.index = 3;
                    }
                }
            }
        }

        /// <summary>
        /// Converts column letters to a 1-based column number in base 26: 'F' gives 6, and 'AB'
        /// gives 1*26 + 2 = 28. Callers subtract 1 for the spread's zero-based columns. Input is
        /// expected in uppercase A to Z; an empty string gives 0, and any other character gives a
        /// value outside that numbering.
        /// </summary>
        public static int ColumnLettersToIndex(string column)
        {
            int index = 0;
            int columnSize = column.Length;
            for (int i = 0; i < columnSize; i++)
                index += ((int)column[columnSize - i - 1] - (int)'A' + 1) * (int)Math.Pow(26, i);
            return index;
        }

        /// <summary>
        /// Linear membership test: true when irow equals any element of rowNotCheck, false for an
        /// empty array.
        /// </summary>
        public bool NotCheckType(int[] rowNotCheck, int irow)
        {

            for (int i = 0; i < rowNotCheck.Length; i++)
            {
                if (irow == rowNotCheck[i])
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Turns every column-B cell whose text is the marker 'chk' into a checkbox, on all sheets
        /// except the last two hidden ones; all such cells share one CheckBoxCellType instance. For
        /// the menu node with ID 100_7, column H from zero-based row 3 down also gets a number type
        /// with ',' as the decimal separator. An error is logged and stops the pass.
        /// </summary>
        public void CheckBoxType(FpSpread winFpSpread)
        {
            try
            {
                CheckBoxCellType o = new CheckBoxCellType();
                for (int i = 0; i < winFpSpread.Sheets.Count - 2; i++)
                {
                    // irow runs from 2 to NonEmptyRowCount - 1 and cells are read at irow - 1, so
                    // zero-based rows 1 to NonEmptyRowCount - 2 are examined.
                    for (int irow = 2; irow < winFpSpread.Sheets[i].NonEmptyRowCount; irow++)
                    {
                        if (winFpSpread.Sheets[i].Cells[irow - 1, ColumnLettersToIndex("B") - 1].Text == "chk")
                            winFpSpread.Sheets[i].Cells[irow - 1, ColumnLettersToIndex("B") - 1].CellType = o;
                        // This test reads the ID attribute of the stored menu node, not
                        // WinSettings.MenuID.
                        if (_xmlNode.Attributes["ID"].Value == "100_7" && irow > 3)
                        {
                            winFpSpread.Sheets[i].Cells[irow - 1, ColumnLettersToIndex("H") - 1].CellType = new NumberCellType { DecimalSeparator = "," };
                        }
                    }
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }

        private void frmRegistrationCatalogues_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Recomputes the tick of the parent of row indexRow, and then of each ancestor. The parent
        /// is the row above whose column D code equals this row's column E code. It is unticked,
        /// then ticked again if any row whose D code is the parent code followed by a positive
        /// number is ticked. Example: row 20 has E 'A1', row 5 has D 'A1', and row 6 has D 'A12'
        /// and is ticked, so row 5 becomes ticked and the walk continues from row 5.
        /// </summary>
        private void checkedParent(int indexRow)
        {
            try
            {
                var id = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[indexRow, ColumnLettersToIndex("E") - 1].Text;
                // The walk stops here for rows with no parent code, and when no dmconfig or
                // danhmucs are loaded.
                if (HTKKFormater.isNullString(id) || danhmucs == null || danhmucs.Count() == 0 || dmconfig == null || dmconfig.dmcfs == null || dmconfig.dmcfs.Count() == 0)
                    return;
                int stRow = 1;
                // Only rows from 2 up to the row itself are searched, so a parent must sit above
                // its children.
                for (int i = stRow + 1; i < indexRow; i++)
                {
                    var idMA = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("D") - 1].Text;
                    if (idMA == id)
                    {
                        winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Value = false;

                        for (int j = stRow + 1; j < winFpSpread.ActiveSheet.NonEmptyRowCount; j++)
                        {
                            var idTABLE = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[j, ColumnLettersToIndex("D") - 1].Text;
                            // Because this is a prefix match, deeper descendants count too. With
                            // parent 'A1', both 'A12' and 'A123' qualify, while 'A10' is skipped
                            // because its suffix is 0.
                            if (!HTKKFormater.isNullString(idTABLE) && idTABLE.Length > 1 && idTABLE.Length > idMA.Length && idTABLE.StartsWith(idMA))
                            {
                                string idTABLESub = idTABLE.Substring(idMA.Length);
                                if (HTKKFormater.IsNumber(idTABLESub) && ConvertHelpers.ToNumber(idTABLESub, ".") > 0)
                                {
                                    bool checkItem = ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[j, ColumnLettersToIndex("B") - 1].Value);
                                    if (checkItem)
                                    {
                                        winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Value = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // The recursion climbs one level per call. It ends at a row with no parent
                        // code or with no matching row above.
                        checkedParent(i);
                        break;
                    }
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }

        }

        /// <summary>
        /// Handles a checkbox click in the active sheet. In the newer format, row 1 is the
        /// select-all box: clicking it copies its value to every unlocked checkbox below, or to all
        /// rows for menu 100_7. Other clicks on 100_7 copy the value to the row's descendants and
        /// recompute its ancestors, while other menus just recompute select-all. In the old format,
        /// the first checkbox row in column B is select-all: clicking it copies down, and clicking
        /// any other column-B checkbox recomputes it.
        /// </summary>
        private void winFpSpread_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            try
            {
                // Any button click counts as an edit, even one that leaves every value as it was.
                isDataChanged = true;
                int indexHeadRow = 0;

                if (isDmNew)
                {

                    indexHeadRow = 1;
                    #region Nếu là cột chọn tất cả, thực hiện chọn các hàng phía dưới
                    if (e.Column == ColumnLettersToIndex("B") - 1 && e.Row == indexHeadRow)
                    {
                        bool value = ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[indexHeadRow, ColumnLettersToIndex("B") - 1].Value);
                        for (int irow = indexHeadRow + 1; irow < winFpSpread.ActiveSheet.NonEmptyRowCount; irow++)
                        {
                            if (WinSettings.MenuID == "100_7")
                            {
                                winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow, ColumnLettersToIndex("B") - 1].Value = value;
                            }
                            else
                            {
                                // Locked cells are rows that LoadData turned into empty text
                                // because their item is not checkable, so select-all leaves them
                                // alone.
                                if (!winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow, ColumnLettersToIndex("B") - 1].Locked)
                                {
                                    winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow, ColumnLettersToIndex("B") - 1].Value = value;
                                }
                            }
                        }
                        return;
                    }
                    #endregion
                    #region Nếu là cột chọn từng hàng, thực hiện chọn các hàng phía dưới nếu có
                    if (WinSettings.MenuID == "100_7")
                    {
                        bool value = ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[e.Row, ColumnLettersToIndex("B") - 1].Value);
                        // Column D of the clicked row is its code. Rows updated below have a D
                        // code made of that code plus a numeric suffix. The suffix must be
                        // positive unless the row's E code equals the clicked code, and code 'II1'
                        // never propagates. Example: with 'B2' clicked, 'B21' follows it, and
                        // 'B20' follows only if its E is 'B2'.
                        String agr = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[e.Row, ColumnLettersToIndex("D") - 1].Text;
                        if (!HTKKFormater.isNullString(agr))
                        {
                            for (int irow = indexHeadRow + 1; irow < winFpSpread.ActiveSheet.NonEmptyRowCount; irow++)
                            {
                                var idMA = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow, ColumnLettersToIndex("D") - 1].Text;
                                var idTABLE = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow, ColumnLettersToIndex("E") - 1].Text;
                                if (!HTKKFormater.isNullString(idMA) && idMA.Length > 1 && idMA.Length >= agr.Length && !HTKKFormater.isNullString(idTABLE) && !agr.Equals("II1") && (idTABLE.Equals(agr) || idMA.StartsWith(agr)))
                                {
                                    string idAGRSub = idMA.Substring(agr.Length);
                                    if (!HTKKFormater.isNullString(idAGRSub) && HTKKFormater.IsNumber(idAGRSub) && (ConvertHelpers.ToNumber(idAGRSub, ".") > 0 || idTABLE.Equals(agr)))
                                    {
                                        winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow, ColumnLettersToIndex("B") - 1].Value = value;
                                    }
                                }
                            }
                        }

                        // After descendants are set, ancestors are refreshed so that a parent
                        // stays ticked while any child is.
                        checkedParent(e.Row);
                    }
                    else
                    {
                        // Other menus: select-all in row 1 becomes true only if every checkbox
                        // cell below is ticked. The test compares the cell type's ToString text
                        // with 'CheckBoxCellType', and it runs whichever column was clicked.
                        bool checkAll = true;
                        for (int idDL = indexHeadRow + 1; idDL < winFpSpread.ActiveSheet.NonEmptyRowCount; idDL++)
                        {
                            if (winFpSpread.ActiveSheet.Cells[idDL, 1].CellType != null && (winFpSpread.ActiveSheet.Cells[idDL, 1].CellType).ToString() == "CheckBoxCellType")
                            {
                                bool value = Convert.ToBoolean(winFpSpread.ActiveSheet.Cells[idDL, 1].Value);
                                if (!value)
                                {
                                    checkAll = false;
                                    break;
                                }
                            }
                        }
                        winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[1, ColumnLettersToIndex("B") - 1].Value = checkAll;
                    }
                    #endregion

                }
                else
                {
                    // The old format has no fixed header row: the first row whose column B holds a
                    // checkbox is taken as select-all.
                    for (int irow = 0; irow < winFpSpread.ActiveSheet.NonEmptyRowCount; irow++)
                    {
                        if ((winFpSpread.ActiveSheet.Cells[irow, 1].CellType).ToString() == "CheckBoxCellType")
                        {
                            indexHeadRow = irow;
                            break;
                        }
                    }
                    // A click outside the header row: a column-B click re-derives select-all,
                    // which becomes false as soon as one checkbox between the header and rowCount
                    // is unticked, and true otherwise.
                    if (e.Row != indexHeadRow)
                    {
                        //cot check all
                        if (e.Column == ColumnLettersToIndex("B") - 1)
                        {
                            //neu checkall uncheck => uncheck hang 2
                            for (int irow = indexHeadRow + 1; irow < rowCount; irow++)
                            {
                                if ((winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow, ColumnLettersToIndex("B") - 1].CellType).ToString() == "CheckBoxCellType")
                                    if (!ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow, ColumnLettersToIndex("B") - 1].Value))
                                    {
                                        winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[indexHeadRow, ColumnLettersToIndex("B") - 1].Value = false;
                                        return;
                                    }
                            }
                            winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[indexHeadRow, ColumnLettersToIndex("B") - 1].Value = true;
                        }
                        return;
                    }
                    //cot check all
                    irowCheck = ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[indexHeadRow, ColumnLettersToIndex("B") - 1].Value);
                    // rowCount is refreshed only here, so the non-header branch above uses 180
                    // until the header has been clicked once.
                    rowCount = winFpSpread.ActiveSheet.NonEmptyRowCount;
                    if (e.Row == indexHeadRow && e.Column == ColumnLettersToIndex("B") - 1)
                    {
                        // Cells are addressed at irow - 1, so the writes cover the header row
                        // itself through row rowCount - 2, each set to the header's value.
                        for (int irow = indexHeadRow + 1; irow < rowCount; irow++)
                        {
                            if (ConvertHelpers.ToStringOrDefault((winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow - 1, ColumnLettersToIndex("B") - 1].CellType), "") == "CheckBoxCellType")
                                winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[irow - 1, ColumnLettersToIndex("B") - 1].Value = irowCheck;
                        }
                    }
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// Reads a cell's text by a CellID string from the data XML. GeneralFunctions.ArrayCellId
        /// splits the id into numbers; ind[1] is used as the zero-based row and ind[0] - 1 as the
        /// zero-based column. An empty id or any error gives an empty string.
        /// </summary>
        public static string GetValue(SheetView sView, string index)
        {
            string value = string.Empty;
            try
            {
                if (index.Length > 0)
                {
                    int[] ind = GeneralFunctions.ArrayCellId(index);
                    value = sView.Cells[ind[1], ind[0] - 1].Text;
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
            return value;
        }

        /// <summary>
        /// Reads the cell at a 1-based row and column; for example, (5, 2) reads Cells[4, 1]. Zero
        /// or negative arguments return an empty string.
        /// </summary>
        public static string GetValue(SheetView sView, int row, int coll)
        {
            string value = string.Empty;
            try
            {
                if (row > 0 && coll > 0)
                {
                    value = sView.Cells[row - 1, coll - 1].Text;
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
            return value;
        }

        /// <summary>
        /// Writes a tick at the cell named by a CellID, with the same row/column mapping as
        /// GetValue. The cell becomes a checkbox first, so the boolean shows as a box.
        /// </summary>
        public static void SetValue(SheetView sView, string index, bool value)
        {
            try
            {
                if (index.Length > 0)
                {
                    int[] ind = GeneralFunctions.ArrayCellId(index);
                    sView.Cells[ind[1], ind[0] - 1].CellType = new CheckBoxCellType();
                    sView.Cells[ind[1], ind[0] - 1].Value = value;
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// Same as the CellID overload, but with a 1-based row and column; non-positive arguments
        /// do nothing. LoadData passes start + j, which lands on zero-based row start + j - 1.
        /// </summary>
        public static void SetValue(SheetView sView, int row, int coll, bool value)
        {
            try
            {
                if (row > 0 && coll > 0)
                {
                    sView.Cells[row - 1, coll - 1].CellType = new CheckBoxCellType();
                    sView.Cells[row - 1, coll - 1].Value = value;
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// Saves the ticks. In the newer format, the ids of ticked items are joined as '~id1~id2~'
        /// into each dmcf.active, and the config is written to filePathSaveCf. In the old format,
        /// each sheet's template XML gets the current version and each Cell's tick as the last
        /// character of Value, and is written to filePathSave. Success clears isDataChanged and
        /// shows a message; an exception is logged and leaves isDataChanged set.
        /// </summary>
        private void btnGhi_Click(object sender, EventArgs e)
        {
            try
            {

                if (isDmNew)
                {
                    if (danhmucs == null || danhmucs.Count() == 0 || dmconfig == null || dmconfig.dmcfs == null || dmconfig.dmcfs.Count() == 0)
                        return;
                    foreach (var dmcf in dmconfig.dmcfs)
                    {
                        // Starts with '~' so every id is enclosed by separators, which lets
                        // LoadData test membership with IndexOf("~" + id + "~"). Example: ticked
                        // ids A and C give '~A~C~'.
                        var actives = "~";
                        if (!HTKKFormater.isNullString(dmcf.type))
                        {
                            for (int i = 0; i < danhmucs.Count(); i++)
                            {
                                var dmhangs = danhmucs[i];
                                // Entries with no checkbox column, type or items are skipped. Only
                                // the first catalogue of the matching type is used, because of the
                                // break below.
                                if (dmhangs == null || HTKKFormater.isNullString(dmhangs.type) || dmhangs.items == null || dmhangs.items.Count() == 0 || HTKKFormater.isNullString(dmcf.checkbox))
                                    continue;
                                if (dmcf.type.Equals(dmhangs.type))
                                {
                                    var start = ConvertHelpers.ConvertToInt(dmcf.start, 0);
                                    for (int j = 0; j < dmhangs.items.Count(); j++)
                                    {
                                        // Row start + j is 1-based, which matches the zero-based
                                        // row start + j - 1 that LoadData wrote item j to. The
                                        // danhmucs index i is used as the sheet index.
                                        var checkbox = GetValue(winFpSpread.Sheets[i], start + j, ColumnLettersToIndex(dmcf.checkbox));
                                        // Locked text cells hold an empty string and are skipped;
                                        // non-empty text must parse as a boolean.
                                        if (!string.IsNullOrEmpty(checkbox) && dmhangs.items[j] != null && !HTKKFormater.isNullString(dmhangs.items[j].id))
                                        {
                                            if (Convert.ToBoolean(checkbox))
                                            {
                                                actives += dmhangs.items[j].id + "~";
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        // If nothing is ticked, actives is just '~', and the entry keeps its
                        // previous active list.
                        if (!HTKKFormater.isNullString(actives.Replace("~", "")))
                            dmcf.active = actives;

                    }

                    var xml = dmconfig.ToXML();
                    // Removes the xsi/xsd namespace declarations added by XML serialization before
                    // the text is reloaded and saved, indented, in UTF-8.
                    xml = xml.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
                    var xmldoc = new XmlDocument();
                    xmldoc.LoadXml(xml);

                    using (var objStreamWriter = new XmlTextWriter(filePathSaveCf + "", Encoding.UTF8))
                    {
                        objStreamWriter.Formatting = Formatting.Indented;
                        xmldoc.Save(objStreamWriter);
                    }
                }
                else
                {
                    int value = 0;
                    for (int i = 0; i < this.filePathSave.Length; i++)
                    {
                        if (!String.IsNullOrEmpty(filePath[i]))
                        {
                            XmlDocument xml = new XmlDocument();
                            xml.XmlResolver = null;
                            // The old-format file is rebuilt from the template each time, not from
                            // the previous save, so every template Cell is rewritten from the
                            // spread.
                            xml.Load(filePath[i]);
                            XmlNodeList xmlList = xml.GetElementsByTagName("Sections");
                            if (xmlList != null)
                            {
                                XmlNode xmlNode = xmlList[0];
                                // The version is stored without dots, the form that
                                // convertByTashk2427 compares as a number.
                                xmlNode.Attributes["Version"].Value = HTKKConfig.VERSION.Replace(".", "");
                            }
                            xmlList = xml.GetElementsByTagName("Cell");
                            for (int j = 0; j < xmlList.Count; j++)
                            {
                                string index = xmlList[j].Attributes["CellID"].Value.ToString();
                                string str = GetValue(winFpSpread.Sheets[i], index);
                                if (!String.IsNullOrEmpty(str))
                                {
                                    // 'chk' is the marker text of a cell that never became a
                                    // checkbox, and it is saved as 0.
                                    if (str == "chk")
                                    {
                                        value = 0;
                                    }
                                    else
                                    {
                                        if (Convert.ToBoolean(str))
                                            value = 1;
                                        else
                                            value = 0;
                                    }
                                    string xmlValue = xmlList[j].Attributes["Value"].Value;
                                    // Only the last character of Value carries the tick, 0 or 1,
                                    // and the rest is kept. Cells with empty text keep the
                                    // template's value, including a final 2 that LoadData ignores.
                                    xmlList[j].Attributes["Value"].Value = xmlValue.Substring(0, xmlValue.Length - 1) + value;
                                }
                            }

                            using (var objStreamWriter = new XmlTextWriter(filePathSave[i] + "", Encoding.UTF8))
                            {
                                objStreamWriter.Formatting = Formatting.Indented;
                                xml.Save(objStreamWriter);
                            }
                        }
                    }
                }
                isDataChanged = false;
                frmMessage frmMsg = new frmMessage("0002", "3", "", "Thông báo");
                frmMsg.ShowDialog();
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion


        // Them 08/2016 nhap danh muc moi
        #region them 08/2016
        private HTKKCataloguesSheet getCatalogSheet(XmlNode xmlNodeSheet)
        {
            // Copies a Sheet element's attributes into an HTKKCataloguesSheet, with missing
            // attributes becoming empty strings. Any exception is logged and null is returned.
            try
            {
                HTKKCataloguesSheet item = new HTKKCataloguesSheet()
                {
                    ID = xmlNodeSheet.Attributes["ID"] != null ? xmlNodeSheet.Attributes["ID"].Value : "",
                    SheetName = xmlNodeSheet.Attributes["SheetName"] != null ? xmlNodeSheet.Attributes["SheetName"].Value : "",
                    Caption = xmlNodeSheet.Attributes["Caption"] != null ? xmlNodeSheet.Attributes["Caption"].Value : "",
                    Active = xmlNodeSheet.Attributes["Active"] != null ? xmlNodeSheet.Attributes["Active"].Value : "",
                    TemplateFolder = xmlNodeSheet.Attributes["TemplateFolder"] != null ? xmlNodeSheet.Attributes["TemplateFolder"].Value : "",
                    Folder = xmlNodeSheet.Attributes["Folder"] != null ? xmlNodeSheet.Attributes["Folder"].Value : "",
                    DataFile = xmlNodeSheet.Attributes["DataFile"] != null ? xmlNodeSheet.Attributes["DataFile"].Value : "",
                    InterfaceIni = xmlNodeSheet.Attributes["InterfaceIni"] != null ? xmlNodeSheet.Attributes["InterfaceIni"].Value : ""
                };
                return item;
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); return null; }
        }

        /// <summary>
        /// Builds one validity entry from a node's StartDate, InterfaceTemplate and DataFile
        /// attributes, and each child node becomes a sheet through getCatalogSheet. A null node or
        /// an exception yields null. The success flag from ConvertToDateTime is discarded.
        /// </summary>
        private HTKKCatalogues getHTKKCatalogues(XmlNode xmlMenuValidity)
        {
            if (xmlMenuValidity == null)
                return null;
            try
            {
                HTKKCatalogues item = new HTKKCatalogues();
                var startDateString = xmlMenuValidity.Attributes["StartDate"] != null ? xmlMenuValidity.Attributes["StartDate"].Value : "";
                Boolean ic;
                item.StartDate = HTKKFormater.ConvertToDateTime(startDateString, out ic);
                item.InterfaceTemplate = xmlMenuValidity.Attributes["InterfaceTemplate"] != null ? xmlMenuValidity.Attributes["InterfaceTemplate"].Value : "";
                item.DataFile = xmlMenuValidity.Attributes["DataFile"] != null ? xmlMenuValidity.Attributes["DataFile"].Value : "";
                List<HTKKCataloguesSheet> catalogSheets = new List<HTKKCataloguesSheet>();

                if (xmlMenuValidity.HasChildNodes)
                {
                    foreach (XmlNode xmlnode in xmlMenuValidity.ChildNodes)
                    {
                        HTKKCataloguesSheet sheet = getCatalogSheet(xmlnode);
                        catalogSheets.Add(sheet);
                    }
                }
                item.catalogSheets = catalogSheets;
                return item;
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); return null; }
        }

        /// <summary>
        /// Fills cbbHieuLuc from the static catalog, walking its entries from the last one
        /// enumerated to the first. With a single entry the display text is a blank; otherwise it
        /// shows the start date, or a fixed wording for start years below the threshold in the
        /// code. Keys become the combo values. An empty catalog leaves the combo as it was, and
        /// setting DataSource can raise cbbHieuLuc_SelectedIndexChanged for the first item.
        /// </summary>
        private void LoadDropHieuLuc()
        {
            try
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                Dictionary<Object, Object> cat = catalog;
                if (cat.Count > 0)
                {
                    for (int i = cat.Count - 1; i >= 0; i--)
                    {
                        var item = cat.ElementAt(i);
                        if (cat.Count == 1)
                            dict.Add(ConvertHelpers.ConvertToString(item.Key), " ");
                        else
                        {
                            if (ConvertHelpers.ConvertToInt(((HTKKCatalogues)item.Value).StartDate.ToString("yyyy"), 0) < 2007)
                            {
                                dict.Add(ConvertHelpers.ConvertToString(item.Key), "Danh mục có hiệu lực trước năm 2007");
                            }
                            else
                                dict.Add(ConvertHelpers.ConvertToString(item.Key), "Danh mục có hiệu lực từ " + ((HTKKCatalogues)item.Value).StartDate.ToString("dd/MM/yyyy"));
                        }
                    }

                    cbbHieuLuc.DataSource = new BindingSource(dict, null);
                    cbbHieuLuc.DisplayMember = "Value";
                    cbbHieuLuc.ValueMember = "Key";
                }

            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// Applies the chosen validity. It decides isDmNew, rebuilds filePath, filePathSave,
        /// filePathCf, filePathSaveCf, filePathData and excelPath from its HTKKCatalogues entry,
        /// and reloads the spread only once the user has touched a combo (countCbbHL &gt; 0).
        /// </summary>
        private void cbbHieuLuc_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var value = ((KeyValuePair<string, string>)cbbHieuLuc.SelectedItem).Key.ToString();
                hieuLuc = value;
                // The key is compared as an integer with the cutoff date written as yyyyMMdd. Keys
                // from the cutoff on switch to the newer format, except on menu 100_10.
                if (ConvertHelpers.ConvertToInt(value, 0) >= ConvertHelpers.ConvertToInt(ConvertHelpers.ConvertDateTimeToStr(ConvertHelpers.ConvertToDateTime("01/10/2019", "dd/MM/yyyy"), "yyyyMMdd"), 0))
                {
                    // Cleared so that only this validity's item files are loaded.
                    filePathData.Clear();
                    if (WinSettings.MenuID == "100_10")
                        this.isDmNew = false;
                    else
                        this.isDmNew = true;
                }
                else
                    this.isDmNew = false;


                if (catalog.TryGetValue(value, out var oCatalog))
                {
                    var item = (HTKKCatalogues)oCatalog;
                    if (item != null)
                    {
                        filePathSaveCf = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + item.DataFile;
                        if (WinSettings.MenuID == "100_14")
                            filePathCf = "../InterfaceIni/GIA_TINH/" + item.DataFile;
                        else
                            filePathCf = "../InterfaceIni/" + item.DataFile;
                        // Slots follow the order of the validity's sheets, and only two fit the
                        // two-slot arrays.
                        for (int i = 0; i < item.catalogSheets.Count; i++)
                        {
                            filePath[i] = item.catalogSheets[i].InterfaceIni;
                            filePathSave[i] = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + item.catalogSheets[i].DataFile + ".xml";
                            if (isDmNew)
                            {
                                var filePathDataItem = filePath[i];
                                if (WinSettings.MenuID == "100_14")
                                {
                                    if (string.IsNullOrEmpty(maTinh))
                                    {
                                        // For menu 100_14, the item file name gets
                                        // '_<code>_<ddMMyyyy>' before '.xml', where code is maTinh
                                        // or the first three characters of maCQTCapCuc. For
                                        // example, 'X.xml' with code T becomes 'X_T_<start as
                                        // ddMMyyyy>.xml'. Replace affects every '.xml' in the
                                        // path.
                                        filePathDataItem = filePathDataItem.Replace(".xml", "_" + WinSettings.HTKKHeaderInfo.maCQTCapCuc.Substring(0, 3) + "_" + ConvertHelpers.ConvertDateTimeToStr(item.StartDate, "ddMMyyyy") + ".xml");
                                    }
                                    else
                                    {
                                        filePathDataItem = filePathDataItem.Replace(".xml", "_" + maTinh + "_" + ConvertHelpers.ConvertDateTimeToStr(item.StartDate, "ddMMyyyy") + ".xml");
                                    }
                                }
                                filePathData.Add(filePathDataItem);
                            }
                        }
                        excelPath = item.InterfaceTemplate;
                        // Before any combo interaction, which is the constructor path, nothing
                        // reloads here, because the constructor calls ReLoadForm itself.
                        if (countCbbHL > 0)
                        {
                            // An external progress indicator is started during the reload if the
                            // executable exists in the working folder. Every process of that name
                            // is killed afterwards, whether or not one was started here.
                            if (File.Exists("ProgressIndicatorTest.exe"))
                                Process.Start("ProgressIndicatorTest.exe");

                            this.ReLoadForm();
                        }
                        var lstPro = Process.GetProcessesByName("ProgressIndicatorTest");
                        for (int ipro = 0; ipro < lstPro.Length; ipro++)
                        {
                            var pro = lstPro[ipro];
                            pro.Kill();
                        }
                        this.ActiveControl = winFpSpread;
                        winFpSpread.Focus();
                    }
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }

        }

        /// <summary>
        /// Hands the form to FormProcess.SetConfigForProgcessBar on every resize.
        /// </summary>
        private void frmRegistrationCatalogues_Resize(object sender, EventArgs e)
        {
            FormProcess.SetConfigForProgcessBar(this);
        }




        /// <summary>
        /// Records that the user has opened the validity combo; after this, a selection change
        /// reloads the spread.
        /// </summary>
        private void cbbHieuLuc_Click(object sender, EventArgs e)
        {
            countCbbHL++;
        }

        /// <summary>
        /// After closing, resets the shared WinSettings.ToKhaiInfo and TTPeriodInfo and asks
        /// FormProcess to reload the systems form.
        /// </summary>
        private void frmRegistrationCatalogues_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                WinSettings.ToKhaiInfo = new HTKKCMCToKhaiInfo();
                WinSettings.TTPeriodInfo = new HTKKPeriodInfo();
                FormProcess.ReLoadfrmSystems();
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }

        private void winFpSpread_SheetTabClick(object sender, SheetTabClickEventArgs e)
        {
            // A different sheet restarts the search from row 3; the remembered keyword is kept.
            index = 3;
        }

        #endregion

        /// <summary>
        /// On close with unsaved changes, Yes saves (a failed save keeps the form open), No
        /// discards, and Cancel keeps the form open.
        /// </summary>
        private void frmRegistrationCatalogues_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (isDataChanged)
            {
                frmMessage frmMsg = new frmMessage("0013", "6", "2", "Cảnh báo");
                frmMsg.ShowDialog();
                if (frmMsg.Yes)
                {
                    btnGhi_Click(sender, e);
                    // A failed save leaves isDataChanged set, and the form stays open.
                    if (isDataChanged)
                        e.Cancel = true;
                }
                else
                {
                    if (frmMsg.Cancel)
                    {
                        e.Cancel = true;
                        frmMsg.Hide();
                    }
                    else
                    {
                        isDataChanged = false;
                    }
                }
            }
        }

        /// <summary>
        /// Upgrades an old-format save whose Sections Version is empty or below 418. The template
        /// at pathTmp is taken as the new layout, values from the save are copied into it, and the
        /// result overwrites pathData. Saves at 418 or above are left untouched.
        /// </summary>
        private void convertByTashk2427(string pathData, string pathTmp)
        {
            try
            {
                XmlDocument xmlData = new XmlDocument();
                xmlData.XmlResolver = null;
                xmlData.Load(pathData);
                XmlNodeList xmlList = xmlData.GetElementsByTagName("Sections");
                if (xmlList != null)
                {
                    XmlNode xmlNode = xmlList[0];
                    string sVersion = xmlNode.Attributes["Version"].Value;
                    if (HTKKFormater.isNullString(sVersion) || ConvertHelpers.ToNumber(sVersion, ".") < 418)
                    {
                        xmlNode.Attributes["Version"].Value = HTKKConfig.VERSION.Replace(".", "");
                        XmlDocument xmlTmp = new XmlDocument();
                        xmlTmp.XmlResolver = null;
                        xmlTmp.Load(pathTmp);
                        XmlNodeList xmlTmpList = xmlTmp.GetElementsByTagName("Cell");
                        for (int j = 0; j < xmlTmpList.Count; j++)
                        {
                            var cellTmpNode = xmlTmpList[j];
                            var cellId = cellTmpNode.Attributes["CellID"].Value;
                            // Only CellIDs containing an underscore are mapped; the others keep
                            // the template's value.
                            if (cellId.IndexOf("_") == -1)
                                continue;
                            var arrIndex = cellId.Split('_');
                            XmlNodeList datas = null;
                            // The mapping depends on the number after the underscore. 33 and above
                            // takes the saved cell two numbers lower (X_35 from X_33); 29 and
                            // below takes the same id; 30 and 31 have '###0###1' replaced by
                            // '###0###0'; and 32 keeps the template value.
                            if (ConvertHelpers.ToNumber(arrIndex[1], ".") >= 33)
                            {
                                datas = xmlData.SelectNodes("/Sections/Section/Cells/Cell[@CellID='" + arrIndex[0] + "_" + (ConvertHelpers.ToNumber(arrIndex[1], ".") - 2) + "']");
                            }
                            else if (ConvertHelpers.ToNumber(arrIndex[1], ".") <= 29)
                            {
                                datas = xmlData.SelectNodes("/Sections/Section/Cells/Cell[@CellID='" + cellId + "']");
                            }
                            else if (ConvertHelpers.ToNumber(arrIndex[1], ".") == 30 || ConvertHelpers.ToNumber(arrIndex[1], ".") == 31)
                            {
                                cellTmpNode.Attributes["Value"].Value = cellTmpNode.Attributes["Value"].Value.Replace("###0###1", "###0###0");
                            }
                            if (datas != null)
                            {
                                var dataNode = datas[0];
                                // A missing or empty saved cell leaves the template value in
                                // place.
                                if (dataNode == null) continue;
                                var dataValue = dataNode.Attributes["Value"].Value;
                                if (!HTKKFormater.isNullString(dataValue))
                                {
                                    cellTmpNode.Attributes["Value"].Value = dataValue;
                                }
                            }
                        }

                        // The rebuilt template replaces the save file, so LoadData then reads it
                        // in the new layout.
                        using (var objStreamWriter = new XmlTextWriter(pathData + "", Encoding.UTF8))
                        {
                            objStreamWriter.Formatting = Formatting.Indented;
                            xmlTmp.Save(objStreamWriter);
                        }
                    }
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }
        /// <summary>
        /// Enter in the keyword box runs the same search as the button; errors are logged and
        /// rethrown.
        /// </summary>
        private void txtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    btnSearch_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Maps the chosen province name to its code through dicTinhTP and, for a real province,
        /// re-reads the validities for it. The placeholder clears maTinh but does not reload.
        /// countCbbHL is raised first, so any cbbHieuLuc_SelectedIndexChanged raised inside
        /// SetDataFile reloads the spread.
        /// </summary>
        private void cbbTinh_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var ten_tinh = cbbTinh.Text.Trim();
                if (ten_tinh == "Chọn tỉnh")
                {
                    maTinh = "";
                }
                else
                {
                    // For a name not in the dictionary, FirstOrDefault returns a default pair,
                    // which leaves maTinh null.
                    var data = HTKKWinDictionaryDiaDanh.dicTinhTP.FirstOrDefault(x => x.Key == ten_tinh);
                    maTinh = data.Value;
                }
                if (cbbTinh.SelectedIndex > 0)
                {
                    countCbbHL++;
                    SetDataFile();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Reads the validity definitions and rebuilds catalog, the path arrays, excelPath and
        /// filePathData, then fills cbbHieuLuc and selects the validity that applies now. Menu
        /// 100_14 reads the Map for the province code from HieuLucBangGia.xml in the working
        /// folder; other menus read the menu node. Sheet elements are processed in document order,
        /// so when several validities have already started, the later one's paths win.
        /// </summary>
        private void SetDataFile()
        {
            try
            {
                string mX = "";
                // The first three characters of maCQTCapCuc serve as the default province code.
                if (string.IsNullOrEmpty(maTinh))
                    mX = WinSettings.HTKKHeaderInfo.maCQTCapCuc.Substring(0, 3);
                else
                    mX = maTinh;

                XmlDocument xmlMenuValidity = new XmlDocument();
                if (WinSettings.MenuID == "100_14")
                {
                    var xmlHL = new XmlDocument();
                    xmlHL.XmlResolver = null;
                    xmlHL.Load("HieuLucBangGia.xml");
                    var nodeHL = xmlHL.SelectNodes("/Root/Map");
                    foreach (XmlNode xItems in nodeHL)
                    {
                        // If no Map has this ID, the document stays empty, no Sheet elements are
                        // found, catalog ends up empty, and cbbHieuLuc is not rebound.
                        if (xItems.Attributes["ID"].Value == mX)
                        {
                            xmlMenuValidity.LoadXml(xItems.OuterXml);
                            break;
                        }
                    }

                }
                else
                {
                    xmlMenuValidity.LoadXml(_xmlNode.OuterXml);
                }

                elemList = xmlMenuValidity.GetElementsByTagName("Sheet");

                var catId = "";
                // A fresh dictionary replaces the static one, dropping entries from a previous
                // province or menu.
                catalog = new Dictionary<Object, Object>();
                isDmNew = false;
                filePathData.Clear();

                for (int i = 0; i < elemList.Count; i++)
                {
                    
                    var startDateString = elemList[i].ParentNode.Attributes["StartDate"] != null ? elemList[i].ParentNode.Attributes["StartDate"].Value : "";
                    // Menu 100_13 skips validities that start before the cutoff, so they never
                    // appear in cbbHieuLuc. ParseExact throws on a missing StartDate, which ends
                    // the method in the logged catch.
                    if (WinSettings.MenuID == "100_13" && DateTime.ParseExact(startDateString, "dd/MM/yyyy", CultureInfo.InvariantCulture) < (DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.InvariantCulture)))
                    {
                        continue;
                    }

                    var startDate = HTKKFormater.FormatStringToDateNumberBegin(startDateString).ToString() ;
                    HTKKCatalogues item = getHTKKCatalogues(elemList[i].ParentNode);
                    // All Sheet elements under one validity produce the same key and the same
                    // parent node.
                    HTKKFile.AddOrUpdate(catalog, startDate, item);

                    // Only validities that have already started fill the paths. The Sheet ID
                    // attribute picks the slot: ID 1 goes to slot 0 and ID 2 to slot 1.
                    if (DateTime.Now >= DateTime.ParseExact(elemList[i].ParentNode.Attributes["StartDate"].Value, "dd/MM/yyyy", CultureInfo.InvariantCulture))
                    {
                        filePath[ConvertHelpers.ConvertToInt(elemList[i].Attributes["ID"].Value, 0) - 1] = elemList[i].Attributes["InterfaceIni"] != null ? elemList[i].Attributes["InterfaceIni"].Value : "";
                        filePathSave[ConvertHelpers.ConvertToInt(elemList[i].Attributes["ID"].Value, 0) - 1] = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + (elemList[i].Attributes["DataFile"] != null ? elemList[i].Attributes["DataFile"].Value : "") + ".xml";
                        excelPath = elemList[i].ParentNode.Attributes["InterfaceTemplate"] != null ? elemList[i].ParentNode.Attributes["InterfaceTemplate"].Value : "";
                        // catId keeps the last started validity so it can be preselected below.
                        catId = elemList[i].ParentNode.Attributes["StartDate"] != null ? elemList[i].ParentNode.Attributes["StartDate"].Value : "";
                        catId = HTKKFormater.FormatStringToDateNumberBegin(catId).ToString();
                        if (WinSettings.MenuID != "100_10")
                        {
                            // Newer-format paths are set only when both the current time and the
                            // validity start are on or after the cutoff.
                            if (DateTime.Now >= DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.InvariantCulture) && DateTime.ParseExact(elemList[i].ParentNode.Attributes["StartDate"].Value, "dd/MM/yyyy", CultureInfo.InvariantCulture) >= DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.InvariantCulture))
                            {
                                this.filePathSaveCf = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + (elemList[i].ParentNode.Attributes["DataFile"] != null ? elemList[i].ParentNode.Attributes["DataFile"].Value : "");
                                this.filePathCf = "../InterfaceIni/" + WinSettings.HTKKHeaderInfo.mst + "/" + (elemList[i].ParentNode.Attributes["DataFile"] != null ? elemList[i].ParentNode.Attributes["DataFile"].Value : "");
                                var filePathDataItem = elemList[i].Attributes["InterfaceIni"] != null ? elemList[i].Attributes["InterfaceIni"].Value : "";
                                if (WinSettings.MenuID == "100_14")
                                {
                                    // Removing '/' from a dd/MM/yyyy StartDate gives the same
                                    // ddMMyyyy suffix that cbbHieuLuc_SelectedIndexChanged builds.
                                    filePathDataItem = filePathDataItem.Replace(".xml", "_" + mX + "_" + elemList[i].ParentNode.Attributes["StartDate"].Value.Replace("/", "") + ".xml");
                                    this.filePathCf = "../InterfaceIni/" + WinSettings.HTKKHeaderInfo.mst + "/" + (elemList[i].ParentNode.Attributes["DataFile"] != null ? "GIA_TINH/" + elemList[i].ParentNode.Attributes["DataFile"].Value : "");
                                }
                                this.filePathData.Add(filePathDataItem);
                                this.isDmNew = true;
                            }
                        }
                    }
                }
                LoadDropHieuLuc();

                int cbbIndex = 0;
                // Picks the last item whose key equals catId, or index 0 if none does, for example
                // when no validity has started yet.
                for (int i = 0; i < cbbHieuLuc.Items.Count; i++)
                {
                    string str = ((KeyValuePair<string, string>)cbbHieuLuc.Items[i]).Key.ToString();
                    if (str.Equals(catId))
                    {
                        cbbIndex = i;
                    }
                }
                // The index is assigned only when it differs. The resulting
                // cbbHieuLuc_SelectedIndexChanged reloads the spread only if countCbbHL is
                // positive.
                if (cbbHieuLuc.SelectedIndex != cbbIndex)
                    cbbHieuLuc.SelectedIndex = cbbIndex;
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// Fills the sheets with data. In the newer format, each filePathData entry i is loaded
        /// with the dmconfig into sheet i: rows are inserted from the config's start row, each
        /// item's configured fields are written into their columns, and ticks come from the active
        /// list. In the old format, each sheet's saved XML, upgraded first by convertByTashk2427,
        /// or else its template, is loaded, and each CellID is ticked from the last character of
        /// its Value.
        /// </summary>
        public void LoadData()
        {
            winFpSpread.ActiveSheet.AutoCalculation = false;
            winFpSpread.SuspendLayout();
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                bool check = true;
                int indexHeadRow = 0;
                Font boldFont = new Font("Tahoma", 8f, FontStyle.Bold);
                TextCellType textCellType = new TextCellType();
                if (isDmNew)
                {
                    // Rebuilt on each load, so btnGhi_Click sees only the current validity's
                    // catalogues.
                    danhmucs.Clear();
                    for (int i = 0; i < filePathData.Count(); i++)
                    {
                        HTKKSerializer.Serializer serializer = new HTKKSerializer.Serializer();
                        string content;
                        // The saved config in DataFiles takes precedence over the shipped one, and
                        // it is read again for every item file.
                        string pathCf = filePathSaveCf;
                        if (!File.Exists(pathCf))
                            pathCf = filePathCf;
                        if (File.Exists(pathCf))
                        {
                            content = File.ReadAllText(pathCf);
                            dmconfig = serializer.Deserialize<HTKKDanhmuc.dmconfig>(content);
                        }
                        HTKKDanhmuc.danhmuc dm = null;
                        if (File.Exists(filePathData[i]))
                        {
                            content = File.ReadAllText(filePathData[i]);
                            dm = serializer.Deserialize<HTKKDanhmuc.danhmuc>(content);
                        }
                        // A file without items, or a missing config, leaves the sheet as the
                        // template shows it and is not added to danhmucs.
                        if (dm != null && dm.items.Count() > 0 && dmconfig != null && dmconfig.dmcfs.Count() > 0)
                        {
                            danhmucs.Add(dm);
                            List<HTKKDanhmuc.item> items = dm.items;
                            HTKKDanhmuc.dmcf cf = null;
                            foreach (HTKKDanhmuc.dmcf dmcf in dmconfig.dmcfs)
                            {
                                if (!HTKKFormater.isNullString(dmcf.type) && dmcf.type.Equals(dm.type))
                                {
                                    cf = dmcf;
                                    break;
                                }
                            }
                            if (cf == null || cf.cells == null || cf.cells.Count() == 0)
                                continue;
                            int start = ConvertHelpers.ConvertToInt(cf.start, 0);
                            if (!HTKKFormater.isNullString(cf.checkbox))
                            {
                                // The checkbox column's cell on zero-based row start - 1, where
                                // item 0 is written, becomes an unlocked checkbox before rows are
                                // inserted.
                                winFpSpread.Sheets[i].Cells[start - 1, ColumnLettersToIndex(cf.checkbox) - 1].CellType = new CheckBoxCellType();
                                winFpSpread.Sheets[i].Cells[start - 1, ColumnLettersToIndex(cf.checkbox) - 1].Locked = false;
                            }
                            // The row count passed is the number of items minus 1; item j goes to
                            // zero-based row start + j - 1.
                            WinSpreadProcess.InsertTableRows(winFpSpread.Sheets[i], start, -1, start, -1, dm.items.Count() - 1, -1);
                            // With no saved active list, the select-all box on zero-based row 1
                            // starts ticked, and so do the checkable items below.
                            if (HTKKFormater.isNullString(cf.active))
                                SetValue(winFpSpread.Sheets[i], 2, ColumnLettersToIndex(cf.checkbox), true);
                            for (int j = 0; j < items.Count(); j++)
                            {
                                HTKKDanhmuc.item item = items[j];
                                bool isCheck = false;
                                bool isBold = false;
                                if (!HTKKFormater.isNullString(item.bold) && Convert.ToBoolean(item.bold))
                                    isBold = true;
                                if (!HTKKFormater.isNullString(item.check) && Convert.ToBoolean(item.check))
                                    isCheck = true;
                                if (!HTKKFormater.isNullString(cf.checkbox))
                                {
                                    // Items not flagged as check become locked, empty text cells,
                                    // except on menu 100_7. Select-all therefore skips them, and
                                    // btnGhi_Click reads no value for them.
                                    if (!isCheck && WinSettings.MenuID != "100_7")
                                    {
                                        winFpSpread.Sheets[i].Cells[start + j - 1, ColumnLettersToIndex(cf.checkbox) - 1].CellType = textCellType;
                                        winFpSpread.Sheets[i].Cells[start + j - 1, ColumnLettersToIndex(cf.checkbox) - 1].Locked = true;
                                        winFpSpread.Sheets[i].Cells[start + j - 1, ColumnLettersToIndex(cf.checkbox) - 1].Text = "";
                                    }
                                    else
                                    {
                                        if (!HTKKFormater.isNullString(cf.active))
                                        {
                                            // An item is ticked only if its id appears between '~'
                                            // separators in the saved list; otherwise its cell
                                            // keeps its inserted state.
                                            if (cf.active.IndexOf("~" + item.id + "~") > -1)
                                                SetValue(winFpSpread.Sheets[i], start + j, ColumnLettersToIndex(cf.checkbox), true);
                                        }
                                        else
                                        {
                                            SetValue(winFpSpread.Sheets[i], start + j, ColumnLettersToIndex(cf.checkbox), check);
                                        }
                                    }
                                }
                                string longestValue = "";
                                foreach (HTKKDanhmuc.cell cell in cf.cells)
                                {
                                    string cellValue = "";
                                    // Each configured cell names an item property. Its value is
                                    // found by reflection and written as text, or left empty when
                                    // the property is null or no property has that name.
                                    foreach (PropertyInfo property in typeof(HTKKDanhmuc.item).GetProperties())
                                    {
                                        if (cell.field.Equals(property.Name))
                                        {
                                            if (property.GetValue(item, null) != null)
                                                cellValue = property.GetValue(item, null).ToString();
                                            break;
                                        }
                                    }
                                    if (!HTKKFormater.isNullString(cellValue) && cellValue.Length > longestValue.Length)
                                    {
                                        longestValue = cellValue;
                                    }
                                    // ctltype '16' gets a number cell with '.' as the thousands
                                    // separator, ',' as the decimal separator and no decimals.
                                    // DANH_MUC_TTDB shows one decimal, and the '.' in its value
                                    // become ','; for example, '1.5' is written as '1,5'.
                                    if (!HTKKFormater.isNullString(cell.ctltype) && cell.ctltype.Equals("16"))
                                    {
                                        NumberCellType numberCellType = new NumberCellType();
                                        numberCellType.ShowSeparator = true;
                                        numberCellType.NegativeFormat = default(NegativeFormat);
                                        numberCellType.DecimalPlaces = 0;
                                        numberCellType.DecimalSeparator = ",";
                                        numberCellType.Separator = ".";
                                        if (cf.type == "DANH_MUC_TTDB")
                                        {
                                            numberCellType.DecimalPlaces = 1;
                                        }
                                        winFpSpread.Sheets[i].Cells[start + j - 1, ColumnLettersToIndex(cell.col) - 1].CellType = numberCellType;
                                        winFpSpread.Sheets[i].Cells[start + j - 1, ColumnLettersToIndex(cell.col) - 1].Value = cellValue;
                                        if (cf.type == "DANH_MUC_TTDB")
                                        {
                                            winFpSpread.Sheets[i].Cells[start + j - 1, ColumnLettersToIndex(cell.col) - 1].Value = cellValue.Replace(".", ",");
                                        }
                                    }
                                    else
                                        winFpSpread.Sheets[i].Cells[start + j - 1, ColumnLettersToIndex(cell.col) - 1].Value = cellValue;
                                    if (isBold)
                                    {
                                        winFpSpread.Sheets[i].Cells[start + j - 1, ColumnLettersToIndex(cell.col) - 1].Font = boldFont;
                                    }
                                }
                                // Rows with any value longer than 30 characters are made taller:
                                // height = preferred + (preferred / current) * 5. For example,
                                // preferred 40 and current 20 give ratio 2 and height 50.
                                if (longestValue.Length > 30)
                                {
                                    FarPoint.Win.Spread.Row row = winFpSpread.Sheets[i].Rows[start + j - 1];
                                    float height = row.GetPreferredHeight();
                                    float ratio = height / row.Height;
                                    height += ratio * 5f;
                                    row.Height = height;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The header row is found on the active sheet, and the same row index is used
                    // for every sheet.
                    for (int irow = 0; irow < winFpSpread.ActiveSheet.NonEmptyRowCount; irow++)
                    {
                        if ((winFpSpread.ActiveSheet.Cells[irow, 1].CellType).ToString() == "CheckBoxCellType")
                        {
                            indexHeadRow = irow;
                            break;
                        }
                    }
                    for (int i = 0; i < filePath.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(filePath[i]))
                        {
                            // Menu 100_10 saves are loaded as they are; other menus' saves are
                            // first upgraded from the template when their Version is old.
                            if (File.Exists(filePathSave[i]))
                            {
                                if (WinSettings.MenuID != "100_10")
                                    convertByTashk2427(filePathSave[i], filePath[i]);
                                xml.Load(filePathSave[i]);
                            }
                            else
                                xml.Load(filePath[i]);
                            // Select-all starts ticked and is unticked below as soon as any cell
                            // is saved as 0.
                            winFpSpread.Sheets[i].Cells[indexHeadRow, ColumnLettersToIndex("B") - 1].Value = true;
                            XmlNodeList xmlList = xml.GetElementsByTagName("Cell");
                            for (int j = 0; j < xmlList.Count; j++)
                            {
                                string value = xmlList[j].Attributes["Value"].Value;
                                string cellId = xmlList[j].Attributes["CellID"].Value.ToString();
                                // The last character of Value decides the tick: 1 ticks, 0
                                // unticks, and 2 leaves the cell untouched. Any other character
                                // reuses the previous cell's check value.
                                value = value.Substring(value.Length - 1, 1);
                                if (value != "2")
                                {
                                    if (value == "1")
                                        check = true;
                                    else if (value == "0")
                                    {
                                        check = false;
                                        winFpSpread.Sheets[i].Cells[indexHeadRow, ColumnLettersToIndex("B") - 1].Value = false;
                                    }
                                    SetValue(winFpSpread.Sheets[i], cellId, check);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex); }
            // This call sits outside the try, so layout resumes even after a logged error.
            winFpSpread.ResumeLayout();
        }
    }
}

/*
 * Static helpers that move data between declaration forms and FarPoint Spread sheets, and set up
 * those sheets and the Spread control. Cells are addressed either by names such as "C_2" (column
 * letters, underscore, 1-based row) or by numeric "column_row" pairs, which are converted to
 * zero-based Spread indexes. Header values come from an XML map of header property to cell, stored
 * values come as per-row lists of key/value pairs, and tax code characters are laid one per cell
 * along row 2. GetDataFromExcelFile reads rows back from the active sheet until a marker in a flag
 * column, and returns the row values plus the row where a following call should start. Most
 * methods catch every exception and pass it to HTKKFile.Log, so callers get a partial result, null
 * or an empty string instead of an exception; StartForm and InsertDataRows have no such catch.
 */
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// Class dùng chung cho tờ khai
    /// </summary>
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Mở form xử lý
        /// </summary>
        /// <param name="form"></param>
        public static void StartForm(ProgressForm form)
        {
            // ShowDialog blocks until the progress form closes; its result decides which message,
            // if any, is shown.
            DialogResult dr = form.ShowDialog();

            // An OK or any other result besides Cancel and Abort returns silently.
            if (dr == DialogResult.Cancel)
                MessageBox.Show("Operation has been cancelled");

            // On Abort the form is expected to have a Result whose Error holds the exception; its
            // message is shown under an "Exception:" line.
            if (dr == DialogResult.Abort)
                MessageBox.Show("Exception:" + Environment.NewLine + form.Result.Error.Message);
        }

        #region Process Spread
        /// <summary>
        /// Wins the set data header.
        /// </summary>
        /// <param name="sView">The s view.</param>
        /// <param name="headerInfo">The header info.</param>
        /// <param name="xmlConfigHeader">The XML config header.</param>
        /// <param name="dataFile">The data file.</param>
        public static void WinSetDataHeader(FarPoint.Win.Spread.SheetView sView, HTKKHeaderInfo headerInfo, XmlDocument xmlConfigHeader, string dataFile)
        {
            try
            {
                // Only Cells nodes whose DataFile attribute equals dataFile are selected, and only
                // the first of them is used below.
                XmlNodeList xnL = xmlConfigHeader.SelectNodes("/Sections/Section/Cells[@DataFile='" + dataFile + "']");

                // When no section matches, the sheet is left untouched and no error is logged.
                if (xnL != null && xnL.Count > 0)
                {
                    // Each child node maps one header property to one cell through its
                    // PropertyInfo and CellID attributes.
                    XmlNodeList listNode = xnL[0].ChildNodes;

                    foreach (XmlNode node in listNode)
                    {
                        // A child without PropertyInfo or CellID throws here; the catch logs it
                        // and the remaining children are not written.
                        string propertyInfo = node.Attributes["PropertyInfo"].Value;
                        string cellIndex = node.Attributes["CellID"].Value;
                        // The property value is read from headerInfo by name and turned to text; a
                        // null property value throws on ToString and also stops the loop.
                        string value = HTKKProperty.GetPropertyValue(headerInfo, propertyInfo).ToString();
                        WinSetValue(sView, cellIndex, value);
                    }
                }
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Spreads a tax code one character per cell along row 2, starting at column C, using named
        /// cells through WinSetValue. A 10-character code fills C to L; any other length uses a
        /// 13-cell layout that skips column M and continues at N, O and P. A code of other length
        /// than 10 but shorter than 13 throws when the loop runs past its last character; the cells
        /// written so far stay filled and the error is logged.
        /// </summary>
        public static void WinSetDataMaSoThue(FarPoint.Win.Spread.SheetView sView, string maSoThue)
        {
            try
            {
                // A null or empty code leaves the sheet unchanged.
                if (!string.IsNullOrEmpty(maSoThue))
                {
                    char[] mstArray = maSoThue.ToCharArray();
                    string[] arrPos = new string[] { };

                    // Example: "0123456789" fills C_2 with "0" through L_2 with "9".
                    if (mstArray.Length == 10)
                    {
                        arrPos = new string[] { "C_2", "D_2", "E_2", "F_2", "G_2", "H_2", "I_2", "J_2", "K_2", "L_2" };
                    }
                    else
                    {
                        // Column M is left out of the 13-cell layout, so characters 11 to 13 land
                        // in N, O and P.
                        arrPos = new string[] { "C_2", "D_2", "E_2", "F_2", "G_2", "H_2", "I_2", "J_2", "K_2", "L_2", "N_2", "O_2", "P_2" };
                    }

                    // The loop runs over the cell list, not the code, so it needs at least as many
                    // characters as cells.
                    for (int i = 0; i < arrPos.Length; i++)
                    {
                        WinSetValue(sView, arrPos[i], mstArray[i].ToString());
                    }
                }
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Đưa dữ liệu vào văn bản
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="cellIndex"></param>
        /// <param name="value"></param>
        public static void WinSetValue(FarPoint.Win.Spread.SheetView sView, string cellIndex, string value)
        {
            try
            {
                // cellIndex has the form letters, underscore, 1-based row, e.g. "C_2"; anything
                // that does not split into exactly two parts is ignored without a log entry.
                string[] arrPos = cellIndex.Split('_');

                // A name with no underscore or with more than one is skipped.
                if (arrPos.Length == 2)
                {
                    // int.Parse throws on a non-numeric row part; the catch logs it and nothing is
                    // written. Row "2" becomes zero-based index 1.
                    int rowPos = int.Parse(arrPos[1]) - 1;
                    // The column letters go through HTKKFile.ColumnLettersToIndex and the -1 makes
                    // the result zero-based, so "C_2" lands on the same cell FillMstHeader
                    // addresses as [1, 2].
                    int colPos = HTKKFile.ColumnLettersToIndex(arrPos[0]) - 1;
                    if (rowPos >= 0 & colPos >= 0)
                    {
                        sView.Cells[rowPos, colPos].Value = value;
                    }
                }
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Sets the value by index.
        /// </summary>
        /// <param name="sView">The s view.</param>
        /// <param name="cellIndex">Index of the cell.</param>
        /// <param name="value">The value.</param>
        public static void WinSetValueByIndex(FarPoint.Win.Spread.SheetView sView, string cellIndex, string value)
        {
            try
            {
                // Same as WinSetValue, but both parts are numbers in the order column then row,
                // e.g. "3_2".
                string[] arrPos = cellIndex.Split('_');

                if (arrPos.Length == 2)
                {
                    int rowPos = int.Parse(arrPos[1]) - 1;
                    // The column number is 1-based, so "3_2" writes to zero-based cell [1, 2].
                    int colPos = int.Parse(arrPos[0]) - 1;
                    if (rowPos >= 0 & colPos >= 0)
                    {
                        sView.Cells[rowPos, colPos].Value = value;
                    }
                }
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Đưa dữ liệu MST vào Spread theo từng biểu
        /// </summary>
        /// <param name="sView">The s view.</param>
        /// <param name="value">The value.</param>
        public static void FillMstHeader(FarPoint.Win.Spread.SheetView sView, string value)
        {
            try
            {
                /// biến viết tắt mã số thuế.
                char[] arrChar = value.ToCharArray();

                /// độ lớn của mã số thuế .
                int SoKyTu = arrChar.Length;

                // Row 1 (the second sheet row), columns 2 to 15, is cleared first, so a shorter
                // code or one of other length leaves no characters from an earlier code.
                for (int col = 2; col < 16; col++)
                {
                    sView.Cells[1, col].Value = "";
                }

                // Only lengths 10 and 13 are written; for any other length the row stays cleared.
                // Values are stored as char, not string.
                if (SoKyTu == 10)
                {
                    sView.Cells[1, 2].Value = arrChar[0];
                    sView.Cells[1, 3].Value = arrChar[1];
                    sView.Cells[1, 4].Value = arrChar[2];
                    sView.Cells[1, 5].Value = arrChar[3];
                    sView.Cells[1, 6].Value = arrChar[4];
                    sView.Cells[1, 7].Value = arrChar[5];
                    sView.Cells[1, 8].Value = arrChar[6];
                    sView.Cells[1, 9].Value = arrChar[7];
                    sView.Cells[1, 10].Value = arrChar[8];
                    sView.Cells[1, 11].Value = arrChar[9];
                }

                // The 13-character layout writes the first ten characters like the 10-character
                // one.
                if (SoKyTu == 13)
                {
                    sView.Cells[1, 2].Value = arrChar[0];
                    sView.Cells[1, 3].Value = arrChar[1];
                    sView.Cells[1, 4].Value = arrChar[2];
                    sView.Cells[1, 5].Value = arrChar[3];
                    sView.Cells[1, 6].Value = arrChar[4];
                    sView.Cells[1, 7].Value = arrChar[5];
                    sView.Cells[1, 8].Value = arrChar[6];
                    sView.Cells[1, 9].Value = arrChar[7];
                    sView.Cells[1, 10].Value = arrChar[8];
                    sView.Cells[1, 11].Value = arrChar[9];

                    // Column 12 is skipped, so characters 11 to 13 go to columns 13 to 15,
                    // matching N, O and P in WinSetDataMaSoThue.
                    sView.Cells[1, 13].Value = arrChar[10];
                    sView.Cells[1, 14].Value = arrChar[11];
                    sView.Cells[1, 15].Value = arrChar[12];
                }
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Đưa dữ liệu từ db vào spread
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="sheetInfo"></param>
        /// <param name="dictData"></param>
        public static void WinSetValueToSpread(FarPoint.Win.Spread.SheetView sView, HTKKSheetInfo sheetInfo, Dictionary<string, List<DictInfo>> dictData)
        {
            try
            {
                // With null or empty data nothing is written, but the row and column counts are
                // still trimmed at the end.
                if (dictData != null && dictData.Count > 0)
                {
                    /// nếu là biểu mẫu động
                    if (sheetInfo.DynamicData == "0")
                    {
                        // When DynamicData is "0" every group is written into existing cells by
                        // cell name and no rows are added.
                        foreach (KeyValuePair<string, List<DictInfo>> pair in dictData)
                        {
                            List<DictInfo> lstDictInfo = pair.Value;

                            if (lstDictInfo.Count > 0)
                            {
                                foreach (DictInfo info in lstDictInfo)
                                {
                                    // Empty values are skipped here, so existing cell content such
                                    // as template text or formulas stays in place.
                                    if (!string.IsNullOrEmpty(info.Value))
                                    {
                                        WinSetValue(sView, info.Key, info.Value);
                                    }
                                }
                            }
                        }
                    }
                    /// nếu là biểu mẫu tĩnh
                    else
                    {
                        // count marks the first group in enumeration order; that group fills the
                        // existing template row, and each later group gets a newly inserted row.
                        int count = 0;
                        foreach (KeyValuePair<string, List<DictInfo>> pair in dictData)
                        {
                            // The first group is written like the "0" case, skipping empty values.
                            if (count == 0)
                            {
                                List<DictInfo> lstDictInfo = pair.Value;

                                if (lstDictInfo.Count > 0)
                                {
                                    foreach (DictInfo info in lstDictInfo)
                                    {
                                        if (!string.IsNullOrEmpty(info.Value))
                                        {
                                            WinSetValue(sView, info.Key, info.Value);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                /// Thêm dòng
                                sView.AddRows(int.Parse(pair.Key), 1);
                                /// Copy công thức từ dòng trên qua dòng dưới
                                sView.CopyRange(int.Parse(pair.Key) - 1, 1, int.Parse(pair.Key), 1, 1, 100, false);
                                // For later groups the key is parsed as a zero-based row index: a
                                // row is inserted there and row key-1, columns 1 to 100, is copied
                                // into it with formulas and formatting (dataOnly is false).
                                // Example: key "15" inserts at index 15 and copies index 14. A
                                // non-numeric key throws and stops the loop.
                                List<DictInfo> lstDictInfo = pair.Value;

                                if (lstDictInfo.Count > 0)
                                {
                                    foreach (DictInfo info in lstDictInfo)
                                    {
                                        // Values in inserted rows are written even when empty,
                                        // unlike the first group.
                                        WinSetValue(sView, info.Key, info.Value);
                                    }
                                }
                            }
                            count++;
                        }
                    }
                }
                // The sheet is cut to its used area plus one spare row and one spare column; e.g.
                // 40 used rows give Rows.Count 41, and any empty rows below the data are dropped.
                sView.Rows.Count = sView.NonEmptyRowCount + 1;
                sView.Columns.Count = sView.NonEmptyColumnCount + 1;

            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Wins the set value to spread.
        /// </summary>
        /// <param name="sView">The s view.</param>
        /// <param name="sheetInfo">The sheet info.</param>
        /// <param name="dictData">The dict data.</param>
        public static void WinSetValueToSpread(FarPoint.Win.Spread.SheetView sView, HTKKSheetInfo sheetInfo, SortedDictionary<int, List<DictInfo>> dictData)
        {
            try
            {
                if (dictData != null && dictData.Count > 0)
                {
                    /// nếu là biểu mẫu động
                    if (sheetInfo.DynamicData == "0")
                    {
                        // Same as the string-keyed overload, but SortedDictionary enumerates keys
                        // in ascending order, and here the counts are not trimmed afterwards.
                        foreach (KeyValuePair<int, List<DictInfo>> pair in dictData)
                        {
                            List<DictInfo> lstDictInfo = pair.Value;

                            if (lstDictInfo.Count > 0)
                            {
                                foreach (DictInfo info in lstDictInfo)
                                {
                                    if (!string.IsNullOrEmpty(info.Value))
                                    {
                                        WinSetValue(sView, info.Key, info.Value);
                                    }
                                }
                            }
                        }
                    }
                    /// nếu là biểu mẫu tĩnh
                    else
                    {
                        // As above, the smallest key holds the values for the existing template
                        // row and each later key inserts one row.
                        int count = 0;
                        foreach (KeyValuePair<int, List<DictInfo>> pair in dictData)
                        {
                            if (count == 0)
                            {
                                List<DictInfo> lstDictInfo = pair.Value;

                                if (lstDictInfo.Count > 0)
                                {
                                    foreach (DictInfo info in lstDictInfo)
                                    {
                                        if (!string.IsNullOrEmpty(info.Value))
                                        {
                                            WinSetValue(sView, info.Key, info.Value);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                /// Thêm dòng
                                /// thêm dòng dòng từ dòng đầu của lstidx, nếu thiếu idx thì mặc định là 15
                                sView.AddRows(pair.Key - 1, 1);
                                /// Copy công thức từ dòng trên qua dòng dưới
                                sView.CopyRange(pair.Key - 2, 0, pair.Key - 1, 0, 1, 100, false);

                                // Here the key is a 1-based row number: a row is inserted at
                                // zero-based key-1 and zero-based row key-2 is copied into it from
                                // column 0 over 100 columns. Example: key 16 inserts at index 15
                                // and copies index 14.
                                List<DictInfo> lstDictInfo = pair.Value;

                                if (lstDictInfo.Count > 0)
                                {
                                    foreach (DictInfo info in lstDictInfo)
                                    {
                                        // Empty values are written too, as in the other overload.
                                        WinSetValue(sView, info.Key, info.Value);
                                    }
                                }
                            }
                            count++;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// lấy xâu trong Cell
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="cellIndex"></param>
        /// <returns></returns>
        public static string WinGetText(FarPoint.Win.Spread.SheetView sView, string cellIndex)
        {
            try
            {
                string[] arrPos = cellIndex.Split('_');
                // A name without an underscore or with a non-numeric row throws, and the catch
                // below turns that into an empty string.
                return sView.GetText(int.Parse(arrPos[1]) - 1, HTKKFile.ColumnLettersToIndex(arrPos[0]) - 1);
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
                // Callers cannot tell a failed lookup from an empty cell; both return
                // string.Empty.
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Setup Spread mày (theo version mới nhất)
        /// </summary>
        /// <param name="winFpSpread"></param>
        public static void WinSetupSpread(FarPoint.Win.Spread.FpSpread winFpSpread)
        {
            try
            {
                // chặn sửa spread
                winFpSpread.SubEditorOpening += delegate(object sender, SubEditorOpeningEventArgs args)
                {
                    // Every attempt to open a sub-editor, such as a drop-down or calendar, is
                    // cancelled.
                    args.Cancel = true;
                };
                winFpSpread.Skin = DefaultSpreadSkins.Classic;
                winFpSpread.AllowCellOverflow = true;
                winFpSpread.AllowEditOverflow = true;
                winFpSpread.AllowColumnMove = false;
                winFpSpread.AllowRowMove = false;
                winFpSpread.AllowDragDrop = false;
                winFpSpread.AllowSheetMove = false;
                // EditModePermanent with EditModeReplace keeps the active cell in edit mode and
                // replaces its content when typing starts.
                winFpSpread.EditModePermanent = true;
                winFpSpread.EditModeReplace = true;
                winFpSpread.TextTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Floating;
                winFpSpread.BorderStyle = BorderStyle.None;
                winFpSpread.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Always;
                winFpSpread.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Always;
                winFpSpread.TabStrip.Editable = false;
                winFpSpread.TabStripInsertTab = false;
                winFpSpread.SetCursor(CursorType.ColumnResize, Cursors.Default);
                // Mouse handling is reduced through SkipMouseProcessing, and the column-resize
                // cursor above is replaced by the default cursor.
                winFpSpread.SkipMouseProcessing = true;
                winFpSpread.VerticalScrollBarSmallChange = 1;
                winFpSpread.HorizontalScrollBarSmallChange = 1;
                winFpSpread.VisualStyles = FarPoint.Win.VisualStyles.Off;
                winFpSpread.InterfaceRenderer = null;
                winFpSpread.FocusRenderer = null;
                winFpSpread.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Never;
                // TabStripPolicy.Never hides the sheet tabs, and users cannot enter their own
                // formulas.
                winFpSpread.AllowUserFormulas = false;
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Get data to table
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="sInfo"></param>
        public static void GetDataToTable(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                // For each table, default rows are added until the template column stops showing
                // the marker text.
                for (int k = 0; k < sInfo.Tables.Count; k++)
                {
                    int m = 0;
                    // The do-while adds at least one row. Example: if template rows start+1 and
                    // start+2 show "aa" and start+3 does not, three rows are added (m = 1, 2, 3).
                    do
                    {
                        m++;
                        sInfo.Tables[k].addNewDefaultRow(0);
                    }
                    while (sView.Cells[sInfo.Tables[k].Location.DataLocationTemplateRowStart + m, sInfo.Tables[k].iColumnSTT].Text == "aa");

                    // After the rows are added the table is passed to fpSpReindexingTableTemplate
                    // together with the sheet.
                    fpSpReindexingTableTemplate(sView, sInfo.Tables[k]);
                }
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Wins the setup spread sheet.
        /// </summary>
        /// <param name="sView">The s view.</param>
        public static void WinSetupSpreadSheet(FarPoint.Win.Spread.SheetView sView)
        {
            try
            {
                //Bỏ gridline của Excel
                GridLine hGridLine = new GridLine(FarPoint.Win.Spread.GridLineType.None, System.Drawing.Color.Empty);
                // GridLineType.None with Color.Empty turns off both grid line directions.
                GridLine vGridLine = new GridLine(FarPoint.Win.Spread.GridLineType.None, System.Drawing.Color.Empty);
                sView.HorizontalGridLine = hGridLine;
                sView.VerticalGridLine = vGridLine;

                //Ẩn Header
                sView.RowHeader.Visible = false;
                sView.ColumnHeader.Visible = false;

                //Locked tất cả các ô
                sView.Protect = true;
                // Locking only takes effect because Protect is set; only columns inside the
                // non-empty range are locked, so columns to the right of the data keep their
                // default lock state.
                for (int i = 0; i < sView.NonEmptyColumnCount; i++)
                {
                    var column = sView.Columns[i];
                    column.Locked = true;
                }
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Wins the setup spread report sheet.
        /// </summary>
        /// <param name="sView">The s view.</param>
        public static void WinSetupSpreadReportSheet(FarPoint.Win.Spread.SheetView sView)
        {
            try
            {
                //Bỏ gridline của Excel
                GridLine hGridLine = new GridLine(FarPoint.Win.Spread.GridLineType.None, System.Drawing.Color.Empty);
                GridLine vGridLine = new GridLine(FarPoint.Win.Spread.GridLineType.None, System.Drawing.Color.Empty);
                sView.HorizontalGridLine = hGridLine;
                sView.VerticalGridLine = vGridLine;

                //Ẩn Header
                sView.RowHeader.Visible = false;
                sView.ColumnHeader.Visible = false;

                //Locked tất cả các ô
                sView.Protect = true;
                for (int i = 0; i < sView.NonEmptyColumnCount; i++)
                {
                    var column = sView.Columns[i];
                    column.Locked = true;
                }

                //Set border
                int rowCount = sView.NonEmptyRowCount;
                int colCount = sView.NonEmptyColumnCount;
                // The cast yields null if the style model is not a DefaultSheetStyleModel;
                // GetCompositeInfo then throws and the catch logs it after headers and locking are
                // already done.
                var dsmodel = sView.Models.Style as DefaultSheetStyleModel;
                FarPoint.Win.ComplexBorder complexBorder;

                StyleInfo gInfo = null;

                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        // The composite style merges cell, row, column and sheet styles, so
                        // borders set at any of those levels are seen here.
                        gInfo = dsmodel.GetCompositeInfo(i, j, -1, null);

                        if (gInfo.Border is FarPoint.Win.ComplexBorder)
                        {
                            complexBorder = gInfo.Border as FarPoint.Win.ComplexBorder;
                            if (complexBorder != null)
                            {
                                // Only cells with at least one visible side are rewritten; cells
                                // without a ComplexBorder keep their border.
                                if (complexBorder.Bottom.Width > 0 || complexBorder.Left.Width > 0 || complexBorder.Top.Width > 0 || complexBorder.Right.Width > 0)
                                {
                                    Boolean left = false;
                                    Boolean right = false;
                                    Boolean top = false;
                                    Boolean bottom = false;
                                    if (complexBorder.Bottom.Width > 0) bottom = true;
                                    if (complexBorder.Left.Width > 0) left = true;
                                    if (complexBorder.Top.Width > 0) top = true;
                                    if (complexBorder.Right.Width > 0) right = true;
                                    // Each complex border becomes a single LineBorder of width 1
                                    // on the same sides, coloured with the bottom side's colour
                                    // even when the bottom side is not drawn. Example: left width
                                    // 2 and top width 1 give LineBorder(bottomColor, 1, true,
                                    // true, false, false).
                                    sView.Cells[i, j].Border = new FarPoint.Win.LineBorder(complexBorder.Bottom.Color, 1, left, top, right, bottom);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// xóa dòng trong spread
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="listCount"></param>
        /// <param name="rowIndex"></param>
        public static void WinRemoveRow(FarPoint.Win.Spread.SheetView sView, Dictionary<int, int> listCount, int rowIndex, int rowConfig, int activeSheetIndex)
        {
            try
            {
                // rowIndex is 1-based; e.g. rowIndex 20 removes zero-based row 19.
                sView.Rows.Remove(rowIndex - 1, 1);
                // The per-sheet row count is decremented after the row is gone; if
                // activeSheetIndex is not a key, the row stays removed, the count is unchanged and
                // the error is logged.
                listCount[activeSheetIndex] -= 1;
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Sets the back color.
        /// </summary>
        /// <param name="sView">The s view.</param>
        /// <param name="cellIndex">Index of the cell.</param>
        public static void WinSetBackColor(FarPoint.Win.Spread.SheetView sView, string cellIndex)
        {
            try
            {
                string[] arrPos = cellIndex.Split('_');

                // The new StyleInfo carries only a white background.
                StyleInfo si = new StyleInfo();
                si.BackColor = System.Drawing.Color.White;
                // The cell name uses the same letters-underscore-row form as WinSetValue; a
                // malformed name is logged and nothing changes.
                sView.SetStyleInfo(int.Parse(arrPos[1]) - 1, HTKKFile.ColumnLettersToIndex(arrPos[0]) - 1, si);
            }
            catch (Exception exp)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// Inserts the data rows.
        /// </summary>
        /// <param name="sView">The s view.</param>
        /// <param name="frRow">The fr row.</param>
        /// <param name="frCol">The fr col.</param>
        /// <param name="toRow">To row.</param>
        /// <param name="toCol">To col.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="colCount">The col count.</param>
        public static void InsertDataRows(FarPoint.Win.Spread.SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount)
        {
            // Zero rows means nothing is inserted or copied. There is no catch here, so
            // spreadsheet errors reach the caller.
            if (rowCount == 0)
                return;

            // Empty rows are inserted at frRow first, then filled from the template row frRow-1 by
            // copies whose size doubles.
            sView.Rows.Add(frRow, rowCount);

            // log is the number of doubling copies, the largest power of two not above rowCount;
            // e.g. rowCount 5 gives 2, rowCount 1 gives 0.
            int log = (int)Math.Floor(Math.Log(rowCount, 2));

            for (int i = 0; i < log; i++)
            {
                // Copy i takes 2^i rows starting at the template row, which by then are all
                // filled. With toRow equal to frRow and rowCount 5: i=0 copies 1 row to frRow, i=1
                // copies 2 rows to frRow+1, so frRow-1 to frRow+2 now hold the template.
                sView.CopyRange(frRow - 1, frCol, toRow + (int)Math.Pow(2, i) - 1, toCol, (int)Math.Pow(2, i), colCount + 2, false);
            }

            // The last copy fills the remaining rowCount - 2^log + 1 rows; for rowCount 5 it
            // copies 2 rows to frRow+3, filling frRow+3 and frRow+4. The copies span colCount + 2
            // columns.
            sView.CopyRange(frRow - 1, frCol, toRow + (int)Math.Pow(2, log) - 1, toCol, rowCount - (int)Math.Pow(2, log) + 1, colCount + 2, false);
        }

        /// <summary>
        /// Gets the data from excel file.
        /// </summary>
        /// <param name="winFpSpread">The win fp spread.</param>
        /// <param name="rowInfo">The row info.</param>
        /// <param name="flagStop">The flag stop.</param>
        /// <returns></returns>
        public static List<HTKKCMCRowValue> GetDataFromExcelFile(FarPoint.Win.Spread.FpSpread winFpSpread, HTKKCMCRowInfo rowInfo, int DataLocationTaiBangKeRowStart, string flagStop, out int rowStartNext, out string status)
        {
            // rowStartNext and status are set before the try, so a caller still gets them when the
            // method returns null.
            rowStartNext = DataLocationTaiBangKeRowStart;
            status = "";
            // The flag column is B, or A for menu "Q5"; both are 1-based here and lowered by 1
            // when cells are read.
            int colIndex = HTKKFile.ColumnLettersToIndex("B");

            if (WinSettings.MenuID == "Q5")
                colIndex = HTKKFile.ColumnLettersToIndex("A");

            try
            {
                List<HTKKCMCRowValue> lstRowValue = new List<HTKKCMCRowValue>();
                int stt = DataLocationTaiBangKeRowStart;

                // The scan starts at the 1-based row DataLocationTaiBangKeRowStart and runs to the
                // last non-empty row of the active sheet. If no stop marker is met, every row is
                // read and rowStartNext keeps its initial value.
                for (int idx = stt - 1; idx <= winFpSpread.ActiveSheet.NonEmptyRowCount - 1; idx++)
                {
                    // textFlag is the flag-column text of the current row, checked against
                    // flagStop before the row is read.
                    string textFlag = winFpSpread.ActiveSheet.Cells[idx, colIndex - 1].Text;
                    // flagStop.Contains is a substring test, and an empty string is contained in
                    // any string, so for menus other than "Q5" an empty flag cell stops the scan;
                    // for "Q5" the flag must be non-empty.
                    if (flagStop.Contains(textFlag) && WinSettings.MenuID != "Q5" || flagStop.Contains(textFlag) && !String.IsNullOrEmpty(textFlag) && WinSettings.MenuID == "Q5")
                    {
                        // For these two menus a start row is set right away from the stop row; the
                        // inner scan below may overwrite it.
                        if (WinSettings.MenuID == "P6" || WinSettings.MenuID == "P2")
                        {
                            rowStartNext = idx + 2;
                        }
                        
                        // The inner scan looks past the stop row for the place where the next
                        // block begins, and stores it in rowStartNext.
                        for (int idx2 = idx + 1; idx2 <= winFpSpread.ActiveSheet.NonEmptyRowCount - 1; idx2++)
                        {
                            // For menu "03" the next block starts at the first later row whose
                            // flag text is one of the markers "aa" to "hh"; rowStartNext is that
                            // row's zero-based index.
                            if (WinSettings.MenuID == "03") //tờ khai 01/GTGT
                            {   
                                if (!HTKKFormater.isNullString(winFpSpread.ActiveSheet.Cells[idx2, colIndex - 1].Text.Trim()))
                                {
                                    bool breakfor = false;
                                    // Any other non-blank flag text falls to default and the
                                    // search goes on.
                                    switch (winFpSpread.ActiveSheet.Cells[idx2, colIndex - 1].Text.Trim())
                                    {
                                        case "aa":
                                            rowStartNext = idx2;
                                            breakfor = true;
                                            break;
                                        case "bb":
                                            rowStartNext = idx2;
                                            breakfor = true;
                                            break;
                                        case "cc":
                                            rowStartNext = idx2;
                                            breakfor = true;
                                            break;
                                        case "dd":
                                            rowStartNext = idx2;
                                            breakfor = true;
                                            break;
                                        case "ee":
                                            rowStartNext = idx2;
                                            breakfor = true;
                                            break;
                                        case "ff":
                                            rowStartNext = idx2;
                                            breakfor = true;
                                            break;
                                        case "gg":
                                            rowStartNext = idx2;
                                            breakfor = true;
                                            break;
                                        case "hh":
                                            rowStartNext = idx2;
                                            breakfor = true;
                                            break;
                                        default:
                                            break;
                                    }
                                    // breakfor leaves the inner loop only after a marker was
                                    // matched; the switch's own break cannot do that.
                                    if (breakfor)
                                    {
                                        break;
                                    }
                                }
                            }
                            else if (!HTKKFormater.isNullString(winFpSpread.ActiveSheet.Cells[idx2 - 1, colIndex - 1].Text.Trim()) && flagStop.IndexOf(winFpSpread.ActiveSheet.Cells[idx2 - 1, colIndex - 1].Text.Trim()) > -1)
                            {
                                // This branch tests the row before idx2, so on the first pass it
                                // tests the stop row itself; a non-blank stop flag therefore gives
                                // idx + 3, and menu-specific offsets are then added. Example: stop
                                // at zero-based row 49, menu "68": 50 + 2 - 1 = 51.
                                rowStartNext = idx2 + 2;

                                // Fix lỗi bảng kê đầu vào HHDV tờ khai 01/GTGT
                                if (WinSettings.MenuID == "68")
                                    rowStartNext = rowStartNext - 1;

                                // Fix lỗi bảng kê hóa đơn, chứng từ hàng hóa X-Nhập khẩu.
                                if (WinSettings.MenuID == "95")
                                    rowStartNext = rowStartNext + 2;

                                // Fix lỗi bảng kê bổ sung tờ khai khấu trừ thuế GTGT đối với cá nhân.
                                if (WinSettings.MenuID == "M6" || WinSettings.MenuID == "O8")
                                    rowStartNext = rowStartNext + 3;

                                // Fix lỗi bảng kê bán ra bên cá nhân không kinh doanh.
                                if (WinSettings.MenuID == "79")
                                    rowStartNext = rowStartNext + 2;

                                // Fix lỗi tờ khai khấu trừ thuế TNCN đối với cá nhân ủy thác.
                                if (WinSettings.MenuID == "T8")
                                    rowStartNext = rowStartNext + 3;

                                // Each of these three menus moves the start back by one row.
                                if (WinSettings.MenuID == "L4" || WinSettings.MenuID == "N7" || WinSettings.MenuID == "L8")
                                    rowStartNext = rowStartNext - 1;

                                // Fix lỗi đổ dữ liệu bảng kê biên lai 1 số chỉ tiêu của kỳ quý.
                                if (WinSettings.MenuID == "D1")
                                    rowStartNext = rowStartNext + 3;

                                // Fix lỗi xuất bảng kê phí, lệ phí trả hộ (QH -  6.6B - 6.6C- 01A).
                                if (WinSettings.MenuID == "P6")
                                    rowStartNext = rowStartNext - 1;

                                // Fix lỗi xuất bảng kê bán hàng hóa, dịch vụ qua chuyển khẩu, CERF (GD - 6.7 -01A)
                                if (WinSettings.MenuID == "P2")
                                    rowStartNext = rowStartNext - 1;

                                // Fix lỗi bảng kê xây dựng cấp nước (Q5).
                                if (WinSettings.MenuID == "Q5")
                                    rowStartNext = rowStartNext + 1;
                                // Only the first matching row sets rowStartNext; the loop ends
                                // here.
                                break;
                            }
                        }
                        // The stop row itself is never read into the result, and this break ends
                        // the whole scan.
                        break;
                    }
                    // One row value is built per sheet row; its RowValue gets one entry for each
                    // configured cell that has a CellBangKe mapping, so cells without a mapping
                    // add no entry.
                    HTKKCMCRowValue _rowValue = new HTKKCMCRowValue();
                    for (int i = 0; i < rowInfo.Cells.Count; i++)
                    {
                        // Cells with no CellBangKe contribute nothing, so positions in RowValue
                        // follow only the mapped cells.
                        if (rowInfo.Cells[i].CellBangKe != null)
                        {
                            // For menu "95" with a start row of 40 or less, only the cell
                            // positions listed in the string below are read; the rest get an empty
                            // entry so positions stay aligned.
                            if (WinSettings.MenuID == "95" )
                                {
                                // Nếu mở tờ khai HHDV sẽ thực hiện nội dung trong ngoặc
                                if (DataLocationTaiBangKeRowStart <=40)
                                {
                                    // Fix lỗi đổ dữ liệu bảng kê vào tờ khai 01/GTGT của tờ khai HHDV.
                                    String _code = "#02TH;3;5;6;7;10;11;12;13;14;15;16;17;18;19";
                                    // The string is split on ';' and each part is compared with
                                    // the cell position i as text.
                                    String[] _arrcode = _code.Split(';');
                                    // A position not in the list adds "" and skips the rest of
                                    // this cell's handling.
                                    if (!_arrcode.Contains(i.ToString()))
                                    {
                                        String _tam = "";
                                        _rowValue.RowValue.Add(_tam);
                                        continue;
                                    }
                                }
                            }
                            
                            // A ColIndex below 1 means the cell has no source column and an empty
                            // entry is added.
                            if (rowInfo.Cells[i].CellBangKe.ColIndex >= 1) //note: vesion Q4-15
                            {
                                // Control type "14" is read as a date.
                                if (rowInfo.Cells[i].Controltype == "14")
                                {
                                    string _toString = "";
                                    if (!HTKKFormater.isNullString(winFpSpread.ActiveSheet.Cells[idx, rowInfo.Cells[i].CellBangKe.ColIndex - 1].Text.Trim()))
                                    {
                                        // Text that already contains "/" is kept as it is shown.
                                        if (winFpSpread.ActiveSheet.Cells[idx, rowInfo.Cells[i].CellBangKe.ColIndex - 1].Text.IndexOf("/") > -1)
                                            _toString = winFpSpread.ActiveSheet.Cells[idx, rowInfo.Cells[i].CellBangKe.ColIndex - 1].Text.Trim();
                                        else
                                        {
                                            // Otherwise a positive cell value is treated as an OLE
                                            // Automation date serial; zero, negative or blank
                                            // values give an empty entry.
                                            if (ConvertHelpers.ConvertToDouble(winFpSpread.ActiveSheet.Cells[idx, rowInfo.Cells[i].CellBangKe.ColIndex - 1].Value) > 0)
                                            {
                                                // The serial is converted with the invariant culture
                                                // and written as day/month/year text.
                                                _toString = DateTime.FromOADate(Convert.ToDouble(winFpSpread.ActiveSheet.Cells[idx, rowInfo.Cells[i].CellBangKe.ColIndex - 1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToString("dd/MM/yyyy");
                                            }
                                        }
                                    }
                                    _rowValue.RowValue.Add(_toString);
                                }
                                else
                                {

                                    // For other control types the shown text, trimmed, is the
                                    // default value.
                                    string _toString = winFpSpread.ActiveSheet.Cells[idx, rowInfo.Cells[i].CellBangKe.ColIndex - 1].Text.Trim();
                                    if (rowInfo.Cells[i].Controltype == "16")
                                    {
                                        // Control type "16" is checked for decimal separators; a
                                        // shown "E" means scientific notation, so the raw cell
                                        // value is used instead of the text.
                                        if (_toString.IndexOf("E") > -1)
                                        {
                                            string val = (winFpSpread.ActiveSheet.Cells[idx, rowInfo.Cells[i].CellBangKe.ColIndex - 1].Value).ToString();
                                            // A trailing ".0" followed only by zeros is cut off;
                                            // e.g. "1234567.0" becomes "1234567", while "12.05" is
                                            // kept because "05" is not all zeros.
                                            if (val.LastIndexOf(".0") > -1 && val.Substring(val.LastIndexOf(".0") + 1).Trim('0') == "")
                                            {
                                                val = val.Substring(0, val.LastIndexOf(".0"));
                                            }
                                            _rowValue.RowValue.Add(val);
                                            // A separator in the value is rejected only when the
                                            // cell's DefaultValue contains no "." or ",".
                                            if ((val.ToString().IndexOf(".") > -1 || val.ToString().IndexOf(",") > -1) && rowInfo.Cells[i].DefaultValue.IndexOf(".") == -1 && rowInfo.Cells[i].DefaultValue.IndexOf(",") == -1)
                                            {
                                                // status gets the column letters for ColIndex
                                                // followed by the 1-based row; e.g. ColIndex 5 at
                                                // idx 19 gives the letters for column 5 followed by
                                                // "20".
                                                status = HTKKFile.ColumnIndexToLetters(rowInfo.Cells[i].CellBangKe.ColIndex) + ((idx) + 1);
                                                // The throw reaches the catch at the end, so the
                                                // whole read returns null and the caller finds the
                                                // failing cell in status.
                                                throw new Exception("Valid format");
                                            }
                                        }
                                        else
                                        {
                                            _rowValue.RowValue.Add(_toString);
                                            if ((_toString.ToString().IndexOf(".") > -1 || _toString.ToString().IndexOf(",") > -1) && rowInfo.Cells[i].DefaultValue.IndexOf(".") == -1 && rowInfo.Cells[i].DefaultValue.IndexOf(",") == -1)
                                            {
                                                status = HTKKFile.ColumnIndexToLetters(rowInfo.Cells[i].CellBangKe.ColIndex) + ((idx) + 1);
                                                throw new Exception("Valid format");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Other control types take the trimmed shown text without
                                        // further checks.
                                        _rowValue.RowValue.Add(_toString);
                                    }
                                }
                            }
                            else
                            {
                                // The empty entry keeps this cell's position in RowValue.
                                _rowValue.RowValue.Add("");
                            }
                        }
                    }

                    // Every scanned row before the stop marker is added, including rows whose
                    // cells are all empty.
                    lstRowValue.Add(_rowValue);
                }

                // The list holds rows from the start row up to, but not including, the stop row.
                return lstRowValue;
            }
            catch (Exception exp)
            {
                // Any failure, including the format check above, is logged and null is returned,
                // dropping rows already read.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exp);
                return null;
            }
        }
    }
}

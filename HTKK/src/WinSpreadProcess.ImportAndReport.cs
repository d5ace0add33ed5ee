/*
 * Copies data between FarPoint spreadsheets and the in-memory declaration model held in static
 * WinSettings: it sizes sheets, fills export sheets, imports Excel sheets into the form, prunes
 * empty table rows and resets cell colors. On import, setValueSpreadImpToForm clears
 * WinSettings.ToKhaiInfo.SheetInfos and WinSettings.DicSheet, rebuilds the info of each visible
 * import sheet from the menu XML, and hands each sheet to setValueImportExcel, which fills tables
 * through TaiBangKe and then static cells through GetValueImport. On export, fpSpDisplayExp runs
 * WinSetupSpreadSheet, setSpreadExp and setValueReport on each working sheet, in that order.
 * Throughout, sheet index i of a spread is assumed to match entry i of the sheet-info list. Most
 * methods catch every exception, log it with the method name through HTKKFile.Log and return
 * normally, so a caller sees partial work rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
         #region
        /// <summary>
        /// Shrinks the sheet to its used area, turns the last used column and row into a locked,
        /// dark, one-pixel strip, and then protects the sheet. The sheet needs at least one
        /// non-empty row and column; otherwise nCol - 1 or nRow - 1 is -1, the indexer throws and
        /// the error is only logged. Nothing happens when sheetInfo is null, although its contents
        /// are not read otherwise.
        /// </summary>
        public static void setSpread_WH(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sheetInfo)
        {
            try
            {
                if ((sheetInfo != null))
                {
                    #region Thiết lập kích thước sheet
                    int nRow = 0;
                    int nCol = 0;

                    // Column and row counts come from the used area, and the strip goes on index
                    // count - 1 of each.
                    nCol = sView.NonEmptyColumnCount;
                    nRow = sView.NonEmptyRowCount;

                    sView.GrayAreaBackColor = ColorTranslator.FromHtml("#F0F0F0");//Thiết lập màu ra ngoài vùng sheet đầu tiên
                    sView.Columns.Count = nCol;
                    sView.Rows.Count = nRow;

                    sView.Columns[nCol - 1].BackColor = ColorTranslator.FromHtml("#2E2E2E");//Thiết lập màu đen vùng đọc giá trị
                    sView.Columns[nCol - 1].Width = 1F;//Thiết lập nhỏ vùng đọc giá trị
                    sView.Columns[nCol - 1].Locked = true;
                    sView.Rows[nRow - 1].BackColor = ColorTranslator.FromHtml("#2E2E2E");
                    sView.Rows[nRow - 1].Height = 1F;
                    sView.Rows[nRow - 1].Locked = true;

                    // Only the last column is scanned, from the bottom up, and the break means
                    // only the lowest "eof" marker is blanked while any higher one stays.
                    for (int i = nRow - 1; i >= 0; i--)
                    {
                        if (sView.Cells[i, nCol - 1].Text == "eof")
                        {
                            sView.Cells[i, nCol - 1].Value = "";
                            break;
                        }
                    }
                    // Protection is switched on last, after all resizing and formatting and after
                    // the active cell is moved to the top-left.
                    sView.SetActiveCell(0, 0);
                    #endregion

                    // sau khi xác định số lượng cột hàng xong thì khóa spread
                    sView.Protect = true;
                }
            }
            catch (Exception ex)
            {
                // The error is logged with the method name and swallowed, so a caller cannot tell
                // a sized sheet from a failed one.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region
        /// <summary>
        /// Fills an export spread from a form spread, one sheet at a time. The loop stops one short
        /// of the form's sheet count, so the form's last sheet is never handled. sheetInfos and
        /// winFpExp must have at least as many entries as the sheets visited, or the indexer throws
        /// and the remaining sheets are skipped after logging. A sheet with no info, or whose name
        /// fails WinFnProcess.IsWorking, is hidden instead.
        /// </summary>
        public static void fpSpDisplayExp(FarPoint.Win.Spread.FpSpread winFpForm, FarPoint.Win.Spread.FpSpread winFpExp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                for (short i = 0; i < winFpForm.Sheets.Count - 1; i++)
                {
                    if ((sheetInfos[i] != null))
                    {
                        if (WinFnProcess.IsWorking(sheetInfos[i].SheetName))
                        {
                            winFpExp.Sheets[i].SheetName = sheetInfos[i].SheetName;
                            // The order is fixed: base setup first, then cutting the sheet at its
                            // "eof" markers, then writing the static values.
                            WinSetupSpreadSheet(winFpExp.Sheets[i]);
                            setSpreadExp(winFpExp.Sheets[i], sheetInfos[i]);
                            setValueReport(winFpForm.Sheets[i], winFpExp.Sheets[i], sheetInfos[i]);
                        }
                        else
                        {
                            winFpExp.Sheets[i].Visible = false;
                        }
                    }
                    else
                        winFpExp.Sheets[i].Visible = false;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Cuts the sheet at the "eof" markers found below row index 5. Rows from NonEmptyRowCount
        /// down to 6 are scanned across every used column, and every cell whose trimmed text is
        /// "eof" is collected. The count == 2 test only ends the column loop of the current row, so
        /// later rows are still scanned and more markers can be added. The sheet is then sized to
        /// the largest marker column and row index, which drops the marker row and column
        /// themselves: markers at (40, 12) and (38, 15) give 15 columns and 40 rows. With no
        /// marker, both counts become 0.
        /// </summary>
        public static void setSpreadExp(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sheetInfos)
        {
            try
            {
                if ((sheetInfos != null))
                {
                    #region Thiết lập kích thước sheet

                    int nRow = 0;
                    int nCol = 0;

                    int nCCol = sView.NonEmptyColumnCount;
                    int nCRow = sView.NonEmptyRowCount;
                    int count = 0;
                    string cell_value = "";
                    List<FarPoint.Win.Spread.Cell> list = new List<FarPoint.Win.Spread.Cell>();
                    for (int i = nCRow; i > 5; i--)
                    {
                        for (int j = 0; j < nCCol; j++)
                        {
                            
                                cell_value = sView.Cells[i, j].Text;
                                if (cell_value != null)
                                {
                                    if (cell_value.Trim() == "eof")
                                    {
                                        list.Add(sView.Cells[i,j]);
                                        count++;
                                    }
                                    if (count == 2)
                                    {
                                        break;
                                    }
                                }
                             
                        }
                    }

                    // nCol and nRow start at 0 and keep the largest indexes seen among the
                    // collected markers; row and column are taken independently and may come from
                    // different markers.
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].Column.Index > nCol)
                            nCol =  list[i].Column.Index;
                        if (list[i].Row.Index > nRow)
                            nRow = list[i].Row.Index;
                    }

                    sView.Columns.Count = nCol;
                    sView.Rows.Count = nRow;

                    #endregion
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Writes each static cell's stored Value into the report sheet at that cell's CellReport
        /// row and column through fpSpBindDataCell, passing the cell's control type along. The
        /// values come from the sheet-info model, so this must run after the model has been filled.
        /// A null sheetInfos throws and is only logged.
        /// </summary>
        public static void setValueReport(FarPoint.Win.Spread.SheetView sViewForm, FarPoint.Win.Spread.SheetView sViewReport, HTKKCMCSheetInfo sheetInfos)
        {
            try
            {
                List<HTKKCMCCellInfo> staticCells = sheetInfos.StaticCells;
                for (int i = 0; i < staticCells.Count; i++)
                {
                    HTKKCMCCellBasicInfo templateLocation = staticCells[i].CellTemplate;
                    HTKKCMCCellBasicInfo reportLocation = staticCells[i].CellReport;
                    fpSpBindDataCell(sViewReport, reportLocation.RowIndex, reportLocation.ColIndex, staticCells[i].Controltype, staticCells[i].Value);
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region Load Excel to WinSpread
        /// <summary>
        /// Rebuilds the declaration model from an import spread and copies its visible sheets into
        /// the form spread. Returns true when every step ran without an exception, and false after
        /// logging otherwise. Because the model is cleared first, a false result can leave some
        /// sheet infos null.
        /// </summary>
        public static bool setValueSpreadImpToForm(FarPoint.Win.Spread.FpSpread fpSpreadForm, FarPoint.Win.Spread.FpSpread fpSpreadImp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                // Every existing sheet info is dropped, together with its DicSheet entry, before
                // any import, so no stale sheet survives. The list keeps its length, so indexes
                // stay aligned with the spread's sheets.
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    if ((WinSettings.ToKhaiInfo.SheetInfos[i] != null))
                        if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName))
                            WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName);
                    WinSettings.ToKhaiInfo.SheetInfos[i] = null;
                }

                System.Xml.XmlNodeList nodeList = null;
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // Loading the menu node's OuterXml into a new XmlDocument gives a separate copy.
                // The "Sheet" elements are then taken in document order, so node i must describe
                // spread sheet i.
                doc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                nodeList = doc.GetElementsByTagName("Sheet");

                List<HTKKSheetInMenu> sheetInMenus = WinDoWorkEvent.getAllSheetInMenu(nodeList);

                // As in fpSpDisplayExp, the last import sheet is left out. A hidden import sheet
                // hides the matching form sheet and leaves its sheet info null.
                for (int i = 0; i < fpSpreadImp.Sheets.Count - 1; i++)
                {
                    if (fpSpreadImp.Sheets[i].Visible)
                    {
                        HTKKCMCSheetInfo thisSheetInfo = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, nodeList, i, true,
                                                                                                     WinSettings.TTPeriodInfo);
                        WinSettings.ToKhaiInfo.SheetInfos[i] = thisSheetInfo;
                        // The DicSheet key comes from the node's SheetName attribute.
                        // Dictionary.Add throws on a key that is already present, which ends the
                        // import and returns false.
                        WinSettings.DicSheet.Add(nodeList[i].Attributes["SheetName"].Value, 2);
                        setValueImportExcel(fpSpreadForm.Sheets[i], fpSpreadImp.Sheets[i], WinSettings.ToKhaiInfo.SheetInfos[i]);
                        fpSpreadForm.Sheets[i].Visible = true;
                    }
                    else
                        fpSpreadForm.Sheets[i].Visible = false;
                }

                return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Imports one sheet in three steps: optional header checks, then tables, then static
        /// cells. For MenuID "39" the import must carry the current mst and period. The mst is read
        /// at row index 8 in column D and the period at row index 4 in column E; in each case the
        /// helper's result minus one is used as the zero-based column. An empty or different value
        /// shows message "0141" for the mst or "0142" for the period, and the method returns before
        /// anything is copied.
        /// </summary>
        public static void setValueImportExcel(FarPoint.Win.Spread.SheetView sViewForm, FarPoint.Win.Spread.SheetView sViewImport, HTKKCMCSheetInfo sheetInfo)
        {
            try
            {
                if (WinSettings.MenuID == "39")
                {
                    string mst = sViewImport.Cells[8, HTKKFile.ColumnLettersToIndex("D") - 1].Text.Trim();
                    if (HTKKFormater.isNullString(mst))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0141", "3", "1", "Thông báo");
                        msg.ShowDialog();
                        return;
                    }
                    if (mst.Length == 13)
                        mst.Replace("-", "");
                    // This is an exact string comparison against WinSettings.TTinChung.mst;
                    // surrounding spaces were already removed by Trim.
                    if (mst != WinSettings.TTinChung.mst)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0141", "3", "1", "Thông báo");
                        msg.ShowDialog();
                        return;
                    }
                    string ky = sViewImport.Cells[4, HTKKFile.ColumnLettersToIndex("E") - 1].Text.Trim();
                    if (HTKKFormater.isNullString(ky))
                    {
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0142", "3", "1", "Thông báo");
                        msg.ShowDialog();
                        return;
                    }
                    if (ky != WinSettings.TTinChung.kyKKhai)
                    {
                        TAX.HTKK.Utilities.Control.frmMessage msg = new TAX.HTKK.Utilities.Control.frmMessage("0142", "3", "1", "Thông báo");
                        msg.ShowDialog();
                        return;
                    }
                }
                #region set value for tables
                // Tables are loaded in list order. TaiBangKe shifts every table that starts below
                // the one just loaded, so later tables are read after those shifts have been
                // applied.
                List<HTKKCMCTableInfo> Tables = sheetInfo.Tables;
                if (Tables.Count > 0)
                {
                    for (int i = 0; i < Tables.Count; i++)
                    {
                        TaiBangKe(sViewForm, sViewImport, sheetInfo, i);                     
                    }
                }
                #endregion

                #region Set value for report
                // Each static cell is read from the import sheet at its template position, with
                // its DefaultValue passed to GetValueImport.
                List<HTKKCMCCellInfo> staticCells = sheetInfo.StaticCells;
                for (int i = 0; i < staticCells.Count; i++)
                {
                    HTKKCMCCellBasicInfo tempLocation = staticCells[i].CellTemplate;
                    // The per-cell try lets one failing cell be logged while the remaining cells
                    // are still read.
                    try
                    {
                        string value = TAX.HTKK.Business.GeneralFunctions.GetValueImport(sViewImport, staticCells[i].Controltype, tempLocation.RowIndex,
                                                                              tempLocation.ColIndex, staticCells[i].DefaultValue);
                        // For MenuID "B2" or "O9", the import value replaces Value even when it is
                        // null or empty, except for control types "2" and "15". Type "2" is
                        // mapped: null, "" or "X" give "False", "x" or "0" give "True", and any
                        // other text leaves Value unchanged. Type "15" is never overwritten.
                        if (WinSettings.MenuID == "B2" || WinSettings.MenuID == "O9")
                        {
                            if (staticCells[i].Controltype == "2")
                            {
                                if (value == null)
                                    staticCells[i].Value = "False";
                                else
                                {
                                    switch (value.ToString())
                                    {
                                        case "x":
                                        case "0":
                                            staticCells[i].Value = "True";
                                            break;
                                        case "":
                                        case "X":
                                            staticCells[i].Value = "False";
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                if (staticCells[i].Controltype != "15")
                                {
                                    staticCells[i].Value = value;
                                }
                            }
                        }
                        else
                        {
                            // For every other menu, a null or empty import value keeps the cell's
                            // current Value.
                            if (!String.IsNullOrEmpty(value))
                                staticCells[i].Value = value;
                        }

                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Replaces one table's rows with the rows read from the import sheet, starting at the
        /// table's template start row, and then moves everything below it. A table with one
        /// template row that receives five rows shifts by 5 - 1 = 4. The shift applies to the
        /// sheet's static cells below the start, to this table's footer, and to every other table
        /// that starts further down. There is no try here, so a failure propagates to
        /// setValueImportExcel, whose outer catch then skips the static cells.
        /// </summary>
        public static void TaiBangKe(FarPoint.Win.Spread.SheetView sViewForm, FarPoint.Win.Spread.SheetView sViewImport, HTKKCMCSheetInfo sheetInfos, int iTable)
        {
            HTKKCMCTableInfo Table = sheetInfos.Tables[iTable];
            Table.RowsValues.Clear();
            List<HTKKCMCRowValue> rowsValues = new List<HTKKCMCRowValue>();
            rowsValues = GetDataFromExcelTmp(sViewImport, Table.RowsInfo, Table.Location.DataLocationTemplateRowStart);        
            Table.RowsValues.AddRange(rowsValues);
            sheetInfos.IncrementStaticCell(Table.Location.DataLocationTemplateRowStart, rowsValues.Count - 1);
            Table.IncrementFooter(Table.Location.DataLocationTemplateRowStart, rowsValues.Count - 1);
            // The table just loaded is not shifted, since its start row is not greater than
            // itself.
            foreach (HTKKCMCTableInfo table in sheetInfos.Tables)
            {
                if (table.Location.DataLocationTemplateRowStart > Table.Location.DataLocationTemplateRowStart)
                    table.Increment(rowsValues.Count - 1);
            }
        }

        /// <summary>
        /// Removes table rows whose cells all still hold their default values, reading those values
        /// from the sheet rather than from RowsValues. A cell whose DefaultValue is "NA" is
        /// ignored. For control type "16" both sides are converted to double first, so "0" and
        /// "0.00" compare equal. RowValue must not have more entries than RowsInfo.Cells, since
        /// both are indexed by the same o.
        /// </summary>
        public static void DelNullRow(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count - 1; i++)
                {
                    for (int j = 0; j < sInfo.Tables.Count; j++)
                    {
                        HTKKCMCRowInfo rows = sInfo.Tables[j].RowsInfo;
                        List<HTKKCMCRowValue> RowsValues = sInfo.Tables[j].RowsValues;
                        for (int k = 0; k < RowsValues.Count; k++)
                        {
                            List<string> cell = RowsValues[k].RowValue;
                            bool rowNull = true;
                            // The -1 maps the template start to the zero-based indexer: for a
                            // table starting at 12, data row k = 2 is read from sheet row index
                            // 13.
                            int currentIndex = sInfo.Tables[j].Location.DataLocationTemplateRowStart - 1 + k;
                            for (int o = 0; o < cell.Count; o++)
                            {
                                var defaultVal = rows.Cells[o].DefaultValue;
                                if (defaultVal == "NA")
                                {
                                    continue;
                                }

                                var val = ConvertHelpers.ConvertToString(sView.Cells[currentIndex, rows.Cells[o].CellTemplate.ColIndex - 1].Value);
                                if (rows.Cells[o].Controltype == "16")
                                {
                                    defaultVal = ConvertHelpers.ConvertToDouble(rows.Cells[o].DefaultValue).ToString();
                                    val = ConvertHelpers.ConvertToDouble(val).ToString();
                                }

                                if (!val.Equals(defaultVal))
                                {
                                    rowNull = false;
                                    break;
                                }
                            }
                            // A table keeps at least one row. An empty row is removed from the
                            // model and the sheet only while more than one row remains, and k is
                            // stepped back so the row that moved up is checked too.
                            if (rowNull)
                            {
                                if (sInfo.Tables[j].RowsValues.Count > 1)
                                {
                                    sInfo.Tables[j].RowsValues.RemoveAt(k);
                                    RemoveDataRows(sView, currentIndex, 1, sInfo);
                                    WinSpreadProcess.fpSpReindexingTableTemplate(sView, sInfo.Tables[j]);
                                    k -= 1;
                                }
                                //Xoa cả bảng nếu là bàng dữ liệu
                                if (sInfo.Tables[j].TableID != "1")
                                {
                                    // For a table whose TableID is not "1", one empty row removes
                                    // the whole table, even if a row was just trimmed. j is
                                    // stepped back and the row loop is left, so the table that
                                    // moved into index j is checked next.
                                    RemoveTable(sView, j, sInfo);
                                    fpSpReindexingSheetTemplate(sView, sInfo);
                                    j -= 1;
                                    break;
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in removal or reindexing stops the whole pass; rows and tables
                // handled before it stay removed.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #region
        /// <summary>
        /// Replaces the rows of the sheet's first table with rowsValues. New rows are inserted
        /// below the current data block before the old data rows are removed from the template
        /// start. Each value is then bound cell by cell from the template start row, and a failing
        /// cell is logged while binding goes on. The model is updated to match, and DelNullRow
        /// finally strips any rows left at their defaults.
        /// </summary>
        public static void InserRowTKDkNPT(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo, List<HTKKCMCRowValue> rowsValues)
        {
            HTKKCMCTableInfo fpTableInfo;
            try
            {
                fpTableInfo = sInfo.Tables[0];
                InsertTableRows(sView, fpTableInfo.Location.DataLocationTemplateRowStart, -1,
                                        fpTableInfo.RowsValues.Count + fpTableInfo.Location.DataLocationTemplateRowStart - 1,
                                            -1, rowsValues.Count, -1, sInfo);
                // Xoa du lieu cu di
                RemoveDataRows(sView, fpTableInfo.Location.DataLocationTemplateRowStart, fpTableInfo.RowsValues.Count, sInfo);   
                fpTableInfo.RowsValues.Clear();
                for (int i = 0; i < rowsValues.Count; i++)
                {
                    for (int j = 0; j < fpTableInfo.RowsInfo.Cells.Count; j++)
                    {
                        try
                        {
                            // RowsValues was cleared above, so its Count adds nothing here and
                            // input row i lands on template start + i.
                            fpSpBindDataCell(sView, fpTableInfo.Location.DataLocationTemplateRowStart + i + fpTableInfo.RowsValues.Count,
                                fpTableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex, fpTableInfo.RowsInfo.Cells[j].Controltype, rowsValues[i].RowValue[j]);
                        }
                        catch (Exception ex)
                        {
                            HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                }
                // After the Clear, Count is 0 here, so rowsValues is inserted at the front in its
                // original order.
                if (fpTableInfo.RowsValues.Count > 1)
                    fpTableInfo.RowsValues.InsertRange(fpTableInfo.RowsValues.Count - 1, rowsValues);
                else
                    fpTableInfo.RowsValues.InsertRange(fpTableInfo.RowsValues.Count, rowsValues);
                DelNullRow(sView, sInfo);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

        }
        #endregion

        #region Các hàm liên quan đến dòng cuối cùng vùng G1 G2
        /// <summary>
        /// Returns the report row of the static cell numCell positions from the end of the list;
        /// with 30 static cells and numCell 3 it reads cells[27]. It returns -1 when the list has
        /// numCell or fewer entries or the cell has no CellReport. A numCell of 0 indexes past the
        /// end, which is logged and also gives -1.
        /// </summary>
        public static int GetLastDataRow(int numCell, HTKKCMCSheetInfo sheetInfo)
        {
            int rowIndex = -1;
            try
            {
                List<HTKKCMCCellInfo> cells = sheetInfo.StaticCells;
                HTKKCMCCellInfo cellLocation = null;
                HTKKCMCCellBasicInfo cellReport = null;
                if (cells.Count > numCell)
                    cellLocation = cells[cells.Count - numCell];
                if (cellLocation != null)
                    cellReport = cellLocation.CellReport;
                if (cellReport != null)
                    rowIndex = cellReport.RowIndex;
                return rowIndex;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return -1;
            }
        }

        /// <summary>
        /// Returns two report rows taken from fixed positions counted from the end of the static
        /// cell list: entry 0 from the 26th cell from the end and entry 1 from the 12th. An entry
        /// stays 0 when its cell or CellReport is absent, and null is returned when a lookup
        /// throws.
        /// </summary>
        public static int[] GetRowG1G2(HTKKCMCSheetInfo sheetInfo)
        {
            try
            {
                int[] rowIndex = new int[2];
                List<HTKKCMCCellInfo> cells = sheetInfo.StaticCells;
                HTKKCMCCellInfo cellLocation = null;
                HTKKCMCCellBasicInfo cellReport = null;
                if (cells.Count > 10)
                    cellLocation = cells[cells.Count - 26];
                if (cellLocation != null)
                    cellReport = cellLocation.CellReport;
                if (cellReport != null)
                    rowIndex[0] = cellReport.RowIndex;

                if (cells.Count > 23)
                    cellLocation = cells[cells.Count - 12];
                if (cellLocation != null)
                    cellReport = cellLocation.CellReport;
                if (cellReport != null)
                    rowIndex[1] = cellReport.RowIndex;
                return rowIndex;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }


        #endregion

        #region ResetColor
        /// <summary>
        /// Takes the one-based row and column stored in CellTemplate and converts them for the
        /// zero-based indexer. Besides setting the back color, it clears any note attached to the
        /// cell.
        /// </summary>
        public static void ResetColorCellDefault(FarPoint.Win.Spread.SheetView sView, Color color, int iRow, int iCol)
        {
            try
            {
                sView.Cells[iRow - 1, iCol - 1].BackColor = color;
                sView.Cells[iRow - 1, iCol - 1].ResetNote();

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Restores default colors on the active sheet, skipping a sheet named "KHBS". Static
        /// cells, each table's header cells and each table's row cells are reset at their template
        /// positions; for tables only the template start row is reset, not every data row. The tab
        /// is finally set to white. tKhaiInfo.SheetInfos[activeSheet] must describe spread sheet
        /// activeSheet.
        /// </summary>
        public static void ResetColorSheetDefault(FarPoint.Win.Spread.FpSpread winFpSpread, HTKKCMCToKhaiInfo tKhaiInfo, int activeSheet)
        {
            try
            {
                if (winFpSpread.Sheets[activeSheet].SheetName == "KHBS") return;
                List<HTKKCMCTableInfo> Tables = tKhaiInfo.SheetInfos[activeSheet].Tables;
                //Reset color 1 dimension
                for (int a = 0; a < tKhaiInfo.SheetInfos[activeSheet].StaticCells.Count; a++)
                {
                    ResetColorCellDefault(winFpSpread.Sheets[activeSheet], tKhaiInfo.SheetInfos[activeSheet].StaticCells[a].Validate.ColorDefault, tKhaiInfo.SheetInfos[activeSheet].StaticCells[a].CellTemplate.RowIndex,
                                                tKhaiInfo.SheetInfos[activeSheet].StaticCells[a].CellTemplate.ColIndex);
                }

                //Reset color 2 or more dimension
                for (int a = 0; a < Tables.Count; a++)
                {
                    HTKKCMCTableInfo Table = Tables[a];
                    for (int i = 0; i < Table.Header.StaticCells.Count; i++)
                    {
                        ResetColorCellDefault(winFpSpread.Sheets[activeSheet], Table.Header.StaticCells[i].Validate.ColorDefault, Table.Header.StaticCells[i].CellTemplate.RowIndex,
                            Table.Header.StaticCells[i].CellTemplate.ColIndex);
                    }
                    for (int j = 0; j < Table.RowsInfo.Cells.Count; j++)
                    {
                        ResetColorCellDefault(winFpSpread.Sheets[activeSheet], Table.RowsInfo.Cells[j].Validate.ColorDefault, Table.Location.DataLocationTemplateRowStart,
                            Table.RowsInfo.Cells[j].CellTemplate.ColIndex);
                    }
                }
                winFpSpread.TabStrip[activeSheet].BackColor = Color.White;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
        #region
        /// <summary>
        /// For MenuID "68", when spread sheet 2 is visible, rebuilds the first table of sheet 2
        /// from the first table of sheet 0 and re-renders sheet 2. Existing data rows are removed
        /// from the sheet before the model list is cleared. Each source row is read from the sheet
        /// at template start + i - 1 and tracked in sheet 0's dicVar under a key built from its
        /// first four cells. Only rows with a number above zero in source cell 21 or 22 are copied.
        /// If none qualifies, a single row of default values is added, so the table is never left
        /// empty.
        /// </summary>
        public static void reloadBc26AcPl310(FarPoint.Win.Spread.FpSpread winFpSpread)
        {
            try
            {
                if (WinSettings.MenuID == "68" && winFpSpread.Sheets[2].Visible)
                {
                    HTKKCMCSheetInfo infoToKhai = WinSettings.ToKhaiInfo.SheetInfos[2];
                    RemoveDataRows(winFpSpread.Sheets[2], infoToKhai.Tables[0].Location.DataLocationTemplateRowStart, infoToKhai.Tables[0].RowsValues.Count-1, infoToKhai);
                    infoToKhai.Tables[0].RowsValues.Clear();
                    List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();
                    for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count; i++)
                    {
                        HTKKCMCRowValue val = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues[i];
                        HTKKCMCRowInfo rowFrom = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsInfo;
                        HTKKCMCRowInfo rowTo = WinSettings.ToKhaiInfo.SheetInfos[2].Tables[0].RowsInfo;
                        List<string> lstParam = new List<string>();
                        string key = "";

                        // The key joins the text of source cells 0 to 3 with "~". sotien joins the
                        // text of cells 21 and 22 and the value of cell 23 in the same way.
                        key = winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[0].CellTemplate.ColIndex - 1].Text + "~" +
                            winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[1].CellTemplate.ColIndex - 1].Text + "~" +
                            winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[2].CellTemplate.ColIndex - 1].Text + "~" +
                            winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[3].CellTemplate.ColIndex - 1].Text;

                        string sotien = "";
                        sotien = winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[21].CellTemplate.ColIndex - 1].Text + "~" +
                            winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[22].CellTemplate.ColIndex - 1].Text + "~" +
                            Convert.ToString(winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[23].CellTemplate.ColIndex - 1].Value);

                        // dicVar holds a six-part "~" string per key: the three current amounts
                        // followed by three kept ones. Each time, the entry is removed and
                        // re-added with the new string.
                        string[] dicOld = new string[6];
                        if (WinSettings.ToKhaiInfo.SheetInfos[0].dicVar.ContainsKey(key))
                        {
                            dicOld = WinSettings.ToKhaiInfo.SheetInfos[0].dicVar[key].ToString().Split('~');
                            WinSettings.ToKhaiInfo.SheetInfos[0].dicVar.Remove(key);
                            string[] textdaingN = sotien.Split('~');
                            // If any old part 0, 1 or 2 equals "#", the old kept parts are carried
                            // over. Otherwise, a change in part 0 or 1 replaces the kept parts
                            // with the current amounts, and with no change the old kept parts
                            // stay. For example, current "100~50~7" with old "100~50~7~90~40~6"
                            // gives "100~50~7~90~40~6", while current "120~50~7" gives
                            // "120~50~7~120~50~7".
                            if (dicOld[0] == "#" || dicOld[1] == "#" || dicOld[2] == "#")
                            {
                                sotien = sotien + "~" + dicOld[3] + "~" + dicOld[4] + "~" + dicOld[5];
                            }
                            else if (textdaingN[0] != dicOld[0] || textdaingN[1] != dicOld[1])
                            {
                                sotien = sotien + "~" + sotien;
                            }
                            else
                            {
                                sotien = sotien + "~" + dicOld[3] + "~" + dicOld[4] + "~" + dicOld[5];
                            }
                        }
                        else
                        {
                            // A key seen for the first time uses its current amounts as the kept
                            // parts as well.
                            sotien = sotien + "~" + sotien;
                        }
                        WinSettings.ToKhaiInfo.SheetInfos[0].dicVar.Add(key, sotien);

                        // Destination cells 0, 1, 12 and 16 take source cells 0 to 3. Cells 18 and
                        // 24 take kept part 5, cell 19 takes part 3, cell 22 takes part 4, and
                        // every other cell is left empty. These split indexes rely on the six
                        // parts built above.
                        for (int j = 0; j < rowTo.Cells.Count; j++)
                        {
                            switch (j)
                            {
                                case 0:
                                    lstParam.Add(winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[0].CellTemplate.ColIndex - 1].Text);
                                    break;
                                case 1:
                                    lstParam.Add(winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[1].CellTemplate.ColIndex - 1].Text);
                                    break;
                                case 12:
                                    lstParam.Add(winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[2].CellTemplate.ColIndex - 1].Text);
                                    break;
                                case 16:
                                    lstParam.Add(winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[3].CellTemplate.ColIndex - 1].Text);
                                    break;
                                case 18:
                                    lstParam.Add(sotien.Split('~')[5]);
                                    break;
                                case 19:
                                    lstParam.Add(sotien.Split('~')[3]);
                                    break;
                                case 22:
                                    lstParam.Add(sotien.Split('~')[4]);
                                    break;
                                case 24:
                                    lstParam.Add(sotien.Split('~')[5]);
                                    break;
                                default:
                                    lstParam.Add("");
                                    break;
                            }
                        }
                        // A row is added to sheet 2 only when ToNumber, called with ".", gives a
                        // value above zero for source cell 21 or 22.
                        if (ConvertHelpers.ToNumber(winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[21].CellTemplate.ColIndex - 1].Value, ".") > 0 || ConvertHelpers.ToNumber(winFpSpread.Sheets[0].Cells[WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].Location.DataLocationTemplateRowStart + i - 1, rowFrom.Cells[22].CellTemplate.ColIndex - 1].Value, ".") > 0)
                        {
                            infoToKhai.Tables[0].RowsValues.Add(new HTKKCMCRowValue()
                            {
                                RowValue = lstParam,
                                RowDisplay = "1"
                            });
                        }
                    }
                    if (infoToKhai.Tables[0].RowsValues.Count == 0)
                    {
                        List<string> lstParam = new List<string>();
                        HTKKCMCRowInfo rowTo = WinSettings.ToKhaiInfo.SheetInfos[2].Tables[0].RowsInfo;
                        for (int i = 0; i < rowTo.Cells.Count; i++)
                        {
                            lstParam.Add(rowTo.Cells[i].DefaultValue);
                        }
                        infoToKhai.Tables[0].RowsValues.Add(new HTKKCMCRowValue()
                        {
                            RowValue = lstParam,
                            RowDisplay = "1"
                        });
                    }
                    // The static cells below the table are moved by the row count minus one before
                    // ProcessSheet redraws sheet 2 from the model.
                    infoToKhai.IncrementStaticCell(infoToKhai.Tables[0].Location.DataLocationTemplateRowStart, infoToKhai.Tables[0].RowsValues.Count - 1);
                    ProcessSheet(2, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);
                    // The link target is the file name placed in the folder of
                    // InterfaceTemplateExcel, cut at its last backslash; a path with no backslash
                    // leaves just the file name. The link is inserted on sheet 2 with the caption
                    // shown.
                    int index1 = (WinSettings.ToKhaiInfo.InterfaceTemplateExcel).LastIndexOf('\\');
                    string tt = (WinSettings.ToKhaiInfo.InterfaceTemplateExcel).Substring(0, index1 + 1);
                    tt += "Bangke_BC26_Mau_3_10.xls";
                    TAX.HTKK.Business.GeneralFunctions.InsertHyperLink(winFpSpread.Sheets[2], 2, HTKKFile.ColumnLettersToIndex("B"), "Mẫu tải bảng kê", tt);
                }
            }
            catch (Exception ex)
            {
                // A failure here is logged only, so sheet 2 can be left with its old rows removed
                // and no new ones drawn.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
        #endregion
    }

}

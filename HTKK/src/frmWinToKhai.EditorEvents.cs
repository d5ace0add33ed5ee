/*
 * Handles the spreadsheet editor events and toolbar actions of the declaration form. Edits are
 * normalised first: empty cells of control type "16" get a default value, and cells of control
 * type "14" that do not read as a date are cleared. Only after that are the form's cellChange and
 * the shared WinDoWorkEvent handlers called. Combo selections are checked against other rows of
 * given tables on the first sheet, and a value that repeats is cleared with a message. The
 * selectValueOld dictionary tracks the last value per cell. The search button either filters rows
 * or steps a cursor (index) through matches, and LoadButton sets button visibility from Button.XML
 * per menu ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Runs after an edit in a grid cell. It finds the cell's metadata in three places, in this
        /// order: the sheet's static cells, then the header and footer static cells of the table
        /// holding the active cell, then that table's row template cells. The first match decides
        /// how the value is normalised, and the row-template pass runs only when header lookup
        /// fails. Grid indexes in e are zero-based, while the metadata uses one-based rows and
        /// columns, hence the +1 throughout.
        /// </summary>
        private void winFpSpread_editchange(object sender, EditorNotifyEventArgs e)
        {
            // The cell's formula is cleared so that the typed text becomes the cell's own value
            // instead of being recomputed from the formula.
            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Formula = "";
            string value = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
            MaskCellType mask = new MaskCellType();
            mask.Mask = "00/00/0000";
            mask.MaskChar = '.';
            // Marks the declaration as edited. Sheet index is not checked here, unlike the flag
            // set just below.
            isDataChanged = true;
            HTKKCMCCellInfo cell;
            // Returns null when the cell is not a sheet-level static cell, which sends control to
            // the table lookup in the else branch.
            cell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
            // The second-to-last and third-to-last sheets do not set isDataChangedCallTHKhbs, so
            // edits there do not raise that flag.
            if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3)
            {
                isDataChangedCallTHKhbs = true;
            }
            if (cell != null)
            {
                string date;
                // Control type "16": a value left empty after the edit is replaced by the cell's
                // DefaultValue, or by "0" when no default is set.
                if (cell.Controltype == "16")
                {
                    if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                    {
                        // For example, a cell cleared by the user with DefaultValue "" shows "0"
                        // again. With DefaultValue "5" it shows "5".
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = string.IsNullOrEmpty(cell.DefaultValue) ? "0" : cell.DefaultValue;
                    }
                }
                else if (cell.Controltype == "14")
                {
                    // Control type "14": the text is read as day/month/year and checked for a
                    // usable number.
                    date = value;
                    // Removes every "//" pair before the slashes are counted, so text with an
                    // empty middle part ends with fewer than two slashes and is treated as
                    // invalid.
                    date = date.Replace("//", "");
                    // With exactly two slashes the parts are joined in reverse order. Any other
                    // count gives "". For example, "12/05/2023" becomes "20230512".
                    date = date.Count(f => f == '/') != 2 ? "" : date.Split('/')[2] + date.Split('/')[1] + date.Split('/')[0];
                    date = date.Replace(".", "");
                    // The cell is cleared when the digits do not parse to a non-zero integer. For
                    // example, an untouched mask "../../...." gives "" after the dots are removed,
                    // so it is cleared. "20230512" parses and is kept, and the literal "0" is also
                    // kept.
                    if (ConvertHelpers.ConvertToInt(date, 0) == 0 && !date.Equals("0"))
                    {
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                    }
                }
            }
            else
            {
                string date;
                // The table is found by the active cell, one-based, not by e. A result below zero
                // means the cell lies in no table, and then nothing is normalised.
                int iTable = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                if (iTable >= 0)
                {
                    HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[iTable];
                    // Header static cells are checked first. Footer cells and row-template cells
                    // are tried only when the header has no cell here.
                    cell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[iTable].Header.StaticCells);
                    if (cell != null)
                    {
                        if (cell.Controltype == "16")
                        {
                            if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = string.IsNullOrEmpty(cell.DefaultValue) ? "0" : cell.DefaultValue;
                            }
                        }
                        else if (cell.Controltype == "14")
                        {
                            // Same date check as for static cells, but without first removing
                            // "//".
                            date = value.Count(f => f == '/') != 2 ? "" : value.Split('/')[2] + value.Split('/')[1] + value.Split('/')[0];
                            date = date.Replace(".", "");
                            if (ConvertHelpers.ConvertToInt(date, 0) == 0 && !date.Equals("0"))
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                            }
                        }
                    }
                    else
                    {
                        // Footer static cells of the same table are tried next. The row-template
                        // check below runs whether or not a footer cell was found.
                        cell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[iTable].Footer.StaticCells);
                        if (cell != null)
                        {
                            if (cell.Controltype == "16")
                            {
                                if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                                {
                                    cell.Value = string.IsNullOrEmpty(cell.DefaultValue) ? "0" : cell.DefaultValue;
                                }
                            }
                            else if (cell.Controltype == "14")
                            {
                                date = value.Count(f => f == '/') != 2 ? "" : value.Split('/')[2] + value.Split('/')[1] + value.Split('/')[0];
                                date = date.Replace(".", "");
                                if (ConvertHelpers.ConvertToInt(date, 0) == 0 && !date.Equals("0"))
                                {
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                                }
                            }
                        }
                        // Accepts one-based rows from DataLocationTemplateRowStart up to that
                        // start plus the number of stored rows. With a start of 20 and 3 rows,
                        // e.Row + 1 may be 20 to 23.
                        if ((e.Row + 1 >= tableInfo.Location.DataLocationTemplateRowStart) & (e.Row + 1 <= tableInfo.Location.DataLocationTemplateRowStart + tableInfo.RowsValues.Count))
                        {
                            // Each row-template cell whose one-based column equals the edited
                            // column applies its own control-type rule, using its own
                            // DefaultValue.
                            for (int i = 0; i < tableInfo.RowsInfo.Cells.Count; i++)
                            {
                                if (tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex == e.Column + 1)
                                {
                                    if (tableInfo.RowsInfo.Cells[i].Controltype == "16")
                                    {
                                        if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                                        {
                                            // Row-template cells write the default through Value,
                                            // where the static-cell branches above write through
                                            // Text.
                                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = string.IsNullOrEmpty(tableInfo.RowsInfo.Cells[i].DefaultValue) ? "0" : tableInfo.RowsInfo.Cells[i].DefaultValue;
                                        }
                                    }
                                    else if (tableInfo.RowsInfo.Cells[i].Controltype == "14")
                                    {
                                        date = value.Count(f => f == '/') != 2 ? "" : value.Split('/')[2] + value.Split('/')[1] + value.Split('/')[0];
                                        date = date.Replace(".", "");
                                        if (ConvertHelpers.ConvertToInt(date, 0) == 0 && !date.Equals("0"))
                                        {
                                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs after the normalisation above, so the change handlers see the corrected value
            // and not the raw input.
            cellChange(e.Row, e.Column);
            // Row and column are passed one-based, matching the metadata's numbering.
            WinDoWorkEvent.CellEditchange(winFpSpread,winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1);
        }

        /// <summary>
        /// Runs when a combo list closes. A combo with empty text is ignored. Otherwise cellChange
        /// runs for the cell, and any exception is logged instead of being raised.
        /// </summary>
        private void winFpSpread_ComboCloseUp(object sender, EditorNotifyEventArgs e)
        {
            if (string.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
            {
            }
            else
            {
                try
                {
                    cellChange(e.Row, e.Column);
                    // For menu "G9" the active cell moves to column 0 of the same row after the
                    // change.
                    if (WinSettings.MenuID == "G9")
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRow.Index, 0);
                }
                catch (Exception ex)
                {
                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                }
            }
        }

        /// <summary>
        /// Runs when the combo selection changes. A selection equal to the last one stored for the
        /// cell is skipped. For table cells of control types "39", "42", "43" and "58" the value is
        /// checked against other rows on the first sheet, and a duplicate is cleared with a
        /// message.
        /// </summary>
        private void winFpSpread_ComboSelChange(object sender, EditorNotifyEventArgs e)
        {
            if (string.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
            {
            }
            else
            {
                try
                {
                    string oldValue = "";
                    // The key is the row number followed by the column number as text, so row 5,
                    // column 3 gives "53". A missing key leaves oldValue null.
                    selectValueOld.TryGetValue(e.Row.ToString() + e.Column.ToString(), out oldValue);
                    // An unchanged selection stops here, except when TTPeriodInfo.menuID is "91"
                    // or "79", where the checks run again each time.
                    if (oldValue == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text && WinSettings.TTPeriodInfo.menuID != "91" && WinSettings.TTPeriodInfo.menuID != "79")
                    {
                        return;
                    }
                    // Stores the new value before the checks. The final write at the end of the
                    // try replaces it with whatever the checks leave in the cell.
                    HTKKFile.AddOrUpdateDicStr(selectValueOld, e.Row.ToString() + e.Column.ToString(), winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                    
                    HTKKCMCCellInfo cell;
                    cell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                    if (cell != null)
                    {
                    }
                    else
                    {
                        // Static cells get no check. Otherwise the table cell metadata is looked
                        // up by one-based row and column.
                        HTKKCMCTableCellInfo cellInfo =WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableCellInfo(e.Row + 1, e.Column + 1);                       
                        // Check chỉ tiêu [26] có trùng tiêu thức
                        if (cellInfo.Controltype == "39")
                        {
                            // The check always reads the first sheet, whichever sheet is active.
                            SheetView sheet = winFpSpread.Sheets[0];
                            string selectedValueTemp = sheet.Cells[e.Row, e.Column].Value.ToString();
                            string[] tableNames = new string[] { "01_TTDB_I" , "01_TTDB_III_A", "01_TTDB_III_B", "01_TTDB_III_C" };
                            // If the box at grid row 33, column N of the first sheet is ticked,
                            // column AD of the edited row is set to "0" before the duplicate scan.
                            bool chon = Convert.ToBoolean(sheet.Cells[33, HTKKFile.ColumnLettersToIndex("N") - 1].Value);
                            if (chon == true)
                            {
                                sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AD") - 1].Text = "0";
                            }
                            // Each named table is scanned separately. A duplicate in one table
                            // clears the selection and ends the scan of that table only, and the
                            // next table is still scanned.
                            foreach (string tableName in tableNames)
                            {
                                HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[0].Tables.Find(delegate (HTKKCMCTableInfo hTKKCMCTableInfo)
                                                                                                             {
                                                                                                                 return hTKKCMCTableInfo.BangKeEntity.TableName.Equals(tableName);
                                                                                                             });
                                // Table row numbers are one-based and the range includes both
                                // ends, so a start of 20 with 3 stored rows covers rows 20 to 22.
                                // These are grid rows 19 to 21, after the - 1 below.
                                int tRowStart = tableInfo.Location.DataLocationTemplateRowStart;
                                int tRowEnd = tRowStart + tableInfo.RowsValues.Count - 1;
                                string cellValue = string.Empty;
                                string selectedValue = string.Empty;
                                Dictionary<string, string> dicSelectedValue = new Dictionary<string, string>();

                                for (int indexRow = tRowStart; indexRow <= tRowEnd; indexRow++)
                                {
                                    // Texts are compared with an exact, case-sensitive match
                                    // between the displayed text of each row and the newly
                                    // selected value.
                                    cellValue = sheet.Cells[indexRow - 1, e.Column].Text;
                                    // A match counts only when e.Row + 1 lies between tRowStart and
                                    // tRowEnd and the matching row is not the edited one.
                                    if (cellValue.Equals(selectedValueTemp) && indexRow - 1 != e.Row && e.Row + 1 >= tRowStart && e.Row + 1 <= tRowEnd)
                                    {
                                        // Clears the selection and the related column named by
                                        // indexColumnSelectedValue, then shows message "0261".
                                        sheet.Cells[e.Row, e.Column].Text = "";
                                        sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cellInfo.indexColumnSelectedValue) - 1].Text = "";

                                        frmMessage msg = new frmMessage("0261", "3", "1", "Thông báo");
                                        msg.ShowDialog();
                                        break;

                                    }
                                }
                            }
                        }
                        // Control type "58" scans only the first table of the first sheet. Unlike
                        // types "39" and "42", it does not require the edited row to lie inside
                        // that table's range.
                        if (cellInfo.Controltype == "58")
                        {
                            HTKKCMCToKhaiInfo toKhai = WinSettings.ToKhaiInfo;
                            SheetView sheet = winFpSpread.Sheets[0];
                            string selectedValueTemp = sheet.Cells[e.Row, e.Column].Value.ToString();
                            HTKKCMCSheetInfo sheetInfo = toKhai.SheetInfos[0];
                            HTKKCMCTableInfo tableInfo = sheetInfo.Tables[0];
                            int tRowStart = tableInfo.Location.DataLocationTemplateRowStart;
                            int tRowEnd = tRowStart + tableInfo.RowsValues.Count - 1;
                            Dictionary<string, string> dicSelectedValue = new Dictionary<string, string>();
                            string cellValue = string.Empty;

                            for (int i = tRowStart; i <= tRowEnd; i++)
                            {
                                cellValue = sheet.Cells[i - 1, e.Column].Text;
                                // Any other row in the range with the same text counts as a
                                // duplicate, and the edited row itself is skipped.
                                if (cellValue.Equals(selectedValueTemp) && i - 1 != e.Row)
                                {
                                    frmMessage msg = new frmMessage("0445", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    sheet.Cells[e.Row, e.Column].Text = "";
                                    sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cellInfo.indexColumnSelectedValue) - 1].Text = "";
                                    // A duplicate here also clears column AA of the edited row,
                                    // besides the selected cell and its related column.
                                    sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                                    break;

                                }
                            }
                        }
                        // Control type "43" runs the same scan and clearing as type "58", with the
                        // same message "0445".
                        if (cellInfo.Controltype == "43")
                        {
                            HTKKCMCToKhaiInfo toKhai = WinSettings.ToKhaiInfo;
                            SheetView sheet = winFpSpread.Sheets[0];
                            string selectedValueTemp = sheet.Cells[e.Row, e.Column].Value.ToString();
                            HTKKCMCSheetInfo sheetInfo = toKhai.SheetInfos[0];
                            HTKKCMCTableInfo tableInfo = sheetInfo.Tables[0];
                            int tRowStart = tableInfo.Location.DataLocationTemplateRowStart;
                            int tRowEnd = tRowStart + tableInfo.RowsValues.Count - 1;
                            Dictionary<string, string> dicSelectedValue = new Dictionary<string, string>();
                            string cellValue = string.Empty;

                            for (int i = tRowStart; i <= tRowEnd; i++)
                            {
                                cellValue = sheet.Cells[i - 1, e.Column].Text;
                                if (cellValue.Equals(selectedValueTemp) && i - 1 != e.Row)
                                {
                                    frmMessage msg = new frmMessage("0445", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    sheet.Cells[e.Row, e.Column].Text = "";
                                    sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cellInfo.indexColumnSelectedValue) - 1].Text = "";
                                    sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                                    break;

                                }
                            }
                        }
                        //Check chỉ tiêu [22] có trùng tiêu thức
                        if (cellInfo.Controltype == "42")
                        {
                            // Control type "42" repeats the type "39" scan on table "01_TTDB_II"
                            // alone, without the checkbox step, and shows the message before
                            // clearing.
                            SheetView sheet = winFpSpread.Sheets[0];
                            string selectedValueTemp = sheet.Cells[e.Row, e.Column].Value.ToString();
                            string[] tableNames = new string[] { "01_TTDB_II" };
                            foreach (string tableName in tableNames)
                            {
                                HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[0].Tables.Find(delegate (HTKKCMCTableInfo hTKKCMCTableInfo)
                                {
                                    return hTKKCMCTableInfo.BangKeEntity.TableName.Equals(tableName);
                                });
                                int tRowStart = tableInfo.Location.DataLocationTemplateRowStart;
                                int tRowEnd = tRowStart + tableInfo.RowsValues.Count - 1;
                                string cellValue = string.Empty;
                                string selectedValue = string.Empty;
                                Dictionary<string, string> dicSelectedValue = new Dictionary<string, string>();

                                for (int indexRow = tRowStart; indexRow <= tRowEnd; indexRow++)
                                {
                                    cellValue = sheet.Cells[indexRow - 1, e.Column].Text;
                                    if (cellValue.Equals(selectedValueTemp) && indexRow - 1 != e.Row && e.Row + 1 >= tRowStart && e.Row + 1 <= tRowEnd)
                                    {
                                        frmMessage msg = new frmMessage("0261", "3", "1", "Thông báo");
                                        msg.ShowDialog();
                                        sheet.Cells[e.Row, e.Column].Text = "";
                                        sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cellInfo.indexColumnSelectedValue) - 1].Text = "";
                                        break;

                                    }
                                }
                            }
                        }
                        if (cellInfo.Controltype == "64")
                        {
                        }
                    }
                    // Stores the value left after the checks. When a duplicate was cleared this is
                    // "", so picking the same item again is not skipped as unchanged.
                    HTKKFile.AddOrUpdateDicStr(selectValueOld, e.Row.ToString() + e.Column.ToString(), winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                }
                catch (Exception ex)
                {
                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                }
            }
        }

        private void winFpSpread_ComboCloseDown(object sender, EditorNotifyEventArgs e)
        {
        }

        /// <summary>
        /// Passes a click to WinDoWorkEvent.ButtonClick only for cells whose cell type is a button
        /// or a check box.
        /// </summary>
        private void winFpSpread_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            ButtonCellType cellType = new ButtonCellType();
            CheckBoxCellType Boolcbox = new CheckBoxCellType();
            // Compares exact runtime types, so a subclass of either cell type does not match.
            if (winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType.GetType() == cellType.GetType() || winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType.GetType() == Boolcbox.GetType()
                )
            {
                WinDoWorkEvent.ButtonClick(winFpSpread, e.Row, e.Column);
            }


        }
        /// <summary>
        /// For menu "G2", rows are hidden or shown to filter the table by the tax office codes and
        /// the search text. For other menus, each click moves to the next matching row below the
        /// cursor index, and can wrap back to the first row.
        /// </summary>
        private void btnTimKiem_Click(object sender, EventArgs e)
        {
            if (WinSettings.MenuID.Equals("G2"))
            {
                string maCQT = "";
                string macqt = "";
                string tendv = "";
                string mahs = "";
                int numRow = 0;
                int indexSheet = winFpSpread.ActiveSheetIndex;
                numRow = WinSettings.ToKhaiInfo.SheetInfos[indexSheet].Tables[0].RowsValues.Count;
                // totalRow is the grid row just past the table's rows, for the search start used
                // here.
                totalRow = startRowTimKiemDADT + numRow;
               
                // The sub-office code is read only when an office code is chosen, so the
                // sub-office list has effect only together with it.
                maCQT = cbbCQTCuc.SelectedValue.ToString();
                if (!maCQT.Equals(""))
                {
                    macqt = cbbCQTChiCuc.SelectedValue.ToString();
                }
               
                mahs = txtTimKiem.Text.Trim();
                //trước khi tìm kiếm thì cũng hiện thị tất cả
                for (int m = 0; m < numRow; m++)
                {
                    // Every table row is shown again first, so each search filters the full list
                    // and not the result of the last search.
                    winFpSpread.Sheets[indexSheet].Rows[startRowTimKiemDADT + m].Visible = true;
                }
                // The branches test column W for the office code and column X for the sub-office
                // code. A row is hidden when a chosen code differs, or when the search text is not
                // empty and is missing from the chosen column.
                if (!maCQT.Equals("") && !macqt.Equals(""))
                {
                    for (int m = 0; m < numRow; m++)
                    {

                        string macucthue = "";
                        string machicuc = "";                        
                        
                        macucthue = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, HTKKFile.ColumnLettersToIndex("W") - 1].Text;
                        machicuc = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, HTKKFile.ColumnLettersToIndex("X") - 1].Text;


                        // dicTimKiemValue maps the text chosen in cbbTimKiem to a one-based column
                        // number. An entry missing from it throws KeyNotFoundException.
                        tendv = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;

                        if (!maCQT.Equals(macucthue) || !macqt.Equals(machicuc))
                        {
                            winFpSpread.Sheets[indexSheet].Rows[startRowTimKiemDADT + m].Visible = false;
                        }
                        else
                        {
                            // Contains is a case-sensitive substring test. An empty search text
                            // filters nothing.
                            if (!mahs.Equals("") && !tendv.Contains(mahs))
                            {
                                winFpSpread.Sheets[indexSheet].Rows[startRowTimKiemDADT + m].Visible = false;
                            }
                        } 
                    }
                }
                else if (!maCQT.Equals(""))
                {
                    for (int m = 0; m < numRow; m++)
                    {

                        string macucthue = "";
                        string machicuc = "";
                        
                        
                        macucthue = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, HTKKFile.ColumnLettersToIndex("W") - 1].Text;
                        machicuc = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, HTKKFile.ColumnLettersToIndex("X") - 1].Text;


                        tendv = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;

                        if (!maCQT.Equals(macucthue))
                        {
                            winFpSpread.Sheets[indexSheet].Rows[startRowTimKiemDADT + m].Visible = false;
                        }
                        else
                        {
                            if (!mahs.Equals("") && !tendv.Contains(mahs))
                            {
                                winFpSpread.Sheets[indexSheet].Rows[startRowTimKiemDADT + m].Visible = false;
                            }
                        }
                    }
                }
                else if (!macqt.Equals(""))
                {                   
                    for (int m = 0; m < numRow; m++)
                    {

                        string macucthue = "";
                        string machicuc = "";
                        
                        macucthue = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, HTKKFile.ColumnLettersToIndex("W") - 1].Text;
                        machicuc = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, HTKKFile.ColumnLettersToIndex("X") - 1].Text;


                        tendv = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;

                        if (!macqt.Equals(machicuc))
                        {
                            winFpSpread.Sheets[indexSheet].Rows[startRowTimKiemDADT + m].Visible = false;
                        }
                        else
                        {
                            if (!mahs.Equals("") && !tendv.Contains(mahs))
                            {
                                winFpSpread.Sheets[indexSheet].Rows[startRowTimKiemDADT + m].Visible = false;
                            }
                        }
                    }
                }
                else
                {
                    // With no office chosen, only the search text filters the rows.
                    for (int m = 0; m < numRow; m++)
                    {
                        tendv = winFpSpread.Sheets[indexSheet].Cells[startRowTimKiemDADT + m, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;

                        if (!mahs.Equals("") && !tendv.Contains(mahs))
                        {
                            winFpSpread.Sheets[indexSheet].Rows[startRowTimKiemDADT + m].Visible = false;
                        }
                    }
                }
            }
            else
            {
                // An empty search text shows message "0160" and does not move the cursor.
                if (HTKKFormater.isNullString(txtTimKiem.Text))
                {
                    frmMessage mmsg = new frmMessage("0160", "3", "1", "Thông báo");
                    mmsg.ShowDialog();
                }
                else
                {
                    int numRow = 0;
                    int indexSheet = winFpSpread.ActiveSheetIndex;
                    numRow = WinSettings.ToKhaiInfo.SheetInfos[indexSheet].Tables[0].RowsValues.Count;
                    // totalRow here counts from startRowTimKiem and sets the end row of the search
                    // range.
                    totalRow = startRowTimKiem + numRow;
                    int FoundRow = 0; // FoundCol will be filled with the column index of the cell
                    //  that the search text was found in.
                    int FoundCol = 0;

                    string sRet = "";

                    winFpSpread.Sheets[indexSheet].ClearSelection();

                    // The search runs only in the chosen column, from row index to row index +
                    // totalRow. The found row and column are returned through FoundRow and
                    // FoundCol, and a not-found result leaves FoundRow below zero for the test
                    // below.
                    sRet = winFpSpread.Search(indexSheet, txtTimKiem.Text.Trim(), false, false, false, false, index, dicTimKiemValue[cbbTimKiem.Text] - 1, index + totalRow, dicTimKiemValue[cbbTimKiem.Text] - 1, ref FoundRow, ref FoundCol); // Find the search text.
                    if (FoundRow > -1)
                    {
                        ar = winFpSpread.Sheets[indexSheet].Rows[FoundRow];                  
                        // The cursor moves past the match, so the next click finds the next
                        // occurrence. For example, a match at row 30 sets index to 31.
                        index = FoundRow + 1;
                        winFpSpread.Sheets[indexSheet].SetActiveCell(FoundRow, WinSettings.ToKhaiInfo.SheetInfos[indexSheet].Tables[0].iColumnSTT - 1);
                        // The selection starts at the STT column and spans as many columns as the
                        // first stored row has values, so the whole record is highlighted.
                        winFpSpread.Sheets[indexSheet].AddSelection(FoundRow, WinSettings.ToKhaiInfo.SheetInfos[indexSheet].Tables[0].iColumnSTT - 1 ,1,WinSettings.ToKhaiInfo.SheetInfos[indexSheet].Tables[0].RowsValues[0].RowValue.Count);
                        winFpSpread.SetViewportTopRow(0, FoundRow);
                    }
                    else
                    {
                        // With no match below a cursor past 21, the user is asked whether to
                        // search again from the top.
                        if (index > 21)
                        {
                            frmMessage msgTimKiem = new frmMessage("0459", "5", "2", "Thông báo");
                            msgTimKiem.ShowDialog();
                            if (msgTimKiem.Yes)
                            {
                                winFpSpread.Sheets[indexSheet].ClearSelection();
                                index = 21;
                                // Runs the search again with index set to 21. If that also finds
                                // nothing, index is no longer above 21, so the else branch shows a
                                // message and the recursion ends.
                                btnTimKiem_Click(sender,e);
                            }
                        }
                        else
                        {
                            frmMessage mmsg = new frmMessage("0160", "3", "", "Thông báo");
                            mmsg.ShowDialog();
                            // Resets the cursor so the next click starts again from row 21.
                            index = 21;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Sets which toolbar buttons are visible for the current menu ID, from attributes in
        /// Button.XML, then applies fixed per-menu changes.
        /// </summary>
        private void LoadButton()
        {
            string fileXML = "Button.XML";
            // Button.XML is found by a relative path. If it is missing, the settings from the file
            // and the "N7" block below are skipped, but the checks after this block still run.
            if (File.Exists(fileXML))
            {
                XmlDataDocument xmld = new XmlDataDocument();
                // With XmlResolver set to null, external resources referenced by the file are not
                // fetched during the load.
                xmld.XmlResolver = null;
                FileStream fs = new FileStream(fileXML, FileMode.Open, FileAccess.Read);
                xmld.Load(fs);
                XmlNodeList nodeList = xmld.GetElementsByTagName("Button");
                for (int i = 0; i < nodeList.Count; i++)
                {
                    // Only Button elements whose ID equals the menu ID are used. If several match,
                    // the last one decides.
                    if (nodeList[i].Attributes["ID"].Value == WinSettings.ToKhaiInfo.MenuID)
                    {                        
                        // Each attribute works the same way: the value "1" shows the button, and
                        // any other value or a missing attribute hides it.
                        string enable = nodeList[i].Attributes["ThemPhuLuc"] == null ? "" : nodeList[i].Attributes["ThemPhuLuc"].Value;
                        if (enable == "1")
                        {
                            btnThemPhuLuc.Visible = true;
                        }
                        else btnThemPhuLuc.Visible = false;

                        enable = nodeList[i].Attributes["Ghi"] == null ? "" : nodeList[i].Attributes["Ghi"].Value;
                        if (enable == "1") cmdSave.Visible = true;
                        else cmdSave.Visible = false;

                        enable = nodeList[i].Attributes["Xoa"] == null ? "" : nodeList[i].Attributes["Xoa"].Value;
                        if (enable == "1") cmdDelete.Visible = true;
                        else cmdDelete.Visible = false;

                        enable = nodeList[i].Attributes["TaiToKhai"] == null ? "" : nodeList[i].Attributes["TaiToKhai"].Value;
                        if (enable == "1") cmdLoadToKhai.Visible = true;
                        else cmdLoadToKhai.Visible = false;

                        enable = nodeList[i].Attributes["NhapLai"] == null ? "" : nodeList[i].Attributes["NhapLai"].Value;
                        if (enable == "1") cmdClear.Visible = true;
                        else cmdClear.Visible = false;

                        enable = nodeList[i].Attributes["In"] == null ? "" : nodeList[i].Attributes["In"].Value;
                        if (enable == "1") cmdPrint.Visible = true;
                        else cmdPrint.Visible = false;

                        enable = nodeList[i].Attributes["KiemTra"] == null ? "" : nodeList[i].Attributes["KiemTra"].Value;
                        if (enable == "1") cmdKiemTra.Visible = true;
                        else cmdKiemTra.Visible = false;

                        enable = nodeList[i].Attributes["KetXuat"] == null ? "" : nodeList[i].Attributes["KetXuat"].Value;
                        if (enable == "1") cmdExport.Visible = true;
                        else cmdExport.Visible = false;

                        enable = nodeList[i].Attributes["NhapTuXML"] == null ? "" : nodeList[i].Attributes["NhapTuXML"].Value;
                        if (enable == "1") cmdImportXML.Visible = true;
                        else cmdImportXML.Visible = false;

                        enable = nodeList[i].Attributes["Dong"] == null ? "" : nodeList[i].Attributes["Dong"].Value;
                        if (enable == "1") cmdExit.Visible = true;
                        else cmdExit.Visible = false;

                        enable = nodeList[i].Attributes["TaiBangKe"] == null ? "" : nodeList[i].Attributes["TaiBangKe"].Value;
                        if (enable == "1") btnTaiBangKe.Visible = true;
                        else btnTaiBangKe.Visible = false;

                        enable = nodeList[i].Attributes["TaiBangKe"] == null ? "" : nodeList[i].Attributes["TaiBangKe"].Value;
                        if (enable == "1") btnTaiBangKe.Visible = true;
                        else btnTaiBangKe.Visible = false;
                        // For a declaration of type "B" with a non-empty KieuKHBS, the
                        // btnTongHopKHBS button is shown unless the menu ID appears in the
                        // "~"-separated list. The check is a substring search on that list string.
                        if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS != ""
                            && "I5~K1~K6~K8~K9~M7~N1~N9~O8~O9~".IndexOf(WinSettings.MenuID) < 0)
                        {
                            btnTongHopKHBS.Visible = true;
                            // Among those, btnThemPhuLuc stays visible only for menu IDs found in
                            // this comma-separated list.
                            if (!"30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(WinSettings.MenuID))
                                btnThemPhuLuc.Visible = false;
                        }
                        else btnTongHopKHBS.Visible = false;
                    }
                }

                // For menu "N7" with type "B", every button set from the file is hidden except
                // cmdExit. btnTongHopKHBS keeps the state set above.
                if (WinSettings.ToKhaiInfo.MenuID == "N7" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    btnThemPhuLuc.Visible = false;
                    cmdSave.Visible = false;
                    cmdDelete.Visible = false;
                    cmdLoadToKhai.Visible = false;
                    cmdClear.Visible = false;
                    cmdPrint.Visible = false;
                    cmdKiemTra.Visible = false;
                    cmdExport.Visible = false;
                    cmdImportXML.Visible = false;
                    btnTaiBangKe.Visible = false;
                }

            }

            // hien thi nut custom neu dang lam truong TH mau 30
            if (WinSettings.MenuID == "30" && WinSettings.TTPeriodInfo.KieuKy == "Q")
                btnCustom.Visible = true;
            // Menu "95" shows btnTaiBangKe whatever the file says, because this runs after the
            // file settings.
            if(WinSettings.ToKhaiInfo.MenuID == "95")
            {
                btnTaiBangKe.Visible = true;
            }
            // Called last, after every visibility change above, so it arranges the panel with the
            // final set of visible buttons.
            ArrangeHorizonPanel(pnButon);
        }
    }
}

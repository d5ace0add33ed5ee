/*
 * Copies rows from a source list spreadsheet (the BangKe spread) into the detail tables of a
 * declaration spreadsheet (the ToKhai spread). Rows are grouped into one table per distinct code
 * or name value, read from columns that the form's XML names. GetDataFromExcelFileGroupF7 drives
 * the import: GetInfoTableCoTaiBangKe picks the template table, GetValueColMaTenByGroup reads each
 * row's grouping values, GetTableInGroup or GetCountTables with InsertTable choose the group
 * table, SetValueToHeader labels it, and GetValueAndFormat converts each mapped cell.
 * DeleteTables1 brings the sheet back to a single table before an import and after a failed one.
 * Positions held in HTKKCMCSheetInfo are 1-based, so each sheet access subtracts one, and errors
 * flow back through the shared ref status string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Xml;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread;


namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Returns true once any source value has been written, or when the import stopped on a
        /// format error. It returns false when no XML Section is marked for import, and also when
        /// no row produced a value. Failures inside a row are logged and that row is skipped, so
        /// one bad row does not end the loop.
        /// </summary>
        public static bool GetDataFromExcelFileGroupF7(FarPoint.Win.Spread.FpSpread ToKhaiWinFpSpread, FarPoint.Win.Spread.FpSpread BangKeWinFpSpread, 
            HTKKCMCSheetInfo ToKhaisInfo, XmlNode xmlRootNode, int DataLocationTaiBangKeRowStart, int rowStartNext, bool themDuLieu, ref string status)
        {
             rowStartNext = DataLocationTaiBangKeRowStart;

            int tableIndex0 = 0; //index of Table in info
            int tableRow = 0;

            bool isCheckValue = false;
            try
            {
                
                // This is 0 or -1 for every input, because GetInfoTableCoTaiBangKe only checks
                // whether any Section carries TaiBangKe="1".
                tableIndex0 = GetInfoTableCoTaiBangKe(xmlRootNode, ToKhaisInfo);
                if (tableIndex0 < 0)
                {
                    return false;
                }

                // When themDuLieu is false, all extra tables and rows are removed first, so the
                // import starts from one empty table. When it is true, new rows are appended to
                // the data already on the sheet.
                if (themDuLieu == false) //tu dong import
                {
                    DeleteTables1(ToKhaiWinFpSpread, ToKhaisInfo, tableIndex0);
                }

                // Lấy dữ liệu của bảng kê, sau 1 lần lặp thì sử dụng đối tượng này ở ngoài Cho nhanh.
                HTKKCMCRowInfo rowInfo = ToKhaisInfo.Tables[tableIndex0].RowsInfo; //Get row Info

                
                // DataLocationTaiBangKeRowStart is a 1-based row in the source sheet, while
                // tableRow is a 1-based row in the declaration sheet.
                int rowStart = DataLocationTaiBangKeRowStart;    //bang ke row index
                tableRow = ToKhaisInfo.Tables[tableIndex0].Location.DataLocationTemplateRowStart; //Tờ khai row index

                // BKiRow is 0-based, so it starts one below rowStart and stops at the last
                // non-empty row of the source's active sheet.
                for (int BKiRow = rowStart - 1; BKiRow <= BangKeWinFpSpread.Sheets[BangKeWinFpSpread.ActiveSheetIndex].NonEmptyRowCount - 1; BKiRow++)
                {
                    try
                    {
                        string BangKeValueColMa = "", BangKeValueColTen = "";
                        int toKhaiColMa = -1, toKhaiColTen = -1;
                        // The caller resets the four outputs to empty and -1 for each row, because
                        // GetValueColMaTenByGroup leaves them untouched when the XML has no
                        // grouping cell.
                        GetValueColMaTenByGroup(BangKeWinFpSpread.Sheets[BangKeWinFpSpread.ActiveSheetIndex], xmlRootNode, BKiRow, ref BangKeValueColMa, ref BangKeValueColTen, ref toKhaiColMa, ref toKhaiColTen, ref status);
                        if (string.IsNullOrEmpty(BangKeValueColMa) && string.IsNullOrEmpty(BangKeValueColTen)) //khong co du lieu trong bang ke
                        { 
                            //dung neu co loi chay ngoai f8
                            if (!string.IsNullOrEmpty(status))
                            {                                
                                DeleteTables1(ToKhaiWinFpSpread, ToKhaisInfo, tableIndex0);

                                BangKeWinFpSpread.ResumeLayout();
                                ToKhaiWinFpSpread.ResumeLayout();
                                return true;
                            }
                            continue;
                        }
                        //Get GroupTable index, GroupTable phai ok de phan tiep theo k loi
                        if (!(string.IsNullOrEmpty(BangKeValueColMa) && string.IsNullOrEmpty(BangKeValueColTen)) && (toKhaiColMa >= 0 || toKhaiColTen >= 0))
                        {
                            // Looks for an existing table whose header already holds this row's
                            // code or name; -1 means this group has not been seen yet.
                            int tableIndexNow = GetTableInGroup(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], ToKhaisInfo, BangKeValueColMa, BangKeValueColTen, tableRow, toKhaiColMa, toKhaiColTen); //Index table
                            
                            //co #de trong, chua ton tai table, bat dau tu tao f8. neu chi 1 cot nhap lan dau bo qua buoc nay
                            if (tableIndexNow < 0)
                            {
                                // coGiaTriNhanh tells whether the first table's header already
                                // shows a value. When both the name and the code are present, the
                                // result of the code check replaces the name check.
                                bool coGiaTriNhanh = false;
                                int rowHeaderIndex = ToKhaisInfo.Tables[tableIndex0].Header.StaticCells[0].CellTemplate.RowIndex;
                                
                                if (!string.IsNullOrEmpty(BangKeValueColTen))
                                {
                                    var val1 = ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].Cells[rowHeaderIndex - 1, toKhaiColTen - 1].Value;
                                    coGiaTriNhanh = (val1 != null && !string.IsNullOrEmpty(val1.ToString()));
                                }

                                if (!string.IsNullOrEmpty(BangKeValueColMa))
                                {
                                    var val2 = ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].Cells[rowHeaderIndex - 1, toKhaiColMa - 1].Value;
                                    coGiaTriNhanh = (val2 != null && !string.IsNullOrEmpty(val2.ToString()));
                                }

                                // Example: with only the default table and an empty header,
                                // GetCountTables returns 0, so the first group reuses table 0. For
                                // the next new group the header is filled, the count of 1 is
                                // returned, and a table is inserted after index 0 and becomes
                                // index 1.
                                tableIndexNow = GetCountTables(ToKhaisInfo, coGiaTriNhanh);
                                if (tableIndexNow > 0)
                                {
                                    WinSpreadProcess.InsertTable(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], tableIndexNow - 1, ToKhaisInfo);
                                    fpSpReindexingSheetTemplate(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], ToKhaisInfo);                                                                      
                                    WinDoWorkEvent.UpdateFormula(ToKhaiWinFpSpread, ToKhaiWinFpSpread.ActiveSheetIndex);
                                    // Simulates an F7 key press at the active cell, passing
                                    // 1-based row and column, so the spread runs its key handling
                                    // for the new table.
                                    WinDoWorkEvent.KeyPress(ToKhaiWinFpSpread, ToKhaiWinFpSpread.ActiveSheetIndex, ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].ActiveRow.Index + 1, ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].ActiveColumn.Index + 1, null, Keys.F7);
                                    tableRow = ToKhaisInfo.Tables[tableIndexNow].Location.DataLocationTemplateRowStart; //Tờ khai row index
                                }
                            }

                            // add and set value into table header
                            SetValueToHeader(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], ToKhaisInfo, tableIndexNow, BangKeValueColMa, BangKeValueColTen, tableRow, toKhaiColMa, toKhaiColTen);                         
                            
                            // Reread after the header write, because inserting a table can shift
                            // where this table's data starts.
                            tableRow = ToKhaisInfo.Tables[tableIndexNow].Location.DataLocationTemplateRowStart;//in add table

                            // Builds the current content of the table's first data row. The first
                            // cell takes its default value instead of the sheet value, and null
                            // cells become empty strings.
                            List<string> rowValue = new List<string>();
                            int cellIndex0 = 0;
                            foreach (HTKKCMCTableCellInfo cell in ToKhaisInfo.Tables[tableIndexNow].RowsInfo.Cells)
                            {
                                try
                                {
                                    object val = null;
                                    if (cellIndex0 == 0)
                                        val = cell.DefaultValue;
                                    else
                                        val = ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].Cells[tableRow - 1, cell.CellTemplate.ColIndex-1].Value;
                                    rowValue.Add(val == null ? "" : val.ToString().Trim());
                                    cellIndex0++;
                                }
                                catch (Exception ex)
                                {
                                    HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                                }
                            }

                            // When HaveToValidateRow returns true, the target moves below the
                            // table's existing rows and a new row is inserted there. Example: data
                            // start 10 with 3 RowsValues gives tableRow 13, and the insert goes at
                            // 0-based row 12.
                            Boolean rsCheck = GeneralFunctions.HaveToValidateRow(rowInfo, rowValue.ToArray());
                            if (rsCheck)
                            {
                                tableRow = tableRow + ToKhaisInfo.Tables[tableIndexNow].RowsValues.Count;
                                GeneralFunctions.InsertTableRow(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], tableRow - 1, -1, tableRow - 1, -1, -1, ToKhaisInfo, tableIndexNow);
                            }

                            //Move value to cell
                            string strErr = "";
                            // Only cells with a CellBangKe mapping are copied. The source column
                            // comes from CellBangKe and the target column from CellTemplate, both
                            // 1-based.
                            for (int BKiCol = 0; BKiCol < rowInfo.Cells.Count; BKiCol++)
                            {
                                try
                                {
                                    // check CellBangKe of HTKKCMCTableCellInfo have define -> set value else pass

                                    if (rowInfo.Cells[BKiCol].CellBangKe != null)
                                    {
                                        string value = GetValueAndFormat(BangKeWinFpSpread.Sheets[BangKeWinFpSpread.ActiveSheetIndex], rowInfo, BKiRow, BKiCol, ref status);
                                        // status is a shared ref value, so any non-empty status
                                        // here stops this row's copy and is reported as a format
                                        // error at the position stored in status.
                                        if (!string.IsNullOrEmpty(status))
                                        {
                                            strErr = strErr + "Bảng kê không đúng định dạng tại vị trí " + status + "\r\n";
                                            break;
                                        }
                                        // Values are written as strings, including dates already
                                        // turned into dd/MM/yyyy text.
                                        ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex].Cells[tableRow - 1, rowInfo.Cells[BKiCol].CellTemplate.ColIndex - 1].Value = value;
                                        isCheckValue = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                                }
                            }
                            // On a format error the collected message replaces status, the tables
                            // are reset to their empty state, and the loop over source rows ends.
                            if (!string.IsNullOrEmpty(strErr))
                            {
                                status = strErr;

                                DeleteTables1(ToKhaiWinFpSpread, ToKhaisInfo, tableIndex0);

                                BangKeWinFpSpread.ResumeLayout();
                                ToKhaiWinFpSpread.ResumeLayout();
                                isCheckValue = true;
                                break;
                            }
                        }                       
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                // Reindexes the sheet info once more so table and row positions match the sheet
                // after all inserts.
                GeneralFunctions.fpSpReindexingSheetTemplate(ToKhaiWinFpSpread.Sheets[ToKhaiWinFpSpread.ActiveSheetIndex], ToKhaisInfo);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            return isCheckValue;


        }

        #region Delete Tables

        /// <summary>
        /// Removes every table from the last one down to index 1, then trims table tableIndex0 to
        /// one row with default values. Each step reindexes the info, updates formulas and
        /// simulates a key press, so the spread's own handlers see each change.
        /// </summary>
        public static void DeleteTables1(FarPoint.Win.Spread.FpSpread ToKhaiWinFpSpread, HTKKCMCSheetInfo ToKhaisInfo, int tableIndex0)
        {
            int i = ToKhaisInfo.Tables.Count - 1;
            for (; i >= 1; i--)
            {
                // The 0-based start row is read before RemoveTable runs, while the table still
                // exists; the active cell is then placed there for the F8 key press.
                int row = ToKhaisInfo.Tables[i].Location.DataLocationTemplateRowStart - 1;
                int col = 0;

                RemoveTable(ToKhaiWinFpSpread.ActiveSheet, i, ToKhaisInfo);
                fpSpReindexingSheetTemplate(ToKhaiWinFpSpread.ActiveSheet, ToKhaisInfo);
                WinDoWorkEvent.UpdateFormula(ToKhaiWinFpSpread, ToKhaiWinFpSpread.ActiveSheetIndex);
                ToKhaiWinFpSpread.ActiveSheet.SetActiveCell(row, col);
                WinDoWorkEvent.KeyPress(ToKhaiWinFpSpread, ToKhaiWinFpSpread.ActiveSheetIndex, ToKhaiWinFpSpread.ActiveSheet.ActiveRow.Index + 1, ToKhaiWinFpSpread.ActiveSheet.ActiveColumn.Index + 1, null, Keys.F8);
            }
            // Only runs when the table has more than one data row; a single row is left untouched,
            // including its values.
            if (ToKhaisInfo.Tables[tableIndex0].RowsValues.Count > 1)
            {
                int row = ToKhaisInfo.Tables[tableIndex0].Location.DataLocationTemplateRowStart - 1;
                int col = 0;
                ToKhaiWinFpSpread.ActiveSheet.SetActiveCell(row, col);
                int topRowOfRange = ToKhaisInfo.Tables[tableIndex0].Location.DataLocationTemplateRowStart - 1;

                // The active first data row takes the value GeneralFunctions.GetValue returns for
                // row ActiveRow.Index + 2 and column ActiveColumn.Index + 1.
                ToKhaiWinFpSpread.ActiveSheet.Cells[ToKhaiWinFpSpread.ActiveSheet.ActiveRow.Index, ToKhaiWinFpSpread.ActiveSheet.ActiveColumn.Index].Value =
                   GeneralFunctions.GetValue(ToKhaiWinFpSpread.ActiveSheet, ToKhaiWinFpSpread.ActiveSheet.ActiveRow.Index + 2, ToKhaiWinFpSpread.ActiveSheet.ActiveColumn.Index + 1);

                var tableRowsValuesCount = ToKhaisInfo.Tables[tableIndex0].RowsValues.Count;
                // Each pass removes entry j from RowsValues and one sheet row at the table's top
                // data row, then reindexes only this table. Row 0 is kept.
                for (int j = tableRowsValuesCount - 1; j >= 1; j--)
                {
                    row = ToKhaisInfo.Tables[tableIndex0].Location.DataLocationTemplateRowStart + j - 1;
                    ToKhaiWinFpSpread.ActiveSheet.SetActiveCell(row, col);
                    ToKhaisInfo.Tables[tableIndex0].RowsValues.RemoveAt(j);
                    RemoveDataRows(ToKhaiWinFpSpread.ActiveSheet, topRowOfRange, 1, ToKhaisInfo);
                    fpSpReindexingTableTemplate(ToKhaiWinFpSpread.ActiveSheet, ToKhaisInfo.Tables[tableIndex0]);
                    WinDoWorkEvent.UpdateFormula(ToKhaiWinFpSpread, ToKhaiWinFpSpread.ActiveSheetIndex);
                    WinDoWorkEvent.KeyPress(ToKhaiWinFpSpread, ToKhaiWinFpSpread.ActiveSheetIndex, ToKhaiWinFpSpread.ActiveSheet.ActiveRow.Index + 1, ToKhaiWinFpSpread.ActiveSheet.ActiveColumn.Index + 1, null, Keys.F6);
                }
                row = ToKhaisInfo.Tables[tableIndex0].Location.DataLocationTemplateRowStart - 1;
                ToKhaiWinFpSpread.ActiveSheet.SetActiveCell(row, col);
                // Resets each cell of the remaining row to its default value, using the cell's
                // control type for binding.
                for (int colIndex = 0; colIndex < ToKhaisInfo.Tables[tableIndex0].RowsInfo.Cells.Count; colIndex++)
                {
                    fpSpBindDataCell(
                        ToKhaiWinFpSpread.ActiveSheet, ToKhaiWinFpSpread.ActiveSheet.ActiveRow.Index + 1,
                        ToKhaisInfo.Tables[tableIndex0].RowsInfo.Cells[colIndex].CellTemplate.ColIndex, ToKhaisInfo.Tables[tableIndex0].RowsInfo.Cells[colIndex].Controltype,
                        ToKhaisInfo.Tables[tableIndex0].RowsInfo.Cells[colIndex].DefaultValue);
                }
            }


        }

        /// <summary>
        /// Clears tables from the end down to tableIndex0 with DeleteTableF8, then trims the first
        /// table's data rows and resets its first row and header cells to their defaults. It works
        /// on a SheetView and logs any exception instead of throwing.
        /// </summary>
        public static void Deletetables(SheetView ToKhaisView, HTKKCMCSheetInfo sInfo, int tableIndex0, int sheetIndex)
        {
            try
            {
                int tableCount = sInfo.Tables.Count;
                for (int i = tableCount - 1; i >= tableIndex0; i--)
                {
                    // Compares against the current count, so an index is skipped whenever it is
                    // the last table in the list at that moment.
                    if (i < sInfo.Tables.Count - 1)
                    {
                        if (sInfo.Tables[i] != null)
                        {
                            var tableRow = sInfo.Tables[i].Location.TableTemplateRowStart;//Tờ khai row index
                            GeneralFunctions.DeleteTableF8(ToKhaisView, sInfo, i, tableRow - 1, 0, false);
                        }
                    }
                }
                int topRowOfRange;
                if (sInfo.Tables[tableIndex0].RowsValues.Count > 1)
                {
                    topRowOfRange = sInfo.Tables[tableIndex0].Location.DataLocationTemplateRowStart;//in add table
                    // The number of rows to remove is taken from table 0's RowsValues, not from
                    // table tableIndex0.
                    GeneralFunctions.RemoveDataRows(ToKhaisView, tableIndex0, topRowOfRange - 1, (sInfo.Tables[0].RowsValues.Count - 1), sInfo);
                }

                if (sInfo.Tables[tableIndex0].RowsValues.Count > 0)
                {
                    topRowOfRange = sInfo.Tables[tableIndex0].Location.DataLocationTemplateRowStart;//in add table
                    //clear data
                    foreach (HTKKCMCTableCellInfo cell in sInfo.Tables[tableIndex0].RowsInfo.Cells)
                    {
                        // Only the first data row is reset; cell positions are 1-based, hence the
                        // minus one on the column.
                        ToKhaisView.Cells[topRowOfRange - 1, (cell.CellTemplate.ColIndex - 1)].Value = cell.DefaultValue;
                    }
                }


                //clear header
                if (sInfo.Tables[tableIndex0].Header != null && sInfo.Tables[tableIndex0].Header.StaticCells != null)
                {
                    // Header cell rows and columns are 1-based in CellTemplate, so both are
                    // shifted to 0-based for the sheet.
                    foreach (HTKKCMCCellInfo headerCell in sInfo.Tables[tableIndex0].Header.StaticCells)
                    {
                        ToKhaisView.Cells[headerCell.CellTemplate.RowIndex - 1, (headerCell.CellTemplate.ColIndex - 1)].Value = headerCell.DefaultValue;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }




        }

        #endregion

        #region Group header

        /// <summary>
        /// Writes the code and name into the table's header row on the sheet. Example: data
        /// starting at row 10 gives header row 9, which is 0-based index 8. A column of 0 or less
        /// means that value is not configured and is not written.
        /// </summary>
        public static void SetValueToHeader(SheetView ToKhaisView, HTKKCMCSheetInfo sInfo, int tableIndex, string BangKeValueColMa, string BangKeValueColTen, int ToKhaiRow, int toKhaiColMa, int toKhaiColTen)
        {
            int headerRow = sInfo.Tables[tableIndex].Location.DataLocationTemplateRowStart - 1;
            if (toKhaiColMa > 0)
                ToKhaisView.Cells[headerRow - 1, toKhaiColMa - 1].Value = BangKeValueColMa;
            if (toKhaiColTen > 0)
                ToKhaisView.Cells[headerRow - 1, toKhaiColTen - 1].Value = BangKeValueColTen;
        }

        /// <summary>
        /// Stores the code and name in the info model's header cells matched by column index,
        /// leaving the sheet itself unchanged.
        /// </summary>
        public static void SetValueToHeader2(ref HTKKCMCSheetInfo sInfo, int tableIndex, string BangKeValueColMa, string BangKeValueColTen, int toKhaiColMa, int toKhaiColTen)
        {
            var headerRow = sInfo.Tables[tableIndex].Location.DataLocationTemplateRowStart - 1;
            sInfo.Tables[tableIndex].Header.StaticCells.FirstOrDefault(x => x.CellTemplate.ColIndex == toKhaiColTen).Value = BangKeValueColTen;
            sInfo.Tables[tableIndex].Header.StaticCells.FirstOrDefault(x => x.CellTemplate.ColIndex == toKhaiColMa).Value = BangKeValueColMa;
        }

        /// <summary>
        /// Counts tables that have header static cells. A single such table with an empty header
        /// (haveRow false) yields 0, which tells the caller to fill that table instead of inserting
        /// one.
        /// </summary>
        public static int GetCountTables(HTKKCMCSheetInfo sInfo, bool haveRow)
        {
            var countTable = 0;
            foreach (var tb in sInfo.Tables)
            {
                if (tb.Header != null && tb.Header.StaticCells != null)
                    countTable += 1;
            }

            if (countTable == 1 && haveRow == false)// 1 table default
            {
                return 0;
            }
            return countTable;
        }

        /// <summary>
        /// Converts one mapped source cell to the text written into the declaration. Control type
        /// 14 gives a dd/MM/yyyy date, type 16 a number string, and any other type the trimmed cell
        /// text. Format problems are reported only through status; a value is still returned.
        /// </summary>
        public static string GetValueAndFormat(SheetView BangKesView, HTKKCMCRowInfo rowInfo, int BangKeRow, int BangKeCol, ref string status)
        {
            string value = "";
            if (rowInfo.Cells[BangKeCol].Controltype == "14")//date
            {
                string dateStr = "";
                if (!HTKKFormater.isNullString(BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Text.Trim()))
                {
                    // Text that already contains "/" is taken as a typed date and kept as it is.
                    if (BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Text.IndexOf("/") > -1)
                        dateStr = BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Text.Trim();
                    else
                    {
                        // Otherwise a positive number is read as an OLE Automation date serial, as
                        // Excel stores dates. Example: 2 becomes 01/01/1900. Zero, negative or
                        // non-numeric values give an empty string.
                        if (ConvertHelpers.ConvertToDouble(BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Value) > 0)
                        {
                            dateStr = DateTime.FromOADate(Convert.ToDouble(BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToString("dd/MM/yyyy");
                        }
                    }
                }
                value = dateStr;
            }

            else
            {
                string cellValue = BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Text.Trim();
                // Control type 16 is a number. An empty cell becomes "0", and a fraction made
                // only of zeros is dropped, so 1500.0 becomes 1500 while 1.05 is kept.
                if (rowInfo.Cells[BangKeCol].Controltype == "16")//number
                {
                    object obj = BangKesView.Cells[BangKeRow, rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1].Value;
                    string numberStr = (obj != null && obj != (object)"") ? obj.ToString() : "0";
                    if (numberStr.LastIndexOf(".0") > -1 && numberStr.Substring(numberStr.LastIndexOf(".0") + 1).Trim('0') == "")
                    {
                        numberStr = numberStr.Substring(0, numberStr.LastIndexOf(".0"));
                    }
                    value = numberStr;
                    // A number still holding "." or "," after the zero trim is rejected when the
                    // cell's DefaultValue has neither, since such a cell takes no fraction. status
                    // then gets the column letters plus the 1-based row.
                    if (numberStr.ToString().IndexOf(".") > -1 || numberStr.ToString().IndexOf(",") > -1)
                    {
                        if (rowInfo.Cells[BangKeCol].DefaultValue.IndexOf(".") == -1 && rowInfo.Cells[BangKeCol].DefaultValue.IndexOf(",") == -1)
                        {
                            status = HTKKFile.ColumnIndexToLetters(rowInfo.Cells[BangKeCol].CellBangKe.ColIndex - 1) + (BangKeRow + 1);
                        }
                    }
                }
                else
                    value = cellValue;
            }
            return value;
        }

        /// <summary>
        /// Finds the grouping columns in the form XML and reads this row's code and name from the
        /// source sheet. It also returns the declaration columns where those values go, and sets
        /// status when grouping is configured but both values are empty.
        /// </summary>
        public static void GetValueColMaTenByGroup(SheetView BKsView, XmlNode xmlRootNode, int BKiRow, ref string BangKeValueColMa, ref string BangKeValueColTen, ref int toKhaiColMa, ref int toKhaiColTen, ref string status)
        {
            //cell ma to khai
            XmlNode xnToKhaiMaNode = null;
            XmlNode xnToKhaiTenNode = null;
            var groupByColMa = "";
            var groupByColTen = "";

            #region get Ma, Ten ToKhai
            
            // Uses the first Section/Header/Cell that carries BKMaGroupByCol; its value is the
            // source column in letters. The name column is found the same way through
            // BKTenGroupByCol.
            var xnToKhaiMaNodes = xmlRootNode.SelectNodes("Section/Header/Cell");
            if (xnToKhaiMaNodes != null)
            {
                xnToKhaiMaNode = xnToKhaiMaNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["BKMaGroupByCol"] != null);
                groupByColMa = xnToKhaiMaNode != null ? xnToKhaiMaNode.Attributes["BKMaGroupByCol"].Value : "";//cấu hình
            }
            
            var xnToKhaiTenNodes = xmlRootNode.SelectNodes("Section/Header/Cell");
            if (xnToKhaiTenNodes != null)
            {
                xnToKhaiTenNode = xnToKhaiTenNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["BKTenGroupByCol"] != null);
                groupByColTen = xnToKhaiTenNode != null ? xnToKhaiTenNode.Attributes["BKTenGroupByCol"].Value : "";//cấu hình
            }
           
            #endregion            

            
            #region get Ma, Ten bang ke

            if (!string.IsNullOrEmpty(groupByColMa))
            {
                // ColumnLettersToIndex gives a 1-based column, so one is subtracted for the
                // 0-based sheet access.
                object val = BKsView.Cells[BKiRow, HTKKFile.ColumnLettersToIndex(groupByColMa) - 1].Value;
                BangKeValueColMa = val != null ? val.ToString().Trim() : "";
            }

            if (!string.IsNullOrEmpty(groupByColTen))
            {
                object val = BKsView.Cells[BKiRow, HTKKFile.ColumnLettersToIndex(groupByColTen) - 1].Value;
                BangKeValueColTen = val != null ? val.ToString().Trim() : "";
            }

            #endregion

            #region check valid

            string[] strSplit;
            if (xnToKhaiMaNode != null)
            {
                // The target column is the part of CellID before the first underscore, converted
                // from letters.
                strSplit = xnToKhaiMaNode.Attributes["CellID"].Value.Trim().Split('_');
                toKhaiColMa = HTKKFile.ColumnLettersToIndex(strSplit[0]);
            }
            if (xnToKhaiTenNode != null)
            {
                strSplit = xnToKhaiTenNode.Attributes["CellID"].Value.Trim().Split('_');
                toKhaiColTen = HTKKFile.ColumnLettersToIndex(strSplit[0]);
            }
            // Empty values are only an error when at least one grouping cell is configured.
            if (xnToKhaiMaNode != null || xnToKhaiTenNode != null)
            {
                if (BangKeValueColMa == "" && BangKeValueColTen == "")
                    status = "Bảng kê không đúng định dạng";
            }

            #endregion
        }

        /// <summary>
        /// Returns the first table whose header row on the sheet shows the same trimmed code or
        /// name, checking code before name; -1 when none matches. The header row is the row just
        /// above the table's data start.
        /// </summary>
        public static int GetTableInGroup(SheetView ToKhaisView, HTKKCMCSheetInfo sInfo, string BangKeValueColMa, string BangKeValueColTen, int ToKhaiRow, int toKhaiColMa, int toKhaiColTen)
        {
            var tables = sInfo.Tables;
            for (var i = 0; i < tables.Count; i++)
            {
                var headerRow = tables[i].Location.DataLocationTemplateRowStart - 1;
                if (!string.IsNullOrEmpty(BangKeValueColMa))
                {
                    var val1 = ToKhaisView.Cells[headerRow - 1, toKhaiColMa - 1].Value;
                    if (val1 != null && BangKeValueColMa == val1.ToString().Trim())
                    {
                        return i;
                    }
                }
                if (!string.IsNullOrEmpty(BangKeValueColTen))
                {
                    var val2 = ToKhaisView.Cells[headerRow - 1, toKhaiColTen - 1].Value;
                    if (val2 != null && BangKeValueColTen == val2.ToString().Trim())
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Same search as GetTableInGroup, but it compares the header values stored in the info
        /// model instead of the sheet cells.
        /// </summary>
        public static int GetTableInGroup2(HTKKCMCSheetInfo sInfo, string BangKeValueColMa, string BangKeValueColTen, int toKhaiColMa, int toKhaiColTen)
        {
            var tables = sInfo.Tables;

            for (var i = 0; i < tables.Count; i++)
            {
                var obTables = tables[i];
                int headerRow = obTables.Location.DataLocationTemplateRowStart - 1;
                if (!string.IsNullOrEmpty(BangKeValueColMa))
                {
                    var val1 = obTables.Header.StaticCells.FirstOrDefault(x => x.CellTemplate.ColIndex == toKhaiColMa).Value;
                    if (val1 != null && BangKeValueColMa == val1.ToString().Trim())
                    {
                        return i;
                    }
                }
                if (!string.IsNullOrEmpty(BangKeValueColTen))
                {
                    var val2 = obTables.Header.StaticCells.FirstOrDefault(x => x.CellTemplate.ColIndex == toKhaiColTen).Value;
                    if (val2 != null && BangKeValueColTen == val2.ToString().Trim())
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        #endregion Group header

        #region Get Info Tables

        /// <summary>
        ///  Lay info table can tai data
        /// </summary>
        /// <param name="xmlRootNode"></param>
        /// <param name="sInfo"></param>
        /// <returns></returns>
        public static int GetInfoTableCoTaiBangKe(System.Xml.XmlNode xmlRootNode, HTKKCMCSheetInfo sInfo)
        {
            int flag = -1;
            // The loop over tables only sets flag to the current i, and the XML search does not
            // depend on i. So the result is 0 when there is at least one table and any Section has
            // TaiBangKe equal to "1" after trimming, and -1 otherwise.
            for (int i = 0; i < sInfo.Tables.Count; i++)
            {
                if (flag >= 0)
                    break;
                System.Xml.XmlNodeList xnTables = xmlRootNode.SelectNodes("Section");
                if (xnTables.Count > 0)
                {
                    for (int j = 0; j < xnTables.Count; j++)
                    {
                        System.Xml.XmlNode xnTable = xnTables[j];
                        if (xnTable.Attributes["TaiBangKe"] != null &&
                            xnTable.Attributes["TaiBangKe"].Value.Trim() == "1")
                        {
                            flag = i;
                            break;
                        }
                    }
                }
            }
            return flag;
        }
       
        #endregion Get Info Tables

        #region Get data from Excel

        /// <summary>
        /// Reads data rows from an import sheet, starting at the template's 1-based data row, until
        /// a row whose second column text is "aa". Each row gets one value per template cell with a
        /// column index of at least 1, formatted by control type.
        /// </summary>
        public static List<HTKKCMCRowValue> GetDataFromExcelTmp(SheetView sViewImport, HTKKCMCRowInfo rowInfo, int DataLocationTemplateRowStart)
        {
            List<HTKKCMCRowValue> data;
            try
            {
                data = new List<HTKKCMCRowValue>();
                HTKKCMCRowValue row;
                string s = "";
                int iRowImport = DataLocationTemplateRowStart - 1;//chi so bat dau table chi tiet
                // The row holding "aa" itself is not added, and reading starts again at the first
                // data row only on the next call.
                while (s != "aa")
                {
                    s = sViewImport.Cells[iRowImport, 1].Text;
                    if (s != "aa")
                    {
                        row = new HTKKCMCRowValue();
                        for (int iCol = 0; iCol < rowInfo.Cells.Count; iCol++)
                        {
                            if (rowInfo.Cells[iCol].CellTemplate != null)
                                if (rowInfo.Cells[iCol].CellTemplate.ColIndex >= 1)
                                {
                                    string rowValue = ConvertHelpers.GetValueImportExcel(sViewImport, iRowImport, rowInfo.Cells[iCol].CellTemplate.ColIndex - 1, rowInfo.Cells[iCol].Controltype);
                                    row.RowValue.Add(rowValue);
                                }
                        }
                        data.Add(row);
                    }
                    iRowImport++;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                // Any exception while reading makes the result null rather than a partial list.
                return null;
            }

            return data;
        }
       
        #endregion Get data from Excel
    }
}

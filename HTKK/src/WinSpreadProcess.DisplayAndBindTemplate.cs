/*
 * Lays out and fills FarPoint Spread sheets from an HTKKCMCSheetInfo that describes static cells
 * and tables. Each table has a header, repeating data rows and a footer. The display methods shape
 * the sheet first: they insert extra table copies, format the template data row, add rows and
 * write STT cells. fpSpBindDataTemplate then writes values into the shaped rows and sends some
 * large row sets to BindDataLarge. BindDataLarge, BindDataLargeReport and BindDataLargeExport
 * write rows in bulk through SetArray instead of cell by cell. Row and column indexes held in
 * sInfo are one-based and become zero-based through "- 1" before the sheet is indexed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Web;


namespace HTKK
{
    /// <summary>
    /// Process support fpSpread
    /// </summary>
    public partial class WinSpreadProcess
    {
        #region "Process for Template"
        /// <summary>
        /// Prepares the template sheet before data binding. A first pass inserts every table copy.
        /// A second pass formats each table's header, STT cell, template data row and footer.
        /// Sheet-level static cells are formatted last. Errors are logged and swallowed, so a
        /// failure leaves the sheet partly prepared.
        /// </summary>
        public static void fpSpViewDisplayTemplate(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                // The correction column is shown only for declaration type "B" and hidden
                // otherwise. CoDieuChinhSoLieu is a one-based column number; a value below one
                // leaves the columns as they are.
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("B"))
                {
                    if (sInfo.CoDieuChinhSoLieu > 0)
                        sView.Columns[sInfo.CoDieuChinhSoLieu - 1].Visible = true;
                }
                else
                {
                    if (sInfo.CoDieuChinhSoLieu > 0)
                        sView.Columns[sInfo.CoDieuChinhSoLieu - 1].Visible = false;
                }
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i] == null) continue;
                    #region "Insert Table"
                    // Only the table with TableID "1" drives insertion. Each other table that
                    // shares its TableName causes one InsertTableInSpread call with index i, so
                    // two extra same-named tables give two calls.
                    if (sInfo.Tables[i].TableID == "1")
                    {
                        for (int k = 0; k < sInfo.Tables.Count; k++)
                            if (sInfo.Tables[i].TableID != sInfo.Tables[k].TableID && sInfo.Tables[i].TableName == sInfo.Tables[k].TableName)
                                InsertTableInSpread(sView, i, sInfo);
                    }
                    #endregion
                }
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i] == null) continue;
                    #region "Header Table"
                    //Header Table
                    for (int j = 0; j < sInfo.Tables[i].Header.StaticCells.Count; j++)
                    {
                        fpSpFormatCellTemplate(sView, sInfo.Tables[i].Header.StaticCells[j]);
                    }

                    // CellTableSTT holds one-based coordinates; for example RowIndex 5 and
                    // ColIndex 1 write to sheet cell [4, 0].
                    if (sInfo.Tables[i].CellTableSTT != null)
                        sView.Cells[sInfo.Tables[i].CellTableSTT.RowIndex - 1, sInfo.Tables[i].CellTableSTT.ColIndex - 1].Value = sInfo.Tables[i].CellTableSTT.Value;

                    #endregion.
                    #region "Create Rows & Cell Total Cây"

                    if(sInfo.Tables[i].RowsInfo.Cells.Count > 0)
                    {
                        for (int j = 0; j < sInfo.Tables[i].RowsInfo.Cells.Count; j++)
                        {
                            // Every row cell is formatted on the single template row before the
                            // call below adds further rows.
                            fpSpFormatTableCell(sView, sInfo.Tables[i].Location.DataLocationTemplateRowStart, sInfo.Tables[i].RowsInfo.Cells[j]);
                        }
                    }
                    if (sInfo.Tables[i].RowsValues.Count > 0)
                    {
                        // Only the first value's RowDisplay decides whether the template row is
                        // hidden.
                        if (sInfo.Tables[i].RowsValues[0].RowDisplay == "0")
                        {
                            sView.Rows[sInfo.Tables[i].Location.DataLocationTemplateRowStart - 1].Visible = false;
                        }
                    }
                    // The count passed is RowsValues.Count - 1, positioned at the template start
                    // row; for example four values pass 3.
                    if (sInfo.Tables[i].RowsValues.Count > 1)
                        InsertTableRowsSpreadForm(sView, sInfo.Tables[i].Location.DataLocationTemplateRowStart, -1
                            , sInfo.Tables[i].Location.DataLocationTemplateRowStart
                            , -1, sInfo.Tables[i].RowsValues.Count - 1, -1, sInfo, false);

                    #endregion
                    #region "Footer Table"
                    for (int j = 0; j < sInfo.Tables[i].Footer.StaticCells.Count; j++)
                    {
                        fpSpFormatCellTemplate(sView, sInfo.Tables[i].Footer.StaticCells[j]);
                    }
                    #endregion
                }

                // Sheet-level static cells are formatted after all tables and their added rows.
                for (int k = 0; k < sInfo.StaticCells.Count; k++)
                {
                    fpSpFormatCellTemplate(sView, sInfo.StaticCells[k]);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gives the same steps as fpSpViewDisplayTemplate, but insertion and formatting share one
        /// pass. Table i is formatted right after its own copies are inserted, before later tables
        /// are reached.
        /// </summary>
        public static void fpSpViewDisplayTemplateNew(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("B"))
                {
                    if (sInfo.CoDieuChinhSoLieu > 0)
                        sView.Columns[sInfo.CoDieuChinhSoLieu - 1].Visible = true;
                }
                else
                {
                    if (sInfo.CoDieuChinhSoLieu > 0)
                        sView.Columns[sInfo.CoDieuChinhSoLieu - 1].Visible = false;
                }

                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    if (sInfo.Tables[i] == null) continue;
                    #region "Insert Table"
                    if (sInfo.Tables[i] == null)
                        continue;
                    if (sInfo.Tables[i].TableID == "1")
                    {
                        // Collects every table with the same TableName and a different TableID.
                        // InsertTableInSpread is then called once per match, always with i; the
                        // loop item itself is not passed.
                        var lstTable = sInfo.Tables.Where(p => sInfo.Tables[i].TableID != p.TableID
                                           && sInfo.Tables[i].TableName == p.TableName).ToList();
                        if (lstTable.Count > 0)
                        {
                            foreach (var item in lstTable)
                            {
                                InsertTableInSpread(sView, i, sInfo);
                            }
                        }
                    }
                    #endregion

                    #region "Header Table"
                    //Header Table
                    for (int j = 0; j < sInfo.Tables[i].Header.StaticCells.Count; j++)
                    {
                        fpSpFormatCellTemplate(sView, sInfo.Tables[i].Header.StaticCells[j]);
                    }

                    if (sInfo.Tables[i].CellTableSTT != null)
                        sView.Cells[sInfo.Tables[i].CellTableSTT.RowIndex - 1, sInfo.Tables[i].CellTableSTT.ColIndex - 1].Value = sInfo.Tables[i].CellTableSTT.Value;

                    #endregion.
                    #region "Create Rows & Cell Total Cây"
                    if (sInfo.Tables[i].RowsInfo.Cells.Count > 0)
                    {
                        for (int j = 0; j < sInfo.Tables[i].RowsInfo.Cells.Count; j++)
                        {
                            fpSpFormatTableCell(sView, sInfo.Tables[i].Location.DataLocationTemplateRowStart, sInfo.Tables[i].RowsInfo.Cells[j]);
                        }
                    }
                    if (sInfo.Tables[i].RowsValues.Count > 0)
                    {
                        if (sInfo.Tables[i].RowsValues[0].RowDisplay == "0")
                        {
                            sView.Rows[sInfo.Tables[i].Location.DataLocationTemplateRowStart - 1].Visible = false;
                        }
                    }
                    if (sInfo.Tables[i].RowsValues.Count > 1)
                        InsertTableRowsSpreadForm(sView, sInfo.Tables[i].Location.DataLocationTemplateRowStart, -1
                            , sInfo.Tables[i].Location.DataLocationTemplateRowStart
                            , -1, sInfo.Tables[i].RowsValues.Count - 1, -1, sInfo,false);



                    #endregion
                    #region "Footer Table"
                    for (int j = 0; j < sInfo.Tables[i].Footer.StaticCells.Count; j++)
                    {
                        fpSpFormatCellTemplate(sView, sInfo.Tables[i].Footer.StaticCells[j]);
                    }
                    #endregion

                }
                for (int k = 0; k < sInfo.StaticCells.Count; k++)
                {
                    fpSpFormatCellTemplate(sView, sInfo.StaticCells[k]);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Report counterpart of the template display. It inserts same-named table copies with
        /// InsertTableInSpreadReport, adds rows at the report start row and writes
        /// CellTableReportSTT. Null tables are not skipped here, and errors are logged and then
        /// rethrown.
        /// </summary>
        public static void fpSpViewDisplayReport(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    #region "Insert Table"
                    if (sInfo.Tables[i].TableID == "1")
                    {
                        for (int j = 0; j < sInfo.Tables.Count; j++)
                            if (sInfo.Tables[i].TableID != sInfo.Tables[j].TableID && sInfo.Tables[i].TableName == sInfo.Tables[j].TableName)
                                InsertTableInSpreadReport(sView, i, sInfo);
                    }
                    #endregion
                }
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    #region "Create Rows & Cell Total Cây"
                    // Uses the same Count - 1 as the template path, positioned at
                    // DataLocationReportRowStart.
                    if (sInfo.Tables[i].RowsValues.Count > 1)
                        InsertTableRowsSpreadForm(sView, sInfo.Tables[i].Location.DataLocationReportRowStart, -1
                            , sInfo.Tables[i].Location.DataLocationReportRowStart
                            , -1, sInfo.Tables[i].RowsValues.Count - 1, -1, sInfo, false);
                    if (sInfo.Tables[i].CellTableReportSTT != null)
                    {
                        sView.Cells[sInfo.Tables[i].CellTableReportSTT.RowIndex - 1, sInfo.Tables[i].CellTableReportSTT.ColIndex - 1].Value = sInfo.Tables[i].CellTableReportSTT.Value;
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        #endregion

        #region "Process for data register"
        /// <summary>
        /// Fills a prepared sheet with values. The sheet's current name is recorded in
        /// sInfo.OldSheetName before the sheet is renamed to sInfo.SheetName. The method then binds
        /// the sheet-level static cells and, for each table, its header cells, its data rows with
        /// visibility and STT numbering, and its footer cells.
        /// </summary>
        public static void fpSpBindDataTemplate(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                sInfo.OldSheetName = sView.SheetName;
                sView.SheetName = sInfo.SheetName;
                WinDoWorkEvent.ProcessSelectedCell(sInfo);

                for (int j = 0; j < sInfo.StaticCells.Count; j++)
                {
                    fpSpBindDataCell(sView, sInfo.StaticCells[j].CellTemplate.RowIndex, sInfo.StaticCells[j].CellTemplate.ColIndex, sInfo.StaticCells[j].Controltype, sInfo.StaticCells[j].Value);
                }

                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    #region "Header Table"
                    //Header Table
                    for (int j = 0; j < sInfo.Tables[i].Header.StaticCells.Count; j++)
                    {
                        fpSpBindDataCell(sView, sInfo.Tables[i].Header.StaticCells[j].CellTemplate.RowIndex, sInfo.Tables[i].Header.StaticCells[j].CellTemplate.ColIndex
                            , sInfo.Tables[i].Header.StaticCells[j].Controltype, sInfo.Tables[i].Header.StaticCells[j].Value);
                    }
                    HTKKFile.LogRun("TaiDK", "Step 1");
                    #endregion.
                    #region "Create Rows & Cell Total Cây"
                    // The key is the sheet name joined directly to the menu ID; for example sheet
                    // "05-DS-TNCN" with menu "39" matches "05-DS-TNCN39". The bulk path is taken
                    // only when such a sheet has more than 500 rows; 500 rows or fewer, or any
                    // other sheet, binds cell by cell.
                    if ("05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31".Split(';').Contains(sInfo.SheetName + WinSettings.ToKhaiInfo.MenuID)
                        && sInfo.Tables[i].RowsValues.Count > 500)
                    {
                        BindDataLarge(sView, sInfo, i, null);
                    }
                    else
                    {
                        for (int j = 0; j < sInfo.Tables[i].RowsValues.Count; j++)
                        {
                            // Rows are bound only when the table has a positive start row; a start
                            // of 0 skips all of its rows.
                            if (sInfo.Tables[i].Location.DataLocationTemplateRowStart > 0)
                            {
                                // Row j sits at zero-based sheet row Start + j - 1, and any
                                // RowDisplay other than "1" hides it.
                                if (sInfo.Tables[i].RowsValues[j].RowDisplay == "1")
                                    sView.Rows[sInfo.Tables[i].Location.DataLocationTemplateRowStart + j - 1].Visible = true;
                                else
                                    sView.Rows[sInfo.Tables[i].Location.DataLocationTemplateRowStart + j - 1].Visible = false;
                                for (int k = 0; k < sInfo.Tables[i].RowsInfo.Cells.Count; k++)
                                {
                                    // fpSpBindDataCell receives the one-based row Start + j. Value
                                    // k pairs with row cell k, so RowValue needs at least as many
                                    // entries as RowsInfo.Cells.
                                    fpSpBindDataCell(sView, sInfo.Tables[i].Location.DataLocationTemplateRowStart + j, sInfo.Tables[i].RowsInfo.Cells[k].CellTemplate.ColIndex
                             , sInfo.Tables[i].RowsInfo.Cells[k].Controltype
                             , sInfo.Tables[i].RowsValues[j].RowValue[k]);
                                }
                                // On this sheet under menus "01" and "I5", an STT cell that
                                // already has text is kept, and numbering is skipped for that row.
                                if ((WinSettings.MenuID == "01" || WinSettings.MenuID == "I5") && sInfo.SheetName == "PL 01-2/TĐ-GTGT" && !sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + j - 1, sInfo.Tables[i].iColumnSTT - 1].Text.isNullString())
                                    continue;
                                // Menu "30" gets no STT numbering. When CellTableSTT is set, the
                                // value "abc" selects letters and any other value becomes a
                                // prefix. Without CellTableSTT, rows are numbered 1, 2, 3.
                                if (WinSettings.MenuID != "30")
                                    if (sInfo.Tables[i].CellTableSTT != null)
                                    {
                                        if (sInfo.Tables[i].CellTableSTT.Value == "abc")
                                        {
                                            // The list holds 23 letters, and row j takes letter j.
                                            // Rows from j = 22 onward all reuse the last letter,
                                            // "y". Any formula in the cell is cleared before the
                                            // text is set.
                                            var abaValues = "a~b~c~d~đ~e~g~h~i~k~l~m~n~o~p~q~r~s~t~u~v~x~y".Split('~').ToArray();
                                            sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + j - 1, sInfo.Tables[i].iColumnSTT - 1].ResetFormula();
                                            sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + j - 1, sInfo.Tables[i].iColumnSTT - 1].Text = (abaValues[j >= 22 ? 22 : j]);
                                        }
                                        else
                                        {
                                            // For example, CellTableSTT value "2" with j = 0 gives
                                            // "2.1".
                                            sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + j - 1, sInfo.Tables[i].iColumnSTT - 1].Text = sInfo.Tables[i].CellTableSTT.Value + "." + (j + 1).ToString();
                                        }

                                    }
                                    else
                                        sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + j - 1, sInfo.Tables[i].iColumnSTT - 1].Text = (j + 1).ToString();
                            }
                        }
                    }

                    #endregion
                    #region "Footer Table"
                    // Footer cells are bound after the data rows, whichever path bound them.
                    for (int j = 0; j < sInfo.Tables[i].Footer.StaticCells.Count; j++)
                    {
                        fpSpBindDataCell(sView, sInfo.Tables[i].Footer.StaticCells[j].CellTemplate.RowIndex, sInfo.Tables[i].Footer.StaticCells[j].CellTemplate.ColIndex
                             , sInfo.Tables[i].Footer.StaticCells[j].Controltype, sInfo.Tables[i].Footer.StaticCells[j].Value);
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Writes a table's rows into a report sheet as one array, starting at
        /// DataLocationReportRowStart in column 0. With rowValues null it uses the table's own
        /// RowsValues. Layout and auto calculation are suspended while writing and restored in
        /// finally, even on error.
        /// </summary>
        public static void BindDataLargeReport(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo, int i, List<HTKKCMCRowValue> rowValues)
        {
            try
            {
                sView.FpSpread.SuspendLayout();
                sView.AutoCalculation = false;
                int iColumnDelta = sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - sInfo.Tables[i].iColumnSTT;
                HTKKCMCRowInfo infoRow = sInfo.Tables[i].RowsInfo;
                int TableRowsValuesLength = 0;
                List<HTKKCMCRowValue> TableRowsValuesTemp = null;
                int Rows;
                if (rowValues != null)
                {
                    TableRowsValuesLength = sInfo.Tables[i].RowsValues.Count;
                    TableRowsValuesTemp = rowValues;
                    Rows = TableRowsValuesTemp.Count;
                }
                else
                {
                    TableRowsValuesTemp = sInfo.Tables[i].RowsValues;
                    Rows = TableRowsValuesTemp.Count;
                }
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                int k = 0;
                // The array spans NonEmptyColumnCount columns, so every CellReport.ColIndex must
                // be at most that count.
                int Cols = sView.NonEmptyColumnCount;
                var data = new object[Rows, Cols];
                for (int iRow = 0; iRow < Rows; iRow++)
                {
                    // k stays 0, so this reads row iRow.
                    var lstRows = TableRowsValuesTemp[k * 10000 + iRow].RowValue;
                    int RowValueLength = lstRows.Count;
                    int tableRowValue = 0;
                    for (int iCol = k; iCol < Cols; iCol++)
                    {
                        // A sheet column is used when some row cell has that ColIndex. The n-th
                        // such column takes the n-th row cell and its value, so RowsInfo.Cells
                        // must be ordered by ColIndex. The value goes to the cell's one-based
                        // CellReport column. A CellReport.ColIndex of 0 or less drops the value,
                        // but the counter still advances.
                        if (sInfo.Tables[i].RowsInfo.Cells.ToList().Count(p => p.ColIndex == iCol) > 0)
                        {
                            var iTableCol = sInfo.Tables[i].RowsInfo.Cells[tableRowValue].CellReport;
                            if (iTableCol.ColIndex > 0)
                                if (infoRow.Cells[tableRowValue].Controltype == "16")
                                    data[iRow, iTableCol.ColIndex - 1] = ConvertHelpers.ConvertToDouble(lstRows[tableRowValue]);
                                else if (infoRow.Cells[tableRowValue].Controltype == "2")
                                {
                                    // Type "16" values become doubles. A type "2" value becomes
                                    // "x" when it is "true" or "x" in any case, or exactly "1";
                                    // any other value becomes an empty string.
                                    if (lstRows[tableRowValue].ToUpper() == "TRUE" || lstRows[tableRowValue] == "1" || lstRows[tableRowValue].ToUpper() == "X")
                                        data[iRow, iTableCol.ColIndex - 1] = "x";
                                    else data[iRow, iTableCol.ColIndex - 1] = "";
                                }
                                else
                                {
                                    data[iRow, iTableCol.ColIndex-1] = lstRows[tableRowValue];                            
                                }
                            tableRowValue++;
                        }
                    }
                    // Column 0 always receives the running number iRow + 1 as text, overwriting
                    // any value mapped there.
                    data[iRow, 0] = (k * 10000 + iRow + 1).ToString();
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();

                }
                // The whole array is placed at the zero-based report start row, column 0, in one
                // call.
                sView.SetArray(sInfo.Tables[i].Location.DataLocationReportRowStart - 1, 0, data);
                data = null;
                HTKKFile.LogRun("TaiDK", "Out loop");

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            finally
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                sView.AutoCalculation = true;
                sView.FpSpread.ResumeLayout();
            }
        }

        /// <summary>
        /// Writes a table's rows into the template sheet in blocks of 10000 with SetArray. Layout
        /// is suspended and auto calculation is off, with a recalculation after each block. With
        /// rowValues null it writes the table's own RowsValues from the template start row. With a
        /// list, it writes that list after the table's existing RowsValues.Count rows. Auto
        /// calculation and layout are restored in finally.
        /// </summary>
        public static void BindDataLarge(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo, int i, List<HTKKCMCRowValue> rowValues)
        {
            try
            {
                sView.FpSpread.SuspendLayout();
                sView.AutoCalculation = false;
                // The array's first column is the STT column. For example, STT column 1 with the
                // first row cell in column 3 gives a delta of 2, so value 0 lands in array column
                // 2.
                int iColumnDelta = sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - sInfo.Tables[i].iColumnSTT;
                HTKKCMCRowInfo infoRow = sInfo.Tables[i].RowsInfo;
                int TableRowsValuesLength = 0;
                List<HTKKCMCRowValue> TableRowsValuesTemp = null;
                int Rows;
                if (rowValues != null)
                {
                    TableRowsValuesLength = sInfo.Tables[i].RowsValues.Count;
                    TableRowsValuesTemp = rowValues;
                    Rows = TableRowsValuesTemp.Count;
                }
                else
                {
                    TableRowsValuesTemp = sInfo.Tables[i].RowsValues;
                    Rows = TableRowsValuesTemp.Count;
                }
                int idx111 = 0;
                // The block count is rounded up and is at least 1. For example, 25000 rows give 3
                // blocks, and the last covers rows 20000 to 24999 (5000 rows). With 0 rows, one
                // empty block is written.
                int loops = Rows % 10000 > 0 ? Rows / 10000 + 1 : Rows / 10000;
                if (loops == 0) loops = 1;
                for (int k = 0; k < loops; k++)
                {
                    HTKKFile.LogRun("TaiDK", "Start loop " + k.ToString() + " - RowsCount: " + 10000.ToString());
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();

                    #region "Spam"
                    var iEndRow = (k + 1) * 10000;
                    int newRows = 0;
                    if (iEndRow > Rows)
                    {
                        iEndRow = Rows;
                    }
                    idx111 = k * 10000;
                    newRows = iEndRow - idx111;
                    #endregion
                    // The width is the row cell count plus the delta, so each row must have no
                    // more values than RowsInfo.Cells.
                    var data = new object[newRows, sInfo.Tables[i].RowsInfo.Cells.Count + iColumnDelta];
                    int iRowIdx = 0;
                    for (int iRow = 0; iRow < newRows; iRow++)
                    {
                        var lstRows = TableRowsValuesTemp[idx111 + iRowIdx].RowValue;
                        int RowValueLength = lstRows.Count;
                        //Tờ khai 05 lệch
                        if (sInfo.SheetName == "05-1BK-QTT-TNCN")
                            RowValueLength = lstRows.Count - 1;
                        // On sheet "05-1BK-QTT-TNCN" the loop stops one short of the value count,
                        // so the last value of each row is not written.
                        for (int iCol = 0; iCol < RowValueLength; iCol++)
                        {
                            // Type "16" values become doubles. Type "2" values become the bool
                            // true for "TRUE", "1" or "X" in any case, and false otherwise. All
                            // other types are written as strings.
                            if (infoRow.Cells[iCol].Controltype == "16")
                                data[iRowIdx, iCol + iColumnDelta] = ConvertHelpers.ConvertToDouble(lstRows[iCol]);
                            else if (infoRow.Cells[iCol].Controltype == "2")
                            {
                                if (lstRows[iCol].ToUpper() == "TRUE" || lstRows[iCol].ToUpper() == "1" || lstRows[iCol].ToUpper() == "X")
                                    data[iRowIdx, iCol + iColumnDelta] = true;
                                else data[iRowIdx, iCol + iColumnDelta] = false;
                            }
                            else
                            {
                                data[iRowIdx, iCol + iColumnDelta] = lstRows[iCol];
                            }
                        }
                        // Column 0 gets the overall running number; for example, the first row of
                        // the second block (idx111 10000) gets "10001".
                        data[iRowIdx, 0] = (idx111 + iRowIdx + 1).ToString();
                        iRowIdx++;
                    }
                    // The target row is the zero-based Start - 1, plus the existing RowsValues
                    // count (0 when rowValues is null), plus the block offset. The target column
                    // is the STT column.
                    sView.SetArray(sInfo.Tables[i].Location.DataLocationTemplateRowStart + TableRowsValuesLength + idx111 - 1, sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - 1 - iColumnDelta, data);
                    HTKKFile.LogRun("SetArray", "Process loop " + k.ToString());

                    // Auto calculation is off, so formulas are refreshed explicitly after each
                    // block.
                    sView.Recalculate();
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    data = null;
                    HTKKFile.LogRun("AutoCaculation", "End loop " + k.ToString());

                }
                HTKKFile.LogRun("TaiDK", "Out loop");
                // For menus "31" and "33", rows with long text in column D are made taller. For
                // "33", the longest text among C, D and F is used, but a row with empty D is
                // skipped. The rows checked are one-based Start through Start + Rows - 1.
                if (WinSettings.MenuID == "31" || WinSettings.MenuID == "33")
                {
                    for (int g = sInfo.Tables[i].Location.DataLocationTemplateRowStart; g < sInfo.Tables[i].Location.DataLocationTemplateRowStart + Rows; g++)
                    {
                        int iCot = 0;
                        iCot = HTKKFile.ColumnLettersToIndex("D") - 1;
                        string strRef = sView.Cells[g - 1, iCot].Text;
                        if (strRef.isNullString()) continue;
                        if (WinSettings.MenuID == "33")
                        {
                            var strV1 = sView.Cells[g - 1, HTKKFile.ColumnLettersToIndex("C") - 1].Text;
                            if (strV1.isNullString() == false && strV1.Length > strRef.Length)
                            {
                                iCot = HTKKFile.ColumnLettersToIndex("C") - 1;
                                strRef = strV1;
                            }
                            var strV2 = sView.Cells[g - 1, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
                            if (strV2.isNullString() == false && strV2.Length > strRef.Length)
                            {
                                iCot = HTKKFile.ColumnLettersToIndex("F") - 1;
                                strRef = strV2;
                            }
                        }
                        Row row = sView.Rows[g - 1];
                        float RowHeight = row.GetPreferredHeight();
                        // Text over 20 characters grows the row from its preferred height by five
                        // times the ratio of preferred to current height; for example, preferred
                        // 40 and current 20 give 40 + 2 × 5 = 50.
                        if (strRef.Length > 20)
                        {
                            float deltaHeight = RowHeight / row.Height;
                            RowHeight = RowHeight + deltaHeight * 5;
                            row.Height = RowHeight;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            finally
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                sView.AutoCalculation = true;
                sView.FpSpread.ResumeLayout();
            }
        }

        /// <summary>
        /// Export-side pass over the same 10000-row blocks that rewrites only the columns of
        /// control types "2", "14" and "19" as text. Checks become "x" or empty, and dates are
        /// formatted with HTKKFormater, day-month-year for "14" and month-year for "19". Other
        /// columns are left as they are. Unlike BindDataLarge, it does not suspend layout or auto
        /// calculation.
        /// </summary>
        public static void BindDataLargeExport(FarPoint.Win.Spread.SheetView sView, HTKKCMCSheetInfo sInfo, int i, List<HTKKCMCRowValue> rowValues)
        {
            try
            {
                int iColumnDelta = sInfo.Tables[i].RowsInfo.Cells[0].CellTemplate.ColIndex - sInfo.Tables[i].iColumnSTT;
                HTKKCMCRowInfo infoRow = sInfo.Tables[i].RowsInfo;
                int TableRowsValuesLength = 0;
                List<HTKKCMCRowValue> TableRowsValuesTemp = null;
                int Rows;
                if (rowValues != null)
                {
                    TableRowsValuesLength = sInfo.Tables[i].RowsValues.Count;
                    TableRowsValuesTemp = rowValues;
                    Rows = TableRowsValuesTemp.Count;
                }
                else
                {
                    TableRowsValuesTemp = sInfo.Tables[i].RowsValues;
                    Rows = TableRowsValuesTemp.Count;
                }
                int idx111 = 0;
                int loops = Rows % 10000 > 0 ? Rows / 10000 + 1 : Rows / 10000;
                if (loops == 0) loops = 1;
                for (int k = 0; k < loops; k++)
                {
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();

                    #region "Spam"
                    var iEndRow = (k + 1) * 10000;
                    int newRows = 0;
                    if (iEndRow > Rows)
                    {
                        iEndRow = Rows;
                    }
                    idx111 = k * 10000;
                    newRows = iEndRow - idx111;
                    #endregion
                    for (int iCol = 0; iCol < infoRow.Cells.Count; iCol++)
                    {

                        if (infoRow.Cells[iCol].Controltype == "2" || infoRow.Cells[iCol].Controltype == "14" ||
                            infoRow.Cells[iCol].Controltype == "19")

                        {
                            // One single-column array is built per qualifying column per block.
                            var data = new object[newRows, 1];
                            int iRowIdx = 0;
                            for (int iRow = 0; iRow < newRows; iRow++)
                            {

                                var lstRows = TableRowsValuesTemp[idx111 + iRowIdx].RowValue;
                                switch (infoRow.Cells[iCol].Controltype)
                                {
                                    case "2":
                                        if (lstRows[iCol].ToUpper() == "TRUE" || lstRows[iCol] == "1" || lstRows[iCol].ToUpper() == "X")
                                            data[iRowIdx, 0] = "x";
                                        else data[iRowIdx, 0] = "";
                                        break;
                                    case "14":
                                        data[iRowIdx, 0] = HTKKFormater.toDateDDMMYYYY(lstRows[iCol], false);
                                        break;
                                    case "19":
                                        data[iRowIdx, 0] = HTKKFormater.toDateMMYYYY(lstRows[iCol], false);
                                        break;
                                    default:
                                        break;
                                }
                                iRowIdx++;
                            }

                            HTKKCMCCellBasicInfo iCellCache = infoRow.Cells[iCol];
                            Cell c = sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + TableRowsValuesLength + idx111 - 1, iCellCache.CellTemplate.ColIndex - 1];
                            // c1 spans this column from the block's first target row downward. Its
                            // cell type becomes TextCellType, so the strings written next are held
                            // as text rather than in the template's cell type.
                            Cell c1 = sView.Cells[sInfo.Tables[i].Location.DataLocationTemplateRowStart + TableRowsValuesLength + idx111 - 1, iCellCache.CellTemplate.ColIndex - 1, sInfo.Tables[i].Location.DataLocationTemplateRowStart + TableRowsValuesLength + iEndRow - 1, iCellCache.CellTemplate.ColIndex - 1];
                            switch (infoRow.Cells[iCol].Controltype)
                            {
                                case "2":
                                case "14":
                                case "19":
                                    c1.CellType = new TextCellType();
                                    // Rows start at the same offset as in BindDataLarge: the
                                    // template start, plus the existing RowsValues count (0 when
                                    // rowValues is null), plus the block offset.
                                    sView.SetArray(sInfo.Tables[i].Location.DataLocationTemplateRowStart + TableRowsValuesLength + idx111 - 1
                                        , sInfo.Tables[i].RowsInfo.Cells[iCol].CellTemplate.ColIndex - 1, data);
                                    break;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        #endregion
    }
}

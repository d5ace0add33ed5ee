/*
 * Clears, inserts, removes and fills repeated table blocks on a FarPoint spreadsheet sheet, and
 * keeps the row positions recorded in the sheet's HTKKCMCSheetInfo and HTKKCMCTableInfo objects in
 * step with the grid. Recorded positions are 1-based, while SheetView rows and columns are
 * 0-based, which is why most indexes have 1 subtracted before they reach the spread. Each row
 * insert or removal on the grid is paired with Increment, IncrementFooter or IncrementStaticCell
 * calls on the later tables and static cells. Skipping that pairing would leave every later
 * position pointing at the wrong row. Several methods read or write the shared
 * WinSettings.ToKhaiInfo and branch on WinSettings.MenuID. Per-cell validation notes are also
 * attached here.
 */
#region <Using>

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Control;

using FarPoint.Win.Spread;

#endregion

namespace HTKK
{
    /// <summary>
    /// Class chưa Event về SPREAD
    /// Class chứa các thủ tục về nhập Event trên SPREAD
    /// </summary>
    public partial class WinSpreadProcess
    {
        
        #region ClearData
        /// <summary>
        /// Xóa số liệu file XML trên SPREAD
        /// </summary>
        /// <param name="winFpSpread">The win fp spread.</param>
        /// <param name="activeSheet">The active sheet.</param>
        public static void ClearData(FpSpread winFpSpread, int activeSheet,bool isShowMess)
        {
            // Resets one sheet to its template state. It trims the data rows of every table,
            // rebuilds the sheet's metadata from the menu XML, blanks editable static cells, and
            // then reprocesses the sheet. Any exception is logged and swallowed, so a failure
            // partway can leave the grid and the metadata out of step.
            try
            {
                // The confirmation text depends on the control's current active sheet, not on the
                // activeSheet argument. Sheet 0 gets message "0030" and any other sheet gets
                // "0035".
                string strMessageID = "0030";
                if (winFpSpread.ActiveSheetIndex != 0)
                    strMessageID = "0035";
                frmMessage fMess = new frmMessage(strMessageID, "5", "2", "Thông báo");
                if (isShowMess)
                {
                    // Layout is resumed only while the modal confirmation is shown. It is
                    // suspended again below if it is not already suspended, so everything after
                    // the dialog runs with layout suspended.
                    winFpSpread.ResumeLayout();
                    fMess.ShowDialog();
                }
                if (winFpSpread.IsLayoutSuspended == false)
                    winFpSpread.SuspendLayout();

                // With isShowMess false no dialog is shown, and the clear always proceeds. With
                // isShowMess true it proceeds only if the user chose Yes.
                if (fMess.Yes || !isShowMess)
                {   // Put the Sheet -> ToKhaiInfo
                    // Load Xml Config File

                    XmlNodeList xNodeSheets = null;
                    // The menu node is parsed into a separate document, so the sheet rebuild below
                    // reads a copy and not WinSettings.xmlMenuNode itself. A null XmlResolver
                    // stops the parser from resolving external resources.
                    XmlDocument xDocMenu = new XmlDocument();
                    xDocMenu.XmlResolver = null;
                    xDocMenu.LoadXml(WinSettings.xmlMenuNode.OuterXml);

                    // Every Sheet element in the copied menu is passed to GetHTKKSheetInfo, which
                    // picks the sheet at iSheetCur to build fresh metadata.
                    xNodeSheets = xDocMenu.GetElementsByTagName("Sheet");
 
                    int iSheetCur = activeSheet;
                   
                    // Colours are reset before rows are removed, so they are applied to the layout
                    // that is still current.
                    ResetColorSheetDefault(winFpSpread, WinSettings.ToKhaiInfo, activeSheet);

                    // Tables is the list held by the current sheet info. The loops below mutate
                    // these objects before the sheet info is replaced further down.
                    List<HTKKCMCTableInfo> Tables = WinSettings.ToKhaiInfo.SheetInfos[activeSheet].Tables;
                    // Moving the active cell to the top-left keeps it off the rows about to be
                    // removed.
                    winFpSpread.Sheets[activeSheet].SetActiveCell(0, 0);

                    // First pass: handles header-less tables only. For each one, the rows after
                    // its first data row are removed and its RowsValues list is emptied. The first
                    // and later tables go through the same removal.
                    for (int i = 0; i < Tables.Count; i++)
                    {
                        HTKKCMCTableInfo tInfo = Tables[i];

                        if (tInfo.Header == null)
                        {
                            if (i == 0)
                            {
                                // Xóa table đầu tiên (Bảng kê hàng hóa, dịch vụ ... của hồ sơ khai thuế)
                                RemoveDataRows(winFpSpread.Sheets[activeSheet],
                                    tInfo.Location.DataLocationTemplateRowStart,
                                    tInfo.RowsValues.Count - 1,
                                   WinSettings.ToKhaiInfo.SheetInfos[activeSheet]);                                   
                                // The 4-argument RemoveDataRows does not touch RowsValues, so the
                                // list is cleared here to match the trimmed grid. Clearing must
                                // come after the call, because the call's rowCount is read from
                                // this list.
                                tInfo.RowsValues.Clear();
                            }
                            if (i > 0)
                            {
                                RemoveDataRows(winFpSpread.Sheets[activeSheet],
                                    tInfo.Location.DataLocationTemplateRowStart,
                                    tInfo.RowsValues.Count - 1,
                                    WinSettings.ToKhaiInfo.SheetInfos[activeSheet]);
                                tInfo.RowsValues.Clear();
                            }
                        }

                    }
                    // Second pass over tables that have a header. It walks from the last table to
                    // the first, so removing a later table's rows cannot move the recorded rows of
                    // an earlier table that is not yet processed.
                    for (int iTbl = Tables.Count-1; iTbl >= 0; iTbl--)
                    {
                        HTKKCMCTableInfo tInfo = Tables[iTbl];
                        if (tInfo.Header != null && tInfo.Header.StaticCells.Count > 0)
                        {
                            // Table "1" is never deleted, only trimmed to its first data row. Any
                            // other table with header cells is deleted whole via DeleteTableF8,
                            // starting at its 0-based template row.
                            if (tInfo.TableID != "1")
                            {
                                int frow = tInfo.Location.TableTemplateRowStart;
                                GeneralFunctions.DeleteTableF8(winFpSpread.ActiveSheet, WinSettings.ToKhaiInfo.SheetInfos[activeSheet], iTbl, frow-1, 0, true);
                            }
                            else {
                                // DataLocationTemplateRowStart minus 1 is the 0-based first data
                                // row. Passing it removes RowsValues.Count - 1 rows from there,
                                // and the 5-argument overload also drops as many entries from the
                                // end of that table's RowsValues.
                                GeneralFunctions.RemoveDataRows(winFpSpread.ActiveSheet, iTbl, tInfo.Location.DataLocationTemplateRowStart - 1, tInfo.RowsValues.Count - 1, WinSettings.ToKhaiInfo.SheetInfos[activeSheet]);
                            }
                        }
                        else
                        {
                            // A table whose header exists but holds no static cells is trimmed the
                            // same way as table "1". Tables with a null header were already
                            // handled in the first pass.
                            if (tInfo.Header != null && tInfo.Header.StaticCells.Count == 0)
                            {
                                GeneralFunctions.RemoveDataRows(winFpSpread.ActiveSheet, iTbl, tInfo.Location.DataLocationTemplateRowStart - 1, tInfo.RowsValues.Count - 1, WinSettings.ToKhaiInfo.SheetInfos[activeSheet]);
                            }
                        
                        }
                    }

                    #region Clean value SheetInfos
                    // The old sheet info is kept in sInfoCur so its cell values can be copied
                    // across after the rebuilt info replaces it.
                    HTKKCMCSheetInfo sInfoCur = WinSettings.ToKhaiInfo.SheetInfos[iSheetCur];

                    // Put GetXmlTemplateSheetInfo cho nh thay thế SheetInfos đó

                    HTKKCMCSheetInfo sInfoNew = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, xNodeSheets, iSheetCur, true, WinSettings.TTPeriodInfo);


                    // From here on, WinSettings.ToKhaiInfo.SheetInfos[iSheetCur] is the freshly
                    // built sheet info. The loop below reads its cells as the targets.
                    WinSettings.ToKhaiInfo.SheetInfos[iSheetCur] = sInfoNew;

                    // Chuyển Value từ sheetInfo Current -> sInfoNew đã được load mặc định từ Form 
                    for (int iStaticCell = 0; iStaticCell < WinSettings.ToKhaiInfo.SheetInfos[iSheetCur].StaticCells.Count; iStaticCell++)
                    {
                        // CellTemplate indexes are 1-based. The grid accesses below subtract 1
                        // from both of them.
                        int iRow = WinSettings.ToKhaiInfo.SheetInfos[iSheetCur].StaticCells[iStaticCell].CellTemplate.RowIndex;
                        int iCol = WinSettings.ToKhaiInfo.SheetInfos[iSheetCur].StaticCells[iStaticCell].CellTemplate.ColIndex;

                        // Only static cells with control type "0" or "14" are considered. Cells of
                        // every other control type are left as the template built them.
                        if ((WinSettings.ToKhaiInfo.SheetInfos[iSheetCur].StaticCells[iStaticCell].Controltype == "0")
                            || (WinSettings.ToKhaiInfo.SheetInfos[iSheetCur].StaticCells[iStaticCell].Controltype == "14") )
                        {
                            bool isContinute = false;
                            // Cells are matched by Path. When a match exists, the old Validate and
                            // Value are carried over unless the old Validate is flagged IsReset,
                            // and the spread cell is left unchanged.
                            for (int j = 0; j < sInfoCur.StaticCells.Count; j++)
                            {
                                if (sInfoCur.StaticCells[j].Path == WinSettings.ToKhaiInfo.SheetInfos[iSheetCur].StaticCells[iStaticCell].Path)
                                {
                                    // Vẫn giữ giá trị reset đó
                                    if (!sInfoCur.StaticCells[j].Validate.IsReset)
                                    {
                                        // Validate is assigned by reference, so the new cell
                                        // shares the old cell's validation object.
                                        WinSettings.ToKhaiInfo.SheetInfos[iSheetCur].StaticCells[iStaticCell].Validate = sInfoCur.StaticCells[j].Validate;
                                        WinSettings.ToKhaiInfo.SheetInfos[iSheetCur].StaticCells[iStaticCell].Value = sInfoCur.StaticCells[j].Value;

                                    }
                                    isContinute = true;
                                    break;
                                }
                            }

                            // Only cells with no Path match in the old info get past this point
                            // and are blanked on the grid.
                            if (isContinute)
                                continue;

                            // Nếu control khóa, không thể xóa
                            if (!winFpSpread.Sheets[activeSheet].Rows[iRow - 1].Visible) continue;
                            // Cells in hidden rows and locked cells keep their content. The row
                            // check runs first, so a hidden row is skipped even when its cell is
                            // unlocked.
                            if (winFpSpread.Sheets[activeSheet].Cells[iRow - 1, iCol - 1].Locked) continue;
                            // For menu "53", cells in the columns whose letters are P or H are
                            // also kept. The 1-based iCol is compared with ColumnLettersToIndex.
                            if (WinSettings.MenuID == "53" &&
                                    (iCol == HTKKFile.ColumnLettersToIndex("P") || iCol == HTKKFile.ColumnLettersToIndex("H")))
                                continue;

                            // The formula is removed before the value is blanked. Otherwise the
                            // cell would keep computing a value instead of holding the empty
                            // string.
                            winFpSpread.Sheets[activeSheet].Cells[iRow - 1, iCol - 1].ResetFormula();
                            winFpSpread.Sheets[activeSheet].Cells[iRow - 1, iCol - 1].Value = "";
                        }
                    }
                    #endregion

                    
                    // ProcessSheet receives the whole SheetInfos list with the replaced entry.
                    // WinDoWorkEvent.ClearData then runs its own clear step for the same sheet
                    // index.
                    ProcessSheet(iSheetCur, winFpSpread, WinSettings.ToKhaiInfo.SheetInfos);

                    WinDoWorkEvent.ClearData(winFpSpread, activeSheet);

                }
            }
            catch (Exception ex)
            {
                // The log entry is tagged with this method's name taken from reflection. No error
                // reaches the caller.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region RemoveTable
        /// <summary>
        /// Remove a Table
        /// </summary>
        public static void RemoveTable(SheetView sView, int itable, HTKKCMCSheetInfo sInfo)
        {
            // Deletes table itable from the grid and the metadata. It then renumbers and shifts
            // every later table and the static cells below it.
            try
            {
                // The removed block spans TableLength template rows plus one row per RowsValues
                // entry. For example, TableTemplateRowStart 20, TableLength 3 and 2 records remove
                // 5 rows starting at 0-based row 19.
                HTKKCMCTableInfo tableInfo = sInfo.Tables[itable];

                // Xóa lùi bảng. Thủ tục xóa bắt đầu từ 
                sView.Rows.Remove(tableInfo.Location.TableTemplateRowStart - 1, tableInfo.TableLength + tableInfo.RowsValues.Count);

                // Thông tin update là cập nhật lại ID và STT của Table
                for (int i = itable + 1; i < sInfo.Tables.Count; i++)
                {
                    // The list entry is removed only after this loop, so index i still points at
                    // the table's old slot. Its new 1-based number is therefore i. For example,
                    // removing index 1 of four tables gives the tables at 2 and 3 the IDs "2" and
                    // "3".
                    sInfo.Tables[i].TableID = (i).ToString();

                    // The header's first static cell is renumbered only if its DefaultValue
                    // converts to "NA". Other headers keep their text.
                    if (sInfo.Tables[i].Header != null && sInfo.Tables[i].Header.StaticCells.Count > 0
                        && ConvertHelpers.ConvertToString(sInfo.Tables[i].Header.StaticCells[0].DefaultValue).Equals("NA"))
                    {
                        // 2012-06-22 Cập nhật header table
                        sInfo.Tables[i].Header.StaticCells[0].Value = sInfo.Tables[i].TableID;
                    }

                    // A table without an STT cell still gets its TableID renumbered, but it has no
                    // on-sheet number to update.
                    if (sInfo.Tables[i].CellTableSTT != null)
                    {
                        sInfo.Tables[i].CellTableSTT.Value = (i).ToString();
                    }

                    // Tăng số vị trí dòng theo CHỈ SỐ Entity
                    sInfo.Tables[i].Increment((tableInfo.TableLength + tableInfo.RowsValues.Count) * -1);
                    // Every later table moves up by the full removed block size, for both body and
                    // footer. Footers are shifted without a start-row filter here.
                    sInfo.Tables[i].IncrementFooter((tableInfo.TableLength + tableInfo.RowsValues.Count) * -1);
                }

                // Static cells are shifted by the removed block size relative to the removed
                // table's data start row.
                sInfo.IncrementStaticCell(tableInfo.Location.DataLocationTemplateRowStart, (tableInfo.TableLength + tableInfo.RowsValues.Count) * -1);

                // Xóa Tables hiện tại
                sInfo.Tables.RemoveAt(itable);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region InsertTableInSpread
        /// <summary>
        /// Thủ tục dùng cho người sử dụng không clone record
        /// Thêm record bằng việc Copy dòng hiện tại
        /// </summary>
        public static void InsertTableInSpread(SheetView sView, int itable, HTKKCMCSheetInfo sCMCInfo)
        {
            // Duplicates table itable's rows on the grid directly after its template block, and
            // changes no metadata. With row cells present, the copy is TableLength + 1 rows
            // (template plus first data row). For example, start 10 and length 3 add 4 rows at
            // 0-based row 13 and copy rows 9 to 12 into them.
            try
            {
                HTKKCMCTableInfo tableInfo = sCMCInfo.Tables[itable];
                // With no row cells, the copy is only the TableLength template rows. They are
                // placed one row earlier, because there is no data row to step past.
                if (tableInfo.RowsInfo.Cells.Count > 0)
                {
                    sView.Rows.Add(tableInfo.Location.TableTemplateRowStart + tableInfo.TableLength,
                        tableInfo.TableLength + 1);
                    sView.CopyRange(tableInfo.Location.TableTemplateRowStart - 1, -1
                        , tableInfo.Location.TableTemplateRowStart + tableInfo.TableLength, -1, tableInfo.TableLength + 1, -1, false);
                }
                else
                {
                    sView.Rows.Add(tableInfo.Location.TableTemplateRowStart + tableInfo.TableLength - 1,
                        tableInfo.TableLength);
                    sView.CopyRange(tableInfo.Location.TableTemplateRowStart - 1, -1
                        , tableInfo.Location.TableTemplateRowStart + tableInfo.TableLength - 1, -1, tableInfo.TableLength, -1, false);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Same block copy as InsertTableInSpread, but positioned by TableReportRowStart, so it
        /// works on the report layout's rows and not the template's. No metadata is changed.
        /// </summary>
        public static void InsertTableInSpreadReport(SheetView sView, int itable, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                HTKKCMCTableInfo tableInfo = sInfo.Tables[itable];
                if (tableInfo.RowsInfo.Cells.Count > 0)
                {
                    sView.Rows.Add(tableInfo.Location.TableReportRowStart + tableInfo.TableLength,
                        tableInfo.TableLength + 1);
                    sView.CopyRange(tableInfo.Location.TableReportRowStart - 1, -1
                        , tableInfo.Location.TableReportRowStart + tableInfo.TableLength, -1, tableInfo.TableLength + 1, -1, false);
                }
                else
                {
                    sView.Rows.Add(tableInfo.Location.TableReportRowStart + tableInfo.TableLength - 1,
                        tableInfo.TableLength);
                    sView.CopyRange(tableInfo.Location.TableReportRowStart - 1, -1
                        , tableInfo.Location.TableReportRowStart + tableInfo.TableLength - 1, -1, tableInfo.TableLength, -1, false);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Insert Table
        /// </summary>
        public static void InsertTable(SheetView sView, int itable, HTKKCMCSheetInfo sInfo)
        {
            // Appends a copy of table itable directly after it, on both the grid and the metadata
            // list. The copy is renumbered, its defaults are written, and later tables are shifted
            // down. The grid rows are copied first, so the source's positions are still unshifted
            // when they are read.
            try
            {
                HTKKCMCTableInfo tableInfo = sInfo.Tables[itable];

                // Tạo thêm một dòng trên Spread
                sView.Rows.Add(tableInfo.Location.TableTemplateRowStart + tableInfo.TableLength + tableInfo.RowsValues.Count - 1,
                        tableInfo.TableLength + tableInfo.RowsValues.Count);
                // The whole source block, including every data row, is copied to the row just
                // after it. For example, start 10, length 3 and 2 records add 5 rows at 0-based
                // row 14 and copy rows 9 to 13 there.
                sView.CopyRange(tableInfo.Location.TableTemplateRowStart - 1, -1
                    , tableInfo.Location.TableTemplateRowStart + tableInfo.TableLength + tableInfo.RowsValues.Count - 1, -1,
                    tableInfo.TableLength + tableInfo.RowsValues.Count, -1, false);

                // The new table info is built from the source table through the (table, 1)
                // constructor and placed right after it in the list. Its positions are still the
                // source's until Increment moves them.
                HTKKCMCTableInfo tableInfo_Ins = new HTKKCMCTableInfo(tableInfo, 1);

                sInfo.Tables.Insert(itable + 1, tableInfo_Ins);

                string strTableID;
                // Under menu "G9", the new table's ID and STT cells are the source's TableID plus
                // 1. Otherwise they are its 1-based list position, itable + 2. For example,
                // inserting after index 1 numbers the new table "3".
                if (WinSettings.MenuID == "G9")
                {
                    /// Xử lý Khoản mục đặc biệt cho bảng G9.
                    strTableID = sInfo.Tables[itable].TableID;
                    sInfo.Tables[itable + 1].TableID = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();
                    if (sInfo.Tables[itable + 1].CellTableSTT != null)
                    {
                        sInfo.Tables[itable + 1].CellTableSTT.Value = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();
                    }
                    if (sInfo.Tables[itable + 1].CellTableReportSTT != null)
                    {
                        sInfo.Tables[itable + 1].CellTableReportSTT.Value = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();
                    }
   
                }
                else
                {
                    sInfo.Tables[itable + 1].TableID = (itable + 2).ToString();
                    if (sInfo.Tables[itable + 1].CellTableSTT != null)
                        // 2012-06-20 Cập nhật STT theo iTable của Table
                        sInfo.Tables[itable + 1].CellTableSTT.Value = (itable + 2).ToString();

                    if (sInfo.Tables[itable + 1].CellTableReportSTT != null)
                        sInfo.Tables[itable + 1].CellTableReportSTT.Value = (itable + 2).ToString();
         

                }

                // The body moves down by the full source block size. The footer moves by
                // TableLength + 1, the size of a block with a single data row.
                tableInfo_Ins.Increment(tableInfo.TableLength + tableInfo.RowsValues.Count);
                tableInfo_Ins.IncrementFooter(tableInfo.TableLength + 1);
                // RowDefaultDisplay "0" hides the new table's first data row on the grid and
                // records that state in RowsValues[0]. This assumes the new table has at least one
                // RowsValues entry.
                if (sInfo.Tables[itable + 1].RowsInfo.RowDefaultDisplay == "0")
                {
                    // Nếu mặc định ẩn
                    sView.Rows[sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart - 1].Visible = false;
                    sInfo.Tables[itable + 1].RowsValues[0].RowDisplay = "0";
                }

                // A source with several records produces a copy holding all of them. Every data
                // row after the first is removed, starting at the 0-based index of the second data
                // row, so the new table holds a single record.
                if (tableInfo.RowsValues.Count > 1)
                {
                    // Nếu nhiều hơn một record
                    // Xóa đi trừ một dòng đầu
                    sView.Rows.Remove(sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart, tableInfo.RowsValues.Count - 1);

                }

                #region Update ID
                // The new table's name is remembered so that, under menu "G9", only later tables
                // with the same name are renumbered.
                string tbNameError = sInfo.Tables[itable + 1].TableName;

                // Update ID của bảng phía sau đi một
                for (int i = itable + 2; i < sInfo.Tables.Count; i++)
                {
                    string tableNameCurR;
                    // Tables without an STT cell keep their TableID in this step.
                    if (sInfo.Tables[i].CellTableSTT == null)
                    {
                        // Là bảng 
                    }
                    else
                    {
                        // Under "G9", a later same-named table takes the previous table's ID plus
                        // 1, which chains the numbering forward. Otherwise the ID becomes the
                        // 1-based position i + 1.
                        if (WinSettings.MenuID == "G9")
                        {
                            tableNameCurR = sInfo.Tables[i].TableName;
                            if (tableNameCurR == tbNameError)
                            {
                                strTableID = sInfo.Tables[i - 1].TableID;
                                sInfo.Tables[i].TableID = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();

                            }
                        }
                        else
                            sInfo.Tables[i].TableID = (i + 1).ToString();
                    }


                    // This second "G9" block repeats the same-name ID chaining for tables that
                    // have an STT cell. In the other case, the STT cell text is set to the table's
                    // 1-based position.
                    if (WinSettings.MenuID == "G9")
                    {
                        tableNameCurR = sInfo.Tables[i].TableName;
                        if (tableNameCurR == tbNameError)
                        {
                            if (sInfo.Tables[i].CellTableSTT != null)
                            {
                                strTableID = sInfo.Tables[i - 1].TableID;
                                sInfo.Tables[i].TableID = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();
                            }
                        }
                    }
                    else
                    {
                        if (sInfo.Tables[i].CellTableSTT != null)
                            // 2012-06-20 Cập nhật STT theo iTable của Table
                            sInfo.Tables[i].CellTableSTT.Value = (i + 1).ToString();

                    }
                    // Each later table moves down by the new table's TableLength plus its
                    // RowsValues count.
                    sInfo.Tables[i].Increment(tableInfo_Ins.TableLength + tableInfo_Ins.RowsValues.Count);

                }
                // Static cells are shifted relative to the source table's data start row, by the
                // same amount the later tables moved.
                sInfo.IncrementStaticCell(tableInfo.Location.DataLocationTemplateRowStart,
                    tableInfo_Ins.TableLength + tableInfo_Ins.RowsValues.Count);
                #endregion

                // BindData lại cho record mới.

                #region BindData
                if (sInfo.Tables[itable + 1].Header != null)
                {


                    // Header cells with DefaultValue "NA" get the first header cell's numeric
                    // value plus 1, in the metadata only. For example, "4" becomes "5". All other
                    // header cells get their default, written both to the metadata and to the
                    // grid.
                    for (int i = 0; i < sInfo.Tables[itable + 1].Header.StaticCells.Count; i++)
                    {
                        if (sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue == "NA")
                            sInfo.Tables[itable + 1].Header.StaticCells[i].Value =
                                (ConvertHelpers.ConvertToDouble(sInfo.Tables[itable + 1].Header.StaticCells[0].Value) + 1).ToString();
                        else
                        {
                            sInfo.Tables[itable + 1].Header.StaticCells[i].Value = sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue;

                            fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Header.StaticCells[i].CellTemplate.RowIndex,
                                sInfo.Tables[itable + 1].Header.StaticCells[i].CellTemplate.ColIndex, sInfo.Tables[itable + 1].Header.StaticCells[i].Controltype,
                                sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue ?? "");
                        }
                    }

                }
               

                // Each row-template cell's default is written into the new table's first data row,
                // the only data row left after the trim above.
                for (int i = 0; i < sInfo.Tables[itable + 1].RowsInfo.Cells.Count; i++)
                {
                    fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart,
                        sInfo.Tables[itable + 1].RowsInfo.Cells[i].CellTemplate.ColIndex,
                        sInfo.Tables[itable + 1].RowsInfo.Cells[i].Controltype, sInfo.Tables[itable + 1].RowsInfo.Cells[i].DefaultValue);
                }

                // Footer cells follow the same rule as header cells. "NA" cells take the first
                // footer cell's value plus 1, and the others get their default written to the
                // grid.
                if (sInfo.Tables[itable + 1].Footer != null)
                {


                    for (int i = 0; i < sInfo.Tables[itable + 1].Footer.StaticCells.Count; i++)
                    {
                        if (sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue == "NA")
                            sInfo.Tables[itable + 1].Footer.StaticCells[i].Value =
                                (ConvertHelpers.ConvertToDouble(sInfo.Tables[itable + 1].Footer.StaticCells[0].Value) + 1).ToString();
                        else
                        {
                            sInfo.Tables[itable + 1].Footer.StaticCells[i].Value = sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue;


                            fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Footer.StaticCells[i].CellTemplate.RowIndex,
                                sInfo.Tables[itable + 1].Footer.StaticCells[i].CellTemplate.ColIndex, sInfo.Tables[itable + 1].Footer.StaticCells[i].Controltype,
                                sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue ?? "");
                        }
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
        /// Same result as InsertTable, but the metadata is inserted, renumbered and shifted before
        /// the grid changes. Only the template rows plus the first data row are copied, so no extra
        /// data rows need trimming. The source's positions are read before anything shifts them,
        /// because the source table is never incremented here.
        /// </summary>
        public static void InsertTableNew(SheetView sView, int itable, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                HTKKCMCTableInfo tableInfo = sInfo.Tables[itable];

                HTKKCMCTableInfo tableInfo_Ins = new HTKKCMCTableInfo(tableInfo, 1);

                sInfo.Tables.Insert(itable + 1, tableInfo_Ins);

                string strTableID;
                if (WinSettings.MenuID == "G9")
                {
                    /// Xử lý Khoản mục đặc biệt cho bảng G9.
                    strTableID = sInfo.Tables[itable].TableID;
                    sInfo.Tables[itable + 1].TableID = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();
                    if (sInfo.Tables[itable + 1].CellTableSTT != null)
                    {
                        sInfo.Tables[itable + 1].CellTableSTT.Value = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();
                    }

                    if (sInfo.Tables[itable + 1].CellTableReportSTT != null)
                    {
                        sInfo.Tables[itable + 1].CellTableReportSTT.Value = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();
                    }

                }
                else
                {
                    sInfo.Tables[itable + 1].TableID = (itable + 2).ToString();
                    if (sInfo.Tables[itable + 1].CellTableSTT != null)
                        // 2012-06-20 Cập nhật STT theo iTable của Table
                        sInfo.Tables[itable + 1].CellTableSTT.Value = (itable + 2).ToString();

                    if (sInfo.Tables[itable + 1].CellTableReportSTT != null)
                        // 2012-06-20 Cập nhật STT theo iTable của Table
                        sInfo.Tables[itable + 1].CellTableReportSTT.Value = (itable + 2).ToString();

                }

                // The new table's body moves down by the full source block. Its footer moves by
                // TableLength + 1, matching the TableLength + 1 rows copied below.
                tableInfo_Ins.Increment(tableInfo.TableLength + tableInfo.RowsValues.Count);
                tableInfo_Ins.IncrementFooter(tableInfo.TableLength + 1);

                #region Update ID
                // The renumbering below works as in InsertTable. Under "G9", same-named tables
                // chain from the previous ID, and otherwise IDs and STT cells follow the 1-based
                // position.
                string tbNameError = sInfo.Tables[itable + 1].TableName;

                // Update ID của bảng phía sau đi một
                for (int i = itable + 2; i < sInfo.Tables.Count; i++)
                {
                    string tableNameCurR;
                    if (sInfo.Tables[i].CellTableSTT == null)
                    {
                        // Là bảng 
                    }
                    else
                    {
                        if (WinSettings.MenuID == "G9")
                        {
                            tableNameCurR = sInfo.Tables[i].TableName;
                            if (tableNameCurR == tbNameError)
                            {
                                strTableID = sInfo.Tables[i - 1].TableID;
                                sInfo.Tables[i].TableID = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();

                            }
                        }
                        else
                            sInfo.Tables[i].TableID = (i + 1).ToString();
                    }


                    if (WinSettings.MenuID == "G9")
                    {
                        tableNameCurR = sInfo.Tables[i].TableName;
                        if (tableNameCurR == tbNameError)
                        {
                            if (sInfo.Tables[i].CellTableSTT != null)
                            {
                                strTableID = sInfo.Tables[i - 1].TableID;
                                sInfo.Tables[i].TableID = (ConvertHelpers.ConvertToInt(strTableID) + 1).ToString();
                            }
                        }
                    }
                    else
                    {
                        if (sInfo.Tables[i].CellTableSTT != null)
                            // 2012-06-20 Cập nhật STT theo iTable của Table
                            sInfo.Tables[i].CellTableSTT.Value = (i + 1).ToString();

                    }
                    sInfo.Tables[i].Increment(tableInfo_Ins.TableLength + tableInfo_Ins.RowsValues.Count);

                }
                // Static cells below the source's data start row move by the new table's block
                // size. The grid rows are added only after this.
                sInfo.IncrementStaticCell(tableInfo.Location.DataLocationTemplateRowStart,
                    tableInfo_Ins.TableLength + tableInfo_Ins.RowsValues.Count);
                #endregion

                // Tạo thêm một dòng trên Spread
                sView.Rows.Add(tableInfo.Location.TableTemplateRowStart + tableInfo.TableLength + tableInfo.RowsValues.Count - 1,
                        tableInfo.TableLength + 1);

                // TableLength + 1 rows, meaning the template plus the first data row, are copied
                // to the row just after the source's last data row. For example, start 10, length
                // 3 and 2 records copy rows 9 to 12 to rows 14 to 17.
                sView.CopyRange(tableInfo.Location.TableTemplateRowStart - 1, -1
                    , tableInfo.Location.TableTemplateRowStart + tableInfo.TableLength + tableInfo.RowsValues.Count - 1, -1,
                    tableInfo.TableLength + 1, -1, false);



                // The hidden-by-default check and the binding below work as in InsertTable, on the
                // new table's shifted positions.
                if (sInfo.Tables[itable + 1].RowsInfo.RowDefaultDisplay == "0")
                {
                    // Nếu mặc định ẩn
                    sView.Rows[sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart - 1].Visible = false;
                    sInfo.Tables[itable + 1].RowsValues[0].RowDisplay = "0";
                }

                #region BindData
                // "NA" header cells are set from the first header cell's value plus 1 in the
                // metadata only. Other header cells get their default on both the metadata and the
                // grid.
                if (sInfo.Tables[itable + 1].Header != null)
                {


                    for (int i = 0; i < sInfo.Tables[itable + 1].Header.StaticCells.Count; i++)
                    {
                        if (sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue == "NA")
                            sInfo.Tables[itable + 1].Header.StaticCells[i].Value =
                                (ConvertHelpers.ConvertToDouble(sInfo.Tables[itable + 1].Header.StaticCells[0].Value) + 1).ToString();
                        else
                        {
                            sInfo.Tables[itable + 1].Header.StaticCells[i].Value = sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue;

                            fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Header.StaticCells[i].CellTemplate.RowIndex,
                                sInfo.Tables[itable + 1].Header.StaticCells[i].CellTemplate.ColIndex, sInfo.Tables[itable + 1].Header.StaticCells[i].Controltype,
                                sInfo.Tables[itable + 1].Header.StaticCells[i].DefaultValue ?? "");
                        }
                    }

                }


                for (int i = 0; i < sInfo.Tables[itable + 1].RowsInfo.Cells.Count; i++)
                {
                    fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Location.DataLocationTemplateRowStart,
                        sInfo.Tables[itable + 1].RowsInfo.Cells[i].CellTemplate.ColIndex,
                        sInfo.Tables[itable + 1].RowsInfo.Cells[i].Controltype, sInfo.Tables[itable + 1].RowsInfo.Cells[i].DefaultValue);
                }

                if (sInfo.Tables[itable + 1].Footer != null)
                {


                    for (int i = 0; i < sInfo.Tables[itable + 1].Footer.StaticCells.Count; i++)
                    {
                        if (sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue == "NA")
                            sInfo.Tables[itable + 1].Footer.StaticCells[i].Value =
                                (ConvertHelpers.ConvertToDouble(sInfo.Tables[itable + 1].Footer.StaticCells[0].Value) + 1).ToString();
                        else
                        {
                            sInfo.Tables[itable + 1].Footer.StaticCells[i].Value = sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue;


                            fpSpBindDataCell(sView, sInfo.Tables[itable + 1].Footer.StaticCells[i].CellTemplate.RowIndex,
                                sInfo.Tables[itable + 1].Footer.StaticCells[i].CellTemplate.ColIndex, sInfo.Tables[itable + 1].Footer.StaticCells[i].Controltype,
                                sInfo.Tables[itable + 1].Footer.StaticCells[i].DefaultValue ?? "");
                        }
                    }
                }


                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion

        #region SetValueRow
        /// <summary>
        /// Put a value row
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="iRow"></param>
        public static void SetValueRow(SheetView sView, HTKKCMCTableInfo tableInfo, int iRow, HTKKCMCRowValue RowValue)
        {
            // Writes one record into data row iRow of the table, where iRow 0 is the first data
            // row. RowValue.RowValue is read by the row-template cell's position, so it needs at
            // least RowsInfo.Cells.Count entries.
            for (int i = 0; i < tableInfo.RowsInfo.Cells.Count; i++)
            {
                // Kiểm tra nếu là số thì sẽ lưu giá trị số.
                 if (sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + iRow - 1,
                        tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex - 1].CellType.ToString()
                    == "NumberCellType")
                {
                    sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + iRow - 1,
                        tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex - 1].Value = ConvertHelpers.ConvertToDouble(RowValue.RowValue[i]);
                }
                else
                {
                    sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + iRow - 1,
                        tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex - 1].Value = RowValue.RowValue[i];
                }

               
            }
            // After filling the row, its height is snapped to the preferred height only when it
            // differs by more than 5. For example, a height of 20 with a preferred 30 becomes 30,
            // while a preferred 23 leaves 20 as is.
            Row r = sView.Rows[tableInfo.Location.DataLocationTemplateRowStart + iRow - 1];
            float px = r.GetPreferredHeight();

            if (r.Height < px - 5 || r.Height > px + 5)
                r.Height = px;
        }
        #endregion

        #region RemoveDataRows
        /// <summary>
        /// Remove one or more records in 
        /// </summary>
        /// <param name="frRow"></param>
        /// <param name="rowCount"></param>
        public static void RemoveDataRows(SheetView sView, int frRow, int rowCount, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                // Removes rowCount grid rows starting at 0-based row frRow and shifts the recorded
                // positions below them. A count of zero or less does nothing. RowsValues is left
                // to the caller, and any exception is swallowed without logging.
                if (rowCount <= 0)
                    return;

                // Rows are removed before the positions are shifted. The comparison below uses
                // frRow + 1 because the recorded positions are 1-based.
                sView.Rows.Remove(frRow, rowCount);
                foreach (HTKKCMCTableInfo tableInfo in sInfo.Tables)
                {
                    // Only tables whose data start lies below the first removed row move up. For
                    // example, frRow 9 is 1-based row 10, so a table starting at row 11 moves and
                    // one starting at row 10 does not.
                    if (tableInfo.Location.DataLocationTemplateRowStart > frRow + 1)
                    {
                        // Giảm vị trí dòng theo CHỈ SỐ Entity
                        tableInfo.Increment(rowCount * -1);
                    }

                    // Footers are shifted for every table that has footer cells, with
                    // IncrementFooter given the start row to filter by.
                    if (tableInfo.Footer != null && tableInfo.Footer.StaticCells.Count > 0)
                    {
                        tableInfo.IncrementFooter(frRow, rowCount * -1);
                    }
                }

                // Static cells on or after the removed range move up by the same count.
                sInfo.IncrementStaticCell(frRow, rowCount * -1);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Same grid removal and table shift as the 4-argument overload, except footers are not
        /// adjusted. It also drops rowCount entries from table tableIndex's RowsValues, and
        /// exceptions are swallowed without logging.
        /// </summary>
        public static void RemoveDataRows(SheetView sView,int tableIndex, int frRow, int rowCount, HTKKCMCSheetInfo sInfo)
        {
            try
            {
                if (rowCount <= 0)
                    return;

                sView.Rows.Remove(frRow, rowCount);
                // Tables whose 1-based data start is below the first removed row move up by
                // rowCount.
                foreach (HTKKCMCTableInfo tableInfo in sInfo.Tables)
                {
                    if (tableInfo.Location.DataLocationTemplateRowStart > frRow + 1)
                    { 
                        // Giảm vị trí dòng theo CHỈ SỐ Entity
                        tableInfo.Increment(rowCount * -1);
                    }
                }
                sInfo.IncrementStaticCell(frRow, rowCount * -1);
                // Entries are removed from the end so the remaining indexes stay valid. For
                // example, 5 entries and rowCount 4 remove indexes 4, 3, 2 and 1, leaving the
                // first record.
                int tbValLationCount = sInfo.Tables[tableIndex].RowsValues.Count - 1;
                // If rowCount exceeds RowsValues.Count, the loop reaches a negative index. The
                // exception is swallowed after the grid rows are already gone.
                for (int i = tbValLationCount; i > tbValLationCount - rowCount; i--)
                {
                    sInfo.Tables[tableIndex].RowsValues.RemoveAt(i);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region WriteContentTableDatafile
        /// <summary>
        /// Public Funtion use for validate tognoi.
        /// </summary>
        /// <param name="sView"></param>
        public static string WriteContentTableDatafile(SheetView sView, XmlNode SectionNode, HTKKCMCTableInfo tableInfo)
        {
            // The try block is empty, so the empty string is returned without reading sView,
            // SectionNode or tableInfo. Only an exception would lead to the null return.
            string strTableItem = "";
            try
            {
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                strTableItem = null;
            }
            return strTableItem;
        }
        #endregion

        #region fpSpValidateDataCell
        /// <summary>
        /// Hàm validate đơn cho row tương ứng trên grid
        /// </summary>
        /// <param name="sView"></param>
        public static void fpSpValidateDataCell(SheetView sView, HTKKCMCTableCellInfo cellInfo)
        {
            try
            {
                // Each rule present on Validate is checked against the cell's current value as a
                // string. A failed rule attaches MessageID as a popup note, so several failures
                // leave the same note. A passing rule does not remove an earlier note.
                if (cellInfo.Validate != null)
                {
                    // Bang is a plain string equality test. For example, a rule of "0" flags a
                    // cell holding "1". A null cell value throws on ToString, and the exception is
                    // logged.
                    if (cellInfo.Validate.Bang != null)
                        if (sView.Cells[cellInfo.CellTemplate.RowIndex - 1,
                           cellInfo.CellTemplate.ColIndex - 1].Value.ToString() != cellInfo.Validate.Bang.ToString())
                        {
                            sView.SetNote(cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1, cellInfo.Validate.MessageID);

                            sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].NoteStyle = NoteStyle.PopupNote;
                        }

                    // The LonHon and MinValue tests are decided by ValidateBase. Both use the row
                    // and column from CellTemplate, converted to 0-based.
                    if (cellInfo.Validate.LonHon != null)
                        if (!ValidateBase.ValidateLonHon(sView.Cells[cellInfo.CellTemplate.RowIndex - 1,
                           cellInfo.CellTemplate.ColIndex - 1].Value.ToString(), cellInfo.Validate.LonHon.ToString()))
                        {
                            sView.SetNote(cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1, cellInfo.Validate.MessageID);
                            sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].NoteStyle = NoteStyle.PopupNote;
                        }

                    if (cellInfo.Validate.MinValue != null)
                        if (!ValidateBase.ValidateMinValue(sView.Cells[cellInfo.CellTemplate.RowIndex - 1,
                           cellInfo.CellTemplate.ColIndex - 1].Value.ToString(), cellInfo.Validate.MinValue.ToString()))
                        {
                            sView.SetNote(cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1, cellInfo.Validate.MessageID);
                            sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].NoteStyle = NoteStyle.PopupNote;
                        }

                    // MaxLen is passed to ValidateMaxLen as is, not converted to a string, unlike
                    // the other rules.
                    if (cellInfo.Validate.MaxLen != null)
                        if (!ValidateBase.ValidateMaxLen(sView.Cells[cellInfo.CellTemplate.RowIndex - 1,
                            cellInfo.CellTemplate.ColIndex - 1].Value.ToString(), cellInfo.Validate.MaxLen))
                        {
                            sView.SetNote(cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1, cellInfo.Validate.MessageID);
                            sView.Cells[cellInfo.CellTemplate.RowIndex - 1, cellInfo.CellTemplate.ColIndex - 1].NoteStyle = NoteStyle.PopupNote;
                        }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion

    }
}

/*
 * These form members right-align the visible buttons of a panel, step through grid rows to find
 * the typed text, clear the form's data and build the supplementary-declaration (KHBS) summary on
 * the last sheets of the spread. They share state through form fields: the saved control order,
 * the search position and hits, the data-changed flags and the MCT maps. They also share the
 * global WinSettings, which supplies the declaration type, menu and sheet models. Both KHBS paths
 * assume the appendix is the last sheet, and the KieuKHBS "3" path also takes the 01-1/KHBS sheet
 * as the one before it. Clearing runs Default_01_1_KHBS after the data is wiped, so defaults are
 * applied again. Most methods catch exceptions and log them with the method name instead of
 * passing them on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Linq;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win.Spread;
using System.Drawing;

namespace HTKK
{
    /// <summary>
    /// Form Tờ Khai
    /// </summary>
    public partial class frmWinToKhai : Form
    {
        #region [Properties, Method ArrangeHorizonPanel]
        /// <summary>
        /// Method ArrangeHorizonPanel
        /// </summary>
        /// <param name="pn"></param>
        private void ArrangeHorizonPanel(Panel pn)
        {
            // Lays out the panel's buttons from the right edge in their original left-to-right
            // order, and hides the panel when the count i ends at zero; the saved order lives in
            // the field listControlProperties, so it is built on the first call only.
            int i = 0;
            ControlProperties cp = new ControlProperties();
            // The first call takes a snapshot of every control's name, X position and visibility;
            // every later call reuses that snapshot and its order.
            if (listControlProperties.Count == 0)
            {
                foreach (Control c in pn.Controls)
                {
                    cp.Name = c.Name;
                    cp.X = c.Location.X;
                    cp.Visible = c.Visible;
                    listControlProperties.Add(cp);
                    i = i + 1;
                }

                // Sorting
                for (int k = 0; k < listControlProperties.Count - 1; k++)
                {

                    // Exchange sort: after pass k, entry k holds the smallest X of the entries
                    // from k onward, so the list ends ordered by the X positions recorded on the
                    // first call.
                    for (int j = k + 1; j < listControlProperties.Count; j++)
                    {
                        if (listControlProperties[k].X > listControlProperties[j].X)
                        {
                            cp = listControlProperties[k];
                            listControlProperties[k] = listControlProperties[j];
                            listControlProperties[j] = cp;
                        }
                    }
                }
            }
            else
            {
                // Later calls only refresh Visible for entries whose name matches a control in the
                // panel, and i counts the visible ones; a control added after the first call never
                // enters the list and is not moved.
                for (int k = 0; k < listControlProperties.Count; k++)
                {
                    foreach (Control c in pn.Controls)
                    {
                        if (c.Name == listControlProperties[k].Name)
                        {
                            // The entry is read, changed and stored back at the same index, so the
                            // list holds the control's current visibility.
                            cp = listControlProperties[k];
                            cp.Visible = c.Visible;
                            listControlProperties[k] = cp;
                            if (c.Visible) i = i + 1;
                        }
                    }
                }
            }

            // hide panel not any button show
            if (i == 0)
            {
                // No button to show, so the whole panel is hidden.
                pn.Visible = false;
            }

            else
            {
                pn.Visible = true;
                #region declartion variables
                int X, w = 0;
                #endregion
                // Placement runs from the rightmost recorded control leftwards. Example: panel
                // width 300, visible A (width 80) left of B (width 60): B goes to X = 300 - 62 =
                // 238, then A to 238 - 82 = 156. Hidden controls keep their place and take no
                // space.
                X = pn.Width;
                w = 0;
                for (int k = listControlProperties.Count - 1; k >= 0; k--)
                {
                    if (listControlProperties[k].Visible == true)
                    {
                        foreach (Control c in pn.Controls)
                        {
                            if (c.Name == listControlProperties[k].Name)
                            {
                                // Each button takes its width plus a 2-pixel gap.
                                w = 2 + c.Width;
                                X = X - w;
                                c.Location = new Point(X, c.Location.Y);
                            }
                        }
                    }
                }
            }

        }
        #endregion

        private void TimKiem(int iColumn)
        {
            // Finds the next row at or after the field index whose cell in column iColumn contains
            // the search box text, marks it and stops. Repeated calls therefore step from hit to
            // hit, using the fields index, totalRow, result and ar as state between calls.
            try
            {
                while (index <= totalRow)
                {
                    // The match ignores case because both the cell text and the search text are
                    // lowered first.
                    if (winFpSpread.ActiveSheet.Cells[index, iColumn].Text.ToLower().IndexOf(txtTimKiem.Text.ToLower()) != -1)
                    {
                        // For menu "57" the hit is shown on sheet 0, at the column one less than
                        // ColumnLettersToIndex returns for "T", rather than at the searched
                        // column.
                        if (WinSettings.MenuID.Equals("57"))
                        {
                            winFpSpread.ActiveSheetIndex = 0;
                            winFpSpread.ActiveSheet.SetActiveCell(index, HTKKFile.ColumnLettersToIndex("T") - 1);
                        }
                        else winFpSpread.ActiveSheet.SetActiveCell(index, iColumn);
                        ar = winFpSpread.ActiveSheet.ActiveRow;
                        winFpSpread.ActiveSheet.ActiveRow.BackColor = Color.DarkCyan;
                        result.Add(txtTimKiem.Text);
                        // The next call resumes on the row after this hit, and the break makes
                        // each call report a single hit.
                        index = winFpSpread.ActiveSheet.ActiveRow.Index + 1;
                        break;
                    }
                    else
                    {
                        index++;
                        if (index == totalRow && winFpSpread.ActiveSheet.Cells[index, iColumn].Text.Contains(txtTimKiem.Text))
                        {
                            // Reaching the last row with a possible hit lets the loop test that row next.
                            continue;
                        }
                        else if (index == totalRow && !winFpSpread.ActiveSheet.Cells[index, iColumn].Text.Contains(txtTimKiem.Text))
                        {
                            //Chọn xong và không còn tìm được nữa
                            if (result.Count == 0)
                            {
                                // The whole pass found nothing: the user gets message "0160", the
                                // next search starts again from row 21, and the loop stops.
                                frmMessage frm = new frmMessage("0160", "3", "", "Thông báo");
                                frm.ShowDialog();
                                index = 21;
                                break;
                            }
                            else if (result.Count != 0)
                            {
                                // Earlier hits exist, so the hit list is cleared and index goes
                                // back to 21. The loop does not stop, so the same call goes on
                                // searching from row 21 and the search wraps around.
                                result.Clear();
                                index = 21;
                            }
                        }
                    }
                }
                // Keeps index below totalRow so the next call does not start past the last row.
                if (!(index < totalRow)) index = 21;
            }
            catch (Exception ex)
            {
                // Errors are only logged; index and result keep the values they had when the error
                // happened.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void cmdClear_Click(object sender, EventArgs e)
        {
            // Layout is suspended while the grid is wiped and restored afterwards, with the KHBS
            // defaults applied last.
            winFpSpread.SuspendLayout();

            // The grid's stored object values are updated with an empty mapping before the data is
            // cleared.
            WinDoWorkEvent.UpdateObjectValue(winFpSpread, new Dictionary<int, int>());

            // The "key_action" = "CLEAR" entry in GeneralFunctions.dicVar is present only while
            // ClearData runs and is removed right after, so code reading dicVar sees it only
            // during the clear.
            HTKKFile.AddOrUpdateDicStr(GeneralFunctions.dicVar, "key_action", "CLEAR");
            // Xóa dữ liệu trên form.
            WinSpreadProcess.ClearData(winFpSpread, winFpSpread.ActiveSheetIndex, true);
            // Both change flags are raised, so the form counts as changed and the KHBS summary is
            // marked as needing to run again.
            isDataChanged = true;
            isDataChangedCallTHKhbs = true;
            // Previously remembered selections are dropped so that none survive the clear.
            selectValueOld = new Dictionary<string, string>();
            GeneralFunctions.dicVar.Remove("key_action");

            winFpSpread.ResumeLayout();
            // Applies the KHBS defaults again; that method acts only when KieuKHBS is "3" and
            // LoaiToKhai is "B".
            Default_01_1_KHBS();
        }

        #region [Properties + Method KHBS]
        /// <summary>
        /// sự kiện Tổng hợp KHBS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTongHopKHBS_Click(object sender, EventArgs e)
        {
            // Builds the KHBS summary. For KieuKHBS other than "3" it compares each tracked cell
            // of sheet 0 with the previous supplement and fills the two tables of the last sheet.
            // For "3" it runs the newer chain of steps on the last two sheets. The sender is cast
            // to Button, so any other sender type throws, and the catch only logs it.
            int rowIndex1 = 0;
            int rowIndex2 = 0;
            try
            {
                winFpSpread.SuspendLayout();

                // Any KieuKHBS other than "3", including "1" and "2", takes this path.
                if (WinSettings.ToKhaiInfo.KieuKHBS != "3")
                {
                    #region [Xử lý divMain](divMain)

                    int indx1 = 0;
                    int indx2 = 0;
                    // divMain is the model of the last sheet, and sheetIndex is its position in
                    // the spread.
                    int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                    int[] cellIDTSBung = GeneralFunctions.ArrayCellId("BI_5");

                    HTKKCMCSheetInfo divMain = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];

                    // The data rows beyond the template row of both tables are removed first, so
                    // that running the summary again does not add rows on top of the earlier run.
                    WinSpreadProcess.RemoveDataRows(winFpSpread.Sheets[sheetIndex], divMain.Tables[0].Location.DataLocationTemplateRowStart, divMain.Tables[0].RowsValues.Count - 1, divMain);
                    WinSpreadProcess.RemoveDataRows(winFpSpread.Sheets[sheetIndex], divMain.Tables[1].Location.DataLocationTemplateRowStart, divMain.Tables[1].RowsValues.Count - 1, divMain);

                    // The template row of both tables is reset to three empty values followed by
                    // three zeros.
                    HTKKCMCRowValue rowValueMain = new HTKKCMCRowValue() { RowValue = new List<string> { "", "", "", "0", "0", "0" } };
                    WinSpreadProcess.SetValueRow(winFpSpread.Sheets[sheetIndex], divMain.Tables[0], 0, rowValueMain);
                    WinSpreadProcess.SetValueRow(winFpSpread.Sheets[sheetIndex], divMain.Tables[1], 0, rowValueMain);


                    // Both row collections are emptied so the summary below starts from no rows.
                    divMain.Tables[0].RowsValues.Clear();
                    divMain.Tables[1].RowsValues.Clear();

                    // CORE
                    #region [Sửa chỉ tổng số thuế NNT đã nộp NSNN, ko phải Trả lại NNT để tính ra kết quả.]
                    if (((Button)sender).Name != "btnTongHopKHBS")
                        WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, false, WinSettings.HTKKHeaderInfo);
                    else
                        WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, true, WinSettings.HTKKHeaderInfo);
                    #endregion

                    // Each KHBS entry is matched against the previous-supplement static cells by
                    // template row and column, so an entry only counts when a static cell sits at
                    // the same position.
                    for (int z = 0; z < WinSettings.KHBS.Count; z++)
                    {
                        for (int j = 0; j < WinSettings.KHBS_LanTruoc.StaticCells.Count; j++)
                        {
                            if (WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.ColIndex == WinSettings.KHBS[z].Cell.ColIndex &&
                                WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.RowIndex == WinSettings.KHBS[z].Cell.RowIndex)
                            {
                                // Template positions are one-based, so one is subtracted from each
                                // to address the zero-based spread cell on sheet 0.
                                double currentValue = ConvertHelpers.ConvertToDouble(winFpSpread.Sheets[0].Cells[WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.RowIndex - 1, WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.ColIndex - 1].Value);
                                // The previous value is taken by the same index j from sheet 0 of
                                // the previous supplement, so both static-cell lists must have the
                                // same order.
                                double lastValue = ConvertHelpers.ConvertToDouble(WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].StaticCells[j].Value);

                                // The sign of the change and DieuChinhTang pick the table.
                                // Example: current 1000, previous 1200, DieuChinhTang "1": the
                                // difference -200 goes to Tables[0], and +200 would go to
                                // Tables[1]; any other DieuChinhTang swaps the tables, and an
                                // equal value adds nothing. indx1 and indx2 are the per-table
                                // counters, passed by reference.
                                if (WinSettings.KHBS[z].DieuChinhTang == "1")
                                {
                                    #region [DieuChinhTang = 1]
                                    if ((currentValue - lastValue) < 0)
                                    {
                                        TongHopKHBS(divMain.Tables[0], ref indx1, currentValue, lastValue, divMain, sheetIndex, z, 0);
                                    }
                                    else if ((currentValue - lastValue) > 0)
                                    {
                                        TongHopKHBS(divMain.Tables[1], ref indx2, currentValue, lastValue, divMain, sheetIndex, z, 1);
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region [DieuChinhTang = Khác 1]
                                    if ((currentValue - lastValue) < 0)
                                    {
                                        TongHopKHBS(divMain.Tables[1], ref indx2, currentValue, lastValue, divMain, sheetIndex, z, 1);
                                    }
                                    else if ((currentValue - lastValue) > 0)
                                    {
                                        TongHopKHBS(divMain.Tables[0], ref indx1, currentValue, lastValue, divMain, sheetIndex, z, 0);
                                    }
                                    #endregion
                                }
                            }

                            // This block runs for every j and for every KHBS entry, whether the
                            // positions matched or not, so its cells are rewritten once per KHBS
                            // entry with the same values.
                            double reflectValueAfter = 0;
                            double reflectValueBefore = 0;

                            Cell reflectCellId;

                            double kbhsAfter = 0;
                            double kbhsBefore = 0;

                            string reflectCell;
                            double _currentValue;
                            if (WinSettings.ToKhaiInfo.KieuKHBS.Equals("1"))
                            {
                                // For type "1", static cell 23 writes the previous value to BJ_5,
                                // the current value to BK_5 and current minus previous to BL_5 on
                                // the last sheet.
                                if (j == 23) //E
                                {
                                    reflectValueAfter = ConvertHelpers.ConvertToDouble(WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].StaticCells[j].Value);
                                    reflectValueBefore = ConvertHelpers.ConvertToDouble(winFpSpread.Sheets[0].Cells[WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.RowIndex - 1, WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.ColIndex - 1].Value);
                                    // Neu phan bo thuoc thi E ACTUAL = BJ
                                    winFpSpread.Sheets[sheetIndex].Cells[GeneralFunctions.ArrayCellId("BJ_5")[1], GeneralFunctions.ArrayCellId("BJ_5")[0]].Value = reflectValueAfter.ToString();
                                    winFpSpread.Sheets[sheetIndex].Cells[GeneralFunctions.ArrayCellId("BK_5")[1], GeneralFunctions.ArrayCellId("BK_5")[0]].Value = reflectValueBefore.ToString();
                                    winFpSpread.Sheets[sheetIndex].Cells[GeneralFunctions.ArrayCellId("BL_5")[1], GeneralFunctions.ArrayCellId("BL_5")[0]].Value = (reflectValueBefore - reflectValueAfter).ToString();
                                }

                                // Static cell 26 fills row 6 the same way: previous value in BJ_6,
                                // current value in BK_6 and the difference in BL_6.
                                if (j == 26) // E6.1, E7.1, E5.1.Thông tư 111/2013
                                {
                                    kbhsAfter = ConvertHelpers.ConvertToDouble(WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].StaticCells[j].Value);
                                    kbhsBefore = ConvertHelpers.ConvertToDouble(winFpSpread.Sheets[0].Cells[WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.RowIndex - 1, WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.ColIndex - 1].Value);
                                    winFpSpread.Sheets[sheetIndex].Cells[GeneralFunctions.ArrayCellId("BJ_6")[1], GeneralFunctions.ArrayCellId("BJ_6")[0]].Value = kbhsAfter.ToString();
                                    winFpSpread.Sheets[sheetIndex].Cells[GeneralFunctions.ArrayCellId("BK_6")[1], GeneralFunctions.ArrayCellId("BK_6")[0]].Value = kbhsBefore.ToString();
                                    winFpSpread.Sheets[sheetIndex].Cells[GeneralFunctions.ArrayCellId("BL_6")[1], GeneralFunctions.ArrayCellId("BL_6")[0]].Value = (kbhsBefore - kbhsAfter).ToString();
                                }
                            }
                            else if (WinSettings.ToKhaiInfo.KieuKHBS.Equals("2"))
                            {
                                // For type "2", static cell 18 of the last sheet gives the cell
                                // path to follow and also receives the result.
                                reflectCell = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[18].Path;
                                reflectCellId = winFpSpread.Sheets[sheetIndex].Cells[WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[18].CellTemplate.RowIndex - 1, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[18].CellTemplate.ColIndex - 1];

                                // ArrayCellId returns the column at [0] and the row at [1], both
                                // zero-based, as used for Cells[row, column] here; the match is
                                // against the zero-based position of static cell j.
                                if (GeneralFunctions.ArrayCellId(reflectCell)[0] == WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.ColIndex - 1 && GeneralFunctions.ArrayCellId(reflectCell)[1] == WinSettings.KHBS_LanTruoc.StaticCells[j].CellTemplate.RowIndex - 1)
                                {
                                    reflectValueBefore = ConvertHelpers.ConvertToDouble(WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].StaticCells[j].Value);

                                    _currentValue = ConvertHelpers.ConvertToDouble(winFpSpread.Sheets[0].Cells[GeneralFunctions.ArrayCellId(reflectCell)[1], GeneralFunctions.ArrayCellId(reflectCell)[0]].Value);
                                    // Static cells 15, 16 and 18 are each written both to the
                                    // sheet model's Value string and to the spread cell, so the
                                    // model and the grid hold the same value.
                                    WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[15].Value = reflectValueBefore.ToString();
                                    winFpSpread.Sheets[sheetIndex].Cells[WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[15].CellTemplate.RowIndex - 1, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[15].CellTemplate.ColIndex - 1].Value = reflectValueBefore;

                                    WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[16].Value = _currentValue.ToString();
                                    winFpSpread.Sheets[sheetIndex].Cells[WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[16].CellTemplate.RowIndex - 1, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[16].CellTemplate.ColIndex - 1].Value = _currentValue;

                                    // Example: previous 500, current 800 gives 15 = 500, 16 = 800
                                    // and 18 = 300; a drop gives a negative difference.
                                    var ABS_Value_1 = _currentValue - reflectValueBefore;
                                    WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[18].Value = ABS_Value_1.ToString();
                                    winFpSpread.Sheets[sheetIndex].Cells[WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[18].CellTemplate.RowIndex - 1, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells[18].CellTemplate.ColIndex - 1].Value = ABS_Value_1;
                                }
                            }
                        }
                    }

                    // Each table of the last sheet is now written back to the grid, and tableIndex
                    // follows the foreach position.
                    int tableIndex = 0;
                    foreach (HTKKCMCTableInfo _table in divMain.Tables)
                    {
                        // A table with no rows gets one row of its cells' default values with
                        // RowDisplay "1", so the write below always has a row 0.
                        if (_table.RowsValues.Count == 0)
                        {
                            var _listRowValue = new List<string>();
                            var _rowInfo = _table.RowsInfo;
                            for (int c = 0; c < _rowInfo.Cells.Count; c++)
                            {
                                _listRowValue.Add(_rowInfo.Cells[c].DefaultValue);
                            }

                            _table.RowsValues.Add(new HTKKCMCRowValue()
                            {
                                RowValue = _listRowValue,
                                RowDisplay = "1"
                            });
                        }

                        if (_table.RowsValues.Count > 1)
                        {
                            // Only the extra rows are inserted, because the template row already
                            // exists. Example: 3 rows means 2 new grid rows after the template
                            // start.
                            WinSpreadProcess.InsertTableRowData(winFpSpread.Sheets[sheetIndex], _table.Location.DataLocationTemplateRowStart, -1, _table.Location.DataLocationTemplateRowStart, -1, _table.RowsValues.Count - 1, -1);

                            // Static cells below the table's start move down by the number of
                            // inserted rows, so their positions still match the grid.
                            divMain.IncrementStaticCell(_table.Location.DataLocationTemplateRowStart, _table.RowsValues.Count - 1);

                            // Tables that start lower on the sheet are shifted by the same count,
                            // so the next table in this loop is written at its new place.
                            foreach (HTKKCMCTableInfo info in divMain.Tables)
                            {
                                if (info.Location.DataLocationTemplateRowStart > _table.Location.DataLocationTemplateRowStart)
                                    info.Increment(_table.RowsValues.Count - 1);
                            }

                            for (int i = 0; i < _table.RowsValues.Count; i++)
                            {
                                WinSpreadProcess.SetValueRow(winFpSpread.Sheets[sheetIndex], _table, i, _table.RowsValues[i]);
                            }
                            // tableIndex equals the current table's position, so this reindexes
                            // the table just written.
                            WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.Sheets[sheetIndex], divMain.Tables[tableIndex]);
                        }
                        else
                            WinSpreadProcess.SetValueRow(winFpSpread.Sheets[sheetIndex], _table, 0, _table.RowsValues[0]);

                        tableIndex++;
                    }
                    #endregion

                    // Marks that the summary has run and that the form holds unsaved changes.
                    isClickTongHopKHBS = true;
                    isDataChanged = true;
                    winFpSpread.ResumeLayout();

                    frmMessage frm = new frmMessage("0222", "3", "", "Thông báo");
                    frm.ShowDialog();

                }
                else
                {
                    #region [Du lieu Phu Luc and Sheet 01-1/KHBS]
                    // Type "3" works on two sheets: the appendix is the last sheet and 01-1/KHBS
                    // is the one before it.
                    int ixPhuLuc = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                    FarPoint.Win.Spread.SheetView sheetView_PhuLuc = winFpSpread.Sheets[ixPhuLuc];
                    HTKKCMCSheetInfo sheetInfo_PhuLuc = WinSettings.ToKhaiInfo.SheetInfos[ixPhuLuc];

                    int ixSheet_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    FarPoint.Win.Spread.SheetView sheetView_01_1_KHBS = winFpSpread.Sheets[ixSheet_01_1_KHBS];
                    HTKKCMCSheetInfo sheetInfo_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos[ixSheet_01_1_KHBS];
                    #endregion


                    // The steps run in this order, and the TieuMuc dictionary is reloaded from the
                    // grid only after the first two.
                    TongHopKhbsMoi();
                    TinhSoThuePhaiNopKhauTruHoan_01_KHBS();
                    dicTieuMucKHBS = WinSpreadProcess.GetDMTieuMucKHBS(winFpSpread);
                    CollectionDynamicPhanBo_01_KHBS();
                    SuaCotHuyenPhanBo_PL_01_KHBS(sheetView_01_1_KHBS, _mapMct);

                    AnHienSoThueThuHoiHoanTienNopCham_01_KHBS();
                    TinhSoNgayNopCham();

                    TinhSoTienPhatNopCham();
                    ChangeCellTypeNhieuLoaiTien(sheetView_PhuLuc, sheetInfo_PhuLuc);
                    ChangeCellTypeNhieuLoaiTien(sheetView_01_1_KHBS, sheetInfo_01_1_KHBS);

                    AnHienSoNgayVaSoTienNopCham_01_KHBS();

                    // Cell types are saved for both sheets only after the cell-type changes and
                    // the show/hide steps above have run.
                    GeneralFunctions.SaveAllCellTypeOfSheet(sheetView_PhuLuc, sheetInfo_PhuLuc, ixPhuLuc);
                    GeneralFunctions.SaveAllCellTypeOfSheet(sheetView_01_1_KHBS, sheetInfo_01_1_KHBS, ixSheet_01_1_KHBS);

                    SetHeightOfTable_01_KHBS(WinSettings.ToKhaiInfo.SheetInfos.Count - 2);
                    isClickTongHopKHBS = true;

                    // The "needs summary" flag raised by clearing is lowered here, but only on
                    // this type "3" path.
                    isDataChangedCallTHKhbs = false;
                    winFpSpread.ResumeLayout();

                    frmMessage frm = new frmMessage("0222", "3", "", "Thông báo");
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region [Default_01_1_KHBS]
        private void Default_01_1_KHBS()
        {
            try
            {
                // Does nothing unless KieuKHBS is "3" and LoaiToKhai is "B"; it reuses the same
                // two-sheet layout as the summary.
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    int E3 = HTKKFile.ColumnLettersToIndex("B");
                    int E4 = HTKKFile.ColumnLettersToIndex("H");
                    int E5 = HTKKFile.ColumnLettersToIndex("P");
                    int BS = HTKKFile.ColumnLettersToIndex("BS");
                    int AD = HTKKFile.ColumnLettersToIndex("AD");
                    int AH = HTKKFile.ColumnLettersToIndex("AH");
                    int BV = HTKKFile.ColumnLettersToIndex("BV");
                    int BT = HTKKFile.ColumnLettersToIndex("BT");

                    int ixPhuLuc = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                    FarPoint.Win.Spread.SheetView sheetView_PhuLuc = winFpSpread.Sheets[ixPhuLuc];
                    HTKKCMCSheetInfo sheetInfo_PhuLuc = WinSettings.ToKhaiInfo.SheetInfos[ixPhuLuc];

                    int ixSheet_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    FarPoint.Win.Spread.SheetView sheetView_01_1_KHBS = winFpSpread.Sheets[ixSheet_01_1_KHBS];
                    HTKKCMCSheetInfo sheetInfo_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos[ixSheet_01_1_KHBS];


                    dicToKhaiPhuLucKHBS = WinSpreadProcess.GetDMToKhaiPhuLucKHBS();

                    dicTieuMucKHBS = WinSpreadProcess.GetDMTieuMucKHBS(winFpSpread);

                    // The add-appendix button shows only when there are more than 3 sheets and the
                    // menu is neither "B9" nor "B8".
                    if (WinSettings.ToKhaiInfo.SheetInfos.Count > 3)
                    {
                        if (WinSettings.MenuID == "B9" || WinSettings.MenuID == "B8")
                        {
                            btnThemPhuLuc.Visible = false;
                        }
                        else
                        {
                            btnThemPhuLuc.Visible = true;
                        }
                    }
                    else btnThemPhuLuc.Visible = false;

                    // Both maps are read for the current menu from their XML files and then
                    // adjusted in place by UpdateXmlFileMapMCTSpecial.
                    _mapMct = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                    _mapMctTieuMuc = WinFnProcess.GetMCT01("MapMCT_TieuMuc.xml", WinSettings.ToKhaiInfo.MenuID);
                    // The adjusted maps are used in this method and kept in form fields, where the
                    // summary path also reads _mapMct.
                    UpdateXmlFileMapMCTSpecial(ref _mapMct, ref _mapMctTieuMuc);

                    SetHeaderKHBSMoi(sheetView_PhuLuc, sheetView_01_1_KHBS);

                    SetHeightOfRow_01_KHBS();

                    LockUnlock_01_1_KHBS();

                    SuaCotHuyenPhanBo_PL_01_KHBS(sheetView_01_1_KHBS, _mapMct);

                    ReSetControltypeAndConfig();
                    SetDefaultLoaiTienStatic();
                    ChangeCellTypeNhieuLoaiTien(sheetView_PhuLuc, sheetInfo_PhuLuc);
                    ChangeCellTypeNhieuLoaiTien(sheetView_01_1_KHBS, sheetInfo_01_1_KHBS);
                    AnHienSoThueThuHoiHoanTienNopCham_01_KHBS();
                    TinhSoNgayNhanDuocTienHoanThue_01_KHBS(sheetView_01_1_KHBS, false);
                    TinhSoTienChamNop_01_KHBS(sheetView_01_1_KHBS, false);
                    AnHienSoNgayVaSoTienNopCham_01_KHBS();

                    // As in the summary, cell types are saved last, after every step above has
                    // run.
                    GeneralFunctions.SaveAllCellTypeOfSheet(sheetView_PhuLuc, sheetInfo_PhuLuc, ixPhuLuc);
                    GeneralFunctions.SaveAllCellTypeOfSheet(sheetView_01_1_KHBS, sheetInfo_01_1_KHBS, ixSheet_01_1_KHBS);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region [SetHeightOfRow_01_KHBS]
        public void SetHeightOfRow_01_KHBS()
        {
            try
            {
                // Sets a 30-point height on every data row of three tables, found by path, on the
                // 01-1/KHBS sheet.
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                FarPoint.Win.Spread.SheetView sheetView = winFpSpread.Sheets[sheetIndex];
                List<HTKKCMCTableInfo> listTable01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables;

                // FirstOrDefault gives null when a path is absent; the row-start read below then
                // throws, the catch logs it, and the tables after it are left unchanged.
                HTKKCMCTableInfo Muc_A_I_CT = listTable01_1_KHBS.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
                HTKKCMCTableInfo Muc_A_II_CT = listTable01_1_KHBS.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/ChiTiet");
                HTKKCMCTableInfo Muc_A_III_CT = listTable01_1_KHBS.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/ChiTiet");

                // Rows are counted from the table's template start row, one per stored row value.
                int Muc_A_I_StartRow = Muc_A_I_CT.Location.DataLocationTemplateRowStart;
                for (int i = 0; i < Muc_A_I_CT.RowsValues.Count; i++)
                {
                    GeneralFunctions.SetRowHeight(sheetView, Muc_A_I_StartRow + i, 30f);
                }

                int Muc_A_II_StartRow = Muc_A_II_CT.Location.DataLocationTemplateRowStart;
                for (int i = 0; i < Muc_A_II_CT.RowsValues.Count; i++)
                {
                    GeneralFunctions.SetRowHeight(sheetView, Muc_A_II_StartRow + i, 30f);
                }

                int Muc_A_III_StartRow = Muc_A_III_CT.Location.DataLocationTemplateRowStart;
                for (int i = 0; i < Muc_A_III_CT.RowsValues.Count; i++)
                {
                    GeneralFunctions.SetRowHeight(sheetView, Muc_A_III_StartRow + i, 30f);
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }
}

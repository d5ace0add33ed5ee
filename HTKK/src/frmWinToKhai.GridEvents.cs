/*
 * Wires the declaration grid and form events to the form layout held in WinSettings.ToKhaiInfo. A
 * cell's control type is looked up in a fixed order: sheet static cells, then the table header,
 * then the footer, then the table's row template columns. On click, that type picks an input mask
 * or a multi-check dropdown. On leave, it drives date and month-year checks and default values.
 * The two handlers share cellOld and isErrCellOld: a failed leave check sets the flag, and the
 * next click puts focus back on the failed cell. Other members cover saving for a switched period,
 * the close prompt, arrow-key moves, the tax office combo cascade, and saving and restoring header
 * formulas on the last sheet around a row delete.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using HTKK.Class;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Applies a row-specific lock rule, stops on locked cells, and sets the input format from
        /// the cell's control type. It then sends focus back to a cell that failed validation, or
        /// passes the click to WinDoWorkEvent.CellClick with one-based row and column.
        /// </summary>
        private void winFpSpread_CellClick(object sender, CellClickEventArgs e)
        {
            try
            {
                string oldValue = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;

                // This lock rule runs before the Locked check below, so a click on column T can
                // unlock the cell and still go on to be handled in the same call.
                if (WinSettings.MenuID == "33")
                {
                    if (winFpSpread.ActiveSheet.SheetName == "05-1BK-QTT-TNCN")
                    {
                        // ColumnLettersToIndex is treated as one-based, so subtracting one gives
                        // the grid's zero-based column. The rule applies to column T or any column
                        // to its right, on grid rows above index 20.
                        if (e.Column >= HTKKFile.ColumnLettersToIndex("T") - 1 && e.Row > 20)
                        {
                            object val = winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("S") - 1].Value;

                            if (ConvertHelpers.ConvertToBool(val))
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("T") - 1].Locked = false;
                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("U") - 1].Locked = false;
                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("V") - 1].Locked = false;

                            }
                            else
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("T") - 1].Locked = true;
                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("U") - 1].Locked = true;
                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("V") - 1].Locked = true;

                            }

                        }

                    }
                }

                // A locked cell ends the handler here, so WinDoWorkEvent.CellClick is never
                // reached for it.
                if (winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Locked) return;
                // The formula is reset so that what the user types becomes the cell's content
                // rather than a computed result.
                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].ResetFormula();

                // One mask object is shared by every branch below. It starts as a full
                // day/month/year digit mask with '.' as the placeholder. The 104 and 109 branches
                // shorten the mask on this same object before assigning it.
                MaskCellType maskCell = new MaskCellType();
                maskCell.Mask = "00/00/0000";
                maskCell.MaskChar = '.';

                // The sheet-level lookup takes zero-based coordinates, while GetTableIndex below
                // is given one-based ones.
                HTKKCMCCellInfo staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                if (staticCell != null)
                {
                    if (staticCell.Controltype == "14") //DATE
                    {
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                    }
                    if (staticCell.Controltype == "104") //DATE
                    {
                        maskCell.Mask = "00/00";
                        maskCell.MaskChar = '.';
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                    }
                    if (staticCell.Controltype == "109") //DATE
                    {
                        maskCell.Mask = "0000";
                        maskCell.MaskChar = '.';
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                    }
                    // A control type containing "_M_" marks a multi-check dropdown. It only opens
                    // if the cell already has a CheckedComboBoxCellType. The target cell for the
                    // selected value is stored one-based, so one is subtracted from its row and
                    // column.
                    if (staticCell.Controltype.IndexOf(@"_M_") >= 0)
                    {
                        CheckedComboBoxCellType ccbcelltype = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType as CheckedComboBoxCellType;
                        if (ccbcelltype != null)
                        {
                            ccbcelltype.ShowMultiCheckDropdown(winFpSpread.ActiveSheet, e.Row, e.Column, staticCell.Controltype,
                                                               (staticCell.CellSelectedValue.RowIndex - 1), (staticCell.CellSelectedValue.ColIndex - 1));
                        }
                    }


                }
                else
                {
                    // A negative table index means the cell is in no table, so nothing is
                    // formatted.
                    int tableIndex = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(e.Row + 1, e.Column + 1);
                    if (tableIndex >= 0)
                    {
                        HTKKCMCTableInfo tinfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex];

                        // The header's static cells are checked first. The footer is checked only
                        // when the header has no entry for the cell.
                        staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Header.StaticCells);
                        if (staticCell != null)
                        {
                            if (staticCell.Controltype == "14") //DATE
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                            }
                            if (staticCell.Controltype == "104") //DATE
                            {
                                maskCell.Mask = "00/00";
                                maskCell.MaskChar = '.';
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                            }
                            if (staticCell.Controltype == "109") //DATE
                            {
                                maskCell.Mask = "0000";
                                maskCell.MaskChar = '.';
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                            }
                            if (staticCell.Controltype.IndexOf(@"_M_") >= 0)
                            {
                                CheckedComboBoxCellType ccbcelltype = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType as CheckedComboBoxCellType;
                                if (ccbcelltype != null)
                                {
                                    ccbcelltype.ShowMultiCheckDropdown(winFpSpread.ActiveSheet, e.Row, e.Column, staticCell.Controltype,
                                                                       (staticCell.CellSelectedValue.RowIndex - 1), (staticCell.CellSelectedValue.ColIndex - 1));
                                }
                            }
                        }
                        else
                        {
                            staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Footer.StaticCells);
                            if (staticCell != null)
                            {
                                if (staticCell.Controltype == "14") //DATE
                                {
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                                }
                                if (staticCell.Controltype == "104") //DATE
                                {
                                    maskCell.Mask = "00/00";
                                    maskCell.MaskChar = '.';
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                                }
                                if (staticCell.Controltype == "109") //DATE
                                {
                                    maskCell.Mask = "0000";
                                    maskCell.MaskChar = '.';
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                                }
                                if (staticCell.Controltype.IndexOf(@"_M_") >= 0)
                                {
                                    CheckedComboBoxCellType ccbcelltype = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType as CheckedComboBoxCellType;
                                    if (ccbcelltype != null)
                                    {
                                        ccbcelltype.ShowMultiCheckDropdown(winFpSpread.ActiveSheet, e.Row, e.Column, staticCell.Controltype,
                                                                           (staticCell.CellSelectedValue.RowIndex - 1), (staticCell.CellSelectedValue.ColIndex - 1));
                                    }
                                }

                            }
                            // This if governs only the for loop that follows. It limits row
                            // template formatting to data rows. Example:
                            // DataLocationTemplateRowStart 10 and three RowsValues give one-based
                            // rows 10 through 13, which are grid indexes 9 through 12.
                            if(e.Row + 1 >= tinfo.Location.DataLocationTemplateRowStart && e.Row + 1 <= tinfo.Location.DataLocationTemplateRowStart + tinfo.RowsValues.Count)
                            for (int i = 0; i < tinfo.RowsInfo.Cells.Count; i++)
                            {
                                // Template cells are matched by their one-based column, so
                                // e.Column is raised by one for the comparison.
                                if (tinfo.RowsInfo.Cells[i].CellTemplate.ColIndex == e.Column + 1)
                                {
                                    if (tinfo.RowsInfo.Cells[i].Controltype == "14") //DATE
                                    {
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                                    }
                                    if (tinfo.RowsInfo.Cells[i].Controltype == "104") //DATE
                                    {
                                        maskCell.Mask = "00/00";
                                        maskCell.MaskChar = '.';
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                                    }
                                    if (tinfo.RowsInfo.Cells[i].Controltype == "109") //DATE
                                    {
                                        maskCell.Mask = "0000";
                                        maskCell.MaskChar = '.';
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType = maskCell;
                                    }
                                    if (tinfo.RowsInfo.Cells[i].Controltype.IndexOf(@"_M_") >= 0)
                                    {
                                        CheckedComboBoxCellType ccbcelltype = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType as CheckedComboBoxCellType;
                                        if (ccbcelltype != null)
                                        {
                                            // For a table row, the selected-value cell is in the
                                            // clicked row itself, at the column named by
                                            // indexColumnSelectedValue.
                                            ccbcelltype.ShowMultiCheckDropdown(winFpSpread.ActiveSheet, e.Row, e.Column, tinfo.RowsInfo.Cells[i].Controltype,
                                                                               e.Row, (HTKKFile.ColumnLettersToIndex(tinfo.RowsInfo.Cells[i].indexColumnSelectedValue) - 1));
                                        }
                                    }


                                }
                            }

                        }
                    }
                }

                // The first click sets cellOld if LeaveCell has not set it already.
                if (cellOld == null)
                    cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];

                //Nếu Cell cũ bị lỗi
                if (isErrCellOld)
                {
                    //chuyển lại về cell cũ và cho nhập
                    winFpSpread.ActiveSheet.SetActiveCell(cellOld.Row.Index, cellOld.Column.Index);
                    // The flag is set by a failed check in LeaveCell. The active cell moves back
                    // to that cell, and edit mode stays on until valid input is given.
                    winFpSpread.EditModePermanent = true;
                }
                else
                    WinDoWorkEvent.CellClick(winFpSpread, winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1);

            }
            catch (Exception ex)
            {
                // Any exception is logged under this method's name and not rethrown, so a failed
                // click leaves the grid as it was at that point.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Checks and normalizes the cell being left, found by the same lookup order as CellClick.
        /// When a date check fails, it sets isErrCellOld, records the cell in cellOld, cancels the
        /// move and returns. The flag reset and WinDoWorkEvent.LeaveCell are then skipped. On
        /// success it clears the flag and passes both the old and new positions, one-based, to
        /// WinDoWorkEvent.LeaveCell.
        /// </summary>
        private void winFpSpread_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            try
            {
                string text = "";

                if (cellOld == null) cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];

                HTKKCMCCellInfo staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                if (staticCell != null)
                {
                    // Sheet-level dates are read from the model value, not the grid text. An empty
                    // value skips the check. An empty result from CheckFormatDateOnChange for
                    // non-empty input counts as invalid.
                    if (staticCell.Controltype == "14")
                    {
                        text = staticCell.Value;
                        var sval = WinDoWorkEvent.CheckFormatDateOnChange(text);
                        if (!HTKKFormater.isNullString(text))
                        {
                            if (HTKKFormater.isNullString(sval))
                            {
                                isErrCellOld = true;
                                cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];

                                e.Cancel = true;
                                return;
                            }
                            else
                            {
                                // The normalized date is written to both the grid and the model so
                                // the two stay in step.
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = sval;
                                staticCell.Value = sval;
                            }
                        }
                    }
                    // This is a separate if, not an else-if. A cell of type 19 is written with the
                    // checker's result even when that result is empty. On failure e.Cancel is not
                    // set, so focus still moves. The early return keeps isErrCellOld true, and the
                    // next CellClick pulls focus back to this cell.
                    if (staticCell.Controltype == "19")
                    {
                        string sval = WinDoWorkEvent.CheckFormatMMyyyy(winFpSpread, winFpSpread.ActiveSheetIndex, e, new Dictionary<int, int>());
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = sval;
                        if (HTKKFormater.isNullString(sval))
                        {
                            isErrCellOld = true;
                            cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                            return;
                        }
                    }
                    else if (staticCell.Controltype == "16")
                    {
                        // The default is filled in only when both the model value and the grid
                        // text are empty. An empty DefaultValue falls back to "0".
                        if (string.IsNullOrEmpty(staticCell.Value) &&
                            string.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = string.IsNullOrEmpty(
                                staticCell.DefaultValue)
                                ? "0"
                                : staticCell.DefaultValue;
                    }
                }
                else
                {
                    // The table is found from the sheet's active row and column. The static-cell
                    // lookups below use e.Row and e.Column instead.
                    int tableIndex = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                    if (tableIndex >= 0)
                    {
                        HTKKCMCTableInfo tinfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex];

                        staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Header.StaticCells);
                        if (staticCell != null)
                        {
                            if (staticCell.Controltype == "14")
                            {
                                text = staticCell.Value;
                                var sval = WinDoWorkEvent.CheckFormatDateOnChange(text);
                                if (!HTKKFormater.isNullString(text))
                                {
                                    if (HTKKFormater.isNullString(sval))
                                    {
                                        isErrCellOld = true;
                                        cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];

                                        e.Cancel = true;
                                        return;
                                    }
                                    else
                                    {
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = sval;
                                    }
                                }
                                else
                                {
                                    // Header dates with an empty model value still get the
                                    // checker's result for empty input written to the grid.
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = sval;
                                }
                            }
                            else if (staticCell.Controltype == "16")
                            {
                                // For header cells of type 16, only the model value is checked,
                                // and the default goes into the grid text.
                                if (string.IsNullOrEmpty(staticCell.Value))
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = string.IsNullOrEmpty(
                                        staticCell.DefaultValue)
                                        ? "0"
                                        : staticCell.DefaultValue;
                            }

                        }
                        else
                        {
                            staticCell =WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Footer.StaticCells);
                            if (staticCell != null)
                            {
                                if (staticCell.Controltype == "14")
                                {
                                    text = staticCell.Value;
                                    var sval = WinDoWorkEvent.CheckFormatDateOnChange(text);
                                    if (!HTKKFormater.isNullString(text))
                                    {
                                        if (HTKKFormater.isNullString(sval))
                                        {
                                            isErrCellOld = true;
                                            cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];

                                            e.Cancel = true;
                                            return;
                                        }
                                        else
                                        {
                                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = sval;
                                        }
                                    }
                                }
                                else if (staticCell.Controltype == "16")
                                {
                                    // For footer cells of type 16, the default is written into the
                                    // model value, not into the grid.
                                    if (string.IsNullOrEmpty(staticCell.Value))
                                        staticCell.Value = string.IsNullOrEmpty(staticCell.DefaultValue)
                                                                   ? "0"
                                                                   : staticCell.DefaultValue;
                                }
                            }
                            // This uses the same data row range as CellClick, with one-based rows.
                            // The if governs only the loop.
                            if (e.Row + 1 >= tinfo.Location.DataLocationTemplateRowStart && e.Row + 1 <= tinfo.Location.DataLocationTemplateRowStart + tinfo.RowsValues.Count)
                            for (int i = 0; i < tinfo.RowsInfo.Cells.Count; i++)
                                if (tinfo.RowsInfo.Cells[i].CellTemplate.ColIndex == e.Column + 1)
                                {
                                    if (tinfo.RowsInfo.Cells[i].Controltype == "14")
                                    {
                                        // Row template dates are checked against the grid text,
                                        // because these cells have no static model entry.
                                        text = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                        var sval = WinDoWorkEvent.CheckFormatDateOnChange(text);
                                        if (!HTKKFormater.isNullString(text))
                                        {
                                            if (HTKKFormater.isNullString(sval))
                                            {
                                                isErrCellOld = true;
                                                cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];

                                                e.Cancel = true;
                                                return;
                                            }
                                            else
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = sval;
                                            }
                                        }
                                    }
                                    if (tinfo.RowsInfo.Cells[i].Controltype == "19")
                                    {
                                        // Follows the same rule as the sheet-level type 19 branch:
                                        // the result is always written, and a failure only sets
                                        // the error flag and returns.
                                        string sval = WinDoWorkEvent.CheckFormatMMyyyy(winFpSpread, winFpSpread.ActiveSheetIndex, e, new Dictionary<int, int>()); ;
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = sval; 
                                        if (HTKKFormater.isNullString(sval))
                                        {
                                            isErrCellOld = true;
                                            cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                                            return;
                                        }
                                    }
                                    else if (tinfo.RowsInfo.Cells[i].Controltype == "16")
                                    {
                                        // The cell's value, not its text, is tested and set, with
                                        // an empty DefaultValue falling back to "0".
                                        if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = (string.IsNullOrEmpty(tinfo.RowsInfo.Cells[i].DefaultValue)
                                                                       ? "0"
                                                                       : tinfo.RowsInfo.Cells[i].DefaultValue);

                                    }

                                }
                        }
                    }
                }

                // The flag is cleared only after every check has passed, so it is never left set
                // by a valid leave.
                isErrCellOld = false;

                WinDoWorkEvent.LeaveCell(winFpSpread, winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1, e.NewRow + 1, e.NewColumn + 1);

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Runs only when MenuID is "30" and the period type is "Q". It switches the period type to
        /// "Y" for the length of the save, so both the data file path and WinDoWorkSave see the
        /// yearly period. The type is then set back to "Q".
        /// </summary>
        private void btn_custom_Click(object sender, EventArgs e)
        {
            try
            {
                if (WinSettings.MenuID == "30" && WinSettings.TTPeriodInfo.KieuKy == "Q")
                {
                    WinSettings.TTPeriodInfo.KieuKy = "Y";
                    // The yearly data file path is built from the first sheet's data file, the
                    // taxpayer's folder under HTKKConfig.DATAFILES, and the XML version.
                    string DataFilesPathYear = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo.SheetInfos[0].DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML);
                    // If a yearly file already exists, the user must confirm in a dialog before it
                    // is saved again. Without one, the save runs straight away.
                    if (System.IO.File.Exists(DataFilesPathYear))
                    {
                        frmMessage msg = new frmMessage("0372", "5", "2", "Thông báo");
                        msg.ShowDialog();
                        // Declining the dialog skips the save, but the period type is still reset
                        // below.
                        if (msg.Yes)
                        {
                            frmMessage mgfsave;
                            if (WinDoWorkEvent.WinDoWorkSave(winFpSpread))
                            {
                                mgfsave = new frmMessage("0370", "3", "1", "Thông báo");
                                mgfsave.ShowDialog();

                            }
                            else
                            {
                                mgfsave = new frmMessage("0003", "3", "1", "Thông báo");
                                mgfsave.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        frmMessage mgfsave;
                        if (WinDoWorkEvent.WinDoWorkSave(winFpSpread))
                        {
                            mgfsave = new frmMessage("0370", "3", "1", "Thông báo");
                            mgfsave.ShowDialog();

                        }
                        else
                        {
                            mgfsave = new frmMessage("0003", "3", "1", "Thông báo");
                            mgfsave.ShowDialog();
                        }
                    }

                    // The reset runs only when nothing earlier in the try block has thrown. An
                    // exception goes to the catch with the period type still "Y".
                    WinSettings.TTPeriodInfo.KieuKy = "Q";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Copies the sheet's active cell, as zero-based grid indexes, into its sheet info so the
        /// position can be read back later with GetActiveCellFromObject.
        /// </summary>
        private void SetActiveCellToObject(int sheetIndex)
        {
            WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].ActiveRowIndex =
            winFpSpread.Sheets[sheetIndex].ActiveCell.Row.Index;
            WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].ActiveColIndex =
            winFpSpread.Sheets[sheetIndex].ActiveCell.Column.Index;
        }

        /// <summary>
        /// Returns the position stored by SetActiveCellToObject as a two-element array, row first
        /// and then column.
        /// </summary>
        private int[] GetActiveCellFromObject(int sheetIndex)
        {
            return new int[] { WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].ActiveRowIndex, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].ActiveColIndex };
        }

        private void winFpSpread_DialogKey(object sender, DialogKeyEventArgs e)
        {
        }

        private void winFpSpread_TopChange(object sender, TopChangeEventArgs e)
        {
        }

        /// <summary>
        /// Removing the handler before adding it keeps frmWinToKhai_KeyDown attached exactly once,
        /// however many key presses arrive. Removing a delegate that is not attached does nothing.
        /// </summary>
        private void frmWinToKhai_KeyPress(object sender, KeyPressEventArgs e)
        {
            KeyDown -=
                new KeyEventHandler(frmWinToKhai_KeyDown);
            KeyDown +=
                new KeyEventHandler(frmWinToKhai_KeyDown);

        }
        private void frmWinToKhai_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Ctrl+PageDown and Ctrl+PageUp turn off edit mode before the sheet changes.
                if ((e.Control && e.KeyCode == Keys.Next) || (e.Control && e.KeyCode == Keys.Prior))
                {
                    winFpSpread.EditMode = false;
                }

                if (e.KeyCode == Keys.Down)
                {
                    // The active cell moves one row only when its row index is above zero and
                    // below NonEmptyRowCount. Example: with NonEmptyRowCount 10, row 9 moves to
                    // row 10, while row 10 and row 0 stay where they are.
                    if (winFpSpread.ActiveSheet.ActiveCell.Row.Index > 0 && winFpSpread.ActiveSheet.ActiveCell.Row.Index < winFpSpread.ActiveSheet.NonEmptyRowCount)
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveCell.Row.Index + 1, winFpSpread.ActiveSheet.ActiveCell.Column.Index);
                }
                if (e.KeyCode == Keys.Up)
                {
                    if (winFpSpread.ActiveSheet.ActiveCell.Row.Index > 0 && winFpSpread.ActiveSheet.ActiveCell.Row.Index < winFpSpread.ActiveSheet.NonEmptyRowCount)
                        winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveCell.Row.Index - 1, winFpSpread.ActiveSheet.ActiveCell.Column.Index);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Prompts only when data has changed, MenuID is not "57" and no delete is in progress. Yes
        /// saves and then closes. Cancel stops the close. Any other answer drops the changes and
        /// closes.
        /// </summary>
        private void frmWinToKhai_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (isDataChanged && !WinSettings.MenuID.Equals("57") && !isDeleteEvent)
            {
                frmMessage msg = new frmMessage("0013", "6", "2", "Cảnh báo");
                msg.ShowDialog();

                if (msg.Yes)
                {
                    // Both change flags are cleared after the save, whatever its result, so the
                    // prompt does not come back during this close.
                    cmdSave_Click(sender, e);
                    isDataChanged = false; isDataChangedCallTHKhbs = false;
                }
                else if (msg.Cancel)
                {
                    e.Cancel = true;
                    msg.Hide();
                }
                else
                {
                    isDataChanged = false; isDataChangedCallTHKhbs = false;
                }
            }
        }

        /// <summary>
        /// Records the active cell on every mouse move. For menu "A4" it also publishes that cell
        /// under the "CELL_CURRENT" key, so other code reading dicVar sees the latest one.
        /// </summary>
        private void winFpSpread_MouseMove(object sender, MouseEventArgs e)
        {
            cellActiveWhileTab = winFpSpread.ActiveSheet.ActiveCell;

            if (WinSettings.MenuID == "A4")
            {
                // The key is removed first because Dictionary.Add throws on a duplicate key.
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("CELL_CURRENT"))
                    WinSettings.TTPeriodInfo.dicVar.Remove("CELL_CURRENT");
                WinSettings.TTPeriodInfo.dicVar.Add("CELL_CURRENT", cellActiveWhileTab);

            }
        }

        /// <summary>
        /// Rebuilds the branch office combo from the office selected in cbbCQTCuc, but only while
        /// panelCQT is visible. A null SelectedValue throws on ToString, and the catch block logs
        /// that.
        /// </summary>
        private void cbbCQTCuc_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (panelCQT.Visible)
                {
                    string key = "";
                    key = cbbCQTCuc.SelectedValue.ToString();
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    // An entry with an empty key and empty value is added before the lookup
                    // results, which gives the combo a blank choice.
                    HTKKFile.AddOrUpdateDicStr(dic, "", "");
                    Dictionary<string, string> dcs = HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(key);
                    foreach (var elm in dcs)
                    {
                        HTKKFile.AddOrUpdateDicStr(dic, elm.Key, elm.Value);
                    }
                    // The combo is bound through a BindingSource over the dictionary, showing each
                    // entry's Value and returning its Key.
                    cbbCQTChiCuc.DataSource = new BindingSource(dic, null);
                    cbbCQTChiCuc.DisplayMember = "Value"; cbbCQTChiCuc.ValueMember = "Key";
                    cbbCQTChiCuc.Refresh();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Lưu Header khi xóa dòng từ F6
        /// </summary>
        /// <param name="winFpSpread">Biến control dùng bởi Win Fpspread</param>
        /// <param name="ToKhaiInfo">Biến chứng thông tin tờ khai định dạng HTKKCMCToKhaiInfo</param>
        /// <param name="sheetIndex">ID workbook</param>
        /// <param name="iRow">Row index hiện tại (cell index table)</param>
        private Dictionary<int, List<string>> saveHeaderIfDeleteF6F8(FpSpread winFpSpread, HTKKCMCToKhaiInfo ToKhaiInfo, int sheetIndex, int iRow)
        {
            // The grid's last sheet and the layout's last sheet info are used together. Collection
            // starts only when cell BA_1 of that grid sheet reads "1".
            SheetView fpSheetView = winFpSpread.Sheets[winFpSpread.Sheets.Count - 1];

            HTKKCMCSheetInfo sheetInfoQT = ToKhaiInfo.SheetInfos[ToKhaiInfo.SheetInfos.Count - 1];

            int offset = 12;
            int max = fpSheetView.NonEmptyRowCount;
            Dictionary<int, List<string>> dicCell = new Dictionary<int, List<string>>();
            // ArrayCellId returns column then row, as the indexing on the next line shows.
            int[] arrCellGopDuLieu = GeneralFunctions.ArrayCellId("BA_1");
            
            string valGopDuLieu = fpSheetView.Cells[arrCellGopDuLieu[1], arrCellGopDuLieu[0]].Text.Trim();
            if (valGopDuLieu != "1") return dicCell;

            // Walks one-based rows from 12 up to and including NonEmptyRowCount, reading grid row
            // i - 1.
            for (int i = offset; i <= max; i++)
            {
                string location = fpSheetView.Cells[i - 1, 0].Formula;
                if (string.IsNullOrEmpty(location)) continue;
                // The column-0 formula goes through GetCellValild and is split on '#'. The result
                // must have exactly three parts: a sheet name equal to the visible sheet at
                // sheetIndex, a row number, and column letters. int.Parse throws on a non-numeric
                // row part, and this method has no catch.
                string[] arr = GeneralFunctions.GetCellValild(location).Split(new char[] { '#' });
                if (arr.Length != 3 || winFpSpread.Sheets[sheetIndex].SheetName != arr[0] || !winFpSpread.Sheets[sheetIndex].Visible) continue;
                int index = HTKKFile.ColumnLettersToIndex(arr[2]);
                int rind = int.Parse(arr[1]);

                // Only rows whose reference points at iRow are kept.
                if (iRow != rind) continue;
                List<string> list = new List<string>();
                string mst_ormst = fpSheetView.Cells[i - 1, 1].Formula;
                string ten = fpSheetView.Cells[i - 1, 2].Formula;

                list.Add(location);
                list.Add(mst_ormst);
                list.Add(ten);

                // The key is the one-based row, and the list holds the formulas of columns 0, 1
                // and 2, in that order. revertHeaderIfDeleteF6 expects exactly this layout.
                dicCell.Add(i, list);
            }
            return dicCell;

        }

        /// <summary>
        /// phục hồi cấu trúc Header sau khi xóa dòng từ F6
        /// </summary>
        /// <param name="winFpSpread">Biến control dùng bởi Win Fpspread</param>
        /// <param name="ToKhaiInfo">Biến chứng thông tin tờ khai định dạng HTKKCMCToKhaiInfo</param>
        /// <param name="sheetIndex">ID workbook</param>
        /// <param name="dic">key = ROW INDEX , value iref + mst_orthen + ten</param>
        private void revertHeaderIfDeleteF6(FpSpread winFpSpread, HTKKCMCToKhaiInfo ToKhaiInfo, int sheetIndex,
            Dictionary<int, List<string>> dic)
        {
            // Takes the dictionary built by saveHeaderIfDeleteF6F8 and writes the three saved
            // formulas back into columns 0 to 2 of the same one-based rows on the last sheet. An
            // empty dictionary returns at once.
            if (dic.Count == 0) return;

            SheetView fpSheetView = winFpSpread.Sheets[winFpSpread.Sheets.Count - 1];
            HTKKCMCSheetInfo sheetInfoQT = ToKhaiInfo.SheetInfos[ToKhaiInfo.SheetInfos.Count - 1];
            int index;
            foreach (KeyValuePair<int, List<string>> kv in dic)
            {
                index = kv.Key;
                // Entries without exactly three formulas are skipped rather than partly restored.
                if (kv.Value.Count != 3) continue;

                fpSheetView.Cells[index - 1, 0].Formula = kv.Value[0];
                fpSheetView.Cells[index - 1, 1].Formula = kv.Value[1];
                fpSheetView.Cells[index - 1, 2].Formula = kv.Value[2];

            }
        }
    }
}

/*
 * Turns each edit in the declaration's spreadsheet grid into updates of the form's data model and
 * its linked cells. An unchanged value is ignored. Otherwise the form is marked dirty and the cell
 * is handled by one of three paths: a sheet-level static cell (tax-office cascades and date
 * normalisation), a static cell in a table header or footer, or a data cell inside a table row.
 * Data cells have their text stored in the row model, and a chosen catalogue name is turned into
 * its code in a companion column, with dependent dropdowns refilled. After that the shared
 * WinDoWorkEvent.CellChange runs, then the handlers for the two KHBS sheets. Event coordinates are
 * 0-based, template and table indices are 1-based, and several fields (cellOld, maTinhTP,
 * maQuanHuyen, the change flags) carry state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Event chuẩn khi thay đổi giá trị của cell
        /// </summary>
        private void winFpSpread_CellChange(object sender, ChangeEventArgs e)
        {
            // Every step runs inside one try block. An exception anywhere, such as a missing
            // dictionary key or a First with no match, is only logged by the catch at the end.
            // Writes already made to the sheet stay in place, and the later steps
            // (WinDoWorkEvent.CellChange, the cellOld update and the KHBS handlers) are skipped
            // for that edit.
            try
            {
                // e.Row and e.Column are 0-based grid positions, so they index Cells directly. The
                // displayed Text is read rather than Value, so for combobox cells the code below
                // works with the visible item name, not an internal index.
                var cellValue = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                // _oldValue is a form field filled elsewhere. When it matches the new text the
                // method returns before setting any flag, so none of the downstream recalculation
                // in WinDoWorkEvent.CellChange runs for a no-op edit.
                if (_oldValue == cellValue) return; // Cell chưa hề thay đổi giá trị
                // cellValueMa is only used by the date branch further down. It holds the static
                // cell's text before normalisation.
                string cellValueMa = "";
                // isDataChanged is raised before any lookup, so even an edit whose handling later
                // throws marks the form as modified. The next step also raises
                // isDataChangedCallTHKhbs unless the active sheet is the second- or third-to-last
                // sheet of the workbook.
                isDataChanged = true;
                // selectedValues collects the code that matches a chosen name. It starts empty,
                // and an empty value is what many branches below treat as 'no match', clearing the
                // cell. It is also what the shared write for table-header cells stores when no
                // branch filled it.
                string selectedValues = string.Empty;
                // The static cell is searched with the 0-based event coordinates in the active
                // sheet's StaticCells. A null result means the edit is not on a sheet-level static
                // control, and the table path in the else branch handles it instead.
                HTKKCMCCellInfo cStatic = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);

                //neu sheet tiep theo co control Bang_Ke_KHBS nen goi lanh xac dinh khai bo sung
                if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3)
                    isDataChangedCallTHKhbs = true;

                #region Control Static
                // The sheet-level static path. It ends by copying the final cell text into
                // cStatic.Value and, for date controls, normalising the text.
                if (cStatic != null)
                {
                    // Control type "100" is checked on its own, and the CT_CQT_CUC test below is a
                    // separate if, so both are evaluated for the same cell. Here a change resets
                    // the tax-office controls that depend on the province, through
                    // resetCqtTheoTinhStatic.
                    if (cStatic.Controltype == "100")
                    {
                        // sheetInfo is the template description of the active sheet. Its
                        // StaticCells list is what resetCqtTheoTinhStatic walks.
                        HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];
                        // This is a substring search in the comma-joined literal, so a two-letter
                        // MenuID such as G9 is found. The same literal is used for every
                        // menu-specific test in this method, and they have to be kept in step when
                        // a menu is added.
                        if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                        {
                            // For the listed menus the reset always happens, wherever the changed
                            // cell sits on the sheet.
                            GeneralFunctions.resetCqtTheoTinhStatic(winFpSpread.ActiveSheet, sheetInfo.StaticCells);
                        }
                        // DataFile is compared case-insensitively by lowering both sides, so
                        // "header" and "HEADER" both select the header sheet.
                        if (sheetInfo.DataFile.ToLower() == "Header".ToLower())
                        {
                            // Find returns the first static cell whose control type is the
                            // tax-office-level constant, or null when the sheet has none, and then
                            // no reset happens.
                            HTKKCMCCellInfo cCapCuc = sheetInfo.StaticCells.Find(x => x.Controltype == GeneralFunctions.CT_CQT_CUC);
                            // The reset only happens when the changed province cell sits on or
                            // above the tax-office row in the template. Example: a province cell
                            // at template row 8 with the tax-office cell at row 10 gives 8 <= 10,
                            // so the reset runs; with the tax-office cell at row 6 it does not.
                            if (cCapCuc != null && cStatic.CellTemplate.RowIndex <= cCapCuc.CellTemplate.RowIndex)
                                GeneralFunctions.resetCqtTheoTinhStatic(winFpSpread.ActiveSheet, sheetInfo.StaticCells);
                        }
                    }

                    // The tax-office-level combobox at sheet level. It works in one of two modes:
                    // a sheet-view mode driven by the combobox's own item list, or a dictionary
                    // mode that looks the name up in CoQuanThueCapCuc.
                    if (cStatic.Controltype == GeneralFunctions.CT_CQT_CUC)
                    {

                        // The sheet info is fetched again here because each branch declares its
                        // own local. It is the same object as in the type-"100" branch.
                        HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];

                        // The sheet-view mode is used for the header data file or for the listed
                        // menus. In this mode the code comes from the combobox items, not from the
                        // global dictionary.
                        if (sheetInfo.DataFile.ToLower() == "Header".ToLower()
                            || "D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                        {
                            //lay ten cqt cap chi cuc tu combobox static
                            selectedValues = GeneralFunctions.getMaComboboxSView(winFpSpread.ActiveSheet, e.Row + 1, e.Column + 1);
                            // The code just read, using 1-based coordinates as getMaComboboxSView
                            // expects, is handed to setSviewCqtCapChiCucTheoMaCqtCuc_Static
                            // together with the sheet's static cells. Only after that is it copied
                            // into the selected-value cell.
                            GeneralFunctions.setSviewCqtCapChiCucTheoMaCqtCuc_Static(winFpSpread.ActiveSheet, sheetInfo, selectedValues);
                            // CellSelectedValue is the optional companion cell that holds the
                            // code. Its template indices are 1-based, hence the -1 on both axes.
                            // Example: RowIndex 5 and ColIndex 3 address Cells[4, 2].
                            if (cStatic.CellSelectedValue != null)
                            {
                                winFpSpread.ActiveSheet.Cells[cStatic.CellSelectedValue.RowIndex - 1, cStatic.CellSelectedValue.ColIndex - 1].Text = selectedValues;
                            }
                            // This early return skips the update of cStatic.Value,
                            // WinDoWorkEvent.CellChange, the cellOld update and the KHBS handlers
                            // for this edit.
                            return;
                        }

                        // Dictionary mode: CoQuanThueCapCuc is keyed by the displayed name. Text
                        // that is not a key, such as text typed by hand, leaves the cell and its
                        // companions untouched.
                        if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
                        {
                            // TryGetValue always succeeds here after the ContainsKey test. The
                            // value can still be empty, and that case is handled as no code.
                            HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out selectedValues);
                            // A name mapped to an empty code is cleared, so the sheet never shows
                            // a name without a code.
                            if (string.IsNullOrEmpty(selectedValues))
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                            else
                            {
                                if (cStatic.CellSelectedValue != null)
                                {
                                    // Unlike the sheet-view mode, the code is written on the row
                                    // of the active cell, with only the column taken from the
                                    // template. This relies on the active cell being the edited
                                    // one.
                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, cStatic.CellSelectedValue.ColIndex - 1].Text = selectedValues;
                                }

                                // ChildCell is the dependent tax-office combobox. Its item list is
                                // rebuilt from the chosen code.
                                if (cStatic.ChildCell != null)
                                {
                                    // WinInsertCombox receives the template indices unchanged,
                                    // while direct Cells writes subtract 1. This suggests the
                                    // helper takes 1-based positions itself.
                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex,
                                        cStatic.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(selectedValues));

                                    // The child's text is cleared after its list is replaced, so a
                                    // name picked under the previous parent cannot remain with a
                                    // parent it does not belong to.
                                    winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                }

                            }
                        }
                    }


                    else if (cStatic.Controltype == GeneralFunctions.CT_CQT_CHICUC)
                    {

                        // The dependent tax-office combobox at sheet level. Its sheet-view mode
                        // mirrors the parent's, but it does not call any setSview helper.
                        HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];


                        // The same mode test as for the parent combobox: header data file or a
                        // listed menu.
                        if (sheetInfo.DataFile.ToLower() == "Header".ToLower()
                            || "D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                        {
                            //lay ten cqt cap chi cuc tu combobox static
                            selectedValues = GeneralFunctions.getMaComboboxSView(winFpSpread.ActiveSheet, e.Row + 1, e.Column + 1);

                            // In sheet-view mode the code from the combobox items is written to
                            // the template's selected-value cell, on the template row.
                            if (cStatic.CellSelectedValue != null)
                            {
                                winFpSpread.ActiveSheet.Cells[cStatic.CellSelectedValue.RowIndex - 1, cStatic.CellSelectedValue.ColIndex - 1].Text = selectedValues;
                            }

                            // As in the parent branch, returning here skips cStatic.Value, the
                            // shared CellChange processing and the KHBS handlers.
                            return;
                        }


                        // Dictionary mode needs the parent cell to hold one of the codes stored as
                        // values in CoQuanThueCapCuc. If the parent is missing or holds anything
                        // else, nothing is written and the text stays as typed.
                        if (cStatic.ParentCell != null && (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsValue(winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text)))
                        {
                            // The code is resolved from two inputs: the parent's code and this
                            // cell's displayed name. The same name under a different parent can
                            // therefore give a different code.
                            selectedValues = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(
                                winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text,
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                            // The code, even an empty one, is written before the empty check. An
                            // unmatched name therefore also blanks the selected-value cell.
                            if (cStatic.CellSelectedValue != null)
                            {
                                winFpSpread.ActiveSheet.Cells[cStatic.CellSelectedValue.RowIndex - 1, cStatic.CellSelectedValue.ColIndex - 1].Text = selectedValues;
                            }

                            // Clearing the text when no code was found keeps name and code
                            // consistent: both end up empty.
                            if (string.IsNullOrEmpty(selectedValues))
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                        }
                    }

                    // Value is taken after the branches above, so it reflects any clearing they
                    // did rather than the raw edit.
                    cStatic.Value = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;

                    // Control type "14" is a date field. CheckFormatDateOnChange returns a
                    // normalised date string, or a null/empty string when the text cannot be read
                    // as a date.
                    if (cStatic.Controltype == "14")
                    {
                        cellValueMa = cStatic.Value;
                        // firstDate is checked with isNullString. That test alone decides between
                        // flagging an error and rewriting the cell.
                        string firstDate = WinDoWorkEvent.CheckFormatDateOnChange(cellValueMa);

                        // Empty input is accepted without any check, so clearing a date cell never
                        // raises the error flag.
                        if (!HTKKFormater.isNullString(cellValueMa))
                            if (HTKKFormater.isNullString(firstDate))
                            {
                                // isErrCellOld and cellOld record the cell that failed date
                                // parsing so other code of the form can react to it. cellOld is
                                // set again to the same cell near the end of the method, but
                                // isErrCellOld stays true.
                                isErrCellOld = true;
                                cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];
                            }
                            else
                            {
                                // The cell text and the model value are both replaced with the
                                // normalised form, so later steps and WinDoWorkEvent.CellChange
                                // see the same text.
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = firstDate;
                                cStatic.Value = firstDate;
                            }
                    }
                }
                #endregion
                else
                {
                    #region Control Tu thiet ke

                    // The table is located with the active cell's position plus 1, because
                    // GetTableIndex works in 1-based template coordinates. A negative index means
                    // the cell is not inside any table, and only the shared steps after the region
                    // run.
                    int activeTableIndex = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                    if (activeTableIndex >= 0)
                    {
                        // tableInfo holds the layout (Location, RowsInfo, Header, Footer) and the
                        // row model (RowsValues) of the table that owns the cell.
                        HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[activeTableIndex];

                        //lam them truong hop cac combobox base_table
                        cStatic = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[activeTableIndex].Header.StaticCells);
                        // Static cells in the table header are searched first. If none matches,
                        // the cell is treated as a footer or data cell in the else branch.
                        if (cStatic != null)
                        {
                            // Value is set before the branches, so for header cells it holds the
                            // raw edit even when a branch later clears the text.
                            cStatic.Value = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;

                            //Danh muc mo
                            if (cStatic.Controltype == "72")
                            {
                                // DMMo maps code to name. The reverse lookup takes the first pair
                                // whose value equals the chosen name. When nothing matches,
                                // FirstOrDefault yields a default pair with a null Key, and the
                                // IsNullOrEmpty test skips the write.
                                Dictionary<string, string> dmMo = WinSpreadProcess.DMMo();
                                var itemMo = dmMo.FirstOrDefault(x => x.Value == cStatic.Value);
                                if (!string.IsNullOrEmpty(itemMo.Key))
                                {
                                    // The code goes to the event row, not to the template row of
                                    // CellSelectedValue, with only the column taken from the
                                    // template.
                                    winFpSpread.ActiveSheet.Cells[e.Row, cStatic.CellSelectedValue.ColIndex - 1].Text = itemMo.Key;
                                }
                            }
                            //Danh muc to khai phu luc KHBS
                            if (cStatic.Controltype == "77")
                            {
                                // Same reverse lookup as for type "72", but over the catalogue
                                // returned by GetDMToKhaiPhuLucKHBS.
                                Dictionary<string, string> dmToKhai = WinSpreadProcess.GetDMToKhaiPhuLucKHBS();
                                var itemToKhai = dmToKhai.FirstOrDefault(x => x.Value == cStatic.Value);
                                if (!string.IsNullOrEmpty(itemToKhai.Key))
                                {
                                    winFpSpread.ActiveSheet.Cells[e.Row, cStatic.CellSelectedValue.ColIndex - 1].Text = itemToKhai.Key;
                                }
                            }
                            //Combobox tinh
                            if (cStatic.Controltype == "5")
                            {
                                // dicTinhTP is read with the indexer, so the displayed name must
                                // be a key. An unknown or cleared name throws
                                // KeyNotFoundException, which the outer catch logs, and the later
                                // shared steps do not run for that edit.
                                selectedValues = HTKKWinDictionaryDiaDanh.dicTinhTP[winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text];
                                if (cStatic.ChildCell != null)
                                {
                                    // The district list for the chosen province, also read with an
                                    // indexer, becomes the child combobox's items. Its text is
                                    // then blanked.
                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex, cStatic.ChildCell.ColIndex,
                                        HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP[selectedValues]);
                                    winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                    // The child is looked up with a 0-based row and a 0-based
                                    // column, matching how GetStaticCell is called with event
                                    // coordinates elsewhere.
                                    HTKKCMCCellInfo cChild = WinFnProcess.GetStaticCell(cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                                    // When the child district cell is itself a static cell with a
                                    // selected-value companion, that companion is blanked too.
                                    // This keeps a district code from the previous province from
                                    // staying on the sheet.
                                    if (cChild != null)
                                    {
                                        winFpSpread.ActiveSheet.Cells[cChild.CellSelectedValue.RowIndex - 1, cChild.CellSelectedValue.ColIndex - 1].Text = "";
                                    }
                                }
                            }
                            //Combobox thue tinh
                            if (cStatic.Controltype == "103")
                            {
                                // dicThueTinh is read by indexer, like dicTinhTP above, so an
                                // unknown name throws and is logged.
                                selectedValues = HTKKWinDictionaryDiaDanh.dicThueTinh[winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text];
                                if (cStatic.ChildCell != null)
                                {
                                    // Contains matches the province code anywhere inside an
                                    // entry's Ma, not only as a prefix. The resulting names become
                                    // the child's items.
                                    string[] arrValue = HTKKWinDictionaryDiaDanh.thueTinhs.Where(x => x.Ma.Contains(selectedValues))
                                        .Select(x => x.Ten).ToArray();
                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex, cStatic.ChildCell.ColIndex, arrValue);
                                    // The child's text is cleared after its item list changes, and
                                    // its own selected-value companion is cleared just below when
                                    // it has one.
                                    winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                    HTKKCMCCellInfo cChild = WinFnProcess.GetStaticCell(cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                                    if (cChild != null)
                                    {
                                        winFpSpread.ActiveSheet.Cells[cChild.CellSelectedValue.RowIndex - 1, cChild.CellSelectedValue.ColIndex - 1].Text = "";
                                    }
                                }
                            }
                            //Combobox Tinh/TP phu_my
                            if (cStatic.Controltype == "100")
                            {
                                // dicTinhTPMoi maps the displayed province name to its code and is
                                // read by indexer, so only listed names get past this line.
                                selectedValues = HTKKWinDictionaryDiaDanh.dicTinhTPMoi[winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text];
                                if (cStatic.ChildCell != null)
                                {
                                    // The ward list for the province comes from
                                    // getDanhMucPhuongXaMoi and is written into the child
                                    // combobox, whose text is then blanked.
                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex, cStatic.ChildCell.ColIndex,
                                        HTKKWinDictionaryDiaDanh.getDanhMucPhuongXaMoi(selectedValues));
                                    winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                    HTKKCMCCellInfo cChild = WinFnProcess.GetStaticCell(cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                                    if (cChild != null)
                                    {
                                        winFpSpread.ActiveSheet.Cells[cChild.CellSelectedValue.RowIndex - 1, cChild.CellSelectedValue.ColIndex - 1].Text = "";
                                    }
                                }
                                // Unlike the sheet-level version, the reset walks the table
                                // header's static cells, not the sheet's.
                                GeneralFunctions.resetCqtTheoTinhStatic(winFpSpread.ActiveSheet, tableInfo.Header.StaticCells);
                            }
                            //Combobox Quan huyen
                            if (cStatic.Controltype == "6")
                            {
                                // maTinhTP is a form field, not a local. When ParentCell is null
                                // it keeps whatever an earlier event stored, and getMaQuanHuyen
                                // below uses that value.
                                if (cStatic.ParentCell != null)
                                {
                                    maTinhTP = winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text;
                                }
                                // The district code depends on both the district name and the
                                // province code, so the same name under two provinces gives two
                                // codes.
                                selectedValues = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maTinhTP);
                                if (cStatic.ChildCell != null)
                                {
                                    // The ward list is built from the province code and the
                                    // district name (not its code), then set as the child's items,
                                    // and the child's text is cleared.
                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex, cStatic.ChildCell.ColIndex,
                                        HTKKWinDictionaryDiaDanh.getPhuongXa(maTinhTP, winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text));
                                    winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                }
                            }
                            //Combobox Phuong xa
                            if (cStatic.Controltype == "7")
                            {
                                // maQuanHuyen is also a form field. Here it is read from the
                                // parent cell, and otherwise it keeps its earlier value.
                                if (cStatic.ParentCell != null)
                                {
                                    maQuanHuyen = winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text;
                                }
                                // Only the code is resolved here. It reaches the sheet through the
                                // shared CellSelectedValue write after the branches.
                                selectedValues = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maQuanHuyen);
                            }
                            //Combobox co quan thue phu_my
                            if (cStatic.Controltype == "102")
                            {
                                // maCQT is the parent's code and serves as a prefix filter for the
                                // tax offices offered under it.
                                string maCQT = "";
                                if (cStatic.ParentCell != null)
                                {
                                    maCQT = winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text;
                                }
                                // The first tax office whose name equals the cell text and whose
                                // code starts with the parent code is taken. The ?? "" turns no
                                // match into an empty code instead of null.
                                selectedValues = HTKKWinDictionaryDiaDanh.coQuanThus
                                    .Where(q => q.Ten == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text && q.Ma.StartsWith(maCQT)).Select(q => q.Ma).FirstOrDefault() ?? "";
                            }
                            //Combobox Phuong xa phu_my
                            if (cStatic.Controltype == "101")
                            {
                                if (cStatic.ParentCell != null)
                                {
                                    maTinhTP = winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text;
                                }
                                // The ward code comes from the ward name and the province code in
                                // maTinhTP, which, as above, keeps an earlier value when
                                // ParentCell is null.
                                selectedValues = HTKKWinDictionaryDiaDanh.getMaPhuongXaMoi(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maTinhTP);
                            }
                            //Danh muc dung chung
                            else if (cStatic.Controltype != null && cStatic.Controltype.Length > 3 && cStatic.Controltype.Substring(0, 3) == "DC_")
                            {
                                foreach (var dm in WinSpreadProcess.GetDMDungChung(cStatic.Controltype))
                                {
                                    if (winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text == dm.Value)
                                    {
                                        selectedValues = dm.Key;
                                        break;
                                    }
                                }
                            }
                            //Combobox cqt cap chi cuc
                            if (cStatic.Controltype == GeneralFunctions.CT_CQT_CUC)
                            {
                                // The tax-office-level combobox in a table header. Its mode is
                                // chosen by NopTheoTinhCQT == "3" or the menu list, unlike the
                                // sheet-level version, which checks the header data file.
                                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];
                                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3"
                                    || "D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                                {
                                    // The code is read from the combobox's own items with 1-based
                                    // coordinates, and the setSview helper is given the whole
                                    // sheet info, not just the table header.
                                    selectedValues = GeneralFunctions.getMaComboboxSView(winFpSpread.ActiveSheet, e.Row + 1, e.Column + 1);
                                    GeneralFunctions.setSviewCqtCapChiCucTheoMaCqtCuc_Static(winFpSpread.ActiveSheet, sheetInfo, selectedValues);
                                    if (cStatic.CellSelectedValue != null)
                                    {
                                        // The code is written on the active cell's row here, and
                                        // then again on the template row by the shared write after
                                        // the branches. The two coincide only when the active row
                                        // is the template row.
                                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, cStatic.CellSelectedValue.ColIndex - 1].Text = selectedValues;
                                    }
                                }
                                else if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
                                {
                                    // A key whose value is empty clears the name. Otherwise the
                                    // code is written, and the child combobox is refilled with the
                                    // offices under it and cleared.
                                    HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out selectedValues);
                                    if (string.IsNullOrEmpty(selectedValues))
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                    else
                                    {
                                        if (cStatic.CellSelectedValue != null)
                                        {
                                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, cStatic.CellSelectedValue.ColIndex - 1].Text = selectedValues;
                                        }
                                        if (cStatic.ChildCell != null)
                                        {
                                            WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, cStatic.ChildCell.RowIndex,
                                                cStatic.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(selectedValues));
                                            winFpSpread.ActiveSheet.Cells[cStatic.ChildCell.RowIndex - 1, cStatic.ChildCell.ColIndex - 1].Text = "";
                                        }
                                    }
                                }
                            }
                            //Combobox cqt quan ly
                            else if (cStatic.Controltype == GeneralFunctions.CT_CQT_CHICUC)
                            {
                                // The dependent tax-office combobox in a table header follows the
                                // same two modes as the parent branch above.
                                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3"
                                    || "D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                                {
                                    // In sheet-view mode the code is whatever getMaComboboxSView
                                    // returns for the combobox at the 1-based position.
                                    selectedValues = GeneralFunctions.getMaComboboxSView(winFpSpread.ActiveSheet, e.Row + 1, e.Column + 1);
                                    if (cStatic.CellSelectedValue != null)
                                    {
                                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, cStatic.CellSelectedValue.ColIndex - 1].Text = selectedValues;
                                    }
                                }
                                else if (cStatic.ParentCell != null && HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsValue(winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text))
                                {
                                    // The dictionary mode needs the parent cell to hold a code
                                    // listed among CoQuanThueCapCuc's values. The code is then
                                    // resolved from that code and this cell's name.
                                    selectedValues = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(
                                        winFpSpread.ActiveSheet.Cells[cStatic.ParentCell.RowIndex - 1, cStatic.ParentCell.ColIndex - 1].Text,
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                                    if (cStatic.CellSelectedValue != null)
                                    {
                                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, cStatic.CellSelectedValue.ColIndex - 1].Text = selectedValues;
                                    }
                                    // An unmatched name is cleared after its empty code has been
                                    // written, so both cells end up empty.
                                    if (string.IsNullOrEmpty(selectedValues))
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                }
                            }
                            //Danh muc quoc gia
                            else if (cStatic.Controltype == "56")
                            {
                                // Country catalogue: the first entry whose name equals the cell
                                // text gives the code. This else-if only runs when the type is
                                // neither tax-office constant.
                                foreach (var dm in WinSpreadProcess.GetDMQuocGia())
                                {
                                    if (dm.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                    {
                                        selectedValues = dm.Key;
                                        break;
                                    }
                                }
                            }
                            // Every header static cell that has a selected-value companion
                            // receives selectedValues on its template row. Branches that never
                            // fill selectedValues, such as "72" and "77", therefore store the
                            // empty string here.
                            if (cStatic.CellSelectedValue != null)
                                winFpSpread.ActiveSheet.Cells[cStatic.CellSelectedValue.RowIndex - 1, cStatic.CellSelectedValue.ColIndex - 1].Text = selectedValues;
                        }
                        else
                        {
                            // Not a header static cell: a footer static cell only gets its Value
                            // updated. The data-row handling below runs whether or not a footer
                            // cell matched.
                            HTKKCMCCellInfo cFoot = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[activeTableIndex].Footer.StaticCells);
                            if (cFoot != null)
                            {
                                cFoot.Value = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                            }
                            // bCell describes the column's data template at the 1-based position.
                            // Its Controltype picks which catalogue conversion applies to the data
                            // row.
                            HTKKCMCTableCellInfo bCell = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableCellInfo(e.Row + 1, e.Column + 1);

                            //Check formula table control
                            if (e.Row + 1 >= tableInfo.Location.DataLocationTemplateRowStart
                                & e.Row + 1 < tableInfo.Location.DataLocationTemplateRowStart + tableInfo.RowsValues.Count)
                            {

                                // i is the position of the edited column within the row template,
                                // and it indexes that row's RowValue array.
                                for (int i = 0; i < tableInfo.RowsInfo.Cells.Count; i++)
                                {
                                    if (tableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex == e.Column + 1)
                                    {
                                        // A typed value replaces any formula, so the cell stops
                                        // recalculating over the user's entry.
                                        if (!HTKKFormater.isNullString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Formula))
                                        {
                                            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].ResetFormula();
                                        }


                                        // The row model gets the text before any catalogue check.
                                        // The index is the 1-based row minus the start, so with
                                        // start 10 the sheet row e.Row 10 maps to RowsValues[1].
                                        // If a branch below clears the text, this stored value
                                        // still holds the typed text.
                                        tableInfo.RowsValues[e.Row + 1 - tableInfo.Location.DataLocationTemplateRowStart].RowValue[i] = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;

                                        //Panner Control for DanhMuc and Combobox
                                        //Danh muc quan he
                                        if (bCell.Controltype == "3")
                                        {
                                            // Each data-row conversion writes the code into the
                                            // column named by indexColumnSelectedValue. That
                                            // column is given as letters, converted by
                                            // ColumnLettersToIndex, and reduced by 1 to a 0-based
                                            // grid column.
                                            if (bCell.indexColumnSelectedValue != null)
                                            {
                                                // QuanHe is keyed by the displayed name. A failed
                                                // TryGetValue leaves selectedValues null, and the
                                                // cell is cleared.
                                                HTKKWinDictionaryDiaDanh.QuanHe.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out selectedValues);
                                                if (string.IsNullOrEmpty(selectedValues)) winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                else
                                                {
                                                    //Danh muc quan he
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = selectedValues;
                                                }
                                            }
                                        }
                                        //Danh muc quoc tich
                                        if (bCell.Controltype == "4")
                                        {
                                            if (bCell.indexColumnSelectedValue != null)
                                            {
                                                // Nationality works like the relation catalogue.
                                                // After the code is written, the province dropdown
                                                // in the child column is filled through
                                                // WinInsertComboxKey from getTinhTP for that
                                                // nationality code.
                                                HTKKWinDictionaryDiaDanh.QuocTich.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out selectedValues);
                                                if (string.IsNullOrEmpty(selectedValues)) winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                else
                                                {
                                                    //Danh muc quoc tich
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = selectedValues;
                                                    //Combobox tinh
                                                    if (bCell.ChildValue != null)
                                                    {
                                                        // The child combobox is addressed with e.Row + 1 and
                                                        // the child column index as ColumnLettersToIndex
                                                        // returns it, without subtracting 1, unlike the
                                                        // direct Cells writes.
                                                        WinSpreadProcess.WinInsertComboxKey(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(bCell.ChildValue),
                                                            HTKKWinDictionaryDiaDanh.getTinhTP(selectedValues));
                                                    }
                                                }
                                            }
                                        }
                                        //Combobox tinh thanh pho
                                        if (bCell.Controltype == "5")
                                        {
                                            // Unlike the header branch, TryGetValue is used, so an
                                            // unknown province name clears the cell instead of
                                            // throwing.
                                            HTKKWinDictionaryDiaDanh.dicTinhTP.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out selectedValues);
                                            if (string.IsNullOrEmpty(selectedValues))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (bCell.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = selectedValues;
                                                }
                                                if (bCell.ChildValue != null)
                                                {
                                                    // The district list is still read by indexer from
                                                    // dicQuanHuyenByTinhTP. A province code without a
                                                    // district entry therefore throws here and is
                                                    // logged.
                                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(bCell.ChildValue),
                                                        HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP[selectedValues]);
                                                }
                                            }
                                        }

                                        //Combobox Tinh/TP phu_my
                                        if (bCell.Controltype == "100")
                                        {
                                            // The data-row version of the province combobox: the
                                            // code from dicTinhTPMoi goes to the selected column
                                            // and the ward list to the child column. The
                                            // tax-office cells of the row are then reset, whether
                                            // or not a code was found.
                                            HTKKWinDictionaryDiaDanh.dicTinhTPMoi.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out selectedValues);
                                            if (string.IsNullOrEmpty(selectedValues))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (bCell.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = selectedValues;
                                                }
                                                if (bCell.ChildValue != null)
                                                {
                                                    // The ward list for the chosen province becomes the
                                                    // item list of the child column on the same row.
                                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(bCell.ChildValue),
                                                                HTKKWinDictionaryDiaDanh.getDanhMucPhuongXaMoi(selectedValues));
                                                }
                                            }

                                            //Reset Sheet view control Co quan thue
                                            GeneralFunctions.resetCqtTheoTinhDinamic(winFpSpread.ActiveSheet, tableInfo.RowsInfo, winFpSpread.ActiveSheet.ActiveCell.Row.Index + 1);
                                        }
                                        //Combobox co quan thue
                                        if (bCell.Controltype == "103")
                                        {
                                            // A dicThueTinh name gives a code, and the child
                                            // column lists the names of all tax offices whose code
                                            // contains it as a substring.
                                            HTKKWinDictionaryDiaDanh.dicThueTinh.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out selectedValues);
                                            if (string.IsNullOrEmpty(selectedValues))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (bCell.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = selectedValues;
                                                }
                                                if (bCell.ChildValue != null)
                                                {
                                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(bCell.ChildValue),
                                                        HTKKWinDictionaryDiaDanh.coQuanThus.Where(x => x.Ma.Contains(selectedValues))
                                                        .Select(x => x.Ten).ToArray());
                                                }
                                            }
                                        }
                                        //Combobox Quan huyen
                                        if (bCell.Controltype == "6")
                                        {
                                            // The province code is read from the ParentValue
                                            // column of the active row, or maTinhTP keeps its
                                            // earlier value when no parent column is configured.
                                            if (bCell.ParentValue != null)
                                            {
                                                maTinhTP = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.ParentValue) - 1].Text;
                                            }

                                            // maQuanHuyen, a form field, is overwritten with the
                                            // resolved district code, so later events can use it
                                            // as the parent of a ward.
                                            maQuanHuyen = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maTinhTP);
                                            if (string.IsNullOrEmpty(maQuanHuyen))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (bCell.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maQuanHuyen;
                                                }
                                                if (bCell.ChildValue != null)
                                                {
                                                    // The ward list is built from the province code and
                                                    // the district name and replaces the child column's
                                                    // items.
                                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(bCell.ChildValue)
                                                        , HTKKWinDictionaryDiaDanh.getPhuongXa(maTinhTP, winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text));
                                                }
                                            }
                                        }
                                        //Combobox Phuong xa
                                        if (bCell.Controltype == "7")
                                        {
                                            if (bCell.ParentValue != null)
                                            {
                                                // The parent column of the active row supplies the
                                                // district code, which is needed to resolve the ward
                                                // name.
                                                maQuanHuyen = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.ParentValue) - 1].Text;
                                            }
                                            // An empty ward code clears the cell. Otherwise the
                                            // code goes to the selected column.
                                            string maPhuongXa = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maQuanHuyen);
                                            if (string.IsNullOrEmpty(maPhuongXa))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (bCell.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maPhuongXa;
                                                }
                                            }
                                        }

                                        //Combobox Phuong xa phu_my
                                        if (bCell.Controltype == "101")
                                        {
                                            if (bCell.ParentValue != null)
                                            {
                                                maTinhTP = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.ParentValue) - 1].Text;
                                            }
                                            // The ward code depends on the province code from the
                                            // parent column and on the ward name.
                                            string maPhuongXa = HTKKWinDictionaryDiaDanh.getMaPhuongXaMoi(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, maTinhTP);
                                            if (string.IsNullOrEmpty(maPhuongXa))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (bCell.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maPhuongXa;
                                                }
                                                // With a valid ward code the row's tax-office cells
                                                // are updated by setSviewCqtCapCucTheoMaXa_Dinamic,
                                                // which receives the 1-based active row and the row
                                                // template.
                                                GeneralFunctions.setSviewCqtCapCucTheoMaXa_Dinamic(winFpSpread.ActiveSheet, winFpSpread.ActiveSheet.ActiveCell.Row.Index + 1, tableInfo.RowsInfo, maPhuongXa);
                                            }

                                        }

                                        //Combobox co quan thue phu_my
                                        if (bCell.Controltype == "102")
                                        {
                                            // The parent column, when configured, limits the match
                                            // to tax offices whose code starts with its value.
                                            string maCQT = "";
                                            if (bCell.ParentValue != null)
                                            {
                                                maCQT = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.ParentValue) - 1].Text;
                                            }
                                            // FirstOrDefault without ?? gives null on no match.
                                            // IsNullOrEmpty treats null the same as empty and
                                            // clears the cell.
                                            string selectedTriggerValues = HTKKWinDictionaryDiaDanh.coQuanThus
                                                .Where(q => q.Ten == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text && q.Ma.StartsWith(maCQT)).Select(q => q.Ma).FirstOrDefault();
                                            if (string.IsNullOrEmpty(selectedTriggerValues))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (bCell.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = selectedTriggerValues;
                                                }
                                            }

                                        }

                                        //Combobox cqt cap chi cuc
                                        if (bCell.Controltype == GeneralFunctions.CT_CQT_CUC)
                                        {
                                            // The row-level tax-office combobox uses the same mode
                                            // test as the header version, NopTheoTinhCQT == "3" or
                                            // a listed menu.
                                            if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3"
                                                || "D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID)) // CR 2018 Màn hình không thực hiện load data cqt mặc định
                                            {
                                                // In sheet-view mode the name-to-code mapping comes
                                                // from the combobox's own items, read with 1-based
                                                // coordinates.
                                                var mappingCqtCapChiCuc = GeneralFunctions.GetDMFromCombobox(winFpSpread.ActiveSheet, e.Row + 1, e.Column + 1);
                                                var tenCqt = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The placeholder entry returns early, before any
                                                // code is written and before the shared CellChange
                                                // processing.
                                                if (tenCqt == "Chọn chi cục thuế khu vực")
                                                    return;
                                                // First needs an item whose name equals the cell
                                                // text. If none matches it throws
                                                // InvalidOperationException, which the outer catch
                                                // logs.
                                                var cqtFirst = mappingCqtCapChiCuc.First(q => q.Value == tenCqt);
                                                var maCqtValues = cqtFirst.Key;

                                                // A matched item with an empty key clears the cell.
                                                // Otherwise the code goes to the selected column.
                                                if (string.IsNullOrEmpty(maCqtValues))
                                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                else
                                                {
                                                    if (bCell.indexColumnSelectedValue != null)
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maCqtValues;
                                                    }


                                                    if (bCell.ChildValue != null)
                                                    {
                                                        // With a child column configured, the row's
                                                        // dependent tax-office cells are refreshed from the
                                                        // code, using the 1-based active row and the row
                                                        // template.
                                                        GeneralFunctions.setSviewCqtCapChiCucTheoMaCqtCuc_Dinamic(winFpSpread.ActiveSheet, winFpSpread.ActiveSheet.ActiveCell.Row.Index + 1, tableInfo.RowsInfo, maCqtValues);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Dictionary mode: CoQuanThueCapCuc gives the code
                                                // for the name, and the child column is refilled
                                                // with the offices listed under it.
                                                HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.TryGetValue(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text, out selectedValues);
                                                if (string.IsNullOrEmpty(selectedValues))
                                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                else
                                                {
                                                    if (bCell.indexColumnSelectedValue != null)
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = selectedValues;
                                                    }
                                                    if (bCell.ChildValue != null)
                                                    {
                                                        WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, e.Row + 1, HTKKFile.ColumnLettersToIndex(bCell.ChildValue),
                                                            HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(selectedValues));
                                                    }
                                                }
                                            }
                                        }

                                        //Combobox cqt quan ly
                                        if (bCell.Controltype == GeneralFunctions.CT_CQT_CHICUC)
                                        {
                                            // The row-level dependent tax-office combobox uses the
                                            // same two modes.
                                            if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3"
                                                || "D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID)) // CR 2018 Màn hình không thực hiện load data cqt mặc định
                                            {
                                                // The mapping again comes from the combobox items,
                                                // so only names currently offered in that cell can
                                                // be resolved.
                                                var mappingCqtCqtQuanLy = GeneralFunctions.GetDMFromCombobox(winFpSpread.ActiveSheet, e.Row + 1, e.Column + 1);
                                                var tenCqt = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The placeholder returns before First, so choosing
                                                // it neither throws nor writes a code.
                                                if (tenCqt == "Chọn cơ quan thuế")
                                                    return;
                                                // As above, First throws when the displayed name is
                                                // not among the combobox items, and the outer catch
                                                // logs it.
                                                var cqtFirst = mappingCqtCqtQuanLy.First(q => q.Value == tenCqt);
                                                var maCqtValues = cqtFirst.Key;

                                                if (bCell.indexColumnSelectedValue != null)
                                                {
                                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maCqtValues;
                                                }
                                            }
                                            else
                                            {
                                                // There is no break, so when two entries share a
                                                // name the last one's key is the one left in the
                                                // selected column. When none matches, selectedValues
                                                // keeps its empty start value and the cell is
                                                // cleared below.
                                                foreach (var cqt in HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy)
                                                {
                                                    if (cqt.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                    {
                                                        selectedValues = cqt.Key;
                                                        if (bCell.indexColumnSelectedValue != null)
                                                        {
                                                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = selectedValues;
                                                        }
                                                    }
                                                }
                                                if (string.IsNullOrEmpty(selectedValues))
                                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            }
                                        }

                                        //Danh muc khoang san
                                        if (bCell.Controltype == "20")
                                        {
                                            // The mineral catalogue is read with the
                                            // "GetDMKhoangSan" argument, and the first entry whose
                                            // name matches gives the key.
                                            string maKhoangSan = "";
                                            foreach (var dm in WinSpreadProcess.DMKhoangSan("GetDMKhoangSan"))
                                            {
                                                if (dm.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    maKhoangSan = dm.Key;
                                                    break;
                                                }
                                            }
                                            if (string.IsNullOrEmpty(maKhoangSan))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maKhoangSan))
                                                {
                                                    string maHienThi = maKhoangSan;
                                                    // Keys with more than three underscore-separated
                                                    // parts are shown by their third part. Example: a
                                                    // key of the form "a_b_c_d" splits into 4 parts, so
                                                    // "c" is written. A key with three or fewer parts is
                                                    // written whole.
                                                    if (maKhoangSan.Split('_').Length > 3)
                                                    {
                                                        maHienThi = maKhoangSan.Split('_')[2];
                                                    }
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maHienThi;
                                                }
                                                if (!string.IsNullOrEmpty(maKhoangSan) && !string.IsNullOrEmpty(bCell.ChildValue))
                                                {
                                                    Dictionary<string, string> dmDonVi = new Dictionary<string, string>();
                                                    // The unit is read from the dictionary that
                                                    // DMKhoangSanDonVi returns by indexing it with the
                                                    // full key, not the shortened display code, so the
                                                    // key must be present there.
                                                    string donVi = WinSpreadProcess.DMKhoangSanDonVi(ref dmDonVi, "GetDMKhoangSan")[maKhoangSan];
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.ChildValue) - 1].Text = donVi;
                                                }
                                            }
                                        }

                                        //Danh muc khoang san BVMT
                                        if (bCell.Controltype == "62")
                                        {
                                            string maKhoangSan = "";
                                            // Same flow as the mineral catalogue, but with the
                                            // "GetDMKSBVMT" argument and the full key written as
                                            // the code.
                                            foreach (var dm in WinSpreadProcess.DMKhoangSan("GetDMKSBVMT"))
                                            {
                                                if (dm.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    maKhoangSan = dm.Key;
                                                    break;
                                                }
                                            }
                                            if (string.IsNullOrEmpty(maKhoangSan))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maKhoangSan))
                                                {
                                                    // The key is written without shortening, unlike type
                                                    // "20".
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maKhoangSan;
                                                }
                                                if (!string.IsNullOrEmpty(maKhoangSan) && !string.IsNullOrEmpty(bCell.ChildValue))
                                                {
                                                    Dictionary<string, string> dmDonVi = new Dictionary<string, string>();
                                                    // The unit for this key comes from DMKhoangSanDonVi
                                                    // with the same catalogue argument and goes to the
                                                    // child column.
                                                    string donVi = WinSpreadProcess.DMKhoangSanDonVi(ref dmDonVi, "GetDMKSBVMT")[maKhoangSan];
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.ChildValue) - 1].Text = donVi;
                                                }
                                            }
                                        }

                                        //Danh muc tai nguyen
                                        if (bCell.Controltype == "23")
                                        {
                                            // Resource catalogue: the first matching name gives
                                            // the code, and an unmatched name clears the cell. No
                                            // child column is filled.
                                            string maTaiNguyen = "";
                                            foreach (var dm in WinSpreadProcess.DMTaiNguyen())
                                            {
                                                if (dm.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    maTaiNguyen = dm.Key;
                                                    break;
                                                }
                                            }
                                            if (string.IsNullOrEmpty(maTaiNguyen))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maTaiNguyen))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maTaiNguyen;
                                                }
                                            }
                                        }

                                        //Danh muc phi, le phi
                                        if (bCell.Controltype == "22")
                                        {
                                            // Fee catalogue: the first entry whose name matches
                                            // gives maPhi.
                                            string maPhi = "";
                                            foreach (var dm in WinSpreadProcess.DMPhiLephi())
                                            {
                                                if (dm.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    maPhi = dm.Key;
                                                    break;
                                                }
                                            }
                                            if (string.IsNullOrEmpty(maPhi))
                                            {
                                                // An unmatched fee name clears both the cell and its
                                                // child column, which holds the sub-item code.
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.ChildValue) - 1].Text = "";
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maPhi))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maPhi;
                                                }
                                                if (!string.IsNullOrEmpty(maPhi) && !string.IsNullOrEmpty(bCell.ChildValue))
                                                {
                                                    // The sub-item for the fee code is read by indexer
                                                    // from DMPhiLephi_TieuMuc, so every fee code has to
                                                    // be present there.
                                                    string tieuMuc = WinSpreadProcess.DMPhiLephi_TieuMuc()[maPhi];
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.ChildValue) - 1].Text = tieuMuc;
                                                }
                                            }
                                        }

                                        //Danh muc phi, le phi TT63
                                        if (bCell.Controltype == "88")
                                        {
                                            string maPhi = "";
                                            // The fee catalogue returned by DMPhiLephiTt63 uses
                                            // the same steps as type "22", with its own sub-item
                                            // table.
                                            foreach (var dm in WinSpreadProcess.DMPhiLephiTt63())
                                            {
                                                if (dm.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    maPhi = dm.Key;
                                                    break;
                                                }
                                            }
                                            if (string.IsNullOrEmpty(maPhi))
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.ChildValue) - 1].Text = "";
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maPhi))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maPhi;
                                                }
                                                if (!string.IsNullOrEmpty(maPhi) && !string.IsNullOrEmpty(bCell.ChildValue))
                                                {
                                                    // The sub-item comes from DMPhiLephiTt63_TieuMuc by
                                                    // indexer and goes to the child column.
                                                    string tieuMuc = WinSpreadProcess.DMPhiLephiTt63_TieuMuc()[maPhi];
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.ChildValue) - 1].Text = tieuMuc;
                                                }
                                            }
                                        }

                                        //Danh muc PHLPNG
                                        if (bCell.Controltype == "86")
                                        {
                                            string maPhi = "";
                                            // DMPHLPNG is called with an empty filter argument,
                                            // and the first entry whose name matches gives the
                                            // key.
                                            Dictionary<string, string> dmPhi = WinSpreadProcess.DMPHLPNG("");
                                            foreach (var dm in dmPhi)
                                            {
                                                if (dm.Value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text)
                                                {
                                                    maPhi = dm.Key;
                                                    break;
                                                }
                                            }
                                            // The catalogue item is fetched by key. Its ma and
                                            // matieumuc fields, not the dictionary key, are what
                                            // end up in the selected and child columns.
                                            var itemPhi = WinSpreadProcess.GetItemDMPHLPNGById(maPhi);
                                            if (string.IsNullOrEmpty(maPhi))
                                            {
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.ChildValue) - 1].Text = "";
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maPhi))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = itemPhi.ma;
                                                }
                                                if (!string.IsNullOrEmpty(maPhi) && !string.IsNullOrEmpty(bCell.ChildValue))
                                                {
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.ChildValue) - 1].Text = itemPhi.matieumuc;
                                                }
                                            }
                                        }

                                        //Danh muc loai tem ruou
                                        if (bCell.Controltype == "25")
                                        {
                                            string tenTem = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                            // The stamp-type catalogue is keyed by name, so
                                            // ContainsKey checks the displayed text directly
                                            // rather than scanning values.
                                            if (WinSpreadProcess.DMLoaiTemRuou().ContainsKey(tenTem))
                                            {
                                                if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue) && !string.IsNullOrEmpty(tenTem))
                                                {
                                                    // selectedValues is only filled when the row has a
                                                    // selected-value column. The emptiness test below
                                                    // relies on that value.
                                                    selectedValues = WinSpreadProcess.DMLoaiTemRuou()[tenTem];
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = selectedValues;
                                                }
                                            }
                                            if (string.IsNullOrEmpty(selectedValues))
                                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(bCell.ChildValue))
                                                {
                                                    // With a code found, the stamp name itself is copied
                                                    // into the child column.
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.ChildValue) - 1].Text = tenTem;
                                                }
                                            }
                                        }

                                        //Danh muc ghi chu tem ruou
                                        if (bCell.Controltype == "28")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenGhiChu = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // From here on, most catalogues share one rule: the
                                                // name must appear among the dictionary's values
                                                // before anything happens. An unlisted name is left
                                                // as typed and no code is written. The clearing
                                                // branch only runs when the matching key is itself
                                                // empty.
                                                if (WinSpreadProcess.DMGhiChuTemRuou().ContainsValue(tenGhiChu))
                                                {
                                                    string maGhiChu = "";
                                                    foreach (var dm in WinSpreadProcess.DMGhiChuTemRuou())
                                                    {
                                                        if (dm.Value.Equals(tenGhiChu)) { maGhiChu = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maGhiChu))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maGhiChu;
                                                }
                                            }
                                        }

                                        //Danh muc loai tien te
                                        if (bCell.Controltype == "73")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                // Currency catalogue: the first entry whose value
                                                // equals the name gives the code for the selected
                                                // column.
                                                string tenLoaiTien = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                if (WinSpreadProcess.DMLoaiTienTe().ContainsValue(tenLoaiTien))
                                                {
                                                    string maLoaiTien = "";
                                                    foreach (var dm in WinSpreadProcess.DMLoaiTienTe())
                                                    {
                                                        if (dm.Value.Equals(tenLoaiTien)) { maLoaiTien = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maLoaiTien))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maLoaiTien;
                                                }
                                            }
                                        }

                                        //Danh muc thue suat
                                        if (bCell.Controltype == "80")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenThueSuat = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // Tax-rate catalogue, same lookup. The catalogue is
                                                // fetched once for the ContainsValue test and again
                                                // for the loop.
                                                if (WinSpreadProcess.DMThueSuat().ContainsValue(tenThueSuat))
                                                {
                                                    string maThueSuat = "";
                                                    foreach (var dm in WinSpreadProcess.DMThueSuat())
                                                    {
                                                        if (dm.Value.Equals(tenThueSuat)) { maThueSuat = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maThueSuat))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maThueSuat;
                                                }
                                            }
                                        }

                                        //Danh muc mo
                                        if (bCell.Controltype == "72")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenMo = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The sub-item catalogue from DMMo in a data row:
                                                // the name is matched against values and the key is
                                                // written to the selected column of the event row.
                                                if (WinSpreadProcess.DMMo().ContainsValue(tenMo))
                                                {
                                                    string maMo = "";
                                                    foreach (var dm in WinSpreadProcess.DMMo())
                                                    {
                                                        if (dm.Value.Equals(tenMo)) { maMo = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maMo))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maMo;
                                                }
                                            }
                                        }

                                        //Danh muc loai dat
                                        if (bCell.Controltype == "81")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenLoaiDat = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // Land-type catalogue handled with the same value
                                                // check and first-match loop.
                                                if (WinSpreadProcess.DMLoaiDat().ContainsValue(tenLoaiDat))
                                                {
                                                    string maLoaiDat = "";
                                                    foreach (var dm in WinSpreadProcess.DMLoaiDat())
                                                    {
                                                        if (dm.Value.Equals(tenLoaiDat)) { maLoaiDat = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maLoaiDat))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maLoaiDat;
                                                }
                                            }
                                        }

                                        //Danh muc hang dat
                                        if (bCell.Controltype == "82")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenHangDat = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // Land-grade catalogue: same steps, with the code
                                                // written to the event row's selected column.
                                                if (WinSpreadProcess.DMHangDat().ContainsValue(tenHangDat))
                                                {
                                                    string maHangDat = "";
                                                    foreach (var dm in WinSpreadProcess.DMHangDat())
                                                    {
                                                        if (dm.Value.Equals(tenHangDat)) { maHangDat = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maHangDat))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maHangDat;
                                                }
                                            }
                                        }

                                        //Danh muc nha nuoc kinh doanh NTNN
                                        if (bCell.Controltype == "87")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenNnkd = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The DMNnkdNtnn catalogue uses the same
                                                // value-then-key lookup.
                                                if (WinSpreadProcess.DMNnkdNtnn().ContainsValue(tenNnkd))
                                                {
                                                    string maNnkd = "";
                                                    foreach (var dm in WinSpreadProcess.DMNnkdNtnn())
                                                    {
                                                        if (dm.Value.Equals(tenNnkd)) { maNnkd = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maNnkd))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maNnkd;
                                                }
                                            }
                                        }

                                        //Danh muc loai tien dang ky
                                        if (bCell.Controltype == "89")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenLoaiTien = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // Registration-currency catalogue from DMLoaiTienDk,
                                                // same lookup.
                                                if (WinSpreadProcess.DMLoaiTienDk().ContainsValue(tenLoaiTien))
                                                {
                                                    string maLoaiTien = "";
                                                    foreach (var dm in WinSpreadProcess.DMLoaiTienDk())
                                                    {
                                                        if (dm.Value.Equals(tenLoaiTien)) { maLoaiTien = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maLoaiTien))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maLoaiTien;
                                                }
                                            }
                                        }

                                        //Danh muc dung chung
                                        if (bCell.Controltype != null && bCell.Controltype.Length > 3 && bCell.Controltype.Substring(0, 3) == "DC_")
                                        {
                                            // A type starting with "DC_" passes this test and also
                                            // the one further down, so both blocks run for the
                                            // same edit. Each may write the selected column.
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                if (WinSpreadProcess.DMLoaiTienDk().ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in WinSpreadProcess.GetDMDungChung(bCell.Controltype))
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Danh muc thue BVMT
                                        if (bCell.Controltype == "35")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The catalogue named by "GetDMThueBVMT" is fetched
                                                // through GetDanhMuc, once for the value test and
                                                // once for the loop.
                                                if (WinSpreadProcess.GetDanhMuc("GetDMThueBVMT").ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in WinSpreadProcess.GetDanhMuc("GetDMThueBVMT"))
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Khoan nop NSNN hoan thue
                                        if (bCell.Controltype == "50")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The catalogue is a dictionary held by
                                                // HTKKWinDictionaryDiaDanh. It is read once into a
                                                // local and used for both the test and the loop.
                                                Dictionary<string, string> danhMuc = HTKKWinDictionaryDiaDanh.KhoanNopNSSHoanThue;
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Ky phat sinh hoan thue
                                        if (bCell.Controltype == "51")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // Same flow, over the catalogue in
                                                // KyPhatSinhHoanThue.
                                                Dictionary<string, string> danhMuc = HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue;
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Ma tieu muc
                                        if (bCell.Controltype == "90")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The sub-item catalogue from GetMaTieuMuc is
                                                // fetched once and searched by value.
                                                Dictionary<string, string> danhMuc = WinSpreadProcess.GetMaTieuMuc();
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Danh muc nganh co thu nhap cap
                                        if (bCell.Controltype == "91")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The catalogue from GetDMNganhCoThuNhapCap, same
                                                // value-then-key lookup.
                                                Dictionary<string, string> danhMuc = WinSpreadProcess.GetDMNganhCoThuNhapCap();
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Danh muc chuong
                                        if (bCell.Controltype == "92")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The chapter catalogue from GetDMChuong, same
                                                // lookup.
                                                Dictionary<string, string> danhMuc = WinSpreadProcess.GetDMChuong();
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Danh muc ngan hang
                                        if (bCell.Controltype == "93")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The bank catalogue from GetDMNganHang, same
                                                // lookup.
                                                Dictionary<string, string> danhMuc = WinSpreadProcess.GetDMNganHang();
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Danh muc ngan hang moi
                                        if (bCell.Controltype == "106")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // GetDMDynamic takes the catalogue's XML file name.
                                                // The steps match the other value-then-key lookups.
                                                Dictionary<string, string> danhMuc = WinSpreadProcess.GetDMDynamic("DM_NganHang_Moi.xml");
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Danh muc kho bac
                                        if (bCell.Controltype == "107")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // Same dynamic catalogue lookup with the file for
                                                // treasuries.
                                                Dictionary<string, string> danhMuc = WinSpreadProcess.GetDMDynamic("DM_Kho_Bac.xml");
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Danh muc co quan hai quan
                                        if (bCell.Controltype == "108")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // Same dynamic catalogue lookup with the file for
                                                // customs offices.
                                                Dictionary<string, string> danhMuc = WinSpreadProcess.GetDMDynamic("DM_CQHQ.xml");
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Danh muc ngan hang KBNN
                                        if (bCell.Controltype == "98")
                                        {
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                // The catalogue from GetDMNganHangKBNN, searched by
                                                // value.
                                                Dictionary<string, string> danhMuc = WinSpreadProcess.GetDMNganHangKBNN();
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    // Unlike its siblings, this branch has no else: the
                                                    // code, even when empty, is always written to the
                                                    // selected column after the optional clearing.
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                    {
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    }
                                                    winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }

                                        //Danh muc dung chung
                                        if (bCell.Controltype != null && bCell.Controltype.Length > 3 && bCell.Controltype.Substring(0, 3) == "DC_")
                                        {
                                            // The second "DC_" block fetches the catalogue for the
                                            // exact control type and writes the key of the first
                                            // matching name.
                                            if (!string.IsNullOrEmpty(bCell.indexColumnSelectedValue))
                                            {
                                                string tenDanhMuc = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
                                                Dictionary<string, string> danhMuc = WinSpreadProcess.GetDMDungChung(bCell.Controltype);
                                                if (danhMuc.ContainsValue(tenDanhMuc))
                                                {
                                                    string maDanhMuc = "";
                                                    foreach (var dm in danhMuc)
                                                    {
                                                        if (dm.Value.Equals(tenDanhMuc)) { maDanhMuc = dm.Key; break; }
                                                    }
                                                    if (string.IsNullOrEmpty(maDanhMuc))
                                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = "";
                                                    else
                                                        winFpSpread.ActiveSheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(bCell.indexColumnSelectedValue) - 1].Text = maDanhMuc;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion // Control Tu thiet ke
                }

                // The shared per-cell processing runs after all code columns are filled, with
                // 1-based sheet coordinates, so anything it computes sees the converted codes.
                WinDoWorkEvent.CellChange(winFpSpread, winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1);
                // cellOld is set to the edited cell on every completed edit, including cells the
                // date check already recorded.
                cellOld = winFpSpread.ActiveSheet.Cells[e.Row, e.Column];

                /* Event CellChange những phần mềm khác ảnh hưởng*/
                if (winFpSpread.ActiveSheet.SheetName == "01-1/KHBS")
                {
                    // The sheet-specific handlers take the column before the row, both 0-based as
                    // in the event.
                    CellChange_Event_01_1_KHBS(e.Column, e.Row);
                }
                if (winFpSpread.ActiveSheet.SheetName == "01-KHBS")
                {
                    // The "01-KHBS" sheet has its own handler, called after the shared processing
                    // like the one above.
                    CellChange_Event_01_KHBS(e.Column, e.Row);
                }

            }
            catch (Exception ex)
            {
                // The exception is logged under this method's name and not rethrown, so the grid
                // stays usable but the edit may be only partly applied.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
    }
}

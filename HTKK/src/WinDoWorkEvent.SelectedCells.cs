/*
 * Fills cells whose values depend on other cells in an HTKKCMCSheetInfo, at sheet level, in each
 * table's header and footer, and column by column in every table row. ProcessSelectedCell copies
 * or looks up values from a selected source cell into the cell that names it. For rows, it first
 * builds a per-table map from column position to a control type and source and child column
 * positions, then applies that map to each row. ProcessParentCell follows child-to-parent links:
 * it fills a parent's code from the child, then fills the cell the parent links to. The two
 * GetValueFromSelectedCell overloads do the static-cell lookups, and errors are logged through
 * HTKKFile.Log rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Web.Services.Protocols;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Checked with string.Contains against WinSettings.MenuID, so this is a substring test
        /// over the whole comma-separated text, not a split list. A match makes both office-name
        /// branches of GetValueFromSelectedCell leave the cell unchanged.
        /// </summary>
        private const string QuyetToanThueMenuIds = "D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6";

        #region Process selected cell
        /// <summary>
        /// hàm trả về vị trí selected của các combox, tìm item theo value trong danh mục 
        /// </summary>
        /// <param name="sInfo"></param>
        public static void ProcessSelectedCell(HTKKCMCSheetInfo sInfo)
        {
            try
            {
                // Only sheet cells that carry a CellSelectedValue take part. For each one, Find
                // returns the first static cell with the same CellRefIndex, which can be the cell
                // itself, and that cell's Value is the lookup source.
                var lstCbxCell = sInfo.StaticCells.FindAll(cell => cell.CellSelectedValue != null);
                for (int i = 0; i < lstCbxCell.Count; i++)
                {
                    var comboboxCell = sInfo.StaticCells.Find(g => g.CellRefIndex.Equals(lstCbxCell[i].CellRefIndex));
                    if (comboboxCell != null) GetValueFromSelectedCell(lstCbxCell[i], comboboxCell);
                    if (lstCbxCell[i].ParentCell != null)
                    {
                        // The parent, found by CellRefIndex, is refreshed through
                        // GetValueFromChildCell with the parent's own control type. This runs
                        // after the lookup above, so when comboboxCell is the same object it
                        // passes the value just written.
                        var parentCell = sInfo.StaticCells.Find(g => g.CellRefIndex.Equals(lstCbxCell[i].ParentCell));
                        if (parentCell != null && comboboxCell != null)
                            GetValueFromChildCell(parentCell, parentCell.Controltype, comboboxCell.Value);
                    }
                }

                // Each table is handled in the order header, rows, footer.
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    var tblInfo = sInfo.Tables[i];

                    // xét các selected combo box cho thông tin chung cảu table
                    for (int j = 0; j < tblInfo.Header.StaticCells.Count; j++)
                    {
                        // Header cells use their own CellSelectedValue as the source cell.
                        if (tblInfo.Header.StaticCells[j].CellSelectedValue != null)
                        {
                            GetValueFromSelectedCell(tblInfo.Header.StaticCells[j], tblInfo.Header.StaticCells[j].CellSelectedValue);
                        }
                    }

                    // xét các selected combo box ở phần value của table
                    Dictionary<int, int[]> rowLookup = new Dictionary<int, int[]>();
                    // rowLookup maps a column position in RowsInfo.Cells to {control type number,
                    // source column position, child column position}, with -1 meaning not
                    // resolved. Each entry is given its own new array below, so entries never
                    // share storage.
                    int[] datas = new int[3];
                    for (int k = 0; k < tblInfo.RowsInfo.Cells.Count; k++)
                    {
                        var tableCell = tblInfo.RowsInfo.Cells[k];
                        try
                        {
                            // Only columns that name a source column (indexColumnSelectedValue) or
                            // a child column (ChildValue) get a lookup entry.
                            if (!string.IsNullOrEmpty(tableCell.indexColumnSelectedValue) || !string.IsNullOrEmpty(tableCell.ChildValue))
                            {
                                // Defaults: type 0, both positions unresolved.
                                datas = new int[] { 0, -1, -1 };
                                // Control types starting with "DC_" are stored as 0, whether or
                                // not they contain "_M_". Any other type is parsed as an integer:
                                // a null type gives 0, and text that is not a number throws. The
                                // catch below logs that cell's path and type, and the column is
                                // left out of rowLookup.
                                if(tableCell.Controltype != null && tableCell.Controltype.Length >= 3 && tableCell.Controltype.Substring(0, 3) == "DC_" && tableCell.Controltype.IndexOf("_M_") < 0)
                                { 
                                    datas[0] = 0;
                                } else if (tableCell.Controltype != null && tableCell.Controltype.Length >= 3 && tableCell.Controltype.Substring(0, 3) == "DC_" && tableCell.Controltype.IndexOf("_M_") >= 0)
                                {
                                    datas[0] = 0; 
                                } else {
                                    datas[0] = Convert.ToInt32(tableCell.Controltype);
                                }
                                bool isFound = false;
                                bool isChildFound = false;
                                // Scans the row cells for the column whose ColIndex matches the
                                // letters. Once a column is found its index is kept. Until then,
                                // each miss writes -1. If the letters are empty, the slot is never
                                // written and stays -1.
                                for (int l = 0; l < tblInfo.RowsInfo.Cells.Count; l++)
                                {
                                    if (!isFound && !string.IsNullOrEmpty(tableCell.indexColumnSelectedValue))
                                        if (tblInfo.RowsInfo.Cells[l].CellTemplate.ColIndex == HTKKFile.ColumnLettersToIndex(tableCell.indexColumnSelectedValue))
                                        {
                                            datas[1] = l;
                                            isFound = true;
                                        }
                                        else
                                            datas[1] = -1;
                                    if (!isChildFound && !string.IsNullOrEmpty(tableCell.ChildValue))
                                        if (tblInfo.RowsInfo.Cells[l].CellTemplate.ColIndex == HTKKFile.ColumnLettersToIndex(tableCell.ChildValue))
                                        {
                                            datas[2] = l;
                                            isChildFound = true;
                                        }
                                          else
                                            datas[2] = -1;

                                    
                                    // Stops as soon as both columns are resolved. A column that is
                                    // never matched ends as -1, as does one whose letters were empty.
                                    if (isFound && isChildFound) break;
                                }
                                // Keys are the distinct loop positions k, so Add never meets a
                                // duplicate. Example: if the cell at position 2 names letters
                                // matching the ColIndex at position 1 as source and letters
                                // matching position 3 as child, the entry is 2 → {type, 1, 3}.
                                rowLookup.Add(k, datas);
                            }
                        }
                        catch (Exception ex)
                        {
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name + " path " + tableCell.Path + " Controltype "
                                + tableCell.Controltype, ex);
                        }
                    }

                    // Apply phase: every row value is visited for every mapped column.
                    for (int k = 0; k < tblInfo.RowsValues.Count; k++)
                    {
                        for (int m = 0; m < tblInfo.RowsInfo.Cells.Count; m++)
                        {
                            if (rowLookup.ContainsKey(m))
                            {
                                var celltemplate = tblInfo.RowsInfo.Cells[m];
                                var lookupData = rowLookup[m];
                                if(lookupData[1] != -1)
                                {
                                    // This "DC_" test matches anywhere in the text, and such
                                    // columns pass their full control type. Other columns pass the
                                    // stored number as text.
                                    if(celltemplate != null && celltemplate.Controltype.IndexOf("DC_") >=0 )
                                    {
                                        GetValueFromSelectedCell(tblInfo.RowsValues[k], celltemplate.Controltype, m, lookupData[1]);
                                    }else
                                    {
                                        GetValueFromSelectedCell(tblInfo.RowsValues[k], lookupData[0].ToString(), m, lookupData[1]);
                                    }
                                     
                                    // Fallback: if this row's source column is still empty after
                                    // the lookup, the child column is used instead. When no source
                                    // column was resolved, the child column is used directly and
                                    // -1 is passed as the source position.
                                    if(ConvertHelpers.IsNulOrEmpty(tblInfo.RowsValues[k].RowValue[lookupData[1]]) && lookupData[2] != -1)
                                        GetValueFromChildCell(tblInfo.RowsValues[k], lookupData[0].ToString(), m, lookupData[2], lookupData[1]);
                                }
                                else if(lookupData[2] != -1)
                                    GetValueFromChildCell(tblInfo.RowsValues[k], lookupData[0].ToString(), m, lookupData[2], lookupData[1]);                             
                            }
                        }
                    }
                    
                    // xét các selected combo box cho thông tin tổng của table
                    for (int j = 0; j < tblInfo.Footer.StaticCells.Count; j++)
                    {
                        // Footer cells run after all rows and are treated like header cells.
                        if (tblInfo.Footer.StaticCells[j].CellSelectedValue != null)
                        {
                            GetValueFromSelectedCell(tblInfo.Footer.StaticCells[j], tblInfo.Footer.StaticCells[j].CellSelectedValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Anything thrown outside the per-cell catch ends processing for the remaining
                // tables and is only logged.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region Xét selected cell để lấy parent cell value hoặc parent cell name
        /// <summary>
        /// For each linked cell, the parent's code is filled from the child's value first, then a
        /// name is filled into the cell the parent links to. The order lets the name step see the
        /// newly set code. The sheet, each table header, each row value and each footer are
        /// processed, and failures are logged per cell without stopping the others.
        /// </summary>
        public static void ProcessParentCell(HTKKCMCSheetInfo sInfo)
        {
            try
            {
                var lstStaticCell = sInfo.StaticCells.Where(cell => cell.ParentCell != null).ToList();
                foreach (var childentNameCell in lstStaticCell)
                {
                    try
                    {
                        if (childentNameCell.ParentCell == null)
                            continue;

                        var parentCell = sInfo.StaticCells.FirstOrDefault(c => c.CellRefIndex == childentNameCell.ParentCell);
                        if (parentCell != null && childentNameCell.CellSelectedValue != null)
                        {
                            // chillCell is the first cell with the child's CellRefIndex, possibly
                            // the child itself.
                            var chillCell = sInfo.StaticCells.FirstOrDefault(c => c.CellRefIndex == childentNameCell.CellRefIndex);
                            if (chillCell != null)
                            {
                                // The code is written only while the parent still holds its
                                // DefaultValue, so a parent value already set is not replaced. An
                                // empty child value is skipped.
                                if (parentCell.Value == parentCell.DefaultValue && !string.IsNullOrEmpty(chillCell.Value))
                                {
                                    GetParentCodeFromChildCell(parentCell, childentNameCell.Controltype, chillCell.Value);
                                }
                            }
                        }
                        if (parentCell != null && childentNameCell.ParentCell != null)
                        {
                            // parentNameCell is the cell the parent points to through its own
                            // ParentCell, one step further up the chain. It receives a name
                            // derived from the parent's code, using the child's control type.
                            var parentNameCell = sInfo.StaticCells.FirstOrDefault(c => c.CellRefIndex == parentCell.ParentCell);

                            if (parentNameCell != null && !string.IsNullOrEmpty(parentCell.Value))
                            {
                                GetParentNameFromChildCell(parentNameCell, childentNameCell.Controltype, parentCell.Value);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    var tblInfo = sInfo.Tables[i];
                    var cellsInHeader = tblInfo.Header.StaticCells.Where(cell => cell.ParentCell != null).ToList();
                    foreach (var childentNameCell in cellsInHeader)
                    {
                        try
                        {
                            if (childentNameCell.ParentCell == null)
                                continue;

                            var parentCell = tblInfo.Header.StaticCells.FirstOrDefault(c => c.CellRefIndex == childentNameCell.ParentCell);
                            if (parentCell != null && childentNameCell.CellSelectedValue != null)
                            {
                                var chillCell = tblInfo.Header.StaticCells.FirstOrDefault(c => c.CellRefIndex == childentNameCell.CellRefIndex);
                                if (chillCell != null)
                                {
                                    // The sheet and footer passes check that values are non-empty.
                                    // This header pass calls the code lookup without checking the
                                    // child value, and the name lookup without checking the parent
                                    // value.
                                    if (parentCell.Value == parentCell.DefaultValue)
                                    {
                                        GetParentCodeFromChildCell(parentCell, childentNameCell.Controltype, chillCell.Value);
                                    }
                                }
                            }
                            if (parentCell != null && childentNameCell.ParentCell != null)
                            {
                                var parentNameCell = tblInfo.Header.StaticCells.FirstOrDefault(c => c.CellRefIndex == parentCell.ParentCell);

                                if (parentNameCell != null)
                                {
                                    GetParentNameFromChildCell(parentNameCell, childentNameCell.Controltype, parentCell.Value);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                    for (int j = 0; j < tblInfo.RowsValues.Count; j++)
                    {
                        try
                        {                        
                            // The list of linked row columns is rebuilt for every row value. A
                            // failure inside is caught per row and skips only that row's remaining
                            // links.
                            var allCellChild = tblInfo.RowsInfo.Cells.Where(x => x.ParentValue != null).ToList();
                            foreach (var childentNameCell in allCellChild)
                            {
                                if (string.IsNullOrEmpty(childentNameCell.ParentValue))
                                    continue;

                                // The parent column is the first whose ColIndex matches the
                                // ParentValue letters and that either has control type "1" or
                                // shares the Path of the first column with the child's control
                                // type. That first column always exists, because the child column
                                // itself is in the list.
                                var parentIndex = tblInfo.RowsInfo.Cells.FindIndex(cell => cell.CellTemplate.ColIndex == HTKKFile.ColumnLettersToIndex(childentNameCell.ParentValue) && (cell.Controltype == "1" || cell.Path == tblInfo.RowsInfo.Cells.FirstOrDefault(c => c.Controltype == childentNameCell.Controltype).Path));
                                // Holds the child's row value once the code step has run. The name
                                // step runs only when it is non-empty.
                                string parentCell = "";
                                if (parentIndex >= 0 && !string.IsNullOrEmpty(childentNameCell.indexColumnSelectedValue))
                                {
                                    // The source column is the first that matches the
                                    // indexColumnSelectedValue letters, with no control-type
                                    // filter. An empty value in this row skips both steps.
                                    var chillIndex = tblInfo.RowsInfo.Cells.FindIndex(cell => cell.CellTemplate.ColIndex == HTKKFile.ColumnLettersToIndex(childentNameCell.indexColumnSelectedValue));

                                    if (chillIndex >= 0 && !string.IsNullOrEmpty(tblInfo.RowsValues[j].RowValue[chillIndex]))
                                    {
                                        parentCell = tblInfo.RowsValues[j].RowValue[chillIndex];
                                        GetParentCodeFromChildCellInTable(tblInfo.RowsValues[j], childentNameCell.Controltype, parentIndex, tblInfo.RowsValues[j].RowValue[chillIndex]);
                                    }
                                }
                                if (parentIndex >= 0 && childentNameCell.ParentValue != null)
                                {
                                    // Uses the same predicate as parentIndex over the same list,
                                    // so it resolves to the same column. The name is then derived
                                    // from the child's value.
                                    var parentNameIndex = tblInfo.RowsInfo.Cells.FindIndex(cell => cell.CellTemplate.ColIndex == HTKKFile.ColumnLettersToIndex(childentNameCell.ParentValue) && (cell.Controltype == "1" || cell.Path == tblInfo.RowsInfo.Cells.FirstOrDefault(c => c.Controltype == childentNameCell.Controltype).Path));

                                    if (parentNameIndex >= 0 && !string.IsNullOrEmpty(parentCell))
                                    {
                                        GetParentNameFromChildCellInTable(tblInfo.RowsValues[j], childentNameCell.Controltype, parentNameIndex, parentCell);
                                    }
                                }
                            }


                        }
                        catch (Exception ex)
                        {
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                        }

                    }
                    // The footer pass repeats the sheet-level rules, including both non-empty
                    // checks.
                    var cellsInFooter = tblInfo.Footer.StaticCells.Where(cell => cell.ParentCell != null).ToList();
                    foreach (var childentNameCell in cellsInFooter)
                    {
                        try
                        {
                            if (childentNameCell.ParentCell == null)
                                continue;

                            var parentCell = tblInfo.Footer.StaticCells.FirstOrDefault(c => c.CellRefIndex == childentNameCell.ParentCell);
                            if (parentCell != null && childentNameCell.CellSelectedValue != null)
                            {
                                var chillCell = tblInfo.Footer.StaticCells.FirstOrDefault(c => c.CellRefIndex == childentNameCell.CellRefIndex);

                                if (chillCell != null)
                                {
                                    if (parentCell.Value == parentCell.DefaultValue && !string.IsNullOrEmpty(chillCell.Value))
                                    {
                                        GetParentCodeFromChildCell(parentCell, childentNameCell.Controltype, chillCell.Value);
                                    }
                                }
                            }
                            if (parentCell != null && childentNameCell.ParentCell != null)
                            {
                                var parentNameCell = tblInfo.Footer.StaticCells.FirstOrDefault(c => c.CellRefIndex == parentCell.ParentCell);

                                if (parentNameCell != null && !string.IsNullOrEmpty(parentCell.Value))
                                {
                                    GetParentNameFromChildCell(parentNameCell, childentNameCell.Controltype, parentCell.Value);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        /// <summary>
        /// Writes into StaticCell by control type, replacing its current value. The two office
        /// types get a name from HTKKWinDictionaryDiaDanh for the source value. Types "35" and "29"
        /// are reverse-looked-up in a catalogue, so the cell gets the key whose value equals the
        /// source value. Other types, and a value absent from the catalogue, leave the cell
        /// unchanged.
        /// </summary>
        public static void GetValueFromSelectedCell(HTKKCMCCellInfo StaticCell, HTKKCMCCellInfo ChildCell)
        {
            var staticCellValue = StaticCell.Value;
            var childValue = ChildCell.Value;
            try
            {
                if (StaticCell.Controltype == TAX.HTKK.Business.GeneralFunctions.CT_CQT_CUC)
                {
                    // Returns without writing when the form folder is "header" (compared in lower
                    // case) or the menu ID is found in QuyetToanThueMenuIds. Because of this
                    // return, the flag passed in the next call is always false.
                    if (WinSettings.ToKhaiInfo.FolderName.ToLower() == "header" || QuyetToanThueMenuIds.Contains(WinSettings.MenuID))

                        return;

                    StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(childValue, WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                }

                else if (StaticCell.Controltype == TAX.HTKK.Business.GeneralFunctions.CT_CQT_CHICUC)
                {
                    if (WinSettings.ToKhaiInfo.FolderName.ToLower() == "header" || QuyetToanThueMenuIds.Contains(WinSettings.MenuID))
                        return;
                    StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueQuanLy(childValue);
                }
                else if (StaticCell.Controltype == "35")
                {
                    var dmToKhaiList = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");
                    // ContainsValue guards the loop. When several keys share the value, the first
                    // in the dictionary's enumeration order is taken.
                    if (dmToKhaiList.ContainsValue(childValue))
                    {
                        foreach (KeyValuePair<string, string> item in dmToKhaiList)
                        {
                            if (item.Value.Equals(childValue))
                            {
                                StaticCell.Value = item.Key;
                                break;
                            }
                        }
                    }
                }
                else if (StaticCell.Controltype == "29")
                {
                    // Same reverse lookup as type "35", against a catalogue read by file name
                    // through Functions.getDictionary.
                    var dmLsToKhaiERSList = Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml");
                    if (dmLsToKhaiERSList.ContainsValue(childValue))
                    {
                        foreach (KeyValuePair<string, string> item in dmLsToKhaiERSList)
                        {
                            if (item.Value.Equals(childValue))
                            {
                                StaticCell.Value = item.Key;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Lookup failures are logged, and the cell keeps whatever it held before the
                // exception.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Same dispatch as the overload above, taking a basic cell as the source.
        /// </summary>
        public static void GetValueFromSelectedCell(HTKKCMCCellInfo StaticCell, HTKKCMCCellBasicInfo ChildCell)
        {
            var staticCellValue = StaticCell.Value;
            var childValue = ChildCell.Value;
            try
            {
                // Fills only an empty target from a non-empty source, so a value already present
                // is never overwritten. For example, a target already holding a code keeps it even
                // if the source differs.
                if (!ConvertHelpers.IsNulOrEmpty(childValue) && ConvertHelpers.IsNulOrEmpty(staticCellValue))
                {
                    if (StaticCell.Controltype == TAX.HTKK.Business.GeneralFunctions.CT_CQT_CUC)
                    {
                        if (WinSettings.ToKhaiInfo.FolderName.ToLower() == "header" || QuyetToanThueMenuIds.Contains(WinSettings.MenuID))

                            return;

                        // The header case has already returned, so the flag is false here.
                        StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(childValue, WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                    }

                    else if (StaticCell.Controltype == TAX.HTKK.Business.GeneralFunctions.CT_CQT_CHICUC)
                    {
                        if (WinSettings.ToKhaiInfo.FolderName.ToLower() == "header" || QuyetToanThueMenuIds.Contains(WinSettings.MenuID))
                            return;
                        StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueQuanLy(childValue);
                    }
                    else if (StaticCell.Controltype == "35")
                    {
                        var dmToKhaiList = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");
                        if (dmToKhaiList.ContainsValue(childValue))
                        {
                            foreach (KeyValuePair<string, string> item in dmToKhaiList)
                            {
                                if (item.Value.Equals(childValue))
                                {
                                    StaticCell.Value = item.Key;
                                    break;
                                }
                            }
                        }
                    }
                    else if (StaticCell.Controltype == "29")
                    {
                        var dmLsToKhaiERSList = Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml");
                        if (dmLsToKhaiERSList.ContainsValue(childValue))
                        {
                            foreach (KeyValuePair<string, string> item in dmLsToKhaiERSList)
                            {
                                if (item.Value.Equals(childValue))
                                {
                                    StaticCell.Value = item.Key;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

/*
 * Clears declaration sheet data in a FarPoint grid and calls per-sheet handlers by name.
 * WinDoWorkDelete picks one of three paths from the active sheet index, WinSettings.MenuID, the
 * declaration type and the sheet name. One path deletes the data file of each loaded sheet. The
 * other two reset one sheet's tables in the grid, refresh it and delete its file. It then rewrites
 * formulas and lock flags on sheet 0 for certain MenuID and sheet pairs. RefreshSheet, getItemsDm,
 * SheetTabClick and ClearData each find a handler by name, fill its arguments by parameter name
 * from their inputs and WinSettings, invoke it on WinSettings.InstanceClass, and log any exception
 * through HTKKFile.Log rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Resets the sheet at index activeSheet, or on the first path every loaded sheet, to an
        /// empty state. Grid edits on the two reset paths go to winFpSpread.ActiveSheet, while the
        /// formula and lock rewrites at the end always target Sheets[0]. Shared state changed here
        /// is WinSettings.ToKhaiInfo.SheetInfos, WinSettings.DicSheet and the sheet data files
        /// under HTKKConfig.DATAFILES plus the tax code folder.
        /// </summary>
        public static void WinDoWorkDelete(FpSpread winFpSpread, Dictionary<string, int> listSheet, int activeSheet)
        {
            // The first path is taken for any of these: sheet index 0, the listed MenuID codes, T8
            // with sheet index 3, a declaration whose LoaiToKhai is "B" and whose MenuID is
            // outside the quoted list unless KieuKHBS is "3", or one of the three named KHBS
            // sheets. The quoted list is tested with string.Contains, which is a substring search
            // over the comma-joined text, not a comparison code by code.
            try
            {
                // Xoa ca to khai BBS neu la to khai chinh
                if (activeSheet == 0
                    || WinSettings.MenuID == "33"
                    || WinSettings.MenuID == "B9"
                    || WinSettings.MenuID == "B8"
                    || WinSettings.MenuID == "37"
                    || WinSettings.MenuID == "P2"
                    || WinSettings.MenuID == "N7"
                    || (WinSettings.MenuID == "T8"
                        && activeSheet == 3)
                    || (WinSettings.TTPeriodInfo.LoaiToKhai == "B"
                        && !("30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(WinSettings.MenuID))
                        && WinSettings.ToKhaiInfo.KieuKHBS != "3")
                    || winFpSpread.ActiveSheet.SheetName == "KHBS"
                    || winFpSpread.ActiveSheet.SheetName == "01-KHBS"
                    || winFpSpread.ActiveSheet.SheetName == "01-1/KHBS")
                {
                    // Visits every SheetInfos slot and skips slots that are already null.
                    for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                    {
                        // Init sheet cong to khai - list column
                        if (WinSettings.ToKhaiInfo.SheetInfos[i] == null) continue;

                        // Tinh ten file sheet
                        string sheet = GetFileNameBySheet(WinSettings.TTPeriodInfo,
                            WinSettings.ToKhaiInfo.SheetInfos[i].DataFile
                            , HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\"
                            , WinSettings.ToKhaiInfo.VersionXML);

                        // A slot is nulled only after its file was found and deleted, so a sheet
                        // with no file on disk keeps its in-memory data on this path.
                        if (!File.Exists(sheet)) continue;

                        // The file path comes from GetFileNameBySheet, using the period, the
                        // sheet's DataFile, the tax code folder and VersionXML.
                        HTKKFile.DeleteFile(sheet); // Xoa file sheet
                        WinSettings.ToKhaiInfo.SheetInfos[i] = null;
                    }
                }
                else if (WinSettings.MenuID == "G9")
                {
                    // Xoa sheet co version
                    // Xoa sheet trong ListSheet
                    WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[activeSheet].SheetName);

                    // Tinh ten file sheet va kiem tra ton tai
                    string sheet = GetFileNameBySheet(WinSettings.TTPeriodInfo,
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].DataFile
                        , HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\"
                        , WinSettings.ToKhaiInfo.VersionXML);

                    // SHeet tren bang object
                    HTKKCMCSheetInfo sheetDel = WinSettings.ToKhaiInfo.SheetInfos[activeSheet];

                    // Tra mau sac mac dinh cho sheet
                    WinSpreadProcess.ResetColorSheetDefault(winFpSpread, WinSettings.ToKhaiInfo,
                        activeSheet);

                    // Delete columns
                    // Lay ra table header 1 can bang voi de khong bi xoa
                    var tablesF7 =
                        sheetDel.Tables.Where(x => x.Header != null && x.Header.StaticCells.Count > 0 && x.TableID == "1")
                            .ToList();
                    // Table groups whose TableID is "1" and whose header has static cells are
                    // removed whole through GeneralFunctions.DeleteTableGroup. They are handled
                    // from the last match to the first.
                    for (int i = tablesF7.Count - 1; i >= 0; i--)
                    {
                        // Looks the table up again by name, so when several tables share a name,
                        // the first one's TableName is the one passed on.
                        HTKKCMCTableInfo tableInfo = sheetDel.Tables.FirstOrDefault(x => x.TableName == tablesF7[i].TableName);
                        GeneralFunctions.DeleteTableGroup(winFpSpread.ActiveSheet, sheetDel, tableInfo.TableName);
                    }
                    // Tables with no header, or with no static header cells, are treated as
                    // repeatable detail blocks. Surplus rows are removed and the template row is
                    // refilled with each cell's DefaultValue.
                    var tablesF5 =
                        sheetDel.Tables.Where(x => x.Header == null || x.Header.StaticCells.Count == 0).ToList();
                    for (int i = tablesF5.Count - 1; i >= 0; i--)
                    {
                        // FindIndex returns the first table with that name. findIndex is also the
                        // table index handed to RemoveDataRows.
                        var findIndex = sheetDel.Tables.FindIndex(x => x.TableName == tablesF5[i].TableName);
                        // DataLocationTemplateRowStart is taken as one-based here, because 1 is
                        // subtracted before it is used as a grid row. For example, a start of 15
                        // writes defaults to grid row 14.
                        int dataLocationTemplateRowStart = sheetDel.Tables[findIndex].Location.DataLocationTemplateRowStart;

                        // With one row or none, nothing is removed. With 4 rows, RemoveDataRows is
                        // called with a count of 3 (RowsValues.Count - 1), starting at the
                        // template row.
                        if (sheetDel.Tables[findIndex].RowsValues.Count > 1)
                        {
                            GeneralFunctions.RemoveDataRows(winFpSpread.ActiveSheet, findIndex,
                                dataLocationTemplateRowStart - 1, sheetDel.Tables[findIndex].RowsValues.Count - 1,
                                sheetDel);
                        }

                        // Set gia tri mac dinh cho tung row
                        foreach (HTKKCMCTableCellInfo t in sheetDel.Tables[findIndex].RowsInfo.Cells)
                        {
                            // ColIndex is also treated as one-based, so template column 5 lands in
                            // grid column 4. The default is assigned to Value directly, without
                            // the control-type binding used on the other reset path.
                            winFpSpread.ActiveSheet.Cells[dataLocationTemplateRowStart - 1, t.CellTemplate.ColIndex - 1].Value =
                                t.DefaultValue;
                        }
                    }

                    // Init sheet cong to khai - list column
                    WinSettings.ToKhaiInfo.SheetInfos[activeSheet] = null;

                    // Nap lai sheet cong to khai
                    RefreshSheet(winFpSpread, activeSheet, 2);

                    // Xoa File sheet theo so version neu ton tai
                    if (File.Exists(sheet))
                    {
                        // The file goes only after the slot is nulled and the sheet refreshed, and
                        // only if it exists. Its path was computed while the slot still held the
                        // sheet, because afterwards the sheet's DataFile can no longer be reached
                        // through SheetInfos.
                        HTKKFile.DeleteFile(sheet);
                    }
                }
                else
                {
                    // Xoa sheet trong ListSheet
                    WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[activeSheet].SheetName);

                    // Tinh ten file sheet
                    string sheet = GetFileNameBySheet(WinSettings.TTPeriodInfo,
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].DataFile
                        , HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\"
                        , WinSettings.ToKhaiInfo.VersionXML);

                    // Sheet tren bang object
                    HTKKCMCSheetInfo sheetDel = WinSettings.ToKhaiInfo.SheetInfos[activeSheet];

                    // Tra mau sac mac dinh cho sheet
                    WinSpreadProcess.ResetColorSheetDefault(winFpSpread, WinSettings.ToKhaiInfo,
                        activeSheet);

                    // Delete detail rows
                    for (int iTable = 0; iTable < sheetDel.Tables.Count; iTable++)
                    {
                        // sheetDel was captured before the slot is nulled, so the tables stay
                        // reachable through it for the whole loop.
                        HTKKCMCTableInfo tableInfo = sheetDel.Tables[iTable];
                        // From the second table on, a table whose name matches the previous
                        // table's name is treated as an added copy and removed whole. The first
                        // table of each run of equal names is kept and reset.
                        if (iTable > 0)
                        {
                            // Delete additional table
                            if (sheetDel.Tables[iTable].TableName == sheetDel.Tables[iTable - 1].TableName)
                            {
                                WinSpreadProcess.RemoveTable(winFpSpread.ActiveSheet, iTable, sheetDel);
                                // Cancels the loop's increment so the next pass examines index
                                // iTable again instead of moving past it.
                                iTable--;
                                continue;
                            }
                        }

                        // Remove table rows
                        WinSpreadProcess.RemoveDataRows(winFpSpread.ActiveSheet, iTable, sheetDel.Tables[iTable].Location.DataLocationTemplateRowStart, tableInfo.RowsValues.Count - 1, sheetDel);
                        // Refills every row still listed in RowsValues, cell by cell, with
                        // DefaultValue through fpSpBindDataCell, which also receives the cell's
                        // Controltype. Here row and column are passed as stored, without the minus
                        // 1 applied on the G9 path.
                        for (int iRow = 0; iRow < sheetDel.Tables[iTable].RowsValues.Count; iRow++)
                        {
                            for (int iCell = 0; iCell < sheetDel.Tables[iTable].RowsInfo.Cells.Count; iCell++)
                            {
                                // Init data on table
                                WinSpreadProcess.fpSpBindDataCell(winFpSpread.ActiveSheet,
                                    sheetDel.Tables[iTable].Location.DataLocationTemplateRowStart + iRow,
                                    sheetDel.Tables[iTable].RowsInfo.Cells[iCell].CellTemplate.ColIndex,
                                    sheetDel.Tables[iTable].RowsInfo.Cells[iCell].Controltype,
                                    sheetDel.Tables[iTable].RowsInfo.Cells[iCell].DefaultValue);
                            }
                        }
                    }

                    // Init sheet cong to khai - list column
                    WinSettings.ToKhaiInfo.SheetInfos[activeSheet] = null;

                    // Nap lai sheet cong to khai
                    RefreshSheet(winFpSpread, activeSheet, 2);

                    // Xoa File sheet theo so version neu ton tai
                    if (File.Exists(sheet))
                    {
                        // As on the G9 path, deletion happens after RefreshSheet and only when the
                        // file exists.
                        HTKKFile.DeleteFile(sheet);
                    }
                }

                // For MenuID 73, deleting sheet 1 or 2 restores the formula in column AW at grid
                // row 72 of sheet 0. ColumnLettersToIndex is used as one-based throughout this
                // method, and the minus 1 turns it into FarPoint's zero-based column.
                if (activeSheet == 1 && WinSettings.MenuID == "73")
                {
                    winFpSpread.Sheets[0].Cells[72, HTKKFile.ColumnLettersToIndex("AW") - 1].Formula = "BF72";
                }

                // Same restore as for sheet 1, applied when sheet 2 is deleted.
                if (activeSheet == 2 && WinSettings.MenuID == "73")
                {
                    winFpSpread.Sheets[0].Cells[72, HTKKFile.ColumnLettersToIndex("AW") - 1].Formula = "BF72";
                }

                // For MenuID 55, rewrites column CF for every data row of the first table on sheet
                // 0. For example, with DataLocationTemplateRowStart 20, tabledatastart is 19, so
                // grid row 19 (row 20 in A1 terms) gets ROUND(Y20+AX20+BW20,0), and each formula
                // sums its own row.
                if (activeSheet == 1 && WinSettings.MenuID == "55")
                {
                    int sheetdetailLastRow = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count - 1;
                    HTKKCMCSheetInfo sheetinfo = WinSettings.ToKhaiInfo.SheetInfos[0];
                    HTKKCMCTableInfo tableinfo = sheetinfo.Tables[0];
                    int tabledatastart = tableinfo.Location.DataLocationTemplateRowStart - 1;
                    // Runs once per entry in RowsValues, so an empty table gets no formula.
                    for (int i1 = 0; i1 < tableinfo.RowsValues.Count; i1++)
                    {
                        winFpSpread.Sheets[0].Cells[tabledatastart + i1, HTKKFile.ColumnLettersToIndex("CF") - 1].Formula =
                            "ROUND(Y" + (tabledatastart + i1 + 1) + "+AX" + (tabledatastart + i1 + 1) + "+BW" + (tabledatastart + i1 + 1) + ",0)";
                    }
                }

                // Identical rewrite when sheet 2 is deleted.
                if (activeSheet == 2 && WinSettings.MenuID == "55")
                {
                    int sheetdetailLastRow = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count - 1;
                    HTKKCMCSheetInfo sheetinfo = WinSettings.ToKhaiInfo.SheetInfos[0];
                    HTKKCMCTableInfo tableinfo = sheetinfo.Tables[0];
                    int tabledatastart = tableinfo.Location.DataLocationTemplateRowStart - 1;
                    for (int i1 = 0; i1 < tableinfo.RowsValues.Count; i1++)
                    {
                        winFpSpread.Sheets[0].Cells[tabledatastart + i1, HTKKFile.ColumnLettersToIndex("CF") - 1].Formula =
                            "ROUND(Y" + (tabledatastart + i1 + 1) + "+AX" + (tabledatastart + i1 + 1) + "+BW" + (tabledatastart + i1 + 1) + ",0)";
                    }
                }

                if (activeSheet == 1 && WinSettings.MenuID == "T5")
                {
                    int sheetdetailLastRow = WinSettings.ToKhaiInfo.SheetInfos[0].Tables[0].RowsValues.Count - 1;
                    HTKKCMCSheetInfo sheetinfo = WinSettings.ToKhaiInfo.SheetInfos[0];
                    HTKKCMCTableInfo tableinfo = sheetinfo.Tables[0];
                    int tabledatastart = tableinfo.Location.DataLocationTemplateRowStart - 1;
                    for (int i1 = 0; i1 < tableinfo.RowsValues.Count; i1++)
                    {
                    }
                }

                // For MenuID 29, locks three cells in column O of sheet 0 and gives them formulas.
                // Grid row 56 is A1 row 57, so each formula reads column K of its own row.
                if (activeSheet == 1 && WinSettings.MenuID == "29")
                {
                    winFpSpread.Sheets[0].Cells[56, HTKKFile.ColumnLettersToIndex("O") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[57, HTKKFile.ColumnLettersToIndex("O") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[58, HTKKFile.ColumnLettersToIndex("O") - 1].Locked = true;

                    winFpSpread.Sheets[0].Cells[56, HTKKFile.ColumnLettersToIndex("O") - 1].Formula = "ROUND(K57*0.05,0)";
                    winFpSpread.Sheets[0].Cells[57, HTKKFile.ColumnLettersToIndex("O") - 1].Formula = "ROUND(K58*0.05,0)";
                    winFpSpread.Sheets[0].Cells[58, HTKKFile.ColumnLettersToIndex("O") - 1].Formula = "ROUND(K59*0.05,0)";
                }

                // For MenuID 71, the same pattern is applied to column Z over grid rows 42 to 45.
                // Each formula reads column Q of its own row (grid row 42 reads Q43) with its own
                // percentage.
                if (activeSheet == 1 && WinSettings.MenuID == "71")
                {
                    winFpSpread.Sheets[0].Cells[42, HTKKFile.ColumnLettersToIndex("Z") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[43, HTKKFile.ColumnLettersToIndex("Z") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[44, HTKKFile.ColumnLettersToIndex("Z") - 1].Locked = true;
                    winFpSpread.Sheets[0].Cells[45, HTKKFile.ColumnLettersToIndex("Z") - 1].Locked = true;

                    winFpSpread.Sheets[0].Cells[42, HTKKFile.ColumnLettersToIndex("Z") - 1].Formula = "ROUND(Q43*1/100,0)";
                    winFpSpread.Sheets[0].Cells[43, HTKKFile.ColumnLettersToIndex("Z") - 1].Formula = "ROUND(Q44*5/100,0)";
                    winFpSpread.Sheets[0].Cells[44, HTKKFile.ColumnLettersToIndex("Z") - 1].Formula = "ROUND(Q45*3/100,0)";
                    winFpSpread.Sheets[0].Cells[45, HTKKFile.ColumnLettersToIndex("Z") - 1].Formula = "ROUND(Q46*2/100,0)";
                }

                // For MenuID 38, four formula rows are placed relative to the end of the first
                // table on sheet 0, so they follow that table when its row count changes.
                if (activeSheet == 1 && WinSettings.MenuID == "38")
                {
                    FarPoint.Win.Spread.SheetView sv = (FarPoint.Win.Spread.SheetView)winFpSpread.Sheets[0];
                    HTKKCMCSheetInfo sheetinfo = WinSettings.ToKhaiInfo.SheetInfos[0];
                    HTKKCMCTableInfo tableinfo = sheetinfo.Tables[0];
                    int tabledatastart = tableinfo.Location.DataLocationTemplateRowStart - 1;
                    // tabledataend is the zero-based grid row of the last data row. For example, a
                    // start of 20 with 3 rows gives tabledatastart 19 and tabledataend 21.
                    int tabledataend = tabledatastart + tableinfo.RowsValues.Count - 1;
                    string formula = "";
                    // Continuing that example, i1 runs from 31 to 34. Each cell is written at grid
                    // row i1 - 1 (30 to 33), which is A1 row i1, so every column R formula reads K
                    // from its own row. The four if tests pick one multiplier per offset from 10
                    // to 13.
                    for (int i1 = tabledataend + 10; i1 < tabledataend + 14; i1++)
                    {
                        if (i1 == tabledataend + 10)
                        {
                            formula = "ROUND(K" + i1 + "*0.005,0)";
                        }
                        if (i1 == tabledataend + 11)
                        {
                            formula = "ROUND(K" + i1 + "*0.02,0)";
                        }
                        if (i1 == tabledataend + 12)
                        {
                            formula = "ROUND(K" + i1 + "*0.015,0)";
                        }
                        if (i1 == tabledataend + 13)
                        {
                            formula = "ROUND(K" + i1 + "*0.01,0)";
                        }
                        sv.Cells[i1 - 1, HTKKFile.ColumnLettersToIndex("R") - 1].Formula =
                            formula;
                    }
                }

                // For MenuID 28 after deleting sheet 2, fixed cells in columns P and X of sheet 0
                // at grid rows 91, 93, 95 and 97 are locked and given formulas. Column W of the
                // detail tables is then locked and filled.
                if (activeSheet == 2 && WinSettings.MenuID == "28")
                {
                    // Can chinh lai cho khop voi excel
                    FarPoint.Win.Spread.SheetView sv = (FarPoint.Win.Spread.SheetView)winFpSpread.Sheets[0];
                    HTKKCMCSheetInfo sheetinfo = WinSettings.ToKhaiInfo.SheetInfos[0];

                    // Tao mang de truy van tinh toan
                    sv.Cells[91, HTKKFile.ColumnLettersToIndex("P") - 1].Locked = true;
                    sv.Cells[93, HTKKFile.ColumnLettersToIndex("P") - 1].Locked = true;
                    sv.Cells[95, HTKKFile.ColumnLettersToIndex("P") - 1].Locked = true;
                    sv.Cells[97, HTKKFile.ColumnLettersToIndex("P") - 1].Locked = true;

                    sv.Cells[91, HTKKFile.ColumnLettersToIndex("X") - 1].Locked = true;
                    sv.Cells[93, HTKKFile.ColumnLettersToIndex("X") - 1].Locked = true;
                    sv.Cells[95, HTKKFile.ColumnLettersToIndex("X") - 1].Locked = true;
                    sv.Cells[97, HTKKFile.ColumnLettersToIndex("X") - 1].Locked = true;

                    // Locks column W for tables 1 through Count - 2, so the first and last tables
                    // are outside this loop.
                    for (int i = 1; i < sheetinfo.Tables.Count - 1; i++)
                    {
                        HTKKCMCTableInfo tableinfo = sheetinfo.Tables[i];
                        int tabledatastart = tableinfo.Location.DataLocationTemplateRowStart - 1;
                        string[] colnameArr = new string[tableinfo.RowsInfo.Cells.Count];
                        for (int i1 = 0; i1 < tableinfo.RowsValues.Count; i1++)
                        {
                            sv.Cells[tabledatastart + i1, HTKKFile.ColumnLettersToIndex("W") - 1].Locked = true;
                        }
                    }
                    int colT1WLibrary = HTKKFile.ColumnLettersToIndex("L");
                    int colT1ULibrary = HTKKFile.ColumnLettersToIndex("T");


                    // Grid row 91 is A1 row 92, so each P formula reads column L and each X
                    // formula reads column T of its own row.
                    sv.Cells[91, HTKKFile.ColumnLettersToIndex("P") - 1].Formula = "ROUND(L92*0.01,0)";
                    sv.Cells[93, HTKKFile.ColumnLettersToIndex("P") - 1].Formula = "ROUND(L94*0.05,0)";
                    sv.Cells[95, HTKKFile.ColumnLettersToIndex("P") - 1].Formula = "ROUND(L96*0.03,0)";
                    sv.Cells[97, HTKKFile.ColumnLettersToIndex("P") - 1].Formula = "ROUND(L98*0.02,0)";

                    sv.Cells[91, HTKKFile.ColumnLettersToIndex("X") - 1].Formula = "ROUND(T92*0.005,0)";
                    sv.Cells[93, HTKKFile.ColumnLettersToIndex("X") - 1].Formula = "ROUND(T94*0.02,0)";
                    sv.Cells[95, HTKKFile.ColumnLettersToIndex("X") - 1].Formula = "ROUND(T96*0.015,0)";
                    sv.Cells[97, HTKKFile.ColumnLettersToIndex("X") - 1].Formula = "ROUND(T98*0.01,0)";

                    // Covers tables 1 through Count - 1, but only indexes 1, 2 and 3 get a
                    // formula; tables at higher indexes get none. The +1 inside each string turns
                    // the zero-based grid row into the A1 row number.
                    for (int i = 1; i < sheetinfo.Tables.Count; i++)
                    {
                        HTKKCMCTableInfo tableinfo = sheetinfo.Tables[i];
                        int tabledatastart = tableinfo.Location.DataLocationTemplateRowStart - 1;
                        int tabledataend = tabledatastart + tableinfo.RowsValues.Count - 1;
                        var rowvalues = tableinfo.RowsValues;
                        for (int i1 = 0; i1 < rowvalues.Count; i1++)
                        {
                            // Table 1 gets P times U divided by 100, table 2 gets M times Q times
                            // U divided by 100, and table 3 gets M times Q, each rounded to a
                            // whole number.
                            if (i == 1)
                            {
                                sv.Cells[tabledatastart + i1, HTKKFile.ColumnLettersToIndex("W") - 1].Formula =
                                    "ROUND(P" + (tabledatastart + i1 + 1) + "* U" + (tabledatastart + i1 + 1) + " / 100, 0)";
                            }
                            if (i == 2)
                            {
                                sv.Cells[tabledatastart + i1, HTKKFile.ColumnLettersToIndex("W") - 1].Formula =
                                    "ROUND(M" + (tabledatastart + i1 + 1) + "*Q" + (tabledatastart + i1 + 1) + "*U" + (tabledatastart + i1 + 1) + "/100,0)";
                            }
                            if (i == 3)
                            {
                                sv.Cells[tabledatastart + i1, HTKKFile.ColumnLettersToIndex("W") - 1].Formula =
                                    "ROUND(M" + (tabledatastart + i1 + 1) + "*Q" + (tabledatastart + i1 + 1) + ",0)";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere above is logged under this method's name and not rethrown.
                // The steps after the failing one do not run, and the caller receives no
                // exception.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
        
            }
        }

        /// <summary>
        /// Calls the handler named "Refresh_" plus the sheet index on WinSettings.InstanceClass,
        /// for example Refresh_2 for activeSheet 2. WinDoWorkDelete calls it with actionType 2
        /// after nulling the sheet's SheetInfos slot, so the handler sees that slot as null through
        /// ToKhaiInfo.
        /// </summary>
        public static void RefreshSheet(FpSpread winFpSpread, int activeSheet, int actionType)
        {
            try
            {
                MethodInfo dynMethod = GetMethod("Refresh_" + activeSheet);
                // A null from GetMethod means no handler exists for this index, and the method
                // returns without logging.
                if (dynMethod == null)
                {
                    return;
                }
                ParameterInfo[] methodInfo = dynMethod.GetParameters();
                // pParam has one slot per declared parameter, so Invoke gets a matching argument
                // count. Any slot whose name is not matched below stays null.
                object[] pParam = new object[methodInfo.Length];
                for (int i = 0; i < methodInfo.Length; i++)
                {
                    // Arguments are matched by parameter name, not position. A handler may declare
                    // any subset of winFpSpread, actionType, ToKhaiInfo and PeriodInfo, in any
                    // order.
                    switch (methodInfo[i].Name)
                    {
                        case "winFpSpread":
                            pParam[i] = winFpSpread;
                            break;
                        case "actionType":
                            pParam[i] = actionType;
                            break;
                        case "ToKhaiInfo":
                            pParam[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "PeriodInfo":
                            pParam[i] = WinSettings.TTPeriodInfo;
                            break;
                    }
                }
                // Exceptions thrown inside the handler reach the catch wrapped by reflection and
                // are logged there.
                dynMethod.Invoke(WinSettings.InstanceClass, pParam);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gets a list of HTKKDanhmuc.item from the handler named "GetItemDm_" plus loaiDm. Only a
        /// parameter named dicParam is bound, and it receives the optional dictionary, which may be
        /// null. The result is null when no handler exists or when the call or the cast throws.
        /// </summary>
        public static List<HTKKDanhmuc.item> getItemsDm(string loaiDm, Dictionary<string, object> dicParam = null)
        {
            List<HTKKDanhmuc.item> dmItem = null;
            try
            {
                MethodInfo dynMethod = GetMethod("GetItemDm_" + loaiDm);
                if (dynMethod == null)
                {
                    return null;
                }
                ParameterInfo[] methodInfo = dynMethod.GetParameters();
                object[] pParam = new object[methodInfo.Length];
                for (int i = 0; i < methodInfo.Length; i++)
                {
                    switch (methodInfo[i].Name)
                    {
                        case "dicParam":
                            pParam[i] = dicParam;
                            break;
                    }
                }
                // The cast throws if the handler returns a different type. That exception is
                // caught below and dmItem stays null.
                dmItem = (List<HTKKDanhmuc.item>)dynMethod.Invoke(WinSettings.InstanceClass, pParam);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return dmItem;
        }

        /// <summary>
        /// Forwards a tab click to a handler with the fixed name SheetTabClick, a name that does
        /// not depend on activeSheet. Only parameters named winFpSpread and ToKhaiInfo are bound; a
        /// missing handler is a silent no-op.
        /// </summary>
        public static void SheetTabClick(FpSpread winFpSpread, int activeSheet)
        {
            try
            {
                MethodInfo dynMethod = GetMethod("SheetTabClick");
                if (dynMethod == null)
                {
                    return;
                }
                ParameterInfo[] methodInfo = dynMethod.GetParameters();
                object[] pParam = new object[methodInfo.Length];
                for (int i = 0; i < methodInfo.Length; i++)
                {
                    switch (methodInfo[i].Name)
                    {
                        case "winFpSpread":
                            pParam[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            pParam[i] = WinSettings.ToKhaiInfo;
                            break;
                    }
                }
                dynMethod.Invoke(WinSettings.InstanceClass, pParam);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Calls the handler named "ClearData_" plus the sheet index, for example ClearData_1,
        /// binding only winFpSpread and ToKhaiInfo by parameter name. A missing handler returns
        /// quietly, and failures are logged rather than thrown.
        /// </summary>
        public static void ClearData(FpSpread winFpSpread, int activeSheet)
        {
            try
            {
                MethodInfo dynMethod = GetMethod("ClearData_" + activeSheet);
                if (dynMethod == null)
                {
                    return;
                }
                ParameterInfo[] methodInfo = dynMethod.GetParameters();
                object[] pParam = new object[methodInfo.Length];
                for (int i = 0; i < methodInfo.Length; i++)
                {
                    switch (methodInfo[i].Name)
                    {
                        case "winFpSpread":
                            pParam[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            pParam[i] = WinSettings.ToKhaiInfo;
                            break;
                    }
                }
                dynMethod.Invoke(WinSettings.InstanceClass, pParam);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

/*
 * Fills one row of the last spread sheet (the KHBS sheet) from an XML mapping node that describes
 * one indicator, and links that row back to the indicator's cell on its source sheet.
 * RevertDynamicHeaderFromXml_01_1_KHBS handles an indicator held in a table header and may search
 * the table's data rows for the matching row. RevertStaticFromXml_01_1_KHBS handles an indicator
 * held in a sheet-level static cell at a fixed position. Both methods follow the same steps: read
 * the mapping attributes with defaults, find the source sheet and cell description, settle a tiểu
 * mục code, then write fixed columns of the row, set its cell type and format, and finish with the
 * row height. Row numbers passed in are 1-based, so every cell access subtracts 1. Exceptions are
 * logged and swallowed, so a failure part-way leaves the writes already made.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using DataTable = System.Data.DataTable;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Needs row_01_1_KHBS to be a 1-based row of the KHBS sheet whose key columns BE to BL are
        /// already filled, because those texts drive both the row search and the copies into H and
        /// BY. If no header cell of the chosen table matches MCTPath, the method returns before
        /// writing anything.
        /// </summary>
        public void RevertDynamicHeaderFromXml_01_1_KHBS(XmlNode mapCt, int row_01_1_KHBS)
        {
            // Any exception is caught at the end and only logged. This includes a non-numeric
            // SheetIndex or NopThua, or an index outside the sheet list, and the caller is not
            // told.
            try
            {
                // A missing string attribute becomes "", a missing SheetIndex becomes -1, and a
                // missing NopThua becomes 0.
                var sheetIndex = mapCt.Attributes["SheetIndex"] == null
                    ? -1
                    : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                var SheetName = mapCt.Attributes["SheetName"] == null
                    ? ""
                    : mapCt.Attributes["SheetName"].Value.ToString().Trim();

                var tablePath = mapCt.Attributes["TablePath"] == null
                    ? ""
                    : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                var mct = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                var mctPath = mapCt.Attributes["MCTPath"] == null
                    ? ""
                    : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                var tctPath = mapCt.Attributes["TCTPath"] == null
                    ? ""
                    : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                var maTctPath = mapCt.Attributes["MaTCTPath"] == null
                    ? ""
                    : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                var loaiThue = mapCt.Attributes["LoaiThue"] == null
                    ? ""
                    : mapCt.Attributes["LoaiThue"].Value.Trim();
                var Caption = mapCt.Attributes["Caption"] == null
                    ? ""
                    : mapCt.Attributes["Caption"].Value.ToString().Trim();

                var dvtPath = mapCt.Attributes["DVTPath"] != null
                    ? mapCt.Attributes["DVTPath"].Value.ToString().Trim()
                    : "";
                var madvtPath = mapCt.Attributes["MaDVTPath"] != null
                    ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim()
                    : "";
                var loaiChiTieu = mapCt.Attributes["LoaiChiTieu"] != null
                    ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim()
                    : "";
                var manual = mapCt.Attributes["Manual"] != null
                    ? mapCt.Attributes["Manual"].Value.ToString().Trim()
                    : "";

                // The value is trimmed before Convert.ToInt32, so " 1 " parses to 1. It ends up in
                // column CE.
                var nopThua = mapCt.Attributes["NopThua"] != null
                    ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim())
                    : 0;

                // tìm tương ứng với tiểu mục
                var maTieuMuc = "";

                // Takes the first entry of the shared _mapMctTieuMuc node whose MaChiTieu equals
                // this node's MCT. If that entry carries a fixed MaTieuMuc, that code is used and
                // the later lookups that depend on an empty code are skipped.
                var mctTieuMuc =
                    _mapMctTieuMuc == null
                        ? null
                        : _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(tm =>
                            tm.Attributes["MaChiTieu"] != null &&
                            tm.Attributes["MaChiTieu"].Value.Trim() == mapCt.Attributes["MCT"].Value.Trim()
                        );
                if (mctTieuMuc != null && mctTieuMuc.Attributes["MaTieuMuc"] != null)
                    maTieuMuc = mctTieuMuc.Attributes["MaTieuMuc"].Value.Trim();

                // Each index is used with "- 1" as a zero-based spread column, matching the
                // 1-based row handling.
                var COL_B = HTKKFile.ColumnLettersToIndex("B");
                var COL_H = HTKKFile.ColumnLettersToIndex("H");
                var COL_BY = HTKKFile.ColumnLettersToIndex("BY");
                var COL_P = HTKKFile.ColumnLettersToIndex("P");
                var COL_R = HTKKFile.ColumnLettersToIndex("R");
                var COL_V = HTKKFile.ColumnLettersToIndex("V");
                var COL_Z = HTKKFile.ColumnLettersToIndex("Z");
                var COL_AD = HTKKFile.ColumnLettersToIndex("AD");
                var COL_AH = HTKKFile.ColumnLettersToIndex("AH");
                var COL_CA = HTKKFile.ColumnLettersToIndex("CA");
                var COL_BR = HTKKFile.ColumnLettersToIndex("BR");
                var COL_BS = HTKKFile.ColumnLettersToIndex("BS");
                var COL_BT = HTKKFile.ColumnLettersToIndex("BT");
                var COL_G = HTKKFile.ColumnLettersToIndex("G");
                var COL_BV = HTKKFile.ColumnLettersToIndex("BV");
                var COL_BX = HTKKFile.ColumnLettersToIndex("BX");
                var COL_BW = HTKKFile.ColumnLettersToIndex("BW");

                var COL_BD = HTKKFile.ColumnLettersToIndex("BD");
                var COL_BN = HTKKFile.ColumnLettersToIndex("BN");
                var COL_BO = HTKKFile.ColumnLettersToIndex("BO");
                var COL_BM = HTKKFile.ColumnLettersToIndex("BM");

                var COL_BD_KHBS_2 = HTKKFile.ColumnLettersToIndex("BD");
                var COL_BE_KHBS_2 = HTKKFile.ColumnLettersToIndex("BE");
                var COL_BF_KHBS_2 = HTKKFile.ColumnLettersToIndex("BF");
                var COL_BG_KHBS_2 = HTKKFile.ColumnLettersToIndex("BG");
                var COL_BH_KHBS_2 = HTKKFile.ColumnLettersToIndex("BH");
                var COL_BI_KHBS_2 = HTKKFile.ColumnLettersToIndex("BI");
                var COL_BJ_KHBS_2 = HTKKFile.ColumnLettersToIndex("BJ");
                var COL_BK_KHBS_2 = HTKKFile.ColumnLettersToIndex("BK");
                var COL_BL_KHBS_2 = HTKKFile.ColumnLettersToIndex("BL");

                var COL_BQ = HTKKFile.ColumnLettersToIndex("BQ");
                var COL_CE = HTKKFile.ColumnLettersToIndex("CE");

                // The KHBS sheet is taken to be the last entry of SheetInfos, and the spread sheet
                // at that same position is the one written to.
                var sheetIndex_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                var sfView = winFpSpread.Sheets[sheetIndex_KHBS];
                // These key texts are read once, before any write. The row search and the BL/BF
                // join near the end therefore see the row as it was when the method was entered.
                var column_BF_Key1 = sfView.Cells[row_01_1_KHBS - 1, COL_BF_KHBS_2 - 1].Text.Trim();
                var column_BE_Key1 = sfView.Cells[row_01_1_KHBS - 1, COL_BE_KHBS_2 - 1].Text.Trim();
                var column_BH_Key2 = sfView.Cells[row_01_1_KHBS - 1, COL_BH_KHBS_2 - 1].Text.Trim();
                var column_BG_Key2 = sfView.Cells[row_01_1_KHBS - 1, COL_BG_KHBS_2 - 1].Text.Trim();
                var column_BJ_Key3 = sfView.Cells[row_01_1_KHBS - 1, COL_BJ_KHBS_2 - 1].Text.Trim();
                var column_BI_Key3 = sfView.Cells[row_01_1_KHBS - 1, COL_BI_KHBS_2 - 1].Text.Trim();
                var column_BL_Key4 = sfView.Cells[row_01_1_KHBS - 1, COL_BL_KHBS_2 - 1].Text.Trim();
                var column_BK_Key4 = sfView.Cells[row_01_1_KHBS - 1, COL_BK_KHBS_2 - 1].Text.Trim();
                var column_V = sfView.Cells[row_01_1_KHBS - 1, COL_V - 1].Text.Trim();

                // pxTemp
                var sInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                var sInfo_pxTemp = (sInfo == null) ? WinFnProcess.ReadSheet_LanTruoc(sheetIndex) : null;

                var sfView2 = (sInfo == null) ? null : winFpSpread.Sheets[sheetIndex];
                // The table is chosen by TablePath. The indicator's cell description is the header
                // static cell whose path equals MCTPath.
                var table = (sInfo != null) ? sInfo.Tables.FirstOrDefault(t => t.TablePath == tablePath)
                    : sInfo_pxTemp.Tables.FirstOrDefault(t => t.TablePath == tablePath);

                var cell_info = table == null
                    ? null
                    : table.Header.StaticCells.FirstOrDefault(_ => _.CellTemplate.CellPath == mctPath);

                if (cell_info == null) return;

                // Start row of the table's data template. It is only a fallback row for the
                // cell-type copy below.
                var tableRowIndex = (table == null ? -1 : table.Location.DataLocationTemplateRowStart);
                var rowIndex = -1;

                // The search for a concrete data row runs only when TCTPath names key cells and
                // the source sheet is loaded. Otherwise the tiểu mục code is looked up column-wise
                // instead.
                if (!string.IsNullOrEmpty(tctPath) && table != null && sfView2 != null)
                {
                    #region MCT độc lập

                    var cellPaths = new List<HTKKCMCCellInfo>();
                    // TCTPath may hold several header cell paths joined by "###", and each one
                    // gives a key column. A path with no matching header cell adds null, and
                    // reading its ColIndex then throws into the catch.
                    var paths = GeneralFunctions.SplitString(tctPath, "###");
                    foreach (var path in paths)
                    {
                        var cell_temp = table.Header.StaticCells.FirstOrDefault(_ => _.CellTemplate.CellPath == path);
                        cellPaths.Add(cell_temp);
                    }

                    var keys = new List<int>();
                    foreach (var key in cellPaths)
                    {
                        var _ = key;
                        keys.Add(_.CellTemplate.ColIndex);
                    }

                    // With several key columns, one search matches the BL key text across the key
                    // columns and another matches the V text in the indicator's own column. The
                    // two results are combined, and only when exactly one row remains is it used.
                    // For example, a combined result of {9} gives rowIndex 9, while {} or {5, 9}
                    // leaves rowIndex at -1.
                    if (keys.Count > 1)
                    {
                        var rowIndexsByCompare1 = GeneralFunctions.GetRowIndexInSViewByCompares2(sfView2, table, keys, column_BL_Key4);
                        var rowIndexsByCompare2 = GeneralFunctions.GetRowIndexInSViewByCompare(sfView2, table,
                            cell_info.CellTemplate.ColIndex, column_V);
                        var existCompare = GeneralFunctions.GetValuesExistsCompare(rowIndexsByCompare1, rowIndexsByCompare2);

                        if (existCompare.Count == 1)
                            rowIndex = existCompare[0];
                    }
                    else
                    {
                        // With one key column, the compared text is the first non-empty of BF,
                        // then BJ, falling back to BL even if BL is empty. For example, BF "" and
                        // BJ "X" compares "X". The row is accepted only if exactly one row
                        // matches.
                        if (keys.Count > 0)
                        {
                            var indexs = GeneralFunctions.GetRowIndexInSViewByCompare(sfView2, table, keys[0],
                                !string.IsNullOrEmpty(column_BF_Key1) ? column_BF_Key1
                                : !string.IsNullOrEmpty(column_BJ_Key3) ? column_BJ_Key3 : column_BL_Key4);
                            if (indexs.Count == 1)
                                rowIndex = indexs[0];
                        }
                    }

                    // The code is read from the found data row only when the map entry has a
                    // MaTieuMucPath but no fixed code, and a row was actually found.
                    if (mctTieuMuc != null && string.IsNullOrEmpty(maTieuMuc) && rowIndex >= 0 &&
                        mctTieuMuc.Attributes["MaTieuMucPath"] != null && sfView2 != null && table != null)
                    {
                        maTieuMuc = TimTieuMucDynamicInTable(mctTieuMuc, sfView2, table, rowIndex);
                    }
                    
                    #endregion
                }
                else
                {
                    // tìm tieu muc
                    var indexMCT = this.FindIndexTieuMuc(table, sheetIndex, tablePath, mctPath, ref mctTieuMuc, ref maTieuMuc);

                    // tim ma tieu muc
                    if (string.IsNullOrEmpty(maTieuMuc) && indexMCT >= 0)
                    {
                        // Scans the table's stored rows and keeps the first non-empty value in
                        // that column. If every row is empty there, maTieuMuc ends as the last
                        // row's value.
                        foreach (var row in table.RowsValues)
                        {
                            maTieuMuc = row.RowValue[indexMCT];
                            if (!string.IsNullOrEmpty(maTieuMuc))
                            {
                                break;
                            }
                        }
                    }
                }

                #region Ghi thông tin mới

                // Passes the source sheet index, sheet name and tax type together with columns BS,
                // BT and BV. It runs first, so later writes to any shared column take precedence.
                ThongTinThemChoKHBSMoi(sfView, row_01_1_KHBS, COL_BS, sheetIndex, COL_BT, SheetName, COL_BV, loaiThue);

                // BD lần __
                sfView.Cells[row_01_1_KHBS - 1, COL_BD - 1].Value = loaiChiTieu;
                // Column BN gets "0" when the Manual attribute is missing or blank.
                sfView.Cells[row_01_1_KHBS - 1, COL_BN - 1].Value = string.IsNullOrEmpty(manual) ? "0" : manual;

                // LoaiChiTieu selects which key pair is copied into H and BY: 1 copies BF/BE, 2
                // copies BH/BG, 3 copies BJ/BI, and 4 copies BL/BK. Any other value leaves H and
                // BY as they were.
                if (loaiChiTieu == "1")
                {
                    sfView.Cells[row_01_1_KHBS - 1, COL_H - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BF_KHBS_2 - 1].Value;
                    sfView.Cells[row_01_1_KHBS - 1, COL_BY - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BE_KHBS_2 - 1].Value;
                }
                if (loaiChiTieu == "2")
                {
                    sfView.Cells[row_01_1_KHBS - 1, COL_H - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BH_KHBS_2 - 1].Value;
                    sfView.Cells[row_01_1_KHBS - 1, COL_BY - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BG_KHBS_2 - 1].Value;
                }

                if (loaiChiTieu == "3")
                {
                    sfView.Cells[row_01_1_KHBS - 1, COL_H - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BJ_KHBS_2 - 1].Value;
                    sfView.Cells[row_01_1_KHBS - 1, COL_BY - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BI_KHBS_2 - 1].Value;
                }

                if (loaiChiTieu == "4")
                {
                    // For type 4 the BL value is converted to a trimmed string before it goes into
                    // H, whereas the other types copy the raw cell value.
                    var key = Convert.ToString(sfView.Cells[row_01_1_KHBS - 1, COL_BL_KHBS_2 - 1].Value).Trim();
                    sfView.Cells[row_01_1_KHBS - 1, COL_H - 1].Value = key;
                    sfView.Cells[row_01_1_KHBS - 1, COL_BY - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BK_KHBS_2 - 1].Value;
                }

                // Column P gets the mapping Caption. Column BQ gets a key built from the table
                // path and indicator path.
                sfView.Cells[row_01_1_KHBS - 1, COL_P - 1].Value = Caption;
                sfView.Cells[row_01_1_KHBS - 1, COL_BX - 1].Value = mct;
                sfView.Cells[row_01_1_KHBS - 1, COL_BQ - 1].Value = Functions.FomartKey(tablePath, mctPath);

                // When a data row above index 0 was found on the loaded source sheet, the cell
                // type of that row's indicator cell is copied into column V, and R, V, Z and AD
                // are formatted from it. Otherwise the formatting comes from the header cell
                // description alone.
                if (sfView2 != null && rowIndex > 0)
                {
                    GeneralFunctions.UpsertCellType(sheetIndex_KHBS, row_01_1_KHBS, COL_V,
                        sfView2,
                        rowIndex < 0 ? tableRowIndex : rowIndex, cell_info.CellTemplate.ColIndex);
                    FormatCol4567(sheetIndex_KHBS, row_01_1_KHBS, COL_V, sfView, COL_R, COL_V, COL_Z, COL_AD);
                }
                else
                {
                    GeneralFunctions.FormatCol4567KHBSBySinfoStatic(cell_info, sfView, row_01_1_KHBS, COL_R, COL_V, COL_Z, COL_AD);
                }

                // BR receives the tiểu mục code found above, which may be empty. CE receives
                // NopThua, and BW receives the control type of the indicator cell.
                sfView.Cells[row_01_1_KHBS - 1, COL_BR - 1].Value = maTieuMuc;
                sfView.Cells[row_01_1_KHBS - 1, COL_CE - 1].Value = nopThua;
                sfView.Cells[row_01_1_KHBS - 1, COL_BW - 1].Value = cell_info.Controltype;
                // Column Z is overwritten with BM's value after the formatting step, so Z shows
                // BM's content rather than anything the formatting put there.
                sfView.Cells[row_01_1_KHBS - 1, COL_Z - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BM - 1].Value;

                // For types other than 2 and 4, a non-empty BL key replaces H with BL and BF
                // joined by " - ". This overrides the copy made for types 1 and 3. For example, BL
                // "A" and BF "B" would pass "A", "B" and " - " to FormatKey2.
                if (loaiChiTieu != "4" && loaiChiTieu != "2" && !string.IsNullOrEmpty(column_BL_Key4))
                {
                    sfView.Cells[row_01_1_KHBS - 1, COL_H - 1].Value =
                        GeneralFunctions.FormatKey2(column_BL_Key4, column_BF_Key1, " - ");
                }

                // Add them change cell value if 01/GTGT la hoach toan
                if (!string.IsNullOrEmpty(loaiThue))
                {
                    this.ChangeCellTypeHoachToan(row_01_1_KHBS, COL_V);
                    if (sfView2 != null)
                        this.SetLoaiTienStatic(sfView2, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
                }

                // The row height is set last, after all texts on the row have been written.
                GeneralFunctions.SetRowHeight(sfView, row_01_1_KHBS);
                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        
        /// <summary>
        /// Same flow for an indicator in a sheet-level static cell. A non-empty maTieuMuc from the
        /// caller is used as is, and no lookup replaces it. There is no early return: if no static
        /// cell matches MCTPath, cell_info is null, and the first use of it throws into the catch
        /// after some columns are already written.
        /// </summary>
        public void RevertStaticFromXml_01_1_KHBS(XmlNode mapCt, int row_01_1_KHBS, string maTieuMuc)
        {
            try
            {
                // The same attribute defaults apply as in the header variant: "" for text, -1 for
                // SheetIndex and 0 for NopThua.
                var sheetIndex = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                var SheetName = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();

                var tablePath = mapCt.Attributes["TablePath"] == null ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();

                var mct = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                var mctPath = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                var tctPath = mapCt.Attributes["TCTPath"] == null ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                var maTctPath = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                var loaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                var Caption = mapCt.Attributes["Caption"] == null ? "" : mapCt.Attributes["Caption"].Value.ToString().Trim();

                var dvtPath = mapCt.Attributes["DVTPath"] != null ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "";
                var madvtPath = mapCt.Attributes["MaDVTPath"] != null ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "";
                var loaiChiTieu = mapCt.Attributes["LoaiChiTieu"] != null ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "";
                var manual = mapCt.Attributes["Manual"] != null ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "";

                var nopThua = mapCt.Attributes["NopThua"] != null ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0;

                // tìm tương ứng với tiểu mục
                XmlNode mctTieuMuc = null;

                // The map entry is looked up only when the caller passed no code. Otherwise
                // mctTieuMuc stays null, and both later lookup paths are skipped or receive null.
                if (string.IsNullOrEmpty(maTieuMuc))
                    mctTieuMuc = _mapMctTieuMuc == null ? null : _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(tm =>
                            tm.Attributes["MaChiTieu"] != null && tm.Attributes["MaChiTieu"].Value.Trim() == mapCt.Attributes["MCT"].Value.Trim());
                if (string.IsNullOrEmpty(maTieuMuc) && mctTieuMuc != null && mctTieuMuc.Attributes["MaTieuMuc"] != null)
                    maTieuMuc = mctTieuMuc.Attributes["MaTieuMuc"].Value.Trim();

                var COL_B = HTKKFile.ColumnLettersToIndex("B");
                var COL_H = HTKKFile.ColumnLettersToIndex("H");
                var COL_BY = HTKKFile.ColumnLettersToIndex("BY");
                var COL_P = HTKKFile.ColumnLettersToIndex("P");
                var COL_R = HTKKFile.ColumnLettersToIndex("R");
                var COL_V = HTKKFile.ColumnLettersToIndex("V");
                var COL_Z = HTKKFile.ColumnLettersToIndex("Z");
                var COL_AD = HTKKFile.ColumnLettersToIndex("AD");
                var COL_AH = HTKKFile.ColumnLettersToIndex("AH");
                var COL_CA = HTKKFile.ColumnLettersToIndex("CA");
                var COL_BR = HTKKFile.ColumnLettersToIndex("BR");
                var COL_BS = HTKKFile.ColumnLettersToIndex("BS");
                var COL_BT = HTKKFile.ColumnLettersToIndex("BT");
                var COL_G = HTKKFile.ColumnLettersToIndex("G");
                var COL_BV = HTKKFile.ColumnLettersToIndex("BV");
                var COL_BX = HTKKFile.ColumnLettersToIndex("BX");
                var COL_BW = HTKKFile.ColumnLettersToIndex("BW");

                var COL_BD = HTKKFile.ColumnLettersToIndex("BD");
                var COL_BN = HTKKFile.ColumnLettersToIndex("BN");
                var COL_BO = HTKKFile.ColumnLettersToIndex("BO");
                var COL_BM = HTKKFile.ColumnLettersToIndex("BM");

                var COL_BD_KHBS_2 = HTKKFile.ColumnLettersToIndex("BD");
                var COL_BE_KHBS_2 = HTKKFile.ColumnLettersToIndex("BE");
                var COL_BF_KHBS_2 = HTKKFile.ColumnLettersToIndex("BF");
                var COL_BG_KHBS_2 = HTKKFile.ColumnLettersToIndex("BG");
                var COL_BH_KHBS_2 = HTKKFile.ColumnLettersToIndex("BH");
                var COL_BI_KHBS_2 = HTKKFile.ColumnLettersToIndex("BI");
                var COL_BJ_KHBS_2 = HTKKFile.ColumnLettersToIndex("BJ");
                var COL_BK_KHBS_2 = HTKKFile.ColumnLettersToIndex("BK");
                var COL_BL_KHBS_2 = HTKKFile.ColumnLettersToIndex("BL");

                var COL_BQ = HTKKFile.ColumnLettersToIndex("BQ");
                var COL_CE = HTKKFile.ColumnLettersToIndex("CE");

                // As in the header variant, the row being written sits on the last sheet, and its
                // key texts are read before any write.
                var sheetIndex_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                var sfView = winFpSpread.Sheets[sheetIndex_KHBS];
                var column_BF_Key1 = sfView.Cells[row_01_1_KHBS - 1, COL_BF_KHBS_2 - 1].Text.Trim();
                var column_BE_Key1 = sfView.Cells[row_01_1_KHBS - 1, COL_BE_KHBS_2 - 1].Text.Trim();
                var column_BH_Key2 = sfView.Cells[row_01_1_KHBS - 1, COL_BH_KHBS_2 - 1].Text.Trim();
                var column_BG_Key2 = sfView.Cells[row_01_1_KHBS - 1, COL_BG_KHBS_2 - 1].Text.Trim();
                var column_BJ_Key3 = sfView.Cells[row_01_1_KHBS - 1, COL_BJ_KHBS_2 - 1].Text.Trim();
                var column_BI_Key3 = sfView.Cells[row_01_1_KHBS - 1, COL_BI_KHBS_2 - 1].Text.Trim();
                var column_BL_Key4 = sfView.Cells[row_01_1_KHBS - 1, COL_BL_KHBS_2 - 1].Text.Trim();
                var column_BK_Key4 = sfView.Cells[row_01_1_KHBS - 1, COL_BK_KHBS_2 - 1].Text.Trim();
                var column_V = sfView.Cells[row_01_1_KHBS - 1, COL_V - 1].Text.Trim();

                // pxTemp
                var sInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                // When the source sheet is not loaded, its description comes from
                // ReadSheet_LanTruoc and no spread view is available. When it is loaded,
                // sInfo_pxTemp stays null.
                var sInfo_pxTemp = (sInfo == null) ? WinFnProcess.ReadSheet_LanTruoc(sheetIndex) : null;
                var sfView2 = (sInfo == null) ? null : winFpSpread.Sheets[sheetIndex];

                // The cell is searched in the sheet's own static cells by MCTPath, not inside a
                // table.
                var cell_info =
                    (sInfo != null)
                        ? sInfo.StaticCells.FirstOrDefault(_ => _.CellTemplate.CellPath == mctPath)
                        : sInfo_pxTemp.StaticCells.FirstOrDefault(_ => _.CellTemplate.CellPath == mctPath);

                // tìm tieu muc
                if (sfView2 != null && mctTieuMuc != null && string.IsNullOrEmpty(maTieuMuc) && mctTieuMuc.Attributes["MaTieuMucPath"] != null)
                {
                    maTieuMuc = TimTieuMucStatic(mctTieuMuc, sInfo, sfView2);
                }
                else
                {
                    if (string.IsNullOrEmpty(maTieuMuc)) maTieuMuc = TimTieuMucStaticLanTruoc(mctTieuMuc, sInfo_pxTemp);
                }

                #region Ghi thông tin mới
                // The extra-info columns BS, BT and BV are written first, as in the header
                // variant.
                ThongTinThemChoKHBSMoi(sfView, row_01_1_KHBS, COL_BS, sheetIndex, COL_BT, SheetName, COL_BV, loaiThue);
                // BD lần __
                sfView.Cells[row_01_1_KHBS - 1, COL_BD - 1].Value = loaiChiTieu;
                // BN defaults to "0", and the LoaiChiTieu values 1 to 4 choose the same key pairs
                // for H and BY as in the header variant, with no BL/BF join afterwards.
                sfView.Cells[row_01_1_KHBS - 1, COL_BN - 1].Value = string.IsNullOrEmpty(manual) ? "0" : manual;

                if (loaiChiTieu == "1")
                {
                    sfView.Cells[row_01_1_KHBS - 1, COL_H - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BF_KHBS_2 - 1].Value;
                    sfView.Cells[row_01_1_KHBS - 1, COL_BY - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BE_KHBS_2 - 1].Value;
                }
                if (loaiChiTieu == "2")
                {
                    sfView.Cells[row_01_1_KHBS - 1, COL_H - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BH_KHBS_2 - 1].Value;
                    sfView.Cells[row_01_1_KHBS - 1, COL_BY - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BG_KHBS_2 - 1].Value;
                }

                if (loaiChiTieu == "3")
                {
                    sfView.Cells[row_01_1_KHBS - 1, COL_H - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BJ_KHBS_2 - 1].Value;
                    sfView.Cells[row_01_1_KHBS - 1, COL_BY - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BI_KHBS_2 - 1].Value;
                }

                if (loaiChiTieu == "4")
                {
                    // Unlike the header variant, type 4 copies the raw BL value without converting
                    // or trimming it.
                    sfView.Cells[row_01_1_KHBS - 1, COL_H - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BL_KHBS_2 - 1].Value;
                    sfView.Cells[row_01_1_KHBS - 1, COL_BY - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BK_KHBS_2 - 1].Value;
                }

                // Both P and BX receive the indicator code rather than the Caption. BQ receives
                // the raw MCTPath rather than a combined table key.
                sfView.Cells[row_01_1_KHBS - 1, COL_P - 1].Value = mct;
                sfView.Cells[row_01_1_KHBS - 1, COL_BX - 1].Value = mct;
                sfView.Cells[row_01_1_KHBS - 1, COL_BQ - 1].Value = mctPath;

                // The cell type is copied from the static cell's fixed template position on the
                // loaded sheet. Without a loaded sheet, formatting comes from the cell
                // description.
                if (sfView2 != null)
                {
                    GeneralFunctions.UpsertCellType(sheetIndex_KHBS, row_01_1_KHBS, COL_V, sfView2, cell_info.CellTemplate.RowIndex, cell_info.CellTemplate.ColIndex);
                    FormatCol4567(sheetIndex_KHBS, row_01_1_KHBS, COL_V, sfView, COL_R, COL_V, COL_Z, COL_AD);
                }
                else
                {
                    GeneralFunctions.FormatCol4567KHBSBySinfoStatic(cell_info, sfView, row_01_1_KHBS, COL_R, COL_V, COL_Z, COL_AD);
                }

                sfView.Cells[row_01_1_KHBS - 1, COL_BR - 1].Value = maTieuMuc;
                sfView.Cells[row_01_1_KHBS - 1, COL_CE - 1].Value = nopThua;
                sfView.Cells[row_01_1_KHBS - 1, COL_BW - 1].Value = cell_info.Controltype;
                // Z again takes BM's value after formatting, so that ordering matters here as
                // well.
                sfView.Cells[row_01_1_KHBS - 1, COL_Z - 1].Value = sfView.Cells[row_01_1_KHBS - 1, COL_BM - 1].Value;

                // Add them change cell value if 01/GTGT la hoach toan

                if (!string.IsNullOrEmpty(loaiThue))
                {
                    this.ChangeCellTypeHoachToan(row_01_1_KHBS, COL_V);
                    if (sfView2 != null)
                        this.SetLoaiTienStatic(sfView2, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
                }

                // Sets the row height as the final write.
                GeneralFunctions.SetRowHeight(sfView, row_01_1_KHBS);
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are only logged under this method's name. Columns written before the
                // failure keep their new values.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

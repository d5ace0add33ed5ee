/*
 * Fills, validates and locks cells of the 01/KHBS sheet, which is always taken as the
 * second-to-last entry of both WinSettings.ToKhaiInfo.SheetInfos and winFpSpread.Sheets, so the
 * two lists are indexed in parallel. Tables are picked by name ("KHBS_01_TABLE_2",
 * "KHBS_01_1_TABLE_1") and static cells by path under "PL01_KHBS/Muc_B/Muc_I". Template row and
 * column numbers are treated as 1-based: spreadsheet Cells access subtracts 1, while LockUnLockCol
 * and InsertCombobox receive the unshifted numbers. Validate_01_KHBS runs CheckB_I_PL_01_KHBS and
 * CheckCotHuyenPhanBo_PL_01_KHBS, then colors the sheet tab from the worst result. Every method
 * catches its own exceptions and logs them through HTKKFile.Log instead of rethrowing.
 */
using System;
using System.Globalization;
using System.Data;
using System.Linq;
using System.Collections.Generic;


using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities;
using FarPoint.Win.Spread.CellType;
namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// For each data row of every KHBS_01_TABLE_2 table whose column E is empty, rebuilds E
        /// from the BC and BA texts and writes a prefix into BD. Rows whose E already holds text
        /// are left alone.
        /// </summary>
        public void RevertPhanBo_01_KHBS()
        {
            try
            {
            int colNo = HTKKFile.ColumnLettersToIndex("E");
            int colAx = HTKKFile.ColumnLettersToIndex("BA");
            int colMctPb = HTKKFile.ColumnLettersToIndex("BC"); //BC
            int colPhanBo = HTKKFile.ColumnLettersToIndex("BD"); //BD
            // Count - 2 selects the second-to-last sheet. The same index is used for both the
            // sheet view and its SheetInfo.
            int countSheet = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
            SheetView sView_01_KHBS = winFpSpread.Sheets[countSheet];   // bảng 01/KHBS
            var table2 = WinSettings.ToKhaiInfo.SheetInfos[countSheet].Tables.Where(x => x.TableName == "KHBS_01_TABLE_2");
            foreach (var table in table2)
            {
                // The per-table try lets a failure in one table's rows be logged without skipping
                // the reindex on the next statement or the remaining tables.
                try
                {
                    int rowStartPrint = table.Location.DataLocationTemplateRowStart;
                    for (int j = 0; j < table.RowsValues.Count; j++)
                    {
                        // Data rows start at DataLocationTemplateRowStart. Row j of the table is
                        // Cells row rowStartPrint + j - 1 because Cells is zero-based.
                        var objNo = sView_01_KHBS.Cells[rowStartPrint + j - 1, colNo - 1].Value;
                        var mctPb = sView_01_KHBS.Cells[rowStartPrint + j - 1, colMctPb - 1].Text.ToString().Trim();
                        var maDiaBan = sView_01_KHBS.Cells[rowStartPrint + j - 1, colAx - 1].Text.ToString().Trim();
                        //-----------------------------------------------------
                        //Gán lại giá trị MCT trong đây
                        //----------------------------------------------------- 
                        if (objNo == null || string.IsNullOrEmpty(objNo.ToString().Trim()))
                        {
                            // Both start empty. When the split below yields one part or none,
                            // maQuanHuyenPhuong stays empty, so BD is cleared for that row.
                            string maQuanHuyenPhuong = "";
                            string mct = "";
                            // With more than one part, the first part becomes the BD value, and
                            // mct joins the first part, the BA text and the last part. For
                            // example, parts [p, q, r] with BA text m give the list {p, m, r}
                            // joined by " - ". Middle parts are dropped.
                            var mctSplit = GeneralFunctions.SplitString(mctPb, " - ");
                            if (mctSplit.Count > 1)
                            {
                                maQuanHuyenPhuong = mctSplit[0];
                                mct = GeneralFunctions.ListToString(new List<string>() { maQuanHuyenPhuong, maDiaBan, mctSplit[mctSplit.Count - 1] }, " - ");
                            }else
                                mct = GeneralFunctions.FormatKey2(maDiaBan,mctPb, " - ");                            
                            sView_01_KHBS.Cells[rowStartPrint + j - 1, colNo - 1].Value = mct; // Mã CQT thuế trực định
                            sView_01_KHBS.Cells[rowStartPrint + j - 1, colPhanBo - 1].Value = maQuanHuyenPhuong; // Mã quận huyện
                        }
                    }
                }
                catch (Exception ex)
                {
                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                }

                // Reindexing runs once per table after its rows are processed, even if a row
                // raised an exception that was logged above.
                WinSpreadProcess.fpSpReindexingTableTemplate(sView_01_KHBS, table);
            }
            }
            catch(Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Kiểm tra 01/KHBS
        /// </summary>
        public void Validate_01_KHBS()
        {
            try
            {
                // The whole check runs only for KieuKHBS "3" with LoaiToKhai "B". Otherwise
                // nothing is marked and the tab color is not touched.
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    // The returned array is used with element 1 as the row and element 0 as the
                    // column in every access below.
                    int[] nodeConstant = GeneralFunctions.ArrayCellId("L_8");
                    int countSheet =  WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    SheetView sView = winFpSpread.Sheets[countSheet];                   
                    HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[countSheet];
                    // countErr ends as 0 (no error, white tab), 1 (only the representative cell is
                    // empty, yellow tab) or 2 (any pink error). Only the first check can set 1,
                    // and it runs before any check that sets 2, so a later 2 is never lowered back
                    // to 1.
                    int countErr = 0;
                    XMLMessage xmlMess = new XMLMessage(HTKKFile.MESSAGE_FILE);
                    #region Kiểm tra các ô có trạng thái bắt buộc nhập
                    //Kiểm tra Phần R: Người đại diện theo pháp luật                                                          
                    string errorBatBuocNhap = xmlMess.GetMessage("0596");
                    //Kiểm tra ô Người đại diện theo pháp luật của người nộp thuế
                    var nodObjName = sView.Cells[nodeConstant[1], nodeConstant[0]].Value;
                    // A null value or whitespace-only text both count as empty. The cell is marked
                    // yellow with message "0596"; otherwise its earlier mark is removed.
                    if (nodObjName == null || string.IsNullOrEmpty(nodObjName.ToString().Trim()))
                    {
                        HTKKFile.SetNodeBackGroundYellow(sView, nodeConstant[1], nodeConstant[0], errorBatBuocNhap);
                        countErr = 1;
                    }
                    else
                        HTKKFile.RemoveValidate(sView, nodeConstant[1], nodeConstant[0], false);
                    // Returns true when any Part B cell was marked pink as required. That raises
                    // countErr to 2 even if the representative cell was only yellow.
                    bool hasErrChecked = CheckB_I_PL_01_KHBS(sView, sInfo, errorBatBuocNhap);
                    if(hasErrChecked)
                        countErr = 2;
                    #endregion Kiểm tra các ô có trạng thái bắt buộc nhập
                    #region Kiểm tra flow
                    //Kiểm ngày ct2 <= ngày ct 3
                    string errorFlow = xmlMess.GetMessage("0632");
                    // Both date cells are found by path in the sheet's static cells, and their
                    // template indices are shifted by 1 for Cells access.
                    var cellNgayCT2 = sInfo.StaticCells.FirstOrDefault(x=>x.Path== "PL01_KHBS/Muc_B/Muc_I/ct_2_ngay");
                    var cellNgayCT3 = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_3_ngay");
                    var strCT2 = sView.Cells[cellNgayCT2.CellTemplate.RowIndex - 1, cellNgayCT2.CellTemplate.ColIndex - 1].Text.Trim();
                    var strCT3 = sView.Cells[cellNgayCT3.CellTemplate.RowIndex - 1, cellNgayCT3.CellTemplate.ColIndex - 1].Text.Trim();
                    // The order check runs only when both dates are filled. Leaving either date
                    // blank skips it.
                    if (!string.IsNullOrEmpty(strCT2) && !string.IsNullOrEmpty(strCT3) )
                    {
                        // ngayCT1 holds the ct_2 date and ngayCT2 the ct_3 date. Text that does
                        // not match "dd/MM/yyyy" makes ParseExact throw, and the outer catch logs
                        // it, so the later PL01 check and tab coloring are skipped.
                        DateTime ngayCT1 = DateTime.ParseExact(strCT2, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                        DateTime ngayCT2 = DateTime.ParseExact(strCT3, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                        // A positive Compare means the ct_2 date is later than the ct_3 date. Only
                        // the ct_3 cell is marked pink. Equal dates pass.
                        if (DateTime.Compare(ngayCT1, ngayCT2) > 0)
                        {
                            HTKKFile.SetNodeBackGroundPink(sView, cellNgayCT3.CellTemplate.RowIndex - 1, cellNgayCT3.CellTemplate.ColIndex - 1, errorFlow, 0);
                            countErr = 2;
                        }
                    }                 
                    #endregion Kiểm tra Flow
                    #region Kiểm tra PL01-KHBS
                    // This check takes the _mapMct field. Its outcome does not change countErr, so
                    // it has no effect on the tab color chosen below.
                    CheckCotHuyenPhanBo_PL_01_KHBS(sView, _mapMct);
                    #endregion Kiểm tra PL01-KHBS
                    if (countErr == 2)
                        winFpSpread.TabStrip[countSheet].BackColor = Color.Pink;
                    else if (countErr == 1)
                        winFpSpread.TabStrip[countSheet].BackColor = Color.Yellow;
                    else
                        winFpSpread.TabStrip[countSheet].BackColor = Color.White;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Finds tables whose checked cells in the first data row still hold their defaults, then
        /// resets or deletes them. A table of any name other than the two handled below never
        /// passes the position test, so its count stays 0 and it is always treated as unchanged.
        /// </summary>
        public void RemoveTableF7IfNull(SheetView sView, HTKKCMCSheetInfo sInfo, List<HTKKCMCTableInfo> tables)
        {
            try
            {
            // This is a substring test on the comma-joined text. A MenuID such as "C7" matches and
            // the method returns before touching any table.
            if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                return;
            var index = new List<int>();
            // These instances are used only to compare runtime types against each cell's CellType.
            var numberCellType = new NumberCellType();
            var currencyCellType = new CurrencyCellType();
            for (var i = 0; i < tables.Count; i++)
            {
                // j counts cells that differ from their default. It is reset for each table, and a
                // table with j still 0 is queued for removal.
                var j = 0;
                try
                {
                    var rowStartPrint = tables[i].Location.DataLocationTemplateRowStart;
                    for (var k = 0; k < tables[i].RowsInfo.Cells.Count; k++)
                    {
                        try
                        {
                            var cell = tables[i].RowsInfo.Cells[k];
                            if (cell == null)
                                continue;
                            // && binds tighter than ||, so the test is (KHBS_01_1_TABLE_1 and k in
                            // 1..7) or (KHBS_01_TABLE_2 and k in 1..11). Position 0 is never
                            // inspected.
                            if (tables[i].TableName == "KHBS_01_1_TABLE_1" && k >= 1 && k <= 7 || tables[i].TableName == "KHBS_01_TABLE_2" && k >= 1 && k <= 11)
                            {
                                // Only the first data row (rowStartPrint - 1) is read, whatever
                                // the number of rows in the table.
                                var typeCell = sView.Cells[rowStartPrint - 1, cell.CellTemplate.ColIndex - 1].CellType;
                                var valueCell = sView.Cells[rowStartPrint - 1, cell.CellTemplate.ColIndex - 1].Value;
                                if (typeCell != null && typeCell.GetType() == numberCellType.GetType() || typeCell != null && typeCell.GetType() == currencyCellType.GetType())
                                {
                                    if (string.IsNullOrEmpty(cell.DefaultValue) && (valueCell == null || (!string.IsNullOrEmpty(valueCell.ToString()) && Convert.ToDouble(valueCell) == 0)))
                                        continue;
                                    // With a default, the value counts as changed when it differs
                                    // numerically: default "5" with value 5 is unchanged, value 7
                                    // adds 1 to j. Without a default, any non-zero value counts.
                                    if (!string.IsNullOrEmpty(cell.DefaultValue) && Convert.ToDouble(valueCell) != Convert.ToDouble(cell.DefaultValue) || string.IsNullOrEmpty(cell.DefaultValue) && Convert.ToDouble(valueCell) != 0)
                                        j++;
                                }
                                else
                                {
                                    // Other cell types compare the value's string form with
                                    // DefaultValue. A null value never counts as changed.
                                    if (valueCell != null && valueCell.ToString() != cell.DefaultValue)
                                        j++;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                }
                if (j == 0)
                    index.Add(i);
            }
            if (index.Count == 0)
                return;
            // Removal walks the queued indices from last to first, so deleting a later table does
            // not shift the positions of earlier ones still to be handled.
            for (var i = index.Count - 1; i >= 0; i--)
            {
                int index1 = index[i];
                HTKKCMCTableInfo table1 = tables[index1];
                // The first table (list position 0, TableID "1") is reset to defaults instead of
                // deleted when the sheet holds exactly 2 tables (for KHBS_01_1_TABLE_1) or exactly
                // 4 (for KHBS_01_TABLE_2). This keeps that instance on the sheet.
                if (index1 == 0 && table1.TableID == "1" && (tables[index1].TableName == "KHBS_01_1_TABLE_1" && sInfo.Tables.Count == 2 || tables[index1].TableName == "KHBS_01_TABLE_2" && sInfo.Tables.Count == 4))
                {
                    RemoveAllValueToDefault(sView, table1);
                }
                else
                {
                    // For KHBS_01_TABLE_2 the index given to DeleteTableF8 is one past the list
                    // position, for example 2 becomes 3. KHBS_01_1_TABLE_1 keeps its position. The
                    // table's template start row is passed zero-based.
                    index1 = tables[index[i]].TableName == "KHBS_01_1_TABLE_1" ? index1 : index1 + 1;
                    int rowStartPrint = tables[index[i]].Location.TableTemplateRowStart;
                    GeneralFunctions.DeleteTableF8(sView, sInfo, index1, rowStartPrint - 1, 0, true);
                }
            }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Writes each column's DefaultValue into the first data row, but only when the table has
        /// at least one value row. Then it writes every header static cell's DefaultValue, whatever
        /// the row count.
        /// </summary>
        public void RemoveAllValueToDefault(SheetView sView, HTKKCMCTableInfo table)
        {
            try
            {
                if (table.RowsValues.Count > 0)
                {
                    var rowStartPrint = table.Location.DataLocationTemplateRowStart;
                    foreach (HTKKCMCTableCellInfo o in table.RowsInfo.Cells)
                    {
                        sView.Cells[rowStartPrint - 1, o.CellTemplate.ColIndex - 1].Value = o.DefaultValue;
                    }
                }
                foreach (HTKKCMCCellInfo o in table.Header.StaticCells)
                {
                    sView.Cells[o.CellTemplate.RowIndex - 1, o.CellTemplate.ColIndex - 1].Value = o.DefaultValue;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Makes three passes over static cells whose template row lies between the rows of the
        /// ct_1 and ct_3_ngay cells, inclusive and regardless of column: clear marks, detect any
        /// edit, then mark empty cells pink. Returns true when at least one cell was marked.
        /// </summary>
        public bool CheckB_I_PL_01_KHBS(SheetView sView, HTKKCMCSheetInfo sInfo, string errorBatBuocNhap)
        {
            bool hasErrChecked = false;
            try
            {
            var cell16 = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_1");
            var cell22 = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_3_ngay");
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
            {
                var curCell = cell;
                if (curCell.CellTemplate.RowIndex >= cell16.CellTemplate.RowIndex && curCell.CellTemplate.RowIndex <= cell22.CellTemplate.RowIndex)
                {
                    // Clearing first makes sure that marks left from an earlier run disappear when
                    // the section is no longer edited.
                    HTKKFile.RemoveValidate(sView, curCell.CellTemplate.RowIndex - 1, curCell.CellTemplate.ColIndex - 1, false);
                }
            }
            bool edited = false;
            //kiểm xem phần B có bị sửa hay không
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
            {
                var curCell = cell;
                if (curCell.CellTemplate.RowIndex >= cell16.CellTemplate.RowIndex && curCell.CellTemplate.RowIndex <= cell22.CellTemplate.RowIndex)
                {
                    var node = sView.Cells[curCell.CellTemplate.RowIndex - 1, curCell.CellTemplate.ColIndex - 1];
                    if (curCell.Controltype == "16")
                    {
                        // With no default, a value of 0 or blank is unchanged and any other number
                        // is an edit. With default "5", only a value other than 5 is an edit.
                        if (curCell != null && ((!string.IsNullOrEmpty(curCell.DefaultValue) && Convert.ToDouble(node.Value) != Convert.ToDouble(curCell.DefaultValue)) || (string.IsNullOrEmpty(curCell.DefaultValue) && Convert.ToDouble(node.Value) != 0)))
                        {
                            edited = true;
                            // The first edited cell is enough. The loop stops there and the
                            // remaining cells are not inspected.
                            break;
                        }
                    }
                    else if (curCell.Controltype != "16")
                    {
                        if (curCell != null && node.Text.Trim() != curCell.DefaultValue)
                        {
                            edited = true;
                            break;
                        }
                    }
                }
            }
            // Runs only when an edit was found. If the section is untouched, every cell stays
            // cleared and the method returns false.
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
            {
                var curCell = cell;
                //kiểm xem phần B có bị sửa hay không thì bắt buộc I, 3 mới validate
                if (edited)
                {
                    if (curCell.CellTemplate.RowIndex >= cell16.CellTemplate.RowIndex && curCell.CellTemplate.RowIndex <= cell22.CellTemplate.RowIndex)
                    {
                        var node = sView.Cells[curCell.CellTemplate.RowIndex - 1, curCell.CellTemplate.ColIndex - 1];
                        if (curCell.Controltype == "16")
                        {
                            // A numeric cell holding 0, or blank (converted to 0), is marked pink
                            // with the required-input message.
                            if (curCell != null && Convert.ToDouble(node.Value) == 0)
                            {
                                HTKKFile.SetNodeBackGroundPink(sView, curCell.CellTemplate.RowIndex - 1, curCell.CellTemplate.ColIndex - 1, errorBatBuocNhap, 0);
                                hasErrChecked = true;
                            }
                        }
                        else if (curCell.Controltype != "16")
                        {
                            // Non-numeric cells are required when their trimmed text is empty.
                            if (curCell != null && string.IsNullOrEmpty(node.Text.Trim()))
                            {
                                HTKKFile.SetNodeBackGroundPink(sView, curCell.CellTemplate.RowIndex - 1, curCell.CellTemplate.ColIndex - 1, errorBatBuocNhap, 0);
                                hasErrChecked = true;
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
            return hasErrChecked;           
        }

        public void SuaCotHuyenPhanBo_PL_01_KHBS(SheetView sView_01_KHBS, XmlNode mapCt)
        {
            try
            {
                // The SuaPhanBo attribute is read from the _mapMct field; a missing node or
                // attribute gives "" and the method does nothing.
                string suaPhanBo = _mapMct != null && _mapMct.Attributes["SuaPhanBo"] != null ? _mapMct.Attributes["SuaPhanBo"].Value : "";
                if (suaPhanBo == "1" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    int colTyLePb = HTKKFile.ColumnLettersToIndex("P");
                    // The same substring test on MenuID picks the district column (V or T) and the
                    // column its current code is read from (BE or AP).
                    int colMaQuanHuyen = HTKKFile.ColumnLettersToIndex(("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID)) ? "V" : "T");
                    int colMaQuanHuyen_Get = HTKKFile.ColumnLettersToIndex(("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID)) ? "BE" : "AP");
                    int colMaTinh = HTKKFile.ColumnLettersToIndex("AO");
                    int colDiaPhuongHT = HTKKFile.ColumnLettersToIndex("AQ");
                    int countSheet = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[countSheet];
                    var table02 = WinSettings.ToKhaiInfo.SheetInfos[countSheet].Tables.Where(x => x.TableName == "KHBS_01_TABLE_2");
                    foreach (var table02Obj in table02)
                    {
                        int rowStartPrint02 = table02Obj.Location.DataLocationTemplateRowStart;
                        for (int j = 0; j < table02Obj.RowsValues.Count; j++)
                        {
                            #region Kiểm tra 12 chỉ tiêu
                            //removeValidateError
                            HTKKFile.RemoveValidate(sView_01_KHBS, rowStartPrint02 + j - 1, colTyLePb - 1, false);
                            HTKKFile.RemoveValidate(sView_01_KHBS, rowStartPrint02 + j - 1, colMaQuanHuyen - 1, false);
                            var objMaTinh = sView_01_KHBS.Cells[rowStartPrint02 + j - 1, colDiaPhuongHT - 1].Text.Trim();
                            var objMaQuanHuyen = sView_01_KHBS.Cells[rowStartPrint02 + j - 1, colMaQuanHuyen_Get - 1].Text.Trim();
                            // Rows whose AQ text is exactly "82500" pass false, false for both
                            // columns, and the district code and AO are not consulted.
                            if (objMaTinh == "82500")
                            {
                                // LockUnLockCol and InsertCombobox take the table row
                                // rowStartPrint02 + j without the -1 used for Cells access.
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colTyLePb, false, false);
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colMaQuanHuyen, false, false);
                            }
                            else
                            {
                                // An empty district code or "0" counts as no district chosen. AO
                                // then decides whether to offer a list.
                                if (string.IsNullOrEmpty(objMaQuanHuyen) || objMaQuanHuyen == "0")
                                {
                                    var maTinh = sView_01_KHBS.Cells[rowStartPrint02 + j - 1, colMaTinh - 1].Text.Trim();
                                    if (!string.IsNullOrEmpty(maTinh) && maTinh != "0")
                                    {
                                        // The list holds the dicQuanHuyen entries whose key starts
                                        // with the AO text. For example, AO "01" keeps keys such
                                        // as "0101" and drops "0201". When no key matches, neither
                                        // column is changed for that row.
                                        var dicHuyenPhuong = HTKKWinDictionaryDiaDanh.dicQuanHuyen.Where(x => x.Key.StartsWith(maTinh)).ToDictionary(x => x.Key, x => x.Value);
                                        if (dicHuyenPhuong != null && dicHuyenPhuong.Count() > 0)
                                        {
                                            GeneralFunctions.InsertCombobox(sView_01_KHBS, rowStartPrint02 + j, colMaQuanHuyen, dicHuyenPhuong, false);
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colTyLePb, true, false);
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colMaQuanHuyen, false, false);
                                        }
                                    }
                                    else
                                    {
                                        //cột ty lệ của mã tỉnh phải khác rỗng
                                        if (!string.IsNullOrEmpty(objMaTinh))
                                        {
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colTyLePb, false, false);
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colMaQuanHuyen, false, false);
                                        }
                                        else
                                        {
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colTyLePb, true, true);
                                            GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colMaQuanHuyen, true, true);
                                        }
                                    }
                                }
                                else
                                {
                                    // With a district already chosen, the list holds keys starting
                                    // with the AO text plus the key "DA_NUOC". An empty AO text
                                    // matches every key, because StartsWith("") is true.
                                    var dicHuyenPhuong = HTKKWinDictionaryDiaDanh.dicQuanHuyen.Where(x => x.Key.StartsWith(sView_01_KHBS.Cells[rowStartPrint02 + j - 1, colMaTinh - 1].Text.Trim()) || x.Key == "DA_NUOC").ToDictionary(x => x.Key, x => x.Value);
                                    GeneralFunctions.InsertCombobox(sView_01_KHBS, rowStartPrint02 + j, colMaQuanHuyen, dicHuyenPhuong, false);
                                    GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colTyLePb, true, false);
                                    GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, colMaQuanHuyen, true, false);
                                }
                            }
                            #endregion Kiểm tra 12 chỉ tiêu
                        }
                    }
                }    
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        ///Xử lý khóa mở cột huyện phân bổ PL_01 KHBS
        /// </summary>
        public void SuaCot7PhanBo_PL_01_KHBS(SheetView sView_01_KHBS, XmlNode mapCt)
        {
            try
            {
                string suaPhanBo = _mapMct != null && _mapMct.Attributes["SuaPhanBo"] != null ? _mapMct.Attributes["SuaPhanBo"].Value : "";
                if (suaPhanBo == "1" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    int colTyLePb = HTKKFile.ColumnLettersToIndex("P");
                    int col7 = HTKKFile.ColumnLettersToIndex("AF");
                    int countSheet = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[countSheet];  
                    var table02 = sInfo.Tables.Where(x => x.TableName == "KHBS_01_TABLE_2");
                    #region Tắt - mở combobox
                    foreach (var table02Obj in table02)
                    {
                        int rowStartPrint02 = table02Obj.Location.DataLocationTemplateRowStart;
                        for (int j = 0; j < table02Obj.RowsValues.Count; j++)
                        {
                            // Only whitespace-trimmed emptiness is tested. Any text in P,
                            // including "0", takes the second branch.
                            var tyLe = sView_01_KHBS.Cells[rowStartPrint02 + j - 1, colTyLePb - 1].Text.Trim();
                            if (string.IsNullOrEmpty(tyLe))
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, col7, true, false);
                            else
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, rowStartPrint02 + j, col7, false, false);
                        }
                    }
                    #endregion Kiem tra mo hay tat combobox
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }   
    }
}

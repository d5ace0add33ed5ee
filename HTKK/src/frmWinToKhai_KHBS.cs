/*
 * Fills a supplementary-declaration detail table from the sheet being adjusted. It compares that
 * sheet as it now stands in winFpSpread with the same sheet as parsed from the previous filing by
 * WinFnProcess.ReadSheet_LanTruoc. Each header group is keyed by its code, an optional tax number
 * and four location and authority codes. The first pass walks the current groups and writes a row
 * with the change in amount wherever it differs from the previous filing. The second pass walks
 * the previous groups whose key is not yet in the target and writes their negated amount, unless
 * the current sheet repeats it. The target table is then reindexed.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Excel;
using Ionic.Zip;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;
namespace HTKK
{
    public partial class frmWinToKhai : System.Windows.Forms.Form
    {
        #region Nhóm xử lý Tờ khai bổ sung
        //01 KHBS
        private void CollectionDetailSoThuePhaiNopTungTinhHeader_01_KHBS(XmlNode mapCt, int sheetIndexToDieuChinh, int toTableIndex)
        {
            // Any exception that reaches the outer catch is logged and ends the method. Rows
            // already written stay in place, and the reindexing at the end is skipped.
            try
            {
                // The target table is on the second-to-last sheet, so with 5 sheets sheetIndex is
                // 3. sheetInfo is handed to InsertTableRow below.
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                ICellType mergedColType = null;
                // Column letters become positions that are used one-based, because every cell
                // access subtracts 1. The same positions serve both the duplicate-key check and
                // the writes below, so changing a letter changes both the key a row is matched on
                // and where its value lands.
                int mst = HTKKFile.ColumnLettersToIndex("B");
                int maTenTieuMuc = HTKKFile.ColumnLettersToIndex("E");
                int maMuc = HTKKFile.ColumnLettersToIndex("M");
                int maChuongKB = HTKKFile.ColumnLettersToIndex("BA");
                int maChuong = HTKKFile.ColumnLettersToIndex("BB");
                int maChuongMoi = HTKKFile.ColumnLettersToIndex("BC");
                int maTieuMuc = HTKKFile.ColumnLettersToIndex("P");
                int sotienGiamMienGiam = HTKKFile.ColumnLettersToIndex("AO");
                // The MenuID test is a substring search in the comma-separated string. For MenuID
                // N8 the two columns are V and BE, and for any MenuID not found they are T and AP.
                int mctDieuChinhLanNay = HTKKFile.ColumnLettersToIndex("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? "V" : "T");
                int soTienGiamDuongLanNay = HTKKFile.ColumnLettersToIndex("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? "BE" : "AP");
                int moTaThueGTGT = HTKKFile.ColumnLettersToIndex("X");
                int tienThueGTGT = HTKKFile.ColumnLettersToIndex("AQ");
                int toKhaiCu = HTKKFile.ColumnLettersToIndex("AB");
                int lanTruoc = HTKKFile.ColumnLettersToIndex("AR");
                int thueGTGT = HTKKFile.ColumnLettersToIndex("AF");
                int ma = HTKKFile.ColumnLettersToIndex("AU");
                int tenLoai = HTKKFile.ColumnLettersToIndex("AU");
                int tenLoaiPath = HTKKFile.ColumnLettersToIndex("AV");
                int chuTruongMienGiamPath = HTKKFile.ColumnLettersToIndex("AW");

                // A missing SheetIndex attribute yields -1, so for any nonnegative
                // sheetIndexToDieuChinh the check below returns at once.
                int sheetIndex_To_Khai_Cu = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);

                // Each optional attribute falls back to an empty string. An empty path still takes
                // part in the header lookups below, and string.Contains with an empty argument is
                // true, so such a lookup picks the first static cell.
                string sheetName_To_Khai_Cu = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string tablePath_To_Khai_Cu = mapCt.Attributes["TablePath"] == null ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                string ma_Muc_To_Khai_Cu = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string ma_Muc_Path = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string ma_Tieu_Muc_Path = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string mst_Path = mapCt.Attributes["MSTPath"] == null ? "" : mapCt.Attributes["MSTPath"].Value.ToString().Trim();
                string tenTinhPath = mapCt.Attributes["TenTinhPath"] == null ? "" : mapCt.Attributes["TenTinhPath"].Value.ToString().Trim();
                string maTinhPath = mapCt.Attributes["MaTinhPath"] == null ? "" : mapCt.Attributes["MaTinhPath"].Value.ToString().Trim();
                string tenHuyenPath = mapCt.Attributes["TenHuyenPath"] == null ? "" : mapCt.Attributes["TenHuyenPath"].Value.ToString().Trim();
                string maHuyenPath = mapCt.Attributes["MaHuyenPath"] == null ? "" : mapCt.Attributes["MaHuyenPath"].Value.ToString().Trim();
                string tenCQTCapCucPath = mapCt.Attributes["TenCQTCapCucPath"] == null ? "" : mapCt.Attributes["TenCQTCapCucPath"].Value.ToString().Trim();
                string maCQTCapCucPath = mapCt.Attributes["MaCQTCapCucPath"] == null ? "" : mapCt.Attributes["MaCQTCapCucPath"].Value.ToString().Trim();
                string tenCQTChiCucPath = mapCt.Attributes["TenCQTChiCucPath"] == null ? "" : mapCt.Attributes["TenCQTChiCucPath"].Value.ToString().Trim();
                string maCQTChiCucPath = mapCt.Attributes["MaCQTChiCucPath"] == null ? "" : mapCt.Attributes["MaCQTChiCucPath"].Value.ToString().Trim();
                string loaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();

                // Work is done only when the mapping's SheetIndex is the sheet being adjusted and
                // that sheet has a SheetInfo.
                if (sheetIndex_To_Khai_Cu != sheetIndexToDieuChinh || WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_To_Khai_Cu] == null)
                    return;

                #region Đọc file tờ khai cũ
                //Đọc file tờ khai cũ
                HTKKCMCSheetInfo sheetInfo_To_Khai_Cu = WinFnProcess.ReadSheet_LanTruoc(sheetIndex_To_Khai_Cu);
                // When no previous sheet can be read, the list stays empty and the whole second
                // pass is skipped by its Count check.
                List<HTKKCMCTableInfo> tableInfos_To_Khai_Cu = null;
                if (sheetInfo_To_Khai_Cu != null)
                    tableInfos_To_Khai_Cu = sheetInfo_To_Khai_Cu.Tables.Where(f => f.TablePath == tablePath_To_Khai_Cu).ToList();
                else
                    tableInfos_To_Khai_Cu = new List<HTKKCMCTableInfo>();
                #endregion

                SheetView sheetView = this.winFpSpread.Sheets[sheetIndex];
                HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[toTableIndex];
                // dataLocationRowIndex is treated as one-based. The first data row is zero-based
                // row dataLocationRowIndex - 1 when currentRowCount is 0.
                int dataLocationRowIndex = tableInfo.Location.DataLocationTemplateRowStart;
                #region Chi tiết tờ khai cũ
                // sheetView_To_Khai_Cu and tableInfos describe the adjusted sheet as it is now in
                // the form. sheetInfo_To_Khai_Cu above holds the previous filing.
                SheetView sheetView_To_Khai_Cu = this.winFpSpread.Sheets[sheetIndex_To_Khai_Cu];
                List<HTKKCMCTableInfo> tableInfos = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_To_Khai_Cu].Tables;
                // New rows are written at zero-based row dataLocationRowIndex + currentRowCount -
                // 1. With dataLocationRowIndex 12 and one existing row, the count starts at 0 and
                // the first row fills row 11 without an insert. The next row, at count 1, inserts
                // and fills row 12.
                int currentRowCount = tableInfo.RowsValues.Count-1;
                // First pass: each table of the current sheet is one header group that may yield
                // one target row or add to an existing one.
                foreach (HTKKCMCTableInfo tableInfo_To_Khai_Cu in tableInfos)
                {
                    // A failure inside one group is logged and the loop continues with the next
                    // group. Examples are a header cell that is not found and then dereferenced,
                    // or an amount that cannot be parsed.
                    try
                    {
                        // Header cells are found by TablePath containment, and the first match
                        // wins. The FindIndex calls repeat the same search to get positions.
                        HTKKCMCCellInfo cellMCTToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(ma_Muc_Path));
                        int toTableMCT_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(ma_Muc_Path));
                        // The tax-number cell is optional. Without MSTPath it stays null and the
                        // key below is built without it.
                        HTKKCMCCellInfo cellMSTToKhaiDieuChinh = string.IsNullOrEmpty(mst_Path) == false ? tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(mst_Path)) : null;
                        int toTableMST_STickL_Index = string.IsNullOrEmpty(mst_Path) == false ? tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(mst_Path)) : -1;
                        HTKKCMCCellInfo cellTieuMucToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(ma_Tieu_Muc_Path));
                        int toTableMTC_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(ma_Tieu_Muc_Path));

                        HTKKCMCCellInfo cellTenTinhToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(tenTinhPath));
                        int toTableTenTinh_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(tenTinhPath));
                        HTKKCMCCellInfo cellMaTinhToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(maTinhPath));
                        int toTableMaTinh_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(maTinhPath));

                        HTKKCMCCellInfo cellTenHuyenToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(tenHuyenPath));
                        int toTableTenHuyen_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(tenHuyenPath));
                        HTKKCMCCellInfo cellMaHuyenToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(maHuyenPath));
                        int toTableMaHuyen_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(maHuyenPath));

                        HTKKCMCCellInfo cellTenCQTCapCucToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(tenCQTCapCucPath));
                        int toTableTenCQTCapCuc_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(tenCQTCapCucPath));
                        HTKKCMCCellInfo cellMaCQTCapCucToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(maCQTCapCucPath));
                        int toTableMaCQTCapCuc_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(maCQTCapCucPath));
                        HTKKCMCCellInfo cellTenCQTChiCucToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(tenCQTChiCucPath));
                        int toTableTenCQTChiCuc_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(tenCQTChiCucPath));
                        HTKKCMCCellInfo cellMaCQTChiCucToKhaiDieuChinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(maCQTChiCucPath));
                        int toTableMaCQTChiCuc_STickL_Index = tableInfo_To_Khai_Cu.Header.StaticCells.FindIndex(f => f.TablePath.Contains(maCQTChiCucPath));

                        // A group with no amount cell contributes nothing to this table.
                        if (cellMCTToKhaiDieuChinh == null)
                        {
                            continue;
                        }
                        ICellType cellTypeForNewCell = sheetView.Cells[0, 0].CellType;
                        List<int> colIndexs = new List<int>();
                        colIndexs.Add(cellTieuMucToKhaiDieuChinh.CellTemplate.ColIndex);
                        if (cellMSTToKhaiDieuChinh != null)
                            colIndexs.Add(cellMSTToKhaiDieuChinh.CellTemplate.ColIndex);
                        colIndexs.Add(cellMaTinhToKhaiDieuChinh.CellTemplate.ColIndex);
                        colIndexs.Add(cellMaHuyenToKhaiDieuChinh.CellTemplate.ColIndex);
                        colIndexs.Add(cellMaCQTCapCucToKhaiDieuChinh.CellTemplate.ColIndex);
                        colIndexs.Add(cellMaCQTChiCucToKhaiDieuChinh.CellTemplate.ColIndex);
                        if (sheetView_To_Khai_Cu != null)
                        {
                            // Cell templates are one-based, hence the -1 on both row and column.
                            // The code read here both selects the name and leads the matching key.
                            string ma_Muc_Dieu_Chinh = cellTieuMucToKhaiDieuChinh != null ? Convert.ToString(sheetView_To_Khai_Cu.Cells[cellTieuMucToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellTieuMucToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value) : "";

                            string ten_Tieu_Muc_Dieu_Chinh = GetTenTieuMucTuMa(ma_Muc_Dieu_Chinh);

                            // Only a code with a known name produces a first-pass row. An unknown
                            // code drops the group here, though the second pass may still write a
                            // reversal for it from the previous filing.
                            if (ten_Tieu_Muc_Dieu_Chinh != null && !string.IsNullOrEmpty(ten_Tieu_Muc_Dieu_Chinh.ToString()))
                            {
                                double mctDieuChinhLanTruoc = Convert.ToDouble(sheetView_To_Khai_Cu.Cells[cellMCTToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value);
                                object mst_Dieu_Chinh = cellMSTToKhaiDieuChinh != null ? sheetView_To_Khai_Cu.Cells[cellMSTToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMSTToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value : null;
                                object ten_Tinh = sheetView_To_Khai_Cu.Cells[cellTenTinhToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellTenTinhToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;
                                object ten_Huyen = sheetView_To_Khai_Cu.Cells[cellTenHuyenToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellTenHuyenToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;
                                object ten_CQT_Cap_Cuc = sheetView_To_Khai_Cu.Cells[cellTenCQTCapCucToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellTenCQTCapCucToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;
                                object ten_CQT_Chi_Cuc = sheetView_To_Khai_Cu.Cells[cellTenCQTChiCucToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellTenCQTChiCucToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;
                                object ma_Tinh = sheetView_To_Khai_Cu.Cells[cellMaTinhToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMaTinhToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;
                                object ma_Huyen = sheetView_To_Khai_Cu.Cells[cellMaHuyenToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMaHuyenToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;
                                object ma_CQT_Cap_Cuc = sheetView_To_Khai_Cu.Cells[cellMaCQTCapCucToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMaCQTCapCucToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;
                                object ma_CQT_Chi_Cuc = sheetView_To_Khai_Cu.Cells[cellMaCQTChiCucToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMaCQTChiCucToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;

                                // A group missing any of the four names is skipped. Missing codes,
                                // by contrast, are written as empty strings.
                                if (ten_Tinh == null || ten_Huyen == null || ten_CQT_Cap_Cuc == null || ten_CQT_Chi_Cuc == null)
                                {
                                    continue;
                                }

                                // colDest, mapping_Paths and values are parallel lists. Position i
                                // holds the target column, the header path and the code to match.
                                // The tax number is added to all three lists or to none, which
                                // keeps them aligned.
                                List<int> colDest = new List<int>();
                                colDest.Add(maChuongKB);
                                if (mst_Dieu_Chinh != null)
                                    colDest.Add(maMuc);
                                colDest.Add(sotienGiamMienGiam);
                                colDest.Add(soTienGiamDuongLanNay);
                                colDest.Add(tienThueGTGT);
                                colDest.Add(lanTruoc);

                                List<string> mapping_Paths = new List<string>();
                                mapping_Paths.Add(ma_Tieu_Muc_Path);
                                if (mst_Dieu_Chinh != null)
                                    mapping_Paths.Add(mst_Path);
                                mapping_Paths.Add(maTinhPath);
                                mapping_Paths.Add(maHuyenPath);
                                mapping_Paths.Add(maCQTCapCucPath);
                                mapping_Paths.Add(maCQTChiCucPath);

                                List<string> values = new List<string>();
                                values.Add(ma_Muc_Dieu_Chinh == null ? "" : ma_Muc_Dieu_Chinh.ToString());
                                if (mst_Dieu_Chinh != null)
                                    values.Add(mst_Dieu_Chinh.ToString());
                                values.Add(ma_Tinh == null ? "" : ma_Tinh.ToString());
                                values.Add(ma_Huyen == null ? "" : ma_Huyen.ToString());
                                values.Add(ma_CQT_Cap_Cuc == null ? "" : ma_CQT_Cap_Cuc.ToString());
                                values.Add(ma_CQT_Chi_Cuc == null ? "" : ma_CQT_Chi_Cuc.ToString());

                                // Finds the group in the previous filing whose header carries the
                                // same key. Its amount cell is the one with exactly the same
                                // TablePath as the current amount cell. Without a match the
                                // previous amount stays 0.
                                HTKKCMCTableInfo tableInfo_To_Khai_Cu_With_Same_Info = GeneralFunctions.GetTableByHeader(tableInfos_To_Khai_Cu, mapping_Paths, values);
                                double so_Thue_To_Khai_Cu_May_Ra = 0;
                                HTKKCMCCellInfo cellMCTLanTruoc01KHBS;
                                if (tableInfo_To_Khai_Cu_With_Same_Info != null)
                                {
                                    cellMCTLanTruoc01KHBS = tableInfo_To_Khai_Cu_With_Same_Info.Header.StaticCells.FirstOrDefault(f => f.TablePath == cellMCTToKhaiDieuChinh.TablePath);
                                    if (cellMCTLanTruoc01KHBS != null)
                                    {
                                        // The stored text is put through FormatValueLanTruocStatic
                                        // before parsing. An empty result leaves the previous
                                        // amount at 0.
                                        string value = FormatValueLanTruocStatic(cellMCTToKhaiDieuChinh, cellMCTLanTruoc01KHBS.Value);
                                        if (string.IsNullOrEmpty(value) == false)
                                            so_Thue_To_Khai_Cu_May_Ra = Convert.ToDouble(value);
                                    }
                                }
                                //Xét trùng dòng
                                List<int> colSources_02_NopThue = GeneralFunctions.GetRowIndexInSViewByCompares(sheetView, tableInfo, colDest, values);
                                // Target rows are searched by the same key in the columns where
                                // codes are written. Returned indices are used one-based, so a hit
                                // at 15 is updated at zero-based row 14.
                                if (colSources_02_NopThue.Count > 0)
                                {
                                    // On a key already present, the current amount itself, not a
                                    // difference, is added to the thueGTGT column. For example,
                                    // 300 already there plus 200 gives 500, while a null or blank
                                    // cell simply takes 200.
                                    object soThueDaCoVal = sheetView.Cells[colSources_02_NopThue[0] - 1, thueGTGT - 1].Value;
                                    sheetView.Cells[colSources_02_NopThue[0] - 1, thueGTGT - 1].Value = soThueDaCoVal != null && string.IsNullOrEmpty(soThueDaCoVal.ToString().Trim()) == false ? Convert.ToDouble(soThueDaCoVal) + mctDieuChinhLanTruoc : mctDieuChinhLanTruoc;
                                }
                                else
                                {
                                    // Groups whose amount is unchanged get no row, because the
                                    // doubles are compared exactly. A previous amount of 1,000
                                    // with a current amount of 1,000 is skipped.
                                    if (so_Thue_To_Khai_Cu_May_Ra != mctDieuChinhLanTruoc)
                                    {
                                        // The first new row reuses the table's existing row. Every
                                        // later row needs a row inserted at the end before it is
                                        // filled.
                                        if (currentRowCount > 0)
                                        {
                                            WinSpreadProcess.InsertTableRow(sheetView, dataLocationRowIndex + currentRowCount - 1, -1, dataLocationRowIndex + currentRowCount - 1, -1, -1, sheetInfo, toTableIndex);
                                        }
                                        //Thông tin thêm
                                        ThongTinThemChoKHBSMoi(sheetView, dataLocationRowIndex + currentRowCount, tenLoai, sheetIndex_To_Khai_Cu, tenLoaiPath, sheetName_To_Khai_Cu, chuTruongMienGiamPath, loaiThue);
                                        // Codes go into the columns used as the key above, and
                                        // names go into the other columns. The tax number is
                                        // written twice, to maMuc and to maChuong, and the code
                                        // and name are also joined with " - " for display.
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maTenTieuMuc - 1].Value = GeneralFunctions.FormatKey2(ma_Muc_Dieu_Chinh, ten_Tieu_Muc_Dieu_Chinh.ToString(), " - ");
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maChuongKB - 1].Value = ma_Muc_Dieu_Chinh;
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maChuongMoi - 1].Value = ten_Tieu_Muc_Dieu_Chinh;
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maMuc - 1].Value = mst_Dieu_Chinh;
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maChuong - 1].Value = mst_Dieu_Chinh;
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maTieuMuc - 1].Value = (ten_Tinh == null ? "" : ten_Tinh);
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, sotienGiamMienGiam - 1].Value = (ma_Tinh == null ? "" : ma_Tinh);
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, mctDieuChinhLanNay - 1].Value = (ten_Huyen == null ? "" : ten_Huyen);
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, soTienGiamDuongLanNay - 1].Value = (ma_Huyen == null ? "" : ma_Huyen);
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, moTaThueGTGT - 1].Value = (ten_CQT_Cap_Cuc == null ? "" : ten_CQT_Cap_Cuc);
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, tienThueGTGT - 1].Value = (ma_CQT_Cap_Cuc == null ? "" : ma_CQT_Cap_Cuc);
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, toKhaiCu - 1].Value = (ten_CQT_Chi_Cuc == null ? "" : ten_CQT_Chi_Cuc);
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, lanTruoc - 1].Value = (ma_CQT_Chi_Cuc == null ? "" : ma_CQT_Chi_Cuc);
                                        // The amount is the change against the previous filing.
                                        // Current 1,500 and previous 1,000 write 500, and a group
                                        // absent from the previous filing writes its full amount.
                                        sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, thueGTGT - 1].Value = mctDieuChinhLanTruoc - so_Thue_To_Khai_Cu_May_Ra;

                                        // Moves the next write one row down and makes the next row
                                        // insert.
                                        currentRowCount++;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged under this method's name, and the group is left as far as it got.
                        HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                    }
                }
                #endregion

                #region Dữ liệu dòng thêm ở tờ khai cũ
                // Second pass: previous-filing groups on the mapped TablePath are checked for ones
                // that need a reversing row.
                if (tableInfos_To_Khai_Cu != null && tableInfos_To_Khai_Cu.Count > 0)
                {
                    foreach (HTKKCMCTableInfo tableInfo_To_Khai_Cu in tableInfos_To_Khai_Cu)
                    {
                        try
                        {
                            // Values here are the Value strings of the parsed previous sheet, not
                            // cells of the form.
                            if (tableInfo_To_Khai_Cu != null && tableInfo_To_Khai_Cu.Header != null && tableInfo_To_Khai_Cu.Header.StaticCells != null && tableInfo_To_Khai_Cu.Header.StaticCells.Count > 0)
                            {
                                HTKKCMCCellInfo cellMCTLanTruoc = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(ma_Muc_Path));

                                HTKKCMCCellInfo cellMCT = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(ma_Tieu_Muc_Path));
                                HTKKCMCCellInfo cellMST = string.IsNullOrEmpty(mst_Path) == false ? tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(mst_Path)) : null;
                                HTKKCMCCellInfo cellTenTinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(tenTinhPath));
                                HTKKCMCCellInfo cellMaTinh = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(maTinhPath));
                                HTKKCMCCellInfo cellTenHuyen = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(tenHuyenPath));
                                HTKKCMCCellInfo cellMaHuyen = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(maHuyenPath));
                                HTKKCMCCellInfo cellTenCQTCapCuc = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(tenCQTCapCucPath));
                                HTKKCMCCellInfo cellMaCQTCapCuc = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(maCQTCapCucPath));
                                HTKKCMCCellInfo cellTenCQTChiCuc = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(tenCQTChiCucPath));
                                HTKKCMCCellInfo cellMaCQTChiCuc = tableInfo_To_Khai_Cu.Header.StaticCells.FirstOrDefault(f => f.TablePath.Contains(maCQTChiCucPath));

                                // Absent cells read as empty strings, so they fail the blank
                                // checks below.
                                string so_Tien_Thue_Da_Bi_Giam = cellMCTLanTruoc == null ? "" : cellMCTLanTruoc.Value;
                                string ma_Muc = cellMCT == null ? "" : cellMCT.Value;
                                string mst_Cu = cellMST == null ? "" : cellMST.Value;
                                string ten_Tinh = cellTenTinh == null ? "" : cellTenTinh.Value;
                                string ma_Tinh = cellMaTinh == null ? "" : cellMaTinh.Value;
                                string ten_Huyen = cellTenHuyen == null ? "" : cellTenHuyen.Value;
                                string ma_Huyen = cellMaHuyen == null ? "" : cellMaHuyen.Value;
                                string ten_CQT_Cap_Cuc = cellTenCQTCapCuc == null ? "" : cellTenCQTCapCuc.Value;
                                string ma_CQT_Cap_Cuc = cellMaCQTCapCuc == null ? "" : cellMaCQTCapCuc.Value;
                                string ten_CQT_Chi_Cuc = cellTenCQTChiCuc == null ? "" : cellTenCQTChiCuc.Value;
                                string ma_CQT_Chi_Cuc = cellMaCQTChiCuc == null ? "" : cellMaCQTChiCuc.Value;

                                // A group with no code is skipped, and so is one with any of the
                                // four names blank after trimming.
                                if (string.IsNullOrEmpty(ma_Muc))
                                {
                                    continue;
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(ten_Tinh.Trim()) || string.IsNullOrEmpty(ten_Huyen.Trim()) || string.IsNullOrEmpty(ten_CQT_Cap_Cuc.Trim()) || string.IsNullOrEmpty(ten_CQT_Chi_Cuc.Trim()))
                                    {
                                        continue;
                                    }
                                }
                                string ten_Tieu_Muc_Dieu_Chinh = GetTenTieuMucTuMa(ma_Muc);
                                double so_Thue_To_Khai_Cu_May_Ra = 0;
                                // An empty amount counts as 0, and non-numeric text throws into
                                // the catch below.
                                if (string.IsNullOrEmpty(so_Tien_Thue_Da_Bi_Giam) == false)
                                    so_Thue_To_Khai_Cu_May_Ra = Convert.ToDouble(so_Tien_Thue_Da_Bi_Giam);
                                //Xét trùng dòng
                                List<int> colDest_01_BS = new List<int>();
                                // The key is built in the same order as in the first pass. The tax
                                // number is left out of all three lists when the previous group
                                // had none.
                                colDest_01_BS.Add(maChuongKB);
                                if (string.IsNullOrEmpty(mst_Cu) == false)
                                    colDest_01_BS.Add(maMuc);
                                colDest_01_BS.Add(sotienGiamMienGiam);
                                colDest_01_BS.Add(soTienGiamDuongLanNay);
                                colDest_01_BS.Add(tienThueGTGT);
                                colDest_01_BS.Add(lanTruoc);

                                List<string> mapping_Paths_01_BS = new List<string>();
                                mapping_Paths_01_BS.Add(ma_Tieu_Muc_Path);
                                if (string.IsNullOrEmpty(mst_Cu) == false)
                                    mapping_Paths_01_BS.Add(mst_Path);
                                mapping_Paths_01_BS.Add(maTinhPath);
                                mapping_Paths_01_BS.Add(maHuyenPath);
                                mapping_Paths_01_BS.Add(maCQTCapCucPath);
                                mapping_Paths_01_BS.Add(maCQTChiCucPath);

                                List<string> values_01_BS = new List<string>();
                                values_01_BS.Add(ma_Muc);
                                if (string.IsNullOrEmpty(mst_Cu) == false)
                                    values_01_BS.Add(mst_Cu);
                                values_01_BS.Add(ma_Tinh);
                                values_01_BS.Add(ma_Huyen);
                                values_01_BS.Add(ma_CQT_Cap_Cuc);
                                values_01_BS.Add(ma_CQT_Chi_Cuc);

                                // If the target already has a row with this key, such as one
                                // written by the first pass, the group is not added again.
                                List<int> colSources_01_BS = GeneralFunctions.GetRowIndexInSViewByCompares(sheetView, tableInfo, colDest_01_BS, values_01_BS);
                                if (colSources_01_BS.Count > 0)
                                {
                                    continue;
                                }

                                // so_Thue_Theo_To_KT_Cu holds the amount of the same group in the
                                // current sheet, if it still exists there.
                                double so_Thue_Theo_To_KT_Cu = 0;
                                if (sheetView_To_Khai_Cu != null)
                                {
                                    // Searches the form's current sheet for a table on the same
                                    // TablePath whose header carries the same key.
                                    HTKKCMCTableInfo tableInfo_To_Khai_Cu_01_BS = DetectIndexTableHeaderBySview(sheetView_To_Khai_Cu, tableInfos, mapping_Paths_01_BS, values_01_BS, tableInfo_To_Khai_Cu.TablePath);
                                    if (tableInfo_To_Khai_Cu_01_BS != null)
                                    {
                                        // The amount cell is matched by the exact TablePath of the
                                        // previous amount cell. A null cell value reads as 0.
                                        HTKKCMCCellInfo tienIfoToKhaiCu_01_BS = tableInfo_To_Khai_Cu_01_BS.Header.StaticCells.FirstOrDefault(f => f.TablePath == cellMCTLanTruoc.TablePath);
                                        so_Thue_Theo_To_KT_Cu = Convert.ToDouble(sheetView_To_Khai_Cu.Cells[tienIfoToKhaiCu_01_BS.CellTemplate.RowIndex - 1, tienIfoToKhaiCu_01_BS.CellTemplate.ColIndex - 1].Value);
                                        // Equal amounts mean nothing changed, so no reversing row
                                        // is written.
                                        if (so_Thue_Theo_To_KT_Cu == so_Thue_To_Khai_Cu_May_Ra)
                                        {
                                            continue;
                                        }
                                    }
                                }

                                // The insert rule is the same as in the first pass: the first row
                                // reuses the existing row and later rows insert.
                                if (currentRowCount > 0)
                                {
                                    WinSpreadProcess.InsertTableRow(sheetView, dataLocationRowIndex + currentRowCount - 1, -1, dataLocationRowIndex + currentRowCount - 1, -1, -1, sheetInfo, toTableIndex);
                                }
                                //Thông tin thêm
                                ThongTinThemChoKHBSMoi(sheetView, dataLocationRowIndex + currentRowCount, tenLoai, sheetIndex_To_Khai_Cu, tenLoaiPath, sheetName_To_Khai_Cu, chuTruongMienGiamPath, loaiThue);
                                // Uses the same column layout as the first pass, with codes in the
                                // key columns and names beside them.
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maTenTieuMuc - 1].Value = GeneralFunctions.FormatKey2(ma_Muc, ten_Tieu_Muc_Dieu_Chinh, " - ");

                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maChuongMoi - 1].Value = ten_Tieu_Muc_Dieu_Chinh;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maChuongKB - 1].Value = ma_Muc;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maMuc - 1].Value = mst_Cu;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maChuong - 1].Value = mst_Cu;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, maTieuMuc - 1].Value = ten_Tinh;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, sotienGiamMienGiam - 1].Value = ma_Tinh;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, mctDieuChinhLanNay - 1].Value = ten_Huyen;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, soTienGiamDuongLanNay - 1].Value = ma_Huyen;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, moTaThueGTGT - 1].Value = ten_CQT_Cap_Cuc;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, tienThueGTGT - 1].Value = ma_CQT_Cap_Cuc;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, toKhaiCu - 1].Value = ten_CQT_Chi_Cuc;
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, lanTruoc - 1].Value = ma_CQT_Chi_Cuc;
                                // The previous amount is negated. A group filed at 800 writes
                                // -800, whether the current sheet lacks it or holds it with a
                                // different amount.
                                sheetView.Cells[dataLocationRowIndex + currentRowCount - 1, thueGTGT - 1].Value = -1 * so_Thue_To_Khai_Cu_May_Ra;

                                // Advances the shared counter, so rows from both passes follow one
                                // another.
                                currentRowCount++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logged under this method's name, and the loop moves on to the next
                            // previous group.
                            HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                        }
                    }
                }
                #endregion

                // Runs once after both passes, so the template indexing covers every row inserted
                // above.
                GeneralFunctions.fpSpReindexingSheetTemplate(sheetView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex]);
            }
            catch (Exception ex)
            {
                // The method returns normally after logging, and the caller sees no error.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }
}

/*
 * Builds rows in a table of the KHBS sheet, which is the second-to-last sheet of the form, for
 * each key whose amount differs between the sheet being adjusted and the previously saved version
 * of that sheet. The mapping node mapCt supplies the sheet index, the table path, and the XML
 * paths of the key cells (maTieuMuc, MST, maTinh, maHuyen, maCQTCapCuc, maCQTChiCuc and an
 * optional prefix) and of their name cells. The first pass walks the live spreadsheet rows. For
 * each key it totals the MCT column over all matching tables with TinhSumColMultiTableInSview,
 * then compares that total with the total from ReadSheet_LanTruoc, computed by
 * TinhSumColMultiTableInSinfo. The second pass walks the previous rows, so keys the first pass did
 * not add can still get a row. Both passes skip a key that GetRowIndexInSViewByCompares already
 * finds in the KHBS table. After both passes the KHBS sheet template is reindexed, and any
 * exception is logged rather than thrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Security;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using Ionic.Zip;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Acts only when the mapping's SheetIndex equals sheetIndexToDieuChinh. toTableIndex picks
        /// the table on the KHBS sheet that receives the new rows. Results are written straight
        /// into winFpSpread, and nothing is returned.
        /// </summary>
        private void CollectionDetailSoThuePhaiNopTungTinh_01_KHBS(XmlNode mapCt, int sheetIndexToDieuChinh, int toTableIndex)
        {
            // Any exception outside the per-row catch of the first pass ends up in the catch at
            // the end, which only logs it. Rows inserted before the failure stay in place, and the
            // final reindexing is not reached.
            try
            {
                // The KHBS sheet is taken as the second-to-last entry of SheetInfos; with 5 sheets
                // that is index 3. The same index is used on winFpSpread.Sheets, so the two
                // collections must stay in the same order.
                int indexKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[indexKHBS];
                // ColumnLettersToIndex results are always used with a -1 when a cell is read or
                // written, so they act as 1-based column numbers. The letters decide where each
                // value lands on the KHBS sheet.
                int colKH               = HTKKFile.ColumnLettersToIndex("B");
                int colTen              = HTKKFile.ColumnLettersToIndex("E");
                int colMaTieuMuc        = HTKKFile.ColumnLettersToIndex("BA");
                int colMudichtheo       = HTKKFile.ColumnLettersToIndex("BC");
                int colSoTK             = HTKKFile.ColumnLettersToIndex("M");
                int colSoTK2            = HTKKFile.ColumnLettersToIndex("BB");
                // colMaTieuMuc, colSoTK, colNgayThangNam2, colLoaiTien3, colSoNo, colQuoc and
                // colPrefixPath receive the code values and are also the columns compared when
                // looking for an existing key. colNgayThangNam, colLoaiTien, colThueTheoCT and
                // colPhat only receive the ten* names.
                int colNgayThangNam     = HTKKFile.ColumnLettersToIndex("P");
                int colNgayThangNam2    = HTKKFile.ColumnLettersToIndex("AO");
                // The letter depends on WinSettings.MenuID. string.Contains is a substring test on
                // the comma-separated list, so a MenuID found anywhere in it selects V here and BE
                // for colLoaiTien3; otherwise T and AP are used.
                int colLoaiTien         = HTKKFile.ColumnLettersToIndex("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? "V" : "T");
                int colLoaiTien3        = HTKKFile.ColumnLettersToIndex("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? "BE" : "AP");
                int colThueTheoCT       = HTKKFile.ColumnLettersToIndex("X");
                int colSoNo             = HTKKFile.ColumnLettersToIndex("AQ");
                int colPhat             = HTKKFile.ColumnLettersToIndex("AB");
                int colQuoc             = HTKKFile.ColumnLettersToIndex("AR");
                // colColD2 receives the difference between the live total and the previous total
                // for the key.
                int colColD2            = HTKKFile.ColumnLettersToIndex("AF");
                int columnGhiChuTM      = HTKKFile.ColumnLettersToIndex("AU");
                int colUserUpdate       = HTKKFile.ColumnLettersToIndex("AU");
                int colLastTime         = HTKKFile.ColumnLettersToIndex("AV");
                int colLanKHBS          = HTKKFile.ColumnLettersToIndex("AW");
                int colPrefixPath       = HTKKFile.ColumnLettersToIndex("BD");

                // A missing SheetIndex attribute gives -1, which does not equal any non-negative
                // sheet index, so such a node is dropped by the check below.
                int sIndex = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);

                // Each attribute defaults to an empty string when absent. An empty prefixPath
                // turns off the prefix column in the KHBS key lists of both passes.
                string sName            = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string tablePath        = mapCt.Attributes["TablePath"] == null ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                string ma               = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string MCTPath          = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string maTCTPath        = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string MSTPath          = mapCt.Attributes["MSTPath"] == null ? "" : mapCt.Attributes["MSTPath"].Value.ToString().Trim();
                string tenTinhPath      = mapCt.Attributes["TenTinhPath"] == null ? "" : mapCt.Attributes["TenTinhPath"].Value.ToString().Trim();
                string maTinhPath       = mapCt.Attributes["MaTinhPath"] == null ? "" : mapCt.Attributes["MaTinhPath"].Value.ToString().Trim();
                string tenHuyenPath     = mapCt.Attributes["TenHuyenPath"] == null ? "" : mapCt.Attributes["TenHuyenPath"].Value.ToString().Trim();
                string maHuyenPath      = mapCt.Attributes["MaHuyenPath"] == null ? "" : mapCt.Attributes["MaHuyenPath"].Value.ToString().Trim();
                string tenCQTCapCucPath = mapCt.Attributes["TenCQTCapCucPath"] == null ? "" : mapCt.Attributes["TenCQTCapCucPath"].Value.ToString().Trim();
                string maCQTCapCucPath  = mapCt.Attributes["MaCQTCapCucPath"] == null ? "" : mapCt.Attributes["MaCQTCapCucPath"].Value.ToString().Trim();
                string tenCQTChiCucPath = mapCt.Attributes["TenCQTChiCucPath"] == null ? "" : mapCt.Attributes["TenCQTChiCucPath"].Value.ToString().Trim();
                string maCQTChiCucPath  = mapCt.Attributes["MaCQTChiCucPath"] == null ? "" : mapCt.Attributes["MaCQTChiCucPath"].Value.ToString().Trim();
                string loaiThue         = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                // fType is read from the _mapMct field, not from mapCt, and is empty when _mapMct
                // is null or lacks SuaPhanBo. The value "" requires all four name values on a row,
                // "1" requires only tenCQTCapCuc, and any other value applies neither filter.
                string fType = _mapMct == null || _mapMct.Attributes["SuaPhanBo"] == null ? "" : _mapMct.Attributes["SuaPhanBo"].Value;
                string prefixPath       = mapCt.Attributes["PrefixPath"] == null ? "" : mapCt.Attributes["PrefixPath"].Value.Trim();

                // Only the mapping for the sheet being adjusted is processed; for any other node
                // the method returns before touching the KHBS sheet.
                if (sIndex != sheetIndexToDieuChinh)
                    return;

                // Previous version of the same sheet. When it is null, previous totals count as 0
                // in the first pass and the second pass does not run.
                HTKKCMCSheetInfo sInfoLanTruoc = WinFnProcess.ReadSheet_LanTruoc(sIndex);
                // The KHBS sheet view shares indexKHBS with the SheetInfo, so its cells and the
                // table metadata below describe the same sheet.
                FarPoint.Win.Spread.SheetView sViewKHBS = winFpSpread.Sheets[indexKHBS];

                // New rows are placed in this table of the KHBS sheet; its template start row and
                // row count drive every write position below.
                HTKKCMCTableInfo tableKHBS = WinSettings.ToKhaiInfo.SheetInfos[indexKHBS].Tables[toTableIndex];

                // tableStartRow is a 1-based row number: cells are written at the 0-based index
                // tableStartRow + tableRowsCount - 1.
                int tableStartRow           = tableKHBS.Location.DataLocationTemplateRowStart;
                // tableRowsCount starts one below the number of stored rows and is the offset of
                // the next row to fill; it grows by one after each written row. Example: with 3
                // stored rows it starts at 2, so the first write goes to 0-based row tableStartRow
                // + 1.
                int tableRowsCount          = tableKHBS.RowsValues.Count - 1;

                // sv is null when the sheet has no SheetInfo. The first pass then has no rows to
                // use, and the second pass uses 0 as every live total.
                FarPoint.Win.Spread.SheetView sv = (WinSettings.ToKhaiInfo.SheetInfos[sIndex] == null ? null : winFpSpread.Sheets[sIndex]);
                // Several tables on the source sheet can share one TablePath. All of them are
                // walked, and the same list goes to TinhSumColMultiTableInSview, so a key's total
                // covers rows in every one of them.
                List<HTKKCMCTableInfo> tables = WinSettings.ToKhaiInfo.SheetInfos[sIndex] == null ? new List<HTKKCMCTableInfo>() :
                                                WinSettings.ToKhaiInfo.SheetInfos[sIndex].Tables.Where(p => p.TablePath == tablePath).ToList();

                // First pass: rows present in the live spreadsheet.
                foreach (HTKKCMCTableInfo tableWord in tables)
                {
                    // dataLocationTemplate is 1-based too; row RowIndex of this table is read at
                    // 0-based index dataLocationTemplate + RowIndex - 1.
                    int dataLocationTemplate = tableWord.Location.DataLocationTemplateRowStart;

                    // Template cells are matched by the Path attribute of their template node.
                    // FirstOrDefault gives the cell, whose 1-based ColIndex locates it on the
                    // sheet, or null if no cell matches.
                    HTKKCMCTableCellInfo MCTTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(MCTPath));
                    int MCTTableCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(MCTPath));

                    // When MSTPath is empty, the MST cell is not looked up, so MSTValue stays null
                    // and MST is left out of the key for every row.
                    HTKKCMCTableCellInfo MSTTableCell = String.IsNullOrEmpty(MSTPath) ? null : tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(MSTPath));
                    int MSTTableCellRowIndex = String.IsNullOrEmpty(MSTPath) ? -1 : tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(MSTPath));

                    HTKKCMCTableCellInfo maTieuMucTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maTCTPath));
                    int maTieuMucTableCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maTCTPath));

                    HTKKCMCTableCellInfo tenTinhTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenTinhPath));
                    int tenTinhTCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenTinhPath));

                    HTKKCMCTableCellInfo maTinhTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maTinhPath));
                    int maTinhTCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maTinhPath));

                    HTKKCMCTableCellInfo tenHuyenTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenHuyenPath));
                    int tenHuyenTCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenHuyenPath));

                    HTKKCMCTableCellInfo maHuyenTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maHuyenPath));
                    int maHuyenTCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maHuyenPath));

                    HTKKCMCTableCellInfo tenCQTCapCucTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenCQTCapCucPath));
                    int tenCQTCapCucTCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenCQTCapCucPath));

                    HTKKCMCTableCellInfo maCQTCapCucTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maCQTCapCucPath));
                    int maCQTCapCucTCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maCQTCapCucPath));

                    HTKKCMCTableCellInfo tenCQTChiCucTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenCQTChiCucPath));
                    int tenCQTChiCucTCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenCQTChiCucPath));

                    HTKKCMCTableCellInfo maCQTChiCucTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maCQTChiCucPath));
                    int maCQTChiCucTCellRowIndex = tableWord.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maCQTChiCucPath));

                    // prefixTableCell may be null. The prefix value then stays empty and is not
                    // added to colISViewWord or myArray_KHBS.
                    HTKKCMCTableCellInfo prefixTableCell = tableWord.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(prefixPath));

                    // Without a maTieuMuc cell the table has no key column, so the whole table is
                    // skipped.
                    if (maTieuMucTableCell == null)
                    {
                        continue;
                    }

                    ICellType cellTypeIndexKHBS = sViewKHBS.Cells[0, 0].CellType;

                    // Each stored row of the table is visited. A row that throws is logged by the
                    // inner catch, and the loop moves on to the next row.
                    for (int RowIndex = 0; RowIndex < tableWord.RowsValues.Count; RowIndex++)
                    {
                        try
                        {
                            if (sv == null)
                                continue;

                            //
                            // lay gia tri ngay maTieuMucValue ==> ep thanh table ==> add cac dong khai bo sung
                            //
                            if (CheckTruongHopDacBietPhanBo_01_KHBSS_InView(sv, sIndex, dataLocationTemplate + RowIndex)) continue;

                            // CheckTruongHopDacBietPhanBo_01_KHBSS_InView, called above with the
                            // 1-based row number, may already have dropped the row.
                            // Convert.ToString turns an empty cell into an empty string.
                            string maTieuMucValue = maTieuMucTableCell == null ? "" : Convert.ToString(sv.Cells[dataLocationTemplate + RowIndex - 1, maTieuMucTableCell.CellTemplate.ColIndex - 1].Value);
                            // The name is looked up from the code. A code with no name, null or
                            // empty, is treated as unusable and the row is skipped.
                            string tenTieuMucValue = GetTenTieuMucTuMa(maTieuMucValue);
                            if ((tenTieuMucValue == null) || (tenTieuMucValue != null && string.IsNullOrEmpty(tenTieuMucValue.ToString())))
                            {
                                continue;
                            }

                            Double tongSoThueTungTieuMuc     = Convert.ToDouble(sv.Cells[dataLocationTemplate + RowIndex - 1, MCTTableCell.CellTemplate.ColIndex - 1].Value);

                            // All four ten* template cells must exist; without them the row cannot
                            // be described on the KHBS sheet and is skipped.
                            if (tenTinhTableCell == null || tenHuyenTableCell == null || tenCQTCapCucTableCell == null || tenCQTChiCucTableCell == null)
                            {
                                continue;
                            }

                            // MSTValue is null when there is no MST cell or the cell is empty. A
                            // null MSTValue leaves MST out of all four key lists, so rows with and
                            // without MST form different keys.
                            object MSTValue              = MSTTableCell == null ? null : sv.Cells[dataLocationTemplate + RowIndex - 1, MSTTableCell.CellTemplate.ColIndex - 1].Value;
                            object tenTinhValue          = sv.Cells[dataLocationTemplate + RowIndex - 1, tenTinhTableCell.CellTemplate.ColIndex - 1].Value;
                            object tenHuyenValue         = sv.Cells[dataLocationTemplate + RowIndex - 1, tenHuyenTableCell.CellTemplate.ColIndex - 1].Value;
                            object tenCQTCapCucValue     = sv.Cells[dataLocationTemplate + RowIndex - 1, tenCQTCapCucTableCell.CellTemplate.ColIndex - 1].Value;
                            object tenCQTChiCucValue     = sv.Cells[dataLocationTemplate + RowIndex - 1, tenCQTChiCucTableCell.CellTemplate.ColIndex - 1].Value;
                            object maTinhValue           = sv.Cells[dataLocationTemplate + RowIndex - 1, maTinhTableCell.CellTemplate.ColIndex - 1].Value;
                            object maHuyenValue          = sv.Cells[dataLocationTemplate + RowIndex - 1, maHuyenTableCell.CellTemplate.ColIndex - 1].Value;
                            object maCQTCapCucValue      = sv.Cells[dataLocationTemplate + RowIndex - 1, maCQTCapCucTableCell.CellTemplate.ColIndex - 1].Value;
                            object maCQTChiCucValue      = sv.Cells[dataLocationTemplate + RowIndex - 1, maCQTChiCucTableCell.CellTemplate.ColIndex - 1].Value;
                            string prefixValue = "";
                            // The prefix is read through Text rather than Value and trimmed, so
                            // the displayed string becomes part of the key.
                            if (prefixTableCell != null) prefixValue = sv.Cells[dataLocationTemplate + RowIndex - 1, prefixTableCell.CellTemplate.ColIndex - 1].Text.Trim();

                            if (string.IsNullOrEmpty(tongSoThueTungTieuMuc.ToString()))
                            {
                                continue;
                            }

                            // TH: NNT dung TTIN de trả lời 'Mô hình khoán'
                            if (fType == "" && (tenTinhValue == null || tenHuyenValue == null || tenCQTCapCucValue == null || tenCQTChiCucValue == null))
                            {
                                // With fType empty, a row missing any of the four name values is
                                // not carried over.
                                continue;
                            }
                            // With fType equal to 1, only the tenCQTCapCuc value is required; the
                            // other name cells may be empty.
                            if (fType == "1" && tenCQTCapCucValue == null)
                            {       // TH: cục thuế trả lời 'Mô hình khoán'
                                continue;
                            }

                            //
                            // Xac dinh gia tri tren bang KHBS
                            //
                            List<int> colISViewWord = new List<int>();
                            // The four lists below together form one key. Position i in
                            // colISViewWord (live sheet columns), colIndex_KHBS (KHBS columns),
                            // ma_KHBS (XML paths for the previous data) and myArray_KHBS (values)
                            // refers to the same field. An entry added to one list needs its
                            // counterpart at the same position in the others.
                            colISViewWord.Clear();
                            colISViewWord.Add(maTieuMucTableCell.CellTemplate.ColIndex);
                            if (MSTValue != null) colISViewWord.Add(MSTTableCell.CellTemplate.ColIndex);
                            colISViewWord.Add(maTinhTableCell.CellTemplate.ColIndex);
                            colISViewWord.Add(maHuyenTableCell.CellTemplate.ColIndex);
                            colISViewWord.Add(maCQTCapCucTableCell.CellTemplate.ColIndex);
                            colISViewWord.Add(maCQTChiCucTableCell.CellTemplate.ColIndex);
                            if (prefixTableCell != null) colISViewWord.Add(prefixTableCell.CellTemplate.ColIndex);

                            List<int> colIndex_KHBS = new List<int>();
                            colIndex_KHBS.Add(colMaTieuMuc);
                            if (MSTValue != null) colIndex_KHBS.Add(colSoTK);
                            // On the KHBS sheet maTinh is matched in colNgayThangNam2, maHuyen in
                            // colLoaiTien3, maCQTCapCuc in colSoNo and maCQTChiCuc in colQuoc.
                            // These are the same columns the values are written to below, so a row
                            // added here is found again by later lookups.
                            colIndex_KHBS.Add(colNgayThangNam2);
                            colIndex_KHBS.Add(colLoaiTien3);
                            colIndex_KHBS.Add(colSoNo);
                            colIndex_KHBS.Add(colQuoc);
                            if (!String.IsNullOrEmpty(prefixPath)) colIndex_KHBS.Add(colPrefixPath);

                            List<string> ma_KHBS = new List<string>();
                            ma_KHBS.Add(maTCTPath);
                            if (MSTValue != null) ma_KHBS.Add(MSTPath);
                            ma_KHBS.Add(maTinhPath);
                            ma_KHBS.Add(maHuyenPath);
                            ma_KHBS.Add(maCQTCapCucPath);
                            ma_KHBS.Add(maCQTChiCucPath);
                            if (!String.IsNullOrEmpty(prefixPath)) ma_KHBS.Add(prefixPath);

                            List<string> myArray_KHBS = new List<string>();

                            // Null values become empty strings, so a missing code compares as an
                            // empty string.
                            myArray_KHBS.Add(maTieuMucValue == null ? "" : maTieuMucValue.ToString());
                            if (MSTValue != null) myArray_KHBS.Add(MSTValue.ToString());
                            myArray_KHBS.Add(maTinhValue == null ? "" : maTinhValue.ToString());
                            myArray_KHBS.Add(maHuyenValue == null ? "" : maHuyenValue.ToString());
                            myArray_KHBS.Add(maCQTCapCucValue == null ? "" : maCQTCapCucValue.ToString());
                            myArray_KHBS.Add(maCQTChiCucValue == null ? "" : maCQTChiCucValue.ToString());
                            if (prefixTableCell != null) myArray_KHBS.Add(prefixValue);

                            // The key's total is the sum of the MCT column over matching rows in
                            // all tables in the list. Example: two rows with the same codes
                            // holding 300 and 200 both produce 500. The second row then either
                            // finds the KHBS row the first one added or meets the same equal
                            // totals, so at most one row is added.
                            tongSoThueTungTieuMuc = TinhSumColMultiTableInSview(sv, tables, colISViewWord, myArray_KHBS, tableWord.TablePath, MCTTableCell.CellTemplate.ColIndex);

                            bool isTrue = true;
                            // The previous total for the same key is matched by XML path rather
                            // than by column. It is 0 when there is no previous data.
                            Double ThueDaKHPS = sInfoLanTruoc == null ? 0 : TinhSumColMultiTableInSinfo(sInfoLanTruoc.Tables, ma_KHBS, myArray_KHBS, tableWord.TablePath, MCTPath, ref isTrue);

                            // Rows of the KHBS table already holding this key. A hit means the key
                            // is listed already, either from an earlier row of this pass or from
                            // before the call, and the row is skipped.
                            List<int> rowResults = GeneralFunctions.GetRowIndexInSViewByCompares(sViewKHBS, tableKHBS, colIndex_KHBS, myArray_KHBS);

                            if (rowResults.Count > 0)
                            {
                                continue;
                            }

                            // Equal totals mean nothing changed for this key. The comparison is a
                            // plain == on doubles.
                            if (ThueDaKHPS == tongSoThueTungTieuMuc)
                            {
                                continue;
                            }

                            // oldS is the colTen text of the row at the current offset. At offset
                            // 0, an occupied row moves the offset to 1 so the new data goes below
                            // it, while an empty row is filled in place without inserting.
                            // Example: one stored row with empty colTen gives a write at 0-based
                            // tableStartRow - 1 and no insert.
                            String oldS = sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colTen - 1].Text.Trim();
                            if (tableRowsCount == 0 && oldS!="") tableRowsCount = tableRowsCount + 1;
                            if (tableRowsCount > 0)
                            {
                                // A table row is inserted at the write position through sInfo and
                                // toTableIndex before its cells are filled.
                                WinSpreadProcess.InsertTableRow(sViewKHBS, tableStartRow + tableRowsCount - 1, -1, tableStartRow + tableRowsCount - 1, -1, -1, sInfo, toTableIndex);
                            }

                            // ThongTinThemChoKHBSMoi receives the 1-based row number, with no -1,
                            // along with the sheet index, sheet name, loaiThue and the
                            // colUserUpdate, colLastTime and colLanKHBS columns.
                            ThongTinThemChoKHBSMoi(sViewKHBS, tableStartRow + tableRowsCount, colUserUpdate, sIndex, colLastTime, sName, colLanKHBS, loaiThue);
                            // Without a prefix, colTen shows the code and name joined by
                            // FormatKey2 with " - ". With a prefix, the prefix, code and name are
                            // joined in that order.
                            if (String.IsNullOrEmpty(prefixValue)) sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colTen - 1].Value = GeneralFunctions.FormatKey2((maTieuMucValue == null ? "" : maTieuMucValue.ToString()), (tenTieuMucValue == null ? "" : tenTieuMucValue.ToString()), " - ");
                            else
                            {
                                List<string> myArray_KHBS_Mod = new List<string>();
                                myArray_KHBS_Mod.Add(prefixValue);
                                myArray_KHBS_Mod.Add(maTieuMucValue == null ? "" : maTieuMucValue.ToString());
                                myArray_KHBS_Mod.Add(tenTieuMucValue == null ? "" : tenTieuMucValue.ToString());
                                string tenTieuMucMod = GeneralFunctions.ListToString(myArray_KHBS_Mod, " - ");
                                sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colTen - 1].Value = tenTieuMucMod;
                            }

                            // colMudichtheo gets the name alone, or the prefix and name without
                            // the code when a prefix exists.
                            string tenTieuMucDK = !String.IsNullOrEmpty(prefixValue) ? GeneralFunctions.FormatKey2(prefixValue, tenTieuMucValue, " - ") : tenTieuMucValue;

                            sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colMaTieuMuc - 1].Value = (maTieuMucValue == null ? "" : maTieuMucValue.ToString());

                            sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colMudichtheo - 1].Value = tenTieuMucDK;

                            // MSTValue goes to both colSoTK and colSoTK2 and may be null here.
                            sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colSoTK - 1].Value = MSTValue;
                            sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colSoTK2 - 1].Value = MSTValue;

                            // Each name and code pair lands in two columns: tenTinh and maTinh in
                            // colNgayThangNam and colNgayThangNam2, tenHuyen and maHuyen in
                            // colLoaiTien and colLoaiTien3. tenCQTCapCuc and maCQTCapCuc go to
                            // colThueTheoCT and colSoNo, and tenCQTChiCuc and maCQTChiCuc to
                            // colPhat and colQuoc. Nulls are written as empty strings.
                            sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colNgayThangNam - 1].Value = (tenTinhValue == null ? "" : tenTinhValue);

                            sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colNgayThangNam2 - 1].Value = (maTinhValue == null ? "" : maTinhValue);

                            sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colLoaiTien - 1].Value = (tenHuyenValue == null ? "" : tenHuyenValue);

                            sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colLoaiTien3 - 1].Value = (maHuyenValue == null ? "" : maHuyenValue);

                            sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colThueTheoCT - 1].Value = (tenCQTCapCucValue == null ? "" : tenCQTCapCucValue);

                            // tableStartRow - 1 + tableRowsCount is the same row as the writes
                            // above.
                            sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colSoNo - 1].Value = (maCQTCapCucValue == null ? "" : maCQTCapCucValue);

                            sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colPhat - 1].Value = (tenCQTChiCucValue == null ? "" : tenCQTChiCucValue);

                            sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colQuoc - 1].Value = (maCQTChiCucValue == null ? "" : maCQTChiCucValue);

                            // Example: a live total of 1,500,000 and a previous total of 1,000,000
                            // give 500,000; a lower live total gives a negative amount.
                            sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colColD2 - 1].Value = tongSoThueTungTieuMuc - ThueDaKHPS; // Value tai KHBS Phai bang so thieu

                            // The prefix is written even when empty, so the colPrefixPath key
                            // column is filled on every added row.
                            sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colPrefixPath - 1].Value = prefixValue;

                            // Advancing the offset places the next added row one lower, and the
                            // offset-0 check above then no longer applies.
                            tableRowsCount = tableRowsCount + 1;
                        }
                        catch (Exception ex)
                        {
                            // Logging here keeps one failing row from stopping the rest of the
                            // table.
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                }

                // Second pass: keys found in the previous data. Keys already in the KHBS table,
                // including those the first pass just added, are skipped. Only keys the first pass
                // left out can be added here, for example a key whose live rows were removed.
                if (sInfoLanTruoc != null)
                {
                    // Every table of the previous sheet is walked, not only those with the
                    // mapping's tablePath. Each row is compared against the live tables that share
                    // its own table's TablePath.
                    foreach (HTKKCMCTableInfo kyTruocTable in sInfoLanTruoc.Tables)
                    {
                        HTKKCMCTableInfo tableKHBSLanTruoc = kyTruocTable;
                        // Tables with no stored rows contribute nothing.
                        if (tableKHBSLanTruoc != null && tableKHBSLanTruoc.RowsValues.Count > 0)
                        {
                            foreach (HTKKCMCRowValue rowValue in tableKHBSLanTruoc.RowsValues)
                            {
                                // These rows have no try block of their own. An exception here
                                // goes to the outer catch, ending both loops and skipping the
                                // reindexing at the end.
                                if (CheckTruongHopDacBietPhanBo_01_KHBSS_InTable(sIndex, tableKHBSLanTruoc, rowValue)) continue;

                                // Dinh vi vi tri cac cotIndex cua tableKHBSLanTruoc
                                HTKKCMCTableCellInfo MCTTableCell_ = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(MCTPath));
                                // Positions are looked up in the previous table's RowsInfo.Cells
                                // because RowValue is indexed by those same positions. -1 means
                                // the path is not in this table.
                                int MCTTableCellRowIndex = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(MCTPath));

                                int MSTTableCellRowIndex   = String.IsNullOrEmpty(MSTPath) ? -1 : tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(MSTPath));

                                int maTieuMucTableCellRowIndex = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maTCTPath));

                                int tenTinhTCellRowIndex  = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenTinhPath));

                                int maTinhTCellRowIndex   = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maTinhPath));

                                int tenHuyenTCellRowIndex = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenHuyenPath));

                                int maHuyenTCellRowIndex  = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maHuyenPath));

                                int tenCQTCapCucTCellRowIndex = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenCQTCapCucPath));

                                int maCQTCapCucTCellRowIndex  = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maCQTCapCucPath));

                                int tenCQTChiCucTCellRowIndex = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenCQTChiCucPath));

                                int maCQTChiCucTCellRowIndex  = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maCQTChiCucPath));

                                // The prefix position is searched for only when prefixPath is set;
                                // otherwise prefixValue_KyTruoc stays empty.
                                int prefixCellRowIndex_KyTruoc = -1;
                                if (!String.IsNullOrEmpty(prefixPath))
                                {
                                    prefixCellRowIndex_KyTruoc = tableKHBSLanTruoc.RowsInfo.Cells.FindIndex(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(prefixPath));
                                }

                                // Xac dinh gia tri tren bang KHBS
                                string maTieuMucValue     = (maTieuMucTableCellRowIndex >= 0 ? rowValue.RowValue[maTieuMucTableCellRowIndex] : "");
                                // Missing positions yield empty strings. soTKValue is therefore
                                // empty when the MST path is absent from this table, and MST is
                                // then left out of the key.
                                string soTKValue          = (MSTTableCellRowIndex >= 0 ? rowValue.RowValue[MSTTableCellRowIndex] : "");
                                string tenTinhValue       = (tenTinhTCellRowIndex >= 0 ? rowValue.RowValue[tenTinhTCellRowIndex] : "");
                                string maTinhValue        = (maTinhTCellRowIndex >= 0 ? rowValue.RowValue[maTinhTCellRowIndex] : "");
                                string tenHuyenValue      = (tenHuyenTCellRowIndex >= 0 ? rowValue.RowValue[tenHuyenTCellRowIndex] : "");
                                string maHuyenValue       = (maHuyenTCellRowIndex >= 0 ? rowValue.RowValue[maHuyenTCellRowIndex] : "");
                                string tenCQTCapCucValue  = (tenCQTCapCucTCellRowIndex >= 0 ? rowValue.RowValue[tenCQTCapCucTCellRowIndex] : "");
                                string maCQTCapCucValue   = (maCQTCapCucTCellRowIndex >= 0 ? rowValue.RowValue[maCQTCapCucTCellRowIndex] : "");
                                string tenCQTChiCucValue  = (tenCQTChiCucTCellRowIndex >= 0 ? rowValue.RowValue[tenCQTChiCucTCellRowIndex] : "");
                                string maCQTChiCucValue   = (maCQTChiCucTCellRowIndex >= 0 ? rowValue.RowValue[maCQTChiCucTCellRowIndex] : "");
                                string prefixValue_KyTruoc = "";
                                if (!String.IsNullOrEmpty(prefixPath)) prefixValue_KyTruoc = (prefixCellRowIndex_KyTruoc >= 0 ? rowValue.RowValue[prefixCellRowIndex_KyTruoc] : "");

                                // These cells come from the previous table, and their ColIndex
                                // values are used below to read the live sheet. The previous
                                // template's columns therefore decide where the live totals are
                                // read.
                                HTKKCMCTableCellInfo MSTTableCell_          = String.IsNullOrEmpty(MSTPath) ? null : tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(MSTPath));
                                HTKKCMCTableCellInfo maTieuMucTableCell_    = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maTCTPath));
                                HTKKCMCTableCellInfo tenTinhTableCell_      = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenTinhPath));
                                HTKKCMCTableCellInfo maTinhTableCell_       = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maTinhPath));
                                HTKKCMCTableCellInfo tenHuyenTableCell_     = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenHuyenPath));
                                HTKKCMCTableCellInfo maHuyentableCell_      = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maHuyenPath));
                                HTKKCMCTableCellInfo tenCQTCapCuctableCell_ = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenCQTCapCucPath));
                                HTKKCMCTableCellInfo maCQTCapCuctableCell_  = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maCQTCapCucPath));
                                HTKKCMCTableCellInfo tenCQTChiCuctableCell_ = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(tenCQTChiCucPath));
                                HTKKCMCTableCellInfo maCQTChiCuctableCell_  = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(maCQTChiCucPath));
                                HTKKCMCTableCellInfo prefixCell_ = tableKHBSLanTruoc.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.CellTemplateNode.Attributes["Path"] != null && p.CellTemplate.CellTemplateNode.Attributes["Path"].Value.Equals(prefixPath));

                                // A row without a maTieuMuc code is never added; it is logged, and
                                // only when the table's header has no static cells.
                                if (string.IsNullOrEmpty(maTieuMucValue))
                                {
                                    if (tableKHBSLanTruoc.Header.StaticCells.Count == 0)
                                        HTKKFile.Log(sName + " body xem lai path MCT: " + MCTPath);
                                }
                                else
                                {
                                    // TH: NNT dung TTIN de trả lời 'Mô hình khoán'
                                    if (fType == "" && (string.IsNullOrEmpty(tenTinhValue.Trim()) || string.IsNullOrEmpty(tenHuyenValue.Trim()) || string.IsNullOrEmpty(tenCQTCapCucValue.Trim()) || string.IsNullOrEmpty(tenCQTChiCucValue.Trim())))
                                    {
                                        // Same filter as the first pass, applied to the stored
                                        // strings after Trim: with fType empty, all four name
                                        // values must be non-blank.
                                        continue;
                                    }
                                    // With fType equal to 1, only tenCQTCapCuc must be non-blank.
                                    if (fType == "1" && string.IsNullOrEmpty(tenCQTCapCucValue.Trim()))
                                    {      // TH: cục thuế trả lời 'Mô hình khoán'
                                        continue;
                                    }

                                    // The name for colTen and colMudichtheo comes from the stored
                                    // code; unlike the first pass, an empty name does not skip the
                                    // row.
                                    string tenTieuMucValueLanTruoc = GetTenTieuMucTuMa(maTieuMucValue);

                                    // The key lists follow the first pass, but MST is included
                                    // when soTKValue is non-empty instead of when a live cell is
                                    // non-null.
                                    List<int> colIndex_KHBS = new List<int>();
                                    colIndex_KHBS.Add(colMaTieuMuc);
                                    if (!string.IsNullOrEmpty(soTKValue)) colIndex_KHBS.Add(colSoTK);
                                    colIndex_KHBS.Add(colNgayThangNam2);
                                    colIndex_KHBS.Add(colLoaiTien3);
                                    colIndex_KHBS.Add(colSoNo);
                                    colIndex_KHBS.Add(colQuoc);
                                    if (!String.IsNullOrEmpty(prefixPath)) colIndex_KHBS.Add(colPrefixPath);

                                    List<string> ma_KHBS = new List<string>();
                                    ma_KHBS.Add(maTCTPath);
                                    if (!string.IsNullOrEmpty(soTKValue)) ma_KHBS.Add(MSTPath);
                                    ma_KHBS.Add(maTinhPath);
                                    ma_KHBS.Add(maHuyenPath);
                                    ma_KHBS.Add(maCQTCapCucPath);
                                    ma_KHBS.Add(maCQTChiCucPath);
                                    if (!String.IsNullOrEmpty(prefixPath)) ma_KHBS.Add(prefixPath);

                                    List<string> myArray_KHBS = new List<string>();
                                    myArray_KHBS.Add(maTieuMucValue);
                                    if (!string.IsNullOrEmpty(soTKValue)) myArray_KHBS.Add(soTKValue);
                                    myArray_KHBS.Add(maTinhValue);
                                    myArray_KHBS.Add(maHuyenValue);
                                    myArray_KHBS.Add(maCQTCapCucValue);
                                    myArray_KHBS.Add(maCQTChiCucValue);
                                    if (!String.IsNullOrEmpty(prefixPath)) myArray_KHBS.Add(prefixValue_KyTruoc);

                                    // (2) Xác định sum dã KHPS (kỳ lần trước)
                                    bool isTrue = true;
                                    Double Value_KHBS_da_KH_lan_truoc = 0;
                                    // Computed with the same helper and key shape as ThueDaKHPS in
                                    // the first pass, passing this table's TablePath.
                                    Value_KHBS_da_KH_lan_truoc = TinhSumColMultiTableInSinfo(sInfoLanTruoc.Tables, ma_KHBS, myArray_KHBS, tableKHBSLanTruoc.TablePath, MCTPath, ref isTrue);

                                    // (3) Xac dinh rowIndex tim duoc == 0 hay khac 0
                                    List<int> RowIndexInSViewKHBS = GeneralFunctions.GetRowIndexInSViewByCompares(sViewKHBS, tableKHBS, colIndex_KHBS, myArray_KHBS);
                                    // A match means this key already has a KHBS row, so nothing is
                                    // written for it.
                                    if (RowIndexInSViewKHBS.Count > 0)
                                    {
                                        continue;
                                    }

                                    // The live total stays 0 when sv is null, so any previous key
                                    // with a nonzero total then gets a row with the negated
                                    // amount.
                                    Double soTongSview = 0;
                                    if (sv != null)
                                    {
                                        List<int> colISView = new List<int>();
                                        // ColIndex values here come from the previous table's
                                        // cells found above and are 1-based, as in the first pass.
                                        colISView.Add(maTieuMucTableCell_.CellTemplate.ColIndex);
                                        if (!string.IsNullOrEmpty(soTKValue)) colISView.Add(MSTTableCell_.CellTemplate.ColIndex);
                                        colISView.Add(maTinhTableCell_.CellTemplate.ColIndex);
                                        colISView.Add(maHuyentableCell_.CellTemplate.ColIndex);
                                        colISView.Add(maCQTCapCuctableCell_.CellTemplate.ColIndex);
                                        colISView.Add(maCQTChiCuctableCell_.CellTemplate.ColIndex);
                                        if (prefixCell_ != null) colISView.Add(prefixCell_.CellTemplate.ColIndex);

                                        // Live tables are chosen by this previous table's
                                        // TablePath, not by the mapping's tablePath.
                                        List<HTKKCMCTableInfo> tablesSVIEW = WinSettings.ToKhaiInfo.SheetInfos[sIndex] == null ? new List<HTKKCMCTableInfo>() : WinSettings.ToKhaiInfo.SheetInfos[sIndex].Tables.Where(p => p.TablePath.Equals(tableKHBSLanTruoc.TablePath)).ToList();
                                        // Example: a key whose live rows were deleted sums to 0
                                        // here. With a previous total of 800, the row written
                                        // below gets -800.
                                        soTongSview = TinhSumColMultiTableInSview(sv, tablesSVIEW, colISView, myArray_KHBS, tableKHBSLanTruoc.TablePath, MCTTableCell_.CellTemplate.ColIndex);
                                    }

                                    // Equal totals mean no change for this key, so no row is
                                    // added.
                                    if (Value_KHBS_da_KH_lan_truoc == soTongSview)
                                    {
                                        continue;
                                    }

                                    // Them dong va cau truc
                                    String old = sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colTen - 1].Text.Trim();
                                    // Same write-position rule as the first pass: at offset 0 an
                                    // occupied row moves the offset to 1, and an empty one is
                                    // filled in place.
                                    if (tableRowsCount == 0 && old != "") tableRowsCount = tableRowsCount + 1;
                                    if (tableRowsCount > 0)
                                    {
                                        WinSpreadProcess.InsertTableRow(sViewKHBS, tableStartRow + tableRowsCount - 1, -1, tableStartRow + tableRowsCount - 1, -1, -1, sInfo, toTableIndex);
                                    }

                                    // (7) To mau nen cell, Fill cac gia tri tren cell
                                    ThongTinThemChoKHBSMoi(sViewKHBS, tableStartRow + tableRowsCount, colUserUpdate, sIndex, colLastTime, sName, colLanKHBS, loaiThue);
                                    // colTen is built as in the first pass, from the stored code,
                                    // the looked-up name and the prefix.
                                    if (String.IsNullOrEmpty(prefixValue_KyTruoc)) sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colTen - 1].Value = GeneralFunctions.FormatKey2(maTieuMucValue, tenTieuMucValueLanTruoc, " - ");
                                    else
                                    {
                                        List<string> myArray_KHBS_Mod = new List<string>();
                                        myArray_KHBS_Mod.Add(prefixValue_KyTruoc);
                                        myArray_KHBS_Mod.Add(maTieuMucValue);
                                        myArray_KHBS_Mod.Add(tenTieuMucValueLanTruoc);
                                        string tenTieuMucMod = GeneralFunctions.ListToString(myArray_KHBS_Mod, " - ");
                                        sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colTen - 1].Value = tenTieuMucMod;
                                    }

                                    string tenTieuMucDK = !String.IsNullOrEmpty(prefixValue_KyTruoc) ? GeneralFunctions.FormatKey2(prefixValue_KyTruoc, tenTieuMucValueLanTruoc, " - ") : tenTieuMucValueLanTruoc;

                                    sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colMudichtheo - 1].Value = tenTieuMucDK;

                                    sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colMaTieuMuc - 1].Value = maTieuMucValue;

                                    // soTKValue may be an empty string here, where the first pass
                                    // may write null.
                                    sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colSoTK - 1].Value = soTKValue;

                                    sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colSoTK2 - 1].Value = soTKValue;

                                    // The column pairs match the first pass, so rows from either
                                    // pass are found by the same colIndex_KHBS columns.
                                    sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colNgayThangNam - 1].Value = tenTinhValue;

                                    sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colNgayThangNam2 - 1].Value = maTinhValue;

                                    sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colLoaiTien - 1].Value = tenHuyenValue;

                                    sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colLoaiTien3 - 1].Value = maHuyenValue;

                                    sViewKHBS.Cells[tableStartRow + tableRowsCount - 1, colThueTheoCT - 1].Value = tenCQTCapCucValue;

                                    sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colSoNo - 1].Value = maCQTCapCucValue;

                                    sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colPhat - 1].Value = tenCQTChiCucValue;

                                    sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colQuoc - 1].Value = maCQTChiCucValue;

                                    // Live total minus previous total, in the same order as the
                                    // first pass.
                                    sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colColD2 - 1].Value = soTongSview - Value_KHBS_da_KH_lan_truoc; // Value tai KHBS Phai bang so thieu

                                    sViewKHBS.Cells[tableStartRow - 1 + tableRowsCount, colPrefixPath - 1].Value = prefixValue_KyTruoc;

                                    // The offset advances so the next previous row is written one
                                    // row lower.
                                    tableRowsCount = tableRowsCount + 1;
                                }
                            }

                        }
                    }
                }

                // Called once after both passes with the KHBS SheetInfo, so every inserted row is
                // in place before it runs.
                GeneralFunctions.fpSpReindexingSheetTemplate(sViewKHBS, WinSettings.ToKhaiInfo.SheetInfos[indexKHBS]);

            }
            catch (Exception ex)
            {
                // Errors are only logged with the method name. The caller receives no exception
                // and no result, so a failure shows only in the log.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

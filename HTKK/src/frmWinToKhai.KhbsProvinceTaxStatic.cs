/*
 * Merges per-province tax amounts from a supplementary-declaration sheet into the row table of the
 * second-to-last sheet. It runs only when the adjusted sheet index equals the mapping's SheetIndex
 * and PhanBoTheoTSC is "1". It takes the sub-item code and amount from the live sheet, or from the
 * previous filing when the live sheet has no entry. It builds a key from that code, the taxpayer
 * header data and the tax-office codes, then looks for a table row with the same key. A matching
 * row gets the amount added to its difference column; otherwise a new row is appended holding the
 * change against the previous filing, and the sheet template is reindexed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win.Spread;
using FarPoint.Win;
using HTKK;
using System.Xml;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Media;
using System.Management;
using TAX.HTKK.Business;
using System.Xml.Linq;
using TAX.HTKK.Utilities;
using Ionic.Zip;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        // 01-22/KHBS
        private void CollectionDetailSoThuePhaiNopTungTinh_Static_01_KHBS(XmlNode mapCt, int sheetIndexToDieuChinh, int toTableIndex)
        {
            // Any exception is logged under the method name and swallowed, so rows already
            // inserted or cells already written before the failure stay on the sheet.
            try
            {
                // The target is always the second-to-last entry of SheetInfos, whatever sheet is
                // being adjusted; with five sheets this is index 3.
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2; //Vị trí sheet 02/KHBS
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];

                //Các ô cần điền
                int cotMaVung = HTKKFile.ColumnLettersToIndex("B");
                // Column letters are turned into indices that the code treats as 1-based: every
                // cell access below subtracts 1, so "B" addresses grid column index
                // (ColumnLettersToIndex("B") - 1).
                int cotMaHH = HTKKFile.ColumnLettersToIndex("E");
                int cotMaTieuMuc = HTKKFile.ColumnLettersToIndex("BA");
                int cotTenTieuMuc = HTKKFile.ColumnLettersToIndex("BC");
                int cotMstNNT = HTKKFile.ColumnLettersToIndex("M");
                int cotMstCha = HTKKFile.ColumnLettersToIndex("BB");
                int cotTenNNT = HTKKFile.ColumnLettersToIndex("P");
                int cotMaTinhNNT = HTKKFile.ColumnLettersToIndex("AO");
                // MenuID is tested with a substring Contains on the comma-joined list; when it
                // matches, the district name and code go to columns V and BE instead of T and AP,
                // and the header's commune/ward fields are used instead of the district ones.
                int cotTenHuyenNNT = HTKKFile.ColumnLettersToIndex(("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? "V" : "T"));
                int cotMaHuyenNNT = HTKKFile.ColumnLettersToIndex(("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? "BE" : "AP"));
                int cotTenCqt = HTKKFile.ColumnLettersToIndex("X");
                int cotMaCqt = HTKKFile.ColumnLettersToIndex("AQ");
                int cotMaCqtCha = HTKKFile.ColumnLettersToIndex("AB");
                int cotMaCqtCon = HTKKFile.ColumnLettersToIndex("AR");
                int cotChenhlech = HTKKFile.ColumnLettersToIndex("AF");
                int cotSoTienThang  = HTKKFile.ColumnLettersToIndex("AU");
                int cotKyThue = HTKKFile.ColumnLettersToIndex("AU");
                int cotDenKyThue = HTKKFile.ColumnLettersToIndex("AV");
                int cotNguoiTao = HTKKFile.ColumnLettersToIndex("AW");
                int cotSoTienPhaiNop  = HTKKFile.ColumnLettersToIndex("BD");
                //End Các ô cần điền
                //LanTruoc
                int sheetIndexLanTruoc = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                // Each mapping attribute falls back to an empty string when absent, and SheetIndex
                // above falls back to -1. MCTPath, MaTCTPath and PrefixPath are XML paths used to
                // find the amount, sub-item code and parent tax-code cells among a sheet's static
                // cells.
                string sheetNameLanTruoc = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string mctLanTruoc = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string mctPath = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string tctPath = mapCt.Attributes["TCTPath"] == null ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                string maTctPath = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string loaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                string suaPhanBo = _mapMct !=null && _mapMct.Attributes["SuaPhanBo"] != null ? _mapMct.Attributes["SuaPhanBo"].Value : "";
                string prefixPath = mapCt.Attributes["PrefixPath"] == null ? "" : mapCt.Attributes["PrefixPath"].Value.Trim();
                string phanBoTheoTsc = mapCt.Attributes["PhanBoTheoTSC"] == null ? "" : mapCt.Attributes["PhanBoTheoTSC"].Value.ToString().Trim();

                // Guard: nothing happens unless this call is for the sheet named in the mapping
                // and province allocation is switched on with the exact value "1"; returning here
                // also skips the reindex at the end.
                if (sheetIndexToDieuChinh != sheetIndexLanTruoc || string.IsNullOrEmpty(phanBoTheoTsc) || phanBoTheoTsc != "1")
                    return;
                // Previous-filing data for the same sheet index supplies the amount that the new
                // amount is compared against, and it is the only data source when the live sheet
                // is absent.
                HTKKCMCSheetInfo sheetInfoLanTruoc = WinFnProcess.ReadSheet_LanTruoc(sheetIndexLanTruoc);

                //End LanTruoc

                FarPoint.Win.Spread.SheetView sv = winFpSpread.Sheets[sheetIndex];
                //Thông tin vùng trên SView
                HTKKCMCTableInfo tableToTk = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[toTableIndex];

                // rowAddIndex starts at the last existing data row offset. With a template start
                // of 10 and 3 rows, rowAddIndex is 2 and the next new row is written at grid index
                // 10 + 2 - 1 = 11.
                int rowStart = tableToTk.Location.DataLocationTemplateRowStart;
                int rowAddIndex = tableToTk.RowsValues.Count - 1;

                //Các cột dùng để so sánh dòng trong View
                List<int> listColView = new List<int>();
                // The order of these columns must match the order of values pushed into
                // listRowData in both branches, because GetRowIndexInSViewByCompares pairs them by
                // position: code, taxpayer ID, province, district, parent office, child office,
                // then optionally the parent tax code.
                listColView.Add(cotMaTieuMuc);
                listColView.Add(cotMstNNT);
                listColView.Add(cotMaTinhNNT);
                listColView.Add(cotMaHuyenNNT);
                listColView.Add(cotMaCqt);
                listColView.Add(cotMaCqtCon);
                // Column BD is added to the key only when PrefixPath is configured; the new-row
                // code writes the parent tax code into that same column, so later calls can match
                // on it.
                if (!string.IsNullOrEmpty(prefixPath))
                    listColView.Add(cotSoTienPhaiNop);

                List<int> listColLanTruocIndex = new List<int>();

                //Đọc sheet điều chỉnh bổ sung
                HTKKCMCSheetInfo sheetInfoToBoSung = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexLanTruoc];
                // The live supplementary sheet is used only when both its metadata and its grid
                // view exist; otherwise control falls to the previous-filing branch below.
                FarPoint.Win.Spread.SheetView svBS = sheetInfoToBoSung == null ? null : winFpSpread.Sheets[sheetIndexLanTruoc];

                // These predicates pick static cells by exact XmlPath match; FirstOrDefault yields
                // null when no cell carries the configured path, including when the path attribute
                // was missing and is therefore empty.
                Func<HTKKCMCCellInfo, bool> IsSoTien = delegate(HTKKCMCCellInfo cell)
                {
                    return cell.XmlPath == mctPath;
                };
                Func<HTKKCMCCellInfo, bool> IsMaTieuMuc = delegate(HTKKCMCCellInfo cell)
                {
                    return cell.XmlPath == maTctPath;
                };
                Func<HTKKCMCCellInfo, bool> IsMstCha = delegate(HTKKCMCCellInfo cell)
                {
                    return cell.XmlPath == prefixPath;
                };

                // Live-sheet branch: the current amount for the sub-item is merged into the target
                // table, either added to a matching row or written as a new row holding the change
                // from the previous filing.
                if (sheetInfoToBoSung != null && svBS != null)
                {
                    //Lấy ô tiền bổ sung
                    HTKKCMCCellInfo soTienBSRng = sheetInfoToBoSung.StaticCells.FirstOrDefault(IsSoTien);
                    //Lấy ô mã tiểu mục bổ sung
                    HTKKCMCCellInfo machuongNNThueBSRng = sheetInfoToBoSung.StaticCells.FirstOrDefault(IsMaTieuMuc);
                    //Lấy ô MST bổ sung
                    HTKKCMCCellInfo maSoThueNNTBSRng = sheetInfoToBoSung.StaticCells.FirstOrDefault(IsMstCha);
                    if (machuongNNThueBSRng != null)
                    {
                        //Đưa index vào danh sách so sánh nguyên dòng
                        if (listColLanTruocIndex.Count == 0)
                        {
                            listColLanTruocIndex.Add(machuongNNThueBSRng.CellTemplate.ColIndex);
                            if (maSoThueNNTBSRng != null)
                                listColLanTruocIndex.Add(maSoThueNNTBSRng.CellTemplate.ColIndex);
                        } 
                        //Đọc dữ liệu bổ sung
                        string machuongNNThueValBS = machuongNNThueBSRng != null ? Convert.ToString(svBS.Cells[machuongNNThueBSRng.CellTemplate.RowIndex - 1, machuongNNThueBSRng.CellTemplate.ColIndex - 1].Value) : "";
                        // An empty sub-item name (unknown code, empty code, or a lookup error)
                        // means no row is touched for this sheet.
                        string tenTieuMuc = GetTenTieuMucTuMa(machuongNNThueValBS);
                        if (tenTieuMuc != null && !string.IsNullOrEmpty(tenTieuMuc.ToString()))
                        {
                            // The amount is read from the grid cell, converting the template's
                            // 1-based row and column to grid indices; a null cell value converts
                            // to 0.
                            double soTienDaNopVal = Convert.ToDouble(svBS.Cells[soTienBSRng.CellTemplate.RowIndex - 1, soTienBSRng.CellTemplate.ColIndex - 1].Value);
                            string mstNNTVal = WinSettings.HTKKHeaderInfo.mst;
                            // The taxpayer name shown in the new row comes from the header's
                            // tenTinhNNT field.
                            string tenNNTVal = WinSettings.HTKKHeaderInfo.tenTinhNNT;
                            string tenHuyenNNTVal = ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? WinSettings.HTKKHeaderInfo.tenXaPhuongNNT : WinSettings.HTKKHeaderInfo.tenHuyenNNT);
                            string tenCqtVal = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;
                            // maCqtVal takes the header's tenCQTNoiNop value and is later written
                            // to the parent-office column AB.
                            string maCqtVal = WinSettings.HTKKHeaderInfo.tenCQTNoiNop;

                            string maTinhNNTVal = WinSettings.HTKKHeaderInfo.maTinhNNT;
                            string maHuyenNNTVal = ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? WinSettings.HTKKHeaderInfo.maXaPhuongNNT : WinSettings.HTKKHeaderInfo.maHuyenNNT);
                            string maCqtCapCucVal = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
                            string maCqtCon = WinSettings.HTKKHeaderInfo.maCQTNoiNop;
                            string maMstChaVal = "";
                            //Lấy ô MST bổ sung
                            if ( maSoThueNNTBSRng != null)
                                maMstChaVal = maSoThueNNTBSRng.Value;
                            if (!string.IsNullOrEmpty(soTienDaNopVal.ToString()))
                            {
                                //Lưu dòng vào danh sách để so sánh
                                List<string> listRowData = new List<string>();
                                // Null header values become empty strings so the comparison with
                                // blank grid cells still lines up.
                                listRowData.Add(machuongNNThueValBS == null ? "" : machuongNNThueValBS.ToString());
                                listRowData.Add(mstNNTVal == null ? "" : mstNNTVal.ToString());
                                listRowData.Add(maTinhNNTVal == null ? "" : maTinhNNTVal.ToString());
                                listRowData.Add(maHuyenNNTVal == null ? "" : maHuyenNNTVal.ToString());
                                listRowData.Add(maCqtCapCucVal == null ? "" : maCqtCapCucVal.ToString());
                                listRowData.Add(maCqtCon == null ? "" : maCqtCon.ToString());
                                if (maSoThueNNTBSRng != null)
                                {
                                    //Lưu dòng vào danh sách để so sánh
                                    listRowData.Add(maMstChaVal);
                                }
                                // Stays 0 when there is no previous filing, no amount cell, or the
                                // formatted text is empty, so a new row's difference is then the
                                // full current amount.
                                double soTienDaNopValLanTruoc = 0;
                                if (sheetInfoLanTruoc != null)
                                {
                                    HTKKCMCCellInfo soTienDaNopValLT = sheetInfoLanTruoc.StaticCells.FirstOrDefault(IsSoTien);
                                    if (soTienDaNopValLT != null)
                                    {
                                        // The stored previous value is first passed through
                                        // FormatValueLanTruocStatic, and only non-empty text is
                                        // parsed as a number.
                                        string soTienDaNopLTText = FormatValueLanTruocStatic(soTienDaNopValLT, soTienDaNopValLT.Value);
                                        if (!string.IsNullOrEmpty(soTienDaNopLTText))
                                            soTienDaNopValLanTruoc = Convert.ToDouble(soTienDaNopLTText);
                                    }
                                }
                                //Lấy số dòng trên spreads so sánh
                                List<int> rowIndexInViewTmp = GeneralFunctions.GetRowIndexInSViewByCompares(sv,tableToTk, listColView, listRowData);
                                // Only the first matching row is used if several rows share the
                                // same key.
                                if (rowIndexInViewTmp.Count > 0)
                                {
                                    var soTienBSVal = sv.Cells[rowIndexInViewTmp[0] - 1, cotChenhlech - 1].Value;
                                    //Gán số tiền hiện tại bằng số cũ + số bổ sung
                                    sv.Cells[rowIndexInViewTmp[0] - 1, cotChenhlech - 1].Value = soTienBSVal != null && !string.IsNullOrEmpty(soTienBSVal.ToString().Trim()) ? Convert.ToDouble(soTienBSVal) + soTienDaNopVal : soTienDaNopVal;
                                }
                                else
                                {
                                    // A new row is created only when the amount actually changed.
                                    // For example, a current 1,200 against a previous 1,000
                                    // creates a row with a difference of 200, while equal amounts
                                    // add nothing.
                                    if (soTienDaNopVal != soTienDaNopValLanTruoc)
                                    {
                                        // When rowAddIndex is 0, the first table row is filled in
                                        // place; from the second new row on, a row is inserted
                                        // after the last one before filling.
                                        if (rowAddIndex > 0)
                                        {
                                            //Nếu có ít nhất 1 dòng dưới view trước đó thì add thêm dòng 
                                            WinSpreadProcess.InsertTableRow(sv, rowStart + rowAddIndex - 1, -1, rowStart + rowAddIndex - 1, -1, -1, sheetInfo, toTableIndex);
                                        }
                                        //Bổ sung thông tin chữ ký nếu k có từ trước
                                        ThongTinThemChoKHBSMoi(sv, rowStart + rowAddIndex, cotKyThue, sheetIndexLanTruoc, cotDenKyThue, sheetNameLanTruoc, cotNguoiTao, loaiThue);
                                        //Điền dữ liệu
                                        if (string.IsNullOrEmpty(maMstChaVal))
                                            sv.Cells[rowStart + rowAddIndex - 1, cotMaHH - 1].Value = GeneralFunctions.FormatKey2(machuongNNThueValBS, tenTieuMuc.ToString(), " - ");
                                        else
                                        {
                                            List<string> listKey = new List<string>();
                                            listKey.Add(maMstChaVal);
                                            listKey.Add(machuongNNThueValBS);
                                            listKey.Add(tenTieuMuc.ToString());
                                            var formatKey = GeneralFunctions.ListToString(listKey, " - ");
                                            sv.Cells[rowStart + rowAddIndex - 1, cotMaHH - 1].Value = formatKey;
                                        }
                                        // Despite its name, this value is the sub-item name,
                                        // prefixed with the parent tax code when there is one, and
                                        // it goes to the name column BC while the bare code goes
                                        // to BA.
                                        var maTieuMuc = !string.IsNullOrEmpty(maMstChaVal) ? GeneralFunctions.FormatKey2(maMstChaVal, tenTieuMuc, " - ") : tenTieuMuc;
                                        sv.Cells[rowStart + rowAddIndex - 1, cotMaTieuMuc - 1].Value = machuongNNThueValBS;
                                        sv.Cells[rowStart + rowAddIndex - 1, cotTenTieuMuc - 1].Value = maTieuMuc;
                                        sv.Cells[rowStart + rowAddIndex - 1, cotMstNNT - 1].Value = mstNNTVal;
                                        // Column BB receives the taxpayer's own ID here, while the
                                        // parent tax code itself goes to column BD further down.
                                        sv.Cells[rowStart + rowAddIndex - 1, cotMstCha - 1].Value = mstNNTVal;
                                        sv.Cells[rowStart + rowAddIndex - 1, cotTenNNT - 1].Value = tenNNTVal != null ? tenNNTVal : "";
                                        sv.Cells[rowStart + rowAddIndex - 1, cotMaTinhNNT - 1].Value = maTinhNNTVal != null ? maTinhNNTVal : "";
                                        sv.Cells[rowStart + rowAddIndex - 1, cotTenHuyenNNT - 1].Value = tenHuyenNNTVal != null ? tenHuyenNNTVal : "";
                                        sv.Cells[rowStart + rowAddIndex - 1, cotMaHuyenNNT - 1].Value = maHuyenNNTVal != null ? maHuyenNNTVal : "";
                                        // The office name is looked up from the parent-office code
                                        // instead of using the header's name field.
                                        tenCqtVal = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(maCqtCapCucVal, false);
                                        sv.Cells[rowStart + rowAddIndex - 1, cotTenCqt - 1].Value = tenCqtVal != null ? tenCqtVal : "";

                                        sv.Cells[rowStart + rowAddIndex - 1, cotMaCqt - 1].Value = maCqtCapCucVal != null ? maCqtCapCucVal : "";
                                        sv.Cells[rowStart + rowAddIndex - 1, cotMaCqtCha - 1].Value = maCqtVal != null ? maCqtVal : "";
                                        sv.Cells[rowStart + rowAddIndex - 1, cotMaCqtCon - 1].Value = maCqtCon != null ? maCqtCon : "";
                                        // Difference = current amount minus previous amount; a
                                        // decrease produces a negative value.
                                        sv.Cells[rowStart + rowAddIndex - 1, cotChenhlech - 1].Value = soTienDaNopVal - soTienDaNopValLanTruoc;
                                        // Storing the parent tax code in BD makes the row
                                        // matchable by the optional last key column when
                                        // PrefixPath is set.
                                        sv.Cells[rowStart + rowAddIndex - 1, cotSoTienPhaiNop - 1].Value = maMstChaVal;
                                        // Advancing the offset makes the next new row in this call
                                        // insert after this one instead of overwriting it.
                                        rowAddIndex++;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Previous-filing-only branch: when the live sheet is absent, a sub-item that
                    // was declared before and now has no matching row is written as a reversal of
                    // its previous amount.
                    if (sheetInfoLanTruoc != null)
                    {
                        HTKKCMCCellInfo soTienDaNopLT = sheetInfoLanTruoc.StaticCells.FirstOrDefault(IsSoTien);
                        HTKKCMCCellInfo maTieuMucLT = sheetInfoLanTruoc.StaticCells.FirstOrDefault(IsMaTieuMuc);
                        HTKKCMCCellInfo maMstChaLT = sheetInfoLanTruoc.StaticCells.FirstOrDefault(IsMstCha);

                        double soTienDaNopValLanTruoc = 0;

                        // Both previous-filing cells are dereferenced directly here, unlike the
                        // live branch, which checks each cell before use.
                        string soTienDaNopLTVal = soTienDaNopLT.Value;
                        string maTieuMucLTVal = maTieuMucLT.Value;
                        string mstNNTVal = WinSettings.HTKKHeaderInfo.mst;
                        string tenNNTVal = WinSettings.HTKKHeaderInfo.tenTinhNNT;
                        string maTinhNNTVal = WinSettings.HTKKHeaderInfo.maTinhNNT;
                        string tenHuyenNNTVal = ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? WinSettings.HTKKHeaderInfo.tenXaPhuongNNT : WinSettings.HTKKHeaderInfo.tenHuyenNNT);
                        string maHuyenNNTVal = ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID) ? WinSettings.HTKKHeaderInfo.maXaPhuongNNT : WinSettings.HTKKHeaderInfo.maHuyenNNT);
                        string tenCqtCapCucVal = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;
                        string maCqtCapCucVal = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
                        string tenCqtNoiNopVal = WinSettings.HTKKHeaderInfo.tenCQTNoiNop;
                        string maCqtNoiNopVal = WinSettings.HTKKHeaderInfo.maCQTNoiNop;
                        string maMstChaLTVal = "";
                        // The parent tax code is read only when PrefixPath is configured, keeping
                        // listRowData the same length as listColView, which gains column BD under
                        // the same condition.
                        if (!string.IsNullOrEmpty(prefixPath))
                            maMstChaLTVal = maMstChaLT.Value;
                        string tenTieuMuc = GetTenTieuMucTuMa(maTieuMucLTVal);
                        if (!string.IsNullOrEmpty(tenTieuMuc))
                        {
                            List<string> listRowData = new List<string>();
                            listRowData.Add(maTieuMucLTVal);
                            listRowData.Add(mstNNTVal);
                            listRowData.Add(maTinhNNTVal);
                            listRowData.Add(maHuyenNNTVal);
                            listRowData.Add(maCqtCapCucVal);
                            listRowData.Add(maCqtNoiNopVal);
                            if (!string.IsNullOrEmpty(prefixPath))
                                listRowData.Add(maMstChaLTVal);
                            // The raw stored amount is normalised before parsing; an empty result
                            // leaves the previous amount at 0.
                            soTienDaNopLTVal = FormatValueLanTruocStatic(soTienDaNopLT, soTienDaNopLTVal);

                            if (!string.IsNullOrEmpty(soTienDaNopLTVal))
                                soTienDaNopValLanTruoc = Convert.ToDouble(soTienDaNopLTVal);
                            List<int> rowIndexInViewTmp = GeneralFunctions.GetRowIndexInSViewByCompares(sv,tableToTk, listColView, listRowData);
                            // Nothing is written when a row with this key already exists, so
                            // existing rows are not overwritten.
                            if (!(rowIndexInViewTmp.Count > 0))
                            {
                                // A zero previous amount yields no reversal row. A previous amount
                                // of 300 yields a new row whose difference is -300.
                                if (soTienDaNopValLanTruoc != 0)
                                {
                                    // Same insert rule as the live branch: insert only when at
                                    // least one table row has already been used.
                                    if (rowAddIndex > 0)
                                    {
                                        //Nếu có ít nhất 1 dòng dưới view trước đó thì add thêm dòng 
                                        WinSpreadProcess.InsertTableRow(sv, rowStart + rowAddIndex - 1, -1, rowStart + rowAddIndex - 1, -1, -1, sheetInfo, toTableIndex);
                                    }
                                    //Bổ sung thông tin chữ ký nếu k có từ trước
                                    ThongTinThemChoKHBSMoi(sv, rowStart + rowAddIndex, cotKyThue, sheetIndexLanTruoc, cotDenKyThue, sheetNameLanTruoc, cotNguoiTao, loaiThue);
                                    //Điền dữ liệu
                                    if (string.IsNullOrEmpty(maMstChaLTVal))
                                        sv.Cells[rowStart + rowAddIndex - 1, cotMaHH - 1].Value = GeneralFunctions.FormatKey2(maTieuMucLTVal, tenTieuMuc, " - ");
                                    else
                                    {
                                        List<string> listKey = new List<string>();
                                        listKey.Add(maMstChaLTVal);
                                        listKey.Add(maTieuMucLTVal);
                                        listKey.Add(tenTieuMuc);
                                        var formatKey = GeneralFunctions.ListToString(listKey, " - ");
                                        sv.Cells[rowStart + rowAddIndex - 1, cotMaHH - 1].Value = formatKey;
                                    }
                                    var maTieuMuc = !string.IsNullOrEmpty(maMstChaLTVal) ? GeneralFunctions.FormatKey2(maMstChaLTVal, tenTieuMuc, " - ") : tenTieuMuc;
                                    sv.Cells[rowStart + rowAddIndex - 1, cotTenTieuMuc - 1].Value = maTieuMuc;
                                    sv.Cells[rowStart + rowAddIndex - 1, cotMaTieuMuc - 1].Value = maTieuMucLTVal;
                                    sv.Cells[rowStart + rowAddIndex - 1, cotMstNNT - 1].Value = mstNNTVal;//MST
                                    sv.Cells[rowStart + rowAddIndex - 1, cotMstCha - 1].Value = mstNNTVal;
                                    sv.Cells[rowStart + rowAddIndex - 1, cotTenNNT - 1].Value = tenNNTVal; //Ten
                                    sv.Cells[rowStart + rowAddIndex - 1, cotMaTinhNNT - 1].Value = maTinhNNTVal;
                                    sv.Cells[rowStart + rowAddIndex - 1, cotTenHuyenNNT - 1].Value = tenHuyenNNTVal;
                                    sv.Cells[rowStart + rowAddIndex - 1, cotMaHuyenNNT - 1].Value = maHuyenNNTVal;
                                    // The office name is again taken from the lookup by
                                    // parent-office code, replacing the header's name value before
                                    // it is written.
                                    tenCqtCapCucVal = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(maCqtCapCucVal, false);
                                    sv.Cells[rowStart + rowAddIndex - 1, cotTenCqt - 1].Value = tenCqtCapCucVal;
                                    sv.Cells[rowStart + rowAddIndex - 1, cotMaCqt - 1].Value = maCqtCapCucVal;

                                    // In this branch column AB receives the header's tenCQTNoiNop
                                    // value and column AR receives maCQTNoiNop.
                                    sv.Cells[rowStart + rowAddIndex - 1, cotMaCqtCha - 1].Value = tenCqtNoiNopVal;
                                    sv.Cells[rowStart + rowAddIndex - 1, cotMaCqtCon - 1].Value = maCqtNoiNopVal;

                                    // The difference is the negated previous amount because no
                                    // current amount exists for this sub-item.
                                    sv.Cells[rowStart + rowAddIndex - 1, cotChenhlech - 1].Value = -1 * soTienDaNopValLanTruoc;
                                    sv.Cells[rowStart + rowAddIndex - 1, cotSoTienPhaiNop - 1].Value = maMstChaLTVal;
                                    rowAddIndex++;
                                }
                            }

                        }
                    }
                }

                // Reindexing runs after all inserts on every path that passes the guard, including
                // when nothing was added.
                GeneralFunctions.fpSpReindexingSheetTemplate(sv, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex]);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Returns the display name of a sub-item code valid at the first day of the current
        /// declaration period. An empty or null code returns "" without a lookup, and any lookup
        /// error is logged and also returns "". Callers treat "" as the signal to skip the row.
        /// </summary>
        public string GetTenTieuMucTuMa(string maTieuMuc)
        {
            try
            {
                if (string.IsNullOrEmpty(maTieuMuc))
                    return "";
                // The period start from the shared settings is used so the name follows the
                // catalogue in force for that declaration period.
                DateTime tuThangDen = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                return (GeneralFunctions.GetTenTmByMaTm(maTieuMuc, tuThangDen));
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return "";
            }
        }
    }
}

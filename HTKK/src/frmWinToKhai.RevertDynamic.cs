/*
 * Fills one row of the grid's last sheet from an XML mapping node that names a source sheet, table
 * and indicator. The method reads the mapping attributes and finds the matching cell template in
 * the source table. It takes that table from the live sheet, or from sheet info read by
 * ReadSheet_LanTruoc when the sheet has no info. When compare paths are given, it also looks for
 * the one source row whose key columns match values already in the target row. It then writes
 * caption, indicator code, key, classification, sub-item code and cell formatting into fixed
 * lettered columns. Any exception is logged and swallowed, so the row can be left partly written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using System.Xml;
using TAX.HTKK.Utilities.Core;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using TAX.HTKK.Business;

using System.Drawing.Printing;
using System.Linq;
using TBARCODE5Lib;
using TAX.HTKK.Utilities.Entity;
using System.Security.Cryptography.X509Certificates;
using FarPoint.Win;
using Ionic.Zip;
using System.Reflection;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        #region 
        /// <summary>
        /// row_01_1_KHBS is one-based: every cell access subtracts one. The row must already hold
        /// its address and code values in the BD to BL and V columns, because those are read before
        /// anything is written.
        /// </summary>
        public void RevertDynamicFromXml_01_1_KHBS(XmlNode mapCt, int row_01_1_KHBS)
        {
            try
            {

                // A missing SheetIndex gives -1 and a missing string attribute gives an empty
                // string. The empty-string defaults make the later IsNullOrEmpty tests and the
                // "###" split behave as if the attribute were not set.
                int sheetIndex = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                string sheetName = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string tablePath = mapCt.Attributes["TablePath"] == null ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                string MCT = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string MCTPath = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string TCTPath = mapCt.Attributes["TCTPath"] == null ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                string MaTCTPath = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string loaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                string Caption = mapCt.Attributes["Caption"] == null ? "" : mapCt.Attributes["Caption"].Value.ToString().Trim();
                string DVTPath = mapCt.Attributes["DVTPath"] != null ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "";
                string MaDVTPath = mapCt.Attributes["MaDVTPath"] != null ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "";
                string loai_chi_tieu = mapCt.Attributes["LoaiChiTieu"] != null ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "";
                string manual = mapCt.Attributes["Manual"] != null ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "";
                // A non-numeric NopThua value throws here, before any cell is written, and the
                // catch at the end logs it.
                int idx_nop_thua = mapCt.Attributes["NopThua"] != null ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0;
                string maTieuMuc = "";
                // The mapping-level sub-item code is used only when the first child named
                // MaTieuMucPath carries a MaTieuMuc attribute. Otherwise maTieuMuc stays empty and
                // is looked up later from the source table.
                var tieumucNodePath = _mapMctTieuMuc == null ? null : _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Name == "MaTieuMucPath");
                if (tieumucNodePath != null && tieumucNodePath.Attributes["MaTieuMuc"] != null)
                    maTieuMuc = tieumucNodePath.Attributes["MaTieuMuc"].Value.Trim();

                #region thay vị trí cột thứ 6

                // Each use below subtracts one, so these letter positions are treated as one-based
                // column numbers on both sheets.
                int first_col_index = HTKKFile.ColumnLettersToIndex("B");
                int second_col_index = HTKKFile.ColumnLettersToIndex("H");
                int third_col_index = HTKKFile.ColumnLettersToIndex("BY");

                int fourth_col_index = HTKKFile.ColumnLettersToIndex("P");
                int fifth_col_index = HTKKFile.ColumnLettersToIndex("R");
                int sixth_col_index = HTKKFile.ColumnLettersToIndex("V");
                int nine_col_index = HTKKFile.ColumnLettersToIndex("Z");
                int ten_col_index = HTKKFile.ColumnLettersToIndex("AD");
                int eleven_col_index = HTKKFile.ColumnLettersToIndex("AH");
                int twelve_col_index = HTKKFile.ColumnLettersToIndex("CA");
                int thirteen_col_index = HTKKFile.ColumnLettersToIndex("BR");
                int fourteen_col_index = HTKKFile.ColumnLettersToIndex("BS");
                int fifteen_col_index = HTKKFile.ColumnLettersToIndex("BT");
                int nineteen_col_index = HTKKFile.ColumnLettersToIndex("G");
                int twenty_col_index = HTKKFile.ColumnLettersToIndex("BV");
                int twentyone_col_index = HTKKFile.ColumnLettersToIndex("BX");
                int twentytwo_col_index = HTKKFile.ColumnLettersToIndex("BW");
                int twenty_three_col_index = HTKKFile.ColumnLettersToIndex("BD");
                int twenty_four_col_index = HTKKFile.ColumnLettersToIndex("BN");
                int twenty_five_col_index = HTKKFile.ColumnLettersToIndex("BO");
                int twenty_six_col_index = HTKKFile.ColumnLettersToIndex("BM");
                int twenty_seven_col_index = HTKKFile.ColumnLettersToIndex("BD");
                int twenty_eight_col_index = HTKKFile.ColumnLettersToIndex("BE");
                int twenty_nine_col_index = HTKKFile.ColumnLettersToIndex("BF");
                int thirty_col_index = HTKKFile.ColumnLettersToIndex("BG");
                int thirty_one_col_index = HTKKFile.ColumnLettersToIndex("BH");
                int thirty_two_col_index = HTKKFile.ColumnLettersToIndex("BI");
                int thirty_three_col_index = HTKKFile.ColumnLettersToIndex("BJ");
                int thirty_four_col_index = HTKKFile.ColumnLettersToIndex("BK");
                int thirty_five_col_index = HTKKFile.ColumnLettersToIndex("BL");
                int thirty_six_col_index = HTKKFile.ColumnLettersToIndex("BQ");
                int thirty_seven_col_index = HTKKFile.ColumnLettersToIndex("CE");
                #endregion

                // The target row always sits on the last configured sheet, whatever sheet the
                // mapping points to.
                int re_last_sheet = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;

                FarPoint.Win.Spread.SheetView sv_last = winFpSpread.Sheets[re_last_sheet];

                // These texts from the target row are the compare keys for finding the source row.
                // An empty key moves the search to the next fallback.
                string _ctDiaChiDoiTuongNop = sv_last.Cells[row_01_1_KHBS - 1, twenty_nine_col_index - 1].Text.Trim();
                string _ctTenQuanHuyen = sv_last.Cells[row_01_1_KHBS - 1, twenty_eight_col_index - 1].Text.Trim();
                string _ctTenTinhThanh = sv_last.Cells[row_01_1_KHBS - 1, thirty_one_col_index - 1].Text.Trim();
                string _ctMaTinhThanh = sv_last.Cells[row_01_1_KHBS - 1, thirty_col_index - 1].Text.Trim();
                string _ctMaQuanHuyen = sv_last.Cells[row_01_1_KHBS - 1, thirty_three_col_index - 1].Text.Trim();
                string _ctMaXa = sv_last.Cells[row_01_1_KHBS - 1, thirty_two_col_index - 1].Text.Trim();
                string _ctTenXa = sv_last.Cells[row_01_1_KHBS - 1, thirty_five_col_index - 1].Text.Trim();
                string _ctMaTinhThanhTruocSapNhap = sv_last.Cells[row_01_1_KHBS - 1, thirty_four_col_index - 1].Text.Trim();
                string _ctMaQuanHuyenTruocSapNhap = sv_last.Cells[row_01_1_KHBS - 1, sixth_col_index - 1].Text.Trim();

                // When the sheet has no info, the table comes from the previously read sheet and
                // sv stays null. That skips the row search and the cell-type copy further down.
                var sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];

                HTKKCMCSheetInfo hTKKCMCSheetInfo_2 = null;
                if (sheetInfo == null)
                    hTKKCMCSheetInfo_2 = WinFnProcess.ReadSheet_LanTruoc(sheetIndex);

                FarPoint.Win.Spread.SheetView sv = sheetInfo == null ? null : winFpSpread.Sheets[sheetIndex];
                HTKKCMCTableInfo tableInfo = sheetInfo != null ? sheetInfo.Tables.FirstOrDefault(x => x.Location.TableName == tablePath) : hTKKCMCSheetInfo_2.Tables.FirstOrDefault(x => x.Location.TableName == tablePath);
                HTKKCMCTableCellInfo _hTKKCMCTableCellInfo = (tableInfo == null) ? null : tableInfo.RowsInfo.Cells.FirstOrDefault(x => x.CellTemplate.MCTSpecial == MCT);
                // If no cell template has MCTSpecial equal to MCT, the method returns before
                // touching the target row.
                if (_hTKKCMCTableCellInfo == null) return;
                // The template's first data row is the fallback source row when no single matching
                // row is found.
                int rowindex = tableInfo == null ? -1 : tableInfo.Location.DataLocationTemplateRowStart;
                int rowIndexInSheet = -1;


                // A row search needs TCTPath, a table and a live sheet. Without any of them the
                // sub-item code is looked up from saved row values instead.
                if (!string.IsNullOrEmpty(TCTPath) && tableInfo != null && sv != null)
                {
                    List<HTKKCMCTableCellInfo> lst_list = new List<HTKKCMCTableCellInfo>();

                    // Each "###"-separated part is matched case-insensitively against MCTSpecial
                    // within the same table path, giving one compare column per part.
                    List<string> lstMctPath = GeneralFunctions.SplitString(TCTPath, "###");
                    foreach (var item in lstMctPath)
                    {
                        HTKKCMCTableCellInfo r = (tableInfo == null) ? null : tableInfo.RowsInfo.Cells.FirstOrDefault(x => x.CellTemplate.TablePath.ToUpper().Equals(tablePath.ToUpper()) && x.CellTemplate.MCTSpecial.ToUpper().Equals(item.ToUpper()));
                        lst_list.Add(r);
                    }

                    var list = new List<int>();
                    foreach (var item in lst_list)
                    {
                        HTKKCMCTableCellInfo r = item;
                        list.Add(r.CellTemplate.ColIndex);
                    }
                    // With two or more compare columns, the ward name is matched across all of
                    // them, and the pre-merger district code is matched on the indicator's own
                    // column. The two results go through GetValuesExistsCompare, and a row is
                    // taken only when it returns exactly one entry.
                    if (list.Count > 1)
                    {
                        var _rowIndexInSViewCompare2 = GeneralFunctions.GetRowIndexInSViewByCompares2(sv, tableInfo, list, _ctTenXa);

                        var _rowIndexInSView = GeneralFunctions.GetRowIndexInSViewByCompare(sv, tableInfo, _hTKKCMCTableCellInfo.CellTemplate.ColIndex, _ctMaQuanHuyenTruocSapNhap);

                        var array = GeneralFunctions.GetValuesExistsCompare(_rowIndexInSViewCompare2, _rowIndexInSView);
                        if (array.Count == 1)
                            rowIndexInSheet = array[0];
                    }
                    else
                    {
                        if (list.Count > 0)
                        {
                            // With one compare column, the key is the address if present, else the
                            // district code, else the ward name. For example, an empty address and
                            // a district code of "X" search for "X". Zero or several hits leave
                            // rowIndexInSheet at -1.
                            var _rowIndexInSView = GeneralFunctions.GetRowIndexInSViewByCompare(sv, tableInfo, list[0], !string.IsNullOrEmpty(_ctDiaChiDoiTuongNop) ? _ctDiaChiDoiTuongNop : !string.IsNullOrEmpty(_ctMaQuanHuyen) ? _ctMaQuanHuyen : _ctTenXa);
                            if (_rowIndexInSView.Count == 1)
                                rowIndexInSheet = _rowIndexInSView[0];
                        }

                    }

                    // The sub-item code is read from the matched row only when the mapping gave
                    // none and a row was actually found.
                    if (tieumucNodePath != null && string.IsNullOrEmpty(maTieuMuc) && rowIndexInSheet >= 0 && tieumucNodePath.Attributes["MaTieuMucPath"] != null && sv != null && tableInfo != null)
                    {
                        maTieuMuc = TimTieuMucDynamicInTable(tieumucNodePath, sv, tableInfo, rowIndexInSheet);
                    }
                }
                else
                {
                    // FindIndexTieuMuc may replace tieumucNodePath and maTieuMuc through ref. When
                    // it returns a column index but no code, the saved row values are scanned for
                    // the first non-empty entry in that column. If every entry is empty, maTieuMuc
                    // ends null or empty.
                    int indexTieuMuc = FindIndexTieuMuc(tableInfo, sheetIndex, tablePath, MCTPath, ref tieumucNodePath, ref maTieuMuc);
                    if (string.IsNullOrEmpty(maTieuMuc) && indexTieuMuc >= 0)
                    {
                        foreach (HTKKCMCRowValue item in tableInfo.RowsValues)
                        {
                            maTieuMuc = item.RowValue[indexTieuMuc];
                            if (!string.IsNullOrEmpty(maTieuMuc)) break;
                        }

                    }

                }

                ThongTinThemChoKHBSMoi(sv_last, row_01_1_KHBS, fourteen_col_index, sheetIndex, fifteen_col_index, sheetName, twenty_col_index, loaiThue);

                // Cột phân loại chi tiêu
                sv_last.Cells[row_01_1_KHBS - 1, twenty_three_col_index - 1].Value = loai_chi_tieu;

                // A missing Manual attribute is stored as "0".
                sv_last.Cells[row_01_1_KHBS - 1, twenty_four_col_index - 1].Value = string.IsNullOrEmpty(manual) ? "0" : manual;

                // The classification picks which pair of target-row columns is copied into H and
                // BY: 1 takes BF and BE, 2 takes BH and BG, 3 takes BJ and BI, and 4 takes the
                // trimmed BL text and BK. Any other value leaves H and BY as they were.
                if (loai_chi_tieu == "1")
                {
                    sv_last.Cells[row_01_1_KHBS - 1, second_col_index - 1].Value = sv_last.Cells[row_01_1_KHBS - 1, twenty_nine_col_index - 1].Value;
                    sv_last.Cells[row_01_1_KHBS - 1, third_col_index - 1].Value = sv_last.Cells[row_01_1_KHBS - 1, twenty_eight_col_index - 1].Value;
                }
                if (loai_chi_tieu == "2")
                {
                    sv_last.Cells[row_01_1_KHBS - 1, second_col_index - 1].Value = sv_last.Cells[row_01_1_KHBS - 1, thirty_one_col_index - 1].Value;
                    sv_last.Cells[row_01_1_KHBS - 1, third_col_index - 1].Value = sv_last.Cells[row_01_1_KHBS - 1, thirty_col_index - 1].Value;
                }
                if (loai_chi_tieu == "3")
                {
                    sv_last.Cells[row_01_1_KHBS - 1, second_col_index - 1].Value = sv_last.Cells[row_01_1_KHBS - 1, thirty_three_col_index - 1].Value;
                    sv_last.Cells[row_01_1_KHBS - 1, third_col_index - 1].Value = sv_last.Cells[row_01_1_KHBS - 1, thirty_two_col_index - 1].Value;
                }
                if (loai_chi_tieu == "4")
                {
                    string _ctMaXtra = Convert.ToString(sv_last.Cells[row_01_1_KHBS - 1, thirty_five_col_index - 1].Value).Trim();
                    sv_last.Cells[row_01_1_KHBS - 1, second_col_index - 1].Value = _ctMaXtra;
                    sv_last.Cells[row_01_1_KHBS - 1, third_col_index - 1].Value = sv_last.Cells[row_01_1_KHBS - 1, thirty_four_col_index - 1].Value;
                }


                sv_last.Cells[row_01_1_KHBS - 1, fourth_col_index - 1].Value = Caption;
                sv_last.Cells[row_01_1_KHBS - 1, twentyone_col_index - 1].Value = MCT;
                // Column BQ gets the key that FomartKey builds from the table path and the
                // indicator path.
                sv_last.Cells[row_01_1_KHBS - 1, thirty_six_col_index - 1].Value = Functions.FomartKey(tablePath, MCTPath);


                // With a live sheet and a template row above zero, the cell type is copied from
                // the matched source row, or from the template row when no single match was found,
                // and the value columns are then formatted. Otherwise the formatting comes from
                // the cell template alone.
                if (sv != null && rowindex > 0)
                {
                    GeneralFunctions.UpsertCellType(re_last_sheet, row_01_1_KHBS, sixth_col_index, sv, rowIndexInSheet < 0 ? rowindex : rowIndexInSheet, _hTKKCMCTableCellInfo.CellTemplate.ColIndex);
                    FormatCol4567(re_last_sheet, row_01_1_KHBS, sixth_col_index, sv_last, fifth_col_index, sixth_col_index, nine_col_index, ten_col_index);
                }
                else
                {
                    GeneralFunctions.FormatCol4567KHBSBySinfo(_hTKKCMCTableCellInfo, sv_last, row_01_1_KHBS, fifth_col_index, sixth_col_index, nine_col_index, ten_col_index);
                }



                sv_last.Cells[row_01_1_KHBS - 1, thirteen_col_index - 1].Value = maTieuMuc;

                sv_last.Cells[row_01_1_KHBS - 1, thirty_seven_col_index - 1].Value = idx_nop_thua;
                // Column BW records the template's control type, and Z copies whatever BM already
                // holds.
                sv_last.Cells[row_01_1_KHBS - 1, twentytwo_col_index - 1].Value = _hTKKCMCTableCellInfo.Controltype;
                sv_last.Cells[row_01_1_KHBS - 1, nine_col_index - 1].Value = sv_last.Cells[row_01_1_KHBS - 1, twenty_six_col_index - 1].Value;

                // For classifications other than 2 and 4, a non-empty ward name overwrites the H
                // value set above with the ward name and address joined by " - ". For
                // classification 1 this replaces the BF copy, and it also applies when the
                // classification is empty or unrecognised.
                if (loai_chi_tieu != "4" && loai_chi_tieu != "2" && !string.IsNullOrEmpty(_ctTenXa))
                {
                    sv_last.Cells[row_01_1_KHBS - 1, second_col_index - 1].Value = GeneralFunctions.FormatKey2(_ctTenXa, _ctDiaChiDoiTuongNop, " - ");
                }

                if (!string.IsNullOrEmpty(loaiThue))
                {
                    // A tax type switches column V to the accounting cell type. The currency setup
                    // runs only when the source sheet is live.
                    ChangeCellTypeHoachToan(row_01_1_KHBS, sixth_col_index);
                    if (sv != null) SetLoaiTienStatic(sv, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, string.Empty);
                }
                // Row height is set last, after all text in the row has been written.
                GeneralFunctions.SetRowHeight(sv_last, row_01_1_KHBS);
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's name and not rethrown, so callers
                // see no failure. Cells written before the error keep their new values.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }
}

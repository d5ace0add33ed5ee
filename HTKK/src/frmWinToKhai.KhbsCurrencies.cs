/*
 * Post-processes the supplementary-declaration sheets in the grid. Each method takes the last two
 * entries of WinSettings.ToKhaiInfo.SheetInfos as these sheets and reads the same positions in
 * winFpSpread.Sheets, so both lists must stay in the same order. ReSetControltypeAndConfig is the
 * main pass: for each detail row it looks up the code in column BQ in _mapMct, copies a cell type
 * and number format from the mapped sheet, then calls ChangeCellTypeHoachToan and
 * SetLoaiTienStatic to carry that type and the currency code onto the totals. Template row and
 * column indexes are 1-based, so cell indexers subtract 1. Every method logs and swallows its own
 * exceptions, so a failure keeps whatever was already written.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Linq;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using TAX.HTKK.Utilities.Entity;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// KHBS - 01_KHBS
        /// </summary>
        public void RevertDynamicFromXml_01_KHBS()
        {
            // If any of the three table paths below is absent, FindIndex gives -1 and the list
            // indexer throws into the catch before any row is written.
            try
            {
                // Lay cac cot can thiet
                int indexColWrite = HTKKFile.ColumnLettersToIndex("C");
                // Column AT holds the status text and AU the supplementary status; both are
                // combined into column C.
                int indexColTinhTrangDK = HTKKFile.ColumnLettersToIndex("AT");
                int indexColMaMauDK = HTKKFile.ColumnLettersToIndex("O");
                int indexColTinhTrangKBS = HTKKFile.ColumnLettersToIndex("AU");

                // Tu bien template lay thong tin
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                SheetView sView = this.winFpSpread.Sheets[sheetIndex];
                List<HTKKCMCTableInfo> tables = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables;
                int indexTableFind = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
                int indexTableFindMuc2 = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/ChiTiet");
                int indexTableFindMuc3 = tables.FindIndex(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/ChiTiet");
                
                HTKKCMCTableInfo tableInfo = tables[indexTableFind];
                HTKKCMCTableInfo tableInfoMuc2 = tables[indexTableFindMuc2];
                HTKKCMCTableInfo tableInfoMuc3 = tables[indexTableFindMuc3];

                // Lay rows va duyet vong lap
                int rowIndex = tableInfo.Location.DataLocationTemplateRowStart;
                // One pass per data row. DataLocationTemplateRowStart is 1-based, so a start of 20
                // reads Cells row 19 for i = 0, while SetRowHeight is given the 1-based row 20.
                for (int i = 0; i < tableInfo.RowsValues.Count; i++)
                {
                    string tinhTrangKBS = sView.Cells[rowIndex + i - 1, indexColTinhTrangKBS - 1].Text.Trim();
                    string tinhTrangDK = sView.Cells[rowIndex + i - 1, indexColTinhTrangDK - 1].Text.Trim();

                    // When both texts are present, C gets them joined by FormatKey2 with " - "
                    // between. Otherwise C gets the AT text alone, so a row that has only an AU
                    // value ends up with an empty C.
                    sView.Cells[rowIndex + i - 1, indexColWrite - 1].Text = (!string.IsNullOrEmpty(tinhTrangKBS) && !string.IsNullOrEmpty(tinhTrangDK)) ?
                        GeneralFunctions.FormatKey2(tinhTrangDK, tinhTrangKBS, " - ") : tinhTrangDK;

                    // Rows are set to height 30 to fit the combined text.
                    GeneralFunctions.SetRowHeight(sView, rowIndex + i, 30);
                }

                // Same rewrite for the Muc_II detail table.
                int rowIndexMuc2 = tableInfoMuc2.Location.DataLocationTemplateRowStart;
                for (int i = 0; i < tableInfoMuc2.RowsValues.Count; i++)
                {
                    string tinhTrangKBS = sView.Cells[rowIndexMuc2 + i - 1, indexColTinhTrangKBS - 1].Text.Trim();
                    string tinhTrangDK = sView.Cells[rowIndexMuc2 + i - 1, indexColTinhTrangDK - 1].Text.Trim();

                    sView.Cells[rowIndexMuc2 + i - 1, indexColWrite - 1].Text = (!string.IsNullOrEmpty(tinhTrangKBS) && !string.IsNullOrEmpty(tinhTrangDK)) ?
                        GeneralFunctions.FormatKey2(tinhTrangDK, tinhTrangKBS, " - ") : tinhTrangDK;

                    GeneralFunctions.SetRowHeight(sView, rowIndexMuc2 + i, 30);
                }

                // Same rewrite for the Muc_III detail table.
                int rowIndexMuc3 = tableInfoMuc3.Location.DataLocationTemplateRowStart;
                for (int i = 0; i < tableInfoMuc3.RowsValues.Count; i++)
                {
                    string tinhTrangKBS = sView.Cells[rowIndexMuc3 + i - 1, indexColTinhTrangKBS - 1].Text.Trim();
                    string tinhTrangDK = sView.Cells[rowIndexMuc3 + i - 1, indexColTinhTrangDK - 1].Text.Trim();

                    sView.Cells[rowIndexMuc3 + i - 1, indexColWrite - 1].Text = (!string.IsNullOrEmpty(tinhTrangKBS) && !string.IsNullOrEmpty(tinhTrangDK)) ?
                        GeneralFunctions.FormatKey2(tinhTrangDK, tinhTrangKBS, " - ") : tinhTrangDK;

                    GeneralFunctions.SetRowHeight(sView, rowIndexMuc3 + i, 30);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set lai control type cho cac dong ben toDocCT cho viec cap nhat data vao dung template
        /// Update 08/06/2015: Thay doi logic chọn vùng nhập !Thêm phần search loại tờ khai mới tại frmWinToKhaiSetup
        /// Lấy value của mã tờ khai, loại thuế => và update mapping codemap.xml !
        /// </summary>
        public void ReSetControltypeAndConfig()
        {
            // An exception on any row, such as a non-numeric mapping attribute, stops the rest of
            // the pass; rows already processed keep their changes.
            try
            {
                // Lay đúng cột, dòng, sheet hiện tại
                // Cột
                int colQDGH_01_KHBS = HTKKFile.ColumnLettersToIndex("BQ");
                // Column R is formatted together with V, Z and AD through FormatCol4567. V is the
                // cell whose type is replaced, and CE receives the NopThua flag.
                int colMCT_01_1_KHBS = HTKKFile.ColumnLettersToIndex("R");
                int colCMC = HTKKFile.ColumnLettersToIndex("V");
                int colMCT_01_2_KHBS = HTKKFile.ColumnLettersToIndex("Z");
                int colMCT_01_3_KHBS = HTKKFile.ColumnLettersToIndex("AD");
                int colSoThueNopThua_01Set1_KHBS = HTKKFile.ColumnLettersToIndex("CE");

                // This method works on the last sheet, the one holding the PL01_1_KHBS list.
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                SheetView sView = this.winFpSpread.Sheets[sheetIndex];
                List<HTKKCMCTableInfo> tables = sInfo.Tables;

                // LẶp qua table: Table đầu tiên là chi tiết
                for (int t = 0; t < tables.Count - 1; t++)
                {
                    // The loop bound tables.Count - 1 leaves the sheet's last table out, so only
                    // the earlier tables are scanned row by row.
                    int rowIndex = tables[t].Location.DataLocationTemplateRowStart;

                    // Lặp qua từng dòng
                    for (int i = 0; i < tables[t].RowsValues.Count; i++)
                    {
                        // Lấy giá trị mã qđ gia hạn đối chiếu
                        string valueForMap_QDGH = sView.Cells[rowIndex + i - 1, colQDGH_01_KHBS - 1].Text.Trim();
                        // Rows with no code in column BQ have no mapping and are left unchanged,
                        // including column CE.
                        if (string.IsNullOrEmpty(valueForMap_QDGH))
                            continue;

                        // Dựa vào mã này xem có tồn tại trong list map danh cho viec update hay không
                        XmlNode itemMapMct = GetItemMapMct(this._mapMct, valueForMap_QDGH);
                        // GetItemMapMct selects the node in _mapMct matching this code; rows with
                        // no match are skipped.
                        if (itemMapMct == null)
                            continue;

                        // Lấy các thuộc tính cục bộ: số thứ tự sheet, dynamic hay static, MCTPath
                        string mctPath = itemMapMct.Attributes["MCTPath"] != null ? itemMapMct.Attributes["MCTPath"].Value : "";
                        int sheetIndexOfMCT = itemMapMct.Attributes["SheetIndex"] != null ? Convert.ToInt32(itemMapMct.Attributes["SheetIndex"].Value) : 0;
                        int dynamic = itemMapMct.Attributes["Dynamic"] != null ? Convert.ToInt32(itemMapMct.Attributes["Dynamic"].Value) : 0;

                        string tablePathMapping = itemMapMct.Attributes["TablePath"] != null ? itemMapMct.Attributes["TablePath"].Value : "";

                        string ma_LoaiThue = itemMapMct.Attributes["LoaiThue"] != null ? itemMapMct.Attributes["LoaiThue"].Value.Trim() : "";
                        int nopThua = itemMapMct.Attributes["NopThua"] != null ? Convert.ToInt32(itemMapMct.Attributes["NopThua"].Value.ToString().Trim()) : 0;

                        ICellType icelltype = sView.Cells[0, 0].CellType;

                        // Lam bien de dung cho refactoring code bên dưới => vẫn dùng được !
                        HTKKCMCSheetInfo sheetInfoTemp = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexOfMCT];
                        // The live grid sheet is used only when the mapped sheet has info loaded.
                        // Otherwise the else branches read saved data through ReadSheet_LanTruoc.
                        SheetView sViewTemp = sheetInfoTemp != null ? winFpSpread.Sheets[sheetIndexOfMCT] : null;

                        // Dynamic = 1 means the mapped value sits in a table, either in its row
                        // template or in a header cell. Any other value means a sheet-level static
                        // cell whose Path equals TablePath.
                        if (dynamic == 1) // Table exit => if else
                        {
                            // Branch for a mapped sheet that is open in the grid.
                            if (sheetInfoTemp != null && sViewTemp != null)
                            {
                                HTKKCMCTableInfo getTable = sheetInfoTemp.Tables.FirstOrDefault(x => x.TablePath == tablePathMapping);

                                if (getTable != null)
                                {
                                    int getTableRowStart = getTable.Location.DataLocationTemplateRowStart;
                                    // MCTPath is matched against the row-template cell paths. The
                                    // source is that cell's column on the table's first template
                                    // data row.
                                    HTKKCMCTableCellInfo cellMCT2Mapping = getTable.RowsInfo.Cells.FirstOrDefault(x => x.Path == mctPath);
                                    if (cellMCT2Mapping != null)
                                    {
                                        // Column V of this row gets its cell type from the mapped
                                        // source cell, then R, V, Z and AD are formatted to match.
                                        GeneralFunctions.UpsertCellType(sheetIndex, rowIndex + i, colCMC, sViewTemp, getTableRowStart, cellMCT2Mapping.CellTemplate.ColIndex);
                                        FormatCol4567(sheetIndex, rowIndex + i, colCMC, sView, colMCT_01_1_KHBS, colCMC, colMCT_01_2_KHBS, colMCT_01_3_KHBS);
                                    }
                                    else // Nếu không tìm được ô trong bảng bằng "Path" thì tìm tiếp bằng tên ô tĩnh !
                                    {
                                        // For a header cell the full path is TablePath + "/" +
                                        // MCTPath, for example "T/ct05" for TablePath "T" and
                                        // MCTPath "ct05".
                                        HTKKCMCCellInfo staticInfo = getTable.Header.StaticCells.FirstOrDefault(cell => cell.Path.Equals(tablePathMapping + "/" + mctPath));
                                        if (staticInfo != null)
                                        {
                                            GeneralFunctions.UpsertCellType(sheetIndex, rowIndex + i, colCMC, sViewTemp, staticInfo.CellTemplate.RowIndex, staticInfo.CellTemplate.ColIndex);
                                            FormatCol4567(sheetIndex, rowIndex + i, colCMC, sView, colMCT_01_1_KHBS, colCMC, colMCT_01_2_KHBS, colMCT_01_3_KHBS);
                                        }
                                    }

                                    // When the mapping carries a LoaiThue, the new V type is
                                    // pushed to the total cells and column O, and the currency
                                    // code is copied from the mapped sheet.
                                    if (!string.IsNullOrEmpty(ma_LoaiThue))
                                    {
                                        ChangeCellTypeHoachToan(rowIndex + i, colCMC);

                                        SetLoaiTienStatic(sViewTemp, sheetInfoTemp, itemMapMct, "");
                                    }
                                }
                            }
                            else
                            {
                                // Lay thong tin sheet
                                HTKKCMCSheetInfo sheetInfoRevert = WinFnProcess.ReadSheet_LanTruoc(sheetIndexOfMCT);

                                // Found
                                if (sheetInfoRevert != null)
                                {
                                    // Check table tra lại là động hay tĩnh
                                    HTKKCMCTableInfo table = sheetInfoRevert.Tables.FirstOrDefault(x => x.TablePath == tablePathMapping);

                                    // A saved table with no rows is ignored, so the row keeps its
                                    // current format.
                                    if (table != null && table.RowsValues.Count > 0)
                                    {
                                        // Check động
                                        HTKKCMCTableCellInfo cellMCT2Mapping = table.RowsInfo.Cells.FirstOrDefault(x => x.Path == mctPath);
                                        if (cellMCT2Mapping != null)
                                        {
                                            // Formatting here comes from the saved cell
                                            // description, not from a grid cell.
                                            GeneralFunctions.FormatCol4567KHBSBySinfo(cellMCT2Mapping, sView, rowIndex + i, colMCT_01_1_KHBS, colCMC, colMCT_01_2_KHBS, colMCT_01_3_KHBS);
                                        }
                                        else
                                        {
                                            // Check static
                                            HTKKCMCCellInfo staticInfo = table.Header.StaticCells.FirstOrDefault(cell => cell.Path.Equals(tablePathMapping + "/" + mctPath));
                                            // staticInfo is passed even when no header cell
                                            // matches, so it may be null.
                                            GeneralFunctions.FormatCol4567KHBSBySinfoStatic(staticInfo, sView, rowIndex + i, colMCT_01_1_KHBS, colCMC, colMCT_01_2_KHBS, colMCT_01_3_KHBS);
                                        }
                                    }
                                }
                            }
                        }
                        else// Static => if else
                        {
                            // Static mapping with the target sheet open in the grid.
                            if (sheetInfoTemp != null && sViewTemp != null)
                            {
                                HTKKCMCCellInfo staticInfo = sheetInfoTemp.StaticCells.FirstOrDefault(x => x.Path == tablePathMapping);
                                // If no static cell has this path, staticInfo is null and
                                // dereferencing it throws into the catch, ending the pass for all
                                // remaining rows.
                                GeneralFunctions.UpsertCellType(sheetIndex, rowIndex + i, colCMC, sViewTemp, staticInfo.CellTemplate.RowIndex, staticInfo.CellTemplate.ColIndex);
                                FormatCol4567(sheetIndex, rowIndex + i, colCMC, sView, colMCT_01_1_KHBS, colCMC, colMCT_01_2_KHBS, colMCT_01_3_KHBS);

                                if (!string.IsNullOrEmpty(ma_LoaiThue))
                                {
                                    ChangeCellTypeHoachToan(rowIndex + i, colCMC);
                                    // An empty path argument makes SetLoaiTienStatic take
                                    // LoaiTienPath from itemMapMct.
                                    SetLoaiTienStatic(sViewTemp, sheetInfoTemp, itemMapMct, "");
                                }
                            }
                            else
                            {
                                // Lay thong tin sheet
                                HTKKCMCSheetInfo sheetInfoRevert = WinFnProcess.ReadSheet_LanTruoc(sheetIndexOfMCT);
                                // Found
                                if (sheetInfoRevert != null)
                                {
                                    // Check cell tra lai là tinh
                                    HTKKCMCCellInfo staticInfo = sheetInfoRevert.StaticCells.FirstOrDefault(cell => cell.Path.Equals(tablePathMapping));
                                    // Static mapping read from saved data; staticInfo may be null
                                    // here as well.
                                    GeneralFunctions.FormatCol4567KHBSBySinfoStatic(staticInfo, sView, rowIndex + i, colMCT_01_1_KHBS, colCMC, colMCT_01_2_KHBS, colMCT_01_3_KHBS);
                                }
                            }
                        }
                        // Every mapped row gets the NopThua value in CE, 0 when the attribute is
                        // absent. This happens even if no format was applied above.
                        sView.Cells[rowIndex + i - 1, colSoThueNopThua_01Set1_KHBS - 1].Value = nopThua;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Đổi lại kiểu nhập liệu của cột từ String sang number khi dữ liệu không bị lỗi
        /// </summary>
        /// <param name="sView"></param>
        public void ChangeCellTypeNhieuLoaiTien(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            // The MenuID guard below is a substring test on "I7,I4,C7,I8,C8", so any MenuID that
            // occurs inside that text, such as "C7", passes. All other declarations return at
            // once.
            try
            {
                // Chỉ thực hiện với các loại tờ khai có nhiều loại tiền
                if (!"I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)) return;

                List<HTKKCMCTableInfo> tables = sInfo.Tables;
                foreach (HTKKCMCTableInfo table in tables)
                {
                    // Lay cac bien
                    int rowTableStart = table.Location.DataLocationTemplateRowStart;
                    // Tables without a ma_DonViTien column have no per-row currency and are
                    // skipped.
                    HTKKCMCTableCellInfo cellMaDonViTien = table.RowsInfo.Cells.FirstOrDefault(x => x.Path == "ma_DonViTien");
                    if (cellMaDonViTien == null)
                    {
                        continue;
                    }
                    for (int i = 0; i < table.RowsValues.Count; i++)
                    {
                        // The currency code is read per row from the grid; rows with a null value
                        // keep their current cell types.
                        object maDonViTien = sView.Cells[rowTableStart + i - 1, cellMaDonViTien.CellTemplate.ColIndex - 1].Value;
                        if (maDonViTien != null)
                        {
                            // The comparison is exact and case-sensitive. Only "VND" gets the
                            // whole-number pattern "0"; any other code gets "0,00".
                            if (maDonViTien.ToString() == "VND")
                            {
                                // Tien
                                // Lặp qua các cột đổi cho các cell có Controltype=16
                                foreach (HTKKCMCTableCellInfo info in table.RowsInfo.Cells)
                                {
                                    HTKKCMCTableCellInfo htkkTableCell = info;
                                    // Converted cells are every cell with Controltype "16", plus
                                    // ct04 and ct05 of KHBS_01_1_TABLE_1 whatever their control
                                    // type.
                                    if (htkkTableCell.Controltype == "16" || (table.TableName == "KHBS_01_1_TABLE_1" && (htkkTableCell.Path == "ct04" || htkkTableCell.Path == "ct05")))
                                    {
                                        object value = sView.Cells[rowTableStart + i - 1, htkkTableCell.CellTemplate.ColIndex - 1].Value;
                                        if (value != null)
                                        {
                                            // The current value is written back as a number cell
                                            // with the cell's Validate rule; cells whose value is
                                            // null are left as they are.
                                            GeneralFunctions.InsertNumberCell(sView, rowTableStart + i, htkkTableCell.CellTemplate.ColIndex, value.ToString(), htkkTableCell.Validate, "0");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Ngoai tien
                                foreach (HTKKCMCTableCellInfo info in table.RowsInfo.Cells)
                                {
                                    HTKKCMCTableCellInfo htkkTableCell = info;
                                    if (htkkTableCell.Controltype == "16" || (table.TableName == "KHBS_01_1_TABLE_1" && (htkkTableCell.Path == "ct04" || htkkTableCell.Path == "ct05")))
                                    {
                                        object value = sView.Cells[rowTableStart + i - 1, htkkTableCell.CellTemplate.ColIndex - 1].Value;
                                        if (value != null)
                                        {
                                            // Same conversion with two decimal places for
                                            // foreign-currency rows.
                                            GeneralFunctions.InsertNumberCell(sView, rowTableStart + i, htkkTableCell.CellTemplate.ColIndex, value.ToString(), htkkTableCell.Validate, "0,00");
                                        }
                                    }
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

        /// <summary>
        /// Đổi lại kiểu nhập liệu cho các ô tổng cộng và cột ẩn O như mong đợi.
        /// </summary>
        /// <param name="rowMCT_01_1_KHBS"></param>
        public void ChangeCellTypeHoachToan(int rowMCT_01_1_KHBS, int colMCT_01_1_KHBS)
        {
            // Any missing total cell or table below throws into the catch, skipping the
            // assignments that follow it.
            try
            {
                // The last sheet holds the PL01_1_KHBS totals 7 to 9; the second-to-last holds the
                // PL01_KHBS totals 10 to 12 and the detail tables.
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                SheetView sView = this.winFpSpread.Sheets[sheetIndex];
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];

                int colMCT_HT_01_KHBS = HTKKFile.ColumnLettersToIndex("O");

                int sheetIndex1 = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                SheetView sView1 = this.winFpSpread.Sheets[sheetIndex1];
                HTKKCMCSheetInfo sInfo1 = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex1];

                // Runs only for menus outside the multi-currency list, the opposite case from
                // ChangeCellTypeNhieuLoaiTien, using the same substring test.
                if (!"I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                {
                    string pathCt07_01_1_KHBS = "PL01_1_KHBS/Muc_A/DSachHSo/TongCong/tongCong_7";
                    string pathCt08_01_1_KHBS = "PL01_1_KHBS/Muc_A/DSachHSo/TongCong/tongCong_8";
                    string pathCt09_01_1_KHBS = "PL01_1_KHBS/Muc_A/DSachHSo/TongCong/tongCong_9";

                    string pathCt10_01_KHBS = "PL01_KHBS/Muc_A/Muc_I/Muc_1/tongCong_ct10";
                    string pathCt11_01_KHBS = "PL01_KHBS/Muc_A/Muc_I/Muc_2/DSachPLuc/tongCong_ct11";
                    string pathCt12_01_KHBS = "PL01_KHBS/Muc_A/Muc_II/tongCong_ct12";

                    // List.Find returns null when a path is absent, and the CellTemplate access
                    // below then throws.
                    HTKKCMCCellInfo infoCt07_01_1_KHBS = sInfo.StaticCells.Find(cell => cell.Path.Equals(pathCt07_01_1_KHBS));
                    HTKKCMCCellInfo infoCt08_01_1_KHBS = sInfo.StaticCells.Find(cell => cell.Path.Equals(pathCt08_01_1_KHBS));
                    HTKKCMCCellInfo infoCt09_01_1_KHBS = sInfo.StaticCells.Find(cell => cell.Path.Equals(pathCt09_01_1_KHBS));

                    HTKKCMCCellInfo infoCt10_01_KHBS = sInfo1.StaticCells.Find(cell => cell.Path.Equals(pathCt10_01_KHBS));
                    HTKKCMCCellInfo infoCt11_01_KHBS = sInfo1.StaticCells.Find(cell => cell.Path.Equals(pathCt11_01_KHBS));
                    HTKKCMCCellInfo infoCt12_01_KHBS = sInfo1.StaticCells.Find(cell => cell.Path.Equals(pathCt12_01_KHBS));

                    // CT7, 8, 9 + MCT 01-1
                    ICellType iCellType = sView.Cells[rowMCT_01_1_KHBS - 1, colMCT_01_1_KHBS - 1].CellType;
                    // The type assigned is the one just set on the caller's cell;
                    // ReSetControltypeAndConfig passes the current row and column V. It is given
                    // to totals 7, 8 and 9 so they display like the detail value.
                    sView.Cells[infoCt07_01_1_KHBS.CellTemplate.RowIndex - 1, infoCt07_01_1_KHBS.CellTemplate.ColIndex - 1].CellType = iCellType;
                    sView.Cells[infoCt08_01_1_KHBS.CellTemplate.RowIndex - 1, infoCt08_01_1_KHBS.CellTemplate.ColIndex - 1].CellType = iCellType;
                    sView.Cells[infoCt09_01_1_KHBS.CellTemplate.RowIndex - 1, infoCt09_01_1_KHBS.CellTemplate.ColIndex - 1].CellType = iCellType;

                    // CT 10, 11, 12
                    sView1.Cells[infoCt10_01_KHBS.CellTemplate.RowIndex - 1, infoCt10_01_KHBS.CellTemplate.ColIndex - 1].CellType = iCellType;
                    // The same type goes to totals 10, 11 and 12 on the other sheet.
                    sView1.Cells[infoCt11_01_KHBS.CellTemplate.RowIndex - 1, infoCt11_01_KHBS.CellTemplate.ColIndex - 1].CellType = iCellType;
                    sView1.Cells[infoCt12_01_KHBS.CellTemplate.RowIndex - 1, infoCt12_01_KHBS.CellTemplate.ColIndex - 1].CellType = iCellType;

                    // Map bảng cho cột O
                    List<HTKKCMCTableInfo> tables = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex1].Tables;
                    // A missing table gives null here, and reading its Location throws.
                    HTKKCMCTableInfo tableInfo = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_1/ChiTiet");
                    HTKKCMCTableInfo tableInfoMuc2 = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_II/ChiTiet");
                    HTKKCMCTableInfo tableInfoMuc3 = tables.FirstOrDefault(x => x.TablePath == "PL01_KHBS/Muc_A/Muc_III/ChiTiet");

                    // Column O of every data row in all three detail tables takes the same type.
                    // For example, a Muc_1 table starting at row 15 with 3 rows sets O15 to O17.
                    int rowData = tableInfo.Location.DataLocationTemplateRowStart;
                    for (int i = 0; i < tableInfo.RowsValues.Count; i++)
                    {
                        // O
                        sView1.Cells[rowData + i - 1, colMCT_HT_01_KHBS - 1].CellType = iCellType;
                    }

                    int rowDataMuc2 = tableInfoMuc2.Location.DataLocationTemplateRowStart;
                    for (int i = 0; i < tableInfoMuc2.RowsValues.Count; i++)
                    {
                        // O
                        sView1.Cells[rowDataMuc2 + i - 1, colMCT_HT_01_KHBS - 1].CellType = iCellType;
                    }

                    int rowDataMuc3 = tableInfoMuc3.Location.DataLocationTemplateRowStart;
                    for (int i = 0; i < tableInfoMuc3.RowsValues.Count; i++)
                    {
                        // O
                        sView1.Cells[rowDataMuc3 + i - 1, colMCT_HT_01_KHBS - 1].CellType = iCellType;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Check va trả lại loại tiền dựa theo các tiền ăn xin ở sheet có bảng chi tiết
        /// </summary>
        public void SetDefaultLoaiTienStatic()
        {
            // The currency code is seeded from the root mapping node, before any per-row mapping
            // applies.
            try
            {
                // Mac dinh lay map tu map ct dau tien
                if (this._mapMct == null) return;
                // LoaiTienPath on the root _mapMct node names the static cell that holds the
                // currency code; without it nothing is done.
                string pathLoaiTienMap = this._mapMct.Attributes["LoaiTienPath"] != null ? this._mapMct.Attributes["LoaiTienPath"].Value.Trim() : "";
                if (string.IsNullOrEmpty(pathLoaiTienMap)) return;

                // Set cho các sheet
                List<HTKKCMCSheetInfo> sInfos = WinSettings.ToKhaiInfo.SheetInfos;

                // Index i addresses both SheetInfos and winFpSpread.Sheets. Null entries and
                // sheets whose name contains "KHBS" are skipped.
                for (int i = 0; i < sInfos.Count; i++)
                {
                    if (sInfos[i] != null && !sInfos[i].SheetName.Contains("KHBS"))
                    {
                        // Each call overwrites the KHBS currency cells when its sheet has a
                        // non-empty code, so the last such sheet in order decides the result.
                        SetLoaiTienStatic(this.winFpSpread.Sheets[i], sInfos[i], null, pathLoaiTienMap);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        // Kiểm tra và cập nhật đúng mã tiền tệ cho phần ST-10,11 và HC-10,11
        public bool SetLoaiTienStatic(SheetView sViewToDieuChinh, HTKKCMCSheetInfo sInfoToDieuChinh, XmlNode mapCt, string pathLoaiTienMap)
        {
            // Returns true when it finished normally, even if nothing was written. Returns false
            // when no path could be found or on an exception.
            try
            {
                // Multi-currency menus, matched by the same substring test, are left alone and
                // reported as done.
                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)) return true;

                // Needs either a mapping node or an explicit path; the explicit path wins when
                // both are given.
                if (mapCt == null && string.IsNullOrEmpty(pathLoaiTienMap)) return false;

                if (string.IsNullOrEmpty(pathLoaiTienMap))
                    pathLoaiTienMap = mapCt.Attributes["LoaiTienPath"] != null ? mapCt.Attributes["LoaiTienPath"].Value : "";

                if (string.IsNullOrEmpty(pathLoaiTienMap)) return false;
                // The path must match a static cell of the given sheet exactly, or nothing is
                // written.
                HTKKCMCCellInfo infoToDieuChinh = sInfoToDieuChinh.StaticCells.Find(cell => cell.Path.Equals(pathLoaiTienMap));
                if (infoToDieuChinh == null) return false;

                // The code is taken as displayed text from the sheet being adjusted.
                string tenMaTienDeDieuChinh = sViewToDieuChinh.Cells[infoToDieuChinh.CellTemplate.RowIndex - 1, infoToDieuChinh.CellTemplate.ColIndex - 1].Text.Trim();

                // Chuan bi update
                int[] macellMA_LOAI_TIEN_NOP_01_KHBS = GeneralFunctions.ArrayCellId("BQ_39");// 01_KHBS
                // The results of ArrayCellId are used as row = [1] and column = [0], with no - 1
                // adjustment, unlike the template indexes elsewhere.
                int[] macellMA_LOAI_TIEN_NOP_01_1_KHBS = GeneralFunctions.ArrayCellId("AA_37");// 01_1_KHBS

                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                SheetView sView = this.winFpSpread.Sheets[sheetIndex];

                int sheetIndex1 = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                SheetView sView1 = this.winFpSpread.Sheets[sheetIndex1];

                // Update - 01_KHBS
                if (!string.IsNullOrEmpty(tenMaTienDeDieuChinh))
                {
                    // An empty source code leaves both target cells as they were; the last sheet
                    // and the second-to-last sheet get the same text.
                    sView.Cells[macellMA_LOAI_TIEN_NOP_01_KHBS[1], macellMA_LOAI_TIEN_NOP_01_KHBS[0]].Text = tenMaTienDeDieuChinh;
                    sView1.Cells[macellMA_LOAI_TIEN_NOP_01_1_KHBS[1], macellMA_LOAI_TIEN_NOP_01_1_KHBS[0]].Text = tenMaTienDeDieuChinh;
                }
                return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // An exception is logged and reported as false to the caller.
                return false;
            }
        }

        /// <summary>
        /// Ẩn hiện số thuế nộp chậm - Update 23112015 - phần thiết lập nút cap1USD
        /// </summary>
        public void AnHienSoThueThuHoiHoanTienNopCham_01_KHBS()
        {
            try
            {
                // Runs only when the second-to-last sheet is named exactly "01-KHBS".
                int sheetIndex1 = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo sInfo1 = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex1];
                if (sInfo1.SheetName != "01-KHBS")
                    return;

                // ct13 is the Muc_III total; without that cell nothing is locked or unlocked.
                HTKKCMCCellInfo infoCt13_01_KHBS = sInfo1.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_III/tongCong_ct13"));
                if (infoCt13_01_KHBS == null)
                    return;

                SheetView sView1 = this.winFpSpread.Sheets[sheetIndex1];

                double thuHoiHoanTien = Convert.ToDouble(sView1.Cells[infoCt13_01_KHBS.CellTemplate.RowIndex - 1, infoCt13_01_KHBS.CellTemplate.ColIndex - 1].Value);

                foreach (HTKKCMCCellInfo item in sInfo1.StaticCells)
                {
                    // Only static cells on rows below the ct13 row are affected; cells on the same
                    // row or above are untouched.
                    if (item.CellTemplate.RowIndex > infoCt13_01_KHBS.CellTemplate.RowIndex)
                    {
                        // Both flags are true when ct13 is 0 and false otherwise. For example, a
                        // ct13 of 1500 passes false, false for each later-row cell.
                        GeneralFunctions.LockUnLockCol(sView1, item.CellTemplate.RowIndex, item.CellTemplate.ColIndex, thuHoiHoanTien != 0 ? false : true, thuHoiHoanTien != 0 ? false : true);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, and cells already handled keep their new state.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

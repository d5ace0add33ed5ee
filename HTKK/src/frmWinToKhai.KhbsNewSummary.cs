/*
 * Fills the last two sheets of the open declaration in the spread grid from shared settings, from
 * the signer cells of sheet 0 and from the child nodes of the `_mapMct` XML node. `TongHopKhbsMoi`
 * is the main path: it clears the last sheet's tables and rebuilds one table per entry of
 * `dicToKhaiPhuLucKHBS`, then marks manual rows, drops empty tables, reindexes, and totals into a
 * trailing table. The methods share the form fields `winFpSpread`, `_mapMct`,
 * `dicToKhaiPhuLucKHBS` and `dicTieuMucKHBS`, as well as `WinSettings`. Every method catches its
 * own exceptions and logs them with `HTKKFile.Log` instead of rethrowing.
 */
namespace HTKK
{
    #region Using directives.
    // ----------------------------------------------------------------------
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;

    using TAX.HTKK.Business;
    using TAX.HTKK.ComputeHash;
    using TAX.HTKK.Utilities.Core;
    using TAX.HTKK.Utilities.Entity;
    using Microsoft.Win32;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using System.Data;
    // ----------------------------------------------------------------------
    #endregion

    public partial class frmWinToKhai : Form
    {
        #region Set bổ sung 01-1/KHBS

        /// <summary>
        /// Writes the form template, period text, filing count, taxpayer name and tax code into
        /// both sheets. The sheet passed second also gets the agent fields. It then copies the
        /// signer block via `SetThongTinChungNguoiKyNgayKyKHBS`. A failure part way through leaves
        /// the earlier cells written and is only logged.
        /// </summary>
        private void SetHeaderKHBSMoi(SheetView sView_01_1_KHBS, SheetView sView_01_KHBS)
        {
            try
            {
                // Each cell id becomes an int pair. Throughout this file element 1 is used as the
                // row and element 0 as the column.
                int[] arrMauToKhaiKHBS_01_1 = GeneralFunctions.ArrayCellId("O_6");
                int[] arrRowColCell_O_10 = GeneralFunctions.ArrayCellId("O_10");
                int[] arrRowColCell_O_12 = GeneralFunctions.ArrayCellId("O_12");
                int[] arrRowColCell_O_14 = GeneralFunctions.ArrayCellId("O_14");
                int[] arrRowColCell_O_16 = GeneralFunctions.ArrayCellId("O_16");
                int[] arrRowColCell_M_74 = GeneralFunctions.ArrayCellId("M_74");
                int[] arrRowColCell_M_76 = GeneralFunctions.ArrayCellId("M_76");
                int[] arrRowColCell_X_74 = GeneralFunctions.ArrayCellId("X_74");
                int[] arrRowColCell_X_76 = GeneralFunctions.ArrayCellId("X_76");

                // Cell ids for the second sheet passed in. That layout holds more header rows, so
                // its ids sit at different addresses from the first group.
                int[] arrMauToKhaiKHBS_01 = GeneralFunctions.ArrayCellId("L_6");
                int[] arrRowColCell_L_8 = GeneralFunctions.ArrayCellId("L_8");
                int[] arrRowColCell_L_10 = GeneralFunctions.ArrayCellId("L_10");
                int[] arrRowColCell_L_12 = GeneralFunctions.ArrayCellId("L_12");
                int[] arrRowColCell_L_14 = GeneralFunctions.ArrayCellId("L_14");
                int[] arrRowColCell_L_16 = GeneralFunctions.ArrayCellId("L_16");
                int[] arrRowColCell_L_18 = GeneralFunctions.ArrayCellId("L_18");
                int[] arrRowColCell_L_20 = GeneralFunctions.ArrayCellId("L_20");
                int[] arrRowColCell_L_22 = GeneralFunctions.ArrayCellId("L_22");
                int[] arrRowColCell_L_24 = GeneralFunctions.ArrayCellId("L_24");
                int[] arrRowColCell_J_137 = GeneralFunctions.ArrayCellId("J_137");
                int[] arrRowColCell_J_139 = GeneralFunctions.ArrayCellId("J_139");
                int[] arrRowColCell_U_137 = GeneralFunctions.ArrayCellId("U_137");
                int[] arrRowColCell_U_139 = GeneralFunctions.ArrayCellId("U_139");

                // Stays empty when `kieuKy` matches none of the branches below. In that case an
                // empty period is written to the sheets.
                string kyKeKhai = "";
                // For yearly periods a month range takes priority over a day range. With neither
                // set, only the year is shown.
                if (WinSettings.TTinChung.kieuKy == "Y")
                {
                    if (!string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang))
                        kyKeKhai = "Năm " + WinSettings.TTinChung.nam + " (Từ tháng " + WinSettings.TTinChung.kyKKhaiTuThang + " Đến tháng " + WinSettings.TTinChung.kyKKhaiDenThang + ")";
                    else if (!string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuNgay))
                        kyKeKhai = "Năm " + WinSettings.TTinChung.nam + " (Từ ngày " + WinSettings.TTinChung.kyKKhaiTuNgay + " Đến ngày " + WinSettings.TTinChung.kyKKhaiDenNgay + ")";
                    else
                        kyKeKhai = "Năm " + WinSettings.TTinChung.nam;
                }

                // The `ToLower` call makes the text read "Tháng <thang> năm <nam>"; quarters and
                // per-occurrence periods are built the same way.
                if (WinSettings.TTinChung.kieuKy == "M")
                    kyKeKhai = "Tháng " + WinSettings.TTinChung.thang + " " + "Năm".ToLower() + " " + WinSettings.TTinChung.nam;

                if (WinSettings.TTinChung.kieuKy == "Q")
                    kyKeKhai = "Quý " + WinSettings.TTinChung.quy + " " + "Năm".ToLower() + " " + WinSettings.TTinChung.nam;

                if (WinSettings.TTinChung.kieuKy == "D")
                    kyKeKhai = "Từng lần phát sinh ngày " + WinSettings.TTinChung.ngay + " " + "Tháng".ToLower() + " " + WinSettings.TTinChung.thang + " " + "Năm".ToLower() + " " + WinSettings.TTinChung.nam;
                // The `D_D` and `K` period types produce the same "Từ ngày … Đến ngày …" text from
                // the range fields.
                if (WinSettings.TTinChung.kieuKy == "D_D")
                    kyKeKhai = "Từ ngày " + WinSettings.TTinChung.kyKKhaiTuNgay + " Đến ngày " + WinSettings.TTinChung.kyKKhaiDenNgay;
                if (WinSettings.TTinChung.kieuKy == "K")
                    kyKeKhai = "Từ ngày " + WinSettings.TTinChung.kyKKhaiTuNgay + " Đến ngày " + WinSettings.TTinChung.kyKKhaiDenNgay;

                // Falls back to an empty template value when `_mapMct` is null or lacks a
                // `MauToKhai` attribute, so a missing map does not stop the header.
                sView_01_1_KHBS.Cells[arrMauToKhaiKHBS_01_1[1], arrMauToKhaiKHBS_01_1[0]].Value = _mapMct != null && _mapMct.Attributes["MauToKhai"] != null ? _mapMct.Attributes["MauToKhai"].Value : "";
                sView_01_1_KHBS.Cells[arrRowColCell_O_10[1], arrRowColCell_O_10[0]].Value = kyKeKhai;
                sView_01_1_KHBS.Cells[arrRowColCell_O_12[1], arrRowColCell_O_12[0]].Value = WinSettings.TTinChung.soLan;
                sView_01_1_KHBS.Cells[arrRowColCell_O_14[1], arrRowColCell_O_14[0]].Value = WinSettings.TTinChung.tenNNT;
                sView_01_1_KHBS.Cells[arrRowColCell_O_16[1], arrRowColCell_O_16[0]].Value = WinSettings.TTinChung.mst;

                sView_01_KHBS.Cells[arrMauToKhaiKHBS_01[1], arrMauToKhaiKHBS_01[0]].Value = _mapMct != null && _mapMct.Attributes["MauToKhai"] != null ? _mapMct.Attributes["MauToKhai"].Value : "";
                sView_01_KHBS.Cells[arrRowColCell_L_10[1], arrRowColCell_L_10[0]].Value = kyKeKhai;
                sView_01_KHBS.Cells[arrRowColCell_L_12[1], arrRowColCell_L_12[0]].Value = WinSettings.TTinChung.soLan;
                sView_01_KHBS.Cells[arrRowColCell_L_14[1], arrRowColCell_L_14[0]].Value = WinSettings.TTinChung.tenNNT;
                sView_01_KHBS.Cells[arrRowColCell_L_16[1], arrRowColCell_L_16[0]].Value = WinSettings.TTinChung.mst;
                sView_01_KHBS.Cells[arrRowColCell_L_18[1], arrRowColCell_L_18[0]].Value = WinSettings.TTinChung.tenDLyThue;
                sView_01_KHBS.Cells[arrRowColCell_L_20[1], arrRowColCell_L_20[0]].Value = WinSettings.TTinChung.mstDLyThue;
                sView_01_KHBS.Cells[arrRowColCell_L_22[1], arrRowColCell_L_22[0]].Value = WinSettings.TTinChung.soHDongDLyThue;
                sView_01_KHBS.Cells[arrRowColCell_L_24[1], arrRowColCell_L_24[0]].Value = WinSettings.TTinChung.ngayKyHDDLyThue;

                // Called last so the signer cells are filled after the header values on both
                // sheets.
                SetThongTinChungNguoiKyNgayKyKHBS();

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public void SetThongTinChungNguoiKyNgayKyKHBS()
        {
            try
            {
                // Binding paths of the four signer fields, matched after `Trim` against the static
                // cells of sheet 0.
                string pathTenNVienDLyThue = "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/DLyThue/NVienDLy/tenNVienDLyThue";
                string pathNguoiKy = "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/nguoiKy";
                string pathChungChiHNghe = "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/DLyThue/NVienDLy/cchiHNghe";
                string pathNgayKy = "HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/ngayKy";

                // Sheet positions are taken from the end of `SheetInfos`: the last is treated as
                // 01-1 and the one before it as 01. This holds only while both sheets stay at the
                // end of the list.
                int sheetIndex_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FarPoint.Win.Spread.SheetView view_01_1_KHBS = winFpSpread.Sheets[sheetIndex_01_1_KHBS];

                int sheetIndex_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                FarPoint.Win.Spread.SheetView view_01_KHBS = winFpSpread.Sheets[sheetIndex_01_KHBS];

                FarPoint.Win.Spread.SheetView view_01_GTGT = winFpSpread.Sheets[0];

                // `List.Find` returns null when no static cell has the path. The lines below turn
                // that into an empty string instead of failing.
                HTKKCMCCellInfo cellTenNVDLyThue = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(delegate(HTKKCMCCellInfo child) { return (child.BindingPath.Trim() == pathTenNVienDLyThue); });
                HTKKCMCCellInfo cellNguoiKy = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(delegate(HTKKCMCCellInfo child) { return (child.BindingPath.Trim() == pathNguoiKy); });
                HTKKCMCCellInfo cellChungChiHNghe = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(delegate(HTKKCMCCellInfo child) { return (child.BindingPath.Trim() == pathChungChiHNghe); });
                HTKKCMCCellInfo cellNgayKy = WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells.Find(delegate(HTKKCMCCellInfo child) { return (child.BindingPath.Trim() == pathNgayKy); });

                int[] arrTenNVDLyThueKHBS_01_1 = GeneralFunctions.ArrayCellId("N_18");
                int[] arrNgayKyKHBS_01_1 = GeneralFunctions.ArrayCellId("N_20");
                int[] arrNguoiKyKHBS_01_1 = GeneralFunctions.ArrayCellId("R_18");
                int[] arrNgayKyCocKHBS_01_1 = GeneralFunctions.ArrayCellId("R_20");

                int[] arrTenNVDLyThueKHBS_01 = GeneralFunctions.ArrayCellId("O_39");
                int[] arrNgayKyKHBS_01 = GeneralFunctions.ArrayCellId("O_40");
                int[] arrNguoiKyKHBS_01 = GeneralFunctions.ArrayCellId("U_39");
                int[] arrNgayKyCocKHBS_01 = GeneralFunctions.ArrayCellId("U_40");

                // Template row and column indexes are 1-based, so one is subtracted to address the
                // 0-based spread cells.
                string tenNVDLyThue = cellTenNVDLyThue == null ? "" : view_01_GTGT.Cells[cellTenNVDLyThue.CellTemplate.RowIndex - 1, cellTenNVDLyThue.CellTemplate.ColIndex - 1].Text.Trim();
                string nguoiKy = cellNguoiKy == null ? "" : view_01_GTGT.Cells[cellNguoiKy.CellTemplate.RowIndex - 1, cellNguoiKy.CellTemplate.ColIndex - 1].Text.Trim();
                string ngayKy = cellNgayKy == null ? "" : view_01_GTGT.Cells[cellNgayKy.CellTemplate.RowIndex - 1, cellNgayKy.CellTemplate.ColIndex - 1].Text.Trim();
                string chungChiHNghe = cellChungChiHNghe == null ? "" : view_01_GTGT.Cells[cellChungChiHNghe.CellTemplate.RowIndex - 1, cellChungChiHNghe.CellTemplate.ColIndex - 1].Text.Trim();

                // Fills the shared signer name only when it is still empty and sheet 0 has one. A
                // name already set in `HTKKHeaderInfo` is never overwritten here.
                if (string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.nguoiKy) && !string.IsNullOrEmpty(nguoiKy))
                {
                    WinSettings.HTKKHeaderInfo.nguoiKy = nguoiKy;
                    WinSettings.TTinChung.nguoiKy = nguoiKy;
                }

                // The same four values go to both sheets, each at its own cell addresses.
                view_01_1_KHBS.Cells[arrTenNVDLyThueKHBS_01_1[1], arrTenNVDLyThueKHBS_01_1[0]].Value = tenNVDLyThue;
                view_01_1_KHBS.Cells[arrNgayKyKHBS_01_1[1], arrNgayKyKHBS_01_1[0]].Value = chungChiHNghe;
                view_01_1_KHBS.Cells[arrNguoiKyKHBS_01_1[1], arrNguoiKyKHBS_01_1[0]].Value = nguoiKy;
                view_01_1_KHBS.Cells[arrNgayKyCocKHBS_01_1[1], arrNgayKyCocKHBS_01_1[0]].Value = ngayKy;

                view_01_KHBS.Cells[arrTenNVDLyThueKHBS_01[1], arrTenNVDLyThueKHBS_01[0]].Value = tenNVDLyThue;
                view_01_KHBS.Cells[arrNgayKyKHBS_01[1], arrNgayKyKHBS_01[0]].Value = chungChiHNghe;
                view_01_KHBS.Cells[arrNguoiKyKHBS_01[1], arrNguoiKyKHBS_01[0]].Value = nguoiKy;
                view_01_KHBS.Cells[arrNgayKyCocKHBS_01[1], arrNgayKyCocKHBS_01[0]].Value = ngayKy;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Rebuilds the dynamic tables of the last sheet from `_mapMct`, one table per entry of
        /// `dicToKhaiPhuLucKHBS`. It then runs the manual-row, cleanup, lock and total steps in
        /// that order. Any exception, including a null `_mapMct` when its child nodes are read,
        /// ends the rebuild part way and is only logged.
        /// </summary>
        private void TongHopKhbsMoi()
        {
            try
            {
                // `ColumnLettersToIndex` results are used minus one when addressing cells, so they
                // are treated as 1-based column numbers.
                int headerColTongLuaChon = HTKKFile.ColumnLettersToIndex("B");
                int headerColCt2_KHBS = HTKKFile.ColumnLettersToIndex("H");
                int headerColSheet_KHBS = HTKKFile.ColumnLettersToIndex("BS");
                int headerColCt9 = HTKKFile.ColumnLettersToIndex("AD");
                int headerColCt1 = HTKKFile.ColumnLettersToIndex("AH");
                int headerColMaHoSo = HTKKFile.ColumnLettersToIndex("BV");
                int headerColMaLoaiThue = HTKKFile.ColumnLettersToIndex("BN");
                int headerColMucThu = HTKKFile.ColumnLettersToIndex("BT");
                int sheetIndex_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                HTKKCMCSheetInfo sInfo_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_1_KHBS];
                FarPoint.Win.Spread.SheetView view_01_1_KHBS = winFpSpread.Sheets[sheetIndex_01_1_KHBS];
                int sheetIndex_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                FarPoint.Win.Spread.SheetView view_01_KHBS = winFpSpread.Sheets[sheetIndex_01_KHBS];
                HTKKCMCSheetInfo sInfo_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_KHBS];

                // Only for menu `O1`, the late-day count from `SoNgayNopCham` is written to cell
                // AA_36 of the second-to-last sheet.
                if(WinSettings.MenuID == "O1")
                {
                    int soNgayNopCham = GeneralFunctions.SoNgayNopCham(WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo);
                    int[] arrSoNgayNopCham = GeneralFunctions.ArrayCellId("AA_36");
                    int sheetTongHop = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    view_01_KHBS.Cells[arrSoNgayNopCham[1], arrSoNgayNopCham[0]].Value = soNgayNopCham;
                }

                //--------------------
                // XOÁ TABLE TỪ ĐỘNG
                //--------------------
                int kiemTraDuocXoaTableTiepTheoHayKhongF7 = "I7,I4,C7,I8,C8".Contains(WinSettings.MenuID) ? sInfo_01_1_KHBS.Tables.Count - 4 : sInfo_01_1_KHBS.Tables.Count - 1;

                // For the menus listed in the literal (tested with `string.Contains`), the last
                // four tables are kept; otherwise only the last table is kept. Walking from the
                // highest index down means a removal never shifts a table that is still to be
                // visited.
                for (int i = kiemTraDuocXoaTableTiepTheoHayKhongF7 - 1; i >= 0; i--)
                {
                    if (i < sInfo_01_1_KHBS.Tables.Count - 1)
                        if (sInfo_01_1_KHBS.Tables[i] != null)
                        {
                            int tableRowIndexStart = sInfo_01_1_KHBS.Tables[i].Location.TableTemplateRowStart;
                            GeneralFunctions.RemoveTableF8New(view_01_1_KHBS, sInfo_01_1_KHBS, i, true);
                        }
                }

                //Xoá dữ liệu thừa của table default mặc định
                if (sInfo_01_1_KHBS.Tables[0].RowsValues.Count > 1)
                {
                    // Leaves table 0 with a single data row by removing `RowsValues.Count - 1`
                    // rows from its first data row. For example, 5 rows become 1.
                    int dataRowIndexTemplateStart = sInfo_01_1_KHBS.Tables[0].Location.DataLocationTemplateRowStart;
                    GeneralFunctions.RemoveDataRows(view_01_1_KHBS, 0, dataRowIndexTemplateStart - 1, sInfo_01_1_KHBS.Tables[0].RowsValues.Count - 1, sInfo_01_1_KHBS);
                }

                //set default cho table 0
                if (sInfo_01_1_KHBS.Tables[0].RowsValues.Count > 0)
                {
                    // Resets that remaining first row to each cell's `DefaultValue`, so no data
                    // from a previous run survives.
                    int dataRowIndexTemplateStart = sInfo_01_1_KHBS.Tables[0].Location.DataLocationTemplateRowStart;
                    foreach (var var in sInfo_01_1_KHBS.Tables[0].RowsInfo.Cells)
                    {
                        view_01_1_KHBS.Cells[dataRowIndexTemplateStart - 1, var.CellTemplate.ColIndex - 1].Value = var.DefaultValue;
                    }
                }

                // These lookups must be loaded before the loop below and before
                // `CheckNeuNhapThuCong_01_1_KHBS`, which walks `dicToKhaiPhuLucKHBS` in the same
                // order.
                dicToKhaiPhuLucKHBS = WinSpreadProcess.GetDMToKhaiPhuLucKHBS();
                dicTieuMucKHBS = WinSpreadProcess.GetDMTieuMucKHBS(winFpSpread);
                SetDefaultLoaiTienStatic();
                SetThongTinChungNguoiKyNgayKyKHBS();

                //--------------------                
                // COLLECT DATA CHO TABLE F7
                // - Phụ lục
                // - Tiểu mục
                // - Loại tiền
                //--------------------

                List<HTKKCMCTableInfo> alTablesInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_1_KHBS].Tables;
                // `iDynamic` is the index of the table being filled. It advances once per
                // dictionary entry, so entry n fills table n.
                int iDynamic = 0;
                int sheetIndex = 0;
                // Writes the `CoPhanBo` flag before any table is built; it throws and is logged if
                // `_mapMct` is null.
                DanhDauNeuCoPhanBo(view_01_1_KHBS, _mapMct);
                // Holds the last non-empty `LoaiThue` seen across all entries and nodes. Its final
                // value picks the total table in `TinhTongCt7_8_9`.
                string loaiThue = "";

                foreach (var header in dicToKhaiPhuLucKHBS)
                {
                    // Dictionary keys are sheet index strings; a non-numeric key throws and ends
                    // the rebuild.
                    sheetIndex = Convert.ToInt32(header.Key);
                    HTKKCMCSheetInfo sInfo_ = WinFnProcess.ReadSheet_LanTruoc(sheetIndex);
                    int sttDynamicRow = 0;
                    int iRow_Column_Dynamic = 0;
                    // The first entry reuses the table kept from the template. Each later entry
                    // inserts a new table after the previous one, so the table count grows to
                    // match the entries.
                    if (iDynamic > 0) GeneralFunctions.InsertTableF7(view_01_1_KHBS, sInfo_01_1_KHBS, iDynamic - 1);
                    // Numbering is 1-based: the third entry gets number 3 in the header.
                    SetSheetNameToTableHeader(view_01_1_KHBS, alTablesInfo[iDynamic], header, headerColCt2_KHBS, headerColSheet_KHBS, headerColTongLuaChon, iDynamic + 1, headerColMucThu);


                    // Every node of the map is checked for every entry. Only nodes whose
                    // `SheetIndex` equals the current key take effect.
                    foreach (XmlNode chiTieu in _mapMct.ChildNodes)
                    {
                        // A missing attribute becomes -1 for the numeric fields and an empty
                        // string for the text fields. The skip test below relies on those values.
                        int dynamic = chiTieu.Attributes["Dynamic"] != null ? Convert.ToInt32(chiTieu.Attributes["Dynamic"].Value) : -1;
                        // `ToSheetIndex` "01-1" maps to the last sheet; any other present value
                        // maps to the second-to-last. A missing attribute gives -1.
                        int toSheetIndex = chiTieu.Attributes["ToSheetIndex"] != null ? chiTieu.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? sheetIndex_01_1_KHBS : sheetIndex_01_KHBS : -1;
                        int sourceIndex_ = chiTieu.Attributes["SheetIndex"] != null ? Convert.ToInt32(chiTieu.Attributes["SheetIndex"].Value) : -1;
                        string loaiThue_ = chiTieu.Attributes["LoaiThue"] != null ? chiTieu.Attributes["LoaiThue"].Value : "";
                        string chiTieu_ = chiTieu.Attributes["MCT"] != null ? chiTieu.Attributes["MCT"].Value.ToString().Trim() : "";
                        string bindPath_ = chiTieu.Attributes["MCTPath"] != null ? chiTieu.Attributes["MCTPath"].Value.ToString().Trim() : "";
                        string manual_ = chiTieu.Attributes["Manual"] != null ? chiTieu.Attributes["Manual"].Value.ToString().Trim() : "";
                        string bindPathTinhThanh_ = chiTieu.Attributes["TenTinhPath"] != null ? chiTieu.Attributes["TenTinhPath"].Value.ToString().Trim() : "";
                        if (!string.IsNullOrEmpty(bindPathTinhThanh_))
                        {
                        }
                        else
                        {
                            // Recorded before the skip test, so even nodes that are skipped still
                            // update the tax type.
                            if (!string.IsNullOrEmpty(loaiThue_)) loaiThue = loaiThue_;
                            // Nodes are skipped when they lack `Dynamic` or `ToSheetIndex`, have
                            // no `MCT`, or are marked `Manual` "1".
                            if (dynamic < 0 || toSheetIndex < 0 || string.IsNullOrEmpty(chiTieu_) || manual_ == "1") continue;
                            if (sheetIndex == sourceIndex_)
                            {
                                // For dynamic nodes the header collector runs before the row
                                // collector. Both take and return the running row position
                                // `iRow_Column_Dynamic`, which starts at 0 for each entry.
                                if (dynamic == 1 && toSheetIndex == sheetIndex_01_1_KHBS)
                                {
                                    iRow_Column_Dynamic = CollectionDynamicHeader01_1_KHBS(chiTieu, iDynamic, iRow_Column_Dynamic, sInfo_);
                                    iRow_Column_Dynamic = CollectionDynamic01_1_KHBS(chiTieu, iDynamic, iRow_Column_Dynamic, sInfo_);
                                }
                                // Static nodes continue from the same running row position, so
                                // they land after any rows the dynamic collectors already placed
                                // in this table.
                                if (dynamic == 0 && toSheetIndex == sheetIndex_01_1_KHBS)
                                    iRow_Column_Dynamic = CollectionStatic01_1_KHBS(chiTieu, iDynamic, iRow_Column_Dynamic, sInfo_);
                            }
                        }
                    }
                    // Reindexes only the table just filled, before the next insert places a table
                    // after it.
                    GeneralFunctions.fpSpReindexingTableTemplate(view_01_1_KHBS, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_1_KHBS].Tables[iDynamic]);

                    iDynamic++;
                }
                // Runs after all tables exist, because it pairs each dictionary entry with the
                // table at the same position.
                CheckNeuNhapThuCong_01_1_KHBS();

                // Selects the tables with this path for `RemoveTableF7IfNull`; the query runs when
                // `ToList` is called.
                var test = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_1_KHBS].Tables.Where(x => x.TablePath == "PL01_1_KHBS/Muc_A/DSachHSo/BKeHSo");

                RemoveTableF7IfNull(view_01_1_KHBS, sInfo_01_1_KHBS, test.ToList());
                // The whole sheet is reindexed after the removals so later lookups see the final
                // layout, then locking and totals run on it.
                GeneralFunctions.fpSpReindexingSheetTemplate(view_01_1_KHBS, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_1_KHBS]);
                LockUnlock_01_1_KHBS();
                TinhTongCt7_8_9(loaiThue);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Writes 1 to cell BP_38 when the map's `CoPhanBo` attribute is exactly "1" after
        /// trimming, and 0 otherwise. The parameter hides the field of the same name.
        /// </summary>
        public void DanhDauNeuCoPhanBo(FarPoint.Win.Spread.SheetView sView_01_1_KHBS, XmlNode _mapMct)
        {
            try
            {
                int[] arrCoPhanBo_BP = GeneralFunctions.ArrayCellId("BP_38");
                string coPhanBo = _mapMct.Attributes["CoPhanBo"] != null ? _mapMct.Attributes["CoPhanBo"].Value.ToString().Trim() : "";
                // For example, "1" gives 1, while "0", "yes" or a missing attribute all give 0.
                sView_01_1_KHBS.Cells[arrCoPhanBo_BP[1], arrCoPhanBo_BP[0]].Value = (string.IsNullOrEmpty(coPhanBo) || coPhanBo != "1" ? 0 : 1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// For each dictionary entry that has items from `GetDMMaChiTieuTheoPhuLucKHBS` and whose
        /// paired table has rows, it resets every data row with `SetDefaultManualRow_01_1_KHBS` and
        /// then adds the column-3 combo box.
        /// </summary>
        public void CheckNeuNhapThuCong_01_1_KHBS()
        {
            try
            {
                int headerColMaLoaiThue = HTKKFile.ColumnLettersToIndex("BN");
                int sheetToKhaiBoSung = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                List<HTKKCMCTableInfo> alTablesInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetToKhaiBoSung].Tables;
                HTKKCMCSheetInfo sInfo_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos[sheetToKhaiBoSung];
                FarPoint.Win.Spread.SheetView view_01_1_KHBS = winFpSpread.Sheets[sheetToKhaiBoSung];

                int table = 0;
                // Entry n is paired with table n by counting, the same order `TongHopKhbsMoi` used
                // to create them. This holds only while neither the dictionary nor the tables
                // change in between.
                foreach (var dic in dicToKhaiPhuLucKHBS)
                {
                    Dictionary<string, string> dic_dmctPhuLucKHBS = GetDMMaChiTieuTheoPhuLucKHBS(int.Parse(dic.Key));
                    HTKKCMCTableInfo tInfo = alTablesInfo[table];
                    // Tables whose entry has no items, or that have no rows, are left untouched,
                    // but `table` still advances so the pairing stays aligned.
                    if (dic_dmctPhuLucKHBS.Count > 0 && tInfo.RowsValues.Count > 0)
                    {
                        int dataRowIndexTemplateStart = tInfo.Location.DataLocationTemplateRowStart;
                        for (int i = 0; i < tInfo.RowsValues.Count; i++)
                        {
                            // Rows are addressed as `DataLocationTemplateRowStart + i`, one call
                            // per data row of the table.
                            SetDefaultManualRow_01_1_KHBS(view_01_1_KHBS, table, dataRowIndexTemplateStart + i);
                        }
                        InsertComboboxCt3_01_1_KHBS(table);
                    }
                    table++;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Deletes each table that has data rows but an empty column H in its first data row. It
        /// walks backwards so a deletion does not shift tables not yet checked.
        /// </summary>
        public void DeletePhuLucRong_01_1_KHBS(FarPoint.Win.Spread.SheetView sView, List<HTKKCMCSheetInfo> sInfos, int sheetIndex)
        {
            try
            {
                int headerColMaHoSo = HTKKFile.ColumnLettersToIndex("H");
                List<HTKKCMCTableInfo> alTablesInfo = sInfos[sheetIndex].Tables;
                // For the listed menus the last three tables are never checked; for other menus
                // all tables are.
                int kiemTraDuocXoaTableTiepTheoHayKhongF7 = "I7,I4,C7,I8,C8".Contains(WinSettings.MenuID) ? alTablesInfo.Count - 3 : alTablesInfo.Count;
                for (int i = kiemTraDuocXoaTableTiepTheoHayKhongF7 - 1; i >= 0; i--)
                {
                    if (alTablesInfo[i].RowsValues.Count > 0)
                    {
                        int dataRowIndexTemplateStart = alTablesInfo[i].Location.DataLocationTemplateRowStart;
                        // Only the first data row is read; a table with text there in column H is
                        // kept, whatever its other rows hold.
                        string value = sView.Cells[dataRowIndexTemplateStart - 1, headerColMaHoSo - 1].Text.Trim();
                        if (string.IsNullOrEmpty(value))
                            GeneralFunctions.DeleteTableF8(sView, sInfos[sheetIndex], i, dataRowIndexTemplateStart - 1, 0, false);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Sets every data row of every table on the given sheet to the spread's preferred height
        /// for that row.
        /// </summary>
        public void SetHeightOfTable_01_KHBS(int sheetIndex)
        {
            try
            {
                int stt = 1;

                TextCellType typeTextCell = new TextCellType();
                SheetView view_01_KHBS = winFpSpread.Sheets[sheetIndex];
                int columnstt = HTKKFile.ColumnLettersToIndex("C");
                int mahoso = HTKKFile.ColumnLettersToIndex("B");

                List<HTKKCMCTableInfo> alTablesInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables;
                foreach (HTKKCMCTableInfo tInfo in alTablesInfo)
                {
                    int dataRowIndexTemplateStart = tInfo.Location.DataLocationTemplateRowStart - 1;

                    for (int i = 0; i < tInfo.RowsValues.Count; ++i)
                    {
                        float height = view_01_KHBS.GetPreferredRowHeight(dataRowIndexTemplateStart + i);
                        // For table `KHBS_01_TABLE_2` the measured height is applied one row below
                        // the measured row. Every other table applies it to the same row.
                        if (tInfo.TableName == "KHBS_01_TABLE_2")
                        {
                            GeneralFunctions.SetRowHeight(view_01_KHBS, (dataRowIndexTemplateStart + i) + 1, height);
                        }
                        else GeneralFunctions.SetRowHeight(view_01_KHBS, dataRowIndexTemplateStart + i, height);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Only for the listed menus, copies `KHBS_01_1_TABLE_1` into one trailing table picked by
        /// `loaiThue`. Column BV goes in as the key of `dicCotNhom`, and columns AH, CA and AD go
        /// in `dicCotTinhTong`.
        /// </summary>
        public void TinhTongCt7_8_9(string loaiThue)
        {
            try
            {
                int sheetIndex_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FarPoint.Win.Spread.SheetView view_01_1_KHBS = winFpSpread.Sheets[sheetIndex_01_1_KHBS];
                HTKKCMCSheetInfo sInfo_01_1_KHBS = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex_01_1_KHBS];
                // Other menus, and a `loaiThue` other than "0", "1" or "2", leave the sheet
                // unchanged.
                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                {
                    int colCt9 = HTKKFile.ColumnLettersToIndex("AD");
                    int colCt8 = HTKKFile.ColumnLettersToIndex("AH");
                    int colCt7 = HTKKFile.ColumnLettersToIndex("CA");
                    int colMaHoSo = HTKKFile.ColumnLettersToIndex("BV");

                    // Both dictionaries map a column index to itself; only the set of keys differs
                    // between them.
                    Dictionary<int, int> dicCotNhom = new Dictionary<int, int>();
                    dicCotNhom.Add(colMaHoSo, colMaHoSo);

                    Dictionary<int, int> dicCotTinhTong = new Dictionary<int, int>();
                    dicCotTinhTong.Add(colCt8, colCt8);
                    dicCotTinhTong.Add(colCt7, colCt7);
                    dicCotTinhTong.Add(colCt9, colCt9);

                    int tableIndex = -1;
                    // "0" targets `KHBS_01_1_TABLE_2`, "1" targets `KHBS_01_1_TABLE_3` and "2"
                    // targets `KHBS_01_1_TABLE_4`. The three branches are exclusive because
                    // `loaiThue` holds one value.
                    if (loaiThue == "0")
                    {
                        tableIndex = sInfo_01_1_KHBS.Tables.Count - 4;
                        GeneralFunctions.CopyTableToTableGroup_F7_F5(view_01_1_KHBS, sInfo_01_1_KHBS, "KHBS_01_1_TABLE_1", "KHBS_01_1_TABLE_2", dicCotNhom, dicCotTinhTong, true);
                    }
                    if (loaiThue == "1")
                    {
                        tableIndex = sInfo_01_1_KHBS.Tables.Count - 3;
                        GeneralFunctions.CopyTableToTableGroup_F7_F5(view_01_1_KHBS, sInfo_01_1_KHBS, "KHBS_01_1_TABLE_1", "KHBS_01_1_TABLE_3", dicCotNhom, dicCotTinhTong, true);
                    }
                    if (loaiThue == "2")
                    {
                        tableIndex = sInfo_01_1_KHBS.Tables.Count - 2;
                        GeneralFunctions.CopyTableToTableGroup_F7_F5(view_01_1_KHBS, sInfo_01_1_KHBS, "KHBS_01_1_TABLE_1", "KHBS_01_1_TABLE_4", dicCotNhom, dicCotTinhTong, true);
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
        /// Looks up the `MaHoSo` attribute of the `Sheet` element in the menu XML whose trimmed
        /// `SheetName` equals `sheetName`. Returns an empty string when nothing matches or on
        /// error.
        /// </summary>
        public string GetMaHoSo_01_1_KHBS(int sheetIndex, string sheetName)
        {
            try
            {
                XmlNodeList nList = null;
                XmlDocument xmlSheetDoc = new XmlDocument();
                // Parses the menu node's XML into a new document on every call, so the lookup
                // reads a separate copy of the menu.
                xmlSheetDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                nList = xmlSheetDoc.GetElementsByTagName("Sheet");

                if (nList == null) { return ""; }

                // The first matching element wins, and the trimmed attribute is compared with
                // `sheetName` as given.
                XmlNode xmlNodeSheet = nList.Cast<XmlNode>().FirstOrDefault(x => x.Attributes != null && x.Attributes["SheetName"] != null && x.Attributes["SheetName"].Value.Trim() == sheetName);
                if (xmlNodeSheet != null && xmlNodeSheet.Attributes["MaHoSo"] != null)
                {
                    return xmlNodeSheet.Attributes["MaHoSo"].Value;
                }
                else
                {
                    // Fallback for sheet 0 only: with no match by name, the first `Sheet`
                    // element's `MaHoSo` is used if it has one.
                    if (sheetIndex == 0)
                        return nList.Count > 0 && nList[0].Attributes["MaHoSo"] != null ? nList[0].Attributes["MaHoSo"].Value : "";

                    return "";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return "";
        }

        /// <summary>
        /// Reverse of `GetMaHoSo_01_1_KHBS`: finds the first `Sheet` element whose trimmed `MaHoSo`
        /// equals `maHoSo`. It returns "0" when that element has the same `SheetName` as the first
        /// `Sheet`, otherwise that `SheetName`, and "" when nothing matches.
        /// </summary>
        public string GetSheetNameOrSheetIndexFromMaHoSo_01_1_KHBS(string maHoSo)
        {
            try
            {
                XmlNodeList nList = null;
                XmlDocument xmlSheetDoc = new XmlDocument();
                xmlSheetDoc.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                nList = xmlSheetDoc.GetElementsByTagName("Sheet");

                if (nList == null) { return ""; }

                // `maHoSo` is compared as given against the trimmed attribute.
                XmlNode xmlNodeSheet = nList.Cast<XmlNode>().FirstOrDefault(x => x.Attributes != null && x.Attributes["MaHoSo"] != null && x.Attributes["MaHoSo"].Value.Trim() == maHoSo);
                if (xmlNodeSheet != null && xmlNodeSheet.Attributes["SheetName"] != null)
                {
                    // Each pass compares against the first `Sheet` element, so the outcome is the
                    // same on every pass. A match returns "0" and no match falls through to the
                    // name.
                    for (int i = 0; i < nList.Count; i++)
                    {
                        if (xmlNodeSheet.Attributes["SheetName"].Value == nList[0].Attributes["SheetName"].Value) return "0";
                    }
                    return xmlNodeSheet.Attributes["SheetName"].Value;
                }
                return "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>
        /// Writes one dynamic table's header row. The number goes in the `colStt` column, the sheet
        /// name (`header.Value`) in `colCt2`, and the sheet index (`header.Key`) in the next
        /// column. The looked-up `MaHoSo` goes in `colMaHoSo`, which is column BT at the call in
        /// `TongHopKhbsMoi`.
        /// </summary>
        private void SetSheetNameToTableHeader(SheetView sView, HTKKCMCTableInfo table, KeyValuePair<string, string> header, int colCt2, int colSheetIndex_01_1_KHBS, int colStt, int stt, int colMaHoSo)
        {
            try
            {
                // The header row is taken from the header's second static cell and made 0-based. A
                // header with fewer than two static cells throws and is logged.
                int rowIndex = table.Header.StaticCells[1].CellTemplate.RowIndex;
                sView.Cells[rowIndex - 1, colStt - 1].Text = stt + "";
                sView.Cells[rowIndex - 1, colCt2 - 1].Text = header.Value;
                sView.Cells[rowIndex - 1, colSheetIndex_01_1_KHBS - 1].Text = header.Key;
                // For example, key "3" with name N writes "3" to BS and the `MaHoSo` of the sheet
                // named N to BT. For key "0" the first `Sheet`'s code is used when the name has no
                // match.
                sView.Cells[rowIndex - 1, colMaHoSo - 1].Text = GetMaHoSo_01_1_KHBS(Convert.ToInt32(header.Key), header.Value);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

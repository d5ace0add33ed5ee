/*
 * Builds and maintains the rows of the 01_1 KHBS grid, which is the last sheet of winFpSpread, for
 * a supplementary declaration. CollectionStatic01_1_KHBS compares an indicator's value on a source
 * sheet with its value in the previous KHBS sheet info. It writes a difference row only when the
 * two differ, and returns the advanced row counter to the caller. A second pass adds a row for a
 * value that existed only in the previous KHBS. The BN column carries a per-row marker that
 * SetDefaultManualRow_01_1_KHBS writes and LockUnlock_01_1_KHBS reads back to reapply column
 * locks. LockUnlock_01_1_KHBS then refills each table's code combobox through
 * InsertComboboxCt3_01_1_KHBS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace HTKK
{
    public partial class frmWinToKhai
    {

        #region Thuế phát sinh 01_1 KHBS
        /// <summary>
        /// Returns the next free row offset within table toTableindex of the KHBS sheet. The result
        /// is nextRow plus one for each row written, so at most nextRow + 2. The caller must feed
        /// the returned value back in so the next mapping lands below this one. Early returns and
        /// exceptions hand back the count reached so far.
        /// </summary>
        private int CollectionStatic01_1_KHBS(XmlNode mapCt, int toTableindex, int nextRow, HTKKCMCSheetInfo KHBS_LanTruoc)
        {
            try
            {
                // With no mapping node nothing is written, and the counter passes through
                // unchanged.
                if (mapCt == null) return nextRow;
                // Each attribute is optional and falls back to -1, "" or 0. SheetIndex selects the
                // source sheet whose static cells hold the current values.
                int sheetIndex = mapCt.Attributes["SheetIndex"] != null ? Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value) : -1;
                string SheetName = mapCt.Attributes["SheetName"] != null ? mapCt.Attributes["SheetName"].Value.ToString().Trim() : "";
                string MCT = mapCt.Attributes["MCT"] != null ? mapCt.Attributes["MCT"].Value.ToString().Trim() : "";
                var MCTPath = mapCt.Attributes["MCTPath"] != null ? mapCt.Attributes["MCTPath"].Value.ToString().Trim() : "";
                string Caption = mapCt.Attributes["Caption"] != null ? mapCt.Attributes["Caption"].Value.ToString().Trim() : "";
                string Thue = mapCt.Attributes["LoaiThue"] != null ? mapCt.Attributes["LoaiThue"].Value.Trim() : "";
                var DVTPath = mapCt.Attributes["DVTPath"] != null ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "";
                var maDVTPath = mapCt.Attributes["MaDVTPath"] != null ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "";
                string PhanLoai = mapCt.Attributes["LoaiChiTieu"] != null ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "";
                string Manual = mapCt.Attributes["Manual"] != null ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "";
                // A non-numeric NopThua value throws here; the catch below logs it and returns
                // nextRow unchanged.
                int NopThua = mapCt.Attributes["NopThua"] != null ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0;
                var MaTieuMucTCTPath = mapCt.Attributes["TCTPath"] != null ? mapCt.Attributes["TCTPath"].Value.ToString().Trim() : "";
                // Column letters are converted to indices that every Cells access below treats as
                // 1-based, hence the repeated "- 1".
                int Phulucindex = HTKKFile.ColumnLettersToIndex("B");
                int Tenchitieu = HTKKFile.ColumnLettersToIndex("H"); ;
                int Loaicap = HTKKFile.ColumnLettersToIndex("BY");
                int Maso = HTKKFile.ColumnLettersToIndex("P"); ;


                int Sotondaupky = HTKKFile.ColumnLettersToIndex("R");
                int Sotiendenghi = HTKKFile.ColumnLettersToIndex("V");
                int Sotiennophat = HTKKFile.ColumnLettersToIndex("Z");
                int StaticCell = HTKKFile.ColumnLettersToIndex("AD");
                int isStaticIndex = HTKKFile.ColumnLettersToIndex("BR");
                int MaTieuMucIS = HTKKFile.ColumnLettersToIndex("BS");
                int SoThueID = HTKKFile.ColumnLettersToIndex("BT");
                int IDChiTieu = HTKKFile.ColumnLettersToIndex("G");
                int RowActionType = HTKKFile.ColumnLettersToIndex("BV");
                int IsStaticType = HTKKFile.ColumnLettersToIndex("BX");
                int IdActionManual = HTKKFile.ColumnLettersToIndex("BW");
                int colTax = HTKKFile.ColumnLettersToIndex("AH");
                int colTaxOfDT = HTKKFile.ColumnLettersToIndex("CA");
                int colLoaiChiTieu = HTKKFile.ColumnLettersToIndex("BD");
                int colManual = HTKKFile.ColumnLettersToIndex("BN");
                int colMaCapCK = HTKKFile.ColumnLettersToIndex("BO");
                int colMaChiTieu = HTKKFile.ColumnLettersToIndex("BM");
                int colMCTPath = HTKKFile.ColumnLettersToIndex("BQ");
                int colNopThua = HTKKFile.ColumnLettersToIndex("CE");
                // The KHBS grid is always the last sheet, both in SheetInfos and in the spread's
                // Sheets collection.
                int TK = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FpSpread FP_fpSpread = winFpSpread;
                var FP_SheetView = FP_fpSpread.Sheets[TK];
                HTKKCMCTableInfo TablesInfo = WinSettings.ToKhaiInfo.SheetInfos[TK].Tables[toTableindex];
                // start_row is the 1-based template row of the table, and row offset nextRow maps
                // to Cells row start_row + nextRow - 1.
                int start_row = TablesInfo.Location.DataLocationTemplateRowStart;
                FarPoint.Win.Spread.CellType.ICellType fpCellType = FP_SheetView.Cells[0, 0].CellType;
                HTKKCMCSheetInfo ctSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                // The source sheet view is resolved only when its sheet info exists. Otherwise
                // this block is skipped and only the previous-KHBS pass below can add a row.
                FarPoint.Win.Spread.SheetView F_HLshView = ctSheetInfo == null ? (SheetView)null : FP_fpSpread.Sheets[sheetIndex];
                if (ctSheetInfo != null && F_HLshView != null)
                {
                    // Tìm ô mã chỉ tiêu
                    HTKKCMCCellInfo MaChiTieuCells = (from r in ctSheetInfo.StaticCells
                                                      where r.IDPath == "75"
                                                      select r).FirstOrDefault<HTKKCMCCellInfo>();
                    // Without a "75" static cell on the source sheet there is nothing to compare,
                    // so the previous-KHBS pass is skipped as well.
                    if (MaChiTieuCells == null) //Tờ khai không có chỉ tiêu phát sinh
                    {
                        return nextRow;
                    }
                    // Tìm ô số dư cuối kỳ
                    HTKKCMCCellInfo SoDuCuoiKyCells = (from r in WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells
                                                       where r.IDPath == "76"
                                                       select r).FirstOrDefault<HTKKCMCCellInfo>();
                    // A result of -1 means DVTPath names no cell of the table. That later
                    // suppresses writing the AH and CA columns.
                    int SoDuCuoiKyIndex = TablesInfo.RowsInfo.Cells.FindIndex(c => c.IDPath == DVTPath);
                    // Tìm ô số tiền nợ phạt chậm nộp
                    HTKKCMCCellInfo SoTienNoPhatChamNopCells = (from r in WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].StaticCells
                                                                where r.IDPath == "77"
                                                                select r).FirstOrDefault<HTKKCMCCellInfo>();
                    // Found but never read later; only the "77" static cell's text is used.
                    int SoTienNoPhatChamNopCellsIndex = TablesInfo.RowsInfo.Cells.FindIndex(c => c.IDPath == maDVTPath);

                    // Text of the "76" and "77" source cells, copied into columns AH and CA when a
                    // tax type is set; a missing cell gives "".
                    string Masotmp = SoDuCuoiKyCells == null ? "" : F_HLshView.Cells[SoDuCuoiKyCells.CellTemplate.RowIndex - 1, SoDuCuoiKyCells.CellTemplate.ColIndex - 1].Text.Trim();
                    string Masotmp2 = SoTienNoPhatChamNopCells == null ? "" : F_HLshView.Cells[SoTienNoPhatChamNopCells.CellTemplate.RowIndex - 1, SoTienNoPhatChamNopCells.CellTemplate.ColIndex - 1].Text.Trim();
                    object Sotiendenghi_New = null;
                    string Sotinhdieuchinh = "";
                    string Madieuchinh = "";
                    HTKKCMCCellInfo cell_Info_TTChenh = null;
                    // The tiểu mục mapping entry is matched by its MaTieuMuc attribute against the
                    // table's ChiTieuPath.
                    XmlNode tieuMucCT = _mapMctTieuMuc == null ? null : _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(f => f.Attributes["MaTieuMuc"].Value == TablesInfo.ChiTieuPath);
                    if (tieuMucCT != null)
                    {
                        Madieuchinh = tieuMucCT.Attributes["MaTieuMuc"].Value.Trim();
                        // An empty MaTieuMuc falls back to the value resolved from the current
                        // source sheet by TimTieuMucStatic.
                        if (string.IsNullOrEmpty(Madieuchinh))
                            Madieuchinh = TimTieuMucStatic(tieuMucCT, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], F_HLshView);
                    }
                    // Tiểu mục recorded in the previous KHBS, used to decide whether that
                    // declaration's value belongs to the same tiểu mục.
                    string TieuMucLanTruoc = TimTieuMucStaticLanTruoc(tieuMucCT, KHBS_LanTruoc);
                    // When tiểu mục tracking applies (TCT path set, mapping entry found, previous
                    // tiểu mục known), the previous "78" value is used only if its tiểu mục equals
                    // Madieuchinh. A different tiểu mục leaves cell_Info_TTChenh null, so the row
                    // is treated as having no previous value.
                    if (!string.IsNullOrEmpty(MaTieuMucTCTPath) && tieuMucCT != null && !string.IsNullOrEmpty(TieuMucLanTruoc))
                    {
                        cell_Info_TTChenh = KHBS_LanTruoc != null && (string.IsNullOrEmpty(TieuMucLanTruoc) || TieuMucLanTruoc == Madieuchinh)
                            ? (from r in KHBS_LanTruoc.StaticCells
                               where r.IDPath == "78"
                               select r).FirstOrDefault<HTKKCMCCellInfo>() : null;
                    }
                    else
                    {
                        // Without tiểu mục tracking, the previous "78" value is taken whenever a
                        // previous KHBS exists.
                        cell_Info_TTChenh = KHBS_LanTruoc == null ? null : (from r in KHBS_LanTruoc.StaticCells
                                                                            where r.IDPath == "78"
                                                                            select r).FirstOrDefault<HTKKCMCCellInfo>();
                    }
                    // XÁc định giá trị
                    if (F_HLshView != null && MaChiTieuCells != null)
                    {
                        // For Controltype "16" the raw cell value is kept so it can be written as
                        // a number; other types use the trimmed display text.
                        Sotiendenghi_New = MaChiTieuCells.Controltype == "16"
                            ? F_HLshView.Cells[MaChiTieuCells.CellTemplate.RowIndex - 1, MaChiTieuCells.CellTemplate.ColIndex - 1].Value
                            : F_HLshView.Cells[MaChiTieuCells.CellTemplate.RowIndex - 1, MaChiTieuCells.CellTemplate.ColIndex - 1].Text.Trim();
                    }
                    // Current and previous values are formatted the same way so they can be
                    // compared as strings and, if both parse, as numbers.
                    Sotinhdieuchinh = FormatValueDieuChinhStatic(MaChiTieuCells, Sotiendenghi_New);
                    Sotinhdieuchinh = Sotinhdieuchinh.Trim();
                    string Sotinhdieuchinhthem = FormatValueLanTruocStatic(MaChiTieuCells, cell_Info_TTChenh != null ? cell_Info_TTChenh.Value : "");
                    Sotinhdieuchinhthem = Sotinhdieuchinhthem.Trim();
                    // An unchanged value produces no row. Example: previous "1000" and current
                    // "1000.0" differ as strings, but both convert to 1000, so the method returns
                    // here. This return also skips the previous-KHBS pass and the final visibility
                    // update.
                    if (cell_Info_TTChenh != null && Sotinhdieuchinhthem == Sotinhdieuchinh
                        || (cell_Info_TTChenh != null && GeneralFunctions.IsNumeric(Sotinhdieuchinhthem) && GeneralFunctions.IsNumeric(Sotinhdieuchinh) && Convert.ToDouble(Sotinhdieuchinhthem) == Convert.ToDouble(Sotinhdieuchinh)))//ko thay đổi
                    {
                        return nextRow;
                    }
                    // Offset 0 reuses the template row itself; later offsets first insert a table
                    // row. Example: start_row 10, nextRow 1 inserts at 10 and then writes Cells
                    // row 10.
                    if (nextRow > 0)
                    {
                        GeneralFunctions.InsertTableRow(FP_SheetView, start_row + nextRow - 1, -1, start_row + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[TK], toTableindex);
                    }
                    ThongTinThemChoKHBSMoi(FP_SheetView, start_row + nextRow, MaTieuMucIS, sheetIndex, SoThueID, SheetName, RowActionType, Thue);
                    TextCellType CelltypteText = new TextCellType();

                    ThongTinThemChoKHBSMoi(FP_SheetView, start_row + nextRow, MaTieuMucIS, sheetIndex, SoThueID, SheetName, RowActionType, Thue);
                    // The caption gets a " - Tiểu mục X" suffix only when both the TCT path and a
                    // tiểu mục code are known. checkExitsTrongsView in the second pass looks rows
                    // up by this same text.
                    if (string.IsNullOrEmpty(MaTieuMucTCTPath) || string.IsNullOrEmpty(Madieuchinh))
                        FP_SheetView.Cells[start_row + nextRow - 1, Tenchitieu - 1].Value = Caption;
                    else
                        FP_SheetView.Cells[start_row + nextRow - 1, Tenchitieu - 1].Value = Caption + " - Tiểu mục " + Madieuchinh;
                    // MCT is written to BY, P and BX. The P value is also what
                    // checkExitsTrongsView receives as the code column.
                    FP_SheetView.Cells[start_row + nextRow - 1, Loaicap - 1].Value = MCT;// MCT
                    FP_SheetView.Cells[start_row + nextRow - 1, Maso - 1].Value = MCT;
                    FP_SheetView.Cells[start_row + nextRow - 1, IsStaticType - 1].Value = MCT;
                    // Column R holds the previous value: a double for Controltype "16", with 0
                    // when there is no numeric previous value; otherwise the text, or "" when
                    // there is none.
                    if (MaChiTieuCells != null && MaChiTieuCells.Controltype == "16")
                        FP_SheetView.Cells[start_row + nextRow - 1, Sotondaupky - 1].Value = (cell_Info_TTChenh != null && GeneralFunctions.IsNumeric(Sotinhdieuchinhthem)) ? Convert.ToDouble(Sotinhdieuchinhthem) : 0;
                    else
                        FP_SheetView.Cells[start_row + nextRow - 1, Sotondaupky - 1].Value = cell_Info_TTChenh != null ? Sotinhdieuchinhthem : "";

                    // Column V holds the current value. For Controltype "16" a non-numeric or
                    // missing value is written as 0.
                    if (MaChiTieuCells != null && MaChiTieuCells.Controltype == "16")
                        FP_SheetView.Cells[start_row + nextRow - 1, Sotiendenghi - 1].Value = Sotiendenghi_New != null && GeneralFunctions.IsNumeric(Sotiendenghi_New.ToString()) ? Sotiendenghi_New : (object)0;
                    else
                        FP_SheetView.Cells[start_row + nextRow - 1, Sotiendenghi - 1].Value = Sotiendenghi_New;

                    FP_SheetView.Cells[start_row + nextRow - 1, isStaticIndex - 1].Value = Madieuchinh; //TM 
                    FP_SheetView.Cells[start_row + nextRow - 1, colNopThua - 1].Value = NopThua;
                    // AH and CA get the "76" and "77" texts only when a tax type is set and
                    // DVTPath resolved to a table cell.
                    if (!string.IsNullOrEmpty(Thue) && SoDuCuoiKyIndex >= 0)
                    {
                        FP_SheetView.Cells[start_row + nextRow - 1, colTax - 1].Value = Masotmp;
                        FP_SheetView.Cells[start_row + nextRow - 1, colTaxOfDT - 1].Value = Masotmp2;
                    }
                    // Column BW stores the indicator's Controltype, or "" when it is absent.
                    FP_SheetView.Cells[start_row + nextRow - 1, IdActionManual - 1].Value = MaChiTieuCells != null ? MaChiTieuCells.Controltype : "";
                    FP_SheetView.Cells[start_row + nextRow - 1, colLoaiChiTieu - 1].Value = PhanLoai;
                    // Column BN doubles as the row marker that LockUnlock_01_1_KHBS reads. Rows
                    // written here get Manual or "0", so they only get the "1"/"2" treatment if
                    // Manual says so.
                    FP_SheetView.Cells[start_row + nextRow - 1, colManual - 1].Value = string.IsNullOrEmpty(Manual) ? "0" : Manual;
                    // Column Z copies whatever column BM already holds in this row.
                    FP_SheetView.Cells[start_row + nextRow - 1, Sotiennophat - 1].Value = FP_SheetView.Cells[start_row + nextRow - 1, colMaChiTieu - 1].Value; // ma chi tieu
                    // The cell type of V is taken from the source "75" cell before FormatCol4567
                    // formats columns R, V, Z and AD.
                    if (MaChiTieuCells != null)
                        GeneralFunctions.UpsertCellType(TK, start_row + nextRow, Sotiendenghi, F_HLshView, MaChiTieuCells.CellTemplate.RowIndex, MaChiTieuCells.CellTemplate.ColIndex);
                    FormatCol4567(TK, start_row + nextRow, Sotiendenghi, FP_SheetView, Sotondaupky, Sotiendenghi, Sotiennophat, StaticCell);
                    UpdateCtForDoiTac(PhanLoai, start_row + nextRow);
                    FP_SheetView.Cells[start_row + nextRow - 1, colMCTPath - 1].Value = MCTPath;
                    // Extra cell-type handling and SetLoaiTienStatic run only for mappings that
                    // name a tax type.
                    if (!string.IsNullOrEmpty(Thue))
                    {
                        ChangeCellTypeHoachToan(start_row + nextRow, Sotiendenghi);
                        SetLoaiTienStatic(F_HLshView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
                    }
                    GeneralFunctions.SetRowHeight(FP_SheetView, start_row + nextRow);

                    // Counts the written row so the caller's next mapping goes below it.
                    nextRow++;

                }
                // Adds a row for a value present in the previous KHBS, with the current value
                // forced to "0" or "". It is reached only when the first block did not return
                // early; it is skipped if a row with the same caption and code already exists.
                if (KHBS_LanTruoc != null)
                {
                    object Sotiendenghi_New = null;
                    string Sotinhdieuchinh = "";
                    // The tiểu mục here comes only from the previous KHBS, not from the current
                    // source sheet.
                    XmlNode tieuMucCT = _mapMctTieuMuc == null ? null : _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault(f => f.Attributes["MaTieuMuc"].Value == TablesInfo.ChiTieuPath);
                    string Madieuchinh = TimTieuMucStaticLanTruoc(tieuMucCT, KHBS_LanTruoc);
                    HTKKCMCCellInfo objMaChiTieuKHBSLanTruoc = KHBS_LanTruoc == null ? null : (from r in KHBS_LanTruoc.StaticCells
                                                                                               where r.IDPath == "75"
                                                                                               select r).FirstOrDefault<HTKKCMCCellInfo>();
                    HTKKCMCCellInfo objSoDuCuoiKyKHBSLanTruoc = KHBS_LanTruoc == null ? null : (from r in KHBS_LanTruoc.StaticCells
                                                                                                where r.IDPath == "76"
                                                                                                select r).FirstOrDefault<HTKKCMCCellInfo>();
                    HTKKCMCCellInfo objSoTienNoPhatChamNopKHBSLanTruoc = KHBS_LanTruoc == null ? null : (from r in KHBS_LanTruoc.StaticCells
                                                                                                         where r.IDPath == "77"
                                                                                                         select r).FirstOrDefault<HTKKCMCCellInfo>();

                    string Masotmp = objSoDuCuoiKyKHBSLanTruoc == null ? "" : objSoDuCuoiKyKHBSLanTruoc.Value;
                    string Masotmp2 = objSoTienNoPhatChamNopKHBSLanTruoc == null ? "" : objSoTienNoPhatChamNopKHBSLanTruoc.Value;
                    // Example: a previous Controltype "16" value of 500 compares "500" against
                    // "0". The strings differ and 500 ≠ 0, so a row is written with R = 500 and V
                    // = 0.
                    Sotiendenghi_New = objMaChiTieuKHBSLanTruoc != null && objMaChiTieuKHBSLanTruoc.Controltype == "16" ? "0" : "";
                    Sotinhdieuchinh = Sotiendenghi_New.ToString().Trim();
                    // Check đã tồn tại dòng KHBS hay chưa?
                    // Nếu có rùi thì return

                    string Tenchitieu_tm = Caption;
                    // The caption is built exactly as the row caption below, so
                    // checkExitsTrongsView can match a row written earlier.
                    if (!string.IsNullOrEmpty(MaTieuMucTCTPath) && !string.IsNullOrEmpty(Madieuchinh))
                        Tenchitieu_tm = Caption + " - Tiểu mục " + Madieuchinh;
                    Tenchitieu_tm = Tenchitieu_tm.Trim();
                    // Stops when checkExitsTrongsView reports an existing row with this caption in
                    // H and MCT in P.
                    if (checkExitsTrongsView(FP_SheetView, TablesInfo, Tenchitieu, Tenchitieu_tm, Maso, MCT)) return nextRow;
                    // Without a previous "75" cell both sides are "", so the equality test below
                    // returns and no row is added.
                    string Sotinhdieuchinhthem = objMaChiTieuKHBSLanTruoc == null ? ""
                        : FormatValueLanTruocStatic(objMaChiTieuKHBSLanTruoc, objMaChiTieuKHBSLanTruoc != null ? objMaChiTieuKHBSLanTruoc.Value : "");
                    Sotinhdieuchinhthem = Sotinhdieuchinhthem.Trim();
                    // A previous value that already equals the forced "0" or "" (as text or as a
                    // number) needs no row.
                    if (Sotinhdieuchinhthem == Sotinhdieuchinh
                        || (!string.IsNullOrEmpty(Sotinhdieuchinhthem) && GeneralFunctions.IsNumeric(Sotinhdieuchinhthem) && GeneralFunctions.IsNumeric(Sotinhdieuchinh) && Convert.ToDouble(Sotinhdieuchinhthem) == Convert.ToDouble(Sotinhdieuchinh)))//ko thay đổi
                    {
                        return nextRow;
                    }
                    // Row placement follows the same offset and insert rule as the first block.
                    if (nextRow > 0)
                    {
                        GeneralFunctions.InsertTableRow(FP_SheetView, start_row + nextRow - 1, -1, start_row + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[TK], toTableindex);
                    }
                    ThongTinThemChoKHBSMoi(FP_SheetView, start_row + nextRow, MaTieuMucIS, sheetIndex, SoThueID, SheetName, RowActionType, Thue);
                    TextCellType CelltypteText = new TextCellType();

                    ThongTinThemChoKHBSMoi(FP_SheetView, start_row + nextRow, MaTieuMucIS, sheetIndex, SoThueID, SheetName, RowActionType, Thue);
                    if (string.IsNullOrEmpty(MaTieuMucTCTPath) || string.IsNullOrEmpty(Madieuchinh))
                        FP_SheetView.Cells[start_row + nextRow - 1, Tenchitieu - 1].Value = Caption;
                    else
                        FP_SheetView.Cells[start_row + nextRow - 1, Tenchitieu - 1].Value = Caption + " - Tiểu mục " + Madieuchinh;
                    FP_SheetView.Cells[start_row + nextRow - 1, Loaicap - 1].Value = MCT;// MCT
                    FP_SheetView.Cells[start_row + nextRow - 1, Maso - 1].Value = MCT;
                    FP_SheetView.Cells[start_row + nextRow - 1, IsStaticType - 1].Value = MCT;
                    // Column R gets the previous value, as a double for Controltype "16", while V
                    // below gets the forced "0" or "".
                    if (objMaChiTieuKHBSLanTruoc != null && objMaChiTieuKHBSLanTruoc.Controltype == "16")
                        FP_SheetView.Cells[start_row + nextRow - 1, Sotondaupky - 1].Value = (objMaChiTieuKHBSLanTruoc != null && GeneralFunctions.IsNumeric(Sotinhdieuchinhthem)) ? Convert.ToDouble(Sotinhdieuchinhthem) : 0;
                    else
                        FP_SheetView.Cells[start_row + nextRow - 1, Sotondaupky - 1].Value = objMaChiTieuKHBSLanTruoc != null ? Sotinhdieuchinhthem : "";

                    if (objMaChiTieuKHBSLanTruoc != null && objMaChiTieuKHBSLanTruoc.Controltype == "16")
                        FP_SheetView.Cells[start_row + nextRow - 1, Sotiendenghi - 1].Value = Sotiendenghi_New != null && GeneralFunctions.IsNumeric(Sotiendenghi_New.ToString()) ? Sotiendenghi_New : (object)0;
                    else
                        FP_SheetView.Cells[start_row + nextRow - 1, Sotiendenghi - 1].Value = Sotiendenghi_New != null ? Sotiendenghi_New : "";

                    FP_SheetView.Cells[start_row + nextRow - 1, isStaticIndex - 1].Value = Madieuchinh; //TM 
                    FP_SheetView.Cells[start_row + nextRow - 1, colNopThua - 1].Value = NopThua;
                    // AH and CA here take the previous declaration's "76" and "77" values, and
                    // only when the "76" cell exists.
                    if (!string.IsNullOrEmpty(Thue) && objSoDuCuoiKyKHBSLanTruoc != null)
                    {
                        FP_SheetView.Cells[start_row + nextRow - 1, colTax - 1].Value = Masotmp;
                        FP_SheetView.Cells[start_row + nextRow - 1, colTaxOfDT - 1].Value = Masotmp2;

                    }
                    FP_SheetView.Cells[start_row + nextRow - 1, IdActionManual - 1].Value = objMaChiTieuKHBSLanTruoc != null ? objMaChiTieuKHBSLanTruoc.Controltype : "";
                    FP_SheetView.Cells[start_row + nextRow - 1, colLoaiChiTieu - 1].Value = PhanLoai;
                    FP_SheetView.Cells[start_row + nextRow - 1, colManual - 1].Value = string.IsNullOrEmpty(Manual) ? "0" : Manual;
                    FP_SheetView.Cells[start_row + nextRow - 1, Sotiennophat - 1].Value = FP_SheetView.Cells[start_row + nextRow - 1, colMaChiTieu - 1].Value; // ma chi tieu

                    // Formatting of R, V, Z and AD is derived from the previous "75" cell rather
                    // than from a source sheet cell.
                    if (objMaChiTieuKHBSLanTruoc != null)
                        GeneralFunctions.FormatCol4567KHBSBySinfoStatic(objMaChiTieuKHBSLanTruoc, FP_SheetView, start_row + nextRow, Sotondaupky, Sotiendenghi, Sotiennophat, StaticCell);
                    UpdateCtForDoiTac(PhanLoai, start_row + nextRow);
                    FP_SheetView.Cells[start_row + nextRow - 1, colMCTPath - 1].Value = MCTPath;
                    // Unlike the first block, SetLoaiTienStatic is not called here because no
                    // source sheet view is involved.
                    if (!string.IsNullOrEmpty(Thue))
                    {
                        ChangeCellTypeHoachToan(start_row + nextRow, Sotiendenghi);
                    }
                    GeneralFunctions.SetRowHeight(FP_SheetView, start_row + nextRow);

                    // The final visibility update for the GTGT/TNDN tax fields runs after both
                    // passes, unless an early return skipped it.
                    nextRow++;
                }
                //Check xem đang chọn số thuế GTGT hoạc Số thuế TNDN
                AnHienSoThueThuHoiHoanTienNopCham_01_KHBS();

            }
            catch (Exception ex)
            {
                // Any exception is logged under this method's name and swallowed; the caller still
                // receives a row count.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            // Returns the caller's nextRow plus the rows written, so this is also the count after
            // a logged failure mid-row.
            return nextRow;
        }


        /// <summary>
        /// Prepares a user-added row: sets the lock state of columns H, P, R and V through
        /// LockUnLockCols with false. It then marks the row with 1 in BN, the marker
        /// LockUnlock_01_1_KHBS uses to repeat this on reload. row is 1-based.
        /// </summary>
        public void SetDefaultManualRow_01_1_KHBS(FarPoint.Win.Spread.SheetView sView, int tableIndex, int row)
        {
            try
            {
                int NoiDungDieuChinh = HTKKFile.ColumnLettersToIndex("H");
                int Masochitieu = HTKKFile.ColumnLettersToIndex("P");
                int Sotondaupky = HTKKFile.ColumnLettersToIndex("R");
                int Sotiendenghi = HTKKFile.ColumnLettersToIndex("V");
                int RowActionType = HTKKFile.ColumnLettersToIndex("BN");
                List<int> cellCan_Khoa = new List<int>();
                cellCan_Khoa.Add(NoiDungDieuChinh);
                cellCan_Khoa.Add(Masochitieu);
                cellCan_Khoa.Add(Sotondaupky);
                cellCan_Khoa.Add(Sotiendenghi);
                GeneralFunctions.LockUnLockCols(sView, row, cellCan_Khoa, false);
                // Without this marker LockUnlock_01_1_KHBS would not reapply the column settings
                // to this row later.
                sView.Cells[row - 1, RowActionType - 1].Value = 1;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Walks every table of the KHBS sheet and reapplies column lock states from the BN marker
        /// of each row. It then rebuilds the code combobox of each table.
        /// </summary>
        public void LockUnlock_01_1_KHBS()
        {
            try
            {
                int NoiDungDieuChinh = HTKKFile.ColumnLettersToIndex("H");
                int Masochitieu = HTKKFile.ColumnLettersToIndex("P");
                int Sotondaupky = HTKKFile.ColumnLettersToIndex("R");
                int Sotiendenghi = HTKKFile.ColumnLettersToIndex("V");
                int MaTieuMucIS = HTKKFile.ColumnLettersToIndex("Z");
                int RowActionType = HTKKFile.ColumnLettersToIndex("BN");
                int TK = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FpSpread FP_fpSpread = winFpSpread;
                var FP_SheetView = FP_fpSpread.Sheets[TK];
                List<HTKKCMCTableInfo> toKhai = WinSettings.ToKhaiInfo.SheetInfos[TK].Tables;
                List<int> cellCan_Khoa = new List<int>();
                cellCan_Khoa.Add(NoiDungDieuChinh);
                cellCan_Khoa.Add(Masochitieu);
                cellCan_Khoa.Add(Sotondaupky);
                cellCan_Khoa.Add(Sotiendenghi);
                // Each table is scanned over its RowsValues count starting at its template row, so
                // rows beyond that count are not visited.
                for (int tableIndex = 0; tableIndex < toKhai.Count; tableIndex++)
                {
                    var start_row = toKhai[tableIndex].Location.DataLocationTemplateRowStart;
                    for (int index = 0; index < toKhai[tableIndex].RowsValues.Count; index++)
                    {
                        // Marker "1" repeats the H/P/R/V settings from
                        // SetDefaultManualRow_01_1_KHBS. Marker "2" changes only column Z. Any
                        // other value, including the "0" written by CollectionStatic01_1_KHBS,
                        // leaves the row as it is.
                        string RowActionTypeMark = FP_SheetView.Cells[start_row + index - 1, RowActionType - 1].Text.Trim();
                        if (RowActionTypeMark == "1")
                        {
                            GeneralFunctions.LockUnLockCols(FP_SheetView, start_row + index, cellCan_Khoa, false);
                        }
                        if (RowActionTypeMark == "2")
                        {
                            GeneralFunctions.LockUnLockCol(FP_SheetView, start_row + index, MaTieuMucIS, false);
                        }

                    }
                    // Runs for every table, whatever markers its rows carry.
                    InsertComboboxCt3_01_1_KHBS(tableIndex);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Fills column P of every data row in one table with a combobox of indicator codes. The
        /// list is chosen by the appendix number read from column BS of the table header.
        /// </summary>
        public void InsertComboboxCt3_01_1_KHBS(int tableIndex)
        {
            try
            {
                int col_Code = HTKKFile.ColumnLettersToIndex("BS");
                int col_nameCT = HTKKFile.ColumnLettersToIndex("P");
                int TK = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FpSpread FP_fpSpread = winFpSpread;
                var FP_SheetView = FP_fpSpread.Sheets[TK];
                // An index past the table list is ignored rather than throwing.
                if (tableIndex >= WinSettings.ToKhaiInfo.SheetInfos[TK].Tables.Count) return;
                HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[TK].Tables[tableIndex];
                if (tableInfo == null || tableInfo.Header.StaticCells.Count == 0) return;
                // The header row is taken from the second header static cell, so at least two
                // header static cells are expected.
                var CellNameIndex = tableInfo.Header.StaticCells[1].CellTemplate.RowIndex;
                // The appendix number is read from column BS of that header row; an empty value
                // leaves the table without a combobox.
                string phuLuc = FP_SheetView.Cells[CellNameIndex - 1, col_Code - 1].Text.Trim();
                if (string.IsNullOrEmpty(phuLuc)) return;
                // A non-numeric appendix value makes int.Parse throw; the catch logs it and no
                // combobox is inserted.
                Dictionary<string, string> Data = GetDMMaChiTieuTheoPhuLucKHBS(int.Parse(phuLuc));
                // An empty code list for the appendix means nothing to offer, so existing cells
                // are left untouched.
                if (Data.Count == 0) return;
                var start_row = tableInfo.Location.DataLocationTemplateRowStart;
                for (int index = 0; index < tableInfo.RowsValues.Count; index++)
                {
                    // The same code dictionary is attached to P in every row, from the template
                    // row through RowsValues.Count - 1.
                    Functions.InsertCombobox(FP_SheetView, start_row + index, col_nameCT, Data, false);

                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }
}

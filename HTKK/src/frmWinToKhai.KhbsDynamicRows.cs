/*
 * Turns one mapping node into new rows of a target table on the last sheet, one row for each entry
 * whose tracked value differs between the live grid and a previous declaration. The node's
 * attributes name the source sheet, the table path, the key paths (TCTPath), the value path
 * (MCTPath) and optional code, unit and prefix paths. The first pass walks the live tables that
 * match the table path, reads each grid row's keys and new value, and looks up the old value in
 * KHBS_LanTruoc. The second pass walks the previous tables instead, so it also catches entries
 * that are no longer on screen or were never matched, and it skips any key the first pass already
 * wrote. Both passes write through the shared nextRow counter, which is returned so the caller can
 * chain calls for further mapping nodes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.IO;
using System.Xml;
using TAX.HTKK.Business;
using FarPoint.Win.Spread.CellType;

namespace HTKK
{
    public partial class frmWinToKhai
    {
        #region Hàm xử lý KHBS
        /// <summary>
        /// Tạo mới bản ghi trong bảng
        /// </summary>
        /// <param name="ToTableindex">nơi chứa bản ghi mới</param>
        private int CollectionDynamic01_1_KHBS(System.Xml.XmlNode mapCt, int ToTableindex, int nextRow, HTKKCMCSheetInfo KHBS_LanTruoc)
        {
            // Declared outside the try so both catch blocks can put the sheet name and the MCT
            // code in the log message.
            string name = "";
            string macongthuc = "";
            try
            {
                #region Khai báo biến và chuẩn bị dữ liệu
                // A null node adds nothing, and the caller's row counter comes back unchanged.
                if (mapCt == null) return nextRow;
                int sheetIndex = mapCt.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                name = mapCt.Attributes["SheetName"] == null ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string TablePath = mapCt.Attributes["TablePath"] == null ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                macongthuc = mapCt.Attributes["MCT"] == null ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string MCTPath = mapCt.Attributes["MCTPath"] == null ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string TCTPath = mapCt.Attributes["TCTPath"] == null ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                string maTCTPath = mapCt.Attributes["MaTCTPath"] == null ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string LoaiThue = mapCt.Attributes["LoaiThue"] == null ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                string ElementCaption = mapCt.Attributes["Caption"] == null ? "" : mapCt.Attributes["Caption"].Value.ToString().Trim();
                string DVTPath = mapCt.Attributes["DVTPath"] != null ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "";
                string maDVTPath = mapCt.Attributes["MaDVTPath"] != null ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "";
                string loaiChiTieu = mapCt.Attributes["LoaiChiTieu"] != null ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "";
                string manual = mapCt.Attributes["Manual"] != null ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "";
                string prefixPath = mapCt.Attributes["PrefixPath"] != null ? mapCt.Attributes["PrefixPath"].Value.ToString().Trim() : "";
                string prefix = mapCt.Attributes["Prefix"] != null ? mapCt.Attributes["Prefix"].Value.ToString().Trim() : "";
                // A NopThua value that is not numeric makes Convert.ToInt32 throw, which lands in
                // the outer catch before any row is written.
                int nopThua = mapCt.Attributes["NopThua"] != null ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0;

                // Every use below subtracts one before indexing Cells, so these are handled as
                // one-based column numbers.
                int iColB = HTKKFile.ColumnLettersToIndex("B");
                int iColH = HTKKFile.ColumnLettersToIndex("H");
                int iColBY = HTKKFile.ColumnLettersToIndex("BY");
                int iColP = HTKKFile.ColumnLettersToIndex("P");
                int iColR = HTKKFile.ColumnLettersToIndex("R");
                int iColV = HTKKFile.ColumnLettersToIndex("V");
                int iColZ = HTKKFile.ColumnLettersToIndex("Z");
                int iColAD = HTKKFile.ColumnLettersToIndex("AD");
                int iColAH = HTKKFile.ColumnLettersToIndex("AH");
                int iColCA = HTKKFile.ColumnLettersToIndex("CA");
                int iColBR = HTKKFile.ColumnLettersToIndex("BR");
                int iColBS = HTKKFile.ColumnLettersToIndex("BS");
                int iColBT = HTKKFile.ColumnLettersToIndex("BT");
                int iColG = HTKKFile.ColumnLettersToIndex("G");
                int iColBV = HTKKFile.ColumnLettersToIndex("BV");
                int iColBX = HTKKFile.ColumnLettersToIndex("BX");
                int iColBW = HTKKFile.ColumnLettersToIndex("BW");
                int iColBD = HTKKFile.ColumnLettersToIndex("BD");
                int iColBN = HTKKFile.ColumnLettersToIndex("BN");
                int iColBO = HTKKFile.ColumnLettersToIndex("BO");
                int iColBM = HTKKFile.ColumnLettersToIndex("BM");
                int iColBQ = HTKKFile.ColumnLettersToIndex("BQ");
                int iColBL = HTKKFile.ColumnLettersToIndex("BL");
                int iColCE = HTKKFile.ColumnLettersToIndex("CE");

                // The source sheet comes from the node's SheetIndex; the target sheet and table
                // are picked separately below.
                HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
                // Previous-declaration tables with the same table path, which feed the second
                // pass; null when no previous declaration is given.
                var LanTruocTable = KHBS_LanTruoc != null ? KHBS_LanTruoc.Tables.Where(p => p.TablePath == TablePath).ToList() : null;
                FarPoint.Win.Spread.SheetView sv = sheetInfo == null ? null : winFpSpread.Sheets[sheetIndex];
                // With no sheet info this list is empty, so the first pass adds nothing and only
                // the second pass can produce rows.
                var list = sheetInfo == null ? new List<HTKKCMCTableInfo>() : sheetInfo.Tables.Where(p => p.TablePath == TablePath).ToList();//lấy mảng tờ khai này
                // The target is always the last sheet, and ToTableindex selects the table on it
                // that receives the rows.
                int iCountKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                FarPoint.Win.Spread.SheetView svChiTieu = winFpSpread.Sheets[iCountKHBS];
                HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[iCountKHBS].Tables[ToTableindex];
                // One-based row of the target template; row k of this call is written at
                // zero-based index dataLocationRowStart + k - 1.
                int dataLocationRowStart = tableInfo.Location.DataLocationTemplateRowStart;//lấy bản mẫu
                var cellType = svChiTieu.Cells[0, 0].CellType;
                #endregion

                //hàm này áp dụng cho mct nmdpl...nguyên nhân là k có key header và body
                for (int i = 0; i < list.Count; i++)
                {
                    var tb = list[i];
                    // One-based first data row of this source table, so grid row rCount is read at
                    // zero-based index iFromRow + rCount - 1, e.g. 12 and 2 give index 13.
                    int iFromRow = tb.Location.DataLocationTemplateRowStart;
                    #region xác định vị trí cần lấy giá trị
                    List<HTKKCMCTableCellInfo> listCell = new List<HTKKCMCTableCellInfo>();
                    List<int> listCellTable = new List<int>();
                    // Key paths are split on "###", and each one is looked up in the table's body
                    // cells below; the key value list keeps the same order.
                    var pathList = GeneralFunctions.SplitString(TCTPath, "###");
                    foreach (var path in pathList)
                    {
                        var CellItem = tb.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == path);//xác định vị trí attribute có key
                        var CellTable = tb.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == path);
                        listCell.Add(CellItem);
                        listCellTable.Add(CellTable);
                        if (CellItem == null && tb.Header.StaticCells.Count == 0) //static cells là chỗ //HJ9 ở nmdpl
                        {
                            HTKKFile.Log("xem lai path TCT: " + path);
                        }
                    }
                    // If the first key path has no body cell, the whole table is skipped; a count
                    // of zero only happens when TCTPath yields no paths.
                    if (listCell.Count == 0 || (listCell.Count > 0 && listCell[0] == null))//có thể có key header
                    {
                        continue;
                    }
                    // The code, value, unit and prefix columns are found by matching each template
                    // path; FirstOrDefault gives null and FindIndex gives -1 when a path is
                    // absent.
                    var itemMaTCT = tb.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == maTCTPath);
                    var itemMaTCTTable = tb.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == maTCTPath);
                    var itemMCT = tb.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == MCTPath);//xác định vị trí attribute MCT
                    var itemMCTTable = tb.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == MCTPath);

                    var itemDVT = tb.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == DVTPath);
                    var itemDVTTable = tb.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == DVTPath);

                    var itemMaDVT = tb.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == maDVTPath);
                    var itemMaDVTTable = tb.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == maDVTPath);

                    var itemManual = tb.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == prefixPath);
                    if (itemMCT == null)
                    {
                        HTKKFile.Log("xem lai path MCT: " + MCTPath);
                    }
                    TextCellType tct = new TextCellType();
                    #endregion

                    #region Xác định vị trí của dòng vừa mới tạo
                    // The loop runs over the number of stored rows, but the values themselves are
                    // read from the live grid cells.
                    for (int rCount = 0; rCount < tb.RowsValues.Count; rCount++)
                    {
                        // Without a source view no grid cells can be read, so every row is
                        // skipped.
                        if (sv == null) continue;

                        #region Loại trừ trường hợp đặc biệt
                        // CHECK RIENG CHO TRƯỜNG HỢP ĐẶC BIỆT PHẦN BỔ TỜ KHAI 02 - 001- B1:50
                        // TUONG TU 02 - 002- B1:19
                        //03 - 001 - B4: 22
                        if (CheckTruongHopDacBietPhanBo_01_KHBSS_InView(sv, sheetIndex, iFromRow + rCount))
                        {
                            continue;
                        }
                        #endregion

                        // Key values are formatted with FormatValueDieuChinh, the same formatter
                        // used for the new value, and a missing key cell gives an empty entry so
                        // positions stay aligned with pathList.
                        List<string> rowValueList = new List<string>();
                        foreach (var cellItem in listCell)
                        {
                            var itemCell = cellItem;
                            string value = "";
                            if (itemCell != null)
                            {
                                object valueObject = sv.Cells[iFromRow + rCount - 1, itemCell.CellTemplate.ColIndex - 1].Value;//thông tin user nhập
                                value = FormatValueDieuChinh(itemCell, valueObject);
                            }
                            rowValueList.Add(value.Trim());
                        }



                        // The code value, when its column exists, is the key written to BY and is
                        // kept apart from the joined key text.
                        string valueMaTCT = itemMaTCT != null ? Convert.ToString(sv.Cells[iFromRow + rCount - 1, itemMaTCT.CellTemplate.ColIndex - 1].Value).Trim() : "";
                        valueMaTCT = valueMaTCT.Trim();
                        // Rows whose key values all count as empty are skipped, so blank grid rows
                        // produce no entries.
                        if (GeneralFunctions.CheckInListEmpty(rowValueList))
                        {
                            continue;
                        }
                        #region Thêm prefix nếu có
                        // When a prefix column exists and the row has a value there, the prefix
                        // joins the lookup keys so the previous table is matched on it too.
                        object valueManual = null;
                        if (!string.IsNullOrEmpty(prefixPath) && itemManual != null)
                        {
                            valueManual = sv.Cells[iFromRow + rCount - 1, itemManual.CellTemplate.ColIndex - 1].Value;
                            if (valueManual != null)
                            {
                                // pathList lives outside the row loop, so once prefixPath is added
                                // it stays for the later rows of this table.
                                if (!pathList.Contains(prefixPath)) pathList.Add(prefixPath);
                                rowValueList.Add(valueManual.ToString().Trim());
                            }
                        }
                        #endregion

                        #region xác định giá trị tại perior liền trước cho cột trước 
                        string valueDBT = "";
                        // The previous tables are searched by key paths and values within this
                        // table path, and the first match supplies the old value.
                        List<HTKKCMCTableInfo> Ctables = KHBS_LanTruoc == null ? null : GeneralFunctions.GetTableByKeyBody(KHBS_LanTruoc.Tables, pathList, rowValueList, tb.TablePath);
                        HTKKCMCTableInfo CtableFind = Ctables != null && Ctables.Count > 0 ? Ctables[0] : null;
                        //xác định cot của giá trị lấy đấy trong bảng khá.
                        int idex3KLN = CtableFind == null ? -1 : CtableFind.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == MCTPath);
                        int idexMCTFromKLN = idex3KLN;
                        if (CtableFind != null)
                        {
                            //bảng có dữ liệu
                            var data = GeneralFunctions.GetRowValueInTable(CtableFind, pathList, rowValueList);
                            // The old value is the MCT column of the first matching row, or empty
                            // when no row matched or the column is missing.
                            valueDBT = data != null && idexMCTFromKLN >= 0 ? data[0].RowValue[idexMCTFromKLN] : "";

                            // The old value is formatted with the previous table's own cell
                            // definition when it has an MCT column, otherwise with the live one.
                            if (CtableFind != null && idexMCTFromKLN >= 0) valueDBT = FormatValueLanTruoc(CtableFind.RowsInfo.Cells[idexMCTFromKLN], valueDBT);
                            else
                            {
                                if (itemMCT != null) valueDBT = FormatValueLanTruoc(itemMCT, valueDBT);//dữ liệu cũ
                            }
                        }
                        else valueDBT = FormatValueLanTruoc(itemMCT, valueDBT);//dữ liệu cũ
                        #endregion

                        #region xác định FC
                        object valueFC = null;
                        string valueFC1 = "";
                        if (itemMCT != null)
                        {
                            // Control type "16" reads the raw cell value, and every other type
                            // reads the displayed text, trimmed.
                            if (itemMCT.Controltype == "16") valueFC = sv.Cells[iFromRow + rCount - 1, itemMCT.CellTemplate.ColIndex - 1].Value;
                            else valueFC = sv.Cells[iFromRow + rCount - 1, itemMCT.CellTemplate.ColIndex - 1].Text.Trim();
                        }
                        // The new value is formatted the same way as the keys so the two sides
                        // compare on equal terms.
                        valueFC1 = FormatValueDieuChinh(itemMCT, valueFC);//dữ liệu mới

                        #endregion

                        #region Kiểm tra tồn tại
                        valueFC1 = valueFC1.Trim();
                        valueDBT = valueDBT.Trim();
                        // A row is skipped when both sides are empty, when they match ignoring
                        // case, or when both parse as numbers and are equal, e.g. "1000" against
                        // "1000.0" is skipped while "1000" against "1200" goes on.
                        if ((string.IsNullOrEmpty(valueDBT) && string.IsNullOrEmpty(valueFC1)) || (valueDBT != null && valueDBT.ToLower().Trim() == valueFC1.ToLower().Trim())
                            || (valueDBT != null && valueFC1 != null && GeneralFunctions.IsNumeric(valueDBT) && GeneralFunctions.IsNumeric(valueFC1) && Convert.ToDouble(valueDBT) == Convert.ToDouble(valueFC1)))
                        {
                            continue;//hai bên bằng nhau
                        }
                        #endregion
                        #endregion

                        #region Xử lý hàng thêm mới
                        // With nextRow at 0 the template row itself is filled; every later row is
                        // first inserted into the target table.
                        if (nextRow > 0)
                        {
                            GeneralFunctions.InsertTableRow(svChiTieu, (dataLocationRowStart + nextRow - 1), -1, dataLocationRowStart + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[iCountKHBS], ToTableindex);
                        }
                        #region Kiểm tra hàng vừa mới tạo
                        // This helper and the later ones take the one-based target row, while
                        // direct Cells writes subtract one.
                        ThongTinThemChoKHBSMoi(svChiTieu, dataLocationRowStart + nextRow, iColBS, sheetIndex, iColBT, name, iColBV, LoaiThue);


                        // The key text is the values joined with " - "; any prefix value appended
                        // above is cut back out, e.g. "X - Y - P" becomes "X - Y".
                        string value3KLN = GeneralFunctions.ListToString(rowValueList, " - ");
                        if (!string.IsNullOrEmpty(prefixPath) && itemManual != null && valueManual != null && !string.IsNullOrEmpty(valueManual.ToString()))
                            value3KLN = value3KLN.Replace(" - " + valueManual.ToString(), "");
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColH - 1].Value = value3KLN;
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBY - 1].Value = valueMaTCT;
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColP - 1].Value = ElementCaption;
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBX - 1].Value = macongthuc;
                        // The cell type of column V is taken from the source value cell, after
                        // which FormatCol4567 sets up R, V, Z and AD; the values are written only
                        // after this.
                        GeneralFunctions.UpsertCellType(iCountKHBS, dataLocationRowStart + nextRow, iColV, sv, iFromRow + rCount, itemMCT.CellTemplate.ColIndex);
                        FormatCol4567(iCountKHBS, dataLocationRowStart + nextRow, iColV, svChiTieu, iColR, iColV, iColZ, iColAD);


                        // Numeric rows store the old value as a double, or 0 when it is not
                        // numeric; other rows store the text.
                        if (itemMCT.Controltype == "16") svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColR - 1].Value = GeneralFunctions.IsNumeric(valueDBT) ? Convert.ToDouble(valueDBT) : 0;
                        else svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColR - 1].Value = valueDBT;

                        // The new value is kept as read from the grid, not the formatted text used
                        // for the comparison; numeric rows fall back to 0.
                        if (itemMCT.Controltype == "16") svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColV - 1].Value = valueFC != null && GeneralFunctions.IsNumeric(valueFC.ToString()) ? valueFC : 0;
                        else svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColV - 1].Value = valueFC;

                        //xác định vttm
                        string valueTM = "";
                        XmlNode xmlCtclone = null;
                        // FindIndexTieuMuc fills xmlCtclone and valueTM through ref; when valueTM
                        // comes back empty, the value is looked up from this grid row by using
                        // xmlCtclone.
                        int iTM = FindIndexTieuMuc(tb, sheetIndex, TablePath, MCTPath, ref xmlCtclone, ref valueTM);// k đc xóa dòng này hoặc kh // nếu cần thì phải giử vị trí ra ngoài kia
                        if (string.IsNullOrEmpty(valueTM))
                        {
                            valueTM = TimTieuMucDynamicInTable(xmlCtclone, sv, tb, iFromRow + rCount);
                            svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBR - 1].Value = valueTM;//MCT cho bảng dynamic_01
                        }
                        else svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBR - 1].Value = valueTM;//MCT cho bảng dynamic_01


                        // The NopThua attribute is copied unchanged into CE, 0 when the attribute
                        // is absent.
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColCE - 1].Value = nopThua;//CE

                        // Only for menu IDs found in this text are the unit and unit code copied
                        // from the grid into AH and CA.
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                        {
                            svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColAH - 1].Value = sv.Cells[iFromRow + rCount - 1, itemDVT.CellTemplate.ColIndex - 1].Value;
                            svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColCA - 1].Value = sv.Cells[iFromRow + rCount - 1, itemMaDVT.CellTemplate.ColIndex - 1].Value;
                        }


                        // BW records the control type, so later code can tell numeric rows from
                        // text rows.
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBW - 1].Value = itemMCT.Controltype;
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBD - 1].Value = loaiChiTieu;
                        // A missing Manual attribute is stored as "0".
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBN - 1].Value = string.IsNullOrEmpty(manual) ? "0" : manual;
                        // Z gets whatever BM holds on the new row at this point, so this line has
                        // to follow the insert and ThongTinThemChoKHBSMoi.
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColZ - 1].Value = svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBM - 1].Value;
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBL - 1].Value = "";

                        // A fixed Prefix attribute takes precedence over the row's prefix column,
                        // and BL is cleared first so a row with no prefix ends up empty.
                        string prefixTmp = !string.IsNullOrEmpty(prefix) ? prefix : itemManual != null ? Convert.ToString(sv.Cells[iFromRow + rCount - 1, itemManual.CellTemplate.ColIndex - 1].Value) : "";
                        if (!string.IsNullOrEmpty(prefixTmp)) svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBL - 1].Value = prefixTmp;
                        // Except for loaiChiTieu "2", the prefix is placed in front of the key
                        // text in H unless H already starts with it.
                        if (!string.IsNullOrEmpty(prefixTmp) && loaiChiTieu != "2")
                        {
                            string value3KLN1 = svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColH - 1].Text.Trim();
                            if (!value3KLN1.StartsWith(prefixTmp)) svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColH - 1].Value = GeneralFunctions.FormatKey2(prefixTmp, value3KLN1, " - ");
                        }

                        // Called after the key columns are written, with the one-based row.
                        UpdateCtForDoiTac(loaiChiTieu, dataLocationRowStart + nextRow);

                        // BQ holds a key built from the table path and the MCT path.
                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBQ - 1].Value = Functions.FomartKey(TablePath, MCTPath);
                        // A tax type on the node also changes V's cell type and runs
                        // SetLoaiTienStatic on the source view.
                        if (!string.IsNullOrEmpty(LoaiThue))
                        {
                            ChangeCellTypeHoachToan(dataLocationRowStart + nextRow, iColV);
                            SetLoaiTienStatic(sv, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
                        }
                        GeneralFunctions.SetRowHeight(svChiTieu,dataLocationRowStart + nextRow);
                        // Each written row advances the shared counter, which sets where the
                        // second pass and the caller continue.
                        nextRow++;
                        #endregion
                        #endregion
                    }
                }

                #region Xử lý trùng lặp dữ liệu ở lần trước
                // The second pass runs over previous-declaration rows, so entries that no longer
                // match anything on screen still get an adjustment row.
                if (LanTruocTable != null && LanTruocTable.Count > 0)
                {
                    foreach (var t in LanTruocTable)
                    {
                        HTKKCMCTableInfo CtableFind = t;
                        // A failure is logged per previous table, and rows already written for
                        // other tables stay.
                        try
                        {
                            if (CtableFind != null && CtableFind.RowsValues.Count > 0)
                            {
                                List<HTKKCMCTableCellInfo> listCell = new List<HTKKCMCTableCellInfo>();
                                List<int> listCellTable = new List<int>();
                                var pathList = GeneralFunctions.SplitString(TCTPath, "###");
                                foreach (var path in pathList)
                                {
                                    var CellItem = CtableFind.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == path);//xác định vị trí attribute có key
                                    var CellTable = CtableFind.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == path);
                                    listCell.Add(CellItem);
                                    listCellTable.Add(CellTable);
                                    if (CellItem == null && CtableFind.Header.StaticCells.Count == 0) //static cells là chỗ //HJ9 ở nmdpl
                                    {
                                        HTKKFile.Log("xem lai path TCT: " + path);
                                    }
                                }
                                // The existing comment notes where this happens; as in the first
                                // pass, a missing first key cell skips the whole table.
                                if (listCell.Count == 0 || (listCell.Count > 0 && listCell[0] == null))
                                {
                                    continue;//F1F2,F3,552
                                }
                                var itemMaTCT = CtableFind.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == maTCTPath);
                                var itemMaTCTIndex = CtableFind.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == maTCTPath);

                                var itemMCT = CtableFind.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == MCTPath);
                                var itemMCTIndex = CtableFind.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == MCTPath);

                                var itemDVT = CtableFind.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == DVTPath);
                                var itemDVTindex = CtableFind.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == DVTPath);

                                var itemMaDVT = CtableFind.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == maDVTPath);
                                var itemMaDVTindex = CtableFind.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == maDVTPath);

                                var itemManual = CtableFind.RowsInfo.Cells.FirstOrDefault(p => p.CellTemplate.Path == prefixPath);
                                var itemManualIndex = CtableFind.RowsInfo.Cells.FindIndex(p => p.CellTemplate.Path == prefixPath);
                                foreach (var row in CtableFind.RowsValues)
                                {
                                    if (CheckTruongHopDacBietPhanBo_01_KHBSS_InTable(sheetIndex, CtableFind, row))
                                    {
                                        continue;
                                    }
                                    List<string> rowValueList = new List<string>();
                                    foreach (var cellIndex in listCellTable)
                                    {
                                        var itemCell = cellIndex;
                                        // Keys come straight from the stored row values; a missing
                                        // key column gives an empty entry.
                                        string value = itemCell < 0 ? "" : row.RowValue[itemCell];
                                        value = value.Trim();
                                        // Keys are formatted with the previous table's cell
                                        // definitions, but only when that table has an MCT column.
                                        if (CtableFind != null && itemMCTIndex >= 0 && itemCell >= 0) value = FormatValueLanTruoc(CtableFind.RowsInfo.Cells[itemCell], value);//dữ liệu cũ
                                        rowValueList.Add(value);
                                    }
                                    if (GeneralFunctions.CheckInListEmpty(rowValueList))
                                    {
                                        continue;
                                    }
                                    string value3KLN = GeneralFunctions.ListToString(rowValueList, " - ");
                                    value3KLN = value3KLN.Trim();

                                    // The code key comes from the stored row, and is empty when
                                    // the column is missing or the row is too short.
                                    string keyDBT = itemMaTCTIndex < 0 || row == null || row.RowValue.Count <= itemMaTCTIndex ? "" : row.RowValue[itemMaTCTIndex];
                                    keyDBT = keyDBT.Trim();
                                    if (string.IsNullOrEmpty(value3KLN)) continue;

                                    #region Xác định vị trí dòng tạo trùng sấp xỉ
                                    int svRowIndex = -1;
                                    #region Cách 1

                                    // The prefix is added to the search keys only after the key
                                    // text has been joined, so it is used for finding the grid row
                                    // and not for the text in H.
                                    if (!string.IsNullOrEmpty(prefixPath) && itemManualIndex >= 0)
                                    {
                                        // hai cái này không cho nhảy vì có trường hợp vượt sheet khác
                                        string valueManual = itemManualIndex < 0 ? "" : row.RowValue[itemManualIndex];
                                        valueManual = valueManual.Trim();
                                        if (valueManual != null)
                                        {
                                            if (!pathList.Contains(prefixPath)) pathList.Add(prefixPath);
                                            rowValueList.Add(valueManual.ToString());
                                        }
                                    }
                                    // Finds the live tables whose body matches these keys, and the
                                    // first is used to locate the grid row.
                                    var containsTableList = sheetInfo == null ? null : DetectTableByKeyBodyBySview(sv, list, pathList, rowValueList, CtableFind.TablePath);
                                    var dynamicTable = containsTableList != null && containsTableList.Count > 0 ? containsTableList[0] : null;
                                    //tìm theo MCT và nếu có .. tìm tiếp
                                    if (!string.IsNullOrEmpty(keyDBT) && dynamicTable != null && sv != null)
                                    {
                                        // The grid row is taken only when exactly one row matches
                                        // the code; zero or several matches leave svRowIndex at
                                        // -1.
                                        var svRowIndexs = GeneralFunctions.GetRowIndexInSViewByCompare(sv, dynamicTable, itemMaTCT.CellTemplate.ColIndex, keyDBT);
                                        if (svRowIndexs.Count == 1) svRowIndex = svRowIndexs[0];
                                    }
                                    //tìm theo TCC và nếu có .. tìm tiếp
                                    if (string.IsNullOrEmpty(keyDBT) && dynamicTable != null && sv != null)
                                    {
                                        List<int> listCol = new List<int>();
                                        foreach (var cell in listCell)
                                        {
                                            var itemCell = cell;
                                            if (itemCell != null) listCol.Add(itemCell.CellTemplate.ColIndex);
                                        }
                                        List<string> listKeys = new List<string>();
                                        foreach (var CellTable in listCellTable)
                                        {
                                            var CellItem = CellTable;
                                            if (row != null && CellItem >= 0 && row.RowValue.Count > CellItem) listKeys.Add(row.RowValue[CellItem]);
                                        }
                                        var svRowIndexs = GeneralFunctions.GetRowIndexInSViewByCompares(sv, dynamicTable, listCol, rowValueList);
                                        if (svRowIndexs.Count == 1)
                                        {
                                            svRowIndex = svRowIndexs[0];
                                        }
                                    }
                                    #endregion
                                    #endregion

                                    #region bỏ prefix vì view màn hình đã tách ra từ trước
                                    // A fixed Prefix is removed from the key text, otherwise the
                                    // prefix is read from the stored row's prefix column.
                                    string prefixTemp = "";
                                    if (!string.IsNullOrEmpty(prefix))
                                    {
                                        prefixTemp = prefix;
                                        value3KLN = value3KLN.Replace(" - " + prefixTemp, "");
                                    }
                                    else prefixTemp = row != null && row.RowValue != null && row.RowValue.Count > 0 && itemManualIndex>=0 ? row.RowValue[itemManualIndex] : "";
                                    prefixTemp = prefixTemp.Trim();
                                    // The prefix goes in front of the key text before the
                                    // existence check when loaiChiTieu is not "2", matching how
                                    // the first pass leaves H.
                                    if (!string.IsNullOrEmpty(prefixTemp) && loaiChiTieu != "2" && !value3KLN.StartsWith(prefixTemp)) value3KLN = GeneralFunctions.FormatKey2(prefixTemp, value3KLN, " - ");//prefix liền trc kya.
                                    value3KLN = value3KLN.Trim();
                                    #endregion

                                    // A row is added only when the target has no row yet with this
                                    // code in BY, or with no code, this key text in H, for the
                                    // same caption in P; this keeps rows from both passes from
                                    // doubling up.
                                    if ((!string.IsNullOrEmpty(keyDBT) && !checkExitsTrongsView(svChiTieu, tableInfo, iColBY, keyDBT, iColP, ElementCaption))
                                       || ( string.IsNullOrEmpty(keyDBT)  && !checkExitsTrongsView(svChiTieu, tableInfo, iColH, value3KLN , iColP, ElementCaption)))
                                    {

                                        #region Lọc dữ liệu đúng future table 
                                        //cấp iTem tờ khai gốc
                                        object valueFC1 = null;
                                        string valueFC = "";
                                        if (sv != null && itemMCT != null)
                                        {
                                            // If no grid row was found, the new value becomes "0"
                                            // for numeric rows and empty otherwise, so a previous
                                            // value that is no longer on screen shows as a change.
                                            if (itemMCT.Controltype == "16") valueFC1 = svRowIndex < 0 ? "0" : sv.Cells[svRowIndex - 1, itemMCT.CellTemplate.ColIndex - 1].Value;
                                            else valueFC1 = svRowIndex < 0 ? "" : sv.Cells[svRowIndex - 1, itemMCT.CellTemplate.ColIndex - 1].Text.Trim();
                                        }
                                        valueFC = FormatValueDieuChinh(itemMCT, valueFC1);

                                        //cấp lần trước.
                                        string valueDBT = row != null && row.RowValue != null && row.RowValue.Count > 0 && itemMCTIndex >= 0 ? row.RowValue[itemMCTIndex] : "";//giá trị KLN lần trước                                    
                                        // The old value is read by the MCT index and formatted
                                        // with the previous table's cell definition when that
                                        // column exists.
                                        if (CtableFind != null && itemMCTIndex >= 0 && CtableFind.RowsInfo.Cells.Count > itemMCTIndex)
                                            valueDBT = FormatValueLanTruoc(CtableFind.RowsInfo.Cells[itemMCTIndex], valueDBT);
                                        #endregion

                                        #region Kiểm tra tồn tại
                                        valueFC = valueFC.Trim();
                                        valueDBT = valueDBT.Trim();
                                        // The same equality rule as the first pass: empty on both
                                        // sides, case-insensitive match or equal numbers skips the
                                        // row.
                                        if ((string.IsNullOrEmpty(valueDBT) && string.IsNullOrEmpty(valueFC)) || (valueDBT != null && valueDBT.ToLower().Trim() == valueFC.ToLower().Trim())
                                            || (valueDBT != null && valueFC != null && GeneralFunctions.IsNumeric(valueDBT) && GeneralFunctions.IsNumeric(valueFC) && Convert.ToDouble(valueDBT) == Convert.ToDouble(valueFC)))
                                        {
                                            continue;
                                        }
                                        #endregion

                                        #region Xử lý
                                        // As in the first pass, the template row is used when
                                        // nextRow is 0, otherwise a row is inserted first.
                                        if (nextRow > 0) GeneralFunctions.InsertTableRow(svChiTieu, (dataLocationRowStart + nextRow - 1), -1, dataLocationRowStart + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[iCountKHBS], ToTableindex);
                                        ThongTinThemChoKHBSMoi(svChiTieu, dataLocationRowStart + nextRow, iColBS, sheetIndex, iColBT, name, iColBV, LoaiThue);
                                        #endregion

                                        #region Bỏ prefix
                                        // The prefix is taken out of the key text again before
                                        // writing H, and it is put back in front further down.
                                        if (!string.IsNullOrEmpty(prefix))
                                        {
                                            prefixTemp = prefix;
                                            value3KLN = value3KLN.Replace(" - " + prefixTemp, "");
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(prefixPath) && itemManual != null && !string.IsNullOrEmpty(prefixTemp))
                                                value3KLN = value3KLN.Replace(" - " + prefixTemp, "");
                                        }
                                        #endregion

                                        // The code written to BY here comes from the previous row,
                                        // not from the grid.
                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColH - 1].Value = value3KLN;
                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBY - 1].Value = keyDBT;
                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColP - 1].Value = ElementCaption;
                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBX - 1].Value = macongthuc;

                                        // The cell type is copied from the grid only when a single
                                        // grid row was found; otherwise it is set from the
                                        // previous table's cell definition.
                                        if (sv != null && dynamicTable != null && svRowIndex > 0)
                                        {
                                            GeneralFunctions.UpsertCellType(iCountKHBS, dataLocationRowStart + nextRow, iColV, sv, svRowIndex > 0 ? svRowIndex : CtableFind.Location.DataLocationTemplateRowStart, itemMCT.CellTemplate.ColIndex);
                                            FormatCol4567(iCountKHBS, dataLocationRowStart + nextRow, iColV, svChiTieu, iColR, iColV, iColZ, iColAD);
                                        }
                                        else
                                        {
                                            GeneralFunctions.FormatCol4567KHBSBySinfo(itemMCT, svChiTieu, (dataLocationRowStart + nextRow), iColR, iColV, iColZ, iColAD);
                                        }

                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBW - 1].Value = itemMCT.Controltype;
                                        // Old and new values are stored the same way as in the
                                        // first pass, with numeric rows falling back to 0.
                                        if (itemMCT.Controltype == "16") svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColR - 1].Value = (valueDBT != null && GeneralFunctions.IsNumeric(valueDBT) ? Convert.ToDouble(valueDBT) : 0);
                                        else svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColR - 1].Value = valueDBT;
                                        if (itemMCT.Controltype == "16") svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColV - 1].Value = (valueFC1 != null && GeneralFunctions.IsNumeric(valueFC1.ToString()) ? valueFC1 : 0);
                                        else svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColV - 1].Value = valueFC1;

                                        //xác định vttm
                                        string valueTM = "";
                                        XmlNode xmlCtclone = null;
                                        int iTM = FindIndexTieuMuc(CtableFind, sheetIndex, TablePath, MCTPath, ref xmlCtclone, ref valueTM);// k đc xóa dòng này hoặc kh // nếu cần thì phải giử vị trí ra ngoài kia
                                        // When FindIndexTieuMuc gives no value but an index, the
                                        // value is read from that column of the stored row;
                                        // otherwise valueTM is written, which may be empty.
                                        if (string.IsNullOrEmpty(valueTM) && iTM >= 0)
                                        {
                                            if (iTM >= 0) svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBR - 1].Value = row.RowValue[iTM];
                                        }
                                        else svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBR - 1].Value = valueTM;//MCT cho bảng dynamic_02

                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColCE - 1].Value = nopThua;//CE

                                        // For these menu IDs the unit and unit code come from the
                                        // stored row's columns.
                                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                        {
                                            svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColAH - 1].Value = row.RowValue[itemDVTindex];
                                            svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColCA - 1].Value = row.RowValue[itemMaDVTindex];
                                        }

                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBD - 1].Value = loaiChiTieu;
                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBN - 1].Value = string.IsNullOrEmpty(manual) ? "0" : manual;
                                        // Z copies BM from the new row, as in the first pass.
                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColZ - 1].Value = svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBM - 1].Value;
                                        if (!string.IsNullOrEmpty(LoaiThue))
                                        {
                                            ChangeCellTypeHoachToan(dataLocationRowStart + nextRow, iColV);
                                            if (sv != null) SetLoaiTienStatic(sv, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
                                        }
                                        // As in the first pass, BL is cleared, then set to the
                                        // prefix, and the prefix goes in front of H except for
                                        // loaiChiTieu "2".
                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBL - 1].Value = "";
                                        if (!string.IsNullOrEmpty(prefixTemp)) svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBL - 1].Value = prefixTemp;
                                        if (!string.IsNullOrEmpty(prefixTemp) && loaiChiTieu != "2")
                                        {
                                            string value3KLN1 = svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColH - 1].Text.Trim();
                                            if (!value3KLN1.StartsWith(prefixTemp)) svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColH - 1].Value =  GeneralFunctions.FormatKey2(prefixTemp, value3KLN1, " - ");
                                        }
                                        UpdateCtForDoiTac(loaiChiTieu, dataLocationRowStart + nextRow);
                                        svChiTieu.Cells[dataLocationRowStart + nextRow - 1, iColBQ - 1].Value = Functions.FomartKey(TablePath, MCTPath);
                                        GeneralFunctions.SetRowHeight(svChiTieu, dataLocationRowStart + nextRow);
                                        // Advances the shared counter so the next added row, in
                                        // this pass or in the caller's next call, goes below this
                                        // one.
                                        nextRow++;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logs with the method name, sheet name and MCT code, then moves on to
                            // the next previous table.
                            HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name + " lỗi ở sheet " + name + " MCT " + macongthuc, ex);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure outside the second pass ends the method here; rows already written
                // stay, and the counter returns as it stood.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name + " lỗi ở sheet " + name + " MCT " + macongthuc, ex);
            }
            // The count of rows used in the target table, including rows written by earlier calls
            // that passed it in.
            return nextRow;
        }
        #endregion
    }
}

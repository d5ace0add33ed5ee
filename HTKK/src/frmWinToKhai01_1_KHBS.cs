/*
 * Copies tax amounts from the rows of the last spreadsheet sheet into one table of the sheet
 * before it, and handles the cell events and lookups of that last sheet's rows. The conversion
 * method resets the target table and walks every row of the source tables. It groups rows by the
 * sub-item code in column BR plus the code in column CA, and writes one target row per group. Each
 * group's total comes from TinhSoThuePhaiNopCho01_1_Khbs, which rescans the whole last sheet. The
 * other methods take a value chosen in a row, find the matching node in the MapMCT.xml map, and
 * write that node's caption, Dynamic value and SheetIndex back into the row, or they back up and
 * restore cell contents. All of them share winFpSpread and WinSettings.ToKhaiInfo, and they read
 * row and column positions from 1-based templates, so every cell access subtracts 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread.CellType;
using System.Linq;
using System.Reflection;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        #region Chuyen Từ tờ khai 01_1_KHBS sang tờ khai 01_KHBS
        /// <summary>
        /// Rebuilds table toTableIndex of the second-to-last sheet from the rows of the last sheet
        /// whose column BV equals loaiThue. In the source rows, BR holds the sub-item code, BV the
        /// code compared with loaiThue, CA the code the totals are split by, AD the amount, and AH
        /// a code that is copied across. Each distinct BR+CA pair gets one target row: C holds the
        /// code and name, AT the code, O the total, AU the name, U the AH value and AV the CA
        /// value.
        /// </summary>
        private void ChuyenTu_01_1_KHBS_Sang_01_KHBS(int toTableIndex, string loaiThue)
        {
            try
            {
                // The last sheet is the source; the target grid at shetIndex is the sheet just
                // before it.
                FarPoint.Win.Spread.SheetView spreadViewToKhai = winFpSpread.Sheets[WinSettings.ToKhaiInfo.SheetInfos.Count - 1];

                // ColumnLettersToIndex returns a 1-based column number, which is why every cell
                // access below subtracts 1.
                int colLoaiThue = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("BR");
                int colLoaiTien = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("BV");
                int colMa2_2 = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("AH");
                int col2_1_Ma = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("CA");

                int colPhatSinhCoThueGTGT = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("AD");
                int colLoaiThue_KHBS = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("BS");
                int colLoaiTien_KHBS = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("BX");
                int colDienGiai_KHBS = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("BQ");

                int colMaTieuMuc = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("C");
                int colDanhSo = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("AT");
                int colTongCoThue = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("O");
                int colTenTieuMuc = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("AU");
                int colLoaiThue_01 = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("U");
                int colLoaiTien_01 = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("AV");

                int sheetIndexKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int shetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                TAX.HTKK.Utilities.Entity.HTKKCMCTableInfo toTableInfo = WinSettings.ToKhaiInfo.SheetInfos[shetIndex].Tables[toTableIndex];

                FarPoint.Win.Spread.SheetView spreadToKhai = winFpSpread.Sheets[shetIndex];

                //Xóa các dòng thừa
                int _Start = toTableInfo.Location.DataLocationTemplateRowStart;
                // When the table holds more than one row, RemoveDataRows is asked to drop
                // RowsValues.Count - 1 rows from the template start. The template row stays, and
                // the first group is written into it.
                if (toTableInfo.RowsValues.Count > 1)
                    WinSpreadProcess.RemoveDataRows(winFpSpread.Sheets[shetIndex], toTableIndex, toTableInfo.Location.DataLocationTemplateRowStart - 1, toTableInfo.RowsValues.Count - 1, WinSettings.ToKhaiInfo.SheetInfos[shetIndex]);

                //Reset tờ khai
                int start = toTableInfo.Location.DataLocationTemplateRowStart;
                // Sets each cell of every row still counted in RowsValues back to its template
                // default, so values from an earlier conversion do not stay behind in the reused
                // first row.
                for (int i = 0; i < toTableInfo.RowsValues.Count; i++)
                {
                    foreach (HTKKCMCTableCellInfo item in toTableInfo.RowsInfo.Cells)
                    {
                        spreadToKhai.Cells[start + i - 1, item.CellTemplate.ColIndex - 1].Value = item.DefaultValue;
                    }
                }


                int tableCount = 0;
                // For these menu IDs the last three tables of the source sheet are left out of the
                // scan; for any other menu ID every table is scanned.
                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                    tableCount = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKHBS].Tables.Count - 3;
                else
                    tableCount = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKHBS].Tables.Count;


                // mtm holds the BR+CA keys already written, and newRow counts the target rows used
                // so far. The first key reuses the template row, and each later key inserts a new
                // row after it.
                List<string> mtm = new List<string>();
                int newRow = 0;
                // These instances exist only so their runtime types can be compared with the
                // amount cell's type.
                NumberCellType numberCellType = new NumberCellType();
                CurrencyCellType currencyCellType = new CurrencyCellType();

                for (int i = 0; i < tableCount; i++)
                {
                    HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKHBS].Tables[i];
                    int start_KHBS = tableInfo.Location.DataLocationTemplateRowStart;

                    for (int j = 0; j < tableInfo.RowsValues.Count; j++)
                    {
                        // This inner try logs a failure in a single row and lets the loop go on to
                        // the next row.
                        try
                        {

                            string colTieuMuc = spreadViewToKhai.Cells[start_KHBS + j - 1, colLoaiThue - 1].Text.Trim();
                            string colLoaiThueCompare = spreadViewToKhai.Cells[start_KHBS + j - 1, colLoaiTien - 1].Text.Trim();
                            string colMa2 = spreadViewToKhai.Cells[start_KHBS + j - 1, colMa2_2 - 1].Text.Trim();
                            string colKyThue = spreadViewToKhai.Cells[start_KHBS + j - 1, col2_1_Ma - 1].Text.Trim();
                            // The cell type of the source amount (AD) is kept. It sets the
                            // rounding precision for the zero test and is copied onto the target
                            // total cell.
                            FarPoint.Win.Spread.CellType.ICellType colLoaiTienCompare = spreadViewToKhai.Cells[start_KHBS + j - 1, colPhatSinhCoThueGTGT - 1].CellType;

                            // The decimal places default to 0 unless the amount cell is a
                            // NumberCellType or a CurrencyCellType; the match is by exact type, so
                            // a subclass keeps 0.
                            int dect = 0;
                            if (object.Equals(colLoaiTienCompare.GetType(), numberCellType.GetType()))
                                dect = ((NumberCellType)colLoaiTienCompare).DecimalPlaces;

                            if (object.Equals(colLoaiTienCompare.GetType(), currencyCellType.GetType()))
                                dect = ((CurrencyCellType)colLoaiTienCompare).DecimalPlaces;

                            // A row that has a BV value but an empty BR borrows BR from another
                            // row of the same table. That row must match it in BQ, BX and BS, and
                            // the first match with a non-empty BR is used. The value is written
                            // back into the source cell because the total routine matches rows on
                            // BR text; without the write-back this row's amount would not be
                            // counted.
                            if (!string.IsNullOrEmpty(colLoaiThueCompare) && string.IsNullOrEmpty(colTieuMuc))
                            {
                                string dienGiai_KHBS = spreadViewToKhai.Cells[start_KHBS + j - 1, colDienGiai_KHBS - 1].Text.Trim();
                                string loaiTien = spreadViewToKhai.Cells[start_KHBS + j - 1, colLoaiTien_KHBS - 1].Text.Trim();
                                string loaiThue_KHBS = spreadViewToKhai.Cells[start_KHBS + j - 1, colLoaiThue_KHBS - 1].Text.Trim();
                                List<int> colDiffences = new List<int>();
                                colDiffences.Add(colDienGiai_KHBS);
                                colDiffences.Add(colLoaiTien_KHBS);
                                colDiffences.Add(colLoaiThue_KHBS);

                                List<string> valueDiffence = new List<string>();
                                valueDiffence.Add(dienGiai_KHBS);
                                valueDiffence.Add(loaiTien);
                                valueDiffence.Add(loaiThue_KHBS);

                                List<int> returnRow_KHBS = TAX.HTKK.Business.GeneralFunctions.GetRowIndexInSViewByCompares
                                    (spreadViewToKhai, tableInfo, colDiffences, valueDiffence);

                                foreach (int element in returnRow_KHBS)
                                {
                                    string getValue = spreadViewToKhai.Cells[element - 1, colLoaiThue - 1].Text.Trim();
                                    if (!string.IsNullOrEmpty(getValue))
                                    {
                                        colTieuMuc = getValue;
                                        spreadViewToKhai.Cells[start_KHBS + j - 1, colLoaiThue - 1].Text = colTieuMuc;
                                        break;
                                    }
                                }
                            }
                            // The grouping key is BR and CA joined with no separator. Because BR
                            // must be non-empty, the first test in the condition always passes
                            // once the third one does.
                            string valueCheck = colTieuMuc + colKyThue;
                            if (!string.IsNullOrEmpty(valueCheck) && !string.IsNullOrEmpty(colTieuMuc) && !string.IsNullOrEmpty(colLoaiThueCompare) && colLoaiThueCompare == loaiThue)
                            {
                                // The total is summed again over the whole source sheet each time.
                                // It is not added up row by row, so a repeated key only writes the
                                // same total again. If the sum fails it returns NaN, and the key
                                // is skipped.
                                double tongThuePhaiNop = TinhSoThuePhaiNopCho01_1_Khbs(colTieuMuc, loaiThue, colKyThue);
                                // A total that rounds to zero at the source precision is skipped.
                                // For example, with 0 decimal places a total of 0.4 rounds to 0,
                                // so no row is written for that key.
                                if (double.IsNaN(tongThuePhaiNop) || Math.Round(tongThuePhaiNop, dect) == 0)
                                    continue;
                                if (!mtm.Contains(valueCheck))
                                {
                                    // Inserting only when newRow > 0 keeps the first key in the
                                    // template row that was reset above. Each later key gets a row
                                    // inserted at _Start + newRow - 1, which pushes the rows below
                                    // it down.
                                    if (newRow > 0)
                                        GeneralFunctions.InsertTableRow(spreadToKhai, _Start + newRow - 1, -1, _Start + newRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[shetIndex], toTableIndex);

                                    // The first day of the declaration period is passed to the
                                    // name lookup, so the sub-item name is looked up as of that
                                    // date.
                                    DateTime ngayDau = TAX.HTKK.Business.GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);

                                    string colTieuMuc_KHBS_TenTieuMuc = TAX.HTKK.Business.GeneralFunctions.GetTenTmByMaTm(colTieuMuc, ngayDau);
                                    // Column C gets the code and the name joined by FormatKey2
                                    // with " - " as the separator.
                                    spreadToKhai.Cells[_Start + newRow - 1, colMaTieuMuc - 1].Value = TAX.HTKK.Business.GeneralFunctions.FormatKey2(colTieuMuc, colTieuMuc_KHBS_TenTieuMuc, " - ");
                                    spreadToKhai.Cells[_Start + newRow - 1, colDanhSo - 1].Value = colTieuMuc;
                                    spreadToKhai.Cells[_Start + newRow - 1, colTongCoThue - 1].Value = tongThuePhaiNop;
                                    spreadToKhai.Cells[_Start + newRow - 1, colTenTieuMuc - 1].Value = colTieuMuc_KHBS_TenTieuMuc;
                                    spreadToKhai.Cells[_Start + newRow - 1, colLoaiThue_01 - 1].Value = colMa2;
                                    spreadToKhai.Cells[_Start + newRow - 1, colLoaiTien_01 - 1].Value = colKyThue;
                                    // The key is recorded only after the row is filled, so a later
                                    // source row with the same BR+CA goes to the branch below
                                    // instead of adding a second row.
                                    mtm.Add(valueCheck);
                                    // The target total takes the source amount cell's type so it
                                    // shows the same number of decimal places.
                                    spreadToKhai.Cells[_Start + newRow - 1, colTongCoThue - 1].CellType = colLoaiTienCompare;
                                    TAX.HTKK.Business.GeneralFunctions.SetRowHeight(spreadToKhai, _Start + newRow, 30f);
                                    newRow++;
                                }
                                else //Nếu đã trùng thì chỉ cộng dồn
                                {
                                    // The row already written for this key is found by matching
                                    // column AT to the sub-item code and column AV to the CA code.
                                    // Only the first match is updated.
                                    List<int> colsKhongSua = new List<int>();
                                    colsKhongSua.Add(colDanhSo);
                                    colsKhongSua.Add(colLoaiTien_01);
                                    List<string> valueKhongSua = new List<string>();
                                    valueKhongSua.Add(colTieuMuc);
                                    valueKhongSua.Add(colKyThue);

                                    // The total is computed again with the same arguments as when
                                    // the row was first written, so the value written to column O
                                    // is the same.
                                    double tongThuePhaiNopAdd = TinhSoThuePhaiNopCho01_1_Khbs(colTieuMuc, loaiThue, colKyThue);
                                    List<int> returnRow = TAX.HTKK.Business.GeneralFunctions.GetRowIndexInSViewByCompares(spreadToKhai, toTableInfo, colsKhongSua, valueKhongSua);

                                    if (returnRow.Count > 0)
                                    {
                                        int edittingRow = returnRow[0];
                                        spreadToKhai.Cells[returnRow[0] - 1, colTongCoThue - 1].Value = tongThuePhaiNopAdd;
                                    }

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            TAX.HTKK.Utilities.Core.HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                        }
                    }
                }

                // Runs after all inserts so the template's row indexing for the target table fits
                // the new row count.
                TAX.HTKK.Business.GeneralFunctions.fpSpReindexingTableTemplate(spreadToKhai, WinSettings.ToKhaiInfo.SheetInfos[shetIndex].Tables[toTableIndex]);
            }
            catch (Exception ex)
            {
                // A failure outside the per-row loop is only logged; rows already written stay in
                // the grid.
                TAX.HTKK.Utilities.Core.HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Sums the amount column over every table of the last sheet for rows whose sub-item and
        /// tax type match. An empty period code matches rows of any period. A null cell converts to
        /// 0. Returns NaN if anything throws.
        /// </summary>
        private double TinhSoThuePhaiNopCho01_1_Khbs(string maTieuMuc, string loaiThue, string maDonViTien)
        {
            try
            {

                int colThuePhaiNop = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("AD");
                int colTieuMuc = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("BR");
                int colLoaiThue = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("BV");
                int colMaDonVi = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex("CA");

                double soTienPhaiNop = 0.0;
                int sheetIdex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                // Every table of the last sheet is scanned, including tables the caller leaves out
                // for some menu IDs, so their rows also count toward the total.
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos[sheetIdex].Tables.Count; i++)
                {
                    HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIdex].Tables[i];

                    FarPoint.Win.Spread.SheetView spView = winFpSpread.Sheets[sheetIdex];
                    int _Start = tableInfo.Location.DataLocationTemplateRowStart;

                    for (int j = 0; j < tableInfo.RowsValues.Count; j++)
                    {
                        string getLoaiThue = spView.Cells[_Start + j - 1, colLoaiThue - 1].Text.Trim();
                        double getCellValue = Convert.ToDouble(spView.Cells[_Start + j - 1, colThuePhaiNop - 1].Value);
                        string getTieuMuc = spView.Cells[_Start + j - 1, colTieuMuc - 1].Text.Trim();
                        string getMaDonVi = spView.Cells[_Start + j - 1, colMaDonVi - 1].Text.Trim();

                        // For example, take two rows with matching BR and BV that have amounts 100
                        // and 50 and CA codes X and Y. An empty maDonViTien gives 150, while "X"
                        // gives 100.
                        if (string.IsNullOrEmpty(maDonViTien))
                        {
                            if (getTieuMuc == maTieuMuc && getLoaiThue == loaiThue)
                            {
                                soTienPhaiNop += getCellValue;
                            }
                        }
                        else
                        {
                            if (getTieuMuc == maTieuMuc && getLoaiThue == loaiThue && getMaDonVi == maDonViTien)
                                soTienPhaiNop += getCellValue;
                        }

                    }
                }
                return soTienPhaiNop;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return double.NaN;
            }
        }
        /// <summary>
        /// Writes a sheet index, a sheet name and a tax-type value into three columns of one row of
        /// sView. Row and column are 1-based and are shifted to 0-based here. A failure is logged
        /// and the cells written before it stay set.
        /// </summary>
        private void ThongTinThemChoKHBSMoi(FarPoint.Win.Spread.SheetView sView, int row, int colSheetIndex, int sheetIndex, int colSheetName, string sheetname, int colLoaiThue, string valueLoaiThue)
        {
            try
            {
                sView.Cells[row - 1, colSheetIndex - 1].Value = sheetIndex;
                sView.Cells[row - 1, colSheetName - 1].Value = sheetname;
                sView.Cells[row - 1, colLoaiThue - 1].Value = valueLoaiThue;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }
        /// <summary>
        /// Returns true as soon as any data row of the table has both columns equal, after
        /// trimming, to the two given values. A null cell never matches. No rows, or an exception
        /// such as a null compare value, gives false.
        /// </summary>
        private bool checkExitsTrongsView(FarPoint.Win.Spread.SheetView sView, HTKKCMCTableInfo table, int colCheck, string valueCompare,int colCheck2, string valueCompare2)
        {
            try
            {
                int _Start = table.Location.DataLocationTemplateRowStart;
                for (int i = 0; i < table.RowsValues.Count; i++)
                {
                    if (sView.Cells[_Start + i - 1, colCheck - 1].Value != null 
                        && sView.Cells[_Start + i - 1, colCheck - 1].Value.ToString().Trim() == valueCompare.Trim()
                        && sView.Cells[_Start + i - 1, colCheck2 - 1].Value != null
                        && sView.Cells[_Start + i - 1, colCheck2 - 1].Value.ToString().Trim() == valueCompare2.Trim()
                        )
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }

        }

        //Click sự kiện nhập text 01_1_KHBS
        public void NeuClickNhapText_01_1_KHBS(FarPoint.Win.Spread.SheetView sView, int iRow, int colNhapText_KHBS, int colCol2_KHBS_Backup, int colMa2_KHBS_Backup, int col2_KHBS, int colMa2_KHBS)
        {
            try
            {
                // Convert.ToBoolean turns a null cell into false, so an untouched flag takes the
                // backup-and-clear branch.
                bool NhapTru = Convert.ToBoolean(winFpSpread.ActiveSheet.Cells[iRow - 1, colNhapText_KHBS - 1].Value);
                // When the flag is off, column col2 and its code column are copied into their
                // backup columns and then cleared. The copy has to come first or the value would
                // be lost. Column col2 also takes the cell type of cell (0,0) so free text can be
                // typed.
                if (!NhapTru)
                {
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colCol2_KHBS_Backup - 1].Value = sView.Cells[iRow - 1, col2_KHBS - 1].Value;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colCol2_KHBS_Backup - 1].CellType = sView.Cells[iRow - 1, col2_KHBS - 1].CellType;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colMa2_KHBS_Backup - 1].Value = sView.Cells[iRow - 1, colMa2_KHBS - 1].Value;

                    winFpSpread.ActiveSheet.Cells[iRow - 1, col2_KHBS - 1].Value = "";
                    winFpSpread.ActiveSheet.Cells[iRow - 1, col2_KHBS - 1].CellType = sView.Cells[0, 0].CellType;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colMa2_KHBS - 1].Value = "";

                }
                else
                {
                    // When the flag is on, the value, the cell type and the code saved by the
                    // branch above are put back into col2 and its code column. Values are read
                    // from sView and written to the active sheet.
                    winFpSpread.ActiveSheet.Cells[iRow - 1, col2_KHBS - 1].Value = sView.Cells[iRow - 1, colCol2_KHBS_Backup - 1].Value;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, col2_KHBS - 1].CellType = sView.Cells[iRow - 1, colCol2_KHBS_Backup - 1].CellType;
                    winFpSpread.ActiveSheet.Cells[iRow - 1, colMa2_KHBS - 1].Value = sView.Cells[iRow - 1, colMa2_KHBS_Backup - 1].Value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// chọn chỉ tiêu 03 trước
        /// </summary>
        /// <param name="sView"></param>
        /// <param name="iRow"></param>
        /// <param name="col3ID_KHBS"></param>
        /// <param name="col2_KHBS"></param>
        /// <param name="cellDynamic"></param>
        /// <param name="colSheetIndex"></param>
        /// <returns></returns>
        public XmlNode ChonChiTieu03Truoc_01_1_KHBS(FarPoint.Win.Spread.SheetView sView, int iRow, int col3ID_KHBS, int col2_KHBS, int cellDynamic, int colSheetIndex)
        {
            // Dynamic and SheetIndex are always written to the last sheet (spView), while the
            // other cells go to sView.
            FarPoint.Win.Spread.SheetView spView = winFpSpread.Sheets[WinSettings.ToKhaiInfo.SheetInfos.Count - 1];
            XmlNode capNode = null;
            try
            {
                string value = sView.Cells[iRow - 1, col3ID_KHBS - 1].Text.Trim();
                if (!string.IsNullOrEmpty(value))
                {
                    XmlNode mapMct = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                    string tablePath = "";
                    string MCT = "";
                    // A key containing "___" is split by DeserializeKey: part 0 is the table path
                    // and part 1 is the MCT with underscores removed. Any other value is taken as
                    // the MCT itself.
                    if (mapMct != null && value.Contains("___"))
                    {
                        string[] results = Functions.DeserializeKey(value);
                        tablePath = results[0];
                        MCT = results[1].Replace("_", "");

                        if (mapMct != null)
                        {
                            // Picks the first map node with this MCT, TablePath and Dynamic "0".
                            // When none matches, capNode stays null and the attribute read below
                            // throws into the catch.
                            capNode = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(cap => cap.Attributes["MCT"].Value == MCT
                               && cap.Attributes["TablePath"].Value == tablePath
                               && cap.Attributes["Dynamic"].Value == "0");


                            int sheetIndexTo = Convert.ToInt32(capNode.Attributes["SheetIndex"].Value);
                            string TCTPath = capNode.Attributes["TCTPath"].Value;
                            // The filter above only accepts Dynamic "0", so this value is always
                            // 0.
                            int dynamic = Convert.ToInt32(capNode.Attributes["Dynamic"].Value);

                            FarPoint.Win.Spread.SheetView spView1 = winFpSpread.Sheets[sheetIndexTo];
                            // lấy ra giá trị dựa vào ô tiểu mục.
                            HTKKCMCTableInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexTo].Tables.FirstOrDefault(x => x.TableName == tablePath);
                            if (tableInfo != null)
                            {
                                int _Start = tableInfo.Location.DataLocationTemplateRowStart;

                                HTKKCMCTableCellInfo cellInfo = tableInfo.RowsInfo.Cells.FirstOrDefault(x => x.ColumnName == "MA_TMUC");
                                FarPoint.Win.Spread.CellType.ICellType cellType = spView1.Cells[_Start - 1, cellInfo.CellTemplate.ColIndex - 1].CellType;


                                FarPoint.Win.Spread.CellType.TextCellType txtCellType = new FarPoint.Win.Spread.CellType.TextCellType();
                                // When the target table's MA_TMUC column is a text cell, the
                                // choices for column col2 become a combo box of that column's
                                // values. Otherwise column col2 takes the same cell type as that
                                // column.
                                if (cellType.GetType().FullName == txtCellType.GetType().FullName)
                                {
                                    Dictionary<string, string> dicTieuMuc = new Dictionary<string, string>();

                                    for (int i = 0; i < tableInfo.RowsValues.Count; i++)
                                    {
                                        string getTieuMuc = (string)spView1.Cells[_Start + i - 1, cellInfo.CellTemplate.ColIndex - 1].Text.Trim();
                                        // The dictionary key is the text after RemoveUnikey with
                                        // all spaces removed. Entries that give the same key keep
                                        // only the first text seen.
                                        string keys = Functions.RemoveUnikey(getTieuMuc).Replace(" ", "");
                                        if (!dicTieuMuc.ContainsKey(keys))
                                            dicTieuMuc.Add(keys, getTieuMuc);
                                    }

                                    Functions.InsertCombobox(spView, iRow, col2_KHBS, dicTieuMuc, false);
                                }
                                else
                                {
                                    sView.Cells[iRow - 1, col2_KHBS - 1].CellType = cellType;
                                }

                            }
                            spView.Cells[iRow - 1, cellDynamic - 1].Value = dynamic;
                            spView.Cells[iRow - 1, colSheetIndex - 1].Value = sheetIndexTo;
                        }

                    }
                    else
                    {
                        // bắn tiểu mục vào map.
                        MCT = value;

                        // A plain MCT is looked up without a table path. The node's Caption is
                        // written into column col2 as text, with the cell type of cell (0,0).
                        capNode = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(cap => cap.Attributes["MCT"].Value == MCT && cap.Attributes["Dynamic"].Value == "0");
                        sView.Cells[iRow - 1, col2_KHBS - 1].Text = capNode.Attributes["Caption"].Value;
                        sView.Cells[iRow - 1, col2_KHBS - 1].CellType = sView.Cells[0, 0].CellType;
                        int dynamic = Convert.ToInt32(capNode.Attributes["Dynamic"].Value);
                        int sheetIndexTo = Convert.ToInt32(capNode.Attributes["SheetIndex"].Value);

                        spView.Cells[iRow - 1, cellDynamic - 1].Value = dynamic;
                        spView.Cells[iRow - 1, colSheetIndex - 1].Value = sheetIndexTo;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any missing node or attribute throws inside the try. The error is logged and
                // whatever capNode holds at that point is returned, so the result can be non-null
                // even after a failure.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return capNode;
        }


        /// <summary>
        /// Resolves the value in column col2ID of a row into a MapMCT.xml node and fills columns
        /// col3, col3Ma and colMa2 of that row from it. It returns the node, or null when the value
        /// is empty or the key does not have three parts.
        /// </summary>
        public XmlNode ChonChiTieu02Truoc_01_1_KHBS(FarPoint.Win.Spread.SheetView sView, int iRow, int colMa2_KHBS, int col2_KHBS, int col3_KHBS, int col3Ma_KHBS, int col2ID_KHBS, int cellDynamic, int colSheetIndex)
        {
            FarPoint.Win.Spread.SheetView spView = winFpSpread.Sheets[WinSettings.ToKhaiInfo.SheetInfos.Count - 1];
            XmlNode capNode = null;
            try
            {
                string value = sView.Cells[iRow - 1, col2ID_KHBS - 1].Text.Trim();
                if (!string.IsNullOrEmpty(value))
                {
                    XmlNode mapMct = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);

                    // The map node must carry a ChonMCTTruoc attribute; if it is missing, or
                    // mapMct is null, this line throws and the method returns null.
                    string parentMCT = mapMct.Attributes["ChonMCTTruoc"].Value;
                    string tablePath = "";
                    string MCT = "";


                    // In this key, part 0 goes to column colMa2, part 1 is the MCT with
                    // underscores removed, and part 2 is the table path. This is a different order
                    // from ChonChiTieu03Truoc_01_1_KHBS, where part 0 is the table path.
                    if (value.Contains("___"))
                    {
                        string[] resutl = Functions.DeserializeKey(value);
                        if (resutl.Count() != 3) return capNode;
                        tablePath = resutl[2];
                        MCT = resutl[1].Replace("_", "");
                        // The codes are written before the map lookup, so they stay in the row
                        // even if no node matches and the lookup below throws.
                        sView.Cells[iRow - 1, col3Ma_KHBS - 1].Text = MCT;
                        sView.Cells[iRow - 1, colMa2_KHBS - 1].Text = resutl[0];
                        if (mapMct != null)
                        {
                            capNode = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(cap => cap.Attributes["MCT"].Value == MCT
                                && cap.Attributes["TablePath"].Value == tablePath
                                && cap.Attributes["Dynamic"].Value == "0");

                            int sheetIndexTo = Convert.ToInt32(capNode.Attributes["SheetIndex"].Value);
                            string TCTPath = capNode.Attributes["TCTPath"].Value;
                            int dynamic = Convert.ToInt32(capNode.Attributes["Dynamic"].Value);
                            sView.Cells[iRow - 1, col3_KHBS - 1].Text = capNode.Attributes["Caption"].Value.Trim();

                            spView.Cells[iRow - 1, cellDynamic - 1].Value = dynamic;
                            spView.Cells[iRow - 1, colSheetIndex - 1].Value = sheetIndexTo;
                        }
                    }
                    else
                    {
                        // A value without "___" is matched on MCT and Dynamic "0" only. Column
                        // col3 gets the node's trimmed Caption and column col3Ma gets the MCT.
                        MCT = value;

                        capNode = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault(cap => cap.Attributes["MCT"].Value == MCT && cap.Attributes["Dynamic"].Value == "0");
                        int dynamic = Convert.ToInt32(capNode.Attributes["Dynamic"].Value);
                        int sheetIndexTo = Convert.ToInt32(capNode.Attributes["SheetIndex"].Value);


                        sView.Cells[iRow - 1, col3_KHBS - 1].Text = capNode.Attributes["Caption"].Value.Trim();
                        sView.Cells[iRow - 1, col3Ma_KHBS - 1].Text = MCT;

                        spView.Cells[iRow - 1, cellDynamic - 1].Value = dynamic;
                        spView.Cells[iRow - 1, colSheetIndex - 1].Value = sheetIndexTo;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return capNode;
        }


        /// <summary>
        /// Looks up the MaTieuMuc attribute in _mapMctTieuMuc for the node whose SheetIndex,
        /// compared as a string, equals SheetIndex, whose MCTPath equals MCTPath, and whose Dynamic
        /// is "0". A missing map, no matching node, or an exception all give "".
        /// </summary>
        public string GetMaTieuMuc(int SheetIndex, string MCTPath)
        {
            try
            {
                if (_mapMctTieuMuc != null)
                {
                    XmlNode mapMctTM = _mapMctTieuMuc.ChildNodes.Cast<XmlNode>().FirstOrDefault
                            (cap => cap.Attributes["SheetIndex"].Value == SheetIndex.ToString()
                                && cap.Attributes["MCTPath"].Value == MCTPath
                                && cap.Attributes["Dynamic"].Value == "0"
                                );
                    string MaTieuMuc = mapMctTM != null ? mapMctTM.Attributes["MaTieuMuc"].Value.ToString() : "";
                    return MaTieuMuc;
                }
            }
            catch (Exception ex)
            {
                TAX.HTKK.Utilities.Core.HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return "";
        }

        /// <summary>
        /// Finds the MapMCT node for a chosen value in the same way as the row-selection methods,
        /// but writes nothing to the grid. An empty value gives null. An exception, for example
        /// from a null map in the plain-MCT branch, is logged and also gives null.
        /// </summary>
        public XmlNode GetItemMapMct(XmlNode mapMct, string valueCol3ID)
        {
            int toKhaiIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
            FarPoint.Win.Spread.SheetView spView = winFpSpread.Sheets[toKhaiIndex];

            XmlNode result = null;

            try
            {
                if (!string.IsNullOrEmpty(valueCol3ID))
                {
                    if (mapMct != null && valueCol3ID.Contains("___"))
                    {
                        // Part 0 is the table path and part 1 is the MCT. Here part 1 is compared
                        // as it is, without removing underscores.
                        string[] resutl = Functions.DeserializeKey(valueCol3ID);
                        {
                            string tablePath = resutl[0];
                            string MCT = resutl[1];

                            if (mapMct != null)
                                result = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault
                                   (cap => cap.Attributes["MCT"].Value == MCT
                                            && cap.Attributes["TablePath"].Value == tablePath
                                            && cap.Attributes["Dynamic"].Value == "0");
                        }
                    }
                    else
                    {
                        result = mapMct.ChildNodes.Cast<XmlNode>().FirstOrDefault
                                    (cap => cap.Attributes["MCT"].Value == valueCol3ID
                                        && cap.Attributes["Dynamic"].Value == "0");
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
            return result;
        }
        #endregion
    }
}

/*
 * Builds the FarPoint spread for a declaration form, either as the editable template or as the
 * print report. fpSpDisplayTemplate goes through every sheet except the last. It runs ProcessSheet
 * on each working sheet (layout, setup, binding, auto binding, sizing) and hides the others. It
 * then fills the KHBS sheet, which sits second from last, using values held in the shared
 * WinSettings state. fpSpDisplayReport runs the report pass on each sheet. For menu "57" it first
 * calls fpSpDisplayReportHoTroIn05QTT, which turns each flagged row of the first sheet's table
 * into its own sheet info and its own copy of sheet 0, and stores that list in
 * WinSettings.ToKhaiInfo.SheetInfos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win;
using TAX.HTKK.Business;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Security.Cryptography;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        
        /// <summary>
        /// sheetInfos is indexed by sheet position, so it needs an entry for every sheet but the
        /// last. The last sheet is treated as the header sheet and the one before it as the KHBS
        /// sheet. WinSetupSpread runs only after all per-sheet work and the KHBS adjustments are
        /// done.
        /// </summary>
        public static void fpSpDisplayTemplate(FpSpread winFpSpread, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                WinDoWorkEvent.PreBindData(winFpSpread);
                
                // kiem tra mau to khai, bao phu de hien thi cho dung
                //hien thi theo size to khai
                for (short j = 0; j < winFpSpread.Sheets.Count - 1; j++)
                {
                    // The loop bound Sheets.Count - 1 leaves the last sheet out. A sheet with no
                    // info entry, or whose name WinFnProcess.IsWorking rejects, is hidden rather
                    // than removed, so sheet positions stay aligned with sheetInfos.
                    if (sheetInfos[j] != null)
                    {
                        if (WinFnProcess.IsWorking(sheetInfos[j].SheetName))
                            ProcessSheet(j, winFpSpread, sheetInfos);
                        else
                            winFpSpread.Sheets[j].Visible = false;
                    }
                    else
                        winFpSpread.Sheets[j].Visible = false;
                }
                
                // phu sheet header
                if (winFpSpread.Sheets[winFpSpread.Sheets.Count - 1].SheetName.ToLower() == "header")
                    winFpSpread.Sheets[winFpSpread.Sheets.Count - 1].Visible = false;
                // The name test uses the lower-cased name, so "KHBS" or "Khbs" also match. For
                // type "B" with an empty KieuKHBS the KHBS sheet is hidden; with a non-empty
                // KieuKHBS the block below fills it instead.
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("B") && WinSettings.ToKhaiInfo.KieuKHBS.Equals("") && winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].SheetName.ToLower() == "khbs")                 
                    winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Visible = false;

                // Neu la to khai bo sung, khbs    
                if (WinSettings.TTPeriodInfo.LoaiToKhai.Equals("B") && !WinSettings.ToKhaiInfo.KieuKHBS.Equals(""))
                {
                    winFpSpread.Sheets[0].SheetName = "Tờ khai điều chỉnh";

                    // KieuKHBS "3" takes the else branch below. That branch finds the KHBS sheet
                    // from the info list count and from named static cells, not from the fixed BG
                    // and BD columns used here.
                    if (!WinSettings.ToKhaiInfo.KieuKHBS.Equals("3"))
                    {
                        // Only menu "21" sets SoNgayNopChamKHBS here. The date arithmetic runs
                        // only when the text in cell P_53 of sheet 0 equals TTinChung.mst.
                        // ArrayCellId gives the column at index 0 and the row at index 1, as
                        // passed to Cells[row, col].
                        if (WinSettings.MenuID == "21")
                        {
                            // Tinh ra so ngay nop cham KHBS
                            if (winFpSpread.Sheets[0].Cells[GeneralFunctions.ArrayCellId("P_53")[1], GeneralFunctions.ArrayCellId("P_53")[0]].Text == WinSettings.TTinChung.mst)
                            {
                                // The day count is (kyKKhai + 6 months) − DenNgay, and
                                // Convert.ToInt32 rounds the double TotalDays. For example, if
                                // DenNgay falls 12 days before the six-month mark the result is
                                // 12; if it falls after that mark the result is negative. Both
                                // strings must be dd/MM/yyyy or ParseExact throws.
                                WinSettings.TTPeriodInfo.SoNgayNopChamKHBS = Convert.ToInt32((DateTime.ParseExact(WinSettings.TTPeriodInfo.kyKKhai, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None).AddMonths(6) - DateTime.ParseExact(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture,  System.Globalization.DateTimeStyles.None)).TotalDays);
                            }
                            else
                            {
                                // When the P_53 value does not match, no dates are parsed and the
                                // fixed count of 10 is stored.
                                WinSettings.TTPeriodInfo.SoNgayNopChamKHBS = 10;
                            }
                        }

                        // The creation date goes to row index 4 (the fifth row) of the KHBS sheet,
                        // column BG. The ColumnLettersToIndex result is reduced by 1 here and
                        // below before it is used as a Cells column.
                        winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Cells[4, HTKKFile.ColumnLettersToIndex("BG") - 1].Value = WinSettings.TTPeriodInfo.NgayLapKHBS;
                        // Tinh khi nhap du lieu tay
                        if (WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.Sheets.Count - 2] != null && !WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.Sheets.Count - 2].IsReadDataFile && !WinSettings.isReadDataXML)
                        {
                            // neu KHBS truyen lay du lieu sheet 
                            WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, true, null);
                        }
                        else if (WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.Sheets.Count - 2].IsReadDataFile)
                        {
                            // Data read from a file is not run through SetUpDataKhbs. Instead, the
                            // count from GeneralFunctions.SoNgayNopCham is written as text to
                            // column BD and as a number to the soNgayNopCham static cell.
                            int soNgayNopCham = GeneralFunctions.SoNgayNopCham(WinSettings.TTPeriodInfo, null);
                            // Ko phụ thuộc vào số ngày nộp chậm
                            winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Cells[4, HTKKFile.ColumnLettersToIndex("BD") - 1].Value = soNgayNopCham.ToString();
                            // Find returns null when no static cell has this path, and the next
                            // lines read its CellTemplate directly. The KHBS template must
                            // therefore declare PL01_KHBS/PhatChamNop/soNgayNopCham.
                            HTKKCMCCellInfo soNgayNopChamKHBSCellInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.Sheets.Count - 2].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/PhatChamNop/soNgayNopCham"));
                            // CellTemplate row and column are one-based, hence the −1.
                            // ResetFormula clears any formula in the cell so that it keeps the
                            // number written on the next line.
                            winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Cells[soNgayNopChamKHBSCellInfo.CellTemplate.RowIndex - 1, soNgayNopChamKHBSCellInfo.CellTemplate.ColIndex - 1].ResetFormula();
                            winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Cells[soNgayNopChamKHBSCellInfo.CellTemplate.RowIndex - 1, soNgayNopChamKHBSCellInfo.CellTemplate.ColIndex - 1].Value = soNgayNopCham;
                        }
                    }
                    else
                    {
                        // tờ khai D27_TB
                        int sheetIndexKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;  
						// AA_36 is read from the KHBS sheet and copied into the ct3a_2 cell after
						// manual setup.
						int[] ngayNopHoSo = GeneralFunctions.ArrayCellId("AA_36");
                        // sheetIndexKHBS comes from the info list count, not from the spread's
                        // sheet count, so the two must agree. Both ct3a cells must exist in the
                        // KHBS template, because their CellTemplate indices are read without a
                        // null check.
                        HTKKCMCCellInfo softwareUpdateCell = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKHBS].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_1"));
                        HTKKCMCCellInfo ngayNopKHBSCell = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKHBS].StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_2"));
                        HTKKCMCSheetInfo ktradulieu = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKHBS];
                        // An empty or null NgayLapKHBS leaves whatever the ct3a_1 cell already
                        // holds.
                        if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.NgayLapKHBS))
                        {
                            winFpSpread.Sheets[sheetIndexKHBS].Cells[softwareUpdateCell.CellTemplate.RowIndex - 1, softwareUpdateCell.CellTemplate.ColIndex - 1].Value = WinSettings.TTPeriodInfo.NgayLapKHBS;
                        }
                        // Tinh khi nhap du lieu tay
                        if (WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKHBS] != null && !WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKHBS].IsReadDataFile && !WinSettings.isReadDataXML)
                        {
                            // neu KHBS truyen lay du lieu sheet 
                            WinDoWorkEvent.SetUpDataKhbs(winFpSpread, WinSettings.TTPeriodInfo, true, WinSettings.HTKKHeaderInfo);
							// The copy happens after SetUpDataKhbs, so ct3a_2 gets the AA_36 value
							// as it stands once that setup has run.
							winFpSpread.Sheets[sheetIndexKHBS].Cells[ngayNopKHBSCell.CellTemplate.RowIndex - 1, ngayNopKHBSCell.CellTemplate.ColIndex - 1].Value = winFpSpread.Sheets[sheetIndexKHBS].Cells[ngayNopHoSo[1], ngayNopHoSo[0]].Value;
                        }
                        else if (WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKHBS].IsReadDataFile)
                        {
                            // For data read from a file the flow runs the other way. The date
                            // already in ct3a_1 is read back and, if it is not blank after
                            // trimming, it replaces the shared NgayLapKHBS, so later steps use the
                            // date from the file.
                            string ngayLapKHBSOld = winFpSpread.Sheets[sheetIndexKHBS].Cells[softwareUpdateCell.CellTemplate.RowIndex - 1, softwareUpdateCell.CellTemplate.ColIndex - 1].Text.Trim();
                            if (!string.IsNullOrEmpty(ngayLapKHBSOld))
                                WinSettings.TTPeriodInfo.NgayLapKHBS = ngayLapKHBSOld;
                        }
                    }

                }

                // setup last
                WinSetupSpread(winFpSpread);
                // Turns off the tab strip's insert tab once the whole spread has been set up.
                winFpSpread.TabStripInsertTab = false;

            }
            catch (Exception ex)
            {
                // The failing method's name is logged, then the exception is thrown on to the
                // caller.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
        /// <summary>
        /// Builds one sheet in a fixed order: display layout, sheet setup, template binding, auto
        /// binding, then sizing. Automatic calculation and layout stay suspended for the whole
        /// sequence and are restored in finally even when a step throws, so formulas are not
        /// evaluated against half-bound data.
        /// </summary>
        public static void ProcessSheet(int sheetIndex, FpSpread winFpSpread, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                SheetView sheet = winFpSpread.Sheets[sheetIndex];
                //Nếu là thì tắt tính toán
                sheet.AutoCalculation = false;
                winFpSpread.SuspendLayout();
                // Menu "G9" uses fpSpViewDisplayTemplateNew; every other menu uses
                // fpSpViewDisplayTemplate with the same arguments.
                if(WinSettings.MenuID!="G9")
                    fpSpViewDisplayTemplate(sheet, sheetInfos[sheetIndex]);
                else
                    fpSpViewDisplayTemplateNew(sheet, sheetInfos[sheetIndex]);

                WinSetupSpreadSheet(winFpSpread.Sheets[sheetIndex]);                

                fpSpBindDataTemplate(winFpSpread.Sheets[sheetIndex], sheetInfos[sheetIndex]);

                // Runs after fpSpBindDataTemplate, so it sees the sheet with the template data
                // already in place. It is given the whole spread and the index rather than the
                // sheet.
                WinDoWorkEvent.AutoBindData(winFpSpread, sheetIndex); 
                
                // Sizing is the last build step and also receives the sheet info.
                setSpread_WH(winFpSpread.Sheets[sheetIndex], sheetInfos[sheetIndex]);

                HTKKFile.LogRun("UserA", "Start calculation");
                // For menu "73", the formula of sheet 0 at row index 72, column AW (cell AW73) is
                // pointed at BF73 of that same sheet when sheet 1 is processed, and at BF82 when
                // sheet 2 is. fpSpDisplayTemplate handles sheets in ascending order, so if sheet 2
                // is working its assignment is the one that stays.
                if (WinSettings.MenuID == "73")
                {
                    if (sheetIndex == 1)
                    {
                        winFpSpread.Sheets[0].Cells[72, HTKKFile.ColumnLettersToIndex("AW") - 1].Formula = "BF73";
                    }
                    
                    if (sheetIndex == 2)
                    {
                       winFpSpread.Sheets[0].Cells[72, HTKKFile.ColumnLettersToIndex("AW") - 1].Formula = "BF82";
                    }
                    
                }
                HTKKFile.LogRun("UserA", "End calculation");

            }
            catch (Exception ex)
            {
                // On failure a collection is forced before logging. The exception reaches the
                // caller only after finally has resumed layout and switched calculation back on.
                GC.Collect();
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            finally
            {
                winFpSpread.ResumeLayout();
                winFpSpread.Sheets[sheetIndex].AutoCalculation = true;
            }
        }
        /// <summary>
        /// hien thi du lieu to khai 05-1/QTT-TNCN dang ho tro nhap bang excel
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="SheetInfos"></param>
        public static void fpSpDisplayReport(FpSpread winFpSpread, List<HTKKCMCSheetInfo> SheetInfos)
        {
            try
            {
                // Layout stays suspended for the whole report pass and is resumed in finally, even
                // on failure.
                winFpSpread.SuspendLayout();
                // For menu "57" the form is expanded first. After the call, sheetInfos refers to
                // the new per-row list and the spread holds one sheet per entry plus the saved
                // last sheet. The SheetInfos argument still refers to the original list.
                if (WinSettings.MenuID == "57")
                {
                    List<HTKKCMCSheetInfo> sheetInfos = SheetInfos;
                    fpSpDisplayReportHoTroIn05QTT(winFpSpread, ref sheetInfos);
                    //nếu menu là biểu hỗ trợ nhập bảng excel thì 
                    //tách từ 1 đối tượng thành nhiều đối tượng để in

                    for (short i = 0; i < winFpSpread.Sheets.Count; i++)
                    {
                        // Sheets at or beyond the list count are skipped, as are sheets with a
                        // null entry. This includes the trailing sheet placed last by
                        // fpSpDisplayReportHoTroIn05QTT, because its index equals the list count.
                        if (sheetInfos.Count > i)
                            if (sheetInfos[i] != null)
                            {
                                // Calculation is off while the report view is laid out and bound.
                                // RecalculateAll then evaluates every formula once before
                                // automatic calculation is switched back on.
                                winFpSpread.Sheets[i].AutoCalculation = false;
                                fpSpViewDisplayReport(winFpSpread.Sheets[i], sheetInfos[i]);

                                WinSetupSpreadReportSheet(winFpSpread.Sheets[i]);

                                fpSpBindDataReport(winFpSpread.Sheets[i], sheetInfos[i]);
                                winFpSpread.Sheets[i].RecalculateAll();
                                winFpSpread.Sheets[i].AutoCalculation = true;
                            }
                    }
                    winFpSpread.ActiveSheetIndex = 0;

                    WinSetupSpread(winFpSpread);
                    // SetFPSpreadExp receives the expanded list, which matches the sheets now in
                    // the spread.
                    WinDoWorkEvent.SetFPSpreadExp(winFpSpread, sheetInfos);
                }
                else
                {
                    // Same per-sheet steps as the menu "57" branch, except that automatic
                    // calculation is not toggled. RecalculateAll still evaluates all formulas
                    // after binding.
                    for (short i = 0; i < winFpSpread.Sheets.Count; i++)
                    {
                        if (SheetInfos.Count > i)
                            if (SheetInfos[i] != null)
                            {
                                fpSpViewDisplayReport(winFpSpread.Sheets[i], SheetInfos[i]);

                                WinSetupSpreadReportSheet(winFpSpread.Sheets[i]);

                                fpSpBindDataReport(winFpSpread.Sheets[i], SheetInfos[i]);
                                winFpSpread.Sheets[i].RecalculateAll();
                            }
                    }
                    winFpSpread.ActiveSheetIndex = 0;

                    WinSetupSpread(winFpSpread);
                    WinDoWorkEvent.SetFPSpreadExp(winFpSpread, SheetInfos);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            finally
            {
                winFpSpread.ResumeLayout();
            }
        }
        /// <summary>
        /// hien thi ban in to khai 05-1/QTT-TNCN
        /// </summary>
        /// <param name="winFpSpread"></param>
        /// <param name="SheetInfos"></param>
        public static void fpSpDisplayReportHoTroIn05QTT(FpSpread winFpSpread, ref List<HTKKCMCSheetInfo> SheetInfos)
        {
            // Rewrites both the info list and the spread. Each row of oldSheetInfos[0].Tables[0]
            // whose BH_131 column converts to true becomes one sheet info, loaded from the mapping
            // template and filled from that row. The spread then holds one clone of sheet 0 per
            // such row, followed by a copy of the original last sheet. The caller's list variable
            // is replaced through ref.
            try
            {
                // DicSheet is rebuilt from scratch each run, so names added by an earlier run
                // cannot collide with the Add calls below.
                WinSettings.DicSheet = new Dictionary<string, int>();             
                int soBanKhai = (ConvertHelpers.ConvertToDateTime(WinSettings.TTinChung.kyKKhaiDenThang, "MM/yyyy").Year - ConvertHelpers.ConvertToDateTime(WinSettings.TTinChung.kyKKhaiTuThang, "MM/yyyy").Year) * 12 + ConvertHelpers.ConvertToDateTime(WinSettings.TTinChung.kyKKhaiDenThang, "MM/yyyy").Month - ConvertHelpers.ConvertToDateTime(WinSettings.TTinChung.kyKKhaiTuThang, "MM/yyyy").Month + 1;
                int soSheetHienThi = 0;
                List<HTKKCMCSheetInfo> oldSheetInfos = SheetInfos;

                SheetInfos = new List<HTKKCMCSheetInfo>();
                // Only the first table of the first sheet info is read; its rows are the source
                // records.
                HTKKCMCTableInfo arrValueCt = oldSheetInfos[0].Tables[0];

                for (int ht = 0; ht < arrValueCt.RowsValues.Count; ht++)
                {
                    List<string> arrValueHtIn = arrValueCt.RowsValues[ht].RowValue;
                    // ArrayCellId(...)[0] is used as a position in the row's values, so only the
                    // column part of each reference matters. The same holds for the O_7 to Z_7
                    // lookups in the switch.
                    if (ConvertHelpers.ConvertToBool(arrValueHtIn[GeneralFunctions.ArrayCellId("BH_131")[0]]))
                    {
                        // The counter numbers flagged rows 1, 2, 3… in the order they appear;
                        // unflagged rows are skipped without leaving gaps.
                        soSheetHienThi = soSheetHienThi + 1;
                        HTKKCMCSheetInfo sheetInfoNew = new HTKKCMCSheetInfo();
                        HTKKCMCSheetInfo spi = new HTKKCMCSheetInfo();

                        // doc template cho moi row
                        string nameFileTemplate = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "05_MAP_02_QTT_TNCN_216.xml";
                        // doc thong tin cua toan bo bien
                        string nameFileBieuMau = GeneralFunctions.GetXMLFileName(HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst, String.Format("05_1_QTT_TNCN_{0}_{1}_{2}", WinSettings.TTPeriodInfo.Nam, WinSettings.TTPeriodInfo.TuThang.Replace("/", ""), WinSettings.TTPeriodInfo.DenThang.Replace("/", "")), "242", "xml");
                        // A fresh info is loaded from the template file for each flagged row, so
                        // the rows do not share StaticCells lists.
                        sheetInfoNew.GetDetailSheetInfo(nameFileTemplate);
                        spi.GetDetailSheetInfo(nameFileBieuMau);
                        List<HTKKCMCRowValue> se = spi.Tables[0].RowsValues.Where(s => s.RowValue[1].Trim().Equals(arrValueHtIn[0])).ToList();
                        HTKKCMCRowValue arrValueGetXml = null;
                        if (se != null && se.Count > 0)
                            arrValueGetXml = se[0];
                        else
                            arrValueGetXml = new HTKKCMCRowValue();

                        double ct7 = ConvertHelpers.ConvertToDouble1(arrValueHtIn[GeneralFunctions.ArrayCellId("G_7")[0]]);
                        // Every static cell of the new info is visited. Cells not named in the
                        // switch are set to an empty string, so no template default carries over.
                        for (int ht5 = 0; ht5 < sheetInfoNew.StaticCells.Count; ht5++)
                        {                                
                            // The key joins the CellReport column letters and its row number with
                            // an underscore; column W and row 48 give "W_48".
                            switch (HTKKFile.ColumnIndexToLetters(sheetInfoNew.StaticCells[ht5].CellReport.ColIndex) + "_" + sheetInfoNew.StaticCells[ht5].CellReport.RowIndex)
                            {
                                case "D_6":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[1]; // mã tổng cục thuế nhận
                                    break;
                                case "E_6":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[2]; // mã cqt nhận
                                    break;
                                // W_34 to AC_34 are cleared explicitly, which has the same effect
                                // as the default branch.
                                case "W_34":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "X_34":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "Y_34":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "Z_34":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "AA_34":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "AB_34":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "AC_34":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "W_42":
                                    // W_42 and W_43 both take the O_7 column. Later targets also
                                    // repeat a source column: W_54 to W_57 take W_7, W_61 and W_62
                                    // take X_7, W_64 and W_65 take Y_7, and W_66 to W_68 take Z_7.
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("O_7")[0]];
                                    break;
                                case "W_43":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("O_7")[0]];
                                    break;
                                case "W_44":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("P_7")[0]]; ;
                                    break;
                                case "W_45":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("Q_7")[0]]; ;
                                    break;
                                case "W_47":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("R_7")[0]];
                                    break;
                                case "W_48":
                                    // W_48 is the numeric sum of the S_7 to W_7 columns, turned
                                    // back into a string. For example, S=100, T=20, U=0, V=5, W=0
                                    // gives 125. The first term goes through ConvertToDouble1 and
                                    // the other four through ConvertToDouble.
                                    sheetInfoNew.StaticCells[ht5].Value = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToDouble1(arrValueHtIn[GeneralFunctions.ArrayCellId("S_7")[0]]) + ConvertHelpers.ConvertToDouble(arrValueHtIn[GeneralFunctions.ArrayCellId("T_7")[0]]) + ConvertHelpers.ConvertToDouble(arrValueHtIn[GeneralFunctions.ArrayCellId("U_7")[0]]) + ConvertHelpers.ConvertToDouble(arrValueHtIn[GeneralFunctions.ArrayCellId("V_7")[0]]) + ConvertHelpers.ConvertToDouble(arrValueHtIn[GeneralFunctions.ArrayCellId("W_7")[0]]));
                                    break;
                                case "W_49":
                                    // W_49 to W_53 then hold the same five columns, S_7 to W_7,
                                    // one per cell.
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("S_7")[0]];
                                    break;
                                case "W_50":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("T_7")[0]];
                                    break;
                                case "W_51":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("U_7")[0]];
                                    break;
                                case "W_52":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("V_7")[0]];
                                    break;
                                case "W_53":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("W_7")[0]];
                                    break;
                                case "W_54":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("W_7")[0]];
                                    break;
                                case "W_55":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("W_7")[0]];
                                    break;
                                case "W_56":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("W_7")[0]];
                                    break;
                                case "W_57":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("W_7")[0]];
                                    break;
                                case "W_58":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "W_59":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "W_60":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "W_61":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("X_7")[0]];
                                    break;
                                case "W_62":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("X_7")[0]];
                                    break;
                                case "W_63":
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                                case "W_64":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("Y_7")[0]]; ;
                                    break;
                                case "W_65":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("Y_7")[0]];
                                    break;
                                case "W_66":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("Z_7")[0]]; ;
                                    break;
                                case "W_67":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("Z_7")[0]];
                                    break;
                                case "W_68":
                                    sheetInfoNew.StaticCells[ht5].Value = arrValueHtIn[GeneralFunctions.ArrayCellId("Z_7")[0]];
                                    break;
                                default:
                                    sheetInfoNew.StaticCells[ht5].Value = "";
                                    break;
                            }

                        }

                        // sheet name
                        sheetInfoNew.SheetName = winFpSpread.Sheets[0].SheetName + soSheetHienThi.ToString();
                        // Each name is sheet 0's current name plus the counter; for a sheet 0
                        // named BK this gives BK1, BK2 and so on. Dictionary.Add throws on a
                        // repeated key, and the rising counter keeps the names distinct.
                        WinSettings.DicSheet.Add(sheetInfoNew.SheetName, 1);
                        SheetInfos.Add(sheetInfoNew);
                    }
                }
                // The shared WinSettings.ToKhaiInfo.SheetInfos now points at the per-row list, so
                // later code that indexes it by sheet sees the expanded form.
                WinSettings.ToKhaiInfo.SheetInfos = SheetInfos;

                // lưu phần template bk từ thứ 2 sắp về sau
                SheetView sheetClone = winFpSpread.Sheets[0].Clone();
                // The last sheet is cloned before the resize, because it moves to the index equal
                // to the new list count and is put back there at the end of the loop.
                SheetView sheetConLai = winFpSpread.Sheets[winFpSpread.Sheets.Count - 1].Clone();

                // Resizing leaves room for one sheet per entry plus the trailing sheet. With 3
                // flagged rows the spread gets 4 sheets: indexes 0–2 for the rows and 3 for the
                // saved last sheet. With no flagged rows the list is empty, SheetInfos[0] on the
                // next line throws, and the catch logs and rethrows.
                winFpSpread.Sheets.Count = SheetInfos.Count + 1;
                winFpSpread.Sheets[0].SheetName = SheetInfos[0].SheetName;
                // R_13 is the cell whose formula is cleared and whose text is set to
                // TTPeriodInfo.Nam on every row sheet; index 1 is the row and index 0 the column.
                int[] ngayHoatDong = GeneralFunctions.ArrayCellId("R_13");
                for (int i = 1; i <= SheetInfos.Count; i++)
                {
                    // Each pass clones sheet 0 as it stands at that point, already renamed and
                    // with R_13 not yet changed, so all row sheets share its layout and bound
                    // content.
                    SheetView sheet = winFpSpread.Sheets[0].Clone();
                    if (i < SheetInfos.Count)
                    {
                        sheet.SheetName = SheetInfos[i].SheetName;           
                        winFpSpread.Sheets[i] = sheet;
                        winFpSpread.Sheets[i].Cells[ngayHoatDong[1], ngayHoatDong[0]].Formula = "";
                        winFpSpread.Sheets[i].Cells[ngayHoatDong[1], ngayHoatDong[0]].Text = WinSettings.TTPeriodInfo.Nam;
                    }
                    else
                        winFpSpread.Sheets[i] = sheetConLai;
                }
                // Sheet 0 gets the same R_13 change last, after it has served as the source for
                // every clone.
                winFpSpread.Sheets[0].Cells[ngayHoatDong[1], ngayHoatDong[0]].Formula = "";
                winFpSpread.Sheets[0].Cells[ngayHoatDong[1], ngayHoatDong[0]].Text = WinSettings.TTPeriodInfo.Nam;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
    }
}

/*
 * Builds the text identifiers used when a form is exported or encoded, and fills the KHBS sheet of
 * a FarPoint spread with a day count and a charge formula. GetFileNameExcel picks a file-name
 * pattern from the menu ID, while GetPrefix and GetPrefixFirstBarcode concatenate period, header
 * and form fields into prefix strings. SetUpDataKhbs writes into the second-to-last sheet and
 * takes its formula text from GetFormulaTienPNC, which splits the day count across four fixed
 * cut-off dates at different daily percentages. Several outputs also read global WinSettings
 * values and the static strSession. The string builders log any exception and return an empty
 * string, while the two spread methods log it and rethrow.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;


namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        #region Static fields and properties

        /// <summary>
        /// Appended as-is to every GetPrefix result; if it is null at call time, string
        /// concatenation adds nothing.
        /// </summary>
        private static string strSession;

        #endregion
        
        /// <summary>
        /// Returns an empty string, after logging, if any step throws, for example when a used
        /// PeriodInfo or HeaderInfo field is null.
        /// </summary>
        public static string GetFileNameExcel(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            string fileName;
            try
            {
                string menuID = PeriodInfo.menuID;
                string sMaToKhai = ToKhaiInfo.FolderName;
                 // Upper-casing here means every case label below must be written in upper case to
                 // match.
                 sMaToKhai = sMaToKhai.Trim().ToUpper();
                string sMaTKVuTram = "";
                // This is a substring search of the comma-separated text, not an exact match
                // against the listed IDs.
                if ("52,57,95,39,33,37".Contains(PeriodInfo.menuID))
                {
                    string mst=HeaderInfo.mst;
                    // Normalises the code to 13 characters: a 10-character value gets "000"
                    // appended, and a 14-character one such as "0123456789-001" loses its dash to
                    // become "0123456789001". Any other length is used untrimmed.
                    if (mst.Trim().Length == 10)
                    {
                        mst = mst.Trim() + "000";
                    }
                    else if (mst.Trim().Length == 14)
                    {
                        mst = mst.Trim().Replace("-", "");
                    }
                    // Maps each folder name to a short code used in the file name; both 02_TNCN_BH
                    // and 02_TNCN_BHDC give "02BH", and an unknown name leaves the code empty,
                    // producing a name with two adjacent dashes.
                    switch (sMaToKhai)
                    {
                        case "05_TNCN":
                            sMaTKVuTram = "05TL";
                            break;
                        case "05QTT_TNCN":
                            sMaTKVuTram = "05QT";
                            break;
                        case "05_DS_TNCN":
                            sMaTKVuTram = "05DS";
                            break;
                        case "02_TNCN_BH":
                            sMaTKVuTram = "02BH";
                            break;
                        case "02_TNCN_BHDC":
                            sMaTKVuTram = "02BH";
                            break;
                        case "02_TNCN_XS":
                            sMaTKVuTram = "02XS";
                            break;
                        case "06_TNCN10":
                            sMaTKVuTram = "06KK";
                            break;
                        case "09_TNCN":
                            sMaTKVuTram = "09CN";
                            break;
                        case "02_QTT_TNCN":
                            sMaTKVuTram = "02QT";
                            break;
                        case "08B_TNCN":
                            sMaTKVuTram = "08BN";
                            break;
                        case "16_TH_DKNPT":
                            sMaTKVuTram = "02TH";
                            break;
                        default:
                            sMaTKVuTram = "";
                            break;
                    }
                    string sLan = "";
                    // This test reads the global WinSettings.MenuID rather than PeriodInfo.menuID,
                    // so type "C" gets "L00" unless the global menu is "95".
                    if (PeriodInfo.LoaiToKhai.Equals("C") && !WinSettings.MenuID.Equals("95"))
                    {
                        sLan = "L00";
                    }
                    else
                    {
                        string sSoLan = PeriodInfo.SoLan;
                        // 16_TH_DKNPT pads the SoLan value to three digits and other forms pad it
                        // to two; for example SoLan "3" gives "L003" or "L03", and "12" gives
                        // "L012" or "L12".
                        if (sMaToKhai.Equals("16_TH_DKNPT"))
                        {
                            if (sSoLan.Length == 1)
                            {
                                sLan = "L00" + sSoLan;
                            }
                            else if (sSoLan.Length == 2)
                            {
                                sLan = "L0" + sSoLan;
                            }
                            else
                            {
                                sLan = "L" + sSoLan;
                            }
                        }
                        else
                        {
                            if (sSoLan.Length == 1)
                            {
                                sLan = "L0" + sSoLan;
                            }
                            else
                            {
                                sLan = "L" + sSoLan;
                            }
                        }

                    }

                    // The name patterns differ by form: 16_TH_DKNPT uses "-Y" plus the year,
                    // 05_DS_TNCN uses months with no SoLan part, the two QTT forms use months plus
                    // SoLan, and all others use TuNgay and DenNgay with slashes removed.
                    if (sMaToKhai.Equals("16_TH_DKNPT"))
                    {
                        fileName = mst + "-" + sMaTKVuTram + "-Y" + PeriodInfo.Nam + "-" + sLan;
                    }
                    else if (sMaToKhai.Equals("05_DS_TNCN"))
                    {
                        fileName = mst + "-" + sMaTKVuTram + "-" + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "");
                    }
                    else if (sMaToKhai.Equals("05QTT_TNCN") || sMaToKhai.Equals("02_QTT_TNCN"))
                    {
                        fileName = mst + "-" + sMaTKVuTram + "-" + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "") + "-" + sLan;
                    }
                    else
                    {
                        fileName = mst + "-" + sMaTKVuTram + "-" + PeriodInfo.TuNgay.Replace("/", "") + PeriodInfo.DenNgay.Replace("/", "") + "-" + sLan;
                    }
                }
                else if (menuID.Equals("68") || menuID.Equals("65"))
                {
                    string mst = HeaderInfo.mst;
                    if (mst.Trim().Length == 10)
                    {
                        mst = mst.Trim() + "000";
                    }
                    else if (mst.Trim().Length == 14)
                    {
                        mst = mst.Trim().Replace("-", "");
                    }
                    // Any folder name other than these two leaves the code empty.
                    if (sMaToKhai.Equals("BC26_AC"))
                    {
                        sMaTKVuTram = "BC26AC";
                    }
                    else if (sMaToKhai.Equals("01_AC"))
                    {
                        sMaTKVuTram = "BC01AC";
                    }
                    // Quy is prefixed with "0", so quarter "2" produces "-02" followed by the
                    // year.
                    fileName = mst + "-" + sMaTKVuTram + "-0" + PeriodInfo.Quy + PeriodInfo.Nam;

                }
                else if (menuID.Equals("14"))
                {
                    fileName = "BC7_AC_0" + PeriodInfo.Quy + PeriodInfo.Nam;
                }
                else
                {
                    // Fallback for any other menu: the upper-cased folder name, an underscore and
                    // the year.
                    fileName = sMaToKhai + "_" + PeriodInfo.Nam;
                }
                return fileName;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>
        /// The result is "aa" for LoaiToKhai "C" and "bs" otherwise, then the digits of the dotted
        /// literal, the menu ID, the header code padded to 13 characters, a period part, strSession
        /// and the fixed markers "###$$$".
        /// </summary>
        public static string GetPrefix(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            try
            {
                string strResult;
                if (PeriodInfo.LoaiToKhai.Equals("C"))
                {
                    strResult = "aa" + "5.5.4".Replace(".", "") + ToKhaiInfo.MenuID;
                }
                else
                {
                    strResult = "bs" + "5.5.4".Replace(".", "") + ToKhaiInfo.MenuID;
                }
                string textTemp = HeaderInfo.mst;
                // PadRight gives a fixed-width field for codes shorter than 13 characters; a
                // longer code is left unchanged and shifts everything after it.
                strResult += textTemp.PadRight(13, ' ');
                if (PeriodInfo.KieuKy.Equals("M"))
                {
                    strResult += PeriodInfo.Thang + PeriodInfo.Nam;
                }
                else if (PeriodInfo.KieuKy.Equals("Q") || PeriodInfo.KieuKy.Equals("K"))
                {
                    // Checks the global WinSettings.TTPeriodInfo menu ID, not the PeriodInfo
                    // argument; when it is "30", quarterly periods are written like yearly ones,
                    // as "00" plus the year.
                    if (WinSettings.TTPeriodInfo.menuID == "30")
                        strResult += "00" + PeriodInfo.Nam;
                    else
                        strResult += "0" + PeriodInfo.Quy + PeriodInfo.Nam;
                }
                else if (PeriodInfo.KieuKy.Equals("Y"))
                {
                    strResult += "00" + PeriodInfo.Nam;
                }
                else
                {
                    // For any other period kind, a missing month becomes "00", so the period part
                    // always starts with a month field.
                    string sThang = string.IsNullOrEmpty(PeriodInfo.Thang) ? "00" : PeriodInfo.Thang;
                    strResult += sThang + PeriodInfo.Nam;
                }
                strResult += strSession;
                strResult += "###";
                strResult += "$$$";
                return strResult;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        /// When UseDate is "1", the TuNgay and DenNgay values are appended to the financial-year
        /// start and StartDate; otherwise only those first two are joined.
        /// </summary>
        public static string GetPrefixFirstBarcode(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo )
        {
            try
            {
                string strResult = "";
                string useDate = ToKhaiInfo.UseDate;
                if (useDate.Equals("1"))
                {
                    strResult = HeaderInfo.NgayBatDauNamTaiChinh + ToKhaiInfo.StartDate + PeriodInfo.TuNgay + PeriodInfo.DenNgay;
                }
                else
                {
                    strResult = HeaderInfo.NgayBatDauNamTaiChinh + ToKhaiInfo.StartDate;
                }
                
                return strResult;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        /// Writes to the sheet two places before the end, in one of two layouts chosen by KieuKHBS.
        /// Errors are logged and then rethrown to the caller.
        /// </summary>
        public static void SetUpDataKhbs(FpSpread winSpread, HTKKPeriodInfo PeriodInfo, bool isClickTongHopSNNC, HTKKHeaderInfo headerInfo = null)
        {
            try
            {
                if (WinSettings.ToKhaiInfo.KieuKHBS != "3")
                {
                    string menu = PeriodInfo.menuID;
                    int sNgayNopCham = GeneralFunctions.SoNgayNopCham(PeriodInfo, headerInfo);
                    DateTime hanNopToKhai = GeneralFunctions.GetHanNopToKhai(PeriodInfo, headerInfo);
                    string PeriodInfoNgayLapKHBS = PeriodInfo.NgayLapKHBS;
                    // The KHBS page is the second-to-last sheet of the spread; the "3" layout
                    // below counts SheetInfos instead.
                    int pageKHBS = winSpread.Sheets.Count - 2;
                    int c = 17;
                    // r1 starts at 15 and grows by the row count of the page's first two tables,
                    // each counting as at least 1 when null or empty. For example, 3 rows and an
                    // empty table give 15 + 3 + 1 = 19, so the formula references BH19.
                    int r1 = c - 2;
                    if (WinSettings.ToKhaiInfo.SheetInfos[pageKHBS].Tables.Count > 0)
                    {
                        // When the sheet has any tables, this reads both Tables[0] and Tables[1].
                        r1 += WinSettings.ToKhaiInfo.SheetInfos[pageKHBS].Tables[0].RowsValues == null || WinSettings.ToKhaiInfo.SheetInfos[pageKHBS].Tables[0].RowsValues.Count == 0 ? 1 : WinSettings.ToKhaiInfo.SheetInfos[pageKHBS].Tables[0].RowsValues.Count;
                        r1 += WinSettings.ToKhaiInfo.SheetInfos[pageKHBS].Tables[1].RowsValues == null || WinSettings.ToKhaiInfo.SheetInfos[pageKHBS].Tables[1].RowsValues.Count == 0 ? 1 : WinSettings.ToKhaiInfo.SheetInfos[pageKHBS].Tables[1].RowsValues.Count;
                    }
                    string sFormula = GetFormulaTienPNC(0, 0, "BH" + r1, sNgayNopCham, PeriodInfo);
                    // These formulas are set first; for menus other than "02" and "63", the row-20
                    // BE cell is overwritten with sFormula further down.
                    if (isClickTongHopSNNC)
                    {
                        winSpread.Sheets[pageKHBS].Cells[19, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = "BD5";
                        winSpread.Sheets[pageKHBS].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = "BF5";
                    }
                    // Row and column indexes are zero-based spread coordinates, and each column
                    // letter is converted by the helper minus one.
                    winSpread.Sheets[pageKHBS].Cells[4, HTKKFile.ColumnLettersToIndex("BG") - 1].Value = PeriodInfoNgayLapKHBS;

                    if (!menu.Equals("63"))
                    {
                        winSpread.Sheets[pageKHBS].Cells[4, HTKKFile.ColumnLettersToIndex("BD") - 1].Value = sNgayNopCham.ToString();
                    }

                    // Menus "02" and "63" keep whatever the row-20 BE cell already holds; every
                    // other menu writes the same formula there.
                    if (menu.Equals("02") || menu.Equals("63"))
                    {
                    }
                    else if (menu.Equals("72"))
                    {
                        winSpread.Sheets[pageKHBS].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = sFormula;
                    }
                    else if (menu.Equals("01") || menu.Equals("I5"))
                    {
                        winSpread.Sheets[pageKHBS].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = sFormula;
                    }
                    else
                    {
                        winSpread.Sheets[pageKHBS].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = sFormula;
                    }
                }
                else
                {
                    // ArrayCellId yields the cell position with the column at index 0 and the row
                    // at index 1, as used in the write below.
                    int[] arrCell = GeneralFunctions.ArrayCellId("AA_36");
                    string menu = PeriodInfo.menuID;
                    int sNgayNopCham = GeneralFunctions.SoNgayNopCham(PeriodInfo, headerInfo);
                    int pageKHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    winSpread.Sheets[pageKHBS].Cells[arrCell[1], arrCell[0]].Value = sNgayNopCham;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
        /// <summary>
        /// Returns spreadsheet formula text rather than a number: the day count is split into
        /// segments by the cut-off dates, and each segment becomes days*cell*rate/100. Errors are
        /// logged and rethrown.
        /// </summary>
        public static string GetFormulaTienPNC(int countRowDyn,double soTien, string strColRow,int soNgayNC, HTKKPeriodInfo periodInfor)
        {
            try
            {
                string strResult = "";
                // Menu IDs are tilde-delimited so the lookup below only matches a whole ID.
                string menus = "~08~44~21~40~42~98~99~93~92~89~";
                int dSoNgayNopCham = soNgayNC;
               
                DateTime hanNopToKhai = GeneralFunctions.GetHanNopToKhai(periodInfor, null);
                if (!periodInfor.NgayLapKHBS.Equals(""))
                {
                    DateTime PeriodInfoNgayLapKHBS = ConvertHelpers.ConvertToDateTime(periodInfor.NgayLapKHBS, "d/M/yyyy");
                }
                // Four ascending cut-off dates, called the first to fourth cut-off below. Each
                // span between them carries its own daily percentage of 0.05, 0.07, 0.05 or 0.03.
                DateTime dtDate20130701 = new DateTime(2013, 7, 1);
                DateTime dtDate20130928 = new DateTime(2013, 9, 28);
                DateTime dtDate20141231 = new DateTime(2014, 12, 31);
                DateTime dtDate20160630 = new DateTime(2016, 6, 30);

                // The due date falls before the first cut-off: the segment from the due date to
                // the second cut-off and the two later full spans are fixed day counts, and any
                // remaining days are charged at 0.03.
                if (DateTime.Compare(hanNopToKhai, dtDate20130701) < 0)
                {
                    int dNumSoNgayNopCham = (dtDate20130928 - hanNopToKhai).Days;
                    int dNumSoNgayNopCham200_QD166 = (dtDate20141231 - dtDate20130928).Days;
                    int dNumSoNgayNopCham200_99 = (dtDate20160630 - dtDate20141231).Days;

                    // Each branch covers a day count that reaches further past a cut-off; only the
                    // segments the count reaches appear in the formula.
                    if (dSoNgayNopCham > DateUtils.GetSoNgay(hanNopToKhai, dtDate20160630))
                    {
                        strResult = dNumSoNgayNopCham + "*"+strColRow+"*0.05/100 + "
                            + dNumSoNgayNopCham200_QD166 + "*"+strColRow+"*0.07/100 + "
                            + dNumSoNgayNopCham200_99 + "*"+strColRow+"*0.05/100 + "
                            + (dSoNgayNopCham - dNumSoNgayNopCham - dNumSoNgayNopCham200_QD166 -
                            dNumSoNgayNopCham200_99) + "*"+strColRow+"*0.03/100";
                    }
                    else if (dSoNgayNopCham <= DateUtils.GetSoNgay(hanNopToKhai, dtDate20160630) && dSoNgayNopCham > DateUtils.GetSoNgay(hanNopToKhai, dtDate20141231))
                    {
                        strResult = dNumSoNgayNopCham + "*"+strColRow+"*0.05/100 + "
                            + dNumSoNgayNopCham200_QD166 + "*"+strColRow+"*0.07/100 + "
                            + (dSoNgayNopCham - dNumSoNgayNopCham - dNumSoNgayNopCham200_QD166) + "*"+strColRow+"*0.05/100";
                    }
                    else if (dSoNgayNopCham <= DateUtils.GetSoNgay(hanNopToKhai, dtDate20141231) && dSoNgayNopCham > DateUtils.GetSoNgay(hanNopToKhai, dtDate20130928))
                    {
                        strResult = dNumSoNgayNopCham + "*"+strColRow+"*0.05/100 + "
                            + (dSoNgayNopCham - dNumSoNgayNopCham) + "*"+strColRow+"*0.07/100";
                    }
                    else
                    {
                        // The count stays within the first segment, so it is one term; 10 days
                        // with cell BH19 gives "10*BH19*0.05/100".
                        strResult = dSoNgayNopCham + "*"+strColRow+"*0.05/100";
                    }
                }
                else if (DateTime.Compare(hanNopToKhai, dtDate20130701) >= 0 && DateTime.Compare(hanNopToKhai, dtDate20141231) <= 0)
                {
                    int dNumSoNgayNopCham = 0;
                    int dNumSoNgayNopCham200_QD166 = 0;
                    if (DateTime.Compare(hanNopToKhai, dtDate20130928) > 0)
                    {
                        dNumSoNgayNopCham = 0;
                        dNumSoNgayNopCham200_QD166 = DateUtils.GetSoNgay(hanNopToKhai, dtDate20141231);
                    }
                    else
                    {
                        // Adds one day to the span up to the second cut-off when the due date is
                        // on or before it.
                        dNumSoNgayNopCham = DateUtils.GetSoNgay(hanNopToKhai, dtDate20130928) + 1;
                        dNumSoNgayNopCham200_QD166 = DateUtils.GetSoNgay(dtDate20130928, dtDate20141231);
                    }
                    int dNumSoNgayNopCham200_99 = DateUtils.GetSoNgay(dtDate20141231, dtDate20160630);

                    if (dSoNgayNopCham > DateUtils.GetSoNgay(hanNopToKhai, dtDate20160630))
                    {
                        strResult = dNumSoNgayNopCham + "*"+strColRow+"*0.07/100 + "
                            + dNumSoNgayNopCham200_QD166 + "*"+strColRow+"*0.07/100 + "
                            + dNumSoNgayNopCham200_99 + "*"+strColRow+"*0.05/100 + "
                            + (dSoNgayNopCham - dNumSoNgayNopCham - dNumSoNgayNopCham200_QD166 -
                            dNumSoNgayNopCham200_99) + "*"+strColRow+"*0.03/100";
                    }
                    else if (dSoNgayNopCham <= DateUtils.GetSoNgay(hanNopToKhai, dtDate20160630) && dSoNgayNopCham > DateUtils.GetSoNgay(hanNopToKhai, dtDate20141231))
                    {
                        strResult = dNumSoNgayNopCham + "*"+strColRow+"*0.07/100 + "
                            + dNumSoNgayNopCham200_QD166 + "*"+strColRow+"*0.07/100 + "
                            + (dSoNgayNopCham - dNumSoNgayNopCham - dNumSoNgayNopCham200_QD166) + "*"+strColRow+"*0.05/100";
                    }
                    else if (dSoNgayNopCham <= DateUtils.GetSoNgay(hanNopToKhai, dtDate20141231) && dSoNgayNopCham > DateUtils.GetSoNgay(hanNopToKhai, dtDate20130928))
                    {
                        // Within this range, 90 days or fewer are charged at 0.05 on both segments
                        // and more than 90 at 0.07 on both.
                        if (dSoNgayNopCham <= 90)
                        {
                            strResult = dNumSoNgayNopCham + "*"+strColRow+"*0.05/100 + "
                                + (dSoNgayNopCham - dNumSoNgayNopCham) + "*"+strColRow+"*0.05/100";
                        }
                        else
                        {
                            strResult = dNumSoNgayNopCham + "*"+strColRow+"*0.07/100 + "
                                + (dSoNgayNopCham - dNumSoNgayNopCham) + "*"+strColRow+"*0.07/100";
                        }
                    }
                    else
                    {
                        strResult = dSoNgayNopCham + "*"+strColRow+"*0.05/100";
                    }
                }
                else if (DateTime.Compare(hanNopToKhai, dtDate20141231) > 0 && DateTime.Compare(hanNopToKhai, dtDate20160630) <= 0)
                {
                    
                    int dNumSoNgayNopCham200_99 = DateUtils.GetSoNgay(hanNopToKhai, dtDate20160630);
                    if (dSoNgayNopCham > DateUtils.GetSoNgay(hanNopToKhai, dtDate20160630))
                    {
                        strResult = dNumSoNgayNopCham200_99 + "*"+strColRow+"*0.05/100 + "
                            + (dSoNgayNopCham - dNumSoNgayNopCham200_99) + "*"+strColRow+"*0.03/100";
                    }
                    else
                    {
                        strResult = dSoNgayNopCham + "*"+strColRow+"*0.05/100";
                    }
                }
                else
                {
                    // A due date after the fourth cut-off charges every day at 0.03.
                    strResult = dSoNgayNopCham + "*"+strColRow+"*0.03/100";
                }
                // Menus in the list round to 2 decimals and all others to whole units; a result
                // that is not positive becomes 0. For example,
                // "IF(10*BH19*0.05/100>0,ROUND(10*BH19*0.05/100,0),0)".
                if (menus.IndexOf("~" + periodInfor.menuID + "~") >= 0)
                {
                    strResult = "IF(" + strResult + ">0,ROUND(" + strResult + ",2),0)";
                }
                else
                {
                    strResult = "IF(" + strResult + ">0,ROUND(" + strResult + ",0),0)";
                }
                
                return strResult;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
    }
}

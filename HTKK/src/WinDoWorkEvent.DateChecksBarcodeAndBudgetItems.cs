/*
 * Validates date-like text typed into spreadsheet cells, splits a barcode payload into
 * header-prefixed pieces, picks a budget-item caption list for the current menu, and runs a
 * numbered XML export routine found by reflection. The four date checkers share one pattern: read
 * the cell's Text, range-check its day, month and year parts, and on the first failure either mark
 * the cell pink with a message note or show a modal message. A failure also sets the sheet's
 * isValidData to false and its levelWarning entry to 2, then returns the text unchanged. On
 * success a checker returns a normalized string, so "5/3/20" becomes "05/03/2020". Where a year is
 * read, 0 to 999 means 2000 plus the value and anything below 1900 is rejected; every method
 * except getMucLucNganSach logs exceptions instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using System.Globalization;
using System.Data.SqlTypes;

using System.Xml;

using TAX.HTKK.Utilities;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Entity;

using TAX.HTKK.Business;
using Ionic.Zip;
using FarPoint.Excel;
using System.Security.Cryptography;
using System.Management;
using System.Web.Services;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {

        #region xml
        /// <summary>
        /// hàm ngày
        /// </summary>
        public static string CheckFormatDdmmyyyy(FpSpread winFpSpread, int activeSheet, int iRow, int iCol, Dictionary<int, int> levelWarning)
        {
            // Validates a cell holding a full day/month/year date. The cell text is read once and
            // also kept as the return value, so every failure path returns exactly what the user
            // typed, while success returns the rebuilt dd/MM/yyyy string. Each failure marks the
            // cell pink with note 0403, clears the sheet's isValidData and sets the sheet's
            // levelWarning entry to 2; success clears the cell's validation mark.
            string strVal = winFpSpread.Sheets[activeSheet].Cells[iRow, iCol].Text;
            string ngaynop = strVal;
            try
            {
                string[] arrngay;
                string ngay = "";
                string thang = "";
                string nam = "";
                // Both tests come down to "the trimmed text is not empty"; a blank cell skips
                // validation and only loses a leftover 0403 mark in the else branch below.
                if (!strVal.Trim().Equals("") || strVal.Trim().Length > 0)
                {
                    // Fewer than three '/' parts are marked pink with message 0403.
                    arrngay = strVal.Split('/');
                    // Parts past the third are ignored, so "1/2/2020/x" is checked as 1/2/2020.
                    // The dictionary indexer used here adds the sheet key when it is missing,
                    // which gives the same result as the TryGetValue blocks in the later failure
                    // paths.
                    if (arrngay.Length < 3)
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        levelWarning[activeSheet] = 2;
                        return ngaynop;
                    }
                    ngay = arrngay[0];
                    thang = arrngay[1];
                    // Dots are stripped from the year part only, so a year typed as "2.020" or
                    // "2020." is read as 2020; a dot in the day or month part is left in place.
                    nam = arrngay[2].Replace(".", "");
                    int ilevel;
                    //Kiểm tra giá trị ngày
                    if (ConvertHelpers.ConvertToInt(ngay) >= 1 && ConvertHelpers.ConvertToInt(ngay) <= 31)
                        ngay = ngay.PadLeft(2, '0');
                    else
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }
                    //Kiểm tra giá trị tháng
                    if (ConvertHelpers.ConvertToInt(thang) >= 1 && ConvertHelpers.ConvertToInt(thang) <= 12)
                        thang = thang.PadLeft(2, '0');
                    else
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }
                    //Kiểm tra giá trị năm
                    if (ConvertHelpers.ConvertToInt(nam) >= 0 && ConvertHelpers.ConvertToInt(nam) <= 9999)
                    {
                        if (ConvertHelpers.ConvertToInt(nam) >= 0 && ConvertHelpers.ConvertToInt(nam) <= 999)
                            nam = ConvertHelpers.ConvertToString(2000 + ConvertHelpers.ConvertToInt(nam));
                        if (ConvertHelpers.ConvertToInt(nam) < 1900)
                        {
                            HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                            if (levelWarning.TryGetValue(activeSheet, out ilevel))
                            {
                                levelWarning[activeSheet] = 2;
                            }
                            else
                            {
                                levelWarning.Add(activeSheet, 2);
                            }
                            return ngaynop;
                        }
                    }
                    else
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if(levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }

                    // The rebuilt text uses the padded day and month and the year as typed after
                    // dot removal, or the shifted year: "5/3/2020" gives "05/03/2020" and "5/3/20"
                    // gives "05/03/2020".
                    ngaynop = ngay + "/" + thang + "/" + nam;
                    // MinValue is the sentinel for a failed parse, because no date that reaches
                    // this point can have year 1.
                    DateTime result = DateTime.MinValue;
                    //Kiểm tra giá trị ngày tháng có tồn tại hay ko
                    DateTime.TryParseExact(ngaynop, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                    if (result == DateTime.MinValue)
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }
                    // Only this success path clears the cell's validation mark; the method then
                    // returns the normalized date held in ngaynop.
                    HTKKFile.RemoveValidate(winFpSpread.Sheets[activeSheet], iRow, iCol, false);
                }
                else
                {
                    // For a blank cell only a mark whose note is message 0403 is removed; marks
                    // carrying other messages stay on the cell.
                    if (winFpSpread.Sheets[activeSheet].Cells[iRow, iCol].Note.Equals(HTKKFile.GetMessage("0403")))
                        HTKKFile.RemoveValidate(winFpSpread.Sheets[activeSheet], iRow, iCol, false);
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
            // After a logged exception the method returns whatever ngaynop held at that moment,
            // which is the original text for anything thrown before the date is rebuilt.
            return ngaynop;
        }


        /// <summary>
        /// hàm ngày
        /// </summary>
        public static string CheckFormatDdmm(FpSpread winFpSpread, int activeSheet, int iRow, int iCol, Dictionary<int, int> levelWarning)
        {
            // Validates a day/month value that has no year and returns it as "dd/MM", e.g. "5/3"
            // gives "05/03". It follows the same mark-and-return-raw-text pattern as
            // CheckFormatDdmmyyyy, but a dot anywhere is refused with message 0660 and an
            // out-of-range month is reported with message 0451 instead of 0403.
            string strVal = winFpSpread.Sheets[activeSheet].Cells[iRow, iCol].Text;
            string ngaynop = strVal;
            try
            {
                string[] arrngay;
                string ngay = "";
                string thang = "";
                if (!strVal.Trim().Equals("") || strVal.Trim().Length > 0)
                {
                    int ilevel;
                    // Any '.' fails at once, before splitting; unlike the full-date check, dots
                    // are never stripped here.
                    if (!(strVal.IndexOf(".") < 0))
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0660"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }
                    // Text without '/' is marked pink with message 0403. Extra parts after the
                    // second '/' are ignored.
                    arrngay = strVal.Split('/');
                    if (arrngay.Length < 2)
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        levelWarning[activeSheet] = 2;
                        return ngaynop;
                    }
                    ngay = arrngay[0];
                    thang = arrngay[1];
                    //Kiểm tra giá trị ngày
                    if(ConvertHelpers.ConvertToInt(ngay) >= 1 && ConvertHelpers.ConvertToInt(ngay) <= 31)
                        ngay = ngay.PadLeft(2, '0');
                    else
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }
                    //Kiểm tra giá trị tháng
                    if (ConvertHelpers.ConvertToInt(thang) >= 1 && ConvertHelpers.ConvertToInt(thang) <= 12)
                        thang = thang.PadLeft(2, '0');
                    else
                    {
                        // A bad month is the one range failure in this method reported with
                        // message 0451 rather than 0403.
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0451"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }

                    // With no year given, February is capped at 29 here and skips the calendar
                    // check below, so "29/2" is accepted in any year while "30/2" fails.
                    if (ConvertHelpers.ConvertToInt(thang) == 2 && ConvertHelpers.ConvertToInt(ngay) > 29)
                    {
                        HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }

                    // Other months are checked against the current year, which only matters for
                    // the number of days: "31/4" becomes "31/04/" plus DateTime.Now.Year,
                    // TryParseExact fails, and the cell is marked. The year is used only for this
                    // test and is not part of the returned value.
                    if (ConvertHelpers.ConvertToInt(thang) != 2)
                    {
                        string str = ngay + "/" + thang + "/" + DateTime.Now.Year;
                        DateTime result = DateTime.MinValue;
                        //Kiểm tra giá trị ngày tháng có tồn tại hay ko
                        DateTime.TryParseExact(str, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                        if (result == DateTime.MinValue)
                        {
                            HTKKFile.SetNodeBackGroundPink(winFpSpread.Sheets[activeSheet], iRow, iCol, HTKKFile.GetMessage("0403"));
                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                            if (levelWarning.TryGetValue(activeSheet, out ilevel))
                            {
                                levelWarning[activeSheet] = 2;
                            }
                            else
                            {
                                levelWarning.Add(activeSheet, 2);
                            }
                            return ngaynop;
                        }
                    }

                    // Only the padded day and month are returned; any part after the second '/' is
                    // dropped from the result.
                    ngaynop = ngay + "/" + thang;
                    HTKKFile.RemoveValidate(winFpSpread.Sheets[activeSheet], iRow, iCol, false);
                }
                else
                {
                    // Blank input clears only a mark whose note is message 0403, so a mark left by
                    // the 0660 or 0451 failures above stays on the cell.
                    if (winFpSpread.Sheets[activeSheet].Cells[iRow, iCol].Note.Equals(HTKKFile.GetMessage("0403")))
                        HTKKFile.RemoveValidate(winFpSpread.Sheets[activeSheet], iRow, iCol, false);
                }

            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
            return ngaynop;
        }

        /// <summary>
        /// Validates month/year text when the user leaves a cell, using the cell named by e.Row and
        /// e.Column. Instead of a pink mark, each failure shows modal message 0451, sets e.Cancel
        /// and re-activates the same cell, then clears isValidData and sets the sheet's warning
        /// level to 2. Success returns "MM/yyyy", e.g. "3/21" gives "03/2021", and adds or removes
        /// no cell marks.
        /// </summary>
        public static string CheckFormatMMyyyy(FpSpread winFpSpread, int activeSheet, FarPoint.Win.Spread.LeaveCellEventArgs e, Dictionary<int, int> levelWarning)
        {
            string strVal = winFpSpread.Sheets[activeSheet].Cells[e.Row, e.Column].Text;
            string ngaynop = strVal;
            try
            {
                string[] arrngay;
                string ngay = "";
                string thang = "";
                string nam = "";
                if (!strVal.Trim().Equals("") || strVal.Trim().Length > 0)
                {
                    // Only the first two '/' parts are read, the month from the first and the year
                    // from the second. Text with a day in front, such as "1/3/2021", is therefore
                    // read as month 1 and year 3, which is shifted to 2003 and passes.
                    arrngay = strVal.Split('/');
                    thang = arrngay[0];
                    // As in the full-date check, dots are removed from the year part only.
                    nam = arrngay[1].Replace(".", "");
                    int ilevel;
                    //Kiểm tra giá trị tháng
                    if (ConvertHelpers.ConvertToInt(thang) >= 1 && ConvertHelpers.ConvertToInt(thang) <= 12)
                        thang = thang.PadLeft(2, '0');
                    else
                    {
                        // ShowDialog blocks until the user closes the message, so the cell is
                        // re-activated and the flags are set only after that.
                        frmMessage message = new frmMessage("0451", "3", "1", "Thông báo");
                        message.ShowDialog();
                        // Cancelling the leave event together with SetActiveCell keeps the user on
                        // the rejected cell instead of moving on.
                        e.Cancel = true;
                        winFpSpread.Sheets[activeSheet].SetActiveCell(e.Row, e.Column);
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }
                    //Kiểm tra giá trị năm
                    if (ConvertHelpers.ConvertToInt(nam) >= 0 && ConvertHelpers.ConvertToInt(nam) <= 9999)
                    {
                        if (ConvertHelpers.ConvertToInt(nam) >= 0 && ConvertHelpers.ConvertToInt(nam) <= 999)
                            nam = ConvertHelpers.ConvertToString(2000 + ConvertHelpers.ConvertToInt(nam));
                        if (ConvertHelpers.ConvertToInt(nam) < 1900)
                        {
                            frmMessage message = new frmMessage("0451", "3", "1", "Thông báo");
                            message.ShowDialog();
                            e.Cancel = true;
                            winFpSpread.Sheets[activeSheet].SetActiveCell(e.Row, e.Column);
                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                            if (levelWarning.TryGetValue(activeSheet, out ilevel))
                            {
                                levelWarning[activeSheet] = 2;
                            }
                            else
                            {
                                levelWarning.Add(activeSheet, 2);
                            }
                            return ngaynop;
                        }
                    }
                    else
                    {
                        frmMessage message = new frmMessage("0451", "3", "1", "Thông báo");
                        message.ShowDialog();
                        e.Cancel = true;
                        winFpSpread.Sheets[activeSheet].SetActiveCell(e.Row, e.Column);
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop; 
                    }
                    // The result is the padded month plus either the typed year without dots or
                    // the value shifted into the 2000s.
                    ngaynop = thang + "/" + nam;
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
            return ngaynop;
        }


        /// <summary>
        /// hàm năm
        /// </summary>
        public static string CheckFormatYyyy(FpSpread winFpSpread, int activeSheet, int iRow, int iCol, Dictionary<int, int> levelWarning)
        {
            // Validates a year-only cell and returns the normalized year, e.g. "21" gives "2021"
            // while "2021" is returned as typed. Each failure shows modal message 0451 but marks
            // no cell and cancels no event, then clears isValidData and sets the sheet's warning
            // level to 2 and returns the raw text.
            string strVal = winFpSpread.Sheets[activeSheet].Cells[iRow, iCol].Text;
            string ngaynop = strVal;
            try
            {
                string ngay = "";
                string thang = "";
                string nam = "";
                if (!strVal.Trim().Equals("") || strVal.Trim().Length > 0)
                {


                    // Unlike the other checkers, no dots are removed here; the whole cell text is
                    // the year.
                    nam = strVal;
                    int ilevel;
                    //Kiểm tra giá trị năm

                    if (ConvertHelpers.ConvertToInt(nam) >= 0 && ConvertHelpers.ConvertToInt(nam) <= 9999)
                    {
                        if (ConvertHelpers.ConvertToInt(nam) >= 0 && ConvertHelpers.ConvertToInt(nam) <= 999)
                            nam = ConvertHelpers.ConvertToString(2000 + ConvertHelpers.ConvertToInt(nam));
                        // 1900 is the lower bound after the shift, so "1899" fails while "0"
                        // becomes "2000" and passes.
                        if (ConvertHelpers.ConvertToInt(nam) < 1900)
                        {
                            frmMessage message = new frmMessage("0451", "3", "1", "Thông báo");
                            message.ShowDialog();
                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                            if (levelWarning.TryGetValue(activeSheet, out ilevel))
                            {
                                levelWarning[activeSheet] = 2;
                            }
                            else
                            {
                                levelWarning.Add(activeSheet, 2);
                            }
                            return ngaynop;
                        }
                    }
                    else
                    {
                        // Values outside 0 to 9999 get the same message and flags as a year below
                        // 1900.
                        frmMessage message = new frmMessage("0451", "3", "1", "Thông báo");
                        message.ShowDialog();
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out ilevel))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ngaynop;
                    }

                    // ngaynop is replaced only here, so every early return above hands back the
                    // unmodified cell text.
                    ngaynop = nam;
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
            return ngaynop;
        }


        #endregion

        #region Common
        /// <summary>
        /// Splits strPrintBarcode into consecutive pieces of near-equal length, at most 200
        /// characters each, and prefixes every piece with strHeaderBarcode. Removing the headers
        /// and joining the pieces in order gives the input back exactly. A null input throws when
        /// its Length is read, is logged, and gives an empty list; an empty input gives one entry
        /// holding only the header.
        /// </summary>
        public static List<string> getListBarcode(string strPrintBarcode, string strHeaderBarcode)
        {
            List<string> result = new List<string>();
            try
            {
                // 200 is the upper limit on the length of each piece, header not counted.
                const int blocdefault = 200;
                int blocsizetmp = strPrintBarcode.Length / blocdefault;
                // Number of pieces: 1 when the input is shorter than 200 characters, otherwise
                // length / 200 + 1. So 199 characters give one piece, 200 give two, 450 and 401
                // give three. Because the length is then always below 200 times the piece count,
                // no piece can exceed 200 characters.
                int blocsize = strPrintBarcode.Length > blocdefault - 1 ? blocsizetmp + 1 : 1;

                // blockszie is the base piece length and listize the remainder; the first listize
                // pieces take one extra character so that all characters are used. For 401
                // characters: 3 pieces, base 401 / 3 = 133, remainder 401 - 399 = 2, giving pieces
                // of 134, 134 and 133. For 450 the remainder is 0 and all three pieces are 150.
                int blockszie = strPrintBarcode.Length / blocsize;
                int listize = strPrintBarcode.Length - blocsize * blockszie;
                int i;
                for (i = 0; i < listize; i++)
                    result.Add(strHeaderBarcode + strPrintBarcode.Substring(i * (blockszie + 1), blockszie + 1));

                // The shorter pieces start after the listize longer ones: for 401 characters the
                // third piece starts at 2 * 134 = 268 and its 133 characters end exactly at 401.
                for (i = listize; i < blocsize; i++)
                    result.Add(strHeaderBarcode + strPrintBarcode.Substring(listize * (blockszie + 1) + (i - listize) * blockszie, blockszie));
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
            return result;
        }

        /// <summary>
        /// Returns the list of caption texts for the current menu, chosen by
        /// WinSettings.TTPeriodInfo.menuID and, for some menus, by TieuMucHachToanVal. The texts
        /// are looked up by code in the message file; most lists start with message 0127 followed
        /// by one to six menu-specific entries. The result is null when the menu ID matches no
        /// branch or when a branch keyed on TieuMucHachToanVal matches none of its values.
        /// Exceptions are logged and then thrown again, so callers see the failure.
        /// </summary>
        public static string[] getMucLucNganSach()
        {
            try
            {
                // menuID is compared with exact two-digit strings such as "04" and "05", so a
                // value like "4" matches no branch.
                string menuID = WinSettings.TTPeriodInfo.menuID;

                string tieumucdutoan = WinSettings.TTPeriodInfo.TieuMucHachToanVal;
                string[] arr = null;
                // A new XMLMessage for the message file is created on each call and serves every
                // lookup of the chosen branch.
                var message = new XMLMessage(HTKKFile.MESSAGE_FILE);
                // The branches are tested in order and the first one whose menu ID matches decides
                // the result.
                if (menuID.Equals("15") || menuID.Equals("16"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0178");
                }
                else if (menuID.Equals("37"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0128");
                }
                else if (menuID.Equals("48") || menuID.Equals("49"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0190");
                }
                else if (menuID.Equals("50") || menuID.Equals("51"))
                {
                    arr = new string[6];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0179");
                    arr[2] = message.GetMessage("0180");
                    arr[3] = message.GetMessage("0181");
                    arr[4] = message.GetMessage("0182");
                    arr[5] = message.GetMessage("0287");
                }
                else if (menuID.Equals("36") || menuID.Equals("35"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0134");
                }
                else if (menuID.Equals("31"))
                {
                    arr = new string[3];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0366");
                    arr[2] = message.GetMessage("0367");
                }
                else if (menuID.Equals("70"))
                {
                    arr = new string[3];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0191");
                    arr[2] = message.GetMessage("0192");
                }
                else if (menuID.Equals("81"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0258");
                }
                else if (menuID.Equals("82"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0289");
                }
                else if (menuID.Equals("04"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0193");
                }
                else if ((menuID.Equals("05") || menuID.Equals("79")) && !tieumucdutoan.Equals("0"))
                {
                    if (!WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("0000") && menuID.Equals("79"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0194");
                    }
                    else if (!menuID.Equals("79"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0194");
                    }
                }
                else if (menuID.Equals("11"))
                {
                    // Menus 11, 12 and 03 each map the values 1052, 1056 and 1057 to their own
                    // second caption; any other value leaves the result null.
                    if (tieumucdutoan.Equals("1052"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0195");
                    }
                    else if (tieumucdutoan.Equals("1056"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0196");
                    }
                    else if (tieumucdutoan.Equals("1057"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0197");
                    }
                }
                else if (menuID.Equals("12"))
                {
                    if (tieumucdutoan.Equals("1052"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0198");
                    }
                    else if (tieumucdutoan.Equals("1056"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0199");
                    }
                    else if (tieumucdutoan.Equals("1057"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0200");
                    }
                }
                else if (menuID.Equals("03"))
                {
                    if (tieumucdutoan.Equals("1052"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0249");
                    }
                    else if (tieumucdutoan.Equals("1056"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0250");
                    }
                    else if (tieumucdutoan.Equals("1057"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0251");
                    }
                }
                else if (menuID.Equals("01"))
                {
                    // Menu 01 is the only value-keyed branch with a fallback: 1704, 05 or 08 give
                    // 0202, 1705, 01 or 09 give 0203, and every other value gives 0201, so for
                    // this menu the result is never null.
                    if (tieumucdutoan.Equals("1704") || tieumucdutoan.Equals("05") || tieumucdutoan.Equals("08"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0202");
                    }
                    else if (tieumucdutoan.Equals("1705") || tieumucdutoan.Equals("01") || tieumucdutoan.Equals("09"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0203");
                    }
                    else
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0201");
                    }
                }
                else if (menuID.Equals("73"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0348");
                }
                else if (menuID.Equals("56"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0355");
                }
                else if (menuID.Equals("59"))
                {
                    // Menu 59 returns five entries and, unlike most menus, does not start with
                    // message 0127.
                    arr = new string[5];
                    arr[0] = message.GetMessage("0231");
                    arr[1] = message.GetMessage("0232");
                    arr[2] = message.GetMessage("0233");
                    arr[3] = message.GetMessage("0234");
                    arr[4] = message.GetMessage("0232");
                }
                else if (menuID.Equals("98"))
                {
                    // Menus 98, 08, 92, 40, 93, 44, 89 and 42 key on the values "1", "2" and "3",
                    // each giving 0127 plus one menu-specific text; any other value returns null.
                    if (tieumucdutoan.Equals("1"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0300");
                    }
                    else if (tieumucdutoan.Equals("2"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0302");
                    }
                    else if (tieumucdutoan.Equals("3"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0301");
                    }
                }
                else if (menuID.Equals("08"))
                {
                    if (tieumucdutoan.Equals("1"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0420");
                    }
                    else if (tieumucdutoan.Equals("2"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0422");
                    }
                    else if (tieumucdutoan.Equals("3"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0421");
                    }
                }
                else if (menuID.Equals("92") || menuID.Equals("40"))
                {
                    if (tieumucdutoan.Equals("1"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0303");
                    }
                    else if (tieumucdutoan.Equals("2"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0305");
                    }
                    else if (tieumucdutoan.Equals("3"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0304");
                    }
                }
                else if (menuID.Equals("93"))
                {
                    if (tieumucdutoan.Equals("1"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0326");
                    }
                    else if (tieumucdutoan.Equals("2"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0328");
                    }
                    else if (tieumucdutoan.Equals("3"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0327");
                    }
                }
                else if (menuID.Equals("44"))
                {
                    if (tieumucdutoan.Equals("1"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0417");
                    }
                    else if (tieumucdutoan.Equals("2"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0419");
                    }
                    else if (tieumucdutoan.Equals("3"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0418");
                    }
                }
                else if (menuID.Equals("89") || menuID.Equals("42"))
                {
                    if (tieumucdutoan.Equals("1"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0329");
                    }
                    else if (tieumucdutoan.Equals("2"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0331");
                    }
                    else if (tieumucdutoan.Equals("3"))
                    {
                        arr = new string[2];
                        arr[0] = message.GetMessage("0127");
                        arr[1] = message.GetMessage("0330");
                    }
                }
                else if (menuID.Equals("32"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0359");
                }
                else if (menuID.Equals("34"))
                {
                    // Menu 34 gives the longest list, 0127 followed by six more texts.
                    arr = new string[7];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0360");
                    arr[2] = message.GetMessage("0496");
                    arr[3] = message.GetMessage("0361");
                    arr[4] = message.GetMessage("0362");
                    arr[5] = message.GetMessage("0363");
                    arr[6] = message.GetMessage("0495");
                }
                else if (menuID.Equals("96"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0308");
                }
                else if (menuID.Equals("25"))
                {
                    arr = new string[3];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0322");
                    arr[2] = message.GetMessage("0323");
                }
                else if (menuID.Equals("26"))
                {
                    arr = new string[3];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0320");
                    arr[2] = message.GetMessage("0321");
                }
                else if (menuID.Equals("80"))
                {
                    arr = new string[3];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0333");
                    arr[2] = message.GetMessage("0334");
                }
                else if (menuID.Equals("29"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0374");
                }
                else if ((menuID.Equals("21")))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0444");
                }
                else if ((menuID.Equals("47")))
                {
                    // Menu 47 returns a single entry, message 0448, with no 0127 text in front.
                    arr = new string[1];
                    arr[0] = message.GetMessage("0448");
                }
                else if (menuID.Equals("94"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0193");
                }
                else if (menuID.Equals("96"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0454");
                }
                else if (menuID.Equals("97"))
                {
                    arr = new string[2];
                    arr[0] = message.GetMessage("0127");
                    arr[1] = message.GetMessage("0455");
                }
                // arr is still null here when no branch assigned it, and null is what the caller
                // receives.
                return arr;
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); throw ex; }
        }


        /// <summary>
        /// Runs the export routine for index: it looks up a method named "ExportXML_" plus the
        /// index, e.g. ExportXML_3 for index 3, fills its arguments by parameter name and invokes
        /// it on WinSettings.InstanceClass. When the lookup returns null nothing happens.
        /// Exceptions, including ones thrown inside the invoked routine, which reflection wraps in
        /// TargetInvocationException, are logged and not passed on.
        /// </summary>
        public static void ExportXML(XmlNode xmlNode, int index)
        {
            try
            {
                MethodInfo method = GetMethod("ExportXML_" + index);
                if (method == null)
                    return;
                var parameters = method.GetParameters();
                object[] values = new object[parameters.Length];
                // Arguments are matched by exact, case-sensitive parameter name, not by type or
                // position. A parameter with any other name gets null, so a routine whose
                // parameter is called node instead of xmlNode receives null for it.
                for (int i = 0; i < parameters.Length; i++)
                {
                    switch (parameters[i].Name)
                    {
                        case "ToKhaiInfo":
                            values[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            values[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            values[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "header":
                            values[i] = WinSettings.HTKKHeaderInfo;
                            break;
                        case "xmlNode":
                            values[i] = xmlNode;
                            break;
                        default:
                            break;
                    }
                }

                // values has one slot per parameter, so the argument count always fits; a value
                // whose type does not fit its parameter makes Invoke throw, and the catch below
                // logs it. For a static routine Invoke ignores the InstanceClass target.
                method.Invoke(WinSettings.InstanceClass, values);
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }
        #endregion

    }

}

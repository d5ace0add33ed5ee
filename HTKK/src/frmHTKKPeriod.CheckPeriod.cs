/*
 * Validates the period a user picked on the tax-return period form and returns true only when
 * every rule passes, showing a frmMessage dialog for each rule that fails. It reads values from
 * the HTKKPeriodInfo argument and also re-reads the month, quarter and day mask controls on the
 * form, then branches on the period kind (D, M, Q, Y, D_D, K) and on menuID. Along the way it
 * builds fromDateString, the period start that the final CheckHieuLuc call tests. Most rules
 * return false at once; the effective-date checks near the end only clear status, so several of
 * them can report before the method returns.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

#endregion

namespace HTKK
{
    public partial class frmHTKKPeriod : System.Windows.Forms.Form
    {
        private bool CheckPeriod(HTKKPeriodInfo periodInfo)
        {
            // status starts true and is only lowered by the rules below; the monthly checks also
            // overwrite it with the out result of HTKKFormater.ConvertToDateTime, which is true
            // when parsing succeeds.
            var status = true;

            // Copies of periodInfo fields; month may be replaced below for menu A4, and the others
            // are only read.
            var day = periodInfo.Ngay;
            var month = periodInfo.Thang;
            var quarter = periodInfo.Quy;
            var year = periodInfo.Nam;
            var typePeriod = periodInfo.KieuKy;
            // Stays empty for period kinds that no branch assigns, so CheckHieuLuc at the end
            // receives an empty string for them.
            var fromDateString = "";
            var tieuMucHachToanVal = periodInfo.TieuMucHachToanVal;

            try
            {
                // Date part only, so comparisons against it treat any moment of the current day as
                // today; some later rules use DateTime.Now instead, which carries the time of day.
                var ngayHomNay = DateTime.Today;

                //Kiem tra tu ngay den ngay
                if (!CheckTuNgayDenNgay())
                    return false;

                //Kiem tra tu thang den thang
                if (!CheckTuThangDenThang())
                    return false;

                //Kiem tra ngay-thang-nam co hop le hay khong
                if (!CheckNgayThangNam())
                    return false;

                #region gan gia trị fromDate

                #region kỳ ngày

                // Daily period: fromDateString joins the raw day, month and year without padding,
                // so day 5 and month 3 give "5/3/" plus the year. A part that doesn't convert
                // becomes 0, and the DateTime constructor then throws ArgumentOutOfRangeException,
                // which the catch at the end logs. A D period afterwards falls through the chain
                // below to its final else.
                if (typePeriod.Equals("D"))
                {
                    fromDateString = day + "/" + month + "/" + year;

                    // The date built from the same parts is refused with message 0223 when it
                    // falls after today; today itself passes.
                    if (DateTime.Compare(
                        new DateTime(ConvertHelpers.ConvertToInt(year, 0), ConvertHelpers.ConvertToInt(month, 0),
                            ConvertHelpers.ConvertToInt(day, 0)), ngayHomNay) > 0)
                    {
                        var msg = new frmMessage("0223", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        return false;
                    }
                }

                #endregion

                #region kỳ năm

                // Starts an if/else-if chain on the period kind. A yearly period under menu Q4 is
                // caught here, so the later Y branch only sees other menus; this one starts on the
                // first of January of the chosen year.
                if (typePeriod.Equals("Y") && menuID == "Q4")
                {
                    fromDateString = "01/01/" + year;

                    var kieuKyHoanThue = periodInfo.KieuKyHoanThue;

                    // Only refund kind "5" has a rule here: the start mask, converted to an
                    // integer, may not exceed the end mask (message 0658); any other kind passes
                    // untouched.
                    switch (kieuKyHoanThue)
                    {
                        case "5":
                            if (ConvertHelpers.ConvertToInt(mskTuThang.Text, 0) >
                                ConvertHelpers.ConvertToInt(mskDenThang.Text, 0))
                            {
                                var msg = new frmMessage("0658", "3", "3", "Thông báo");
                                msg.ShowDialog();
                                mskTuThang.Focus();
                                return false;
                            }

                            break;
                    }
                }

                #endregion

                #region kỳ quyết toán tháng

                else if (typePeriod.Equals("M"))
                {
                    // Monthly period starts on the first of the chosen month; the month string is
                    // used as given, with no padding added.
                    fromDateString = "01/" + month + "/" + year;

                    //Kiem tra neu Tieu muc hoach toan = 0010
                    if (menuID == "99" && tieuMucHachToanVal == "0010")
                    {
                        if (periodInfo.KieuKyHoanThue == "1")
                        {
                            // Kind "1" is month to month: TuThang and DenThang both parse as
                            // MM/yyyy, and ParseExact throws FormatException on any other shape,
                            // which the catch handles.
                            var fromDate = DateTime.ParseExact(periodInfo.TuThang, "MM/yyyy", null);
                            var toDate = DateTime.ParseExact(periodInfo.DenThang, "MM/yyyy", null);
                            // Counts months inclusively: 07/N to 06/N+1 gives 6 - 7 + 1 + 12 = 12
                            // and passes, while 07/N to 05/N+1 gives 11 and is refused with 0657.
                            if (toDate.Month - fromDate.Month + 1 + (toDate.Year - fromDate.Year) * 12 < 12)
                            {
                                var msg = new frmMessage("0657", "3", "1", "Thông báo");
                                msg.ShowDialog();
                                mskDenThang.Focus();
                                return false;
                            }

                            // A start month earlier than this literal is refused with message
                            // 0656; this runs only after the span rule has passed.
                            var dt = DateTime.ParseExact("07/2025", "MM/yyyy", null);
                            if (fromDate < dt)
                            {
                                var msg = new frmMessage("0656", "3", "1", "Thông báo");
                                msg.ShowDialog();
                                mskDenThang.Focus();
                                return false;
                            }
                        }
                        else if (periodInfo.KieuKyHoanThue == "4")
                        {
                            // Kind "4" starts from a quarter: TuThang holds a quarter number and
                            // year, and the leading "0" makes quarter 3 read as month 03, so
                            // fromDate.Month is the quarter number rather than a calendar month.
                            var fromDate = DateTime.ParseExact("0" + periodInfo.TuThang, "MM/yyyy", null);
                            var toDate = DateTime.ParseExact(periodInfo.DenThang, "MM/yyyy", null);
                            // Converts the quarter to the month before it starts ((q - 1) * 3) and
                            // counts months to the end month. Example: quarter 3/2025 to 06/2026
                            // gives 6 - 6 + 12 = 12. A span below 12 is refused.
                            if (toDate.Month - (fromDate.Month - 1) * 3 + (toDate.Year - fromDate.Year) * 12 < 12)
                            {
                                var msg = new frmMessage("0657", "3", "1", "Thông báo");
                                msg.ShowDialog();
                                mskDenThang.Focus();
                                return false;
                            }

                            // Because fromDate.Month holds a quarter, this literal acts as quarter
                            // 3 of its year: quarter 2 of that year parses to month 02 and is
                            // refused with 0656, quarter 3 passes.
                            var dt = DateTime.ParseExact("03/2025", "MM/yyyy", null);
                            if (fromDate < dt)
                            {
                                var msg = new frmMessage("0656", "3", "1", "Thông báo");
                                msg.ShowDialog();
                                mskDenThang.Focus();
                                return false;
                            }
                        }
                    }

                    // Menus 99 and H6 validate the refund range in the month masks by refund kind;
                    // every other menu gets the future-period check in the else branch instead.
                    // Kinds other than "1" and "4" pass this switch with no check.
                    if (menuID == "99" || menuID == "H6")
                    {
                        var kieuKyHoanThue = periodInfo.KieuKyHoanThue;

                        switch (kieuKyHoanThue)
                        {
                            case "1":
                                // The mask text is prefixed with day 01 before parsing; on a
                                // failed parse status is already false from the out argument, so
                                // returning it returns false after message 0018.
                                var fromDate1 = HTKKFormater.ConvertToDateTime("01/" + mskTuThang.Text, out status);
                                if (!status)
                                {
                                    var msg = new frmMessage("0018", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    mskTuThang.Focus();
                                    return status;
                                }

                                var toDate1 = HTKKFormater.ConvertToDateTime("01/" + mskDenThang.Text, out status);
                                if (!status)
                                {
                                    var msg = new frmMessage("0018", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    mskDenThang.Focus();
                                    return status;
                                }

                                // A start month after the end month is refused (0097); equal
                                // months pass.
                                if (fromDate1 > toDate1)
                                {
                                    var msg = new frmMessage("0097", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    mskDenThang.Focus();
                                    return false;
                                }

                                // H6 only: the end month may not lie after the current month. Its
                                // first day is compared with the first day of the current month,
                                // so the current month passes and the next one fails with 0247.
                                if (menuID == "H6")
                                {
                                    var toDateSysDate1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                                    if (DateTime.Compare(toDateSysDate1, toDate1) < 0)
                                    {
                                        var msg = new frmMessage("0247", "3", "1", "Thông báo");
                                        msg.ShowDialog();
                                        mskDenNgay.Focus();
                                        return false;
                                    }
                                }

                                break;
                            case "4":
                                // Kind "4" is quarter to month. The part of the start mask before
                                // the slash is the quarter and must be 1 to 4; a value that
                                // doesn't convert becomes 0 and is refused.
                                if (ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0) < 1
                                    || ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0) > 4)
                                {
                                    var msg = new frmMessage("0018", "3", "3", "Thông báo");
                                    msg.ShowDialog();
                                    mskTuThang.Focus();
                                    return false;
                                }

                                // The shortest accepted start text is six characters, as in a
                                // one-digit quarter, a slash and a four-digit year.
                                if (mskTuThang.Text.Length < 6)
                                {
                                    var msg = new frmMessage("0018", "3", "3", "Thông báo");
                                    msg.ShowDialog();
                                    mskTuThang.Focus();
                                    return false;
                                }

                                // End date of the start quarter. The last two arguments carry the
                                // month and year of the financial-year start further down in this
                                // method; here both are 1. A mask with no slash makes
                                // Split('/')[1] throw IndexOutOfRangeException, which the catch
                                // handles.
                                var toDateOfTuThang = GeneralFunctions.GetNgayCuoiQuy(
                                    ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0),
                                    ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[1], 0), 1, 1);
                                var fromDate3 = HTKKFormater.ConvertToDateTime("01/" + mskDenThang.Text, out status);
                                if (!status)
                                {
                                    var msg = new frmMessage("0018", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    mskDenThang.Focus();
                                    return status;
                                }

                                // The end month's first day must not come before the start
                                // quarter's end date (0589). If that end date is the last day of
                                // the quarter's third month, an end month equal to that third
                                // month is refused and the month after it passes.
                                if (DateTime.Compare(fromDate3, toDateOfTuThang) < 0)
                                {
                                    var msg = new frmMessage("0589", "3", "3", "Thông báo");
                                    msg.ShowDialog();
                                    mskTuThang.Focus();
                                    return false;
                                }

                                break;
                        }
                    }
                    else
                    {
                        // Menu A4 takes the month from the end mask, so the future check below
                        // tests the range's end month instead of periodInfo.Thang; the year still
                        // comes from periodInfo.Nam.
                        if (menuID == "A4")
                            month = mskDenThang.Text.Split('/')[0];
                        // A year after the current one is refused with 0044, whatever the month.
                        if (ConvertHelpers.ConvertToInt(year, 0) > ngayHomNay.Year)
                        {
                            var msg = new frmMessage("0044", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }

                        // Months are compared only within the current year: a month after the
                        // current one is refused with 0044 except under menu G7, and earlier years
                        // pass with any month.
                        if (ConvertHelpers.ConvertToInt(year, 0) == ngayHomNay.Year)
                            if (ConvertHelpers.ConvertToInt(month, 0) > ngayHomNay.Month && menuID != "G7")
                            {
                                var msg = new frmMessage("0044", "3", "3", "Thông báo");
                                msg.ShowDialog();
                                return false;
                            }
                    }
                }

                #endregion

                #region kỳ quyết toán quý

                else if (typePeriod.Equals("Q"))
                {
                    //Kiem tra neu Tieu muc hoach toan = 0010
                    if (menuID == "99" && tieuMucHachToanVal == "0010")
                    {
                        // Kind "2" is quarter to quarter: both texts get a leading "0", so both
                        // Month fields hold quarter numbers.
                        if (periodInfo.KieuKyHoanThue == "2")
                        {
                            var fromDate = DateTime.ParseExact("0" + periodInfo.TuThang, "MM/yyyy", null);
                            var toDate = DateTime.ParseExact("0" + periodInfo.DenThang, "MM/yyyy", null);
                            // Counts quarters inclusively: 3/N to 2/N+1 gives 2 - 3 + 1 + 4 = 4
                            // and passes; three quarters or fewer is refused with 0657.
                            if (toDate.Month - fromDate.Month + 1 + (toDate.Year - fromDate.Year) * 4 < 4)
                            {
                                var msg = new frmMessage("0657", "3", "1", "Thông báo");
                                msg.ShowDialog();
                                mskDenThang.Focus();
                                return false;
                            }

                            // Read as a quarter, this literal is quarter 3 of its year; a start
                            // quarter before it is refused with 0656.
                            var dt = DateTime.ParseExact("03/2025", "MM/yyyy", null);
                            if (fromDate < dt)
                            {
                                var msg = new frmMessage("0656", "3", "1", "Thông báo");
                                msg.ShowDialog();
                                mskDenThang.Focus();
                                return false;
                            }
                        }
                        else if (periodInfo.KieuKyHoanThue == "3")
                        {
                            // A month start and a quarter end. toDate.Month * 3 turns the end
                            // quarter into its last month. Example: 07/2025 to quarter 2/2026
                            // gives 6 - 7 + 1 + 12 = 12, so it passes. A start in 06/2025 would
                            // give 13, but the 07/2025 limit below stops it.
                            var fromDate = DateTime.ParseExact(periodInfo.TuThang, "MM/yyyy", null);
                            // The end text is a quarter, so the leading "0" turns it into a month
                            // number from 1 to 4 that the next line multiplies by three.
                            var toDate = DateTime.ParseExact("0" + periodInfo.DenThang, "MM/yyyy", null);
                            if (toDate.Month * 3 - fromDate.Month + 1 + (toDate.Year - fromDate.Year) * 12 < 12)
                            {
                                var msg = new frmMessage("0657", "3", "1", "Thông báo");
                                msg.ShowDialog();
                                mskDenThang.Focus();
                                return false;
                            }

                            // Start months before this literal are refused with 0656, after the
                            // span rule above has passed.
                            var dt = DateTime.ParseExact("07/2025", "MM/yyyy", null);
                            if (fromDate < dt)
                            {
                                var msg = new frmMessage("0656", "3", "1", "Thông báo");
                                msg.ShowDialog();
                                mskDenThang.Focus();
                                return false;
                            }
                        }
                    }

                    #region gen fromdate teo quý

                    // Menu 30 takes the period start from TuNgay, read as dd/MM/yyyy, and refuses
                    // a start after the present moment (0401); all other menus start on the first
                    // day of the chosen quarter, formatted dd/MM/yyyy.
                    if (menuID == "30") // Hoàn thuế GTGT
                    {
                        fromDateString = periodInfo.TuNgay;
                        var thisDate = ConvertHelpers.ConvertToDateTime(fromDateString, "dd/MM/yyyy");
                        if (thisDate > DateTime.Now)
                        {
                            var msg = new frmMessage("0401", "3", "1", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }
                    }
                    else
                    {
                        fromDateString = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(quarter, 0),
                            ConvertHelpers.ConvertToInt(year, 0), 1, 1).ToString("dd/MM/yyyy");
                    }

                    #endregion

                    // Under menu 13 a quarterly period is accepted only for years before the
                    // literal (0487); the K branch further down applies the opposite limit to the
                    // same menu.
                    if (menuID.Equals("13")) // Chi tiết doanh thu
                    {
                        if (!(ConvertHelpers.ConvertToInt(year, 0) < 2017))
                        {
                            var msg = new frmMessage("0487", "3", "1", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }
                    }

                    // Menu 65 refuses quarters before the third quarter of the literal year, and
                    // every earlier year (0316).
                    if (menuID.Equals("65")) // 207/2013/TT-BTC
                    {
                        if (ConvertHelpers.ConvertToInt(year, 0) == 2014 && ConvertHelpers.ConvertToInt(quarter, 0) < 3
                            || ConvertHelpers.ConvertToInt(year, 0) < 2014)
                        {
                            var msg = new frmMessage("0316", "3", "1", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }

                        // Then a future year is refused, and in the current year a quarter that
                        // begins after today is refused, both with 0188.
                        if (ConvertHelpers.ConvertToInt(year, 0) > DateTime.Today.Year)
                        {
                            var msg = new frmMessage("0188", "3", "1", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }

                        if (ConvertHelpers.ConvertToInt(year, 0) == DateTime.Today.Year)
                        {
                            var fromDate1 = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(quarter, 0),
                                ConvertHelpers.ConvertToInt(year, 0), 1, 1);
                            if (DateTime.Compare(fromDate1, DateTime.Today) > 0)
                            {
                                var msg = new frmMessage("0188", "3", "1", "Thông báo");
                                msg.ShowDialog();
                                return false;
                            }
                        }
                    }
                    else if (!menuID.Equals("A1") && !menuID.Equals("A4") && !menuID.Equals("99") && !menuID.Equals("H6") &&
                        !menuID.Equals("A3") && !menuID.Equals("46") && !menuID.Equals("30"))
                    {
                        var date =
                            DateTime.Compare(
                                GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(quarter, 0),
                                    ConvertHelpers.ConvertToInt(year, 0), 1, 1), ngayHomNay);
                        if (date > 0)
                        {
                            var msg = new frmMessage("0603", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }
                    }

                    // These menus refuse quarters before the third quarter of the literal year,
                    // and every earlier year (0272).
                    if (menuID.Equals("01") || menuID.Equals("02") || menuID.Equals("04") || menuID.Equals("71") ||
                        menuID.Equals("I5")) // Tổ khai dược, 03-ĐK-TNDN
                    {
                        if (ConvertHelpers.ConvertToInt(year, 0) == 2013 && ConvertHelpers.ConvertToInt(quarter, 0) < 3
                            || ConvertHelpers.ConvertToInt(year, 0) < 2013)
                        {
                            var msg = new frmMessage("0272", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }
                    }

                    // Menus 11 and 12 go the other way: from the fourth quarter of the literal
                    // year onward, and in every later year, the period is refused (0341) and focus
                    // moves to the quarter combo.
                    if (menuID.Equals("11") || menuID.Equals("12")) // Đăng ký cấp mã số thuế, Khai thay đổi thông tin đkt
                    {
                        if (ConvertHelpers.ConvertToInt(quarter, 0) >= 4 && ConvertHelpers.ConvertToInt(year, 0) == 2014 ||
                            ConvertHelpers.ConvertToInt(year, 0) > 2014)
                        {
                            var msg = new frmMessage("0341", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            cbbQuy.Focus();
                            return false;
                        }
                    }

                    // When the month masks are shown and chkTuQuyDenQuy is unchecked, the month
                    // range must lie inside the chosen quarter (0365). Menus 99 and H6 skip this
                    // containment test; their ranges are checked by refund kind just below.
                    if (mskTuThang.Visible && mskDenThang.Visible && !chkTuQuyDenQuy.Checked)
                    {
                        if (menuID == "99" || menuID == "H6")
                        {
                        }
                        else
                        {
                            var fromDate1 = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(quarter, 0),
                                ConvertHelpers.ConvertToInt(year, 0), 1,
                                1);
                            var toDate1 = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(quarter, 0),
                                ConvertHelpers.ConvertToInt(year, 0), 1,
                                1);
                            var fromDate2 = ConvertHelpers.ConvertToDateTime("01/" + mskTuThang.Text, "dd/MM/yyyy");
                            // Last day of the end month: the first of the month is moved a month
                            // on and back one day, so month 02 of a leap year ends on the 29th. A
                            // start before the quarter's first day or an end after its last day
                            // fails.
                            var toDate2 =
                                ConvertHelpers.ConvertToDateTime("01/" + mskDenThang.Text, "dd/MM/yyyy").AddMonths(1)
                                    .AddDays(-1);
                            if (DateTime.Compare(fromDate1, fromDate2) > 0 || DateTime.Compare(toDate1, toDate2) < 0)
                            {
                                var msg = new frmMessage("0365", "3", "3", "Thông báo");
                                msg.ShowDialog();
                                mskTuThang.Focus();
                                return false;
                            }
                        }
                    }

                    // Menus 99 and H6 check quarter-based refund ranges by kind; kinds other than
                    // "2" and "3" pass, and nothing runs when either mask is hidden.
                    if (menuID == "99" || menuID == "H6")
                    {
                        if (mskTuThang.Visible && mskDenThang.Visible)
                        {
                            var kieuKyHoanThue = periodInfo.KieuKyHoanThue;

                            switch (kieuKyHoanThue)
                            {
                                case "2":
                                    // Kind "2" is quarter to quarter: both numbers before the
                                    // slash must be 1 to 4, and both texts at least six characters
                                    // long, else 0018.
                                    if (ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0) < 1
                                        || ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0) > 4
                                        || ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0) < 1
                                        || ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0) > 4)
                                    {
                                        var msg = new frmMessage("0018", "3", "3", "Thông báo");
                                        msg.ShowDialog();
                                        mskTuThang.Focus();
                                        return false;
                                    }

                                    if (mskTuThang.Text.Length < 6 || mskDenThang.Text.Length < 6)
                                    {
                                        var msg = new frmMessage("0018", "3", "3", "Thông báo");
                                        msg.ShowDialog();
                                        mskTuThang.Focus();
                                        return false;
                                    }

                                    // Start dates of both quarters; the quarter and the year come
                                    // from the two halves of each mask text.
                                    var fromDateOfTuThang = GeneralFunctions.GetNgayDauQuy(
                                        ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0),
                                        ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[1], 0), 1, 1);
                                    var fromDateOfDenThang =
                                        GeneralFunctions.GetNgayDauQuy(
                                            ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0),
                                            ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[1], 0), 1, 1);

                                    if (ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0) > 4
                                        || ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0) > 4)
                                    {
                                        var msg = new frmMessage("0018", "3", "3", "Thông báo");
                                        msg.ShowDialog();
                                        mskTuThang.Focus();
                                        return false;
                                    }

                                    // An end quarter that begins before the start quarter is
                                    // refused (0463); the same quarter on both sides passes.
                                    if (DateTime.Compare(fromDateOfDenThang, fromDateOfTuThang) < 0)
                                    {
                                        var msg = new frmMessage("0463", "3", "3", "Thông báo");
                                        msg.ShowDialog();
                                        mskTuThang.Focus();
                                        return false;
                                    }

                                    // Quarter of the current month: months 1-3 give 1, 4-6 give 2,
                                    // 7-9 give 3 and 10-12 give 4, so month 5 yields 2. An end
                                    // quarter starting after the current quarter's start is
                                    // refused (0464); the current quarter itself passes.
                                    var quarterNow = DateTime.Now.Month < 4
                                        ? 1
                                        : DateTime.Now.Month < 7
                                            ? 2
                                            : DateTime.Now.Month < 10
                                                ? 3
                                                : 4;
                                    var fromDateOfQuacnNow =
                                        GeneralFunctions.GetNgayDauQuy(quarterNow, DateTime.Now.Year, 1, 1);
                                    if (DateTime.Compare(fromDateOfQuacnNow, fromDateOfDenThang) < 0)
                                    {
                                        var msg = new frmMessage("0464", "3", "3", "Thông báo");
                                        msg.ShowDialog();
                                        mskDenThang.Focus();
                                        return false;
                                    }

                                    break;
                                // Kind "3" is month to quarter: only the end mask is tested for a
                                // quarter of 1 to 4 and a length of at least six.
                                case "3":
                                    if (ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0) < 1
                                        || ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0) > 4)
                                    {
                                        var msg = new frmMessage("0018", "3", "3", "Thông báo");
                                        msg.ShowDialog();
                                        mskTuThang.Focus();
                                        return false;
                                    }

                                    if (mskDenThang.Text.Length < 6)
                                    {
                                        var msg = new frmMessage("0018", "3", "3", "Thông báo");
                                        msg.ShowDialog();
                                        mskTuThang.Focus();
                                        return false;
                                    }

                                    // End date of the end quarter, compared with the first day of
                                    // the start month; a quarter that ends before the start month
                                    // begins is refused (0588).
                                    var toDateOfDenThang = GeneralFunctions.GetNgayCuoiQuy(
                                        ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0),
                                        ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[1], 0), 1,
                                        1);
                                    var fromDateOfTuThang1 =
                                        ConvertHelpers.ConvertToDateTime("01/" + mskTuThang.Text, "dd/MM/yyyy");
                                    if (DateTime.Compare(toDateOfDenThang, fromDateOfTuThang1) < 0)
                                    {
                                        var msg = new frmMessage("0588", "3", "3", "Thông báo");
                                        msg.ShowDialog();
                                        mskTuThang.Focus();
                                        return false;
                                    }

                                    break;
                            }
                        }
                    }

                    // With chkTuQuyDenQuy checked the masks hold quarters for every menu, and the
                    // quarter-to-quarter rules of kind "2" apply: quarter numbers 1 to 4, texts of
                    // at least six characters, end not before start (0463) and end not after the
                    // current quarter (0464). For menus 99 and H6 with kind "2" these run a second
                    // time.
                    if (mskTuThang.Visible && mskDenThang.Visible && chkTuQuyDenQuy.Checked)
                    {
                        if (ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0) < 1
                            || ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0) > 4
                            || ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0) < 1
                            || ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0) > 4)
                        {
                            var msg = new frmMessage("0018", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            mskTuThang.Focus();
                            return false;
                        }

                        if (mskTuThang.Text.Length < 6 || mskDenThang.Text.Length < 6)
                        {
                            var msg = new frmMessage("0018", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            mskTuThang.Focus();
                            return false;
                        }


                        var fromDateOfTuThang = GeneralFunctions.GetNgayDauQuy(
                            ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0),
                            ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[1], 0), 1, 1);
                        var fromDateOfDenThang =
                            GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0),
                                ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[1], 0), 1, 1);

                        if (ConvertHelpers.ConvertToInt(mskTuThang.Text.Split('/')[0], 0) > 4
                            || ConvertHelpers.ConvertToInt(mskDenThang.Text.Split('/')[0], 0) > 4)
                        {
                            var msg = new frmMessage("0018", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            mskTuThang.Focus();
                            return false;
                        }

                        if (DateTime.Compare(fromDateOfDenThang, fromDateOfTuThang) < 0)
                        {
                            var msg = new frmMessage("0463", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            mskTuThang.Focus();
                            return false;
                        }

                        var quarterNow = DateTime.Now.Month < 4
                            ? 1
                            : DateTime.Now.Month < 7
                                ? 2
                                : DateTime.Now.Month < 10
                                    ? 3
                                    : 4;
                        var fromDateOfQuacnNow =
                            GeneralFunctions.GetNgayDauQuy(quarterNow, DateTime.Now.Year, 1, 1);
                        if (DateTime.Compare(fromDateOfQuacnNow, fromDateOfDenThang) < 0)
                        {
                            var msg = new frmMessage("0464", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            mskDenThang.Focus();
                            return false;
                        }
                    }


                    // Listed menus, when both day masks are shown, must fit their day range inside
                    // the chosen quarter and must not clash with a saved return. Membership is a
                    // substring test on the comma-separated literal rather than a comparison with
                    // each item.
                    if (mskTuNgay.Visible && mskDenNgay.Visible &&
                        ("A1,H1,A3,H3,A8,H8,A9,H9,B5".Contains(menuID)))
                    {
                        // The first and second slash-separated parts of NgayBatDauNamTaiChinh are
                        // passed to the quarter helpers as month and year, so here the quarter
                        // bounds are computed from that start instead of from the 1 and 1 used
                        // elsewhere in this method.
                        var mmNgayBatDauTaiChinh =
                            ConvertHelpers.ConvertToInt(WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh.Split('/')[0], 0);
                        var yyyyNgayBatDauTaiChinh =
                            ConvertHelpers.ConvertToInt(WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh.Split('/')[1], 0);

                        var fromDateOfQuacn = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(quarter, 0),
                            ConvertHelpers.ConvertToInt(year, 0),
                            mmNgayBatDauTaiChinh, yyyyNgayBatDauTaiChinh);
                        var toDateOfQuacn = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(quarter, 0),
                            ConvertHelpers.ConvertToInt(year, 0),
                            mmNgayBatDauTaiChinh, yyyyNgayBatDauTaiChinh);

                        var fromDateOfTuNgay = ConvertHelpers.ConvertToDateTime(mskTuNgay.Text, "dd/MM/yyyy");
                        var toDateOfDenNgay = ConvertHelpers.ConvertToDateTime(mskDenNgay.Text, "dd/MM/yyyy");

                        // The day range must lie within those quarter bounds (0453); after that, a
                        // from-date later than the present moment is refused (0401).
                        if (DateTime.Compare(fromDateOfQuacn, fromDateOfTuNgay) > 0 ||
                            DateTime.Compare(toDateOfQuacn, toDateOfDenNgay) < 0)
                        {
                            var msg = new frmMessage("0453", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }

                        if (DateTime.Compare(DateTime.Now, fromDateOfTuNgay) < 0)
                        {
                            var msg = new frmMessage("0401", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }

                        // The first child of the first child of the menu XML supplies the DataFile
                        // attribute, the base name of saved files; a missing node or attribute
                        // skips the clash check entirely.
                        var rootNode = WinSettings.xmlMenuNode.HasChildNodes
                            ? WinSettings.xmlMenuNode.ChildNodes[0]
                            : null;
                        var nodeKhaiBao = rootNode != null && rootNode.HasChildNodes
                            ? rootNode.ChildNodes[0]
                            : null;
                        if (nodeKhaiBao != null)
                        {
                            var localMainName = nodeKhaiBao.Attributes["DataFile"] != null
                                ? nodeKhaiBao.Attributes["DataFile"].Value
                                : "";

                            if (!HTKKFormater.isNullString(localMainName))
                            {
                                // Saved files are looked up in a folder under DATAFILES named by
                                // WinSettings.HTKKHeaderInfo.mst; a missing or empty folder means
                                // no clash.
                                var mstFolder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                                var directoryInfo = new DirectoryInfo(mstFolder);

                                if (directoryInfo.Exists)
                                {
                                    var lstFileInfo = directoryInfo.GetFiles();
                                    if (lstFileInfo.Length > 0)
                                    {
                                        foreach (var fileLocal in lstFileInfo)
                                        {
                                            if (fileLocal.Name.Contains(localMainName))
                                            {
                                                // Strips the base name plus an underscore, then the
                                                // suffix made of an underscore, VersionXML without
                                                // its dots and ".xml"; a VersionXML of 1.2 removes
                                                // "_12.xml". Files from another version keep their
                                                // suffix inside the key.
                                                var strKey = fileLocal.Name
                                                                .Replace(localMainName + "_", "")
                                                                .Replace("_" + WinSettings.TTPeriodInfo.VersionXML.Replace(".", "") + ".xml", "");

                                                // Keys with fewer than two underscores carry no date
                                                // pair and are skipped; otherwise parts 1 and 2 of
                                                // the split are read as the saved file's start and
                                                // end dates through FormatStringToDate.
                                                if (strKey.Count(f => f == '_') < 2) continue;
                                                var arrTemp = strKey.Split('_');
                                                var fromDateSub =
                                                    ConvertHelpers.ConvertToDateTime(
                                                        HTKKFormater.FormatStringToDate(arrTemp[1]), "dd/MM/yyyy");
                                                var toDateSub =
                                                    ConvertHelpers.ConvertToDateTime(
                                                        HTKKFormater.FormatStringToDate(arrTemp[2]), "dd/MM/yyyy");
                                                // A clash (0344) is a saved start or end that lies
                                                // strictly between the entered from and to dates.
                                                // Because the comparisons are strict, a saved range
                                                // that shares both end points with the entered one
                                                // is not flagged.
                                                if ((DateTime.Compare(fromDateSub, fromDateOfTuNgay) > 0 &&
                                                        DateTime.Compare(toDateOfDenNgay, fromDateSub) > 0)
                                                    || (DateTime.Compare(toDateSub, fromDateOfTuNgay) > 0 &&
                                                        DateTime.Compare(toDateOfDenNgay, toDateSub) > 0))
                                                {
                                                    var msg = new frmMessage("0344", "3", "3", "Thông báo");
                                                    msg.ShowDialog();
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion

                #region gen fromdate teo nam

                else if (typePeriod.Equals("Y"))
                {
                    // Yearly periods for menus other than Q4 set fromDateString to the 31st of
                    // December of the year. A year after the current one is refused (0063) except
                    // under menus 46, 63 and K4.
                    fromDateString = "31/12/" + year;
                    if (ConvertHelpers.ConvertToInt(year, 0) > ngayHomNay.Year && !menuID.Equals("46") && menuID != "63" &&
                        menuID != "K4")
                    {
                        var msg = new frmMessage("0063", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        return false;
                    }

                    // Menus 63 and L1: when dicVar has entries, a new establishment
                    // (CoSoMoiThanhLap true) must use the year of NgayThanhLap, read as
                    // dd/MM/yyyy, or message 0443 appears. Once the dictionary is non-empty both
                    // keys must exist; otherwise the indexer throws KeyNotFoundException into the
                    // catch below.
                    if (menuID == "63"
                        || menuID == "L1") // 742/2023/TT-BTC (Mẫu số 01A -TH/TNCN) || MS 08-TH/TNDN
                    {
                        var isCoSoMoi = false;
                        var _NgayThanhLap = "";
                        if (((Dictionary<string, object>)periodInfo.dicVar).Count > 0)
                        {
                            isCoSoMoi = Convert.ToBoolean(((Dictionary<string, object>)periodInfo.dicVar)["CoSoMoiThanhLap"]);
                            _NgayThanhLap = (string)((Dictionary<string, object>)periodInfo.dicVar)["NgayThanhLap"];
                            if (isCoSoMoi && !year.Equals(ConvertHelpers.ConvertToDateTime(_NgayThanhLap, "dd/MM/yyyy")
                                    .ToString("yyyy")))
                            {
                                var msg = new frmMessage("0443", "3", "3", "Thông báo");
                                msg.ShowDialog();
                                return false;
                            }
                        }
                    }

                    // Menu 63 also refuses years before the literal (0461), read from
                    // periodInfo.Nam directly.
                    if (menuID == "63") // MS 08-TH/TNDN
                    {
                        if (ConvertHelpers.ConvertToInt(periodInfo.Nam, 0) < 2017)
                        {
                            var msg = new frmMessage("0461", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }
                    }
                }

                #endregion

                #region kỳ khai bổ sung

                else if (typePeriod.Equals("D_D"))
                    fromDateString = periodInfo.TuNgay;

                #endregion

                #region kỳ khai thuế Nhà thầu nước ngoài

                else if (typePeriod.Equals("K"))
                {
                    // K periods split the year in two: a quarter value below 2, including an
                    // unconvertible one that becomes 0, starts on the first of January, and any
                    // higher value on the first of June.
                    if (!(ConvertHelpers.ConvertToInt(quarter, 0) < 2))
                        fromDateString = "01/06/" + year;
                    else
                        fromDateString = "01/01/" + year;

                    // Menu 13 under a K period needs a year from the literal on (0488, focus on
                    // the quarter combo), and a future year is refused with 0188.
                    if (menuID.Equals("13"))
                    {
                        if (ConvertHelpers.ConvertToInt(year, 0) < 2017)
                        {
                            var msg = new frmMessage("0488", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            cbbQuy.Focus();
                            return false;
                        }

                        if (ConvertHelpers.ConvertToInt(year, 0) > DateTime.Today.Year)
                        {
                            var msg = new frmMessage("0188", "3", "1", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }

                        if (ConvertHelpers.ConvertToInt(year, 0) == DateTime.Today.Year)
                        {
                            if (ConvertHelpers.ConvertToInt(quarter, 0) == 1)
                                if (1 > DateTime.Today.Month)
                                {
                                    var msg = new frmMessage("0188", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    return false;
                                }

                            // In the current year the second half is refused with 0188 while the
                            // current month is before July.
                            if (ConvertHelpers.ConvertToInt(quarter, 0) == 2)
                                if (7 > DateTime.Today.Month)
                                {
                                    var msg = new frmMessage("0188", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    return false;
                                }
                        }
                    }

                    // Menu 65 under a K period is limited the other way round from its quarterly
                    // rule: the second half of the literal year and every later year are refused
                    // (0315); future years get 0188, and in the current year the second half is
                    // refused before July.
                    if (menuID.Equals("65")) // 207/2013/TT-BTC
                    {
                        if (ConvertHelpers.ConvertToInt(year, 0) > 2014
                            || ConvertHelpers.ConvertToInt(year, 0) == 2014 &&
                            ConvertHelpers.ConvertToInt(quarter, 0) >= 2)
                        {
                            var msg = new frmMessage("0315", "3", "3", "Thông báo");
                            msg.ShowDialog();
                            cbbQuy.Focus();
                            return false;
                        }

                        if (ConvertHelpers.ConvertToInt(year, 0) > DateTime.Today.Year)
                        {
                            var msg = new frmMessage("0188", "3", "1", "Thông báo");
                            msg.ShowDialog();
                            return false;
                        }

                        if (ConvertHelpers.ConvertToInt(year, 0) == DateTime.Today.Year)
                        {
                            if (ConvertHelpers.ConvertToInt(quarter, 0) == 1)
                                if (1 > DateTime.Today.Month)
                                {
                                    var msg = new frmMessage("0188", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    return false;
                                }

                            if (ConvertHelpers.ConvertToInt(quarter, 0) == 2)
                                if (7 > DateTime.Today.Month)
                                {
                                    var msg = new frmMessage("0188", "3", "1", "Thông báo");
                                    msg.ShowDialog();
                                    return false;
                                }
                        }
                    }
                }

                #endregion

                #region kỳ không có quyết toán

                else
                {
                    // Period kinds not matched above, including D, which was handled before this
                    // chain, pass this stage unchanged.
                    status = true;
                }

                #endregion

                #endregion

                #region Kiểm tra thời điểm hiệu lực

                // All five of these checks run even after an earlier one fails; a false clears
                // status without returning, so the windowed rules below still run.
                if (!CheckPeriodBctc(periodInfo, axfpsPhuLuc)) status = false;
                if (!CheckHLToKhaiDKTT36(periodInfo)) status = false;
                if (!CheckHLToKhaiDKTT61(periodInfo)) status = false;
                if (!CheckPeriodTncn(periodInfo)) status = false;
                if (!CheckHLToKhaiTT80(periodInfo)) status = false;

                #region Mẫu 05 (Áp dụng từ ngày 01/01/2022 đến ngày 30/9/2022)
                // Menus N5, H5, O7 and P5 each accept only a day inside a fixed window, both ends
                // inclusive: the period's day, month and year form a dd/MM/yyyy date, and a date
                // outside the window shows the menu's message and clears status.
                if (menuID == "N5")
                {
                    var Nam = periodInfo.Nam;
                    var Tháng = periodInfo.Thang;
                    var Ngày = periodInfo.Ngay;
                    var dtcond1 = ConvertHelpers.ConvertToDateTime("01/01/2022", "dd/MM/yyyy");
                    var dtcond2 = ConvertHelpers.ConvertToDateTime("30/09/2022", "dd/MM/yyyy");
                    var dt = ConvertHelpers.ConvertToDateTime(Ngày + "/" + Tháng + "/" + Nam, "dd/MM/yyyy");
                    if (dt > dtcond2 || dt < dtcond1)
                    {
                        var msg = new frmMessage("0622", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        status = false;
                    }
                }
                #endregion

                #region Mẫu 11/DNNCƯĐ (Áp dụng từ ngày 14/4/2023 đến ngày 30/09/2023)
                // Same windowed test for menu H5, reporting 0634.
                if (menuID == "H5")
                {
                    var Nam = periodInfo.Nam;
                    var Tháng = periodInfo.Thang;
                    var Ngày = periodInfo.Ngay;
                    var dtcond1 = ConvertHelpers.ConvertToDateTime("14/04/2023", "dd/MM/yyyy");
                    var dtcond2 = ConvertHelpers.ConvertToDateTime("30/09/2023", "dd/MM/yyyy");
                    var dt = ConvertHelpers.ConvertToDateTime(Ngày + "/" + Tháng + "/" + Nam, "dd/MM/yyyy");
                    if (dt > dtcond2 || dt < dtcond1)
                    {
                        var msg = new frmMessage("0634", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        status = false;
                    }
                }
                #endregion

                #region Áp dụng cho mẫu số 06/DC-BS-LPTB (Tờ khai điều chỉnh, bổ sung) for 79/2024/TT-BTC
                // Same windowed test for menu O7, reporting 0646.
                if (menuID == "O7")
                {
                    var Nam = periodInfo.Nam;
                    var Tháng = periodInfo.Thang;
                    var Ngày = periodInfo.Ngay;
                    var dtcond1 = ConvertHelpers.ConvertToDateTime("17/06/2024", "dd/MM/yyyy");
                    var dtcond2 = ConvertHelpers.ConvertToDateTime("30/09/2024", "dd/MM/yyyy");
                    var dt = ConvertHelpers.ConvertToDateTime(Ngày + "/" + Tháng + "/" + Nam, "dd/MM/yyyy");
                    if (dt > dtcond2 || dt < dtcond1)
                    {
                        var msg = new frmMessage("0646", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        status = false;
                    }
                }
                #endregion

                #region Áp dụng cho mẫu số 01A/TB-DT (danh sách người có thu nhập theo QĐ 76 (2/4/2025 --> 30/5/2025);
                // Same windowed test for menu P5, reporting 0650.
                if (menuID == "P5")
                {
                    var Nam = periodInfo.Nam;
                    var Tháng = periodInfo.Thang;
                    var Ngày = periodInfo.Ngay;
                    var dtcond1 = ConvertHelpers.ConvertToDateTime("02/04/2025", "dd/MM/yyyy");
                    var dtcond2 = ConvertHelpers.ConvertToDateTime("30/05/2025", "dd/MM/yyyy");
                    var dt = ConvertHelpers.ConvertToDateTime(Ngày + "/" + Tháng + "/" + Nam, "dd/MM/yyyy");
                    if (dt > dtcond2 || dt < dtcond1)
                    {
                        var msg = new frmMessage("0650", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        status = false;
                    }
                }
                #endregion

                // CheckHieuLuc receives the start built above; a non-empty result is appended to
                // message 0441 from WinSettings.XmlMessage and clears status. It is tested only
                // while status is still true, so it shows only when no earlier rule failed, and
                // CheckHieuLuc is called a second time to build the text.
                if (!HTKKFormater.isNullString(CheckHieuLuc(fromDateString)) && status)
                {
                    var msgTemplate = WinSettings.XmlMessage.SelectNodes("/Message/Infor[@ID='0441']")[0].Attributes["Msg"]
                        .Value;
                    var msg = new frmMessage(string.Empty, msgTemplate + " " + CheckHieuLuc(fromDateString), "3", "3",
                        "Thông báo");
                    msg.ShowDialog();
                    status = false;
                }

                #endregion
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's name and not rethrown; status is
                // returned as it stood when the throw happened.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return status;
        }
    }
}

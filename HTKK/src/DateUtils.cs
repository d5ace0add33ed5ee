/*
 * Converts between day/month/year strings and DateTime values, and counts days or months between
 * dates. Failures are logged through HTKKFile.Log and a fallback value is returned, except in
 * GetNamHienTai, which rethrows. ToDate splits a string on '/', reads the parts its format key
 * names, fills missing parts from today or with 1, and hands the numbers to IsDate. ToString goes
 * the other way and pads day and month to two digits. GetNamHienTai uses the static GetSoNgay
 * overload to choose the year in which the latest occurrence of a given day and month fell.
 */
using System;
using System.Reflection;
using System.Globalization;

using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public class DateUtils
    {
        /// <summary>
        /// Builds the date from year, month and day. Any out-of-range part makes the constructor
        /// throw, and the caller then receives 1900-01-01 instead of null, so callers must compare
        /// against that value to detect a bad date.
        /// </summary>
        public DateTime IsDate(int Y, int m, int d)
        {
            try
            {
                return new DateTime(Y, m, d);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return new DateTime(1900, 1, 1);
            }
        }

        //Gets the number of days between two dates
        public int GetSoNgay(string fromDate, string toDate, string format)
        {
            try
            {
                // Both strings must match format exactly under the current culture. A mismatch
                // throws, and the method returns -1.
                DateTime fromD = DateTime.ParseExact(fromDate, format, System.Globalization.CultureInfo.CurrentCulture);
                DateTime toD = DateTime.ParseExact(toDate, format, System.Globalization.CultureInfo.CurrentCulture);
                TimeSpan objSpan = toD - fromD;
                // Days counts whole days only and is negative when toDate comes before fromDate;
                // for example, day 10 to day 12 of the same month gives 2.
                return objSpan.Days;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return -1;
            }
        }
        public static int GetSoThang(string fromMonth, string toMonth)
        {
            int result = 0;
            try
            {
                // Both values must be MMYYYY, six characters long; any other length skips the
                // arithmetic and returns 0. Parts that fail to convert become 0 through
                // ConvertToInt's default.
                if (fromMonth.Length == 6 && toMonth.Length == 6)
                {
                    int fromM = ConvertHelpers.ConvertToInt(fromMonth.Substring(0, 2), 0);
                    int fromY = ConvertHelpers.ConvertToInt(fromMonth.Substring(2), 0);
                    int toM = ConvertHelpers.ConvertToInt(toMonth.Substring(0, 2), 0);
                    int toY = ConvertHelpers.ConvertToInt(toMonth.Substring(2), 0);
                    if (toY == fromY)
                    {
                        result = toM - fromM;
                    }
                    else
                    {
                        // Example: 112023 to 022024 gives (2024 - 2023) * 12 + (2 - 11) = 3. The
                        // same-year branch gives the same number this formula would.
                        result = ((toY - fromY) * 12) + (toM - fromM);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // This sentinel separates a failure from the 0 returned for wrong-length input.
                result = -999999999;
            }
            return result;
        }
        public DateTime? ToDate(string strDate, string strFormat)
        {
            try
            {
                DateTime? result = null;
                // Each part is trimmed, so input such as ' 5 / 3 ' still parses.
                string[] arrDate = strDate.Split('/');
                for (int i = 0; i < arrDate.Length; i++) arrDate[i] = arrDate[i].Trim();

                int D = 0;
                int M = 0;
                int Y = 0;
                // Slashes are removed and case is ignored, so 'dd/MM/yyyy' and 'DDMMYYYY' select
                // the same case. An unlisted format leaves D and M at 0, and the method returns
                // null.
                switch (strFormat.Replace("/", "").ToUpper())
                {
                    case "DDMMYYYY":
                        if (arrDate.Length == 3)
                        {
                            D = int.Parse(arrDate[0]);
                            M = int.Parse(arrDate[1]);
                            Y = int.Parse(arrDate[2]);
                        }
                        else if ((arrDate.Length == 1) && ((strDate.Length == 6) || (strDate.Length == 8)))
                        {
                            D = int.Parse(strDate.Substring(0, 2));
                            M = int.Parse(strDate.Substring(2, 2));
                            Y = int.Parse(strDate.Substring(4));
                        }
                        break;

                    case "DDMM":
                        if (arrDate.Length == 2)
                        {
                            D = int.Parse(arrDate[0]);
                            M = int.Parse(arrDate[1]);
                            // Formats that omit the year take it from the current clock; DD also
                            // takes the month from the clock.
                            Y = DateTime.Now.Year;
                        }
                        break;
                    case "MMYYYY":
                        if (arrDate.Length == 2)
                        {
                            D = 1;
                            M = int.Parse(arrDate[0]);
                            Y = int.Parse(arrDate[1]);

                            // This assignment is replaced below, because D and M are both non-zero
                            // here and IsDate runs again with the same values.
                            result = IsDate(Y, M, D);
                        }
                        else if ((arrDate.Length == 1) && (strDate.Length == 6))
                        {
                            D = 1;
                            M = int.Parse(strDate.Substring(0, 2));
                            Y = int.Parse(strDate.Substring(2));
                        }
                        break;
                    case "YYYY":
                        if (arrDate.Length == 1)
                        {
                            D = 1;
                            M = 1;
                            Y = int.Parse(arrDate[0]);
                        }
                        break;
                    case "DD":
                        if (arrDate.Length == 1)
                        {
                            D = int.Parse(arrDate[0]);
                            M = DateTime.Now.Month;
                            Y = DateTime.Now.Year;
                        }
                        break;
                    case "MM":
                        if (arrDate.Length == 1)
                        {
                            D = 1;
                            M = int.Parse(arrDate[0]);
                            Y = DateTime.Now.Year;
                        }
                        break;
                }
                // A zero day or month means no case matched or the part count was wrong, so null
                // is returned. int.Parse on non-numeric text throws and is caught below, which
                // also returns null.
                if ((D != 0) && (M != 0))
                {
                    // Years below 100 are read as 2000-based, so 24 becomes 2024 and 99 becomes
                    // 2099.
                    if (Y < 100) Y = Y + 2000;
                    result = IsDate(Y, M, D);
                }
                return result;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                DateTime? result = null;
                return result;
            }
        }
        /// <summary>
        /// Any format not listed returns null. The year is written without padding.
        /// </summary>
        public string ToString(DateTime dDate, string strFormat)
        {
            try
            {
                string result = null;
                string D = dDate.Day.ToString();
                string M = dDate.Month.ToString();
                string Y = dDate.Year.ToString();
                // Day and month are padded to two digits, so day 5 becomes '05'.
                if (D.Length == 1) D = "0" + D;
                if (M.Length == 1) M = "0" + M;

                switch (strFormat.Replace("/", "").ToUpper())
                {
                    case "DDMMYYYY":
                        result = D + "/" + M + "/" + Y;
                        break;
                    case "DDMM":
                        result = D + "/" + M;
                        break;
                    case "MMYYYY":
                        result = M + "/" + Y;
                        break;
                    case "YYYY":
                        result = Y;
                        break;
                    case "DD":
                        result = D;
                        break;
                    case "MM":
                        result = M;
                        break;
                    // Removing '/' leaves dashes in place, so only a dash-separated format string
                    // reaches this case, and its output keeps the dashes.
                    case "DD-MM-YYYY":
                        result = D + "-" + M + "-" + Y;
                        break;
                }
                return result;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return string.Empty;
            }
        }
        /// <summary>
        /// Gets the number of days between two dates
        /// </summary>
        public static int GetSoNgay(DateTime fromDate, DateTime toDate)
        {
            try
            {
                // Gives the same whole-day count as the string overload but needs no parsing.
                TimeSpan objSpan = toDate - fromDate;
                return objSpan.Days;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return -1;
            }
        }
        public static int GetNamHienTai(int dNgayTaiChinh, int dThangTaiChinh)
        {
            try
            {
                // If the day and month do not exist in the current year, for example day 29 of
                // month 2 in a non-leap year, this throws; the exception is logged and rethrown.
                DateTime noww = new DateTime(DateTime.Now.Year, dThangTaiChinh, dNgayTaiChinh);
                int Sothang = DateUtils.GetSoNgay(DateTime.Now.Date, noww);
                // A positive count means this year's occurrence is still ahead of today, so the
                // latest one fell last year. On the day itself the count is 0 and the current year
                // is returned. Example: month 4, day 1, while today is in month 3, returns the
                // previous year.
                if (Sothang > 0)
                {
                    return DateTime.Now.Year - 1;
                }
                else
                {
                    return DateTime.Now.Year;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Unlike the other helpers, this method does not swallow the failure: the
                // exception is logged and then passed on to the caller.
                throw ex;
            }
        }
    }
}

using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Checks and formats of the period and date texts: dd/MM/yyyy dates, MM/yyyy months,
    /// yyyy years; dates compared as numbers yyyyMMdd.
    /// </summary>
    public static class HTKKFormater
    {
        private static readonly string[] DateFormats = { "dd/MM/yyyy", "d/M/yyyy", "dd-MM-yyyy", "yyyy-MM-dd", "dd/MM/yyyy HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "ddMMyyyy" };

        public static bool isNullString(this string value)
        {
            return value == null || value.Trim().Length == 0;
        }

        /// <summary>A dd/MM/yyyy (or d/M/yyyy, yyyy-MM-dd ...) text as a date; ok tells whether it was one.</summary>
        public static DateTime ConvertToDateTime(string value, out bool ok)
        {
            ok = DateTime.TryParseExact((value ?? "").Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d);
            return ok ? d : DateTime.MinValue;
        }

        /// <summary>A date text written as dd/MM/yyyy; "" when it is no date.</summary>
        public static string FormatDdmmyyyy(string value)
        {
            DateTime d = ConvertToDateTime(value, out bool ok);
            return ok ? d.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : "";
        }

        /// <summary>
        /// A day, month or year text as a dd/MM/yyyy date: "2024" gives 01/01/2024, "03/2024"
        /// 01/03/2024, a date itself; "" when it is none of them.
        /// </summary>
        public static string FormatStringToDate(string value)
        {
            value = (value ?? "").Trim();
            if (IsYear(value))
                return "01/01/" + value;
            if (IsMonthYear(value))
                return "01/" + value.PadLeft(7, '0');
            return FormatDdmmyyyy(value);
        }

        /// <summary>The first day a day, month or year text stands for, as yyyyMMdd (0 when none).</summary>
        public static int FormatStringToDateNumberBegin(string value)
        {
            string d = FormatStringToDate(value);
            return d == "" ? 0 : ToNumber(DateTime.ParseExact(d, "dd/MM/yyyy", CultureInfo.InvariantCulture));
        }

        /// <summary>The last day a day, month or year text stands for, as yyyyMMdd (0 when none).</summary>
        public static int FormatStringToDateNumberEnd(string value)
        {
            value = (value ?? "").Trim();
            string d = FormatStringToDate(value);
            if (d == "")
                return 0;
            DateTime first = DateTime.ParseExact(d, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            if (IsYear(value))
                return ToNumber(first.AddYears(1).AddDays(-1));
            if (IsMonthYear(value))
                return ToNumber(first.AddMonths(1).AddDays(-1));
            return ToNumber(first);
        }

        private static int ToNumber(DateTime d)
        {
            return d.Year * 10000 + d.Month * 100 + d.Day;
        }

        /// <summary>A date value (text, DateTime or Excel serial) as dd/MM/yyyy; "" when none.</summary>
        public static string toDateDDMMYYYY(object value, bool withTime)
        {
            if (value is DateTime dt)
                return dt.ToString(withTime ? "dd/MM/yyyy HH:mm:ss" : "dd/MM/yyyy", CultureInfo.InvariantCulture);
            string s = value == null ? "" : value.ToString().Trim();
            if (s == "")
                return "";
            DateTime d = ConvertToDateTime(s, out bool ok);
            if (!ok && Regex.IsMatch(s, @"^\d{5}(\.\d+)?$") && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double oa))
            {
                d = DateTime.FromOADate(oa);
                ok = true;
            }
            return ok ? d.ToString(withTime ? "dd/MM/yyyy HH:mm:ss" : "dd/MM/yyyy", CultureInfo.InvariantCulture) : "";
        }

        /// <summary>A month value (MM/yyyy, M/yyyy or a date) as MM/yyyy; "" when none.</summary>
        public static string toDateMMYYYY(object value, bool withTime)
        {
            string s = value == null ? "" : value.ToString().Trim();
            if (IsMonthYear(s))
                return s.PadLeft(7, '0');
            string d = toDateDDMMYYYY(value, false);
            return d == "" ? "" : d.Substring(3);
        }

        public static bool IsYear(string value)
        {
            return value != null && Regex.IsMatch(value.Trim(), @"^\d{4}$") && int.Parse(value.Trim()) >= 1900;
        }

        /// <summary>A month: 1 to 12 (the period's month field), or a month of a year, MM/yyyy.</summary>
        public static bool IsMonth(string value)
        {
            string v = value == null ? "" : value.Trim();
            if (Regex.IsMatch(v, @"^\d{1,2}$"))
                return int.Parse(v) >= 1 && int.Parse(v) <= 12;
            return IsMonthYear(v);
        }

        /// <summary>A month of a year, MM/yyyy (or M/yyyy).</summary>
        private static bool IsMonthYear(string value)
        {
            Match m = Regex.Match(value == null ? "" : value.Trim(), @"^(\d{1,2})/(\d{4})$");
            if (!m.Success)
                return false;
            int month = int.Parse(m.Groups[1].Value);
            return month >= 1 && month <= 12 && IsYear(m.Groups[2].Value);
        }

        public static bool IsNumber(string value)
        {
            return value != null && double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }
    }
}

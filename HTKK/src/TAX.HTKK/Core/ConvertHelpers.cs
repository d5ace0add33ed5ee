using System;
using System.Collections.Generic;
using System.Globalization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>A cell type kept for a cell of a supplementary (KHBS) sheet.</summary>
    public class CellTypeInfo
    {
        public ICellType iCellType { get; set; }
    }

    /// <summary>
    /// Conversions of cell and XML values. Numbers are read with either "." or "," as decimal
    /// point; a value that does not convert gives the default.
    /// </summary>
    public static class ConvertHelpers
    {
        /// <summary>Cell types of the KHBS sheets by "sheet___row___col" (filled by GeneralFunctions.SaveAllCellTypeOfSheet).</summary>
        public static Dictionary<string, CellTypeInfo> _dicCellType_01_1_KHBS = new Dictionary<string, CellTypeInfo>();

        public static int ConvertToInt(this object value, int defaultValue)
        {
            if (value == null || value is DBNull)
                return defaultValue;
            if (value is int i)
                return i;
            string s = value.ToString().Trim();
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r))
                return r;
            if (TryDouble(s, out double d) && d >= int.MinValue && d <= int.MaxValue)
                return (int)Math.Truncate(d);
            return defaultValue;
        }

        public static int ConvertToInt(this object value)
        {
            return ConvertToInt(value, 0);
        }

        public static double ConvertToDouble(object value, double defaultValue)
        {
            if (value == null || value is DBNull)
                return defaultValue;
            if (value is double d)
                return d;
            if (value is IConvertible && !(value is string))
            {
                try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
                catch (Exception) { return defaultValue; }
            }
            return TryDouble(value.ToString(), out double r) ? r : defaultValue;
        }

        public static double ConvertToDouble(object value)
        {
            return ConvertToDouble(value, 0);
        }

        /// <summary>As ConvertToDouble, reading a text with thousands separators ("1.234.567" or "1,234,567") as a whole number.</summary>
        public static double ConvertToDouble1(object value)
        {
            if (value == null)
                return 0;
            string s = value.ToString().Trim();
            if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^-?\d{1,3}([.,]\d{3}){2,}$"))
                s = s.Replace(".", "").Replace(",", "");
            return ConvertToDouble(s, 0);
        }

        private static bool TryDouble(string s, out double result)
        {
            result = 0;
            if (string.IsNullOrWhiteSpace(s))
                return false;
            s = s.Trim();
            if (s.IndexOf(',') >= 0 && s.IndexOf('.') >= 0)
                s = s.LastIndexOf(',') > s.LastIndexOf('.') ? s.Replace(".", "").Replace(',', '.') : s.Replace(",", "");
            else if (s.IndexOf(',') >= 0)
                s = s.Replace(',', '.');
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        public static string ConvertToString(object value)
        {
            if (value == null || value is DBNull)
                return "";
            if (value is double d)
                return d.ToString(CultureInfo.InvariantCulture);
            return value.ToString();
        }

        public static string ToStringOrDefault(object value, string defaultValue)
        {
            return value == null ? defaultValue : value.ToString();
        }

        /// <summary>"1", "true", "True" are true; anything else false.</summary>
        public static bool ConvertToBool(object value)
        {
            if (value == null)
                return false;
            if (value is bool b)
                return b;
            string s = value.ToString().Trim();
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Reads a dd/MM/yyyy date; DateTime.MinValue when it is not one.</summary>
        public static DateTime ConvertToDateTime(object value)
        {
            return ConvertToDateTime(value, "dd/MM/yyyy");
        }

        public static DateTime ConvertToDateTime(object value, string format)
        {
            if (value is DateTime dt)
                return dt;
            string s = value == null ? "" : value.ToString().Trim();
            if (DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime r))
                return r;
            if (DateTime.TryParseExact(s, new[] { "d/M/yyyy", "dd/MM/yyyy", "yyyy-MM-dd", "dd/MM/yyyy HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out r))
                return r;
            return DateTime.MinValue;
        }

        public static string ConvertDateTimeToStr(DateTime value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static bool IsNulOrEmpty(object value)
        {
            return value == null || value.ToString().Trim() == "";
        }

        /// <summary>True when value is null, empty or equals emptyValue.</summary>
        public static bool IsNullOrEmpty(this object value, string emptyValue)
        {
            return value == null || value.ToString().Trim() == "" || value.ToString() == emptyValue;
        }

        /// <summary>A number written with the given decimal point ("." or ","); 0 when it is none.</summary>
        public static double ToNumber(object value, string decimalPoint)
        {
            if (value == null)
                return 0;
            string s = value.ToString().Trim();
            if (decimalPoint == ",")
                s = s.Replace(".", "").Replace(',', '.');
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double r) ? r : 0;
        }

        public static double ToNumber(object value)
        {
            return ToNumber(value, ".");
        }

        /// <summary>
        /// A value read from an imported sheet for a cell of the given control type: dates come
        /// back as dd/MM/yyyy, check boxes as 1/0, numbers and texts as their text.
        /// </summary>
        public static string GetValueImportExcel(SheetView sView, int iRow, int iCol, string controltype)
        {
            object value = sView.Cells[iRow, iCol].Value;
            string text = sView.Cells[iRow, iCol].Text.Trim();
            switch (controltype)
            {
                case "14":
                    if (value is DateTime d)
                        return d.ToString("dd/MM/yyyy");
                    if (value is double od)
                        return DateTime.FromOADate(od).ToString("dd/MM/yyyy");
                    return text;
                case "2":
                    return ConvertToBool(value) || text.ToUpper() == "X" ? "1" : "0";
                default:
                    return value == null ? text : (value is double v ? v.ToString(CultureInfo.InvariantCulture) : text);
            }
        }

        /// <summary>First day of quarter quy of year nam.</summary>
        public static DateTime GetNgayDauQuy(int quy, int nam)
        {
            return new DateTime(nam, (quy - 1) * 3 + 1, 1);
        }

        /// <summary>Last day of quarter quy of year nam.</summary>
        public static DateTime GetNgayCuoiQuy(int quy, int nam)
        {
            return GetNgayDauQuy(quy, nam).AddMonths(3).AddDays(-1);
        }
    }
}

// Stands in for the cell types of the FarPoint Spread grid control (FarPoint.Win.Spread.CellType):
// each turns a typed-in text into the cell value and a value into the text shown, and tells the grid
// which editor it needs.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    public interface ICellType
    {
        /// <summary>The text shown for a value.</summary>
        string Format(object value);
        /// <summary>The value kept for a typed-in text.</summary>
        object Parse(string text);
    }

    public class BaseCellType : ICellType
    {
        public virtual string Format(object value)
        {
            if (value == null) return "";
            if (value is IFormattable f && !(value is DateTime)) return f.ToString(null, CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
        public virtual object Parse(string text) => string.IsNullOrEmpty(text) ? null : text;

        /// <summary>The type's short name ("NumberCellType"), which callers compare against.</summary>
        public override string ToString() => GetType().Name;

        public virtual void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            using (var b = new SolidBrush(appearance.BackColor)) g.FillRectangle(b, r);
            TextRenderer.DrawText(g, Format(value), appearance.Font, r, appearance.ForeColor, TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>A cell shown through an Excel number format (FormatString); NumberFormat or DateTimeFormat tell its kind.</summary>
    public class GeneralCellType : BaseCellType
    {
        public string FormatString { get; set; } = "General";
        public NumberFormatInfo NumberFormat { get; set; }
        public DateTimeFormatInfo DateTimeFormat { get; set; }

        static readonly NPOI.SS.UserModel.DataFormatter Formatter = new NPOI.SS.UserModel.DataFormatter(CultureInfo.InvariantCulture);

        public override string Format(object value)
        {
            if (value != null && !(value is string) && NumberCellType.TryNumber(value, out double d))
            {
                if (FormatString != "General" && FormatString != "@")
                    try { return Formatter.FormatRawCellContents(d, -1, FormatString); } catch (Exception) { }
                return d.ToString(CultureInfo.InvariantCulture);
            }
            return base.Format(value);
        }

        public override object Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            if (FormatString == "@") return text;
            if (DateTimeFormat != null && DateTime.TryParse(text, DateTimeFormat, DateTimeStyles.None, out DateTime dt)) return dt;
            string t = NumberFormat != null ? text.Replace(NumberFormat.NumberGroupSeparator, "") : text;
            if (double.TryParse(t, NumberStyles.Float, NumberFormat ?? CultureInfo.InvariantCulture.NumberFormat, out double d)) return d;
            return text;
        }
    }

    public class TextCellType : BaseCellType
    {
        public int MaxLength { get; set; } = 255;
        public bool Multiline { get; set; }
        public bool WordWrap { get; set; }
        public bool ReadOnly { get; set; }
        public ScrollBars ScrollBars { get; set; }
        public override string Format(object value) => value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
    }

    public class NumberCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; } = 2;
        public string DecimalSeparator { get; set; } = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        public string Separator { get; set; } = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
        public bool ShowSeparator { get; set; }
        public double MaximumValue { get; set; } = 99999999999999;
        public double MinimumValue { get; set; } = -99999999999999;
        public NegativeFormat NegativeFormat { get; set; }

        protected NumberFormatInfo Nfi()
        {
            var nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            nfi.NumberDecimalSeparator = string.IsNullOrEmpty(DecimalSeparator) ? "." : DecimalSeparator;
            nfi.NumberGroupSeparator = Separator ?? "";
            nfi.NumberDecimalDigits = DecimalPlaces;
            return nfi;
        }

        public override string Format(object value)
        {
            if (value == null || value is string s && s.Length == 0) return "";
            if (!TryNumber(value, out double d)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            string text = Math.Abs(d).ToString((ShowSeparator ? "N" : "F") + DecimalPlaces, Nfi());
            if (d < 0 && Math.Round(Math.Abs(d), DecimalPlaces) != 0)
                text = "-" + text;
            return text;
        }

        public override object Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            string t = text.Trim();
            if (!string.IsNullOrEmpty(Separator)) t = t.Replace(Separator, "");
            if (double.TryParse(t, NumberStyles.Float, Nfi(), out double d))
                return Math.Round(d, DecimalPlaces, MidpointRounding.AwayFromZero);
            return null;
        }

        internal static bool TryNumber(object value, out double d)
        {
            d = 0;
            if (value is string s)
                return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    || double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
            if (value is IConvertible c && !(value is DateTime) && !(value is bool))
            {
                try { d = c.ToDouble(CultureInfo.InvariantCulture); return true; } catch { return false; }
            }
            return false;
        }
    }

    public class CurrencyCellType : NumberCellType
    {
        public bool ShowCurrencySymbol { get; set; }
        public override object Parse(string text)
        {
            object v = base.Parse(text);
            return v == null ? null : (object)Convert.ToDecimal(v);
        }
    }

    /// <summary>A text cell whose typed input fills a mask: 0 and 9 take a digit, L a letter, A a letter or digit; other characters stand as written.</summary>
    public class MaskCellType : BaseCellType
    {
        public string Mask { get; set; } = "";
        public char MaskChar { get; set; } = '_';

        /// <summary>A text of nothing but placeholders and the mask's own characters ("../../....") is empty.</summary>
        public override object Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            foreach (char c in text)
                if (c != MaskChar && !char.IsWhiteSpace(c) && ((Mask ?? "").IndexOf(c) < 0 || "09LA".IndexOf(c) >= 0)) return text;
            return null;
        }

        /// <summary>What the user typed, put into the mask's places in turn ("01022024" in "00/00/0000" gives "01/02/2024").</summary>
        internal string Fill(string typed)
        {
            if (string.IsNullOrEmpty(typed) || string.IsNullOrEmpty(Mask)) return typed;
            var sb = new System.Text.StringBuilder();
            int i = 0, filled = 0;
            foreach (char m in Mask)
            {
                if ("09LA".IndexOf(m) < 0) { sb.Append(m); if (i < typed.Length && typed[i] == m) i++; continue; }
                while (i < typed.Length && !Fits(m, typed[i])) i++;
                if (i >= typed.Length) break;
                sb.Append(typed[i++]);
                filled = sb.Length;
            }
            return sb.ToString(0, filled);
        }

        static bool Fits(char place, char c)
            => place == '0' || place == '9' ? char.IsDigit(c) : place == 'L' ? char.IsLetter(c) : char.IsLetterOrDigit(c);
    }

    public class DateTimeCellType : BaseCellType
    {
        public DateTimeFormat DateTimeFormat { get; set; } = DateTimeFormat.ShortDate;
        public string UserDefinedFormat { get; set; } = "dd/MM/yyyy";
        string Pattern => DateTimeFormat == DateTimeFormat.UserDefined ? UserDefinedFormat
            : DateTimeFormat == DateTimeFormat.LongDate ? "dd MMMM yyyy" : "dd/MM/yyyy";
        public override string Format(object value)
        {
            if (value is DateTime d) return d.ToString(Pattern, CultureInfo.InvariantCulture);
            if (value is double serial) return DateTime.FromOADate(serial).ToString(Pattern, CultureInfo.InvariantCulture);
            return base.Format(value);
        }
        public override object Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            if (DateTime.TryParseExact(text, Pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)) return d;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) return d;
            return null;
        }
    }

    public enum DateTimeFormat { ShortDate, LongDate, ShortDateWithTime, TimeOnly, UserDefined }

    public class CheckBoxCellType : BaseCellType
    {
        public override string Format(object value) => IsChecked(value) ? "True" : "False";
        public override object Parse(string text) => IsChecked(text);
        internal static bool IsChecked(object value)
        {
            if (value == null) return false;
            if (value is bool b) return b;
            string s = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }

    public class ButtonCellType : BaseCellType
    {
        public string Text { get; set; } = "";
        public bool TwoState { get; set; }
        public int ShadowSize { get; set; }
        public Color TextColor { get; set; }
        public override string Format(object value) => value == null ? Text : base.Format(value);
    }

    /// <summary>A drop-down list of Items (ItemData: the code of each); the value is the text picked.</summary>
    public class ComboBoxCellType : BaseCellType
    {
        public string[] Items { get; set; } = new string[0];
        public string[] ItemData { get; set; } = new string[0];
        public bool Editable { get; set; }
        public int MaxDrop { get; set; } = 8;
        public int ListWidth { get; set; }
    }
}

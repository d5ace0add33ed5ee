using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>Keys of the indicator maps, catalogue lists and combo cells.</summary>
    public static class Functions
    {
        public const string KEY_SEPARATOR = "___";

        /// <summary>Two parts of a key ("table path" and "code") joined by "___".</summary>
        public static string FomartKey(string first, string second)
        {
            return (first ?? "") + KEY_SEPARATOR + (second ?? "");
        }

        public static string FormatKey(List<string> parts, string separator)
        {
            return string.Join(separator, parts);
        }

        /// <summary>The parts of a key made by FomartKey/FormatKey.</summary>
        public static string[] DeserializeKey(string key)
        {
            return (key ?? "").Split(new[] { KEY_SEPARATOR }, StringSplitOptions.None);
        }

        /// <summary>A catalogue of INTERFACE_INI (&lt;Item Value="code###name"/&gt;) as the name shown -> its code.</summary>
        public static Dictionary<string, string> getDictionary(string file)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string path = HTKKConfig.INTERFACE_INI + "\\" + file;
            if (!File.Exists(path))
                return dic;
            foreach (XmlNode node in new Entity.HTKKCMCXML(path).XDocument.GetElementsByTagName("Item"))
            {
                string[] parts = (node.Attributes["Value"]?.Value ?? "").Split(new[] { "###" }, StringSplitOptions.None);
                if (parts.Length > 1 && !dic.ContainsKey(parts[1]))
                    dic.Add(parts[1], parts[0]);
            }
            return dic;
        }

        /// <summary>A drop-down list of the values in a cell (1-based); editable lets the user type other text.</summary>
        public static void InsertCombobox(SheetView sView, int iRow, int iCol, Dictionary<string, string> items, bool editable)
        {
            if (iRow < 1 || iCol < 1 || items == null)
                return;
            ComboBoxCellType cellType = new ComboBoxCellType();
            cellType.Items = items.Values.ToArray();
            cellType.ItemData = items.Keys.ToArray();
            cellType.Editable = editable;
            cellType.MaxDrop = 10;
            sView.Cells[iRow - 1, iCol - 1].CellType = cellType;
        }

        /// <summary>Vietnamese text without its tone marks and with đ as d ("Thuế đất" gives "Thue dat").</summary>
        public static string RemoveUnikey(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            string d = text.Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();
            foreach (char c in d)
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }
    }

    /// <summary>The limits a template cell sets (Validate): a value passes when the limit is empty.</summary>
    public static class ValidateBase
    {
        /// <summary>The value is greater than the limit.</summary>
        public static bool ValidateLonHon(string value, string limit)
        {
            if (string.IsNullOrWhiteSpace(limit) || string.IsNullOrWhiteSpace(value))
                return true;
            return ConvertHelpers.ConvertToDouble(value) > ConvertHelpers.ConvertToDouble(limit);
        }

        /// <summary>The value is at least the limit.</summary>
        public static bool ValidateMinValue(string value, string limit)
        {
            if (string.IsNullOrWhiteSpace(limit) || string.IsNullOrWhiteSpace(value))
                return true;
            return ConvertHelpers.ConvertToDouble(value) >= ConvertHelpers.ConvertToDouble(limit);
        }

        /// <summary>The text is at most limit characters long.</summary>
        public static bool ValidateMaxLen(string value, string limit)
        {
            if (string.IsNullOrWhiteSpace(limit))
                return true;
            return (value ?? "").Length <= ConvertHelpers.ConvertToInt(limit, int.MaxValue);
        }

        /// <summary>
        /// A tax code: 10 digits, or 10 digits, "-" and a 3-digit branch number; the 10th digit
        /// checks the first nine (weights 31 29 23 19 17 13 7 5 3, 10 - sum mod 11).
        /// </summary>
        public static bool CheckMaSoThue(string mst)
        {
            mst = (mst ?? "").Trim();
            if (mst.Length == 14 && mst[10] == '-')
                mst = mst.Substring(0, 10) + mst.Substring(11);
            if ((mst.Length != 10 && mst.Length != 13) || !mst.All(char.IsDigit))
                return false;
            int[] w = { 31, 29, 23, 19, 17, 13, 7, 5, 3 };
            int sum = 0;
            for (int i = 0; i < 9; i++)
                sum += (mst[i] - '0') * w[i];
            return 10 - sum % 11 == mst[9] - '0';
        }
    }

    /// <summary>Reads a property of an object by name.</summary>
    public static class HTKKProperty
    {
        public static object GetPropertyValue(object obj, string name)
        {
            PropertyInfo p = obj?.GetType().GetProperty(name);
            return p == null ? "" : (p.GetValue(obj, null) ?? "");
        }
    }

    /// <summary>The window messages the program sends.</summary>
    public static class NativeMethod
    {
        /// <summary>Stops (wParam 0) and resumes (wParam 1) the redrawing of a window.</summary>
        public const int WM_SETREDRAW = 0x000B;
    }

    /// <summary>A combo box item: the text shown and its value.</summary>
    public class ComboItem<TText, TValue>
    {
        public TText Text { get; set; }
        public TValue Value { get; set; }

        public ComboItem(TText text, TValue value)
        {
            Text = text;
            Value = value;
        }

        public override string ToString()
        {
            return Text == null ? "" : Text.ToString();
        }
    }
}

namespace TAX.HTKK.Business
{
    /// <summary>Opens the program's help (a compiled help file) at a topic.</summary>
    public static class HelpUtil
    {
        public static string HelpPath = "HTKK.chm";
        public static string HtmFolder = "";

        public static void Show(Control parent, string helpContextID)
        {
            try
            {
                if (string.IsNullOrEmpty(helpContextID))
                    Help.ShowHelp(parent, HelpPath);
                else
                    Help.ShowHelp(parent, HelpPath, HelpNavigator.TopicId, helpContextID);
            }
            catch (Exception ex)
            {
                TAX.HTKK.Utilities.Core.HTKKFile.Log("HelpUtil.Show", ex);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using HTKK;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// Shared rules of the declaration screens: cell ids, list and text helpers, period dates,
    /// catalogue and template file names, and the grid work several screens share.
    /// </summary>
    public static partial class GeneralFunctions
    {
        /// <summary>Combo lists already built, by list key (control type + column, or column).</summary>
        public static Dictionary<string, Dictionary<string, string>> dicDms = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>Flags shared between the grid handlers ("key_action", "QuocTich" ...).</summary>
        public static Dictionary<string, string> dicVar = new Dictionary<string, string>();
        /// <summary>The last command key the declaration window received.</summary>
        public static Keys KEY_PRESS;

        #region Cells, lists and texts

        /// <summary>"P_53" as 0-based {column, row}: {15, 52}.</summary>
        public static int[] ArrayCellId(string cellId)
        {
            string[] parts = cellId.Split('_');
            return new int[] { HTKKFile.ColumnLettersToIndex(parts[0]) - 1, ConvertHelpers.ConvertToInt(parts[1], 0) - 1 };
        }

        public static bool IsNumeric(object value)
        {
            return value != null && double.TryParse(value.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        public static string ListToString(List<string> list, string separator)
        {
            return list == null ? "" : string.Join(separator, list);
        }

        /// <summary>Splits on a text separator, keeping empty parts ("a######b" by "###" gives a, "", b).</summary>
        public static List<string> SplitString2(string text, string separator)
        {
            return (text ?? "").Split(new[] { separator }, StringSplitOptions.None).ToList();
        }

        /// <summary>Splits on a text separator, dropping empty parts.</summary>
        public static List<string> SplitString(string text, string separator)
        {
            return (text ?? "").Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>"code" and "name" joined as "code - name"; an empty part is left out.</summary>
        public static string FormatKey2(string first, string second, string separator)
        {
            if (string.IsNullOrEmpty(first)) return second ?? "";
            if (string.IsNullOrEmpty(second)) return first;
            return first + separator + second;
        }

        /// <summary>The text after a prefix ("P - AK04" without "P - " is "AK04"); the text itself when it does not start with it.</summary>
        public static string ReplaceFromStart(string text, string prefix)
        {
            if (text != null && !string.IsNullOrEmpty(prefix) && text.StartsWith(prefix))
                return text.Substring(prefix.Length);
            return text;
        }

        /// <summary>True when every value of the list is empty.</summary>
        public static bool CheckInListEmpty(List<string> values)
        {
            return values == null || values.All(v => string.IsNullOrWhiteSpace(v));
        }

        /// <summary>A date written without slashes ("ddMMyyyy", or a DateTime text) as dd/MM/yyyy.</summary>
        public static string FormartDateStr(string value)
        {
            value = (value ?? "").Trim();
            if (value.Length == 8 && value.All(char.IsDigit))
                return value.Substring(0, 2) + "/" + value.Substring(2, 2) + "/" + value.Substring(4);
            string d = HTKKFormater.toDateDDMMYYYY(value, false);
            return d == "" ? value : d;
        }

        /// <summary>The positions that are in both lists.</summary>
        public static List<int> GetValuesExistsCompare(List<int> first, List<int> second)
        {
            return first.Intersect(second).ToList();
        }

        #endregion

        #region Validate limits

        public static int getMaxLen(string maxLen)
        {
            return ConvertHelpers.ConvertToInt(maxLen, int.MaxValue);
        }

        public static double getMaxNumber(string maxValue)
        {
            return ConvertHelpers.ConvertToDouble(maxValue, double.MaxValue);
        }

        public static double getMinNumber(string minValue)
        {
            return ConvertHelpers.ConvertToDouble(minValue, double.MinValue);
        }

        #endregion

        #region Period dates

        /// <summary>First day of quarter quy of the fiscal year nam that starts on day ngay of month thang.</summary>
        public static DateTime GetNgayDauQuy(int quy, int nam, int ngay = 1, int thang = 1)
        {
            return new DateTime(nam, Math.Max(1, thang), Math.Max(1, ngay)).AddMonths(3 * (quy - 1));
        }

        /// <summary>Last day of that quarter.</summary>
        public static DateTime GetNgayCuoiQuy(int quy, int nam, int ngay = 1, int thang = 1)
        {
            return GetNgayDauQuy(quy, nam, ngay, thang).AddMonths(3).AddDays(-1);
        }

        public static int QuarterToFirstMonth(int quy)
        {
            return (quy - 1) * 3 + 1;
        }

        public static int QuarterToLastMonth(int quy)
        {
            return quy * 3;
        }

        /// <summary>Last day of the fiscal year that starts on day ngay of month thang of year nam.</summary>
        public static DateTime NgayCuoiNamTaiChinh(int nam, int ngay, int thang)
        {
            return new DateTime(nam, Math.Max(1, thang), Math.Max(1, ngay)).AddYears(1).AddDays(-1);
        }

        /// <summary>
        /// The fiscal quarter and fiscal year a calendar month (1-12) of year falls in, for a
        /// fiscal year starting on "MM/dd" (empty: January): {quarter, year}.
        /// </summary>
        public static List<string> GetQuyByNamTC(int month, int year, string ngayBatDauNamTaiChinh)
        {
            int startMonth = 1;
            string[] parts = (ngayBatDauNamTaiChinh ?? "").Split('/');
            if (parts.Length >= 1 && ConvertHelpers.ConvertToInt(parts[0], 0) >= 1 && ConvertHelpers.ConvertToInt(parts[0], 0) <= 12)
                startMonth = ConvertHelpers.ConvertToInt(parts[0], 1);
            int offset = (month - startMonth + 12) % 12;
            int fiscalYear = month >= startMonth ? year : year - 1;
            return new List<string> { (offset / 3 + 1).ToString(), fiscalYear.ToString() };
        }

        /// <summary>First day of the declared period: TuNgay, or the day, month, quarter or year chosen.</summary>
        public static DateTime GetNgayDauKyKeKhai(HTKKCMCTTinChungInfo tTinChung, HTKKPeriodInfo period)
        {
            DateTime d = ConvertHelpers.ConvertToDateTime(period.TuNgay);
            if (d != DateTime.MinValue)
                return d;
            int nam = ConvertHelpers.ConvertToInt(period.Nam, DateTime.Today.Year);
            switch (period.KieuKy)
            {
                case "D":
                    d = ConvertHelpers.ConvertToDateTime(period.Ngay + "/" + period.Thang + "/" + period.Nam);
                    return d == DateTime.MinValue ? new DateTime(nam, 1, 1) : d;
                case "M":
                    return new DateTime(nam, Math.Max(1, ConvertHelpers.ConvertToInt(period.Thang, 1)), 1);
                case "Q":
                    return GetNgayDauQuy(ConvertHelpers.ConvertToInt(period.Quy, 1), nam);
                default:
                    return new DateTime(nam, 1, 1);
            }
        }

        /// <summary>Last day of the declared period: DenNgay, or the end of the day, month, quarter or year chosen.</summary>
        public static DateTime GetNgayCuoiKyKeKhai(HTKKCMCTTinChungInfo tTinChung, HTKKPeriodInfo period)
        {
            DateTime d = ConvertHelpers.ConvertToDateTime(period.DenNgay);
            if (d != DateTime.MinValue)
                return d;
            DateTime first = GetNgayDauKyKeKhai(tTinChung, period);
            switch (period.KieuKy)
            {
                case "D":
                    return first;
                case "M":
                    return first.AddMonths(1).AddDays(-1);
                case "Q":
                    return first.AddMonths(3).AddDays(-1);
                default:
                    return first.AddYears(1).AddDays(-1);
            }
        }

        /// <summary>
        /// The filing deadline: the 20th of the next month for a monthly declaration, the last
        /// day of the month after a quarter, the last day of the third month after a year (90
        /// days rule), the 10th day after a declaration per occurrence.
        /// </summary>
        public static DateTime GetHanNopToKhai(HTKKPeriodInfo period, HTKKHeaderInfo header)
        {
            DateTime end = GetNgayCuoiKyKeKhai(WinSettings.TTinChung, period);
            switch (period.KieuKy)
            {
                case "M":
                    return new DateTime(end.Year, end.Month, 1).AddMonths(1).AddDays(19);
                case "Q":
                    return new DateTime(end.Year, end.Month, 1).AddMonths(2).AddDays(-1);
                case "Y":
                    return new DateTime(end.Year, end.Month, 1).AddMonths(4).AddDays(-1);
                default:
                    return end.AddDays(10);
            }
        }

        /// <summary>Days from the filing deadline to the supplementary declaration's date (NgayLapKHBS, else today); 0 when not late.</summary>
        public static int SoNgayNopCham(HTKKPeriodInfo period, HTKKHeaderInfo header)
        {
            DateTime han = GetHanNopToKhai(period, header);
            DateTime ngayLap = ConvertHelpers.ConvertToDateTime(period.NgayLapKHBS);
            if (ngayLap == DateTime.MinValue)
                ngayLap = DateTime.Today;
            return Math.Max(0, (ngayLap.Date - han.Date).Days);
        }

        private static readonly (DateTime from, DateTime to, string so)[] NghiQuyetGiamThue =
        {
            (new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), "142/2024/QH15"),
            (new DateTime(2025, 1, 1), new DateTime(2025, 6, 30), "174/2024/QH15"),
            (new DateTime(2025, 7, 1), new DateTime(2026, 12, 31), "204/2025/QH15"),
        };

        /// <summary>The VAT reduction title for a period: the resolutions in force during it (as the monthly and quarterly titles of the print).</summary>
        public static string GetTextByDateRange(DateTime from, DateTime to)
        {
            List<string> so = NghiQuyetGiamThue.Where(n => n.from <= to && n.to >= from).Select(n => n.so).ToList();
            if (so.Count == 0)
                return "";
            return "GIẢM THUẾ GIÁ TRỊ GIA TĂNG THEO NGHỊ QUYẾT SỐ " + string.Join(" VÀ NGHỊ QUYẾT SỐ ", so);
        }

        #endregion

        #region Files and menu versions

        /// <summary>
        /// A sheet file of a declaration version: dir\name_&lt;version digits&gt;.ext, the sheet
        /// template (INTERFACE_TEMPLATES\Xml\01_TEST_201.xml) or a saved period file
        /// (DATAFILES\&lt;mst&gt;\05_1_QTT_TNCN_2024_012024_122024_242.xml). The export skeleton
        /// name_xml_&lt;digits&gt;.xml is another file.
        /// </summary>
        public static string GetXMLFileName(string dir, string name, string version, string ext)
        {
            string file = name + "_" + (version ?? "").Replace(".", "") + "." + ext;
            if (string.IsNullOrEmpty(dir))
                return file;
            return dir.EndsWith("\\") || dir.EndsWith("/") ? dir + file : dir + "\\" + file;
        }

        /// <summary>
        /// The catalogue files in force on a date: the menu entry "100_7" of Menu.xml (the
        /// catalogues, as WinSpreadProcess.GetCatalogueFileNameNew reads it) has a Validity per
        /// catalogue version (StartDate, EndDate dd/MM/yyyy); the Sheets of the one holding the
        /// date name the files, INTERFACE_INI\&lt;DataFile&gt;.xml: [0] the general catalogue,
        /// [1] the excise one.
        /// </summary>
        public static List<string> GetCatalogueFileName(DateTime date)
        {
            List<string> files = new List<string>();
            if (!File.Exists("Menu.xml"))
                return files;
            XmlDocument doc = new HTKKCMCXML("Menu.xml").XDocument;
            foreach (XmlNode validity in doc.SelectNodes("/Root/Menu[@ID='100_7']/*"))
            {
                DateTime start = getDateEffectByAttributes(validity, "StartDate");
                DateTime end = validity.Attributes?["EndDate"] == null || validity.Attributes["EndDate"].Value == "" ? DateTime.MaxValue : getDateEffectByAttributes(validity, "EndDate");
                if (date < start || date > end)
                    continue;
                foreach (XmlNode sheet in validity.ChildNodes)
                    if (sheet.Attributes?["DataFile"] != null)
                        files.Add(HTKKConfig.INTERFACE_INI + "\\" + sheet.Attributes["DataFile"].Value + ".xml");
                break;
            }
            return files;
        }

        /// <summary>The versions of a declaration: the Menu nodes of the menu XML with menuNode's ID.</summary>
        private static List<XmlNode> Versions(XmlNode menuNode)
        {
            if (menuNode?.Attributes?["ID"] == null || menuNode.OwnerDocument == null)
                return new List<XmlNode>();
            string id = menuNode.Attributes["ID"].Value;
            return menuNode.OwnerDocument.SelectNodes("//Menu").Cast<XmlNode>().Where(n => n.Attributes?["ID"]?.Value == id).ToList();
        }

        /// <summary>
        /// The version of the declaration (same menu ID) whose Validity StartDate..EndDate holds
        /// the period's first day becomes the menu node. True when the version changed.
        /// </summary>
        public static bool checkVersionDateEffect(ref XmlNode currentNode, HTKKPeriodInfo period, XmlNode menuNode)
        {
            DateTime day = GetNgayDauKyKeKhai(WinSettings.TTinChung, period);
            foreach (XmlNode node in Versions(menuNode))
            {
                XmlNode validity = node.SelectSingleNode("Validity") ?? node;
                DateTime start = getDateEffectByAttributes(validity, "StartDate");
                DateTime end = validity.Attributes?["EndDate"] == null || validity.Attributes["EndDate"].Value == "" ? DateTime.MaxValue : getDateEffectByAttributes(validity, "EndDate");
                if (day >= start && day <= end)
                {
                    bool changed = currentNode == null || currentNode.Attributes["VersionXML"]?.Value != node.Attributes["VersionXML"]?.Value;
                    currentNode = node;
                    return changed;
                }
            }
            return false;
        }

        /// <summary>The version of the declaration with the given VersionXML becomes the menu node; false when there is none.</summary>
        public static bool checkVersionEffectByVerXml(ref XmlNode currentNode, XmlNode menuNode, string versionXml)
        {
            foreach (XmlNode node in Versions(menuNode))
                if (node.Attributes?["VersionXML"] != null && node.Attributes["VersionXML"].Value.Replace(".", "") == (versionXml ?? "").Replace(".", ""))
                {
                    currentNode = node;
                    return true;
                }
            return false;
        }

        /// <summary>The start (or other date attribute) of a menu node's validity, dd/MM/yyyy (MinValue when absent).</summary>
        public static DateTime getDateEffectByAttributes(XmlNode node, string attribute)
        {
            XmlNode source = node?.Attributes?[attribute] != null ? node : node?.SelectSingleNode("Validity");
            return source?.Attributes?[attribute] == null ? DateTime.MinValue : ConvertHelpers.ConvertToDateTime(source.Attributes[attribute].Value);
        }

        /// <summary>The Value of cell cellId (CellID) in a saved sheet file; "" when none.</summary>
        public static string GetValueInXml(string file, string cellId)
        {
            if (!File.Exists(file))
                return "";
            return HTKKFile.GetValueByAttributes(file, "//Cell[@CellID='" + cellId.Replace("'", "") + "']");
        }

        /// <summary>The taxpayer's general information (DATAFILES\&lt;mst&gt;\Header.xml); with copyAgent the agent's too.</summary>
        public static HTKKCMCTTinChungInfo GetHeaderInfo(string mst, bool copyAgent)
        {
            HTKKHeaderInfo header = new HTKKHeaderInfo();
            TAX.HTKK.Utilities.Implement.HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref header, mst);
            HTKKCMCTTinChungInfo info = new HTKKCMCTTinChungInfo();
            foreach (var p in typeof(HTKKCMCTTinChungInfo).GetProperties())
            {
                var h = typeof(HTKKHeaderInfo).GetProperty(p.Name);
                if (h == null || (!copyAgent && p.Name.IndexOf("DLyThue", StringComparison.OrdinalIgnoreCase) >= 0))
                    continue;
                p.SetValue(info, h.GetValue(header, null) ?? "", null);
            }
            return info;
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Implement
{
    /// <summary>The taxpayer and search services of the program.</summary>
    public static class HTKKFactory
    {
        public static HTKKHeader GetInstanceHTKKHeader()
        {
            return new HTKKHeader();
        }

        public static HTKKTraCuu GetInstanceHTKKTraCuu()
        {
            return new HTKKTraCuu();
        }
    }

    /// <summary>The taxpayer's information, kept as the header sheet DATAFILES\&lt;mst&gt;\Header.xml.</summary>
    public class HTKKHeader
    {
        /// <summary>
        /// Fills info from Header.xml: each Cell whose Path (or its last part) names a property of
        /// HTKKHeaderInfo gives that property its Value. mst is always set.
        /// </summary>
        public void SetPropertyHeader(ref HTKKHeaderInfo info, string mst)
        {
            if (info == null)
                info = new HTKKHeaderInfo();
            info.mst = mst ?? "";
            string file = HTKKConfig.DATAFILES + "\\" + mst + "\\Header.xml";
            if (!File.Exists(file))
                return;
            XmlDocument doc = new HTKKCMCXML(file).XDocument;
            foreach (XmlNode cell in doc.SelectNodes("//Cell[@Path]"))
            {
                string path = cell.Attributes["Path"].Value;
                string name = path.Substring(path.LastIndexOf('/') + 1);
                PropertyInfo p = typeof(HTKKHeaderInfo).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p != null && p.Name != "mst" && p.PropertyType == typeof(string))
                    p.SetValue(info, cell.Attributes["Value"] == null ? "" : cell.Attributes["Value"].Value, null);
            }
        }
    }

    /// <summary>The search of saved declarations (frmTraCuuToKhai).</summary>
    public class HTKKTraCuu
    {
        /// <summary>
        /// The tax kinds: each top menu entry (no ParentID) as ID -> "Caption$id$id...", the ids
        /// being the declarations under it.
        /// </summary>
        public Dictionary<string, string> GetDicSacThue(XmlNodeList menus)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            List<XmlNode> all = menus.Cast<XmlNode>().ToList();
            foreach (XmlNode m in all.Where(m => Attr(m, "ParentID") == "" && Attr(m, "ID") != ""))
            {
                string id = Attr(m, "ID");
                string children = string.Join("", all.Where(c => Attr(c, "ParentID") == id).Select(c => "$" + Attr(c, "ID")));
                if (!dic.ContainsKey(id))
                    dic.Add(id, Attr(m, "Caption") + children);
            }
            return dic;
        }

        /// <summary>The declaration types the search knows: /Root/Map nodes, each attribute setting the property of that name; keyed by ID.</summary>
        public Dictionary<string, HTKKTraCuuInfo> GetDictDataByMapFileXml(string file)
        {
            Dictionary<string, HTKKTraCuuInfo> dic = new Dictionary<string, HTKKTraCuuInfo>();
            if (!File.Exists(file))
                return dic;
            foreach (XmlNode node in new HTKKCMCXML(file).XDocument.SelectNodes("/Root/Map"))
            {
                HTKKTraCuuInfo info = new HTKKTraCuuInfo();
                SetProperties(info, node);
                if (info.ID != "" && !dic.ContainsKey(info.ID))
                    dic.Add(info.ID, info);
            }
            return dic;
        }

        /// <summary>
        /// The saved files of the declaration types: a file belongs to a type when its name,
        /// without a "bsN_" (supplementary N) prefix, starts with the type's DataFile and "_".
        /// The rest of the name gives the period; the root attributes of the file the rest.
        /// </summary>
        public List<HTKKTraCuuInfo> GetListDataSelect(DataTable files, Dictionary<string, HTKKTraCuuInfo> types)
        {
            List<HTKKTraCuuInfo> list = new List<HTKKTraCuuInfo>();
            foreach (DataRow row in files.Rows)
            {
                string fileName = row["FileName"].ToString();
                string name = Path.GetFileNameWithoutExtension(fileName);
                Match bs = Regex.Match(name, @"^bs(\d+)_");
                string lan = bs.Success ? bs.Groups[1].Value : "";
                if (bs.Success)
                    name = name.Substring(bs.Length);
                foreach (HTKKTraCuuInfo type in types.Values)
                {
                    if (type.DataFile == "" || !name.StartsWith(type.DataFile + "_", StringComparison.OrdinalIgnoreCase))
                        continue;
                    HTKKTraCuuInfo info = type.Copy();
                    info.FileName = fileName;
                    info.Lan = lan;
                    info.LoaiTK = bs.Success ? "B" : "C";
                    ReadPeriod(info, name.Substring(type.DataFile.Length + 1));
                    try
                    {
                        XmlNode root = new HTKKCMCXML(row["FullName"].ToString()).XDocument.DocumentElement;
                        if (root != null)
                            SetProperties(info, root);
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log("GetListDataSelect", ex);
                    }
                    list.Add(info);
                    break;
                }
            }
            return list;
        }

        /// <summary>
        /// The period in a data file name's tail: "MMyyyy" a month, "Q0qyyyy" a quarter, "yyyy" a
        /// year, "ddMMyyyy" a day; the last part is the XML version digits.
        /// </summary>
        private static void ReadPeriod(HTKKTraCuuInfo info, string tail)
        {
            string[] parts = tail.Split('_');
            if (parts.Length > 1 && info.VersionXML == "")
                info.VersionXML = parts[parts.Length - 1];
            foreach (string p in parts.Take(Math.Max(1, parts.Length - 1)))
            {
                Match q = Regex.Match(p, @"^Q0?([1-4])(\d{4})$");
                if (q.Success)
                {
                    info.KieuKy = "Q"; info.Quy = q.Groups[1].Value; info.Year = q.Groups[2].Value;
                    DateTime first = new DateTime(int.Parse(info.Year), (int.Parse(info.Quy) - 1) * 3 + 1, 1);
                    info.KyTinhThueShow = "Quý " + info.Quy + "/" + info.Year;
                    info.KyKeKhai = info.Quy + "/" + info.Year;
                    info.ListDateNumber.Add(ToNumber(first));
                    return;
                }
                if (Regex.IsMatch(p, @"^\d{8}$"))
                {
                    info.KieuKy = "D"; info.Ngay = p.Substring(0, 2); info.Thang = p.Substring(2, 2); info.Year = p.Substring(4);
                    info.KyTinhThueShow = info.KyKeKhai = info.Ngay + "/" + info.Thang + "/" + info.Year;
                    info.ListDateNumber.Add(HTKKFormater.FormatStringToDateNumberBegin(info.KyKeKhai));
                    return;
                }
                if (Regex.IsMatch(p, @"^\d{6}$"))
                {
                    info.KieuKy = "M"; info.Thang = p.Substring(0, 2); info.Year = p.Substring(2);
                    info.KyTinhThueShow = info.KyKeKhai = info.Thang + "/" + info.Year;
                    info.ListDateNumber.Add(HTKKFormater.FormatStringToDateNumberBegin(info.KyKeKhai));
                    return;
                }
                if (Regex.IsMatch(p, @"^\d{4}$"))
                {
                    info.KieuKy = "Y"; info.Year = p;
                    info.KyTinhThueShow = info.KyKeKhai = p;
                    info.ListDateNumber.Add(HTKKFormater.FormatStringToDateNumberBegin(p));
                    return;
                }
            }
        }

        private static int ToNumber(DateTime d)
        {
            return d.Year * 10000 + d.Month * 100 + d.Day;
        }

        /// <summary>The rows of the result grid, one column per shown property.</summary>
        public DataTable GetDataTable(List<HTKKTraCuuInfo> list)
        {
            string[] columns = { "STT", "CheckValue", "ID", "FileName", "VersionAPP", "VersionXML", "Caption", "LoaiTK", "KyTinhThueShow", "Lan", "ThueKhauTru", "ThuePhaiNop", "DataFile" };
            DataTable table = new DataTable();
            foreach (string c in columns)
                table.Columns.Add(c, typeof(string));
            foreach (HTKKTraCuuInfo info in list)
                table.Rows.Add(columns.Select(c => typeof(HTKKTraCuuInfo).GetProperty(c).GetValue(info, null) ?? "").ToArray());
            return table;
        }

        private static void SetProperties(HTKKTraCuuInfo info, XmlNode node)
        {
            foreach (XmlAttribute a in node.Attributes)
            {
                PropertyInfo p = typeof(HTKKTraCuuInfo).GetProperty(a.Name);
                if (p == null)
                    continue;
                if (p.PropertyType == typeof(string))
                    p.SetValue(info, a.Value, null);
                else if (p.PropertyType == typeof(int))
                    p.SetValue(info, ConvertHelpers.ConvertToInt(a.Value, 0), null);
            }
        }

        private static string Attr(XmlNode n, string name)
        {
            return n.Attributes?[name] == null ? "" : n.Attributes[name].Value;
        }
    }
}

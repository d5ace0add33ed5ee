/*
 * Corrects fields in saved XML data files and finds the files and menu settings that drive those
 * corrections. The ConvertData methods each load one file and select the /Sections/Section nodes
 * whose Path appears in the configured TablePath. They map configured column Paths to positions
 * among the section's RowInfo children, then rewrite each RowData, whose text holds fields joined
 * by "###". Every method that loads a file overwrites it, as indented UTF-8, only when its change
 * flag is set. GetInfoInMenu reads menu.xml for a menu code and yields the version and data-file
 * name that GetAllPathDatafile needs to list matching files. Every method catches its own
 * exceptions and logs them with HTKKFile.Log instead of passing them on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Collections;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO.Compression;
using Ionic.Zip;

namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// Sets each row's ChiCuc code from the CapCuc code in the same row, and fills the matching
        /// TenCQTCapChiCuc name. The file is changed in place and written back only if at least one
        /// row's ChiCuc code was different.
        /// </summary>
        public static void ConvertDataCQTChiCucTuCQTCapCucCungDong(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                // A missing config attribute becomes an empty string, which then matches only a
                // RowInfo cell whose Path attribute is itself empty.
                string tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                string maCQTCapCucPath = itemConfig.Attributes["MaCQTCapCucPath"] != null ? itemConfig.Attributes["MaCQTCapCucPath"].Value.Trim() : "";
                string maCQTCapChiCucPath = itemConfig.Attributes["MaCQTCapChiCucPath"] != null ? itemConfig.Attributes["MaCQTCapChiCucPath"].Value.Trim() : "";
                string tenCQTCapChiCucPath = itemConfig.Attributes["TenCQTCapChiCucPath"] != null ? itemConfig.Attributes["TenCQTCapChiCucPath"].Value.Trim() : "";

                XmlDocument doc = new XmlDocument();
                doc.Load(file.FullName);
                XmlNodeList listSection = doc.SelectNodes("/Sections/Section");
                if (listSection == null) return;
                // TablePath is tested with Contains, so a section is taken when its Path is any
                // substring of the configured value. For example, TablePath "A;B" takes sections
                // "A" and "B". A section without a Path attribute compares as "", which Contains
                // always accepts.
                var listTable = listSection.Cast<XmlNode>().Where(x => tablePathConfig.Contains(x.Attributes["Path"] != null ? x.Attributes["Path"].Value : ""));
                if (listTable == null || listTable.Count() == 0) return;
                bool flag = false;
                foreach (XmlNode table in listTable)
                {

                    // RowInfo's children describe the columns: the position of a child in RowInfo
                    // is the index of that field in every row's ###-separated text, which is why
                    // FindIndex results index listVals below.
                    var RowData = table.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (RowData == null || RowData.Count() == 0)
                    {
                        continue;
                    }
                    XmlNode RowInfo = table.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                    if (RowInfo == null)
                    {
                        continue;
                    }
                    var ListCellInfo = RowInfo.ChildNodes.Cast<XmlNode>().ToList();
                    // FindIndex gives -1 when no RowInfo child carries the configured Path. The
                    // whole table is skipped only when the CapCuc column is absent.
                    int maCQTCapCucIndex = ListCellInfo.FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == maCQTCapCucPath);
                    int maCQTCapChiCucIndex = ListCellInfo.FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == maCQTCapChiCucPath);
                    int tenCQTCapChiCucIndex = ListCellInfo.FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == tenCQTCapChiCucPath);
                    if (maCQTCapCucIndex < 0)
                    {
                        continue;
                    }
                    foreach (XmlNode nRowData in RowData)
                    {
                        // The row is split on "###" and, after any change, joined back with the
                        // same separator so the column positions stay aligned with RowInfo.
                        List<string> listVals = GeneralFunctions.SplitString2(nRowData.InnerText, "###");
                        string macqtcapcuc = listVals[maCQTCapCucIndex];
                        // An empty value or "0" means the row has no CapCuc code, so its text is
                        // left exactly as it was.
                        if (string.IsNullOrEmpty(macqtcapcuc) || macqtcapcuc == "0")
                        {
                            continue;
                        }
                        // Keeps the first three characters and appends "00", so "10123" gives
                        // "10100". A value shorter than three characters throws here. The outer
                        // catch then logs it, and the method ends before saving, so changes to
                        // earlier rows are lost.
                        string maCQTChiCucNew = macqtcapcuc.Substring(0, 3) + "00";
                        if (maCQTCapChiCucIndex < 0)
                        {
                            continue;
                        }
                        // Only a differing code triggers the name lookup and raises the flag, so a
                        // file that is already consistent is not rewritten.
                        if (listVals[maCQTCapChiCucIndex] != maCQTChiCucNew)
                        {
                            listVals[maCQTCapChiCucIndex] = maCQTChiCucNew;
                            // The name is read from CoQuanThueQuanLy with the derived code as key
                            // and stored in the name column found through TenCQTCapChiCucPath.
                            string tenCQTCapChiCuc = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy[maCQTChiCucNew];
                            listVals[tenCQTCapChiCucIndex] = tenCQTCapChiCuc;
                            flag = true;
                        }
                        // Every processed row is written back to the node; only the flag decides
                        // whether the document reaches disk.
                        nRowData.InnerText = GeneralFunctions.ListToString(listVals, "###");
                    }
                }
                if (flag)
                {
                    // The writer overwrites the file that was loaded, in UTF-8 with indentation.
                    // Disposing it at the end of the using block closes the file.
                    using (XmlTextWriter oXmlDoc = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                    {
                        oXmlDoc.Formatting = Formatting.Indented;
                        doc.Save(oXmlDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from loading, indexing, lookup or saving are logged under this method's
                // name and not rethrown, so the caller gets no signal that the conversion did not
                // happen.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Fills the province code and name and the district code and name in each row from the
        /// row's CapCuc and ChiCuc codes. The province comes from the first three characters of the
        /// CapCuc code. The district is taken from the ChiCuc code only when dicQuanHuyen has that
        /// code as a key.
        /// </summary>
        public static void ConvertDataTinhHuyenTuCQTCungDong(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                string tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                string maCQTCapCucPath = itemConfig.Attributes["MaCQTCapCucPath"] != null ? itemConfig.Attributes["MaCQTCapCucPath"].Value.Trim() : "";
                string maCQTCapChiCucPath = itemConfig.Attributes["MaCQTCapChiCucPath"] != null ? itemConfig.Attributes["MaCQTCapChiCucPath"].Value.Trim() : "";
                string tenTinhPath = itemConfig.Attributes["TenTinhPath"] != null ? itemConfig.Attributes["TenTinhPath"].Value.Trim() : "";
                string maTinhPath = itemConfig.Attributes["MaTinhPath"] != null ? itemConfig.Attributes["MaTinhPath"].Value.Trim() : "";
                string tenHuyenPath = itemConfig.Attributes["TenHuyenPath"] != null ? itemConfig.Attributes["TenHuyenPath"].Value.Trim() : "";
                string maHuyenPath = itemConfig.Attributes["MaHuyenPath"] != null ? itemConfig.Attributes["MaHuyenPath"].Value.Trim() : "";

                XmlDocument doc = new XmlDocument();
                doc.Load(file.FullName);
                XmlNodeList listSection = doc.SelectNodes("/Sections/Section");
                if (listSection == null) return;
                var listTable = listSection.Cast<XmlNode>().Where(x => tablePathConfig.Contains(x.Attributes["Path"] != null ? x.Attributes["Path"].Value : ""));
                if (listTable == null || listTable.Count() == 0) return;
                bool flag = false;
                foreach (XmlNode table in listTable)
                {

                    var RowData = table.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (RowData == null || RowData.Count() == 0)
                    {
                        continue;
                    }
                    XmlNode RowInfo = table.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                    if (RowInfo == null)
                    {
                        continue;
                    }
                    // Each index is looked up separately over RowInfo's children. A -1 skips that
                    // column's update below, except for the CapCuc column, whose absence skips the
                    // whole table.
                    int maCQTCapCucIndex = RowInfo.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == maCQTCapCucPath);
                    int maCQTCapChiCucIndex = RowInfo.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == maCQTCapChiCucPath);
                    int tenTinhIndex = RowInfo.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == tenTinhPath);
                    int maTinhIndex = RowInfo.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == maTinhPath);
                    int tenHuyenIndex = RowInfo.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == tenHuyenPath);
                    int maHuyenIndex = RowInfo.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == maHuyenPath);
                    if (maCQTCapCucIndex < 0)
                    {
                        continue;
                    }
                    foreach (XmlNode nRowData in RowData)
                    {
                        List<string> listVals = GeneralFunctions.SplitString2(nRowData.InnerText, "###");
                        string maCQTCap3 = listVals[maCQTCapCucIndex];
                        if (string.IsNullOrEmpty(maCQTCap3) || maCQTCap3 == "0")
                        {
                            continue;
                        }
                        // When the ChiCuc column is missing, the code is "", which leaves the
                        // district code and name empty further down.
                        string maCQTCapCuc = maCQTCapChiCucIndex < 0 ? "" : listVals[maCQTCapChiCucIndex];
                        // Dots are removed before the codes are used. For example, "101.23"
                        // becomes "10123", and maTinh is then "101". A code shorter than three
                        // characters after removal throws at the Substring, which ends the method
                        // through the catch without saving.
                        maCQTCap3 = maCQTCap3.Replace(".", "");
                        maCQTCapCuc = maCQTCapCuc.Replace(".", "");

                        string maTinh = maCQTCap3.Substring(0, 3);
                        string tenTinh = "";
                        string maQuanHuyen = "";
                        string tenQuanHuyen = "";
                        if (!string.IsNullOrEmpty(maTinh))
                        {
                            // dicTinhTP is searched by value, so its keys serve as province names
                            // and its values as codes; the search is a linear scan. With no match,
                            // FirstOrDefault returns a default pair whose Key is null, so tenTinh
                            // stays "".
                            KeyValuePair<string, string> findInfoTinh = HTKKWinDictionaryDiaDanh.dicTinhTP.FirstOrDefault(x => x.Value == maTinh);
                            if (!string.IsNullOrEmpty(findInfoTinh.Key)) tenTinh = findInfoTinh.Key;
                        }

                        if (!string.IsNullOrEmpty(maCQTCapCuc))
                        {
                            // dicQuanHuyen is used the other way round: the code is the key and
                            // the name is the value. An unknown code leaves both the district code
                            // and the name empty.
                            maQuanHuyen = HTKKWinDictionaryDiaDanh.dicQuanHuyen.ContainsKey(maCQTCapCuc) ? maCQTCapCuc : "";
                            if (!string.IsNullOrEmpty(maQuanHuyen)) tenQuanHuyen = HTKKWinDictionaryDiaDanh.dicQuanHuyen[maQuanHuyen];
                        }

                        // Each target column is overwritten whenever it differs, including with ""
                        // after a failed lookup, so an unknown code clears a value already stored
                        // in the row.
                        if (tenTinhIndex >= 0 && listVals[tenTinhIndex] != tenTinh)
                        {
                            listVals[tenTinhIndex] = tenTinh;
                            flag = true;
                        }

                        if (maTinhIndex >= 0 && listVals[maTinhIndex] != maTinh)
                        {
                            listVals[maTinhIndex] = maTinh;
                            flag = true;
                        }

                        if (tenHuyenIndex >= 0 && listVals[tenHuyenIndex] != tenQuanHuyen)
                        {
                            listVals[tenHuyenIndex] = tenQuanHuyen;
                            flag = true;
                        }

                        if (maHuyenIndex >= 0 && listVals[maHuyenIndex] != maQuanHuyen)
                        {
                            listVals[maHuyenIndex] = maQuanHuyen;
                            flag = true;
                        }

                        nRowData.InnerText = GeneralFunctions.ListToString(listVals, "###");
                    }
                }

                if (flag)
                {
                    using (XmlTextWriter oXmlDoc = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                    {
                        oXmlDoc.Formatting = Formatting.Indented;
                        doc.Save(oXmlDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Sets each row's TieuMuc column to the result of GeneralFunctions.GetMaTieuMucByMaHH for
        /// the row's MaHangHoa value and the configured LoaiHangHoa. It returns before loading the
        /// file when LoaiHangHoa is empty.
        /// </summary>
        public static void ConvertDataLayTieuMucTheoHH(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                string tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                string maHangHoaPath = itemConfig.Attributes["MaHangHoaPath"] != null ? itemConfig.Attributes["MaHangHoaPath"].Value.Trim() : "";
                string loaiHangHoa = itemConfig.Attributes["LoaiHangHoa"] != null ? itemConfig.Attributes["LoaiHangHoa"].Value.Trim() : "";
                string maTieuMucPath = itemConfig.Attributes["MaTieuMucPath"] != null ? itemConfig.Attributes["MaTieuMucPath"].Value.Trim() : "";
                if (string.IsNullOrEmpty(loaiHangHoa)) return;

                XmlDocument doc = new XmlDocument();
                doc.Load(file.FullName);
                XmlNodeList listSection = doc.SelectNodes("/Sections/Section");
                if (listSection == null) return;
                var listTable = listSection.Cast<XmlNode>().Where(x => tablePathConfig.Contains(x.Attributes["Path"] != null ? x.Attributes["Path"].Value : ""));
                if (listTable == null || listTable.Count() == 0) return;
                bool flag = false;
                foreach (XmlNode table in listTable)
                {
                    var RowData = table.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (RowData == null || RowData.Count() == 0)
                    {
                        continue;
                    }
                    XmlNode RowInfo = table.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                    if (RowInfo == null)
                    {
                        continue;
                    }
                    int maHangHoaIndex = RowInfo.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == maHangHoaPath);
                    // When no RowInfo child has MaTieuMucPath, the index is -1, and the check
                    // below leaves every row's values unchanged.
                    int maTieuMucIndex = RowInfo.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == maTieuMucPath);

                    foreach (XmlNode nRowData in RowData)
                    {
                        List<string> listVals = GeneralFunctions.SplitString2(nRowData.InnerText, "###");
                        string maHangHoa = listVals[maHangHoaIndex];
                        // Rows without a MaHangHoa value keep whatever TieuMuc value they already
                        // have.
                        if (string.IsNullOrEmpty(maHangHoa))
                        {
                            continue;
                        }
                        string maTieuMuc = GeneralFunctions.GetMaTieuMucByMaHH(maHangHoa, loaiHangHoa);
                        // The flag is raised only for a real difference, so running this again on
                        // a corrected file does not rewrite it.
                        if (maTieuMucIndex >= 0 && listVals[maTieuMucIndex] != maTieuMuc)
                        {
                            listVals[maTieuMucIndex] = maTieuMuc;
                            flag = true;
                        }
                        nRowData.InnerText = GeneralFunctions.ListToString(listVals, "###");
                    }
                }

                if (flag)
                {
                    using (XmlTextWriter oXmlDoc = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                    {
                        oXmlDoc.Formatting = Formatting.Indented;
                        doc.Save(oXmlDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Forces the MCTPath column of every row in the matched tables to ValueStatic. A missing
        /// ValueStatic attribute gives "", which clears that column. The method returns before
        /// loading when MCTPath is empty.
        /// </summary>
        public static void ConvertDataSetDataStatic(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                string tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                string MCTPath = itemConfig.Attributes["MCTPath"] != null ? itemConfig.Attributes["MCTPath"].Value.Trim() : "";
                string valueStatic = itemConfig.Attributes["ValueStatic"] != null ? itemConfig.Attributes["ValueStatic"].Value.Trim() : "";
                if (string.IsNullOrEmpty(MCTPath)) return;

                XmlDocument doc = new XmlDocument();
                doc.Load(file.FullName);
                XmlNodeList listSection = doc.SelectNodes("/Sections/Section");
                if (listSection == null) return;
                var listTable = listSection.Cast<XmlNode>().Where(x => tablePathConfig.Contains(x.Attributes["Path"] != null ? x.Attributes["Path"].Value : ""));
                if (listTable == null || listTable.Count() == 0) return;
                bool flag = false;
                foreach (XmlNode table in listTable)
                {
                    var RowData = table.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (RowData == null || RowData.Count() == 0)
                    {
                        continue;
                    }
                    XmlNode RowInfo = table.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                    if (RowInfo == null)
                    {
                        continue;
                    }
                    int MCTIndex = RowInfo.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == MCTPath);

                    foreach (XmlNode nRowData in RowData)
                    {
                        List<string> listVals = GeneralFunctions.SplitString2(nRowData.InnerText, "###");
                        string MCT = MCTIndex >= 0 ? listVals[MCTIndex] : "";
                        // Rows that already hold valueStatic leave the flag alone, so repeated
                        // runs leave the file untouched.
                        if (MCTIndex >= 0 && listVals[MCTIndex] != valueStatic)
                        {
                            listVals[MCTIndex] = valueStatic;
                            flag = true;
                        }
                        nRowData.InnerText = GeneralFunctions.ListToString(listVals, "###");
                    }
                }

                if (flag)
                {
                    using (XmlTextWriter oXmlDoc = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                    {
                        oXmlDoc.Formatting = Formatting.Indented;
                        doc.Save(oXmlDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Lists the XML files in the folder named by WinSettings.HTKKHeaderInfo.mst under
        /// HTKKConfig.DATAFILES whose names contain dataFileMenu and end with versionXML followed
        /// by ".xml". GetInfoInMenu supplies both strings.
        /// </summary>
        public static List<FileInfo> GetAllPathDatafile(string dataFileMenu, string versionXML)
        {
            List<FileInfo> result = new List<FileInfo>();
            try
            {
                string folderDataFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                DirectoryInfo directory = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                // The wildcard only requires dataFileMenu somewhere in the name; EndsWith then
                // keeps a single version. With "ABC" and "201", "x_ABC_201.xml" is kept and
                // "x_ABC_200.xml" is skipped.
                foreach (FileInfo fDataFile in directory.GetFiles("*" + dataFileMenu + "*.xml"))
                {
                    if (!fDataFile.Name.EndsWith(versionXML + ".xml")) continue;
                    result.Add(fDataFile);
                }
            }
            catch (Exception ex)
            {
                // A missing folder throws from GetFiles. The exception is logged, and the list
                // gathered so far is returned, which may be empty.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return result;
        }

        /// <summary>
        /// Fills the ref outputs for menu code id from menu.xml. It sets VersionXML and VersionKHBS
        /// with dots removed, so "2.0.1" becomes "201", and the DataFile of the child at position
        /// sheetIndexConfig. The outputs keep their previous values when menu.xml is missing or no
        /// Menu has this Code.
        /// </summary>
        public static void GetInfoInMenu(string id, int sheetIndexConfig, ref string versionXML, ref string versionKHBS, ref string dataFileMenu)
        {
            try
            {
                string tmpmenu = "menu.xml";
                // "menu.xml" is a relative path, so it is resolved against the process's current
                // directory.
                if (File.Exists(tmpmenu))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(HTKKFile.LoadFile(tmpmenu));
                    XmlNodeList listMenu = doc.SelectNodes("/Root/Menu");
                    // Codes are compared after trimming the attribute, but id itself is used as
                    // passed.
                    XmlNode mapping = listMenu.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Code"] != null && x.Attributes["Code"].Value.Trim() == id);
                    if (mapping == null) return;
                    versionXML = mapping.Attributes["VersionXML"] != null ? mapping.Attributes["VersionXML"].Value.Replace(".", "") : "";
                    versionKHBS = mapping.Attributes["VersionKHBS"] != null ? mapping.Attributes["VersionKHBS"].Value.Replace(".", "") : "";
                    // Every child of the matched Menu is scanned, and the break only leaves the
                    // inner loop. When several children have a node at position sheetIndexConfig,
                    // the last one's DataFile wins. A node without DataFile sets the output to "".
                    foreach (XmlNode sheet in mapping.ChildNodes)
                    {
                        for (int i = 0; i < sheet.ChildNodes.Count; i++)
                        {
                            if (i == sheetIndexConfig)
                            {
                                dataFileMenu = sheet.ChildNodes[i].Attributes["DataFile"] != null ? sheet.ChildNodes[i].Attributes["DataFile"].Value.Trim() : "";
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Writes value into field colIndex of every row and returns true if any row actually
        /// changed. Rows with colIndex or fewer fields keep their values but are still
        /// reserialised. After an exception, rows already updated stay updated in memory, and the
        /// result so far is returned.
        /// </summary>
        public static bool SetToAllRowData(ref IEnumerable<XmlNode> RowData, int colIndex, string value)
        {
            bool result = false;
            try
            {
                foreach (XmlNode nRowData in RowData)
                {
                    List<string> listVals = GeneralFunctions.SplitString2(nRowData.InnerText, "###");
                    if (listVals.Count > colIndex)
                    {
                        if (listVals[colIndex] != value)
                        {
                            listVals[colIndex] = value;
                            result = true;
                        }
                    }
                    nRowData.InnerText = GeneralFunctions.ListToString(listVals, "###");
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return result;
        }

        /// <summary>
        /// Sets the attribute named by Attribute to ValueStatic on every Cell under
        /// /Sections/Section/Cells whose Path matches MCTPath, adding the attribute when a cell
        /// lacks it. It returns early when MCTPath is empty.
        /// </summary>
        public static void SetAttributeDataStatic(string id, XmlNode itemConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                string MCTPath = itemConfig.Attributes["MCTPath"] != null ? itemConfig.Attributes["MCTPath"].Value.Trim() : "";
                string attribute = itemConfig.Attributes["Attribute"] != null ? itemConfig.Attributes["Attribute"].Value.Trim() : "";
                string valueStatic = itemConfig.Attributes["ValueStatic"] != null ? itemConfig.Attributes["ValueStatic"].Value.Trim() : "";
                if (string.IsNullOrEmpty(MCTPath)) return;

                XmlDocument doc = new XmlDocument();
                doc.Load(file.FullName);
                XmlNodeList listCell = doc.SelectNodes("/Sections/Section/Cells/Cell");
                if (listCell == null || listCell.Count == 0) return;
                // This uses the same substring rule as the table filters: a cell Path that is any
                // part of MCTPath matches, and a cell with no Path attribute compares as "" and
                // always matches.
                IEnumerable<XmlNode> Cell = listCell.Cast<XmlNode>().Where(x => MCTPath.Contains(x.Attributes["Path"] != null ? x.Attributes["Path"].Value : ""));
                if (Cell == null || Cell.Count() == 0) return;
                bool flag = false;
                foreach (XmlNode c in Cell)
                {
                    if (c.Attributes[attribute] != null) c.Attributes[attribute].Value = valueStatic;
                    else
                    {
                        XmlDocument owner_doc = c.OwnerDocument;
                        // The new attribute is created by the cell's own document, because
                        // XmlDocument only accepts nodes created by that document into its tree.
                        XmlAttribute att = owner_doc.CreateAttribute(attribute);
                        att.Value = valueStatic;
                        c.Attributes.Append(att);
                    }
                    // The flag is set for each matched cell even when the value was already equal,
                    // so the file is rewritten whenever any cell matches.
                    flag = true;
                }
                
                if (flag)
                {
                    using (XmlTextWriter oXmlDoc = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                    {
                        oXmlDoc.Formatting = Formatting.Indented;
                        doc.Save(oXmlDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Removes Cell elements that repeat the Path of an earlier Cell and keeps the first in
        /// document order. The file is saved when duplicates were found. Each cell rescans the full
        /// list, so the work grows with the square of the cell count.
        /// </summary>
        public static void DeleteCellSameSInfoStatic(FileInfo file)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file.FullName);

                XmlNodeList listCell = doc.SelectNodes("/Sections/Section/Cells/Cell");
                if (listCell == null || listCell.Count == 0) return;

                bool flag = false;
                foreach (XmlNode c in listCell)
                {
                    string path1 = c.Attributes["Path"] != null ? c.Attributes["Path"].Value : "";
                    // Cells without a Path are never compared, so they are never removed as
                    // duplicates.
                    if (string.IsNullOrEmpty(path1)) continue;
                    // Cells are matched by exact Path. A cell counts as a duplicate of c when its
                    // Path equals c's Path, and c always matches itself. The list keeps
                    // document order, so index 0 is kept and every later match is removed from its
                    // own parent.
                    List<XmlNode> lstCellSameSInfo = listCell.Cast<XmlNode>().Where(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == path1).ToList();
                    if (lstCellSameSInfo != null && lstCellSameSInfo.Count() > 1)
                    {
                        for (int i = 1; i < lstCellSameSInfo.Count; i++)
                        {
                            // A cell removed on an earlier pass has no parent, and the ParentNode
                            // check skips it. Index 0 is never touched, so the first cell for each
                            // Path survives every pass.
                            if (lstCellSameSInfo != null && lstCellSameSInfo[i] != null && lstCellSameSInfo[i].ParentNode != null) lstCellSameSInfo[i].ParentNode.RemoveChild(lstCellSameSInfo[i]);
                        }
                        flag = true;
                    }
                }

                // As in the other methods, the whole document is written back over the same file
                // only when something was found to change.
                if (flag)
                {
                    using (XmlTextWriter oXmlDoc = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                    {
                        oXmlDoc.Formatting = Formatting.Indented;
                        doc.Save(oXmlDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

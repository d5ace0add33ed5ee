using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// The core of the declaration window: the business class of the open form (reached by
    /// reflection), the save of a sheet into its data file, the export of a sheet to the XML of
    /// the declaration and the import back, the file-name look-ups and the grid events.
    /// </summary>
    public partial class WinDoWorkEvent
    {
        /// <summary>Filing count read from the first sheet before an export (WinDoWorkExportXML).</summary>
        public static string soLanTT = "";

        /// <summary>Index of the first sheet the last check found in error, or -1.</summary>
        public static int firstSheetErr = -1;

        #region Business class of the form
        /// <summary>
        /// Creates the business class named in the menu's Class attribute (with the version
        /// digits appended by the caller). The name is looked up as given and under the HTKK
        /// namespace; null when no such class exists.
        /// </summary>
        public static object GetInstance(string className)
        {
            try
            {
                if (string.IsNullOrEmpty(className))
                    return null;
                Assembly assembly = Assembly.GetExecutingAssembly();
                Type type = assembly.GetType(className) ?? assembly.GetType("HTKK." + className)
                    ?? assembly.GetTypes().FirstOrDefault(t => t.Name == className);
                if (type == null)
                    return null;
                return Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>The method of that name on WinSettings.InstanceClass, or null.</summary>
        public static MethodInfo GetMethod(string methodName)
        {
            if (WinSettings.InstanceClass == null)
                return null;
            return WinSettings.InstanceClass.GetType().GetMethod(methodName,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }

        /// <summary>Every method of WinSettings.InstanceClass; empty when no class is set.</summary>
        public static MethodInfo[] GetMethods()
        {
            if (WinSettings.InstanceClass == null)
                return new MethodInfo[0];
            return WinSettings.InstanceClass.GetType().GetMethods(
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
        }

        /// <summary>
        /// Calls the form's handler of that name, if it has one, giving each parameter the value
        /// of the same name (the rule of ExportXML, RefreshSheet and the other handlers).
        /// </summary>
        private static object InvokeHandler(string methodName, Dictionary<string, object> values)
        {
            MethodInfo method = GetMethod(methodName);
            if (method == null)
                return null;
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                switch (parameters[i].Name)
                {
                    case "ToKhaiInfo":
                        args[i] = WinSettings.ToKhaiInfo;
                        break;
                    case "TTinChung":
                        args[i] = WinSettings.TTinChung;
                        break;
                    case "PeriodInfo":
                        args[i] = WinSettings.TTPeriodInfo;
                        break;
                    case "header":
                    case "HeaderInfo":
                        args[i] = WinSettings.HTKKHeaderInfo;
                        break;
                    default:
                        object value;
                        if (values != null && values.TryGetValue(parameters[i].Name, out value))
                            args[i] = value;
                        break;
                }
            }
            return method.Invoke(WinSettings.InstanceClass, args);
        }

        public static void PreBindData(FpSpread winFpSpread)
        {
            try
            {
                InvokeHandler("PreBindData", new Dictionary<string, object> { { "winFpSpread", winFpSpread } });
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        public static void AutoBindData(FpSpread winFpSpread, int sheetIndex)
        {
            try
            {
                InvokeHandler("AutoBindData_" + sheetIndex, new Dictionary<string, object> { { "winFpSpread", winFpSpread }, { "sheetIndex", sheetIndex } });
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        public static void SetFPSpreadExp(FpSpread winFpSpread, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                InvokeHandler("SetFPSpreadExp", new Dictionary<string, object> { { "winFpSpread", winFpSpread }, { "sheetInfos", sheetInfos } });
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// The form's own check of one attached-appendix choice; true when the form has none.
        /// </summary>
        public static bool CheckChonPlBctc(HTKKPeriodInfo periodInfo, FpSpread winFpSpread)
        {
            try
            {
                object result = InvokeHandler("CheckChonPlBctc", new Dictionary<string, object> { { "periodInfo", periodInfo }, { "winFpSpread", winFpSpread } });
                return result == null || (bool)result;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return true;
            }
        }

        /// <summary>The period screen's controls are handed to the form's handler for that screen event.</summary>
        public static void event_Leave(FpSpread axfpsPhuLuc, List<CheckBox> listCheckBox, List<MaskedTextBox> listMaskedTextBox,
            List<ComboBox> listComboBox, List<RadioButton> listRadioButton, string eventName)
        {
            try
            {
                InvokeHandler("event_Leave_" + eventName, new Dictionary<string, object>
                {
                    { "axfpsPhuLuc", axfpsPhuLuc }, { "listCheckBox", listCheckBox }, { "listMaskedTextBox", listMaskedTextBox },
                    { "listComboBox", listComboBox }, { "listRadioButton", listRadioButton }
                });
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }
        #endregion

        #region Menu and file names
        /// <summary>The /Root/Menu node with that ID in the loaded menu, or null.</summary>
        public static XmlNode getMenuNode(string menuID)
        {
            if (WinSettings.xmlDocMenu == null || string.IsNullOrEmpty(menuID))
                return null;
            return WinSettings.xmlDocMenu.SelectSingleNode("/Root/Menu[@ID='" + menuID.Replace("'", "") + "']");
        }

        /// <summary>The Sheet nodes of a menu in order: stt is the position (0 = main sheet).</summary>
        public static List<HTKKSheetInMenu> getAllSheetInMenu(XmlNodeList sheets)
        {
            List<HTKKSheetInMenu> result = new List<HTKKSheetInMenu>();
            for (int i = 0; i < sheets.Count; i++)
            {
                HTKKSheetInMenu sheet = new HTKKSheetInMenu();
                sheet.stt = i;
                sheet.sheetID = sheets[i].Attributes["ID"] == null ? "" : sheets[i].Attributes["ID"].Value;
                sheet.sheetName = sheets[i].Attributes["SheetName"] == null ? "" : sheets[i].Attributes["SheetName"].Value;
                sheet.dataFile = sheets[i].Attributes["DataFile"] == null ? "" : sheets[i].Attributes["DataFile"].Value;
                result.Add(sheet);
            }
            return result;
        }

        /// <summary>
        /// Name of the data file of a sheet for the period, without folder:
        /// DataFile[_office]_periodpart.xml, where the period part (GetDataFileNameExtend) ends in
        /// the version digits. The version given replaces the period's while the name is built.
        /// </summary>
        private static string DataFileName(HTKKPeriodInfo periodInfo, string dataFile, string versionXML)
        {
            string oldVersion = periodInfo.VersionXML;
            try
            {
                if (!string.IsNullOrEmpty(versionXML))
                    periodInfo.VersionXML = versionXML;
                string nopTheoTinh = GetNameNopTheoTinhCQT();
                return dataFile + (string.IsNullOrEmpty(nopTheoTinh) ? "" : "_" + nopTheoTinh) + "_" + WinFnProcess.GetDataFileNameExtend(periodInfo) + ".xml";
            }
            finally
            {
                periodInfo.VersionXML = oldVersion;
            }
        }

        /// <summary>
        /// The saved file of a sheet: folder + name; a supplementary declaration ("B") is kept as
        /// bs{SoLan}_name beside the original one.
        /// </summary>
        public static string GetFileNameBySheet(HTKKPeriodInfo periodInfo, string dataFile, string folder, string versionXML)
        {
            try
            {
                if (dataFile == "HEADER" || (WinSettings.ToKhaiInfo != null && WinSettings.ToKhaiInfo.MenuID == "100_1"))
                    return folder + "Header.xml";
                string name = DataFileName(periodInfo, dataFile, versionXML);
                if (periodInfo.LoaiToKhai == "B")
                    name = "bs" + periodInfo.SoLan + "_" + name;
                return folder + name;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>Same name as GetFileNameBySheet, without the folder (it is given to GetFileNameLoadKhbsNew).</summary>
        public static string GetFileNameBySheetNew(HTKKPeriodInfo periodInfo, string dataFile, string folder, string versionXML)
        {
            string full = GetFileNameBySheet(periodInfo, dataFile, folder, versionXML);
            return full.Substring(full.LastIndexOf('\\') + 1);
        }

        /// <summary>The original (first, not supplementary) declaration's file of a sheet.</summary>
        public static string GetFileNameToKhaiCt(HTKKPeriodInfo periodInfo, string dataFile, string folder, string versionXML)
        {
            try
            {
                return folder + DataFileName(periodInfo, dataFile, versionXML);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>
        /// The file a supplementary declaration starts from. lanTruoc true: the filing just
        /// before this one (bs{SoLan-1}_name, or the original for the first supplement);
        /// false: the original declaration.
        /// </summary>
        public static string GetFileNameLoadKhbs(HTKKPeriodInfo periodInfo, string dataFile, string folder, bool lanTruoc)
        {
            try
            {
                return KhbsFileName(periodInfo, DataFileName(periodInfo, dataFile, periodInfo.VersionXML), folder, lanTruoc);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        /// <summary>As GetFileNameLoadKhbs, from a data file name (with or without folder, bs prefix allowed).</summary>
        public static string GetFileNameLoadKhbsNew(HTKKPeriodInfo periodInfo, string fileName, string folder, bool lanTruoc)
        {
            try
            {
                string name = fileName.Substring(fileName.LastIndexOf('\\') + 1);
                if (name.StartsWith("bs") && name.IndexOf('_') > 0 && name.Substring(2, name.IndexOf('_') - 2).All(char.IsDigit))
                    name = name.Substring(name.IndexOf('_') + 1);
                return KhbsFileName(periodInfo, name, folder, lanTruoc);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        private static string KhbsFileName(HTKKPeriodInfo periodInfo, string name, string folder, bool lanTruoc)
        {
            int soLan = ConvertHelpers.ConvertToInt(periodInfo.SoLan, 0);
            if (lanTruoc && soLan > 1)
                return folder + "bs" + (soLan - 1) + "_" + name;
            return folder + name;
        }

        /// <summary>
        /// Export template of the supplementary sheet (KHBS) of the open form:
        /// {dir}{DataFile of the KHBS sheet}_xml_{VersionKHBS digits}.xml.
        /// </summary>
        public static string GetFileNameKHBSTheoThongTu(string interfaceTemplateXml)
        {
            string dataFile = "KHBS";
            XmlNodeList sheets = WinSettings.xmlMenuNode == null ? null : WinSettings.xmlMenuNode.SelectNodes(".//Sheet");
            if (sheets != null)
                foreach (XmlNode sheet in sheets)
                    if (sheet.Attributes["ID"] != null && sheet.Attributes["ID"].Value.Contains("KHBS") && sheet.Attributes["DataFile"] != null)
                        dataFile = sheet.Attributes["DataFile"].Value;
            return string.Format("{0}{1}_xml_{2}.xml", interfaceTemplateXml, dataFile, WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", ""));
        }
        #endregion

        #region Catalogues
        /// <summary>
        /// Code → name list of a catalogue file: Item[@Value="code###name"] or Item[@Ma, @Ten]; the first of a repeated code is kept.
        /// When the file holds a block named after nameFunction (element or ID attribute), only
        /// that block is read. A missing file gives an empty list.
        /// </summary>
        public static Dictionary<string, string> GetCatalogue(string fileName, string nameFunction)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            try
            {
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                    return result;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(fileName);
                XmlNode block = null;
                if (!string.IsNullOrEmpty(nameFunction))
                    block = doc.SelectSingleNode("//*[local-name()='" + nameFunction.Replace("'", "") + "' or @ID='" + nameFunction.Replace("'", "") + "']");
                XmlNodeList items = (block ?? doc.DocumentElement).SelectNodes(".//Item");
                foreach (XmlNode item in items)
                {
                    string key, value;
                    if (item.Attributes["Value"] != null)
                    {
                        // A value without "###" names no code and is skipped, as the other catalogue loaders do.
                        string[] parts = item.Attributes["Value"].Value.Split(new[] { "###" }, StringSplitOptions.None);
                        if (parts.Length < 2)
                            continue;
                        key = parts[0];
                        value = parts[1];
                    }
                    else if (item.Attributes["Ma"] != null)
                    {
                        key = item.Attributes["Ma"].Value;
                        value = item.Attributes["Ten"] == null ? key : item.Attributes["Ten"].Value;
                    }
                    else
                        continue;
                    if (!result.ContainsKey(key))
                        result.Add(key, value);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return result;
        }

        /// <summary>The dated catalogues of the menu files, merged in order (the first code wins).</summary>
        public static Dictionary<string, string> GetCatalogueNew(List<PathDm> lstPath, string nameFunction)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (lstPath == null)
                return result;
            foreach (PathDm path in lstPath)
            {
                string fileName = path.InterfaceIni + "\\" + path.CatalogueXML;
                if (!string.IsNullOrEmpty(path.PathXMLReal) && File.Exists(path.PathXMLReal))
                    fileName = path.PathXMLReal;
                foreach (KeyValuePair<string, string> item in GetCatalogue(fileName, nameFunction))
                    if (!result.ContainsKey(item.Key))
                        result.Add(item.Key, item.Value);
            }
            return result;
        }
        #endregion

        #region Save
        /// <summary>
        /// The stored text of a cell: check box "1"/"0"... as bound back by fpSpBindDataCell
        /// (case "2" reads "1"), numbers invariant, everything else the shown text.
        /// </summary>
        public static string GetCellValue(SheetView sView, int iRow, int iCol, string controltype)
        {
            if (iRow < 1 || iCol < 1)
                return "";
            Cell cell = sView.Cells[iRow - 1, iCol - 1];
            object value = cell.Value;
            if (controltype == "2")
                return value != null && (value.Equals(true) || value.ToString() == "1" || value.ToString().ToUpper() == "TRUE") ? "1" : "0";
            if (value is double || value is decimal || value is int || value is long || value is float)
                return Convert.ToDouble(value).ToString("0.##########", CultureInfo.InvariantCulture);
            return cell.Text == null ? "" : cell.Text.Trim();
        }

        /// <summary>
        /// Reads what the grid shows back into the sheet's cells and table rows (static cells,
        /// table headers and footers, each table's rows from its first data row).
        /// </summary>
        public static void GetSheetValues(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
                cell.Value = GetCellValue(sView, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype);
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
            {
                if (table == null) continue;
                foreach (HTKKCMCCellInfo cell in table.Header.StaticCells.Concat(table.Footer.StaticCells))
                    cell.Value = GetCellValue(sView, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype);
                if (table.Location.DataLocationTemplateRowStart <= 0) continue;
                for (int r = 0; r < table.RowsValues.Count; r++)
                {
                    int row = table.Location.DataLocationTemplateRowStart + r;
                    List<string> values = new List<string>();
                    foreach (HTKKCMCTableCellInfo cell in table.RowsInfo.Cells)
                        values.Add(GetCellValue(sView, row, cell.CellTemplate.ColIndex, cell.Controltype));
                    table.RowsValues[r].RowValue = values;
                    table.RowsValues[r].RowDisplay = row - 1 < sView.RowCount && sView.Rows[row - 1].Visible ? "1" : "0";
                }
            }
        }

        /// <summary>Reads every used sheet of the grid back into WinSettings.ToKhaiInfo.</summary>
        public static void UpdateObjectValue(FpSpread winFpSpread, Dictionary<int, int> levelWarning)
        {
            try
            {
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count && i < winFpSpread.Sheets.Count; i++)
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] != null)
                        GetSheetValues(winFpSpread.Sheets[i], WinSettings.ToKhaiInfo.SheetInfos[i]);
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        private static string CellId(HTKKCMCCellBasicInfo cell)
        {
            return HTKKFile.ColumnIndexToLetters(cell.ColIndex) + "_" + cell.RowIndex;
        }

        private static void SetAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attribute = node.Attributes[name];
            if (attribute == null)
            {
                attribute = node.OwnerDocument.CreateAttribute(name);
                node.Attributes.Append(attribute);
            }
            attribute.Value = value ?? "";
        }

        /// <summary>Writes a cell's place (as moved by added rows) and value into its Cell element.</summary>
        private static void WriteCell(XmlNode node, HTKKCMCCellInfo cell)
        {
            SetAttribute(node, "CellID", CellId(cell.CellTemplate));
            if (cell.CellReport != null && cell.CellReport.RowIndex > 0 && node.Attributes["CellID2"] != null)
                SetAttribute(node, "CellID2", CellId(cell.CellReport));
            if (cell.ExCellTemplate != null && cell.ExCellTemplate.RowIndex > 0 && node.Attributes["CellID3"] != null)
                SetAttribute(node, "CellID3", CellId(cell.ExCellTemplate));
            if (cell.CellSelectedValue != null && cell.CellSelectedValue.RowIndex > 0)
                SetAttribute(node, "SelectedValue", CellId(cell.CellSelectedValue));
            SetAttribute(node, "Value", cell.Value);
        }

        /// <summary>
        /// The sheet's data file: the sheet template XML (the same shape GetDetailSheetInfo reads)
        /// with each cell's place and value and each table's rows as they stand now.
        /// </summary>
        public static XmlDocument GetSheetDataXml(HTKKCMCSheetInfo sInfo, string templateFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(HTKKFile.LoadFile(templateFile));
            XmlElement root = doc.DocumentElement;
            if (root.Attributes["tieuMucHachToan"] != null && WinSettings.TTPeriodInfo != null)
                root.Attributes["tieuMucHachToan"].Value = WinSettings.TTPeriodInfo.TieuMucHachToanVal ?? "";

            List<XmlNode> sections = root.SelectNodes("Section").Cast<XmlNode>().ToList();
            List<HTKKCMCTableInfo> tables = sInfo.Tables.Where(t => t != null).ToList();
            int tableIndex = 0;
            foreach (XmlNode section in sections)
            {
                foreach (XmlNode cellNode in section.SelectNodes("Cells/Cell"))
                {
                    HTKKCMCCellInfo cell = FindStaticCell(sInfo.StaticCells, cellNode);
                    if (cell != null)
                        WriteCell(cellNode, cell);
                }
                bool isTable = (section.Attributes["Dynamic"] != null && section.Attributes["Dynamic"].Value == "1") || section.SelectSingleNode("RowInfo") != null;
                if (!isTable)
                    continue;
                // The tables of this Section: the one read from it and the copies added with F7
                // (same TableName), each written as its own Section.
                string tableName = section.Attributes["TableName"] == null ? "" : section.Attributes["TableName"].Value;
                List<HTKKCMCTableInfo> group = new List<HTKKCMCTableInfo>();
                while (tableIndex < tables.Count && (group.Count == 0 || tables[tableIndex].TableName == tableName))
                {
                    group.Add(tables[tableIndex]);
                    tableIndex++;
                }
                XmlNode insertAfter = section;
                for (int g = 0; g < group.Count; g++)
                {
                    XmlNode target = g == 0 ? section : section.CloneNode(true);
                    // A copy holds the table only: the sheet's own cells stay in the first Section.
                    if (g > 0)
                        foreach (XmlNode cells in target.SelectNodes("Cells").Cast<XmlNode>().ToList())
                            target.RemoveChild(cells);
                    WriteTable(target, group[g]);
                    if (g > 0)
                    {
                        root.InsertAfter(target, insertAfter);
                        insertAfter = target;
                    }
                }
            }
            return doc;
        }

        private static HTKKCMCCellInfo FindStaticCell(List<HTKKCMCCellInfo> cells, XmlNode cellNode)
        {
            string path = cellNode.Attributes["Path"] == null ? "" : cellNode.Attributes["Path"].Value;
            string cellId = cellNode.Attributes["CellID"] == null ? "" : cellNode.Attributes["CellID"].Value;
            HTKKCMCCellInfo cell = null;
            if (path != "")
                cell = cells.FirstOrDefault(c => c.Path == path);
            if (cell == null && cellId != "")
                cell = cells.FirstOrDefault(c => c.CellRefIndex == cellId && string.IsNullOrEmpty(c.Path));
            return cell;
        }

        private static void WriteTable(XmlNode section, HTKKCMCTableInfo table)
        {
            if (section.Attributes["TableID"] != null || table.TableID != "")
                SetAttribute(section, "TableID", table.TableID);
            XmlNode location = section.SelectSingleNode("Location");
            if (location != null)
            {
                foreach (XmlNode child in location.ChildNodes)
                {
                    switch (child.Name)
                    {
                        case "TableTemplateRowStart": child.InnerText = table.Location.TableTemplateRowStart.ToString(); break;
                        case "DataLocationTemplateRowStart": child.InnerText = table.Location.DataLocationTemplateRowStart.ToString(); break;
                        case "TableReportRowStart": child.InnerText = table.Location.TableReportRowStart.ToString(); break;
                        case "DataLocationReportRowStart": child.InnerText = table.Location.DataLocationReportRowStart.ToString(); break;
                    }
                }
            }
            if (table.CellTableSTT != null && section.Attributes["TableSTTLocation"] != null)
                SetAttribute(section, "TableSTTLocation", CellId(table.CellTableSTT.CellTemplate));
            XmlNodeList headerNodes = section.SelectNodes("Header/Cell");
            for (int i = 0; i < headerNodes.Count && i < table.Header.StaticCells.Count; i++)
                WriteCell(headerNodes[i], table.Header.StaticCells[i]);
            XmlNodeList rowNodes = section.SelectNodes("RowInfo/Cell");
            for (int i = 0; i < rowNodes.Count && i < table.RowsInfo.Cells.Count; i++)
                if (table.RowsInfo.Cells[i].CellTemplate.RowIndex > 0)
                    SetAttribute(rowNodes[i], "CellID", CellId(table.RowsInfo.Cells[i].CellTemplate));
            XmlNodeList footerNodes = section.SelectNodes("Footer/Cell");
            for (int i = 0; i < footerNodes.Count && i < table.Footer.StaticCells.Count; i++)
                WriteCell(footerNodes[i], table.Footer.StaticCells[i]);

            foreach (XmlNode old in section.SelectNodes("RowData").Cast<XmlNode>().ToList())
                section.RemoveChild(old);
            foreach (HTKKCMCRowValue row in table.RowsValues)
            {
                XmlElement rowData = section.OwnerDocument.CreateElement("RowData");
                rowData.SetAttribute("RowDisplay", row.RowDisplay ?? "1");
                rowData.InnerText = GeneralFunctions.ListToString(row.RowValue, "###");
                section.AppendChild(rowData);
            }
        }

        /// <summary>The sheet template XML of a sheet (KHBS sheets use the KHBS version).</summary>
        public static string GetSheetTemplateFile(HTKKCMCSheetInfo sInfo)
        {
            string version = sInfo.SheetID != null && sInfo.SheetID.Contains("KHBS") && !string.IsNullOrEmpty(WinSettings.ToKhaiInfo.VersionKBSXML)
                ? WinSettings.ToKhaiInfo.VersionKBSXML : WinSettings.ToKhaiInfo.VersionXML;
            return GeneralFunctions.GetXMLFileName(WinSettings.ToKhaiInfo.InterfaceTemplateXml, sInfo.DataFile, version, "xml");
        }

        /// <summary>
        /// Saves one sheet: its values are read from the grid and written, in the shape of its
        /// template XML, to DATAFILES\{mst}\ under the name GetFileNameBySheet gives.
        /// </summary>
        public static void WinDoWorkSheetSave(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            GetSheetValues(sView, sInfo);
            string folder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\";
            string fileName = GetFileNameBySheet(WinSettings.TTPeriodInfo, sInfo.DataFile, folder, WinSettings.ToKhaiInfo.VersionXML);
            XmlDocument doc = GetSheetDataXml(sInfo, GetSheetTemplateFile(sInfo));
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            doc.Save(fileName);
            sInfo.IsReadDataFile = true;
        }
        #endregion

        #region Export / import XML
        /// <summary>
        /// The export template of a sheet ({dir}{DataFile}_xml_{version digits}.xml): the skeleton
        /// of its part of the declaration XML. KHBS sheets use the KHBS templates.
        /// </summary>
        public static string GetExportTemplateFile(HTKKCMCSheetInfo sInfo)
        {
            string dir = WinSettings.ToKhaiInfo.InterfaceTemplateXml;
            if (sInfo.SheetID == "KHBS")
                return GetFileNameKHBSTheoThongTu(dir);
            string version = sInfo.SheetID != null && sInfo.SheetID.Contains("KHBS") ? WinSettings.ToKhaiInfo.VersionKBSXML : WinSettings.ToKhaiInfo.VersionXML;
            return string.Format("{0}{1}_xml_{2}.xml", dir, sInfo.DataFile, (version ?? "").Replace(".", ""));
        }

        /// <summary>The element at a path under node (the first segment is node itself); missing ones are made.</summary>
        private static XmlNode EnsurePath(XmlNode node, string[] parts, int start)
        {
            for (int i = start; i < parts.Length; i++)
            {
                if (parts[i] == "") continue;
                XmlNode child = null;
                foreach (XmlNode c in node.ChildNodes)
                    if (c.NodeType == XmlNodeType.Element && c.Name == parts[i]) { child = c; break; }
                if (child == null)
                    child = node.AppendChild(node.OwnerDocument.CreateElement(parts[i]));
                node = child;
            }
            return node;
        }

        /// <summary>An empty value leaves an empty element (&lt;ct21 /&gt;), not one holding an empty text.</summary>
        private static void SetText(XmlNode node, string value)
        {
            if (string.IsNullOrEmpty(value) && node is XmlElement)
                ((XmlElement)node).IsEmpty = true;
            else
                node.InnerText = value;
        }

        /// <summary>
        /// A cell's value as the declaration XML carries it: dates dd/MM/yyyy become yyyy-MM-dd,
        /// check boxes 1/0, numbers without grouping.
        /// </summary>
        public static string ExportValue(string value, string controltype)
        {
            value = value ?? "";
            if (controltype == "14" && value.Length >= 8)
            {
                DateTime date;
                if (DateTime.TryParseExact(value, new[] { "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    return date.ToString("yyyy-MM-dd");
            }
            return value;
        }

        /// <summary>The value read back from the declaration XML (the reverse of ExportValue).</summary>
        public static string ImportValue(string value, string controltype)
        {
            value = (value ?? "").Trim();
            if (controltype == "14")
            {
                DateTime date;
                if (DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    return date.ToString("dd/MM/yyyy");
            }
            return value;
        }

        /// <summary>
        /// The XML of one sheet: its export template filled from the grid. Static cells go to
        /// their Path (from the root element); each table row is one element at the table's
        /// TablePath with its cells at their relative Path.
        /// </summary>
        public static XmlDocument WinDoWorkGetExportSheetXML(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            GetSheetValues(sView, sInfo);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            string templateFile = GetExportTemplateFile(sInfo);
            if (File.Exists(templateFile))
            {
                doc.LoadXml(HTKKFile.LoadFile(templateFile));
                if (doc.FirstChild is XmlDeclaration)
                    doc.RemoveChild(doc.FirstChild);
            }
            List<HTKKCMCCellInfo> statics = new List<HTKKCMCCellInfo>(sInfo.StaticCells);
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
                if (table != null)
                    statics.AddRange(table.Header.StaticCells.Concat(table.Footer.StaticCells));
            foreach (HTKKCMCCellInfo cell in statics)
            {
                if (string.IsNullOrEmpty(cell.Path)) continue;
                string[] parts = cell.Path.Split('/');
                if (doc.DocumentElement == null)
                    doc.AppendChild(doc.CreateElement(parts[0]));
                if (doc.DocumentElement.Name != parts[0]) continue;
                string value = cell.Value;
                if (cell.CellSelectedValue != null && cell.CellSelectedValue.RowIndex > 0)
                    value = GetCellValue(sView, cell.CellSelectedValue.RowIndex, cell.CellSelectedValue.ColIndex, "");
                SetText(EnsurePath(doc.DocumentElement, parts, 1), ExportValue(value, cell.Controltype));
            }
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
            {
                if (table == null || string.IsNullOrEmpty(table.TablePath)) continue;
                string[] parts = table.TablePath.Split('/');
                if (doc.DocumentElement == null)
                    doc.AppendChild(doc.CreateElement(parts[0]));
                if (doc.DocumentElement.Name != parts[0] || parts.Length < 2) continue;
                XmlNode parent = EnsurePath(doc.DocumentElement, parts.Take(parts.Length - 1).ToArray(), 1);
                string rowName = parts[parts.Length - 1];
                // The rows take the place of the skeleton's row element, so the elements after
                // it (totals) stay after them as the schema orders them.
                XmlNode rowTemplate = null;
                XmlNode before = null;
                List<XmlNode> oldRows = parent.ChildNodes.Cast<XmlNode>().Where(n => n.Name == rowName).ToList();
                if (oldRows.Count > 0)
                {
                    rowTemplate = oldRows[0].CloneNode(true);
                    before = oldRows[oldRows.Count - 1].NextSibling;
                }
                foreach (XmlNode old in oldRows)
                    parent.RemoveChild(old);
                foreach (HTKKCMCRowValue row in table.RowsValues)
                {
                    if (row.RowDisplay == "0" || row.RowValue.All(string.IsNullOrEmpty)) continue;
                    XmlNode rowNode = rowTemplate != null ? rowTemplate.CloneNode(true) : doc.CreateElement(rowName);
                    parent.InsertBefore(rowNode, before);
                    for (int k = 0; k < table.RowsInfo.Cells.Count && k < row.RowValue.Count; k++)
                    {
                        HTKKCMCTableCellInfo cell = table.RowsInfo.Cells[k];
                        if (string.IsNullOrEmpty(cell.Path)) continue;
                        string relative = cell.Path.StartsWith(table.TablePath + "/") ? cell.Path.Substring(table.TablePath.Length + 1) : cell.Path;
                        SetText(EnsurePath(rowNode, relative.Split('/'), 0), ExportValue(row.RowValue[k], cell.Controltype));
                    }
                }
            }
            if (doc.DocumentElement == null)
                doc.AppendChild(doc.CreateElement(string.IsNullOrEmpty(sInfo.XMLnode) ? "PLuc" : sInfo.XMLnode));
            return doc;
        }

        /// <summary>The form's ExportHeaderXML_{index} handler completes the header block.</summary>
        public static void ExportHeaderXML(XmlDocument xmlDocument, int index)
        {
            try
            {
                InvokeHandler("ExportHeaderXML_" + index, new Dictionary<string, object> { { "xmlNode", xmlDocument }, { "xmlDocument", xmlDocument } });
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// Tables added with F7 on a sheet: the form's ExportTableF7XML_{sheet} handler lays them
        /// into the sheet's XML.
        /// </summary>
        public static void ExportTableF7XML(FpSpread winFpSpread, XmlNode xmlNode, int sheetIndex)
        {
            try
            {
                InvokeHandler("ExportTableF7XML_" + sheetIndex, new Dictionary<string, object> { { "winFpSpread", winFpSpread }, { "xmlNode", xmlNode } });
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// Fills a sheet from its part of an imported declaration XML (node is the element named
        /// as the first segment of the paths). Each table gets one row per element at its
        /// TablePath; the cells and tables below move by the rows added. processXMLTho keeps the
        /// texts exactly as written (no date conversion).
        /// </summary>
        public static void ProcessXMLNode(HTKKCMCSheetInfo sInfo, XmlNode node, bool processXMLTho)
        {
            if (sInfo == null || node == null)
                return;
            List<HTKKCMCCellInfo> statics = new List<HTKKCMCCellInfo>(sInfo.StaticCells);
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
                if (table != null)
                    statics.AddRange(table.Header.StaticCells.Concat(table.Footer.StaticCells));
            foreach (HTKKCMCCellInfo cell in statics)
            {
                XmlNode valueNode = SelectByPath(node, cell.Path);
                if (valueNode != null)
                    cell.Value = processXMLTho ? valueNode.InnerText : ImportValue(valueNode.InnerText, cell.Controltype);
            }
            foreach (HTKKCMCTableInfo table in sInfo.Tables.ToList())
            {
                if (table == null || string.IsNullOrEmpty(table.TablePath)) continue;
                string[] parts = table.TablePath.Split('/');
                if (parts[0] != node.Name || parts.Length < 2) continue;
                XmlNodeList rows = node.SelectNodes(string.Join("/", parts.Skip(1)));
                if (rows.Count == 0) continue;
                int oldCount = table.RowsValues.Count;
                table.RowsValues.Clear();
                foreach (XmlNode rowNode in rows)
                {
                    HTKKCMCRowValue row = new HTKKCMCRowValue();
                    foreach (HTKKCMCTableCellInfo cell in table.RowsInfo.Cells)
                    {
                        string relative = cell.Path != null && cell.Path.StartsWith(table.TablePath + "/") ? cell.Path.Substring(table.TablePath.Length + 1) : cell.Path;
                        XmlNode valueNode = string.IsNullOrEmpty(relative) ? null : rowNode.SelectSingleNode(relative);
                        string text = valueNode == null ? (cell.DefaultValue ?? "") : valueNode.InnerText;
                        row.RowValue.Add(processXMLTho ? text : ImportValue(text, cell.Controltype));
                    }
                    row.RowDisplay = "1";
                    table.RowsValues.Add(row);
                }
                int added = table.RowsValues.Count - Math.Max(oldCount, 1);
                if (added != 0)
                {
                    // The rows now stand below the table's last template row: every place under
                    // it moves, as InsertTableRow moves them when a row is added by hand.
                    int lastRow = table.Location.DataLocationTemplateRowStart + Math.Max(oldCount, 1) - 1;
                    sInfo.IncrementStaticCell(lastRow, added);
                    foreach (HTKKCMCTableInfo other in sInfo.Tables)
                    {
                        if (other == null) continue;
                        if (other.Location.DataLocationTemplateRowStart > lastRow)
                            other.Increment(added);
                        other.IncrementFooter(lastRow, added);
                    }
                }
            }
        }

        private static XmlNode SelectByPath(XmlNode node, string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string[] parts = path.Split('/');
            if (parts[0] != node.Name) return null;
            if (parts.Length == 1) return node;
            return node.SelectSingleNode(string.Join("/", parts.Skip(1)));
        }
        #endregion

        #region Check
        /// <summary>
        /// Checks one cell against its rules (Bang: equal to, MaxLen, MinValue, MaxValue, LonHon: greater than)
        /// and marks it pink with the rule's message; true when it passes.
        /// </summary>
        public static bool ValidateCell(SheetView sView, int iRow, int iCol, HTKKCMCValidate validate)
        {
            if (validate == null || iRow < 1 || iCol < 1)
                return true;
            string text = sView.Cells[iRow - 1, iCol - 1].Text ?? "";
            object value = sView.Cells[iRow - 1, iCol - 1].Value;
            string strValue = value == null ? "" : (value is double ? ((double)value).ToString(CultureInfo.InvariantCulture) : value.ToString());
            bool ok = true;
            if (!string.IsNullOrEmpty(validate.Bang) && strValue != validate.Bang)
                ok = false;
            if (ok && !string.IsNullOrEmpty(validate.MaxLen) && text != "" && !ValidateBase.ValidateMaxLen(text, validate.MaxLen))
                ok = false;
            if (ok && !string.IsNullOrEmpty(validate.MinValue) && strValue != "" && !ValidateBase.ValidateMinValue(strValue, validate.MinValue))
                ok = false;
            if (ok && !string.IsNullOrEmpty(validate.MaxValue) && strValue != ""
                && ConvertHelpers.ConvertToDouble(strValue) > ConvertHelpers.ConvertToDouble(validate.MaxValue))
                ok = false;
            if (ok && !string.IsNullOrEmpty(validate.LonHon) && strValue != "" && !ValidateBase.ValidateLonHon(strValue, validate.LonHon))
                ok = false;
            if (!ok)
                HTKKFile.SetNodeBackGroundPink(sView, iRow - 1, iCol - 1, HTKKFile.GetMessage(string.IsNullOrEmpty(validate.MessageID) ? "0403" : validate.MessageID));
            return ok;
        }

        /// <summary>
        /// Checks every sheet in use: each cell with rules, each date cell's format; a sheet with
        /// errors gets a pink tab and isValidData false. Then the form's KiemTra_{sheet} handler
        /// runs. firstSheetErr is the first sheet in error or -1.
        /// </summary>
        public static void WinDoWorkKiemTra(FpSpread winFpSpread)
        {
            firstSheetErr = -1;
            try
            {
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count && i < winFpSpread.Sheets.Count; i++)
                {
                    HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[i];
                    if (sInfo == null || !WinSettings.DicSheet.ContainsKey(sInfo.SheetName)) continue;
                    SheetView sView = winFpSpread.Sheets[i];
                    bool valid = true;
                    List<HTKKCMCCellInfo> statics = new List<HTKKCMCCellInfo>(sInfo.StaticCells);
                    foreach (HTKKCMCTableInfo table in sInfo.Tables)
                        if (table != null) statics.AddRange(table.Header.StaticCells.Concat(table.Footer.StaticCells));
                    foreach (HTKKCMCCellInfo cell in statics)
                    {
                        int row = cell.CellTemplate.RowIndex, col = cell.CellTemplate.ColIndex;
                        if (row < 1 || col < 1) continue;
                        if (sView.Cells[row - 1, col - 1].BackColor == Color.Pink)
                            HTKKFile.RemoveValidate(sView, row - 1, col - 1, false);
                        valid &= ValidateCell(sView, row, col, cell.Validate);
                        if (cell.Controltype == "14" && sView.Cells[row - 1, col - 1].Text.Trim() != "" && CheckFormatDateOnChange(sView.Cells[row - 1, col - 1].Text) == "")
                        {
                            HTKKFile.SetNodeBackGroundPink(sView, row - 1, col - 1, HTKKFile.GetMessage("0403"));
                            valid = false;
                        }
                    }
                    foreach (HTKKCMCTableInfo table in sInfo.Tables)
                    {
                        if (table == null || table.Location.DataLocationTemplateRowStart <= 0) continue;
                        for (int r = 0; r < table.RowsValues.Count; r++)
                            foreach (HTKKCMCTableCellInfo cell in table.RowsInfo.Cells)
                            {
                                int row = table.Location.DataLocationTemplateRowStart + r;
                                if (sView.Cells[row - 1, cell.CellTemplate.ColIndex - 1].BackColor == Color.Pink)
                                    HTKKFile.RemoveValidate(sView, row - 1, cell.CellTemplate.ColIndex - 1, false);
                                valid &= ValidateCell(sView, row, cell.CellTemplate.ColIndex, cell.Validate);
                            }
                    }
                    InvokeHandler("KiemTra_" + i, new Dictionary<string, object> { { "winFpSpread", winFpSpread }, { "activeSheet", i } });
                    sInfo.isValidData = valid;
                    winFpSpread.TabStrip[i].BackColor = valid ? Color.Empty : Color.Pink;
                    if (!valid && firstSheetErr == -1)
                        firstSheetErr = i;
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// A typed date normalised to dd/MM/yyyy ("5/3/24" → "05/03/2024", "05032024" →
        /// "05/03/2024"); "" when the text is no date.
        /// </summary>
        public static string CheckFormatDateOnChange(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            text = text.Trim();
            string[] parts = text.Split('/', '-', '.');
            if (parts.Length == 1 && text.Length == 8 && text.All(char.IsDigit))
                parts = new[] { text.Substring(0, 2), text.Substring(2, 2), text.Substring(4, 4) };
            if (parts.Length != 3)
                return "";
            if (parts[2].Length == 2)
                parts[2] = "20" + parts[2];
            int day, month, year;
            if (!int.TryParse(parts[0], out day) || !int.TryParse(parts[1], out month) || !int.TryParse(parts[2], out year))
                return "";
            if (year < 1900 || year > 9999 || month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month))
                return "";
            return day.ToString("00") + "/" + month.ToString("00") + "/" + year.ToString("0000");
        }
        #endregion

        #region Grid events
        private static Dictionary<string, object> CellArgs(FpSpread winFpSpread, int activeSheet, int iRow, int iCol)
        {
            return new Dictionary<string, object>
            {
                { "winFpSpread", winFpSpread }, { "activeSheet", activeSheet }, { "iRow", iRow }, { "iCol", iCol },
                { "sView", winFpSpread.Sheets[activeSheet] }
            };
        }

        /// <summary>A value changed (1-based row and column): the form's CellChange_{sheet} handler, then the table cell's rules.</summary>
        public static void CellChange(FpSpread winFpSpread, int activeSheet, int iRow, int iCol)
        {
            try
            {
                InvokeHandler("CellChange_" + activeSheet, CellArgs(winFpSpread, activeSheet, iRow, iCol));
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[activeSheet];
                if (sInfo == null) return;
                SheetView sView = winFpSpread.Sheets[activeSheet];
                foreach (HTKKCMCTableInfo table in sInfo.Tables)
                {
                    if (table == null) continue;
                    int r = iRow - table.Location.DataLocationTemplateRowStart;
                    if (r < 0 || r >= table.RowsValues.Count) continue;
                    HTKKCMCTableCellInfo cell = table.RowsInfo.Cells.FirstOrDefault(c => c.CellTemplate.ColIndex == iCol);
                    if (cell == null) continue;
                    int k = table.RowsInfo.Cells.IndexOf(cell);
                    while (table.RowsValues[r].RowValue.Count <= k) table.RowsValues[r].RowValue.Add("");
                    table.RowsValues[r].RowValue[k] = GetCellValue(sView, iRow, iCol, cell.Controltype);
                    if (sView.Cells[iRow - 1, iCol - 1].BackColor == Color.Pink)
                        HTKKFile.RemoveValidate(sView, iRow - 1, iCol - 1, false);
                    ValidateCell(sView, iRow, iCol, cell.Validate);
                }
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>The cell being edited when the sheet tab changes is committed as a change.</summary>
        public static void CellChangeBeforClickTab(FpSpread winFpSpread, int activeSheet, int iRow, int iCol)
        {
            CellChange(winFpSpread, activeSheet, iRow, iCol);
        }

        public static void CellClick(FpSpread winFpSpread, int activeSheet, int iRow, int iCol)
        {
            try { InvokeHandler("CellClick_" + activeSheet, CellArgs(winFpSpread, activeSheet, iRow, iCol)); }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        public static void CellEditchange(FpSpread winFpSpread, int activeSheet, int iRow, int iCol)
        {
            try { InvokeHandler("CellEditchange_" + activeSheet, CellArgs(winFpSpread, activeSheet, iRow, iCol)); }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>A cell filled by the Excel import: the form's CellFormatImport_{sheet} handler.</summary>
        public static void CellFormatImport(FpSpread winFpSpread, int activeSheet, int iRow, int iCol)
        {
            try { InvokeHandler("CellFormatImport_" + activeSheet, CellArgs(winFpSpread, activeSheet, iRow, iCol)); }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        public static void LeaveCell(FpSpread winFpSpread, int activeSheet, int iRow, int iCol, int iNewRow, int iNewCol)
        {
            try
            {
                Dictionary<string, object> args = CellArgs(winFpSpread, activeSheet, iRow, iCol);
                args.Add("iNewRow", iNewRow);
                args.Add("iNewCol", iNewCol);
                InvokeHandler("LeaveCell_" + activeSheet, args);
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>A button cell was pressed (0-based row and column, as the grid gives them).</summary>
        public static void ButtonClick(FpSpread winFpSpread, int iRow, int iCol)
        {
            try { InvokeHandler("ButtonClick_" + winFpSpread.ActiveSheetIndex, CellArgs(winFpSpread, winFpSpread.ActiveSheetIndex, iRow, iCol)); }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>A key on the grid (e) or a table key (F5-F8, keyData): the form's KeyPress_{sheet} handler.</summary>
        public static void KeyPress(FpSpread winFpSpread, int activeSheet, int iRow, int iCol, KeyPressEventArgs e, Keys keyData)
        {
            try
            {
                Dictionary<string, object> args = CellArgs(winFpSpread, activeSheet, iRow, iCol);
                args.Add("e", e);
                args.Add("keyData", keyData);
                InvokeHandler("KeyPress_" + activeSheet, args);
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>After rows or tables move: the form's UpdateFormula_{sheet} handler, then a recalculation.</summary>
        public static void UpdateFormula(FpSpread winFpSpread, int activeSheet)
        {
            try
            {
                InvokeHandler("UpdateFormula_" + activeSheet, new Dictionary<string, object> { { "winFpSpread", winFpSpread }, { "activeSheet", activeSheet } });
                winFpSpread.Sheets[activeSheet].RecalculateAll();
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        public static void SheetTabChange(FpSpread winFpSpread, int sheetTabIndex)
        {
            try
            {
                SheetTabClick(winFpSpread, sheetTabIndex);
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }
        #endregion

        #region Report and print
        /// <summary>
        /// Writes a value into a report cell (1-based): a check box prints "x", an empty value
        /// takes the default, a number cell gets a number, shown as on the input sheet (1.500.000).
        /// </summary>
        public static void SetCellExport(SheetView sView, int iRow, int iCol, string controltype, string value, string defaultValue, short sheetIndex, HTKKCMCTableInfo tableInfo)
        {
            try
            {
                if (iRow < 1 || iCol < 1) return;
                if (string.IsNullOrEmpty(value)) value = defaultValue ?? "";
                Cell cell = sView.Cells[iRow - 1, iCol - 1];
                if (controltype == "2")
                {
                    cell.Value = (value.ToUpper() == "TRUE" || value == "1" || value.ToUpper() == "X") ? "x" : "";
                    return;
                }
                if (controltype == "16")
                    WinSpreadProcess.InsertNumberCell(sView, iRow, iCol, value, new HTKKCMCValidate(), defaultValue);
                if (cell.CellType != null && (cell.CellType.GetType().Name == "NumberCellType" || cell.CellType.GetType().Name == "CurrencyCellType") && value != "")
                    cell.Value = ConvertHelpers.ConvertToDouble(value);
                else
                    cell.Text = value;
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// Prints the declaration: its report template filled from the grid, with the barcodes of
        /// the main sheet's XML when the menu asks for them, through the print option screen.
        /// </summary>
        public static void WinDoWorkPrint(FpSpread winFpSpread, HTKKPeriodInfo periodInfo)
        {
            try
            {
                UpdateObjectValue(winFpSpread, new Dictionary<int, int>());
                FpSpread report = new FpSpread();
                if (!WinFnProcess.WinLoadFromFile(report, WinSettings.ToKhaiInfo.ReportTemplates))
                    WinFnProcess.WinLoadFromFile(report, WinSettings.ToKhaiInfo.InterfaceTemplateExcel);
                WinSpreadProcess.fpSpDisplayReport(report, WinSettings.ToKhaiInfo.SheetInfos);
                SpreadPrint2.inThongTinDL(report);
                SpreadPrint2.SetupPageBreak(report);

                string[] barcodes = null;
                HTKKCMCSheetInfo main = WinSettings.ToKhaiInfo.SheetInfos.Count > 0 ? WinSettings.ToKhaiInfo.SheetInfos[0] : null;
                if (main != null && main.strPrintBarcode == "1")
                {
                    XmlDocument sheetXml = WinDoWorkGetExportSheetXML(winFpSpread.Sheets[0], main);
                    xmlExportTTinChung(sheetXml);
                    string data = sheetXml.OuterXml;
                    List<string> parts = getListBarcode(data, "");
                    barcodes = new string[parts.Count];
                    for (int i = 0; i < parts.Count; i++)
                        barcodes[i] = WinFnProcess.GetHeaderStringBarcode((i + 1).ToString(), parts.Count.ToString(), periodInfo) + parts[i];
                }
                frmHTKKPrintOption frm = new frmHTKKPrintOption(report, barcodes);
                frm.ShowDialog();
            }
            catch (Exception ex) { HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex); }
        }
        #endregion
    }
}

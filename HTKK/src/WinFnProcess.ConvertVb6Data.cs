/*
 * Converts one data XML file saved by the old application into the new application's format. It
 * first finds the new sheet name, form code and version, using the conversion mapping file and
 * then the menu configuration. It then loads the matching template, fills it from the old file and
 * saves it in the taxpayer's data folder. Static sections are filled cell by cell, through the
 * CELL_NEW to CELL_OLD map when an entry exists and by row-adjusted ID match otherwise. Dynamic
 * table sections are either split into cloned sections at marker rows or refilled with one
 * "###"-joined line per old row, and the rows gained shift everything below them. ROW_CONVERT
 * carries that shift from section to section, and iLastRowCompare tells later static lookups which
 * rows already carry it, so sections must be handled in template order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TAX.HTKK.Utilities.Core;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Text.RegularExpressions;
using System.IO;
using Ionic.Zip;

namespace HTKK
{
    public partial class WinFnProcess
    {
       #region Hàm dùng để convert dữ liệu từ VB6 qua
        /// <summary>
        /// listFileError is only appended to; each entry is the file name padded to 50 characters
        /// plus a message, and entries are concatenated with no separator. The method returns
        /// without an entry when the file name has no underscore, names a Header_01 file, or no
        /// template exists for the resolved sheet and version. It adds an entry and stops when no
        /// sheet or version is found, when a header table has no marker rows, or when any exception
        /// is caught; then no new file is written.
        /// </summary>
        public static void ConverDataVb6(string pathDataFileOld, out string listFileError)
        {
            // Bare file name without folder or ".xml"; it is the padded prefix of every error
            // entry this method appends.
            string fileName = "";
            listFileError = "";
            
            // Form code, read from the ID attribute two levels above the matching menu Sheet node;
            // it selects the special cases for the row offset, prefilled cells and output file
            // name.
            string curMauToKhai = string.Empty;
            // Form version with the dots removed, from VersionXML or, for KHBS files, VersionKHBS;
            // it forms part of the template and output file names.
            string curVersionToKhai = string.Empty;
            // File name with any leading "bs"-style token removed; sheet names are matched against
            // it as prefixes.
            string sheetIDOld = string.Empty;
            // Sheet-name part of the old file name; the output name is built by replacing it with
            // dataFileNew.
            string dataFileOld = string.Empty;
            string dataFileNew = string.Empty;
            string sheetID = string.Empty;
            string templatePath = string.Empty;
            string CellID = string.Empty;
            // Row threshold for static cell lookups: template rows above it have already been
            // shifted down by ROW_CONVERT, so the lookup subtracts that shift again. The table
            // branches raise it.
            int iLastRowCompare = 0;
            // Form codes whose tables split at rows marked "x" or with PageBreak "1". Membership
            // is tested with IndexOf on this string, so any code that appears as a substring
            // counts.
            const string SHEET_TAKE_ALL_DATA = "01;94;96;97;03";

            try
            {
                #region Xác định thông tin sheet cần chuyển đổi

                // Example: a path ending in "\AB_CD_12.xml" yields "AB_CD_12". Replace removes
                // every ".xml" occurrence, not only the extension.
                string fullpathFileOld = pathDataFileOld;

                int indexGach = pathDataFileOld.LastIndexOf("\\");
                string fullFileName = fullpathFileOld.Substring(indexGach + 1, pathDataFileOld.Length - indexGach - 1);
                fullFileName = fullFileName.Replace(".xml", "");
                fileName = fullFileName;

                // A name without an underscore cannot be split into sheet name and period, so the
                // file is skipped silently with no error entry.
                if (fullFileName.IndexOf("_") == -1)
                    return;

                // Files whose name contains "Header_01" are skipped here, also without an error
                // entry.
                if (fullFileName.IndexOf("Header_01") > -1)
                    return;

                sheetIDOld = fullFileName;
                // Example: "bs_AB_CD" becomes "AB_CD". Replace removes every occurrence of the
                // first token plus its underscore, not just the leading one.
                if (fullFileName.IndexOf("bs") == 0)
                    sheetIDOld = fullFileName.Replace(fullFileName.Split('_')[0] + "_", "");

                XmlDataDocument xmlDoc = new XmlDataDocument();
                XmlDocument xmlMapping = new XmlDocument();

                // The mapping is read as text through HTKKFile.LoadFile and parsed with LoadXml.
                // Its Map nodes give old-to-new sheet names, row offsets and cell pairs.
                xmlMapping.LoadXml(HTKKFile.LoadFile("ConverDataFile.xml"));

                // Sheet definitions come from the menu document held in WinSettings. The
                // grandparent of each Sheet node carries the form's ID and version attributes read
                // below.
                xmlDoc = WinSettings.xmlDocMenu;

                XmlNodeList nodeListSheet = xmlDoc.SelectNodes("/Root/Menu/Validity/Sheet");

                XmlNodeList nodeListMap = null;

                // The lookup through the mapping file comes first. The fallback below runs only
                // while any of the resolved values is still empty.
                if (HTKKFormater.isNullString(dataFileNew) || HTKKFormater.isNullString(dataFileNew) || HTKKFormater.isNullString(curMauToKhai) || HTKKFormater.isNullString(curVersionToKhai))
                {
                    #region Xác định được phiên bản mới của tờ khai từ bảng mapping và file config
                    nodeListMap = xmlMapping.SelectNodes("/Root/Map");
                    foreach (XmlNode node in nodeListMap)
                    {
                        // The first Map whose DataFileOld is a prefix of sheetIDOld is used. The
                        // break after the inner loop stops the search even when no Sheet matched,
                        // which leaves the form code empty for the fallback.
                        if (node.Attributes["DataFileOld"] != null && sheetIDOld.IndexOf(node.Attributes["DataFileOld"].Value) == 0)
                        {
                            dataFileOld = node.Attributes["DataFileOld"] == null ? "" : node.Attributes["DataFileOld"].Value;
                            dataFileNew = node.Attributes["DataFile"] == null ? "" : node.Attributes["DataFile"].Value;

                            foreach (XmlNode node1 in nodeListSheet)
                            {
                                // Adding "_" to both sides limits matches to underscore
                                // boundaries: DataFile "AB" matches "AB_CD" but not "ABC".
                                if (node1.Attributes["DataFile"] != null && (dataFileNew + "_").IndexOf(node1.Attributes["DataFile"].Value.ToString() + "_") == 0)
                                {
                                    curMauToKhai = node1.ParentNode.ParentNode.Attributes["ID"] == null ? "" : node1.ParentNode.ParentNode.Attributes["ID"].Value;
                                    curVersionToKhai = node1.ParentNode.ParentNode.Attributes["VersionXML"] == null ? "" : node1.ParentNode.ParentNode.Attributes["VersionXML"].Value.Replace(".", "");
                                    // A file name containing "KHBS" takes the
                                    // supplementary-declaration version attribute instead of
                                    // VersionXML.
                                    if (fullFileName.IndexOf("KHBS") >= 0)
                                        curVersionToKhai = node1.ParentNode.ParentNode.Attributes["VersionKHBS"] == null ? "" : node1.ParentNode.ParentNode.Attributes["VersionKHBS"].Value.Replace(".", "");
                                    break;
                                }
                            }

                            break;
                        }
                    }

                    #endregion
                }

                if (HTKKFormater.isNullString(dataFileNew) || HTKKFormater.isNullString(dataFileNew) || HTKKFormater.isNullString(curMauToKhai) || HTKKFormater.isNullString(curVersionToKhai))
                {
                    #region Xác định được phiên bản mới của tờ khai từ file config

                    foreach (XmlNode node in nodeListSheet)
                    {
                        // Fallback without a mapping: sheetIDOld must start with a non-empty
                        // DataFile plus "_", and the "KHBS" sheet is excluded from this match.
                        if (node.Attributes["DataFile"] != null &&
                            sheetIDOld.IndexOf(node.Attributes["DataFile"].Value + "_") == 0 &&
                            !HTKKFormater.isNullString(node.Attributes["DataFile"].Value) &&
                            !node.Attributes["DataFile"].Value.Equals("KHBS"))
                        {
                            #region ---- Code mới Lấy Phụ Lục
                            // Remainder after the sheet name, for example "AB_Q3" with DataFile
                            // "AB" gives "Q3". Replace removes every occurrence of the prefix.
                            string strKYLAP = sheetIDOld.Replace(node.Attributes["DataFile"].Value + "_", "");
                            // A candidate is skipped when the remainder starts with none of the
                            // listed prefixes, is longer than two characters and its first two
                            // characters convert to 0. Example: "0012" is skipped, while "1212"
                            // and "Q3" are kept.
                            if (!strKYLAP.StartsWith("DT") && !strKYLAP.StartsWith("CTDC") && !strKYLAP.StartsWith("LNDC") && !strKYLAP.StartsWith("L") && !strKYLAP.StartsWith("KTN") && !strKYLAP.StartsWith("CD") && !strKYLAP.StartsWith("Q") && strKYLAP.Length > 2 && ConvertHelpers.ConvertToInt(strKYLAP.Substring(0, 2)) == 0 && !strKYLAP.StartsWith("DK"))
                            {
                                continue;
                            }
                            else if (strKYLAP.StartsWith("DK") && node.Attributes["DataFile"].Value.IndexOf("DK") == -1)
                            {
                                continue;
                            }
                            #endregion

                            // With no mapping entry the old and new sheet names are the same.
                            dataFileOld = node.Attributes["DataFile"] == null ? "" : node.Attributes["DataFile"].Value;
                            dataFileNew = node.Attributes["DataFile"] == null ? "" : node.Attributes["DataFile"].Value;
                            curMauToKhai = node.ParentNode.ParentNode.Attributes["ID"] == null ? "" : node.ParentNode.ParentNode.Attributes["ID"].Value;
                            curVersionToKhai = node.ParentNode.ParentNode.Attributes["VersionXML"] == null ? "" : node.ParentNode.ParentNode.Attributes["VersionXML"].Value.Replace(".", "");
                            if (fullFileName.IndexOf("KHBS") >= 0)
                                curVersionToKhai = node.ParentNode.ParentNode.Attributes["VersionKHBS"] == null ? "" : node.ParentNode.ParentNode.Attributes["VersionKHBS"].Value.Replace(".", "");
                            break;
                        }
                    }

                    #endregion
                }

                // When either lookup leaves a value missing, the "version not found in the new
                // application" entry is added and nothing is converted.
                if (HTKKFormater.isNullString(dataFileNew) || HTKKFormater.isNullString(dataFileNew) || HTKKFormater.isNullString(curMauToKhai) || HTKKFormater.isNullString(curVersionToKhai))
                {
                    listFileError += fileName.PadRight(50, ' ') + "Không tìm thấy phiên bản tờ khai trên ứng dụng mới.";
                    return;
                }

                #endregion

                // Map nodes for the new sheet, selected by an XPath built by string concatenation.
                // They supply both the row offset and the cell pairs below.
                nodeListMap = xmlMapping.SelectNodes("/Root/Map[@DataFile='" + dataFileNew + "']");
                int STARTROW_CHANGE = 0;
                //Lấy thông số STARTROW_CHANGE  ứng dụng mới và ứng dụng cũ (chỉ đối với Phụ lục 01) 
                if (curMauToKhai == "01")
                {
                    foreach (XmlNode nodeMap in nodeListMap)
                    {
                        if (nodeMap.Attributes["ROW_NCKT_HTKK"] != null)
                        {
                            // The first Map node carrying ROW_NCKT_HTKK supplies the offset.
                            STARTROW_CHANGE = ConvertHelpers.ConvertToInt(nodeMap.Attributes["ROW_NCKT_HTKK"].Value);
                            break;
                        }
                    }
                }

                // Maps a CELL_NEW ID to its CELL_OLD ID. Map nodes missing either attribute, or
                // with an empty value, contribute nothing.
                Dictionary<string, string> dicNew_Old = new Dictionary<string, string>();

                foreach (XmlNode nodeMap in nodeListMap)
                {
                    if (nodeMap.Attributes["CELL_NEW"] != null && nodeMap.Attributes["CELL_OLD"] != null &&
                        !HTKKFormater.isNullString(nodeMap.Attributes["CELL_NEW"].Value) && !HTKKFormater.isNullString(nodeMap.Attributes["CELL_OLD"].Value))
                    {
                        HTKKFile.AddOrUpdateDicStr(dicNew_Old, nodeMap.Attributes["CELL_NEW"].Value, nodeMap.Attributes["CELL_OLD"].Value);
                    }
                }

                sheetID = fullFileName.Substring(fullFileName.IndexOf(dataFileOld));
                sheetID = fullFileName.Replace(dataFileOld + "_", "");

                // Template file name pattern: "<new sheet>_<version without dots>.xml" under the
                // templates folder.
                templatePath = HTKKConfig.INTERFACE_TEMPLATES + @"\xml\" + dataFileNew + "_" + curVersionToKhai + ".xml";

                XmlDocument xmlTemplate = new XmlDocument();
                XmlDocument xmlOld = new XmlDocument();
                // A missing template ends the method with no error entry, so the caller sees no
                // failure for this file.
                if (!File.Exists(templatePath))
                    return; //Nếu không có file mẫu thì không convert

                xmlTemplate.Load(templatePath);

                // Both documents use the /Sections/Section layout. Template sections are rewritten
                // in place and the whole template is saved as the new file.
                xmlOld.Load(pathDataFileOld); //Load up file dữ liệu của phần mềm cũ


                XmlNodeList templateSections = xmlTemplate.SelectNodes("/Sections/Section");
                XmlNodeList sheetSections = xmlOld.SelectNodes("/Sections/Section");

                // ROW_CONVERT is the cumulative number of rows added by the table sections handled
                // so far. countPB counts cloned sections across all sections and is never reset.
                int ROW_CONVERT = 0;
                int countPB = 0;

                foreach (XmlNode templateSheetSection in templateSections)
                {
                    #region Nếu cấu hình xml B01 , B02  xxx**************

                    // Dynamic "0" marks a static section filled cell by cell; every other value is
                    // a table. Every template section must carry this attribute.
                    if (templateSheetSection.Attributes["Dynamic"].Value == "0")
                    {
                        #region Ko refresh row
                        // Flattens the cells of every static old section (Section, then its
                        // children, then their cells) into one list. The lookups below search all
                        // of them, and the first match wins.
                        List<XmlNode> nodeCopyOld = new List<XmlNode>();
                        foreach (XmlNode sheetSection_one in sheetSections)
                        {
                            if (sheetSection_one.Attributes["Dynamic"].Value == "0")
                            {
                                foreach (XmlNode sheetSection_child in sheetSection_one)
                                {
                                    foreach (XmlNode sheetSection in sheetSection_child)
                                    {
                                        nodeCopyOld.Add(sheetSection);
                                    }
                                }
                            }
                        }
                        // Only the cells under the template section's first child are filled.
                        XmlNodeList nodelistSheetCell = templateSheetSection.ChildNodes[0].ChildNodes;
                        foreach (XmlNode sheetData in nodelistSheetCell)
                        {

                            #region Ghi sẵn Giá trị trường trọng tâm tự ghi tay Giá trị bắt buộc theo tờ khai Tỉnh Xuất bản**************

                            // Form "30" with a "01_1_TTS" sheet gets a fixed value in B_15. The
                            // matching below can still overwrite it if an old cell maps to B_15.
                            if (curMauToKhai == "30" && dataFileNew.IndexOf("01_1_TTS") > -1)
                            {
                                if (sheetData.Attributes["CellID"].Value == "B_15")
                                {
                                    sheetData.Attributes["Value"].Value = "VB6";
                                }
                            }

                            #endregion

                            string cellID = "";
                            string newCellID = "";
                            string sheetCellId = sheetData.Attributes["CellID"].Value;

                            #region Xử lý Cell_Id của ứng dụng cũ không có row STARROW_CHANGE
                            // Builds the dictionary key from the template cell. Example: template
                            // "C_20", STARTROW_CHANGE 0, ROW_CONVERT 5, iLastRowCompare 12: 20 >
                            // 12, so the key is "C_15". With iLastRowCompare 25 the key stays
                            // "C_20".
                            if (sheetCellId.IndexOf("_") > -1)
                            {
                                if (ConvertHelpers.ConvertToInt(sheetCellId.Split('_')[1]) + STARTROW_CHANGE - ROW_CONVERT > iLastRowCompare)
                                {
                                    cellID = sheetCellId.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetCellId.Split('_')[1]) + STARTROW_CHANGE - ROW_CONVERT);
                                }
                                else
                                {
                                    cellID = sheetCellId.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetCellId.Split('_')[1]) + STARTROW_CHANGE);
                                }
                            }

                            #endregion
                            // A template ID without "_" leaves the key empty. A miss leaves
                            // newCellID null, which sends the cell to the direct-match branch.
                            dicNew_Old.TryGetValue(cellID, out newCellID);

                            if (!HTKKFormater.isNullString(newCellID))
                            {
                                // An old cell matches when its row plus STARTROW_CHANGE equals the
                                // mapped row minus STARTROW_CHANGE plus ROW_CONVERT. Example:
                                // STARTROW_CHANGE 2, ROW_CONVERT 0, mapped "D_14": newStrCompare
                                // "D_12" matches old cell "D_10", whose oldCellConvert is "D_12".
                                for (int i = 0; i < nodeCopyOld.Count; i++)
                                {
                                    string oldCell = ConvertHelpers.ConvertToString(nodeCopyOld[i].Attributes["CellID"].Value);
                                    string[] oldIndexSheet = oldCell.Split('_');
                                    string oldCellConvert = oldIndexSheet[0] + "_" + (ConvertHelpers.ConvertToInt(oldIndexSheet[1]) + STARTROW_CHANGE);
                                    string[] newIndex = newCellID.Split('_');
                                    string newStrCompare = newIndex[0] + "_" + (ConvertHelpers.ConvertToInt(newIndex[1]) - STARTROW_CHANGE + ROW_CONVERT);
                                    if (newStrCompare == oldCellConvert)
                                    {

                                        string val_src = nodeCopyOld[i].Attributes["Value"].Value;
                                        #region format value

                                        // For sheet "01_1_BC26_AC", a value containing "{" is
                                        // replaced by the entry in CoQuanThueQuanLy for the code
                                        // between the braces (text after the first "{" with "}"
                                        // removed).
                                        if (val_src.IndexOf("{") > -1 && dataFileNew == "01_1_BC26_AC")
                                        {
                                            string CodeCQT = val_src.Split('{')[1].Replace("}", "");
                                            val_src = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy[CodeCQT];
                                        }
                                        // Keeps only the text after the first " - " when it is not
                                        // at position 0. Example: "5 - ABC" becomes "ABC".
                                        if (val_src.IndexOf(" - ") > 0)
                                            val_src = val_src.Substring(val_src.IndexOf(" - ") + 3);
                                        // Only when the nine-space run occurs at least twice
                                        // (Split gives more than two parts) is the first piece
                                        // kept. Example: "A", nine spaces, "B", nine spaces, "C"
                                        // becomes "A"; a single run leaves the value unchanged.
                                        if (val_src.IndexOf("         ") > -1)
                                        {
                                            if (System.Text.RegularExpressions.Regex.Split(val_src, "         ").Length > 2)
                                            {
                                                val_src = System.Text.RegularExpressions.Regex.Split(val_src, "         ")[0];
                                            }
                                        }
                                        #endregion
                                        // The first matching old cell wins; later matches are not
                                        // examined.
                                        sheetData.Attributes["Value"].Value = val_src;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // With no map entry, the old row plus STARTROW_CHANGE is compared
                                // with the template CellID as it stands, not reduced by
                                // ROW_CONVERT, and only the " - " prefix is trimmed.
                                int j = 0;
                                for (j = 0; j < nodeCopyOld.Count; j++)
                                {
                                    string oldCell = ConvertHelpers.ConvertToString(nodeCopyOld[j].Attributes["CellID"].Value);
                                    string[] oldIndexSheet = oldCell.Split('_');
                                    string oldCellConvert = oldIndexSheet[0] + "_" + (ConvertHelpers.ConvertToInt(oldIndexSheet[1]) + STARTROW_CHANGE);

                                    if (sheetData.Attributes["CellID"].Value == oldCellConvert)
                                    {
                                        string val_src = nodeCopyOld[j].Attributes["Value"].Value;
                                        if (val_src.IndexOf(" - ") > 0)
                                            val_src = val_src.Substring(val_src.IndexOf(" - ") + 3);
                                        sheetData.Attributes["Value"].Value = val_src;

                                        break;
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region refresh row

                        // Reads the table's template start row, its RowInfo node (the row layout)
                        // and its optional Header node from the template section.
                        XmlNode rowInfo = null;
                        XmlNode Header_Info = null;

                        //Row start của bảng table dùng trong tờ khai template
                        int rowStartTemplate = 0;
                        foreach (XmlNode node in templateSheetSection.ChildNodes)
                        {
                            if (node.Name == "Location")
                            {
                                foreach (XmlNode node1 in node.ChildNodes)
                                {
                                    if (node1.Name == "DataLocationTemplateRowStart")
                                        rowStartTemplate = ConvertHelpers.ConvertToInt(node1.InnerText);
                                }
                            }
                            if (node.Name == "RowInfo")
                                rowInfo = node;
                            if (node.Name == "Header")
                                Header_Info = node;
                        }
                        // With a Header, the first header cell identifies the old table. Otherwise
                        // the first RowInfo cell does; its CellID is a column only, so a row is
                        // appended below.
                        XmlNode rowInfo_template = null;
                        if (Header_Info != null)
                        {
                            rowInfo_template = Header_Info.FirstChild;
                        }
                        else
                            rowInfo_template = rowInfo.FirstChild;

                        XmlNode sheetNodeRow = null;
                        // Only the first child of each old section is examined. The inner break
                        // leaves only the cell loop, so the last old section that matches wins.
                        foreach (XmlNode sheetSection_one in sheetSections)
                        {
                            XmlNode nodeChildOfSheetSection = null;
                            if (sheetSection_one.HasChildNodes)
                                nodeChildOfSheetSection = sheetSection_one.FirstChild;

                            if (nodeChildOfSheetSection != null && nodeChildOfSheetSection.HasChildNodes)
                            {
                                foreach (XmlNode dataNode in nodeChildOfSheetSection.ChildNodes)
                                {
                                    if (Header_Info != null)
                                    {
                                        if (dataNode.Attributes["CellID"].Value == rowInfo_template.Attributes["CellID"].Value)
                                        {
                                            sheetNodeRow = nodeChildOfSheetSection.ParentNode;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Example: first RowInfo column "B", rowStartTemplate 20,
                                        // STARTROW_CHANGE 0 gives "B_20".
                                        CellID = rowInfo_template.Attributes["CellID"].Value.ToString() + "_" + (rowStartTemplate - STARTROW_CHANGE);
                                        if (dataNode.Attributes["CellID"].Value == CellID)
                                        {
                                            sheetNodeRow = nodeChildOfSheetSection.ParentNode;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        XmlNodeList sheetNodeRowChilds = null;

                        //nodelist cell của bảng table    
                        if (sheetNodeRow != null && sheetNodeRow.HasChildNodes)
                            sheetNodeRowChilds = sheetNodeRow.ChildNodes;
                        else
                        {
                            continue;
                        }

                        // ROW_CHANGE_COMPARE is the highest old row consumed. It is shared by all
                        // clones, so each clone continues after the rows used by the previous one.
                        // countRowInsert counts data rows written across all clones and also
                        // offsets header matching.
                        int ROW_CHANGE_COMPARE = 0;
                        int countRowInsert = 0;
                        string cellID = "";
                        string strRow = "";

                        List<XmlNode> listNodeSplit = new List<XmlNode>(); //List node cell trong xml

                        // One cloned template section is made for each marker row: a last cell of
                        // "x" or with PageBreak "1" for forms in SHEET_TAKE_ALL_DATA, or every row
                        // when a Header exists and the form is not in that list.
                        foreach (XmlNode sheetNodeRowChild in sheetNodeRowChilds)
                        {
                            if ((sheetNodeRowChild.LastChild.Attributes["Value"].Value == "x" && SHEET_TAKE_ALL_DATA.IndexOf(curMauToKhai) > -1) ||
                                (sheetNodeRowChild.LastChild.Attributes["PageBreak"] != null && sheetNodeRowChild.LastChild.Attributes["PageBreak"].Value == "1" && SHEET_TAKE_ALL_DATA.IndexOf(curMauToKhai) > -1) ||
                                (Header_Info != null && SHEET_TAKE_ALL_DATA.IndexOf(curMauToKhai) == -1))
                            {
                                countPB++;
                                XmlNode sheetNodeNew = templateSheetSection.Clone();
                                listNodeSplit.Add(sheetNodeNew);
                            }
                        }
                        // A header table with no marker row adds the "no hydropower plant" entry
                        // and ends the whole conversion, so no file is saved.
                        if (Header_Info != null && listNodeSplit.Count == 0)
                        {
                            listFileError += fileName.PadRight(50, ' ') + "Không có nhà máy thủy điện.";
                            return;
                        }
                        
                        if (listNodeSplit.Count > 0) // có Node cell cần refresh
                        {
                            // Each clone receives header values and data rows from the old table
                            // in turn.
                            for (int j = 0; j < listNodeSplit.Count; j++)
                            {
                                // Re-reads rowStartTemplate, RowInfo and Header from the clone, so
                                // values go into the clone's own nodes and not the original
                                // template section's.
                                foreach (XmlNode node in listNodeSplit[j].ChildNodes)
                                {
                                    if (node.Name == "Location")
                                    {
                                        foreach (XmlNode node1 in node.ChildNodes)
                                        {
                                            if (node1.Name == "DataLocationTemplateRowStart")
                                                rowStartTemplate = ConvertHelpers.ConvertToInt(node1.InnerText);
                                        }
                                    }
                                    if (node.Name == "RowInfo")
                                        rowInfo = node;
                                    if (node.Name == "Header")
                                        Header_Info = node;
                                }

                                int iIndexSearchCell = 0;
                                strRow = "";
                                string compareRow = "";
                                CellID = "";
                                // The old rows are walked again for every clone; the
                                // ROW_CHANGE_COMPARE check skips rows already consumed.
                                foreach (XmlNode node in sheetNodeRowChilds)
                                {
                                    cellID = node.FirstChild.Attributes["CellID"].Value.ToString();
                                    cellID = cellID.Split('_')[1];
                                    // Only a row numbered above every earlier row is processed,
                                    // and its number becomes the new maximum and the static
                                    // threshold iLastRowCompare. A row whose number is not above
                                    // the maximum so far is skipped.
                                    if (ConvertHelpers.ConvertToInt(cellID) > ROW_CHANGE_COMPARE)
                                    {
                                        ROW_CHANGE_COMPARE = ConvertHelpers.ConvertToInt(cellID);
                                        iLastRowCompare = ROW_CHANGE_COMPARE;
                                        // A marker row: its values fill the clone's header, and
                                        // the second marker row inside one clone closes it.
                                        if ((node.LastChild.Attributes["Value"].Value == "x" && SHEET_TAKE_ALL_DATA.IndexOf(curMauToKhai) > -1) ||
                                            (node.LastChild.Attributes["PageBreak"] != null && node.LastChild.Attributes["PageBreak"].Value == "1" && SHEET_TAKE_ALL_DATA.IndexOf(curMauToKhai) > -1) ||
                                            (SHEET_TAKE_ALL_DATA.IndexOf(curMauToKhai) == -1 && node.HasChildNodes))
                                        {
                                            iIndexSearchCell++;
                                            foreach (XmlNode nodeCell in node.ChildNodes)
                                            {
                                                foreach (XmlNode templateCell in Header_Info.ChildNodes)
                                                {
                                                    // Example: old cell "C_8" with countRowInsert 3 is
                                                    // compared with "C_11". Every header cell with that
                                                    // ID receives the trimmed value.
                                                    compareRow = nodeCell.Attributes["CellID"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(nodeCell.Attributes["CellID"].Value.ToString().Split('_')[1]) + countRowInsert);
                                                    if (templateCell.Attributes["CellID"].Value.ToString() == compareRow)
                                                    {
                                                        string val_src = nodeCell.Attributes["Value"].Value;
                                                        if (val_src.IndexOf(" - ") > 0)
                                                            val_src = val_src.Substring(val_src.IndexOf(" - ") + 3);
                                                        if (val_src.IndexOf("         ") > -1)
                                                        {
                                                            if (System.Text.RegularExpressions.Regex.Split(val_src, "         ").Length > 2)
                                                            {
                                                                val_src = System.Text.RegularExpressions.Regex.Split(val_src, "         ")[0]; ;
                                                            }
                                                        }
                                                        templateCell.Attributes["Value"].Value = val_src;
                                                    }
                                                }
                                            }
                                            // Second marker row for this clone: the next clone, if
                                            // any, is positioned and seeded, then the break ends
                                            // this clone's walk over the old rows.
                                            if (iIndexSearchCell == 2)
                                            {
                                                //Còn Node phía sau thì mới insert Node Sheet trống cho nó
                                                if (j < listNodeSplit.Count - 1)
                                                {
                                                    XmlNode nodeCopy = listNodeSplit[j + 1];

                                                    XmlNode rowInfoCopy = null;
                                                    XmlNode rowInfoTemplate = null;
                                                    XmlNode rowHeaderTemplate = null;
                                                    XmlNode sheetNodeRowCopy = null;
                                                    XmlNode sheetNodeRowHeaderTempCopy = null;

                                                    // Collects the next clone's four Location row
                                                    // positions and its Header.
                                                    foreach (XmlNode node1 in nodeCopy.ChildNodes)
                                                    {
                                                        if (node1.Name == "Location")
                                                        {
                                                            foreach (XmlNode node2 in node1.ChildNodes)
                                                            {
                                                                if (node2.Name == "TableTemplateRowStart")
                                                                    rowInfoTemplate = node2;
                                                                if (node2.Name == "TableReportRowStart")
                                                                    sheetNodeRowCopy = node2;
                                                                if (node2.Name == "DataLocationTemplateRowStart")
                                                                    rowInfoCopy = node2;
                                                                if (node2.Name == "DataLocationReportRowStart")
                                                                    sheetNodeRowHeaderTempCopy = node2;
                                                            }
                                                        }
                                                        if (node1.Name == "RowInfo")
                                                            rowInfo = node1;
                                                        if (node1.Name == "Header")
                                                            rowHeaderTemplate = node1;
                                                    }
                                                    // Each position moves down by the rows written so
                                                    // far plus ROW_CONVERT plus 3. Example: 10 with
                                                    // countRowInsert 4 and ROW_CONVERT 0 becomes 17.
                                                    if (rowInfoTemplate != null)
                                                        rowInfoTemplate.InnerText = ((ConvertHelpers.ConvertToInt(rowInfoTemplate.InnerText) + countRowInsert + ROW_CONVERT + 3)).ToString();
                                                    if (sheetNodeRowCopy != null)
                                                        sheetNodeRowCopy.InnerText = ((ConvertHelpers.ConvertToInt(sheetNodeRowCopy.InnerText) + countRowInsert + ROW_CONVERT + 3)).ToString();
                                                    if (rowInfoCopy != null)
                                                        rowInfoCopy.InnerText = ((ConvertHelpers.ConvertToInt(rowInfoCopy.InnerText) + countRowInsert + ROW_CONVERT + 3)).ToString();
                                                    if (sheetNodeRowHeaderTempCopy != null)
                                                        sheetNodeRowHeaderTempCopy.InnerText = ((ConvertHelpers.ConvertToInt(sheetNodeRowHeaderTempCopy.InnerText) + countRowInsert + ROW_CONVERT + 3)).ToString();
                                                    string strNoiden = "";
                                                    if (rowHeaderTemplate != null)
                                                    {
                                                        // Every header cell of the next clone moves to the
                                                        // row just above its shifted
                                                        // DataLocationTemplateRowStart; for example 17 puts
                                                        // the header on row 16.
                                                        foreach (XmlNode node12 in rowHeaderTemplate.ChildNodes)
                                                        {
                                                            strNoiden = node12.Attributes["CellID"].Value.ToString().Split('_')[0];
                                                            node12.Attributes["CellID"].Value = strNoiden + "_" + (ConvertHelpers.ConvertToInt(rowInfoCopy.InnerText) - 1).ToString();
                                                        }

                                                        // Seeds the next clone's header from this marker
                                                        // row, matching column plus (row + countRowInsert)
                                                        // as above, but without value trimming.
                                                        foreach (XmlNode node12 in node.ChildNodes)
                                                        {
                                                            foreach (XmlNode templateCell in rowHeaderTemplate.ChildNodes)
                                                            {
                                                                compareRow = node12.Attributes["CellID"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(node12.Attributes["CellID"].Value.ToString().Split('_')[1]) + countRowInsert);
                                                                if (templateCell.Attributes["CellID"].Value.ToString() == compareRow)
                                                                {
                                                                    templateCell.Attributes["Value"].Value = node12.Attributes["Value"].Value;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // TableSTTLocation keeps its column on the header
                                                    // row; TableReportSTTLocation keeps its column on
                                                    // the shifted TableReportRowStart plus 1.
                                                    strNoiden = listNodeSplit[j + 1].Attributes["TableSTTLocation"].Value.ToString().Split('_')[0];
                                                    listNodeSplit[j + 1].Attributes["TableSTTLocation"].Value = strNoiden + "_" + (ConvertHelpers.ConvertToInt(rowInfoCopy.InnerText) - 1).ToString();
                                                    strNoiden = listNodeSplit[j + 1].Attributes["TableReportSTTLocation"].Value.ToString().Split('_')[0];
                                                    listNodeSplit[j + 1].Attributes["TableReportSTTLocation"].Value = strNoiden + "_" + (Convert.ToInt32(sheetNodeRowCopy.InnerText) + 1).ToString();
                                                }
                                                iIndexSearchCell = 0;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // Data row: its cell values, nine-space trimmed, are
                                            // joined with "###" into one line of the clone's
                                            // table.
                                            if ((iIndexSearchCell == 2) == false)
                                            {
                                                #region Đối với tờ Đăng ký chương trình ưu đãi thuế TNDN _ 12 PL 03-2/TNDN_2015
                                                strRow = "";
                                                int templateColLocation = ConvertHelpers.ConvertToInt(node.FirstChild.Attributes["CellID"].Value.Split('_')[1]);
                                                int reportColLocation = ConvertHelpers.ConvertToInt(Header_Info.FirstChild.Attributes["CellID"].Value.Split('_')[1]);

                                                foreach (XmlNode childNode in node)//node-duyet tung hang (row) trong sheetNodeRowChilds
                                                {
                                                    string val_src = childNode.Attributes["Value"].Value;
                                                    if (val_src.IndexOf("         ") > -1)
                                                    {
                                                        if (System.Text.RegularExpressions.Regex.Split(val_src, "         ").Length > 2)
                                                        {
                                                            val_src = System.Text.RegularExpressions.Regex.Split(val_src, "         ")[0];
                                                        }
                                                    }
                                                    strRow += val_src + "###";
                                                }
                                                // The clone's last child holds the line; it is
                                                // cloned and inserted after itself, so the last
                                                // child is always a spare copy for the next row.
                                                // Example: values "1", "ABC", "0" give
                                                // "1###ABC###0".
                                                countRowInsert++;
                                                strRow = strRow.Substring(0, strRow.LastIndexOf("###"));
                                                XmlNode rowInfocustom = listNodeSplit[j].LastChild;
                                                rowInfocustom.InnerText = strRow;
                                                if (rowInfocustom.Attributes["RowDisplay"] != null)
                                                    rowInfocustom.Attributes["RowDisplay"].Value = "1";
                                                XmlNode sheetNodeNew1 = rowInfocustom.Clone();
                                                listNodeSplit[j].InsertAfter(sheetNodeNew1, rowInfocustom);
                                                #endregion
                                            }
                                        }
                                    }
                                }
                                // Drops the spare copy left by the last insert. countRowInsert is
                                // cumulative, so this runs for every clone once any data row has
                                // been written.
                                if (countRowInsert > 0)
                                    listNodeSplit[j].RemoveChild(listNodeSplit[j].LastChild); //xóa Cell cuối Node sheet transform
                            }

                            // Example for the second formula: countPB 2 and countRowInsert 5 add
                            // 2*2 + 5 - 1 - 2 = 6 to ROW_CONVERT.
                            if (countPB == 0)
                                ROW_CONVERT = ROW_CONVERT + countRowInsert - 1;
                            else
                                ROW_CONVERT = ROW_CONVERT + countPB * 2 + countRowInsert - 1 - 2;

                            // Shifts every Header and Cells entry in all sections whose row is
                            // above rowStartTemplate - ROW_CONVERT (rowStartTemplate now holds the
                            // last clone's value). CellID2 must exist; the other reference
                            // attributes are optional.
                            foreach (XmlNode sheetSection in templateSheetSection.ParentNode.ChildNodes)
                            {
                                foreach (XmlNode sheetData in sheetSection)
                                {
                                    if (sheetData.Name == "Header" || sheetData.Name == "Cells")
                                    {
                                        foreach (XmlNode sheetData_one in sheetData.ChildNodes)
                                        {
                                            cellID = sheetData_one.Attributes["CellID"].Value.ToString();
                                            cellID = cellID.Split('_')[1];

                                            if (rowStartTemplate - ROW_CONVERT < ConvertHelpers.ConvertToInt(cellID))
                                            {
                                                sheetData_one.Attributes["CellID"].Value = sheetData_one.Attributes["CellID"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["CellID"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                sheetData_one.Attributes["CellID2"].Value = sheetData_one.Attributes["CellID2"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["CellID2"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                if (sheetData_one.Attributes["CellID3"] != null)
                                                    sheetData_one.Attributes["CellID3"].Value = sheetData_one.Attributes["CellID3"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["CellID3"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                if (sheetData_one.Attributes["ChildCell"] != null)
                                                    sheetData_one.Attributes["ChildCell"].Value = sheetData_one.Attributes["ChildCell"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["ChildCell"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                if (sheetData_one.Attributes["SelectedValue"] != null)
                                                    sheetData_one.Attributes["SelectedValue"].Value = sheetData_one.Attributes["SelectedValue"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["SelectedValue"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                if (sheetData_one.Attributes["ParentCell"] != null)
                                                    sheetData_one.Attributes["ParentCell"].Value = sheetData_one.Attributes["ParentCell"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["ParentCell"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                // Header cells also move the section's STT
                                                // positions. TableReportSTTLocation takes the column
                                                // from TableSTTLocation, or an empty column when
                                                // that attribute is absent.
                                                if (sheetData.Name == "Header")
                                                {
                                                    strRow = "";
                                                    if (sheetSection.Attributes["TableSTTLocation"] != null)
                                                    {
                                                        strRow = sheetSection.Attributes["TableSTTLocation"].Value.ToString().Split('_')[0];
                                                        sheetSection.Attributes["TableSTTLocation"].Value = strRow + "_" + (ConvertHelpers.ConvertToInt(sheetSection.Attributes["TableSTTLocation"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                    }
                                                    if (sheetSection.Attributes["TableReportSTTLocation"] != null)
                                                        sheetSection.Attributes["TableReportSTTLocation"].Value = strRow + "_" + (Convert.ToInt32(sheetSection.Attributes["TableReportSTTLocation"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Inserting in reverse directly after the template section leaves the
                            // clones in list order; the original section is then removed.
                            for (int i = listNodeSplit.Count - 1; i >= 0; i--)
                            {
                                templateSheetSection.ParentNode.InsertAfter(listNodeSplit[i], templateSheetSection);
                            }
                            templateSheetSection.ParentNode.RemoveChild(templateSheetSection);
                        }
                        else //Không có node cell chuyển đổi
                        {
                            // No marker rows: the old table is copied row by row into the
                            // template's own table.
                            int rowConvertBefore = ROW_CONVERT;
                            // For this table alone, n old rows replace the single template row, so
                            // the growth is n - 1; for example, 6 rows give 5.
                            ROW_CONVERT = sheetNodeRowChilds.Count - 1;

                            // Static cells whose shifted row lies past this threshold get
                            // the shift of all tables so far taken off at the lookup above.
                            if (iLastRowCompare < rowStartTemplate - rowConvertBefore - ROW_CONVERT)
                                iLastRowCompare = rowStartTemplate - rowConvertBefore - ROW_CONVERT;

                            #region Lưu data vào node sheet không truyền data từ VB6 sang

                            // Each old row becomes one "###"-joined line, in the column order of
                            // the template's second child.
                            foreach (XmlNode dataRowNode in sheetNodeRowChilds)
                            {
                                bool boolCheck = false;
                                strRow = "";
                                XmlNodeList natureOfOwnershipRow = templateSheetSection.ChildNodes[1].ChildNodes;
                                if (natureOfOwnershipRow != null)
                                {
                                    foreach (XmlNode natureOfOwner in natureOfOwnershipRow)
                                    {
                                        boolCheck = false;
                                        foreach (XmlNode dataCell in dataRowNode)
                                        {
                                            // A template column matches an old cell by the column
                                            // part of the cell's CellID only, so the first cell of
                                            // that column in the row is taken.
                                            if (natureOfOwner.Attributes["CellID"] != null && dataCell.Attributes["CellID"] != null && dataCell.Attributes["CellID"].Value.IndexOf("_") > 0
                                                && natureOfOwner.Attributes["CellID"].Value == dataCell.Attributes["CellID"].Value.Split('_')[0])
                                            {
                                                string val_src = dataCell.Attributes["Value"].Value;
                                                if (val_src.IndexOf(" - ") > 0)
                                                    val_src = val_src.Substring(val_src.IndexOf(" - ") + 3);
                                                if (val_src.IndexOf("         ") > -1)
                                                {
                                                    if (System.Text.RegularExpressions.Regex.Split(val_src, "         ").Length > 2)
                                                    {
                                                        val_src = System.Text.RegularExpressions.Regex.Split(val_src, "         ")[0];
                                                    }
                                                }
                                                // Any "###" inside a value is removed so that it
                                                // cannot split the line into extra columns.
                                                strRow += val_src.Replace("###", "") + "###";

                                                boolCheck = true;
                                                break;
                                            }
                                        }
                                        // A column with no old cell takes the template's default
                                        // Value, trimmed the same way, or an empty field.
                                        if (!boolCheck)
                                        {
                                            if (natureOfOwner.Attributes["Value"] != null)
                                            {
                                                string val_src = natureOfOwner.Attributes["Value"].Value;
                                                if (val_src.IndexOf("         ") > -1)
                                                {
                                                    if (System.Text.RegularExpressions.Regex.Split(val_src, "         ").Length > 2)
                                                    {
                                                        val_src = System.Text.RegularExpressions.Regex.Split(val_src, "         ")[0];
                                                    }
                                                }
                                                strRow += val_src.Replace("###", "") + "###";
                                            }
                                            else
                                                strRow += "###";
                                        }
                                    }

                                    // Example: columns A, B, C with old "x" in A, "5 - ABC" in C
                                    // and a default "0" for B give "x###0###ABC".
                                    strRow = strRow.Substring(0, strRow.LastIndexOf("###"));
                                    XmlNode rowInfo1 = templateSheetSection.LastChild;
                                    rowInfo1.InnerText = strRow;
                                    XmlNode sheetNodeNew1 = rowInfo1.Clone();
                                    templateSheetSection.InsertAfter(sheetNodeNew1, rowInfo1);
                                }
                            }

                            // Removes the spare copy left after the last inserted line.
                            templateSheetSection.RemoveChild(templateSheetSection.LastChild);
                            #endregion

                            foreach (XmlNode sheetSection in templateSheetSection.ParentNode.ChildNodes)
                            {
                                foreach (XmlNode sheetData in sheetSection)
                                {
                                    // Location blocks of tables that start below this one have
                                    // every value that converts to a positive number moved down by
                                    // this table's growth.
                                    if (sheetData.Name == "Location")
                                        if (sheetData.SelectNodes("DataLocationTemplateRowStart")[0] != null && ConvertHelpers.ConvertToInt(sheetData.SelectNodes("DataLocationTemplateRowStart")[0].InnerText) > rowStartTemplate)
                                        {
                                            foreach (XmlNode node in sheetData.ChildNodes)
                                            {
                                                if (ConvertHelpers.ConvertToInt(node.InnerXml) > 0)
                                                    node.InnerXml = (ConvertHelpers.ConvertToInt(node.InnerXml) + ROW_CONVERT).ToString();
                                            }
                                        }
                                    if (sheetData.Name == "Header" || sheetData.Name == "Cells")
                                    {
                                        foreach (XmlNode sheetData_one in sheetData.ChildNodes)
                                        {
                                            #region Theo man hinh chi chuyen row chuyen doi tu data cu

                                            if (sheetData_one.Attributes["CellID"] != null && sheetData_one.Attributes["CellID"].Value.IndexOf("_") > -1)
                                            {
                                                cellID = sheetData_one.Attributes["CellID"].Value.ToString().Split('_')[1];

                                                // Cells below the table start move down by this
                                                // table's growth. The threshold here is
                                                // rowStartTemplate itself, not reduced by
                                                // ROW_CONVERT.
                                                if (rowStartTemplate < ConvertHelpers.ConvertToInt(cellID))
                                                {
                                                    #region Dòng bắt đầu của bảng + row convert
                                                    if (sheetData_one.Attributes["CellID"] != null && sheetData_one.Attributes["CellID"].Value.IndexOf("_") > -1)
                                                        sheetData_one.Attributes["CellID"].Value = sheetData_one.Attributes["CellID"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["CellID"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                    if (sheetData_one.Attributes["CellID2"] != null && sheetData_one.Attributes["CellID2"].Value.IndexOf("_") > -1)
                                                        sheetData_one.Attributes["CellID2"].Value = sheetData_one.Attributes["CellID2"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["CellID2"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                    if (sheetData_one.Attributes["CellID3"] != null)
                                                        sheetData_one.Attributes["CellID3"].Value = sheetData_one.Attributes["CellID3"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["CellID3"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                    if (sheetData_one.Attributes["ChildCell"] != null)
                                                        sheetData_one.Attributes["ChildCell"].Value = sheetData_one.Attributes["ChildCell"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["ChildCell"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                    if (sheetData_one.Attributes["SelectedValue"] != null)
                                                        sheetData_one.Attributes["SelectedValue"].Value = sheetData_one.Attributes["SelectedValue"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["SelectedValue"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                    if (sheetData_one.Attributes["ParentCell"] != null)
                                                        sheetData_one.Attributes["ParentCell"].Value = sheetData_one.Attributes["ParentCell"].Value.ToString().Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(sheetData_one.Attributes["ParentCell"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                    // Header sections must carry both TableSTTLocation
                                                    // and TableReportSTTLocation here, and both move by
                                                    // the same amount.
                                                    if (sheetData.Name == "Header")
                                                    {
                                                        strRow = sheetSection.Attributes["TableSTTLocation"].Value.ToString().Split('_')[0];
                                                        sheetSection.Attributes["TableSTTLocation"].Value = strRow + "_" + (ConvertHelpers.ConvertToInt(sheetSection.Attributes["TableSTTLocation"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                        sheetSection.Attributes["TableReportSTTLocation"].Value = strRow + "_" + (int.Parse(sheetSection.Attributes["TableReportSTTLocation"].Value.ToString().Split('_')[1]) + ROW_CONVERT);
                                                    }
                                                    #endregion
                                                }

                                            }
                                            #endregion
                                        }
                                    }
                                }
                            }
                            // Adds this table's growth to the shift carried from earlier sections.
                            ROW_CONVERT = rowConvertBefore + ROW_CONVERT;
                        }
                        #endregion

                    }

                    #endregion-------xml B01  B02////xx
                }

                #region Version template
                // Stamps the saved file with the running application's version.
                xmlTemplate.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                #endregion

                #region Lưu file xml chuyển đổi
                // Default output name: the old file name with the old sheet name replaced, then
                // "_<version>.xml", under DATAFILES in a folder named by the taxpayer code.
                string pathDataFileNew = HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\" + fullFileName.Replace(dataFileOld, dataFileNew) + "_" + curVersionToKhai.Replace(".", "") + ".xml";
                // Forms in this group use a different name pattern. The IndexOf tests are
                // substring matches on the code lists.
                if ("66;10;67;18;09;65;68;13;14;62;38".IndexOf(curMauToKhai) > -1 || curMauToKhai == "35" || curMauToKhai == "60" || curMauToKhai == "61")
                {
                    if ("66;67;09;10;60;61;G2;".IndexOf(curMauToKhai) > -1)
                    {
                        // These forms drop the period part and save as "<new
                        // sheet>_<version>.xml".
                        pathDataFileNew = HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\" + dataFileNew + "_" + curVersionToKhai.Replace(".", "") + ".xml";
                    }
                    else
                    {
                        // The tail after the new sheet name, for example "T3_31.xml", loses a
                        // leading "T" and becomes "3_31.xml"; any other tail, such as "3_31.xml",
                        // gets a "Q" prefix and becomes "Q3_31.xml". Replace changes every
                        // occurrence of the tail in the path.
                        string strLoaiPLang = pathDataFileNew.Substring(pathDataFileNew.IndexOf(dataFileNew));
                        strLoaiPLang = strLoaiPLang.Replace(dataFileNew + "_", "");

                        if (strLoaiPLang.StartsWith("T"))
                        {
                            pathDataFileNew = pathDataFileNew.Replace(strLoaiPLang, strLoaiPLang.Substring(1));
                        }
                        else
                        {
                            pathDataFileNew = pathDataFileNew.Replace(strLoaiPLang, "Q" + strLoaiPLang);
                        }
                    }
                }
                if (curMauToKhai == "63")
                {
                    string TenFileXML = pathDataFileNew.Split('\\')[pathDataFileNew.Split('\\').Length - 1];
                    if (TenFileXML.Length > 27)
                    {
                        // Keeps characters 0 to 12, inserts "CSM_", then keeps characters 13 to
                        // 28. Example: a 30-character name loses its final character.
                        string TenFileNEWXML = TenFileXML.Substring(0, 13) + "CSM_" + TenFileXML.Substring(13, 16);
                        pathDataFileNew = pathDataFileNew.Replace(TenFileXML, TenFileNEWXML);
                    }
                }

                if ("A1,H1,A3,H3,A8,H8,A9,H9".Contains(curMauToKhai))
                {
                    // Example: "AB_12" with old sheet "AB" and new sheet "CD" becomes
                    // "CD_Q12_<version>.xml". This check comes last, so it replaces any name
                    // chosen above.
                    pathDataFileNew = HTKKConfig.DATAFILES + @"\" + WinSettings.HTKKHeaderInfo.mst + @"\" + fullFileName.Replace(dataFileOld + "_", dataFileNew + "_Q") + "_" + curVersionToKhai.Replace(".", "") + ".xml";
                }
                // XmlTextWriter opened on a path creates or overwrites the file. The using block
                // closes it after the indented UTF-8 save.
                using (XmlTextWriter xmlTW = new XmlTextWriter(pathDataFileNew, System.Text.Encoding.UTF8))
                {
                    xmlTW.Formatting = Formatting.Indented;
                    xmlTemplate.Save(xmlTW);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure adds a "conversion error" entry and writes both the exception and
                // the old file path to the logs. Nothing is rethrown, so the caller sees failures
                // only through listFileError.
                listFileError += fileName.PadRight(50, ' ') + "Lỗi chuyển đổi.";
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + pathDataFileOld);
            }
        }

        #endregion
    }
}

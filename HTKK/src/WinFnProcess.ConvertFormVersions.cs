/*
 * Renames and upgrades saved tax declaration XML files in the current taxpayer's folder
 * (DATAFILES\mst), and moves each replaced original into a BK subfolder. RenameDatafileIfError
 * adds a branch tag, read from a cell, to 05_TNDN_TT80 file names. The three ConverDataVersion
 * methods copy cells missing from older files out of a template of the target version, and one of
 * them also shifts numeric references by 23; each result is saved under the new version suffix.
 * UpdateRestartConvertData rewrites one Restart value in ConvertVersion.xml. GetViTriThayDoi and
 * InsertRowsValue work as a pair: the first finds cell positions of a new layout that are absent
 * from an old one, and the second splices template values into old RowData text at those
 * positions. Every method catches exceptions and logs them under its own name instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using System.Linq;
using TAX.HTKK.Business;
using System.IO;
namespace HTKK
{
    /// <summary>
    /// Xử lý cho 1 số chức năng trong HTKK
    /// </summary>
    public partial class WinFnProcess
    {
        #region Rename file nếu có lỗi
        /// <summary>
        /// Kiểm tra các tờ khai 05_TNDN_TT80 chưa có số thứ tự chi nhánh trong tên File -> rename và chuyển file cũ vào BK
        /// </summary>
        public static void RenameDatafileIfError()
        {
            // Any exception from listing, loading or writing below lands in the outer catch, which
            // logs it and ends the whole scan, so files after the failing one stay as they were
            // until the next call.
            try
            {
                // BK is created up front because every renamed original is moved there.
                string pathBK = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(pathBK))
                {
                    Directory.CreateDirectory(pathBK);
                }

                DirectoryInfo d = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                // GetFiles returns an array built once, before any renaming. The pattern also
                // matches KHBS supplement names, so a supplement can be met both in this loop and
                // in the supplement block below.
                foreach (FileInfo file in d.GetFiles("*05_TNDN_TT80*.xml"))
                {
                    // A name that already contains CN1 or CN2 counts as already tagged and is left
                    // alone, wherever in the name the text appears.
                    if (file.Name.IndexOf("CN1") < 0 && file.Name.IndexOf("CN2") < 0)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(file.FullName);
                        var nodeCellList = xmlDoc.SelectNodes("/Sections/Section/Cells/Cell");
                        // A declaration with no Cell nodes has no branch number to read, so it
                        // keeps its name.
                        if (nodeCellList != null && nodeCellList.Count == 0)
                        {
                            continue;
                        }

                        // The branch number is the Value of the first cell whose Path is exactly
                        // path_AA_22; cells without a Path attribute are passed over rather than
                        // throwing.
                        var nodeCelStt = nodeCellList.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == "path_AA_22");
                        // Without that cell the file is neither renamed nor moved.
                        if (nodeCelStt != null)
                        {
                            // A Value of 1 gives CN1, the same tag the name test above looks for.
                            string stt = "CN" + nodeCelStt.Attributes["Value"].Value;

                            // The name is split on underscores and rebuilt with the tag placed
                            // before the second-to-last piece. For X_Y_Z_W.xml and tag CN1 the
                            // pieces are X, Y, Z and W.xml, and the loop yields X_Y_CN1_Z_W.xml_
                            // before the trailing underscore is cut. A name with only one piece
                            // never reaches index -1, so it comes out unchanged and the
                            // File.Exists check below finds the file itself.
                            var arrayStr = file.Name.Split('_');
                            string stringFormat = "";
                            for (int j = 0; j < arrayStr.Length; j++)
                            {
                                if (j == arrayStr.Length - 2)
                                {
                                    stringFormat += stt + "_";
                                }
                                stringFormat += arrayStr[j] + "_";
                            }
                            stringFormat = stringFormat.Substring(0, stringFormat.Length - 1);

                            // If a file with the target name already exists, the declaration
                            // counts as converted and the original is kept where it is.
                            if (File.Exists(file.DirectoryName + "\\" + stringFormat))
                            {
                                continue;
                            }
                            // The loaded content is saved unchanged under the new name, indented
                            // and UTF-8 encoded; only the name differs from the original.
                            using (XmlTextWriter xmlWriter = new XmlTextWriter(file.DirectoryName + "\\" + stringFormat, Encoding.UTF8))
                            {
                                xmlWriter.Formatting = Formatting.Indented;
                                xmlDoc.Save(xmlWriter);

                                //di chuyển file cũ vào bk
                                try
                                {
                                    // Directory.Move also moves a single file. A failure here,
                                    // such as a same-named file already in BK, is swallowed and
                                    // leaves both the original and the renamed copy in the folder.
                                    string fileDesBK = file.DirectoryName + "\\BK\\" + file.Name;
                                    Directory.Move(file.FullName, fileDesBK);
                                }
                                catch { }
                            }

                            #region update lại file bộng sung
                            // Supplements are renamed only when the main file's name contains
                            // lowercase bs. They take this main file's branch tag and do not read
                            // their own cells.
                            if (file.Name.IndexOf("bs") >= 0)
                            {
                                string fileHeaderStr = file.Name.Substring(0, 3);
                                // Supplements are matched by sharing the main file's first three
                                // characters and containing KHBS followed by the form code.
                                foreach (FileInfo fileBS in d.GetFiles(file.Name.Substring(0, 3) + "*KHBS*05_TNDN_TT80*.xml"))
                                {
                                    if (fileBS.Name.IndexOf("CN1") < 0 && fileBS.Name.IndexOf("CN2") < 0)
                                    {
                                        XmlDocument xmlDocBS = new XmlDocument();
                                        xmlDocBS.Load(fileBS.FullName);

                                        // The same rebuild as for the main file, using stt from
                                        // the main file. For instance, A_KHBS_B_C.xml with CN2
                                        // becomes A_KHBS_CN2_B_C.xml.
                                        var arrayStrBS = fileBS.Name.Split('_');
                                        string stringFormatBS = "";
                                        for (int j = 0; j < arrayStrBS.Length; j++)
                                        {
                                            if (j == arrayStrBS.Length - 2)
                                            {
                                                stringFormatBS += stt + "_";
                                            }
                                            stringFormatBS += arrayStrBS[j] + "_";
                                        }
                                        stringFormatBS = stringFormatBS.Substring(0, stringFormatBS.Length - 1);

                                        if (File.Exists(fileBS.DirectoryName + "\\" + stringFormatBS))
                                        {
                                            // This continue moves only to the next supplement; the
                                            // loop over main files goes on unaffected.
                                            continue;
                                        }
                                        using (XmlTextWriter xmlWriter = new XmlTextWriter(fileBS.DirectoryName + "\\" + stringFormatBS, Encoding.UTF8))
                                        {
                                            xmlWriter.Formatting = Formatting.Indented;
                                            xmlDocBS.Save(xmlWriter);
                                            //di chuyển file cũ vào bk
                                            try
                                            {
                                                // As for the main file, a failed move to BK is
                                                // ignored.
                                                string fileDesBK = fileBS.DirectoryName + "\\BK\\" + fileBS.Name;
                                                Directory.Move(fileBS.FullName, fileDesBK);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller is not told that the scan stopped early; only the log records it.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region Cập nhật thông tin lúc chuyển đổi phiên bản
        /// <summary>
        /// Cập nhật lại thông tin lúc chuyển đổi phiên bản
        /// </summary>
        /// <param name="dataFileName"></param>
        /// <param name="restartFrom"></param>
        /// <param name="restartTo"></param>
        public static void UpdateRestartConvertData(string dataFileName, int restartFrom, int restartTo)
        {
            try
            {
                // With restartFrom 0 the method returns at once, and ConvertVersion.xml is neither
                // read nor rewritten.
                if (restartFrom == 0) { return; }
                string pathConvertVersion = HTKKConfig.INTERFACE_INI + "\\ConvertVersion.xml";
                XmlDocument xmlConvertVersion = new XmlDocument();

                // If the file is missing, nothing is created and the call has no effect.
                if (System.IO.File.Exists(pathConvertVersion))
                {
                    xmlConvertVersion.Load(pathConvertVersion);
                    XmlNodeList itemNodes = xmlConvertVersion.GetElementsByTagName("Item");
                    // Picks the first Item whose DataFile value occurs anywhere inside
                    // dataFileName and whose Restart equals restartFrom, written as a plain
                    // integer or with .0.0 appended. For example, restartFrom 2 matches 2 or 2.0.0
                    // but not 2.0. An Item reached before the match that has no DataFile attribute
                    // throws, and the catch logs it.
                    var itemElem = itemNodes.Cast<XmlNode>().FirstOrDefault(x => dataFileName.Contains(x.Attributes["DataFile"].Value) && (x.Attributes["Restart"].Value == restartFrom.ToString() || x.Attributes["Restart"].Value == restartFrom.ToString() + ".0.0"));
                    // The new value is written as a plain integer, so with restartTo 3 a Restart
                    // of 2.0.0 becomes 3.
                    if (itemElem != null && itemElem.Attributes["Restart"] != null)
                        itemElem.Attributes["Restart"].Value = restartTo.ToString();
                    // The file is rewritten, indented and UTF-8 encoded, even when no Item
                    // matched.
                    using (XmlTextWriter xmlWriter = new XmlTextWriter(pathConvertVersion, Encoding.UTF8))
                    {
                        xmlWriter.Formatting = Formatting.Indented;
                        xmlConvertVersion.Save(xmlWriter);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region Chen dữ liệu khi số lượng dòng lúc fill XML thay đổi

        /// <summary>
        /// Splices values from elemNew's first RowData into every RowData of elemOld at the
        /// positions in listIndexAddNew, such as those returned by GetViTriThayDoi, and keeps the
        /// old values in order at all other positions. elemOld is changed in place and returned; on
        /// any exception the method logs and returns null instead.
        /// </summary>
        public static System.Xml.XmlNode InsertRowsValue(System.Xml.XmlNode elemNew, System.Xml.XmlNode elemOld, List<int> listIndexAddNew)
        {
            try
            {
                // With no positions to fill, elemOld is returned untouched and elemNew is never
                // read.
                if (listIndexAddNew.Count == 0)
                {
                    return elemOld;
                }

                // Only the first RowData of elemNew supplies inserted values, and it is used for
                // every old row alike. If elemNew has none while elemOld has rows, the first loop
                // pass fails and null is returned.
                var newRowData = elemNew.ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowData");
                var listOldRowData = elemOld.ChildNodes.Cast<XmlNode>().Where(x => x.Name == "RowData").ToList();
                //Chen thêm vào
                foreach (XmlNode oldRowData in listOldRowData)
                {
                    var oldValNew = GeneralFunctions.SplitString2(newRowData.InnerText, "###");
                    var oldValOld = GeneralFunctions.SplitString2(oldRowData.InnerText, "###");
                    List<string> listNewKetQua = new List<string>();
                    int j = 0;
                    // The new row's piece count sets the length of the result. With new pieces [a,
                    // b, c, d], old pieces [x, y, z] and positions {1}: i = 0 takes x, i = 1 takes
                    // b, i = 2 takes y and i = 3 takes z, giving [x, b, y, z]. Old pieces left
                    // over are dropped; too few old pieces make oldValOld[j] throw.
                    for (int i = 0; i < oldValNew.Count; i++)
                    {
                        // j advances only on kept positions, so it always points at the next
                        // unused old piece.
                        if (!listIndexAddNew.Contains(i))
                        {
                            listNewKetQua.Add(oldValOld[j]);
                            j++;
                            continue;
                        }
                        listNewKetQua.Add(oldValNew[i]);
                    }

                    // The rebuilt pieces are joined with the same ### separator and replace the
                    // old row's text.
                    oldRowData.InnerText = GeneralFunctions.ListToString(listNewKetQua, "###");
                }

                return elemOld;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        #endregion

        #region Lấy vị trí thay đổi
        /// <summary>
        /// Returns the cell positions in the RowInfo nodes of elemNew that have no matching cell in
        /// the node at the same index of elemOld. InsertRowsValue uses these positions as the
        /// places to take template values.
        /// </summary>
        public static List<int> GetViTriThayDoi(System.Xml.XmlNode elemNew, System.Xml.XmlNode elemOld)
        {
            // Declared outside try so that the catch can return the positions gathered before a
            // failure.
            List<int> listAddNew = new List<int>();
            try
            {
                //Lấy để chèn dữ liệu
                int i = 0;
                // i counts every child of elemNew, not only RowInfo nodes, so each RowInfo is
                // compared with whatever child of elemOld sits at the same index.
                foreach (System.Xml.XmlNode item in elemNew.ChildNodes)
                {
                    if (item != null && item.Name == "RowInfo")
                    {
                        //Lấy làm index để chèn dữ liệu
                        int j = 0;
                        // j counts every cell, including those without a CellID, so a recorded
                        // position is the cell's index among all children of its RowInfo.
                        foreach (System.Xml.XmlNode cell in item.ChildNodes)
                        {
                            string cellIdNew = cell.Attributes["CellID"] != null ? cell.Attributes["CellID"].Value.Trim() : "";
                            // Cells with no CellID, or a blank one, are never recorded.
                            if (!string.IsNullOrEmpty(cellIdNew))
                            {
                                string pathNew = cell.Attributes["Path"] != null ? cell.Attributes["Path"].Value.Trim() : "";
                                // Both searches scan the children of the old node at index i; the
                                // new-side values are trimmed, but the old-side values are
                                // compared as stored. If elemOld has no child at i, Cast receives
                                // null and throws, and the list found so far is returned.
                                var nodeElem = elemOld.ChildNodes[i].Cast<XmlNode>().FirstOrDefault(x => x.Attributes["CellID"] != null && x.Attributes["CellID"].Value == cellIdNew);
                                var pathElem = elemOld.ChildNodes[i].Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == pathNew);
                                // Together the two checks record j whenever no old cell has the
                                // same Path, and record it twice when the CellID is also missing.
                                // InsertRowsValue only tests membership with Contains, so the
                                // duplicate does not change its result. A matching CellID with a
                                // different Path still counts as new.
                                if (nodeElem == null || nodeElem.Attributes["CellID"] == null)
                                {
                                    if (pathElem == null)
                                        listAddNew.Add(j);
                                }

                                if (pathElem == null)
                                {
                                    listAddNew.Add(j);
                                }
                            }
                            j++;
                        }
                    }
                    i++;
                }

                return listAddNew;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return listAddNew;
            }
        }
        #endregion
        /// <summary>
        /// Upgrades saved 01_DNHT declarations by adding 10 cells to sheet 1 and shifting
        /// references into it by 23. dataFileName may list several codes joined by '~'. Each code
        /// is searched for, and takes its template, separately.
        /// </summary>
        public static void ConverDataVersion01DNHT(string dataFileName, string versionXmlOld, string versionXml)
        {
            // Held outside try so that the catch can report the file being converted when the
            // failure happened.
            string pathFile = string.Empty;
            string fileName = string.Empty;
            string fileName1 = string.Empty;
            string FileName2 = string.Empty;
            string pathBackup = string.Empty;
            string dataSrc = string.Empty;
            string sourceFile = string.Empty;
            try
            {
                // Each code in the ~-separated list is converted in turn with the same pair of
                // versions.
                string[] datas = dataFileName.Split('~');
                DirectoryInfo dirInf = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string pathBackUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(pathBackUp))
                {
                    Directory.CreateDirectory(pathBackUp);
                }
                #region Gán Data
                foreach (string data in datas)
                {
                    // Any XML whose name contains the code is matched; names containing KHBS are
                    // skipped, so supplements are not converted here.
                    foreach (FileInfo file in dirInf.GetFiles("*" + data + "*.xml"))
                    {
                        if (file.Name.Contains("KHBS")) { continue; }
                        fileName = file.Name;
                        pathFile = file.FullName;
                        fileName1 = fileName.Replace(data + "_", "");
                        // The target name swaps the _versionXmlOld.xml ending for _versionXml.xml,
                        // so with old version A and new version B, name_A.xml becomes name_B.xml.
                        // A name without that ending stays the same, so the check below finds the
                        // file itself and skips it.
                        FileName2 = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        pathBackup = file.DirectoryName + "\\BK\\" + fileName;
                        #region Version 1.x~1.3.0
                        // A file already present under the new name counts as converted, so the
                        // old file is neither rewritten nor moved.
                        if (System.IO.File.Exists(file.DirectoryName + "\\" + FileName2))
                        {
                            continue;
                        }
                        XmlDocument xmlDoc = new XmlDocument();
                        // The template for the target version comes from INTERFACE_TEMPLATES\xml
                        // and is looked up for each matched file.
                        dataSrc = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + data + "_" + versionXml + ".xml";
                        if (!System.IO.File.Exists(dataSrc))
                        {
                            // This is return, not continue: a missing template ends the whole
                            // method, and the remaining files and codes in the list stay
                            // unconverted.
                            return;
                        }
                        xmlDoc.Load(dataSrc);
                        XmlNodeList xmlNodeList = xmlDoc.SelectNodes("/Sections/Section");
                        XmlDocument xmlDocFile = new XmlDocument();
                        xmlDocFile.Load(pathFile);
                        XmlNodeList xmlNodeListFile = xmlDocFile.SelectNodes("/Sections/Section");
                        //sheet 1
                        XmlNode sectionNode = xmlNodeListFile.Item(1);
                        // Sheet 1 is the Section at index 1 of the saved file. Exactly 23 cells
                        // marks the old layout. Any other count skips every change below, so a
                        // file that already holds 33 cells is not shifted twice, though it is
                        // still saved under the new name.
                        if (sectionNode.ChildNodes[0].ChildNodes.Count == 23)
                        {
                            XmlNode sectionNodeSrc = xmlNodeList.Item(1).ChildNodes[0];
                            XmlNodeList cellNodes = sectionNodeSrc.ChildNodes;
                            // Template cells 23 to 32, the ten that follow the old ones, are
                            // appended in order. ImportNode with a deep copy is needed because a
                            // node from the template document cannot be inserted into another
                            // document directly.
                            for (int i = 0; i <= 9; i++)
                            {
                                XmlNode cellNode = cellNodes.Item(i + 23);
                                XmlNode newcellNode = cellNode.Clone();
                                var importNode = xmlDocFile.ImportNode(newcellNode, true);
                                sectionNode.ChildNodes[0].InsertAfter(importNode, sectionNode.ChildNodes[0].LastChild);
                            }
                            //sheet 2
                            sectionNode = xmlNodeListFile.Item(2);
                            XmlNode sectionNode1 = sectionNode.ChildNodes[0];
                            XmlNodeList cellNodes1 = sectionNode1.ChildNodes;
                            XmlNode cellNode1 = null;
                            // The first 12 cells of sheet 2 hold prefix_number values in CellID2,
                            // and the number is raised by 23, so abc_5 becomes abc_28. Empty
                            // values are left as they are; a cell without a CellID2 attribute
                            // throws and ends the conversion.
                            for (int i = 0; i <= 11; i++)
                            {
                                cellNode1 = cellNodes1.Item(i);
                                string cellID2 = cellNode1.Attributes["CellID2"].Value;
                                if (!cellID2.Equals("")) cellNode1.Attributes["CellID2"].Value = cellID2.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cellID2.Split('_')[1]) + 23);
                            }
                            //sheet3
                            sectionNode = xmlNodeListFile.Item(3);
                            sectionNode1 = sectionNode.ChildNodes[0];
                            cellNodes1 = sectionNode1.ChildNodes;
                            // In sheet 3 the cells at index 1 and 3 hold a bare number as inner
                            // XML, raised by 23 in the same way, so 4 becomes 27.
                            cellNode1 = cellNodes1.Item(1);
                            string cellStr = cellNode1.InnerXml;
                            if (!cellStr.Equals("")) cellNode1.InnerXml = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToInt(cellStr) + 23);
                            cellNode1 = cellNodes1.Item(3);
                            cellStr = cellNode1.InnerXml;
                            if (!cellStr.Equals("")) cellNode1.InnerXml = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToInt(cellStr) + 23);
                            //sheet4
                            sectionNode = xmlNodeListFile.Item(4);
                            sectionNode1 = sectionNode.ChildNodes[0];
                            cellNodes1 = sectionNode1.ChildNodes;
                            // Sheet 4 shifts only its first two CellID2 values.
                            for (int i = 0; i <= 1; i++)
                            {
                                cellNode1 = cellNodes1.Item(i);
                                string cellID2 = cellNode1.Attributes["CellID2"].Value;
                                if (!cellID2.Equals("")) cellNode1.Attributes["CellID2"].Value = cellID2.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cellID2.Split('_')[1]) + 23);
                            }
                            //sheet5
                            sectionNode = xmlNodeListFile.Item(5);
                            sectionNode1 = sectionNode.ChildNodes[0];
                            cellNodes1 = sectionNode1.ChildNodes;
                            // Sheet 5 shifts its first 12 CellID2 values, like sheet 2.
                            for (int i = 0; i <= 11; i++)
                            {
                                cellNode1 = cellNodes1.Item(i);
                                string cellID2 = cellNode1.Attributes["CellID2"].Value;
                                if (!cellID2.Equals("")) cellNode1.Attributes["CellID2"].Value = cellID2.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cellID2.Split('_')[1]) + 23);
                            }
                            //sheet6
                            sectionNode = xmlNodeListFile.Item(6);
                            sectionNode1 = sectionNode.ChildNodes[0];
                            cellNodes1 = sectionNode1.ChildNodes;
                            // Sheet 6 repeats the sheet 3 shift on cells 1 and 3.
                            cellNode1 = cellNodes1.Item(1);
                            cellStr = cellNode1.InnerXml;
                            if (!cellStr.Equals("")) cellNode1.InnerXml = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToInt(cellStr) + 23);
                            cellNode1 = cellNodes1.Item(3);
                            cellStr = cellNode1.InnerXml;
                            if (!cellStr.Equals("")) cellNode1.InnerXml = ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToInt(cellStr) + 23);
                            //sheet7
                            sectionNode = xmlNodeListFile.Item(7);
                            sectionNode1 = sectionNode.ChildNodes[0];
                            cellNodes1 = sectionNode1.ChildNodes;
                            // Sheet 7 shifts its first five CellID2 values.
                            for (int i = 0; i <= 4; i++)
                            {
                                cellNode1 = cellNodes1.Item(i);
                                string cellID2 = cellNode1.Attributes["CellID2"].Value;
                                if (!cellID2.Equals("")) cellNode1.Attributes["CellID2"].Value = cellID2.Split('_')[0] + "_" + (ConvertHelpers.ConvertToInt(cellID2.Split('_')[1]) + 23);
                            }
                        }
                        // The Version attribute is set to the running application's version
                        // whether or not the layout changed.
                        xmlDocFile.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                        string pathFile5 = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + FileName2;
                        // The new file is written before the original is moved. If the move to BK
                        // fails, for example because a same-named file is already there, both
                        // files remain and the catch ends the conversion; the next run then skips
                        // this file because the target name exists.
                        using (XmlTextWriter xmlWriter = new XmlTextWriter(pathFile5, Encoding.UTF8))
                        {
                            xmlWriter.Formatting = Formatting.Indented;
                            xmlDocFile.Save(xmlWriter);
                        }
                        //di chuyển file cũ vào bk
                        Directory.Move(pathFile, pathBackup);
                        #endregion
                    }

                }
                #endregion

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                // LogRun adds the path of the file being handled at the failure; it is empty if
                // the failure came before the first file.
                HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + pathFile);
            }

        }
        /// <summary>
        /// Uses the same scan, naming, template lookup, early return, backup and save steps as
        /// ConverDataVersion01DNHT. The only layout change is in the Section at index 2, which the
        /// code calls sheet 3.
        /// </summary>
        public static void ConverDataVersion04GTGT(string dataFileName, string versionXmlOld, string versionXml)
        {
            string pathFile = string.Empty;
            string fileName = string.Empty;
            string fileName1 = string.Empty;
            string FileName2 = string.Empty;
            string pathBackup = string.Empty;
            string dataSrc = string.Empty;
            string sourceFile = string.Empty;
            try
            {
                string[] datas = dataFileName.Split('~');
                DirectoryInfo dirInf = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string pathBackUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(pathBackUp))
                {
                    Directory.CreateDirectory(pathBackUp);
                }
                #region Gán Data
                foreach (string data in datas)
                {
                    foreach (FileInfo file in dirInf.GetFiles("*" + data + "*.xml"))
                    {
                        if (file.Name.Contains("KHBS")) { continue; }
                        fileName = file.Name;
                        pathFile = file.FullName;
                        fileName1 = fileName.Replace(data + "_", "");
                        FileName2 = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        pathBackup = file.DirectoryName + "\\BK\\" + fileName;
                        #region Version 1.x~1.3.0
                        if (System.IO.File.Exists(file.DirectoryName + "\\" + FileName2))
                        {
                            continue;
                        }
                        XmlDocument xmlDoc = new XmlDocument();
                        dataSrc = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + data + "_" + versionXml + ".xml";
                        if (!System.IO.File.Exists(dataSrc))
                        {
                            return;
                        }
                        xmlDoc.Load(dataSrc);
                        XmlNodeList xmlNodeList = xmlDoc.SelectNodes("/Sections/Section");
                        XmlDocument xmlDocFile = new XmlDocument();
                        xmlDocFile.Load(pathFile);
                        XmlNodeList xmlNodeListFile = xmlDocFile.SelectNodes("/Sections/Section");

                        //sheet3
                        XmlNode sectionNode = xmlNodeListFile.Item(2);
                        // Nine cells marks the old layout, and the tenth template cell (index 9)
                        // is then appended after the last one. With any other count the file is
                        // saved unchanged apart from its Version and name.
                        if (sectionNode.ChildNodes[0].ChildNodes.Count == 9)
                        {
                            XmlNode sectionNodeSrc = xmlNodeList.Item(2).ChildNodes[0];
                            XmlNodeList cellNodes = sectionNodeSrc.ChildNodes;
                            XmlNode cellNode = cellNodes.Item(9);
                            XmlNode newcellNode = cellNode.Clone();
                            var importNode = xmlDocFile.ImportNode(newcellNode, true);
                            sectionNode.ChildNodes[0].InsertAfter(importNode, sectionNode.ChildNodes[0].LastChild);
                        }
                        xmlDocFile.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                        string pathFile5 = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + FileName2;
                        using (XmlTextWriter xmlWriter = new XmlTextWriter(pathFile5, Encoding.UTF8))
                        {
                            xmlWriter.Formatting = Formatting.Indented;
                            xmlDocFile.Save(xmlWriter);
                        }

                        //di chuyển file cũ vào bk
                        Directory.Move(pathFile, pathBackup);
                        #endregion
                    }

                }
                #endregion

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + pathFile);
            }

        }
        /// <summary>
        /// Uses the same scaffolding as ConverDataVersion01DNHT. It appends two template cells to
        /// the Section at index 2 and fills their Value attributes from the file's own
        /// tieuMucHachToan cell, which is read separately from disk by path.
        /// </summary>
        public static void ConverDataVersion01GTGT(string dataFileName, string versionXmlOld, string versionXml)
        {
            string pathFile = string.Empty;
            string fileName = string.Empty;
            string fileName1 = string.Empty;
            string FileName2 = string.Empty;
            string pathBackup = string.Empty;
            string dataSrc = string.Empty;
            string sourceFile = string.Empty;
            try
            {
                string[] datas = dataFileName.Split('~');
                DirectoryInfo dirInf = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string pathBackUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(pathBackUp))
                {
                    Directory.CreateDirectory(pathBackUp);
                }
                #region Gán Data
                foreach (string data in datas)
                {
                    foreach (FileInfo file in dirInf.GetFiles("*" + data + "*.xml"))
                    {
                        if (file.Name.Contains("KHBS")) { continue; }
                        fileName = file.Name;
                        pathFile = file.FullName;
                        fileName1 = fileName.Replace(data + "_", "");
                        FileName2 = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        pathBackup = file.DirectoryName + "\\BK\\" + fileName;
                        #region Version 1.x~1.3.0
                        if (System.IO.File.Exists(file.DirectoryName + "\\" + FileName2))
                        {
                            continue;
                        }
                        XmlDocument xmlDoc = new XmlDocument();
                        dataSrc = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + data + "_" + versionXml + ".xml";
                        if (!System.IO.File.Exists(dataSrc))
                        {
                            return;
                        }
                        xmlDoc.Load(dataSrc);
                        XmlNodeList xmlNodeList = xmlDoc.SelectNodes("/Sections/Section");
                        XmlDocument xmlDocFile = new XmlDocument();
                        xmlDocFile.Load(pathFile);
                        XmlNodeList xmlNodeListFile = xmlDocFile.SelectNodes("/Sections/Section");

                        //Nếu tờ khai là xml 1701 => loại hình 07
                        //Nếu tờ khai là xml 1704 => loại hình 08
                        //Nếu tờ khai là xml 1705 => loại hình 09
                        string tieuMucHachToan = HTKKFile.GetValueByAttributes(pathFile, @"/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/tieuMucHachToan']");
                        // Both values stay empty when tieuMucHachToan is none of the three codes,
                        // and the appended cells then get empty values.
                        string loaiHinhDN = "";
                        string messageKhongKeKhai = "";
                        // Messages are read from HTKKFile.MESSAGE_FILE by code; a new reader is
                        // built for each file converted.
                        var xmlMsg = new TAX.HTKK.Utilities.Entity.XMLMessage(HTKKFile.MESSAGE_FILE);
                        if (tieuMucHachToan.Equals("1701"))
                        {
                            loaiHinhDN = "07";
                            messageKhongKeKhai = xmlMsg.GetMessage("0519");
                        }
                        else if (tieuMucHachToan.Equals("1704"))
                        {
                            loaiHinhDN = "08";
                            messageKhongKeKhai = xmlMsg.GetMessage("0520");
                        }
                        else if (tieuMucHachToan.Equals("1705"))
                        {
                            loaiHinhDN = "09";
                            messageKhongKeKhai = xmlMsg.GetMessage("0521");
                        }

                        var sectionNode = xmlNodeListFile.Item(2);
                        // Twelve cells marks the old layout. Template cells 12 and 13 are appended
                        // in that order, the first holding the message text and the second the
                        // type code, so they also become cells 12 and 13 of the saved file. Both
                        // template cells need a Value attribute; otherwise setting it throws and
                        // the catch ends the conversion.
                        if (sectionNode.ChildNodes[0].ChildNodes.Count == 12)
                        {
                            XmlNode sectionNodeDnLkh = xmlNodeList.Item(2).ChildNodes[0];
                            XmlNodeList cellNodes = sectionNodeDnLkh.ChildNodes;
                            XmlNode cellNode = cellNodes.Item(12);
                            XmlNode newcellNode = cellNode.Clone();
                            XmlNode importNode = xmlDocFile.ImportNode(newcellNode, true);
                            importNode.Attributes["Value"].Value = messageKhongKeKhai;
                            sectionNode.ChildNodes[0].InsertAfter(importNode, sectionNode.ChildNodes[0].LastChild);

                            cellNode = cellNodes.Item(13);
                            newcellNode = cellNode.Clone();
                            importNode = xmlDocFile.ImportNode(newcellNode, true);
                            importNode.Attributes["Value"].Value = loaiHinhDN;
                            sectionNode.ChildNodes[0].InsertAfter(importNode, sectionNode.ChildNodes[0].LastChild);
                        }

                        // As in the other converters, the Version is stamped and the file is saved
                        // under the new name even when nothing was appended.
                        xmlDocFile.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                        string pathFile5 = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + FileName2;
                        using (XmlTextWriter xmlWriter = new XmlTextWriter(pathFile5, Encoding.UTF8))
                        {
                            xmlWriter.Formatting = Formatting.Indented;
                            xmlDocFile.Save(xmlWriter);
                        }
                        //di chuyển file cũ vào bk
                        Directory.Move(pathFile, pathBackup);
                        #endregion
                    }

                }
                #endregion

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                // As in the other converters, one failing file stops all the files and codes after
                // it.
                HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + pathFile);
            }

        }
    }
}

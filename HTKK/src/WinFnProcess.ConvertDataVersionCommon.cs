/*
 * Upgrades saved XML data files in the folder named by WinSettings.HTKKHeaderInfo.mst under
 * HTKKConfig.DATAFILES from one version suffix to another. For each '~'-separated code, files
 * ending in the old suffix are loaded, the original is moved or copied into a BK subfolder, and
 * the document is written under the new-suffix name with its root Version attribute restamped.
 * Convert types "2" and "3" only rename and restamp. Types "5" and "6" first merge the Sections
 * against the new template XML and call the row helpers of this partial class. Type "6" then
 * reopens the saved file, runs the ThayDoi* and Xoa* helpers on it, and may move it to the path
 * from renameFileDiaBan. Any exception ends the whole run and is logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using File = System.IO.File;

namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// dataFileName holds one or more codes joined by '~'. versionXmlOld and versionXmlNew are
        /// the file-name suffixes for the main pass; versionXmlKHBSOld and versionXmlKHBSNew are
        /// the suffixes for the KHBS pass, which is skipped when either is empty. insertSection is
        /// the template section index where a missing section is inserted. versionApp is the bound
        /// the file's own Version must be below, and 0 turns that check off. noRemoveAfterBK copies
        /// the original to BK instead of moving it. A non-empty prefix excludes files whose new
        /// name contains it.
        /// </summary>
        public static void ConverDataVersionCommon(string dataFileName, string versionXmlOld, string versionXmlNew, string convertType, int insertSection, int restart, string versionXmlKHBSOld, string versionXmlKHBSNew, int versionApp, bool noRemoveAfterBK, string prefix)
        {
            // These locals are declared before the try so the catch can log pathFileCurrent, the
            // last file path taken from the loop. It stays empty if the failure happens before any
            // file is reached.
            string pathFileCurrent = string.Empty;
            string fileCurrent = string.Empty;
            string tenFileMoiDK = string.Empty;
            string tenFileCurent = string.Empty;
            string pathNew = string.Empty;
            string pathOld = string.Empty;
            string templateFilePath = string.Empty;
            try
            {
                // Each code is processed in turn with the same version arguments. For example
                // "A~B" gives "A" and then "B"; a name with no '~' gives a single code.
                string[] dataFileNameArr = dataFileName.Split('~');
                // Only the top level of this folder is searched; the BK subfolder below it holds
                // the backups.
                DirectoryInfo myDir = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string bkPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                // BK is created before the loop because both backup branches copy or move into it,
                // and File.Copy and Directory.Move fail when the target folder does not exist.
                if (!Directory.Exists(bkPath))
                    Directory.CreateDirectory(bkPath);
                foreach (string dataFileInput in dataFileNameArr)
                {
                    // This is the template path for non-KHBS files. The type-5/6 pass sets it
                    // again on each iteration because its KHBS branch overwrites it.
                    templateFilePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileInput + "_" + versionXmlNew + ".xml";
                    // isRun is declared once per code, so it carries across all files of that
                    // code. The merge sets it when the template has more static sections than the
                    // old file. With type "5" it then blocks the remaining files of this code;
                    // with type "6" it only stops the file where it was set.
                    bool isRun = false;
                    // The wildcard matches the code anywhere in the name, so "A_283.xml" and
                    // "bsA_283.xml" are both returned for code "A". The suffix filter below
                    // narrows the result.
                    foreach (FileInfo f in myDir.GetFiles("*" + dataFileInput + "*.xml"))
                    {
                        // Only files whose name ends with the old suffix are handled. For example,
                        // with old "283", "A_283.xml" is kept and "A_290.xml" is skipped.
                        if (!f.Name.EndsWith(versionXmlOld + ".xml")) continue;
                        // This runs for every matching file whatever convertType is, and before
                        // any backup, so it works on the file still in the data folder.
                        if (f.Name.IndexOf("03_01_ND132_TNDN_TT80") >= 0) DeleteCellSameSInfoStatic(f);
                        // daLuuFile becomes true only after a type-5/6 pass has written the
                        // converted file. The type-6 renaming step below needs it because that
                        // step reopens the file from pathNew.
                        bool daLuuFile = false;
                        // Types "2" and "3" do no template merge. They only back up the file,
                        // restamp Version and save it under the new suffix.
                        if (convertType == "2" || convertType == "3")
                        {
                            fileCurrent = f.Name;
                            pathFileCurrent = f.FullName;
                            tenFileCurent = fileCurrent.Replace(dataFileInput + "_", "");
                            // Pass 0 uses the main version pair and pass 1 uses the KHBS pair. The
                            // KHBS filters below let each file through at most one of the two
                            // passes.
                            for (int i = 0; i < 2; i++)
                            {
                                string strVersionXmlOld = versionXmlOld;
                                string strVersionXmlNew = versionXmlNew;
                                // Without both KHBS versions the KHBS pass is skipped. Because
                                // pass 0 rejects KHBS names, KHBS files are then never converted.
                                if (i == 1 && (string.IsNullOrEmpty(versionXmlKHBSOld) || string.IsNullOrEmpty(versionXmlKHBSNew)))
                                    continue;
                                if (i == 1)
                                {
                                    strVersionXmlOld = versionXmlKHBSOld;
                                    strVersionXmlNew = versionXmlKHBSNew;
                                }
                                //Trường hợp KHBS và GTGT
                                if (i == 0 && f.Name.Contains("KHBS")) continue;
                                // Pass 0 takes only names without "KHBS", and pass 1 takes only
                                // names with it.
                                if (i == 1 && !f.Name.Contains("KHBS")) continue;
                                // For example, "A_283.xml" with old "283" and new "290" becomes
                                // "A_290.xml". If the old suffix is not present, the name is
                                // unchanged.
                                tenFileMoiDK = fileCurrent.Replace("_" + strVersionXmlOld + ".xml", "_" + strVersionXmlNew + ".xml");
                                // The backup keeps the current file name under BK. Any new-suffix
                                // ending is swapped back to the old suffix, so "A_283.xml" backs
                                // up to "<folder>\BK\A_283.xml".
                                pathOld = f.DirectoryName + "\\BK\\" + fileCurrent.Replace("_" + strVersionXmlNew + ".xml", "_" + strVersionXmlOld + ".xml");
                                // Files whose new name already contains the prefix are left
                                // untouched in this pass.
                                if (!string.IsNullOrEmpty(prefix) && tenFileMoiDK.IndexOf(prefix) >= 0)
                                    continue;

                                if (fileCurrent.EndsWith(versionXmlNew + ".xml") && !string.IsNullOrEmpty(prefix) && tenFileMoiDK.IndexOf(prefix) >= 0)
                                    continue;
                                // With no prefix, a name that also ends with the new suffix counts
                                // as already converted and is skipped.
                                if (fileCurrent.EndsWith(versionXmlNew + ".xml") && string.IsNullOrEmpty(prefix))
                                    continue;
                                XmlDocument xmlDocumentCurrent = new XmlDocument();
                                // The document is loaded before the original is moved into BK, so
                                // the in-memory copy is what gets restamped and saved.
                                xmlDocumentCurrent.Load(pathFileCurrent);
                                // The converted file goes into the main data folder, not into BK.
                                pathNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + tenFileMoiDK;
                                //---Kiểm tra phiên bản đã convert lên phiên bản mới hay chưa
                                //có thì không convert nữa
                                XmlNodeList nodeListVersion = xmlDocumentCurrent.SelectNodes("/Sections");
                                // Only the first /Sections node is read, and it must carry Version
                                // when versionApp is above 0. Dots are removed before the compare:
                                // "3.2.8" becomes 328, which is converted when versionApp is 330
                                // and skipped when versionApp is 328. Text that is not numeric
                                // throws and ends the run through the catch.
                                if (nodeListVersion.Count > 0 && versionApp > 0)
                                {
                                    string verCurrent = nodeListVersion[0].Attributes["Version"].Value;
                                    verCurrent = verCurrent.Replace(".", "");
                                    // Phiên bản trong file nhỏ hơn phiên bản HTKK thì mới convert
                                    if (Convert.ToInt32(verCurrent) >= versionApp)
                                        continue;
                                }
                                // With a prefix set and a new name starting with "bs", an
                                // unchanged copy of the loaded file is written first. Replace acts
                                // on every occurrence of the code in the full path, so for code
                                // "A" and prefix "_P", "...\bsA_283.xml" is written as
                                // "...\bsA_P_283.xml".
                                if (!string.IsNullOrEmpty(prefix) && tenFileMoiDK.StartsWith("bs"))
                                {
                                    string newpathtest = pathFileCurrent.Replace(dataFileInput, dataFileInput + prefix);
                                    using (XmlTextWriter xmlTextWriter = new XmlTextWriter(newpathtest, System.Text.Encoding.UTF8))
                                    {
                                        xmlTextWriter.Formatting = Formatting.Indented;
                                        xmlDocumentCurrent.Save(xmlTextWriter);
                                    }
                                }
                                // When no backup exists yet, the original is either copied,
                                // leaving it in place, or moved into BK. Directory.Move also moves
                                // single files.
                                if (!File.Exists(pathOld))
                                {
                                    if (noRemoveAfterBK) File.Copy(pathFileCurrent, pathOld, true); else Directory.Move(pathFileCurrent, pathOld);
                                }
                                else
                                {
                                    // When a backup already exists, copy mode overwrites it. Move
                                    // mode deletes it first, because Directory.Move throws when
                                    // the destination already exists.
                                    if (noRemoveAfterBK) File.Copy(pathFileCurrent, pathOld, true); else
                                    {
                                        File.Delete(pathOld);
                                        Directory.Move(pathFileCurrent, pathOld);
                                    }
                                }
                                // The root Version is set from WinSettings.VersionApp, not from
                                // the versionApp parameter. The version check above reads this
                                // attribute when the file is met again.
                                xmlDocumentCurrent.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                                // XmlTextWriter creates or overwrites pathNew as indented UTF-8.
                                // If the old and new names match in copy mode, this overwrites the
                                // original in place.
                                using (XmlTextWriter writer = new XmlTextWriter(pathNew, System.Text.Encoding.UTF8))
                                {
                                    writer.Formatting = Formatting.Indented;
                                    xmlDocumentCurrent.Save(writer);
                                }
                            }
                        }
                        // Type "5" is entered only while no earlier file of this code has set
                        // isRun; type "6" is entered regardless.
                        if ((isRun == false && convertType == "5") || convertType == "6")
                        {
                            fileCurrent = f.Name;
                            pathFileCurrent = f.FullName;
                            tenFileCurent = fileCurrent.Replace(dataFileInput + "_", "");
                            for (int i = 0; i < 2; i++)
                            {
                                // The template path is reset on every pass because the KHBS branch
                                // below replaces it with a KHBS template.
                                templateFilePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileInput + "_" + versionXmlNew + ".xml";
                                string strVersionXmlOld = versionXmlOld;
                                string strVersionXmlNew = versionXmlNew;
                                if (i == 1 && (string.IsNullOrEmpty(versionXmlKHBSOld) || string.IsNullOrEmpty(versionXmlKHBSNew)))
                                    continue;
                                if (i == 1)
                                {
                                    strVersionXmlOld = versionXmlKHBSOld;
                                    strVersionXmlNew = versionXmlKHBSNew;
                                }
                                //Trường hợp KHBS và GTGT
                                if (i == 0 && f.Name.Contains("KHBS")) continue;
                                if (i == 1 && !f.Name.Contains("KHBS")) continue;
                                tenFileMoiDK = fileCurrent.Replace("_" + strVersionXmlOld + ".xml", "_" + strVersionXmlNew + ".xml");
                                pathOld = f.DirectoryName + "\\BK\\" + fileCurrent.Replace("_" + strVersionXmlNew + ".xml", "_" + strVersionXmlOld + ".xml");
                                // Unlike the type-2/3 branch, this branch has no check that skips
                                // a name already ending in the new suffix. Only the prefix filter
                                // applies.
                                if (!string.IsNullOrEmpty(prefix) && tenFileMoiDK.IndexOf(prefix) >= 0)
                                    continue;
                                XmlDocument xmlDocumentCurrent = new XmlDocument();
                                // As in the other branch, the load happens before the backup moves
                                // the file away.
                                xmlDocumentCurrent.Load(pathFileCurrent);
                                pathNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + tenFileMoiDK;
                                //---Kiểm tra phiên bản đã convert lên phiên bản mới hay chưa
                                //có thì không convert nữa
                                XmlNodeList nodeListVersion = xmlDocumentCurrent.SelectNodes("/Sections");
                                if (nodeListVersion.Count > 0 && versionApp > 0)
                                {
                                    string verCurrent = nodeListVersion[0].Attributes["Version"].Value;
                                    verCurrent = verCurrent.Replace(".", "");
                                    // Phiên bản trong file nhỏ hơn phiên bản HTKK thì mới convert
                                    if (Convert.ToInt32(verCurrent) >= versionApp)
                                        continue;
                                }
                                // This writes the same prefixed copy as in the type-2/3 branch,
                                // before any merge changes the document.
                                if (!string.IsNullOrEmpty(prefix) && tenFileMoiDK.StartsWith("bs"))
                                {
                                    string newpathtest = pathFileCurrent.Replace(dataFileInput, dataFileInput + prefix);
                                    using (XmlTextWriter xmlTextWriter = new XmlTextWriter(newpathtest, System.Text.Encoding.UTF8))
                                    {
                                        xmlTextWriter.Formatting = Formatting.Indented;
                                        xmlDocumentCurrent.Save(xmlTextWriter);
                                    }
                                }
                                string menuId = "";
                                // menuId is looked up only for KHBS files; other files keep the
                                // empty string.
                                if (f.Name.Contains("KHBS")) menuId = TimMenuIdTuDatafile(dataFileInput);
                                //Chỉ phụ thuộc apply cho GTGT và TNDN
                                if (!(i == 1 && f.Name.Contains("KHBS") && f.Name.IndexOf("KHBS_01_1") < 0 && !"D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(menuId)))
                                {
                                    // This snapshot of the old sections is taken before any
                                    // insertion. Its Count is the one compared with the template
                                    // in the insert step.
                                    XmlNodeList elemListOld = xmlDocumentCurrent.SelectNodes("/Sections/Section");
                                    int i2 = 0;
                                    XmlDocument doc = new XmlDocument();
                                    // Template choice for KHBS files: a listed menuId on a name
                                    // without KHBS_01_1 uses KHBS_01_TT80_DIA_BAN; KHBS_01_1 names
                                    // use KHBS_01_1_TT80; all others use KHBS_01_TT80, each with
                                    // the new suffix.
                                    if (f.Name.Contains("KHBS"))
                                    {
                                        if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(menuId) && !f.Name.Contains("KHBS_01_1"))
                                            templateFilePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_TT80_DIA_BAN_" + versionXmlNew + ".xml";
                                        else if (f.Name.Contains("KHBS_01_1")) templateFilePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_1_TT80_" + versionXmlNew + ".xml";

                                        else templateFilePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_TT80_" + versionXmlNew + ".xml";
                                    }
                                    //Không tồn tại file mẫu thì không convert
                                    if (!File.Exists(templateFilePath))
                                    {
                                        // This continue skips the rest of the pass, including
                                        // backup and save, so the original stays where it is and
                                        // keeps its name.
                                        continue;
                                    }
                                    doc.Load(templateFilePath);
                                    XmlNodeList elemListNew = doc.SelectNodes("/Sections/Section");
                                    // i3 counts every structural change made in this pass:
                                    // inserted sections, cells and attribute updates. Once it is
                                    // non-zero, InsertRowsValue runs for each matched dynamic
                                    // section after that point.
                                    int i3 = 0;
                                    for (i2 = 0; i2 < elemListNew.Count; i2++)
                                    {
                                        // At most one section is inserted, at template index
                                        // insertSection, and only when the template and old
                                        // section counts differ. An insertSection at or past the
                                        // template count inserts nothing.
                                        if (i2 == insertSection && elemListNew.Count != elemListOld.Count)
                                        {
                                            // ImportNode with deep true brings the cloned template
                                            // section into the data document's owner context so it
                                            // can be inserted there.
                                            XmlNode moiChenVao = xmlDocumentCurrent.ImportNode(elemListNew[i2].Clone(), true);
                                            int soDuyet = 0;
                                            int rowViTri = 0;
                                            // A dynamic section is shifted down by the extra rows
                                            // that earlier dynamic sections have grown beyond
                                            // their one template row.
                                            if (moiChenVao.Attributes["Dynamic"] != null && moiChenVao.Attributes["Dynamic"].Value == "1")
                                            {
                                                // Only the first insertSection old sections are
                                                // counted. For example, with insertSection 3 and old
                                                // sections 1 and 3 dynamic with 4 and 2 RowData
                                                // nodes, soDuyet = 3 + 1 = 4.
                                                foreach (XmlNode elem in elemListOld)
                                                {
                                                    rowViTri++;
                                                    if (elem.Attributes["Dynamic"] != null && elem.Attributes["Dynamic"].Value == "1")
                                                    {
                                                        XmlNodeList rowDataList = elem.SelectNodes("RowData");
                                                        soDuyet += rowDataList.Count - 1;
                                                    }
                                                    if (rowViTri >= insertSection)
                                                    {
                                                        break;
                                                    }
                                                }
                                                // All four row starts in Location move by soDuyet.
                                                // For example, a TableTemplateRowStart of 20 becomes
                                                // 24. Each of the four elements must exist and be
                                                // numeric.
                                                XmlNode locationMoi = moiChenVao.SelectSingleNode("Location");
                                                var tableTemplateRowStart = locationMoi.SelectSingleNode("TableTemplateRowStart").InnerText;
                                                var tableReportRowStart = locationMoi.SelectSingleNode("TableReportRowStart").InnerText;
                                                var dataLocationTemplateRowStart = locationMoi.SelectSingleNode("DataLocationTemplateRowStart").InnerText;
                                                var dataLocationReportRowStart = locationMoi.SelectSingleNode("DataLocationReportRowStart").InnerText;
                                                locationMoi.SelectSingleNode("TableTemplateRowStart").InnerText = Convert.ToString(Convert.ToInt32(tableTemplateRowStart) + soDuyet);
                                                locationMoi.SelectSingleNode("TableReportRowStart").InnerText = Convert.ToString(Convert.ToInt32(tableReportRowStart) + soDuyet);
                                                locationMoi.SelectSingleNode("DataLocationTemplateRowStart").InnerText = Convert.ToString(Convert.ToInt32(dataLocationTemplateRowStart) + soDuyet);
                                                locationMoi.SelectSingleNode("DataLocationReportRowStart").InnerText = Convert.ToString(Convert.ToInt32(dataLocationReportRowStart) + soDuyet);
                                            }
                                            // XmlNodeList returns null for an index past its end,
                                            // and InsertBefore with a null reference appends. So
                                            // an insertSection beyond the root's child count adds
                                            // the section last.
                                            xmlDocumentCurrent.DocumentElement.InsertBefore(moiChenVao, xmlDocumentCurrent.DocumentElement.ChildNodes[insertSection]);
                                            i3++;
                                        }
                                    }
                                    // The list is read again so that indices include the inserted
                                    // section and line up with the template for the walk below.
                                    elemListOld = xmlDocumentCurrent.SelectNodes("/Sections/Section");
                                    // tableIndex walks the old sections in step with template
                                    // sections: one step per static template section and one per
                                    // matching old dynamic section.
                                    int tableIndex = 0;
                                    for (i2 = 0; i2 < elemListNew.Count; i2++)
                                    {
                                        // Only sections marked Dynamic="0" take this path.
                                        // Sections with no Dynamic attribute go to the else branch
                                        // and are ignored there unless Dynamic="1" with a
                                        // TableName.
                                        if (elemListNew[i2].Attributes["Dynamic"] != null && elemListNew[i2].Attributes["Dynamic"].Value == "0")
                                        {
                                            // When the old file has fewer sections, the indexer
                                            // returns null here, which leads to the logging branch
                                            // below.
                                            XmlNode elemOld = elemListOld[tableIndex];
                                            for (int i4 = 0; i4 < elemListNew[i2].ChildNodes.Count; i4++)
                                            {
                                                // j counts template cells with a Path in this group.
                                                // It is the position after which a missing cell is
                                                // inserted.
                                                int j = 0;
                                                foreach (XmlNode elemChildNew in elemListNew[i2].ChildNodes[i4].ChildNodes)
                                                {
                                                    // Cells with an empty Path are skipped before j++,
                                                    // so they do not count toward insert positions.
                                                    // Every template cell must have a Path attribute.
                                                    if (string.IsNullOrEmpty(elemChildNew.Attributes["Path"].Value)) continue;
                                                    foreach (XmlAttribute attrNew in elemChildNew.Attributes)
                                                    {
                                                        string elemChildNewAttrNewValue = elemChildNew.Attributes[attrNew.Name] != null ? elemChildNew.Attributes[attrNew.Name].Value : "";
                                                        if (string.IsNullOrEmpty(elemChildNewAttrNewValue)) continue;
                                                        // Value is never copied, so entered data survives.
                                                        // The attribute whose value equals the cell's Path
                                                        // is skipped too, since Path is the matching key.
                                                        if (attrNew.Name == "Value" || elemChildNew.Attributes["Path"].Value == elemChildNewAttrNewValue) continue;
                                                        // A missing old section is logged once per code.
                                                        // isRun is then set, which ends this file's pass
                                                        // without backup or save.
                                                        if (elemOld == null)
                                                        {
                                                            if (isRun)
                                                            {
                                                                break;
                                                            }
                                                            TAX.HTKK.Utilities.Core.HTKKFile.Log("Lỗi convert dataFileName" +dataFileName +"fileName"+ fileCurrent + "elemListNew" + elemListNew .Count + "elemListOld"+ elemListOld.Count + "versionXmlOld"+ versionXmlOld + "versionXmlNew"+ versionXmlNew + "convertType"+ convertType + "insertSection"+ insertSection + "restart"+ restart + "versionXmlKHBSOld"+ versionXmlKHBSOld + "versionXmlKHBSNew"+ versionXmlKHBSNew + "versionApp"+ versionApp + "pathNew"+ elemChildNew.Attributes["Path"].Value);
                                                            isRun = true;
                                                            break;
                                                        }
                                                        // equal is the old cell in the same group with the
                                                        // same Path. equalKe is any old cell that already
                                                        // has this attribute with the template's value.
                                                        XmlNode equal = elemListOld[tableIndex].ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes["Path"].Value == elemChildNew.Attributes["Path"].Value);
                                                        //KẾ cận
                                                        XmlNode equalKe = elemListOld[tableIndex].ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes[attrNew.Name] != null && c.Attributes[attrNew.Name].Value == elemChildNewAttrNewValue);
                                                        // A template cell whose Path is absent is inserted
                                                        // after the old cell at position j - 1. On later
                                                        // attributes the inserted copy is then found by
                                                        // Path.
                                                        if (equal == null)
                                                        {
                                                            XmlNode oldT = xmlDocumentCurrent.ImportNode(elemChildNew.Clone(), true);
                                                            elemListOld[tableIndex].ChildNodes[i4].InsertAfter(oldT, elemListOld[tableIndex].ChildNodes[i4].ChildNodes[j - 1]);
                                                            i3++;
                                                        }
                                                        else
                                                        {
                                                            // The old cell's attribute is overwritten only when
                                                            // no old cell already holds the template value and
                                                            // the attribute exists. For example, template CellID
                                                            // "C_15" on Path "ct21" replaces "C_14" on the old
                                                            // ct21 cell unless another old cell already has
                                                            // "C_15".
                                                            if (equalKe == null)
                                                            {
                                                                if (equal.Attributes[attrNew.Name] != null)
                                                                {
                                                                    equal.Attributes[attrNew.Name].Value = elemChildNew.Attributes[attrNew.Name].Value;
                                                                    i3++;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    j++;
                                                }
                                            }
                                            // The index advances only after static sections, so
                                            // old dynamic sections must sit where the template's
                                            // dynamic sections are.
                                            tableIndex++;
                                        }
                                        else
                                        {
                                            // strTable is empty unless the template section is
                                            // Dynamic="1" with a TableName. In that case no old
                                            // section matches and the template section has no
                                            // effect.
                                            string strTable = elemListNew[i2].Attributes["Dynamic"] != null && elemListNew[i2].Attributes["Dynamic"].Value == "1" && elemListNew[i2].Attributes["TableName"] != null ? elemListNew[i2].Attributes["TableName"].Value : "";
                                            foreach (XmlNode elem in elemListOld)
                                            {
                                                string strTableOld = elem.Attributes["Dynamic"] != null && elem.Attributes["Dynamic"].Value == "1" && elem.Attributes["TableName"] != null ? elem.Attributes["TableName"].Value : "";
                                                // Every old dynamic section with the same TableName
                                                // is updated, and each match advances tableIndex.
                                                if (!string.IsNullOrEmpty(strTable) && strTable == strTableOld)
                                                {
                                                    tableIndex++;
                                                    // lstViTriThayDoi stays empty unless the template
                                                    // section has a RowInfo group. It is filled from the
                                                    // section before RowInfo is replaced.
                                                    List<int> lstViTriThayDoi = new List<int>();
                                                    List<string> lstViTriAdded = new List<string>();
                                                    for (int i4 = 0; i4 < elemListNew[i2].ChildNodes.Count; i4++)
                                                    {
                                                        XmlNode tableChildTemplate = elemListNew[i2].ChildNodes[i4];
                                                        // Location values in the old section are matched by
                                                        // child position, not by element name.
                                                        if (tableChildTemplate != null && tableChildTemplate.Name == "Location")
                                                        {
                                                            for (int i5 = 0; i5 < tableChildTemplate.ChildNodes.Count; i5++)
                                                            {
                                                                XmlNode tCTemplateChild = tableChildTemplate.ChildNodes[i5];
                                                                XmlNode tCOldChild = elem.ChildNodes[i4].ChildNodes[i5];
                                                                // An old value is replaced only when it is "-1" or
                                                                // "0" and differs from the template. For example, an
                                                                // old TableReportRowStart of "0" with template "45"
                                                                // becomes "45"; a real value such as "30" is kept.
                                                                if ((tCOldChild != null && tCTemplateChild != null && tCOldChild.InnerText == "-1" && tCTemplateChild.InnerText != tCOldChild.InnerText) || (tCOldChild != null && tCTemplateChild != null && tCOldChild.InnerText == "0" && tCTemplateChild.InnerText != tCOldChild.InnerText))
                                                                {
                                                                    tCOldChild.InnerText = tCTemplateChild.InnerText;
                                                                }
                                                            }
                                                            // For 01_1_TBVMT_TT80 files, the Location of table
                                                            // 01_1_TBVMT_4 is rebuilt from the section at
                                                            // tableIndex - 3. The first cell of the section at
                                                            // tableIndex - 2 is pointed at the new rows.
                                                            if (!(f.Name.IndexOf("01_1_TBVMT_TT80") < 0))
                                                            {
                                                                if (elem.ChildNodes[i4].ParentNode.Attributes["TableName"] != null && elem.ChildNodes[i4].ParentNode.Attributes["TableName"].Value == "01_1_TBVMT_4")
                                                                {
                                                                    // This runs only when Location children 0 and 2 have
                                                                    // the expected names and the first CellID in the
                                                                    // section two back contains the current
                                                                    // TableTemplateRowStart text.
                                                                    if ((elem.ChildNodes[i4].ChildNodes[0]).Name == "TableTemplateRowStart" && (elem.ChildNodes[i4].ChildNodes[2]).Name == "DataLocationTemplateRowStart" && elemListOld[tableIndex - 2].ChildNodes[0].ChildNodes[0].Attributes["CellID"] != null && elemListOld[tableIndex - 2].ChildNodes[0].ChildNodes[0].Attributes["CellID"].Value.IndexOf(elem.ChildNodes[i4].ChildNodes[0].InnerText) >= 0)
                                                                    {
                                                                        // diff is that section's child count minus 4. For
                                                                        // example, with row start 30, report row start 50
                                                                        // and 10 children, diff = 6: CellID becomes "AL_43",
                                                                        // children 0 and 2 become 44 and 46, CellID2 becomes
                                                                        // "AL_64", and children 1 and 3 become 65 and 67.
                                                                        int tRowStart = Convert.ToInt32(elemListOld[tableIndex - 3].ChildNodes[i4].ChildNodes[0].InnerText);
                                                                        int tReportRowStart = Convert.ToInt32(elemListOld[tableIndex - 3].ChildNodes[i4].ChildNodes[1].InnerText);
                                                                        int diff = Convert.ToInt32(elemListOld[tableIndex - 3].ChildNodes.Count - 4);
                                                                        elemListOld[tableIndex - 2].ChildNodes[0].ChildNodes[0].Attributes["CellID"].Value = "AL_" + (tRowStart + diff + 7);
                                                                        elem.ChildNodes[i4].ChildNodes[0].InnerText = (tRowStart + diff + 8).ToString();
                                                                        elem.ChildNodes[i4].ChildNodes[2].InnerText = (tRowStart + diff + 10).ToString();
                                                                        elemListOld[tableIndex - 2].ChildNodes[0].ChildNodes[0].Attributes["CellID2"].Value = "AL_" + (tReportRowStart + diff + 8);
                                                                        elem.ChildNodes[i4].ChildNodes[1].InnerText = (tReportRowStart + diff + 9).ToString();
                                                                        elem.ChildNodes[i4].ChildNodes[3].InnerText = (tReportRowStart + diff + 11).ToString();
                                                                        i3++;
                                                                    }
                                                                }
                                                            }
                                                            // For 01_2_TBVMT_TT80 files, table 01_2_TBVMT_3 is
                                                            // rebuilt the same way. It uses the section at
                                                            // tableIndex - 2 for row starts and the one at
                                                            // tableIndex - 1 for CellIDs.
                                                            if (!(f.Name.IndexOf("01_2_TBVMT_TT80") < 0))
                                                            {
                                                                if (elem.ChildNodes[i4].ParentNode.Attributes["TableName"] != null && elem.ChildNodes[i4].ParentNode.Attributes["TableName"].Value == "01_2_TBVMT_3")
                                                                {
                                                                    // && binds tighter than ||, so this fires either
                                                                    // when the full name-and-CellID test holds, or when
                                                                    // TableTemplateRowStart + 1 equals
                                                                    // DataLocationTemplateRowStart on its own.
                                                                    if (elem.ChildNodes[i4].ChildNodes[0].Name == "TableTemplateRowStart" && elem.ChildNodes[i4].ChildNodes[2].Name == "DataLocationTemplateRowStart" && elemListOld[tableIndex - 1].ChildNodes[0].Attributes["CellID"] != null && elemListOld[tableIndex - 1].ChildNodes[0].ChildNodes[0].Attributes["CellID"].Value.IndexOf(elem.ChildNodes[i4].ChildNodes[0].InnerText) >= 0 || Convert.ToInt32(elem.ChildNodes[i4].ChildNodes[0].InnerText) + 1 == Convert.ToInt32(elem.ChildNodes[i4].ChildNodes[2].InnerText))
                                                                    {
                                                                        // For example, with row start 30, report row start
                                                                        // 50 and 10 children, diff = 6: CellID becomes
                                                                        // "AF_41", children 0 and 2 become 42 and 44,
                                                                        // CellID2 becomes "AF_68", and children 1 and 3
                                                                        // become 69 and 71.
                                                                        int tRowStart = Convert.ToInt32(elemListOld[tableIndex - 2].ChildNodes[i4].ChildNodes[0].InnerText);
                                                                        int tReportRowStart = Convert.ToInt32(elemListOld[tableIndex - 2].ChildNodes[i4].ChildNodes[1].InnerText);
                                                                        int diff = Convert.ToInt32(elemListOld[tableIndex - 2].ChildNodes.Count - 4);
                                                                        elemListOld[tableIndex - 1].ChildNodes[0].ChildNodes[0].Attributes["CellID"].Value = "AF_" + (tRowStart + diff + 5);
                                                                        elem.ChildNodes[i4].ChildNodes[0].InnerText = (tRowStart + diff + 6).ToString();
                                                                        elem.ChildNodes[i4].ChildNodes[2].InnerText = (tRowStart + diff + 8).ToString();
                                                                        elemListOld[tableIndex - 1].ChildNodes[0].ChildNodes[0].Attributes["CellID2"].Value = "AF_" + (tReportRowStart + diff + 12);
                                                                        elem.ChildNodes[i4].ChildNodes[1].InnerText = (tReportRowStart + diff + 13).ToString();
                                                                        elem.ChildNodes[i4].ChildNodes[3].InnerText = (tReportRowStart + diff + 15).ToString();
                                                                        i3++;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // Header cells are merged by CellID with a Path
                                                        // fallback. This group is skipped entirely for
                                                        // 01_2_TBVMT_TT80 files.
                                                        if (tableChildTemplate != null && tableChildTemplate.Name == "Header")
                                                        {
                                                            if (!(f.Name.IndexOf("01_2_TBVMT_TT80") < 0))
                                                            {
                                                                // This continue moves to the next group of the
                                                                // template section, not to the next section.
                                                                continue;
                                                            }
                                                            // j is the template cell position in this Header. A
                                                            // missing cell is inserted after the old cell at j -
                                                            // 1.
                                                            int j = 0;
                                                            for (int i5 = 0; i5 < tableChildTemplate.ChildNodes.Count; i5++)
                                                            {
                                                                XmlNode tableChildTemplateChild = tableChildTemplate.ChildNodes[i5];
                                                                // Every template Header cell must carry CellID and
                                                                // Path, and every old cell in the group must carry
                                                                // CellID, because both are read without a null
                                                                // check.
                                                                string tCTemplateChildCellID = tableChildTemplateChild.Attributes["CellID"].Value;
                                                                string tCTemplateChildPath = tableChildTemplateChild.Attributes["Path"].Value;
                                                                foreach (XmlAttribute attrNew in tableChildTemplateChild.Attributes)
                                                                {
                                                                    string elemChildNewAttrNewValue = tableChildTemplateChild.Attributes[attrNew.Name] != null ? tableChildTemplateChild.Attributes[attrNew.Name].Value : "";
                                                                    if (string.IsNullOrEmpty(elemChildNewAttrNewValue)) continue;
                                                                    // Any attribute whose name contains "Value" is left
                                                                    // alone, as is the attribute holding the cell's own
                                                                    // CellID.
                                                                    if (attrNew.Name.IndexOf("Value") >= 0 || elemChildNewAttrNewValue == tCTemplateChildCellID) continue;
                                                                    XmlNode equal = elem.ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes["CellID"].Value == tCTemplateChildCellID);
                                                                    //KẾ cận
                                                                    //Logic ở đây là khi 1: node đã chuyển giá trị thì convert bình thường chuyển giá trị CellID & Path
                                                                    //2: Offset là giá trị cộng trừ CellID
                                                                    //3: CellIdOld
                                                                    XmlNode equalKe = elem.ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes[attrNew.Name] != null && c.Attributes[attrNew.Name].Value == elemChildNewAttrNewValue);
                                                                    int offset = 0;
                                                                    // When no old cell has the template CellID, the cell
                                                                    // is found by Path. TinhOffset then gives the offset
                                                                    // between the template cell and that old cell.
                                                                    if (equal == null)
                                                                    {
                                                                        equal = elem.ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes["Path"] != null && c.Attributes["Path"].Value == tCTemplateChildPath);
                                                                        if (equal != null && tableChildTemplateChild != null)
                                                                        {
                                                                            offset = TinhOffset(tableChildTemplateChild, equal);
                                                                        }
                                                                    }
                                                                    // With a non-zero offset, the value-holder check is
                                                                    // retried against the template value shifted by
                                                                    // SetOffsetForCellIdOld, so an old cell holding the
                                                                    // shifted value blocks the overwrite.
                                                                    if (equalKe == null && offset != 0)
                                                                    {
                                                                        string attrNewOffset = SetOffsetForCellIdOld(elemChildNewAttrNewValue, attrNew.Name, offset);
                                                                        equalKe = elem.ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes[attrNew.Name] != null && c.Attributes[attrNew.Name].Value == attrNewOffset);
                                                                    }
                                                                    // A cell found by neither CellID nor Path is
                                                                    // inserted from the template.
                                                                    if (equal == null)
                                                                    {
                                                                        XmlNode oldT = xmlDocumentCurrent.ImportNode(tableChildTemplateChild.Clone(), true);
                                                                        elem.ChildNodes[i4].InsertAfter(oldT, elem.ChildNodes[i4].ChildNodes[j - 1]);
                                                                        i3++;
                                                                    }
                                                                    else
                                                                    {
                                                                        // The found cell takes the template attribute only
                                                                        // when no old cell, including by the shifted value,
                                                                        // already holds it.
                                                                        if (equalKe == null)
                                                                        {
                                                                            if (equal.Attributes[attrNew.Name] != null)
                                                                            {
                                                                                equal.Attributes[attrNew.Name].Value = tableChildTemplateChild.Attributes[attrNew.Name].Value;
                                                                                i3++;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                j++;
                                                            }
                                                        }
                                                        // GetViTriThayDoi must run before RowInfo is
                                                        // replaced, because it compares the template with
                                                        // the old section's current rows.
                                                        if (tableChildTemplate != null && tableChildTemplate.Name == "RowInfo")
                                                        {
                                                            lstViTriThayDoi = GetViTriThayDoi(elemListNew[i2], elem);
                                                            elem.ChildNodes[i4].InnerXml = elemListNew[i2].ChildNodes[i4].InnerXml; //ELEMENT NODE
                                                            i3++;
                                                        }
                                                        // Footer cells are merged exactly as Header cells,
                                                        // and are also skipped for 01_2_TBVMT_TT80 files.
                                                        if (tableChildTemplate != null && tableChildTemplate.Name == "Footer")
                                                        {
                                                            if (!(f.Name.IndexOf("01_2_TBVMT_TT80") < 0))
                                                            {
                                                                continue;
                                                            }
                                                            int j = 0;
                                                            for (int i5 = 0; i5 < tableChildTemplate.ChildNodes.Count; i5++)
                                                            {
                                                                XmlNode tableChildTemplateChild = tableChildTemplate.ChildNodes[i5];
                                                                string tCTemplateChildCellID = tableChildTemplateChild.Attributes["CellID"].Value;
                                                                string tCTemplateChildPath = tableChildTemplateChild.Attributes["Path"].Value;
                                                                foreach (XmlAttribute attrNew in tableChildTemplateChild.Attributes)
                                                                {
                                                                    string elemChildNewAttrNewValue = tableChildTemplateChild.Attributes[attrNew.Name] != null ? tableChildTemplateChild.Attributes[attrNew.Name].Value : "";
                                                                    if (string.IsNullOrEmpty(elemChildNewAttrNewValue)) continue;
                                                                    if (attrNew.Name.IndexOf("Value") >= 0 || elemChildNewAttrNewValue == tCTemplateChildCellID) continue;
                                                                    XmlNode equal = elem.ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes["CellID"].Value == tCTemplateChildCellID);
                                                                    //KẾ cận
                                                                    //Logic ở đây là khi 1: node đã chuyển giá trị thì convert bình thường chuyển giá trị CellID & Path
                                                                    //2: Offset là giá trị cộng trừ CellID
                                                                    //3: CellIdOld
                                                                    XmlNode equalKe = elem.ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes[attrNew.Name] != null && c.Attributes[attrNew.Name].Value == elemChildNewAttrNewValue);
                                                                    int offset = 0;
                                                                    if (equal == null)
                                                                    {
                                                                        equal = elem.ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes["Path"] != null && c.Attributes["Path"].Value == tCTemplateChildPath);
                                                                        if (equal != null && tableChildTemplateChild != null)
                                                                        {
                                                                            offset = TinhOffset(tableChildTemplateChild, equal);
                                                                        }
                                                                    }
                                                                    if (equalKe == null && offset != 0)
                                                                    {
                                                                        string attrNewOffset = SetOffsetForCellIdOld(elemChildNewAttrNewValue, attrNew.Name, offset);
                                                                        equalKe = elem.ChildNodes[i4].ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.Attributes[attrNew.Name] != null && c.Attributes[attrNew.Name].Value == attrNewOffset);
                                                                    }
                                                                    if (equal == null)
                                                                    {
                                                                        XmlNode oldT = xmlDocumentCurrent.ImportNode(tableChildTemplateChild.Clone(), true);
                                                                        elem.ChildNodes[i4].InsertAfter(oldT, elem.ChildNodes[i4].ChildNodes[j - 1]);
                                                                        i3++;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (equalKe == null)
                                                                        {
                                                                            if (equal.Attributes[attrNew.Name] != null)
                                                                            {
                                                                                equal.Attributes[attrNew.Name].Value = tableChildTemplateChild.Attributes[attrNew.Name].Value;
                                                                                i3++;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                j++;
                                                            }
                                                        }
                                                    }
                                                    // i3 counts changes from the whole pass so far, so
                                                    // any earlier change in the document also triggers
                                                    // row insertion here.
                                                    if (i3 > 0)
                                                    {
                                                        // For these two form names with new suffix "283",
                                                        // the continue skips InsertRowsValue for this old
                                                        // section only.
                                                        if (f.Name.IndexOf("01_6_GTGT_DVVT_TT80") >= 0 && versionXmlNew == "283")
                                                        {
                                                            continue;
                                                        }
                                                        if (f.Name.IndexOf("01_6_GTGT_CSSX_TT80") >= 0 && versionXmlNew == "283")
                                                        {
                                                            continue;
                                                        }
                                                        // InsertRowsValue gets the template section, the
                                                        // matched old section and the positions computed
                                                        // from RowInfo, which are empty if there was no
                                                        // RowInfo group.
                                                        InsertRowsValue(elemListNew[i2], elem, lstViTriThayDoi);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // FixRowStatic gets the whole template and the data document
                                    // by ref, so the document saved below is whatever it leaves in
                                    // xmlDocumentCurrent.
                                    FixRowStatic(doc, ref xmlDocumentCurrent);
                                }
                                // When a static section was missing, the pass ends before backup
                                // and save. The original stays in place under its old name, and
                                // daLuuFile is not set by this pass.
                                if (isRun)
                                {
                                    break;
                                }
                                // Backup follows the same rules as the type-2/3 branch: copy when
                                // noRemoveAfterBK is set, otherwise move, deleting any existing
                                // backup first.
                                if (!File.Exists(pathOld))
                                {
                                    if (noRemoveAfterBK) File.Copy(pathFileCurrent, pathOld, true); else Directory.Move(pathFileCurrent, pathOld);
                                }
                                else
                                {
                                    if (noRemoveAfterBK) File.Copy(pathFileCurrent, pathOld, true); else
                                    {
                                        File.Delete(pathOld);
                                        Directory.Move(pathFileCurrent, pathOld);
                                    }
                                }
                                // The restamped Version is the one the check at the top reads when
                                // the file is met again.
                                xmlDocumentCurrent.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                                pathNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + tenFileMoiDK;
                                // daLuuFile is set before the write. If the write throws, the
                                // catch ends the run anyway.
                                daLuuFile = true;
                                using (XmlTextWriter writer = new XmlTextWriter(pathNew, System.Text.Encoding.UTF8))
                                {
                                    writer.Formatting = Formatting.Indented;
                                    xmlDocumentCurrent.Save(writer);
                                }
                            }
                        }
                        // Place renaming works on the file just saved at pathNew. If no pass saved
                        // a file, the renaming is not run for this file.
                        if (!isRun && convertType == "6" && daLuuFile)
                        {
                            fileCurrent = f.Name;
                            // pathNew is rebuilt from tenFileMoiDK, the new name left by the
                            // passes above for this file.
                            pathNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + tenFileMoiDK;
                            XmlDocument xmlDocumentCurrent = new XmlDocument();
                            // The file is read back from disk, so the steps below see exactly what
                            // was saved.
                            xmlDocumentCurrent.Load(pathNew);
                            // isChanged is passed by ref to every helper, so the file is written
                            // again only if at least one helper reports a change.
                            bool isChanged = false;
                            // The mapping list is loaded once. It feeds both place steps and the
                            // final rename.
                            List<MapDiaBan> lstMapParentChild = getMapDiaBan("Catalogue_Dia_Ban_Tinh_Map.xml");
                            //đổi tên tỉnh trong 2 trường hợp
                            xmlDocumentCurrent = ThayDoiMaTenDiaBanTinhStatic(xmlDocumentCurrent, lstMapParentChild, HTKKWinDictionaryDiaDanh.dicTinhTPMoi, "100", ref isChanged);
                            xmlDocumentCurrent = ThayDoiMaTenDiaBanTinhDinamic(xmlDocumentCurrent, lstMapParentChild, HTKKWinDictionaryDiaDanh.dicTinhTPMoi, "100", ref isChanged);
                            List<MapDiaBan> lstMapDiaBanXa = getMapDiaBan("Catalogue_Dia_Ban_Xa_Map.xml");
                            xmlDocumentCurrent = ThayDoiMaTenDiaBanXaStatic(xmlDocumentCurrent, lstMapDiaBanXa, HTKKWinDictionaryDiaDanh._diaBanXa, "101", ref isChanged);
                            xmlDocumentCurrent = ThayDoiMaTenDiaBanXaDinamic(xmlDocumentCurrent, lstMapDiaBanXa, HTKKWinDictionaryDiaDanh._diaBanXa, "101", ref isChanged);
                            xmlDocumentCurrent = XoaHuyenDinamic(xmlDocumentCurrent, "6", ref isChanged);
                            xmlDocumentCurrent = XoaHuyenStatic(xmlDocumentCurrent, "6", ref isChanged);
                            //Thay đổi tên cơ quan thuế
                            ThayDoiTenCqtDinamic(xmlDocumentCurrent, "8", ref isChanged);
                            // These calls change xmlDocumentCurrent in place, since their return
                            // value is not assigned.
                            ThayDoiTenCqtDinamic(xmlDocumentCurrent, "9", ref isChanged);
                            ThayDoiTenCqtStatic(xmlDocumentCurrent, "8", ref isChanged);
                            ThayDoiTenCqtStatic(xmlDocumentCurrent, "9", ref isChanged);
                            // When nothing changed, the saved file is left untouched, but the
                            // rename below still runs.
                            if (isChanged)
                            {
                                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(pathNew, System.Text.Encoding.UTF8))
                                {
                                    xmlTextWriter.Formatting = Formatting.Indented;
                                    xmlDocumentCurrent.Save(xmlTextWriter);
                                }
                            }
                            // The file is moved only when renameFileDiaBan returns a different
                            // path. File.Move throws if a file already exists there, and the catch
                            // then logs it.
                            string pathToriginal = renameFileDiaBan(lstMapParentChild, pathNew);
                            if (pathToriginal != pathNew) File.Move(pathNew, pathToriginal);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch is outside every loop, so one failure stops all remaining files and
                // codes. It logs the exception and then pathFileCurrent.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + pathFileCurrent);
            }
        }
    }
}

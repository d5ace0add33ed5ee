/*
 * Migrates saved declaration XML files in the current taxpayer's data folder (DATAFILES\mst) to
 * newer layouts. The per-form converters split a '~'-separated list of form codes and find the
 * matching files. They skip files whose converted name already exists, then reshape the data
 * either by patching the old document or by copying its values into a freshly loaded template.
 * Each result gets the application version stamped on its root and is saved under a name with the
 * new version suffix, and most converters then move the source into BK. ConvertDataCommon instead
 * reads a config file and sends each located data file to a per-type handler.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class WinFnProcess
    {

        /// <summary>
        /// Chuyển dữ liệu tờ khai sang phiên bản 05.1
        /// </summary>
        /// <param name="dataFileName"></param>
        /// <param name="versionXmlOld"></param>
        /// <param name="versionXml"></param>
        public static void ConverDataVersion05_1_QTT(string dataFileName, string versionXmlOld, string versionXml)
        {

            string filePath = string.Empty;
            string fileName = string.Empty;
            string tkmauName = string.Empty;
            string fileCV = string.Empty;
            string backupData = string.Empty;
            string xmlDelate = string.Empty;
            try
            {
                // Form codes arrive as one '~'-separated string, so "A~B" gives two codes
                // processed in turn. An empty string yields one empty code, and the pattern below
                // then matches every .xml file in the folder.
                string[] arrTK = dataFileName.Split('~');
                // All data files live in one folder per taxpayer code, taken from the shared
                // header settings. The BK subfolder receives the originals after conversion and is
                // created up front so the later move has a target.
                DirectoryInfo hdi = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string backupFolder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(backupFolder))
                    Directory.CreateDirectory(backupFolder);

                foreach (string tk in arrTK)
                {
                    // The pattern "*code*.xml" matches the code anywhere in the name, so other
                    // files containing the same text are picked up too. KHBS-named files are
                    // skipped just below.
                    FileInfo[] listFile = hdi.GetFiles("*" + tk + "*.xml");
                    foreach (FileInfo file in listFile)
                    {
                        if (file.Name.Contains("KHBS"))
                            continue;
                        fileName = file.Name;
                        filePath = file.FullName;
                        tkmauName = fileName.Replace(tk + "_", "");
                        // The converted name only swaps the version suffix: with versionXmlOld
                        // "1.0" and versionXml "2.0", "X_1.0.xml" becomes "X_2.0.xml". A name
                        // without the old suffix maps to itself, so the existence check below
                        // finds the file itself and skips it.
                        fileCV = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        backupData = file.DirectoryName + "\\BK\\" + fileName;
                        // An existing converted file means this source was already done, so it is
                        // left untouched. This also keeps repeated runs from overwriting converted
                        // data.
                        if (File.Exists(file.DirectoryName + "\\" + fileCV))
                            continue;
                        //load file v2.0.8.000
                        XmlDocument xmlTKMauNew = new XmlDocument();

                        string fileTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + @"\xml\" + tk + "_" + versionXml + ".xml";
                        // A missing template returns from the whole method, so the remaining files
                        // and remaining form codes are not converted in this call.
                        if (!File.Exists(fileTemplatePath))
                            return;
                        xmlTKMauNew.Load(fileTemplatePath);
                        // The template is reloaded for every file, and only its Section list is
                        // read here.
                        XmlNodeList xmlnods_TKMauNew = xmlTKMauNew.SelectNodes("/Sections/Section");

                        //load file cu
                        XmlDocument xmlTK_31_9 = new XmlDocument();
                        // The old file must hold at least three Section elements because section
                        // index 2 is read next. With fewer, Item returns null and the following
                        // access throws into the catch below.
                        xmlTK_31_9.Load(filePath);
                        XmlNodeList xmlnods_TK_31_9 = xmlTK_31_9.SelectNodes("/Sections/Section");
                        XmlNode sec2Tk_31_9 = xmlnods_TK_31_9.Item(2);
                        // A first data container in section 2 with exactly 14 children marks the
                        // old layout. With any other count, such as 15 after an earlier run, the
                        // content is kept, but the file is still re-stamped, renamed and moved.
                        if (sec2Tk_31_9.ChildNodes[0].ChildNodes.Count == 14)
                        {
                            XmlNode sec2TkMauNew = xmlnods_TKMauNew.Item(2).ChildNodes[0];
                            XmlNode cloneNode = sec2TkMauNew.LastChild;
                            XmlNode insertNode = cloneNode.Clone();
                            XmlNode appendNode = xmlTK_31_9.ImportNode(insertNode, true);
                            // The last child of the template's matching container is deep-copied
                            // and appended at the end, so 14 children become 15. It is imported
                            // first because a node from another XmlDocument cannot be inserted
                            // directly.
                            sec2Tk_31_9.ChildNodes[0].InsertAfter(appendNode, sec2Tk_31_9.ChildNodes[0].LastChild);
                        }

                        // The root Version attribute takes the running application's version, not
                        // the versionXml argument.
                        xmlTK_31_9.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                       
                        //Ghi file xml
                        string xmlPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileCV;
                        // Output goes beside the source under the converted name, and any file of
                        // that name is overwritten. The using block closes the writer before the
                        // source is moved.
                        using (XmlTextWriter writer = new XmlTextWriter(xmlPath, Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xmlTK_31_9.Save(writer);
                        }
                        // Directory.Move also moves a single file, so the source ends up in BK
                        // under its original name. If a backup of that name already exists, the
                        // move throws, and the catch stops the remaining conversion.
                        Directory.Move(filePath, backupData);
                    }

                }

            }
            catch (Exception ex)
            {
                // Any failure ends the whole method after logging the exception and the path of
                // the file being processed. Files converted before the failure stay converted.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + filePath);
            }
        }


        /// <summary>
        /// Chuyển dữ liệu tờ khai sang phiên bản 2.0.0 cho CDKT
        /// </summary>
        /// <param name="dataFileName"></param>
        /// <param name="versionXmlOld"></param>
        /// <param name="versionXml"></param>
        public static void ConverDataVersion200_HN_CDKT(string dataFileName, string versionXmlOld, string versionXml)
        {

            string filePath = string.Empty;
            string fileName = string.Empty;
            string tkmauName = string.Empty;
            string fileCV = string.Empty;
            string backupData = string.Empty;
            string xmlDelate = string.Empty;
            try
            {
                string[] arrTK = dataFileName.Split('~');
                DirectoryInfo hdi = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string backupFolder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(backupFolder))
                    Directory.CreateDirectory(backupFolder);

                foreach (string tk in arrTK)
                {
                    // Unlike the QTT converter, the code must begin the file name ("code*.xml"),
                    // and KHBS files are not excluded.
                    FileInfo[] listFile = hdi.GetFiles(tk + "*.xml");
                    foreach (FileInfo file in listFile)
                    {
                        fileName = file.Name;
                        filePath = file.FullName;
                        tkmauName = fileName.Replace(tk + "_", "");
                        fileCV = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        backupData = file.DirectoryName + "\\BK\\" + fileName;

                        if (File.Exists(file.DirectoryName + "\\" + fileCV))
                            continue;
                        //load file v2.0.0
                        XmlDocument xmlTKMauNew = new XmlDocument();

                        string fileTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + @"\xml\" + tk + "_" + versionXml + ".xml";
                        if (!File.Exists(fileTemplatePath))
                            return;
                        // The template is loaded anew for each file because its cell Values are
                        // overwritten below and then saved as the converted file. Reusing one
                        // instance would carry values over from the previous file.
                        xmlTKMauNew.Load(fileTemplatePath);
                        XmlNodeList xmlnods_TKMauNew = xmlTKMauNew.SelectNodes("/Sections/Section");

                        //load file cu
                        XmlDocument xmlTK_31_9 = new XmlDocument();
                        xmlTK_31_9.Load(filePath);
                        XmlNodeList xmlnods_TK_31_9 = xmlTK_31_9.SelectNodes("/Sections/Section");

                        XmlNode sec0Tk_31_9 = null;
                        sec0Tk_31_9 = xmlnods_TK_31_9.Item(2);

                        // Conversion happens only when section 2 has 346 cells and section 3 has
                        // 219. Files with any other shape are left untouched: no converted file is
                        // written and nothing is moved.
                        if (sec0Tk_31_9.ChildNodes[0].ChildNodes.Count == 346)
                        {
                            sec0Tk_31_9 = xmlnods_TK_31_9.Item(3);
                            if (sec0Tk_31_9.ChildNodes[0].ChildNodes.Count == 219)
                            {
                                // Sections are paired by position, template section i with old
                                // section i, so the old file needs at least as many sections as
                                // the template.
                                for (int i = 0; i < xmlnods_TKMauNew.Count; i++)
                                {
                                    XmlNode nodeTKmau = xmlnods_TKMauNew.Item(i);
                                    XmlNode sei0Tk = xmlnods_TK_31_9.Item(i);

                                    // Each template cell in the section's first container takes
                                    // its Value from the first matching old cell in the
                                    // same-position section. Template cells with no match keep
                                    // their own Value.
                                    for (int z = 0; z < nodeTKmau.ChildNodes[0].ChildNodes.Count; z++)
                                    {
                                        XmlNodeList lileNodeTKmau = nodeTKmau.ChildNodes[0].ChildNodes;
                                        XmlNode itemChildTKMau = lileNodeTKmau.Item(z);

                                        // Cells that carry a Path attribute are matched by Path,
                                        // and old cells without a Path are ignored in this search.
                                        if (itemChildTKMau.Attributes["Path"] != null)
                                        {
                                            for (int j = 0; j < sei0Tk.ChildNodes[0].ChildNodes.Count; j++)
                                            {
                                                XmlNodeList lileNodeTKCu = sei0Tk.ChildNodes[0].ChildNodes;
                                                XmlNode itemChildTKcu = lileNodeTKCu.Item(j);
                                                if (itemChildTKcu.Attributes["Path"] != null)
                                                {
                                                    // The first match wins. The break stops at the
                                                    // earliest old cell with the same Path, so later
                                                    // duplicates in the old data are never read; both
                                                    // cells need a Value attribute.
                                                    if (itemChildTKMau.Attributes["Path"].Value == itemChildTKcu.Attributes["Path"].Value)
                                                    {
                                                        itemChildTKMau.Attributes["Value"].Value = itemChildTKcu.Attributes["Value"].Value;
                                                        break;
                                                    }

                                                }

                                            }
                                        }
                                        else
                                        {
                                            // Cells without a Path are matched by CellID against
                                            // every old cell. Each old cell needs a CellID, and
                                            // the matched pair needs Value attributes, or the
                                            // access throws into the catch.
                                            for (int j = 0; j < sei0Tk.ChildNodes[0].ChildNodes.Count; j++)
                                            {
                                                XmlNodeList lileNodeTKCu = sei0Tk.ChildNodes[0].ChildNodes;
                                                XmlNode itemChildTKcu = lileNodeTKCu.Item(j);
                                                if (itemChildTKMau.Attributes["CellID"].Value == itemChildTKcu.Attributes["CellID"].Value)
                                                {
                                                    itemChildTKMau.Attributes["Value"].Value = itemChildTKcu.Attributes["Value"].Value;
                                                    break;
                                                }

                                            }

                                        }



                                    }

                                }

                                // The saved content is the filled template, not the old document,
                                // so the new file takes the template's structure and root
                                // attributes, with Version overwritten.
                                xmlTKMauNew.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                                //Ghi file xml
                                string xmlPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileCV;
                                using (XmlTextWriter writer = new XmlTextWriter(xmlPath, Encoding.UTF8))
                                {
                                    writer.Formatting = Formatting.Indented;
                                    xmlTKMauNew.Save(writer);
                                }


                                // The source is moved only inside both layout checks, so files
                                // that fail them stay in place.
                                Directory.Move(filePath, backupData);

                            }
                        }



                    }

                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + filePath);
            }
        }


        /// <summary>
        /// Chuyển dữ liệu tờ khai sang phiên bản 2.0.0 cho HDSXKD
        /// </summary>
        /// <param name="dataFileName"></param>
        /// <param name="versionXmlOld"></param>
        /// <param name="versionXml"></param>
        public static void ConverDataVersion200_HN_HDSXKD(string dataFileName, string versionXmlOld, string versionXml)
        {

            string filePath = string.Empty;
            string fileName = string.Empty;
            string tkmauName = string.Empty;
            string fileCV = string.Empty;
            string backupData = string.Empty;
            string xmlDelate = string.Empty;
            try
            {
                string[] arrTK = dataFileName.Split('~');
                DirectoryInfo hdi = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string backupFolder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(backupFolder))
                    Directory.CreateDirectory(backupFolder);

                foreach (string tk in arrTK)
                {
                    FileInfo[] listFile = hdi.GetFiles(tk + "*.xml");
                    foreach (FileInfo file in listFile)
                    {
                        fileName = file.Name;
                        filePath = file.FullName;
                        tkmauName = fileName.Replace(tk + "_", "");
                        fileCV = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        backupData = file.DirectoryName + "\\BK\\" + fileName;

                        if (File.Exists(file.DirectoryName + "\\" + fileCV))
                            continue;
                        //load file v2.0.0
                        XmlDocument xmlTKMauNew = new XmlDocument();

                        string fileTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + @"\xml\" + tk + "_" + versionXml + ".xml";
                        if (!File.Exists(fileTemplatePath))
                            return;
                        xmlTKMauNew.Load(fileTemplatePath);
                        XmlNodeList xmlnods_TKMauNew = xmlTKMauNew.SelectNodes("/Sections/Section");

                        //load file cu
                        XmlDocument xmlTK_31_9 = new XmlDocument();
                        xmlTK_31_9.Load(filePath);
                        XmlNodeList xmlnods_TK_31_9 = xmlTK_31_9.SelectNodes("/Sections/Section");

                        XmlNode sec0Tk_31_9 = null;
                        sec0Tk_31_9 = xmlnods_TK_31_9.Item(0);

                        // Section 0 having exactly 65 cells identifies the old layout. Any other
                        // count leaves the file untouched, unconverted and unmoved.
                        if (sec0Tk_31_9.ChildNodes[0].ChildNodes.Count == 65)
                        {
                            // Template and old sections are paired by position as in the CDKT
                            // converter, so the old file needs at least as many sections as the
                            // template.
                            for (int i = 0; i < xmlnods_TKMauNew.Count; i++)
                            {
                                XmlNode nodeTKmau = xmlnods_TKMauNew.Item(i);
                                XmlNode sei0Tk = xmlnods_TK_31_9.Item(i);

                                for (int z = 0; z < nodeTKmau.ChildNodes[0].ChildNodes.Count; z++)
                                {
                                    XmlNodeList lileNodeTKmau = nodeTKmau.ChildNodes[0].ChildNodes;
                                    XmlNode itemChildTKMau = lileNodeTKmau.Item(z);

                                    if (itemChildTKMau.Attributes["Path"] != null)
                                    {
                                        for (int j = 0; j < sei0Tk.ChildNodes[0].ChildNodes.Count; j++)
                                        {
                                            XmlNodeList lileNodeTKCu = sei0Tk.ChildNodes[0].ChildNodes;
                                            XmlNode itemChildTKcu = lileNodeTKCu.Item(j);
                                            if (itemChildTKcu.Attributes["Path"] != null)
                                            {
                                                // Among cells that carry a Path, only one value is
                                                // carried over: the template cell with Path "C_17"
                                                // takes the Value of the old cell with Path "B_17".
                                                // Every other Path cell keeps the template's Value;
                                                // for example, a template "C_5" stays unfilled even
                                                // when the old file has "C_5".
                                                if (itemChildTKMau.Attributes["Path"].Value == "C_17" && itemChildTKcu.Attributes["Path"].Value == "B_17")
                                                {
                                                    itemChildTKMau.Attributes["Value"].Value = itemChildTKcu.Attributes["Value"].Value;
                                                    break;
                                                }

                                            }

                                        }
                                    }
                                    else
                                    {
                                        for (int j = 0; j < sei0Tk.ChildNodes[0].ChildNodes.Count; j++)
                                        {
                                            XmlNodeList lileNodeTKCu = sei0Tk.ChildNodes[0].ChildNodes;
                                            XmlNode itemChildTKcu = lileNodeTKCu.Item(j);
                                            // Cells without a Path are still matched by CellID,
                                            // with the first match winning.
                                            if (itemChildTKMau.Attributes["CellID"].Value == itemChildTKcu.Attributes["CellID"].Value)
                                            {
                                                itemChildTKMau.Attributes["Value"].Value = itemChildTKcu.Attributes["Value"].Value;
                                                break;
                                            }

                                        }

                                    }



                                }

                            }

                            // The written data is the filled template, with the application
                            // version stamped on its root.
                            xmlTKMauNew.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                            //Ghi file xml
                            string xmlPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileCV;
                            using (XmlTextWriter writer = new XmlTextWriter(xmlPath, Encoding.UTF8))
                            {
                                writer.Formatting = Formatting.Indented;
                                xmlTKMauNew.Save(writer);
                            }


                            // Only files that passed the 65-cell check are moved to BK.
                            Directory.Move(filePath, backupData);

                        }



                    }

                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + filePath);
            }


        }


        /// <summary>
        /// chuyen doi tien KHBS
        /// </summary>
        /// <param name="dataFileName"></param>
        /// <param name="versionXmlOld"></param>
        /// <param name="versionXml"></param>
        public static void ConverDataVersionKHBS(string dataFileName, string versionXmlOld, string versionXml)
        {

            string filePath = string.Empty;
            string fileName = string.Empty;
            string xmlDelate = string.Empty;
            string fileCV = string.Empty;
            string backupData = string.Empty;
            try
            {
                string[] arrTK = dataFileName.Split('~');
                DirectoryInfo hdi = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string backupFolder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(backupFolder))
                    Directory.CreateDirectory(backupFolder);

                foreach (string tk in arrTK)
                {
                    // The pattern "*_code*.xml" requires an underscore right before the code. No
                    // template is loaded because the content is kept as it is.
                    FileInfo[] listFile = hdi.GetFiles("*_" + tk + "*.xml");
                    foreach (FileInfo file in listFile)
                    {
                        fileName = file.Name;
                        filePath = file.FullName;
                        fileCV = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        backupData = file.DirectoryName + "\\BK\\" + fileName;

                        if (File.Exists(file.DirectoryName + "\\" + fileCV))
                            continue;

                        //load file cu
                        XmlDocument xmlTK_31_9 = new XmlDocument();
                        xmlTK_31_9.Load(filePath);

                        // Only the root Version attribute changes; otherwise the document is
                        // written back unchanged under the converted name.
                        xmlTK_31_9.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                        //Ghi file xml
                        string xmlPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileCV;
                        using (XmlTextWriter writer = new XmlTextWriter(xmlPath, Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xmlTK_31_9.Save(writer);
                        }

                        // The move follows the write, so if saving throws, the source stays where
                        // it was.
                        Directory.Move(filePath, backupData);

                    }

                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + filePath);
            }
        }



        /// <summary>
        /// chuyen doi du lieu to khai 01/LPMB
        /// </summary>
        /// <param name="dataFileName"></param>
        /// <param name="versionXmlOld"></param>
        /// <param name="versionXml"></param>
        public static void ConverData01LPMB_TT80(string dataFileName, string versionXmlOld, string versionXml)
        {

            string filePath = string.Empty;
            string fileName = string.Empty;
            string xmlDelate = string.Empty;
            string fileCV = string.Empty;
            string backupData = string.Empty;
            try
            {
                string[] arrTK = dataFileName.Split('~');
                DirectoryInfo hdi = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string backupFolder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(backupFolder))
                    Directory.CreateDirectory(backupFolder);

                // Unlike the other template-based converters, the template is loaded once before
                // the loop. Its path is built from the whole dataFileName rather than each split
                // code, and a missing template ends the method before any file is touched. One
                // instance is enough because nodes are only cloned from it, never changed.
                XmlDocument xmlTKMauNew = new XmlDocument();
                string fileTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + @"\xml\" + dataFileName + "_" + versionXml + ".xml";
                if (!File.Exists(fileTemplatePath))
                    return;
                xmlTKMauNew.Load(fileTemplatePath);

                XmlNodeList xmlnods_TKMauNew = xmlTKMauNew.SelectNodes("/Sections/Section");


                foreach (string tk in arrTK)
                {
                    // Matches the code anywhere in the name, KHBS files included. Each file goes
                    // on only if it meets the section checks below.
                    FileInfo[] listFile = hdi.GetFiles("*" + tk + "*.xml");
                    foreach (FileInfo file in listFile)
                    {
                        fileName = file.Name;
                        filePath = file.FullName;
                        fileCV = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        backupData = file.DirectoryName + "\\BK\\" + fileName;

                        // When the name lacks the old version suffix, fileCV equals fileName. The
                        // existence test is then bypassed, and a qualifying file is rewritten in
                        // place under its own name.
                        if (fileCV != fileName && File.Exists(file.DirectoryName + "\\" + fileCV))
                            continue;

                        XmlDocument xmlTK_31_9 = new XmlDocument();
                        xmlTK_31_9.Load(filePath);
                        XmlNodeList xmlnods_TK_31_9 = xmlTK_31_9.SelectNodes("/Sections/Section");

                        // Only documents with exactly five sections are considered; others are
                        // skipped without writing anything.
                        if (xmlnods_TK_31_9.Count != 5)
                            continue;


                        // Section 1 having 17 cells marks the old layout. After conversion it has
                        // 18, so a file rewritten in place is not converted again.
                        if (xmlnods_TK_31_9.Item(1).ChildNodes[0].ChildNodes.Count == 17)
                        {
                            XmlNode sec_TkMauNew = xmlnods_TKMauNew.Item(1);
                            XmlNode cell_TKMauNew = sec_TkMauNew.ChildNodes[0];
                            XmlNodeList lisCells = cell_TKMauNew.ChildNodes;
                            XmlNode cloneNode = lisCells.Item(1);

                            XmlNode sec_Tk_31_9 = xmlnods_TK_31_9.Item(1);
                            XmlNode cell_TK_31_9 = sec_Tk_31_9.ChildNodes[0];
                            XmlNodeList lileNodesTK_31_9 = cell_TK_31_9.ChildNodes;
                            XmlNode tt319 = lileNodesTK_31_9.Item(1);

                            // The old cell at position 1 keeps its Value but takes the Path of the
                            // template cell at position 1. Both cells must carry a Path attribute.
                            string valueTT319 = cloneNode.Attributes["Path"].Value;
                            tt319.Attributes["Path"].Value = valueTT319;

                            XmlNode nodeClone = lisCells.Item(2);
                            XmlNode insertNode = nodeClone.Clone();
                            XmlNode appendNode = xmlTK_31_9.ImportNode(insertNode, true);
                            // A copy of the template cell at position 2 is imported and inserted
                            // right after old cell 1. It becomes the new position 2, and the
                            // following cells shift by one; for example, old cell 2 becomes cell
                            // 3.
                            cell_TK_31_9.InsertAfter(appendNode, cell_TK_31_9.ChildNodes[1]);

                            xmlTK_31_9.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                            //Ghi file xml
                            string xmlPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileCV;
                            // The source is not moved to BK here. When fileCV differs, both old
                            // and new files remain in the folder, and the existence check skips
                            // the old one on later runs.
                            using (XmlTextWriter writer = new XmlTextWriter(xmlPath, Encoding.UTF8))
                            {
                                writer.Formatting = Formatting.Indented;
                                xmlTK_31_9.Save(writer);
                            }
                        }





                    }

                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + filePath);
            }
        }
        #region config xml file ConvertData

        /// <summary>
        /// Ham thuc hien convert du lieu trong Data file cho cac file Data (dung chung cho nhieu mau ko dung cho cac mau hinh sheetIndex != 0 )
        /// Doc file ConvertDataCommon.xml
        /// 
        /// thẻ Setting
        /// 
        /// thẻ Items
        ///     thẻ Item -> config tiêu mục header - sublines dc lay từ header (type=1)
        ///         - thuộc tính 
        ///             - type, Id, Dynamic, SheetIndex, HeaderPath, TablePath, Subline 
        ///     thẻ Item -> config tiêu mục chi cục thuế dc lay từ trên cùng đồng loạt (type = 2)
        ///         - thuộc tính type, Id, Dynamic, SheetIndex
        ///     thẻ Item -> config tiêu mục Tỉnh huyện lấy từ trên cùng đồng loạt (type = 3)
        ///         - thuộc tính type, Id, Dynamic, SheetIndex
        ///     thẻ Item -> config tiêu mục dc lay từ trên cùng đồng loạt (type = 4)
        ///         - thuộc tính type, Id, Dynamic, SheetIndex
        ///     thẻ Item -> config tiêu mục dc set bằng cac hàm trong code (type = 5)
        ///         - thuộc tính type, Id, Dynamic, SheetIndex
        ///     thẻ Item -> config attribute path cho static data (type=6)
        ///         - thuộc tính type, Id, Dynamic, SheetIndex
        /// </summary>
        public static void ConvertDataCommon()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // The config file path is relative, so it resolves against the process's current
                // directory. A missing or malformed file is logged by the outer catch, and nothing
                // is converted.
                xmlDoc.Load("ConvertDataCommon.xml");
                // Items from every Section are processed in document order.
                XmlNodeList xmlnodeList = xmlDoc.SelectNodes("/Sections/Section/Items/Item");

                if (xmlnodeList == null || xmlnodeList.Count == 0)
                {
                    return;
                }

                foreach (XmlNode xmlnodeConfig in xmlnodeList)
                {
                    // Each item has its own try block. A bad item, such as a non-numeric Type that
                    // makes Convert.ToInt32 throw, is logged, and the next item still runs.
                    try
                    {
                        // Missing numeric attributes default to -1 and a missing ID to an empty
                        // string. Values are trimmed before parsing, so " 2 " reads as 2.
                        int typeConfig = xmlnodeConfig.Attributes["Type"] != null ? Convert.ToInt32(xmlnodeConfig.Attributes["Type"].Value.Trim()) : -1;
                        int isDynamicDataConfig = xmlnodeConfig.Attributes["Dynamic"] != null ? Convert.ToInt32(xmlnodeConfig.Attributes["Dynamic"].Value.Trim()) : -1;
                        int sheetIndexConfig = xmlnodeConfig.Attributes["SheetIndex"] != null ? Convert.ToInt32(xmlnodeConfig.Attributes["SheetIndex"].Value.Trim()) : -1;
                        string id = xmlnodeConfig.Attributes["ID"] != null ? xmlnodeConfig.Attributes["ID"].Value.Trim() : "";

                        // Items without a Type are ignored. A Type outside 1 to 6 passes this test
                        // but matches no branch below, so it does nothing.
                        if (typeConfig == -1)
                        {
                            continue;
                        }

                        string exeMenuPath = "";
                        string exeMenuItemPath = "";
                        string datafile = "";

                        // The two menu paths and the data file name are filled through ref
                        // parameters from the ID and sheet index. An empty main path or data file
                        // name skips the item; an empty item path is not checked and is passed on
                        // below.
                        GetInfoInMenu(id, sheetIndexConfig, ref exeMenuPath, ref exeMenuItemPath, ref datafile);

                        if (string.IsNullOrEmpty(exeMenuPath) || string.IsNullOrEmpty(datafile))
                        {
                            continue;
                        }
                        
                        // Data files are searched in two passes, pass 0 under the main menu path
                        // and pass 1 under the item path, and every file found goes through the
                        // same handler.
                        for (int i = 0; i <= 1; i++)
                        {
                            List<FileInfo> fileDatas = GetAllPathDatafile(datafile, (i == 0 ? exeMenuPath : exeMenuItemPath));

                            if (fileDatas == null || fileDatas.Count == 0)
                            {
                                continue;
                            }

                            foreach (FileInfo file in fileDatas)
                            {
                                // The Type value selects one handler per file, and the branches
                                // are independent ifs. The type 6 handler receives no type
                                // argument.
                                if (typeConfig == 1)
                                {
                                    ConvertDataHeaderToSubline(id, xmlnodeConfig, typeConfig, sheetIndexConfig, file);
                                }
                                if (typeConfig == 2)
                                {
                                    ConvertDataCQTChiCucTuCQTCapCucCungDong(id, xmlnodeConfig, typeConfig, sheetIndexConfig, file);
                                }
                                if (typeConfig == 3)
                                {
                                    ConvertDataTinhHuyenTuCQTCungDong(id, xmlnodeConfig, typeConfig, sheetIndexConfig, file);
                                }
                                if (typeConfig == 4)
                                {
                                    ConvertDataLayTieuMucTheoHH(id, xmlnodeConfig, typeConfig, sheetIndexConfig, file);
                                }
                                if (typeConfig == 5)
                                {
                                    ConvertDataSetDataStatic(id, xmlnodeConfig, typeConfig, sheetIndexConfig, file);
                                }
                                if (typeConfig == 6)
                                {
                                    SetAttributeDataStatic(id, xmlnodeConfig, sheetIndexConfig, file);
                                }
                            }
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    }
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Ham thuc hien thay doi Value (path config -> subline)  tieu muc trong data dua tren tieu muc header (path header) cua no 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="itemConfig"></param>
        /// <param name="typeConfig"></param>
        /// <param name="sheetIndexConfig"></param>
        /// <param name="file"></param>
        public static void ConvertDataHeaderToSubline(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                // TablePath selects Sections by their TableIndex, HeaderPath selects a header cell
                // by its Index, and Subline names the RowInfo column to overwrite. Missing
                // attributes become empty strings, which then match only empty attribute values.
                string tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                string headerPathConfig = itemConfig.Attributes["HeaderPath"] != null ? itemConfig.Attributes["HeaderPath"].Value.Trim() : "";
                string sublineConfig = itemConfig.Attributes["Subline"] != null ? itemConfig.Attributes["Subline"].Value.Trim() : "";


                XmlDocument xmlkq = new XmlDocument();
                // The data file is loaded whole and, if anything changes, overwritten in place at
                // the end.
                xmlkq.Load(file.FullName);
                XmlNodeList lstSections = xmlkq.SelectNodes("/Sections/Section");

                if (lstSections == null)
                {
                    return;
                }


                // Every Section must carry a TableIndex attribute; one without it makes this
                // filter throw when enumerated, and the catch logs it and leaves the file unsaved.
                // The query is lazy and runs again for Count and for the foreach.
                IEnumerable<XmlNode> lstSectionFinds = lstSections.Cast<XmlNode>().Where(x => x.Name == "Section" && x.Attributes["TableIndex"].Value == tablePathConfig);

                if (lstSectionFinds == null || lstSectionFinds.Count() == 0)
                {
                    return;
                }

                bool isChange = false;

                foreach (XmlNode node in lstSectionFinds)
                {
                    // Only sections with at least one RowData child are processed.
                    IEnumerable<XmlNode> lstRows = node.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (lstRows == null || lstRows.Count() == 0)
                    {
                        continue;
                    }

                    // A matched section must have a Header child. The header cell whose Index
                    // equals HeaderPath supplies the value to copy, and sections that lack that
                    // cell or its Value are skipped.
                    XmlNode nodeHeader = node.Cast<XmlNode>().FirstOrDefault(x => x.Name == "Header");
                    XmlNode nodeHeaderCell = nodeHeader.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Index"] != null && x.Attributes["Index"].Value == headerPathConfig);

                    if (nodeHeaderCell == null || nodeHeaderCell.Attributes["Value"] == null)
                    {
                        continue;
                    }

                    // The children of RowInfo describe the columns of every RowData line. The
                    // position j of the child whose Path equals Subline is therefore the field
                    // index inside each row's text.
                    XmlNode nodeRowInfo = node.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");

                    string valueHeader = nodeHeaderCell.Attributes["Value"].Value.Trim();

                    for (int j = 0; j < nodeRowInfo.ChildNodes.Count; j++)
                    {
                        if (nodeRowInfo.ChildNodes[j] != null && nodeRowInfo.ChildNodes[j].Attributes["Path"] != null && nodeRowInfo.ChildNodes[j].Attributes["Path"].Value.Trim() == sublineConfig)
                        {
                            foreach (XmlNode nodeRw in lstRows)
                            {
                                // The row text is split on the "###" separator into one field per
                                // column and rejoined after the edit. For a row "A###B###C",
                                // Subline at position 1 and header value "X", the row becomes
                                // "A###X###C".
                                List<string> lst = GeneralFunctions.SplitString2(nodeRw.InnerText, "###");

                                // Rows with too few fields keep their fields unchanged, and
                                // isChange is set only when a value actually differs.
                                if (lst.Count > j)
                                {
                                    if (lst[j] != valueHeader)
                                    {
                                        lst[j] = valueHeader;
                                        isChange = true;
                                    }
                                }

                                // Every row is reassigned even without a difference, but the
                                // document is saved only when isChange is true, so an unchanged
                                // file is not rewritten.
                                nodeRw.InnerText = GeneralFunctions.ListToString(lst, "###");
                            }
                        }
                    }
                }

                //Save file
                if (isChange)
                {
                    // Writing to the loaded path overwrites the original; this routine keeps no
                    // backup.
                    using (XmlTextWriter writer = new XmlTextWriter(file.FullName, Encoding.UTF8))
                    {
                        writer.Formatting = Formatting.Indented;
                        xmlkq.Save(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so ConvertDataCommon continues with the next
                // file or item.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        
        #endregion
    }

}

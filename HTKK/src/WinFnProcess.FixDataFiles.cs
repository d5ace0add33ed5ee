/*
 * Repair routines for saved declaration data files. Each public static method runs on its own and
 * calls none of the others. Each method finds its files through GetAllPathDatafile using a
 * data-file name and a version string, and reads them as XML through HTKKFile.LoadFile. It then
 * does one of three things: it patches cell attributes, it patches the ###-separated values inside
 * RowData nodes, or it renames files. A renamed original is moved into a BK subfolder next to it
 * before the new file is written. Any exception ends the rest of the running method and is only
 * logged under that method's name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Ionic.Zip;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using System.Linq.Expressions;
using System.Linq;
using System.Management;

namespace HTKK
{    
    public partial class WinFnProcess
    {
        /// <summary>
        /// Gives the path_tieu_muc cell in each Header of every 03_3C_TNDN_TT80 data file (version
        /// 251) a CellID of T_n, a Value of 1052 and a DefaultValue of 1052. n starts at 23 and
        /// grows by 74 for each Header that has such a cell, so three of them get T_23, T_97 and
        /// T_171.
        /// </summary>
        public static void FixDatafileConfig_03_3C_TNDN_TT80()
        {
            try
            {
                string dataFiles = "03_3C_TNDN_TT80";
                string versionXml = "251";
                List<FileInfo> files = GetAllPathDatafile(dataFiles, versionXml);
                XmlDocument doc;
                XmlNodeList sectionNodeList;                              
                foreach (FileInfo file in files)
                {
                    doc = new XmlDocument();
                    doc.LoadXml(HTKKFile.LoadFile(file.FullName));

                    sectionNodeList = doc.SelectNodes("/Sections/Section");
                    if (sectionNodeList == null || sectionNodeList.Count == 0)
                        continue;

                    // The counter is reset per file but not per section, so numbering runs on
                    // across all sections of one file. It advances only after a Header that holds
                    // the path_tieu_muc cell; a Header without one hits the continue first and
                    // leaves n unchanged.
                    int indexTTDB = 23;
                    int step = 74;
                    bool isChanged = false;
                    foreach (XmlNode sectionNode in sectionNodeList)
                    {
                        foreach (XmlNode nd in sectionNode.ChildNodes)
                        {
                            if (nd.Name == "Header")
                            {
                                XmlNode nodeTIEUMUC = nd.ChildNodes.Cast<XmlNode>().FirstOrDefault( x => x.Attributes["Path"] != null && x.Attributes["Path"].Value.Trim() == "path_tieu_muc");
                                if (nodeTIEUMUC == null)
                                    continue;
                                // This is a substring test on the digits. The file counts as
                                // changed only if at least one existing CellID lacks its expected
                                // number somewhere in its text. If none do, the in-memory edits
                                // below are never saved.
                                if (nodeTIEUMUC.Attributes["CellID"].Value.IndexOf(indexTTDB.ToString()) < 0)
                                    isChanged = true;
                                nodeTIEUMUC.Attributes["CellID"].Value = "T_" + indexTTDB;
                                nodeTIEUMUC.Attributes["Value"].Value = "1052";
                                nodeTIEUMUC.Attributes["DefaultValue"].Value = "1052";
                                indexTTDB = indexTTDB + step;
                            }
                        }
                    }
                    // The document is written back only when a CellID differed. The Value and
                    // DefaultValue edits alone do not trigger a save.
                    if (isChanged)
                    {
                        using (XmlTextWriter tw = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                        {
                            tw.Formatting = Formatting.Indented;
                            doc.Save(tw);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Fills zero cells in the path_21 column of the allocation table of 01_6_GTGT_CSSX_TT80
        /// data files (version 251). A zero is replaced with the row's ct17 value when that is
        /// non-zero, and otherwise with its ct21 value.
        /// </summary>
        public static void FixDataFile_01_6_CSSX_GTGT_TT80()
        {
            try
            {
                string dataFiles = "01_6_GTGT_CSSX_TT80";
                string versionXml = "251";
                string bangphanbo = "Pluc_01_6_GTGT_CSSX/NoiDungBangPhanBo";

                List<FileInfo> files = GetAllPathDatafile(dataFiles, versionXml);
                XmlDocument doc;
                XmlNodeList sectionNodeList;

                foreach (FileInfo file in files)
                {
                    doc = new XmlDocument();
                    doc.LoadXml(HTKKFile.LoadFile(file.FullName));

                    sectionNodeList = doc.SelectNodes("/Sections/Section");
                    if (sectionNodeList == null || sectionNodeList.Count == 0)
                        continue;

                    bool isChanged = false;

                    foreach (XmlNode sectionNode in sectionNodeList)
                    {
                        // Only the section bound to the NoiDungBangPhanBo table path is touched.
                        // Its RowData children hold one ###-separated string per row, and the
                        // RowInfo children give the column order.
                        if (sectionNode.Attributes["TablePath"] != null && sectionNode.Attributes["TablePath"].Value.Trim() == bangphanbo)
                        {
                            var rows = sectionNode.Cast<XmlNode>().Where(x => x.Name == "RowData");
                            if (rows == null || rows.Count() == 0)
                                continue;

                            XmlNode roinfo = sectionNode.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                            
                            // Column positions are found by scanning RowInfo in order. So ct17 and
                            // ct21 must come before path_21 there; if either is still -1 when
                            // path_21 is reached, that column is skipped.
                            int idx_ct17 = -1;
                            int idx_ct21 = -1;
                            for (int i = 0; i < roinfo.ChildNodes.Count; i++)
                            {
                                if (roinfo.ChildNodes[i] != null && roinfo.ChildNodes[i].Attributes["Path"] != null && roinfo.ChildNodes[i].Attributes["Path"].Value.Trim() ==  "ct17")
                                    idx_ct17 = i;
                                if (roinfo.ChildNodes[i] != null && roinfo.ChildNodes[i].Attributes["Path"] != null && roinfo.ChildNodes[i].Attributes["Path"].Value.Trim() ==  "ct21")
                                    idx_ct21 = i;
                                if (roinfo.ChildNodes[i] != null && roinfo.ChildNodes[i].Attributes["Path"] != null && roinfo.ChildNodes[i].Attributes["Path"].Value.Trim() ==  "path_21")
                                {
                                    if (idx_ct17 < 0 || idx_ct21 < 0)
                                        continue;

                                    foreach (XmlNode row in rows)
                                    {
                                        List<string> lvals = GeneralFunctions.SplitString2(row.InnerText, "###") ;
                                        // Because ct17 and ct21 were found at earlier positions
                                        // than i, a row long enough to hold column i also holds
                                        // both source columns.
                                        if (lvals.Count > i)
                                        {

                                            var ct17 = lvals[idx_ct17];
                                            var ct21 = lvals[idx_ct21];

                                            var val = lvals[i];
                                            // Example: with ct17 at 2, ct21 at 3 and path_21 at 4,
                                            // a row whose values there are 0, 120, 0 gets 120 at
                                            // position 4, because ct17 is 0. A non-zero path_21
                                            // value is never overwritten.
                                            if (val == "0" && (ct17 != "0" || ct21 != "0"))
                                            {
                                                lvals[i] = ct17 != "0" ? ct17 : ct21;
                                                isChanged = true;
                                            }
                                        }
                                        // Every row is re-joined and stored back, even when
                                        // nothing in it changed. Only an actual replacement sets
                                        // isChanged, and only isChanged leads to the file being
                                        // saved.
                                        row.InnerText = GeneralFunctions.ListToString(lvals, "###");

                                    }
                                
                                }
                            }
                           

                            
                           
                        }
                    }
                    if (isChanged)
                    {
                        using (XmlTextWriter tw = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                        {
                            tw.Formatting = Formatting.Indented;
                            doc.Save(tw);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Creates missing KHBS supplement files for the entries listed in
        /// CreateDataFileKHBSMiss.xml. That file is read from and written back to the current
        /// working directory.
        /// </summary>
        public static void Createa_PL_KHBS()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("CreateDataFileKHBSMiss.xml");

                XmlNodeList items = doc.SelectNodes("/Sections/Section/Items/Item");
                if (items == null || items.Count == 0)
                    return;
                foreach (XmlNode item in items)
                {
                    // The leading underscore makes the name match only after a separator. It also
                    // means the bs prefix cut below excludes that underscore.
                    string dataFiles = "_" + (item.Attributes["DataFile"] != null ? item.Attributes["DataFile"].Value.Trim() : "");
                    string versionXml = item.Attributes["VersionXML"] != null ? item.Attributes["VersionXML"].Value.Trim() : "";
                    string versionKHBS = item.Attributes["VersionKHBS"] != null ? item.Attributes["VersionKHBS"].Value.Trim() : "";
                    string isConvert = item.Attributes["IsConvert"] != null ? item.Attributes["IsConvert"].Value.Trim() : "";

                    string pl_01_KHBS = item.Attributes["PL_01_KHBS"] != null ? item.Attributes["PL_01_KHBS"].Value.Trim() : "";
                    string pl_01_1KHBS = item.Attributes["PL_01_1_KHBS"] != null ? item.Attributes["PL_01_1_KHBS"].Value.Trim() : "";

                    // Only items still marked 0 are processed. Each processed item is marked 1
                    // afterwards, so a later run skips it.
                    if (isConvert.Equals("0"))
                    {
                        List<FileInfo> files = GetAllPathDatafile(dataFiles, versionXml);
                        foreach (FileInfo file in files)
                        {
                            // Only base declaration files are used: names starting with bs, ending
                            // with the XML version plus .xml, and free of _VIEW, _TT80 and _KHBS.
                            if (file.Name.StartsWith("bs") && file.Name.IndexOf("_VIEW") < 0 && file.Name.EndsWith(versionXml + ".xml") && file.Name.IndexOf("_TT80") < 0 && file.Name.IndexOf("_KHBS") < 0)
                            {
                                // Example with DataFile A: bs1_A_rest_V.xml splits into bs bs1 and
                                // tail rest_V.xml. With PL_01_KHBS set to P, that gives
                                // bs1_P_rest_V.xml, and then the version segment _V is swapped for
                                // the KHBS version.
                                string bs = file.Name.Substring(0, file.Name.IndexOf(dataFiles));
                                string tail = file.Name.Substring(file.Name.IndexOf(dataFiles) + dataFiles.Length + 1);
                                string fileNewKHBS = "";
                                string fileNewKHBS_1 = "";

                                fileNewKHBS = bs + "_" + pl_01_KHBS + "_" + tail;
                                fileNewKHBS = fileNewKHBS.Replace("_" + versionXml, "_" + versionKHBS);

                                fileNewKHBS_1 = bs + "_" + pl_01_1KHBS + "_" + tail;
                                fileNewKHBS_1 = fileNewKHBS_1.Replace("_" + versionXml, "_" + versionKHBS);

                                ///----neu chua co file KHBS
                                if (!File.Exists(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNewKHBS))
                                {
                                    string pathSrcBS = "";
                                    // The MenuID is tested as a substring of this comma-separated
                                    // code list. A match selects the DIA_BAN variant of the
                                    // supplement template.
                                    if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID))
                                        pathSrcBS = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_TT80_DIA_BAN_" + versionKHBS + ".xml";
                                    else
                                        pathSrcBS = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_TT80_" + versionKHBS + ".xml";
                                    string pathDstBS = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNewKHBS;
                                    // File.Copy does not overwrite here. The existence check above
                                    // keeps a supplement that is already present from being
                                    // replaced or causing an error.
                                    File.Copy(pathSrcBS, pathDstBS);
                                }

                                // The 01_1 supplement is checked and created separately, so only
                                // the one that is missing gets created.
                                if (!File.Exists(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNewKHBS_1))
                                {
                                    string pathSrcBS = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_1_TT80_" + versionKHBS + ".xml";
                                    string pathDstBS = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNewKHBS_1;
                                    File.Copy(pathSrcBS, pathDstBS);
                                }

                            }
                        }
                        // The item is marked converted after all its files are handled, even if no
                        // file matched the filter.
                        item.Attributes["IsConvert"].Value = "1";
                    }

                }
              
                // The list file is always saved once the loop ends, which keeps the IsConvert
                // flags that were just set.
                using (XmlTextWriter tw = new XmlTextWriter("CreateDataFileKHBSMiss.xml", System.Text.Encoding.UTF8))
                {
                    tw.Formatting = Formatting.Indented;
                    doc.Save(tw);
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// In the allocation table of 03_8_TNDN_TT80 data files (version 251), sets the subsection
        /// code column and subsection name column of every row to 1052 wherever they differ.
        /// </summary>
        public static void FixDataFile_03_8_TNDN_TT80()
        {
            try
            {
                string dataFiles = "03_8_TNDN_TT80";
                string versionXml = "251";
                string tablePath = "PLuc_03_8_TNDN/PhanBoThueTNDN/NoiDungBangPhanBo";
                string generalValue = "1052";

                List<FileInfo> files = GetAllPathDatafile(dataFiles, versionXml);
                XmlDocument doc;
                XmlNodeList sectionNodeList;

                foreach (FileInfo file in files)
                {
                    doc = new XmlDocument();
                    doc.LoadXml(HTKKFile.LoadFile(file.FullName));

                    sectionNodeList = doc.SelectNodes("/Sections/Section");
                    if (sectionNodeList == null || sectionNodeList.Count == 0)
                        continue;

                    bool isChanged = false;

                    foreach (XmlNode sectionNode in sectionNodeList)
                    {
                        if (sectionNode.Attributes["TablePath"] != null && sectionNode.Attributes["TablePath"].Value.Trim() == tablePath)
                        {
                            var rows = sectionNode.Cast<XmlNode>().Where(x => x.Name == "RowData");
                            if (rows == null || rows.Count() == 0)
                                continue;

                            XmlNode roinfo = sectionNode.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");

                            int index_ma = -1;
                            int index_ten = -1;
                            for (int i = 0; i < roinfo.ChildNodes.Count; i++)
                            {
                                if (roinfo.ChildNodes[i] != null && roinfo.ChildNodes[i].Attributes["Path"] != null&& roinfo.ChildNodes[i].Attributes["Path"].Value.Trim() == "path_ma_tieu_muc")
                                    index_ma = i;
                                if (roinfo.ChildNodes[i] != null && roinfo.ChildNodes[i].Attributes["Path"] != null && roinfo.ChildNodes[i].Attributes["Path"].Value.Trim() == "path_ten_tieu_muc")
                                    index_ten = i;
                                // The rows are rewritten when the scan reaches the code column and
                                // again when it reaches the name column. At the first of these
                                // passes, the other column's index may still be -1 if it comes
                                // later in RowInfo.
                                if (index_ma == i || index_ten == i)
                                {
                                    foreach (XmlNode row in rows)
                                    {
                                        // Each pass re-splits row.InnerText, which the previous
                                        // pass stored. So the second pass sees the first pass's
                                        // edits.
                                        List<string> lvals = GeneralFunctions.SplitString2(row.InnerText, "###");
                                        if (lvals.Count > i)
                                        {

                                            var tieumuc = index_ma >= 0 ? lvals[index_ma] : "";
                                            var tentieumuc = index_ten >= 0 ? lvals[index_ten] : "";

                                            var val = lvals[i];
                                            // Example: code at 1 and name at 2, with a row of
                                            // x###999###abc. At i=1 the code 999 differs and
                                            // becomes 1052. At i=2 the code already reads 1052,
                                            // but the name abc differs, so it becomes 1052 too.
                                            if ((index_ma >= 0 && tieumuc != generalValue) || (index_ten >= 0 && tentieumuc != generalValue))
                                            {
                                                lvals[i] = generalValue;
                                                isChanged = true;
                                            }
                                        }
                                        // Every row is written back on each pass. Only a
                                        // replacement marks the file as changed, and only then is
                                        // it saved.
                                        row.InnerText = GeneralFunctions.ListToString(lvals, "###");

                                    }
                                }
                            }
                           



                        }
                    }
                    if (isChanged)
                    {
                        using (XmlTextWriter tw = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                        {
                            tw.Formatting = Formatting.Indented;
                            doc.Save(tw);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// In 01_DNHUY_TT80 data files (version 252), renames a V_21 CellID to H_21. Only the first
        /// child of each section is searched, and within it only the first match is renamed.
        /// </summary>
        public static void FixDataFile_01_DNHUY()
        {
            try
            {
                string dataFiles = "01_DNHUY_TT80";
                string versionXml = "252";
                List<FileInfo> files = GetAllPathDatafile(dataFiles, versionXml);
                XmlDocument doc;
                XmlNodeList sectionNodeList;

                foreach (FileInfo file in files)
                {
                    doc = new XmlDocument();
                    doc.LoadXml(HTKKFile.LoadFile(file.FullName));

                    sectionNodeList = doc.SelectNodes("/Sections/Section");
                    if (sectionNodeList == null || sectionNodeList.Count == 0)
                        continue;

                    bool isChanged = false;
                    foreach (XmlNode sectionNode in sectionNodeList)
                    {
                        // Children of that first node that carry no CellID attribute are passed
                        // over.
                        var node = sectionNode.FirstChild.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["CellID"] != null && x.Attributes["CellID"].Value == "V_21");
                        if (node != null)
                        {
                            node.Attributes["CellID"].Value = "H_21";
                            isChanged = true;
                        }
                    }
                    if (isChanged)
                    {       
                        using (XmlTextWriter tw = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8))
                        {
                            tw.Formatting = Formatting.Indented;
                            doc.Save(tw);
                        }   
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Renames KHBS supplement files saved as 02_GTGT_TT80 to 01_GTGT_TT80 when their content
        /// shows the 01/GTGT form. It then makes sure the matching supplement files exist beside
        /// the related _02_GTGT_TT80 data files.
        /// </summary>
        public static void FixFileNameKHBS_01_GTGT_TT80()
        {
            try
            {
                string dataFiles = "KHBS_01_02_GTGT_TT80~KHBS_01_1_02_GTGT_TT80";
                string versionXml = "251";
                string[] arrDataFile = dataFiles.Split('~');
                foreach (string dtf in arrDataFile)
                {
                    List<FileInfo> files = GetAllPathDatafile(dtf, versionXml);
                    foreach (FileInfo file in files)
                    {
                        
                        // The document is loaded before the file is moved or deleted, so its
                        // content can still be written under the new name.
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(HTKKFile.LoadFile(file.FullName));
                        XmlNodeList nodeCheckExists = doc.SelectNodes("/Sections/Section");

                        if (nodeCheckExists == null || nodeCheckExists.Count == 0)
                            continue;

                        bool isChanged = false;
                        // A file qualifies as soon as any section's first child has a node whose
                        // Value is exactly 01/GTGT.
                        foreach (XmlNode sectionNode in nodeCheckExists)
                        {
                            var node = sectionNode.FirstChild.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Value"] != null && x.Attributes["Value"].Value == "01/GTGT");
                            if (node != null)
                            {
                                isChanged = true;
                                break;
                            }
                        }
                        if (isChanged)
                        {
                            string pathBackup = file.DirectoryName + "\\BK\\" + file.Name;
                            // The original goes into the BK subfolder of its own directory. If a
                            // backup with that name already exists, the original is deleted
                            // instead, so the first backup is kept.
                            if (!File.Exists(pathBackup))
                                Directory.Move(file.FullName, pathBackup);
                            else
                                File.Delete(file.FullName);


                            // The replacement is applied to the whole path. The 01_1 variant
                            // becomes KHBS_01_1_01_GTGT_TT80.
                            using (XmlTextWriter tw = new XmlTextWriter(file.FullName.Replace("02_GTGT_TT80", "01_GTGT_TT80"), System.Text.Encoding.UTF8))
                            {
                                tw.Formatting = Formatting.Indented;
                                doc.Save(tw);
                            }

                            // The text before the first underscore of the file name is used as the
                            // prefix. Data files named prefix_02_GTGT_TT80 are then looked up with
                            // the same version.
                            string[] allname = file.Name.Split('_');
                            string fileName_03_3C = allname[0] + "_02_GTGT_TT80";
                            var old_file_03_3C = GetAllPathDatafile(fileName_03_3C, versionXml);
                            foreach (FileInfo ofile in old_file_03_3C)
                            {
                                string fileNamePath;
                                if (dtf.IndexOf("KHBS_01_02_GTGT_TT80") >= 0)
                                {
                                    // The supplement name is built by inserting _KHBS_01 after
                                    // every occurrence of the prefix in the related file's name.
                                    // An existing file is left alone, and the copy is made from
                                    // the version 268 template.
                                    fileNamePath = ofile.DirectoryName + "\\" + ofile.Name.Replace(allname[0], allname[0] + "_KHBS_01");
                                    if (File.Exists(fileNamePath))
                                        continue;

                                    string pathSrcBS = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_TT80_268.xml";
                                    System.IO.File.Copy(pathSrcBS, fileNamePath, false);
                                }
                                // The two data-file names never contain each other, so for each
                                // one only one of these branches applies.
                                if (dtf.IndexOf("KHBS_01_1_02_GTGT_TT80") >= 0)
                                {
                                    fileNamePath = ofile.DirectoryName + "\\" + ofile.Name.Replace(allname[0], allname[0] + "_KHBS_01_1");
                                    if (File.Exists(fileNamePath))
                                        continue;

                                    string pathSrcBS = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_1_TT80_268.xml";
                                    System.IO.File.Copy(pathSrcBS, fileNamePath, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Renames TTDB KHBS supplement files by inserting 02_ after KHBS_01 or KHBS_01_1 when
        /// their content shows the 02/TTĐB form. It then creates supplement files from the version
        /// 261 templates for the related prefix_01_TTDB_TT80 data files (version 261).
        /// </summary>
        public static void FixFileNameKHBS_02_TTDB_TT80()
        {
            try
            {
                string dataFiles = "KHBS_01_TTDB_TT80~KHBS_01_1_TTDB_TT80";
                string versionXml = "251";
                string[] arrDataFile = dataFiles.Split('~');
                foreach (string dtf in arrDataFile)
                {
                    List<FileInfo> files = GetAllPathDatafile(dtf, versionXml);
                    foreach (FileInfo file in files)
                    {

                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(HTKKFile.LoadFile(file.FullName));
                        XmlNodeList nodeCheckExists = doc.SelectNodes("/Sections/Section");

                        if (nodeCheckExists == null || nodeCheckExists.Count == 0)
                            continue;

                        bool isChanged = false;
                        foreach (XmlNode sectionNode in nodeCheckExists)
                        {
                            var node = sectionNode.FirstChild.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Value"] != null && x.Attributes["Value"].Value == "02/TTĐB");
                            if (node != null)
                            {
                                isChanged = true;
                                break;
                            }
                        }
                        if (isChanged)
                        {
                            // As with the GTGT files, the original moves into BK unless a backup
                            // already exists there, in which case the original is deleted.
                            string pathBackup = file.DirectoryName + "\\BK\\" + file.Name;
                            if (!File.Exists(pathBackup))
                                Directory.Move(file.FullName, pathBackup);
                            else
                                File.Delete(file.FullName);


                            string newFileName = "";
                            // Exactly one of these replacements matches: KHBS_01_TTDB_TT80 is not
                            // contained in KHBS_01_1_TTDB_TT80, so the second name cannot trigger
                            // the first.
                            if (file.FullName.IndexOf("KHBS_01_TTDB_TT80") >= 0)
                                newFileName = file.FullName.Replace("KHBS_01_TTDB_TT80", "KHBS_01_02_TTDB_TT80");
                            if (file.FullName.IndexOf("KHBS_01_1_TTDB_TT80") >= 0)
                                newFileName = file.FullName.Replace("KHBS_01_1_TTDB_TT80", "KHBS_01_1_02_TTDB_TT80");

                            using (XmlTextWriter tw = new XmlTextWriter(newFileName, System.Text.Encoding.UTF8))
                            {
                                tw.Formatting = Formatting.Indented;
                                doc.Save(tw);
                            }

                            string[] allname = file.Name.Split('_');
                            string fileName_03_3C = allname[0] + "_01_TTDB_TT80";
                            var old_file_03_3C = GetAllPathDatafile(fileName_03_3C, "261");
                            foreach (FileInfo ofile in old_file_03_3C)
                            {
                                string fileNamePath;
                                if (dtf.IndexOf("KHBS_01_TTDB_TT80") >= 0)
                                {
                                    fileNamePath = ofile.DirectoryName + "\\" + ofile.Name.Replace(allname[0], allname[0] + "_KHBS_01");
                                    // Example: P_01_TTDB_TT80 becomes P_KHBS_01_01_TTDB_TT80 after
                                    // the prefix insertion. The second replacement then turns it
                                    // into P_KHBS_01_TTDB_TT80.
                                    fileNamePath = fileNamePath.Replace("01_TTDB_TT80", "TTDB_TT80");

                                    if (File.Exists(fileNamePath))
                                        continue;

                                    string pathSrcBS = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_TT80_261.xml";
                                    System.IO.File.Copy(pathSrcBS, fileNamePath, false);
                                }
                                if (dtf.IndexOf("KHBS_01_1_TTDB_TT80") >= 0)
                                {
                                    fileNamePath = ofile.DirectoryName + "\\" + ofile.Name.Replace(allname[0], allname[0] + "_KHBS_01_1");
                                    fileNamePath = fileNamePath.Replace("01_TTDB_TT80", "TTDB_TT80");
                                    if (File.Exists(fileNamePath))
                                        continue;

                                    string pathSrcBS = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\KHBS_01_1_TT80_261.xml";
                                    System.IO.File.Copy(pathSrcBS, fileNamePath, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Renames data files whose period is written as two month parts, MMyyyy_MMyyyy, into a day
        /// range ddMMyyyy_ddMMyyyy running from the first day of the first month to the last day of
        /// the second. dataFiles may hold several names separated by ~.
        /// </summary>
        public static void FixFileNameThangToiNgay(string dataFiles, string versionXml)
        {
            try
            {
                string[] arrDataFile = dataFiles.Split('~');
                foreach (string dtf in arrDataFile)
                {
                    List<FileInfo> files = GetAllPathDatafile(dtf, versionXml);
                    foreach (FileInfo file in files)
                    {
                        // Files marked _CD_, _DT_ or _KTN_ keep their names.
                        if (file.Name.IndexOf("_CD_") >= 0 || file.Name.IndexOf("_DT_") >= 0 || file.Name.IndexOf("_KTN_") >= 0)
                            continue;
                        // The full path is split, and positions are counted from the end.
                        // Underscores in directory names therefore do not shift the two period
                        // parts.
                        string[] parts = file.FullName.Split('_');
                        if (parts.Length < 3)
                            continue;
                        string snum1 = parts[parts.Length - 3];
                        string snum2 = parts[parts.Length - 2];
                        // Only six-character parts are converted. A name that has already been
                        // converted has eight-character parts and is skipped, so a second run
                        // leaves it unchanged.
                        if (snum1.Length != 6 || snum2.Length != 6)
                            continue;
                        snum1 = "01" + snum1;
                        snum2 = "01" + snum2;
                        // The end month is read as its first day, moved forward one month and back
                        // one day. That gives the month's last day: 28 or 29 for February, 31 for
                        // March. Digits that do not parse throw an exception, which ends the whole
                        // run.
                        DateTime dt = DateTime.ParseExact(snum2, "ddMMyyyy", System.Globalization.CultureInfo.CurrentCulture);
                        dt = dt.AddMonths(1).AddDays(-1);
                        parts[parts.Length - 3] = snum1;
                        parts[parts.Length - 2] = dt.ToString("ddMMyyyy");

                        string newFilePath = GeneralFunctions.ListToString(parts.ToList(), "_");

                        XmlDocument docnew = new XmlDocument();
                        docnew.LoadXml(HTKKFile.LoadFile(file.FullName));


                        string pathBackup = file.DirectoryName + "\\BK\\" + file.Name;
                        
                        // The original is moved into BK, or deleted if BK already holds one with
                        // that name. The XML loaded above is then written under the new name.
                        if (!File.Exists(pathBackup))
                            Directory.Move(file.FullName, pathBackup);
                        else
                            File.Delete(file.FullName);

                        using (XmlTextWriter tw = new XmlTextWriter(newFilePath, System.Text.Encoding.UTF8))
                        {
                            tw.Formatting = Formatting.Indented;
                            docnew.Save(tw);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Renames data files whose period is a bare year into a full-year day range. dataFiles may
        /// hold several names separated by ~.
        /// </summary>
        public static void FixFileNameNamToiNgay(string dataFiles, string versionXml)
        {
            try
            {
                string[] arrDataFile = dataFiles.Split('~');
                foreach (string dtf in arrDataFile)
                {
                    List<FileInfo> files = GetAllPathDatafile(dtf, versionXml);
                    foreach (FileInfo file in files)
                    {
                        string[] parts = file.FullName.Split('_');
                        if (parts.Length < 3)
                            continue;
                        string year = parts[parts.Length - 2];
                        // Only a four-character part in the second-to-last position is converted,
                        // so files that already have a day range are skipped. Unlike the monthly
                        // routine, this one excludes no file types.
                        if (year.Trim().Length != 4)
                            continue;
                        // A part yyyy becomes yyyy_0101yyyy_3112yyyy. The year is kept, and the
                        // first and last days of that year are added after it.
                        parts[parts.Length - 2] = year + "_0101" + year + "_3112" + year;

                        string newFilePath = GeneralFunctions.ListToString(parts.ToList(), "_");

                        XmlDocument docnew = new XmlDocument();
                        docnew.LoadXml(HTKKFile.LoadFile(file.FullName));


                        string pathBackup = file.DirectoryName + "\\BK\\" + file.Name;
                        
                        // The original is backed up into BK, or deleted if a backup already
                        // exists. The loaded content is then saved under the new name.
                        if (!File.Exists(pathBackup))
                            Directory.Move(file.FullName, pathBackup);
                        else
                            File.Delete(file.FullName);

                        using (XmlTextWriter tw = new XmlTextWriter(newFilePath, System.Text.Encoding.UTF8))
                        {
                            tw.Formatting = Formatting.Indented;
                            docnew.Save(tw);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
    }
}

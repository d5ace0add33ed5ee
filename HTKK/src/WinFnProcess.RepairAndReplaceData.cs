/*
 * Repairs XML data files in place. Each routine finds its files, either through GetAllPathDatafile
 * or by searching the data folder of the current taxpayer code. It loads each file with
 * HTKKFile.LoadFile, edits cells, RowData text, section attributes or the file name, and writes
 * the result with an indented UTF-8 XmlTextWriter. Before rewriting, most routines move the
 * original into a BK subfolder next to it, or delete it when a backup of that name already exists.
 * Every routine except the Menu.xml lookup catches exceptions and only logs them, so one bad file
 * ends that call's remaining loop. The two routines that take an XmlNodeList or XmlDocument change
 * memory only and leave saving to the caller.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Data;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.AccessControl;
using Microsoft.Win32;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Reflection;
using System.Linq;
using System.Xml.Linq;
namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// Fix nhung tờ khai thuế Thu nhập (kí hiệu K2, K3, J7) Loại tiền khác VND, USD bị bỏ 2 dấu (||) ở cuối tờ khai bội số 1, 2... trở đi
        /// </summary>
        public static void FixFileDauKhiLoaiTien()
        {
            // Handles each code in turn. For each main file whose name has none of VND, USD or
            // KHBS and whose Sections Version is below 513, it writes a copy under a name that
            // carries its ma_DonVi value. It moves the original to BK and handles the code's
            // companion files the same way.
            try
            {
                string listTKThue = "";
                // The leading and trailing tildes make Split return an empty first and last entry.
                // These match no code in the chain below and are skipped by the non-empty check.
                string listKyHieu = "~K2~K3~J7~E6~E7~D7~";
                string[] arrKyHieu = listKyHieu.Split('~');
                foreach (string item in arrKyHieu)
                {
                    // Each code picks its own tilde-separated list of name parts for the companion
                    // files. The list is reassigned for every non-empty code, so it always belongs
                    // to the current one.
                    if (item == "K2")
                        listTKThue = "01_1_TAIN_TT80_DK~KHBS_01_01_TAIN_TT80_DK~KHBS_01_1_01_TAIN_TT80_DK";
                    else if (item == "K3")
                        listTKThue = "01_1_TNDN_TT80_DK~KHBS_01_01_TNDN_TT80_DK~KHBS_01_1_01_TNDN_TT80_DK";
                    else if(item == "J7")
                        listTKThue = "KHBS_01_01_LNCN_PSC_TT80_DK~KHBS_01_1_01_LNCN_PSC_TT80_DK";
                    else if (item == "E6")
                        listTKThue = "02_2_TAIN_TT80_DK~02_1_TAIN_TT80_DK~KHBS_01_02_TAIN_DK_TT80~KHBS_01_1_02_TAIN_DK_TT80";
                    else if (item == "E7")
                        listTKThue = "02_1_TNDN_TT80_DK~KHBS_01_02_TNDN_TT80_DK~KHBS_01_1_02_TNDN_TT80_DK";
                    else if (item == "D7")
                        listTKThue = "02_1_LNCN_PSC_TT80_DK~KHBS_01_02_LNCN_PSC_TT80_DK~KHBS_01_1_02_LNCN_PSC_TT80_DK";
                    if (item != null && !item.Equals(""))
                    {
                        string TextMenu = "";
                        string IDTKhai = "";
                        string versionXML = "";
                        string fileDauQuay = "";
                        // GetInfoInMenu fills TextMenu and versionXML by reference. The file
                        // lookup and the renaming below both depend on these values.
                        GetInfoInMenu(item, 0, ref TextMenu, ref IDTKhai, ref versionXML);

                        // The candidates are the files GetAllPathDatafile returns for this code's
                        // versionXML and TextMenu.
                        List<FileInfo> listFile = GetAllPathDatafile(versionXML, TextMenu);
                        foreach (FileInfo file in listFile)
                        {
                            // A name containing VND or USD takes this empty branch, so only other
                            // files reach the renaming in the else part.
                            if (file.Name.Contains("VND") || file.Name.Contains("USD"))
                            {
                            }
                            else
                            {
                                // Files with KHBS in the name are not treated as main files. They
                                // are reached only as companions, when a companion entry contains
                                // KHBS.
                                if (file.Name.Contains("KHBS"))
                                { 
                                    continue;
                                }
                                XmlDocument xmlDataFile = new XmlDocument();
                                XmlDocument xmlDataFileBS = new XmlDocument();
                                xmlDataFile.LoadXml(HTKKFile.LoadFile(file.FullName));
                                XmlNodeList _listSection = xmlDataFile.SelectNodes("/Sections");
                                if (_listSection.Count > 0)
                                {
                                    // Dots are stripped and the rest is read as an integer. For
                                    // example, "5.1.3" becomes 513 and the file is skipped, while
                                    // "5.1.2" becomes 512 and the file is handled. A missing
                                    // Version attribute or non-numeric text throws, which ends the
                                    // whole call in the catch.
                                    string version = _listSection[0].Attributes["Version"].Value;
                                    version = version.Replace(".", "");
                                    if (Convert.ToInt32(version) >= 513)
                                    {
                                        continue;
                                    }
                                }
                                // This cell value becomes the suffix of the new name. With
                                // versionXML "V" and value "A", ".../V.xml" becomes ".../V_A.xml".
                                // Replace acts on every occurrence in the full path, folder names
                                // included.
                                fileDauQuay = HTKKFile.GetValueByAttributes(file.FullName, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ma_DonVi']");
                                //chuyển file mẹ
                                string fileNameNew = file.FullName.Replace(versionXML, versionXML + "_" + fileDauQuay);
                                // The original goes to BK unless a backup of that name already
                                // exists, in which case it is deleted. Only the first backup is
                                // kept. The document is already in memory, so removing the file
                                // here loses nothing.
                                string filePathBK = file.DirectoryName + "\\BK\\" + file.Name;
                                if (!File.Exists(filePathBK))
                                    Directory.Move(file.FullName, filePathBK);
                                else
                                    File.Delete(file.FullName);
                                // The root Version is set to the application's version before the
                                // document is saved under the new name.
                                xmlDataFile.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                                using (XmlTextWriter writer = new XmlTextWriter(fileNameNew, Encoding.UTF8))
                                {
                                    writer.Formatting = Formatting.Indented;
                                    xmlDataFile.Save(writer);
                                }
                                string[] arrTKThue = listTKThue.Split('~');
                                foreach (string tk in arrTKThue)
                                {
                                    // The companion path swaps versionXML for the list entry in
                                    // the main file's path, and its new name puts the same suffix
                                    // after that entry. With entry "T", ".../T.xml" becomes
                                    // ".../T_A.xml".
                                    string fileCon = file.FullName.Replace(versionXML, tk);
                                    string fileConNew = fileCon.Replace(tk, tk + "_" + fileDauQuay);
                                    string fileConName = file.Name.Replace(versionXML, tk);
                                    xmlDataFileBS = new XmlDocument();

                                    // Missing companions are skipped. A present companion gets the
                                    // same backup, version stamp and rewrite as its main file.
                                    if (File.Exists(fileCon))
                                    {
                                        xmlDataFileBS.LoadXml(HTKKFile.LoadFile(fileCon));
                                        string filePathBKBS = file.DirectoryName + "\\BK\\" + fileConName;
                                        if (!File.Exists(filePathBKBS))
                                            Directory.Move(fileCon, filePathBKBS);
                                        else
                                            File.Delete(fileCon);
                                        xmlDataFileBS.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                                        using (XmlTextWriter writer = new XmlTextWriter(fileConNew, Encoding.UTF8))
                                        {
                                            writer.Formatting = Formatting.Indented;
                                            xmlDataFileBS.Save(writer);
                                        }
                                    }
                                }

                            }

                        }



                    }

                }

            }
            catch (Exception ex)
            {
                // An error from any single file stops all remaining codes and files; it is only
                // logged here.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Đổi Path của cell từ pathOld sang pathNew
        /// </summary>
        /// <param name="dataFiles"></param>
        /// <param name="versionXml"></param>
        public static void FixPathStatic(string dataFiles, string versionXml, string pathOld, string pathNew)
        {
            // Takes a tilde-separated list of data-file names. For every file GetAllPathDatafile
            // returns for each name and versionXml, it changes the Path of the first cell whose
            // Path equals pathOld.
            try
            {
                string[] arrDataFiles = dataFiles.Split('~');
                foreach (string dataFile in arrDataFiles)
                {
                    List<FileInfo> listFile = GetAllPathDatafile(dataFile, versionXml);
                    foreach (FileInfo file in listFile)
                    {
                        XmlDocument xmlDataFile = new XmlDocument();
                        xmlDataFile.LoadXml(HTKKFile.LoadFile(file.FullName));
                        XmlNodeList listCells = xmlDataFile.SelectNodes("Sections/Section/Cells/Cell");
                        XmlNode nodeFind;
                        // Only the first matching cell is changed. Cells without a Path attribute
                        // are passed over instead of throwing.
                        nodeFind = listCells.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == pathOld);
                        if (nodeFind == null)
                        {
                            // A file without pathOld is neither backed up nor rewritten, so a
                            // second call with the same arguments leaves already-changed files
                            // alone.
                            continue;
                        }


                        nodeFind.Attributes["Path"].Value = pathNew;
                        //Backup file gốc và gán lại file nhanh
                        string filePathBK = file.DirectoryName + "\\BK\\" + file.Name;
                        // Moving or deleting before the save means the writer creates a fresh file
                        // at the original path. When a backup already exists, the oldest one is
                        // kept.
                        if (!File.Exists(filePathBK))
                            Directory.Move(file.FullName, filePathBK);
                        else
                            File.Delete(file.FullName);
                        //Save
                        using (XmlTextWriter writer = new XmlTextWriter(file.FullName, Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xmlDataFile.Save(writer);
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
        /// Thêm dòng cho file Catalogue_BVMT_CF đang delete thiếu
        /// </summary>
        public static void ConvertCatalogue_BVMT_CF()
        {
            // Looks at each CF-type Catalogue_BVMT file. If its cell list has no cell whose field
            // is giatoithieu, the whole cells element is replaced with the one from the same-named
            // file in HTKKConfig.INTERFACE_INI.
            try
            {
                List<FileInfo> listFile = GetAllPathDatafile("Catalogue_BVMT", "CF");
                foreach (FileInfo file in listFile)
                {
                    XmlDocument xmlDataFile = new XmlDocument();
                    xmlDataFile.LoadXml(HTKKFile.LoadFile(file.FullName));
                    XmlNodeList listCells = xmlDataFile.SelectNodes("/dmconfig/dmcfs/dmcf/cells/cell");
                    // A file with no cell entries at all is skipped rather than rebuilt.
                    if (listCells == null || listCells.Count == 0)
                    { continue; }
                    // A giatoithieu cell marks the file as already complete, so it is neither
                    // touched nor backed up.
                    XmlNode nodeFind = listCells.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["field"] != null && x.Attributes["field"].Value == "giatoithieu");
                    if (nodeFind != null)
                    {
                        continue;
                    }
                    XmlNode nodeStore = xmlDataFile.SelectSingleNode("/dmconfig/dmcfs/dmcf/cells");
                    //Lấy file backup để append cho file delete
                    DirectoryInfo di = new DirectoryInfo(HTKKConfig.INTERFACE_INI);
                    // Using the data file's name as the search pattern finds the template of the
                    // same name. The first one with a cells element is used, and break stops the
                    // search. If no template qualifies, the file is still backed up and rewritten
                    // without changes.
                    foreach (FileInfo fileTemplate in di.GetFiles(file.Name))
                    {
                        XmlDocument xmlDataFileRootOrder = new XmlDocument();
                        xmlDataFileRootOrder.LoadXml(HTKKFile.LoadFile(fileTemplate.FullName));
                        XmlNode nodeStoreTemplate = xmlDataFileRootOrder.SelectSingleNode("/dmconfig/dmcfs/dmcf/cells");
                        if (nodeStoreTemplate == null)
                        {
                            continue;
                        }
                        // InnerXml copies the template's markup, so all existing cell children of
                        // the data file are replaced, not merged.
                        nodeStore.InnerXml = nodeStoreTemplate.InnerXml;
                        break;
                    }
                    //Lưu theo

                    string filePathBK = file.DirectoryName + "\\BK\\" + file.Name;
                    // Same backup rule as elsewhere: move to BK, or delete when a backup with that
                    // name exists.
                    if (!File.Exists(filePathBK))
                        Directory.Move(file.FullName, filePathBK);
                    else
                        File.Delete(file.FullName);
                    using (XmlTextWriter writer = new XmlTextWriter(file.FullName, Encoding.UTF8))
                    {
                        writer.Formatting = Formatting.Indented;
                        xmlDataFile.Save(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Removes duplicate cells. For each comma-separated CellID, if a file holds more than one
        /// cell with that ID, only the last one in document order is removed. For example, three
        /// cells with ID B_5 become two after one call. A file is saved only when at least one cell
        /// was removed.
        /// </summary>
        public static void RemoveCellById(string dataFiles, string versionXml, string cellIds)
        {
            try
            {
                string[] arrDataFiles = dataFiles.Split('~');
                foreach (string dataFile in arrDataFiles)
                {
                    List<FileInfo> listFile = GetAllPathDatafile(dataFile, versionXml);
                    foreach (FileInfo file in listFile)
                    {
                        string[] arrCellId = cellIds.Split(',');
                        XmlDocument xmlDataFile = new XmlDocument();
                        xmlDataFile.LoadXml(HTKKFile.LoadFile(file.FullName));
                        XmlNodeList listCells = xmlDataFile.SelectNodes("/Sections/Section/Cells/Cell");

                        // A file with no Cell nodes is skipped without backup.
                        if (listCells == null || listCells.Count == 0)
                        {
                            continue;
                        }
                        bool canDelete = false;
                        foreach (string cellId in arrCellId)
                        {
                            List<XmlNode> listCellById = listCells.Cast<XmlNode>().Where(x => x.Attributes["CellID"] != null && x.Attributes["CellID"].Value == cellId).ToList();

                            // When only one cell has the ID, nothing is removed. Cells without a
                            // CellID attribute are ignored.
                            if (listCellById != null && listCellById.Count > 1) //Tìm được chỉ có 1 cell thì ko xóa
                            {
                                // RemoveChild is called on the match's own parent, so the cell is
                                // removed from whichever Section holds it.
                                listCellById[listCellById.Count() - 1].ParentNode.RemoveChild(listCellById[listCellById.Count() - 1]);
                                canDelete = true;
                            }
                        }
                        if (canDelete)
                        {
                            //Backup file gốc và gán lại file nhanh
                            string filePathBK = file.DirectoryName + "\\BK\\" + file.Name;
                            if (!File.Exists(filePathBK))
                                Directory.Move(file.FullName, filePathBK);
                            else
                                File.Delete(file.FullName);
                            //Save
                            using (XmlTextWriter writer = new XmlTextWriter(file.FullName, Encoding.UTF8))
                            {
                                writer.Formatting = Formatting.Indented;
                                xmlDataFile.Save(writer);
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
        #region Fix STT bị sai đối với các file cu vào TAG RowData trong file XML
        /// <summary>
        /// Renumbers the first ###-separated field of every RowData in a file to 1, 2, 3 and so on,
        /// in document order across all sections. When versionConvert is positive, files whose
        /// dot-stripped Version is greater than it are skipped. For example, versionConvert 512
        /// skips "5.1.3" but handles "5.1.2".
        /// </summary>
        public static void FixStt(string dataFiles, string versionXml, string pathStt, int versionConvert = 0)
        {
            try
            {
                string[] arrDataFiles = dataFiles.Split('~');
                foreach (string dataFile in arrDataFiles)
                {
                    List<FileInfo> listFile = GetAllPathDatafile(dataFile, versionXml);
                    foreach (FileInfo file in listFile)
                    {
                        XmlDocument xmlDataFile = new XmlDocument();
                        xmlDataFile.LoadXml(HTKKFile.LoadFile(file.FullName));
                        XmlNodeList _listSection = xmlDataFile.SelectNodes("/Sections");
                        // With the default versionConvert of 0, no version check is done and every
                        // file is handled.
                        if (_listSection.Count > 0 && versionConvert > 0)
                        {
                            String version = _listSection[0].Attributes["Version"].Value;
                            version = version.Replace(".", "");

                            if (Convert.ToInt32(version) > versionConvert)
                            {
                                continue;
                            }
                        }
                        XmlNodeList listRowData = xmlDataFile.SelectNodes("/Sections/Section/RowData");
                        // Files with fewer than two RowData nodes are left as they are. A single
                        // row is not renumbered even if its first field is not 1.
                        if (listRowData == null || listRowData.Count < 2)
                        { continue; }
                        for (int i = 0; i < listRowData.Count; i++)
                        {

                            XmlNode rowDataNode = listRowData[i];
                            // The row text is split on the ### separator, its first element is
                            // replaced with the 1-based position, and the text is rejoined with
                            // the same separator. For example, "7###x" as the second row becomes
                            // "2###x".
                            List<string> listInput = GeneralFunctions.SplitString2(rowDataNode.InnerText, "###");

                            listInput[0] = (i + 1).ToString();
                            rowDataNode.InnerText = GeneralFunctions.ListToString(listInput, "###");


                        }
                        // Every file that gets this far is rewritten in place, with no BK copy,
                        // even if its numbers were already right.
                        using (XmlTextWriter writer = new XmlTextWriter(file.FullName, Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xmlDataFile.Save(writer);
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion
        /// <summary>
        /// Thay đổi file Phụ lục VTNN cũ vào xóa đi và thêm phần cột ACs
        /// Áp dụng cho file version cũ
        /// </summary>
        /// <param name="dataFile"></param>
        /// <param name="versionXml"></param>
        public static void FixPhuLucVTNN(string dataFile, string versionXml)
        {
            // For each file, adds TaiBangKe="1" to every section that lacks it and sets
            // DataLocationTaiBangKeRowStart to 23. For every Header with exactly four cells, it
            // appends a cell with Path path_AC. Only adding TaiBangKe sets canDelete, so a file
            // whose sections all have TaiBangKe is not saved, and its other in-memory edits are
            // not written.
            try
            {



                List<FileInfo> listFile = GetAllPathDatafile(dataFile, versionXml);
                foreach (FileInfo file in listFile)
                {
                    XmlDocument xmlDataFile = new XmlDocument();
                    xmlDataFile.LoadXml(HTKKFile.LoadFile(file.FullName));
                    XmlNodeList listSection = xmlDataFile.SelectNodes("/Sections/Section");
                    if (listSection == null || listSection.Count == 0)
                    { continue; }
                    bool canDelete = false;
                    // location1 keeps the last DataLocationTemplateRowStart seen and is not reset
                    // between sections. A Header uses its own section's value only if the Location
                    // child comes before it; otherwise it uses a value read earlier, or an empty
                    // one.
                    string location1 = "";
                    foreach (XmlNode section in listSection)
                    {
                        if (section.Attributes["TaiBangKe"] == null)
                        {
                            XmlDocument doc = section.OwnerDocument;
                            XmlAttribute a = doc.CreateAttribute("TaiBangKe");
                            a.Value = "1";
                            section.Attributes.Append(a);
                            canDelete = true;
                        }

                        foreach (XmlNode node2 in section.ChildNodes)
                        {
                            if (node2.Name == "Location")
                            {
                                foreach (XmlNode node3 in node2.ChildNodes)
                                {
                                    if (node3.Name == "DataLocationTaiBangKeRowStart")
                                        node3.InnerText = "23";
                                    if (node3.Name == "DataLocationTemplateRowStart")
                                        location1 = node3.InnerText;
                                }
                            }

                            // The count of four acts as a guard. Once the path_AC cell is appended
                            // the Header has five children, so a second run does not add another.
                            if (node2.Name == "Header" && node2.ChildNodes.Count == 4)
                            {
                                string ct04 = "";
                                string ct05_ten = "";
                                string ct05_ma = "";
                                string ct06 = "";
                                string val1 = "";
                                foreach (XmlNode cell in node2.ChildNodes)
                                {
                                    // Every Header cell needs a Path attribute, and a matched one
                                    // needs Value, or the lookup throws and ends the call.
                                    if (cell.Attributes["Path"].Value == "ct04")
                                        ct04 = cell.Attributes["Value"].Value;
                                    if (cell.Attributes["Path"].Value == "ct05_ten")
                                        ct05_ten = cell.Attributes["Value"].Value;
                                    if (cell.Attributes["Path"].Value == "ct05_ma")
                                        ct05_ma = cell.Attributes["Value"].Value;
                                    if (cell.Attributes["Path"].Value == "ct06")
                                        ct06 = cell.Attributes["Value"].Value;
                                }  
                                // val1 joins the four values with ___. For example, "a", "b", "c",
                                // "d" gives "a___b___c___d". When IsNullOrEmpty judges ct04 empty,
                                // val1 stays empty and the new cell gets an empty Value.
                                if (!ct04.IsNullOrEmpty(""))
                                {
                                   val1 = ct04 + "___"+ct05_ten+"___"+ct05_ma+"___"+ct06;
                                }

                                // The shallow clone copies the first cell's attributes but not its
                                // children. That first cell must already have CellID, Path and
                                // Value, because the code overwrites those attributes rather than
                                // creating them.
                                XmlNode newnode = node2.ChildNodes[0].CloneNode(false);//Clone node ko lấy bên trong
                                // Without a template start row no cell is added, and continue
                                // moves on to the section's next child.
                                if (location1.IsNullOrEmpty(""))
                                { continue; }
                                // The CellID number is the template start minus one. For example,
                                // location1 "24" gives "AD_23". Text that is not an integer
                                // throws.
                                newnode.Attributes["CellID"].Value = "AD_" + (Convert.ToInt32(location1) - 1);
                                newnode.Attributes["Path"].Value = "path_AC";
                                newnode.Attributes["Value"].Value = val1;
                                XmlDocument doc = newnode.OwnerDocument;
                                XmlAttribute a = doc.CreateAttribute("BKMaGroupByCol");
                                a.Value = "Q";  
                                newnode.Attributes.Append(a);
                                // The first cell's parent is this Header, so the new cell is added
                                // as its last child.
                                node2.ChildNodes[0].ParentNode.AppendChild(newnode);

                            }
                        }
                    }
                    if (canDelete)
                    {
                        //Backup file gốc và gán lại file nhanh
                        string filePathBK = file.DirectoryName + "\\BK\\" + file.Name;
                        if (!File.Exists(filePathBK))
                            Directory.Move(file.FullName, filePathBK);
                        else
                            File.Delete(file.FullName);
                        //Save
                        using (XmlTextWriter writer = new XmlTextWriter(file.FullName, Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xmlDataFile.Save(writer);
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
        /// Shifts DataLocationTemplateRowStart and TableTemplateRowStart by khoangCach in every
        /// section whose TablePath equals tablePath. For example, 20 with khoangCach 3 becomes 23,
        /// and a negative khoangCach moves them up. Nothing is saved here; the caller must save the
        /// owning document. Non-numeric text throws, which is logged, and sections after it stay
        /// unchanged.
        /// </summary>
        public static void FixDataLocationTemplateRowStart(XmlNodeList Sections, string tablePath, int khoangCach)
        {
            try
            {
                foreach (XmlNode _section in Sections)
                {
                    if (_section.Attributes["TablePath"] != null && _section.Attributes["TablePath"].Value == tablePath)
                    {
                        foreach (XmlNode child in _section.ChildNodes)
                        {
                            if (child.Name == "Location")
                            {
                                foreach (XmlNode cl in child.ChildNodes)
                                {
                                    if (cl.Name == "DataLocationTemplateRowStart")
                                        cl.InnerText = (Convert.ToInt32(cl.InnerText) + khoangCach).ToString();
                                    if (cl.Name == "TableTemplateRowStart")
                                        cl.InnerText = (Convert.ToInt32(cl.InnerText) + khoangCach).ToString();
                                }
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
        /// For every CellID containing an underscore, if the number after the first underscore is
        /// greater than nguong, it is shifted by khoangCach. For example, with nguong 10 and
        /// khoangCach 2, "B_12" becomes "B_14" and "B_10" stays. Only the first two parts are kept,
        /// so "B_12_x" becomes "B_14". Changes are made in memory only.
        /// </summary>
        public static void FixTangGiamCellTinh(XmlDocument xmlDatafile, int nguong, int khoangCach)
        {
            try
            {
                string attr = "CellID";
                XmlNodeList listCell = xmlDatafile.SelectNodes("/Sections/Section/Cells/Cell");
                if (listCell == null || listCell.Count == 0)
                    return;
                foreach (XmlNode cell in listCell)
                {
                    if (cell.Attributes[attr] != null && cell.Attributes[attr].Value.IndexOf("_") >= 0)
                    {
                        string str = cell.Attributes[attr].Value;
                        string[] arr = str.Split('_');
                        if (arr.Length > 1)
                        {
                            // A non-numeric part after the underscore throws. Cells already
                            // shifted keep their new IDs, and the rest stay as they were.
                            int i = Convert.ToInt32(arr[1]);
                            if (i > nguong)
                            {
                                string moi = arr[0] + "_" + (i + khoangCach);
                                cell.Attributes[attr].Value = moi;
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
        /// Áp dụng tờ khai 05-QTT
        /// Thay thế giá trị 
        /// Vd: thay chữ Chương theo maozhq thành Ngành nganh
        /// </summary>
        /// <param name="dataFile"></param>
        /// <param name="versionXml"></param>
        /// <param name="txtCu"></param>
        /// <param name="txtMoi"></param>
        public static void Fix05QTTSuaDuLieu(string dataFile, string versionXml, string txtCu, string txtMoi)
        {
            // Replaces txtCu with txtMoi in RowData text. The scan stops at the first row that
            // already contains txtMoi; rows before it that held txtCu are still changed, and rows
            // after it are not. An empty txtMoi is found at index 0, so the loop stops at once.
            try
            {
                List<FileInfo> listFile = GetAllPathDatafile(dataFile, versionXml);
                foreach (FileInfo file in listFile)
                {
                    XmlDocument xmlDataFile = new XmlDocument();
                    xmlDataFile.LoadXml(HTKKFile.LoadFile(file.FullName));
                    XmlNodeList listRowData = xmlDataFile.SelectNodes("/Sections/Section/RowData");
                    if (listRowData == null || listRowData.Count == 0)
                    { continue; }
                    bool canDelete = false;

                    foreach (XmlNode node2 in listRowData)
                    {
                        if (node2.InnerText.IndexOf(txtMoi) >= 0)
                            break;
                        if (node2.InnerText.IndexOf(txtCu) >= 0)
                        {
                            node2.InnerText = node2.InnerText.Replace(txtCu, txtMoi);
                            canDelete = true;
                        }
                    }
                    if (canDelete)
                    {
                        //Backup file gốc và gán lại file nhanh
                        string filePathBK = file.DirectoryName + "\\BK\\" + file.Name;
                        // The original is moved to BK only when no backup exists. Otherwise it
                        // stays in place and the save below overwrites it.
                        if (!File.Exists(filePathBK))
                            Directory.Move(file.FullName, filePathBK);
                        //Save
                        using (XmlTextWriter writer = new XmlTextWriter(file.FullName, Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xmlDataFile.Save(writer);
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
        /// Thay thế datafile version cũ
        /// </summary>
        /// <param name="dataFileName"></param>
        /// <param name="versionXml"></param>
        /// <param name="convertType"></param>
        /// <param name="versionApp"></param>
        /// <param name="txtOld"></param>
        /// <param name="txtNew"></param>
        public static void ReplaceDataFileCommon(string dataFileName, string versionXml, string convertType, int versionApp,
            string tablePath, string txtOld, string txtNew)
        {
            // These names are declared outside the try so the catch can log which file was being
            // processed.
            string datafilenameold = string.Empty;
            string datafilenamenew = string.Empty;
            try
            {
                string[] arrDataFiles = dataFileName.Split('~');
                // Searches the folder named after the current taxpayer code under
                // HTKKConfig.DATAFILES directly, instead of using GetAllPathDatafile.
                DirectoryInfo directoryInfo = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string fPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                // The BK folder is created here, before any backup is copied into it.
                if (!Directory.Exists(fPath))
                    Directory.CreateDirectory(fPath);
                foreach (string dataFile in arrDataFiles)
                {
                    string searchStr = "*" + dataFile + "*.xml";

                    foreach (FileInfo file in directoryInfo.GetFiles(searchStr))
                    {
                        // The wildcard search is broad, so only names ending in versionXml plus
                        // ".xml" are kept. With "V2", "X_V2.xml" passes and "X_V2_A.xml" does not.
                        if (!file.Name.EndsWith(versionXml + ".xml"))
                        { continue; }

                        // Only convertType "1" changes anything; any other value leaves every file
                        // untouched.
                        if (convertType == "1")
                        {

                            datafilenameold = file.Name;
                            datafilenamenew = datafilenameold;
                            string bkpath = file.DirectoryName + "\\BK\\" + datafilenameold;
                            XmlDocument xmlDataFile = new XmlDocument();
                            xmlDataFile.LoadXml(HTKKFile.LoadFile(file.FullName));
                            XmlNodeList listSection = xmlDataFile.SelectNodes("/Sections/Section");
                            if (listSection == null || listSection.Count == 0)
                            { continue; }
                            bool canDelete = false;
                            foreach (XmlNode _section in listSection)
                            {
                                // Only check for section by TablePath
                                if (_section.Attributes["TablePath"] == null || _section.Attributes["TablePath"].Value != tablePath)
                                {
                                    continue;
                                }
                                foreach (XmlNode node in _section.ChildNodes)
                                {
                                    if (node.Name.IndexOf("RowData") < 0)
                                    {
                                        continue;
                                    }
                                    // Find string in RowData
                                    if (node.InnerText.ToLower().Trim().IndexOf(txtOld.ToLower().Trim()) >= 0 && node.InnerText.ToLower().Trim().IndexOf(txtNew.ToLower().Trim()) < 0)
                                    {
                                        node.InnerText = node.InnerText.Replace(txtOld, txtNew);
                                        canDelete = true;
                                    }
                                }
                            }
                            if (canDelete)
                            {
                                //Backup file gốc và gán lại file nhanh
                                if (!File.Exists(bkpath))
                                {
                                    // The original is copied, not moved, so it stays at its path
                                    // for the save to overwrite. An existing backup is kept.
                                    File.Copy(file.FullName, bkpath, true);
                                }

                                using (XmlTextWriter writer = new XmlTextWriter(file.FullName, Encoding.UTF8))
                                {
                                    writer.Formatting = Formatting.Indented;
                                    xmlDataFile.Save(writer);

                                }

                            }
                        }




                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Besides the exception, the run log records the name of the file that was being
                // handled.
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi replace datafile: " + datafilenameold);
            }
        }


        /// <summary>
        /// Thay file data file , lấy tiếp đuôi         
        /// </summary>
        /// <param name="dataFileName"></param>
        public static void ReplaceDataFileDSNopThayTNCN(string dataFileName)
        {
            // These names are declared outside the try so the catch can log the file name.
            string datafilenameold = string.Empty;
            string datafilenamenew = string.Empty;
            string destFileName = string.Empty;
            string datafilecat = string.Empty;
            string strSLT = string.Empty;
            try
            {
                string[] arrDataFiles = dataFileName.Split('~');
                DirectoryInfo directoryInfo = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string fPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                // The BK folder is created up front, because each renamed original is moved into
                // it.
                if (!Directory.Exists(fPath))
                    Directory.CreateDirectory(fPath);
                foreach (string dataFile in arrDataFiles)
                {
                    // Find xml for dataFile as input in \\datafiles\\
                    foreach (FileInfo file in directoryInfo.GetFiles("*" + dataFile + "*.xml"))
                    {
                        datafilenamenew = file.Name;
                        datafilenameold = file.Name;
                        // Removing dataFile from the name and splitting on underscore must give
                        // exactly four parts. For example, "X_a_b_c.xml" becomes "_a_b_c.xml",
                        // which splits into "", "a", "b" and "c.xml". A file already renamed has
                        // one more part and is skipped, so the step does not repeat.
                        strSLT = datafilenameold.Replace(dataFile, "");
                        string[] arrDataFiles1 = strSLT.Split('_');
                        if (arrDataFiles1.Length == 4)
                        {                           
                            destFileName = file.DirectoryName + "\\BK\\" + datafilenameold;
                            XmlDocument xmlDataFile = new XmlDocument();
                            xmlDataFile.LoadXml(HTKKFile.LoadFile(file.FullName));
                            // The soChungTu value is read again from the file on disk, not from
                            // the document just loaded.
                            string soChungTu = HTKKFile.GetValueByAttributes(file.FullName, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/Header/soChungTu']");
                            // The new name puts soChungTu after the first part, e.g.
                            // "X_a_<soChungTu>_b_c.xml". The prefix is the current list
                            // entry.
                            datafilecat = dataFile + "_" + arrDataFiles1[1] + "_" + soChungTu + "_" + arrDataFiles1[2] + "_" + arrDataFiles1[3];
                            // The last part still ends in ".xml", so the new path keeps the
                            // extension without adding it again.
                            string fPathNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + datafilecat;

                            // The new file is written before the original is moved, so if saving
                            // throws, the original stays where it was.
                            using (XmlTextWriter writer = new XmlTextWriter(fPathNew, Encoding.UTF8))
                            {
                                writer.Formatting = Formatting.Indented;
                                xmlDataFile.Save(writer);

                            }
                            // File.Move does not overwrite, so any old backup of this name is
                            // deleted first. Here the newest original replaces the earlier backup.
                            if (File.Exists(destFileName))
                            {
                                File.Delete(destFileName);
                            }
                            if (!File.Exists(destFileName))
                            {
                                File.Move(file.FullName,destFileName);
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi replace datafile: " + datafilenameold);
            }
        }

        /// <summary>
        /// Loads Menu.xml relative to the current working directory. Returns the ID of the first
        /// Menu element whose XMLFile contains "datafiles" and dataFile followed by "_Ver", or ""
        /// when none matches. Contains also matches longer names, so "X" matches
        /// ".../datafiles/AX_Ver2.xml".
        /// </summary>
        public static string TimMenuIdTuDatafile(string dataFile)
        {
            XDocument xdoc = XDocument.Load("Menu.xml");
            XElement menu = xdoc.Descendants("Menu").FirstOrDefault(x => x.Attribute("XMLFile") != null && x.Attribute("XMLFile").Value.Contains("datafiles") && x.Attribute("XMLFile").Value.Contains(dataFile + "_Ver"));

            if (menu != null)
            {

                // A matching Menu without an ID attribute throws here. This method has no catch,
                // so that error and any load error reach the caller.
                return menu.Attribute("ID").Value;
            }
            else return "";

        }

    }
}

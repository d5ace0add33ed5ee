/*
 * Opens a tax declaration form and prepares the shared state for the "B" declaration type.
 * OpenToKhai reads the Sheet list from a copy of WinSettings.xmlMenuNode and fills
 * WinSettings.DicSheet, which maps a sheet name to 1 or 2. It loads the indicator map through
 * GetMCT and the previous KH_BS data through GetDetailSheetInfo, then binds the declaration info
 * and shows frmWinToKhai modally. The helpers find data files by splitting names on '_' and
 * comparing trailing numbers, build the barcode header, and list appendices chosen in a grid or
 * already declared. Nearly all of them read or write static WinSettings fields, so xmlMenuNode,
 * TTPeriodInfo, MenuID and HTKKHeaderInfo must be set first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using System.Globalization;
using System.IO;
using System.Data;
using System.Linq;
using System.Security;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using System.Runtime.InteropServices;
using System.Drawing;
using Utilities = TAX.HTKK.Utilities;
using Core = TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// Returns INTERFACE_TEMPLATES followed by "\Xml\" whatever FolderName holds. If reading
        /// the argument throws, for example on a null ToKhaiInfo, the exception is logged and an
        /// empty string is returned.
        /// </summary>
        public static string GetInterfaceTemplateXml(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string ITPath = string.Empty;
            try
            {

                if (ToKhaiInfo.FolderName == "HEADER")
                {
                    ITPath = Utilities.Core.HTKKConfig.INTERFACE_TEMPLATES
                      + "\\Xml\\";
                }
                else
                {
                    ITPath = Utilities.Core.HTKKConfig.INTERFACE_TEMPLATES
                        + "\\Xml\\";
                }
            }
            catch (Exception ex)
            {
                Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                ITPath = string.Empty;
            }

            return ITPath;
        }

        /// <summary>
        /// Builds the barcode header by fixed-width concatenation; only the prefix comes from
        /// periodInfo, the rest from WinSettings. The mst is right-padded with spaces to 13 and
        /// kyKKhai with '0' to 6. The sequence number and total are each left-padded with '0' to 3,
        /// so "2" and "5" add "002005". Padding never truncates, so longer values widen the header.
        /// Any exception, such as a null field, is logged and an empty string is returned.
        /// </summary>
        public static string GetHeaderStringBarcode(string sttMaVach, string tongsomavach,HTKKPeriodInfo periodInfo)
        {
            string BarCode = string.Empty;

            try
            {
                // "aa" only for LoaiToKhai "C"; every other type, including null-free values like
                // "B", gets "bs".
                if (periodInfo.LoaiToKhai.Equals("C"))
                    BarCode += "aa";
                else
                    BarCode += "bs";
                BarCode += WinSettings.ToKhaiInfo.Version;
                BarCode += WinSettings.ToKhaiInfo.MaToKhai;
               
                BarCode += WinSettings.TTinChung.mst.PadRight(13, ' ');
                BarCode += WinSettings.TTinChung.kyKKhai.PadRight(6, '0');
                // Session text of length argument 6 comes from HTKKFile and sits between the
                // period and the sequence numbers.
                BarCode += Utilities.Core.HTKKFile.GetSession(6);
                BarCode += sttMaVach.PadLeft(3, '0');
                BarCode += tongsomavach.PadLeft(3, '0');
                BarCode += WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
                BarCode += WinSettings.ToKhaiInfo.StartDate;

              
            }

            catch (Exception ex)
            {
                Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                BarCode = string.Empty;
            }
            return BarCode;
        }
        /// <summary>
        /// Lấy File Name KH_BS lần trước
        /// </summary>
        /// <param name="fullNameDataFileToKhaiChinh"></param>
        /// <returns></returns>
        public static string getfileNameLanTruoc_KHBS(string fullNameDataFileToKhaiChinh)
        {
            string strFileName = string.Empty;
            try
            {
                // Folder is everything before the last backslash; Directory.GetFiles returns full
                // paths under it, which is why the prefix below can include the folder.
                string strFolder = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('\\'));
                string[] arrFiles = Directory.GetFiles(strFolder, "*.xml");

                string dataNameTKhaiChinh = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('_'));
                // Drops the last two '_'-separated segments, so names in the same series share
                // this prefix whatever their middle segment.
                dataNameTKhaiChinh = dataNameTKhaiChinh.Substring(0, dataNameTKhaiChinh.LastIndexOf('_'));
                // The index is taken on the original string but the ".xml" removal only shortens
                // text after the last '_', so the offset still lands on the trailing number.
                string iStt = fullNameDataFileToKhaiChinh.Replace(".xml", "").Substring(fullNameDataFileToKhaiChinh.LastIndexOf('_') + 1);
                for (int i = 0; i < arrFiles.Length; i++)
                {
                    if (arrFiles[i].IndexOf(dataNameTKhaiChinh) >= 0)
                    {
                        string iSttNext = arrFiles[i].Replace(".xml", "").Substring(arrFiles[i].LastIndexOf('_') + 1);
                        // Directory order decides which file wins when several match; the loop
                        // stops at the first.
                        if (int.Parse(iStt) == (int.Parse(iSttNext) + 1)) // tim cai truoc do
                        {
                            strFileName = arrFiles[i];
                            break;
                        }
                    }
                }
               


            }
            catch (Exception ex)
            {
                Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                strFileName = string.Empty;
            }
            return strFileName;

        }
        /// <summary>
        /// Lấy File Name KH_BS
        /// </summary>
        /// <param name="fullNameDataFileToKhaiChinh"></param>
        /// <returns></returns>
        public static string getfileNameKHBS(string fullNameDataFileToKhaiChinh)
        {
            string strFileName = string.Empty;
            try
            {
                string strFolder = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('\\'));
                string[] arrFiles = Directory.GetFiles(strFolder, "*.xml");

                string dataNameTKhaiChinh = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('_'));
                dataNameTKhaiChinh = dataNameTKhaiChinh.Substring(0, dataNameTKhaiChinh.LastIndexOf('_'));
                string iStt = fullNameDataFileToKhaiChinh.Replace(".xml", "").Substring(fullNameDataFileToKhaiChinh.LastIndexOf('_') + 1);

                for (int i = 0; i < arrFiles.Length; i++)
                {
                    if (arrFiles[i].IndexOf(dataNameTKhaiChinh) >= 0)
                    {
                        string iSttNext = arrFiles[i].Replace(".xml", "").Substring(arrFiles[i].LastIndexOf('_') + 1);
                        if (int.Parse(iStt) == (int.Parse(iSttNext)))
                        {
                            // Path.GetFileName drops the folder before ".xml" is stripped, so
                            // "...\X_Y_Z_3.xml" becomes "X_Y_Z_3".
                            strFileName = Path.GetFileName(arrFiles[i]).Replace(".xml", "");
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                strFileName = string.Empty;
            }
            return strFileName;
        }
        /// <summary>
        /// Lấy số lần kê khai
        /// </summary>
        /// <param name="strFileNameExtend"></param>
        /// <param name="fullNameDataFileToKhaiChinh"></param>
        /// <returns></returns>
        public static string GetSoLanKeKhai(string fullNameDataFileToKhaiChinh, string strFileNameExtend)
        {
            int iSoLanKeKhai = 0;
            try
            {

                string fileName = "";
                string xmlFileName = string.Empty;
                string strFiles = fullNameDataFileToKhaiChinh.Substring(fullNameDataFileToKhaiChinh.LastIndexOf('\\') + 1);
                // Base name is the file name up to its last '_', with any "bs_" removed so a
                // supplement file and its main file share the same base.
                string dataFileNameExtend = strFiles.Substring(0, strFiles.LastIndexOf('_'));
                if (dataFileNameExtend.Contains("bs_"))
                {
                    dataFileNameExtend = dataFileNameExtend.Replace("bs_", "");
                }
                // kiểm tra tìm file bổ sung lớn nhất và trả về số lần bổ sung
                string strFolder = fullNameDataFileToKhaiChinh.Substring(0, fullNameDataFileToKhaiChinh.LastIndexOf('\\'));
                string[] arrFiles = Directory.GetFiles(strFolder, "*.xml");
                for (int i = 0; i < arrFiles.Length; i++)
                {
                    fileName = Path.GetFileName(arrFiles[i]);
                    // The base must appear after position 0, so the main file itself is never
                    // counted; only names starting with "BS" in any case are read.
                    if (fileName.IndexOf(dataFileNameExtend) > 0 && fileName.Substring(0, 2).ToUpper().Equals("BS"))
                    {
                        // Text before the first '_' holds the count: "bs3_ABC_1.xml" gives "bs3",
                        // then "BS3", then "3". A non-numeric remainder goes through ConvertToInt
                        // with 0 as the fallback.
                        string strSoLanKeKhai = fileName.Substring(0, fileName.IndexOf('_'));
                        strSoLanKeKhai = strSoLanKeKhai.ToUpper();
                        strSoLanKeKhai = strSoLanKeKhai.Replace("BS", "");
                        int iSoLuanKeKhai = ConvertHelpers.ConvertToInt(strSoLanKeKhai, 0);
                        if (iSoLanKeKhai < iSoLuanKeKhai)
                            iSoLanKeKhai = iSoLuanKeKhai;
                    }
                }


            }
            catch (Exception ex)
            {
                Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            return iSoLanKeKhai.ToString();
        }
        /// <summary>
        /// Lấy ánh xạ mã chỉ tiêu
        /// </summary>
        public static void GetMCT(string pathFile, string IDTokhai)
        {
            // load file MCT được định nghĩa
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(pathFile);
            XmlNodeList listMap = xmlDoc.DocumentElement.SelectNodes("/Root/Map");

            for (int j = 0; j < listMap.Count; j++)
            {
                // The list is recreated for every Map before the test. After the loop it holds the
                // matched Map's entries, or an empty list when none matched; with no Map nodes it
                // keeps its previous value.
                WinSettings.KHBS = new List<HTKKCMCKHBS>();
                if (IDTokhai == listMap[j].Attributes["ID"].Value && listMap[j].Attributes["type"] == null)// Map default
                {
                    foreach (XmlNode childNode in listMap[j])
                    {
                        HTKKCMCKHBS entCMC = new HTKKCMCKHBS();
                        string strCell = childNode.Attributes["CellID"].Value;
                        // A CellID like "C_12" splits into a column in letters and a row number. A
                        // value without '_' makes arrCell[1] throw.
                        string[] arrCell = strCell.Split(new string[] { "_" }, StringSplitOptions.None);
                        entCMC.Cell.ColIndex = HTKKFile.ColumnLettersToIndex(arrCell[0]);
                        entCMC.Cell.RowIndex = Convert.ToInt32(arrCell[1]);
                        entCMC.MaChiTieu = childNode.Attributes["MCT"].Value;
                        entCMC.TenChiTieu = childNode.Attributes["Caption"].Value;
                        // Each of CellID, MCT, Caption and DieuChinhTang must be present on every
                        // child, or .Value on a null attribute throws NullReferenceException.
                        entCMC.DieuChinhTang = childNode.Attributes["DieuChinhTang"].Value;
                        WinSettings.KHBS.Add(entCMC);
                    }
                    break; //khi lấy đúng nhóm dataMap thì thoát
                }
            }
        }
        /// <summary>
        /// Returns the same default Map node that GetMCT reads, the first with a matching ID and no
        /// type attribute, or null if there is none. A Map lacking an ID attribute makes the lambda
        /// throw.
        /// </summary>
        public static XmlNode GetMCT01(string pathFile, string IDTokhai)
        {
            // load file MCT được định nghĩa
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(pathFile);
            XmlNodeList listMap = xmlDoc.DocumentElement.SelectNodes("/Root/Map");

            XmlNode map01 = listMap.Cast<XmlNode>().FirstOrDefault(n => n.Attributes["ID"].Value == IDTokhai && n.Attributes["type"] == null);
            return map01 != null ? map01 : null;
        }
        /// <summary>
        /// Prepares state and opens the declaration form modally. The DicSheet entries,
        /// KHBS_LanTruoc and ToKhaiInfo_BoSungLanTruoc are set before the form is constructed, so
        /// the form can read them. Any exception, including a duplicate DicSheet key, is logged and
        /// the form is not shown.
        /// </summary>
        public static void OpenToKhai(Form frmForm, SheetView sView, bool isCoLayThemPhuLuc,HTKKPeriodInfo periodInfo)
        {
            try
            {
               
                XmlDocument xmlMenuNode = new XmlDocument();
                // Works on a parsed copy of the menu node, so the attribute reads below cannot
                // change WinSettings.xmlMenuNode.
                xmlMenuNode.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                XmlNodeList elemList = xmlMenuNode.GetElementsByTagName("Sheet");

                // The first Sheet is the main declaration; its DataFile and SheetName identify the
                // main data and sheet.
                XmlNode xmlNode = elemList[0];
                string dataFile = "";
                string dataFileName = xmlNode.Attributes["DataFile"] == null ? "" : xmlNode.Attributes["DataFile"].Value;

                string versionXML;
                // A non-empty VersionXML on the period wins; otherwise the attribute two levels
                // above the first Sheet is used, with "" if it is missing.
                if(periodInfo.VersionXML!=null && periodInfo.VersionXML!="")
                     versionXML = periodInfo.VersionXML;
                else
                     versionXML = xmlNode.ParentNode.ParentNode.Attributes["VersionXML"] == null ? "" : xmlNode.ParentNode.ParentNode.Attributes["VersionXML"].Value;
                string versionKHBS = xmlNode.ParentNode.ParentNode.Attributes["VersionKHBS"] == null ? "" : xmlNode.ParentNode.ParentNode.Attributes["VersionKHBS"].Value;
                string SheetName = xmlNode.Attributes["SheetName"] == null ? "" : xmlNode.Attributes["SheetName"].Value;

                // The last Sheet is read as the KH_BS sheet whose name is later added to DicSheet.
                xmlNode = elemList[elemList.Count - 1];
                dataFile = xmlNode.Attributes["DataFile"] == null ? "" : xmlNode.Attributes["DataFile"].Value;
                string sheetNameKHBSLastNode = xmlNode.Attributes["SheetName"] == null ? "" : xmlNode.Attributes["SheetName"].Value;
                string fileNameDataKHBS = GetDataFileNameExtend(periodInfo);

                // Data files live under DATAFILES\<mst>\, with the mst taken from HTKKHeaderInfo.
                string fileNameXMLKHBS = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, dataFileName, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", versionXML);
                string tmpFileLoadKHBS;
                // MenuID is matched by substring search on the '~'-joined list. Menus in it use
                // the "New" file-name lookup, which takes the computed XML file name instead of
                // the DataFile name.
                if ("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6~Q4~P7".IndexOf(WinSettings.MenuID) >= 0)
                {
                    tmpFileLoadKHBS = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, fileNameXMLKHBS, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                }
                else
                {
                    tmpFileLoadKHBS = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, dataFileName, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                }


                // When LoaiToKhai is "B", a menu node without KieuKHBS also takes this branch.
                if (periodInfo.LoaiToKhai == "B" && (WinSettings.xmlMenuNode.Attributes["KieuKHBS"] == null || WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value != "3"))
                {
                    //  Lay them phu luc
                    if (WinSettings.xmlMenuNode.Attributes["KieuKHBS"] != null && WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value.Equals("") == false)
                    {
                        // For these menus the dictionary is rebuilt only when new appendices
                        // exist; otherwise the last sheet is added to the existing DicSheet. If a
                        // key is already there, Add throws and the whole open is aborted through
                        // the catch.
                        if ("30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(WinSettings.MenuID) == true)
                        {
                            // With a grid, appendices ticked in it are returned; with a null
                            // sView, those already in DicSheet are returned instead.
                            List<string> dsPhuLuc = GetPhuLucThemMoi(sView, elemList);
                            if (dsPhuLuc.Count > 0)
                            {
                                WinSettings.DicSheet = new Dictionary<string, int>();
                                // Value 2 is used for every sheet added in this method.
                                WinSettings.DicSheet.Add(SheetName, 2);
                                foreach (string maPhuLuc in dsPhuLuc)
                                    WinSettings.DicSheet.Add(maPhuLuc, 2);
                            }
                            WinSettings.DicSheet.Add(sheetNameKHBSLastNode, 2);
                        }
                        else
                        {
                            WinSettings.DicSheet = new Dictionary<string, int>();

                            WinSettings.DicSheet.Add(SheetName, 2);
                            WinSettings.DicSheet.Add(sheetNameKHBSLastNode, 2);
                        }
                    }
                    else
                    {
                        // KieuKHBS missing or empty: keep the existing DicSheet and only append
                        // extra appendices when asked.
                        if (isCoLayThemPhuLuc == true)
                        {
                            List<string> dsPhuLuc = GetPhuLucThemMoi(sView, elemList);
                            foreach (string maPhuLuc in dsPhuLuc)
                                WinSettings.DicSheet.Add(maPhuLuc, 2);
                        }
                    }
                   
                    // và tìm bảng kê hỗ sung, lay thuoc tinh cuoi
                    GetMCT("MapMCT.xml", dataFileName);

                    // Lay thuoc tinh KH_BS o node cuoi

                    string filekhbsXMl = "", IGT = "";

                    if ("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6~Q4~P7".IndexOf(WinSettings.MenuID) >= 0)
                    {
                        // filekhbsXMl and IGT come from the same lookup and differ only in the
                        // final boolean argument, true here and false for IGT.
                        filekhbsXMl = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, fileNameXMLKHBS, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    }
                    else
                    {
                        filekhbsXMl = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, dataFileName, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    }
                    if ("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6~Q4~P7".IndexOf(WinSettings.MenuID) >= 0)
                    {
                        IGT = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, fileNameXMLKHBS, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
                    }
                    else
                    {
                        IGT = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, dataFileName, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
                    }
                    // The previous-supplement sheet info is described by the first Sheet, the main
                    // declaration.
                    short iSheetIndex = 0;

                    WinSettings.KHBS_LanTruoc = new HTKKCMCSheetInfo();
                    WinSettings.KHBS_LanTruoc.SheetID = elemList[iSheetIndex].Attributes["ID"] == null ? "" : elemList[iSheetIndex].Attributes["ID"].Value;
                    WinSettings.KHBS_LanTruoc.SheetName = elemList[iSheetIndex].Attributes["SheetName"] == null ? "" : elemList[iSheetIndex].Attributes["SheetName"].Value;
                    WinSettings.KHBS_LanTruoc.Caption = elemList[iSheetIndex].Attributes["Caption"] == null ? "" : elemList[iSheetIndex].Attributes["Caption"].Value;
                    WinSettings.KHBS_LanTruoc.DataFile = dataFileName;
                    WinSettings.KHBS_LanTruoc.Active = elemList[iSheetIndex].Attributes["Active"] == null ? "" : elemList[iSheetIndex].Attributes["Active"].Value;
                    WinSettings.KHBS_LanTruoc.SheetIndex = iSheetIndex;
                    WinSettings.KHBS_LanTruoc.ShowSearchButton = elemList[iSheetIndex].Attributes["ShowSearchButton"] == null ? "" : elemList[iSheetIndex].Attributes["ShowSearchButton"].Value;
                    WinSettings.KHBS_LanTruoc.ShowTaiBangKeButton = elemList[iSheetIndex].Attributes["ShowTaiBangKeButton"] == null ? "" : elemList[iSheetIndex].Attributes["ShowTaiBangKeButton"].Value;
                    WinSettings.KHBS_LanTruoc.strPrintBarcode = elemList[iSheetIndex].Attributes["PrintBarCode"] == null ? "" : elemList[iSheetIndex].Attributes["PrintBarCode"].Value;
                    WinSettings.KHBS_LanTruoc.XMLnode = elemList[iSheetIndex].Attributes["XMLnode"] == null ? "" : elemList[iSheetIndex].Attributes["XMLnode"].Value;
                    // CoDieuChinhSoLieu defaults to -1 when absent; a non-numeric value makes
                    // int.Parse throw and aborts the open.
                    WinSettings.KHBS_LanTruoc.CoDieuChinhSoLieu = elemList[iSheetIndex].Attributes["CoDieuChinhSoLieu"] == null ? -1 : int.Parse(elemList[iSheetIndex].Attributes["CoDieuChinhSoLieu"].Value);
                    WinSettings.KHBS_LanTruoc.RowTTDLT = elemList[iSheetIndex].Attributes["RowTTDLT"] == null ? "" : elemList[iSheetIndex].Attributes["RowTTDLT"].Value;

                    // For P7 only, a missing data file falls back to the interface template XML
                    // for the DataFile. WinSettings.ToKhaiInfo still holds its value from before
                    // this call, because it is replaced only further down.
                    if(periodInfo.menuID=="P7")
                    {
                        if (!File.Exists(filekhbsXMl))
                        {
                            filekhbsXMl = GeneralFunctions.GetXMLFileName(Core.HTKKConfig.INTERFACE_TEMPLATES + "\\xml", WinSettings.KHBS_LanTruoc.DataFile, WinSettings.ToKhaiInfo.VersionXML, "xml");
                        }
                       
                        if (!File.Exists(IGT))
                        {
                            IGT = GeneralFunctions.GetXMLFileName(Core.HTKKConfig.INTERFACE_TEMPLATES + "\\xml", WinSettings.KHBS_LanTruoc.DataFile, WinSettings.ToKhaiInfo.VersionXML, "xml");
                        }
                    }

                    // GetDetailSheetInfo must run after the fields above are set, since it works
                    // on this KHBS_LanTruoc instance.
                    WinSettings.KHBS_LanTruoc.GetDetailSheetInfo(filekhbsXMl);

                    WinSettings.ToKhaiInfo_BoSungLanTruoc = new HTKKCMCToKhaiInfo();
                    WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos.Add(new HTKKCMCSheetInfo());
                    // A fresh ToKhaiInfo with a single sheet holds the data read from IGT.
                    WinSettings.ToKhaiInfo_BoSungLanTruoc.SheetInfos[0].GetDetailSheetInfo(IGT);

                }
                else if (periodInfo.LoaiToKhai == "B" && WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value == "3")
                {
                    // Reached only for "B" with KieuKHBS exactly "3"; a missing attribute already
                    // went to the first branch, so .Value cannot be null there. Appendices are
                    // added only when isCoLayThemPhuLuc is set, then the last two sheets are
                    // added. A menu with fewer than two Sheets makes elemList[Count - 2] null, and
                    // reading it throws.
                    List<string> dsPhuLuc = GetPhuLucThemMoi(sView, elemList);
                    if (isCoLayThemPhuLuc == true)
                    {
                        if (dsPhuLuc.Count > 0)
                        {
                            foreach (string maPhuLuc in dsPhuLuc)
                                WinSettings.DicSheet.Add(maPhuLuc, 2);
                        }
                    }
                    WinSettings.DicSheet.Add(sheetNameKHBSLastNode, 2);
                    xmlNode = elemList[elemList.Count - 2];
                    dataFile = xmlNode.Attributes["DataFile"] == null ? "" : xmlNode.Attributes["DataFile"].Value;
                    sheetNameKHBSLastNode = xmlNode.Attributes["SheetName"] == null ? "" : xmlNode.Attributes["SheetName"].Value;
                    WinSettings.DicSheet.Add(sheetNameKHBSLastNode, 2);
                }
                else if (isCoLayThemPhuLuc == true)
                {
                    // Non-"B" declarations only add appendices to the existing DicSheet when the
                    // caller asks for them.
                    List<string> dsPhuLuc = GetPhuLucThemMoi(sView, elemList);
                    foreach (string maPhuLuc in dsPhuLuc)
                        WinSettings.DicSheet.Add(maPhuLuc, 2);
                }

                // ToKhaiInfo is replaced here and bound into TTinChung, so the period-date block
                // below sees the new values.
                WinSettings.ToKhaiInfo = GetToKhaiInfo(WinSettings.xmlMenuNode, periodInfo);
                BindToKhaiInfoToTTinChung();
              
               
                // For these menus the from/to days are derived from the month fields. When either
                // day string is empty they are filled from the months, or from
                // GetNgayDauKyKeKhai/GetNgayCuoiKyKeKhai when a month is empty.
                if (periodInfo.menuID == "G5" || periodInfo.menuID == "G7" || periodInfo.menuID == "G8" || periodInfo.menuID == "G6" || periodInfo.menuID == "L1")
                {
                    // Luôn set NGày đầu và cuối của tháng
                    if (string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuNgay) || string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenNgay))
                    {
                        DateTime ngayDau = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                        DateTime ngayCuoi = GeneralFunctions.GetNgayCuoiKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);

                        string tudate;
                        // The start is day 01 of kyKKhaiTuThang; that field is assumed to hold the
                        // MM/yyyy part of the "dd/MM/yyyy" text.
                        tudate = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang) ? "01/" + SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuThang) : SecurityElement.Escape(ngayDau.ToString("dd/MM/yyyy"));
                        DateTime dDenNgay = string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? DateTime.MinValue : DateTime.ParseExact("01/" + WinSettings.TTinChung.kyKKhaiDenThang, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                        // Last day of the end month: day 1 of month 3 plus one month is day 1 of
                        // month 4, and minus one day is day 31 of month 3.
                        DateTime denDate = string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? DateTime.MinValue : dDenNgay.AddMonths(1).AddDays(-1);
                        string dendate = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? denDate.ToString("dd/MM/yyyy") : SecurityElement.Escape(ngayCuoi.ToString("dd/MM/yyyy"));

                        WinSettings.TTinChung.kyKKhaiTuNgay = tudate;
                        WinSettings.TTinChung.kyKKhaiDenNgay = dendate;
                   
                    }
                    else
                    {
                        // Both days are already set: they are recomputed the same way only when a
                        // month field is present, so months take precedence over stored days.
                        if (!string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang) ||
                            !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang))
                        {
                            DateTime ngayDau = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                            DateTime ngayCuoi = GeneralFunctions.GetNgayCuoiKyKeKhai(WinSettings.TTinChung,
                                WinSettings.TTPeriodInfo);

                            string tudate;
                            tudate = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang)
                                ? "01/" + SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuThang)
                                : SecurityElement.Escape(ngayDau.ToString("dd/MM/yyyy"));
                            DateTime dDenNgay = string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang)
                                ? DateTime.MinValue
                                : DateTime.ParseExact("01/" + WinSettings.TTinChung.kyKKhaiDenThang, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                            DateTime denDate = string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang)
                                ? DateTime.MinValue
                                : dDenNgay.AddMonths(1).AddDays(-1);
                            string dendate = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang)
                                ? denDate.ToString("dd/MM/yyyy")
                                : SecurityElement.Escape(ngayCuoi.ToString("dd/MM/yyyy"));

                            WinSettings.TTinChung.kyKKhaiTuNgay = tudate;
                            WinSettings.TTinChung.kyKKhaiDenNgay = dendate;
                        }
                    }
                }

                // The form is created before any window is hidden.
                frmWinToKhai frm = new frmWinToKhai(WinSettings.xmlMenuNode);

                if (frmForm != null)
                {
                    // From the period screen, the period form and main window are hidden and the
                    // period panel is shrunk to 1x1 and moved to the window's far corner.
                    if (frmForm is frmHTKKPeriod)
                    {
                        frmForm.Hide();
                        WinSettings.myHTKKSystems.panelPeriod.Size = new Size(1, 1);
                        WinSettings.myHTKKSystems.panelPeriod.Location = new Point(WinSettings.myHTKKSystems.Width, WinSettings.myHTKKSystems.Height);
                        WinSettings.myHTKKSystems.panelPeriod.Visible = false;
                        WinSettings.myHTKKSystems.Hide();
                    }

                    if (frmForm is frmTraCuuToKhai)
                    {
                        WinSettings.myHTKKSystems.Visible = false;
                    }
                }
               
                // ShowDialog blocks until the declaration form closes, so the lines after it run
                // only on close.
                frm.ShowDialog();
                // The main window hidden above is shown again as the declaration closes; under Mono it
                // is not activated anew, so none of its controls has the focus and a click selects a
                // control without focusing it (the next period screen took no typed keys).
                WinSettings.myHTKKSystems.Focus();

            }
            catch (Exception ex)
            {
                Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Builds sheet info for the given Sheet index from the previous supplement file. It
        /// returns null when that file does not exist. There is no try/catch; an index past the
        /// list gives a null node and a NullReferenceException.
        /// </summary>
        public static HTKKCMCSheetInfo ReadSheet_LanTruoc(int sheetIndex)
        {
            XmlDocument xmlMenuNode = new XmlDocument();
            xmlMenuNode.LoadXml(WinSettings.xmlMenuNode.OuterXml);
            XmlNodeList elemList = xmlMenuNode.GetElementsByTagName("Sheet");

            XmlNode xmlNode = elemList[sheetIndex];
            string dataFile = "";

            dataFile = xmlNode.Attributes["DataFile"] == null ? "" : xmlNode.Attributes["DataFile"].Value;
            string filekhbsXMl = "";
            if ("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6~Q4~P7".IndexOf(WinSettings.MenuID) >= 0)
            {

                string versionXML = "";
                // Version comes from the global TTPeriodInfo, not from a parameter, with the same
                // fallback to the attribute two levels up.
                if (WinSettings.TTPeriodInfo.VersionXML != null && WinSettings.TTPeriodInfo.VersionXML != "")
                    versionXML = WinSettings.TTPeriodInfo.VersionXML;
                else
                    versionXML = xmlNode.ParentNode.ParentNode.Attributes["VersionXML"] == null ? "" : xmlNode.ParentNode.ParentNode.Attributes["VersionXML"].Value;
                string tmpfileNameXML = WinDoWorkEvent.GetFileNameBySheetNew(WinSettings.TTPeriodInfo, dataFile, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", versionXML);
                // The "New" path first resolves the data file name and then the
                // previous-supplement name, with the false flag as used for IGT in OpenToKhai.
                filekhbsXMl = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, tmpfileNameXML, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
            }
            else
                filekhbsXMl = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, dataFile, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);

            // Checked before any object is built, so callers must handle null.
            if (!File.Exists(filekhbsXMl))
                return null;
            // Lấy File Bổ Sung lần trước
            HTKKCMCSheetInfo XSheetInfo = new HTKKCMCSheetInfo
            {
                SheetID = elemList[sheetIndex].Attributes["ID"] == null ? "" : elemList[sheetIndex].Attributes["ID"].Value,
                SheetName = elemList[sheetIndex].Attributes["SheetName"] == null ? "" : elemList[sheetIndex].Attributes["SheetName"].Value,
                Caption = elemList[sheetIndex].Attributes["Caption"] == null ? "" : elemList[sheetIndex].Attributes["Caption"].Value,
                DataFile = dataFile,
                Active = elemList[sheetIndex].Attributes["Active"] == null ? "" : elemList[sheetIndex].Attributes["Active"].Value,
                SheetIndex = (short)sheetIndex,
                ShowSearchButton = elemList[sheetIndex].Attributes["ShowSearchButton"] == null ? "" : elemList[sheetIndex].Attributes["ShowSearchButton"].Value,
                ShowTaiBangKeButton = elemList[sheetIndex].Attributes["ShowTaiBangKeButton"] == null ? "" : elemList[sheetIndex].Attributes["ShowTaiBangKeButton"].Value,
                strPrintBarcode = elemList[sheetIndex].Attributes["PrintBarCode"] == null ? "" : elemList[sheetIndex].Attributes["PrintBarCode"].Value,
                XMLnode = elemList[sheetIndex].Attributes["XMLnode"] == null ? "" : elemList[sheetIndex].Attributes["XMLnode"].Value,
                CoDieuChinhSoLieu = elemList[sheetIndex].Attributes["CoDieuChinhSoLieu"] == null ? -1 : int.Parse(elemList[sheetIndex].Attributes["CoDieuChinhSoLieu"].Value),
                RowTTDLT = elemList[sheetIndex].Attributes["RowTTDLT"] == null ? "" : elemList[sheetIndex].Attributes["RowTTDLT"].Value,

            };
            // Detail data is loaded only after the attribute fields are set.
            XSheetInfo.GetDetailSheetInfo(filekhbsXMl);
            return XSheetInfo;
        }
        /// <summary>
        /// Lists appendix sheet names to add. It starts at index 1, skipping the main sheet, and
        /// considers only Sheets with an Active attribute whose name does not contain "KHBS". Any
        /// exception, such as a Sheet without SheetName, a null DicSheet or a non-bool grid value,
        /// is logged and an empty list is returned.
        /// </summary>
        private static List<string> GetPhuLucThemMoi(SheetView sView, XmlNodeList elemList)
        {
            List<string> lstPhuLuc = new List<string>();
            try
            {
                for (int i = 1; i < elemList.Count; i++)
                {
                    string sSheetName = elemList[i].Attributes["SheetName"] == null ? null : elemList[i].Attributes["SheetName"].Value;
                    if (elemList[i].Attributes["Active"] != null)
                    {
                        // Khoong phai bang ke hoi sung
                        if (!sSheetName.Contains("KHBS") && !sSheetName.Contains("01-KHBS") && !sSheetName.Contains("01-1/KHBS"))
                        {
                            // Without a grid it returns the appendices already recorded in
                            // DicSheet.
                            if (sView == null && WinSettings.DicSheet.ContainsKey(sSheetName))
                            {
                                lstPhuLuc.Add(sSheetName);
                            }
                            else if (sView != null && !WinSettings.DicSheet.ContainsKey(sSheetName) && sView.Cells[i - 1, 0].Value != null)
                            {
                                if ((bool)sView.Cells[i - 1, 0].Value)
                                    lstPhuLuc.Add(sSheetName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                lstPhuLuc = new List<string>();
            }
            return lstPhuLuc;
        }
        /// <summary>
        /// Kiểm tra phụ lục đã kê khai chưa
        /// </summary>
        /// <param name="bPhuLucKeKhaiVisible"></param>
        /// <param name="strFileNameExtend"></param>
        public static Dictionary<string, int> GetPhuLucDaKeKhai(bool bPhuLucKeKhaiVisible, string strFileNameExtend)
        {
            Dictionary<string, int> DicSheet = new Dictionary<string, int>();
            try
            {
                XmlDocument xmlMenuNode = new XmlDocument();
                xmlMenuNode.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                XmlNode menuNode = xmlMenuNode.SelectSingleNode("/Menu");
                string versionXML = WinSettings.TTPeriodInfo.VersionXML;

                // Đưa ToKhai chính vào List
                XmlNode xmlNode = menuNode.FirstChild.ChildNodes[0];
                string dataFile = xmlNode.Attributes["DataFile"] == null ? "" : xmlNode.Attributes["DataFile"].Value;
                string dataFileName = xmlNode.Attributes["DataFile"] == null ? "" : xmlNode.Attributes["DataFile"].Value;
                string sSheetName = xmlNode.Attributes["SheetName"] == null ? "" : xmlNode.Attributes["SheetName"].Value;
                DicSheet.Add(sSheetName, 1);
                for (int i = 1; i < menuNode.FirstChild.ChildNodes.Count; i++)
                {
                    xmlNode = menuNode.FirstChild.ChildNodes[i];
                    string sheetID = xmlNode.Attributes["ID"] == null ? "" : xmlNode.Attributes["ID"].Value;
                    dataFileName = xmlNode.Attributes["DataFile"] == null ? "" : xmlNode.Attributes["DataFile"].Value;
                    sSheetName = xmlNode.Attributes["SheetName"] == null ? "" : xmlNode.Attributes["SheetName"].Value;
                    // Chỉ đưa các phụ lục vào, chứ không đưa các phụ lục bổ sung
                        if (!sSheetName.Contains("KHBS")&&!sSheetName.Contains("01-KHBS")&&!sSheetName.Contains("01-1/KHBS") & sSheetName != "27MT-TNCN")
                        {
                            // For KieuKy "D", these three TTĐB appendices are skipped.
                            if ((sSheetName == "PL 01-1/TTĐB" || sSheetName=="01-2/TTĐB"|| sSheetName=="01-3/TTĐB") && WinSettings.TTPeriodInfo.KieuKy=="D")
                            {
                                continue;
                            }
                            string fileNameXML = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, dataFileName, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", versionXML);

                            // Except for N7, the name with "bs1_" removed is also tried.
                            string fileName2 = (WinSettings.MenuID != "N7") ? fileNameXML.Replace("bs1_", "") : fileNameXML;

                            String fileLDau = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, dataFile, Utilities.Core.HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", versionXML);

                            // The appendix counts as declared if its file exists. Otherwise it
                            // counts as declared if the "bs1_"-stripped file exists while the main
                            // sheet's file does not.
                            if (File.Exists(fileNameXML))
                                DicSheet.Add(sSheetName, 1);

                            else if (File.Exists(fileName2) && !File.Exists(fileLDau))
                                DicSheet.Add(sSheetName, 1);
                            else if (!bPhuLucKeKhaiVisible)
                                DicSheet.Add(sSheetName, 2);
                        }
                }


            }
            catch (Exception ex)
            {
                Utilities.Core.HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                DicSheet = null;
            }
            return DicSheet;
        }
    }
}

/*
 * Loads a tax declaration's Excel template into a FarPoint spread and builds the per-sheet
 * metadata that says which XML file each sheet reads its cells from. GetToKhaiInfo turns a Menu
 * node into a HTKKCMCToKhaiInfo holding versions, folder, template paths and XSD path, then calls
 * GetHTKKSheetInfos. That method walks the Sheet elements of WinSettings.xmlMenuNode and calls
 * GetHTKKSheetInfo for each sheet named in WinSettings.DicSheet. GetHTKKSheetInfo chooses between
 * the interface template, a saved data file and previous supplementary data. WinLoadFromFile opens
 * the template, may swap in two sheets from another workbook, then writes the common info through
 * WinLoadTTinChungInfo. All of them read and write static WinSettings state, and on error they log
 * through HTKKFile.Log and return false, null or a partly filled object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities;
using System.Xml;
using TAX.HTKK.Business;
using System.IO;
using FarPoint.Win.Spread;
using System.Diagnostics;
using FarPoint.Excel;

namespace HTKK
{
    /// <summary>
    /// Xử lý nghiệp vụ tính toán
    /// </summary>
    public partial class WinFnProcess
    {
        #region Load TThong chung tờ khai

        /// <summary>
        /// View thông tin tờ khai
        /// </summary>
        /// <param name="maSothue"></param>
        public static void WinLoadTTinChungInfo(string maSothue, FpSpread winFpSpread)
        {
            try
            {
                // The common-info block is written on the last sheet of the workbook, so that
                // sheet is made active before ActiveSheet is passed to the fill calls below.
                winFpSpread.ActiveSheetIndex = winFpSpread.Sheets.Count - 1;
                System.Reflection.PropertyInfo[] infos = typeof(TAX.HTKK.Utilities.Entity.HTKKCMCTTinChungInfo).GetProperties();
                System.Reflection.PropertyInfo pInfo;
                object _obValue;
                // Reflection walks every property of HTKKCMCTTinChungInfo, but only names that are
                // keys of WinSettings.DictTTinChung are written; the dictionary value is the cell
                // index handed to WinSetValueByIndex.
                foreach (System.Reflection.PropertyInfo p in infos)
                {
                    if (WinSettings.DictTTinChung.ContainsKey(p.Name))
                    {
                        pInfo = p;
                        _obValue = pInfo.GetValue(WinSettings.TTinChung, null);
                        // The mst property is not written to an indexed cell; its whole string
                        // goes to FillMstHeader instead.
                        if (pInfo.Name == "mst")
                            WinSpreadProcess.FillMstHeader(winFpSpread.ActiveSheet, _obValue.ToString());
                        else
                            WinSpreadProcess.WinSetValueByIndex(winFpSpread.ActiveSheet,
                                   WinSettings.DictTTinChung[pInfo.Name], _obValue.ToString());
                    }
                }
                // Recalculation runs on sheet 0 only, and only after every mapped value has been
                // written.
                if (winFpSpread != null && winFpSpread.Sheets.Count > 0)
                    winFpSpread.Sheets[0].RecalculateAll();

            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller gets no sign that the header
                // was only partly filled.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion

        #region Phần tăng tốc đọc file

        /// <summary>
        /// Returns whether the template opened. For KieuKHBS "3" with LoaiToKhai "B" it replaces
        /// two sheets with sheets from a second template. It then writes the common info, or only
        /// the tax code for the HEADER folder. On any exception it logs, shows message 0105 and
        /// returns false.
        /// </summary>
        public static bool WinLoadFromFile(FpSpread winFpSpread, string TemplateFile)
        {
            try
            {
                bool _bRetVal = false;
                // Child controls are cleared before loading, so controls placed by a previous
                // template do not stay on the spread.
                winFpSpread.Controls.Clear();
                // Times the template load; the elapsed milliseconds go to HTKKFile.LogRun after
                // any sheet swap.
                Stopwatch sw = Stopwatch.StartNew();
                sw.Reset();
                sw.Start();
                _bRetVal = winFpSpread.OpenExcel(TemplateFile, ExcelOpenFlags.NewFile);
                // Both conditions come from WinSettings rather than parameters, so GetToKhaiInfo
                // and the period setup must have run before this call.
                if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    if (_bRetVal)
                    {
                        string newFile = "";
                        FpSpread spread2 = new FpSpread();
                        // The folder choice is a substring test of MenuID against a comma-joined
                        // list. For example, "C7" picks KHBS_TT80_DVT, "N8" picks KHBS_DIA_BAN,
                        // and any other menu picks KHBS_TT80; the chosen name replaces FolderName
                        // in the template path.
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                            newFile = TemplateFile.Replace(WinSettings.ToKhaiInfo.FolderName, "KHBS_TT80_DVT");
                        else if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID))
                            newFile = TemplateFile.Replace(WinSettings.ToKhaiInfo.FolderName, "KHBS_DIA_BAN");
                        else
                            newFile = TemplateFile.Replace(WinSettings.ToKhaiInfo.FolderName, "KHBS_TT80");
                        // Switches the file name's version suffix from VersionXML to VersionKBSXML
                        // with dots removed: with "2.0.9" and "2.1.0", a name ending 209.xls
                        // becomes 210.xls.
                        newFile = newFile.Replace(WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xls", WinSettings.ToKhaiInfo.VersionKBSXML.Replace(".", "") + ".xls");
                        // If the second file is missing or does not open, the first workbook is
                        // kept as loaded and the method still returns the result of the first
                        // open.
                        if (File.Exists(newFile))
                        {
                            if (spread2.OpenExcel(newFile, ExcelOpenFlags.NewFile))
                            {
                                // Sheets 0 and 1 of the second workbook take the places of the
                                // second-from-last and third-from-last sheets; the last sheet,
                                // which WinLoadTTinChungInfo fills, keeps the first template's
                                // content.
                                winFpSpread.Sheets[winFpSpread.Sheets.Count - 2] = spread2.Sheets[1];
                                winFpSpread.Sheets[winFpSpread.Sheets.Count - 3] = spread2.Sheets[0];
                                spread2 = null;
                            }
                        }
                    }
                }
                sw.Stop();
                long ssw2 = sw.ElapsedMilliseconds;
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Load Template - " + ssw2);
                // The non-short-circuit & evaluates both sides. Common info is written only when
                // the open succeeded and the folder is not HEADER; in every other case, a failed
                // open included, only the tax code goes to zero-based cell (1, 19) of sheet 0.
                if (_bRetVal & WinSettings.ToKhaiInfo.FolderName != "HEADER")
                    WinLoadTTinChungInfo(WinSettings.HTKKHeaderInfo.mst, winFpSpread);
                else
                {
                    /// Ghi lại mã số thuế vào vị trí cần thiết
                    winFpSpread.Sheets[0].Cells[1, 19].Text = WinSettings.HTKKHeaderInfo.mst;
                }


                return _bRetVal;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Besides the log entry, the user sees message code 0105 in a modal dialog before
                // false is returned.
                frmMessage frm = new frmMessage("0105", "3", "3", "Thông báo");
                frm.ShowDialog();
                return false;
            }
        }

        /// <summary>
        /// A linear search returns the first cell whose stored template position is one greater
        /// than the arguments in both axes: spread cell (4, 2) matches RowIndex 5, ColIndex 3. It
        /// returns null when nothing matches, and also after logging if the iteration throws.
        /// </summary>
        public static HTKKCMCCellInfo GetStaticCell(Int32 iRow, Int32 iCol, List<HTKKCMCCellInfo> ListStaticCells)
        {
            HTKKCMCCellInfo _cell = null;

            try
            {
                foreach (HTKKCMCCellInfo cell in ListStaticCells)
                    if (cell.CellTemplate.RowIndex == (iRow + 1) && cell.CellTemplate.ColIndex == (iCol + 1))
                    {
                        _cell = cell;
                        break;
                    }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }

            return _cell;
        }

        /// <summary>
        /// Builds the metadata for the i-th Sheet element and loads its cell detail from one XML
        /// file, chosen by menu, declaration type and whether files exist. With getTemplate set it
        /// always reads the interface template; otherwise it prefers a saved data file and sets
        /// IsReadDataFile. It returns null after logging on any exception, including a non-numeric
        /// CoDieuChinhSoLieu.
        /// </summary>
        public static HTKKCMCSheetInfo GetHTKKSheetInfo(HTKKCMCToKhaiInfo ToKhaiInfo, XmlNodeList elemList, int i, bool getTemplate, HTKKPeriodInfo periodInfo)
        {
            try
            {
                // The DataFile attribute is the base name for every file lookup below. Missing
                // string attributes become "", a missing CoDieuChinhSoLieu becomes -1, and
                // SheetIndex is the element's position i.
                string xmlNode = (elemList[i].Attributes["DataFile"] == null ? "" : elemList[i].Attributes["DataFile"].Value);
                /// Khởi tạo SheetInfo

                HTKKCMCSheetInfo SheetInfo = new HTKKCMCSheetInfo
                {
                    SheetID = (elemList[i].Attributes["ID"] == null ? "" : elemList[i].Attributes["ID"].Value),
                    SheetName = (elemList[i].Attributes["SheetName"] == null ? "" : elemList[i].Attributes["SheetName"].Value),
                    Caption = (elemList[i].Attributes["Caption"] == null ? "" : elemList[i].Attributes["Caption"].Value),
                    DataFile = xmlNode,
                    Active = (elemList[i].Attributes["Active"] == null ? "" : elemList[i].Attributes["Active"].Value),
                    SheetIndex = short.Parse(i.ToString()),
                    ShowSearchButton = (elemList[i].Attributes["ShowSearchButton"] == null ? "" : elemList[i].Attributes["ShowSearchButton"].Value),
                    ShowTaiBangKeButton = (elemList[i].Attributes["ShowTaiBangKeButton"] == null ? "" : elemList[i].Attributes["ShowTaiBangKeButton"].Value),
                    strPrintBarcode = (elemList[i].Attributes["PrintBarCode"] == null ? "" : elemList[i].Attributes["PrintBarCode"].Value),
                    XMLnode = (elemList[i].Attributes["XMLnode"] == null ? "" : elemList[i].Attributes["XMLnode"].Value),
                    CoDieuChinhSoLieu = (elemList[i].Attributes["CoDieuChinhSoLieu"] == null ? -1 : int.Parse(elemList[i].Attributes["CoDieuChinhSoLieu"].Value)),
                    RowTTDLT = (elemList[i].Attributes["RowTTDLT"] == null ? "" : elemList[i].Attributes["RowTTDLT"].Value),
                    RowBreakPage = (elemList[i].Attributes["RowBreakPage"] == null ? "" : elemList[i].Attributes["RowBreakPage"].Value)
                    
                };

                // This flag is set only on the listed-menu B path, when both saved-file lookups
                // fail and the application template is used instead. It later forces
                // IsReadDataFile to false even though that template file exists.
                bool ban_dau_da_ton_tai = false;
                string xmlFilePath = "";

                // xmlPath is the new-style saved file name for this sheet under DATAFILES\<mst>\;
                // it is only used as input to GetFileNameLoadKhbsNew below.
                string xmlPath = WinDoWorkEvent.GetFileNameBySheetNew(WinSettings.TTPeriodInfo, xmlNode, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", ToKhaiInfo.VersionXML);
                if (ToKhaiInfo.MenuID.Equals("100_1"))
                {
                    // The header menu 100_1 always reads Header.xml from the taxpayer's data
                    // folder, whatever the declaration type.
                    xmlFilePath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + "Header.xml";
                }
                else if (periodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS.Equals(""))
                {
                    // Menus found in the tilde-joined list use GetFileNameLoadKhbsNew built from
                    // xmlPath; others use GetFileNameLoadKhbs built from the DataFile name. The
                    // lookup runs first with true as its last argument.
                    if (!("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6~Q4~P7".IndexOf(WinSettings.MenuID) < 0))
                    {
                        xmlFilePath = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, xmlPath, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    }
                    else
                        xmlFilePath = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, xmlNode, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);

                    // If the first file is missing, N7 falls back to the application's
                    // supplementary template in VersionKBSXML, and every other menu retries
                    // GetFileNameLoadKhbsNew with false.
                    if (!File.Exists(xmlFilePath))
                    {
                        if ("N7~".IndexOf(WinSettings.MenuID) < 0)
                            xmlFilePath = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, xmlPath, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
                        else ///TT 119/2016	là cái file xml của khbs trên ứng dụng
                            xmlFilePath = GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, xmlNode, ToKhaiInfo.VersionKBSXML, "xml");

                    }
                }
                else if (periodInfo.LoaiToKhai == "B" && "30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(WinSettings.MenuID) && i > 0)
                {
                    // Reached only for B with a non-empty KieuKHBS, since the branch above takes
                    // the empty case, and only for a comma-listed menu and a sheet after the
                    // first.
                    if (!("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6~Q4~P7".IndexOf(WinSettings.MenuID) < 0))
                    {
                        xmlFilePath = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, xmlPath, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    }
                    else
                        xmlFilePath = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, xmlNode, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);

                    if (!File.Exists(xmlFilePath))
                    {
                        // The retry with false keeps the same helper as the first attempt, unlike
                        // the branch above, which always retries with GetFileNameLoadKhbsNew.
                        if (!("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6~Q4~P7".IndexOf(WinSettings.MenuID) < 0))
                            xmlFilePath = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, xmlPath, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);
                        else
                            xmlFilePath = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, xmlNode, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", false);

                        // When both saved-file attempts fail, the application's XML template is
                        // used, in VersionKBSXML for DataFile names containing KHBS and in
                        // VersionXML otherwise, and the flag records that it is not saved data.
                        if (!File.Exists(xmlFilePath))
                        {
                            if (xmlNode.Contains("KHBS"))
                                xmlFilePath = GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, xmlNode, ToKhaiInfo.VersionKBSXML, "xml");
                            else
                                xmlFilePath = GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, xmlNode, ToKhaiInfo.VersionXML, "xml");
                            ban_dau_da_ton_tai = true;
                        }
                    }

                }
                else if (periodInfo.LoaiToKhai == "T")
                {
                    // For LoaiToKhai T the same first lookup is made. If its file is missing,
                    // menus other than N7 use GetFileNameBySheet with VersionXML, and N7 uses the
                    // application's supplementary template.
                    if (!("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6~Q4~P7".IndexOf(WinSettings.MenuID) < 0))
                        xmlFilePath = WinDoWorkEvent.GetFileNameLoadKhbsNew(WinSettings.TTPeriodInfo, xmlPath, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    else
                        xmlFilePath = WinDoWorkEvent.GetFileNameLoadKhbs(WinSettings.TTPeriodInfo, xmlNode, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", true);
                    if (!File.Exists(xmlFilePath))
                        if (WinSettings.MenuID != "N7")
                            xmlFilePath = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, xmlNode, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", ToKhaiInfo.VersionXML);
                        else ///TT 119/2016	là cái file xml của khbs trên ứng dụng
                            xmlFilePath = GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, xmlNode, ToKhaiInfo.VersionKBSXML, "xml");

                }
                else
                {
                    // All remaining cases use the ordinary saved file name. These include B with a
                    // non-empty KieuKHBS for unlisted menus or the first sheet, and any other
                    // LoaiToKhai such as C.
                    xmlFilePath = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, xmlNode, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", ToKhaiInfo.VersionXML);
                }

                // With getTemplate set, the xmlFilePath chosen above is not used; detail always
                // comes from the interface template.
                if (getTemplate)
                {
                    // Only the sheet IDs KHBS, 01-KHBS and 01-1-KHBS take VersionKBSXML; all
                    // others keep VersionXML.
                    string version = ToKhaiInfo.VersionXML;
                    if (SheetInfo.SheetID.Equals("KHBS"))
                        version = ToKhaiInfo.VersionKBSXML;
                    if (SheetInfo.SheetID.Equals("01-KHBS"))
                        version = ToKhaiInfo.VersionKBSXML;
                    if (SheetInfo.SheetID.Equals("01-1-KHBS"))
                        version = ToKhaiInfo.VersionKBSXML;

                    // 01-KHBS ignores its DataFile and uses a fixed template name chosen by
                    // MenuID: I4 gives KHBS_01_TT80_DVT, L8 gives KHBS_01_TT80_DIA_BAN, and any
                    // other menu gives KHBS_01_TT80.
                    if (SheetInfo.SheetID.Equals("01-KHBS"))
                    {
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)) /// TT80 DVT
                            SheetInfo.GetDetailSheetInfo(
                                GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_DVT", version, "xml"));
                        else if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID))
                            SheetInfo.GetDetailSheetInfo(
                                GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_DIA_BAN", version, "xml"));
                        else ///TT80
                            SheetInfo.GetDetailSheetInfo(
                                GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80", version, "xml"));
                    }
                    else if (SheetInfo.SheetID.Equals("01-1-KHBS"))
                    {
                        // 01-1-KHBS has only the DVT split; every menu outside that list,
                        // including the DIA_BAN ones, uses KHBS_01_1_TT80.
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                            SheetInfo.GetDetailSheetInfo(
                                GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80_DVT", version, "xml"));
                        else
                            SheetInfo.GetDetailSheetInfo(
                                GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80", version, "xml"));
                    }
                    else
                    {
                        SheetInfo.GetDetailSheetInfo(
                            GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, xmlNode, version, "xml")
                        );
                    }
                    SheetInfo.IsReadDataFile = false;
                }
                else if (File.Exists(xmlFilePath))
                {
                    // A found file counts as saved data unless the flag shows it is really the
                    // application template reached by the fallback above.
                    SheetInfo.IsReadDataFile = true;
                    /// Dòng code này rất quan trọng
                    if (ban_dau_da_ton_tai)
                        SheetInfo.IsReadDataFile = false;

                    // GetDetailSheetInfo loads the cells from the file, which is then opened again
                    // as HTKKCMCXML to read attributes of its root Sections element.
                    SheetInfo.GetDetailSheetInfo(xmlFilePath);
                    /// Mapping data từ file xml vào SheetInfo
                    HTKKCMCXML xDoc_01_1 = new HTKKCMCXML(xmlFilePath);
                    XmlNode xNode01_1 = xDoc_01_1.XDocument.SelectSingleNode("/Sections");
                    // Only for the first sheet and while WinSettings.bTimKiem is set, an empty
                    // TieuMucHachToanVal is filled from the root's tieuMucHachToan attribute. A
                    // value already set is never replaced.
                    if (i == 0 & WinSettings.bTimKiem)
                    {
                        if (periodInfo.TieuMucHachToanVal == "")
                            if (xNode01_1.Attributes["tieuMucHachToan"] != null && xNode01_1.Attributes["tieuMucHachToan"].Value.Length > 0)
                                periodInfo.TieuMucHachToanVal = xNode01_1.Attributes["tieuMucHachToan"].Value;
                    }


                    ///chạy tự động set ngày lập KHBS
                    if (HTKKFormater.isNullString(periodInfo.NgayLapKHBS) && SheetInfo.SheetID.Contains("KHBS") &&
                        periodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS != "3")
                    {
                        // The date is read from the cell with Path 'Path1', or 'PathB47' for
                        // MenuID 01 and I5. It is copied to WinSettings.TTPeriodInfo as well and
                        // is stored even when the lookup returns empty.
                        string _dateCur = "";
                        _dateCur = HTKKFile.GetValueByAttributes(xmlFilePath, "/Sections/Section/Cells/Cell[@Path='Path1']");
                        if (WinSettings.MenuID == "01" || WinSettings.MenuID == "I5")
                            _dateCur = HTKKFile.GetValueByAttributes(xmlFilePath, "/Sections/Section/Cells/Cell[@Path='PathB47']");

                        periodInfo.NgayLapKHBS = _dateCur;
                        /// Set thêm giá trị để tính toán xử lý
                        WinSettings.TTPeriodInfo.NgayLapKHBS = _dateCur;
                    }
                    if (HTKKFormater.isNullString(periodInfo.NgayLapKHBS) && SheetInfo.SheetName == "01-KHBS" &&
                        periodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                    {
                        // For KieuKHBS 3 the date is looked up only on the sheet named 01-KHBS,
                        // under a fixed PL01_KHBS path, and is stored only when non-empty.
                        string _dateCur = HTKKFile.GetValueByAttributes(xmlFilePath, "/Sections/Section/Cells/Cell[@Path='PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_1']");

                        if (!string.IsNullOrEmpty(_dateCur))
                        {
                            periodInfo.NgayLapKHBS = _dateCur;
                            /// Set thêm giá trị để tính toán xử lý
                            WinSettings.TTPeriodInfo.NgayLapKHBS = _dateCur;
                        }
                    }

                }
                else
                {
                    /// Ghi đè lại nếu File không tồn tại trong máy tính.
                    /// Nếu là tờ khai bổ sung, lấy dữ liệu gốc ở thư mục ứng dụng sẽ chạy nhanh hơn
                    if (periodInfo.LoaiToKhai == "B")
                    {
                        // With no saved file, a B declaration never counts as read data. Here
                        // KieuKHBS is read straight from the menu node's attribute, which must
                        // exist, or the exception path returns null.
                        SheetInfo.IsReadDataFile = false;
                        if (WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value != "3")
                        {
                            // The first sheet is rebuilt from WinSettings.KHBS_LanTruoc,
                            // discarding the attributes read from the Sheet element; later sheets
                            // load their supplementary template in VersionKBSXML.
                            if (i == 0)
                                SheetInfo = new HTKKCMCSheetInfo(WinSettings.KHBS_LanTruoc);
                            else
                            {
                                SheetInfo.GetDetailSheetInfo(
                                    GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, xmlNode, ToKhaiInfo.VersionKBSXML, "xml")
                                );
                            }
                        }
                        else
                        {

                            if (!SheetInfo.SheetID.Contains("KHBS"))
                            {
                                // Non-KHBS sheets are copied from ReadSheet_LanTruoc for the same
                                // index when it returns a sheet, replacing the object built above;
                                // otherwise the ordinary template in VersionXML is read.
                                HTKKCMCSheetInfo _sheet = WinFnProcess.ReadSheet_LanTruoc((short)i);
                                if (_sheet != null)
                                    SheetInfo = new HTKKCMCSheetInfo(_sheet);
                                else
                                    SheetInfo.GetDetailSheetInfo(
                                    GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, xmlNode, ToKhaiInfo.VersionXML, "xml")
                                );
                            }
                            else
                            {
                                // These use the same MenuID-based fixed template names as the
                                // getTemplate path, always in VersionKBSXML.
                                if (SheetInfo.SheetID.Equals("01-KHBS"))
                                {
                                    if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                        SheetInfo.GetDetailSheetInfo(
                                       GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_DVT", ToKhaiInfo.VersionKBSXML, "xml"));
                                    else if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID))
                                        SheetInfo.GetDetailSheetInfo(
                                      GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_DIA_BAN", ToKhaiInfo.VersionKBSXML, "xml"));
                                    else SheetInfo.GetDetailSheetInfo(
                                            GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80", ToKhaiInfo.VersionKBSXML, "xml"));
                                }
                                else if (SheetInfo.SheetID.Equals("01-1-KHBS"))
                                {
                                    if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                        SheetInfo.GetDetailSheetInfo(
                                       GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80_DVT", ToKhaiInfo.VersionKBSXML, "xml"));
                                    else
                                        SheetInfo.GetDetailSheetInfo(
                                           GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80", ToKhaiInfo.VersionKBSXML, "xml"));
                                }
                                else
                                {
                                    // Any other sheet whose ID contains KHBS reads its own
                                    // DataFile template in VersionKBSXML.
                                    SheetInfo.GetDetailSheetInfo(
                                        GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, xmlNode, ToKhaiInfo.VersionKBSXML, "xml")
                                    );
                                }
                            }
                        }
                    }
                    else
                    {

                        // For declarations other than B, a missing saved file means the sheet
                        // starts from the interface template in VersionXML.
                        SheetInfo.GetDetailSheetInfo(

                            GeneralFunctions.GetXMLFileName(ToKhaiInfo.InterfaceTemplateXml, xmlNode, ToKhaiInfo.VersionXML, "xml")
                        );
                        SheetInfo.IsReadDataFile = false;
                    }
                }

                // The returned object may be a new instance rather than the one built at the top,
                // when previous-declaration data was copied in.
                return SheetInfo;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // GetHTKKSheetInfos adds this null to SheetInfos just as it does for a sheet not
                // in DicSheet.
                return null;
            }
        }

        /// <summary>
        /// Fills the declaration descriptor from a Menu node, then its SheetInfos, and writes
        /// KieuKHBS and both version numbers into WinSettings for later steps. After an exception
        /// it logs and returns the partly filled object, never null.
        /// </summary>
        public static HTKKCMCToKhaiInfo GetToKhaiInfo(XmlNode xmlNode, HTKKPeriodInfo periodInfo)
        {
            HTKKCMCToKhaiInfo _ToKhaiInfo = new HTKKCMCToKhaiInfo();

            try
            {
                _ToKhaiInfo = new HTKKCMCToKhaiInfo();
                var xmlDoc = new XmlDocument();
                // The node is reloaded as its own document so that /Menu selects it as the root;
                // if it is not a Menu element, the loop finds nothing and only the ID-based fields
                // are set.
                xmlDoc.LoadXml(xmlNode.OuterXml);
                // ID is read without a null check, so a missing ID attribute ends the method with
                // an empty descriptor.
                _ToKhaiInfo.MenuID = xmlNode.Attributes["ID"].Value;
                _ToKhaiInfo.ParentID = (xmlNode.Attributes["ParentID"] == null ? "" : xmlNode.Attributes["ParentID"].Value);
                _ToKhaiInfo.SignNode = (xmlNode.Attributes["SignNode"] == null ? "" : xmlNode.Attributes["SignNode"].Value);
                _ToKhaiInfo.NopTheoTinhCQT = (xmlNode.Attributes["NopTheoTinhCQT"] == null ? "" : xmlNode.Attributes["NopTheoTinhCQT"].Value);
                XmlNodeList node = xmlDoc.SelectNodes("/Menu");
                string xsdSchema = string.Empty;

                foreach (XmlNode menu in node)
                {
                    // Caption is also read without a null check; the other Menu attributes default
                    // to "".
                    string caption = menu.Attributes["Caption"].Value;
                    _ToKhaiInfo.Caption = caption;
                    string MoTaBieuMau = (menu.Attributes["MoTaBieuMau"] == null ? "" : menu.Attributes["MoTaBieuMau"].Value);
                    _ToKhaiInfo.MoTaBieuMau = MoTaBieuMau;
                    string MaFile = (menu.Attributes["MaFile"] == null ? "" : menu.Attributes["MaFile"].Value);
                    _ToKhaiInfo.MaFile = MaFile;
                    string MaToKhai = (menu.Attributes["MaToKhai"] == null ? "" : menu.Attributes["MaToKhai"].Value);
                    _ToKhaiInfo.MaToKhai = MaToKhai;
                    _ToKhaiInfo.UseDate = (menu.Attributes["UseDate"] == null ? "" : menu.Attributes["UseDate"].Value);
                    /// Lưu vào trong HTKKSetting để sau còn phải load XSD phiên bản thấp
                    WinSettings.ToKhaiInfo.KieuKHBS = _ToKhaiInfo.KieuKHBS = (menu.Attributes["KieuKHBS"] == null ? "" : menu.Attributes["KieuKHBS"].Value);
                    if (!string.IsNullOrEmpty(periodInfo.VersionXML))
                    {
                        _ToKhaiInfo.VersionXML = periodInfo.VersionXML;
                    }
                    string VersionXML = (menu.Attributes["VersionXML"] == null ? "" : menu.Attributes["VersionXML"].Value);
                    // A non-empty VersionXML on the period wins over the menu's attribute: period
                    // "2.0.9" with menu "2.1.0" keeps 2.0.9.
                    _ToKhaiInfo.VersionXML = string.IsNullOrEmpty(periodInfo.VersionXML) ? VersionXML : periodInfo.VersionXML;
                    string VersionKHBS = (menu.Attributes["VersionKHBS"] == null ? "" : menu.Attributes["VersionKHBS"].Value);
                    _ToKhaiInfo.VersionKBSXML = VersionKHBS;
                    string TenToKhai = (menu.Attributes["TenToKhai"] == null ? "" : menu.Attributes["TenToKhai"].Value);
                    _ToKhaiInfo.TenToKhai = TenToKhai;
                    xsdSchema = menu.Attributes["XsdSchema"] == null ? string.Empty : menu.Attributes["XsdSchema"].Value;

                    // Reassigning node does not affect the enclosing foreach, which already holds
                    // its enumerator. If several Validity children exist, the last one's values
                    // are kept.
                    node = xmlDoc.SelectNodes("/Menu/Validity");

                    foreach (XmlNode valid in node)
                    {
                        _ToKhaiInfo.FolderName = valid.Attributes["FolderName"] == null ? "" : valid.Attributes["FolderName"].Value;
                        _ToKhaiInfo.StartDate = valid.Attributes["StartDate"] == null ? "" : valid.Attributes["StartDate"].Value;
                        _ToKhaiInfo.EndDate = valid.Attributes["EndDate"] == null ? "" : valid.Attributes["EndDate"].Value;
                    }
                    // The header menu 100_1 gets no data-file suffix and no export file name.
                    if (_ToKhaiInfo.MenuID != "100_1")
                    {
                        _ToKhaiInfo.DataFileNameSaveExtend = GetDataFileNameExtend(periodInfo);
                        _ToKhaiInfo.FileNameExport = GetFileNameToSave(_ToKhaiInfo, periodInfo, WinSettings.HTKKHeaderInfo);
                    }
                    // These paths are built from FolderName, so the Validity values must be read
                    // first.
                    _ToKhaiInfo.InterfaceIni = HTKKConfig.INTERFACE_INI + "\\" + _ToKhaiInfo.FolderName;
                    _ToKhaiInfo.InterfaceTemplateExcel = GetInterfaceTemplateExcel(_ToKhaiInfo);
                    _ToKhaiInfo.InterfaceTemplateValidate = GetInterfaceTemplateValidate(_ToKhaiInfo);
                    _ToKhaiInfo.InterfaceTemplateXml = GetInterfaceTemplateXml(_ToKhaiInfo);
                    _ToKhaiInfo.InterfaceTemplateKBSXml = GetInterfaceTemplateKBSXml(_ToKhaiInfo);
                    _ToKhaiInfo.ReportTemplates = GetReportTemplatesExcel(_ToKhaiInfo);
                    _ToKhaiInfo.Version = HTKKConfig.VERSION;
                    WinSettings.TTPeriodInfo.VersionXML = _ToKhaiInfo.VersionXML;
                    WinSettings.ToKhaiInfo.VersionXML = _ToKhaiInfo.VersionXML;
                    WinSettings.ToKhaiInfo.VersionKBSXML = _ToKhaiInfo.VersionKBSXML;

                    // MenuID here is WinSettings.MenuID. With type not C, MenuID not in the
                    // semicolon list and KieuKHBS set, XsdSchema "ABC" and VersionKBSXML "2.1.0"
                    // give XMLSCHEMA\KHBS_ABC_210.xsd. Otherwise the name is ABC_ followed by the
                    // VersionXML digits, and an empty XsdSchema gives an empty name.
                    if (!periodInfo.LoaiToKhai.Equals("C") && "31;30;39;33;28;M2".IndexOf(WinSettings.MenuID) == -1 && _ToKhaiInfo.KieuKHBS != "")
                    {
                        _ToKhaiInfo.XsdFileName = string.IsNullOrEmpty(xsdSchema) ? string.Empty :
                            string.Format("{0}\\KHBS_{1}_{2}.xsd", HTKKConfig.XMLSCHEMA, xsdSchema, _ToKhaiInfo.VersionKBSXML.Replace(".", ""));
                    }
                    else
                    {
                        _ToKhaiInfo.XsdFileName = string.IsNullOrEmpty(xsdSchema) ? string.Empty :
                                                string.Format("{0}\\{1}_{2}.xsd", HTKKConfig.XMLSCHEMA, xsdSchema, _ToKhaiInfo.VersionXML.Replace(".", ""));
                    }
                    // Sheet infos are built last, with getTemplate false, because they read the
                    // versions and InterfaceTemplateXml set above.
                    GetHTKKSheetInfos(_ToKhaiInfo, false, periodInfo);
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return _ToKhaiInfo;
        }

        /// <summary>
        /// Appends one entry to toKhaiInfo.SheetInfos for each Sheet element of
        /// WinSettings.xmlMenuNode. Sheets missing from DicSheet get null, so list position i
        /// matches the element index and SheetIndex. The list is not cleared first, so a second
        /// call appends again.
        /// </summary>
        public static void GetHTKKSheetInfos(HTKKCMCToKhaiInfo toKhaiInfo, bool getTemplate, HTKKPeriodInfo periodInfo)
        {
            try
            {
                XmlNodeList nodeList = null;

                /// Lấy SheetID của sử dụng này
                XmlDocument xDocument = new XmlDocument();
                xDocument.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                // GetElementsByTagName returns Sheet elements at any depth in document order; each
                // must carry a SheetName attribute or the loop stops in the catch.
                nodeList = xDocument.GetElementsByTagName("Sheet");
                for (int i = 0; i < nodeList.Count; i++)
                    if (IsWorking(nodeList[i].Attributes["SheetName"].Value))
                    {
                        HTKKCMCSheetInfo SheetInfo = GetHTKKSheetInfo(toKhaiInfo, nodeList, i, getTemplate, periodInfo);
                        toKhaiInfo.SheetInfos.Add(SheetInfo);
                    }
                    else
                        toKhaiInfo.SheetInfos.Add(null);


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static bool IsWorking(string sheetName)
        {
            // True exactly when sheetName is a key of WinSettings.DicSheet, compared with that
            // dictionary's own comparer.
            if (WinSettings.DicSheet.ContainsKey(sheetName))
                return true;

            return false;
        }
        #endregion

    }
}

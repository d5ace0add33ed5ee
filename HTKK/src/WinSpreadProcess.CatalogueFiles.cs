/*
 * Resolves which tax catalogue files apply to the declaration period held in
 * WinSettings.TTPeriodInfo, and turns them into id-to-text dictionaries for the forms. isGetDmMoi
 * decides whether a period reaches 01/10/2019. If it does, GetDanhMuc takes the new-format route:
 * GetCatalogueFileNameNew picks validity windows from Menu.xml, and GetPathDmGiaTinh adds
 * price-list files from HieuLucBangGia.xml. Otherwise GetDanhMuc picks a fixed or period-dependent
 * legacy file, preferring a per-taxpayer copy under DATAFILES\<mst>. DMKhoangSan, DMKhoangSanDonVi
 * and DMPHLPNG read catalogue XML directly. GetCatalogueFileNameNew writes DATE_KY_KE_KHAI and
 * GetDanhMuc writes IS_DM_MOI into TTPeriodInfo.dicVar.
 */
using HTKKDanhmuc;
using HTKKSerializer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using TAX.HTKK.Business;
using System.Linq;
using System.Text.RegularExpressions;
using TAX.HTKK.Utilities.Core;
using System.IO;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Collects PathDm entries for each validity window under the Menu element with this ID
        /// whose dates fit the period from getTuNgayDenNgay(kieuKy). indexValidityChild selects
        /// which child of a window holds InterfaceIni and DataFile. Windows starting on or after
        /// 01/10/2019 produce a four-part PathDm: the window's InterfaceIni, the base file in
        /// ../InterfaceIni, the taxpayer copy in ../DataFiles/&lt;mst&gt;, and the price-list
        /// paths. Older windows produce a two-part PathDm whose data file is the child's DataFile
        /// plus ".xml" in the taxpayer folder.
        /// </summary>
        public static List<PathDm> GetCatalogueFileNameNew(DateTime dtPeriod, string menuId, string kieuKy, int indexValidityChild)
        {
            try
            {
                List<PathDm> lstPath = new List<PathDm>();
                string configFile = "Menu.xml";

                XmlDocument xDoc = new XmlDocument();
                // With no resolver, loading does not fetch external resources such as DTDs or
                // external entities referenced by the file.
                xDoc.XmlResolver = null;
                xDoc.Load(configFile);
                // If Menu.xml has no Menu with this ID, xNodes is null and the foreach below
                // throws; the catch logs and rethrows.
                XmlNode xNodes = xDoc.SelectSingleNode("Root/Menu[@ID='" + menuId + "']");
                DateTime[] tungayDenngay = getTuNgayDenNgay(kieuKy);

                // Dictionary.Add throws on an existing key, so any previous range is removed
                // first. The range is stored before the null check below, so a period with no
                // range leaves null under DATE_KY_KE_KHAI.
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("DATE_KY_KE_KHAI"))
                {
                    WinSettings.TTPeriodInfo.dicVar.Remove("DATE_KY_KE_KHAI");
                }
                WinSettings.TTPeriodInfo.dicVar.Add("DATE_KY_KE_KHAI", tungayDenngay);

                if (tungayDenngay == null) return null;
                //Lấy đường dẫn của mẫu bảng kê tương ứng với ngày đầu và ngày cuối trong file Menu
                foreach (XmlNode node in xNodes)
                {
                    string strStartDate = node.Attributes["StartDate"].Value;
                    string strEndDate = (node.Attributes["EndDate"] != null) ? node.Attributes["EndDate"].Value : null;

                    // Windows without an EndDate, or with an empty one, are skipped, so open-ended
                    // windows are never selected.
                    if (HTKKFormater.isNullString(strEndDate)) continue;

                    DateTime start = DateTime.ParseExact(strStartDate, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    DateTime end = DateTime.ParseExact(strEndDate, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    // For MenuID 77 with a 2019 year, windows starting on or after 01/10/2019 are
                    // taken without the overlap test below. Older windows in that case fall
                    // through to the else branch and are then rejected at the year check, so only
                    // new-format windows are collected.
                    if (WinSettings.MenuID == "77" && ConvertHelpers.ToNumber(WinSettings.TTPeriodInfo.Nam) == DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture).Year && start >= DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture)) 
                    {
                        // Requires the window to have a child at indexValidityChild; otherwise the
                        // attribute lookup throws, and the catch logs and rethrows.
                        string interfaceIni = node.ChildNodes[indexValidityChild].Attributes["InterfaceIni"].Value;
                        string CatalogueXML = "../InterfaceIni/" + node.Attributes["DataFile"].Value;
                        // GetPathDmGiaTinh filters HieuLucBangGia.xml windows against the same
                        // period from kieuKy, not against this window's dates.
                        List<string> lstPathDmGiaTinh = GetPathDmGiaTinh(DateTime.ParseExact(strStartDate, "dd/MM/yyyy", CultureInfo.CurrentCulture), "100_14", kieuKy, indexValidityChild);
                        string patXMLReal = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + node.Attributes["DataFile"].Value;
                        lstPath.Add(new PathDm(interfaceIni, CatalogueXML, patXMLReal, lstPathDmGiaTinh));
                    }
                    else
                    {
                        // Two date ranges overlap when the period starts inside the window or the
                        // window starts inside the period. Example: period 01/07/2019–30/09/2019
                        // matches window 01/01/2019–30/09/2019 through the first test. Window
                        // 01/10/2019–31/12/2019 fails both tests, since 01/07 precedes its start
                        // and 01/10 falls after the period's end.
                        if ((tungayDenngay[0] >= start && tungayDenngay[0] <= end) || (start >= tungayDenngay[0] && start <= tungayDenngay[1]))
                        {
                            if( start >= DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture))
                            {
                                string interfaceIni = node.ChildNodes[indexValidityChild].Attributes["InterfaceIni"].Value;
                                string CatalogueXML = "../InterfaceIni/" + node.Attributes["DataFile"].Value;
                                List<string> lstPathDmGiaTinh = GetPathDmGiaTinh(DateTime.ParseExact(strStartDate, "dd/MM/yyyy", CultureInfo.CurrentCulture), "100_14", kieuKy, indexValidityChild);
                                string patXMLReal = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + node.Attributes["DataFile"].Value;
                                lstPath.Add(new PathDm(interfaceIni, CatalogueXML, patXMLReal, lstPathDmGiaTinh));
                            }
                            else
                            {
                                if(WinSettings.MenuID == "77")
                                {
                                    // MenuID 77 keeps pre-2019-10 windows only for years before
                                    // 2019; every other menu keeps them whatever the year.
                                    if (ConvertHelpers.ToNumber(WinSettings.TTPeriodInfo.Nam) < DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture).Year)
                                    {
                                        string interfaceIni = node.ChildNodes[indexValidityChild].Attributes["InterfaceIni"].Value;
                                        string CatalogueXML = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + node.ChildNodes[indexValidityChild].Attributes["DataFile"].Value + ".xml";
                                        lstPath.Add(new PathDm(interfaceIni, CatalogueXML));
                                    }
                                }
                                else
                                {
                                    string interfaceIni = node.ChildNodes[indexValidityChild].Attributes["InterfaceIni"].Value;
                                    string CatalogueXML = "../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + node.ChildNodes[indexValidityChild].Attributes["DataFile"].Value + ".xml";
                                    lstPath.Add(new PathDm(interfaceIni, CatalogueXML));
                                }
                            }
                            
                        }
                    }
                }

                return lstPath;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                // Callers see the exception after it is logged; a null result comes only from a
                // missing period range.
                throw ex;
            }
        }

        /// <summary>
        /// Builds price-list file names for menu 100_14 from HieuLucBangGia.xml, or for other IDs
        /// from the Menu element in Menu.xml. Only windows overlapping the period from
        /// getTuNgayDenNgay(kieuKy) are used. Returns null when that period is null, and logs and
        /// rethrows on any error.
        /// </summary>
        public static List<string> GetPathDmGiaTinh(DateTime dateStart, string menuId, string kieuKy, int indexValidityChild)
        {
            List<string> lstPath = new List<string>();
            try
            {
                string configFile = "Menu.xml";

                if (menuId.Equals("100_14"))
                {
                    configFile = "HieuLucBangGia.xml";
                }

                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(configFile);
                XmlNode xNodes = xDoc.SelectSingleNode("Root/Menu[@ID='" + menuId + "']");

                if (menuId.Equals("100_14"))
                {
                    // For 100_14 the windows come from the Map element matching the first three
                    // characters of maCQTCapCuc. That code must be at least three characters long,
                    // or Substring throws.
                    xNodes = xDoc.SelectSingleNode("Root/Map[@ID='" + WinSettings.HTKKHeaderInfo.maCQTCapCuc.Substring(0, 3) + "']");
                }

                DateTime[] tungayDenngay = getTuNgayDenNgay(kieuKy);
                if (tungayDenngay == null) return null;
                foreach (XmlNode node in xNodes)
                {
                    string strStartDate = node.Attributes["StartDate"].Value;
                    string strEndDate = (node.Attributes["EndDate"] != null) ? node.Attributes["EndDate"].Value : null;

                    if (HTKKFormater.isNullString(strEndDate)) continue;

                    DateTime dtFromDate = DateTime.ParseExact(strStartDate, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    DateTime dtToDate = DateTime.ParseExact(strEndDate, "dd/MM/yyyy", CultureInfo.CurrentCulture);


                    // This is the same overlap test as in GetCatalogueFileNameNew: the period
                    // starts inside the window, or the window starts inside the period.
                    if ((tungayDenngay[0] >= dtFromDate && tungayDenngay[0] <= dtToDate) || (dtFromDate >= tungayDenngay[0] && dtFromDate <= tungayDenngay[1]))
                    {
                        // Windows without a child at indexValidityChild are skipped rather than
                        // failing.
                        if (node.ChildNodes.Count > indexValidityChild)
                        {
                            string interfaceIni = node.ChildNodes[indexValidityChild].Attributes["InterfaceIni"].Value;
                            // Every ".xml" in the name is replaced by a suffix built from the
                            // authority prefix and the window start without slashes. Example:
                            // "BangGia.xml" with maCQTCapCuc "10100" and StartDate "01/10/2019"
                            // becomes "BangGia_101_01102019.xml".
                            lstPath.Add(interfaceIni.Replace(".xml", "_" + WinSettings.HTKKHeaderInfo.maCQTCapCuc.Substring(0, 3) + "_" + strStartDate.Replace("/", "") + ".xml"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }

            return lstPath;
        }

        /// <summary>
        /// Hàm này dùng để lấy danh mục
        /// </summary>
        /// <param name="nameFunction">Tham số này để xác định danh mục cần lấy</param>
        /// <returns> Trả về key và value của một danh mục</returns>
        public static Dictionary<string, string> GetDanhMuc(string nameFunction)
        {
            // Computes the period start from TTPeriodInfo, then routes nameFunction either to the
            // new-format loader or to a legacy file. In the legacy route, a copy of that file in
            // the taxpayer's DATAFILES folder wins over the shipped one. Any exception is logged
            // and null is returned, so callers must handle null as well as an empty dictionary.
            try
            {
                var dics = new Dictionary<string, string>();
                DateTime dtPeriod;
                string url = "";
                // Month 1 is the default for period types not handled below, and for a quarter
                // whose number is empty.
                int nMonth = 1;
                string tuNgay = "";
                if (WinSettings.TTPeriodInfo.KieuKy == "D")
                {
                    nMonth = int.Parse(WinSettings.TTPeriodInfo.Thang);
                    tuNgay = WinSettings.TTPeriodInfo.TuNgay;
                }
                else if (WinSettings.TTPeriodInfo.KieuKy == "M")
                {
                    nMonth = int.Parse(WinSettings.TTPeriodInfo.Thang);
                }
                else if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    nMonth = 12;
                }
                else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                {
                    if (!HTKKFormater.isNullString(WinSettings.TTPeriodInfo.Quy))
                        nMonth = GeneralFunctions.QuarterToFirstMonth(ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Quy, 0));
                }
                int nYear = int.Parse(WinSettings.TTPeriodInfo.Nam);

                // Only daily periods set tuNgay, so only they use an exact start day. Other types
                // use the first day of the derived month; a yearly period uses 1 December.
                if (!HTKKFormater.isNullString(tuNgay))
                {
                    dtPeriod = DateTime.ParseExact(tuNgay, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                }
                else
                {
                    dtPeriod = new DateTime(nYear, nMonth, 1);
                }

                if (isGetDmMoi(dtPeriod, nameFunction))
                {
                    // The flag is added once and is not removed here, so it stays set for later
                    // calls in the same period state.
                    if (!WinSettings.TTPeriodInfo.dicVar.ContainsKey("IS_DM_MOI")) WinSettings.TTPeriodInfo.dicVar.Add("IS_DM_MOI", "1");
                    string menuId = "100_7";
                    int indexInputRecord = 0;
                    // Menu 100_13 is used for GetDMKSBVMT, or whenever the active menu is 86 or
                    // 87; all other names use 100_7.
                    if (nameFunction == "GetDMKSBVMT" || WinSettings.MenuID == "86" || WinSettings.MenuID == "87")
                    {
                        menuId = "100_13";
                    }
                    // The two excise-tax catalogues read the second validity child of each window
                    // (index 1); all others read the first.
                    if (nameFunction == "GetDMThueTieuThuDB" || nameFunction == "GetDichVuThueTieuThuDB")
                    {
                        indexInputRecord = 1;
                    }

                    List<PathDm> lstPath = GetCatalogueFileNameNew(dtPeriod, menuId, WinSettings.TTPeriodInfo.KieuKy, indexInputRecord);
                    // If GetCatalogueFileNameNew returns null because the period range is missing,
                    // that null is passed to GetCatalogueNew as it is.
                    dics = WinDoWorkEvent.GetCatalogueNew(lstPath, nameFunction);
                }
                else
                {
                    string fileName = "";
                    if (nameFunction == "GetDMHoaDon")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_loai_HD.xml";
                    else if (nameFunction == "GetDMHoaDonDT")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_loai_HDDT.xml";
                    else if (nameFunction == "GetHTHoaDon"
                        || nameFunction == "GetDMThueBVMT"
                        || nameFunction == "GetDMThan"
                        || nameFunction == "GetDMXangDau"
                        || nameFunction == "GetDMNhomNganhNgheKD"
                        || nameFunction == "GetDMHopDong"
                        || nameFunction == "GetDMHopDong1"
                        || nameFunction == "GetDMMucDich"
                        || nameFunction == "GetDMTrangThai"
                        || nameFunction == "GetDMGhiChu"
                        || nameFunction == "GetPhuongXaTheoCQT"
                        || nameFunction == "GetDMMo"
                        )
                    {
                        // These names leave url empty. fileName then stays empty, the existence
                        // check fails, and GetCatalogue receives an empty path and decides what to
                        // return.
                        url = "";
                    }
                    else if (nameFunction == "GetDMNganhNgheKD")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_nganhnghe.xml";
                    else if (nameFunction == "GetDMBienLaiPhi")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_loai_BLP.xml";
                    else if (nameFunction == "GetDMDonVi")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_29122007_2.xml";
                    else if (nameFunction == "GetDMTTDBDonVi")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_29122007.xml";
                    else if (nameFunction == "GetDMLoaiThongTinThayDoi")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_loai_ThongTinThayDoi.xml";
                    else if (nameFunction == "GetDMLoaiThongTinThayDoiBLP")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_loai_ThongTinThayDoiBLP.xml";
                    else if (nameFunction == "GetDMMucLePhiMonBaiCT22")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_Muc_Phi_Mon_Bai_ct22.xml";
                    else if (nameFunction == "GetDMMucLePhiMonBaiCT23")
                        url = HTKKConfig.INTERFACE_INI + "\\Catalogue_Muc_Phi_Mon_Bai_ct23.xml";
                    else if (nameFunction == "GetDMThueTieuThuDB" || nameFunction == "GetDichVuThueTieuThuDB")
                        url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[1];
                    else
                    {
                        // For yearly periods in 2008, 2010, 2014 and 2016, the period's catalogue
                        // name is swapped for the matching QTTN file by text replacement. The
                        // replacement has no effect if the returned name differs from the expected
                        // one.
                        if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                        {
                            string strNam = WinSettings.TTPeriodInfo.Nam;
                            if (strNam.Equals("2008"))
                            {
                                url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_052008_01", "CatalogueQTTN_2008_01");
                            }
                            else if (strNam.Equals("2010"))
                            {
                                url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072010_01", "CatalogueQTTN_2010_01");
                            }
                            else if (strNam.Equals("2014"))
                            {
                                url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_022014_01", "CatalogueQTTN_2014_01");
                            }
                            else if (strNam.Equals("2016"))
                            {
                                url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072016_01", "CatalogueQTTN_2016_01");
                            }
                            else if (strNam.Equals("2019"))
                            {
                                // In 2019, only menus 77 and 87 can get a file; for other menus,
                                // and for 77/87 periods ending after 01/10/2019, url stays empty.
                                if(WinSettings.MenuID == "77" || WinSettings.MenuID == "87")
                                {
                                    string strToDate = WinSettings.TTPeriodInfo.DenNgay;
                                    DateTime dtToDate;
                                    if ( !HTKKFormater.isNullString(strToDate))
                                    {
                                        dtToDate = DateTime.ParseExact(strToDate, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                                    }
                                    else
                                    {
                                        strToDate = WinSettings.TTPeriodInfo.DenThang;
                                        // A month-based end is moved to the last day of that
                                        // month. Example: DenThang "09/2019" gives 30/09/2019,
                                        // which is on or before 01/10/2019 and selects the 2019
                                        // file; "12/2019" gives 31/12/2019 and leaves url empty.
                                        dtToDate = DateTime.ParseExact("01/" + strToDate, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                                        dtToDate = new DateTime(dtToDate.Year, dtToDate.Month, 1).AddMonths(1).AddDays(-1);
                                    }
                                    DateTime dtStart = DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture);
                                    if(dtToDate.Year >= dtStart.Year && dtToDate <= dtStart)
                                    {
                                        url = "../InterfaceIni/Catalogue_012019_01.xml";
                                    }
                                }
                            }
                            else
                            {
                                url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                            }
                        }
                        else
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                        }
                    }

                    // Only backslash-separated .xml paths yield a file name. The forward-slash
                    // 2019 path yields none, so its fullname is the taxpayer folder itself,
                    // File.Exists is false for it, and url is used.
                    if (url.EndsWith(".xml") && url.IndexOf("\\") > -1)
                    {
                        fileName = url.Split('\\')[url.Split('\\').Length - 1];
                    }
                    // A catalogue copied into DATAFILES\<mst> under the same file name overrides
                    // the one in INTERFACE_INI.
                    string fullname = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileName;
                    if (File.Exists(fullname))
                        dics = WinDoWorkEvent.GetCatalogue(fullname, nameFunction);
                    else
                        dics = WinDoWorkEvent.GetCatalogue(url, nameFunction);
                }

                return dics;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns true when the period reaches 01/10/2019, so the new-format catalogues apply.
        /// Only the five names listed below can return true. The period end is taken from DenThang,
        /// then DenNgay, then 1 January of Nam. The comparison depends on KieuKy. A malformed date
        /// string makes ParseExact throw, and this method has no catch.
        /// </summary>
        public static bool isGetDmMoi(DateTime dtPeriod, string nameFunction)
        {
            bool result = false;

            if(nameFunction != "GetDMKhoangSan" &&
                nameFunction != "GetDMKSBVMT" && 
                nameFunction != "GetDMThueTieuThuDB" &&
                nameFunction != "GetDichVuThueTieuThuDB" &&
                nameFunction != "23") return false;

            DateTime dtCheck = DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture);
            // DenThang is expected as "MM/yyyy" and gets day 01 prepended; DenNgay is expected as
            // a full "dd/MM/yyyy" date.
            string toDate = WinSettings.TTPeriodInfo.DenThang;
            if (HTKKFormater.isNullString(toDate))
            {
                toDate = WinSettings.TTPeriodInfo.DenNgay;
            }
            else
            {
                toDate = "01/" + toDate;
            }
            if (HTKKFormater.isNullString(toDate))
            {
                toDate = "01/01/" + WinSettings.TTPeriodInfo.Nam;
            }

            DateTime denngay = DateTime.ParseExact(toDate, "dd/MM/yyyy", CultureInfo.CurrentCulture);
            if(WinSettings.TTPeriodInfo.KieuKy == "Y")
            {
                // Yearly ends are moved to the last day of their month. Example: DenThang
                // "12/2019" gives 31/12/2019, which is on or after 01/10/2019, so the result is
                // true.
                DateTime temp = new DateTime(denngay.Year, denngay.Month, 1);
                temp = temp.AddMonths(1);
                denngay = temp.AddDays(-1);
                // Menu 77 treats every 2019 yearly period as new-format, whatever its end date.
                if ( WinSettings.MenuID == "77" && dtPeriod.Year == dtCheck.Year)
                {
                    return true;
                }
                if (dtPeriod.Year > dtCheck.Year || (dtPeriod.Year >= dtCheck.Year && denngay >= dtCheck))
                    return true;
            }
            else if (WinSettings.TTPeriodInfo.KieuKy == "M")
            {
                // Example: a monthly period of 11/2019 passes the year, month and end checks and
                // returns true; 09/2019 fails the month check; any month of 2020 passes through
                // the year check alone.
                if (dtPeriod.Year > dtCheck.Year || (dtPeriod.Year >= dtCheck.Year && dtPeriod.Month >= dtCheck.Month && denngay >= dtCheck))
                    return true;
            }
            else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
            {
                // Quarterly periods must have TuNgay set. Here denngay is the first day of the end
                // month, not month end. Example: TuNgay 01/10/2019 with DenThang "12/2019" returns
                // true, because the quarter starts on the cut-off date.
                DateTime tungay = DateTime.ParseExact(WinSettings.TTPeriodInfo.TuNgay, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                if (tungay <= dtCheck && denngay >= dtCheck || tungay > dtCheck)
                    return true;
            }
            else
            {
                // Daily and other period types compare only the period start with the cut-off.
                if (dtPeriod >= DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture))
                    return true;
            }

            return result;
        }

        public static Dictionary<string, string> DMKhoangSan(string nameFunction = "")
        {
            try
            {
                // Returns mineral-resource entries as id to name. When nameFunction is given, it
                // delegates to GetDanhMuc. Otherwise it reads the legacy catalogue for the period
                // directly and returns null on any error.
                Dictionary<string, string> dics = new Dictionary<string, string>();
                if (!HTKKFormater.isNullString(nameFunction))
                {
                    dics = GetDanhMuc(nameFunction);
                }
                else
                {
                    string url = HTKKConfig.INTERFACE_INI + "\\Catalogue_042010_01.xml";
                    // Period types other than M, Q and Y leave nMonth at 0. The DateTime
                    // constructor then throws, and the catch returns null.
                    int nMonth = 0;
                    if (WinSettings.TTPeriodInfo.KieuKy == "M")
                    {
                        nMonth = int.Parse(WinSettings.TTPeriodInfo.Thang);
                    }
                    else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                    {
                        // A quarter maps to its first month: Q3 gives 3*3-2 = 7, so July.
                        nMonth = (int.Parse(WinSettings.TTPeriodInfo.Quy) * 3) - 2;
                    }
                    else if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                    {
                        nMonth = 12;
                    }
                    DateTime dtPeriod;
                    int nYear = int.Parse(WinSettings.TTPeriodInfo.Nam);
                    dtPeriod = new DateTime(nYear, nMonth, 1);

                    if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                    {
                        string strNam = WinSettings.TTPeriodInfo.Nam;
                        if (strNam.Equals("2008"))
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_052008_01", "CatalogueQTTN_2008_01");
                        }
                        else if (strNam.Equals("2010"))
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072010_01", "CatalogueQTTN_2010_01");
                        }
                        else if (strNam.Equals("2014"))
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_022014_01", "CatalogueQTTN_2014_01");
                        }
                        else if (strNam.Equals("2016"))
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072016_01", "CatalogueQTTN_2016_01");
                        }
                        else
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                        }
                    }
                    else
                    {
                        url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                    }
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    xDoc.Load(url);
                    XmlNodeList xNodeList = xDoc.GetElementsByTagName("Cell");

                    foreach (XmlNode node in xNodeList)
                    {
                        string cellValue = node.Attributes["Value"].Value;                        
                        // Each Cell value is a "###"-separated record. Example:
                        // "a###K01###Name###kg###1" gives key "K01" and value "Name". It is kept
                        // only because its last field is "1". A value with fewer than three fields
                        // throws an IndexOutOfRangeException.
                        string[] arrParse = Regex.Split(cellValue, "###");
                        string key = arrParse[1];
                        string value = arrParse[2];
                        // A duplicate key among flagged cells makes Add throw, which turns the
                        // whole result into null.
                        if (arrParse[arrParse.Length - 1] == "1") dics.Add(key, value);
                    }

                }

                return dics;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Returns fee entries as id to name. It prefers the taxpayer's _CF file and falls back to
        /// the shipped catalogue. It returns null on error, or when a config file has no usable
        /// section for the catalogue type.
        /// </summary>
        public static Dictionary<string, string> DMPHLPNG(string nameFunction = "")
        {
            try
            {
                Dictionary<string, string> dics = new Dictionary<string, string>();
                string url = "";
                

                // The per-taxpayer file is checked first; the shipped catalogue is used only when
                // that file does not exist.
                url = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\Catalogue_PHLPNG_012022_01_CF.xml";
                if (!File.Exists(url))
                {
                    url = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLPNG_012022_01.xml";
                }
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(url);
                Serializer ser = new Serializer();
                // A root element whose name contains "danhmuc" is read as a plain catalogue and
                // every item is returned. Any other root is read as a dmconfig that filters the
                // items of the shipped catalogue.
                if (xDoc.DocumentElement.Name.IndexOf("danhmuc") < 0)
                {
                    dmconfig dmc = ser.Deserialize<HTKKDanhmuc.dmconfig>(xDoc.InnerXml);
                    string danhMucPHLPNGXML = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLPNG_012022_01.xml";
                    XmlDocument xDoc2 = new XmlDocument();
                    xDoc2.XmlResolver = null;
                    xDoc2.Load(danhMucPHLPNGXML);
                    danhmuc dm = ser.Deserialize<HTKKDanhmuc.danhmuc>(xDoc2.InnerXml);
                    if (dm != null && dm.items.Count > 0 && dmc != null && dmc.dmcfs.Count > 0)
                    {
                        List<item> lstPhi = dm.items;
                        dmcf dmCf = null;
                        foreach (dmcf cf in dmc.dmcfs)
                        {
                            // The first config section whose type equals the catalogue's type is
                            // used; later sections with the same type are ignored.
                            if (!HTKKFormater.isNullString(cf.type) && cf.type.Equals(dm.type))
                            {
                                dmCf = cf;
                                break;
                            }
                        }
                        // This returns null rather than an empty dictionary, so callers cannot
                        // tell it apart from an exception.
                        if (dmCf == null || dmCf.cells == null || dmCf.cells.Count == 0) return null;
                        for (int j = 0; j < lstPhi.Count; j++)
                        {
                            item itemdm = lstPhi[j];
                            if (HTKKFormater.isNullString(dmCf.active))
                            {
                                // With no active list, an item's check field decides whether it is
                                // included. Convert.ToBoolean throws on text other than
                                // true/false, so the method then returns null.
                                if (!HTKKFormater.isNullString(itemdm.check) && Convert.ToBoolean(itemdm.check))
                                {
                                    dics.Add(itemdm.id, itemdm.ten);
                                }
                            }
                            else
                            {
                                // The tildes make ids match whole. Example: active "~01~03~"
                                // includes ids "01" and "03" but not "0" or "1".
                                if(dmCf.active.IndexOf("~" + itemdm.id + "~") > -1)
                                {
                                    dics.Add(itemdm.id, itemdm.ten);
                                }
                            }
                        }
                    }
                }
                else
                {
                    danhmuc dm = ser.Deserialize<HTKKDanhmuc.danhmuc>(xDoc.InnerXml);
                    if (dm != null && dm.items.Count > 0)
                    {
                        foreach (item itemdm in dm.items)
                        {
                            dics.Add(itemdm.id, itemdm.ten);
                        }
                    }
                }
                return dics;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Always reads the shipped fee catalogue, ignoring any per-taxpayer copy, and returns the
        /// first item with this id or null. It has no catch, so load or parse errors reach the
        /// caller.
        /// </summary>
        public static item GetItemDMPHLPNGById(string id)
        {
            Serializer ser = new Serializer();
            string danhMucPHLPNGXML = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLPNG_012022_01.xml";
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(danhMucPHLPNGXML);
            HTKKDanhmuc.danhmuc dm = ser.Deserialize<HTKKDanhmuc.danhmuc>(xDoc.InnerXml);
            return dm.items.FirstOrDefault(c=> c.id == id);
        }

        public static Dictionary<string, string> DMKhoangSanDonVi(ref Dictionary<string, string> lstDonVi, string nameFunction = "")
        {
            try
            {
                // Returns mineral-resource ids mapped to their units, and fills the caller's
                // lstDonVi with one id for each distinct unit. lstDonVi is changed in place, so
                // entries added before an exception remain after the method returns null.
                Dictionary<string, string> dics = new Dictionary<string, string>();
                if (!HTKKFormater.isNullString(nameFunction))
                {
                    List<item> lstDmItems = GetDanhMucItem(nameFunction, true);
                    if (lstDmItems != null && lstDmItems.Count > 0)
                    {
                        foreach (item i in lstDmItems)
                        {
                            // For a repeated id, the first unit is kept in dics.
                            if (!dics.ContainsKey(i.id))
                            {
                                dics.Add(i.id, i.dvt);
                            }
                            // lstDonVi keeps one entry per unit value. An id already present with
                            // a different unit would make Add throw, which the catch turns into
                            // null.
                            if (!lstDonVi.ContainsValue(i.dvt)) lstDonVi.Add(i.id, i.dvt);
                        }
                    }
                }
                else
                {
                    string url = HTKKConfig.INTERFACE_INI + "\\Catalogue_042010_01.xml";
                    int nMonth = 0;
                    if (WinSettings.TTPeriodInfo.KieuKy == "M")
                    {
                        nMonth = int.Parse(WinSettings.TTPeriodInfo.Thang);
                    }
                    else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                    {
                        nMonth = (int.Parse(WinSettings.TTPeriodInfo.Quy) * 3) - 2;
                    }
                    else if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                    {
                        nMonth = 12;
                    }
                    DateTime dtPeriod;
                    int nYear = int.Parse(WinSettings.TTPeriodInfo.Nam);
                    dtPeriod = new DateTime(nYear, nMonth, 1);

                    if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                    {
                        string strNam = WinSettings.TTPeriodInfo.Nam;
                        if (strNam.Equals("2008"))
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_052008_01", "CatalogueQTTN_2008_01");
                        }
                        else if (strNam.Equals("2010"))
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072010_01", "CatalogueQTTN_2010_01");
                        }
                        else if (strNam.Equals("2014"))
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_022014_01", "CatalogueQTTN_2014_01");
                        }
                        else if (strNam.Equals("2016"))
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0].Replace("Catalogue_072016_01", "CatalogueQTTN_2016_01");
                        }
                        else
                        {
                            url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                        }
                    }
                    else
                    {
                        url = GeneralFunctions.GetCatalogueFileName(dtPeriod)[0];
                    }
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    xDoc.Load(url);
                    XmlNodeList xNodeList = xDoc.GetElementsByTagName("Cell");

                    foreach (XmlNode node in xNodeList)
                    {
                        string cellValue = node.Attributes["Value"].Value;
                        string[] arrParse = Regex.Split(cellValue, "###");
                        string key = arrParse[1];
                        // The fourth "###" field is the unit. Example: "a###K01###Name###kg###1"
                        // maps "K01" to "kg".
                        string value = arrParse[3];
                        // Every cell is added regardless of its flag, so a duplicate key anywhere
                        // makes the method return null.
                        dics.Add(key, value);
                        // Only cells whose last field is "1", and whose unit is not yet present,
                        // reach lstDonVi.
                        if (!lstDonVi.ContainsValue(value) && arrParse[arrParse.Length - 1] =="1") lstDonVi.Add(key, value);
                    }

                }

                return dics;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
    }
}

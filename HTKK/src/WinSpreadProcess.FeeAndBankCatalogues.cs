/*
 * Builds code-to-text lookup dictionaries for the declaration forms, from XML catalogue files and
 * from the current form's mapping data. The four fee catalogue readers pick a dated catalogue
 * version from a hard-coded list: they take the newest version whose month starts on or before the
 * last day of the period in WinSettings.TTPeriodInfo. They then load that file and filter its
 * "Cell" entries. The plain catalogue readers load a fixed file from HTKKConfig.INTERFACE_INI and
 * map each "Item" to a key and a text, taken either from two attributes or from the first two
 * "###" fields of its Value. The KHBS readers walk the current menu's node from the MapMCT files,
 * and one of them can also read codes from the spreadsheet grid. Every method catches any
 * exception, logs it through HTKKFile.Log and returns null.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;

using FarPoint.Win.Spread;
using System.Text.RegularExpressions;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;
using System.Security.Cryptography.Xml;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Returns the fee catalogue for the current period, keyed by the code in field 1 of each
        /// entry, with the text in field 2 as the value. It chooses the catalogue version by the
        /// period's end date, prefers a per-taxpayer copy of the file, and filters entries by
        /// status, period type and menu. On any failure it returns null rather than an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<string, string> DMPhiLephi()
        {
            try
            {
                string strPL;
                string strTenPL = "";

                // Each token is a catalogue version written as a two-digit month followed by a
                // four-digit year (MMyyyy). Their order in the string does not matter, because the
                // loop below keeps the latest date that qualifies.
                strPL = "012026#022025#012025#102024#012024#072023#012021#012020#012018#012017#022015#012014#102013#012012#112011#012011#012009";

                string[] arPL = strPL.Split('#');

                DateTime dtDen, dtPL;
                // Starts below every listed version, so the first token that qualifies always
                // replaces it.
                DateTime dtMax = new DateTime(1900, 01, 1);
                int nam = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                int thang = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                // For yearly periods the end month is forced to December, except under menu C7,
                // which takes both the month and the year from the period's DenNgay date.
                if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    if (WinSettings.MenuID != "C7")
                    {
                        thang = 12;
                    }
                    else
                    {
                        // DenNgay must be in dd/MM/yyyy form; for example "15/06/2024" gives thang
                        // 6 and nam 2024. Any other form throws, and the catch turns that into a
                        // null result.
                        DateTime ngayenKiemKe = DateTime.ParseExact(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        thang = ngayenKiemKe.Month;
                        nam = ngayenKiemKe.Year;
                    }
                }

                // Works out the last day of the period month as the first of the month, plus one
                // month, minus one day. Example: nam 2025 and thang 3 give 2025-04-01, then
                // 2025-03-31. A thang of 0 makes the constructor throw, so the method returns
                // null.
                dtDen = new DateTime(nam, thang, 1);
                dtDen = dtDen.AddMonths(1);

                dtDen = dtDen.AddDays(-1);
                for (int i = 0; i < arPL.Length; i++)
                {
                    // Substring(2) is the year and Substring(0, 2) the month, so "102024" becomes
                    // 2024-10-01.
                    dtPL = new DateTime(ConvertHelpers.ConvertToInt(arPL[i].Substring(2), 0), ConvertHelpers.ConvertToInt(arPL[i].Substring(0, 2), 0), 1);
                    // Keeps the newest version that is not later than the period end. A period
                    // ending 2025-03-31 admits 022025, 012025 and older tokens, and 022025 wins; a
                    // yearly 2024 period ending 2024-12-31 selects 102024. If the period is
                    // earlier than every token, strTenPL stays empty and the file name below has
                    // nothing between its underscores.
                    if (DateTime.Compare(dtDen, dtPL) >= 0)
                    {
                        if (DateTime.Compare(dtPL, dtMax) >= 0)
                        {
                            dtMax = dtPL;
                            strTenPL = arPL[i];
                        }
                    }
                }

                Dictionary<string, string> DMPhiLephi = new Dictionary<string, string>();
                // A copy stored under DATAFILES, in the folder named by the current taxpayer's
                // mst, takes precedence over the shared copy in INTERFACE_INI.
                string strFilePath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + "Catalogue_PHLP_" + strTenPL + "_01.xml";
                if (!File.Exists(strFilePath))
                {
                    strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_PHLP_" + strTenPL + "_01.xml";
                }

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the loader does not fetch external resources such as DTDs
                // referenced by the catalogue.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Cell");
                string strHasItem = string.Empty;
                foreach (XmlNode nodeCell in lstCell)
                {
                    // Every Cell needs a Value attribute; a missing one throws and the whole
                    // method returns null. The value is a record split by "###", and its very last
                    // character is read as a status flag.
                    string strValueLoaiKy = nodeCell.Attributes["Value"].Value;
                    string strTinhTrang = strValueLoaiKy.Substring(strValueLoaiKy.Length - 1, 1);

                    // Only values ending in "1" are used; every other entry is ignored whatever
                    // its fields hold.
                    if (strTinhTrang == "1")
                    {
                        if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                        {
                            // Field 0 is the group, field 1 the code used as key and field 2 the
                            // text, and the second-to-last field is compared with "0000". A value
                            // with fewer than three fields throws, which ends in a null result.
                            string[] strValue = Regex.Split(strValueLoaiKy, "###");
                            string strLoaiDM = strValue[1];
                            string strNoiDung = strValue[2];

                            // From 2021 on, yearly periods drop group-2 entries whose numeric code
                            // is at or above the threshold in the test, except the three codes it
                            // names. Lower codes and entries of other groups fall through to the
                            // usual rules.
                            if (nam >= 2021)
                            {
                                if (strValue[0] == "2" && ConvertHelpers.ConvertToInt(strValue[1], 0) >= 27502751
                                    && ConvertHelpers.ConvertToInt(strValue[1], 0) != 84002618
                                    && ConvertHelpers.ConvertToInt(strValue[1], 0) != 84002622
                                    && !strValue[1].Equals("49004949"))
                                    continue;
                                // Adds the entry unless its second-to-last field is "0000" or the
                                // code is already present, so the first qualifying entry for a
                                // code wins. Rejected codes are appended to strHasItem, each
                                // followed by a dash.
                                if (!strValue[strValue.Length - 2].Equals("0000") && !DMPhiLephi.ContainsKey(strLoaiDM))
                                    DMPhiLephi.Add(strLoaiDM, strNoiDung);
                                else
                                {
                                    strHasItem = strHasItem + strLoaiDM + "-";
                                }
                            }
                            else
                            {
                                // Before 2021, yearly periods apply only the "0000" rule and the
                                // duplicate-code rule.
                                if (!strValue[strValue.Length - 2].Equals("0000") && !DMPhiLephi.ContainsKey(strLoaiDM))
                                    DMPhiLephi.Add(strLoaiDM, strNoiDung);
                                else
                                {
                                    strHasItem = strHasItem + strLoaiDM + "-";
                                }
                            }
                        }
                        else
                        {
                            string[] strValue = Regex.Split(strValueLoaiKy, "###");
                            string strLoaiDM = strValue[1];
                            string strNoiDung = strValue[2];
                            string sArrLoai = "";

                            // For non-yearly periods, menus I7 and I4 accept only their listed
                            // groups, and every other menu accepts every group. All of them then
                            // apply the "0000" rule and the duplicate rule.
                            switch (WinSettings.MenuID)
                            {
                                case "I7":
                                    sArrLoai = "~51~52~53~54~56~57~60~";
                                    // Wrapping the trimmed group in "~" makes the test match whole
                                    // entries only. Group "5" searches for "~5~", which is absent
                                    // from the I7 list even though "~51~" is there.
                                    if (sArrLoai.IndexOf('~' + strValue[0].Trim() + '~') > -1)
                                    {
                                        if (!strValue[strValue.Length - 2].Equals("0000") && !DMPhiLephi.ContainsKey(strLoaiDM))
                                            DMPhiLephi.Add(strLoaiDM, strNoiDung);
                                        else
                                        {
                                            strHasItem = strHasItem + strLoaiDM + "-";
                                        }
                                    }
                                    break;
                                case "I4":
                                    // Group "61" matches this list, while group "51" does not,
                                    // because "~51~" is not in it.
                                    sArrLoai = "~1~2~3~4~5~6~7~8~9~10~11~12~57~61~";
                                    if (sArrLoai.IndexOf('~' + strValue[0].Trim() + '~') > -1)
                                    {
                                        if (!strValue[strValue.Length - 2].Equals("0000") && !DMPhiLephi.ContainsKey(strLoaiDM))
                                            DMPhiLephi.Add(strLoaiDM, strNoiDung);
                                        else
                                        {
                                            strHasItem = strHasItem + strLoaiDM + "-";
                                        }
                                    }
                                    break;
                                default:
                                    if (!strValue[strValue.Length - 2].Equals("0000") && !DMPhiLephi.ContainsKey(strLoaiDM))
                                        DMPhiLephi.Add(strLoaiDM, strNoiDung);
                                    else
                                    {
                                        strHasItem = strHasItem + strLoaiDM + "-";
                                    }
                                    break;
                            }
                        }

                    }
                }

                // The result can be empty when no entry passes the filters; null is returned only
                // after a caught exception.
                return DMPhiLephi;

            }
            catch (Exception ex)
            {
                // The log entry carries this method's name, found through reflection, and callers
                // receive null in place of a partly filled dictionary.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Uses the same version selection and file lookup as DMPhiLephi, but over the TT63 version
        /// list and files, and with different filters. There is no "0000" test, and yearly periods
        /// accept only group 1.
        /// </summary>
        public static Dictionary<string, string> DMPhiLephiTt63()
        {
            try
            {
                string strPL;
                string strTenPL = "";

                // Uses the same MMyyyy token form. A monthly period ending 2025-08-31 selects
                // 072025, and one ending 2025-03-31 selects 012025.
                strPL = "072025#012025#072024#012024#122023#012009";

                string[] arPL = strPL.Split('#');

                DateTime dtDen, dtPL;
                DateTime dtMax = new DateTime(1900, 01, 1);
                int nam = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                int thang = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    if (WinSettings.MenuID != "C7")
                    {
                        thang = 12;
                    }
                    else
                    {
                        DateTime ngayenKiemKe = DateTime.ParseExact(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        thang = ngayenKiemKe.Month;
                        nam = ngayenKiemKe.Year;
                    }
                }

                dtDen = new DateTime(nam, thang, 1);
                dtDen = dtDen.AddMonths(1);

                dtDen = dtDen.AddDays(-1);
                for (int i = 0; i < arPL.Length; i++)
                {
                    dtPL = new DateTime(ConvertHelpers.ConvertToInt(arPL[i].Substring(2), 0), ConvertHelpers.ConvertToInt(arPL[i].Substring(0, 2), 0), 1);
                    if (DateTime.Compare(dtDen, dtPL) >= 0)
                    {
                        if (DateTime.Compare(dtPL, dtMax) >= 0)
                        {
                            dtMax = dtPL;
                            strTenPL = arPL[i];
                        }
                    }
                }

                Dictionary<string, string> DMPhiLephi = new Dictionary<string, string>();
                // The per-taxpayer copy is tried first, with the shared INTERFACE_INI copy as the
                // fallback, as in DMPhiLephi.
                string strFilePath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + "Catalogue_PHLP_TT63_" + strTenPL + "_01.xml";
                if (!File.Exists(strFilePath))
                {
                    strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_PHLP_TT63_" + strTenPL + "_01.xml";
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Cell");
                string strHasItem = string.Empty;
                foreach (XmlNode nodeCell in lstCell)
                {
                    string strValueLoaiKy = nodeCell.Attributes["Value"].Value;
                    // As in DMPhiLephi, only values whose last character is "1" go on to the
                    // filters below.
                    string strTinhTrang = strValueLoaiKy.Substring(strValueLoaiKy.Length - 1, 1);

                    if (strTinhTrang == "1")
                    {
                        if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                        {
                            // Uses the same field layout as DMPhiLephi: group, code, then text.
                            string[] strValue = Regex.Split(strValueLoaiKy, "###");
                            string strLoaiDM = strValue[1];
                            string strNoiDung = strValue[2];


                            // For yearly periods only group 1 is accepted. A repeated code is
                            // skipped, so the first occurrence of a code wins.
                            string sArrLoai = "~1~";
                            if (sArrLoai.IndexOf('~' + strValue[0].Trim() + '~') > -1)
                            {
                                if (!DMPhiLephi.ContainsKey(strLoaiDM))
                                    DMPhiLephi.Add(strLoaiDM, strNoiDung);
                            }
                        }
                        else
                        {
                            string[] strValue = Regex.Split(strValueLoaiKy, "###");
                            string strLoaiDM = strValue[1];
                            string strNoiDung = strValue[2];
                            string sArrLoai = "";

                            // I7 accepts only group 2 and I4 only group 1, while other menus
                            // accept every group. A repeated code keeps its first text and is
                            // appended to strHasItem.
                            switch (WinSettings.MenuID)
                            {
                                case "I7":
                                    sArrLoai = "~2~";
                                    if (sArrLoai.IndexOf('~' + strValue[0].Trim() + '~') > -1)
                                    {
                                        if (!DMPhiLephi.ContainsKey(strLoaiDM))
                                            DMPhiLephi.Add(strLoaiDM, strNoiDung);
                                        else
                                        {
                                            strHasItem = strHasItem + strLoaiDM + "-";
                                        }
                                    }
                                    break;
                                case "I4":
                                    sArrLoai = "~1~";
                                    if (sArrLoai.IndexOf('~' + strValue[0].Trim() + '~') > -1)
                                    {
                                        if (!DMPhiLephi.ContainsKey(strLoaiDM))
                                            DMPhiLephi.Add(strLoaiDM, strNoiDung);
                                        else
                                        {
                                            strHasItem = strHasItem + strLoaiDM + "-";
                                        }
                                    }
                                    break;
                                default:
                                    if (!DMPhiLephi.ContainsKey(strLoaiDM))
                                        DMPhiLephi.Add(strLoaiDM, strNoiDung);
                                    else
                                    {
                                        strHasItem = strHasItem + strLoaiDM + "-";
                                    }
                                    break;
                            }
                        }

                    }
                }

                // The result is empty when nothing passes; it is null only after a caught
                // exception.
                return DMPhiLephi;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the fee catalogue chosen from the same version list as DMPhiLephi and maps the
        /// code in field 1 to the text in field 4. It reads only the shared INTERFACE_INI copy and
        /// applies no status or group filter.
        /// </summary>
        public static Dictionary<string, string> DMPhiLephi_TieuMuc()
        {
            try
            {
                string strPL;
                string strTenPL = "";

                strPL = "012026#022025#012025#102024#012024#072023#012021#012020#012018#012017#022015#012014#102013#012012#112011#012011#012009";

                string[] arPL = strPL.Split('#');

                DateTime dtDen, dtPL;
                DateTime dtMax = new DateTime(1900, 01, 1);
                int nam = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                int thang = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    // Unlike DMPhiLephi, menu C7 is not treated specially here, so every yearly
                    // period ends on 31 December of nam.
                    thang = 12;
                }

                dtDen = new DateTime(nam, thang, 1);
                dtDen = dtDen.AddMonths(1);

                dtDen = dtDen.AddDays(-1);
                for (int i = 0; i < arPL.Length; i++)
                {
                    dtPL = new DateTime(ConvertHelpers.ConvertToInt(arPL[i].Substring(2), 0), ConvertHelpers.ConvertToInt(arPL[i].Substring(0, 2), 0), 1);
                    if (DateTime.Compare(dtDen, dtPL) >= 0)
                    {
                        if (DateTime.Compare(dtPL, dtMax) >= 0)
                        {
                            dtMax = dtPL;
                            strTenPL = arPL[i];
                        }
                    }
                }

                Dictionary<string, string> dicTieuMuc = new Dictionary<string, string>();
                // Only the shared copy is read; if the file is missing, Load throws and the method
                // returns null.
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_PHLP_" + strTenPL + "_01.xml";

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Cell");
                string[] strValue;
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {
                    string strValueLoaiKy = nodeCell.Attributes["Value"].Value;
                    strValue = Regex.Split(strValueLoaiKy, "###");
                    strLoaiDM = strValue[1];
                    // Each record needs at least five "###" fields, otherwise indexing throws and
                    // the method returns null.
                    strNoiDung = strValue[4];
                    // Here the last field, not the second-to-last, is compared with "0000", and
                    // the status character is not checked. Add has no duplicate test, so a code
                    // that appears twice makes Add throw and the whole result becomes null.
                    if (!strValue[strValue.Length - 1].Equals("0000"))
                        dicTieuMuc.Add(strLoaiDM, strNoiDung);
                }
                return dicTieuMuc;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// TT63 counterpart of DMPhiLephi_TieuMuc. It selects the version from the TT63 list, uses
        /// December for every yearly period, and maps field 1 to field 4 from the shared copy.
        /// </summary>
        public static Dictionary<string, string> DMPhiLephiTt63_TieuMuc()
        {
            try
            {
                string strPL;
                string strTenPL = "";

                strPL = "072025#012025#072024#012024#122023#012009";

                string[] arPL = strPL.Split('#');

                DateTime dtDen, dtPL;
                DateTime dtMax = new DateTime(1900, 01, 1);
                int nam = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                int thang = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    thang = 12;
                }

                dtDen = new DateTime(nam, thang, 1);
                dtDen = dtDen.AddMonths(1);

                dtDen = dtDen.AddDays(-1);
                for (int i = 0; i < arPL.Length; i++)
                {
                    dtPL = new DateTime(ConvertHelpers.ConvertToInt(arPL[i].Substring(2), 0), ConvertHelpers.ConvertToInt(arPL[i].Substring(0, 2), 0), 1);
                    if (DateTime.Compare(dtDen, dtPL) >= 0)
                    {
                        if (DateTime.Compare(dtPL, dtMax) >= 0)
                        {
                            dtMax = dtPL;
                            strTenPL = arPL[i];
                        }
                    }
                }

                Dictionary<string, string> dicTieuMuc = new Dictionary<string, string>();
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_PHLP_TT63_" + strTenPL + "_01.xml";

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Cell");
                string[] strValue;
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {
                    string strValueLoaiKy = nodeCell.Attributes["Value"].Value;
                    strValue = Regex.Split(strValueLoaiKy, "###");
                    strLoaiDM = strValue[1];
                    strNoiDung = strValue[4];
                    // Unlike DMPhiLephi_TieuMuc, a repeated code is skipped here, so the first
                    // entry for a code wins and the call does not fail.
                    if (!strValue[strValue.Length - 1].Equals("0000") && !dicTieuMuc.ContainsKey(strLoaiDM))
                        dicTieuMuc.Add(strLoaiDM, strNoiDung);
                }
                return dicTieuMuc;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Reads DM_Y_KIEN_KIEM_TOAN.xml from INTERFACE_INI and maps field 0 of each Item's
        /// "###"-separated Value to field 1.
        /// </summary>
        public static Dictionary<string, string> GetDMYKienKiemToan()
        {
            try
            {
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "DM_Y_KIEN_KIEM_TOAN.xml";
                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // A missing file gives null, the same value a failure gives, not an empty
                // dictionary.
                if (!File.Exists(strFilePath)) return null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Item");
                string[] strValue;
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {
                    string strItemValue = nodeCell.Attributes["Value"].Value;
                    strValue = Regex.Split(strItemValue, "###");
                    // A Value without the "###" separator splits into one field and is skipped.
                    if (strValue.Length > 1)
                    {
                        strLoaiDM = strValue[0];
                        strNoiDung = strValue[1];
                        // A code repeated in the file makes Add throw, so the method logs the
                        // error and returns null.
                        arrRS.Add(strLoaiDM, strNoiDung);
                    }
                }
                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Maps each Item's MaTM attribute to its TenTM attribute from DM_MaTM.xml; a missing file
        /// returns null.
        /// </summary>
        public static Dictionary<string, string> GetMaTieuMuc()
        {
            try
            {
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "DM_MaTM.xml";
                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(strFilePath)) return null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Item");
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {
                    // Both attributes must be present on every Item. A missing attribute or a
                    // repeated MaTM ends in the catch and a null result.
                    strLoaiDM = nodeCell.Attributes["MaTM"].Value;
                    strNoiDung = nodeCell.Attributes["TenTM"].Value;
                    arrRS.Add(strLoaiDM, strNoiDung);
                }
                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        //MaNganh
        public static Dictionary<string, string> GetDMNganhCoThuNhapCap()
        {
            // Maps the Ma attribute of each Item in DM_NganhCoDoanhThuCao.xml to its Ten
            // attribute. A missing file returns null, and a missing attribute or a repeated Ma
            // ends in a logged null.
            try
            {
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "DM_NganhCoDoanhThuCao.xml";
                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(strFilePath)) return null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Item");
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {
                    strLoaiDM = nodeCell.Attributes["Ma"].Value;
                    strNoiDung = nodeCell.Attributes["Ten"].Value;
                    arrRS.Add(strLoaiDM, strNoiDung);
                }
                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads DM_Chuong.xml as Ma to Ten. A missing file gives null, and a missing attribute or
        /// a duplicate Ma makes the whole call return null.
        /// </summary>
        public static Dictionary<string, string> GetDMChuong()
        {
            try
            {
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "DM_Chuong.xml";
                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(strFilePath)) return null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Item");
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {
                    strLoaiDM = nodeCell.Attributes["Ma"].Value;
                    strNoiDung = nodeCell.Attributes["Ten"].Value;
                    arrRS.Add(strLoaiDM, strNoiDung);
                }
                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads DM_NganHang.xml as Ma to Ten, with the same rules: null for a missing file, and
        /// null when an attribute is missing or a Ma repeats.
        /// </summary>
        public static Dictionary<string, string> GetDMNganHang()
        {
            try
            {
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "DM_NganHang.xml";
                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(strFilePath)) return null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Item");
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {

                    strLoaiDM = nodeCell.Attributes["Ma"].Value;
                    strNoiDung = nodeCell.Attributes["Ten"].Value;
                    arrRS.Add(strLoaiDM, strNoiDung);
                }
                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        //ngan hang kbnn
        public static Dictionary<string, string> GetDMNganHangKBNN()
        {
            // Reads DM_Tinh_NganHang.xml keyed by MaNH with TenNH as the text. A missing file, a
            // missing attribute or a repeated MaNH all give null.
            try
            {
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "DM_Tinh_NganHang.xml";
                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(strFilePath)) return null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Item");
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {
                    strLoaiDM = nodeCell.Attributes["MaNH"].Value;
                    strNoiDung = nodeCell.Attributes["TenNH"].Value;
                    arrRS.Add(strLoaiDM, strNoiDung);
                }
                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        //Loai Dia diem
        public static Dictionary<string, string> GetDMLoaiDiaDiem()
        {
            // Reads Catalogue_Loai_Dia_Diem.xml the same way as GetDMYKienKiemToan. Field 0 of
            // each Item's Value is the key and field 1 the text, values without "###" are skipped,
            // and a repeated key makes the call return null.
            try
            {
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_Loai_Dia_Diem.xml";
                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(strFilePath)) return null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Item");
                string[] strValue;
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {
                    string strItemValue = nodeCell.Attributes["Value"].Value;
                    strValue = Regex.Split(strItemValue, "###");
                    if (strValue.Length > 1)
                    {
                        strLoaiDM = strValue[0];
                        strNoiDung = strValue[1];
                        arrRS.Add(strLoaiDM, strNoiDung);
                    }
                }
                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        //MienPhi
        public static Dictionary<string, string> GetDMMienPhiMonBai()
        {
            // Reads Catalogue_DM_MienPhiMonBai.xml with the same "###" layout: field 0 is the key
            // and field 1 the text.
            try
            {
                string strFilePath = HTKKConfig.INTERFACE_INI + "\\" + "Catalogue_DM_MienPhiMonBai.xml";
                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(strFilePath)) return null;
                xmlDoc.Load(strFilePath);

                XmlNodeList lstCell = xmlDoc.GetElementsByTagName("Item");
                string[] strValue;
                string strLoaiDM, strNoiDung;
                foreach (XmlNode nodeCell in lstCell)
                {
                    string strItemValue = nodeCell.Attributes["Value"].Value;
                    strValue = Regex.Split(strItemValue, "###");
                    if (strValue.Length > 1)
                    {
                        strLoaiDM = strValue[0];
                        strNoiDung = strValue[1];
                        // Unlike the other "###" readers, this one skips a repeated key, so the
                        // first text for a code is kept and the call does not fail.
                        if (!arrRS.ContainsKey(strLoaiDM)) arrRS.Add(strLoaiDM, strNoiDung);
                    }
                }
                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        //KHBS
        public static Dictionary<string, string> GetDMMaChiTieuKHBS()
        {
            // Lists the indicator codes mapped to the last sheet of the current form, taken from
            // the menu's node in MapMCT.xml, each paired with its caption.
            try
            {
                // These are the last sheet and the one before it. A ToSheetIndex of "01-1" maps a
                // node to the last sheet, any other value maps it to the one before, and a missing
                // attribute gives -1.
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int sheetIndexPhu = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                System.Xml.XmlNode ndMCT_TT = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                // When the menu has no mapping node, the result is an empty dictionary rather than
                // null.
                if (ndMCT_TT == null) return arrRS;
                foreach (System.Xml.XmlNode childNode in ndMCT_TT.ChildNodes)
                {
                    // Dynamic decides the key. A value of 0 uses MCT directly, and 1 combines
                    // TablePath and MCT through Functions.FomartKey. A missing attribute (-1) or
                    // any other value adds nothing, and a non-numeric value throws, so the method
                    // returns null.
                    int dynamic = childNode.Attributes["Dynamic"] == null ? -1 : Convert.ToInt32(childNode.Attributes["Dynamic"].Value);
                    int ToSheetIndex_HTKK = childNode.Attributes["ToSheetIndex"] == null ? -1 : (((childNode.Attributes["ToSheetIndex"].Value.Trim() == "01-1") ? sheetIndex : sheetIndexPhu));

                    // Only nodes mapped to the last sheet contribute; nodes pointing at the
                    // second-last sheet, or with no ToSheetIndex, are skipped.
                    if (sheetIndex != ToSheetIndex_HTKK) continue;
                    if (dynamic == 0)
                    {
                        string Caption = childNode.Attributes["Caption"] == null ? "" : childNode.Attributes["Caption"].Value.ToString().Trim();
                        string MCT = childNode.Attributes["MCT"] == null ? "" : childNode.Attributes["MCT"].Value.ToString().Trim();

                        // Nodes with an empty MCT or an empty caption are skipped, and the first
                        // caption seen for a key wins.
                        if (!arrRS.ContainsKey(MCT) && !string.IsNullOrEmpty(MCT) && !string.IsNullOrEmpty(Caption))
                            arrRS.Add(MCT, Caption);
                    }

                    if (dynamic == 1)
                    {
                        string Caption = childNode.Attributes["Caption"] == null ? "" : childNode.Attributes["Caption"].Value.ToString().Trim();
                        string TablePath = childNode.Attributes["TablePath"] == null ? "" : childNode.Attributes["TablePath"].Value.ToString().Trim();
                        string MCT = childNode.Attributes["MCT"] == null ? "" : childNode.Attributes["MCT"].Value.ToString().Trim();

                        // Indicators tied to a table are keyed by FomartKey over both the table
                        // path and the MCT. An empty key or caption is skipped below.
                        string key = Functions.FomartKey(TablePath, MCT);

                        if (!arrRS.ContainsKey(key) && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(Caption))
                            arrRS.Add(key, Caption);
                    }
                }

                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Lists sub-item codes for the current menu from MapMCT_TieuMuc.xml. A node with a
        /// MaTieuMuc attribute gives a fixed code with TenTieuMuc as its caption. A node without
        /// one points at a table column, whose entered codes are read from winFpForm; such nodes
        /// are skipped when no form is passed.
        /// </summary>
        public static Dictionary<string, string> GetDMTieuMucKHBS(FpSpread winFpForm = null)
        {
            try
            {
                Dictionary<string, string> arrRS = new Dictionary<string, string>();
                System.Xml.XmlNode ndMCT_TM = WinFnProcess.GetMCT01("MapMCT_TieuMuc.xml", WinSettings.ToKhaiInfo.MenuID);
                // When the menu has no mapping node, the result is an empty dictionary, not null.
                if (ndMCT_TM == null) return arrRS;

                string Caption, KeyCode, _Key;

                foreach (System.Xml.XmlNode childNode in ndMCT_TM.ChildNodes)
                {
                    //MaTieuMuc == "" -> TieuMuc nam trong bang
                    string MaTieuMuc = childNode.Attributes["MaTieuMuc"] == null ? "" : childNode.Attributes["MaTieuMuc"].Value.Trim();
                    if (!string.IsNullOrEmpty(MaTieuMuc))
                    {
                        Caption = childNode.Attributes["TenTieuMuc"] == null ? "" : childNode.Attributes["TenTieuMuc"].Value.Trim();
                        // A fixed code is added only with a non-empty caption, and the first
                        // caption for a code wins.
                        _Key = MaTieuMuc;
                        if (!arrRS.ContainsKey(_Key) && !string.IsNullOrEmpty(_Key) && !string.IsNullOrEmpty(Caption))
                            arrRS.Add(_Key, Caption);
                    }
                    else
                    {
                        if (winFpForm == null)
                        {
                            continue;
                        }
                        string maTieuMucPath = childNode.Attributes["MaTieuMucPath"] == null ? "" : childNode.Attributes["MaTieuMucPath"].Value.Trim();
                        string tablePath = childNode.Attributes["TablePath"] == null ? "" : childNode.Attributes["TablePath"].Value.Trim();
                        int SheetIndex = childNode.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(childNode.Attributes["SheetIndex"].Value);
                        // Any node that reaches this line needs a valid SheetIndex, because the
                        // sheet is fetched from winFpForm before the index is range-checked. A
                        // node without SheetIndex (-1) reaches the catch, and the whole result
                        // becomes null.
                        SheetView sheetView = winFpForm.Sheets[SheetIndex];

                        int indexTable = -1;
                        // The table is found in the form's sheet metadata by its Path. An empty
                        // MaTieuMucPath or TablePath leaves indexTable at -1, and the node is
                        // skipped.
                        if (!string.IsNullOrEmpty(maTieuMucPath) && !string.IsNullOrEmpty(tablePath) && SheetIndex >= 0)
                            indexTable = WinSettings.ToKhaiInfo.SheetInfos[SheetIndex].Tables.FindIndex(p => p.Path == tablePath);

                        if (indexTable < 0) continue;
                        HTKKCMCTableInfo tbl = WinSettings.ToKhaiInfo.SheetInfos[SheetIndex].Tables[indexTable];
                        int i, iBeginRow = tbl.Location.DataLocationTemplateRowStart;

                        // Makes one pass per data row held in RowsValues; each row's code is read
                        // from the grid, not from RowsValues.
                        for (i = 0; i < tbl.RowsValues.Count; i++)
                        {
                            HTKKCMCTableCellInfo cel = tbl.RowsInfo.Cells.FirstOrDefault(p => p.Path == maTieuMucPath);
                            if (cel == null) continue;
                            // Template positions are 1-based and spread cells are 0-based, hence
                            // the minus ones. With DataLocationTemplateRowStart 10 and ColIndex 3,
                            // the first row reads cell [9, 2] and the next reads [10, 2].
                            KeyCode = sheetView.Cells[iBeginRow + i - 1, cel.CellTemplate.ColIndex - 1].Text.Trim();
                            // The displayed text serves as both key and caption, so each entry
                            // maps a code to itself. Blank cells and repeated codes are skipped.
                            Caption = KeyCode;
                            _Key = KeyCode;
                            if (!arrRS.ContainsKey(_Key) && !string.IsNullOrEmpty(_Key) && !string.IsNullOrEmpty(Caption))
                                arrRS.Add(_Key, Caption);
                        }
                    }
                }

                return arrRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }


        /// <summary>
        /// Lists the source sheets whose indicators map to the last sheet of the current form. The
        /// data comes from the menu's node in MapMCT.xml, keyed by each node's SheetIndex as text
        /// with its SheetName as the value.
        /// </summary>
        public static Dictionary<string, string> GetDMToKhaiPhuLucKHBS()
        {
            try
            {
                int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int sheetIndexPhu = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                Dictionary<string, string> dicRS = new Dictionary<string, string>();
                System.Xml.XmlNode ndMCT_TT = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                // When there is no mapping node, the result is an empty dictionary.
                if (ndMCT_TT != null)
                {
                    foreach (System.Xml.XmlNode childNode in ndMCT_TT.ChildNodes)
                    {
                        // A missing SheetIndex becomes the key "-1", and a non-numeric one throws,
                        // so the call returns null.
                        int SheetIndex = childNode.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(childNode.Attributes["SheetIndex"].Value);
                        string SheetName = childNode.Attributes["SheetName"] == null ? "" : childNode.Attributes["SheetName"].Value;
                        int ToSheetIndex_HTKK = childNode.Attributes["ToSheetIndex"] == null ? -1 : (((childNode.Attributes["ToSheetIndex"].Value.Trim() == "01-1") ? sheetIndex : sheetIndexPhu));


                        // Applies the same last-sheet rule as GetDMMaChiTieuKHBS. The first
                        // SheetName seen for each sheet index wins, and empty names are skipped.
                        if (sheetIndex == ToSheetIndex_HTKK && !dicRS.ContainsKey(SheetIndex.ToString()) && !string.IsNullOrEmpty(SheetName))
                        {
                            dicRS.Add(SheetIndex.ToString(), SheetName);
                        }
                    }
                }


                return dicRS;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        //END KHBS
    }
}

/*
 * Loads lookup catalogues from XML files under HTKKConfig.INTERFACE_INI into string dictionaries,
 * and inserts rows into FarPoint Spread sheets by copying a template row. Most catalogue readers
 * share one pattern: find the Item elements, split each Value attribute on "###" and map one part
 * to another. On any exception they log it and return null, so callers must treat null as
 * "catalogue unavailable". The row inserters add blank rows, then fill them by copying the
 * template row in doubling blocks. Some of them also shift the static cells, table starts and
 * footers held in the sheet's HTKKCMCSheetInfo, so that later row lookups still point at the right
 * places.
 */
using System;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FarPoint.Win.Spread.CellType;
using System.Drawing;
using System.Reflection;
using TAX.HTKK.Utilities.Core;
using System.IO;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Builds a code-to-name map from the full country catalogue, keyed by the text before the
        /// first "###" with the text after it as the value. It returns null when the file is
        /// missing or any step throws, and an empty dictionary when no Item qualifies.
        /// </summary>
        public static Dictionary<string, string> GetDMQuocGia()
        {
            try
            {
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_Quoc_Gia_full.xml";
                Dictionary<string, string> DMQuocGia = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver set, external resources that the file refers to are not fetched
                // while it loads.
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                // Matches Item elements at any depth, in document order, so the order of first
                // occurrence decides which duplicate survives below.
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    // An Item without a Value attribute makes this throw, which sends the whole
                    // method to the catch and returns null rather than skipping that item.
                    string nodeValue = node.Attributes["Value"].Value;
                    // "###" contains no regex metacharacters, so this is a plain literal split.
                    // For example "VN###Viet Nam###x" gives three parts; only the first two are
                    // used.
                    string[] splits = Regex.Split(nodeValue, "###");


                    // A value with no "###" yields a single part and is ignored instead of
                    // failing.
                    if (splits.Length > 1)
                    {
                        string key = splits[0];
                        string value = splits[1];
                        // Duplicate codes keep the first name seen. The later catalogue readers
                        // lack this check, so a duplicate there makes the method return null.
                        if (!DMQuocGia.ContainsKey(key))
                            DMQuocGia.Add(key, value);

                    }
                }
                return DMQuocGia;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Builds a map from the place-of-issue dictionary with keys and values swapped, after
        /// removing the "Cả nước" entry.
        /// </summary>
        public static Dictionary<string, string> GetDMNoiCap()
        {
            try
            {
                Dictionary<string, string> DMQuocGia = new Dictionary<string, string>();
                Dictionary<string, string> data = HTKKWinDictionaryDiaDanh.NoiCap;
                // Remove is called on the dictionary obtained from HTKKWinDictionaryDiaDanh.NoiCap
                // itself, not on a local copy made here.
                data.Remove("Cả nước");
                foreach (KeyValuePair<string, string> item in data)
                {
                    // The values become keys here, so two source entries with the same value throw
                    // on Add and the method returns null.
                    DMQuocGia.Add(item.Value, item.Key);
                }
                return DMQuocGia;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Same parsing as GetDMQuocGia but over a different country catalogue file, and with no
        /// duplicate check. A repeated code throws on Add and the whole result becomes null.
        /// </summary>
        public static Dictionary<string, string> GetDMQuocGiaVietNamKhac()
        {
            try
            {
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_Quoc_Gia.xml";
                Dictionary<string, string> DMQuocGia = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");

                    if (splits.Length > 1)
                    {
                        string key = splits[0];
                        string value = splits[1];
                        DMQuocGia.Add(key, value);
                    }
                }
                return DMQuocGia;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the neighbouring-country catalogue into a first-part to second-part map. A missing
        /// file, a missing Value attribute or a repeated code all give null.
        /// </summary>
        public static Dictionary<string, string> GetDMCacNuocLangGieng()
        {

            try
            {
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_Quoc_Gia_Lang_Gieng.xml";
                Dictionary<string, string> DMCACNUOCLANGGIENG = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");

                    if (splits.Length > 1)
                    {
                        string key = splits[0];
                        string value = splits[1];
                        DMCACNUOCLANGGIENG.Add(key, value);
                    }
                }
                return DMCACNUOCLANGGIENG;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the full nationality catalogue with the same two-part rule as the country readers.
        /// Items without "###" are skipped; a repeated code makes the result null.
        /// </summary>
        public static Dictionary<string, string> GetDMQuocTichFull()
        {
            try
            {
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_Quoc_Tich_full.xml";
                Dictionary<string, string> DMQuocTich = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");

                    if (splits.Length > 1)
                    {
                        string key = splits[0];
                        string value = splits[1];
                        DMQuocTich.Add(key, value);
                    }
                }
                return DMQuocTich;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the method catalogue from its file into a first-part to second-part map. It
        /// returns null if the file is absent or parsing throws.
        /// </summary>
        public static Dictionary<string, string> GetDMPPLK()
        {
            try
            {
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_PPDG_TNDN_ND20.xml";
                Dictionary<string, string> DMGIAMTRULK = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");

                    if (splits.Length > 1)
                    {
                        string key = splits[0];
                        string value = splits[1];
                        DMGIAMTRULK.Add(key, value);
                    }
                }
                return DMGIAMTRULK;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Identical to GetDMPPLK except for the catalogue file it opens.
        /// </summary>
        public static Dictionary<string, string> GetDMPPLKND132()
        {
            try
            {
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_PPDG_TNDN_ND132.xml";
                Dictionary<string, string> DMGIAMTRULK = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");

                    if (splits.Length > 1)
                    {
                        string key = splits[0];
                        string value = splits[1];
                        DMGIAMTRULK.Add(key, value);
                    }
                }
                return DMGIAMTRULK;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Keeps only Items whose first part is exactly "01_GTGT" and maps their second part to
        /// their third. For example "01_GTGT###A###B" adds A → B.
        /// </summary>
        public static Dictionary<string, string> GetDMTM()
        {
            try
            {
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_DM_NNKD.xml";
                Dictionary<string, string> DMTinhMo = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");

                    if (splits.Length > 1)
                    {
                        // Equals is case-sensitive and ordinal here, so "01_gtgt" does not match.
                        if (splits[0].Equals("01_GTGT"))
                        {
                            // A matching Item must carry at least three parts; with only two,
                            // reading the third part throws and the method returns null.
                            string key = splits[1];
                            string value = splits[2];
                            DMTinhMo.Add(key, value);
                        }

                    }
                }
                return DMTinhMo;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Collects entries only from Map elements whose Controltype attribute equals controlType,
        /// reading each child's Value as key###value. Several matching Maps merge into one
        /// dictionary.
        /// </summary>
        public static Dictionary<string, string> GetDMDungChung(string controlType)
        {
            try
            {
                string path = HTKKConfig.INTERFACE_INI + "\\DM_DUNG_CHUNG.xml";
                Dictionary<string, string> DMTinhMo = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Map");

                foreach (XmlNode node in nodeList)
                {
                    // Every Map is inspected, so one Map lacking a Controltype attribute aborts
                    // the method with null, even if it is not the one asked for.
                    string controlTypeXML = node.Attributes["Controltype"].Value;
                    if (controlType == controlTypeXML)
                    {
                        foreach (XmlNode nodeChild in node.ChildNodes)
                        {
                            // Every child node of a matching Map is treated as an entry and must
                            // have a Value attribute.
                            string nodeValue = nodeChild.Attributes["Value"].Value;
                            string[] splits = Regex.Split(nodeValue, "###");

                            // There is no part-count check here, so a child value without "###"
                            // throws and the method returns null.
                            string key = splits[0];
                            string value = splits[1];
                            // Duplicate keys within or across matching Maps throw, and the method
                            // returns null.
                            DMTinhMo.Add(key, value);

                        }
                    }


                }
                // Returns an empty dictionary when no Map has the requested control type, as
                // opposed to null when the file is missing.
                return DMTinhMo;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the goods and service type catalogue into a first-part to second-part map,
        /// skipping items without "###".
        /// </summary>
        public static Dictionary<string, string> GetDMHangHoaGTGT()
        {
            try
            {
                string path = HTKKConfig.INTERFACE_INI + "\\DM_loai_HH_Dich_Vu.xml";
                Dictionary<string, string> DMHangHoaGTGT = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");

                    if (splits.Length > 1)
                    {
                        string key = splits[0];
                        string value = splits[1];
                        DMHangHoaGTGT.Add(key, value);
                    }
                }
                return DMHangHoaGTGT;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Picks the rate catalogue by ID: "01" and "71" each select their own file.
        /// </summary>
        public static Dictionary<string, string> GetDMThueSuatGTGT(string ID)
        {
            try
            {
                // Any other ID leaves the path empty. File.Exists returns false for an empty path,
                // so the method returns null without loading anything. A null ID throws on Equals
                // and also ends in null.
                string path = "";
                if (ID.Equals("01"))
                {
                    path = HTKKConfig.INTERFACE_INI + "\\DM_thue_suat_01_GTGT.xml";
                }
                else if (ID.Equals("71"))
                {
                    path = HTKKConfig.INTERFACE_INI + "\\DM_thue_suat_GTGT.xml";
                }

                Dictionary<string, string> DMHangHoaGTGT = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(path))
                    return null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");

                    if (splits.Length > 1)
                    {
                        string key = splits[0];
                        string value = splits[1];
                        DMHangHoaGTGT.Add(key, value);
                    }
                }
                return DMHangHoaGTGT;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Maps the second part of each Item to its third, for example "x###K###V" gives K → V.
        /// </summary>
        public static Dictionary<string, string> DMLoaiTemRuou()
        {
            try
            {
                Dictionary<string, string> DMLoaiTemRuou = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_loai_Tem_ruou.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // Unlike the readers above, there is no File.Exists check: a missing file makes
                // Load throw, and the catch returns null.
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    // Every Item must contain at least three "###"-separated parts; a shorter one
                    // makes the whole result null.
                    string key = splits[1];
                    string value = splits[2];
                    DMLoaiTemRuou.Add(key, value);

                }
                return DMLoaiTemRuou;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Maps the first part of each Item to its second. There is no existence check and no
        /// part-count check, so a missing file or an Item without "###" yields null.
        /// </summary>
        public static Dictionary<string, string> DMGhiChuTemRuou()
        {
            try
            {
                Dictionary<string, string> DMGhiChuTemRuou = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_ghi_chu_tem_ruou.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    string key = splits[0];
                    string value = splits[1];
                    DMGhiChuTemRuou.Add(key, value);
                }
                return DMGhiChuTemRuou;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the currency catalogue into a first-part to second-part map. Any missing file,
        /// short Item or duplicate code returns null.
        /// </summary>
        public static Dictionary<string, string> DMLoaiTienTe()
        {
            try
            {
                Dictionary<string, string> DMLoaiTienTe = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_don_vi_tien.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    string key = splits[0];
                    string value = splits[1];
                    DMLoaiTienTe.Add(key, value);
                }
                return DMLoaiTienTe;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }


        /// <summary>
        /// Same as DMLoaiTienTe but reads the newer currency catalogue file.
        /// </summary>
        public static Dictionary<string, string> DMLoaiTienTeNew()
        {
            try
            {
                Dictionary<string, string> DMLoaiTienTe = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_don_vi_tien_new.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    string key = splits[0];
                    string value = splits[1];
                    DMLoaiTienTe.Add(key, value);
                }
                return DMLoaiTienTe;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Like DMLoaiTemRuou, this skips the first part and maps the second part to the third.
        /// Each Item therefore needs three parts.
        /// </summary>
        public static Dictionary<string, string> DMThueSuat()
        {
            try
            {
                Dictionary<string, string> DMThueSuat = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_thue_suat_HDDT.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    string key = splits[1];
                    string value = splits[2];
                    DMThueSuat.Add(key, value);
                }
                return DMThueSuat;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the mine catalogue as first part to second part, with the same failure-to-null
        /// behaviour as the other unchecked readers.
        /// </summary>
        public static Dictionary<string, string> DMMo()
        {
            try
            {
                Dictionary<string, string> DMMo = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\DM_MO_KHOANG_SAN.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    string key = splits[0];
                    string value = splits[1];
                    DMMo.Add(key, value);
                }
                return DMMo;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the land-type catalogue as first part to second part; any short or repeated entry
        /// makes the result null.
        /// </summary>
        public static Dictionary<string, string> DMLoaiDat()
        {
            try
            {
                Dictionary<string, string> DMLoaiDat = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_LoaiDat.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    string key = splits[0];
                    string value = splits[1];
                    DMLoaiDat.Add(key, value);
                }
                return DMLoaiDat;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the land-grade catalogue as first part to second part; any short or repeated entry
        /// makes the result null.
        /// </summary>
        public static Dictionary<string, string> DMHangDat()
        {
            try
            {
                Dictionary<string, string> DMHangDat = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\Catalogue_HangDat.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    string key = splits[0];
                    string value = splits[1];
                    DMHangDat.Add(key, value);
                }
                return DMHangDat;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads its catalogue file as first part to second part; any short or repeated entry makes
        /// the result null.
        /// </summary>
        public static Dictionary<string, string> DMNnkdNtnn()
        {
            try
            {
                Dictionary<string, string> DMNnkdNtnn = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\DM_NNKD_NTNN.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    string key = splits[0];
                    string value = splits[1];
                    DMNnkdNtnn.Add(key, value);
                }
                return DMNnkdNtnn;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads its catalogue file as first part to second part; any short or repeated entry makes
        /// the result null.
        /// </summary>
        public static Dictionary<string, string> DMLoaiTienDk()
        {
            try
            {
                Dictionary<string, string> DMLOAITIENDK = new Dictionary<string, string>();
                string path = HTKKConfig.INTERFACE_INI + "\\DM_LOAI_TIEN_DK.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodeList)
                {
                    string nodeValue = node.Attributes["Value"].Value;
                    string[] splits = Regex.Split(nodeValue, "###");
                    string key = splits[0];
                    string value = splits[1];
                    DMLOAITIENDK.Add(key, value);
                }
                return DMLOAITIENDK;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Inserts rowCount rows at toRow and fills them by copying the template row at 0-based
        /// index frRow - 1 in doubling blocks. This takes about log2(rowCount) copies instead of
        /// one copy per row. The source block always starts at frRow - 1, so the copies repeat the
        /// template only when toRow equals frRow, meaning the new rows sit directly below the
        /// template.
        /// </summary>
        public static void InsertTableRows(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount)
        {
            if (rowCount == 0)
                return;

            // The rows are inserted first, so the copies below write into blank rows rather than
            // over existing data.
            sView.Rows.Add(toRow, rowCount);
            // times is the largest power-of-two exponent not above rowCount. For example, rowCount
            // 5 gives times 2, and rowCount 1 gives times 0, which skips the loop.
            int times = (int)(Math.Floor(Math.Log(rowCount, 2)));
            for (int i = 0; i < times; i++)
            {
                // Pass i copies 2^i rows (the template plus all copies so far) to just past the
                // last copy. After the loop, 2^times - 1 rows are filled: for rowCount 5, 1 row
                // goes to toRow, then 2 rows to toRow + 1.
                sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, i) - 1), toCol, (int)Math.Pow(2, i), colCount, false);
            }
            // This fills the remaining rowCount - 2^times + 1 rows. That count never exceeds the
            // 2^times identical rows already present, because rowCount < 2^(times+1). For rowCount
            // 5, 2 rows go to toRow + 3, giving 5 copies in total.
            sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, times) - 1), toCol, rowCount - (int)Math.Pow(2, times) + 1, colCount, false);
        }

        /// <summary>
        /// Inserts and fills rows like the overload above, then shifts the sheet metadata so that
        /// stored positions follow the rows that moved down.
        /// </summary>
        public static void InsertTableRows(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount, TAX.HTKK.Utilities.Entity.HTKKCMCSheetInfo sCMCInfo)
        {
            if (rowCount == 0)
                return;
            sView.Rows.Add(toRow, rowCount);
            int times = (int)(Math.Floor(Math.Log(rowCount, 2)));
            for (int i = 0; i < times; i++)
            {
                sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, i) - 1), toCol, (int)Math.Pow(2, i), colCount, false);
            }
            sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, times) - 1), toCol, rowCount - (int)Math.Pow(2, times) + 1, colCount, false);

            // Static cells are shifted by rowCount relative to frRow. The rule for which cells
            // move lies inside IncrementStaticCell.
            sCMCInfo.IncrementStaticCell(frRow, rowCount);
            foreach (TAX.HTKK.Utilities.Entity.HTKKCMCTableInfo tb in sCMCInfo.Tables)
            {
                // Only tables whose template starts strictly below frRow are moved; a table
                // starting exactly at frRow keeps its start.
                if (tb.Location.DataLocationTemplateRowStart > frRow)
                    tb.Increment(rowCount);
                // Every table's footer is passed frRow and rowCount, including the table being
                // grown, so its footer can follow the added rows.
                tb.IncrementFooter(frRow, rowCount);
            }
        }


        /// <summary>
        /// Inserts rowCount blank rows and shifts static cells and later tables, but copies no
        /// template formatting and does not adjust any footer, unlike the overload above.
        /// </summary>
        public static void InsertTableRowsLargeData(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount, TAX.HTKK.Utilities.Entity.HTKKCMCSheetInfo sCMCInfo)
        {
            if (rowCount == 0)
                return;
            sView.Rows.Add(toRow, rowCount);

            sCMCInfo.IncrementStaticCell(frRow, rowCount);
            foreach (TAX.HTKK.Utilities.Entity.HTKKCMCTableInfo tb in sCMCInfo.Tables)
            {
                if (tb.Location.DataLocationTemplateRowStart > frRow)
                    tb.Increment(rowCount);
            }
        }

        /// <summary>
        /// Inserts rows and copies the template into them, but updates no metadata; sCMCInfo is
        /// only read for the sheet name. Copying is skipped for large inserts on the listed forms.
        /// </summary>
        public static void InsertTableRowsSpreadForm(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount, TAX.HTKK.Utilities.Entity.HTKKCMCSheetInfo sCMCInfo, bool isSupportBindArray)
        {
            if (rowCount == 0)
                return;
            sView.Rows.Add(toRow, rowCount);

            string lstToKhai = "05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31";
            // Each list entry must equal the sheet name immediately followed by the current menu
            // ID, matched exactly. Copying is skipped only when the entry matches, more than 500
            // rows are added and isSupportBindArray is true; otherwise the rows are filled as in
            // InsertTableRows.
            if (lstToKhai.Split(';').Contains((sCMCInfo.SheetName + WinSettings.ToKhaiInfo.MenuID)) && rowCount > 500 && isSupportBindArray)
            {

            }
            else
            {
                int times = (int)(Math.Floor(Math.Log(rowCount, 2)));
                for (int i = 0; i < times; i++)
                {
                    sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, i) - 1), toCol, (int)Math.Pow(2, i), colCount, false);
                }
                sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, times) - 1), toCol, rowCount - (int)Math.Pow(2, times) + 1, colCount, false);
            }
        }

        /// <summary>
        /// Adds one row to table iCurTable directly below the template row, copies the template
        /// into it, clears its highlight and note, writes each cell's default value, and records
        /// the new row in the table. Metadata is shifted before the sheet changes. Any exception is
        /// only logged, and steps already done are not undone.
        /// </summary>
        public static void InsertTableRow(SheetView sView, int frRow, int frCol, int toRow, int toCol, int colCount, TAX.HTKK.Utilities.Entity.HTKKCMCSheetInfo sInfo, int iCurTable)
        {
            try
            {
                // The same shift InsertTableRows applies, here for a single row.
                sInfo.IncrementStaticCell(frRow, 1);
                foreach (TAX.HTKK.Utilities.Entity.HTKKCMCTableInfo tb in sInfo.Tables)
                {
                    if (tb.Location.DataLocationTemplateRowStart > frRow)
                        tb.Increment(1);
                    tb.IncrementFooter(frRow, 1);
                }
                // Index frRow is 0-based, so the new row lands right after the template at frRow -
                // 1.
                sView.Rows.Add(frRow, 1);
                sView.CopyRange(frRow - 1, frCol, toRow, toCol, 1, colCount, false);
                for (int r = 0; r < sInfo.Tables[iCurTable].RowsInfo.Cells.Count; r++)
                {
                    // ColIndex is 1-based, hence the -1. Only Pink or Yellow backgrounds carried
                    // over from the template copy are reset; any other colour is kept.
                    if (sView.Cells[frRow, sInfo.Tables[iCurTable].RowsInfo.Cells[r].CellTemplate.ColIndex - 1].BackColor == System.Drawing.Color.Pink ||
                        sView.Cells[frRow, sInfo.Tables[iCurTable].RowsInfo.Cells[r].CellTemplate.ColIndex - 1].BackColor == System.Drawing.Color.Yellow)
                        sView.Cells[frRow, sInfo.Tables[iCurTable].RowsInfo.Cells[r].CellTemplate.ColIndex - 1].ResetBackColor();
                    sView.Cells[frRow, sInfo.Tables[iCurTable].RowsInfo.Cells[r].CellTemplate.ColIndex - 1].ResetNote();

                    // This call takes 1-based row and column numbers, which is why it gets frRow +
                    // 1 and the unadjusted ColIndex.
                    fpSpBindDataCell(sView, frRow + 1, sInfo.Tables[iCurTable].RowsInfo.Cells[r].CellTemplate.ColIndex,
                                                    sInfo.Tables[iCurTable].RowsInfo.Cells[r].Controltype,
                                                    sInfo.Tables[iCurTable].RowsInfo.Cells[r].DefaultValue);
                }

                // Passes the new row's 1-based position within the table. For example, a template
                // start of 10 and a frRow of 12 give 3.
                sInfo.Tables[iCurTable].addNewDefaultRow(frRow - sInfo.Tables[iCurTable].Location.DataLocationTemplateRowStart + 1);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Same doubling copy as InsertTableRows, but the rows are inserted at frRow rather than
        /// toRow, and there is no early return for a zero rowCount. The copies repeat the template
        /// when toRow equals frRow.
        /// </summary>
        public static void InsertTableRowData(SheetView sView, int frRow, int frCol, int toRow, int toCol, int rowCount, int colCount)
        {
            sView.Rows.Add(frRow, rowCount);
            int times = (int)(Math.Floor(Math.Log(rowCount, 2)));
            for (int i = 0; i < times; i++)
            {
                sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, i) - 1), toCol, (int)Math.Pow(2, i), colCount, false);
            }
            sView.CopyRange(frRow - 1, frCol, (int)(toRow + Math.Pow(2, times) - 1), toCol, rowCount - (int)Math.Pow(2, times) + 1, colCount, false);
        }

    }
}

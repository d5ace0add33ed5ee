using System;
using System.Collections.Generic;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// The program's shared state: the taxpayer, the menu and the declaration being worked on,
    /// its period, and the open windows.
    /// </summary>
    public static class WinSettings
    {
        public static string VersionApp = HTKKConfig.VERSION;
        /// <summary>The taxpayer (DATAFILES\&lt;mst&gt;\Header.xml); a field, as it is passed by ref.</summary>
        public static HTKKHeaderInfo HTKKHeaderInfo = new HTKKHeaderInfo();
        public static HTKKCMCTTinChungInfo TTinChung = new HTKKCMCTTinChungInfo();
        /// <summary>
        /// The cell ("column_row", both 1-based numbers) of the declaration's last (header) sheet
        /// where each TTinChung property is shown: INTERFACE_INI\TTinChung.xml, /Root/Item[@Name, @Cell].
        /// </summary>
        public static Dictionary<string, string> DictTTinChung = LoadDictTTinChung();
        /// <summary>The menu XML (Menu.xml) and the menu entry chosen.</summary>
        public static XmlDataDocument xmlDocMenu = new XmlDataDocument();
        public static XmlNode xmlMenuNode;
        public static string MenuID = "";
        public static string KieuKy = "";
        public static HTKKCMCToKhaiInfo ToKhaiInfo = new HTKKCMCToKhaiInfo();
        public static HTKKPeriodInfo TTPeriodInfo = new HTKKPeriodInfo();
        /// <summary>The sheets declared (by sheet name: 1 main, 2 appendix).</summary>
        public static Dictionary<string, int> DicSheet = new Dictionary<string, int>();
        /// <summary>The declaration's business object (menu Class + APP_PREFIX + version digits), its handlers called by name.</summary>
        public static object InstanceClass;
        /// <summary>Supplementary declarations: the earlier filing's KHBS sheet and declaration, and the indicator map.</summary>
        public static HTKKCMCSheetInfo KHBS_LanTruoc = new HTKKCMCSheetInfo();
        public static HTKKCMCToKhaiInfo ToKhaiInfo_BoSungLanTruoc = new HTKKCMCToKhaiInfo();
        public static List<HTKKCMCKHBS> KHBS = new List<HTKKCMCKHBS>();
        public static bool isActionPrint;
        public static bool isReadDataXML;
        public static bool bTimKiem;
        public static string ExportingData = "";
        /// <summary>Message.xml (/Message/Infor[@ID, Msg]).</summary>
        public static XmlDocument XmlMessage = LoadMessages();
        /// <summary>Period user control type names of the search screen by period type (Map.xml LoaiTK; "Y" also for all types).</summary>
        public static Dictionary<string, string> DictMapCotrols = new Dictionary<string, string> { { "Y", "UcKyNam" }, { "M", "UcKyThang" } };
        public static frmHTKKSystems myHTKKSystems;
        public static frmWinToKhai myWinToKhai;

        private static Dictionary<string, string> LoadDictTTinChung()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                string file = HTKKConfig.INTERFACE_INI + "\\TTinChung.xml";
                if (System.IO.File.Exists(file))
                    foreach (XmlNode item in new HTKKCMCXML(file).XDocument.SelectNodes("/Root/Item[@Name and @Cell]"))
                        dic[item.Attributes["Name"].Value] = item.Attributes["Cell"].Value;
            }
            catch (Exception ex)
            {
                HTKKFile.Log("WinSettings", ex);
            }
            return dic;
        }

        private static XmlDocument LoadMessages()
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                if (System.IO.File.Exists(HTKKFile.MESSAGE_FILE))
                    doc.LoadXml(HTKKFile.LoadFile(HTKKFile.MESSAGE_FILE));
            }
            catch (Exception ex)
            {
                HTKKFile.Log("WinSettings", ex);
            }
            return doc;
        }
    }
}

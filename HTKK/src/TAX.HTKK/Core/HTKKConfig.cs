using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// The program's folders and service identity. The program runs in its Project folder; the
    /// data folders sit beside it (..\DataFiles, ..\InterfaceIni ...). Config.xml
    /// (/Root/Version, /Root/AppPrefix) may set the version and the class-name prefix.
    /// </summary>
    public static class HTKKConfig
    {
        public static string APPPATH = Application.StartupPath;
        public static string DATAFILES = "..\\DataFiles";
        public static string INTERFACE_INI = "..\\InterfaceIni";
        public static string INTERFACE_TEMPLATES = "..\\InterfaceTemplates";
        public static string REPORT_TEMPLATES = "..\\ReportTemplates";
        public static string XMLSCHEMA = "..\\XMLSchema";
        public static string HISTORY = "..\\History";
        public static string VERSION = ReadConfig("/Root/Version", "1.0.0");
        /// <summary>Joins a menu's Class attribute and its VersionXML digits into the class name of the declaration's business code.</summary>
        public static string APP_PREFIX = ReadConfig("/Root/AppPrefix", "_");
        public static string MA_DICH_VU = "HTKK";
        public static string TEN_DICH_VU = "HTKK";
        public static string THONG_TIN_NHA_CUNG_CAP = ReadConfig("/Root/ThongTinNhaCungCap", "");

        private static string ReadConfig(string xpath, string defaultValue)
        {
            try
            {
                if (!File.Exists("Config.xml"))
                    return defaultValue;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load("Config.xml");
                XmlNode node = doc.SelectSingleNode(xpath);
                return node == null || node.InnerText.Trim() == "" ? defaultValue : node.InnerText.Trim();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}

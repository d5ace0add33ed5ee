/*
 * Reads code-to-name lists and checks a threshold on one spreadsheet cell. GetDMDynamic and
 * GetDMDynamicByParent load an XML file from the HTKKConfig.INTERFACE_INI folder and map each Item
 * element's Ma attribute to its Ten attribute; the second method keeps only items whose MaCha
 * equals a given parent code. GetDanhMucItem hands its work to WinDoWorkEvent.getItemsDm. Every
 * method logs exceptions and returns a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Security.Cryptography;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;

using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        public static List<HTKKDanhmuc.item> GetDanhMucItem(string nameFunction, bool all = true)
        {
            List<HTKKDanhmuc.item> listReturn = new List<HTKKDanhmuc.item>();
            try
            {
                // Passes null as the second argument. A failure returns null rather than the empty
                // list created above, so callers must handle both.
                listReturn = WinDoWorkEvent.getItemsDm(nameFunction, null);
                return listReturn;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        public static bool CheckNghiaVuNTTNCN(FpSpread winFpSpread)
        {
            try
            {
                bool chkKeKhai = true;
                // The check applies only when the menu id is '37'; for any other menu the method
                // returns true.
                if (WinSettings.MenuID == "37")
                {
                    string SoThue = ConvertHelpers.ConvertToString(GeneralFunctions.GetObjectValue(winFpSpread.Sheets[0], "M_65"));
                    // Cell M_65 of the first sheet decides: a value above 0 and at most 50000
                    // returns false, while 0, negative values and values over 50000 return true.
                    // For example, 30000 gives false and 60000 gives true. Errors also return
                    // true.
                    if ((ConvertHelpers.ConvertToDouble(SoThue) <= 50000) && (ConvertHelpers.ConvertToDouble(SoThue) > 0))
                    {
                        chkKeKhai = false;
                    }
                }
                return chkKeKhai;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return true;
            }
        }
                
        public static Dictionary<string, string> GetDMDynamic(string fileName)
        {
            try
            {
                string pathXML = HTKKConfig.INTERFACE_INI + "\\" + fileName;
                Dictionary<string, string> result = new Dictionary<string, string>();

                XmlDocument myDM = new XmlDocument();
                myDM.XmlResolver = null;
                // A missing file returns null, while a file with no Item elements returns an empty
                // dictionary.
                if (!File.Exists(pathXML))
                    return null;
                myDM.Load(pathXML);
                XmlNodeList nodelist = myDM.GetElementsByTagName("Item");

                string ma = string.Empty;
                string ten = string.Empty;
                foreach (XmlNode node in nodelist)
                {
                    ma = node.Attributes["Ma"].Value;
                    ten = node.Attributes["Ten"].Value;
                    // Every Item needs Ma and Ten attributes, and each Ma must be unique. A
                    // missing attribute or a repeated Ma throws, and the whole call then returns
                    // null rather than a partial result.
                    result.Add(ma, ten);
                }
                return result;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        public static Dictionary<string, string> GetDMDynamicByParent(string parentCode, string fileName)
        {
            try
            {
                string pathXML = HTKKConfig.INTERFACE_INI + "\\" + fileName;
                Dictionary<string, string> result = new Dictionary<string, string>();
                // A null or empty parent code returns an empty dictionary before the file is
                // checked, so this case never returns null.
                if (string.IsNullOrEmpty(parentCode)) return result;
                XmlDocument myDM = new XmlDocument();
                myDM.XmlResolver = null;
                if (!File.Exists(pathXML)) return null;
                myDM.Load(pathXML);
                XmlNodeList nodelist = myDM.GetElementsByTagName("Item");
                string ma = string.Empty;
                string machaDB = string.Empty;
                string ten = string.Empty;
                foreach (XmlNode node in nodelist)
                {
                    machaDB = node.Attributes["MaCha"].Value;
                    // Every Item must carry MaCha, even items under other parents, or the call
                    // fails and returns null. The comparison is exact and case-sensitive.
                    if (machaDB == parentCode)
                    {
                        ma = node.Attributes["Ma"].Value;
                        ten = node.Attributes["Ten"].Value;
                        result.Add(ma, ten);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
    }
}

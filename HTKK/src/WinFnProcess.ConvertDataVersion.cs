/*
 * Migrates saved XML data files in the current taxpayer folder (DATAFILES\mst) from one version
 * suffix in their names to another. Both methods split a '~'-separated list of name parts and
 * search for matching XML files. Each match gets a copy written under the new-version name, with
 * the root Version attribute set to WinSettings.VersionApp, and the original is then moved into
 * the BK subfolder. The GTGT variant can also prepend ten template elements to the second section.
 * A file is skipped if its new-named copy already exists, and any exception ends the whole run and
 * is logged.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class WinFnProcess
    {
        public static void ConverDataVersion(string dataFileName, string versionXmlOld, string versionXml)
        {
            string fileFullname = string.Empty;
            string fileName = string.Empty;
            string fileFullnameNew = string.Empty;
            string fileNameNew = string.Empty;
            string fileNameOld = string.Empty;
            string foldder = string.Empty;
            try
            {
                // For example, "A~B" gives two parts, and each part is searched for separately.
                string[] datafiles = dataFileName.Split('~');
                DirectoryInfo dir = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                // The BK folder must exist before the move at the end of the loop, or
                // Directory.Move throws.
                string targetPathToBakUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(targetPathToBakUp))
                    Directory.CreateDirectory(targetPathToBakUp);

                foreach (string s in datafiles)
                {
                    // Only names that begin with the part followed by an underscore match.
                    foreach (FileInfo f in dir.GetFiles(s + "_*.xml"))
                    {
                        fileName = f.Name;
                        fileFullname = f.FullName;

                        fileNameOld = fileName.Replace(s + "_", "");

                        // Example with part "X", old version "1" and new version "2":
                        // "X_ABC_1.xml" gives fileNameOld "ABC_1.xml" and fileNameNew
                        // "X_ABC_2.xml".
                        fileNameNew = s + "_" + fileNameOld.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        foldder = f.DirectoryName + "\\BK\\" + fileName;

                        // If the name does not end with the old version, the Replace changes
                        // nothing and fileNameNew equals fileName. That file exists, so it is
                        // skipped.
                        if (File.Exists(f.DirectoryName + "\\" + fileNameNew))
                            continue;

                        XmlDocument xmlNew = new XmlDocument();
                        xmlNew.Load(fileFullname);
                        // The Version attribute comes from the application version, not from the
                        // versionXml argument.
                        xmlNew.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                        string targetPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNameNew;
                        using (XmlTextWriter xmlWriter = new XmlTextWriter(targetPath, System.Text.Encoding.UTF8))
                        {
                            xmlWriter.Formatting = System.Xml.Formatting.Indented;
                            xmlNew.Save(xmlWriter);
                        }

                        // The new copy is already written at this point. If BK already holds a
                        // file with this name, the move throws and the catch stops the run.
                        Directory.Move(fileFullname, foldder);
                    }

                }
            }
            catch (Exception ex)
            {
                // The catch wraps both loops, so the first failure skips every remaining file.
                // fileFullname names the file being processed, or is empty if the failure came
                // earlier.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                TAX.HTKK.Utilities.Core.HTKKFile.LogRun(System.Reflection.MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + fileFullname);
            }
        }

        public static void ConverDataVersion02GTGT(string dataFileName, string versionXmlOld, string versionXml)
        {
            string fileFullname = string.Empty;
            string fileName = string.Empty;
            string fileFullnameNew = string.Empty;
            string fileNameNew = string.Empty;
            string fileNameOld = string.Empty;
            string foldder = string.Empty;
            string fileXmlTemplatet = string.Empty;

            try
            {

                string[] datafiles = dataFileName.Split('~');
                DirectoryInfo dir = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string targetPathToBakUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(targetPathToBakUp))
                    Directory.CreateDirectory(targetPathToBakUp);

                // The template path uses the whole dataFileName, so with several '~' parts the
                // tildes stay in the template name.
                fileXmlTemplatet = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileName + "_" + versionXml + ".xml";

                foreach (string s in datafiles)
                {
                    // Here the part may appear anywhere in the name, not only as a prefix.
                    foreach (FileInfo f in dir.GetFiles("*" + s + "*.xml"))
                    {
                        if (f.Name.Contains("KHBS"))
                            continue;
                        fileName = f.Name;
                        fileFullname = f.FullName;

                        fileNameOld = fileName.Replace(s + "_", "");

                        // The version is replaced in the full name, so the prefix is kept as
                        // found.
                        fileNameNew = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        foldder = f.DirectoryName + "\\BK\\" + fileName;

                        if (File.Exists(f.DirectoryName + "\\" + fileNameNew))
                            continue;
                        XmlDocument xmlGTGT = new XmlDocument();
                        // A missing template returns from the whole method without logging,
                        // leaving the remaining files unconverted.
                        if (!File.Exists(fileXmlTemplatet))
                            return;
                        xmlGTGT.Load(fileXmlTemplatet);
                        // lay chi tieu moi them 
                        XmlNodeList nl = xmlGTGT.SelectNodes("/Sections/Section");

                        XmlDocument xmlNew = new XmlDocument();
                        xmlNew.Load(fileFullname);
                        XmlNodeList nl1 = xmlNew.SelectNodes("/Sections/Section");

                        // Item(1) is the second Section element, counting from zero.
                        XmlNode section = (XmlNode)nl1.Item(1);

                        // Only a first child with exactly 15 children is extended. Inserting
                        // template items 9 down to 0, each before the current first child, leaves
                        // them at the front in template order 0 to 9, for 25 children in total.
                        if (section.ChildNodes[0].ChildNodes.Count == 15)
                        {
                            XmlNode node = (XmlNode)(nl.Item(1).ChildNodes[0]);
                            XmlNodeList nlChitieu = node.ChildNodes;

                            for (int i = 9; i >= 0; i--)
                            {
                                XmlNode ChildItem = (XmlNode)nlChitieu.Item(i);
                                // The template nodes belong to a different XmlDocument, so they
                                // must be imported before they can be inserted into xmlNew.
                                section.ChildNodes[0].InsertBefore(xmlNew.ImportNode(ChildItem.Clone(), true), section.ChildNodes[0].FirstChild);
                            }
                        }
                        xmlNew.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                        string targetPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileNameNew;
                        using (XmlTextWriter xmlWriter = new XmlTextWriter(targetPath, System.Text.Encoding.UTF8))
                        {
                            xmlWriter.Formatting = System.Xml.Formatting.Indented;
                            xmlNew.Save(xmlWriter);
                        }

                        Directory.Move(fileFullname, foldder);
                    }

                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + fileFullname);
            }
        }

    }
}

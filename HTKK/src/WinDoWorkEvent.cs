/*
 * Saves the declaration's spreadsheet sheets and builds its XML export, validated against an XSD
 * and signed with a generated key. WinDoWorkExportXML builds the main document from sheet 0, adds
 * namespace declarations and shared header data, then imports each appendix sheet that has data
 * under the PLuc node. It writes the result to a temporary file in the taxpayer's data folder,
 * validates that file and only then saves to the caller's path. Validation errors are collected
 * through a log_valid.txt file: ValidationCallBack writes into it and ValidateXmlAgainstXsd treats
 * its presence as failure. Nearly all state comes from the static WinSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;
using System.Xml.Serialization;
using System.Collections;
using System.IO;
using TAX.HTKK.Utilities.Entity;
using System.Xml;
using System.Reflection;
using System.Xml.Linq;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Business;

using System.Xml.Schema;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {

        /// <summary>
        /// Pairs SheetInfos[j] with spreadsheet sheet j by index and saves only sheets whose name
        /// is a key in WinSettings.DicSheet. An exception stops the loop, so sheets before the
        /// failing one stay saved while the method logs the error and returns false.
        /// </summary>
        public static bool WinDoWorkSave(FpSpread winFpSpread) 
        {
            try
            {
                for (int j = 0; j < WinSettings.ToKhaiInfo.SheetInfos.Count; j++)
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[j] != null)
                    {
                        if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[j].SheetName))
                        {
                            WinDoWorkSheetSave(winFpSpread.Sheets[j], WinSettings.ToKhaiInfo.SheetInfos[j]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return false;
            }

            return true;

        }

        //Export XML
        public static string WinDoWorkExportXML(FpSpread winFpSpread, string fileName)
        {
            // Result code: empty on success, "0279" when schema validation fails, "0281" when any
            // exception escapes the main try block.
            string flag = "";
            try
            {
                
                string soruceFileName = "";
                // ExportingData is cleared on every call because the large-table branch below
                // splices whatever it holds into the saved text.
                WinSettings.ExportingData = "";

                if (WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" || WinSettings.MenuID == "H5" || WinSettings.MenuID == "O7" || WinSettings.MenuID == "P5")
                {
                    // For these menus, reads the text of row 1 of the first sheet into soLanTT, at
                    // the column index that ColumnLettersToIndex returns for "T" minus one.
                    soLanTT = winFpSpread.Sheets[0].Cells[1, HTKKFile.ColumnLettersToIndex("T") - 1].Text;
                }
                
                XmlDocument xmlExportDocument = WinDoWorkGetExportSheetXML(winFpSpread.Sheets[0], WinSettings.ToKhaiInfo.SheetInfos[0]);

                XmlNode headerNode;
                XmlAttribute xmlAttribute;

                // The root is TKhai for menu M4 and HSoThueDTu otherwise. The xmlns attributes
                // added here do not change the namespace of nodes already in the document, so the
                // unprefixed XPath lookups below still match. The saved file carries the
                // declarations, which puts its elements in the namespace the XSD check uses.
                if (WinSettings.MenuID == "M4")
                {
                    headerNode = xmlExportDocument.SelectSingleNode("TKhai");
                    xmlAttribute = xmlExportDocument.CreateAttribute("xmlns:xsi");
                    xmlAttribute.Value = "http://www.w3.org/2001/XMLSchema-instance";
                    headerNode.Attributes.SetNamedItem(xmlAttribute);
                    xmlAttribute = xmlExportDocument.CreateAttribute("xmlns");
                    xmlAttribute.Value = "http://kekhaithue.gdt.gov.vn/TKhaiThue";
                    headerNode.Attributes.SetNamedItem(xmlAttribute);
                    xmlAttribute = xmlExportDocument.CreateAttribute("xmlns:n2");
                    xmlAttribute.Value = "http://www.altova.com/samplexml/other-namespace";
                    headerNode.Attributes.SetNamedItem(xmlAttribute);
                    xmlAttribute = xmlExportDocument.CreateAttribute("xmlns:ds");
                    xmlAttribute.Value = "http://www.w3.org/2000/09/xmldsig#";
                    headerNode.Attributes.SetNamedItem(xmlAttribute);
                }
                else
                {
                    headerNode = xmlExportDocument.SelectSingleNode("HSoThueDTu");
                    xmlAttribute = xmlExportDocument.CreateAttribute("xmlns:xsi");
                    xmlAttribute.Value = "http://www.w3.org/2001/XMLSchema-instance";
                    headerNode.Attributes.SetNamedItem(xmlAttribute);
                    xmlAttribute = xmlExportDocument.CreateAttribute("xmlns");
                    xmlAttribute.Value = "http://kekhaithue.gdt.gov.vn/TKhaiThue";
                    headerNode.Attributes.SetNamedItem(xmlAttribute);                    
                }

                // With no agent tax code, empty mstDLyThue and ngayKyHDDLyThue are marked
                // xsi:nil="true". The whole DLyThue node is then removed except for menus M6, O8,
                // B2 and O9, which keep it with those nil markers.
                if (HTKKFormater.isNullString(WinSettings.HTKKHeaderInfo.mstDLyThue))
                {
                    //Find DLyThue -> find empty -> remove
                    if (WinSettings.MenuID != "M4")
                    {
                        XmlNode DLyThueNode = xmlExportDocument.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/DLyThue").ParentNode;
                        XmlNode DLyThueNodeCon = DLyThueNode.SelectSingleNode("DLyThue");

                        if (DLyThueNodeCon != null)
                        {
                            XmlNode DLyThueChild = DLyThueNodeCon.SelectSingleNode("mstDLyThue");
                            XmlAttribute att = DLyThueChild.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil",
                                        "http://www.w3.org/2001/XMLSchema-instance") as XmlAttribute;
                            att.Value = "true";

                            if (DLyThueChild.InnerText == "")
                            {
                                DLyThueChild.Attributes.SetNamedItem(att);
                            }

                            DLyThueChild = DLyThueNodeCon.SelectSingleNode("ngayKyHDDLyThue");
                            // A new attribute is created for the second element because an
                            // XmlAttribute can be attached to only one element.
                            att = DLyThueChild.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil",
                                        "http://www.w3.org/2001/XMLSchema-instance") as XmlAttribute;
                            att.Value = "true";
                            if (DLyThueChild.InnerText == "")
                            {
                                DLyThueChild.Attributes.SetNamedItem(att);
                            }
                        }

                        if (DLyThueNodeCon != null && (WinSettings.MenuID != "M6" && WinSettings.MenuID != "O8" && WinSettings.MenuID != "B2" && WinSettings.MenuID != "O9"))
                            DLyThueNode.RemoveChild(DLyThueNodeCon);
                    }
                }

                // Captured before the header helpers run. It is the root element that ExportXML
                // processes for sheet 0.
                XmlNode processNode = xmlExportDocument.DocumentElement;
                if (WinSettings.MenuID == "M4")
                {
                    xmlExportTTinChungHDDT(xmlExportDocument);
                }
                else
                {
                    xmlExportTTinChung(xmlExportDocument);
                }
                ExportHeaderXML(xmlExportDocument, 0);
                ExportXML(processNode, 0);
                XmlNode PLCNode = null;
                // PLuc is the container for the appendix sheets, and its path depends on which
                // root the document has.
                if(WinSettings.MenuID == "M4")
                {
                    PLCNode = xmlExportDocument.SelectSingleNode("TKhai/DLTKhai/PLuc");
                }
                else
                {
                    PLCNode = xmlExportDocument.SelectSingleNode("HSoThueDTu/HSoKhaiThue/PLuc");
                }
                XmlDocument subXmlDocument;
                XmlElement subProcessNode;
                XmlNode subNode;
                // Starts at 1 because sheet 0 is already the main document.
                for (int i = 1; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    // Forces the has-data flag on for sheet 2 under menu 99 and on for every sheet
                    // under Q5 and Q6, so those sheets are never skipped below.
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] != null && ((WinSettings.MenuID == "99" && i == 2))) WinSettings.ToKhaiInfo.SheetInfos[i].CoDuLieu = true;
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] != null && (
                                        (WinSettings.MenuID == "Q6") ||
                                        (WinSettings.MenuID == "Q5")))
                        WinSettings.ToKhaiInfo.SheetInfos[i].CoDuLieu = true;


                    // && binds tighter than ||, so a sheet is skipped when it is null, or when all
                    // three hold: its data flag is not true, the menu's ParentID is not "101_6",
                    // and TTinChung.loaiTKhai is not "B".
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] == null || WinSettings.ToKhaiInfo.SheetInfos[i]
                                .CoDuLieu != true && ((WinSettings.xmlMenuNode.Attributes["ParentID"] == null ? "" : WinSettings.xmlMenuNode.Attributes["ParentID"].Value) != "101_6" && WinSettings.TTinChung.loaiTKhai != "B"))                        
                        continue;

                    if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName))
                        if (WinSettings.ToKhaiInfo.SheetInfos[i].SheetName != "Header")
                        {
                            subXmlDocument = WinDoWorkGetExportSheetXML(winFpSpread.Sheets[i], WinSettings.ToKhaiInfo.SheetInfos[i]);
                            // Tao giá trị cho Block thông tin chung của tờ khai bổ sung
                            if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai == "B" 
                                && (i == WinSettings.ToKhaiInfo.SheetInfos.Count-1 || i == WinSettings.ToKhaiInfo.SheetInfos.Count - 2))
                            {
                                xmlExportTTinChungKHBS(subXmlDocument);
                            }

                            HTKKFile.LogRun("ExportXML", "WinDoWorkGetExportSheetXML");
                            subProcessNode = subXmlDocument.DocumentElement;
                            ExportXML(subProcessNode, i);

                            // Menu N8 sheet 8 additionally gets its table exported through
                            // ExportTableF7XML before being imported.
                            if (WinSettings.MenuID.Equals("N8") && i == 8)
                            {
                                ExportTableF7XML(winFpSpread, subProcessNode, 8);
                            }
                            // The menu check is a substring test on the comma-separated list. For
                            // those menus the KHBS sheet goes first under PLuc, and every other
                            // sheet is appended in sheet order.
                            if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && ("30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2").Contains(WinSettings.MenuID)
                                && WinSettings.ToKhaiInfo.SheetInfos[i].SheetName == "KHBS")
                            {
                                // ImportNode copies the node into the main document's context,
                                // which it needs because a node cannot be inserted into a
                                // different XmlDocument.
                                PLCNode.InsertBefore(PLCNode.OwnerDocument.ImportNode(subProcessNode, true), PLCNode.FirstChild);
                            }
                            else
                            {
                                subNode = xmlExportDocument.ImportNode(subProcessNode, true);
                                HTKKFile.LogRun("ExportXML", "ImportNode " + i.ToString());
                                PLCNode.AppendChild(subNode);
                                HTKKFile.LogRun("ExportXML", "AppendChild " + i.ToString());
                            }
                            
                        }
                }
                // An appendix container left with no children is dropped, so the output never
                // carries an empty PLuc element.
                if (PLCNode != null)
                {
                    if (!PLCNode.HasChildNodes)
                    {
                        PLCNode.ParentNode.RemoveChild(PLCNode);
                    }
                }

                // The temporary copy lives in DATAFILES\<mst>, the same folder where
                // ValidateXmlAgainstXsd expects log_valid.txt.
                string tmpFilename = "tmpExport.xml";
                string fileFolder = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string tmpFilePath = fileFolder + "\\" + tmpFilename;
                // Xóa file lỗi (nếu có)
                string logValidXSdPath = fileFolder + "\\" + "log_valid.txt";
                if (System.IO.File.Exists(logValidXSdPath))
                {
                    HTKKFile.DeleteFile(logValidXSdPath);
                }
                // The temporary file is validated before any key is added, and only a passing
                // document is saved to fileName.
                xmlExportDocument.Save(tmpFilePath);
                HTKKFile.LogRun("ExportXML", "Save");

                // With no XSD name configured, validation is skipped and the export counts as
                // valid. Otherwise the temporary file must pass.
                if (string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName)
                    ||
                    (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) & ValidateXmlAgainstXsd(tmpFilePath, WinSettings.ToKhaiInfo.XsdFileName)))
                {
                    HTKKFile.LogRun("ExportXML", "ValidateXmlAgainstXsd");
                    try
                    {
                        // For menu 33 with more than 200000 rows in the first table of sheet 1,
                        // key generation is skipped.
                        if (WinSettings.MenuID == "33" &&
                        WinSettings.ToKhaiInfo.SheetInfos.Count > 1 && WinSettings.ToKhaiInfo.SheetInfos[1] != null &&
                        WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 200000)
                        {
                        }
                        else
                        {
                            XmlNode valueNode = xmlExportDocument.SelectSingleNode("/HSoThueDTu/HSoKhaiThue");
                            if (valueNode != null)
                            {
                                // The key is computed over a standalone copy of HSoKhaiThue with
                                // TTinDVu removed, so the hashed content excludes the node the key
                                // is then written into.
                                XmlDocument HSoTKhai = new XmlDocument();
                                HSoTKhai.LoadXml(valueNode.OuterXml);
                                XmlNode NodeTTinDVu = HSoTKhai.SelectSingleNode("/HSoKhaiThue/TTinChung/TTinDVu");
                                if (NodeTTinDVu != null)
                                {
                                    NodeTTinDVu.ParentNode.RemoveChild(NodeTTinDVu);
                                }
                                // An empty or null key leaves ttinNhaCCapDVu as it was.
                                string Key = HashGenerator.GenerateKey(HSoTKhai.InnerXml, "HASH_KEY_PLACEHOLDER");
                                if (!string.IsNullOrEmpty(Key))
                                {
                                    xmlExportDocument.SelectSingleNode("/HSoThueDTu/HSoKhaiThue/TTinChung/TTinDVu/ttinNhaCCapDVu").InnerText = Key;
                                }
                            }
                            HTKKFile.LogRun("ExportXML", "Process EnCrypt");
                        }
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                    }

                    xmlExportDocument.Save(fileName);

                    // Q5 and Q6 supplementary declarations get their money-unit name and code
                    // rewritten in the saved file, using sheet index 1 and the given path keys.
                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && "Q5,Q6".Contains(WinSettings.MenuID))
                        GeneralFunctions.ExportXmlKHBSSuaDonViTien(fileName, winFpSpread, WinSettings.ToKhaiInfo, 1, "path_ten_don_vi_tien_khbs", "path_ma_don_vi_tien_khbs");
                    HTKKFile.LogRun("ExportXML", "Save Encrypt");
                }
                else
                {
                    // When validation fails for menu 33 with over 200000 rows, the text is rebuilt
                    // rather than reported. Everything through the first <PLuc_05_1_BK_QTT>
                    // opening tag is kept, then ExportingData, then everything after the last such
                    // opening tag.
                    if (WinSettings.MenuID == "33" &&
                        WinSettings.ToKhaiInfo.SheetInfos.Count > 1 && WinSettings.ToKhaiInfo.SheetInfos[1] != null &&
                        WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 200000)
                    {
                        string oldText = System.IO.File.ReadAllText(tmpFilePath);
                        // Example: with one opening tag, the header ends just after that tag plus
                        // a newline and the footer starts right after the same tag, so
                        // ExportingData is inserted directly inside it. If the tag is absent,
                        // IndexOf returns -1 and the lengths shift accordingly.
                        string oldTextHeader = oldText.Substring(0, oldText.IndexOf("<PLuc_05_1_BK_QTT>") + "<PLuc_05_1_BK_QTT>".Length) + Environment.NewLine;
                        string oldTextFooter = oldText.Substring(oldText.LastIndexOf("<PLuc_05_1_BK_QTT>") + "<PLuc_05_1_BK_QTT>".Length);

                        StringBuilder tmp = new StringBuilder();
                        tmp.Append(oldTextHeader);
                        tmp.Append(WinSettings.ExportingData);
                        tmp.Append(oldTextFooter);
                        System.IO.File.WriteAllText(tmpFilePath, tmp.ToString(), System.Text.Encoding.UTF8);

                        // The spliced text is validated again from the temporary file, and the
                        // final file is written only if it passes.
                        if (string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName)
                        ||
                        (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) & ValidateXmlAgainstXsd(tmpFilePath, WinSettings.ToKhaiInfo.XsdFileName)))
                        {
                            System.IO.File.WriteAllText(fileName, tmp.ToString(), System.Text.Encoding.UTF8);
                        }
                        else
                        {
                            flag = "0279";
                        }
                    }
                    else
                    {
                        flag = "0279";
                    }
                }

            }
            catch (Exception ex)
            {
                flag = "0281";
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            return flag;
        }
        
        /// <summary>
        /// Lazy iterator: the file opens when enumeration starts and the using block closes it when
        /// enumeration finishes or the enumerator is disposed. It yields each item child of the
        /// root items element, with names qualified by ns.
        /// </summary>
        public static IEnumerable<XElement> StreamItem(string uri)
        {

            using (TextReader reader = File.OpenText(uri))
            {
                string xmlNs = "xmlns: msprop = \"urn:schemas-microsoft-com:xml-msprop\"";
                XNamespace ns = xmlNs;
                XDocument document = XDocument.Load(reader);

                var items =
                    from item in document.Element(ns + "items").Elements(ns + "item")
                    select item;

                foreach (XElement element in items)
                    yield return element;
            }
        }
        
        /// <summary>
        /// Failure is signalled through DATAFILES\&lt;mst&gt;\log_valid.txt. The method deletes the
        /// file first, runs validation, and returns true only if no callback recreated it. A
        /// missing XSD file or any exception writes a message there and returns false.
        /// </summary>
        public static bool ValidateXmlAgainstXsd(String xmlPath, String xsdPath)
        {
            string fileName = "log_valid.txt";
            String fail = "";
            
            try
            {
                fail = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                if (File.Exists(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\log_valid.txt"))
                {
                    File.Delete(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\log_valid.txt");
                }
                if (!File.Exists(xsdPath))
                {
                    HTKKFile.saveFile(fail, fileName, "Chưa có file XSD");
                    return false;
                }

                XmlReaderSettings settings = new XmlReaderSettings();
                // Schema validation applies only to elements in this target namespace, which is
                // why the export adds it as the default xmlns.
                settings.Schemas.Add("http://kekhaithue.gdt.gov.vn/TKhaiThue", xsdPath);
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessInlineSchema;
                // Warnings are reported too. Because the callback logs them to the same file, a
                // warning alone makes validation return false.
                settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

                // Reading every node to the end is what drives validation and fires
                // ValidationCallBack for each problem found.
                XmlReader reader = XmlReader.Create(xmlPath, settings);
                while (reader.Read()) ;
                reader.Close();

                fail = fail + "\\" + fileName;
                if (File.Exists(fail))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                fail = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                HTKKFile.saveFile(fail, fileName, ex.Message);
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
            return false;
        }

        /// <summary>
        /// Both severities pass the message to HTKKFile.saveFile with the same folder and file
        /// name. ValidateXmlAgainstXsd then checks whether that file exists, so a warning and an
        /// error have the same effect.
        /// </summary>
        static void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            string fileName = "log_valid.txt";
            string fail = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
            if (args.Severity == XmlSeverityType.Warning)
                HTKKFile.saveFile(fail, fileName, args.Message);
            else
                HTKKFile.saveFile(fail, fileName, args.Message);
        }
    }
}

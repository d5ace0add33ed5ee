/*
 * Loads a tax-form XML file into the in-memory sheets held by WinSettings and hands start and
 * finish steps to form-specific methods found by reflection. WinDoWorkImportFormXml strips known
 * namespace declarations, checks the file's tax code, form code and declaration period against
 * WinSettings, fills the first sheet, then rebuilds each appendix sheet whose template root name
 * matches an appendix element of the file. Each failed check resumes the spread's layout, shows a
 * coded message and returns false, and any exception is logged and also gives false.
 * StartImportXML, FinishImportXML and FinishImportExcel find a method by name, fill its arguments
 * by parameter name from WinSettings and invoke it on WinSettings.InstanceClass.
 */
#pragma warning disable 1591

namespace HTKK
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Web;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;
    using System.Xml.Serialization;
    using TAX.HTKK.Utilities.Core;
    using Utilities = TAX.HTKK.Utilities;

    public partial class WinDoWorkEvent
    {
        #region ImportForm
        /// <summary>
        /// Needs WinSettings.MenuID, TTinChung, TTPeriodInfo, ToKhaiInfo (with SheetInfos[0] set),
        /// xmlMenuNode and DicSheet to be filled before the call. Returns true only after the main
        /// sheet and all matched appendix sheets are loaded. It replaces every SheetInfos entry
        /// from index 1 up and changes DicSheet, so a false result after that point leaves those
        /// appendix sheets partly rebuilt.
        /// </summary>
        public static bool WinDoWorkImportFormXml(FarPoint.Win.Spread.FpSpread winFpSpread, string fileName)
        {
            // Every XPath lookup below calls InnerText on its result without a null check, so a
            // file missing an expected element raises NullReferenceException, and the catch turns
            // that into a logged false.
            try
            {
                // An empty or null fileName gives an empty string, which LoadXml rejects, so the
                // method ends in the catch and returns false.
                string xmlString = string.IsNullOrEmpty(fileName) ? "" : HTKKFile.LoadFile(fileName);
                // SelectSingleNode without a namespace manager matches only elements in no
                // namespace, so the default namespace and the xsi declaration are cut out of the
                // text before parsing to let the plain XPath paths below match.
                if (xmlString.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"") != -1)
                    xmlString = xmlString.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", "");

                if (xmlString.IndexOf("xmlns=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\"") != -1)
                    xmlString = xmlString.Replace("xmlns=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\"", "");

                // Once the xsi declaration is gone, any remaining xsi:nil attribute has an
                // undeclared prefix and LoadXml would throw, so these attributes are removed after
                // the declaration is.
                if (xmlString.IndexOf("xsi:nil=\"true\"") != -1)
                    xmlString = xmlString.Replace("xsi:nil=\"true\"", "");

                // M4 files have a different root (TKhai) and carry two more namespace
                // declarations, which are stripped only for this menu.
                if (WinSettings.MenuID == "M4")
                {
                    if (xmlString.IndexOf("xmlns:n2=\"http://www.altova.com/samplexml/other-namespace\"") != -1)
                        xmlString = xmlString.Replace("xmlns:n2=\"http://www.altova.com/samplexml/other-namespace\"", "");

                    if (xmlString.IndexOf("xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"") != -1)
                        xmlString = xmlString.Replace("xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"", "");
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, external resources such as a DTD referenced by the file are
                // not fetched while parsing.
                doc.XmlResolver = null;
                doc.LoadXml(xmlString);

                // 1.2 Kiểm tra hoạt động liên tục
                if (WinSettings.MenuID == "78")
                {
                    // The file's flag is turned into the same two-letter code the period info
                    // holds: true gives "LT", false gives "KL", and any mismatch stops the import.
                    bool doanhNghiepHoatDongLienTuc = ConvertHelpers.ConvertToBool(doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/hoatDongLienTuc").InnerText.Trim());
                    string doanhNghiepHoatDongLienTuc_ = "";
                    if (doanhNghiepHoatDongLienTuc)
                        doanhNghiepHoatDongLienTuc_ = "LT";
                    else
                        doanhNghiepHoatDongLienTuc_ = "KL";
                    if (! WinSettings.TTPeriodInfo.DoanhNghiepHoatDongLienTuc.Equals(doanhNghiepHoatDongLienTuc_))
                    {
                        // Each rejection path follows the same order: resume the spread's layout,
                        // show a modal message by its code, then return false; the success path
                        // does not call ResumeLayout here.
                        winFpSpread.ResumeLayout();
                        Utilities.Control.frmMessage msg = new Utilities.Control.frmMessage("0278", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        return false;
                    }
                }

                // 2.1 Kiểm tra mã số thuế
                XmlNode nodeMaSoThue = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/mst");
                // For B2, O9, M6 and O8 the tax code sits directly under TTinTKhaiThue rather than
                // under NNT, so that path is tried when the first one finds nothing.
                if (nodeMaSoThue == null && (WinSettings.MenuID == "B2" || WinSettings.MenuID == "O9" || WinSettings.MenuID == "M6" || WinSettings.MenuID == "O8"))
                {
                    nodeMaSoThue = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/mst");
                }
                if (nodeMaSoThue == null && WinSettings.MenuID == "M4")
                {
                    // M4 files use their own layout rooted at TKhai, so only this path can find
                    // the tax code for that menu.
                    nodeMaSoThue = doc.SelectSingleNode("TKhai/DLTKhai/TTChung/MST");
                }
                // Hyphens are removed before comparing, so a file value "12-34" matches a stored
                // "1234". If no path found the node for this menu, the InnerText call throws and
                // the import fails through the catch.
                if (nodeMaSoThue.InnerText.Trim().Replace("-", "") != WinSettings.TTinChung.mst)
                {
                    winFpSpread.ResumeLayout();
                    Utilities.Control.frmMessage msg = new Utilities.Control.frmMessage("0437", "3", "3", "Thông báo");
                    msg.ShowDialog();
                    return false;
                }
                // 2.1 Kiểm tra Mẫu số biểu
                XmlNode nodeMauSoBieu = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/maTKhai");
                // Same fallback as for the tax code: B2, O9, M6 and O8 keep maTKhai directly under
                // TTinTKhaiThue.
                if (nodeMauSoBieu == null && (WinSettings.MenuID == "B2" || WinSettings.MenuID == "O9" || WinSettings.MenuID == "M6" || WinSettings.MenuID == "O8"))
                    nodeMauSoBieu = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/maTKhai");
                if (nodeMauSoBieu == null && WinSettings.MenuID == "M4")
                    nodeMauSoBieu = doc.SelectSingleNode("TKhai/DLTKhai/TTChung/MSo");

                // For menu 68 with a quarterly period the form code must be exactly "102" instead
                // of the value in TTinChung; every other menu except M4 is compared against
                // TTinChung.maTKhai.
                if (WinSettings.MenuID == "68" && WinSettings.TTPeriodInfo.KieuKy == "Q")
                {
                    if (nodeMauSoBieu.InnerText.Trim() != "102")
                    {
                        winFpSpread.ResumeLayout();
                        Utilities.Control.frmMessage msg = new Utilities.Control.frmMessage("0350", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        return false;
                    }
                }
                else if (WinSettings.MenuID == "M4")
                {
                    // M4 accepts only this fixed form code string.
                    if (nodeMauSoBieu.InnerText.Trim() != "03/DL-HĐĐT")
                    {
                        winFpSpread.ResumeLayout();
                        Utilities.Control.frmMessage msg = new Utilities.Control.frmMessage("0539", "3", "3", "Thông báo");
                        msg.ShowDialog();
                        return false;
                    }
                }
                else if (nodeMauSoBieu.InnerText.Trim() != WinSettings.TTinChung.maTKhai)
                {
                    winFpSpread.ResumeLayout();
                    Utilities.Control.frmMessage msg = new Utilities.Control.frmMessage("0350", "3", "3", "Thông báo");
                    msg.ShowDialog();
                    return false;
                }

                // 2.2 Kiểm tra kỳ tờ khai
                if ("66;67;09;10;60;61;G2;".IndexOf(WinSettings.MenuID) == -1)  // Không phải là tờ khai điều chỉnh
                {
                    // These five menus use a different XML layout and have no KyKKhaiThue path, so
                    // they also skip the period comparison.
                    if (WinSettings.MenuID != "B2" && WinSettings.MenuID != "O9" && WinSettings.MenuID != "M4" && WinSettings.MenuID != "M6" && WinSettings.MenuID != "O8")
                    {
                        // All seven period elements must exist, or the InnerText call throws and
                        // the import returns false through the catch.
                        string kieuKy = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText.Trim();
                        string kyKKhai = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhai").InnerText.Trim();
                        string kyKKhaiTuNgay = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuNgay").InnerText.Trim();
                        string kyKKhaiDenNgay = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenNgay").InnerText.Trim();
                        string kyKKhaiTuThang = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuThang").InnerText.Trim();
                        string kyKKhaiDenThang = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenThang").InnerText.Trim();
                        string loaiTKhai = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/loaiTKhai").InnerText.Trim();
                        // Quyết toán thuế TNCN
                        if ((WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" || WinSettings.MenuID == "H5" || WinSettings.MenuID == "O7" || WinSettings.MenuID == "P5") && loaiTKhai == "B")
                        {
                            // For these five menus a file of type "B" is treated as "T" before the
                            // type comparison further down.
                            loaiTKhai = "T";
                        }

                        // 04/KK-TNCN Hàng tháng
                        // 04/KK-TNCN Đột xuất
                        if (WinSettings.MenuID == "G7" && kieuKy == "D")
                        {
                            // G7 files with kieuKy "D" become "D_D", which sends them into the
                            // empty branch below that skips all period checks.
                            kieuKy = "D_D";
                        }

                        if (WinSettings.MenuID == "G3")
                        {
                            // G3 files use "DK" and "LD" where the settings hold "M" and "D", so
                            // the file value is renamed before comparing; G3 is also left out of
                            // the kieuKy and date comparison below.
                            if (kieuKy == "DK") kieuKy = "M";
                            if (kieuKy == "LD") kieuKy = "D";
                        }
                        if (WinSettings.MenuID == "N2" || WinSettings.MenuID == "N6")
                        {
                            // For N2 and N6 the file's kyKKhai is overwritten with the stored
                            // value, so the kyKKhai check further down always passes for them.
                            if (kieuKy == "M") kieuKy = "D";
                            kyKKhai = WinSettings.TTinChung.kyKKhai;
                        }
                        // The outer check already excluded 66, 67, 09, 10, 60, 61 and G2, so only
                        // G7 with kieuKy "D_D" reaches this empty branch, which performs no period
                        // check.
                        if (WinSettings.MenuID == "66" || WinSettings.MenuID == "67" || WinSettings.MenuID == "09" ||
                            WinSettings.MenuID == "10" || WinSettings.MenuID == "60" || WinSettings.MenuID == "61" || WinSettings.MenuID == "G2" || (WinSettings.MenuID == "G7" && kieuKy == "D_D"))	// Tham chieu cung ky
                        {
                            // Check noi tham chieu
                        }
                        else
                        {
                            // Rejects in two cases. First, for menus other than 29, 10, G3, 35 and
                            // Q4, when kieuKy or any of the four from/to day and month values
                            // differs, where a stored kieuKy of "D_D" is expected as "Y" in the
                            // file. Second, for menus outside the long list and other than 95,
                            // when the file's loaiTKhai differs from the period's LoaiToKhai.
                            if ((WinSettings.MenuID != "29" && WinSettings.MenuID != "10" &&
                                WinSettings.MenuID != "G3" && WinSettings.MenuID != "35" && WinSettings.MenuID != "Q4" &&
                                (kieuKy != (WinSettings.TTinChung.kieuKy.Equals("D_D") ? "Y" : WinSettings.TTinChung.kieuKy) || 
                                kyKKhaiTuNgay != WinSettings.TTinChung.kyKKhaiTuNgay || 
                                kyKKhaiDenNgay != WinSettings.TTinChung.kyKKhaiDenNgay || 
                                kyKKhaiTuThang != WinSettings.TTinChung.kyKKhaiTuThang || 
                                kyKKhaiDenThang != WinSettings.TTinChung.kyKKhaiDenThang)) || 
                                ("78;A1;A3;53;19,22;64;65;66;67;68;18;27;91;07;13;09;10;14;60;61;62;17;G2;".IndexOf(WinSettings.MenuID) == -1 && loaiTKhai != WinSettings.TTPeriodInfo.LoaiToKhai && !WinSettings.MenuID.Equals("95")))
                            {
                                winFpSpread.ResumeLayout();
                                Utilities.Control.frmMessage msg = new Utilities.Control.frmMessage("0437", "3", "3", "Thông báo");
                                msg.ShowDialog();
                                return false;
                            }
                            if (WinSettings.MenuID == "30" && WinSettings.TTinChung.kieuKy == "Q")
                            {
                                // 09/BK-QTT-TNCN theo quý, nếu hóa đơn ngày ở quý 1 thì ngày kỳ kê khai nhận được là từ 01/01 -> 28/02!= 01/11. Do đó bỏ qua kiểm tra ngày kỳ kê khai
                            }
                            else
                            {
                                // A4, 99 and H6 skip the kyKKhai comparison; all other menus
                                // reaching here must match it exactly.
                                if (WinSettings.MenuID == "A4" || WinSettings.MenuID == "99" || WinSettings.MenuID == "H6")
                                {
                                    // Cho phep mo to khao 01/KK-TNCN bao gom PLucI va PLucII
                                }
                                else
                                {
                                    // kyKKhai is compared as a plain trimmed string with no format
                                    // conversion.
                                    if (kyKKhai != WinSettings.TTinChung.kyKKhai)
                                    {
                                        winFpSpread.ResumeLayout();
                                        Utilities.Control.frmMessage msg = new Utilities.Control.frmMessage("0437", "3", "3", "Thông báo");
                                        msg.ShowDialog();
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }

                #region Xu ly file xml
                XmlNode root = doc.DocumentElement;
                // Index 0 selects the hook named "StartImportXML_0", which gets the whole document
                // root before any sheet is filled; if no such method exists nothing happens.
                StartImportXML(root, 0);
                //Import data từ XML vào dataset theo từng ô của toKhai tương ứng nếu tồn tại
                if (WinSettings.MenuID == "M4")
                {
                    // The main sheet is always SheetInfos[0] and receives the whole document
                    // starting at the root element, TKhai for M4 or HSoThueDTu otherwise, with raw
                    // mode off.
                    ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[0], doc.SelectSingleNode("TKhai"), false);
                }
                else
                {
                    ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[0], doc.SelectSingleNode("HSoThueDTu"), false);
                }
                // Called in the same order as for every appendix sheet below: node data first,
                // then selected cells, then parent cells, after which the sheet is flagged as
                // read.
                ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[0]);
                ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[0]);
                WinSettings.ToKhaiInfo.SheetInfos[0].IsReadDataFile = true;  
                
                //Kiem tra shett phu luc
                XmlNode nodePhuLuc = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/PLuc");
                XmlNodeList nodePLuc = null;
                // Appendix elements are taken only when PLuc exists and has children; otherwise
                // nodePLuc stays null and the appendix block is not entered.
                if (nodePhuLuc != null && nodePhuLuc.HasChildNodes) nodePLuc = nodePhuLuc.ChildNodes;

                //Tinh, clear cac sheet khong su dung
                for (int i = 1; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    //Neu sheetInfo != null sheet duoc add vao trong doan ma duoi trong vong lap, va no bi trung, add vao sheet phu luc -> remove key
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] != null)
                        if(WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName))
                            WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName);

                    WinSettings.ToKhaiInfo.SheetInfos[i] = null;
                }

                //Doc file xml cua cac sheet phu luc                
                if (nodePLuc != null && nodePLuc.Count > 0)
                {
                    XmlNodeList sheets = null;
                    // A fresh copy of the menu node is parsed so the Sheet elements can be listed
                    // with GetElementsByTagName; the sheets list is later indexed by each entry's
                    // stt to read SheetName.
                    XmlDocument xmlSheet = new XmlDocument();
                    xmlSheet.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                    sheets = xmlSheet.GetElementsByTagName("Sheet");
                    List<Utilities.Core.HTKKSheetInMenu> sheetInfosComparision = getAllSheetInMenu(sheets);

                    if (nodePLuc.Count > 0)
                    {
                        // Each appendix element of the file is tried against every candidate
                        // sheet; a candidate is filled only when the root name of its template
                        // file equals the element name. The loop does not stop after a match.
                        for (int j = 0; j < nodePLuc.Count; j++)
                        {
                            XmlNode currentNode = nodePLuc[j];
                            string currentName = currentNode.Name;

                            // Starts at 1, so the first entry of the candidate list is never
                            // matched against an appendix element.
                            for (int i = 1; i < sheetInfosComparision.Count; i++)
                            {
                                // outPutFile starts empty for every candidate and is set by the B
                                // block and/or the C block; if neither sets it, the candidate is
                                // skipped further down.
                                string outPutFile = "";
                                string phuLucName = "";
                                bool processXMLTho = false;

                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                                {
                                    // Contains on a comma list is a substring test on the whole
                                    // string, not an exact match against one entry.
                                    if ("30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(WinSettings.MenuID))
                                    {
                                        // For these menus candidate i reads the template of entry
                                        // i - 1. For example, InterfaceTemplateXml "T/", dataFile
                                        // "PL1" and VersionXML "2.0.1" give "T/PL1_xml_201.xml".
                                        // For i = 1 the template name comes from
                                        // GetFileNameKHBSTheoThongTu.
                                        if (i > 1)
                                            outPutFile = string.Format("{0}{1}_xml_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, sheetInfosComparision[i - 1].dataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                                        else
                                            outPutFile = GetFileNameKHBSTheoThongTu(WinSettings.ToKhaiInfo.InterfaceTemplateXml);

                                        // Raw processing of the appendix node is turned on only
                                        // when KieuKHBS is "2"; the same flag is passed to
                                        // ProcessXMLNode for the matched sheet.
                                        processXMLTho = WinSettings.ToKhaiInfo.KieuKHBS == "2";
                                    }
                                    else if (WinSettings.MenuID == "N7")
                                    {
                                        // For N7 the last candidate is skipped and every other one
                                        // uses its own dataFile template.
                                        if (i == sheetInfosComparision.Count - 1)
                                            // Không xử lý file XML PLI, PLII (bao gồm phụ lục I, phụ lục II resources XML SYNEVEL)
                                            continue;
                                        else
                                            outPutFile = string.Format("{0}{1}_xml_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, sheetInfosComparision[i].dataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                                    }
                                    else
                                    {
                                        // KieuKHBS "3" processes every candidate, any other
                                        // non-empty value processes only the last candidate, and
                                        // an empty value lets all candidates through to the naming
                                        // below.
                                        if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                                        {
                                            //Không xử lý file XML 01/KHBS, 01-1/KHBS, 04/KHBS (bao gồm phụ lục KHBS resources XML SYNEVEL)
                                        }
                                        else if (WinSettings.ToKhaiInfo.KieuKHBS != "")
                                        {
                                            if (i != sheetInfosComparision.Count - 1) continue;
                                        }

                                        if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                                        {
                                            // With KieuKHBS "3", sheets "01-1/KHBS" and "01-KHBS"
                                            // use fixed template names chosen by MenuID group; any
                                            // other sheet uses the dataFile and version pattern.
                                            if (sheetInfosComparision[i].sheetName == "01-1/KHBS")
                                            {
                                                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)) outPutFile = string.Format("{0}{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80_DVT_xml");
                                                else outPutFile = string.Format("{0}{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80_xml");
                                            }
                                            else if (sheetInfosComparision[i].sheetName == "01-KHBS")
                                            {
                                                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)) outPutFile = string.Format("{0}{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_DVT_xml");
                                                else if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2".Contains(WinSettings.MenuID)) outPutFile = string.Format("{0}{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_DIA_BAN_xml");
                                                else outPutFile = string.Format("{0}{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_xml");
                                            }
                                            else
                                            {
                                                outPutFile = string.Format("{0}{1}_xml_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, sheetInfosComparision[i].dataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                                            }
                                        }
                                        else
                                        {
                                            // For KieuKHBS other than "3" the template name comes
                                            // from GetFileNameKHBSTheoThongTu, whatever the
                                            // candidate.
                                            outPutFile = GetFileNameKHBSTheoThongTu(WinSettings.ToKhaiInfo.InterfaceTemplateXml);
                                        }

                                        //Sheet KHBS luon luon la sheet cuoi cung
                                        processXMLTho = WinSettings.ToKhaiInfo.KieuKHBS == "2";
                                    }
                                }

                                //Xu ly cac file Phu luc cua to khai C
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "C" || "31;30;39;33;28;M2".IndexOf(WinSettings.MenuID) > -1
                                    || (WinSettings.TTPeriodInfo.LoaiToKhai == "T" && WinSettings.MenuID == "N7"))
                                {
                                    // This block runs after the B block, so for menus 30 and 31
                                    // with type "B" it overwrites the name chosen there and
                                    // applies its own skip rules. KieuKHBS "3" skips the last two
                                    // candidates and any other value skips only the last.
                                    if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                                    {
                                        if (i == sheetInfosComparision.Count - 1 || i == sheetInfosComparision.Count - 2)
                                            // Không xử lý file XML PLII (Phụ lục thuế phải nộp), HHDV (Phụ lục PBanHHoaDVuHanNoiBo) resources XML SYNEVEL
                                            continue;
                                    }
                                    else
                                    {
                                        if (i == sheetInfosComparision.Count - 1)
                                            // Không xử lý file XML PLII (Phụ lục thuế phải nộp) resources XML SYNEVEL
                                            continue;
                                    }

                                    //Sheet dau tien (it phuc tap nhat trong tat ca cac sheet phu luc) la sheet duoc format
                                    //Cac sheet con lai, chi doc cac o duoc nhap lieu vao
                                    outPutFile = string.Format("{0}{1}_xml_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, sheetInfosComparision[i].dataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));                                    
                                }

                                // A new document is parsed for every candidate of every appendix
                                // element, so the same template file may be read many times.
                                XmlDocument readXMLsheet = new XmlDocument();
                                // If none of the branches above set outPutFile (for example,
                                // LoaiToKhai is neither "B" nor "C" and the menu is not in the
                                // C-style list), there is no template to match, so it is skipped.
                                if (string.IsNullOrEmpty(outPutFile)) continue;
                                // Load reads from the path; a missing template file throws, and
                                // the catch returns false after the main sheet and earlier
                                // appendix sheets were already filled.
                                readXMLsheet.Load(outPutFile);
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "C" || "31;30;39;33;28;M2".IndexOf(WinSettings.MenuID) > -1
                                    || (WinSettings.TTPeriodInfo.LoaiToKhai == "T" && WinSettings.MenuID == "N7"))
                                {
                                    // ChildNodes[0] is the first top-level node of the template,
                                    // which is its root element only when the file has no
                                    // declaration or comment before it.
                                    phuLucName = readXMLsheet.ChildNodes[0].Name;
                                }
                                else if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.MenuID == "N7")
                                {
                                    phuLucName = readXMLsheet.ChildNodes[0].Name;
                                }
                                else
                                {
                                    if ("30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(WinSettings.MenuID) && i > 1)
                                    {
                                        phuLucName = readXMLsheet.ChildNodes[0].Name;
                                    }
                                    else
                                    {
                                        if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                                        {
                                            phuLucName = readXMLsheet.ChildNodes[0].Name;
                                        }
                                        else
                                        {
                                            // Here the second top-level node is taken as the root
                                            // name, which is the root element when the template
                                            // starts with an XML declaration or another node.
                                            phuLucName = readXMLsheet.ChildNodes[1].Name;
                                        }
                                    }
                                }

                                // A candidate is loaded only when the template root name exactly
                                // equals the appendix element name; no match leaves the
                                // candidate's SheetInfos slot null.
                                if (currentName == phuLucName)
                                {
                                    // This test uses TTinChung.loaiTKhai, while the template
                                    // choice above used TTPeriodInfo.LoaiToKhai.
                                    if ("30,I5,K9,K1,M7,K6,K8,73,55,71,31,P2".Contains(WinSettings.MenuID) && WinSettings.TTinChung.loaiTKhai == "B")
                                    {
                                        if (i > 1)
                                        {
                                            // The sheet is built at entry i - 1's stt, matching
                                            // the template that was read from entry i - 1's
                                            // dataFile for this i.
                                            Utilities.Entity.HTKKCMCSheetInfo sheetInfoPhuLuc = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheets, sheetInfosComparision[i - 1].stt, true, WinSettings.TTPeriodInfo);
                                            WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i - 1].stt] = sheetInfoPhuLuc;
                                            // The sheet name read from the menu node's Sheet
                                            // element at position stt is registered with value 2,
                                            // the same value every appendix branch uses.
                                            WinSettings.DicSheet.Add(sheets[sheetInfosComparision[i - 1].stt].Attributes["SheetName"].Value, 2);
                                            WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i - 1].stt].IsReadDataFile = true;
                                            ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i - 1].stt], nodePLuc[j], processXMLTho);
                                            ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i - 1].stt]);
                                            ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i - 1].stt]);

                                        }
                                        else
                                        {
                                            // For i = 1 the element is loaded into the last
                                            // candidate's sheet, matching the template name from
                                            // GetFileNameKHBSTheoThongTu.
                                            Utilities.Entity.HTKKCMCSheetInfo sheetInfoPhuLuc = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheets, sheetInfosComparision[sheetInfosComparision.Count - 1].stt, true, WinSettings.TTPeriodInfo);
                                            WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[sheetInfosComparision.Count - 1].stt] = sheetInfoPhuLuc;
                                            WinSettings.DicSheet.Add(sheets[sheetInfosComparision[sheetInfosComparision.Count - 1].stt].Attributes["SheetName"].Value, 2);
                                            WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[sheetInfosComparision.Count - 1].stt].IsReadDataFile = true;
                                            ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[sheetInfosComparision.Count - 1].stt], nodePLuc[j], processXMLTho);
                                            ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[sheetInfosComparision.Count - 1].stt]);
                                            ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[sheetInfosComparision.Count - 1].stt]);
                                        }
                                    }
                                    else if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTinChung.loaiTKhai == "B")
                                    {
                                        // With KieuKHBS "3" and type "B", each matched candidate
                                        // is built at its own stt, the same steps as the general
                                        // branch below.
                                        Utilities.Entity.HTKKCMCSheetInfo sheetInfoPhuLuc = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheets, sheetInfosComparision[i].stt, true, WinSettings.TTPeriodInfo);
                                        WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt] = sheetInfoPhuLuc;
                                        WinSettings.DicSheet.Add(sheets[sheetInfosComparision[i].stt].Attributes["SheetName"].Value, 2);
                                        WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt].IsReadDataFile = true;
                                        ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt], nodePLuc[j], processXMLTho);
                                        ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt]);
                                        ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt]);
                                    }
                                    else
                                    {
                                        //Mo file sheet cua phu luc tuong ung, nap du lieu vao cho phu luc
                                        //Xu ly file XML phu luc
                                        Utilities.Entity.HTKKCMCSheetInfo sheetInfoPhuLuc = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheets, sheetInfosComparision[i].stt, true, WinSettings.TTPeriodInfo);
                                        // The new sheet info replaces the slot emptied by the
                                        // clearing loop above, then goes through the same node,
                                        // selected-cell and parent-cell steps as the main sheet.
                                        WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt] = sheetInfoPhuLuc;
                                        WinSettings.DicSheet.Add(sheets[sheetInfosComparision[i].stt].Attributes["SheetName"].Value, 2);
                                        WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt].IsReadDataFile = true;
                                        ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt], nodePLuc[j], processXMLTho);
                                        ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt]);
                                        ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[sheetInfosComparision[i].stt]);
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only after the checks passed and every appendix element was tried
                // against every candidate.
                return true;
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception, whether from a missing node, parsing, a missing template file or
                // a sheet step, is logged under this method's name and turned into false without a
                // message.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }
        #endregion

        #region FinishImportXML
        /// <summary>
        /// Runs the first method from GetMethods whose name contains "FinishImportXML" and then
        /// returns; if none matches, nothing runs. Arguments come from WinSettings and the given
        /// spread, and the ToKhaiInfo parameter of this method is not passed on:
        /// WinSettings.ToKhaiInfo is used in its place.
        /// </summary>
        public static void FinishImportXML(FarPoint.Win.Spread.FpSpread winFpSpread, Utilities.Entity.HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            System.Reflection.MethodInfo[] methods = GetMethods();
            for (int i = 0; i < methods.Length; i++)
            {
                // Matching is by substring, so any name containing "FinishImportXML" qualifies and
                // the first one in the returned order wins.
                if (methods[i].Name.IndexOf("FinishImportXML") != -1)
                {
                    System.Reflection.ParameterInfo[] paramInfo = methods[i].GetParameters();
                    object[] paramValue = new object[paramInfo.Length];
                    for (int j = 0; j < paramInfo.Length; j++)
                    {
                        // Arguments are matched by parameter name only; a parameter with any other
                        // name keeps null in paramValue.
                        switch (paramInfo[j].Name)
                        {
                            case "winFpSpread":
                                paramValue[j] = winFpSpread;
                                break;
                            case "ToKhaiInfo":
                                paramValue[j] = WinSettings.ToKhaiInfo;
                                break;
                            case "TTinChung":
                                paramValue[j] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo":
                                paramValue[j] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo":
                                paramValue[j] = WinSettings.HTKKHeaderInfo;
                                break;
                        }
                    }
                    System.Reflection.MethodInfo method = methods[i];
                    // Invoked on WinSettings.InstanceClass; no try block here, so exceptions from
                    // Invoke, such as a TargetInvocationException from the called method, reach
                    // the caller.
                    method.Invoke(WinSettings.InstanceClass, paramValue);
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs the form-specific hook named "StartImportXML_" plus index, for example
        /// "StartImportXML_0" for index 0, passing the given node and WinSettings values by
        /// parameter name.
        /// </summary>
        public static void StartImportXML(XmlNode xmlNode, int index)
        {
            try
            {
                System.Reflection.MethodInfo method = GetMethod("StartImportXML_" + index);
                // A missing hook is not an error: the call just returns.
                if (method == null) return;
                System.Reflection.ParameterInfo[] paramInfo = method.GetParameters();
                object[] paramValue = new object[paramInfo.Length];
                for (int j = 0; j < paramInfo.Length; j++)
                {
                    switch (paramInfo[j].Name)
                    {
                        case "ToKhaiInfo":
                            paramValue[j] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            paramValue[j] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            paramValue[j] = WinSettings.TTPeriodInfo;
                            break;
                        case "xmlNode":
                            paramValue[j] = xmlNode;
                            break;
                    }
                }
                // Parameters other than ToKhaiInfo, TTinChung, PeriodInfo and xmlNode are passed
                // as null.
                method.Invoke(WinSettings.InstanceClass, paramValue);
            }
            catch (Exception ex)
            {
                // Unlike the finish methods, failures here are logged and swallowed, so the import
                // goes on even if the hook throws.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #region FinishImportEccel
        /// <summary>
        /// Same lookup as FinishImportXML but for names containing "FinishImportExcel": the first
        /// match in GetMethods order is invoked on WinSettings.InstanceClass with arguments filled
        /// by parameter name, and WinSettings.ToKhaiInfo is passed instead of the ToKhaiInfo
        /// argument.
        /// </summary>
        public static void FinishImportExcel(FarPoint.Win.Spread.FpSpread winFpSpread, Utilities.Entity.HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            System.Reflection.MethodInfo[] methods = GetMethods();
            for (int i = 0; i < methods.Length; i++)
            {
                // Substring match on the method name; after the first match is invoked the method
                // returns, so later matches never run.
                if (methods[i].Name.IndexOf("FinishImportExcel") != -1)
                {
                    System.Reflection.ParameterInfo[] paramInfo = methods[i].GetParameters();
                    object[] paramValue = new object[paramInfo.Length];
                    for (int j = 0; j < paramInfo.Length; j++)
                    {
                        switch (paramInfo[j].Name)
                        {
                            case "winFpSpread":
                                paramValue[j] = winFpSpread;
                                break;
                            case "ToKhaiInfo":
                                paramValue[j] = WinSettings.ToKhaiInfo;
                                break;
                            case "TTinChung":
                                paramValue[j] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo":
                                paramValue[j] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo":
                                paramValue[j] = WinSettings.HTKKHeaderInfo;
                                break;
                        }
                    }
                    System.Reflection.MethodInfo method = methods[i];
                    // No try block here, so an exception raised through Invoke reaches the caller.
                    method.Invoke(WinSettings.InstanceClass, paramValue);
                    return;
                }
            }
        }
        #endregion

    }
}

#pragma warning restore 1591

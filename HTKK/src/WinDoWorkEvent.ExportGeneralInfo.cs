/*
 * Fills the common header section of exported tax-declaration XML from the shared WinSettings
 * state, in three layouts: a main declaration header, a supplementary-declaration header, and a
 * compact header with short element names. Each entry point first copies values from
 * WinSettings.TTinChung into matching elements through a helper (recursive by property name for
 * the main layout, direct child names for the compact one), then reshapes dates, tax codes and
 * period fields depending on WinSettings.MenuID. The main entry point also writes computed period
 * bounds back into WinSettings.TTinChung, which the supplementary-header method reads if it runs
 * afterwards. Each method catches and logs its own exceptions, so a failure ends that method's
 * remaining edits without reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;
using System.Security;
using System.Globalization;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Xuất thông tin chung ra xml
        /// </summary>
        /// <param name="xmlExportContent"></param>
        public static void xmlExportTTinChung(XmlDocument xmlExportContent)
        {
            // Every step below works on the TTinChung node found here; if that path is absent, the
            // first SelectSingleNode on it throws, and the catch logs it and ends the method.
            try
            {
                // Bắt sự kiện DoWork - Gen XML
                XmlNode xTTinChungContent = xmlExportContent.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung");
                // Property values are copied in first, so all later steps reshape values that
                // already came from WinSettings.TTinChung rather than the template's own text.
                xmlExportTTinChungProcessNode(xTTinChungContent);

                // Appending "~" to the menu ID before the search makes it match only a whole entry
                // in the list, not part of a longer code.
                if (!"L4~L7~L3~L8~B9~J9~K5~M9~M8~D9~E5~K4~E3~E1~E2~K2~K3~E9~E6~E4~P7~".IndexOf(WinSettings.MenuID + "~").Equals(-1))
                {
                    // Both ward nodes must exist for the listed menus; a missing one makes the
                    // assignment throw and skips every later step.
                    XmlNode TenPhuongXa = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/NNT/tenXaNNT");
                    TenPhuongXa.InnerText = WinSettings.HTKKHeaderInfo.tenXaPhuongNNT;
                    XmlNode MaPhuongXa = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/NNT/maXaNNT");
                    MaPhuongXa.InnerText = WinSettings.HTKKHeaderInfo.maXaPhuongNNT;
                }
                #region // Chuyển đổi ngày ký "DD/MM/YY" thành YYYY-MM-DD
                // The signing date under TKhaiThue is turned from a slash-separated day/month/year
                // text into the yyyy-MM-dd form; the same steps repeat below for the copy that
                // sits directly under TTinTKhaiThue.
                XmlNode KyKhaiT1 = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/ngayKy");
                if (KyKhaiT1 != null)
                {
                    string KyKhai = KyKhaiT1.InnerText;
                    // For menu "07" the source text is the period string, but the converted result
                    // is still written into the signing-date node.
                    if (WinSettings.MenuID == "07") KyKhai = WinSettings.TTPeriodInfo.kyKKhai;
                    // Texts shorter than 8 characters are left as they are and then only count for
                    // the empty check below.
                    if (KyKhai.Length >= 8)
                    {
                        string[] Ky = KyKhai.Split('/');
                        // Padding gives day and month two digits and prefixes "20" to a two-digit
                        // year, so d/M/yy becomes yyyy-MM-dd with full fields.
                        if (Ky.Length == 3)
                        {
                            if (Ky[0].Length == 1) Ky[0] = "0" + Ky[0];
                            if (Ky[1].Length == 1) Ky[1] = "0" + Ky[1];
                            if (Ky[2].Length == 2) Ky[2] = "20" + Ky[2];
                        }
                        // This runs even when the split did not give three parts; fewer parts make
                        // the indexing throw, which the outer catch logs, and every later step is
                        // skipped.
                        KyKhaiT1.InnerText = Ky[2] + "-" + Ky[1] + "-" + Ky[0];
                    }
                    // An empty date is replaced by today's date, and the xsi:nil marker is taken
                    // off so the element is no longer flagged as null.
                    if (HTKKFormater.isNullString(KyKhaiT1.InnerText))
                    {
                        KyKhaiT1.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
                        KyKhaiT1.Attributes.Remove(KyKhaiT1.Attributes["xsi:nil"]);
                    }
                }
                // Same conversion as above, applied to the signing date placed directly under
                // TTinTKhaiThue.
                XmlNode KyKhaiT2 = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/ngayKy");
                if (KyKhaiT2 != null)
                {
                    string KyKhai = KyKhaiT2.InnerText;
                    if (WinSettings.MenuID == "07") KyKhai = WinSettings.TTPeriodInfo.kyKKhai;
                    if (KyKhai.Length >= 8)
                    {
                        string[] Ky = KyKhai.Split('/');
                        if (Ky.Length == 3)
                        {
                            if (Ky[0].Length == 1) Ky[0] = "0" + Ky[0];
                            if (Ky[1].Length == 1) Ky[1] = "0" + Ky[1];
                            if (Ky[2].Length == 2) Ky[2] = "20" + Ky[2];
                        }
                        KyKhaiT2.InnerText = Ky[2] + "-" + Ky[1] + "-" + Ky[0];
                    }
                    if (HTKKFormater.isNullString(KyKhaiT2.InnerText))
                    {
                        KyKhaiT2.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
                        KyKhaiT2.Attributes.Remove(KyKhaiT2.Attributes["xsi:nil"]);
                    }
                }
                #endregion

                #region // Tự động generate Ngày lập, Số lần
                // Tự động generate "Ngày lập"
                XmlNode NgayLapT = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/ngayLapTKhai");
                if (NgayLapT != null)
                {
                    // Building the date from its parts with PadLeft keeps a two-digit month and
                    // day, for example month 3 is written as 03; the creation date is always
                    // overwritten with today.
                    NgayLapT.InnerText = DateTime.Now.Year + "-" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "-" + DateTime.Now.Day.ToString().PadLeft(2, '0');
                }
                // Tự động generate "Số lần" nếu rỗng
                XmlNode SoLan = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/soLan");
                if (SoLan != null)
                {
                    // Only an empty revision count is set to "0"; an existing value is kept.
                    if (string.IsNullOrEmpty(SoLan.InnerText)) SoLan.InnerText = "0";
                }
                #endregion

                #region // Chuyển đổi ngày ký KH thuê

                // The agent-contract signing date is read by fixed positions, so the input must be
                // dd/MM/yyyy with two-digit day and month; positions 6–9 give the year, 3–4 the
                // month and 0–1 the day.
                XmlNode NgayKyKHThue = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/DLyThue/ngayKyHDDLyThue");
                if (NgayKyKHThue != null)
                {
                    string NgayKyKH = NgayKyKHThue.InnerText;
                    if (NgayKyKH.Length >= 8)
                    {
                        NgayKyKHThue.InnerText = NgayKyKH.Substring(6, 4) + "-" + NgayKyKH.Substring(3, 2).PadLeft(2, '0') + "-" + NgayKyKH.Substring(0, 2).PadLeft(2, '0');
                    }
                    // The test uses the text read before conversion; an empty date gets
                    // xsi:nil="true", and SetNamedItem replaces any existing attribute with the
                    // same name instead of adding a second one.
                    if (string.IsNullOrEmpty(NgayKyKH))
                    {
                        XmlNode Attribute = NgayKyKHThue.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                        Attribute.Value = "true";
                        NgayKyKHThue.Attributes.SetNamedItem(Attribute);
                        // Normalize merges adjacent text nodes under this element after the
                        // attribute change.
                        NgayKyKHThue.Normalize();
                    }
                }
                #endregion

                #region// Format lại MST
                XmlNode MST;
                MST = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/NNT/mst");
                if (MST != null)
                {
                    // A 13-character tax code is split into its first ten characters, a hyphen and
                    // its last three; codes of any other length are left unchanged.
                    if (MST.InnerXml.Trim().Length == 13)
                    {
                        MST.InnerXml = MST.InnerXml.Substring(0,10) + "-" + MST.InnerXml.Substring(10,3);
                    }
                }
                // The tax agent's code follows the same 13-character rule.
                MST = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/DLyThue/mstDLyThue");
                if (MST != null)
                {
                    if (MST.InnerXml.Trim().Length == 13)
                    {
                        MST.InnerXml = MST.InnerXml.Substring(0, 10) + "-" + MST.InnerXml.Substring(10, 3);
                    }
                }
                #endregion

                #region//Thiết lập giá trị xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" cho một số tờ khai khi tờ khai chưa được nhận bởi CQT
                // For these four menus the code under TTinTKhaiThue is formatted, and the
                // receipt-date and postal-result elements are marked xsi:nil when empty; both
                // elements must exist or the access throws into the catch.
                if (WinSettings.MenuID == "B2" || WinSettings.MenuID == "O9" || WinSettings.MenuID == "M6" || WinSettings.MenuID == "O8")
                {
                    //--- Xử lý cho element mst
                    MST = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/mst");
                    if (MST != null)
                    {
                        if (MST.InnerXml.Trim().Length == 13)
                        {
                            MST.InnerXml = MST.InnerXml.Substring(0, 10) + "-" + MST.InnerXml.Substring(10, 3);
                        }
                    }
                    //--- Xử lý cho element ngayNhanTKhai
                    XmlNode ngayNhanTKhai = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/ngayNhanTKhai");

                    // The nil attribute is created up front but attached only when the element
                    // text is empty.
                    XmlNode Attribute = ngayNhanTKhai.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                    Attribute.Value = "true";
                    if (ngayNhanTKhai.InnerText == "")
                    {
                        ngayNhanTKhai.Attributes.SetNamedItem(Attribute);
                    }
                    //--- Xử lý cho element nhanKQQuaBuuDien
                    XmlNode nhanKQQuaBuuDien = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/nhanKQQuaBuuDien");
                    Attribute = nhanKQQuaBuuDien.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                    Attribute.Value = "true";
                    if (nhanKQQuaBuuDien.InnerText == "")
                    {
                        nhanKQQuaBuuDien.Attributes.SetNamedItem(Attribute);
                    }
                }
                #endregion
                // Gán là kieuKy không phải bắt buộc (Y)
                if (WinSettings.KieuKy.Equals("22"))
                {
                    // A period type of "22" in WinSettings.KieuKy forces the exported kieuKy to
                    // "Y".
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "Y";
                }
                // Gán kyKKhai cho một vài tờ khai không phải bắt buộc
                if ((WinSettings.MenuID == "G7" || WinSettings.MenuID == "Q4")
                    && WinSettings.TTPeriodInfo.KieuKy.Equals("D_D"))
                {
                    // For G7 and Q4 the composite period type "D_D" is exported as plain "D".
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "D";
                }
                // Gán kyKKhai cho một vài tờ khai không phải bắt buộc
                if ((WinSettings.MenuID == "10" || WinSettings.MenuID == "67"))
                {
                    // Menus "10" and "67" always export kieuKy "D", whatever the period settings
                    // hold.
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "D";
                }
                // Thay đổi bỏ sung
                if ((WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" || WinSettings.MenuID == "H5" || WinSettings.MenuID == "O7" || WinSettings.MenuID == "P5") && WinSettings.TTPeriodInfo.LoaiToKhai == "T")
                {
                    // Thay đổi bỏ sung tờ khai tỷ lệ bỏ chí phí mua trong kỳ
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/loaiTKhai").InnerText = "B";
                    // For these menus with declaration type "T", the declaration is exported as
                    // type "B" and its revision count is taken from soLanTT.
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/soLan").InnerText = soLanTT;
                }

                //Tờ khai Thông tin đăng ký thuế bổ sung
                if (WinSettings.MenuID.Equals("G3"))
                {
                    // Menu G3 maps period type "M" to "DK" with the same month as both start and
                    // end month, and "D" to "LD"; for any other type kieuKy is left as copied.
                    if (WinSettings.TTPeriodInfo.KieuKy.Equals("M"))
                    {
                        xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "DK";
                        xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuThang").InnerXml = SecurityElement.Escape(WinSettings.TTPeriodInfo.kyKKhai);
                        xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenThang").InnerXml = SecurityElement.Escape(WinSettings.TTPeriodInfo.kyKKhai);
                    }
                    else if (WinSettings.TTPeriodInfo.KieuKy.Equals("D"))
                    {
                        xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "LD";
                    }
                    // The revision count for G3 always comes from LanXuatBan, overwriting any
                    // value set earlier in this method.
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/soLan").InnerText = WinSettings.TTPeriodInfo.LanXuatBan;
                }
                // Tờ khai 01.TTDB - 03.TTDB
                if (WinSettings.MenuID == "N2" || WinSettings.MenuID == "N6")
                {
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "M";
                    // Substring(3) keeps everything after the first three characters of the period
                    // string; a period shorter than three characters throws and ends the method.
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhai").InnerText = WinSettings.TTPeriodInfo.kyKKhai.Substring(3) ;
                }
                if (WinSettings.MenuID == "G7" || WinSettings.MenuID == "G8" || WinSettings.MenuID == "G5" || WinSettings.MenuID == "G6" || WinSettings.MenuID == "L1")
                {
                    // Period bounds are filled only when at least one of them is empty; if both
                    // are set, both are kept.
                    if(string.IsNullOrEmpty(xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuNgay").InnerText) ||
                       string.IsNullOrEmpty(xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenNgay").InnerText))
                    {
                        DateTime tuNgayDauKy = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                        // The start is day 01 of kyKKhaiTuThang when that month is set, otherwise
                        // the computed first day of the period.
                        string tuNgay = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang)? "01/"+ SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuThang) : SecurityElement.Escape(tuNgayDauKy.ToString("dd/MM/yyyy"));
                        xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuNgay").InnerXml =tuNgay;
                        DateTime ngayCuoiKyKK = GeneralFunctions.GetNgayCuoiKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                        // The end is the last day of kyKKhaiDenThang: day 01 of that month plus
                        // one month minus one day, so a February in a leap year gives day 29;
                        // without that month the computed period end is used.
                        var denNgayKy = string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? DateTime.MinValue : DateTime.ParseExact("01/" + WinSettings.TTinChung.kyKKhaiDenThang, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                        var denNgay = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang) ? (denNgayKy.AddMonths(1).AddDays(-1)).ToString("dd/MM/yyyy") : SecurityElement.Escape(ngayCuoiKyKK.ToString("dd/MM/yyyy"));
                        xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenNgay").InnerXml = denNgay;

                        // Writing both bounds back into WinSettings.TTinChung lets later exports,
                        // such as the supplementary header, reuse them instead of recomputing.
                        WinSettings.TTinChung.kyKKhaiTuNgay = tuNgay;
                        WinSettings.TTinChung.kyKKhaiDenNgay = denNgay;
                    }
                }
                // Gán những cái này khi xuất XML giống như phần khởi tạo LoadFromHost
                // Tờ khai thông tin BC lần đầu sử dụng HD điện tử
                if ("H6" == WinSettings.MenuID)
                {
                    XmlNode xNgayKy = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/ngayKy");
                    if ( xNgayKy != null && !string.IsNullOrEmpty(xNgayKy.InnerText))
                    {
                        XmlNode xKyKK = xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhai");
                        // This parse relies on the signing-date conversion above having already
                        // produced yyyy-MM-dd; the period is then set to the signing date's
                        // MM/yyyy.
                        var ngayKy = DateTime.ParseExact(xNgayKy.InnerText.Trim(), "yyyy-MM-dd", CultureInfo.CurrentCulture);
                        xKyKK.InnerXml = ngayKy.ToString("MM/yyyy");
                    }
                }
                // Tờ khai Thông tin chuyển thuế nước ngoài
                if ("Q4" == WinSettings.MenuID)
                {
                    // For Q4 the single-period value is always cleared, and bounds are set only
                    // for a yearly period when one bound is empty.
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhai").InnerText = "";                    
                    if (WinSettings.TTPeriodInfo.KieuKy == "Y" && 
                        (string.IsNullOrEmpty(xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuNgay").InnerText) ||
                       string.IsNullOrEmpty(xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenNgay").InnerText)))
                    {
                        // TuThang and DenThang are used as years here: the range runs from 01/01
                        // of TuThang to the last day of DenThang, which is 1 January of that year
                        // plus one year minus one day, so year Y ends on 31/12/Y.
                        var tuNgay = "01/01/"+ WinSettings.TTPeriodInfo.TuThang;
                        // A DenThang that is not an integer makes Convert.ToInt32 throw, which the
                        // catch logs.
                        var denNgay = (new DateTime(Convert.ToInt32(WinSettings.TTPeriodInfo.DenThang), 1, 1)).AddYears(1).AddDays(-1);
                        xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuNgay").InnerText = tuNgay;
                        xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenNgay").InnerText = denNgay.ToString("dd/MM/yyyy");
                    }                    
                }

                // Tờ khai thuế GTGT khấu trừ dành cho đối tượng là doanh nghiệp chế xuất, DNCX kinh doanh nội địa
                if (WinSettings.MenuID == "P7" || WinSettings.MenuID == "Q7"
                    || WinSettings.MenuID == "Q6" || WinSettings.MenuID == "Q5")
                {
                    // These four menus always get the same fixed receiving authority name and
                    // code, overwriting whatever was copied in.
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/tenCQTNoiNop").InnerText = "Chi cục Thuế doanh nghiệp lớn";
                    xTTinChungContent.SelectSingleNode("TTinTKhaiThue/TKhaiThue/maCQTNoiNop").InnerText = "82500";
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged; the caller gets the document with whatever edits
                // were made before the failure.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
       
        /// <summary>
        /// Builds the header of a supplementary declaration entirely from WinSettings.TTinChung and
        /// returns it, or returns null when neither supported root exists.
        /// </summary>
        public static XmlNode xmlExportTTinChungKHBS(XmlDocument xmlExportContent)
        {
            
            XmlNode xTTinChungContent = null;
            try
            {
                // PL01_1_KHBS is tried first and PL01_KHBS only as a fallback, so a document
                // holding both uses the first.
                xTTinChungContent = xmlExportContent.SelectSingleNode("PL01_1_KHBS/Header");
                if (xTTinChungContent == null) xTTinChungContent = xmlExportContent.SelectSingleNode("PL01_KHBS/Header");

                if (xTTinChungContent == null) { 
                    return xTTinChungContent;
                }
                // Each header child below must exist; a missing one throws, the catch logs it, and
                // the partly filled header is returned.
                xTTinChungContent.SelectSingleNode("maTKhai").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.maTKhai);
                xTTinChungContent.SelectSingleNode("tenTKhai").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.tenTKhai);
                xTTinChungContent.SelectSingleNode("KyKKhaiThue/kieuKy").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.kieuKy);
                xTTinChungContent.SelectSingleNode("KyKKhaiThue/kyKKhai").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.kyKKhai);
                xTTinChungContent.SelectSingleNode("KyKKhaiThue/kyKKhaiTuThang").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuThang);
                xTTinChungContent.SelectSingleNode("KyKKhaiThue/kyKKhaiDenThang").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiDenThang);
                xTTinChungContent.SelectSingleNode("soLan").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.soLan);

                DateTime tuNgayDauKy = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                // Bounds stored by the main export are preferred; only when they are empty is the
                // computed period start or end used.
                string tuNgay = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuNgay) ? SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuNgay) : SecurityElement.Escape(tuNgayDauKy.ToString("dd/MM/yyyy"));
                xTTinChungContent.SelectSingleNode("KyKKhaiThue/kyKKhaiTuNgay").InnerXml = tuNgay;

                DateTime ngayCuoiKyKK = GeneralFunctions.GetNgayCuoiKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                string denNgay = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenNgay) ? SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiDenNgay) : SecurityElement.Escape(ngayCuoiKyKK.ToString("dd/MM/yyyy"));
                xTTinChungContent.SelectSingleNode("KyKKhaiThue/kyKKhaiDenNgay").InnerXml = denNgay;

                // Tax codes of 13 characters get the 10 + "-" + 3 form; others are written as
                // stored, escaped.
                if (WinSettings.TTinChung.mst.Trim().Length == 13)
                {
                    xTTinChungContent.SelectSingleNode("mst").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.mst.Substring(0, 10) + "-" + WinSettings.TTinChung.mst.Substring(10, 3));
                }
                else
                {
                    xTTinChungContent.SelectSingleNode("mst").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.mst);
                }
                xTTinChungContent.SelectSingleNode("tenNNT").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.tenNNT);

                if (WinSettings.TTinChung.mstDLyThue.Trim().Length == 13)
                {
                    xTTinChungContent.SelectSingleNode("mstDLyThue").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.mstDLyThue.Substring(0, 10) + "-" + WinSettings.TTinChung.mstDLyThue.Substring(10, 3));
                }
                else
                {
                    xTTinChungContent.SelectSingleNode("mstDLyThue").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.mstDLyThue);
                }

                xTTinChungContent.SelectSingleNode("tenDLyThue").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.tenDLyThue);

                xTTinChungContent.SelectSingleNode("soHDongDLyThue").InnerXml = SecurityElement.Escape(WinSettings.TTinChung.soHDongDLyThue);
                // The contract date is stored as dd/MM/yyyy and written as yyyy-MM-dd; an empty
                // value is written as an empty element, which is marked nil further down.
                xTTinChungContent.SelectSingleNode("ngayKyHDDLyThue").InnerXml = string.IsNullOrEmpty(WinSettings.TTinChung.ngayKyHDDLyThue) ? "" : DateTime.ParseExact(WinSettings.TTinChung.ngayKyHDDLyThue, "dd/MM/yyyy", CultureInfo.CurrentCulture).ToString("yyyy-MM-dd");


                
                // The map entry for the current menu tells whether the sheet has a currency cell;
                // a missing LoaiTienPath attribute is treated as empty.
                XmlNode xReportMapPath = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                string LoaiTienPath = xReportMapPath.Attributes["LoaiTienPath"] != null ? xReportMapPath.Attributes["LoaiTienPath"].Value.Trim() : "";
                // Without a currency path the currency is set to Vietnamese dong, but only when
                // the parent already has a ma_DonViTien element.
                if (string.IsNullOrEmpty(LoaiTienPath))
                {
                    if (xTTinChungContent.ParentNode != null && xTTinChungContent.ParentNode.SelectSingleNode("ma_DonViTien") != null)
                    {
                        xTTinChungContent.ParentNode.SelectSingleNode("ma_DonViTien").InnerXml = "VND";
                        xTTinChungContent.ParentNode.SelectSingleNode("ten_DonViTien").InnerXml = "Đồng Việt Nam";
                    }
                }
                else
                {
                    // The static cells of the first sheet are searched for the cell at
                    // LoaiTienPath; "USD" selects US dollars and any other value selects dong,
                    // while no matching cell leaves the currency elements untouched.
                    foreach (HTKKCMCCellInfo csItem in WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells) // -- static
                    {
                        if (csItem != null && csItem.Path == LoaiTienPath)
                        {
                            xTTinChungContent.ParentNode.SelectSingleNode("ma_DonViTien").InnerXml = csItem.Value == "USD" ? "USD" : "VND";
                            xTTinChungContent.ParentNode.SelectSingleNode("ten_DonViTien").InnerXml = csItem.Value == "USD" ? "Đô la Mỹ" : "Đồng Việt Nam";
                            break;
                        }
                    }
                }
                // The agent's tax code and contract date are marked xsi:nil="true" when empty, and
                // this runs after they were filled so an empty setting yields a nil element.
                XmlNode nullNode = xTTinChungContent.SelectSingleNode("mstDLyThue");
                XmlNode nullAttribute = nullNode.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                nullAttribute.Value = "true";
                if (nullNode.InnerText == "")
                {
                    nullNode.Attributes.SetNamedItem(nullAttribute);
                }

                nullNode = xTTinChungContent.SelectSingleNode("ngayKyHDDLyThue");
                nullAttribute = nullNode.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                nullAttribute.Value = "true";
                if (nullNode.InnerText == "")
                {
                    nullNode.Attributes.SetNamedItem(nullAttribute);
                }

                // For G7 the composite period type "D_D" is exported as "D".
                if (WinSettings.MenuID == "G7" && WinSettings.TTinChung.kieuKy == "D_D")
                {
                    xTTinChungContent.SelectSingleNode("KyKKhaiThue/kieuKy").InnerXml = "D";
                }

                // TK02BC/GTGT, 06/GTGT – Cho phép kieuKy=Tháng, quyết toán
                if ((WinSettings.MenuID == "C9" || WinSettings.MenuID == "D6")
                    && WinSettings.TTinChung.kieuKy == "D_D")
                {
                    // For C9 and D6 the same "D_D" type is exported as "Y" instead.
                    xTTinChungContent.SelectSingleNode("KyKKhaiThue/kieuKy").InnerXml = "Y";
                }

                return xTTinChungContent;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            // Reached only after an exception; returns the header as far as it was found and
            // filled, or null if the failure came first.
            return xTTinChungContent;
        }
       
        /// <summary>
        /// Fills the compact header layout, where dates are written day-first rather than
        /// year-first.
        /// </summary>
        public static void xmlExportTTinChungHDDT(XmlDocument xmlExportContent)
        {
            try
            {
                // Bắt sự kiện DoWork - Gen XML
                XmlNode xTTinChungContent = xmlExportContent.SelectSingleNode("TKhai/DLTKhai/TTChung");

                // The direct children are filled first, so the date and tax-code reshaping below
                // applies to values just copied from WinSettings.TTinChung.
                xmlExportTTinChungProcessNodeHDDT(xTTinChungContent);

                XmlNode Ngay = xTTinChungContent.SelectSingleNode("NLap");

                if (Ngay != null) 
                {
                    string NgayXML = Ngay.InnerText;
                    // Converts yyyy-MM-dd to dd/MM/yyyy by splitting on "-" and reversing the
                    // three parts; text not split into exactly three parts is left as it is.
                    if (NgayXML.Length >= 8)
                    {
                        string[] arrNgay = NgayXML.Split('-');
                        if (arrNgay.Length == 3)
                        {
                            Ngay.InnerText = arrNgay[2] + "/" + arrNgay[1] + "/" + arrNgay[0];
                        }
                    }
                }

                XmlNode MST = xTTinChungContent.SelectSingleNode("MST");
                if (MST != null)
                {
                    // Same 13-character tax-code rule as the main layout: ten characters, a
                    // hyphen, three characters.
                    if (MST.InnerXml.Trim().Length == 13)
                    {
                        MST.InnerXml = MST.InnerXml.Substring(0, 10) + "-" + MST.InnerXml.Substring(10, 3);
                    }
                }
                MST = xTTinChungContent.SelectSingleNode("MSTDLThue");
                if (MST != null)
                {
                    if (MST.InnerXml.Trim().Length == 13)
                    {
                        MST.InnerXml = MST.InnerXml.Substring(0, 10) + "-" + MST.InnerXml.Substring(10, 3);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Walks the subtree depth first; an element whose name equals a property of
        /// HTKKCMCTTinChungInfo receives that property's value from WinSettings.TTinChung, and its
        /// children are not visited.
        /// </summary>
        public static void xmlExportTTinChungProcessNode(XmlNode xChildNode)
        {
            try
            {
                // IsAssign stays false when no property matches or a match is skipped, and then
                // the method descends into the children instead.
                bool IsAssign = false;
                string xmlExportXMLVersion = "";

                foreach (PropertyInfo xPInfo in typeof(HTKKCMCTTinChungInfo).GetProperties())
                {
                    if (xChildNode.Name == xPInfo.Name)
                    {
                        // For menu "39" the period-date elements are left as they are: the loop
                        // stops without assigning, and their text children match no property name.
                        if ((xChildNode.Name == "kyKKhaiTuNgay" || xChildNode.Name == "kyKKhaiDenNgay") && WinSettings.MenuID == "39")
                        {
                            break;
                        }
                        // For menus "91" and "10" these two agent elements are skipped in the same
                        // way, so the template values stay.
                        if ((xChildNode.Name == "tenNVienDLyThue" || xChildNode.Name == "cchiHNghe") && (WinSettings.MenuID == "91" || WinSettings.MenuID == "10"))
                        {
                            continue;
                        }
                        // && binds tighter than ||, so menu "07" fills only empty elements while
                        // any other menu overwrites every matched element.
                        if (HTKKFormater.isNullString(xChildNode.InnerXml) && WinSettings.MenuID == "07" || WinSettings.MenuID != "07")
                        {
                            // A null property value makes ToString throw; the catch in this call
                            // logs it, and the parent's loop still goes on with the next sibling.
                            xmlExportXMLVersion = xPInfo.GetValue(WinSettings.TTinChung, null).ToString();
                            // An empty form version falls back to the version from
                            // WinSettings.ToKhaiInfo.
                            if (xPInfo.Name == "pbanTKhaiXML" && ConvertHelpers.IsNullOrEmpty(xmlExportXMLVersion, ""))
                                xmlExportXMLVersion = WinSettings.ToKhaiInfo.VersionXML;
                            if (!SecurityElement.IsValidText(xmlExportXMLVersion))
                            {
                                xmlExportXMLVersion = SecurityElement.Escape(xmlExportXMLVersion);
                            }
                            // Every matched property is written escaped; for pbanTKhaiXML this is
                            // then replaced by the version string, which may be the fallback.
                            xChildNode.InnerXml = SecurityElement.Escape(xPInfo.GetValue(WinSettings.TTinChung, null).ToString());
                            if (xPInfo.Name == "pbanTKhaiXML")
                                xChildNode.InnerXml = xmlExportXMLVersion;
                        }
                        IsAssign = true;
                        break;
                    }
                }
                if (!IsAssign)
                {
                    foreach (XmlNode xtempNode in xChildNode.ChildNodes)
                        xmlExportTTinChungProcessNode(xtempNode);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Fills only the direct children of the compact header by fixed element names; deeper
        /// elements are not visited.
        /// </summary>
        public static void xmlExportTTinChungProcessNodeHDDT(XmlNode xChildNode)
        {
            try
            {
                foreach (XmlNode xtempNode in xChildNode.ChildNodes)
                {
                    if (xtempNode.Name == "PBan")
                        xtempNode.InnerXml = SecurityElement.Escape(WinSettings.TTinChung.pbanTKhaiXML);
                    if (xtempNode.Name == "MSo")
                        xtempNode.InnerXml = SecurityElement.Escape(WinSettings.TTinChung.moTaBMau);
                    if (xtempNode.Name == "Ten")
                        xtempNode.InnerXml = SecurityElement.Escape(WinSettings.TTinChung.tenTKhai);
                    if (xtempNode.Name == "LKTThue")
                        xtempNode.InnerXml = SecurityElement.Escape(WinSettings.TTinChung.kieuKy);
                    if (xtempNode.Name == "KTThue")
                        xtempNode.InnerXml = SecurityElement.Escape(WinSettings.TTinChung.kyKKhai);
                    if (xtempNode.Name == "TNNT")
                        xtempNode.InnerXml = SecurityElement.Escape(WinSettings.TTinChung.tenNNT);
                    if (xtempNode.Name == "MST")
                        xtempNode.InnerXml = SecurityElement.Escape(WinSettings.TTinChung.mst);
                    if (xtempNode.Name == "TDLThue")
                        xtempNode.InnerXml = SecurityElement.Escape(WinSettings.TTinChung.tenDLyThue);
                    if (xtempNode.Name == "MSTDLThue")
                        xtempNode.InnerXml = SecurityElement.Escape(WinSettings.TTinChung.mstDLyThue);
                    // The currency unit of this layout is always "VND".
                    if (xtempNode.Name == "DVTTe")
                        xtempNode.InnerXml = SecurityElement.Escape("VND");
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

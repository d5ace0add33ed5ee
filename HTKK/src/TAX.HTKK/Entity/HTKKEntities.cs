using System;
using System.Collections.Generic;
using System.Xml;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// The declaration period chosen on the period screen and the choices made with it.
    /// KieuKy: D day, M month, Q quarter, Y year; LoaiToKhai: C original, B supplementary.
    /// </summary>
    public class HTKKPeriodInfo
    {
        /// <summary>
        /// Every string here starts as "" rather than null, so code such as getMucLucNganSach can
        /// call Equals on menuID and TieuMucHachToanVal of a fresh instance without checking for
        /// null.
        /// </summary>
        public string KieuKy { get; set; } = "";
        public string Nam { get; set; } = "";
        public string Thang { get; set; } = "";
        public string Quy { get; set; } = "";
        public string Ngay { get; set; } = "";
        public string LoaiToKhai { get; set; } = "";
        /// <summary>
        /// getMucLucNganSach compares this as exact text, so "4" and "04" are different forms and
        /// leading zeros must be kept.
        /// </summary>
        public string menuID { get; set; } = "";
        public string maCQTQuanLy { get; set; } = "";
        public string tenCQTQuanLy { get; set; } = "";
        public string maCQTCapCuc { get; set; } = "";
        public string tenCQTCapCuc { get; set; } = "";
        public string VersionXML { get; set; } = "";
        public string TuNgay { get; set; } = "";
        public string DenNgay { get; set; } = "";
        public string TuThang { get; set; } = "";
        public string DenThang { get; set; } = "";
        public string TuNam { get; set; } = "";
        public string DenNam { get; set; } = "";
        public string MaQuyetToan { get; set; } = "";
        public string TenQuyetToan { get; set; } = "";
        /// <summary>
        /// The meaning of this value depends on menuID. getMucLucNganSach compares it as text with
        /// values such as "0", "0000", "1052", "1704", "05" or "1".
        /// </summary>
        public string TieuMucHachToanVal { get; set; } = "";
        public string NgayLapKHBS { get; set; } = "";
        public string kyKKhai { get; set; } = "";
        public string SoLan { get; set; } = "";
        public string MaTinh { get; set; } = "";
        public string TenTinh { get; set; } = "";
        public string MaXa { get; set; } = "";
        public string TenXa { get; set; } = "";
        public string MaHSDuAnDT { get; set; } = "";
        public string KieuKyHoanThue { get; set; } = "";
        public string DonViTinhMa { get; set; } = "";
        public string DonViTinhTen { get; set; } = "";
        public string NganhNgheKinhDoanh { get; set; } = "";
        public string LanXuatBan { get; set; } = "";
        public string DoanhNghiepHoatDongLienTuc { get; set; } = "";
        public string ThuHo { get; set; } = "";
        public string NgayChiaCTLN { get; set; } = "";
        public string NgayTb { get; set; } = "";
        public string SoTB { get; set; } = "";
        public string ToChucKhaiThay { get; set; } = "";
        /// <summary>
        /// Unlike most fields this is a number, and it starts at 0.
        /// </summary>
        public int SoNgayNopChamKHBS { get; set; }
        /// <summary>Settlement kind: profit-based (LNDC) or shares-based (CTDC).</summary>
        public bool LNDC { get; set; }
        public bool CTDC { get; set; }
        /// <summary>0 none, 1 an individual or organisation transferring capital, 2 an enterprise.</summary>
        public int ToChucCNDNVonChuyenNhuong { get; set; }
        /// <summary>1 when the declaration is filed per occurrence.</summary>
        public int ToKhaiPhatSinh { get; set; }
        /// <summary>
        /// Values are kept as object here, while HTKKTraCuuInfo.dicVar holds strings, so a value
        /// moved from here to there has to be turned into a string.
        /// </summary>
        public Dictionary<string, object> dicVar { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>The taxpayer and tax agent, as kept in DATAFILES\&lt;mst&gt;\Header.xml.</summary>
    public class HTKKHeaderInfo
    {
        public string mst { get; set; } = "";
        public string tenNNT { get; set; } = "";
        public string dchiNNT { get; set; } = "";
        public string dthoaiNNT { get; set; } = "";
        public string faxNNT { get; set; } = "";
        public string emailNNT { get; set; } = "";
        public string maTinhNNT { get; set; } = "";
        public string tenTinhNNT { get; set; } = "";
        public string maHuyenNNT { get; set; } = "";
        public string tenHuyenNNT { get; set; } = "";
        public string maXaPhuongNNT { get; set; } = "";
        public string tenXaPhuongNNT { get; set; } = "";
        public string maCQTCapCuc { get; set; } = "";
        public string tenCQTCapCuc { get; set; } = "";
        public string maCQTNoiNop { get; set; } = "";
        public string tenCQTNoiNop { get; set; } = "";
        public string nganhNgheKD { get; set; } = "";
        public string NgayBatDauNamTaiChinh { get; set; } = "";
        public string nguoiKy { get; set; } = "";
        public string mstDLyThue { get; set; } = "";
        public string tenDLyThue { get; set; } = "";
        public string dchiDLyThue { get; set; } = "";
        public string dthoaiDLyThue { get; set; } = "";
        public string faxDLyThue { get; set; } = "";
        public string emailDLyThue { get; set; } = "";
        public string maTinhDLyThue { get; set; } = "";
        public string tenTinhDLyThue { get; set; } = "";
        public string maHuyenDLyThue { get; set; } = "";
        public string tenHuyenDLyThue { get; set; } = "";
        public string maXaPhuongDlyThue { get; set; } = "";
        public string tenXaPhuongDLyThue { get; set; } = "";
        public string soHDongDLyThue { get; set; } = "";
        public string ngayKyHDDLyThue { get; set; } = "";
        public string tenNVienDLyThue { get; set; } = "";
        public string cchiHNghe { get; set; } = "";
        public string MaSoThueDonViChuQuan { get; set; } = "";
        public string TenDonViChuQuan { get; set; } = "";
        public string SoTKNganHang { get; set; } = "";
    }

    /// <summary>
    /// The TTinChung part of an exported declaration; each property is named as its XML element
    /// (the export fills the elements by reflection).
    /// </summary>
    public class HTKKCMCTTinChungInfo
    {
        /// <summary>
        /// The export matches elements by property name, so renaming or re-casing any property here
        /// changes which XML element it fills.
        /// </summary>
        public string maDVu { get; set; } = "";
        public string tenDVu { get; set; } = "";
        public string pbanDVu { get; set; } = "";
        public string ttinNhaCCapDVu { get; set; } = "";
        public string maTKhai { get; set; } = "";
        public string tenTKhai { get; set; } = "";
        public string moTaBMau { get; set; } = "";
        public string pbanTKhaiXML { get; set; } = "";
        public string loaiTKhai { get; set; } = "";
        public string soLan { get; set; } = "";
        public string kieuKy { get; set; } = "";
        public string kyKKhai { get; set; } = "";
        public string kyKKhaiTuNgay { get; set; } = "";
        public string kyKKhaiDenNgay { get; set; } = "";
        public string kyKKhaiTuThang { get; set; } = "";
        public string kyKKhaiDenThang { get; set; } = "";
        public string nam { get; set; } = "";
        public string quy { get; set; } = "";
        public string thang { get; set; } = "";
        public string ngay { get; set; } = "";
        public string maCQTCapCuc { get; set; } = "";
        public string tenCQTCapCuc { get; set; } = "";
        public string maCQTNoiNop { get; set; } = "";
        public string tenCQTNoiNop { get; set; } = "";
        public string ngayLapTKhai { get; set; } = "";
        public string nguoiKy { get; set; } = "";
        public string ngayKy { get; set; } = "";
        public string nganhNgheKD { get; set; } = "";
        public string mst { get; set; } = "";
        public string tenNNT { get; set; } = "";
        public string dchiNNT { get; set; } = "";
        public string phuongXa { get; set; } = "";
        public string maXaPhuongNNT { get; set; } = "";
        public string tenXaPhuongNNT { get; set; } = "";
        public string maHuyenNNT { get; set; } = "";
        public string tenHuyenNNT { get; set; } = "";
        public string maTinhNNT { get; set; } = "";
        public string tenTinhNNT { get; set; } = "";
        public string dthoaiNNT { get; set; } = "";
        public string faxNNT { get; set; } = "";
        public string emailNNT { get; set; } = "";
        public string mstDLyThue { get; set; } = "";
        public string tenDLyThue { get; set; } = "";
        public string dchiDLyThue { get; set; } = "";
        /// <summary>
        /// The lower-case l in maXaPhuongDlyThue, beside tenXaPhuongDLyThue, has to stay as it is
        /// because the element is found by this exact name. HTKKHeaderInfo spells it the same way.
        /// </summary>
        public string maXaPhuongDlyThue { get; set; } = "";
        public string tenXaPhuongDLyThue { get; set; } = "";
        public string maHuyenDLyThue { get; set; } = "";
        public string tenHuyenDLyThue { get; set; } = "";
        public string maTinhDLyThue { get; set; } = "";
        public string tenTinhDLyThue { get; set; } = "";
        public string dthoaiDLyThue { get; set; } = "";
        public string faxDLyThue { get; set; } = "";
        public string emailDLyThue { get; set; } = "";
        public string soHDongDLyThue { get; set; } = "";
        public string ngayKyHDDLyThue { get; set; } = "";
        public string tenNVienDLyThue { get; set; } = "";
        public string cchiHNghe { get; set; } = "";
        public string MaSoThueDonViChuQuan { get; set; } = "";
        public string TenDonViChuQuan { get; set; } = "";
        public string SoTKNganHang { get; set; } = "";
        public string maDonViTinh { get; set; } = "";
        public string tenDonViTinh { get; set; } = "";
    }

    /// <summary>
    /// One declaration type of the menu (Menu and its Validity) with the paths of its templates
    /// and its sheets; SheetInfos holds a null for a sheet not in use.
    /// </summary>
    public class HTKKCMCToKhaiInfo
    {
        public string MenuID { get; set; } = "";
        public string ParentID { get; set; } = "";
        public string Caption { get; set; } = "";
        public string MoTaBieuMau { get; set; } = "";
        public string MaFile { get; set; } = "";
        public string MaToKhai { get; set; } = "";
        public string TenToKhai { get; set; } = "";
        public string UseDate { get; set; } = "";
        public string KieuKHBS { get; set; } = "";
        public string SignNode { get; set; } = "";
        public string NopTheoTinhCQT { get; set; } = "";
        public string VersionXML { get; set; } = "";
        public string VersionXMLOld { get; set; } = "";
        public string VersionKBSXML { get; set; } = "";
        public string FolderName { get; set; } = "";
        public string StartDate { get; set; } = "";
        public string EndDate { get; set; } = "";
        public string DataFileNameSaveExtend { get; set; } = "";
        public string FileNameExport { get; set; } = "";
        public string InterfaceIni { get; set; } = "";
        public string InterfaceTemplateExcel { get; set; } = "";
        public string InterfaceTemplateValidate { get; set; } = "";
        public string InterfaceTemplateXml { get; set; } = "";
        public string InterfaceTemplateKBSXml { get; set; } = "";
        public string ReportTemplates { get; set; } = "";
        public string XsdFileName { get; set; } = "";
        public string Version { get; set; } = "";
        /// <summary>
        /// The date checks in WinDoWorkEvent index this list by the spreadsheet's sheet index and
        /// set isValidData on the entry. Positions must therefore match the sheets, which is why an
        /// unused sheet keeps its place as null instead of being removed.
        /// </summary>
        public List<HTKKCMCSheetInfo> SheetInfos { get; set; } = new List<HTKKCMCSheetInfo>();
        public Dictionary<string, object> dicObject { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// After this, every SheetInfos[activeSheet] lookup throws ArgumentOutOfRangeException
        /// until the list is filled again.
        /// </summary>
        public void RemoveAllSheet()
        {
            SheetInfos.Clear();
        }
    }

    /// <summary>An XML file loaded with its DTDs and external entities off.</summary>
    public class HTKKCMCXML
    {
        public XmlDocument XDocument { get; private set; }

        public HTKKCMCXML(string path)
        {
            XDocument = new XmlDocument();
            // This has to be set before LoadXml so that the load below runs without a resolver.
            XDocument.XmlResolver = null;
            // LoadXml parses a string, so any encoding named in the XML declaration plays no part
            // in decoding. The text is used as HTKKFile.LoadFile returns it, and errors from
            // reading or parsing are not caught here.
            XDocument.LoadXml(TAX.HTKK.Utilities.Core.HTKKFile.LoadFile(path));
        }
    }

    /// <summary>The program's messages: Message.xml, /Message/Infor[@ID] with the text in Msg.</summary>
    public class XMLMessage
    {
        private readonly XmlDocument doc;

        public XMLMessage(string path)
        {
            // The whole file is read and parsed each time an XMLMessage is built.
            // getMucLucNganSach builds one on every call.
            doc = new HTKKCMCXML(path).XDocument;
        }

        /// <summary>The text of message id, "" when there is none.</summary>
        public string GetMessage(string id)
        {
            // Single quotes are stripped so the id cannot close the quoted XPath literal early,
            // and an id that contains them is looked up without them. A null id throws. If IDs are
            // duplicated, SelectSingleNode returns the first one in document order.
            XmlNode node = doc.SelectSingleNode("/Message/Infor[@ID='" + id.Replace("'", "") + "']");
            // A missing id and an entry without a Msg attribute both give "", so callers cannot
            // tell either case from an empty message.
            return node == null || node.Attributes["Msg"] == null ? "" : node.Attributes["Msg"].Value;
        }
    }
}

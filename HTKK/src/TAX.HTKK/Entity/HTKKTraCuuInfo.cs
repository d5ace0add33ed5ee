using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// A declaration type of the search screen (Map.xml) and, once matched with a saved data
    /// file, that file's declaration: its period, version, supplementary number and totals.
    /// </summary>
    public class HTKKTraCuuInfo
    {
        public string ID { get; set; } = "";
        public string Caption { get; set; } = "";
        public string LoaiTK { get; set; } = "";
        public string DataFile { get; set; } = "";
        public string FileName { get; set; } = "";
        public string Day { get; set; } = "";
        public string Month { get; set; } = "";
        public string Year { get; set; } = "";
        public string KieuKy { get; set; } = "";
        public string STT { get; set; } = "";
        public string CheckValue { get; set; } = "";
        public string VersionAPP { get; set; } = "";
        public string VersionXML { get; set; } = "";
        public string KyTinhThueShow { get; set; } = "";
        public string KyKeKhai { get; set; } = "";
        public string Lan { get; set; } = "";
        public string LanXuatBan { get; set; } = "";
        public string ThueKhauTru { get; set; } = "";
        public string ThuePhaiNop { get; set; } = "";
        public string Ngay { get; set; } = "";
        public string Thang { get; set; } = "";
        public string Quy { get; set; } = "";
        public string TuNgay { get; set; } = "";
        public string DenNgay { get; set; } = "";
        public string TuThang { get; set; } = "";
        public string DenThang { get; set; } = "";
        public string DoanhNghiepHoatDongLienTuc { get; set; } = "";
        public string DonViTinhMa { get; set; } = "";
        public string DonViTinhTen { get; set; } = "";
        public string KieuKyHoanThue { get; set; } = "";
        public string MaHSDuAnDT { get; set; } = "";
        public string NganhNgheKD { get; set; } = "";
        public string NgayLapKHBS { get; set; } = "";
        public string NopTheoTinhCQT { get; set; } = "";
        public string ThuHo { get; set; } = "";
        public string TieuMucHachToan { get; set; } = "";
        public string maCQTCapCuc { get; set; } = "";
        public string tenCQTCapCuc { get; set; } = "";
        public string maCQTQuanLy { get; set; } = "";
        public string tenCQTQuanLy { get; set; } = "";
        public string maTinh { get; set; } = "";
        public string tenTinh { get; set; } = "";
        public string maXa { get; set; } = "";
        public string tenXa { get; set; } = "";
        public int ToChucCNDNVonChuyenNhuong { get; set; }
        /// <summary>The period's days as yyyyMMdd numbers (the search keeps a file when all lie in the range searched).</summary>
        public List<int> ListDateNumber { get; set; } = new List<int>();
        /// <summary>
        /// Unlike HTKKPeriodInfo.dicVar, both keys and values are strings here. That is why Copy
        /// can copy the entries shallowly and still get a fully separate dictionary.
        /// </summary>
        public Dictionary<string, string> dicVar { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// MemberwiseClone shares every reference field with the original. Strings need nothing
        /// more because they cannot change, but any new list, dictionary or other mutable field
        /// must also be copied here, or both objects will share it.
        /// </summary>
        public HTKKTraCuuInfo Copy()
        {
            HTKKTraCuuInfo c = (HTKKTraCuuInfo)MemberwiseClone();
            // Without a new list, adding a date to the copy would also add it to the original.
            c.ListDateNumber = new List<int>(ListDateNumber);
            c.dicVar = new Dictionary<string, string>(dicVar);
            return c;
        }
    }
}

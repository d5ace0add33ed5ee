using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// The place and tax-office catalogues and the small code lists of the declarations, read
    /// once from INTERFACE_INI\Catalogue_*.xml (&lt;Item Value="code###name[###parent]"/&gt;).
    /// Each maps the way its callers look it up: by the text shown (name -> code) or by the code
    /// (code -> name; districts, wards and managing tax offices).
    /// </summary>
    public static class HTKKWinDictionaryDiaDanh
    {
        /// <summary>The items of a catalogue: code, name and (third field) the parent code.</summary>
        private static List<string[]> Items(string file)
        {
            List<string[]> items = new List<string[]>();
            string path = HTKKConfig.INTERFACE_INI + "\\" + file;
            if (!File.Exists(path))
                return items;
            try
            {
                foreach (XmlNode node in new HTKKCMCXML(path).XDocument.GetElementsByTagName("Item"))
                {
                    string[] parts = (node.Attributes["Value"]?.Value ?? "").Split(new[] { "###" }, StringSplitOptions.None);
                    if (parts.Length > 1)
                        items.Add(new[] { parts[0], parts[1], parts.Length > 2 ? parts[2] : "" });
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log("HTKKWinDictionaryDiaDanh " + file, ex);
            }
            return items;
        }

        private static Dictionary<string, string> NameToCode(string file)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string[] i in Items(file))
                if (!dic.ContainsKey(i[1])) dic.Add(i[1], i[0]);
            return dic;
        }

        private static Dictionary<string, string> CodeToName(string file)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string[] i in Items(file))
                if (!dic.ContainsKey(i[0])) dic.Add(i[0], i[1]);
            return dic;
        }

        /// <summary>Code to name of a catalogue grouped by the parent code, with "ALL" holding every item.</summary>
        private static Dictionary<string, Dictionary<string, string>> ByParent(string file)
        {
            Dictionary<string, Dictionary<string, string>> dic = new Dictionary<string, Dictionary<string, string>> { { "ALL", new Dictionary<string, string>() } };
            foreach (string[] i in Items(file))
            {
                if (!dic.ContainsKey(i[2])) dic.Add(i[2], new Dictionary<string, string>());
                if (!dic[i[2]].ContainsKey(i[0])) dic[i[2]].Add(i[0], i[1]);
                if (!dic["ALL"].ContainsKey(i[0])) dic["ALL"].Add(i[0], i[1]);
            }
            return dic;
        }

        // Provinces (name -> code): the old list and the list after the 2025 merger.
        public static Dictionary<string, string> dicTinhTP = NameToCode("Catalogue_Tinh_Thanh.xml");
        public static Dictionary<string, string> dicTinhTPMoi = NameToCode("Catalogue_Tinh_Thanh_Moi.xml");
        public static Dictionary<string, string> TinhTP = CodeToName("Catalogue_Tinh_Thanh.xml");
        public static Dictionary<string, string> TinhTP_VN = CodeToName("Catalogue_Tinh_Thanh_VN.xml");
        // Districts and wards (code -> name), also by their province / district.
        public static Dictionary<string, string> dicQuanHuyen = CodeToName("Catalogue_Quan_Huyen.xml");
        public static Dictionary<string, Dictionary<string, string>> dicQuanHuyenByTinhTP = ByParent("Catalogue_Quan_Huyen.xml");
        public static Dictionary<string, string> dicPhuongXa = CodeToName("Catalogue_Phuong_Xa.xml");
        public static Dictionary<string, Dictionary<string, string>> dicPhuongXaByQuanHuyen = ByParent("Catalogue_Phuong_Xa.xml");
        public static List<DiaBanXa> _diaBanXa = Items("Catalogue_Phuong_Xa_Moi.xml").Select(i => new DiaBanXa { MaXa = i[0], TenXa = i[1] }).ToList();
        private static readonly Dictionary<string, Dictionary<string, string>> phuongXaMoiByTinh = ByParent("Catalogue_Phuong_Xa_Moi.xml");
        // Tax offices: departments (name -> code), managing offices (code -> name), and the
        // offices by the place they serve.
        public static Dictionary<string, string> CoQuanThueCapCuc = NameToCode("Catalogue_CQT_Cuc.xml");
        public static Dictionary<string, string> CoQuanThueQuanLy = CodeToName("Catalogue_CQT.xml");
        private static readonly Dictionary<string, Dictionary<string, string>> cqtByCuc = ByParent("Catalogue_CQT.xml");
        public static List<CoQuanThu> coQuanThus = Items("Catalogue_CQT.xml").Select(i => new CoQuanThu { Ma = i[0], Ten = i[1], MaCQT = i[2] }).ToList();
        /// <summary>The tax offices after the merger and the ward each serves (code###name###ward).</summary>
        public static List<CQTDiaBan> _cqtDiaBan = Items("Catalogue_CQT_Moi.xml").Select(i => new CQTDiaBan { MaCQT = i[0], TenCQT = i[1], MaXa = i[2] }).ToList();
        private static readonly List<string[]> cqtCucMoi = Items("Catalogue_CQT_Cuc_Moi.xml");
        // Provincial tax departments (name -> code).
        public static List<ThueTinh> thueTinhs = Items("Catalogue_Thue_Tinh.xml").Select(i => new ThueTinh { Ma = i[0], Ten = i[1], Matinhhieulucthue = i[2] }).ToList();
        public static Dictionary<string, string> dicThueTinh = thueTinhs.GroupBy(t => t.Ten).ToDictionary(g => g.Key, g => g.First().Ma);
        // Code lists of the declarations: those the screens look up by the text shown map it to its
        // code; those they look up by code map the code to its text (as their callers read them).
        public static Dictionary<string, string> QuocTich = NameToCode("Catalogue_Quoc_Tich.xml");
        public static Dictionary<string, string> QuocTichFull = NameToCode("Catalogue_Quoc_Tich_full.xml");
        public static Dictionary<string, string> QuocTichLangGieng = CodeToName("Catalogue_Quoc_Gia_Lang_Gieng.xml");
        public static Dictionary<string, string> QuocGia = CodeToName("Catalogue_Quoc_Gia_full.xml");
        public static Dictionary<string, string> GioiTinh = NameToCode("Catalogue_Gioi_Tinh.xml");
        public static Dictionary<string, string> QuanHe = NameToCode("Catalogue_Quan_He.xml");
        public static Dictionary<string, string> NoiCap = NameToCode("Catalogue_Noi_Cap.xml");
        public static Dictionary<string, string> LoaiGiayToTuyThan = NameToCode("Catalogue_Loai_Giay_To.xml");
        public static Dictionary<string, string> LinhVucHD = NameToCode("Catalogue_Linh_Vuc_HD.xml");
        public static Dictionary<string, string> KyPhatSinhHoanThue = CodeToName("Catalogue_Ky_Phat_Sinh_Hoan_Thue.xml");
        public static Dictionary<string, string> KhoanNopNSSHoanThue = CodeToName("Catalogue_Khoan_Nop_NSNN_Hoan_Thue.xml");
        public static Dictionary<string, string> LyDoGiaHan = NameToCode("Catalogue_Ly_Do_Gia_Han.xml");
        public static Dictionary<string, string> LyDoHoanThue = CodeToName("Catalogue_Ly_Do_Hoan_Thue.xml");
        public static Dictionary<string, string> LoaiHoanThue = CodeToName("Catalogue_Loai_Hoan_Thue.xml");
        public static Dictionary<string, string> ThueSuatHoanThue = CodeToName("Catalogue_Thue_Suat_Hoan_Thue.xml");
        public static Dictionary<string, string> PhuongPhapXacDinhGia = CodeToName("Catalogue_PPDG_TNDN_ND132.xml");
        public static Dictionary<string, string> DMNganhNgheCoDoanhThuCaoNhat = CodeToName("DM_NganhCoDoanhThuCao.xml");

        /// <summary>The provinces of a country (a nationality code): the Vietnamese ones for "VN", else none.</summary>
        public static Dictionary<string, string> getTinhTP(string maQuocGia)
        {
            return maQuocGia == "VN" || string.IsNullOrEmpty(maQuocGia) ? dicTinhTP : new Dictionary<string, string>();
        }

        /// <summary>The code of a district by its name within a province; "" when none.</summary>
        public static string getMaQuanHuyen(string tenQuanHuyen, string maTinh)
        {
            Dictionary<string, string> list = !string.IsNullOrEmpty(maTinh) && dicQuanHuyenByTinhTP.ContainsKey(maTinh) ? dicQuanHuyenByTinhTP[maTinh] : dicQuanHuyen;
            return list.FirstOrDefault(x => x.Value == tenQuanHuyen).Key ?? "";
        }

        /// <summary>The code of a ward by its name within a district; "" when none.</summary>
        public static string getMaPhuongXa(string tenPhuongXa, string maQuanHuyen)
        {
            Dictionary<string, string> list = !string.IsNullOrEmpty(maQuanHuyen) && dicPhuongXaByQuanHuyen.ContainsKey(maQuanHuyen) ? dicPhuongXaByQuanHuyen[maQuanHuyen] : dicPhuongXa;
            return list.FirstOrDefault(x => x.Value == tenPhuongXa).Key ?? "";
        }

        /// <summary>The wards of a district (code -> name); with code "999" the single ward named ten.</summary>
        public static Dictionary<string, string> getPhuongXa(string maQuanHuyen, string ten)
        {
            if (dicPhuongXaByQuanHuyen.ContainsKey(maQuanHuyen ?? ""))
                return dicPhuongXaByQuanHuyen[maQuanHuyen];
            return new Dictionary<string, string> { { maQuanHuyen ?? "", ten ?? "" } };
        }

        /// <summary>The wards (after the 2025 merger) of a province, code -> name; all of them for "".</summary>
        public static Dictionary<string, string> getDanhMucPhuongXaMoi(string maTinh)
        {
            string key = string.IsNullOrEmpty(maTinh) ? "ALL" : maTinh;
            return phuongXaMoiByTinh.ContainsKey(key) ? phuongXaMoiByTinh[key] : new Dictionary<string, string>();
        }

        /// <summary>The code of a ward (after the merger) by its name within a province; "" when none.</summary>
        public static string getMaPhuongXaMoi(string tenXa, string maTinh)
        {
            return getDanhMucPhuongXaMoi(maTinh).FirstOrDefault(x => x.Value == tenXa).Key ?? "";
        }

        /// <summary>The managing offices under a tax department (code -> name).</summary>
        public static Dictionary<string, string> getCoQuanThueQuanLybyMaCoQuanThueCapCuc(string maCQTCapCuc)
        {
            return cqtByCuc.ContainsKey(maCQTCapCuc ?? "") ? cqtByCuc[maCQTCapCuc] : new Dictionary<string, string>();
        }

        /// <summary>The code of a managing office by its name under a department; "" when none.</summary>
        public static string getMaCoQuanThueQuanLy(string maCQTCapCuc, string tenCQT)
        {
            Dictionary<string, string> list = cqtByCuc.ContainsKey(maCQTCapCuc ?? "") ? cqtByCuc[maCQTCapCuc] : CoQuanThueQuanLy;
            return list.FirstOrDefault(x => x.Value == tenCQT).Key ?? "";
        }

        /// <summary>The name of a tax department by code; for the taxpayer's header the code itself when unknown.</summary>
        public static string GetTenCoQuanThueCapCuc(string ma, bool isHeader)
        {
            string ten = CoQuanThueCapCuc.FirstOrDefault(x => x.Value == ma).Key;
            return ten ?? (isHeader ? ma : "");
        }

        public static string GetTenCoQuanThueQuanLy(string ma)
        {
            return ma != null && CoQuanThueQuanLy.ContainsKey(ma) ? CoQuanThueQuanLy[ma] : "";
        }

        /// <summary>The names of the regional tax departments after the merger.</summary>
        public static string[] getAllTextCqtCucMoi()
        {
            return cqtCucMoi.Where(i => i[2] == "").Select(i => i[1]).ToArray();
        }

        /// <summary>The names of the tax offices under the regional departments after the merger.</summary>
        public static string[] getAllTextCqtChiCucMoi()
        {
            return cqtCucMoi.Where(i => i[2] != "").Select(i => i[1]).ToArray();
        }

        /// <summary>The regional department (after the merger) a tax office belongs to: code -> name; empty when unknown.</summary>
        internal static KeyValuePair<string, string> getCqtCucMoiCuaChiCuc(string maChiCuc)
        {
            string[] office = cqtCucMoi.FirstOrDefault(i => i[0] == maChiCuc);
            string[] cuc = office == null ? null : cqtCucMoi.FirstOrDefault(i => i[0] == office[2]);
            return cuc == null ? new KeyValuePair<string, string>() : new KeyValuePair<string, string>(cuc[0], cuc[1]);
        }

        public static string getTenCqtMoiByMaCqt(string ma)
        {
            return cqtCucMoi.FirstOrDefault(i => i[0] == ma)?[1] ?? "";
        }

        public static string getMaCqtMoiByTenCqt(string ten)
        {
            return cqtCucMoi.FirstOrDefault(i => i[1] == ten)?[0] ?? "";
        }

        /// <summary>The settlement cases of a declaration (DM_TruongHopQuyetToan.xml, Item[@Menu] or all), code -> name.</summary>
        public static Dictionary<string, string> GetDataTruongHopQuyetToan(string menuID)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string path = HTKKConfig.INTERFACE_INI + "\\DM_TruongHopQuyetToan.xml";
            if (!File.Exists(path))
                return dic;
            foreach (XmlNode node in new HTKKCMCXML(path).XDocument.GetElementsByTagName("Item"))
            {
                if (node.Attributes["Menu"] != null && node.Attributes["Menu"].Value != menuID)
                    continue;
                string[] parts = (node.Attributes["Value"]?.Value ?? "").Split(new[] { "###" }, StringSplitOptions.None);
                if (parts.Length > 1 && !dic.ContainsKey(parts[0]))
                    dic.Add(parts[0], parts[1]);
            }
            return dic;
        }
    }
}

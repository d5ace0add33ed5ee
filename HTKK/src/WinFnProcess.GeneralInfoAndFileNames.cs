/*
 * Moves the shared declaration header between WinSettings.TTinChung and the separate
 * WinSettings.ToKhaiInfo, TTPeriodInfo and HTKKHeaderInfo objects, in both directions. It also
 * builds the file names and paths used for saved declarations, per-period data files and Excel
 * templates. BindToKhaiInfoToTTinChung fills TTinChung from the other three objects and
 * HTKKConfig, and BindTTChungToToKhaiInfo copies a filled TTinChung back.
 * GetDataFileNameExtend(periodInfo) makes a period and version suffix that the three-string
 * overload places under HTKKConfig.DATAFILES in a folder named by WinSettings.HTKKHeaderInfo.mst,
 * so that mst must be set first. Most failures are logged through HTKKFile.Log, and the name
 * builders then return an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml.XPath;
using System.Xml;
using System.Reflection;

using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
#region
using TAX.HTKK.ComputeHash;
using FarPoint.Win.Spread;
using FarPoint.Excel;
#endregion
using TAX.HTKK.Business;
using System.Data.Odbc;
using System.Security.Cryptography.X509Certificates;
using Ionic;

namespace HTKK
{
    public partial class WinFnProcess
    {


        /// <summary>
        /// Fills WinSettings.TTinChung field by field. Service identity comes from HTKKConfig,
        /// declaration identity from ToKhaiInfo, period data from TTPeriodInfo, and taxpayer, tax
        /// office and agent data from HTKKHeaderInfo. The values are plain assignments, so
        /// TTinChung holds whatever those objects contain at call time. Call it only after the
        /// three source objects are filled for the current declaration.
        /// </summary>
        public static void BindToKhaiInfoToTTinChung()
        {
            try
            {
                WinSettings.TTinChung.maDVu = HTKKConfig.MA_DICH_VU;
                WinSettings.TTinChung.tenDVu = HTKKConfig.TEN_DICH_VU;
                WinSettings.TTinChung.pbanDVu = HTKKConfig.VERSION;
                WinSettings.TTinChung.ttinNhaCCapDVu = HTKKConfig.THONG_TIN_NHA_CUNG_CAP;

                WinSettings.TTinChung.maTKhai = WinSettings.ToKhaiInfo.MaToKhai;
                WinSettings.TTinChung.tenTKhai = WinSettings.ToKhaiInfo.TenToKhai;
                WinSettings.TTinChung.moTaBMau = WinSettings.ToKhaiInfo.MoTaBieuMau;

                // Only declarations of type "B" take VersionKBSXML as the XML version. Every other
                // type takes VersionXML.
                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    WinSettings.TTinChung.pbanTKhaiXML = WinSettings.ToKhaiInfo.VersionKBSXML;
                }
                else
                {
                    WinSettings.TTinChung.pbanTKhaiXML = WinSettings.ToKhaiInfo.VersionXML;
                }

                WinSettings.TTinChung.loaiTKhai = WinSettings.TTPeriodInfo.LoaiToKhai;
                WinSettings.TTinChung.soLan = WinSettings.TTPeriodInfo.SoLan;
                WinSettings.TTinChung.kieuKy = WinSettings.TTPeriodInfo.KieuKy;
                WinSettings.TTinChung.kyKKhai = WinSettings.TTPeriodInfo.kyKKhai;
                WinSettings.TTinChung.kyKKhaiTuNgay = WinSettings.TTPeriodInfo.TuNgay;
                WinSettings.TTinChung.kyKKhaiDenNgay = WinSettings.TTPeriodInfo.DenNgay;
                WinSettings.TTinChung.kyKKhaiTuThang = WinSettings.TTPeriodInfo.TuThang;
                WinSettings.TTinChung.kyKKhaiDenThang = WinSettings.TTPeriodInfo.DenThang;

                WinSettings.TTinChung.maCQTNoiNop = WinSettings.HTKKHeaderInfo.maCQTNoiNop;
                WinSettings.TTinChung.tenCQTNoiNop = WinSettings.HTKKHeaderInfo.tenCQTNoiNop;
                WinSettings.TTinChung.maCQTCapCuc = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
                WinSettings.TTinChung.tenCQTCapCuc = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;

                WinSettings.TTinChung.maDonViTinh = WinSettings.TTPeriodInfo.DonViTinhMa;
                WinSettings.TTinChung.tenDonViTinh = WinSettings.TTPeriodInfo.DonViTinhTen;

                WinSettings.TTinChung.ngay = WinSettings.TTPeriodInfo.Ngay;
                // ngayLapTKhai and phuongXa are always blanked here, whatever the sources hold.
                WinSettings.TTinChung.ngayLapTKhai = string.Empty;
                WinSettings.TTinChung.nguoiKy = WinSettings.HTKKHeaderInfo.nguoiKy;
                // ngayKy is the current local date and not a stored value. In a .NET custom format
                // the "/" is the culture's date separator, so the text follows the current
                // culture, for example "05/03/yyyy" where the separator is "/".
                WinSettings.TTinChung.ngayKy = DateTime.Now.ToString("dd/MM/yyyy");
                WinSettings.TTinChung.nganhNgheKD = WinSettings.HTKKHeaderInfo.nganhNgheKD;
                WinSettings.TTinChung.mst = WinSettings.HTKKHeaderInfo.mst;
                WinSettings.TTinChung.tenNNT = WinSettings.HTKKHeaderInfo.tenNNT;
                WinSettings.TTinChung.dchiNNT = WinSettings.HTKKHeaderInfo.dchiNNT;
                WinSettings.TTinChung.phuongXa = string.Empty;

                WinSettings.TTinChung.maHuyenNNT = WinSettings.HTKKHeaderInfo.maHuyenNNT;

                WinSettings.TTinChung.tenXaPhuongNNT = WinSettings.HTKKHeaderInfo.tenXaPhuongNNT;
                WinSettings.TTinChung.maXaPhuongNNT = WinSettings.HTKKHeaderInfo.maXaPhuongNNT;

                WinSettings.TTinChung.maTinhNNT = WinSettings.HTKKHeaderInfo.maTinhNNT;
                WinSettings.TTinChung.tenTinhNNT = WinSettings.HTKKHeaderInfo.tenTinhNNT;

                WinSettings.TTinChung.dthoaiNNT = WinSettings.HTKKHeaderInfo.dthoaiNNT;
                WinSettings.TTinChung.faxNNT = WinSettings.HTKKHeaderInfo.faxNNT;
                WinSettings.TTinChung.emailNNT = WinSettings.HTKKHeaderInfo.emailNNT;

                WinSettings.TTinChung.mstDLyThue = WinSettings.HTKKHeaderInfo.mstDLyThue;
                WinSettings.TTinChung.tenDLyThue = WinSettings.HTKKHeaderInfo.tenDLyThue;
                WinSettings.TTinChung.dchiDLyThue = WinSettings.HTKKHeaderInfo.dchiDLyThue;
                WinSettings.TTinChung.maHuyenDLyThue = WinSettings.HTKKHeaderInfo.maHuyenDLyThue;
                WinSettings.TTinChung.tenHuyenDLyThue = WinSettings.HTKKHeaderInfo.tenHuyenDLyThue;
                WinSettings.TTinChung.tenXaPhuongDLyThue = WinSettings.HTKKHeaderInfo.tenXaPhuongDLyThue;
                WinSettings.TTinChung.maXaPhuongDlyThue = WinSettings.HTKKHeaderInfo.maXaPhuongDlyThue;
                List<string> lstMaToKhai = new List<string>() { "73", "56" };
                if (lstMaToKhai.Contains(WinSettings.MenuID))
                {
                    WinSettings.TTinChung.maHuyenDLyThue = WinSettings.HTKKHeaderInfo.maHuyenDLyThue;
                    WinSettings.TTinChung.maTinhDLyThue = WinSettings.HTKKHeaderInfo.tenTinhDLyThue;
                }
                // The agent's province name and code are copied here for every menu.
                WinSettings.TTinChung.tenTinhDLyThue = WinSettings.HTKKHeaderInfo.tenTinhDLyThue;
                WinSettings.TTinChung.maTinhDLyThue = WinSettings.HTKKHeaderInfo.maTinhDLyThue;

                WinSettings.TTinChung.dthoaiDLyThue = WinSettings.HTKKHeaderInfo.dthoaiDLyThue;
                WinSettings.TTinChung.faxDLyThue = WinSettings.HTKKHeaderInfo.faxDLyThue;
                WinSettings.TTinChung.emailDLyThue = WinSettings.HTKKHeaderInfo.emailDLyThue;

                WinSettings.TTinChung.soHDongDLyThue = WinSettings.HTKKHeaderInfo.soHDongDLyThue;
                WinSettings.TTinChung.ngayKyHDDLyThue = WinSettings.HTKKHeaderInfo.ngayKyHDDLyThue;
                WinSettings.TTinChung.tenNVienDLyThue = WinSettings.HTKKHeaderInfo.tenNVienDLyThue;

                WinSettings.TTinChung.cchiHNghe = WinSettings.HTKKHeaderInfo.cchiHNghe;

                WinSettings.TTinChung.thang = WinSettings.TTPeriodInfo.Thang;
                WinSettings.TTinChung.quy = WinSettings.TTPeriodInfo.Quy;
                WinSettings.TTinChung.nam = WinSettings.TTPeriodInfo.Nam;

                WinSettings.TTinChung.SoTKNganHang = WinSettings.HTKKHeaderInfo.SoTKNganHang;
                WinSettings.TTinChung.TenDonViChuQuan = WinSettings.HTKKHeaderInfo.TenDonViChuQuan;
                WinSettings.TTinChung.MaSoThueDonViChuQuan = WinSettings.HTKKHeaderInfo.MaSoThueDonViChuQuan;
            }
            catch (Exception ex)
            {
                // After logging, the exception is rethrown, so the caller sees the failure. Fields
                // assigned before the failing line keep their new values.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw;
            }
        }

        /// <summary>
        /// Copies a filled WinSettings.TTinChung back into ToKhaiInfo, TTPeriodInfo and
        /// HTKKHeaderInfo, roughly the reverse of BindToKhaiInfoToTTinChung. Not every field goes
        /// back: ngayLapTKhai, nguoiKy and phuongXa are cleared on TTinChung itself, and ngayKy is
        /// reset to the current date.
        /// </summary>
        public static void BindTTChungToToKhaiInfo()
        {
            try
            {
                WinSettings.ToKhaiInfo.MaToKhai = WinSettings.TTinChung.maTKhai;
                WinSettings.ToKhaiInfo.TenToKhai = WinSettings.TTinChung.tenTKhai;
                WinSettings.ToKhaiInfo.MoTaBieuMau = WinSettings.TTinChung.moTaBMau;
                // The stored XML version goes into VersionXMLOld, not VersionXML, so the version
                // currently set on ToKhaiInfo keeps its value.
                WinSettings.ToKhaiInfo.VersionXMLOld = WinSettings.TTinChung.pbanTKhaiXML;

                WinSettings.TTPeriodInfo.LoaiToKhai = WinSettings.TTinChung.loaiTKhai;
                WinSettings.TTPeriodInfo.SoLan = WinSettings.TTinChung.soLan;
                WinSettings.TTPeriodInfo.KieuKy = WinSettings.TTinChung.kieuKy;

                WinSettings.TTPeriodInfo.kyKKhai = WinSettings.TTinChung.kyKKhai;
                WinSettings.TTPeriodInfo.TuNgay = WinSettings.TTinChung.kyKKhaiTuNgay;
                WinSettings.TTPeriodInfo.DenNgay = WinSettings.TTinChung.kyKKhaiDenNgay;
                WinSettings.TTPeriodInfo.TuThang = WinSettings.TTinChung.kyKKhaiTuThang;
                WinSettings.TTPeriodInfo.DenThang = WinSettings.TTinChung.kyKKhaiDenThang;

                WinSettings.HTKKHeaderInfo.maCQTNoiNop = WinSettings.TTinChung.maCQTNoiNop;
                WinSettings.HTKKHeaderInfo.tenCQTNoiNop = WinSettings.TTinChung.tenCQTNoiNop;
                WinSettings.HTKKHeaderInfo.maCQTCapCuc = WinSettings.TTinChung.maCQTCapCuc;
                WinSettings.HTKKHeaderInfo.tenCQTCapCuc = WinSettings.TTinChung.tenCQTCapCuc;
                // Unlike the other lines around it, this writes to TTinChung and clears its
                // creation date.
                WinSettings.TTinChung.ngayLapTKhai = string.Empty;

                WinSettings.HTKKHeaderInfo.SoTKNganHang = WinSettings.TTinChung.SoTKNganHang;
                WinSettings.HTKKHeaderInfo.TenDonViChuQuan = WinSettings.TTinChung.TenDonViChuQuan;
                WinSettings.HTKKHeaderInfo.MaSoThueDonViChuQuan = WinSettings.TTinChung.MaSoThueDonViChuQuan;

                // The signer name is cleared and the signing date reset to the current date in
                // "dd/MM/yyyy". Both are taken from HTKKHeaderInfo again when
                // BindToKhaiInfoToTTinChung runs next.
                WinSettings.TTinChung.nguoiKy = string.Empty;
                WinSettings.TTinChung.ngayKy = DateTime.Now.ToString("dd/MM/yyyy");
                WinSettings.HTKKHeaderInfo.nganhNgheKD = WinSettings.TTinChung.nganhNgheKD;
                WinSettings.HTKKHeaderInfo.mst = WinSettings.TTinChung.mst;
                WinSettings.HTKKHeaderInfo.tenNNT = WinSettings.TTinChung.tenNNT;
                WinSettings.HTKKHeaderInfo.dchiNNT = WinSettings.TTinChung.dchiNNT;
                WinSettings.TTinChung.phuongXa = string.Empty;


                WinSettings.TTinChung.maHuyenNNT = WinSettings.TTinChung.maHuyenNNT;
                WinSettings.HTKKHeaderInfo.tenXaPhuongNNT = WinSettings.TTinChung.tenXaPhuongNNT;
                WinSettings.HTKKHeaderInfo.maXaPhuongNNT = WinSettings.TTinChung.maXaPhuongNNT;
                WinSettings.HTKKHeaderInfo.tenHuyenNNT = WinSettings.TTinChung.tenHuyenNNT;

                WinSettings.TTinChung.maTinhNNT = WinSettings.TTinChung.maTinhNNT;
                WinSettings.HTKKHeaderInfo.tenTinhNNT = WinSettings.TTinChung.tenTinhNNT;

                WinSettings.HTKKHeaderInfo.dthoaiNNT = WinSettings.TTinChung.dthoaiNNT;
                WinSettings.HTKKHeaderInfo.faxNNT = WinSettings.TTinChung.faxNNT;
                WinSettings.HTKKHeaderInfo.emailNNT = WinSettings.TTinChung.emailNNT;

                WinSettings.HTKKHeaderInfo.mstDLyThue = WinSettings.TTinChung.mstDLyThue;
                WinSettings.HTKKHeaderInfo.tenDLyThue = WinSettings.TTinChung.tenDLyThue;
                WinSettings.HTKKHeaderInfo.dchiDLyThue = WinSettings.TTinChung.dchiDLyThue;

                WinSettings.TTinChung.maHuyenDLyThue = WinSettings.TTinChung.maHuyenDLyThue;
                WinSettings.HTKKHeaderInfo.tenHuyenDLyThue = WinSettings.TTinChung.tenHuyenDLyThue;
                WinSettings.HTKKHeaderInfo.tenXaPhuongDLyThue = WinSettings.TTinChung.tenXaPhuongDLyThue;
                WinSettings.HTKKHeaderInfo.maXaPhuongDlyThue = WinSettings.TTinChung.maXaPhuongDlyThue;

                WinSettings.TTinChung.maTinhDLyThue = WinSettings.TTinChung.maTinhDLyThue;
                WinSettings.HTKKHeaderInfo.tenTinhDLyThue = WinSettings.TTinChung.tenTinhDLyThue;

                WinSettings.HTKKHeaderInfo.dthoaiDLyThue = WinSettings.TTinChung.dthoaiDLyThue;
                WinSettings.HTKKHeaderInfo.faxDLyThue = WinSettings.TTinChung.faxDLyThue;
                WinSettings.HTKKHeaderInfo.emailDLyThue = WinSettings.TTinChung.emailDLyThue;

                WinSettings.HTKKHeaderInfo.soHDongDLyThue = WinSettings.TTinChung.soHDongDLyThue;
                WinSettings.HTKKHeaderInfo.ngayKyHDDLyThue = WinSettings.TTinChung.ngayKyHDDLyThue;
                WinSettings.HTKKHeaderInfo.tenNVienDLyThue = WinSettings.TTinChung.tenNVienDLyThue;

                WinSettings.HTKKHeaderInfo.cchiHNghe = WinSettings.TTinChung.cchiHNghe;
            }
            catch (Exception ex)
            {
                // Here the exception is only logged and not rethrown. The caller goes on with
                // whatever fields were copied before the failure.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Builds a dash-separated save name from the tax office, tax code, form file code, period
        /// and submission number. For example, cqt "ABCxyz", mst "1234567890", MaFile "F", TuThang
        /// "01/yyyy", DenThang "03/yyyy" and SoLan "1" give "ABC-1234567890000-F-01yyyy03yyyy-L01".
        /// Any exception, such as a tax office name shorter than three characters or a null field,
        /// is logged, and an empty string is returned.
        /// </summary>
        public static string GetFileNameToSave(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo periodInfo, HTKKHeaderInfo HeaderInfo)
        {
            string FileName = string.Empty;
            try
            {
                string mstNNT = string.Empty;
                // Only the tax office name comes from HeaderInfo. The tax code is read from
                // WinSettings.HTKKHeaderInfo below, not from the HeaderInfo parameter.
                string cqtCapCuc = HeaderInfo.tenCQTCapCuc;

                // Pads first and removes dashes second. A 10-digit code such as "1234567890"
                // becomes "1234567890000". A 14-character code with a branch suffix, such as
                // "1234567890-001", is not padded and becomes "1234567890001".
                mstNNT = WinSettings.HTKKHeaderInfo.mst.PadRight(13, '0').Replace("-", string.Empty);

                // PadLeft only widens and never cuts. "1" gives "L01", "12" gives "L12" and "123"
                // stays "L123".
                string strSoLan = "L" + periodInfo.SoLan.PadLeft(2, '0');

                // Substring(0, 3) throws if the name has fewer than three characters or is null.
                // The catch then returns an empty file name.
                FileName = cqtCapCuc.Substring(0, 3) + "-" + mstNNT + "-" + ToKhaiInfo.MaFile;

                // Only KieuKy "11" adds a "-Y" plus year part. The month and day parts below are
                // added for any period type whose fields are non-empty.
                if (periodInfo.KieuKy == "11")
                {
                    FileName = FileName + "-" + "Y" + periodInfo.Nam;
                }

                // Only the month-range start gets a leading dash. The end month and the day parts
                // are joined straight on, so "01/yyyy" and "03/yyyy" give "-01yyyy03yyyy".
                if (periodInfo.TuThang != null && periodInfo.TuThang != string.Empty)
                {
                    FileName = FileName + "-" + periodInfo.TuThang.Replace("/", string.Empty);
                }

                if (periodInfo.DenThang != null && periodInfo.DenThang != string.Empty)
                {
                    FileName = FileName + periodInfo.DenThang.Replace("/", string.Empty);
                }

                if (periodInfo.TuNgay != null && periodInfo.TuNgay != string.Empty)
                {
                    FileName = FileName + periodInfo.TuNgay.Replace("/", string.Empty);
                }

                if (periodInfo.DenNgay != null && periodInfo.DenNgay != string.Empty)
                {
                    FileName = FileName + periodInfo.DenNgay.Replace("/", string.Empty);
                }

                // The submission number always comes last, after one more dash.
                FileName = FileName + "-" + strSoLan;
            }
            catch (Exception ex)
            {
                // Log Error
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Reset File Name in case error
                FileName = string.Empty;
            }
            return FileName;
        }

        /// <summary>
        /// Builds the period part of a data file name from periodInfo. The shape depends on KieuKy
        /// ("M", "Q", "Y", "D", "D_D", or anything else) and, inside each, on menuID. The result
        /// always ends with the XML version with its dots removed, for example "2.0.9" giving
        /// "209". Any exception, such as a null field that the chosen branch reads, is logged, and
        /// an empty string is returned. The three-string overload places this suffix into the full
        /// path.
        /// </summary>
        public static string GetDataFileNameExtend(HTKKPeriodInfo periodInfo)
        {
            string dataFileName = string.Empty;
            try
            {
                string strMaTieuMuc = "";
                string strVersionXML = periodInfo.VersionXML;
                string strMonth = periodInfo.Thang, strDate = periodInfo.Ngay, strQuarter = periodInfo.Quy, strYear = periodInfo.Nam, strMenuID = periodInfo.menuID;
                strVersionXML = !string.IsNullOrEmpty(strVersionXML) ? strVersionXML.Replace(".", string.Empty) : string.Empty;
                // Menu IDs are wrapped in "~" so that IndexOf("~" + id + "~") matches whole codes
                // only. For example "4" does not match inside "~40~" or "~44~".
                string menuIDTieuMuc = "~98~92~08~40~42~44~M8~M9~K2~K3~J9~J8~J7~E2~E3~E4~E5~E6~E7~E9~D7~D8~D9~";
                string menuIDNew = "~J3~Q7~Q5~Q6~";
                // The account-code tag is set only for the listed menus. TieuMucHachToanVal "1",
                // "2" and "3" map to "DT", "KTN" and "CD". Any other value, and every unlisted
                // menu, leaves it empty. A null TieuMucHachToanVal on a listed menu throws, and
                // the catch returns "".
                if (menuIDTieuMuc.IndexOf("~" + periodInfo.menuID + "~") > -1)
                {
                    if (periodInfo.TieuMucHachToanVal.Equals("1"))
                        strMaTieuMuc = "DT";
                    else if (periodInfo.TieuMucHachToanVal.Equals("2"))
                        strMaTieuMuc = "KTN";
                    else if (periodInfo.TieuMucHachToanVal.Equals("3"))
                        strMaTieuMuc = "CD";
                }

                if (periodInfo.KieuKy == "M")
                {
                    if (menuIDTieuMuc.IndexOf("~" + periodInfo.menuID + "~") > -1)
                    {
                        // Example: DonViTinhMa "X", TieuMucHachToanVal "1", Thang "05", Nam "yyyy"
                        // and version "209" give "_XDT_05yyyy_209". With no unit code the result
                        // starts with the tag, as in "DT_05yyyy_209".
                        dataFileName = (!string.IsNullOrEmpty(periodInfo.DonViTinhMa) ? "_" + periodInfo.DonViTinhMa : "") + strMaTieuMuc + "_" + periodInfo.Thang + periodInfo.Nam + "_" + strVersionXML;
                    }
                    else
                        dataFileName = periodInfo.Thang + periodInfo.Nam + "_" + strVersionXML;
                }
                else if (periodInfo.KieuKy == "Q")
                {
                    // A quarter with both a start and an end month takes the month-range form,
                    // such as "Q01yyyy_01yyyy_03yyyy_209" for Quy "1". Listed menus prefix the
                    // account tag.
                    if (!HTKKFormater.isNullString(periodInfo.TuThang) && !HTKKFormater.isNullString(periodInfo.DenThang))
                    {
                        if ((periodInfo.menuID.Equals("42")) || (menuIDTieuMuc.IndexOf("~" + periodInfo.menuID + "~") > -1))
                        {
                            dataFileName = strMaTieuMuc + "Q0" + periodInfo.Quy + periodInfo.Nam + "_" + periodInfo.TuThang.Replace("/", string.Empty) + "_" + periodInfo.DenThang.Replace("/", string.Empty) + "_" + strVersionXML;
                        }
                        else
                        {
                            dataFileName = "Q0" + periodInfo.Quy + periodInfo.Nam + "_" + periodInfo.TuThang.Replace("/", string.Empty) + "_" + periodInfo.DenThang.Replace("/", string.Empty) + "_" + strVersionXML;
                        }
                    }
                    else if (periodInfo.menuID.Equals("A1"))
                    {
                        // Menu "A1" uses the day range and unit code instead of the quarter
                        // number.
                        dataFileName = periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", string.Empty) + "_" + periodInfo.DenNgay.Replace("/", string.Empty) + "_" + periodInfo.DonViTinhMa + "_" + strVersionXML;
                    }
                    else if (periodInfo.menuID.Equals("A1") || periodInfo.menuID.Equals("A3"))
                    {
                        dataFileName = "Q0" + periodInfo.Quy + periodInfo.Nam + "_" + strVersionXML;
                    }
                    else if (periodInfo.menuID.Equals("10") || periodInfo.menuID.Equals("67"))
                    {
                        // Menus "10" and "67" use "0" plus the quarter without the letter, so Quy
                        // "2" gives "02yyyy_209".
                        dataFileName = "0" + periodInfo.Quy + periodInfo.Nam + "_" + strVersionXML;
                    }
                    else
                    {
                        dataFileName = "Q0" + periodInfo.Quy + periodInfo.Nam + "_" + strVersionXML;
                    }
                }
                else if (periodInfo.KieuKy == "Y")
                {
                    // For these menus, TuThang and DenThang are read without a null check. A
                    // missing month throws, and the method returns "".
                    if (periodInfo.menuID.Equals("93") || periodInfo.menuID.Equals("89") || periodInfo.menuID.Equals("44") || periodInfo.menuID.Equals("42") || menuIDTieuMuc.IndexOf("~" + periodInfo.menuID + "~") > -1)
                    {
                        dataFileName = (!string.IsNullOrEmpty(periodInfo.DonViTinhMa) ? "_" + periodInfo.DonViTinhMa : "") + strMaTieuMuc + "_" + periodInfo.Nam + "_" + periodInfo.TuThang.Replace("/", string.Empty) + "_" + periodInfo.DenThang.Replace("/", string.Empty) + "_" + strVersionXML;
                    }
                    else if (periodInfo.menuID.Equals("95"))
                    {
                        // Menu "95" uses the submission number as it is, without padding, such as
                        // "L1_yyyy_209".
                        dataFileName = "L" + periodInfo.SoLan + "_" + periodInfo.Nam + "_" + strVersionXML;
                    }
                    else if (!HTKKFormater.isNullString(periodInfo.TuThang) && !HTKKFormater.isNullString(periodInfo.DenThang))
                    {
                        dataFileName = periodInfo.Nam + "_" + periodInfo.TuThang.Replace("/", string.Empty) + "_" + periodInfo.DenThang.Replace("/", string.Empty) + "_" + strVersionXML;
                    }
                    else
                    {
                        // When no month range is given, these menus fall back to the day range.
                        // The unit code is added for "78", and the raw TieuMucHachToanVal is the
                        // prefix for "E8". All other menus get only year and version.
                        if (periodInfo.menuID.Equals("78"))
                        {
                            dataFileName = periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", string.Empty) + "_" + periodInfo.DenNgay.Replace("/", string.Empty) + "_" + periodInfo.DonViTinhMa + "_" + strVersionXML;
                        }
                        else if (periodInfo.menuID.Equals("53") || periodInfo.menuID.Equals("83"))
                        {
                            dataFileName = periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", string.Empty) + "_" + periodInfo.DenNgay.Replace("/", string.Empty) + "_" + strVersionXML;
                        }
                        else if (periodInfo.menuID.Equals("E8"))
                        {
                            dataFileName = periodInfo.TieuMucHachToanVal + "_" + periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", string.Empty) + "_" + periodInfo.DenNgay.Replace("/", string.Empty) + "_" + strVersionXML;

                        }
                        else if (periodInfo.menuID.Equals("K8") || periodInfo.menuID.Equals("N8") || periodInfo.menuID.Equals("03")
                            || menuIDNew.IndexOf("~" + periodInfo.menuID + "~") >= 0)
                        {
                            dataFileName = periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", string.Empty) + "_" + periodInfo.DenNgay.Replace("/", string.Empty) + "_" + strVersionXML;

                        }
                        else
                            dataFileName = periodInfo.Nam + "_" + strVersionXML;
                    }
                }
                else if (periodInfo.KieuKy == "D")
                {
                    // For daily periods the branch depends on whether an edition number
                    // (LanXuatBan) and an account value are present. strMaTieuMuc is still empty
                    // for menus not in the tag list, even when TieuMucHachToanVal is set.
                    if (!HTKKFormater.isNullString(periodInfo.LanXuatBan) && !HTKKFormater.isNullString(periodInfo.TieuMucHachToanVal))
                    {
                        dataFileName = strMaTieuMuc + "_L" + periodInfo.LanXuatBan + "_" + periodInfo.Ngay + periodInfo.Thang + periodInfo.Nam + "_" + strVersionXML;
                    }
                    else if (HTKKFormater.isNullString(periodInfo.LanXuatBan) && !HTKKFormater.isNullString(periodInfo.TieuMucHachToanVal))
                    {
                        dataFileName = (!string.IsNullOrEmpty(periodInfo.DonViTinhMa) ? "_" + periodInfo.DonViTinhMa : "") + strMaTieuMuc + "_" + periodInfo.Ngay + periodInfo.Thang + periodInfo.Nam + "_" + strVersionXML;
                    }
                    else if (strMenuID == "47" || strMenuID == "K7")
                    {
                        // Menus "47" and "K7" add "CTDC" or "LNDC" depending on periodInfo.CTDC,
                        // such as "0105yyyy_CTDC_209".
                        dataFileName = periodInfo.Ngay + periodInfo.Thang + periodInfo.Nam + "_" + (periodInfo.CTDC ? "CTDC" : "LNDC") + "_" + strVersionXML;
                    }
                    else
                        dataFileName = periodInfo.Ngay + periodInfo.Thang + periodInfo.Nam + strVersionXML;
                }
                else if (periodInfo.KieuKy == "D_D")
                {
                    // "D_D" uses only the day range with slashes removed, such as
                    // "01mmyyyy_15mmyyyy_209".
                    dataFileName = periodInfo.TuNgay.Replace("/", string.Empty) + "_" + periodInfo.DenNgay.Replace("/", string.Empty) + "_" + strVersionXML;
                }
                else
                    dataFileName = "_" + strVersionXML;
            }
            catch (Exception ex)
            {
                // Log Error
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                dataFileName = string.Empty;
            }
            return dataFileName;
        }

        /// <summary>
        /// Defines the name of the data file based on the input parameters strDataFileNameSaveExtend and strVersionXML
        /// </summary>
        /// <param name="strDataFileNameSaveExtend">
        /// The str Data File Name Save Extend.
        /// </param>
        /// <param name="strVersionXML">
        /// The str Version XML.
        /// </param>
        /// <returns>
        /// A string that represents the name of the data file
        /// </returns>
        public static string GetDataFileNameExtend(string strDataFileNameSaveExtend, string strVersionXML, string strDataFile)
        {
            string dataFileName = string.Empty;
            try
            {
                // "HEADER" ignores the suffix and the version and always maps to
                // DATAFILES\<mst>\HEADER.xml. Every other data file name joins the application
                // version, XML version, data file name and suffix with "_". A suffix that itself
                // starts with "_" therefore gives a double underscore. The path depends on
                // WinSettings.HTKKHeaderInfo.mst, not on a parameter.
                if (strDataFile == "HEADER")
                    dataFileName = string.Format("{0}\\{1}\\{2}.xml", HTKKConfig.DATAFILES, WinSettings.HTKKHeaderInfo.mst, strDataFile);
                else
                    dataFileName = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + HTKKConfig.VERSION + "_" + strVersionXML + "_" + strDataFile + "_" + strDataFileNameSaveExtend + ".xml";
            }
            catch (Exception ex)
            {
                // Log Error
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                dataFileName = string.Empty;
            }
            return dataFileName;
        }

        /// <summary>
        /// Maps a month key "T_0001" to "T_0012" to its quarter key with the year appended. For
        /// example, "T_0005" with year "yyyy" gives a single item "Q_0002yyyy". The list holds at
        /// most one element. Any other month text, including null, matches no case and returns an
        /// empty list.
        /// </summary>
        public static List<string> GetQuyByThang(string strThang, string strNam)
        {
            List<string> lstQuy = new List<string>();
            switch (strThang)
            {
                case "T_0001":
                    lstQuy.Add("Q_0001" + strNam);
                    break;
                case "T_0002":
                    lstQuy.Add("Q_0001" + strNam);
                    break;
                case "T_0003":
                    lstQuy.Add("Q_0001" + strNam);
                    break;
                case "T_0004":
                    lstQuy.Add("Q_0002" + strNam);
                    break;
                case "T_0005":
                    lstQuy.Add("Q_0002" + strNam);
                    break;
                case "T_0006":
                    lstQuy.Add("Q_0002" + strNam);
                    break;
                case "T_0007":
                    lstQuy.Add("Q_0003" + strNam);
                    break;
                case "T_0008":
                    lstQuy.Add("Q_0003" + strNam);
                    break;
                case "T_0009":
                    lstQuy.Add("Q_0003" + strNam);
                    break;
                case "T_0010":
                    lstQuy.Add("Q_0004" + strNam);
                    break;
                case "T_0011":
                    lstQuy.Add("Q_0004" + strNam);
                    break;
                case "T_0012":
                    lstQuy.Add("Q_0004" + strNam);
                    break;
            }
            return lstQuy;
        }

        /// <summary>
        /// Returns the Excel input template path under INTERFACE_TEMPLATES\Excel. "HEADER" has no
        /// version suffix. Other forms add "_" and the XML version without dots, so folder "F" with
        /// version "2.0.9" gives "F_209.xls". A null VersionXML throws, and "" is returned.
        /// </summary>
        public static string GetInterfaceTemplateExcel(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string interfaceTemplateExcel = string.Empty;
            try
            {
                if (ToKhaiInfo.FolderName == "HEADER")
                    interfaceTemplateExcel = HTKKConfig.INTERFACE_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + ".xls";
                else
                    interfaceTemplateExcel = HTKKConfig.INTERFACE_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + "_" + ToKhaiInfo.VersionXML.Replace(".", string.Empty) + ".xls";
            }
            catch (Exception ex)
            {
                // Log Error
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                interfaceTemplateExcel = string.Empty;
            }
            return interfaceTemplateExcel;
        }

        /// <summary>
        /// The ToKhaiInfo argument is not used. This always returns the Xml template folder under
        /// INTERFACE_TEMPLATES, with a trailing backslash, so callers append the file name
        /// themselves.
        /// </summary>
        public static string GetInterfaceTemplateKBSXml(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string interfaceTemplateXml = string.Empty;
            try
            {
                interfaceTemplateXml = HTKKConfig.INTERFACE_TEMPLATES + "\\Xml\\";
            }
            catch (Exception ex)
            {
                // Log Error
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                interfaceTemplateXml = string.Empty;
            }
            return interfaceTemplateXml;
        }

        /// <summary>
        /// Same naming as the input template but under REPORT_TEMPLATES, giving the Excel report
        /// layout for the form and XML version.
        /// </summary>
        public static string GetReportTemplatesExcel(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string reportTemplatesExcel = string.Empty;
            try
            {
                if (ToKhaiInfo.FolderName == "HEADER")
                    reportTemplatesExcel = HTKKConfig.REPORT_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + ".xls";
                else
                    reportTemplatesExcel = HTKKConfig.REPORT_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + "_" + ToKhaiInfo.VersionXML.Replace(".", string.Empty) + ".xls";
            }
            catch (Exception ex)
            {
                // Log Error
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                reportTemplatesExcel = string.Empty;
            }
            return reportTemplatesExcel;
        }

        /// <summary>
        /// Builds exactly the same path as GetInterfaceTemplateExcel, so the validation template is
        /// the input template file itself.
        /// </summary>
        public static string GetInterfaceTemplateValidate(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string interfaceTemplateValidate = string.Empty;
            try
            {
                if (ToKhaiInfo.FolderName == "HEADER")
                    interfaceTemplateValidate = HTKKConfig.INTERFACE_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + ".xls";
                else
                    interfaceTemplateValidate = HTKKConfig.INTERFACE_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + "_" + ToKhaiInfo.VersionXML.Replace(".", string.Empty) + ".xls";
            }
            catch (Exception ex)
            {
                // Log Error
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                interfaceTemplateValidate = string.Empty;
            }
            return interfaceTemplateValidate;
        }
    }
}

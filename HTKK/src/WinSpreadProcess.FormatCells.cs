/*
 * Formats cells of a FarPoint Spread sheet by reading a control-type code string and handing the
 * cell's row, column, value and validation data to the helper for that kind of cell. Most codes
 * pass a list built from a dictionary, a catalogue method or an XML file. fpSpFormatCellTemplate
 * works from an HTKKCMCCellInfo and adjusts its validation object from the live sheet cell before
 * dispatching. fpSpFormatTableCellTemplate takes the same pieces as separate arguments and knows a
 * partly different set of codes. fpSpFormatCellReport handles only checkbox and date codes, and
 * each method logs and swallows exceptions so a failing cell does not stop the caller.
 */
using System;
using System.Linq;
using FarPoint.Win.Spread;
using System.Collections.Generic;
using TAX.HTKK.Utilities.Core;
using System.Reflection;
using TAX.HTKK.Utilities.Entity;
using System.Drawing;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Sets up one template cell from cellInfo. Row and column from CellTemplate are one-based:
        /// the sheet itself is read at iRow - 1, iCol - 1, while every helper below receives the
        /// one-based values unchanged. Unlike the table variant, it changes cellInfo.Validate
        /// before choosing a branch.
        /// </summary>
        public static void fpSpFormatCellTemplate(SheetView sView, HTKKCMCCellInfo cellInfo)
        {
            // Any exception from a catalogue lookup or a helper jumps to the catch at the end, so
            // the cell keeps whatever setup was done before the failure.
            try
            {
                int iRow = cellInfo.CellTemplate.RowIndex;
                int iCol = cellInfo.CellTemplate.ColIndex;
                string style = cellInfo.Controltype;
                string values = cellInfo.Value;
                string defaultValue = cellInfo.DefaultValue;
                // Black counts as "not set". In that case the default colour is copied from the
                // cell's current background, so a cell already painted light yellow gets light
                // yellow as its ColorDefault. Any other colour that is already set is kept.
                if (cellInfo.Validate.ColorDefault == Color.Black) cellInfo.Validate.ColorDefault = sView.Cells[iRow - 1, iCol - 1].BackColor;

                int rowthuesuat = 0;
                if (iRow == 141)
                {
                    if (iCol == HTKKFile.ColumnLettersToIndex("R"))
                    {
                        rowthuesuat = iRow;
                    }
                }
                #region // formula
                // tất cả các ô có cong thức trong bảng set IsReset == false;
                if (sView.Cells[iRow - 1, iCol - 1].Formula.ToUpper().IndexOf("HEADER") > -1)
                {
                    // Only formulas whose text contains HEADER reach here, and the test ignores
                    // letter case because the formula is upper-cased first. Cells without such a
                    // formula keep whatever IsReset value they already had.
                    cellInfo.Validate.IsReset = false;                    
                }
                #endregion

                // validate is the same object as cellInfo.Validate, so the ColorDefault and
                // IsReset changes made above are visible to the number and text helpers.
                HTKKCMCValidate validate = cellInfo.Validate;
                
                // The code is matched as an exact string. A null code matches no case, falls to
                // default and ends in DefaultCellFomat.
                switch (style)
                {                    
                    case "11":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.DMNganhNgheCoDoanhThuCaoNhat);
                        break;
                    case "8": //Danh mục các tỉnh được tạo mới
                        // Codes "8" and "9" go through GeneralFunctions.InsertCombobox with false
                        // as the last argument, not through WinInsertCombox like most list codes
                        // here.
                        GeneralFunctions.InsertCombobox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.getAllTextCqtCucMoi(), false);
                        break;
                    case "9":
                        GeneralFunctions.InsertCombobox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.getAllTextCqtChiCucMoi(), false);
                        break;
                    case "23": //Ô chọn mã tài nguyên
                        WinInsertCombox(sView, iRow, iCol, DMTaiNguyen());
                        break;
                    case "2":
                        //Ô đánh dấu chọn
                        InsertCheckbox(sView, iRow, iCol, values);
                        break;
                    case "29"://danh mục lý do gia hạn nộp hồ sơ khai thuế - QT05
                        // Here "29" and "10" load the same catalogue file, through
                        // WinInsertComboxKey rather than WinInsertCombox. The table variant maps
                        // "10" to LyDoGiaHan instead.
                        WinInsertComboxKey(sView, iRow, iCol, Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml"));
                        break;
                    case "18": //Catalogue_FirstDayQuarter
                        WinInsertComboxKey(sView, iRow, iCol, Functions.getDictionary("Catalogue_FirstDayQuarter.xml"));
                        break;
                    case "59":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMMucLePhiMonBaiCT22"));
                        break;
                    case "10":
                        WinInsertComboxKey(sView, iRow, iCol, Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml"));
                        break;
                    case "25":
                        WinInsertComboxKey(sView, iRow, iCol, DMLoaiTemRuou());
                        break;
                    case "16":
                        //Ô chứa số
                        InsertNumberCell(sView, iRow, iCol, values, validate, defaultValue);
                        break;
                    case "33":
                        // QUY HOẠCH QUẢN LÝ THUẾ TRONG LĨNH VỰC HÀNG KHÔNG

                        InsertQYear(sView, iRow, iCol, values, validate);
                        break;
                    case "15":
                        InsertButton(sView, iRow, iCol, values);
                        break;
                    //Danh mục tỉnh trước khi sát nhập hoặc danh mục tỉnh sau khi sát nhập
                    case "5":
                        // MenuID chooses between two province lists. Menus G1, G4, N5, H5, O7 and
                        // P5 get TinhTP_VN, and every other menu gets TinhTP.
                        if (WinSettings.MenuID == "G1" || WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" //Mục QTT theo NĐ126
                            || WinSettings.MenuID == "H5" || WinSettings.MenuID == "O7" //Mục TT Thuế tỉnh
                            || WinSettings.MenuID == "P5")//Báo cáo lương trả người lao động
                            WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.TinhTP_VN);
                        else WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.TinhTP);
                        break;
                    //Hải quan, Danh mục các huyện
                    case "103":
                        // Codes "103" and "100" offer only the keys of their dictionaries, copied
                        // to an array in the dictionary's enumeration order.
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicThueTinh.Keys.ToArray());
                        break;
                    case "100":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicTinhTPMoi.Keys.ToArray());//code moi
                        break;
                    case "6":
                        // Codes "6" and "7" read the "ALL" entry. If that key is missing, the
                        // indexer throws KeyNotFoundException, the catch below logs it, and the
                        // cell gets no list.
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP["ALL"]);
                        break;
                    case "7":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.dicPhuongXaByQuanHuyen["ALL"]);
                        break;
                    case "101":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.getDanhMucPhuongXaMoi(""));
                        break;
                    case "102":
                        // Code "102" lists the Ten of each entry in coQuanThus, keeping their
                        // order.
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.coQuanThus.Select(x => x.Ten).ToArray());
                        break;
                    case "54":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.GioiTinh);
                        break;
                    case "37":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMNganhNgheKD"));
                        break;
                    case "38":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMNhomNganhNgheKD"));
                        break;
                    case "53":
                        WinInsertCombox(sView, iRow, iCol, GetDMYKienKiemToan());
                        break;
                    case "56":
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocGia());
                        break;
                    case "67":
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocTichFull());
                        break;
                    //Tờ khai 03-ĐK-TCT
                    case "4":
                        // In this method code "4" uses GetDMQuocGiaVietNamKhac, while table cells
                        // with "4" get the QuocTich dictionary.
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocGiaVietNamKhac());
                        break;
                    case "61"://Cơ quan cấp
                        // In this method code "61" uses GetDMNoiCap, while table cells with "61"
                        // get the NoiCap dictionary.
                        WinInsertCombox(sView, iRow, iCol, GetDMNoiCap());
                        break;
                    case "70"://tên nước
                        WinInsertCombox(sView, iRow, iCol, GetDMCacNuocLangGieng());
                        break;
                    case "80":
                        WinInsertCombox(sView, iRow, iCol, DMThueSuat());
                        break;
                    case "36":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMThan"));//Thân tờ khai TK01a_XK_TN
                        break;
                    case "71":
                        WinInsertCombox(sView, iRow, iCol, GetDanhMuc("GetDMXangDau"));// XangDau tờ khai TK01a_XK_TN
                        break;
                    case "72":
                        WinInsertCombox(sView, iRow, iCol, DMMo());
                        break;
                    case "86":
                        WinInsertCombox(sView, iRow, iCol, DMPHLPNG(""));
                        break;
                    case "81":
                        WinInsertCombox(sView, iRow, iCol, DMLoaiDat());
                        break;
                    case "82"://Hạng đất
                        WinInsertCombox(sView, iRow, iCol, DMHangDat());
                        break;
                    case "87":
                        WinInsertCombox(sView, iRow, iCol, DMNnkdNtnn());
                        break;
                    case "89":
                        WinInsertCombox(sView, iRow, iCol, DMLoaiTienDk());
                        break;
                    case "74":
                        WinInsertCombox(sView, iRow, iCol, GetDMLoaiDiaDiem());
                        break;
                    case "75":
                        WinInsertCombox(sView, iRow, iCol, GetDMMienPhiMonBai());
                        break;
                    case "79":
                        WinInsertCombox(sView, iRow, iCol, GetDMMaChiTieuKHBS());
                        break;
                    case "77":
                        WinInsertCombox(sView, iRow, iCol, GetDMToKhaiPhuLucKHBS());
                        break;
                    case "78":
                        WinInsertCombox(sView, iRow, iCol, GetDMTieuMucKHBS());
                        break;
                    case "57": //Phuong pháp lập bảng kê - TT80/2012/TT-BTC
                        WinInsertCombox(sView, iRow, iCol, GetDMPPLK());
                        break;
                    case "65": //Phuong pháp lập bảng kê - TT80/2012/TT-BTC
                        WinInsertCombox(sView, iRow, iCol, GetDMPPLKND132());
                        break;
                    case "66":
                        WinInsertCombox(sView, iRow, iCol, GetDMTM());
                        break;
                    case "83":
                        WinInsertCombox(sView, iRow, iCol, GetDMHangHoaGTGT());
                        break;
                    case "84":
                        // Codes "84" and "85" share one list builder and differ only in the "71"
                        // or "01" argument.
                        WinInsertCombox(sView, iRow, iCol, GetDMThueSuatGTGT("71"));
                        break;
                    case "85":
                        WinInsertCombox(sView, iRow, iCol, GetDMThueSuatGTGT("01"));
                        break;

                    // Danh mục bảng kê hoàn thuế giá trị gia tăng
                    case "48"://256/2009/TT-BTC                        
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LoaiHoanThue);
                        break;
                    case "91":
                        WinInsertCombox(sView, iRow, iCol, GetDMNganhCoThuNhapCap());
                        break;
                    case "92":
                        WinInsertCombox(sView, iRow, iCol, GetDMChuong());
                        break;
                    case "93"://DM ngân hàng
                        WinInsertCombox(sView, iRow, iCol, GetDMNganHang());
                        break;
                    case "106":
                        // Only "106" passes its own code as an extra argument to WinInsertCombox.
                        // Codes "107" and "108" use the same GetDMDynamic loader with other XML
                        // files.
                        WinInsertCombox(sView, iRow, iCol, GetDMDynamic("DM_NganHang_Moi.xml"), "106");
                        break;
                    case "107":
                        WinInsertCombox(sView, iRow, iCol, GetDMDynamic("DM_Kho_Bac.xml"));
                        break;
                    case "108":
                        WinInsertCombox(sView, iRow, iCol, GetDMDynamic("DM_CQHQ.xml"));
                        break;
                    case "98":
                        // Code "98" goes through WinInsertComboxEdit, the only branch in this
                        // method that calls that helper.
                        WinInsertComboxEdit(sView, iRow, iCol, GetDMNganHangKBNN());
                        break;
                    case "49":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LyDoHoanThue);
                        break;
                    case "105":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.ThueSuatHoanThue);
                        break;

                    case "26":
                    case "0":
                        // A null Path becomes empty so the test below cannot throw. A path
                        // containing LYDOKHAC in any letter case, for example one ending in
                        // LyDoKhac, sends codes "26" and "0" to InsertTextCellKHBS; any other
                        // path, or no path, uses InsertTextCell.
                        string path = cellInfo.Path ?? string.Empty;
                        if (!string.IsNullOrEmpty(path) && path.ToUpper().Contains("LYDOKHAC"))
                        {
                            InsertTextCellKHBS(sView, iRow, iCol, values, validate);
                        }
                        else InsertTextCell(sView, iRow, iCol, values, validate);
                        break;

                    default:
                        // Codes longer than three characters that start with DC_ take their list
                        // from GetDMDungChung with the full code. "DC_ABC" has no "_M_" and gets a
                        // plain WinInsertCombox, while "DC_M_X" contains "_M_" and gets
                        // WinInsertComboxCheckboxEdit. A code like "ABCD" is longer than three
                        // characters but lacks DC_, so neither test passes and the cell is left
                        // untouched. A null code, or an unmatched code of three characters or
                        // fewer such as "999" or "DC_", goes to DefaultCellFomat.
                        if (style != null && style.Length > 3)
                        {
                            // Substring(0, 3) cannot throw here because the length check above
                            // guarantees at least four characters.
                            if (style.Substring(0, 3) == "DC_" && style.IndexOf("_M_") < 0)
                            {
                                WinInsertCombox(sView, iRow, iCol, GetDMDungChung(style));
                            }
                            // This test is the opposite of the one above on "_M_", so at most one
                            // of the two runs for a given code.
                            if (style.Substring(0, 3) == "DC_" && style.IndexOf("_M_") >= 0)
                            {
                                WinInsertComboxCheckboxEdit(sView, iRow, iCol, GetDMDungChung(style), style); //không có khoang cách mới trả lại được trên XML.
                                
                            }
                        }
                        else DefaultCellFomat(sView, cellInfo);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error is logged under this method's name and is not rethrown, so the caller
                // goes on to its next cell.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Applies the same kind of dispatch to cells inside tables. It takes row, column, code,
        /// value, validation and default value as separate arguments instead of an HTKKCMCCellInfo.
        /// It does not touch ColorDefault or IsReset and passes the row and column to the helpers
        /// unchanged.
        /// </summary>
        public static void fpSpFormatTableCellTemplate(SheetView sView, int iRow, int iCol, string style, string values, HTKKCMCValidate validate, string defaultValue)
        {
            try
            {
                switch (style)
                {
                    case "11":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.DMNganhNgheCoDoanhThuCaoNhat);
                        break;
                    case "8": //Danh mục các tỉnh được tạo mới
                        GeneralFunctions.InsertCombobox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.getAllTextCqtCucMoi(), false);
                        break;
                    case "9":
                        GeneralFunctions.InsertCombobox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.getAllTextCqtChiCucMoi(), false);
                        break;
                    //Tờ khai 01/DK-TCT
                    case "4":
                        // Code "4" here uses the QuocTich dictionary, not the
                        // GetDMQuocGiaVietNamKhac list used by the template method.
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.QuocTich);
                        break;
                    case "70"://tên nước
                        WinInsertCombox(sView, iRow, iCol, GetDMCacNuocLangGieng());
                        break;
                    case "74":
                        WinInsertCombox(sView, iRow, iCol, GetDMLoaiDiaDiem());
                        break;
                    case "75":
                        WinInsertCombox(sView, iRow, iCol, GetDMMienPhiMonBai());
                        break;
                    case "79":
                        WinInsertCombox(sView, iRow, iCol, GetDMMaChiTieuKHBS());
                        break;
                    case "77":
                        WinInsertCombox(sView, iRow, iCol, GetDMToKhaiPhuLucKHBS());
                        break;
                    case "78":
                        WinInsertCombox(sView, iRow, iCol, GetDMTieuMucKHBS());
                        break;
                    case "3":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.QuanHe);
                        break;
                    case "10":
                        // Danh mục bảng kê gia hạn nộp báo cáo
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LyDoGiaHan);
                        break;
                    case "54":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.GioiTinh);
                        break;
                    case "55":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan);
                        break;
                    case "64":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.LinhVucHD);
                        break;
                    case "61": //Nơi cấp
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.NoiCap);
                        break;
                    case "20":
                        // Codes "20" and "62" show the same DMKhoangSan list.
                        WinInsertCombox(sView, iRow, iCol, DMKhoangSan());
                        break;
                    case "62":
                        WinInsertCombox(sView, iRow, iCol, DMKhoangSan());
                        break;
                    case "53"://Ý kiến Kiểm toán
                        WinInsertCombox(sView, iRow, iCol, GetDMYKienKiemToan());
                        break;
                    case "56"://Mã quốc gia
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocGia());
                        break;
                    case "67":
                        WinInsertCombox(sView, iRow, iCol, GetDMQuocTichFull());
                        break;
                    //Tờ khai 03a-QTT-TNCN
                    case "57": //Phuong pháp lập bảng kê - TT80/2012/TT-BTC
                        WinInsertCombox(sView, iRow, iCol, GetDMPPLK());
                        break;
                    case "65": //Phuong pháp lập bảng kê - TT80/2012/TT-BTC
                        WinInsertCombox(sView, iRow, iCol, GetDMPPLKND132());
                        break;
                    // Tờ khai 01-TAIN đính kèm phụ lục 
                    case "66":
                        WinInsertCombox(sView, iRow, iCol, GetDMTM());
                        break;
                    case "83":
                        WinInsertCombox(sView, iRow, iCol, GetDMHangHoaGTGT());
                        break;
                    case "84":
                        WinInsertCombox(sView, iRow, iCol, GetDMThueSuatGTGT("71"));
                        break;
                    case "85":
                        WinInsertCombox(sView, iRow, iCol, GetDMThueSuatGTGT("01"));
                        break;
                    // Danh mục bảng kê hoàn thuế giá trị gia tăng
                    case "105":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.ThueSuatHoanThue);
                        break;
                    case "23": //Ô chọn mã tài nguyên
                        WinInsertCombox(sView, iRow, iCol, DMTaiNguyen());
                        break;
                    case "21":
                        //Ô chọn mười ba chức danh khoáng sản (Đơn vị báo cáo)
                        Dictionary<string, string> dm = new Dictionary<string, string>();
                        // dm starts empty on every call and is filled by DMKhoangSanDonVi through
                        // the ref parameter before it is handed on.
                        DMKhoangSanDonVi(ref dm);
                        WinInsertCombox(sView, iRow, iCol, dm);
                        break;
                    case "22":
                        WinInsertCombox(sView, iRow, iCol, DMPhiLephi());
                        break;
                    case "88":
                        WinInsertCombox(sView, iRow, iCol, DMPhiLephiTt63());
                        break;
                    case "86":
                        WinInsertCombox(sView, iRow, iCol, DMPHLPNG(""));
                        break;
                    case "51":
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue);
                        break;
                    case "90":
                        WinInsertCombox(sView, iRow, iCol, GetMaTieuMuc());
                        break;
                    case "91":
                        WinInsertCombox(sView, iRow, iCol, GetDMNganhCoThuNhapCap());
                        break;
                    case "92":
                        WinInsertCombox(sView, iRow, iCol, GetDMChuong());
                        break;
                    case "93"://DM ngân hàng
                        WinInsertCombox(sView, iRow, iCol, GetDMNganHang());
                        break;
                    case "106":
                        WinInsertCombox(sView, iRow, iCol, GetDMDynamic("DM_NganHang_Moi.xml"), "106");
                        break;
                    case "107":
                        WinInsertCombox(sView, iRow, iCol, GetDMDynamic("DM_Kho_Bac.xml"));
                        break;
                    case "108":
                        WinInsertCombox(sView, iRow, iCol, GetDMDynamic("DM_CQHQ.xml"));
                        break;
                    case "98":
                        WinInsertComboxEdit(sView, iRow, iCol, GetDMNganHangKBNN());
                        break;
                    // Bảng kê thần thế thuế GTGT “Giai đoạn đến trước ngày 01/01/2014”
                    case "50":
                        // The entries are sorted by key and copied into a new dictionary before
                        // being handed to WinInsertCombox.
                        WinInsertCombox(sView, iRow, iCol, HTKKWinDictionaryDiaDanh.KhoanNopNSSHoanThue.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value));
                        break;
                    case "16":
                        // Codes "16" and "27" both become numeric cells that receive validate and
                        // defaultValue.
                        InsertNumberCell(sView, iRow, iCol, values, validate, defaultValue);
                        break;
                    case "33":
                        InsertQYear(sView, iRow, iCol, values, validate);
                        break;
                    case "27":
                        InsertNumberCell(sView, iRow, iCol, values, validate, defaultValue);
                        break;
                    case "15":
                        InsertButton(sView, iRow, iCol, values);
                        break;
                    case "26":
                    case "17":
                        // In this method "26" goes to CellTextFomat without the LYDOKHAC path
                        // test, because no cell path is passed in.
                        CellTextFomat(sView, iRow, iCol, values, validate);
                        break;
                    case "2":
                        InsertCheckbox(sView, iRow, iCol, values);
                        break;
                    case "14":
                        // The date-like codes "14", "19", "109" and "104" pass only the value,
                        // with no validation object.
                        InsertDateCell(sView, iRow, iCol, values);
                        break;
                    case "19":
                        InsertMonthYearCell(sView, iRow, iCol, values);
                        break;
                    case "109":
                        InsertYearCell(sView, iRow, iCol, values);
                        break;
                    case "104":
                        InsertDayMonthCell(sView, iRow, iCol, values);
                        break;
                    default:
                        // The DC_ rules are the same as in the template method. The fallback here
                        // is DefaultTableCellFomat, which receives the value and validation
                        // object.
                        if (style != null && style.Length > 3)
                        {
                            if (style.Substring(0, 3) == "DC_" && style.IndexOf("_M_") < 0)
                            {
                                WinInsertCombox(sView, iRow, iCol, GetDMDungChung(style));
                            }
                            if (style.Substring(0, 3) == "DC_" && style.IndexOf("_M_") >= 0)
                            {
                                WinInsertComboxCheckboxEdit(sView, iRow, iCol, GetDMDungChung(style), style); //không có khoang cách mới trả lại được trên XML.
                            }
                        }
                        else DefaultTableCellFomat(sView, iRow, iCol, values, validate);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under this method's name and swallowed, the same as in the
                // template method.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Formats report cells for only three codes: "2", "14" and "104". There is no default
        /// branch, so any other code, including null, leaves the cell as it is.
        /// </summary>
        public static void fpSpFormatCellReport(SheetView sView, int iRow, int iCol, string style, string values)
        {
            try
            {
                switch (style)
                {
                    case "2":
                        //Ô đánh dấu chọn
                        InsertCheckboxReport(sView, iRow, iCol, values);
                        break;
                    case "14":
                        InsertDateCell(sView, iRow, iCol, values);
                        break;
                    case "104":
                        InsertDayMonthCell(sView, iRow, iCol, values);
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and swallowed, so one report cell cannot stop the formatting
                // of the others.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }
    }

    
}

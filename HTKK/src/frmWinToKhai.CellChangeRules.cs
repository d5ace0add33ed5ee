/*
 * Turns the text a user picks or types in a cell of the active sheet into the code the declaration
 * stores, and refreshes the combos that depend on that choice. cellChange drops empty or unchanged
 * cells, records the new text in selectValueOld, then asks the sheet metadata whether the cell is
 * a static cell or a table cell. A static cell gets its code written to its CellSelectedValue
 * position, and a table cell gets it written to the column named by indexColumnSelectedValue in
 * the same row. The maTinhTP and maQuanHuyen fields keep province and district values between
 * calls, and any exception is logged rather than raised.
 */
namespace HTKK
{
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.XPath;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Ionic.Zip;

using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Business;

public partial class frmWinToKhai : Form
{
    /// <summary>
    /// Takes the 0-based row and column of the changed cell on the active sheet. The metadata
    /// objects (ChildCell, ParentCell, CellSelectedValue and the table template positions) hold
    /// 1-based positions. Direct Cells access therefore subtracts one, while GetTableCellInfo,
    /// GetTableIndex and the combo helpers get 1-based values. Nothing is returned. The effects are
    /// writes to other cells, new combo lists and the selectValueOld entry.
    /// </summary>
    private void cellChange(int iRow, int iCol)
    {
      // An empty cell has nothing to map, so no code cell is touched. Clearing a combo therefore
      // leaves the code it wrote earlier in place.
      if (string.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text))
      {
         return;
      }
      try
      {
         string valueBeforeChange = "";
         // TryGetValue leaves valueBeforeChange null when this cell has never been recorded, so
         // the comparison below fails and a first edit is always processed. The key is the row
         // digits followed by the column digits; for example, row 5 and column 12 give "512".
         selectValueOld.TryGetValue(iRow.ToString()+iCol.ToString(), out valueBeforeChange);
         // A repeat of the recorded text is skipped, except on the six listed menus, where a call
         // is processed even when the text has not changed. This test reads TTPeriodInfo.menuID,
         // while the branches below read WinSettings.MenuID.
         if (valueBeforeChange == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text && WinSettings.TTPeriodInfo.menuID != "91" && WinSettings.TTPeriodInfo.menuID != "79" && WinSettings.TTPeriodInfo.menuID != "G1" && WinSettings.TTPeriodInfo.menuID != "G4" && WinSettings.TTPeriodInfo.menuID != "71" && WinSettings.TTPeriodInfo.menuID != "01")
            return;
         // The new text is stored before any mapping runs. If a later step throws, the next call
         // with the same text is still treated as unchanged on menus outside the list above.
         HTKKFile.AddOrUpdateDicStr(selectValueOld, iRow.ToString() + iCol.ToString(), winFpSpread.ActiveSheet.Cells[iRow, iCol].Text);

         // GetStaticCell gets the 0-based position here. A null result means the cell is not a
         // static cell, and the table branch further down handles it instead.
         HTKKCMCCellInfo cellInfo = WinFnProcess.GetStaticCell(iRow, iCol, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
         // Nếu có tồn tại ô static
         if (cellInfo != null)
         {
            // Each branch below may set selectedValues. When no branch matches, or a lookup finds
            // nothing, it stays empty, and the shared write near the end of this block then blanks
            // the CellSelectedValue cell.
            string selectedValues = string.Empty;
            // The CT_CQT_CUC and CT_CQT_CHICUC constants are compared like the literal type codes
            // that follow, so a cell of either kind takes one of these two branches.
            if (cellInfo.Controltype == GeneralFunctions.CT_CQT_CUC) //combox co quan thue cap cuc
            {
               HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];
               // Both sides are lowered, so the header-sheet test ignores case. A DataFile of
               // "HEADER" also returns here before any lookup.
               if (sheetInfo.DataFile.ToLower() == "Header".ToLower())
                  return;
               // This is a string.Contains test on the comma-separated list. MenuID "N8" matches,
               // and so does any MenuID that occurs as a substring of the list. On these menus, as
               // on the header sheet, nothing further is written for this cell.
               if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                  return;
               // The displayed text is used as a key of CoQuanThueCapCuc, and its value becomes
               // the code. Text that is not a key skips both the lookup and the child refresh, so
               // the empty selectedValues is written to the code cell later.
               if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text))
               {
                  selectedValues = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                  if (cellInfo.ChildCell != null)
                  {
                     // The child combo is refilled with the list
                     // getCoQuanThueQuanLybyMaCoQuanThueCapCuc returns for the chosen code.
                     // WinInsertCombox gets the child's 1-based position from the metadata
                     // unchanged, while the next line subtracts one to reach the same cell through
                     // Cells.
                     WinSpreadProcess.WinInsertCombox(
                                      winFpSpread.ActiveSheet,
                                      cellInfo.ChildCell.RowIndex,
                                      cellInfo.ChildCell.ColIndex,
                                      HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(selectedValues));
                     // The child's text is blanked so that an entry picked under the previous
                     // parent does not remain beside the new list.
                     winFpSpread.ActiveSheet.Cells[cellInfo.ChildCell.RowIndex - 1, cellInfo.ChildCell.ColIndex - 1].Text = "";
                  }
               }
            }
            else if (cellInfo.Controltype == GeneralFunctions.CT_CQT_CHICUC)
            {
               // The same header-sheet and menu exits as in the CT_CQT_CUC branch apply to this
               // one.
               HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];
               if (sheetInfo.DataFile.ToLower() == "Header".ToLower())
                  return;
               if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                  return;
               if (cellInfo.ParentCell != null)
               {
                  // The parent's text is looked up in the same dictionary as in the CT_CQT_CUC
                  // branch. When it is a key, its code and this cell's text together give the code
                  // through getMaCoQuanThueQuanLy. Without a parent cell, or with unknown parent
                  // text, selectedValues stays empty.
                  if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[cellInfo.ParentCell.RowIndex - 1, cellInfo.ParentCell.ColIndex - 1].Text))
                  {
                     // Focus on this cell is switched off for the lookup and switched back on
                     // right after it.
                     winFpSpread.ActiveSheet.Cells[iRow, iCol].CanFocus = false;
                     string inforMaCQTCap1 = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winFpSpread.ActiveSheet.Cells[cellInfo.ParentCell.RowIndex - 1, cellInfo.ParentCell.ColIndex - 1].Text];
                     selectedValues = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(inforMaCQTCap1, winFpSpread.ActiveSheet.Cells[iRow, iCol].Text);
                     winFpSpread.ActiveSheet.Cells[iRow, iCol].CanFocus = true;
                  }
               }

               // On menu "100_1" the parent is read at the parent's row but in the current column
               // iCol. When that text is a known key, the code from this lookup replaces the one
               // computed above.
               if (WinSettings.MenuID == "100_1")
               {
                  if (cellInfo.ParentCell != null && HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[cellInfo.ParentCell.RowIndex - 1, iCol].Text))
                  {
                     winFpSpread.ActiveSheet.Cells[iRow, iCol].CanFocus = false;
                     string inforMaCQTCap1 = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winFpSpread.ActiveSheet.Cells[cellInfo.ParentCell.RowIndex - 1, iCol].Text];
                     selectedValues = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(inforMaCQTCap1, winFpSpread.ActiveSheet.Cells[iRow, iCol].Text);
                     winFpSpread.ActiveSheet.Cells[iRow, iCol].CanFocus = true;
                  }
               }
            }
            else if (cellInfo.Controltype == "29")
            {
               // Controltype 29 maps text to code through a catalogue loaded from the named XML
               // file on each call. The indexer throws when the text is not a key; the catch below
               // then logs it, and no code is written for this cell.
               Dictionary<string, string> dic = Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml");
               selectedValues = dic[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
            }
            else if (cellInfo.Controltype == "11")
            {
               // This is a reverse lookup: the first entry whose value equals the displayed text
               // gives its key as the code. For example, with an entry ("A1", "Trade"), picking
               // "Trade" sets selectedValues to "A1". Text that matches no value leaves it empty.
               foreach (var item in HTKKWinDictionaryDiaDanh.DMNganhNgheCoDoanhThuCaoNhat)
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "98") // Mã ngân hàng KBNN
            {
               // This uses the same value-to-key scan, over the list GetDMNganHangKBNN returns.
               foreach (var item in WinSpreadProcess.GetDMNganHangKBNN())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "23") // Mã loại tài nguyên
            {
               // Value-to-key scan over DMTaiNguyen for the resource-type combo.
               foreach (var item in WinSpreadProcess.DMTaiNguyen())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "10")
            {
               // Controltype 10 runs the other way. The displayed text is matched against the
               // keys, and the matching value becomes the code.
               foreach (var item in HTKKWinDictionaryDiaDanh.LyDoGiaHan)
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                  {
                     selectedValues = item.Value;
                     break;
                  }

               }
            }

            // A second if/else-if chain starts here. It tests type codes that differ from those of
            // the first chain, so only one chain can set selectedValues for a given literal type.
            if (cellInfo.Controltype == "59") //Mức lệ phí môn bài
            {
               // Kiểm tra xem giá trị có phải là 1 value trong dic hay không
               string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
               // Kiểm tra xem có tồn tại value hay chưa
               if (WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22").ContainsValue(valueCell))
               {

                  //Tìm giá trị phù hợp và lọc ra giá trị key
                  foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22"))
                  {
                     // ContainsValue gates this scan, so text that is not in the catalogue leaves
                     // selectedValues empty without looping. GetDanhMuc is called once for the
                     // test and again for the scan.
                     if (item.Value.Equals(valueCell))
                     {
                        selectedValues = item.Key;
                        break;
                     }
                  }
               }
            }
            else if (cellInfo.Controltype == "54") //Mã giới tính
            {
               // As with type 10, gender text is matched against the keys and the value is taken
               // as the code.
               foreach (var item in HTKKWinDictionaryDiaDanh.GioiTinh)
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                  {
                     selectedValues = item.Value;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "37") //Mã ngành kinh doanh
            {
               // Kiểm tra xem giá trị có phải là 1 value trong dic hay không
               string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
               // Kiểm tra xem có tồn tại value hay chưa
               if (WinSpreadProcess.GetDanhMuc("GetDMNganhNgheKD").ContainsValue(valueCell))
               {

                  //Tìm giá trị phù hợp và lọc ra giá trị key
                  foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMNganhNgheKD"))
                  {
                     // This is the same gated value-to-key scan as for type 59, over the
                     // business-line catalogue.
                     if (item.Value.Equals(valueCell))
                     {
                        selectedValues = item.Key;
                        break;
                     }
                  }
               }
            }
            else if (cellInfo.Controltype == "55") //Mã loại giấy tờ tùy thân
            {
               // This is a key-to-value lookup, like gender: the text is a key and the value is
               // the code.
               foreach (var item in HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan)
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                  {
                     selectedValues = item.Value;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "64") //Mã lĩnh vực hoạt động
            {
               // This is a key-to-value lookup over LinhVucHD.
               foreach (var item in HTKKWinDictionaryDiaDanh.LinhVucHD)
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                  {
                     selectedValues = item.Value;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "61") //Nơi cấp
            {
               // This is a key-to-value lookup over NoiCap.
               foreach (var item in HTKKWinDictionaryDiaDanh.NoiCap)
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                  {
                     selectedValues = item.Value;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "70") //Mã quốc gia láng giềng
            {
               // This is a value-to-key scan over QuocTichLangGieng.
               foreach (var item in HTKKWinDictionaryDiaDanh.QuocTichLangGieng)
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "74") //Mã loại địa điểm
            {
               // This is a value-to-key scan over the location-type list.
               foreach (var item in WinSpreadProcess.GetDMLoaiDiaDiem())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "75") // Mã miễn phí môn bài
            {
               // This is a value-to-key scan over the list GetDMMienPhiMonBai returns.
               foreach (var item in WinSpreadProcess.GetDMMienPhiMonBai())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "79")
            {
               // This is a value-to-key scan over the list GetDMMaChiTieuKHBS returns.
               foreach (var item in WinSpreadProcess.GetDMMaChiTieuKHBS())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "77")
            {
               // This is a value-to-key scan over the list GetDMToKhaiPhuLucKHBS returns.
               foreach (var item in WinSpreadProcess.GetDMToKhaiPhuLucKHBS())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "78")
            {
               // GetDMTieuMucKHBS is passed the whole spread control; the scan then works like the
               // others.
               foreach (var item in WinSpreadProcess.GetDMTieuMucKHBS(winFpSpread))
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "53") //Mã ý kiến kiểm toán
            {
               // This is a value-to-key scan over the audit-opinion list.
               foreach (var item in WinSpreadProcess.GetDMYKienKiemToan())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "56") //Mã quốc gia
            {
               // This is a value-to-key scan over the list GetDMQuocGia returns.
               foreach (var item in WinSpreadProcess.GetDMQuocGia())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "4") //Trong nước khác
            {
               // This is a value-to-key scan over the list GetDMQuocGiaVietNamKhac returns.
               foreach (var item in WinSpreadProcess.GetDMQuocGiaVietNamKhac())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "67")
            {
               // This is a value-to-key scan over the full nationality list.
               foreach (var item in WinSpreadProcess.GetDMQuocTichFull())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "57") //Mã phân phối luơng kháu trừ gia cảnh
            {
               // This is a value-to-key scan over the list GetDMPPLK returns.
               foreach (var item in WinSpreadProcess.GetDMPPLK())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "65") //Mã phân phối luơng kháu trừ gia cảnh
            {
               // Type 65 uses the same scan as type 57, but over the list GetDMPPLKND132 returns.
               foreach (var item in WinSpreadProcess.GetDMPPLKND132())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "66") //Mã tinh minh trên phụ biểu
            {
               // This is a value-to-key scan over the list GetDMTM returns.
               foreach (var item in WinSpreadProcess.GetDMTM())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "83") // mã hàng hóa GTGT
            {
               // This is a value-to-key scan over the VAT goods list.
               foreach (var item in WinSpreadProcess.GetDMHangHoaGTGT())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }

            else if (cellInfo.Controltype == "84") // thuế suất GTGT
            {
               // GetDMThueSuatGTGT is called with "71" for type 84 and with "01" for type 85, so
               // the two types scan different rate lists.
               foreach (var item in WinSpreadProcess.GetDMThueSuatGTGT("71"))
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "85") // thuế suất GTGT
            {
               // This is the type 85 variant of the rate scan above, called with "01".
               foreach (var item in WinSpreadProcess.GetDMThueSuatGTGT("01"))
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "89")
            {
               // This is a value-to-key scan over the list DMLoaiTienDk returns.
               foreach (var item in WinSpreadProcess.DMLoaiTienDk())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            // mã đùng chung
            else if (cellInfo.Controltype != null && (cellInfo.Controltype.Length > 3 && cellInfo.Controltype.Substring(0, 3) == "DC_"))
            {
               // Any type longer than three characters that starts with "DC_" lands here, and the
               // full type string selects the catalogue. For example, "DC_X" qualifies, while
               // "DC_" alone does not. The types tested after this branch are all literal numbers,
               // so the prefix test hides none of them.
               foreach (var item in WinSpreadProcess.GetDMDungChung(cellInfo.Controltype))
               {

                  // The first entry whose value equals the text wins, and its key becomes the
                  // code.
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {

                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "49") // mã ly do hoan
            {
               // This is a value-to-key scan over LyDoHoanThue.
               foreach (var item in HTKKWinDictionaryDiaDanh.LyDoHoanThue)
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }

            else if (cellInfo.Controltype == "48") // mã loai hoan
            {
               // This is a value-to-key scan over LoaiHoanThue.
               foreach (var item in HTKKWinDictionaryDiaDanh.LoaiHoanThue)
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "91") // mã ngành nghề kinh doanh
            {
               // This is a value-to-key scan over the list GetDMNganhCoThuNhapCap returns.
               foreach (var item in WinSpreadProcess.GetDMNganhCoThuNhapCap())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "92") // mã chuong
            {
               // This is a value-to-key scan over the list GetDMChuong returns.
               foreach (var item in WinSpreadProcess.GetDMChuong())
               {
                  if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                  {
                     selectedValues = item.Key;
                     break;
                  }
               }
            }
            else if (cellInfo.Controltype == "5") // mã tinh thanh pho
            {
               // Type 5 maps a province name to its code through dicTinhTP. An unknown name leaves
               // selectedValues empty, but the child refresh below still runs and indexes
               // dicQuanHuyenByTinhTP with that empty key.
               if (HTKKWinDictionaryDiaDanh.dicTinhTP.ContainsKey(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text))
               {
                  selectedValues = HTKKWinDictionaryDiaDanh.dicTinhTP[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
               }
               if (cellInfo.ChildCell != null)
               {
                  // The district combo gets the list stored under the province code.
                  WinSpreadProcess.WinInsertCombox(
                                   winFpSpread.ActiveSheet,
                                   cellInfo.ChildCell.RowIndex,
                                   cellInfo.ChildCell.ColIndex,
                                   HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP[selectedValues]
                                   );
                  // The district's text is blanked so that it cannot keep a name from the old
                  // province.
                  winFpSpread.ActiveSheet.Cells[cellInfo.ChildCell.RowIndex - 1, cellInfo.ChildCell.ColIndex - 1].Text = "";
                  // The district's static info is looked up at the child's 0-based row and
                  // column. This matches how GetStaticCell is called for the current cell.
                  HTKKCMCCellInfo parentChildCell = WinFnProcess.GetStaticCell(cellInfo.ChildCell.RowIndex - 1, cellInfo.ChildCell.ColIndex - 1, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                  // The district's own code cell, found through the child's static info, is
                  // blanked as well, so no district code from the previous province remains.
                  if (parentChildCell != null)
                  {
                     winFpSpread.ActiveSheet.Cells[parentChildCell.CellSelectedValue.RowIndex - 1, parentChildCell.CellSelectedValue.ColIndex - 1].Text = "";
                  }
               }
            }  
            // The remaining static types use separate if blocks rather than the else-if chain.
            // Each block tests a distinct literal, so at most one of them runs.
            if (cellInfo.Controltype == "100") // mã tinh thanh pho
            {
               // Type 100 resolves the province through dicTinhTPMoi and fills the child combo
               // with the list getDanhMucPhuongXaMoi returns for that code.
               if (HTKKWinDictionaryDiaDanh.dicTinhTPMoi.ContainsKey(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text))
               {
                  selectedValues = HTKKWinDictionaryDiaDanh.dicTinhTPMoi[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
               }
               if (cellInfo.ChildCell != null)
               {
                  WinSpreadProcess.WinInsertCombox(
                                   winFpSpread.ActiveSheet,
                                   cellInfo.ChildCell.RowIndex,
                                   cellInfo.ChildCell.ColIndex,
                                    HTKKWinDictionaryDiaDanh.getDanhMucPhuongXaMoi(selectedValues));
                  winFpSpread.ActiveSheet.Cells[cellInfo.ChildCell.RowIndex - 1, cellInfo.ChildCell.ColIndex - 1].Text = "";
                  // Unlike in the type 5 branch, the child's static info is looked up here with
                  // its column unadjusted. The null test on CellSelectedValue keeps a child
                  // without a code cell from throwing on the next line.
                  HTKKCMCCellInfo parentChildCell = WinFnProcess.GetStaticCell(cellInfo.ChildCell.RowIndex - 1, cellInfo.ChildCell.ColIndex, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                  if (parentChildCell != null && parentChildCell.CellSelectedValue!= null)
                  {
                     winFpSpread.ActiveSheet.Cells[parentChildCell.CellSelectedValue.RowIndex - 1, parentChildCell.CellSelectedValue.ColIndex - 1].Text = "";
                  }
               }
            }

            if (cellInfo.Controltype == "103") // mã tinh thanh pho
            {
               // Type 103 resolves the code through dicThueTinh. An unknown name leaves
               // selectedValues empty.
               if (HTKKWinDictionaryDiaDanh.dicThueTinh.ContainsKey(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text))
               {
                  selectedValues = HTKKWinDictionaryDiaDanh.dicThueTinh[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
               }
               if (cellInfo.ChildCell != null)
               {
                  // The list keeps only the thueTinhs entries whose Matinhhieulucthue equals the
                  // chosen code, and takes their Ten values in their original order to fill the
                  // child combo.
                  var tenthuetinhs = HTKKWinDictionaryDiaDanh.thueTinhs.Where(x => x.Matinhhieulucthue == selectedValues).Select(x => x.Ten).ToArray();
                  WinSpreadProcess.WinInsertCombox(
                                   winFpSpread.ActiveSheet,
                                   cellInfo.ChildCell.RowIndex,
                                   cellInfo.ChildCell.ColIndex,
                                   tenthuetinhs);
                  winFpSpread.ActiveSheet.Cells[cellInfo.ChildCell.RowIndex - 1, cellInfo.ChildCell.ColIndex - 1].Text = "";
                  // As in the type 100 branch, the child's info is found at its 0-based row and
                  // its unadjusted column, and its code cell is blanked when it has one.
                  HTKKCMCCellInfo parentChildCell = WinFnProcess.GetStaticCell(cellInfo.ChildCell.RowIndex - 1, cellInfo.ChildCell.ColIndex, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                  if (parentChildCell != null &&parentChildCell.CellSelectedValue != null)
                  {
                     winFpSpread.ActiveSheet.Cells[parentChildCell.CellSelectedValue.RowIndex - 1, parentChildCell.CellSelectedValue.ColIndex - 1].Text = "";
                  }
               }
            }

            if (cellInfo.Controltype == "6") // ma quan huyen
            {
               if (cellInfo.ParentCell != null)
               {
                  // maTinhTP is a field, not a local. With a parent cell it is reloaded from the
                  // parent's text; without one, the value left by an earlier call is used.
                  // getMaQuanHuyen then takes this cell's text together with that value.
                  maTinhTP = winFpSpread.ActiveSheet.Cells[cellInfo.ParentCell.RowIndex - 1, cellInfo.ParentCell.ColIndex - 1].Text;
               }
               selectedValues = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text,
                                                                    maTinhTP);
               if (cellInfo.ChildCell != null)
               {
                  // The ward combo is filled from the province value and this district's displayed
                  // text, and the ward's text is then blanked.
                  WinSpreadProcess.WinInsertCombox(
                                   winFpSpread.ActiveSheet,
                                   cellInfo.ChildCell.RowIndex,
                                   cellInfo.ChildCell.ColIndex,
                                   HTKKWinDictionaryDiaDanh.getPhuongXa(maTinhTP, winFpSpread.ActiveSheet.Cells[iRow, iCol].Text));
                  winFpSpread.ActiveSheet.Cells[cellInfo.ChildCell.RowIndex - 1, cellInfo.ChildCell.ColIndex - 1].Text = "";
               }
            }
            if (cellInfo.Controltype == "7") // ma phuong xa
            {
               if (cellInfo.ParentCell != null)
               {
                  // maQuanHuyen is also a field that keeps its value across calls. Here it is
                  // loaded from the parent's text when a parent exists.
                  maQuanHuyen = winFpSpread.ActiveSheet.Cells[cellInfo.ParentCell.RowIndex - 1, cellInfo.ParentCell.ColIndex - 1].Text;
               }
               selectedValues = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text,
                                                                    maQuanHuyen);
            }

            if (cellInfo.Controltype == "101") // ma phuong xa moi
            {
               if (cellInfo.ParentCell != null)
               {
                  // Type 101 reads the province from the parent into the shared maTinhTP field and
                  // resolves the ward code with getMaPhuongXaMoi.
                  maTinhTP = winFpSpread.ActiveSheet.Cells[cellInfo.ParentCell.RowIndex - 1, cellInfo.ParentCell.ColIndex - 1].Text;
               }
               selectedValues = HTKKWinDictionaryDiaDanh.getMaPhuongXaMoi(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text,
                                                                    maTinhTP);
               HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex];
               // On the listed menus (the same substring test as above),
               // setSviewCqtCapCucTheoMaXa_Static is given the ward code just found.
               if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
               {
                  GeneralFunctions.setSviewCqtCapCucTheoMaXa_Static(winFpSpread.ActiveSheet, sheetInfo, selectedValues);
               }
               if (sheetInfo.DataFile.ToLower() == "Header".ToLower())
               {
                  // On the header sheet the same call happens only when this ward cell's template
                  // row is at or above the CT_CQT_CUC cell's row. For example, a ward at row 8
                  // with the CT_CQT_CUC cell at row 12 triggers it, while a ward at row 15 does
                  // not. A sheet without a CT_CQT_CUC cell skips it.
                  HTKKCMCCellInfo cellCqPhatHanhTB = sheetInfo.StaticCells.Find(x => x.Controltype == GeneralFunctions.CT_CQT_CUC);
                  if (cellCqPhatHanhTB != null && cellInfo.CellTemplate.RowIndex <= cellCqPhatHanhTB.CellTemplate.RowIndex)
                     GeneralFunctions.setSviewCqtCapCucTheoMaXa_Static(winFpSpread.ActiveSheet, sheetInfo, selectedValues);
               }
            }
            if (cellInfo.Controltype == "102") // code co quan thu
            {
               if (cellInfo.ParentCell != null)
               {
                  maTinhTP = winFpSpread.ActiveSheet.Cells[cellInfo.ParentCell.RowIndex - 1, cellInfo.ParentCell.ColIndex - 1].Text;
               }
               // Type 102 takes Ma from the first coQuanThus entry whose MaCQT equals the parent's
               // text. With no match, FirstOrDefault yields null, and that null is what gets
               // written below.
               selectedValues = HTKKWinDictionaryDiaDanh.coQuanThus.Where(x => x.MaCQT == maTinhTP).Select(x => x.Ma).FirstOrDefault();
            }
            // Every static branch ends here: the code, or the empty default, goes to the 1-based
            // CellSelectedValue position minus one. For example, a CellSelectedValue at row 10,
            // column 4 is Cells[9, 3]. A cell without CellSelectedValue gets no code written,
            // although its child combos are still refreshed.
            if (cellInfo.CellSelectedValue != null)
               winFpSpread.ActiveSheet.Cells[cellInfo.CellSelectedValue.RowIndex - 1, cellInfo.CellSelectedValue.ColIndex - 1].Text = selectedValues;
            if (cellInfo.Controltype == "25")
            {

            }
         }
         else
         {
            // A cell that is not static is looked up in the sheet's table metadata with 1-based
            // coordinates.
            HTKKCMCTableCellInfo tableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableCellInfo(iRow + 1, iCol + 1);
            // GetTableIndex gives a negative value when the cell is in no table, and table then
            // stays null. Only the type 100 branch (menus N2 and Q4) and the CT_CQT_CUC branch
            // read table.
            int vtTable = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(iRow + 1, iCol + 1);
            HTKKCMCTableInfo table = null;
            if (vtTable >= 0)
               table = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[vtTable];
            // The table types below are independent if blocks, so every block whose type matches
            // runs, in order. Types 56, 67, 80, 72, 81, 82, 87, 89 and DC_ each match more than
            // one block.
            if (tableInfo.Controltype == "3") // ma qhe chu ho
            {
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  // Type 3 uses the QuanHe indexer, so text that is not a key throws and the catch
                  // logs it.
                  string maQuanHe = HTKKWinDictionaryDiaDanh.QuanHe[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                  // Code columns are given as letters in indexColumnSelectedValue.
                  // ColumnLettersToIndex is treated as 1-based here, since one is subtracted; if
                  // "C" is 3, the code goes to 0-based column 2. This branch uses the active
                  // cell's row instead of iRow, as several branches below do.
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index,
                                                   HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text =
                                                      maQuanHe;
               }
            }

            if (tableInfo.Controltype == "4") // quoc tich
            {
               string isOver = "";
               // When the shared dicVar holds a "QuocTich" entry that converts to true, the method
               // returns before any mapping. A missing entry leaves isOver null, and the outcome
               // then rests on ConvertToBool.
               TAX.HTKK.Business.GeneralFunctions.dicVar.TryGetValue("QuocTich", out isOver);
               if (ConvertHelpers.ConvertToBool(isOver)) { return; }
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  // QuocTich maps the displayed nationality to its code by key. Unknown text
                  // throws into the catch.
                  string valueQuocTich = HTKKWinDictionaryDiaDanh.QuocTich[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueQuocTich;

                  // The province combo in the ChildValue column is rebuilt for the chosen
                  // nationality. WinInsertComboxKey gets the 1-based row iRow + 1 and the column
                  // index without subtracting one, in the 1-based form the combo helpers take.
                  if (tableInfo.ChildValue != null)
                  {

                     // set lai list tinh TP
                     WinSpreadProcess.WinInsertComboxKey(
                             winFpSpread.ActiveSheet,
                             iRow + 1,
                             HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue),
                             HTKKWinDictionaryDiaDanh.getTinhTP(valueQuocTich));

                  }
                  // On menus 37 and 95, nationality code "02" fills the address cells with fixed
                  // entries.
                  if (WinSettings.MenuID == "37" || WinSettings.MenuID == "95")
                  {
                     if (valueQuocTich == "02")
                     {
                        // The texts use the ChildValue index as a 0-based column, one column to
                        // the right of the combo. Taking ChildValue "E" as 5, the combos go to
                        // 1-based columns 5, 7 and 9, while these texts go to 0-based columns 5
                        // and 7, which are F and H.
                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index,
                                                   HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue)].Text = "99999";

                        // The district combo two columns on gets the "ALL" entry of
                        // dicQuanHuyenByTinhTP.
                        WinSpreadProcess.WinInsertCombox(
                             winFpSpread.ActiveSheet,
                             iRow + 1,
                             HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) + 2,
                             HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP["ALL"]);

                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index,
                                                   HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) + 2].Text = "9999999";

                        // The ward combo four columns on is filled through getPhuongXa with the
                        // two fixed arguments shown.
                        WinSpreadProcess.WinInsertCombox(
                             winFpSpread.ActiveSheet,
                             iRow + 1,
                             HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) + 4,
                             HTKKWinDictionaryDiaDanh.getPhuongXa("999","Khác"));
                     }
                  }
               }
            }
            if (tableInfo.Controltype == "56") // quoc tich Khach
            {
               string isOver = "";
               // This is the same dicVar "QuocTich" exit as in type 4.
               TAX.HTKK.Business.GeneralFunctions.dicVar.TryGetValue("QuocTich", out isOver);
               if (ConvertHelpers.ConvertToBool(isOver)) { return; }
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  // Type 56 maps by value through QuocGia. With no match, FirstOrDefault returns a
                  // default pair whose Key is null, and null is written. A later type 56 block
                  // looks the text up again through GetDMQuocGia and overwrites the code when it
                  // finds a match.
                  string valueQuocTich = HTKKWinDictionaryDiaDanh.QuocGia.FirstOrDefault(x => x.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text).Key;
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueQuocTich;

                  if (tableInfo.ChildValue != null)
                  {

                     // set lai list tinh TP
                     WinSpreadProcess.WinInsertComboxKey(
                             winFpSpread.ActiveSheet,
                             iRow + 1,
                             HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue),
                             HTKKWinDictionaryDiaDanh.getTinhTP(valueQuocTich));
                     if (WinSettings.MenuID == "B2" || WinSettings.MenuID == "O9")
                     {

                     }
                  }
               }
            }
            if (tableInfo.Controltype == "67") // quoc tich chi co fullname
            {
               string isOver = "";
               TAX.HTKK.Business.GeneralFunctions.dicVar.TryGetValue("QuocTich", out isOver);
               if (ConvertHelpers.ConvertToBool(isOver)) { return; }
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  // Type 67 matches on Key and returns that same Key. The code written is
                  // therefore the displayed text itself when it is a key of QuocTichFull, and null
                  // otherwise. The type 67 block further down maps value to key through
                  // GetDMQuocTichFull and overwrites this code on a match.
                  string valueQuocTich = HTKKWinDictionaryDiaDanh.QuocTichFull.FirstOrDefault(x => x.Key == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text).Key;
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueQuocTich;

                  if (tableInfo.ChildValue != null)
                  {

                     // set lai list tinh TP
                     WinSpreadProcess.WinInsertComboxKey(
                             winFpSpread.ActiveSheet,
                             iRow + 1,
                             HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue),
                             HTKKWinDictionaryDiaDanh.getTinhTP(valueQuocTich));
                     if (WinSettings.MenuID == "B2" || WinSettings.MenuID == "O9")
                     {

                     }
                  }
               }
            }
            if (tableInfo.Controltype == "5") // tinh phi thue
            {
               // For table type 5, the dicTinhTP indexer throws on an unknown province name. The
               // code is kept in the shared maTinhTP field, which a later district call without a
               // ParentValue uses.
               maTinhTP = HTKKWinDictionaryDiaDanh.dicTinhTP[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maTinhTP;
               }
               if (tableInfo.ChildValue != null)
               {
                  // The district combo in the ChildValue column is filled with the districts under
                  // that code, in the same 1-based form.
                  WinSpreadProcess.WinInsertCombox(
                          winFpSpread.ActiveSheet,
                          iRow + 1,
                          HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue),
                          HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP[maTinhTP]);
               }
            }
            if (tableInfo.Controltype == "100") // tinh phi thue
            {
               // Type 100 works like type 5, but it uses dicTinhTPMoi and fills the child combo
               // from getDanhMucPhuongXaMoi.
               maTinhTP = HTKKWinDictionaryDiaDanh.dicTinhTPMoi[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maTinhTP;
               }
               if (tableInfo.ChildValue != null)
               {
                  WinSpreadProcess.WinInsertCombox(
                          winFpSpread.ActiveSheet,
                          iRow + 1,
                          HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue),
                           HTKKWinDictionaryDiaDanh.getDanhMucPhuongXaMoi(maTinhTP));
               }
               // On menus N2 and Q4, the cell of type "107" in the row template gets a combo that
               // GetDMDynamicByParent builds from DM_Kho_Bac.xml for the province code. Its
               // CellTemplate.ColIndex is passed unchanged. If the cell is in no table, table is
               // null at this point.
               if (WinSettings.MenuID == "N2" || WinSettings.MenuID == "Q4")
               {
                  HTKKCMCTableCellInfo cellInfos = table.RowsInfo.Cells.Find(x => x.Controltype == "107");
                  if (cellInfos != null)
                  {
                     WinSpreadProcess.WinInsertCombox(
                          winFpSpread.ActiveSheet,
                          iRow + 1,
                          cellInfos.CellTemplate.ColIndex,
                          WinSpreadProcess.GetDMDynamicByParent(maTinhTP, "DM_Kho_Bac.xml"));
                  }
               }

            }
            if (tableInfo.Controltype == "6") // ma quan huyen
            {
               if (tableInfo.ParentValue != null)
               {
                  // The province value is read from the ParentValue column of the active row;
                  // without a ParentValue, the maTinhTP left by an earlier call is used.
                  maTinhTP = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.ParentValue) - 1].Text;
               }
               // The district code is kept in the shared maQuanHuyen field, which a later ward
               // call without a ParentValue reads.
               maQuanHuyen = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text, maTinhTP);
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maQuanHuyen;
               }
               // The child refresh needs a non-empty ChildValue. An empty string is skipped as
               // well as null.
               if (tableInfo.ChildValue != null && tableInfo.ChildValue.Equals("") == false)
               {
                  WinSpreadProcess.WinInsertCombox(
                                   winFpSpread.ActiveSheet,
                                   iRow + 1,
                                   HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue),
                                   HTKKWinDictionaryDiaDanh.getPhuongXa(maTinhTP, winFpSpread.ActiveSheet.Cells[iRow, iCol].Text));
                  if (WinSettings.MenuID == "M6" || WinSettings.MenuID == "O8")
                  {
                     // On menus M6 and O8, the ward's own table info is fetched at the child
                     // column, and its code column is blanked.
                     HTKKCMCTableCellInfo tableInfosxa = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableCellInfo(iRow + 1, HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue));

                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfosxa.indexColumnSelectedValue) - 1].Text = "";
                  }
                  else
                  {
                     // On other menus the cell one column left of ChildValue is blanked. For
                     // example, ChildValue "F" gives 6 - 2 = 4, which is 0-based column E.
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) - 2].Text = "";
                  }
               }

            }
            if (tableInfo.Controltype == "7") // ma phuong xa
            {
               if (tableInfo.ParentValue != null)
               {
                  // The ward lookup uses the district text from the ParentValue column, or the
                  // maQuanHuyen left by an earlier call.
                  maQuanHuyen = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.ParentValue) - 1].Text;
               }
               string maPhuongXa = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text, maQuanHuyen);
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maPhuongXa;
               }
            }
            if (tableInfo.Controltype == "101") // ma phuong xa
            {
               if (tableInfo.ParentValue != null)
               {
                  maTinhTP = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.ParentValue) - 1].Text;
               }
               // The new-style ward is resolved against the province value through
               // getMaPhuongXaMoi, with the same fallback to maTinhTP.
               string maPhuongXa = HTKKWinDictionaryDiaDanh.getMaPhuongXaMoi(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text, maTinhTP);
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maPhuongXa;
               }
            }
            if (tableInfo.Controltype == "102") // ma co quan thue
            {


               if (tableInfo.ParentValue != null)
               {
                  maTinhTP = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.ParentValue) - 1].Text;
               }
               // The first coQuanThus entry whose MaCQT equals the parent text supplies Ma. With
               // no match, null is written.
               string maCQT = HTKKWinDictionaryDiaDanh.coQuanThus.Where(x => x.MaCQT == maTinhTP).Select(x => x.Ma).FirstOrDefault();
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maCQT;
               }

            }
            if (tableInfo.Controltype == GeneralFunctions.CT_CQT_CUC) //Chọn cơ quan cấp chi cục thuế quản lý từ cơ quan thuế cấp cục
            {
               // When NopTheoTinhCQT is "3", or MenuID passes the same substring test on the list,
               // the method returns without writing a code.
               if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3" || "D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                  return;
               // The code/name pairs are read from the combo at this cell's 1-based position, so
               // the match below uses exactly the list the user picked from.
               Dictionary<string, string> dmCqt = TAX.HTKK.Business.GeneralFunctions.GetDMFromCombobox(winFpSpread.ActiveSheet, iRow + 1, iCol + 1);
               string tenCqt = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
               // The prompt entry carries no code, so picking it changes nothing.
               if (tenCqt == "Chọn chi cục thuế khu vực")
                  return;
               // First throws when no name matches, and the catch logs it. With duplicate names,
               // the first code in the dictionary's order wins.
               string maCqt = dmCqt.First(x => x.Value == tenCqt).Key;
               if (tableInfo.indexColumnSelectedValue != null)
               {
                  winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maCqt;
               }
               if (tableInfo.ChildValue != null)//co quan thue cap tren
               {
                  // The lower-level tax-office cells in this row are set through
                  // setSviewCqtCapChiCucTheoMaCqtCuc_Dinamic with the 1-based row, the row
                  // template and the department code.
                  TAX.HTKK.Business.GeneralFunctions.setSviewCqtCapChiCucTheoMaCqtCuc_Dinamic(winFpSpread.ActiveSheet, iRow + 1, table.RowsInfo, maCqt);
               }
            }
            if (tableInfo.Controltype == GeneralFunctions.CT_CQT_CHICUC) //MaCoQuanThu Xã
            {
               if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3" || "D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                  return;
               // This loop has no break, so when several offices share the displayed name, each is
               // written in turn and the last one in CoQuanThueQuanLy remains.
               foreach (var item in HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy)
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     string maCqtQuanLy = item.Key;

                     if (tableInfo.indexColumnSelectedValue != null)
                     {
                        winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maCqtQuanLy;
                     }

                  }
               }
            }

            if (tableInfo.Controltype == "20") // dmkhoangsan khai_khoang_san
            {
               string providedCode = "";
               string strTinhTP = string.Empty;
               // Kiểm tra xem có tồn tại value hay chưa
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMKhoangSan("GetDMKhoangSan"))
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     providedCode = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(providedCode))
               {
                  strTinhTP = providedCode;

                  // A code with more than three '_' parts is cut down to its third part before it
                  // is written. For example, "A_B_C_D" gives "C", while "A_B_C", with three parts,
                  // is written whole.
                  if (providedCode.Split('_').Length > 3)
                  {
                     strTinhTP = providedCode.Split('_')[2];
                  }
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = strTinhTP;
               }
               if (!string.IsNullOrEmpty(providedCode) && !string.IsNullOrEmpty(tableInfo.ChildValue))
               {
                  Dictionary<string, string> outInforNhomKS = new Dictionary<string, string>();
                  // The unit dictionary is keyed by mineral code. Only a code that is a key gets a
                  // unit written into the ChildValue column.
                  Dictionary<string, string> dnDoiChieu = WinSpreadProcess.DMKhoangSanDonVi(ref outInforNhomKS, "GetDMKhoangSan");
                  if (dnDoiChieu != null && dnDoiChieu.ContainsKey(providedCode))
                  {
                     // DMKhoangSanDonVi is called again here to read the unit for the code already
                     // confirmed as a key.
                     string donVi = WinSpreadProcess.DMKhoangSanDonVi(ref outInforNhomKS, "GetDMKhoangSan")[providedCode];
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) - 1].Text = donVi;
                  }
               }

            }
            if (tableInfo.Controltype == "62") // dm khai_sbvmt
            {
               string provideCode = "";
               // Kiểm tra xem có tồn tại value hay chưa
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMKhoangSan("GetDMKSBVMT"))
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     provideCode = item.Key;
                     break;
                  }

               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(provideCode))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = provideCode;
               }
               if (!string.IsNullOrEmpty(provideCode) && !string.IsNullOrEmpty(tableInfo.ChildValue))
               {
                  Dictionary<string, string> outInforNhomKS = new Dictionary<string, string>();
                  // Unlike type 20, the unit indexer here has no ContainsKey test, so a code
                  // without a unit throws and the catch logs it.
                  string donVi = WinSpreadProcess.DMKhoangSanDonVi(ref outInforNhomKS, "GetDMKSBVMT")[provideCode];
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) - 1].Text = donVi;
               }
            }
            if (tableInfo.Controltype == "53") // ma ykien kiem toan
            {
               string valueMaYKien = "";
               // Kiểm tra xem có tồn tại value hay chưa
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMYKienKiemToan())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMaYKien = item.Key;
                     break;
                  }

               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMaYKien))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaYKien;
               }
            }
            // The rate, mine, land-type, land-class, NNKD, gas-type and DC_ blocks from here to
            // the DC_ block recur further down with the same logic. Each pair writes the same code
            // to the same cell, so both copies need the same edits.
            if (tableInfo.Controltype == "80") // combox Thue suat
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // DMThueSuat is called once for the test and once for the scan. Text that is not
                  // a value writes nothing, so an earlier code remains.
                  if (WinSpreadProcess.DMThueSuat().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMThueSuat())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "72") // combox Mỏ
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same gated lookup over the mine list DMMo.
                  if (WinSpreadProcess.DMMo().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMMo())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "81") // Loại đất
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same gated lookup over DMLoaiDat.
                  if (WinSpreadProcess.DMLoaiDat().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiDat())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "82") // Hạng đất
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same gated lookup over DMHangDat.
                  if (WinSpreadProcess.DMHangDat().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMHangDat())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "87") // NNKD theo NTNN
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same gated lookup over DMNnkdNtnn.
                  if (WinSpreadProcess.DMNnkdNtnn().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMNnkdNtnn())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "89") // Mã loại tiền điện khí
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same gated lookup over DMLoaiTienDk.
                  if (WinSpreadProcess.DMLoaiTienDk().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiTienDk())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            //DC_ ngoai te 
            if (tableInfo.Controltype != null && tableInfo.Controltype.Length > 3 && tableInfo.Controltype.Substring(0, 3) == "DC_") // Mã dùng chung
            {
               // DC_ types are picked by the same prefix test as in the static branch, and the
               // full type string chooses the catalogue.
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  if (WinSpreadProcess.GetDMDungChung(tableInfo.Controltype).ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMDungChung(tableInfo.Controltype))
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "56") // Mã quốc gia
            {
               string valueMa = "";
               // This is the second type 56 lookup. On a match it overwrites the code written from
               // QuocGia above; with no match it leaves that code in place.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMQuocGia())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMa = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMa))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMa;
               }
            }
            if (tableInfo.Controltype == "67") // Quốc tịch
            {
               string valueMa = "";
               // This is the second type 67 lookup. It maps value to key and overwrites the
               // earlier code only on a match.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMQuocTichFull())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMa = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMa))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMa;
               }
            }
            if (tableInfo.Controltype == "57") // Mã phân phối lương khấu trừ gia cảnh
            {
               string valueMa = "";
               // This is a value-to-key scan over the list GetDMPPLK returns. Nothing is written
               // when the text matches no value.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMPPLK())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMa = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMa))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMa;
               }
            }
            if (tableInfo.Controltype == "65") // Mã phân phối lương khấu trừ gia cảnh
            {
               string valueMa = "";
               // Same as type 57, over the list GetDMPPLKND132 returns.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMPPLKND132())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMa = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMa))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMa;
               }
            }
            if (tableInfo.Controltype == "66") // Mã tỉnh trên phụ biểu
            {
               string valueMa = "";
               // This is a value-to-key scan over the list GetDMTM returns.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMTM())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMa = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMa))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMa;
               }
            }
            if (tableInfo.Controltype == "83") // mã hàng hóa GTGT
            {
               string valueMa = "";
               // This is a value-to-key scan over the VAT goods list.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMHangHoaGTGT())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMa = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMa))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMa;
               }
            }
            if (tableInfo.Controltype == "84") // thuế suất GTGT
            {
               string valueMa = "";
               // Type 84 uses the "71" rate list and type 85 the "01" rate list, as in the static
               // branch.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMThueSuatGTGT("71"))
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMa = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMa))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMa;
               }
            }
            if (tableInfo.Controltype == "85") // thuế suất GTGT
            {
               string valueMa = "";
               // This is the type 85 variant, which scans GetDMThueSuatGTGT("01").
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMThueSuatGTGT("01"))
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMa = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMa))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMa;
               }
            }
            if (tableInfo.Controltype == "23") // Mã loại tài nguyên
            {
               string valueMa = "";
               // This is a value-to-key scan over DMTaiNguyen.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMTaiNguyen())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMa = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMa))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMa;
               }
            }
            if (tableInfo.Controltype == "22") // Phí, lệ phí
            {
               string valueMaPhi = "";
               // The fee list is scanned value to key, and the fee code goes to the code column.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMPhiLephi())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMaPhi = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMaPhi))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaPhi;
               }
               if (!string.IsNullOrEmpty(valueMaPhi) && !string.IsNullOrEmpty(tableInfo.ChildValue))
               {
                  // DMPhiLephi_TieuMuc is indexed by the fee code, and the sub-item goes into the
                  // ChildValue column. A fee code missing from that dictionary throws into the
                  // catch.
                  string tieuMuc = WinSpreadProcess.DMPhiLephi_TieuMuc()[valueMaPhi];
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) - 1].Text = tieuMuc;
               }
            }
            if (tableInfo.Controltype == "88") // Phí, lệ phí TT63
            {
               string valueMaPhi = "";
               // Type 88 repeats type 22 over DMPhiLephiTt63 and its own sub-item dictionary.
               foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMPhiLephiTt63())
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     valueMaPhi = item.Key;
                     break;
                  }
               }
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueMaPhi))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaPhi;
               }
               if (!string.IsNullOrEmpty(valueMaPhi) && !string.IsNullOrEmpty(tableInfo.ChildValue))
               {
                  string tieuMuc = WinSpreadProcess.DMPhiLephiTt63_TieuMuc()[valueMaPhi];
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) - 1].Text = tieuMuc;
               }
            }
            if (tableInfo.Controltype == "86") // Phí, lệ phí
            {
               string idPhi = "";
               // DMPHLPNG is called with an empty argument, and its values are matched against the
               // text to find the fee id.
               Dictionary<string, string> dmPhi = WinSpreadProcess.DMPHLPNG("");
               foreach (KeyValuePair<string, string> item in dmPhi)
               {
                  if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                  {
                     idPhi = item.Key;
                     break;
                  }
               }
               // The item is fetched even when idPhi is empty, but its ma and matieumuc are
               // written only when an id was found.
               var itemPhi = WinSpreadProcess.GetItemDMPHLPNGById(idPhi);
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(idPhi))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = itemPhi.ma;
               }
               if (!string.IsNullOrEmpty(idPhi) && !string.IsNullOrEmpty(tableInfo.ChildValue))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) - 1].Text = itemPhi.matieumuc;
               }
            }
            if (tableInfo.Controltype == "25") // Loại tem rượu
            {
               string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
               // Wine-stamp types are keyed by display text, and the value is the code written to
               // the code column.
               if (WinSpreadProcess.DMLoaiTemRuou().ContainsKey(valueCell))
               {
                  if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(valueCell))
                  {
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = WinSpreadProcess.DMLoaiTemRuou()[valueCell];
                  }
               }
               // The ChildValue column gets the displayed text itself, whether or not it is a
               // known key.
               if (!string.IsNullOrEmpty(tableInfo.ChildValue))
               {
                  winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.ChildValue) - 1].Text = valueCell;
               }
            }
            if (tableInfo.Controltype == "28") // Ghi chú tem rượu
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is a gated value-to-key lookup over DMGhiChuTemRuou.
                  if (WinSpreadProcess.DMGhiChuTemRuou().ContainsValue(valueCell))
                  {
                     string valueGhiChu = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMGhiChuTemRuou())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueGhiChu = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueGhiChu;
                  }
               }
            }
            if (tableInfo.Controltype == "73") // Loại tiền tệ
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is a gated value-to-key lookup over DMLoaiTienTe.
                  if (WinSpreadProcess.DMLoaiTienTe().ContainsValue(valueCell))
                  {
                     string valueLoaiTien = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiTienTe())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueLoaiTien = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueLoaiTien;
                  }
               }
            }
            // This is the second copy of the type 80 block. It writes the same code as the first.
            if (tableInfo.Controltype == "80") // combox Thue suat
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  if (WinSpreadProcess.DMThueSuat().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMThueSuat())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            // This is the second copy of the type 72 block.
            if (tableInfo.Controltype == "72") // combox Mỏ
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  if (WinSpreadProcess.DMMo().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMMo())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            // This is the second copy of the type 81 block.
            if (tableInfo.Controltype == "81") // Loại đất
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  if (WinSpreadProcess.DMLoaiDat().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiDat())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            // This is the second copy of the type 82 block.
            if (tableInfo.Controltype == "82") // Hạng đất
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  if (WinSpreadProcess.DMHangDat().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMHangDat())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            // This is the second copy of the type 87 block.
            if (tableInfo.Controltype == "87") // NNKD theo NTNN
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  if (WinSpreadProcess.DMNnkdNtnn().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMNnkdNtnn())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            // This is the second copy of the type 89 block.
            if (tableInfo.Controltype == "89") // Mã loại tiền điện khí
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  if (WinSpreadProcess.DMLoaiTienDk().ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiTienDk())
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            // This is the second copy of the DC_ block.
            if (tableInfo.Controltype != null && tableInfo.Controltype.Length > 3 && tableInfo.Controltype.Substring(0, 3) == "DC_") // Mã dùng chung
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  if (WinSpreadProcess.GetDMDungChung(tableInfo.Controltype).ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMDungChung(tableInfo.Controltype))
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "35") // combox thue bvmt
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  // Kiểm tra xem giá trị có phải là 1 value trong dic hay không
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (WinSpreadProcess.GetDanhMuc("GetDMThueBVMT").ContainsValue(valueCell))
                  {
                     string provideCode = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMThueBVMT"))
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           provideCode = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = provideCode;
                  }
               }

            }
            if (tableInfo.Controltype == "36") // combox than
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  // Kiểm tra xem giá trị có phải là 1 value trong dic hay không
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (WinSpreadProcess.GetDanhMuc("GetDMThan").ContainsValue(valueCell))
                  {
                     string provideCode = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMThan"))
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           provideCode = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = provideCode;
                  }
               }


            }
            if (tableInfo.Controltype == "71") // combox xang dau
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  // Kiểm tra xem giá trị có phải là 1 value trong dic hay không
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (WinSpreadProcess.GetDanhMuc("GetDMXangDau").ContainsValue(valueCell))
                  {
                     string provideCode = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMXangDau"))
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           provideCode = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = provideCode;
                  }
               }
            }
            if (tableInfo.Controltype == "54") // Gioi tinh
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // In tables, gender is mapped value to key, the opposite direction from the
                  // static branch, which matches text against keys. GioiTinh must therefore hold
                  // the display text as its values for this to match.
                  if (HTKKWinDictionaryDiaDanh.GioiTinh.ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.GioiTinh)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "55") // Loai giay to tuy than
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // The identity-document type is also mapped value to key here, while the static
                  // branch maps key to value.
                  if (HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan.ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "64") // Linh vuc hoat dong
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // LinhVucHD is mapped value to key here, while the static branch maps key to
                  // value.
                  if (HTKKWinDictionaryDiaDanh.LinhVucHD.ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.LinhVucHD)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "61") // Noi cap
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // NoiCap is mapped value to key here, while the static branch maps key to value.
                  if (HTKKWinDictionaryDiaDanh.NoiCap.ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.NoiCap)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "50") // combox KhoanNopNSS HT
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is a gated value-to-key lookup over KhoanNopNSSHoanThue.
                  Dictionary<string, string> dmKhoanNopHT = HTKKWinDictionaryDiaDanh.KhoanNopNSSHoanThue;
                  if (dmKhoanNopHT.ContainsValue(valueCell))
                  {
                     string valueMaKhoanNopHT = "";
                     foreach (KeyValuePair<string, string> item in dmKhoanNopHT)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaKhoanNopHT = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaKhoanNopHT;
                  }
               }
            }
            if (tableInfo.Controltype == "51") // combox ky phat sinh
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is a gated value-to-key lookup over KyPhatSinhHoanThue.
                  Dictionary<string, string> dmKyPhatsinhHT = HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue;
                  if (dmKyPhatsinhHT.ContainsValue(valueCell))
                  {
                     string valueMaKyPhatsinhHT = "";
                     foreach (KeyValuePair<string, string> item in dmKyPhatsinhHT)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaKyPhatsinhHT = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaKyPhatsinhHT;
                  }
               }
            }
            if (tableInfo.Controltype == "90") // Mã tiểu mục khoản nộp NSS hoàn thuế
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is a gated value-to-key lookup over the list GetMaTieuMuc returns.
                  Dictionary<string, string> dmKhoanNopNSSTieuMucHT = WinSpreadProcess.GetMaTieuMuc();
                  if (dmKhoanNopNSSTieuMucHT.ContainsValue(valueCell))
                  {
                     string valueMaKyPhatsinhHT = "";
                     foreach (KeyValuePair<string, string> item in dmKhoanNopNSSTieuMucHT)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaKyPhatsinhHT = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaKyPhatsinhHT;
                  }
               }
            }
            if (tableInfo.Controltype == "75") // Mã miễn phí môn bài
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // The list is fetched once into a local and used for both the test and the scan.
                  Dictionary<string, string> dmMienPhi = WinSpreadProcess.GetDMMienPhiMonBai();
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (dmMienPhi.ContainsValue(valueCell))
                  {
                     string valuemaMienPhi = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in dmMienPhi)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valuemaMienPhi = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valuemaMienPhi;
                  }
               }
            }
            if (tableInfo.Controltype == "79") // Mã chỉ tiêu KH bổ sung
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same single-fetch lookup over the list GetDMMaChiTieuKHBS returns.
                  Dictionary<string, string> dmMienPhi = WinSpreadProcess.GetDMMaChiTieuKHBS();
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (dmMienPhi.ContainsValue(valueCell))
                  {
                     string valuemaMienPhi = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in dmMienPhi)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valuemaMienPhi = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valuemaMienPhi;
                  }
               }
            }
            if (tableInfo.Controltype == "74") // Mã loại địa điểm
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same single-fetch lookup over the location-type list.
                  Dictionary<string, string> dicLoaiDiaDiem = WinSpreadProcess.GetDMLoaiDiaDiem();
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (dicLoaiDiaDiem.ContainsValue(valueCell))
                  {
                     string valueLoaiDiaDiem = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in dicLoaiDiaDiem)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueLoaiDiaDiem = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueLoaiDiaDiem;
                  }
               }
            }
            if (tableInfo.Controltype == "37") // Ma nganh ne kinh doanh
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same single-fetch lookup over the catalogue GetDanhMuc returns for
                  // "GetDMNganhNgheKD".
                  Dictionary<string, string> dicNganhNhe = WinSpreadProcess.GetDanhMuc("GetDMNganhNgheKD");
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (dicNganhNhe.ContainsValue(valueCell))
                  {
                     string valueNganhNghe = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in dicNganhNhe)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueNganhNghe = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueNganhNghe;
                  }
               }
            }
            if (tableInfo.Controltype == "77") // Mã phụ lục kê khai bổ sung
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same single-fetch lookup over the appendix list.
                  Dictionary<string, string> dicDungChung = WinSpreadProcess.GetDMToKhaiPhuLucKHBS();
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (dicDungChung.ContainsValue(valueCell))
                  {
                     string valuePhuLuc = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in dicDungChung)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valuePhuLuc = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valuePhuLuc;
                  }
               }
            }
            if (tableInfo.Controltype == "78") // Mã tiểu mục khai bổ sung
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // This is the same single-fetch lookup over the list GetDMTieuMucKHBS builds
                  // from the spread.
                  Dictionary<string, string> dicDungChung = WinSpreadProcess.GetDMTieuMucKHBS(winFpSpread);
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (dicDungChung.ContainsValue(valueCell))
                  {
                     string valueDungChung = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in dicDungChung)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueDungChung = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueDungChung;
                  }
               }
            }
            if (tableInfo.Controltype != null && tableInfo.Controltype.Length > 3 && tableInfo.Controltype == "DC_")
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  Dictionary<string, string> dicDungChung = WinSpreadProcess.GetDMDungChung(tableInfo.Controltype);
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (dicDungChung.ContainsValue(valueCell))
                  {
                     string valueDungChung = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in dicDungChung)
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueDungChung = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueDungChung;
                  }
               }
            }
            if (tableInfo.Controltype == "39")
            {
            }
            if (tableInfo.Controltype == "43") // suq1
            {
               HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
               // The duplicate test always reads sheet 0 and the first table of sheet 0's
               // metadata, whichever sheet is active.
               FarPoint.Win.Spread.SheetView spreadSheet = winFpSpread.Sheets[0];

               string soQuyetDinh = spreadSheet.Cells[iRow, iCol].Value.ToString();
               HTKKCMCSheetInfo sheetInfo = toKhaiInfo.SheetInfos[0];
               HTKKCMCTableInfo tableInfoMT = sheetInfo.Tables[0];

               // The table's data rows run from the 1-based template start over RowsValues.Count
               // rows. For example, a start of 20 with 3 rows gives rows 20 to 22, which are read
               // below as 0-based rows 19 to 21.
               int dataTemplateRowStart = tableInfoMT.Location.DataLocationTemplateRowStart;
               int dataTemplateRowEnd = dataTemplateRowStart + tableInfoMT.RowsValues.Count - 1;

               Dictionary<string, string> tmp = new Dictionary<string, string>();
               string soQuyetDinhold = string.Empty;
               for (int r = dataTemplateRowStart; r <= dataTemplateRowEnd; r++)
               {
                  soQuyetDinhold = spreadSheet.Cells[r - 1, iCol].Text;
                  // A match in any other row of the same column counts as a duplicate. The edited
                  // row itself is excluded by comparing the 0-based r - 1 with iRow.
                  if (soQuyetDinhold.Equals(soQuyetDinh) && (r - 1) != iRow)
                  {
                     // On a duplicate, message "0445" is shown modally. Then the entry, its code
                     // column and column AA of this row are blanked, and the scan stops at the
                     // first duplicate.
                     frmMessage frm = new frmMessage("0445", "3", "1", "Thông báo");
                     frm.ShowDialog();

                     spreadSheet.Cells[iRow, iCol].Text = "";
                     spreadSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text ="";
                     spreadSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                     break;
                  }
               }
            }
            if (tableInfo.Controltype == "64")
            {
            }
            if (tableInfo.Controltype == "58") // MaHangHoa_58
            {
               HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
               FarPoint.Win.Spread.SheetView spreadSheet = winFpSpread.Sheets[0];

               // Type 58 runs the same duplicate test as type 43, over the first table of sheet 0.
               string soQuyetDinh = spreadSheet.Cells[iRow, iCol].Value.ToString();
               HTKKCMCSheetInfo sheetInfo = toKhaiInfo.SheetInfos[0];
               HTKKCMCTableInfo tableInfoMT = sheetInfo.Tables[0];

               int dataTemplateRowStart = tableInfoMT.Location.DataLocationTemplateRowStart;
               int dataTemplateRowEnd = dataTemplateRowStart + tableInfoMT.RowsValues.Count - 1;

               Dictionary<string, string> tmp = new Dictionary<string, string>();
               string soQuyetDinhold = string.Empty;
               for (int r = dataTemplateRowStart; r <= dataTemplateRowEnd; r++)
               {
                  soQuyetDinhold = spreadSheet.Cells[r - 1, iCol].Text;
                  if (soQuyetDinhold.Equals(soQuyetDinh) && (r - 1) != iRow)
                  {
                     // On a duplicate, the same message is shown and the same three cells of this
                     // row are blanked.
                     frmMessage frm = new frmMessage("0445", "3", "1", "Thông báo");
                     frm.ShowDialog();

                     spreadSheet.Cells[iRow, iCol].Text = "";
                     spreadSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = "";
                     spreadSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                     break;
                  }
               }
            }
            if (tableInfo.Controltype == "59") // Mức lệ phí môn bài
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  // Kiểm tra xem giá trị có phải là 1 value trong dic hay không
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // Kiểm tra xem có tồn tại value hay chưa
                  if (WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22").ContainsValue(valueCell))
                  {
                     string providedCode = "";

                     //Tìm giá trị phù hợp và lọc ra giá trị key
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22"))
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           providedCode = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = providedCode;
                  }
               }
            }
            if (tableInfo.Controltype == "60") // combox Muc du kien
            {
               if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue))
               {
                  string valueCell = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                  // Type 60 is the same gated lookup, with the catalogue name
                  // "GetDMMucLePhiMonBaiCT23".
                  if (WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT23").ContainsValue(valueCell))
                  {
                     string valueMaThueSuat = "";
                     foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT23"))
                     {
                        if (item.Value.Equals(valueCell))
                        {
                           valueMaThueSuat = item.Key;
                           break;
                        }
                     }
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = valueMaThueSuat;
                  }
               }
            }
            if (tableInfo.Controltype == "42") // Tổng số quyết định cũ_42
            {
               FarPoint.Win.Spread.SheetView spreadSheet = winFpSpread.Sheets[0];

               string soQuyetDinh = spreadSheet.Cells[iRow, iCol].Value.ToString();
               // Type 42 checks for duplicates only within the table named "01_TTDB_II" on sheet
               // 0. The loop over the one-element array runs once.
               string[] tableName = { "01_TTDB_II" };
               foreach (string item in tableName)
               {
                  Predicate<HTKKCMCTableInfo> predicate = null;
                  var pared = new { executor = this, tableName = item };
                  predicate = new Predicate<HTKKCMCTableInfo>(delegate(HTKKCMCTableInfo x) { return x.Name == pared.tableName; });
                  HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
                  HTKKCMCSheetInfo sheetInfo = toKhaiInfo.SheetInfos[0];
                  // Find returns null when sheet 0 has no table with that name, and the next line
                  // then throws into the catch.
                  HTKKCMCTableInfo tableInfoMT = sheetInfo.Tables.Find(predicate);

                  int dataTemplateRowStart = tableInfoMT.Location.DataLocationTemplateRowStart;
                  int dataTemplateRowEnd = dataTemplateRowStart + tableInfoMT.RowsValues.Count - 1;

                  string vl = string.Empty;
                  string soQuyetDinhold = string.Empty;
                  Dictionary<string, string> tmp = new Dictionary<string, string>();
                  for (int r = dataTemplateRowStart; r <= dataTemplateRowEnd; r++)
                  {
                     soQuyetDinhold = spreadSheet.Cells[r - 1, iCol].Text;
                     // Besides excluding the edited row, a duplicate counts only when iRow lies
                     // between the start and end bounds as they are stored.
                     if (soQuyetDinhold.Equals(soQuyetDinh) && (r - 1) != iRow && iRow >= dataTemplateRowStart && iRow <= dataTemplateRowEnd)
                     {
                        // On a duplicate, message "0261" is shown. Only the entry and its code
                        // column are blanked, not column AA.
                        frmMessage frm = new frmMessage("0261", "3", "1", "Thông báo");
                        frm.ShowDialog();
                        spreadSheet.Cells[iRow, iCol].Text = "";
                        spreadSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = "";
                        break;
                     }
                  }
               }
            }

            // On menus B2 and O9, 0-based column 21 (V) from row 42 on gets a second mapping that
            // depends on the code in column R of the same row.
            if ((WinSettings.MenuID == "B2" || WinSettings.MenuID == "O9") && iCol == 21 && iRow >= 42)
            {
               FarPoint.Win.Spread.SheetView spreadSheet = winFpSpread.Sheets[0];
               string colMa_Bd = spreadSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex("R") - 1].Text;
               // When column R holds "1020", the text is treated as a country and mapped value to
               // key through GetDMQuocGia. A code is written only on a match.
               if (colMa_Bd == "1020")
               {
                  string maQuocGia = "";
                  // Kiểm tra xem có tồn tại value hay chưa
                  foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMQuocGia())
                  {
                     if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                     {
                        maQuocGia = item.Key;
                        break;
                     }
                  }
                  if (!string.IsNullOrEmpty(tableInfo.indexColumnSelectedValue) && !string.IsNullOrEmpty(maQuocGia))
                  {
                     winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maQuocGia;
                  }
               }
               else
               {
                  // Otherwise the text is treated as a province name, and the dicTinhTP indexer
                  // throws on an unknown name. The code also replaces the shared maTinhTP field.
                  maTinhTP = HTKKWinDictionaryDiaDanh.dicTinhTP[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                  if (tableInfo.indexColumnSelectedValue != null)
                  {
                     winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tableInfo.indexColumnSelectedValue) - 1].Text = maTinhTP;
                  }
               }
            }
            // Both branches end by fitting the edited row's height to its content.
            Row curRow = winFpSpread.ActiveSheet.Rows[iRow];
            // GetPreferredHeight gives the height the row's current content needs.
            float rowHeight = curRow.GetPreferredHeight();
            // The row is resized only when its height is more than 5 away from the preferred
            // height. For example, with a preferred height of 30, a height of 33 is kept, while a
            // height of 24 becomes 30.
            if (curRow.Height < rowHeight - 5f || curRow.Height > rowHeight + 5f) curRow.Height = rowHeight;
         }
      }
      catch (Exception ex)
      {
         // Exceptions are logged under this method's name and not rethrown. Writes made before the
         // failure stay in the sheet, and selectValueOld already holds the new text.
         HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
      }
    }
}
}

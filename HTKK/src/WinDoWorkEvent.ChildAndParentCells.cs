/*
 * Keeps linked cells of a declaration form in step when a cell changes. A code typed or picked in
 * one column is turned into display text in a sibling column, or a child code is cut down to a
 * parent code, and that parent code or its name is written. Each method is a static helper on
 * WinDoWorkEvent and works on one of two targets: a table row, where HTKKCMCRowValue.RowValue is
 * indexed by column, or a single HTKKCMCCellInfo whose Value is set. A control-type string picks
 * the branch, and types with no branch do nothing. The lookup tables come from WinSpreadProcess
 * calls and from static dictionaries on HTKKWinDictionaryDiaDanh, and some branches also read the
 * shared WinSettings state (ToKhaiInfo and MenuID). Every method logs exceptions through
 * HTKKFile.Log; the first three throw them again and the parent-code and parent-name helpers
 * swallow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Fills the display column idxValue of a row from the code held in column
        /// idxSelectedValue, with the lookup table chosen by control type. Most branches take the
        /// first pair whose key equals the selected value and write that pair's value. The branches
        /// for types 3, 4, 5, 100 and 103 work in reverse: they match on the value and write the
        /// key. When nothing matches, the target cell keeps its old content. Types 29, 11 and 101
        /// have empty branches, so they change nothing, as does any type not listed.
        /// </summary>
        public static void GetValueFromSelectedCell(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxValue, int idxSelectedValue)
        {
            // Any exception is logged under this method's name and thrown again to the caller.
            // Examples are an index outside the row, or a null selected value reaching
            // Dictionary.ContainsKey.
            try
            {
                // Both tax-office branches skip the lookup entirely when NopTheoTinhCQT is "3", or
                // when the current MenuID occurs in the listed codes. The menu test is a substring
                // search on the comma-joined text.
                if (strControltype == GeneralFunctions.CT_CQT_CUC)
                {
                    if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3")
                        return;
                    if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                        return;
                    // The second argument is true only when the declaration's folder name is
                    // "header", compared after ToLower, so the case of the folder name does not
                    // matter.
                    string tenCQTtheoMaCQT = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(tableCellRowValue.RowValue[idxSelectedValue], (WinSettings.ToKhaiInfo.FolderName.ToLower() == "header"));

                    if (!ConvertHelpers.IsNulOrEmpty(tenCQTtheoMaCQT))
                        tableCellRowValue.RowValue[idxValue] = tenCQTtheoMaCQT;
                }
                else if (strControltype == GeneralFunctions.CT_CQT_CHICUC)
                {
                    // Same two early exits as the branch above; only the lookup call differs.
                    if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3")
                        return;
                    if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                        return;
                    // This level resolves the code with GetTenCoQuanThueQuanLy, which takes no
                    // header flag.
                    string tenCQTtheoMaCQT = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueQuanLy(tableCellRowValue.RowValue[idxSelectedValue]);
                    if (!ConvertHelpers.IsNulOrEmpty(tenCQTtheoMaCQT))
                        tableCellRowValue.RowValue[idxValue] = tenCQTtheoMaCQT;
                }
                else
                    if (strControltype == "29")
                {
                }
                else if (strControltype == "35")
                {
                    // Types 35, 36 and 71 first confirm the key with ContainsKey, so the loop only
                    // runs when a match exists and stops at that key. A null selected value makes
                    // ContainsKey throw ArgumentNullException, which the catch logs and rethrows.
                    Dictionary<string, string> gtt = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");
                    if (gtt.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in gtt)
                        {
                            if (item.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = (item.Value);
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "11")
                {
                }
                else if (strControltype == "28")
                {
                    // Types 28, 73, 80, 72, 81 and 82 share one guarded pattern. A null or empty
                    // table, or an empty selected value, leaves the cell alone; otherwise the
                    // value is read directly by key.
                    Dictionary<string, string> gtt = WinSpreadProcess.DMGhiChuTemRuou();
                    if (gtt != null && gtt.Keys.Count > 0)
                    {
                        string gt = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(gt) && gtt.ContainsKey(gt))
                        {
                            tableCellRowValue.RowValue[idxValue] = gtt[gt];
                        }
                    }
                }
                else if (strControltype == "73")
                {
                    Dictionary<string, string> gtt = WinSpreadProcess.DMLoaiTienTe();
                    if (gtt != null && gtt.Keys.Count > 0)
                    {
                        string gt = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(gt) && gtt.ContainsKey(gt))
                        {
                            tableCellRowValue.RowValue[idxValue] = gtt[gt];
                        }
                    }
                }
                else if (strControltype == "80")
                {
                    Dictionary<string, string> gtt = WinSpreadProcess.DMThueSuat();
                    if (gtt != null && gtt.Keys.Count > 0)
                    {
                        string gt = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(gt) && gtt.ContainsKey(gt))
                        {
                            tableCellRowValue.RowValue[idxValue] = gtt[gt];
                        }
                    }
                }
                else if (strControltype == "72")
                {
                    Dictionary<string, string> gtt = WinSpreadProcess.DMMo();
                    if (gtt != null && gtt.Keys.Count > 0)
                    {
                        string gt = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(gt) && gtt.ContainsKey(gt))
                        {
                            tableCellRowValue.RowValue[idxValue] = gtt[gt];
                        }
                    }
                }
                else if (strControltype == "81")
                {
                    Dictionary<string, string> gtt = WinSpreadProcess.DMLoaiDat();
                    if (gtt != null && gtt.Keys.Count > 0)
                    {
                        string gt = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(gt) && gtt.ContainsKey(gt))
                        {
                            tableCellRowValue.RowValue[idxValue] = gtt[gt];
                        }
                    }
                }
                else if (strControltype == "82")
                {
                    Dictionary<string, string> gtt = WinSpreadProcess.DMHangDat();
                    if (gtt != null && gtt.Keys.Count > 0)
                    {
                        string gt = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(gt) && gtt.ContainsKey(gt))
                        {
                            tableCellRowValue.RowValue[idxValue] = gtt[gt];
                        }
                    }
                }
                else if (strControltype == "22")
                {
                    // From here through type 42, each branch scans the returned pairs in order and
                    // copies the value of the first key equal to the selected value. A null
                    // selected value matches no key, so the cell is left as it was.
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMPhiLephi())
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "88")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMPhiLephiTt63())
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "43")
                {
                    // GetDanhMuc takes the name of a list. The same call serves types 20, 35, 36,
                    // 39, 42, 43, 58, 62 and 71, each with its own name.
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMLoaiThongTinThayDoi"))
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "58")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMLoaiThongTinThayDoiBLP"))
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "20")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMKhoangSan"))
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "62")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMKSBVMT"))
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "53")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMYKienKiemToan())
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "90")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetMaTieuMuc())
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "91")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMNganhCoThuNhapCap())
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "92")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMChuong())
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "93")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMNganHang())
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "106")
                {
                    // Types 106, 107 and 108 load their pairs through GetDMDynamic, passing an XML
                    // file name. Matching is the same as in the other scanning branches.
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMDynamic("DM_NganHang_Moi.xml"))
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "107")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMDynamic("DM_Kho_Bac.xml"))
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "108")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMDynamic("DM_CQHQ.xml"))
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "98")
                {
                    foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMNganHangKBNN())
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "51")
                {
                    // Type 51 scans a static dictionary on HTKKWinDictionaryDiaDanh instead of
                    // calling WinSpreadProcess.
                    foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue)
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "39")
                {
                    foreach (var item in WinSpreadProcess.GetDanhMuc("GetDMThueTieuThuDB"))
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "42")
                {
                    foreach (var item in WinSpreadProcess.GetDanhMuc("GetDichVuThueTieuThuDB"))
                    {
                        if (item.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = item.Value;
                            break;
                        }
                    }
                }
                else if (strControltype == "36")
                {
                    Dictionary<string, string> gtt = WinSpreadProcess.GetDanhMuc("GetDMThan");
                    if (gtt.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in gtt)
                        {
                            if (item.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = (item.Value);
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "71")
                {
                    Dictionary<string, string> gtt = WinSpreadProcess.GetDanhMuc("GetDMXangDau");
                    if (gtt.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in gtt)
                        {
                            if (item.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = (item.Value);
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "3")
                {
                    // Types 3, 4, 5, 103 and 100 search by value. ContainsValue confirms that a
                    // match exists, the loop finds the first pair whose value equals the selected
                    // cell, and that pair's key is written. If two keys share the value, the first
                    // in enumeration order wins.
                    if (HTKKWinDictionaryDiaDanh.QuanHe.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.QuanHe)
                        {
                            if (item.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = item.Key;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "4")
                {
                    if (HTKKWinDictionaryDiaDanh.QuocTich.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.QuocTich)
                        {
                            if (item.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = item.Key;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "5")
                {
                    if (HTKKWinDictionaryDiaDanh.dicTinhTP.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.dicTinhTP)
                        {
                            if (item.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = item.Key;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "103")
                {
                    if (HTKKWinDictionaryDiaDanh.dicThueTinh.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.dicThueTinh)
                        {
                            if (item.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = item.Key;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "100")
                {
                    if (HTKKWinDictionaryDiaDanh.dicTinhTPMoi.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.dicTinhTPMoi)
                        {
                            if (item.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = item.Key;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "6")
                {
                    // Types 6 and 7 go the usual key-to-value way, with a ContainsKey check before
                    // the scan.
                    if (HTKKWinDictionaryDiaDanh.dicQuanHuyen.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.dicQuanHuyen)
                        {
                            if (item.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = item.Value;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "7")
                {
                    if (HTKKWinDictionaryDiaDanh.dicPhuongXa.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.dicPhuongXa)
                        {
                            if (item.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = item.Value;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "101")
                {
                }
                else if (strControltype != null && strControltype.Length > 3 && strControltype.Substring(0, 3) == "DC_")
                {
                    // The whole control type, prefix included, names the shared list passed to
                    // GetDMDungChung. A type of exactly "DC_" fails the length test above and
                    // falls through with no effect.
                    Dictionary<string, string> gtt = WinSpreadProcess.GetDMDungChung(strControltype);
                    // This branch checks that the selected index lies inside the row. When it does
                    // not, it logs the control type and index and writes nothing.
                    if (tableCellRowValue.RowValue.Count > idxSelectedValue)
                    {
                        if (gtt.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                        {
                            foreach (KeyValuePair<string, string> item in gtt)
                            {
                                if (item.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                                {
                                    tableCellRowValue.RowValue[idxValue] = item.Value;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        HTKKFile.Log("kiem tra lai " + strControltype + " idxSelectedValue " + idxSelectedValue);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Row form used when a child column changes. Type 25 copies the child column into idxCell
        /// verbatim, with no lookup. Type 8 treats the child column as a tax-office name and fills
        /// idxCell with the name of its parent office, and sometimes also fills the code column
        /// idxSelectedCell. Other types do nothing, and errors are logged and rethrown.
        /// </summary>
        public static void GetValueFromChildCell(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxCell, int idxChildCell, int idxSelectedCell)
        {
            try
            {
                switch (strControltype)
                {
                    case "25":
                        tableCellRowValue.RowValue[idxCell] = tableCellRowValue.RowValue[idxChildCell];
                        break;
                    case "8":
                        if (!ConvertHelpers.IsNulOrEmpty(tableCellRowValue.RowValue[idxChildCell]))
                        {
                            // SingleOrDefault looks for the single entry whose value equals the
                            // child text. With no match it yields a default pair whose Key is
                            // null, which sends control to the else branch. More than one match
                            // throws InvalidOperationException, which the catch logs and rethrows.
                            var codeKvp = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy.SingleOrDefault(cqtql => cqtql.Value == tableCellRowValue.RowValue[idxChildCell]);
                            var code = codeKvp.Key;
                            if (code != null)
                            {
                                // The parent code is the first three characters plus "00", so
                                // "ABC12" becomes "ABC00". Its name is looked up with the same
                                // header flag as in GetValueFromSelectedCell. A code of three
                                // characters or fewer leaves idxCell as it was.
                                if(code.Length > 3)
                                tableCellRowValue.RowValue[idxCell] = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(code.Substring(0, 3) + "00", (WinSettings.ToKhaiInfo.FolderName.ToLower() == "header"));
                            }
                            else
                            {
                                // Fallback for a name not found among the CoQuanThueQuanLy values.
                                // The name is resolved to a code through getMaCqtMoiByTenCqt, and
                                // the parent name comes from getTenCqtMoiByMaCqt.
                                string tenCQTcoTheoDiaChi = tableCellRowValue.RowValue[idxChildCell];
                                if (!string.IsNullOrEmpty(tenCQTcoTheoDiaChi))
                                {
                                    var macqt = HTKKWinDictionaryDiaDanh.getMaCqtMoiByTenCqt(tenCQTcoTheoDiaChi);
                                    if (!string.IsNullOrEmpty(macqt))
                                    {
                                        var maTinhppLV = macqt.Substring(0, 3) + "00";
                                        tableCellRowValue.RowValue[idxCell] = HTKKWinDictionaryDiaDanh.getTenCqtMoiByMaCqt(maTinhppLV);
                                        // Unlike the first path, this path also writes the derived
                                        // parent code into the selected-code column, when there is
                                        // one, so both the name and the code stay in step.
                                        if (idxSelectedCell >= 0) tableCellRowValue.RowValue[idxSelectedCell] = maTinhppLV;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Single-cell form for type 8: turns a child code into its parent code and stores it in
        /// cellinfo.Value. Like the tax-office branches of GetValueFromSelectedCell, it returns
        /// early for the listed menu IDs; it also returns early when the folder name is "header". A
        /// null childValue throws on Length, which is logged and rethrown.
        /// </summary>
        public static void GetValueFromChildCell(HTKKCMCCellInfo cellinfo, string strControltype, string childValue)
        {
            try
            {
                switch (strControltype)
                {
                    case "8":
                        if (WinSettings.ToKhaiInfo.FolderName.ToLower() == "header")
                            return;
                        if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                            return;
                        // A child code shorter than three characters becomes the empty string;
                        // otherwise, for example, "ABC12" becomes "ABC00".
                        childValue = childValue.Length >= 3 ? childValue.Substring(0, 3) + "00" : string.Empty;
                        // The lookup matches on the key and returns that same key. So code is
                        // either the padded value itself or, when no key equals it, null. Either
                        // way it replaces cellinfo.Value, so a miss clears the cell.
                        string code = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault(cqlql => cqlql.Key == childValue).Key;
                        cellinfo.Value = code;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Derives a parent code from a child code and writes it only into an empty cellinfo.Value,
        /// so text already in the cell is kept. Type 9 keeps the first three characters and appends
        /// "00"; type 6 keeps just the first three. Unlike the methods above, errors are logged and
        /// not rethrown, so a null childValue leaves the cell unchanged.
        /// </summary>
        public static void GetParentCodeFromChildCell(HTKKCMCCellInfo cellinfo, string strControltype, string childValue)
        {
            try
            {
                switch (strControltype)
                {
                    case "9":
                        childValue = childValue.Length >= 3 ? childValue.Substring(0, 3) + "00" : string.Empty;
                        // With a child code shorter than three characters, an empty cell is set to
                        // the empty string.
                        if (string.IsNullOrEmpty(cellinfo.Value)) cellinfo.Value = childValue;
                        break;
                    case "6":
                        childValue = childValue.Length >= 3 ? childValue.Substring(0, 3) : string.Empty;
                        if (string.IsNullOrEmpty(cellinfo.Value)) cellinfo.Value = childValue;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Fills an empty cellinfo.Value with the parent's entry found by reverse lookup on code. A
        /// cell that already has text, or a code with no match, is left alone. Errors are logged
        /// and swallowed.
        /// </summary>
        public static void GetParentNameFromChildCell(HTKKCMCCellInfo cellinfo, string strControltype, string code)
        {
            string parentName;
            try
            {
                parentName = "";
                switch (strControltype)
                {
                    case "9":
                        // CoQuanThueCapCuc maps names to codes, so the name is found by reverse
                        // lookup on the code. If no entry matches, the Key is null and nothing is
                        // written.
                        parentName = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault(cqt => cqt.Value == code).Key;
                        if (!string.IsNullOrEmpty(parentName))
                        {
                            if (string.IsNullOrEmpty(cellinfo.Value)) cellinfo.Value = parentName;
                        }
                        break;
                    case "6":
                        // For type 6, only the first three characters are matched against
                        // dicTinhTP values, and the matching key is written. A code shorter than
                        // three characters becomes empty, so it only matches an entry whose value
                        // is empty.
                        code = code.Length >= 3 ? code.Substring(0, 3) : string.Empty;
                        parentName = HTKKWinDictionaryDiaDanh.dicTinhTP.FirstOrDefault(tinh => tinh.Value == code).Key;
                        if (!string.IsNullOrEmpty(parentName))
                        {
                            if (string.IsNullOrEmpty(cellinfo.Value)) cellinfo.Value = parentName;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Table-row form of GetParentCodeFromChildCell. It writes the derived code into column
        /// idxValue only when that cell is empty and the derived code passes
        /// ConvertHelpers.IsNulOrEmpty. The two tests are separate ifs, each guarded by its own
        /// control type. Errors, including an index outside the row, are logged and swallowed.
        /// </summary>
        public static void GetParentCodeFromChildCellInTable(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxValue, string childenCode)
        {
            try
            {
                string parentCode;
                if (strControltype == GeneralFunctions.CT_CQT_CHICUC)
                {
                    // For GeneralFunctions.CT_CQT_CHICUC, "ABC12" gives "ABC00", and a child
                    // shorter than three characters gives the empty string.
                    parentCode = childenCode.Length >= 3 ? childenCode.Substring(0, 3) + "00" : string.Empty;
                    if (!ConvertHelpers.IsNulOrEmpty(parentCode) && string.IsNullOrEmpty(tableCellRowValue.RowValue[idxValue])) tableCellRowValue.RowValue[idxValue] = parentCode;
                }
                if (strControltype == "6")
                {
                    // For type 6 the parent code is just the first three characters, so "ABC12"
                    // gives "ABC".
                    parentCode = childenCode.Length >= 3 ? childenCode.Substring(0, 3) : string.Empty;
                    if (!ConvertHelpers.IsNulOrEmpty(parentCode) && string.IsNullOrEmpty(tableCellRowValue.RowValue[idxValue])) tableCellRowValue.RowValue[idxValue] = parentCode;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Table-row form of GetParentNameFromChildCell, for type 6 only. The first three
        /// characters of parentCode are matched against dicTinhTP values, and the matching key is
        /// written to column idxValue. Unlike the single-cell form, it overwrites whatever the cell
        /// holds, though a miss still leaves the cell unchanged. Errors are logged and swallowed.
        /// </summary>
        public static void GetParentNameFromChildCellInTable(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxValue, string parentCode)
        {
            string parentName;
            try
            {
                parentName = "";
                switch (strControltype)
                {
                    case "6":
                        parentCode = parentCode.Length >= 3 ? parentCode.Substring(0, 3) : string.Empty;
                        parentName = HTKKWinDictionaryDiaDanh.dicTinhTP.FirstOrDefault(tinh => tinh.Value == parentCode).Key;
                        if (!string.IsNullOrEmpty(parentName))
                        {
                            tableCellRowValue.RowValue[idxValue] = parentName;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}

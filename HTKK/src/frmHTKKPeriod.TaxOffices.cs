/*
 * Keeps the tax-office selection on the period form consistent across four cascading combo boxes:
 * province, ward, regional office and managing office. The combo handlers resolve the chosen name
 * to a code through the HTKKWinDictionaryDiaDanh tables and write the code and name into the
 * shared WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo and WinSettings.TTinChung objects.
 * ResetCQTTinhToEmpty clears a level and every level below it before a handler fills the next
 * combo. The XML menu attribute NopTheoTinhCQT, read by NopTheoTinhCQT(), picks the mode ("1", "2"
 * or "3"), and each handler and checkCqtNoiNop branch on it, so that method must run before the
 * combos are used. Other helpers lock or unlock the appendix grid's first cell, keep pairs of
 * check boxes exclusive and convert saved declaration data between version numbers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Reflection;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using TAX.HTKK.ComputeHash; 

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region ============================== Control Events ==============================

        /// <summary>
        /// Resolves the regional office chosen in cboCQTCuc and refills cboCQTChiCuc. In mode "3"
        /// the office code comes from the selected ward; in other modes it comes from the
        /// CoQuanThueCapCuc name-to-code table.
        /// </summary>
        private void cboCQTCuc_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tenCQTCuc = cboCQTCuc.Text.Trim();
            // Mode "3" works from the ward already chosen in cboXa (TTPeriodInfo.MaXa), not from a
            // province-level code.
            if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3")
            {
                if (tenCQTCuc == "Chọn chi cục thuế khu vực")
                {
                    // The placeholder item clears the regional and managing office but keeps the
                    // province and ward the user already chose.
                    ResetCQTTinhToEmpty(false, false, true, true);
                }
                else
                {
                    // Any real choice drops the old managing office first, because the
                    // managing-office list below depends on the new regional code.
                    ResetCQTTinhToEmpty(false, false, false, true);
                    if (tenCQTCuc == "Chi cục Thuế doanh nghiệp lớn")
                    {
                        WinSettings.TTPeriodInfo.tenCQTCapCuc = cboCQTCuc.Text;
                        // These two offices are matched by name and get fixed codes, bypassing the
                        // ward lookup.
                        WinSettings.TTPeriodInfo.maCQTCapCuc = "82500";
                    }
                    else if (tenCQTCuc == "Chi cục Thuế Thương mại điện tử")
                    {
                        WinSettings.TTPeriodInfo.tenCQTCapCuc = cboCQTCuc.Text;
                        WinSettings.TTPeriodInfo.maCQTCapCuc = "82700";
                    }
                    else
                    {
                        // Any other office is derived from the ward's entry in _cqtDiaBan;
                        // FirstOrDefault returns null when the ward has no entry.
                        var itemCqt = HTKKWinDictionaryDiaDanh._cqtDiaBan.FirstOrDefault(x=>x.MaXa == WinSettings.TTPeriodInfo.MaXa);
                        if (itemCqt != null)
                        {
                            // The regional code is the first three characters of the ward's office
                            // code plus "00", e.g. "10105" gives "101" + "00" = "10100". This
                            // needs MaCQT to have at least three characters.
                            var maCQTCapCuc = itemCqt.MaCQT.Substring(0, 3) + "00";
                            WinSettings.TTPeriodInfo.tenCQTCapCuc = cboCQTCuc.Text;
                            WinSettings.TTPeriodInfo.maCQTCapCuc = maCQTCapCuc;
                        }
                        else
                        {
                            // With no ward entry both fields are set to empty strings, so the
                            // combo refill below searches with an empty regional code.
                            WinSettings.TTPeriodInfo.tenCQTCapCuc = "";
                            WinSettings.TTPeriodInfo.maCQTCapCuc = "";
                        }

                    }
                    // The managing-office combo shows only the names (Values) of the offices that
                    // match both the regional code and the ward.
                    cboCQTChiCuc.DataSource = GeneralFunctions.loadCqtCapChiCucTheoDiaBanXa(WinSettings.TTPeriodInfo.maCQTCapCuc, WinSettings.TTPeriodInfo.MaXa).Values.ToList();
                    WinSettings.TTinChung.maCQTCapCuc = WinSettings.TTPeriodInfo.maCQTCapCuc;
                    WinSettings.TTinChung.tenCQTCapCuc = WinSettings.TTPeriodInfo.tenCQTCapCuc;
                    // _maCQTCapCuc is the value defaultCQT later searches for in dataCboCQTCapCuc.
                    _maCQTCapCuc = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
                }
            }
            else
            {                
                // FirstOrDefault on the dictionary yields a default pair with a null Value when
                // the name is not a key. This covers the placeholder text, so the IsNullOrEmpty
                // test below skips all updates in that case.
                var item = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault(x => x.Key == tenCQTCuc);

                if (!string.IsNullOrEmpty(item.Value))
                {
                    if (WinSettings.ToKhaiInfo.NopTheoTinhCQT != "3")
                        ResetCQTTinhToEmpty(true, true, true, true);

                    var maCqtCapCuc = item.Value;
                    var tenCqtCapCuc = item.Key;
                    WinSettings.TTPeriodInfo.tenCQTCapCuc = tenCqtCapCuc;
                    WinSettings.TTPeriodInfo.maCQTCapCuc = maCqtCapCuc;

                    // The header copy is written here as well, because the header is what the
                    // declaration carries forward.
                    WinSettings.HTKKHeaderInfo.maCQTCapCuc = maCqtCapCuc;
                    WinSettings.HTKKHeaderInfo.tenCQTCapCuc = tenCqtCapCuc;
                    if (cboCQTChiCuc.Visible)
                    {
                        // The dictionary is copied so that dataCboCQTChiCuc keeps code/name pairs
                        // in the same order as the combo's names. defaultCQT relies on that order
                        // to map a saved code to a combo index.
                        var dic = new Dictionary<string, string>(HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(maCqtCapCuc));
                        dataCboCQTChiCuc = dic.ToList();
                        var itemsCboChung = new List<string>();
                        // The placeholder is added only when the province combo is visible.
                        // defaultCQT therefore offsets its index by one outside mode "2".
                        if (cboTinh.Visible)
                            itemsCboChung.Add("Chọn cơ quan thuế");
                        itemsCboChung.AddRange(dic.Values.ToList());
                        cboCQTChiCuc.DataSource = itemsCboChung;
                    }
                    else
                    {
                        // With no managing-office combo, the declaration's submission office falls
                        // back to the values held in _maCQTNoiNop and _tenCQTNoiNop.
                        WinSettings.TTPeriodInfo.tenCQTQuanLy = "";
                        WinSettings.TTPeriodInfo.maCQTQuanLy = "";
                        WinSettings.HTKKHeaderInfo.maCQTNoiNop = _maCQTNoiNop;
                        WinSettings.HTKKHeaderInfo.tenCQTNoiNop = _tenCQTNoiNop;
                    }

                    // The appendix grid is rebuilt after every accepted office change, because its
                    // content depends on the selected office.
                    LoadPhuLucSpread();
                }
                if (cboTinh.Items.Count > 0)
                {
                    // Choosing a real regional office in modes other than "3" moves the province
                    // combo back to its first entry.
                    if (cboCQTCuc.Text != "Chọn chi cục thuế khu vực" && WinSettings.ToKhaiInfo.NopTheoTinhCQT != "3")
                    {
                        cboTinh.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the managing office (and the submission office in the header) from the name chosen
        /// in cboCQTChiCuc. It falls back to the ward's office when the name is unknown.
        /// </summary>
        private void cboCQTChiCuc_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region Event
            try
            {
                var tenCQTChiCuc = cboCQTChiCuc.Text.Trim();
                // Returning here leaves HTKKHeaderInfo.maCQTNoiNop holding its previous value.
                // Only TTPeriodInfo is cleared.
                if (tenCQTChiCuc == "Chọn cơ quan thuế")
                {
                    WinSettings.TTPeriodInfo.maCQTQuanLy = "";
                    WinSettings.TTPeriodInfo.tenCQTQuanLy = "";
                    return;
                }
                else
                {
                    
                    // For these two named offices the managing code equals the fixed regional
                    // code, and both names are taken from the regional combo's text rather than
                    // the managing combo's.
                    if (tenCQTChiCuc == "Chi cục Thuế doanh nghiệp lớn")
                    {
                        WinSettings.TTPeriodInfo.tenCQTCapCuc = cboCQTCuc.Text;
                        WinSettings.TTPeriodInfo.maCQTCapCuc = "82500";
                        WinSettings.TTPeriodInfo.maCQTQuanLy = "82500";
                        WinSettings.TTPeriodInfo.tenCQTQuanLy = cboCQTCuc.Text;
                    } else if(tenCQTChiCuc == "Chi cục Thuế Thương mại điện tử"){
                        WinSettings.TTPeriodInfo.tenCQTCapCuc = cboCQTCuc.Text;
                        WinSettings.TTPeriodInfo.maCQTCapCuc = "82700";
                        WinSettings.TTPeriodInfo.maCQTQuanLy = "82700";
                        WinSettings.TTPeriodInfo.tenCQTQuanLy = cboCQTCuc.Text;
                    }
                    else
                    {
                        // Lookup by displayed name; the first _cqtDiaBan entry with that TenCQT
                        // wins if names repeat.
                        var item = HTKKWinDictionaryDiaDanh._cqtDiaBan.FirstOrDefault(x => x.TenCQT == tenCQTChiCuc);
                        if (item != null && !string.IsNullOrEmpty(item.MaCQT))
                        {
                            WinSettings.TTPeriodInfo.maCQTQuanLy = item.MaCQT;
                            WinSettings.TTPeriodInfo.tenCQTQuanLy = item.TenCQT;

                            LoadPhuLucSpread();
                        }
                        else
                        {
                            // When the name is not found, the office serving the already selected
                            // ward is used instead.
                            var itemByMaXa = HTKKWinDictionaryDiaDanh._cqtDiaBan.FirstOrDefault(x => x.MaXa == WinSettings.TTPeriodInfo.MaXa);
                            if (itemByMaXa != null && !string.IsNullOrEmpty(itemByMaXa.MaCQT))
                            {
                                WinSettings.TTPeriodInfo.maCQTQuanLy = itemByMaXa.MaCQT;
                                WinSettings.TTPeriodInfo.tenCQTQuanLy = itemByMaXa.TenCQT;

                                LoadPhuLucSpread();
                            }
                            else
                            {
                                WinSettings.TTPeriodInfo.maCQTQuanLy = "";
                                WinSettings.TTPeriodInfo.tenCQTQuanLy = "";
                            }
                        }
                    }

                    // The header's submission office always mirrors the result, including empty
                    // strings when neither lookup matched.
                    WinSettings.HTKKHeaderInfo.maCQTNoiNop = WinSettings.TTPeriodInfo.maCQTQuanLy;
                    WinSettings.HTKKHeaderInfo.tenCQTNoiNop = WinSettings.TTPeriodInfo.tenCQTQuanLy;
                }
            }
            catch (Exception)
            {
            }
            #endregion
        }

        /// <summary>
        /// Applies a province choice: stores its code and name, clears every lower level, then
        /// either loads the ward list (mode "3") or derives the regional and managing offices from
        /// the province code (other modes).
        /// </summary>
        private void cboTinh_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var tenTinh = cboTinh.Text.Trim();
                if (tenTinh == "Chọn tỉnh")
                {
                    // The placeholder clears everything, including the province combo's own list,
                    // which is reset to the single placeholder item.
                    ResetCQTTinhToEmpty(true, true, true, true);
                    return;
                }
                else
                {
                    // Mode "3" looks the name up in the newer province table dicTinhTPMoi instead
                    // of dicTinhTP. An unknown name yields a pair with a null Value, and nothing
                    // is stored.
                    var item = HTKKWinDictionaryDiaDanh.dicTinhTP.FirstOrDefault(x => x.Key == tenTinh);
                    if(WinSettings.ToKhaiInfo.NopTheoTinhCQT =="3")
                        item = HTKKWinDictionaryDiaDanh.dicTinhTPMoi.FirstOrDefault(x => x.Key == tenTinh);
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        WinSettings.TTPeriodInfo.MaTinh = item.Value;
                        WinSettings.TTPeriodInfo.TenTinh = item.Key;

                        // Only levels below the province are cleared, so the MaTinh and TenTinh
                        // just set are kept.
                        ResetCQTTinhToEmpty(false, true, true, true);

                        if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "3")
                        {

                            if(cboXa.Visible)
                            {
                                var maTinh = item.Value;
                                var dsPhuongXa = HTKKWinDictionaryDiaDanh.getDanhMucPhuongXaMoi(maTinh);
                                cboXa.DataSource = dsPhuongXa;
                            }
                        }
                        else
                        {
                            ResetCQTTinhToEmpty(false, true, true, true);

                            // Province code plus "00" is the regional office code, e.g. a province
                            // value "101" gives "10100"; it is only used if CoQuanThueCapCuc
                            // contains that code.
                            var maCQTCapCuc = item.Value + "00";
                            if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsValue(maCQTCapCuc))
                            {
                                var itemCQTCapCuc = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault(x => x.Value == maCQTCapCuc);
                                if (!string.IsNullOrEmpty(itemCQTCapCuc.Value))
                                {
                                    WinSettings.HTKKHeaderInfo.maCQTCapCuc = maCQTCapCuc;
                                    WinSettings.HTKKHeaderInfo.tenCQTCapCuc = itemCQTCapCuc.Key;

                                    WinSettings.TTinChung.maCQTCapCuc = maCQTCapCuc;
                                    WinSettings.TTinChung.tenCQTCapCuc = itemCQTCapCuc.Key;
                                    // Only for menu IDs found in this comma-separated string is
                                    // the regional combo moved to the derived office. IndexOf
                                    // returns -1 when the name is not in the combo, which leaves
                                    // no item selected.
                                    if ("D1,N8,G9,H2,H4,T8,E8,L8,L7,N2,G2,D2,Q5,Q6".Contains(WinSettings.MenuID))
                                    {
                                        var indexCQTCapCuc = cboCQTCuc.Items.IndexOf(itemCQTCapCuc.Key);
                                        cboCQTCuc.SelectedIndex = indexCQTCapCuc;
                                    }
                                }
                            }
                            // The same derived code is also tried as a managing-office key,
                            // setting the submission office in both the header and TTinChung.
                            var maCQTQuanLy = item.Value + "00";
                            if (HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy.ContainsKey(maCQTQuanLy))
                            {
                                WinSettings.HTKKHeaderInfo.maCQTNoiNop = maCQTQuanLy;
                                WinSettings.HTKKHeaderInfo.tenCQTNoiNop = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy[maCQTQuanLy];

                                WinSettings.TTinChung.maCQTNoiNop = maCQTQuanLy;
                                WinSettings.TTinChung.tenCQTNoiNop = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy[maCQTQuanLy];
                            }
                        }

                        LoadPhuLucSpread();
                    }


                    // These resets run after the lookups above, so in modes other than "3" both
                    // office combos end on their first entry whichever branch ran.
                    if (WinSettings.ToKhaiInfo.NopTheoTinhCQT != "3")
                    {
                        if (cboCQTCuc.Items.Count > 0)
                            cboCQTCuc.SelectedIndex = 0;
                        if (cboCQTChiCuc.Items.Count > 0)
                            cboCQTChiCuc.SelectedIndex = 0;
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region ============================== Form Functions ==============================
        /// <summary>
        /// Clears a level of the location hierarchy (province, ward, regional office, managing
        /// office) together with every level beneath it. Each true flag works on its own, so
        /// resetTinh alone already clears everything. Cleared combos get a one-item list holding
        /// only their placeholder text, which the SelectedIndexChanged handlers recognise by string
        /// comparison.
        /// </summary>
        public void ResetCQTTinhToEmpty(bool resetTinh, bool resetXa, bool resetCQTCapCuc, bool resetCQTQuanLy)
        {
            if (resetTinh)
            {
                WinSettings.TTPeriodInfo.MaTinh = "";
                WinSettings.TTPeriodInfo.TenTinh = "";
                WinSettings.TTPeriodInfo.MaXa = "";
                WinSettings.TTPeriodInfo.TenXa = "";
                WinSettings.TTPeriodInfo.maCQTCapCuc = "";
                WinSettings.TTPeriodInfo.tenCQTCapCuc = "";
                WinSettings.TTPeriodInfo.maCQTQuanLy = "";
                WinSettings.TTPeriodInfo.tenCQTQuanLy = "";

                WinSettings.TTinChung.maCQTCapCuc = "";
                WinSettings.TTinChung.tenCQTCapCuc = "";
                WinSettings.TTinChung.maCQTNoiNop = "";
                WinSettings.TTinChung.tenCQTNoiNop = "";

                // These placeholder strings must match the texts the combo handlers compare
                // against, or a reset combo would be treated as a real choice.
                cboTinh.DataSource = new string[] { "Chọn tỉnh" };
                cboXa.DataSource = new string[] { "Chọn xã/phường/đặc khu" };
                cboCQTCuc.DataSource = new string[] { "Chọn chi cục thuế khu vực" };
                cboCQTChiCuc.DataSource = new string[] { "Chọn cơ quan thuế" };
            }

            if (resetXa)
            {
                WinSettings.TTPeriodInfo.MaXa = "";
                WinSettings.TTPeriodInfo.TenXa = "";
                WinSettings.TTPeriodInfo.maCQTCapCuc = "";
                WinSettings.TTPeriodInfo.tenCQTCapCuc = "";
                WinSettings.TTPeriodInfo.maCQTQuanLy = "";
                WinSettings.TTPeriodInfo.tenCQTQuanLy = "";

                WinSettings.TTinChung.maCQTCapCuc = "";
                WinSettings.TTinChung.tenCQTCapCuc = "";
                WinSettings.TTinChung.maCQTNoiNop = "";
                WinSettings.TTinChung.tenCQTNoiNop = "";

                cboXa.DataSource = new string[] { "Chọn xã/phường/đặc khu" };
                cboCQTCuc.DataSource = new string[] { "Chọn chi cục thuế khu vực" };
                cboCQTChiCuc.DataSource = new string[] { "Chọn cơ quan thuế" };
            }

            // Clearing the regional level also clears the managing level and the submission office
            // in TTinChung, because a managing office belongs to one regional office.
            if (resetCQTCapCuc)
            {
                WinSettings.TTPeriodInfo.maCQTCapCuc = "";
                WinSettings.TTPeriodInfo.tenCQTCapCuc = "";
                WinSettings.TTPeriodInfo.maCQTQuanLy = "";
                WinSettings.TTPeriodInfo.tenCQTQuanLy = "";

                WinSettings.TTinChung.maCQTCapCuc = "";
                WinSettings.TTinChung.tenCQTCapCuc = "";
                WinSettings.TTinChung.maCQTNoiNop = "";
                WinSettings.TTinChung.tenCQTNoiNop = "";


                cboCQTCuc.DataSource = new string[] { "Chọn chi cục thuế khu vực" };
                cboCQTChiCuc.DataSource = new string[] { "Chọn cơ quan thuế" };
            }

            // Only the managing office and submission office are cleared here; the regional code
            // stays.
            if (resetCQTQuanLy)
            {
                WinSettings.TTPeriodInfo.maCQTQuanLy = "";
                WinSettings.TTPeriodInfo.tenCQTQuanLy = "";

                WinSettings.TTinChung.maCQTNoiNop = "";
                WinSettings.TTinChung.tenCQTNoiNop = "";

                cboCQTChiCuc.DataSource = new string[] { "Chọn cơ quan thuế" };
            }
        }

        /// <summary>
        /// Restores saved selections in the two office combos by finding _maCQTCapCuc and
        /// _maCQTNoiNop in the cached data lists. It does nothing if the header name is empty or a
        /// list was never loaded.
        /// </summary>
        private void defaultCQT()
        {
            try
            {
                if (!string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.tenCQTCapCuc) && dataCboCQTCapCuc != null)
                {
                    var index = dataCboCQTCapCuc.FindIndex(x => x.Value == _maCQTCapCuc);
                    // In mode "2" the combo holds exactly the data list, so list index equals
                    // combo index. Other modes add one for a leading placeholder, e.g. data index
                    // 2 selects combo item 3.
                    if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
                    {
                        if (index >= 0)
                            cboCQTCuc.SelectedIndex = index;
                    }
                    else
                    {
                        if (index >= 0)
                            cboCQTCuc.SelectedIndex = index + 1;
                    }
                }
                if (!string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.maCQTNoiNop) && dataCboCQTChiCuc != null)
                {
                    // The managing-office list is searched by Key (the code), while the regional
                    // list above is searched by Value.
                    var index = dataCboCQTChiCuc.FindIndex(x => x.Key == _maCQTNoiNop);
                    if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
                    {
                        if (index >= 0)
                            cboCQTChiCuc.SelectedIndex = index;
                    }
                    else
                    {
                        if (index >= 0)
                            cboCQTChiCuc.SelectedIndex = index + 1;
                    }

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shared handler for two check boxes, told apart by the sender's control Name; checking
        /// either one unchecks the other.
        /// </summary>
        private void chkMSTCaNhanToChuc_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Name == "chkMSTCaNhan" && chkMSTCaNhan.Checked)
                chkMSTToChuc.Checked = false;
            if (((CheckBox)sender).Name == "chkMSTToChuc" && chkMSTToChuc.Checked)
                chkMSTCaNhan.Checked = false;
        }

        /// <summary>
        /// Reads the KieuKHBS and NopTheoTinhCQT attributes of the current menu XML node into
        /// ToKhaiInfo. A missing attribute becomes an empty string.
        /// </summary>
        private void NopTheoTinhCQT()
        {
            WinSettings.ToKhaiInfo.KieuKHBS = WinSettings.xmlMenuNode.Attributes["KieuKHBS"] != null ? WinSettings.xmlMenuNode.Attributes["KieuKHBS"].Value : "";

            if (WinSettings.xmlMenuNode.Attributes["NopTheoTinhCQT"] == null)
            {
                WinSettings.ToKhaiInfo.NopTheoTinhCQT = "";
            }
            else
            {
                var nopTheoTinhCQT = WinSettings.xmlMenuNode.Attributes["NopTheoTinhCQT"].Value.ToString();
                // Each known mode shows the province and office panel with its own flag set. Mode
                // "2" passes false as the first flag, and only mode "3" passes true as the second.
                switch (nopTheoTinhCQT)
                {
                    case "1":
                        WinSettings.ToKhaiInfo.NopTheoTinhCQT = "1";
                        ShowDetailpnTinhCQT(true, false, true, true, nopTheoTinhCQT);
                        break;
                    case "2":                       
                        WinSettings.ToKhaiInfo.NopTheoTinhCQT = "2";
                        ShowDetailpnTinhCQT(false, false, true, true, nopTheoTinhCQT);
                        break;
                    case "3":
                        WinSettings.ToKhaiInfo.NopTheoTinhCQT = "3";
                        ShowDetailpnTinhCQT(true, true, true, true, nopTheoTinhCQT);
                        break;
                    // An unknown value leaves ToKhaiInfo.NopTheoTinhCQT as it was and does not
                    // show the panel.
                    default:
                        break;
                }
            }
            
        }

        /// <summary>
        /// Keeps the two transfer check boxes exclusive; if both are checked, the first test clears
        /// the second box, so chkToChucCaNhanChuyenNhuong wins.
        /// </summary>
        private void chkToChucCaNhanDoanhNghiepChuyenNhuong_CheckedChanged()
        {
            if (chkToChucCaNhanChuyenNhuong.Checked)
            {
                chkDoanhNghiepChuyenNhuong.Checked = false;
            }
            if (chkDoanhNghiepChuyenNhuong.Checked)
            {
                chkToChucCaNhanChuyenNhuong.Checked = false;
            }
        }

        /// <summary>
        /// Rebuilds the lock state of the appendix grid's first cell when chkThuHo changes. The
        /// cell is always unchecked and locked first, and only the period conditions below unlock
        /// it.
        /// </summary>
        private void chkThuHo_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var view = axfpsPhuLuc.Sheets[0];
                view.Cells[0, 0].Value = false;
                view.Cells[0, 0].Locked = true;
                chkChonPhuLucKeKhaiAll.Checked = false;

                // For menu "71" the cell is unlocked only when chkThuHo is cleared and the period
                // is November or December 2021 (monthly or per-occurrence) or quarter 4 of 2021.
                if (menuID == "71")
                {
                    if (!chkThuHo.Checked)
                    {

                        if (chkTKLanPS.Checked || chkTkhaiThang.Checked)
                        {
                            // ConvertToInt(0) is applied to the month text; months 11 and 12 pass,
                            // and any other value, including text that does not convert, keeps the
                            // cell locked.
                            if (mskYear.Text.Equals("2021") && (mskMonth.Text.ConvertToInt(0) >=11 && mskMonth.Text.ConvertToInt(0) <= 12))
                            {
                                view.Cells[0, 0].Value = false;
                                view.Cells[0, 0].Locked = false;
                                chkChonPhuLucKeKhaiAll.Checked = false;
                            }
                        }
                        else
                        {

                            if (chkTKQuy.Checked)
                            {
                                if (mskYear.Text.Equals("2021") && cbbQuy.Text.ConvertToInt(0) == 4)
                                {
                                    view.Cells[0, 0].Value = false;
                                    view.Cells[0, 0].Locked = false;
                                    chkChonPhuLucKeKhaiAll.Checked = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For menu "D4" chkThuHo's state is not tested. The cell is unlocked for
                    // February to December 2022, or for any quarter of 2022, and the appendix grid
                    // is then reloaded.
                    if (menuID == "D4")
                    {

                        if (chkTKLanPS.Checked || chkTkhaiThang.Checked)
                        {
                        if (mskYear.Text.Equals("2022") && (mskMonth.Text.ConvertToInt(0) >= 2 && mskMonth.Text.ConvertToInt(0) <= 12))
                            {
                                view.Cells[0, 0].Value = false;
                                view.Cells[0, 0].Locked = false;
                                chkChonPhuLucKeKhaiAll.Checked = false;
                            }
                        }
                        else
                        {
                            if (chkTKQuy.Checked)
                            {

                                if (mskYear.Text.Equals("2022"))
                                {
                                    view.Cells[0, 0].Value = false;
                                    view.Cells[0, 0].Locked = false;
                                    chkChonPhuLucKeKhaiAll.Checked = false;
                                }
                            }
                        }
                        LoadPhuLucSpread();
                    }


                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region ============================== My Functions ==============================
 
        /// <summary>
        /// Validates the office choice before continuing and returns false on a failure. Each
        /// failed rule shows its own message box, so several messages can appear in a row. Modes
        /// other than "1" and "2" always pass.
        /// </summary>
        private bool checkCqtNoiNop()
        {
            try
            {
                bool bRet = true;
                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "1")
                {
                    // Mode "1" fails when both the managing code and province code are empty, or
                    // when both the managing name and province name are empty.
                    if ((String.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy)&&(String.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaTinh))) || (String.IsNullOrEmpty(WinSettings.TTPeriodInfo.tenCQTQuanLy)&& String.IsNullOrEmpty(WinSettings.TTPeriodInfo.TenTinh)))
                    {
                        var message = new frmMessage("0554", "3", "1", "Thông báo");
                        message.ShowDialog();
                        bRet = false;
                    }
                    // This notice appears whenever a province is set but does not change the
                    // result.
                    if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaTinh))
                    {
                        var message = new frmMessage("0590", "3", "1", "Thông báo");
                        message.ShowDialog();
                    }
                }
                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
                {
                    // Mode "2" requires both the managing code and name.
                    if (String.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy) || String.IsNullOrEmpty(WinSettings.TTPeriodInfo.tenCQTQuanLy))
                    {
                        var message = new frmMessage("0536", "3", "1", "Thông báo");
                        message.ShowDialog();
                        bRet = false;
                   }
                   if(menuID == "G5")
                   {
                       // For menu "G5" with KieuKy "Y", the chosen managing office must equal the
                       // stored _maCQTNoiNop.
                       if(( WinSettings.TTPeriodInfo.KieuKy == "Y") &&( WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop))
                       {
                            var message = new frmMessage("0567", "3", "1", "Thông báo");
                            message.ShowDialog();
                            bRet = false; 
                       }
                   }
                   if (menuID == "D2")
                   {
                        // For menu "D2", a five-character code whose last two characters are not
                        // "00" must equal _maCQTNoiNop; e.g. "10105" (ending "05") is checked,
                        // while "10100" is accepted.
                        if ((WinSettings.TTPeriodInfo.maCQTQuanLy.Length == 5 && WinSettings.TTPeriodInfo.maCQTQuanLy.Substring(3,2) != "00") &&( WinSettings.TTPeriodInfo.maCQTQuanLy != _maCQTNoiNop))
                       {
                            var message = new frmMessage("0598", "3", "1", "Thông báo");
                            message.ShowDialog();
                            bRet = false; 
                       }
                   }
                }
                return bRet;
            }
            catch (Exception err)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, err);
                // Any exception is logged and counts as a failed check.
                return false;
            }
        }

        /// <summary>
        /// Runs WinFnProcess conversions for groups of declaration codes, each group a
        /// "~"-separated list converted from versionRef to versionNew. Each group is converted
        /// first and then passed to the KHBS variant.
        /// </summary>
        private void convertDL_MGT_ND92()
        {
            try
            {
                // Convert du lieu sau chuyen doi phu luc bang giua ND92 va MGT
                string lstMaTK = "";
                string versionRef = "";
                string versionNew = "";

                // 01/GTGT- Mẫu số 01
                lstMaTK = "01_GTGT~01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT";
                versionRef = "240";
                versionNew = "250";

                WinFnProcess.ConverDataVersion(lstMaTK, versionRef, versionNew);
                // KHBS

                lstMaTK = "01_GTGT~01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT~KHBS_01_GTGT";
                versionRef = "240";
                versionNew = "250";
                WinFnProcess.ConverDataVersionKHBS(lstMaTK, versionRef, versionNew);


                // Tờ khai thuế GTGT khấu trừ/theo phương pháp trực tiếp trên GTGT - Mẫu 04
                lstMaTK = "04_GTGT";
                versionRef = "241";
                versionNew = "250";

                WinFnProcess.ConverDataVersion(lstMaTK, versionRef, versionNew);
                // KHBS

                lstMaTK = "04_GTGT~KHBS_04_GTGT";
                versionRef = "241";
                versionNew = "250";
                WinFnProcess.ConverDataVersionKHBS(lstMaTK, versionRef, versionNew);

                //Tờ khai quyết toán thuế TNCN: 01/CNKD&01-1/CNKD and  BCTH 

                lstMaTK = "01_CNKD~01_1_CNKD";
                versionRef = "216";
                versionNew = "250";

                WinFnProcess.ConverDataVersion(lstMaTK, versionRef, versionNew);
                //khbs
                WinFnProcess.ConverDataVersionKHBS(lstMaTK, versionRef, versionNew);


                lstMaTK = "01BC_SDHD_CNKD";
                versionRef = "216";
                versionNew = "250";

                WinFnProcess.ConverDataVersion(lstMaTK, versionRef, versionNew);
                //khbs
                WinFnProcess.ConverDataVersionKHBS(lstMaTK, versionRef, versionNew);

                //Tờ khai quyết toán thuế TNCN - BHXSDC + Cá Nhân được hỗ trợ từ BHXH

                lstMaTK = "01_XSBHDC~01_1_XSBHDC";
                versionRef = "216";
                versionNew = "250";

                WinFnProcess.ConverDataVersion(lstMaTK, versionRef, versionNew);
                //KHBS
                WinFnProcess.ConverDataVersionKHBS(lstMaTK, versionRef, versionNew);

                //Tờ khai DK51:Tổng số tiền đã trả người lao động + PL chi tiết

                lstMaTK = "01_TTS~01_1_TTS";
                versionRef = "216";
                versionNew = "250";

                WinFnProcess.ConverDataVersion(lstMaTK, versionRef, versionNew);
                //khbs

                WinFnProcess.ConverDataVersionKHBS(lstMaTK, versionRef, versionNew);

                //ToKhai 05: CÁ NHÂN UQ CHO THANH TOÁN THAY

                lstMaTK = "01_TKN_BHXSDC";
                versionRef = "216";
                versionNew = "250";

                WinFnProcess.ConverDataVersion(lstMaTK, versionRef, versionNew);
                //khbs
                WinFnProcess.ConverDataVersionKHBS(lstMaTK, versionRef, versionNew);


            }
            catch (Exception ex)
            {
                // An exception stops the remaining groups, leaving earlier conversions in place,
                // and is logged under this method's name.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }

        }

        #endregion

        /// <summary>
        /// Marking every key press as handled blocks typed text, so these combos change only
        /// through list selection and their text always matches a list item.
        /// </summary>
        private void cboCQTCuc_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void cboTinh_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void cboCQTChiCuc_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }
    }
}

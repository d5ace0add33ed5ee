/*
 * Validates the period and supplement details entered on the period form, and reacts to its
 * controls. CheckPeriodKhbs gates a supplementary declaration (LoaiToKhai "B") for the listed
 * menus. The main declaration file must exist, and from the second supplement on so must the
 * previous supplement file. The supplement date cannot lie in the future and must fall within ten
 * years of the filing deadline, which for daily periods is computed here from an offset, a holiday
 * table and a weekend shift. CheckPeriodTncn runs CheckHieuLucTK and picks a message when the
 * chosen period starts before startDate. The handlers and SetLayout methods share state through
 * form fields such as menuID and startDate and through WinSettings.TTPeriodInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win.Spread.Model;
using Microsoft.SqlServer.Server;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region Khbs
        /// <summary>
        /// Returns false only after showing a message for the first failed check, in this order:
        /// main file present, previous supplement present, supplement date not in the future,
        /// ten-year limit. Any exception, such as an NgayLapKHBS that does not parse, is logged and
        /// the method then returns status, which is still true at that point.
        /// </summary>
        private bool CheckPeriodKhbs(HTKKPeriodInfo periodInfo, string strDataFileToKhaiChinh)
        {
            bool status = true;
            try
            {
                // Menu IDs are wrapped in '~' so the lookup below, which also wraps the ID in '~',
                // matches whole tokens only. For example "02" matches "~02~", while a single "2"
                // matches nothing. Menu "01" is accepted separately in the condition.
                string lstMenu = "~02~04~71~72~11~12~73~03~70~80~81~82~06~77~05~86~87~88~90~94~96~97~98~99~93~92~89~85~55~56~A3~79~08~21~40~42~44~"
                    + "63~34~83~47~28~29~30~31~G5~G6~G7~G8~I5~K1~K6~K8~38~"
                    + "~L1~L2~L3~L4~L5~L6~L7~L8~L9~T2~T3~T4~T5~T6~T7~T8~T9~H2~D1~D2~D3~D4~D5~D6~D7~D8~D9~E1~E2~E3~E4~E5~E6~E7~E8~E9~I1~I2~I3~I4~I7~I8~I9~J1~J2~J3~J4~J5~J6~J7~J8~J9~M8~M9~K2~K3~K4~K5~K7~"
                    + "N8~B8~B9~C6~C7~C8~C9~N3~N4~G9~P2~P7~Q6~Q5~~O1~O2~O3~O4~O5~O6~";
                // The main declaration path is resolved from the shared WinSettings.TTPeriodInfo
                // rather than the periodInfo argument, inside the data folder named after the
                // taxpayer code in HTKKHeaderInfo.mst.
                string dataKhChinh = WinDoWorkEvent.GetFileNameToKhaiCt(WinSettings.TTPeriodInfo, strDataFileToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML);
                // For P7 the main file name carries no day-month-year suffix, so the "_" plus
                // Ngay, Thang and Nam text is removed from the resolved path before the existence
                // check.
                if (WinSettings.TTPeriodInfo.menuID == "P7")
                    dataKhChinh = dataKhChinh.Replace("_" + WinSettings.TTPeriodInfo.Ngay + WinSettings.TTPeriodInfo.Thang + WinSettings.TTPeriodInfo.Nam, "");
                DateTime ngayNopToKhai = GeneralFunctions.GetHanNopToKhai(WinSettings.TTPeriodInfo, WinSettings.HTKKHeaderInfo); //han nop to khai  theo ban to khai chinh
                // ParseExact with a null provider uses the current culture and accepts one- or
                // two-digit day and month, so "5/3/2021" and "05/03/2021" both parse. Any other
                // shape throws and ends in the catch below.
                DateTime ngayNopToKhaiKhBs = DateTime.ParseExact(periodInfo.NgayLapKHBS, "d/M/yyyy", null);         // ngay lap to khai bo sung              
                DateTime now = DateTime.Now;
                // mDay is negative when the supplement date is later than the current moment,
                // which the check below rejects.
                TimeSpan ts = now - ngayNopToKhaiKhBs;
                double mDay = ts.TotalDays;
                if (periodInfo.LoaiToKhai.Equals("B") && (lstMenu.IndexOf("~" + periodInfo.menuID + "~") > -1 || periodInfo.menuID.Equals("01")))
                {
                    frmMessage f;
                    // For P7 a missing main file is not an error and the method returns true at
                    // once. Every other listed menu shows a message and fails.
                    if (!File.Exists(dataKhChinh))
                    {
                        if (periodInfo.menuID == "P7")
                            return status;
                        f = new frmMessage("0107", "3", "3", "Thông báo");
                        f.ShowDialog();
                        status = false;
                        return status;
                    }
                    // The supplement number counts from 1, so only from the second supplement on
                    // is there an earlier supplement file to require.
                    if (ConvertHelpers.ConvertToInt(periodInfo.SoLan, 0) > 1)
                    {
                        string[] arrFilePath = dataKhChinh.Split('\\');
                        // The previous supplement file sits next to the main file with a "bs" plus
                        // number prefix. For example, with a main file "...\tk.xml" and SoLan "3",
                        // this looks for "...\bs2_tk.xml".
                        string fileTKBSTruoc = dataKhChinh.Replace(arrFilePath[arrFilePath.Length - 1], "bs" + ConvertHelpers.ConvertToString(ConvertHelpers.ConvertToInt(periodInfo.SoLan, 0) - 1) + "_" + arrFilePath[arrFilePath.Length - 1]);
                        if (!File.Exists(fileTKBSTruoc))
                        {
                            f = new frmMessage("0296", "3", "3", "Thông báo");
                            f.ShowDialog();
                            status = false;
                            return status;
                        }
                    }
                    if (mDay < 0)
                    {
                        f = new frmMessage("0224", "3", "3", "Thông báo");
                        f.ShowDialog();
                        return false;
                    }
                    // For daily periods the deadline is built here from the period date. Every
                    // other kind uses ngayNopToKhai from GetHanNopToKhai in the else branch.
                    if (periodInfo.KieuKy.Equals("D"))
                    {
                        // int.Parse throws on a non-numeric Nam, Thang or Ngay, and the catch then
                        // logs the exception.
                        DateTime ngayThang = new DateTime(int.Parse(periodInfo.Nam), int.Parse(periodInfo.Thang), int.Parse(periodInfo.Ngay));
                        // This uses the form's menuID field, not periodInfo.menuID, to choose the
                        // offset: 35 days for these menus, a date from NgayChiaCTLN for 47 and K7,
                        // and 10 days otherwise.
                        if (menuID.Equals("98") || menuID.Equals("92")|| menuID.Equals("08") || menuID.Equals("40") || menuID.Equals("K2") || menuID.Equals("K3") || menuID.Equals("J9") || menuID.Equals("J8") || menuID.Equals("J7"))
                        {
                            ngayThang = ngayThang.AddDays(35);
                        }
                        else if (menuID.Equals("47") || menuID=="K7")
                        {
                            // The base date is the NgayChiaCTLN text, which must be "dd/MM/yyyy".
                            // Dates on or after the fixed cutoff get 10 days, and earlier ones get
                            // 45.
                            ngayThang = DateTime.ParseExact(periodInfo.NgayChiaCTLN, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                            DateTime ngayIN20 = new DateTime(2020, 12, 5);
                            if (ngayThang >= ngayIN20)
                                ngayThang = ngayThang.AddDays(10);
                            else
                                ngayThang = ngayThang.AddDays(45);
                        }
                        else
                        {
                            ngayThang = ngayThang.AddDays(10);
                        }
                        string fileXmlName = "DMNgayLe.xml";
                        XmlDocument xmlDoc = new XmlDocument();
                        // With no resolver, loading the holiday file does not fetch external DTDs
                        // or entities. The relative name is resolved against the process's current
                        // directory.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(fileXmlName);
                        XmlNode xmlRoot = xmlDoc.SelectSingleNode("Root");
                        // Each child of Root maps a deadline (HanNop) to a replacement day
                        // (GiaTri), both written as day/month/year. The first entry whose kind and
                        // HanNop match replaces the deadline, and the loop stops there.
                        foreach (XmlNode childrenNode in xmlRoot)
                        {
                            string kieuKy = childrenNode.Attributes["KieuKy"].Value;
                            string hanNo = childrenNode.Attributes["HanNop"].Value;
                            string[] hanNopArr = hanNo.Split('/');
                            string GiaTri = childrenNode.Attributes["GiaTri"].Value;
                            string[] GiaTriArr = GiaTri.Split('/');
                            // The split parts are read back to front: index 2 is the year, 1 the
                            // month and 0 the day.
                            DateTime mHan = new DateTime(ConvertHelpers.ConvertToInt(hanNopArr[2], 0), ConvertHelpers.ConvertToInt(hanNopArr[1], 0), ConvertHelpers.ConvertToInt(hanNopArr[0], 0));
                            DateTime mNew = new DateTime(ConvertHelpers.ConvertToInt(GiaTriArr[2], 0), ConvertHelpers.ConvertToInt(GiaTriArr[1], 0), ConvertHelpers.ConvertToInt(GiaTriArr[0], 0));
                            if (periodInfo.KieuKy.Equals("D") && kieuKy.Equals("D"))
                            {
                                if (ngayThang == mHan)
                                {
                                    ngayThang = mNew;
                                    break;
                                }
                            }
                            else if (periodInfo.KieuKy.Equals("Q") && kieuKy.Equals("Q"))
                            {
                                if (ngayThang == mHan)
                                {
                                    ngayThang = mNew;
                                    break;
                                }
                            }
                        }
                        // A deadline on a weekend moves to the following Monday: Saturday plus 2
                        // days, Sunday plus 1. This runs after the holiday lookup, so a replaced
                        // day that falls on a weekend is shifted too.
                        if (ngayThang.DayOfWeek == DayOfWeek.Saturday)
                        {
                            ngayThang = ngayThang.AddDays(2);
                        }
                        else if (ngayThang.DayOfWeek == DayOfWeek.Sunday)
                        {
                            ngayThang = ngayThang.AddDays(1);
                        }
                        // 10 nam
                        if (ngayNopToKhaiKhBs > ngayThang.AddYears(10))
                        {
                            // The comparison is strict, so a supplement dated exactly ten years
                            // after the deadline still passes.
                            f = new frmMessage("0507", "3", "3", "Thông báo");
                            f.ShowDialog();
                            return false;
                        }
                    }
                    else
                    {
                        // -------------Ngay thang nam---------------------
                        if (ngayNopToKhaiKhBs > ngayNopToKhai.AddYears(10))
                        {
                            f = new frmMessage("0507", "3", "3", "Thông báo");
                            f.ShowDialog();
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller receives the current
                // status.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return status;
        }
        #endregion
        #region event
        /// <summary>
        /// Rewrites the issue number as a plain integer on leaving the box, so "007" becomes "7".
        /// If the conversion yields 0, the TextChanged handler below then turns the text into "1".
        /// </summary>
        private void txtLan_Leave(object sender, EventArgs e)
        {
            try
            {
                txtLan.Text = ConvertHelpers.ConvertToInt(txtLan.Text, 0) + "";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Keeps 1 as the smallest issue number: a text of exactly "0" is replaced, which raises
        /// TextChanged once more with "1".
        /// </summary>
        private void txtLan_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (txtLan.Text.Equals("0"))
                    txtLan.Text = "1";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        private void txtLan_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Marking the key handled drops it, so only digits and backspace (character 8)
                // reach the box. Pasted text does not pass through KeyPress, which is one reason
                // the Leave handler normalises the value.
                e.Handled = !Char.IsDigit(e.KeyChar) && e.KeyChar != 8;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// The appendix spread is reloaded only while its panel is shown and only when the
        /// publication number differs from the value stored in TTPeriodInfo.LanXuatBan. This avoids
        /// reloading on every focus change.
        /// </summary>
        private void txtLanXuatBan_Leave(object sender, EventArgs e)
        {
            try
            {
                if (pnVT2_PhuLucKeKhai.Visible)
                {
                    if (!txtLanXuatBan.Text.Equals(WinSettings.TTPeriodInfo.LanXuatBan))
                    {
                        LoadPhuLucSpread();
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Runs independent blocks in turn, keyed by menuID: reload the appendix, toggle the
        /// monthly and publication checkboxes, enable the project code box and lock the location
        /// fields, and warn for T8. A null SelectedValue throws and is only logged.
        /// </summary>
        private void cboNganhKD_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (pnVT2_PhuLucKeKhai.Visible)
                {
                    // The spread reloads only when the selected business line differs from
                    // TTPeriodInfo.DonViTinhMa.
                    if (!cboNganhKD.SelectedValue.Equals(WinSettings.TTPeriodInfo.DonViTinhMa))
                    {
                        // For D1 with the occupation panel shown, the selection is also stored in
                        // TieuMucHachToanVal before the reload, so LoadPhuLucSpread can read it.
                        if (pnVT1_5DanhMucNghe.Visible && menuID == "D1")
                        {
                            WinSettings.TTPeriodInfo.TieuMucHachToanVal = cboNganhKD.SelectedValue.ToString();
                        }
                        LoadPhuLucSpread();
                    }
                }
                // For these menus, value "2" forces the monthly declaration and locks the
                // publication-number choice. Any other value re-enables the publication choice and
                // moves an existing monthly tick onto it, so exactly one of the two stays ticked.
                if (menuID == "40" || menuID == "08" || menuID == "K2" || menuID == "K3" || menuID == "J9" || menuID == "J8" || menuID == "J7")
                {
                    if (cboNganhKD.SelectedValue.ToString() == "2")
                    {
                        chkTKhaiLanXB.Enabled = false;
                        chkTKhaiLanXB.Checked = false;
                        chkTkhaiThang.Checked = true;
                        chkTkhaiThang.Enabled = true;
                    }
                    else
                    {
                        chkTKhaiLanXB.Enabled = true;
                        if (chkTkhaiThang.Checked)
                        {
                            chkTKhaiLanXB.Checked = true;
                            chkTkhaiThang.Checked = false;
                        }
                        chkTkhaiThang.Enabled = false;
                    }
                }

                // For A4 and 99, value "0039" unlocks cbMaHSDNHT_DADT only when the year in
                // mskDenThang reaches the threshold year in the code, then locks the location
                // fields and fills their defaults. Any other value clears the box and unlocks the
                // fields.
                if (menuID == "A4" || menuID == "99")
                {
                    if (cboNganhKD.SelectedValue.ToString() == "0039")
                    {
                        // mskDenThang holds month/year, so arr[1] is the year. Text without a '/'
                        // leaves the box state unchanged.
                        string[] arr = mskDenThang.Text.Split('/');
                        if (arr != null && arr.Length > 1)
                        {
                            if (ConvertHelpers.ConvertToInt(arr[1], 0) >= 2021)
                                cbMaHSDNHT_DADT.Enabled = true;
                            else
                            {
                                cbMaHSDNHT_DADT.Enabled = false;
                                cbMaHSDNHT_DADT.Text = "";
                            }
                        }
                        lockTinhXaCqt(true);
                        loadDefaultTinhCqtTheoDiaBan();
                    }
                    else
                    {
                        cbMaHSDNHT_DADT.Enabled = false;
                        cbMaHSDNHT_DADT.Text = "";
                        lockTinhXaCqt(false);
                    }
                }
                if (menuID == "T8")
                {
                    if (cboNganhKD.SelectedValue.ToString() != "03")
                    {
                        // Cell [1, 0] of the first appendix sheet is read as a boolean. When it is
                        // ticked, choosing a value other than "03" shows one warning, and a daily
                        // period with "02" or "03" shows another. Both warnings can appear for
                        // "02".
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                        {
                            frmMessage f = new frmMessage("0572", "3", "3", "Thông báo");
                            f.ShowDialog();
                        }
                    }
                    if (WinSettings.TTPeriodInfo.KieuKy == "D" && (cboNganhKD.SelectedValue.ToString() == "03" || cboNganhKD.SelectedValue.ToString() == "02"))
                    {
                        if (Convert.ToBoolean(axfpsPhuLuc.Sheets[0].Cells[1, 0].Value))
                        {
                            frmMessage f = new frmMessage("0586", "3", "3", "Thông báo");
                            f.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Sets which parts of each panel are shown for this layout through the ShowDetail helpers,
        /// then ticks ckNam as the default choice.
        /// </summary>
        private void SetLayoutToKhaiNamThangQuyLanPhatSinh()
        {
            ShowDetailpnVT1_1CheckBox(false, true,false, true, true, false, true, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(true);
            ckNam.Checked = true;

        }

        /// <summary>
        /// Same panel setup as the layout above, but with a different first-panel choice. It also
        /// re-labels chkTKKy and lays the checkboxes out on two rows inside a 360 by 50 panel.
        /// </summary>
        private void SetLayoutToQDDSThueMSTToChucCaNhanNamThangQuy()
        {
            ShowDetailpnVT1_1CheckBox(false, true, true, true, true, false, false,false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, true, true);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(true);
            chkTKKy.Text = "Tờ khai theo kỳ thanh toán";
            pnVT1_1CheckBox.Size = new System.Drawing.Size(360, 50);
            ckNam.Checked = true;
            // ckNam is moved first because the other three positions are computed from its new
            // location. chkTKKy sits 20 pixels to its right on the same row, and chkTkhaiThang and
            // chkTKQuy sit one checkbox height plus ctrPadR minus 3 below.
            ckNam.Location = new System.Drawing.Point(chkTKhaiLanXB.Location.X, ckNam.Location.Y);
            chkTKKy.Location = new System.Drawing.Point(ckNam.Location.X + 20, ckNam.Location.Y);
            chkTKQuy.Location = new System.Drawing.Point(ckNam.Location.X + 20, ckNam.Location.Y + chkTkhaiThang.Height + ctrPadR - 3);
            chkTkhaiThang.Location = new System.Drawing.Point(ckNam.Location.X, ckNam.Location.Y + chkTkhaiThang.Height + ctrPadR - 3);

            // Called only after every position is set, so it works from the final layout.
            Resize();
        }

        /// <summary>
        /// Returns false when the chosen period starts before the date in the startDate field, read
        /// as day/month/year. For example, with startDate 1/4 of year N, choosing month 3 of year N
        /// gives 1/3/N, which compares earlier, so the result is false. Empty month, quarter or day
        /// boxes skip their check and leave true. Errors are logged and rethrown.
        /// </summary>
        private bool CheckHieuLucTK()
        {
            bool status = true;
            try
            {
                // kiem tra hieu luc to khai
                string[] arrDate = startDate.Split('/');
                string kieuKy = WinSettings.TTPeriodInfo.KieuKy;
                // For 33, 37 and 39 the period start is the first day of the month in mskTuThang
                // (month/year). For 35 and 38 it is the first day of the quarter chosen in cbbQuy
                // of mskYear.
                if (menuID.Equals("33") || menuID.Equals("35") || menuID.Equals("37") || menuID.Equals("38") || menuID.Equals("39"))
                {
                    if (menuID.Equals("33") || menuID.Equals("37") || menuID.Equals("39"))
                    {
                        string[] arrTime = mskTuThang.Text.Split('/');
                        DateTime ngayThang = new DateTime(ConvertHelpers.ConvertToInt(arrTime[1], 0), ConvertHelpers.ConvertToInt(arrTime[0], 0), 1);
                        DateTime dateNow = new DateTime(ConvertHelpers.ConvertToInt(arrDate[2], 0), ConvertHelpers.ConvertToInt(arrDate[1], 0), ConvertHelpers.ConvertToInt(arrDate[0], 0));
                        if (DateTime.Compare(ngayThang, dateNow) < 0)
                        {
                            status = false;
                        }
                    }
                    else
                    {
                        DateTime ngayThang = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                        DateTime dateNow = new DateTime(ConvertHelpers.ConvertToInt(arrDate[2], 0), ConvertHelpers.ConvertToInt(arrDate[1], 0), ConvertHelpers.ConvertToInt(arrDate[0], 0));
                        if (DateTime.Compare(ngayThang, dateNow) < 0)
                        {
                            status = false;
                        }
                    }
                }
                else if (menuID.Equals("29"))
                {
                    // Menu 29 compares years only, so any month of startDate's year passes.
                    if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < ConvertHelpers.ConvertToInt(arrDate[2], 0))
                    {
                        status = false;
                    }
                }
                else if (menuID.Equals("79"))
                {
                    // Menu 79 checks only monthly and daily periods. Other kinds leave status
                    // true.
                    if (kieuKy.Equals("M"))
                    {
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(mskMonth.Text))
                        {
                            DateTime ngayThang = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), 1);
                            DateTime dateNow = new DateTime(ConvertHelpers.ConvertToInt(arrDate[2], 0), ConvertHelpers.ConvertToInt(arrDate[1], 0), ConvertHelpers.ConvertToInt(arrDate[0], 0));
                            if (DateTime.Compare(ngayThang, dateNow) < 0)
                            {
                                status = false;
                            }
                        }
                    }
                    else if (kieuKy.Equals("D"))
                    {
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(mskMonth.Text) && !HTKKFormater.isNullString(mskDay.Text))
                        {
                            DateTime ngayThang = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), ConvertHelpers.ConvertToInt(mskDay.Text, 0));
                            DateTime dateNow = new DateTime(ConvertHelpers.ConvertToInt(arrDate[2], 0), ConvertHelpers.ConvertToInt(arrDate[1], 0), ConvertHelpers.ConvertToInt(arrDate[0], 0));
                            if (DateTime.Compare(ngayThang, dateNow) < 0)
                            {
                                status = false;
                            }
                        }
                    }
                }
                else
                {
                    // For yearly periods the year is compared first. When both month-range boxes
                    // are shown and filled, the start month must also not precede January of
                    // startDate's year, and either failure sets false.
                    if (kieuKy.Equals("Y"))
                    {
                        if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) < ConvertHelpers.ConvertToInt(arrDate[2], 0))
                        {
                            status = false;
                        }
                        if (mskTuThang.Visible && mskDenThang.Visible && !HTKKFormater.isNullString(mskTuThang.Text) && !HTKKFormater.isNullString(mskDenThang.Text))
                        {
                            string[] arrTime = mskTuThang.Text.Split('/');
                            DateTime ngayThang = new DateTime(ConvertHelpers.ConvertToInt(arrTime[1], 0), ConvertHelpers.ConvertToInt(arrTime[0], 0), 1);
                            DateTime dateNow = new DateTime(ConvertHelpers.ConvertToInt(arrDate[2], 0), 1, 1);
                            if (DateTime.Compare(ngayThang, dateNow) < 0)
                            {
                                status = false;
                            }
                        }
                    }
                    else if (kieuKy.Equals("M"))
                    {
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(mskMonth.Text))
                        {
                            DateTime ngayThang = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), 1);
                            DateTime dateNow = new DateTime(ConvertHelpers.ConvertToInt(arrDate[2], 0), ConvertHelpers.ConvertToInt(arrDate[1], 0), ConvertHelpers.ConvertToInt(arrDate[0], 0));
                            if (DateTime.Compare(ngayThang, dateNow) < 0)
                            {
                                status = false;
                            }
                        }
                    }
                    else if (kieuKy.Equals("Q"))
                    {
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(cbbQuy.Text))
                        {
                            DateTime ngayThang = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0), 1, 1);
                            DateTime dateNow = new DateTime(ConvertHelpers.ConvertToInt(arrDate[2], 0), ConvertHelpers.ConvertToInt(arrDate[1], 0), ConvertHelpers.ConvertToInt(arrDate[0], 0));
                            if (DateTime.Compare(ngayThang, dateNow) < 0)
                            {
                                status = false;
                            }
                        }
                    }
                    else if (kieuKy.Equals("D"))
                    {
                        if (!HTKKFormater.isNullString(mskYear.Text) && !HTKKFormater.isNullString(mskMonth.Text) && !HTKKFormater.isNullString(mskDay.Text))
                        {
                            DateTime ngayThang = new DateTime(ConvertHelpers.ConvertToInt(mskYear.Text, 0), ConvertHelpers.ConvertToInt(mskMonth.Text, 0), ConvertHelpers.ConvertToInt(mskDay.Text, 0));
                            DateTime dateNow = new DateTime(ConvertHelpers.ConvertToInt(arrDate[2], 0), ConvertHelpers.ConvertToInt(arrDate[1], 0), ConvertHelpers.ConvertToInt(arrDate[0], 0));
                            // Menu 28 daily periods are compared against a fixed cutoff date in
                            // the code instead of startDate.
                            if (menuID.Equals("28"))
                            {
                                if (DateTime.Compare(ngayThang, new DateTime(2016, 2, 1)) < 0)
                                {
                                    status = false;
                                }
                            }
                            else
                            {
                                if (DateTime.Compare(ngayThang, dateNow) < 0)
                                {
                                    status = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            return status;
        }
        /// <summary>
        /// Applies CheckHieuLucTK only to the menus in menuTncn, matched by the form's menuID, and
        /// returns true for any other menu. On failure it shows one message, chosen by menu and by
        /// the period kind in periodInfo.KieuKy.
        /// </summary>
        private bool CheckPeriodTncn(HTKKPeriodInfo periodInfo)
        {
            bool status = true;
            try
            {
                string kieuKy = periodInfo.KieuKy;
                string menuTncn = "~28~29~30~31~32~33~34~35~37~38~39~";
                if (menuTncn.IndexOf("~" + menuID + "~") > -1)
                {
                    status = CheckHieuLucTK();
                    if (!status)
                    {
                        // These four menus share one message whatever the period kind. After them
                        // the branches follow the kind, with 28, and 38 for quarters, getting
                        // their own codes.
                        if (menuID.Equals("33") || menuID.Equals("37") || menuID.Equals("29") || menuID.Equals("39"))
                        {
                            frmMessage f = new frmMessage("0407", "3", "3", "Thông báo");
                            f.ShowDialog();
                        }
                        else if (kieuKy.Equals("M"))
                        {
                            if (menuID.Equals("28"))
                            {
                                frmMessage f = new frmMessage("0409", "3", "3", "Thông báo");
                                f.ShowDialog();
                            }
                            else
                            {
                                frmMessage f = new frmMessage("0404", "3", "3", "Thông báo");
                                f.ShowDialog();
                            }

                        }
                        else if (kieuKy.Equals("Q"))
                        {
                            if (menuID.Equals("28") || menuID.Equals("38"))
                            {
                                frmMessage f = new frmMessage("0410", "3", "3", "Thông báo");
                                f.ShowDialog();
                            }
                            else
                            {
                                frmMessage f = new frmMessage("0405", "3", "3", "Thông báo");
                                f.ShowDialog();
                            }
                        }
                        else if (kieuKy.Equals("D"))
                        {
                            if (menuID.Equals("28"))
                            {
                                frmMessage f = new frmMessage("0442", "3", "3", "Thông báo");
                                f.ShowDialog();
                            }
                            else
                            {
                                frmMessage f = new frmMessage("0406", "3", "3", "Thông báo");
                                f.ShowDialog();
                            }
                        }
                        else
                        {
                            if (menuID.Equals("28"))
                            {
                                frmMessage f = new frmMessage("0413", "3", "3", "Thông báo");
                                f.ShowDialog();
                            }
                            else
                            {
                                frmMessage f = new frmMessage("0371", "3", "3", "Thông báo");
                                f.ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
            return status;
        }
        /// <summary>
        /// Layout for a yearly declaration given by a from-to date range. It shows only the first
        /// option of the date panel, ticks ckNam and re-labels chkTKKy.
        /// </summary>
        private void SetLayoutToKhaiNamKyTuNgayDenNgay()
        {
            ShowDetailpnVT1_1CheckBox(false, false, true, false, true, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(true, false, false, false, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(true);
            ckNam.Checked = true;
            chkTKKy.Text = "Tờ khai theo kỳ thanh toán";
        }

        private void cbbKy_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Period type "7" splits the year into halves: index 0 is January to June and
                // index 1 is July to December. The end day comes from DaysInMonth, the same in
                // every year for June and December, so an empty or non-numeric year box counts as
                // the current year.
                if (strKieuKy == "7")
                {
                    if (cbbKy.SelectedIndex == 1)
                    {
                        mskTuNgay.Text = "01/07" + mskYear.Text;
                        // For example, a year of "2024" at index 1 gives DaysInMonth(2024, 12),
                        // which is 31, so DenNgay becomes "31/12/2024". Indexes other than 0 and 1
                        // leave both boxes unchanged.
                        mskDenNgay.Text = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(mskYear.Text, DateTime.Now.Year), 12).ToString() + "/12/" + mskYear.Text;
                    }
                    if (cbbKy.SelectedIndex == 0)
                    {
                        mskTuNgay.Text = "01/01" + mskYear.Text;
                        // June has 30 days in every year, so DenNgay becomes "30/06/" followed by
                        // the year text.
                        mskDenNgay.Text = DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(mskYear.Text, DateTime.Now.Year), 6).ToString() + "/06/" + mskYear.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Shows or hides the establishment-date field. For L1 it also moves the field and resizes
        /// the panel. When ticked, it records the flag and the current date text in
        /// TTPeriodInfo.dicVar. SetPeriodCustom runs in both cases, after these changes.
        /// </summary>
        private void chk_CoSoThanhLap_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_CoSoThanhLap.Checked)
            {
                lbNgayPS.Visible = true;
                mskNgayPS.Visible = true;
                if (menuID == "L1")
                {
                    // The label and the box are placed below the checkbox, 90 and 190 pixels to
                    // its right, and the panel grows by 40 pixels to hold them.
                    lbNgayPS.Location = new System.Drawing.Point(chk_CoSoThanhLap.Location.X + 90, chk_CoSoThanhLap.Location.Y + 30);
                    mskNgayPS.Location = new System.Drawing.Point(chk_CoSoThanhLap.Location.X + 190, chk_CoSoThanhLap.Location.Y + 27);
                    pnQuyetToan_LienTuc.Height = chk_CoSoThanhLap.Height + 40;
                    Resize();
                }
                // Each key is removed before it is added again, so it ends up holding only the
                // latest value.
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("CoSoMoiThanhLap"))
                    WinSettings.TTPeriodInfo.dicVar.Remove("CoSoMoiThanhLap");
                WinSettings.TTPeriodInfo.dicVar.Add("CoSoMoiThanhLap", "true");
                if (WinSettings.TTPeriodInfo.dicVar.ContainsKey("NgayThanhLap"))
                    WinSettings.TTPeriodInfo.dicVar.Remove("NgayThanhLap");
                // The date is captured as the box reads at the moment of ticking.
                WinSettings.TTPeriodInfo.dicVar.Add("NgayThanhLap", mskNgayPS.Text);
            }
            else
            {
                lbNgayPS.Visible = false;
                mskNgayPS.Visible = false;
                if (menuID == "L1")
                {
                    // For L1 the panel shrinks back to the checkbox height plus 10 and the date
                    // text is cleared before Resize recomputes the layout.
                    pnQuyetToan_LienTuc.Height = chk_CoSoThanhLap.Height + 10;
                    mskNgayPS.Text = "";
                    Resize();
                }
            }
            SetPeriodCustom();
        }

        private void mskNgayPS_Leave(object sender, EventArgs e)
        {
            // Removing '/' and '_' leaves nothing when the masked box holds only its separators
            // and placeholders, so an untouched box is left as is. Any typed text is rewritten by
            // FormatDdmmyyyy.
            if (!HTKKFormater.isNullString(mskNgayPS.Text.Replace("/", "").Replace("_", "")))
            {
                string dateValue = HTKKFormater.FormatDdmmyyyy(mskNgayPS.Text);
                mskNgayPS.Text = dateValue;
            }
        }
        #endregion
    }
}
